/*
 * Runs one card payment on a Clover Connect device for a POS order, from creating the order to
 * placing it. The constructor creates or updates the order at once, and each step's callback
 * starts the next step: order created, then a pending payment record, then the device
 * authorization, then the device response event, then the server update of the payment, and
 * finally placing the order. Status messages go to the payment window at each step. The Cancel
 * command stays disabled while work is in progress, and each failure branch turns it back on. The
 * static device response event is subscribed just before the device call and cleared again when
 * the payment completes.
 */
using log4net.Config;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.ApplicationModules.Logging;
using POSApp.Common;
using POSApp.DataAccessHelper;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.RequestBody;
using POSApp.Data.DataModels.Sales;
using POSApp.Events;
using POSApp.Handler;
using POSApp.Models;
using POSApp.ViewModels.Payment;
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls.ScheduleView;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels
{
    /// <summary>
    /// NonShared creation makes MEF build a new instance for each import, so each payment window
    /// gets its own view model state.
    /// </summary>
    [Export(typeof(CloverConnectPaymentViewV1Model))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CloverConnectPaymentViewV1Model : PaymentBaseViewModelV1
    {
        /// <summary>
        /// Bound to the window's Cancel button and set to run OnCancelled in the constructor.
        /// </summary>
        public ICommand CancelledCommand { get; set; }

        /// <summary>
        /// Keeps the last device response so that the completion step can read the cardholder name
        /// after the server update returns.
        /// </summary>
        public CloverConnectResponsecustom CloverConnectPaymentsResponse
        {
            get
            {
                return GetPropertyValue<CloverConnectResponsecustom>("CloverConnectPaymentsResponse");
            }
            set
            {
                SetPropertyValue<CloverConnectResponsecustom>(value, "CloverConnectPaymentsResponse");
            }
        }

        /// <summary>
        /// All state is assigned before CreateOrder5 runs, because its callback and every later
        /// step read PendingAmount, POSOrder, EventAggregator, the print flags and PaymentWindow.
        /// The payment flow starts right away, and its result comes back through
        /// OrderCreatedForCloverConnectPayments.
        /// </summary>
        public CloverConnectPaymentViewV1Model(POSOrder pPOSOrder, CreateOrderResponseBody pOrderResponse, System.Windows.Window pCloverConnectPaymentViewV1, decimal pPendingAmount, IEventAggregator pEventAggregator, CreateOrderRequestBody pOrderRequestBody, bool pShouldPrintReceipt, bool pIsshouldPrintMarchantReceipt, bool pIsshouldPrintCustomerReceipt, PaymentsViewModel pPaymentModel, CreateOrderRequestChargeNowDetails pcreateOrderRequestChargeNowDetails)
        {
            MessageFromPaymentsEventRaised("Order has been created / updated and payment process has been started.");
            PaymentModel = pPaymentModel;
            this.applicationData = ApplicationData.Instance;
            PendingAmount = pPendingAmount;
            EventAggregator = pEventAggregator;
            CreateOrderRequestChargeNowDetails = pcreateOrderRequestChargeNowDetails;
            PaymentWindow = pCloverConnectPaymentViewV1;
            // Cancel stays disabled until a step fails, so the window can't be closed while a
            // request is in flight.
            IsEnabledCancelled = false;
            shouldPrintReceipt = pShouldPrintReceipt;
            shouldPrintMarchantReceipt = pIsshouldPrintMarchantReceipt;
            shouldPrintCustomerReceipt = pIsshouldPrintCustomerReceipt;
            POSOrder = pPOSOrder;
            CancelledCommand = new DelegateCommand(OnCancelled);
            CreateOrder5(POSOrder, pcreateOrderRequestChargeNowDetails, null, OrderCreatedForCloverConnectPayments);
        }

        /// <summary>
        /// This method is called when cancelled button is pressed.
        /// </summary>
        public void OnCancelled()
        {
            // With no window there is nothing to close, so no log is written and no event is
            // published.
            if (PaymentWindow != null)
            {
                CloverConnectPaymentsPaymentCancelled();
                // Quick-pay tee sheet orders and cash charge-now orders publish the order-placed
                // event with a null payload when cancelled. Other orders only close the window.
                if ((POSOrder.ISQuickPayFromTeeSheet == true || POSOrder.ISCashChargeNowPayment == true) && EventAggregator != null)
                {
                    EventAggregator.GetEvent<POSOrderPlacedSuccessfullyEvent>().Publish(null);
                }
                PaymentWindow.Close();
            }
        }

        /// <summary>
        /// This method is called on cancel clover payment.
        /// </summary>
        public void CloverConnectPaymentsPaymentCancelled()
        {
            // Only writes a log entry. It doesn't undo any payment record already created on the
            // server.
            ApplicationLogger.Info("Clover - Payment process has been cancelled!");
        }
        private void OrderCreatedForCloverConnectPayments(POSOrder posOrder, CreateOrderRequestChargeNowDetails createOrderRequestChargeNowDetails, CreateOrderResponseBody orderResponse, GenericReturnResult genericReturnResult)
        {
            try
            {
                ApplicationLogger.Info("Order has been created and payment process initiated");
                ApplicationLogger.Info("OrderCreatedForCloverConnectPayments : Order ID 1 - " + orderResponse?.Record?.ID);
                // The order counts as created only when the response has a record with a positive
                // ID. Any other case enables Cancel and shows an error.
                if (orderResponse != null && orderResponse.Record != null && orderResponse.Record.ID > 0)
                {
                    // The snapshot comes from this view model's POSOrder, not from the posOrder
                    // parameter passed to the callback.
                    AlreadyAppliedPayments = POSOrder.PaymentMethods2;

                    ApplicationLogger.Info("OrderCreatedForCloverConnectPayments : Order ID 2 - " + POSOrder?.ID);
                    ApplicationLogger.Info("OrderCreatedForCloverConnectPayments : Order ID 3 - " + POSOrder?.ID);

                    ApplicationData.Instance.UpdatePOSOrder(POSOrder);
                    ApplicationLogger.Info("OrderCreatedForCloverConnectPayments : Order ID 4 - " + POSOrder?.ID);

                    // Queued on the WPF dispatcher, so the order view refresh and the start of the
                    // device payment run on the UI thread. Control returns here before they run.
                    Application.Current.Dispatcher.BeginInvoke((Action)(()=>
                    {
                         ApplicationData.Instance.OrderViewModel.RefreshSelectedOrder();
                        CloverConnectPaymentStartEventRaised();
                    }));
                }
                else
                {
                    IsEnabledCancelled = true;
                    // The server's own message takes priority. When it is absent, the generic
                    // result's error text is logged and shown.
                    if(orderResponse != null && !String.IsNullOrEmpty(orderResponse.Message))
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
            catch (Exception exception)
            {
                // Any exception while handling the order response also re-enables Cancel, so the
                // user can leave the window.
                IsEnabledCancelled = true;
                ApplicationLogger.Error("Exception : ");
                ApplicationLogger.Error(exception);
                MessageFromPaymentsEventRaised(exception.Message);
            }
        }

        private async void CloverConnectPaymentStartEventRaised()
        {
            await MessageFromPaymentsEventRaised("To create pending payment method Process has been started.");
            // The response event is static. Its handler list is cleared before subscribing so that
            // a handler left by an earlier payment doesn't also receive this device response.
            CloverConnectDataAccess.ClearAllDelegatesOfTheEventHandler();
            CloverConnectDataAccess.CloverConnectResponseEvent += new EventHandler(CloverConnectPaymentsResponseEventRaised);
            ApplicationLogger.Info("CloverConnectPaymentStartEventRaised - Initiate payment before complete process");

            ApplicationLogger.Info("CloverConnectPaymentStartEventRaised : Order ID 2: " + POSOrder.ID);
            ApplicationLogger.Info("CloverConnectPaymentStartEventRaised : Pending Amount : " + PendingAmount);

            // Builds the request for a pending Clover Connect payment of PendingAmount. The
            // server's reply arrives in StartCloverConnectPaymentsPaymentEventRaised.
            PaymentRequestBody paymentRequestBody = SetPaymentMethodsBeforeCompleteV1(PaymentMethodEnum.CloverConnectPayment, PendingAmount);
            InitiatePaymentBeforeComplete(paymentRequestBody, StartCloverConnectPaymentsPaymentEventRaised);
        }
        private async void StartCloverConnectPaymentsPaymentEventRaised(OrderPaymentResponseBody paymentResponse, GenericReturnResult genericReturnResult)
        {
            await MessageFromPaymentsEventRaised("Pending payment method has been created.");
            ApplicationLogger.Info("StartCloverConnectPaymentsPaymentEventRaised - Event raised payment process started.");
            ApplicationLogger.Info(paymentResponse?.Message);
            // Status 1 with a record means the pending payment exists. Only then is the device
            // asked to charge.
            if (paymentResponse != null && paymentResponse.Status == 1 && paymentResponse.Record != null)
            {
                ApplicationLogger.Info("UpdatePaymentDetailsOnPOSV1 - ");
                // Local payment details are updated from the server record before the device is
                // contacted.
                await UpdatePaymentDetailsOnPOSV1(paymentResponse);
                decimal amount = paymentResponse.Record.Amount;
                ApplicationLogger.Info("StartCloverConnectPaymentsPaymentEventRaised - Amount = " + amount);
                // The device is charged the recorded amount plus the card convenience fee. For
                // example, an amount of 50.00 with a fee of 1.50 gives 51.50, which is sent as the
                // string "51.50".
                this.PendingTotalAmountWithConvenience = amount + paymentResponse.Record.CreditCardConvenienceFee;
                ApplicationLogger.Info("StartCloverConnectPaymentsPaymentEventRaised - PendingTotalAmountWithConvenience = " + PendingTotalAmountWithConvenience);
                CloverConnectDataAccess cc = new CloverConnectDataAccess();
                // The server's TransactionKey is used as both the external payment ID and the
                // transaction key, which ties the device payment to the pending record. The
                // request is not final and asks for capture.
                CloverConnectAuthRequest requestBody = new CloverConnectAuthRequest
                {
                    externalPaymentId = paymentResponse.Record.TransactionKey,
                    TransactionKey = paymentResponse.Record.TransactionKey,
                    final = false,
                    capture = true,
                    deviceOptions = new deviceOptions
                    {
                        cardNotPresent = true,
                        cardEntryMethods = CloverConnectPaymentHandler.cardEntryMethods
                    },
                    amount = PendingTotalAmountWithConvenience.ToString()
                };
                await MessageFromPaymentsEventRaised("$" + PendingTotalAmountWithConvenience.ToString() + "  payment request has been initiated.");
                // The call is not awaited. Its outcome comes back through the
                // CloverConnectResponseEvent subscribed earlier.
                cc.AuthMachine(requestBody);
            }
            else
            {
                IsEnabledCancelled = true;
                string message = "";
                // The message is chosen in order: the server message, then the generic error text,
                // then a fixed fallback, so the user always sees some text.
                if (paymentResponse != null && !string.IsNullOrEmpty(paymentResponse.Message))
                {
                    message = paymentResponse.Message;
                }
                else
                {
                    message = genericReturnResult?.ErrorMessage();
                    if (string.IsNullOrEmpty(message))
                    {
                        message = "Empty response received from server.";
                    }
                }
                await MessageFromPaymentsEventRaised(message);
            }
        }
        /// <summary>
        /// Maps a device result to a POS payment status. Only the machine or manual success values
        /// give Success. Any other value, including null, gives Pending.
        /// </summary>
        private string GetCloverConnectPaymentsPaymentStatus(string resultMsg)
        {
            string pOSPaymentStatus = "";
            if (resultMsg == CLoverTransactionStatus.MachineSuccess || resultMsg == CLoverTransactionStatus.ManualSuccess)
            {
                pOSPaymentStatus = CommonConstants.PaymentMethodStatus.Success;
            }
            else
            {
                pOSPaymentStatus = CommonConstants.PaymentMethodStatus.Pending;
            }
            return pOSPaymentStatus;
        }
        private async void CloverConnectPaymentsResponseEventRaised(object response, EventArgs args)
        {
            // The device reports tips in hundredths. For example, a tipAmount of "250" becomes
            // 2.50.
            int bin = 100; //to divide by to get to decimal places
            await MessageFromPaymentsEventRaised("Payment response has been received.");
            ApplicationLogger.Error("Clover Connect - Received payment response after payment process complete.");

            if (response != null)
            {
                // The `as` cast turns a response of another type into null. That case goes to the
                // error branch below, which then has no message to show.
                CloverConnectPaymentsResponse = response as CloverConnectResponsecustom;

                if (CloverConnectPaymentsResponse?.paymentResponse != null)
                {
                    string cardPresentType = CloverConnectCardPresentTypes.CP;
                    // Manual PIN pad entry is recorded as card-not-present. Every other entry
                    // type, including a missing one, stays card-present.
                    if (CloverConnectPaymentsResponse?.paymentResponse?.payment?.cardTransaction?.entryType == "PINPAD_MANUAL_ENTRY")
                    {
                        cardPresentType = CloverConnectCardPresentTypes.CNP;
                    }

                    Decimal? tipamount = null;
                    decimal tipamountTemp;
                    // TryParse checks the text first, so the conversion below can't throw. A
                    // missing or non-numeric tip stays null.
                    if (Decimal.TryParse(CloverConnectPaymentsResponse?.paymentResponse?.payment?.tipAmount, out tipamountTemp))
                    {
                        tipamount = System.Convert.ToDecimal(CloverConnectPaymentsResponse?.paymentResponse?.payment?.tipAmount);
                    }

                    // A null tip compares as false and stays null. A zero tip stays 0 and is not
                    // divided.
                    if (tipamount > 0)
                    {
                        tipamount = tipamount / bin;
                    }

                    // Missing approval code and reference ID default to "N/A". AmountPaid is the
                    // response amount converted as it stands, without the hundredths scaling
                    // applied to the tip.
                    CloverConnectPaymentResponse CCP_REPSONSE = new CloverConnectPaymentResponse
                    {
                        CloverConnectApprovalCode = CloverConnectPaymentsResponse?.paymentResponse?.payment?.cardTransaction?.authCode ?? "N/A",
                        CloverConnectRetref = CloverConnectPaymentsResponse?.paymentResponse?.payment?.cardTransaction?.referenceId ?? "N/A",
                        CloverConnectJsonResponse = JsonConvert.SerializeObject(CloverConnectPaymentsResponse?.paymentResponse) ?? "N/A",
                        CloverConnectSTIN = "CloverConnectToken:" + CloverConnectPaymentsResponse?.paymentResponse?.payment?.cardTransaction?.token,
                        CloverConnectToken = CloverConnectPaymentsResponse?.paymentResponse?.payment?.cardTransaction?.token,
                        AmountPaid = Convert.ToDecimal(CloverConnectPaymentsResponse?.paymentResponse?.amount),
                        CardType = CloverConnectPaymentHandler.GetCardBrand(CloverConnectPaymentsResponse?.paymentResponse?.payment?.cardTransaction?.cardType),
                        CardPresentType = cardPresentType,
                        tipAmount = tipamount
                    };
                    // This status decides the completion path later. A Pending status reaches the
                    // server update but doesn't lead to PlaceOrder3.
                    string paymentStatus = GetCloverConnectPaymentsPaymentStatus(CloverConnectPaymentsResponse?.paymentResponse?.payment?.result);
                    ApplicationLogger.Info("Clover Connect - Payment status : " + paymentStatus);
                    ApplicationLogger.Info("Clover Connect - Set parameter after payment method created.");
                    // The Clover Connect account for the sale is read when the response arrives
                    // and sent with the payment update.
                    CloverConnectAccount cloverConnectAccount = CommonFunctions.GetCloverConnectAccountForSale();
                    ApplicationLogger.Info("CloverConnectPaymentsResponseEventRaised - SetPaymentMethodsAfterCompleteV1 called.");
                    // The base PendingAmount is passed here, not the total that includes the
                    // convenience fee.
                    PaymentRequestBody paymentRequestBody = SetPaymentMethodsAfterCompleteV1(CCP_REPSONSE, PendingAmount, paymentStatus, PaymentMethodEnum.CloverConnectPayment, null, null, cloverConnectAccount);
                    ApplicationLogger.Info("Clover Connect - After payment process complete, Update payment status.");
                    await MessageFromPaymentsEventRaised("Updating payment response on server...");
                    // The server's answer arrives in
                    // CloverConnectPaymentsPaymentCompleteEventRaised, which finishes the order or
                    // reports the failure.
                    UpdatePaymentAfterComplete(paymentRequestBody, CloverConnectPaymentsPaymentCompleteEventRaised);
                    ApplicationLogger.Info("CloverConnectPaymentsResponseEventRaised - UpdatePaymentAfterComplete called after.");
                }
                else
                {
                    string errorMessage = CloverConnectPaymentsResponse?.errorResponse?.message;
                    // A null or empty device error message falls back to the top-level Message of
                    // the response.
                    if(errorMessage == "" || errorMessage == null)
                    {
                        errorMessage = CloverConnectPaymentsResponse?.Message;
                    }
                    await MessageFromPaymentsEventRaised(errorMessage);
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
        /// This method is called when Clover Connect gives callback for payment complete.
        /// </summary>
        public async void CloverConnectPaymentsPaymentCompleteEventRaised(OrderPaymentResponseBody paymentResponse, GenericReturnResult genericReturnResult)
        {
            try
            {
                await MessageFromPaymentsEventRaised("Payment response has been updated on server.");
                ApplicationLogger.Info("CloverConnect - After payment complete received response.");
                // Status 1 with a record means the server accepted the update. Any other case
                // enables Cancel and shows the generic error text or a fixed fallback.
                if (paymentResponse != null && paymentResponse.Status == 1 && paymentResponse.Record != null)
                {
                    ApplicationLogger.Info("CloverConnectPaymentsPaymentCompleteEventRaised - Order ID 1- " + paymentResponse?.Record?.OrderId);
                    ApplicationLogger.Info("CloverConnectPaymentsPaymentCompleteEventRaised - POSOrder Order ID - " + POSOrder?.ID);
                    // Local payment details are synced with the server's final record before the
                    // payment status is checked.
                    await UpdatePaymentDetailsOnPOSV1(paymentResponse);
                    ApplicationLogger.Info("CloverConnectPaymentsPaymentCompleteEventRaised - Order ID 2- " + paymentResponse?.Record?.OrderId);

                    // Only a record with status Success finalizes the order. A Pending record
                    // shows the server's message and leaves Cancel enabled.
                    if (paymentResponse.Record != null && paymentResponse.Record.Status == CommonConstants.PaymentMethodStatus.Success)
                    {
                        string name = "";
                        if(CloverConnectPaymentsResponse?.paymentResponse?.payment != null)
                        {
                            name = CloverConnectPaymentsResponse?.paymentResponse?.payment?.cardTransaction?.cardholderName;
                        }
                        else
                        {
                            name = CloverConnectPaymentsResponse?.paymentResponse?.payment?.cardTransaction?.cardholderName;
                        }
                        // A null cardholder name becomes an empty string before the customer name
                        // is updated.
                        if (name == null)
                            name = "";
                        ApplicationLogger.Info("CloverConnect - Check order is anonymous and update customer name.");
                        ApplicationLogger.Info("CloverConnectPaymentsPaymentCompleteEventRaised - POSOrder ID 3- " + POSOrder?.ID);
                        // Only anonymous orders take the cardholder name. An empty Customer is
                        // created first when none exists, so the update has an object to write to.
                        if (POSOrder.IsOrderAnonymous())
                        {
                            if (POSOrder.Customer == null)
                                POSOrder.Customer = new Customer();
                            UpdateCustomerNameV1(POSOrder.Customer, name);
                            ApplicationLogger.Info("CloverConnect - Customer name has been Updated.");
                        }
                        ApplicationLogger.Info("CloverConnect - Reset payment sequence count.");
                        // The payment sequence count is reset before the order is placed.
                        ResetPaymentSequenceCount();
                        ApplicationLogger.Info("CloverConnectPaymentsPaymentCompleteEventRaised - Order ID 4- " + POSOrder?.ID);
                        // This message is not awaited, so placing the order starts without waiting
                        // for it.
                        MessageFromPaymentsEventRaised("Finalizing Order");
                        // Uses the receipt print flags given to the constructor.
                        PlaceOrder3(shouldPrintReceipt, shouldPrintMarchantReceipt, shouldPrintCustomerReceipt);
                        ApplicationLogger.Info("CloverConnectPaymentsPaymentCompleteEventRaised - Order ID 5- " + POSOrder?.ID);
                    }
                    else
                    {
                        IsEnabledCancelled = true;
                        await MessageFromPaymentsEventRaised(paymentResponse?.Message);
                        ApplicationLogger.Info(paymentResponse?.Message);
                    }
                }
                else
                {
                    IsEnabledCancelled = true;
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
                ApplicationLogger.Error("Exception :");
                ApplicationLogger.Error(ex.Message);
                IsEnabledCancelled = true;
                // Any exception in completion handling enables Cancel and shows a general message.
                // The exception's own message is only logged.
                await MessageFromPaymentsEventRaised("An internal error has occurred");
            }
            finally
            {
                // Runs on success, failure and exception alike, so no handler stays subscribed to
                // the static response event after this payment.
                CloverConnectDataAccess.ClearAllDelegatesOfTheEventHandler();
            }
        }
    }
}
