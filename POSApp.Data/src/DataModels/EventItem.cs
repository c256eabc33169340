using System;
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// The event payment an order line item carries: a deposit, a payment or a finalization of
    /// an event.
    /// </summary>
    public class EventItem : Sales.OrderedItem
    {
        public long Id { get; set; }
        public long CourseEventId { get; set; }
        public long? EventGolferID { get; set; }
        public decimal? Amount { get; set; }
        public bool IsTaxExempt { get; set; }
        public DateTime? FinalizationDate { get; set; }
        public decimal? Price { get; set; }
        public decimal? PriceDiscount { get; set; }
        public decimal? DiscountAmount { get; set; }
        public decimal? UnitListPrice { get; set; }
        public List<MenuOption> SelectedOptions { get; set; }
    }
}
