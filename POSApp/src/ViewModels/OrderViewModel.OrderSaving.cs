using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using POSApp.ApplicationModules;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using System.ComponentModel.Composition;
using POSApp.Models;
using POSApp.Data.DataModels;
using POSApp.Events;
using POSApp.Views;
using POSApp.ApplicationModules.Logging;
using POSApp.Data.DataModels.Sales;
using System.Windows;
using POSApp.ViewModels.Payment;
using POSApp.DialogWindows;
using System.Windows.Threading;
using Newtonsoft.Json;
using POSApp.Common;
using RestSharp;
using POSApp.Config;
using System.Threading;
using Telerik.Windows.Controls;
using System.Windows.Media;
using System.ServiceModel;
using log4net.Plugin;
using AuthorizeNet.Api.Contracts.V1;
using System.Drawing.Printing;
using System.Security.Policy;
using MTLIB;
using Customer = POSApp.Data.DataModels.Customer;
using POSApp.Printing;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel : PaymentBaseViewModel, System.ComponentModel.Composition.IPartImportsSatisfiedNotification
    {
        private void InitiateAuthorizeNetHIDCardSwipe(CreateOrderRequestBody order, CardData cardData, AuthorizeNetAccount authorizeNetAccount, bool shouldPrintReceipt)
        {
            createTransactionResponse response  = null;
            StartTransactionProcessing2();
            try
            {
                response = this.PayWithAuthorizeNetHIDCardSwipe(POSOrder.Customer, order.GrandTotal, cardData, authorizeNetAccount);
            }
            catch (Exception e)
            {
                // Processing state is cleared and the failure event published before the dialog,
                // because MessageBox.Show blocks until dismissed.
                TransactionProcessingFinished2();
                EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
                MessageBox.Show(e.Message);
                return;
            }
            TransactionProcessingFinished2();
            if (response != null)
            {
                if (response.messages.resultCode == messageTypeEnum.Ok)
                {
                    // A result code of Ok alone is not success; the transaction counts as approved
                    // only when it carries its own messages, otherwise its errors are logged and
                    // the failure path below runs.
                    if (response.transactionResponse.messages != null)
                    {
                        Console.WriteLine("Successfully created transaction with Transaction ID: " + response.transactionResponse.transId);
                        Console.WriteLine("Response Code: " + response.transactionResponse.responseCode);
                        Console.WriteLine("Message Code: " + response.transactionResponse.messages[0].code);
                        Console.WriteLine("Description: " + response.transactionResponse.messages[0].description);
                        Console.WriteLine("Success, Auth Code : " + response.transactionResponse.authCode);
                        order.AuthorizeNetTransactionId = response.transactionResponse.transId;
                        Order.CardType = response.transactionResponse?.accountType;
                                                
                        // Prefers the masked Track 1 for reading the name, and falls back to the
                        // raw track when no masked form is present.
                        var trackString = string.IsNullOrWhiteSpace(cardData.Track1Masked) ? cardData.Track1 : cardData.Track1Masked;
                        this.AddNameToCustomerFromSwipeString(order, trackString);
                        // The order is submitted only after the gateway approved the charge, and
                        // the transaction id is stored first so the saved order carries it.
                        this.PlaceOrder2(order, true, true, true, order.AlreadyAppliedPayments);                        
                        // Returning here skips the failure broadcast and alert at the end of the
                        // method.
                        return;
                    }
                    else
                    {
                        Console.WriteLine("Failed Transaction.");
                        if (response.transactionResponse.errors != null)
                        {
                            Console.WriteLine("Error Code: " + response.transactionResponse.errors[0].errorCode);
                            Console.WriteLine("Error message: " + response.transactionResponse.errors[0].errorText);
                        }
                    }
                }
        else
                {
                    Console.WriteLine("Failed Transaction.");
                    // A rejected request may have no transactionResponse at all, so the top-level
                    // messages are the fallback source of the error.
                    if (response.transactionResponse != null && response.transactionResponse.errors != null)
                    {
                        Console.WriteLine("Error Code: " + response.transactionResponse.errors[0].errorCode);
                        Console.WriteLine("Error message: " + response.transactionResponse.errors[0].errorText);
                    }
                    else
                    {
                        Console.WriteLine("Error Code: " + response.messages.message[0].code);
                        Console.WriteLine("Error message: " + response.messages.message[0].text);
                    }
                }
            }
            else
            {
                Console.WriteLine("Null Response.");
            }
            // Every path that does not reach PlaceOrder2 ends here, so the failure event and alert
            // fire once per failed attempt.
            EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
            MessageBox.Show("AuthorizeNet payment failed");
        }

        public createTransactionResponse PayWithAuthorizeNetHIDCardSwipe(Customer customer, decimal amount, CardData cardData, AuthorizeNetAccount authorizeNetAccount)
        {

            creditCardTrackType trackItem = null;
            // Track 1 is preferred over Track 2 when both are present; a swipe with neither
            // throws, and the caller shows that message.
            if (cardData.Track1 != null && cardData.Track1.Length > 0)
            {
                trackItem = new creditCardTrackType
                {
                    ItemElementName = ItemChoiceType1.track1,
                    Item = cardData.Track1
                };
            }
            else if (cardData.Track2 != null && cardData.Track2.Length > 0)
            {
                trackItem = new creditCardTrackType
                {
                    ItemElementName = ItemChoiceType1.track2,
                    Item = cardData.Track2
                };
            }
            else
            {
                throw new Exception("Unknown format of swipe string");
            }

            var paymentItem = new paymentType
            {
                Item = trackItem
            };
            // The customer's stored names are passed, not the names read from the card; those are
            // applied to the order only after approval.
            transactionRequestType transactionRequest = this.CreateAuthorizeNetTransactionRequest(customer, amount, customer.FirstName, customer.LastName, authorizeNetAccount, paymentItem);
            // Marks the charge as a card-present retail swipe rather than a keyed entry.
            transactionRequest.retail = new transRetailInfoType {deviceType = "1", marketType = "2"};

            return PayWithAuthorizeNet(transactionRequest);
        }

        private void AddNameToCustomerFromSwipeString(CreateOrderRequestBody order, string swipeString)
        {
            // Only anonymous orders take the cardholder name, so a known customer is never renamed
            // from the card.
            if (!IsOrderAnonymous(order))
            {
                return;
            }

            if (string.IsNullOrEmpty(swipeString))
            {
                return;
            }

            // Track 1 separates account number, name and the rest with '^', so the name is the
            // second field; Track 2 has no '^' and stops here.
            string[] swipeParts = swipeString.Split('^');

            if (swipeParts.Count() < 2)
            {
                return;
            }

            // Track 1 names read "SURNAME/GIVEN", which becomes "SURNAME GIVEN" here, so lastName
            // holds the part before the slash; for example "DOE/JOHN" gives lastName "DOE" and
            // firstName "JOHN".
            string[] nameParts = swipeParts[1].Replace('/',' ').Trim().Split(' ');

            if (nameParts.Count() < 1)
            {
                return;
            }

            string lastName = nameParts[0];
            lastName = lastName.Trim();

            string firstName = "";
            if (nameParts.Count() >= 2)
            {
                firstName = nameParts[1]; 
                firstName = firstName.Trim();
            }

            // Whoa a name filled with numbers. Something is odd here.
            if (IsDigitsOnly(firstName) || IsDigitsOnly(lastName))
            {
                return;
            }


            // Each part is written only when non-blank, so a one-word name sets LastName and
            // leaves FirstName as it was.
            if (!string.IsNullOrWhiteSpace(firstName))
            {
                order.Customer.FirstName = firstName;
            }

            if (!string.IsNullOrWhiteSpace(lastName))
            {
                order.Customer.LastName = lastName;
            }

        }

        private bool IsDigitsOnly(string str)
        {
            // Blank input is not digits-only, so an empty first name does not block the update.
            if (string.IsNullOrWhiteSpace(str))
            {
                return false;
            }

            foreach (char c in str)
            {
                if (c < '0' || c > '9')
                    return false;
            }
 
            return true;
        }

        /// <summary>
        /// Checks if the order is done for an anonymous customer.
        /// </summary>
        /// <param name="order">The create order request.</param>
        /// <returns>True if the order is for an anonymous customer</returns>
        private bool IsOrderAnonymous(CreateOrderRequestBody order)
        {
            if (order.CustomerId != null && order.CustomerId != 0)
            {
                return false;
            }

            if (order.GolferID != null && order.GolferID != 0)
            {
                return false;
            }

            if (order.Customer.CustomerId != 0)
            {
                return false;
            }

            // Any typed-in contact detail counts as an identified customer, so a card swipe never
            // overwrites a name the cashier entered.
            if (!String.IsNullOrWhiteSpace(order.Customer.Email) ||
                !String.IsNullOrWhiteSpace(order.Customer.FirstName) ||
                !String.IsNullOrWhiteSpace(order.Customer.LastName) ||
                !String.IsNullOrWhiteSpace(order.Customer.MobileNo))
            {
                return false;
            }

            return true;
        }
        private void PlaceOrder2(CreateOrderRequestBody createOrderRequestBody, bool shouldPrintReceipt, bool shouldPrintMarchantReceipt, bool shouldPrintCustomerReceipt, List<PaymentMethods2> AlreadyAppliedPayments)
        {
            try
            {
                StartTransactionProcessing2();
                // The order is marked completed before it is logged and sent, so the logged body
                // matches what the server receives.
                createOrderRequestBody.IsCompleted = true;
                // Set CurrentPinLockAdminUserId if User is Pin Lock Admin User
                createOrderRequestBody.CurrentPinLockAdminUserId = ApplicationData.Instance.CurrentPinLockUser?.Id != null && long.TryParse(ApplicationData.Instance.CurrentPinLockUser.Id, out long pinLockUserId) ? (long?)pinLockUserId : null;
                var orderRequestBody = createOrderRequestBody;

                ApplicationLogger.Info("Process has been started to place order.");
                ApplicationLogger.Info("Request URL :" + RestConfig.CreatePOSOrder);
                ApplicationLogger.Info("Place Order  Request Body :");
                ApplicationLogger.Info(JsonConvert.SerializeObject(createOrderRequestBody));

                ApplicationLogger.Info("Order status Is completed : " + createOrderRequestBody.IsCompleted.ToString());

                // The response is handled in the callback, so this method returns before the
                // server answers; the catch only covers errors raised while building and sending
                // the request.
                DataAccess.SubmitPosOrderAPI1(createOrderRequestBody, (response) =>
                HandleAfterOrderPaymentResponse(response, orderRequestBody, shouldPrintReceipt, shouldPrintMarchantReceipt, shouldPrintCustomerReceipt, AlreadyAppliedPayments));
            }
            catch (Exception exp)
            {
                TransactionProcessingFinished2();
                MessageBox.Show("Internal Server Error Occurred");
                ApplicationLogger.Error("Exception");
                ApplicationLogger.Error(exp.Message);
                // The check is on this view model's EventAggregator, but the event is published
                // through the broadcast manager's aggregator.
                if (EventAggregator != null)
                {
                    EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
                }
            }
        }

        /// <summary>
        /// Updates POSOrder received by caller or local POSOrder where needed for calculcating line item totals and displaying order in KDS.
        /// </summary>
        /// <param name="orderResponse">CreateOrderResponseBody received from api.</param>
        private void UpdatePOSOrderWithResponse(CreateOrderResponseBody orderResponse)
        {
            // The local order is updated from the server record first, then stored back into the
            // shared application data.
            this.POSOrder.UpdateWithResponse(orderResponse.Record);
            ApplicationData.Instance.UpdatePOSOrder(this.POSOrder);
            ApplicationLogger.Info("Local order details have been updated.");
        }

        /// <summary>
        /// Invoke DataAccess to fetch tips settings (a custom API).
        /// Depending on the Settings (in the proc dbo.POS_AddTipSignsWithTip), invoke AddSignitureWithTip.
        /// AddSignitureWithTip will allow collecting of Signiture, Tip, Printing Tip and finally printing the order.
        /// </summary>
        /// <param name="orderDetail"> Order that should be printed.</param>
        /// <param name="shouldPrintReceipt"> Flag for indicating whether order is przintable.</param>
        /// <param name="AlreadyAppliedPayments"> AlreadyAppliedPayemnts</param>
        /// <param name="pIsIntendedAsAPartialPayment"> true if save for later. Written into the POSOrder.</param>
        public void AddTipAndSignature(POSApp.Data.DataModels.Sales.OrderDetail orderDetail, bool shouldPrintReceipt, List<PaymentMethods2> AlreadyAppliedPayments, bool? pIsIntendedAsAPartialPayment)
        {

            // Dispatched to the UI thread because the dialog is a window and this may be called
            // from a response callback.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ApplicationLogger.Warn("launching AddSignitureWithTip");
                var addSignitureWithTip = new DialogWindows.AddSignitureWithTip(this.EventAggregator, orderDetail, shouldPrintReceipt: shouldPrintReceipt, AlreadyAppliedPayments, pIsIntendedAsAPartialPayment, null, null);
                addSignitureWithTip.Owner = Application.Current.MainWindow;
                // Show is non-modal, so this method returns before the signature, tip and printing
                // are done.
                addSignitureWithTip.Show();
            }));
        }

        /// <summary>
        /// Get the refund voucher and print it.
        /// </summary>
        /// <param name="requestbody"> Takes the OrderTransactionId.</param>
        /// <returns> Nothing! It retreives the Data from DB and prints it.</returns>
           
        public async Task GeneratePrintRainCheckRefundVoucher(object requestbody)
        {
            long selectedCourseID = ApplicationData.Instance.SelectedCourse.ID;

            // Create rest client
            var client = new RestSharp.RestClient(RestConfig.EndPoint);

            // Create rest request
            var request = new RestSharp.RestRequest(RestConfig.AddOrderRefund, Method.POST);

            // add request body as json
            var setting = Newtonsoft.Json.JsonConvert.SerializeObject(requestbody);

            request.AddParameter("application/json", setting, ParameterType.RequestBody);

            // Add authorization api key
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);

            // Add POS version
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);

            // Add API user token
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);

            // Add HTTP header
            request.AddHeader("Content-Type", "application/json");

            // The token source is never cancelled, so the request runs until the client completes
            // it.
            var source = new CancellationTokenSource();
            var cancellationToken = source.Token;
            var response = await client.ExecuteTaskAsync(request, cancellationToken);

            // An empty or non-JSON body makes orderResponse null, and then nothing is printed.
            RefundOrderResponseBody orderResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<RefundOrderResponseBody>(response.Content);

            if (orderResponse?.Record != null)
            {
                try
                {
                    // Status 0 shows the server message; status 1 prints the refunded order; any
                    // other status does nothing.
                    if (orderResponse.Status == 0)
                    {
                        AlertManager.ShowAlert(orderResponse.Message);

                    }
                    else if (orderResponse.Status == 1)
                    {

                        var printReceipt = new POSApp.PrintReciept(orderResponse.Record.RefundedOrder);
                        printReceipt.Print();
                    }

                }
                catch (Exception a)

                {
                    System.Windows.MessageBox.Show(a.ToString());
                }

                return;
            }

        }

        ///ERange Integration 
        /// <param name="itemCount">Count of Order's item</param>
        /// <param name="bucketSize">Bucket size Item</param>

        private void GenerateErangePin(int itemCount, int bucketSize)
        {

            // ERangePinCount is the index of the next item needing a pin; one request is made per
            // call, and the next call is made from the callback, so requests run one after
            // another.
            if (itemCount > ERangePinCount)
            {
                // The club id is sent as the item SKU, and the bucket size comes from the menu
                // item at the current index, not from the bucketSize argument.
                POSDataAccess.ErangeGeneratePin(new { itemSku = ApplicationData.Instance.SelectedCourse.Club.ClubId, bucketSize = ErangeMenuCollection[ERangePinCount].ErangeDetails.BucketSize }, async (xx) =>
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                        var objBestSellingProducts = (ERangePinGenrateResponseBody)JsonConvert.DeserializeObject<ERangePinGenrateResponseBody>(xx.Content);
                        if (objBestSellingProducts != null)
                        {
                            // Checked again inside the callback because the count may have changed
                            // between sending the request and this callback running.
                            if (ERangePinCount < itemCount)
                            {
                                ErangeMenuCollection[ERangePinCount].ErangePin = objBestSellingProducts.Record;
                                MessageBox.Show("This is " + objBestSellingProducts.Record.ToString() +
                                                " pin for " + ErangeMenuCollection[ERangePinCount].Name + " ", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
                                ERangePinCount++;
                                if (ERangePinCount < itemCount)
                                {
                                    GenerateErangePin(itemCount, bucketSize);
                                }
                                else
                                {
                                    // After the last item gets its pin, the counter and collection
                                    // are reset so the next order starts from index zero.
                                    itemCount = 0;
                                    ERangePinCount = 0;
                                    ErangeMenuCollection.Clear();
                                }
                            }
                        }
                    }));
                });
            }

        }
        /// <summary>
        /// Places the order without payment.
        /// </summary>
        /// <param name="createOrderRequestBody">The create order request body.</param>
        private void PlaceOrderWithoutPayment(CreateOrderRequestBody createOrderRequestBody, bool shouldPrintTipReceipt)
        {
            if (shouldPrintTipReceipt && createOrderRequestBody != null)
            {
                // Assign UserCourseIds incase we are printing tips receipts after the order is saved before payment (ie in "Quick Pay" case).
                POSOrder.OrderCourseUsers = createOrderRequestBody.OrderCourseUsers;
                POSOrder.MemberShipID = createOrderRequestBody.MemberShipID;
                POSOrder.CustomerId = createOrderRequestBody.CustomerId;
                POSOrder.GolferID = createOrderRequestBody.GolferID;
                POSOrder.PaymentType = createOrderRequestBody.PaymentType;
                POSOrder.Discount = createOrderRequestBody.DiscountAmt;

                var printReceipt = new POSApp.PrintReciept(POSOrder);
                printReceipt.PrintTipsRecipt();
            }
        }

        /// <summary>
        /// Save as is. Ignore seat and course use restructuring since it causes issues on unpaid orders, esp.
        /// for gclub (tee time association becomes challenging).
        /// </summary>
        /// <param name="order">Order to save (and by implication, all its seats).</param>
        public void SaveSeatsOrderOnRighClick(POSOrder order)
        {
            if (order != null)
            {
                POSOrder = order;
                // The order's tab is selected before saving, so the save collects its seats; the
                // register is refreshed after the save.
                ApplicationData.Instance.RestructureForOrder2(POSOrder);
                SaveOrderIntention();
            }
        }

        /// <summary>
        /// Prompts user for action before undertaking a save
        /// </summary>
        public void SaveOrderIntention()
        {
            if (System.Windows.Forms.MessageBox.Show("Are you sure that you want to save this tab? \n Saved tabs can be reopened from the pull tab manager in the tools section of the register or from the sales history module.",
        "EllaRex", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Information)
        == System.Windows.Forms.DialogResult.Yes)
            {
                SaveOrderImplmentation();
            }
        }

        public async void SaveOrderImplmentation()
        {
            if (POSOrder != null)
            {
                // ElementAt throws when SelectedPOSOrderIndex is out of range of the open orders.
                POSOrder ActiveOrder = ApplicationData.Instance.POSOrders.ElementAt(ApplicationData.Instance.SelectedPOSOrderIndex);
                int selectedIndex = ApplicationData.Instance.SelectedPOSOrderIndex;

                List<POSOrder> ToSave = new List<POSOrder>();
                // When seat orders exist, the table and its seats are saved; otherwise only the
                // current order is saved.
                if (ApplicationData.Instance.SeatOrders.Count > 0)
                {
                    ToSave.Add(ActiveOrder);
                    foreach (POSOrder o in ApplicationData.Instance.SeatOrders)
                    {
                        ToSave.Add(o);
                    }
                }
                else
                {
                    ToSave.Add(POSOrder);
                }

                Data.DataModels.Record SelectedCourse = ApplicationData.Instance.SelectedCourse;
                bool enableKDS = Convert.ToBoolean(ApplicationData.Instance.Settings.EnableKDS);

                this.StartTransactionProcessing2();
                // All orders go in one call, and the response array is shown afterwards so a
                // partial failure still reports every message.
                var response = await POSOrder.SaveAndRefreshMultipleNG2Async(ToSave, SelectedCourse, enableKDS);
                // Orders that can no longer be edited are removed before the selected order is
                // refreshed, so the refresh does not show a closed tab.
                RemoveOrdersWhichAreNoLongerEditable();
                this.RefreshSelectedOrder();
                // Processing is cleared only after the refresh, so the register stays busy until
                // the local state matches the server.
                TransactionProcessingFinished2();
                DisplayOrderSaveResponses(response);

            }

        }
        /// <summary>
        /// displays an alert indicating wether the order was saved (or not) sucessfully
        /// </summary>
        /// <param name="orderSaveRepsonses">The responses of the save calls.</param>

        public void DisplayOrderSaveResponses(CreateOrderResponseBody[] orderSaveRepsonses)
        {
            RadDesktopAlertManager alertManager = new RadDesktopAlertManager();
            alertManager = new RadDesktopAlertManager(Telerik.Windows.Controls.AlertScreenPosition.BottomCenter);
            string mesage = string.Empty;
            // A null entry or any status other than 1 counts as failure, so one failed save in a
            // batch gives the error alert.
            if (orderSaveRepsonses.Where(x => x == null).Any() || orderSaveRepsonses.Where(x => x?.Status != 1).Any())
            {
                mesage = "Error in saving order";

                // Collect the messages of all responses
                List<string> messages = orderSaveRepsonses.Select(x => x?.Message).ToList();
                messages = messages.Where(x => x != null).ToList();
                string consolidatedMessage = String.Join("\n", messages);


                mesage = mesage + "\n\n" + consolidatedMessage;
            }

            

            if (!string.IsNullOrEmpty(mesage))
            {
                RadDesktopAlert alert = new RadDesktopAlert
                {
                    Header = "EllaRex",
                    Content = mesage,
                    ShowDuration = 3000,
                    Background = Brushes.Red,

                };

                alertManager.ShowAlert(alert,true);
                return;
            }

            RadDesktopAlert successAlert = new RadDesktopAlert
            {
                Header = "EllaRex",
                Content = "Order is saved succesfully.",
                ShowDuration = 3000
                
            };

            alertManager.ShowAlert(successAlert, true);
        }
        public bool AreOrdersSavedSuccesfully(CreateOrderResponseBody[] orderSaveRepsonses)
        {
            RadDesktopAlertManager alertManager = new RadDesktopAlertManager();
            alertManager = new RadDesktopAlertManager(Telerik.Windows.Controls.AlertScreenPosition.BottomCenter);
            string mesage = string.Empty;
            // Uses the same success rule as DisplayOrderSaveResponses, without showing any alert.
            if (orderSaveRepsonses.Where(x => x == null).Any() || orderSaveRepsonses.Where(x => x?.Status != 1).Any())
            {
                return false;
            }

            return true;
            
        }
        public void DisplayOrderSaveResponse(CreateOrderResponseBody orderSaveRepsonse)
        {
            CreateOrderResponseBody[] arr = new CreateOrderResponseBody[]
            {
                orderSaveRepsonse
            };

            this.DisplayOrderSaveResponses(arr);
        }
        public bool IsOrderSavedSuccesfully(CreateOrderResponseBody orderSaveRepsonse)
        {
            CreateOrderResponseBody[] arr = new CreateOrderResponseBody[]
            {
                orderSaveRepsonse
            };

            return AreOrdersSavedSuccesfully(arr);
        }
        /// <summary>
        /// Incase we need to actively turn on en editable order with course use separattion into its own save call (ie a tab that has previously been fully paid).
        /// We can only do this because the save route supports saving the primary course use and its combatants in the same payload and this does not react negativley on the server.
        /// We should be discouraged from restructuring an unpaid order (tabs shouldnt have associated times yet )
        /// </summary>
        /// <param name="primaryorder"></param>
        public async void SavePrimaryAndSeats(POSOrder primaryorder)
        {
            Data.DataModels.Record SelectedCourse = ApplicationData.Instance.SelectedCourse;
            List<POSOrder> ToSave = new List<POSOrder>();
            ToSave.Add(primaryorder);
            // The primary order comes first, followed by its seats, all sent in one save call.
            if (ApplicationData.Instance.HasSeats(primaryorder))
            {
                ToSave.AddRange(ApplicationData.Instance.Seats(primaryorder));
            }
            this.StartTransactionProcessing2();
            bool enableKDS = Convert.ToBoolean(ApplicationData.Instance.Settings.EnableKDS);
            var response = await POSOrder.SaveAndRefreshMultipleNG2Async(ToSave,SelectedCourse, enableKDS);
            RemoveOrdersWhichAreNoLongerEditable();
            this.RefreshSelectedOrder();
            TransactionProcessingFinished2();
            DisplayOrderSaveResponses(response);
            
            
        }


        /// <summary>
        /// Places the split order.
        /// </summary>
        /// <param name="createOrderRequestBody">The create order request body.</param>
        /// <param name="shouldPrintReceipt">if set to <c>true</c> [should print receipt].</param>
        /// /// <param name="shouldPrintMarchantReceipt">if set to <c>true</c> [should print marcchant receipt].</param>
        /// /// <param name="shouldPrintCustomerReceipt">if set to <c>true</c> [should print customer receipt].</param>
        /// <param name="finalizeOrder">if set to <c>true</c> [should place order].</param>
        /// <param name="isIntendedAsAPartialPayment">if set to <c>true</c> [is indended as a partial payment].</param>
        private void PlaceSplitOrder2(CreateOrderRequestBody createOrderRequestBody, bool shouldPrintReceipt, bool shouldPrintMarchantReceipt, bool shouldPrintCustomerReceipt, bool finalizeOrder, bool? isIntendedAsAPartialPayment)
        {
            ApplicationLogger.Info("Process has been started to place split pay order.");
            ApplicationLogger.Info("Order status is completed : " + createOrderRequestBody.IsCompleted.ToString());
            // Sending and the response handling run through the split-order route; this method
            // returns before the server answers.
            DataAccess.SubmitPosSplitOrderAPI5(createOrderRequestBody, (response) =>
            this.HandleAfterSplitOrderPaymentResponse(response, createOrderRequestBody, shouldPrintReceipt, shouldPrintMarchantReceipt, shouldPrintCustomerReceipt, isIntendedAsAPartialPayment));
        }

    }
}
