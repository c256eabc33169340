/*
 * Shows a server-side Reporting Services activity breakdown report for the current club, filtered
 * by report type, course and a date range. On its first Loaded event the viewer is pointed at the
 * report server and the course and report-type combo boxes are filled. The report-type list
 * arrives asynchronously, and its callback triggers the first refresh. Each later Loaded event,
 * each range button and the search button set or reuse the dates and call RefreshReportViewer.
 * That method picks the report path from the chosen type, checks the dates and pushes all
 * parameters to the server report.
 */
using Microsoft.Reporting.WinForms;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using POSApp.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Telerik.Windows;
using Telerik.Windows.Controls;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for ActivityBreakdownReportView.xaml
    /// </summary>
    [Export]
    public partial class ActivityBreakdownReportView : UserControl
    {
        /// <summary>
        /// Guards the one-time viewer and combo box setup, since Loaded can fire again each time
        /// the control is re-added to the visual tree.
        /// </summary>
        private bool _isReportViewerLoaded;

        public ActivityBreakdownReportView()
        {
            InitializeComponent();

            Loaded += ActivityBreakdownReportView_Loaded;
        }

        

        private void ActivityBreakdownReportView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_isReportViewerLoaded)
            {
                // Explicit network credentials are attached only when the configured domain is not
                // "localhost"; otherwise none are set here.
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
                    RestConfig.ActivityBreakdownReportViewer;
                // The viewer is configured before these loaders run because the report-type
                // callback refreshes it.
                LoadCourses();
                LoadActivityBreakdownReportTypes();

                _isReportViewerLoaded = true;

            }

            // Dates are reset to a seven-day window on every load, not only the first: today minus
            // 6 days through today, so opening on the 10th shows the 4th to the 10th inclusive.
            fromDate.SelectedDate = DateTime.Today.AddDays(-6);
            toDate.SelectedDate = DateTime.Today;
            weekRrb.IsChecked = true;

            // On the first load the report-type list is filled later through the dispatcher, so
            // the refresh normally comes from that callback; on later loads the kept selection
            // lets this refresh run directly.
            if(reportCb.SelectedValue!=null)
            {
                RefreshReportViewer();
            }
        }

        

        private void dayRrb_Click(object sender, RoutedEventArgs e)
        {
            // Single-day range: both ends are today.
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
            // Thirty-day window inclusive: today minus 29 days through today.
            fromDate.SelectedDate = DateTime.Today.AddDays(-29);
            toDate.SelectedDate = DateTime.Today;
            RefreshReportViewer();
        }

        private void yearRrb_Click(object sender, RoutedEventArgs e)
        {
            // 365-day window inclusive: today minus 364 days through today.
            fromDate.SelectedDate = DateTime.Today.AddDays(-364);
            toDate.SelectedDate = DateTime.Today;
            RefreshReportViewer();
        }

        //Added this code for search button click based on the date selected

        private void searchBt_Click(object sender, RoutedEventArgs e)
        {
            RefreshReportViewer();
        }

        private void LoadCourses()
        {
            // Takes the courses of the club whose ClubId matches the selected course's club;
            // Single throws unless exactly one club matches, and each course becomes an ID/name
            // pair.
            List<IdNamePair<string, string>> sources1 = ApplicationData.Instance.ManagementCompany.Clubs.Single(p => p.ClubId == ApplicationData.Instance.SelectedCourse.Club.ClubId).Courses.Select(p => new IdNamePair<string, string>(p.ID, p.COURSE_NAME)).ToList();

            // A leading "0"/"All" entry is inserted and selected by default, so CourseID is sent
            // as "0" until the user picks a specific course.
            sources1.Insert(0, new IdNamePair<string, string>("0", "All"));
            coursecb.ItemsSource = sources1;
            coursecb.SelectedValuePath = "ID";
            coursecb.DisplayMemberPath = "Name";
            coursecb.SelectedValue = sources1.First().ID;
        }

        private void LoadActivityBreakdownReportTypes()
        {
            // The request completes through a callback; an Unauthorized reply, or any status other
            // than OK, leaves the report-type list empty and no refresh runs.
            POSDataAccess.GetActivityBreakdownReportTypes(xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    ActivityBreakdownReportResponseBody response = Newtonsoft.Json.JsonConvert.DeserializeObject<ActivityBreakdownReportResponseBody>(xx.Content);
                    // The combo box is updated through the application dispatcher because the
                    // callback may run off the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        reportCb.ItemsSource = response.Record;
                        reportCb.SelectedValuePath = "ReportType";
                        reportCb.DisplayMemberPath = "Reportname";
                        
                        // Picks the first report type when the Record list has any.
                        if (response.Record.Any())
                        {
                            reportCb.SelectedValue = response.Record[0].ReportType;
                        }
                        // This refresh runs even when the list is empty; RefreshReportViewer then
                        // returns early because no report type is selected.
                        RefreshReportViewer();
                    }
                    ));
                }
            });
            
        }

        /// <summary>
        /// Errors from the server calls are shown as a two-second alert instead of propagating to
        /// the caller.
        /// </summary>
        private void RefreshReportViewer()
        {
            string startDate = string.Empty;
            string endDate = string.Empty;
            
            // The club ID here comes from DataAccess.GetClub, not from the selected course that
            // LoadCourses uses.
            string ClubID = DataAccess.GetClub().ClubId.ToString();
            if (reportCb.SelectedValue != null)
            {
                // Report type "8" uses the by-time report definition, and every other type uses
                // the breakdown definition. The path is switched before the date check, so it
                // changes even when the refresh later stops.
                if (reportCb.SelectedValue.ToString() == "8")
                {
                    _reportViewer.ServerReport.ReportPath =
                    RestConfig.ActivityBreakdownbyTimeViewer;
                }
                else
                {
                    _reportViewer.ServerReport.ReportPath =
                    RestConfig.ActivityBreakdownReportViewer;
                }
            }


            // If either date is empty, both parameters are sent as empty strings. If the start is
            // after the end, such as the 12th to the 10th, the user is warned and nothing is sent.
            if (fromDate.SelectedDate != null)
            {
                if (toDate.SelectedDate != null)
                {
                    if (fromDate.SelectedDate.Value > toDate.SelectedDate.Value)
                    {
                        MessageBox.Show("Start Date should be less or equal than End date", "Fenvoria");
                        return;
                    }
                    startDate = fromDate.SelectedDate.Value.ToString("yyyy-MM-dd");
                    endDate = toDate.SelectedDate.Value.ToString("yyyy-MM-dd");
                }
            }
            // Without a report type no parameters are built, although the path logic above has
            // already run.
            if (reportCb.SelectedValue == null)
            {
                return;
            }
            List<ReportParameter> parameters = new List<ReportParameter>();
            parameters.Add(new ReportParameter("report_id", reportCb.SelectedValue.ToString()));
            parameters.Add(new ReportParameter("Clubid", ClubID));
            // CourseID is omitted when no course is selected; with the "All" entry it is "0".
            if (coursecb.SelectedValue != null)
            {
                parameters.Add(new ReportParameter("CourseID", coursecb.SelectedValue.ToString()));
            }
            parameters.Add(new ReportParameter("startdate", startDate));
            parameters.Add(new ReportParameter("enddate", endDate));
            try
            {
                // Parameters are set before RefreshReport so the server renders with the new
                // values.
                this._reportViewer.ServerReport.SetParameters(parameters);
                this._reportViewer.RefreshReport();
            }
            catch (Exception ex)
            {
                AlertManager.ShowAlert(ex.Message, null, 2000);
            }
        }
    }
}
