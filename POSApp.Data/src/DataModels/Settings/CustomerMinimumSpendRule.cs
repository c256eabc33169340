using System;
using System.Collections.Generic;
using POSApp.Data.DataModels.EventManager;

namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// A minimum spend rule of a member's class: Amount to spend in the departments within each
    /// period of SelectedFrequency between FromDate and ToDate.
    /// </summary>
    public class CustomerMinimumSpendRule
    {
        public long? Id { get; set; }
        public long? ClassTypeID { get; set; }
        public string Title { get; set; }
        public long? DepartmentId { get; set; }
        public decimal? Amount { get; set; }
        public string ClassTypeName { get; set; }
        public decimal? SpendAmount { get; set; }
        public decimal? RemainingAmount { get; set; }
        public string SelectedFrequency { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public List<ManageDepartment> Departments { get; set; }
        /// <summary>
        /// The department names joined for display.
        /// </summary>
        public string Department { get; set; }
        public string GetSelectedDepartments { get; set; }
        public bool IsClosed { get; set; }
        public bool IsReadOnlyModeRow { get; set; }
    }
}
