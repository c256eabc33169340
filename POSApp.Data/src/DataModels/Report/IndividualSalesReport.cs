/*
 * One line of an individual sales report. It identifies the order, item, purchaser and department
 * hierarchy, and holds price, cost, quantity, tax, discount and service charge figures.
 */
using System;

namespace POSApp.Data.DataModels.Report
{
    public class IndividualSalesReport
    {
        public long ID { get; set; }
        public string MembershipId { get; set; }
        public DateTime? Date { get; set; }
        public string Department { get; set; }
        public string SubDepartment { get; set; }
        public string Category { get; set; }
        public string Item { get; set; }
        public string Purchaser { get; set; }
        /// <summary>
        /// Price, cost, quantity, tax and discount are nullable, so any may be missing from a row.
        /// </summary>
        public decimal? SellingPrice { get; set; }
        public decimal? CostPrice { get; set; }
        public decimal? TotalCost { get; set; }
        public int? Quantity { get; set; }
        public decimal? TaxAmount { get; set; }
        public decimal? DiscountAmount { get; set; }
        /// <summary>
        /// TaxType sits alongside both a fixed tax amount and a tax percentage, and nothing here
        /// chooses which one applies.
        /// </summary>
        public string TaxType { get; set; }
        public decimal? IndividualFixedTaxAmount { get; set; }
        public decimal? IndividualTaxPercentage { get; set; }
        public long OrderID { get; set; }
        public long SubDepartmentId { get; set; }
        public long CategoryId { get; set; }
        /// <summary>
        /// ProductId, CourseFoodItemDetailId and MenuItemID are each nullable, and Type is a string
        /// kept beside them.
        /// </summary>
        public long? ProductId { get; set; }
        public long? CourseFoodItemDetailId { get; set; }
        public long? MenuItemID { get; set; }
        public string Type { get; set; }
        public decimal? ServiceCharge { get; set; }
        public string Sku { get; set; }
    }
}
