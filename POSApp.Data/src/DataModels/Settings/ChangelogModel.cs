/*
 * Carries the change history of a record. RequstChangelog asks for one record's log by ID and
 * type, with optional change types and paging. RecordChangelogResponseBody returns one page of
 * RecordChangelog entries together with the total, page size and page counts. Each entry keeps who
 * made the change, when, the action taken and the record before and after as strings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// Getting record changelog List
    /// </summary>
    public class RecordChangelog
    {
        public long Id { get; set; }
        public long? ChangedById { get; set; }
        public string ChangedBy { get; set; }
        public string ChangedByType { get; set; }
        public string ChangeDescription { get; set; }
        public DateTime CreatedAt { get; set; }
        public string Record { get; set; }
        public long RecordId { get; set; }
        public string RecordType { get; set; }
        public string ChangedRecord { get; set; }
        public string RecordDifference { get; set; }
        public string Action { get; set; }
    }

    /// <summary>
    /// Changelog type model
    /// </summary>
    public class ChangeLogType
    {
        public string Name { get; set; }
        /// <summary>
        /// IsSelected only wraps this field and raises no change event, so a bound view is not told
        /// when code changes it.
        /// </summary>
        private bool isSelected;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
            }
        }
    }

    public class RecordChangelogResponseBody
    {
        public RecordChangelogData Record { get; set; }
        public int TotalRecords { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
        public int TotalPages { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

    public class RecordChangelogData
    {
        public ObservableCollection<RecordChangelog> RecordChangelog { get; set; }
    }

    public class RequstChangelog
    {
        public long? recordId { get; set; }
        public string recordType { get; set; }
        public List<ChangeLogType> ChangeLogList { get; set; }
        /// <summary>
        /// CurrentPage and pageSize are nullable, so a request may leave paging unset.
        /// </summary>
        public int? CurrentPage { get; set; }
        public int? pageSize { get; set; }
    }
}
