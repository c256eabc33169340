/*
 * Drives a sales-by-payment-method report screen: it loads department, employee and vendor
 * lookups, turns the user's filter choices into request values, fetches the report rows, and
 * exports them to PDF or to an Excel workbook. The constructor starts three asynchronous lookup
 * loads. Each load's callback fills its list and inserts an "All" entry at the top.
 * SetDefaultParams resets the filters, and GenerateAPIParams copies the live selections into the
 * API-prefixed fields. ExecuteDataLoad, the PDF export and the drill-down popup then read those
 * copied values, not the selections themselves. Report rows land in the inherited DataSource,
 * which the Excel export projects into a DataTable and writes cell by cell through Excel
 * automation.
 */
using ResponseStatus = RestSharp.ResponseStatus;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using POSApp.Config;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using Excel = Microsoft.Office.Interop.Excel;
using System.Web;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Exported through MEF under its own concrete type, so the container can build it through the
    /// importing constructor below.
    /// </summary>
    [Export(typeof(SalesByPaymentMethodViewModel))]
    public class SalesByPaymentMethodViewModel : DataGridViewModelBase
    {
        #region DataMemebers

        /// <summary>
        /// The API-prefixed fields hold the snapshot of filters taken by GenerateAPIParams. The
        /// load request and the PDF export read these, so changing a selection afterwards has no
        /// effect on them until the snapshot is taken again.
        /// </summary>
        private long? APIEmployeeId;
        private string APIDepartmentName;
        private bool APIIsIncludedSubDepartment;
        private bool APIIsIncludedCategory;
        private string APISubDepartment;
        private string APICategory;
        private long? APIVendorID;
        private string searchText;
        private string APISearchText;
        private bool isEnabledSubDepartment;
        private bool isEnabledCategory;
        private ObservableCollection<InventoryProducts> products;
        private ObservableCollection<InventoryDepartment> departments;
        private ObservableCollection<InventorySubDepartment> subDepartments;
        /// <summary>
        /// Positions in SubDepartments and Categories. The cascading setters reset them to 0, which
        /// is where the inserted "All" entry sits.
        /// </summary>
        private int subDepartmentIndex;
        private int categoryIndex;
        private ObservableCollection<InventoryCategory> categories;
        private InventoryDepartment selectedDepartment;
        private InventorySubDepartment selectedSubDepartment;
        private InventoryCategory selectedCategory;
        private LinearizedProdct selectedItemView;
        private bool _isIncludedSubDepartment;
        private bool _isIncludedCategory;
        private ObservableCollection<CourseUser> employeeList;
        private CourseUser _selectedEmployee;
        private ObservableCollection<Vendor> vendorsList;
        private Vendor selectedVendor;
        private Vendor apiSelectedVendor;

        #endregion

        /// <summary>
        /// Bound to the export buttons and wired to OnExcelExport and OnPdfExport in InitCommand.
        /// </summary>
        public ICommand ExcelExport { get; set; }
        public ICommand PdfExport { get; set; }
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                RaisePropertyChanged(nameof(SearchText));
            }
        }

        public bool IsEnabledSubDepartment
        {
            get { return isEnabledSubDepartment; }
            set
            {
                isEnabledSubDepartment = value;
                RaisePropertyChanged(nameof(IsEnabledSubDepartment));
            }
        }

        public bool IsEnabledCategory
        {
            get { return isEnabledCategory; }
            set
            {
                isEnabledCategory = value;
                RaisePropertyChanged(nameof(IsEnabledCategory));
            }
        }

        public ObservableCollection<InventoryProducts> Products
        {
            get { return products; }
            set
            {
                products = value;
                RaisePropertyChanged(nameof(Products));
            }
        }
        public ObservableCollection<InventoryDepartment> Departments
        {
            get { return departments; }
            set
            {
                departments = value;
                RaisePropertyChanged(nameof(Departments));
            }
        }
        public ObservableCollection<InventorySubDepartment> SubDepartments
        {
            get { return subDepartments; }
            set
            {
                subDepartments = value;
                RaisePropertyChanged(nameof(SubDepartments));
            }
        }
        public int SubDepartmentIndex
        {
            get
            {
                return subDepartmentIndex;
            }

            set
            {
                subDepartmentIndex = value;
                RaisePropertyChanged(nameof(SubDepartmentIndex));
            }
        }

        public int CategoryIndex
        {
            get
            {
                return categoryIndex;
            }

            set
            {
                categoryIndex = value;
                RaisePropertyChanged(nameof(CategoryIndex));
            }
        }

        public ObservableCollection<InventoryCategory> Categories
        {
            get { return categories; }
            set
            {
                categories = value;
                RaisePropertyChanged(nameof(Categories));
            }
        }

        /// <summary>
        /// Choosing a department rebuilds the sub-department list from that department. The list is
        /// left empty when the department or its sub-department list is null. Either way an "All"
        /// entry is put first and the index is pointed at it, so the sub-department choice falls
        /// back to "All" whenever the department changes.
        /// </summary>
        public InventoryDepartment SelectedDepartment
        {
            get { return selectedDepartment; }
            set
            {
                selectedDepartment = value;
                IsEnabledSubDepartment = true;
                SubDepartments = new ObservableCollection<InventorySubDepartment>();

                if (selectedDepartment != null && selectedDepartment.SubDepartments != null)
                {
                    SubDepartments = new ObservableCollection<InventorySubDepartment>(selectedDepartment.SubDepartments);
                }

                SubDepartments.Insert(0, new InventorySubDepartment() { Name = "All" });
                SubDepartmentIndex = 0;
                RaisePropertyChanged(nameof(SelectedDepartment));

            }
        }

        /// <summary>
        /// Mirrors the department setter one level down: a new sub-department rebuilds Categories
        /// with "All" at index 0. A sub-department with no category list yields a list holding only
        /// "All".
        /// </summary>
        public InventorySubDepartment SelectedSubDepartment
        {
            get { return selectedSubDepartment; }
            set
            {
                selectedSubDepartment = value;
                IsEnabledCategory = true;
                Categories = new ObservableCollection<InventoryCategory>();

                if (selectedSubDepartment != null && selectedSubDepartment.Categories != null)
                {
                    Categories = new ObservableCollection<InventoryCategory>(selectedSubDepartment.Categories);
                }

                Categories.Insert(0, new InventoryCategory() { Name = "All" });
                CategoryIndex = 0;
                RaisePropertyChanged(nameof(SelectedSubDepartment));

            }
        }

        public InventoryCategory SelectedCategory
        {
            get { return selectedCategory; }
            set
            {
                selectedCategory = value;
                RaisePropertyChanged(nameof(SelectedCategory));

            }
        }

        /// <summary>
        /// Row currently selected in the report grid; the mouse-down command reads it to decide
        /// whether to open the drill-down.
        /// </summary>
        public LinearizedProdct SelectedItemView
        {
            get
            {
                return selectedItemView;
            }
            set
            {
                selectedItemView = value;
                RaisePropertyChanged(nameof(SelectedItemView));
            }
        }

        /// <summary>
        /// Sent to the server to include the sub-department and category breakdowns;
        /// SetDefaultParams turns both on.
        /// </summary>
        public bool IsIncludedSubDepartment
        {
            get
            {
                return _isIncludedSubDepartment;
            }

            set
            {
                _isIncludedSubDepartment = value;
                RaisePropertyChanged(nameof(IsIncludedSubDepartment));
            }
        }
        public bool IsIncludedCategory
        {
            get
            {
                return _isIncludedCategory;
            }

            set
            {
                _isIncludedCategory = value;
                RaisePropertyChanged(nameof(IsIncludedCategory));

            }
        }
        public ObservableCollection<CourseUser> EmployeeList
        {
            get
            {
                return employeeList;
            }

            set
            {
                employeeList = value;
                RaisePropertyChanged(nameof(EmployeeList));
            }
        }

        public CourseUser SelectedEmployee
        {
            get
            {
                return _selectedEmployee;
            }

            set
            {
                _selectedEmployee = value;
                RaisePropertyChanged(nameof(SelectedEmployee));
            }
        }
        public ICommand MouseLeftButtonDownCommand { get; set; }
        /// <summary>
        /// Time-of-day filters kept in the inherited property store rather than in a field. Both
        /// must be set or both left null, which ExecuteDataLoad enforces.
        /// </summary>
        public TimeSpan? SelectedStartTime
        {
            get => GetPropertyValue<TimeSpan?>();
            set => SetPropertyValue(value);
        }

        public TimeSpan? SelectedEndTime
        {
            get => GetPropertyValue<TimeSpan?>();
            set => SetPropertyValue(value);
        }
        public ObservableCollection<Vendor> VendorsList
        {
            get
            {
                return vendorsList;
            }

            set
            {
                vendorsList = value;
                RaisePropertyChanged(nameof(VendorsList));
            }
        }

        public Vendor SelectedVendor
        {
            get
            {
                return selectedVendor;
            }

            set
            {
                selectedVendor = value;
                RaisePropertyChanged(nameof(SelectedVendor));
            }
        }

        public Vendor APISelectedVendor
        {
            get
            {
                return apiSelectedVendor;
            }

            set
            {
                apiSelectedVendor = value;
                RaisePropertyChanged(nameof(APISelectedVendor));
            }
        }
        /// <summary>
        /// Starts the three lookup loads. Each call returns before its data arrives, so the lists
        /// stay null until their callbacks run, and SetDefaultParams skips any list that is still
        /// null.
        /// </summary>
        [ImportingConstructor]
        public SalesByPaymentMethodViewModel()
        {
            LoadDepartments();
            LoadEmployeeList();
            LoadVendors();
            InitCommand();
        }
        /// <summary>
        /// Wires the two export commands and the row drill-down to their handlers.
        /// </summary>
        private void InitCommand()
        {
            ExcelExport = new DelegateCommand(OnExcelExport);
            PdfExport = new DelegateCommand(OnPdfExport);
            MouseLeftButtonDownCommand = new DelegateCommand(OnMouseLeftButtonDownCommand);

        }

        /// <summary>
        /// Opens the item drill-down for the clicked row. It skips an empty selection, the "Total"
        /// row, and rows without a food-item detail id.
        /// </summary>
        private void OnMouseLeftButtonDownCommand()
        {
            if (SelectedItemView != null && !string.IsNullOrEmpty(SelectedItemView.Name) && SelectedItemView.Name != "Total")
            {
                if (SelectedItemView.CourseFoodItemDetailId != null)
                {
                    // Converts the snapshot date strings back to dates and takes the whole days
                    // between them to choose the popup's granularity.
                    DateTime dateOne = Convert.ToDateTime(APIStartDate).Date;
                    DateTime dateTwo = Convert.ToDateTime(APIEndDate).Date;
                    int diff = dateTwo.Subtract(dateOne).Days;
                    ViewOptions viewOptions;
                    // Branches are tried in order. A gap of 1 day or less, including a negative
                    // gap, gives DayView. A gap of 2 to 7 gives WeekView, so exactly 7 stops
                    // there. A gap of 8 to 31 gives MonthView, and anything larger, such as 40,
                    // gives YearView.
                    if (diff <= 1)
                    {
                        viewOptions = ViewOptions.DayView;
                    }
                    else if (diff > 1 && diff <= 7)
                    {
                        viewOptions = ViewOptions.WeekView;
                    }
                    else if (diff >= 7 && diff <= 31)
                    {
                        viewOptions = ViewOptions.MonthView;
                    }
                    else
                    {
                        viewOptions = ViewOptions.YearView;
                    }
                    // The popup gets the live StartDate and EndDate, while the view option came
                    // from the snapshot strings. It is shown modally over the main window.
                    new ProductItemViewPopup(SelectedItemView, viewOptions, StartDate, EndDate)
                    {
                        Owner = Application.Current.MainWindow
                    }.ShowDialog();


                }
            }
        }

        /// <summary>
        /// Resets the filters to today, with no time window, an empty search and both breakdown
        /// flags on.
        /// </summary>
        protected override void SetDefaultParams()
        {
            StartDate = DateTime.Now;
            EndDate = DateTime.Now;
            SearchText = string.Empty;

            // Once the lookups have loaded, the first entry of each list is the "All" item
            // inserted by its loader. Selecting the department runs its setter and rebuilds the
            // sub-department list.
            if (Departments != null)
            {
                SelectedDepartment = Departments.FirstOrDefault();
            }
            if (EmployeeList != null)
            {
                SelectedEmployee = EmployeeList.FirstOrDefault();
            }
            if (VendorsList != null)
            {
                SelectedVendor = VendorsList.FirstOrDefault();
            }
            IsIncludedSubDepartment = true;
            IsIncludedCategory = true;
            SelectedStartTime = null;
            SelectedEndTime = null;
        }

        /// <summary>
        /// Copies the live filter selections into the API fields. Dates become four-digit-year,
        /// month, day strings joined by hyphens, or null when unset. An "All" department maps to an
        /// empty string, while an "All" sub-department or category maps to null. The employee and
        /// vendor "All" entries carry id 0, so they pass through as 0.
        /// </summary>
        protected override void GenerateAPIParams()
        {
            APIStartDate = StartDate?.ToString("yyyy-MM-dd");
            APIEndDate = EndDate?.ToString("yyyy-MM-dd");
            APIDepartmentName = SelectedDepartment != null && SelectedDepartment.Name != "All" ? SelectedDepartment.Name : string.Empty;
            APISearchText = SearchText;
            APIEmployeeId = SelectedEmployee?.ID;
            APIIsIncludedSubDepartment = IsIncludedSubDepartment;
            APIIsIncludedCategory = IsIncludedCategory;
            APIVendorID = SelectedVendor?.Id;
            if (SelectedSubDepartment != null && SelectedSubDepartment.Name != "All")
            {
                APISubDepartment = SelectedSubDepartment.Name;
            }
            else
            {
                APISubDepartment = null;
            }
            if (SelectedCategory != null && SelectedCategory.Name != "All")
            {
                APICategory = SelectedCategory.Name;
            }
            else
            {
                APICategory = null;
            }
        }

        public override void ExecuteDataLoad()
        {
            // Shows the spinner before validating the time window; each branch below hides it
            // again before leaving.
            SpinnerVisibility = Visibility.Visible;

            // Times must be given as a pair: when exactly one is set, an alert is shown and the
            // load stops.
            if ((SelectedStartTime != null && SelectedEndTime == null) || (SelectedStartTime == null && SelectedEndTime != null))
            {
                AlertManager.ShowAlert("Both Time should be selected !");
                SpinnerVisibility = Visibility.Collapsed;
                return;
            }
            // With both times null the lifted comparison is false, so the load goes on with no
            // time window. With both set, a start at or after the end, such as 14:00 to 09:00, is
            // refused.
            if (SelectedStartTime >= SelectedEndTime)
            {
                AlertManager.ShowAlert("Start Time should be less than End Time !");
                SpinnerVisibility = Visibility.Collapsed;
                return;
            }
            {


                // Built from the API snapshot, so it reflects the last GenerateAPIParams run. A
                // null employee or vendor id is sent as 0, the same value the "All" entries carry.
                var request = new
                {
                    courseId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    ClubID = ApplicationData.Instance.SelectedCourse.ID,
                    FromDate = APIStartDate,
                    ToDate = APIEndDate,
                    starttime = SelectedStartTime,
                    endtime = SelectedEndTime,
                    department = APIDepartmentName,
                    subDepartment = APISubDepartment,
                    category = APICategory,
                    isIncludeSubDepartment = APIIsIncludedSubDepartment,
                    isIncludeCategory = APIIsIncludedCategory,
                    searchTerm = APISearchText,
                    employeeID = APIEmployeeId ?? 0,
                    vendorId = APIVendorID ?? 0
                };


                // The request handle is kept in the inherited CurrentDataLoadRequestHandle. The
                // callback handles four outcomes: Unauthorized logs out, OK fills the grid, an
                // aborted request just restores the view, and any other status reports an error.
                CurrentDataLoadRequestHandle = POSDataAccess.GetSalesByPaymentMethodData(request, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {

                        LogoutonUnAuthorizedAccess();
                        SpinnerVisibility = Visibility.Collapsed;
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {

                        // Only the spinner change is posted to the UI dispatcher; the rest of this
                        // branch runs on the thread that invokes the callback.
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            SpinnerVisibility = Visibility.Collapsed;

                        }));
                        ReportGenerationDate = DateTime.Now;

                        // Deserializes the summary response and exposes its payment-type rows as
                        // the grid source.
                        var content = JsonConvert.DeserializeObject<SalesByPaymentMethodSummaryReportResponse>(xx.Content);
                        DataSource = new ObservableCollection<object>(content.Record.ItemCostByPaymentType);

                        foreach (var _item in DataSource)
                        {
                            // Rows of type "Sub Department" are relabelled "Sub-Departments" in
                            // the grid data.
                            if (_item.Type == "Sub Department") { _item.Type = "Sub-Departments"; }

                        }

                        ShowViewComponents();

                    }
                    else if (xx.ResponseStatus == ResponseStatus.Aborted)
                    {
                        ShowViewComponents();
                        SpinnerVisibility = Visibility.Collapsed;
                        return;
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage();
                        ShowViewComponents();
                        SpinnerVisibility = Visibility.Collapsed;
                    }
                });

            }

        }

        /// <summary>
        /// Fetches the products and the department tree for the club. On success the departments
        /// get an "All" entry at position 0. Selecting that entry cascades through
        /// SelectedDepartment to fill the sub-department list.
        /// </summary>
        private void LoadDepartments()
        {
            SpinnerVisibility = Visibility.Visible;

            var request = new { CourseId = ApplicationData.Instance.SelectedCourse.Club.ClubId };

            POSDataAccess.GetProducts(request, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var content = JsonConvert.DeserializeObject<InventoryManagementResponseBody>(xx.Content);
                    Products = new ObservableCollection<InventoryProducts>(content.Record.Products);
                    Departments = new ObservableCollection<InventoryDepartment>(content.Record.Departments);
                    Departments.Insert(0, new InventoryDepartment() { Name = "All" });
                    SelectedDepartment = Departments.FirstOrDefault();

                    SpinnerVisibility = Visibility.Collapsed;

                }
                else
                {
                    HandleUnprocessableResponseErrorMessage();
                    SpinnerVisibility = Visibility.Collapsed;
                }

            });
        }

        /// <summary>
        /// Loads the club's users for the employee filter. A response counts only when the HTTP
        /// status is OK and the body's Status is 1; otherwise a generic message box is shown.
        /// </summary>
        public void LoadEmployeeList()
        {
            POSApp.Data.Repository.DataAccess.GetCourseUsers(ApplicationData.Instance.SelectedCourse.Club.ClubId, (x) =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (x.StatusCode == HttpStatusCode.OK)
                {
                    var content = JsonConvert.DeserializeObject<CourseUsersResponse>(x.Content);
                    if (content.Status == 1)
                    {
                        // List updates are posted to the UI dispatcher. A null record gives an
                        // empty list. Either way, an "All" user with ID 0 is inserted first and
                        // selected, so APIEmployeeId starts at 0.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if(content.Record != null)
                                EmployeeList = new ObservableCollection<CourseUser>(content.Record);
                            else
                                EmployeeList = new ObservableCollection<CourseUser>();

                            var item = new CourseUser { ID = 0, UserId="0", FirstName = "All" };
                            EmployeeList.Insert(0, item);
                            SelectedEmployee = EmployeeList?.FirstOrDefault();
                            APIEmployeeId = SelectedEmployee?.ID; // Zero for all
                        }), null);
                    }

                    else MessageBox.Show("Something went wrong");
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });
        }
        /// <summary>
        /// Loads vendors the same way as the employee list, with an "All" vendor of Id 0 first. A
        /// body Status other than 1 is dropped without a message, while a non-OK HTTP status shows
        /// the generic message.
        /// </summary>
        private void LoadVendors()
        {
            // Any exception that reaches this catch is shown in a Windows Forms error message box.
            try
            {
                POSDataAccess.GetVendors(ApplicationData.Instance.SelectedCourse.Club.ClubId, (getVendorsResponse) =>
                {
                    if (getVendorsResponse.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (getVendorsResponse.StatusCode == HttpStatusCode.OK)
                    {
                        var content = JsonConvert.DeserializeObject<VendorResponseBody>(getVendorsResponse.Content);
                        if (content.Status == 1)
                        {

                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (content.Record.Vendors != null)
                                    VendorsList = new ObservableCollection<Vendor>(content.Record.Vendors);
                                else
                                    VendorsList = new ObservableCollection<Vendor>();

                                var item = new Vendor { Id = 0, Title = "All" };
                                VendorsList.Insert(0, item);
                                SelectedVendor = VendorsList?.FirstOrDefault();
                                APIVendorID = SelectedVendor?.Id;
                            }), null);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }
                });
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "ProShop POS", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Downloads the PDF version of the report into the user's Downloads folder. The file is
        /// named SalesByPaymentMethodDownload plus a ddMMyyhhmmss timestamp.
        /// </summary>
        private void OnPdfExport()
        {
            // Compares the snapshot date strings; a start date after the end date shows a message
            // instead of exporting.
            if (Convert.ToDateTime(APIStartDate) <= Convert.ToDateTime(APIEndDate))
            {
                string downloadsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
                downloadsFolder += "\\SalesByPaymentMethodDownload" + DateTime.Now.ToString("ddMMyyhhmmss") + ".pdf";

                // Only the department, sub-department, category and search text are URL-encoded.
                // Dates, flags, times and ids are appended in their default string form, so a time
                // of nine thirty appears as 09:30:00. A null value, such as an unset time or an
                // "All" sub-department, becomes an empty parameter.
                string DepartmentName = HttpUtility.UrlEncode(APIDepartmentName);
              string Url = (RestConfig.EndPoint + RestConfig.TransactionDetailsByPaymentMethodReportExportToPdf + "?courseId=" + ApplicationData.Instance.SelectedCourse.ID + "&fromdate=" + APIStartDate + "&todate=" + APIEndDate + "&starttime=" + SelectedStartTime + "&endtime=" + SelectedEndTime + "&isIncludeSubDepartment=" + APIIsIncludedSubDepartment + "&department=" + DepartmentName + "&subDepartmentId=" + HttpUtility.UrlEncode(APISubDepartment) + "&categoryId=" + HttpUtility.UrlEncode(APICategory) + "&searchTerm=" + HttpUtility.UrlEncode(APISearchText) + "&isIncludedCategory=" + APIIsIncludedCategory + "&employeeID="+ APIEmployeeId +"&vendorId="+ APIVendorID);
                ExecutePdfExport(Url, downloadsFolder);
            }
            else
            {
                MessageBox.Show("Start Date should be less than End Date", "ProShop POS");
            }
        }

        /// <summary>
        /// Exports the grid rows to Excel. The projection fixes which columns appear and in what
        /// order, since ConvertToDataTable builds its columns from the anonymous type's properties.
        /// Nothing is exported when DataSource is null, and the spinner is hidden once the awaited
        /// write finishes.
        /// </summary>
        private async void OnExcelExport()
        {
            SpinnerVisibility = Visibility.Visible;
            if (DataSource != null)
            {
                DataTable dt = ConvertToDataTable((from x in DataSource
                                                   select new
                                                   {
                                                       x.Type,
                                                       x.Department,
                                                       x.SubDepartment,
                                                       x.Category,
                                                       x.Name,
                                                       x.DisplayOrder,
                                                       x.Title,
                                                       x.Quantity,
                                                       x.Cash,
                                                       x.CheckPayments,
                                                       x.Membership,
                                                       x.CreditCard,
                                                       x.CreditVoucher,
                                                       x.RefundVoucher,
                                                       x.Raincheck,
                                                       x.CreditBook,
                                                       x.HoldingAccount,
                                                       x.Award,
                                                       x.EventCharge,
                                                       x.TeebookingPayment,
                                                       x.Custom,
                                                       x.GrandTotal
                                                   }).ToList());
                await WriteDataTableToExcelAsync(dt, "Sales By Payment Method", "SalesByPaymentMethod", "SalesByPaymentMethod", APIStartDate, APIEndDate);
            }
            SpinnerVisibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Turns a list into a DataTable with one column per public property of T, in the order
        /// TypeDescriptor reports them. Nullable property types are unwrapped to their underlying
        /// type, because DataTable columns take plain types, and null values are stored as DBNull.
        /// An empty list yields a table with columns and no rows.
        /// </summary>
        public static DataTable ConvertToDataTable<T>(IList<T> data)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(T));
            DataTable table = new DataTable();
            foreach (PropertyDescriptor prop in properties)
                table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            foreach (T item in data)
            {
                DataRow row = table.NewRow();
                foreach (PropertyDescriptor prop in properties)
                {
                    // Each cell is written only after a column with the property's name is found
                    // in the table.
                    bool columnIsExist = false;
                    foreach (DataColumn columnItem in table.Columns)
                    {

                        if (columnItem.ColumnName == Convert.ToString(prop.Name))
                        {
                            columnIsExist = true;
                            break;
                        }
                    }
                    if (columnIsExist)
                    {
                        row[prop.Name] = prop.GetValue(item) ?? DBNull.Value;
                    }
                }
                table.Rows.Add(row);
            }
            return table;
        }

        #region Excel
        /// <summary>
        /// Writes the table to a new Excel workbook through COM automation, saves it, and then
        /// shows Excel so the user sees the open workbook. Returns true on success; any exception
        /// quits Excel and returns false.
        /// </summary>
        public override bool WriteDataTableToExcel(DataTable dataTable, string worksheetName, string saveAsLocation, string ReporType, string fromDate, string toDate)
        {
            Excel.Application excelApp = null;
            Excel.Workbook wBook = null;
            Excel.Worksheet wSheet = null;
            try
            {
                // Creates the Excel automation object from its COM class id. The instance stays
                // hidden, with alerts off, while the sheet is built.
                excelApp = (Excel.Application)Activator.CreateInstance(
                Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
                excelApp.Visible = false;
                excelApp.DisplayAlerts = false;
                wBook = excelApp.Workbooks.Add(Type.Missing);
                wSheet = (Excel.Worksheet)wBook.ActiveSheet;
                wSheet.Name = worksheetName;
                // The header block runs down column A: the club name in bold, the address, the
                // generation time, a blank row, the title in 15-point bold, then From Date and To
                // Date.
                int rowCount = 1;
                wSheet.Cells[rowCount, 1].Font.Bold = true;
                wSheet.Cells[rowCount, 1] = ApplicationData.Instance.SelectedCourse.Club.ClubName;
                rowCount++;
                wSheet.Cells[rowCount, 1] = ApplicationData.Instance.SelectedCourse.Club.Address;

                rowCount++;
                wSheet.Cells[rowCount, 1] = "Report Generated At";
                wSheet.Cells[rowCount, 2] = Convert.ToDateTime(ReportGenerationDate).ToString("MM/dd/yyyy hh:mm tt");
                rowCount++;
                rowCount++;
                wSheet.Cells[rowCount, 1].Font.Bold = true;
                wSheet.Cells[rowCount, 1].Font.Size = 15;
                wSheet.Cells[rowCount, 1] = worksheetName;
                rowCount++;
                wSheet.Cells[rowCount, 1] = "From Date";
                wSheet.Cells[rowCount, 2] = string.IsNullOrEmpty(fromDate) ? null : Convert.ToDateTime(fromDate).ToString("MM/dd/yyyy");
                rowCount++;
                wSheet.Cells[rowCount, 1] = "To Date";
                wSheet.Cells[rowCount, 2] = string.IsNullOrEmpty(toDate) ? null : Convert.ToDateTime(toDate).ToString("MM/dd/yyyy");

                // Start Time and End Time rows appear only when set, pushing the table down. With
                // no times the column headings land on row 9; with both times they land on row 11.
                if (SelectedStartTime != null)
                {
                    rowCount++;
                    wSheet.Cells[rowCount, 1] = "Start Time";
                    wSheet.Cells[rowCount, 2] = DateTime.Today.Add(SelectedStartTime.Value).ToString("hh:mm tt");
                }
                if (SelectedEndTime != null)
                {
                    rowCount++;
                    wSheet.Cells[rowCount, 1] = "End Time";
                    wSheet.Cells[rowCount, 2] = DateTime.Today.Add(SelectedEndTime.Value).ToString("hh:mm tt"); ;
                }

                rowCount++;
                rowCount++;

                // The heading row gets a navy fill with white bold text across every table column.
                FormattingExcelCells(wSheet.Range[wSheet.Cells[rowCount, 1], wSheet.Cells[rowCount, dataTable.Columns.Count]], "#000099", System.Drawing.Color.White, true);

                for (int i = 1; i <= dataTable.Columns.Count; i++)
                {
                    wSheet.Cells[rowCount, i] = dataTable.Columns[i - 1].ColumnName;
                }

                foreach (DataRow dr in dataTable.Rows)
                {
                    rowCount += 1;

                    // The first column holds the row type. A case-insensitive match on Department,
                    // Sub Department, Category or Category Summary picks the fill colour for the
                    // whole row, and other rows keep the default formatting.
                    bool isDepartmentRow = dr.ItemArray[0].ToString().ToLower() == "Department".ToLower() ? true : false;
                    bool isSubDepartmentRow = dr.ItemArray[0].ToString().ToLower() == "Sub Department".ToLower() ? true : false;
                    bool isCateogryRow = dr.ItemArray[0].ToString().ToLower() == "Category".ToLower() ? true : false;
                    bool isCateogrySummaryRow = dr.ItemArray[0].ToString().ToLower() == "Category Summary".ToLower() ? true : false;

                    for (int i = 1; i <= dataTable.Columns.Count; i++)
                    {
                        if (isDepartmentRow)
                        {
                            FormattingExcelCells(wSheet.Range[wSheet.Cells[rowCount, 1], wSheet.Cells[rowCount, dataTable.Columns.Count]], "#78b240", System.Drawing.Color.Black, true);
                        }
                        else if (isSubDepartmentRow)
                        {
                            FormattingExcelCells(wSheet.Range[wSheet.Cells[rowCount, 1], wSheet.Cells[rowCount, dataTable.Columns.Count]], "#ace96e", System.Drawing.Color.Black, true);
                        }
                        else if (isCateogryRow)
                        {
                            FormattingExcelCells(wSheet.Range[wSheet.Cells[rowCount, 1], wSheet.Cells[rowCount, dataTable.Columns.Count]], "#b3b3b3", System.Drawing.Color.Black, true);
                        }
                        else if (isCateogrySummaryRow)
                        {
                            FormattingExcelCells(wSheet.Range[wSheet.Cells[rowCount, 1], wSheet.Cells[rowCount, dataTable.Columns.Count]], "#ffffff", System.Drawing.Color.Black, true);
                        }
                        // Every value is written as text through ToString, so DBNull gives an
                        // empty cell.
                        wSheet.Cells[rowCount, i] = dr[i - 1].ToString();
                    }
                }
                // The range from A1 to the last written row and column is auto-fitted and given
                // continuous borders of weight 2.
                Excel.Range oRng = wSheet.Range[wSheet.Cells[1, 1], wSheet.Cells[rowCount, dataTable.Columns.Count]];
                oRng.EntireColumn.AutoFit();
                Excel.Borders border = oRng.Borders;
                border.LineStyle = Excel.XlLineStyle.xlContinuous;
                border.Weight = 2d;

                // The workbook is saved as .xls in the user's Downloads folder, named Product_
                // plus a ddMMyyhhmmss timestamp.
                saveAsLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
                saveAsLocation += "\\Product_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".xls";
                wBook.SaveAs(saveAsLocation, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                // Excel is made visible only after a successful save, leaving the workbook open
                // for the user.
                excelApp.Visible = true;

                return true;
            }
            catch (Exception ex)
            {
                // On failure the hidden Excel process is quit, so no invisible instance is left
                // running.
                if (excelApp != null)
                {
                    excelApp.Quit();
                }
                return false;
            }
            finally
            {
                wSheet = null;
                wBook = null;
            }
        }

        /// <summary>
        /// Converts an HTML colour code such as #000099 to the OLE colour value that Excel expects
        /// and applies it as the range fill, along with the given font colour. Bold is only ever
        /// switched on here; passing false leaves the range's current bold state as it is.
        /// </summary>
        public static void FormattingExcelCells(Excel.Range range, string HTMLcolorCode, System.Drawing.Color fontColor, bool IsFontbool)
        {
            range.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.ColorTranslator.FromHtml(HTMLcolorCode));
            range.Font.Color = System.Drawing.ColorTranslator.ToOle(fontColor);
            if (IsFontbool)
            {
                range.Font.Bold = IsFontbool;
            }
        }

        #endregion
    }
}
