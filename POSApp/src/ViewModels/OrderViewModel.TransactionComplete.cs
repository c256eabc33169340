/*
 * Finishes an order after the server answers a payment. It first works out which successful
 * payments are new by merging payments already applied from three places: the caller, the
 * split-payment view model and the divide-and-pay window. Receipts are then printed either right
 * away or later, depending on whether the terminal defers tip and signature until after payment.
 * The method also prints rain-check vouchers, runs a follow-up league check-in, prints range PINs
 * and completion receipts, publishes refresh events and deletes completed orders. It ends with
 * either the tip-and-signature flow or a receipt popup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Newtonsoft.Json;
using POSApp.ApplicationModules;
using POSApp.ApplicationModules.Logging;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.Events;
using POSApp.ViewModels.Payment;
using Telerik.Windows.Controls;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification
    {
        #region Global Printing

        /// <summary>
        /// Called when an order transaction completes: prints receipts and vouchers,
        /// raises follow-up events and handles tip and signature capture.
        /// </summary>
        /// <param name="orderResponse"></param>
        /// <param name="isIntendedAsAPartialPayment"></param>
        public async Task ProcessCreateOrderResponseOnTransactionComplete(List<PaymentMethods2> pAlreadyAppliedPayments, CreateOrderResponseBody orderResponse, bool? isIntendedAsAPartialPayment, bool shouldPrintMarchantReceipt, bool shouldPrintCustomerReceipt, POSOrder order)
        {
            // Stays true unless a follow-up league check-in is saved below. In that case the
            // receipt popup at the end is not shown.
            bool IsOrderInViewModel = true;
            // Only the ids of these payments are used, in a Contains check. So the same payment
            // appearing in more than one source does no harm.
            List<PaymentMethods2> allAlreadyApplidedPayments = new List<PaymentMethods2>();
            if (pAlreadyAppliedPayments != null)
                allAlreadyApplidedPayments.AddRange(pAlreadyAppliedPayments);

            if (SplitPaymentModeWindowViewModel?.AlreadyAppliedPayments != null)
                allAlreadyApplidedPayments.AddRange(SplitPaymentModeWindowViewModel?.AlreadyAppliedPayments);

            if (divideAndPayWindow?.viewModel?.AlreadyAppliedPayments!=null)
                allAlreadyApplidedPayments.AddRange(divideAndPayWindow?.viewModel?.AlreadyAppliedPayments);

            List<PaymentMethods2> newPayments = new List<PaymentMethods2>();

            List<long> alreadyPaid = allAlreadyApplidedPayments.
                Select(d => d.Id).ToList();

            // Keeps payments that succeeded and were not applied earlier. For example, if the
            // response holds ids 5 and 7 as success and 9 as failed, and 5 was already applied,
            // newPayments is [7]. The result is null if the response, its record or its payment
            // list is null.
            newPayments = orderResponse?.Record?.PaymentMethods2?.
                Where(x => x.Status == "success" && !alreadyPaid.Contains(x.Id)).ToList();

            // A null terminal setting counts as disabled. When the setting is true,
            // partial-payment receipts are printed in the tip-and-signature branch at the end
            // instead.
            if (isIntendedAsAPartialPayment == true &&
                (ApplicationData.Instance.CurrentTerminal.EnableSignatureAndTipAfterPayment == null ||
                 ApplicationData.Instance.CurrentTerminal.EnableSignatureAndTipAfterPayment == false))
            {
                new PrintReciept(orderResponse.Record, newPayments, isIntendedAsAPartialPayment).PrintAfterPartialPayments2(shouldPrintMarchantReceipt, shouldPrintCustomerReceipt);
            }

            /* Update IsComplete status */
            order.IsCompleted = orderResponse.Record.IsCompleted;

            // Comparing with false means a null isIntendedAsAPartialPayment skips this print. The
            // IsCompleted value copied onto the order just above also decides, further down,
            // whether the order is deleted.
            if (isIntendedAsAPartialPayment == false && orderResponse.Record.IsCompleted == true &&
                (ApplicationData.Instance.CurrentTerminal.EnableSignatureAndTipAfterPayment == null ||
                 ApplicationData.Instance.CurrentTerminal.EnableSignatureAndTipAfterPayment == false))
            {
                new PrintReciept(orderResponse.Record, newPayments, isIntendedAsAPartialPayment).PrintAfterSale3(shouldPrintMarchantReceipt, shouldPrintCustomerReceipt);
            }

            // Each ordered item gets its own rain-check voucher request with a one-item refund
            // list. The vouchers are awaited one after another, in item order.
            if (order.ISGolfLeaguePrintRainCheck == true)
            {
                foreach (var item in orderResponse.Record.ItemsOrdered)
                {
                    ObservableCollection<RefundRequestBody> refundItems = new ObservableCollection<RefundRequestBody>();
                    refundItems.Add(new RefundRequestBody()
                    {
                        Amount = Convert.ToDouble(item.Amount),
                        OrderLineItemId = item.ID,
                        OrderLineItemTitle = item.Title,
                        OrderLineItemType = "GF_OrderDetails",
                        Quantity = item.Quantity,
                        TaxAmount = item.TaxAmount,
                        ServiceCharge = item.ServiceCharge,
                    });

                    // Anonymous request object whose camel-case property names are passed to
                    // GeneratePrintRainCheckRefundVoucher as they are.
                    var requestModel1 = new
                    {
                        orderId = orderResponse.Record.ID,
                        processedByUserId = ApplicationData.Instance.CurrentUser.Id,
                        returnType = RefundTypeValues.RaincheckVoucher,
                        amount = item.Amount,
                        additionalNote = string.Empty,
                        reason = string.Empty,
                        taxAmount = item.TaxAmount,
                        terminalId = ApplicationData.Instance.TerminalId,
                        items = refundItems,
                    };

                    await GeneratePrintRainCheckRefundVoucher(requestModel1);
                }

                // Clears the rain-check flag on each league check-in popup view model that
                // currently exists.
                if (golfLeagueCheckinPopupViewModel != null)
                {
                    golfLeagueCheckinPopupViewModel.IsPrintRainCheck = false;
                }

                if (activityLeagueCheckinPopupViewModel != null)
                {
                    activityLeagueCheckinPopupViewModel.IsPrintRainCheck = false;
                }
            }

            // The option view model's check-in is saved only if it exists. The reference is
            // cleared either way, so the next order starts without it.
            if (order.TriggersFollowupCheckinOrder == true)
            {
                if (golfLeagueCheckinOptionViewModel != null)
                {
                    // Marks that the league check-in continues the workflow, so the receipt popup
                    // is skipped.
                    IsOrderInViewModel = false;
                    golfLeagueCheckinOptionViewModel.OnSaveLeagueCheckin();
                }
                golfLeagueCheckinOptionViewModel = null;
            }

            // Runs only for a full payment that completed the order, with the same rule as the
            // sale receipt above. The completion receipts use the record-only PrintReciept
            // constructor, so they do not depend on newPayments.
            if (isIntendedAsAPartialPayment == false && orderResponse.Record.IsCompleted == true)
            {
                PrintERangePin(orderResponse.Record.ItemsOrdered);
                PrintSelectPiPin(orderResponse.Record.ItemsOrdered);
                PrintRangeExpressPin(orderResponse.Record.ItemsOrdered);
                PrintInRangePin(orderResponse.Record.ItemsOrdered);
                new PrintReciept(orderResponse.Record).PrintAfterSaleCompletionReceipts(shouldPrintMarchantReceipt, shouldPrintCustomerReceipt);
            }

            // Cash charge-now payments affect the ledger, so a refresh is published.
            if (order.ISCashChargeNowPayment == true)
            {
                EventAggregator.GetEvent<RefreshLedgerEvent>().Publish(null);
            }

            // The success alert appears at the bottom centre for 3000 ms, whatever happened with
            // printing above.
            RadDesktopAlertManager radDesktopAlertManager = new RadDesktopAlertManager(AlertScreenPosition.BottomCenter);
            RadDesktopAlert radDesktopAlert = new RadDesktopAlert
                                              {
                                                  Header = "Greenline Register",
                                                  Content = "Order was successful.",
                                                  ShowDuration = 3000,
                                              };
            radDesktopAlertManager.ShowAlert(radDesktopAlert);

            ApplicationLogger.Info("Order was placed successful.");

            // Tee-sheet quick pay sends an empty-string message to other view models.
            if (order.ISQuickPayFromTeeSheet == true)
            {
                EventAggregator.GetEvent<ViewModelCommunicationEvent>().Publish("");
            }

            // Uses the completion state copied from the response earlier in this method.
            if (order.IsCompleted == true)
            {
                DeleteOrder(order);
            }

            // Both events are published only when this view model has an aggregator. The
            // transaction event goes through the broadcast manager's own aggregator, with true.
            if (EventAggregator != null)
            {
                EventAggregator.GetEvent<NewOrdersAvailableEvent>().Publish(null);
                EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(true);
            }

            // These checks only write the state of the setting to the log. Which branch actually
            // runs is decided by the test below.
            ApplicationLogger.Warn("Checking EnableSignatureAndTipAfterPayment");

            if (ApplicationData.Instance.CurrentTerminal == null)
            {
                ApplicationLogger.Warn($"CurrentTerminal not found");

            }
            if (ApplicationData.Instance.CurrentTerminal.EnableSignatureAndTipAfterPayment == null)
            {
                ApplicationLogger.Warn($"EnableSignatureAndTipAfterPayment not found");


            }
            else if (ApplicationData.Instance.CurrentTerminal.EnableSignatureAndTipAfterPayment == false)
            {
                ApplicationLogger.Warn($"EnableSignatureAndTipAfterPayment false");

            }
            else if (ApplicationData.Instance.CurrentTerminal.EnableSignatureAndTipAfterPayment == true)
            {
                ApplicationLogger.Warn($"EnableSignatureAndTipAfterPayment true");


            }

            // Only entered when the setting is true, which is exactly when the earlier receipt
            // prints were skipped. This branch takes their place.
            if (ApplicationData.Instance.CurrentTerminal.EnableSignatureAndTipAfterPayment == true )
            {

                ApplicationLogger.Info("orderResponse.Record.PaymentMethods2 : ");
                // Logs every payment on the record as JSON, not just the new ones.
                ApplicationLogger.Info(Newtonsoft.Json.JsonConvert.SerializeObject(orderResponse?.Record?.PaymentMethods2));
                ApplicationLogger.Warn("HasAnyUnsignedSignatureApplicablePaymentsOrUnTippedTipApplicablePayments "+ orderResponse.Record.HasAnyUnsignedSignatureApplicablePaymentsOrUnTippedTipApplicablePayments(newPayments));

                // The test looks only at newPayments. If any of them still needs a signature or
                // tip, printing is handed to AddTipAndSignature. It receives the order reloaded by
                // id and the full list of applied payments.
                if (orderResponse.Record.HasAnyUnsignedSignatureApplicablePaymentsOrUnTippedTipApplicablePayments(newPayments) == true )
                {
                    ApplicationLogger.Warn("Switching to AddSignitureWithTip");
                    AddTipAndSignature(POSOrder.Get(orderResponse.Record.ID), shouldPrintCustomerReceipt, allAlreadyApplidedPayments, isIntendedAsAPartialPayment);
                }
                else
                {
                    if (isIntendedAsAPartialPayment == true)
                    {
                        // Partial-payment receipt for terminals where tip and signature come after
                        // payment, printed because none of the new payments needs either.
                        new PrintReciept(orderResponse.Record, newPayments, isIntendedAsAPartialPayment).PrintAfterPartialPaymentForTipAndSignEnabledTerminals(shouldPrintMarchantReceipt, shouldPrintCustomerReceipt);
                    }

                    if (isIntendedAsAPartialPayment == false && orderResponse.Record.IsCompleted == true)
                    {
                        // Full-sale receipt for the same terminals, only when the order completed.
                        new PrintReciept(orderResponse.Record, newPayments, isIntendedAsAPartialPayment).PrintAfterSaleForTipAndSignEnabledTerminals3(shouldPrintMarchantReceipt, shouldPrintCustomerReceipt);
                    }

                    if (IsOrderInViewModel == true)
                    {
                        // Modal popup owned by the main window. ShowDialog blocks here until the
                        // user closes it.
                        new DialogWindows.ReceiptPopupView(orderResponse.Record.ID, EventAggregator)
                        {
                            Owner = Application.Current.MainWindow,
                        }.ShowDialog();
                    }
                }
            }
        }
        #endregion
    }
}
