/*
 * Shows a received-inventory report that a remote report server renders, filtered by the selected
 * club, a free-text search and a date range. The first load sets the viewer's credentials, server
 * address and report path once. Every load then clears the as-of text, resets the range to the
 * last seven days and refreshes. The range buttons, the search button and the Enter key in the
 * search box all end in RefreshReportViewer. That method checks the dates and sends club, search
 * text and both dates as report parameters.
 */
using POSApp.Common;
using POSApp.Config;
using POSApp.Models;
using POSApp.ViewModels.Report;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

namespace POSApp.Views.Reports
{
    using Microsoft.Reporting.WinForms;
     
    using Telerik.Windows.Controls;
    using System.ComponentModel.Composition;
    using POSApp.Data.DataModels;

    /// <summary>
    /// Interaction logic for ReceiveInventoryReportView.xaml
    /// </summary>
    /// 
    [Export]
    public partial class ReceiveInventoryReportView : UserControl
    {
        /// <summary>
        /// Keeps the server setup to one run even if Loaded fires again when the control is shown
        /// again.
        /// </summary>
        private bool _isReportViewerLoaded = false;
        
        public ReceiveInventoryReportView()
        {
            this.InitializeComponent();
            this.Loaded += ReceiveInventoryReportView_Loaded;
        }

        private void ReceiveInventoryReportView_Loaded(object sender, RoutedEventArgs e)
        {
            // Blanks the as-of text block on every load; no other code here writes to it.
            tbAsof.Text = "";
            if (!_isReportViewerLoaded)
            {
                #region Customized Credentials belongs to Admin Account

                // Credentials are replaced only for a non-localhost domain; for localhost the
                // viewer keeps what it already had.
                if (RestConfig.DomainName != "localhost")
                {
                    // Since the report is in server, we need to sign in with server account
                    _reportViewer.ServerReport.ReportServerCredentials.NetworkCredentials = new CustomReportCredentials(RestConfig.UserName, RestConfig.Password, RestConfig.DomainName).NetworkCredentials;
                }
                string uriString = RestConfig.ReportingServer;
                // Throws if the configured reporting address is not a valid absolute URI; nothing
                // here catches that.
                Uri reportServerUri = new Uri(uriString);
                _reportViewer.ProcessingMode = ProcessingMode.Remote;
                _reportViewer.ServerReport.ReportServerUrl = reportServerUri;
                _reportViewer.ServerReport.ReportPath = RestConfig.ReceiveInventoryReport;
              
                #endregion

                _isReportViewerLoaded = true;
            }

            // This reset runs on every load, so a range picked before leaving the view is lost;
            // minus six days plus today makes seven days.
            fromDate.SelectedDate = DateTime.Today.AddDays(-6);
            toDate.SelectedDate = DateTime.Today;
            weekRrb.IsChecked = true;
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
            // Going back 29 days covers 30 days including today.
            fromDate.SelectedDate = DateTime.Today.AddDays(-29);
            toDate.SelectedDate = DateTime.Today;
            RefreshReportViewer();
        }

        private void yearRrb_Click(object sender, RoutedEventArgs e)
        {
            // Going back 364 days covers 365 days including today.
            fromDate.SelectedDate = DateTime.Today.AddDays(-364);
            toDate.SelectedDate = DateTime.Today;
            RefreshReportViewer();
        }

        private void searchBt_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            RefreshReportViewer();
        }
        
        private void RefreshReportViewer()
        {
            String StartDate = String.Empty;
            String EndDate = String.Empty;
            // Reads the club from the globally selected course, which must be set before this view
            // loads.
            var ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId.ToString();
            var CourseId = ApplicationData.Instance.SelectedCourse.ID.ToString();
            // With either picker empty, FromDate and ToDate are sent as empty strings.
            if (fromDate.SelectedDate.HasValue && toDate.SelectedDate.HasValue)
            {
                // A start after the end shows a message and returns before the report is touched,
                // leaving the last result on screen.
                if (fromDate.SelectedDate.Value > toDate.SelectedDate.Value)
                {
                    MessageBox.Show("Start Date should be less or equal than End date", "Fenvoria");

                    return;
                }
                StartDate = fromDate.SelectedDate.Value.ToString("yyyy-MM-dd");
                EndDate = toDate.SelectedDate.Value.ToString("yyyy-MM-dd");
            }
            // The search text is sent as typed, with no trimming, and a blank box sends an empty
            // string.
            var SearchString = txtSearch.Text;
            List<ReportParameter> parameters = new List<ReportParameter>();
            // These names, FromDate and ToDate, differ from the payment summary report's startdate
            // and enddate. When copying code between these views, keep each report's own names.
            parameters.Add(new ReportParameter("ClubId", ClubId));
            parameters.Add(new ReportParameter("SearchText", SearchString));
            parameters.Add(new ReportParameter("FromDate", StartDate));
            parameters.Add(new ReportParameter("ToDate", EndDate));

            try
            {
                _reportViewer.ServerReport.SetParameters(parameters);
                _reportViewer.RefreshReport();
            }
            catch (Exception ex)
            {
                // A rejected parameter or a server failure is shown as an alert rather than thrown
                // out of the event handler.
                AlertManager.ShowAlert(ex.Message, null);
            }
        }

        private void txtSearch_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Return triggers a refresh, so typing alone does not query the server on each
            // keystroke.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                RefreshReportViewer();
            }
        }
    }
}
