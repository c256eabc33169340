/*
 * Runs card charges for the current order's split-payment screen through three routes: a
 * SoundPayments terminal, manually keyed cards sent to either FirstPay or Spreedly, and a USB HID
 * MTSCRA card reader whose swipe is charged through FirstPay. Each route registers a payment with
 * the server through InitiatePaymentBeforeComplete, charges the card in that call's callback, then
 * reports the result with UpdatePaymentAfterComplete. PendingPayment carries the server payment id
 * from the first callback to the last. Approved charges are added to FirstPayResponseCollection,
 * whose sum becomes TotalAmount. BeforeAdd, AfterAdd and CancelAdd tell the owning view when an
 * attempt starts, succeeds or is dropped, and BeginPayment/EndPayment bracket each attempt.
 */
using Microsoft.Practices.Prism.Commands;
using MTSCRANET;
using MTLIB;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.DataAccessHelper;
using POSApp.DialogWindows;
using POSApp.Models;
using POSApp.IxdaVan;
using System;
using System.Windows;
using System.Windows.Input;
using POSApp.Handler;
using System.Collections.Generic;
using POSApp.ViewModels.Payment;
using System.Collections.ObjectModel;
using System.Linq;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.DataModels;
using System.Xml;
using POSApp.Data.DataModels.RequestBody;
using System.Windows.Controls;
using POSApp.Data.DataModels.FirstPay;
using System.Text;

namespace POSApp.ViewModels.SplitPayment
{
    public class SoundPaymentsViewModel : PaymentBaseViewModel, IPaymentInterface
    {
        private CardInfoViewModel paymentByCard;
        /// <summary>
        /// Backs the manual card entry form. It is replaced with a fresh CardInfoViewModel after an
        /// approved manual or swipe charge and when swipe mode is turned off, which empties the
        /// form.
        /// </summary>
        public CardInfoViewModel PaymentByCard
        {
            get { return paymentByCard; }
            set { paymentByCard = value; RaisePropertyChanged("PaymentByCard"); }
        }


        /// <summary>
        /// Upper limit for any single charge. It is set from outside and raises no change
        /// notification. While it is null, every `Amount &lt;= TotalPendingAmount` test is false,
        /// so a positive amount is rejected as too large.
        /// </summary>
        public decimal? TotalPendingAmount { get; set; }

        public bool isMagteskSwipe;
        /// <summary>
        /// Turning swipe mode off also tears down the swipe session. Readers are closed, the card
        /// form and Amount are cleared, and the status line is blanked. Turning it on only stores
        /// the flag; the reader is opened later by MagtekSwipeCommand.
        /// </summary>
        public bool IsMagteskSwipe
        {
            get
            {
                return isMagteskSwipe;
            }
            set
            {
                isMagteskSwipe = value;

                if (!isMagteskSwipe)
                {
                    StopSwipeDetection();
                    PaymentByCard = new CardInfoViewModel();
                    Amount = null;
                    // A single space is not empty, so ShowResponse stays "Visible" with a blank
                    // line. This differs from the empty string set in the constructor, which
                    // collapses the response area.
                    MessageFromSoundPaymentsEventRaised(" ", null);
                }


                RaisePropertyChanged("IsMagteskSwipe");
            }
        }

        private FirstPayAccount firstPayAccount;

        /// <summary>
        /// Comes from CommonFunctions.GetFPAccountForSale in the constructor. When it is null or
        /// WithSpreedly is true, manual entry goes to Spreedly and a swipe is cancelled; only a
        /// non-null account with WithSpreedly null or false uses FirstPay.
        /// </summary>
        public FirstPayAccount FirstPayAccount
        {
            get { return firstPayAccount; }
            set { firstPayAccount = value; RaisePropertyChanged("FirstPayAccount"); }
        }

        private bool isSoundPayCreditPayment;
        /// <summary>
        /// Each fee check pairs this flag with the ChargeConvenienceFee setting, and pairs
        /// IsSoundPayDebitPayment with ChargeConvenienceFeeOnDebitCard. The two flags are set
        /// independently.
        /// </summary>
        public bool IsSoundPayCreditPayment
        {
            get { return isSoundPayCreditPayment; }
            set { isSoundPayCreditPayment = value; RaisePropertyChanged("IsSoundPayCreditPayment"); }
        }

        private bool isSoundPayDebitPayment;
        public bool IsSoundPayDebitPayment
        {
            get { return isSoundPayDebitPayment; }
            set { isSoundPayDebitPayment = value; RaisePropertyChanged("IsSoundPayDebitPayment"); }
        }


        /// <summary>
        /// Collections and commands are created before anything can bind to them. The constructor
        /// selects the FirstPay account, hides the response line with an empty message, and starts
        /// in credit mode.
        /// </summary>
        public SoundPaymentsViewModel()
        {
            FirstPayResponseCollection = new ObservableCollection<PaymentByFirstPay>();
            SoundPaymentsResponseCollection = new ObservableCollection<PaymentBySoundpayments>();
            AddCashForSoundPaymentsCommand = new DelegateCommand(OnAddAmountForSoundPayments);
            AddManualCashForFirstPayCommand = new DelegateCommand(OnAddManualAmountForFirstPay);
            DeleteCardCommand = new DelegateCommand<object>(OnDeleteCard);
            MagtekSwipeCommand = new DelegateCommand(OnAmountPayForMagtekSwipe);
            PaymentByCard = new CardInfoViewModel();
            FirstPayAccount = CommonFunctions.GetFPAccountForSale();
            MessageFromSoundPaymentsEventRaised("", null);
            IsSoundPayCreditPayment = true;
        }

        /// <summary>
        /// Amount entered for the SoundPayments and swipe routes; the manual route reads
        /// PaymentByCard.Amount instead. It is set to 0 after each approved charge or void.
        /// </summary>
        private decimal? amount;
        public decimal? Amount
        {
            get { return amount; }
            set { amount = value; RaisePropertyChanged("Amount"); }
        }


        private decimal? totalAmount;
        public decimal? TotalAmount
        {
            get { return totalAmount; }
            set { totalAmount = value; RaisePropertyChanged("TotalAmount"); }
        }

        private string responseMessage;

        /// <summary>
        /// Also raises ShowResponse, because that property is computed from this value and has no
        /// setter of its own to notify.
        /// </summary>
        public string ResponseMessage
        {
            get { return responseMessage; }
            set { responseMessage = value; RaisePropertyChanged("ResponseMessage"); RaisePropertyChanged("ShowResponse"); }
        }

        /// <summary>
        /// Returns the string names of WPF Visibility values. An example: null or "" gives
        /// "Collapsed", and " " gives "Visible".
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

        public FirstPayPaymentHandler firstPayHandler { get; set; }

        public SoundPaymentsHandler soundPaymentsHandler { get; set; }

        /// <summary>
        /// Holds the last PosPaymentResult received from the SoundPayments handler.
        /// SoundPaymentsResponseEventRaised sets it and reads it.
        /// </summary>
        private PosPaymentResult soundPaymentsResponse { get; set; }

        public CreateOrderRequestBody RequestOrder { get; set; }

        /// <summary>
        /// Server amount plus CreditCardConvenienceFee, which is what the card is charged.
        /// CreditCardChargeWithoutConvenience is the bare amount, which is what is reported back
        /// after SoundPayments and FirstPay charges.
        /// </summary>
        public decimal CreditCardChargeWithConvenience { get; set; }

        public decimal CreditCardChargeWithoutConvenience { get; set; }

        #region AddSoundPayments and FirstPay Cash
        /// <summary>
        /// The sender argument carries data: BeforeAdd passes TotalAmount or null, AfterAdd passes
        /// the new TotalAmount, and CancelAdd passes null.
        /// </summary>
        public event EventHandler BeforeAdd = null;
        public event EventHandler AfterAdd = null;
        public event EventHandler CancelAdd = null;

        private ObservableCollection<PaymentBySoundpayments> soundPaymentsResponseCollection;

        public ObservableCollection<PaymentBySoundpayments> SoundPaymentsResponseCollection
        {
            get { return soundPaymentsResponseCollection; }
            set
            {
                soundPaymentsResponseCollection = value; RaisePropertyChanged("SoundPaymentsResponseCollection");
            }
        }

        private ObservableCollection<PaymentByFirstPay> firstPayResponseCollection;

        public ObservableCollection<PaymentByFirstPay> FirstPayResponseCollection
        {
            get { return firstPayResponseCollection; }
            set { firstPayResponseCollection = value; RaisePropertyChanged("FirstPayResponseCollection"); }
        }

        public CreateOrderRequestBody Order { get; set; }

        /// <summary>
        /// Created when the server accepts the pending payment, holding its Id. Completion handlers
        /// fill it and add it to FirstPayResponseCollection, then set it back to null; error
        /// handlers also set it to null.
        /// </summary>
        private PaymentByFirstPay PendingPayment { get; set; }

        public ICommand AddCashForSoundPaymentsCommand { get; set; }
        public ICommand AddManualCashForFirstPayCommand { get; set; }
        public ICommand DeleteCardCommand { get; set; }
        public ICommand MagtekSwipeCommand { get; set; }

        /// <summary>
        /// Starts a SoundPayments terminal charge for Amount. Control passes to
        /// StartSoundPaymentsPaymentEventRaised, then to the terminal, and finally to
        /// SoundPaymentsResponseEventRaised.
        /// </summary>
        private void OnAddAmountForSoundPayments()
        {
            if (PaymentReady)
            {
                // Example with TotalPendingAmount = 40: Amount 25 proceeds; Amount 50 fails this
                // test but passes `Amount > 0`, so the pending-amount message is shown; Amount
                // null or 0 falls through to "Please Enter Amount".
                if (Amount != null && Amount > 0 && Amount <= TotalPendingAmount)
                {
                    BeginPayment();

                    // The handler's delegates are cleared before this view model subscribes, so
                    // the terminal's messages and final result for this attempt reach these two
                    // methods.
                    SoundPaymentsHandler.ClearAllDelegatesOfTheEventHandler();
                    SoundPaymentsHandler.MessageFromSoundPaymentsEvent += MessageFromSoundPaymentsEventRaised;
                    SoundPaymentsHandler.SoundPaymentsResponseEvent += SoundPaymentsResponseEventRaised;
                    // Refreshes POSOrder from application data, so the request and later callbacks
                    // use the current order's ID.
                    POSOrder = ApplicationData.Instance.GetPosOrderFromIndex();
                    PaymentRequestBody paymentRequestBody = SetPaymentMethodsBeforeComplete(PaymentMethodEnum.SoundPayments, Amount.Value);

                    // Example: ChargeConvenienceFee false and credit selected sets the flag;
                    // ChargeConvenienceFee true and credit selected leaves it unset, unless debit
                    // is also selected and ChargeConvenienceFeeOnDebitCard is false.
                    if ((!Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFee) && IsSoundPayCreditPayment)
                        || (!Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFeeOnDebitCard) && IsSoundPayDebitPayment))
                    {
                        paymentRequestBody.isSelectedSoundPaymentsDebitCreditWithoutConvenienceFees = true;
                    }
                    InitiatePaymentBeforeComplete(paymentRequestBody, StartSoundPaymentsPaymentEventRaised);
                }
                else if (Amount > 0)
                {
                    HandleResponseMessage("Amount cannot be greater than pending amount.");
                }
                else
                {
                    MessageBox.Show("Please Enter Amount");
                }
            }
        }

        /// <summary>
        /// Charges a keyed-in card for PaymentByCard.Amount through FirstPay or Spreedly. Expiry
        /// values are copied out of the combo boxes first, because the gateway handlers read
        /// ExpiredMonth and ExpiredYear as strings.
        /// </summary>
        private void OnAddManualAmountForFirstPay()
        {
            if (PaymentReady)
            {
                // The null-conditional treats a missing form or amount as 0, so those cases show
                // "Please Enter Amount" instead of throwing.
                if ((paymentByCard?.Amount ?? 0M) > 0M)
                {
                    if (PaymentByCard.ExpiredMonthComboBox == null)
                        PaymentByCard.ExpiredMonth = string.Empty;
                    else
                        PaymentByCard.ExpiredMonth = ((ContentControl)PaymentByCard.ExpiredMonthComboBox).Content.ToString();
                    if (PaymentByCard.ExpiredYearComboBox == null)
                        PaymentByCard.ExpiredYear = string.Empty;
                    else
                        PaymentByCard.ExpiredYear = ((ContentControl)PaymentByCard.ExpiredYearComboBox).Content.ToString();
                    if ((paymentByCard?.Amount ?? 0M) <= TotalPendingAmount)
                    {
                        BeginPayment();

                        POSOrder = ApplicationData.Instance.GetPosOrderFromIndex();
                        MessageFromSoundPaymentsEventRaised("Authorizing Transaction...");
                        PaymentRequestBody paymentRequestBody = SetPaymentMethodsBeforeComplete(PaymentMethodEnum.FirstPayPayment, paymentByCard.Amount.GetValueOrDefault());

                        if ((!Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFee) && IsSoundPayCreditPayment)
                            || (!Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFeeOnDebitCard) && IsSoundPayDebitPayment))
                        {
                            paymentRequestBody.isSelectedManualCardWithoutConvenienceFees = true;
                        }
                        // Example: an account with WithSpreedly null or false goes to
                        // FirstPayManualPaymentEvent; WithSpreedly true or no account at all goes
                        // to SpreedlyManualPaymentEvent.
                        if (firstPayAccount != null && (firstPayAccount.WithSpreedly == null || firstPayAccount.WithSpreedly == false))
                        {
                            InitiatePaymentBeforeComplete(paymentRequestBody, FirstPayManualPaymentEvent);
                        }
                        else
                        {
                            InitiatePaymentBeforeComplete(paymentRequestBody, SpreedlyManualPaymentEvent);
                        }
                    }
                    else
                    {
                        HandleResponseMessage("Amount cannot be greater than pending amount.");
                    }
                }
                else
                {
                    MessageBox.Show("Please Enter Amount");
                }
            }
        }

        /// <summary>
        /// Voids a recorded card payment on the server. obj is the row's PaymentByFirstPay, whose
        /// OrderId, PaymentType and PaymentId identify the payment; the result arrives in
        /// DeleteFirstPayPaymentEvent.
        /// </summary>
        private void OnDeleteCard(object obj)
        {
            if (PaymentReady)
            {
                BeginPayment();
                if (BeforeAdd != null)
                    BeforeAdd(null, null);

                MessageFromSoundPaymentsEventRaised("Removing transaction ...");
                PaymentByFirstPay payByFirstPay = obj as PaymentByFirstPay;

                PaymentMethodVoidRequest voidRequest = new PaymentMethodVoidRequest();
                voidRequest.clubid = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                voidRequest.OrderID = payByFirstPay.OrderId;
                voidRequest.PaymentType = payByFirstPay.PaymentType;
                voidRequest.paymentmethodid = payByFirstPay.PaymentId;

                OrderDataAccess orderDataAccess = new OrderDataAccess();
                orderDataAccess.VoidPayment(voidRequest, DeleteFirstPayPaymentEvent);
            }
        }

        /// <summary>
        /// Completes a void. Only Status 1 with a Record counts as success, and then the row whose
        /// PaymentId matches Record.Id is removed. If no row matches, nothing changes apart from
        /// EndPayment.
        /// </summary>
        private void DeleteFirstPayPaymentEvent(OrderPaymentResponseBody paymentResponse)
        {
            if (paymentResponse?.Status == 1 && paymentResponse.Record != null)
            {
                var item = FirstPayResponseCollection.FirstOrDefault(x => x.PaymentId == paymentResponse.Record.Id);

                if (item != null)
                {
                    // Collection changes go through the UI dispatcher, because WPF requires a
                    // bound ObservableCollection to be changed on the thread that owns it. The
                    // stored order is updated in the same step.
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        FirstPayResponseCollection.Remove(item);

                        POSApp.Data.DataModels.POSOrder record = ApplicationData.Instance.GetPosOrderFromIndex();
                        if (record != null)
                        {
                            // Matches on both order id and payment id, so the same payment id on
                            // another order is never removed. UpdatePOSOrder saves the shortened
                            // PaymentList back to application data.
                            var paymentItem = record.PaymentList.Where(x => x.OrderId == paymentResponse.Record.OrderId && x.PaymentId == paymentResponse.Record.Id).FirstOrDefault();
                            if (paymentItem != null)
                            {
                                record.PaymentList.Remove(paymentItem);
                                ApplicationData.Instance.UpdatePOSOrder(record);
                            }
                        }
                    }));
                    // The total is recomputed from the remaining rows, not by subtraction.
                    // Example: rows of 30 and 20 with the 20 voided give TotalAmount 30, which
                    // AfterAdd passes to the owner.
                    TotalAmount = FirstPayResponseCollection.Sum(x => x.Amount);
                    Amount = 0;
                    if (AfterAdd != null)
                    {
                        AfterAdd(TotalAmount, null);
                    }
                    MessageFromSoundPaymentsEventRaised("Transaction successfully voided");
                }
            }
            else
            {
                if (CancelAdd != null)
                {
                    CancelAdd(null, null);
                }
                // A server message is shown in the response line; without one, a dialog reports a
                // generic internal error.
                if (string.IsNullOrEmpty(paymentResponse?.Message))
                {
                    MessageBox.Show("An internal error has occurred");
                }
                else
                {
                    MessageFromSoundPaymentsEventRaised(paymentResponse.Message);
                }
            }
            // Runs on both success and failure, closing the attempt opened in OnDeleteCard.
            EndPayment();
        }

        /// <summary>
        /// Callback of InitiatePaymentBeforeComplete for the SoundPayments route. On success it
        /// records the server's payment and sends the fee-inclusive amount to the terminal for a
        /// SALE. On failure it raises CancelAdd and ends the attempt.
        /// </summary>
        private void StartSoundPaymentsPaymentEventRaised(OrderPaymentResponseBody paymentResponse)
        {

            if (paymentResponse != null && paymentResponse.Status == 1 && paymentResponse.Record != null)
            {
                if (BeforeAdd != null)
                    BeforeAdd(TotalAmount, null);

                UpdatePaymentDetailsOnPOS(paymentResponse);
                this.CreditCardChargeWithoutConvenience = paymentResponse.Record.Amount;
                // Example: Record.Amount 100 and CreditCardConvenienceFee 3 charge 103 on the
                // terminal, while 100 is kept as the amount reported after completion.
                this.CreditCardChargeWithConvenience = paymentResponse.Record.Amount + paymentResponse.Record.CreditCardConvenienceFee;

                PendingPayment = new PaymentByFirstPay
                {
                    PaymentId = paymentResponse.Record.Id,
                };

                // Record.OrderId is passed to the terminal with the amount. The outcome comes back
                // through SoundPaymentsResponseEvent, not as a return value.
                SoundPaymentsHandler.instance.SoundPaymentsStartPayment(CreditCardChargeWithConvenience, paymentResponse.Record.OrderId, POSApp.Common.CommonConstants.SPTransType.SALE);

            }
            else
            {
                if (CancelAdd != null)
                {
                    CancelAdd(null, null);
                }
                EndPayment();
            }

        }

        /// <summary>
        /// Has the EventHandler shape so it can subscribe directly to
        /// MessageFromSoundPaymentsEvent, and it is also called directly. Whatever object arrives
        /// is shown through its ToString text.
        /// </summary>
        private void MessageFromSoundPaymentsEventRaised(object response, EventArgs args = null)
        {
            ResponseMessage = response.ToString();
        }

        #region Manual Payment through First Pay / Spreedly

        /// <summary>
        /// Spreedly route for keyed cards, called once the server has accepted the pending payment.
        /// It builds a purchase request from the card form and hands the outcome to
        /// SpreedlyManualPaymentCompleteEvent or SpreedlyManualPaymentErrorEvent.
        /// </summary>
        private void SpreedlyManualPaymentEvent(OrderPaymentResponseBody paymentResponse)
        {
            if (paymentResponse != null && paymentResponse.Status == 1 && paymentResponse.Record != null)
            {
                if (BeforeAdd != null)
                    BeforeAdd(TotalAmount, null);
                UpdatePaymentDetailsOnPOS(paymentResponse);
                PendingPayment = new PaymentByFirstPay
                {
                    PaymentId = paymentResponse.Record.Id,
                    OrderId = POSOrder.ID,
                    Amount = Amount
                };

                Data.DataModels.Spreedly.AuthorizeCreditCardRequest spreedlyRequest = new Data.DataModels.Spreedly.AuthorizeCreditCardRequest();
                // The amount is sent in whole cents: Record.Amount 25.50 becomes "2550", and the
                // int cast drops any fraction of a cent. allow_blank_name is true when the form
                // has no name.
                spreedlyRequest.transaction = new Data.DataModels.Spreedly.SpreedlyRequestTransaction()
                {
                    credit_card = new Data.DataModels.Spreedly.SpreedlyCreditCardDetail()
                    {
                        full_name = paymentByCard.FullName,
                        number = paymentByCard.CardNumber,
                        verification_value = paymentByCard.CvvNo.ToString(),
                        year = paymentByCard.ExpiredYear,
                        month = paymentByCard.ExpiredMonth.ToString()
                    },
                    order_id = POSOrder.ID.ToString(),
                    amount = (((int)(paymentResponse.Record.Amount * 100)).ToString()),
                    currency_code = "USD",
                    allow_blank_name = (string.IsNullOrEmpty(paymentByCard.FullName))
                };

                SpreedlyDataAccess spreedlyDataAccess = new SpreedlyDataAccess();
                spreedlyDataAccess.Purchase(spreedlyRequest, SpreedlyManualPaymentCompleteEvent, SpreedlyManualPaymentErrorEvent);
            }
            else
            {
                EndPayment();
            }
        }

        /// <summary>
        /// FirstPay route for keyed cards. It records the server's payment, computes the
        /// fee-inclusive charge, and asks FirstPay for a card token first. The purchase itself runs
        /// in FirstPayCCTokenGeneratedCompleteEvent.
        /// </summary>
        private void FirstPayManualPaymentEvent(OrderPaymentResponseBody paymentResponse)
        {
            if (paymentResponse != null && paymentResponse.Status == 1 && paymentResponse.Record != null)
            {
                if (BeforeAdd != null)
                    BeforeAdd(TotalAmount, null);

                UpdatePaymentDetailsOnPOS(paymentResponse);
                PendingPayment = new PaymentByFirstPay
                {
                    PaymentId = paymentResponse.Record.Id,
                    OrderId = POSOrder.ID,
                    Amount = Amount
                };
                // Example: Record.Amount 40 and fee 1.20 charge 41.20; 40 is what
                // FirstPayManualPaymentCompleteEvent later reports as paid.
                CreditCardChargeWithoutConvenience = paymentResponse.Record.Amount;
                CreditCardChargeWithConvenience = paymentResponse.Record.Amount + paymentResponse.Record.CreditCardConvenienceFee;
                if (paymentByCard.ExpiredYear.ToString().Length > 2) // Last 2 digit of year 
                {
                    // Example: "2027" becomes "27". A year already two characters long, such as
                    // "27", is left unchanged.
                    paymentByCard.ExpiredYear = paymentByCard.ExpiredYear.Substring(paymentByCard.ExpiredYear.ToString().Length - 2, 2);
                }

                // Carries the full card number for token generation. transactionAmount is the
                // fee-inclusive amount in decimal form, not cents.
                FirstPayReqeust firstPayRequest = new FirstPayReqeust()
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

                FirstPayDataAccess firstPayDataAccess = new FirstPayDataAccess();
                firstPayDataAccess.GenerateFirstPayCCToken(firstPayRequest, FirstPayCCTokenGeneratedCompleteEvent, FirstPayManualPaymentErrorEvent);
            }
            else
            {
                EndPayment();
            }
        }

        /// <summary>
        /// Second FirstPay step, shared by the keyed-card route and the swipe paths that generate a
        /// token. It turns the token response into a purchase request and calls Purchase. A null
        /// response starts nothing further.
        /// </summary>
        public void FirstPayCCTokenGeneratedCompleteEvent(FirstPayReqeust paymentResponse)
        {
            try
            {
                if (paymentResponse != null)
                {
                    // The purchase request sends creditCardToken in place of the card number.
                    // Merchant, processor, expiry, order, amount and owner are copied from the
                    // token response.
                    FirstPayReqeust firstPayRequest = new FirstPayReqeust()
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
                    firstPayDataAccess.Purchase(firstPayRequest, FirstPayManualPaymentCompleteEvent, FirstPayManualPaymentErrorEvent);
                }
            }
            catch (Exception ex)
            {
                // The exception text is shown both in the response line and in a dialog.
                MessageFromSoundPaymentsEventRaised(ex.Message);
                MessageBox.Show(ex.Message, "Error in Transaction");
            }
        }

        /// <summary>
        /// Finishes a Spreedly charge. The transaction is reported to the server whether it
        /// succeeded or failed. Only a succeeded transaction is added to the collection and resets
        /// the form. The finally block ends the attempt on every path.
        /// </summary>
        private void SpreedlyManualPaymentCompleteEvent(Data.DataModels.Spreedly.SpreedlyAuthorizationResponse paymentResponse)
        {
            try
            {
                if (paymentResponse != null && paymentResponse.transaction != null)
                {
                    decimal amount;
                    // Spreedly returns the amount as a string in cents, so it is parsed and
                    // divided by 100: "2550" becomes 25.50. Text that does not parse throws, and
                    // the catch below shows the error.
                    if (!decimal.TryParse(paymentResponse.transaction.amount, out amount))
                    {
                        throw new ArithmeticException("Unable to process amount from response");
                    }
                    amount = amount / 100;

                    // This status text and the amount go into both the details record and
                    // SetPaymentMethodsAfterComplete.
                    string status = paymentResponse.transaction.succeeded ? "success" : "failed";

                    // The token is stored with a "SpreedlyToken:" prefix to mark where it came
                    // from. No approval code is available on this path, so "N/A" is stored.
                    FirstPayResponseDetails firstPayResponseDetails = new FirstPayResponseDetails()
                    {
                        FirstPaySTIN = "SpreedlyToken:" + paymentResponse.transaction.token,
                        FirstPayJsonResponse = JsonConvert.SerializeObject(paymentResponse),
                        FirstPayApprovalCode = "N/A",
                        FirstPayReferenceNumber = paymentResponse.transaction.gateway_transaction_id,
                        CardType = paymentResponse.transaction.payment_method.card_type,
                        CardholderName = paymentResponse.transaction.payment_method.full_name,
                        PaymentStatus = status,
                        AmountPaid = amount,
                    };

                    // PaymentCompleteEventRaised is the inherited callback for the server's reply
                    // to this update.
                    PaymentRequestBody paymentRequestBody = SetPaymentMethodsAfterComplete(firstPayResponseDetails, amount, status, PaymentMethodEnum.FirstPayPayment, firstPayAccount);
                    UpdatePaymentAfterComplete(paymentRequestBody, PaymentCompleteEventRaised);

                    if (paymentResponse.transaction.succeeded)
                    {
                        // Runs on the UI dispatcher so the bound collection changes on its own
                        // thread. A PendingPayment lost in the meantime is recreated, so the row
                        // is still added.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            if (PendingPayment == null)
                                PendingPayment = new PaymentByFirstPay();
                            PendingPayment.OrderId = POSOrder.ID;
                            PendingPayment.Amount = paymentRequestBody.Amount;
                            PendingPayment.Name = paymentByCard.FullName;
                            PendingPayment.CardType = paymentRequestBody.CardType;
                            PendingPayment.FirstPayApprovalCode = paymentRequestBody.FirstPayApprovalCode;
                            PendingPayment.FirstPayJsonResponse = paymentRequestBody.FirstPayJsonResponse;
                            PendingPayment.FirstPaySTIN = paymentRequestBody.FirstPaySTIN;
                            PendingPayment.FirstPayReferenceNumber = paymentRequestBody.FirstPayReferenceNumber;
                            PendingPayment.PaymentType = paymentRequestBody.PaymentType.ToString();
                            
                            FirstPayResponseCollection.Add(PendingPayment);
                        }));

                        // Recomputed from all rows. Example: existing rows of 10 and 15 plus a new
                        // 25.50 give TotalAmount 50.50, which AfterAdd sends to the owner.
                        TotalAmount = FirstPayResponseCollection.Sum(x => x.Amount);
                        Amount = 0;
                        if (AfterAdd != null)
                        {
                            AfterAdd(TotalAmount, null);
                        }
                        PaymentByCard = new CardInfoViewModel();
                        
                        // Cleared so the next attempt cannot reuse this row object after it has
                        // joined the collection.
                        PendingPayment = null;
                        MessageFromSoundPaymentsEventRaised("Transaction successful");
                    }
                }
                else // null response
                {
                    // Covers a null response or a response without a transaction; nothing is
                    // reported to the server in that case.
                    MessageFromSoundPaymentsEventRaised("Unknown error occurred");
                }
            }
            catch (Exception ex)
            {
                // Blanks the status line, so only the dialog shows the error.
                MessageFromSoundPaymentsEventRaised(" ");
                MessageBox.Show(ex.Message, "Error in Transaction");
            }
            finally
            {
                EndPayment();
            }
        }

        /// <summary>
        /// Finishes a FirstPay purchase from keyed-card, token or swipe-KSN requests. It mirrors
        /// the Spreedly handler, but takes the amount from CreditCardChargeWithoutConvenience, set
        /// before the purchase, instead of from the gateway response.
        /// </summary>
        private void FirstPayManualPaymentCompleteEvent(FirstPaySaleResponse paymentResponse)
        {
            try
            {
                if (paymentResponse != null && paymentResponse.data != null)
                {
                    // Example: a charge of 41.20 made up of 40 plus a 1.20 fee is reported as 40
                    // paid.
                    decimal amount = CreditCardChargeWithoutConvenience;

                    // Only the exact string "true" counts as success; any other value, including
                    // null, reports "failed".
                    string status = (paymentResponse.isSuccess == "true") ? "success" : "failed";

                    FirstPayResponseDetails firstPayResponseDetails = new FirstPayResponseDetails()
                    {
                        FirstPaySTIN = "FirstPayToken:",
                        FirstPayJsonResponse = JsonConvert.SerializeObject(paymentResponse),
                        FirstPayApprovalCode = paymentResponse.data.authCode,
                        FirstPayReferenceNumber = paymentResponse.data.referenceNumber,
                        CardType = paymentResponse.data.cardType,
                        CardholderName = "",
                        PaymentStatus = (paymentResponse.isSuccess == "true") ? "success" : "failed",
                        AmountPaid = amount,
                    };

                    PaymentRequestBody paymentRequestBody = SetPaymentMethodsAfterComplete(firstPayResponseDetails, amount, status, PaymentMethodEnum.FirstPayPayment, firstPayAccount);
                    UpdatePaymentAfterComplete(paymentRequestBody, PaymentCompleteEventRaised);

                    if (paymentResponse.isSuccess == "true")
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            if (PendingPayment == null)
                                PendingPayment = new PaymentByFirstPay();
                            PendingPayment.OrderId = POSOrder.ID;
                            PendingPayment.Amount = paymentRequestBody.Amount;
                            PendingPayment.Name = paymentByCard.FullName;
                            PendingPayment.CardType = paymentRequestBody.CardType;
                            PendingPayment.FirstPayApprovalCode = paymentRequestBody.FirstPayApprovalCode;
                            PendingPayment.FirstPayJsonResponse = paymentRequestBody.FirstPayJsonResponse;
                            PendingPayment.FirstPaySTIN = paymentRequestBody.FirstPaySTIN;
                            PendingPayment.FirstPayReferenceNumber = paymentRequestBody.FirstPayReferenceNumber;
                            PendingPayment.PaymentType = paymentRequestBody.PaymentType.ToString();
                            
                            // Uses the backing field, which is the same collection instance as
                            // FirstPayResponseCollection.
                            firstPayResponseCollection.Add(PendingPayment);
                        }));

                        TotalAmount = firstPayResponseCollection.Sum(x => x.Amount);
                        Amount = 0;
                        if (AfterAdd != null)
                        {
                            AfterAdd(TotalAmount, null);
                        }
                        PaymentByCard = new CardInfoViewModel();

                        PendingPayment = null;
                        MessageFromSoundPaymentsEventRaised("Transaction successful");
                    }
                }
                else // null response
                {
                    MessageFromSoundPaymentsEventRaised("Unknown error occurred");
                }
            }
            catch (Exception ex)
            {
                MessageFromSoundPaymentsEventRaised(" ");
                MessageBox.Show(ex.Message, "Error in Transaction");
            }
            finally
            {
                EndPayment();
            }
        }

        /// <summary>
        /// Shared error callback for FirstPay token and purchase requests. Non-empty messages are
        /// joined one per line; if there are none, the generic text stays. The attempt is then
        /// dropped with CancelAdd and EndPayment.
        /// </summary>
        private void FirstPayManualPaymentErrorEvent(FirstPayErrorResponse paymentResponse)
        {
            string errorMessage = "Internal Server Error Occurred";
            StringBuilder sb = new StringBuilder();
            foreach (FirstPayErrorDetails error in paymentResponse.errors)
            {
                if (!string.IsNullOrEmpty(error.message))
                {
                    sb.AppendLine(error.message);
                }
            }
            if (sb.Length > 0)
            {
                errorMessage = sb.ToString();
            }

            // Drops the half-filled pending row so it cannot reach the collection on a later
            // success.
            PendingPayment = null;
            if (CancelAdd != null)
            {
                CancelAdd(null, null);
            }
            MessageFromSoundPaymentsEventRaised(errorMessage);
            EndPayment();
        }

        /// <summary>
        /// Same handling as FirstPayManualPaymentErrorEvent, for Spreedly's error shape.
        /// </summary>
        private void SpreedlyManualPaymentErrorEvent(Data.DataModels.Spreedly.SpreedlyErrorResponse paymentResponse)
        {
            string errorMessage = "Internal Server Error Occurred";
            StringBuilder sb = new StringBuilder();
            foreach (Data.DataModels.Spreedly.SpreedlyErrorDetails error in paymentResponse.errors)
            {
                if (!string.IsNullOrEmpty(error.message))
                {
                    sb.AppendLine(error.message);
                }
            }
            if (sb.Length > 0)
            {
                errorMessage = sb.ToString();
            }

            PendingPayment = null;
            if (CancelAdd != null)
            {
                CancelAdd(null, null);
            }
            MessageFromSoundPaymentsEventRaised(errorMessage);
            EndPayment();
        }
        #endregion

        /// <summary>
        /// Final result from the SoundPayments terminal. The result is always reported to the
        /// server, with the fee-free amount and a status from GetSoundPaymentsPaymentStatus. Only a
        /// Success status adds a row and raises AfterAdd; anything else raises CancelAdd.
        /// </summary>
        private void SoundPaymentsResponseEventRaised(object response, EventArgs args)
        {
            try
            {
                // Set to false only on the success path. CancelAdd then stays silent, but
                // EndPayment below still runs.
                bool toEndPayment = true;

                if (response != null)
                {
                    soundPaymentsResponse = (response as PosPaymentResult);

                    if (soundPaymentsResponse != null)
                    {
                        string status = GetSoundPaymentsPaymentStatus(soundPaymentsResponse.ResultMsg);

                        PaymentRequestBody paymentRequestBody = SetPaymentMethodsAfterComplete(soundPaymentsResponse, CreditCardChargeWithoutConvenience, status, PaymentMethodEnum.SoundPayments);
                        UpdatePaymentAfterComplete(paymentRequestBody, PaymentCompleteEventRaised);
                        // ExtData is wrapped in a single root element so a run of sibling tags
                        // parses as one XML document. It is then turned into JSON and mapped onto
                        // SoundPaymentsExtData, whose extData holds PLNameOnCard.
                        string responseXML = "<ExtData>" + soundPaymentsResponse.ExtData + "</ExtData>";
                        XmlDocument document = new XmlDocument();
                        document.LoadXml(responseXML);
                        SoundPaymentsExtData extData = JsonConvert.DeserializeObject<SoundPaymentsExtData>(JsonConvert.SerializeXmlNode(document));

                        if (paymentRequestBody != null && paymentRequestBody.PaymentStatus == CommonConstants.PaymentMethodStatus.Success)
                        {
                            // The order's customer takes the name on the card only when the
                            // customer has no first name yet.
                            if (POSOrder != null && POSOrder.Customer != null && string.IsNullOrEmpty(POSOrder.Customer.FirstName))
                            {
                                UpdateCustomerName(POSOrder.Customer, extData.extData.PLNameOnCard);
                            }

                            // Recreated if missing; the Id set in
                            // StartSoundPaymentsPaymentEventRaised is kept when present. The
                            // amount is the entered Amount, not the fee-inclusive charge.
                            if (PendingPayment == null)
                                PendingPayment = new PaymentByFirstPay();
                            PendingPayment.OrderId = POSOrder.ID;
                            PendingPayment.Amount = Amount;
                            PendingPayment.Name = extData.extData.PLNameOnCard;
                            PendingPayment.CardType = soundPaymentsResponse.CardType;
                            // An empty auth code becomes "N/A" through the conditional. A null one
                            // passes through the conditional unchanged and becomes "N/A" through
                            // `??`. HostCode below follows the same rule.
                            PendingPayment.FirstPayApprovalCode = (soundPaymentsResponse.AuthCode == "" ? "N/A" : soundPaymentsResponse.AuthCode) ?? "N/A";
                            PendingPayment.FirstPayJsonResponse = JsonConvert.SerializeObject(soundPaymentsResponse) ?? "N/A";
                            PendingPayment.FirstPaySTIN = (soundPaymentsResponse.HostCode == "" ? "N/A" : soundPaymentsResponse.HostCode) ?? "N/A";
                            PendingPayment.PaymentType = PaymentMethodEnum.SoundPayments.ToString();
                            toEndPayment = false;

                            // Added on the UI dispatcher, because the terminal's result may arrive
                            // on another thread.
                            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                FirstPayResponseCollection.Add(PendingPayment);
                            }));
                            PendingPayment = null;

                            TotalAmount = FirstPayResponseCollection.Sum(x => x.Amount);
                            Amount = 0;
                            if (AfterAdd != null)
                            {
                                AfterAdd(TotalAmount, null);
                            }
                        }
                    }
                }
                if (toEndPayment && CancelAdd != null)
                {
                    CancelAdd(null, null);
                }

                EndPayment();
            }
            catch (Exception ex)
            {
                // The inherited HandleExceptionErrorMessage handles exceptions thrown while
                // parsing or reporting; CancelAdd and EndPayment below are skipped on this path.
                HandleExceptionErrorMessage(true, ex);
            }
            finally
            {
                // Runs on every path, so this attempt's response subscription is dropped;
                // OnAddAmountForSoundPayments subscribes again for the next attempt.
                SoundPaymentsHandler.ClearAllDelegatesOfSoundPaymentsResponseEvent();
            }
        }

        /// <summary>
        /// True only when the order has neither CustomerId nor GolferID (null or 0), its Customer
        /// has id 0, and email, first name, last name and mobile number are all blank or white
        /// space.
        /// </summary>
        private bool IsOrderAnonymous(CreateOrderRequestBody order)
        {
            if ((order.CustomerId == null || order.CustomerId == 0) && (order.GolferID == null || order.GolferID == 0))
            {
                if (order.Customer.CustomerId == 0)
                {
                    if (string.IsNullOrWhiteSpace(order.Customer.Email) &&
                        string.IsNullOrWhiteSpace(order.Customer.FirstName) &&
                        string.IsNullOrWhiteSpace(order.Customer.LastName) &&
                        string.IsNullOrWhiteSpace(order.Customer.MobileNo))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Example: a result message equal to SPResultMsg.OK or SPResultMsg.Success gives Success;
        /// any other message, including null, gives Pending rather than a failed status.
        /// </summary>
        private string GetSoundPaymentsPaymentStatus(string resultMsg)
        {
            string paymnetStatus = "";
            if (resultMsg == CommonConstants.SPResultMsg.OK || resultMsg == CommonConstants.SPResultMsg.Success)
            {
                paymnetStatus = CommonConstants.PaymentMethodStatus.Success;
            }
            else
            {
                paymnetStatus = CommonConstants.PaymentMethodStatus.Pending;
            }
            return paymnetStatus;
        }
        #endregion

        #region Magetk Swipe
        /// <summary>
        /// First step of a swipe payment. It validates Amount, raises BeforeAdd and opens the card
        /// readers, but does not start a payment. The swipe later arrives in OnDataReceived, which
        /// calls MagtetSwipePaymentEvent.
        /// </summary>
        private void OnAmountPayForMagtekSwipe()
        {
            if (PaymentReady)
            {
                if (Amount != null && Amount > 0 && Amount <= TotalPendingAmount)
                {
                    if (BeforeAdd != null)
                        BeforeAdd(null, null);

                    // Replaces any earlier reader session before prompting for the swipe.
                    InitiateCardSwipe();
                    MessageFromSoundPaymentsEventRaised("Swipe Card...");
                }
                else if (Amount > 0)
                {
                    MessageFromSoundPaymentsEventRaised(" ");
                    HandleResponseMessage("Amount cannot be greater than pending amount.");
                }
                else
                {
                    MessageFromSoundPaymentsEventRaised(" ");
                    MessageBox.Show("Please Enter Amount");
                }
            }

        }

        /// <summary>
        /// Runs after a usable swipe has been stored in CardData. It checks Amount again, because
        /// it may have changed while the swipe was awaited, then registers the payment for the
        /// FirstPay route. BeforeAdd is raised again here.
        /// </summary>
        private void MagtetSwipePaymentEvent()
        {
            if (PaymentReady)
            {
                if (Amount != null && Amount > 0 && Amount <= TotalPendingAmount)
                {
                    if (BeforeAdd != null)
                        BeforeAdd(null, null);

                    BeginPayment();
                    POSOrder = ApplicationData.Instance.GetPosOrderFromIndex();
                    PaymentRequestBody paymentRequestBody = SetPaymentMethodsBeforeComplete(PaymentMethodEnum.FirstPayPayment, Amount.Value);

                    // Both fee-free flags are set together, because the swipe request goes through
                    // the same helper as the manual route.
                    if ((!Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFee) && IsSoundPayCreditPayment)
                        || (!Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFeeOnDebitCard) && IsSoundPayDebitPayment))
                    {
                        paymentRequestBody.isSelectedManualCardWithoutConvenienceFees = true;
                        paymentRequestBody.isSelectedSoundPaymentsDebitCreditWithoutConvenienceFees = true;
                    }
                    if (firstPayAccount != null && (firstPayAccount.WithSpreedly == null || firstPayAccount.WithSpreedly == false))
                    {
                        InitiatePaymentBeforeComplete(paymentRequestBody, FirstPayHiDSwipePaymentEvent);
                    }
                    else
                    {
                        // A swipe has no Spreedly path. Without a FirstPay account, or with
                        // WithSpreedly true, the attempt is cancelled and the status line is
                        // blanked.
                        if (CancelAdd != null)
                        {
                            CancelAdd(null, null);
                        }
                        EndPayment();
                        MessageFromSoundPaymentsEventRaised(" ");
                    }
                }
                else if (Amount > 0)
                {
                    HandleResponseMessage("Amount cannot be greater than pending amount.");
                }
                else
                {
                    MessageBox.Show("Please Enter Amount");
                }
            }
        }

        /// <summary>
        /// Callback for a swipe payment. Once the server accepts it, the stored swipe is charged
        /// through one of three paths. KSN-usable data is purchased directly; clear or masked
        /// tracks are sent for a token first, with the card number and expiry parsed out of the
        /// track text.
        /// </summary>
        private void FirstPayHiDSwipePaymentEvent(OrderPaymentResponseBody paymentResponse)
        {
            bool fpPaymentExecuted = false;
            if (paymentResponse != null && paymentResponse.Status == 1 && paymentResponse.Record != null)
            {
                UpdatePaymentDetailsOnPOS(paymentResponse);
                PendingPayment = new PaymentByFirstPay
                {
                    PaymentId = paymentResponse.Record.Id
                };
                MessageFromSoundPaymentsEventRaised("Authorizing Card Information...");
                this.CreditCardChargeWithoutConvenience = paymentResponse.Record.Amount;
                this.CreditCardChargeWithConvenience = paymentResponse.Record.Amount + paymentResponse.Record.CreditCardConvenienceFee;
                // If no usable card data is present, fpPaymentExecuted stays false and the failure
                // message below is shown, and CancelAdd and EndPayment are raised on that path.
                if (CardData != null)
                {
                    var cardData = CardData;
                    if (cardData.IsHIDSwipeKSNUsable())
                    {
                        // The KSN and its matching encrypted magstripe block come from
                        // CardData.InterpretHIDSwipeDataForKSN. They are sent instead of a card
                        // number, skipping token generation.
                        string ksn = CardData.KSN;
                        string magData = CardData.MagDataForKSN;
                        string fullName = CardData.FullName;
                        PaymentByCard.FullName = CardData.FullName;
                        FirstPayReqeust firstPayRequest = new FirstPayReqeust()
                        {
                            merchantKey = firstPayAccount.RestAPIMerchantKey,
                            processorId = firstPayAccount.RestAPIProcessorID,
                            orderId = POSOrder.ID.ToString(),
                            transactionAmount = CreditCardChargeWithConvenience.ToString(),
                            ksn = ksn,
                            magData = magData,
                            ownerName = fullName,
                        };
                        fpPaymentExecuted = true;
                        FirstPayDataAccess firstPayDataAccess = new FirstPayDataAccess();
                        firstPayDataAccess.Purchase(firstPayRequest, FirstPayManualPaymentCompleteEvent, FirstPayManualPaymentErrorEvent);
                    }
                    else if (cardData.IsHIDSwipeUsable())
                    {
                        string fullName = CardData.FullName;
                        // Track 1 fields are split on '^', and the third field starts with YYMM.
                        // Example: "%B1234^NAME^2705..." gives year "27" and month "05".
                        string[] track1Ary = cardData.Track1.Split('^');
                        string cardExpYear = track1Ary[2].Substring(0, 2);
                        string cardExpMonth = track1Ary[2].Substring(2, 2);
                        // Track 2 takes the text before '='. A TrimStart call with an empty array
                        // trims leading white space, and ';' is removed. Example: ";1234=2705..."
                        // gives "1234".
                        string cardNumber = cardData.Track2.Split('=')[0];
                        cardNumber = cardNumber.TrimStart(new Char[] { });
                        cardNumber = cardNumber.Replace(";", "");
                        PaymentByCard.FullName = CardData.FullName;
                        FirstPayReqeust firstPayRequest = new FirstPayReqeust()
                        {
                            merchantKey = firstPayAccount.RestAPIMerchantKey,
                            processorId = firstPayAccount.RestAPIProcessorID,
                            cardNumber = cardNumber,
                            cardExpMonth = cardExpMonth,
                            cardExpYear = cardExpYear,
                            orderId = POSOrder.ID.ToString(),
                            transactionAmount = CreditCardChargeWithConvenience.ToString(),
                            ownerName = fullName,
                        };
                        fpPaymentExecuted = true;
                        FirstPayDataAccess firstPayDataAccess = new FirstPayDataAccess();
                        firstPayDataAccess.GenerateFirstPayCCToken(firstPayRequest, FirstPayCCTokenGeneratedCompleteEvent, FirstPayManualPaymentErrorEvent);
                    }
                    else if (cardData.IsHIDSwipeUsableMasked())
                    {
                        string fullName = CardData.FullName;
                        string[] track1Ary = cardData.Track1Masked.Split('^');
                        string cardExpYear = track1Ary[2].Substring(0, 2);
                        string cardExpMonth = track1Ary[2].Substring(2, 2);
                        // On the masked path, the number comes from the first '^' field of masked
                        // track 1 with "%B" removed. Example: "%B1234^..." gives "1234".
                        string cardNumber = cardData.Track1Masked.Split('^')[0];
                        cardNumber = cardNumber.TrimStart(new Char[] { });
                        cardNumber = cardNumber.Replace("%B", "");
                        PaymentByCard.FullName = CardData.FullName;
                        FirstPayReqeust firstPayRequest = new FirstPayReqeust()
                        {
                            merchantKey = firstPayAccount.RestAPIMerchantKey,
                            processorId = firstPayAccount.RestAPIProcessorID,
                            cardNumber = cardNumber,
                            cardExpMonth = cardExpMonth,
                            cardExpYear = cardExpYear,
                            orderId = POSOrder.ID.ToString(),
                            transactionAmount = CreditCardChargeWithConvenience.ToString(),
                            ownerName = fullName,
                        };
                        fpPaymentExecuted = true;
                        FirstPayDataAccess firstPayDataAccess = new FirstPayDataAccess();
                        firstPayDataAccess.GenerateFirstPayCCToken(firstPayRequest, FirstPayCCTokenGeneratedCompleteEvent, FirstPayManualPaymentErrorEvent);
                    }
                }
            }
            // Covers a failed server response and card data that matches none of the three
            // formats. The server's message is used when present; otherwise a fixed "empty
            // response" text is shown.
            if (fpPaymentExecuted == false)
            {
                string message = "Unknown error occurred: Empty response received";
                if (paymentResponse != null && !string.IsNullOrEmpty(paymentResponse.Message))
                {
                    message = paymentResponse.Message;
                }
                if (CancelAdd != null)
                {
                    CancelAdd(null, null);
                }
                EndPayment();
                MessageFromSoundPaymentsEventRaised(message);
                MessageBox.Show(message, "Transaction Processing");
            }
        }
        #endregion
        #region "Mag Device call connection functions"
        /// <summary>
        /// Creates a fresh MTSCRA and list on every call and asks for the attached USB HID readers.
        /// Readers are opened in OnDeviceList once the list arrives.
        /// </summary>
        public void InitiateCardSwipe()
        {
            m_SCRA = new MTSCRANET.MTSCRA();
            m_SCRAList = new List<MTSCRANET.MTSCRA>();
            m_SCRA.OnDeviceList += new MTSCRANET.MTSCRA.DeviceListHandler(OnDeviceList);
            m_SCRA.setConnectionType(MTConnectionType.USB | MTConnectionType.MTUSBHID);
            m_SCRA.requestDeviceList(MTConnectionType.USB | MTConnectionType.MTUSBHID);
        }

        private MTDeviceInformation device;
        private MTSCRA m_SCRA;
        private List<MTSCRA> m_SCRAList;

        /// <summary>
        /// Backing field of CardData; only OnDataReceived assigns it.
        /// </summary>
        private CardData cardData;

        /// <summary>
        /// Closes every reader in the list. The list itself is kept, so a later call closes the
        /// same readers again until InitiateCardSwipe replaces the list.
        /// </summary>
        public void StopSwipeDetection()
        {
            if (m_SCRAList != null && m_SCRAList.Count > 0)
            {
                m_SCRAList.ForEach(s =>
                {
                    s.closeDevice();
                });
            }

        }
        /// <summary>
        /// Builds one MTSCRA per reported device, addressed to that device and subscribed to
        /// OnDataReceived. All of them are opened after the list is built. With an empty list,
        /// nothing is opened and no swipe can arrive.
        /// </summary>
        protected void OnDeviceList(object sender, MTConnectionType connectionType, List<MTDeviceInformation> deviceList)
        {
            if (deviceList.Count > 0)
            {
                foreach (var info in deviceList)
                {
                    MTSCRA mSCRA = new MTSCRA();
                    mSCRA.setAddress(info.Address);
                    mSCRA.OnDataReceived += new MTSCRANET.MTSCRA.DataReceivedHandler(OnDataReceived);
                    mSCRA.setConnectionType(MTConnectionType.USB | MTConnectionType.MTUSBHID);
                    mSCRA.requestDeviceList(MTConnectionType.USB | MTConnectionType.MTUSBHID);
                    m_SCRAList.Add(mSCRA);
                }
                m_SCRAList.ForEach(s =>
                {
                    s.openDevice();
                });
            }
        }
        /// <summary>
        /// Copies the clear and masked tracks and the KSN into a CardData. The formats are tried in
        /// order: KSN-encrypted, clear tracks, masked tracks. The first match is interpreted,
        /// readers are closed so a second swipe cannot start another payment, and the payment
        /// continues.
        /// </summary>
        protected void OnDataReceived(object sender, MTLIB.IMTCardData cardData)
        {
            var data = new DialogWindows.CardData();
            data.isHID = true;
            data.Track1 = cardData.getTrack1();
            data.Track2 = cardData.getTrack2();
            data.Track3 = cardData.getTrack3();
            data.KSN = cardData.getKSN();
            data.Track1Masked = cardData.getTrack1Masked();
            data.Track2Masked = cardData.getTrack2Masked();
            data.Track3Masked = cardData.getTrack3Masked();
            if (data.IsHIDSwipeKSNUsable())
            {
                CardData = data;
                CardData.InterpretHIDSwipeDataForKSN();
                StopSwipeDetection();
                MagtetSwipePaymentEvent();
            }
            else if (data.IsHIDSwipeUsable())
            {
                CardData = data;
                CardData.InterpretHIDSwipeData();
                StopSwipeDetection();
                MagtetSwipePaymentEvent();
            }
            else if (data.IsHIDSwipeUsableMasked())
            {
                CardData = data;
                CardData.InterpretHIDSwipeDataMasked();
                StopSwipeDetection();
                MagtetSwipePaymentEvent();
            }
            else
            {
                // With an unrecognised swipe, CardData is left unchanged and the readers stay
                // open, so the card can be swiped again.
                MessageBox.Show("Unknown format of swipe string");
            }
        }

        /// <summary>
        /// The setter is private, so swipe data enters only through OnDataReceived.
        /// </summary>
        public CardData CardData { get => cardData; private set => cardData = value; }
        #endregion "Mag Device call connection functions"
    }
}
