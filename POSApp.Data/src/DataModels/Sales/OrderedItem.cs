namespace POSApp.Data.DataModels.Sales
{
    /// <summary>
    /// The item an order line was sold for (a tee booking, an event payment, ...).
    /// </summary>
    public class OrderedItem
    {
        public long? TeeBookingId { get; set; }
        public string PaymentType { get; set; }
        public long? LoyaltyPoints { get; set; }
        public string VoucherType { get; set; }
    }
}
