/*
 * Holds one department-level rule of a discount: the department and optional subdepartment it
 * covers, its value, and the objects selected for editing.
 */
using System;

namespace POSApp.Data.DataModels.Settings
{
    public class DiscountDepartmentRule
    {
        /// <summary>
        /// Holds a second DiscountDepartmentRule, which can hold its own in turn, so instances can
        /// nest.
        /// </summary>
        public DiscountDepartmentRule CloneDiscountDepartmentRule { get; set; }
        public long ClubId { get; set; }
        public DateTime CreatedAt { get; set; }
        /// <summary>
        /// Non-nullable, so an unset department reads as 0, while SubDepartmentId reads as null.
        /// </summary>
        public long DepartmentId { get; set; }
        public long DiscountId { get; set; }
        public int Id { get; set; }
        public bool IsReadOnlyModeRow { get; set; }
        /// <summary>
        /// These objects are separate from DepartmentId and SubDepartmentId; nothing here keeps
        /// them in step.
        /// </summary>
        public POSApp.Data.DataModels.EventManager.ManageDepartment SelectedDepartment { get; set; }
        public POSApp.Data.DataModels.EventManager.SubDepartment SelectedSubDepartment { get; set; }
        public long? SubDepartmentId { get; set; }
        public DateTime UpdatedAt { get; set; }
        public decimal? ValueAmount { get; set; }
        public decimal? ValuePercentage { get; set; }
        public string ValueType { get; set; }
    }
}
