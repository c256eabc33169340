/*
 * A dialog for a department's sub-department settings, whose constructor builds its view model
 * from the given department and sets it as DataContext. The close button records Cancel in Result
 * and then closes the window.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.Data.DataModels.Settings;

namespace POSApp.DialogWindows {
    [Export]
    public partial class ManageSubDepartmentSettingPopup : Window {

        private ManageSubDepartmentSettingPopupView result;

        [Import]
        public ViewModels.Settings.ManageSubDepartmentSettingViewModel viewModel {
            get { return DataContext as ViewModels.Settings.ManageSubDepartmentSettingViewModel; }
            set { DataContext = value; }
        }

        public ManageSubDepartmentSettingPopup(NewDepartment department) {

            this.InitializeComponent();
            this.viewModel = new ViewModels.Settings.ManageSubDepartmentSettingViewModel(department);
        }

        public ManageSubDepartmentSettingPopupView Result {

            get { return this.result; }
            private set { this.result = value; }

        }

        private void CloseEditSubDepartmentPopup_Click(object sender, RoutedEventArgs e) {

            // This is the only place Result is set, so if the window is closed any other way,
            // Result keeps the enum's default value.
            this.Result = ManageSubDepartmentSettingPopupView.Cancel;
            this.Close();

        }
    }
}
