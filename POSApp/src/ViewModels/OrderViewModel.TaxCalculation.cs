/*
 * Works out the order's money figures for the register view model: line prices and discounts, tax,
 * subtotal, total and amount due. CalculateSubTotalTax is the main path. It clears the totals,
 * adds register lines through MenuItemAmountCalculation and then the order's other lines, and,
 * when no payment has been taken, taxes each line of the tax order through the CalculateTaxAmount
 * overloads. After that it adds shipping, service charge and handling fee, applies exemption,
 * rounding and clamping, and derives the due amount from the payments. The per-line helpers write
 * results back onto the line objects and add to CalculateSubTotal, which CalculateSubTotalTax
 * resets to zero. The order-based tax overload reads the MenuTax field, which CalculateSubTotalTax
 * sets from the combo just before calling it.
 */
using log4net;
using MahApps.Metro.SimpleChildWindow;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using POSApp.Controls;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.DialogWindows;
using POSApp.Events;
using POSApp.Managers;
using POSApp.Models;
using POSApp.ViewModels.Payment;
using RestSharp;
using Rh.DateRange.Picker;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Security.Principal;
using System.ServiceModel;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;
using Xceed.Wpf.Toolkit;
using POSApp.Printing;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// One MenuManager per view model, used for base prices, item prices and tax on discounted
        /// amounts.
        /// </summary>
        private readonly MenuManager menuManager = new MenuManager();
        /// <summary>
        /// The program's shared state, which also totals take-out combos and edited tax rates.
        /// </summary>
        private ApplicationData app => ApplicationData.Instance;
        /// <summary>
        /// The taxes of the combo being totalled, read by the order-based tax overload.
        /// </summary>
        private List<MenuTax> MenuTax;

        /// <summary>
        /// True when any line is a recurring membership billing, a credit voucher whose item is a
        /// CreditBook, an event transaction or a golf league check-in, matched by the ItemType
        /// strings below. A null order or a null line list gives false, and an empty list also
        /// gives false.
        /// </summary>
        private bool HasNonCancelableItems(POSOrder order)
        {
            if (order?.OrderLineItems == null)
                return false;

            return order.OrderLineItems.Any(mi =>
                mi.ItemType == "GF_MembershipRecurringBillingOrderLineItem" ||
                (mi.ItemType == "GF_CreditVoucher" &&
                    mi.Item != null &&
                    mi.Item.VoucherType == "CreditBook") ||
                mi.ItemType == "GF_EventTransaction" ||
                mi.ItemType == "GF_GolfLeagueCheckin"
            );
        }

        /// <summary>
        /// Matches the same kinds of line as HasNonCancelableItems, with two differences. A
        /// GF_CreditVoucher with a null Item counts here, and event and league lines are matched by
        /// the assembly-qualified type name instead of a short string.
        /// </summary>
        private bool ShouldIgnoreFromDoNotCancel(OrderDetailMenuItem item)
        {
            return item.ItemType == "GF_MembershipRecurringBillingOrderLineItem" ||
                   (item.ItemType == "GF_CreditVoucher" && (item.Item == null || item.Item.VoucherType == "CreditBook")) ||
                   item.ItemType == typeof(EventTransactionOrderLineItem).AssemblyQualifiedName ||
                   item.ItemType == typeof(GolfLeagueCheckinOrderLineItem).AssemblyQualifiedName;
        }
        /// <summary>
        /// Prices a menu combo from its selected options only, through the enumerable overload.
        /// </summary>
        private decimal CalculateComboTotalPrice(MenuCombo item)
        {
            return CalculateComboTotalPrice(item.SelectedOptions);
        }

        /// <summary>
        /// Sum of the options' UnitPrice, with a null price counted as 0; an empty sequence gives
        /// 0. The result is a per-unit price: quantity is applied by the callers.
        /// </summary>
        public decimal CalculateComboTotalPrice(IEnumerable<MenuOption> itemCombos)
        {
            return itemCombos.Sum(a => a.UnitPrice ?? 0) * 1;
        }
        /// <summary>
        /// Sum of the options' TotalPrice, nulls as 0; the order argument takes no part in the
        /// result.
        /// </summary>
        private decimal CalculateOrderLineTotalPrice(POSOrder order, ComboOrderDetail item)
        {
            return item.SelectedOptions.Sum(a => a.TotalPrice ?? 0);
        }
        /// <summary>
        /// Adds only the selected options' Price values, so the menu item's own price is not part
        /// of this figure, which CalculateComboLineItemCalculation stores as UnitPrice.
        /// </summary>
        private decimal CalculateMenuItemOrderLineTotalPrice(POSOrder order, OrderDetailMenuItem orderDetailMenuItem)
        {
            return orderDetailMenuItem.SelectedOptions.Sum(a => a.Price ?? 0);
        }

      
        /// <summary>
        /// Total option discount for the whole line. Example: option discounts 0.50 and 0.25 at
        /// quantity 4 give 0.75 × 4 = 3.00.
        /// </summary>
        private decimal CalculateLineItemDiscountAmount(ComboOrderDetail item)
        {
            // Discount on each option is per unit, so it is multiplied by quantity on the next
            // step.
            var discount = item.SelectedOptions.Sum(a => a.Discount);

            return discount * (decimal)(item.Quantity);
        }

        /// <summary>
        /// Accumulates " (price - discount)" labels from CalculateComboDiscountPrice when discounts
        /// are not applied on price. CalculateSubTotalTax empties it at the start and copies it to
        /// POSOrder.PriceOverrideString near the end.
        /// </summary>
        String priceOverrideString = "";
        /// <summary>
        /// Order tax reset by CalculateSubTotalTax when a tax order is loaded.
        /// </summary>
        decimal tax;
        /// <summary>
        /// Tax of the last take-out combo that CalculateSubTotalTax matched.
        /// </summary>
        decimal takeOutCalculateTax;
        /// <summary>
        /// List price of the whole line: UnitListPrice (null as 0) times Quantity.
        /// </summary>
        private decimal CalculateTotalPriceForLineItemDiscount(ComboOrderDetail comboOrderDetail)
        {
            return (comboOrderDetail.UnitListPrice ?? 0) * (decimal)comboOrderDetail.Quantity;
        }

        
        /// <summary>
        /// Sums the options' TotalPrice and hands it to the menu manager with the current order and
        /// the combo to get the tax on the discounted amount.
        /// </summary>
        private decimal CalculateTaxAmountForLineItemComboDiscount(ComboOrderDetail combo)
        {
            var taxAmount = combo.SelectedOptions.Sum(menuItemOption => menuItemOption.TotalPrice ?? 0);

            taxAmount = menuManager.CalculateTaxForMenuItemDiscount(taxAmount, POSOrder, combo.Combo);

            return taxAmount;
        }

        /// <summary>
        /// Net price of a combo line after discounts, rounded to cents away from zero. With a Combo
        /// the option discounts are averaged per option and the stored DiscountAmount is subtracted
        /// as well. Without one, UnitDiscount or PriceDiscount is used. Example with Combo, options
        /// priced 5 and 3 each discounted 1, quantity 2, DiscountAmount 4: the average discount is
        /// 2 / 2 = 1, giving (8 − 1) × 2 − 4 = 10 on price, or 16 − (4 + 2) = 10 otherwise.
        /// </summary>
        private decimal CalculateComboDiscountPrice(ComboOrderDetail item)
        {
            // Per-unit price of the line, summed from the options' Price (nulls as 0).
            decimal itemCombos = item.SelectedOptions.Sum(a => a.Price ?? 0);
            decimal discount = item.SelectedOptions.Sum(a => a.Discount);
            double optionsCount = item.SelectedOptions.Count(); ;

            if (item.Combo != null)
            {
                // Average discount per option, used as the per-unit discount of the combo.
                decimal comboOptionsDiscount = (discount / (decimal)optionsCount);
                if (ApplicationData.Instance.Settings.ApplyDiscountOnPrice)
                {
                    // Discount applied on price: the per-unit discount comes off before
                    // multiplying by quantity, then the line-level DiscountAmount comes off the
                    // result.
                    return Math.Round(((itemCombos - comboOptionsDiscount) * (decimal)item.Quantity) - (item.DiscountAmount ?? 0), 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    decimal price = Math.Round(itemCombos, 2, MidpointRounding.AwayFromZero);
                    // Shows the undiscounted unit price and the per-unit discount, such as " (8.00
                    // - 1)", for the receipt's price override text.
                    string DiscountPriceLabel = $" ({price.ToString("0.00")} - {Math.Round(comboOptionsDiscount, 2, MidpointRounding.AwayFromZero)})";
                    this.priceOverrideString += DiscountPriceLabel;
                    // The gross line total and the quantity-scaled option discount are each
                    // rounded to cents before subtracting, so the result matches the printed
                    // figures.
                    return Math.Round(itemCombos * (decimal)item.Quantity, 2, MidpointRounding.AwayFromZero)
                        - ((item.DiscountAmount ?? 0) + Math.Round(comboOptionsDiscount * (decimal)item.Quantity, 2));
                }

            }
            else
            {
                // Without a Combo, the item's UnitDiscount is the per-unit discount when discounts
                // apply on price.
                if (ApplicationData.Instance.Settings.ApplyDiscountOnPrice)
                {
                    return Math.Round((itemCombos - item.UnitDiscount) * (decimal)item.Quantity, 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    decimal price = Math.Round(itemCombos, 2, MidpointRounding.AwayFromZero);
                    string DiscountPriceLabel = $" ({price.ToString("0.00")} - {Math.Round(item.UnitDiscount, 2, MidpointRounding.AwayFromZero)})";
                    this.priceOverrideString += DiscountPriceLabel;
                    // Otherwise the PriceDiscount times quantity comes off the rounded gross line
                    // total.
                    return Math.Round(itemCombos * (decimal)item.Quantity, 2, MidpointRounding.AwayFromZero) - Math.Round(((item.PriceDiscount ?? 0) * (decimal)item.Quantity), 2, MidpointRounding.AwayFromZero);
                }
            }
        }

        /// <summary>
        /// Line total of the options (Price, nulls as 0) times quantity, less the line's
        /// DiscountAmount; null options count as 0.
        /// </summary>
        decimal CalculateComboOrderLineDiscount(OrderDetailMenuItem orderDetailMenuItem)
        {


            decimal unitPrice = 0;
            if (orderDetailMenuItem.SelectedOptions != null)
                unitPrice = orderDetailMenuItem.SelectedOptions.Sum(a => a.Price ?? 0);

            return (unitPrice * (decimal)orderDetailMenuItem.Quantity) - (decimal)+orderDetailMenuItem.DiscountAmount;
        }

        /// <summary>
        /// Net line price of a plain menu item. It takes the item price, or the override Amount
        /// when PriceOverride is set, times quantity, less the rounded DiscountAmount, plus option
        /// prices times quantity. Example: price 4, quantity 3, DiscountAmount 1.005 and one option
        /// at 0.50 give 12 − 1.01 + 1.50 = 12.49.
        /// </summary>
        decimal CalculateMenuItemOrderLineDiscount(OrderDetailMenuItem orderDetailMenuItem)
        {


            decimal price = (orderDetailMenuItem.MenuItem.Price ?? 0);
            if (orderDetailMenuItem.MenuItem.PriceOverride)
                price = orderDetailMenuItem.MenuItem.Amount ?? 0;

            // Condition added for children items if Quantity is not set
            decimal quantity = (decimal)(orderDetailMenuItem.Quantity == 0 ? 1 : orderDetailMenuItem.Quantity);
            // The discount is rounded to cents away from zero before subtracting, so 1.005 counts
            // as 1.01.
            var discount = (price * quantity) - Math.Round(orderDetailMenuItem.DiscountAmount, 2, MidpointRounding.AwayFromZero);
            decimal optionsPrice = 0;
            if (orderDetailMenuItem.SelectedOptions != null)
                optionsPrice = orderDetailMenuItem.SelectedOptions.Sum(a => a.Price ?? 0) * quantity;
            return discount + optionsPrice;
        }

        /// <summary>
        /// Line discount of a menu item line: its DiscountAmount plus the option discounts times
        /// quantity. Null options add 0.
        /// </summary>
        decimal CalculateMenuItemOrderLineDiscountAmount(OrderDetailMenuItem orderDetailMenuItem)
        {
            var optionDiscounts = orderDetailMenuItem.SelectedOptions?.Sum(a => a.Discount) ?? 0;
            optionDiscounts = optionDiscounts * ((decimal)orderDetailMenuItem.Quantity);
            return orderDetailMenuItem.DiscountAmount + optionDiscounts;
        }

        

        /// <summary>
        /// Without a MenuCombo this returns the untaxed sum of the options' TotalPrice. With one,
        /// that sum goes through the order-based overload for the current POSOrder, whose rates
        /// come from the MenuTax field.
        /// </summary>
        public decimal CalculateTaxAmount(ComboOrderDetail combo, MenuCombo menuCombo = null)
        {
            var taxAmount = combo.SelectedOptions.Sum(menuItemOption => menuItemOption.TotalPrice ?? 0);
            if (menuCombo != null)
            {
                taxAmount = CalculateTaxAmount(taxAmount, POSOrder);
            }
            return taxAmount;
        }

        /// <summary>
        /// Tax at a single rate, where Rate is a percentage: amount × Rate / 100, rounded to cents
        /// away from zero. Example: 19.99 at 8.25 gives 1.649175, which rounds to 1.65. Each step
        /// is written to the log.
        /// </summary>
        public decimal CalculateTaxAmount(decimal menuCombo, MenuTax tax)
        {
            int tax_percentage = 100;
            var locationIdText = LocationId == null ? "null" : LocationId.ToString();

            logger.Info($"TaxCalculations: LocationId: {locationIdText}");   
            logger.Info($"TaxCalculations: tax_percentage: {tax_percentage}");
            logger.Info($"TaxCalculations: MenuCombo: {menuCombo}");
            logger.Info($"TaxCalculations: tax.Rate: {tax.Rate}");

            var result = Math.Round((decimal)((decimal)menuCombo * tax.Rate) / tax_percentage, 2, MidpointRounding.AwayFromZero);

            logger.Info($"TaxCalculations: result {result}");

            return result;
        }

        /// <summary>
        /// The sum of the amount's tax at each of the given rates.
        /// </summary>
        public decimal CalculateTaxAmount(decimal menuCombo, List<MenuTax> taxes)
        {
            // A null list gives 0 and an empty list also gives 0; each rate is rounded separately
            // before the sum.
            return taxes == null ? 0 : taxes.Sum(tax => CalculateTaxAmount(menuCombo, tax));
        }

        /// <summary>
        /// The tax of a take-out bag charge at the tax percentage of the bag's menu item; 0 when no
        /// register menu holds it.
        /// </summary>
        public decimal CalculateTaxAmount(decimal menuCombo, SubCategoryOption bag)
        {
            // The bag's tax percentage is looked up by MenuItemID in the register's menu items and
            // applied as a one-off MenuTax.
            var bagItem = restaurantMenuItems?.FirstOrDefault(i => i.MenuItemID == bag.MenuItemID);
            return CalculateTaxAmount(menuCombo, new MenuTax { Rate = bagItem?.TaxPercentage ?? 0 });
        }

        /// <summary>
        /// Adds one tax computation per service charge and per line-item tax, each applied to the
        /// amount plus that extra, and rounds the sum to cents. A zero or negative amount gives 0.
        /// </summary>
        public decimal CalculateTaxAmount(decimal menuCombo, POSOrder order)
        {

            decimal totalCombo = 0m;
            decimal tot = 0m;
            decimal totTaxAmt = 0;
            decimal taxAmount = 0;
            if (menuCombo > 0)
            {

                // Each service charge is taxed together with the amount, one tax call per charge.
                if (order != null && order.OrderServiceCharges != null && order.OrderServiceCharges.Any())
                {
                    var itemLineServiceCharges = order.OrderServiceCharges.Select(t => t.ServiceCharge.GetValueOrDefault()).ToList();
                    totalCombo = (decimal)(totalCombo + itemLineServiceCharges.Sum(s => s));
                    foreach (var item in itemLineServiceCharges)
                    {
                        tot = (decimal)(menuCombo + item);
                        totTaxAmt = (decimal)(totTaxAmt + CalculateTaxAmount((decimal)tot, MenuTax));
                    }
                }
                else
                {
                    totalCombo = menuCombo;
                }
                // Line-item taxes are treated the same way: each one is added to the amount and
                // taxed on its own.
                var itemLineTaxes = order.OrderLineItemTaxes.Select(t => t.TaxAmount.GetValueOrDefault()).ToList();
                totalCombo = (decimal)(totalCombo + itemLineTaxes.Sum(s => s));

                foreach (var item in itemLineTaxes)
                {
                    tot = (decimal)(menuCombo + item);
                    totTaxAmt = (decimal)(totTaxAmt + CalculateTaxAmount((decimal)tot, MenuTax));
                }

                // The per-item results are already scaled by the rate/100 in the other overload.
                taxAmount = (totalCombo > 0) ? Math.Round(totTaxAmt, 2, MidpointRounding.AwayFromZero) : 0;
            }
            return taxAmount;
        }

        /// <summary>
        /// Taxes the menu item's base price plus its options' TotalPrice through the order-based
        /// overload for the current POSOrder.
        /// </summary>
        public decimal CalculatePerItemMenuTaxAmount(OrderDetailMenuItem orderDetailMenuItem)
        {
            var taxAmount = orderDetailMenuItem.MenuItem.Price ?? 0;
            taxAmount += orderDetailMenuItem.SelectedOptions.Sum(menuItemOption => (menuItemOption.TotalPrice ?? 0));

            taxAmount = CalculateTaxAmount(taxAmount, POSOrder);
            return taxAmount;
        }

        /// <summary>
        /// Fills a combo line's prices, discount, net price and taxes, then adds the line to
        /// CalculateSubTotal. DiscountAmount has to be set before PriceDiscount, because
        /// CalculateComboDiscountPrice reads it.
        /// </summary>
        public void CalculateComboLineItemCalculation(ComboOrderDetail item, POSOrder order, MenuCombo menuCombo = null)
        {
            if (item.SelectedOptions != null)
            {
                item.UnitListPrice = CalculateComboTotalPrice(item.SelectedOptions); // Also includes options price
                item.UnitPrice = CalculateComboTotalPrice(item.SelectedOptions); // Also includes options price
                item.DiscountAmount = CalculateLineItemDiscountAmount(item); // Includes options discount 
                item.PriceDiscount = CalculateComboDiscountPrice(item);
                // Truncates PriceDiscount to whole cents toward zero by way of an int. For example
                // 10.567 becomes 1056 and then 10.56, and −1.239 becomes −1.23.
                int priceDiscountCent = (int)(item.PriceDiscount * 100);
                item.PriceDiscount = (decimal)priceDiscountCent / 100;


                // One tax entry per MenuTax of the combo. The amount comes from
                // CalculateTaxAmount(item, menuCombo) and does not depend on the loop variable, so
                // every entry gets the same amount with its own rate.
                if (menuCombo != null && menuCombo.MenuTaxes != null)
                {
                    item.Taxes = new List<MenuTax>();
                    foreach (MenuTax MenuTax in menuCombo.MenuTaxes)
                    {
                        var taxAmount = CalculateTaxAmount(item, menuCombo);
                        item.Taxes.Add(new MenuTax()
                        {
                            TaxAmount = taxAmount,
                            TaxRate = MenuTax.Rate
                        });
                    }
                }
                // The running subtotal grows by quantity times PriceDiscount; a null subtotal
                // starts from 0.
                CalculateSubTotal = CalculateSubTotal.GetValueOrDefault() + ((decimal)item.Quantity * (item.PriceDiscount));
            }
        }

        /// <summary>
        /// Scans the combo's subcategories flagged for the inventory window. It sets validBags to
        /// the last option found without stock and adds one to count for each selected option. The
        /// result is returned as false; the scan's findings come back only through the ref
        /// parameters.
        /// </summary>
        public bool ValidateBagItems(MenuCombo item,ref SubCategoryOption validBags,ref int count)
        {
            foreach (var subCategory in item.SubCategory.Where(a => a.IncludeInventoryWindowFeature.GetValueOrDefault()))
            {
                foreach (var subCategoryOption in subCategory.SubCategoryOptions)
                {
                    if (!subCategoryOption.Stock.GetValueOrDefault())
                    {
                        validBags = subCategoryOption;
                    }
                    if (subCategoryOption.ItemSelected.GetValueOrDefault())
                    {
                        count++;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// For plain menu item lines: DiscountAmount is set to the line discount from
        /// CalculateMenuItemOrderLineDiscountAmount, and PriceDiscount is set to the net price from
        /// CalculateMenuItemOrderLineDiscount.
        /// </summary>
        public void CalculateComboLineItemCalculation(OrderDetailMenuItem orderDetailMenuItem, POSOrder order)
        {
            // UnitListPrice comes from the menu manager, while UnitPrice is the options' price
            // sum.
            orderDetailMenuItem.UnitListPrice = menuManager.GetPriceFromItem(orderDetailMenuItem.MenuItem);
            orderDetailMenuItem.UnitPrice = (double)CalculateMenuItemOrderLineTotalPrice(order, orderDetailMenuItem);
            // DiscountAmount is updated first, so the net price computed next subtracts the
            // combined item and option discount.
            orderDetailMenuItem.DiscountAmount = CalculateMenuItemOrderLineDiscountAmount(orderDetailMenuItem);
            orderDetailMenuItem.PriceDiscount = CalculateMenuItemOrderLineDiscount(orderDetailMenuItem);


            // Copies the stored order-line taxes into Taxes as amount and rate pairs.
            if (orderDetailMenuItem.OrderLineTaxes != null)
            {
                orderDetailMenuItem.Taxes = new List<MenuTax>();
                foreach (OrderLineTax orderLineTax in orderDetailMenuItem.OrderLineTaxes)
                {
                    orderDetailMenuItem.Taxes.Add(new MenuTax()
                    {
                        TaxAmount = orderLineTax.TaxAmount.GetValueOrDefault(),
                        Rate = orderLineTax.TaxRate
                    });
                }
            }
            // Taxes is then replaced by the menu manager's tax list, computed from the net price
            // and the menu item's own taxes.
            orderDetailMenuItem.Taxes = menuManager.calculateMenuTaxAmountByTaxType((decimal)orderDetailMenuItem.PriceDiscount, false, orderDetailMenuItem.MenuItem.Taxes);
           
                // Round Item discount to 2 places
                orderDetailMenuItem.DiscountAmount = Math.Round(orderDetailMenuItem.DiscountAmount, 2, MidpointRounding.AwayFromZero);

           
            // Adds quantity times the net price to the running subtotal; a null subtotal starts
            // from 0.
            CalculateSubTotal = CalculateSubTotal.GetValueOrDefault() + (decimal)orderDetailMenuItem.Quantity * orderDetailMenuItem.PriceDiscount;
        }

        /// <summary>
        /// Calculate order subtotal, tax, total and remaining amount required to be paid
        /// </summary>
        public void CalculateSubTotalTax()
        {
            // All totals start from zero on each call, so this method can be run again after any
            // change to the order.
            CalculateSubTotal = 0;
            CalculateTax = 0;
            CalculateTotal = 0;
            this.priceOverrideString = "";
            POSOrder taxOrder = null;

            // The register's lines (POSOrder.Items) are priced, charged and taxed through the
            // line helpers; a service-charge-exempt line adds no service charge.
            var lineCalculation = new MenuItemAmountCalculation { viewModel = this };
            CalculateSCharge = 0;
            // A null order is treated as an empty list of register lines.
            foreach (var menuItem in POSOrder?.Items ?? new List<Models.OrderDetails>())
            {
                CalculateSubTotal += lineCalculation.CalculateMenuItemAmount(menuItem);
                if (!menuItem.ServiceChargeExempt)
                    CalculateSCharge += lineCalculation.CalculateMenuItemServiceCharge(menuItem);
                CalculateTax += lineCalculation.CalculateMenuItemTax(menuItem);
            }
            // The order's other lines count at their own prices.
            if (POSOrder != null)
            {
                // Tee bookings, group check-ins, credit vouchers (Total, else VoucherAmount, else
                // 0), memberships and punch cards add only to the subtotal here, not to tax.
                CalculateSubTotal += Convert.ToDecimal(POSOrder.TeeBookings.Sum(lineCalculation.CalculateTeeBookingPrice))
                    + POSOrder.TeeGroupBookingCheckins.Sum(x => x.Total)
                    + POSOrder.CreditVouchers.Sum(x => x.Total ?? x.VoucherAmount ?? 0)
                    + POSOrder.MembershipIds.Sum(x => x.PaymentAmount ?? 0)
                    + POSOrder.PunchCards.Sum(x => x.Amount ?? 0);
            }

            // Load tax order when there is no payment
            if (CompleteTransactionList == null || CompleteTransactionList.Count == 0)
            {
                if (POSOrder != null)
                {
                    if (POSOrder.ParentId != null)
                        taxOrder = DataStore.GetPOSOrder(POSOrder.ParentId).Result;
                    else
                        taxOrder = POSOrder;
                }
            }

            if (POSOrder?.OrderLineItems != null)
            {
                //For each order line, take additional fees into consideration
                foreach (var item in POSOrder.OrderLineItems)
                {
                    // Line kinds are recognised by comparing ItemType with assembly-qualified type
                    // names.
                    var walkupItemType = typeof(WalkUpOrderLineItem).AssemblyQualifiedName;
                    var menuItemType = typeof(MenuItemOrderLineItem).AssemblyQualifiedName;

                    if (item.ItemType == walkupItemType)
                    {
                        // Walk-up and menu option lines add quantity times their item's unit price
                        // to the subtotal.
                        CalculateSubTotal += (decimal)item.Quantity * ((decimal)((WalkUpOrderItemModel)(item.Item)).UnitPrice);
                    }
                    else if (item.ItemType == menuItemType)
                    {
                        CalculateSubTotal += (decimal)item.Quantity * ((decimal)((MenuItemOption)(item.Item)).UnitPrice);
                    }
                    else
                    {
                        // Other lines (event, league and similar payments) count at their amount.
                        CalculateSubTotal += item.Amount;
                        // Other selected lines that have an item, or that are not yet saved
                        // (OrderDetailId 0), add tax only when no tax order was loaded and the tax
                        // rate editor setting is on.
                        if (item.IsSelected && (item.Item != null || item.OrderDetailId == 0))
                        {
                            if (taxOrder == null)
                            {
                                if (ApplicationData.Instance.Settings.UseModifyTaxEditor == true)
                                { 
                                    // When the table has a split type, the editor's tax is divided
                                    // by SplitCount, or by 1 when that is null.
                                    CalculateTax += string.IsNullOrEmpty(POSOrder.DiningAreaTable.SplitType) ? app.taxRateEditorViewManager.calculateMenuTaxFromSelectedOptions(item.SelectedOptions, POSOrder) : 
                                        app.taxRateEditorViewManager.calculateMenuTaxFromSelectedOptions(item.SelectedOptions, POSOrder)/(POSOrder.DiningAreaTable.SplitCount ?? 1);
                                }
                            }                              
                        }
                    }  
                }
            }

            //For overall order manually calculate
            if (taxOrder != null)
            {
                // Rebuilds the order tax figure for the loaded tax order from scratch.
                tax = 0m;
                double? itemQuantity;
                // itemQuantity is the sum of all line quantities truncated to an int, and 1 when
                // there are no lines. For example, 1.5 and 1 give 2. It scales the tax of each
                // combo line and each combo's subtotal.
                if (taxOrder.OrderLineItems == null || taxOrder.OrderLineItems.Count == 0)
                {
                    itemQuantity = 1;
                }
                else
                {
                    var comboQuantity = taxOrder.OrderLineItems.Select(i => i.Quantity);
                    itemQuantity = (int)comboQuantity.Sum();
                }

                if (taxOrder?.OrderLineItems.Count() > 0)
                {
                    //print receipt calculation
                    foreach (var item in taxOrder?.OrderLineItems)
                    {
                        if (item.Item is ComboOrderDetail comboOrderDetail)
                        {
                            // Looks for menu combos whose combo ID matches the line's combo. Then
                            // one of three cases applies: take-out bag tax, per-option tax for a
                            // line found among the combo's menu items, or a tax on the line's own
                            // price.
                            foreach (MenuCombo combo in CurrentMenus.Where(m => m.Combo.ID == comboOrderDetail.Combo.ID))
                            {
                                if (combo.MenuItems != null && combo.MenuItems.Any(mi => item.ItemType == typeof(OrderDetailMenuItem).AssemblyQualifiedName && ((OrderDetailMenuItem)item.Item).MenuItem?.ID.ToString() == mi.ID.ToString() && item.IsSelected))
                                {
                                    SubCategoryOption validBag = null;
                                    var count = 0;
                                    // Bag case: a bag option without stock was found and the scan
                                    // succeeded.
                                    if (ValidateBagItems(combo, ref validBag, ref count) && validBag != null)
                                    {
                                        // one among the default bags become invalid, so final count wont matter.. a single bag item will get reduced from total
                                        // user will see a entire bag charge will be removed.. from calclations

                                        //i.e bag calculation should be count * Single bag price with reduction
                                        //Single Bag Checker & Calculator
                                        var subCategory = combo.SubCategory.Where(a => a.IncludeInventoryWindowFeature.GetValueOrDefault() == true && a.SubCategoryOptions.Any(b => b.ItemSelected == true)).ToList();
                                        if (subCategory != null && subCategory.Count > 0)
                                        {
                                            var subCategoryOptions = subCategory.Where(a => a.IncludeInventoryWindowFeature.GetValueOrDefault() == true && a.SubCategoryOptions.Any(b => b.ItemSelected == true))?
                                                .FirstOrDefault().SubCategoryOptions.Where(a => a.ItemSelected == true && a.Stock == true)?.Select(x => x.ID).ToList();
                                            var orderLineItems = POSOrder.OrderLineItems.Where(a => a.ItemType == typeof(OrderDetailMenuItem).AssemblyQualifiedName && validBag.MenuItemID == (a.Item as OrderDetailMenuItem).MenuItem.ID)?.Select(a => a.Id);
                                            // Bag tax is added only for take-out orders, where the
                                            // order type's ReceiptCode is "TO".
                                            if (POSOrder.OrderType?.ReceiptCode == "TO" && orderLineItems != null)
                                            {
                                                if (subCategoryOptions != null && subCategoryOptions.Count > 0)
                                                    count = count + subCategoryOptions?.Count() ?? 0;
                                                if (count > 0)
                                                {
                                                    var newItems = POSOrder.OrderLineItems.Where(a => subCategoryOptions.Contains(a.Item.Id))?.Select(a => (a.Item as SubCategoryOption).MenuItemID);
                                                    // The category report code of the first bag line's
                                                    // menu item is passed on to the take-out combo
                                                    // total.
                                                    string category_report_code = app.GetObjectCategoryName(newItems?.FirstOrDefault()).category_report_code;
                                                    if (itemQuantity == null)
                                                        itemQuantity = 1;
                                                    count = count == 0 ? 1 : count;
                                                    // The take-out combo total is taxed at the bag
                                                    // item's percentage and multiplied by itemQuantity.
                                                    CalculateTax += CalculateTaxAmount((decimal)(app.GetTakeOutMenuItemCombo(combo, comboOrderDetail, void_serve_status: "Sold", report_category_code: category_report_code, comboCount: count) * (decimal)1), validBag) * (decimal)itemQuantity;
                                                }

                                            }
                                        }
                                    }
                                    else if (combo.MenuItems != null && combo.MenuItems.Any(mi => item.ItemType == typeof(OrderDetailMenuItem).AssemblyQualifiedName && ((OrderDetailMenuItem)item.Item).MenuItem?.ID.ToString() == mi.ID.ToString()))
                                    {
                                        // The combo's taxes become the rates used by the
                                        // order-based overload in the next calls.
                                        MenuTax = combo.MenuTaxes;
                                        decimal totalCombo = 0;
                                        // Each option's Price is reset to its base price plus
                                        // modifier price. It is then taxed after multiplying by
                                        // the line's quantity and scaled by itemQuantity.
                                        foreach (var selectedOption in item.Item?.SelectedOptions)
                                        {
                                            // Saving base price for each band of price group
                                            selectedOption.Price = menuManager.GetBasePriceFromMenuItem(selectedOption.MenuItem);
                                            selectedOption.Price += selectedOption.ModifierPrice;
                                            totalCombo += CalculateTaxAmount((decimal)(selectedOption.Price * ((OrderDetailMenuItem)item.Item).Quantity), taxOrder) *
                                                (decimal)(itemQuantity);

                                        }
                                        // Keeps this line's option tax; a later matching line
                                        // overwrites it.
                                        takeOutCalculateTax = totalCombo;
                                        CalculateTax += totalCombo; 
                                    }
                                    else
                                    {
                                        MenuTax = combo.MenuTaxes;
                                        // Lines that are not OrderDetailMenuItem are repriced from
                                        // the menu manager times quantity. Combo details are then
                                        // replaced by the sum of their options' base plus modifier
                                        // prices, times quantity.
                                        if (item.ItemType != typeof(OrderDetailMenuItem).AssemblyQualifiedName)
                                        {
                                            // Saving base price for each band of price group
                                            item.Item.Price = menuManager.GetPriceOrderItem(item.Item) * (decimal)item.Quantity;
                                            if(item.Item is ComboOrderDetail)
                                            {
                                                decimal totalPrice = 0m;
                                                foreach (var selectedOption in (item.Item as ComboOrderDetail)?.SelectedOptions)
                                                {
                                                    selectedOption.Price = menuManager.GetBasePriceFromMenuItem(selectedOption.MenuItem);
                                                    selectedOption.Price += selectedOption.ModifierPrice;
                                                    totalPrice += (selectedOption.Price ?? 0);
                                                }
                                                item.Item.Price = totalPrice * (decimal)item.Quantity;
                                            }
                                            var taxablePrice = item.Item.Price ?? 0;

                                            // With ApplyDiscountOnPrice the price discount is
                                            // taken off the taxable price, and no tax is added on
                                            // this path. Tax is added only when that setting is
                                            // off and the order is not marked as a free item.
                                            if (ApplicationData.Instance.Settings.ApplyDiscountOnPrice)
                                            {
                                                taxablePrice -= item.Item.PriceDiscount ?? 0;
                                                taxablePrice -= Math.Round(item.Item.PriceDiscount ?? 0, 2, MidpointRounding.AwayFromZero);
                                            }
                                            else
                                            {
                                                if (!this.isFreeItem)
                                                    CalculateTax += CalculateTaxAmount(taxablePrice, taxOrder) * (decimal)(item.Quantity);

                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (item.Item is OrderDetailMenuItem orderDetailMenuItem)
                        {
                                    // Plain menu item lines in the tax order are taxed on the
                                    // item's stored Price.
                                    var taxablePrice = item.Item.Price ?? 0;
   
                                    if (ApplicationData.Instance.Settings.ApplyDiscountOnPrice)
                                    {
                                        // When discounts apply on price, the taxable price is
                                        // reduced by the price times one minus the per-unit
                                        // discount ratio over the list price. A zero quantity is
                                        // replaced by 1 in each division.
                                        taxablePrice -= (item.Item.Price ?? 0) * (1 - (((item.Item.PriceDiscount ?? 0) + (item.Item.DiscountAmount/(item.Quantity == 0 ? 1 : item.Quantity)) )/ (item.Item.UnitListPrice ?? item.Item.Price ?? (item.Quantity == 0 ? 1 : item.Quantity))));
                                        taxablePrice -= Math.Round((item.Item.PriceDiscount ?? 0) + ((decimal)item.Quantity==0? item.Item.DiscountAmount :(item.Item.DiscountAmount / (decimal)item.Quantity))  ?? 0, 2, MidpointRounding.AwayFromZero);
                                    }
                                    else
                                    {
                                        // Clears the shared flag on the application state before
                                        // taxing this line.
                                        app.isNonSelectedItemToBeExcludedInTotal = false;
                                        if (!this.isFreeItem)
                                        {
                                            // The tax on the line price is multiplied by the line
                                            // quantity, and skipped for a free item.
                                            CalculateTax += CalculateTaxAmount(taxablePrice, taxOrder) * (decimal)(item.Quantity);
                                        }

                                    }  
                        }
                    }
                }
                else
                {
                    // A tax order with no line items takes its stored OrderTaxes amounts as the
                    // tax.
                    foreach (var item in taxOrder.OrderTaxes ?? new List<OrderTax>())
                    {
                        CalculateTax += (decimal)item.TaxAmount;
                    }
                }

                if (taxOrder.OrderDetailMenuItems != null)
                {
                    //For each order line, take additional fees into consideration
                    foreach (var item in taxOrder.OrderDetailMenuItems)
                    {
                        // Only top-level menu items, with no parent or a parent ID of 0 or less,
                        // add to the subtotal. The override Amount is used when PriceOverride is
                        // set. Option prices are added once and are not multiplied by quantity.
                        if (item.ParentMenuItemId == null || item.ParentMenuItemId <= 0)
                        {
                            if (item.MenuItem?.PriceOverride == true)
                                CalculateSubTotal += (decimal)item.Quantity * (decimal)item.MenuItem.Amount;
                            else
                                CalculateSubTotal += (decimal)item.Quantity * (decimal)item.MenuItem.Price;

                            CalculateSubTotal += item.SelectedOptions.Sum(menuItemOption => (menuItemOption.Price ?? 0));
                        }
                    }
                }

                if (taxOrder.Combos != null)
                {
                    //For each order line, take additional fees into consideration
                    foreach (var item in taxOrder.Combos.Where(c => c.IsRemoved == false))
                    {
                        // Combos that are not removed add itemQuantity, the order-wide figure,
                        // times their unit price.
                        CalculateSubTotal += (decimal)(itemQuantity) * (decimal)item.UnitPrice;
                    }
                }
            }

            // A register reload drops the tax for this pass and clears the flag, so the next call
            // taxes normally again.
            if (ReloadRegisterApplied ?? false)
            {
                CalculateTax = 0;
                ReloadRegisterApplied = false;
            }

            // The total is subtotal plus tax plus shipping. The shipping used here is the value
            // left by the previous call, because it is refreshed from the order's shipping charges
            // further down.
            CalculateTotal = CalculateSubTotal;
           
            CalculateTotal += CalculateTax;
            CalculateTotal += CalculateShippingTotal ?? 0;
            // CAL TOTAL WITHOUT SERVICE CHARGE 
            CalculateTotalWithoutServiceCharge = CalculateTotal;

            // The service charge from the register lines is added only when the setting is on and
            // the order has no stored service charges of its own.
            if (ApplicationData.Instance.Settings.ServiceChargeOnOrderSummary == true)
            {
                if(POSOrder!=null && (POSOrder.OrderServiceCharges == null || POSOrder.OrderServiceCharges.Count() == 0))
                CalculateTotal += CalculateSCharge;
            }

            // A tax-exempt selected member has the tax set to 0 and the total rebuilt as subtotal
            // plus shipping plus service charge. This applies only when the status-based tax
            // setting is on and the values are positive.
            if (ApplicationData.Instance.Settings.StatusBasedTax == true)
            {
                var taxExempt = LoyaltyManager.GetSelectedMembership()?.Member?.TaxExempt;
                CalculateTax = CalculateTax  > 0 && taxExempt == true ? 0 : CalculateTax;
                CalculateTotal = CalculateTotal > 0 && taxExempt == true ? (CalculateSubTotal + CalculateShippingTotal + CalculateSCharge) : CalculateTotal;
            }

            if (POSOrder != null)
            {
                // A positive handling fee goes on top of the total, after the exemption step.
                decimal wUHandlingFee = POSOrder.WUHandlingFee != null ? (decimal)POSOrder.WUHandlingFee : 0;
                if (wUHandlingFee > 0)
                {
                    CalculateTotal += wUHandlingFee;
                }
                 POSOrder.PriceOverrideString = this.priceOverrideString;
                CalculateShippingTotal = POSOrder.OrderShippingCharges != null ? (decimal)POSOrder.OrderShippingCharges.Sum(s => s.ShippingCharge) : 0;
            }

            // Cash rounding applies only to cash orders that did not come from the quick cash
            // button, and only when the penny adjustment rate is 0.
            if (ApplicationData.Instance.Settings.RoundingToNearestPennyForCashPayment &&
                this.IsCashPaymentModeSelected() &&
                !this.isQuickCashPaymentButtonSelected)
            {
                // Round the total due based on system settings
                CalculateTotal = ApplicationData.Instance.Settings.PennyAdjustmentRate.Value == 0
                        ? RoundToNearestPenny(CalculateTotal.Value)
                        : CalculateTotal;
            }

            // With this setting, any refund receipt payment and the order's completed payments are
            // taken off the payment received figure.
            if (ApplicationData.Instance.Settings.SaturdayWeekEnd == true)
            {
                CalculateTotalPaymentReceived = CalculateTotalPaymentReceived - (decimal)((RefundTotalReceipt != null) ? RefundTotalReceipt.PaymentAmount : 0);
                decimal paidAmount = POSOrder != null ?
                    POSOrder.CompleteTransactionList != null ? POSOrder.CompleteTransactionList.Sum(a => a.PaymentAmount) : 0
                    : 0m;
                CalculateTotalPaymentReceived -= paidAmount;
            }

            // When discounts apply on price and push the total below zero, the excess comes off
            // the subtotal and the total is held at 0. For example, a total of −2.50 lowers the
            // subtotal by 2.50.
            if (CalculateTotal < decimal.Zero && ApplicationData.Instance.Settings.ApplyDiscountOnPrice == true)
            {
                CalculateSubTotal -= Math.Abs((decimal)CalculateTotal);
                CalculateTotal = 0;
            }

            // Calculate Due
            if (CalculateTotalPaymentReceived > decimal.Zero)
            {
                CalculateTotalDueAmount = CalculateTotalPaymentReceived - CalculateTotal;
            }
            else
            {
                if (ApplicationData.Instance.Settings.ReceivedTotalAppliedOnPayment)
                {
                    // In this mode the cash actually received from the transactions is compared
                    // with the total.
                    var totalReceived = CompleteTransactionList != null && CompleteTransactionList.Any() ? (decimal)CompleteTransactionList.Sum(p => p.CashReceived) : 0;
                    if (IsSplitPayment & !IsCreditPaymentReceived && totalReceived > 0)
                    {
                        // When every transaction is a split payment, the due amount is cash
                        // received less the rounded payment amounts plus any register gift card
                        // balances. Other split cases set it to the cash received alone.
                        if (POSOrder.CompleteTransactionList != null && POSOrder.CompleteTransactionList.All(t => t.IsSplitPayment))
                        {
                            decimal _registerMediaTotal = POSOrder.CompleteTransactionList.Sum(t => (decimal)t.PaymentAmount);

                            _registerMediaTotal = Math.Round(_registerMediaTotal,2, MidpointRounding.AwayFromZero);

                            if (POSOrder.RegisterGiftCardId != null)
                            {
                                var giftCardList = PosManager.GetGiftCardListFromString(POSOrder.RegisterGiftCardAmount);
                                if (giftCardList != null)
                                    _registerMediaTotal += (decimal)giftCardList.Sum(p => p.VoucherBalance);
                            }

                            CalculateTotalDueAmount = totalReceived - _registerMediaTotal;

                        }
                        else
                        {
                            CalculateTotalDueAmount = totalReceived;
                        }

                    }
                    else
                    {
                        CalculateTotalDueAmount = totalReceived - CalculateTotal;
                    }
                }
                else
                {
                    // Otherwise the payment amounts are the paid figure, and split payments
                    // compare the rounded cash received plus gift card balances against them.
                    var QuickPayAmount = CompleteTransactionList != null && CompleteTransactionList.Any() ? (decimal)CompleteTransactionList.Sum(p => p.PaymentAmount) : 0;
                    if (IsSplitPayment & !IsCreditPaymentReceived && QuickPayAmount > 0)
                    {
                        if (POSOrder.CompleteTransactionList != null && POSOrder.CompleteTransactionList.All(t => t.IsSplitPayment))
                        {
                            decimal _registerMediaTotal = (decimal)POSOrder.CompleteTransactionList.Sum(p => p.CashReceived);

                            _registerMediaTotal = Math.Round(_registerMediaTotal, 2, MidpointRounding.AwayFromZero);

                            if (POSOrder.RegisterGiftCardId != null)
                            {
                                var giftCardList = PosManager.GetGiftCardListFromString(POSOrder.RegisterGiftCardAmount);
                                if (giftCardList != null)
                                    _registerMediaTotal += (decimal)giftCardList.Sum(p => p.VoucherBalance);
                            }

                            CalculateTotalDueAmount = _registerMediaTotal - QuickPayAmount;
                        }
                        else
                        {
                            CalculateTotalDueAmount = QuickPayAmount;
                        }

                    }
                    else
                    {
                        CalculateTotalDueAmount = QuickPayAmount - CalculateTotal;
                    }
                }

            }

            // The remaining due is the size of a negative due amount, and 0 otherwise.
            CalculateRemainingDue = CalculateDueAmount;

            // The dining table receives the payment received and the current payment amount. With
            // no split count and a zero split amount, it falls back to the payment received.
            if (POSOrder != null && POSOrder.DiningTable != null)
            {
                POSOrder.DiningTable.SumPaymentReceived = Convert.ToDecimal(CalculateTotalPaymentReceived);
                POSOrder.DiningTable.SplitPaymentAmount = CurrentPaymentAmount;
                if (POSOrder.DiningTable.SplitPaymentAmount == decimal.Zero && CalculateTotalPaymentReceived > decimal.Zero && POSOrder.DiningTable.SplitCount == null)
                {
                    POSOrder.DiningTable.SplitPaymentAmount = Convert.ToDecimal(CalculateTotalPaymentReceived);
                }
            }
        }
        /// <summary>
        /// Perform tax calculation as per the settings
        /// </summary>
        private decimal CalculateTaxAmountBasedOnSettings(decimal menuCombo, POSOrder order)
        {
            // With bulk tax calculations off, this is the per-charge order overload.
            if(!ApplicationData.Instance.Settings.BulkTaxCalculations)
                return CalculateTaxAmount(menuCombo, order);

            // In bulk mode one combined base is taxed once. With no service charges and no
            // payments the base starts from the amount, and each line-item tax is added. tot ends
            // as that sum plus the last line-item tax. Example: amount 20 and a single line-item
            // tax of 1.50 give a base of 21.50 and tot 23. With nothing added, tot stays 0 and the
            // result is 0.
            decimal totalCombo = 0;
            decimal tot = 0;
            decimal totTaxAmt = 0;
            decimal taxAmount = 0;
            if (menuCombo > 0)
            {
                if (order != null && order.OrderServiceCharges != null && order.OrderServiceCharges.Any())
                {
                    var itemLineServiceCharges = order.OrderServiceCharges.Select(t => t.ServiceCharge.GetValueOrDefault()).ToList();
                    totalCombo = (decimal)(totalCombo + itemLineServiceCharges.Sum(s => s));
                    foreach (var item in itemLineServiceCharges)
                    {
                        tot = (decimal)(totalCombo + item);
                    }
                }
                else
                {
                    if (CompleteTransactionList == null || CompleteTransactionList.Count == 0 )
                        totalCombo = menuCombo;
                }
                // Line-item taxes are counted only when the order has no service-charge-only list
                // set.
                if (order._onlyOrderServiceCharges == null)
                {
                    var itemLineTaxes = order.OrderLineItemTaxes.Select(t => t.TaxAmount.GetValueOrDefault()).ToList();
                    totalCombo = (decimal)(totalCombo + itemLineTaxes.Sum(s => s));
                    foreach (var item in itemLineTaxes)
                    {
                        tot = (decimal)(totalCombo + item);
                    }
                }
                taxAmount = (tot > 0) ? CalculateTaxAmount(tot, order) : 0;
            }
            return taxAmount;
        }

        /// <summary>
        /// True when the current order is to be paid in cash.
        /// </summary>
        private bool IsCashPaymentModeSelected()
        {
            // Compares the order's payment type with the cash payment constant; a null order gives
            // false.
            return POSOrder?.PaymentType == POSApp.Common.CommonConstants.PaymentMethod.CashPayment;
        }

        /// <summary>
        /// The result is the amount rounded to one decimal place, midpoint away from zero. For
        /// example, 12.34 gives 12.3 and 12.35 gives 12.4. The added 0.5 is taken back off in that
        /// case.
        /// </summary>
        private decimal RoundToNearestPenny(decimal amount)
        {
            // This rouded value should be in 10 cents, not increment on 5 cents. 
            //Hence, discarding the last two decimals and using a single decimal value for amount calculation as 0.5 (50 cents).


            decimal nearestAmount;

            var decimalValue = (Math.Round(amount, 1, MidpointRounding.AwayFromZero) + 0.5M);
            if (decimalValue > amount)
            {
                nearestAmount = (decimalValue - 0.5M);
            }
            else
            {
                nearestAmount = decimalValue;
            }
            return nearestAmount;
        }

        /// <summary>
        /// True only for a deposit fee with a positive amount; a null amount counts as 0.
        /// </summary>
        public bool HasDepositFee()
        {
            return DepositFee != null && DepositFee.Amount.GetValueOrDefault() > 0;
        }

        /// <summary>
        /// The deposit fee amount, or 0 when there is no fee or no amount.
        /// </summary>
        public decimal DepositFeeAmount()
        {
            return DepositFee?.Amount ?? 0;
        }

        /// <summary>
        /// True only for an additional fee with a positive amount.
        /// </summary>
        public bool HasAdditionalFee()
        {
            return AdditionalFee != null && AdditionalFee.Amount.GetValueOrDefault() > 0;
        }

        /// <summary>
        /// Treats orderTotal as a percentage of the parent total's magnitude, rounded to cents.
        /// Example: 10 and −250 give 2500 / 100 = 25.00. A null or zero value on either side gives
        /// 0.
        /// </summary>
        private decimal CalculateRemittanceOrderTotal(decimal? orderTotal, decimal? parentOrderTotal)
        {
            if (orderTotal == 0 || orderTotal == null || parentOrderTotal == 0 || parentOrderTotal == null)
                return 0m;

            var remitanceTotal = (decimal)orderTotal * Math.Abs((decimal)parentOrderTotal);
            remitanceTotal = (remitanceTotal != 0) ? remitanceTotal / 100 : 0;

            return Math.Round(remitanceTotal, 2, MidpointRounding.AwayFromZero);
        }

        #region Tips

        /// <summary>
        /// Returns the remaining amount owed as a positive number when the due amount is negative,
        /// and 0 when it is zero, positive or null.
        /// </summary>
        private decimal CalculateDueAmount => CalculateTotalDueAmount < 0 ? (decimal)Math.Abs((decimal)CalculateTotalDueAmount) : 0;

        #endregion Tips
        /// <summary>
        /// Returns 0 except for an unsplit table order with no credit received and no deposit fee.
        /// In that case it returns the first transaction with positive cash received, truncated to
        /// an int, so 25.75 gives 25.
        /// </summary>
        public int CalculatePriority()
        {
            if(POSOrder != null && POSOrder.DiningTable.SplitCount == null)
            {
                if(POSOrder.CreditReceivedAmount > 0 || POSOrder.DepositFeeAmount > 0)
                {
                    return 0;
                }
                else if (POSOrder.CompleteTransactionList != null)
                {
                    foreach (var transaction in POSOrder.CompleteTransactionList)
                    {
                        if (transaction.CashReceived > 0)
                        {
                            return (int)transaction.CashReceived;
                        }
                    }
                    return 0;
                }
                else
                    return 0;
            }
            else
            {
                return 0;
            }
        }
    }
}
