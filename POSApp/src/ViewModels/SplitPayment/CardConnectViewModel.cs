/*
 * Takes card payments for the current order along four paths and voids card payments already
 * recorded. The four paths are a terminal authorization, card-not-present entry with a hosted
 * frame token, a manual authorization that fetches its own token, and a track-data swipe. Each
 * path checks the amount, calls BeginPayment and records the payment through
 * InitiatePaymentBeforeComplete. That callback stores the fee-inclusive charge and sends an
 * AuthRequest, and the completion handlers report the result and, on approval, add a
 * PaymentByCardConnect row and recompute TotalAmount. PendingPayment, the charge properties, the
 * token and the saved track data carry state between these asynchronous steps.
 */
using MahApps.Metro.Controls;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Web.WebView2.Wpf;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.ApplicationModules.Logging;
using POSApp.Common;
using POSApp.DataAccessHelper;
using POSApp.Handler;
using POSApp.Models;
using POSApp.ViewModels.Payment;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.ComponentModel.Composition;
using POSApp.DialogWindows;

namespace POSApp.ViewModels.SplitPayment
{
    /// <summary>
    /// Exported to MEF with a non-shared creation policy, so each import gets its own instance with
    /// its own collection, totals, token and pending row.
    /// </summary>
    [Export(typeof(CardConnectViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CardConnectViewModel : PaymentBaseViewModel, IPaymentInterface
    {
        #region Private Variables

        private int cardTabControlSelectedIndex;
        private CardInfoViewModel paymentByCard;
        private WebBrowser cCIframeWebBrowser;
        private CardConnectAccount cardConnectAccount;
        private decimal? amount;
        private decimal? totalAmount;
        private decimal? _TotalTipApplied;
        private string responseMessage;
        private ObservableCollection<PaymentByCardConnect> cardConnectResponseCollection;
        private bool isCreditPayment;
        private bool isDebitPayment;
        private CardData cardData;
        /// <summary>
        /// Token parsed from the hosted frame by GetTockenData; validation accepts it only when its
        /// errorCode is "0".
        /// </summary>
        private CCAuthToken CCAuthToken;
        /// <summary>
        /// Its Tick handler stops it first, so each start yields a single pass over the track-data
        /// box; nothing in this class starts it.
        /// </summary>
        public DispatcherTimer dispatcherTimer = new DispatcherTimer();
        private CCInformation ccInformation;


        /// <summary>
        /// Controls of the swipe path, held as public fields; this class reads and toggles them but
        /// never assigns them, and only some of its uses check them for null.
        /// </summary>
        public TextBox txtTrackData;
        public TouchRadWatermarkTextBox AugustTextboxamount;
        /// <summary>
        /// Track data copied out of txtTrackData on the timer tick so the box can be cleared before
        /// the pre-record request; CardConnectAugustaPaymentEvent reads it back and empties it
        /// after building the card request.
        /// </summary>
        private string strTrackData;
        public Button SubmitAugusta;
        public Button SubmitAugustaCancel;

        #endregion

        #region Constructor

        /// <summary>
        /// Commands are bound to the flow entry points and the tick handler is attached once here.
        /// The account comes from the sale lookup, while LoadIframe checks the club account
        /// separately before showing the frame. Clearing the message makes ShowResponse start as
        /// Collapsed, and credit is the default card kind for the convenience-fee choice.
        /// </summary>
        public CardConnectViewModel()
        {
            this.CardConnectResponseCollection = new ObservableCollection<PaymentByCardConnect>();
            this.AddCashForCardConnectCommandIPP350 = new DelegateCommand(OnAddAmountForCardConnectIPP350);
            this.AddManualCashForCardConnectCommand = new DelegateCommand(OnAddManualAmountForCardConnect);
            this.AddManualCashForCardConnectCommandAuthManual = new DelegateCommand(OnAddAuthManualAmountForCardConnect); 
            this.AugustaSwipeCommand = new DelegateCommand(OnAmountPayForAugustaSwipe);
            this.AugustaSwipeCommandCancel = new DelegateCommand(OnAmountPayForAugustaSwipeCancel);
            this.DeleteCardCommand = new DelegateCommand<object>(OnDeleteCard);
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            this.PaymentByCard = new CardInfoViewModel();
            this.CardConnectAccount = POSApp.Models.CommonFunctions.GetCardConnectAccountForSale();
            MessageFromCardConnectEventRaised("", null);
            this.CardTabControlSelectedIndex = 0;
            this.IsCreditPayment = true;
        }
        #endregion
        #region PublicVariables
        public int CardTabControlSelectedIndex
        {
            get
            {
                return cardTabControlSelectedIndex;
            }
            set
            {
                cardTabControlSelectedIndex = value;
                RaisePropertyChanged("CardTabSelectedIndex");
            }

        }

        /// <summary>
        /// Row being built for the collection. The pre-record callbacks of the manual, auth-manual
        /// and swipe paths create it with the server payment id. The terminal path does not set it,
        /// so when it is null the completion handler creates it and takes the id from the completed
        /// request body.
        /// </summary>
        protected PaymentByCardConnect PendingPayment { get; set; }

        public CardInfoViewModel PaymentByCard
        {
            get
            {
                return paymentByCard;
            }
            set
            {
                paymentByCard = value;
                RaisePropertyChanged("PaymentByCard");
            }

        }

        /// <summary>
        /// Upper bound for a new charge, set from outside. The checks treat null differently. The
        /// terminal path rejects any amount, because Amount &lt;= null is false. validation and the
        /// swipe tick let any amount through, because Amount &gt; null is also false.
        /// </summary>
        public decimal? TotalPendingAmount { get; set; }


        public WebBrowser CCIframeWebBrowser
        {
            get
            {
                return cCIframeWebBrowser;
            }
            set
            {
                cCIframeWebBrowser = value;
                RaisePropertyChanged("CCIframeWebBrowser");
            }

        }

        public CardConnectAccount CardConnectAccount
        {
            get
            {
                return cardConnectAccount;
            }
            set
            {
                cardConnectAccount = value;
                this.RaisePropertyChanged("CardConnectAccount");
            }
        }

        public decimal? Amount
        {
            get
            {
                return amount;
            }
            set
            {
                amount = value;
                this.RaisePropertyChanged("Amount");
            }
        }

        public decimal? TotalAmount
        {
            get
            {
                return totalAmount;
            }
            set
            {
                totalAmount = value;
                this.RaisePropertyChanged("TotalAmount");
            }
        }
        public decimal? TotalTipApplied
        {
            get
            {
                return _TotalTipApplied;
            }
            set
            {
                _TotalTipApplied = value;

                this.RaisePropertyChanged("TotalTipApplied");
            }
        }
        /// <summary>
        /// ShowResponse is derived from this value, so the setter raises a change for both names.
        /// </summary>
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
        /// Returns the names of WPF Visibility values as strings. Any non-empty message, a single
        /// space included, gives "Visible"; null or empty gives "Collapsed".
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

        public CardConnectPaymentHandler cardConnectHandler { get; set; }
        public Data.DataModels.CreateOrderRequestBody RequestOrder { get; set; }
        /// <summary>
        /// Each pre-record callback sets these from the server record. The without-fee value is
        /// Record.Amount, and the with-fee value adds Record.CreditCardConvenienceFee. Card
        /// requests charge the with-fee value, but the completion handlers report the without-fee
        /// value as AmountPaid, so both must still hold the current payment's values when the reply
        /// arrives.
        /// </summary>
        public decimal CreditCardChargeWithConvenience { get; set; }
        public decimal CreditCardChargeWithoutConvenience { get; set; }
        /// <summary>
        /// Rows of approved card payments. Every add or remove goes through
        /// Application.Current.Dispatcher so bound views change on the UI thread, and after each
        /// change TotalAmount is recomputed as the sum of the row amounts.
        /// </summary>
        public ObservableCollection<PaymentByCardConnect> CardConnectResponseCollection
        {
            get { return cardConnectResponseCollection; }
            set
            {
                cardConnectResponseCollection = value;
                RaisePropertyChanged("CardConnectResponseCollection");
            }
        }
        /// <summary>
        /// Together with the two convenience-fee settings, these decide whether a request is
        /// flagged as without convenience fees. Nothing in this class keeps them mutually
        /// exclusive.
        /// </summary>
        public bool IsCreditPayment
        {
            get { return isCreditPayment; }
            set
            {
                isCreditPayment = value;
                RaisePropertyChanged("IsCreditPayment");
            }
        }
        public bool IsDebitPayment
        {
            get { return isDebitPayment; }
            set
            {
                isDebitPayment = value;
                RaisePropertyChanged("IsDebitPayment");
            }
        }

        public CardData CardData
        {
            get { return cardData; }
            private set { cardData = value; }
        }

        public CCAuthToken lCCAuthToken
        {
            get { return CCAuthToken; }
            private set { CCAuthToken = value; }
        }
        #endregion

        #region PublicCommands

        public ICommand AddCashForCardConnectCommandIPP350 { get; set; }
        public ICommand AddManualCashForCardConnectCommand { get; set; }

        public ICommand AddManualCashForCardConnectCommandAuthManual { get; set; }
        public ICommand DeleteCardCommand { get; set; }

        public ICommand AugustaSwipeCommand { get; set; }
        public ICommand AugustaSwipeCommandCancel { get; set; }
        #endregion
        #region Methods

        public TextChange TrackDataChanged { get; set; }

        #endregion

        #region EventHandler

        /// <summary>
        /// BeforeAdd fires once a payment is recorded and before the card request, carrying the
        /// current TotalAmount, or null for a void. AfterAdd carries the new TotalAmount after a
        /// row is added or removed. CancelAdd fires on a decline, an error or a failed void.
        /// </summary>
        public event EventHandler BeforeAdd;
        public event EventHandler AfterAdd;
        public event EventHandler CancelAdd;
        #endregion
        #region PrivateMethods

        /// <summary>
        /// Terminal path entry; nothing happens while PaymentReady is false. Example: Amount 30
        /// with TotalPendingAmount 25 shows the pending-amount message, while Amount 20 with 25
        /// records the payment and continues in StartCardConnectPaymentEventRaisedIPP350. The order
        /// is re-read from ApplicationData after BeginPayment so the request is built for the
        /// current order.
        /// </summary>
        private void OnAddAmountForCardConnectIPP350()
        {

            if (PaymentReady)
            {
                if (Amount.HasValue && Amount > 0)
                {
                    if (Amount <= TotalPendingAmount)
                    {
                        BeginPayment();
                        MessageFromCardConnectEventRaised("Authorizing Transaction...", null);
                        POSOrder = ApplicationData.Instance.GetPosOrderFromIndex();
                        var paymentRequestBody = SetPaymentMethodsBeforeComplete(PaymentMethodEnum.CardConnectPayment, Amount.Value);

                        // && binds tighter than ||, so the test reads as (credit fee off and
                        // credit chosen) or (debit fee off and debit chosen). Example:
                        // ChargeConvenienceFee false with IsCreditPayment true sets the flag
                        // whatever the debit setting is.
                        if (!Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFee) && IsCreditPayment || !Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFeeOnDebitCard) && IsDebitPayment)
                        {
                            paymentRequestBody.isSelectedCardConnectDebitCreditWithoutConvenienceFees = true;
                        }
                        InitiatePaymentBeforeComplete(paymentRequestBody, StartCardConnectPaymentEventRaisedIPP350);
                    }
                    else
                    {
                        HandleResponseMessage("Amount cannot be greater than pending amount.", null);

                    }
                }
                else
                {
                    MessageBox.Show("Please Enter Amount");
                }
            }
        }
        /// <summary>
        /// Kept through the base class's named property store. The manual flow reads its token from
        /// lCCAuthToken, not from here.
        /// </summary>
        public string TockenData
        {
            get { return GetPropertyValue<string>("TockenData"); }
            set { SetPropertyValue<string>(value, "TockenData"); }
        }
        /// <summary>
        /// Manual card-not-present entry. The frame token must be read before validation, because
        /// validation rejects a missing token or one whose errorCode is not "0". The payment is
        /// recorded only when CardConnectAccount is set, and the card request continues in
        /// CardConnectManualPaymentEvent.
        /// </summary>
        private void OnAddManualAmountForCardConnect()
        {

         
            
            // get token before proceeding  
            GetTockenData();
            if (validation())
            {

                BeginPayment();
                POSOrder = ApplicationData.Instance.GetPosOrderFromIndex();
                MessageFromCardConnectEventRaised("Authorizing Transaction...", null);
                // The amount comes from the card form (PaymentByCard), not from Amount; validation
                // has already rejected a null or zero form amount.
                var paymentRequestBody = SetPaymentMethodsBeforeComplete(PaymentMethodEnum.CardConnectPayment, this.paymentByCard.Amount.GetValueOrDefault());
                if (!Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFee) && IsCreditPayment || !Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFeeOnDebitCard) && IsDebitPayment)
                {
                    paymentRequestBody.isSelectedManualCardWithoutConvenienceFees = true;
                }
                if (CardConnectAccount != null)
                {
                    InitiatePaymentBeforeComplete(paymentRequestBody, CardConnectManualPaymentEvent);
                }
            }
        }

        /// <summary>
        /// Manual authorization path. It does not read the frame token, because
        /// CardConnectAuthManualPaymentEvent obtains one with a first request. The payment
        /// continues in that method.
        /// </summary>
        private void OnAddAuthManualAmountForCardConnect()
        {
                if (validationAuthManual())
                {

                    BeginPayment();
                    POSOrder = ApplicationData.Instance.GetPosOrderFromIndex();
                    MessageFromCardConnectEventRaised("Authorizing Transaction...", null);
                    var paymentRequestBody = SetPaymentMethodsBeforeComplete(PaymentMethodEnum.CardConnectPayment, this.paymentByCard.Amount.GetValueOrDefault());
                    if (!Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFee) && IsCreditPayment || !Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFeeOnDebitCard) && IsDebitPayment)
                    {
                        paymentRequestBody.isSelectedManualCardWithoutConvenienceFees = true;
                    }
                    if (CardConnectAccount != null)
                    {
                        InitiatePaymentBeforeComplete(paymentRequestBody, CardConnectAuthManualPaymentEvent);
                    }
                }
        }

        public CCInformation CCInformation
        {
            get { return ccInformation; }
            private set { ccInformation = value; }
        }

        /// <summary>
        /// Clears the status line and then checks, in order, the token, readiness and amount, and
        /// the pending limit. A null token compares unequal to "0", so it fails with no message
        /// shown. Example: form amount 40 with TotalPendingAmount 35 fails with the pending
        /// message, while 0 or a null form asks for an amount.
        /// </summary>
        private bool validation()
        {
            MessageFromCardConnectEventRaised("", null);
            if (lCCAuthToken?.errorCode != "0")
            {
                responseMessage = lCCAuthToken?.errorMessage;
                MessageFromCardConnectEventRaised(responseMessage, null);
                return false;
            }
            if (PaymentReady == false || this.paymentByCard == null || !(this.paymentByCard.Amount > 0))
            {
                MessageBox.Show("Please Enter Amount");
                return false;
            }
            else if (paymentByCard?.Amount > TotalPendingAmount)
            {
                HandleResponseMessage("Amount cannot be greater than pending amount.", null);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rejects only a null or zero form amount; it does not look at PaymentReady or
        /// TotalPendingAmount.
        /// </summary>
        private bool validationAuthManual()
        {
            if (paymentByCard?.Amount == null || paymentByCard?.Amount == 0)
            {
                MessageBox.Show("Please Enter Amount");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reloads the hosted card frame, but only when the club account allows manual entry from
        /// the POS. The new thread only queues the load on the UI dispatcher at Background
        /// priority, so the load runs on the UI thread after pending higher-priority work. The
        /// thread ends right after queuing.
        /// </summary>
        public void LoadIframe()
        {
            var cc = POSApp.Models.CommonFunctions.GetCardConnectAccountForClub();
            if (cc?.AllowManualentryfromPOS ?? false)
            {
                new System.Threading.Thread(() =>
                {
                    System.Threading.Thread.CurrentThread.IsBackground = false;
                    Application.Current.Dispatcher.BeginInvoke(
                        DispatcherPriority.Background,
                        new System.Threading.SendOrPostCallback(delegate
                        {
                            CardConnectPaymentHandler.LoadIFrame(this.CCIframeWebBrowser);
                        }), null);
                }).Start();
            }
        }

        /// <summary>
        /// Reads the token JSON that the hosted frame page writes into the value of the element
        /// with id "mytokens". It throws if the document is not loaded or the element is missing.
        /// An empty value clears the previous token, so validation fails until a new card is entered.
        /// </summary>
        public void GetTockenData()
        {
            // Create an HtmlDocument object from HTML Agility Pack
            SpiceLogic.HtmlEditorControl.FrameworkExtensions.HtmlAgilityPack.HtmlDocument htmlDoc = new SpiceLogic.HtmlEditorControl.FrameworkExtensions.HtmlAgilityPack.HtmlDocument();

            // WebBrowser.Document is typed as object, so dynamic is used to reach the live
            // document's markup, which is then reparsed to find the token element.
            htmlDoc.LoadHtml((string)((dynamic)CCIframeWebBrowser.Document).documentElement.InnerHtml);
            var m = htmlDoc.GetElementbyId("mytokens").Attributes["value"].Value;
            if (m != "")
            {
                lCCAuthToken = Newtonsoft.Json.JsonConvert.DeserializeObject<CCAuthToken>(m);
            }
            else
            {
                lCCAuthToken = null;
            }

        }

        /// <summary>
        /// Voids one recorded card payment. The command parameter must be a PaymentByCardConnect,
        /// because its order id, payment type and payment id fill the void request. BeforeAdd is
        /// raised with no total, and the result arrives in DeleteCardConnectPaymentEvent.
        /// </summary>
        private void OnDeleteCard(object obj)
        {
            if (PaymentReady == true)
            {
                BeginPayment();
                if (BeforeAdd != null)
                {
                    BeforeAdd(null, null);
                }

                MessageFromCardConnectEventRaised("Removing transaction ...", null);
                PaymentByCardConnect data = obj as PaymentByCardConnect;

                var paymentRequest = new Data.DataModels.PaymentMethodVoidRequest
                {
                    clubid = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    OrderID = data.OrderId,
                    PaymentType = data.PaymentType,
                    paymentmethodid = ((decimal)data.PaymentId)
                };
                var lOrderDataAccess = new DataAccessHelper.OrderDataAccess();
                lOrderDataAccess.VoidPayment(paymentRequest, DeleteCardConnectPaymentEvent);
            }
        }

        /// <summary>
        /// A successful reply removes the row whose PaymentId equals the returned record id and
        /// refreshes the POS with tip data; if no row matches, only EndPayment runs. A failed or
        /// null reply raises CancelAdd and shows the server message, or a message box when there is
        /// none. EndPayment runs on every path.
        /// </summary>
        private void DeleteCardConnectPaymentEvent(Data.DataModels.OrderPaymentResponseBody paymentResponse)
        {
            if (paymentResponse?.Status == 1 && paymentResponse.Record != null)
            {
                PaymentByCardConnect cardConnectPayment = CardConnectResponseCollection.FirstOrDefault(x => x.PaymentId == paymentResponse.Record.Id);
                if (cardConnectPayment != null)
                {
                    Application.Current.Dispatcher.Invoke(delegate
                    {
                        CardConnectResponseCollection.Remove(cardConnectPayment);
                        UpdatePaymentDetailsOnPOSWithTip(paymentResponse);
                    });

                    // Example: rows of 20 and 15, with the 15 row voided, leave TotalAmount at 20,
                    // which AfterAdd passes on.
                    TotalAmount = CardConnectResponseCollection.Sum(x => x.Amount);
                    Amount = 0.00m;

                    if (AfterAdd != null)
                    {
                        AfterAdd(TotalAmount, null);
                    }
                    MessageFromCardConnectEventRaised("Transaction successfully voided", null);

                }
            }
            else
            {
                if (CancelAdd != null)
                {
                    CancelAdd(null, null);
                }
                if (string.IsNullOrEmpty(paymentResponse?.Message))
                {
                    MessageBox.Show("An internal error has occurred");
                }
                else
                {
                    MessageFromCardConnectEventRaised(paymentResponse.Message, null);
                }
            }

            EndPayment();
        }

        /// <summary>
        /// Terminal path after the pre-record step: sends the amount including the fee to the
        /// terminal. A failed reply or one without a record ends the payment without charging.
        /// </summary>
        private void StartCardConnectPaymentEventRaisedIPP350(Data.DataModels.OrderPaymentResponseBody paymentResponse)
        {
            if (paymentResponse != null && paymentResponse.Status == 1 && paymentResponse.Record != null)
            {
                if (BeforeAdd != null)
                {
                    BeforeAdd(TotalAmount, null);
                }
                UpdatePaymentDetailsOnPOS(paymentResponse);
                // Record and Status are checked above, as in the other flows.
                CreditCardChargeWithoutConvenience = paymentResponse.Record.Amount;
                // Example: Record.Amount 50.00 and CreditCardConvenienceFee 1.50 give 51.50, which
                // decimal.ToString() formats with the current culture for the request; 50.00 is
                // kept for AmountPaid.
                CreditCardChargeWithConvenience = CreditCardChargeWithoutConvenience + paymentResponse.Record.CreditCardConvenienceFee;
                // Unlike the other paths, this request sets no account, expiry or track data; only
                // the amount, order id and transaction key go out.
                AuthRequest lAuthRequest = new AuthRequest
                {
                    amount = CreditCardChargeWithConvenience.ToString(),
                    orderid = paymentResponse.Record.OrderId.ToString(),
                    TransactionKey = paymentResponse?.Record?.TransactionKey
                };
                CardConnectDataAccess lCardConnectDataAccess = new CardConnectDataAccess();
                // The swipe completion and error handlers are reused here, so the result is
                // recorded as card present (CP).
                lCardConnectDataAccess.AuthBolt(lAuthRequest, CardConnectSwipePaymentCompleteEvent, CardConnectSwipePaymentErrorEvent);
            }
            else
            {
                MessageFromCardConnectEventRaised(paymentResponse?.Message, null);
                EndPayment();
            }

        }

        /// <summary>
        /// The one setter for the status line; a null response clears it, which collapses
        /// ShowResponse.
        /// </summary>
        private void MessageFromCardConnectEventRaised(Object response, EventArgs args)
        {
            this.ResponseMessage = response?.ToString();
        }

        /// <summary>
        /// Handles an AuthResponse. On Success it reports the without-fee charge, fills a missing
        /// customer first name from the cardholder name, and adds a row built from Amount.
        /// Otherwise it reports Amount with the status defaulted to "failed". A null argument or
        /// any other type skips to the shared cleanup that follows the type check.
        /// </summary>
        private void CardConnectResponseEventRaised(Object response, EventArgs args)
        {
            bool showMessage = true;
            if (response != null)
            {
                AuthResponse voidResponse = response as AuthResponse;
                if (voidResponse != null)
                {
                    if (voidResponse.PaymentStatus == CommonConstants.PaymentMethodStatus.Success)
                    {
                        var paymentRequestBody = SetPaymentMethodsAfterComplete(voidResponse, CreditCardChargeWithoutConvenience, voidResponse.PaymentStatus, PaymentMethodEnum.CardConnectPayment, null, CardConnectAccount);
                        UpdatePaymentAfterComplete(paymentRequestBody, PaymentCompleteEventRaised);
                        if (POSOrder != null && POSOrder.Customer != null)
                        {
                            if (string.IsNullOrEmpty(POSOrder.Customer.FirstName))
                            {
                                UpdateCustomerName(POSOrder.Customer, voidResponse.CardholderName);
                            }
                        }
                        if (this.PendingPayment == null)
                        {
                            PendingPayment = new PaymentByCardConnect();
                        }
                        PendingPayment.OrderId = POSOrder.ID;
                        PendingPayment.Amount = this.Amount;
                        PendingPayment.Name = voidResponse.CardholderName;
                        PendingPayment.CardType = voidResponse.CardType;
                        PendingPayment.CardConnectApprovalCode = voidResponse.CardConnectApprovalCode;
                        PendingPayment.CardConnectJsonResponse = voidResponse.CardConnectJsonResponse;
                        PendingPayment.CardConnectSTIN = voidResponse.CardConnectSTIN;
                        PendingPayment.PaymentType = voidResponse.PaymentType;
                        PendingPayment.Signature = voidResponse.SignaturePoints?.ToString();
                        // showMessage also marks success: clearing it is what stops CancelAdd from
                        // firing below.
                        showMessage = false;
                        Application.Current.Dispatcher.Invoke(delegate
                        {
                            CardConnectResponseCollection.Add(PendingPayment);
                        });
                        // Cleared after the add so the next payment builds a new row instead of
                        // changing the one now in the collection.
                        PendingPayment = null;
                        TotalAmount = CardConnectResponseCollection.Sum(x => x.Amount);
                        Amount = 0.00m;
                        if (AfterAdd != null)
                        {
                            AfterAdd(TotalAmount, null);

                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(voidResponse?.PaymentStatus))
                        {
                            voidResponse.PaymentStatus = "failed";
                        }
                        var paymentRequestBody = SetPaymentMethodsAfterComplete(voidResponse, Amount.Value, voidResponse.PaymentStatus, PaymentMethodEnum.CardConnectPayment, null, CardConnectAccount);
                        UpdatePaymentAfterComplete(paymentRequestBody, PaymentCompleteEventRaised);
                    }
                }
            }

            // This cleanup runs on every outcome: the static delegates are cleared, CancelAdd
            // fires unless a row was added, and EndPayment runs last.
            CardConnectDataAccess.ClearAllDelegatesOfCardConnectResponseEvent();
            if (showMessage)
            {
                if (CancelAdd != null)
                {
                    CancelAdd(null, null);
                }
            }
            EndPayment();
        }

        /// <summary>
        /// Pre-record callback of the manual path. On success it creates PendingPayment with the
        /// server payment id and the current Amount, stores both charge values, and sends Auth with
        /// the frame token and expiry. On a failed reply only EndPayment runs: no message is set
        /// and CancelAdd is not raised.
        /// </summary>
        private void CardConnectManualPaymentEvent(Data.DataModels.OrderPaymentResponseBody paymentResponse)
        {
            if (paymentResponse != null && paymentResponse.Status == 1 && paymentResponse.Record != null)
            {
                if (BeforeAdd != null)
                {
                    BeforeAdd(TotalAmount, null);
                }

                UpdatePaymentDetailsOnPOS(paymentResponse);
                PendingPayment = new PaymentByCardConnect
                {
                    PaymentId = paymentResponse.Record.Id,
                    OrderId = POSOrder.ID,
                    Amount = this.Amount
                };
                CreditCardChargeWithoutConvenience = paymentResponse.Record.Amount;
                CreditCardChargeWithConvenience = CreditCardChargeWithoutConvenience + paymentResponse.Record.CreditCardConvenienceFee;

                // The form name is trimmed, and a null name becomes an empty string.
                string lName = (PaymentByCard.FullName ?? "").Trim();
                AuthRequest lAuthRequest = new AuthRequest
                {
                    account = this.lCCAuthToken.token,
                    expiry = lCCAuthToken.expiry,
                    orderid = this.POSOrder.ID.ToString(),
                    amount = CreditCardChargeWithConvenience.ToString(),
                    name = lName,
                    capture = "y",
                    CCecomind = CardConnectEcomind.E,
                    CCcof = CardConnectcof.C,
                    CCcofscheduled = CardConnectcofscheduled.N,
                    TransactionKey = paymentResponse?.Record?.TransactionKey
                };

                CardConnectDataAccess lCardConnectDataAccess = new CardConnectDataAccess();
                lCardConnectDataAccess.Auth(lAuthRequest, CardConnectManualPaymentCompleteEvent, CardConnectManualPaymentErrorEvent);
            }
            else
            {
                EndPayment();
            }
        }

        /// <summary>
        /// Pre-record callback of the auth-manual path, async so it can await the first request.
        /// That request carries only capture "false"; a successful reply supplies the token and
        /// expiry that a second Auth request charges, with capture "y" and the fee-inclusive
        /// amount. The card steps run only when the selected course lists at least one CardConnect
        /// account.
        /// </summary>
        private async void CardConnectAuthManualPaymentEvent(Data.DataModels.OrderPaymentResponseBody paymentResponse)
        {
            if (paymentResponse != null && paymentResponse.Status == 1 && paymentResponse.Record != null)
            {
                if (BeforeAdd != null)
                {
                    BeforeAdd(TotalAmount, null);
                }


                UpdatePaymentDetailsOnPOS(paymentResponse);
                PendingPayment = new PaymentByCardConnect
                {
                    PaymentId = paymentResponse.Record.Id,
                    OrderId = POSOrder.ID,
                    Amount = this.Amount
                };
                CreditCardChargeWithoutConvenience = paymentResponse.Record.Amount;
                CreditCardChargeWithConvenience = CreditCardChargeWithoutConvenience + paymentResponse.Record.CreditCardConvenienceFee;

                string name = (PaymentByCard.FullName ?? "").Trim();

                if (ApplicationData.Instance.SelectedCourse.CardConnectAccounts.Count > 0)
                {
                    CardConnectPaymentHandler lCardConnect = new CardConnectPaymentHandler();

                    CardConnectDataAccess lCardConnectDataAccess = new CardConnectDataAccess();
                    var values = new AuthRequest();
                    values.capture = "false";

                    var response = await lCardConnectDataAccess.AuthBoltauthManualAsync(values);

                    // count works as a failure flag: it stays 0 only when the second request was
                    // sent. Any other outcome takes the cancel branch below and shows errorString.
                    int count = 0;
                    // Default message for a null reply; a non-empty errorMessage from an
                    // unsuccessful reply replaces it.
                    string errorString = "Unknown error occurred: Empty response received";

                    if (response != null)
                    {
                        if (response.IsSuccess)
                        {
                            AuthRequest lAuthRequest = new AuthRequest()
                            {
                                account = response?.paymentResponse?.token,
                                expiry = response?.paymentResponse?.expiry,
                                orderid = this.POSOrder.ID.ToString(),
                                amount = CreditCardChargeWithConvenience.ToString(),
                                name = name,
                                capture = "y",
                                CCecomind = CardConnectEcomind.E,
                                CCcof = CardConnectcof.C,
                                CCcofscheduled = CardConnectcofscheduled.N,
                                TransactionKey = paymentResponse?.Record?.TransactionKey

                        };

                            CardConnectDataAccess lCardConnectDataAccess1 = new CardConnectDataAccess();
                            lCardConnectDataAccess1.Auth(lAuthRequest, CardConnectManualPaymentCompleteEvent, CardConnectManualPaymentErrorEvent);

                        }
                        else
                        {
                            var errorMessage = response?.errorResponse?.errorMessage;
                            if (errorMessage != null && errorMessage != "")
                            {
                                errorString = response?.errorResponse?.errorMessage;
                            }
                            ++count;
                        }
                    }
                    else
                    {
                        ++count;
                    }

                    if (count != 0)
                    {
                        if (CancelAdd != null)
                        {
                            CancelAdd(null, null);
                        }
                        EndPayment();
                        MessageFromCardConnectEventRaised(errorString.ToString(), null);
                    }

                }
            }
            else
            {
                EndPayment();
            }
        }

        /// <summary>
        /// Completion handler for the card-not-present requests. Approval means respstat is "A";
        /// any other value is reported as "failed". The outcome is reported for both results before
        /// the collection changes, and the finally block ends the payment on every path, exceptions
        /// included.
        /// </summary>
        private void CardConnectManualPaymentCompleteEvent(POSApp.Models.CCAuthResponse paymentResponse)
        {
            try
            {
                if (paymentResponse != null)
                {
                    decimal amountPaid = CreditCardChargeWithoutConvenience;
                    // respstat is dereferenced directly, so a reply without it throws and is
                    // handled by the catch below.
                    string paymentStatus = paymentResponse != null && paymentResponse.respstat.Equals("A") ? "success" : "failed";
                    string CardholderName = "";
                    POSApp.Models.AuthResponse response;
                    // The cardholder name comes from the receipt JSON text when present, otherwise
                    // from the parsed receiptData; the two branches differ only in that source.
                    if (paymentResponse?.receipt != null)
                    {
                        dynamic m = JObject.Parse(paymentResponse?.receipt);
                        CardholderName = m.nameOnCard;
                        response = new POSApp.Models.AuthResponse
                        {
                            CardConnectSTIN = "CardConnectToken:" + paymentResponse?.token,
                            CardConnectJsonResponse = JsonConvert.SerializeObject(paymentResponse),
                            CardConnectApprovalCode = paymentResponse?.authcode,
                            CardConnectRetref = paymentResponse?.retref,
                            CardType = CardConnectPaymentHandler.GetCardBrand(paymentResponse?.binInfo?.product),
                            CardholderName = CardholderName,
                            PaymentStatus = paymentStatus,
                            AmountPaid = amountPaid,
                            CardPresentType = CardConnectCardPresentTypes.CNP
                        };

                    }
                    else
                    {
                        CardholderName = paymentResponse?.receiptData?.nameOnCard;

                        response = new POSApp.Models.AuthResponse
                        {
                            CardConnectSTIN = "CardConnectToken:" + paymentResponse?.token,
                            CardConnectJsonResponse = JsonConvert.SerializeObject(paymentResponse),
                            CardConnectApprovalCode = paymentResponse?.authcode,
                            CardConnectRetref = paymentResponse?.retref,
                            CardType = CardConnectPaymentHandler.GetCardBrand(paymentResponse?.binInfo?.product),
                            CardholderName = CardholderName,
                            PaymentStatus = paymentStatus,
                            AmountPaid = amountPaid,
                            CardPresentType = CardConnectCardPresentTypes.CNP
                        };
                    }


                    // AmountPaid is the without-fee charge. Example: a 51.50 charge built from
                    // 50.00 plus 1.50 is reported as 50.00.
                    var paymentRequestBody = SetPaymentMethodsAfterComplete(response, amountPaid, paymentStatus, PaymentMethodEnum.CardConnectPayment, null, CardConnectAccount);

                    UpdatePaymentAfterComplete(paymentRequestBody, PaymentCompleteEventRaised);


                    if (paymentResponse != null && paymentResponse.respstat.Equals("A"))
                    {
                        Application.Current.Dispatcher.Invoke(delegate
                        {
                            // When the pre-record callback created PendingPayment, the row keeps
                            // its server payment id and takes its name from the form. When
                            // PendingPayment is null, the id comes from the reported request body
                            // and the form name is first replaced by the cardholder name.
                            if (this.PendingPayment == null)
                            {
                                PendingPayment = new PaymentByCardConnect();
                                paymentByCard.FullName = CardholderName;
                                PendingPayment.PaymentId = paymentRequestBody.PaymentMethodID;
                            }
                            PendingPayment.OrderId = POSOrder.ID;
                            // The row amount comes from the reported request body, not from the
                            // Amount stored at pre-record time.
                            PendingPayment.Amount = paymentRequestBody.Amount;
                            PendingPayment.Name = paymentByCard.FullName;
                            PendingPayment.CardType = paymentRequestBody.CardType;
                            PendingPayment.CardConnectApprovalCode = paymentRequestBody.CardConnectApprovalCode;
                            PendingPayment.CardConnectJsonResponse = paymentRequestBody.CardConnectJsonResponse;
                            PendingPayment.CardConnectSTIN = paymentRequestBody.CardConnectSTIN;
                            PendingPayment.CardConnectReferenceNumber = paymentRequestBody.CardConnectRetref;
                            PendingPayment.PaymentType = paymentRequestBody.PaymentType.ToString();
                            CardConnectResponseCollection.Add(PendingPayment);
                        });
                        TotalAmount = CardConnectResponseCollection.Sum(x => x.Amount);
                        Amount = 0.00m;

                        if (AfterAdd != null)
                        {
                            AfterAdd(TotalAmount, null);

                        }
                        // After approval the card form is replaced and the frame is reloaded, so
                        // the next manual entry needs a new card and token.
                        PaymentByCard = new CardInfoViewModel();
                        PendingPayment = null;
                        LoadIframe();
                        MessageFromCardConnectEventRaised("Transaction successful", null);
                    }
                    else
                    {
                        if (CancelAdd != null)
                        {
                            CancelAdd(null, null);
                        }
                        // On a decline, the processor's resptext becomes the status message.
                        MessageFromCardConnectEventRaised(paymentResponse?.resptext, null);
                    }

                }
                else
                {
                    if (CancelAdd != null)
                    {
                        CancelAdd(null, null);
                    }
                    MessageFromCardConnectEventRaised("Unknown error occurred", null);
                }
            }
            catch (Exception ex)
            {
                if (CancelAdd != null)
                {
                    CancelAdd(null, null);
                }
                // A single space is a non-empty message, so the status area stays visible while
                // the message box shows the exception text.
                MessageFromCardConnectEventRaised(" ", null);
                MessageBox.Show(ex.Message, "Error in Transaction");

            }
            finally
            {
                EndPayment();
            }


        }

        /// <summary>
        /// Works like CardConnectManualPaymentCompleteEvent but marks the result card present (CP).
        /// It completes both the terminal and the track-data paths. The terminal path's pre-record
        /// callback does not set PendingPayment, so there a row is normally created here with the
        /// id from the request body.
        /// </summary>
        private void CardConnectSwipePaymentCompleteEvent(POSApp.Models.CCAuthResponse paymentResponse)
        {
            try
            {
                if (paymentResponse != null)
                {
                    decimal amountPaid = CreditCardChargeWithoutConvenience;
                    string paymentStatus = paymentResponse != null && paymentResponse.respstat.Equals("A") ? "success" : "failed";
                    string CardholderName = "";
                    POSApp.Models.AuthResponse response;
                    if (paymentResponse?.receipt != null)
                    {
                        dynamic m = JObject.Parse(paymentResponse?.receipt);
                        CardholderName = m.nameOnCard;
                        response = new POSApp.Models.AuthResponse
                        {
                            CardConnectSTIN = "CardConnectToken:" + paymentResponse?.token,
                            CardConnectJsonResponse = JsonConvert.SerializeObject(paymentResponse),
                            CardConnectApprovalCode = paymentResponse?.authcode,
                            CardConnectRetref=paymentResponse?.retref,
                            CardType = CardConnectPaymentHandler.GetCardBrand(paymentResponse?.binInfo?.product),
                            CardholderName = CardholderName,
                            PaymentStatus = paymentStatus,
                            AmountPaid = amountPaid,
                            CardPresentType = CardConnectCardPresentTypes.CP
                        };

                    }
                    else
                    {
                        CardholderName = paymentResponse?.receiptData?.nameOnCard;

                        response = new POSApp.Models.AuthResponse
                        {
                            CardConnectSTIN = "CardConnectToken:" + paymentResponse?.token,
                            CardConnectJsonResponse = JsonConvert.SerializeObject(paymentResponse),
                            CardConnectApprovalCode = paymentResponse?.authcode,
                            CardConnectRetref = paymentResponse?.retref,
                            CardType = CardConnectPaymentHandler.GetCardBrand(paymentResponse?.binInfo?.product),
                            CardholderName = CardholderName,
                            PaymentStatus = paymentStatus,
                            AmountPaid = amountPaid,
                            CardPresentType = CardConnectCardPresentTypes.CP
                        };
                    }


                    var paymentRequestBody = SetPaymentMethodsAfterComplete(response, amountPaid, paymentStatus, PaymentMethodEnum.CardConnectPayment, null, CardConnectAccount);

                    UpdatePaymentAfterComplete(paymentRequestBody, PaymentCompleteEventRaised);


                    if (paymentResponse != null && paymentResponse.respstat.Equals("A"))
                    {
                        Application.Current.Dispatcher.Invoke(delegate
                        {
                            if (this.PendingPayment == null)
                            {
                                PendingPayment = new PaymentByCardConnect();
                                paymentByCard.FullName = CardholderName;
                                PendingPayment.PaymentId = paymentRequestBody.PaymentMethodID;
                            }
                            PendingPayment.OrderId = POSOrder.ID;
                            PendingPayment.Amount = paymentRequestBody.Amount;
                            PendingPayment.Name = paymentByCard.FullName;
                            PendingPayment.CardType = paymentRequestBody.CardType;
                            PendingPayment.CardConnectApprovalCode = paymentRequestBody.CardConnectApprovalCode;
                            PendingPayment.CardConnectJsonResponse = paymentRequestBody.CardConnectJsonResponse;
                            PendingPayment.CardConnectSTIN = paymentRequestBody.CardConnectSTIN;
                            PendingPayment.CardConnectReferenceNumber = paymentRequestBody.CardConnectRetref;
                            PendingPayment.PaymentType = paymentRequestBody.PaymentType.ToString();

                            CardConnectResponseCollection.Add(PendingPayment);
                        });
                        TotalAmount = CardConnectResponseCollection.Sum(x => x.Amount);
                        Amount = 0.00m;

                        if (AfterAdd != null)
                        {
                            AfterAdd(TotalAmount, null);

                        }
                        PaymentByCard = new CardInfoViewModel();
                        PendingPayment = null;
                        LoadIframe();
                        MessageFromCardConnectEventRaised("Transaction successful", null);
                    }
                    else
                    {
                        if (CancelAdd != null)
                        {
                            CancelAdd(null, null);
                        }
                        MessageFromCardConnectEventRaised(paymentResponse?.resptext, null);
                    }

                }
                else
                {
                    if (CancelAdd != null)
                    {
                        CancelAdd(null, null);
                    }
                    MessageFromCardConnectEventRaised("Unknown error occurred", null);
                }
            }
            catch (Exception ex)
            {
                if (CancelAdd != null)
                {
                    CancelAdd(null, null);
                }
                MessageFromCardConnectEventRaised(" ", null);
                MessageBox.Show(ex.Message, "Error in Transaction");

            }
            finally
            {
                EndPayment();
            }


        }

        /// <summary>
        /// Joins the non-empty error messages into the status message, falling back to a generic
        /// text when none has text. errors is enumerated directly, so it must not be null. The
        /// handler then drops PendingPayment, raises CancelAdd, logs and ends the payment.
        /// </summary>
        private void CardConnectManualPaymentErrorEvent(Models.AuthErrorResponse paymentResponse)
        {
            string outMsg = "Internal Server Error Occurred";

            // Example: messages "A", "" and "B" give "A" and "B" on separate lines, and the empty
            // one is skipped.
            StringBuilder lSb = new StringBuilder();
            foreach (var item in paymentResponse.errors)
            {
                if (!string.IsNullOrEmpty(item.message))
                {
                    lSb.AppendLine(item.message);
                }
            }
            if (lSb.Length > 0)
            {
                outMsg = lSb.ToString();
            }
            PendingPayment = null;
            if (CancelAdd != null)
            {
                CancelAdd(null, null);
            }
            ApplicationLogger.Error("CardConnectViewModel - CardConnectManualPaymentErrorEvent");
            ApplicationLogger.Error("outMsg");
            MessageFromCardConnectEventRaised(outMsg, null);
            EndPayment();
        }
        /// <summary>
        /// Same steps as CardConnectManualPaymentErrorEvent, used for the terminal and track-data
        /// requests.
        /// </summary>
        private void CardConnectSwipePaymentErrorEvent(Models.AuthErrorResponse paymentResponse)
        {
            string outMsg = "Internal Server Error Occurred";

            StringBuilder lSb = new StringBuilder();
            foreach (var item in paymentResponse.errors)
            {
                if (!string.IsNullOrEmpty(item.message))
                {
                    lSb.AppendLine(item.message);
                }
            }
            if (lSb.Length > 0)
            {
                outMsg = lSb.ToString();
            }
            PendingPayment = null;
            if (CancelAdd != null)
            {
                CancelAdd(null, null);
            }
            ApplicationLogger.Error("CardConnectViewModel - CardConnectManualPaymentErrorEvent");
            ApplicationLogger.Error("outMsg");
            MessageFromCardConnectEventRaised(outMsg, null);
            EndPayment();
        }



        #endregion

        #region AugustaSwipe

        /// <summary>
        /// Runs once per timer start because it stops the timer first. Track data is accepted only
        /// when longer than 50 characters. Accepted data is checked against the pending limit,
        /// copied to strTrackData and the payment recorded, continuing in
        /// CardConnectAugustaPaymentEvent. The worker thread only queues this work on the UI
        /// dispatcher, where the controls are touched.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            dispatcherTimer.Stop();
            MessageFromCardConnectEventRaised("Track data has been received!", null);
            new System.Threading.Thread(() =>
            {
                System.Threading.Thread.CurrentThread.IsBackground = false;
                Application.Current.Dispatcher.BeginInvoke(
                    DispatcherPriority.Background,
                    new System.Threading.SendOrPostCallback(delegate
                    {
                        // Buttons are re-enabled before the checks, so Submit and the amount box
                        // become usable again whatever the outcome.
                        EnableButton(true);
                        // Example: 40 characters are rejected with the invalid-track message and
                        // the box is cleared, while 120 characters go on. Any text passing the
                        // length test is also non-empty.
                        if (txtTrackData.Text != "" && txtTrackData.Text?.Length > 50)
                        {
                            // An amount over the limit returns before BeginPayment, so no payment
                            // is begun.
                            if (Amount > TotalPendingAmount)
                            {
                                HandleResponseMessage("Amount cannot be greater than pending amount.", null);
                                txtTrackData.Text = "";
                                return;
                            }
                            strTrackData = txtTrackData.Text;
                            BeginPayment();
                            POSOrder = ApplicationData.Instance.GetPosOrderFromIndex();
                            MessageFromCardConnectEventRaised("Authorizing Transaction...", null);

                            var paymentRequestBody = SetPaymentMethodsBeforeComplete(PaymentMethodEnum.CardConnectPayment, this.Amount.GetValueOrDefault());

                            if (!Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFee) && IsCreditPayment || !Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFeeOnDebitCard) && IsDebitPayment)
                            {
                                paymentRequestBody.isSelectedCardConnectDebitCreditWithoutConvenienceFees = true;
                            }
                            if (CardConnectAccount != null)
                            {
                                // The box is cleared only when the account is set and the payment
                                // is about to be recorded; the data itself stays in strTrackData.
                                txtTrackData.Text = "";
                                InitiatePaymentBeforeComplete(paymentRequestBody, CardConnectAugustaPaymentEvent);
                            }
                        }
                        else
                        {
                            MessageFromCardConnectEventRaised("Invalid track data, please insert / swipe again.", null);
                            txtTrackData.Text = "";
                        }
                    }), null);
            }).Start();
        }

        /// <summary>
        /// Submit and the amount box follow Enabled while Cancel gets the opposite, so while
        /// waiting for a swipe (false) only Cancel is usable. Each control is skipped when null.
        /// </summary>
        public void EnableButton(bool Enabled)
        {
            if (SubmitAugusta != null)
                SubmitAugusta.IsEnabled = Enabled;         

            if (AugustTextboxamount != null)
                AugustTextboxamount.IsEnabled = Enabled;

            if (SubmitAugustaCancel != null)
                SubmitAugustaCancel.IsEnabled = !Enabled;
        }
        /// <summary>
        /// Pre-record callback of the track-data path. The cardholder name is parsed from the saved
        /// track data and written to the form as full, first and last name. The request carries the
        /// raw track data in place of a token and goes through Auth with the swipe handlers, so it
        /// is recorded as card present.
        /// </summary>
        private void CardConnectAugustaPaymentEvent(Data.DataModels.OrderPaymentResponseBody paymentResponse)
        {
            if (paymentResponse != null && paymentResponse.Status == 1 && paymentResponse.Record != null)
            {
                if (BeforeAdd != null)
                {
                    BeforeAdd(TotalAmount, null);
                }
                UpdatePaymentDetailsOnPOS(paymentResponse);
                PendingPayment = new PaymentByCardConnect
                {
                    PaymentId = paymentResponse.Record.Id,
                    OrderId = POSOrder.ID,
                    Amount = this.Amount
                };
                CreditCardChargeWithoutConvenience = paymentResponse.Record.Amount;
                CreditCardChargeWithConvenience = CreditCardChargeWithoutConvenience + paymentResponse.Record.CreditCardConvenienceFee;


                string lName = (PaymentByCard.FullName ?? "").Trim();
                CardConnectPaymentHandler lCardConnect = new CardConnectPaymentHandler();
                var lTrack = lCardConnect.GetCardHolderNameFromTrack(strTrackData);
                paymentByCard.FirstName = lTrack;
                paymentByCard.FullName = lTrack;
                paymentByCard.FirstName = CardConnectPaymentHandler.GetCardHolderFirstName(lTrack);
                paymentByCard.LastName = CardConnectPaymentHandler.GetCardHolderLastName(lTrack);

                AuthRequest lAuthRequest = new AuthRequest
                {
                    orderid = this.POSOrder.ID.ToString(),
                    amount = CreditCardChargeWithConvenience.ToString(),
                    name = lTrack,
                    capture = "y",
                    TrackData = strTrackData,
                    TransactionKey = paymentResponse?.Record?.TransactionKey
                };

                // The saved track data is cleared once it is copied into the request, so a later
                // callback cannot resend it.
                strTrackData = "";
                CardConnectDataAccess client = new CardConnectDataAccess();
                client.Auth(lAuthRequest, CardConnectSwipePaymentCompleteEvent, CardConnectSwipePaymentErrorEvent);
            }
            else
            {
                MessageFromCardConnectEventRaised(paymentResponse?.Message, null);
                EndPayment();
            }
        }

        /// <summary>
        /// Arms the swipe: disables Submit and the amount box, enables Cancel and the track box,
        /// and focuses the track box. A null or non-positive Amount, such as 0, shows a message and
        /// re-enables the buttons. Otherwise the prompt to insert or swipe is shown.
        /// </summary>
        private void OnAmountPayForAugustaSwipe()
        {
                this.EnableButton(false);
                if (txtTrackData != null)
                {
                    txtTrackData.IsEnabled = true;
                }
                txtTrackData.Focus();
                if ((Amount.HasValue && Amount <= 0) || !Amount.HasValue)
                {
                    MessageFromCardConnectEventRaised("Amount should be greater than 0.", null);
                    this.EnableButton(true);
                    return;
                }
                else
                {
                    MessageFromCardConnectEventRaised("Please Insert / Swipe Card", null);
                }
        }

        /// <summary>
        /// Restores the buttons and disables the track box; it does not stop dispatcherTimer.
        /// </summary>
        private void OnAmountPayForAugustaSwipeCancel()
        {
            MessageFromCardConnectEventRaised(" Insert / Swipe Card request has been cancelled.", null);
            this.EnableButton(true);
            if (txtTrackData != null)
            {
                txtTrackData.IsEnabled = false;
            }
        }

        /// <summary>
        /// Queues the frame load on the UI dispatcher at Background priority, like LoadIframe but
        /// without the club account check or a separate thread. It also marks the calling thread as
        /// foreground.
        /// </summary>
        private void LoadIFrame()
        {
            System.Threading.Thread.CurrentThread.IsBackground = false;
            Application.Current.Dispatcher.BeginInvoke(
            DispatcherPriority.Background,
            new System.Threading.SendOrPostCallback(delegate
            {
                CardConnectPaymentHandler.LoadIFrame(this.CCIframeWebBrowser);
            }), null);

        }
        #endregion
    }
}
