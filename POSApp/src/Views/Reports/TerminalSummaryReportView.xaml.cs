/*
 * Shows the terminal summary report, which a reporting server renders, inside a hosted report
 * viewer. The report is filtered by the selected club and a date range. On the first load, the
 * viewer is pointed at the server URL and report path from RestConfig. After that, each load and
 * each range button resets the date pickers and calls RefreshReportViewer. That method reads the
 * pickers, checks their order and pushes the parameters to the server report. The search button
 * refreshes with whatever dates are currently in the pickers.
 */
using Microsoft.Reporting.WinForms;
using POSApp.Config;
using POSApp.Controls;
using POSApp.Data;
using POSApp.ViewModels.Report;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for TerminalSummaryReportView.xaml
    /// </summary>
    [Export]
    public partial class TerminalSummaryReportView : UserControl
    {
        /// <summary>
        /// Guards the one-time server setup, because Loaded can fire again whenever the control
        /// re-enters the visual tree; credentials, URL and path from the first load are kept.
        /// </summary>
        bool _isReportViewerLoaded;
        public TerminalSummaryReportView()
        {
            InitializeComponent();
            Loaded += TerminalSummaryReportView_Loaded;
        }

        [Import]
        public TerminalSummaryReportViewModel viewModel
        {
            get
            {
                return DataContext as TerminalSummaryReportViewModel;
            }
            set
            {
                DataContext = value;
            }
        }

        private void TerminalSummaryReportView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_isReportViewerLoaded)
            {
                // Credentials are attached only for a non-local domain; for localhost the viewer
                // keeps whatever credentials it already has.
                if (RestConfig.DomainName != "localhost")
                {
                    _reportViewer.ServerReport.ReportServerCredentials.NetworkCredentials = new CustomReportCredentials(RestConfig.UserName, RestConfig.Password, RestConfig.DomainName).NetworkCredentials;

                }
                // The Uri constructor throws if ReportingServer is not a valid absolute URI; that
                // happens before the flag is set, so setup is tried again on the next load.
                Uri reportServerUri = new Uri(RestConfig.ReportingServer);
                _reportViewer.ProcessingMode = Microsoft.Reporting.WinForms.ProcessingMode.Remote;
                _reportViewer.ServerReport.ReportServerUrl = reportServerUri;
                _reportViewer.ServerReport.ReportPath = RestConfig.TerminalSummaryReportView;
                _isReportViewerLoaded = true;
            }
            // Each load resets to the week range: today minus six days through today is seven days
            // inclusive. Setting IsChecked in code does not raise Click, so the refresh is called
            // directly.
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
            // Minus 29 days gives a 30-day inclusive span; the year button's minus 364 gives 365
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

        private void searchBtn_Click(object sender, RoutedEventArgs e)
        {
            RefreshReportViewer();
        }

        private void RefreshReportViewer()
        {
            // Both dates stay empty strings when either picker is cleared, and those empty strings
            // are what gets sent as startdate and enddate.
            string fromDateAsString = string.Empty, toDateAsString = string.Empty;
            string selectedClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId.ToString();
            string selectedCourseId = ApplicationData.Instance.SelectedCourse.ID.ToString();

            // User selected start and end dates
            if (fromDate.SelectedDate.HasValue && toDate.SelectedDate.HasValue)
            {
                // Equal dates pass; a reversed range shows a message and returns before any
                // parameters reach the server, so the report shown stays as it was.
                if (fromDate.SelectedDate.Value > toDate.SelectedDate.Value)
                {
                    System.Windows.MessageBox.Show("Start Date should be less or equal than End date", "Fenvoria");
                    return;
                }
                // Dates are sent as zero-padded year-month-day text, so the ninth day of the third
                // month appears as yyyy-03-09.
                fromDateAsString = fromDate.SelectedDate.Value.ToString("yyyy-MM-dd");
                toDateAsString = toDate.SelectedDate.Value.ToString("yyyy-MM-dd");
            }

            var parameters = new List<ReportParameter>
                {
                    new ReportParameter("ClubId", selectedClubId),

                    new ReportParameter("startdate", fromDateAsString),
                    new ReportParameter("enddate", toDateAsString),
                };

            // The names in the list must match the parameters defined on the server report;
            // RefreshReport then re-renders with them. Exceptions from either call are not caught
            // here.
            _reportViewer.ServerReport.SetParameters(parameters);
            _reportViewer.RefreshReport();
        }
    }
}
