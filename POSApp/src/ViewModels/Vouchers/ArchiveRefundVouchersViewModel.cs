/*
 * Backs a paged, searchable grid of archived "Refund" vouchers for the selected club, fetched 50
 * per page from the credit voucher list endpoint, with un-archive, edit, Excel export and
 * card-swipe search. Unfiltered loads go through PopulateRecords, which appends to VouchersList
 * unless that collection is null, so callers that want a fresh page set it to null first. Searches
 * go through FilterRecordsAndSearch, which clears and refills the list. Both read SearchText,
 * SelectedDate, VoucherType and CurrentPage, and both copy the server's page, page count and total
 * back onto the view model. Every server callback logs out on HTTP 401, and a card swipe wired up
 * when the view loads fills SearchText and runs a filter.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.ViewModels.Report;
using POSApp.Views.Settings;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using POSApp.Handler;
using static Telerik.Windows.Controls.CollectionExtensions;

namespace POSApp.ViewModels.Vouchers
{
    /// <summary>
    /// MEF exports the class with NonShared creation, so each import gets its own view model, with
    /// its own list, paging state and swipe handler.
    /// </summary>
    [Export(typeof(ArchiveRefundVouchersViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ArchiveRefundVouchersViewModel : DataGridViewModelBase
    {
        #region Private Fields
        private bool editModeEnabled;
        private ObservableCollection<Voucher> _vouchers;
        private DateTime _startDate;
        private DateTime _endDate;
        private string fromDate;
        private string toDate;
        private string _searchText;
        private string _voucherType;
        private bool _isSearch;
        private bool searchFocus;
        private bool _shouldScrollToTop;
        private bool _IsBusy = false;
        private bool _IsYearView;
        /// <summary>
        /// Pages are counted from 1, and the server's reply overwrites this value after each load.
        /// </summary>
        private int _currentPage = 1;
        private int _totalPages;
        private string _selectedPath;
        private DateTime _selectedDate;
        private bool isImportResponseOpen;
        private ObservableCollection<Voucher> successRecords;
        private ObservableCollection<FailedToUpload> failureData;
        private string successCount;
        private string failedCount;
        private decimal totalVoucherAmount;
        #endregion
        #region Import And Export Handlers

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        public ICommand ExportAllRefundVoucherReportCommand { get; set; }
        public MTSCRAHandler mTSCRAHandlerSearch { get; set; }

        /// <summary>
        /// A new handler is created on each ViewLoaded, and its swipe event routes card data into
        /// VoucherSwipeDetected.
        /// </summary>
        public MultipleMTSCRAHandler multipleMTSCRAHandler { get; set; }
        #endregion
        #region Public Properties

        public bool EditModeEnabled
        {
            get { return editModeEnabled; }
            set
            {
                editModeEnabled = value; RaisePropertyChanged("EditModeEnabled");
            }
        }

        /// <summary>
        /// Bound to the grid. Null means nothing is loaded yet, and it makes the next
        /// PopulateRecords build a new collection instead of appending.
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

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand FilterCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand NextPageCommand { get; set; }
        public ICommand PreviousPageCommand { get; set; }
        public ICommand OpenStatus { get; set; }
        public ICommand ClearSearchCommand { get; set; }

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
        /// <summary>
        /// Sent as the status filter on every list and export request; the constructor sets it to
        /// Refund.
        /// </summary>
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
        /// Set by OnFilter and cleared once a filter reply is applied. While it is set and
        /// SearchText is non-empty, the reply goes into a new collection rather than the existing
        /// one.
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
        /// <summary>
        /// Raised at the start of each request and cleared in the reply callbacks.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _IsBusy;
            }
            set
            {
                _IsBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        public bool IsYearView
        {
            get
            {
                return _IsYearView;
            }
            set
            {
                this._IsYearView = value;
                RaisePropertyChanged("IsYearView");
            }
        }
        public int TotalPages
        {
            get
            {
                return _totalPages;
            }
            set
            {
                _totalPages = value;
                RaisePropertyChanged("TotalPages");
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
                RaisePropertyChanged("CurrentPage");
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
                RaisePropertyChanged("SelectedPath");
            }
        }
        /// <summary>
        ///     The selected date from Calendar
        /// </summary>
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
        /// <summary>
        ///     Import Result window display
        /// </summary>
        public bool IsImportResponseOpen
        {
            get
            {
                return isImportResponseOpen;
            }
            set
            {
                isImportResponseOpen = value;
                RaisePropertyChanged("IsImportResponseOpen");
            }
        }
        /// <summary>
        ///      Import Success records
        /// </summary>
        public ObservableCollection<Voucher> SuccessRecords
        {
            get
            {
                return successRecords;
            }
            set
            {
                successRecords = value;
                RaisePropertyChanged("SuccessRecords");
            }
        }

        /// <summary>
        ///      Import Failed records
        /// </summary>
        public ObservableCollection<FailedToUpload> FailureData
        {
            get
            {
                return failureData;
            }
            set
            {
                failureData = value;
                RaisePropertyChanged("FailureData");
            }
        }
        /// <summary>
        ///     Import Sucess Count
        /// </summary>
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
        /// <summary>
        ///     Import Failed Count
        /// </summary>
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
                return new List<string>() { "All", "Gift" };
            }
        }

        /// <summary>
        /// Taken from the Totals of the last list reply.
        /// </summary>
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

        #endregion

        #region Constructor

        /// <summary>
        /// OnClearSearch only queues PopulateRecords on the dispatcher rather than running it. The
        /// queued request therefore reads VoucherType as set just above, along with the date and
        /// page that OnClearSearch itself resets.
        /// </summary>
        [ImportingConstructor]
        public ArchiveRefundVouchersViewModel()
        {
            SearchText = string.Empty;
            VoucherType = "Refund";
            CurrentPage = 1;
            VouchersList = null;
            OnClearSearch();
            SelectedDate = DateTime.Now;
            IsYearView = true;
            InitCommand();

            ViewEditCommand = new DelegateCommand<object>(OnEdit);
            // This command is bound to un-archiving, not deleting.
            DeleteCommand = new DelegateCommand<object>(OnUnArchiveVoucher);
            FilterCommand = new DelegateCommand(OnFilter);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            StartDate = DateTime.Now;
            EndDate = DateTime.Now;
            OpenStatus = new DelegateCommand(OnOpenStatus);
            ExportAllRefundVoucherReportCommand = new DelegateCommand(ExportAllRefundVoucherReport);

        }
        #endregion
        #region Private Methods
        /// <summary>
        /// On first load, the fetch queued by the constructor fills the grid. The list is reset to
        /// page 1 and fetched again only when it already holds data, as when the view is shown
        /// again. Each call then creates a fresh swipe handler, subscribes to its message and swipe
        /// events, starts listening and focuses the search box.
        /// </summary>
        void ViewLoaded()
        {
            IsYearView = true;
            if ((VouchersList != null))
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
        /// Shows the text of whatever object raised the message, in a blocking message box.
        /// </summary>
        public void MessageFromCardSwipeEventRaised(object sender, EventArgs args)
        {
            System.Windows.MessageBox.Show(sender.ToString());
        }
        void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            NextPageCommand = new DelegateCommand(NextPageCommandHandler);
            PreviousPageCommand = new DelegateCommand(PreviousPageCommandHandler);
        }
        /// <summary>
        /// Moves one page forward. With search text, the filter path replaces the list with that
        /// page. Without it, PopulateRecords appends the page because VouchersList is left
        /// non-null, so the grid keeps earlier pages. For example, moving from page 2 with an empty
        /// search adds page 3's up to 50 records after the 100 already shown.
        /// </summary>
        public void GetNextPage()
        {
            CurrentPage += 1;
            if (!string.IsNullOrEmpty(SearchText))
            {
                FilterRecordsAndSearch(CurrentPage);
            }
            else
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(async () => { await PopulateRecords(); }));
            }
        }

        /// <summary>
        /// Moves one page back. Unlike GetNextPage, the unfiltered path sets VouchersList to null
        /// first, so PopulateRecords builds a collection holding only the requested page instead of
        /// appending it.
        /// </summary>
        public void GetPreviousPage()
        {
            CurrentPage -= 1;
            if (!string.IsNullOrEmpty(SearchText))
            {
                FilterRecordsAndSearch(CurrentPage);
            }
            else
            {
                VouchersList = null;
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(async () => { await PopulateRecords(); }));
            }
        }

        void NextPageCommandHandler()
        {
            GetNextPage();
        }

        void PreviousPageCommandHandler()
        {
            GetPreviousPage();
        }

        public void OnOpenStatus()
        {
            var records = VouchersList.Where(x => x.Status == "Open").ToList();
            foreach (var r in records)
            {

            }
        }
        /// <summary>
        /// Resets to today's date, an empty search and page 1. It sets the list to null so the
        /// queued PopulateRecords replaces the grid contents rather than appending to them.
        /// </summary>
        protected override void OnClearSearch()
        {
            SelectedDate = DateTime.Now;
            ShouldScrollToTop = true;
            SearchText = string.Empty;
            CurrentPage = 1;
            VouchersList = null;
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(async () => { await PopulateRecords(); }));
        }
        /// <summary>
        /// Starts a search from page 1. IsSearch tells the reply handler to use a new collection,
        /// and the null-conditional Clear covers the case where nothing has loaded yet.
        /// </summary>
        void OnFilter()
        {
            IsSearch = true;
            VouchersList?.Clear();
            FilterRecordsAndSearch(1);
            SearchFocus = true;
        }

        /// <summary>
        /// Requests one page of 50 vouchers matching SearchText, the selected date and VoucherType
        /// for the current club. On a 401 reply the callback logs out and returns at once, and any
        /// other non-OK status shows a generic message. OK results are applied through the
        /// dispatcher, so the bound collection and properties change on the UI thread.
        /// </summary>
        void FilterRecordsAndSearch(int pageNumber)
        {
            IsBusy = true;
            // Set before the request so the body carries the requested page; the server's Page
            // replaces it when the reply arrives.
            CurrentPage = pageNumber;
            var requestBody = new
            {
                calendar_date = SelectedDate,
                customer_filter = SearchText,
                club_id = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                status = VoucherType,
                page = CurrentPage,
                items_per_page = 50,
                from_date = true
            };
            POSDataAccess.GetCreditVoucherListData(requestBody, x =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else
                {
                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        var response = Newtonsoft.Json.JsonConvert.DeserializeObject<CreditVoucherResponseBody>(x.Content);
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsBusy = false;
                            // A new collection is made when a text search has just started or
                            // nothing is loaded. Otherwise the existing one is reused and cleared,
                            // so the grid shows only this page.
                            if ((!String.IsNullOrEmpty(SearchText) && IsSearch) || VouchersList == null)
                                VouchersList = new ObservableCollection<Voucher>();
                            VouchersList.Clear();
                            VouchersList.AddRange(response.Record.ToList());
                            // An empty Totals gives 0; a Totals of 125.50 gives 125.50.
                            TotalVoucherAmount = Convert.ToString(response.Totals) != "" ? Convert.ToDecimal(response.Totals) : 0;
                            // Cleared so that later page moves within the same search reuse the
                            // collection.
                            IsSearch = false;
                            TotalPages = response.TotalPages;
                            CurrentPage = response.Page;
                        }));
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }

                }
                // This line is skipped on 401 because of the early return above.
                IsBusy = false;
            });
        }



        /// <summary>
        /// Opens the edit popup modally over the main window. Only an OK result reloads the list
        /// from page 1, so a cancelled edit leaves the grid as it was.
        /// </summary>
        void OnEdit(object voucher)
        {
            var createCreditVoucherPopup = new EditCreditVoucherPopup(voucher as Voucher);
            createCreditVoucherPopup.Owner = Application.Current.MainWindow;
            createCreditVoucherPopup.ShowDialog();
            if (createCreditVoucherPopup.Result == System.Windows.MessageBoxResult.OK)
            {
                OnClearSearch();
            }

        }
        /// <summary>
        /// Asks for confirmation, then sends the voucher's Id to be un-archived. The command
        /// parameter is expected to be a Voucher, since its Id is read directly from the cast.
        /// </summary>
        void OnUnArchiveVoucher(object voucher)
        {
            if (MessageBox.Show("Confirm UnArchive?", "UnArchive", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                POSDataAccess.UnArchiveVoucher((voucher as Voucher).Id, x =>
                {
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else
                    {
                        if (x.StatusCode == HttpStatusCode.OK)
                        {
                            var Model = Newtonsoft.Json.JsonConvert.DeserializeObject<RootObject>(x.Content);
                            // A body Status of 1 means success: the alert is queued on the UI
                            // thread and the list is reloaded from page 1.
                            if (Model.Status == 1)
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    AlertManager.ShowAlert("Success");
                                }));
                                OnClearSearch();
                            }
                            else
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // Any other status shows the server's message with an "Error:
                                    // " prefix.
                                    Telerik.Windows.Controls.RadWindow.Alert("Error: " + Model.Message);
                                }));
                            }
                        }
                        else
                        {
                            MessageBox.Show("Something went wrong");
                        }
                    }
                });


            }
        }
        /// <summary>
        /// Loads the current page for the unfiltered view. It builds the same body as
        /// FilterRecordsAndSearch but sends it itself, with RestSharp, as a JSON POST to the credit
        /// voucher list route. It adds the API key, user token and POS version headers from
        /// RestConfig.
        /// </summary>
        public async System.Threading.Tasks.Task PopulateRecords()
        {
            IsBusy = true;
            var requestBody = new
            {
                calendar_date = SelectedDate,
                customer_filter = SearchText,
                club_id = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                page = CurrentPage,
                status = VoucherType,
                items_per_page = 50,
                from_date = true
            };
            var client = new RestClient(RestConfig.EndPoint);
            var restRequest = new RestRequest(RestConfig.CreditVoucherListData, Method.POST);
            var jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(requestBody);
            restRequest.AddParameter("application/json", jsonString, ParameterType.RequestBody);
            restRequest.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            restRequest.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            restRequest.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            restRequest.AddHeader("Content-Type", "application/json");
            var tokenSource = new System.Threading.CancellationTokenSource();
            var task = client.ExecuteTaskAsync(restRequest, tokenSource.Token);
            // The task is awaited twice. The second await only reads the result of the already
            // completed request and does not send it again.
            if ((await task).StatusCode == HttpStatusCode.Unauthorized)
            {
                IsBusy = false;
                LogoutonUnAuthorizedAccess();
                return;
            }
            var response1 = (await task).Content;
            var response = Newtonsoft.Json.JsonConvert.DeserializeObject<CreditVoucherResponseBody>(response1);
            // Status 1 means the records are valid. Otherwise, or with an empty reply, the server's
            // message is shown, or a generic one if there is none.
            if (response != null && response.Status == 1)
            {
                await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsBusy = false;
                    // A null list gets a new collection holding this page, while an existing list
                    // has the page appended. This is how GetNextPage grows the grid, and why
                    // callers that want a replacement set VouchersList to null first.
                    if (VouchersList == null)
                        VouchersList = new ObservableCollection<Voucher>(response.Record.ToList());
                    else
                        VouchersList.AddRange(response.Record.ToList());
                    TotalVoucherAmount = Convert.ToString(response.Totals) != "" ? Convert.ToDecimal(response.Totals) : 0;
                    TotalPages = response.TotalPages;
                    CurrentPage = response.Page;

                }));
            }
            else
            {
                IsBusy = false;
                MessageBox.Show((string.IsNullOrWhiteSpace(response?.Message) ? "Something went wrong" : response.Message));
            }
        }

        /// <summary>
        /// Exports every matching voucher rather than one page: the body sends items_per_page as
        /// false and no page number. With search text, the customer filter is added and the search
        /// export path is used; otherwise only club, status and date are sent.
        /// </summary>
        void ExportAllRefundVoucherReport()
        {
            if (!string.IsNullOrEmpty(SearchText))
            {
                var requestBody = new
                {
                    customer_filter = SearchText,
                    club_id = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    status = VoucherType,
                    calendar_date = SelectedDate,
                    items_per_page = false,
                    from_date = true
                };
                GetSearchedCreditVouchersForExport(requestBody);
            }
            else
            {
                var requestBody = new
                {
                    club_id = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    status = VoucherType,
                    calendar_date = SelectedDate,
                    items_per_page = false,
                    from_date = true
                };
                GetDataToExportAllIntoExcel(requestBody);
            }
        }

        /// <summary>
        /// Handles the export with no search text. IsBusy is raised inside the callback, after the
        /// reply arrives, and the finally block clears it on every path. An exception while parsing
        /// or writing the workbook is shown as a message instead of escaping the callback.
        /// </summary>
        private void GetDataToExportAllIntoExcel(object requestBody)
        {
            POSDataAccess.GetCreditVoucherListData(requestBody, x =>
            {
                IsBusy = true;
                ObservableCollection<Voucher> vouchers = new ObservableCollection<Voucher>();
                try
                {
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else
                    {
                        if (x.StatusCode == HttpStatusCode.OK)
                        {
                            var response = Newtonsoft.Json.JsonConvert.DeserializeObject<CreditVoucherResponseBody>(x.Content);
                            vouchers.AddRange(response.Record.ToList());
                            GenerateReportWithData(vouchers);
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
        /// Handles the export with search text. Busy is raised before the request and cleared on
        /// the OK and non-OK branches.
        /// </summary>
        private void GetSearchedCreditVouchersForExport(object requestBody1)
        {
            IsBusy = true;
            POSDataAccess.GetCreditVoucherListData(requestBody1, x =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else
                {
                    ObservableCollection<Voucher> vouchers = new ObservableCollection<Voucher>();
                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        var response = Newtonsoft.Json.JsonConvert.DeserializeObject<CreditVoucherResponseBody>(x.Content);
                        vouchers.AddRange(response.Record);
                        GenerateReportWithData(vouchers);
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
        /// Flattens each voucher into a row of chosen columns, with validity dates formatted as dd
        /// MMM yyyy text and missing values kept as null. It converts the rows to a table and
        /// writes it to an Excel file with the Refund Vouchers titles; a null collection writes
        /// nothing.
        /// </summary>
        void GenerateReportWithData(ObservableCollection<Voucher> collection)
        {
            if (collection != null)
                ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(collection.Select(voucher => new
                {
                    Id = voucher.Id,
                    VoucherNumber = voucher.VoucherNumber ?? null,
                    VoucherType = voucher.VoucherType ?? null,
                    ClubVoucherType = voucher.ClubVoucherType ?? null,
                    CustomerId = voucher.CustomerId != null ? voucher.CustomerId : null,
                    FirstName = voucher.FirstName ?? null,
                    LastName = voucher.LastName ?? null,
                    ValidityStartDate = voucher.ValidityStartDate != null ? voucher.ValidityStartDate.Value.ToString("dd MMM yyyy") : null,
                    ValidityEndDate = voucher.ValidityEndDate != null ? voucher.ValidityEndDate.Value.ToString("dd MMM yyyy") : null,
                    VoucherBalance = voucher.VoucherBalance != null ? voucher.VoucherBalance : null,
                    Status = voucher.Status
                }).ToList()), "Refund Vouchers", "RefundVouchers", "RefundVouchers");
        }
        #endregion
        /// <summary>
        /// Turns a card swipe into a search, and the sender is expected to be CardData. For a
        /// usable unmasked swipe, the number is the part of track 2 before '=' with ';' removed, so
        /// ;1234=5678? gives 1234. For a masked swipe, it is the part of masked track 1 before '^'
        /// with %B removed, so %B1234^NAME gives 1234. If neither check passes, the text stays
        /// empty.
        /// </summary>
        private void VoucherSwipeDetected(object sender, SwipeEventHandlerArguments e)
        {
            var cardData = sender as CardData;
            string trackData = "";
            if (cardData.IsHIDSwipeUsable())
            {
                trackData = cardData.Track2.Split('=')[0];
                // TrimStart with an empty character array trims leading white space.
                trackData = trackData.TrimStart(new char[] { });
                trackData = trackData.Replace(";", "");
            }
            else if (cardData.IsHIDSwipeUsableMasked())
            {
                trackData = cardData.Track1Masked.Split('^')[0];
                trackData = trackData.TrimStart(new char[] { });
                trackData = trackData.Replace("%B", "");
            }
            // Only a non-null SearchText lets the swipe run a search; the swiped number then
            // replaces whatever was typed and OnFilter starts from page 1.
            if (SearchText != null)
            {
                SearchFocus = true;
                SearchText = trackData;
                OnFilter();
            }
        }

        /// <summary>
        /// Starts PopulateRecords without awaiting it, so this returns before the records arrive,
        /// and the load appends to VouchersList if that is not null.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            PopulateRecords();
        }
    }
}
