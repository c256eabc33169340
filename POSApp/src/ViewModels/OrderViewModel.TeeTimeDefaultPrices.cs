/*
 * Sets the prices of an order line and its combo components so they match a member price and a
 * customer pricing plan. A line without combo components takes that price, less the price of its
 * selected options. For a combo line, the prices the components already carry are subtracted from
 * the target. The remainder is split evenly across the components with a nonzero list price, and
 * the last component absorbs the rounding difference. If the components' old list prices added up
 * to more than the target, the surplus is then taken off cart-fee components, then other-fee
 * components, and the parent line is set to the plan price.
 */
using MahApps.Metro;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.ViewModels.Payment;
using POSApp.Views;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Documents;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls;
using System.Web;
using WebSocketSharp;
using POSApp.Models;
using System.ComponentModel.Design;
using System.Security.Policy;
using System.Windows.Forms;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification

    {
        /// <summary>
        /// Changes menuItem and its ComboOrderDetails in place and returns nothing. MenuItemsList
        /// supplies the CartFee and OtherFee flags, matched by CourseFoodItemDetailID. With
        /// isOnlineBooking set, only fixed-price components count in the first subtraction pass,
        /// though every component with a nonzero list price still takes a share of the split.
        /// </summary>
        private void AssignDefaultTeeTimePricesForMenuItems(OrderDetails menuItem, PriceInfo SelectedCustomerPricingPlans, List<POSApp.Data.DataModels.Menu> MenuItemsList, double? memberPrice, bool isOnlineBooking = false)
        {
            // A null member price counts as 0 and then serves as the target like any other value.
            memberPrice = memberPrice ?? 0;
            decimal updatedUnitListPrice = default, updateSellingPrice = default, indivisualUnitPrice = default, oldUnitListPrice = default, oldSellingPrice = default;
            // Both branches yield the same number, because the else branch runs only when the plan
            // price equals the member price. The three copies start equal: the first two are
            // whittled down for the combo split, while indivisualUnitPrice keeps the untouched
            // target for the surplus check.
            if (memberPrice != SelectedCustomerPricingPlans.Price)
            {
                updatedUnitListPrice = Convert.ToDecimal(memberPrice);
                updateSellingPrice = Convert.ToDecimal(memberPrice);
                indivisualUnitPrice = Convert.ToDecimal(memberPrice);
            }
            else
            {
                updatedUnitListPrice = Convert.ToDecimal(SelectedCustomerPricingPlans.Price);
                updateSellingPrice = Convert.ToDecimal(SelectedCustomerPricingPlans.Price);
                indivisualUnitPrice = Convert.ToDecimal(SelectedCustomerPricingPlans.Price);
            }

            // A null or empty component list falls to the else branch, which prices the line
            // itself.
            if (menuItem.ComboOrderDetails != null && menuItem.ComboOrderDetails.Count > 0)
            {
                var comboItemIds = menuItem.ComboOrderDetails.Select(x => x.CourseFoodItemDetailId).ToList();
                // Every menu item is kept here, so the cart-fee and other-fee lookups below find
                // the items flagged as such.
                var comboItemList = MenuItemsList.SelectMany(x => x.SubCategory).SelectMany(x => x.MenuItems);
                var greenfeesItems = comboItemList.Where(t => t.GreenFee == true).Select(t => t.CourseFoodItemDetailID);
                // First pass: records each component's current prices in its Indivisual fields,
                // sums the old list and selling totals, and subtracts each component's price plus
                // its option prices from the target. Components with a zero list price are skipped
                // here and in the split.
                foreach (var comboItem in menuItem.ComboOrderDetails.Where(x => x.UnitListPrice != 0 && (isOnlineBooking ? x.IsFixedPrice : true)))
                {
                    oldUnitListPrice += comboItem.UnitListPrice ?? 0;
                    oldSellingPrice += comboItem.SellingPrice;
                    comboItem.IndivisualUnitPrice = comboItem.UnitListPrice ?? 0;
                    comboItem.IndivisualSellingPrice = comboItem.SellingPrice;
                    updatedUnitListPrice = updatedUnitListPrice - ((comboItem.UnitListPrice ?? 0) + (comboItem?.SelectedOptions?.Sum(x => x.Price) ?? 0));
                    updateSellingPrice = updateSellingPrice - (comboItem.SellingPrice + (comboItem?.SelectedOptions?.Sum(x => x.UnitPrice) ?? 0));
                }

                // These are the components that share the remainder. Unlike the first pass, this
                // list ignores IsFixedPrice.
                var avaliableValues = menuItem.ComboOrderDetails.Where(x => x.UnitListPrice != 0).ToList();
                var totalRetailPrice = avaliableValues?.Sum(x => x.SelectedOptions?.Sum(y => y.Price)) ?? 0;
                var totalSellingPrice = avaliableValues.Sum(x => x.SelectedOptions?.Sum(y => y.UnitPrice)) ?? 0;

                // Kept unrounded so the loop below can hand the rounding leftover to the last
                // component.
                decimal updatedUnitListPricetemp = updatedUnitListPrice;
                decimal updateSellingPricetemp = updateSellingPrice;
                // Splits what is left of the plan price evenly across the priced components,
                // rounded to cents. With no component of nonzero list price there is nothing to
                // split.
                if (avaliableValues.Count > 0)
                {
                    // Example: a remainder of 10.00 over three components gives 3.33 each. After
                    // the loop the temp holds 0.01, so the last component ends at 3.34.
                    updatedUnitListPrice = Math.Round(updatedUnitListPrice / (avaliableValues?.Count ?? 0), 2, MidpointRounding.AwayFromZero);
                    updateSellingPrice = Math.Round(updateSellingPrice / (avaliableValues?.Count ?? 0), 2, MidpointRounding.AwayFromZero);
                }
                var lastItem = avaliableValues.LastOrDefault();
                foreach (var comboItem in avaliableValues)
                {
                    var updatedRetailPricebyoptions = comboItem?.SelectedOptions?.Sum(x => x.Price) ?? 0;
                    var updatedSellingPricebyOptions = comboItem?.SelectedOptions?.Sum(x => x.UnitPrice) ?? 0;

                    // The share is stored net of the component's option prices, so the share plus
                    // the options makes the component's total. A negative share is clamped to 0,
                    // but the temp still subtracts the unclamped share.
                    comboItem.UnitListPrice = updatedUnitListPrice < 0 ? 0 : updatedUnitListPrice - updatedRetailPricebyoptions;
                    comboItem.SellingPrice = updateSellingPrice < 0 ? 0 : updateSellingPrice - updatedSellingPricebyOptions;
                    comboItem.IndivisualUnitPrice = comboItem.UnitListPrice ?? 0;
                    comboItem.IndivisualSellingPrice = comboItem.SellingPrice;
                    updatedUnitListPricetemp = updatedUnitListPricetemp - updatedUnitListPrice;
                    updateSellingPricetemp = updateSellingPricetemp - updateSellingPrice;
                    // The last component is found by reference, so the leftover and the surplus
                    // reduction run once, after every other component has its share.
                    if (lastItem == comboItem)
                    {
                        comboItem.UnitListPrice = comboItem.UnitListPrice + updatedUnitListPricetemp;
                        comboItem.SellingPrice = comboItem.SellingPrice + updateSellingPricetemp;
                        comboItem.IndivisualUnitPrice = comboItem.UnitListPrice ?? 0;
                        comboItem.IndivisualSellingPrice = comboItem.SellingPrice;
                        // Applies when the components' old list prices summed to more than the
                        // target. For example, an old total of 120 and a target of 100 leave 20 to
                        // take off fee components.
                        if (indivisualUnitPrice < oldUnitListPrice)
                        {
                            decimal newUnitListPrice = default;
                            decimal newSellingPrice = default;
                            newUnitListPrice = oldUnitListPrice - indivisualUnitPrice;
                            // The selling surplus is also measured against the target list price,
                            // not a separate selling target.
                            newSellingPrice = oldSellingPrice - indivisualUnitPrice;
                            if (newUnitListPrice > 0)
                            {
                                var cartFeeItems = comboItemList.Where(x => x.CartFee == true).Select(x => x.CourseFoodItemDetailID);
                                // Cart-fee components absorb the surplus first, in list order.
                                // Each drops no lower than 0, and whatever it could not take
                                // carries on to the next.
                                foreach (var orderCombo in menuItem.ComboOrderDetails.Where(x => cartFeeItems.Contains(x.CourseFoodItemDetailId)).ToList())
                                {
                                    var oldRetailPriceforCombo = orderCombo.UnitListPrice ?? 0;
                                    var oldSellingPriceforCombo = orderCombo.SellingPrice;
                                    // With 20 to remove and a cart fee of 15, the fee becomes 0
                                    // and 5 carries over. With a fee of 25, it becomes 5 and
                                    // nothing carries over.
                                    orderCombo.UnitListPrice = newUnitListPrice > oldRetailPriceforCombo ? 0 : oldRetailPriceforCombo - newUnitListPrice;
                                    orderCombo.SellingPrice = newSellingPrice > oldSellingPriceforCombo ? 0 : oldSellingPriceforCombo - newSellingPrice;
                                    orderCombo.IndivisualUnitPrice = orderCombo.UnitListPrice ?? 0;
                                    orderCombo.IndivisualSellingPrice = orderCombo.SellingPrice;
                                    newUnitListPrice = newUnitListPrice > oldRetailPriceforCombo ? newUnitListPrice - oldRetailPriceforCombo : 0;
                                    newSellingPrice = newSellingPrice > oldSellingPriceforCombo ? newSellingPrice - oldSellingPriceforCombo : 0;
                                    // The loop stops on the list-price surplus alone, so any
                                    // selling surplus still left goes no further.
                                    if (newUnitListPrice == 0)
                                        break;
                                }

                                // Only a list-price surplus left after every cart-fee component
                                // reaches the other-fee components.
                                if (newUnitListPrice > 0)
                                {
                                    // change other items value
                                    var otherItems = comboItemList.Where(x => x.OtherFee == true).Select(x => x.CourseFoodItemDetailID);
                                    // Other-fee components take what remains, cheapest list price
                                    // first, under the same floor-at-zero and carry-over rule.
                                    foreach (var orderCombo in menuItem.ComboOrderDetails.Where(x => otherItems.Contains(x.CourseFoodItemDetailId)).OrderBy(t => t.UnitListPrice).ToList())
                                    {
                                        var oldRetailPriceforCombo = orderCombo.UnitListPrice ?? 0;
                                        var oldSellingPriceforCombo = orderCombo.SellingPrice;
                                        orderCombo.UnitListPrice = newUnitListPrice > oldRetailPriceforCombo ? 0 : oldRetailPriceforCombo - newUnitListPrice;
                                        orderCombo.SellingPrice = newSellingPrice > oldSellingPriceforCombo ? 0 : oldSellingPriceforCombo - newSellingPrice;
                                        orderCombo.IndivisualUnitPrice = orderCombo.UnitListPrice ?? 0;
                                        orderCombo.IndivisualSellingPrice = orderCombo.SellingPrice;
                                        newUnitListPrice = newUnitListPrice > oldRetailPriceforCombo ? newUnitListPrice - oldRetailPriceforCombo : 0;
                                        newSellingPrice = newSellingPrice > oldSellingPriceforCombo ? newSellingPrice - oldSellingPriceforCombo : 0;
                                        if (newUnitListPrice == 0)
                                            break;
                                    }
                                }
                            }
                        }

                    }

                }
                // The parent line carries the plan price itself, not the member price used for the
                // split, and its Amount equals that price.
                menuItem.UnitListPrice = Convert.ToDecimal(SelectedCustomerPricingPlans.Price);
                menuItem.SellingPrice = Convert.ToDecimal(SelectedCustomerPricingPlans.Price);
                menuItem.IndivisualUnitPrice = menuItem.UnitListPrice ?? 0;
                menuItem.IndivisualSellingPrice = menuItem.SellingPrice;
                menuItem.Amount = Convert.ToDecimal(SelectedCustomerPricingPlans.Price);
            }
            else
            {
                // The line's own price is stored net of its option prices, so price plus options
                // equals the target.
                menuItem.UnitListPrice = updatedUnitListPrice - (menuItem?.SelectedOptions?.Sum(x => x.Price) ?? 0);
                menuItem.SellingPrice = updateSellingPrice - (menuItem?.SelectedOptions?.Sum(x => x.UnitPrice) ?? 0);
                menuItem.IndivisualUnitPrice = menuItem.UnitListPrice ?? 0;
                menuItem.IndivisualSellingPrice = menuItem.SellingPrice;
                // Amount uses the selling figure net of options, the same value as SellingPrice.
                menuItem.Amount = updateSellingPrice - (menuItem?.SelectedOptions?.Sum(x => x.UnitPrice) ?? 0);
            }
        }

    }
}
