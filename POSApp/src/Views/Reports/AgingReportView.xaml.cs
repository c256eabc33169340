/*
 * Shows a server-side Reporting Services aging report for the club of the selected course as of a
 * snapshot date, with an optional payment snapshot date, member filter and statement-date flag.
 * The constructor defaults both dates to now, and the first Loaded event connects the viewer to
 * the report server. Each Loaded event, search click or checkbox click calls RefreshReportViewer
 * to send the parameters and re-render.
 */
using Microsoft.Reporting.WinForms;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels;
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
    /// Interaction logic for AgingReportView.xaml
    /// </summary>
    [Export]
    public partial class AgingReportView : UserControl
    {
        /// <summary>
        /// Guards the one-time server connection setup, while the refresh below runs on every load.
        /// </summary>
        private bool _isReportViewerLoaded;
        public AgingReportView()
        {
            InitializeComponent();
            // Both pickers default to the current moment, so the first report uses today for both
            // snapshot dates.
            fromDate.SelectedDate = DateTime.Now;
            paymentDate.SelectedDate = DateTime.Now;
            Loaded += AgingReportView_Loaded;
        }

        private void AgingReportView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_isReportViewerLoaded)
            {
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
                    RestConfig.AgingReportView;
                _isReportViewerLoaded = true;
            }
            RefreshReportViewer();
        }
        /// <summary>
        /// Field initializers run before the constructor body, so the club ID is captured once when
        /// the control is created and does not follow later changes of the selected course.
        /// </summary>
        string clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId.ToString();

        private void RefreshReportViewer()
        {
            string startDate = string.Empty;
            string endDate = string.Empty;
            string memberId = rcSearchValue.Text;
            // A snapshot date is required; without one the user is alerted and no report is
            // requested.
            if (fromDate.SelectedDate!=null)
            {
                startDate = fromDate.SelectedDate.Value.ToString("yyyy-MM-dd");
            }
            else
            {
                AlertManager.ShowAlert("Please select valid date", null, 2000);
                return;
            }
            if (paymentDate.SelectedDate != null)
            {
                endDate = paymentDate.SelectedDate.Value.ToString("yyyy-MM-dd");
            }
            else
            {
                // With no payment date, the payment snapshot falls back to the snapshot date, so
                // both parameters carry the same yyyy-MM-dd string.
                endDate = startDate;
            }
            var parameters = new List<ReportParameter>();
            parameters.Add(new ReportParameter("clubid", clubId));
            parameters.Add(new ReportParameter("snapshotdate", startDate));
            parameters.Add(new ReportParameter("PaymentSnapshotDate", endDate));
            // A blank or whitespace-only member ID is sent as null rather than as text, leaving
            // the member filter unset.
            parameters.Add(new ReportParameter("memberid", string.IsNullOrWhiteSpace(memberId) ? null : memberId));

            // IsChecked is a nullable bool, so only an explicit false sends "false"; checked and
            // indeterminate both send "true".
            if (CheckBoxStatementDate.IsChecked == false)
            {
                parameters.Add(new ReportParameter("statementDateFlag", "false"));
            }
            else
            {
                parameters.Add(new ReportParameter("statementDateFlag", "true"));
            }
            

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

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            RefreshReportViewer();
        }

        private void CheckBoxStatementDate_Click(object sender, RoutedEventArgs e)
        {
            // Toggling the checkbox re-runs the report at once with the dates and member ID
            // currently entered.
            RefreshReportViewer();
        }
    }
}
