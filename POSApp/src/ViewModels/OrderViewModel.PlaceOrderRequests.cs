/*
 * Places orders whose payment is an event deposit, a credit voucher, a custom payment or a room
 * charge, and opens the modal windows for charge-now card payments. The voucher and signing paths
 * first send a GET with the bearer token through RestSharp's ExecuteAsync. They do UI work inside
 * Application.Current.Dispatcher.BeginInvoke. On success they fill the matching PaymentMethods2
 * entry and hand the request to PlaceOrder2 with the receipt flags from paymentModeWindow. Most
 * failure paths alert the user and publish TransactionProcessEvent with false; some also publish
 * POSOrderPlacedSuccessfullyEvent with null for tee-sheet quick pay or cash charge-now orders. The
 * methods share POSOrder, PaymentModel and the tSWPaymentOption field.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.ApplicationModules.Logging;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.DialogWindows;
using POSApp.Events;
using POSApp.Extensions;
using POSApp.ViewModels.Payment;
using POSApp.Views;
using RestSharp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Dynamic;
using System.Net;
using System.Windows;
using POSApp.ApplicationModules;
using POSApp.Helpers;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification
    {

        #region Place Order request

        /// <summary>
        /// Asks the server to sign the order already created, using
        /// POSOrder.CreateOrderResponseBody.Record.ID, and places it only when the reply is OK with
        /// Status 1. CreateOrderResponseBody and its Record must be set before the call, because
        /// the URL is built from them before any request goes out.
        /// </summary>
        private void ConfigureAndSendOrder(POSApp.Data.DataModels.CreateOrderRequestBody orderRequestBody, PaymentModeWindow paymentModeWindow, List<PaymentMethods2> alreadyAppliedPayments)
        {
            var xmlSigningURL = ApiUrls.XMLSigningURL(POSOrder.CreateOrderResponseBody.Record.ID.ToString());

            var client = new RestClient(xmlSigningURL);
            var request = new RestRequest(Method.GET);
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("Authorization", "Bearer " + ApplicationData.Instance.Token?.AccessToken);

            // The callback's UI work is marshalled through the dispatcher, so alerts and
            // PlaceOrder2 run on the UI thread and not on the thread that delivers the response.
            client.ExecuteAsync(request, response =>
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // Only Status and Message of this parsed reply are read, and they are read
                    // inside the dispatched action.
                    var responseData = JsonConvert.DeserializeObject<FennotraChorumPOSResponse>(response.Content);
                    object responses = JsonConvert.DeserializeObject(response.Content);

                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        if (responseData.Status == 1)
                        {
                            // The receipt flags are read from paymentModeWindow when the reply
                            // arrives, not when the method was called, so later changes to that
                            // window take effect.
                            PlaceOrder2(orderRequestBody, paymentModeWindow.ShouldPrintReciept, paymentModeWindow.ShouldPrintMerchantReceipt, paymentModeWindow.ShouldPrintCustomerReceipt, alreadyAppliedPayments);
                        }
                        else
                        {
                            AlertManager.ShowAlert(responseData.Message);
                        }
                    }));
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        // A non-OK status shows only a generic alert; this path publishes no
                        // TransactionProcessEvent and does not end transaction processing.
                        AlertManager.ShowAlert("failed!");
                    }));
                }
            });
        }

        #region Place Order with Event Deposit
        /// <summary>
        /// Prepare request to create the order with payment method as - event deposit.
        /// </summary>
        /// <param name="orderRequestBody">Order request to be placed</param>
        /// <param name="eventIdWindow">Window holding the entered event id</param>
        /// <param name="serviceCharge">Service charge on POSOrder</param>
        /// <param name="paymentModeWindow">Window holding the receipt printing options</param>
        /// <param name="alreadyAppliedPayments">Payments already applied to the order</param>
        public void PlaceOrderWithRestrictedAmountVoucher(POSApp.Data.DataModels.CreateOrderRequestBody orderRequestBody, EventIdWindow eventIdWindow,
            double serviceCharge, PaymentModeWindow paymentModeWindow, List<PaymentMethods2> alreadyAppliedPayments)
        {
            // The request is marked as an event payment before the availability check, so it keeps
            // this type even when the voucher is rejected.
            orderRequestBody.PaymentType = CommonConstants.PaymentMethod.EventIdPayment;

            // Availability is checked for the request's customer against the event-id subtotal,
            // which GetOrderSubTotalForEventId computes from serviceCharge.
            var CreditVoucherAvailabilityURL = ApiUrls.CreditVoucherAvailabilityURL(orderRequestBody.CustomerId, POSOrder.GetOrderSubTotalForEventId(serviceCharge));
            var client = new RestClient(CreditVoucherAvailabilityURL);
            var request = new RestRequest(Method.GET);
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("Authorization", "Bearer " + ApplicationData.Instance.Token?.AccessToken);
            ApplicationLogger.Info("PlaceOrderWithRestrictedAmountVoucher: Credit Voucher Availability API URL: " + CreditVoucherAvailabilityURL);

            ApplicationLogger.Info("PlaceOrderWithRestrictedAmountVoucher: Credit Voucher Availability API Called at: " + DateTime.Now);
            // The response has three outcomes: 401 logs the user out, OK is decided on the UI
            // thread, and any other status goes to the shared error handler.
            client.ExecuteAsync(request, response =>
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Processing is finished before logout so the UI is not left in the processing
                    // state once the session ends.
                    TransactionProcessingFinished2();

                    LogoutonUnAuthorizedAccess();

                    EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);

                    return;
                }
                else if (response.StatusCode == HttpStatusCode.OK)
                {
                    // Processing ends as soon as an OK arrives, before parsing; the rejection
                    // branch calls TransactionProcessingFinished2 a second time.
                    TransactionProcessingFinished2();

                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            var response2 = JsonConvert.DeserializeObject<CreditVoucherAvailabilityResponse>(response.Content);
                            // The && order matters: Record is read only after Status equals 1, so
                            // a failed reply with no record does not reach Availabilty.
                            if (response2.Status == 1 && response2.Record.Availabilty)
                            {
                                orderRequestBody.PaymentType = CommonConstants.PaymentMethod.EventIdPayment;

                                // CreatePaymentMethodOrder builds the method list. The loop gives
                                // a payload only to entries of type "event_deposit": amount 0 and
                                // the event id typed into eventIdWindow. Other entries keep their
                                // payment unchanged.
                                orderRequestBody.PaymentMethods2 = CreatePaymentMethodOrder("event_deposit");

                                foreach (var p in orderRequestBody.PaymentMethods2)
                                {
                                    if (p.Type == "event_deposit")
                                    {
                                        var payload = new { amount = 0, voucher_number = eventIdWindow.EventId };
                                        p.Payment = payload;
                                    }
                                }

                                PlaceOrder2(orderRequestBody, paymentModeWindow.ShouldPrintReciept, paymentModeWindow.ShouldPrintMerchantReceipt, paymentModeWindow.ShouldPrintCustomerReceipt, alreadyAppliedPayments);
                            }
                            else
                            {
                                // Rejection shows the server message and clears the processing
                                // event. For tee-sheet quick pay or cash charge-now orders it also
                                // publishes the placed event with null, which requires
                                // EventAggregator to be set.
                                System.Windows.MessageBox.Show(response2.Message, "Fenvoria", System.Windows.MessageBoxButton.OK, MessageBoxImage.Warning);
                                EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
                                if (POSOrder.ISQuickPayFromTeeSheet || POSOrder.ISCashChargeNowPayment)
                                {
                                    if (EventAggregator != null)
                                    {
                                        EventAggregator.GetEvent<POSOrderPlacedSuccessfullyEvent>().Publish(null);
                                    }
                                }

                                TransactionProcessingFinished2();
                            }

                        }));
                }
                else
                {
                    // This branch runs directly on the callback thread, not through the
                    // dispatcher, and does the same cleanup as a rejected voucher.
                    HandleUnprocessableResponseErrorMessage(alertUser: true);
                    EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
                    if (POSOrder.ISQuickPayFromTeeSheet || POSOrder.ISCashChargeNowPayment)
                    {
                        if (EventAggregator != null)
                        {
                            EventAggregator.GetEvent<POSOrderPlacedSuccessfullyEvent>().Publish(null);
                        }
                    }

                    TransactionProcessingFinished2();
                }
            });
        }
        #endregion

        #region Place Order with Custom Payment Methods
        /// <summary>
        /// Prepare request to create the order with payment method as - Custom payment method.
        /// </summary>
        /// <param name="orderRequestBody">Order request to be placed</param>
        /// <param name="customPaymentModeWindow">Window holding the payment identifier</param>
        /// <param name="paymentModeWindow">Window holding the selected custom payment type and receipt options</param>
        /// <param name="alreadyAppliedPayments">Payments already applied to the order</param>
        public void PlaceOrderWithCustomPay(POSApp.Data.DataModels.CreateOrderRequestBody orderRequestBody, CustomPaymentModeWindow customPaymentModeWindow, PaymentModeWindow paymentModeWindow, List<PaymentMethods2> alreadyAppliedPayments)
        {
            // The payment type is set before validation, so a blank identifier leaves the request
            // marked as custom even though no order is placed.
            orderRequestBody.PaymentType = CommonConstants.PaymentMethod.CustomPayment;

            // A blank or whitespace-only identifier stops here with a warning and leaves
            // customPaymentModeWindow open so the user can correct it.
            if (string.IsNullOrWhiteSpace(customPaymentModeWindow.TextBoxCustomPaymentIdentifier.Text))
            {
                MessageBox.Show("Please enter Payment Identifier!", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            orderRequestBody.CustomPaymentIdentifier = customPaymentModeWindow.TextBoxCustomPaymentIdentifier.Text;

            orderRequestBody.PaymentMethods2 = CreatePaymentMethodOrder("custom");
            // SelectedCustomPaymentType must not be null, because the payload below reads its Id.
            orderRequestBody.CustomPaymentTypes = paymentModeWindow.SelectedCustomPaymentType;

            foreach (var p in orderRequestBody.PaymentMethods2)
            {
                if (p.Type == "custom")
                {
                    // Each "custom" entry gets amount 0 plus the selected type id and the
                    // identifier text; entries of other types are not changed.
                    var payload = new { amount = 0, custom_payment_type = paymentModeWindow.SelectedCustomPaymentType.Id, custom_payment_identifier = customPaymentModeWindow.TextBoxCustomPaymentIdentifier.Text };
                    p.Payment = payload;
                }
            }

            // PlaceOrder2 is called synchronously on the calling thread, and the identifier window
            // closes only after it returns.
            PlaceOrder2(orderRequestBody, paymentModeWindow.ShouldPrintReciept, paymentModeWindow.ShouldPrintMerchantReceipt, paymentModeWindow.ShouldPrintCustomerReceipt, alreadyAppliedPayments);

            customPaymentModeWindow.Close();
        }
        #endregion

        #region Place Order with TSW Payment
        /// <summary>
        /// The room-charge window whose selected room and note the TSW payment uses.
        /// </summary>
        private TSWPaymentOption tSWPaymentOption;



        /// <summary>
        /// Prepare request to create the order with payment method as - room charge.
        /// </summary>
        /// <param name="orderRequestBody">Order request to be placed</param>
        /// <param name="tswPaymentOptionViewModel">View model that charges the selected room</param>
        /// <param name="orderResponse">Created order</param>
        /// <param name="paymentModeWindow">Window holding the selected custom payment type and receipt options</param>
        /// <param name="alreadyAppliedPayments">Payments already applied to the order</param>
        public void PlaceOrderWithTswPay(POSApp.Data.DataModels.CreateOrderRequestBody orderRequestBody, TSWPaymentOptionViewModel tswPaymentOptionViewModel, Data.DataModels.CreateOrderResponseBody orderResponse, PaymentModeWindow paymentModeWindow, List<PaymentMethods2> alreadyAppliedPayments)
        {
            // The order's answer has arrived: the room charge's progress notice closes.
            tSWPaymentOption.TransactionProcessPopup?.Close();
            // Room selection and note come from the tSWPaymentOption field, not from a parameter,
            // so that field must be assigned before this method runs; without a room the user is
            // warned and the window stays open.
            if (tSWPaymentOption.SelectedRoom == null)
            {
                MessageBox.Show("Please select room", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // RoomCharge runs synchronously. Its result is used only when the view model's
            // IsRoomchargeSucess flag is true afterwards; otherwise the method ends without
            // placing the order or closing the window.
            POSApp.Data.DataModels.TswRoomResponseData tsw = tswPaymentOptionViewModel.RoomCharge(orderResponse, tSWPaymentOption.SelectedRoom);
            if (tswPaymentOptionViewModel.IsRoomchargeSucess)
            {
                // Copying the created order's ID makes PlaceOrder2 apply the payment to that
                // existing order.
                orderRequestBody.ID = orderResponse.Record.ID;
                orderRequestBody.PaymentMethods2 = CreatePaymentMethodOrder("custom");
                orderRequestBody.CustomPaymentTypes = paymentModeWindow.SelectedCustomPaymentType;

                // The selected room and the charge record are bundled into one object and
                // serialized, so the payload's tsw field carries them as a JSON string nested
                // inside the request.
                dynamic tsw_request = new ExpandoObject();
                tsw_request.request = tSWPaymentOption.SelectedRoom;
                tsw_request.response = tsw.Record;

                string roomjson = JsonConvert.SerializeObject(tsw_request);

                foreach (var p in orderRequestBody.PaymentMethods2)
                {
                    if (p.Type == "custom")
                    {
                        // folioLineItem is read from tsw.Record through dynamic binding, so the
                        // member is resolved only at run time.
                        var payload = new
                        {
                            amount = 0,
                            custom_payment_type = paymentModeWindow.SelectedCustomPaymentType.Id,
                            details = ((dynamic)tsw.Record).folioLineItem,
                            note = tSWPaymentOption.TextBoxNote.Text,
                            tsw = roomjson
                        };
                        p.Payment = payload;
                    }
                }

                PlaceOrder2(orderRequestBody, paymentModeWindow.ShouldPrintReciept, paymentModeWindow.ShouldPrintMerchantReceipt, paymentModeWindow.ShouldPrintCustomerReceipt, alreadyAppliedPayments);
                // The room-charge window closes only after a successful charge and after
                // PlaceOrder2 returns.
                tSWPaymentOption.Close();
            }

        }
        #endregion

        #endregion

        #region Charge Now Payment
        /// <summary>
        /// Opens the CardConnect charge-now dialog modally over the main window with the order's
        /// pending amount and receipt flags. The boolean argument is false here, while the
        /// manual-card path passes true in that position.
        /// </summary>
        private void ShowCardConnectChargeNowPayment(CreateOrderRequestChargeNowDetails createOrderRequestChargeNowDetails)
        {
            new CardConnectPaymentViewV1(POSOrder, null, PendingAmount, EventAggregator, null, IsshouldPrintReceipt, IsshouldPrintMarchantReceipt, IsshouldPrintCustomerReceipt, false, PaymentModel, createOrderRequestChargeNowDetails)
            {
                Owner = Application.Current.MainWindow,
                Topmost = true
            }.ShowDialog();
        }

        /// <summary>
        /// Clover counterpart of the CardConnect dialog, built from the same order, amount, receipt
        /// flags and PaymentModel.
        /// </summary>
        private void ShowCloverChargeNowPayment(CreateOrderRequestChargeNowDetails createOrderRequestChargeNowDetails)
        {
            new CloverConnectPaymentViewV1(POSOrder, null, PendingAmount, EventAggregator, null, IsshouldPrintReceipt, IsshouldPrintMarchantReceipt, IsshouldPrintCustomerReceipt, PaymentModel, createOrderRequestChargeNowDetails)
            {
                Owner = Application.Current.MainWindow,
                Topmost = true
            }.ShowDialog();
        }

        /// <summary>
        /// The result is matched by its string form. Only "CardConnectManualWithoutConvenienceFee"
        /// sets the order flag; this method never clears the flag, it only sets it.
        /// </summary>
        private void LaunchManualCardChargeNowPaymentForMode(PaymentModeWindow paymentModeWindow, int registerTabNumber, CreateOrderRequestChargeNowDetails createOrderRequestChargeNowDetails)
        {
            if (paymentModeWindow.Result.ToString() == "CardConnectManualWithoutConvenienceFee")
            {
                POSOrder.isSelectedManualCardWithoutConvenienceFees = true;
            }

            LaunchManualCardChargeNowPayment(registerTabNumber, createOrderRequestChargeNowDetails);
        }

        private void LaunchManualCardChargeNowPayment(int registerTabNumber, CreateOrderRequestChargeNowDetails createOrderRequestChargeNowDetails)
        {
            // The manual card window is its own DataContext, and ShowDialog blocks until the user
            // closes it.
            ManualCardWindowCardConnectIFrame manualCardWindow = new ManualCardWindowCardConnectIFrame(POSOrder.Customer, registerTabNumber, POSOrder);
            manualCardWindow.Owner = Application.Current.MainWindow;
            manualCardWindow.DataContext = manualCardWindow;
            manualCardWindow.ShowDialog();

            // On Ok, a fresh PaymentsViewModel replaces PaymentModel and carries the entered card
            // data. For anonymous orders the cardholder's first and last names are written onto
            // the order's customer.
            if (manualCardWindow.Result == CardSwipeDialogResult.Ok)
            {
                PaymentModel = new PaymentsViewModel();
                PaymentModel.CardInfo = manualCardWindow.CCInformation;
                if (POSOrder.IsOrderAnonymous())
                {
                    POSOrder.Customer.FirstName = manualCardWindow.GetCardHolderFirstName();
                    POSOrder.Customer.LastName = manualCardWindow.GetCardHolderLastName();
                }

                ApplicationLogger.Info("LaunchPaymentMethodOptionsWindow : Order ID - " + Order?.ID);

                // The payment dialog is queued on the dispatcher, so it opens after this method
                // returns and after the selected order is refreshed.
                Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    ApplicationData.Instance.OrderViewModel.RefreshSelectedOrder();
                    new CardConnectPaymentViewV1(POSOrder, null, PendingAmount, EventAggregator, null, IsshouldPrintReceipt, IsshouldPrintMarchantReceipt, IsshouldPrintCustomerReceipt, true, PaymentModel, createOrderRequestChargeNowDetails)
                    {
                        Owner = Application.Current.MainWindow,
                        Topmost = true
                    }.ShowDialog();
                }));
                // Returning here skips the cancel handling below, which runs only when the card
                // window did not end with Ok.
                return;
            }

            // If the card entry was cancelled for a tee-sheet quick pay or cash charge-now order,
            // both events are published, but only when EventAggregator is set; other orders
            // publish nothing.
            if (POSOrder.ISQuickPayFromTeeSheet || POSOrder.ISCashChargeNowPayment)
            {
                if (EventAggregator != null)
                {
                    EventAggregator.GetEvent<POSOrderPlacedSuccessfullyEvent>().Publish(null);
                    EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
                }
            }
        }
        #endregion

        public void PlaceOrderWithGenericVoucher(POSApp.Data.DataModels.CreateOrderRequestBody orderRequestBody, PaymentModeWindow paymentModeWindow, List<PaymentMethods2> alreadyAppliedPayments)
        {
            // With no customer on the order the method returns silently: no request, no alert, no
            // event.
            if ((Data.DataModels.Customer)POSOrder.Customer == null) { return; }

            // Price picks the amount to check: a billing-account customer is checked against
            // PendingAmount, for example 40, and any other customer against
            // OrderSubTotalForEventId.
            var Price = POSOrder.PendingAmount;
            if (!((Data.DataModels.Customer)POSOrder.Customer).IsBillingAccountInPOS)
            {
                Price = POSOrder.OrderSubTotalForEventId;
            }

            var CreditVoucherAvailabilityURL = ApiUrls.CreditVoucherAvailabilityURL(orderRequestBody.CustomerId, Price);
            var client = new RestClient(CreditVoucherAvailabilityURL);
            var request = new RestRequest(Method.GET);
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("Authorization", "Bearer " + ApplicationData.Instance.Token?.AccessToken);

            client.ExecuteAsync(request, response =>
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Unlike the event-deposit path, a 401 here does not call
                    // TransactionProcessingFinished2 before logging out.
                    LogoutonUnAuthorizedAccess();

                    EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);

                    return;
                }
                else if (response.StatusCode == HttpStatusCode.OK)
                {
                    // The payment type is set on the callback thread before the reply is parsed,
                    // and it stays set if the voucher is rejected.
                    orderRequestBody.PaymentType = CommonConstants.PaymentMethod.CreditVoucherPayment;
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        var response2 = JsonConvert.DeserializeObject<CreditVoucherAvailabilityResponse2>(response.Content);
                        // The order is placed only when there is exactly one matching voucher and
                        // the server message is not the insufficient-balance text. Zero or several
                        // vouchers, or any other failure, show the server message and end the transaction.
                        if (response2.Status == 1 && response2.Record.Count == 1 && response2.Message != "Voucher balance insufficient")
                        {
                            // The single matching record supplies both VoucherId on the request
                            // and voucher_id in the "credit_voucher" payload.
                            orderRequestBody.VoucherId = response2.Record[0].Id;
                            orderRequestBody.PaymentMethods2 = CreatePaymentMethodOrder("credit_voucher");

                            foreach (var p in orderRequestBody.PaymentMethods2)
                            {
                                if (p.Type == "credit_voucher")
                                {
                                    var payload = new { amount = 0, voucher_id = response2.Record[0].Id };
                                    p.Payment = payload;
                                }
                            }

                            PlaceOrder2(orderRequestBody, paymentModeWindow.ShouldPrintReciept, paymentModeWindow.ShouldPrintMerchantReceipt, paymentModeWindow.ShouldPrintCustomerReceipt, alreadyAppliedPayments);

                            // StartTransactionProcessing runs only after PlaceOrder2 returns.
                            StartTransactionProcessing();
                        }
                        else
                        {
                            // Rejection alerts with the server message and clears the processing
                            // event; this path publishes no POSOrderPlacedSuccessfullyEvent.
                            AlertManager.ShowAlert(response2.Message);
                            EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
                        }

                    }));

                }
                else
                {
                    // Any other status goes to the shared error handler on the callback thread and
                    // then clears the processing event.
                    HandleUnprocessableResponseErrorMessage(alertUser: true);
                    EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
                }
            });

        }
    }
}
