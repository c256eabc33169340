/*
 * Has the same filter shape as the time-log request, adding a list of pending payroll entries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace POSApp.Models
{
    public class PayrollSummaryRequestBody
    {
        public List<string> ApprovalStatuses { get; set; }
        public List<MultipleUserClass> MultipleUser { get; set; }
        public int PageSize { get; set; }
        public int? PageIndex { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public long? ClubId { get; set; }
        /// <summary>
        /// The pending entries are held in an ObservableCollection of PayrollCenter rather than a
        /// List, so bound views see additions and removals.
        /// </summary>
        public ObservableCollection<PayrollCenter> PendingUserList { get; set; }
    }
}
