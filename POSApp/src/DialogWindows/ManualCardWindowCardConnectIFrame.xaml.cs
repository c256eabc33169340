/*
 * Collects card details for a CardConnect payment in a WPF dialog and reports the outcome through
 * Result and CCInformation, which the caller reads after the window closes. There are three
 * routes: a hosted iframe page whose token JSON is read back from the browser's HTML, track data
 * typed into txtTrackData by a card reader, and an asynchronous manual auth call through
 * CardConnectDataAccess. The club account's AllowManualentryfromPOS flag picks the layout. OnSwipe
 * switches between iframe entry and swipe entry. Two DispatcherTimers process track data and
 * iframe tokens two seconds after the triggering event, and buttons stay disabled while a payment
 * is pending.
 */
using SpiceLogic.HtmlEditorControl.FrameworkExtensions.HtmlAgilityPack;
using POSApp.DataAccessHelper;
using POSApp.Data.DataModels;
using POSApp.Handler;
using POSApp.Models;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace POSApp.DialogWindows
{
    public partial class ManualCardWindowCardConnectIFrame : Window
    {
        #region PUBLIC MEMBERS

        CardDataCardConnect cardDataCardConnect;
        public bool ShouldPrintReciept = false;
        #endregion

        #region PRIVATE MEMBERS
        /// <summary>
        /// Backing field for Result; only the three success paths set it, to Ok, so closing by any
        /// other route leaves its default value.
        /// </summary>
        private CardSwipeDialogResult result;
        CCInformation ccInformation;
        string firstName;
        string lastName;
        string fullName;
        POSOrder pOSOrder;
        int? _RegisterTabNumber;

        CardConnectPaymentHandler lCardConnectPaymentHandler = new CardConnectPaymentHandler();
        /// <summary>
        /// Started by txtTrackData_TextChanged; its tick stops the timer and then checks the track
        /// text.
        /// </summary>
        DispatcherTimer dispatcherTimer = new DispatcherTimer();
        /// <summary>
        /// Started by ButtonOk_Click; its tick stops the timer and then reads the iframe token.
        /// </summary>
        DispatcherTimer dispatcherTimerPay = new DispatcherTimer();
        #endregion

        /// <summary>
        /// Takes the order and register tab for the caller; the customer argument is not used in
        /// the body shown.
        /// </summary>
        public ManualCardWindowCardConnectIFrame(Customer customer, int? aRegisterTabNumber, POSOrder aPOSOrder)
        {
            InitializeComponent();
            refreshLogo.Visibility = Visibility.Visible;
            POSOrder = aPOSOrder;
            RegisterTabNumber = aRegisterTabNumber;
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimerPay.Tick += new EventHandler(dispatcherTimerPay_Tick);
            // A null account or a false flag both take the else branch, so a missing account
            // behaves like manual entry being off.
            if (CommonFunctions.GetCardConnectAccountForClub()?.AllowManualentryfromPOS ?? false)
            {
                // Once the iframe page finishes loading, CCIframeWebBrowser_LoadCompleted switches
                // the window to swipe mode.
                CardConnectPaymentHandler.LoadIFrame(CCIframeWebBrowser);
            }
            else
            {
                // With manual entry off, OnSwipe(true) enables the buttons and takes its "not
                // allowed" branch, which hides the iframe and relabels ButtonAuthManual as "Pay".
                OnSwipe(true);
            }
        }

        #region PUBLIC PROPERTIES
        /// <summary>
        /// Read by the caller after the dialog closes; Ok means CCInformation has been filled in.
        /// </summary>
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

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// To Raise OnProperty Change event to reflect updates on UI
        /// </summary>
        /// <param name="propertyName"></param>
        public void RaisePropertyChanged(string propertyName)
        {
            // Skips raising the event when nothing has subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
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

        public CCInformation CCInformation
        {
            get
            {
                return ccInformation;
            }

            private set
            {
                ccInformation = value;
            }
        }

        public string FirstName
        {
            get
            {
                return firstName;
            }

            private set
            {
                firstName = value;
            }
        }

        public string LastName
        {
            get
            {
                return lastName;
            }

            private set
            {
                lastName = value;
            }
        }

        public string CardholderName
        {
            get
            {
                return fullName;
            }

            private set
            {
                fullName = value;
            }
        }

        /// <summary>
        /// Setting this raises PropertyChanged so bound UI picks up the new order.
        /// </summary>
        public POSOrder POSOrder
        {
            get { return pOSOrder; }
            set
            {
                pOSOrder = value;
                RaisePropertyChanged("POSOrder");

            }
        }

        public int? RegisterTabNumber
        {
            get { return _RegisterTabNumber; }
            set { _RegisterTabNumber = value; RaisePropertyChanged("RegisterTabNumber"); }
        }

        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// Reads the token JSON that the iframe page stores in the value attribute of the element
        /// with id "mytokens". The card counts as valid only when errorCode is exactly "0". On
        /// failure it re-enables only ButtonOk and shows the error in red; dispatcherTimerPay_Tick
        /// re-enables the other buttons.
        /// </summary>
        private bool validation()
        {
            HtmlDocument document = new HtmlDocument();
            var doc = CCIframeWebBrowser.Document;
            // The browser's document is reached through dynamic to get the root element's inner
            // HTML, which is then parsed with HtmlAgilityPack.
            document.LoadHtml(((dynamic)((dynamic)doc).documentElement).InnerHtml);
            var value = JsonConvert.DeserializeObject<CCAuthToken>(document.GetElementbyId("mytokens").Attributes["value"].Value);

            // If deserialization yields null, value?.errorCode is null and is not "0", so a null
            // token also fails and shows "Invalid card details".
            if (value?.errorCode != "0")
            {
                ButtonOk.IsEnabled = true;
                lblMessage.Content = (value != null ? value?.errorMessage : "Invalid card details");
                lblMessage.Foreground = Brushes.Red;
                return false;
            }

            return true;
        }
        /// <summary>
        /// Accepts swiped data only when the box holds more than 50 characters. A 40-character
        /// read, for example, is cleared and the error is shown. A successful read becomes
        /// card-present (CP) information with the name parsed from the track, and the window
        /// closes.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, System.EventArgs e)
        {
            lblMessage.Content = "";
            dispatcherTimer.Stop();
            if (txtTrackData.Text != "")
            {
                // Empty text falls through to the same error path as short text.
                if (txtTrackData.Text?.Length > 50)
                {
                    CardConnectPaymentHandler lCardConnectPaymentHandler = new CardConnectPaymentHandler();
                    string cardHoldersName = lCardConnectPaymentHandler.GetCardHolderNameFromTrack(txtTrackData.Text);
                    RadWatermarkTextBoxCCName.Text = cardHoldersName;
                    CCInformation = new CCInformation { CCName = cardHoldersName, TrackData = txtTrackData.Text, CardPresentType = CardConnectCardPresentTypes.CP };
                    Result = CardSwipeDialogResult.Ok;
                    this.Close();

                    return;
                }
            }
            // Clearing the box raises TextChanged again and restarts the timer, so one more tick
            // runs; it finds the box empty and shows the same red message.
            txtTrackData.Text = "";
            lblMessage.Foreground = Brushes.Red;
            lblMessage.Content = "Invalid track data, please insert/swipe again.";
        }
        /// <summary>
        /// Runs two seconds after OK. validation() checks the token's error code, and the token
        /// document is then parsed a second time to build card-not-present (CNP) information. The
        /// trimmed name box supplies the cardholder name and may be empty.
        /// </summary>
        private void dispatcherTimerPay_Tick(object sender, System.EventArgs e)
        {
            dispatcherTimerPay.Stop();

            if (validation())
            {
                HtmlDocument document = new HtmlDocument();
                var doc = CCIframeWebBrowser.Document;

                document.LoadHtml(((dynamic)((dynamic)doc).documentElement).InnerHtml);
                var value = JsonConvert.DeserializeObject<CCAuthToken>(document.GetElementbyId("mytokens").Attributes["value"].Value);
                var cardHoldersName = (RadWatermarkTextBoxCCName.Text ?? "").Trim();
                // The iframe token is stored as both CCNumber and Token, so no raw card number is
                // kept.
                CCInformation = new CCInformation
                {
                    CCName = cardHoldersName,
                    CCNumber = value.token,
                    CCExpiration = value.expiry,
                    Token = value.token,
                    CCecomind = CardConnectEcomind.E,
                    CCcof = CardConnectcof.C,
                    CCcofscheduled = CardConnectcofscheduled.N,
                    CardPresentType = CardConnectCardPresentTypes.CNP
                };
                Result = CardSwipeDialogResult.Ok;
                this.Close();
            }
            else
            {
                // ButtonOk was already re-enabled inside validation(); the other three buttons are
                // restored here so the user can retry or switch routes.
                ButtonOk.IsEnabled = true;
                ButtonClose.IsEnabled = true;
                ButtonSwipe.IsEnabled = true;
                ButtonAuthManual.IsEnabled = true;
            }

        }

        /// <summary>
        /// Disables all four action buttons so a second click cannot start another timer. The token
        /// is not read until dispatcherTimerPay fires two seconds later.
        /// </summary>
        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            ButtonOk.IsEnabled = false;
            ButtonClose.IsEnabled = false;
            ButtonSwipe.IsEnabled = false;
            ButtonAuthManual.IsEnabled = false;
            dispatcherTimerPay.Interval = new TimeSpan(0, 0, 2);
            dispatcherTimerPay.Start();
        }
        /// <summary>
        /// Disables the whole window as well as the buttons. AuthManual is queued at Background
        /// priority, which is below Render, so the disabled state can be drawn before the call
        /// starts.
        /// </summary>
        private void ButtonAuthManual_Click(object sender, RoutedEventArgs e)
        {
            ButtonOk.IsEnabled = false;
            ButtonClose.IsEnabled = false;
            ButtonSwipe.IsEnabled = false;
            ButtonAuthManual.IsEnabled = false;
            IsEnabled = false;
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.SendOrPostCallback(delegate
            {
                AuthManual();
            }), null);
        }
        /// <summary>
        /// Sends an uncaptured (capture "false") manual auth request and awaits the response. On
        /// success it builds CNP information from the returned token and expiry, sets Result to Ok
        /// and closes. On failure count becomes 1 and message carries the server's error text, or
        /// the default text when the response is null or has no message.
        /// </summary>
        private async void AuthManual()
        {
            CardConnectDataAccess lCardConnectDataAccess = new CardConnectDataAccess();
            var cardHoldersName = (RadWatermarkTextBoxCCName.Text ?? "").Trim();
            AuthRequest request = new AuthRequest();
            request.capture = "false";
            var response = await lCardConnectDataAccess.AuthBoltauthManualAsync(request);
            var count = 0;
            var message = "Unknown error occurred: Empty response received";

            if (response != null)
            {
                if (response.IsSuccess)
                {
                    lblMessage.Content = "";
                    string firstSubstring = "";
                    string secondSubstring = "";
                    // Expiry is split at position 2: the leading piece becomes ExpirationMonth and
                    // the rest becomes ExpirationYear. For an MMYY value such as "1225", that
                    // gives month "12" and year "25".
                    secondSubstring = CardConnectPaymentHandler.GetSubString(response?.paymentResponse?.expiry, 0, 2);
                    firstSubstring = CardConnectPaymentHandler.GetSubString(response?.paymentResponse?.expiry, 2, response.paymentResponse.expiry.Length);
                    CCInformation = new CCInformation
                    {
                        CCName = cardHoldersName,
                        CCNumber = response?.paymentResponse?.token,
                        CCExpiration = response?.paymentResponse?.expiry,
                        ExpirationYear = firstSubstring,
                        ExpirationMonth = secondSubstring,
                        Token = response?.paymentResponse?.token,
                        CCecomind = CardConnectEcomind.E,
                        CCcof = CardConnectcof.C,
                        CCcofscheduled = CardConnectcofscheduled.N,
                        CardPresentType = CardConnectCardPresentTypes.CNP
                    };
                    Result = CardSwipeDialogResult.Ok;
                    FirstName = firstName;
                    LastName = lastName;
                    Close();
                }
                else
                {
                    // Keeps the default message when the server's error text is null or empty.
                    var errMessage = response?.errorResponse?.errorMessage;
                    if (errMessage != null && errMessage != "")
                    {
                        message = response?.errorResponse?.errorMessage;
                    }
                    count++;
                }
            }
            else
            {
                count++;
            }
            // Runs on every path, including after Close() on success, so the controls are always
            // restored once the call returns.
            ButtonOk.IsEnabled = true;
            ButtonClose.IsEnabled = true;
            ButtonSwipe.IsEnabled = true;
            ButtonAuthManual.IsEnabled = true;
            IsEnabled = true;
            // count is non-zero only on failure, so the red message is shown only then.
            if (count != 0)
            {
                lblMessage.Foreground = Brushes.Red;
                lblMessage.Content = message;
            }
        }
        /// <summary>
        /// Closing here leaves Result unchanged, so the caller sees no Ok result.
        /// </summary>
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }
        private void ButtonSwipe_Click(object sender, RoutedEventArgs e)
        {
            OnSwipe(false);
        }

        /// <summary>
        /// isEnable true selects iframe/manual entry and false selects swipe entry; txtTrackData is
        /// always set opposite to the other controls so that only one input route is active. With
        /// manual entry on, swipe mode shrinks the window to 240 and focuses the track box, and
        /// iframe mode restores 480. With manual entry off, the layout keeps only the name box and
        /// the "Pay" button.
        /// </summary>
        private void OnSwipe(bool isEnable)
        {
            ButtonOk.IsEnabled = isEnable;
            ButtonClose.IsEnabled = isEnable;
            RadWatermarkTextBoxCCName.IsEnabled = isEnable;
            CCIframeWebBrowser.IsEnabled = isEnable;
            txtTrackData.IsEnabled = !isEnable;
            ButtonAuthManual.IsEnabled = isEnable;
            lblMessage.Content = "";
            // Re-reads the account flag on every call rather than caching the value from the
            // constructor.
            if (CommonFunctions.GetCardConnectAccountForClub()?.AllowManualentryfromPOS ?? false)
            {
                if (isEnable)
                {
                    ButtonStopSwipe.Visibility = System.Windows.Visibility.Hidden;
                    ButtonSwipe.Visibility = System.Windows.Visibility.Visible;
                    refreshCanvas.Visibility = System.Windows.Visibility.Hidden;
                    CCIframeWebBrowser.Visibility = System.Windows.Visibility.Visible;
                    lblCardHolder.Visibility = System.Windows.Visibility.Visible;
                    RadWatermarkTextBoxCCName.Visibility = System.Windows.Visibility.Visible;
                    Height = 480;
                }
                else
                {
                    ButtonStopSwipe.Visibility = System.Windows.Visibility.Visible;
                    ButtonSwipe.Visibility = System.Windows.Visibility.Hidden;
                    refreshCanvas.Visibility = System.Windows.Visibility.Visible;
                    CCIframeWebBrowser.Visibility = System.Windows.Visibility.Hidden;
                    lblCardHolder.Visibility = System.Windows.Visibility.Hidden;
                    RadWatermarkTextBoxCCName.Visibility = System.Windows.Visibility.Hidden;
                    Height = 240;
                    txtTrackData.Focus();
                }
            }
            else
            {
                ButtonStopSwipe.Visibility = System.Windows.Visibility.Hidden;
                ButtonSwipe.Visibility = System.Windows.Visibility.Hidden;
                ButtonOk.Visibility = System.Windows.Visibility.Hidden;
                CCIframeWebBrowser.Visibility = System.Windows.Visibility.Hidden;
                Height = 240;
                ButtonAuthManual.Content = "Pay";
                ButtonStackPanel.Margin = new Thickness(32, 10, 0, 0);
                ButtonStackPanel.HorizontalAlignment = HorizontalAlignment.Left;
            }
        }
        private void ButtonStopSwipe_Click(object sender, RoutedEventArgs e)
        {
            OnSwipe(true);
        }
        /// <summary>
        /// Every text change, including each character a reader types, shows the green confirmation
        /// and starts dispatcherTimer; the tick then checks whatever text is present at that
        /// moment.
        /// </summary>
        private void txtTrackData_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            lblMessage.Foreground = Brushes.Green;
            lblMessage.Content = "Track data has been received!";
            dispatcherTimer.Interval = new TimeSpan(0, 0, 2);
            dispatcherTimer.Start();
        }

        /// <summary>
        /// Marks copy, cut and paste as handled, so the cardholder name box cannot take clipboard
        /// input or give its text out.
        /// </summary>
        private static void handleShortcutCommands(ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Copy || e.Command == ApplicationCommands.Cut || e.Command == ApplicationCommands.Paste)
            {
                e.Handled = true;
            }
        }

        private void RadWatermarkTextBoxCCName_PreviewExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            handleShortcutCommands(e);
        }

        /// <summary>
        /// Split(' ') always returns at least one element, so this returns the first
        /// space-separated token: "first middle last" gives "first", and an empty box gives "".
        /// </summary>
        public string GetCardHolderFirstName()
        {
            string[] Name = RadWatermarkTextBoxCCName.Text.Split(' ');
            if (Name.Count() > 0)
            {
                return Name[0];
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Drops the first token and joins the rest with single spaces, so "first middle last"
        /// gives "middle last". Repeated spaces leave empty entries, so "a  b" gives " b".
        /// </summary>
        public string GetCardHolderLastName()
        {
            string[] Name = RadWatermarkTextBoxCCName.Text.Split(' ');
            if (Name.Count() > 1)
            {
                Name = Name.Skip(1).ToArray();
                if (Name.Count() > 0)
                {
                    return String.Join(" ", Name);
                }
                else
                {
                    return "";
                }
            }
            else
            {
                return "";
            }
        }

        #endregion

        /// <summary>
        /// Once the iframe page has loaded, the window switches to swipe mode; the user returns to
        /// iframe entry through ButtonStopSwipe.
        /// </summary>
        private void CCIframeWebBrowser_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            OnSwipe(false);
        }
    }
}
