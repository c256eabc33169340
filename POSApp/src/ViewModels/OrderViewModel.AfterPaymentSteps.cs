/*
 * Turns a tee booking into a new POS sale order and handles what follows once the server answers a
 * payment. AddCustomerToTeeBooking copies or blanks the customer, creates an order for the
 * pin-lock user, prices each group member, attaches the bookings that are not fully paid along
 * with their prepaid deposits, registers the order and switches the top menu to POS. PlacOrder
 * takes the create-order response and finds which successful payments are new compared with those
 * already applied. From the partial-payment flag, the record's completion and the terminal's
 * EnableSignatureAndTipAfterPayment setting, it decides which receipts, rain-check vouchers and
 * pins to print. It then shows a success alert, calls DeleteOrder for completed orders and
 * publishes refresh events; on sign-and-tip terminals it either opens the tip-and-signature step
 * or prints receipts and shows the receipt popup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using log4net;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.ApplicationModules;
using POSApp.ApplicationModules.Logging;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.DialogWindows;
using POSApp.Events;
using POSApp.Models;
using POSApp.Notations;
using POSApp.ViewModels.Payment;
using Telerik.Windows.Controls;
using POSApp.Services;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Builds a new sale order for the current pin-lock user and loads the booking's unpaid tee
        /// times into it. Every failure is caught, logged and shown to the user in an alert, and
        /// the order is then not added.
        /// </summary>
        public async void AddCustomerToTeeBooking(ReserveTeeViewModel reserveTeeViewModel, IEventAggregator eventAggregator, Customer customer = null, List<TeeBooking> teeBooking = null)
        {
            try
            {
                // Both arguments are kept in fields; the aggregator stored here is the one used at
                // the end to publish TopMenuSelectEvent.
                this.reserveTeeViewModel = reserveTeeViewModel;
                this.EventAggregator = eventAggregator;
                Customer newCustomer;
                // A null customer gives a placeholder with zero ids, empty strings and Gender "M";
                // otherwise the contact fields are copied into a new object. GolferId is 0 in both
                // branches.
                if (customer == null)
                {
                    newCustomer = new Customer()
                    {
                        CustomerId = 0,
                        Email = "",
                        FirstName = "",
                        LastName = "",
                        MobileNo = "",
                        GolferId = 0,
                        Gender = "M"
                    };
                }
                else
                {
                    newCustomer = new Customer()
                    {
                        CustomerId = customer.CustomerId,
                        Email = customer.Email,
                        FirstName = customer.FirstName,
                        LastName = customer.LastName,
                        MobileNo = customer.MobileNo,
                        GolferId = 0,
                        Gender = customer.Gender
                    };
                }
                ObservableCollection<OrderCourseUser> employees = PrepareSelectedEmployeForOrder(ApplicationData.Instance.CurrentPinLockUser);
                POSOrder porder = new POSOrder();
                // The order is built without being registered; it is only added to ApplicationData
                // further down, once the bookings are attached.
                var createOrder = await CreateNewOrderWithoutAdding2(newCustomer, employees);

                if (createOrder.Status)
                {
                    porder = (POSOrder)createOrder.ReturnObject;
                }
                else
                {
                    // On failure the response's error message is shown and the method returns
                    // before any booking data is touched or the order is added.
                    AlertManager.ShowAlert(createOrder.ErrorMessage());
                    RefreshSelectedOrder();
                    return;
                }
                // Starts from an empty deposit list so that only the deposits of the bookings
                // attached below end up on the order.
                porder.PrepaidDeposits = new List<PrepaidDeposit>();
                // When no bookings are passed, the created order is never added, and neither the
                // selection refresh nor the menu switch happens.
                if (teeBooking != null)
                {
                    foreach (TeeBooking teeBooking1 in teeBooking)
                    {
                        foreach (TeeBookingGroupMember item in teeBooking1.TeeBookingGroupMember)
                        {

                            // The first slot's start time is used for every member of this booking
                            // when looking up the price.
                            string startTime = teeBooking1.TeeBookingSlots.FirstOrDefault().StartTime;
                            // Awaited per member so that the member's pricing plans are filled in
                            // before the next line selects from them.
                            await GetCustomerPrice(item.CustomerId, teeBooking1.TeeDate, teeBooking1.Holes, item, startTime, Convert.ToInt64(teeBooking1.CourseId));
                            // Picks the plan whose Id equals RACKRateId, or ClassRuleId when
                            // RACKRateId is null; for example RACKRateId null and ClassRuleId 12
                            // selects the plan with Id 12, and no match leaves null.
                            item.SelectedCustomerPricingPlans = item.CustomerPricingPlans.Where(m => m.Id == (item.RACKRateId ?? item.ClassRuleId)).FirstOrDefault();
                            // A tee-time inventory line is built only for a plan with a positive
                            // CourseFoodItemId. It uses quantity 1 and the member's price, and the
                            // last argument is true when BookingSource equals "web" in any letter
                            // case.
                            if (item.SelectedCustomerPricingPlans?.CourseFoodItemId != null && item.SelectedCustomerPricingPlans?.CourseFoodItemId > 0)
                            {
                                item.TeeTimeInventory = AddTeeTimeInventory2(Convert.ToInt64(item.SelectedCustomerPricingPlans.CourseFoodItemId), 1, item.SelectedCustomerPricingPlans, item.Price, teeBooking1.BookingSource.ToLower().Equals("web"));
                            }
                            else
                            {
                                item.TeeTimeInventory = null;
                            }
                            // Missing discounts default to "0" applied and to the first entry of
                            // ItemDiscountPercentList shown.
                            item.SelectedDiscoutToBeApplied = item.SelectedDiscoutToBeApplied == null ? "0" : item.SelectedDiscoutToBeApplied;
                            item.SelectedDiscoutToBeShown = item.SelectedDiscoutToBeShown == null ? ItemDiscountPercentList.FirstOrDefault() : item.SelectedDiscoutToBeShown;
                        }
                        // Fully paid bookings are still priced above but are not attached, and
                        // their deposits are not added.
                        if (teeBooking1.PaymentStatus != TeeBookingPaymentStatus.FULLYPAID)
                        {
                            porder.TeeBookings.Add(teeBooking1);
                            porder.PrepaidDeposits.AddRange(teeBooking1.PrepaidDeposits);
                        }
                    }
                    // The order is added even if every booking was fully paid and none was
                    // attached.
                    ApplicationData.Instance.AddOrder(porder);
                    RefreshSelectedOrder();
                    this.EventAggregator.GetEvent<Events.TopMenuSelectEvent>().Publish(TopMenuTab.POS);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including from pricing or order creation, ends here, so a
                // half-filled order is not added.
                ApplicationLogger.Warn($"AddCustomerToTeeBooking failed: {ex}");
                AlertManager.ShowAlert(ex.Message);
            }
        }

        /// <summary>
        /// Runs after the server has answered an order or payment request. The optional flags
        /// choose which receipt copies print, and isIntendedAsAPartialPayment separates partial
        /// payments from final sales; a null flag counts as not partial in some checks and fails
        /// the "== false" checks in others.
        /// </summary>
        public async Task PlacOrder(POSOrder pOSOrder, IEventAggregator pEventAggregator, CreateOrderResponseBody orderResponse, List<PaymentMethods2> pAlreadyAppliedPayments = null,
    bool shouldPrintMarchantReceipt = false, bool shouldPrintCustomerReceipt = false, bool? isIntendedAsAPartialPayment = false)
        {
            // Cleared only when a league check-in follow-up is saved; it suppresses the receipt
            // popup at the end.
            bool shouldShowReceiptPopup = true;

            // Collects payments that were already applied from the argument and from the
            // split-payment and divide-and-pay windows; only their Ids are used below.
            var newAppliedPayments = new List<PaymentMethods2>();

            if (pAlreadyAppliedPayments != null)
            {
                newAppliedPayments.AddRange(pAlreadyAppliedPayments);
            }
            if (SplitPaymentModeWindowViewModel?.AlreadyAppliedPayments != null)
            {
                newAppliedPayments.AddRange(SplitPaymentModeWindowViewModel?.AlreadyAppliedPayments);
            }
            if (divideAndPayWindow?.viewModel?.AlreadyAppliedPayments != null)
            {
                newAppliedPayments.AddRange(divideAndPayWindow?.viewModel?.AlreadyAppliedPayments);
            }

            var newPayments = new List<PaymentMethods2>();
            var lst = newAppliedPayments.Select(d => d.Id).ToList();
            // Keeps the response's successful payments whose Id is not already applied. For
            // example, response payments 5 and 7 succeeded and 8 failed, and 5 was applied, so
            // newPayments is [7]. A missing record or payment list leaves null.
            newPayments = orderResponse?.Record?.PaymentMethods2?
                .Where(x => x.Status == "success" && !lst
                .Contains(x.Id)).ToList();

            if (isIntendedAsAPartialPayment ?? false)
            {
                // Terminals with sign-and-tip enabled skip this print and use the tip-and-sign
                // variant near the end instead.
                if (ApplicationData.Instance.CurrentTerminal.EnableSignatureAndTipAfterPayment == null
                    || ApplicationData.Instance.CurrentTerminal.EnableSignatureAndTipAfterPayment == false)
                {
                    //Print a partial payment receipt
                    new PrintReciept(orderResponse.Record, newPayments, isIntendedAsAPartialPayment).PrintAfterPartialPayments2(shouldPrintMarchantReceipt, shouldPrintCustomerReceipt);
                }
            }
            // Copies the server's completion flag onto the order; it later decides whether
            // DeleteOrder is called.
            POSOrder.IsCompleted = orderResponse.Record.IsCompleted;

            // The flag must be exactly false, so a null flag skips the final receipt even for a
            // completed record.
            if ((isIntendedAsAPartialPayment == false) && orderResponse.Record.IsCompleted == true)
            {
                if (ApplicationData.Instance.CurrentTerminal.EnableSignatureAndTipAfterPayment == null
                    || ApplicationData.Instance.CurrentTerminal.EnableSignatureAndTipAfterPayment == false)
                {
                    //Print a final payment receipt
                    new PrintReciept(orderResponse.Record, newPayments, isIntendedAsAPartialPayment).PrintAfterSale3(shouldPrintMarchantReceipt, shouldPrintCustomerReceipt);
                }
            }
            #region  Print Refund Record
            // Prints one rain-check voucher per ordered item. Each voucher carries a single-line
            // RefundItems collection of type "GF_OrderDetails" with the item's full amount and
            // tax, and the vouchers are awaited one after another.
            if (POSOrder.ISGolfLeaguePrintRainCheck)
            {

                foreach (var item in orderResponse.Record.ItemsOrdered)
                {

                    ObservableCollection<RefundRequestBody> obserRefundRequestBody = new ObservableCollection<RefundRequestBody>();

                    obserRefundRequestBody.Add(new RefundRequestBody
                    {
                        Amount = Convert.ToDouble(item.Amount),
                        OrderLineItemId = item.ID,
                        OrderLineItemTitle = item.Title,
                        OrderLineItemType = "GF_OrderDetails",
                        Quantity = item.Quantity,
                        TaxAmount = item.TaxAmount,
                        ServiceCharge = item.ServiceCharge
                    });
                    var model = new
                    {
                        OrderId = orderResponse.Record.ID,
                        UserId = ApplicationData.Instance.CurrentUser.Id,
                        RefundType = RefundTypeValues.RaincheckVoucher,
                        Amount = item.Amount,
                        Reason = string.Empty,
                        Comments = string.Empty,
                        TaxAmount = item.TaxAmount,
                        TerminalId = ApplicationData.Instance.TerminalId,
                        RefundItems = obserRefundRequestBody
                    };
                    await GeneratePrintRainCheckRefundVoucher(model);
                }
                // Resets the rain-check choice on whichever check-in popups exist.
                if (golfLeagueCheckinPopupViewModel != null)
                {
                    golfLeagueCheckinPopupViewModel.IsPrintRainCheck = false;
                }
                if (activityLeagueCheckinPopupViewModel != null)
                {
                    activityLeagueCheckinPopupViewModel.IsPrintRainCheck = false;
                }
            }

            #endregion
            // Saving the league check-in takes over from the receipt popup. The option view model
            // is cleared whether or not it existed.
            if (POSOrder.TriggersFollowupCheckinOrder)
            {
                if (golfLeagueCheckinOptionViewModel != null)
                {
                    shouldShowReceiptPopup = false;

                    golfLeagueCheckinOptionViewModel.OnSaveLeagueCheckin();
                }
                golfLeagueCheckinOptionViewModel = null;
            }

            if ((isIntendedAsAPartialPayment == false) && orderResponse.Record.IsCompleted == true)
            {
                // Pins and completion receipts print for completed non-partial orders whatever the
                // sign-and-tip setting.
                PrintERangePin(orderResponse.Record.ItemsOrdered);
                PrintSelectPiPin(orderResponse.Record.ItemsOrdered);
                PrintRangeExpressPin(orderResponse.Record.ItemsOrdered);
                PrintInRangePin(orderResponse.Record.ItemsOrdered);
                new PrintReciept(orderResponse.Record).PrintAfterSaleCompletionReceipts(shouldPrintMarchantReceipt, shouldPrintCustomerReceipt);
            }

            if (POSOrder.ISCashChargeNowPayment)
            {
                // Cash charge-now payments also refresh the ledger view.
                EventAggregator.GetEvent<RefreshLedgerEvent>().Publish(null);
            }

            // Shown for three seconds at the bottom centre of the screen.
            RadDesktopAlertManager raddesktopAlertManager = new RadDesktopAlertManager(AlertScreenPosition.BottomCenter);
            RadDesktopAlert sampleAlert = new RadDesktopAlert
            {
                Header = "Birdiesoft",
                Content = "Order was successful.",
                ShowDuration = 3000,
            };
            raddesktopAlertManager.ShowAlert(sampleAlert, true);
            ApplicationLogger.Info("Order was placed successful.");

            if (POSOrder.ISQuickPayFromTeeSheet)
            {
                // Quick pay from the tee sheet sends an empty message to listeners of
                // ViewModelCommunicationEvent.
                EventAggregator.GetEvent<ViewModelCommunicationEvent>().Publish("");
            }

            if (POSOrder.IsCompleted)
            {
                DeleteOrder(POSOrder);
            }
            // Both events are published only when this view model has an aggregator, though the
            // second goes through the broadcast manager's aggregator.
            if (EventAggregator != null)
            {
                EventAggregator.GetEvent<NewOrdersAvailableEvent>().Publish(null);

                EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(true);
            }

            // Logs which of the three states the sign-and-tip setting is in, for diagnosis.
            ApplicationLogger.Warn($"Checking EnableSignatureAndTipAfterPayment");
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

            // Only sign-and-tip terminals reach the tip, signature and popup steps below.
            if (ApplicationData.Instance.CurrentTerminal.EnableSignatureAndTipAfterPayment == true)
            {
                ApplicationLogger.Info("orderResponse.Record.PaymentMethods2 : ");
                ApplicationLogger.Info(JsonConvert.SerializeObject(orderResponse?.Record?.PaymentMethods2));
                ApplicationLogger.Warn($"HasAnySignatureOrUnTippedTipApplicablePayments2 {orderResponse.Record.HasAnyUnsignedSignatureApplicablePaymentsOrUnTippedTipApplicablePayments(newPayments)}");

                // Checked against the new payments only. When one still needs a signature or tip,
                // the order is looked up by the record ID and handed over together with all
                // applied payments.
                if (orderResponse.Record.HasAnyUnsignedSignatureApplicablePaymentsOrUnTippedTipApplicablePayments(newPayments))
                {
                    ApplicationLogger.Warn($"Switching to AddSignitureWithTip");
                    AddTipAndSignature(POSOrder.Get(orderResponse.Record.ID), shouldPrintCustomerReceipt, newAppliedPayments, isIntendedAsAPartialPayment);
                }
                else
                {
                    // With nothing left to sign or tip, the sign-and-tip variant receipts are
                    // printed here.
                    if (isIntendedAsAPartialPayment ?? false)
                    {
                        new PrintReciept(orderResponse.Record, newPayments, isIntendedAsAPartialPayment).PrintAfterPartialPaymentForTipAndSignEnabledTerminals(shouldPrintMarchantReceipt, shouldPrintCustomerReceipt);
                    }
                    if ((isIntendedAsAPartialPayment == false) && orderResponse.Record.IsCompleted == true)
                    {
                        //Print a final payment receipt
                        new PrintReciept(orderResponse.Record, newPayments, isIntendedAsAPartialPayment).PrintAfterSaleForTipAndSignEnabledTerminals3(shouldPrintMarchantReceipt, shouldPrintCustomerReceipt);
                    }
                    // ShowDialog blocks until the popup over the main window is closed.
                    if (shouldShowReceiptPopup)
                    {
                        //Show the receipt Popup
                        new ReceiptPopupView(orderResponse.Record.ID, EventAggregator) { Owner = System.Windows.Application.Current.MainWindow }.ShowDialog();
                    }
                }
            }
        }
    }
}
