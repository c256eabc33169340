namespace POSApp.Data.DataModels.Settings.PurchaseOrders
{
    public class PurchaseOrder
    {
        public long Id { get; set; }
        public string PONumber { get; set; }
        public long? VendorId { get; set; }
        /// <summary>
        /// The vendor's title and the club's name, filled in on the client for the list.
        /// </summary>
        public string RefName { get; set; }
        public string Store { get; set; }
    }
}
