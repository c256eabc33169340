/*
 * Plain row of customer order data with nullable numeric amounts, while dates, ids and payment
 * time are kept as strings; it has no behavior of its own.
 */
namespace POSApp.ViewModels
{
    public class CustomerOrderExcelData
    {
        public long? OrderID { get; set; }

        public string OrderDate { get; set; }
        public string CustomerID { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string MobileNo { get; set; }
        public double? Subtotal { get; set; }
        public double? Discount { get; set; }
        public double? TaxAmount { get; set; }
        public double? ServiceCharge { get; set; }
        /// <summary>
        /// Refunds is decimal while the other amounts are double, so combining them in arithmetic
        /// needs an explicit cast.
        /// </summary>
        public decimal? Refunds { get; set; }
        public double? GrandTotal { get; set; }

        public double? Tip { get; set; }
        public string PaymentType { get; set; }
        public string PaidAt { get; set; }
        public string Status { get; set; }
        public string PaymentStatus { get; set; }


    }
}
