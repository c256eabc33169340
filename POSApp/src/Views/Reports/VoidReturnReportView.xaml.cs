/*
 * Shows the void and return report, which a reporting server renders, in a hosted report viewer,
 * filtered by club, course and date range. Each load stamps an "As of" time, sets up the server
 * connection on the first load only, resets the pickers to a week and refreshes. The range buttons
 * and the search button feed RefreshReportViewer. Errors from the server call are shown as an
 * alert instead of propagating.
 */
using Microsoft.Reporting.WinForms;
using POSApp.Common;
using POSApp.Config;
using POSApp.Controls;
using POSApp.Data;
using POSApp.ViewModels.Report;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for VoidReturnReportView.xaml
    /// </summary>
    [Export]
    public partial class VoidReturnReportView : UserControl
    {
        /// <summary>
        /// Set once the server URL, report path and credentials are applied, so that later Loaded
        /// events skip that setup.
        /// </summary>
        bool _isReportViewerLoaded;
        public VoidReturnReportView()
        {
            InitializeComponent();
            Loaded += VoidReturnReportView_Loaded;
        }

        private void VoidReturnReportView_Loaded(object sender, RoutedEventArgs e)
        {
            // Written on every load. The format gives a 12-hour time, then the first letter of the
            // AM/PM designator and a literal M, so 14:07 shows as 02:07 PM under a culture whose
            // designator is PM.
            tbAsof.Text = "As of " + System.DateTime.Now.ToString("MM/dd/yyyy hh:mm t\\M");
            if (!_isReportViewerLoaded)
            {
                // Credentials are applied only for a non-local domain; for localhost the viewer's
                // existing credentials stay in place.
                if (RestConfig.DomainName != "localhost")
                {
                    _reportViewer.ServerReport.ReportServerCredentials.NetworkCredentials = new CustomReportCredentials(RestConfig.UserName, RestConfig.Password, RestConfig.DomainName).NetworkCredentials;

                }
                Uri reportServerUri = new Uri(RestConfig.ReportingServer);
                _reportViewer.ProcessingMode = Microsoft.Reporting.WinForms.ProcessingMode.Remote;
                _reportViewer.ServerReport.ReportServerUrl = reportServerUri;
                _reportViewer.ServerReport.ReportPath = RestConfig.VoidReturnReportView;
                _isReportViewerLoaded = true;
            }
            // Today minus six days through today covers seven days inclusive. Setting IsChecked in
            // code raises no Click, so the refresh below is called explicitly.
            fromDate.SelectedDate = DateTime.Today.AddDays(-6);
            toDate.SelectedDate = DateTime.Today;
            this.weekRrb.IsChecked = true;
            RefreshReportViewer();
        }

        private void dayRrb_Click(object sender, RoutedEventArgs e)
        {
            fromDate.SelectedDate = DateTime.Today;
            toDate.SelectedDate = DateTime.Today;
            RefreshReportViewer();
        }

        private void weekRrb_Click(object sender, RoutedEventArgs e)
        {
            fromDate.SelectedDate = DateTime.Today.AddDays(-6);
            toDate.SelectedDate = DateTime.Today;
            RefreshReportViewer();
        }

        private void monthRrb_Click(object sender, RoutedEventArgs e)
        {
            // Minus 29 days gives a 30-day inclusive range; the year button's minus 364 gives 365
            // days.
            fromDate.SelectedDate = DateTime.Today.AddDays(-29);
            toDate.SelectedDate = DateTime.Today;
            RefreshReportViewer();
        }

        private void yearRrb_Click(object sender, RoutedEventArgs e)
        {
            fromDate.SelectedDate = DateTime.Today.AddDays(-364);
            toDate.SelectedDate = DateTime.Today;
            RefreshReportViewer();
        }

        private void searchBt_Click(object sender, RoutedEventArgs e)
        {
            RefreshReportViewer();
        }

        private void RefreshReportViewer()
        {
            // Both dates remain empty strings when either picker has no value, and those empty
            // values are sent unchanged.
            string fromDateAsString = string.Empty, toDateAsString = string.Empty;
            string selectedClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId.ToString();
            string selectedCourseId = ApplicationData.Instance.SelectedCourse.ID.ToString();

            // User selected start and end dates
            if (fromDate.SelectedDate.HasValue && toDate.SelectedDate.HasValue)
            {
                // Equal dates are allowed; a reversed range shows a message and returns without
                // sending parameters.
                if (fromDate.SelectedDate.Value > toDate.SelectedDate.Value)
                {
                    System.Windows.MessageBox.Show("Start Date should be less or equal than End date", "Fenvoria");
                    return;
                }
                fromDateAsString = fromDate.SelectedDate.Value.ToString("yyyy-MM-dd");
                toDateAsString = toDate.SelectedDate.Value.ToString("yyyy-MM-dd");
            }

            // This report also takes the selected course ID. Parameter names must match the server
            // report's definitions, or SetParameters fails.
            var parameters = new List<ReportParameter>
                {
                    new ReportParameter("ClubId", selectedClubId),
                    new ReportParameter("Courseid", selectedCourseId),

                    new ReportParameter("startdate", fromDateAsString),
                    new ReportParameter("enddate", toDateAsString),
                };
            // A failure in SetParameters or RefreshReport is caught, and its message is shown
            // through AlertManager, so a server or parameter error does not escape the click or
            // load handler.
            try
            {
                _reportViewer.ServerReport.SetParameters(parameters);
                _reportViewer.RefreshReport();
            }
            catch (Exception ex)
            {
                AlertManager.ShowAlert(ex.Message, null, 2000);
            }
        }
    }
}
