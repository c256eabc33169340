/*
 * Shows the selected course's award vouchers one page at a time and lets the user search them by
 * typing or by swiping a card, open view, edit and ledger dialogs, bulk import and export voucher
 * files, and export the list to Excel. The constructor resets state and queues a first load
 * through OnClearSearch. Paging then sends each request either to FilterRecordsAndSearch, when
 * SearchText is non-empty, or to PopulateRecords. Server callbacks post their list changes to the
 * UI dispatcher, and all paths share VouchersList, CurrentPage, TotalPages and IsBusy. The view
 * must run ViewLoadedCommand to start the card-swipe handler and UnloadedCommand to close it.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Win32;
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
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.IO;
using System.Threading;
using POSApp.Handler;
using System.Windows.Threading;
using Newtonsoft.Json.Converters;
using System.Net.NetworkInformation;
using static Telerik.Windows.Controls.CollectionExtensions;
using POSApp.Behaviours;

namespace POSApp.ViewModels.Vouchers
{
    /// <summary>
    /// A NonShared MEF part, so each import of this view model gets a new instance with its own
    /// list, paging and swipe state.
    /// </summary>
    [Export(typeof(AwardVouchersViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AwardVouchersViewModel : VouchersViewModelBase
    {
        /// <summary>
        /// The importing constructor takes no parameters, so MEF fills the [Import] properties
        /// RegionManager and ServiceLocator only after it returns; nothing in the constructor can
        /// use them.
        /// </summary>
        [ImportingConstructor]
        public AwardVouchersViewModel()
        {
            this.SearchText = string.Empty;
            // "Award" goes into every list, search and bulk-export request as VoucherType, so this
            // view only asks the server for that voucher type.
            this.VoucherType = "Award";
            CurrentPage = 1;
            VouchersList = null;
            // OnClearSearch only queues PopulateRecords on the dispatcher, so the first load runs
            // after construction finishes. By then ApplicationData.Instance.SelectedCourse must
            // have a Club, because the request reads its ClubId.
            OnClearSearch();
            this.SelectedDate = DateTime.Now;
            this.IsYearView = true;
            // InitCommand creates the load, paging and bulk import/export commands; the row and
            // filter commands are built just below.
            InitCommand();

            // Row commands pass the bound row as an object, and each handler casts it with "as
            // Voucher", so a non-Voucher parameter reaches the popup as null.
            this.ViewCommand = new DelegateCommand<object>(this.OnView);
            this.EditCommand = new DelegateCommand<object>(this.OnEdit);
            this.DeleteCommand = new DelegateCommand<object>(this.OnDelete);
            this.UsageCommand = new DelegateCommand<object>(this.OnUsage);
            this.FilterCommand = new DelegateCommand(this.OnFilter);
            this.ClearSearchCommand = new DelegateCommand(this.OnClearSearch);
            // Getter-only, so this command can only be assigned here in the constructor.
            UnloadedCommand = new DelegateCommand(OnUnloaded);
            this.StartDate = DateTime.Now;
            this.EndDate = DateTime.Now;

            this.OpenStatus = new DelegateCommand(this.OnOpenStatus);
            this.ExportAllAwardVoucherReportCommand = new DelegateCommand(this.ExportAllAwardVoucherReport);
        }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        public ICommand ExportAllAwardVoucherReportCommand { get; set; }

        public MTSCRAHandler mTSCRAHandlerSearch { get; set; }

        /// <summary>
        /// Created fresh on each ViewLoaded with swipe and message events attached; OnUnloaded
        /// closes it and sets it to null.
        /// </summary>
        public MultipleMTSCRAHandler multipleMTSCRAHandler { get; set; }

        /// <summary>
        /// When true, PopulateRecordsOnClearSearch replaces the list with the fetched page instead
        /// of appending to it.
        /// </summary>
        private bool editModeEnabled = false;
        public bool EditModeEnabled
        {
            get
            {
                return this.editModeEnabled;
            }

            set
            {
                this.editModeEnabled = value;
                this.RaisePropertyChanged(nameof(EditModeEnabled));
            }
        }

        /// <summary>
        /// A null list means "load from scratch": PopulateRecords and PopulateRecordsOnClearSearch
        /// then build a new collection from the response. OnClearSearch and GetPreviousPage set it
        /// to null on purpose to get a replacement instead of appended rows.
        /// </summary>
        private ObservableCollection<Data.DataModels.Voucher> _vouchers;
        public ObservableCollection<Data.DataModels.Voucher> VouchersList
        {
            get { return _vouchers; }

            set
            {
                _vouchers = value;
                this.RaisePropertyChanged(nameof(VouchersList));
            }
        }

        private ObservableCollection<Data.DataModels.Voucher> _tempvouchers;
        public ObservableCollection<Data.DataModels.Voucher> TempVouchersList
        {
            get { return _tempvouchers; }

            set
            {
                _tempvouchers = value;
                this.RaisePropertyChanged(nameof(TempVouchersList));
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

        private DateTime _startDate;
        public DateTime StartDate
        {
            get
            {
                return _startDate;
            }

            set
            {
                _startDate = value;
                RaisePropertyChanged(nameof(StartDate));
            }
        }
        private DateTime _endDate;
        public DateTime EndDate
        {
            get
            {
                return _endDate;
            }

            set
            {
                _endDate = value;
                RaisePropertyChanged(nameof(EndDate));
            }
        }

        private string fromDate;
        private string toDate;

        private string _searchText;
        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                _searchText = value;
                this.RaisePropertyChanged(nameof(SearchText));
            }
        }

        private string _voucherType;
        public string VoucherType
        {
            get
            {
                return _voucherType;
            }
            set
            {
                _voucherType = value;
                this.RaisePropertyChanged(nameof(VoucherType));
            }
        }


        /// <summary>
        /// OnFilter sets this to true so FilterRecordsAndSearch swaps in a new collection; the
        /// search callback sets it back to false once results arrive.
        /// </summary>
        private bool _isSearch;
        public bool IsSearch
        {
            get { return _isSearch; }
            set
            {
                _isSearch = value;
                RaisePropertyChanged(nameof(IsSearch));
            }
        }

        /// <summary>
        /// Set to true after a load, a filter and a card swipe. Nothing in this class sets it back
        /// to false.
        /// </summary>
        private bool searchFocus = false;
        public bool SearchFocus
        {
            get
            {
                return this.searchFocus;
            }
            set
            {
                this.searchFocus = value;
                this.RaisePropertyChanged(nameof(SearchFocus));
            }
        }

        /// <summary>
        /// Set to true whenever the list restarts from page 1; nothing here resets it.
        /// </summary>
        private bool _shouldScrollToTop;
        public bool ShouldScrollToTop
        {
            get { return _shouldScrollToTop; }
            set
            {
                _shouldScrollToTop = value;
                RaisePropertyChanged(nameof(ShouldScrollToTop));
            }
        }

        /// <summary>
        /// Written both on the UI thread and inside data-access callbacks, and often cleared twice
        /// for one request: once in the callback and again in the dispatched update.
        /// </summary>
        private bool _IsBusy;
        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }

        private bool _IsDayView;
        public bool IsDayView
        {
            get { return _IsDayView; }
            set
            {
                _IsDayView = value;
                RaisePropertyChanged(nameof(IsDayView));
            }
        }

        private bool _IsWeekView;
        public bool IsWeekView
        {
            get { return _IsWeekView; }
            set
            {
                _IsWeekView = value;
                RaisePropertyChanged(nameof(IsWeekView));
            }
        }

        private bool _IsMonthView;
        public bool IsMonthView
        {
            get { return _IsMonthView; }
            set
            {
                _IsMonthView = value;
                RaisePropertyChanged(nameof(IsMonthView));
            }
        }

        /// <summary>
        /// The constructor and ViewLoaded set this to true; the day, week and month flags above are
        /// not changed anywhere in this class.
        /// </summary>
        private bool _IsYearView;
        public bool IsYearView
        {
            get { return _IsYearView; }
            set
            {
                _IsYearView = value;
                RaisePropertyChanged(nameof(IsYearView));
            }
        }

        /// <summary>
        /// Taken from the server's TotalPages in every list or search response.
        /// </summary>
        private int _totalPages;

        public int TotalPages
        {
            get { return _totalPages; }
            set
            {
                _totalPages = value;
                RaisePropertyChanged(nameof(TotalPages));
            }
        }


        /// <summary>
        /// Paging changes this before a request so the request carries the new page. Each
        /// successful response then overwrites it with response.Page, so the server's page number
        /// wins.
        /// </summary>
        private int _currentPage = 1;
        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                RaisePropertyChanged(nameof(CurrentPage));

            }
        }
        /// <summary>
        /// Holds the path of the last file picked for bulk import; it is also passed to
        /// BulkImportCreditVoucher with the file bytes.
        /// </summary>
        private string _selectedPath;
        public string SelectedPath
        {
            get
            {
                return _selectedPath;
            }
            set
            {
                _selectedPath = value;
                this.RaisePropertyChanged(nameof(SelectedPath));
            }
        }

        /// <summary>
        /// Sent as SearchDate in list, search and export requests, and reset to the current time by
        /// OnClearSearch.
        /// </summary>
        private DateTime _selectedDate;
        public DateTime SelectedDate
        {
            get
            {
                return _selectedDate;
            }
            set
            {
                _selectedDate = value;
                this.RaisePropertyChanged(nameof(SelectedDate));
            }
        }

        /// <summary>
        /// Set to true after a successful import so the success and failure results can be shown.
        /// </summary>
        private bool isImportResponseOpen;
        public bool IsImportResponseOpen
        {
            get { return isImportResponseOpen; }
            set
            {
                isImportResponseOpen = value;
                RaisePropertyChanged(nameof(IsImportResponseOpen));
            }
        }

        private ObservableCollection<Voucher> successRecords;
        public ObservableCollection<Voucher> SuccessRecords
        {
            get { return successRecords; }
            set
            {
                successRecords = value;
                RaisePropertyChanged(nameof(SuccessRecords));
            }
        }

        private ObservableCollection<FailedToUpload> failureData;
        public ObservableCollection<FailedToUpload> FailureData
        {
            get { return failureData; }
            set
            {
                failureData = value;
                RaisePropertyChanged(nameof(FailureData));
            }
        }

        /// <summary>
        /// Counts are kept as strings, built from the sizes of SuccessRecords and FailureData after
        /// an import.
        /// </summary>
        private string successCount;
        public string SuccessCount
        {
            get { return successCount; }
            set { successCount = value; RaisePropertyChanged(nameof(SuccessCount)); }
        }

        private string failedCount;
        public string FailedCount
        {
            get { return failedCount; }
            set { failedCount = value; RaisePropertyChanged(nameof(FailedCount)); }
        }

        /// <summary>
        /// A new two-item list is built on every read.
        /// </summary>
        public IList<string> Vouchers
        {
            get
            {
                return new List<string>() {
                    "All",
                    "Gift"
                };
            }
        }

        /// <summary>
        /// Filled from response.Totals. Convert.ToString turns a null Totals into "", so null or
        /// empty totals show as 0; for example, "125.50" becomes 125.50m.
        /// </summary>
        private decimal totalVoucherAmount;
        public decimal TotalVoucherAmount
        {
            get
            {
                return totalVoucherAmount;
            }
            set
            {
                totalVoucherAmount = value;
                RaisePropertyChanged(nameof(TotalVoucherAmount));
            }
        }

        /// <summary>
        /// Passes the row to the base class's HandleRemoveVourcherIntention with null as its second
        /// argument.
        /// </summary>
        public void OnDelete(object parameter)
        {
            HandleRemoveVourcherIntention(parameter, null);
        }

        /// <summary>
        /// The first load comes from the constructor. If a list already exists when the view loads
        /// again, the view goes back to page 1 and reloads through OnClearSearch.
        /// </summary>
        private void ViewLoaded()
        {
            IsYearView = true;
           
            if (VouchersList != null)
            {
                CurrentPage = 1;
                OnClearSearch();
            }

            // A new swipe handler is created on every load and its two events are attached before
            // InitiateCardSwipe, so no swipe is missed between starting and subscribing.
            multipleMTSCRAHandler = new MultipleMTSCRAHandler();
            multipleMTSCRAHandler.MessageFromCardSwipeEvent += MessageFromCardSwipeEventRaised;
            multipleMTSCRAHandler.CardSwipeDetectedEventHandler += VoucherSwipeDetected;
            multipleMTSCRAHandler.InitiateCardSwipe();
            SearchFocus = true;
        }

        /// <summary>
        /// Shows the sender's text as the message; the event arguments are ignored.
        /// </summary>
        public void MessageFromCardSwipeEventRaised(Object sender, EventArgs args)
        {
            MessageBox.Show(sender.ToString());
        }

        /// <summary>
        /// The bulk commands use Telerik's DelegateCommand, which passes an object parameter; that
        /// is why both bulk handlers take an object they ignore.
        /// </summary>
        private void InitCommand()
        {
            this.ViewLoadedCommand = new DelegateCommand(this.ViewLoaded);
            this.NextPageCommand = new DelegateCommand(this.NextPageCommandHandler);
            this.PreviousPageCommand = new DelegateCommand(this.PreviousPageCommandHandler);
            this.BulkImportVouchersCommand = new Telerik.Windows.Controls.DelegateCommand(OnBulkImportVouchers);
            this.BulkExportVouchersCommand = new Telerik.Windows.Controls.DelegateCommand(OnBulkExportVouchers);
        }

        /// <summary>
        /// Downloads the server's bulk export of this voucher type into the user's Downloads
        /// folder, then tries to open it. The busy flag stays on until the download reports
        /// completion.
        /// </summary>
        private void OnBulkExportVouchers(object obj)
        {
            string pathDownload;
            string url;

            try
            {
                // With no course selected it returns quietly, before IsBusy is set.
                if (ApplicationData.Instance.SelectedCourse == null)
                {
                    return;
                }

                string dirPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                pathDownload = Path.Combine(dirPath, "Downloads");
                // The file name is "CreditVouchers_" plus a timestamp in the format ddMMyyhhmmss
                // (day, month, two-digit year, then 12-hour time with no AM/PM marker) and a .tsv
                // extension.
                pathDownload = pathDownload + "\\CreditVouchers_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".tsv";
                long clubId = ApplicationData.Instance.SelectedCourse.ID;
                // The query uses SelectedCourse.ID as courseId, while list and search requests
                // send SelectedCourse.Club.ClubId.
                url = RestConfig.EndPoint + RestConfig.BulkExportCreditVoucher + "?courseId=" + clubId + "&voucherType=" + this.VoucherType;

                IsBusy = true;
                // The outer try/catch only covers building the path and URL. The WebClient work
                // runs later in the queued action, so exceptions thrown there are outside that
                // catch.
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    WebClient client = new WebClient();
                    // The same three headers (API key, user token, POS version) that
                    // PopulateRecords adds to its request.
                    client.Headers = new WebHeaderCollection {
                        { RestConfig.ApiKey, RestConfig.ApiKeyValue },
                        { RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue },
                        { RestConfig.POSVersionKey, RestConfig.POSVersionValue }
                    };
                    // The WebClient is started from the UI thread, so this completion handler runs
                    // there too, which lets it touch IsBusy and show dialogs directly.
                    client.DownloadFileCompleted += new AsyncCompletedEventHandler((sender, e) =>
                    {
                        IsBusy = false;
                        // IsBusy is cleared before this check, so errors and cancellations also
                        // end the busy state.
                        if (e.Error != null || e.Cancelled)
                        {
                            MessageBox.Show(e.Error != null ? e.Error.Message : "Export was cancelled.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                        AlertManager.ShowAlert("Export complete", "Fenvoria", 2000);

                        try
                        {
                            // If opening the file fails, the user is only told where the
                            // downloaded file is; the download itself still counts as done.
                            OpenVouchersBulkExportInExcel(pathDownload);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Although your export was downlaoded successfully to " + pathDownload + " , there was an error while opening the export in Excel.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    });
                    client.DownloadFileAsync(new Uri(url), pathDownload);
                }));
            } catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Lets the user pick a .tsv or .csv file, reads all of it into memory, checks its size
        /// against ApplicationData.Instance.MaxAllowedContentLength, then uploads the bytes for the
        /// selected course.
        /// </summary>
        private void OnBulkImportVouchers(object obj)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.DefaultExt = ".csv";
                openFileDialog.Filter = "Excel files (.tsv, .csv) | *.tsv; *.csv;";

                if (openFileDialog.ShowDialog() == true)
                {
                    string filename = openFileDialog.FileName;
                    SelectedPath = filename;
                    FileStream fileStream = File.OpenRead(filename);
                    var content = new byte[fileStream.Length];
                    // The length is converted to int for Read, so a file longer than int.MaxValue
                    // bytes throws here and the outer catch shows the message.
                    fileStream.Read(content, 0, Convert.ToInt32(fileStream.Length));

                    decimal megaBytes = CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(fileStream.Length));
                    decimal assignedKiloBytes = CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));
                    // Both sizes come from CommonFunctions conversions. When the check fails, the
                    // method returns before anything is uploaded.
                    if (megaBytes > assignedKiloBytes)
                    {
                        MessageBox.Show("File size must " + assignedKiloBytes + " MB or below ");
                        return;
                    }
                    fileStream.Close();
                    // A null SelectedCourse throws here; the outer catch shows it as an
                    // information message.
                    long clubId = ApplicationData.Instance.SelectedCourse.ID;
                    IsBusy = true;
                    // The callback's thread is not known here. The OK branch posts its work to the
                    // dispatcher, while the non-OK branch sets IsBusy and shows messages on
                    // whatever thread runs the callback.
                    POSDataAccess.BulkImportCreditVoucher(clubId, SelectedPath, content, (xx) =>
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                var response = JsonConvert.DeserializeObject<CreditVoucherImportResponseBody>(xx.Content);
                                // On success the success and failure rows are copied into the
                                // result collections and the dialog flag is set. The voucher list
                                // reloads from page 1 only if at least one row was imported; for
                                // example, 3 successes and 2 failures give "3" and "2", then a
                                // reload.
                                if (response.Status == true)
                                {
                                    SuccessRecords = new ObservableCollection<Voucher>(response.Record.Success);
                                    FailureData = new ObservableCollection<FailedToUpload>(response.Record.Failure);
                                    SuccessCount = SuccessRecords.Count().ToString();
                                    FailedCount = FailureData.Count().ToString();
                                    IsImportResponseOpen = true;
                                    if (SuccessRecords.Count() > 0)
                                    {
                                        OnClearSearch();
                                    }
                                }
                                else
                                {
                                    // When the import reports failure, the server's top-level
                                    // "Message" string is shown.
                                    MessageBox.Show(((Newtonsoft.Json.Linq.JValue)JObject.Parse(xx.Content).SelectToken("Message")).Value.ToString(), "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                                IsBusy = false;

                            }));
                        }
                        else
                        {
                            IsBusy = false;
                            MessageBox.Show("Something went wrong");
                            // The body is parsed for "Message" only if it starts with "{" after
                            // leading whitespace, so a non-JSON error body only produces the
                            // generic message.
                            if (xx.Content.TrimStart().StartsWith("{"))
                            {
                                MessageBox.Show(((Newtonsoft.Json.Linq.JValue)JObject.Parse(xx.Content).SelectToken("Message")).Value.ToString(), "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                    });

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Increments the page before loading it. With search text, the search results replace the
        /// rows. Without it, PopulateRecords appends because the list is not null and the page is
        /// not 1; for example, going from page 2 to page 3 adds up to 50 rows after the 100 already
        /// shown.
        /// </summary>
        public void GetNextPage()
        {
            CurrentPage = CurrentPage + 1;
            if (!string.IsNullOrEmpty(SearchText))
            {
                FilterRecordsAndSearch(CurrentPage);
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(async () =>
               {
                   await PopulateRecords();
               }));
            }
        }

        public void GetPreviousPage()
        {
            // Same flow as GetNextPage, except that in the unfiltered path the list is cleared
            // first, so the earlier page replaces the rows shown.
            if (CurrentPage <= 1)
            {
                return;
            }
            CurrentPage = CurrentPage - 1;
            if (!string.IsNullOrEmpty(SearchText))
            {
                FilterRecordsAndSearch(CurrentPage);
            }
            else
            {
                // A null list makes PopulateRecords build a new collection holding only the
                // requested page; going back from page 3 to page 2 shows just page 2's rows.
                VouchersList = null;
                Application.Current.Dispatcher.BeginInvoke((Action)(async () =>
                {
                    await PopulateRecords();
                }));
            }
        }

        private void NextPageCommandHandler()
        {
            this.GetNextPage();
        }

        private void PreviousPageCommandHandler()
        {
            this.GetPreviousPage();
        }

        public void OnOpenStatus()
        {
            foreach (var item in VouchersList.Where(x => x.Status == "Open").ToList())
            {
            }
        }

        /// <summary>
        /// Overrides the base reset: it moves the date back to now, clears the search text, goes to
        /// page 1 and drops the list, then queues a full reload. The queued async lambda is not
        /// awaited, so callers such as OnEdit and the import callback return before the new rows
        /// arrive.
        /// </summary>
        protected override void OnClearSearch()
        {
            SelectedDate = DateTime.Now;
            this.ShouldScrollToTop = true;
            this.SearchText = string.Empty;
            CurrentPage = 1;
            VouchersList = null;
            Application.Current.Dispatcher.BeginInvoke((Action)(async () =>
            {
                await PopulateRecords();
            }));
        }

        /// <summary>
        /// Restarts at page 1 with an empty collection, not null, so PopulateRecordsOnClearSearch
        /// appends the first page to that empty list unless EditModeEnabled swaps it out first.
        /// </summary>
        private void PopulaterecordonEdit()
        {
            this.ShouldScrollToTop = true;
            this.SearchText = string.Empty;
            CurrentPage = 1;
            VouchersList = new ObservableCollection<Data.DataModels.Voucher>();
            PopulateRecordsOnClearSearch();
        }

        /// <summary>
        /// IsSearch makes the search callback replace the collection, and the null-conditional
        /// Clear covers a list that has not loaded yet. A new filter always starts at page 1.
        /// </summary>
        private void OnFilter()
        {
            IsSearch = true;
            VouchersList?.Clear();
            this.FilterRecordsAndSearch(1);
            SearchFocus = true;
        }

        /// <summary>
        /// CurrentPage is set before the anonymous request object is built, because that object
        /// reads the property. The request carries date, text, club, type, page and a limit of 50
        /// rows.
        /// </summary>
        private void FilterRecordsAndSearch(int pageNumber)
        {
            IsBusy = true;
            this.CurrentPage = pageNumber;
            POSDataAccess.GetSearchCreditVoucherListData(
                    new
                    {
                        SearchDate = SelectedDate,
                        Searchtext = this.SearchText,
                        ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                        VoucherType,
                        CurrentPage,
                        RecordLimit = 50
                    },
                    (xx) =>
                    {
                        // An unauthorized response logs out without clearing IsBusy in this
                        // branch.
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                        }
                        else
                        {
                            if (xx.StatusCode == HttpStatusCode.OK)
                            {
                                var response = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    IsBusy = false;

                                    // While searching, a new collection is created, and Clear runs
                                    // in every case, so search results always replace the rows
                                    // instead of adding to them, unlike unfiltered paging.
                                    if (VouchersList == null || (!string.IsNullOrEmpty(SearchText) && IsSearch))
                                    {
                                        this.VouchersList = new ObservableCollection<Voucher>();
                                    }

                                    VouchersList.Clear();

                                    VouchersList.AddRange(response.Record.ToList());

                                    TotalVoucherAmount = Convert.ToString(response.Totals) != "" ? Convert.ToDecimal(response.Totals) : 0m;
                                    IsSearch = false;
                                    TotalPages = response.TotalPages;
                                    CurrentPage = response.Page;
                                }));
                            }
                            else
                            {
                                MessageBox.Show("Something went wrong");
                            }
                            // This runs as soon as the update is queued, so IsBusy may go false
                            // before the dispatched action has filled the list; the action clears
                            // it again anyway.
                            IsBusy = false;
                        }
                    });
        }

        /// <summary>
        /// Opens the voucher's details as a modal dialog owned by the main window; the list is not
        /// reloaded afterwards.
        /// </summary>
        private void OnView(object voucher)
        {
            var window = new ViewCreditVoucherPopup(voucher as Voucher)
            {
                Owner = Application.Current.MainWindow
            };

            window.ShowDialog();
        }

        private void OnEdit(object voucher)
        {
            var window = new EditCreditVoucherPopup(voucher as Voucher)
            {
                Owner = Application.Current.MainWindow
            };

            window.ShowDialog();
            // Only an OK result from the edit popup triggers a reload from page 1; any other
            // result keeps the current rows.
            if (window.Result == System.Windows.MessageBoxResult.OK)
            {
                OnClearSearch();
            }
        }

        private void OnUsage(object voucher)
        {
            var window = new VoucherLedgerView(voucher as Voucher)
            {
                Owner = Application.Current.MainWindow
            };

            var reload = window.ShowDialog();

            // A WPF dialog closed without setting DialogResult returns false, so an ordinary close
            // reloads. A null result does not. The call is not awaited, and it reloads from page 1,
            // replacing the existing rows.
            if (reload == false)
            {
                CurrentPage = 1;
                PopulateRecords();
            }
        }

        /// <summary>
        /// Posts the current date, search text, club, page, type and a 50-row limit as JSON through
        /// RestSharp, then merges the returned page into VouchersList on the UI thread. Success
        /// means a deserialized body with Status equal to 1.
        /// </summary>
        public async Task PopulateRecords()
        {
            IsBusy = true;

            var request = new
            {
                SearchDate = SelectedDate,
                SearchText,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                CurrentPage,
                VoucherType,
                RecordLimit = 50
            };

            // A new RestClient and request are built on every call; the cancellation token is
            // never cancelled, so the call runs until the server answers.
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest restRequest = new RestRequest(RestConfig.CreditVoucherListData, Method.POST);
            string jsonResult = JsonConvert.SerializeObject(request);
            restRequest.AddParameter("application/json", jsonResult, ParameterType.RequestBody);
            restRequest.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            restRequest.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            restRequest.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            restRequest.AddHeader("Content-Type", "application/json");
            CancellationTokenSource tokenSource2 = new CancellationTokenSource();
            var restResponse = await client.ExecuteTaskAsync(restRequest, tokenSource2.Token);
            // An unauthorized response clears the busy flag and logs out, and nothing is
            // deserialized.
            if (restResponse.StatusCode == HttpStatusCode.Unauthorized)
            {
                IsBusy = false;
                LogoutonUnAuthorizedAccess();
                return;
            }
            var response = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(restResponse.Content);
            if (response != null && response.Status == 1)
            {

                // Awaiting the DispatcherOperation keeps the task running until the list update
                // has actually run on the UI thread.
                await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    IsBusy = false;

                    // Merge rule: a null list becomes a new collection of this page; an existing
                    // list is cleared only on page 1 and then gets the page appended. So pages 1,
                    // 2 and 3 loaded in turn build up to 150 rows.
                    if (VouchersList == null)
                    {
                        VouchersList = new ObservableCollection<Data.DataModels.Voucher>(response.Record.ToList());
                    }
                    else
                    {
                        if (CurrentPage == 1)
                        {
                            VouchersList.Clear();
                        }
                        VouchersList.AddRange(response.Record.ToList());
                    }
                    TotalVoucherAmount = Convert.ToString(response.Totals) != "" ? Convert.ToDecimal(response.Totals) : 0m;
                    TotalPages = response.TotalPages;
                    CurrentPage = response.Page;
                }));

            }
            else
            {
                IsBusy = false;
                // A body that deserializes to null, or a failed status with an empty Message,
                // shows the generic text; otherwise the server's message is shown.
                MessageBox.Show(string.IsNullOrWhiteSpace(response?.Message) ? "Something went wrong" : response.Message);
            }
        }

        /// <summary>
        /// Loads a page through POSDataAccess without a date or search text. It appends to the
        /// existing list, so the caller decides whether rows are replaced: by setting VouchersList
        /// to null or empty first, or through EditModeEnabled.
        /// </summary>
        public void PopulateRecordsOnClearSearch()
        {
            IsBusy = true;
            POSDataAccess.GetCreditVoucherListData(
                new
                {
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    CurrentPage,
                    VoucherType,
                    RecordLimit = 50
                },
                (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            var response = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                IsBusy = false;
                                // In edit mode the list is swapped for an empty collection just
                                // before the null check, so the fetched page is then appended to
                                // that new empty list.
                                if (this.EditModeEnabled)
                                {
                                    VouchersList = new ObservableCollection<Voucher>();
                                }
                                if (VouchersList == null)
                                {
                                    VouchersList = new ObservableCollection<Data.DataModels.Voucher>(response.Record.ToList());
                                }
                                else
                                {
                                    VouchersList.AddRange(response.Record.ToList());
                                }

                                TotalVoucherAmount = Convert.ToString(response.Totals) != "" ? Convert.ToDecimal(response.Totals) : 0m;
                                TotalPages = response.TotalPages;
                                CurrentPage = response.Page;
                            }));
                        }
                        else
                        {
                            MessageBox.Show("Something went wrong");
                        }
                        // These run on the callback's thread right after the update is queued, and
                        // also after the "Something went wrong" message.
                        this.SearchFocus = true;
                        IsBusy = false;
                    }
                });
        }

        /// <summary>
        /// Exports the award vouchers to Excel, using the search endpoint when text is entered and
        /// the full list endpoint otherwise. Neither request body has a page number or record
        /// limit, unlike the paged list requests.
        /// </summary>
        private void ExportAllAwardVoucherReport()
        {
            if (!string.IsNullOrEmpty(SearchText))
            {
                var requestBody1 = new
                {
                    SearchText,
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    VoucherType,
                    SearchDate = this.SelectedDate,
                    ValidUntilData = false
                };
                GetSearchedCreditVouchersForExport(requestBody1);
            }
            else
            {
                var requestBody = new
                {
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    VoucherType,
                    SearchDate = this.SelectedDate,
                    ValidUntilData = false
                };
                GetDataToExportAllIntoExcel(requestBody);
            }
        }

        /// <summary>
        /// IsBusy is set only once the response arrives, and the finally block clears it. Any
        /// exception from parsing or writing the workbook is shown in a message box.
        /// </summary>
        private void GetDataToExportAllIntoExcel(object requestBody)
        {

            POSDataAccess.GetCreditVoucherListData(
                    requestBody,
                    (xx) =>
                    {
                        IsBusy = true;
                        ObservableCollection<Voucher> collection = new ObservableCollection<Voucher>();
                        try
                        {
                            if (xx.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                LogoutonUnAuthorizedAccess();
                            }
                            else
                            {
                                if (xx.StatusCode == HttpStatusCode.OK)
                                {
                                    var response = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                                    collection.AddRange(response.Record.ToList());
                                    GenerateReportWithData(collection);
                                    IsBusy = false;
                                }
                                else
                                {
                                    MessageBox.Show("Something went wrong");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                        finally
                        {
                            IsBusy = false;
                        }
                    });

        }

        /// <summary>
        /// Unlike the full export, IsBusy is set before the request and no try/catch wraps the
        /// callback, so errors in parsing or writing are not caught here.
        /// </summary>
        private void GetSearchedCreditVouchersForExport(object requestBody1)
        {
            IsBusy = true;
            POSDataAccess.GetSearchCreditVoucherListData(
                    requestBody1,
                    (xx) =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                        }
                        else
                        {
                            ObservableCollection<Voucher> collection = new ObservableCollection<Voucher>();
                            if (xx.StatusCode == HttpStatusCode.OK)
                            {
                                var response = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                                collection.AddRange(response.Record);
                                GenerateReportWithData(collection);
                                IsBusy = false;
                            }
                            else
                            {
                                IsBusy = false;
                                MessageBox.Show("Something went wrong");
                            }
                        }
                    });
        }

        /// <summary>
        /// Turns each voucher into an 11-column row: both validity dates are formatted as "dd MMM
        /// yyyy" (null dates stay null) and Status becomes the VoucherStatus column. The rows go
        /// through a DataTable to ExcelUtility with the fixed award-voucher names. A null
        /// collection writes nothing.
        /// </summary>
        private void GenerateReportWithData(ObservableCollection<Voucher> collection)
        {
            if (collection != null)
            {
                ExcelUtility.WriteDataTableToExcel(
                        ListToDatatableConvertUtility.ConvertToDataTable(collection.Select(
                       voucher => new
                       {
                           voucher.Id,
                           voucher.VoucherNumber,
                           voucher.VoucherType,
                           voucher.ClubVoucherType,
                           voucher.CustomerId,
                           voucher.FirstName,
                           voucher.LastName,
                           ValidityStartDate = voucher.ValidityStartDate?.ToString("dd MMM yyyy"),
                           ValidityEndDate = voucher.ValidityEndDate?.ToString("dd MMM yyyy"),
                           voucher.VoucherBalance,
                           VoucherStatus = voucher.Status
                       }
                       ).ToList()),
                      "Award Vouchers",
                      "AwardVouchers",
                      "AwardVouchers");
            }
        }

        /// <summary>
        /// Builds search text from a swiped card and runs a filter with it. The handler is attached
        /// in ViewLoaded, and the sender is expected to be CardData.
        /// </summary>
        private void VoucherSwipeDetected(object sender, SwipeEventHandlerArguments e)
        {
            CardData dt = sender as CardData;
            string searchString = "";
            if (dt.IsHIDSwipeUsable())
            {
                // Track 2 data begins with ';' and ends its primary field at '=', so ";12345=999"
                // becomes "12345".
                searchString = dt.Track2.Split('=')[0];
                searchString = searchString.TrimStart();
                searchString = searchString.Replace(";", "");
            }
            else if (dt.IsHIDSwipeUsableMasked())
            {
                // Masked track 1 starts with "%B" and ends its primary field at '^', so
                // "%B12345^NAME" becomes "12345".
                searchString = dt.Track1Masked.Split('^')[0];
                searchString = searchString.TrimStart();
                searchString = searchString.Replace("%B", "");
            }
            // SearchText starts as an empty string, so this normally passes. If neither track was
            // usable, the filter runs with empty text.
            if (this.SearchText != null)
            {
                this.SearchFocus = true;
                this.SearchText = searchString;
                this.OnFilter();
            }

        }

        /// <summary>
        /// Closes the swipe reader and drops it, so the next ViewLoaded creates and subscribes a
        /// fresh handler. A second unload does nothing because of the null check.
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
