/*
 * One chosen option on an order line. It holds the price in double and nullable decimal forms, the
 * unit discount and total, tax, service charge and the amount intended for refund. It can hold
 * combo parts of its own, plus a hole count and hole-return choices for hole-based options.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Sales
{
    public class OrderMenuOptionDetail
    {
        public long ID { get; set; }
        public string MenuOptionName { get; set; }
        public double MenuOptionPrice { get; set; }
        public decimal? UnitPrice { get; set; }
        public decimal? UnitDiscount { get; set; }
        public decimal? TotalMenuOptionPrice { get; set; }
        public decimal IntendedRefundAmount { get; set; }
        public decimal? Tax { get; set; }
        public decimal ServiceCharge { get; set; }
        public List<ComboOrderDetailmenuItem> ComboOrderDetails { get; set; }
        public int Holes { get; set; }
        /// <summary>
        /// NoOfHolesToReturn lists the choices, and SelectedNoOfHolesToReturn keeps the one picked.
        /// </summary>
        public List<int> NoOfHolesToReturn { get; set; }
        public int SelectedNoOfHolesToReturn { get; set; }
        public long? CourseFoodItemOptionCategoryId { get; set; }
        public long? MenuOptionId { get; set; }
    }
}
