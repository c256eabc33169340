/*
 * A WPF view model for a sales-by-department report, with cascading department, sub-department and
 * category filters and a vendor filter. The constructor requests departments and products plus
 * vendors, and each list gets a synthetic "All" entry at index 0. GenerateAPIParams copies the
 * current selections into the API* fields, and ExecuteDataLoad, OnPdfExport and the mouse handler
 * read only that copy. So every fetch, export and drill-down popup uses the parameters of the last
 * generated request, not whatever is picked on screen now. Members used here but not declared,
 * such as StartDate, DataSource, SpinnerVisibility and the export helpers, come from
 * DataGridViewModelBase.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Web;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Config;
using POSApp.DialogWindows;
using POSApp.Models;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using Excel = Microsoft.Office.Interop.Excel;
using System.Data;
using System.Windows.Forms;
using RestSharp;


namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Registered with MEF under its own concrete type, so importers must ask for
    /// SalesDetailByDepartmentViewModel itself rather than the base class.
    /// </summary>
    [Export(typeof(SalesDetailByDepartmentViewModel))]
    public class SalesDetailByDepartmentViewModel : DataGridViewModelBase
    {
        #region Instance Variables

        // The parameters of API need to be temporarily saved when user select items
        // E.g. Even though SelectedDepartment is set to "All" in SelectionChanged event, we still want to fetch the report by using the previous department name
        private string APIDepartmentName;
        /// <summary>
        /// Copy of IsIncludedSubDepartment taken in GenerateAPIParams and sent both in the report
        /// request body and in the PDF export query string.
        /// </summary>
        private bool APIIsIncludedSubDepartment;
        private bool APIIsIncludedCategory;
        /// <summary>
        /// Null stands for "All" sub-departments; it only holds an ID when a real sub-department
        /// was selected at the time GenerateAPIParams ran.
        /// </summary>
        private long? APISubDepartmentID;
        /// <summary>
        /// Null stands for "All" categories, following the same rule as APISubDepartmentID.
        /// </summary>
        private long? APICategoryID;
        /// <summary>
        /// Also written directly by LoadVendors with the "All" vendor's Id of 0, so a load issued
        /// before GenerateAPIParams runs still sends a vendor ID.
        /// </summary>
        private long? APIVendorID;

        /// <summary>
        /// Backing fields for the enable flags; the setters raise change notification using literal
        /// property names, so renaming a property means updating its string too.
        /// </summary>
        private bool isEnabledSubDepartment;
        private bool isEnabledCategory;
        public ICommand ExcelExport { get; set; }
        public ICommand PdfExport { get; set; }

        public bool IsEnabledSubDepartment
        {
            get
            {
                return isEnabledSubDepartment;
            }
            set
            {
                isEnabledSubDepartment = value;
                RaisePropertyChanged("IsEnabledSubDepartment");
            }
        }

        public bool IsEnabledCategory
        {
            get
            {
                return isEnabledCategory;
            }
            set
            {
                isEnabledCategory = value;
                RaisePropertyChanged("IsEnabledCategory");
            }
        }

        private ObservableCollection<InventoryProducts> products;
        public ObservableCollection<InventoryProducts> Products
        {
            get { return products; }
            set
            {
                products = value;
                RaisePropertyChanged("Products");
            }
        }

        private ObservableCollection<InventoryDepartment> departments;
        public ObservableCollection<InventoryDepartment> Departments
        {
            get { return departments; }
            set
            {
                departments = value;
                RaisePropertyChanged("Departments");
            }
        }

        private ObservableCollection<InventorySubDepartment> subDepartments;
        public ObservableCollection<InventorySubDepartment> SubDepartments
        {
            get { return subDepartments; }
            set
            {
                subDepartments = value;
                RaisePropertyChanged("SubDepartments");
            }
        }
        /// <summary>
        /// Position in SubDepartments that the view binds to; the SelectedDepartment setter resets
        /// it to 0, where the "All" entry is always inserted.
        /// </summary>
        private int subDepartmentIndex;
        public int SubDepartmentIndex
        {
            get { return subDepartmentIndex; }
            set
            {
                subDepartmentIndex = value;
                RaisePropertyChanged("SubDepartmentIndex");
            }
        }
        /// <summary>
        /// Position in Categories; the SelectedSubDepartment setter resets it to 0, the position of
        /// the inserted "All" entry.
        /// </summary>
        private int categoryIndex;
        public int CategoryIndex
        {
            get { return categoryIndex; }
            set
            {
                categoryIndex = value;
                RaisePropertyChanged("CategoryIndex");
            }
        }

        private ObservableCollection<InventoryCategory> categories;
        public ObservableCollection<InventoryCategory> Categories
        {
            get { return categories; }
            set
            {
                categories = value;
                RaisePropertyChanged("Categories");
            }
        }

        private InventoryDepartment selectedDepartment;
        public InventoryDepartment SelectedDepartment
        {
            get { return selectedDepartment; }
            set
            {
                // Each assignment, including null, rebuilds SubDepartments from scratch. For
                // example, a department with 3 sub-departments yields a 4-item list with "All"
                // first, and a null department or one without sub-departments yields only "All".
                selectedDepartment = value;

                IsEnabledSubDepartment = true;
                SubDepartments = new ObservableCollection<InventorySubDepartment>();
                if (selectedDepartment != null && selectedDepartment.SubDepartments != null)
                {
                    SubDepartments = new ObservableCollection<InventorySubDepartment>(selectedDepartment.SubDepartments);
                }
                // The "All" entry has no ID, so GenerateAPIParams recognises it by its Name and
                // sends null instead.
                SubDepartments.Insert(0, new InventorySubDepartment() { Name = "All" });
                SubDepartmentIndex = 0;
                RaisePropertyChanged("SelectedDepartment");
            }
        }

        private InventorySubDepartment selectedSubDepartment;
        public InventorySubDepartment SelectedSubDepartment
        {
            get { return selectedSubDepartment; }
            set
            {
                // Works like the SelectedDepartment setter, one level down. Categories is replaced
                // with the chosen sub-department's categories, "All" is placed at index 0, and
                // CategoryIndex returns to 0.
                selectedSubDepartment = value;

                IsEnabledCategory = true;
                Categories = new ObservableCollection<InventoryCategory>();
                if (selectedSubDepartment != null && selectedSubDepartment.Categories != null)
                {
                    Categories = new ObservableCollection<InventoryCategory>(selectedSubDepartment.Categories);
                }
                Categories.Insert(0, new InventoryCategory() { Name = "All" });

                CategoryIndex = 0;
                RaisePropertyChanged("SelectedSubDepartment");
            }
        }

        private InventoryCategory selectedCategory;
        public InventoryCategory SelectedCategory
        {
            get { return selectedCategory; }
            set
            {
                selectedCategory = value;
                RaisePropertyChanged("SelectedCategory");
            }
        }

        /// <summary>
        /// The grid row under the mouse; OnMouseLeftButtonDownCommand reads its Name and
        /// CourseFoodItemDetailId to decide whether to open the item popup.
        /// </summary>
        private LinearizedProdct selectedItemView;
        public LinearizedProdct SelectedItemView
        {
            get { return selectedItemView; }
            set
            {
                selectedItemView = value;
                RaisePropertyChanged("SelectedItemView");
            }
        }

        private bool _isIncludedSubDepartment;
        public bool IsIncludedSubDepartment
        {
            get { return _isIncludedSubDepartment; }
            set
            {
                _isIncludedSubDepartment = value;
                RaisePropertyChanged("IsIncludedSubDepartment");
            }
        }

        private bool _isIncludedCategory;
        public bool IsIncludedCategory
        {
            get { return _isIncludedCategory; }
            set
            {
                _isIncludedCategory = value;
                RaisePropertyChanged("IsIncludedCategory");
            }
        }

        private ObservableCollection<Vendor> vendorsList;
        public ObservableCollection<Vendor> VendorsList
        {
            get { return vendorsList; }
            set
            {
                vendorsList = value;
                RaisePropertyChanged(nameof(VendorsList));
            }
        }

        private Vendor selectedVendor;

        public Vendor SelectedVendor
        {
            get { return selectedVendor; }
            set
            {
                selectedVendor = value;
                RaisePropertyChanged(nameof(SelectedVendor));
            }
        }

        private Vendor apiSelectedVendor;
        public Vendor APISelectedVendor
        {
            get { return apiSelectedVendor; }
            set
            {
                apiSelectedVendor = value;
                RaisePropertyChanged(nameof(APISelectedVendor));
            }
        }
        public ICommand MouseLeftButtonDownCommand { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Starts the product/department and vendor requests before wiring the commands; until
        /// their callbacks run, Departments and VendorsList stay null.
        /// </summary>
        public SalesDetailByDepartmentViewModel() : base()
        {
            LoadDepartments();
            LoadVendors();
            InitCommand();
        }

        private void InitCommand()
        {
            ExcelExport = new DelegateCommand(OnExcelExport);
            PdfExport = new DelegateCommand(OnPdfExport);
            MouseLeftButtonDownCommand = new DelegateCommand(OnMouseLeftButtonDownCommand);
        }
        /// <summary>
        /// Opens a drill-down popup only for a named, non-"Total" row that carries a
        /// CourseFoodItemDetailId. Its dates come from the last generated API parameters, not from
        /// the date pickers.
        /// </summary>
        private void OnMouseLeftButtonDownCommand()
        {
            if (SelectedItemView != null && !String.IsNullOrEmpty(SelectedItemView.Name) && SelectedItemView.Name != "Total")
            {
                if (SelectedItemView.CourseFoodItemDetailId != null)
                {
                    ViewOptions viewoption;
                    DateTime startdt = Convert.ToDateTime(APIStartDate).Date;
                    DateTime enddt = Convert.ToDateTime(APIEndDate).Date;
                    // The start minus the end is negative when start comes first, which is why
                    // each comparison takes Math.Abs.
                    TimeSpan tspan = startdt - enddt;

                    // Span of 0 or 1 day gives DayView, 2 to 7 gives WeekView, 8 to 31 gives
                    // MonthView, and anything longer gives YearView. For example, a start 10 days
                    // before the end gives -10 days, an absolute value of 10, and MonthView.
                    if (Math.Abs(tspan.Days) <= 1)
                    {
                        viewoption = ViewOptions.DayView;
                    }
                    else if (Math.Abs(tspan.Days) > 1 && Math.Abs(tspan.Days) <= 7)
                    {
                        viewoption = ViewOptions.WeekView;
                    }
                    else if (Math.Abs(tspan.Days) >= 7 && Math.Abs(tspan.Days) <= 31)
                    {
                        viewoption = ViewOptions.MonthView;
                    }
                    else
                    {
                        viewoption = ViewOptions.YearView;
                    }
                    var ProductItemViewPopup = new ProductItemViewPopup(SelectedItemView, viewoption, startdt, enddt);
                    // Owned by the main window so the popup stays above it; ShowDialog blocks here
                    // until the popup closes.
                    ProductItemViewPopup.Owner = System.Windows.Application.Current.MainWindow;
                    ProductItemViewPopup.ShowDialog();
                }
            }
        }
        /// <summary>
        /// Resets the filters to today and to the first entry of each list, which is "All" once
        /// loading has finished. The null checks cover calls made before the load callbacks have
        /// filled the lists.
        /// </summary>
        protected override void SetDefaultParams()
        {
            StartDate = DateTime.Now;
            EndDate = DateTime.Now;
            SearchText = string.Empty;
            if (Departments != null)
            {
                SelectedDepartment = Departments.FirstOrDefault();
            }
            if (VendorsList != null)
            {
                SelectedVendor = VendorsList.FirstOrDefault();
            }
            IsIncludedSubDepartment = true;
            IsIncludedCategory = true;
        }

        /// <summary>
        /// Freezes the on-screen filters into the API* fields that every request and export reads.
        /// Dates become "yyyy-MM-dd" strings, or null when unset.
        /// </summary>
        protected override void GenerateAPIParams()
        {
            APIStartDate = StartDate?.ToString("yyyy-MM-dd");
            APIEndDate = EndDate?.ToString("yyyy-MM-dd");

            // The department is sent by name, and "All" or no selection becomes an empty string.
            // Sub-department and category are sent by ID below, with "All" becoming null.
            APIDepartmentName = SelectedDepartment != null && SelectedDepartment.Name != "All" ? SelectedDepartment.Name : string.Empty;
            APISearchText = SearchText;

            APIIsIncludedSubDepartment = IsIncludedSubDepartment;
            APIIsIncludedCategory = IsIncludedCategory;
            APIVendorID = SelectedVendor?.Id;

            if (SelectedSubDepartment != null && SelectedSubDepartment.Name != "All")
            {
                APISubDepartmentID = SelectedSubDepartment.ID;
            }
            else
            {
                APISubDepartmentID = null;
            }

            if (SelectedCategory != null && SelectedCategory.Name != "All")
            {
                APICategoryID = SelectedCategory.ID;
            }
            else
            {
                APICategoryID = null;
            }
        }

        #endregion

        #region Data Access

        public override void ExecuteDataLoad()
        {
            // Shows the spinner, and each branch of the response callback hides it again.
            SpinnerVisibility = Visibility.Visible;

            // The body is built only from the API* snapshot, so changing a filter without
            // regenerating parameters does not change what is fetched.
            var requestBody = new { CourseId = ApplicationData.Instance.SelectedCourse.ID, 
                            StartDate = APIStartDate, EndDate = APIEndDate, DepartmentName = APIDepartmentName, 
                            SubDepartmentID=APISubDepartmentID, CategoryID=APICategoryID, SearchTerm=APISearchText,
                            IsIncludedSubDepartment=APIIsIncludedSubDepartment, IsIncludedCategory=APIIsIncludedCategory, VendorID = APIVendorID};

            // The returned handle is kept in CurrentDataLoadRequestHandle, and an aborted request
            // is handled in the callback's ResponseStatus.Aborted branch.
            CurrentDataLoadRequestHandle = POSDataAccess.SalesDetailByDepartment(requestBody, xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    // An unauthorized response logs the user out and hides the spinner without
                    // touching DataSource.
                    LogoutonUnAuthorizedAccess();
                    SpinnerVisibility = System.Windows.Visibility.Collapsed;
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // In the success branch the spinner is hidden through the UI dispatcher as a
                    // queued call, while the other branches set it directly.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        SpinnerVisibility = Visibility.Collapsed;
                    }));

                    var response = JsonConvert.DeserializeObject<ProductSummaryReportResponseBody>(xx.Content);
                    // Replaces the whole grid source with the returned ProductSummary rows; this
                    // is also the data OnExcelExport exports.
                    DataSource = new ObservableCollection<object>(response.Record.ProductSummary);
                    // The rows are accessed as dynamic and changed in place. Any row whose Type is
                    // "Sub Department" is relabelled "Sub-Departments" before the grid is shown.
                    foreach (dynamic productSummary in DataSource)
                    {
                        if (productSummary.Type == "Sub Department")
                        {
                            productSummary.Type = "Sub-Departments";
                        }
                    }
                    ShowViewComponents();
                }
                else if (xx.ResponseStatus == ResponseStatus.Aborted)
                {
                    ShowViewComponents();
                    SpinnerVisibility = System.Windows.Visibility.Collapsed;
                    return;
                }
                else
                {
                    // Unprocessable Response
                    HandleUnprocessableResponseErrorMessage(true);
                    ShowViewComponents();
                    SpinnerVisibility = System.Windows.Visibility.Collapsed;
                }
            });
        }
        /// <summary>
        /// Fetches products and departments for the selected course's club; the club ID is sent in
        /// the CourseId field.
        /// </summary>
        private void LoadDepartments()
        {
            SpinnerVisibility = Visibility.Visible;
            POSDataAccess.GetProducts(
                new { CourseId = ApplicationData.Instance.SelectedCourse.Club.ClubId },
                xx =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {


                        var response = JsonConvert.DeserializeObject<InventoryManagementResponseBody>(xx.Content);
                        Products = new ObservableCollection<InventoryProducts>(response.Record.Products);
                        Departments = new ObservableCollection<InventoryDepartment>(response.Record.Departments);
                        // Prepends the "All" department and selects it, which through the
                        // SelectedDepartment setter also builds the sub-department list.
                        Departments.Insert(0, new InventoryDepartment() { Name = "All" });
                        SelectedDepartment = Departments.FirstOrDefault();
                        SpinnerVisibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                }
            );
        }

        /// <summary>
        /// Exports the last generated report parameters as a PDF into the user's Downloads folder,
        /// named with a timestamp.
        /// </summary>
        private void OnPdfExport()
        {


            // The check compares the API dates, so it reflects the last fetched range rather than
            // the current pickers.
            if (Convert.ToDateTime(APIStartDate) > Convert.ToDateTime(APIEndDate))
            {
                System.Windows.MessageBox.Show("Start Date should be less than End Date", "Fenvoria");
            }
            else
            {

                string downloadFilePath = System.IO.Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "Downloads");

                downloadFilePath = downloadFilePath + "\\" +
                "SalesDetailsByDepartmentDownload" +
                System.DateTime.Now.ToString("ddMMyyhhmmss") + ".pdf";

                // Department name and search text are URL-encoded. Null nullable IDs concatenate
                // as empty strings, so "All" sends "&subDepartmentId=" with no value, and booleans
                // appear as "True" or "False".
                String URL = RestConfig.EndPoint + RestConfig.SalesDetailsByDeptExportToPdf +
                "?courseId=" + ApplicationData.Instance.SelectedCourse.ID +
                "&fromdate=" + APIStartDate +
                "&todate=" + APIEndDate +
                "&isIncludeSubDepartment=" + APIIsIncludedSubDepartment +
                "&department=" + HttpUtility.UrlEncode(APIDepartmentName) +
                "&subDepartmentId=" + APISubDepartmentID +
                "&categoryId=" + APICategoryID +
                "&searchTerm=" + HttpUtility.UrlEncode(APISearchText) +
                "&vendorId=" + APIVendorID +
                "&isIncludedCategory=" + APIIsIncludedCategory;

                ExecutePdfExport(URL, downloadFilePath);
            }
        }

        /// <summary>
        /// An async void command handler that projects DataSource into seven columns and hands them
        /// to the base class Excel writer, keeping the spinner visible until the write finishes.
        /// </summary>
        private async void OnExcelExport()
        {
            SpinnerVisibility = Visibility.Visible;

            if (DataSource != null)
            {
                // Money columns get a "$" prefix unless null, which becomes an empty string. For
                // example, a PreTaxValue of 12.5 becomes "$12.5", while ProfitMargin is passed
                // through unchanged.
                DataTable table = ListToDatatableConvertUtility.ConvertToDataTable(DataSource.Select((dynamic x) => new
                {
                    Type = x.Type,
                    Title = x.Title,
                    Name = x.Name,
                    UnitsSold = x.UnitsSold,
                    PreTaxValue = x.PreTaxValue == null ? "" : "$" + x.PreTaxValue,
                    TotalCost = x.TotalCost == null ? "" : "$" + x.TotalCost,
                    ProfitMargin = x.ProfitMargin
                }).ToList());

                await WriteDataTableToExcelAsync(table, "Sales Details By Department", "SalesDetailsByDepartment", "SalesDetailsByDepartment", APIStartDate, APIEndDate);
            }

            // Also runs when DataSource is null, so the spinner is only flashed and no file is
            // written.
            SpinnerVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Builds the workbook through Excel COM interop in a hidden instance. Rows 1 to 3 hold the
        /// club name, the club address and the generation time, row 5 holds the bold size-15 title,
        /// and rows 6 and 7 hold the From and To dates. The column header row is row 9, and data
        /// starts at row 10.
        /// </summary>
        public override Boolean WriteDataTableToExcel(System.Data.DataTable dataTable, String worksheetName, String saveAsLocation, String ReporType, String fromDate, String toDate)
        {
            Excel.Application excel = null;
            Excel.Workbook wb = null;
            Excel.Worksheet ws = null;

            try
            {

                excel = new Excel.Application();
                excel.Visible = false;
                excel.DisplayAlerts = false;

                wb = excel.Workbooks.Add(Type.Missing);
                ws = (Excel.Worksheet)wb.ActiveSheet;

                ws.Name = worksheetName;

                int rowNo = 1;

                ws.Cells[rowNo, 1].Font.Bold = true;
                ws.Cells[rowNo, 1] = ApplicationData.Instance.SelectedCourse.Club.ClubName;
                rowNo++;
                ws.Cells[rowNo, 1] = ApplicationData.Instance.SelectedCourse.Club.Address;
                rowNo++;
                ws.Cells[rowNo, 1] = "Report Generated At";
                ws.Cells[rowNo, 2] = Convert.ToDateTime(DateTime.Now).ToString("MM/dd/yyyy hh:mm tt");
                rowNo++;
                rowNo++;
                ws.Cells[rowNo, 1].Font.Bold = true;
                ws.Cells[rowNo, 1].Font.Size = 15;
                ws.Cells[rowNo, 1] = worksheetName;
                rowNo++;
                ws.Cells[rowNo, 1] = "From Date";
                // An empty date leaves the cell value null; otherwise the "yyyy-MM-dd" API string
                // is reformatted as MM/dd/yyyy.
                ws.Cells[rowNo, 2] = !string.IsNullOrEmpty(fromDate) ? Convert.ToDateTime(fromDate).ToString("MM/dd/yyyy") : null;
                rowNo++;
                ws.Cells[rowNo, 1] = "To Date";
                ws.Cells[rowNo, 2] = !string.IsNullOrEmpty(toDate) ? Convert.ToDateTime(toDate).ToString("MM/dd/yyyy") : null;
                rowNo++;
                rowNo++;

                // The header row is filled in dark blue with bold white text across exactly as
                // many columns as the table has.
                FormattingExcelCells(ws.Range[ws.Cells[rowNo, 1], ws.Cells[rowNo, dataTable.Columns.Count]], "#000099", System.Drawing.Color.White, true);

                for (int i = 1; i <= dataTable.Columns.Count; i++)
                {
                    ws.Cells[rowNo, i] = dataTable.Columns[i - 1].ColumnName;

                }
                foreach (DataRow row in dataTable.Rows)
                {
                    rowNo++;
                    for (int i = 1; i <= dataTable.Columns.Count; i++)
                    {
                        // Rows are styled by their first column (Type), compared
                        // case-insensitively. Department, Sub Department, Category and Category
                        // Summary each get a full-width fill with bold black text, and any other
                        // type keeps default formatting.
                        bool isDepartment = row.ItemArray[0].ToString().ToLower() == "Department".ToLower() ? true : false;
                        bool isSubDepartment = row.ItemArray[0].ToString().ToLower() == "Sub Department".ToLower() ? true : false;
                        bool isCategory = row.ItemArray[0].ToString().ToLower() == "Category".ToLower() ? true : false;
                        bool isCategorySummary = row.ItemArray[0].ToString().ToLower() == "Category Summary".ToLower() ? true : false;
                        if (isDepartment)
                        {
                            FormattingExcelCells(ws.Range[ws.Cells[rowNo, 1], ws.Cells[rowNo, dataTable.Columns.Count]], "#78b240", System.Drawing.Color.Black, true);
                        }
                        else if (isSubDepartment)
                        {
                            FormattingExcelCells(ws.Range[ws.Cells[rowNo, 1], ws.Cells[rowNo, dataTable.Columns.Count]], "#ace96e", System.Drawing.Color.Black, true);
                        }
                        else if (isCategory)
                        {
                            FormattingExcelCells(ws.Range[ws.Cells[rowNo, 1], ws.Cells[rowNo, dataTable.Columns.Count]], "#b3b3b3", System.Drawing.Color.Black, true);
                        }
                        else if (isCategorySummary)
                        {
                            FormattingExcelCells(ws.Range[ws.Cells[rowNo, 1], ws.Cells[rowNo, dataTable.Columns.Count]], "#ffffff", System.Drawing.Color.Black, true);
                        }
                        // Every value is written as text via ToString, so Excel receives strings
                        // rather than numbers.
                        ws.Cells[rowNo, i] = row.ItemArray[i - 1].ToString();

                    }
                }
                // set column width
                Excel.Range rng = ws.Range[ws.Cells[1, 1], ws.Cells[rowNo, dataTable.Columns.Count]];
                rng.EntireColumn.AutoFit();
                Excel.Borders border = rng.Borders;
                border.LineStyle = Excel.XlLineStyle.xlContinuous;
                // A weight of 2 is Excel's thin border weight.
                border.Weight = 2d;

                String downloadFilePath = System.IO.Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "Downloads");

                // The file is always named "Product_" plus a timestamp with an .xls extension and
                // saved in the user's Downloads folder.
                downloadFilePath = downloadFilePath + "\\" +
                "Product_" +
                System.DateTime.Now.ToString("ddMMyyhhmmss") + ".xls";

                wb.SaveAs(downloadFilePath, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                // After saving, the hidden Excel instance is made visible so the user sees the
                // workbook, and it is left running for them.
                excel.Visible = true;

                return true;
            }
            catch (Exception ex)
            {

                // On any failure, the Excel instance, if it was created, is closed and false is
                // returned; the exception itself is not reported.
                if (excel != null)
                {
                    excel.Quit();
                }
                return false;
            }
            finally
            {
                ws = null;
                wb = null;
            }
        }

        /// <summary>
        /// Converts an HTML hex colour such as "#000099" into the OLE colour value Excel expects
        /// for the fill, and converts the font colour the same way. Bold is only ever switched on
        /// here: passing false leaves the existing bold state alone.
        /// </summary>
        public static void FormattingExcelCells(Excel.Range range, string HTMLcolorCode, System.Drawing.Color fontColor, bool IsFontbool)
        {
            range.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.ColorTranslator.FromHtml(HTMLcolorCode));
            range.Font.Color = System.Drawing.ColorTranslator.ToOle(fontColor);
            if (IsFontbool == true)
            {
                range.Font.Bold = IsFontbool;
            }
        }

        // Vendor Service
        void LoadVendors()
        {
            try
            {
                // Requests the vendors for the selected club. Only an OK response whose body
                // Status is 1 updates the list, and any other Status value changes nothing.
                POSDataAccess.GetVendors(ApplicationData.Instance.SelectedCourse.Club.ClubId, (getVendorsResponse) =>
               {
                   if (getVendorsResponse.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                   {
                       LogoutonUnAuthorizedAccess();
                   }
                   else if (getVendorsResponse.StatusCode == System.Net.HttpStatusCode.OK)
                   {
                       var response = JsonConvert.DeserializeObject<VendorResponseBody>(getVendorsResponse.Content);
                       if (response.Status == 1)
                       {
                           // List changes are queued onto the UI dispatcher because the bound
                           // collection and selection belong to the UI thread.
                           System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                           {
                               if (response.Record.Vendors != null)
                               {
                                   VendorsList = new ObservableCollection<Vendor>(response.Record.Vendors);
                               }
                               else
                               {
                                   VendorsList = new ObservableCollection<Vendor>();
                               }
                               // The "All" vendor uses Id 0, which is sent as the VendorID when no
                               // specific vendor is chosen. A null vendor list from the server
                               // still produces a list holding only "All".
                               var newVendor = new Vendor { Id = 0, Title = "All" };
                               VendorsList.Insert(0, newVendor);
                               SelectedVendor = VendorsList.FirstOrDefault();
                               //update the data params for updated data load
                               APIVendorID = SelectedVendor?.Id;
                           }));
                       }
                   }
                   else
                   {
                       // Unprocessable Response
                       System.Windows.MessageBox.Show("Something went wrong");
                   }
               });
            }
            catch (Exception e)
            {
                // Any exception thrown by the GetVendors call is shown in an error box instead of
                // propagating out of the constructor.
                System.Windows.Forms.MessageBox.Show(e.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        #endregion
    }
}
