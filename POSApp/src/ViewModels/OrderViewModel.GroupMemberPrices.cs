/*
 * Recalculates one tee-booking group member's list price, discount, discount selection and loyalty
 * points, and adds to running totals held on the view model. A member with tee-time inventory is
 * priced from its combo order details when there are any, or else from the inventory line itself;
 * a member without inventory is priced from its own UnitPrice and Price. Each call adds to
 * defaultTeeBookingPrice and _loyaltyTotal rather than resetting them, and it can set
 * anyInvalidItemforLoyalty and shouldRefreshItems to true but never back to false.
 */
using POSApp.Data.DataModels;
using POSApp.Models;
using POSApp.ViewModels.Payment;
using System;
using System.ComponentModel.Composition;
using System.Linq;

namespace POSApp.ViewModels {
    public partial class OrderViewModel : PaymentBaseViewModel , IPartImportsSatisfiedNotification {
        /// <summary>
        /// Returns the booking total from UpdateTeeTimeInventoryBookingTotal when inventory exists,
        /// otherwise the member's UnitPrice; the list price and discount computed here are stored
        /// on the member, not returned.
        /// </summary>
        private double? RecalculatePricesTeeBookingGroupMember(TeeBookingGroupMember teeBookingGroupMember) {
            // Cleared so the per-member sums below start fresh; it stays null when no item carries
            // loyalty points.
            teeBookingGroupMember.LoyaltyPoint = null;
            double? price = 0.0;
            if (teeBookingGroupMember.TeeTimeInventory != null) {
                // This value only feeds the returned price and does not depend on the list prices
                // worked out below.
                var itemToalAmount = UpdateTeeTimeInventoryBookingTotal(teeBookingGroupMember.TeeTimeInventory);
                price = Convert.ToDouble(itemToalAmount);
                if (teeBookingGroupMember.TeeTimeInventory.ComboOrderDetails != null && teeBookingGroupMember.TeeTimeInventory.ComboOrderDetails.Count > 0) {
                    var subTotal = 0.0m;
                    foreach (var comboItem in teeBookingGroupMember.TeeTimeInventory.ComboOrderDetails) {
                        // A selling price above the undiscounted total is treated as the list
                        // price with no discount. Example: unit price 20, quantity 2, selling
                        // price 35 gives list price 40 and discount 5; a selling price of 45 gives
                        // list price 45 and discount 0.
                        if (comboItem.SellingPrice > comboItem.IndivisualUnitPrice * comboItem.Quantity) {
                            comboItem.DiscountAmount = 0.00m;
                            comboItem.UnitListPrice = comboItem.SellingPrice;
                            this.RaisePropertyChanged("UnitListPrice");
                        } else {
                            comboItem.UnitListPrice = comboItem.IndivisualUnitPrice * comboItem.Quantity;
                            comboItem.DiscountAmount = comboItem.UnitListPrice - Convert.ToDecimal(comboItem.SellingPrice);
                        }
                        // Option prices are multiplied by the combo item's quantity here, but
                        // optionsPrice below adds them once each, so the booking total and the member's
                        // list price can differ when quantity is above 1.
                        subTotal += (comboItem.UnitListPrice.GetValueOrDefault() + comboItem.SelectedOptions.Sum(menuItemOption => (menuItemOption.Price.GetValueOrDefault() * comboItem.Quantity)));
                        // One combo item without loyalty points marks the whole group as not
                        // loyalty-eligible, but points from the other items are still added.
                        if (comboItem.LoyaltyPoint.HasValue) {
                            // loyalty total for  group
                            _loyaltyTotal = (_loyaltyTotal ?? 0) + comboItem.LoyaltyPoint.Value;
                            // loyalty total for  group member
                            teeBookingGroupMember.LoyaltyPoint = (teeBookingGroupMember.LoyaltyPoint ?? 0) + comboItem.LoyaltyPoint.Value;
                        } else {
                            anyInvalidItemforLoyalty = true;
                        }
                    }
                    // Accumulates across every member priced by this method.
                    defaultTeeBookingPrice = defaultTeeBookingPrice + Convert.ToDouble(subTotal);
                    var optionsPrice = teeBookingGroupMember?.TeeTimeInventory?.ComboOrderDetails?.SelectMany(a => a.SelectedOptions)?.Sum(s => s.Price) ?? 0.0m;
                    var optionsDiscount = teeBookingGroupMember?.TeeTimeInventory?.ComboOrderDetails?.SelectMany(a => a.SelectedOptions)?.Sum(s => s.Discount) ?? 0.0m;
                    // The member's list price is the sum of the combo list prices plus each option
                    // price counted once.
                    teeBookingGroupMember.UnitListPrice = Convert.ToDouble(teeBookingGroupMember.TeeTimeInventory.ComboOrderDetails.Sum(s => s.UnitListPrice ?? 0.0m) + optionsPrice);
                    teeBookingGroupMember.DiscountAmount = Convert.ToDouble(teeBookingGroupMember.TeeTimeInventory.ComboOrderDetails.Sum(s => s.DiscountAmount ?? 0.0m) + optionsDiscount);
                } else {
                    // Same rule as for combo items, applied to the single inventory line using
                    // ItemQuantity.
                    if (teeBookingGroupMember.TeeTimeInventory.SellingPrice > teeBookingGroupMember.TeeTimeInventory.IndivisualUnitPrice * teeBookingGroupMember.TeeTimeInventory.ItemQuantity) {
                        teeBookingGroupMember.TeeTimeInventory.DiscountAmount = 0.00m;
                        teeBookingGroupMember.TeeTimeInventory.UnitListPrice = teeBookingGroupMember.TeeTimeInventory.SellingPrice;
                        this.RaisePropertyChanged("UnitListPrice");
                    } else {
                        teeBookingGroupMember.TeeTimeInventory.UnitListPrice = teeBookingGroupMember.TeeTimeInventory.IndivisualUnitPrice * teeBookingGroupMember.TeeTimeInventory.ItemQuantity;
                        teeBookingGroupMember.TeeTimeInventory.DiscountAmount = teeBookingGroupMember.TeeTimeInventory.UnitListPrice - teeBookingGroupMember.TeeTimeInventory.SellingPrice;
                    }

                    // Here too option prices are multiplied by quantity for the running total,
                    // while the member's list price below adds them once.
                    var subTotal = teeBookingGroupMember.TeeTimeInventory.UnitListPrice.GetValueOrDefault() + teeBookingGroupMember.TeeTimeInventory.SelectedOptions.Sum(menuItemOption => (menuItemOption.Price.GetValueOrDefault() * teeBookingGroupMember.TeeTimeInventory.ItemQuantity));
                    defaultTeeBookingPrice = defaultTeeBookingPrice + Convert.ToDouble(subTotal);
                    var optionsPrice = teeBookingGroupMember?.TeeTimeInventory?.SelectedOptions?.Sum(s => s.Price) ?? 0.0m;
                    var optionsDiscount = teeBookingGroupMember?.TeeTimeInventory?.SelectedOptions?.Sum(s => s.Discount) ?? 0.0m;
                    teeBookingGroupMember.UnitListPrice = Convert.ToDouble(teeBookingGroupMember.TeeTimeInventory.UnitListPrice + optionsPrice);
                    teeBookingGroupMember.DiscountAmount = Convert.ToDouble(teeBookingGroupMember.TeeTimeInventory.DiscountAmount + optionsDiscount);

                    // total loyalty for group
                    if (teeBookingGroupMember.TeeTimeInventory.TotalLoyaltyPoint.HasValue) {
                        _loyaltyTotal = (_loyaltyTotal ?? 0) + teeBookingGroupMember.TeeTimeInventory.TotalLoyaltyPoint ?? 0;
                        // loyalty total for  group member
                        teeBookingGroupMember.LoyaltyPoint = (teeBookingGroupMember.LoyaltyPoint ?? 0) + (decimal?)teeBookingGroupMember.TeeTimeInventory.TotalLoyaltyPoint;
                    } else {
                        anyInvalidItemforLoyalty = true;
                    }
                }

                // The list price and discount are passed as strings; the first result is the
                // discount to apply and the last is the one to display, so one result fills both.
                teeBookingGroupMember.SelectedDiscoutToBeApplied = this.discountPercentageOrder.GetDiscountPercentage(teeBookingGroupMember.UnitListPrice.ToString(), null, teeBookingGroupMember.DiscountAmount.ToString()).FirstOrDefault();
                teeBookingGroupMember.SelectedDiscoutToBeShown = this.discountPercentageOrder.GetDiscountPercentage(teeBookingGroupMember.UnitListPrice.ToString(), null, teeBookingGroupMember.DiscountAmount.ToString()).LastOrDefault();

                // Set on every path so the item list is refreshed after any recalculation.
                shouldRefreshItems = true;
            } else {
                // Without inventory, the larger of UnitPrice and Price becomes the list price.
                // Example: Price 50 and UnitPrice 42.5 give list price 50 and discount 7.5;
                // UnitPrice 55 and Price 50 give list price 55 and discount 0.
                if (teeBookingGroupMember.UnitPrice > teeBookingGroupMember.Price) {
                    teeBookingGroupMember.UnitListPrice = teeBookingGroupMember.UnitPrice;
                    teeBookingGroupMember.DiscountAmount = 0.0;
                    this.RaisePropertyChanged("Price");
                } else {
                    teeBookingGroupMember.UnitListPrice = teeBookingGroupMember.Price;
                    // The discount is rounded to two places, with midpoints rounded away from
                    // zero.
                    teeBookingGroupMember.DiscountAmount = Math.Round(teeBookingGroupMember.UnitListPrice.GetValueOrDefault(0.0) - teeBookingGroupMember.UnitPrice.GetValueOrDefault(0.0), 2, MidpointRounding.AwayFromZero);
                }

                teeBookingGroupMember.SelectedDiscoutToBeApplied = this.discountPercentageOrder.GetDiscountPercentage(teeBookingGroupMember.UnitListPrice.ToString(), null, teeBookingGroupMember.DiscountAmount.ToString()).FirstOrDefault();
                teeBookingGroupMember.SelectedDiscoutToBeShown = this.discountPercentageOrder.GetDiscountPercentage(teeBookingGroupMember.UnitListPrice.ToString(), null, teeBookingGroupMember.DiscountAmount.ToString()).LastOrDefault();

                // The running total takes the list price, not the discounted UnitPrice that is
                // returned.
                defaultTeeBookingPrice = defaultTeeBookingPrice + teeBookingGroupMember.UnitListPrice.GetValueOrDefault();
                shouldRefreshItems = true;
                price = teeBookingGroupMember.UnitPrice;

                // A member without inventory always makes the group ineligible for loyalty.
                anyInvalidItemforLoyalty = true;
            }

            return price;
        }
    }
}
