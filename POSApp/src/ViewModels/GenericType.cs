/*
 * Holds string keys, each starting with GF_, that name the kinds of record or line item an order
 * can refer to, such as bookings, vouchers, memberships, events, tips and fees. Because the
 * members are const, each value is copied into calling code when it is compiled, so changing a
 * value means rebuilding those callers.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Members;
using POSApp.ViewModels.Settings;

namespace POSApp.ViewModels
{
    public static class GenericType
    {
        /// <summary>
        /// MenuItem maps to the order-details key, not to a key named after menu items.
        /// </summary>
        public const string MenuItem = "GF_OrderDetails";
        public const string TeeBooking = "GF_TeeBooking";
        public const string GroupBooking = "GF_TeeGroupBooking";
        public const string CreditVoucher = "GF_CreditVoucher";
        public const string Tip = "GF_OrderTips";
        public const string MembershipPayment = "GF_MembershipPayment";
        public const string OrderLineItem = "GF_OrderLineItem";
        public const string TeeGroupBookingCheckin = "GF_TeeGroupBookingCheckin";
        /// <summary>
        /// The recurring billing item and its order line have separate keys, so each must be
        /// matched on its own.
        /// </summary>
        public const string MembershipRecurringBilling = "GF_MembershipRecurringBillingItem";
        public const string MembershipRecurringBillingOrderLineItem = "GF_MembershipRecurringBillingOrderLineItem";
        public const string EventTransaction = "GF_EventTransaction";
        public const string TeeBookingMemberOrderLine = "GF_TeeBookingMemberOrderLine";
        public const string GolfLeagueCheckin = "GF_GolfLeagueCheckin";
        public const string EventOrderLine = "GF_EventOrderLine";
        public const string EventRegistrationOrderLine = "GF_EventRegistrationOrderLine";
        public const string InventoryComboDetailOrderLine = "GF_InventoryComboDetailOrderLine";
        public const string CreditCardConvenienceFee = "GF_CreditCardConvenienceFee";
        public const string MinimumSpendCharge = "GF_MinimumSpendCharge";
        public const string VoucherDeposit = "GF_VoucherDeposit";
        public const string InterClubVoucherUsageReconciliation = "GF_InterClubVoucherUsageReconciliation";
        public const string PunchCard = "GF_PunchCard";
        public const string LateFeeOrderLine = "GF_LateFeeOrderLine";
        /// <summary>
        /// This key differs from TeeBooking and TeeBookingMemberOrderLine, so a comparison against
        /// one never matches the others.
        /// </summary>
        public const string TeebookingTransaction = "GF_TeebookingTransaction";
    }
}
