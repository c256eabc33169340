/*
 * Base view model for payment screens. It builds payment request bodies before and after a charge,
 * sends them to the payment endpoints, merges the server's payment and tip records back into the
 * current POSOrder, and submits the finished order to the order endpoint. POSOrder and
 * PaymentDetails are the shared state. UpdatePaymentDetailsOnPOSV1 stores a server payment record
 * in PaymentDetails, and SetPaymentMethodsAfterCompleteV1 reads its payment id and sequence, so
 * the record has to be stored before the after-complete body is built. Server results arrive
 * through callbacks, and UI updates are pushed onto the WPF dispatcher. Failures are reported
 * through MessageText, IsEnabledCancelled or a GenericReturnResult rather than thrown to the
 * caller.
 */
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.ApplicationModules.Logging;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.RequestBody;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.DataModels.Spreedly;
using POSApp.Data.Repository;
using POSApp.DataAccessHelper;
using POSApp.Extensions;
using POSApp.Models;
using POSApp.IxdaVan;
using POSApp.ViewModels.SplitPayment;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace POSApp.ViewModels.Payment
{
    /// <summary>
    /// Derived payment view models inherit the request builders, the order submission methods and
    /// the bindable payment state shared between them.
    /// </summary>
    public class PaymentBaseViewModelV1 : ViewModelBase
    {
        /// <summary>
        /// Static, so one counter is shared by every instance of every derived view model. It
        /// starts at 1, SetPaymentMethodsBeforeCompleteV1 increments it and
        /// ResetPaymentSequenceCount sets it back to 1.
        /// </summary>
        private static int PaymentSequenceCount = 1;
        /// <summary>
        /// Backing field for shouldPrintMarchantReceipt, which raises PropertyChanged itself
        /// instead of going through the GetPropertyValue/SetPropertyValue store.
        /// </summary>
        private bool shouldPrintMarchantReceipt_;
        private bool shouldPrintCustomerReceipt_;
        /// <summary>
        /// Closed by PlaceOrder2 and PlaceOrder3 once the server accepts the order. When it is null
        /// the close step is skipped.
        /// </summary>
        protected Window PaymentWindow;
        /// <summary>
        /// PlaceOrder3 forwards this list to the order view model after a successful submit.
        /// PlaceOrder2 forwards its parameter of the same name instead.
        /// </summary>
        public List<PaymentMethods2> AlreadyAppliedPayments { get; set; }
        /// <summary>
        /// Read by PlaceOrder3 to attach invoice fields for cash charge-now orders. When it stays
        /// null, no invoice fields are added.
        /// </summary>
        public CreateOrderRequestChargeNowDetails CreateOrderRequestChargeNowDetails { get; set; } = null;
        public IEventAggregator EventAggregator { get; set; }
        public CreateOrderResponseBody currentorder
        {
            get { return GetPropertyValue<CreateOrderResponseBody>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Instance reference used by SetPaymentMethodsBeforeCompleteV1 and by the order placement
        /// callbacks; other members use ApplicationData.Instance directly. It must be assigned
        /// before those members run, or they throw on null.
        /// </summary>
        public ApplicationData applicationData { get; set; }
        public decimal PendingAmount
        {
            get { return GetPropertyValue<decimal>(); }
            set { SetPropertyValue(value); }
        }

        public decimal PendingTotalAmountWithConvenience
        {
            get { return GetPropertyValue<decimal>(); }
            set { SetPropertyValue(value); }
        }

        public bool shouldPrintReceipt
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public bool shouldPrintMarchantReceipt
        {
            get { return shouldPrintMarchantReceipt_; }
            set { shouldPrintMarchantReceipt_ = value; RaisePropertyChanged(nameof(shouldPrintMarchantReceipt)); }
        }

        public bool shouldPrintCustomerReceipt
        {
            get { return shouldPrintCustomerReceipt_; }
            set { shouldPrintCustomerReceipt_ = value; RaisePropertyChanged(nameof(shouldPrintCustomerReceipt)); }
        }

        /// <summary>
        /// Every failure path in PlaceOrder2, PlaceOrder3 and their callbacks sets this to true.
        /// </summary>
        public bool IsEnabledCancelled
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// The order that payments apply to. The payment builders read it, the tip branch of
        /// SetPaymentMethodsAfterCompleteV1 changes its totals, and UpdatePaymentDetailsOnPOSV1
        /// merges server records into its lists.
        /// </summary>
        public POSOrder POSOrder
        {
            get { return GetPropertyValue<POSOrder>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Status text for the view. MessageFromPaymentsEventRaised writes it, including the error
        /// text from failed order submissions.
        /// </summary>
        public string MessageText
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        public PaymentsViewModel PaymentModel { get; set; }

        /// <summary>
        /// Splits a cardholder name into FirstName and LastName on the given customer, choosing by
        /// word count. Only trailing whitespace is removed before splitting. It returns true
        /// whenever no exception occurs, including word counts with no matching case, which leave
        /// the customer unchanged. A null customer or a null name returns false.
        /// </summary>
        protected bool UpdateCustomerName(Customer customer, string cardholderName)
        {
            var output = false;

            try
            {
                // The throw happens inside the try, so the empty catch below turns it into a false
                // return instead of propagating.
                if (customer == null)
                {
                    throw new ArgumentNullException("Customer must not be null");
                }
                var customerNames = cardholderName.TrimEnd().Split(' ');

                switch (customerNames.Length)
                {
                    // A single word is stored as the whole input string rather than the split
                    // element.
                    case (1):
                        customer.FirstName = cardholderName;
                        break;
                    case (2):
                        customer.FirstName = customerNames[0];
                        customer.LastName = customerNames[1];
                        break;
                    // Three to five words: the third word decides the last name. For "JOHN A
                    // SMITH" the third word "SMITH" is not a suffix, giving last name SMITH. For
                    // "JOHN SMITH JR" the third word is the suffix "jr", so the second word SMITH
                    // is used instead.
                    case (3):
                    case (4):
                    case (5):
                        customer.FirstName = customerNames[0];
                        if (customerNames[2].ToLower().In("sr", "jr", "iii", "iv", "v"))
                        {
                            customer.LastName = customerNames[1];
                        }
                        else
                        {
                            customer.LastName = customerNames[2];
                        }
                        break;
                    case (14):
                        customer.FirstName = customerNames[0];
                        customer.LastName = customerNames[1];
                        break;
                }
                // Reached for any word count, so true only means no exception occurred, not that a
                // name was assigned.
                output = true;
            }
            catch (Exception)
            {
            }
            return output;
        }

        /// <summary>
        /// Same name split as UpdateCustomerName, adjusted for names read from a card. A trailing
        /// '/' is dropped, both ends are trimmed, and every count of three or more words uses the
        /// suffix rule. On failure it logs the name and returns false.
        /// </summary>
        protected bool UpdateCustomerNameV1(Customer customer, string cardholderName)
        {
            var output = false;

            try
            {
                if (customer == null)
                {
                    throw new ArgumentNullException("Customer must not be null");
                }

                // LastIndexOf returns -1 when there is no '/', so the check below only matches
                // when '/' is the final character. An empty name gives -1 == -1, and Remove(-1, 1)
                // then throws; the catch turns that into a false return.
                var commaIndex = cardholderName.LastIndexOf('/');
                var cardholderNameLength = cardholderName.Length;

                // Trim the card holder suffix once the card is start to read.
                if (commaIndex == cardholderNameLength - 1)
                {
                    cardholderName = cardholderName.Remove(commaIndex, 1);
                }


                // Trimming after the removal also clears the space left before the slash. For
                // example, "JOHN SMITH /" becomes "JOHN SMITH " and then "JOHN SMITH".
                cardholderName = cardholderName.Trim();
                // The split is on single spaces, so a double space yields an empty entry that
                // counts as a word. "JOHN  SMITH" gives three entries, and the third, "SMITH",
                // becomes the last name.
                var customerNames = cardholderName.Split(' ');

                if (customerNames.Length == 1)
                {
                    customer.FirstName = cardholderName;
                }
                else if (customerNames.Length == 2)
                {
                    customer.FirstName = customerNames[0];
                    customer.LastName = customerNames[1];
                }
                else if (customerNames.Length >= 3)
                {
                    customer.FirstName = customerNames[0];

                    if (customerNames[2].ToLower().In("sr", "jr", "iii", "iv", "v"))
                    {
                        customer.LastName = customerNames[1];
                    }
                    else
                    {
                        customer.LastName = customerNames[2];
                    }
                }

                output = true;
            }
            catch (Exception ex)
            {
                // Logs the name as it stood when the failure happened, which may already be
                // trimmed. A null name fails at LastIndexOf and ends up here.
                ApplicationLogger.Info("Exception - cardholderName : " + cardholderName);
            }

            return output;
        }

        /// <summary>
        /// Sends the completed payment body to the UpdatePayment endpoint through a new
        /// OrderDataAccessV1. The outcome reaches the caller only through Callback.
        /// </summary>
        public void UpdatePaymentAfterComplete(PaymentRequestBody paymentRequestBody, Action<OrderPaymentResponseBody, GenericReturnResult> Callback)
        {
            var paymentAccess = new OrderDataAccessV1();
            paymentAccess.UpdatePayment(RestConfig.UpdatePayment, paymentRequestBody, Callback);
        }


        /// <summary>
        /// Builds the request that reports a processed payment. Common fields come from POSOrder,
        /// ApplicationData.Instance and PaymentDetails. Type-specific fields are taken from
        /// response, cast to the type expected for paymentType. When response is null or of another
        /// type, only the common fields are filled.
        /// </summary>
        public PaymentRequestBody SetPaymentMethodsAfterCompleteV1(object response, decimal AmountPaid, string paymentStatus, PaymentMethodEnum paymentType, FirstPayAccount firstPayAccount, CardConnectAccount cardConnect, CloverConnectAccount CloverConnect = null, CustomerWalletDetails customerWalletDetails = null)
        {
            var paymentMethod = new PaymentRequestBody();
            ApplicationLogger.Info("SetPaymentMethodsAfterCompleteV1 : Order ID - " + POSOrder?.ID);
            ApplicationLogger.Info("SetPaymentMethodsAfterCompleteV1 : paymentType - " + paymentType.ToString());
            ApplicationLogger.Info("SetPaymentMethodsAfterCompleteV1 : AmountPaid - " + AmountPaid.ToString());
            ApplicationLogger.Info("SetPaymentMethodsAfterCompleteV1 : paymentStatus - " + paymentStatus);
            ApplicationLogger.Info("SetPaymentMethodsAfterCompleteV1 : response - " + JsonConvert.SerializeObject(response));
            paymentMethod.PaymentType = (int)paymentType;
            // Unlike the logging line above, this dereferences POSOrder directly, so POSOrder must
            // be set.
            paymentMethod.OrderID = POSOrder.ID;
            paymentMethod.CourseID = ApplicationData.Instance.SelectedCourse.ID;
            paymentMethod.ModifyBy = ApplicationData.Instance.CurrentUser.Id;
            // TerminalId is nullable; the null-forgiving operator only silences the compiler, and
            // the cast throws InvalidOperationException when it has no value.
            paymentMethod.TerminalID = (long)ApplicationData.Instance.TerminalId!;
            paymentMethod.Amount = AmountPaid;
            // Payment id and sequence come from the record stored by UpdatePaymentDetailsOnPOSV1,
            // tying this update to that record. A null PaymentDetails throws here.
            paymentMethod.PaymentMethodID = PaymentDetails.PaymentId;
            paymentMethod.PaymentStatus = paymentStatus;
            paymentMethod.SequenceNumber = PaymentDetails.PaymentSequence;
            // Each case casts the untyped response with as. A mismatched type produces null and
            // leaves the body with only the common fields.
            switch (paymentType)
            {
                case PaymentMethodEnum.MembershipPayment:
                    if (response != null)
                    {
                        var membershipPaymentDetail = response as SplitPaymentByMembershipId;
                        if (membershipPaymentDetail is not null)
                        {
                            paymentMethod.MemberShipID = membershipPaymentDetail.MembershipId;
                        }
                    }

                    break;

                case PaymentMethodEnum.CashPayment:
                    // Cash received is set to the amount paid, so no change amount is derived
                    // here.
                    paymentMethod.CashReceived = AmountPaid;
                    break;

                case PaymentMethodEnum.CreditVoucherPayment:
                    if (response != null)
                    {
                        var creditVoucherPaymentDetail = response as SplitPaymentByVoucher;
                        if (creditVoucherPaymentDetail is not null)
                        {
                            // A null voucher id stays null; any other value is converted with
                            // Convert.ToInt64.
                            paymentMethod.CreditVoucherId = creditVoucherPaymentDetail.CreditVoucherId is null ? null : Convert.ToInt64(creditVoucherPaymentDetail.CreditVoucherId);
                            paymentMethod.VoucherNumber = creditVoucherPaymentDetail.VoucherNumber;
                        }
                    }
                    break;

                case PaymentMethodEnum.CheckPayment:
                    if (response != null)
                    {
                        var checkPaymentDetail = response as SplitPaymentByCheck;
                        if (checkPaymentDetail is not null)
                        {
                            paymentMethod.CheckNumber = checkPaymentDetail.CheckNumber;
                        }
                    }
                    break;

                case PaymentMethodEnum.FirstPayPayment:
                    if (response != null)
                    {
                        var firstPayResponse = response as FirstPayResponseDetails;
                        if (firstPayResponse is not null)
                        {
                            // Missing approval code, JSON and STIN are replaced with "N/A". The
                            // reference number and card type are copied as they are, nulls
                            // included.
                            paymentMethod.FirstPayApprovalCode = firstPayResponse.FirstPayApprovalCode ?? "N/A";
                            paymentMethod.FirstPayJsonResponse = firstPayResponse.FirstPayJsonResponse ?? "N/A";
                            paymentMethod.FirstPaySTIN = firstPayResponse.FirstPaySTIN ?? "N/A";
                            paymentMethod.FirstPayReferenceNumber = firstPayResponse.FirstPayReferenceNumber;
                            paymentMethod.CardType = firstPayResponse.CardType;
                            // Account and wallet ids come from the optional arguments and are null
                            // when those arguments are not passed.
                            paymentMethod.FirstPayAccountId = firstPayAccount?.Id;
                            paymentMethod.WalletId = customerWalletDetails?.Id;
                        }
                    }
                    break;
                case PaymentMethodEnum.SoundPayments:
                    if (response != null)
                    {
                        var soundPaymentResponse = response as PosPaymentResult;
                        if (soundPaymentResponse is not null)
                        {
                            // Both empty and null auth codes become "N/A". For example, "" gives
                            // "N/A", while "123456" is kept.
                            paymentMethod.SoundPaymentsApprovalCode = soundPaymentResponse.AuthCode == "" ? "N/A" : soundPaymentResponse.AuthCode ?? "N/A";
                            // The whole result object is serialized and stored as the response
                            // JSON.
                            paymentMethod.SoundPaymentsJsonResponse = JsonConvert.SerializeObject(soundPaymentResponse) ?? "N/A";
                            paymentMethod.SoundPaymentsSTIN = soundPaymentResponse.HostCode == "" ? "N/A" : soundPaymentResponse.HostCode ?? "N/A";
                            paymentMethod.SoundPaymentsReferenceNumber = soundPaymentResponse.TraceNum;
                            paymentMethod.CardType = soundPaymentResponse.CardType;
                            paymentMethod.TerminalID = (long)ApplicationData.Instance.TerminalId!;
                        }
                    }
                    break;

                case PaymentMethodEnum.CustomPayments:
                    if (response != null)
                    {
                        // Identifier and type id are copied as given, so nulls from the response
                        // reach the request.
                        var customPaymentResponse = response as SplitPaymentByCustomPaymentMethod;
                        if (customPaymentResponse is not null)
                        {
                            if (customPaymentResponse.PaymentIdentifier is not null)
                            {
                                paymentMethod.PaymentIdentifier = customPaymentResponse.PaymentIdentifier;
                            }
                            paymentMethod.PaymentIdentifier = customPaymentResponse.PaymentIdentifier;

                            if (customPaymentResponse.CustomPaymentTypeId is not null)
                            {
                                paymentMethod.CustomPaymentTypeId = customPaymentResponse.CustomPaymentTypeId;
                            }
                            paymentMethod.CustomPaymentTypeId = customPaymentResponse.CustomPaymentTypeId;
                        }
                    }
                    break;

                case PaymentMethodEnum.CardConnectPayment:
                    if (response != null)
                    {
                        var cardConnectResponse = response as AuthResponse;

                        if (cardConnectResponse is not null)
                        {
                            // Same "N/A" defaulting as the other card branches. The token, card
                            // type and card-present type are copied unchanged.
                            paymentMethod.CardConnectApprovalCode = cardConnectResponse.CardConnectApprovalCode ?? "N/A";
                            paymentMethod.CardConnectRetref = cardConnectResponse.CardConnectRetref ?? "N/A";
                            paymentMethod.CardConnectJsonResponse = cardConnectResponse.CardConnectJsonResponse ?? "N/A";
                            paymentMethod.CardConnectSTIN = cardConnectResponse.CardConnectSTIN ?? "N/A";
                            paymentMethod.CardConnectToken = cardConnectResponse.CardConnectToken;
                            paymentMethod.CardType = cardConnectResponse.CardType;
                            // The account id comes from the matching optional account argument and
                            // is null when it is omitted.
                            paymentMethod.CardConnectAccountId = cardConnect?.ID;
                            paymentMethod.CardPresentType = cardConnectResponse.CardPresentType;
                        }
                    }
                    break;

                case PaymentMethodEnum.CloverConnectPayment:
                    if (response != null)
                    {
                        var CloverConnectResponse = response as CloverConnectPaymentResponse;
                        if (CloverConnectResponse is not null)
                        {
                            paymentMethod.CloverConnectApprovalCode = CloverConnectResponse.CloverConnectApprovalCode ?? "N/A";
                            paymentMethod.CloverConnectRetref = CloverConnectResponse.CloverConnectRetref ?? "N/A";
                            paymentMethod.CloverConnectJsonResponse = CloverConnectResponse.CloverConnectJsonResponse ?? "N/A";
                            paymentMethod.CloverConnectSTIN = CloverConnectResponse.CloverConnectSTIN ?? "N/A";
                            paymentMethod.CloverConnectToken = CloverConnectResponse.CloverConnectToken;
                            paymentMethod.CardType = CloverConnectResponse.CardType;
                            paymentMethod.CloverConnectAccountId = CloverConnect?.ID;
                            // The tip reported by the terminal is copied here, and below it is
                            // also added to the order totals.
                            paymentMethod.tipAmount = CloverConnectResponse?.tipAmount;
                            // The admin user is the first course user's AdminUserId, or, when that
                            // is missing, the current user's Id parsed as a number. For example,
                            // with no course users, TryParse(null) fails, and a current user Id of
                            // "42" gives 42. When neither parses, AdminUserId keeps its default.
                            var adminUserIdL = POSOrder?.OrderCourseUsers?.FirstOrDefault()?.AdminUserId;
                            var IsAdminUserIdL = long.TryParse(adminUserIdL.HasValue ? adminUserIdL.ToString() : null, out long OrderAdminUserId);
                            if (IsAdminUserIdL)
                            {
                                paymentMethod.AdminUserId = Convert.ToInt64(adminUserIdL);
                            }
                            else
                            {
                                var LoggedInAdminUserId = long.TryParse(ApplicationData.Instance.CurrentUser.Id, out long _LoggedInAdminUserId);
                                if (LoggedInAdminUserId)
                                {
                                    paymentMethod.AdminUserId = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id);
                                }
                            }
                            paymentMethod.CardPresentType = CloverConnectResponse.CardPresentType;

                            #region "Tip update in pos order"
                            // Each call adds the tip to both OrderTip and GrandTotal, so building
                            // this body twice for the same response counts the tip twice.
                            if (paymentMethod.tipAmount is not null)
                            {
                                this.POSOrder.OrderTip += Convert.ToDecimal(paymentMethod.tipAmount);
                                this.POSOrder.GrandTotal += Convert.ToDecimal(paymentMethod.tipAmount);
                            }
                            #endregion
                        }
                    }
                    break;
            }
            // Logs the finished body so the exact values sent can be traced.
            ApplicationLogger.Info("SetPaymentMethodsAfterComplete : paymentMethod - " + JsonConvert.SerializeObject(paymentMethod));
            return paymentMethod;
        }

        /// <summary>
        /// Builds the pending payment request sent before a charge is attempted. It copies the
        /// user, the terminal and the order's convenience-fee flags, then assigns a sequence
        /// number. That number is the last recorded payment's sequence plus one, or 1 for an order
        /// with no payments.
        /// </summary>
        public PaymentRequestBody SetPaymentMethodsBeforeCompleteV1(PaymentMethodEnum paymentType, decimal amount, CustomerWalletDetails customerWalletDetails = null)
        {
            var paymentMethod = new PaymentRequestBody();
            ApplicationLogger.Info("SetPaymentMethodsBeforeCompleteV1 : paymentType : " + paymentType.ToString());
            ApplicationLogger.Info("SetPaymentMethodsBeforeCompleteV1 : amount : " + amount.ToString());
            // applicationData must be non-null here. ModifyBy is left unset when there is no
            // current user or its Id is empty.
            if (applicationData.CurrentUser != null && !string.IsNullOrEmpty(applicationData.CurrentUser.Id))
            {
                paymentMethod.ModifyBy = applicationData.CurrentUser.Id;
            }
            if (applicationData.TerminalId != null)
            {
                paymentMethod.TerminalID = (long)applicationData.TerminalId;
            }
            if (POSOrder != null)
            {
                // Each flag is copied only when true; otherwise the request keeps its default.
                if (POSOrder.isSelectedManualCardWithoutConvenienceFees)
                {
                    paymentMethod.isSelectedManualCardWithoutConvenienceFees = true;
                }
                if (POSOrder.isSelectedCardConnectDebitCreditWithoutConvenienceFees)
                {
                    paymentMethod.isSelectedCardConnectDebitCreditWithoutConvenienceFees = true;
                }
                if (POSOrder.isSelectedCloverConnectDebitCreditWithoutConvenienceFees)
                {
                    paymentMethod.isSelectedCloverConnectDebitCreditWithoutConvenienceFees = true;
                }
                if (POSOrder.isSelectedFirstPayDebitCreditWithoutConvenienceFees)
                {
                    paymentMethod.isSelectedFirstPayDebitCreditWithoutConvenienceFees = true;
                }
                if (POSOrder.isSelectedSoundPaymentsDebitCreditWithoutConvenienceFees)
                {
                    paymentMethod.isSelectedSoundPaymentsDebitCreditWithoutConvenienceFees = true;
                }

                if (POSOrder.isSelectedPOSLinkPaxsDebitCreditWithoutConvenienceFees)
                {
                    paymentMethod.isSelectedPOSLinkPaxsDebitCreditWithoutConvenienceFees = true;
                }
            }
            // The static counter always increments here. When POSOrder is set, the value is
            // overwritten below, so the counter only decides the sequence for requests built
            // without an order.
            paymentMethod.SequenceNumber = PaymentSequenceCount++;
            paymentMethod.PaymentType = (int)paymentType;
            paymentMethod.CourseID = ApplicationData.Instance.SelectedCourse.ID;
            paymentMethod.Amount = amount;
            paymentMethod.WalletId = customerWalletDetails?.Id;
            // Every body built here starts as pending; the after-complete body later carries the
            // real status.
            paymentMethod.PaymentStatus = CommonConstants.PaymentMethodStatus.Pending;

            if (POSOrder != null)
            {
                paymentMethod.OrderID = POSOrder.ID;
                // The last list entry is used, not the highest sequence. For example, if the last
                // entry has sequence 2, the new payment gets 3. PaymentList must be non-null here.
                var PaymentDetails = POSOrder.PaymentList.LastOrDefault();
                if (PaymentDetails != null)
                {
                    paymentMethod.SequenceNumber = PaymentDetails.PaymentSequence + 1;
                }
                else
                {
                    // With no recorded payments, the shared counter is reset and this payment gets
                    // sequence 1.
                    paymentMethod.SequenceNumber = ResetPaymentSequenceCount();
                }
            }
            return paymentMethod;
        }

        /// <summary>
        /// Sets the shared static counter to 1 and returns 1. This affects every instance, not just
        /// this one.
        /// </summary>
        public int ResetPaymentSequenceCount()
        {
            return PaymentSequenceCount = 1;
        }

        /// <summary>
        /// The most recent server payment record. UpdatePaymentDetailsOnPOSV1 replaces it whenever
        /// a response carries a nonzero record Id.
        /// </summary>
        public PaymentDetails PaymentDetails { get; set; }


        /// <summary>
        /// Posts the pending body to the InitiatePayment endpoint through SavePayment. The created
        /// payment comes back only through Callback.
        /// </summary>
        public void InitiatePaymentBeforeComplete(PaymentRequestBody paymentRequestBody, Action<OrderPaymentResponseBody, GenericReturnResult> Callback)
        {
            var paymentAccess = new OrderDataAccessV1();
            paymentAccess.SavePayment(RestConfig.InitiatePayment, paymentRequestBody, Callback);
        }

        /// <summary>
        /// Merges a payment response into POSOrder in three passes: the main payment record, any
        /// tip payment records and any order tips. Each entry is inserted or replaced by key. The
        /// order is then pushed to application state on the UI thread. Any exception shows a
        /// generic message box and logs the details instead of propagating.
        /// </summary>
        public async Task UpdatePaymentDetailsOnPOSV1(OrderPaymentResponseBody paymentDetail)
        {
            try
            {
                ApplicationLogger.Info("UpdatePaymentDetailsOnPOSV1 1 : " + JsonConvert.SerializeObject(paymentDetail));

                var posOrder = POSOrder;

                // Only a record with a nonzero Id replaces PaymentDetails and enters the list.
                // Otherwise PaymentDetails keeps its previous value.
                if (paymentDetail != null && paymentDetail?.Record != null && paymentDetail?.Record?.Id != null && paymentDetail?.Record?.Id != 0)
                {
                    if (paymentDetail?.Record?.Id != null && paymentDetail?.Record?.Id != 0)
                    {
                        PaymentDetails = new PaymentDetails
                        {
                            OrderId = paymentDetail.Record.OrderId,
                            PaymentId = paymentDetail.Record.Id,
                            PaymentSequence = paymentDetail.Record.SequenceNumber,
                            PaymentType = paymentDetail.Record.Type,
                            PaymentStatus = paymentDetail.Record.Status,
                            Amount = paymentDetail.Record.Amount,
                        };

                        if (posOrder.PaymentList != null && posOrder.PaymentList.Count > 0)
                        {
                            // Entries are keyed by OrderId plus PaymentId. A match is replaced at
                            // its index, so its position in the list is kept; otherwise the entry
                            // is appended. Position matters because
                            // SetPaymentMethodsBeforeCompleteV1 reads the last entry.
                            var paymentMethodExist = posOrder.PaymentList.Where(x => x.OrderId == paymentDetail.Record.OrderId && x.PaymentId == paymentDetail.Record.Id).FirstOrDefault();
                            var insertOrUpdateAtIndex = posOrder.PaymentList.IndexOf(paymentMethodExist);
                            if (paymentMethodExist != null)
                            {
                                posOrder.PaymentList[insertOrUpdateAtIndex] = this.PaymentDetails;
                            }
                            else
                            {
                                posOrder.PaymentList.Add(this.PaymentDetails);
                            }
                        }
                        else
                        {
                            // Covers an empty list. A null PaymentList makes Add throw, which the
                            // catch below reports.
                            posOrder.PaymentList.Add(this.PaymentDetails);
                        }

                        ApplicationLogger.Info("UpdatePaymentDetailsOnPOSV1 2 : " + JsonConvert.SerializeObject(this.PaymentDetails));
                    }
                }

                if (paymentDetail != null)
                {
                    // Tip payment records use the same keyed upsert as the main record.
                    if (paymentDetail?.Record?.TipDetails?.PaymentMethods2 != null)
                    {
                        foreach (var tipPayments in paymentDetail?.Record?.TipDetails?.PaymentMethods2)
                        {
                            var paymentDetails = new PaymentDetails();

                            // For a null nullable value, ToString gives an empty string, so each
                            // check skips the conversion and leaves the default.
                            if (!string.IsNullOrEmpty(tipPayments?.OrderId.ToString()))
                            {
                                paymentDetails.OrderId = Convert.ToInt64(tipPayments.OrderId);
                            }

                            if (!string.IsNullOrEmpty(tipPayments?.Id.ToString()))
                            {
                                paymentDetails.PaymentId = Convert.ToInt64(tipPayments.Id);
                            }

                            if (!string.IsNullOrEmpty(tipPayments?.SequenceNumber?.ToString()))
                            {
                                paymentDetails.PaymentSequence = Convert.ToInt32(tipPayments.SequenceNumber);
                            }
                            paymentDetails.PaymentType = tipPayments.Type;
                            paymentDetails.PaymentStatus = tipPayments.Status;
                            if (!string.IsNullOrEmpty(tipPayments?.Amount?.ToString()))
                            {
                                paymentDetails.Amount = Convert.ToDecimal(tipPayments.Amount);
                            }

                            if (posOrder.PaymentList != null && posOrder.PaymentList.Count > 0)
                            {
                                // Same key as the main record: OrderId plus PaymentId.
                                var tipPaymentMethodExist = posOrder.PaymentList.Where(x => x.OrderId == tipPayments.OrderId && x.PaymentId == tipPayments.Id).FirstOrDefault();
                                var insertOrUpdateAtIndex = posOrder.PaymentList.IndexOf(tipPaymentMethodExist);
                                if (tipPaymentMethodExist != null)
                                {
                                    posOrder.PaymentList[insertOrUpdateAtIndex] = paymentDetails;
                                }
                                else
                                {
                                    posOrder.PaymentList.Add(paymentDetails);
                                }
                            }
                            else
                            {
                                posOrder.PaymentList.Add(paymentDetails);
                            }

                            ApplicationLogger.Info("UpdatePaymentDetailsOnPOSV1 2 : " + JsonConvert.SerializeObject(paymentDetails));
                        }
                    }
                }

                if (paymentDetail != null)
                {
                    if (paymentDetail?.Record?.TipDetails?.OrderTips != null)
                    {
                        // Order tips become Tip entries, matched by Id.
                        foreach (var tips in paymentDetail.Record.TipDetails?.OrderTips)
                        {
                            var tipDetail = new Tip();

                            if (!string.IsNullOrEmpty(tips?.Id?.ToString()))
                            {
                                tipDetail.Id = Convert.ToInt64(tips?.Id);
                            }
                            if (!string.IsNullOrEmpty(tips?.Amount?.ToString()))
                            {
                                tipDetail.Amount = Convert.ToDecimal(tips.Amount);
                            }
                            if (!string.IsNullOrEmpty(tips?.AdminUserId?.ToString()))
                            {
                                tipDetail.AdminUserId = Convert.ToInt64(tips.AdminUserId);
                            }
                            // When both names are missing, the result is a single space.
                            tipDetail.AdminUserName = $"{tips?.AdminUser?.FirstName} {tips?.AdminUser?.LastName}";
                            // A tip already applied to a payment method is hidden in the view; an
                            // unapplied tip stays visible.
                            tipDetail.Visibility = tips?.AppliedToPaymentMethodId != null ? Visibility.Hidden : Visibility.Visible;

                            if (posOrder.Tips != null && posOrder.Tips.Count > 0)
                            {
                                // A matching Id is replaced in place; otherwise the tip is
                                // appended. A null Tips list makes Add throw into the catch.
                                var tipsExist = posOrder.Tips.Where(x => x.Id == tips.Id).FirstOrDefault();
                                var insertOrUpdateAtIndex = posOrder.Tips.IndexOf(tipsExist);
                                if (tipsExist != null)
                                {
                                    posOrder.Tips[insertOrUpdateAtIndex] = tipDetail;
                                }
                                else
                                {
                                    posOrder.Tips.Add(tipDetail);
                                }
                            }
                            else
                            {
                                posOrder.Tips.Add(tipDetail);
                            }

                            ApplicationLogger.Info("UpdatePaymentDetailsOnPOS 3 : " + JsonConvert.SerializeObject(tipDetail));
                        }
                    }
                }

                // The update runs on the UI dispatcher, and awaiting the DispatcherOperation waits
                // until the delegate has run.
                if (posOrder != null)
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ApplicationLogger.Info("UpdatePaymentDetailsOnPOSV1 4 : " + JsonConvert.SerializeObject(posOrder?.PaymentList));
                          // The stored order is replaced first, then the selected order view is
                          // refreshed from it.
                          ApplicationData.Instance.UpdatePOSOrder(posOrder);
                          ApplicationData.Instance.OrderViewModel.RefreshSelectedOrder();
                      }));
                }
            }
            catch (Exception ex)
            {
                // The user sees only a generic message; the serialized exception goes to the log.
                MessageBox.Show($"Internal Server Error Occurred");
                ApplicationLogger.Info("UpdatePaymentDetailsOnPOSV1 Exception : " + JsonConvert.SerializeObject(ex));
            }
        }

        /// <summary>
        /// Logs the text and sets MessageText. It contains no await, so it completes synchronously,
        /// and the callers shown do not await it.
        /// </summary>
        public async Task MessageFromPaymentsEventRaised(string pMessageText)
        {
            ApplicationLogger.Info("CardConnectPaymentViewV1Model- MessageFromCardConnectPaymentsEventRaised : " + pMessageText);

            MessageText = pMessageText;
        }

        #region New Order Flow
        /// <summary>
        /// An order is anonymous only when it has no nonzero customer or golfer id, its Customer
        /// has CustomerId 0, and email, first name, last name and mobile are all blank. For
        /// example, a customer with only a mobile number is not anonymous. Customer must be
        /// non-null once the id checks pass.
        /// </summary>
        public bool IsOrderAnonymous(CreateOrderRequestBody order)
        {
            if ((order.CustomerId != null && order.CustomerId != 0L) ||
               (order.GolferID != null && order.GolferID != 0L))
            {
                return false;
            }

            if (order.Customer.CustomerId != 0)
            {
                return false;
            }

            if (!string.IsNullOrWhiteSpace(order.Customer.Email) ||
                !string.IsNullOrWhiteSpace(order.Customer.FirstName) ||
                !string.IsNullOrWhiteSpace(order.Customer.LastName) ||
                !string.IsNullOrWhiteSpace(order.Customer.MobileNo)
               )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Marks the given request completed, submits it and handles the reply. A 401 logs the user
        /// out. A 200 whose JSON Status is true closes the payment window and hands the order to
        /// the order view model. Any other outcome sets IsEnabledCancelled and a message. The
        /// parameters shadow the properties of the same names, so the arguments are what get
        /// forwarded.
        /// </summary>
        public void PlaceOrder2(CreateOrderRequestBody createOrderRequestBody, bool shouldPrintReceipt, bool shouldPrintMarchantReceipt, bool shouldPrintCustomerReceipt, List<PaymentMethods2> AlreadyAppliedPayments)
        {
            try
            {
                createOrderRequestBody.IsCompleted = true;
                var orderRequestBody = createOrderRequestBody;

                ApplicationLogger.Info("Process has been started to place order.");

                ApplicationLogger.Info("Request URL :" + RestConfig.CreatePOSOrder);
                ApplicationLogger.Info("Place Order  Request Body :");
                ApplicationLogger.Info(JsonConvert.SerializeObject(createOrderRequestBody));
                ApplicationLogger.Info("Order status Is completed : " + createOrderRequestBody.IsCompleted.ToString());

                DataAccess.SubmitPosOrderAPI1(createOrderRequestBody, async (x) =>
                {
                    ApplicationLogger.Info("Received response from server to place order");
                    ApplicationLogger.Info("Status Code : " + x.StatusCode.ToString());

                    // An unauthorized reply logs out and stops before the body is logged or
                    // parsed.
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsEnabledCancelled = true;
                        MessageFromPaymentsEventRaised("Un authorized access");
                        return;
                    }

                    ApplicationLogger.Info("Place Order Response Body :");
                    ApplicationLogger.Info(x.Content);

                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        await Application.Current.Dispatcher.BeginInvoke(async () =>
                        {
                            var response = x.Content;
                            // The body is parsed twice: as a JContainer to read Status and
                            // Message, and as a typed response whose Record is passed on.
                            var jsonObj = JsonConvert.DeserializeObject<JContainer>(response);
                            var placeOrderResponse = JsonConvert.DeserializeObject<CreateOrderResponseBody>(response);

                            // Content that deserializes to null ends the flow with a message and
                            // re-enables cancelling.
                            if (jsonObj == null)
                            {
                                IsEnabledCancelled = true;
                                MessageFromPaymentsEventRaised("Something went wrong");
                                return;
                            }

                            // Status is read from the raw JSON. A missing or non-boolean value
                            // makes this cast throw.
                            var status = (bool)jsonObj["Status"];
                            ApplicationLogger.Info("Order ID : " + placeOrderResponse?.Record?.ID);
                            if (status)
                            {
                                // The window is closed before the order is handed on, so later
                                // screens do not appear behind it.
                                if (PaymentWindow != null)
                                {
                                    PaymentWindow.Close();
                                }

                                await applicationData.OrderViewModel.HandleAfterPaymentResponseExternal(POSOrder, orderRequestBody, placeOrderResponse, shouldPrintReceipt, shouldPrintMarchantReceipt, shouldPrintCustomerReceipt, false, AlreadyAppliedPayments);
                            }
                            else
                            {
                                IsEnabledCancelled = true;
                                MessageFromPaymentsEventRaised("Error: " + jsonObj["Message"]);
                                ApplicationLogger.Error("Error: " + jsonObj["Message"]);
                            }
                        });
                    }
                    else
                    {
                        // Any status other than 401 or 200 gets a generic message and no body
                        // parsing.
                        IsEnabledCancelled = true;
                        MessageFromPaymentsEventRaised("Something went wrong");
                    }
                });
            }
            catch (Exception ex)
            {
                // This catch covers exceptions raised before the submit call returns. Errors in
                // the callback's own code are handled by the branches inside it.
                ApplicationLogger.Error("Exception");
                ApplicationLogger.Error(ex.Message);
                IsEnabledCancelled = true;
                MessageFromPaymentsEventRaised(ex.Message);
            }
        }

        /// <summary>
        ///  Place Order With Out Payment Username , Password Flow
        /// </summary>
        public void PlaceOrder3(bool shouldPrintReceipt, bool shouldPrintMarchantReceipt, bool shouldPrintCustomerReceipt)
        {
            // Builds the request from POSOrder itself instead of taking one. It passes null as the
            // request body to the order view model and uses the AlreadyAppliedPayments property;
            // otherwise it follows the PlaceOrder2 flow.
            try
            {
                CreateOrderRequestBody posOrderBody = POSOrder.CreateOrderRequest();

                // Invoice fields are attached only for a cash charge-now order whose details carry
                // an invoice id.
                if (POSOrder.ISCashChargeNowPayment && CreateOrderRequestChargeNowDetails is not null)
                {
                    if (CreateOrderRequestChargeNowDetails.InvoiceId is not null)
                    {
                        posOrderBody.InvoiceId = CreateOrderRequestChargeNowDetails.InvoiceId;
                        posOrderBody.InvoiceAmount = Convert.ToDecimal(CreateOrderRequestChargeNowDetails.InvoiceAmount);
                        posOrderBody.AccountType = Convert.ToInt32(CreateOrderRequestChargeNowDetails.AccountType);
                    }
                }

                // Set after the invoice fields so the submitted order is always marked completed.
                posOrderBody.IsCompleted = true;

                ApplicationLogger.Info("Process has been started to place order.");

                ApplicationLogger.Info("Request URL :" + RestConfig.CreatePOSOrder);
                ApplicationLogger.Info("Place Order  Request Body :");
                ApplicationLogger.Info(JsonConvert.SerializeObject(posOrderBody));
                ApplicationLogger.Info("Order status Is completed : " + posOrderBody.IsCompleted.ToString());

                DataAccess.SubmitPosOrderAPI1(posOrderBody, async (x) =>
                {
                    ApplicationLogger.Info("Received response from server to place order");
                    ApplicationLogger.Info("Status Code : " + x.StatusCode.ToString());

                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsEnabledCancelled = true;
                        MessageFromPaymentsEventRaised("Un authorized access");
                        return;
                    }

                    ApplicationLogger.Info("Place Order Response Body :");
                    ApplicationLogger.Info(x.Content);

                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        await Application.Current.Dispatcher.BeginInvoke(async () =>
                        {
                            var response = x.Content;
                            var jsonObj = JsonConvert.DeserializeObject<JContainer>(response);
                            var placeOrderResponse = JsonConvert.DeserializeObject<CreateOrderResponseBody>(response);

                            if (jsonObj == null)
                            {
                                IsEnabledCancelled = true;
                                MessageFromPaymentsEventRaised("Something went wrong");
                                return;
                            }

                            var status = (bool)jsonObj["Status"];
                            ApplicationLogger.Info("Order ID : " + placeOrderResponse?.Record?.ID);
                            if (status)
                            {
                                if (PaymentWindow != null)
                                {
                                    PaymentWindow.Close();
                                }

                                // Unlike PlaceOrder2, the request body argument is null here, and
                                // the applied payments come from the instance property.
                                await applicationData.OrderViewModel.HandleAfterPaymentResponseExternal(POSOrder, null, placeOrderResponse, shouldPrintReceipt, shouldPrintMarchantReceipt, shouldPrintCustomerReceipt, false, AlreadyAppliedPayments);
                            }
                            else
                            {
                                IsEnabledCancelled = true;
                                MessageFromPaymentsEventRaised("Error: " + jsonObj["Message"]);
                                ApplicationLogger.Error("Error: " + jsonObj["Message"]);
                            }
                        });
                    }
                    else
                    {
                        IsEnabledCancelled = true;
                        MessageFromPaymentsEventRaised("Something went wrong");
                    }
                });
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error("Exception");
                ApplicationLogger.Error(ex.Message);
                IsEnabledCancelled = true;
                MessageFromPaymentsEventRaised(ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Sends the order built from posOrder to the create-order endpoint and reports through
        /// callback instead of returning or throwing. On 200, the response Record is copied into
        /// posOrder. The callback receives the same posOrder and charge-now details, the response
        /// body (null unless the reply was 200) and a result whose Status is false if any error was
        /// recorded.
        /// </summary>
        public void CreateOrder5(POSOrder posOrder, CreateOrderRequestChargeNowDetails createOrderRequestChargeNowDetails, CreateOrderRequestBody createOrderRequestBody1, Action<POSOrder, CreateOrderRequestChargeNowDetails, CreateOrderResponseBody, GenericReturnResult> callback)
        {
            // Status starts true and is turned false only when an error is added.
            var genericReturnResult = new GenericReturnResult();
            genericReturnResult.Status = true;
            try
            {
                CreateOrderRequestBody posOrderBody = posOrder.CreateOrderRequest();

                // Same invoice rule as PlaceOrder3, applied to the arguments rather than the
                // instance fields.
                if (posOrder.ISCashChargeNowPayment && createOrderRequestChargeNowDetails is not null)
                {
                    if (createOrderRequestChargeNowDetails.InvoiceId is not null)
                    {
                        posOrderBody.InvoiceId = createOrderRequestChargeNowDetails.InvoiceId;
                        posOrderBody.InvoiceAmount = Convert.ToDecimal(createOrderRequestChargeNowDetails.InvoiceAmount);
                        posOrderBody.AccountType = Convert.ToInt32(createOrderRequestChargeNowDetails.AccountType);
                    }
                }

                ApplicationLogger.Info("Initiated function OrderDataAccess-> CreateOrder");

                ApplicationLogger.Info("Create Order URL :" + RestConfig.CreatePOSOrder);
                // Serialized only for logging; the posOrderBody object itself is passed to
                // CreateSecureRequest.
                var createOrderRequestBody = JsonConvert.SerializeObject(posOrderBody);
                ApplicationLogger.Info("OrderDataAccess-> Create Order request");
                ApplicationLogger.Info(createOrderRequestBody);

                MessageFromPaymentsEventRaised("Order create / Update request has been set to server.");

                Utility.SendRequest(Utility.CreateSecureRequest(RestConfig.CreatePOSOrder, Method.POST, posOrderBody), (x) =>
                {
                    // Stays null unless the reply is 200, so callers must check it.
                    CreateOrderResponseBody posOrderResponseBody = null;
                    try
                    {
                        var createOrderResponseBody = JsonConvert.SerializeObject(x);
                        ApplicationLogger.Info("OrderDataAccess-> Create Order Response : " + createOrderResponseBody);
                        ApplicationLogger.Info("OrderDataAccess-> StatusCode" + x.StatusCode.ToString());
                        // Unauthorized triggers logout and records an error, so Status becomes
                        // false.
                        if (x.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            ApplicationLogger.Error("Un authorized access.");
                            genericReturnResult.Errors.Add(new ErrorWithException() { ErrorMessage = "Un authorized access" });
                        }
                        else if (x.StatusCode == HttpStatusCode.OK)
                        {
                            ApplicationLogger.Info("Order response");
                            ApplicationLogger.Info(x.Content);
                            // A 200 reply with no Record adds no error, so the callback gets
                            // Status true with an empty record.
                            posOrderResponseBody = DataAccessUtility<CreateOrderResponseBody>.DesearlizeResponse(x);
                            ApplicationLogger.Info("CreateOrder - Order ID - " + posOrderResponseBody?.Record?.ID);
                            var PaymentList = JsonConvert.SerializeObject(posOrderResponseBody);
                            ApplicationLogger.Info("OrderDataAccess-> Order response :");
                            ApplicationLogger.Info(PaymentList);
                            if (posOrderResponseBody?.Record != null)
                            {
                                // Copies the server's record back into the caller's posOrder,
                                // which is the object passed to callback.
                                posOrder.UpdateWithResponse(posOrderResponseBody.Record);
                            }
                            ApplicationLogger.Info("OrderDataAccess-> Order received response");
                        }
                        else
                        {
                            // Error text falls back in order: StatusDescription, then
                            // ErrorMessage, then the exception text, then a generic message. For
                            // example, an empty description with null ErrorMessage and null
                            // ErrorException gives "Something went wrong".
                            var errorMsg = x?.StatusDescription;
                            if (errorMsg == "" || errorMsg == null) errorMsg = x?.ErrorMessage;
                            if (errorMsg == "" || errorMsg == null) errorMsg = x?.ErrorException?.ToString();
                            if (errorMsg == "" || errorMsg == null) errorMsg = "Something went wrong";
                            ApplicationLogger.Error("OrderDataAccess-> ErrorMessage : " + errorMsg);
                            genericReturnResult.Errors.Add(new ErrorWithException() { ErrorMessage = errorMsg });
                        }
                    }
                    catch (Exception ex)
                    {
                        // Parsing or update failures inside the response handler are recorded
                        // instead of escaping, so the callback below still runs.
                        ApplicationLogger.Error("OrderDataAccess-> Create Order Exception inner : " + ex.Message);
                        genericReturnResult.Errors.Add(new ErrorWithException() { ErrorMessage = ex.Message, Exception = ex });
                    }
                    // Any recorded error turns the overall Status false.
                    if (genericReturnResult?.Errors is not null)
                    {
                        if (genericReturnResult?.Errors?.Count > 0)
                        {
                            genericReturnResult.Status = false;
                        }
                    }
                    // The callback is optional; when it is null, the outcome is only logged.
                    if (callback is not null)
                    {
                        callback(posOrder, createOrderRequestChargeNowDetails, posOrderResponseBody, genericReturnResult);
                    }
                });
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error("OrderDataAccess-> Create Order Exception : " + ex.Message);
                var err = new ErrorWithException();
                err.Exception = ex;
                err.ErrorMessage = ex.Message;
                genericReturnResult.Errors.Add(err);
                genericReturnResult.Status = false;
                if (callback is not null)
                {
                    callback(posOrder, createOrderRequestChargeNowDetails, null, genericReturnResult);
                }
            }
            ApplicationLogger.Info("Proccessed function OrderDataAccess-> CreateOrder");
        }
    }
}
