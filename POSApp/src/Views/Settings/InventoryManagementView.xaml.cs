/*
 * Exports an inventory settings view through MEF. The view stores its grid and its imported view
 * model in the DataUserControl fields radgridviewBase and viewModelbase, and opens bulk export and
 * bulk import context menus from buttons.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using POSApp.ViewModels.Settings;
using Telerik.Windows.Controls.GridView;
using System.Net.Http;
using POSApp.Controls;
using System.Windows.Threading;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for InventoryManagementView.xaml
    /// </summary>
    [Export]
    public partial class InventoryManagementView : DataUserControl
    {
        public InventoryManagementView()
        {
            InitializeComponent();
            // radgridview is assigned by InitializeComponent, so this copy must come after that
            // call or it would store null.
            radgridviewBase = radgridview;
        }

        /// <summary>
        /// The import setter fills both viewModelbase and DataContext. The getter reads DataContext
        /// back and yields null if it holds another type.
        /// </summary>
        [Import]
        public InventoryManagementViewModel viewModel
        {
            get
            {
                return DataContext as InventoryManagementViewModel;
            }
            set
            {
                viewModelbase = value;
                DataContext = value;
            }
        }
        /// <summary>
        /// Marks the click handled, then opens the BulkExportContextMenu resource anchored to the
        /// clicked button. The resource must exist and be a ContextMenu, since FindResource throws
        /// on a missing key.
        /// </summary>
        protected void Export_Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            e.Handled = true;

            var sourceButton = sender as Button;
            var contextMenu = this.FindResource("BulkExportContextMenu") as ContextMenu;
            contextMenu.PlacementTarget = sourceButton;
            contextMenu.IsOpen = true;
        }

        /// <summary>
        /// Follows the same steps as the export handler, using BulkImportContextMenu.
        /// </summary>
        protected void Import_Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            e.Handled = true;

            var sourceButton = sender as Button;
            var contextMenu = this.FindResource("BulkImportContextMenu") as ContextMenu;
            contextMenu.PlacementTarget = sourceButton;
            contextMenu.IsOpen = true;
        }
    }
}
