/*
 * Runs the split-payment dialog for the current order. SplitPay works out how much of the net
 * total is still unpaid, builds a SplitPaymentModeWindow and its view model, wires three handlers
 * and then blocks in ShowDialog. The add-payment handler turns the amounts entered on each tab
 * into an order request, with cash, check, membership, custom and event entries in PaymentMethods2
 * and card entries in PaymentMethods. It sends the request through PlaceSplitOrder2 once the
 * balance is paid or a partial payment is asked for, first checking active membership flags when
 * membership IDs are among the payments. The partial button reuses that handler with the partial
 * flag set, and the closing handler publishes events or saves and refreshes the order, all through
 * the shared splitPaymentModeWindow field, SplitPaymentModeWindowViewModel, POSOrder and
 * PaymentMethods.
 */
using IPagedCollectionView = System.ComponentModel.ICollectionView;
using POSApp.ApplicationModules.Logging;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.Events;
using Newtonsoft.Json;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Linq;
using System.Printing;
using System.Dynamic;
using POSApp.ApplicationModules;
using POSApp.Common;
using POSApp.ViewModels.Payment;
using POSApp.DialogWindows;
using System.Windows.Controls.Primitives;
using static POSApp.Common.CommonConstants;
using POSApp.Views;
using Telerik.Windows.Controls;
using System.Net;
using POSApp.Models;
using POSApp.ViewModels.SplitPayment;
using POSApp.DialogWindows.Members;
using System.Windows.Documents;
using System.Reflection;
using RestSharp;
using System.Windows;
using System.Windows;
using POSApp.Data.DataModels.Member;
using System.Xaml;
using System.Media;
using POSApp.Data;


using Rh.DateRange.Picker;
using POSApp.Printing;
using PaymentMethod = POSApp.Common.CommonConstants.PaymentMethod;


namespace POSApp.ViewModels
{
    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification
	{
        #region Split Pay method 
        /// <summary>
        /// Reset to an empty list at the start of SplitPay. The add handler does not use it and
        /// builds its own PaymentMethods2 list on each order request instead.
        /// </summary>
        public List<PaymentMethods2> PaymentMethods2 { get; set; }
        /// <summary>
        /// Holds the card entries, Basys or Authorize.Net, taken from the card tab. The add handler
        /// rebuilds it from the card list before each order request and assigns it to the request's
        /// PaymentMethods.
        /// </summary>
        public List<PaymentMethods> PaymentMethods { get; set; }

        /// <summary>
        /// Opens the split payment dialog modally and returns only after it closes. source decides
        /// whether event tracking is asked for; the three receipt overrides, membershipPaymentCount
        /// and isCashChargeNowPayment are only passed on to the window. All order placement happens
        /// inside the button handlers wired below, not in the method body.
        /// </summary>
        public void SplitPay(string source, bool? overrideReceiptSettings = null, bool? overrideMerchantReceiptSetting = null, bool? overrideCustomerReceiptSetting = null, int membershipPaymentCount = 0, bool isCashChargeNowPayment = false)
        {
            ApplicationLogger.Info("Split pay Payment process has been initiated!");

            ApplicationData appinstance = ApplicationData.Instance;

            // Falls back to 0 when no terminal is configured; this value is stamped as TerminalID
            // on every PaymentMethods2 entry the add handler builds.
            long? terminalid = 0;
            if (appinstance.TerminalId.HasValue)
            {
                terminalid = appinstance.TerminalId.Value;
            }
            PaymentMethods2 = new List<PaymentMethods2>();

            // Loads the order at the selected index when none is set, since the code below reads
            // POSOrder members without null checks.
            if (POSOrder == null)
            {
                POSOrder = ApplicationData.Instance.GetPosOrderFromIndex();
            }
            // Adds one to the selected order index before handing it to the view model, so index 2
            // becomes 3.
            int paymentIndex =
             ApplicationData.Instance.SelectedPOSOrderIndex + 1;

            // Only a call from the register button clears and re-asks for the event the order is
            // tracked with; other sources keep any TrackWithEventId already set.
            if (source== "RegisterButton")
            {
                POSOrder.TrackWithEventId = null;
                var locationStatus = ApplicationData.Instance.CurrentTerminal.TerminalLocation;

                if (ApplicationData.Instance.AreEventsAvailableForEventTrackingWithOrders)
                {
                    // The event search dialog is modal; closing it without a selection leaves
                    // TrackWithEventId null because it was cleared just above.
                    SearchEventForTrackingWindow searchEventForTrackingWindow = new SearchEventForTrackingWindow();
                    searchEventForTrackingWindow.ShowDialog();
                    if (searchEventForTrackingWindow.SelectedEvent!=null)
                    {
                        POSOrder.TrackWithEventId = searchEventForTrackingWindow.SelectedEvent.ID;
                    }
                }
               



                
            }


            // A new window is built on each call, so the handlers attached below belong to this
            // dialog only and do not pile up across calls. Setting Owner keeps it tied to the main
            // window.
            splitPaymentModeWindow = new SplitPaymentModeWindow(overrideReceiptSettings, overrideMerchantReceiptSetting, overrideCustomerReceiptSetting, membershipPaymentCount,isCashChargeNowPayment);
            splitPaymentModeWindow.Owner = Application.Current.MainWindow;

            // The whole net total is pending while the order has no PaymentMethods2 yet.
            decimal pendingSplitPaymentAmount = TotalNetAmount;

            // Cashback entries are left out of the paid sum. Example: net total 100 with
            // PaymentMethods2 of 30 cash and 10 cashback gives 100 - 30 = 70 pending; a prepaid
            // deposit of 20 then lowers it to 50.
            if (POSOrder.PaymentMethods2 != null)
            {
                var alreadyPaidSplitPayment = POSOrder.PaymentMethods2.Where(s => s.Type != PaymentMethod.cashback_payment).Sum(s => s.Amount) ?? 0;
                pendingSplitPaymentAmount = (TotalNetAmount - Convert.ToDecimal(alreadyPaidSplitPayment));
            }
            // Prepaid deposits are subtracted whether or not PaymentMethods2 exists.
            if (POSOrder.PrepaidDeposits!=null)
            {
                var alreadyPaidPrepaidDeposit = POSOrder.PrepaidDeposits.Sum(s => s.Amount);
                pendingSplitPaymentAmount -= Convert.ToDecimal(alreadyPaidPrepaidDeposit);
            }
            

            // The view model gets both the full net total and the pending part; the card view
            // model and the view model itself are given the same POSOrder instance.
            SplitPaymentModeWindowViewModel = new SplitPaymentModeWindowViewModel(TotalNetAmount, pendingSplitPaymentAmount, paymentIndex, POSOrder,EventAggregator);
            SplitPaymentModeWindowViewModel.CardViewModel.POSOrder = POSOrder;
            SplitPaymentModeWindowViewModel.POSOrder = POSOrder;
            splitPaymentModeWindow.DataContext = SplitPaymentModeWindowViewModel;

            // Quick pay from the tee sheet and orders that trigger a follow-up check-in must be
            // paid in full, so the partial flag is turned off and the partial button hidden.
            if (POSOrder?.ISQuickPayFromTeeSheet == true ||
                POSOrder?.TriggersFollowupCheckinOrder == true)
            {
                splitPaymentModeWindow.AllowsPartialPayment = false;
                splitPaymentModeWindow.AddPaymentMethodButtonPartial.Visibility = Visibility.Collapsed;
            }


            // Auto conversion opens on tab index 6 with the voucher number, remaining balance and
            // order set on the voucher view model before the voucher payment starts. The flag is
            // cleared so the next SplitPay call opens normally.
            if (IsAutoConversion)
            {
                SplitPaymentModeWindowViewModel.PaymentTabsControlIndex = 6;
                SplitPaymentModeWindowViewModel.VoucherViewModel.VoucherNo = VoucherNumber;
                SplitPaymentModeWindowViewModel.VoucherViewModel.Amt = RemainingVoucherBalance;
                SplitPaymentModeWindowViewModel.VoucherViewModel.POSOrder = POSOrder;
                SplitPaymentModeWindowViewModel.VoucherViewModel.InitiatePaymentWithPreSelectedVoucher(VoucherSelectedByUser);
                IsAutoConversion = false;
            }

            // PaymentMethods is rebuilt on each SplitPay call and again on every click of the add
            // button, so repeated clicks in the same dialog do not add the cards twice.
            PaymentMethods = new List<PaymentMethods>();
            // Runs on each click of the add button, and also when the partial button raises it.
            // Each click starts a fresh request from CreateOrder and a fresh PaymentMethods2 list,
            // then fills them from the amounts held on every tab, so the request reflects all tabs
            // at that moment.
            splitPaymentModeWindow.AddPaymentMethodButton.Click += (AddPaymentModeButton, e1) =>
            {
                CreateOrderRequestBody orderRequestBody = CreateOrder();
                bool? isIntendedAsAPartialPayment = splitPaymentModeWindow?.IsIntendedAsAPartialPayment;
                ApplicationLogger.Info("Is Partial Payment - "+ splitPaymentModeWindow?.IsIntendedAsAPartialPayment);
                orderRequestBody.PaymentMethods2 = new List<PaymentMethods2>();
                // Cash charge now orders with an invoice carry the invoice ID, the membership
                // amount as invoice amount and the account type converted to an int.
                if (POSOrder.ISCashChargeNowPayment)
                {
                    if (InvoiceId != null)
                    {
                        orderRequestBody.InvoiceId = InvoiceId;
                        orderRequestBody.InvoiceAmount = Convert.ToDecimal(MemberShipAmount);

                        orderRequestBody.AccountType = Convert.ToInt32(AccountType);
                    }
                }
                #region CashViewModel
                // Each cash amount becomes its own entry; the Payment object repeats the amount,
                // with Id 0 and LinePosition 0.
                if (SplitPaymentModeWindowViewModel.CashViewModel.Amounts.Any())
                {
                    foreach (var item in SplitPaymentModeWindowViewModel.CashViewModel.Amounts)
                    {
                        orderRequestBody.PaymentMethods2.Add(new PaymentMethods2
                        {
                            OrderId = POSOrder.ID,
                            Type = "cash",
                            CreatedDate = DateTime.UtcNow,
                            ModifyDate = DateTime.UtcNow,
                            Amount = Convert.ToDecimal(item.Amount),
                            TerminalID = terminalid,
                            CreatedBy = ApplicationData.Instance.CurrentUser.Id,
                            ModifyBy = ApplicationData.Instance.CurrentUser.Id,
                            Payment = new
                            {
                                Id = 0,
                                Amount = Convert.ToDecimal(item.Amount),
                                LinePosition = 0
                            }
                        });
                    }
                }
                #endregion
                #region CheckViewModel
                // Checks carry only the check number in Payment; the amount sits on the entry
                // itself.
                if (SplitPaymentModeWindowViewModel.CheckViewModel.Amounts.Any())
                {
                    foreach (var item in SplitPaymentModeWindowViewModel.CheckViewModel.Amounts)
                    {
                        orderRequestBody.PaymentMethods2.Add(new PaymentMethods2
                        {
                            OrderId = POSOrder.ID,
                            Type = "check",
                            CreatedDate = DateTime.UtcNow,
                            ModifyDate = DateTime.UtcNow,
                            Amount = Convert.ToDecimal(item.Amount),
                            TerminalID = terminalid,
                            CreatedBy = ApplicationData.Instance.CurrentUser.Id,
                            ModifyBy = ApplicationData.Instance.CurrentUser.Id,
                            Payment = new
                            {
                                Id = 0,
                                CheckNumber = item.CheckNumber
                            }
                        });
                    }
                }
                #endregion

                #region Membership ViewModal ID

                // One entry per membership amount, so the same membership ID can appear several
                // times here; the ID list for the flag check below drops duplicates.
                if (SplitPaymentModeWindowViewModel.MembershipIdViewModel.Amounts.Any())
                {
                    foreach (var item in SplitPaymentModeWindowViewModel.MembershipIdViewModel.Amounts)
                    {
                        orderRequestBody.PaymentMethods2.Add(new PaymentMethods2
                        {
                            OrderId = POSOrder.ID,
                            Type = "membership_id",
                            CreatedDate = DateTime.UtcNow,
                            ModifyDate = DateTime.UtcNow,
                            Amount = Convert.ToDecimal(item.Amount),
                            TerminalID = terminalid,
                            CreatedBy = ApplicationData.Instance.CurrentUser.Id,
                            ModifyBy = ApplicationData.Instance.CurrentUser.Id,
                            Payment = new
                            {
                                Id = 0,
                                MembershipId = item.MembershipId
                            }
                        });
                    }
                }
                #endregion 

                #region  Custom Payment View Modal 
                // Custom payments send the custom payment type ID and the entered identifier, the
                // latter under the name IdentifierV2.
                if (SplitPaymentModeWindowViewModel.CustomPaymentViewModel.Amounts.Any())
                {
                    foreach (var item in SplitPaymentModeWindowViewModel.CustomPaymentViewModel.Amounts)
                    {
                        orderRequestBody.PaymentMethods2.Add(new PaymentMethods2
                        {
                            OrderId = POSOrder.ID,
                            Type = "custom",
                            CreatedDate = DateTime.UtcNow,
                            ModifyDate = DateTime.UtcNow,
                            Amount = Convert.ToDecimal(item.Amount),
                            TerminalID = terminalid,
                            CreatedBy = ApplicationData.Instance.CurrentUser.Id,
                            ModifyBy = ApplicationData.Instance.CurrentUser.Id,
                            Payment = new
                            {
                                Id = 0,
                                CustomPaymentMethodId = item.CustomPaymentTypeId,
                                IdentifierV2 = item.PaymentIdentifier,
                            }
                        });
                    }
                }
                #endregion

                #region EventChargeViewModel

                // Event charges use type event_deposit and send the event ID as EventOrganizerId.
                if (SplitPaymentModeWindowViewModel.EventChargeViewModel.Amounts.Any())
                {
                    foreach (var item in SplitPaymentModeWindowViewModel.EventChargeViewModel.Amounts)
                    {
                        orderRequestBody.PaymentMethods2.Add(new PaymentMethods2
                        {
                            OrderId = POSOrder.ID,
                            Type = "event_deposit",
                            CreatedDate = DateTime.UtcNow,
                            ModifyDate = DateTime.UtcNow,
                            Amount = Convert.ToDecimal(item.Amount),
                            TerminalID = terminalid,
                            CreatedBy = ApplicationData.Instance.CurrentUser.Id,
                            ModifyBy = ApplicationData.Instance.CurrentUser.Id,
                            Payment = new
                            {
                                Id = 0,
                                EventOrganizerId = item.EventId
                            }
                        });
                    }
                }
                #endregion

                

                PaymentMethods = new List<PaymentMethods>();
                // Cards go to PaymentMethods, not to PaymentMethods2. The card view model's single
                // PaymentType decides the type for every card in the list, and a type other than
                // Basys or Authorize.Net adds nothing.
                foreach (var item in SplitPaymentModeWindowViewModel.CardViewModel.Cards)
                {
                    // Basys cards keep their transaction ID as PNRef.
                    if (SplitPaymentModeWindowViewModel.CardViewModel.PaymentType == PaymentMethod.BasysPaymentMethod)
                    {
                        BasysPaymentMethod basysPaymentMethod = new BasysPaymentMethod();
                        basysPaymentMethod.PaymentType = PaymentMethod.BasysPaymentMethod;
                        basysPaymentMethod.Amount = item.Amount;
                        basysPaymentMethod.PNRef = item.TransactionId;
                        PaymentMethods.Add(basysPaymentMethod);
                    }
                    else if (SplitPaymentModeWindowViewModel.CardViewModel.PaymentType == PaymentMethod.AuthorizeNetPayment)
                    {
                        // Authorize.Net cards keep their transaction ID as
                        // AuthorizeNetTransactionId.
                        AuthorizeNetPaymentMethod authorizeNetPaymentMethod = new AuthorizeNetPaymentMethod();
                        authorizeNetPaymentMethod.PaymentType = PaymentMethod.AuthorizeNetPayment;
                        authorizeNetPaymentMethod.Amount = item.Amount;
                        authorizeNetPaymentMethod.AuthorizeNetTransactionId = item.TransactionId;
                        PaymentMethods.Add(authorizeNetPaymentMethod);
                    }
                }
                #region First Pay

                // When First Pay responses exist, the request takes the order ID from the first
                // one; this is overwritten later by POSOrder.ID whenever that is greater than
                // zero.
                if (SplitPaymentModeWindowViewModel.FirstPayViewModel.FirstPayResponseCollection != null &&
                    SplitPaymentModeWindowViewModel.FirstPayViewModel.FirstPayResponseCollection.Count > 0)
                {
                    orderRequestBody.ID = SplitPaymentModeWindowViewModel.FirstPayViewModel.FirstPayResponseCollection.FirstOrDefault().OrderId;
                }
                #endregion
                
                ApplicationLogger.Info("Pending Amount - " + SplitPaymentModeWindowViewModel?.PendingAmount);
                // finalizeOrder and IsCompleted are true only when nothing is pending and the
                // payment is explicitly not partial. A null partial flag matches neither this test
                // nor the one below, so it ends at the full-balance message.
                bool finalizeOrder = false;
                orderRequestBody.IsCompleted = false;
                if (SplitPaymentModeWindowViewModel.PendingAmount == 0M && isIntendedAsAPartialPayment == false)
                {
                    finalizeOrder = true;
                    orderRequestBody.IsCompleted = true;
                }

                // The order is sent in two cases: a full payment with zero pending, or any partial
                // payment whatever the pending amount. Example: pending 25 with partial false
                // falls through to the message; pending 25 with partial true is sent with
                // IsCompleted false.
                if ((SplitPaymentModeWindowViewModel.PendingAmount == 0M && isIntendedAsAPartialPayment == false) || isIntendedAsAPartialPayment == true)
                {
                    // Disables the dialog so a second click cannot place the order twice while the
                    // request is running. Only a cancelled membership flag popup enables it again.
                    splitPaymentModeWindow.IsEnabled = false;
                    // With membership payments the order is placed only from the flag-check
                    // callback, and the handler returns right after starting the request.
                    if (SplitPaymentModeWindowViewModel.MembershipIdViewModel.Amounts.Count > 0)
                    {
                        // Collects each distinct membership ID in entry order; the list is stored
                        // on a class member and passed to the flag popup.
                        MembershipsIds = new List<string>();
                        foreach (var item in SplitPaymentModeWindowViewModel.MembershipIdViewModel.Amounts)
                        {
                            if (MembershipsIds == null)
                            {
                                MembershipsIds.Add(item.MembershipId);
                            }
                            else if (!MembershipsIds.Contains(item.MembershipId))
                            {
                                MembershipsIds.Add(item.MembershipId);
                            }
                        }
                        // The request sends the club ID, the order's grand total and the ID list.
                        // The callback runs when the response arrives; an OK status hands the work
                        // to the UI dispatcher, where the popup can be shown.
                        Data.Repository.POSDataAccess.GetActiveMembershipFlags(new
                        { clubID = ApplicationData.Instance.SelectedCourse.Club.ClubId, purchasedAmt = orderRequestBody.GrandTotal, membershipNos = MembershipsIds }, (x) =>
                        {
                            if (x.StatusCode == HttpStatusCode.OK)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // The response content is deserialized into
                                    // FlagMemberResponse, and its message is logged whatever the
                                    // status.
                                    FlagMemberResponse record = JsonConvert.DeserializeObject
                                   <FlagMemberResponse>(x.Content);
                                    ApplicationLogger.Error(record.Message);
                                    // Flags are checked only when Status is 1, the membership
                                    // is available and flags are returned. Any other result
                                    // places the order without a popup.
                                    if (record.Status == 1 && record.Record.Availabilty && record.Record.MembershipFlags != null)
                                    {
                                        if (record.Record.MembershipFlags != null)
                                        {
                                            if (record.Record.MembershipFlags.Count > 0)
                                            {
                                                // The popup gets the ID list, null and the grand
                                                // total. The deactivate-all button is hidden for
                                                // users whose CanDeleteFlags check fails, and both
                                                // that button and the view model's
                                                // AfterDeactivateFlag are hooked to handlers of this
                                                // class before the modal popup opens.
                                                objMembershipFlagAlertPopup = new MembershipFlagAlertPopup(MembershipsIds, null, orderRequestBody.GrandTotal);

                                                if (!ApplicationData.Instance.CanDeleteFlags())
                                                {
                                                    objMembershipFlagAlertPopup.DeactivateAllBtn.Visibility = Visibility.Collapsed;
                                                }

                                                objMembershipFlagAlertPopup.DeactivateAllBtn.Click += DeactivateAllBtn_Click1;
                                                objMembershipFlagAlertPopup.ObjMembershipFlagAlertPopupViewModel.AfterDeactivateFlag += ObjMembershipFlagAlertPopupViewModel_AfterDeactivateFlag;
                                                objMembershipFlagAlertPopup.ShowDialog();
                                                // Cancelling the popup, or a failed deactivation,
                                                // returns without placing the order and enables the
                                                // dialog again, so the operator can retry or pay
                                                // another way.
                                                if (!objMembershipFlagAlertPopup.ObjMembershipFlagAlertPopupViewModel.IsDeactivateSuccess)
                                                {
                                                    splitPaymentModeWindow.IsEnabled = true;
                                                    return;
                                                }
                                            }
                                            // Reached after a successful deactivation, or when
                                            // Status is 1 with an empty flag list, which skips the
                                            // popup.
                                            orderRequestBody.PaymentMethods = PaymentMethods;

                                            // Order ID, customer, terminal and the pin lock admin
                                            // user are copied only for an order already saved with
                                            // an ID above zero. The admin ID is null when there is
                                            // no pin lock user or its Id does not parse as a long,
                                            // so "42" gives 42 and "abc" gives null.
                                            if (POSOrder != null)
                                            {
                                                if (POSOrder.ID > 0)
                                                {
                                                    orderRequestBody.ID = POSOrder.ID;
                                                    orderRequestBody.Customer = POSOrder.Customer;
                                                    orderRequestBody.TerminalId = ApplicationData.Instance.TerminalId;
                                                    orderRequestBody.CurrentPinLockAdminUserId = ApplicationData.Instance.CurrentPinLockUser != null && long.TryParse(ApplicationData.Instance.CurrentPinLockUser.Id, out long currentPinLockAdminUserId) ? currentPinLockAdminUserId : null;
                                                }
                                            }
                                            ApplicationLogger.Info("Split pay reset payment sequence count.");
                                            // The sequence count is reset before PlaceSplitOrder2
                                            // on every placement path; the window's three receipt
                                            // flags, finalizeOrder and the partial flag go along
                                            // with the request.
                                            ResetPaymentSequenceCount();
                                            PlaceSplitOrder2(orderRequestBody, splitPaymentModeWindow.ShouldPrintReciept, splitPaymentModeWindow.ShouldPrintMerchantReceipt, splitPaymentModeWindow.ShouldPrintCustomerReceipt, finalizeOrder, isIntendedAsAPartialPayment);
                                            // PaymentComplete tells the closing handler not to
                                            // publish the events for an unpaid close.
                                            SplitPaymentModeWindowViewModel.PaymentComplete = true;
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        orderRequestBody.PaymentMethods = PaymentMethods;
                                        if (POSOrder != null)
                                        {
                                            if (POSOrder.ID > 0)
                                            {
                                                orderRequestBody.ID = POSOrder.ID;
                                                orderRequestBody.Customer = POSOrder.Customer;
                                                orderRequestBody.TerminalId = ApplicationData.Instance.TerminalId;
                                                orderRequestBody.CurrentPinLockAdminUserId = ApplicationData.Instance.CurrentPinLockUser != null && long.TryParse(ApplicationData.Instance.CurrentPinLockUser.Id, out long currentPinLockAdminUserId) ? currentPinLockAdminUserId : null;
                                            }
                                        }
                                        ApplicationLogger.Info("Split pay reset payment sequence count.");
                                        ResetPaymentSequenceCount();
                                        PlaceSplitOrder2(orderRequestBody, splitPaymentModeWindow.ShouldPrintReciept, splitPaymentModeWindow.ShouldPrintMerchantReceipt, splitPaymentModeWindow.ShouldPrintCustomerReceipt, finalizeOrder, isIntendedAsAPartialPayment);
                                        SplitPaymentModeWindowViewModel.PaymentComplete = true;
                                    }
                                }));
                                // Returns from the callback so the steps below, which handle
                                // non-OK responses, do not run a second time after the dispatched
                                // work.
                                return;
                            }
                            // A failed flag request does not stop the sale: the order is placed
                            // from the callback as if no flags were found.
                            orderRequestBody.PaymentMethods = PaymentMethods;
                            if (POSOrder != null)
                            {
                                if (POSOrder.ID > 0)
                                {
                                    orderRequestBody.ID = POSOrder.ID;
                                    orderRequestBody.Customer = POSOrder.Customer;
                                    orderRequestBody.TerminalId = ApplicationData.Instance.TerminalId;
                                    orderRequestBody.CurrentPinLockAdminUserId = ApplicationData.Instance.CurrentPinLockUser != null && long.TryParse(ApplicationData.Instance.CurrentPinLockUser.Id, out long currentPinLockAdminUserId) ? currentPinLockAdminUserId : null;
                                }
                            }
                            ApplicationLogger.Info("Split pay reset payment sequence count.");
                            ResetPaymentSequenceCount();
                            PlaceSplitOrder2(orderRequestBody, splitPaymentModeWindow.ShouldPrintReciept, splitPaymentModeWindow.ShouldPrintMerchantReceipt, splitPaymentModeWindow.ShouldPrintCustomerReceipt, finalizeOrder, isIntendedAsAPartialPayment);
                            SplitPaymentModeWindowViewModel.PaymentComplete = true;
                        });
                        // Ends the click handler while the flag request is pending; the dialog
                        // stays disabled until the callback places the order or enables it again.
                        return;
                    }
                    // Path with no membership payments: the request is completed and sent right
                    // away, without a flag request.
                    orderRequestBody.PaymentMethods = PaymentMethods;
                    if (POSOrder != null)
                    {
                        if (POSOrder.ID > 0)
                        {
                            orderRequestBody.ID = POSOrder.ID;
                            orderRequestBody.Customer = POSOrder.Customer;
                            orderRequestBody.TerminalId = ApplicationData.Instance.TerminalId;
                            orderRequestBody.CurrentPinLockAdminUserId = ApplicationData.Instance.CurrentPinLockUser != null && long.TryParse(ApplicationData.Instance.CurrentPinLockUser.Id, out long currentPinLockAdminUserId) ? currentPinLockAdminUserId : null;
                        }
                    }
                    ApplicationLogger.Info("Split pay reset payment sequence count.");
                    ResetPaymentSequenceCount();
                    PlaceSplitOrder2(orderRequestBody, splitPaymentModeWindow.ShouldPrintReciept, splitPaymentModeWindow.ShouldPrintMerchantReceipt, splitPaymentModeWindow.ShouldPrintCustomerReceipt, finalizeOrder, isIntendedAsAPartialPayment);
                    SplitPaymentModeWindowViewModel.PaymentComplete = true;
                    return;
                }
                // Reached when money is still pending and the payment is not marked partial; the
                // dialog stays open and enabled so more payments can be added.
                MessageBox.Show("The balance must be paid in full to process this transaction.", ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Hand);
                    ApplicationLogger.Info("The balance must be paid in full to process this transaction.");
            };
            // Runs whenever the dialog closes, whether after a payment or on cancel. The handler
            // is async, so closing is not held up while the order saves.
            splitPaymentModeWindow.Closing += async (splitPay, e) =>
            {

                // A dialog closed with no order placed publishes a null order-placed event and a
                // false transaction-process event for quick pay and cash charge now orders, if an
                // event aggregator is set.
                if (!SplitPaymentModeWindowViewModel.PaymentComplete)
                {
                    if ((POSOrder.ISQuickPayFromTeeSheet || POSOrder.ISCashChargeNowPayment) && EventAggregator != null)
                    {
                        EventAggregator.GetEvent<POSOrderPlacedSuccessfullyEvent>().Publish(null);
                        EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
                    }
                }
                // When partial payments are allowed, the order is saved and refreshed for the
                // selected course, with the KDS setting converted to a bool, and the selected
                // order is refreshed afterwards.
                if (SplitPaymentModeWindowViewModel.AllowsPartialPayment)
                {
                    var course = ApplicationData.Instance.SelectedCourse;
                    bool enableKDS = Convert.ToBoolean(ApplicationData.Instance.Settings.EnableKDS);
                    await POSOrder.SaveAndRefreshNG2Async(course, enableKDS);


                    RefreshSelectedOrder();
                }
            };

            // Marks the dialog as a partial payment and fires the main add button's Click, so the
            // same handler builds and sends the request with the partial flag set.
            splitPaymentModeWindow.AddPaymentMethodButtonPartial.Click += (AddPaymentModeButton, e1) =>
            {
                ApplicationLogger.Info("Partial Payment - Split pay Clikced on button.");

                splitPaymentModeWindow.IsIntendedAsAPartialPayment = true;
                splitPaymentModeWindow.AddPaymentMethodButton.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                
            };

            // Blocks until the window closes; all placing and saving happens in the handlers wired
            // above.
            splitPaymentModeWindow.ShowDialog();
        } 
        #endregion
    }
}
