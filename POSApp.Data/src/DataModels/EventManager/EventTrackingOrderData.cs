/*
 * One order tracked against an event: when it was paid, by which customer, at which terminal
 * location, how it was paid, and its amount. The amount is not nullable.
 */
using System;

namespace POSApp.Data.DataModels.EventManager
{
    public class EventTrackingOrderData
    {
        public long OrderId { get; set; }
        public DateTime? PaidAt { get; set; }
        public string CustomerName { get; set; }
        public string TerminalLocationName { get; set; }
        public string PaymentType { get; set; }
        public decimal Amount { get; set; }
    }
}
