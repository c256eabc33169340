/*
 * Attaches a card read on a Clover Connect terminal to a POS order as its wallet card. Clicking
 * the auth button checks that a credit/debit choice was made, disables the controls and runs
 * AuthManual on the dispatcher. AuthManual awaits a card token, splits the cardholder name and
 * passes the card data to HandleCloverConnectManualInput, which builds a
 * CloverConnectCreditRequestBody. CloverConnectCCTokenGeneratedCompleteEvent then saves the order
 * first if it has no ID yet, and posts the wallet request. On HTTP 200 it marks the order, hands
 * it to the order view model and closes the window.
 */
using Newtonsoft.Json;
using POSApp.ApplicationModules.Logging;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.RequestBody;
using POSApp.Data.Repository;
using POSApp.DataAccessHelper;
using POSApp.Handler;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
namespace POSApp.DialogWindows
{
    // <summary>
    // Interaction logic for AddCloverConnectWalletWindow.xaml
    // </summary>
    public partial class AddCloverConnectWalletWindow : Window
    {
        /// <summary>
        /// Replaced with a fresh instance on every HandleCloverConnectManualInput call, so it holds
        /// the request built on the most recent read.
        /// </summary>
        POSApp.Models.CloverConnectCreditRequestBody CloverConnectRequestBody = new POSApp.Models.CloverConnectCreditRequestBody();

        private CloverConnectAccount CloverConnectAccount_;
        /// <summary>
        /// Loaded in the constructor from CommonFunctions.GetCloverConnectAccountForSale; the
        /// setter raises PropertyChanged for bindings.
        /// </summary>
        public CloverConnectAccount CloverConnect
        {
            get { return CloverConnectAccount_; }
            set
            {
                CloverConnectAccount_ = value;
                RaisePropertyChanged("CloverConnect");
            }
        }

        /// <summary>
        /// Result starts as Cancel. The combo box gets a "Select" placeholder at index 0 that
        /// validationAuthManual treats as no choice made.
        /// </summary>
        public AddCloverConnectWalletWindow(Customer customer, int? aRegisterTabNumber, int? aSeatTabNumber, POSOrder aPOSOrder)
        {
            InitializeComponent();
            CloverConnect = CommonFunctions.GetCloverConnectAccountForSale();
            refreshLogo.Visibility = Visibility.Visible;
            POSOrder = aPOSOrder;
            RegisterTabNumber = aRegisterTabNumber;
            Result = CardSwipeDialogResult.Cancel;
            List<string> CreditOrDebitOptions = new List<string>();
            CreditOrDebitOptions.Add("Select");
            CreditOrDebitOptions.Add("Credit");
            CreditOrDebitOptions.Add("Debit");
            DebitOrCreditTypeList.ItemsSource = CreditOrDebitOptions;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null check lets property setters run when nothing has subscribed to PropertyChanged.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public CardSwipeDialogResult Result { get; private set; }
        private POSOrder pOSOrder;
        public POSOrder POSOrder { get { return pOSOrder; } set { pOSOrder = value; RaisePropertyChanged("POSOrder"); } }
        private int? _RegisterTabNumber;
        public int? RegisterTabNumber { get { return _RegisterTabNumber; } set { _RegisterTabNumber = value; RaisePropertyChanged("RegisterTabNumber"); } }

        /// <summary>
        /// Rejects only the placeholder at index 0, showing a red message; any other index passes.
        /// </summary>
        private bool validationAuthManual()
        {
            if (DebitOrCreditTypeList.SelectedIndex == 0)
            {
                lblMessage.Foreground = Brushes.Red;
                lblMessage.Content = "Select credit or debit option";
                return false;
            }
            return true;
        }

        private void ButtonAuthManual_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (validationAuthManual())
            {
                // Both callbacks are queued at the same Background priority, so they run in order:
                // the controls are disabled before AuthManual starts. The click handler itself
                // returns at once.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new SendOrPostCallback(delegate
                {
                    ButtonClose.IsEnabled = false;
                    ButtonAuthManual.IsEnabled = false;
                    this.IsEnabled = false;
                }), null);
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new SendOrPostCallback(delegate
                {
                    AuthManual();
                }), null);
            }
        }

        /// <summary>
        /// Re-enables the three controls at the end of every path that finishes normally. The
        /// completion handler is async void and is not awaited, so that re-enable can run while the
        /// order save and wallet post are still in progress.
        /// </summary>
        private async void AuthManual()
        {
            CloverConnectDataAccess cx = new CloverConnectDataAccess();

            // Waits for the terminal to return a token, masked card data, expiry and name.
            CloverConnectResponsecustom lCloverConnectResponsecustom = await cx.AuthCloverMachineTokenAsync();
            ApplicationLogger.Info("Clover Connect - AuthManual lCloverConnectResponsecustom : ");
            ApplicationLogger.Info(JsonConvert.SerializeObject(new { IsSuccess = lCloverConnectResponsecustom?.IsSuccess, ErrorResponse = lCloverConnectResponsecustom?.errorResponse }));
            int hasError = 0;
            // Kept as the message when the response is null, or when it fails without its own
            // error text.
            var message = "Unknown error occurred: Empty response received";
            if (lCloverConnectResponsecustom != null)
            {
                if (lCloverConnectResponsecustom.IsSuccess)
                {

                    var CreditOrDebit = DebitOrCreditTypeList.SelectedItem.ToString();
                    lblMessage.Content = "";
                    string InitialAndMiddleName = "", LastName = "";

                    var expirationDate = "";
                    var expirationMonth = "";

                    // By its arguments, the first call takes the first two characters of the
                    // expiry text as the month and the second takes the text from position 2 to
                    // the end as the year.
                    expirationMonth = CloverConnectPaymentHandler.GetSubString(lCloverConnectResponsecustom.AuthCloverAuthTokenResponse.expirationDate, 0, 2);
                    expirationDate = CloverConnectPaymentHandler.GetSubString(lCloverConnectResponsecustom.AuthCloverAuthTokenResponse.expirationDate, 2, lCloverConnectResponsecustom.AuthCloverAuthTokenResponse.expirationDate.Length);
                    // A name the operator typed is kept; only an empty box is filled from the
                    // terminal response.
                    if (RadWatermarkTextBoxCCName.Text == "" || RadWatermarkTextBoxCCName.Text == null)
                    {
                        RadWatermarkTextBoxCCName.Text = lCloverConnectResponsecustom?.AuthCloverAuthTokenResponse?.name;
                    }
                    var fullName = (this.RadWatermarkTextBoxCCName.Text ?? "").Trim();
                    // Splits on single spaces. "Ann B Lee" gives first "Ann B" and last "Lee";
                    // "Ann Lee" gives "Ann" and "Lee"; "Ann" gives "Ann" and "". Words after the
                    // third are dropped from first and last, but fullName keeps them. An empty
                    // name yields one empty entry, so both parts are empty.
                    var credentials = fullName.Split(' ');

                    if (credentials.Count() > 2)
                    {
                        InitialAndMiddleName = credentials[0] + " " + credentials[1];
                        LastName = credentials[2];
                    }
                    else
                    if (credentials.Count() == 2)
                    {
                        InitialAndMiddleName = credentials[0];
                        LastName = credentials[1];
                    }
                    else
                    {
                        InitialAndMiddleName = credentials[0];
                        LastName = "";
                    }
                    // CCNumber receives only first6 from the response. The card itself is carried
                    // by the token.
                    CCInformation CCInfoModel = new CCInformation()
                    {
                        CCName = fullName,
                        CCNumber = lCloverConnectResponsecustom?.AuthCloverAuthTokenResponse?.first6,
                        CCExpiration = lCloverConnectResponsecustom?.AuthCloverAuthTokenResponse?.expirationDate,
                        ExpirationYear = expirationDate,
                        ExpirationMonth = expirationMonth,
                        Token = lCloverConnectResponsecustom?.AuthCloverAuthTokenResponse?.token,
                    };

                    // Tags the token with the clover_CP token type, which is copied into the
                    // wallet request.
                    HandleCloverConnectManualInput(CCInfoModel, InitialAndMiddleName, LastName,CreditOrDebit, CommonConstants.cloverTokenType.clover_CP);
                }
                else
                {
                    // The server's message replaces the default only when it is non-null and
                    // non-empty.
                    if (lCloverConnectResponsecustom?.errorResponse?.message != null &&
                    lCloverConnectResponsecustom?.errorResponse?.message != "")
                    {
                        message = lCloverConnectResponsecustom?.errorResponse?.message;

                    }
                    hasError++;
                }
            }
            else
            {
                hasError++;
            }
            if (hasError != 0)
            {
                lblMessage.Foreground = Brushes.Red;
                lblMessage.Content = message;
            }

            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new SendOrPostCallback(delegate
            {
                ButtonClose.IsEnabled = true;
                ButtonAuthManual.IsEnabled = true;
                this.IsEnabled = true;
            }), null);
        }

        /// <summary>
        /// Fills a new request body from the read card. cardType is left empty, and the body is
        /// passed straight on to the completion handler.
        /// </summary>
        private void HandleCloverConnectManualInput(CCInformation ccInformation, string firstName, string lastName,string creditdebit,string TokenType)
        {
            CloverConnectRequestBody = new POSApp.Models.CloverConnectCreditRequestBody();
            CloverConnectRequestBody.payment_method.credit_card.first_name = firstName;
            CloverConnectRequestBody.payment_method.credit_card.last_name = lastName;
            CloverConnectRequestBody.payment_method.credit_card.full_name = ccInformation.CCName;
            CloverConnectRequestBody.payment_method.credit_card.number = ccInformation.CCNumber;
            CloverConnectRequestBody.payment_method.credit_card.year = ccInformation.ExpirationYear;
            CloverConnectRequestBody.payment_method.credit_card.month = ccInformation.ExpirationMonth;
            CloverConnectRequestBody.payment_method.credit_card.CreditOrDebit = creditdebit;
            CloverConnectRequestBody.payment_method.credit_card.creditCardToken = ccInformation.Token;
            CloverConnectRequestBody.payment_method.credit_card.cardType = "";
            CloverConnectRequestBody.payment_method.credit_card.TokenType = TokenType;
            CloverConnectCCTokenGeneratedCompleteEvent(CloverConnectRequestBody);
        }
        /// <summary>
        /// Any exception, including one from a failed cast or a failed save, is shown in a message
        /// box, and the finally block re-enables the window. A non-200 wallet response does nothing
        /// visible, and the window stays open.
        /// </summary>
        public async void CloverConnectCCTokenGeneratedCompleteEvent(ICloverConnectRequest paymentResponse)
        {
            try
            {
                if (paymentResponse != null)
                {

                    // If the argument is not a CloverConnectCreditRequestBody, response is null
                    // and the next line throws into the catch block.
                    var response = paymentResponse as CloverConnectCreditRequestBody;

                    // Set before the initial save request is built from the order.
                    POSOrder.CustomerName = response.payment_method.credit_card.full_name;
                    // An ID of 0 means the order has not been saved yet. It is saved first so the
                    // wallet request has an order to point at.
                    if (POSOrder.ID == 0)
                    {
                        CreateOrderRequestBody orderRequestForInitialSave = POSOrder.CreateOrderRequestForInitialSave();
                        CreateOrderResponseBody createOrderResponseBody = await POSOrder.SaveForIdAsync(orderRequestForInitialSave);
                        // If the save returns no record, no wallet request is sent and the window
                        // stays open.
                        if (createOrderResponseBody != null && createOrderResponseBody.Record != null)
                        {
                            var request = BuildCloverConnectCardWalletRequest(paymentResponse);
                            var requestResponse = await AddWalletAgainstOrder1(request);
                            if (requestResponse.StatusCode == HttpStatusCode.OK)
                            {
                                // Order updates and Close are marshalled to the UI thread;
                                // awaiting the DispatcherOperation waits until they have run.
                                await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    POSOrder.hasWalletForOrder = true;
                                    POSOrder.CustomerName = response.payment_method.credit_card.full_name;
                                    ApplicationData.Instance.OrderViewModel.AddOrder(POSOrder);
                                    Close();
                                }));
                            }
                        }
                    }
                    else
                    {
                        var request = BuildCloverConnectCardWalletRequest(paymentResponse);
                        var requestResponse = await AddWalletAgainstOrder1(request);
                        if (requestResponse.StatusCode == HttpStatusCode.OK)
                        {
                            await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                POSOrder.hasWalletForOrder = true;
                                ApplicationData.Instance.OrderViewModel.AddOrder(POSOrder);
                                Close();
                            }));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    MessageBox.Show(ex.Message);
                }));
            }
            finally
            {
                await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    this.IsEnabled = true;
                }));
            }
        }

        /// <summary>
        /// Creates a new RestClient per call and posts a secured request to the
        /// AddWalletAgainstOrder endpoint. The token source is never cancelled here, so the call
        /// runs until RestSharp completes it. The caller checks StatusCode.
        /// </summary>
        public async Task<IRestResponse> AddWalletAgainstOrder1(OrderCardWalletRequestBody customerCardWalletRequestBody)
        {
            RestClient _client = new RestClient(Config.RestConfig.EndPoint);
            RestRequest _request = Utility.CreateSecureRequest(Config.RestConfig.AddWalletAgainstOrder, RestSharp.Method.POST, customerCardWalletRequestBody);
            CancellationTokenSource _cts = new CancellationTokenSource();
            return await _client.ExecuteTaskAsync(_request, _cts.Token);
        }
        /// <summary>
        /// Maps the request body onto the wallet request. IsDefault is always true and CreatedOn is
        /// UTC time. OrderId is read from POSOrder when this method runs, after any initial save.
        /// Convert.ToInt32 gives 0 for a null month or year and throws FormatException for
        /// non-numeric text; the caller's catch block handles that. The card token is placed in the
        /// SpreedlyToken field.
        /// </summary>
        private OrderCardWalletRequestBody BuildCloverConnectCardWalletRequest(ICloverConnectRequest CloverConnectResponseBody)
        {
            var setAsDefaultCard = true;

            var cloverResponseBody = CloverConnectResponseBody as CloverConnectCreditRequestBody;
            var OrderCardWalletRequest = new OrderCardWalletRequestBody()
            {
                FirstName = cloverResponseBody.payment_method.credit_card.first_name,
                LastName = cloverResponseBody.payment_method.credit_card.last_name,
                CCName = cloverResponseBody.payment_method.credit_card.full_name,
                CreatedOn = DateTime.UtcNow,
                CCNumber = cloverResponseBody.payment_method.credit_card.number,
                CardType = cloverResponseBody.payment_method.credit_card.cardType,
                ExpMonth = Convert.ToInt32(cloverResponseBody.payment_method.credit_card.month),
                ExpYear = Convert.ToInt32(cloverResponseBody.payment_method.credit_card.year),
                SpreedlyToken = cloverResponseBody.payment_method.credit_card.creditCardToken,
                OrderId = POSOrder.ID,
                IsDefault = setAsDefaultCard,
                CreditOrDebit = cloverResponseBody.payment_method.credit_card.CreditOrDebit,
                TokenType = cloverResponseBody.payment_method.credit_card.TokenType,
                PaymentServiceProvider = CommonConstants.PaymentMethod.CloverConnectPayment



            };
            return OrderCardWalletRequest;

        }
        private void DebitOrCreditTypeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        /// <summary>
        /// Marking key events as handled stops the combo box's own keyboard handling, so the choice
        /// is made with the mouse or touch.
        /// </summary>
        private void DebitOrCreditTypeList_KeyUp(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        private void DebitOrCreditTypeList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// Marks the focus event as handled.
        /// </summary>
        private void DebitOrCreditTypeList_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            e.Handled = true;
        }
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// Blocks copy, cut and paste in the name box.
        /// </summary>
        private void RadWatermarkTextBoxCCName_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            handleShortcutCommands(e);
        }
        /// <summary>
        /// Only the three clipboard commands are marked handled; all other commands run as usual.
        /// </summary>
        private static void handleShortcutCommands(ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Copy || e.Command == ApplicationCommands.Cut || e.Command == ApplicationCommands.Paste)
            {
                e.Handled = true;
            }
        }
    }
}
