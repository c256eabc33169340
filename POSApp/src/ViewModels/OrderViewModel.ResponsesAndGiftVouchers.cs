/*
 * Processes server replies for placing single and split-payment orders, posts gift voucher
 * transactions, and turns the order's current discount into a percentage for a gift voucher.
 * RestSharp callbacks receive the replies, and work that touches the UI or view-model state is
 * sent to the WPF dispatcher with BeginInvoke. For an OK reply, the JSON Status flag decides
 * between continuing into HandleAfterPaymentResponse2 and showing the server's Message in a
 * message box. On its failure paths the single-order handler publishes a false
 * TransactionProcessEvent, while the split-pay handler publishes none.
 */
#region Using Directive

using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Threading;

using POSApp.Events;
using POSApp.Common;

using RestSharp;
using POSApp.ApplicationModules;
using POSApp.Utils;

using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.ApplicationModules.Logging;

#endregion Using directives.

namespace POSApp.ViewModels
{
    public partial class OrderViewModel : POSApp.ViewModels.Payment.PaymentBaseViewModel, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Handles the reply to a single-order request. TransactionProcessingFinished2 runs before
        /// any status check, so it runs for every reply, including unauthorized ones.
        /// </summary>
        private async void HandleResponse(IRestResponse x, POSApp.Data.DataModels.CreateOrderRequestBody orderRequestBody, bool shouldPrintReceipt, bool shouldPrintMarchantReceipt, bool shouldPrintCustomerReceipt)
        {
            ApplicationLogger.Info("Received response from server to place order");
            this.TransactionProcessingFinished2();
            ApplicationLogger.Info("Status Code : " + x.StatusCode.ToString());
            // An unauthorized reply logs out, publishes false and returns before the body is
            // logged.
            if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                this.LogoutonUnAuthorizedAccess();
                EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
                return;
            }
            ApplicationLogger.Info("Place Order Response Body :");
            // Only the response body is written to the log.
            ApplicationLogger.Info(x.Content);
            if (x.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // The delegate is an async lambda cast to Action, so awaiting the
                // DispatcherOperation waits only until the lambda reaches its first incomplete
                // await, not until HandleAfterPaymentResponse2 finishes.
                await System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(async () =>
                {
                    var cont = x.Content;
                    // The same content is parsed twice: as a JContainer to read the raw Status and
                    // Message fields, and as the typed response passed on for further handling. A
                    // null JContainer result ends the flow with a false TransactionProcessEvent.
                    var requestJson = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JContainer>(cont);

                    var res = Newtonsoft.Json.JsonConvert.DeserializeObject<POSApp.Data.DataModels.CreateOrderResponseBody>(cont);
                    if (requestJson == null)
                    {
                        EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
                        return;
                    }

                    // Status is read from the JSON as a boolean; true hands the typed response on
                    // with the partial-payment flag false and the current AlreadyAppliedPayments.
                    var status = (bool)requestJson["Status"];
                    ApplicationLogger.Info("Order ID : " + res?.Record?.ID);
                    if (status)
                    {
                        await HandleAfterPaymentResponse2(orderRequestBody, res, shouldPrintReceipt, shouldPrintMarchantReceipt, shouldPrintCustomerReceipt, false, this.AlreadyAppliedPayments);
                    }
                    else
                    {
                        // A false Status shows the server's Message in a modal box and logs it as
                        // an error before publishing false.
                        System.Windows.Forms.MessageBox.Show("Error: " + requestJson["Message"], "Fenvoria");
                        ApplicationLogger.Error("Error: " + requestJson["Message"]);
                        if (this.EventAggregator != null)
                        {
                            EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
                        }
                    }
                }), DispatcherPriority.Normal, null);
            }
            else
            {
                // Any status other than OK or Unauthorized shows the generic
                // unprocessable-response message.
                this.HandleUnprocessableResponseErrorMessage();
                if (this.EventAggregator != null)
                {
                    EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
                }
            }
        }

        /// <summary>
        /// Handles the reply to a split-pay order. Unlike HandleResponse, the status check and
        /// logout also run on the dispatcher, the body is not logged, and no
        /// TransactionProcessEvent is published on any branch.
        /// </summary>
        private async void HandleSplitPayResponse(IRestResponse x, POSApp.Data.DataModels.CreateOrderRequestBody createOrderRequestBody, bool shouldPrintReceipt, bool shouldPrintMarchantReceipt, bool shouldPrintCustomerReceipt, bool? isIntendedAsAPartialPayment)
        {
            ApplicationLogger.Info("Received response from server to place split pay order");
            ApplicationLogger.Info("Status Code : " + x.StatusCode.ToString());
            await System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(async () =>
            {
                if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                }
                else if (x.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var cont = x.Content;
                    var requestJson = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JContainer>(cont);
                    var result = Newtonsoft.Json.JsonConvert.DeserializeObject<POSApp.Data.DataModels.CreateOrderResponseBody>(cont);
                    if (requestJson == null)
                    {
                        return;
                    }
                    ApplicationLogger.Info("Order status - "+result.Message);
                    ApplicationLogger.Info("Order ID : "+result?.Record?.ID);
                    // On success, the order is updated from the response and the split-payment
                    // window is closed before the after-payment step runs. That step receives the
                    // caller's partial-payment flag and null applied payments.
                    if ((bool)requestJson["Status"])
                    {
                        this.UpdatePOSOrderWithResponse(result);
                        SplitPaymentModeWindowViewModel.OnCloseCommand(splitPaymentModeWindow);
                        await HandleAfterPaymentResponse2(createOrderRequestBody, result, shouldPrintReceipt, shouldPrintMarchantReceipt, shouldPrintCustomerReceipt, isIntendedAsAPartialPayment, null);
                    }
                    else
                    {
                        // A false Status only shows and logs the server message; the split-payment
                        // window stays open.
                        System.Windows.Forms.MessageBox.Show("Error: " + requestJson["Message"], "EllaRex");
                        ApplicationLogger.Info("Error: " + requestJson["Message"]);
                    }
                }
                else
                {
                    this.HandleUnprocessableResponseErrorMessage();
                }
            }), DispatcherPriority.Normal, null);

        }

        #region New POS Flow

        /// <summary>
        /// Posts a voucher transaction and prints receipts from the reply. IsBusy is set here and
        /// cleared on the dispatcher in both callback branches, so the method returns before the
        /// request completes. For example, voucher number V1 with isgift true and noOfMonth 3
        /// appends /barcodeNumber/V1/isGift/1/redeemMonthCount/3 to the voucher transactions URL.
        /// </summary>
        public void UpdateVoucher(POSApp.Data.DataModels.Voucher vouU, bool ShouldPrintMerchantReceipt = false, bool ShouldPrintCustomerReceipt = false, bool shouldPrintVoucherReceipt = false
        , bool isgift = false, int noOfMonth = 0)
        {
            IsBusy = true;
            var url = ApplicationData.Instance.CurrentSite.APIBaseURL.TrimEnd('/') + string.Format(POSApp.Config.RestConfig.VoucherTransactions);
            var parameters = "/barcodeNumber/" + vouU.VoucherNumber;

            // The gift flag travels in the URL path as 1 or 0, not as a boolean.
            int isGiftValue = isgift ? 1 : 0;
            var restClientUpdate = new RestSharp.RestClient(url + parameters + "/isGift/" + isGiftValue + "/redeemMonthCount/" + noOfMonth);
            
            restClientUpdate.ManageClientCertificates();
            var request = new RestSharp.RestRequest(RestSharp.Method.POST);
            request.AddHeader("Authorization", "Bearer " + ApplicationData.Instance.Token?.AccessToken);
            // The whole voucher object is sent as the JSON request body, with the current access
            // token as a bearer header.
            request.AddParameter("application/json", vouU, RestSharp.ParameterType.RequestBody);
            // The ExecuteAsync callback does not run on the UI thread, so both branches marshal
            // IsBusy changes and messages through the dispatcher.
            restClientUpdate.ExecuteAsync(request, xx =>
            {
                // An OK reply is processed; any other status clears IsBusy and shows an error.
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)delegate
                    {
                        this.IsBusy = false;
                        Newtonsoft.Json.Linq.JObject Jobj = Newtonsoft.Json.Linq.JObject.Parse(xx.Content);
                        // Message and Status are read from the raw JObject. Message is always
                        // shown as an alert, and Status is parsed as a long where 1 means success;
                        // any other value also shows Message in a message box.
                        var Msgst = Jobj.SelectToken("Message").Value<Newtonsoft.Json.Linq.JValue>().ToString();
                        long Status = long.Parse(Jobj.SelectToken("Status").Value<Newtonsoft.Json.Linq.JValue>().ToString());
                        AlertManager.ShowAlert(Msgst);
                        if (Status == 1)
                        {
                            // The typed RootObject is deserialized only on success. Each order in
                            // Record.OrderList gets its own receipt, built only from payment
                            // methods whose Status is "success".
                            var root = JsonConvert.DeserializeObject<POSApp.Data.DataModels.RootObject>(xx.Content);

                            if (root.Record != null && root.Record.OrderList != null)
                            {
                                foreach (var orderd in root.Record.OrderList)
                                {
                                    var successPaymentMethods = orderd?.PaymentMethods2?.Where(x => x.Status == "success").ToList();
                                    PrintReciept print = new PrintReciept(orderd, successPaymentMethods, false);
                                    // Merchant and customer receipts print in one call when either
                                    // flag is set; the voucher receipt prints separately.
                                    if (ShouldPrintMerchantReceipt || ShouldPrintCustomerReceipt)
                                    {
                                        print.PrintAfterSale3(ShouldPrintMerchantReceipt, ShouldPrintCustomerReceipt);
                                    }
                                    if (shouldPrintVoucherReceipt)
                                    {
                                        print.PrintVouchersOnly(shouldPrintVoucherReceipt);
                                    }
                                }
                            }
                        }
                        else
                        {
                            System.Windows.MessageBox.Show(Msgst);
                        }
                    });
                }
                else
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)delegate
                    {
                        this.IsBusy = false;
                        this.HandleUnprocessableResponseErrorMessage();
                    });
                }
            });
        }

        #endregion

        #region Voucher
        /// <summary>
        /// Converts the order discount into a percentage and reprices a gift voucher with it.
        /// Vouchers of any other type are left unchanged.
        /// </summary>
        private void ApplyGiftVoucherDiscount(POSApp.Data.DataModels.Voucher voucher)
        {
            if (voucher.VoucherType != "Gift")
            {
                return;
            }

            decimal discountPercentage = 0;
            // "Percentage" and any other type containing "%" use Discount as a percentage
            // directly. "CostPlusPercent" and a null type give 0. "Dollar" and any other type
            // divide Discount by DefaultTotalAmount, for example 10 over 50 gives 20 percent.
            if (this.DiscountType == "Percentage")
            {
                discountPercentage = this.Discount;
            }
            else if (this.DiscountType == "Dollar")
            {
                decimal totalAmount = this.DefaultTotalAmount;
                // A zero total is replaced by 1 to avoid dividing by zero, so a 5 dollar discount
                // then becomes 500 percent.
                if (totalAmount == 0)
                {
                    totalAmount = 1;
                }
                discountPercentage = this.Discount / totalAmount * 100;
            }
            else if (this.DiscountType != null)
            {
                if (this.DiscountType.Contains("%"))
                {
                    discountPercentage = this.Discount;
                }
                else if (this.DiscountType == "CostPlusPercent")
                {
                    discountPercentage = 0;
                }
                else
                {
                    decimal totalAmount = this.DefaultTotalAmount;
                    if (totalAmount == 0)
                    {
                        totalAmount = 1;
                    }
                    discountPercentage = this.Discount / totalAmount * 100;
                }
            }

            // Total is VoucherAmount, with null treated as 0, minus the amount from
            // GetPercentageDiscount, rounded to cents away from zero. For example, 100 minus
            // 20.005 gives 80.00.
            decimal discountAmount = voucher.GetPercentageDiscount(discountPercentage);
            voucher.Total = Math.Round(voucher.VoucherAmount.GetValueOrDefault() - discountAmount, 2, MidpointRounding.AwayFromZero);
            // The applied value keeps two decimals while the shown value is a whole percent, so
            // 12.345 becomes "12.35" and "12%".
            voucher.SelectedDiscoutToBeApplied = Math.Round(discountPercentage, 2, MidpointRounding.AwayFromZero).ToString();
            voucher.SelectedDiscoutToBeShown = Math.Round(discountPercentage, MidpointRounding.AwayFromZero).ToString() + "%";
        }
        #endregion
    }
}
