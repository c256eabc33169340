namespace POSApp.Data.DataModels.Settings
{
    public class InventoryProducts
    {
        public int ID { get; set; }
    }
}
