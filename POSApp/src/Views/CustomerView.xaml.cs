/*
 * Shows a course's customers in a Telerik grid, loaded page by page from a REST service, with
 * search, local filtering and export to Excel. The constructor, the Next and Previous buttons and
 * the scroll handler build a request from the selected course's ID, the page size and a page
 * number, and getCustomersRequest posts it, appends the returned records to ListRecord and updates
 * the page labels and buttons. Searching swaps the grid source to ListSearch from a GET request,
 * and typing four or more characters narrows ListSearch locally into ListFilter.
 * CustomerDataForExport points at whichever list was last loaded or searched, and the export
 * button writes it to a new workbook through Excel interop. The isSearch and ShouldScrollToTop
 * flags carry state from each load to the scroll handler, which decides whether reaching the
 * bottom fetches another page.
 */
using POSApp.Behaviours;
using POSApp.Config;
using POSApp.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using POSApp.Views.Reports;
using CustomerForExcel = POSApp.Views.CRM.CustomerForExcel;

namespace POSApp.Views
{
    [ExportAttribute]
    public partial class CustomerView : UserControl, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Holds every page loaded so far. getCustomersRequest sets it to null when currentPage is
        /// 1 and recreates it on the dispatcher before appending, so scrolling down shows pages 1
        /// to currentPage together.
        /// </summary>
        public JArray ListRecord = new JArray();
        /// <summary>
        /// Server results of the latest search. The local filter in txtSearchBox_PreviewKeyUp reads
        /// from this list and never from ListRecord.
        /// </summary>
        public JArray ListSearch = new JArray();
        /// <summary>
        /// Reused on each keystroke: it is cleared and refilled, then set as the grid source.
        /// </summary>
        public JArray ListFilter = new JArray();
        /// <summary>
        /// Refers to the same JArray as ListRecord or ListSearch, not a copy, so the export sees
        /// whatever that list holds when the button is pressed.
        /// </summary>
        public JArray CustomerDataForExport = new JArray();
        List<CustomerForExcel> customerList = new List<CustomerForExcel>();
        string searchTextValue;
        /// <summary>
        /// Sent as PageSize on every paged request.
        /// </summary>
        private int pageSize = 100;
        /// <summary>
        /// Page numbers are 1-based. After each load, currentPage is overwritten with the server's
        /// "Page" value.
        /// </summary>
        private int currentPage;
        private int totalPage;
        /// <summary>
        /// The search button sets this to true and every paged load sets it to false. While it is
        /// true, reaching the bottom of the grid does not fetch more pages.
        /// </summary>
        private bool isSearch;
        private bool _shouldScrollToTop;

        /// <summary>
        /// Starts loading page 1 at once. GetNextPage reads
        /// ApplicationData.Instance.SelectedCourse, so a course must be selected before this view
        /// is created.
        /// </summary>
        public CustomerView()
        {
            this.InitializeComponent();
            currentPage = 1;
            GetNextPage();
        }

        /// <summary>
        /// Builds a new HttpClient on each call, using the RestConfig base address plus the API
        /// key, user token and version headers. It then posts Obj as JSON to RequestURI, relative
        /// to that base.
        /// </summary>
        private static async Task<HttpResponseMessage> ClientPostRequest(string RequestURI, CourseCustomerRequestModel Obj)
        {
            HttpClient clientST = new HttpClient
            {
                BaseAddress = new Uri(RestConfig.EndPoint)
            };
            clientST.DefaultRequestHeaders.Accept.Clear();
            clientST.DefaultRequestHeaders.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            clientST.DefaultRequestHeaders.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            clientST.DefaultRequestHeaders.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            clientST.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return await clientST.PostAsJsonAsync(RequestURI, Obj);
        }

        /// <summary>
        /// MEF import. The view model is stored as the DataContext, and the getter returns null if
        /// DataContext holds anything else.
        /// </summary>
        [Import]
        public CustomerViewModel viewModel
        {
            get { return this.DataContext as CustomerViewModel; }
            set { this.DataContext = value; }
        }

        public void OnImportsSatisfied()
        {

        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Opens the add-customer window modally. The grid is not reloaded when the window closes.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            AddCustomerWindow objAddCust = new AddCustomerWindow();
            objAddCust.ShowDialog();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            object item = radgridview.SelectedItem;
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {

        }

        private void radgridview_RowActivated(object sender, RowEventArgs e)
        {
            object item = e.Row;
        }

        private void radgridview_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            object data = radgridview.SelectedItems;
        }

        /// <summary>
        /// Loads one page of customers for the page number in the request. Because it is async
        /// void, callers cannot await it or see its exceptions.
        /// </summary>
        private async void getCustomersRequest(CourseCustomerRequestModel courseCustomerRequestModel)
        {
            radBusyIndicator.IsBusy = true;
            isSearch = false;

            // On page 1 the list is dropped so that results replace the grid contents instead of
            // being appended. The flag makes the next scroll event jump to the top.
            if (currentPage == 1)
            {
                ListRecord = null;
                ShouldScrollToTop = true;
            }

            HttpResponseMessage response;
            try
            {
                // A non-success status makes EnsureSuccessStatusCode throw HttpRequestException.
                // The catch below clears the busy indicator and shows a message; other exception
                // types are not caught here.
                response = await ClientPostRequest("Customers/CourseCutomers", courseCustomerRequestModel);
                response.EnsureSuccessStatusCode();
            }
            catch (HttpRequestException)
            {
                radBusyIndicator.IsBusy = false;
                MessageBox.Show("Something went wrong");
                return;
            }

            if (response.IsSuccessStatusCode)
            {
                // Blocks while the body is read as JSON. The code expects "Record", "Page" and
                // "TotalPages" in it.
                var row = response.Content.ReadAsAsync<JContainer>().Result;

                // A missing "Record" gives null, and then the grid and page counters keep their
                // old values.
                var records = (JArray)row["Record"];
                if (records != null)
                {
                    // Awaiting the dispatcher call ensures currentPage and totalPage are updated
                    // before the button visibility checks below use them.
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (ListRecord == null)
                        {
                            ListRecord = new JArray();
                        }
                        ListRecord.AddRange(records);
                        CustomerDataForExport = ListRecord;
                        radgridview.ItemsSource = ListRecord;
                        // This label gets the bare page number here. The "Page : " text further
                        // down then replaces it.
                        lblCurrentPage.Content = currentPage = (int)row["Page"];
                        lblTotalPage.Content = totalPage = (int)row["TotalPages"];
                    }));
                }

                // Previous shows only past page 1, and Next shows only while pages remain. For
                // example, page 3 of 3 shows Previous and hides Next.
                if (currentPage > 1)
                {
                    btnPrevious.Visibility = Visibility.Visible;
                }
                else
                {
                    btnPrevious.Visibility = Visibility.Collapsed;
                }

                if (currentPage < totalPage)
                {
                    btnNext.Visibility = Visibility.Visible;
                }
                else
                {
                    btnNext.Visibility = Visibility.Collapsed;
                }

                lblCurrentPage.Content = "Page : " + currentPage.ToString();
                lblTotalPage.Content = "Total Pages : " + totalPage.ToString();

            }
            radBusyIndicator.IsBusy = false;
        }

        /// <summary>
        /// Requests currentPage itself, not currentPage + 1. btnNext_Click and the scroll handler
        /// increment it first, and the constructor starts at 1.
        /// </summary>
        public void GetNextPage()
        {
            CourseCustomerRequestModel courseCustomerRequestModel = new CourseCustomerRequestModel();
            courseCustomerRequestModel.CourseId = ApplicationData.Instance.SelectedCourse.ID;
            courseCustomerRequestModel.PageSize = pageSize;
            courseCustomerRequestModel.Page = currentPage;
            getCustomersRequest(courseCustomerRequestModel);
        }

        /// <summary>
        /// Asks for currentPage - 1 but leaves currentPage unchanged until the response's "Page"
        /// value arrives. From page 3 it requests page 2; since currentPage is still 3, the list is
        /// not nulled, and page 2 is appended to the fresh empty array, so only page 2 is shown.
        /// </summary>
        public void GetPreviousPage()
        {
            CourseCustomerRequestModel courseCustomerRequestModel = new CourseCustomerRequestModel();
            courseCustomerRequestModel.CourseId = ApplicationData.Instance.SelectedCourse.ID;
            courseCustomerRequestModel.PageSize = pageSize;
            courseCustomerRequestModel.Page = currentPage - 1;
            ListRecord = new JArray();
            getCustomersRequest(courseCustomerRequestModel);
        }

        /// <summary>
        /// Each key release clears the page labels and disables both navigation buttons. At exactly
        /// three characters it queries the server synchronously. At four or more it filters the
        /// stored results locally. For example, "smi" fetches results, then "smit" narrows them
        /// with no new request. One or two characters leave the grid as it is with the buttons
        /// disabled.
        /// </summary>
        private void txtSearchBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            lblCurrentPage.Content = "";
            lblTotalPage.Content = "";
            btnNext.IsEnabled = false;
            btnPrevious.IsEnabled = false;

            if (txtSearchBox.Text.Length == 3 && txtSearchBox.Text != "")
            {
                // The query text is trimmed, but the length checks above use the untrimmed text.
                var searchTextValue = txtSearchBox.Text.Trim();
                var response = ClientGetRequest("Customers/CourseCutomers?searchText=" + Uri.EscapeDataString(searchTextValue) + "&courseId=" + ApplicationData.Instance.SelectedCourse.ID);
                response.EnsureSuccessStatusCode();
                if (response.IsSuccessStatusCode)
                {
                    var row = response.Content.ReadAsAsync<JContainer>().Result;

                    ListSearch = (JArray)row["Record"];
                    radgridview.ItemsSource = ListSearch;
                    // The search response's Page and TotalPages overwrite the paging counters, and
                    // the empty-text branch below later displays those values.
                    lblCurrentPage.Content = currentPage = (int)row["Page"];
                    lblTotalPage.Content = totalPage = (int)row["TotalPages"];
                }
            }
            else if (txtSearchBox.Text.Length >= 4)
            {
                ListFilter.Clear();
                foreach (JObject customer in ListSearch)
                {
                    // Any exception while reading one record skips only that record.
                    try
                    {
                        string firstName = (string)customer["FirstName"] ?? "";
                        firstName = firstName.ToLower();
                        string lastName = (string)customer["LastName"] ?? "";
                        lastName = lastName.ToLower();
                        string email = (string)customer["Email"] ?? "";
                        email = email.ToLower();
                        string mobileNo = (string)customer["MobileNo"] ?? "";
                        mobileNo = mobileNo.ToLower();

                        // Matching on the joined name lets a query span the space, so "john sm"
                        // matches "John Smith". Every comparison is lower-cased, so the match
                        // ignores case.
                        string fullName = (firstName + " " + lastName).ToLower().Trim();
                        string searchText = txtSearchBox.Text.ToLower();
                        if (fullName.Contains(searchText) || firstName.Contains(searchText) || lastName.Contains(searchText) || email.Contains(searchText) || mobileNo.Contains(searchText))
                        {
                            ListFilter.Add(customer);
                        }
                    }
                    catch (Exception ex) { }
                }
                radgridview.ItemsSource = ListFilter;
            }

            // Clearing the box restores the paged list and its labels and re-enables the
            // navigation buttons.
            if (string.IsNullOrEmpty(txtSearchBox.Text))
            {
                radgridview.ItemsSource = ListRecord;
                lblCurrentPage.Content = "Page : " + currentPage.ToString();
                lblTotalPage.Content = "Total Pages : " + totalPage.ToString();
                btnNext.IsEnabled = true;
                btnPrevious.IsEnabled = true;
            }
        }

        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            GetPreviousPage();
        }

        /// <summary>
        /// Sends the full trimmed text to the server and shows the results unpaged. Setting
        /// isSearch stops the scroll handler from paging, and the export now uses these results.
        /// </summary>
        private void btnSearchCustomer_Click(object sender, RoutedEventArgs e)
        {
            if (txtSearchBox.Text != "")
            {
                var searchTextValue = txtSearchBox.Text.Trim();
                var response = ClientGetRequest("Customers/CourseCutomers?searchText=" + Uri.EscapeDataString(searchTextValue) + "&courseId=" + ApplicationData.Instance.SelectedCourse.ID);
                response.EnsureSuccessStatusCode();
                if (response.IsSuccessStatusCode)
                {
                    ListSearch.RemoveAll();
                    var row = response.Content.ReadAsAsync<JContainer>().Result;

                    ListSearch = (JArray)row["Record"];
                    radgridview.ItemsSource = ListSearch;
                    CustomerDataForExport = ListSearch;
                    ShouldScrollToTop = true;
                    isSearch = true;
                    lblCurrentPage.Content = string.Empty;
                    lblTotalPage.Content = string.Empty;
                }

            }

            // The request block above is skipped for empty text, so the prompt is the only effect
            // in that case.
            if (string.IsNullOrEmpty(txtSearchBox.Text))
            {
                MessageBox.Show("Please enter name to search...", "Search Customer");
                return;
            }
        }

        /// <summary>
        /// Returns to page 1 of the paged list. Because currentPage is 1, getCustomersRequest nulls
        /// ListRecord, sets the scroll-to-top flag and clears isSearch.
        /// </summary>
        private void btnClearSearch_Click(object sender, RoutedEventArgs e)
        {
            currentPage = 1;
            CourseCustomerRequestModel courseCustomerRequestModel = new CourseCustomerRequestModel();
            courseCustomerRequestModel.CourseId = ApplicationData.Instance.SelectedCourse.ID;
            courseCustomerRequestModel.PageSize = pageSize;
            courseCustomerRequestModel.Page = 1;
            ListRecord = new JArray();
            getCustomersRequest(courseCustomerRequestModel);
        }
        

        /// <summary>
        /// Exports whichever list CustomerDataForExport currently refers to, with the two date
        /// pickers' values shown in the title row.
        /// </summary>
        private void RadButton_Click(object sender, RoutedEventArgs e)
        {
            // Maps each JSON record to CustomerForExcel. Missing fields become null.
            customerList = CustomerDataForExport.Select(x => new CustomerForExcel
            {
                CustomerId = (string)x["CustomerId"],
                GolferId = (string)x["GolferId"],
                FirstName = (string)x["FirstName"],
                LastName = (string)x["LastName"],
                Email = (string)x["Email"],
                Gender = (string)x["Gender"],
                MobileNo = (string)x["MobileNo"],
            }).ToList();

            
            // Id falls back to GolferId when CustomerId is "0". Name joins first and last name
            // with three spaces. A date picker with no date gives an empty string, and that
            // date is left blank in the sheet.
            if (!CustomerView.WriteDataTableToExcel(customerList.Select(x => new { Id = x.CustomerId.ToString() != 0.ToString() ? x.CustomerId : x.GolferId, Name = x.FirstName + "   " + x.LastName, x.Email, x.Gender, x.MobileNo }).ToList().ConvertToDataTable(), "Customer", "", "Customer",dtStartDate.SelectedDate.ToString(),dtEndDate.SelectedDate.ToString()))
            {
                // Shown whenever WriteDataTableToExcel reports an exception.
                MessageBox.Show("The customer export could not be completed.", "Customer");
            }
            
            
        }
        /// <summary>
        /// Builds the sheet with a title row, then a header row, then data from row 3. It saves to
        /// Downloads and shows Excel. It returns false if any step throws.
        /// </summary>
        public static bool WriteDataTableToExcel(System.Data.DataTable dataTable, string worksheetName, string saveAsLocation, string ReporType, string startDate, string endDate)
        {
            Microsoft.Office.Interop.Excel.Application excel = null;
            Microsoft.Office.Interop.Excel.Workbook excelworkBook;
            Microsoft.Office.Interop.Excel.Worksheet excelSheet;
            Microsoft.Office.Interop.Excel.Range excelCellrange;
            try
            {

                // Start Excel and get Application object.
                excel = new Microsoft.Office.Interop.Excel.Application();

                // keep Excel hidden while the sheet is built
                excel.Visible = false;
                // Stops Excel from showing prompts, so SaveAs does not stop to ask about
                // overwriting or formats.
                excel.DisplayAlerts = false;

                // Creation a new Workbook
                excelworkBook = excel.Workbooks.Add(Type.Missing);

                // Workk sheet
                excelSheet = (Microsoft.Office.Interop.Excel.Worksheet)excelworkBook.ActiveSheet;
                excelSheet.Name = worksheetName;
                // Title row: the report type goes in A1 and the From and To dates in B1 and C1.
                // Convert.ToDateTime parses with the current culture, and an empty date leaves
                // only the label.
                excelSheet.Cells[1, 1] = ReporType;
                excelSheet.Cells[1, 2] = "From Date : " + (string.IsNullOrEmpty(startDate) ? "" : Convert.ToDateTime(startDate).ToShortDateString());
                excelSheet.Cells[1, 3] = "To Date : " + (string.IsNullOrEmpty(endDate) ? "" : Convert.ToDateTime(endDate).ToShortDateString());
                // Formats row 2 as the header, with dark blue fill and bold white text, as wide as
                // the table's column count.
                FormattingExcelCells(excelSheet.Range[excelSheet.Cells[2, 1], excelSheet.Cells[2, dataTable.Columns.Count]], "#000099", System.Drawing.Color.White, true);
                // loop through each row and add values to our sheet
                int rowcount = 2;

                for (int j = 1; j <= dataTable.Columns.Count; j++)
                {
                    // Excel index starts from 1
                    excelSheet.Cells[2, j] = dataTable.Columns[j - 1].ColumnName;
                }
                // Data starts on row 3. With two records, rows 3 and 4 are filled and rowcount
                // ends at 5.
                rowcount = 3;

                foreach (DataRow datarow in dataTable.Rows)
                {
                    for (int j = 1; j <= dataTable.Columns.Count; j++)
                    {
                        // Excel index starts from 1
                        excelSheet.Cells[rowcount, j] = datarow[j - 1].ToString();

                    }
                    rowcount += 1;
                }
                // The bordered, autofitted range runs from A1 to row rowcount, one row past the
                // last data row.
                excelCellrange = excelSheet.Range[excelSheet.Cells[1, 1], excelSheet.Cells[rowcount, dataTable.Columns.Count]];
                excelCellrange.EntireColumn.AutoFit();

                Microsoft.Office.Interop.Excel.Borders border = excelCellrange.Borders;
                border.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
                border.Weight = 2d;

                // Saves under the user's Downloads folder. The file name uses day, month,
                // two-digit year, 12-hour hour, minutes and seconds, so saves within the same
                // second, or twelve hours apart, produce the same name.
                var desktopFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
                desktopFolder = desktopFolder + @"\Customer" + DateTime.Now.ToString("ddMMyyhhmmss") + ".xls";
                excelworkBook.SaveAs(desktopFolder);
                // Excel becomes visible only after the save succeeds, and stays open for the user.
                excel.Visible = true;
                return true;
            }
            catch (Exception)
            {

                // On failure Excel is closed, which discards the unsaved workbook.
                if (excel != null)
                {
                    excel.Quit();
                }
                return false;
            }
            finally
            {
                // Drops the local references to the interop objects. The Excel application itself
                // is not released here.
                excelSheet = null;
                excelCellrange = null;
                excelworkBook = null;
            }
        }
        /// <summary>
        /// Converts the HTML hex code to an OLE color for the fill. Bold is set only when the flag
        /// is true; false leaves the range's existing bold setting unchanged.
        /// </summary>
        public static void FormattingExcelCells(Microsoft.Office.Interop.Excel.Range range, string HTMLcolorCode, System.Drawing.Color fontColor, bool IsFontbool)
        {
            range.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.ColorTranslator.FromHtml(HTMLcolorCode));
            range.Font.Color = System.Drawing.ColorTranslator.ToOle(fontColor);
            if (IsFontbool == true)
            {
                range.Font.Bold = IsFontbool;
            }
        }

        /// <summary>
        /// A plain flag with no change notification. Loads and searches set it, and the scroll
        /// handler reads it and then clears it.
        /// </summary>
        public bool ShouldScrollToTop
        {
            get
            {
                return _shouldScrollToTop;
            }
            set
            {
                _shouldScrollToTop = value;
            }
        }

        /// <summary>
        /// The first scroll event after a page-1 load or a search jumps to the top and consumes the
        /// flag. After that, reaching the bottom loads the next page in paged mode, or pins the
        /// view to the bottom during a search.
        /// </summary>
        private void radgridview_ScrollChanged(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(radgridview);

            if (ShouldScrollToTop)
            {
                ShouldScrollToTop = false;
                scrollViewer.ScrollToTop();
                return;
            }

            double verticalOffset = scrollViewer.VerticalOffset;
            // For example, an extent of 5000 and a viewport of 600 give 4400, so an offset of 4400
            // counts as the bottom. Content shorter than the viewport makes this negative, which
            // also counts as the bottom.
            double maxVerticalOffset = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;

            if (maxVerticalOffset < 0 || verticalOffset == maxVerticalOffset)
            {
                if (isSearch)
                {
                    scrollViewer.ScrollToBottom();
                }
                else
                {
                    // Scrolled to bottom
                    if (currentPage < totalPage)
                    {
                        // Incremented before loading because GetNextPage requests currentPage as
                        // it stands. Because the new page is past 1, it is appended to ListRecord.
                        currentPage = currentPage + 1;
                        GetNextPage();
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search: each child is checked and then its descendants, before moving on to
        /// the next sibling. It returns the first T found, or null when the tree has none.
        /// </summary>
        private static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            T child = default(T);

            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        /// <summary>
        /// Increments, then loads the new page. The result is appended, so moving to page 2 with a
        /// page size of 100 shows 200 rows.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            currentPage = currentPage + 1;
            GetNextPage();
        }

        /// <summary>
        /// Uses the same base address and headers as ClientPostRequest, but blocks the calling
        /// thread on Result until the response arrives, so UI-thread callers wait for it.
        /// </summary>
        static HttpResponseMessage ClientGetRequest(string RequestURI)
        {
            HttpClient clientST = new HttpClient
            {
                BaseAddress = new Uri(RestConfig.EndPoint)
            };
            clientST.DefaultRequestHeaders.Accept.Clear();
            clientST.DefaultRequestHeaders.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            clientST.DefaultRequestHeaders.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            clientST.DefaultRequestHeaders.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            clientST.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return clientST.GetAsync(RequestURI).Result;
        }
    }
}
