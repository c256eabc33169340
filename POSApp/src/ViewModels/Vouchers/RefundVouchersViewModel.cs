/*
 * Shows a paged list of refund vouchers for the selected course. Users can search it by text or by
 * a card swipe, open view, edit, usage and delete actions, bulk import and export files, and build
 * an Excel report. Pages are loaded by PopulateRecords (a direct RestSharp POST),
 * PopulateRecordsOnClearSearch or FilterRecordsAndSearch (POSDataAccess callbacks). Each of these
 * raises IsBusy, then on the UI dispatcher fills VouchersList and copies the total amount,
 * TotalPages and CurrentPage from the response. Whether SearchText is empty decides which loader
 * the paging commands use. Swiping only works after ViewLoaded has created the card-swipe handler;
 * OnUnloaded closes it and drops the reference.
 */
namespace POSApp.ViewModels.Vouchers
{
    #region Packages Imports

    using Behaviours;

    using Data.DataModels;
    using Data.DataModels.Report;
    using Data.DataModels.Settings;
    using Data.Repository;

    using DialogWindows;

    using Events;

    using Handler;

    using global::FileHelpers;



    using iTextSharp.text;
    using iTextSharp.text.pdf;

    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.ServiceLocation;
    using Microsoft.Win32;


    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    using RestSharp;

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.NetworkInformation;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Input;

    using Telerik.Windows;
    using Telerik.Windows.Controls;

    using Models;

    using Views.Reports;

    using Common;

    using Application = System.Windows.Application;
    using Control = System.Windows.Controls.Control;
    using MessageBox = System.Windows.MessageBox;
    using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
    using Config;

    #endregion

    // Typically any class that gets exported gets exported as a singleton new instance is not created
    // everytime the class has to be used 
    // Therefore the new keyword will work over here 
    [Export(typeof(RefundVouchersViewModel))]//As the voulcher view is called in multiple places we need to use nonshared soltuion 

    // This is very important. This allows the view to be initialised for every call rather than reusing the existing instance
    // Also due to the above reason we dont have attribute [import] on the viewModel in the view
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RefundVouchersViewModel : VouchersViewModelBase
    {
        /// <summary>
        /// Read by PopulateRecordsOnClearSearch. When true, the list is replaced by an empty
        /// collection before the page's records are added, so the page replaces the rows instead of
        /// being appended to them.
        /// </summary>
        private bool editModeEnabled;

        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        public ICommand ExportAllRefundVoucherReportCommand { get; set; }
        public MTSCRAHandler mTSCRAHandlerSearch { get; set; }
        /// <summary>
        /// Created and wired in ViewLoaded and set back to null in OnUnloaded. While it is null, no
        /// swipe events reach this view model.
        /// </summary>
        public MultipleMTSCRAHandler multipleMTSCRAHandler { get; set; }

        public bool EditModeEnabled
        {
            get { return editModeEnabled; }
            set { editModeEnabled = value; RaisePropertyChanged("EditModeEnabled"); }
        }
        /// <summary>
        /// Null means no page has been loaded yet. When the list is null the loaders build a new
        /// collection from the response; otherwise they AddRange onto it. Reset paths therefore set
        /// it to null before queueing a reload.
        /// </summary>
        private ObservableCollection<Voucher> _vouchers;

        public ObservableCollection<Voucher> VouchersList
        {
            set
            {
                _vouchers = value;
                RaisePropertyChanged("VouchersList");
            }
            get
            {
                return _vouchers;
            }
        }
        private ObservableCollection<Voucher> _tempvouchers;

        public ObservableCollection<Voucher> TempVouchersList
        {
            set
            {
                _tempvouchers = value;
                RaisePropertyChanged("TempVouchersList");
            }
            get
            {
                return _tempvouchers;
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
        /// <summary>
        /// One-based page number. GetPreviousPage will not go below 1, and every successful load
        /// overwrites it with the page number the server returns.
        /// </summary>
        private int _currentPage = 1;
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
                RaisePropertyChanged("StartDate");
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
                RaisePropertyChanged("EndDate");
            }
        }
        private string fromDate = null;
        private string toDate = null;
        /// <summary>
        /// Its emptiness picks the paging path. Non-empty text pages through
        /// FilterRecordsAndSearch; empty text pages through PopulateRecords. Export uses the same
        /// test to choose between the search export and the full export.
        /// </summary>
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
                RaisePropertyChanged("SearchText");
            }
        }
        /// <summary>
        /// Sent as voucherType in list, search, report-export and bulk-export requests. The
        /// constructor sets it to "Refund" before the first load is queued.
        /// </summary>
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
                RaisePropertyChanged("VoucherType");
            }
        }
        /// <summary>
        /// Set by OnFilter just before a search. FilterRecordsAndSearch reads it together with a
        /// non-empty SearchText to start from a fresh collection, then sets it back to false.
        /// </summary>
        private bool _isSearch;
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
        /// Set to true after the view loads, after a filter or swipe, and after each
        /// PopulateRecordsOnClearSearch response.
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
        /// Set to true whenever the list is reset to page 1, by OnClearSearch or
        /// PopulaterecordonEdit.
        /// </summary>
        private bool _shouldScrollToTop;

        public bool ShouldScrollToTop
        {
            get { return _shouldScrollToTop; }
            set
            {
                _shouldScrollToTop = value;
                RaisePropertyChanged("ShouldScrollToTop");
            }
        }

        /// <summary>
        /// Set to true when a load, search, import or export starts, and set to false when its
        /// response or error is handled.
        /// </summary>
        private bool _IsBusy;

        public bool IsBusy
        {
            set
            {
                _IsBusy = value;
                RaisePropertyChanged("IsBusy");
            }
            get
            {
                return _IsBusy;
            }
        }

        /// <summary>
        /// Of the four period flags, only IsYearView is set in this class, by the constructor and
        /// by ViewLoaded.
        /// </summary>
        private bool _IsDayView;

        public bool IsDayView
        {
            set
            {
                _IsDayView = value;
                RaisePropertyChanged("IsDayView");
            }
            get
            {
                return _IsDayView;
            }
        }

        private bool _IsWeekView;

        public bool IsWeekView
        {
            set
            {
                _IsWeekView = value;
                RaisePropertyChanged("IsWeekView");
            }
            get
            {
                return _IsWeekView;
            }
        }

        private bool _IsMonthView;

        public bool IsMonthView
        {
            set
            {
                _IsMonthView = value;
                RaisePropertyChanged("IsMonthView");
            }
            get
            {
                return _IsMonthView;
            }
        }

        private bool _IsYearView;

        public bool IsYearView
        {
            set
            {
                _IsYearView = value;
                RaisePropertyChanged("IsYearView");
            }
            get
            {
                return _IsYearView;
            }
        }


        /// <summary>
        /// Copied from response.TotalPages after each successful list or search load.
        /// </summary>
        private int _totalPages;

        public int TotalPages
        {
            set
            {
                _totalPages = value;
                RaisePropertyChanged("TotalPages");
            }
            get
            {
                return _totalPages;
            }
        }
        public int CurrentPage
        {
            set
            {
                _currentPage = value;
                RaisePropertyChanged("CurrentPage");
            }
            get
            {
                return _currentPage;
            }
        }
        private string _selectedPath;
        public string SelectedPath
        {
            set
            {
                _selectedPath = value;
                RaisePropertyChanged("SelectedPath");
            }
            get
            {
                return _selectedPath;
            }
        }

        /// <summary>
        /// Sent as fromDate in the list, search and report-export requests. OnClearSearch resets it
        /// to the current time.
        /// </summary>
        private DateTime _selectedDate;

        public DateTime SelectedDate
        {
            set
            {
                _selectedDate = value;
                RaisePropertyChanged("SelectedDate");
            }
            get
            {
                return _selectedDate;
            }
        }

        /// <summary>
        /// Set to true only after a successful import reply has filled SuccessRecords, FailureData
        /// and both counts.
        /// </summary>
        private bool isImportResponseOpen = false;

        public bool IsImportResponseOpen
        {
            get { return isImportResponseOpen; }
            set
            {

                isImportResponseOpen = value;
                RaisePropertyChanged("IsImportResponseOpen");
            }
        }

        private ObservableCollection<Voucher> successRecords;

        public ObservableCollection<Voucher> SuccessRecords
        {
            get { return successRecords; }
            set
            {
                successRecords = value;
                RaisePropertyChanged("SuccessRecords");
            }
        }

        private ObservableCollection<FailedToUpload> failureData;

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
        /// The import counts are kept as text, taken from the Count of SuccessRecords and
        /// FailureData.
        /// </summary>
        private string successCount;

        public string SuccessCount
        {
            get { return successCount; }
            set
            {
                successCount = value;
                RaisePropertyChanged("SuccessCount");
            }
        }
        private string failedCount;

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
        /// Returns a new two-item list on every read.
        /// </summary>
        public IList<string> Vouchers
        {
            get
            {
                return new List<string> { "All", "Gift" };
            }
        }

        /// <summary>
        /// Taken from response.Totals. When Totals converts to an empty string, as a null does, it
        /// becomes 0.
        /// </summary>
        private decimal totalVoucherAmount;

        public decimal TotalVoucherAmount
        {
            set
            {
                totalVoucherAmount = value;
                RaisePropertyChanged("TotalVoucherAmount");
            }
            get
            {
                return totalVoucherAmount;
            }
        }

        /// <summary>
        /// The first page load starts from here. OnClearSearch queues PopulateRecords with
        /// BeginInvoke, so the request runs after construction returns. By then VoucherType is
        /// "Refund" and the list is null, so the first page creates a fresh collection.
        /// </summary>
        [ImportingConstructor]
        public RefundVouchersViewModel()
        {
            SearchText = string.Empty;
            VoucherType = "Refund";
            CurrentPage = 1;
            VouchersList = null;
            OnClearSearch();
            SelectedDate = DateTime.Now;
            IsYearView = true;
            // InitCommand builds the view-loaded, paging and bulk commands; the remaining commands
            // are assigned below.
            InitCommand();
            ViewCommand = new DelegateCommand<object>(OnView);
            EditCommand = new DelegateCommand<object>(OnEdit);
            DeleteCommand = new DelegateCommand<object>(OnDelete);
            UsageCommand = new DelegateCommand<object>(OnUsage);
            FilterCommand = new DelegateCommand(OnFilter);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            UnloadedCommand = new DelegateCommand(OnUnloaded);
            StartDate = DateTime.Now;
            EndDate = DateTime.Now;
            OpenStatus = new DelegateCommand(OnOpenStatus);
            ExportAllRefundVoucherReportCommand = new DelegateCommand(ExportAllRefundVoucherReport);
        }

        /// <summary>
        /// To call the remove method from child view model.
        /// </summary>
        /// <param name="parameter"></param>
        public void OnDelete(object parameter)
        {
            // Hands the clicked row to the base class's removal handling, with null as the second
            // argument.
            HandleRemoveVourcherIntention(parameter, null);
        }

        #region Private Methods
        /// <summary>
        /// Resets to page 1 and reloads only when a list already exists, because the first load was
        /// already queued by the constructor. It then builds a new swipe handler, subscribes to its
        /// error and swipe events, and starts listening. OnUsage calls OnUnloaded before calling
        /// this again, so the previous handler is closed first.
        /// </summary>
        private void ViewLoaded()
        {
            IsYearView = true;
            if (VouchersList != null)
            {
                CurrentPage = 1;
                OnClearSearch();
            }
            multipleMTSCRAHandler = new MultipleMTSCRAHandler();//new instance creation. wonwant to use the same icstnace across
            multipleMTSCRAHandler.MessageFromCardSwipeEvent += MessageFromCardSwipeEventRaised;//if error message is raise we r gonna handle it in messgafromcardswipeeventraise
            multipleMTSCRAHandler.CardSwipeDetectedEventHandler += VoucherSwipeDetected;
            multipleMTSCRAHandler.InitiateCardSwipe();
            SearchFocus = true;
        }
        /// <summary>
        /// Uses the sender's text as the message; the event arguments are ignored.
        /// </summary>
        public void MessageFromCardSwipeEventRaised(object sender, EventArgs args)
        {
            // If there is any error recived it will be handled here 
            MessageBox.Show(sender.ToString());
        }

        /// <summary>
        /// The bulk commands use Telerik's DelegateCommand, which passes a parameter object; the
        /// page commands use Prism's parameterless DelegateCommand.
        /// </summary>
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            NextPageCommand = new DelegateCommand(NextPageCommandHandler);
            PreviousPageCommand = new DelegateCommand(PreviousPageCommandHandler);
            BulkImportVouchersCommand = new Telerik.Windows.Controls.DelegateCommand(OnBulkImportVouchers);
            BulkExportVouchersCommand = new Telerik.Windows.Controls.DelegateCommand(OnBulkExportVouchers);

        }

        /// <summary>
        /// Downloads a server-generated TSV into the user's Downloads folder and then tries to open
        /// it. The file name carries a timestamp in "ddMMyyhhmmss" format. hh is the 12-hour clock,
        /// so 2:05:09 in the afternoon and 2:05:09 at night both give 020509.
        /// </summary>
        private void OnBulkExportVouchers(object obj)
        {
            try
            {
                // With no course selected the export stops silently, before IsBusy is raised.
                if (ApplicationData.Instance.SelectedCourse == null)
                {
                    return;
                }

                string pathUser = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

                string pathDownload = System.IO.Path.Combine(pathUser, "Downloads");

                pathDownload += @"\CreditVouchers_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".tsv";
                var clubId = ApplicationData.Instance.SelectedCourse.ID;
                // Builds the query with courseId taken from SelectedCourse.ID, unlike the list
                // calls, which send Club.ClubId.
                var url = RestConfig.EndPoint + RestConfig.BulkExportCreditVoucher + "?courseId=" + clubId.ToString() + "&voucherType=" + VoucherType;
                IsBusy = true;
                // The WebClient is created and started on the UI dispatcher, and its completion
                // handler sets IsBusy and shows message boxes.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    WebClient client = new WebClient();
                    client.Headers.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                    client.Headers.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
                    client.Headers.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);

                    client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler((sender, e) =>
                    {
                        IsBusy = false;
                        // An error or a cancellation shows the error's message, or a cancellation
                        // notice when there is no error, and skips opening the file.
                        if (e.Error != null || e.Cancelled)
                        {
                            MessageBox.Show(e.Error != null ? e.Error.Message : "Export was cancelled.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                        AlertManager.ShowAlert("Export complete", "Fenvoria", 2000);
                        try
                        {
                            // This has its own catch because the file is already saved at this
                            // point. A failure to open it only gets an informational message that
                            // includes the saved path.
                            OpenVouchersBulkExportInExcel(pathDownload);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(@"Although your export was downlaoded successfully to " + pathDownload + " , there was an error while opening the export in Excel.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                    });
                    client.DownloadFileAsync(new Uri(url), pathDownload);

                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Lets the user pick a .tsv or .csv file and reads all of it into memory. It checks the
        /// size against the limit in ApplicationData, then sends the course ID, path and bytes to
        /// POSDataAccess.BulkImportCreditVoucher. The reply either opens the import summary or
        /// shows the server's message.
        /// </summary>
        private void OnBulkImportVouchers(object obj)
        {
            try
            {
                OpenFileDialog od = new OpenFileDialog
                {
                    DefaultExt = ".csv",
                    Filter = "Excel files (.tsv, .csv) | *.tsv; *.csv;"
                };

                if (od.ShowDialog() == true)
                {
                    string filename = od.FileName;
                    SelectedPath = filename;


                    FileStream fileStream = File.OpenRead(filename);

                    var fileData = new byte[fileStream.Length];
                    // The whole file is read with one Read call. A length that does not fit in an
                    // int makes Convert.ToInt32 throw, and the outer catch shows that error.
                    fileStream.Read(fileData, 0, Convert.ToInt32(fileStream.Length));
                    var fileSize = CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(fileStream.Length));
                    var maxAllowedFileSize = CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));
                    // The file size from ConvertToMegaBytes is compared with the configured limit
                    // after ConvertTokiloBytes. When the file is larger, the import stops with a
                    // message that quotes the limit.
                    if (fileSize > maxAllowedFileSize)
                    {
                        MessageBox.Show("File size must " + maxAllowedFileSize.ToString() + " MB or below " );
                        return;
                    }
                    fileStream.Close();

                    var courseId = ApplicationData.Instance.SelectedCourse.ID;
                    IsBusy = true;
                    POSDataAccess.BulkImportCreditVoucher(courseId, SelectedPath, fileData, (xx) =>
                    {
                        // Only an HTTP 200 reply is parsed. It is parsed on the UI dispatcher
                        // because the handler sets bound collections and opens the summary.
                        if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                      {
                          var result = JsonConvert.DeserializeObject<CreditVoucherImportResponseBody>(xx.Content);
                          if (result.Status)
                          {
                              SuccessRecords = new ObservableCollection<Voucher>(result.Record.Success);
                              FailureData = new ObservableCollection<FailedToUpload>(result.Record.Failure);
                              SuccessCount = SuccessRecords.Count().ToString();
                              FailedCount = FailureData.Count().ToString();
                              IsImportResponseOpen = true;
                              // The list is reloaded from page 1 only when at least one voucher
                              // was imported.
                              if (SuccessRecords.Count() > 0)
                              {
                                  OnClearSearch();
                              }
                          }
                          else
                          {
                              // A reply with Status false shows the body's top-level "Message"
                              // token.
                              MessageBox.Show(((JValue)JObject.Parse(xx.Content).SelectToken("Message")).ToString(), "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                          }
                          IsBusy = false;
                      }));
                        }
                        else
                        {
                            IsBusy = false;
                            MessageBox.Show("Something went wrong");

                            // A non-200 reply shows a generic box first, then the server's
                            // "Message" when the body is JSON that has one.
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
        /// <summary>
        /// used to get the next page of records
        /// </summary>
        public void GetNextPage()
        {
            // Moves forward one page before loading. The plain path leaves VouchersList in place,
            // so PopulateRecords appends the next page to it. Starting on page 1 with 50 rows,
            // Next sets CurrentPage to 2 and the view then holds 100 rows. The search path clears
            // the list and shows only the new page.
            CurrentPage++;
            if (!string.IsNullOrEmpty(SearchText))
            {
                FilterRecordsAndSearch(CurrentPage);
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(async () => await PopulateRecords()), new object[] { });
            }

        }

        /// <summary>
        /// used to get the previous page of records
        /// </summary>
        public void GetPreviousPage()
        {
            // At page 1 or below, nothing happens.
            if (CurrentPage <= 1)
                return;
            CurrentPage--;
            if (!string.IsNullOrEmpty(SearchText))
            {
                FilterRecordsAndSearch(CurrentPage);
            }
            else
            {
                // Clearing the list makes PopulateRecords build a new collection, so going back
                // replaces the rows instead of appending to them.
                VouchersList = null;
                Application.Current.Dispatcher.BeginInvoke(new Action(async () => await PopulateRecords()), new object[] { });
            }
        }

        private void NextPageCommandHandler()
        {
            GetNextPage();
        }

        private void PreviousPageCommandHandler()
        {
            GetPreviousPage();
        }

        public void OnOpenStatus()
        {
            var open = VouchersList.Where(x => x.Status == "Open").ToList();
        }

        /// <summary>
        /// Returns the view to its default state: current date, empty search, page 1 and no list.
        /// It then queues PopulateRecords on the dispatcher. The constructor, ViewLoaded, OnEdit
        /// and a successful import all use it to refresh.
        /// </summary>
        protected override void OnClearSearch()
        {
            SelectedDate = DateTime.Now;
            ShouldScrollToTop = true;
            SearchText = string.Empty;
            CurrentPage = 1;
            VouchersList = null;
            Application.Current.Dispatcher.BeginInvoke(new Action(async () => await PopulateRecords()), new object[] { });
        }

        /// <summary>
        /// Like OnClearSearch, but starts from an empty collection instead of null. It loads
        /// through PopulateRecordsOnClearSearch, which sends only the club ID, page, type and page
        /// size.
        /// </summary>
        private void PopulaterecordonEdit()
        {
            ShouldScrollToTop = true;
            SearchText = string.Empty;
            CurrentPage = 1;
            VouchersList = new ObservableCollection<Voucher>();
            PopulateRecordsOnClearSearch();
        }

        /// <summary>
        /// Sets IsSearch so FilterRecordsAndSearch replaces the list, then always searches from
        /// page 1.
        /// </summary>
        private void OnFilter()
        {
            IsSearch = true;
            // The null-conditional is needed because the list is null until the first page
            // arrives.
            VouchersList?.Clear();

            FilterRecordsAndSearch(1);
            SearchFocus = true;
        }


        /// <summary>
        /// Searches one page of 50 vouchers by text, SelectedDate, club and voucher type. The
        /// results replace whatever VouchersList held.
        /// </summary>
        private void FilterRecordsAndSearch(int pageNumber)
        {

            IsBusy = true;
            CurrentPage = pageNumber;

            POSDataAccess.GetSearchCreditVoucherListData(new { fromDate = SelectedDate, searchText = SearchText, scId = ApplicationData.Instance.SelectedCourse.Club.ClubId, voucherType = VoucherType, page = CurrentPage, pageSize = 50 }, (xx) =>
            {
                // A 401 reply logs the user out and returns before IsBusy is reset.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {

                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = Newtonsoft.Json.JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        // A new collection is made for a fresh search or when there is no list
                        // yet. The Clear after it means the search results never append to earlier
                        // rows.
                        if ((!string.IsNullOrEmpty(SearchText) && IsSearch) || VouchersList == null)
                        {
                            VouchersList = new ObservableCollection<Voucher>();
                        }
                        VouchersList.Clear();
                        VouchersList.AddRange((response).Record.ToList());
                        // Convert.ToString of a null Totals gives an empty string, so the total
                        // becomes 0. A value of 125.50 becomes 125.50m.
                        TotalVoucherAmount = Convert.ToString(response.Totals) != "" ? Convert.ToDecimal(response.Totals) : 0;
                        IsSearch = false;
                        TotalPages = response.TotalPages;
                        // The page the server reports wins over the page that was requested.
                        CurrentPage = response.Page;
                    }), new object[] { });
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                };
                // Runs in the callback itself, outside the dispatcher block, so the error path
                // also clears the busy flag.
                IsBusy = false;
            });
        }

        /// <summary>
        /// Shows the voucher read-only in a modal popup owned by the main window. The list is not
        /// reloaded afterwards.
        /// </summary>
        private void OnView(object voucher)
        {
            Window popup = new ViewCreditVoucherPopup(voucher as Voucher)
            {
                Owner = Application.Current.MainWindow
            };
            popup.ShowDialog();
        }

        /// <summary>
        /// Opens the edit popup modally and reloads from page 1 only when its Result is
        /// MessageBoxResult.None after it closes.
        /// </summary>
        private void OnEdit(object voucher)
        {
            var updatePopup = new EditCreditVoucherPopup(voucher as Voucher)
            {
                Owner = Application.Current.MainWindow
            };
            updatePopup.ShowDialog();
            if (updatePopup.Result == System.Windows.MessageBoxResult.None)
            {
                OnClearSearch();
            }
        }

        /// <summary>
        /// Opens the voucher's ledger in a modal popup owned by the main window.
        /// </summary>
        private void OnUsage(object voucher)
        {
            var usagePopup = new VoucherLedgerView(voucher as Voucher)
            {
                Owner = Application.Current.MainWindow
            };
            bool? dialogResult = usagePopup.ShowDialog();
            // A false dialog result reruns ViewLoaded. That resets to page 1, reloads, and
            // attaches a new card-swipe handler after closing the current one.
            if (dialogResult == false)
            {
                OnUnloaded();
                ViewLoaded();
            }
        }
        #endregion

        /// <summary>
        /// Loads the current page of 50 vouchers with RestSharp. It posts a JSON body of date,
        /// search text, club, page and type, with the API key, user token and POS version headers.
        /// It is queued on the UI dispatcher by OnClearSearch and the paging methods.
        /// </summary>
        public async Task PopulateRecords()
        {
            IsBusy = true;

            var requestBody = new
            {
                fromDate = SelectedDate,
                searchText = SearchText,
                scId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                page = CurrentPage,
                voucherType = VoucherType,
                pageSize = 50
            };
            // Creating Object of RestSharp
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CreditVoucherListData, Method.POST);
            string postRequestBody = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", postRequestBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            var cancellationTknSrc = new CancellationTokenSource();
            var result = await client.ExecuteTaskAsync(request, cancellationTknSrc.Token);

            // Only an HTTP 200 body is parsed; an empty body gives null. Success is a Status of 1
            // in that body.
            var response = result.StatusCode == HttpStatusCode.OK ? JsonConvert.DeserializeObject<CreditVoucherResponseBody>(result.Content) : null;
            // Success needs both a parsed body and a Status of 1. Anything else shows the body's
            // Message, or a generic text when there is none.
            if (response != null && response.Status == 1)
            {
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsBusy = false;
                    // A null list gets a new collection from this page; an existing list has the
                    // page appended to it.
                    if (VouchersList == null)
                    {
                        VouchersList = new ObservableCollection<Voucher>(response.Record.ToList());
                    }
                    else
                    {
                        VouchersList.AddRange((response).Record.ToList());
                    }
                    TotalVoucherAmount = Convert.ToString(response.Totals) != "" ? Convert.ToDecimal(response.Totals) : 0;
                    TotalPages = response.TotalPages;
                    CurrentPage = response.Page;
                }), new object[] { });
            }
            else
            {
                IsBusy = false;
                // A non-200 reply leaves response null, so the generic text is shown.
                MessageBox.Show(string.IsNullOrWhiteSpace(response?.Message) ? "Something went wrong" : response.Message);
            }
        }

        /// <summary>
        /// Loads a page by club ID, page, type and a page size of 50 through POSDataAccess. It
        /// sends no search text or date. It appends to the list unless EditModeEnabled forces a
        /// fresh collection.
        /// </summary>
        public void PopulateRecordsOnClearSearch()
        {
            IsBusy = true;

            POSDataAccess.GetCreditVoucherListData(new { Id = ApplicationData.Instance.SelectedCourse.Club.ClubId, page = CurrentPage, voucherType = VoucherType, pageSize = 50 }, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = Newtonsoft.Json.JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        if (EditModeEnabled)
                        {
                            VouchersList = new ObservableCollection<Voucher>();
                        }
                        if (VouchersList == null)
                        {
                            VouchersList = new ObservableCollection<Voucher>(response.Record.ToList());
                        }
                        else
                        {
                            VouchersList.AddRange((response).Record.ToList());
                        }
                        TotalVoucherAmount = Convert.ToString(response.Totals) != "" ? Convert.ToDecimal(response.Totals) : 0;
                        TotalPages = response.TotalPages;
                        CurrentPage = response.Page;

                    }), new object[] { });
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                };
                // Runs for every reply except a 401, after the UI update has been queued.
                SearchFocus = true;
                IsBusy = false;
            });
        }
        /// <summary>
        /// Builds the Excel report request from the current filters. Non-empty search text goes
        /// through the search endpoint; otherwise the list endpoint is used. Neither body carries
        /// page fields, and both send exportRecored as false.
        /// </summary>
        private void ExportAllRefundVoucherReport()
        {
            if (!string.IsNullOrEmpty(SearchText))
            {
                var requestBody = new
                {
                    searchText = SearchText,
                    clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    voucherType = VoucherType,
                    fromDate = SelectedDate,
                    exportRecored = false
                };
                GetSearchedCreditVouchersForExport(requestBody);
            }
            else
            {
                var requestBody = new
                {
                    clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    voucherType = VoucherType,
                    fromDate = SelectedDate,
                    exportRecored = false
                };
                GetDataToExportAllIntoExcel(requestBody);
            }
        }
        /// <summary>
        /// Fetches vouchers for the report and writes them to Excel. IsBusy is only raised once the
        /// reply arrives, inside the callback. Errors while parsing or writing the report are
        /// caught and shown.
        /// </summary>
        private void GetDataToExportAllIntoExcel(object requestBody)
        {

            POSDataAccess.GetCreditVoucherListData(requestBody, (xx) =>
            {
                IsBusy = true;
                ObservableCollection<Voucher> list = new ObservableCollection<Voucher>();
                try
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var response = Newtonsoft.Json.JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                        list.AddRange(response.Record.ToList());
                        GenerateReportWithData(list);
                        IsBusy = false;
                    }
                    else
                    {
                        IsBusy = false;
                        MessageBox.Show("Something went wrong");
                    };
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    MessageBox.Show(ex.Message);
                }

            });
        }
        /// <summary>
        /// The search-based twin of GetDataToExportAllIntoExcel. Unlike it, this method raises
        /// IsBusy before sending and has no try/catch around parsing or writing the report.
        /// </summary>
        private void GetSearchedCreditVouchersForExport(object requestBody1)
        {
            IsBusy = true;
            POSDataAccess.GetSearchCreditVoucherListData(requestBody1, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {

                    LogoutonUnAuthorizedAccess();
                    return;
                }
                ObservableCollection<Voucher> list = new ObservableCollection<Voucher>();
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = Newtonsoft.Json.JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                    list.AddRange(response.Record);
                    GenerateReportWithData(list);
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
        /// Projects each voucher onto a fixed set of report columns and hands the table to
        /// ExcelUtility, with "Refund Vouchers" and "RefundVouchers" as the names. Dates are
        /// formatted as "dd MMM yyyy", or stay null when missing.
        /// </summary>
        private void GenerateReportWithData(ObservableCollection<Voucher> collection)
        {
            if (collection != null)
            {
                DataTable transactionsTable = ListToDatatableConvertUtility.ConvertToDataTable(collection.Select(voucher => new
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
                    voucher.Status,
                }).ToList());
                ExcelUtility.WriteDataTableToExcel(transactionsTable, "Refund Vouchers", "RefundVouchers", "RefundVouchers");
            }
        }
        /// <summary>
        /// Turns swiped track data into search text and runs a search. With a usable Track2 such as
        /// ";1234=2512", the text before '=' is ";1234", which becomes "1234" once leading spaces
        /// and ';' are removed. With a masked Track1 such as "%B1234^NAME", the text before '^' is
        /// "%B1234", which becomes "1234" once "%B" is removed. When neither track is usable, the
        /// search text is set to an empty string.
        /// </summary>
        private void VoucherSwipeDetected(object sender, SwipeEventHandlerArguments e)
        {
            CardData cardData = sender as CardData;
            string decryptCreditCardNo = "";
            if (cardData.IsHIDSwipeUsable())
            {
                decryptCreditCardNo = cardData.Track2.Split('=')[0];//it is used to obtain the credit card no from the track2 value
                decryptCreditCardNo = decryptCreditCardNo.TrimStart();
                decryptCreditCardNo = decryptCreditCardNo.Replace(";", "");

            }
            else if (cardData.IsHIDSwipeUsableMasked())
            {
                decryptCreditCardNo = cardData.Track1Masked.Split('^')[0];//it is used to obtain the credit card no from the masked track1 value
                decryptCreditCardNo = decryptCreditCardNo.TrimStart();
                decryptCreditCardNo = decryptCreditCardNo.Replace("%B", "");
            }
            // The constructor sets SearchText to an empty string, so this guard only skips the
            // search when SearchText has been set to null elsewhere.
            if (SearchText != null)
            {
                SearchFocus = true;
                SearchText = decryptCreditCardNo;
                OnFilter();
            }
        }
        /// <summary>
        /// Stops the swipe listener and clears the reference so that ViewLoaded can attach a new
        /// one. A second call does nothing because of the null check.
        /// </summary>
        private void OnUnloaded()
        {
            if (multipleMTSCRAHandler != null)
            {
                multipleMTSCRAHandler.CloseCardSwipe();//call close card swips
                multipleMTSCRAHandler = null;//we gonnachange it with a nnew instance afterwards
            }
        }


    }
}
