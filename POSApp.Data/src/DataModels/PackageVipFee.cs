namespace POSApp.Data.DataModels
{
    public class PackageVipFee
    {
        public string VipLevel { get; set; }

        public decimal Amount { get; set; }

        /// <summary>
        /// The package's VIP amount of each pax position, as the server sends it.
        /// </summary>
        public string[] vipAmount { get; set; }
    }
}
