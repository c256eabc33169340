namespace POSApp.Data.DataModels.Report
{
    /// <summary>
    /// The customer (or golfer) an order was placed for, as order reports list it.
    /// </summary>
    public class OrderCustomerOrGolfer
    {
        public long ID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string MobileNo { get; set; }
    }
}
