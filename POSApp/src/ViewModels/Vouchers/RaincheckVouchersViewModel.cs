/*
 * Backs a raincheck voucher list screen: it loads vouchers page by page from a REST endpoint, lets
 * the user search by typed text or by swiping a card, and opens view, edit, usage and delete
 * actions for a chosen voucher. Loading goes through PopulateRecords when no search text is set
 * and through FilterRecordsAndSearch when it is, and both write VouchersList, TotalPages,
 * CurrentPage and TotalVoucherAmount on the UI dispatcher. A card reader handler is created in
 * ViewLoaded and closed in OnUnloaded, and each swipe becomes search text that runs the same
 * filter path. Bulk import uploads a chosen file and shows per-row results, bulk export downloads
 * a server file, and the report export writes fetched records to Excel. Requests are keyed by the
 * selected course or its club, so ApplicationData.Instance.SelectedCourse has to be set before
 * loading.
 */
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
using POSApp.Handler;
using POSApp.Models;
using POSApp.Views.Reports;
using POSLink;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Vouchers
{
    /// <summary>
    /// MEF exports this view model under its own type, and NonShared gives every import a fresh
    /// instance, so paging, search state and the card reader handler belong to one screen and are
    /// not shared.
    /// </summary>
    [Export(typeof(RaincheckVouchersViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RaincheckVouchersViewModel : VouchersViewModelBase
    {
        private bool editModeEnabled;
        /// <summary>
        /// VouchersList may be null, and the loaders treat null as a signal to build a new
        /// collection instead of appending to the old one.
        /// </summary>
        private ObservableCollection<Voucher> _vouchers, _tempvouchers;
        private DateTime _startDate;
        private DateTime _endDate;
        private string fromDate;
        private string toDate;
        private string _searchText;
        private string _voucherType;
        private bool _isSearch;
        private bool searchFocus;
        private bool _shouldScrollToTop;
        private bool _IsBusy;
        private bool _IsDayView;
        private bool _IsWeekView;
        private bool _IsMonthView;
        private bool _IsYearView;
        private int _totalPages;
        private string _selectedPath;
        private bool isImportResponseOpen;
        private ObservableCollection<Voucher> successRecords;
        private ObservableCollection<FailedToUpload> failureData;
        private string successCount;
        private string failedCount;
        private DateTime _selectedDate;
        /// <summary>
        /// Holds the total reported by the server for the loaded result; it is never summed from
        /// the rows in the list.
        /// </summary>
        private decimal totalVoucherAmount;
        public ICommand ExportAllRaincheckVoucherReportCommand { get; set; }
        /// <summary>
        /// MEF fills these imported properties after the constructor has run, so the constructor
        /// cannot use them.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        public bool EditModeEnabled
        {
            get
            {
                return editModeEnabled;
            }
            set
            {

                editModeEnabled = value;
                this.RaisePropertyChanged("EditModeEnabled");
            }
        }
        /// <summary>
        /// PopulateRecords creates a fresh collection when this is null and appends when it is not,
        /// so setting it to null before a load replaces the shown rows instead of adding a page.
        /// </summary>
        public ObservableCollection<Voucher> VouchersList
        {
            get
            {
                return _vouchers;
            }
            set
            {

                _vouchers = value;
                this.RaisePropertyChanged("VouchersList");
            }
        }

        public ObservableCollection<Voucher> TempVouchersList
        {
            get
            {
                return _tempvouchers;
            }
            set
            {

                _tempvouchers = value;
                this.RaisePropertyChanged("TempVouchersList");
            }
        }

        public ICommand ViewLoadedCommand { get; set; }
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

        public ViewOptions ViewOption { get; set; }
        public MTSCRAHandler mTSCRAHandlerSearch { get; set; }

        public MultipleMTSCRAHandler multipleMTSCRAHandler { get; set; }

        public DateTime StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                _startDate = value;
                this.RaisePropertyChanged("StartDate");
            }
        }
        public DateTime EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                _endDate = value;
                this.RaisePropertyChanged("EndDate");
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                RaisePropertyChanged("SearchText");
            }
        }
        public string VoucherType
        {
            get { return _voucherType; }
            set
            {
                _voucherType = value;
                RaisePropertyChanged("VoucherType");
            }
        }

        public bool IsSearch
        {
            get { return _isSearch; }
            set
            {
                _isSearch = value;
                RaisePropertyChanged("IsSearch");
            }
        }

        public bool SearchFocus
        {
            get { return searchFocus; }
            set
            {
                searchFocus = value;
                RaisePropertyChanged("SearchFocus");
            }
        }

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

        public bool IsDayView
        {
            get { return _IsDayView; }
            set
            {
                _IsDayView = value;
                RaisePropertyChanged("IsDayView");
            }
        }

        public bool IsWeekView
        {
            get { return _IsWeekView; }
            set
            {
                _IsWeekView = value;
                RaisePropertyChanged("IsWeekView");
            }
        }

        public bool IsMonthView
        {
            get { return _IsMonthView; }
            set
            {
                _IsMonthView = value;
                RaisePropertyChanged("IsMonthView");
            }
        }

        public bool IsYearView
        {
            get { return _IsYearView; }
            set
            {
                _IsYearView = value;
                RaisePropertyChanged("IsYearView");
            }
        }
        /// <summary>
        /// Pages are 1-based. GetPreviousPage stops at 1, OnClearSearch resets to 1, and after
        /// every load the page number returned by the server overwrites this value.
        /// </summary>
        private int _currentPage = 1;
        public int TotalPages
        {
            get
            {
                return _totalPages;
            }
            set
            {

                _totalPages = value;
                this.RaisePropertyChanged("TotalPages");
            }
        }
        public int CurrentPage
        {
            get
            {
                return _currentPage;
            }
            set
            {

                _currentPage = value;
                this.RaisePropertyChanged("CurrentPage");
            }
        }

        public string SelectedPath
        {
            get { return _selectedPath; }
            set
            {
                _selectedPath = value;
                RaisePropertyChanged("SelectedPath");
            }
        }

        public bool IsImportResponseOpen
        {
            get
            {
                return isImportResponseOpen;
            }
            set
            {

                isImportResponseOpen = value;
                this.RaisePropertyChanged("IsImportResponseOpen");
            }
        }

        public ObservableCollection<Voucher> SuccessRecords
        {
            get { return successRecords; }
            set
            {
                successRecords = value;
                this.RaisePropertyChanged("SuccessRecords");
            }
        }

        public ObservableCollection<FailedToUpload> FailureData
        {
            get { return failureData; }
            set
            {
                failureData = value;
                this.RaisePropertyChanged("FailureData");
            }
        }

        public string SuccessCount
        {
            get { return successCount; }
            set
            {
                successCount = value;
                this.RaisePropertyChanged("SuccessCount");
            }
        }
        public string FailedCount
        {
            get { return failedCount; }
            set
            {
                failedCount = value;
                this.RaisePropertyChanged("FailedCount");
            }
        }
        /// <summary>
        /// Builds a new two-entry list on each get.
        /// </summary>
        public IList<string> Vouchers
        {
            get { return new List<string>() { "All", "Gift" }; }
        }

        public DateTime SelectedDate
        {
            get { return _selectedDate; }
            set
            {
                _selectedDate = value;
                this.RaisePropertyChanged("SelectedDate");
            }
        }

        public decimal TotalVoucherAmount
        {
            get { return totalVoucherAmount; }
            set
            {
                totalVoucherAmount = value;
                this.RaisePropertyChanged("TotalVoucherAmount");
            }
        }
        /// <summary>
        /// MEF calls this parameterless constructor when the type is imported.
        /// </summary>
        [ImportingConstructor]
        public RaincheckVouchersViewModel()
        {

            SearchText = string.Empty;
            // VoucherType goes into every list, search and export request, so it is set before
            // OnClearSearch queues the first load.
            VoucherType = "Raincheck";
            CurrentPage = 1;
            VouchersList = null;
            // OnClearSearch queues PopulateRecords on the dispatcher, so the first page starts
            // loading as soon as the view model exists, before ViewLoaded runs.
            OnClearSearch();
            SelectedDate = System.DateTime.Now;
            this.IsYearView = true;
            InitCommand();
            ViewCommand = new DelegateCommand<object>(this.OnView);
            EditCommand = new DelegateCommand<object>(this.OnEdit);
            DeleteCommand = new DelegateCommand<object>(this.OnDelete);
            UsageCommand = new DelegateCommand<object>(this.OnUsage);
            FilterCommand = new DelegateCommand(this.OnFilter);
            ClearSearchCommand = new DelegateCommand(this.OnClearSearch);
            UnloadedCommand = new DelegateCommand(this.OnUnloaded);

            // StartDate and EndDate are not part of any request built here; the date that is sent
            // is SelectedDate.
            StartDate = DateTime.Now;
            EndDate = DateTime.Now;
            OpenStatus = new DelegateCommand(this.OnOpenStatus);
            ExportAllRaincheckVoucherReportCommand = new DelegateCommand(ExportAllRaincheckVoucherReport);
        }
        /// <summary>
        /// Removal is handled by the base class; this passes the clicked row and null as the second
        /// argument.
        /// </summary>
        public void OnDelete(object parameter)
        {
            HandleRemoveVourcherIntention(parameter, null);
        }

        #region private method 
        /// <summary>
        /// Runs on each view load. When the list already holds rows, paging and search are reset
        /// and page 1 is reloaded. When it is null, the load queued by the constructor is still
        /// pending, so no second load is queued here.
        /// </summary>
        private void ViewLoaded()
        {

            this.IsYearView = true;
            if (VouchersList != null)
            {
                CurrentPage = 1;
                OnClearSearch();
            }

            // A new reader handler is created on every load. OnUsage calls OnUnloaded before
            // calling this method again, so the earlier handler is closed before this field is
            // overwritten.
            multipleMTSCRAHandler = new MultipleMTSCRAHandler();
            multipleMTSCRAHandler.MessageFromCardSwipeEvent += MessageFromCardSwipeEventRaised;
            multipleMTSCRAHandler.CardSwipeDetectedEventHandler += VoucherSwipeDetected;
            // Both events are subscribed before the reader is started.
            multipleMTSCRAHandler.InitiateCardSwipe();
            SearchFocus = true;
        }
        public void MessageFromCardSwipeEventRaised(Object sender, EventArgs args)
        {
            // Shows the sender's text form as the message.
            MessageBox.Show(sender.ToString());
        }

        void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(this.ViewLoaded);
            NextPageCommand = new DelegateCommand(NextPageCommandHandler);
            PreviousPageCommand = new DelegateCommand(PreviousPageCommandHandler);
            // These two commands use Telerik's DelegateCommand, whose handler takes the command
            // parameter as object; the other commands use Prism's.
            BulkImportVouchersCommand = new Telerik.Windows.Controls.DelegateCommand(OnBulkImportVouchers);
            BulkExportVouchersCommand = new Telerik.Windows.Controls.DelegateCommand(OnBulkExportVouchers);
        }

        /// <summary>
        /// Downloads a server-built export of this course's vouchers into the user's Downloads
        /// folder and then tries to open it in Excel. The busy flag stays set until the download
        /// completes, fails or is cancelled.
        /// </summary>
        private void OnBulkExportVouchers(object obj)
        {
            try
            {
                // With no selected course there is no id for the URL, so the export does nothing
                // and shows no message.
                if (ApplicationData.Instance.SelectedCourse == null)
                    return;

                string userProfilePath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                string pathDownload = Path.Combine(userProfilePath, "Downloads");

                // The file name is CreditVouchers_ followed by day, month, two-digit year, 12-hour
                // hour, minutes and seconds, with a .tsv extension, so two exports in the same
                // second share one name.
                pathDownload = pathDownload + "\\CreditVouchers_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".tsv";
                var courseId = ApplicationData.Instance.SelectedCourse.ID;
                // Course id and VoucherType travel in the query string, so the server limits the
                // export to this course and this voucher type.
                var url = RestConfig.EndPoint + RestConfig.BulkExportCreditVoucher + "?courseId=" + courseId + "&voucherType=" + VoucherType;

                IsBusy = true;
                // The WebClient is created and started on the UI dispatcher. The event-based
                // WebClient raises DownloadFileCompleted through the synchronization context
                // captured when the download starts, so the handler can set IsBusy and show
                // message boxes.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Sends the same three headers as PopulateRecords: API key, user token and POS
                    // version.
                    var webClient = new WebClient { Headers = { { RestConfig.ApiKey, RestConfig.ApiKeyValue }, { RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue }, { RestConfig.POSVersionKey, RestConfig.POSVersionValue } } };

                    webClient.DownloadFileCompleted += (sender, e) =>
                    {
                        IsBusy = false;
                        // Errors and cancellation both stop here, with IsBusy already cleared; the
                        // Excel step runs only after a complete download.
                        if (e.Error != null || e.Cancelled)
                        {
                            MessageBox.Show(e.Error != null ? e.Error.Message : "Export was cancelled.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                        AlertManager.ShowAlert("Export complete", "Fenvoria", 2000);
                        // Failing to open Excel does not mean the download failed, so this case
                        // gets its own informational message that names the saved path.
                        try
                        {
                            OpenVouchersBulkExportInExcel(pathDownload);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Although your export was downlaoded successfully to " + pathDownload + " , there was an error while opening the export in Excel.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    };
                    webClient.DownloadFileAsync(new System.Uri(url), pathDownload);

                }));
            }
            catch (Exception ex)
            {
                // Only errors raised while building the path or queuing the work end up here;
                // errors in the download itself arrive through DownloadFileCompleted.
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Lets the user pick a .tsv or .csv file, reads all of its bytes, checks the size against
        /// the configured limit, and uploads it with the course id. On success it shows the
        /// accepted and rejected rows and reloads the list.
        /// </summary>
        private void OnBulkImportVouchers(object obj)
        {
            try
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.DefaultExt = ".csv";
                dlg.Filter = "Excel files (.tsv, .csv) | *.tsv; *.csv;";
                // ShowDialog returns a nullable bool; cancelling or closing the dialog gives
                // false, and nothing else happens.
                if (dlg.ShowDialog() == true)
                {
                    string userInputPath = dlg.FileName;
                    SelectedPath = userInputPath;
                    FileStream fileStream = File.OpenRead(userInputPath);
                    byte[] fileContent = new byte[fileStream.Length];
                    // A file longer than Int32.MaxValue bytes makes Convert.ToInt32 throw
                    // OverflowException, which the outer catch shows as a message.
                    fileStream.Read(fileContent, 0, Convert.ToInt32(fileStream.Length));
                    var fileSizeInMB = CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(fileStream.Length));
                    var totalFileMBAllowed = CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));
                    // The limit is derived from ApplicationData.Instance.MaxAllowedContentLength
                    // through CommonFunctions, and an oversized file is rejected before any upload
                    // starts.
                    if (fileSizeInMB > totalFileMBAllowed)
                    {
                        fileStream.Close();
                        MessageBox.Show("File size must " + totalFileMBAllowed + " MB or below ");
                        return;
                    }
                    fileStream.Close();
                    // With no selected course this throws NullReferenceException, and the outer
                    // catch shows its message.
                    var courseId = ApplicationData.Instance.SelectedCourse.ID;
                    IsBusy = true;
                    // The callback gets the raw HTTP response; for the OK case all UI updates are
                    // moved onto the dispatcher.
                    POSDataAccess.BulkImportCreditVoucher(courseId, SelectedPath, fileContent, xx =>
                    {
                        if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                        {

                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                var response = JsonConvert.DeserializeObject<CreditVoucherImportResponseBody>(xx.Content);
                                // An OK response with Status false means the server rejected the
                                // import as a whole, so its Message token is shown instead of the
                                // results panel.
                                if (response.Status)
                                {
                                    SuccessRecords = new ObservableCollection<Voucher>(response.Record.Success);
                                    FailureData = new ObservableCollection<FailedToUpload>(response.Record.Failure);
                                    // Counts are stored as strings for display; three accepted
                                    // rows and one rejected row give "3" and "1".
                                    SuccessCount = SuccessRecords.Count().ToString();
                                    FailedCount = FailureData.Count().ToString();
                                    IsImportResponseOpen = true;
                                    // The list is reloaded from page 1 only when at least one
                                    // voucher was added.
                                    if (SuccessRecords.Count() > 0)
                                    {
                                        OnClearSearch();
                                    }

                                }
                                else
                                {
                                    MessageBox.Show(JObject.Parse(xx.Content).SelectToken("Message").Value<JValue>().ToString(), "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                                IsBusy = false;
                            }));
                        }
                        else
                        {
                            // For any non-OK status the busy flag is cleared here directly, and
                            // the generic message is shown first.
                            IsBusy = false;
                            MessageBox.Show("Something went wrong");
                            // The server's Message is shown only when the body is JSON that has one.
                            var message = !string.IsNullOrEmpty(xx.Content) && xx.ContentType?.Contains("json") == true ? JObject.Parse(xx.Content).SelectToken("Message") : null;
                            if (message != null)
                                MessageBox.Show(message.ToString(), "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                        }

                    });

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
            }

        }

        #endregion

        #region public method


        #region paginationmethods
        /// <summary>
        /// Advances CurrentPage without comparing it to TotalPages; after the load, the Page value
        /// returned by the server is written back. Without search text, PopulateRecords appends to
        /// the existing list, so going from page 1 with 50 rows to page 2 leaves 100 rows on
        /// screen.
        /// </summary>
        public void GetNextPage()
        {
            CurrentPage = CurrentPage + 1;
            // With search text set, the page goes through the search endpoint, which replaces the
            // list contents.
            if (!String.IsNullOrEmpty(SearchText))
            {
                FilterRecordsAndSearch(CurrentPage);
                return;
            }
            Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
            {
                await PopulateRecords();
            }));
        }

        public void GetPreviousPage()
        {
            // Page 1 is the floor, so Previous on the first page does nothing.
            if (CurrentPage <= 1)
                return;
            CurrentPage = CurrentPage - 1;
            if (!String.IsNullOrEmpty(SearchText))
            {
                FilterRecordsAndSearch(CurrentPage);
                return;
            }
            // Nulling the list makes PopulateRecords build a new collection, so going back shows
            // only that one page; from page 3, Previous shows the 50 rows of page 2.
            VouchersList = null;
            Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
            {
                await PopulateRecords();
            }));
        }
        #endregion
        #region button wise commands
        private void NextPageCommandHandler()
        {
            GetNextPage();
        }
        private void PreviousPageCommandHandler()
        {
            GetPreviousPage();
        }
        #endregion
        /// <summary>
        /// open status click
        /// </summary>
        public void OnOpenStatus()
        {
            foreach (Voucher vouc in VouchersList.Where(x => x.Status == "Open").ToList())
            {

            }
        }

        /// <summary>
        /// Resets to today's date, empty search text, page 1 and an empty list, then queues a fresh
        /// load. Clearing the search, saving an edit and a successful import all reload through
        /// this method.
        /// </summary>
        protected override void OnClearSearch()
        {
            this.SelectedDate = System.DateTime.Now;
            // Tells the view to scroll back to the top, since the whole list is being replaced.
            this.ShouldScrollToTop = true;
            SearchText = string.Empty;
            CurrentPage = 1;
            VouchersList = null;
            // The load is queued, not awaited, so this method returns before any records arrive.
            Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
            {
                await PopulateRecords();
            }));
        }

        /// <summary>
        /// Starts a new search at page 1. Setting IsSearch makes the first result page go into a
        /// new collection.
        /// </summary>
        private void OnFilter()
        {
            IsSearch = true;
            // Clears the shown rows at once so old results are not shown while the request is
            // running.
            VouchersList?.Clear();
            FilterRecordsAndSearch(1);
            SearchFocus = true;

        }


        /// <summary>
        /// Sends SelectedDate, SearchText, club id, VoucherType and the page number, with a page
        /// size of 50 to match PopulateRecords.
        /// </summary>
        private void FilterRecordsAndSearch(int pageNumber)
        {
            IsBusy = true;
            this.CurrentPage = pageNumber;
            var requestBody = new { date = SelectedDate, searchText = SearchText, clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, voucherType = VoucherType, page = CurrentPage, pageSize = 50 };

            POSDataAccess.GetSearchCreditVoucherListData(requestBody, (xx =>
            {
                // A 401 ends the session through LogoutonUnAuthorizedAccess and skips every list
                // update.
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The body is deserialized in the callback; only the collection and the bound
                    // properties are changed on the dispatcher.
                    CreditVoucherResponseBody resultNew = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        // The first page of a new search gets a new collection instance. IsSearch
                        // is cleared below, so later pages of the same search clear and refill
                        // that instance instead. A null list, e.g. after a clear, also gets a new
                        // collection.
                        if ((!String.IsNullOrEmpty(SearchText) && IsSearch) || VouchersList == null)
                        {
                            VouchersList = new ObservableCollection<Voucher>();
                        }
                        VouchersList.Clear();
                        // Unlike PopulateRecords, search results always replace the list, so each
                        // search page shows only its own rows.
                        Telerik.Windows.Controls.CollectionExtensions.AddRange(VouchersList, resultNew.Record.ToList());
                        TotalVoucherAmount = Convert.ToString(resultNew.Totals) != "" ? Convert.ToDecimal(resultNew.Totals) : 0;
                        IsSearch = false;
                        TotalPages = resultNew.TotalPages;
                        // The page number from the server replaces the one that was requested.
                        CurrentPage = resultNew.Page;
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
                // Runs for every status except 401, including right after the OK branch has queued
                // its dispatcher work.
                IsBusy = false;
            }));
        }
        /// <summary>
        /// Opens a modal popup owned by the main window. The argument is cast with as, so anything
        /// that is not a Voucher reaches the popup as null.
        /// </summary>
        private void OnView(object voucher)
        {
            ViewCreditVoucherPopup popup = new ViewCreditVoucherPopup(voucher as Voucher);
            popup.Owner = Application.Current.MainWindow;
            popup.ShowDialog();
        }

        private void OnEdit(object voucher)
        {
            EditCreditVoucherPopup popup = new EditCreditVoucherPopup(voucher as Voucher);
            popup.Owner = Application.Current.MainWindow;
            popup.ShowDialog();
            // Only an OK result from the edit popup reloads the list from page 1; any other result
            // leaves the list unchanged.
            if (popup.Result == System.Windows.MessageBoxResult.OK)
                OnClearSearch();
        }

        private void OnUsage(object voucher)
        {
            var popup = new VoucherLedgerView(voucher as Voucher)
            {
                Owner = Application.Current.MainWindow
            }.ShowDialog();

            // ShowDialog returns a nullable bool. When the ledger dialog closes with false, the
            // card reader is closed and the load sequence runs again, which also resets to page 1
            // when rows were shown. A null result does neither.
            if (popup == false)
            {
                OnUnloaded();
                ViewLoaded();
            }
        }


        /// <summary>
        /// Fetches one page through RestSharp and fills the list. The DispatcherOperation returned
        /// by BeginInvoke is awaited, so the returned task completes only after the list and totals
        /// are updated.
        /// </summary>
        public async Task PopulateRecords()
        {
            {
                IsBusy = true;

                // Sends the same fields as the search request to CreditVoucherListData. SearchText
                // is normally empty here, because callers in this class take the search path
                // whenever text is set.
                var requestBody = new { date = SelectedDate, searchText = SearchText, clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, page = CurrentPage, voucherType = VoucherType, pageSize = 50 };
                var result = new RestClient(RestConfig.EndPoint);
                var request = new RestRequest(RestConfig.CreditVoucherListData, Method.POST);
                string json = JsonConvert.SerializeObject(requestBody);
                // RestSharp uses the first argument as the body's content type when the parameter
                // type is RequestBody.
                request.AddParameter("application/json", json, ParameterType.RequestBody);   // adds JSON body
                request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
                request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
                request.AddHeader("Content-Type", "application/json");
                CancellationTokenSource source = new CancellationTokenSource();
                var clubDetailsResponseContent = (await result.ExecuteTaskAsync(request, source.Token)).Content;
                CreditVoucherResponseBody response = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(clubDetailsResponseContent);
                // Status 1 means success. A null response, such as one from empty content, or any
                // other status goes to the error branch.
                if (response != null && response.Status == 1)
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        // Null means a fresh start (a clear, or a backwards page step), so a new
                        // collection is built; otherwise the page is appended for forward paging.
                        if (VouchersList == null)
                        {
                            VouchersList = new ObservableCollection<Voucher>(response.Record.ToList());
                        }
                        else
                        {
                            Telerik.Windows.Controls.CollectionExtensions.AddRange(VouchersList, response.Record.ToList());
                        }
                        // A Totals value whose string form is empty gives 0; otherwise it is
                        // converted, so "125.50" becomes 125.50m.
                        TotalVoucherAmount = Convert.ToString(response.Totals) != "" ? Convert.ToDecimal(response.Totals) : 0;

                        TotalPages = response.TotalPages;
                        CurrentPage = response.Page;
                    }));
                }
                else
                {
                    IsBusy = false;
                    // The server's message is shown when present; a missing or whitespace message
                    // falls back to the generic text.
                    MessageBox.Show(string.IsNullOrWhiteSpace(response?.Message) ? "Something went wrong" : response.Message);
                }
            }

        }


        /// <summary>
        /// Report export uses the search endpoint when search text is set and the list endpoint
        /// otherwise. Neither request sends a page number, and both set shouldFetchAllRecord to
        /// false.
        /// </summary>
        void ExportAllRaincheckVoucherReport()
        {
            if (!String.IsNullOrEmpty(SearchText))
            {
                var requestBody1 = new { searchText = SearchText, clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, voucherType = VoucherType, date = SelectedDate, shouldFetchAllRecord = false };
                GetSearchedCreditVouchersForExport(requestBody1);
                return;
            }
            var requestBody = new { clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, voucherType = VoucherType, date = SelectedDate, shouldFetchAllRecord = false };
            GetDataToExportAllIntoExcel(requestBody);

        }
        /// <summary>
        /// IsBusy is set only once the response has arrived. A 401 logs out, and the try block
        /// turns parse or Excel errors into a message box.
        /// </summary>
        void GetDataToExportAllIntoExcel(object requestBody)
        {
            POSDataAccess.GetCreditVoucherListData(requestBody, xx =>
            {
                IsBusy = true;
                ObservableCollection<Voucher> MainList = new ObservableCollection<Voucher>();
                try
                {

                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        CreditVoucherResponseBody CollectionList = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                        // The records are copied into a new collection for the report, and the
                        // shown list is not changed.
                        Telerik.Windows.Controls.CollectionExtensions.AddRange(MainList, CollectionList.Record.ToList());

                        GenerateReportWithData(MainList);
                        IsBusy = false;
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }

                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            });
        }

        /// <summary>
        /// Same flow as the list export but through the search endpoint, with the busy flag set
        /// before the request goes out.
        /// </summary>
        void GetSearchedCreditVouchersForExport(object requestBody1)
        {
            IsBusy = true;
            POSDataAccess.GetSearchCreditVoucherListData(requestBody1, xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else
                {
                    ObservableCollection<Voucher> MainList = new ObservableCollection<Voucher>();

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        CreditVoucherResponseBody CollectionList = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                        Telerik.Windows.Controls.CollectionExtensions.AddRange(MainList, CollectionList.Record);

                        GenerateReportWithData(MainList);
                        IsBusy = false;
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                        return;
                    }
                }


            });
        }
        /// <summary>
        /// Projects each voucher to a flat anonymous row, so the sheet's columns and their order
        /// are exactly these properties. A null collection writes nothing.
        /// </summary>
        void GenerateReportWithData(ObservableCollection<Voucher> collection)
        {
            if (collection != null)
            {
                // The ?? null parts leave each value unchanged. The casts make CustomerId and
                // VoucherBalance nullable-typed columns, and dates use "dd MMM yyyy" (two-digit
                // day, short month name, four-digit year), with a null date staying null.
                var dataTable = ListToDatatableConvertUtility.ConvertToDataTable(collection.Select(voucher => new
                {
                    Id = voucher.Id,
                    VoucherNumber = voucher.VoucherNumber ?? null,
                    VoucherType = voucher.VoucherType ?? null,
                    ClubVoucherType = voucher.ClubVoucherType ?? null,
                    CustomerId = (long?)voucher.CustomerId ?? null,
                    FirstName = voucher.FirstName ?? null,
                    LastName = voucher.LastName ?? null,
                    ValidityStartDate = voucher.ValidityStartDate?.ToString("dd MMM yyyy") ?? null,
                    ValidityEndDate = voucher.ValidityEndDate?.ToString("dd MMM yyyy") ?? null,
                    VoucherBalance = (decimal?)voucher.VoucherBalance ?? null,
                    Status = voucher.Status
                }).ToList());

                ExcelUtility.WriteDataTableToExcel(dataTable, "Raincheck Vouchers", "RaincheckVouchers", "RaincheckVouchers");
            }
        }
        /// <summary>
        /// Turns a card swipe into a search. For track 2 data it keeps the part before '=' and
        /// removes the ';' start sentinel, so ";1234567890=rest" gives "1234567890". For masked
        /// track 1 data it keeps the part before '^' and removes "%B".
        /// </summary>
        private void VoucherSwipeDetected(Object sender, SwipeEventHandlerArguments e)
        {
            // The reader passes the card data as sender; if that is not CardData, the cast gives
            // null.
            CardData data = sender as CardData;
            string parsedSearch = "";
            if (data.IsHIDSwipeUsable())
            {
                parsedSearch = data.Track2.Split('=')[0];
                parsedSearch = parsedSearch.TrimStart();
                parsedSearch = parsedSearch.Replace(";", "");
            }
            else if (data.IsHIDSwipeUsableMasked())
            {
                parsedSearch = data.Track1Masked.Split('^')[0];
                parsedSearch = parsedSearch.TrimStart();
                parsedSearch = parsedSearch.Replace("%B", "");
            }
            // When neither track form is usable, parsedSearch stays empty and the filter runs with
            // empty text. SearchText is set to an empty string in the constructor, so this check
            // normally passes.
            if (SearchText != null)
            {
                SearchFocus = true;
                SearchText = parsedSearch;
                OnFilter();
            }
        }

        /// <summary>
        /// Closes the reader and drops the reference so ViewLoaded can create a new one; when no
        /// handler exists, this does nothing.
        /// </summary>
        private void OnUnloaded()
        {

            if (multipleMTSCRAHandler != null)
            {
                multipleMTSCRAHandler.CloseCardSwipe();
                multipleMTSCRAHandler = null;
            }

        }
        #endregion
    }
}
