/*
 * A swipe dialog for credit vouchers, read from a card reader in keyboard mode. While enabled,
 * each text change restarts a one-second timer. When the timer fires, the text is parsed by
 * CardData as a gift card swipe. A non-blank number is stored in VoucherNumber and the window
 * closes with Ok. Otherwise the box is cleared and an error is shown so the user can swipe again.
 */
using POSApp.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for KeyboardModeSwipeWindow.xaml
    /// </summary>
    public partial class CreditVoucherKeyboardModeSwipeWindow : Window
    {
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();

        private string voucherNumber;
        /// <summary>
        /// Lets the code clear txtTrackData without the clear itself restarting the timer.
        /// </summary>
        private bool ShouldProcesstextChangedEvents;
        private CardSwipeDialogResult result;
        public CreditVoucherKeyboardModeSwipeWindow()
        {
            InitializeComponent();
            this.Result = CardSwipeDialogResult.Cancel;
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            this.txtTrackData.Focus();
            this.ShouldProcesstextChangedEvents = true;
        }

        public string VoucherNumber
        {
            get { return this.voucherNumber; }

            private set
            {
                this.voucherNumber = value;
            }
        }
        public CardSwipeDialogResult Result
        {
            get { return this.result; }

            private set
            {
                this.result = value;
            }
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        private void txtTrackData_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (ShouldProcesstextChangedEvents)
            {
                // A one-second pause after the last character counts as the end of a swipe.
                dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
                dispatcherTimer.Start();
            }
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {

            dispatcherTimer.Stop();

            // The raw box text goes into GiftCardSwipeStringNumber, and
            // InterpretMagtekKeyboardSwipeDataForGiftCards sets GiftCardNumber from it.
            CardData data = new CardData();
            data.GiftCardSwipeStringNumber = this.txtTrackData.Text;
            data.InterpretMagtekKeyboardSwipeDataForGiftCards();

            this.VoucherNumber = data.GiftCardNumber;
            if (!string.IsNullOrWhiteSpace(this.VoucherNumber))
            {
                this.Result = CardSwipeDialogResult.Ok;
                this.Close();
            }
            else
            {
                // Turning the flag off around the clear stops the emptied box from starting
                // another tick. That tick would parse empty text and show this error a second
                // time.
                this.ShouldProcesstextChangedEvents = false;
                this.txtTrackData.Text = string.Empty;
                this.ShouldProcesstextChangedEvents = true;
                MessageBox.Show("Unknown format of swipe string");
            }
        }

    }
}
