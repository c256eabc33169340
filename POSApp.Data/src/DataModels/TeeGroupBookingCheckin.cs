/*
 * Check-in line for the players of a group tee booking, holding price, tax and discount figures
 * plus links to the booking, the customer and the tee-time inventory line.
 * TeeGroupBookingCheckinlist batches these lines with a terminal id. Pricing works from
 * UnitTotalPrice: GetPercentageDiscount computes a discount from it and ResetPrice restores Total
 * to it. Only IsReadOnlyModeRow and SelectedGroupPricingPlans notify bindings; the other
 * properties change silently.
 */
using POSApp.Models;
using System;
using System.Collections.Generic;
using System.Windows;


namespace POSApp.Data.DataModels
{
    public class TeeGroupBookingCheckin : Bindable
    {
        public long ID { get; set; }
        public long TeeGroupBookingId { get; set; }
        public long? OrderId { get; set; }
        public int Players { get; set; }
        public decimal Total { get; set; }

        public decimal DiscountAmount { get; set; }

        public decimal UnitTotalPrice { get; set; }

        public decimal Tax { get; set; }

        public decimal? UnitListPrice { get; set; }
        public decimal? Price { get; set; }
        public bool? IncludesCart { get; set; }
        public long? TeeGroupBookingPricingOptionId { get; set; }
        public long? RackRateId { get; set; }
        public long? CourseFoodItemId { get; set; }


        public OrderDetails TeeTimeInventory { get; set; }

        public TeeGroupBooking TeeGroupBooking { get; set; }

        public Customer Customer { get; set; }
        /// <summary>
        /// Stored through Bindable's keyed get and set, so the name string must match the property
        /// name.
        /// </summary>
        public bool IsReadOnlyModeRow { get { return GetPropertyValue<bool>("IsReadOnlyModeRow"); } set { SetPropertyValue<bool>(value, "IsReadOnlyModeRow"); } }

        public string SelectedDiscoutToBeApplied { get; set; }
        public string SelectedDiscoutToBeShown { get; set; }

        public System.Windows.Visibility DiscountabilitySettingVisibility { get; set; }
       
        private string _SelectedGroupPricingPlans;
        public string SelectedGroupPricingPlans
        {
            get { return _SelectedGroupPricingPlans; }
            set {
                _SelectedGroupPricingPlans = value;
                RaisePropertyChanged("SelectedGroupPricingPlans");
            }
        }

        public string GetSelectedGroupPricingPlansName(decimal price, PriceInfo priceInfo)
        {
            // Concatenates with no separator: ClassName "Gold" and price 40.00m give "Gold40.00".
            return priceInfo.ClassName+price.ToString();
        }
        public decimal GetPercentageDiscount(decimal discountPercentage)
        {
            // Rounded to two places away from zero: a UnitTotalPrice of 45.50 at 15 gives 6.825,
            // which is returned as 6.83.
            return Math.Round((UnitTotalPrice * discountPercentage) / 100, 2, MidpointRounding.AwayFromZero);
        }

        public void ResetPrice()
        {
            // Overwrites any discounted Total with UnitTotalPrice, the same base
            // GetPercentageDiscount uses, then asks the linked inventory line to reset when one is
            // set.
            Total = UnitTotalPrice;
            TeeTimeInventory?.ResetPrice();
        }
        public long? LoyaltyPoint { get; set; }
    }


    public class TeeGroupBookingCheckinlist
    {
        public List<TeeGroupBookingCheckin> TeeGroupBookingCheckins;

        public long? TerminalId { get; set; }
    }
}
