namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// One flat row of the event tracking report; Rowtype tells a Summary, OrdersHearders,
    /// OrderEntries or Total row apart.
    /// </summary>
    public class EventTrackingOrderDataToDisplayList
    {
        public string FenvoriaEventType { get; set; }
        public string Title { get; set; }
        public string Rowtype { get; set; }
        public string CustomerName { get; set; }
        public string TerminalLocationName { get; set; }
        public string Date { get; set; }
        public string PaymentType { get; set; }
        public string Amount { get; set; }
    }
}
