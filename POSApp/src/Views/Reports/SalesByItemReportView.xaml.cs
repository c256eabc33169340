/*
 * Shows a sales-by-item report from a report server, filtered by a date range, the club and
 * optional course, category and vendor selections. On the first Loaded event the viewer is
 * configured. The course list is then filled at once from the loaded company data. Categories and
 * vendors are requested from the data layer, and each response callback fills its combo box on the
 * UI thread and refreshes the report. The date buttons and the search button refresh with whatever
 * the combo boxes hold at that moment.
 */
using Microsoft.Reporting.WinForms;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.ViewModels.Report;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows.Controls;
using Newtonsoft.Json;
using POSApp.Data.DataModels.Report;
using POSApp.Data.DataModels.Settings;
using Telerik.Windows.Controls;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class SalesByItemReportView : UserControl
    {
        public SalesByItemReportView()
        {
            InitializeComponent();
            Loaded += SalesByItemReportView_Loaded;
        }

        /// <summary>
        /// Stays true after the first load, so the viewer setup and the three list loads run once,
        /// even though WPF may raise Loaded again.
        /// </summary>
        private bool _isReportViewerLoaded;
        private void SalesByItemReportView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!_isReportViewerLoaded)
            {
                if (RestConfig.DomainName != "localhost")
                {
                    _reportViewer.ServerReport.ReportServerCredentials.NetworkCredentials = new CustomReportCredentials(RestConfig.UserName, RestConfig.Password, RestConfig.DomainName).NetworkCredentials;
                }
                Uri reportServerUrl = new Uri(RestConfig.ReportingServer);
                _reportViewer.ProcessingMode = ProcessingMode.Remote;
                _reportViewer.ServerReport.ReportServerUrl = reportServerUrl;
                _reportViewer.ServerReport.ReportPath = RestConfig.SalesByItemReportView;
                // LoadCourses finishes before this method returns, while GetCategories and
                // LoadVendors fill their lists later, from callbacks.
                this.LoadCourses();
                this.GetCategories();
                this.LoadVendors();

                _isReportViewerLoaded = true;
            }

            fromDate.SelectedDate = DateTime.Today.AddDays(-6);//default last seven days
            toDate.SelectedDate = DateTime.Today;
            weekRrb.IsChecked = true;
            // Each combo box that already has a selection triggers its own refresh, so the report
            // can be refreshed twice here; on the first load the callbacks above refresh it as
            // their data arrives.
            if (categroyCb.SelectedValue != null)
            {
                RefreshReportViewer();
            }
            if (vendorCb.SelectedValue != null)
            {
                RefreshReportViewer();
            }
        }
        private void dayRrb_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // From and to are both today, giving a one-day report.
            fromDate.SelectedDate = DateTime.Today;//default Today
            toDate.SelectedDate = DateTime.Today;
            RefreshReportViewer();
        }
        private void weekRrb_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            fromDate.SelectedDate = DateTime.Today.AddDays(-6);//default last seven days
            toDate.SelectedDate = DateTime.Today;
            RefreshReportViewer();
        }
        private void monthRrb_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Today minus 29 days through today gives 30 days, counting today.
            fromDate.SelectedDate = DateTime.Today.AddDays(-29);// default Last month days
            toDate.SelectedDate = DateTime.Today;
            RefreshReportViewer();
        }
        private void yearRrb_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Today minus 364 days through today gives 365 days, counting today.
            fromDate.SelectedDate = DateTime.Today.AddDays(-364);//default last year days
            toDate.SelectedDate = DateTime.Today;
            RefreshReportViewer();
        }

        private void searchBt_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            RefreshReportViewer();
        }

        private void LoadCourses()
        {
            // Single throws if no club, or more than one club, in the management company has the
            // selected course's ClubId.
            var Courses = ApplicationData.Instance.ManagementCompany.Clubs.Single(p => p.ClubId == ApplicationData.Instance.SelectedCourse.Club.ClubId).Courses.Select(p => new { ID = p.ID, Name = p.COURSE_NAME }).ToList();
            // The inserted entry must have the same anonymous shape as the projection, so its ID
            // is a string; "0" becomes the CourseID parameter when All is chosen.
            Courses.Insert(0, new { ID = "0", Name = "All" });
            coursecb.ItemsSource = Courses;
            coursecb.SelectedValuePath = "ID";
            coursecb.DisplayMemberPath = "Name";
            coursecb.SelectedValue = Courses.First().ID;
        }
        private void LoadVendors()
        {
            try
            {
                // Unauthorized responses and any status other than OK leave the vendor list
                // unchanged and do not refresh the report.
                POSDataAccess.GetVendors(ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        return;
                    }

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var VendorList = JsonConvert.DeserializeObject<VendorResponseBody>(xx.Content);

                        // BeginInvoke queues the update onto the UI dispatcher, so the combo box
                        // is changed on the UI thread whatever thread runs the callback.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            // The All entry sets only Title, so the selected value is the default
                            // Id of a new Vendor, and that value is sent as vendor_id.
                            VendorList.Record.Vendors.Insert(0, new Vendor() { Title = "All" });
                            vendorCb.ItemsSource = VendorList.Record.Vendors;
                            vendorCb.SelectedValuePath = "Id";
                            vendorCb.DisplayMemberPath = "Title";
                            vendorCb.SelectedValue = VendorList.Record.Vendors[0].Id;
                            RefreshReportViewer();
                        })
                        );
                    }

                });
            }
            catch (Exception ex)
            {
                // This catch covers only the GetVendors call itself; the queued dispatcher lambda
                // runs later, outside this try.
                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }

        }
        private void GetCategories()
        {
            // The request carries the club and course IDs of the selected course, while the course
            // combo box above lists every course of the club.
            POSDataAccess.GetCategoryByCourse(new { CLUBID = ApplicationData.Instance.SelectedCourse.Club.ClubId, COURSEID = ApplicationData.Instance.SelectedCourse.ID }, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<CategoryResponseBody>(xx.Content);

                    System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        // As with vendors, All sets only CategoryName, so the initial category_id
                        // comes from a new Category's default ID.
                        response.Record.Insert(0, new Category() { CategoryName = "All" });
                        categroyCb.ItemsSource = response.Record;
                        categroyCb.SelectedValuePath = "ID";
                        categroyCb.DisplayMemberPath = "CategoryName";
                        categroyCb.SelectedValue = response.Record[0].ID;
                        RefreshReportViewer();
                    })
                    );
                }

            });
        }
        /// <summary>
        /// Unlike the date range, the course, category and vendor parameters are added only when
        /// their combo box has a selection.
        /// </summary>
        private void RefreshReportViewer()
        {

            string startDate = string.Empty;
            string endDate = string.Empty;
            string clubID = ApplicationData.Instance.SelectedCourse.Club.ClubId.ToString();
            if (fromDate.SelectedDate.HasValue)
            {
                if (toDate.SelectedDate.HasValue)
                {
                    // A start date after the end date shows a message box and stops before the
                    // parameters are sent.
                    if (fromDate.SelectedDate.Value > toDate.SelectedDate.Value)
                    {
                        System.Windows.MessageBox.Show("Start Date should be less or equal than End date", "Fenvoria");
                        return;
                    }
                    startDate = fromDate.SelectedDate.Value.ToString("yyyy-MM-dd");
                    endDate = toDate.SelectedDate.Value.ToString("yyyy-MM-dd");
                }
            }

            List<ReportParameter> reportParameters = new List<ReportParameter>();
            reportParameters.Add(new ReportParameter("startdate", startDate));
            reportParameters.Add(new ReportParameter("enddate", endDate));
            reportParameters.Add(new ReportParameter("ClubID", clubID));
            // While the category or vendor callbacks are still pending, those parameters are left
            // out of the list.
            if (coursecb.SelectedValue != null)
            {
                reportParameters.Add(new ReportParameter("CourseID", coursecb.SelectedValue.ToString()));
            }
            if (categroyCb.SelectedValue != null)
            {
                reportParameters.Add(new ReportParameter("category_id", categroyCb.SelectedValue.ToString()));
            }
            if (vendorCb.SelectedValue != null)
            {
                reportParameters.Add(new ReportParameter("vendor_id", vendorCb.SelectedValue.ToString()));
            }
            // Any exception from SetParameters or RefreshReport is caught and shown as an alert
            // with its message.
            try
            {
                _reportViewer.ServerReport.SetParameters(reportParameters);
                _reportViewer.RefreshReport();
            }
            catch (Exception ex)
            {

                AlertManager.ShowAlert(ex.Message, null, 2000);
            }

        }
    }
}
