/*
 * Shows a paged list of vouchers of the "MembershipApplication" type for the selected course, and
 * lets the user search, page, view, edit, delete, import and export them. Page loads go through
 * PopulateRecords, which appends to VouchersList, or FilterRecordsAndSearch, which replaces its
 * contents. Both send the page number, search text and selected date, and copy the server's page,
 * page count and total back into CurrentPage, TotalPages and TotalVoucherAmount. Server replies
 * arrive in callbacks, and their list changes are queued to the WPF dispatcher. ViewLoaded has to
 * run to start the card reader, whose swipes feed the search; OnUnloaded stops the reader.
 */
using Newtonsoft.Json.Linq;
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Handler;
using POSApp.Models;
using POSApp.Views.Reports;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace POSApp.ViewModels.Vouchers
{
    /// <summary>
    /// Exported to MEF with a NonShared policy, so each import of this view model gets its own
    /// instance, with its own list, paging state and card-reader handler.
    /// </summary>
    [Export(typeof(MembershipApplicationVouchersViewModel))]
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public class MembershipApplicationVouchersViewModel : ViewModelBase
    {
        /// <summary>
        /// Read only by PopulateRecordsOnClearSearch, where true makes the loaded page replace the
        /// list instead of being appended to it.
        /// </summary>
        private bool editModeEnabled;
        public bool EditModeEnabled
        {
            get { return editModeEnabled; }
            set
            {
                editModeEnabled = value;
                RaisePropertyChanged(nameof(EditModeEnabled));
            }
        }
        [Import]
        public Microsoft.Practices.Prism.Regions.IRegionManager RegionManager { get; set; }

        [Import]
        public Microsoft.Practices.ServiceLocation.IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// A null value means no page is held yet. PopulateRecords and PopulateRecordsOnClearSearch
        /// build a new collection when it is null and append to it otherwise, so callers set it to
        /// null first when the next load must replace the list.
        /// </summary>
        private ObservableCollection<Voucher> _vouchers;
        public ObservableCollection<Voucher> VouchersList
        {
            get { return _vouchers; }
            set
            {
                _vouchers = value;
                RaisePropertyChanged(nameof(VouchersList));
            }
        }

        private ObservableCollection<Voucher> _tempvouchers;
        public ObservableCollection<Voucher> TempVouchersList
        {
            get { return _tempvouchers; }
            set
            {
                _tempvouchers = value;
                RaisePropertyChanged(nameof(TempVouchersList));
            }
        }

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
        /// <summary>
        /// Pages are numbered from 1. After each successful load the value is overwritten with the
        /// page the server reports.
        /// </summary>
        private int _currentPage = 1;
        private int _totalPages;
        private string _selectedPath;
        private DateTime _selectedDate;
        /// <summary>
        /// Together with the four fields below, this holds the result of the last bulk import:
        /// whether the result panel is open, the imported and rejected rows, and their counts as
        /// text.
        /// </summary>
        private bool isImportResponseOpen;
        private ObservableCollection<Voucher> successRecords;
        private ObservableCollection<FailedToUpload> failureData;
        private string successCount;
        private string failedCount;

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
        public ICommand ExportAllMembershipApplicationVoucherCommand { get; set; }

        public MTSCRAHandler mTSCRAHandlerSearch { get; set; }
        /// <summary>
        /// Created and subscribed in ViewLoaded and closed and cleared in OnUnloaded, so it is
        /// non-null only while the view is shown.
        /// </summary>
        public MultipleMTSCRAHandler multipleMTSCRAHandler { get; set; }
        public ViewOptions ViewOption { get; set; }

        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                RaisePropertyChanged(nameof(StartDate));
            }
        }
        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                RaisePropertyChanged(nameof(EndDate));
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                RaisePropertyChanged(nameof(SearchText));
            }
        }

        public string VoucherType
        {
            get { return _voucherType; }
            set
            {
                _voucherType = value;
                RaisePropertyChanged(nameof(VoucherType));
            }
        }

        public bool IsSearch
        {
            get { return _isSearch; }
            set
            {
                _isSearch = value;
                RaisePropertyChanged(nameof(IsSearch));
            }
        }

        public bool SearchFocus
        {
            get { return searchFocus; }
            set
            {
                searchFocus = value;
                RaisePropertyChanged(nameof(SearchFocus));
            }
        }

        public bool ShouldScrollToTop
        {
            get { return _shouldScrollToTop; }
            set
            {
                _shouldScrollToTop = value;
                RaisePropertyChanged(nameof(ShouldScrollToTop));
            }
        }

        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }
        public bool IsDayView
        {
            get { return _IsDayView; }
            set
            {
                _IsDayView = value;
                RaisePropertyChanged(nameof(IsDayView));
            }
        }
        public bool IsWeekView
        {
            get { return _IsWeekView; }
            set
            {
                _IsWeekView = value;
                RaisePropertyChanged(nameof(IsWeekView));
            }
        }
        public bool IsMonthView
        {
            get { return _IsMonthView; }
            set
            {
                _IsMonthView = value;
                RaisePropertyChanged(nameof(IsMonthView));
            }
        }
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
        /// Set from the TotalPages of each list response; the paging methods in this class do not
        /// read it.
        /// </summary>
        public int TotalPages
        {
            get { return _totalPages; }
            set
            {
                _totalPages = value;
                RaisePropertyChanged(nameof(TotalPages));
            }
        }
        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                RaisePropertyChanged(nameof(CurrentPage));
            }
        }
        public string SelectedPath
        {
            get
            {
                return _selectedPath;
            }
            set
            {
                _selectedPath = value;
                RaisePropertyChanged(nameof(SelectedPath));
            }
        }
        public DateTime SelectedDate
        {
            get { return _selectedDate; }
            set
            {
                _selectedDate = value;
                RaisePropertyChanged(nameof(SelectedDate));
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
                RaisePropertyChanged(nameof(IsImportResponseOpen));
            }
        }
        public ObservableCollection<Voucher> SuccessRecords
        {
            get
            {
                return successRecords;
            }
            set
            {
                successRecords = value;
                RaisePropertyChanged(nameof(SuccessRecords));
            }
        }
        public ObservableCollection<FailedToUpload> FailureData
        {
            get
            {
                return failureData;
            }
            set
            {
                failureData = value;
                RaisePropertyChanged(nameof(FailureData));
            }
        }
        public string SuccessCount
        {
            get
            {
                return successCount;
            }
            set
            {
                successCount = value;
                RaisePropertyChanged(nameof(SuccessCount));
            }
        }

        public string FailedCount
        {
            get
            {
                return failedCount;
            }
            set
            {
                failedCount = value;
                RaisePropertyChanged(nameof(FailedCount));
            }
        }
        /// <summary>
        /// A new two-item list is built on every read.
        /// </summary>
        public IList<string> Vouchers
        {
            get
            {
                return new List<string>() { "All", "Gift" };
            }
        }
        /// <summary>
        /// Set from the Totals of each list response, with 0 when Totals is null or empty.
        /// </summary>
        private decimal totalVoucherAmount;
        public decimal TotalVoucherAmount
        {
            get { return totalVoucherAmount; }
            set
            {
                totalVoucherAmount = value;
                RaisePropertyChanged(nameof(TotalVoucherAmount));
            }
        }

        /// <summary>
        /// VoucherType is set before OnClearSearch, and every request body built later reads it.
        /// OnClearSearch only queues its load on the dispatcher. That load reads the selected
        /// course's club id when it runs, not when it is queued. SelectedDate is set again further
        /// down, after OnClearSearch has also set it to now.
        /// </summary>
        [ImportingConstructor]
        public MembershipApplicationVouchersViewModel()
        {
            SearchText = string.Empty;
            VoucherType = "MembershipApplication";

            CurrentPage = 1;
            VouchersList = null;
            OnClearSearch();

            SelectedDate = DateTime.Now;
            IsYearView = true;
            InitCommand();

            ViewCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(OnView);
            EditCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(OnEdit);
            DeleteCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(OnDelete);
            UsageCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(OnUsage);
            FilterCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnFilter);
            ClearSearchCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnClearSearch);
            UnloadedCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnUnloaded);
            StartDate = DateTime.Now;
            EndDate = DateTime.Now;
            OpenStatus = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnOpenStatus);
            ExportAllMembershipApplicationVoucherCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(
                ExportAllMembershipApplicationVoucher
                );
        }
        /// <summary>
        /// Reloads page 1 only when a list is already held, for example when the view is shown
        /// again. On a first showing, the load queued by the constructor fills the list. A new
        /// card-reader handler is created on every call, its events are wired to this instance, and
        /// then swipe detection is started.
        /// </summary>
        private void ViewLoaded()
        {
            IsYearView = true;
            if (VouchersList != null)
            {
                CurrentPage = 1;
                OnClearSearch();
            }
            multipleMTSCRAHandler = new MultipleMTSCRAHandler();
            multipleMTSCRAHandler.MessageFromCardSwipeEvent += MessageFromCardSwipeEventRaised;
            multipleMTSCRAHandler.CardSwipeDetectedEventHandler += VoucherSwipeDetected;
            multipleMTSCRAHandler.InitiateCardSwipe();
            SearchFocus = true;
        }
        /// <summary>
        /// Shows the sender's ToString text of any message the card reader raises.
        /// </summary>
        public void MessageFromCardSwipeEventRaised(object sender, EventArgs args)
        {
            System.Windows.MessageBox.Show(sender.ToString());
        }
        /// <summary>
        /// The bulk import and export commands use Telerik's DelegateCommand, which passes the
        /// command parameter. The other three commands here use Prism's parameterless
        /// DelegateCommand.
        /// </summary>
        private void InitCommand()
        {
            ViewLoadedCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(ViewLoaded);
            NextPageCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(NextPageCommandHandler);
            PreviousPageCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(PreviousPageCommandHandler);
            BulkImportVouchersCommand = new DelegateCommand(OnBulkImportVouchers);
            BulkExportVouchersCommand = new DelegateCommand(OnBulkExportVouchers);
        }

        /// <summary>
        /// Downloads the course's vouchers of the current type as a .tsv file into the user's
        /// Downloads folder and then tries to open it in Excel. Unlike the list requests, which
        /// send the club id, this request sends the course's ID as courseId.
        /// </summary>
        private void OnBulkExportVouchers(object obj)
        {
            try
            {
                // With no course selected, the method returns without any message.
                if (ApplicationData.Instance.SelectedCourse == null)
                    return;
                string pathUser = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                string pathDownload = System.IO.Path.Combine(pathUser, "Downloads");
                // The file name carries a timestamp in ddMMyyhhmmss form: day, month, two-digit
                // year, then hour on the 12-hour clock, minutes and seconds.
                pathDownload = pathDownload + "\\CreditVouchers_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".tsv";
                var clubId = ApplicationData.Instance.SelectedCourse.ID;
                var url = RestConfig.EndPoint + RestConfig.BulkExportCreditVoucher + "?" + "courseId=" + clubId + "&voucherType=" + VoucherType;
                // IsBusy is cleared only in the DownloadFileCompleted handler, so it stays set for
                // the whole download.
                IsBusy = true;
                //REST API CALLS ARE IMPLEMENTED USING RESTSHARP. BUT DOWNLOAD FILE FROM REST RESPONSE IS NOT POSSIBLE. SO WEBCLIENT CLASS IS USED.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The WebClient is created and the download started inside the dispatcher
                    // call, on the UI thread. Its completion event is then raised there too, so
                    // the handler can update bound properties and show message boxes.
                    WebClient webClient = new WebClient();
                    webClient.Headers.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                    webClient.Headers.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
                    webClient.Headers.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
                    // Runs when the download ends. IsBusy is cleared first, so it is reset on
                    // error, on cancellation and on success alike.
                    webClient.DownloadFileCompleted += (sender, e) =>
                    {
                        IsBusy = false;
                        if (e.Error != null || e.Cancelled)
                        {
                            MessageBox.Show(e.Error != null ? e.Error.Message : "Export was cancelled.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                        AlertManager.ShowAlert("Export complete", "Fenvoria");
                        try
                        {
                            // Excel is opened hidden with alerts off while the workbook loads, and
                            // is shown only once Open has returned. If Excel cannot be started or
                            // the file cannot be opened, the catch below reports the path where
                            // the file was saved.
                            var excel = new Microsoft.Office.Interop.Excel.Application();
                            excel.Visible = false;
                            excel.DisplayAlerts = false;
                            var workbook = excel.Workbooks.Open(pathDownload);
                            excel.Visible = true;
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Although your export was downlaoded successfully to " + pathDownload + " , there was an error while opening the export in Excel.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    };
                    webClient.DownloadFileAsync(new Uri(url), pathDownload);
                }));
            }
            catch (Exception ex)
            {
                // Catches only failures that happen before the download is queued, such as
                // building the path or URL. Errors inside the queued download are reported by the
                // completed handler.
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Lets the user pick a .tsv or .csv file, checks its size against the configured maximum,
        /// uploads its bytes for the selected course, and shows the rows the server accepted and
        /// rejected.
        /// </summary>
        private void OnBulkImportVouchers(object obj)
        {
            try
            {
                var openFile = new Microsoft.Win32.OpenFileDialog();
                openFile.DefaultExt = ".csv";
                openFile.Filter = "Excel files (.tsv, .csv) | *.tsv; *.csv;";
                var result = openFile.ShowDialog();
                if (result == true)
                {
                    string path = openFile.FileName;
                    SelectedPath = path;
                    // The whole file is read into memory before the size check, because the same
                    // bytes are sent in the upload.
                    System.IO.FileStream fs = System.IO.File.OpenRead(path);
                    byte[] fileData = new byte[fs.Length];
                    fs.Read(fileData, 0, System.Convert.ToInt32(fs.Length));
                    // The file length and ApplicationData.Instance.MaxAllowedContentLength are
                    // converted by two different CommonFunctions helpers before they are compared.
                    // A file over the limit is closed and not uploaded.
                    decimal MBLength = CommonFunctions.ConvertToMegaBytes(System.Convert.ToInt64(fs.Length));
                    decimal allowedMBLength = CommonFunctions.ConvertTokiloBytes(System.Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));
                    if (MBLength > allowedMBLength)
                    {
                        fs.Close();
                        MessageBox.Show("File size must " + allowedMBLength.ToString() + " MB or below ");
                        return;
                    }
                    fs.Close();
                    var courseID = ApplicationData.Instance.SelectedCourse.ID;
                    IsBusy = true;
                    // The callback may run off the UI thread, so on an OK reply all UI work is
                    // queued to the dispatcher. On other replies, IsBusy is cleared directly in
                    // the callback.
                    POSDataAccess.BulkImportCreditVoucher(courseID, SelectedPath, fileData, (x) =>
                    {
                        if (x.StatusCode == HttpStatusCode.OK)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                var response = Newtonsoft.Json.JsonConvert.DeserializeObject<CreditVoucherImportResponseBody>(x.Content);
                                // With a true Status, the accepted and rejected rows fill the
                                // result panel, and their counts are stored as text. The list is
                                // reloaded from page 1 only when at least one row was accepted.
                                // With a false Status, the server's Message token is shown.
                                if (response.Status)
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
                                    MessageBox.Show(JObject.Parse(x.Content).SelectToken("Message").Value<JValue>().ToString(), "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                                IsBusy = false;
                            }));
                        }
                        else
                        {
                            IsBusy = false;
                            MessageBox.Show("Something went wrong");
                            // The server's Message is shown only when the body is JSON that has one.
                            var message = !string.IsNullOrEmpty(x.Content) && x.ContentType?.Contains("json") == true ? JObject.Parse(x.Content).SelectToken("Message") : null;
                            if (message != null)
                                MessageBox.Show(message.ToString(), "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                // Any exception, from the file dialog, the read or the upload call, is shown as an
                // information message.
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }
        /// <summary>
        /// The page number is increased before the request. With search text,
        /// FilterRecordsAndSearch replaces the list with that page. Without it, PopulateRecords
        /// appends the page to what is held, so the list grows: 50 rows after page 1 become 100
        /// after page 2.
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
                // PopulateRecords is queued on the dispatcher and awaited inside the queued
                // lambda, so its list updates happen on the UI thread.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                {
                    await PopulateRecords();
                }));
            }
        }


        public void GetPreviousPage()
        {
            // This follows the same flow as GetNextPage, except that without search text the list
            // is cleared first, so the earlier page replaces what is listed.
            if (CurrentPage <= 1)
                return;
            // From page 3 this asks for page 2. Without search text, the list is set to null
            // below, so PopulateRecords builds a new collection holding only that page.
            CurrentPage = CurrentPage - 1;
            if (!string.IsNullOrEmpty(SearchText))
            {
                FilterRecordsAndSearch(CurrentPage);
            }
            else
            {
                VouchersList = null;
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                {
                    await PopulateRecords();
                }));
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
            var result = VouchersList.Where(x => x.Status == "Open").ToList();
            foreach (Voucher voucher in result)
            {
            }
        }
        /// <summary>
        /// Resets the view to an unfiltered first page: today's date, empty search text, page 1 and
        /// a null list, so the queued PopulateRecords builds a fresh collection. The load is queued
        /// with BeginInvoke, so callers on callback threads, such as the delete handler, still get
        /// the list built on the UI thread.
        /// </summary>
        private void OnClearSearch()
        {
            SelectedDate = DateTime.Now;
            ShouldScrollToTop = true;
            SearchText = string.Empty;
            CurrentPage = 1;
            VouchersList = null;
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
            {
                await PopulateRecords();
            }));
        }
        private void PopulaterecordonEdit()
        {
            ShouldScrollToTop = true;
            SearchText = string.Empty;
            CurrentPage = 1;
            VouchersList = new ObservableCollection<Voucher>();
            PopulateRecordsOnClearSearch();


        }
        /// <summary>
        /// IsSearch is set before the request so that FilterRecordsAndSearch's callback replaces
        /// the list with a new collection. The current list is emptied at once, so old rows are not
        /// shown while the search runs. The search always starts from page 1.
        /// </summary>
        private void OnFilter()
        {
            IsSearch = true;
            VouchersList?.Clear();
            FilterRecordsAndSearch(1);
            SearchFocus = true;
        }
        /// <summary>
        /// Requests one page of up to 50 vouchers matching SearchText, the selected date, the club
        /// and the voucher type. The page number is stored before the request, and the server's
        /// page and page count replace it afterwards.
        /// </summary>
        private void FilterRecordsAndSearch(int pageNumber)
        {
            IsBusy = true;
            CurrentPage = pageNumber;
            var requestBody = new
            {
                StartDate = SelectedDate,
                SearchText = SearchText,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                VoucherType = VoucherType,
                Page = CurrentPage,
                ResultSize = 50
            };
            POSDataAccess.GetSearchCreditVoucherListData(requestBody, (xx) =>
             {
                 // An unauthorized reply logs the user out and returns before IsBusy is cleared or
                 // any message is shown.
                 if (xx.StatusCode == HttpStatusCode.Unauthorized)
                 {
                     LogoutonUnAuthorizedAccess();
                     return;
                 }
                 if (xx.StatusCode == HttpStatusCode.OK)
                 {
                     var response = Newtonsoft.Json.JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                     System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                     {

                         IsBusy = false;
                         // A new collection is created when none exists or when a fresh search
                         // with text is running. Clear and AddRange then run in every case, so a
                         // search result always replaces the rows rather than adding to them.
                         if (VouchersList == null || (!string.IsNullOrEmpty(SearchText) && IsSearch))
                         {
                             VouchersList = new ObservableCollection<Voucher>();
                         }
                         VouchersList.Clear();
                         VouchersList.AddRange(response.Record.ToList());
                         // Convert.ToString returns an empty string for null, so a null or empty
                         // Totals gives 0. Otherwise the value is parsed, so a Totals of "125.50"
                         // gives 125.50.
                         TotalVoucherAmount = Convert.ToString(response.Totals) != "" ? Convert.ToDecimal(response.Totals) : 0;
                         // Cleared after the first page of a search, so later pages of the same
                         // search reuse the existing collection.
                         IsSearch = false;
                         TotalPages = response.TotalPages;
                         CurrentPage = response.Page;
                     }));
                 }
                 else
                 {
                     System.Windows.MessageBox.Show("Something went wrong");
                 }
                 // Runs on the callback thread for every reply other than an unauthorized one,
                 // possibly before the queued list update has run.
                 IsBusy = false;
             });
        }
        /// <summary>
        /// Opens a modal detail window owned by the main window. A parameter that is not a Voucher
        /// is passed on as null.
        /// </summary>
        private void OnView(object voucher)
        {
            ViewCreditVoucherPopup loginWin = new ViewCreditVoucherPopup(voucher as Voucher);
            loginWin.Owner = System.Windows.Application.Current.MainWindow;
            loginWin.ShowDialog();
        }
        /// <summary>
        /// Opens the edit window modally. After it closes, the list is reloaded from page 1 only
        /// when its Result, cast to int, is 0.
        /// </summary>
        private void OnEdit(object voucher)
        {
            var EditWin = new EditCreditVoucherPopup(voucher as Voucher);
            EditWin.Owner = System.Windows.Application.Current.MainWindow;
            EditWin.ShowDialog();
            if ((int)EditWin.Result == 0)
            {
                OnClearSearch();
            }
        }
        /// <summary>
        /// Asks for confirmation and then sends the delete request for the voucher's Id. The reply
        /// body's Status decides the outcome: 1 shows a success alert and reloads page 1, and any
        /// other value shows the Telerik alert with the error text.
        /// </summary>
        private void OnDelete(object voucher)
        {
            if (MessageBox.Show("Are you sure you want to delete Voucher?", "Delete", MessageBoxButton.YesNo,
                MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                var requestBody = new { IDsToDelete = (voucher as Voucher).Id };
                POSDataAccess.DeleteVoucher((voucher as Voucher).Id, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var content = xx.Content;
                        var result = Newtonsoft.Json.JsonConvert.DeserializeObject<RootObject>(xx.Content);
                        if (result.Status == 1)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                AlertManager.ShowAlert("Voucher Deleted sucessfully");
                            }));
                            // Called from the callback thread. OnClearSearch sets properties here
                            // and queues the reload itself on the dispatcher.
                            OnClearSearch();
                        }
                        else
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                
                                RadWindow.Alert("Error: Credit voucher can not be deleted as orders have been placed here already");
                            }));

                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Something went wrong");
                    }
                });
            }
        }
        /// <summary>
        /// Opens the voucher's usage ledger as a modal window owned by the main window.
        /// </summary>
        private void OnUsage(object voucher)
        {
            VoucherLedgerView loginWin = new VoucherLedgerView(voucher as Voucher);
            loginWin.Owner = System.Windows.Application.Current.MainWindow;
            loginWin.ShowDialog();

        }
        /// <summary>
        /// Posts the page request directly with RestSharp, with the same body fields as the search
        /// request and the same API key, user token and version headers used elsewhere. The page is
        /// appended to VouchersList, or becomes the list when VouchersList is null, so callers set
        /// the list to null when the page must replace it.
        /// </summary>
        public async Task PopulateRecords()
        {
            IsBusy = true;
            var requestBody = new
            {
                StartDate = SelectedDate,
                SearchText = SearchText,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                Page = CurrentPage,
                VoucherType = VoucherType,
                ResultSize = 50
            };

            var client2 = new RestClient(RestConfig.EndPoint);
            var request2 = new RestRequest(RestConfig.CreditVoucherListData, Method.POST);
            var actualJsonRequestBody2 = Newtonsoft.Json.JsonConvert.SerializeObject(requestBody);
            request2.AddParameter("application/json", actualJsonRequestBody2, ParameterType.RequestBody);
            request2.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request2.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request2.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request2.AddHeader("Content-Type", "application/json");
            var tokens2 = new System.Threading.CancellationTokenSource();
            var response1 = await client2.ExecuteTaskAsync(request2, tokens2.Token);
            var responseContent1 = response1.Content;
            // A missing body is swapped for an empty string before it is parsed. The null check
            // below covers a reply that gives no object.
            var response = Newtonsoft.Json.JsonConvert.DeserializeObject<CreditVoucherResponseBody>(responseContent1 ?? string.Empty);

            // Only a reply whose Status is 1 updates the list. Any other reply, an unreadable body
            // included, clears IsBusy and shows the server's Message, or a generic text when that
            // is blank.
            if (response != null && response.Status == 1)
            {
                // The update is queued to the dispatcher and awaited, so the list, totals and
                // paging are set on the UI thread before this task completes.
                await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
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
                        TotalVoucherAmount = Convert.ToString(response.Totals) != "" ? Convert.ToDecimal(response.Totals) : 0;
                        TotalPages = response.TotalPages;
                        CurrentPage = response.Page;
                    }));
            }
            else
            {
                IsBusy = false;
                System.Windows.MessageBox.Show(string.IsNullOrWhiteSpace(response?.Message) ? "Something went wrong" : response.Message);
            }
        }
        /// <summary>
        /// Loads a page without search text or date, sending only the club, page, type and page
        /// size, through the same POSDataAccess list call the export uses. With EditModeEnabled the
        /// page replaces the list; otherwise it is appended, or becomes the list when VouchersList
        /// is null.
        /// </summary>
        public void PopulateRecordsOnClearSearch()
        {
            IsBusy = true;
            var requestBody = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                Page = CurrentPage,
                VoucherType = VoucherType,
                ResultSize = 50
            };
            POSDataAccess.GetCreditVoucherListData(requestBody, (xx) =>
             {
                 if (xx.StatusCode == HttpStatusCode.Unauthorized)
                 {
                     LogoutonUnAuthorizedAccess();
                     return;
                 }
                 if (xx.StatusCode == HttpStatusCode.OK)
                 {
                     var response = Newtonsoft.Json.JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                     System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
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
                             VouchersList.AddRange(response.Record.ToList());
                         }
                         TotalVoucherAmount = Convert.ToString(response.Totals) != "" ? Convert.ToDecimal(response.Totals) : 0;
                         TotalPages = response.TotalPages;
                         CurrentPage = response.Page;
                     }));
                 }
                 else
                 {
                     System.Windows.MessageBox.Show("Something went wrong");
                 }
                 // SearchFocus and IsBusy are set on the callback thread for every reply except an
                 // unauthorized one, whether or not the load succeeded.
                 SearchFocus = true;
                 IsBusy = false;
             });
        }
        /// <summary>
        /// With search text, the export goes through the search endpoint and sends the text and
        /// selected date. Without it, the export uses the plain list endpoint and sends the club,
        /// type and date. Neither body sends Page or ResultSize, unlike the page loads.
        /// </summary>
        private void ExportAllMembershipApplicationVoucher()
        {
            if (!string.IsNullOrEmpty(SearchText))
            {
                var requestData = new
                {
                    SearchText = SearchText,
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    VoucherType = VoucherType,
                    Name = string.Empty,
                    StartDate = SelectedDate,
                };
                GetSearchedCreditVouchersForExport(requestData);
            }
            else
            {
                var requestbody = new
                {
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    VoucherType = VoucherType,
                    Name = string.Empty,
                    StartDate = SelectedDate,
                };
                GetDataToExportAllIntoExcel(requestbody);
            }
        }
        /// <summary>
        /// Builds a local collection from the reply and hands it to GenerateReportWithData.
        /// VouchersList and the paging state are not touched.
        /// </summary>
        private void GetDataToExportAllIntoExcel(object requestBody)
        {
            POSDataAccess.GetCreditVoucherListData(requestBody, (xx) =>
            {
                // IsBusy is set once the response arrives and is cleared after the workbook has
                // been written or the export has failed.
                IsBusy = true;
                ObservableCollection<Voucher> voucherList = new ObservableCollection<Voucher>();
                try
                {

                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    // Any exception while the body is read or the workbook is written lands in the
                    // catch below, which clears IsBusy and shows the exception text.
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = Newtonsoft.Json.JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                        voucherList.AddRange(response.Record.ToList());
                        GenerateReportWithData(voucherList);
                        IsBusy = false;
                    }
                    else
                    {
                        IsBusy = false;
                        MessageBox.Show("Something went wrong");
                    }
                }
                catch (Exception e)
                {
                    IsBusy = false;
                    MessageBox.Show(e.Message);
                }
            });
        }
        /// <summary>
        /// Same flow as GetDataToExportAllIntoExcel but through the search endpoint. Here IsBusy is
        /// set before the request is sent, not when the reply arrives.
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
                ObservableCollection<Voucher> voucherList = new ObservableCollection<Voucher>();
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = Newtonsoft.Json.JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                    voucherList.AddRange(response.Record);
                    GenerateReportWithData(voucherList);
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
        /// Projects each voucher to a flat row of twelve columns and writes the rows to an Excel
        /// workbook under a fixed title and names. A null collection writes nothing.
        /// </summary>
        private void GenerateReportWithData(ObservableCollection<Voucher> collection)
        {
            if (collection != null)
            {
                var dt = ListToDatatableConvertUtility.ConvertToDataTable(collection.Select(voucher => new
                {
                    Id = voucher.Id,
                    FirstName = voucher.FirstName,
                    LastName = voucher.LastName,
                    VoucherNumber = voucher.VoucherNumber,
                    VoucherType = voucher.VoucherType,
                    ClubVoucherType = voucher.ClubVoucherType,
                    ClubVoucherTypeId = voucher.ClubVoucherTypeId,
                    CustomerId = voucher.CustomerId,
                    ValidityStartDate = voucher.ValidityStartDate?.ToString("dd MMM yyyy"),
                    ValidityEndDate = voucher.ValidityEndDate?.ToString("dd MMM yyyy"),
                    VoucherBalance = voucher.VoucherBalance,
                    Status = voucher.Status
                }).ToList());

                ExcelUtility.WriteDataTableToExcel(dt, "Membership Application Vouchers", "MembershipApplicationVouchers", "MembershipApplicationVouchers");
            }
        }
        /// <summary>
        /// Turns a swipe into search text and runs a search. A usable Track 2 gives the text before
        /// the first '=', with leading spaces and ';' removed, so ";1234567890=..." becomes
        /// "1234567890". Otherwise a usable masked Track 1 gives the text before the first '^',
        /// with "%B" removed, so "%B1234^..." becomes "1234".
        /// </summary>
        private void VoucherSwipeDetected(object sender, Handler.SwipeEventHandlerArguments e)
        {
            CardData cardData = (sender as CardData);
            var res = "";
            if (cardData.IsHIDSwipeUsable())
            {
                res = cardData.Track2.Split('=')[0];
                res = res.TrimStart();
                res = res.Replace(";", "");
            }
            else if (cardData.IsHIDSwipeUsableMasked())
            {
                res = cardData.Track1Masked.Split('^')[0];
                res = res.TrimStart();
                res = res.Replace("%B", "");
            }
            // When neither track is usable, res stays empty and the search still runs with empty
            // text. The constructor sets SearchText to an empty string, so this check passes
            // unless SearchText has been set to null.
            if (SearchText != null)
            {
                SearchFocus = true;
                SearchText = res;
                OnFilter();
            }
        }

        /// <summary>
        /// Stops the card reader and drops the handler. The null check makes a second unload, or an
        /// unload without a prior load, do nothing.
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
