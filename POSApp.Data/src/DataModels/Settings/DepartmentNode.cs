/*
 * A department tree node that lists its settings and sub-departments and raises PropertyChanged
 * when its read-only row state changes.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace POSApp.Data.DataModels.Settings
{
    public class DepartmentNode : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name. The null check makes it do nothing when no
        /// handler is attached.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public string Department { get; set; }
        public string Icon { get; set; }
        public long? IconId { get; set; }
        public int Order { get; set; }
        public bool Predefined { get; set; }
        public List<DepartmentSettingInfo> Settings { get; set; }
        public List<SubDepartmentNode> SubDepartments { get; set; }

        /// <summary>
        /// Starts as true, so a new node is read-only until a caller sets it to false. The setter
        /// notifies on every assignment.
        /// </summary>
        private bool _IsReadOnlyModeRow = true;
        public bool IsReadOnlyModeRow
        {
            get
            {
                return (_IsReadOnlyModeRow);
            }
            set
            {
                _IsReadOnlyModeRow = value;
                RaisePropertyChanged(nameof(IsReadOnlyModeRow));
            }
        }
    }
}
