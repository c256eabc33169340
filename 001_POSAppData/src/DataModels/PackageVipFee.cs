namespace POSApp.Data.DataModels
{
    public class PackageVipFee
    {
        public string VipLevel { get; set; }

        public decimal Amount { get; set; }
    }
}
