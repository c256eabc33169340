/*
 * A dialog that gathers card details for a CardConnect payment, either as reader track data typed
 * into txtTrackData or as manually entered fields. It opens in swipe mode: OnSwipe(false) disables
 * the manual fields, OK and Close, and focuses the track box. Each change to that box restarts a
 * two-second DispatcherTimer. When the timer ticks, text longer than 50 characters becomes
 * CCInformation.TrackData and the window closes with Ok; otherwise the box is cleared and a red
 * error is shown. Stop Swipe switches to manual entry, where ButtonOk_Click validates the fields
 * and builds CCInformation with a four-character MMYY expiration. Result starts as Cancel, and the
 * caller reads it together with CCInformation after closing.
 */
using POSApp.Data.DataModels;
using POSApp.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for ManualCardWindowCardConnect.xaml
    /// </summary>
    public partial class ManualCardWindowCardConnect : Window
    {
        CardDataCardConnect cardDataCardConnect;
        public CardDataCardConnect CardDataCardConnect
        {
            get
            {
                return cardDataCardConnect;
            }
            private set
            {
                cardDataCardConnect = value;
            }
        }

        public CardSwipeCustomEventHandler CardSwipeDetectedEventHandler;
        public bool ShouldPrintReciept = false;


        private CardSwipeDialogResult result;
        public CardSwipeDialogResult Result
        {
            get { return result; }
            private set { result = value; }
        }

        private CCInformation ccInformation;
        /// <summary>
        /// Swiped card data; this window takes typed cards only, so it stays null.
        /// </summary>
        public CardData CardData { get; set; }

        public CCInformation CCInformation
        {
            get { return ccInformation; }
            private set { ccInformation = value; }
        }

        private string firstName;
        public string FirstName
        {
            get { return firstName; }
            private set { firstName = value; }
        }
        private string lastName;
        public string LastName
        {
            get { return lastName; }
            private set { lastName = value; }
        }
        private string fullName;
        public string CardholderName
        {
            get { return fullName; }
            private set { fullName = value; }
        }

        POSOrder pOSOrder;
        public POSOrder POSOrder
        {
            get { return pOSOrder; }
            set
            {
                pOSOrder = value;
                RaisePropertyChanged("POSOrder");
            }
        }

        int? _RegisterTabNumber;
        public int? RegisterTabNumber
        {
            get
            {
                return _RegisterTabNumber;
            }

            set
            {
                _RegisterTabNumber = value;
                RaisePropertyChanged("RegisterTabNumber");
            }
        }

        /// <summary>
        /// The Tick handler is attached once here; txtTrackData_TextChanged only restarts the
        /// timer, so attaching it again there would run the handler several times per tick.
        /// </summary>
        public ManualCardWindowCardConnect(Data.DataModels.Customer customer, int? aRegisterTabNumber, POSOrder aPOSOrder)
        {
            InitializeComponent();
            refreshLogo.Visibility = Visibility.Visible;
            POSOrder = aPOSOrder;
            RegisterTabNumber = aRegisterTabNumber;
            Result = CardSwipeDialogResult.Cancel;

            List<string> yearsDataSource = new List<string>();
            yearsDataSource.Add("YY");
            // Index 0 holds the "YY" placeholder, followed by the current year and the 49 after it
            // as four-digit strings.
            Enumerable.Range(DateTime.Today.Year, 50).ToList().ForEach(x => yearsDataSource.Add(x.ToString()));
            ComboBoxYear.ItemsSource = yearsDataSource;

            List<string> monthsDataSource = new List<string>();
            monthsDataSource.Add("MM");
            // Months are formatted with two digits ("01" to "12"), so month plus two-digit year
            // always gives four characters.
            Enumerable.Range(1, 12).ToList().ForEach(x => monthsDataSource.Add(x.ToString("00")));
            ComboBoxMonth.ItemsSource = monthsDataSource;
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);

            // The window starts in swipe mode, waiting for reader input.
            OnSwipe(isEnable: false);

        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {

            var cardNumber = RadWatermarkTextBoxCCNumber.Text;
            var cvvNumber = RadWatermarkTextBoxCVV2.Text;
            // The name is trimmed and null becomes "", so a name of only spaces fails the check
            // below.
            var cardholderName = RadWatermarkTextBoxCCName.Text?.Trim() ?? "";

            if (cardholderName.Length == 0)
            {
                MessageBox.Show("Cardholder name is mandatory");
                return;
            }
            // An empty number or one made only of zeros, such as "0000", trims to "" and is
            // rejected; any number with a non-zero digit passes this check.
            if (cardNumber.TrimStart('0').Length == 0)
            {
                MessageBox.Show("Valid card number is mandatory");
                return;
            }
            // Index 0 in either combo box is the "MM" or "YY" placeholder, so choosing a real
            // value is required in both.
            if (ComboBoxMonth.SelectedIndex == 0 || ComboBoxYear.SelectedIndex == 0)
            {
                MessageBox.Show("Card expiration date is mandatory");
                return;
            }
            // Only a CVV of 3 or 4 characters is accepted here.
            if (cvvNumber.Length < 3 || cvvNumber.Length > 4)
            {
                MessageBox.Show("Valid CVV is mandatory");
                return;
            }

            var cardExpirationMonth = ComboBoxMonth.SelectedItem.ToString();
            // Substring(2, 2) keeps the last two digits of the four-digit year, so month "07" with
            // year "2031" gives CCExpiration "0731", ExpirationMonth "07" and ExpirationYear "31".
            var cardExpirationYear = ComboBoxYear.SelectedItem.ToString().Substring(2, 2);
            CCInformation = new CCInformation()
            {
                CCName = cardholderName,
                CCNumber = cardNumber,
                CCExpiration = cardExpirationMonth + cardExpirationYear,
                CVV2 = cvvNumber,
                ExpirationMonth = cardExpirationMonth,
                ExpirationYear = cardExpirationYear,
            };
            Result = CardSwipeDialogResult.Ok;

            this.Close();
        }

        private void RadWatermarkTextBoxCCNumber_KeyDown(object sender, KeyEventArgs e)
        {
            // Once the box holds 19 characters, every key press is marked handled; below that
            // length, only the keys allowed by handleForNonNumericKey get through.
            if (RadWatermarkTextBoxCCNumber.Text.Length == 19)
            {
                e.Handled = true;
                return;
            }
            else
                handleForNonNumericKey(e);
        }

        public void handleForNonNumericKey(KeyEventArgs e)
        {
            // Lets through the top-row and keypad digits and the editing and navigation keys;
            // every other key is swallowed.
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9))
                return;
            else if (e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Home || e.Key == Key.End || e.Key == Key.Tab)
                return;
            else
                e.Handled = true;
        }
        private void RadWatermarkTextBoxCVV2_KeyDown(object sender, KeyEventArgs e)
        {
            // At 5 characters further keys are blocked; this handler does no digit filtering, and
            // the 3-to-4 length rule is enforced only when OK is pressed.
            if (RadWatermarkTextBoxCVV2.Text.Length == 5)
            {
                e.Handled = true;
                return;
            }
        }

        private void RadWatermarkTextBoxCCName_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            handleShortcutCommands(e);
        }

        private void RadWatermarkTextBoxCCNumber_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            handleShortcutCommands(e);
        }

        private void RadWatermarkTextBoxCVV2_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            handleShortcutCommands(e);
        }

        /// <summary>
        /// Marking Copy, Cut and Paste handled in the preview phase stops those commands in the
        /// name, number and CVV boxes, so text cannot be pasted past the key filters or copied out.
        /// </summary>
        private static void handleShortcutCommands(ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Copy || e.Command == ApplicationCommands.Cut || e.Command == ApplicationCommands.Paste)
            {
                e.Handled = true;
            }
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Splits on single spaces and returns the first piece, so "Ann Marie Lee" gives "Ann".
        /// </summary>
        public string GetCardHolderFirstName()
        {
            var cardholderNameArray = RadWatermarkTextBoxCCName.Text.Split(' ');
            if (cardholderNameArray.Count() > 0)
            {
                return cardholderNameArray[0];
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Everything after the first word is joined back with spaces, so "Ann Marie Lee" gives
        /// "Marie Lee" and a one-word name gives "". A double space leaves an empty piece, so "Ann
        /// Lee" gives " Lee".
        /// </summary>
        public string GetCardHolderLastName()
        {
            var cardholderNameArray = RadWatermarkTextBoxCCName.Text.Split(' ');
            if (cardholderNameArray.Count() > 1)
            {
                cardholderNameArray = cardholderNameArray.Skip(1).ToArray();
                if (cardholderNameArray.Count() > 0)
                    return String.Join(" ", cardholderNameArray);
            }
            return "";
        }
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }
        #region OnSwipe

        private void OnCardInsertSwipe()
        {
            // The reader dialog opens modally over the main window. On Ok, its track text becomes
            // this window's CCInformation and this window closes with Ok.
            var customerCardDialog = new CardKBSwipeWindowCardConnect();
            customerCardDialog.Owner = Application.Current.MainWindow;
            customerCardDialog.DataContext = customerCardDialog;
            customerCardDialog.ShowDialog();
            if (customerCardDialog.Result == CardSwipeDialogResult.Ok)
            {
                CCInformation = new CCInformation()
                {
                    TrackData = customerCardDialog.txtTrackData.Text
                };
                Result = customerCardDialog.Result;
                Close();
            }
            customerCardDialog.Close();
        }

        private void ButtonSwipe_Click(object sender, RoutedEventArgs e)
        {
            OnSwipe(isEnable: false);
        }

        /// <summary>
        /// isEnable true means manual entry and false means swipe mode. The manual fields, OK and
        /// Close are disabled together while swiping, so the operator leaves swipe mode through
        /// Stop Swipe.
        /// </summary>
        private void OnSwipe(bool isEnable)
        {
            RadWatermarkTextBoxCCName.IsEnabled = isEnable;
            RadWatermarkTextBoxCCNumber.IsEnabled = isEnable;
            ComboBoxMonth.IsEnabled = isEnable;
            ComboBoxYear.IsEnabled = isEnable;
            RadWatermarkTextBoxCVV2.IsEnabled = isEnable;
            ButtonOk.IsEnabled = isEnable;
            ButtonClose.IsEnabled = isEnable;
            txtTrackData.IsEnabled = !isEnable;
            if (isEnable == true)
            {
                ButtonStopSwipe.Visibility = Visibility.Collapsed;
                ButtonSwipe.Visibility = Visibility.Visible;

                refreshCanvas.Visibility = Visibility.Collapsed;
                lblMessage.Visibility = Visibility.Collapsed;
                RadWatermarkTextBoxCCName.Focus();
            }
            else
            {
                ButtonStopSwipe.Visibility = Visibility.Visible;
                ButtonSwipe.Visibility = Visibility.Collapsed;

                refreshCanvas.Visibility = Visibility.Visible;
                lblMessage.Visibility = Visibility.Visible;
                // Entering swipe mode clears any earlier success or error message.
                lblMessage.Content = "";
                txtTrackData.Focus();
            }
        }
        private void ButtonStopSwipe_Click(object sender, RoutedEventArgs e)
        {
            OnSwipe(isEnable: true);
        }
        #endregion
        /// <summary>
        /// The timer is shared by TextChanged and Tick. The field initializer runs before the
        /// constructor body, so the instance already exists when the constructor attaches the Tick
        /// handler.
        /// </summary>
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            lblMessage.Content = "";
            // Stopping first makes each burst of reader input produce a single tick.
            dispatcherTimer.Stop();
            if (txtTrackData.Text != "")
            {
                // Track data of 50 characters or fewer is treated as an incomplete read and goes
                // to the error path below.
                if (txtTrackData.Text?.Length > 50)
                {
                    CCInformation = new CCInformation()
                    {
                        TrackData = txtTrackData.Text
                    };
                    Result = CardSwipeDialogResult.Ok;
                    Close();
                    return;
                }
            }

            // Clearing the box raises TextChanged, which shows the green message and restarts the
            // timer. The two lines below then replace it with the red error, and the next tick
            // finds the box empty and shows the error again.
            txtTrackData.Text = "";
            lblMessage.Foreground = Brushes.Red;
            lblMessage.Content = "Invalid track data, please insert/swipe again.";
        }

        private void txtTrackData_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            lblMessage.Foreground = Brushes.Green;
            lblMessage.Content = "Track data has been received!";
            // Setting Interval and calling Start on every change pushes the tick back, so it fires
            // about two seconds after the last character arrives.
            dispatcherTimer.Interval = new TimeSpan(0, 0, 2);
            dispatcherTimer.Start();
        }
    }
}
