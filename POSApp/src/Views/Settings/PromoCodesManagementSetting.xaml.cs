/*
 * A promo code settings grid built on DataUserControl: the constructor hands the XAML grid to the
 * base class field radgridviewBase, and the imported view model is written to both DataContext and
 * the base field viewModelbase, so the bindings and the base class share one instance.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using POSApp.Controls;
using POSApp.ViewModels.Settings;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for PromoCodesManagementSetting.xaml
    /// </summary>
    [Export]
    public partial class PromoCodesManagementSetting : DataUserControl
    {
        public PromoCodesManagementSetting()
        {
            InitializeComponent();
            // Must run after InitializeComponent, which creates the radgridview field.
            this.radgridviewBase = this.radgridview;
        }

        [Import]
        public PromoCodesManagementSettingViewModel viewModel
        {
            

            get { return this.DataContext as PromoCodesManagementSettingViewModel; }

            // Both targets are assigned together so they cannot point at different view models.
            set { this.DataContext = value; this.viewModelbase = value; }

        }

        private void DataGrid_CustomerScrollChanged(object sender, RoutedEventArgs e)
        {
           
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            int index = e.Row.GetIndex();
        }

        private void RadButton_Click(object sender, RoutedEventArgs e)
        {
        }
        
    }
}
