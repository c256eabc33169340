/*
 * Code-behind for the QuickBooks vendor settings view. It only loads its XAML and exposes an
 * MEF-imported view model that is read from and written to DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for QuickBooksVendorView.xaml
    /// </summary>
    [Export]
    public partial class QuickBooksVendorView : UserControl
    {
        #region Constructors
        public QuickBooksVendorView()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Public Properties
        [Import]
        public ViewModels.Settings.QuickBooksVendorViewModel viewModel
        {
            get
            {
                // This gives null until MEF sets the property, or if DataContext holds any other
                // type.
                return this.DataContext as ViewModels.Settings.QuickBooksVendorViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        #endregion
    }
}
