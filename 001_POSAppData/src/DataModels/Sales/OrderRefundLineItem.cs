namespace POSApp.Data.DataModels.Sales
{
    public class OrderRefundLineItem
    {
        public long? OrderLineItemId { get; set; }
        public int Quantity { get; set; }
    }
}
