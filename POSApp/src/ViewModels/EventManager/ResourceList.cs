/*
 * Describes selectable resources with the same shape as the course entries. ResourceList holds a
 * string CourseId, a Key, a selection flag and a display name, and its two setters notify through
 * Bindable's RaisePropertyChanged. SelectedResource holds a numeric CourseId with hole-group
 * strings.
 */
using System.Collections.Generic;

namespace POSApp.ViewModels.EventManager
{
    public class ResourceList : Bindable
    {
        private bool isSelected;
        private string _ResourceName;

        public string CourseId { get; set; }
        public string Key { get; set; }
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public string ResourceName
        {
            get
            {
                return _ResourceName;
            }
            set
            {
                _ResourceName = value;
                RaisePropertyChanged("ResourceName");
            }
        }
    }

    public class SelectedResource
    {
        public long CourseId { get; set; }
        /// <summary>
        /// No constructor creates this list, so it stays null until it is assigned.
        /// </summary>
        public List<string> HoleGroups { get; set; }
    }
}
