/*
 * Request shapes that Docket.CreateDocketRequest fills and Json.NET serializes: a docket holds
 * orders, each order holds ordered items, and each item holds its preparation entries.
 */
using System;
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class DocketRequest
    {
        public Int64 PrimaryOrderId {  get; set; }
        public Int64 CourseId {  get; set; }
        public string PreparationInstructions {  get; set; }
        public List<DocketRequestOrder> Orders { get; set; }
    }

    public class DocketRequestOrder
    {
        public Int64 ID { get; set; }
        public List<DocketRequestItemsOrdered> ItemsOrdered { get; set; }
    }

    public class DocketRequestItemsOrdered
    {
        public int ID { get; set; }
        /// <summary>
        /// Repeats the enclosing order's ID.
        /// </summary>
        public Int64 OrderId { get; set; }
        public int Quantity { get; set; }
        public List<DocketRequestOrderDetailPreperation> OrderDetailPreperations { get; set; }
    }

    public class DocketRequestOrderDetailPreperation
    {
        public int Quantity { get; set; }
        public string ItemName { get; set; }
        public string KDSSetting { get; set; }
        public string PreparationInstructions { get; set; }
        /// <summary>
        /// Nullable, but CreateDocketRequest always sets it to 0.
        /// </summary>
        public int? ID { get; set; }
    }
}
