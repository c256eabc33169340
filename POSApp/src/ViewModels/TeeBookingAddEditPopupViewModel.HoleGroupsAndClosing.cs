/*
 * Exposes the course's hole groups from shared application data, keeps a change-notifying
 * visibility value, and closes the popup view.
 */
using System.Collections.Generic;

namespace POSApp.ViewModels
{
    public partial class TeeBookingAddEditPopupViewModel
    {
        /// <summary>
        /// The course's hole groups, key to display name ("back" to its tee sheet name).
        /// </summary>
        public new Dictionary<string, string> SelectedTeesheetResourcesList
        {
            get { return ApplicationData.Instance.TeeSheetResource; }
        }

        /// <summary>
        /// Starts collapsed, so the bound element stays hidden until a value is set.
        /// </summary>
        private System.Windows.Visibility cancelledAtVisibility = System.Windows.Visibility.Collapsed;
        public System.Windows.Visibility CancelledAtVisibility
        {
            get { return cancelledAtVisibility; }
            // Raises the notification on every set, even an unchanged one.
            set { cancelledAtVisibility = value; RaisePropertyChanged("CancelledAtVisibility"); }
        }

        protected override void ClosePopupWindow()
        {
            // Does nothing when no view has been assigned.
            addEditTeeBookingPopupView?.Close();
        }
    }
}
