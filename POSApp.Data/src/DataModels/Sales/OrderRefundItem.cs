/*
 * One refund of an order: its status and type, nullable refund total and tax, and the line items
 * it returned.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Sales
{
    public class OrderRefundItem
    {
        public string Status { get; set; }
        public string RefundType { get; set; }
        public decimal? RefundTotal { get; set; }
        public decimal? RefundTax { get; set; }
        public List<OrderRefundLineItem> LineItems { get; set; }
    }
}
