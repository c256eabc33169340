/*
 * Shows one page at a time of the club's archived raincheck vouchers, lets the user search, page,
 * edit, un-archive and view usage, and exports the list to Excel. Unfiltered pages come from
 * PopulateRecords, which posts to the voucher list endpoint itself and appends to VouchersList.
 * Searched pages come from FilterRecordsAndSearch through POSDataAccess, and each result replaces
 * the list's contents. Paging and reloads pick between these two by whether SearchText is empty.
 * VouchersList, CurrentPage and IsBusy are shared by both paths, and CurrentPage and TotalPages
 * are overwritten with the values the server returns.
 */
using MahApps.Metro.SimpleChildWindow;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.DialogWindows;
using POSApp.Views.Reports;
using Telerik.Windows.Controls;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using Telerik.Windows.Controls.GridView;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Report;
using RestSharp;
using System;
using System.Net;
using System.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using POSApp.Data.Repository;
using Microsoft.Practices.ServiceLocation;
using POSApp.Handler;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Vouchers
{
    /// <summary>
    /// NonShared creation means MEF builds a new instance for every import, so each view gets its
    /// own list, page and search state.
    /// </summary>
    [Export(typeof(ArchiveRaincheckVouchersViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ArchiveRaincheckVouchersViewModel : DataGridViewModelBase
    {
        #region Declaration
        private ObservableCollection<Data.DataModels.Voucher> _vouchers;
        private ObservableCollection<Data.DataModels.Voucher> _tempvouchers;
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
        private bool _IsYearView;
        private int _totalPages;
        private string _selectedPath;
        private bool isImportResponseOpen;
        private ObservableCollection<Voucher> successRecords;
        private ObservableCollection<FailedToUpload> failureData;
        private string successCount;
        private string failedCount;

        /// <summary>
        /// Pages are 1-based; GetPreviousPage refuses to go below 1 and OnClearSearch resets to 1.
        /// </summary>
        private int _currentPage = 1;
        private DateTime _selectedDate;
        private decimal totalVoucherAmount;
        #endregion
        #region Import/Export

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        public ICommand ExportAllRaincheckVoucherReportCommand { get; set; }

        public MTSCRAHandler mTSCRAHandlerSearch { get; set; }
        public MultipleMTSCRAHandler multipleMTSCRAHandler { get; set; }
        #endregion

        #region Properties
        /// <summary>
        /// A null value means no page is held yet. PopulateRecords creates a new collection when
        /// this is null and appends when it is not, so callers that want a fresh page set it to
        /// null first.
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


        public ICommand ViewLoadedCommand { get; set; }
        public ICommand FilterCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand UsageCommand { get; set; }
        public ICommand NextPageCommand { get; set; }
        public ICommand PreviousPageCommand { get; set; }
        public ICommand OpenStatus { get; set; }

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

        public ICommand ClearSearchCommand { get; set; }

    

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
        /// Set by OnFilter and read by the FilterRecordsAndSearch callback, which makes a new
        /// collection for the first result of a search and then sets this back to false.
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
                RaisePropertyChanged("IsBusy");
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
        /// Assigned from the server's TotalPages on each successful fetch; nothing here bounds
        /// CurrentPage by it.
        /// </summary>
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

        public ObservableCollection<Voucher> SuccessRecords
        {
            get { return successRecords; }
            set
            {
                successRecords = value;
                RaisePropertyChanged("SuccessRecords");
            }
        }

        public ObservableCollection<FailedToUpload> FailureData
        {
            get { return failureData; }
            set
            {
                failureData = value;
                RaisePropertyChanged("FailureData");
            }
        }

        public string SuccessCount
        {
            get { return successCount; }
            set
            {
                successCount = value;
                RaisePropertyChanged("SuccessCount");
            }
        }

        public string FailedCount
        {
            get { return failedCount; }
            set
            {
                failedCount = value;
                RaisePropertyChanged("FailedCount");
            }
        }

        public DateTime SelectedDate
        {
            get { return _selectedDate; }
            set
            {
                _selectedDate = value;
                RaisePropertyChanged("SelectedDate");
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

        #endregion
        #region Constructor

        /// <summary>
        /// OnClearSearch only queues PopulateRecords on the dispatcher, so the first load runs
        /// after the constructor has finished and the commands exist. That load reads the selected
        /// course's club id, so a course must be selected by the time it runs.
        /// </summary>
        [ImportingConstructor]
        public ArchiveRaincheckVouchersViewModel()
        {
            SearchText = string.Empty;
            // Sent as VoucherType in every list and export request, so only raincheck vouchers are
            // asked for.
            VoucherType = "Raincheck";
            CurrentPage = 1;
            VouchersList = null;
            OnClearSearch();
            SelectedDate = DateTime.Now;
            IsYearView = true;
            InitCommand();
            ViewEditCommand = new DelegateCommand<object>(OnEdit);
            DeleteCommand = new DelegateCommand<object>(OnUnArchiveVoucher);
            UsageCommand = new DelegateCommand<object>(OnUsage);
            FilterCommand = new DelegateCommand(OnFilter);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            StartDate = DateTime.Now;
            EndDate = DateTime.Now;
            OpenStatus = new DelegateCommand(OnOpenStatus);
            ExportAllRaincheckVoucherReportCommand = new DelegateCommand(ExportAllRaincheckVoucherReport);
        }



        #endregion

        #region Method
        /// <summary>
        /// Runs through ViewLoadedCommand and after the usage popup closes. A non-null list is
        /// reset to page 1 with the search cleared and then reloaded. A null list is left to a load
        /// already queued by OnClearSearch, such as the one from the constructor, so no second
        /// request starts.
        /// </summary>
        void ViewLoaded()
        {
            IsYearView = true;
            if (VouchersList != null)
            {
                CurrentPage = 1;
                OnClearSearch();
            }
            SearchFocus = true;
        }

        /// <summary>
        /// Handles the card swipe event and shows the swiped data.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void MessageFromCardSwipeEventRaised(object sender, EventArgs args)
        {
            MessageBox.Show((sender.ToString()));
        }

        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            NextPageCommand = new DelegateCommand(NextPageCommandHandler);
            PreviousPageCommand =new DelegateCommand(PreviousPageCommandHandler);
        }

        /// <summary>
        /// Moves one page forward and fetches it on the path that matches the current search state.
        /// On the unfiltered path VouchersList is not reset, so PopulateRecords appends: after page
        /// 1 (50 records), moving to page 2 leaves up to 100 records in the list.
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
                Application.Current.Dispatcher.BeginInvoke((Action)(async () =>
                    await PopulateRecords()));
            }
        }

        /// <summary>
        /// Going back from page 2 sets CurrentPage to 1. When there is no search, the list is set
        /// to null so that PopulateRecords replaces it with page 1 instead of appending.
        /// </summary>
        public void GetPreviousPage()
        {
            if (CurrentPage <= 1)
                return;
            CurrentPage -= 1;
            if (!string.IsNullOrEmpty(SearchText))
            {
                FilterRecordsAndSearch(CurrentPage);
            }
            else
            {
                VouchersList = null;
                Application.Current.Dispatcher.BeginInvoke((Action)(async () =>
                    await PopulateRecords()));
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
            List<Data.DataModels.Voucher> result = VouchersList.Where(x => x.Status == "Open").ToList();
        }

        /// <summary>
        /// Resets the date, search text and page, sets the scroll-to-top flag, drops the list and
        /// queues an unfiltered reload of page 1. Edit, un-archive and view load all use this to
        /// refresh.
        /// </summary>
        protected override void OnClearSearch()
        {
            SelectedDate = DateTime.Now;
            ShouldScrollToTop = true;
            SearchText = string.Empty;
            CurrentPage = 1;
            VouchersList = null;
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(async () =>
            {
                await PopulateRecords();
            }));
        }
        /// <summary>
        /// Starts a new search at page 1. The null-conditional Clear copes with a list that has not
        /// loaded yet, and IsSearch tells the callback to bind a new collection.
        /// </summary>
        private void OnFilter()
        {
            IsSearch = true;
            VouchersList?.Clear();
            FilterRecordsAndSearch(1);
            SearchFocus = true;
        }
        /// <summary>
        /// Requests a page of archived vouchers that match SearchText, with 50 per page and
        /// YearView fixed to true, through POSDataAccess. The callback then replaces the list's
        /// contents with the returned page.
        /// </summary>
        private void FilterRecordsAndSearch(int pageNumber)
        {

            IsBusy = true;
            CurrentPage = pageNumber;
            var _requestBody = new
            {
                FilterDate = SelectedDate,
                SearchString = SearchText,
                Courseid = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                VoucherType = VoucherType,
                IsArchived = true,
                Page = CurrentPage,
                Limit = 50,
                YearView = true,
                
            };
            // An unauthorized reply logs out and returns before IsBusy is cleared below. Any
            // status other than OK or unauthorized only shows a generic message.
            POSDataAccess.GetCreditVoucherListData(_requestBody, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {

                    CreditVoucherResponseBody record = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        IsBusy = false;
                        // if search button is clicked look is called 2 time gives 2nd result because we are binding to same collection 
                        // so we are binding to new collection
                        if ((!string.IsNullOrEmpty(SearchText) && IsSearch) || VouchersList == null)
                        {
                            VouchersList = new ObservableCollection<Voucher>();
                        }

                        // Clearing before AddRange means a searched page replaces what was shown,
                        // while unfiltered paging in PopulateRecords appends.
                        VouchersList.Clear();
                        VouchersList.AddRange(record.Record.ToList());
                        // Totals is turned into a string first, and a value that gives an empty
                        // string becomes 0 instead of going to Convert.ToDecimal.
                        TotalVoucherAmount = Convert.ToString(record.Totals) != ""
                            ? Convert.ToDecimal(record.Totals)
                            : 0;
                        IsSearch = false;


                        // The page number the server sends back becomes CurrentPage, so later next
                        // and previous steps count from the server's value.
                        TotalPages = record.TotalPages;
                        CurrentPage = record.Page;

                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
                // Runs on the callback thread, possibly before the queued UI update that also
                // clears IsBusy.
                IsBusy = false;

            });
        }

        /// <summary>
        /// After the edit dialog closes, the list is reloaded from page 1 with the search cleared,
        /// but only when the popup's Result is None.
        /// </summary>
        private void OnEdit(object voucher)
        {
            EditCreditVoucherPopup popup = new EditCreditVoucherPopup(voucher as Voucher);
            popup.Owner = Application.Current.MainWindow;
            popup.ShowDialog();
            if (popup.Result == MessageBoxResult.None)
            {
                OnClearSearch();
            }
        }

        /// <summary>
        /// Asks for confirmation, then sends the voucher's Id to be un-archived. A Status of 1 in
        /// the reply body counts as success and triggers a reload. Any other Status shows the
        /// server's Message in a Telerik alert.
        /// </summary>
        private void OnUnArchiveVoucher(object voucher)
        {
            Data.DataModels.Voucher _voucher = voucher as Data.DataModels.Voucher;
            if (MessageBox.Show("Confirm UnArchive?", "UnArchive", MessageBoxButton.YesNo, MessageBoxImage.Question) ==
                MessageBoxResult.Yes)
            {
                POSDataAccess.UnArchiveVoucher(_voucher.Id, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = xx.Content;
                        var Model = JsonConvert.DeserializeObject<RootObject>(response);
                        if (Model.Status == 1)
                        {
                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                AlertManager.ShowAlert("Success");
                            }));
                            // Called from the response callback; OnClearSearch queues the reload
                            // through the dispatcher.
                            OnClearSearch();
                        }
                        else
                        {
                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                RadWindow.Alert("Error: " + Model.Message)));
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
        /// Opens the usage ledger for the voucher. When ShowDialog returns false, ViewLoaded resets
        /// to page 1 and reloads, if a list is already held.
        /// </summary>
        private void OnUsage(object voucher)
        {
            VoucherLedgerView popup = new VoucherLedgerView(voucher as Voucher);
            popup.Owner = Application.Current.MainWindow;
            bool? result = popup.ShowDialog();
            if (result == false)
            {
                ViewLoaded();
            }
        }



        /// <summary>
        /// Posts the list request directly with RestSharp and awaits the reply. Unlike
        /// FilterRecordsAndSearch, the body has no YearView. On success it creates VouchersList or
        /// appends to it, so it depends on callers setting the list to null when a replacement is
        /// wanted. Totals, TotalPages and CurrentPage are taken from the reply.
        /// </summary>
        public async Task PopulateRecords()
        {
            this.IsBusy = true;
            var voucherListRequestBody = new
            {
                FilterDate = this.SelectedDate,
                SearchString = this.SearchText,
                Courseid = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                Page = this.CurrentPage,
                VoucherType = this.VoucherType,
                Limit = 50,
                IsArchived = true,
            };
            // Endpoint, path, API key, user token and POS version header values all come from
            // RestConfig, and the JSON body is sent as the raw request body.
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.CreditVoucherListData, Method.POST);
            string _requestBody = JsonConvert.SerializeObject(voucherListRequestBody);
            request.AddParameter("application/json", _requestBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            var cancellationTokenSource = new CancellationTokenSource();
            // The token source is local and never cancelled, so the request runs until RestSharp
            // completes or times out.
            var restResponse = await client.ExecuteTaskAsync(request, cancellationTokenSource.Token);
            if (restResponse.StatusCode == HttpStatusCode.Unauthorized)
            {
                this.IsBusy = false;
                LogoutonUnAuthorizedAccess();
                return;
            }
            string response = restResponse.Content;
            CreditVoucherResponseBody _response = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(response);
            // Success is judged by the Status field in the response body, not by the HTTP status
            // code. Any other value, or an empty reply, shows the server's message, or a generic
            // one when there is none.
            if (_response != null && _response.Status == 1)
            {
                // Awaiting the dispatcher operation keeps this task unfinished until the list and
                // totals have been updated on the UI thread.
                await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    IsBusy = false;
                    if (VouchersList == null)
                        VouchersList = new ObservableCollection<Voucher>(_response.Record.ToList());
                    else
                        VouchersList.AddRange(_response.Record.ToList());
                    TotalVoucherAmount = Convert.ToString(_response.Totals) != "" ? Convert.ToDecimal(_response.Totals) : 0;
                    TotalPages = _response.TotalPages;
                    CurrentPage = _response.Page;
                }));
            }
            else
            {
                IsBusy = false;
                MessageBox.Show(string.IsNullOrWhiteSpace(_response?.Message) ? "Something went wrong" : _response.Message);
            }
        }

        /// <summary>
        /// Builds an export request with YearView false. It has no Page or Limit, so the server's
        /// default range applies. A non-empty SearchText adds SearchString and takes the search
        /// export path; otherwise the unfiltered export path is used.
        /// </summary>
        private void ExportAllRaincheckVoucherReport()
        {
            object _requestBody1;
            if (!string.IsNullOrEmpty(SearchText))
            {
                _requestBody1 = new
                {
                    SearchString = SearchText,
                    Courseid = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    VoucherType = VoucherType,
                    FilterDate = SelectedDate,
                    YearView = false,
                    IsArchived = true,
                    
                };
                GetSearchedCreditVouchersForExport(_requestBody1);
            }
            else
            {
                _requestBody1 = new
                {
                    Courseid = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    VoucherType = VoucherType,
                    FilterDate = SelectedDate,
                    YearView = false,
                    IsArchived = true,
                    
                };
                GetDataToExportAllIntoExcel(_requestBody1);
            }
        }

        /// <summary>
        /// IsBusy is set only once the reply arrives. The try, catch and finally show any exception
        /// from parsing or writing the report and always clear IsBusy.
        /// </summary>
        private void GetDataToExportAllIntoExcel(object requestBody)
        {
            POSDataAccess.GetCreditVoucherListData(requestBody, (xx) =>
            {
                this.IsBusy = true;
                ObservableCollection<Data.DataModels.Voucher> listToXLSX = new ObservableCollection<Data.DataModels.Voucher>();
                try
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        LogoutonUnAuthorizedAccess();
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        CreditVoucherResponseBody _response = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                        listToXLSX.AddRange(_response.Record.ToList());
                        GenerateReportWithData(listToXLSX);
                        this.IsBusy = false;
                    }
                    else
                        MessageBox.Show("Something went wrong");

                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    this.IsBusy = false;
                }

            });
        }
        /// <summary>
        /// IsBusy is set before the request. Any status other than OK or unauthorized clears it and
        /// shows a generic message. This path has no exception handling around parsing or report
        /// writing.
        /// </summary>
        private void GetSearchedCreditVouchersForExport(object requestBody1)
        {
            this.IsBusy = true;

            POSDataAccess.GetCreditVoucherListData(requestBody1, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    LogoutonUnAuthorizedAccess();
                else
                {
                    ObservableCollection<Data.DataModels.Voucher> listToXLSX = new ObservableCollection<Data.DataModels.Voucher>();

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        CreditVoucherResponseBody _response = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                        listToXLSX.AddRange(_response.Record);
                        GenerateReportWithData(listToXLSX);
                        this.IsBusy = false;
                    }
                    else
                    {
                        this.IsBusy = false;
                        MessageBox.Show("Something went wrong");
                    }
                }

            });
        }
        private void GenerateReportWithData(ObservableCollection<Data.DataModels.Voucher> collection)
        {
            if (collection != null)
            {

                // Flattens each voucher into a row and writes the rows to an Excel sheet titled
                // for raincheck vouchers. Validity dates are formatted as "dd MMM yyyy", and null
                // dates stay null instead of becoming text.
                ExcelUtility.WriteDataTableToExcel(
                    ListToDatatableConvertUtility.ConvertToDataTable(
                        collection.Select(voucher => new
                        {
                            Id = voucher.Id,
                            VoucherNumber = voucher.VoucherNumber ?? null,
                            VoucherType = voucher.VoucherType ?? null,
                            ClubVoucherType = voucher.ClubVoucherType ?? null,
                            CustomerId = voucher.CustomerId ?? null as long?,
                            FirstName = voucher.FirstName ?? null,
                            LastName = voucher.LastName ?? null,
                            ValidityStartDate = voucher.ValidityStartDate != null ? voucher.ValidityStartDate.Value.ToString("dd MMM yyyy") : null,
                            ValidityEndDate = voucher.ValidityEndDate != null ? voucher.ValidityEndDate.Value.ToString("dd MMM yyyy") : null,
                            VoucherBalance = voucher.VoucherBalance ?? null as decimal?,
                            Status = voucher.Status
                        }).ToList()), "Raincheck Vouchers",
                    "RaincheckVouchers", "RaincheckVouchers");
            }
        }
        /// <summary>
        /// PopulateRecords is not awaited here, so this returns as soon as the request starts and
        /// any exception stays on the returned task.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            PopulateRecords();
        }

        #endregion
    }
}
