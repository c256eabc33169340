/*
 * Shows a remote server report of finalized events in an embedded report viewer, filtered by a
 * date range, the selected club and a search term. The first Loaded event points the viewer at the
 * configured report server and report path. Every Loaded event then resets the range to the last
 * seven days and runs the report. The day, week, month and year buttons each set a range that ends
 * today, and the search button reruns the report with whatever range the pickers hold. Every path
 * ends in RefreshReportViewer, which checks the dates, builds the parameters and refreshes the
 * viewer.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;

using Telerik.Windows.Controls;

using POSApp.ViewModels.Report;
using Microsoft.Reporting.WinForms;
using POSApp.Common;




namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for FinalizeEventReportView.xaml
    /// </summary>
    [Export]
    public partial class FinalizeEventReportView : UserControl
    {
        /// <summary>
        /// Loaded can fire more than once, for example each time the control enters the visual tree
        /// again. This flag limits the server setup to the first time.
        /// </summary>
        private bool _isReportViewerLoaded;
        public FinalizeEventReportView()
        {
            InitializeComponent();
            this.Loaded += FinalizeEventReportView_Loaded;
        }

        private void FinalizeEventReportView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_isReportViewerLoaded)
            {
                // Network credentials are attached only when the configured domain is not the
                // local host. Otherwise the viewer keeps its default credentials.
                if (Config.RestConfig.DomainName!="localhost")
                {
                    _reportViewer.ServerReport.ReportServerCredentials.NetworkCredentials = new CustomReportCredentials(Config.RestConfig.UserName, Config.RestConfig.Password, Config.RestConfig.DomainName).NetworkCredentials;
                }
              

                Uri reportServerUri = new Uri(Config.RestConfig.ReportingServer); 

                _reportViewer.ProcessingMode = Microsoft.Reporting.WinForms.ProcessingMode.Remote;
                _reportViewer.ServerReport.ReportServerUrl = reportServerUri;
                _reportViewer.ServerReport.ReportPath = Config.RestConfig.FinalizeEventReport;
                _isReportViewerLoaded = true;
            }
            // This runs on every load, not only the first, so coming back to the view discards any
            // range the user had picked.
            this.fromDate.SelectedDate = DateTime.Today.AddDays(-6);
            this.toDate.SelectedDate = DateTime.Today;
            this.weekRrb.IsChecked = true;
            this.RefreshReportViewer();
        }

        private void dayRrb_Click(object sender, RoutedEventArgs e)
        {
            this.fromDate.SelectedDate = DateTime.Today;
            this.toDate.SelectedDate = DateTime.Today;
            this.RefreshReportViewer();
        }

        private void weekRrb_Click(object sender, RoutedEventArgs e)
        {
            // Today minus six days, with today included, gives seven days. The month and year
            // buttons work the same way and span 30 and 365 days.
            this.fromDate.SelectedDate = DateTime.Today.AddDays(-6);
            this.toDate.SelectedDate = DateTime.Today;
            this.RefreshReportViewer();
        }

        private void monthRrb_Click(object sender, RoutedEventArgs e)
        {
            this.fromDate.SelectedDate = DateTime.Today.AddDays(-29);
            this.toDate.SelectedDate = DateTime.Today;
            this.RefreshReportViewer();
        }

        private void yearRrb_Click(object sender, RoutedEventArgs e)
        {
            this.fromDate.SelectedDate = DateTime.Today.AddDays(-364);
            this.toDate.SelectedDate = DateTime.Today;
            this.RefreshReportViewer();
        }

        private void searchBt_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshReportViewer();
        }

        /// <summary>
        /// Reads the club from the course currently held in ApplicationData, so a course must be
        /// selected before any refresh. The report runs only after its parameters are applied.
        /// </summary>
        private void RefreshReportViewer()
        {
            string fromDate = string.Empty;
            string toDate = string.Empty;
            string clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId.ToString();
            string courseId = ApplicationData.Instance.SelectedCourse.ID.ToString();
            string searchTerm=this.txtSearchTerm.Text;

            
            // Dates are filled in only when both pickers have a value. If either is empty, both
            // parameters are sent as empty strings.
            if (this.fromDate.SelectedDate.HasValue)
            {
                if (this.toDate.SelectedDate.HasValue)
                {
                    if (this.fromDate.SelectedDate.Value > this.toDate.SelectedDate.Value)
                    {
                        // Stops without refreshing, so the viewer keeps showing the last report.
                        MessageBox.Show("From date should not be greater than to date", "Fenvoria");
                        return;
                    }

                    // The yyyy-MM-dd format sends only the date part, for example the day alone
                    // and no time of day.
                    fromDate = this.fromDate.SelectedDate.Value.ToString("yyyy-MM-dd");
                    toDate = this.toDate.SelectedDate.Value.ToString("yyyy-MM-dd");
                }
            }

            var parameters = new List<ReportParameter>();
            parameters.Add(new ReportParameter("ClubId", clubId));
            parameters.Add(new ReportParameter("startdate", fromDate));
            parameters.Add(new ReportParameter("enddate", toDate));
            parameters.Add(new ReportParameter("searchTerm", searchTerm));
            

            
            
            // Errors from applying the parameters or from refreshing, such as an unreachable
            // server, are shown as an alert with a 2000 display value and are not rethrown.
            try
            {
                _reportViewer.ServerReport.SetParameters(parameters);
                _reportViewer.RefreshReport();
            }
            catch (Exception e)
            {
                AlertManager.ShowAlert(e.Message, null, 2000);

            }
        }
    }
}
