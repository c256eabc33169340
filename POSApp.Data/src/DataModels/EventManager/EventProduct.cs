/*
 * Describes one menu or add-on line item in flat form, with department, sub-department, category
 * and item names beside their ids, and its pricing fields. ProductTypeModel exposes the two type
 * names as static read-only properties.
 */
using System.ComponentModel;

namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// Prices, discount, tax, SubTotal and Total are stored as received; no member here derives
    /// them from UnitPrice and Quantity. GratuityApplicable and TaxExempt are strings, not bools.
    /// </summary>
    public class EventProducts
    {
        public string Department { get; set; }
        public string EventDescription { get; set; }
        public string SubDepartment { get; set; }
        public long SubDepartmentId { get; set; }
        public string Category { get; set; }
        public long CategoryId { get; set; }
        public string Item { get; set; }
        public long Id { get; set; }
        public long EventId { get; set; }
        public long? MenuItemId { get; set; }
        public long? ProductId { get; set; }
        public decimal? CostPrice { get; set; }
        public decimal? UnitListPrice { get; set; }
        public decimal? UnitPrice { get; set; }
        public long? Quantity { get; set; }
        public decimal? DiscountAmount { get; set; }
        public decimal? TaxAmount { get; set; }
        public decimal? Total { get; set; }
        public decimal? SubTotal { get; set; }
        public string PreparationInstructions { get; set; }
        public string MealType { get; set; }
        public string GratuityApplicable { get; set; }
        public string ProductType { get; set; }
        public string TimelineItem { get; set; }
        public long? EventTimelineId { get; set; }
        public int DisplaySequence { get; set; }
        public string TaxExempt { get; set; }
    }

    /// <summary>
    /// Properties rather than const fields, so these values can't appear in switch case labels or
    /// attribute arguments.
    /// </summary>
    public class ProductTypeModel
    {
        public static string Menu
        {
            get { return "Menu"; }
        }

        public static string AddOn
        {
            get { return "AddOn"; }
        }
    }
}
