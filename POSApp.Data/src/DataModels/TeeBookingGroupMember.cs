/*
 * Models one golfer in a tee booking group for binding in a WPF view, with identity, pricing,
 * discount, tax, deposit and check-in details. Only properties with a private backing field raise
 * PropertyChanged: the pricing-plan list and selection, cart number, class and rack rate ids,
 * class name, unit list and unit prices, punch card rate and rate override rule. Auto-properties
 * such as Price and DiscountAmount raise nothing when changed. RaisePropertyChanged and
 * NotifyPropertyChanged do the same thing, and GetPercentageDiscount derives a discount from
 * Price.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace POSApp.Data.DataModels
{
    using POSApp.Models;
    using System;
    using System.Windows;

    public class TeeBookingGroupMember : INotifyPropertyChanged
    {
        #region Private Members
        private List<PriceInfo> customerPricingPlans;
        private PriceInfo selectedCustomerPricingPlans;
        private string cartNumber;
        private int? _classRuleId;
        private int? _rackRateId;
        private string _className;
        private double? unitListPrice;
        private double? unitPrice;
        private long? reservationRateOverrideRuleId;
        #endregion

        #region Properties
        public int ID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string MobileNo { get; set; }
        public bool IsOrganiser { get; set; }
        public string CheckInStatus { get; set; }
        public string PaymentStatus { get; set; }
        public int? GolferId { get; set; }
        public int? CustomerId { get; set; }
        public bool IsAnonymous { get; set; }
        public int? TeePricingPlanId { get; set; }
        public long? TeeBookingId { get; set; }
        public double? Price { get; set; }
        public double? DiscountAmount { get; set; }
        public double? TaxAmount { get; set; }

        public double? ServiceCharge {get;set;}

        public string MembershipId { get; set; }
        public string ClassOrRack {get;set;}
        public string ClassTypeColor { get; set; }

        public long? OrderDetailId {get;set;}

        public string SelectedDiscoutToBeApplied { get; set; }
        public string SelectedDiscoutToBeShown { get; set; }
        /// <summary>
        /// Order line for this member's tee time. TeeBooking.ResetPrice calls its ResetPrice when
        /// it is present.
        /// </summary>
        public OrderDetails TeeTimeInventory { get; set; }
        public decimal? LoyaltyPoint { get; set; }
        public long? MemberId { get; set; }
        public double DepositAmount { get; set; }
        public double? ParticipatingMembersBalanceDue { get; set; }
        /// <summary>
        /// WPF visibility of the discountability setting for this member.
        /// </summary>
        public Visibility DiscountabilitySettingVisibility { get; set; }
        #endregion
        #region Property Changed 
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public List<PriceInfo> CustomerPricingPlans
        {
            get
            {
                return customerPricingPlans;
            }
            set
            {
                // A null assignment is ignored, so the previous list stays and no change is
                // raised.
                if (value != null)
                {
                    customerPricingPlans = value;
                    RaisePropertyChanged("CustomerPricingPlans");
                }
            }
        }

        public PriceInfo SelectedCustomerPricingPlans
        {
            get
            {
                return selectedCustomerPricingPlans;
            }
            set
            {
                selectedCustomerPricingPlans = value;
                RaisePropertyChanged("SelectedCustomerPricingPlans");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
        public string CartNumber
        {
            get { return cartNumber; }
            set { cartNumber = value; NotifyPropertyChanged("CartNumber"); }
        }
        public int? ClassRuleId
        {
            get { return _classRuleId; }
            set { _classRuleId = value; NotifyPropertyChanged("ClassRuleId"); }
        }
        public int? RACKRateId
        {
            get { return _rackRateId; }
            set { _rackRateId = value; NotifyPropertyChanged("RACKRateId"); }
        }
        public string ClassName
        {
            get { return _className; }
            set { _className = value; NotifyPropertyChanged("ClassName"); }
        }
        /// <summary>
        /// TeeBooking.ResetPrice sets UnitListPrice and UnitPrice back to Price, so bound views
        /// refresh for these two. They get no refresh for the DiscountAmount it clears.
        /// </summary>
        public double? UnitListPrice
        {
            get { return unitListPrice; }
            set { unitListPrice = value; NotifyPropertyChanged("UnitListPrice"); }
        }
        public double? UnitPrice
        {
            get { return unitPrice; }
            set { unitPrice = value; NotifyPropertyChanged("UnitPrice"); }
        }
        private long? _PunchCardRateId;

        public long? PunchCardRateId
        {
            get { return _PunchCardRateId; }
            set { _PunchCardRateId = value; NotifyPropertyChanged("PunchCardRateId"); }
        }
        public string Notes { get; set; }

        #endregion

        #region Method
        /// <summary>
        /// Price.Value throws InvalidOperationException when Price is null. The double price is
        /// converted to decimal and the result rounded to 2 places with midpoints away from zero,
        /// so Price 45.5 at 15 percent gives 6.825, returned as 6.83. The method changes neither
        /// DiscountAmount nor UnitPrice.
        /// </summary>
        public decimal GetPercentageDiscount(decimal discountPercentage)
        {
            var discountAmount = Math.Round((decimal)this.Price.Value * discountPercentage / 100, 2,MidpointRounding.AwayFromZero);
            return discountAmount;
        }
        #endregion

        public System.Collections.ObjectModel.ObservableCollection<OrderLineItemTax> OrderLineItemTax { get; set; }
        public long? ReservationRateOverrideRuleId
        {
            get { return reservationRateOverrideRuleId; }
            set { reservationRateOverrideRuleId = value; NotifyPropertyChanged("ReservationRateOverrideRuleId"); }
        }
        public TeeBooking TeeBooking { get; set; }
        public string PricingPlanTitle { get; set; }
    }
}
