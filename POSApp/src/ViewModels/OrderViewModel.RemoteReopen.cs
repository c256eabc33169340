/*
 * Reopens a remote order on this terminal and shows it in the POS view. The order's remote payment
 * state and, under PIN lock, its owning employee decide whether it may open. The primary order is
 * then loaded, given the remote employees, vouchers and lines, and merged into the shared order
 * list held by ApplicationData; the UI is refreshed and the seat orders are attached under it. The
 * nested helpers hold match predicates for rule ids and group-booking pricing options. A
 * calculator fills in list price, discount, service charge and tax for menu items and tee-booking
 * members, and returns the totals.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels;
using POSApp.Events;
using POSApp.Models;
using POSApp.ViewModels.Payment;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Read without a null check by ReOpenRemoteOrder, so it must be set before that method
        /// runs; its ID picks the order that is loaded and reopened.
        /// </summary>
        private POSApp.Data.DataModels.Sales.OrderDetail remoteReopenPrimaryOrder;
        /// <summary>
        /// Seat orders belonging to the primary order; they count toward the pending-payment check
        /// and are attached under the reopened order once it is in place.
        /// </summary>
        private List<POSApp.Data.DataModels.Sales.OrderDetail> remoteReopenSeatOrders = new List<POSApp.Data.DataModels.Sales.OrderDetail>();
        /// <summary>
        /// Local copy of the order, if one exists. When set, its employees are used for the
        /// PIN-lock ownership check instead of the remote order's.
        /// </summary>
        private POSOrder localPOSOrder;
        /// <summary>
        /// Passed to ReplacePOSOrderInAllOrders1 together with the reopened order; it stays -1
        /// unless set elsewhere before the call.
        /// </summary>
        private int existingIndex = -1;

        /// <summary>
        /// Being async void, callers cannot await this or catch its exceptions. Every early return
        /// re-enables the reopen popup so the user can try again.
        /// </summary>
        public async void ReOpenRemoteOrder()
        {
            // Becomes true if the primary order or any one seat order has PaymentStatus "Pending"
            // and Status "A"; reopening goes on only in that case.
            bool hasItemGotPyamentPendingStatus = false;
            if (remoteReopenPrimaryOrder.PaymentStatus == "Pending" && remoteReopenPrimaryOrder.Status == "A")
            {
                hasItemGotPyamentPendingStatus = true;
            }
            // Stops at the first matching seat, since one match is enough to set the flag.
            foreach (var remoteReopenSeatOrder in remoteReopenSeatOrders)
            {
                if (remoteReopenSeatOrder.PaymentStatus == "Pending" && remoteReopenSeatOrder.Status == "A")
                {
                    hasItemGotPyamentPendingStatus = true;
                    break;
                }
            }
            if (!hasItemGotPyamentPendingStatus)
            {
                // BeginInvoke queues the message on the UI thread and does not wait for it, so the
                // popup is reset and the method returns while the message is still open.
                System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    MessageBox.Show("There is seat within the order that has been paid for and reopening the Order/Seat will make a duplicate charge. Please remove seat that is paid and try again.");
                }));

                if (reopenOrdersPopupView2 != null)
                {
                    reopenOrdersPopupView2.viewModel.SpinnerVisibility = Visibility.Hidden;
                    reopenOrdersPopupView2.IsEnabled = true;
                }
                return;
            }
            else if (ApplicationData.Instance.CurrentTerminal.LockScreen == true)
            {
                // Converted to long so it can be compared with the AdminUserId of the order's
                // first employee.
                var lockScreenUserId = Convert.ToInt64(ApplicationData.Instance.LockScreenUser.Id);
                // Users with manager override, or with permission to open other employees' tabs,
                // skip the ownership check.
                if (!ApplicationData.Instance.LockScreenUserHasManagerOverridePermission() && !ApplicationData.Instance.LockScreenUserCanOpenOtherEmployeesTabs())
                {
                    if (localPOSOrder != null)
                    {
                        // Only the first employee on the order is compared. A null or empty
                        // employee list passes the check.
                        if (localPOSOrder.OrderCourseUsers != null && localPOSOrder.OrderCourseUsers.Count > 0 && localPOSOrder.OrderCourseUsers.FirstOrDefault().AdminUserId != lockScreenUserId)
                        {
                            // IsBusy is cleared before the blocking message box so the busy state
                            // does not stay up behind it.
                            this.IsBusy = false;
                            MessageBox.Show("Order cannot be Re-Opened as it does not belong to the current PIN LOCK employee.", System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            if (reopenOrdersPopupView2 != null)
                            {
                                reopenOrdersPopupView2.viewModel.SpinnerVisibility = Visibility.Hidden;
                                reopenOrdersPopupView2.IsEnabled = true;
                            }
                            return;
                        }
                    }
                    else if (remoteReopenPrimaryOrder.OrderCourseUsers != null && remoteReopenPrimaryOrder.OrderCourseUsers.Count > 0 && remoteReopenPrimaryOrder.OrderCourseUsers.FirstOrDefault().AdminUserId != lockScreenUserId)
                    {
                        this.IsBusy = false;
                        MessageBox.Show("Order cannot be Re-Opened as it does not belong to the current PIN LOCK employee.", System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        if (reopenOrdersPopupView2 != null)
                        {
                            reopenOrdersPopupView2.viewModel.SpinnerVisibility = Visibility.Hidden;
                            reopenOrdersPopupView2.IsEnabled = true;
                        }
                        return;
                    }
                }
            }
            // The load and parentUpdate run on the thread pool so the UI is not blocked; if this
            // method was started on the UI thread, the code after the await resumes there.
            var reOpenedPosOrder = await System.Threading.Tasks.Task.Run(() => parentUpdate(POSOrder.Get(remoteReopenPrimaryOrder.ID)));
            // The order keeps its employees, credit vouchers, voucher deposits and other lines.
            reOpenedPosOrder.OrderCourseUsers = remoteReopenPrimaryOrder.OrderCourseUsers ?? new List<OrderCourseUser>();
            // A null remote collection keeps the loaded value. Employees instead fall back to an
            // empty list, so OrderCourseUsers is never null here.
            reOpenedPosOrder.CreditVouchers = remoteReopenPrimaryOrder.CreditVouchers ?? reOpenedPosOrder.CreditVouchers;
            reOpenedPosOrder.VoucherDeposits = remoteReopenPrimaryOrder.VoucherDeposits ?? reOpenedPosOrder.VoucherDeposits;
            reOpenedPosOrder.OrderLineItems = remoteReopenPrimaryOrder.OrderLineItems ?? reOpenedPosOrder.OrderLineItems;
            // Takes a list copy of the orders on the thread pool, to pass to the replace call
            // below.
            var POSOrders = await System.Threading.Tasks.Task.Run(() => ApplicationData.Instance.POSOrders.ToList());
            ApplicationData.Instance.ReplacePOSOrderInAllOrders1(reOpenedPosOrder, existingIndex, POSOrders);
            // If the reopened order still cannot be found after the replacement, the order list is
            // rebuilt and its index set again.
            if (ApplicationData.Instance.FindIndexOfOrder(reOpenedPosOrder) == -1)
            {
                ApplicationData.Instance.GenratePOSOrderFromAllOrdersAndSetIndex();
            }
            ApplicationData.Instance.RestructureForOrder2(reOpenedPosOrder);
            // Publishing null clears the current selection before RefreshSelectedOrder selects
            // again.
            EventAggregator.GetEvent<SelectedOrderChanged>().Publish(null);

            // Awaiting the DispatcherOperation waits until RefreshSelectedOrder has actually run
            // on the UI thread before the POS tab is shown.
            await System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                RefreshSelectedOrder();
            }));
            EventAggregator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);

            if (reopenOrdersPopupView2 != null)
            {
                // The popup is closed and its reference cleared, so later error paths skip the
                // spinner reset.
                reopenOrdersPopupView2.IsEnabled = true;
                reopenOrdersPopupView2.CloseWindow();
                reopenOrdersPopupView2 = null;
            }

            // Seats are attached only after the primary order is in the list, so each one can take
            // the reopened order's ID as its PrimaryOrderId.
            await AddReopenedSeatOrders(reOpenedPosOrder);

            if (ApplicationData.Instance.CurrentTerminal.LockScreen == true && ApplicationData.Instance.LockScreenUser != null)
            {
                // Moves the order to the PIN-lock employee. If the course user list is null or has
                // no user with a matching ID, null is passed.
                POSViewModel.Instance.EditOrderEmployee(reOpenedPosOrder, ApplicationData.Instance.CourseUserList?.FirstOrDefault(u => u.ID.ToString() == ApplicationData.Instance.LockScreenUser.Id));
            }
        }

        /// <summary>
        /// The seat orders come back under the reopened table order.
        /// </summary>
        private async Task AddReopenedSeatOrders(POSOrder reOpenedPosOrder)
        {
            foreach (var seatOrder in await GetReopenSeatOrders(remoteReopenSeatOrders))
            {
                // Each seat is re-pointed at the reopened order's ID before it is stored.
                seatOrder.PrimaryOrderId = reOpenedPosOrder.ID;
                // A seat already open under the replaced tab is replaced too.
                if (ApplicationData.Instance.AllPOSOrders.Any(o => o.ID == seatOrder.ID))
                    ApplicationData.Instance.UpdatePOSOrder(seatOrder);
                else
                    ApplicationData.Instance.AddOrder(seatOrder);
            }
        }

        /// <summary>
        /// Holds a rule id to match price entries against.
        /// </summary>
        private sealed class RuleIdFilter
        {
            public int? id;

            public RuleIdFilter()
            {
            }

            internal bool MatchesRule(PriceInfo x)
            {
                int? relId = x.RuleId;
                int? id = this.id;
                // True when both ids are null, or when both have the same value. For example,
                // RuleId null with id 0 gives 0 == 0, but the null checks differ, so the result is
                // false.
                return relId.GetValueOrDefault() == id.GetValueOrDefault() && (relId != null) == (id != null);
            }
        }

        /// <summary>
        /// Holds a group-booking check-in, which must be set before either predicate runs. Both
        /// predicates apply the same test.
        /// </summary>
        private sealed class GroupBookingCheckinFilter
        {
            public Data.DataModels.TeeGroupBookingCheckin teeGroupBookingCheckin;

            public GroupBookingCheckinFilter()
            {
            }

            internal bool MatchesPricingOption(Data.DataModels.TeeGroupBookingPricingOption x)
            {
                long id = x.ID;
                long? teeGroupBookingPricingOptionId = this.teeGroupBookingCheckin.TeeGroupBookingPricingOptionId;
                // A null pricing option id never matches, even against an option whose ID is 0.
                return (id == teeGroupBookingPricingOptionId.GetValueOrDefault()) &&
                    (teeGroupBookingPricingOptionId != null);
            }

            internal bool MatchesCheckinPricingOption(Data.DataModels.TeeGroupBookingPricingOption x)
            {
                long id = x.ID;
                long? teeGroupBookingPricingOptionId = this.teeGroupBookingCheckin.TeeGroupBookingPricingOptionId;
                return (id == teeGroupBookingPricingOptionId.GetValueOrDefault()) &&
                    (teeGroupBookingPricingOptionId != null);
            }
        }

        private sealed partial class MenuItemAmountCalculation
        {
            /// <summary>
            /// Must be set before any calculation, since the calculations read discount,
            /// service-charge and tax data through it.
            /// </summary>
            public OrderViewModel viewModel;
            /// <summary>
            /// Set to true by every CalculateMenuItemAmount call, on both the combo and the plain
            /// path.
            /// </summary>
            public bool shouldRefreshItems;
            public long? _loyaltyTotal;
            public bool anyInvalidItemforLoyalty;
            public double defaultTeeBookingPrice;
            public decimal groupBookingCheckinsTotal;
            public decimal? defaultTeeGroupBookingPrice;

            public MenuItemAmountCalculation()
            {
            }

            /// <summary>
            /// Returns the selling price plus the totals of selected options; for a combo it adds
            /// up each component's selling price and options instead. It also sets list price and
            /// discount. When the selling price is above unit price times quantity, the list price
            /// becomes the selling price and the discount 0. Otherwise list price = unit × quantity
            /// and discount = list − selling. Example: unit 5, qty 2, selling 8 gives list 10 and
            /// discount 2; selling 12 gives list 12 and discount 0.
            /// </summary>
            internal decimal CalculateMenuItemAmount(Models.OrderDetails menuItem)
            {
                decimal num = 0m;
                if (menuItem.ComboOrderDetails != null && menuItem.ComboOrderDetails.Count > 0)
                {
                    // Cleared first because it is replaced below by the sum of the component
                    // discounts.
                    menuItem.DiscountAmount = 0.00m;
                    foreach (Models.ComboOrderDetail comboOrderDetail in menuItem.ComboOrderDetails)
                    {
                        if (comboOrderDetail.Quantity > 0 && comboOrderDetail.SellingPrice > comboOrderDetail.IndivisualUnitPrice * comboOrderDetail.Quantity)
                        {
                            comboOrderDetail.DiscountAmount = 0.00m;
                            comboOrderDetail.UnitListPrice = comboOrderDetail.SellingPrice;
                            viewModel.RaisePropertyChanged("UnitListPrice");
                        }
                        else
                        {
                            comboOrderDetail.UnitListPrice = comboOrderDetail.IndivisualUnitPrice * comboOrderDetail.Quantity;
                            comboOrderDetail.DiscountAmount = comboOrderDetail.UnitListPrice - comboOrderDetail.SellingPrice;
                        }
                        // On the combo path the parent's own SellingPrice and options are not
                        // added; only the components count.
                        num += comboOrderDetail.SellingPrice;
                        foreach (Data.DataModels.MenuOption menuItemOption in comboOrderDetail.SelectedOptions)
                        {
                            decimal? totalPrice = menuItemOption.TotalPrice;
                            if (totalPrice.HasValue)
                                num += menuItemOption.TotalPrice.GetValueOrDefault();
                        }
                    }
                    // The parent's list price and discount are the sums of the components' values,
                    // with nulls counted as 0.
                    menuItem.UnitListPrice = menuItem.ComboOrderDetails.Sum(s => s.UnitListPrice.GetValueOrDefault());
                    menuItem.DiscountAmount = menuItem.ComboOrderDetails.Sum(s => s.DiscountAmount.GetValueOrDefault());
                    // The same discount lookup runs twice; its first entry is the one applied and
                    // its last the one shown.
                    menuItem.SelectedDiscoutToBeApplied = viewModel.discountPercentageOrder.GetDiscountPercentage(menuItem.UnitListPrice.ToString(), null, menuItem.DiscountAmount.ToString()).FirstOrDefault();
                    menuItem.SelectedDiscoutToBeShown = viewModel.discountPercentageOrder.GetDiscountPercentage(menuItem.UnitListPrice.ToString(), null, menuItem.DiscountAmount.ToString()).LastOrDefault();
                    shouldRefreshItems = true;
                    return num;
                }
                if (menuItem.ItemQuantity > 0 && menuItem.SellingPrice > menuItem.IndivisualUnitPrice * menuItem.ItemQuantity)
                {
                    menuItem.DiscountAmount = 0.00m;
                    menuItem.UnitListPrice = menuItem.SellingPrice;
                    viewModel.RaisePropertyChanged("UnitListPrice");
                }
                else
                {
                    menuItem.UnitListPrice = menuItem.IndivisualUnitPrice * menuItem.ItemQuantity;
                    menuItem.DiscountAmount = menuItem.UnitListPrice - menuItem.SellingPrice;
                }
                // Assigned rather than added: on this path num is still 0 here.
                num = menuItem.SellingPrice;
                foreach (Data.DataModels.MenuOption menuItemOption in menuItem.SelectedOptions)
                {
                    decimal? totalPrice = menuItemOption.TotalPrice;
                    if (totalPrice.HasValue)
                        num += menuItemOption.TotalPrice.GetValueOrDefault();
                }
                menuItem.SelectedDiscoutToBeApplied = viewModel.discountPercentageOrder.GetDiscountPercentage(menuItem.UnitListPrice.ToString(), null, menuItem.DiscountAmount.ToString()).FirstOrDefault();
                menuItem.SelectedDiscoutToBeShown = viewModel.discountPercentageOrder.GetDiscountPercentage(menuItem.UnitListPrice.ToString(), null, menuItem.DiscountAmount.ToString()).LastOrDefault();
                shouldRefreshItems = true;
                return num;
            }

            /// <summary>
            /// For a combo, only components with a positive service percentage are recalculated;
            /// others add 0 and keep their stored ServiceCharge. A non-combo item without a
            /// positive percentage returns 0 and keeps its ServiceCharge. Sums are rounded to 2
            /// places with banker's rounding, so 1.005 becomes 1.00 and 1.015 becomes 1.02.
            /// </summary>
            internal decimal CalculateMenuItemServiceCharge(Models.OrderDetails menuItem)
            {
                decimal sum = menuItem.SellingPrice + menuItem.SelectedOptions.Sum(menuItemOption => menuItemOption.TotalPrice.GetValueOrDefault());
                decimal totalServiceCharge = 0.00m;
                if (menuItem.ComboOrderDetails != null && menuItem.ComboOrderDetails.Count > 0)
                {
                    foreach (Models.ComboOrderDetail comboOrderDetail in menuItem.ComboOrderDetails)
                    {
                        decimal serviceChargeAmount = 0.00m;
                        if (comboOrderDetail.ServiceChargePercentage != null && comboOrderDetail.ServiceChargePercentage > 0.00m)
                        {
                            comboOrderDetail.OrderLineItemServiceCharge = viewModel.LoadComboOrderLineItemServiceCharge(comboOrderDetail);
                            if (comboOrderDetail.OrderLineItemServiceCharge != null && comboOrderDetail.OrderLineItemServiceCharge.Count > 0)
                                serviceChargeAmount = Math.Round(comboOrderDetail.OrderLineItemServiceCharge.Sum(x => x.ServiceCharge).GetValueOrDefault(), 2, MidpointRounding.ToEven);
                            comboOrderDetail.ServiceCharge = serviceChargeAmount;
                        }
                        totalServiceCharge = totalServiceCharge + serviceChargeAmount;
                    }
                    // The parent's charge is the sum of the rounded component charges, not a
                    // rounded sum of the raw values.
                    menuItem.ServiceCharge = totalServiceCharge;
                }
                else if (menuItem.ServicePercentage != null && menuItem.ServicePercentage > 0.00m)
                {
                    menuItem.OrderLineItemServiceCharge = viewModel.LoadOrderLineItemServiceCharge(menuItem);
                    if (menuItem.OrderLineItemServiceCharge != null && menuItem.OrderLineItemServiceCharge.Count > 0)
                        totalServiceCharge = Math.Round(menuItem.OrderLineItemServiceCharge.Sum(x => x.ServiceCharge).GetValueOrDefault(), 2, MidpointRounding.ToEven);
                    menuItem.ServiceCharge = totalServiceCharge;
                }
                return totalServiceCharge;
            }

            /// <summary>
            /// Tax is loaded when the item or component has a tax group or a service-charge list.
            /// CalculateMenuItemServiceCharge fills in that list, so running it first can decide
            /// whether tax is loaded here. Tax-exempt items still get their tax lines loaded, but
            /// their TaxAmount is set to 0.
            /// </summary>
            internal decimal CalculateMenuItemTax(Models.OrderDetails menuItem)
            {
                decimal sum = menuItem.SellingPrice + menuItem.SelectedOptions.Sum(menuItemOption => menuItemOption.TotalPrice.GetValueOrDefault());
                decimal totalTaxAmount = 0.00m;
                if (menuItem.ComboOrderDetails != null && menuItem.ComboOrderDetails.Count > 0)
                {
                    foreach (Models.ComboOrderDetail comboOrderDetail in menuItem.ComboOrderDetails)
                    {
                        decimal taxAmount = 0.00m;
                        // Components are checked one by one, so a combo can mix taxed and untaxed
                        // parts; exemption is read from the parent item.
                        if (comboOrderDetail.TaxGroup != null || comboOrderDetail.OrderLineItemServiceCharge != null)
                        {
                            comboOrderDetail.OrderLineItemTax = viewModel.LoadComboOrderLineItemTax(comboOrderDetail, "menu");
                            if (comboOrderDetail.OrderLineItemTax != null && comboOrderDetail.OrderLineItemTax.Count > 0)
                                if (!menuItem.TaxExempt)
                                    taxAmount = Math.Round(comboOrderDetail.OrderLineItemTax.Sum(x => x.TaxAmount).GetValueOrDefault(), 2, MidpointRounding.ToEven);
                            comboOrderDetail.TaxAmount = taxAmount;
                        }
                        totalTaxAmount = totalTaxAmount + taxAmount;
                    }
                    // The parent's tax is the sum of the rounded component amounts.
                    menuItem.TaxAmount = totalTaxAmount;
                }
                else if (menuItem.TaxGroup != null || menuItem.OrderLineItemServiceCharge != null)
                {
                    menuItem.OrderLineItemTax = viewModel.LoadOrderLineItemTax(menuItem, "menu");
                    if (menuItem.OrderLineItemTax != null && menuItem.OrderLineItemTax.Count > 0)
                    {
                        if (!menuItem.TaxExempt)
                        {
                            totalTaxAmount = Math.Round(menuItem.OrderLineItemTax.Sum(x => x.TaxAmount).GetValueOrDefault(), 2, MidpointRounding.ToEven);
                        }
                    }
                    // Always written on this path, so it becomes 0 when no tax lines load or the
                    // item is exempt.
                    menuItem.TaxAmount = totalTaxAmount;
                }
                return totalTaxAmount;
            }

            /// <summary>
            /// Adds up the service charge of every group member on the booking.
            /// </summary>
            internal decimal CalculateTeeBookingServiceCharge(Data.DataModels.TeeBooking tee)
            {
                return tee.TeeBookingGroupMember.Sum(member => CalculateMemberServiceCharge(member));
            }

            /// <summary>
            /// Applies the menu-item service-charge rule to the member's TeeTimeInventory. A member
            /// without inventory returns 0.
            /// </summary>
            internal decimal CalculateMemberServiceCharge(Data.DataModels.TeeBookingGroupMember member)
            {
                Models.MenuItem menuItem = new Models.MenuItem();
                List<Data.DataModels.Menu> menus = ApplicationData.Instance.SelectedCourse.Menus;
                if (member?.SelectedCustomerPricingPlans?.CourseFoodItemId != null && menus?.Count > 0)
                {

                    var menuItemData = menus
                        .SelectMany(x => x.SubCategory)
                        .SelectMany(s => s.MenuItems)
                        .FirstOrDefault(m => m.CourseFoodItemDetailID == member.SelectedCustomerPricingPlans.CourseFoodItemId);
                }
                decimal servicingCharge = 0.00m;
                // The charge is written back onto the inventory as well as returned.
                if (member.TeeTimeInventory != null)
                {
                    if (member.TeeTimeInventory.ComboOrderDetails != null && member.TeeTimeInventory.ComboOrderDetails.Count > 0)
                    {
                        foreach (Models.ComboOrderDetail comboOrderDetail in member.TeeTimeInventory.ComboOrderDetails)
                        {
                            decimal comboServicingCharge = 0.00m;
                            if (comboOrderDetail.ServiceChargePercentage != null && comboOrderDetail.ServiceChargePercentage > 0.00m)
                            {
                                comboOrderDetail.OrderLineItemServiceCharge = viewModel.LoadComboOrderLineItemServiceCharge(comboOrderDetail);
                                if (comboOrderDetail.OrderLineItemServiceCharge != null && comboOrderDetail.OrderLineItemServiceCharge.Count > 0)
                                    comboServicingCharge = Math.Round(comboOrderDetail.OrderLineItemServiceCharge.Sum(x => x.ServiceCharge).GetValueOrDefault(), 2, MidpointRounding.ToEven);
                                comboOrderDetail.ServiceCharge = comboServicingCharge;
                            }
                            servicingCharge = servicingCharge + comboServicingCharge;
                        }
                        member.TeeTimeInventory.ServiceCharge = servicingCharge;
                    }
                    else if (member.TeeTimeInventory.ServicePercentage != null && member.TeeTimeInventory.ServicePercentage > 0.00m)
                    {
                        member.TeeTimeInventory.OrderLineItemServiceCharge = viewModel.LoadOrderLineItemServiceCharge(member.TeeTimeInventory);
                        if (member.TeeTimeInventory.OrderLineItemServiceCharge != null && member.TeeTimeInventory.OrderLineItemServiceCharge.Count > 0)
                            servicingCharge = Math.Round(member.TeeTimeInventory.OrderLineItemServiceCharge.Sum(x => x.ServiceCharge).GetValueOrDefault(), 2, MidpointRounding.ToEven);
                        member.TeeTimeInventory.ServiceCharge = servicingCharge;
                    }
                }
                return servicingCharge;
            }

            /// <summary>
            /// Totals the recalculated price of every group member. LINQ's nullable Sum skips null
            /// prices and returns 0 when there are no non-null values.
            /// </summary>
            internal double? CalculateTeeBookingPrice(Data.DataModels.TeeBooking tee)
            {
                return tee.TeeBookingGroupMember.Sum(member => viewModel.RecalculatePricesTeeBookingGroupMember(member));
            }
        }
    }
}
