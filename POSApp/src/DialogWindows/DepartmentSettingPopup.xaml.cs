/*
 * Shows department settings, or sub-department settings when the flag is set, by handing the list
 * and flag to a new view model. That view model becomes the DataContext through the ViewModel
 * property. The property keeps no field of its own: it reads DataContext back as that view model
 * type and gives null if something else is bound.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels;
using POSApp.ViewModels.Settings;
using Telerik.Windows.Controls;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using POSApp.Services;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for DepartmentSettingPopup.xaml
    /// </summary>
    [Export]
    public partial class DepartmentSettingPopup : Window
    {

        [Import]
        public DepartmentSettingPopupViewModel ViewModel
        {
            get { return this.DataContext as DepartmentSettingPopupViewModel; }
            set { this.DataContext = value; }
        }
        public DepartmentSettingPopup(List<DepartmentSettingInfo> setting, bool isSubDepartment = false)
        {
            InitializeComponent();

            this.ViewModel = new DepartmentSettingPopupViewModel(setting, isSubDepartment);
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
