namespace POSApp.Data.DataModels
{
    public class PriceInfo
    {
        public string ClassName { get; set; }
    }
}
