/*
 * One ordered line of an order. It holds what was sold, the quantity, the unit and list prices,
 * the amounts for discount, tax and service charge, and the chosen options, both flat and by
 * category. It also holds combo parts, taxes and product data for the range systems.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Sales
{
    public class OrderDetailMenuItem
    {
        public long ID { get; set; }
        public string Title { get; set; }
        public string ItemType { get; set; }
        public OrderedItem Item { get; set; }
        public int Quantity { get; set; }
        /// <summary>
        /// UnitPrice and UnitListPrice are double while Amount and the other money fields are
        /// decimal. Arithmetic across them needs an explicit cast.
        /// </summary>
        public double UnitPrice { get; set; }
        public double UnitListPrice { get; set; }
        public decimal Amount { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal ServiceCharge { get; set; }
        public long? LoyaltyPoint { get; set; }
        public long? RefundedOrderLineItemId { get; set; }
        public List<OrderMenuOptionDetail> OrderMenuOptionDetail { get; set; }
        public List<OrderMenuOptionDetailCategory> OrderMenuOptionDetailCategories { get; set; }
        /// <summary>
        /// Each combo part carries its own quantity and options, separate from this line's own
        /// option lists.
        /// </summary>
        public List<ComboOrderDetailmenuItem> ComboOrderDetails { get; set; }
        public string MenuItemName { get; set; }
        public MenuComboItem MenuItem { get; set; }
        public ErangeProduct ErangeProduct { get; set; }
        public SelectPiProduct SelectPiProduct { get; set; }
        /// <summary>
        /// Range Express products carry a bucket size like ERange products.
        /// </summary>
        public ErangeProduct RangeExpressProduct { get; set; }
        public InRangeProduct InRangeProduct { get; set; }
        /// <summary>
        /// Holds MenuOption objects, unlike OrderMenuOptionDetail, which holds the ordered option
        /// rows with their prices.
        /// </summary>
        public List<MenuOption> SelectedOptions { get; set; }
        public decimal PriceDiscount { get; set; }
        /// <summary>
        /// Taxes lists MenuTax definitions, while OrderLineTaxes lists the OrderLineTax entries of
        /// this line. They are two separate lists.
        /// </summary>
        public List<MenuTax> Taxes { get; set; }
        public List<OrderLineTax> OrderLineTaxes { get; set; }
        public long? ParentMenuItemId { get; set; }
    }
}
