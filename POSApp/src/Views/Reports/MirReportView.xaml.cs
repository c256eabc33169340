/*
 * Hosts a remote-mode report viewer for a date-ranged report limited to the selected club and
 * course. On the first Loaded event it points the viewer at the configured server URL and report
 * path. It adds network credentials unless the domain is "localhost". Each Loaded event then
 * resets the range to a week ending today and refreshes. The period buttons set fixed ranges
 * ending today. Every path goes through RefreshReportViewer, which checks the range, formats the
 * dates and pushes four parameters before rendering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;

using Microsoft.Reporting.WinForms;
using POSApp.Config;
using POSApp.ViewModels.Report;
using POSApp.Common;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for MirReportView.xaml
    /// </summary>
    [Export]
    public partial class MirReportView : UserControl
    {
        /// <summary>
        /// Loaded can fire more than once in WPF. This flag keeps the server URL, path and
        /// credentials from being set again.
        /// </summary>
        private bool _isReportViewerLoaded = false;
        public MirReportView()
        {
            InitializeComponent();
            this.Loaded += QuintileReportView_Loaded;
        }

        private void QuintileReportView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_isReportViewerLoaded)
            {
                if (RestConfig.DomainName != "localhost")
                {
                    this._reportViewer.ServerReport.ReportServerCredentials.NetworkCredentials = new CustomReportCredentials(RestConfig.UserName, RestConfig.Password, RestConfig.DomainName).NetworkCredentials;
                }

                Uri reportServerUri = new Uri(RestConfig.ReportingServer);
                this._reportViewer.ProcessingMode = ProcessingMode.Remote;
                this._reportViewer.ServerReport.ReportServerUrl = reportServerUri;
                this._reportViewer.ServerReport.ReportPath = RestConfig.MirReportViewer;
                _isReportViewerLoaded = true;
            }

            // This runs on every Loaded, not only the first. Returning to the view resets any
            // chosen period to seven days: today minus 6 through today, inclusive.
            this.DatePicker.From = DateTime.Today.AddDays(-6);
            this.DatePicker.To = DateTime.Today;
            this.weekRrb.IsChecked = true;
            this.RefreshReportViewer();
        }

        private void dayRrb_Click(object sender, RoutedEventArgs e)
        {

            DatePicker.From = DateTime.Today;
            DatePicker.To = DateTime.Today;
            this.RefreshReportViewer();
        }

        private void weekRrb_Click(object sender, RoutedEventArgs e)
        {
            DatePicker.From = DateTime.Today.AddDays(-6);
            DatePicker.To = DateTime.Today;
            this.RefreshReportViewer();
        }

        private void monthRrb_Click(object sender, RoutedEventArgs e)
        {
            // Ranges are inclusive of today. Going back 29 days gives 30 calendar days, and going
            // back 364 days gives 365.
            DatePicker.From = DateTime.Today.AddDays(-29);
            DatePicker.To = DateTime.Today;
            this.RefreshReportViewer();
        }

        private void yearRrb_Click(object sender, RoutedEventArgs e)
        {
            DatePicker.From = DateTime.Today.AddDays(-364);
            DatePicker.To = DateTime.Today;
            this.RefreshReportViewer();
        }

        private void searchBt_Click(object sender, RoutedEventArgs e)
        {
            RefreshReportViewer();

        }
        private void RefreshReportViewer()
        {
            string startDate = string.Empty;
            string endDate = string.Empty;
            string clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId.ToString();
            string courseid = ApplicationData.Instance.SelectedCourse.ID.ToString();
            DateTime from = DatePicker.From;
            DateTime to = DatePicker.To;
            // Equal dates pass this check, as when the day button sets From and To to today. The
            // check happens before any parameter is built, so an invalid range leaves the current
            // report as it is.
            if (DatePicker.From > DatePicker.To)
            {
                MessageBox.Show("Start Date should be less or equal than End date", "Fenvoria");
                return;
            }

            // A fixed year-month-day pattern, so the text sent to the server does not follow the
            // UI's date order.
            startDate = DatePicker.From.ToString("yyyy-MM-dd");
            endDate = DatePicker.To.ToString("yyyy-MM-dd");

            // These names have to match the parameters defined on the server report, including
            // their casing.
            List<ReportParameter> paraList = new List<ReportParameter>();
            paraList.Add(new ReportParameter("ClubId", clubId));
            paraList.Add(new ReportParameter("Courseid", courseid));
            paraList.Add(new ReportParameter("fromDate", startDate));
            paraList.Add(new ReportParameter("toDate", endDate));
            try
            {
                // A failure in SetParameters or in the refresh, such as a server or parameter
                // error, is shown through AlertManager instead of propagating out of the event
                // handler.
                this._reportViewer.ServerReport.SetParameters(paraList);
                this._reportViewer.RefreshReport();
            }
            catch (Exception ex)
            {
                AlertManager.ShowAlert(ex.Message, null, 2000);
            }
        }
    }
}
