/*
 * Runs one card payment for a POS order, from creating the order on the server through charging
 * the card to finalizing the order. The constructor starts order creation, and
 * OrderCreatedForCardConnectPayments picks one of two paths by IsManualPay. The device path
 * registers for CardConnectDataAccess.CardConnectResponseEvent and calls AuthBolt, while the
 * manual path sends the entered card data through Auth with success and error callbacks. Each path
 * first creates a pending payment on the server, then reports the card result back through
 * UpdatePaymentAfterComplete, and on success calls PlaceOrder3. Every failure branch sets
 * IsEnabledCancelled to true and posts a message, so the user can close the window through
 * CancelledCommand.
 */
using MahApps.Metro.SimpleChildWindow;
using POSApp.ApplicationModules.Logging;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.RequestBody;
using POSApp.DataAccessHelper;
using POSApp.Events;
using POSApp.Extensions;
using POSApp.Handler;
using POSApp.Models;
using POSApp.ViewModels.Payment;
using POSApp.Views;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Customer = POSApp.Data.DataModels.Customer;
namespace POSApp.ViewModels
{
    #region ExportAndPartCreationPolicy

    // Exported through MEF with a NonShared policy, so every import gets its own view model and
    // its own payment state.
    [Export(typeof(CardConnectPaymentViewV1Model))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    #endregion
    public class CardConnectPaymentViewV1Model : PaymentBaseViewModelV1
    {
        /// <summary>
        /// Holds the last device response so that CardConnectPaymentsPaymentCompleteEventRaised can
        /// later read the cardholder name and response text from it.
        /// </summary>
        public CardConnectResponsecustom CardConnectPaymentsResponse
        {
            get { return GetPropertyValue<CardConnectResponsecustom>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Bound to the cancel action and wired to OnCancelled in the constructor.
        /// </summary>
        public ICommand CancelledCommand { get; set; }

        /// <summary>
        /// Stores the callers' order, window, amount and print flags on base members, then starts
        /// order creation at once, so the payment flow begins as soon as the view model exists.
        /// </summary>
        public CardConnectPaymentViewV1Model
        (
                POSOrder pPOSOrder,
                CreateOrderResponseBody pOrderResponse,
                Window pCardConnectPaymentViewV1,
                decimal pPendingAmount,
                IEventAggregator pEventAggregator,
                CreateOrderRequestBody pOrderRequestBody,
                bool pShouldPrintReceipt,
                bool pIsshouldPrintMarchantReceipt,
                bool pIsshouldPrintCustomerReceipt,
                bool pIsManualPay,
                PaymentsViewModel pPaymentModel,
                CreateOrderRequestChargeNowDetails pcreateOrderRequestChargeNowDetails
        )
        {
            // Posts the first status message before any state is assigned.
            MessageFromPaymentsEventRaised("Order has been created / updated and payment process has been started.");

            PaymentModel = pPaymentModel;
            applicationData = ApplicationData.Instance;
            IsManualPay = pIsManualPay;
            PendingAmount = pPendingAmount;
            EventAggregator = pEventAggregator;
            CreateOrderRequestChargeNowDetails = pcreateOrderRequestChargeNowDetails;
            PaymentWindow = pCardConnectPaymentViewV1;
            // Cancel stays disabled while the flow runs, and only failure branches set it back to
            // true.
            IsEnabledCancelled = false;

            shouldPrintReceipt = pShouldPrintReceipt;
            shouldPrintMarchantReceipt = pIsshouldPrintMarchantReceipt;
            shouldPrintCustomerReceipt = pIsshouldPrintCustomerReceipt;

            POSOrder = pPOSOrder;

            CancelledCommand = new DelegateCommand(OnCancelled);

            // OrderCreatedForCardConnectPayments is passed as the callback, and it carries on the
            // payment once the server replies.
            CreateOrder5(
                POSOrder
                , pcreateOrderRequestChargeNowDetails
                , null
                , OrderCreatedForCardConnectPayments
            );
        }

        /// <summary>
        /// Does nothing when no window was given; otherwise it logs, may notify listeners, and
        /// closes the window.
        /// </summary>
        public void OnCancelled()
        {
            if (PaymentWindow != null)
            {
                CardConnectPaymentsPaymentCancelled();

                // For tee-sheet quick pays and cash charge-now payments,
                // POSOrderPlacedSuccessfullyEvent is published with a null payload before the
                // window closes.
                if (POSOrder.ISQuickPayFromTeeSheet || POSOrder.ISCashChargeNowPayment)
                {
                    if (EventAggregator != null)
                    {
                        EventAggregator.GetEvent<POSOrderPlacedSuccessfullyEvent>().Publish(null);
                    }
                }

                PaymentWindow.Close();
            }
        }

        /// <summary>
        /// Only writes log lines, including whether the payment was manual.
        /// </summary>
        public void CardConnectPaymentsPaymentCancelled()
        {
            ApplicationLogger.Info("Card - Payment process has been cancelled!");
            ApplicationLogger.Info("Is Manual " + IsManualPay);
        }

        /// <summary>
        /// Starts the device path by registering for the device response and then asking the server
        /// for a pending payment record.
        /// </summary>
        private async void CardConnectPaymentStartEventRaised()
        {
            await MessageFromPaymentsEventRaised("To create pending payment method Process has been started.");

            // The static response event is cleared before this instance subscribes, so a handler
            // left from an earlier payment window is not also called when the response arrives.
            CardConnectDataAccess.ClearAllDelegatesOfTheEventHandler();

            CardConnectDataAccess.CardConnectResponseEvent += CardConnectPaymentsResponseEventRaised;

            //Get the payment before call complete
            ApplicationLogger.Info("CardConnectPaymentStartEventRaised - Initiate payment before complete process");
            ApplicationLogger.Info("CardConnectPaymentStartEventRaised : Order ID 2: " + POSOrder.ID);

            ApplicationLogger.Info("CardConnectPaymentStartEventRaised : Pending Amount : " + PendingAmount);

            // The pending payment is built for PendingAmount, and the convenience fee is added
            // later from the server's record.
            PaymentRequestBody paymentMethod = SetPaymentMethodsBeforeCompleteV1(PaymentMethodEnum.CardConnectPayment, PendingAmount);

            // Command to Initiate payment before API Call of Complete
            InitiatePaymentBeforeComplete(paymentMethod, StartCardConnectPaymentsPaymentEventRaised);
        }

        /// <summary>
        /// Callback of InitiatePaymentBeforeComplete on the device path: if the pending payment was
        /// created it saves it and sends the charge to the device, otherwise it shows the best
        /// available error.
        /// </summary>
        private async void StartCardConnectPaymentsPaymentEventRaised(OrderPaymentResponseBody paymentResponse, GenericReturnResult genericReturnResult)
        {
            await MessageFromPaymentsEventRaised("Pending payment method has been created.");

            ApplicationLogger.Info("StartCardConnectPaymentsPaymentEventRaised - Event raised payment process started.");
            ApplicationLogger.Info(paymentResponse?.Message);

            // Status 1 together with a non-null Record is the success test that every server
            // callback in this class uses before it reads Record.
            if (paymentResponse != null && paymentResponse.Status == 1 && paymentResponse.Record != null)
            {
                ApplicationLogger.Info("UpdatePaymentDetailsOnPOSV1 - ");
                //Save all info of the payment
                await UpdatePaymentDetailsOnPOSV1(paymentResponse);

                decimal PaymentAmount = paymentResponse.Record.Amount;
                ApplicationLogger.Info("StartCardConnectPaymentsPaymentEventRaised - Amount = " + PaymentAmount);
                // The charged total is the record's amount plus its convenience fee, for example
                // 50.00 plus 1.50 gives 51.50, and that sum is what the device is asked to charge.
                PendingTotalAmountWithConvenience = (PaymentAmount) + paymentResponse.Record.CreditCardConvenienceFee;
                ApplicationLogger.Info("StartCardConnectPaymentsPaymentEventRaised - PendingTotalAmountWithConvenience = " + PendingTotalAmountWithConvenience);

                CardConnectDataAccess client = new CardConnectDataAccess();

                // The server's TransactionKey goes along with the order id so the device request
                // can be matched to the pending payment.
                var requestBody = new AuthRequest
                {
                    orderid = POSOrder.ID.ToString(),
                    amount = PendingTotalAmountWithConvenience.ToString(),
                    TransactionKey = paymentResponse?.Record?.TransactionKey
                };

                await MessageFromPaymentsEventRaised("$" + PendingTotalAmountWithConvenience.ToString() + "  payment request has been initiated.");

                // AuthBolt returns nothing to this method, and its result comes back through
                // CardConnectResponseEvent to CardConnectPaymentsResponseEventRaised.
                client.AuthBolt(requestBody);
            }
            else
            {
                // The error text is chosen in order: the response's own Message, then the
                // ErrorMessage of genericReturnResult, then a fixed empty-response text.
                IsEnabledCancelled = true;

                string errorMessage = "";
                if (paymentResponse != null && !string.IsNullOrEmpty(paymentResponse.Message))
                {
                    errorMessage = paymentResponse.Message;
                }
                else
                {
                    if (genericReturnResult?.ErrorMessage() != null && !string.IsNullOrEmpty(genericReturnResult?.ErrorMessage()))
                    {
                        errorMessage = genericReturnResult?.ErrorMessage();
                    }
                    else
                    {
                        errorMessage = "Empty response received from server.";
                    }
                }

                await MessageFromPaymentsEventRaised(errorMessage);
            }
        }

        /// <summary>
        /// Handles the device response: an approved payment is reported to the server, and anything
        /// else shows an error and enables cancel.
        /// </summary>
        private async void CardConnectPaymentsResponseEventRaised(object response, EventArgs args)
        {
            await MessageFromPaymentsEventRaised("Payment response has been received.");

            ApplicationLogger.Error("Card Connect - Received payment response after payment process complete.");

            if (response != null)
            {
                // The 'as' cast yields null for any other object type, and that null leads into
                // the error branch below.
                CardConnectPaymentsResponse = response as CardConnectResponsecustom;

                // isSucceed is a nullable bool that is null when any link in the chain is missing,
                // so only an explicit respstat of "A" counts as approval.
                bool? isSucceed = CardConnectPaymentsResponse?.paymentResponse?.respstat?.Equals("A");

                if (CardConnectPaymentsResponse != null && CardConnectPaymentsResponse?.paymentResponse != null && isSucceed == true)
                {

                    // Missing approval code and retref fall back to "N/A", the full payment
                    // response is kept as JSON, and the card brand is derived from the BIN
                    // product.
                    AuthResponse response1 = new AuthResponse
                    {
                        CardConnectApprovalCode = CardConnectPaymentsResponse?.paymentResponse?.authcode ?? "N/A",
                        CardConnectRetref= CardConnectPaymentsResponse?.paymentResponse?.retref ?? "N/A",
                        CardConnectJsonResponse = JsonConvert.SerializeObject(CardConnectPaymentsResponse?.paymentResponse) ?? "N/A",
                        CardConnectSTIN = "CardConnectToken:" + CardConnectPaymentsResponse?.paymentResponse?.token,
                        CardConnectToken = CardConnectPaymentsResponse?.paymentResponse?.token,
                        AmountPaid = Convert.ToDecimal(CardConnectPaymentsResponse?.paymentResponse?.amount),
                        CardType = CardConnectPaymentHandler.GetCardBrand(CardConnectPaymentsResponse?.paymentResponse?.binInfo?.product),
                        CardPresentType = CardConnectCardPresentTypes.CP
                    };

                    // Maps the response code to Success or Pending with
                    // GetCardConnectPaymentsPaymentStatus, and the result is stored with the
                    // payment.
                    string paymentStatus = GetCardConnectPaymentsPaymentStatus(CardConnectPaymentsResponse?.paymentResponse?.respcode);

                    ApplicationLogger.Info($"Card Connect - Payment status : {paymentStatus}");

                    ApplicationLogger.Info("Card Connect - Set parameter after payment method created.");

                    CardConnectAccount selectedProfile = CommonFunctions.GetCardConnectAccountForSale();

                    //After Connecting the device to provide response 
                    //This function will update the response in created pending method

                    ApplicationLogger.Info("CardConnectPaymentsResponseEventRaised - SetPaymentMethodsAfterCompleteV1 called.");
                    // The amount reported is PendingAmount, not the fee-inclusive total that was
                    // sent to the device.
                    PaymentRequestBody paymentMethodInfo = SetPaymentMethodsAfterCompleteV1(response1, PendingAmount, paymentStatus, PaymentMethodEnum.CardConnectPayment, null, selectedProfile);


                    ApplicationLogger.Info("Card Connect - After payment process complete, Update payment status.");
                    await MessageFromPaymentsEventRaised("Updating payment response on server...");
                    // CardConnectPaymentsPaymentCompleteEventRaised receives the server's reply to
                    // this update.
                    UpdatePaymentAfterComplete(paymentMethodInfo, CardConnectPaymentsPaymentCompleteEventRaised);
                    ApplicationLogger.Info("CardConnectPaymentsResponseEventRaised - UpdatePaymentAfterComplete called after.");
                }
                else
                {
                    // If the response has no Message, errorResponse.errorMessage is used; if it
                    // has one and paymentResponse.resptext is also set, resptext takes its place.
                    string returnErrorMessage = CardConnectPaymentsResponse?.Message;
                    if (string.IsNullOrEmpty(returnErrorMessage))
                    {
                        returnErrorMessage = CardConnectPaymentsResponse?.errorResponse?.errorMessage;
                    }
                    else if (!string.IsNullOrEmpty(CardConnectPaymentsResponse?.paymentResponse?.resptext))
                    {
                        returnErrorMessage = CardConnectPaymentsResponse?.paymentResponse?.resptext;
                    }
                    await MessageFromPaymentsEventRaised(returnErrorMessage);
                    IsEnabledCancelled = true;
                }
            }
            else
            {
                await MessageFromPaymentsEventRaised("Empty response received.");
                IsEnabledCancelled = true;
            }
        }

        /// <summary>
        /// Final step of the device path: on a successful server update it fills in the customer
        /// name, resets the sequence count and places the order, and it always clears the response
        /// event handlers at the end.
        /// </summary>
        public async void CardConnectPaymentsPaymentCompleteEventRaised(OrderPaymentResponseBody paymentResponse, GenericReturnResult genericReturnResult)
        {
            try
            {
                await MessageFromPaymentsEventRaised("Payment response has been updated on server.");

                ApplicationLogger.Info("CardConnect - After payment complete received response.");

                if (paymentResponse != null && paymentResponse.Status == 1 && paymentResponse.Record != null)
                {
                    //Save all info of the payment

                    ApplicationLogger.Info("CardConnectPaymentsPaymentCompleteEventRaised - Order ID 1- " + paymentResponse?.Record?.OrderId);

                    ApplicationLogger.Info("CardConnectPaymentsPaymentCompleteEventRaised - POSOrder Order ID - " + POSOrder?.ID);
                    await UpdatePaymentDetailsOnPOSV1(paymentResponse);

                    ApplicationLogger.Info("CardConnectPaymentsPaymentCompleteEventRaised - Order ID 2- " + paymentResponse?.Record?.OrderId);

                    // Beyond the Status 1 envelope check, the payment record itself has to carry
                    // the Success status before the order is finalized.
                    if (paymentResponse.Record != null && paymentResponse.Record.Status == CommonConstants.PaymentMethodStatus.Success)
                    {
                        string nameOnCard = "";
                        if (CardConnectPaymentsResponse?.paymentResponse?.receipt != null)
                        {
                            // When the receipt is present it is parsed as a JSON string and
                            // nameOnCard is read from it dynamically; otherwise the structured
                            // receiptData is used.
                            dynamic parsedResults = JObject.Parse(CardConnectPaymentsResponse?.paymentResponse?.receipt);
                            nameOnCard = parsedResults.nameOnCard;
                        }
                        else
                        {
                            nameOnCard = CardConnectPaymentsResponse?.paymentResponse?.receiptData?.nameOnCard;
                        }
                       
                        ApplicationLogger.Info("CardConnect - Check order is anonymous and update customer name.");
                        ApplicationLogger.Info("CardConnectPaymentsPaymentCompleteEventRaised - POSOrder ID 3- " + POSOrder?.ID);

                        //Check order is anonymous and update customer name if available..
                        if (POSOrder.IsOrderAnonymous())
                        {
                            if (POSOrder.Customer == null)
                            {
                                POSOrder.Customer = new Customer();
                            }

                            UpdateCustomerNameV1(POSOrder.Customer, nameOnCard);

                            ApplicationLogger.Info("CardConnect - Customer name has been Updated.");
                        }

                        ApplicationLogger.Info("CardConnect - Reset payment sequence count.");

                        // The sequence count is reset before PlaceOrder3 is called.
                        ResetPaymentSequenceCount();
                        ApplicationLogger.Info("CardConnectPaymentsPaymentCompleteEventRaised - Order ID 4- " + POSOrder?.ID);
                        MessageFromPaymentsEventRaised("Finalizing Order");

                        PlaceOrder3(
                            shouldPrintReceipt,
                            shouldPrintMarchantReceipt,
                            shouldPrintCustomerReceipt
                        );

                        ApplicationLogger.Info("CardConnectPaymentsPaymentCompleteEventRaised - Order ID 5- " + POSOrder?.ID);
                    }
                    else
                    {
                        // The record was not Success, so the device's response text is shown and
                        // cancel is enabled.
                        IsEnabledCancelled = true;
                        await MessageFromPaymentsEventRaised
                        (
                            CardConnectPaymentsResponse?.paymentResponse?.resptext
                        );

                        ApplicationLogger.Info(CardConnectPaymentsResponse?.paymentResponse?.resptext);
                    }
                }
                else
                {
                    IsEnabledCancelled = true;

                    // Falls back to a fixed text when the server gave no error message.
                    string errorMessage = genericReturnResult?.ErrorMessage();

                    if (string.IsNullOrEmpty(errorMessage))
                    {
                        errorMessage = "Empty response received from server.";
                    }

                    await MessageFromPaymentsEventRaised(errorMessage);

                    ApplicationLogger.Info(paymentResponse?.Message);
                    ApplicationLogger.Info(errorMessage);
                }
            }
            catch (Exception ex)
            {
                // Any exception in this flow is logged, enables cancel and shows a generic
                // message, and the finally block still runs.
                ApplicationLogger.Error($"Exception :");
                ApplicationLogger.Error(ex.Message);

                IsEnabledCancelled = true;
                await MessageFromPaymentsEventRaised
                (
                    "An internal error has occurred"
                );
            }
            finally
            {
                // Runs in every outcome and removes the handler that
                // CardConnectPaymentStartEventRaised subscribed.
                CardConnectDataAccess.ClearAllDelegatesOfTheEventHandler();
            }
        }

        #region CardConnectPaymentStatus
        /// <summary>
        /// Maps a response code to a payment status: "000" or the OK or Success constants give
        /// Success, and anything else, including null or an empty string, gives Pending.
        /// </summary>
        private string GetCardConnectPaymentsPaymentStatus(string resultMsg)
        {
            string paymentStatus = "";

            if (
                    resultMsg == "000"
                    || resultMsg == CommonConstants.SPResultMsg.OK
                    || resultMsg == CommonConstants.SPResultMsg.Success
                )
            {
                paymentStatus = CommonConstants.PaymentMethodStatus.Success;
            }
            else
            {
                paymentStatus = CommonConstants.PaymentMethodStatus.Pending;
            }

            return paymentStatus;
        }
        #endregion

        #region CardConnectManualPayment
        /// <summary>
        /// Chooses between the manual-entry path and the device path in
        /// OrderCreatedForCardConnectPayments.
        /// </summary>
        public bool IsManualPay
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Starts the manual path, but the server is called only when the selected course has at
        /// least one CardConnect account.
        /// </summary>
        private void CardConnectManualPaymentStartEventRaised()
        {
            MessageFromPaymentsEventRaised("To create pending payment method Process has been started.");
            PaymentRequestBody paymentRequestBody = SetPaymentMethodsBeforeCompleteV1(PaymentMethodEnum.CardConnectPayment, PendingAmount);

            //Check if any enabled profile is available
            if (
                    ApplicationData.Instance.SelectedCourse.CardConnectAccounts != null
                        && ApplicationData.Instance.SelectedCourse.CardConnectAccounts.Count > 0
                )
            {
                // CardConnectManualPaymentEvent receives the pending payment result.
                InitiatePaymentBeforeComplete(paymentRequestBody, CardConnectManualPaymentEvent);
            }
            else
            {
                IsEnabledCancelled = true;
                MessageFromPaymentsEventRaised("No card connect account configured");
            }
        }

        /// <summary>
        /// Callback for the pending payment on the manual path: on success it sends an Auth request
        /// built from the entered card details, otherwise it shows the best available error.
        /// </summary>
        private async void CardConnectManualPaymentEvent(OrderPaymentResponseBody paymentResponse, GenericReturnResult genericReturnResult)
        {
            MessageFromPaymentsEventRaised("Pending payment method has been created.");

            //Check for the payment response is not null
            if (paymentResponse != null && paymentResponse.Status == 1 && paymentResponse.Record != null)
            {
                //Save all info of the payment
                await UpdatePaymentDetailsOnPOSV1(paymentResponse);

                decimal paymentAmount = paymentResponse.Record.Amount;
                // Same fee-inclusive total as the device path, for example 50.00 plus 1.50 gives
                // 51.50.
                PendingTotalAmountWithConvenience = (paymentAmount) + paymentResponse.Record.CreditCardConvenienceFee;

                // The card data comes from PaymentModel.CardInfo, including track data, token and
                // card-on-file flags, and capture "y" asks for capture together with the
                // authorization.
                AuthRequest requestBody = new AuthRequest
                {
                    account = PaymentModel.CardInfo.CCNumber,
                    cvv2 = PaymentModel.CardInfo.CVV2,
                    expiry = PaymentModel.CardInfo.ExpirationMonth + PaymentModel.CardInfo.ExpirationYear,
                    amount = PendingTotalAmountWithConvenience.ToString(),
                    orderid = POSOrder.ID.ToString(),
                    name = PaymentModel.CardInfo.CCName,
                    capture = "y",
                    TrackData = PaymentModel.CardInfo.TrackData,
                    token = PaymentModel.CardInfo.Token,
                    CCcof = PaymentModel.CardInfo.CCcof,
                    CCcofscheduled = PaymentModel.CardInfo.CCcofscheduled,
                    CCecomind = PaymentModel.CardInfo.CCecomind,
                    TransactionKey = paymentResponse?.Record?.TransactionKey
                };

                MessageFromPaymentsEventRaised("$" + PendingTotalAmountWithConvenience.ToString() + "  payment request has been initiated.");

                CommonFunctions.GetCardConnectAccountForSale();

                CardConnectDataAccess client = new CardConnectDataAccess();
                // Auth reports success to CardConnectAuthCompleteEvent and failure to
                // CardConnectPaymentErrorEvent.
                client.Auth(requestBody, CardConnectAuthCompleteEvent, CardConnectPaymentErrorEvent);
            }
            else
            {
                string errorMessage = "";

                if (paymentResponse != null && !string.IsNullOrEmpty(paymentResponse.Message))
                {
                    errorMessage = paymentResponse.Message;
                }
                else
                {
                    if (genericReturnResult?.ErrorMessage() != null && !string.IsNullOrEmpty(genericReturnResult?.ErrorMessage()))
                    {
                        errorMessage = genericReturnResult?.ErrorMessage();
                    }
                    else
                    {
                        errorMessage = "Unknown error occurred: Empty response received";
                    }
                }

                MessageFromPaymentsEventRaised(errorMessage);

                IsEnabledCancelled = true;
            }
        }

        /// <summary>
        /// Handles an approved manual authorization: it reports the payment to the server and,
        /// without waiting for that reply, updates the local payment details from a response object
        /// it builds itself.
        /// </summary>
        public async void CardConnectAuthCompleteEvent(CCAuthResponse cCAuthResponse)
        {

            MessageFromPaymentsEventRaised("Payment response has been received.");

            ApplicationLogger.Info("CardConnectAuthCompleteEvent : Call");
            ApplicationLogger.Info("CardConnectAuthCompleteEvent : Order ID 1- " + POSOrder?.ID);

            try
            {
                if (cCAuthResponse != null && cCAuthResponse.respstat.Equals("A"))
                {
                    AuthResponse response = new AuthResponse
                    {
                        CardConnectApprovalCode = cCAuthResponse.authcode,
                        CardConnectSTIN = "CardConnectToken:",
                        CardConnectJsonResponse = JsonConvert.SerializeObject(cCAuthResponse),
                        CardholderName = "",
                        CardConnectToken = cCAuthResponse.token,
                        CardConnectRetref = cCAuthResponse.retref,
                        PaymentStatus = "success",
                        AmountPaid = PendingAmount,
                        CardType = CardConnectPaymentHandler.GetCardBrand(cCAuthResponse?.binInfo?.product),
                        CardPresentType = PaymentModel.CardInfo.CardPresentType
                    };

                    MessageFromPaymentsEventRaised("Updating payment response on server...");

                    //Get the card connect account for this sale
                    CardConnectAccount selectedProfile = CommonFunctions.GetCardConnectAccountForSale();

                    PaymentRequestBody paymentMethodInfo = SetPaymentMethodsAfterCompleteV1(response, PendingAmount, "success", PaymentMethodEnum.CardConnectPayment, null, selectedProfile);

                    //After Payment Process completed, Initiate Ordercomplete REsponse
                    UpdatePaymentAfterComplete(paymentMethodInfo, PaymentCompleteEventRaised2);


                    // A local success response with Id 1, SequenceNumber 1 and type Charge is
                    // built from the authorization text and fed to UpdatePaymentDetailsOnPOSV1.
                    OrderPaymentResponseBody paymentDetailResponseBodyDetail = new OrderPaymentResponseBody()
                    {
                        Message = cCAuthResponse.resptext,
                        Record = new PaymentDetailResponse()
                        {
                            Id = 1,
                            OrderId = POSOrder.ID,
                            SequenceNumber = 1,
                            Status = "success",
                            Type = "Charge"
                        }
                    };

                    ApplicationLogger.Info("CardConnectAuthCompleteEvent : Order ID 2- " + POSOrder?.ID);
                    await UpdatePaymentDetailsOnPOSV1(paymentDetailResponseBodyDetail);

                    ApplicationLogger.Info("CardConnectAuthCompleteEvent : Order ID 3- " + POSOrder?.ID);

                    ResetPaymentSequenceCount();
                }
                else
                {
                    // The default text is kept unless the authorization response has a non-empty
                    // resptext.
                    string returnErrorMessage = "Unknown error occurred: Empty response received";

                    if (cCAuthResponse != null && !string.IsNullOrEmpty(cCAuthResponse.resptext))
                    {
                        returnErrorMessage = cCAuthResponse.resptext;
                    }

                    IsEnabledCancelled = true;

                    MessageFromPaymentsEventRaised(returnErrorMessage);
                }
            }
            catch (Exception ex)
            {
                // Any exception here shows its own message and enables cancel.
                IsEnabledCancelled = true;

                MessageFromPaymentsEventRaised(ex.Message);
            }
        }

        /// <summary>
        /// Server callback on the manual path: any non-null Record saves the payment and places the
        /// order, and the record's Status is not checked here.
        /// </summary>
        public async void PaymentCompleteEventRaised2(OrderPaymentResponseBody paymentResponse, GenericReturnResult genericReturnResult)
        {

            MessageFromPaymentsEventRaised("Payment response has been updated on server.");

            ApplicationLogger.Info("PaymentCompleteEventRaised2 : Order ID 1- " + POSOrder?.ID);
            ApplicationLogger.Info("PaymentCompleteEventRaised2 : Payment ID 1- " + paymentResponse?.Record?.Id);

            if (paymentResponse != null && paymentResponse.Record != null)
            {
                //Save all info of the payment
                await UpdatePaymentDetailsOnPOSV1(paymentResponse);

                MessageFromPaymentsEventRaised("Finalizing Order");

                PlaceOrder3(
                    shouldPrintReceipt,
                    shouldPrintMarchantReceipt,
                    shouldPrintCustomerReceipt
                );
                ApplicationLogger.Info("PaymentCompleteEventRaised2 : Order ID 2- " + POSOrder?.ID);
            }
            else
            {
                IsEnabledCancelled = true;

                string errorMessage = "";

                // Error text order: the response's Message, then the ErrorMessage of
                // genericReturnResult, then a fixed text.
                if (paymentResponse != null && !string.IsNullOrEmpty(paymentResponse.Message))
                {
                    errorMessage = paymentResponse.Message;
                }

                else
                {
                    if (genericReturnResult?.ErrorMessage() != null && !string.IsNullOrEmpty(genericReturnResult?.ErrorMessage()))
                    {
                        errorMessage = genericReturnResult?.ErrorMessage();
                    }
                    else
                    {
                        errorMessage = "Unknown error occurred: Empty response received";
                    }
                }

                MessageFromPaymentsEventRaised(errorMessage);
            }
        }

        /// <summary>
        /// Puts each error message from the Auth failure on its own line, using a generic text when
        /// the built message is empty, then logs it, shows it and enables cancel.
        /// </summary>
        public void CardConnectPaymentErrorEvent(AuthErrorResponse paymentResponse)
        {
            StringBuilder returnErrorMessage = new StringBuilder();

            foreach (var error in paymentResponse.errors)
            {
                returnErrorMessage.AppendLine(error.message);
            }

            if (string.IsNullOrEmpty(returnErrorMessage.ToString()))
            {
                returnErrorMessage.AppendLine("Internal Server Error Occurred");
            }

            ApplicationLogger.Error("OrderViewViewModel - CardConnectPaymentErrorEvent");
            ApplicationLogger.Error(returnErrorMessage.ToString());
            ApplicationLogger.Info("CardConnectPaymentErrorEvent : Order ID - " + POSOrder?.ID);

            IsEnabledCancelled = true;
            MessageFromPaymentsEventRaised(returnErrorMessage.ToString());
        }
        #endregion

        #region CreateOrder
        /// <summary>
        /// Callback of CreateOrder5: when the server returns an order with a positive ID it stores
        /// the order and starts the chosen payment path on the UI thread; otherwise it shows an
        /// error.
        /// </summary>
        private void OrderCreatedForCardConnectPayments(
            POSOrder posOrder,
            CreateOrderRequestChargeNowDetails createOrderRequestChargeNowDetails,
            CreateOrderResponseBody orderResponse,
            GenericReturnResult genericReturnResult
        )
        {
            try
            {
                ApplicationLogger.Info("Order has been created and payment process initiated");
                ApplicationLogger.Info("OrderCreatedForCardConnectPaymentsSinglePayment : Order ID 1 - " + orderResponse?.Record?.ID);

                // A positive record ID is the only success test, so a response without a record or
                // with ID 0 goes to the error branch.
                if (
                        orderResponse != null
                        && orderResponse.Record != null
                        && orderResponse.Record.ID > 0
                    )
                {
                    // Already applied payments are taken from this instance's POSOrder, not from
                    // the posOrder argument.
                    AlreadyAppliedPayments = POSOrder.PaymentMethods2;

                    ApplicationLogger.Info("OrderCreatedForCardConnectPaymentsSinglePayment : Order ID 2 - " + POSOrder?.ID);

                    ApplicationLogger.Info("OrderCreatedForCardConnectPaymentsSinglePayment : Order ID 3 - " + POSOrder?.ID);

                    ApplicationData.Instance.UpdatePOSOrder(POSOrder);

                    ApplicationLogger.Info("OrderCreatedForCardConnectPaymentsSinglePayment : Order ID 4 - " + POSOrder?.ID);
                    // BeginInvoke queues the refresh and the payment start on the UI dispatcher,
                    // so they run after this callback returns and the selected order is refreshed
                    // before payment starts.
                    Application.Current.Dispatcher.BeginInvoke
                    (
                        new Action(() =>
                        {
                            ApplicationData.Instance.OrderViewModel.RefreshSelectedOrder();

                            if (!IsManualPay)
                            {
                                CardConnectPaymentStartEventRaised();
                            }
                            else
                            {
                                CardConnectManualPaymentStartEventRaised();
                            }
                        })
                    );

                }
                else
                {
                    IsEnabledCancelled = true;

                    // Uses the order response's Message when present, and otherwise logs and shows
                    // the ErrorMessage of genericReturnResult.
                    if (orderResponse != null && !string.IsNullOrEmpty(orderResponse.Message))
                    {
                        MessageFromPaymentsEventRaised(orderResponse.Message);
                    }
                    else
                    {
                        string message = genericReturnResult?.ErrorMessage();
                        ApplicationLogger.Error(message);
                        MessageFromPaymentsEventRaised(message);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception while handling the order response enables cancel and shows the
                // exception message.
                IsEnabledCancelled = true;

                ApplicationLogger.Error($"Exception : ");
                ApplicationLogger.Error(ex);
                MessageFromPaymentsEventRaised(ex.Message);
            }
        }
        #endregion
    }
}
