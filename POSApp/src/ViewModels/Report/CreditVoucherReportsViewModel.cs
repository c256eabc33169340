/*
 * Drives a credit voucher report screen. It loads pages of voucher records and summary statistics
 * from a remote service into bound collections, filters them by search text and voucher type, and
 * imports or exports vouchers in bulk. Loading the view resets the search, which fetches
 * week-range statistics and the first 50-record page, and starts a card swipe handler whose swipes
 * fill the search text and run a filtered search. Most remote calls go through POSDataAccess with
 * a callback that logs out on Unauthorized, deserializes an OK body and posts its changes to
 * VouchersList through the WPF dispatcher. CurrentPage and TotalPages together decide whether the
 * next and previous buttons are shown. Edit, delete and bulk import reload the list through
 * OnClearSearch when they succeed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Models;
using POSApp.Views.Reports;
using RestSharp;
using Telerik.Windows.Controls;
using System.Net.Http;
using POSApp.Handler;
using PusherClient;
using System.Collections;
using System.IO;
using System.Net.Http.Headers;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Report
{
    [Export(typeof(CreditVoucherReportsViewModel))]
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public class CreditVoucherReportsViewModel : ViewModelBase
    {
        /// <summary>
        /// When true, PopulateRecordsOnClearSearch gives each response a fresh collection instead
        /// of appending to the current one.
        /// </summary>
        private bool editModeEnabled;
        private ObservableCollection<Voucher> _vouchers;
        private ObservableCollection<Voucher> _tempvouchers;
        private ObservableCollection<CreditVoucherStatistics> _stats;
        private DateTime _selectedDate;

        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        public ICommand ExportAllCreditVoucherReportCommand { get; set; }
        /// <summary>
        /// Cleared by OnClearSearch and set to true once a filtered page has been applied to the
        /// list.
        /// </summary>
        private bool exportSearchData = false;
        /// <summary>
        /// Pages start at 1, and every reset path puts this back to 1 before it requests records.
        /// </summary>
        private int _currentPage = 1;
        private DateTime _startDate;
        private DateTime _endDate;
        /// <summary>
        /// Date-only strings in yyyy-MM-dd form, written by SetStartEndDates and sent as the range
        /// of each statistics request.
        /// </summary>
        private string fromDate;
        private string toDate;
        private string _searchText;
        private string _voucherType;
        /// <summary>
        /// Set by OnFilter before the search request and cleared by that request's callback once
        /// the list has been replaced.
        /// </summary>
        private bool _isSearch;
        private bool searchFocus;

        private bool _shouldScrollToTop;
        private bool _IsBusy;
        private bool _IsDayView;
        private bool _IsWeekView;
        private bool _IsMonthView;
        private bool _IsYearView;

        private int _totalPages;
        private Visibility previousButtonVisibility;
        private Visibility nextButtonVisibility;
        private string _selectedPath;
        private bool isImportResponseOpen = false;
        private ObservableCollection<Voucher> successRecords;
        private ObservableCollection<FailedToUpload> failureData;
        private string successCount;
        private string failedCount;

        public POSApp.Handler.MTSCRAHandler mTSCRAHandlerSearch { get; set; }

        /// <summary>
        /// Created and subscribed in ViewLoaded, then closed and set to null in OnUnloaded, so each
        /// load and unload of the view gets its own handler.
        /// </summary>
        public POSApp.Handler.MultipleMTSCRAHandler multipleMTSCRAHandler { get; set; }


        public bool EditModeEnabled
        {
            get { return editModeEnabled; }
            set { editModeEnabled = value; RaisePropertyChanged("EditModeEnabled"); }
        }
        /// <summary>
        /// Replaced with an empty collection by the reset paths; PopulateRecords and
        /// PopulateRecordsOnClearSearch append each response page to whatever it already holds.
        /// </summary>
        public ObservableCollection<Voucher> VouchersList
        {
            get { return _vouchers; }
            set { _vouchers = value; RaisePropertyChanged("VouchersList"); }
        }

        public ObservableCollection<Voucher> TempVouchersList
        {
            get { return _tempvouchers; }
            set { _tempvouchers = value; RaisePropertyChanged("TempVouchersList"); }
        }

        /// <summary>
        /// Replaced as a whole by each OK statistics response.
        /// </summary>
        public ObservableCollection<CreditVoucherStatistics> Stats
        {
            get { return _stats; }
            set { _stats = value; RaisePropertyChanged("Stats"); }
        }

        /// <summary>
        /// Reset to now by OnClearSearch; it is sent with filtered searches, clear-search loads and
        /// exports, but not with the report request built in PopulateRecords.
        /// </summary>
        public DateTime SelectedDate
        {
            get { return _selectedDate; }
            set { _selectedDate = value; RaisePropertyChanged("SelectedDate"); }
        }

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand DayViewCommand { get; set; }
        public ICommand MonthViewCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand YearViewCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand FilterCommand { get; set; }
        public ICommand ViewCommand { get; set; }

        public ICommand EditCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand UsageCommand { get; set; }
        public ICommand NextPageCommand { get; set; }
        public ICommand PreviousPageCommand { get; set; }
        public ICommand OpenStatus { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand UnloadedCommand { get; }
        public ICommand BulkImportVouchersCommand { get; set; }
        public ICommand BulkExportVouchersCommand { get; set; }
        public ICommand FilterVouchersCommand { get; set; }
        public ICommand OldUsageCommand { get; set; }
        /// <summary>
        /// Set by the view commands just before PopulateRecords runs; paging without search text
        /// reuses the last value.
        /// </summary>
        public ViewOptions ViewOption { get; set; }
        /// <summary>
        /// StartDate and EndDate mirror the range chosen in SetStartEndDates; the requests use the
        /// fromDate and toDate strings instead.
        /// </summary>
        public DateTime StartDate
        {
            get { return _startDate; }
            set { _startDate = value; RaisePropertyChanged("StartDate"); }
        }
        public DateTime EndDate
        {
            get { return _endDate; }
            set { _endDate = value; RaisePropertyChanged("EndDate"); }
        }
        /// <summary>
        /// When non-empty, paging goes through FilterRecordsAndSearch and export sends a
        /// searchKeyWord.
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set { _searchText = value; RaisePropertyChanged("SearchText"); }
        }

        /// <summary>
        /// Worked out from SelectedVoucher each time a request is built; a null value sends no type
        /// filter.
        /// </summary>
        public string VoucherType
        {
            get { return _voucherType; }
            set { _voucherType = value; RaisePropertyChanged("VoucherType"); }
        }

        public bool IsSearch
        {
            get { return _isSearch; }
            set { _isSearch = value; RaisePropertyChanged("IsSearch"); }
        }

        public bool SearchFocus
        {
            get { return searchFocus; }
            set { searchFocus = value; RaisePropertyChanged("SearchFocus"); }
        }
        /// <summary>
        /// The reset paths set this to true, and nothing in this class sets it back to false.
        /// </summary>
        public bool ShouldScrollToTop
        {
            get { return _shouldScrollToTop; }
            set
            {
                _shouldScrollToTop = value;
                RaisePropertyChanged("ShouldScrollToTop");
            }
        }
        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        /// <summary>
        /// The constructor and ViewLoaded set IsYearView; within this class only OldUsage reads
        /// these four flags.
        /// </summary>
        public bool IsDayView
        {
            get { return _IsDayView; }
            set { _IsDayView = value; RaisePropertyChanged("IsDayView"); }
        }
        public bool IsWeekView
        {
            get { return _IsWeekView; }
            set { _IsWeekView = value; RaisePropertyChanged("IsWeekView"); }
        }
        public bool IsMonthView
        {
            get { return _IsMonthView; }
            set { _IsMonthView = value; RaisePropertyChanged("IsMonthView"); }
        }
        public bool IsYearView
        {
            get { return _IsYearView; }
            set { _IsYearView = value; RaisePropertyChanged("IsYearView"); }
        }
        /// <summary>
        /// The setter stores the value first, then recomputes button visibility against
        /// CurrentPage. With CurrentPage 3 and TotalPages 3, Next collapses and Previous shows.
        /// With CurrentPage 1 and TotalPages 0, both collapse because the current page is past the
        /// last one.
        /// </summary>
        public int TotalPages
        {
            get { return _totalPages; }
            set
            {
                _totalPages = value;

                NextButtonVisibility = CurrentPage == TotalPages || CurrentPage > TotalPages ? Visibility.Collapsed : Visibility.Visible;
                PreviousButtonVisibility = CurrentPage == 1 || CurrentPage > TotalPages ? Visibility.Collapsed : Visibility.Visible;
                RaisePropertyChanged("TotalPages");
            }
        }
        /// <summary>
        /// Unlike the TotalPages setter, this setter checks equality only. With CurrentPage 2 and
        /// TotalPages 5, both buttons show; moving to 5 collapses Next.
        /// </summary>
        public int CurrentPage
        {
            get
            {
                return _currentPage;
            }

            set
            {
                _currentPage = value;
                NextButtonVisibility = CurrentPage == TotalPages ? Visibility.Collapsed : Visibility.Visible;
                PreviousButtonVisibility = CurrentPage == 1 ? Visibility.Collapsed : Visibility.Visible;
                RaisePropertyChanged("CurrentPage");
            }
        }

        public Visibility PreviousButtonVisibility
        {
            get { return previousButtonVisibility; }
            set { previousButtonVisibility = value; RaisePropertyChanged("PreviousButtonVisibility"); }
        }

        public Visibility NextButtonVisibility
        {
            get { return nextButtonVisibility; }
            set { nextButtonVisibility = value; RaisePropertyChanged("NextButtonVisibility"); }
        }

        public string SelectedPath
        {
            get { return _selectedPath; }
            set { _selectedPath = value; RaisePropertyChanged("SelectedPath"); }
        }

        public bool IsImportResponseOpen
        {
            get { return isImportResponseOpen; }
            set { isImportResponseOpen = value; RaisePropertyChanged("IsImportResponseOpen"); }
        }

        public ObservableCollection<Voucher> SuccessRecords
        {
            get { return successRecords; }
            set { successRecords = value; RaisePropertyChanged("SuccessRecords"); }
        }

        public ObservableCollection<FailedToUpload> FailureData
        {
            get { return failureData; }
            set { failureData = value; RaisePropertyChanged("FailureData"); }
        }

        public string SuccessCount
        {
            get { return successCount; }
            set { successCount = value; RaisePropertyChanged("SuccessCount"); }
        }

        public string FailedCount
        {
            get { return failedCount; }
            set { failedCount = value; RaisePropertyChanged("FailedCount"); }
        }

        /// <summary>
        /// A new list is built on every read. FilterRecordsAndSearch treats "All" as no type
        /// filter, while PopulateRecords sends it as it is.
        /// </summary>
        public IList<string> Vouchers => new List<string>() { "All", "Gift", "Refund", "Raincheck", "CreditBook" };

        /// <summary>
        /// Kept in the base class property store under its own name; OnClearSearch sets it to null,
        /// which clears the type filter.
        /// </summary>
        public string SelectedVoucher
        {
            get { return this.GetPropertyValue<string>("SelectedVoucher"); }
            set { this.SetPropertyValue<string>(value, "SelectedVoucher"); }
        }


        /// <summary>
        /// Commands are wired here. The dates start at now, so every bound value has a value before
        /// the view first loads.
        /// </summary>
        [ImportingConstructor]
        public CreditVoucherReportsViewModel()
        {
            // Creates the paging and bulk commands first; the commands below are assigned
            // directly.
            this.InitCommand();
            this.SelectedDate = DateTime.Now;
            this.IsYearView = true;

            this.ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            this.DayViewCommand = new DelegateCommand(OnDayView);
            this.WeekViewCommand = new DelegateCommand(OnWeekViewView);
            this.MonthViewCommand = new DelegateCommand(OnMonthView);
            this.YearViewCommand = new DelegateCommand(OnYearView);
            this.SearchCommand = new DelegateCommand(OnSearch);
            this.ViewCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(OnView);
            this.EditCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(OnEdit);
            this.DeleteCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(OnDelete);
            this.UsageCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(OnUsage);
            this.FilterCommand = new DelegateCommand(OnFilter);
            this.ClearSearchCommand = new DelegateCommand(OnClearSearch);
            this.UnloadedCommand = new DelegateCommand(OnUnloaded);
            StartDate = DateTime.Now;
            EndDate = DateTime.Now;
            OpenStatus = new DelegateCommand(OnOpenStatus);
            this.ExportAllCreditVoucherReportCommand = new DelegateCommand(ExportAllCreditVoucherReport);
            this.FilterVouchersCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(FilterVouchers);
            this.OldUsageCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(OldUsage);

        }

        /// <summary>
        /// Runs on each load of the view. It resets to page 1 through OnClearSearch, which loads
        /// the week range, and then begins listening for card swipes.
        /// </summary>
        private void ViewLoaded()
        {
            this.IsYearView = true;
            CurrentPage = 1;
            OnClearSearch();
            // A new handler is built on every load and paired with OnUnloaded, which closes it.
            multipleMTSCRAHandler = new POSApp.Handler.MultipleMTSCRAHandler();
            multipleMTSCRAHandler.MessageFromCardSwipeEvent += new MultipleMTSCRAHandler.EventHandler(MessageFromCardSwipeEventRaised);
            multipleMTSCRAHandler.CardSwipeDetectedEventHandler += new MultipleMTSCRAHandler.CardSwipeEventHandler(VoucherSwipeDetected);
            // Both events are subscribed before swiping starts, so every event raised after this
            // point has a handler.
            multipleMTSCRAHandler.InitiateCardSwipe();
            this.SearchFocus = true;
        }

        /// <summary>
        /// Shows whatever the handler passes as sender, as text, in a message box.
        /// </summary>
        public void MessageFromCardSwipeEventRaised(object sender, EventArgs args)
        {
            MessageBox.Show(sender.ToString());
        }
        /// <summary>
        /// The bulk commands use Telerik's DelegateCommand, whose handlers take the command
        /// parameter as object.
        /// </summary>
        private void InitCommand()
        {
            this.NextPageCommand = new DelegateCommand(NextPageCommandHandler);
            this.PreviousPageCommand = new DelegateCommand(PreviousPageCommandHandler);
            this.BulkImportVouchersCommand = new Telerik.Windows.Controls.DelegateCommand(OnBulkImportVouchers);
            this.BulkExportVouchersCommand = new Telerik.Windows.Controls.DelegateCommand(OnBulkExportVouchers);
        }

        /// <summary>
        /// Downloads the server's TSV export of every credit voucher for the selected course into
        /// the user's Downloads folder and then opens it in Excel.
        /// </summary>
        private void OnBulkExportVouchers(object obj)
        {
            string pathDownload;
            string url;
            try
            {
                // With no selected course nothing happens, and the busy flag is never raised.
                if (ApplicationData.Instance.SelectedCourse == null)
                {
                    return;
                }
                // The file name carries a ddMMyyhhmmss timestamp, so each export writes its own
                // file.
                string downloadspath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                pathDownload = System.IO.Path.Combine(downloadspath, "Downloads");
                pathDownload = pathDownload + "\\CreditVouchers_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".tsv";
                var courseId = ApplicationData.Instance.SelectedCourse.ID;
                // The course id is appended as the only query parameter.
                url = RestConfig.EndPoint + RestConfig.BulkExportCreditVoucher + "?" + "courseId" + "=" + courseId;
                IsBusy = true;
                // The WebClient is built and started inside a dispatcher action, so this method
                // returns before the download begins.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Each request carries the API key, user token and POS version headers taken
                    // from RestConfig.
                    var webClient = new System.Net.WebClient
                    {
                        Headers =
                        {
                            {RestConfig.ApiKey, RestConfig.ApiKeyValue},
                            {RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue},
                            {RestConfig.POSVersionKey, RestConfig.POSVersionValue}
                        }
                    };
                    // Clears the busy flag whatever the outcome; an error message takes priority
                    // over the cancelled text when both apply.
                    webClient.DownloadFileCompleted += (sender, e) =>
                    {
                        IsBusy = false;
                        if (e.Error != null || e.Cancelled)
                        {
                            MessageBox.Show(e.Error != null ? e.Error.Message : "Export was cancelled.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                        AlertManager.ShowAlert("Export complete", "Fenvoria", 2000);
                        // Opening in Excel has its own try, so if Excel fails to open the file the
                        // user is still told where it was saved.
                        try
                        {
                            OpenVouchersBulkExportInExcel(pathDownload);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Although your export was downlaoded successfully to " + pathDownload + " , there was an error while opening the export in Excel.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    };
                    webClient.DownloadFileAsync(new Uri(url), pathDownload);
                }));
            }
            catch (Exception ex)
            {
                // Catches errors raised while building the path and URL, before the download is
                // queued.
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }

        /// <summary>
        /// Uploads a user-chosen CSV or TSV file for the selected course, then shows the per-record
        /// results of the import.
        /// </summary>
        private void OnBulkImportVouchers(object obj)
        {
            try
            {
                Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
                openFileDialog.DefaultExt = ".csv";
                openFileDialog.Filter = "Excel files (.tsv, .csv) | *.tsv; *.csv;";
                if (openFileDialog.ShowDialog() == true)
                {
                    var path = openFileDialog.FileName;
                    this.SelectedPath = path;
                    // The whole file is read into memory; these bytes, not the stream, are what
                    // gets uploaded.
                    FileStream fs = System.IO.File.OpenRead(path);
                    byte[] data = new byte[fs.Length];
                    int br = fs.Read(data, 0, Convert.ToInt32(fs.Length));
                    // The file size and the configured MaxAllowedContentLength go through two
                    // different CommonFunctions converters before they are compared, and the
                    // message shows the converted limit.
                    decimal fileSizeInMb = CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(fs.Length));
                    decimal maxAllowedFileSizeInMB = CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));

                    if (fileSizeInMb > maxAllowedFileSizeInMB)
                    {
                        fs.Close();
                        MessageBox.Show("File size must " + maxAllowedFileSizeInMB + " MB or below ");
                        return;
                    }
                    // The stream is closed before the upload, because the data array already holds
                    // the contents.
                    fs.Close();
                    // If no course is selected this throws, and the catch below shows the
                    // exception message.
                    var courseId = ApplicationData.Instance.SelectedCourse.ID;

                    this.IsBusy = true;
                    POSDataAccess.BulkImportCreditVoucher(courseId, SelectedPath, data, (xx) =>
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            // The response is handled on the dispatcher because it replaces bound
                            // collections and opens the result panel.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                var responseContent = JsonConvert.DeserializeObject<CreditVoucherImportResponseBody>(xx.Content);
                                if (responseContent.Status)
                                {
                                    SuccessRecords = new ObservableCollection<Voucher>(responseContent.Record.Success);
                                    FailureData = new ObservableCollection<FailedToUpload>(responseContent.Record.Failure);
                                    // The counts are stored as strings to fill their labels.
                                    SuccessCount = SuccessRecords.Count().ToString();
                                    FailedCount = FailureData.Count().ToString();

                                    // The result panel opens even when every record failed, so the
                                    // failure list can be read.
                                    IsImportResponseOpen = true;
                                    // The list reloads only when at least one voucher was added,
                                    // and it goes back to page 1.
                                    if (SuccessRecords.Count() > 0)
                                    {
                                        this.OnClearSearch();
                                    }

                                }
                                else
                                {
                                    var message = (string)JObject.Parse(xx.Content).SelectToken("Message");
                                    MessageBox.Show(message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                                // Runs after both the success and the Status-false branches.
                                this.IsBusy = false;
                            }));
                        }
                        else
                        {
                            // For a non-OK status a generic message is always shown first.
                            this.IsBusy = false;
                            MessageBox.Show("Something went wrong");
                            // The server's Message is shown only when the body is JSON that has one.
                            var message = !string.IsNullOrEmpty(xx.Content) && xx.ContentType?.Contains("json") == true ? (string)JObject.Parse(xx.Content).SelectToken("Message") : null;
                            if (message != null)
                                MessageBox.Show(message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                // Catches dialog and file-reading errors and the missing-course case; they are
                // shown as information rather than as errors.
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);

            }

        }

        /// <summary>
        /// Moves one page forward. With search text, the list is replaced by that page; otherwise
        /// PopulateRecords appends it. For example, page 1 with 50 rows followed by Next shows 100
        /// rows.
        /// </summary>
        public void GetNextPage()
        {
            CurrentPage = CurrentPage + 1;
            if (!string.IsNullOrEmpty(this.SearchText))
            {
                FilterRecordsAndSearch(CurrentPage);
            }
            else
            {
                this.PopulateRecords(ViewOption);
            }
        }

        /// <summary>
        /// Moves one page back. The search path replaces the list, and the plain path empties it
        /// first, so only the requested page is shown.
        /// </summary>
        public void GetPreviousPage()
        {
            CurrentPage = CurrentPage - 1;
            if (!string.IsNullOrEmpty(this.SearchText))
            {
                FilterRecordsAndSearch(CurrentPage);
            }
            else
            {
                // Needed because PopulateRecords appends to the existing list rather than
                // replacing it.
                VouchersList = new ObservableCollection<Voucher>();
                this.PopulateRecords(ViewOption);
            }
        }
        private void NextPageCommandHandler()
        {
            GetNextPage();
        }

        private void PreviousPageCommandHandler()
        {
            this.GetPreviousPage();
        }
        public void OnOpenStatus()
        {
            List<Voucher> SelectedCreditVouchers = VouchersList.Where(x => x.Status == "Open").ToList();

            foreach (var creditVoucher in SelectedCreditVouchers)
            {

            }
        }
        /// <summary>
        /// Clears every filter and reloads page 1 with a week-range statistics window, whatever
        /// ViewOption is.
        /// </summary>
        private void OnClearSearch()
        {
            exportSearchData = false;
            SelectedVoucher = null;
            SelectedDate = DateTime.Now;
            ShouldScrollToTop = true;
            SearchText = string.Empty;

            VoucherType = string.Empty;
            CurrentPage = 1;
            // An empty list is assigned first because the reload appends its page.
            VouchersList = new ObservableCollection<Voucher>();
            PopulateRecordsOnClearSearch(ViewOptions.WeekView);
        }
        /// <summary>
        /// Reloads page 1 like OnClearSearch, but keeps SelectedVoucher, SelectedDate, VoucherType
        /// and exportSearchData, so the type filter stays in force.
        /// </summary>
        private void PopulaterecordonEdit()
        {
            ShouldScrollToTop = true;
            SearchText = string.Empty;

            CurrentPage = 1;
            VouchersList = new ObservableCollection<Voucher>();
            PopulateRecordsOnClearSearch(ViewOptions.WeekView);
        }
        /// <summary>
        /// Starts a search from page 1. IsSearch is set first so that the callback replaces the
        /// list instead of keeping stale rows.
        /// </summary>
        private void OnFilter()
        {
            this.IsSearch = true;
            FilterRecordsAndSearch(1);
            this.SearchFocus = true;
        }

        /// <summary>
        /// Requests one 50-record page that matches the search text, voucher type and SelectedDate,
        /// and replaces the list with it.
        /// </summary>
        private void FilterRecordsAndSearch(int pageNumber)
        {
            IsBusy = true;
            // Both null and "All" send a null voucherType, meaning no type filter; any other
            // selection is sent as it stands.
            if (SelectedVoucher == null)
            {
                VoucherType = null;
            }
            else if (SelectedVoucher == "All")
            {
                VoucherType = null;
            }
            else
            {
                VoucherType = SelectedVoucher;
            }
            // Set before the body is built, so the page field matches the page being requested.
            CurrentPage = pageNumber;
            var requestBody = new
            {
                searchKeyWord = SearchText,
                clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                voucherType = VoucherType,
                page = CurrentPage,
                pageSize=50,
                SelectedDate = SelectedDate,
                isSearch = true
            };
            POSDataAccess.GetCreditVoucherReportData(requestBody, (xx) =>
            {
                // An unauthorized reply logs the user out, and the rest of the handling is
                // skipped.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    CreditVoucherResponseBody record = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.IsBusy = false;
                        // With search text and IsSearch set, a new collection instance is
                        // assigned; otherwise the current one is cleared. Either way the list ends
                        // up holding only this page.
                        if (!string.IsNullOrEmpty(SearchText) && IsSearch == true)
                        {
                            this.VouchersList = new ObservableCollection<Voucher>();
                        }
                        this.VouchersList.Clear();
                        VouchersList.AddRange(record.Record.ToList());
                        
                        this.IsSearch = false;
                        exportSearchData = true;
                    }));
                    // TotalPages and then CurrentPage come from the response, so the CurrentPage
                    // setter's equality checks decide the buttons. On page 2 of 2, Next collapses
                    // and Previous shows.
                    this.TotalPages = record.TotalPages;
                    this.CurrentPage = record.Page;
                   
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
                // Runs for both OK and failed replies. It may run before the posted dispatcher
                // action, which also clears the flag.
                this.IsBusy = false;
            });
        }
        private void OnView(object voucher)
        {
            // The parameter is cast with as, so anything that is not a Voucher reaches the popup
            // as null.
            var viewCreditVoucherPopup = new ViewCreditVoucherPopup(voucher as Data.DataModels.Voucher)
            {
                Owner = Application.Current.MainWindow,
            };
            viewCreditVoucherPopup.ShowDialog();
        }
        /// <summary>
        /// Opens the edit dialog modally and reloads page 1 only when the dialog reports OK.
        /// </summary>
        private void OnEdit(object voucher)
        {
            var editCreditVoucherPopup = new EditCreditVoucherPopup(voucher as Data.DataModels.Voucher)
            {
                Owner = Application.Current.MainWindow,
            };
            editCreditVoucherPopup.ShowDialog();

            if (editCreditVoucherPopup.Result == MessageBoxResult.OK)
            {
                OnClearSearch();
            }
        }
        /// <summary>
        /// Deletes after a Yes/No confirmation. A Status of 1 in the reply counts as success; any
        /// other value is taken to mean orders already use the voucher.
        /// </summary>
        private void OnDelete(object voucher)
        {
            if (MessageBox.Show("Are you sure you want to delete Voucher?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                
                var requestbody = new
                {
                    VoucherId = (voucher as Data.DataModels.Voucher).Id
                };
                // The voucher id alone identifies the record to delete.
                POSDataAccess.DeleteVoucher((voucher as POSApp.Data.DataModels.Voucher).Id, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var responseContent = xx.Content;
                        var statusResult = JsonConvert.DeserializeObject<POSApp.Data.DataModels.RootObject>(xx.Content);
                        if (statusResult.Status == 1)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                AlertManager.ShowAlert("Voucher Deleted sucessfully");
                            }));
                            // Reloads page 1 from the callback once the deletion is confirmed.
                            OnClearSearch();
                        }
                        else
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                RadWindow.Alert("Error: Credit voucher can not be deleted as orders have been placed here already");
                            }));
                        }
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }
                });
            }
        }
        /// <summary>
        /// Shows the voucher's ledger in a modal window owned by the main window.
        /// </summary>
        private void OnUsage(object voucher)
        {
            var voucherLedger = new VoucherLedgerView(voucher as POSApp.Data.DataModels.Voucher)
            {
                Owner = Application.Current.MainWindow,
            };
            voucherLedger.ShowDialog();

        }
        /// <summary>
        /// ViewOptions.None makes SetStartEndDates use today for both ends of the range.
        /// </summary>
        private void OnSearch()
        {
            this.ViewOption = ViewOptions.None;
            this.PopulateRecords(ViewOption);
        }
        /// <summary>
        /// Each view command stores its option in ViewOption, which later paging reuses, and then
        /// loads statistics and records for that range.
        /// </summary>
        private void OnDayView()
        {
            this.ViewOption = ViewOptions.DayView;
            this.PopulateRecords(ViewOption);
        }
        private void OnWeekViewView()
        {
            this.ViewOption = ViewOptions.WeekView;
            this.PopulateRecords(ViewOption);
        }
        private void OnMonthView()
        {
            this.ViewOption = ViewOptions.MonthView;
            this.PopulateRecords(ViewOption);
        }
        private void OnYearView()
        {
            this.ViewOption = ViewOptions.YearView;
            this.PopulateRecords(ViewOption);
        }

        /// <summary>
        /// Opens a CreditVoucherOrderView for each view flag that is true, in the order day, week,
        /// month, year. The flags do not exclude each other, so two true flags open two dialogs one
        /// after the other.
        /// </summary>
        private void OldUsage(object voucher)
        {
            if (this.IsDayView)
            {
                var creditVoucherOrderView = new CreditVoucherOrderView(voucher as POSApp.Data.DataModels.Voucher, ViewOptions.DayView)
                {
                    Owner = Application.Current.MainWindow,
                };
                creditVoucherOrderView.ShowDialog();
            }
            if (this.IsWeekView)
            {
                var creditVoucherOrderView = new CreditVoucherOrderView(voucher as POSApp.Data.DataModels.Voucher, ViewOptions.WeekView)
                {
                    Owner = Application.Current.MainWindow,
                };
                creditVoucherOrderView.ShowDialog();
            }
            if (this.IsMonthView)
            {
                var creditVoucherOrderView = new CreditVoucherOrderView(voucher as POSApp.Data.DataModels.Voucher, ViewOptions.MonthView)
                {
                    Owner = Application.Current.MainWindow,
                };
                creditVoucherOrderView.ShowDialog();
            }
            if (this.IsYearView)
            {
                var creditVoucherOrderView = new CreditVoucherOrderView(voucher as POSApp.Data.DataModels.Voucher, ViewOptions.YearView)
                {
                    Owner = Application.Current.MainWindow,
                };
                creditVoucherOrderView.ShowDialog();
            }
        }
        //Method to populate the Records 
        public void PopulateRecords(ViewOptions viewType)
        {
            // Sends two separate requests: statistics for the range chosen by viewType, and a
            // 50-record page of vouchers that is appended to VouchersList.
            IsBusy = true;
            this.SetStartEndDates(viewType);
            // Unlike the search path, "All" is passed through here as it is.
            if (SelectedVoucher == null)
            {
                VoucherType = null;
            }
            else
            {
                VoucherType = SelectedVoucher;
            }

            // The range fields come from SetStartEndDates, which has just run.
            var statisticsRequestBody = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                fromDate = fromDate,
                toDate = toDate
            };
            POSDataAccess.GetCreditVoucherSummaryStatistics(statisticsRequestBody, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    CreditVoucherStatisticsResponseBody record = JsonConvert.DeserializeObject<CreditVoucherStatisticsResponseBody>(xx.Content);
                    // Stats is replaced inside the callback without going through the dispatcher.
                    Stats = new ObservableCollection<CreditVoucherStatistics>(record.Record.CreditVouchersReport);
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });


            // This body carries no date or search keyword; only the club, page, type and page size
            // narrow the results.
            var requestBody = new
            {
                clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                page = CurrentPage,
                voucherType = VoucherType,
                pageSize=50,
                isSearch = true
            };
            POSDataAccess.GetCreditVoucherReportData(requestBody, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {                    
                    CreditVoucherResponseBody record = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.IsBusy = false;
                        // A null list gets a new collection and an existing one is appended to, so
                        // callers that want a replacement must empty it first, as GetPreviousPage
                        // does.
                        if (VouchersList == null)
                        {
                            VouchersList = new ObservableCollection<Voucher>(record.Record.ToList());
                        }
                        else
                        {
                            VouchersList.AddRange(record.Record.ToList());
                        }
                       
                     }));
                    // Assigned after the list update has been posted, and its setter recomputes
                    // both button visibilities.
                    TotalPages = record.TotalPages;

                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });
        }

        /// <summary>
        /// Works like PopulateRecords, but also sends SelectedDate with both requests, ignores
        /// failed statistics replies, and moves focus back to the search box after the records
        /// reply.
        /// </summary>
        public void PopulateRecordsOnClearSearch(ViewOptions viewType)
        {

            if (SelectedVoucher == null)
            {
                VoucherType = null;
            }
            else
            {
                VoucherType = SelectedVoucher;
            }
            IsBusy = true;
            this.SetStartEndDates(viewType);
            // Unlike PopulateRecords, the statistics body also includes SelectedDate.
            var statisticsRequestBody = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                fromDate = fromDate,
                toDate = toDate,
                SelectedDate = SelectedDate
            };
            POSDataAccess.GetCreditVoucherSummaryStatistics(statisticsRequestBody, (xx) =>
            {
                // The statistics response is parsed only when its status code is OK.
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var result = JsonConvert.DeserializeObject<CreditVoucherStatisticsResponseBody>(xx.Content);
                    Stats = new ObservableCollection<CreditVoucherStatistics>(result.Record.CreditVouchersReport);
                }
            });
            // Same shape as the PopulateRecords body, with SelectedDate added.
            var requestBody = new
            {
                clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                page = CurrentPage,
                voucherType = VoucherType,
                pageSize=50,
                SelectedDate = SelectedDate,
                isSearch = true
            };
            POSDataAccess.GetCreditVoucherReportData(requestBody, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    CreditVoucherResponseBody record = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.IsBusy = false;
                        // In edit mode the page replaces the list instead of being appended to it.
                        if (EditModeEnabled == true)
                        {
                            VouchersList = new ObservableCollection<Voucher>();
                        }
                        if (VouchersList == null)
                        {
                            VouchersList = new ObservableCollection<Voucher>(record.Record.ToList());
                        }
                        else
                        {
                            VouchersList.AddRange(record.Record.ToList());
                        }                      

                    })); TotalPages = record.TotalPages;

                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
                // Runs after every reply except Unauthorized, whether it succeeded or failed.
                SearchFocus = true;
            });
        }
        /// <summary>
        /// Sets StartDate and EndDate and the matching yyyy-MM-dd strings for the chosen view, with
        /// today as the end of every range.
        /// </summary>
        private void SetStartEndDates(ViewOptions viewType)
        {
            switch (viewType)
            {
                case ViewOptions.DayView:
                    this.StartDate = DateTime.Now;
                    this.EndDate = DateTime.Now;
                    this.fromDate = DateTime.Now.ToString("yyyy-MM-dd");
                    this.toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    break;
                case ViewOptions.WeekView:
                    // Six days back gives seven calendar dates, counting today.
                    this.StartDate = DateTime.Now.AddDays(-6);
                    this.EndDate = DateTime.Now;
                    this.toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    this.fromDate = (DateTime.Now.AddDays(-6)).ToString("yyyy-MM-dd");
                    break;
                case ViewOptions.MonthView:
                    // Thirty days back gives 31 calendar dates, counting today.
                    this.StartDate = DateTime.Now.AddDays(-30);
                    this.EndDate = DateTime.Now;
                    this.toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    this.fromDate = (DateTime.Now.AddDays(-30)).ToString("yyyy-MM-dd");
                    break;
                case ViewOptions.YearView:
                    // 364 days back gives 365 calendar dates, counting today.
                    this.StartDate = DateTime.Now.AddDays(-364);
                    this.EndDate = DateTime.Now;
                    this.toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    this.fromDate = (DateTime.Now.AddDays(-364)).ToString("yyyy-MM-dd");
                    break;
                // Both ends are set from a single read of the clock, so the two strings always
                // match.
                case ViewOptions.None:
                    this.StartDate = this.EndDate = DateTime.Now;
                    this.toDate = EndDate.ToString("yyyy-MM-dd");
                    this.fromDate = StartDate.ToString("yyyy-MM-dd");
                    break;
                // Any other option falls back to a today-only range, the same as DayView.
                default:
                    this.StartDate = DateTime.Now;
                    this.EndDate = DateTime.Now;
                    this.fromDate = DateTime.Now.ToString("yyyy-MM-dd");
                    this.toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    break;
            }
        }

        /// <summary>
        /// Only copies the selection into VoucherType and sends no request; the load methods work
        /// out VoucherType again on their next call.
        /// </summary>
        private void FilterVouchers(object filterSerachTerm)
        {
            VoucherType = SelectedVoucher;
        }

        /// <summary>
        /// Exports every matching voucher as a workbook. The body has no page or page size and sets
        /// isSearch to false, and it uses VoucherType as last stored rather than deriving it again
        /// from SelectedVoucher.
        /// </summary>
        private void ExportAllCreditVoucherReport()
        {
            if (!string.IsNullOrEmpty(this.SearchText))
            {
                var requestBody = new
                {
                    searchKeyWord = SearchText,
                    clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    voucherType = VoucherType,
                    SelectedDate = SelectedDate,
                    isSearch = false
                };
                GetDataToExportAllIntoExcel(requestBody);

            }
            else
            {
                var requestBody = new
                {
                    clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    voucherType = VoucherType,
                    SelectedDate = SelectedDate,
                    isSearch = false
                };
                GetDataToExportAllIntoExcel(requestBody);
            }
        }

        /// <summary>
        /// Fetches records for the given body and writes them to a workbook inside the callback.
        /// </summary>
        void GetDataToExportAllIntoExcel(object requestBody)
        {
            POSDataAccess.GetCreditVoucherReportData(requestBody, (xx) =>
            {
                // IsBusy is raised inside the callback, after the data has already come back, and
                // is cleared once the workbook is written or the export has failed.
                IsBusy = true;
                var items = new ObservableCollection<Voucher>();
                try
                {

                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        CreditVoucherResponseBody record = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                        // Telerik's CollectionExtensions.AddRange is called explicitly to fill the
                        // new collection.
                        Telerik.Windows.Controls.CollectionExtensions.AddRange(items, record.Record.ToList());
                        GenerateReportWithData(items);
                        IsBusy = false;
                    }
                    else
                    {
                        IsBusy = false;
                        MessageBox.Show("Something went wrong");
                    }
                }
                catch (Exception ex)
                {
                    // Catches deserialization and workbook errors, clears the busy flag and shows
                    // the exception text.
                    IsBusy = false;
                    MessageBox.Show(ex.Message);
                }
            });
        }
        /// <summary>
        /// Like the export above, but it uses the search-list endpoint and raises the busy flag
        /// before the request is sent.
        /// </summary>
        void GetSearchedCreditVouchersForExport(object requestBody1)
        {
            IsBusy = true;
            POSDataAccess.GetSearchCreditVoucherListData(requestBody1, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                ObservableCollection<Voucher> items = new ObservableCollection<Voucher>();
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    CreditVoucherResponseBody record = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                    Telerik.Windows.Controls.CollectionExtensions.AddRange(items, record.Record);
                    GenerateReportWithData(items);
                    IsBusy = false;
                }
                else
                {
                    IsBusy = false;
                    MessageBox.Show("Something went wrong");
                }
            });
        }
        /// <summary>
        /// A null collection writes nothing. Each voucher becomes a row of twelve fields, and the
        /// anonymous type's property names become the column names.
        /// </summary>
        void GenerateReportWithData(ObservableCollection<Voucher> collection)
        {
            if (collection != null)
            {
                ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(collection.Select(voucher => new
                {
                    Id = voucher.Id,
                    VoucherNumber = voucher.VoucherNumber ?? null,
                    VoucherType = voucher.VoucherType ?? null,
                    ClubVoucherType = voucher.ClubVoucherType ?? null,
                    CustomerId = voucher.CustomerId ?? null,
                    FirstName = voucher.FirstName ?? null,
                    LastName = voucher.LastName ?? null,
                    ValidityStartDate = voucher.ValidityStartDate != null ? ((DateTime)voucher.ValidityStartDate).ToString("dd MMM yyyy") : null,
                    ValidityEndDate = voucher.ValidityEndDate != null ? ((DateTime)voucher.ValidityEndDate).ToString("dd MMM yyyy") : null,
                    VoucherBalance = voucher.VoucherBalance ?? 0,
                    VoucherCurrentBalance = voucher.VoucherCurrentBalance ?? 0,
                    Status = voucher.Status
                }).ToList()), "Credit Vouchers", "CreditVouchers", "CreditVouchers");
            }
        }
        /// <summary>
        /// Turns a card swipe into a search. It takes the text before the first separator of the
        /// track data and uses it as the search text.
        /// </summary>
        void VoucherSwipeDetected(object sender, SwipeEventHandlerArguments e)
        {
            POSApp.DialogWindows.CardData cd = sender as POSApp.DialogWindows.CardData;
            string last4Digits = string.Empty;
            // Track 2 is preferred. Its text before '=' has leading spaces and any ';' removed;
            // the masked track 1 fallback uses the text before '^' with "%B" removed. If neither
            // is usable, the value stays empty.
            if (cd.IsHIDSwipeUsable())
            {
                last4Digits = cd.Track2.Split('=')[0];
                last4Digits = last4Digits.TrimStart();
                last4Digits = last4Digits.Replace(";", "");
            }
            else if (cd.IsHIDSwipeUsableMasked())
            {
                last4Digits = cd.Track1Masked.Split('^')[0];
                last4Digits = last4Digits.TrimStart();
                last4Digits = last4Digits.Replace("%B", "");
            }
            // OnClearSearch leaves SearchText as an empty string rather than null, so after a load
            // each swipe runs OnFilter with the extracted value, even an empty one.
            if (SearchText != null)
            {
                SearchFocus = true;
                SearchText = last4Digits;
                OnFilter();
            }
        }
        #region Excel Functions
        /// <summary>
        /// Opens the downloaded TSV in Excel and forces every column to be read as text.
        /// </summary>
        protected void OpenVouchersBulkExportInExcel(string filePath)
        {

            Microsoft.Office.Interop.Excel.Application excel;
            excel = new Microsoft.Office.Interop.Excel.Application();
            // Excel stays hidden with alerts off while the file loads and is shown only once the
            // text has been opened.
            excel.Visible = false;
            excel.DisplayAlerts = false;
            object misValue = System.Reflection.Missing.Value;

            // Here textFormat is the value 2, which formatAs pairs with each of the twelve column
            // indexes from 0 to 11 and passes as the field info.
            int textFormat = 2;
            object formatAs = new int[,] { { 0, textFormat }, { 1, textFormat }, { 2, textFormat }, { 3, textFormat }, { 4, textFormat }, { 5, textFormat }, { 6, textFormat }, { 7, textFormat }, { 8, textFormat }, { 9, textFormat }, { 10, textFormat }, { 11, textFormat } };

            // Arguments in order: 437 as the origin, start at row 1, delimited parsing, no text
            // qualifier, consecutive delimiters not merged, tab as the only delimiter, and
            // formatAs for the column formats.
            excel.Workbooks.OpenText(filePath, 437,
                1, Microsoft.Office.Interop.Excel.XlTextParsingType.xlDelimited, Microsoft.Office.Interop.Excel.XlTextQualifier.xlTextQualifierNone,
                 false, true, false, false, false, false, misValue, formatAs, misValue, misValue, misValue, misValue, misValue);
            excel.Visible = true;
        }
        #endregion
        /// <summary>
        /// Stops listening for swipes and drops the handler; the null check allows this to run when
        /// ViewLoaded never did.
        /// </summary>
        private void OnUnloaded()
        {
            if (multipleMTSCRAHandler != null)
            {
                multipleMTSCRAHandler.CloseCardSwipe();
                multipleMTSCRAHandler = null;
            }
        }
    }
}
