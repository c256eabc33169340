/*
 * Shows a remote on-hand report filtered by club, department, sub-department, category, an as-of
 * date and an item name search. The constructor hands the three filter combo boxes to
 * OnhandReportViewModel and calls its LoadData, so the view model fills those controls directly.
 * The first Loaded event sets up the viewer's server connection and the department list; later
 * Loaded events clear the filters instead. Every path ends in RefreshReportViewer, which turns
 * unselected or "0" filter values into null report parameters and sends them to the report server.
 */
using Microsoft.Reporting.WinForms;
using POSApp.Common;
using POSApp.Config;
using POSApp.ViewModels.Report;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using static POSApp.ApplicationData;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for OnhandReportView.xaml
    /// </summary>
    [Export]
    public partial class OnhandReportView : UserControl
    {
        /// <summary>
        /// Separates the first Loaded event, which sets up the viewer, from later ones, which reset
        /// the filters.
        /// </summary>
        private bool _isReportViewerLoaded;
        public DateTime? dtdate { get; set; }
        OnhandReportViewModel onhandReportViewModel = new OnhandReportViewModel();
        public OnhandReportView()
        {
            InitializeComponent();
            // The view model is given the combo boxes themselves, so these assignments must follow
            // InitializeComponent, which creates the named controls, and precede LoadData.
            onhandReportViewModel.cmbCategory = cmbCategory;
            onhandReportViewModel.cmbDepartment = cmbDepartment;
            onhandReportViewModel.cmbSubDepartment = cmbSubDepartment;
            onhandReportViewModel.LoadData();
            this.Loaded += OnhandReportView_Loaded;

        }

        /// <summary>
        /// Called when [loaded] event is called for [OnhandReport].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void OnhandReportView_Loaded(object sender, RoutedEventArgs e)
        {
            // In the format, t gives only the first letter of the AM/PM designator and \\M adds a
            // literal M, so 14:07 shows as "02:07 PM".
            tbAsof.Text = "As of " + System.DateTime.Now.ToString("MM/dd/yyyy hh:mm t\\M");
            if (!_isReportViewerLoaded)
            {
                if (POSApp.Config.RestConfig.DomainName != "localhost")
                {
                    CustomReportCredentials userCredentials = new CustomReportCredentials(POSApp.Config.RestConfig.UserName, POSApp.Config.RestConfig.Password, POSApp.Config.RestConfig.DomainName);
                    _reportViewer.ServerReport.ReportServerCredentials.NetworkCredentials = userCredentials.NetworkCredentials;
                }

                Uri reportServerUri = new Uri(POSApp.Config.RestConfig.ReportingServer);

                _reportViewer.ProcessingMode = ProcessingMode.Remote;
                _reportViewer.ServerReport.ReportServerUrl = reportServerUri;
                _reportViewer.ServerReport.ReportPath = POSApp.Config.RestConfig.OnHandReportViewer;
                _isReportViewerLoaded = true;
                // Runs here only on the first load; later loads reach the same call through
                // ClearBt_Click.
                onhandReportViewModel.DepartmentList();
            }
            else
            {
                // Passed a null RoutedEventArgs, which the handler never reads. ClearBt_Click
                // already refreshes, so on later loads the refresh below runs a second time.
                ClearBt_Click(ClearBt, null);
            }
            RefreshReportViewer();
        }

        /// <summary>
        /// Called when [click] event is called for clear button.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void ClearBt_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the date also fires dtDate_SelectedDateChanged, which resets the label to
            // the current time.
            txtSearch.Text = "";
            dtDate.SelectedDate = null;
            onhandReportViewModel.LoadData();
            onhandReportViewModel.DepartmentList();
            RefreshReportViewer();
        }

        /// <summary>
        /// Called when [click] event is called for search button.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void searchBt_Click(object sender, RoutedEventArgs e)
        {
            RefreshReportViewer();
        }

        /// <summary>
        /// Department changes drive SubDepartmentList and sub-department changes drive
        /// CategoryList, forming a cascade. Neither handler refreshes the report.
        /// </summary>
        private void cmbDepartment_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            onhandReportViewModel.SubDepartmentList();
        }

        private void cmbSubDepartment_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            onhandReportViewModel.CategoryList();
        }

        /// <summary>
        /// Refreshes the report viewer.
        /// </summary>
        private void RefreshReportViewer()
        {
            // The club id comes from the selected course's club.
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId.ToString();

            List<ReportParameter> parameters = new List<ReportParameter>();
            parameters.Add(new ReportParameter("ClubId", clubId));

            if (cmbCategory.SelectedValue != null)
            {
                // "0" means no filter. It and an empty selection both send a null CategoryID,
                // because string.IsNullOrWhiteSpace("") is always true and the expression yields
                // null. The department and sub-department blocks below follow the same rule.
                if (cmbCategory.SelectedValue.ToString() != "0")
                {
                    parameters.Add(new ReportParameter("CategoryID", cmbCategory.SelectedValue.ToString()));
                }
                else
                {
                    parameters.Add(new ReportParameter("CategoryID", string.IsNullOrWhiteSpace("") ? null : ""));
                }

            }
            else
            {
                parameters.Add(new ReportParameter("CategoryID", string.IsNullOrWhiteSpace("") ? null : ""));
            }

            if (cmbDepartment.SelectedValue != null)
            {
                if (cmbDepartment.SelectedValue.ToString() != "0")
                {
                    parameters.Add(new ReportParameter("departmentId", cmbDepartment.SelectedValue.ToString()));
                }
                else
                {
                    parameters.Add(new ReportParameter("departmentId", string.IsNullOrWhiteSpace("") ? null : ""));
                }
            }
            else
            {
                parameters.Add(new ReportParameter("departmentId", string.IsNullOrWhiteSpace("") ? null : ""));
            }

            if (cmbSubDepartment.SelectedValue != null)
            {
                if (cmbSubDepartment.SelectedValue.ToString() != "0")
                {
                    parameters.Add(new ReportParameter("subDepartmentID", cmbSubDepartment.SelectedValue.ToString()));
                }
                else
                {
                    parameters.Add(new ReportParameter("subDepartmentID", string.IsNullOrWhiteSpace("") ? null : ""));
                }
            }
            else
            {
                parameters.Add(new ReportParameter("subDepartmentID", string.IsNullOrWhiteSpace("") ? null : ""));
            }

            // Only the date part is sent, as yyyy-MM-dd. With no date, hdate is sent as null
            // rather than the empty string computed here.
            string hdate = dtDate.SelectedDate == null ? "" : Convert.ToDateTime(dtDate.SelectedDate).ToString("yyyy-MM-dd");

            if (dtDate.SelectedDate != null)
            {
                parameters.Add(new ReportParameter("hdate", hdate));
            }
            else
            {
                parameters.Add(new ReportParameter("hdate", string.IsNullOrWhiteSpace("") ? null : ""));
            }

            // Trimmed first, so a search of only spaces counts as blank; the else branch then
            // always sends a null MenuItemName.
            string searchValue = txtSearch.Text.Trim();
            if (searchValue != "")
            {
                parameters.Add(new ReportParameter("MenuItemName", searchValue));
            }
            else
            {
                parameters.Add(new ReportParameter("MenuItemName", string.IsNullOrWhiteSpace(searchValue) ? null : searchValue));
            }

            try
            {
                // Failures from the report server are shown as an alert rather than thrown out of
                // the event handler.
                _reportViewer.ServerReport.SetParameters(parameters);
                _reportViewer.RefreshReport();
            }
            catch (Exception ex)
            {
                AlertManager.ShowAlert(ex.Message);
            }
        }

        /// <summary>
        /// Only updates the label: a chosen date shows that date, and clearing it falls back to the
        /// current time. The report is not refreshed here.
        /// </summary>
        private void dtDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dtDate.SelectedDate != null)
            {
                tbAsof.Text = "As of " + System.Convert.ToDateTime(dtDate.SelectedDate).ToString("MM/dd/yyyy hh:mm t\\M");
            }
            else
            {
                tbAsof.Text = "As of " + System.DateTime.Now.ToString("MM/dd/yyyy hh:mm t\\M");
            }
        }
    }
}
