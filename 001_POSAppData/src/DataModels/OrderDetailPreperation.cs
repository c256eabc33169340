namespace POSApp.Data.DataModels
{
    public class OrderDetailPreperation
    {
        public int Quantity { get; set; }
        public string ItemName { get; set; }
        public string KDSSetting { get; set; }
        public string PreparationInstructions { get; set; }
    }
}
