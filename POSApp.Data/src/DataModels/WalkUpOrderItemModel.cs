/*
 * A walk-up order item that carries only its decimal unit price.
 */
namespace POSApp.Data.DataModels
{
    public class WalkUpOrderItemModel
    {
        public decimal UnitPrice { get; set; }
    }
}
