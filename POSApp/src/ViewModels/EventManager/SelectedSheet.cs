/*
 * Holds the selection state of a single sheet: whether it is selected, and the hole value chosen
 * for it.
 */
namespace POSApp.ViewModels.EventManager
{
    using MvvmValidation;
    using POSApp.Data.DataModels;
    using POSApp.Data.DataModels.EventManager;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using POSApp.Common;
    using RestSharp;
    using System.Windows;

    public class SelectedSheet : ViewModelBase
    {
        private bool isSelected;
        private string selectedHoleValue;

        /// <summary>
        /// Both setters raise the change notification on every assignment, even when the value is
        /// unchanged, so bound views refresh each time.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            set
            {
                this.isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public string SelectedHoleValue
        {
            get
            {
                return this.selectedHoleValue;
            }

            set
            {
                this.selectedHoleValue = value;
                RaisePropertyChanged("SelectedHoleValue");
            }
        }
    }
}
