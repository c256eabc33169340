/*
 * Handles the receipt popup's actions for one order: voiding its PAX card payments, saving the
 * void with a note, printing, making or downloading a PDF receipt, emailing it and loading the
 * order's details. For a void, each refund entry goes to the POSLink handler: a refund when its
 * Status is false, a void when it is true. Each result that carries a payment response is posted
 * to the server, and the failures and error texts are returned in a MessageList.
 * VoidTransactionSavePAX then sends the void note and, on success, swaps the returned order into
 * the recent or search list chosen by isSearchMode, closes the window and publishes events. Server
 * replies arrive in callbacks, so several of them change IsBusy and show alerts through the
 * dispatcher.
 */
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.ApplicationModules.Logging;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Events;
using POSApp.Handler;
using POSApp.Models;
using PdfSharp;
using PdfSharp.Pdf;
using PdfSharp.Drawing;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using POSLink;

namespace POSApp.ViewModels
{
    public partial class ReceiptPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region  method

        /// <summary>
        /// Handles the entries one at a time, in list order, and returns how many failed along with
        /// one error line per failure that produced a message. On the refund path, an entry with no
        /// payment response counts as a failure but adds no message. The server posts run in
        /// callbacks, and their outcome never changes the returned count.
        /// </summary>
        private MessageList VoidTransactionPAXPaymentMethod(List<RefundTransaction> lst)
        {
            // This count covers the whole batch and is never reset between items. Each refund
            // entry's message is set from that entry's own result code.
            int failureCount = 0;
            MessageList _MessageList = new MessageList();
            // Gathers the error lines that are returned to the caller as MessageListArray.
            List<string> _List = new List<string>();
            try
            {
                ApplicationLogger.Info("POSLink Attempt VoidTransactionPAXPaymentMethod");
                foreach (RefundTransaction item in lst)
                {
                    // Status false sends a refund by amount and RefNum. Status true sends a void
                    // by RefNum and the stored auth code.
                    if (item.Status == false)
                    {
                        VoidTransaction tr = new VoidTransaction();

                        // PAXResponse must parse as JSON. If it does not, the outer catch ends the
                        // loop, adds one failure, and leaves the entries already handled as they
                        // are.
                        JObject jObject = JObject.Parse(item.PAXResponse);
                        tr.orderid = item.OrderId;
                        tr.amount = item.Amount;
                        // The auth code comes from the stored original terminal response and is
                        // used here only in the error line.
                        string forapproval = (string)jObject["AuthCode"];

                        paxResponsecustom response = null;

                        response = POSLinkPaxPaymentsHandler.instance.RefundTransaction(item.Amount, item.RefNum, item.OrderId);

                        // On this path, success means the result code is exactly "000000". A
                        // missing response or any other code, such as "000100", counts as one
                        // failure.
                        if (response?.paymentResponse == null)
                        {
                            failureCount++;
                        }
                        else if (response?.paymentResponse.ResultCode != "000000")
                        {
                            failureCount++;
                        }
                        if (response?.paymentResponse != null)
                        {
                            tr.ResultCode = response.paymentResponse.ResultCode;
                            // The payment response is serialized and parsed again so that fields
                            // can be read by name. RefNum becomes TraceNum, HostCode becomes
                            // p_refnumber, and the whole JSON text is kept in spResult.
                            dynamic json = JObject.Parse(JsonConvert.SerializeObject(response.paymentResponse));
                            tr.TraceNum = (string)json["RefNum"];
                            tr.p_refnumber = (string)json["HostCode"];
                            tr.spResult = Convert.ToString(json);
                            // Uses the terminal's own message when it is non-empty and falls back
                            // to the wrapper's Message otherwise.
                            string strErrorMessage = (response.paymentResponse?.Message != null && response.paymentResponse?.Message != "") ? response.paymentResponse?.Message : response.Message;
                            if (response.paymentResponse.ResultCode == "000000")
                            {
                                tr.ResultMsg = "Order has been voided !";
                            }
                            else
                            {
                                tr.ResultMsg = "Order can not voided !";
                            }
                            if (response?.paymentResponse.ResultCode != "000000")
                            {
                                // For a message "X" and auth code "A1", the line reads "X
                                // (APPROVAL # A1)".
                                _List.Add(strErrorMessage + " (APPROVAL # " + forapproval + ")");
                            }
                            ApplicationLogger.Info("POSLink Attempt Refund-VoidTransactionPAX");
                            // The result is posted whether the terminal approved or declined, so
                            // the server also records declined attempts. The reply only decides
                            // whether the generic error handler runs.
                            POSDataAccess.VoidTransactionPAX(tr, (xx) =>
                            {
                                if (xx.StatusCode == HttpStatusCode.OK)
                                {
                                    Response message = null;
                                    try
                                    {
                                        // Content that does not deserialize leaves message null,
                                        // which leads to the error handler below.
                                        message = JsonConvert.DeserializeObject<Response>(xx.Content);
                                    }
                                    catch (Exception)
                                    {

                                    }
                                    if (message != null)
                                    {
                                        if (message.Status == 1)
                                        {
                                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                            {
                                            }));
                                        }
                                    }
                                    else
                                    {
                                        this.HandleUnprocessableResponseErrorMessage(true);
                                    }

                                }
                                else
                                {
                                    this.HandleUnprocessableResponseErrorMessage(true);
                                }
                            });
                        }
                    }
                    else
                    {
                        // Status true path. The terminal is asked to void using the RefNum, the
                        // original auth code and the entry's TransactionType.
                        VoidTransaction tr = new VoidTransaction();
                        JObject jObject = JObject.Parse(item.PAXResponse);
                        tr.orderid = item.OrderId;
                        tr.amount = item.Amount;
                        string forapproval = (string)jObject["AuthCode"];
                        paxResponsecustom response = POSLinkPaxPaymentsHandler.instance.VoidTransaction(item.RefNum, item.OrderId, forapproval, 1, item.TransactionType);
                        // Here success depends on the wrapper's IsSuccess rather than on the
                        // result code.
                        if (response?.paymentResponse != null && response.IsSuccess)
                        {
                            tr.ResultMsg = "Order has been voided !";
                        }
                        else
                        {
                            failureCount++;
                            tr.ResultMsg = "Order can not voided !";
                            // If response itself is null, the message is null and the loop goes on.
                            string strErrorMessage = (response?.paymentResponse?.Message != null && response?.paymentResponse?.Message != "") ? response?.paymentResponse?.Message : response?.Message;
                            _List.Add(strErrorMessage + " (APPROVAL # " + forapproval + ")");
                        }
                        // The result is posted only when the terminal returned a payment response.
                        // An entry whose response is null is counted and reported but is not sent
                        // to the server.
                        if (response?.paymentResponse != null)
                        {
                            tr.ResultCode = response.paymentResponse.ResultCode;
                            dynamic json = JObject.Parse(JsonConvert.SerializeObject(response.paymentResponse));
                            tr.TraceNum = (string)json["RefNum"];
                            tr.p_refnumber = (string)json["HostCode"];
                            tr.spResult = Convert.ToString(json);
                            ApplicationLogger.Info("POSLink Attempt VoidTransactionPAX");
                            POSDataAccess.VoidTransactionPAX(tr, (xx) =>
                            {
                                // Busy is cleared for every void posted on this path, before the
                                // reply is checked.
                                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    this.IsBusy = false;
                                }));
                                if (xx.StatusCode == HttpStatusCode.OK)
                                {
                                    Response message = null;
                                    try
                                    {
                                        message = JsonConvert.DeserializeObject<Response>(xx.Content);
                                    }
                                    catch (Exception ex)
                                    {
                                        // A content parse error is shown, and the code then falls
                                        // through to the null check below.
                                        MessageBox.Show(ex.Message);
                                    }

                                    if (message == null)
                                    {
                                        this.HandleUnprocessableResponseErrorMessage(true);
                                        return;
                                    }
                                }
                                else
                                {
                                    this.HandleUnprocessableResponseErrorMessage(true);
                                }
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error(ex);
                MessageBox.Show(ex.Message);
                failureCount++;
            }
            // These are reached even after an exception, which counts as a failure, so the caller
            // does not save the void.
            _MessageList.failureCount = failureCount;
            _MessageList.MessageListArray = _List;
            return _MessageList;
        }
        /// <summary>
        /// Sends the order ID and the note typed in the void note window to the server. A reply
        /// with Status 1 is parsed a second time as VoidOrderResponseBody to get the updated order
        /// record.
        /// </summary>
        private void VoidTransactionSavePAX(OrderDetail order, VoideNoteWindow popupView)
        {
            try
            {
                // The order ID is sent as a string, paired with the note text read from the
                // popup's view model.
                VoidOrderRequest<string, string> voidNoteRequest = new VoidOrderRequest<string, string>(Convert.ToString(order.ID), popupView.viewModel.VoideNoteText);
                ApplicationLogger.Info("POSLink Attempt VoidTransactionSavePAX");
                POSDataAccess.VoidOrderSavePAX_(voidNoteRequest, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        ResponsePax response = null;
                        try
                        {
                            response = JsonConvert.DeserializeObject<ResponsePax>(xx.Content);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }

                        if (response != null)
                        {
                            // Only Status 1 counts as saved. Any other status shows and logs the
                            // server's message and leaves the window open.
                            if (response.Status == 1)
                            {
                                // The list swap, window close, alert and event publishing run
                                // together on the dispatcher because they touch UI-bound state.
                                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    VoidOrderResponseBody message = JsonConvert.DeserializeObject<VoidOrderResponseBody>(xx.Content);
                                    // Stored before publishing, because the event below sends this
                                    // property and not the local record.
                                    this.VoidOrderDetail = message.Record;

                                    // Puts the returned record in place of the matching row so the
                                    // list shows the void without a reload.
                                    this.ReplaceOrderLocally(message.Record);
                                    this.CloseReceiptWindow();
                                    POSApp.Common.AlertManager.ShowAlert("Order void successfully");
                                    POSApp.ApplicationModules.Logging.ApplicationLogger.Info("Order void successfully");

                                    if (this.EventAggregator != null)
                                    {
                                        this.EventAggregator.GetEvent<VoidUpdatedOrderEvent>().Publish(VoidOrderDetail);
                                    }

                                    // The communication event, with an empty payload, goes out
                                    // only when reserveTeeViewModel is set.
                                    if (this.reserveTeeViewModel != null && this.EventAggregator != null)
                                    {
                                        this.EventAggregator.GetEvent<ViewModelCommunicationEvent>().Publish("");
                                    }
                                }));
                            }
                            else
                            {
                                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    MessageBox.Show(response.Message);
                                }));
                                ApplicationLogger.Info(response.Message);
                            }

                        }
                        else
                        {
                            // An OK status whose content did not parse into ResponsePax ends in
                            // the generic error handler.
                            this.HandleUnprocessableResponseErrorMessage(true);
                        }
                    }
                    else
                    {
                        this.HandleUnprocessableResponseErrorMessage(true);
                    }
                });
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error(ex);
                MessageBox.Show(ex.Message);
            }

        }
        
        /// <summary>
        /// Maps the status code to its display text, "A" to "Active" and "V" to "Void"; any other
        /// code leaves StatusString unchanged. It then updates at most one list, chosen by
        /// isSearchMode.
        /// </summary>
        private void ReplaceOrderLocally(CustomerOrder order)
        {
            if (order.Status == "A")
            {
                order.StatusString = "Active";
            }
            else if (order.Status == "V")
            {
                order.StatusString = "Void";
            }

            if (this.isSearchMode && SearchCustomerOrdersDetail.orderList != null)
            {

                // UpdateModel runs before the record goes into the list, so the row shown is the
                // refreshed one.
                order.UpdateModel();
                // Rows are matched by order ID.
                var obj = SearchCustomerOrdersDetail.orderList.Where(x => x.ID == order.ID).FirstOrDefault();
                int index = SearchCustomerOrdersDetail.orderList.IndexOf(obj);

                // A negative index means no row matched, and the list is left as it is.
                if (index >= 0)
                {
                    SearchCustomerOrdersDetail.orderList[index] = order;
                }
            }

            // Outside search mode, the recent orders list is updated the same way, by ID.
            if (!this.isSearchMode && RecentOrdersDetail.orderList != null)
            {

                order.UpdateModel();
                var obj = RecentOrdersDetail.orderList.Where(x => x.ID == order.ID).FirstOrDefault();
                int index = RecentOrdersDetail.orderList.IndexOf(obj);
                if (index >= 0)
                {
                    RecentOrdersDetail.orderList[index] = order;
                }
            }
        }
       

        /// <summary>
        /// Prints, then sets IsOpen to false to close the popup.
        /// </summary>
        private void PrintCommandHandler()
        {
            PrintReceipt();
            this.IsOpen = false;
        }
        /// <summary>
        /// Builds the printable receipt from the current OrderDetail and prints it straight away.
        /// </summary>
        private void PrintReceipt()
        {
            var printReceipt = new PrintReciept(OrderDetail);
            printReceipt.Print();
        }
        private void CreatePDF()
        {
            this.IsOpen = false;
           
            // The name depends only on the sale number, so sale 1042 always maps to
            // Receipt_1042.pdf in the temp folder.
            string filename = Path.GetTempPath() + "\\Receipt_" + this.SaleNumber + ".pdf";

            // A file still open from an earlier view of the same sale cannot be overwritten, so
            // the user is told to close it first.
            if (new FileInfo(filename).IsFileinUse())
            {
                this.HandleResponseMessage("File is in use. Please close the file");
                return;
            }

            // FileMode.Create replaces any earlier file of the same name, so each sale keeps a
            // single temp receipt.
            FileStream fs = new FileStream(filename, FileMode.Create);
            this.GeneratePdf(fs);
            OpenPdf(filename);


        }
        /// <summary>
        /// Downloads the server-rendered invoice PDF into the user's Downloads folder and opens it
        /// when the download ends.
        /// </summary>
        private void DownloadInvoice()
        { 
            try
            {
                string userFoldrePath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                string pathDownload = Path.Combine(userFoldrePath, "Downloads");
                // The name ends with a timestamp of day, month, two-digit year, 12-hour hour,
                // minutes and seconds, so repeated downloads of one sale get separate files.
                pathDownload = pathDownload + "\\Invoice Receipt_" + this.SaleNumber + "_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".pdf";
                // The sale number is passed as the id query value on the download endpoint.
                var url = RestConfig.EndPoint + RestConfig.DownloadReceipt + "?id=" + this.SaleNumber;
                this.IsBusy = true;
                // The client is created and started from the dispatcher. WebClient then raises its
                // completion event on the UI thread, where the handler clears busy and shows
                // alerts.
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    var client = new System.Net.WebClient();
                    // Sends the API key, the user token and the POS version headers from
                    // RestConfig, as the other server calls do.
                    client.Headers.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                    client.Headers.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
                    client.Headers.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);

                    // Runs even when the download failed or was cancelled. It opens the target
                    // path only when the download finished without error.
                    client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler((sender, e) =>
                    {
                        this.IsBusy = false;
                        if (e.Error != null || e.Cancelled)
                        {
                            this.HandleUnprocessableResponseErrorMessage(true);
                            return;
                        }
                        Common.AlertManager.ShowAlert("download complete");
                        // Starting a process with a file path opens the PDF in the system's
                        // default viewer.
                        Process.Start(pathDownload);
                    });
                    client.DownloadFileAsync(new Uri(url), pathDownload);

                }));
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Asks the server to email the receipt for SaleNumber. Unauthorized logs the user out; any
        /// status other than OK or Unauthorized goes to the generic error handler.
        /// </summary>
        private void OnEmailReceipt()
        {
            this.IsBusy = true;
            POSDataAccess.EmailReceipt(this.SaleNumber, (x) =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                    return;
                }

                if (x.StatusCode == HttpStatusCode.OK)
                {
                    dynamic jsonResponse = JsonConvert.DeserializeObject<JContainer>(x.Content);
                    // Status is read as a number. Both branches clear busy and show the server's
                    // Message text as an alert.
                    if ((long)jsonResponse.SelectToken("Status").Value == 0)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            this.IsBusy = false;
                            AlertManager.ShowAlert(jsonResponse.SelectToken("Message").Value.ToString());
                        }));
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            this.IsBusy = false;

                            AlertManager.ShowAlert(jsonResponse.SelectToken("Message").Value.ToString());
                        }));
                    }
                }
                else
                {
                    this.HandleUnprocessableResponseErrorMessage(true);
                }

            });
        }


        /// <summary>
        /// Sets IsOpen to false and then raises RequestClose, if it has subscribers, so a view that
        /// listens can close itself.
        /// </summary>
        private void CloseReceiptWindow()
        {
            IsOpen = false;
            if (RequestClose != null)
                RequestClose(this, EventArgs.Empty);
        }

        #endregion 

        #region Proxy calls

        /// <summary>
        /// Loads the order for OrderID. Sale number and refund state are reset first, so nothing
        /// from a previously shown order remains while the request is pending.
        /// </summary>
        private void GetOrderDetails()
        {
            try
            {
                this.IsBusy = true;
                // Later receipt actions such as the PDF, the download and the email take the sale
                // number from here.
                this.SaleNumber = OrderID.ToString();

                // The refund line count, refund amount and refund tax start at zero and a new
                // empty line item collection is set, so refund totals are built fresh for this
                // order.
                this._TotalOrderRefundLineItem = Convert.ToInt32(0);
                this._TotalAmountOrderRefundLineItem = 0;
                this.RefundTaxAmount = 0;
                var menuItemList = new List<POSApp.Models.MenuItem>();
                this.OrderRefundLineItems = new ObservableCollection<OrderRefundLineItem>();

                POSDataAccess.GetOrderDetails2(OrderID.ToString(), (xx) =>
                {
                    // An unauthorized reply logs the user out and stops here.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The order is read in full (items, refunds, tips, payments and totals) by
                        // GetOrderDetail, which also clears busy.
                        this.GetOrderDetail();
                    }
                    else
                    {
                        // Two dispatcher calls, queued in order: busy is cleared first, then the
                        // error message is shown.
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            this.IsBusy = false;
                        }));
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            this.HandleUnprocessableResponseErrorMessage(true);
                        }));
                    }
                });
            }

            catch (Exception e)
            {
                // Exceptions raised while the request is being set up are reported here, and busy
                // is passed on to the handler as true.
                this.HandleExceptionErrorMessage(true, e);

            }
        }

        #endregion

    }
}
