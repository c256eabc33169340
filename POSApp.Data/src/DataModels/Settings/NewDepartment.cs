using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// A department or sub-department row of the department tree; a department holds its
    /// sub-departments in SubDepartments.
    /// </summary>
    public class NewDepartment : Bindable
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Icon { get; set; }
        public long? IconId { get; set; }
        public long? CourseMenuId { get; set; }
        public int Order { get; set; }
        public bool Predefined { get; set; }
        public bool IsActive { get; set; }
        public bool IsShow { get; set; }
        public bool IsReadOnlyModeRow { get; set; }
        public List<DepartmentSettingInfo> Settings { get; set; }
        public ObservableCollection<NewDepartment> SubDepartments { get; set; }

        /// <summary>
        /// The department's template, the value of its "Template" setting; "No Template" when it
        /// has none.
        /// </summary>
        public string DepartmentSetting
        {
            get { return Settings?.FirstOrDefault(s => s.Key == "Template")?.Value ?? "No Template"; }
        }

        /// <summary>
        /// The tags this department may still choose.
        /// </summary>
        public ObservableCollection<string> EnabledDepartmentTags
        {
            get { return GetPropertyValue<ObservableCollection<string>>(); }
            set { SetPropertyValue(value); }
        }

        public void RefreshEnabledDepartmentTags(IEnumerable<string> tags)
        {
            EnabledDepartmentTags = new ObservableCollection<string>(tags);
        }
    }
}
