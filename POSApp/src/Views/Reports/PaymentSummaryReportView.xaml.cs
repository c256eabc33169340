/*
 * Shows a payment summary report that a remote report server renders inside a report viewer,
 * filtered by the selected club and a date range. On the first load the viewer is pointed at the
 * configured server and report path. Every load then resets the range to the last seven days and
 * refreshes. Each range button rewrites both date pickers so the range ends today, and the search
 * button refreshes with whatever dates are picked. Every refresh goes through RefreshReportViewer,
 * which checks the range, builds the parameter list and asks the server for the report.
 */
using POSApp.Common;
using POSApp.Config;
using POSApp.Models;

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
    /// Interaction logic for PaymentSummaryReportView.xaml
    /// </summary>
    /// 
    [Export]
    public partial class PaymentSummaryReportView : UserControl
    {
        /// <summary>
        /// Guards the one-time server setup, so a repeated Loaded event does not set credentials,
        /// URL and path again.
        /// </summary>
        private bool _isReportViewerLoaded = false;
        
        public PaymentSummaryReportView()
        {
            this.InitializeComponent();
            this.Loaded += PaymentSummaryReportView_Loaded;
        }

        private void PaymentSummaryReportView_Loaded(object sender, RoutedEventArgs e)
        {
            

            if (!_isReportViewerLoaded)
            {
                #region Customized Credentials belongs to Admin Account

                // Network credentials are attached only when the configured domain is not
                // localhost; otherwise the viewer's credentials are left as they were.
                if (RestConfig.DomainName != "localhost")
                {
                    // Since the report is in server, we need to sign in with server account
                    _reportViewer.ServerReport.ReportServerCredentials.NetworkCredentials = new CustomReportCredentials(RestConfig.UserName, RestConfig.Password, RestConfig.DomainName).NetworkCredentials;
                }
                string uriString = RestConfig.ReportingServer;
                // new Uri throws if the configured address is not a valid absolute URI, and this
                // code has no try block around it.
                Uri reportServerUri = new Uri(uriString);
                // Remote mode makes the report server do the rendering, so locally only the server
                // URL, report path and parameters are supplied.
                _reportViewer.ProcessingMode = ProcessingMode.Remote;
                _reportViewer.ServerReport.ReportServerUrl = reportServerUri;
                _reportViewer.ServerReport.ReportPath = RestConfig.PaymentSummaryReportView;
              
                #endregion

                _isReportViewerLoaded = true;
            }

            // Runs on every load, not only the first, so coming back to the view drops any range
            // chosen earlier; six days back plus today gives seven calendar days.
            fromDate.SelectedDate = DateTime.Today.AddDays(-6);
            toDate.SelectedDate = DateTime.Today;
            // Setting IsChecked only updates the button's state and does not raise its Click;
            // RefreshReportViewer reads the dates set just above.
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
            // Today counts as one of the days, so going back 29 days covers 30 days.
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

        private void searchBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            RefreshReportViewer();
        }

        private void RefreshReportViewer()
        {
            String StartDate = String.Empty;
            String EndDate = String.Empty;
            // Needs a selected course with a club in ApplicationData; this lookup runs outside the
            // try block below.
            var ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId.ToString();
            var CourseId = ApplicationData.Instance.SelectedCourse.ID.ToString();
            // If either picker is cleared, both dates stay as empty strings and are still sent as
            // parameters.
            if (fromDate.SelectedDate.HasValue && toDate.SelectedDate.HasValue)
            {
                // A reversed range stops here with a message before any parameter is sent, so the
                // viewer keeps showing the previous report.
                if (fromDate.SelectedDate.Value > toDate.SelectedDate.Value)
                {
                    MessageBox.Show("Start Date should be less or equal than End date", "Fenvoria");

                    return;
                }
                // Dates go to the server as yyyy-MM-dd text; with the week button, startdate is
                // six days before enddate.
                StartDate = fromDate.SelectedDate.Value.ToString("yyyy-MM-dd");
                EndDate = toDate.SelectedDate.Value.ToString("yyyy-MM-dd");
            }
            List<ReportParameter> parameters = new List<ReportParameter>();
            // These names must match the parameters defined on the server report; the server
            // rejects a mismatch from SetParameters, and the catch below handles it.
            parameters.Add(new ReportParameter("ClubId", ClubId));
            parameters.Add(new ReportParameter("startdate", StartDate));
            parameters.Add(new ReportParameter("enddate", EndDate));

            try
            {
                _reportViewer.ServerReport.SetParameters(parameters);
                _reportViewer.RefreshReport();
            }
            catch (Exception ex)
            {
                // Server and parameter errors are shown as an alert instead of escaping the event
                // handler.
                AlertManager.ShowAlert(ex.Message, null);
            }
        }
    }
}
