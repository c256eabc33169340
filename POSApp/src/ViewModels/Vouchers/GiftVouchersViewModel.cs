/*
 * Backs a screen that lists gift vouchers for the selected course's club in pages of fifty, and
 * lets staff search, page, view, edit, delete, check usage, export and bulk import them. Loads
 * without a keyword go through PopulateRecords, which appends each page to VouchersList unless a
 * caller has first set it to null. Keyword searches go through FilterRecordsAndSearch, which
 * replaces the list's contents. Both read SelectedDate, SearchText, VoucherType, CurrentPage and
 * SelectedVoucherSection, and a null section sends no ClubVoucherTypeId. ViewLoaded starts a
 * magnetic card reader whose swipes become searches, and OnUnloaded releases it; replies arrive in
 * callbacks and UI state changes go through the application dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;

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
using POSApp.Events;
using POSApp.Handler;
using POSApp.Models;

using static Telerik.Windows.Controls.CollectionExtensions;
namespace POSApp.ViewModels.Vouchers
{
    /// <summary>
    /// MEF exports this view model under its own type; NonShared gives each import a separate
    /// instance, so this state is not shared between importers.
    /// </summary>
    [Export(typeof(GiftVouchersViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class GiftVouchersViewModel : VouchersViewModelBase
    {
        #region variables

        /// <summary>
        /// Created and hooked up in ViewLoaded, then closed and set back to null in OnUnloaded.
        /// </summary>
        private MultipleMTSCRAHandler multipleMTSCRAHandler;
        private bool editModeEnabled;

        ObservableCollection<Data.DataModels.Voucher> _vouchers;
        ObservableCollection<Data.DataModels.Voucher> _tempvouchers;
        DateTime _startDate;
        DateTime _endDate;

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
        /// <summary>
        /// Starts at 1. OnFilter sets it to 0 briefly before FilterRecordsAndSearch sets the
        /// requested page, and every applied list reply overwrites it with the server's Page.
        /// </summary>
        private int _currentPage = 1;

        /// <summary>
        /// Path of the last file picked for bulk import; it is also sent along with the upload.
        /// </summary>
        private string _selectedPath;
        private bool isImportResponseOpen;
        private DateTime _selectedDate;
        /// <summary>
        /// Filled from each list reply's Totals; it is 0 when that value has an empty text form.
        /// </summary>
        private decimal totalVoucherAmount;
        /// <summary>
        /// These four are filled from a successful bulk import reply and shown once
        /// IsImportResponseOpen is set; the counts are kept as strings.
        /// </summary>
        private ObservableCollection<Data.DataModels.Voucher> successRecords;
        private ObservableCollection<FailedToUpload> failureData;
        private string successCount;
        private string failedCount;
        #endregion

        #region properties

        /// <summary>
        /// MEF satisfies property imports after the constructor has run, so these two are not yet
        /// set inside it.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        public ICommand ExportAllGiftVoucherReportCommand { get; set; }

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
        /// Null tells the next PopulateRecords to build a new collection, and non-null tells it to
        /// append. Callers that want a fresh first page set this to null first.
        /// </summary>
        public ObservableCollection<Data.DataModels.Voucher> VouchersList
        {
            get { return _vouchers; }
            set
            {
                _vouchers = value;
                RaisePropertyChanged("VouchersList");
            }
        }

        public ObservableCollection<Data.DataModels.Voucher> TempVouchersList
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
        public ICommand RemoveVoucherCommand { get; set; }
        public ICommand UsageCommand { get; set; }
        public ICommand NextPageCommand { get; set; }
        public ICommand PreviousPageCommand { get; set; }
        public ICommand OpenStatus { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand UnloadedCommand { get; }
        public ICommand BulkImportVouchersCommand { get; set; }
        public ICommand BulkExportVouchersCommand { get; set; }
        public ICommand SectionChangedCommand { get; set; }

        public ViewOptions ViewOption { get; set; }

        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                RaisePropertyChanged("StartDate");
            }
        }

        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                RaisePropertyChanged("EndDate");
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

        /// <summary>
        /// Set by OnFilter and reset when a search reply is applied; while it is true and there is
        /// search text, FilterRecordsAndSearch swaps in a new collection.
        /// </summary>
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
                this.RaisePropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// The four view flags are independent, and no setter clears the others. This class only
        /// ever sets IsYearView, always to true.
        /// </summary>
        public bool IsDayView
        {
            get { return _IsDayView; }
            set
            {
                _IsDayView = value;
                this.RaisePropertyChanged("IsDayView");
            }
        }

        public bool IsWeekView
        {
            get { return _IsWeekView; }
            set
            {
                _IsWeekView = value;
                this.RaisePropertyChanged("IsWeekView");
            }
        }
        public bool IsMonthView
        {
            get { return _IsMonthView; }
            set
            {
                _IsMonthView = value;
                this.RaisePropertyChanged("IsMonthView");
            }
        }

        public bool IsYearView
        {
            get { return _IsYearView; }
            set
            {
                _IsYearView = value;
                this.RaisePropertyChanged("IsYearView");
            }
        }

        public int TotalPages
        {
            get { return _totalPages; }
            set
            {
                _totalPages = value;
                RaisePropertyChanged("TotalPages");
            }
        }

        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                RaisePropertyChanged("CurrentPage");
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
            get { return isImportResponseOpen; }
            set
            {
                isImportResponseOpen = value;
                RaisePropertyChanged("IsImportResponseOpen");
            }
        }

        /// <summary>
        /// The date sent as DateSelected in list, search and date-based export requests;
        /// OnClearSearch resets it to now.
        /// </summary>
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
                RaisePropertyChanged("TotalVoucherAmount");
            }
        }

        public ObservableCollection<Data.DataModels.Voucher> SuccessRecords
        {
            get
            {
                return successRecords;
            }
            set
            {
                successRecords = value;
                this.RaisePropertyChanged("SuccessRecords");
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
                this.RaisePropertyChanged("FailureData");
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
                RaisePropertyChanged("SuccessCount");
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
                RaisePropertyChanged("FailedCount");
            }
        }

        /// <summary>
        /// A new two-item list is built on every read.
        /// </summary>
        public IList<string> Vouchers
        {
            get
            {
                return new List<string> { "All", "Gift" };
            }
        }

        /// <summary>
        /// Null means all club voucher sections, and requests then carry no ClubVoucherTypeId. The
        /// value is stored through the base property helpers rather than a field.
        /// </summary>
        public ClubVoucherType SelectedVoucherSection
        {
            get 
            { 
                return this.GetPropertyValue<ClubVoucherType>();
            }
            set 
            {
                this.SetPropertyValue(value);
            }
        }

        /// <summary>
        /// The sections offered for selection, taken from ApplicationData and reloaded when
        /// ViewLoaded drops a previously chosen section.
        /// </summary>
        public ObservableCollection<ClubVoucherType> clubVoucherTypesList
        {
            get
            {
                return this.GetPropertyValue<ObservableCollection<ClubVoucherType>>();
            }

            set
            {
                this.SetPropertyValue(value);
            }
        }
        #endregion

        #region constructor
        /// <summary>
        /// MEF builds the object with this parameterless constructor. OnClearSearch below queues
        /// the first PopulateRecords on the dispatcher instead of running it inline, and that call
        /// reads ApplicationData.Instance.SelectedCourse when it runs.
        /// </summary>
        [ImportingConstructor]
        public GiftVouchersViewModel()
        {
            SelectedVoucherSection = null;
            SearchText = string.Empty;

            VoucherType = "Gift";
            this.CurrentPage = 1;
            // Null here makes the first PopulateRecords create a new collection from its reply
            // instead of appending.
            VouchersList = null;
            clubVoucherTypesList = ApplicationData.Instance.ClubVoucherTypes;

            OnClearSearch();

            SelectedDate = DateTime.Now;

            IsYearView = true;

            InitCommand();

            ViewCommand = new DelegateCommand<object>(OnView);
            EditCommand = new DelegateCommand<object>(OnEdit);
            // RemoveVoucherCommand was already set in InitCommand; this assignment replaces it
            // with OnDelete. Both handlers pass the parameter on to HandleRemoveVourcherIntention.
            RemoveVoucherCommand = new DelegateCommand<object>(OnDelete);
            UsageCommand = new DelegateCommand<object>(OnUsage);
            FilterCommand = new DelegateCommand(OnFilter);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            UnloadedCommand = new DelegateCommand(OnUnloaded);

            StartDate = DateTime.Now;
            EndDate = DateTime.Now;

            OpenStatus = new DelegateCommand(OnOpenStatus);
            ExportAllGiftVoucherReportCommand = new DelegateCommand(ExportAllGiftVoucherReport);
        }

        #region Commands

        /// <summary>
        /// Target of RemoveVoucherCommand; the bound item goes to the base class's
        /// HandleRemoveVourcherIntention unchanged.
        /// </summary>
        public void OnDelete(object parameter)
        {

            this.HandleRemoveVourcherIntention(parameter);
        }
        #endregion
        #endregion

        #region Private Methods

        /// <summary>
        /// Runs on every load of the view. A section chosen on an earlier visit is dropped, the
        /// section list is reloaded and the vouchers are fetched again for all sections. In every
        /// case the page resets to 1, a new card reader is created and hooked up, and the search
        /// box gets focus.
        /// </summary>
        private void ViewLoaded()
        {
            if (this.SelectedVoucherSection != null)
            {
                this.SelectedVoucherSection = null;
                this.clubVoucherTypesList = ApplicationData.Instance.ClubVoucherTypes;
                this.OnClearSearch();
            }

            IsYearView = true;
            this.CurrentPage = 1;

            // A fresh handler is made on each load; OnUnloaded closes it and clears the field.
            multipleMTSCRAHandler = new MultipleMTSCRAHandler();
            multipleMTSCRAHandler.MessageFromCardSwipeEvent += new MultipleMTSCRAHandler.EventHandler(MessageFromCardSwipeEventRaised);
            multipleMTSCRAHandler.CardSwipeDetectedEventHandler += new MultipleMTSCRAHandler.CardSwipeEventHandler(VoucherSwipeDetected);
            multipleMTSCRAHandler.InitiateCardSwipe();
            SearchFocus = true;
        }

        public AppSettingsInfo Settings { get; set; }

        /// <summary>
        /// Shows whatever the reader reports, using the sender's ToString.
        /// </summary>
        public void MessageFromCardSwipeEventRaised(object sender, EventArgs args)
        {
            MessageBox.Show(sender.ToString());
        }

        /// <summary>
        /// Creates the load, paging, bulk import/export and section commands. The two bulk commands
        /// use Telerik's DelegateCommand, whose handlers take an object parameter.
        /// </summary>
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            RemoveVoucherCommand = new DelegateCommand<object>(OnDeleteGiftVoucher);
            NextPageCommand = new DelegateCommand(NextPageCommandHandler);
            PreviousPageCommand = new DelegateCommand(PreviousPageCommandHandler);
            BulkImportVouchersCommand = new Telerik.Windows.Controls.DelegateCommand(OnBulkImportVouchers);
            BulkExportVouchersCommand = new Telerik.Windows.Controls.DelegateCommand(OnBulkExportVouchers);
            this.SectionChangedCommand = new DelegateCommand<object>(this.SectionChanged);
        }

        public void OnDeleteGiftVoucher(object parameter)
        {
            HandleRemoveVourcherIntention(parameter);
        }

        /// <summary>
        /// Downloads a tab-separated export of the course's vouchers of the current VoucherType,
        /// narrowed to the chosen section if there is one, into the user's Downloads folder, then
        /// tries to open it in Excel. Without a selected course it does nothing. IsBusy stays set
        /// until the download finishes or fails.
        /// </summary>
        private void OnBulkExportVouchers(object obj)
        {
            try
            {
                if (ApplicationData.Instance.SelectedCourse == null)
                {
                    return;
                }

                string pathUser = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                string pathDownload = System.IO.Path.Combine(pathUser, "Downloads");
                // The hh format is the 12-hour clock with no AM/PM marker, so 9 a.m. and 9 p.m.
                // give the same two digits in the file name.
                string completeFileName = pathDownload + "\\" + "CreditVouchers_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".tsv";
                long courseId = ApplicationData.Instance.SelectedCourse.ID;

                // When no section is chosen the conditional yields null, which concatenates as
                // nothing, so the query ends at voucherType; otherwise "&clubVoucherTypeId=" and
                // the section's Id are appended.
                string url = RestConfig.EndPoint + RestConfig.BulkExportCreditVoucher + "?courseId=" + courseId + "&voucherType=" + this.VoucherType + (this.SelectedVoucherSection == null ? null : "&clubVoucherTypeId=" + this.SelectedVoucherSection.Id);

                this.IsBusy = true;

                // The WebClient is built and started on the dispatcher; its completion event
                // handles everything after the download.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {

                    // Sends the same API key, user token and POS version headers as the other REST
                    // calls.
                    System.Net.WebClient client = new System.Net.WebClient() { Headers = { { RestConfig.ApiKey, RestConfig.ApiKeyValue }, { RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue }, { RestConfig.POSVersionKey, RestConfig.POSVersionValue } } };

                    client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler((object sender, System.ComponentModel.AsyncCompletedEventArgs e) =>
                    {
                        this.IsBusy = false;
                        // On an error or a cancellation, it shows the error's message or a
                        // cancellation text and stops without opening the file.
                        if (e.Error != null || e.Cancelled)
                        {
                            MessageBox.Show(e.Error != null ? e.Error.Message : "Export was cancelled.", "Greenside", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                        AlertManager.ShowAlert("Export complete", "Fairway POS", 2000);

                        // By this point the file is saved; a failure to open it only produces an
                        // informational message that names the path.
                        try
                        {
                            this.OpenVouchersBulkExportInExcel(completeFileName);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Although your export was downlaoded successfully to " + completeFileName + " , there was an error while opening the export in Excel.", "Greenside", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                    });

                    client.DownloadFileAsync(new Uri(url), completeFileName);
                }));

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Greenside", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Lets the user pick a .tsv or .csv file, reads all of it into memory, rejects it when it
        /// is over the size limit, and posts it with the selected course's ID. On an OK reply whose
        /// Status is true, the success and failure rows and their counts are shown in the import
        /// response view, and the list reloads from page 1 if at least one voucher was added.
        /// </summary>
        private void OnBulkImportVouchers(object obj)
        {
            try
            {
                // Open document
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.DefaultExt = ".csv";
                dlg.Filter = "Excel files (.tsv, .csv) | *.tsv; *.csv;";

                Nullable<bool> result = dlg.ShowDialog();

                // Process open file dialog box results 
                if (result == true)
                {
                    string filename = dlg.FileName;

                    SelectedPath = filename;

                    // Open the selected file to read.
                    System.IO.FileStream fileStream = System.IO.File.OpenRead(filename);

                    byte[] fileContents = new byte[fileStream.Length];

                    fileStream.Read(fileContents, 0, Convert.ToInt32(fileStream.Length));

                    // The file length and ApplicationData.Instance.MaxAllowedContentLength are
                    // both converted from byte counts through CommonFunctions before comparing. An
                    // oversized file closes the stream and shows the limit.
                    decimal fileEnteredInMb = CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(fileStream.Length));
                    decimal maxFileSizeAllowedInMb = CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));

                    if (fileEnteredInMb > maxFileSizeAllowedInMb)
                    {
                        fileStream.Close();
                        MessageBox.Show("File size must " + maxFileSizeAllowedInMb + " MB or below ");
                        return;
                    }

                    fileStream.Close();

                    // A missing SelectedCourse throws here, and the catch below shows the
                    // exception's message.
                    long courseId = ApplicationData.Instance.SelectedCourse.ID;

                    this.IsBusy = true;

                    POSDataAccess.BulkImportCreditVoucher(courseId, SelectedPath, fileContents, new Action<RestSharp.IRestResponse>((xx) =>
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            // Parsing and the property updates happen on the dispatcher, so the
                            // collections bound to the response view are replaced on the UI
                            // thread.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                CreditVoucherImportResponseBody importResponseResult = JsonConvert.DeserializeObject<CreditVoucherImportResponseBody>(xx.Content);

                                if (importResponseResult.Status)
                                {
                                    this.SuccessRecords = new ObservableCollection<Data.DataModels.Voucher>(importResponseResult.Record.Success);
                                    this.FailureData = new ObservableCollection<FailedToUpload>(importResponseResult.Record.Failure);
                                    this.SuccessCount = this.SuccessRecords.Count().ToString();
                                    this.FailedCount = this.FailureData.Count().ToString();
                                    this.IsImportResponseOpen = true;
                                    // OnClearSearch resets to page 1 and reloads, so the newly
                                    // added vouchers appear in the list.
                                    if (this.SuccessRecords.Count() > 0)
                                    {
                                        this.OnClearSearch();
                                    }
                                }
                                else
                                {
                                    // When Status is false, the reply's Message token is shown as
                                    // the error.
                                    MessageBox.Show((string)JObject.Parse(xx.Content).SelectToken("Message").Value<JValue>(), "Greenside", MessageBoxButton.OK, MessageBoxImage.Error);
                                }

                                this.IsBusy = false;
                            }));
                        }
                        else
                        {
                            // For a non-OK status, a generic message is shown first, then the
                            // server's Message as well when the body starts with "{" after any
                            // leading whitespace.
                            this.IsBusy = false;
                            MessageBox.Show("Something went wrong");
                            if (xx.Content.TrimStart().StartsWith("{"))
                            {
                                MessageBox.Show((string)JObject.Parse(xx.Content).SelectToken("Message").Value<JValue>(), "Greenside", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Greenside", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Moves forward one page. With search text, the page comes from the search endpoint and
        /// replaces the list. Without it, PopulateRecords appends the page to the current
        /// VouchersList, so after loading two pages of 50 the list holds 100 rows. The reply's Page
        /// and TotalPages then overwrite the counters.
        /// </summary>
        public void GetNextPage()
        {
            this.CurrentPage = this.CurrentPage + 1;
            if (!string.IsNullOrEmpty(SearchText))
            {
                FilterRecordsAndSearch(this.CurrentPage);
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
        /// Does nothing on page 1 or below. Without search text, VouchersList is set to null first,
        /// so PopulateRecords builds a new collection holding only the earlier page; going from
        /// page 3 back to 2 shows just page 2's 50 rows.
        /// </summary>
        public void GetPreviousPage()
        {
            if (this.CurrentPage <= 1)
            {
                return;
            }
            this.CurrentPage = this.CurrentPage - 1;
            if (!string.IsNullOrEmpty(SearchText))
            {
                FilterRecordsAndSearch(this.CurrentPage);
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
            var items = VouchersList.Where(x => x.Status == "Open").ToList();
            foreach (var voucher in items)
            {
            }
        }

        /// <summary>
        /// Resets to today, page 1, empty search text and scroll-to-top, drops the list, and queues
        /// PopulateRecords on the dispatcher, which then creates a new collection. The constructor,
        /// edits, imports, section changes and ViewLoaded all reload through here.
        /// </summary>
        protected override void OnClearSearch()
        {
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
        /// Starts a new keyword search. IsSearch makes FilterRecordsAndSearch swap in a new
        /// collection, the counters sit at 0 until the reply sets them, and the request asks for
        /// page 1.
        /// </summary>
        private void OnFilter()
        {
            IsSearch = true;
            CurrentPage = 0;
            TotalPages = 0;
            VouchersList?.Clear();

            FilterRecordsAndSearch(1);
            SearchFocus = true;
        }

        /// <summary>
        /// Posts the current filters to the search endpoint with a page size of 50. On OK the reply
        /// is parsed in the callback and the list is refilled on the dispatcher; on 401 the user is
        /// logged out, and any other status shows a generic message.
        /// </summary>
        private void FilterRecordsAndSearch(int pageNumber)
        {
            IsBusy = true;
            CurrentPage = pageNumber;

            object prm = new object();

            // The two request shapes differ only in ClubVoucherTypeId, which is sent just when a
            // section is chosen.
            if (this.SelectedVoucherSection == null)
            {
                prm = new
                {
                    DateSelected = SelectedDate,
                    SearchKeyword = SearchText,
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    VoucherType = VoucherType,
                    PageNumber = CurrentPage,
                    PageSize = 50
                };
            }
            else
            {
                prm = new
                {
                    DateSelected = SelectedDate,
                    SearchKeyword = SearchText,
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    VoucherType = VoucherType,
                    PageNumber = CurrentPage,
                    PageSize = 50,
                    ClubVoucherTypeId = this.SelectedVoucherSection.Id
                };
            }

            POSDataAccess.GetSearchCreditVoucherListData(prm, new Action<RestSharp.IRestResponse>(xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    CreditVoucherResponseBody response = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;

                        // A new collection is created when none exists or when a fresh keyword
                        // search is running; otherwise the current one is cleared and reused.
                        // Either way, search paging replaces the rows rather than appending them.
                        if (VouchersList == null || (!string.IsNullOrEmpty(SearchText) && IsSearch))
                        {
                            VouchersList = new ObservableCollection<Data.DataModels.Voucher>();
                        }

                        VouchersList.Clear();
                        VouchersList.AddRange(response.Record.ToList());
                        // An empty text form of Totals gives 0; any other value is converted to
                        // decimal.
                        this.TotalVoucherAmount = Convert.ToString(response.Totals) != "" ? Convert.ToDecimal(response.Totals) : 0;
                        IsSearch = false;

                        TotalPages = response.TotalPages;
                        CurrentPage = response.Page;
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
                // Runs right after the update is queued on OK, or after the message on failure, so
                // busy can clear before the queued list update has run.
                IsBusy = false;
            }));
        }

        /// <summary>
        /// Passes the bound item to the popup; a parameter that is not a Voucher arrives there as
        /// null.
        /// </summary>
        private void OnView(object voucher)
        {
            var viewVoucherPopUp = new ViewCreditVoucherPopup(voucher as Data.DataModels.Voucher) { Owner = App.Current.MainWindow };
            viewVoucherPopUp.ShowDialog();
        }

        /// <summary>
        /// Opens the edit popup as a modal dialog; the list reloads from page 1 only when the
        /// popup's Result is OK.
        /// </summary>
        private void OnEdit(object voucher)
        {
            var viewVoucherPopUp = new EditCreditVoucherPopup(voucher as Data.DataModels.Voucher) { Owner = App.Current.MainWindow };
            viewVoucherPopUp.ShowDialog();

            if (viewVoucherPopUp.Result == System.Windows.MessageBoxResult.OK)
            {
                OnClearSearch();
            }
        }

        /// <summary>
        /// ShowDialog returns false when the ledger window closes without DialogResult being set to
        /// true; OnFilter then reruns the search with the current SearchText.
        /// </summary>
        private void OnUsage(object voucher)
        {
            var viewVoucherPopUp = new POSApp.Views.Reports.VoucherLedgerView(voucher as Data.DataModels.Voucher) { Owner = App.Current.MainWindow };
            var dialogResult = viewVoucherPopUp.ShowDialog();

            if (dialogResult == false)
            {
                //to refresh the current balance of the voucher
                OnFilter();
            }
        }

        /// <summary>
        /// Posts the current filters to the list endpoint with RestSharp and awaits the reply. On
        /// 401 it clears IsBusy and logs out. The final update is queued on the dispatcher and
        /// awaited, so the returned task completes only after VouchersList, TotalVoucherAmount and
        /// the page counters are set. A null VouchersList is rebuilt from the reply; otherwise the
        /// rows are appended, which is how next-page loads build up.
        /// </summary>
        public async Task PopulateRecords()
        {
            IsBusy = true;

            object prm = new object();

            if (this.SelectedVoucherSection == null)
            {
                prm = new
                {
                    DateSelected = SelectedDate,
                    SearchKeyword = SearchText,
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    PageNumber = CurrentPage,
                    VoucherType = VoucherType,
                    PageSize = 50,
                };
            }
            else
            {
                prm = new
                {
                    DateSelected = SelectedDate,
                    SearchKeyword = SearchText,
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    PageNumber = CurrentPage,
                    VoucherType = VoucherType,
                    ClubVoucherTypeId = this.SelectedVoucherSection.Id,
                    PageSize = 50,
                };
            }

            var client = new RestSharp.RestClient(RestConfig.EndPoint);
            RestSharp.RestRequest request = new RestSharp.RestRequest(RestConfig.CreditVoucherListData, RestSharp.Method.POST);
            var jsonString = JsonConvert.SerializeObject(prm);
            // The anonymous object above is serialized as the JSON body, so its property names
            // become the JSON field names.
            request.AddParameter("application/json", jsonString, RestSharp.ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);

            request.AddHeader("Content-Type", "application/json");

            var src = new System.Threading.CancellationTokenSource();

            var response1 = await client.ExecuteTaskAsync(request, src.Token);
            if (response1.StatusCode == HttpStatusCode.Unauthorized)
            {
                IsBusy = false;
                LogoutonUnAuthorizedAccess();
                return;
            }
            var responseString = response1.Content;

            var response = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(responseString);

            // Status 1 marks success. Any other value, or no readable reply, shows the server's
            // Message, or a generic text when it is blank, and IsBusy is cleared.
            if (response != null && response.Status == 1)
            {
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsBusy = false;
                    if (VouchersList == null)
                    {
                        VouchersList = new ObservableCollection<Data.DataModels.Voucher>(response.Record.ToList());
                    }
                    else
                    {
                        VouchersList.AddRange(response.Record.ToList());
                    }

                    this.TotalVoucherAmount = Convert.ToString(response.Totals) != "" ? Convert.ToDecimal(response.Totals) : 0;

                    TotalPages = response.TotalPages;
                    CurrentPage = response.Page;
                }));
            }
            else
            {
                IsBusy = false;
                MessageBox.Show(string.IsNullOrWhiteSpace(response?.Message) ? "Something went wrong" : response.Message);
            }
        }

        /// <summary>
        /// Exports to Excel without paging. With search text, it sends the keyword to the search
        /// endpoint without a date; otherwise it asks the list endpoint for SelectedDate. Both send
        /// IsExport false and add ClubVoucherTypeId only when a section is chosen.
        /// </summary>
        private void ExportAllGiftVoucherReport()
        {
            object prmb;

            if (!string.IsNullOrEmpty(SearchText))
            {
                object prm2 = new object();
                if (this.SelectedVoucherSection == null)
                {
                    prm2 = new
                    {
                        SearchKeyword = SearchText,
                        ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                        VoucherType = VoucherType,
                        IsExport = false
                    };
                }
                else
                {
                    prm2 = new
                    {
                        SearchKeyword = SearchText,
                        ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                        VoucherType = VoucherType,
                        ClubVoucherTypeId = this.SelectedVoucherSection.Id,
                        IsExport = false
                    };
                }

                GetSearchedCreditVouchersForExport(prm2);
            }
            else
            {
                prmb = new object();

                if (this.SelectedVoucherSection == null)
                {
                    prmb = new
                    {
                        ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                        VoucherType = VoucherType,
                        DateSelected = SelectedDate,
                        IsExport = false
                    };
                }
                else
                {
                    prmb = new
                    {
                        ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                        VoucherType = VoucherType,
                        ClubVoucherTypeId = this.SelectedVoucherSection.Id,
                        DateSelected = SelectedDate,
                        IsExport = false
                    };
                }

                GetDataToExportAllIntoExcel(prmb);
            }
        }

        /// <summary>
        /// IsBusy is set inside the callback, not before the request, and the finally block clears
        /// it on every path, including 401 and parse errors, which the catch shows.
        /// </summary>
        private void GetDataToExportAllIntoExcel(object requestBody)
        {
            POSDataAccess.GetCreditVoucherListData(requestBody, new Action<RestSharp.IRestResponse>(xx =>
            {
                IsBusy = true;

                ObservableCollection<Data.DataModels.Voucher> Lists = new ObservableCollection<Data.DataModels.Voucher>();

                try
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }

                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        CreditVoucherResponseBody response = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);

                        Lists.AddRange(response.Record.ToList());

                        GenerateReportWithData(Lists);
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
        /// Sets IsBusy before sending. On 401 the user is logged out; on OK the rows go into the
        /// report; any other status clears IsBusy and shows a generic message.
        /// </summary>
        private void GetSearchedCreditVouchersForExport(object requestBody1)
        {
            IsBusy = true;
            POSDataAccess.GetSearchCreditVoucherListData(requestBody1, new Action<RestSharp.IRestResponse>(xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                ObservableCollection<Data.DataModels.Voucher> Lists = new ObservableCollection<Data.DataModels.Voucher>();

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // Create Excel with Data
                    CreditVoucherResponseBody response = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);

                    Lists.AddRange(response.Record.ToList());

                    GenerateReportWithData(Lists);
                    IsBusy = false;
                }
                else
                {
                    IsBusy = false;
                    MessageBox.Show("Something went wrong");
                }
            }));
        }

        /// <summary>
        /// Maps each voucher to an eleven-column row, with the validity dates written as day,
        /// three-letter month and four-digit year. The rows become a DataTable that ExcelUtility
        /// writes under the "Gift Vouchers" and "GiftVouchers" names. A null collection writes
        /// nothing.
        /// </summary>
        private void GenerateReportWithData(ObservableCollection<Data.DataModels.Voucher> collection)
        {

            if (collection != null)
            {
                ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(collection.Select(voucher => new
                {
                    Id = voucher.Id,
                    VoucherNumber = voucher.VoucherNumber ?? null,
                    VoucherType = voucher.VoucherType ?? null,
                    ClubVoucherType = voucher.ClubVoucherType ?? null,
                    CustomerId = voucher.CustomerId == null ? (long?)null : voucher.CustomerId,
                    FirstName = voucher.FirstName ?? null,
                    LastName = voucher.LastName ?? null,
                    ValidityStartDate = voucher.ValidityStartDate == null ? null : ((DateTime)voucher.ValidityStartDate).ToString("dd MMM yyyy"),
                    ValidityEndDate = voucher.ValidityEndDate == null ? null : ((DateTime)voucher.ValidityEndDate).ToString("dd MMM yyyy"),
                    VoucherBalance = voucher.VoucherBalance == null ? (decimal?)null : voucher.VoucherBalance,
                    Status = voucher.Status
                }).ToList()), "Gift Vouchers", "GiftVouchers", "GiftVouchers");
            }
        }

        /// <summary>
        /// Takes a voucher number from a swiped card and searches for it. From track 2 it keeps the
        /// text before "=" with leading spaces and ";" removed, so ";12345=999" gives "12345".
        /// Otherwise, from masked track 1 it keeps the text before "^" without "%B", so
        /// "%B12345^NAME" gives "12345". If neither check passes, the number stays empty and an
        /// empty search still runs.
        /// </summary>
        private void VoucherSwipeDetected(object sender, SwipeEventHandlerArguments e)
        {
            CardData cardData = sender as CardData;
            string voucherNumber = "";
            if (cardData.IsHIDSwipeUsable())
            {
                voucherNumber = cardData.Track2.Split('=')[0];
                voucherNumber = voucherNumber.TrimStart();
                voucherNumber = voucherNumber.Replace(";", "");
            }
            else if (cardData.IsHIDSwipeUsableMasked())
            {
                voucherNumber = cardData.Track1Masked.Split('^')[0];
                voucherNumber = voucherNumber.TrimStart();
                voucherNumber = voucherNumber.Replace("%B", "");
            }

            // SearchText starts as an empty string, so this is false only after it has been set to
            // null.
            if (SearchText != null)
            {
                SearchFocus = true;
                SearchText = voucherNumber;
                this.OnFilter();
            }
        }

        /// <summary>
        /// Applies the chosen section, which is null when the item is not a ClubVoucherType, and
        /// reloads from page 1.
        /// </summary>
        void SectionChanged(object prm)
        {
            var data = prm as ClubVoucherType;

            this.SelectedVoucherSection = data;
            this.CurrentPage = 1;
            this.OnClearSearch();
        }

        /// <summary>
        /// Closes the reader opened in ViewLoaded and clears the field, so a second unload does
        /// nothing.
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
