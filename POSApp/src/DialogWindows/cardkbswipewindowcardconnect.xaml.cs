/*
 * A swipe dialog for a card reader in keyboard mode. The reader's keystrokes raise TextChanged on
 * txtTrackData, and each change restarts a two-second timer. When the input pauses for that long,
 * the tick sets Result to Ok and closes the window. Closing through the close button instead
 * leaves Result at the Cancel set in the constructor.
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
    public partial class CardKBSwipeWindowCardConnect : Window
    {
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();
        private CardSwipeDialogResult result;
        private CardData cardData;

        public CardKBSwipeWindowCardConnect()
        {
            InitializeComponent();
            // Cancel is the default, so any close that does not come from the timer tick reports a
            // cancelled swipe.
            this.Result = CardSwipeDialogResult.Cancel;
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            this.txtTrackData.Focus();
        }

        public CardSwipeDialogResult Result
        {
            get { return this.result; }

            private set
            {
                this.result = value;
            }
        }
        public CardData CardData
        {
            get { return this.cardData; }

            private set
            {
                this.cardData = value;
            }
        }
       

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        private void txtTrackData_TextChanged(object sender, TextChangedEventArgs e)
        {
                // Setting Interval on a running DispatcherTimer restarts its countdown. Only a
                // two-second gap after the last character therefore lets the tick fire, e.g. a
                // swipe typed over 300 ms ends about 2.3 s after it began.
                dispatcherTimer.Interval = new TimeSpan(0, 0, 2);
                dispatcherTimer.Start();
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {

            // The timer is stopped first so it cannot tick again while the window is closing.
            dispatcherTimer.Stop();

            this.Result = CardSwipeDialogResult.Ok;
            this.Close();
        }

    }
}
