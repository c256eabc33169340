/*
 * Code-behind for a MEF-exported report view built on a shared data user control. The imported
 * view model is stored both in a base-class field and in DataContext, and the constructor hands
 * the grid to the base class once the XAML has loaded.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class BagracksAssignedReportView : Controls.DataUserControl
    {
        [Import]
        public ViewModels.Report.BagracksAssignedReportViewModel viewModel
        {
            // The getter reads back through DataContext, so it returns null whenever DataContext
            // holds any other type.
            get => DataContext as ViewModels.Report.BagracksAssignedReportViewModel;
            set
            {
                viewModelbase = value;
                DataContext = value;
            }
        }


        /// <summary>
        /// Every property is a string, so values such as dates and discounts are kept as text.
        /// </summary>
        public class CustomerForExcel
        {
            public string CustomerId { get; set; }
            public string GolferId { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string Email { get; set; }
            public string Gender { get; set; }
            public string MobileNo { get; set; }
            public string CreatedOn { get; set; }
            public string Discount { get; set; }
        }

        public BagracksAssignedReportView()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because radgridview is only assigned once the
            // XAML has been loaded.
            radgridviewBase = radgridview;
        }
    }
}
