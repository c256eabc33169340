/*
 * Shows the customer loyalty report through the DataUserControl base class. Setting the imported
 * view model makes it the DataContext and also hands it to the base as viewModelbase. The
 * constructor gives the base the grid defined in XAML.
 */
using POSApp.Controls;
using POSApp.Models;
using POSApp.ViewModels.CRM;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for CustomerLoyaltyReportView.xaml
    /// </summary>
    [Export]
    public partial class CustomerLoyaltyReportView : DataUserControl
    {
        [Import]
        public CustomerLoyaltyViewModel viewModel
        {
            get
            {
                return this.DataContext as CustomerLoyaltyViewModel;
            }
            set
            {
                this.viewModelbase = value;
                this.DataContext = value;
            }
        }
        public CustomerLoyaltyReportView()
        {
            InitializeComponent();
            this.radgridviewBase = radgridview;
        }
    }
}
