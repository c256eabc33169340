/*
 * Shows a remote Reporting Services event-aging report for the currently selected club. The view
 * creates its own view model instead of importing one. On the first Loaded event the viewer is
 * pointed at the server and report path from RestConfig. After that, each load, search click or
 * child-window close rebuilds the clubid, snapshot date and search parameters and refreshes the
 * report.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using POSApp.ViewModels.Report;
using POSApp.Controls;
using Microsoft.Reporting.WinForms;
using POSApp.Common;
using POSApp.Config;
using MahApps.Metro.SimpleChildWindow;
using System.Printing;
using System.ComponentModel;
using POSApp.Helpers;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class EventsAgingReportView : UserControl
    {
        private bool _isReportViewerLoaded = false;
        /// <summary>
        /// This is read once, when the view is constructed, so a club selected later is not picked
        /// up by this instance.
        /// </summary>
        private string clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId.ToString();

        public EventsAgingReportView()
        {
            InitializeComponent();
            // Defaulting to today gives the first refresh a valid date.
            fromDate.SelectedDate = DateTime.Now;
            Loaded += AgingReportView_Loaded;
            this.DataContext = new EventsAgingReportViewModel();
            windowForHostTitle = (System.Windows.Forms.Integration.WindowsFormsHost)this.FindName("windowForHostTitle");
        }

        private void AgingReportView_Loaded(object sender, RoutedEventArgs e)
        {
            // The flag limits server setup to the first Loaded event, because Loaded fires again
            // whenever the control is re-added to the visual tree.
            if (!_isReportViewerLoaded)
            {
                // Network credentials are set only for non-localhost domains; otherwise the
                // viewer's credentials are left as they were.
                if (RestConfig.DomainName != "localhost")
                {
                    _reportViewer.ServerReport.ReportServerCredentials.NetworkCredentials = new CustomReportCredentials(RestConfig.UserName, RestConfig.Password, RestConfig.DomainName).NetworkCredentials;
                }
                Uri reportServerURL = new Uri(RestConfig.ReportingServer);
                _reportViewer.ProcessingMode = ProcessingMode.Remote;
                _reportViewer.ServerReport.ReportServerUrl = reportServerURL;
                _reportViewer.ServerReport.ReportPath = RestConfig.EventAgingReportView;

                _isReportViewerLoaded = true;
            }
            RefreshReportViewer();
        }

        private void RefreshReportViewer()
        {
            string date = string.Empty;
            string searchText = rcSearchValue.Text;
            if (!fromDate.SelectedDate.HasValue)
            {
                AlertManager.ShowAlert("Please select valid date", null, 2000);
                return;
            }
            // The date is formatted as year-month-day for the snapshotdate parameter.
            date = fromDate.SelectedDate.Value.ToString("yyyy-MM-dd");

            List<ReportParameter> parameterlist = new List<ReportParameter>();
            parameterlist.Add(new ReportParameter("clubid", clubId));
            parameterlist.Add(new ReportParameter("snapshotdate", date));
            // Blank or whitespace-only text is sent as null rather than as an empty string.
            parameterlist.Add(new ReportParameter("searchTerm", string.IsNullOrWhiteSpace(searchText) ? null : searchText));
            
                try
                {
                    _reportViewer.ServerReport.SetParameters(parameterlist);
                    _reportViewer.RefreshReport();
                }
                catch (Exception e)
                {
                    // Errors from setting parameters or refreshing are shown as an alert instead
                    // of escaping the event handler.
                    AlertManager.ShowAlert(e.Message, null, 2000);
                }
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            RefreshReportViewer();
        }

        private void ImportResponseChildWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            RefreshReportViewer();
            windowForHostTitle.Visibility = System.Windows.Visibility.Visible;
        }
    }
}
