/*
 * Responses for one golfer and for a page of golfers; each declares its own Status and Message
 * instead of using a base response type.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.EventManager
{
    public class EventGolferResponseBody
    {
        public EventGolfer Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

    public class EventGolfersResponseBody
    {
        public List<EventGolfer> Record { get; set; }
        public int TotalRecords { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
        /// <summary>
        /// Taken from the payload as it is; nothing here derives it from TotalRecords and PageSize.
        /// </summary>
        public int TotalPages { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }

    }
}
