/*
 * Models selectable inventory tree nodes: a department holds sub-departments, and a sub-department
 * holds categories. In both types only IsSelected raises a change notice; the ids, names and child
 * lists are plain properties. Note that the department id is a long named Id, and the
 * sub-department id is an int named ID.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace POSApp.Data.DataModels.Settings
{
    public class MultipleInventoryDepartment : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// If no handler is attached, nothing happens. The method is public, so callers can raise
        /// notices for other properties too.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public long Id { get; set; }
        public string Name { get; set; }
        public List<MultipleInventorySubDepartment> SubDepartments { get; set; }

        bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // The notice fires on every set, even when the value does not change.
                isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
    }

    public class MultipleInventorySubDepartment : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same pattern as in the department: without subscribers it does nothing.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public int ID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Nullable, so a sub-department can come without this value.
        /// </summary>
        public long? CourseMenuID { get; set; }
        public List<InventoryCategory> Categories { get; set; }

        bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
    }
}
