namespace POSApp.Data.DataModels
{
    /// <summary>
    /// The price parts of one golf booking line before any discount.
    /// </summary>
    public class OrderDetailAdditionalPrice
    {
        public decimal reservationId { get; set; }

        public int BookingPaxSelected { get; set; }

        public decimal ExtraBuyBeforeDiscount { get; set; }

        public decimal BuyInBeforeDiscount { get; set; }

        public decimal BayFeeBeforeDiscount { get; set; }

        public decimal BookingFeeBeforeDiscount { get; set; }

        public decimal RoundingFeeBeforeDiscount { get; set; }
    }
}
