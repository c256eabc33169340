namespace POSApp.Data.DataModels.OnDemand
{
    /// <summary>
    /// An order placed from the app for delivery at the turn or by the beverage cart; Latitude and
    /// Longitude are where the golfer asked for it, as text.
    /// </summary>
    public class OnDemandOrder
    {
        public long Id { get; set; }

        public long? OrderId { get; set; }

        public string OrderNumber { get; set; }

        public string Status { get; set; }

        public string CustomerName { get; set; }

        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public decimal? GrandTotal { get; set; }

        public string OnDemandRejectionReason { get; set; }
    }
}
