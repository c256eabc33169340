/*
 * Customer archive view that hands its grid and view model to the DataUserControl base class. The
 * constructor registers the grid as radgridviewBase, and assigning viewModel sets both
 * viewModelbase and DataContext.
 */
using POSApp.ViewModels.CRM;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace POSApp.Views.CRM
{
    /// <summary>
    /// Interaction logic for ArchiveCustomerView.xaml
    /// </summary>
    [Export]
    public partial class ArchiveCustomerView : Controls.DataUserControl
    {
        public ArchiveCustomerView()
        {
            InitializeComponent();

            radgridviewBase = radgridview;
        }

        [Import]
        public ArchiveCustomerViewModel viewModel { get { return this.DataContext as ArchiveCustomerViewModel; } set { viewModelbase = value; this.DataContext = value; } }
    }
}
