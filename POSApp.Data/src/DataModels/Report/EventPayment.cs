/*
 * A payment for an event, linked by a nullable EventId and GolferId, with status, type, paid date
 * and the nested Event.
 */
using System;

namespace POSApp.Data.DataModels.Report
{
    public class EventPayment
    {
        public string BT_ResponseText { get; set; }
        public string BT_TransId { get; set; }
        public long? EventId { get; set; }
        public long? GolferId { get; set; }
        public string MembershipID { get; set; }
        public DateTime? PaidDate { get; set; }
        public long PaymentId { get; set; }
        public string PaymentStatus { get; set; }
        public string PaymentType { get; set; }
        /// <summary>
        /// EventId and this nested Event are separate members, and nothing here keeps them
        /// consistent.
        /// </summary>
        public Event Event { get; set; }
    }
}
