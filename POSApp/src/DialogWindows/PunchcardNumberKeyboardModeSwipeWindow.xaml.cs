/*
 * Reads a voucher number from a card reader that types its swipe as keystrokes. Each text change
 * restarts a two-second timer, and when input pauses the tick hands the collected text to CardData
 * for interpretation. A usable number sets Result to Ok and closes the window. Otherwise the box
 * is cleared and the user warned, and Result stays at the Cancel set by the constructor. Callers
 * read VoucherNumber and Result once the window has closed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using POSApp.Handler;
using POSApp.Common;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for PunchcardNumberKeyboardModeSwipeWindow.xaml
    /// </summary>
    public partial class PunchcardNumberKeyboardModeSwipeWindow : Window
    {
        string voucherNumber;
        public string VoucherNumber
        {
            get { return voucherNumber; }
            private set { voucherNumber = value; }
        }
        /// <summary>
        /// False only while the tick clears the text box, so that clearing does not start the timer
        /// again.
        /// </summary>
        private bool ShouldProcesstextChangedEvents;
        private CardSwipeDialogResult result;
        DispatcherTimer dispatcherTimer = new DispatcherTimer();
        public PunchcardNumberKeyboardModeSwipeWindow()
        {
            InitializeComponent();
            // Any close that is not a successful read, such as the close button, reports Cancel.
            this.Result = CardSwipeDialogResult.Cancel;
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            this.txtTrackData.Focus();
            ShouldProcesstextChangedEvents = true;
        }

        public CardSwipeDialogResult Result
        {
            get { return result; }
            private set { result = value; }
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        /// <summary>
        /// Setting Interval and calling Start on a running DispatcherTimer pushes its deadline
        /// back, so the tick fires two seconds after the last keystroke rather than after the
        /// first.
        /// </summary>
        private void txtTrackData_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (ShouldProcesstextChangedEvents)
            {
                dispatcherTimer.Interval = new TimeSpan(0, 0, 2);
                dispatcherTimer.Start();
            }
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            this.dispatcherTimer.Stop();
            // Cleared first so a failed interpretation leaves no stale number behind.
            VoucherNumber = null;
            CardData cardData = new CardData();

            cardData.GiftCardSwipeStringNumber = this.txtTrackData.Text;
            cardData.InterpretMagtekKeyboardSwipeDataForGiftCards();
            VoucherNumber = cardData.GiftCardNumber;
            if (!string.IsNullOrWhiteSpace(VoucherNumber))
            {
                Result = CardSwipeDialogResult.Ok;
                this.Close();
            }
            else
            {
                // The flag is off while the text is emptied, so the TextChanged this raises does
                // not schedule a tick over empty text.
                ShouldProcesstextChangedEvents = false;
                txtTrackData.Text = string.Empty;
                ShouldProcesstextChangedEvents = true;
                MessageBox.Show("Unknown format of swipe string");
            }
        }
    }
}
