/*
 * Handles the server replies for a refund in two stages. HandlePaxRefundResponse reads the first
 * reply and either hands the refund to RefundPax or submits it through POSDataAccess.AddRefund4,
 * with HandleRefundResponse as the callback. HandleRefundResponse ends the processing state and
 * logs the reply. On success it alerts, raises AfterRefund, may print a receipt, and clears the
 * membership and voucher fields.
 */
using POSApp.ApplicationModules.Logging;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.Repository;
using POSApp.Models;
using System;
using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels;
using Telerik.Windows.Controls;
using POSApp;
using Newtonsoft.Json;
using System.Windows.Threading;
using Newtonsoft.Json.Linq;
using System.Timers;
using RestSharp;
using POSApp.ApplicationModules;
using System.Management;


namespace POSApp.ViewModels
{
    public partial class MultiRefundOrderPopupViewModel : ViewModelBase
    {
        private void HandlePaxRefundResponse(IRestResponse response, RefundOrderRequestBody requestbody)
        {
            RefundOrderResponseBodyPAX result = JsonConvert.DeserializeObject<RefundOrderResponseBodyPAX>(response.Content);
            if (result != null)
            {
                // Status 1 with this exact message selects the RefundPax path, and it returns at
                // once. Processing is neither started nor finished here, so that path must manage
                // the processing state itself.
                if (result.Status == 1 && result.Message == "poslinkpayments")
                {
                    RefundPax(requestbody, result);
                    return;
                }
                try
                {
                    // Processing starts before the call so that the finish in the catch block or
                    // in HandleRefundResponse pairs with it.
                    StartRefundProcessing();
                    POSDataAccess.AddRefund4(requestbody, HandleRefundResponse);
                }
                catch (Exception)
                {
                    System.Windows.MessageBox.Show("Internal Server Error Occurred");
                    RefundProcessingFinished();
                }
            }
            else
            {
                // A reply that deserializes to null still ends the processing state.
                RefundProcessingFinished();
            }
        }

        private void HandleRefundResponse(IRestResponse response)
        {
            // Processing finishes first, so the state is reset whatever the reply holds, including
            // a null result.
            RefundProcessingFinished();
            RefundOrderResponseBody result = JsonConvert.DeserializeObject<RefundOrderResponseBody>(response.Content);
            ApplicationLogger.Info("Refunded transaction response : ");
            ApplicationLogger.Info(response.Content);
            ApplicationLogger.Info(JsonConvert.SerializeObject(result?.Record?.RefundedOrder?.PaymentMethods));
            ApplicationLogger.Info(result?.Message);
            if (result != null)
            {
                if (result.Status == 1)
                {
                    AlertManager.ShowAlert(result.Message, null, 2000);
                    if (AfterRefund != null)
                    {
                        AfterRefund.Invoke(null, null);
                    }
                    // Printing needs the refunded order and is skipped when the record or order is
                    // missing.
                    if (ShouldRefundReceiptPrint && result.Record?.RefundedOrder != null)
                    {
                        new PrintReciept(result.Record.RefundedOrder).PrintAfterRefund();
                    }
                    // These fields are cleared only on success, so a failed refund leaves them as
                    // entered.
                    _MembershipId = string.Empty;
                    CreditVoucherNumber = string.Empty;
                    RaincheckVoucherNumber = string.Empty;
                    return;
                }
                // A non-success status shows the server's message, while a null result shows
                // nothing.
                System.Windows.MessageBox.Show(result.Message);
            }
        }
    }
}
