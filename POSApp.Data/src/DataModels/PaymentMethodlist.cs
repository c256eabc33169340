/*
 * Tracks one payment method line of a payment: the method id, selection and split flags, line item
 * number and selected booking pax. It also holds decimal amounts for what the customer paid, the
 * rounded payment, the balance and the fees.
 */
namespace POSApp.Data.DataModels
{
    public class PaymentMethodlist
    {
        public long PaymentMethodId { get; set; }

        public bool Isselected { get; set; }

        public bool IsSplitPayment { get; set; }

        public int PaymentMethodlineItemnumber { get; set; }

        public int BookingPaxSelected { get; set; }

        public decimal CustomerPaid { get; set; }

        public decimal CustomerPaidRounded { get; set; }

        public decimal BalanceAmount { get; set; }

        public decimal FnBVoucherValueBeforeDiscount { get; set; }

        public decimal ABFees { get; set; }

        public bool IsFbVoucherUsed { get; set; }

        public decimal RoundPrice { get; set; }

        public decimal NetVisitorCharge { get; set; }

        /// <summary>
        /// Nullable, unlike the other decimal amounts here, which default to 0.
        /// </summary>
        public decimal? ConsumePackagePrice { get; set; }
    }
}
