/*
 * Tracks whether a sheet is selected and which hole value is chosen for it. Each setter stores the
 * value, then raises a change notice through ViewModelBase using the property's name.
 */
using POSApp.Data.DataModels;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.ViewModels.EventManager
{
    public class StarterSelectedSheet : ViewModelBase
    {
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
                RaisePropertyChanged("IsSelected");
            }
        }
        private string selectedHoleValue;
        public string SelectedHoleValue
        {
            get
            {
                return selectedHoleValue;
            }
            set
            {
                selectedHoleValue = value;
                RaisePropertyChanged("SelectedHoleValue");
            }
        }
    }
}
