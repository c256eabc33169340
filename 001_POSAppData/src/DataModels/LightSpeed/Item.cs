namespace POSApp.Data.DataModels.LightSpeed
{
    public class Item
    {
        public string itemID { get; set; }

        public string description { get; set; }

        public Prices Prices { get; set; }
    }
}
