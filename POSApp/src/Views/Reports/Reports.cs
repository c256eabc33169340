/*
 * Provides several report screens, each exported for MEF composition. CustomerFlagsReport and
 * InterClubVoucherReconciliationReport hand their view model and grid to the DataUserControl base
 * through viewModelbase and radgridviewBase, while PayrollSummaryReportView only binds its view
 * model as DataContext. SalesByMonthBySKUReportView drives a remote server report: on its first
 * Loaded event it sets credentials, server URL and report path, then loads categories
 * asynchronously. After that, each date-range button, search, clear or category load pushes
 * ClubId, fromDate, toDate and subDepartment parameters to the server report and refreshes it.
 */
#pragma warning disable 1591

namespace POSApp.Views.Reports {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Net;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Microsoft.Reporting.WinForms;
    using Newtonsoft.Json;
    using POSApp.Common;
    using POSApp.Config;
    using POSApp.Controls;
    using POSApp.Data.DataModels.Report;
    using POSApp.Data.Repository;
    using POSApp.ViewModels.Report;
    using POSApp.ViewModels.Settings;

    [Export]
    public partial class CustomerFlagsReport : DataUserControl {
        /// <summary>
        /// The view model is created here and assigned through the property setter, so the base
        /// class and DataContext both see it before any import runs.
        /// </summary>
        public CustomerFlagsReport() {
            InitializeComponent();
            viewModel = new CustomerFlagsReportViewModel();
            radgridviewBase = radgridview;
        }

        [Import]
        public CustomerFlagsReportViewModel viewModel {
            // Reads the model back from DataContext with "as", so this returns null if DataContext
            // has been set to some other type.
            get {
                return this.DataContext as CustomerFlagsReportViewModel;
            }
            // Keeps viewModelbase and DataContext pointing at the same instance, because the base
            // class works through viewModelbase.
            set {
                viewModelbase = value;
                this.DataContext = value;
            }
        }
    }

    /// <summary>
    /// Flat row of one customer flag, with flag type and status held as display strings rather than
    /// codes.
    /// </summary>
    public class CustomerForExcel {
        public long ID { get; set; }
        public long CustomerID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MemberShipId { get; set; }
        public string FlagType { get; set; }
        public string FlagNote { get; set; }
        public string Status { get; set; }
        public DateTime CreatedDate { get; set; }
    }

    [Export]
    public partial class PayrollSummaryReportView : UserControl, IPartImportsSatisfiedNotification {
        [Import]
        public PayrollSummaryViewModel viewModel {
            get {
                return this.DataContext as PayrollSummaryViewModel;
            }
            set {
                this.DataContext = value;
            }
        }

        int currentpage = 0;
        int totalpages = 1;

        public void OnImportsSatisfied() {
        }

        public PayrollSummaryReportView() {
            InitializeComponent();
        }

        /// <summary>
        /// Depth-first search that checks each child and then its whole subtree before moving to
        /// the next sibling. It returns the first match, or null when nothing matches; for parent →
        /// Border → Grid → T it returns that T.
        /// </summary>
        private static T GetVisualChild<T>(DependencyObject parent) where T : System.Windows.Media.Visual {
            T res = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++) {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                res = v as T;
                if (res == null) {
                    res = GetVisualChild<T>(v);
                }
                if (res != null) {
                    break;
                }
            }
            return res;
        }
    }


    [Export]
    public partial class InterClubVoucherReconciliationReport : DataUserControl {
        [Import]
        public InterClubVoucherReconciliationReportViewModel viewModel{
            get{
                return this.DataContext as InterClubVoucherReconciliationReportViewModel;
            }
            set{
                viewModelbase=value;
                this.DataContext=value;
            }
        }

        public InterClubVoucherReconciliationReport() {
            InitializeComponent();            
            radgridviewBase=radgridview;
        }
    }
    [Export]
    public partial class SalesByMonthBySKUReportView : UserControl {
        /// <summary>
        /// Guards the one-time server setup, because WPF can raise Loaded more than once, for
        /// example when the control re-enters the visual tree.
        /// </summary>
        private bool _isReportViewerLoaded;
        public SalesByMonthBySKUReportView() {
            InitializeComponent();
            Loaded += SalesByMonthBySKUReportView_Loaded;
        }

        private void SalesByMonthBySKUReportView_Loaded(object sender, RoutedEventArgs e) {
            if (!_isReportViewerLoaded) {
            // Explicit network credentials are only attached when the configured domain is not
            // "localhost".
            if (RestConfig.DomainName != "localhost") {
                _reportViewer.ServerReport.ReportServerCredentials.NetworkCredentials = new CustomReportCredentials(RestConfig.UserName, RestConfig.Password, RestConfig.DomainName).NetworkCredentials;
            }
            Uri uri = new Uri(RestConfig.ReportingServer);
            _reportViewer.ProcessingMode = Microsoft.Reporting.WinForms.ProcessingMode.Remote;
            _reportViewer.ServerReport.ReportServerUrl = uri;
            _reportViewer.ServerReport.ReportPath = RestConfig.SalesByMonthBySKUReportView;
               
            // Runs asynchronously; its callback fills the categories and performs the first
            // refresh.
            GetCategories();
            _isReportViewerLoaded = true;
            }

            // Dates are reset on every Loaded, so coming back to the view restores the one-week
            // range.
            fromDate.SelectedDate = DateTime.Today.AddDays(-6);
            toDate.SelectedDate = DateTime.Today;
            weekRrb.IsChecked = true;
            // On first load no category is selected yet, so the refresh is left to the
            // GetCategories callback; later loads refresh here.
            if (categroyCb.SelectedValue != null)
                RefreshReportViewer();
        }

        private void dayRrb_Click(object sender, RoutedEventArgs e) {
            fromDate.SelectedDate = DateTime.Today;
            toDate.SelectedDate = DateTime.Today;
            RefreshReportViewer();
        }

        private void weekRrb_Click(object sender, RoutedEventArgs e) {
            // Ranges include today: -6 gives 7 days, -29 gives 30, and -364 gives 365.
            fromDate.SelectedDate = DateTime.Today.AddDays(-6);
            toDate.SelectedDate = DateTime.Today;
            RefreshReportViewer();
        }

        private void monthRrb_Click(object sender, RoutedEventArgs e) {
            fromDate.SelectedDate = DateTime.Today.AddDays(-29);
            toDate.SelectedDate = DateTime.Today;
            RefreshReportViewer();
        }

        private void yearRrb_Click(object sender, RoutedEventArgs e) {
            fromDate.SelectedDate = DateTime.Today.AddDays(-364);
            toDate.SelectedDate = DateTime.Today;
            RefreshReportViewer();
        }

        private void searchBt_Click(object sender, RoutedEventArgs e) {
            RefreshReportViewer();
        }

        private void GetCategories() {

            // An Unauthorized response returns silently, and any other non-OK status is also
            // ignored. The UI changes are queued on the dispatcher.
            POSDataAccess.GetCategoryByCourse(new { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, CourseId = ApplicationData.Instance.SelectedCourse.ID }, (xx) => {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    return;
                if (xx.StatusCode == HttpStatusCode.OK) {
                    CategoryResponseBody responseData = JsonConvert.DeserializeObject<CategoryResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                        // The "All" entry has no ID set, so it keeps the numeric default 0, which
                        // select_department and RefreshReportViewer treat as All.
                        responseData.Record.Insert(0, new Category() { CategoryName = "All" });
                        categroyCb.ItemsSource = responseData.Record;
                        categroyCb.DisplayMemberPath = "CategoryName";
                        categroyCb.SelectedMemberPath = "IsSelected";

                        // Builds "0" followed by every ID and a comma. For records All(0), 5 and 7
                        // this gives "00,5,7,".
                        string Category = "0";
                        foreach (Category sh in responseData.Record) {
                            Category +=sh.ID + ",";
                        }
                        categroyCb.SelectedValue = Category;
                        RefreshReportViewer();
                    }));
                }
            });
        }


        private void RefreshReportViewer() {
            string dateFrom = string.Empty;
            string dateTo = string.Empty;

            string ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId.ToString();

            //date
            if (fromDate.SelectedDate != null && toDate.SelectedDate != null) {
                // A reversed range shows a message and leaves the report as it was.
                if (fromDate.SelectedDate.Value > toDate.SelectedDate.Value) {
                    MessageBox.Show("Start Date should be less or equal than End date", "Fenvoria");
                    return;
                }
                dateFrom = fromDate.SelectedDate.Value.ToString("yyyy-MM-dd");
                dateTo = toDate.SelectedDate.Value.ToString("yyyy-MM-dd");
            }

            var reportPrams = new List<ReportParameter>();
            reportPrams.Add(new ReportParameter("ClubId", ClubId));
            reportPrams.Add(new ReportParameter("fromDate", dateFrom));
            reportPrams.Add(new ReportParameter("toDate", dateTo));
            string subCategory = "";
            var selctedSubCatg = categroyCb.SelectedItems.Cast<Category>().ToList();
            // When All is selected, subDepartment is sent empty. Otherwise the IDs are joined, so
            // 5 and 7 give "5,7,".
            if (selctedSubCatg.Where(s => s.ID == 0).Any()) {
                subCategory = "";
            } else {
                foreach (var v in selctedSubCatg) {
                    subCategory += v.ID.ToString() + ",";
                }
            }

            // Trims the trailing comma, so "5,7," becomes "5,7"; an empty string stays empty.
            subCategory = subCategory.Length > 1 ? subCategory.Remove(subCategory.Length - 1) : subCategory;

            reportPrams.Add(new ReportParameter("subDepartment", subCategory));
            // Errors from the report server while setting parameters or refreshing are shown as an
            // alert instead of propagating.
            try {
                _reportViewer.ServerReport.SetParameters(reportPrams);
                _reportViewer.RefreshReport();
            } catch (Exception ex) {
                AlertManager.ShowAlert(ex.Message);
            }
        }


        /// <summary>
        /// Keeps "All" exclusive of the other categories. If All was the last item ticked, the
        /// selection collapses to All alone; ticking any other item removes All. For example, with
        /// All checked, ticking 5 leaves only 5.
        /// </summary>
        private void select_department(object sender, Xceed.Wpf.Toolkit.Primitives.ItemSelectionChangedEventArgs e) {
            var catList = categroyCb.SelectedItems.Cast<Category>().ToList();
            var storeSKU = catList.LastOrDefault();

            if (storeSKU?.ID == 0) {
                categroyCb.SelectedItem = catList.Where(s => s.ID == 0).FirstOrDefault();
            } else {
                categroyCb.SelectedItems.Remove(catList.Where(s => s.ID == 0).FirstOrDefault());
            }
        }

        /// <summary>
        /// Resets to the week range and clears the category selection. With nothing selected,
        /// subDepartment is sent empty.
        /// </summary>
        private void clearBt_Click(object sender, RoutedEventArgs e) {
            fromDate.SelectedDate = DateTime.Today.AddDays(-6);
            toDate.SelectedDate = DateTime.Today;
            weekRrb.IsChecked = true;
            categroyCb.SelectedValue= null;
            RefreshReportViewer();
        }
    }



}

#pragma warning restore 1591
