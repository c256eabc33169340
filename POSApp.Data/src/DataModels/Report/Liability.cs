using System;
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    /// <summary>
    /// Response wrapper for the liability report. Unlike the ledger adjustment response, Status
    /// here is a bool, so callers must not compare it with an integer code.
    /// </summary>
    public class LiabilityResponseBody
    {
        /// <summary>
        /// Record to hold the Message, Array of events, Status for Liability.
        /// </summary>
        public Liability Record { get; set; }
        /// <summary>
        /// To hold the api response status.
        /// </summary>
        public bool Status { get; set; }
        /// <summary>
        /// Liability api response Message.
        /// </summary>
        public string Message { get; set; }
    }
    /// <summary>
    /// Outstanding liabilities grouped by event type. Each list deserializes to null when the field
    /// is missing from the response, so check each one before enumerating.
    /// </summary>
    public class Liability
    {
        /// <summary>
        /// OnlineEvents Event Summary of event module
        /// </summary>
        public List<LiablityEventModel> OnlineEvents { get; set; }
        /// <summary>
        /// OnlineEventsRegistration Attendees Info
        /// </summary>
        public List<LiablityEventModel> OnlineEventsRegistrations { get; set; }
        /// <summary>
        /// Banquets Event Summary of event module
        /// </summary>
        public List<LiablityEventModel> Banquets { get; set; }
        /// <summary>
        /// GolfOutings Event Summary of event module
        /// </summary>
        public List<LiablityEventModel> GolfOutings { get; set; }
        /// <summary>
        /// GolfLeagues Event Summary of event module
        /// </summary>
        public List<LiablityEventModel> GolfLeagues { get; set; }
        /// <summary>
        /// TeeTimes Event Summary of event module
        /// </summary>
        public List<LiablityEventModel> TeeTimes { get; set; }
        /// <summary>
        /// GiftCards Event Summary of event module
        /// </summary>
        public List<LiablityEventModel> GiftCards { get; set; }
        /// <summary>
        /// ActivityOutings Event Summary of event module
        /// </summary>
        public List<LiablityEventModel> ActivityOutings { get; set; }
        /// <summary>
        /// ActivityLeagues Event Summary of event module
        /// </summary>
        public List<LiablityEventModel> ActivityLeagues { get; set; }
    }
    /// <summary>
    /// One liability row. The amounts are non-nullable decimals, so a missing or null JSON amount
    /// reads as 0 here rather than as absent.
    /// </summary>
    public class LiablityEventModel
    {
        /// <summary>
        /// date of accured of the event
        /// </summary>
        public DateTime? DateOfAccured { get; set; }
        /// <summary>
        /// holds the event type
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// title of the event
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// name of the event customer 
        /// </summary>
        public string CustomerName { get; set; }
        /// <summary>
        /// total amount of the event
        /// </summary>
        public decimal Total { get; set; }
        /// <summary>
        /// amount deposited of the event
        /// </summary>
        public decimal DepositedAmount { get; set; }
        /// <summary>
        /// balance due for the amount 
        /// </summary>
        public decimal BalanceDue { get; set; }
        /// <summary>
        /// credit remaining for the event
        /// </summary>
        public decimal CreditDue { get; set; }
        /// <summary>
        /// planned date of the event
        /// </summary>
        public DateTime? AnticipatedDate { get; set; }
        /// <summary>
        /// name of the club
        /// </summary>
        public string ClubName { get; set; }
        /// <summary>
        /// name of the course
        /// </summary>
        public string CourseName { get; set; }
    }
}
