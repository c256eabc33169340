/*
 * A non-menu order line kept in POSOrder.OrderLineItems; CreateOrderRequest copies it into the
 * save request after the menu items.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class OrderLineItem
    {
        public long Id { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Tells which kind of thing Item holds, for example the assembly-qualified name of
        /// GolfLeagueCheckinOrderLineItem; it is sent unchanged.
        /// </summary>
        public string ItemType { get; set; }
        public int Quantity { get; set; }
        /// <summary>
        /// Not sent when the order is saved; CostPrice, IsSelected and OrderDetailId stay on the
        /// client.
        /// </summary>
        public decimal CostPrice { get; set; }
        public decimal UnitListPrice { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal Amount { get; set; }
        public decimal TaxAmount { get; set; }
        /// <summary>
        /// The ordered thing: an EventItem, OrderDetailMenuItem, ComboOrderDetail, SubCategoryOption and so on,
        /// told apart by ItemType.
        /// </summary>
        public dynamic Item { get; set; }
        public bool IsSelected { get; set; }
        public long OrderDetailId { get; set; }
        public List<MenuOption> SelectedOptions { get; set; }
    }
}
