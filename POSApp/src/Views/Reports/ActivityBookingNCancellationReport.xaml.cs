/*
 * Hosts the grid for an activity booking and cancellation report and wires it to a view model
 * supplied through a MEF import. The constructor copies the named grid into radgridviewBase. The
 * setter stores the view model in both viewModelbase and DataContext. The getter reads DataContext
 * back with an as-cast, so it yields null whenever DataContext holds any other type.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

using System.ComponentModel.Composition;
using POSApp.Data.Repository;
using POSApp.ViewModels.Settings;
using POSApp.Models;
using POSApp.Controls;
using POSApp.Common;
using Microsoft.Win32;
using POSApp.ViewModels.Report;
using Telerik.Windows.Controls.GridView;
using POSApp.Data.DataModels.Report;
using POSApp.Data.DataModels;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for ActivityBookingNCancellationReport.xaml
    /// </summary>
    [Export]
    public partial class ActivityBookingNCancellationReport : DataUserControl
    {
        public ActivityBookingNCancellationReport()
        {
            InitializeComponent();
            radgridviewBase = radgridview;
        }

        [Import]
        public ActivityBookingNCancellationViewModel viewModel
        {
            get
            {
                return this.DataContext as ActivityBookingNCancellationViewModel;
            }
            set
            {
                viewModelbase = value;
                this.DataContext = value;
            }
        }
    }
}
