/*
 * Runs a four-digit PIN pad for an admin popup. Digits come from on-screen buttons or the
 * keyboard, and all go through AddPinNumberInTexBox, which appends to Pin and fills the first
 * empty box among CodeDigit1 to CodeDigit4. Pin and the boxes must stay in step: Backspace clears
 * the last filled box and ResetPin rebuilds Pin from the boxes, while the clear button empties
 * both. Entering the fourth digit raises a click on the Login button, so the PIN is submitted
 * without a further press. The DataContext is a separate view model, while Pin lives on the window
 * itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Key = System.Windows.Input.Key;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using POSApp.ViewModels;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for AdminUserPinPopup.xaml
    /// </summary>
    public partial class AdminUserPinPopup : Window
    {

        //Maintain Keypresses
        private string _pin;

        public AdminUserPinPopup()
        {
            InitializeComponent();
            DataContext = new AdminUserPinPopupViewModel();
        }

        private void ClosePinWindow_Click(object sender, RoutedEventArgs e)
        {

            base.Close();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The Pin setter calls this, so every change to Pin, including each append in ResetPin,
        /// notifies PropertyChanged subscribers.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public string Pin {
            get => _pin;
            set
            {
                _pin = value;
                this.RaisePropertyChanged("Pin");
            }
        }

        /// <summary>
        /// Each digit button appends its digit, then moves keyboard focus back to TheGrid, away
        /// from the clicked button.
        /// </summary>
        private void One_Click(Object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("1");
            TheGrid.Focus();
        }

        private void Two_Click(Object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("2");
            TheGrid.Focus();
        }

        private void Three_Click(Object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("3");
            TheGrid.Focus();
        }

        private void Four_Click(Object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("4");
            TheGrid.Focus();
        }

        private void Five_Click(Object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("5");
            TheGrid.Focus();
        }

        private void Six_Click(Object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("6");
            TheGrid.Focus();
        }

        private void Seven_Click(Object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("7");
            TheGrid.Focus();
        }

        private void Eight_Click(Object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("8");
            TheGrid.Focus();
        }

        private void Nine_Click(Object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("9");
            TheGrid.Focus();
        }

        private void Zero_Click(Object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("0");
            TheGrid.Focus();
        }

        private void TheGrid_OnLoaded(object sender, RoutedEventArgs e)
        {
            TheGrid.Focus();
        }

        /// <summary>
        /// Backspace does nothing when the first box is empty. Otherwise it clears the
        /// highest-numbered filled box and rebuilds Pin. Top-row and numeric-pad keys map to the
        /// same digit, and other keys fall through untouched.
        /// </summary>
        private void OnKeyDownHandler(object sender, KeyEventArgs e)
        {

            if (e.Key == System.Windows.Input.Key.Back)
            {
                //if pin is empty no need to process anything else
                if (String.IsNullOrEmpty(CodeDigit1.Password))
                    return;

                if (!String.IsNullOrEmpty(CodeDigit4.Password))
                {
                    CodeDigit4.Password = "";
                }
                else if (!String.IsNullOrEmpty(CodeDigit3.Password))
                {
                    CodeDigit3.Password = "";
                }
                else if (!String.IsNullOrEmpty(CodeDigit2.Password))
                {
                    CodeDigit2.Password = "";
                }
                else if (!String.IsNullOrEmpty(CodeDigit1.Password))
                {
                    CodeDigit1.Password = "";
                }
                // Example: boxes holding 1, 2 and 3 lose the 3, and ResetPin yields Pin "12".
                this.ResetPin();
            }
            if (e.Key == System.Windows.Input.Key.NumPad0 || e.Key == System.Windows.Input.Key.D0)
            {
                AddPinNumberInTexBox("0");
            }
            if (e.Key == System.Windows.Input.Key.NumPad1 || e.Key == System.Windows.Input.Key.D1)
            {
                AddPinNumberInTexBox("1");
            }
            if (e.Key == System.Windows.Input.Key.NumPad2 || e.Key == System.Windows.Input.Key.D2)
            {
                AddPinNumberInTexBox("2");
            }
            if (e.Key == System.Windows.Input.Key.NumPad3 || e.Key == System.Windows.Input.Key.D3)
            {
                AddPinNumberInTexBox("3");
            }
            if (e.Key == System.Windows.Input.Key.NumPad4 || e.Key == System.Windows.Input.Key.D4)
            {
                AddPinNumberInTexBox("4");
            }
            if (e.Key == System.Windows.Input.Key.NumPad5 || e.Key == System.Windows.Input.Key.D5)
            {
                AddPinNumberInTexBox("5");
            }
            if (e.Key == System.Windows.Input.Key.NumPad6 || e.Key == System.Windows.Input.Key.D6)
            {
                AddPinNumberInTexBox("6");
            }
            if (e.Key == System.Windows.Input.Key.NumPad7 || e.Key == System.Windows.Input.Key.D7)
            {
                AddPinNumberInTexBox("7");
            }
            if (e.Key == System.Windows.Input.Key.NumPad8 || e.Key == System.Windows.Input.Key.D8)
            {
                AddPinNumberInTexBox("8");
            }
            if (e.Key == System.Windows.Input.Key.NumPad9 || e.Key == System.Windows.Input.Key.D9)
            {
                AddPinNumberInTexBox("9");
            }
        }

        /// <summary>
        /// Input is ignored once Pin has four characters. The first digit sets Pin and CodeDigit1,
        /// and later digits append to Pin and fill whichever of CodeDigit2, 3 or 4 is first empty.
        /// Example: pressing 1, 2, 3, 4 gives Pin "1234" with one digit per box, and the fourth
        /// press triggers Login.
        /// </summary>
        public void AddPinNumberInTexBox(string Number)
        {
            if (!string.IsNullOrEmpty(Pin))
                if (Pin.Length >= 4)
                    return;

            if (string.IsNullOrEmpty(Pin))
            {
                Pin = Number;

                // Both branches write CodeDigit1, so the first digit always lands there.
                if (string.IsNullOrEmpty(CodeDigit1.Password))
                    CodeDigit1.Password = Number;
                else
                    CodeDigit1.Password = Number;

                return;
            }

            else
            {
                Pin = Pin + Number;

                if (string.IsNullOrEmpty(CodeDigit2.Password))
                    CodeDigit2.Password = Number;
                else if (string.IsNullOrEmpty(CodeDigit3.Password))
                    CodeDigit3.Password = Number;
                else if (string.IsNullOrEmpty(CodeDigit4.Password))
                {
                    CodeDigit4.Password = Number;

                    // RaiseEvent with Button.ClickEvent runs the Login button's Click handlers as
                    // if it had been pressed. When Login is null the automatic submit is skipped.
                    if (this.Pin.Length == 4 && Login != null)
                        Login.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }
            }
        }

        /// <summary>
        /// Resets Pin and all four boxes together so they stay in step, then returns focus to
        /// TheGrid.
        /// </summary>
        public void ClearBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Pin = string.Empty;

            CodeDigit1.Password = string.Empty;
            CodeDigit2.Password = string.Empty;
            CodeDigit3.Password = string.Empty;
            CodeDigit4.Password = string.Empty;
            TheGrid.Focus();
        }
        /// <summary>
        /// Rebuilds Pin by joining the non-empty boxes in order, so after a Backspace Pin matches
        /// what the boxes show.
        /// </summary>
        private void ResetPin()

        {
            Pin = string.Empty;

            if (!string.IsNullOrEmpty(CodeDigit1.Password))
                Pin += CodeDigit1.Password;

            if (!string.IsNullOrEmpty(CodeDigit2.Password))
                Pin += CodeDigit2.Password;

            if (!string.IsNullOrEmpty(CodeDigit3.Password))
                Pin += CodeDigit3.Password;

            if (!string.IsNullOrEmpty(CodeDigit4.Password))
                Pin += CodeDigit4.Password;

        }
    }
}
