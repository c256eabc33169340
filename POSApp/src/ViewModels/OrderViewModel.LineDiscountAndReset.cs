/*
 * Applies a percentage discount to an order line, resets and refreshes the order's item
 * collections, and computes the order's undiscounted total. ApplyDiscountToTeeTimeInventory writes
 * selling price, list price and discount amount onto an OrderDetails line, or onto each combo
 * member and then sums them into the parent. ResetPrice restores every collection's prices and
 * then recomputes totals through UpdateTotal. RefreshCollection re-adds a collection's items and
 * then reapplies the order-level discount and tax-exempt visibility flags. CalculateDefaultTotal
 * adds up list prices, option prices, tee times, vouchers, group check-ins and memberships without
 * any discount.
 */
using POSApp.Extensions;
using POSApp.Models;
using POSApp.ViewModels.Payment;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

namespace POSApp.ViewModels {
    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification {
        /// <summary>
        /// Combo lines are priced member by member and the method returns early, so the single-line
        /// path below, including the discount labels, runs only for lines without combo members.
        /// </summary>
        public void ApplyDiscountToTeeTimeInventory(OrderDetails orderDetails, decimal percentageDiscount, bool isOnline = false) {
            if (orderDetails.ComboOrderDetails != null && orderDetails.ComboOrderDetails.Count > 0) {
                decimal? priceDiff = 0;
                decimal? floorPrice = 0;

                foreach (var menuItemObj in orderDetails.ComboOrderDetails) {
                    // The discount amount is taken from the member before its option prices are
                    // overwritten below.
                    priceDiff = menuItemObj.GetPercentageDiscount(percentageDiscount);
                    menuItemObj.SelectedOptionCategories.ForEach(m => {
                        m.MenuOption.ForEach(x => {
                            x.UnitPrice = x.GetDiscountedPrice(percentageDiscount);
                            // Option totals use the combo member's Quantity, while the single-line
                            // path uses the parent's ItemQuantity.
                            x.TotalPrice = x.GetDiscountedPrice(percentageDiscount) * menuItemObj.Quantity;
                            x.Discount = x.GetPercentageDiscount(percentageDiscount);
                        });
                    });
                    // With a floor price set, the discount is subtracted as returned, without the
                    // cap used in the else branch.
                    if (menuItemObj.DiscountedFloorPrice.HasValue) {
                        floorPrice = ((menuItemObj.IndivisualUnitPrice * menuItemObj.Quantity) - (priceDiff ?? 0));
                        menuItemObj.SellingPrice = Math.Round(floorPrice ?? 0, 2, MidpointRounding.AwayFromZero);
                    }
                    else {
                        // The discount is capped at the list total, so the selling price stops at
                        // zero. For example, unit 20 × quantity 2 gives 40, and a discount of 50
                        // becomes 40, giving a selling price of 0 and a DiscountAmount of 40.
                        if ((priceDiff > ((decimal)menuItemObj.IndivisualUnitPrice * menuItemObj.Quantity)))
                            priceDiff = (decimal)menuItemObj.IndivisualUnitPrice * menuItemObj.Quantity;
                        menuItemObj.SellingPrice = Math.Round((menuItemObj.IndivisualUnitPrice * menuItemObj.Quantity) - (priceDiff ?? 0), 2, MidpointRounding.AwayFromZero);
                    }


                    menuItemObj.UnitListPrice = Math.Round((menuItemObj.IndivisualUnitPrice * menuItemObj.Quantity), 2, MidpointRounding.AwayFromZero);
                    menuItemObj.DiscountAmount = Math.Round((priceDiff ?? (decimal)0), 2, MidpointRounding.AwayFromZero);
                }

                // The parent's prices are replaced by the sums of its members' rounded values, so
                // the parent's own unit price does not enter these figures.
                orderDetails.SellingPrice = orderDetails.ComboOrderDetails.Sum(s => s.SellingPrice);
                orderDetails.UnitListPrice = orderDetails.ComboOrderDetails.Sum(s => s.UnitListPrice);
                orderDetails.DiscountAmount = orderDetails.ComboOrderDetails.Sum(s => s.DiscountAmount);

                return;
            }

            decimal? priceDifference = 0;
            decimal? minimumFloorPrice = 0;

            // As in the combo path, the discount is read from the line before the option prices
            // are rewritten.
            priceDifference = orderDetails.GetPercentageDiscount(percentageDiscount);
            orderDetails.SelectedOptionCategories.ForEach(m => {
                m.MenuOption.ForEach(x => {
                    x.UnitPrice = x.GetDiscountedPrice(percentageDiscount);
                    x.TotalPrice = x.GetDiscountedPrice(percentageDiscount) * orderDetails.ItemQuantity;
                    x.Discount = x.GetPercentageDiscount(percentageDiscount);
                });
            });
            orderDetails.SelectedDiscoutToBeApplied = percentageDiscount.ToString();
            // The label is rounded to a whole percent, away from zero, so 12.5 shows as "13%",
            // while the applied value keeps the exact figure.
            orderDetails.SelectedDiscoutToBeShown = Math.Round((decimal)percentageDiscount, MidpointRounding.AwayFromZero) + "%";

            if (orderDetails.DiscountedFloorPrice.HasValue) {
                minimumFloorPrice = ((orderDetails.IndivisualUnitPrice * orderDetails.ItemQuantity) - (priceDifference ?? 0));
                orderDetails.SellingPrice = Math.Round(minimumFloorPrice ?? 0, 2, MidpointRounding.AwayFromZero);
            }
            else {
                // This is the same cap as for combo members: the discount never exceeds unit price
                // × ItemQuantity.
                if ((priceDifference > ((decimal)orderDetails.IndivisualUnitPrice * orderDetails.ItemQuantity)))
                    priceDifference = (decimal)orderDetails.IndivisualUnitPrice * orderDetails.ItemQuantity;
                orderDetails.SellingPrice = Math.Round((orderDetails.IndivisualUnitPrice * orderDetails.ItemQuantity) - (priceDifference ?? 0), 2, MidpointRounding.AwayFromZero);
            }

            // The list price is recorded at two decimals even when the selling price was taken
            // from the floor-price branch.
            orderDetails.UnitListPrice = Math.Round((orderDetails.IndivisualUnitPrice * orderDetails.ItemQuantity), 2, MidpointRounding.AwayFromZero);
            orderDetails.DiscountAmount = Math.Round((priceDifference ?? (decimal)0), 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Every collection is reset before UpdateTotal runs, so the recalculated total reflects
        /// the restored prices.
        /// </summary>
        private void ResetPrice() {
            MenuCollection.ForEach(x => x.ResetPrice());
            TeeBookings.ForEach(x => x.ResetPrice());
            Vouchers.ForEach(x => x.ResetPrice());
            TeeGroupBookingCheckins.ForEach(x => x.ResetPrice());
            MembershipIds.ForEach(x => x.ResetPrice());
            UpdateTotal();
        }
        private void ResetIntendedSeatNumber() {
            MenuCollection.ForEach(seat => seat.ResetIntendedSeatNumber());
        }
        /// <summary>
        /// The first branch whose collection has the same runtime type as the argument is rebuilt
        /// with its own items in the same order, so its contents end up unchanged.
        /// </summary>
        private void RefreshCollection(object collection) {
            if (collection.GetType() == MenuCollection.GetType()) {
                var oldList = MenuCollection.ToList();
                MenuCollection.Clear();
                oldList.ForEach(MenuCollection.Add);
            }
            else if (collection.GetType() == TeeBookings.GetType()) {
                var oldList = TeeBookings.ToList();
                TeeBookings.Clear();
                oldList.ForEach(TeeBookings.Add);
            }
            else if (collection.GetType() == TeeGroupBookingCheckins.GetType()) {
                var oldList = TeeGroupBookingCheckins.ToList();
                TeeGroupBookingCheckins.Clear();
                oldList.ForEach(TeeGroupBookingCheckins.Add);
            }

            // The visibility pass below runs whatever collection was passed, including one that
            // matched no branch.
            if (MenuCollection != null && MenuCollection.Count > 0) {
                // Any value other than true collapses the per-item setting.
                if (DiscountabilitySettingVisibility == true) {
                    MenuCollection.ForEach(x => x.DiscountabilitySettingVisibility = Visibility.Visible);
                }
                else {
                    MenuCollection.ForEach(x => x.DiscountabilitySettingVisibility = Visibility.Collapsed);
                }

                if (TaxExemptVisibility == true) {
                    MenuCollection.ForEach(x => x.ItemTaxExemptVisibility = Visibility.Visible);
                }
                else {
                    MenuCollection.ForEach(x => x.ItemTaxExemptVisibility = Visibility.Collapsed);
                }
            }

            if (TeeGroupBookingCheckins != null && TeeGroupBookingCheckins.Count > 0) {
                if (DiscountabilitySettingVisibility == true) {
                    TeeGroupBookingCheckins.ForEach(x => x.DiscountabilitySettingVisibility = Visibility.Visible);
                }
                else {
                    TeeGroupBookingCheckins.ForEach(x => x.DiscountabilitySettingVisibility = Visibility.Collapsed);
                }
            }

            if (DiscountabilitySettingVisibility == true) {
                // For tee bookings, the flag is set on each group member rather than on the
                // booking itself.
                TeeBookings.ForEach(x => x.TeeBookingGroupMember.ForEach(y => y.DiscountabilitySettingVisibility = Visibility.Visible));
            }
            else {
                TeeBookings.ForEach(x => x.TeeBookingGroupMember.ForEach(y => y.DiscountabilitySettingVisibility = Visibility.Collapsed));
            }

            if (DiscountabilitySettingVisibility == true) {
                Vouchers.ForEach(x => x.DiscountabilitySettingVisibility = Visibility.Visible);
            }
            else {
                Vouchers.ForEach(x => x.DiscountabilitySettingVisibility = Visibility.Collapsed);
            }
        }

        /// <summary>
        /// Discounts are not applied here: every figure comes from unit prices, option prices and
        /// quantities.
        /// </summary>
        private decimal? CalculateDefaultTotal() {
            // Each line counts unit price × quantity plus each option price × the same quantity,
            // and a null option price counts as zero. For example, unit 10, quantity 3 and one
            // option at 2 give 30 + 6 = 36.
            decimal? menuTotal = MenuCollection.Sum(menuItem => (menuItem.IndivisualUnitPrice * (decimal)menuItem.ItemQuantity) + menuItem.SelectedOptions.Sum(menuItemOption => (menuItemOption.Price ?? 0) * (decimal)menuItem.ItemQuantity));
            // Only the options of combo members are added here, each multiplied by that member's
            // Quantity. The members' own unit prices are not counted.
            decimal? menuItemComboTotal = MenuCollection.Where(x => x.ComboOrderDetails != null && x.ComboOrderDetails.Count > 0).SelectMany(s => s.ComboOrderDetails).Sum(comboItem => comboItem.SelectedOptions.Sum(menuItemOption => (menuItemOption.Price ?? 0) * comboItem.Quantity));
            menuTotal += menuItemComboTotal;
            // Tee-time amounts are accumulated as double and converted back to decimal when the
            // final total is formed.
            double? teeTimeTotal = TeeBookings.Sum(teeBooking => teeBooking.TeeBookingGroupMember.Sum(teeBookingGroupMember => {
                double? teeTimeInventoryCombo = 0;
                if (teeBookingGroupMember.TeeTimeInventory != null) {
                    if (teeBookingGroupMember.TeeTimeInventory.ComboOrderDetails != null && teeBookingGroupMember.TeeTimeInventory.ComboOrderDetails.Count > 0) {
                        decimal? teeTimeComboTotal = teeBookingGroupMember.TeeTimeInventory.ComboOrderDetails.Sum(comboItem => comboItem.SelectedOptions.Sum(menuItemOption => (menuItemOption.Price ?? 0) * comboItem.Quantity));
                        teeTimeInventoryCombo += Convert.ToDouble(teeTimeComboTotal);
                    }
                    // A tee time with an inventory line counts that line's price plus options ×
                    // quantity. Without an inventory line, the group member's Price is used
                    // instead.
                    decimal? teeTimeInventoryTotal = (teeBookingGroupMember.TeeTimeInventory.IndivisualUnitPrice * (decimal)teeBookingGroupMember.TeeTimeInventory.ItemQuantity) + teeBookingGroupMember.TeeTimeInventory.SelectedOptions.Sum(menuItemOption => (menuItemOption.Price ?? 0) * (decimal)teeBookingGroupMember.TeeTimeInventory.ItemQuantity);
                    teeTimeInventoryCombo += Convert.ToDouble(teeTimeInventoryTotal);
                }
                else {
                    teeTimeInventoryCombo += teeBookingGroupMember.Price;
                }
                return teeTimeInventoryCombo;
            }));

            // LINQ Sum over nullable values skips nulls and returns zero for an empty collection,
            // so an empty voucher or membership list adds zero rather than null.
            decimal? voucherTotal = Vouchers.Sum(v => v.VoucherAmount);
            decimal groupCheckinTotal = TeeGroupBookingCheckins.Sum(x => x.UnitTotalPrice);
            decimal? membershipTotal = MembershipIds.Sum(x => x.PaymentAmount);
            return menuTotal + Convert.ToDecimal(teeTimeTotal) + voucherTotal + groupCheckinTotal + membershipTotal;
        }
    }
}
