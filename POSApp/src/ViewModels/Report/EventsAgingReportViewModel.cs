/*
 * Backs a view that bulk-imports event aging balances from a file the user picks, and downloads a
 * blank import template. The import command reads the whole file into memory and checks its size
 * against an application-wide limit. It then sends the bytes through POSDataAccess with the
 * selected course, the current user's id, the token and the version. The response callback either
 * logs out on 401, fills the success and failure collections and counts for a result child window,
 * or shows an error. The template command downloads a TSV into the user's Downloads folder and,
 * once the download completes, opens it in Excel. IsBusy and IsReportVisible change around the
 * upload so the view can show progress and then show the result window.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data;
using POSApp.Data.Repository;
using POSApp.Data.DataModels.EventManager;
using Microsoft.Win32;
using POSApp.Data.DataModels.Settings;
using POSApp.Models;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using static POSApp.Data.DataModels.EventManager.EventAgingImport;
using RestSharp;
using System.ComponentModel.Composition;
using Microsoft.Office.Interop.Excel;
using ListBox = System.Windows.Controls.ListBox;
using ListBoxItem = System.Windows.Controls.ListBoxItem;
using MessageBox = System.Windows.Forms.MessageBox;
using Path = System.IO.Path;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Exported by MEF under its own concrete type, so consumers import EventsAgingReportViewModel
    /// rather than an interface.
    /// </summary>
    [Export(typeof(EventsAgingReportViewModel))]
    public class EventsAgingReportViewModel : ViewModelBase
    {
        #region members
        int successCount;
        int failedCount;
        /// <summary>
        /// Set to true together with IsChildWindowVisible after a successful import; nothing here
        /// sets either back to false.
        /// </summary>
        bool importResponseChildWindow;
        ObservableCollection<EventImport> importSuccessRecords;
        ObservableCollection<FailedToUpload> importFailedRecords;
        bool isBusy;
        public ICommand EventAgingBalancesBulkImportCommand { get; set; }
        public ICommand EventAgingBalancesTemplateExportCommand { get; set; }
        bool _isChildWindowVisible;
        /// <summary>
        /// Starts Collapsed, but the constructor sets it to Visible through the property, so a
        /// bound view first sees Visible.
        /// </summary>
        Visibility isReportVisible = Visibility.Collapsed;
        #endregion

        #region constructor
        /// <summary>
        /// Binds both commands to the handler methods below and puts the view into a visible,
        /// not-busy state.
        /// </summary>
        public EventsAgingReportViewModel()
        {
            EventAgingBalancesBulkImportCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnEventAgingBalancesBulkImportCommand);
            EventAgingBalancesTemplateExportCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnEventAgingBalancesTemplateExportCommand);
            IsBusy = false;
            IsReportVisible = Visibility.Visible;
        }
        #endregion
        #region properties
        public int SuccessCount
        {
            get
            {
                return successCount;
            }
            set
            {
                successCount = value;
                RaisePropertyChanged("SuccessCount");
            }
        }
        public int FailedCount
        {
            get
            {
                return failedCount;
            }
            set
            {
                failedCount = value;
                RaisePropertyChanged("FailedCount");
            }
        }

        public bool ImportResponseChildWindow
        {
            get
            {
                return importResponseChildWindow;
            }
            set
            {
                importResponseChildWindow = value;
                RaisePropertyChanged("ImportResponseChildWindow");
            }
        }

        /// <summary>
        /// Each import replaces the whole collection instead of clearing it, so the setter's change
        /// notification makes bindings pick up the new instance.
        /// </summary>
        public ObservableCollection<EventImport> ImportSuccessRecords
        {
            get
            {
                return importSuccessRecords;
            }
            set
            {
                importSuccessRecords = value;
                RaisePropertyChanged("ImportSuccessRecords");
            }
        }
        public ObservableCollection<FailedToUpload> ImportFailedRecords
        {
            get
            {
                return importFailedRecords;
            }
            set
            {
                importFailedRecords = value;
                RaisePropertyChanged("ImportFailedRecords");
            }
        }
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

  

        public Visibility IsReportVisible
        {
            get { return isReportVisible; }
            set
            {
                isReportVisible = value;
                RaisePropertyChanged("IsReportVisible");
            }
        }

        public bool IsChildWindowVisible
        {
            get
            {
                return _isChildWindowVisible;
            }
            set
            {
                _isChildWindowVisible = value;
                RaisePropertyChanged("IsChildWindowVisible");
            }
        }

    
        #endregion

        #region methods


        /// <summary>
        /// Asks for a file, reads it, checks its size and uploads it; every state change after the
        /// upload is made inside the response callback.
        /// </summary>
        public void OnEventAgingBalancesBulkImportCommand()
        {
            try
            {
                OpenFileDialog dialog = new OpenFileDialog();
                // DefaultExt only supplies an extension when the typed name has none; it does not
                // limit which files can be picked.
                dialog.DefaultExt = ".tsv";

                Nullable<bool> result = dialog.ShowDialog();
                // ShowDialog returns a nullable bool, so both cancel (false) and null skip the
                // import entirely.
                if (result == true)
                {
                    string filename = dialog.FileName;
                    FileStream fs = File.OpenRead(filename);
                    // The buffer holds the whole file at once; a length too large for an int array
                    // or for Convert.ToInt32 throws and ends up in the catch below.
                    byte[] bytes = new byte[fs.Length];
                    int numBytesToRead = Convert.ToInt32(fs.Length);
                    fs.Read(bytes, 0, numBytesToRead);

                    decimal uploadsize = CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(fs.Length));
                    decimal allowedsize = CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));
                    // The stream is closed on both branches, so the file handle is released before
                    // any upload or early return.
                    if (uploadsize > allowedsize)
                    {
                        fs.Close();
                        System.Windows.MessageBox.Show("File size must " + allowedsize.ToString() + " MB or below ");
                        return;
                    }
                    fs.Close();

                    // The current user's Id is what goes into courseId, and it becomes the second
                    // argument of the bulk import call.
                    long courseId = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id);
                    IsBusy = true;
                    IsReportVisible = Visibility.Visible;
                    // The lambda receives the REST response; 401 logs out, 200 is parsed as
                    // EventAgingImport, and anything else is treated as a transport failure.
                    POSDataAccess.EventAgingBalancesBulkImport((long)ApplicationData.Instance.SelectedCourse.ID, courseId, filename, RestConfig.APIUserTokenValue, RestConfig.POSVersionValue, bytes, (xx) =>
                    {
                        if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                        }
                        else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            EventAgingImport importResult = JsonConvert.DeserializeObject<EventAgingImport>(xx.Content);
                            // Only Status 1 counts as success; any other value shows the server's
                            // Message and leaves the previous result collections in place.
                            if (importResult.Status == 1)
                            {
                                AlertManager.ShowAlert("File uploaded successfully!");
                                // A null list from the server becomes an empty collection with a
                                // count of 0, so bindings never receive null. For example, three
                                // successes and no Failure list give SuccessCount 3 and
                                // FailedCount 0.
                                if (importResult.Record.Success != null)
                                {
                                    ImportSuccessRecords = new ObservableCollection<EventImport>(importResult.Record.Success);
                                    SuccessCount = ImportSuccessRecords.Count();
                                }
                                else
                                {
                                    ImportSuccessRecords = new ObservableCollection<EventImport>();
                                    SuccessCount = 0;
                                }

                                if (importResult.Record.Failure != null)
                                {
                                    ImportFailedRecords = new ObservableCollection<FailedToUpload>(importResult.Record.Failure);
                                    FailedCount = ImportFailedRecords.Count();
                                }
                                else
                                {
                                    ImportFailedRecords = new ObservableCollection<FailedToUpload>();
                                    FailedCount = 0;
                                }
                                // The busy indicator and report area are cleared before the result
                                // child window is opened.
                                IsBusy = false;
                                IsReportVisible = Visibility.Collapsed;
                                ImportResponseChildWindow = true;
                                IsChildWindowVisible = true;
                            }
                            else
                            {
                                System.Windows.MessageBox.Show(importResult.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                            // Clears busy for both the success and the non-success status branches
                            // of a 200 response.
                            IsBusy = false;
                        }
                        else
                        {
                            IsBusy = false;
                            // A transport-level ErrorMessage is shown if present; otherwise a
                            // generic upload-failed message is shown.
                            if (xx.ErrorMessage != null)
                            {
                                System.Windows.MessageBox.Show(xx.ErrorMessage, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
                                return;
                            }
                            System.Windows.MessageBox.Show("Something went wrong \n File Upload Failed", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    });
                };
            }
            catch (Exception ex)
            {
                // Resets IsBusy so an exception thrown after it was set does not leave the view
                // stuck in the busy state.
                IsBusy = false;
                MessageBox.Show(ex.Message, "Fairway Desk", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Downloads the import template asynchronously with the API headers, then tries to open it
        /// in Excel once the download finishes.
        /// </summary>
        public void OnEventAgingBalancesTemplateExportCommand()
        {
            try
            {
                string pathDownload = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
                string myfilename = @"\EventAgingBalancesImportTemplate.tsv";
                // myfilename already starts with a backslash, so plain concatenation yields a path
                // inside the Downloads folder.
                pathDownload = pathDownload + myfilename;
                string remoteUri = RestConfig.EndPoint + RestConfig.EventAgingBalanceImportTemplate;
                // Sends the API key, user token and version headers with the template request.
                WebClient webClient = new WebClient() { Headers = { { RestConfig.ApiKey, RestConfig.ApiKeyValue }, { RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue }, { RestConfig.POSVersionKey, RestConfig.POSVersionValue } } };

                // Runs after the asynchronous download ends; an error or a cancellation shows a
                // message and skips opening Excel.
                webClient.DownloadFileCompleted += (sender, e) =>
                {
                    if (e.Error != null || e.Cancelled)
                    {
                        System.Windows.MessageBox.Show(e.Error != null ? e.Error.Message : "Download was cancelled.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                    try
                    {
                        // An Excel failure is caught separately, so the user is told where the
                        // downloaded file is even when it cannot be opened.
                        OpenSubEventBulkExportInExcel(pathDownload);
                    }
                    catch (Exception)
                    {
                        System.Windows.MessageBox.Show("Although your export was downlaoded successfully to " + pathDownload + " , there was an error while opening the export in Excel.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                };
                // DownloadFileAsync returns immediately, so the alert below appears as soon as the
                // download starts, not when it completes.
                webClient.DownloadFileAsync(new Uri(remoteUri), pathDownload);
                AlertManager.ShowAlert("Event aging balance import template downloaded.");
            }
            catch (Exception ex)
            {
                IsBusy = false;
                MessageBox.Show(ex.Message, "Fairway Desk", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
        }
        /// <summary>
        /// Starts a new Excel instance, parses the file as tab-delimited text, and leaves the
        /// workbook open for the user.
        /// </summary>
        protected void OpenSubEventBulkExportInExcel(string filePath)
        {
            Microsoft.Office.Interop.Excel.Application m_objExcel = new Microsoft.Office.Interop.Excel.Application();
            // Kept hidden with alerts off while the file is parsed, then shown once parsing
            // finishes.
            m_objExcel.Visible = false;
            m_objExcel.DisplayAlerts = false;

            object missing = System.Reflection.Missing.Value;
            int textFormat = 2;
            // A two-dimensional array pairing column indexes 0 through 8 with the textFormat type,
            // passed to Excel as FieldInfo.
            object fieldInfo = new int[,] { { 0, textFormat }, { 1, textFormat }, { 2, textFormat }, { 3, textFormat }, { 4, textFormat }, { 5, textFormat }, { 6, textFormat }, { 7, textFormat }, { 8, textFormat } };

            // The positional arguments start at row 1, use delimited parsing with no text
            // qualifier, and enable tab as the only delimiter. fieldInfo fills the FieldInfo slot,
            // and Missing fills the optional parameters after it.
            m_objExcel.Workbooks.OpenText(filePath, 437, 1, XlTextParsingType.xlDelimited, XlTextQualifier.xlTextQualifierNone, false, true, false, false, false, false, missing, fieldInfo, missing, missing, missing, missing, missing);
            // Excel is made visible and left running, so closing it is up to the user.
            m_objExcel.Visible = true;
        }
        #endregion
    }
}
