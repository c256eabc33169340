/*
 * Turns a tee-sheet booking into a payable order, re-prices orders that already hold a booking,
 * and adds menu items to the register. QuickPayFromTeeSheet prices each group member with
 * GetCustomerPrice and picks a pricing plan and tee-time inventory line for each. It then creates
 * an order through CreateNewOrderWithoutAdding2, registers it with ApplicationData and opens the
 * payment window. UpdateTeeSheetWithQuickPayPricing finds open orders holding the same booking Id,
 * re-prices the members and swaps in the updated booking. OpenRegisterAction can prompt for a
 * price override, then either starts a new order or adds the item to the current POSOrder.
 */
using MahApps.Metro.Controls;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Controls;
using POSApp.Data.DataModels;
using POSApp.DialogWindows;
using POSApp.Models;
using POSApp.Notations;
using POSApp.ViewModels.Payment;
using POSApp.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Windows;
using POSApp.Helpers;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Builds a new order from a tee-sheet booking and goes straight to payment. With no
        /// customer, a blank walk-in customer with Id 0 is used. GolferId is always 0 here. Any
        /// exception is caught and shown to the cashier as an alert.
        /// </summary>
        public async void QuickPayFromTeeSheet(ReserveTeeViewModel reserveTeeViewModel, IEventAggregator eventAggregator, POSApp.Data.DataModels.Customer customer, TeeBooking teeBooking)
        {
            try
            {
                // Both fields are set first, before any await, so the shared instance state holds
                // this call's values while the pricing calls below run.
                this.reserveTeeViewModel = reserveTeeViewModel;
                EventAggregator = eventAggregator;

                // A separate Customer is built rather than reusing the argument, so forcing
                // GolferId to 0 never changes the caller's object.
                POSApp.Data.DataModels.Customer cust = new POSApp.Data.DataModels.Customer();
                if (customer == null)
                {
                    cust.CustomerId = 0;
                    cust.Email = "";
                    cust.FirstName = "";
                    cust.LastName = "";
                    cust.MobileNo = "";
                    cust.GolferId = 0;
                    cust.Gender = "M";
                }
                else
                {
                    cust.CustomerId = customer.CustomerId;
                    cust.Email = customer.Email;
                    cust.FirstName = customer.FirstName;
                    cust.LastName = customer.LastName;
                    cust.MobileNo = customer.MobileNo;
                    cust.GolferId = 0;
                    cust.Gender = customer.Gender;
                }

                if (teeBooking != null)
                {
                    foreach (var item in teeBooking.TeeBookingGroupMember)
                    {
                        // Only the first slot's start time is used to price every member.
                        // FirstOrDefault returns null on an empty slot list, and reading StartTime
                        // then throws; the catch below reports that as an alert.
                        string teeStartTime = teeBooking.TeeBookingSlots.FirstOrDefault().StartTime;

                        // Awaited so the member's CustomerPricingPlans, read two lines down, are
                        // in place before a plan is chosen; the course Id is converted to long for
                        // the call.
                        await GetCustomerPrice(item.CustomerId, teeBooking.TeeDate, teeBooking.Holes, item, teeStartTime, Convert.ToInt64(teeBooking.CourseId));
                        // The RACK rate Id wins whenever it is set; the class rule Id is used only
                        // when it is null. For example, RACKRateId null and ClassRuleId 5 selects
                        // the plan whose RuleId is 5.
                        var id = item.RACKRateId == null ? item.ClassRuleId : item.RACKRateId;
                        item.SelectedCustomerPricingPlans = item.CustomerPricingPlans.Where(x => x.RuleId == id).FirstOrDefault();
                        // An inventory line is built only for a plan with a positive
                        // CourseFoodItemId; a missing plan, or an Id that is null or 0, leaves
                        // TeeTimeInventory null.
                        if (item.SelectedCustomerPricingPlans != null && item.SelectedCustomerPricingPlans.CourseFoodItemId != null && item.SelectedCustomerPricingPlans.CourseFoodItemId > 0)
                        {
                            // The last argument is true when BookingSource equals "web" in any
                            // letter case, since it is lower-cased before comparing.
                            item.TeeTimeInventory = AddTeeTimeInventory2(Convert.ToInt64(item.SelectedCustomerPricingPlans.CourseFoodItemId), 1, item.SelectedCustomerPricingPlans, item.Price, teeBooking.BookingSource.ToLower().Equals("web"));
                        }
                        else
                        {
                            item.TeeTimeInventory = null;
                        }


                        // Unset discounts get defaults: "0" to apply, and the first entry of
                        // ItemDiscountPercentList to show. Values already present are kept.
                        item.SelectedDiscoutToBeApplied = item.SelectedDiscoutToBeApplied == null ? "0" : item.SelectedDiscoutToBeApplied;
                        item.SelectedDiscoutToBeShown = (item.SelectedDiscoutToBeShown == null) ? ItemDiscountPercentList.FirstOrDefault() : item.SelectedDiscoutToBeShown;
                    }
                }

                var groupLst = PrepareSelectedEmployeForOrder(ApplicationData.Instance.CurrentPinLockUser);
              
                
                POSOrder posOrder = new POSOrder();
                // On failure the method returns before anything is registered; the order is added
                // to ApplicationData only after the tee data is attached.
                var result = await CreateNewOrderWithoutAdding2(cust, groupLst, null, null, false);
                if (result.Status)
                {
                    posOrder = (POSOrder)result.ReturnObject;
                }
                else
                {
                    AlertManager.ShowAlert(result.ErrorMessage());
                    return;
                }

                // A FULLYPAID booking is not attached to the order, but its prepaid deposits are
                // still copied below.
                if (teeBooking.PaymentStatus != TeeBookingPaymentStatus.FULLYPAID)
                {
                    posOrder.TeeBookings.Add(teeBooking);
                }
                // Deposits go into a fresh list, so the order never shares the booking's list
                // object.
                posOrder.PrepaidDeposits = new List<PrepaidDeposit>();
                posOrder.PrepaidDeposits.AddRange(teeBooking.PrepaidDeposits);
                posOrder.ISQuickPayFromTeeSheet = true;
              

                // The order must be registered and selected before the payment options window
                // opens, because that window works on the selected order.
                ApplicationData.Instance.AddOrder(posOrder);
                RefreshSelectedOrder();
                LaunchPaymentMethodOptionsWindow(false);
   
            }
            catch (Exception e)
            {
                // Catches failures from the awaited pricing and order-creation calls as well, and
                // shows only the message text.
                AlertManager.ShowAlert(e.Message);
            }
        }

        /// <summary>
        /// Re-prices an already attached booking on every order in AllPOSOrders whose TeeBookings
        /// contain its Id, then replaces that booking on the order.
        /// </summary>
        public async void UpdateTeeSheetWithQuickPayPricing(IEventAggregator eventAggregator, POSApp.Data.DataModels.Customer customer, TeeBooking teeBooking)
        {
            EventAggregator = eventAggregator;

            // A null AllPOSOrders is treated as empty, so nothing is updated.
            foreach (var order in ApplicationData.Instance.AllPOSOrders ?? new ObservableCollection<POSOrder>())
            {
                if (order.TeeBookings.Count > 0 && order.TeeBookings.Where(x => x.Id == teeBooking.Id).ToList().Count > 0)
                {
                    #region [TEE-CUST]

                    // Only saved customers (Id above 0) are considered. Their discount rules are
                    // loaded through AssociateCustomerToOrderAndCheckAndDisplayCustomerFlags when
                    // none are present yet.
                    if (order.Customer.CustomerId > 0)
                    {
                        if (order.Customer.CustomerDiscountRule.Count == 0)
                        {
                            await AssociateCustomerToOrderAndCheckAndDisplayCustomerFlags(order, order.Customer, false);
                        }
                        else
                        {
                            order.Customer.CustomerDiscountRule = order.Customer.CustomerDiscountRule;
                        }
                    }

                    #endregion

                    foreach (var item in teeBooking.TeeBookingGroupMember)
                    {
                        string teeStartTime = teeBooking.TeeBookingSlots.FirstOrDefault().StartTime;
                        TimeSpan teeEndTime = TimeSpan.Parse(teeBooking.TeeBookingSlots.FirstOrDefault().EndTime);

                        await GetCustomerPrice(item.CustomerId, teeBooking.TeeDate, teeBooking.Holes, item, teeStartTime, Convert.ToInt64(teeBooking.CourseId));
                        // Unlike quick pay, a plan the member already has is kept; one is chosen
                        // by RACK or class rule Id only when none is set.
                        if (item.SelectedCustomerPricingPlans == null)
                        {
                            var id = item.RACKRateId == null ? item.ClassRuleId : item.RACKRateId;
                            item.SelectedCustomerPricingPlans = item.CustomerPricingPlans.Where(x => x.RuleId == id).FirstOrDefault();
                        }
                        if (item.SelectedCustomerPricingPlans != null && item.SelectedCustomerPricingPlans.CourseFoodItemId != null && item.SelectedCustomerPricingPlans.CourseFoodItemId > 0)
                        {
                            // The web flag is always false here. The price passed in is the one
                            // held before the updates a few lines below.
                            item.TeeTimeInventory = AddTeeTimeInventory2(Convert.ToInt64(item.SelectedCustomerPricingPlans?.CourseFoodItemId), 1, item.SelectedCustomerPricingPlans, item.Price, false);
                        }
                        else
                        {
                            item.TeeTimeInventory = null;
                        }

                        // Price, UnitPrice and UnitListPrice all take the plan price; without a
                        // plan, each keeps its old value.
                        item.Price = item.SelectedCustomerPricingPlans != null ? item.SelectedCustomerPricingPlans.Price : item.Price;
                        item.UnitPrice = item.SelectedCustomerPricingPlans != null ? item.SelectedCustomerPricingPlans.Price : item.UnitPrice;
                        item.UnitListPrice = item.SelectedCustomerPricingPlans != null ? item.SelectedCustomerPricingPlans.Price : item.UnitListPrice;
                    }


                    var teeBookingList = order.TeeBookings;
                    // The JSON round trip builds a separate list of copies, so the swap happens in
                    // the copy while the loop walks the original list untouched. For example, a
                    // match at index 2 removes the copy there and inserts teeBooking at 2.
                    var lstTeeBookings = JsonConvert.DeserializeObject<List<TeeBooking>>(JsonConvert.SerializeObject(teeBookingList));
                    foreach (var teeItem in teeBookingList)
                    {
                        if (teeItem.Id == teeBooking.Id)
                        {
                            var pos = teeBookingList.IndexOf(teeItem);
                            lstTeeBookings.RemoveAt(pos);
                            lstTeeBookings.Insert(pos, teeBooking);
                        }
                    }
                    // The order's TeeBookings is replaced by the new list rather than edited in
                    // place.
                    order.TeeBookings = lstTeeBookings;
                    RefreshSelectedOrder();
                }
            }
        }

        public async void OpenRegisterAction(object prm)
        {
            // The price override is written to the clone returned here. When prm is not a
            // MenuItem, menuItem is null and the prompt is skipped.
            MenuItem menuItem = (prm as MenuItem)?.Clone();
            if (menuItem != null)
            {
                if (menuItem.AllowPriceOverrideInRegister)
                {
                    // COMBO items are never prompted for a price.
                    if (menuItem.InventoryType != "COMBO")
                    {
                        decimal prevAmount = menuItem.Amount;

                        EnterMenuItemPriceView enterMenuItemPrice = new EnterMenuItemPriceView(prevAmount.ToString(), menuItem.Name);
                        enterMenuItemPrice.Owner = Application.Current.MainWindow;

                        // Submit closes the dialog only when the text converts to a decimal; blank
                        // or unparseable text leaves it open. For example, "12.50" sets Amount to
                        // 12.50.
                        enterMenuItemPrice.EditSubmit.Click += (object s, RoutedEventArgs e) =>
                        {
                            if (!string.IsNullOrWhiteSpace(enterMenuItemPrice.txtPrice.Text))
                            {
                                var convResult = enterMenuItemPrice.txtPrice.Text.ConvertToDecimal();

                                if (convResult.HasValue)
                                {
                                    menuItem.Amount = convResult.Value;
                                    enterMenuItemPrice.DialogResult = true;
                                }
                            }
                        };


                        var result = enterMenuItemPrice.ShowDialog();

                        // A null or false dialog result, as when the dialog is closed without a
                        // valid submit, aborts without adding the item.
                        if (!result.GetValueOrDefault())
                        {
                            return;
                        }
                    }
                }
            }



            #region [QUICK]

            // With no open orders, a new order is started; otherwise the item goes onto the
            // currently selected POSOrder.
            if (ApplicationData.Instance.POSOrders.ToList().Count == 0)
            {
                var QuickPayAcvtive = ApplicationData.Instance.CurrentTerminal.LockScreen;

                // The lock-screen path applies only when the terminal's LockScreen flag is true
                // and a lock-screen user is set; a null flag counts as false.
                if (QuickPayAcvtive.GetValueOrDefault() && ApplicationData.Instance.LockScreenUser != null)
                {
                    GenerateNewOrderForSelectedUser(menuItem, null, ApplicationData.Instance.LockScreenUser);
                }
                else if (ApplicationData.Instance.CurrentTerminal.RequiresPinOnQuickTab.GetValueOrDefault())
                {
                    EnterPinPopUp(menuItem, null);
                }
                else
                {
                    // A plain quick-tab order has no customer, employee group or extra data. The
                    // item is added only after the order is registered.
                    var result = await CreateNewOrderWithoutAdding2(null, null, null, null, true);
                    POSOrder posOrder;
                    if (result.Status)
                    {
                        posOrder = new POSOrder();
                        posOrder = (POSOrder)result.ReturnObject;

                        ApplicationData.Instance.AddOrder(posOrder);
                        AddItemsToNewOrder(menuItem, posOrder);
                        RefreshSelectedOrder();
                        OpenModifierPopup();
                    }
                    else
                    {
                        AlertManager.ShowAlert(result.ErrorMessage());
                        return;
                    }
                    RefreshSelectedOrder();
                }
            }
            else
            {
                // The count is taken before adding, so the modifier popup opens only when a new
                // line appears. For example, 3 items going to 4 opens it, and 3 staying at 3 does
                // not.
                int lastItemCount = POSOrder.Items.Count;
                AddItemsToNewOrder(menuItem, POSOrder);
                RefreshSelectedOrder();

                if (POSOrder.Items.Count > lastItemCount)
                {
                    OpenModifierPopup();
                }
            }

            #endregion
        }
    }
}
