using System;

namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// One page of an event search: the search text, the club, the dates and the event type.
    /// </summary>
    public class EventSerachRequestModel
    {
        public string SearchTerm { get; set; }
        public long ClubId { get; set; }
        public int Page { get; set; }
        public int PageSize { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public long? TerminalLocationId { get; set; }
        public string FenvoriaEventType { get; set; }
    }
}
