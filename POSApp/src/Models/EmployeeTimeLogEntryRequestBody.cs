/*
 * Carries a filter for time-log entries: approval statuses, selected users, a date range, an
 * optional club and paging values.
 */
using System;
using System.Collections.Generic;

namespace POSApp.Models
{
    public class EmployeeTimeLogEntryRequestBody
    {
        public List<string> ApprovalStatuses { get; set; }
        public List<MultipleUserClass> MultipleUser { get; set; }
        /// <summary>
        /// An unset PageSize is 0 because the property is not nullable, while PageIndex can stay
        /// null.
        /// </summary>
        public int PageSize { get; set; }
        public int? PageIndex { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public long? ClubId { get; set; }
    }
}
