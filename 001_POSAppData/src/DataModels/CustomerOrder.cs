namespace POSApp.Data.DataModels
{
    public class CustomerOrder
    {
        public long? ID { get; set; }
        public long? OrderId { get; set; }
        public string OrderDate { get; set; }
        public string CustomerId { get; set; }
        public string GolferID { get; set; }
        public long? MemberShipID { get; set; }
        public POSApp.Data.DataModels.Sales.OrderUser User { get; set; }
        public double? Subtotal { get; set; }
        public double? TaxAmount { get; set; }
        public double? GrandTotal { get; set; }
        public decimal? RefundTotal { get; set; }
        public string PaymentType { get; set; }
        public string PaidAt { get; set; }
        public string Status { get; set; }
        public string StatusString { get; set; }
        public string PaymentStatus { get; set; }
    }
}
