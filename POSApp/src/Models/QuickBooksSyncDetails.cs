/*
 * Records QuickBooks sync runs: the requested range, start and completion times, outcome, last
 * order reached, and paging. A record object can hold either a single run or a list of runs, and
 * the root object adds totals and page counts around it.
 */
using POSApp.Data.DataModels.EventManager;
using System;
using System.Collections.Generic;

namespace POSApp.Models
{
    public class QuickBooksSyncDetails
    {
        public long ID { get; set; }
        public long ClubID { get; set; }
        /// <summary>
        /// The requested range is non-nullable, so an unset value is DateTime.MinValue. The actual
        /// start, completion and audit times stay null until they are filled.
        /// </summary>
        public DateTime SyncFromDateTime { get; set; }
        public DateTime SyncToDateTime { get; set; }
        public DateTime? SyncStartDateTime { get; set; }
        public DateTime? SyncCompletionDateTime { get; set; }
        public string SyncDoneByUserID { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public bool IsSuccess { get; set; }
        public long? LastSyncOrderId { get; set; }
        public string QBTypes { get; set; }
        public int? PageIndex { get; set; }
        public int? PageSize { get; set; }

        /// <summary>
        /// These text copies of the range are separate properties, so nothing here keeps them in
        /// step with the DateTime values.
        /// </summary>
        public string SyncFromDateTime_ { get; set; }
        public string SyncToDateTime_ { get; set; }
    }

    public class QuickBooksSyncDetailsRecord
    {
        public QuickBooksSyncDetails QuickBooksSyncDetails { get; set; }

        /// <summary>
        /// Records holds a list of runs, while QuickBooksSyncDetails holds one run; either may be
        /// null.
        /// </summary>
        public IList<QuickBooksSyncDetails> Records { get; set; }

    }
    public class QuickBooksSyncDetailsRootObject
    {
        /// <summary>
        /// Paging totals sit beside Record. PageSize and PageIndex are nullable, but Page and
        /// TotalPages default to 0.
        /// </summary>
        public QuickBooksSyncDetailsRecord Record { get; set; }
        public int TotalRecords { get; set; }
        public int? PageSize { get; set; }
        public int Page { get; set; }
        public int TotalPages { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
        public int? PageIndex { get; set; }
    }
}
