/*
 * Adds a card to an order's wallet from one of three sources: a hosted card-entry page in the
 * embedded browser, swiped or inserted track data, or a manual authorization through
 * AuthBoltauthManualAsync. On success, each source reaches
 * CardConnectCCTokenGeneratedCompleteEvent. That method saves the order first when it has no ID
 * yet, builds the wallet record with BuildCardConnectCardWalletRequest, posts it with
 * AddWalletAgainstOrder1 and, on HTTP 200, flags the order, hands it to the order view model and
 * closes. OnSwipe switches the window between the manual-entry and swipe layouts. The credit/debit
 * list must be moved off its "Select" placeholder before any source proceeds. Two DispatcherTimers
 * that stop themselves on their first tick delay the OK path and the track-data path by two
 * seconds.
 */
using log4net;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CardConnect;
using POSApp.Data.DataModels.RequestBody;
using POSApp.Data.Repository;
using POSApp.DataAccessHelper;
using POSApp.Handler;
using POSApp.Models;
using RestSharp;
using SpiceLogic.HtmlEditorControl.FrameworkExtensions.HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for AddCardConnectWalletWindow.xaml
    /// </summary>
    public partial class AddCardConnectWalletWindow : Window
    {
        private CardData cardData;
        public CardSwipeCustomEventHandler CardSwipeDetectedEventHandler;
        private CardConnectAccount cardConnectAccount;

        private CardSwipeDialogResult result;
        private POSOrder pOSOrder;
        private int? _RegisterTabNumber;
        /// <summary>
        /// Delay for the OK path: ButtonOk_Click gives it a two-second interval and starts it, and
        /// dispatcherTimerPay_Tick stops it before reading the browser.
        /// </summary>
        private DispatcherTimer dispatcherTimerPay = new DispatcherTimer();
        /// <summary>
        /// Shared request body for the swipe path. dispatcherTimer_Tick writes the name and type
        /// fields into this instance, and CardConnectCCTokenGeneratedCompleteEventTrackData later
        /// adds the token and expiry to the same object. HandleCardConnectManualInput replaces it
        /// with a new instance.
        /// </summary>
        private CardConnectCreditRequestBody cardConnectRequestBody = new CardConnectCreditRequestBody();
        /// <summary>
        /// Delay for the swipe path: each nonempty change of txtTrackData starts it with a
        /// two-second interval, and dispatcherTimer_Tick stops it before processing the track text.
        /// </summary>
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();

        /// <summary>
        /// The credit/debit list gets "Select" at index 0 as a placeholder, and every validation
        /// method treats SelectedIndex 0 as no choice made. The club account's
        /// AllowManualentryfromPOS flag picks the start mode. With it, the hosted page is loaded
        /// and CCIframeWebBrowser_LoadCompleted moves to the swipe layout once loading finishes.
        /// Without it, OnSwipe(true) applies the reduced layout directly. The CardConnect property
        /// is filled from the sale account, while the mode switch reads the club account.
        /// </summary>
        public AddCardConnectWalletWindow(Customer customer ,int? aRegisterTabNumber , int? aSeatTabNumber , POSOrder aPOSOrder)
        {
            InitializeComponent();
            CardConnect = CommonFunctions.GetCardConnectAccountForSale();
            refreshLogo.Visibility = Visibility.Visible;
            POSOrder = aPOSOrder;
            RegisterTabNumber = aRegisterTabNumber;
            Result = CardSwipeDialogResult.Cancel;
            List<string> debitCredit = new List<string>() { "Select", "Credit", "Debit" };
            DebitOrCreditTypeList.ItemsSource = debitCredit;
            // Both handlers stop their own timer first, so each Start produces a single tick.
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimerPay.Tick += new EventHandler(dispatcherTimerPay_Tick);

            if (CommonFunctions.GetCardConnectAccountForClub()?.AllowManualentryfromPOS == true)
            {
                CardConnectPaymentHandler.LoadIFrame(CCIframeWebBrowser);
            }
            else
            {
                OnSwipe(true);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name; with no subscribers it does nothing.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Public Properties

        public CardData CardData
        {
            get { return cardData; }
            private set { cardData = value; }
        }
        public CardConnectAccount CardConnect
        {
            get { return cardConnectAccount; }
            set
            {
                cardConnectAccount = value;
                RaisePropertyChanged("CardConnect");
            }
        }

        public CardSwipeDialogResult Result
        {
            get { return result; }
            private set { result = value; }
        }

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
            set
            {
                _RegisterTabNumber = value;
                RaisePropertyChanged("RegisterTabNumber");
            }
        }

        #endregion


        // Button Click Events
        private void ButtonSwipe_Click(object sender, RoutedEventArgs e)
        {
            OnSwipe(false);
        }

        /// <summary>
        /// isEnable true selects the manual-entry state: OK, Close, manual-auth, the name box and
        /// the browser are enabled, and the track box is disabled. false flips every one of these,
        /// so while swiping only the track box takes input. The message label is cleared on each
        /// switch.
        /// </summary>
        private void OnSwipe(bool isEnable)
        {
            DebitOrCreditTypeList.IsTabStop = true;
            ButtonOk.IsEnabled = isEnable;
            ButtonClose.IsEnabled = isEnable;
            ButtonAuthManual.IsEnabled = isEnable;
            RadWatermarkTextBoxCCName.IsEnabled = isEnable;
            CCIframeWebBrowser.IsEnabled = isEnable;
            txtTrackData.IsEnabled = !isEnable;
            lblMessage.Content = "";
            // The layout depends on the club account's manual-entry flag, which is read again on
            // each call rather than cached.
            if (CommonFunctions.GetCardConnectAccountForClub()?.AllowManualentryfromPOS == true)
            {
                // Manual layout: the hosted card page and name box are shown, and the window grows
                // to 510 to fit them.
                if (isEnable)
                {
                    ButtonStopSwipe.Visibility = Visibility.Hidden;
                    ButtonSwipe.Visibility = Visibility.Visible;
                    refreshCanvas.Visibility = Visibility.Hidden;
                    CCIframeWebBrowser.Visibility = Visibility.Visible;
                    lblCardHolder.Visibility = Visibility.Visible;
                    RadWatermarkTextBoxCCName.Visibility = Visibility.Visible;
                    this.Height = 510;
                }
                else
                {
                    // Swipe layout at height 280. Focusing the track box directs typed input
                    // there, and validationTrackData posts the credit/debit or swipe prompt right
                    // away.
                    ButtonStopSwipe.Visibility = Visibility.Visible;
                    ButtonSwipe.Visibility = Visibility.Hidden;
                    refreshCanvas.Visibility = Visibility.Visible;
                    CCIframeWebBrowser.Visibility = Visibility.Hidden;
                    lblCardHolder.Visibility = Visibility.Hidden;
                    RadWatermarkTextBoxCCName.Visibility = Visibility.Hidden;
                    this.Height = 280;
                    txtTrackData.Focus();
                    validationTrackData();
                }
            }
            else
            {
                // Without manual entry, OK and both swipe toggles are hidden, so none of them can
                // be pressed. The height is 280 for either value of isEnable.
                ButtonStopSwipe.Visibility = Visibility.Hidden;
                ButtonSwipe.Visibility = Visibility.Hidden;
                ButtonOk.Visibility = Visibility.Hidden;
                CCIframeWebBrowser.Visibility = Visibility.Hidden;
                this.Height = 280;
            }
        }

        /// <summary>
        /// Runs when the hosted page finishes loading, including the load started by the
        /// constructor, and moves the window to the swipe layout.
        /// </summary>
        private void CCIframeWebBrowser_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            OnSwipe(false);
        }

        private void ButtonStopSwipe_Click(object sender, RoutedEventArgs e)
        {
            OnSwipe(true);
        }

        /// <summary>
        /// Reads the live HTML of the page in the browser through its document object and parses it
        /// with HtmlAgilityPack. It then deserializes the JSON held in the value attribute of the
        /// element with id "mytokens" into a CCAuthToken. Each OK press calls this twice, once in
        /// validation and again in dispatcherTimerPay_Tick, and each call re-reads the page.
        /// </summary>
        private CCAuthToken GetIframeData()
        {
            HtmlDocument htmlDocument = new HtmlDocument();
            dynamic wb = CCIframeWebBrowser.Document;
            string documentHtml = wb.documentElement.InnerHtml;
            htmlDocument.LoadHtml(documentHtml);
            return JsonConvert.DeserializeObject<CCAuthToken>(htmlDocument.GetElementbyId("mytokens").Attributes["value"].Value);
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: no token object, then an errorCode
        /// other than "0", then the "Select" placeholder. Only the errorCode branch re-enables OK
        /// itself; on any false result the caller re-enables OK and manual-auth anyway.
        /// </summary>
        private bool validation()
        {
            CCAuthToken data = GetIframeData();
            if (data == null)
            {
                lblMessage.Foreground = Brushes.Red;
                lblMessage.Content = "Please enter correct card details.";
                return false;
            }
            else if (data?.errorCode != "0")
            {
                ButtonOk.IsEnabled = true;
                lblMessage.Content = data.errorMessage;
                lblMessage.Foreground = Brushes.Red;
                return false;
            }
            else if (DebitOrCreditTypeList.SelectedIndex == 0)
            {
                lblMessage.Foreground = Brushes.Red;
                lblMessage.Content = "Select credit or debit option";
                return false;
            }
            else
            {
                return true;
            }
        }

        private void dispatcherTimerPay_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire once per OK press.
            dispatcherTimerPay.Stop();
            if (validation())
            {
                string name = (RadWatermarkTextBoxCCName.Text ?? "").Trim();
                string creditOrDebit = DebitOrCreditTypeList.SelectedItem.ToString();
                // Name split for the wallet record. Three or more words give the first two as
                // first name and the third as last name, and any further words are dropped: "A B C
                // D" gives "A B" and "C". Two words split one each. One word becomes the first
                // name with an empty last name; an empty name, which Split returns as a single
                // empty entry, is treated the same way. Repeated spaces produce empty entries, so
                // "A  B" counts as three words and gives first "A " and last "B".
                string[] wordArray = name.Split(' ');
                string firstName;
                string lastName;
                if (wordArray.Count() > 2)
                {
                    firstName = wordArray[0] + " " + wordArray[1];
                    lastName = wordArray[2];
                }
                else if (wordArray.Count() == 2)
                {
                    firstName = wordArray[0];
                    lastName = wordArray[1];
                }
                else
                {
                    firstName = wordArray[0];
                    lastName = "";
                }
                // The token is read again here rather than reused from validation. It also fills
                // CCNumber, so the number passed on is the token, which AddWalletAgainstOrder1
                // later cuts to its last four characters. The expiry slice from offset 0 to 4
                // feeds ExpirationYear, and the slice from 4 feeds ExpirationMonth.
                CCAuthToken data = GetIframeData();
                CCInformation cCInformation = new CCInformation
                {
                    CCName = name,
                    Token = data.token,
                    CCExpiration = data.expiry,
                    ExpirationYear = CardConnectPaymentHandler.GetSubString(data.expiry, 0, 4),
                    ExpirationMonth = CardConnectPaymentHandler.GetSubString(data.expiry, 4, data.expiry.Length),
                    CCNumber = data.token,
                    CCecomind = CardConnectEcomind.E,
                    CCcof = CardConnectcof.C,
                    CCcofscheduled = CardConnectcofscheduled.N
                };
                // Builds a new request body and runs the shared completion path, which saves the
                // wallet and closes on success.
                HandleCardConnectManualInput(cCInformation, firstName, lastName, creditOrDebit);
            }
            else
            {
                // On failure, both buttons disabled by ButtonOk_Click are turned back on so the
                // user can try again.
                ButtonOk.IsEnabled = true;
                ButtonAuthManual.IsEnabled = true;
            }
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            // Disabling OK and manual-auth means a second press cannot start another check while
            // one is pending.
            ButtonOk.IsEnabled = false;
            ButtonAuthManual.IsEnabled = false;
            dispatcherTimerPay.Interval = new TimeSpan(0, 0, 2);
            dispatcherTimerPay.Start();
        }


        public void handleForNonNumericKey(KeyEventArgs e)
        {
            // Swallows every key outside the top-row and keypad digits by marking it handled.
            // Modifiers are not checked, so Shift plus a digit key still passes.
            if (((e.Key >= Key.D0) && (e.Key <= Key.D9)) || ((e.Key >= Key.NumPad0) && (e.Key <= Key.NumPad9)))
            {
            }
            else
            {
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Blocks clipboard commands in the name box by handling them during the preview phase,
        /// before the box executes them.
        /// </summary>
        private void RadWatermarkTextBoxCCName_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            handleShortcutCommands(e);
        }

        static void handleShortcutCommands(ExecutedRoutedEventArgs e)
        {
            // Only copy, cut and paste are stopped; every other command passes through.
            if (e.Command == ApplicationCommands.Copy || e.Command == ApplicationCommands.Cut || e.Command == ApplicationCommands.Paste)
            {
                e.Handled = true;
            }
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Returns the first space-separated word of the name box, or an empty string when the box
        /// is empty. This differs from the split in dispatcherTimerPay_Tick and AuthManual: for "A
        /// B C" this returns "A", while those give "A B".
        /// </summary>
        public string GetCardHolderFirstName()
        {
            string[] wordArray = RadWatermarkTextBoxCCName.Text.Split(' ');
            if (wordArray.Count() > 0)
            {
                return wordArray[0];
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Returns every word after the first, joined with single spaces, so "A B C" gives "B C". A
        /// one-word or empty name gives an empty string. Repeated spaces survive as empty entries,
        /// so "A  B" gives " B".
        /// </summary>
        public string GetCardHolderLastName()
        {
            string[] wordArray = RadWatermarkTextBoxCCName.Text.Split(' ');
            if (wordArray.Count() > 1)
            {
                wordArray = wordArray.Skip(1).ToArray();
                if (wordArray.Count() > 0)
                {
                    return String.Join(" ", wordArray);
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

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }


        /// <summary>
        /// Only the credit/debit choice is checked before manual authorization; the card itself
        /// comes from the call made in AuthManual.
        /// </summary>
        private bool validationAuthManual()
        {

            if (DebitOrCreditTypeList.SelectedIndex == 0)
            {
                lblMessage.Foreground = Brushes.Red;
                lblMessage.Content = "Select credit or debit option";
                return false;
            }
            else
            {
                return true;
            }
        }


        private void ButtonAuthManual_Click(object sender, RoutedEventArgs e)
        {
            // The window and its buttons are disabled first. AuthManual is then posted at
            // Background priority, which sits below render priority, so the disabled state can be
            // drawn before the authorization starts. AuthManual re-enables everything when it
            // finishes.
            if (validationAuthManual())
            {
                ButtonOk.IsEnabled = false;
                ButtonClose.IsEnabled = false;
                ButtonSwipe.IsEnabled = false;
                ButtonAuthManual.IsEnabled = false;
                this.IsEnabled = false;
                Application.Current.Dispatcher.BeginInvoke(
                       System.Windows.Threading.DispatcherPriority.Background,
                       new SendOrPostCallback(delegate
                       {
                           AuthManual();
                       }), null);

            }
        }

        /// <summary>
        /// Sends an AuthRequest with capture set to "false" through AuthBoltauthManualAsync and, on
        /// success, feeds the returned token and expiry into the shared completion path. count
        /// marks failure: it becomes 1 for a null or unsuccessful response. result keeps its
        /// default text unless the error response carries a nonempty message.
        /// </summary>
        private async void AuthManual()
        {
            string name = (RadWatermarkTextBoxCCName.Text ?? "").Trim();
            string creditOrDebit = DebitOrCreditTypeList.SelectedItem.ToString();
            // Same name split as in dispatcherTimerPay_Tick: three or more words put the first two
            // in firstName and the third in lastName.
            string[] wordArray = name.Split(' ');
            string firstName;
            string lastName;
            if (wordArray.Count() > 2)
            {
                firstName = wordArray[0] + " " + wordArray[1];
                lastName = wordArray[2];
            }
            else if (wordArray.Count() == 2)
            {
                firstName = wordArray[0];
                lastName = wordArray[1];
            }
            else
            {
                firstName = wordArray[0];
                lastName = "";
            }
            CardConnectDataAccess cardConnectDataAccess = new CardConnectDataAccess();
            AuthRequest body = new AuthRequest { capture = "false" };
            CardConnectResponsecustom response = await cardConnectDataAccess.AuthBoltauthManualAsync(body);
            // Code after the await resumes on the UI thread, because AuthManual was started from
            // the dispatcher, so the labels and buttons below are touched directly.
            int count = 0;
            string result = "Unknown error occurred: Empty response received";
            if (response != null)
            {
                if (response.IsSuccess)
                {
                    lblMessage.Content = "";
                    string month = "";
                    string year = "";
                    // The expiry slice from offset 0 to 2 is held in year and the rest in month.
                    // Below, ExpirationYear takes month and ExpirationMonth takes year, so the
                    // leading two characters end up in ExpirationMonth.
                    year = CardConnectPaymentHandler.GetSubString(response.paymentResponse.expiry, 0, 2);
                    month = CardConnectPaymentHandler.GetSubString(response.paymentResponse.expiry, 2, response.paymentResponse.expiry.Length);
                    CCInformation cCInformation = new CCInformation
                    {
                        CCName = name,
                        CCNumber = response?.paymentResponse?.token,
                        CCExpiration = response?.paymentResponse?.expiry,
                        ExpirationYear = month,
                        ExpirationMonth = year,
                        Token = response?.paymentResponse?.token,
                        CCecomind = CardConnectEcomind.E,
                        CCcof = CardConnectcof.C,
                        CCcofscheduled = CardConnectcofscheduled.N
                    };
                    HandleCardConnectManualInput(cCInformation, firstName, lastName, creditOrDebit);
                }
                else
                {
                    if (response?.errorResponse?.errorMessage != null && response?.errorResponse?.errorMessage != "")
                    {
                        result = response?.errorResponse?.errorMessage;
                    }
                    count++;
                }
            }
            else
            {
                count++;
            }
            // Buttons and the window are re-enabled on every outcome. On success this runs once
            // HandleCardConnectManualInput returns. Because the completion handler is async void,
            // that can happen before the wallet save finishes.
            ButtonOk.IsEnabled = true;
            ButtonClose.IsEnabled = true;
            ButtonSwipe.IsEnabled = true;
            ButtonAuthManual.IsEnabled = true;
            this.IsEnabled = true;
            // Only failures write to the label; on success it was already cleared above.
            if (count != 0)
            {
                lblMessage.Foreground = Brushes.Red;
                lblMessage.Content = result;
            }
        }

        private void HandleCardConnectManualInput(CCInformation ccInformation, string firstName, string lastName, string creditdebit)
        {
            // Replaces cardConnectRequestBody with a new instance, dropping any fields a swipe
            // left there. It copies the card data across with cardType left empty and passes the
            // body to the completion path.
            cardConnectRequestBody = new CardConnectCreditRequestBody();
            cardConnectRequestBody.payment_method.credit_card.first_name = firstName;
            cardConnectRequestBody.payment_method.credit_card.last_name = lastName;
            cardConnectRequestBody.payment_method.credit_card.full_name = ccInformation.CCName;
            cardConnectRequestBody.payment_method.credit_card.number = ccInformation.CCNumber;
            cardConnectRequestBody.payment_method.credit_card.year = ccInformation.ExpirationYear;
            cardConnectRequestBody.payment_method.credit_card.month = ccInformation.ExpirationMonth;
            cardConnectRequestBody.payment_method.credit_card.CreditOrDebit = creditdebit;
            cardConnectRequestBody.payment_method.credit_card.creditCardToken = ccInformation.Token;
            cardConnectRequestBody.payment_method.credit_card.cardType = "";
            this.CardConnectCCTokenGeneratedCompleteEvent(cardConnectRequestBody);
        }

        /// <summary>
        /// Shared end of every card source. The order's customer name is set from the full card
        /// name. An order whose ID is 0 is first saved with the initial create request, and the
        /// wallet is added only when that save returns a record. OrderId in the wallet request is
        /// read from POSOrder.ID when BuildCardConnectCardWalletRequest runs, which is after that
        /// save.
        /// </summary>
        public async void CardConnectCCTokenGeneratedCompleteEvent(ICardConnectRequest paymentResponse)
        {
            try
            {
                if (paymentResponse != null)
                {
                    var response = paymentResponse as CardConnectCreditRequestBody;
                    POSOrder.CustomerName = response.payment_method.credit_card.full_name;

                    if (POSOrder.ID == 0)
                    {
                        var createOrderRequest = POSOrder.CreateOrderRequestForInitialSave();
                        CreateOrderResponseBody orders = await POSOrder.SaveForIdAsync(createOrderRequest);
                        if (orders != null && orders.Record != null)
                        {
                            var orderWalletRequest = BuildCardConnectCardWalletRequest(paymentResponse);
                            var orderWalletRaw = await this.AddWalletAgainstOrder1(orderWalletRequest);
                            // Only HTTP 200 counts as success: the order is flagged as having a
                            // wallet, passed to the order view model, and the window closes. Any
                            // other status leaves the window open with no message.
                            if (orderWalletRaw.StatusCode == HttpStatusCode.OK)
                            {
                                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    POSOrder.hasWalletForOrder = true;
                                    POSOrder.CustomerName = response.payment_method.credit_card.full_name;
                                    ApplicationData.Instance.OrderViewModel.AddOrder(POSOrder);
                                    this.Close();
                                }));
                            }
                        }
                    }
                    else
                    {
                        // An order that already has an ID skips the save and goes straight to
                        // adding the wallet, with the same HTTP 200 check.
                        var orderWalletRequest = BuildCardConnectCardWalletRequest(paymentResponse);
                        var orderWalletRaw = await this.AddWalletAgainstOrder1(orderWalletRequest);
                        if (orderWalletRaw.StatusCode == HttpStatusCode.OK)
                        {
                            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                POSOrder.hasWalletForOrder = true;
                                ApplicationData.Instance.OrderViewModel.AddOrder(POSOrder);
                                this.Close();
                            }));
                        }
                    }
                }
            }     
            catch (Exception exception)
            {

            }
            finally
            {
                // Exceptions in the path are caught and dropped. This finally block re-enables the
                // window on every outcome, including those that closed it above.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.IsEnabled = true;
                }));
            }
        }


        public async Task<IRestResponse> AddWalletAgainstOrder1(OrderCardWalletRequestBody customerCardWalletRequestBody)
        {
            // Replaces CCNumber on the passed body with its last four characters before sending,
            // so the wallet record holds only that tail; a null CCNumber stays null through the ?.
            // chain. A non-null value must be at least four characters long, because Substring
            // starts at Length - 4.
            customerCardWalletRequestBody.CCNumber = (customerCardWalletRequestBody?.CCNumber)?.Substring(customerCardWalletRequestBody.CCNumber.Length - 4, 4);
            // Each call creates a new RestClient for the configured endpoint and a secure POST
            // request. The local cancellation source is never cancelled, so the call runs until
            // RestSharp completes it.
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = Utility.CreateSecureRequest(RestConfig.AddWalletAgainstOrder, Method.POST, customerCardWalletRequestBody);
            CancellationTokenSource source = new CancellationTokenSource();
            return await client.ExecuteTaskAsync(request, source.Token);
        }
        /// <summary>
        /// Maps the card request into a wallet record for POSOrder.ID. The record is marked
        /// default, tagged with CommonConstants.PaymentMethod.CardConnectPayment, and stamped with
        /// CreatedOn in UTC. Month and year strings go through Convert.ToInt32: a null string gives
        /// 0 and a non-numeric one throws FormatException. The token reaches the record twice,
        /// through number into CCNumber and through creditCardToken.
        /// </summary>
        private OrderCardWalletRequestBody BuildCardConnectCardWalletRequest(ICardConnectRequest CardConnectResponseBody)
        {
            bool isDefault = true;
            var cardConnectRequest = CardConnectResponseBody as CardConnectCreditRequestBody;
            OrderCardWalletRequestBody customerCardWalletRequestBody = new OrderCardWalletRequestBody()
            {
                FirstName = cardConnectRequest.payment_method.credit_card.first_name,
                LastName = cardConnectRequest.payment_method.credit_card.last_name,
                CCName = cardConnectRequest.payment_method.credit_card.full_name,
                CreatedOn = DateTime.UtcNow,
                CCNumber = cardConnectRequest.payment_method.credit_card.number,
                CardType = cardConnectRequest.payment_method.credit_card.cardType,
                ExpMonth = Convert.ToInt32(cardConnectRequest.payment_method.credit_card.month),
                ExpYear = Convert.ToInt32(cardConnectRequest.payment_method.credit_card.year),
                SpreedlyToken = cardConnectRequest.payment_method.credit_card.creditCardToken,
                OrderId = POSOrder.ID,
                IsDefault = isDefault,
                CreditOrDebit = cardConnectRequest.payment_method.credit_card.CreditOrDebit,
                PaymentServiceProvider = CommonConstants.PaymentMethod.CardConnectPayment
            };
            return customerCardWalletRequestBody;
        }


        /// <summary>
        /// Re-enables the window, then shows each error message on its own line in a message box;
        /// the work is posted to the UI dispatcher. The generic text appears only when the errors
        /// list has no entries, because AppendLine adds a line break even for an empty message.
        /// </summary>
        public async void CardConnectManualPaymentErrorEvent(CardConnectErrorResponse paymentResponse)
        {
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.IsEnabled = true;
                StringBuilder message = new StringBuilder();
                foreach (CardConnectErrorDetails error in paymentResponse.errors)
                {
                    message.AppendLine(error.message);
                }
                if (string.IsNullOrEmpty(message.ToString()))
                {
                    message.AppendLine("Internal Server Error Occurred");
                }
                MessageBox.Show(message.ToString());
            }));
        }

        private void DebitOrCreditTypeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the track box discards any data read under the old choice. It also fires
            // txtTrackData_TextChanged with empty text, which shows the prompt only when the
            // placeholder is selected. validationTrackData then refreshes the prompt for the new
            // choice.
            txtTrackData.Text = "";
            if (ButtonStopSwipe.Visibility == Visibility.Visible)
            {
                txtTrackData.Focus();
            }
            validationTrackData();
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first means each Start gives one tick. The new foreground thread only posts
            // a delegate back to the application dispatcher at Background priority and then ends,
            // so validation, tokenizing and every control access below run on the UI thread.
            dispatcherTimer.Stop();
            Thread thread = new Thread(() =>
            {
                Thread.CurrentThread.IsBackground = false;
                Application.Current.Dispatcher.BeginInvoke(
                          System.Windows.Threading.DispatcherPriority.Background,
                          new SendOrPostCallback(delegate
                          {
                              if (validationTrackData())
                              {
                                  // The cardholder name parsed from the track text fills the name
                                  // box. The first and last names come from GetCardHolderFirstName
                                  // and GetCardHolderLastName, which split differently from the OK
                                  // and manual paths. These values go into the shared
                                  // cardConnectRequestBody. AuthTokenize reports back through the
                                  // two callbacks below, and the success callback adds the token
                                  // and expiry to the same object.
                                  CardConnectPaymentHandler cardConnectPaymentHandler = new CardConnectPaymentHandler();
                                  string cardHolderName = cardConnectPaymentHandler.GetCardHolderNameFromTrack(txtTrackData.Text);
                                  RadWatermarkTextBoxCCName.Text = cardHolderName;
                                  cardConnectRequestBody.payment_method.credit_card.first_name = GetCardHolderFirstName();
                                  cardConnectRequestBody.payment_method.credit_card.last_name = GetCardHolderLastName();
                                  cardConnectRequestBody.payment_method.credit_card.full_name = RadWatermarkTextBoxCCName.Text;
                                  cardConnectRequestBody.payment_method.credit_card.CreditOrDebit = DebitOrCreditTypeList?.SelectedItem?.ToString();
                                  cardConnectRequestBody.payment_method.credit_card.cardType = "";
                                  AuthRequest authrequest = new AuthRequest { name = cardHolderName, TrackData = txtTrackData.Text };
                                  CardConnectDataAccess cardConnectDataAccess = new CardConnectDataAccess();
                                  cardConnectDataAccess.AuthTokenize(authrequest, CardConnectCCTokenGeneratedCompleteEventTrackData, CardConnectManualPaymentErrorEventTrackData);
                              }
                              else
                              {
                                  // Any text left after a failed check is cleared, so the next
                                  // swipe starts from an empty box.
                                  txtTrackData.Text = "";
                              }
                          }), null);
            });
            thread.Start();
        }

        private void txtTrackData_TextChanged(object sender, TextChangedEventArgs e)
        {
            // With the placeholder selected, nothing is processed and the prompt is shown instead.
            if (DebitOrCreditTypeList.SelectedIndex == 0)
            {
                txtTrackData.Focus();
                lblMessage.Foreground = Brushes.Red;
                lblMessage.Content = "Select credit or debit option";
            }
            else
            {
                // Each nonempty change sets a two-second interval and starts dispatcherTimer,
                // whose tick processes whatever the box holds by then. Clearing the box to empty
                // starts nothing.
                if (txtTrackData.Text != "")
                {
                    lblMessage.Foreground = Brushes.Green;
                    lblMessage.Content = "Track data has been received!";
                    dispatcherTimer.Interval = new TimeSpan(0, 0, 2);
                    dispatcherTimer.Start();
                }
            }
        }

        private bool validationTrackData()
        {
            // Clears the label, then checks in order. The "Select" placeholder fails and moves
            // focus to the list. Nonempty text shorter than 50 characters is cleared and rejected.
            // Empty text fails only in the swipe layout, which is detected by the stop button
            // being visible. Everything else passes and refocuses the track box, so empty text in
            // the manual layout returns true.
            lblMessage.Content = "";
            if (DebitOrCreditTypeList.SelectedIndex == 0)
            {
                DebitOrCreditTypeList.Focus();
                lblMessage.Foreground = Brushes.Red;
                lblMessage.Content = "Select credit or debit option";
                return false;
            }
            else
            {
                if (txtTrackData.Text != "")
                {
                    if (txtTrackData.Text?.Length < 50)
                    {
                        // Clearing here re-enters txtTrackData_TextChanged with empty text, which
                        // starts no timer.
                        txtTrackData.Text = "";
                        lblMessage.Foreground = Brushes.Red;
                        lblMessage.Content = "Invalid track data, please insert/swipe again.";
                        return false;
                    }
                }
                if (txtTrackData.Text == "" && ButtonStopSwipe.Visibility == Visibility.Visible)
                {
                    lblMessage.Content = "Please insert / swipe card";
                    lblMessage.Foreground = Brushes.Red;
                    return false;
                }
                else
                {
                    txtTrackData.Focus();
                    return true;
                }
            }
        }

        
        /// <summary>
        /// Only respstat "A" continues. The token fills both number and creditCardToken, the expiry
        /// slice from offset 0 to 2 becomes the month and the slice from 2 to 4 the year, and the
        /// shared body goes to the completion path. Any other status shows resptext, then clears
        /// and refocuses the track box for another swipe. These UI updates are posted to the
        /// dispatcher so they run on the UI thread whichever thread invokes the callback.
        /// </summary>
        public async void CardConnectCCTokenGeneratedCompleteEventTrackData(CCAuthResponse paymentResponse)
        {
            try
            {
                if (paymentResponse != null)
                {
                    if (paymentResponse.respstat.Equals("A"))
                    {
                        cardConnectRequestBody.payment_method.credit_card.number = paymentResponse.token;
                        cardConnectRequestBody.payment_method.credit_card.creditCardToken = paymentResponse.token;
                        cardConnectRequestBody.payment_method.credit_card.month = CardConnectPaymentHandler.GetSubString(paymentResponse?.expiry, 0, 2);
                        cardConnectRequestBody.payment_method.credit_card.year = CardConnectPaymentHandler.GetSubString(paymentResponse?.expiry, 2, 4);

                        CardConnectCCTokenGeneratedCompleteEvent(cardConnectRequestBody);
                    }
                    else
                    {
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            lblMessage.Foreground = Brushes.Red;
                            lblMessage.Content = paymentResponse?.resptext;
                            txtTrackData.Text = "";
                            txtTrackData.Focus();
                        }));
                    }
                }
            }
            catch (Exception exception)
            {

            }
            finally
            {

                // Exceptions above are dropped; this block re-enables the window on every outcome.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.IsEnabled = true;
                }));
            }
        }

        /// <summary>
        /// Builds the message the same way as CardConnectManualPaymentErrorEvent, with the generic
        /// text only for an empty errors list. It also clears and refocuses the track box so the
        /// card can be swiped again.
        /// </summary>
        public async void CardConnectManualPaymentErrorEventTrackData(AuthErrorResponse paymentResponse)
        {
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.IsEnabled = true;
                StringBuilder message = new StringBuilder();
                foreach (ErrorDetails error in paymentResponse.errors)
                {
                    message.AppendLine(error.message);
                }
                if (string.IsNullOrEmpty(message.ToString()))
                {
                    message.AppendLine("Internal Server Error Occurred");
                }
                MessageBox.Show(message.ToString());
                txtTrackData.Text = "";
                txtTrackData.Focus();
            }));
        }

        private void DebitOrCreditTypeList_KeyUp(object sender, KeyEventArgs e)
        {
            // KeyUp on the credit/debit list is marked handled so it does not route further.
            e.Handled = true;
        }

        private void DebitOrCreditTypeList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handling PreviewKeyDown stops every key before the list acts on it, so typed input
            // cannot change the credit/debit choice.
            e.Handled = true;
        }

        private void DebitOrCreditTypeList_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Marking GotKeyboardFocus handled stops the event from routing further; it does not
            // refuse the focus itself.
            e.Handled = true;
        }
    }
}
