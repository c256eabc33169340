/*
 * Code-behind for a view that gets its view model through a MEF import, stores it as the
 * DataContext, and forwards the sub-department grid's selected row to a view model command when
 * the button is clicked.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using POSApp.ViewModels.Settings;
using Telerik.Windows.Controls;

namespace POSApp.Views.Settings
{
    [Export]
    /// <summary>
    /// Interaction logic for NewDepartmentView.xaml
    /// </summary>
    public partial class NewDepartmentView : UserControl
    {
        public NewDepartmentView()
        {
            InitializeComponent();
        }

        [Import]
        public NewDepartmentViewModel viewModel
        {
            get
            {
                return this.DataContext as NewDepartmentViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The selected row is passed as it is, so the command receives null when no row is
            // selected.
            viewModel.OpenSettingDialogByEnableDisableSettingCommand.Execute(subDepartmentsGrid.SelectedItem);
        }
    }
}
