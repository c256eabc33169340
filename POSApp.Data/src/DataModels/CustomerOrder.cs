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
        public string TabName { get; set; }
        public string TableNumber { get; set; }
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
        public long? CourseID { get; set; }
        public double? DiscountAmt { get; set; }
        public double? ServiceCharge { get; set; }
        public double? Tip { get; set; }
        public bool IsArchived { get; set; }
        /// <summary>
        /// Which actions the order lists offer on this order, set from the user's permissions and
        /// the order's status.
        /// </summary>
        public bool ReceiptVisibility { get; set; }
        public bool RefundVisibility { get; set; }
        public bool VoidVisibility { get; set; }
        public bool VoidAndCloneVisibility { get; set; }
        public bool ReopenVisibility { get; set; }
        public bool DeleteVisibility { get; set; }
        public bool AddTipVisibility { get; set; }

        public void Unarchive()
        {
            IsArchived = false;
        }

        /// <summary>
        /// Called after a row was changed in place; the order keeps no derived values, so there is
        /// nothing to recompute.
        /// </summary>
        public void UpdateModel()
        {
        }
    }
}
