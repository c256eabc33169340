/*
 * Data shape of one event menu or add-on line. It keeps names and yes/no values as text beside the
 * ids and the money figures, and most of its numbers may be null.
 */
namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// A menu or add-on line of an event. Department, SubDepartment, Category and Item hold names,
    /// and TaxExempt and GratuityApplicable hold "Yes"/"No" text.
    /// </summary>
    public class EventProductsClass
    {
        public long Id { get; set; }
        public long EventId { get; set; }
        /// <summary>
        /// Nullable, so a line can exist without a product id.
        /// </summary>
        public long? ProductId { get; set; }
        public string Department { get; set; }
        public string SubDepartment { get; set; }
        public string Category { get; set; }
        public string Item { get; set; }
        /// <summary>
        /// Cost, list and sold unit prices are each optional, and the discount, tax, subtotal and
        /// total below are optional too; code reading any of them has to handle null.
        /// </summary>
        public decimal? CostPrice { get; set; }
        public decimal? UnitListPrice { get; set; }
        public decimal? UnitPrice { get; set; }
        public long? Quantity { get; set; }
        public decimal? DiscountAmount { get; set; }
        public decimal? TaxAmount { get; set; }
        public decimal? SubTotal { get; set; }
        public decimal? Total { get; set; }
        public string PreparationInstructions { get; set; }
        public string MealType { get; set; }
        public string GratuityApplicable { get; set; }
        public string ProductType { get; set; }
        public string TimelineItem { get; set; }
        /// <summary>
        /// Nullable link to a timeline row. TimelineItem holds text beside it.
        /// </summary>
        public long? EventTimelineId { get; set; }
        /// <summary>
        /// Not nullable, so it reads 0 when the JSON leaves it out.
        /// </summary>
        public int DisplaySequence { get; set; }
        public string TaxExempt { get; set; }
    }
}
