/*
 * Backs a CRM email campaign screen that pairs a customer grid with an HTML template editor.
 * Customer records come from a REST endpoint as JSON arrays held in JArray fields. Paging, server
 * search and local filtering change which array the grid shows, and the array from the last page
 * load or search-button result is exported to an Excel workbook through Office interop. The editor
 * is kept in step with the view model's TemplateHtml: view model changes are pushed into the
 * editor on the dispatcher, and saving or inserting an uploaded image copies the editor HTML back
 * first.
 */
using log4net;
using Microsoft.Office.Interop.Excel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Win32;
using PusherClient;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RestSharp;
using POSApp.Behaviours;
using POSApp.Config;
using POSApp.Data;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.ViewModels;
using POSApp.ViewModels.CRM;

namespace POSApp.Views.CRM
{
    /// <summary>
    /// Interaction logic for EmailCompaignView.xaml
    /// </summary>
    [Export]
    public partial class CRMEmailCompaignView : UserControl
    {
        /// <summary>
        /// Records of the page most recently loaded by getCustomersRequest; the grid falls back to
        /// this array whenever the search box is emptied.
        /// </summary>
        public JArray ListRecord = new JArray();
        /// <summary>
        /// Records returned by the last server search; typing past three characters filters this
        /// array locally instead of querying again.
        /// </summary>
        public JArray ListSearch = new JArray();
        /// <summary>
        /// Reused for every local filter pass: it is cleared and refilled, and then bound to the
        /// grid.
        /// </summary>
        public JArray ListFilter = new JArray();
        /// <summary>
        /// Holds a reference to ListRecord or ListSearch, whichever was assigned last, so the
        /// export writes exactly those records.
        /// </summary>
        public JArray CustomerDataForExport = new JArray();
        private string searchTextValue;
        /// <summary>
        /// Zero means no page has been loaded, so a request for currentPage + 1 asks for page 1.
        /// </summary>
        private int currentPage = 0;
        private int totalPage;
        private int count;
        private int pageSize = 100;
        private List<CustomerForExcel> customerList = new List<CustomerForExcel>();
        private string[] imagearray;
        private string[] imagearray1;
        private string data = string.Empty;
        private string tempdata = string.Empty;
        private string[] dotSeparators;
        private string filetype=string.Empty;

        /// <summary>
        /// Handlers must be attached after InitializeComponent, because Editor1 only exists once
        /// the XAML has been loaded.
        /// </summary>
        public CRMEmailCompaignView()
        {
            InitializeComponent();
            Editor1.FTPUpload_Completed += Editor1_FTPUpload_Completed;
            GetNextPage();
        }

        /// <summary>
        /// The event carries the template HTML as its sender, so a sender that is not a string sets
        /// TemplateHtml to null. The assignment is queued on the UI dispatcher, and the
        /// PropertyChanged handler added in UserControl_Loaded_1 then copies it into the editor.
        /// </summary>
        private void ViewModel_OnEditTemplate(object sender, EventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                viewModel.TemplateHtml = sender as string;
            }));
        }

        /// <summary>
        /// Builds a new HttpClient for each call, with the configured base address, API key, user
        /// token and version headers, and posts the model as JSON. Status handling is left to the
        /// caller.
        /// </summary>
        private static async Task<HttpResponseMessage> ClientPostRequest(string RequestURI, CourseCustomerRequestModel Obj)
        {
            var client = new HttpClient
            {
                BaseAddress = new Uri(RestConfig.EndPoint)
            };
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            client.DefaultRequestHeaders.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.DefaultRequestHeaders.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);

            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return await client.PostAsJsonAsync(RequestURI, Obj);
        }

        //
        // For resolution of view model use MEF's import view model only. Do not use
        // dependency injection, because this is view creation by MEF.
        //
        [Import]
        public CRMEmailCompaignViewModel viewModel
        {
            // The view model is the DataContext, so XAML bindings see what MEF imports here. The
            // getter yields null while the DataContext is anything else.
            get { return DataContext as CRMEmailCompaignViewModel; }
            set { DataContext = value; }
        }

        //
        // Do not remove this method
        //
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
        /// ShowDialog is modal, so this handler does not return until the add-customer window
        /// closes.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            AddCustomerWindow customerWindow = new AddCustomerWindow();
            customerWindow.ShowDialog();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            var stack = radgridview.SelectedItem;
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        private void radgridview_RowActivated(object sender, Telerik.Windows.Controls.GridView.RowEventArgs e)
        {
            var row = e.Row;
        }

        private void radgridview_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangeEventArgs e)
        {
            object obj = radgridview.SelectedItems;
        }

        /// <summary>
        /// EnsureSuccessStatusCode turns any non-success status into an HttpRequestException, so
        /// both network failures and error statuses end in the message box. On success the
        /// response's Record, Page and TotalPages update the stored list and page counters.
        /// </summary>
        private async void getCustomersRequest(CourseCustomerRequestModel courseCustomerRequestModel)
        {
            HttpResponseMessage response;
            try
            {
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
                var content = await response.Content.ReadAsAsync<JContainer>();
                var Records = (JArray)content["Record"];
                ListRecord = Records;
                // Makes a fresh page load the export source again, replacing any earlier search
                // results.
                CustomerDataForExport = ListRecord;
                currentPage = (int)content["Page"];
                totalPage = (int)content["TotalPages"];

                // Example: Page 1 of 3 hides Previous and shows Next, and Page 3 of 3 shows
                // Previous and hides Next.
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

        /// <summary>
        /// Builds the request for the page after currentPage, using the selected course and
        /// pageSize.
        /// </summary>
        public void GetNextPage()
        {
            CourseCustomerRequestModel courseCustomerRequestModel = new CourseCustomerRequestModel();
            courseCustomerRequestModel.CourseId = ApplicationData.Instance.SelectedCourse.ID;
            courseCustomerRequestModel.PageSize = pageSize;
            courseCustomerRequestModel.Page = currentPage + 1;
        }

        /// <summary>
        /// Requests the page before currentPage, and the response then updates the page counters
        /// and button visibility.
        /// </summary>
        public void GetPreviousPage()
        {
            CourseCustomerRequestModel courseCustomerRequestModel = new CourseCustomerRequestModel();
            courseCustomerRequestModel.CourseId = ApplicationData.Instance.SelectedCourse.ID;
            courseCustomerRequestModel.PageSize = pageSize;
            courseCustomerRequestModel.Page = currentPage - 1;
            getCustomersRequest(courseCustomerRequestModel);
        }

        /// <summary>
        /// Runs on every key release. Paging is disabled while text is present. At exactly three
        /// characters the server is searched. At four or more, the last server results are filtered
        /// locally, so narrowing a search costs no further request.
        /// </summary>
        private void txtSearchBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            btnNext.IsEnabled = false;
            btnPrevious.IsEnabled = false;
            if (txtSearchBox.Text.Length == 3 && txtSearchBox.Text != "")
            {
                var Name = txtSearchBox.Text.Trim();
                var response = ClientGetRequest("Customers/CourseCutomers?searchText=" + Name + "&courseId=" + ApplicationData.Instance.SelectedCourse.ID.ToString() + "");
                // ClientGetRequest blocks until the response arrives, and a non-success status
                // throws here instead of reaching the IsSuccessStatusCode check.
                response.EnsureSuccessStatusCode();
                if (response.IsSuccessStatusCode)
                {
                    var content = response.Content.ReadAsAsync<JContainer>().Result;
                    ListSearch = (JArray)content["Record"];
                    radgridview.ItemsSource = ListSearch;
                }
            }
            else if (txtSearchBox.Text.Length >= 4)
            {
                ListFilter.Clear();
                // Each field is lowercased with null treated as empty, and matching is by
                // substring. Example: "smit" matches LastName "Smith", and "john s" matches the
                // joined name "john smith". An item whose fields cannot be read as strings is
                // skipped by the catch.
                foreach (JObject item in ListSearch)
                {
                    try
                    {
                        var firstName = (String)item["FirstName"];
                        firstName = firstName ?? "";
                        firstName = firstName.ToLower();
                        var lastName = (String)item["LastName"];
                        lastName = lastName ?? "";
                        lastName = lastName.ToLower();
                        var email = (String)item["Email"];
                        email = email ?? "";
                        email = email.ToLower();
                        var mobileNo = (String)item["MobileNo"];
                        mobileNo = mobileNo ?? "";
                        mobileNo = mobileNo.ToLower();
                        var fName = firstName + " " + lastName;
                        fName = fName.ToLower();
                        fName = fName.Trim();
                        var textBoxValue = txtSearchBox.Text.ToLower();
                        if (fName.Contains(textBoxValue) || firstName.Contains(textBoxValue) || lastName.Contains(textBoxValue) || email.Contains(textBoxValue) || mobileNo.Contains(textBoxValue))
                        {
                            ListFilter.Add(item);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                radgridview.ItemsSource = ListFilter;
            }
            // Emptying the box restores the stored page and re-enables paging, whatever happened
            // above.
            if (string.IsNullOrEmpty(txtSearchBox.Text))
            {
                radgridview.ItemsSource = ListRecord;
                btnNext.IsEnabled = true;
                btnPrevious.IsEnabled = true;
            }
        }

        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            viewModel.LoadPrevCustomers();
        }

        /// <summary>
        /// Unlike the key-up search, this also makes the search results the export source, so a
        /// following export writes the searched customers.
        /// </summary>
        private void btnSearchCustomer_Click(object sender, RoutedEventArgs e)
        {
            if (txtSearchBox.Text != "")
            {
                var Name = txtSearchBox.Text.Trim();
                var response = ClientGetRequest("Customers/CourseCutomers?searchText=" + Name + "&courseId=" + ApplicationData.Instance.SelectedCourse.ID.ToString() + "");
                response.EnsureSuccessStatusCode();
                if (response.IsSuccessStatusCode)
                {
                    var content = response.Content.ReadAsAsync<JContainer>().Result;
                    ListSearch = (JArray)content["Record"];
                    radgridview.ItemsSource = ListSearch;
                    CustomerDataForExport = ListSearch;
                }
            }

            if (string.IsNullOrEmpty(txtSearchBox.Text))
            {
                radgridview.ItemsSource = ListRecord;
                btnNext.IsEnabled = true;
                btnPrevious.IsEnabled = true;
                MessageBox.Show("Please enter name to search...", "Search Customer");
            }
        }

        /// <summary>
        /// Resetting currentPage to 0 makes the request ask for page 1. The text is cleared after
        /// the request is started.
        /// </summary>
        private void btnClearSearch_Click(object sender, RoutedEventArgs e)
        {
            currentPage = 0;
            CourseCustomerRequestModel courseCustomerRequestModel = new CourseCustomerRequestModel();
            courseCustomerRequestModel.CourseId = ApplicationData.Instance.SelectedCourse.ID;
            courseCustomerRequestModel.PageSize = pageSize;
            courseCustomerRequestModel.Page = currentPage + 1;
            getCustomersRequest(courseCustomerRequestModel);
            txtSearchBox.Text = "";
        }

        private void RadButton_Click(object sender, RoutedEventArgs e)
        {
            // A key missing from a record becomes null in the matching property, because the
            // JToken string cast yields null for a missing token.
            customerList = CustomerDataForExport.Select(x => new CustomerForExcel
            {
                CustomerId = (string)x["CustomerId"],
                GolferId = (string)x["GolferId"],
                FirstName = (string)x["FirstName"],
                LastName = (string)x["LastName"],
                Email = (string)x["Email"],
                Gender = (string)x["Gender"],
                MobileNo = (string)x["MobileNo"]
            }).ToList();
            // CustomerId is used unless it equals "0", in which case GolferId fills that column.
            // Dates come from the two pickers as text; the sheet header writes them as short
            // dates, and a picker with no date leaves its date blank.
            if (!CRMEmailCompaignView.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(customerList.Select(x => new { CustomerId = x.CustomerId.ToString() != 0.ToString() ? x.CustomerId : x.GolferId, Name = x.FirstName + "   " + x.LastName, x.Email, x.Gender, x.MobileNo }).ToList()), "Customer", "", "Customer", dtStartDate.SelectedDate.ToString(), dtEndDate.SelectedDate.ToString()))
            {
                // Shown when WriteDataTableToExcel returns false, which happens when any interop
                // step throws.
                MessageBox.Show("The customer export could not be completed.", "Customer");
            }
        }

        /// <summary>
        /// Row 1 holds the report type and the two date labels, row 2 holds the column headers, and
        /// rows 3 onward hold one DataRow each, written as text. The workbook is saved under the
        /// user profile's Downloads folder and Excel is then made visible to show it. On any
        /// exception Excel is quit and false is returned.
        /// </summary>
        public static bool WriteDataTableToExcel(System.Data.DataTable dataTable, string worksheetName, string saveAsLocation, string ReporType, string startDate, string endDate)
        {
            Microsoft.Office.Interop.Excel.Application excel = null;
            System.Reflection.Missing miss = System.Reflection.Missing.Value;
            Workbook workbook = null;
            Microsoft.Office.Interop.Excel.Worksheet sheet1 = null;
            try
            {
                excel = new Microsoft.Office.Interop.Excel.Application();
                // Excel stays hidden with alerts off while the sheet is filled, so the user sees
                // no prompts or partial output until it is made visible after saving.
                excel.Visible = false;
                excel.DisplayAlerts = false;
                workbook = excel.Workbooks.Add(Type.Missing);
                sheet1 = (Microsoft.Office.Interop.Excel.Worksheet)workbook.ActiveSheet;
                sheet1.Name = worksheetName;
                sheet1.Cells[1, 1] = ReporType;
                sheet1.Cells[1, 2] = "From Date : " + (string.IsNullOrEmpty(startDate) ? "" : Convert.ToDateTime(startDate).ToShortDateString());
                sheet1.Cells[1, 3] = "To Date : " + (string.IsNullOrEmpty(endDate) ? "" : Convert.ToDateTime(endDate).ToShortDateString());
                CRMEmailCompaignView.FormattingExcelCells(sheet1.Range[sheet1.Cells[2, 1], sheet1.Cells[2, dataTable.Columns.Count]], "#000099", System.Drawing.Color.White, true);
                for (int j = 1; j < (dataTable.Columns.Count + 1); j++)
                {
                    sheet1.Cells[2, j] = dataTable.Columns[j - 1].ColumnName;
                }

                // Data starts on row 3 because rows 1 and 2 are taken by the title line and the
                // header row.
                int rowNumber = 3;
                foreach (System.Data.DataRow row in dataTable.Rows)
                {
                    for (int j = 1; j < (dataTable.Columns.Count + 1); j++)
                    {
                        sheet1.Cells[rowNumber, j] = row[j - 1].ToString();
                    }
                    rowNumber++;
                }

                // After the loop, rowNumber is one past the last data row. Example: with 5 columns
                // and 2 rows, data fills rows 3 and 4 and the bordered, auto-fitted range is
                // A1:E5.
                Microsoft.Office.Interop.Excel.Range range = sheet1.Range[sheet1.Cells[1, 1], sheet1.Cells[rowNumber, dataTable.Columns.Count]];
                range.EntireColumn.AutoFit();
                Borders border = range.Borders;
                border.LineStyle = XlLineStyle.xlContinuous;
                border.Weight = 2d;

                string desktopPath = (System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "Downloads"));

                // The file name is "Customer" followed by the current time in ddMMyyhhmmss form,
                // with an .xls extension.
                desktopPath = desktopPath + "\\" + "Customer" + System.DateTime.Now.ToString("ddMMyyhhmmss") + ".xls";
                workbook.SaveAs(desktopPath, miss, miss, miss, miss, miss, XlSaveAsAccessMode.xlNoChange, miss, miss, miss, miss, miss);

                excel.Visible = true;
                return true;
            }
            catch (System.Exception ex)
            {
                if (excel != null)
                {
                    excel.Quit();
                }
                return false;
            }
            finally
            {

                sheet1 = null;
                workbook = null;
            }
        }

        /// <summary>
        /// The HTML color, such as "#000099", is parsed into a Color and then converted to the OLE
        /// integer form that Excel's Color properties take. Bold is only set when the flag is true,
        /// and otherwise the font's existing weight is left alone.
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

        private void btnImportZipFile_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog opnDig = new OpenFileDialog();
            opnDig.Filter = "Zip files (*.zip)|*.zip";
            _ = opnDig.ShowDialog() == true;
        }

        private void btnImportHtmlFile_Click(object sender, RoutedEventArgs e)
        {
            // The view model reads the chosen file into the template.
            viewModel.ImportHtmlCommand.Execute(null);
        }

        private void UserControl_Loaded_1(object sender, RoutedEventArgs e)
        {
            viewModel.OnEditTemplate += ViewModel_OnEditTemplate;
            // A template the view model loads or imports is shown in the editor.
            viewModel.PropertyChanged += (s, a) => { if (a.PropertyName == "TemplateHtml") Dispatcher.BeginInvoke(new System.Action(() => Editor.DocumentHtml = viewModel.TemplateHtml)); };
        }

        /// <summary>
        /// Attached in the constructor to Editor1's upload-completed event.
        /// </summary>
        private void Editor1_FTPUpload_Completed(object sender, RoutedEventArgs e)
        {
        }


        private void btnSaveForLater_Click(object sender, RoutedEventArgs e)
        {
            // The current editor HTML must be pushed into the view model before the command runs,
            // so the saved template matches what is on screen.
            viewModel.TemplateHtml = Editor.DocumentHtml;
            viewModel.SaveTemplateCommand.Execute(null);
        }

        private void Editor_HtmlChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Uploads the bytes as a club campaign attachment named "test" with a .jpg extension. The
        /// response is handled in a callback: on HTTP OK it is deserialized on the UI thread, a
        /// Status of 0 shows the server message, and otherwise url is set from Record.URL.
        /// Exceptions raised while starting the upload show their message and return null.
        /// </summary>
        public string LoadBlobLink1(byte[] file)
        {
            var url = String.Empty;
            try
            {
                POSDataAccess.CampaignAttachment(ApplicationData.Instance.SelectedCourse.Club.ClubId, "test", ".jpg", file, xx =>
                 {
                     if (xx.StatusCode == HttpStatusCode.OK)
                     {
                         System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                         {
                             NewCampaignAttachmentRequestBody items = JsonConvert.DeserializeObject<NewCampaignAttachmentRequestBody>(xx.Content);
                             if (items.Status == 0)
                             {
                                 MessageBox.Show(items.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                                 return;

                             }
                             url = items.Record.URL;


                         }));
                     }
                 });
                return url;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
                return null;
            }
        }


        private void Editor_StatusChanged(object sender, SpiceLogic.WpfHtmlEditor.EditorEventArgs.StatusChangedEventArgs e)
        {

        }

        private void Editor_FTPUpload_Completed(object sender, RoutedEventArgs e)
        {
        }

        private void Editor_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Reads the chosen image fully into memory and checks its size against the configured
        /// maximum and a fixed 3,145,728-byte cap (3 × 1024 × 1024). It then uploads the image
        /// under the view model's campaign id with its own extension.
        /// </summary>
        private void Upload_image_clicked(object sender, RoutedEventArgs e)
        {
            OpenFileDialog opnDig = new OpenFileDialog();
            opnDig.Filter = "Image Files | *.jpg; *.jpeg; *.png";
            if (opnDig.ShowDialog() == true)
            {
                string filePath = opnDig.FileName;
                try
                {
                    FileStream file = File.OpenRead(filePath);
                    byte[] fileBytes = new byte[file.Length];
                    file.Read(fileBytes, 0, Convert.ToInt32(file.Length));
                    var fileSize = CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(file.Length));
                    var maxFileSize = CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));
                    if (fileSize > maxFileSize)
                    {
                        System.Windows.MessageBox.Show("File size must " + maxFileSize + " MB or below ");
                        return;
                    }
                    file.Close();
                    // This byte check is separate from the configured limit above, so a file must
                    // pass both.
                    if (fileBytes.Length > 3145728)
                    {
                        MessageBox.Show("File size should not be greater than 3 MB!", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                    string fileExtension = System.IO.Path.GetExtension(filePath);
                    POSDataAccess.CampaignAttachment(ApplicationData.Instance.SelectedCourse.Club.ClubId, viewModel.CampaignId, fileExtension, fileBytes, xx =>
                     {
                         if (xx.StatusCode == HttpStatusCode.OK)
                         {
                             // The response is handled on the UI thread because it touches the
                             // editor and message boxes. A Status of 0 means the server rejected
                             // the upload, and its message is shown.
                             System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                             {
                                 NewCampaignAttachmentRequestBody items = JsonConvert.DeserializeObject<NewCampaignAttachmentRequestBody>(xx.Content);
                                 if (items.Status == 0)
                                 {
                                     MessageBox.Show(items.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                                     return;

                                 }
                                 try
                                 {
                                     var url = items.Record.URL;
                                     // The returned URL is inserted as an img tag at the editor's
                                     // position. The resulting document HTML is then copied into
                                     // TemplateHtml, so a later save includes the image.
                                     var imageTag = "<img src = " + "\"" + url + "\"" + "/>";
                                     Editor.Content.InsertHtml(imageTag, false);
                                     data = Editor.DocumentHtml;
                                     viewModel.TemplateHtml = data;


                                 }
                                 catch (Exception ex)
                                 {

                                 }

                             }));
                         }
                     });
                }
                catch (Exception ex)
                {
                    var errormessage = ex.Message;
                }
            }
        }

        /// <summary>
        /// Enter hands the text to the view model's search command. This is a separate search path
        /// from the key-up handler above, which talks to the server directly.
        /// </summary>
        private void TxtSearchBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                System.Windows.Controls.TextBox t = sender as System.Windows.Controls.TextBox;
                viewModel.SearchText = t.Text;
                viewModel.SearchCustomerCommand.Execute(viewModel);
            }

        }

        /// <summary>
        /// Paging through these buttons is done by the view model and does not touch this view's
        /// currentPage or ListRecord.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            viewModel.LoadNextCustomers();
        }
        /// <summary>
        /// Same client setup as ClientPostRequest, but the GET is awaited through Result, so the
        /// calling UI thread waits for the response.
        /// </summary>
        private static HttpResponseMessage ClientGetRequest(string RequestURI)
        {
            var client = new HttpClient
            {
                BaseAddress = new Uri(RestConfig.EndPoint)
            };
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            client.DefaultRequestHeaders.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.DefaultRequestHeaders.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);

            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return client.GetAsync(RequestURI).Result;
        }
    }

}
