/*
 * Backs a screen that lists credit-book vouchers page by page from a REST service, searches them
 * by text or by a magnetic card swipe, and exports or bulk imports them. Loading goes through
 * PopulateRecords when SearchText is empty and through FilterRecordsAndSearch when it is not. Both
 * send SelectedDate, SearchText, the selected course's club id, VoucherType and a page size of 50,
 * then write VouchersList, TotalPages, CurrentPage and TotalVoucherAmount back on the UI
 * dispatcher. OnClearSearch resets to page 1 and reloads, and it runs at construction, after a
 * successful edit, after an import with successes and on a repeat view load. ViewLoaded creates
 * the card-swipe handler whose swipes fill SearchText and run a filter, and OnUnloaded closes it,
 * so the two calls must stay paired.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using Telerik.Windows.Controls;
using System.IO;
using System.Data;
using System.Threading.Tasks;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Common;
using RestSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Config;
using System.Net;
using POSApp.Handler;
using POSApp.DialogWindows;
using POSApp.Behaviours;
using POSApp.Models;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Vouchers
{
    /// <summary>
    /// The NonShared creation policy gives each importer its own instance, so paging, search text
    /// and the swipe handler are not shared between views.
    /// </summary>
    [Export(typeof(CreditBookVouchersViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CreditBookVouchersViewModel: VouchersViewModelBase
    {
        #region Properties
        /// <summary>
        /// MEF fills this after the constructor has run, so it is still null inside the
        /// constructor.
        /// </summary>
        [Import]
        public IRegionManager RegionManager
        {
            get; set;
        }


        [Import]
        public IServiceLocator ServiceLocator
        {
            get; set;
        }


        /// <summary>
        /// The constructor wires this to ExportAllCreditBookVoucherReport, which exports the
        /// searched rows or all rows depending on SearchText.
        /// </summary>
        public ICommand ExportAllCreditBookVoucherReportCommand
        {
            get; set;
        }


        public MTSCRAHandler mTSCRAHandlerSearch
        {
            get;set;
        }

        /// <summary>
        /// ViewLoaded creates this and OnUnloaded closes it and sets it back to null;
        /// VoucherSwipeDetected receives its swipe events.
        /// </summary>
        public MultipleMTSCRAHandler multipleMTSCRAHandler
        {
            get; set;
        }

        bool editModeEnabled;
        public bool EditModeEnabled
        {
            get { return editModeEnabled; }
            set
            {
                editModeEnabled = value;
                RaisePropertyChanged("EditModeEnabled");
            }
        }

        /// <summary>
        /// Null means no page is held yet. PopulateRecords then builds a new collection, and
        /// otherwise it appends to the existing one, so callers set this to null before loading a
        /// page that must replace the rows.
        /// </summary>
        ObservableCollection<Voucher> _vouchers;
        public ObservableCollection<Voucher> VouchersList
        {
            get { return _vouchers; }
            set
            {
                _vouchers = value;
                RaisePropertyChanged("VouchersList");
            }
        }

        ObservableCollection<Voucher> _tempvouchers;
        public ObservableCollection<Voucher> TempVouchersList
        {
            get { return _tempvouchers; }
            set
            {
                _tempvouchers = value;
                RaisePropertyChanged("TempVouchersList");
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
        /// <summary>
        /// Get-only, so it can be assigned only in the constructor.
        /// </summary>
        public ICommand UnloadedCommand { get; }

        public ICommand BulkImportVouchersCommand { get; set; }
        public ICommand BulkExportVouchersCommand { get; set; }

        public ViewOptions ViewOption
        {
            get; set;
        }

        DateTime _startDate;
        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                RaisePropertyChanged("StartDate");
            }
        }

        DateTime _endDate;
        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                RaisePropertyChanged("EndDate");
            }
        }

        string fromDate;

        string toDate;

        string _searchText;
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                RaisePropertyChanged("SearchText");
            }
        }

        /// <summary>
        /// The constructor fixes this to "CreditBook", and it is sent with every list, search,
        /// export and bulk export request.
        /// </summary>
        string _voucherType;
        public string VoucherType
        {
            get { return _voucherType; }
            set
            {
                _voucherType = value;
                RaisePropertyChanged("VoucherType");
            }
        }

        /// <summary>
        /// OnFilter sets this just before a search, and the search result clears it. While it is
        /// true and SearchText is non-empty, FilterRecordsAndSearch swaps in a fresh collection
        /// instead of reusing the old one.
        /// </summary>
        bool _isSearch;
        public bool IsSearch
        {
            get { return _isSearch; }
            set
            {
                _isSearch = value;
                RaisePropertyChanged("IsSearch");
            }
        }

        /// <summary>
        /// Only ever set to true in this class: after ViewLoaded, after OnFilter and after a card
        /// swipe.
        /// </summary>
        bool searchFocus;
        public bool SearchFocus
        {
            get { return searchFocus; }
            set
            {
                searchFocus = value;
                RaisePropertyChanged("SearchFocus");
            }
        }

        /// <summary>
        /// OnClearSearch sets this to true and nothing in this class sets it back.
        /// </summary>
        bool _shouldScrollToTop;
        public bool ShouldScrollToTop
        {
            get { return _shouldScrollToTop; }
            set
            {
                _shouldScrollToTop = value;
                RaisePropertyChanged("ShouldScrollToTop");
            }
        }

        bool _IsBusy;
        public bool IsBusy
        {
            get { return _IsBusy; }
            set { _IsBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        /// <summary>
        /// Of the four period flags, only IsYearView is assigned here, in the constructor and in
        /// ViewLoaded.
        /// </summary>
        bool _IsDayView;
        public bool IsDayView
        {
            get { return _IsDayView; }
            set
            {
                _IsDayView = value;
                RaisePropertyChanged("IsDayView");
            }
        }

        bool _IsWeekView;
        public bool IsWeekView
        {
            get { return _IsWeekView; }
            set
            {
                _IsWeekView = value;
                RaisePropertyChanged("IsWeekView");
            }
        }

        bool _IsMonthView;
        public bool IsMonthView
        {
            get { return _IsMonthView; }
            set
            {
                _IsMonthView = value;
                RaisePropertyChanged("IsMonthView");
            }
        }

        bool _IsYearView;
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
        /// Always taken from the TotalPages of the last list or search response.
        /// </summary>
        int _totalPages;
        public int TotalPages
        {
            get { return _totalPages; }
            set
            {
                _totalPages = value;
                RaisePropertyChanged("TotalPages");
            }
        }

        /// <summary>
        /// A 1-based page number. GetPreviousPage stops at 1, and after each response the page
        /// reported by the server replaces the value sent.
        /// </summary>
        int _currentPage = 1;
        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                RaisePropertyChanged("CurrentPage");
            }
        }

        string _selectedPath;
        public string SelectedPath
        {
            get { return _selectedPath; }
            set
            {
                _selectedPath = value;
                RaisePropertyChanged("SelectedPath");
            }
        }

        /// <summary>
        /// Set to true when a bulk import returns a successful status, so the result panel with
        /// SuccessRecords and FailureData shows.
        /// </summary>
        bool isImportResponseOpen;
        public bool IsImportResponseOpen
        {
            get { return isImportResponseOpen; }
            set
            {
                isImportResponseOpen = value;
                RaisePropertyChanged("IsImportResponseOpen");
            }
        }

        ObservableCollection<Voucher> successRecords;
        public ObservableCollection<Voucher> SuccessRecords
        {
            get { return successRecords; }
            set
            {
                successRecords = value;
                RaisePropertyChanged("SuccessRecords");
            }
        }

        ObservableCollection<FailedToUpload> failureData;
        public ObservableCollection<FailedToUpload> FailureData
        {
            get { return failureData; }
            set
            {
                failureData = value;
                RaisePropertyChanged("FailureData");
            }
        }

        /// <summary>
        /// Holds the count as text, taken from SuccessRecords after an import; FailedCount is
        /// filled the same way from FailureData.
        /// </summary>
        string successCount;
        public string SuccessCount
        {
            get { return successCount; }
            set
            {
                successCount = value;
                RaisePropertyChanged("SuccessCount");
            }
        }

        string failedCount;
        public string FailedCount
        {
            get { return failedCount; }
            set
            {
                failedCount = value;
                RaisePropertyChanged("FailedCount");
            }
        }

        /// <summary>
        /// A new list is built on every read.
        /// </summary>
        public IList<string> Vouchers
        {
            get
            {
                return new List<string>() { "All", "Gift"};
            }
        }
        /// <summary>
        /// OnClearSearch resets this to the current time, and every list, search and export request
        /// sends it as the date filter.
        /// </summary>
        DateTime _selectedDate;
        public DateTime SelectedDate
        {
            get { return _selectedDate; }
            set
            {
                _selectedDate = value;

                RaisePropertyChanged(nameof(SelectedDate));
            }
        }
        /// <summary>
        /// Filled from the response Totals. A Totals that converts to an empty string gives 0.00.
        /// </summary>
        decimal totalVoucherAmount;
        public decimal TotalVoucherAmount
        {
            get { return totalVoucherAmount; }
            set
            {
                totalVoucherAmount = value;
                RaisePropertyChanged("TotalVoucherAmount");
            }
        }

        #endregion
        #region Methods
        /// <summary>
        /// VouchersList is set to null before OnClearSearch so the queued load builds a new
        /// collection. OnClearSearch only queues PopulateRecords on the dispatcher, so the request
        /// runs after construction, and it needs ApplicationData.Instance.SelectedCourse and its
        /// Club to be set by then. InitCommand creates the loaded, paging and bulk commands, and
        /// the rest are created inline below.
        /// </summary>
        [ImportingConstructor]
        public CreditBookVouchersViewModel()
        {
            SearchText = String.Empty;
            VoucherType = "CreditBook";
            CurrentPage = 1;
            VouchersList = null;
            this.OnClearSearch();
            SelectedDate = DateTime.Now;
           IsYearView = true;
            this.InitCommand();
            this.ViewCommand = new DelegateCommand<object>(OnView);
            this.EditCommand = new DelegateCommand<object>(OnEdit);
            this.DeleteCommand = new DelegateCommand<object>(OnDelete);
            this.UsageCommand = new DelegateCommand<object>(OnUsage);
            this.FilterCommand = new DelegateCommand(OnFilter);
            this.ClearSearchCommand = new DelegateCommand(OnClearSearch);
            this.UnloadedCommand = new DelegateCommand(OnUnloaded);
            this.StartDate = DateTime.Now;
            this.EndDate = DateTime.Now;
            OpenStatus = new DelegateCommand(OnOpenStatus);
            ExportAllCreditBookVoucherReportCommand = new DelegateCommand(ExportAllCreditBookVoucherReport);
        }

        /// <summary>
        /// Hands the row parameter to the base class handler with null as the second argument; any
        /// removal or refresh is left to that handler.
        /// </summary>
        public void OnDelete(object parameter)
        {
            HandleRemoveVourcherIntention(parameter, null);
        }

        /// <summary>
        /// On a repeat load of an already filled view, this returns to page 1 and queues a fresh
        /// load; on the first load the load queued by the constructor is used. Every call creates a
        /// new MultipleMTSCRAHandler and hooks both events before InitiateCardSwipe, so a second
        /// call without OnUnloaded would leave the earlier handler open and subscribed.
        /// </summary>
        void ViewLoaded()
        {
            IsYearView = true;
            if ((VouchersList != null))
            {
                CurrentPage = 1;
                this.OnClearSearch();
            }
            multipleMTSCRAHandler = new MultipleMTSCRAHandler();
            multipleMTSCRAHandler.MessageFromCardSwipeEvent += new MultipleMTSCRAHandler.EventHandler(MessageFromCardSwipeEventRaised);
            multipleMTSCRAHandler.CardSwipeDetectedEventHandler += new MultipleMTSCRAHandler.CardSwipeEventHandler(VoucherSwipeDetected);
            multipleMTSCRAHandler.InitiateCardSwipe();
            SearchFocus = true;
        }
        /// <summary>
        /// Shows the text form of the sender in a message box whenever the swipe handler reports a
        /// message.
        /// </summary>
        public void MessageFromCardSwipeEventRaised(object sender, EventArgs args)
        {
            MessageBox.Show(sender.ToString());
        }

        /// <summary>
        /// The bulk commands use Telerik's DelegateCommand, whose handlers take an object
        /// parameter; the other commands here are parameterless Prism commands.
        /// </summary>
        void InitCommand()
        {
            this.ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            this.NextPageCommand = new DelegateCommand(NextPageCommandHandler);
            this.PreviousPageCommand = new DelegateCommand(PreviousPageCommandHandler);
            this.BulkImportVouchersCommand = new Telerik.Windows.Controls.DelegateCommand(OnBulkImportVouchers);
            this.BulkExportVouchersCommand = new Telerik.Windows.Controls.DelegateCommand(OnBulkExportVouchers);
        }


        /// <summary>
        /// Does nothing when no course is selected. The file goes to the Downloads folder and is
        /// named with day, month, two-digit year and a 12-hour time to the second. The WebClient is
        /// built and the download started on the dispatcher. The outer catch covers only building
        /// the URL and queuing that work; download errors come through DownloadFileCompleted
        /// instead.
        /// </summary>
        void OnBulkExportVouchers(object obj)
        {
            try
            {
                if (ApplicationData.Instance.SelectedCourse == null)
                {
                    return;
                }
                var userFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                var pathDownload = System.IO.Path.Combine(userFolder, "Downloads");
                pathDownload = pathDownload + "\\" + $"CreditVouchers_{DateTime.Now.ToString("ddMMyyhhmmss")}.tsv";
                var courseid = ApplicationData.Instance.SelectedCourse.ID;
                // The course id and VoucherType travel as query-string parameters, with the same
                // three headers that PopulateRecords sends.
                var url = RestConfig.EndPoint + RestConfig.BulkExportCreditVoucher + $"?courseId={courseid}" + "&voucherType=" + VoucherType;
                IsBusy = true;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    System.Net.WebClient wc = new System.Net.WebClient()
                    {
                        Headers = {
                            { RestConfig.ApiKey, RestConfig.ApiKeyValue },
                            { RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue },
                            { RestConfig.POSVersionKey, RestConfig.POSVersionValue }
                        }
                    };
                    wc.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler((sender, e) =>
                    {
                        IsBusy = false;
                        // On an error or a cancel the message comes from the error when there is
                        // one and the file is not opened.
                        if (e.Error != null || e.Cancelled)
                        {
                            MessageBox.Show(e.Error != null ? e.Error.Message : "Export was cancelled.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                        // The alert gets 2000 as its last argument, then the file is opened in
                        // Excel. If opening fails, the user is told the download itself succeeded
                        // and where the file is.
                        AlertManager.ShowAlert("Export complete", "Fenvoria", 2000);
                        try
                        {
                            OpenVouchersBulkExportInExcel(pathDownload);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Although your export was downlaoded successfully to " + pathDownload + " , there was an error while opening the export in Excel.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
                        }

                    });
                    // DownloadFileAsync returns at once, so IsBusy stays true until the completed
                    // handler runs.
                    wc.DownloadFileAsync(new Uri(url), pathDownload);
                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Lets the user pick a .csv or .tsv file, reads it whole into memory, and rejects it
        /// before upload when its converted size exceeds the converted
        /// ApplicationData.Instance.MaxAllowedContentLength. A missing selected course throws at
        /// the course id lookup and is shown by the catch as an information message.
        /// </summary>
        void OnBulkImportVouchers(object obj)
        {
            try
            {
                Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
                openFileDialog.DefaultExt = ".csv";
                openFileDialog.Filter = "Excel files (.tsv, .csv) | *.tsv; *.csv;";

                var result = openFileDialog.ShowDialog();
                if (result == true)
                {
                    string path = openFileDialog.FileName;
                    this.SelectedPath = path;
                    // The whole file is read into the byte array before the size check, and the
                    // stream is closed on both the reject path and the continue path.
                    FileStream fs = File.OpenRead(path);
                    byte[] file = new byte[fs.Length];
                    fs.Read(file, 0, Convert.ToInt32(fs.Length));
                    var actualFileSize = POSApp.Models.CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(fs.Length));
                    var maxAllowedFileSize = POSApp.Models.CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));
                    if (actualFileSize > maxAllowedFileSize)
                    {
                        fs.Close();
                        MessageBox.Show("File size must " + maxAllowedFileSize.ToString() + " MB or below ");
                        return;
                    }
                    fs.Close();
                    var courseId = ApplicationData.Instance.SelectedCourse.ID;
                    IsBusy = true;

                    // Sends the course id, file path and bytes. An OK response is handled on the
                    // dispatcher. There a true Status fills the success and failure lists with
                    // their counts and opens the result panel, and a false Status shows the
                    // Message token from the body.
                    POSDataAccess.BulkImportCreditVoucher(courseId, SelectedPath, file, new Action<IRestResponse>((xx) =>
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                var response = JsonConvert.DeserializeObject<Data.DataModels.Report.CreditVoucherImportResponseBody>(xx.Content);
                                if (response.Status)
                                {
                                    SuccessRecords = new ObservableCollection<Voucher>(response.Record.Success);
                                    FailureData = new ObservableCollection<FailedToUpload>(response.Record.Failure);
                                    SuccessCount = SuccessRecords.Count().ToString();
                                    FailedCount = FailureData.Count().ToString();
                                    IsImportResponseOpen = true;
                                    // The list is reloaded from page 1 only when at least one
                                    // record was imported, so an all-failure import leaves the
                                    // current rows in place.
                                    if (SuccessRecords.Count() > 0)
                                    {
                                        OnClearSearch();
                                    }
                                }
                                else
                                {
                                    MessageBox.Show(((string)JObject.Parse(xx.Content).SelectToken("Message")).ToString(), "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                                IsBusy = false;
                            }));
                        }
                        else
                        {
                            IsBusy = false;
                            MessageBox.Show("Something went wrong");
                            // The body is parsed for a Message only when it starts with '{' after
                            // leading whitespace, so a non-JSON error body shows only the generic
                            // message.
                            if (xx.Content.TrimStart().StartsWith("{"))
                            {
                                MessageBox.Show(((string)JObject.Parse(xx.Content).SelectToken("Message")).ToString(), "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// With search text, this asks the search endpoint for the next page, which replaces the
        /// rows. Without it, the list is not cleared, so PopulateRecords appends the next page. For
        /// example, with page 1 holding 50 rows, Next loads page 2 and the list then holds 100
        /// rows.
        /// </summary>
        public void GetNextPage()
        {
            CurrentPage = CurrentPage + 1;
            if (!String.IsNullOrEmpty(SearchText))
            {
                FilterRecordsAndSearch(CurrentPage);
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                {
                    await PopulateRecords();
                }));
            }


        }

        /// <summary>
        /// Unlike GetNextPage, the non-search path nulls VouchersList first so the earlier page
        /// replaces the rows. For example, going from page 2 (100 rows shown) back to page 1 leaves
        /// the 50 rows of page 1.
        /// </summary>
        public void GetPreviousPage()
        {
            if (CurrentPage <= 1)
            {
                return;
            }
            CurrentPage = CurrentPage - 1;
            if (!String.IsNullOrEmpty(SearchText))
            {
                FilterRecordsAndSearch(CurrentPage);
            }
            else
            {
                VouchersList = null;
                Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                {
                    await PopulateRecords();
                }));
            }
        }

        void NextPageCommandHandler()
        {
            this.GetNextPage();
        }

        void PreviousPageCommandHandler()
        {
            this.GetPreviousPage();
        }

        public void OnOpenStatus()
        {
            foreach (var voucher in VouchersList.Where(x => x.Status == "Open").ToList())
            {
            }
        }

        /// <summary>
        /// Runs the base hook this overrides: clears the search, returns to page 1 and drops the
        /// rows so the queued load starts a new collection. The load goes through BeginInvoke, so
        /// the caller returns before any data arrives.
        /// </summary>
        protected override void OnClearSearch()
        {
            //find vouchers
            SelectedDate = DateTime.Now;
            ShouldScrollToTop = true;
            SearchText = string.Empty;
            CurrentPage = 1;
            VouchersList = null;
            Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
            {
                await PopulateRecords();
            }));

        }

        /// <summary>
        /// Clears the visible rows at once and always starts the search from page 1. Setting
        /// IsSearch makes FilterRecordsAndSearch build a fresh collection.
        /// </summary>
        void OnFilter()
        {
            this.IsSearch = true;
            VouchersList?.Clear();
            this.FilterRecordsAndSearch(1);
            SearchFocus = true;
        }

        /// <summary>
        /// Sends the page under the name Page, whereas PopulateRecords sends it as CurrentPage, so
        /// keep each name as it stands when editing either request. The response replaces the rows
        /// instead of appending, so a paged search shows one page at a time.
        /// </summary>
        void FilterRecordsAndSearch(int pageNumber)
        {
            IsBusy = true;
            this.CurrentPage = pageNumber;
            var requestBody = new
            {
                SelectedDate,
                FilterText = SearchText,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                VoucherType = VoucherType,
                Page = CurrentPage,
                Count = 50
            };
            POSDataAccess.GetSearchCreditVoucherListData(requestBody, new Action<IRestResponse>((xx) =>
            {
                // A 401 logs the user out and skips the trailing IsBusy reset.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var responseBody = JsonConvert.DeserializeObject<Data.DataModels.Report.CreditVoucherResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        // A fresh collection is made when none exists or when this is a new
                        // search. The Clear and AddRange that follow then replace the rows in
                        // either case.
                        if (VouchersList == null || (!String.IsNullOrEmpty(SearchText) && IsSearch == true))
                        {
                            VouchersList = new ObservableCollection<Voucher>();
                        }
                        VouchersList.Clear();
                        VouchersList.AddRange(responseBody.Record.ToList());
                        // Convert.ToString of a null Totals gives an empty string, so null becomes
                        // 0.00; a Totals of 125.5 becomes 125.5.
                        TotalVoucherAmount = Convert.ToString(responseBody.Totals) != "" ? Convert.ToDecimal(responseBody.Totals) : 0.00M;
                        IsSearch = false;
                        TotalPages = responseBody.TotalPages;
                        CurrentPage = responseBody.Page;
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
                // Runs on the callback thread for every non-401 result, so IsBusy can turn false
                // before the dispatcher has applied the rows.
                IsBusy = false;
            }));
        }

        void OnView(object voucher)
        {
            // The parameter is cast with as, so anything that is not a Voucher reaches the popup
            // as null; the popup is modal and owned by the main window.
            ViewCreditVoucherPopup viewUserPopup = new ViewCreditVoucherPopup(voucher as Voucher);
            viewUserPopup.Owner = Application.Current.MainWindow;
            viewUserPopup.ShowDialog();
        }

        void OnEdit(object voucher)
        {
            var w = new EditCreditVoucherPopup(voucher as Voucher); w.Owner = Application.Current.MainWindow;
            w.ShowDialog();
            // The list reloads from page 1 only when the edit dialog reports a Result of 0; any
            // other result keeps the current rows.
            if (w.Result == 0)
            {
                this.OnClearSearch();
            }
        }

        void OnUsage(object voucher)
        {
            // Opens the ledger for the row as a modal window owned by the main window. Any result
            // other than false leaves the list and swipe handler as they are.
            var w = new Views.Reports.VoucherLedgerView(voucher as Voucher); w.Owner = Application.Current.MainWindow;
            var result = w.ShowDialog();
            // When the ledger dialog closes with false, the full load path runs again. That resets
            // to page 1, reloads and starts a new card-swipe handler in place of the open one.
            if (result == false)
            {
                this.OnUnloaded();
                this.ViewLoaded();
            }
        }

        /// <summary>
        /// Builds the RestSharp request itself instead of going through POSDataAccess. It sends the
        /// same API key, user token and version headers as the bulk export. A 401 clears IsBusy and
        /// logs out. Success needs a non-null body whose numeric Status is 1. Rows are appended to
        /// an existing VouchersList, so callers null it first when they want a replacement.
        /// </summary>
        public async Task PopulateRecords()
        {
            IsBusy = true;
            var input = new
            {
                SelectedDate,
                FilterText = SearchText,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                CurrentPage = CurrentPage,
                VoucherType = VoucherType,
                Count = 50
            };
            RestClient restClient = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.CreditVoucherListData, Method.POST);
            string body = JsonConvert.SerializeObject(input);
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var tokenSource = new System.Threading.CancellationTokenSource();
            var resp = await restClient.ExecuteTaskAsync(request, tokenSource.Token);
            if (resp.StatusCode == HttpStatusCode.Unauthorized)
            {
                IsBusy = false;
                LogoutonUnAuthorizedAccess();
                return;
            }
            var responseContent = resp.Content;
            var response = JsonConvert.DeserializeObject<Data.DataModels.Report.CreditVoucherResponseBody>(responseContent);
            // An empty body deserializes to null, so a failed request with no content falls to the
            // else branch and shows the generic message.
            if (response != null && response.Status == 1)
            {
                // Awaiting the dispatcher operation makes this task finish only after the rows and
                // totals have been applied on the UI thread.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsBusy = false;

                    if (VouchersList == null)
                    {
                        VouchersList = new ObservableCollection<Voucher>(response.Record.ToList());
                    }
                    else
                    {
                        VouchersList.AddRange(response.Record.ToList());
                    }
                    TotalVoucherAmount = Convert.ToString(response.Totals) != "" ? Convert.ToDecimal(response.Totals) : 0.00M;
                    TotalPages = response.TotalPages;
                    CurrentPage = response.Page;
                }));
            }
            else
            {
                // The server's message is shown when it has one. Otherwise a generic error
                // appears. IsBusy is cleared either way.
                IsBusy = false;
                MessageBox.Show(string.IsNullOrWhiteSpace(response?.Message) ? "Something went wrong" : response.Message);
            }
        }

        /// <summary>
        /// With search text, the export uses the search endpoint with that filter; otherwise it
        /// asks for every voucher of the club and date. Neither body carries a page or count, and
        /// GetResultsAsFile is false, so the rows come back as JSON and the spreadsheet is built
        /// locally.
        /// </summary>
        void ExportAllCreditBookVoucherReport()
        {
            if (!String.IsNullOrEmpty(SearchText))
            {
                var requestBody = new
                {
                    FilterText = SearchText,
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    VoucherType = VoucherType,
                    SelectedDate = SelectedDate,
                    GetResultsAsFile = false
                };
                this.GetSearchedCreditVouchersForExport(requestBody);
            }
            else
            {
                var requestBody1 = new
                {
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    VoucherType = VoucherType,
                    SelectedDate = SelectedDate,
                    GetResultsAsFile = false
                };
                this.GetDataToExportAllIntoExcel(requestBody1);
            }
        }

        /// <summary>
        /// IsBusy turns on only inside the callback, after the response has arrived. The finally
        /// clears it on every path, including exceptions from deserializing or writing the
        /// spreadsheet, which are shown in a message box.
        /// </summary>
        void GetDataToExportAllIntoExcel(object requestBody)
        {
            POSDataAccess.GetCreditVoucherListData(requestBody, new Action<IRestResponse>((xx) =>
            {
                IsBusy = true;
                var collection = new ObservableCollection<Voucher>();
                try
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Data.DataModels.Report.CreditVoucherResponseBody ti = JsonConvert.DeserializeObject<Data.DataModels.Report.CreditVoucherResponseBody>(xx.Content);
                        collection.AddRange(ti.Record.ToList());
                        GenerateReportWithData(collection);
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
                finally
                {
                    IsBusy = false;
                }
            }));
        }

        /// <summary>
        /// Unlike the unfiltered export, this turns IsBusy on before sending. The OK and error
        /// branches clear it.
        /// </summary>
        void GetSearchedCreditVouchersForExport(object requestBody1)
        {
            IsBusy = true;
            POSDataAccess.GetSearchCreditVoucherListData(requestBody1, new Action<IRestResponse>((xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else
                {
                    var collection = new ObservableCollection<Voucher>();
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Data.DataModels.Report.CreditVoucherResponseBody ti = JsonConvert.DeserializeObject<Data.DataModels.Report.CreditVoucherResponseBody>(xx.Content);
                        collection.AddRange(ti.Record);
                        GenerateReportWithData(collection);
                        IsBusy = false;
                    }
                    else
                    {
                        IsBusy = false;
                        MessageBox.Show("Something went wrong");
                    }
                }
            }));
        }

        /// <summary>
        /// Flattens each voucher into one row. Present validity dates are formatted as "dd MMM
        /// yyyy", which gives a two-digit day, an abbreviated month name and a four-digit year, and
        /// missing dates become null cells. A null collection writes nothing. The table is then
        /// written with the sheet and file names below.
        /// </summary>
        void GenerateReportWithData(ObservableCollection<Voucher> collection)
        {
            if (collection != null)
            {

                //VoucherNumber
                //VoucherType
                //ClubVoucherType
                //CustomerId
                //FirstName
                //LastName
                //ValidityStartDate
                //ValidityEndDate
                //VoucherBalance
                //      Status
                DataTable dt = ListToDatatableConvertUtility.ConvertToDataTable(collection.Select(voucher => new
                {
                    voucher.Id,
                    VoucherNumber = voucher.VoucherNumber ?? null,
                    VoucherType = voucher.VoucherType ?? null,
                    ClubVoucherType = voucher.ClubVoucherType ?? null,
                    CustomerId = voucher.CustomerId ?? (long?)(null),
                    FirstName = voucher.FirstName ?? null,
                    LastName = voucher.LastName ?? null,
                    ValidityStartDate = voucher.ValidityStartDate.HasValue ? (voucher.ValidityStartDate.GetValueOrDefault().ToString("dd MMM yyyy")) : null,
                    ValidityEndDate = voucher.ValidityEndDate.HasValue ? (voucher.ValidityEndDate.GetValueOrDefault().ToString("dd MMM yyyy")) : null,
                    VoucherBalance = (decimal?)(voucher.VoucherBalance) ?? null,
                    Status = voucher.Status
                }).ToList());
                ExcelUtility.WriteDataTableToExcel(dt, "CreditBook Vouchers", "CreditBookVouchers", "CreditBookVouchers");
            }
        }

        /// <summary>
        /// The sender is cast to CardData. Unmasked track 2 is preferred: the text before the first
        /// '=' is kept, leading spaces are trimmed and ';' is removed, so ";1234567890=2512" gives
        /// "1234567890". Otherwise masked track 1 keeps the text before the first '^' with "%B"
        /// removed, so "%B1234****5678^X" gives "1234****5678". If neither track is usable, an
        /// empty search runs.
        /// </summary>
        private void VoucherSwipeDetected(object sender, SwipeEventHandlerArguments e)
        {
            var cardData = sender as CardData;
            string track = "";
            if (cardData.IsHIDSwipeUsable())
            {
                track = cardData.Track2.Split('=')[0];
                track = track.TrimStart();
                track = track.Replace(";", "");
            }
            else if (cardData.IsHIDSwipeUsableMasked())
            {
                track = cardData.Track1Masked.Split('^')[0];
                track = track.TrimStart();
                track = track.Replace("%B", "");
            }

            // SearchText starts as an empty string and OnClearSearch resets it to one, so this
            // check passes unless a binding has set it to null.
            if (SearchText != null)
            {
                SearchFocus = true;
                SearchText = track;
                OnFilter();
            }
        }

        /// <summary>
        /// Stops card-swipe reading and drops the handler so the next ViewLoaded starts cleanly. A
        /// second call finds null and does nothing.
        /// </summary>
        private void OnUnloaded()
        {
            if(multipleMTSCRAHandler!=null)
            {
                multipleMTSCRAHandler.CloseCardSwipe();
                multipleMTSCRAHandler= null;
            }
        }
        #endregion
    }
}
