/*
 * Shows a server-side Reporting Services report of played activities for the currently selected
 * course and its club over a date range. The first Loaded event points the viewer at the report
 * server and report path. Every Loaded event then resets the range to the last seven days and
 * refreshes. The day, week, month and year buttons set inclusive windows of 1, 7, 30 and 365 days
 * ending today. The search button re-runs the report with whatever dates are currently picked.
 */
using Microsoft.Reporting.WinForms;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Telerik.Windows;
using Telerik.Windows.Controls;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for ActivityPlayedReportView.xaml
    /// </summary>
    [Export]
    public partial class ActivityPlayedReportView : UserControl
    {
        /// <summary>
        /// Ensures the server connection and report path are set only once, while the date reset
        /// and refresh below run on every load.
        /// </summary>
        private bool _isReportViewerLoaded;

        public ActivityPlayedReportView()
        {
            InitializeComponent();
            
            Loaded += ActivityPlayedReportView_Loaded;
        }

        private void ActivityPlayedReportView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_isReportViewerLoaded)
            {
                // Explicit credentials are attached only for a domain other than "localhost".
                if (RestConfig.DomainName != ("localhost"))
                {
                    _reportViewer.ServerReport.ReportServerCredentials.NetworkCredentials = new
                    CustomReportCredentials(RestConfig.UserName,
                    RestConfig.Password, RestConfig.DomainName).NetworkCredentials;
                }
                Uri reportServerUrl = new Uri(RestConfig.ReportingServer);
                _reportViewer.ProcessingMode = Microsoft.Reporting.WinForms.ProcessingMode.Remote;
                _reportViewer.ServerReport.ReportServerUrl = reportServerUrl;
                _reportViewer.ServerReport.ReportPath =
                    RestConfig.ActivityPlayedReportView;
                _isReportViewerLoaded = true;
            }

            fromDate.SelectedDate = DateTime.Today.AddDays(-6);
            toDate.SelectedDate = DateTime.Today;
            weekRrb.IsChecked = true;
            // No list has to load first, so the refresh runs straight away on every load.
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

        //Added this code for search button click based on the date selected

        private void searchBt_Click(object sender, RoutedEventArgs e)
        {
            RefreshReportViewer();
        }

        private void RefreshReportViewer()
        {
            string startDate = string.Empty;
            string endDate = string.Empty;
            // Club and course are read from the application-wide selected course at each call, so
            // a change of selection is picked up on the next refresh.
            string ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId.ToString();
            string Courseid = ApplicationData.Instance.SelectedCourse.ID.ToString();
            // Empty start and end strings are sent when either date is cleared; a start after the
            // end shows a message and sends nothing.
            if (fromDate.SelectedDate != null)
            {
                if (toDate.SelectedDate != null)
                {
                    if (fromDate.SelectedDate.Value > toDate.SelectedDate.Value)
                    {
                        MessageBox.Show("Start Date should be less or equal than End date", "Fenvoria");
                        return;
                    }
                    startDate = fromDate.SelectedDate.Value.ToString("yyyy-MM-dd");
                    endDate = toDate.SelectedDate.Value.ToString("yyyy-MM-dd");
                }
            }
            // Four parameters are always sent; there is no "All" course option here, only the
            // selected course's ID.
            List<ReportParameter> parameters = new List<ReportParameter>();
            parameters.Add(new ReportParameter("ClubId", ClubID));
            parameters.Add(new ReportParameter("Courseid", Courseid));
            parameters.Add(new ReportParameter("startdate", startDate));
            parameters.Add(new ReportParameter("enddate", endDate));
            // Server errors, such as an unreachable report server or a rejected parameter, appear
            // as a two-second alert rather than an exception.
            try
            {
                this._reportViewer.ServerReport.SetParameters(parameters);
                this._reportViewer.RefreshReport();
            }
            catch (Exception ex)
            {
                AlertManager.ShowAlert(ex.Message, null, 2000);
            }
        }
    }
}
