/*
 * One returned line in a refund. It holds the order line and order detail it points to, the
 * quantity, amount, refunded options and check-in type.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Sales
{
    public class OrderRefundLineItem
    {
        public long? OrderLineItemId { get; set; }
        public int Quantity { get; set; }
        public decimal Amount { get; set; }
        public List<OrderMenuOptionDetail> OrderMenuOptionDetail { get; set; }
        public string CheckinType { get; set; }
        public long? OrderDetailId { get; set; }
    }
}
