using System;
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings.PurchaseOrders
{
    public class PurchaseOrder
    {
        public long Id { get; set; }
        public string PONumber { get; set; }
        public long? VendorId { get; set; }
        /// <summary>
        /// The vendor's title and the club's name, filled in on the client for the list.
        /// </summary>
        public string RefName { get; set; }
        public string Store { get; set; }
        public string Comment { get; set; }
        public DateTime? ExpectedShippingDate { get; set; }
        public string InvoiceNumber { get; set; }
        public List<PurchaseOrderItem> Items { get; set; }
        public DateTime? PODate { get; set; }
        public string PONotificationEmails { get; set; }
        public string Status { get; set; }
        public decimal? Subtotal { get; set; }
    }
}
