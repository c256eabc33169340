/*
 * Turns the order's current discount (DiscountType and Discount) into a percentage and applies it
 * to tee-booking prices, either for a group check-in or for single group members, writing the
 * discount amount, totals and display strings back onto the booking objects. When a booking has a
 * TeeTimeInventory, ApplyDiscountToTeeTimeInventory does the pricing and the totals are rebuilt
 * from the inventory's selling price plus its selected options and combo options. Otherwise the
 * percentage becomes an amount against the booking's own price. Members with a positive
 * PunchCardRateId get a fixed 100 percent. The reopen helpers wrap parentUpdate to turn fetched
 * order details into local orders.
 */
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Notations;
using POSApp.ViewModels.Payment;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification
    {
        #region TeeBooking

        /// <summary>
        /// Every discount type is first turned into a percentage, so a Dollar discount of 10 on a
        /// DefaultTotalAmount of 40 becomes (10 / 40) * 100 = 25 percent.
        /// </summary>
        private void ApplyGroupBookingDiscount(TeeGroupBookingCheckin groupBooking)
        {
            decimal discount = 0;
            if (DiscountType == "Percentage")
            {
                discount = Discount;
            }
            else if (DiscountType == "Dollar")
            {
                // A zero total is replaced by 1 to avoid dividing by zero, so a Dollar discount of
                // 5 on a zero total becomes 500 percent.
                decimal total = DefaultTotalAmount != 0 ? DefaultTotalAmount : 1;
                discount = (Discount / total) * 100;
            }
            else if (DiscountType != "Percentage" && DiscountType != "Dollar" && DiscountType != null)
            {
                if (DiscountType.Contains("%"))
                {
                    discount = Discount;
                }
                else if (DiscountType == "CostPlusPercent")
                {
                    discount = 0;
                }
                else
                {
                    decimal total = DefaultTotalAmount != 0 ? DefaultTotalAmount : 1;
                    discount = (Discount / total) * 100;
                }
            }
            // This amount is computed up front but is only used in the branch without inventory.
            decimal groupBookingDiscount = groupBooking.GetPercentageDiscount(discount);
            if (groupBooking.TeeTimeInventory != null)
            {
                // Passes false as the third argument, where the member paths pass whether the
                // booking source is web.
                ApplyDiscountToTeeTimeInventory(groupBooking.TeeTimeInventory, discount, false);
                decimal comboTotalPrice = groupBooking.TeeTimeInventory.ComboOrderDetails.Select(s => s.SelectedOptions.Sum(a => a.TotalPrice)).Sum() ?? 0;
                groupBooking.DiscountAmount = Convert.ToDecimal(groupBooking.TeeTimeInventory.DiscountAmount);
                // Total is the selling price plus option prices plus combo totals, rounded to two
                // places away from zero, so 2.345 becomes 2.35.
                groupBooking.Total = Math.Round(groupBooking.TeeTimeInventory.SellingPrice + ((groupBooking?.TeeTimeInventory?.SelectedOptions.Sum(s => s.Price) ?? 0) + comboTotalPrice), 2, MidpointRounding.AwayFromZero);
            }
            else
            {
                groupBooking.DiscountAmount = groupBookingDiscount;
                groupBooking.Total = groupBooking.UnitTotalPrice - groupBookingDiscount;
            }
            // The applied value keeps two decimals and the shown value is rounded to a whole
            // percent, so 33.333 gives "33.33" and "33%".
            groupBooking.SelectedDiscoutToBeApplied = Math.Round(discount, 2, MidpointRounding.AwayFromZero).ToString();
            groupBooking.SelectedDiscoutToBeShown = Math.Round(discount, MidpointRounding.AwayFromZero).ToString() + "%";
        }

        /// <summary>
        /// Uses the same conversion, but a Dollar discount is measured against unitTotal. The
        /// computed amount goes back to the caller through teeBookingDiscount. That value, and the
        /// member, stay as they are unless the member has no punch card rate and a PENDING status.
        /// </summary>
        private void ApplyPendingMemberDiscount(TeeBooking item, TeeBookingGroupMember member, decimal? unitTotal, ref double teeBookingDiscount)
        {
            decimal discount = 0;
            if (DiscountType == "Percentage")
            {
                discount = Discount;
            }
            else if (DiscountType == "Dollar")
            {
                // A null or zero unitTotal falls back to 1. The fallback branch below still
                // measures against DefaultTotalAmount.
                decimal total = unitTotal ?? 1;
                if (unitTotal == 0)
                    total = 1;
                discount = (Discount / total) * 100;
            }
            else if (DiscountType != "Percentage" && DiscountType != "Dollar" && DiscountType != null)
            {
                if (DiscountType.Contains("%"))
                {
                    discount = Discount;
                }
                else if (DiscountType == "CostPlusPercent")
                {
                    discount = 0;
                }
                else
                {
                    decimal total = DefaultTotalAmount != 0 ? DefaultTotalAmount : 1;
                    discount = (Discount / total) * 100;
                }
            }
            if (member.PunchCardRateId == null && member.PaymentStatus == TeeBookingPaymentStatus.PENDING)
            {
                teeBookingDiscount = (double)member.GetPercentageDiscount(discount);

                if (member.TeeTimeInventory != null)
                {
                    // BookingSource must be non-null here. The flag is true when it equals "web"
                    // in any letter case.
                    ApplyDiscountToTeeTimeInventory(member.TeeTimeInventory, discount, item.BookingSource.ToLower().Equals("web"));
                    // UnitPrice is built from the option and combo UnitPrice values. UnitListPrice
                    // is built from the option Price and combo TotalPrice values.
                    decimal comboUnitPrice = member.TeeTimeInventory.ComboOrderDetails.Select(s => s.SelectedOptions.Sum(a => a.UnitPrice)).Sum() ?? 0;
                    decimal comboTotalPrice = member.TeeTimeInventory.ComboOrderDetails.Select(s => s.SelectedOptions.Sum(a => a.TotalPrice)).Sum() ?? 0;
                    member.DiscountAmount = Convert.ToDouble(member.TeeTimeInventory.DiscountAmount);
                    member.UnitPrice = Math.Round(Convert.ToDouble(member.TeeTimeInventory.SellingPrice + (member.TeeTimeInventory.SelectedOptions.Sum(s => s.UnitPrice) + comboUnitPrice)), 2, MidpointRounding.AwayFromZero);
                    member.UnitListPrice = Math.Round(Convert.ToDouble((member.TeeTimeInventory.UnitListPrice ?? 0) + ((member?.TeeTimeInventory?.SelectedOptions.Sum(s => s.Price) ?? 0) + comboTotalPrice)), 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    // Caps the discount at the member's price so the unit price does not go below
                    // zero: a Price of 30 with a discount of 45 gives a discount of 30 and a unit
                    // price of 0.
                    if (teeBookingDiscount > member.Price)
                        teeBookingDiscount = member.Price.GetValueOrDefault();
                    member.DiscountAmount = teeBookingDiscount;
                    member.UnitPrice = Math.Round(member.Price.GetValueOrDefault() - member.DiscountAmount.GetValueOrDefault(), 2, MidpointRounding.AwayFromZero);
                    member.UnitListPrice = Math.Round(member.Price.GetValueOrDefault(), 2, MidpointRounding.AwayFromZero);
                }
                member.SelectedDiscoutToBeApplied = Math.Round(discount, 2, MidpointRounding.AwayFromZero).ToString();
                member.SelectedDiscoutToBeShown = Math.Round(discount, MidpointRounding.AwayFromZero).ToString() + "%";
            }
        }

        /// <summary>
        /// Only members with a positive PunchCardRateId are repriced, at a full 100 percent,
        /// through the same inventory and plain-price paths. A null PunchCardRateId compares false
        /// and is skipped.
        /// </summary>
        public void ApplyTeeBookingDiscount(TeeBooking teeBooking)
        {
            foreach (TeeBookingGroupMember member in teeBooking.TeeBookingGroupMember)
            {
                if (member.PunchCardRateId > 0)
                {
                    decimal fullDiscount = 100;
                    double teeBookingDiscount = (double)member.GetPercentageDiscount(fullDiscount);
                    if (member.TeeTimeInventory != null)
                    {
                        ApplyDiscountToTeeTimeInventory(member.TeeTimeInventory, fullDiscount, teeBooking.BookingSource.ToLower().Equals("web"));
                        decimal comboUnitPrice = member.TeeTimeInventory.ComboOrderDetails.Select(s => s.SelectedOptions.Sum(a => a.UnitPrice)).Sum() ?? 0;
                        decimal comboTotalPrice = member.TeeTimeInventory.ComboOrderDetails.Select(s => s.SelectedOptions.Sum(a => a.TotalPrice)).Sum() ?? 0;
                        member.DiscountAmount = Convert.ToDouble(member.TeeTimeInventory.DiscountAmount);
                        member.UnitPrice = Math.Round(Convert.ToDouble(member.TeeTimeInventory.SellingPrice + (member.TeeTimeInventory.SelectedOptions.Sum(s => s.UnitPrice) + comboUnitPrice)), 2, MidpointRounding.AwayFromZero);
                        member.UnitListPrice = Math.Round(Convert.ToDouble((member.TeeTimeInventory.UnitListPrice ?? 0) + ((member?.TeeTimeInventory?.SelectedOptions.Sum(s => s.Price) ?? 0) + comboTotalPrice)), 2, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        if (teeBookingDiscount > member.Price)
                            teeBookingDiscount = member.Price.GetValueOrDefault();
                        member.DiscountAmount = teeBookingDiscount;
                        member.UnitPrice = Math.Round(member.Price.GetValueOrDefault() - member.DiscountAmount.GetValueOrDefault(), 2, MidpointRounding.AwayFromZero);
                        member.UnitListPrice = Math.Round(member.Price.GetValueOrDefault(), 2, MidpointRounding.AwayFromZero);
                    }
                    member.SelectedDiscoutToBeApplied = Math.Round(fullDiscount, 2, MidpointRounding.AwayFromZero).ToString();
                    member.SelectedDiscoutToBeShown = Math.Round(fullDiscount, MidpointRounding.AwayFromZero).ToString() + "%";
                }
                // Any member still without a unit price gets Price minus its discount, and its
                // list price is set to the same value. A null Price makes both null.
                if (member.UnitPrice == null)
                {
                    member.UnitPrice = member.Price - (member.DiscountAmount ?? 0);
                    member.UnitListPrice = member.UnitPrice;
                }
            }
        }
        #endregion

        #region Reopen
        /// <summary>
        /// Clears the busy state before the alert so the screen is not left blocked.
        /// </summary>
        private void ShowReopenNotAllowedAlert()
        {
            IsBusy = false;
            AlertManager.ShowAlert("This Order can't be Re-Opened", null, 2000);
        }

        /// <summary>
        /// Converts the primary order through the same parentUpdate used for seat orders.
        /// </summary>
        private Task<POSApp.Data.DataModels.POSOrder> ConvertReopenPrimaryOrder(POSApp.Data.DataModels.Sales.OrderDetail remoteReopenPrimaryOrder)
        {
            return parentUpdate(remoteReopenPrimaryOrder);
        }

        private Task<List<POSApp.Data.DataModels.POSOrder>> GetReopenSeatOrders(List<POSApp.Data.DataModels.Sales.OrderDetail> remoteReopenSeatOrders)
        {
            return ConvertReopenSeatOrders(remoteReopenSeatOrders);
        }

        /// <summary>
        /// Builds a local POSOrder for each fetched seat order, in the order given.
        /// </summary>
        private async Task<List<POSApp.Data.DataModels.POSOrder>> ConvertReopenSeatOrders(List<POSApp.Data.DataModels.Sales.OrderDetail> remoteReopenSeatOrders)
        {
            // Each conversion is awaited before the next starts, so they never overlap. A failure
            // ends the loop and the partial list is not returned.
            var seatOrders = new List<POSApp.Data.DataModels.POSOrder>();
            foreach (var remoteReopenSeatOrder in remoteReopenSeatOrders)
            {
                seatOrders.Add(await parentUpdate(remoteReopenSeatOrder));
            }
            return seatOrders;
        }

        /// <summary>
        /// Clears the busy flag on reopen paths that end without the not-allowed alert.
        /// </summary>
        private void EndReopenBusy()
        {
            IsBusy = false;
        }
        #endregion
    }
}
