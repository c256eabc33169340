/*
 * One line of a purchase order: the item's identity, barcode and PLU, stock and purchase
 * quantities, costs and selling price. CalculateTotals derives ProductCost from the purchase
 * quantity and unit cost, so it must be called again after either one changes.
 */
namespace POSApp.Data.DataModels.Settings.PurchaseOrders
{
    public class PurchaseOrderItem
    {
        public string Barcode { get; set; }
        public string BarcodeType { get; set; }
        public int CourseFoodItemDetailId { get; set; }
        public decimal? CurrentUnitCost { get; set; }
        public long Id { get; set; }
        public long? InStockQuantity { get; set; }
        public bool IsCheckedCheckBox { get; set; }
        public bool IsEnableBarcode { get; set; }
        public int NewCost { get; set; }
        public string Notes { get; set; }
        public string PLU { get; set; }
        public decimal? ProductCost { get; set; }
        public long? PurchaseQuantity { get; set; }
        public decimal? SellingPrice { get; set; }
        public string Title { get; set; }
        public long? TotalQuantity { get; set; }
        public decimal? UnitCost { get; set; }
        public void CalculateTotals()
        {
            // Lifted multiplication: if either PurchaseQuantity or UnitCost is null, ProductCost
            // becomes null; otherwise, for example, 4 units at 2.50 give 10.00.
            ProductCost = PurchaseQuantity * UnitCost;
        }
    }
}
