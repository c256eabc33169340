/*
 * Lists, searches, pages, exports and imports credit-book holding-account vouchers for the
 * selected course, and opens dialogs to add, view, edit, delete or show the usage of one voucher.
 * Unfiltered pages come from PopulateRecords, which posts through RestSharp. Search pages come
 * from FilterRecordsAndSearch through POSDataAccess. Both loaders build a new VouchersList when it
 * is null and otherwise append to it, and both copy Totals, TotalPages and Page back from the
 * response. OnClearSearch resets the search state, nulls the list and queues a page-1 load, so the
 * constructor, edit, delete and import all end by calling it. ViewLoaded opens a card-reader
 * handler whose swipes fill SearchText and start a search, and OnUnloaded closes that handler
 * again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MahApps.Metro.SimpleChildWindow;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Win32;
using Newtonsoft.Json;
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
using POSApp.Events;
using POSApp.Handler;
using POSApp.Models;
using POSApp.Views.Reports;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Vouchers
{
    /// <summary>
    /// With the NonShared policy, MEF creates a new instance for each import, so paging, search and
    /// card-reader state belong to one view only.
    /// </summary>
    [Export(typeof(CreditBookHoldingAccountVouchersViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CreditBookHoldingAccountVouchersViewModel : VouchersViewModelBase
    {
        #region Constructor

        [ImportingConstructor]
        public CreditBookHoldingAccountVouchersViewModel()
        {
            SearchText = string.Empty;
            // This value is sent with every list, search and export request, so each request is
            // scoped to this voucher type.
            VoucherType = "CreditBookHoldingAccount";
            CurrentPage = 1;
            VouchersList = null;
            // OnClearSearch queues PopulateRecords through the dispatcher rather than running it
            // inline, and it already resets SelectedDate, SearchText, CurrentPage and the list.
            OnClearSearch();
            SelectedDate = DateTime.Now;
            // IsYearView is the only one of the four view flags set to true in this class; the
            // others stay false.
            IsYearView = true;
            // InitCommand creates the load, paging, bulk import, bulk export and add commands; the
            // remaining commands are created below.
            InitCommand();
            
            ViewCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(OnView);
            EditCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(OnEdit);
            DeleteCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(OnDelete);
            UsageCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(OnUsage);
            FilterCommand = new DelegateCommand(OnFilter);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            // UnloadedCommand is get-only, so this constructor is the only place it can be
            // assigned.
            UnloadedCommand = new DelegateCommand(OnUnloaded);
            StartDate = DateTime.Now;
            EndDate = DateTime.Now;
            OpenStatus = new DelegateCommand(OnOpenStatus);
            ExportAllCreditBookVoucherReportCommand = new DelegateCommand(ExportAllCreditBookVoucherReport);
        }
        #endregion

        #region public_properties_and_fields

        private bool editModeEnabled;
        [Import]
        public IRegionManager RegionManager
        {
            get;
            set;
        }

        [Import]
        public IServiceLocator ServiceLocator
        {
            get;
            set;
        }
        public ICommand ExportAllCreditBookVoucherReportCommand { get; set; }

        public MTSCRAHandler mTSCRAHandlerSearch { get; set; }
        /// <summary>
        /// Created on each ViewLoaded and set back to null by OnUnloaded; null means no card reader
        /// is open.
        /// </summary>
        public MultipleMTSCRAHandler multipleMTSCRAHandler { get; set; }
        [Import]
        public IEventAggregator EventAggregator
        {
            get;
            set;
        }

        /// <summary>
        /// Kept after the add dialog returns, because AddToOrderHoldingAccount reads the entered
        /// voucher from it.
        /// </summary>
        public CreditVoucherPopupView creditWindowPopup { get; set; }

        public bool EditModeEnabled
        {
            get { return this.editModeEnabled; }
            set
            {
                this.editModeEnabled = value;
                this.RaisePropertyChanged(() => this.EditModeEnabled);
            }
        }

        /// <summary>
        /// Null means no page is loaded; both loaders create a new collection from a null list and
        /// otherwise append the received page to it.
        /// </summary>
        private ObservableCollection<Voucher> _vouchers;

        /// <summary>
        /// Voucher collection
        /// </summary>
        public ObservableCollection<Voucher> VouchersList
        {
            get { return _vouchers; }
            set
            {
                _vouchers = value;
                RaisePropertyChanged("VouchersList");
            }
        }

		private ObservableCollection<Voucher> _tempvouchers;



		public ObservableCollection<Voucher> TempVouchersList
		{
			get { return _tempvouchers; }
			set
			{
				_tempvouchers = value;
				RaisePropertyChanged("TempVouchersList");
			}
		}
		/// <summary>
		/// Command for handling view loading event
		/// </summary>
		public ICommand ViewLoadedCommand { get; set; }

        // <summary>
        /// Command for filtering the result based on the selected criteria
        /// </summary>
        public ICommand FilterCommand { get; set; }

        // <summary>
        /// Command for viewing the Voucher Detail
        /// </summary>
        public ICommand ViewCommand { get; set; }

        //<summary>
        /// Command for editing the Voucher Detail
        /// </summary>
        public ICommand EditCommand { get; set; }

        // <summary>
        /// Command for deleting the Voucher Detail
        /// </summary>
        public ICommand DeleteCommand { get; set; }

        public ICommand UsageCommand { get; set; }

        public ICommand NextPageCommand { get; set; }

        public ICommand PreviousPageCommand { get; set; }

        public ICommand OpenStatus { get; set; }

        /// <summary>
        /// Command for clearing the search
        /// </summary>
        public ICommand ClearSearchCommand { get; set; }

        public ICommand UnloadedCommand { get; }

        public ICommand BulkImportVouchersCommand { get; set; }

        public ICommand BulkExportVouchersCommand { get; set; }

        public ViewOptions ViewOption { get; set; }

        /// <summary>
        /// StartDate and EndDate are set to the current time in the constructor and are not part of
        /// any request built in this class.
        /// </summary>
        private DateTime _startDate;
        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                this.RaisePropertyChanged("StartDate");
            }
        }

        private DateTime _endDate;
        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                this.RaisePropertyChanged("EndDate");
            }
        }



        private string fromDate;
        private string toDate;

        /// <summary>
        /// An empty value sends paging and Excel export to the unfiltered list endpoint; any text
        /// sends them to the search endpoint with that text as keyWord. Swipe searches run only
        /// while this is not null, which the constructor ensures by setting it to an empty string.
        /// </summary>
        private string _searchText;
        /// <summary>
        /// Get or Sets the Search Text
        /// </summary>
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

        private string _voucherType;
        /// <summary>
        /// Get or Sets the VoucherType
        /// </summary>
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
        /// Read only by FilterRecordsAndSearch; PopulateRecords ignores it.
        /// </summary>
        private bool _isSearch;
        /// <summary>
        /// Get or Sets the IsSearch
        /// </summary>
        public bool IsSearch
        {
            get
            {
                return _isSearch;
            }
            set
            {
                _isSearch = value;
                RaisePropertyChanged("IsSearch");
            }

        }

        /// <summary>
        /// Set to true after loading, filtering and each card swipe and never set back to false
        /// here; each assignment still raises a change notification.
        /// </summary>
        private bool searchFocus;
        /// <summary>
        /// Get or Sets the SearchFocus
        /// </summary>
        public bool SearchFocus
        {
            get
            {
                return searchFocus;
            }
            set
            {
                searchFocus = value;
                RaisePropertyChanged("SearchFocus");
            }

        }

        /// <summary>
        /// Set to true by OnClearSearch and not reset anywhere in this class.
        /// </summary>
        private bool _shouldScrollToTop;


        public bool ShouldScrollToTop
        {
            get
            {
                return _shouldScrollToTop;
            }
            set
            {
                _shouldScrollToTop = value;
                this.RaisePropertyChanged(() => this.ShouldScrollToTop);
            }
        }

        /// <summary>
        /// Set to true when a request starts and cleared in the response handlers, including the
        /// error paths.
        /// </summary>
        private bool _IsBusy;

        public bool IsBusy
        {
            get
            {
                return _IsBusy;
            }
            set
            {
                this._IsBusy = value;
                this.RaisePropertyChanged(() => this.IsBusy);
            }
        }

        private bool _IsDayView;
        public bool IsDayView
        {
            get
            {
                return _IsDayView;
            }
            set
            {
                _IsDayView = value;
                this.RaisePropertyChanged(() => this.IsDayView);
            }
        }
        private bool _IsWeekView;
        public bool IsWeekView
        {
            get
            {
                return _IsWeekView;
            }
            set
            {
                _IsWeekView = value;
                this.RaisePropertyChanged(() => this.IsWeekView);
            }
        }
        private bool _IsMonthView;
        public bool IsMonthView
        {
            get
            {
                return _IsMonthView;
            }
            set
            {
                _IsMonthView = value;
                this.RaisePropertyChanged(() => this.IsMonthView);
            }
        }
        private bool _IsYearView;
        public bool IsYearView
        {
            get
            {
                return _IsYearView;
            }
            set
            {
                _IsYearView = value;
                this.RaisePropertyChanged(() => this.IsYearView);
            }
        }

        /// <summary>
        /// Copied from the TotalPages value of each list or search response.
        /// </summary>
        private int _totalPages;

        public int TotalPages
        {
            get
            {
                return _totalPages;
            }
            set
            {
                _totalPages = value;
                this.RaisePropertyChanged(() => TotalPages);
            }
        }

        /// <summary>
        /// Both loaders overwrite CurrentPage with the Page value from the response, so the page
        /// number the server returns is the one kept.
        /// </summary>
        private int _currentPage = 1;

        public int CurrentPage
        {
            get
            {
                return _currentPage;
            }
            set
            {
                _currentPage = value;
                this.RaisePropertyChanged(() => this.CurrentPage);
            }
        }

        /// <summary>
        /// Full path of the chosen import file; it is also passed to the import call along with the
        /// file bytes.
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
                this.RaisePropertyChanged(() => this.SelectedPath);
            }
        }

        /// <summary>
        /// Set to true when an import response reports success, so the summary of created and
        /// failed rows can be shown.
        /// </summary>
        private bool isImportResponseOpen;

        public bool IsImportResponseOpen
        {
            get
            {
                return isImportResponseOpen;
            }
            set
            {
                isImportResponseOpen = value;
                this.RaisePropertyChanged(() => this.IsImportResponseOpen);
            }
        }

        private ObservableCollection<Voucher> successRecords;
        public ObservableCollection<Voucher> SuccessRecords
        {
            get
            {
                return successRecords;
            }
            set
            {
                successRecords = value;
                this.RaisePropertyChanged(() => this.SuccessRecords);
            }
        }

        private ObservableCollection<FailedToUpload> failureData;

        public ObservableCollection<FailedToUpload> FailureData
        {
            get
            {
                return failureData;
            }
            set
            {
                failureData = value;
                this.RaisePropertyChanged(() => this.FailureData);
            }
        }

        /// <summary>
        /// SuccessCount and FailedCount hold the sizes of SuccessRecords and FailureData as
        /// strings.
        /// </summary>
        private string successCount;

        public string SuccessCount
        {
            get
            {
                return successCount;
            }
            set
            {
                successCount = value;
                this.RaisePropertyChanged(() => this.SuccessCount);
            }
        }

        private string failedCount;

        public string FailedCount
        {
            get
            {
                return failedCount;
            }
            set
            {
                failedCount = value;
                this.RaisePropertyChanged(() => this.FailedCount);
            }
        }

        /// <summary>
        /// Get or Sets the Voucher Usage drop down list
        /// </summary>
        public IList<string> Vouchers
        {
            get
            {
                // A new list is built on every read, so each binding gets its own instance with
                // the same two entries.
                return new List<string> { "All", "Gift" };
            }

        }
        /// <summary>
        /// Sent as DatePeriod in list, search and export requests; OnClearSearch resets it to the
        /// current time.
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

                RaisePropertyChanged("SelectedDate");
            }
        }

        public ICommand AddHoldingAccountCommand { get; set; }
        /// <summary>
        /// Filled from the Totals value of each list or search response; a Totals value that
        /// converts to an empty string gives 0.
        /// </summary>
        decimal totalVoucherAmount;
        public decimal TotalVoucherAmount
        {
            get
            {
                return totalVoucherAmount;
            }
            set
            {
                totalVoucherAmount = value;
                RaisePropertyChanged("TotalVoucherAmount");
            }
        }

        #endregion

        #region private_methods_and_events
        /// <summary>
        /// Handles the initial action upon view loading
        /// </summary>
        private void ViewLoaded()
        {
          
            // A non-null list means the view is shown again, so paging is reset to page 1 and the
            // list is reloaded. On the first load, the constructor has already queued that load.
            IsYearView = true;
            if (VouchersList != null)
            {
                CurrentPage = 1;
                OnClearSearch();
            }
            // A new reader handler is made on each load; OnUnloaded closes it and clears the
            // reference.
            multipleMTSCRAHandler = new MultipleMTSCRAHandler();
            multipleMTSCRAHandler.MessageFromCardSwipeEvent += new MultipleMTSCRAHandler.EventHandler(MessageFromCardSwipeEventRaised);
            multipleMTSCRAHandler.CardSwipeDetectedEventHandler += new MultipleMTSCRAHandler.CardSwipeEventHandler(VoucherSwipeDetected);
            // Both event handlers are attached before InitiateCardSwipe is called.
            multipleMTSCRAHandler.InitiateCardSwipe();
            SearchFocus = true;
        }

        public void MessageFromCardSwipeEventRaised(object sender, EventArgs args)
        {
            // Shows the sender's text, which is how this event passes its message.
            MessageBox.Show(sender.ToString());
        }

        /// <summary>
        /// The two bulk handlers take an object parameter, which is why they use the Telerik
        /// DelegateCommand rather than the parameterless Prism one.
        /// </summary>
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
			NextPageCommand = new DelegateCommand(NextPageCommandHandler);
			PreviousPageCommand = new DelegateCommand(PreviousPageCommandHandler);
			BulkImportVouchersCommand = new Telerik.Windows.Controls.DelegateCommand(OnBulkImportVouchers);
            BulkExportVouchersCommand = new Telerik.Windows.Controls.DelegateCommand(OnBulkExportVouchers);
            AddHoldingAccountCommand = new DelegateCommand(OnAddHoldingAccount);
        }

        private void OnBulkExportVouchers(object obj)
        {
            try
            {

                // Without a selected course there is no course ID for the URL, so the export stops
                // without a message.
                if (ApplicationData.Instance.SelectedCourse == null)
                    return;

                // save file place to download folder instead showing file dialog while downloading
                string userProfile = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                string pathDownload = Path.Combine(userProfile, "Downloads");
                // The name uses the "ddMMyyhhmmss" format, where hh is a 12-hour hour, so a time
                // of 14:07:09 adds 020709 to the name.
                pathDownload = pathDownload + "\\CreditVouchers_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".tsv";

                long courseID = ApplicationData.Instance.SelectedCourse.ID;
                // The course ID and VoucherType are passed as query parameters on the bulk export
                // URL.
                var url = RestConfig.EndPoint + RestConfig.BulkExportCreditVoucher + "?" + "courseId=" + courseID + "&" + "voucherType=" + VoucherType;

                IsBusy = true;

                // The surrounding try covers only the code up to queuing this action; failures
                // during the download are reported through DownloadFileCompleted instead.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    WebClient client = new WebClient
                    {
                        Headers =
                    {
                        { RestConfig.ApiKey, RestConfig.ApiKeyValue},
                        { RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue},
                        { RestConfig.POSVersionKey, RestConfig.POSVersionValue}
                    }
                    };

                    // WebClient raises this event through the synchronization context captured
                    // when the download starts, which here is the dispatcher, so the message boxes
                    // and IsBusy update run there.
                    client.DownloadFileCompleted += (sender, e) =>
                    {
                        IsBusy = false;
                        // An error or a cancellation ends the export with a message and does not
                        // try to open the file.
                        if (e.Error != null || e.Cancelled)
                        {
                            MessageBox.Show(e.Error != null ? e.Error.Message : "Export was cancelled.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                        AlertManager.ShowAlert("Export complete", "Fenvoria", 2000);
                        // A failure to open the file is reported separately, so the user still
                        // learns where the downloaded file was saved.
                        try
                        {
                            OpenVouchersBulkExportInExcel(pathDownload);

                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Although your export was downlaoded successfully to " + pathDownload + " , there was an error while opening the export in Excel.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    };

                    // The download writes straight to pathDownload in the user's Downloads folder;
                    // no save dialog is shown.
                    client.DownloadFileAsync(new Uri(url), pathDownload);
                   
                }));
              
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Stop);
            }
        }

        private void OnBulkImportVouchers(object obj)
        {
            try
            {
                var dlg = new OpenFileDialog();
                dlg.DefaultExt = ".csv"; // Default file extension
                dlg.Filter = "Excel files (.tsv, .csv) | *.tsv; *.csv;";

                // Process open file dialog box results
                if (dlg.ShowDialog() == true)
                {
                    // Open document
                    string filename = dlg.FileName;
                    SelectedPath = filename;

                    // The whole file is read into memory, because the import call sends the bytes
                    // together with the path.
                    FileStream objfilestream = new FileStream(filename, FileMode.Open, FileAccess.Read);
                    var data = new byte[objfilestream.Length];
                    objfilestream.Read(data, 0, Convert.ToInt32(objfilestream.Length));

                    // The file length and the configured MaxAllowedContentLength are each passed
                    // through a CommonFunctions conversion before they are compared. The message
                    // reports the converted limit.
                    decimal sizeofContent = CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(objfilestream.Length));
                    decimal maxAllowedLength = CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));

                    if (sizeofContent > maxAllowedLength)
                    {
                      // The stream is closed on both paths, before the early return and after the
                      // check.
                      objfilestream.Close();
                      MessageBox.Show("File size must " + maxAllowedLength + " MB or below "   );
                        return;
                    }
                    //Close file stream
                    objfilestream.Close();


                    long courseID = ApplicationData.Instance.SelectedCourse.ID;
                    IsBusy = true;
                    // The callback parses the response on the dispatcher when the status is OK;
                    // any other status is handled directly in the callback.
                    POSDataAccess.BulkImportCreditVoucher(courseID, SelectedPath, data, (xx) =>
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                var response = JsonConvert.DeserializeObject<CreditVoucherImportResponseBody>(xx.Content);

                                // A true Status fills the success and failure lists and their
                                // counts, then opens the import summary.
                                if (response.Status)
                                {
                                    SuccessRecords = new ObservableCollection<Voucher>(response.Record.Success);
                                    FailureData = new ObservableCollection<FailedToUpload>(response.Record.Failure);
                                    SuccessCount = SuccessRecords.Count().ToString();
                                    FailedCount = FailureData.Count().ToString();
                                    IsImportResponseOpen = true;

                                    // The list is reloaded only when at least one voucher was
                                    // created. For example, 0 successes and 3 failures still open
                                    // the summary but leave the grid unchanged.
                                    if (SuccessRecords.Count() > 0)
                                    {
                                        OnClearSearch();
                                    }
                                }
                                else
                                {
                                    // A false Status shows the text of the response's top-level
                                    // "Message" token.
                                    var err = JObject.Parse(xx.Content).SelectToken("Message").Value<JValue>().ToString();
                                    MessageBox.Show(err, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Stop);
                                }
                                // IsBusy is cleared after either branch inside the dispatcher
                                // action.
                                IsBusy = false;
                            }));
                        }                       
                        else
                        {
                            IsBusy = false;
                            MessageBox.Show("Something went wrong");
                            // After the generic message, the Message token is shown as a second
                            // message box, but only when the body starts with "{" once leading
                            // whitespace is trimmed.
                            if (xx.Content.TrimStart().StartsWith("{"))
                            {
                                var err = JObject.Parse(xx.Content).SelectToken("Message").Value<JValue>().ToString();
                                MessageBox.Show(err, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Stop);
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

        private void OnAddHoldingAccount()
        {
            // The new voucher gets this class's voucher type and a club voucher type named "Credit
            // books" before the popup opens.
            creditWindowPopup = new CreditVoucherPopupView(new POSApp.Data.DataModels.Voucher()
            {
                VoucherType = "CreditBookHoldingAccount",
                SelectedClubVoucherType = new ClubVoucherTypeValues()
                {
                    Name = "Credit books"
                }
            }, EventAggregator, null);

            creditWindowPopup.Owner = Application.Current.MainWindow;
            creditWindowPopup.ShowDialog();

            // A result other than OK leaves the list and order as they are.
            if (creditWindowPopup.Result == MessageBoxResult.OK)
            {
                // A positive amount publishes the voucher to VoucherAddEvent and switches the top
                // menu to the POS tab. A zero or negative amount goes straight to the
                // holding-account quick payment and a list reload.
                if (creditWindowPopup.vm.Voucher.VoucherAmount > 0)
                {
                    EventAggregator.GetEvent<VoucherAddEvent>().Publish(creditWindowPopup.vm.Voucher);
                    EventAggregator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);
                }
                else
                {
                    AddToOrderHoldingAccount();

                    // The reload is queued after AddToOrderHoldingAccount has replaced
                    // VouchersList with an empty collection, so the received page is appended into
                    // that empty list.
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(async () =>
                    {
                        await PopulateRecords();
                    }));

                    creditWindowPopup.Close();
                }
            }
        }

        /// <summary>
        /// Must run after OnAddHoldingAccount has created creditWindowPopup, because it reads the
        /// voucher and its number from it.
        /// </summary>
        public void AddToOrderHoldingAccount()
        {
            List<Voucher> VouchersToAdd = new List<Voucher>();
            // Setting an empty collection rather than null makes the next PopulateRecords call
            // append the current page into it. CurrentPage is not changed, so the page being
            // viewed is the one reloaded.
            VouchersList = new ObservableCollection<Voucher>();
            VouchersToAdd.Add(creditWindowPopup.vm.Voucher);

            
                    var v_voucher = VouchersToAdd?.FirstOrDefault();
                    Customer customer = new Customer();

                    // CustomerId is nullable, and a null or non-positive ID takes the else branch,
                    // which builds a customer with ID 0 and empty names.
                    if (v_voucher != null && v_voucher.CustomerId > 0)
                    {
                        customer.CustomerId = v_voucher.CustomerId.GetValueOrDefault();
                        customer.Email = "";
                        customer.FirstName = v_voucher.FirstName;
                        customer.LastName = v_voucher.LastName;
                        customer.MobileNo = "";
                        customer.GolferId = 0;
                        customer.Gender = "M";
                    }
                    else
                    {
                        customer.CustomerId = 0;
                        customer.Email = "";
                        customer.FirstName = "";
                        customer.LastName = "";
                        customer.MobileNo = "";
                        customer.GolferId = 0;
                        customer.Gender = "M";
                    }                   

                   // VouchersToAdd always holds exactly one entry at this point, so the non-null
                   // list is the one passed on.
                   List<Voucher> voucherTobeAdded = VouchersToAdd != null && VouchersToAdd.Count() > 0 ? VouchersToAdd : null;
            // The customer, the one-voucher list and the voucher number are handed to the order
            // view model together with the event aggregator.
            ApplicationData.Instance.OrderViewModel.CreditBookHoldingBookQuickPayment(customer, voucherTobeAdded, creditWindowPopup.vm.Voucher.VoucherNumber, EventAggregator);


        }

        public void GetNextPage()
        {
            // The page is incremented before the request without a check against TotalPages; the
            // Page value in the response is written back to CurrentPage when it arrives.
            CurrentPage = CurrentPage + 1;

            // IsSearch is already false after the first search page, so the next search page is
            // appended to the rows shown.
            if (!string.IsNullOrEmpty(SearchText))
                FilterRecordsAndSearch(CurrentPage);
            else
            {
                // The list is not nulled, so PopulateRecords appends. For example, page 1 with 50
                // rows followed by this call shows 100 rows.
                Application.Current.Dispatcher.BeginInvoke(new System.Action(async () =>
                {
                    await PopulateRecords();
                }));
            }
        }

        public void GetPreviousPage()
        {
            // The page is stepped back before the request. As with GetNextPage, the search text
            // decides which endpoint serves the page, and a search page replaces the rows.
            if (CurrentPage <= 1)
                return;
            CurrentPage = CurrentPage - 1;
            // Setting IsSearch to true makes the search callback replace the rows instead of
            // appending.
            IsSearch = true;

            if (!string.IsNullOrEmpty(SearchText))
                FilterRecordsAndSearch(CurrentPage);
            else
            {
                // Nulling the list makes PopulateRecords build a new collection that holds only
                // the requested page.
                VouchersList = null;
                Application.Current.Dispatcher.BeginInvoke(new System.Action(async () =>
                {
                    await PopulateRecords();
                }));
            }
        }

        private void NextPageCommandHandler()
        {
            GetNextPage();
        }

        /// <summary>
        /// Handles the GetPreviousPage
        /// </summary>
        private void PreviousPageCommandHandler()
        {
            GetPreviousPage();
        }

        public void OnOpenStatus()
        {
            foreach (var v in VouchersList.Where(x => x.Status == "Open").ToList())
            {
            }
        }

		/// <summary>
		/// Handles the OnClearSearch
		/// </summary>
		private void OnClearSearch()
        {
            // The date, search text and page are reset before the list is nulled, so the queued
            // PopulateRecords requests page 1 with an empty keyword into a new collection.
            SelectedDate = DateTime.Now;
            ShouldScrollToTop = true;
            SearchText = string.Empty;
            CurrentPage = 1;
            VouchersList = null;
            
            Application.Current.Dispatcher.BeginInvoke(new System.Action(async () =>
            {
                await PopulateRecords();
            }));
        }

        /// <summary>
        /// Handles the OnFilter
        /// </summary>
        private void OnFilter()
        {
            // IsSearch makes the first page replace any rows. Clear empties the grid at once,
            // before the response arrives, and the null-conditional call skips this when no list
            // exists yet.
            IsSearch = true;
            VouchersList?.Clear();
            // A new search always starts from page 1, whatever page was shown before.
            FilterRecordsAndSearch(1);
            SearchFocus = true;
        }



        private void FilterRecordsAndSearch(int pageNumber)
        {
            // CurrentPage is set before the request object is built, because its value is sent as
            // currentPage.
            CurrentPage = pageNumber;
            POSDataAccess.GetSearchCreditVoucherListData(
             new
             {
                 DatePeriod = SelectedDate,
                 keyWord = SearchText,
                 ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                 voucherType = VoucherType,
                 currentPage = CurrentPage,
                 pageSize = 50
             },

            (xx) =>
            {
                // A 401 response logs the user out and skips all list updates.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {

                    // The body is parsed in the callback and only the list and total updates run
                    // on the dispatcher.
                    var record = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        IsBusy = false;
                        // IsSearch is true only for the first page of a new search (set by
                        // OnFilter) or a previous-page turn. That page replaces the list; IsSearch
                        // is then cleared, so later pages from GetNextPage append.
                        if (VouchersList == null || (!string.IsNullOrEmpty(SearchText) && IsSearch))
                        {
                            VouchersList = new ObservableCollection<Voucher>();
                        }
                        VouchersList.AddRange(record.Record.ToList());

                        IsSearch = false;

                        // A Totals value that converts to an empty string gives 0; otherwise it is
                        // converted to decimal.
                        TotalVoucherAmount = Convert.ToString(record.Totals) != "" ? Convert.ToDecimal(record.Totals) : 0;
                        TotalPages = record.TotalPages;
                        CurrentPage = record.Page;


                    }));
                }
                else
                {
                    // Any status other than 401 or OK leaves the list as it is and shows a generic
                    // message.
                    MessageBox.Show("Something went wrong");
                }
            });

        }


        /// <summary>
        /// The view popup is modal and no reload follows it.
        /// </summary>
        private void OnView(object voucher)
        {
            var popup = new ViewCreditVoucherPopup(voucher as Voucher)
            {
                Owner = Application.Current.MainWindow
            };
            popup.ShowDialog();
        }

        private void OnEdit(object voucher)
        {
            var popup = new EditCreditVoucherPopup(voucher as Voucher)
            {
                Owner = Application.Current.MainWindow
            };
            popup.ShowDialog();

            // Only an OK result reloads page 1, so edits show in the grid; any other result leaves
            // it unchanged.
            if (popup.Result == MessageBoxResult.OK)
            {
                OnClearSearch();
            }
        }

        private void OnDelete(object voucher)
        {
            var vm = MessageBox.Show("Are you sure you want to delete Voucher?", "Delete",
                MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (vm == MessageBoxResult.Yes)
            {

                // The command parameter is cast to Voucher to get the ID that the delete call is
                // sent for.
                POSDataAccess.DeleteVoucher((voucher as Voucher).Id,
                     (xx) =>
                     {
                         if (xx.StatusCode == HttpStatusCode.Unauthorized)
                         {
                             LogoutonUnAuthorizedAccess();
                             return;
                         }
                         if (xx.StatusCode == HttpStatusCode.OK)
                         {
                             var content = xx.Content;

                             var result = JsonConvert.DeserializeObject<RootObject>(content).Status;

                             // A Status of 1 means the voucher was deleted; the alert is queued on
                             // the dispatcher and page 1 is reloaded.
                             if (result == 1)
                             {
                                 Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                                 {
                                     AlertManager.ShowAlert("Voucher Deleted sucessfully");
                                 }));
                                 OnClearSearch();
                             }
                             else
                             {
                                 Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                                 {
                                     // Any other Status is shown as the voucher being in use by
                                     // existing orders.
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

        private void OnUsage(object voucher)
        {
            bool? result = new VoucherLedgerView(voucher as Voucher)
            {
                Owner = Application.Current.MainWindow
            }.ShowDialog();

            // A true or null dialog result leaves the list and the card reader as they are.
            if (result == false)
            {
                // A false dialog result reruns the load steps, which reloads the list and sets up
                // the card reader again, closing the one already open.
                OnUnloaded();
                ViewLoaded();
            }
        }

        /// <summary>
        /// Builds the list request directly with RestSharp and sends the same three API headers as
        /// the bulk export. The request body has the same fields and page size of 50 as the search
        /// request.
        /// </summary>
        public async Task PopulateRecords()
        {
            IsBusy = true;
            var requestBody = new
            {

                DatePeriod = SelectedDate,
                keyWord = SearchText,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                currentPage = CurrentPage,
                voucherType = VoucherType,
                pageSize = 50
            };
            var client1 = new RestSharp.RestClient(RestConfig.EndPoint);
            var request1 = new RestSharp.RestRequest(RestConfig.CreditVoucherListData, RestSharp.Method.POST);
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(requestBody);
            request1.AddParameter("application/json", json, RestSharp.ParameterType.RequestBody);
            request1.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request1.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request1.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request1.AddHeader("Content-Type", "application/json");
            // The token source is never cancelled, so the request runs until the server responds
            // or fails.
            var cancellationTokenSource = new CancellationTokenSource();
            var response = await client1.ExecuteTaskAsync(request1, cancellationTokenSource.Token);
            // A 401 response clears IsBusy and logs out before any parsing is done.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                IsBusy = false;
                LogoutonUnAuthorizedAccess();
                return;
            }
            var content = response.Content;
            
            // A body that does not start with "{", such as an HTML error page, gives a null record
            // and leads to the generic message below.
            var record = content.TrimStart().StartsWith("{") ? JsonConvert.DeserializeObject<CreditVoucherResponseBody>(content) : null;

            // Only a Status of 1 updates the list.
            if(record != null && record.Status == 1)
            {
                // Awaiting the dispatcher operation makes PopulateRecords complete only after the
                // list and totals have been updated.
                await Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    IsBusy = false;

                    if (VouchersList == null)
                    {
                        VouchersList = new ObservableCollection<Voucher>(record.Record.ToList());
                    }
                    else
                    {
                        VouchersList.AddRange(record.Record.ToList());
                    }

                    TotalVoucherAmount = Convert.ToString(record.Totals) != "" ? Convert.ToDecimal(record.Totals) : 0;
                    TotalPages = record.TotalPages;
                    CurrentPage = record.Page;					
					
				}));
            }
		    else
			{
				IsBusy = false;
				// The server's Message is shown when present; a null record or a blank message
				// falls back to the generic text.
				MessageBox.Show(String.IsNullOrWhiteSpace(record?.Message) ? "Something went wrong" : record.Message);
			}         
        }

		private void ExportAllCreditBookVoucherReport()
		{
			// With search text, the export uses the search endpoint and the keyword. Without it,
			// the export uses the list endpoint. Neither request body sends a page or page size.
			if (!String.IsNullOrEmpty(SearchText))
			{
				var requestBody1 = new
				{
					DatePeriod = SelectedDate,
					keyWord = SearchText,
					ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
					voucherType = VoucherType,
					IsExportAll = false,
				};
				GetSearchedCreditVouchersForExport(requestBody1);
			}
			else
			{
				var requestBody = new
				{
					DatePeriod = SelectedDate,
					ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
					voucherType = VoucherType,
					IsExportAll = false,
				};
				GetDataToExportAllIntoExcel(requestBody);
			}
		}


		/// <summary>
		/// IsBusy is set only after the response arrives, and the finally block clears it on every
		/// path, including the 401 return and exceptions.
		/// </summary>
		private void GetDataToExportAllIntoExcel(object requestBody)
		{
			POSDataAccess.GetCreditVoucherListData(requestBody,
			  (xx) =>
			  {
				  IsBusy = true;

				  ObservableCollection<Voucher> options = new ObservableCollection<Voucher>();
				  try
				  {
					  if (xx.StatusCode == HttpStatusCode.Unauthorized)
					  {
						  LogoutonUnAuthorizedAccess();
						  return;
					  }
					  if (xx.StatusCode == HttpStatusCode.OK)
					  {


						  // Errors from parsing or writing the workbook are caught below and shown
						  // as a message.
						  var record = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
						  options.AddRange(record.Record.ToList());
						  GenerateReportWithData(options);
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
			  });
		}

		private void GetSearchedCreditVouchersForExport(object requestBody1)
		{
			IsBusy = true;

			// IsBusy is set before the request, and each handled status other than 401 clears it.
			POSDataAccess.GetSearchCreditVoucherListData(requestBody1,
			 (xx) =>
			 {
				 if (xx.StatusCode == HttpStatusCode.Unauthorized)
				 {
					 LogoutonUnAuthorizedAccess();
					 return;
				 }
				 ObservableCollection<Voucher> options = new ObservableCollection<Voucher>();
				 if (xx.StatusCode == HttpStatusCode.OK)
				 {
					 var record = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
					 options.AddRange(record.Record);
					 GenerateReportWithData(options);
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
		/// Each voucher is projected to a flat row with ID, number, type, club voucher type,
		/// customer and name fields, validity dates, balance and status. The dates are written as
		/// two-digit day, abbreviated month name and four-digit year, or null when unset. A null
		/// collection writes nothing.
		/// </summary>
		private void GenerateReportWithData(ObservableCollection<Voucher> collection)
		{
			if (collection != null)
			{
				ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(collection.Select(voucher => new { voucher.Id, voucher.VoucherNumber, voucher.VoucherType, voucher.ClubVoucherType, CustomerId = voucher.CustomerId ?? null, voucher.FirstName, voucher.LastName, ValidityStartDate = (voucher.ValidityStartDate.HasValue ? voucher.ValidityStartDate?.ToString("dd MMM yyyy") : null), ValidityEndDate = (voucher.ValidityEndDate.HasValue ? voucher.ValidityEndDate?.ToString("dd MMM yyyy") : null), VoucherBalance = voucher.VoucherBalance ?? null, voucher.Status }).ToList()), "HoldingAccount Vouchers", "HoldingAccountVouchers", "HoldingAccountVouchers", null);
			}
		}

		private void VoucherSwipeDetected(object sender, SwipeEventHandlerArguments e)
		{
			CardData cardData = sender as CardData;

			string CardNumber = "";
			// For unmasked track 2 data, the number is the text before the first '=', with leading
			// spaces trimmed and ';' characters removed; for example ";12345=6789" gives "12345".
			if (cardData.IsHIDSwipeUsable())
			{
				CardNumber = cardData.Track2.Split('=')[0];
				CardNumber = CardNumber.TrimStart();
				CardNumber = CardNumber.Replace(";", "");
			}
			else if (cardData.IsHIDSwipeUsableMasked())
			{
				// For masked track 1 data, the number is the text before the first '^', with
				// leading spaces trimmed and "%B" removed; for example "%B12345^NAME" gives
				// "12345".
				CardNumber = cardData.Track1Masked.Split('^')[0];
				CardNumber = CardNumber.TrimStart();
				CardNumber = CardNumber.Replace("%B", "");
			}

			// When neither track is usable, CardNumber stays empty and the search still runs with
			// empty text.
			if (SearchText != null)
			{
				SearchFocus = true;
				SearchText = CardNumber;
				// OnFilter starts a new page-1 search for the swiped number and replaces the rows
				// shown.
				OnFilter();
			}
		}

		private void OnUnloaded()
		{
			// The reference is cleared after closing, so a second call does nothing.
			if (multipleMTSCRAHandler != null)
			{
				multipleMTSCRAHandler.CloseCardSwipe();
				multipleMTSCRAHandler = null;
			}
		}
        #endregion
    }
}
