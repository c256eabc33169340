/*
 * Shows a rounds-played report from a report server in an embedded report viewer, filtered by the
 * selected club, the selected course and a date range. The server, report path and credentials are
 * set on the first Loaded event only. Each later path goes through RefreshReportViewer: loading
 * the view, choosing a preset range button or pressing search. That method turns the pickers and
 * the current course into report parameters and re-renders the report.
 */
using Microsoft.Reporting.WinForms;
using POSApp.Common;
using POSApp.Config;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class RoundsPlayReportView : UserControl
    {
        public RoundsPlayReportView()
        {
            InitializeComponent();
            Loaded += RoundsPlayReportView_Loaded;
        }

        /// <summary>
        /// Guards the one-time viewer setup, because Loaded can fire more than once for the same
        /// control; the date reset and refresh below it still run on each load.
        /// </summary>
        private bool _isReportViewerLoaded;
        private void RoundsPlayReportView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!_isReportViewerLoaded)
            {
                // Network credentials are assigned only when the configured domain is not
                // localhost; otherwise the viewer's existing credentials are used.
                if (RestConfig.DomainName != "localhost")
                {
                    _reportViewer.ServerReport.ReportServerCredentials.NetworkCredentials = new CustomReportCredentials(RestConfig.UserName, RestConfig.Password, RestConfig.DomainName).NetworkCredentials;
                }
                Uri reportServerUrl = new Uri(RestConfig.ReportingServer);
                _reportViewer.ProcessingMode = ProcessingMode.Remote;
                _reportViewer.ServerReport.ReportServerUrl = reportServerUrl;
                _reportViewer.ServerReport.ReportPath = RestConfig.RoundsPlayReportView;
                _isReportViewerLoaded = true;
            }

            // Each load restores the one-week default and checks the week button, even if the user
            // picked another range before the control was unloaded.
            fromDate.SelectedDate = DateTime.Today.AddDays(-6);//default last seven days
            toDate.SelectedDate = DateTime.Today;
            weekRrb.IsChecked = true;
            RefreshReportViewer();
        }
        private void dayRrb_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // From and to are both today, so the report covers a single day.
            fromDate.SelectedDate = DateTime.Today;//default Today
            toDate.SelectedDate = DateTime.Today;
            RefreshReportViewer();
        }
        private void weekRrb_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            fromDate.SelectedDate = DateTime.Today.AddDays(-6);//default last seven days
            toDate.SelectedDate = DateTime.Today;
            RefreshReportViewer();
        }
        private void monthRrb_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Today minus 29 days through today spans 30 days, counting both ends.
            fromDate.SelectedDate = DateTime.Today.AddDays(-29);// default Last month days
            toDate.SelectedDate = DateTime.Today;
            RefreshReportViewer();
        }
        private void yearRrb_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Today minus 364 days through today spans 365 days, counting both ends.
            fromDate.SelectedDate = DateTime.Today.AddDays(-364);//default last year days
            toDate.SelectedDate = DateTime.Today;
            RefreshReportViewer();
        }

        private void searchBt_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            RefreshReportViewer();
        }

        /// <summary>
        /// The club and course come from the application-wide selected course, not from controls on
        /// this view.
        /// </summary>
        private void RefreshReportViewer()
        {

            string startDate = string.Empty;
            string endDate = string.Empty;
            string clubID = ApplicationData.Instance.SelectedCourse.Club.ClubId.ToString();
            string courseID = ApplicationData.Instance.SelectedCourse.ID.ToString();
            // Dates are formatted only when both pickers have a value; with either one empty, both
            // parameters go out as empty strings.
            if (fromDate.SelectedDate.HasValue)
            {
                if (toDate.SelectedDate.HasValue)
                {
                    // An inverted range shows a message box and returns before any parameters are
                    // sent, so the report keeps its previous content.
                    if (fromDate.SelectedDate.Value > toDate.SelectedDate.Value)
                    {
                        System.Windows.MessageBox.Show("Start Date should be less or equal than End date", "Fenvoria");
                        return;
                    }
                    startDate = fromDate.SelectedDate.Value.ToString("yyyy-MM-dd");
                    endDate = toDate.SelectedDate.Value.ToString("yyyy-MM-dd");
                }
            }

            List<ReportParameter> reportParameters = new List<ReportParameter>();
            reportParameters.Add(new ReportParameter("ClubId", clubID));
            reportParameters.Add(new ReportParameter("Courseid", courseID));
            reportParameters.Add(new ReportParameter("startdate", startDate));
            reportParameters.Add(new ReportParameter("enddate", endDate));

            // Errors from the report server while setting parameters or refreshing are caught here
            // and shown as an alert with the exception message.
            try
            {
                _reportViewer.ServerReport.SetParameters(reportParameters);
                _reportViewer.RefreshReport();
            }
            catch (Exception ex)
            {

                AlertManager.ShowAlert(ex.Message, null, 2000);
            }

        }
    }
}
