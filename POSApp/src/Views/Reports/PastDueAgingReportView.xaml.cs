/*
 * Shows a past-due aging report from a remote reporting server, filtered by the user's dates,
 * member search, past-due filter and sort order. The Loaded handler sets up the viewer's server,
 * path and credentials only on the first load. It then builds the report parameters from the
 * controls and refreshes the report, and the search button repeats that refresh. Errors from the
 * server surface as a short alert rather than an exception.
 */
using Microsoft.Reporting.WinForms;
using POSApp.Common;
using POSApp.Views.Reports;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using POSApp.Config;
using POSApp.ViewModels.Report;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for PastDueAgingReportView.xaml
    /// </summary>
    [Export]
    public partial class PastDueAgingReportView : UserControl
    {
        /// <summary>
        /// Guards the one-time viewer setup, since Loaded can fire again when the control is
        /// re-added to the visual tree.
        /// </summary>
        private bool _isReportViewerLoaded;
        /// <summary>
        /// Read once in the field initializer, before the constructor body runs, so a course must
        /// already be selected and later course changes are not picked up by this view.
        /// </summary>
        string clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId.ToString();

        public PastDueAgingReportView()
        {
            InitializeComponent();
            this.DataContext = new PastDueAgingReportViewModel();
            // Both dates default to today, so the first automatic refresh on load passes the date
            // check.
            fromDate.SelectedDate = DateTime.Now;
            paymentDate.SelectedDate = DateTime.Now;
            this.Loaded += PastDueAgingReportView_Loaded;
        }

        private void PastDueAgingReportView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_isReportViewerLoaded)
            {
                // Explicit network credentials are attached only when the configured domain is not
                // "localhost"; otherwise the viewer's default credentials are used.
                if (RestConfig.DomainName != "localhost")
                {
                    _reportViewer.ServerReport.ReportServerCredentials.NetworkCredentials =
                        new CustomReportCredentials(RestConfig.UserName,
                        RestConfig.Password, RestConfig.DomainName).NetworkCredentials;
                }

                Uri reportServerUri = new Uri(RestConfig.ReportingServer);
                _reportViewer.ProcessingMode = ProcessingMode.Remote;
                _reportViewer.ServerReport.ReportServerUrl = reportServerUri;
                _reportViewer.ServerReport.ReportPath = RestConfig.PastDueAgingReportView;
                _isReportViewerLoaded = true;
            }
            // Runs on every load, not just the first, so returning to the view re-queries with the
            // current control values.
            RefreshReportViewer();
        }

        private void RefreshReportViewer()
        {
            string snapshotDate = string.Empty;
            string paymentSnapshotDate = string.Empty;
            string searchValue = rcSearchValue.Text;

            // Without a snapshot date no parameters are sent and the report is left as it was.
            if (!fromDate.SelectedDate.HasValue)
            {
                AlertManager.ShowAlert("Please select valid date", null, 2000);
                return;
            }

            snapshotDate = fromDate.SelectedDate.Value.ToString("yyyy-MM-dd");
            // An empty payment date falls back to the snapshot date, for example 2024-03-31 for
            // both.
            if (paymentDate.SelectedDate.HasValue)
                paymentSnapshotDate = paymentDate.SelectedDate.Value.ToString("yyyy-MM-dd");
            else
                paymentSnapshotDate = snapshotDate;

            string pastDueFilter = GetPastDueFilterValue();
            string sortOrder = GetSortOrderValue();

            List<ReportParameter> parameters = new List<ReportParameter>();
            parameters.Add(new ReportParameter("clubid", clubId));
            parameters.Add(new ReportParameter("snapshotdate", snapshotDate));
            parameters.Add(new ReportParameter("PaymentSnapshotDate", paymentSnapshotDate));
            // A blank or whitespace search is sent as a null member id rather than an empty
            // string.
            parameters.Add(new ReportParameter("memberid", string.IsNullOrWhiteSpace(searchValue) ? null : searchValue));
            parameters.Add(new ReportParameter("PastDueFilter", pastDueFilter));
            parameters.Add(new ReportParameter("SortOrder", sortOrder));

            // SetParameters and RefreshReport talk to the server, so a bad parameter or connection
            // failure lands here and its message is shown for two seconds.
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

        /// <summary>
        /// Returns the selected item's display text as the filter, or "All Past Due" when nothing
        /// is selected.
        /// </summary>
        private string GetPastDueFilterValue()
        {
            if (cmbPastDueFilter.SelectedItem == null)
                return "All Past Due";

            var selectedItem = cmbPastDueFilter.SelectedItem as ComboBoxItem;
            return selectedItem.Content.ToString();
        }

        /// <summary>
        /// Only the four known sort labels pass through unchanged. An empty selection or any other
        /// text falls back to "Member Last Name Ascending".
        /// </summary>
        private string GetSortOrderValue()
        {
            if (cmbSortOrder.SelectedItem == null)
                return "Member Last Name Ascending";

            var selectedItem = cmbSortOrder.SelectedItem as ComboBoxItem;
            switch (selectedItem.Content.ToString())
            {
                case "Member Last Name Ascending":
                    return "Member Last Name Ascending";
                case "Highest to Lowest, Last Name Ascending":
                    return "Highest to Lowest, Last Name Ascending";
                case "Highest to Lowest, Membership ID Ascending":
                    return "Highest to Lowest, Membership ID Ascending";
                case "Highest to Lowest, Status":
                    return "Highest to Lowest, Status";
                default:
                    return "Member Last Name Ascending";
            }
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            RefreshReportViewer();
        }
    }
}
