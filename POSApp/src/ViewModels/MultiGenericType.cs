/*
 * Holds string constants that each tag a kind of record, such as order lines, tee bookings,
 * membership billing, vouchers, tips, events and fees. Every value starts with the same prefix.
 */
namespace POSApp.ViewModels
{
    public static class MultiGenericType
    {
        /// <summary>
        /// The constant name is MenuItem, but its value is the order-details tag.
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
        /// This constant and the next differ only by the order-line-item suffix, so each one tags a
        /// different kind of record.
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
        public const string PunchCard = "GF_PunchCard";
        public const string LateFeeOrderLine = "GF_LateFeeOrderLine";
        /// <summary>
        /// The value differs from TeeBooking's, so the two tags are not interchangeable even though
        /// the names are close.
        /// </summary>
        public const string TeebookingTransaction = "GF_TeebookingTransaction";
        public const string InterClubVoucherUsageReconciliation = "GF_InterClubVoucherUsageReconciliation";
    }
}
