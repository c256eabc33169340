/*
 * Code-behind for the Clover payment report view, whose view model is held as the DataContext
 * through an MEF import.
 */
using POSApp.Common;
using POSApp.ViewModels.Report;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for CloverPaymentReportView.xaml
    /// </summary>
    [Export]
    public partial class CloverPaymentReportView : UserControl
    {
        [Import]
        public CloverPaymentsReportViewModel ViewModel { get { return this.DataContext as CloverPaymentsReportViewModel; } set { this.DataContext = value; } }

        public CloverPaymentReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Puts the rdBtn3 option into its checked state, which raises its Checked event and
        /// updates any binding on IsChecked.
        /// </summary>
        public void OnImportsSatisfied()
        {
            rdBtn3.IsChecked = true;
        }
    }
}
