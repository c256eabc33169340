/*
 * Takes card payments toward part of an order's total and lists the completed charges. Each charge
 * is checked against TotalPendingAmount and registered on the order through the base class. The
 * card is then charged one of three ways: through a terminal over a web socket, by manual entry
 * sent to FirstPay (token, then purchase) or to Spreedly, or by a USB stripe swipe sent to
 * FirstPay. On success the result is reported with UpdatePaymentAfterComplete, a PaymentByFirstPay
 * row is added to FirstPayResponseCollection, TotalAmount is summed again and AfterAdd is raised;
 * aborts raise CancelAdd instead. The asynchronous callbacks share Amount, POSOrder,
 * PendingPayment, PaymentByCard, CardData and the two CreditCardCharge values, and most paths end
 * with EndPayment.
 */
using POSApp.ApplicationModules.Logging;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.FirstPay;
using POSApp.Data.DataModels.RequestBody;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.DataModels.Spreedly;
using POSApp.DataAccessHelper;
using POSApp.DialogWindows;
using POSApp.Handler;
using POSApp.Models;
using POSApp.ViewModels.Payment;
using Microsoft.Practices.Prism.Commands;
using MTLIB;
using MTSCRANET;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace POSApp.ViewModels.SplitPayment
{
    /// <summary>
    /// Gets PaymentReady, BeginPayment, EndPayment, POSOrder and the request helpers such as
    /// SetPaymentMethodsBeforeComplete and UpdatePaymentAfterComplete from the base class. None of
    /// these members is declared here.
    /// </summary>
    public class FirstPayViewModel : PaymentBaseViewModel, IPaymentInterface
    {
        /// <summary>
        /// The constructor wires these commands: a terminal charge of Amount, a manual charge from
        /// the PaymentByCard form, a void whose parameter is a listed PaymentByFirstPay row, and
        /// the start of USB swipe listening.
        /// </summary>
        public ICommand AddCashForFirstPayCommand { get; set; }
        public ICommand AddManualCashForFirstPayCommand { get; set; }
        public ICommand DeleteCardCommand { get; set; }
        public ICommand MagtekSwipeCommand { get; set; }

        /// <summary>
        /// Holds the manual-entry form fields. A fresh instance replaces it after each successful
        /// manual or swipe charge and when swipe mode is turned off, which empties the form.
        /// </summary>
        private CardInfoViewModel paymentByCard;
        public CardInfoViewModel PaymentByCard
        {
            get { return paymentByCard; }
            set
            {
                paymentByCard = value;
                RaisePropertyChanged("PaymentByCard");
            }
        }

        /// <summary>
        /// Set from outside this class and used as the upper bound for every new charge. If it is
        /// null, each lifted comparison against it is false, so every charge is refused with the
        /// pending-amount message.
        /// </summary>
        public decimal? TotalPendingAmount { get; set; }

        /// <summary>
        /// Loaded once in the constructor. Its WithSpreedly flag picks the manual route, and its
        /// REST merchant key and processor id go into every FirstPay request built here.
        /// </summary>
        private FirstPayAccount firstPayAccount;
        public FirstPayAccount FirstPayAccount
        {
            get { return firstPayAccount; }
            set
            {
                firstPayAccount = value;
                RaisePropertyChanged("FirstPayAccount");
            }
        }
        /// <summary>
        /// The constructor turns this flag on. Together with the two convenience-fee settings, the
        /// credit and debit flags decide whether the fee-waiver flags are set on the order request.
        /// Nothing here stops both flags from being true at once.
        /// </summary>
        private bool isFirstPayCreditPayment;
        public bool IsFirstPayCreditPayment
        {
            get { return isFirstPayCreditPayment; }
            set
            {
                isFirstPayCreditPayment = value;
                RaisePropertyChanged("IsFirstPayCreditPayment");
            }
        }

        private bool isFirstPayDebitPayment;
        public bool IsFirstPayDebitPayment
        {
            get { return isFirstPayDebitPayment; }
            set
            {
                isFirstPayDebitPayment = value;
                RaisePropertyChanged("IsFirstPayDebitPayment");
            }
        }


        public FirstPayViewModel()
            : base()
        {
            FirstPayResponseCollection = new ObservableCollection<PaymentByFirstPay>();
            AddCashForFirstPayCommand = new DelegateCommand(OnAddAmountForFirstPay);
            AddManualCashForFirstPayCommand = new DelegateCommand(OnAddManualAmountForFirstPay);
            DeleteCardCommand = new DelegateCommand<object>(OnDeleteCard);
            PaymentByCard = new CardInfoViewModel();
            MagtekSwipeCommand = new DelegateCommand(OnAmountPayForMagtekSwipe);
            FirstPayAccount = CommonFunctions.GetFPAccountForSale();
            // An empty string leaves ResponseMessage empty, so ShowResponse starts as "Collapsed".
            MessageFromFirstPayEventRaised("", null);
            IsFirstPayCreditPayment = true;
        }

        /// <summary>
        /// The amount typed for terminal and swipe charges. It is copied into PendingPayment and
        /// set to 0 (not null) after each successful add or void.
        /// </summary>
        private decimal? amount;
        public decimal? Amount
        {
            get { return amount; }
            set
            {
                amount = value;
                RaisePropertyChanged("Amount");
            }
        }

        /// <summary>
        /// Setting this to true does nothing more here, because listening starts only through
        /// MagtekSwipeCommand. Setting it to false closes the readers and clears the form, the
        /// amount and the status.
        /// </summary>
        private bool isMagteskSwipe;
        public bool IsMagteskSwipe
        {
            get { return isMagteskSwipe; }
            set
            {
                isMagteskSwipe = value;
                if (!isMagteskSwipe)
                {
                    StopSwipeDetection();
                    PaymentByCard = new CardInfoViewModel();
                    Amount = null;
                    // A single space is not empty, so ShowResponse becomes "Visible" while showing
                    // blank text. The empty string used in the constructor hides the status
                    // instead.
                    MessageFromFirstPayEventRaised(" ", null);
                }

                RaisePropertyChanged("IsMagteskSwipe");
            }
        }

        private decimal? _TotalTipApplied;
        public decimal? TotalTipApplied
        {
            get
            {
                return _TotalTipApplied;
            }
            set
            {
                _TotalTipApplied = value;
                RaisePropertyChanged("TotalTipApplied");
            }
        }

        /// <summary>
        /// The sum of the Amount values of every row in FirstPayResponseCollection, recomputed
        /// after each add or void. Sum skips null amounts and gives 0 for an empty list. For
        /// example, rows of 25 and 15.50 give 40.50, and voiding the 25 row leaves 15.50.
        /// </summary>
        private decimal? totalAmount;
        public decimal? TotalAmount
        {
            get { return totalAmount; }
            set
            {
                totalAmount = value;
                RaisePropertyChanged("TotalAmount");
            }
        }

        /// <summary>
        /// ShowResponse is computed from this value, so the setter raises a change notice for both
        /// properties.
        /// </summary>
        private string responseMessage;
        public string ResponseMessage
        {
            get
            {
                return responseMessage;
            }
            set
            {
                responseMessage = value;
                RaisePropertyChanged("ResponseMessage");
                RaisePropertyChanged("ShowResponse");
            }
        }
        /// <summary>
        /// Returns the name of a WPF Visibility value as a string instead of the enum. Any
        /// non-empty message, including a single space, gives "Visible".
        /// </summary>
        public string ShowResponse
        {
            get
            {
                if (!string.IsNullOrEmpty(ResponseMessage))
                {
                    return "Visible";
                }
                return "Collapsed";
            }
        }


        /// <summary>
        /// Given a new FirstPayPaymentHandler each time a terminal charge begins.
        /// </summary>
        public FirstPayPaymentHandler firstPayHandler { get; set; }

        public CreateOrderRequestBody RequestOrder { get; set; }

        /// <summary>
        /// Set from the order service's record when a terminal, FirstPay manual or swipe charge is
        /// registered. It equals the record amount plus CreditCardConvenienceFee; for example,
        /// 50.00 plus a 1.50 fee gives 51.50. That is the amount sent to the terminal or to
        /// FirstPay.
        /// </summary>
        public decimal CreditCardChargeWithConvenience { get; set; }

        /// <summary>
        /// The record amount without the fee, for example 50.00. Terminal and FirstPay manual
        /// successes report this amount as paid. The Spreedly route does not set either charge
        /// property.
        /// </summary>
        public decimal CreditCardChargeWithoutConvenience { get; set; }

        /// <summary>
        /// The completed charges shown in the view. Adds and removes go through
        /// Application.Current.Dispatcher.Invoke, so this bound ObservableCollection is changed on
        /// the UI thread.
        /// </summary>
        private ObservableCollection<PaymentByFirstPay> firstPayResponseCollection;
        public ObservableCollection<PaymentByFirstPay> FirstPayResponseCollection
        {
            get { return firstPayResponseCollection; }
            set
            {
                firstPayResponseCollection = value;
                RaisePropertyChanged("FirstPayResponseCollection");
            }
        }

        /// <summary>
        /// The row being built across the callbacks of one charge. It is created with the server's
        /// payment-method id when the order service accepts the method, filled in and added on
        /// success, and then set to null. The error handlers also set it to null.
        /// </summary>
        protected PaymentByFirstPay PendingPayment { get; set; }

        /// <summary>
        /// BeforeAdd passes TotalAmount or null as its sender, AfterAdd passes the new TotalAmount
        /// after a row is added or removed, and CancelAdd passes null on failure or abort. The
        /// event args are always null.
        /// </summary>
        public event EventHandler BeforeAdd;
        public event EventHandler AfterAdd;
        public event EventHandler CancelAdd;

        /// <summary>
        /// m_SCRA only asks for the USB device list. m_SCRAList then holds one reader per device
        /// found; those readers are opened to listen and closed by StopSwipeDetection.
        /// </summary>
        private MTSCRANET.MTSCRA m_SCRA;
        private List<MTSCRANET.MTSCRA> m_SCRAList;
        private MTLIB.MTDeviceInformation device;
        private CardData cardData;
        /// <summary>
        /// The last usable swipe, already interpreted. Only OnDataReceived sets it, and
        /// FirstPayHiDSwipePaymentEvent reads it to build the charge request.
        /// </summary>
        public POSApp.DialogWindows.CardData CardData
        {
            get { return cardData; }
            private set { cardData = value; }
        }


        /// <summary>
        /// Starts a terminal charge. After validation it subscribes to the static WebSocketHelper
        /// events and registers the payment method on the order. StartFirstPayPaymentEventRaised
        /// then opens the socket, and the final outcome arrives at FirstPayResponseEventRaised,
        /// which calls EndPayment.
        /// </summary>
        private void OnAddAmountForFirstPay()
        {
            if (!PaymentReady)
            {
                return;
            }

            // Runs before this method subscribes its own handlers below. The same call runs again
            // after each terminal response has been handled.
            WebSocketHelper.ClearAllDelegatesOfFirstPayResponseEvent();

            if (Amount == null || Amount <= 0) //check validations of textbox
            {
                MessageBox.Show("Please Enter Amount");
                return;
            }

            // Comparing nullables is false when either side is null, so the negation also refuses
            // a null TotalPendingAmount. Example: an Amount of 30 against a pending 25 is refused,
            // while 25 against 25 passes.
            if (!(Amount <= TotalPendingAmount))
            {
                HandleResponseMessage("Amount cannot be greater than pending amount.");
                return;
            }

            // From this point every path has to reach EndPayment. The terminal response handler
            // does this, and so does the failure branch of StartFirstPayPaymentEventRaised.
            BeginPayment();

            MessageFromFirstPayEventRaised("Authorizing Transaction...", null);

            // Subscribed before the order request is sent, so status text and the final terminal
            // result coming through the static helper reach this instance.
            WebSocketHelper.MessageFromFirstPayEvent += MessageFromFirstPayEventRaised;
            WebSocketHelper.FirstPayResponseEvent += FirstPayResponseEventRaised;


            // Reads the selected order again, so the POSOrder.ID used in the socket request and in
            // the stored row matches the order that is current now.
            POSOrder = ApplicationData.Instance.GetPosOrderFromIndex();

            var paymentRequestBody = SetPaymentMethodsBeforeComplete(PaymentMethodEnum.FirstPayPayment, Amount.Value);

            // The fee is waived when the selected card kind's setting turns it off. Example: with
            // ChargeConvenienceFee false and credit selected, the flag is set; with both settings
            // true, it is never set. The terminal route sets only the debit/credit waiver flag.
            if ((!Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFee) && IsFirstPayCreditPayment) ||
                (!Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFeeOnDebitCard) && IsFirstPayDebitPayment))
            {
                paymentRequestBody.isSelectedFirstPayDebitCreditWithoutConvenienceFees = true;
            }

            // StartFirstPayPaymentEventRaised receives the order service's answer to this
            // registration.
            InitiatePaymentBeforeComplete(paymentRequestBody, StartFirstPayPaymentEventRaised);
        }

        /// <summary>
        /// Starts a manual-entry charge. It reads the expiry from the combo selections, checks the
        /// amount and registers the payment method. Then, depending on the account's WithSpreedly
        /// flag, FirstPayManualPaymentEvent or SpreedlyManualPaymentEvent continues the charge.
        /// </summary>
        private void OnAddManualAmountForFirstPay()
        {
            // A null form or a null amount makes the lifted comparison false, so both give the
            // "Please Enter Amount" prompt, as do a zero or negative amount.
            if (!PaymentReady || !(PaymentByCard?.Amount > 0)) //check validations of textbox
            {
                MessageBox.Show("Please Enter Amount");
                return;
            }

            // A missing selection becomes an empty string. A selected item must be a
            // ContentControl, such as a ComboBoxItem, because the cast throws for any other type.
            // Its content text becomes the month or year.
            if (PaymentByCard.ExpiredMonthComboBox == null)
            {
                PaymentByCard.ExpiredMonth = string.Empty;
            }
            else
            {
                PaymentByCard.ExpiredMonth = ((ContentControl)PaymentByCard.ExpiredMonthComboBox).Content.ToString();
            }

            if (PaymentByCard.ExpiredYearComboBox == null)
            {
                PaymentByCard.ExpiredYear = string.Empty;
            }
            else
            {
                PaymentByCard.ExpiredYear = ((ContentControl)PaymentByCard.ExpiredYearComboBox).Content.ToString();
            }

            if (!(paymentByCard?.Amount <= TotalPendingAmount))
            {
                HandleResponseMessage("Amount cannot be greater than pending amount.");
                return;
            }

            BeginPayment();

            POSOrder = ApplicationData.Instance.GetPosOrderFromIndex();

            MessageFromFirstPayEventRaised("Authorizing Transaction...", null);

            // The amount was already checked to be above 0, so GetValueOrDefault returns the
            // entered value here.
            var paymentRequestBody = SetPaymentMethodsBeforeComplete(PaymentMethodEnum.FirstPayPayment, paymentByCard.Amount.GetValueOrDefault());


            // The manual route sets only the manual-card waiver flag. The swipe route sets both
            // waiver flags.
            if ((!Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFee) && IsFirstPayCreditPayment) ||
                (!Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFeeOnDebitCard) && IsFirstPayDebitPayment))
            {
                paymentRequestBody.isSelectedManualCardWithoutConvenienceFees = true;
            }

            // If WithSpreedly is null or false, the charge goes straight to FirstPay. If
            // WithSpreedly is true, or the account itself is null, the condition fails and the
            // Spreedly route is used.
            if (firstPayAccount != null && (firstPayAccount.WithSpreedly == null || firstPayAccount.WithSpreedly == false))
            {
                InitiatePaymentBeforeComplete(paymentRequestBody, FirstPayManualPaymentEvent);
                return;
            }

            InitiatePaymentBeforeComplete(paymentRequestBody, SpreedlyManualPaymentEvent);
        }

        /// <summary>
        /// Voids one listed charge. The command parameter must be the PaymentByFirstPay row to
        /// void, because its OrderId, PaymentType and PaymentId are read below without a null
        /// check. DeleteFirstPayPaymentEvent handles the answer.
        /// </summary>
        private void OnDeleteCard(object obj)
        {
            if (!PaymentReady)
            {
                return;
            }
            BeginPayment();

            if (BeforeAdd != null)
                BeforeAdd(null, null);

            MessageFromFirstPayEventRaised("Removing transaction ...", null);

            var firstPayDeletedCard = obj as PaymentByFirstPay;

            // paymentmethodid is the server's payment-method id that was stored on the row when
            // its charge was registered.
            var request = new PaymentMethodVoidRequest()
            {
                clubid = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                OrderID = firstPayDeletedCard.OrderId,
                PaymentType = firstPayDeletedCard.PaymentType,
                paymentmethodid = firstPayDeletedCard.PaymentId,
            };

            OrderDataAccess orderDataAccess = new OrderDataAccess();

            orderDataAccess.VoidPayment(request, DeleteFirstPayPaymentEvent);
        }

        /// <summary>
        /// Success requires Status 1 and a Record. The row whose PaymentId equals Record.Id is
        /// removed. If no row matches, nothing changes and no event is raised. On failure CancelAdd
        /// is raised and the server message is shown, or a message box when there is none.
        /// EndPayment runs in every case.
        /// </summary>
        void DeleteFirstPayPaymentEvent(OrderPaymentResponseBody paymentResponse)
        {
            if (paymentResponse?.Status == 1 && paymentResponse.Record != null)
            {

                var firstPayPaymentMethod = FirstPayResponseCollection.FirstOrDefault(x => x.PaymentId == paymentResponse.Record.Id);
                if (firstPayPaymentMethod != null)
                {
                    // The removal and the POS tip update run together on the UI thread.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        FirstPayResponseCollection.Remove(firstPayPaymentMethod);
                        UpdatePaymentDetailsOnPOSWithTip(paymentResponse);
                    });

                    // Summed again after the removal. For example, voiding a 10 row from 10 and 20
                    // leaves 20, and voiding the last row gives 0.
                    TotalAmount = FirstPayResponseCollection.Sum(x => x.Amount);
                    Amount = 0;

                    if (AfterAdd != null)
                        AfterAdd(TotalAmount, null);

                    MessageFromFirstPayEventRaised("Transaction successfully voided", null);
                }
            }
            else
            {

                if (CancelAdd != null)
                    CancelAdd(null, null);

                if (string.IsNullOrEmpty(paymentResponse?.Message))
                {
                    MessageBox.Show("An internal error has occurred");

                }
                else
                {
                    MessageFromFirstPayEventRaised(paymentResponse.Message, null);
                }

            }
            EndPayment();
        }

        /// <summary>
        /// Handles the order service's answer to a terminal charge. On acceptance it works out the
        /// charge with the fee, creates PendingPayment carrying the server's id, and opens the
        /// terminal socket, leaving EndPayment to FirstPayResponseEventRaised. On rejection it
        /// shows the message and ends the payment.
        /// </summary>
        private void StartFirstPayPaymentEventRaised(OrderPaymentResponseBody paymentResponse)
        {
            if (paymentResponse != null && paymentResponse.Status == 1 && paymentResponse.Record != null)
            {
                if (BeforeAdd != null)
                    BeforeAdd(TotalAmount, null);

                UpdatePaymentDetailsOnPOS(paymentResponse);

                CreditCardChargeWithoutConvenience = paymentResponse.Record.Amount;
                // For example, a record amount of 40.00 with a 1.20 fee gives 41.20 for the
                // terminal, while 40.00 is kept for reporting.
                CreditCardChargeWithConvenience = (CreditCardChargeWithoutConvenience) + paymentResponse.Record.CreditCardConvenienceFee;

                PendingPayment = new PaymentByFirstPay()
                {
                    PaymentId = paymentResponse.Record.Id,
                    OrderId = POSOrder.ID,
                    Amount = Amount
                };

                firstPayHandler = new FirstPayPaymentHandler();
                // The terminal type is read by name from the application setting
                // "FirstPayTerminalType".
                FirstPayTerminalType terminalType = EnumDetails.GetEnumFromString<FirstPayTerminalType>(ConfigurationSettings.AppSettings.Get("FirstPayTerminalType"));
                var webSocketHelper = new WebSocketHelper();
                // The amount sent includes the fee. The result comes back through the static
                // events subscribed in OnAddAmountForFirstPay.
                webSocketHelper.ConnectToWebSocket(CreditCardChargeWithConvenience, POSOrder.ID, terminalType);
            }
            else
            {
                MessageFromFirstPayEventRaised(paymentResponse?.Message ?? "Unknown error occurred", null);
                EndPayment();
            }
        }

        /// <summary>
        /// The single place where status text is set. The response is converted with ToString, so
        /// callers must pass a non-null object.
        /// </summary>
        private void MessageFromFirstPayEventRaised(object response, EventArgs args)
        {
            ResponseMessage = response.ToString();
        }

        /// <summary>
        /// Handles the terminal result. commonProcessDone stays true unless the payment succeeded,
        /// so a null response, an object of another type or a failed status all end with CancelAdd.
        /// A success records CreditCardChargeWithoutConvenience as the amount paid, while a failure
        /// reports Amount. The handlers are cleared and EndPayment runs afterwards in every case.
        /// </summary>
        private void FirstPayResponseEventRaised(object response, EventArgs args)
        {
            bool commonProcessDone = true;
            if (response != null)
            {
                if (response is FirstPayResponseDetails firstPayResponse)
                {
                    if (firstPayResponse.PaymentStatus == CommonConstants.PaymentMethodStatus.Success)
                    {
                        var paymentRequestBody = SetPaymentMethodsAfterComplete(firstPayResponse, CreditCardChargeWithoutConvenience, firstPayResponse.PaymentStatus, PaymentMethodEnum.FirstPayPayment, firstPayAccount);
                        UpdatePaymentAfterComplete(paymentRequestBody, PaymentCompleteEventRaised);

                        // The customer's first name is filled in from the cardholder name only
                        // when the order has a customer whose first name is empty.
                        if (POSOrder != null && (POSOrder.Customer != null && string.IsNullOrEmpty(POSOrder.Customer.FirstName)))
                        {
                            UpdateCustomerName(POSOrder.Customer, firstPayResponse.CardholderName);
                        }

                        // Normally created by StartFirstPayPaymentEventRaised. A row created here
                        // has no PaymentId, so it cannot be matched later by a void.
                        if (PendingPayment == null)
                        {
                            PendingPayment = new PaymentByFirstPay();
                        }

                        PendingPayment.OrderId = POSOrder.ID;
                        PendingPayment.Amount = Amount;
                        PendingPayment.Name = firstPayResponse.CardholderName;
                        PendingPayment.CardType = firstPayResponse.CardType;
                        PendingPayment.FirstPayApprovalCode = firstPayResponse.FirstPayApprovalCode;
                        PendingPayment.FirstPayJsonResponse = firstPayResponse.FirstPayJsonResponse;
                        PendingPayment.FirstPaySTIN = firstPayResponse.FirstPaySTIN;
                        PendingPayment.PaymentType = firstPayResponse.PaymentType;
                        // Stays null when the response has no signature points.
                        PendingPayment.Signature = firstPayResponse.SignaturePoints?.ToString();

                        commonProcessDone = false;

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            FirstPayResponseCollection.Add(PendingPayment);
                        });
                        // Cleared after the row is added, so the next charge starts with a new
                        // row.
                        PendingPayment = null;

                        TotalAmount = FirstPayResponseCollection.Sum(x => x.Amount);
                        Amount = 0;

                        if (AfterAdd != null)
                            AfterAdd(TotalAmount, null);
                    }
                    else
                    {
                        // Any status other than the success constant comes here. An empty status
                        // is reported as "failed".
                        if (string.IsNullOrEmpty(firstPayResponse?.PaymentStatus))
                        {
                            firstPayResponse.PaymentStatus = "failed";
                        }

                        var paymentRequestBody = SetPaymentMethodsAfterComplete(firstPayResponse, Amount.Value, firstPayResponse.PaymentStatus, PaymentMethodEnum.FirstPayPayment, firstPayAccount);
                        UpdatePaymentAfterComplete(paymentRequestBody, PaymentCompleteEventRaised);
                    }
                }
            }

            // Runs after any terminal response, so one subscription handles one response.
            WebSocketHelper.ClearAllDelegatesOfFirstPayResponseEvent();

            if (commonProcessDone)
            {
                if (CancelAdd != null)
                    CancelAdd(null, null);
            }

            EndPayment();
        }


        /// <summary>
        /// Sends a manual charge to Spreedly after the order service accepts the method. The
        /// purchase reaches SpreedlyManualPaymentCompleteEvent or SpreedlyManualPaymentErrorEvent,
        /// and both call EndPayment. On rejection only EndPayment runs; no status text is set and
        /// CancelAdd is not raised.
        /// </summary>
        private void SpreedlyManualPaymentEvent(OrderPaymentResponseBody paymentResponse)
        {
            if (paymentResponse != null && paymentResponse.Status == 1 && paymentResponse.Record != null)
            {
                if (BeforeAdd != null)
                    BeforeAdd(TotalAmount, null);


                UpdatePaymentDetailsOnPOS(paymentResponse);

                PendingPayment = new PaymentByFirstPay()
                {
                    PaymentId = paymentResponse.Record.Id,
                    OrderId = POSOrder.ID,
                    Amount = Amount
                };

                // The card fields are sent as entered, and the year is not shortened on this
                // route. The amount is in whole cents: 19.99 becomes 1999, and 12.345 becomes
                // 1234.5, which the int cast truncates to 1234.
                var authorizeCreditCardRequest = new AuthorizeCreditCardRequest()
                {
                    transaction = new SpreedlyRequestTransaction()
                    {
                        credit_card = new SpreedlyCreditCardDetail()
                        {
                            full_name = paymentByCard.FullName,
                            number = paymentByCard.CardNumber,
                            verification_value = paymentByCard.CvvNo.ToString(),
                            year = paymentByCard.ExpiredYear,
                            month = paymentByCard.ExpiredMonth.ToString()
                        },
                        order_id = POSOrder.ID.ToString(),
                        amount = ((int)(paymentResponse.Record.Amount * 100)).ToString(),
                        currency_code = "USD",
                        allow_blank_name = string.IsNullOrEmpty(paymentByCard.FullName)
                    }
                };

                SpreedlyDataAccess dataAccess = new SpreedlyDataAccess();
                dataAccess.Purchase(authorizeCreditCardRequest, SpreedlyManualPaymentCompleteEvent, SpreedlyManualPaymentErrorEvent);
                return;
            }
            EndPayment();
        }

        /// <summary>
        /// Sends a manual charge to FirstPay in two steps. A token request carries the card number,
        /// then FirstPayCCTokenGeneratedCompleteEvent buys with the token. Both steps send failures
        /// to FirstPayManualPaymentErrorEvent.
        /// </summary>
        private void FirstPayManualPaymentEvent(OrderPaymentResponseBody paymentResponse)
        {
            if (paymentResponse != null && paymentResponse.Status == 1 && paymentResponse.Record != null)
            {
                if (BeforeAdd != null)
                    BeforeAdd(TotalAmount, null);


                UpdatePaymentDetailsOnPOS(paymentResponse);

                PendingPayment = new PaymentByFirstPay()
                {
                    PaymentId = paymentResponse.Record.Id,
                    OrderId = POSOrder.ID,
                    Amount = Amount
                };

                CreditCardChargeWithoutConvenience = paymentResponse.Record.Amount;
                CreditCardChargeWithConvenience = (CreditCardChargeWithoutConvenience) + paymentResponse.Record.CreditCardConvenienceFee;

                // FirstPay receives a two-digit year. For example, "2027" has length 4 and
                // Substring(2, 2) gives "27". Values of length 2 or less, including an empty
                // string, are left as they are.
                if (paymentByCard.ExpiredYear.ToString().Length > 2)
                {
                    paymentByCard.ExpiredYear = paymentByCard.ExpiredYear.Substring(paymentByCard.ExpiredYear.ToString().Length - 2, 2);
                }

                // transactionAmount includes the fee. decimal.ToString uses the current culture's
                // decimal separator.
                FirstPayReqeust firstPayReqeust = new FirstPayReqeust
                {
                    merchantKey = firstPayAccount.RestAPIMerchantKey,
                    processorId = firstPayAccount.RestAPIProcessorID,
                    cardNumber = paymentByCard.CardNumber,
                    cardExpMonth = paymentByCard.ExpiredMonth.ToString(),
                    cardExpYear = paymentByCard.ExpiredYear,
                    orderId = POSOrder.ID.ToString(),
                    transactionAmount = CreditCardChargeWithConvenience.ToString(),
                    ownerName = paymentByCard.FullName

                };

                FirstPayDataAccess firsPayDataAccess = new FirstPayDataAccess();
                firsPayDataAccess.GenerateFirstPayCCToken(firstPayReqeust, FirstPayCCTokenGeneratedCompleteEvent, FirstPayManualPaymentErrorEvent);

            }
            else
            {
                EndPayment();
            }
        }

        /// <summary>
        /// The second FirstPay step, shared by manual entry and by the plain and masked swipe
        /// routes. It copies the token and order fields into a new request without the card number
        /// and starts the purchase. Exceptions while doing so are shown in a status message and a
        /// message box.
        /// </summary>
        public void FirstPayCCTokenGeneratedCompleteEvent(FirstPayReqeust paymentResponse)
        {
            try
            {
                if (paymentResponse != null)
                {
                    FirstPayReqeust firstPayReqeust = new FirstPayReqeust
                    {
                        merchantKey = paymentResponse.merchantKey,
                        processorId = paymentResponse.processorId,
                        creditCardToken = paymentResponse.creditCardToken,
                        cardExpMonth = paymentResponse.cardExpMonth,
                        cardExpYear = paymentResponse.cardExpYear,
                        orderId = paymentResponse.orderId,
                        transactionAmount = paymentResponse.transactionAmount.ToString(),
                        ownerName = paymentResponse.ownerName
                    };

                    FirstPayDataAccess firstPayDataAccess = new FirstPayDataAccess();
                    firstPayDataAccess.Purchase(firstPayReqeust, FirstPayManualPaymentCompleteEvent, FirstPayManualPaymentErrorEvent);
                }

            }
            catch (Exception exception)
            {
                MessageFromFirstPayEventRaised(exception.Message, null);
                MessageBox.Show(exception.Message, "Error in Transaction");
            }
        }

        /// <summary>
        /// Handles a Spreedly purchase result. The cent amount is turned back into currency and the
        /// result is reported as "success" or "failed". A row is added only on success. A bad
        /// amount raises ArithmeticException, which the catch shows in a message box. finally
        /// always ends the payment.
        /// </summary>
        private void SpreedlyManualPaymentCompleteEvent(SpreedlyAuthorizationResponse paymentResponse)
        {
            try
            {
                if (paymentResponse != null && paymentResponse.transaction != null)
                {
                    if (!decimal.TryParse(paymentResponse.transaction.amount, out decimal amount))
                    {
                        throw new ArithmeticException("Unable to process amount from response");
                    }

                    // Spreedly returns cents, so "1999" becomes 19.99, the amount reported and
                    // stored.
                    amount = (amount / 100);

                    var paymentStatus = (paymentResponse.transaction.succeeded ? "success" : "failed");
                    var firstPayResponseDetails = new FirstPayResponseDetails()
                    {
                        FirstPaySTIN = "SpreedlyToken:" + paymentResponse.transaction.token,
                        FirstPayJsonResponse = JsonConvert.SerializeObject(paymentResponse),
                        FirstPayApprovalCode = "N/A",
                        FirstPayReferenceNumber = paymentResponse.transaction.gateway_transaction_id,
                        CardType = paymentResponse.transaction.payment_method.card_type,
                        CardholderName = paymentResponse.transaction.payment_method.full_name,
                        PaymentStatus = paymentStatus,
                        AmountPaid = amount
                    };

                    var paymentRequestBody = SetPaymentMethodsAfterComplete(firstPayResponseDetails, amount, paymentStatus, PaymentMethodEnum.FirstPayPayment, firstPayAccount);
                    UpdatePaymentAfterComplete(paymentRequestBody, PaymentCompleteEventRaised);

                    if (paymentResponse.transaction.succeeded)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            if (PendingPayment == null)
                            {
                                PendingPayment = new PaymentByFirstPay();
                            }

                            PendingPayment.OrderId = POSOrder.ID;
                            // The row takes the amount from the reported request body rather than
                            // from Amount.
                            PendingPayment.Amount = paymentRequestBody.Amount;
                            PendingPayment.Name = paymentByCard.FullName;
                            PendingPayment.CardType = paymentRequestBody.CardType;
                            PendingPayment.FirstPayApprovalCode = paymentRequestBody.FirstPayApprovalCode;
                            PendingPayment.FirstPayJsonResponse = paymentRequestBody.FirstPayJsonResponse;
                            PendingPayment.FirstPaySTIN = paymentRequestBody.FirstPaySTIN;
                            PendingPayment.FirstPayReferenceNumber = paymentRequestBody.FirstPayReferenceNumber;
                            PendingPayment.PaymentType = paymentRequestBody.PaymentType.ToString();

                            FirstPayResponseCollection.Add(PendingPayment);     //Add to Pending First Pay List for card details and its transaction

                        });
                        TotalAmount = FirstPayResponseCollection.Sum(x => x.Amount);
                        Amount = 0;

                        if (AfterAdd != null)
                            AfterAdd(TotalAmount, null);

                        // Clears the card form after a success, so the entered card details do not
                        // remain bound.
                        PaymentByCard = new CardInfoViewModel();
                        PendingPayment = null;
                        MessageFromFirstPayEventRaised("Transaction successful", null);
                    }
                }
                else
                {
                    MessageFromFirstPayEventRaised("Unknown error occurred", null);
                }
            }
            catch (Exception exception)
            {
                MessageFromFirstPayEventRaised(" ", null);
                MessageBox.Show(exception.Message, "Error in Transaction");
            }
            finally
            {
                EndPayment();
            }
        }

        /// <summary>
        /// Handles a FirstPay purchase for manual entry and for all three swipe routes. isSuccess
        /// must be exactly the string "true", so "True" counts as failed. The amount reported is
        /// the charge without the fee. The row's Name comes from PaymentByCard.FullName, which the
        /// swipe routes fill from CardData. EndPayment always runs.
        /// </summary>
        private void FirstPayManualPaymentCompleteEvent(FirstPaySaleResponse paymentResponse)
        {
            try
            {
                if (paymentResponse != null && paymentResponse.data != null)
                {
                    var transactionAmount = CreditCardChargeWithoutConvenience;
                    var paymentStatus = paymentResponse.isSuccess == "true" ? "success" : "failed";
                    var firstPayResponseDetails = new FirstPayResponseDetails()
                    {
                        FirstPaySTIN = "FirstPayToken:",
                        FirstPayJsonResponse = JsonConvert.SerializeObject(paymentResponse),
                        FirstPayApprovalCode = paymentResponse.data.authCode,
                        FirstPayReferenceNumber = paymentResponse.data.referenceNumber,
                        CardType = paymentResponse.data.cardType,
                        CardholderName = "",
                        PaymentStatus = paymentStatus,
                        AmountPaid = transactionAmount
                    };
                    var paymentRequestBody = SetPaymentMethodsAfterComplete(firstPayResponseDetails, transactionAmount, paymentStatus, PaymentMethodEnum.FirstPayPayment, firstPayAccount);
                    UpdatePaymentAfterComplete(paymentRequestBody, PaymentCompleteEventRaised);

                    if (paymentResponse.isSuccess == "true")
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            if (PendingPayment == null)
                            {
                                PendingPayment = new PaymentByFirstPay();
                            }

                            PendingPayment.OrderId = POSOrder.ID;
                            PendingPayment.Amount = paymentRequestBody.Amount;
                            PendingPayment.Name = paymentByCard.FullName;
                            PendingPayment.CardType = paymentRequestBody.CardType;
                            PendingPayment.FirstPayApprovalCode = paymentRequestBody.FirstPayApprovalCode;
                            PendingPayment.FirstPayJsonResponse = paymentRequestBody.FirstPayJsonResponse;
                            PendingPayment.FirstPaySTIN = paymentRequestBody.FirstPaySTIN;
                            PendingPayment.FirstPayReferenceNumber = paymentRequestBody.FirstPayReferenceNumber;
                            PendingPayment.PaymentType = paymentRequestBody.PaymentType.ToString();

                            FirstPayResponseCollection.Add(PendingPayment);     //Add to Pending First Pay List for card details and its transaction
                        });

                        TotalAmount = FirstPayResponseCollection.Sum(x => x.Amount);
                        Amount = 0;

                        if (AfterAdd != null)
                            AfterAdd(TotalAmount, null);

                        PaymentByCard = new CardInfoViewModel();
                        PendingPayment = null;
                        MessageFromFirstPayEventRaised("Transaction successful", null);
                    }
                }
                else
                {
                    MessageFromFirstPayEventRaised("Unknown error occurred", null);
                }
            }
            catch (Exception exception)
            {
                MessageFromFirstPayEventRaised(" ", null);
                MessageBox.Show(exception.Message, "Error in Transaction");
            }
            finally
            {
                EndPayment();
            }
        }

        /// <summary>
        /// Handles FirstPay failures from the token and purchase steps. It joins every non-empty
        /// error message with AppendLine; for example, "Declined", "" and "Bad expiry" give
        /// "Declined" and "Bad expiry" on separate lines. Without any message the default text is
        /// kept. It expects a non-null response whose errors list can be enumerated.
        /// </summary>
        private void FirstPayManualPaymentErrorEvent(FirstPayErrorResponse paymentResponse)
        {

            string returnMessage = "Internal Server Error Occurred";
            StringBuilder stringBuilder = new StringBuilder();
            foreach (var message in paymentResponse.errors)
            {
                if (!string.IsNullOrEmpty(message.message))
                {
                    stringBuilder.AppendLine(message.message);
                }
            }
            if (stringBuilder.Length > 0)
            {
                returnMessage = stringBuilder.ToString();
            }

            PendingPayment = null;
            if (CancelAdd != null)
                CancelAdd(null, null);

            ApplicationLogger.Error("FirstPayViewModel - FirstPayManualPaymentErrorEvent");
            ApplicationLogger.Error("outMsg");

            MessageFromFirstPayEventRaised(returnMessage, null);
            EndPayment();
        }

        /// <summary>
        /// Joins the Spreedly error messages and cancels in the same way as the FirstPay error
        /// handler, but writes no log entries.
        /// </summary>
        private void SpreedlyManualPaymentErrorEvent(SpreedlyErrorResponse paymentResponse)
        {

            string returnMessage = "Internal Server Error Occurred";
            StringBuilder stringBuilder = new StringBuilder();
            foreach (var message in paymentResponse.errors)
            {
                if (!string.IsNullOrEmpty(message.message))
                {
                    stringBuilder.AppendLine(message.message);
                }
            }
            if (stringBuilder.Length > 0)
            {
                returnMessage = stringBuilder.ToString();
            }

            PendingPayment = null;
            if (CancelAdd != null)
                CancelAdd(null, null);

            MessageFromFirstPayEventRaised(returnMessage, null);
            EndPayment();
        }

        /// <summary>
        /// Only starts listening for a swipe; BeginPayment is not called yet. The amount is checked
        /// here and again in MagtetSwipePaymentEvent once a swipe arrives, and BeforeAdd is raised
        /// at both points.
        /// </summary>
        private void OnAmountPayForMagtekSwipe()
        {
            if (!PaymentReady)
            {
                return;
            }
            if (Amount == null || Amount <= 0) //check validations of textbox
            {
                MessageFromFirstPayEventRaised(" ", null);
                MessageBox.Show("Please Enter Amount");
                return;
            }
            if (!(Amount <= TotalPendingAmount))
            {
                MessageFromFirstPayEventRaised(" ", null);
                HandleResponseMessage("Amount cannot be greater than pending amount.");
                return;
            }
            if (BeforeAdd != null)
                BeforeAdd(null, null);

            InitiateCardSwipe();
            MessageFromFirstPayEventRaised("Swipe Card...", null);
        }

        /// <summary>
        /// Runs from OnDataReceived after a usable swipe. It checks the amount again because the
        /// amount may have changed while the reader waited. Then it registers the method, setting
        /// both fee-waiver flags when the fee is off. Only direct FirstPay accounts continue. A
        /// Spreedly account or a null account raises CancelAdd, ends the payment and blanks the
        /// status.
        /// </summary>
        private void MagtetSwipePaymentEvent()
        {

            if (!PaymentReady)
            {
                return;
            }
            if (Amount == null || Amount <= 0) //check validations of textbox
            {
                MessageBox.Show("Please Enter Amount");
                return;
            }

            if (!(Amount <= TotalPendingAmount))
            {
                HandleResponseMessage("Amount cannot be greater than pending amount.");
                return;
            }

            if (BeforeAdd != null)
                BeforeAdd(null, null);

            BeginPayment();

            POSOrder = ApplicationData.Instance.GetPosOrderFromIndex();
            var paymentRequestBody = SetPaymentMethodsBeforeComplete(PaymentMethodEnum.FirstPayPayment, Amount.Value);

            if ((!Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFee) && IsFirstPayCreditPayment) ||
                (!Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFeeOnDebitCard) && IsFirstPayDebitPayment))
            {
                paymentRequestBody.isSelectedManualCardWithoutConvenienceFees = true;
                paymentRequestBody.isSelectedFirstPayDebitCreditWithoutConvenienceFees = true;
            }

            if (firstPayAccount != null && (firstPayAccount.WithSpreedly == null || firstPayAccount.WithSpreedly == false))
            {
                InitiatePaymentBeforeComplete(paymentRequestBody, FirstPayHiDSwipePaymentEvent);
                return;
            }

            if (CancelAdd != null)
                CancelAdd(null, null);

            EndPayment();
            MessageFromFirstPayEventRaised(" ", null);
        }

        /// <summary>
        /// Picks the request from the swipe format, checking in the same order as OnDataReceived.
        /// An encrypted (KSN) swipe is bought directly. A plain or masked track goes through the
        /// token step first. When a request starts, its callbacks call EndPayment; otherwise
        /// processStarted stays false and the message below is shown.
        /// </summary>
        private void FirstPayHiDSwipePaymentEvent(OrderPaymentResponseBody paymentResponse)
        {
            bool processStarted = false;

            if (paymentResponse != null && paymentResponse.Status == 1 && paymentResponse.Record != null)
            {
                UpdatePaymentDetailsOnPOS(paymentResponse);

                PendingPayment = new PaymentByFirstPay()
                {
                    PaymentId = paymentResponse.Record.Id,
                };

                MessageFromFirstPayEventRaised("Authorizing Card Information...", null);

                CreditCardChargeWithoutConvenience = paymentResponse.Record.Amount;
                CreditCardChargeWithConvenience = (CreditCardChargeWithoutConvenience) + paymentResponse.Record.CreditCardConvenienceFee;

                if (CardData != null)
                {
                    var card = CardData;
                    if (card.IsHIDSwipeKSNUsable())
                    {
                        // The values prepared by InterpretHIDSwipeDataForKSN are sent as ksn and
                        // magData. No card number or expiry is sent on this route.
                        var track2 = CardData.KSN;
                        var track1 = CardData.MagDataForKSN;
                        var fullName = CardData.FullName;
                        PaymentByCard.FullName = CardData.FullName;

                        FirstPayReqeust firstPayReqeust = new FirstPayReqeust
                        {
                            merchantKey = firstPayAccount.RestAPIMerchantKey,
                            processorId = firstPayAccount.RestAPIProcessorID,
                            orderId = POSOrder.ID.ToString(),
                            transactionAmount = CreditCardChargeWithConvenience.ToString(),
                            ksn = track2,
                            magData = track1,
                            ownerName = fullName
                        };

                        processStarted = true;
                        FirstPayDataAccess firsPayDataAccess = new FirstPayDataAccess();
                        firsPayDataAccess.Purchase(firstPayReqeust, FirstPayManualPaymentCompleteEvent, FirstPayManualPaymentErrorEvent);
                    }
                    else if (card.IsHIDSwipeUsable())
                    {
                        var fullName = CardData.FullName;
                        // Splits Track1 on '^' and takes the expiry from the start of the third
                        // field, year first. For example, "%B<number>^DOE/JANE^2709…" gives year
                        // "27" and month "09". Fewer than three fields would throw here.
                        var track = card.Track1.Split('^');
                        var ExpYear = track[2].Substring(0, 2);
                        var ExpMonth = track[2].Substring(2, 2);

                        // The card number is the Track2 text before '=', with spaces trimmed and
                        // every ';' removed. For example, ";<number>=2709…" gives "<number>".
                        string cardNumber = card.Track2.Split('=')[0];
                        cardNumber = cardNumber.TrimStart();
                        cardNumber = cardNumber.Replace(";", "");
                        PaymentByCard.FullName = CardData.FullName;

                        FirstPayReqeust firstPayReqeust = new FirstPayReqeust
                        {
                            merchantKey = firstPayAccount.RestAPIMerchantKey,
                            processorId = firstPayAccount.RestAPIProcessorID,
                            cardNumber = cardNumber,
                            cardExpMonth = ExpMonth,
                            cardExpYear = ExpYear,
                            orderId = POSOrder.ID.ToString(),
                            transactionAmount = CreditCardChargeWithConvenience.ToString(),
                            ownerName = fullName
                        };

                        processStarted = true;
                        FirstPayDataAccess firsPayDataAccess = new FirstPayDataAccess();
                        firsPayDataAccess.GenerateFirstPayCCToken(firstPayReqeust, FirstPayCCTokenGeneratedCompleteEvent, FirstPayManualPaymentErrorEvent);
                    }
                    else if (card.IsHIDSwipeUsableMasked())
                    {
                        var fullName = CardData.FullName;
                        // The same field positions are used on the masked Track1. The number is
                        // its first field with "%B" removed, keeping whatever characters the
                        // reader returned.
                        var track = card.Track1Masked.Split('^');
                        var ExpYear = track[2].Substring(0, 2);
                        var ExpMonth = track[2].Substring(2, 2);

                        string cardNumber = card.Track1Masked.Split('^')[0];
                        cardNumber = cardNumber.TrimStart();
                        cardNumber = cardNumber.Replace("%B", "");
                        PaymentByCard.FullName = CardData.FullName;

                        FirstPayReqeust firstPayReqeust = new FirstPayReqeust
                        {
                            merchantKey = firstPayAccount.RestAPIMerchantKey,
                            processorId = firstPayAccount.RestAPIProcessorID,
                            cardNumber = cardNumber,
                            cardExpMonth = ExpMonth,
                            cardExpYear = ExpYear,
                            orderId = POSOrder.ID.ToString(),
                            transactionAmount = CreditCardChargeWithConvenience.ToString(),
                            ownerName = fullName
                        };

                        processStarted = true;
                        FirstPayDataAccess firsPayDataAccess = new FirstPayDataAccess();
                        firsPayDataAccess.GenerateFirstPayCCToken(firstPayReqeust, FirstPayCCTokenGeneratedCompleteEvent, FirstPayManualPaymentErrorEvent);
                    }
                }
            }

            // Reached when the order service rejects the method, when no CardData is present, or
            // when the card passes none of the three format checks.
            if (!processStarted)
            {
                var message = "Unknown error occurred: Empty response received";
                if (paymentResponse != null && !string.IsNullOrEmpty(paymentResponse.Message))
                {
                    message = paymentResponse.Message;
                }
                MessageFromFirstPayEventRaised(message, null);
                MessageBox.Show(message, "Transaction Processing");
            }


        }

        /// <summary>
        /// Each call replaces m_SCRAList, so StopSwipeDetection then closes only the readers found
        /// by this call. The device list arrives later through OnDeviceList.
        /// </summary>
        public void InitiateCardSwipe()
        {
            m_SCRA = new MTSCRANET.MTSCRA();
            m_SCRAList = new List<MTSCRANET.MTSCRA>();

            m_SCRA.OnDeviceList += new MTSCRANET.MTSCRA.DeviceListHandler(OnDeviceList);
            m_SCRA.setConnectionType(MTLIB.MTConnectionType.USB);
            m_SCRA.requestDeviceList(MTLIB.MTConnectionType.USB);
        }

        /// <summary>
        /// Closes every tracked reader. The list is kept until the next InitiateCardSwipe replaces
        /// it.
        /// </summary>
        public void StopSwipeDetection()
        {
            if (m_SCRAList != null && m_SCRAList.Count > 0)
            {
                m_SCRAList.ForEach(s => { s.closeDevice(); });
            }
        }

        /// <summary>
        /// Creates one reader per device, sets its address and data handler, and opens all of them
        /// once the list is built. An empty list opens nothing and shows no message, so no swipe
        /// can arrive.
        /// </summary>
        protected void OnDeviceList(object sender, MTLIB.MTConnectionType connectionType, List<MTLIB.MTDeviceInformation> deviceList)
        {
            if (deviceList.Count > 0)
            {
                foreach (var device in deviceList)
                {
                    MTSCRA scra = new MTSCRA();
                    scra.setAddress(device.Address);
                    scra.OnDataReceived += new MTSCRA.DataReceivedHandler(OnDataReceived);
                    scra.setConnectionType(MTLIB.MTConnectionType.USB);
                    scra.requestDeviceList(MTLIB.MTConnectionType.USB);
                    m_SCRAList.Add(scra);
                }
                m_SCRAList.ForEach(s => { s.openDevice(); });
            }
        }

        /// <summary>
        /// Copies the raw, masked and KSN track data and picks a format by priority: KSN, then
        /// plain, then masked. The matching Interpret method runs on the stored CardData. The
        /// readers are closed before the charge begins, so listening ends before the payment runs.
        /// An unknown format is logged and shown, and no payment starts.
        /// </summary>
        protected void OnDataReceived(object sender, IMTCardData cardData)
        {
            CardData cardDataSwipe = new CardData();
            cardDataSwipe.isHID = true;
            cardDataSwipe.Track1 = cardData.getTrack1();
            cardDataSwipe.Track2 = cardData.getTrack2();
            cardDataSwipe.Track3 = cardData.getTrack3();

            cardDataSwipe.KSN = cardData.getKSN();
            cardDataSwipe.Track1Masked = cardData.getTrack1Masked();
            cardDataSwipe.Track2Masked = cardData.getTrack2Masked();
            cardDataSwipe.Track3Masked = cardData.getTrack3Masked();

            if (cardDataSwipe.IsHIDSwipeKSNUsable())
            {
                CardData = cardDataSwipe;
                CardData.InterpretHIDSwipeDataForKSN();
                StopSwipeDetection();
                MagtetSwipePaymentEvent();
            }
            else if (cardDataSwipe.IsHIDSwipeUsable())
            {
                CardData = cardDataSwipe;
                CardData.InterpretHIDSwipeData();
                StopSwipeDetection();
                MagtetSwipePaymentEvent();
            }
            else if (cardDataSwipe.IsHIDSwipeUsableMasked())
            {
                CardData = cardDataSwipe;
                CardData.InterpretHIDSwipeDataMasked();
                StopSwipeDetection();
                MagtetSwipePaymentEvent();
            }
            else
            {
                // Only the masked tracks and the KSN are logged; the raw Track1 and Track2 are not
                // written.
                ApplicationLogger.Error("Unknown format of swipe string");
                ApplicationLogger.Error("FirstPayViewModel - OnDataReceived");
                ApplicationLogger.Error("Track 1");
                ApplicationLogger.Error(cardDataSwipe.Track1Masked);
                ApplicationLogger.Error("Track 2");
                ApplicationLogger.Error(cardDataSwipe.Track2Masked);
                ApplicationLogger.Error("KSN");
                ApplicationLogger.Error(cardDataSwipe.KSN);
                MessageBox.Show("Unknown format of swipe string");
            }
        }
    }
}
