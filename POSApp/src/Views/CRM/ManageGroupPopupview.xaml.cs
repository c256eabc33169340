/*
 * A popup window lists customers of the course in ApplicationData.Instance.SelectedCourse in a
 * Telerik grid, pages them from a REST service, searches them and builds export data. Paging goes
 * through an awaited POST whose response fills ListRecord and sets the Previous/Next buttons.
 * Searching uses blocking GET requests into ListSearch, and longer typed text narrows ListSearch
 * locally into ListFilter. The grid's ItemsSource switches between ListSearch, ListFilter and
 * ListRecord, and ListRecord is shown when the search box is empty. Pressing Enter hands the text
 * to the view model's search commands instead.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls.GridView;
using MessageBox = System.Windows.MessageBox;
using Telerik.Windows.Controls;
using POSApp.ViewModels;

namespace POSApp.Views.CRM
{
    /// <summary>
    /// Interaction logic for ManageGroupPopupview.xaml
    /// </summary>
    public partial class ManageGroupPopupview : Window
    {
        /// <summary>
        /// Holds the last page returned by the POST request; the grid shows it only when the search
        /// box is empty.
        /// </summary>
        public JArray ListRecord = new JArray();
        /// <summary>
        /// Result of the last server search; key-up typing past three characters filters this array
        /// and does not query again.
        /// </summary>
        public JArray ListSearch = new JArray();
        /// <summary>
        /// The same instance is cleared and refilled on each filter pass and is never replaced.
        /// </summary>
        public JArray ListFilter = new JArray();
        /// <summary>
        /// Assigned by reference, so it is the same JArray as the last loaded page or the last
        /// button search.
        /// </summary>
        public JArray CustomerDataForExport = new JArray();
        string searchTextValue;
        /// <summary>
        /// Both values come from the server's Page and TotalPages and stay 0 until the first
        /// response; clearing the search resets currentPage to 0 so page 1 is requested.
        /// </summary>
        int currentPage = 0;
        int totalPage = 0;
        List<CustomerForExcel> customerList = new List<CustomerForExcel>();
        private object obj;
        /// <summary>
        /// Sent as PageSize with every paging request.
        /// </summary>
        private readonly int pageSize = 100;
        /// <summary>
        /// Only a cast of DataContext, so it is null while DataContext is unset or of another type.
        /// </summary>
        public POSApp.ViewModels.CRM.ManageGroupPopupViewModel viewModel { get { return DataContext as POSApp.ViewModels.CRM.ManageGroupPopupViewModel; } set { DataContext = value; } }
        public ManageGroupPopupview()
        {
            InitializeComponent();
        }

        public ManageGroupPopupview(object obj)
        {
            InitializeComponent();
            this.obj = obj;
            // The caller's object is kept in a field and also passed to the view model.
            DataContext = new POSApp.ViewModels.CRM.ManageGroupPopupViewModel(obj);
        }
        /// <summary>
        /// Each call builds a new HttpClient with the API key, user token and POS version headers
        /// from Config.RestConfig. It then posts the model as JSON to RequestURI, which resolves
        /// against EndPoint.
        /// </summary>
        private static async Task<HttpResponseMessage> ClientPostRequest(string RequestURI, CourseCustomerRequestModel Obj)
        {

            HttpClient client = new HttpClient() { BaseAddress = new Uri(Config.RestConfig.EndPoint) };
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Add(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            client.DefaultRequestHeaders.Add(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            client.DefaultRequestHeaders.Add(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return await client.PostAsJsonAsync(RequestURI, Obj);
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
        /// The dialog is modal, and the grid is not reloaded when it closes.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            AddCustomerWindow Addcustomerview = new AddCustomerWindow();
            Addcustomerview.ShowDialog();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            var customer = radgridview.SelectedItem;
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {

        }

        private void radgridview_RowActivated(object sender, RowEventArgs e)
        {
            var rows = e.Row;
        }

        private void radgridview_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            var selectedCustomer = radgridview.SelectedItems;
        }

        /// <summary>
        /// async void, so callers cannot await it; a failed request or a non-success status is
        /// caught and reported here. ListRecord and the buttons change only after the response
        /// arrives.
        /// </summary>
        private async void getCustomersRequest(CourseCustomerRequestModel courseCustomerRequestModel)
        {

            HttpResponseMessage response;
            try
            {
                // Awaiting keeps the UI thread free; a non-2xx status makes
                // EnsureSuccessStatusCode throw HttpRequestException, which the catch turns into
                // the message box.
                response = await ClientPostRequest("Customers/CourseCutomers", courseCustomerRequestModel);

                response.EnsureSuccessStatusCode();
            }
            catch (HttpRequestException)
            {
                MessageBox.Show("Something went wrong");
                return;
            }

            if (response.IsSuccessStatusCode)
            {
                // Blocks until the body is read; expects an object with a Record array and integer
                // Page and TotalPages, and a missing Page or TotalPages makes the int cast throw.
                JContainer objResponseMessage = response.Content.ReadAsAsync<JContainer>().Result;
                JArray objListCustomerResponseEntity = (JArray)objResponseMessage["Record"];
                ListRecord = objListCustomerResponseEntity;
                // Export data follows the latest page, replacing any earlier search result.
                CustomerDataForExport = ListRecord;
                currentPage = (int)objResponseMessage["Page"];
                totalPage = (int)objResponseMessage["TotalPages"];
                // Page 1 of 3 hides Previous and shows Next, page 3 of 3 does the reverse, and
                // page 1 of 1 hides both.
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

            }

        }

        //-- Pagination method start
        public void GetNextPage()
        {
            CourseCustomerRequestModel CCustomerRequestModel = new CourseCustomerRequestModel();
            CCustomerRequestModel.CourseId = ApplicationData.Instance.SelectedCourse.ID;
            CCustomerRequestModel.PageSize = pageSize;
            // currentPage changes only when the response arrives, so two quick clicks both ask for
            // the same next page.
            CCustomerRequestModel.Page = currentPage + 1;
            getCustomersRequest(CCustomerRequestModel);
        }
        //-- Pagination method end

        //-- Pagination method start
        public void GetPreviousPage()
        {
            CourseCustomerRequestModel CCustomerRequestModel = new CourseCustomerRequestModel();
            CCustomerRequestModel.CourseId = ApplicationData.Instance.SelectedCourse.ID;
            CCustomerRequestModel.PageSize = pageSize;
            // Previous is shown only when currentPage is above 1, so this normally asks for page 1
            // or later.
            CCustomerRequestModel.Page = currentPage - 1;
            getCustomersRequest(CCustomerRequestModel);
        }
        //-- Pagination method end

        private void txtSearchBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Paging is disabled on every key up and enabled again only once the box is emptied.
            btnNext.IsEnabled = false;
            btnPrevious.IsEnabled = false;
            // Exactly three characters triggers the server search, counted before trimming, so "ab
            // " sends "ab". One or two characters leave the grid unchanged.
            if (txtSearchBox.Text.Length == 3 && txtSearchBox.Text != "")
            {
                string searchText = txtSearchBox.Text.Trim();
                // ClientGetRequest blocks the UI thread until the reply comes, and a non-2xx
                // status throws from EnsureSuccessStatusCode with no catch here.
                HttpResponseMessage Response = ManageGroupPopupview.ClientGetRequest("Customers/CourseCutomers?searchText=" + Uri.EscapeDataString(searchText) + "&courseId=" + ApplicationData.Instance.SelectedCourse.ID.ToString());
                Response.EnsureSuccessStatusCode();

                if (Response.IsSuccessStatusCode)
                {
                    JContainer objResponseMessage = Response.Content.ReadAsAsync<JContainer>().Result;

                    ListSearch = (JArray)objResponseMessage["Record"];
                    radgridview.ItemsSource = ListSearch;
                }
            }
            else if (txtSearchBox.Text.Length >= 4)
            {
                // Four or more characters filter only what the last three-character search
                // returned; with no earlier search, ListSearch is empty and the grid shows an
                // empty list.
                ListFilter.Clear();
                foreach (JObject jToken in ListSearch)
                {
                    // A record whose fields cannot be read as strings is skipped and the loop goes
                    // on.
                    try
                    {
                        // Missing or null fields become "" so ToLower cannot fail, and everything
                        // is lower-cased so matching ignores case.
                        string firstName = (string)jToken["FirstName"] ?? "";
                        firstName = firstName.ToLower();
                        string lastName = (string)jToken["LastName"] ?? "";
                        lastName = lastName.ToLower();
                        string email = (string)jToken["Email"] ?? "";
                        email = email.ToLower();
                        string mobile = (string)jToken["MobileNo"] ?? "";
                        mobile = mobile.ToLower();


                        // With FirstName "Ann" and LastName "Lee", typing "ANN L" gives key "ann
                        // l", which matches the joined "ann lee".
                        string name = (firstName + " " + lastName).ToLower().Trim();
                        // Unlike the server query, the key is not trimmed here.
                        string searckKey = txtSearchBox.Text.ToLower();
                        if (name.Contains(searckKey) || firstName.Contains(searckKey)
                            || lastName.Contains(searckKey) || email.Contains(searckKey) || mobile.Contains(searckKey))
                        {
                            ListFilter.Add(jToken);
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
                radgridview.ItemsSource = ListFilter;

            }

            // An empty box brings back the paged list and re-enables paging.
            if (string.IsNullOrEmpty(txtSearchBox.Text))
            {
                radgridview.ItemsSource = ListRecord;
                btnNext.IsEnabled = true;
                btnPrevious.IsEnabled = true;
            }

        }

        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            GetPreviousPage();
        }

        private void btnSearchCustomer_Click(object sender, RoutedEventArgs e)
        {
            // Any non-empty text queries the server, whatever its length, and the result also
            // becomes the export data.
            if (txtSearchBox.Text != "")
            {
                string searchText = txtSearchBox.Text.Trim();
                HttpResponseMessage Response = ManageGroupPopupview.ClientGetRequest("Customers/CourseCutomers?searchText=" + Uri.EscapeDataString(searchText) + "&courseId=" + ApplicationData.Instance.SelectedCourse.ID.ToString());
                Response.EnsureSuccessStatusCode();

                if (Response.IsSuccessStatusCode)
                {
                    JContainer objResponseMessage = Response.Content.ReadAsAsync<JContainer>().Result;

                    ListSearch = (JArray)objResponseMessage["Record"];
                    radgridview.ItemsSource = ListSearch;
                    CustomerDataForExport = ListSearch;
                }
            }
            else if (txtSearchBox.Text.Length >= 4)
            {
                ListFilter.Clear();
                foreach (JObject jToken in ListSearch)
                {
                    try
                    {
                        string firstName = (string)jToken["FirstName"] ?? "";
                        firstName = firstName.ToLower();
                        string lastName = (string)jToken["LastName"] ?? "";
                        lastName = lastName.ToLower();
                        string email = (string)jToken["Email"] ?? "";
                        email = email.ToLower();
                        string mobile = (string)jToken["MobileNo"] ?? "";
                        mobile = mobile.ToLower();

                        string name = (firstName + " " + lastName).ToLower().Trim();
                        string searckKey = txtSearchBox.Text.ToLower();
                        if (name.Contains(searckKey) || firstName.Contains(searckKey)
                            || lastName.Contains(searckKey) || email.Contains(searckKey) || mobile.Contains(searckKey))
                        {
                            ListFilter.Add(jToken);
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
                radgridview.ItemsSource = ListFilter;

            }

            // Empty text restores the paged list, re-enables paging and prompts for a name.
            if (string.IsNullOrEmpty(txtSearchBox.Text))
            {
                radgridview.ItemsSource = ListRecord;
                btnNext.IsEnabled = true;
                btnPrevious.IsEnabled = true;
                MessageBox.Show("Please enter name to search...", "Search Customer");
            }

        }

        private void btnClearSearch_Click(object sender, RoutedEventArgs e)
        {
            // Reset so the request below asks for page 1.
            currentPage = 0;
            CourseCustomerRequestModel CCustomerRequestModel = new CourseCustomerRequestModel();
            CCustomerRequestModel.CourseId = ApplicationData.Instance.SelectedCourse.ID;
            CCustomerRequestModel.PageSize = pageSize;
            CCustomerRequestModel.Page = currentPage + 1;
            getCustomersRequest(CCustomerRequestModel);
        }

        private void RadButton_Click(object sender, RoutedEventArgs e)
        {
            // Each record maps to a CustomerForExcel, and keys missing from a record give null
            // properties.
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

            // A CustomerId of "0" is replaced by GolferId, so CustomerId "0" with GolferId "G12"
            // exports "G12". First and last names are joined with three spaces.
            var exportDataTable = POSApp.Behaviours.ListToDatatableConvertUtility.ConvertToDataTable(customerList.Select(x => new
            {
                CustomerId = x.CustomerId != "0" ? x.CustomerId : x.GolferId,
                name = x.FirstName + "   " + x.LastName,
                x.Email,
                x.Gender,
                x.MobileNo,
            }).ToList());
        }
        /// <summary>
        /// Writes dataTable to a new hidden Excel workbook: row 1 holds the report type and the two
        /// dates, row 2 the column names, data from row 3. Returns false on any exception,
        /// including bad dates, after quitting the hidden Excel.
        /// </summary>
        public static bool WriteDataTableToExcel(System.Data.DataTable dataTable, string worksheetName, string saveAsLocation, string ReporType, string startDate, string endDate)
        {
            // Starts as null so the catch can tell whether an instance was created before quitting
            // it.
            Microsoft.Office.Interop.Excel.Application excel = null;
            Microsoft.Office.Interop.Excel.Workbook excelworkBook;
            Microsoft.Office.Interop.Excel.Worksheet excelSheet;
            try
            {
                // Creates a COM object from the CLSID and casts it to the Excel Application
                // interface; a failed cast leaves excel null, so the next line throws and the
                // method returns false.
                excel = Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046"))) as Microsoft.Office.Interop.Excel.Application;
                excel.Visible = false;
                // Alerts are off so SaveAs and other calls raise no prompts while the window is
                // hidden.
                excel.DisplayAlerts = false;
                excelworkBook = excel.Workbooks.Add(Type.Missing);
                excelSheet = (Microsoft.Office.Interop.Excel.Worksheet)excelworkBook.ActiveSheet;
                excelSheet.Name = worksheetName;
                excelSheet.Cells[1, 1] = ReporType;
                // Convert.ToDateTime parses with the current culture; a null string gives
                // DateTime.MinValue, and unparsable text throws, which returns false.
                excelSheet.Cells[1, 2] = "From Date : " + Convert.ToDateTime(startDate).ToShortDateString();
                excelSheet.Cells[1, 3] = "To Date : " + Convert.ToDateTime(endDate).ToShortDateString();

                // Row 2 gets the given HTML colour as fill, white bold font, across every column;
                // a table with no columns gives an invalid cell reference and the method returns
                // false.
                FormattingExcelCells(excelSheet.get_Range(excelSheet.Cells[2, 1], excelSheet.Cells[2, dataTable.Columns.Count]), "#000099", System.Drawing.Color.White, true);

                for (int i = 1; i <= dataTable.Columns.Count; i++)
                {
                    excelSheet.Cells[2, i] = dataTable.Columns[i - 1].ColumnName;
                }
                // Data begins under the header; after the loop j is one past the last row, so five
                // rows fill 3 to 7 and leave j at 8.
                int j = 3;
                foreach (System.Data.DataRow dr in dataTable.Rows)
                {
                    for (int i = 1; i <= dataTable.Columns.Count; i++)
                    {
                        excelSheet.Cells[j, i] = dr[i - 1].ToString();
                    }
                    j++;
                }
                // Spans row 1 to row j, which takes in one blank row below the data, and every
                // column is auto-fitted and given continuous borders.
                Microsoft.Office.Interop.Excel.Range rangeheader = excelSheet.get_Range(excelSheet.Cells[1, 1], excelSheet.Cells[j, dataTable.Columns.Count]);
                rangeheader.EntireColumn.AutoFit(); // Range object with cells set to autofit
                Microsoft.Office.Interop.Excel.Borders borders = rangeheader.Borders;
                borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
                borders.Weight = 2d;

                // The file is saved under the user's Downloads folder as Customer plus day, month,
                // two-digit year and 12-hour time, with an .xls extension.
                string fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
                fileName = fileName + "\\Customer" + DateTime.Now.ToString("ddMMyyhhmmss") + ".xls";
                excelworkBook.SaveAs(fileName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                // Excel is shown only after a good save, so the user sees the finished workbook;
                // on failure it is quit.
                excel.Visible = true;
                return true;
            }
            catch (Exception ex)
            {
                // Excel is quit only on failure; after a good save it stays open and visible.
                if (excel != null)
                {
                    excel.Quit();
                }
                return false;
            }
            finally
            {
                // Only the local references are cleared here.
                excelSheet = null;
                excelworkBook = null;
            }
        }
        /// <summary>
        /// The fill is converted from an HTML colour to an OLE value; bold is set only when
        /// IsFontbool is true, so false leaves the current boldness as it is.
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

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            GetNextPage();
        }

        private void txtSearchBox_KeyDown(object sender, KeyEventArgs e)
        {

            // Enter sends the text to the view model, running ClearSearchCommand when it is empty
            // and SearchCommand otherwise. The key-up handler still runs for the same key and may
            // query the server again at three characters.
            if (e.Key == Key.Return)
            {
                TextBox searchTxtBox = (sender as TextBox);
                viewModel.SearchText = searchTxtBox.Text;
                if (string.IsNullOrEmpty(searchTxtBox.Text))
                {
                    viewModel.ClearSearchCommand.Execute(viewModel);
                }
                else
                {
                    viewModel.SearchCommand.Execute(viewModel);
                }
            }
        }

        /// <summary>
        /// The synchronous twin of ClientPostRequest, with the same headers; it blocks on Result,
        /// so a failed send arrives as an AggregateException.
        /// </summary>
        private static HttpResponseMessage ClientGetRequest(string RequestURI)
        {
            HttpClient client = new HttpClient() { BaseAddress = new Uri(Config.RestConfig.EndPoint) };
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Add(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            client.DefaultRequestHeaders.Add(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            client.DefaultRequestHeaders.Add(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return client.GetAsync(RequestURI).Result;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing discards the loaded pages and search results held in this window's fields.
            this.Close();
        }
    }
}
