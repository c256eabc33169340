/*
 * Lists purchase invoices (vendor receipts) for a date window, and manages the vendor list with
 * paging, search, add, edit and delete through modal dialogs, plus bulk TSV vendor import and
 * export. The constructor sets visibility flags and commands, OnViewLoaded picks a tab, and the
 * tab property setters start the first fetch through LoadVendorReceipts or LoadVendors. Each
 * POSDataAccess callback checks the HTTP status: Unauthorized calls LogoutonUnAuthorizedAccess,
 * and OK deserializes the body and acts only when Status is 1, usually updating bound properties
 * on the UI dispatcher. The paging fields are shared between the first-page loaders and the public
 * LoadNextVendorReceipts and LoadNextVendors, which append later pages. IsBusy is raised before a
 * request and normally cleared in its callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using POSApp.Data.DataModels.Settings;
using POSApp.DialogWindows.Settings;
using POSApp.Config;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism.Events;
using System.Windows.Forms;
using static POSApp.Data.DataModels.CRM.VendorImportExport;
using POSApp.Data.DataModels.CRM;
using POSApp.Models;
using System.Net;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Excel;
using Application = System.Windows.Application;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Exported to MEF under its own type so it can be imported or resolved by that type; the
    /// [Import] properties below are filled by MEF after the constructor runs, so the constructor
    /// cannot use them.
    /// </summary>
    [Export(typeof(ReceiveInventoryViewModel))]
    public class ReceiveInventoryViewModel : ViewModelBase
    {
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// Passed into the AddInventoryItemPopup and ReceiveInventoryInvoice dialogs when they are
        /// created, so it must be set before those commands run.
        /// </summary>
        [Import]
        public IEventAggregator eventAggregator { get; set; }

        #region Fields and Properties        

        /// <summary>
        /// Set true before each server request and set false by that request's callback or catch
        /// block.
        /// </summary>
        private bool isBusy;
        /// <summary>
        /// One-based page index for the receipt grid, sent with each receipt request and
        /// overwritten by the Page value each successful response returns.
        /// </summary>
        private int _currentPage = 1;
        /// <summary>
        /// Becomes true once a receipt response reports Page equal to TotalPages; while true,
        /// LoadNextVendorReceipts does nothing, and each view handler sets it back to false.
        /// </summary>
        private bool isAllDataLoaded;
        private int _currentVendorPage = 1;
        /// <summary>
        /// Becomes true once a vendor page response reports Page equal to TotalPages; while true,
        /// LoadNextVendors makes no request.
        /// </summary>
        private bool isAllVendorsLoaded;
        /// <summary>
        /// One-shot flag: after a fresh first-page vendor load, the next LoadNextVendors call only
        /// clears it instead of fetching page two, so the first page is not requested twice.
        /// </summary>
        private bool isVendorsLoadedFirstTime;
        /// <summary>
        /// LoadNextVendorReceipts picks its date window from these flags in day, week, month order
        /// and falls back to the year window when none of the first three is set.
        /// </summary>
        private bool isDayViewSelected, isWeekViewSelected, isMonthViewSelected, isYearViewSelected, isCustomerTabSelected, isVendorListTabSelected, isWeekViewFirstTime;
        private DateTime _startDate, _endDate;
        private string searchVendor;
        private ObservableCollection<Vendor> vendors;
        private ObservableCollection<POSApp.Data.DataModels.Settings.PurchaseInvoice> vendorReceipts;
        /// <summary>
        /// Shared by receipt and vendor requests alike; OnYearView sets it to 15, so a vendor page
        /// loaded after the year view also asks for 15 rows.
        /// </summary>
        private int? pageSize = 100;
        private int _totalPages = 0, _totalPagesVendorList;
        private int _currentPageVendorList = 1;
        /// <summary>
        /// These three enable flags are cleared while the matching modal dialog is open and
        /// restored after ShowDialog returns, which keeps the button from opening a second dialog.
        /// </summary>
        private bool isAddInventoryEnable = true;
        private bool isInputPurchaseOrderEnable = true;
        private bool isVendorInvoiceEnabled=true;
        private string searchVendorOnList;
        private int selectedCourse;
        private bool isTestTrue;
        private string selectedPath;
        /// <summary>
        /// Set true after a successful bulk import so the results window bound to it is shown with
        /// the success and failure lists.
        /// </summary>
        private bool importResponseChildWindow;
        private int failedCount;
        private ObservableCollection<FailedToUpload> importFailedRecords;
        private int successCount;
        private ObservableCollection<Vendorimport> importSuccessRecords;
        /// <summary>
        /// Token and version are copied from RestConfig once in InitCommand and sent with bulk
        /// import and as headers on bulk export.
        /// </summary>
        private string aPIUserTokenValue = "";
        private string pOSVersionValue = "";
        /// <summary>
        /// Set in the constructor only when the matching ApplicationData setting equals 0; it
        /// decides in OnViewLoaded which tab is selected first.
        /// </summary>
        private bool isVendorReceiptsVisibility;
        private bool isVendorListVisibility;

        public bool IsBusy
        {
            get { return this.isBusy; }
            set
            {
                isBusy = value;
                this.RaisePropertyChanged("IsBusy");
            }
        }

        public bool IsAllDataLoaded
        {
            get { return isAllDataLoaded; }
            set
            {
                isAllDataLoaded = value;
                this.RaisePropertyChanged("IsAllDataLoaded");
            }
        }

        public bool IsAllVendorsLoaded
        {
            get { return isAllVendorsLoaded; }
            set
            {
                isAllVendorsLoaded = value;
                this.RaisePropertyChanged("IsAllVendorsLoaded");
            }
        }

        public bool IsVendorsLoadedFirstTime
        {
            get { return isVendorsLoadedFirstTime; }
            set
            {
                isVendorsLoadedFirstTime = value;
                this.RaisePropertyChanged("IsVendorsLoadedFirstTime");
            }
        }

        public bool IsDayViewSelected
        {
            get { return isDayViewSelected; }
            set
            {
                isDayViewSelected = value;
                this.RaisePropertyChanged("IsDayViewSelected");
            }
        }

        public bool IsWeekViewSelected
        {
            get { return isWeekViewSelected; }
            set
            {
                isWeekViewSelected = value;
                this.RaisePropertyChanged("IsWeekViewSelected");
            }
        }

        public bool IsMonthViewSelected
        {
            get { return isMonthViewSelected; }
            set
            {
                isMonthViewSelected = value;
                this.RaisePropertyChanged("IsMonthViewSelected");
            }
        }

        public bool IsYearViewSelected
        {
            get { return isYearViewSelected; }
            set
            {
                isYearViewSelected = value;
                this.RaisePropertyChanged("IsYearViewSelected");
            }
        }

        /// <summary>
        /// Setting this to true loads the year-window receipts with the current CurrentPage and
        /// PageSize, then marks year view selected. The setter does not compare old and new values,
        /// so assigning true again reloads. False only stores the value.
        /// </summary>
        public bool IsCustomerTabSelected
        {
            get { return isCustomerTabSelected; }
            set
            {
                isCustomerTabSelected = value;
                if (IsCustomerTabSelected)
                {
                    LoadVendorReceipts(ViewOptions.YearView);
                    IsYearViewSelected = true;
                }
                this.RaisePropertyChanged("IsCustomerTabSelected");
            }
        }

        /// <summary>
        /// Setting true resets vendor paging to page one, clears the all-loaded flag and arms the
        /// first-time flag before LoadVendors runs. This keeps the next LoadNextVendors call from
        /// refetching the page just loaded.
        /// </summary>
        public bool IsVendorListTabSelected
        {
            get { return isVendorListTabSelected; }
            set
            {
                isVendorListTabSelected = value;
                this.RaisePropertyChanged("IsVendorListTabSelected");
                if (IsVendorListTabSelected)
                {
                    IsVendorsLoadedFirstTime = true;
                    IsAllVendorsLoaded = false;
                    CurrentPageVendorList = 1;
                    LoadVendors();
                }

            }
        }

        public bool IsWeekViewFirstTime
        {
            get { return isWeekViewFirstTime; }
            set
            {
                isWeekViewFirstTime = value;
                this.RaisePropertyChanged("IsWeekViewFirstTime");
            }
        }

        /// <summary>
        /// The receipt loaders overwrite this through SetStartEndDates. Only OnSearch sends a
        /// user-chosen StartDate and EndDate unchanged to the server.
        /// </summary>
        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                this.RaisePropertyChanged("StartDate");
            }
        }

        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                this.RaisePropertyChanged("EndDate");
            }
        }

        /// <summary>
        /// Search vendor
        /// </summary>
        public string SearchVendor
        {
            get
            {
                return searchVendor;
            }
            set
            {
                searchVendor = value;
                this.RaisePropertyChanged("SearchVendor");
            }
        }

        /// <summary>
        /// Found vendor(s) will be assigned to this property
        /// </summary>
        public ObservableCollection<Vendor> Vendors
        {
            get { return vendors; }
            set
            {
                vendors = value;
                this.RaisePropertyChanged("Vendors");
            }
        }

        /// <summary>
        /// Receipt of vendors
        /// </summary>
        public ObservableCollection<POSApp.Data.DataModels.Settings.PurchaseInvoice> VendorReceipts
        {
            get { return vendorReceipts; }
            set
            {
                vendorReceipts = value;
                this.RaisePropertyChanged("VendorReceipts");
            }
        }

        public int TotalPages
        {
            get { return _totalPages; }
            set
            {
                _totalPages = value;
                this.RaisePropertyChanged("TotalPages");
            }
        }

        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                this.RaisePropertyChanged("CurrentPage");
            }
        }

        public int CurrentVendorPage
        {
            get { return _currentVendorPage; }
            set
            {
                _currentVendorPage = value;
                this.RaisePropertyChanged("CurrentVendorPage");
            }
        }

        /// <summary>
        /// Nullable so it can be passed straight through to the data-access calls; OnViewLoaded and
        /// the day, week and month handlers set it to 100.
        /// </summary>
        public int? PageSize
        {
            get { return pageSize; }
            set
            {
                pageSize = value;
                this.RaisePropertyChanged("PageSize");
            }
        }

        public int TotalPagesVendorList
        {
            get { return _totalPagesVendorList; }
            set
            {
                _totalPagesVendorList = value;
                this.RaisePropertyChanged("TotalPagesVendorList");
            }
        }

        public int CurrentPageVendorList
        {
            get { return _currentPageVendorList; }
            set
            {
                _currentPageVendorList = value;
                this.RaisePropertyChanged("CurrentPageVendorList");
            }
        }

        public bool IsAddInventoryEnable
        {
            get { return isAddInventoryEnable; }
            set
            {
                isAddInventoryEnable = value;
                this.RaisePropertyChanged("IsAddInventoryEnable");
            }
        }

        public bool IsInputPurchaseOrderEnable
        {
            get { return isInputPurchaseOrderEnable; }
            set
            {
                isInputPurchaseOrderEnable = value;
                this.RaisePropertyChanged("IsInputPurchaseOrderEnable");
            }
        }

        public bool IsVendorInvoiceEnabled
        {
            get { return isVendorInvoiceEnabled; }
            set
            {
                isVendorInvoiceEnabled = value;
                this.RaisePropertyChanged("IsVendorInvoiceEnabled");
            }
        }

        public string SearchVendorOnList
        {
            get
            {
                return searchVendorOnList;
            }
            set
            {
                searchVendorOnList = value;
                this.RaisePropertyChanged("SearchVendorOnList");
            }
        }

        /// <summary>
        /// Holds ApplicationData.Instance.SelectedCourse.ID, read once in InitCommand. Bulk import
        /// and export send it as the club id, while the other requests read
        /// SelectedCourse.Club.ClubId directly.
        /// </summary>
        public int SelectedCourse { get => selectedCourse; set { selectedCourse = value; RaisePropertyChanged("SelectedCourse"); } }
        public string APIUserTokenValue { get => aPIUserTokenValue; set { aPIUserTokenValue = value; RaisePropertyChanged("APIUserTokenValue"); } }
        public string POSVersionValue { get => pOSVersionValue; set { pOSVersionValue = value; RaisePropertyChanged("POSVersionValue"); } }
        /// <summary>
        /// Set to true next to the success alerts after bulk import and after bulk export
        /// completes.
        /// </summary>
        public bool IsTestTrue { get => isTestTrue; set { isTestTrue = value; RaisePropertyChanged("IsTestTrue"); } }
        public string SelectedPath { get => selectedPath; set { selectedPath = value; RaisePropertyChanged("SelectedPath"); } }
        public bool ImportResponseChildWindow { get => importResponseChildWindow; set { importResponseChildWindow = value; RaisePropertyChanged("ImportResponseChildWindow"); } }
        /// <summary>
        /// FailedCount and SuccessCount are taken from the counts of the import result collections,
        /// so they read zero when the server returns no list for that side.
        /// </summary>
        public int FailedCount { get => failedCount; set { failedCount = value; RaisePropertyChanged("FailedCount"); } }
        public ObservableCollection<FailedToUpload> ImportFailedRecords { get => importFailedRecords; set { importFailedRecords = value; RaisePropertyChanged("ImportFailedRecords"); } }
        public int SuccessCount { get => successCount; set { successCount = value; RaisePropertyChanged("SuccessCount"); } }
        public ObservableCollection<Vendorimport> ImportSuccessRecords { get => importSuccessRecords; set { importSuccessRecords = value; RaisePropertyChanged("ImportSuccessRecords"); } }

        public bool IsVendorReceiptsVisibility
        {
            get { return isVendorReceiptsVisibility; }
            set { isVendorReceiptsVisibility = value; RaisePropertyChanged("IsVendorReceiptsVisibility"); }
        }

        public bool IsVendorListVisibility
        {
            get { return isVendorListVisibility; }
            set { isVendorListVisibility = value; RaisePropertyChanged("IsVendorListVisibility"); }
        }
        #endregion

        #region Commands

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddVendorCommand { get; set; }
        public ICommand DayViewCommand { get; set; }
        public ICommand MonthViewCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand YearViewCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand DownloadCommand { get; set; }
        /// <summary>
        /// Assigned by the view handlers, but the loaders take the view type as an argument and
        /// LoadNextVendorReceipts reads the Is...ViewSelected flags, so nothing here reads this
        /// value back.
        /// </summary>
        public ViewOptions ViewOption { get; set; }
        public ICommand InputPurchaseOrderCommand { get; set; }
        public ICommand DeleteVendorCommand { get; set; }
        public ICommand AddInventoryCommand { get; set; }
        public ICommand EditVendorCommand { get; set; }
        public ICommand DownloadVendorCommand { get; set; }
        public ICommand ViewVendorInvoiceCommand { get; set; }
        public ICommand SearchVendorListCommand { get; set; }
        public ICommand ClearSearchVendorListCommand { get; set; }
        public ICommand BulkExportCommand { get; set; }
        public ICommand BulkImportCommand { get; set; }
        #endregion

        /// <summary>
        /// These dialog instances are kept in fields so the AfterAddVendor, AfterAddPurchaseInvoice
        /// and AfterSave handlers can close the dialog that raised the event.
        /// </summary>
        private POSApp.DialogWindows.Settings.AddVendorPopupView addVendorPopupView;
        private ReceiveInventoryInvoice receiveInventoryInvoice;
        public AddInventoryItemPopup objAddInventoryItemPopup;

        #region Constructor
        /// <summary>
        /// Both visibility flags default to false and become true only when their ApplicationData
        /// setting is 0. The dates start at today until the first load replaces them.
        /// </summary>
        public ReceiveInventoryViewModel()
        {
            if (ApplicationData.Instance.Receive_Inventory_Without_Purchase_Orders == 0)
            {
                IsVendorReceiptsVisibility = true;
            }
            if (ApplicationData.Instance.Manage_Vendors == 0)
            {
                IsVendorListVisibility = true;
            }

            IsAllDataLoaded = false;
            IsAllVendorsLoaded = false;
            StartDate = DateTime.Today;
            EndDate = DateTime.Today;
            InitCommand();
        }

        /// <summary>
        /// Commands that act on a grid row use DelegateCommand&lt;object&gt; and receive that row
        /// as the parameter. The token, version and course id are read once here, so later changes
        /// to RestConfig or ApplicationData do not reach this instance.
        /// </summary>
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            AddVendorCommand = new DelegateCommand(OnAddVendor);
            DayViewCommand = new DelegateCommand(OnDayView);
            MonthViewCommand = new DelegateCommand(OnMonthView);
            WeekViewCommand = new DelegateCommand(OnWeekView);
            YearViewCommand = new DelegateCommand(OnYearView);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            SearchCommand = new DelegateCommand(OnSearch);
            DownloadCommand = new DelegateCommand(OnDownloadView);
            InputPurchaseOrderCommand = new DelegateCommand(OnInputPurchaseOrder);
            DeleteVendorCommand = new DelegateCommand<object>(OnDeleteVendor);
            AddInventoryCommand = new DelegateCommand(OnAddInventory);
            EditVendorCommand = new DelegateCommand<object>(OnEditVendor);
            DownloadVendorCommand = new DelegateCommand(OnDownloadVendor);
            ViewVendorInvoiceCommand = new DelegateCommand<object>(OnViewVendorInvoice);
            SearchVendorListCommand = new DelegateCommand(OnSearchVendorList);
            ClearSearchVendorListCommand = new DelegateCommand(OnClearSearchVendorList);
            BulkExportCommand = new DelegateCommand(OnBulkExport);
            BulkImportCommand = new DelegateCommand(OnBulkImport);
            APIUserTokenValue = POSApp.Config.RestConfig.APIUserTokenValue;
            POSVersionValue = POSApp.Config.RestConfig.POSVersionValue;
            SelectedCourse = ApplicationData.Instance.SelectedCourse.ID;
        }

        /// <summary>
        /// Resets the receipt view to year, empty search, page one and size 100, then selects one
        /// tab, and that tab's setter performs the load. OnClearSearch and the purchase-invoice
        /// save handler reuse this as a full refresh.
        /// </summary>
        public void OnViewLoaded()
        {
            IsYearViewSelected = true;
            SearchVendor = string.Empty;
            CurrentPage = 1;
            PageSize = 100;
            if (IsVendorReceiptsVisibility)
            {
                IsCustomerTabSelected = true;
            }
            else
            {
                IsVendorListTabSelected = true;
            }
        }

        /// <summary>
        /// Reads the chosen file fully into memory, checks its size against the application limit,
        /// then posts the bytes to VendorsBulkImport. A successful response fills the success and
        /// failure lists, opens the results window and reloads the vendor page.
        /// </summary>
        public void OnBulkImport()
        {
            try
            {
                var openFile = new Microsoft.Win32.OpenFileDialog();
                openFile.DefaultExt = ".tsv";
                // ShowDialog returns a nullable bool, and only an explicit true (a file chosen)
                // continues; cancelling does nothing.
                var result = openFile.ShowDialog();
                if (result == true)
                {
                    string theDir = openFile.FileName;
                    SelectedPath = theDir;
                    FileStream fs = File.OpenRead(theDir);
                    byte[] file1 = new byte[fs.Length];
                    // Convert.ToInt32 throws OverflowException for lengths over int.MaxValue, and
                    // the outer catch reports that as a message.
                    fs.Read(file1, 0, Convert.ToInt32(fs.Length));
                    // The file length and ApplicationData.Instance.MaxAllowedContentLength are
                    // each converted by CommonFunctions helpers, turned into strings and parsed
                    // back as decimals before the comparison below.
                    string fileSize = POSApp.Models.CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(fs.Length)).ToString();
                    string applicationMaxAllowedContentLength = POSApp.Models.CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength)).ToString();
                    if (Convert.ToDecimal(fileSize) > Convert.ToDecimal(applicationMaxAllowedContentLength))
                    {
                        // System.Windows and System.Windows.Forms are both imported, so MessageBox
                        // is always written fully qualified in this class.
                        System.Windows.MessageBox.Show("File size must " + applicationMaxAllowedContentLength + " MB or below ");
                        return;
                    }
                    fs.Close();
                    IsBusy = true;

                    POSApp.Data.Repository.POSDataAccess.VendorsBulkImport(SelectedCourse, SelectedPath, APIUserTokenValue, POSVersionValue, file1, x =>
                    {
                        if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                        }
                        else if (x.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var content = JsonConvert.DeserializeObject<POSApp.Data.DataModels.CRM.VendorImportExport>(x.Content);
                            // A Status of 1 means the upload was processed; any other Status shows
                            // the server's Message instead.
                            if (content.Status == 1)
                            {
                                IsTestTrue = true;
                                POSApp.Common.AlertManager.ShowAlert("File uploaded successfully!");
                                // Null Success or Failure lists become empty collections, so the
                                // bindings never see null and the counts become zero.
                                if (content.Record.Success != null)
                                {
                                    ImportSuccessRecords = new ObservableCollection<Vendorimport>(content.Record.Success);
                                    SuccessCount = ImportSuccessRecords.Count();
                                }
                                else
                                {
                                    ImportSuccessRecords = new ObservableCollection<Vendorimport>();
                                    SuccessCount = 0;

                                }
                                if (content.Record.Failure != null)
                                {
                                    ImportFailedRecords = new ObservableCollection<FailedToUpload>(content.Record.Failure);
                                    FailedCount = ImportFailedRecords.Count();
                                }
                                else
                                {
                                    ImportFailedRecords = new ObservableCollection<FailedToUpload>();
                                    FailedCount = 0;


                                }

                                IsBusy = false;
                                ImportResponseChildWindow = true;
                                // Reloads the current vendor page with the current search text so
                                // imported vendors show up in the list.
                                LoadVendors();
                            }
                            else
                            {
                                System.Windows.MessageBox.Show(content.Message, "Fenvoria", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                            }

                            IsBusy = false;
                        }

                        else
                        {
                            // Any status other than Unauthorized or OK ends here and shows the
                            // transport error text when present, otherwise a generic upload
                            // failure message.
                            if (x.ErrorMessage != null)
                                System.Windows.MessageBox.Show(x.ErrorMessage, "Fenvoria", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                            else
                                System.Windows.MessageBox.Show("Something went wrong \n File Upload Failed", "Fenvoria", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Downloads the vendor export as a TSV file into the user's Downloads folder, then opens
        /// it in Excel and applies column formats. The current vendor-list search text is sent so
        /// the export matches the filtered list.
        /// </summary>
        public void OnBulkExport()
        {
            string pathDownload = "";
            try
            {
                pathDownload = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "Downloads");
                System.DateTime date = System.DateTime.UtcNow;
                // Produces Vendor_<SelectedCourse>_yyyy_MM_dd_HH_mm_ss.tsv from the UTC time. The
                // leading backslash acts as the separator because the name is appended by string
                // concatenation rather than Path.Combine.
                string fileName = @"\Vendor_" + SelectedCourse + "_" + date.ToString("yyyy") + "_" + date.ToString("MM") + "_" + date.ToString("dd") + "_" + date.ToString("HH") + "_" + date.ToString("mm") + "_" + date.ToString("ss") + ".tsv";
                pathDownload = pathDownload + fileName;

                string searchTerm = this.SearchVendorOnList;
                // A null search term is sent as an empty string, and Uri.EscapeDataString encodes
                // characters such as spaces or ampersands so they cannot break the query string.
                string hyperLinkUrl = POSApp.Config.RestConfig.EndPoint + POSApp.Config.RestConfig.VendorsBulkExport + "?clubId=" + SelectedCourse + "&searchTerm=" + Uri.EscapeDataString(searchTerm ?? string.Empty);
                IsBusy = true;
                // WebClient sends the API key, user token and POS version as request headers taken
                // from RestConfig and the copied fields.
                WebClient webClient = new WebClient();
                webClient.Headers.Add(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
                webClient.Headers.Add(POSApp.Config.RestConfig.APIUserTokenKey, APIUserTokenValue);
                webClient.Headers.Add(POSApp.Config.RestConfig.POSVersionKey, POSVersionValue);
                // Runs when the asynchronous download finishes; IsBusy is cleared here because the
                // method itself returns as soon as the download starts.
                webClient.DownloadFileCompleted += (sender, e) =>
                {
                    IsBusy = false;
                    IsTestTrue = true;
                    POSApp.Common.AlertManager.ShowAlert("Export complete");
                    try
                    {
                        // Excel is started hidden with alerts off so the formats can be applied
                        // before the user sees the workbook, and it is made visible at the end.
                        var excelApp = new Microsoft.Office.Interop.Excel.Application();
                        excelApp.Visible = false;
                        excelApp.DisplayAlerts = false;


                        excelApp.Workbooks.Open(pathDownload);
                        // Excel collections are one-based, so index 1 is the first sheet and
                        // Columns[1] is column A.
                        Worksheet currentSheet = excelApp.Worksheets[1];

                        // In Excel, "@" formats a column as text, so cell values are kept as
                        // typed, and "0" formats a column as a whole number with no decimals.
                        // Columns 1, 3 and 4 get text, columns 2 and 5 get whole numbers.
                        currentSheet.Columns[1].NumberFormat = "@";

                        currentSheet.Columns[2].NumberFormat = "0";

                        currentSheet.Columns[3].NumberFormat = "@";

                        currentSheet.Columns[4].NumberFormat = "@";

                        currentSheet.Columns[5].NumberFormat = "0";

                        excelApp.Visible = true;

                    }
                    catch (Exception)
                    {

                        IsBusy = false;
                        System.Windows.MessageBox.Show("Although your export was downlaoded successfully to " + pathDownload + " , there was an error while opening the export in Excel.", "Fenvoria", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                    }
                };
                // DownloadFileAsync returns right away, so the surrounding catch only covers
                // building the request and starting it, not errors during the transfer.
                webClient.DownloadFileAsync(new Uri(hyperLinkUrl), pathDownload);

            }
            catch (Exception ex)
            {
                IsBusy = false;
                System.Windows.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// The command parameter must be a PurchaseInvoice row; its Id is handed to the invoice
        /// popup. ShowDialog blocks until the popup closes, and then the command is enabled again.
        /// </summary>
        private void OnViewVendorInvoice(object obj)
        {
            this.IsVendorInvoiceEnabled = false;
            VendorInvoicePopup vendorInvoicePopup = new VendorInvoicePopup((obj as POSApp.Data.DataModels.Settings.PurchaseInvoice).Id);
            vendorInvoicePopup.Owner = System.Windows.Application.Current.MainWindow;
            vendorInvoicePopup.ShowDialog();
            this.IsVendorInvoiceEnabled = true;
        }

        /// <summary>
        /// A new popup is created on each call, so the AfterSave subscription belongs to that
        /// instance only and handlers do not pile up on a shared object.
        /// </summary>
        private void OnAddInventory()
        {
            IsAddInventoryEnable = false;
            objAddInventoryItemPopup = new AddInventoryItemPopup(eventAggregator);
            objAddInventoryItemPopup.Owner = System.Windows.Application.Current.MainWindow;
            objAddInventoryItemPopup.viewModel.AfterSave += ObjAddInventoryItemPopupViewModel_AfterSave;
            objAddInventoryItemPopup.ShowDialog();
            IsAddInventoryEnable = true;
        }

        /// <summary>
        /// The popup's view model raises AfterSave with a bool as the sender, and true closes the
        /// popup. A sender that is not a bool would throw InvalidCastException at the cast.
        /// </summary>
        private void ObjAddInventoryItemPopupViewModel_AfterSave(object sender, EventArgs e)
        {
            if ((bool)sender)
            {
                objAddInventoryItemPopup.Close();
            }
        }

        /// <summary>
        /// Opens the purchase-invoice entry dialog modally with the command disabled, and a
        /// completed save triggers ViewModel_AfterAddPurchaseInvoice.
        /// </summary>
        private void OnInputPurchaseOrder()
        {
            IsInputPurchaseOrderEnable = false;
            receiveInventoryInvoice = new ReceiveInventoryInvoice(eventAggregator);
            receiveInventoryInvoice.Owner = System.Windows.Application.Current.MainWindow;
            receiveInventoryInvoice.viewModel.AfterAddPurchaseInvoice += ViewModel_AfterAddPurchaseInvoice;
            receiveInventoryInvoice.ShowDialog();
            IsInputPurchaseOrderEnable = true;
        }

        /// <summary>
        /// BeginInvoke queues the close and the full refresh through OnViewLoaded onto the UI
        /// thread, whichever thread raised the event.
        /// </summary>
        private void ViewModel_AfterAddPurchaseInvoice(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
            {
                receiveInventoryInvoice.Close();
                OnViewLoaded();
            }));

        }

        private void OnDownloadView()
        {
        }

        /// <summary>
        /// Checks the date range first. For example, a StartDate one day after EndDate shows the
        /// warning and sends no request. Otherwise it sends the user's dates as yyyy-MM-dd, the
        /// SearchVendor text, the current CurrentPage and PageSize, and replaces the receipt list
        /// with the result.
        /// </summary>
        private void OnSearch()
        {
            if (StartDate > EndDate)
            {
                System.Windows.Forms.MessageBox.Show("Start date should be less than end date", "Fenvoria", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                try
                {
                    IsBusy = true;
                    long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                    string startDate = StartDate.ToString("yyyy-MM-dd");
                    string endDate = EndDate.ToString("yyyy-MM-dd");
                    POSApp.Data.Repository.POSDataAccess.SearchPurchaseInvoiceData(clubId, SearchVendor, startDate, endDate, CurrentPage, PageSize, x =>
                    {
                        if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                        }
                        else if (x.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var content = JsonConvert.DeserializeObject<PurchaseInvoiceResponseBody>(x.Content);
                            if (content.Status == 1)
                            {
                                // ObservableCollection bindings must change on the UI thread, so
                                // the response is applied through the dispatcher.
                                Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
                                {
                                    VendorReceipts = new ObservableCollection<POSApp.Data.DataModels.Settings.PurchaseInvoice>(content.Record);
                                    TotalPages = content.TotalPages;
                                    CurrentPage = content.Page;
                                    IsBusy = false;
                                }));

                            }

                            else
                            {
                                IsBusy = false;
                            }
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("Something went wrong");
                            IsBusy = false;
                        }
                    });


                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void OnClearSearch()
        {
            OnViewLoaded();
        }


        /// <summary>
        /// The four view handlers reset paging and search and then load fresh data for their
        /// window. Year uses pages of 15 and the others 100. They leave the Is...ViewSelected flags
        /// unchanged, but LoadNextVendorReceipts depends on those flags.
        /// </summary>
        private void OnYearView()
        {
            IsAllDataLoaded = false;
            ViewOption = ViewOptions.YearView;
            SearchVendor = string.Empty;
            CurrentPage = 1;
            PageSize = 15;
            LoadVendorReceipts(ViewOptions.YearView);
        }


        private void OnWeekView()
        {
            IsAllDataLoaded = false;
            ViewOption = ViewOptions.WeekView;
            SearchVendor = string.Empty;
            CurrentPage = 1;
            PageSize = 100;
            LoadVendorReceipts(ViewOptions.WeekView);
        }

        private void OnMonthView()
        {
            IsAllDataLoaded = false;
            ViewOption = ViewOptions.MonthView;
            SearchVendor = string.Empty;
            CurrentPage = 1;
            PageSize = 100;
            LoadVendorReceipts(ViewOptions.MonthView);
        }

        private void OnDayView()
        {
            IsAllDataLoaded = false;
            ViewOption = ViewOptions.DayView;
            SearchVendor = string.Empty;
            CurrentPage = 1;
            PageSize = 100;
            LoadVendorReceipts(ViewOptions.DayView);
        }

        /// <summary>
        /// Sets the date window for the given view type and loads one page of receipts through
        /// GetPurchaseInvoice, which takes no vendor name, so SearchVendor is ignored here. The
        /// result replaces VendorReceipts instead of being appended.
        /// </summary>
        private void LoadVendorReceipts(ViewOptions viewType)
        {
            try
            {
                IsBusy = true;
                SetStartEndDates(viewType);
                long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                string startDate = StartDate.ToString("yyyy-MM-dd");
                string endDate = EndDate.ToString("yyyy-MM-dd");
                POSApp.Data.Repository.POSDataAccess.GetPurchaseInvoice(clubId, startDate, endDate, CurrentPage, PageSize, x =>
                {
                    if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (x.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var content = JsonConvert.DeserializeObject<PurchaseInvoiceResponseBody>(x.Content);
                        if (content.Status == 1)
                        {
                            Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
                            {
                                VendorReceipts = new ObservableCollection<POSApp.Data.DataModels.Settings.PurchaseInvoice>(content.Record);
                                TotalPages = content.TotalPages;
                                CurrentPage = content.Page;
                                IsBusy = false;
                            }));

                        }
                        else
                        {
                            IsBusy = false;
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Something went wrong");
                        IsBusy = false;
                    }
                });
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Appends a page of receipts for the selected view's window and the current SearchVendor,
        /// stopping once the last page has arrived. It requests whatever page CurrentPage holds and
        /// does not move CurrentPage forward before the call.
        /// </summary>
        public void LoadNextVendorReceipts()
        {
            if (!IsAllDataLoaded)
            {
                try
                {
                    IsBusy = true;
                    // Rebuilds the date window from the view flags on each call. Because it uses
                    // DateTime.Now, the window moves forward if the day has changed since the
                    // first page loaded.
                    if (IsDayViewSelected)
                    {
                        SetStartEndDates(ViewOptions.DayView);
                    }
                    else if (IsWeekViewSelected)
                    {
                        SetStartEndDates(ViewOptions.WeekView);
                    }
                    else if (IsMonthViewSelected)
                    {
                        SetStartEndDates(ViewOptions.MonthView);
                    }
                    else
                    {
                        SetStartEndDates(ViewOptions.YearView);
                    }
                    long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                    string startDate = StartDate.ToString("yyyy-MM-dd");
                    string endDate = EndDate.ToString("yyyy-MM-dd");
                    // An empty or null search box is sent as null rather than an empty string.
                    string vendorName = string.IsNullOrEmpty(SearchVendor) ? null : SearchVendor;
                    POSApp.Data.Repository.POSDataAccess.SearchPurchaseInvoiceData(clubId, vendorName, startDate, endDate, CurrentPage, PageSize, x =>
                    {
                        if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                        }
                        else if (x.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var content = JsonConvert.DeserializeObject<PurchaseInvoiceResponseBody>(x.Content);
                            if (content.Status == 1)
                            {
                                Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
                                {
                                    if (content.Record != null)
                                    {
                                        // An empty list is replaced with a new collection, and a
                                        // non-empty one is extended in place with Prism's AddRange
                                        // so the existing rows stay bound.
                                        if (VendorReceipts.Count == 0)
                                        {
                                            VendorReceipts = new ObservableCollection<POSApp.Data.DataModels.Settings.PurchaseInvoice>(content.Record);
                                        }
                                        else
                                        {
                                            VendorReceipts.AddRange(content.Record);
                                        }
                                    }
                                    TotalPages = content.TotalPages;
                                    CurrentPage = content.Page;
                                    IsBusy = false;
                                    // For example, when TotalPages is 3 and this response has Page
                                    // 3, the flag is set and later calls return at once until a
                                    // view handler resets it.
                                    if (content.TotalPages == content.Page)
                                    {
                                        IsAllDataLoaded = true;
                                    }
                                }));

                            }
                            else
                            {
                                IsBusy = false;
                            }
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("Something went wrong");
                            IsBusy = false;
                        }
                    });

                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        #endregion

        #region Vendor
        private void OnDownloadVendor()
        {
        }

        /// <summary>
        /// Opens the vendor dialog in Add mode with no vendor. It shares ViewModel_AfterAddVendor
        /// with edit, so both end in the same reload.
        /// </summary>
        private void OnAddVendor()
        {
            addVendorPopupView = new POSApp.DialogWindows.Settings.AddVendorPopupView(null, "Add");
            addVendorPopupView.Owner = System.Windows.Application.Current.MainWindow;
            addVendorPopupView.viewModel.AfterAddVendor += ViewModel_AfterAddVendor;
            addVendorPopupView.ShowDialog();
        }

        /// <summary>
        /// Closes the dialog on the UI thread, then resets vendor paging, arms the first-time flag
        /// and reloads page one with the current search text.
        /// </summary>
        private void ViewModel_AfterAddVendor(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
            {
                addVendorPopupView.Close();
                CurrentPageVendorList = 1;
                IsAllVendorsLoaded = false;
                IsVendorsLoadedFirstTime = true;
                LoadVendors();
            }));

        }

        /// <summary>
        /// Fetches the page in CurrentPageVendorList with the vendor-list search text, replaces
        /// Vendors with the rows in reverse order, and copies TotalPages and Page from the
        /// response. A Status other than 1 leaves the list unchanged.
        /// </summary>
        private void LoadVendors()
        {
            try
            {
                IsBusy = true;
                string vendorName = string.IsNullOrEmpty(SearchVendorOnList) ? null : SearchVendorOnList;
                POSApp.Data.Repository.POSDataAccess.GetVendors(ApplicationData.Instance.SelectedCourse.Club.ClubId, vendorName, CurrentPageVendorList, PageSize, x =>
                {
                    if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (x.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var content = JsonConvert.DeserializeObject<VendorResponseBody>(x.Content);
                        if (content.Status == 1)
                        {
                            Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
                            {
                                if (content.Record.Vendors != null)
                                {
                                    // Enumerable.Reverse is called as a static method so it
                                    // returns a reversed sequence rather than binding to
                                    // List<T>.Reverse, which reverses in place and returns
                                    // nothing, when the source is a List.
                                    Vendors = new ObservableCollection<POSApp.Data.DataModels.Settings.Vendor>(Enumerable.Reverse(content.Record.Vendors));
                                }
                                else
                                {
                                    Vendors = new ObservableCollection<POSApp.Data.DataModels.Settings.Vendor>();
                                }
                                TotalPagesVendorList = content.TotalPages;
                                CurrentPageVendorList = content.Page;
                                IsBusy = false;
                            }));
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Something went wrong");
                        IsBusy = false;
                    }
                });

            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Loads the next vendor page and appends it unreversed, unlike LoadVendors. After a fresh
        /// load, the first call only clears IsVendorsLoadedFirstTime. For example, after page 1 of
        /// 2 loads, the first call returns, the second requests page 2, and a response with Page 2
        /// sets IsAllVendorsLoaded.
        /// </summary>
        public void LoadNextVendors()
        {
            if (IsVendorsLoadedFirstTime)
            {
                IsVendorsLoadedFirstTime = false;
                return;
            }
            if (!IsAllVendorsLoaded)
            {
                try
                {
                    // The page is advanced before the request, and the response's Page then
                    // overwrites it, so the server decides the final value.
                    CurrentPageVendorList++;
                    IsBusy = true;
                    string vendorName = string.IsNullOrEmpty(SearchVendorOnList) ? null : SearchVendorOnList;
                    POSApp.Data.Repository.POSDataAccess.GetVendors(ApplicationData.Instance.SelectedCourse.Club.ClubId, vendorName, CurrentPageVendorList, PageSize, x =>
                    {
                        if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                        }
                        else if (x.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var content = JsonConvert.DeserializeObject<VendorResponseBody>(x.Content);
                            if (content.Status == 1)
                            {
                                Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
                                {
                                    if (content.Record.Vendors != null)
                                    {
                                        if (Vendors == null || Vendors.Count == 0)
                                        {
                                            Vendors = new ObservableCollection<POSApp.Data.DataModels.Settings.Vendor>(content.Record.Vendors);
                                        }
                                        else
                                        {
                                            Vendors.AddRange(content.Record.Vendors);
                                        }

                                    }
                                    else
                                    {
                                        Vendors = new ObservableCollection<POSApp.Data.DataModels.Settings.Vendor>();
                                    }
                                    TotalPagesVendorList = content.TotalPages;
                                    CurrentPageVendorList = content.Page;

                                    if (content.TotalPages == content.Page)
                                    {

                                        IsAllVendorsLoaded = true;
                                    }
                                    IsBusy = false;
                                }));
                            }
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("Something went wrong");
                            IsBusy = false;
                        }
                    });


                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// The row passed as the parameter is cast to Vendor and given to the dialog in Edit mode.
        /// Saving reloads the list from page one through the shared AfterAddVendor handler.
        /// </summary>
        private void OnEditVendor(object obj)
        {
            POSApp.Data.DataModels.Settings.Vendor vendor = obj as POSApp.Data.DataModels.Settings.Vendor;
            addVendorPopupView = new POSApp.DialogWindows.Settings.AddVendorPopupView(vendor, "Edit");
            addVendorPopupView.Owner = System.Windows.Application.Current.MainWindow;
            addVendorPopupView.viewModel.AfterAddVendor += ViewModel_AfterAddVendor;
            addVendorPopupView.ShowDialog();
        }

        /// <summary>
        /// Casts the row to Vendor and reads its Id before asking for confirmation, so a parameter
        /// that is not a Vendor throws and is reported by the catch. Only Yes sends the delete
        /// request.
        /// </summary>
        private void OnDeleteVendor(object obj)
        {
            try
            {
                long vendorId = (obj as POSApp.Data.DataModels.Settings.Vendor).Id;
                System.Windows.MessageBoxResult result = System.Windows.MessageBox.Show("Are you sure you want to delete?", "Delete Confirmation", System.Windows.MessageBoxButton.YesNo);
                if (result == System.Windows.MessageBoxResult.Yes)
                {
                    IsBusy = true;
                    POSApp.Data.Repository.POSDataAccess.DeleteVendor(vendorId, xx =>
                    {
                        if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            IsBusy = false;
                        }
                        else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            // The response is read with JObject instead of a typed model. On OK,
                            // the server's Message is shown and the current vendor page is
                            // reloaded on the UI thread.
                            var parseBody4 = Newtonsoft.Json.Linq.JObject.Parse(xx.Content);
                            long status = long.Parse(parseBody4.SelectToken("Status").Value<Newtonsoft.Json.Linq.JValue>().ToString());
                            string message = parseBody4.SelectToken("Message").Value<Newtonsoft.Json.Linq.JValue>().ToString();
                            Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
                            {
                                POSApp.Common.AlertManager.ShowAlert(message);
                                LoadVendors();
                                IsBusy = false;
                            }));
                        }
                        else
                        {
                            // Any other status is expected to carry a JSON body with a Message
                            // token, and that text is shown to the user.
                            var parseBody = Newtonsoft.Json.Linq.JObject.Parse(xx.Content);
                            System.Windows.MessageBox.Show(parseBody.SelectToken("Message").Value<Newtonsoft.Json.Linq.JValue>().ToString(), "Fenvoria", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                            IsBusy = false;
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Calls SearchVendors with only the club id and the search text, with no page number or
        /// size, and replaces Vendors in server order without reversing. The paging flags are not
        /// reset, so LoadNextVendors continues from the Page this response returns.
        /// </summary>
        private void OnSearchVendorList()
        {
            try
            {
                IsBusy = true;
                POSApp.Data.Repository.POSDataAccess.SearchVendors(ApplicationData.Instance.SelectedCourse.Club.ClubId, this.SearchVendorOnList, x =>
                {
                    if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (x.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var content = JsonConvert.DeserializeObject<VendorResponseBody>(x.Content);
                        if (content.Status == 1)
                        {
                            Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
                            {
                                if (content.Record.Vendors != null)
                                {
                                    Vendors = new ObservableCollection<POSApp.Data.DataModels.Settings.Vendor>(content.Record.Vendors);
                                }
                                else
                                {
                                    Vendors = new ObservableCollection<POSApp.Data.DataModels.Settings.Vendor>();
                                }
                                TotalPagesVendorList = content.TotalPages;
                                CurrentPageVendorList = content.Page;
                                IsBusy = false;
                            }));
                        }

                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Something went wrong");
                        IsBusy = false;
                    }
                });


            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Clears the vendor search text and reloads page one the same way a freshly selected
        /// vendor tab does.
        /// </summary>
        private void OnClearSearchVendorList()
        {
            SearchVendorOnList = string.Empty;
            CurrentPageVendorList = 1;
            IsAllVendorsLoaded = false;
            IsVendorsLoadedFirstTime = true;
            LoadVendors();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Sets StartDate and EndDate to a window ending now, counting today. For example, the week
        /// view starts six days back, which covers seven calendar dates. The month view covers 31
        /// dates and the year view 365. None leaves both dates as they were, and any other value is
        /// treated like the day view.
        /// </summary>
        private void SetStartEndDates(ViewOptions viewType)
        {
            switch (viewType)
            {
                case ViewOptions.DayView:
                    // The time of day is kept here, but callers format the dates as yyyy-MM-dd, so
                    // only the date part reaches the server.
                    StartDate = DateTime.Now;
                    EndDate = DateTime.Now;
                    break;
                case ViewOptions.WeekView:
                    StartDate = DateTime.Now.AddDays(-6);
                    EndDate = DateTime.Now;
                    break;
                case ViewOptions.MonthView:
                    StartDate = DateTime.Now.AddDays(-30);
                    EndDate = DateTime.Now;
                    break;
                case ViewOptions.YearView:
                    StartDate = DateTime.Now.AddDays(-364);
                    EndDate = DateTime.Now;
                    break;
                case ViewOptions.None:
                    break;
                default:
                    StartDate = DateTime.Now;
                    EndDate = DateTime.Now;
                    break;
            }
        }
        #endregion
    }
}
