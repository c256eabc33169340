/*
 * Collects a two-digit code from on-screen number buttons, keeping it in Pin and mirroring each
 * digit into the CodeDigit1 and CodeDigit2 boxes. Every digit button goes through
 * AddPinNumberInTexBox and then gives keyboard focus back to TheGrid, which is also focused when
 * it loads and after a clear. ClearBtn_Click empties Pin and both boxes together, so a fresh code
 * can be entered. Setting Pin raises PropertyChanged with the name "Pin".
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace POSApp.DialogWindows
{
	/// <summary>
	/// Interaction logic for ManageSeatsPopup.xaml
	/// </summary>
	public partial class ManageSeatsPopup : Window
	{
        /// <summary>
        /// Backing store for Pin: null until the first digit, empty after a clear, and never longer
        /// than two characters when filled through AddPinNumberInTexBox.
        /// </summary>
        string pin;

        public ManageSeatsPopup()
        {
            InitializeComponent();
        }

        private void ClosePinWindow_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event only when at least one handler is attached; with none, the call does
        /// nothing.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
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
            // Returns keyboard focus to TheGrid after the digit is added; every other digit
            // handler ends the same way.
            TheGrid.Focus();
        }

        private void Two_Click(object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("2");
            TheGrid.Focus();
        }

        private void Three_Click(object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("3");
            TheGrid.Focus();
        }

        private void Four_Click(object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("4");
            TheGrid.Focus();
        }

        private void Five_Click(object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("5");
            TheGrid.Focus();
        }

        private void Six_Click(object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("6");
            TheGrid.Focus();
        }

        private void Seven_Click(object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("7");
            TheGrid.Focus();
        }

        private void Eight_Click(object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("8");
            TheGrid.Focus();
        }

        private void Nine_Click(object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("9");
            TheGrid.Focus();
        }

        private void Zero_Click(object sender, RoutedEventArgs e)
        {
            AddPinNumberInTexBox("0");
            TheGrid.Focus();
        }

        /// <summary>
        /// Adds one digit to Pin, up to two in total: the first fills CodeDigit1 and the second
        /// fills CodeDigit2. For example, pressing 4 and then 7 gives Pin "47" with boxes "4" and
        /// "7"; a third press returns at once and changes nothing until ClearBtn_Click resets Pin.
        /// </summary>
        public void AddPinNumberInTexBox(string Number)
        {

            // Two digits already held means the input is full, so extra presses are ignored.
            if (!string.IsNullOrEmpty(Pin) && Pin.Length >= 2)
                return;

            // A null or empty Pin marks this as the first digit, so it replaces Pin instead of
            // being appended.
            if (string.IsNullOrEmpty(Pin))
            {
                Pin = Number;
                if (string.IsNullOrEmpty(this.CodeDigit1.Text))
                {
                    this.CodeDigit1.Text = Number;
                }
                else
                {
                    this.CodeDigit1.Text = Number;
                }
            }
            else
            {
                Pin += Number;
                // The second box is written only while it is still empty.
                if (string.IsNullOrEmpty(this.CodeDigit2.Text))
                {
                    this.CodeDigit2.Text = Number;
                }
            }
        }

        public void ClearBtn_Click(object sender, RoutedEventArgs e)
        {
            // Resetting Pin to empty makes the next digit count as the first one again.
            Pin = string.Empty;
            this.CodeDigit1.Text = string.Empty;
            this.CodeDigit2.Text = string.Empty;
            TheGrid.Focus();
        }

        private void TheGrid_OnLoaded(object sender, RoutedEventArgs e)
        {
            TheGrid.Focus();
        }
    }
}
