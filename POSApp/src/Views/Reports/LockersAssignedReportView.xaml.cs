/*
 * Code-behind for a grid report view built on the shared data control. The constructor builds the
 * XAML tree and gives the view's grid to the base's radgridviewBase field. The imported view model
 * is stored both in the base's viewModelbase field and as DataContext. The getter reads it back
 * from DataContext, so it returns null when DataContext holds another type.
 */
using System.ComponentModel.Composition;
using POSApp.ViewModels.Report;


using Telerik.Windows.Controls;
using POSApp.Common;
using POSApp.Data.DataModels.Report;
using System.Windows.Controls;
using POSApp.Data;
using POSApp.Events;
using System.Windows.Forms;
using Path = System.IO.Path;
using FileHelpers;
using MahApps.Metro.SimpleChildWindow;
using POSApp.Data.DataModels;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for LockersAssignedReportView.xaml
    /// </summary>
    [Export]
    public partial class LockersAssignedReportView : POSApp.Controls.DataUserControl
    {
        public LockersAssignedReportView()
        {

            InitializeComponent();
            // This must follow InitializeComponent, because radgridview only exists once the XAML
            // has been loaded.
            this.radgridviewBase = this.radgridview;

        }
        [Import]
        public LockersAssignedReportViewModel viewModel
        {
            get
            {
                return this.DataContext as LockersAssignedReportViewModel;
            }
            set
            {
                this.viewModelbase = value;

                this.DataContext = value;
            }
        }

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
        
    }
}
