/*
 * One LightSpeed price of an item: its use type and amount.
 */
namespace POSApp.Data.DataModels.LightSpeed
{
    public class ItemPrice
    {
        public string useType { get; set; }

        public decimal amount { get; set; }
    }
}
