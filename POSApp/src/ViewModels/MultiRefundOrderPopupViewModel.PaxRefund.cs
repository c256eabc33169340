/*
 * Runs a card refund through the POSLink payment terminal and records the result on the server,
 * and keeps refund amounts in step as order lines are checked or unchecked. RefundPax sends the
 * refund to the terminal and, if the terminal answers, posts its response with the original
 * request body to AddRefund4SavePAX. It then shows the outcome, prints a receipt and raises
 * AfterRefund. StartRefundProcessing and RefundProcessingFinished open and close the shared
 * refundProcessPopup, both on the UI dispatcher. The check and uncheck handlers finish by calling
 * OnCalculateRefundAmount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Register;
using POSApp.Extensions;
using System.Windows.Threading;
using POSApp.Handler;
using POSApp.Models;
using POSLink;
using POSApp.ApplicationModules.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Telerik.Windows.Controls;

namespace POSApp.ViewModels
{
    public partial class MultiRefundOrderPopupViewModel : ViewModelBase
    {
        public void RefundPax(object requestbody, RefundOrderResponseBodyPAX response_)
        {
            string appCode = response_.Record.paxSettlementStatus;
            dynamic pax = response_.Record.PosLinkPayments;
            dynamic jsonResponse_ = null;
            POSLinkPaxPaymentsHandler instance = POSApp.Handler.POSLinkPaxPaymentsHandler.instance;
            string referenceNumber = "";

            // The reference number comes from the RefNum of the first stored terminal payment;
            // with no payments it stays an empty string.
            if (pax.Count > 0)
            {
                jsonResponse_ = JObject.Parse(Convert.ToString(pax[0].JsonResponse));
                referenceNumber = Convert.ToString(jsonResponse_.RefNum);
            }

            paxResponsecustom paymentResponse_ = null;
            if (appCode == "1")
            {
                // The recorded amount is negated before it goes to the terminal, so an Amount of
                // -25.00 is sent as 25.00.
                paymentResponse_ = instance.RefundTransaction(Convert.ToDecimal(response_.Record.Amount) * -1, referenceNumber, response_.Record.OrderID);

            }
            else
            {
                paymentResponse_ = instance.RefundTransaction(Convert.ToDecimal(response_.Record.Amount) * -1, referenceNumber, response_.Record.OrderID);
            }

            // The server save is attempted only when the terminal returned a payment response.
            if (paymentResponse_?.paymentResponse != null)
            {
                OrderRefundRequestPAX responsePAX = new OrderRefundRequestPAX();
                responsePAX.OrderRefundRequest = requestbody;
                responsePAX.JSONResponse = paymentResponse_.paymentResponse;
                ApplicationLogger.Info("POSLink Attempt AddRefund4SavePAX");
                POSDataAccess.AddRefund4SavePAX(responsePAX, async xx =>
                {
                    // On Unauthorized the user is logged out, and the return skips the popup close
                    // at the end of this callback.
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // The result handling runs through the dispatcher because it shows alerts,
                        // raises AfterRefund and may print.
                        await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var response = JsonConvert.DeserializeObject<RefundOrderResponseBody>(xx.Content);

                            if (response != null)
                            {
                                // Status 1 is the server's success case; any other status is
                                // reported as a failure.
                                if (response.Status == 1)
                                {
                                    AlertManager.ShowAlert(response.Message);
                                    ApplicationLogger.Info(response.Message);
                                    AfterRefund?.Invoke(null, null);

                                    if (ShouldRefundReceiptPrint && response.Record.RefundedOrder != null)
                                    {
                                        var receiptPrint = new PrintReciept(response.Record.RefundedOrder);
                                        receiptPrint.PrintAfterRefund();
                                    }

                                    // The membership and voucher values are cleared so they do not
                                    // carry into the next refund.
                                    this._MembershipId = string.Empty;
                                    this.CreditVoucherNumber = string.Empty;
                                    this.RaincheckVoucherNumber = string.Empty;
                                }
                                else
                                {
                                    // On a server failure, a failed terminal result takes priority
                                    // and its message is shown; otherwise the server's message is
                                    // shown.
                                    if (!paymentResponse_.IsSuccess)
                                    {
                                        HandleResponseMessage(paymentResponse_.Message);
                                        ApplicationLogger.Info(paymentResponse_.Message);
                                    }
                                    else
                                    {
                                        HandleResponseMessage(response.Message);
                                        ApplicationLogger.Error(response.Message);
                                    }

                                    AfterRefund?.Invoke(null, null);
                                }
                            }
                        }));

                    }
                    else
                    {
                        // Any status other than OK or Unauthorized ends here with a generic error.
                        System.Windows.MessageBox.Show("Internal Server Error Occurred");
                        ApplicationLogger.Error("AddRefund4SavePAX failed with status " + xx.StatusCode.ToString());
                    }

                    RefundProcessingFinished();
                });
                // The popup is closed as soon as the save request is handed off, without waiting
                // for its callback.
                RefundProcessingFinished();
                return;
            }
            else if (paymentResponse_?.posLink != null)
            {
                // A terminal reply that has posLink data but no payment response is shown with the
                // terminal's own message.
                System.Windows.MessageBox.Show(paymentResponse_.Message);
                ApplicationLogger.Error(paymentResponse_.Message);
            }
            else
            {
                System.Windows.MessageBox.Show("Something went wrong");
                ApplicationLogger.Error("Something went wrong");
            }
            RefundProcessingFinished();
        }

        public void StartRefundProcessing()
        {
            // Any popup still open is closed and replaced. ShowDialog is modal, so this dispatcher
            // call does not return until the popup closes.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (refundProcessPopup != null)
                {
                    refundProcessPopup?.Close();
                    refundProcessPopup = null;
                }

                if (refundProcessPopup == null)
                    refundProcessPopup = new RefundProcessPopup();

                refundProcessPopup.ShowDialog();

            }));
        }

        public void RefundProcessingFinished()
        {
            // The popup is closed only when its ShowActivated property is true. Closing an
            // already-closed or null popup is a no-op.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (refundProcessPopup?.ShowActivated == true)
                {
                    refundProcessPopup?.Close();
                    refundProcessPopup = null;
                }
            }));

        }

        /// <summary>
        /// Hides the payment popup through its bound flag.
        /// </summary>
        private void OnClosePaymentPopup()
        {
            ShowPaymentPopup = false;
        }

        /// <summary>
        /// Expects obj to be a MultiOrderedItemDetails. A null or a different type fails at the
        /// IsChecked assignment.
        /// </summary>
        private void OnUncheckOrder(object obj)
        {
            MultiOrderedItemDetails selectedItem = obj as MultiOrderedItemDetails;
            IsUncheckFromEvent = true;
            IsCheckAll = false;

            double totalRefundedPrice = 0;
            List<OrderMenuOptionDetail> orderMenuOptionDetails = selectedItem.OrderMenuOptionDetails?.ToList();

            selectedItem.IsChecked = false;
            if (orderMenuOptionDetails != null && orderMenuOptionDetails.Count > 0)
            {
                foreach (var item in orderMenuOptionDetails)
                {
                    // A Tee Booking Member option priced below its menu option price is first
                    // raised back to that price.
                    if (item.MenuOptionName == "Tee Booking Member" && item.UnitPrice < Convert.ToDecimal(item.MenuOptionPrice))
                    {
                        item.UnitPrice = Convert.ToDecimal(item.MenuOptionPrice);

                        List<MultiRefundOrderDetails> orderitemscollection = new List<MultiRefundOrderDetails>();
                        MenuItemsCollection.ForEach(a => orderitemscollection.Add(a));

                        // Every order line is walked. An option with the same ID is reset to its
                        // menu price minus its discount, so a price of 50 with a discount of 10
                        // gives 40, and its holes to return is set to 0.
                        foreach (MultiRefundOrderDetails x in orderitemscollection)
                        {
                            foreach (MultiOrderedItemDetails multiorderitem in x.OrderItem)
                            {
                                foreach(OrderMenuOptionDetail omd in multiorderitem.OrderMenuOptionDetails ?? Enumerable.Empty<OrderMenuOptionDetail>())
                                {

                                    if(omd.ID == item.ID)
                                    {
                                        omd.UnitPrice = Convert.ToDecimal(omd.MenuOptionPrice) - omd.UnitDiscount;
                                        omd.SelectedNoOfHolesToReturn = 0;

                                    }
                                    // This sits inside the option loop, so only non-Returned lines
                                    // that have at least one option are unchecked.
                                    if(multiorderitem.ItemStatus != "Returned")
                                    {
                                        multiorderitem.IsChecked = false;
                                    }
                                }
                            }
                        }


                        // The collection is cleared and refilled with the same entries, so the
                        // adjusted lines stay in their original order.
                        MenuItemsCollection.Clear();
                        orderitemscollection.ForEach(a => MenuItemsCollection.Add(a));
                    }
                    // A null unit price counts as zero in the running total.
                    totalRefundedPrice = totalRefundedPrice + (item.UnitPrice == null ? 0 : Convert.ToDouble(item.UnitPrice));
                }
            }
            // The refund amount is recomputed after the check states and prices have changed.
            OnCalculateRefundAmount();
        }

        /// <summary>
        /// Checking a line changes no prices; it only triggers a fresh refund amount calculation.
        /// </summary>
        private void OnCheckOrder(object obj)
        {
            OnCalculateRefundAmount();
        }
    }
}
