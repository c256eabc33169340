/*
 * Prices and taxes tee-time group checkins and punch cards for the order screen, and clears the
 * billing flag on combo components that match a group member's pricing plan.
 * CalculateTotalPriceForTeeTimeGrouping works out list price, discount and loyalty points for one
 * checkin. It adds its results into the shared fields groupBookingCheckinsTotal,
 * defaultTeeGroupBookingPrice and _loyaltyTotal, and sets anyInvalidItemforLoyalty and
 * shouldRefreshItems. The two tax methods write TaxAmount back onto each punch card rate and its
 * tee-time inventory as they compute it. Both take the tax-exempt shortcut when TaxExempt is
 * "All".
 */
using Microsoft.Practices.ServiceLocation;
using POSApp.Common;
using POSApp.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using POSApp.Data.DataModels;
using POSApp.Models;
using POSApp.ViewModels.Payment;
using POSApp.ViewModels.Settings;
using System.Windows;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;
using ComboBox = System.Windows.Controls.ComboBox;
using MenuItem = POSApp.Models.MenuItem;
using Settings = POSApp.Properties.Settings;
using POSApp.Views;
using POSApp.Data;
using System.Net.NetworkInformation;
using POSApp.Services;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel : Payment.PaymentBaseViewModel, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Returns the checkin's booking total: UpdateTeeTimeInventoryBookingTotal's result when it
        /// has an inventory, otherwise its UnitTotalPrice. The shared order fields are only ever
        /// added to here, so they hold running sums across calls until something else resets them.
        /// </summary>
        private decimal? CalculateTotalPriceForTeeTimeGrouping(POSApp.Data.DataModels.TeeGroupBookingCheckin teeBookingCheckins)
        {
            // Only the checkin's own points are cleared, so pricing the same checkin again does
            // not double them; _loyaltyTotal is not cleared.
            teeBookingCheckins.LoyaltyPoint = null;
            decimal? TotalChunk = 0;
            if (teeBookingCheckins.TeeTimeInventory != null)
            {
                var TeeTimeTotal = UpdateTeeTimeInventoryBookingTotal(teeBookingCheckins.TeeTimeInventory);
                TotalChunk = Convert.ToDecimal(TeeTimeTotal);
                groupBookingCheckinsTotal += Convert.ToDecimal(TeeTimeTotal);

                // A combo is priced component by component; a plain inventory item is priced as
                // one line in the else branch.
                if (teeBookingCheckins.TeeTimeInventory.ComboOrderDetails != null && teeBookingCheckins.TeeTimeInventory.ComboOrderDetails.Count > 0)
                {
                    var comboTotel = 0M;
                    foreach (var comboItem in teeBookingCheckins.TeeTimeInventory.ComboOrderDetails)
                    {
                        // A selling price above the per-unit price times quantity is billed as the
                        // list price with no discount. Otherwise the gap is the discount. Example:
                        // unit 20, quantity 2, selling 35 gives list 40 and discount 5; selling 45
                        // gives list 45 and discount 0.
                        if (comboItem.SellingPrice > (comboItem.IndivisualUnitPrice * comboItem.Quantity))
                        {
                            comboItem.DiscountAmount = 0.00M;
                            comboItem.UnitListPrice = comboItem.SellingPrice;
                            RaisePropertyChanged("UnitListPrice");
                        }
                        else
                        {
                            comboItem.UnitListPrice = comboItem.IndivisualUnitPrice * comboItem.Quantity;
                            comboItem.DiscountAmount = (comboItem.UnitListPrice ?? 0) - comboItem.SellingPrice;
                        }
                        // Option prices are multiplied by the component's quantity: list 40 with
                        // one 3.00 option at quantity 2 adds 46.
                        comboTotel += (comboItem.UnitListPrice ?? 0) + comboItem.SelectedOptions.Sum(menuItemOption => (menuItemOption.Price ?? 0) * comboItem.Quantity);
                        // One component without loyalty points marks the whole order as not fully
                        // eligible, but the points of the other components still count.
                        if (comboItem.LoyaltyPoint != null)
                        {
                            _loyaltyTotal = (_loyaltyTotal ?? 0) + comboItem.LoyaltyPoint.Value;
                            teeBookingCheckins.LoyaltyPoint = (teeBookingCheckins.LoyaltyPoint ?? 0) + comboItem.LoyaltyPoint.Value;
                        }
                        else
                        {
                            anyInvalidItemforLoyalty = true;
                        }
                    }
                    defaultTeeGroupBookingPrice = defaultTeeGroupBookingPrice + Convert.ToDecimal(comboTotel);
                    // Option prices and discounts are summed across every component without
                    // component quantity, then scaled by the inventory's ItemQuantity. Null prices
                    // are skipped by the nullable Sum, and a null chain gives 0.
                    var finalComboTotel = teeBookingCheckins?.TeeTimeInventory?.ComboOrderDetails?.SelectMany(a => a.SelectedOptions).Sum(s => s.Price) ?? 0;
                    var finalComboDiscount = teeBookingCheckins?.TeeTimeInventory?.ComboOrderDetails?.SelectMany(a => a.SelectedOptions).Sum(s => s.Discount) ?? 0;
                    var scaledOptionPrice = finalComboTotel * teeBookingCheckins.TeeTimeInventory.ItemQuantity;
                    var scaledOptionDiscount = finalComboDiscount * teeBookingCheckins.TeeTimeInventory.ItemQuantity;

                    // Checkin list price is the sum of component list prices plus the scaled
                    // options. Example: components at 40 and 25, options totalling 3, ItemQuantity
                    // 2 give 71.
                    teeBookingCheckins.UnitListPrice = Convert.ToDecimal(teeBookingCheckins.TeeTimeInventory.ComboOrderDetails.Sum(s => s.UnitListPrice ?? 0) + scaledOptionPrice);
                    teeBookingCheckins.DiscountAmount = Convert.ToDecimal(teeBookingCheckins.TeeTimeInventory.ComboOrderDetails.Sum(s => s.DiscountAmount ?? 0) + scaledOptionDiscount);
                }
                else
                {
                    // Same rule as for combo components, using the inventory's ItemQuantity as the
                    // multiplier.
                    if (teeBookingCheckins.TeeTimeInventory.SellingPrice > (teeBookingCheckins.TeeTimeInventory.IndivisualUnitPrice * teeBookingCheckins.TeeTimeInventory.ItemQuantity))
                    {
                        teeBookingCheckins.TeeTimeInventory.DiscountAmount = 0.00M;
                        teeBookingCheckins.TeeTimeInventory.UnitListPrice = teeBookingCheckins.TeeTimeInventory.SellingPrice;
                        RaisePropertyChanged("UnitListPrice");
                    }
                    else
                    {
                        teeBookingCheckins.TeeTimeInventory.UnitListPrice = teeBookingCheckins.TeeTimeInventory.IndivisualUnitPrice * teeBookingCheckins.TeeTimeInventory.ItemQuantity;
                        teeBookingCheckins.TeeTimeInventory.DiscountAmount = teeBookingCheckins.TeeTimeInventory.UnitListPrice - teeBookingCheckins.TeeTimeInventory.SellingPrice;
                    }
                    // Unlike the combo path, this value feeds only defaultTeeGroupBookingPrice.
                    // The checkin's own price comes from the scaled option sums below.
                    var totalPrice = (teeBookingCheckins.TeeTimeInventory.UnitListPrice ?? 0) + teeBookingCheckins.TeeTimeInventory.SelectedOptions.Sum(menuItemOption => (menuItemOption.Price ?? 0) * teeBookingCheckins.TeeTimeInventory.ItemQuantity);
                    defaultTeeGroupBookingPrice = defaultTeeGroupBookingPrice + Convert.ToDecimal(totalPrice);
                    var finalTotalPrice = teeBookingCheckins?.TeeTimeInventory?.SelectedOptions.Sum(s => s.Price) ?? 0;
                    var finalTotalDiscount = teeBookingCheckins?.TeeTimeInventory?.SelectedOptions.Sum(s => s.Discount) ?? 0;
                    var scaledOptionPrice = finalTotalPrice * teeBookingCheckins.TeeTimeInventory.ItemQuantity;
                    var scaledOptionDiscount = finalTotalDiscount * teeBookingCheckins.TeeTimeInventory.ItemQuantity;
                    teeBookingCheckins.UnitListPrice = Convert.ToDecimal(teeBookingCheckins.TeeTimeInventory.UnitListPrice + scaledOptionPrice);
                    teeBookingCheckins.DiscountAmount = Convert.ToDecimal(teeBookingCheckins.TeeTimeInventory.DiscountAmount + scaledOptionDiscount);
                    // The order total gets the inventory's LoyaltyPoint while the checkin gets its
                    // TotalLoyaltyPoint. That TotalLoyaltyPoint.Value call requires a value
                    // whenever LoyaltyPoint is set.
                    if (teeBookingCheckins.TeeTimeInventory.LoyaltyPoint != null)
                    {
                        _loyaltyTotal = (_loyaltyTotal ?? 0) + teeBookingCheckins.TeeTimeInventory.LoyaltyPoint.Value;
                        teeBookingCheckins.LoyaltyPoint = (teeBookingCheckins.LoyaltyPoint ?? 0) + teeBookingCheckins.TeeTimeInventory.TotalLoyaltyPoint.Value;
                    }
                    else
                    {
                        anyInvalidItemforLoyalty = true;
                    }
                }

                // The same list price and discount strings are evaluated twice; the first entry of
                // the result becomes the applied discount and the last the displayed one.
                teeBookingCheckins.SelectedDiscoutToBeApplied = discountPercentageOrder.GetDiscountPercentage(teeBookingCheckins.UnitListPrice.ToString(), null, teeBookingCheckins.DiscountAmount.ToString()).FirstOrDefault();
                teeBookingCheckins.SelectedDiscoutToBeShown = discountPercentageOrder.GetDiscountPercentage(teeBookingCheckins.UnitListPrice.ToString(), null, teeBookingCheckins.DiscountAmount.ToString()).LastOrDefault();
                shouldRefreshItems = true;
            }
            else
            {
                // Without an inventory the checkin's own totals decide: UnitTotalPrice above Total
                // means a discount. Example: 50.00 against 42.50 gives list 50.00 and discount
                // 7.50, rounded to cents away from zero.
                if ((teeBookingCheckins.UnitTotalPrice > teeBookingCheckins.Total))
                {
                    teeBookingCheckins.UnitListPrice = teeBookingCheckins.UnitTotalPrice;
                    teeBookingCheckins.DiscountAmount = Math.Round(teeBookingCheckins.UnitTotalPrice - teeBookingCheckins.Total, 2, MidpointRounding.AwayFromZero);
                    RaisePropertyChanged("Total");
                }
                else
                {
                    teeBookingCheckins.UnitListPrice = teeBookingCheckins.Total;
                    teeBookingCheckins.DiscountAmount = 0;
                }
                teeBookingCheckins.SelectedDiscoutToBeApplied = discountPercentageOrder.GetDiscountPercentage(teeBookingCheckins.UnitListPrice.ToString(), null, teeBookingCheckins.DiscountAmount.ToString()).FirstOrDefault();
                teeBookingCheckins.SelectedDiscoutToBeShown = discountPercentageOrder.GetDiscountPercentage(teeBookingCheckins.UnitListPrice.ToString(), null, teeBookingCheckins.DiscountAmount.ToString()).LastOrDefault();

                defaultTeeGroupBookingPrice = defaultTeeGroupBookingPrice + teeBookingCheckins.UnitListPrice;
                // The returned chunk is the undiscounted UnitTotalPrice, while
                // groupBookingCheckinsTotal gets the discounted Total.
                TotalChunk = teeBookingCheckins.UnitTotalPrice;
                groupBookingCheckinsTotal += teeBookingCheckins.Total;
                shouldRefreshItems = true;
                // Checkins without an inventory carry no loyalty points, so they always mark the
                // order as not fully eligible.
                anyInvalidItemforLoyalty = true;

            }
            return TotalChunk;
        }

        /// <summary>
        /// Sums tax over rates that have no usage strategy; rates with a strategy are taxed one at
        /// a time through CalculateCompPriceTax. Every rate in the filter has its TaxAmount
        /// overwritten as a side effect of the sum.
        /// </summary>
        private decimal? CalculateTaxAmount(PunchCard punchcard)
        {
            return punchcard.PunchCardRates.Where(s => (!s.PunchCardRateUsageStrategyId.HasValue))
                        .Sum(rate =>
                        {
                            int taxDecimalFactor = 100;
                            // Full exemption zeroes the rate and hands its inventory to
                            // UpdateTeeTimeInventoryTaxExempt, skipping all tax group lookups.
                            if (TaxExempt == "All")
                            {
                                rate.TaxAmount = decimal.Zero;
                                if (rate?.TeeTimeInventory != null)
                                {
                                    UpdateTeeTimeInventoryTaxExempt(rate.TeeTimeInventory);
                                }
                                return rate.TaxAmount;
                            }
                            if (rate.TeeTimeInventory != null)
                            {
                                decimal comboTaxTotal = 0;
                                rate.TaxAmount = decimal.Zero;
                                // Each combo component with a tax group gets fresh tax lines, and
                                // their sum is rounded to cents with banker's rounding before
                                // being added. Components without a group add nothing and keep
                                // their previous TaxAmount.
                                if (rate.TeeTimeInventory.ComboOrderDetails != null && rate.TeeTimeInventory.ComboOrderDetails.Count > 0)
                                {
                                    foreach (var comboOrderTaxTotal in rate.TeeTimeInventory.ComboOrderDetails)
                                    {
                                        decimal taxAmount = decimal.Zero;
                                        if (comboOrderTaxTotal.TaxGroup != null)
                                        {
                                            comboOrderTaxTotal.OrderLineItemTax = LoadComboOrderLineItemTax(comboOrderTaxTotal);
                                            if (comboOrderTaxTotal.OrderLineItemTax != null && comboOrderTaxTotal.OrderLineItemTax.Count > 0)
                                            {
                                                taxAmount = Math.Round(comboOrderTaxTotal.OrderLineItemTax
                                                             .Sum(x => x.TaxAmount).GetValueOrDefault(), 2,
                                                             MidpointRounding.ToEven);
                                            }
                                            comboOrderTaxTotal.TaxAmount = taxAmount;
                                        }
                                        comboTaxTotal += taxAmount;
                                    }

                                    rate.TeeTimeInventory.TaxAmount = comboTaxTotal;
                                    rate.TaxAmount = comboTaxTotal;
                                }
                                else if (rate.TeeTimeInventory.TaxGroup != null)
                                {
                                    rate.TeeTimeInventory.OrderLineItemTax = LoadOrderLineItemTax(rate.TeeTimeInventory);
                                    if (rate.TeeTimeInventory.OrderLineItemTax != null && rate.TeeTimeInventory.OrderLineItemTax.Count > 0)
                                    {
                                        comboTaxTotal = Math.Round(rate.TeeTimeInventory.OrderLineItemTax
                                                        .Sum(x => x.TaxAmount).GetValueOrDefault(), 2, MidpointRounding.ToEven);
                                    }
                                    rate.TeeTimeInventory.TaxAmount = comboTaxTotal;
                                    rate.TaxAmount = comboTaxTotal;
                                }
                            }
                            else
                            {
                                // A rate without inventory uses the default tee-time tax
                                // percentage from settings, with quantity taken as 1 when unset.
                                // Example: rate 45.00 at 8 percent, quantity 2, gives 3.60 × 2 =
                                // 7.20; a null rate gives 0.
                                rate.TaxAmount = Math.Round(((rate.Rate * Convert.ToDecimal(ApplicationData.Instance.Settings.DefaultTeeTimeTax) / (taxDecimalFactor)) ?? 0) * (rate.Quantity.GetValueOrDefault(1)), 2, MidpointRounding.AwayFromZero);
                            }
                            return rate.TaxAmount;
                        }
                    );
        }

        /// <summary>
        /// Computes tax for the one rate whose usage strategy and Id both match; a null
        /// UsageStrategyId matches nothing because the filter requires a strategy.
        /// </summary>
        private decimal? CalculateCompPriceTax(PunchCard punchcard, long? UsageStrategyId, long rateId)
        {
            // The filter already requires an inventory, so this method has no default-percentage
            // branch like CalculateTaxAmount.
            return punchcard.PunchCardRates.Where(s => (s.PunchCardRateUsageStrategyId != null && s.TeeTimeInventory != null && s.PunchCardRateUsageStrategyId == UsageStrategyId && s.Id == rateId))
                .Select(rate =>
                {
                    if (TaxExempt == "All")
                    {
                        rate.TaxAmount = decimal.Zero;
                        if (rate?.TeeTimeInventory != null)
                        {
                            UpdateTeeTimeInventoryTaxExempt(rate.TeeTimeInventory);
                        }
                        return rate.TaxAmount;
                    }
                    if (rate.TeeTimeInventory != null)
                    {
                        decimal comboTaxTotal = 0;
                        rate.TaxAmount = decimal.Zero;
                        if (rate.TeeTimeInventory.ComboOrderDetails != null && rate.TeeTimeInventory.ComboOrderDetails.Count > 0)
                        {
                            foreach (var comboOrderTaxTotal in rate.TeeTimeInventory.ComboOrderDetails)
                            {
                                decimal taxAmount = decimal.Zero;
                                if (comboOrderTaxTotal.TaxGroup != null)
                                {
                                    comboOrderTaxTotal.OrderLineItemTax = LoadComboOrderLineItemTax(comboOrderTaxTotal);
                                    if (comboOrderTaxTotal.OrderLineItemTax != null && comboOrderTaxTotal.OrderLineItemTax.Count > 0)
                                    {
                                        taxAmount = Math.Round(comboOrderTaxTotal.OrderLineItemTax
                                                     .Sum(x => x.TaxAmount).GetValueOrDefault(), 2,
                                                     MidpointRounding.ToEven);
                                    }
                                    comboOrderTaxTotal.TaxAmount = taxAmount;
                                }
                                comboTaxTotal += taxAmount;
                            }

                            rate.TeeTimeInventory.TaxAmount = comboTaxTotal;
                            rate.TaxAmount = comboTaxTotal;
                        }
                        else if (rate.TeeTimeInventory.TaxGroup != null)
                        {
                            rate.TeeTimeInventory.OrderLineItemTax = LoadOrderLineItemTax(rate.TeeTimeInventory);
                            if (rate.TeeTimeInventory.OrderLineItemTax != null && rate.TeeTimeInventory.OrderLineItemTax.Count > 0)
                            {
                                comboTaxTotal = Math.Round(rate.TeeTimeInventory.OrderLineItemTax
                                                .Sum(x => x.TaxAmount).GetValueOrDefault(), 2, MidpointRounding.ToEven);
                            }
                            rate.TeeTimeInventory.TaxAmount = comboTaxTotal;
                            rate.TaxAmount = comboTaxTotal;
                        }
                    }
                    return rate.TaxAmount;
                }).FirstOrDefault();
        }

        /// <summary>
        /// The menu items of the selected course's menus, the ones the register shows; null without
        /// menus.
        /// </summary>
        private IEnumerable<MenuItem> restaurantMenuItems => ApplicationData.Instance.SelectedCourse?.Menus?.SelectMany(x => x.SubCategory).SelectMany(s => s.MenuItems);

        /// <summary>
        /// Clears IsBillingItem on every component of the course's combo menu items whose
        /// CourseFoodItemDetailID equals the member's selected pricing plan's CourseFoodItemId.
        /// </summary>
        private void RemoveBillingMethodForSameMember(Data.DataModels.TeeBookingGroupMember member)
        {
            // The property is rebuilt from ApplicationData on each access, so this check and the
            // next line query the selected course separately.
            if (restaurantMenuItems != null)
            {
                var currentUIComboList = restaurantMenuItems.OfType<ComboMenuItem>();
                // Where returns a lazy sequence, never null. Count() enumerates it once and ToList
                // enumerates it again before the flags are set.
                var selectedUIDefaultComboItem = currentUIComboList.SelectMany(m => m.Items).Where(m => m.CourseFoodItemDetailID == member.SelectedCustomerPricingPlans.CourseFoodItemId);
                if (selectedUIDefaultComboItem != null && selectedUIDefaultComboItem.Count() > 0)
                    selectedUIDefaultComboItem?.ToList().ForEach(f => { f.IsBillingItem = false; });
            }
        }
    }
}
