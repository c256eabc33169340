/*
 * A roles management view built on DataUserControl. The constructor and the imported view model
 * setter give the base class the grid and the view model. Pressing Return in the search box turns
 * its text into a command on that view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel.Composition;
using POSApp.Controls;
using Telerik.Windows.Controls;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows;


namespace POSApp.Views.Settings
{
    [Export]
    /// <summary>
    /// Interaction logic for ManageRolesView.xaml
    /// </summary>
    public partial class ManageRolesView : DataUserControl
    {
        public ManageRolesView()
        {
            InitializeComponent();
            // Exposes this view's Telerik grid to the DataUserControl base class through
            // radgridviewBase.
            this.radgridviewBase = this.radgridview;
        }
        [Import]
        public ManageRolesViewModel viewModel
        {

            get
            {
                return this.DataContext as ManageRolesViewModel;
            }
            set
            {
                // viewModelbase is assigned along with DataContext, so the base class and the
                // bindings share one view model instance.
                viewModelbase = value;
                this.DataContext = value;
            }
        }
        private void WatermarkTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return acts; other keys just edit the box's text.
            if (e.Key == Key.Return)
            {
                TextBox searchbox = sender as TextBox;
                // Non-empty text becomes SearchTerm and then runs OpenManageModifierCommand.
                // Emptying the box and pressing Return runs ClearSearchCommand instead.
                if (!String.IsNullOrEmpty(searchbox.Text))
                {
                    viewModel.SearchTerm = searchbox.Text;
                    viewModel.OpenManageModifierCommand.Execute(viewModel);
                }
                else
                {
                    viewModel.ClearSearchCommand.Execute(viewModel);
                }
            }
        }

        private void Button_click(object sender, RoutedEventArgs e)
        {
        }

    }
}
