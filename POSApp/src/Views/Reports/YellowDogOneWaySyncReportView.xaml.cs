/*
 * Shows a one-way sync report in a grid: like the other report views, it hands the grid and the
 * imported view model to the DataUserControl base and keeps the view model in the DataContext. It
 * also declares a flat row type with item, sale, register and employee fields.
 */
using Microsoft.Practices.ServiceLocation;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using POSApp.Events;
using POSApp.ViewModels;
using POSApp.Controls;
using Telerik.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Controls.Primitives;
using Telerik.Windows.Controls.GridView;
using System.Windows.Input.StylusPlugIns;
using POSApp.Properties;
using POSApp.Helpers;
using POSLink;
using POSApp.Data.DataModels;
using log4net;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for YellowDogOneWaySyncReportView.xaml
    /// </summary>
    [Export]
    public partial class YellowDogOneWaySyncReportView : DataUserControl
    {

        #region import


        [Import]
        public ViewModels.Report.YellowDogOneWaySyncReportViewModel viewModel
        {
            get
            {
                return this.DataContext as ViewModels.Report.YellowDogOneWaySyncReportViewModel;
            }

            set
            {
                // Setting viewModelbase alongside the DataContext keeps the base class and the
                // bindings on the same instance; the getter yields null if the DataContext is
                // replaced by another type.
                viewModelbase = value;
                this.DataContext = value;
            }
        }
        public YellowDogOneWaySyncReportView()
        {
            InitializeComponent();
            // This must follow InitializeComponent, since radgridview is only created when the
            // markup loads.
            radgridviewBase = radgridview;


        }
        #endregion import
        /// <summary>
        /// Holds only plain settable properties: identifiers and counts are numeric and money is
        /// decimal, while LineNumber, BaseRetail, CheckClosed, ItemID and StoreID are kept as text.
        /// </summary>
        public class YellowDogOneWaySyncForExcel
        {
            public long ItemNumber { get; set; }
            public string SKU { get; set; }
            public string ItemDescription { get; set; }
            public int QuantitySold { get; set; }
            public decimal UnitRetail { get; set; }
            public decimal UnitDiscount { get; set; }
            public string CheckClosed { get; set; }
            public long TransactionNumber { get; set; }
            public string LineNumber { get; set; }
            public string RevenueCenter { get; set; }
            public string Tender { get; set; }
            public string DiscountDescription { get; set; }
            public string RegisterName { get; set; }
            public long RegisterNumber { get; set; }
            public string BaseRetail { get; set; }
            public long EmployeeNumber { get; set; }
            public string EmployeeName { get; set; }
            public string ItemID { get; set; }
            public string StoreID { get; set; }
        }

    }
}
