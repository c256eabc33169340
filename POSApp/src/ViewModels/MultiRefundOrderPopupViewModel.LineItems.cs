/*
 * Turns the rows the user has checked in a multi-payment refund popup into refund request lines,
 * and keeps a running tally of quantities already refunded per line. LoadLineItems walks
 * MenuItemsCollection and keeps checked rows not marked "Returned" whose ItemId matches the menu
 * item. The first such row's type decides how those rows become MultiRefundRequestBody entries.
 * OnViewLoaded reads the print default and then LoadOrderDetails reads the loyalty and fee
 * settings, resets the tee-booking collections and hands off to GetRefundOrderDetails. The two
 * Loadrefunded methods merge earlier refunds into RefundedItems by id, adding quantities when an
 * id repeats.
 */
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.Repository;
using POSApp.Views;
using log4net;
using Microsoft.Practices.ServiceLocation;
using RestSharp;
using RestSharp.Authenticators;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using MahApps.Metro.Controls;
using Telerik.Windows.Controls;

namespace POSApp.ViewModels
{
    public partial class MultiRefundOrderPopupViewModel : ViewModelBase
    {
        #region Methods
        /// <summary>
        /// Marks the refund as a cash payment when the cash radio button is checked; this handler
        /// only ever sets the flag to true.
        /// </summary>
        private void RadioButtonCash_Checked(object sender, RoutedEventArgs e)
        {
            IsCashPayment = true;
        }
        /// <summary>
        /// Builds a fresh collection on every call, so it returns an empty collection when no row
        /// is checked or every checked row is already "Returned".
        /// </summary>
        public ObservableCollection<MultiRefundRequestBody> LoadLineItems()
        {
            var requestModel = new ObservableCollection<MultiRefundRequestBody>();
            List<MultiOrderedItemDetails> items = new List<MultiOrderedItemDetails>();
            foreach (var menuItem in MenuItemsCollection)
            {
                var checkedItems = menuItem.OrderItem.Where(x => x.IsChecked == true).ToList();
                if(checkedItems != null && checkedItems.Count > 0)
                {
                    // Reassigned for each menu item, so it only ever holds the current menu item's
                    // checked, not-yet-returned rows.
                    items = checkedItems.Where(x => x.ItemStatus != "Returned").ToList<MultiOrderedItemDetails>();
                    if (items != null && items.Count > 0)
                    {
                        // Checked rows whose ItemId differs from this menu item's MenuItemId are
                        // ignored here, so a row only counts under its own menu item.
                        var menuSelectedItems = items.Where(x => x.ItemId == menuItem.MenuItemId).ToList();
                        if (menuSelectedItems != null && menuSelectedItems.Count > 0)
                        {
                            // Only this first row is tested for type, and its Tax, ServiceCharge,
                            // options and title are used for every selected row of the menu item.
                            var item = menuSelectedItems.FirstOrDefault();
                            // Member tee bookings send one line per option per selected row, each
                            // with quantity 1 and the row's tax and service charge split evenly
                            // over its options. For example, Tax 9 with 3 options gives 3 per
                            // line, and 2 selected rows give 6 lines. With no options the loop
                            // never runs, so the division is never reached.
                            if (item.ItemType == "GF_TeeBookingMemberOrderLine")
                            {
                                foreach (var option in item.OrderMenuOptionDetails)
                                {
                                    for (int i = 0; i < menuSelectedItems.Count; i++)
                                    {
                                        requestModel.Add(new MultiRefundRequestBody
                                        {
                                            OrderLineItemId = option.ID,
                                            OrderLineItemType = "GF_OrderDetails",
                                            Quantity = 1,
                                            Amount = Convert.ToDouble(option.UnitPrice),
                                            TaxAmount = item.Tax / item.OrderMenuOptionDetails.Count(),
                                            ServiceCharge = item.ServiceCharge / item.OrderMenuOptionDetails.Count(),
                                            OrderLineItemTitle = option.MenuOptionName
                                        });
                                    }
                                }
                            }
                            else if (item.ItemType == "GF_TeebookingTransaction")
                            {
                                // Tee booking transactions send one line per option regardless of
                                // how many rows are selected, with no tax or service charge.
                                foreach (var option in item.OrderMenuOptionDetails)
                                {
                                    requestModel.Add(new MultiRefundRequestBody
                                    {
                                        OrderLineItemId = option.ID,
                                        OrderLineItemType = "GF_OrderDetails",
                                        Quantity = 1,
                                        Amount = Convert.ToDouble(option.UnitPrice),
                                        TaxAmount = 0,
                                        ServiceCharge = 0,
                                        OrderLineItemTitle = option.MenuOptionName
                                    });
                                }
                            }
                            else if (item.IsTypeEvent == "GF_EventTransaction")
                            {
                                // Events are recognised by IsTypeEvent rather than ItemType. Each
                                // option gives one line keyed by the menu item id, with quantity
                                // equal to the selected row count and tax and service charge
                                // multiplied by that count. For example, 2 rows with Tax 1.5 send
                                // TaxAmount 3.
                                foreach (var option in item.OrderMenuOptionDetails)
                                {
                                    requestModel.Add(new MultiRefundRequestBody
                                    {
                                        OrderLineItemId = menuItem.MenuItemId,
                                        OrderLineItemType = item.ItemType,
                                        Quantity = menuSelectedItems.Count,
                                        Amount = Convert.ToDouble(option.UnitPrice),
                                        TaxAmount = item.Tax * menuSelectedItems.Count,
                                        OrderLineItemTitle = item.Title,
                                        UnitLoyaltyPoint = item.UnitLoyaltyPoint,
                                        ServiceCharge = item.ServiceCharge * menuSelectedItems.Count
                                    });
                                }
                            }
                            else if (item.IsTypeMembership == "GF_MembershipPayment")
                            {
                                // Membership payments follow the same shape as events: one line
                                // per option, with quantity, tax and service charge scaled by the
                                // number of selected rows.
                                foreach (var option in item.OrderMenuOptionDetails)
                                {
                                    requestModel.Add(new MultiRefundRequestBody
                                    {
                                        OrderLineItemId = menuItem.MenuItemId,
                                        OrderLineItemType = item.ItemType,
                                        Quantity = menuSelectedItems.Count,
                                        Amount = Convert.ToDouble(option.UnitPrice),
                                        TaxAmount = item.Tax * menuSelectedItems.Count,
                                        OrderLineItemTitle = item.Title,
                                        UnitLoyaltyPoint = item.UnitLoyaltyPoint,
                                        ServiceCharge = item.ServiceCharge * menuSelectedItems.Count
                                    });
                                }
                            }
                            else
                            {
                                // Total quantity across the selected rows, which may be
                                // fractional, for example 1.5 + 1 = 2.5.
                                decimal count = menuSelectedItems.Sum(p => p.Quantity);
                                // For plain order lines the amount is each row's unit price plus
                                // all its option prices, and a row with a null option list adds 0.
                                // For example, two rows at 10, each with one option at 2, give 24.
                                if (item.ItemType == "GF_OrderDetails")
                                {
                                    // Quantity is boxed as an int when whole, so 3.0 is sent as 3,
                                    // and as a decimal otherwise, so 2.5 stays 2.5.
                                    requestModel.Add(new MultiRefundRequestBody
                                    {
                                        OrderLineItemId = menuItem.MenuItemId,
                                        OrderLineItemType = item.ItemType,
                                        Quantity = (count % 1) == 0 ? (object)(int)count : count,
                                        Amount = menuSelectedItems.Sum(p => p.UnitPrice + (p.OrderMenuOptionDetails?.Sum(x => (double)x.UnitPrice.Value) ?? 0)),
                                        TaxAmount = menuSelectedItems.Sum(p => p.Tax),
                                        OrderLineItemTitle = item.Title,
                                        UnitLoyaltyPoint = item.UnitLoyaltyPoint,
                                        ServiceCharge = menuSelectedItems.Sum(p => p.ServiceCharge)
                                    });
                                }
                                else
                                {
                                    // Any other type sends summed unit prices and tax only, with
                                    // no option prices, loyalty points or service charge.
                                    requestModel.Add(new MultiRefundRequestBody
                                    {
                                        OrderLineItemId = menuItem.MenuItemId,
                                        OrderLineItemType = item.ItemType,
                                        Quantity = (count % 1) == 0 ? (object)(int)count : count,
                                        Amount = menuSelectedItems.Sum(p => p.UnitPrice),
                                        TaxAmount = menuSelectedItems.Sum(p => p.Tax),
                                        OrderLineItemTitle = item.Title
                                    });
                                }
                            }
                        }
                    }
                }
            }
            // Lines are returned in menu-item order, then in option order within each branch.
            return requestModel;
        }
        #endregion
        void OnViewLoaded()
        {
            // A null Settings gives a null value, which Convert.ToBoolean turns into false, so
            // receipt printing then defaults off.
            ShouldRefundReceiptPrint = Convert.ToBoolean(ApplicationData.Instance.Settings?.PrintReceiptDefault);
            // The print flag is set before the order details load.
            LoadOrderDetails();
        }

        /// <summary>
        /// Replacing the collection raises the change notification, but adding items to it does not
        /// go through this setter.
        /// </summary>
        public ObservableCollection<teeBookingItemDetails> TeeBookingOrderItem
        {
            get { return teeBookingOrderItem; }
            set { teeBookingOrderItem = value; RaisePropertyChanged("TeeBookingOrderItem"); }
        }

        public ObservableCollection<teeGroupBookingItemDetails> TeeGroupBookingOrderItem
        {
            get { return teeGroupBookingOrderItem; }
            set { teeGroupBookingOrderItem = value; RaisePropertyChanged("TeeGroupBookingOrderItem"); }
        }

        void LoadOrderDetails()
        {
            // As with the print flag, a missing Settings leaves loyalty and both convenience-fee
            // flags false.
            IsLoyaltyApplicable = Convert.ToBoolean(ApplicationData.Instance.Settings?.LoyaltyApplicable);
            IsConvenienceFeeApplicable = Convert.ToBoolean(ApplicationData.Instance.Settings?.ChargeConvenienceFee);
            IsConvenienceFeeApplicableDebit = Convert.ToBoolean(ApplicationData.Instance.Settings?.ChargeConvenienceFeeOnDebitCard);

            // Busy is raised and both tee-booking collections are replaced before the fetch, so
            // data from a previous order is not shown while the new one loads.
            IsBusy = true;
            TeeBookingOrderItem = new ObservableCollection<teeBookingItemDetails>();
            TeeGroupBookingOrderItem = new ObservableCollection<teeGroupBookingItemDetails>();
            UiInstructionIsEnabled = false;
            // OrderId must have a value here; reading Value on an empty nullable throws
            // InvalidOperationException.
            GetRefundOrderDetails(OrderId.Value);
           
            return;
        }

        /// <summary>
        /// Merges one order-detail line into RefundedItems. Tee-booking lines are keyed by the
        /// booking's TeeBookingId and all others by RefundedOrderLineItemId. The absolute quantity
        /// is added, so a line with quantity -2 counts as 2 refunded.
        /// </summary>
        void LoadrefundedOrderDetailsItems(OrderDetailMenuItem item)
        {
            // Both branches end in the same add when no match exists, so the count check only
            // skips the search on an empty list.
            if (RefundedItems.Count > 0)
            {
                var checkItem = RefundedItems.Where(x => x.MenuItemId == Convert.ToInt64(item.ItemType == "GF_TeeBookingMemberOrderLine" || item.ItemType == "GF_TeebookingTransaction" ? item.Item.TeeBookingId : item.RefundedOrderLineItemId)).FirstOrDefault();
                if (checkItem != null)
                {
                    // A repeated key accumulates onto the existing entry instead of adding a
                    // second one, so each id appears once.
                    checkItem.Quantity = checkItem.Quantity + Math.Abs(item.Quantity);
                }
                else
                {
                    RefundedItems.Add(new AlreadyRefundItemsForMultiPay
                    {
                        MenuItemId = Convert.ToInt64((item.ItemType == "GF_TeeBookingMemberOrderLine" || item.ItemType == "GF_TeebookingTransaction" ? item.Item.TeeBookingId : item.RefundedOrderLineItemId)),
                        Quantity = Math.Abs(item.Quantity)
                    });
                }
            }
            else
            {
                RefundedItems.Add(new AlreadyRefundItemsForMultiPay
                {
                    MenuItemId = Convert.ToInt64((item.ItemType == "GF_TeeBookingMemberOrderLine" || item.ItemType == "GF_TeebookingTransaction" ? item.Item.TeeBookingId : item.RefundedOrderLineItemId)),
                    Quantity = Math.Abs(item.Quantity)
                });
            }
        }

        /// <summary>
        /// Same merge as above for refund line items, keyed by OrderLineItemId, but the quantity is
        /// added exactly as given, without taking the absolute value.
        /// </summary>
        void LoadrefundedItems(OrderRefundLineItem item)
        {
            if (RefundedItems.Count > 0)
            {
                var checkItem = RefundedItems.Where(x => x.MenuItemId == item.OrderLineItemId).FirstOrDefault();
                if (checkItem != null)
                {
                    // A repeated OrderLineItemId adds onto the existing total, so for example
                    // refunds of 1 and 2 for the same line leave 3.
                    checkItem.Quantity = checkItem.Quantity + item.Quantity;
                }
                else
                {
                    RefundedItems.Add(new AlreadyRefundItemsForMultiPay
                    {
                        MenuItemId = item.OrderLineItemId,
                        Quantity = item.Quantity
                    });
                }
            }
            else
            {
                RefundedItems.Add(new AlreadyRefundItemsForMultiPay
                {
                    MenuItemId = item.OrderLineItemId,
                    Quantity = item.Quantity
                });
            }
        }
    }
}
