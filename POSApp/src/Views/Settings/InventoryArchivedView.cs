/*
 * Settings view built on DataUserControl. The imported view model is given both to the base field
 * viewModelbase and to DataContext. The constructor hands this view's grid to the base through
 * radgridviewBase.
 */
using POSApp.Controls;
using POSApp.Data.DataModels;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;


namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for InventoryArchivedView.xaml
    /// </summary>
    [Export]
    public partial class InventoryArchivedView : DataUserControl
    {
        [Import]
        public InventoryArchivedViewModel viewModel
        {
            get { return DataContext as InventoryArchivedViewModel; }
            set {
                viewModelbase = value;
                DataContext = value; 
            }
        }

        public InventoryArchivedView()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because the named radgridview field is only
            // assigned while the XAML loads.
            radgridviewBase = radgridview;
        }
    }
}
