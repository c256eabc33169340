/*
 * Collects a card swipe typed into a text box and hands it back through Result, SwipeString and,
 * for one launch source, CardData. The constructor presets Result to Cancel, so any exit other
 * than a successful OK reports Cancel. On OK the swipe text is always copied to SwipeString, and
 * the launch source passed to the constructor decides what happens next.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.DialogWindows
{
	/// <summary>
	/// Interaction logic for CardSwipeWindow.xaml
	/// </summary>
	public partial class CardSwipeWindow : Window
    {
        private CardSwipeDialogResult result;
        public CardSwipeDialogResult Result
        {
            get
            {
                return result;
            }
            private set
            {
                result = value;
            }
        }

        private string swipeString;
        public string SwipeString
        {
            get
            {
                return swipeString;
            }
            private set
            {
                this.swipeString = value;
            }
        }

        private PaymentDialogResult LaunchSource { get; set; }

		public CardData CardData { get; set; }
		public CardSwipeWindow(PaymentDialogResult aLaunchSource)
        {
            InitializeComponent();
            this.LaunchSource = aLaunchSource;
            this.Result = CardSwipeDialogResult.Cancel;
            this.SwipeString = String.Empty;
            this.TextBoxSwipeString.Focus();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

		private void Window_TextInput(object sender, TextCompositionEventArgs e)
		{
		}

		private void Ok_Click(object sender, RoutedEventArgs e)
        {
            this.SwipeString = this.TextBoxSwipeString.Text;
            // Any launch source other than the two tested here leaves the window open with Result
            // still at Cancel.
            if(LaunchSource == PaymentDialogResult.AuthorizeNetSwipe)
			{
				this.Result = CardSwipeDialogResult.Ok;
				this.Close();
			}
			else if (LaunchSource == PaymentDialogResult.FirstPayKSNMagtek)
			{
				// CardData parses the raw text. CardData is published and the window closed only
				// when it reports that a payment can be attempted; otherwise the window stays open
				// for another swipe.
				var lcData = new CardData();
				lcData.isHID = false;
				lcData.OriginalSwipeStringWithKSN = this.SwipeString;
				lcData.InterpretKeyboardSwipeDataForKSN();
				if (lcData.CanAttemptPaymentWithKSN)
				{
					CardData = lcData;
					this.Result = CardSwipeDialogResult.Ok;
					this.Close();
				}
				else
				{
					MessageBox.Show("Unknown format of swipe string");
				}
			}
        }
	}
}
