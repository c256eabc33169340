/*
 * Code-behind for the customer group list grid. Each row's action button opens a shared context
 * menu bound to the view model, and checking the refresh control reloads the first page.
 */
using POSApp.Data.DataModels.CRM;
using POSApp.ViewModels.CRM;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Telerik.Windows.Controls.GridView;

namespace POSApp.Views.CRM
{
    /// <summary>
    /// Interaction logic for CRMManageGroupView2.xaml
    /// </summary>
    [Export]
    public partial class CRMManageGroupView2 : UserControl
    {
        public CRMManageGroupView2()
        {
            InitializeComponent();
        }


        [Import]
        public CRMManageGroupViewModelV2 viewModel { get { return this.DataContext as CRMManageGroupViewModelV2; } set { this.DataContext = value; } }

        /// <summary>
        /// Opens the menu under the clicked button, whose DataContext is the row's CustomersGroup,
        /// and hides Delete and View / Edit for system-managed groups.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Marks the click handled so it does not bubble up to the row or grid.
            e.Handled = true;
            Button btn = sender as Button;
            ContextMenu cm = this.FindResource("cmButton") as ContextMenu;
            // The menu's commands are the view model's; the row is passed through PlacementTarget.
            cm.DataContext = viewModel;
            cm.PlacementTarget = btn;
            CustomersGroup customerGroup = btn.DataContext as CustomersGroup;
            // Menu items are found by header text, so these strings must match the headers in the
            // XAML exactly.
            var deleteMenuItem = cm.Items.OfType<MenuItem>().FirstOrDefault(x => x.Header.ToString() == "Delete");
            var viewMenuItem = cm.Items.OfType<MenuItem>().FirstOrDefault(x => x.Header.ToString() == "View / Edit");

            // Both branches set visibility, so state left over from a previous row is overwritten
            // on every opening.
            if (!customerGroup.IsSystemManaged)
            {
                deleteMenuItem.Visibility = Visibility.Visible;
                viewMenuItem.Visibility = Visibility.Visible;
            }
            else
            {
                deleteMenuItem.Visibility = Visibility.Collapsed;
                viewMenuItem.Visibility = Visibility.Collapsed;
            }

            cm.IsOpen = true;
        }

        private void radgridview_RowLoaded(object sender, RowLoadedEventArgs e)
        {
           
        }

        private void radgridview_Sorting(object sender, Telerik.Windows.Controls.GridViewSortingEventArgs e)
        {
        }

        private void radgridview_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
        }

        /// <summary>
        /// Reloads starting from the first page while keeping the current parameters.
        /// </summary>
        private void Refersh_Checked(object sender, RoutedEventArgs e)
        {
            viewModel.LoadFirstPageWithCurrentParams();
        }
    }
}
