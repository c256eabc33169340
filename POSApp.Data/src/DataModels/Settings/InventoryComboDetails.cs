/*
 * Pairs an optional CourseFoodItemDetailId with an optional quantity.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class InventoryComboDetails
    {
        public long? CourseFoodItemDetailId { get; set; }
        public int? Quantity { get; set; }
    }
}
