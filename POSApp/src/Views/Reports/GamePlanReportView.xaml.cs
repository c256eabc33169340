/*
 * Shows a server-side report in a WinForms report viewer, filtered by club, course, report type
 * and a date range. The Loaded handler sets up the viewer's server connection once. It fills the
 * course list directly and requests the report types asynchronously; that callback selects the
 * first type and starts the first refresh. The range buttons, the search button and later Loaded
 * events all end in RefreshReportViewer, which picks the report path from the selected type,
 * checks the dates and sends the parameters to the server.
 */
using Microsoft.Reporting.WinForms;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using static POSApp.ApplicationData;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for GamePlanReportView.xaml
    /// </summary>
    [Export]
    public partial class GamePlanReportView : UserControl
    {
        /// <summary>
        /// Set at the end of the first Loaded pass so connection setup and list loading run only
        /// once, since Loaded fires again whenever the control re-enters the visual tree.
        /// </summary>
        private bool _isReportViewerLoaded;

        public GamePlanReportView()
        {
            InitializeComponent();
            this.Loaded += GamePlanReportView_Loaded;
        }

        /// <summary>
        /// Called when [loaded] event is called for [GamePlanReport].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void GamePlanReportView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_isReportViewerLoaded)
            {
                // Explicit network credentials are attached only when the configured domain is not
                // "localhost"; otherwise the viewer keeps the credentials it already has.
                if (POSApp.Config.RestConfig.DomainName != "localhost")
                {
                    CustomReportCredentials userCredentials = new CustomReportCredentials(POSApp.Config.RestConfig.UserName, POSApp.Config.RestConfig.Password, POSApp.Config.RestConfig.DomainName);
                    _reportViewer.ServerReport.ReportServerCredentials.NetworkCredentials = userCredentials.NetworkCredentials;
                }

                // new Uri throws UriFormatException if ReportingServer is not an absolute URI,
                // which aborts this handler before the flag is set.
                Uri reportServerUri = new Uri(POSApp.Config.RestConfig.ReportingServer);

                _reportViewer.ProcessingMode = ProcessingMode.Remote;
                _reportViewer.ServerReport.ReportServerUrl = reportServerUri;
                // This is only the default path; RefreshReportViewer replaces it according to the
                // selected report type.
                _reportViewer.ServerReport.ReportPath = POSApp.Config.RestConfig.GamePlanReportViewer;

                // The report types arrive later through a callback, so the flag is set before that
                // list exists.
                LoadCourses();
                LoadGamePlanReportTypes();
                _isReportViewerLoaded = true;
            }

            // Runs on every load, so returning to the view always resets to the week range. Both
            // ends are inclusive, so AddDays(-6) plus today spans seven days.
            fromDate.SelectedDate = DateTime.Today.AddDays(-6);
            toDate.SelectedDate = DateTime.Today;
            weekRrb.IsChecked = true;

            // With no report type selected yet, the refresh is left to the report type callback,
            // which calls RefreshReportViewer itself.
            if (reportCb.SelectedValue != null)
            {
                RefreshReportViewer();
            }
        }

        ///<Summary>
        /// This event is used to set fromDate = toDate = Today's Date.
        ///</Summary>
        private void dayRrb_Click(object sender, RoutedEventArgs e)
        {
            fromDate.SelectedDate = DateTime.Today;
            toDate.SelectedDate = DateTime.Today;
            RefreshReportViewer();
        }

        ///<Summary>
        /// This event is used to set fromDate = Last 7 days with toDate = Today's Date.
        ///</Summary>
        private void weekRrb_Click(object sender, RoutedEventArgs e)
        {
            fromDate.SelectedDate = DateTime.Today.AddDays(-6);
            toDate.SelectedDate = DateTime.Today;
            RefreshReportViewer();
        }

        ///<Summary>
        /// This event is used to set fromDate = Last 30 days with toDate = Today's Date.
        ///</Summary>
        private void monthRrb_Click(object sender, RoutedEventArgs e)
        {
            // Both ends are inclusive, so -29 gives 30 days (today plus the 29 before it), and
            // -364 below gives 365.
            fromDate.SelectedDate = DateTime.Today.AddDays(-29);
            toDate.SelectedDate = DateTime.Today;
            RefreshReportViewer();
        }

        ///<Summary>
        /// This event is used to set fromDate = Last 365 days with toDate = Today's Date.
        ///</Summary>
        private void yearRrb_Click(object sender, RoutedEventArgs e)
        {
            fromDate.SelectedDate = DateTime.Today.AddDays(-364);
            toDate.SelectedDate = DateTime.Today;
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
        /// Loads the courses.
        /// </summary>
        private void LoadCourses()
        {
            // Single throws InvalidOperationException unless exactly one club matches the selected
            // course's club id, so that club data must be present before this view loads.
            var courseList = ApplicationData.Instance.ManagementCompany.Clubs.Single(p => p.ClubId == ApplicationData.Instance.SelectedCourse.Club.ClubId).Courses.Select(p => new IdNamePair<string, string>(p.ID, p.COURSE_NAME)).ToList();
            // The "All" entry is placed first and selected by default; its "0" id is what the
            // report receives as CourseID.
            courseList.Insert(0, new IdNamePair<string, string>("0", "All"));
            coursecb.ItemsSource = courseList;
            coursecb.SelectedValuePath = "ID";
            coursecb.DisplayMemberPath = "Name";
            coursecb.SelectedValue = courseList.First().ID;
        }

        /// <summary>
        /// Loads the GamePLan report type.
        /// </summary>
        private void LoadGamePlanReportTypes()
        {
            POSDataAccess.GetGamePlanReportTypes(xx =>
            {
                // An Unauthorized reply is dropped silently, and any other non-OK status also
                // falls through, leaving the report type list empty and the report unrefreshed.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    GamePlanReportTypeResponseBody response = JsonConvert.DeserializeObject<GamePlanReportTypeResponseBody>(xx.Content);
                    // Control updates are queued on the application dispatcher because WPF
                    // controls may only be touched from their owning thread.
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(()=> {
                        reportCb.ItemsSource = response.Record;
                        reportCb.SelectedValuePath = "ReportType";
                        reportCb.DisplayMemberPath = "Reportname";
                        // Picks the first report type when the Record list has any.
                        if (response.Record.Any())
                        {
                            reportCb.SelectedValue = response.Record[0].ReportType;
                        }
                        // Also runs when Record is empty; RefreshReportViewer then returns early
                        // because nothing is selected.
                        RefreshReportViewer();
                    }));

                }
            });
        }

        /// <summary>
        /// Refreshes the report viewer.
        /// </summary>
        private void RefreshReportViewer()
        {

            // Both dates stay empty strings when either picker has no selection.
            string startDate = string.Empty;
            string endDate = string.Empty;
            var clubId = DataAccess.GetClub().ClubId.ToString();


            if (reportCb.SelectedValue != null)
            {
                // Report type "8" uses a separate report path and every other type uses the game
                // plan report. The path is set before SetParameters so that the parameters go to
                // the chosen report.
                if (reportCb.SelectedValue.ToString() == "8")
                {
                    _reportViewer.ServerReport.ReportPath = POSApp.Config.RestConfig.RoundsBreakdownbyTimeViewer;
                }
                else
                {
                    _reportViewer.ServerReport.ReportPath = POSApp.Config.RestConfig.GamePlanReportViewer;
                }
            }
            if (fromDate.SelectedDate != null)
            {
                if (toDate.SelectedDate != null)
                {
                    // An inverted range stops the refresh with a message, leaving the previous
                    // report shown even though the path above may already have changed.
                    if (fromDate.SelectedDate.Value > toDate.SelectedDate.Value)
                    {
                        MessageBox.Show("Start Date should be less or equal than End date", "Fenvoria");
                        return;
                    }
                    // Sent as yyyy-MM-dd strings, so any time of day is dropped.
                    startDate = fromDate.SelectedDate.Value.ToString("yyyy-MM-dd");
                    endDate = toDate.SelectedDate.Value.ToString("yyyy-MM-dd");
                }
            }

            if (reportCb.SelectedValue == null)
            {
                return;
            }

            List<ReportParameter> parameters = new List<ReportParameter>();
            parameters.Add(new ReportParameter("report_id", reportCb.SelectedValue.ToString()));
            parameters.Add(new ReportParameter("Clubid", clubId));
            // CourseID is left out entirely when no course is selected, rather than sent empty.
            if (coursecb.SelectedValue != null)
            {
                parameters.Add(new ReportParameter("CourseID", coursecb.SelectedValue.ToString()));
            }
            parameters.Add(new ReportParameter("startdate", startDate));
            parameters.Add(new ReportParameter("enddate", endDate));

            try
            {
                // Errors from the report server are shown as an alert instead of escaping the
                // event handler.
                _reportViewer.ServerReport.SetParameters(parameters);
                _reportViewer.RefreshReport();
            }
            catch (Exception ex)
            {
                AlertManager.ShowAlert(ex.Message);
            }
        }
    }
}
