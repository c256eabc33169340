/*
 * Holds a class type's discount percentage for a department and optional subdepartment, plus the
 * objects selected for editing and a read-only flag.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class DiscountRule
    {
        public long ClassTypeId { get; set; }
        /// <summary>
        /// Holds a second DiscountRule, which can hold its own in turn, so instances can nest.
        /// </summary>
        public DiscountRule CloneDiscountRule { get; set; }
        public int ClubId { get; set; }
        public long DepartmentId { get; set; }
        /// <summary>
        /// Nullable, so a rule can exist without a percentage set.
        /// </summary>
        public decimal? DiscountPercentage { get; set; }
        public long Id { get; set; }
        public bool IsReadOnlyModeRow { get; set; }
        /// <summary>
        /// Separate from DepartmentId and SubDepartmentId; nothing here keeps them in step.
        /// </summary>
        public POSApp.Data.DataModels.EventManager.ManageDepartment SelectedDepartment { get; set; }
        public long? SubDepartmentId { get; set; }
        public POSApp.Data.DataModels.EventManager.SubDepartment SelectedSubDepartment { get; set; }
    }
}
