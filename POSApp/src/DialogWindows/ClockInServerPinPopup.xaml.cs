/*
 * Backs a four-digit PIN keypad window for clocking in. Each digit button calls
 * AddPinNumberInTexBox, which appends the digit to the Pin string and shows it in the first empty
 * CodeDigit box. When the fourth box fills and Pin holds four characters, it fires a click on the
 * Login button, so the entry submits itself. The clear button resets Pin and all four boxes
 * together, which keeps the string and the boxes in step.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.ComponentModel.Composition;
using POSApp.Data;
using Microsoft.Practices.Prism.Events;
using POSApp.ViewModels;
using Microsoft.Practices.ServiceLocation;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for ClockInServerPinPopup.xaml
    /// </summary>
    public partial class ClockInServerPinPopup : Window
    {
        /// <summary>
        /// Backing store for Pin. Code writes it through the property so that PropertyChanged is
        /// raised.
        /// </summary>
        private string pin;

        public ClockInServerPinPopup()
        {
            InitializeComponent();
        }

        private void ClosePinWindow_Click(object sender, RoutedEventArgs e)
        {
            base.Close();
        }

        /// <summary>
        /// Raised by the Pin setter with the property name "Pin".
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public string Pin
        {
            get
            {
                return pin;
            }
            set
            {
                pin = value;
                RaisePropertyChanged("Pin");
            }
        }
        private void One_Click(object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("1");
        }

        private void Two_Click(object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("2");
        }

        private void Three_Click(object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("3");
        }

        private void Four_Click(object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("4");
        }

        private void Five_Click(object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("5");
        }

        private void Six_Click(object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("6");
        }

        private void Seven_Click(object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("7");
        }

        private void Eight_Click(object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("8");
        }

        private void Nine_Click(object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("9");
        }

        private void Zero_Click(object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("0");
        }

        /// <summary>
        /// An empty Pin marks the first digit: it starts Pin and overwrites CodeDigit1 whichever
        /// branch runs. Later digits append to Pin and fill CodeDigit2, 3 and 4 in turn. Example:
        /// pressing 5, 2, 7, 1 gives Pin "5271", and the 1 fills CodeDigit4 and clicks Login.
        /// </summary>
        public void AddPinNumberInTexBox(string Number)
        {
            if (string.IsNullOrEmpty(Pin))
            {
                Pin = Number;
                if (string.IsNullOrEmpty(CodeDigit1.Password))
                {
                    CodeDigit1.Password = Number;
                }
                else
                {
                    CodeDigit1.Password =Number;
                }
            }
            else
            {
                Pin = Pin + Number;
                if (string.IsNullOrEmpty(CodeDigit2.Password))
                {
                    CodeDigit2.Password = Number;
                }
                else if(string.IsNullOrEmpty(CodeDigit3.Password))
                {
                    CodeDigit3.Password = Number;
                }
                else if (string.IsNullOrEmpty(CodeDigit4.Password))
                {
                    CodeDigit4.Password = Number;
                    // Submits only when Pin is exactly four characters. RaiseEvent with
                    // Button.ClickEvent runs Login's Click handlers as if the button had been
                    // pressed.
                    if (Pin.Length == 4)
                    {
                        if (Login != null)
                        {
                            Login.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                        }
                    }

                }
            }        
        }
    
        /// <summary>
        /// Pin becomes empty rather than null, and AddPinNumberInTexBox treats both as no digits
        /// entered, so the next press starts over at CodeDigit1.
        /// </summary>
        public void ClearBtn_Click(object sender, RoutedEventArgs e)
        {    
            Pin = string.Empty;
            CodeDigit1.Password = string.Empty;
            CodeDigit2.Password = string.Empty;
            CodeDigit3.Password = string.Empty;
            CodeDigit4.Password = string.Empty;
            
        }
    }
}
