/*
 * Shows archived credit-book holding-account vouchers as a paged, searchable list, and supports
 * un-archiving, editing, Excel export and card-swipe search. Unsearched pages come from
 * PopulateRecords, which posts its own REST request; searched pages come from
 * FilterRecordsAndSearch through POSDataAccess. Both send 50-row pages and apply the results on
 * the UI dispatcher. CurrentPage, SearchText, IsSearch and VouchersList are shared between these
 * paths: a null list makes the next response build a new collection, and a non-null list gets
 * appended to. Each successful response sets CurrentPage to the server's page number. A swiped
 * card's number is written into SearchText and sent through the same filter path as a typed
 * search.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Config;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Handler;
using POSApp.ViewModels.Report;
using RestSharp;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using System.Data;
using POSApp.Data.Repository;
using Microsoft.Practices.ServiceLocation;
using POSApp.Common;
using POSApp.DialogWindows;
using System.Threading.Tasks;
using Action = System.Action;

namespace POSApp.ViewModels.Vouchers
{
    /// <summary>
    /// Exported as NonShared, so each MEF import gets a separate instance with its own page, search
    /// and list state.
    /// </summary>
    [Export(typeof(ArchiveCreditBookHoldingAccountVouchersViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ArchiveCreditBookHoldingAccountVouchersViewModel : DataGridViewModelBase
    {
        [Import]
        public Microsoft.Practices.Prism.Regions.IRegionManager RegionManager { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Starts at 1. Every list request sends it, and each successful response overwrites it
        /// with the page the server reports.
        /// </summary>
        private int _currentPage = 1;
        private ObservableCollection<Voucher> _vouchers;
        private DateTime _startDate;
        private DateTime _endDate;
        private string fromDate;
        private string toDate;

        [Import] public IServiceLocator ServiceLocator {get; set;}

        /// <summary>
        /// A null value means the next successful load builds a fresh collection. Both loaders
        /// append to a non-null list, so any path that wants a replacement sets this to null first.
        /// </summary>
        public ObservableCollection<Voucher> VouchersList
        {
            get { return _vouchers; }
            set { _vouchers = value; RaisePropertyChanged("VouchersList"); }
        }

        private string _searchText;

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand FilterCommand { get; set; }
        public ICommand NextPageCommand { get; set; }
        public ICommand PreviousPageCommand { get; set; }
        public ICommand OpenStatus { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand ExportAllCreditBookVoucherReportCommand { get; set; }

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

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                RaisePropertyChanged("SearchText");
            }
        }

        private string _voucherType;
        public string VoucherType
        {
            get { return _voucherType; }
            set
            {
                _voucherType = value;
                RaisePropertyChanged("VoucherType");
            }
        }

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

        private bool searchFocus;
        public bool SearchFocus
        {
            get { return searchFocus; }
            set
            {
                searchFocus = value;
                RaisePropertyChanged("SearchFocus");
            }
        }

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

        private bool _IsBusy;
        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        private bool _IsDayView;

        private bool _IsYearView;
        public bool IsYearView
        {
            get { return _IsYearView; }
            set
            {
                _IsYearView = value;
                RaisePropertyChanged("IsYearView");
            }
        }

        private int _totalPages;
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

        private DateTime _selectedDate;
        public DateTime SelectedDate
        {
            get { return _selectedDate; }
            set
            {
                _selectedDate = value;
                RaisePropertyChanged("SelectedDate");
            }
        }

        private decimal totalVoucherAmount;
        public decimal TotalVoucherAmount
        {
            get { return totalVoucherAmount; }
            set
            {
                totalVoucherAmount = value;
                RaisePropertyChanged("TotalVoucherAmount");
            }

        }

        [ImportingConstructor]
        public ArchiveCreditBookHoldingAccountVouchersViewModel()
        {
            SearchText = string.Empty;
            // This value goes into every list and export request as VoucherType, together with
            // HoldingAccount = true.
            VoucherType = "CreditBookHoldingAccount";
            CurrentPage = 1;
            VouchersList = null;
            // The load is posted to the dispatcher, so it runs after the constructor finishes, by
            // which time SelectedDate, IsYearView and the commands below are set.
            OnClearSearch();
            SelectedDate = DateTime.Now;
            IsYearView = true;
            InitCommand();
            ViewEditCommand = new DelegateCommand<object>(OnEdit);
            DeleteCommand = new DelegateCommand<object>(OnUnArchiveVoucher);
            FilterCommand = new DelegateCommand(OnFilter);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            StartDate = DateTime.Now;
            EndDate = DateTime.Now;
            OpenStatus = new DelegateCommand(OnOpenStatus);
            ExportAllCreditBookVoucherReportCommand = new DelegateCommand(ExportAllCreditBookVoucherReport);

        }

        /// <summary>
        /// When the view loads again after a list already exists, paging and search are reset and
        /// page 1 is reloaded. On the first load, the load queued by the constructor is left to
        /// run. A new swipe handler is created and subscribed, so swiped cards reach
        /// VoucherSwipeDetected.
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
            multipleMTSCRAHandler.MessageFromCardSwipeEvent+= MessageFromCardSwipeEventRaised;
            multipleMTSCRAHandler.CardSwipeDetectedEventHandler += VoucherSwipeDetected;
            multipleMTSCRAHandler.InitiateCardSwipe();
            SearchFocus = true;
        }
        public MultipleMTSCRAHandler multipleMTSCRAHandler { get; set; }
        /// <summary>
        /// Displays the sender's text as the message; the event args are not read.
        /// </summary>
        public void MessageFromCardSwipeEventRaised(Object sender, EventArgs args)
        {
            MessageBox.Show(sender.ToString());
        }
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            NextPageCommand = new DelegateCommand(NextPageCommandHandler);
            PreviousPageCommand = new DelegateCommand(PreviousPageCommandHandler);
        }

        /// <summary>
        /// While a search is active the next page goes through the search endpoint; otherwise
        /// PopulateRecords runs on the dispatcher. The list is not cleared here, so either path
        /// appends the new page's rows after the rows already shown.
        /// </summary>
        public void GetNextPage()
        {

            CurrentPage += 1;
            if (!String.IsNullOrEmpty(this.SearchText))
            {
                FilterRecordsAndSearch(CurrentPage);
            }
            else
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                {
                    await PopulateRecords();
                }));
            }
        }

        /// <summary>
        /// Does nothing at page 1. Unlike GetNextPage, the list is set to null first, so the
        /// earlier page replaces what is shown instead of being appended. For example, at page 3
        /// this requests page 2 and shows only its rows.
        /// </summary>
        public void GetPreviousPage()
        {
            if (CurrentPage <= 1)
                return;
            CurrentPage -= 1;
            VouchersList = null;
            if (!String.IsNullOrEmpty(this.SearchText))
            {
                FilterRecordsAndSearch(CurrentPage);
            }
            else
            {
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
            var openVouchers = VouchersList.Where(x => x.Status == "Open").ToList();
            foreach (var item in openVouchers)
            {

            }
        }
        /// <summary>
        /// Resets to an unsearched page 1 and reloads. Setting VouchersList to null before posting
        /// PopulateRecords makes that load build a new collection instead of appending. Edit and
        /// un-archive call this so the list reloads from the server.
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

        /// <summary>
        /// Setting IsSearch to true makes the first response replace the list rather than append to
        /// it. A new search always restarts at page 1.
        /// </summary>
        private void OnFilter()
        {
            IsSearch = true;
            VouchersList?.Clear();
            FilterRecordsAndSearch(1);
            SearchFocus = true;
        }

        /// <summary>
        /// Used for the first page of a search and for paging through search results. The response
        /// arrives in a callback, so list and total updates are posted to the dispatcher. The list
        /// is replaced only when it is null, or SearchText is non-empty and IsSearch is still set.
        /// Later pages of the same search find IsSearch false and are appended to what is already
        /// shown.
        /// </summary>
        private void FilterRecordsAndSearch(int pageNumber)
        {
            // Set before the request is built so the anonymous object below captures the requested
            // page. The response later overwrites it with response.Page.
            this.CurrentPage = pageNumber;

            // Uses the same 50-row page size and HoldingAccount flag as PopulateRecords, so
            // searched and unsearched pages are sized alike.
            POSDataAccess.GetCreditVoucherListData(new
            {
                SelectedDate,
                SearchText,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                VoucherType,
                CurrentPage,
                PageSize = 50,
                HoldingAccount = true
            }, (xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        if (VouchersList == null || (!string.IsNullOrEmpty(this.SearchText) && IsSearch))
                        {
                            VouchersList = new ObservableCollection<Voucher>();
                        }
                        VouchersList.AddRange(response.Record.ToList());
                        IsSearch = false;
                        // Totals that convert to an empty string show as 0; any other value goes
                        // through Convert.ToDecimal.
                        TotalVoucherAmount = Convert.ToString(response.Totals) != "" ? Convert.ToDecimal(response.Totals) : 0;                                                      // get the totals and display on UI

                        this.TotalPages = response.TotalPages;                                                                       // Get the total pages for the searched results
                        CurrentPage = response.Page;
                    }));
                }
                else
                    MessageBox.Show("Something went wrong");
            }));
        }

        /// <summary>
        /// Opens the edit popup modally. Only an OK result triggers a full reload from page 1
        /// through OnClearSearch.
        /// </summary>
        private void OnEdit(object voucher)
        {

            EditCreditVoucherPopup window = new EditCreditVoucherPopup(voucher as Voucher) { Owner = Application.Current.MainWindow };
            window.ShowDialog();
            var result = window.Result;
            if (result == System.Windows.MessageBoxResult.OK)
            {
                OnClearSearch();
            }
        }

        /// <summary>
        /// Asks for confirmation, then sends the voucher's Id to the un-archive call; the argument
        /// must be a Voucher because its Id is read directly. A response Status of 1 shows an alert
        /// and reloads from page 1; any other Status shows the orders-placed error. The alerts are
        /// posted to the dispatcher because the response arrives in a callback.
        /// </summary>
        private void OnUnArchiveVoucher(object voucher)
        {
            if (MessageBox.Show("Confirm UnArchive?", "UnArchive", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                var model = new { ID = (voucher as Voucher).Id };
                POSDataAccess.UnArchiveVoucher((voucher as Voucher).Id, (xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var content = xx.Content;
                        var result = JsonConvert.DeserializeObject<RootObject>(xx.Content);
                        if (result.Status == 1)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                AlertManager.ShowAlert("Voucher Deleted sucessfully");
                            }));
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
                        MessageBox.Show("Something went wrong");
                }));
            }
        }

        /// <summary>
        /// Starts PopulateRecords without awaiting it, so this method returns before the request
        /// completes and the rows arrive later on the dispatcher.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            PopulateRecords();
        }

        /// <summary>
        /// Builds its own RestSharp POST to the credit-voucher list endpoint, with the API key,
        /// user token and POS version headers, instead of going through POSDataAccess. IsBusy is
        /// set at the start and cleared in the unauthorized, success and failure branches.
        /// </summary>
        public async Task PopulateRecords()
        {
            IsBusy = true;
            var request = new
            {
                SelectedDate,
                SearchText,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                CurrentPage = this.CurrentPage,
                VoucherType,
                PageSize = 50,
                HoldingAccount = true
            };
            var client = new RestClient(RestConfig.EndPoint);
            var restRequest = new RestRequest(RestConfig.CreditVoucherListData, Method.POST);
            var stringContent = JsonConvert.SerializeObject(request);
            restRequest.AddParameter("application/json", stringContent, ParameterType.RequestBody);
            restRequest.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            restRequest.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            restRequest.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            restRequest.AddHeader("Content-Type", "application/json");
            // The token source is never cancelled here, so the request runs until the client
            // completes it.
            var cancellationTokenSource = new CancellationTokenSource();
            var restResponse = await client.ExecuteTaskAsync(restRequest, cancellationTokenSource.Token);
            if (restResponse.StatusCode == HttpStatusCode.Unauthorized)
            {
                IsBusy = false;
                LogoutonUnAuthorizedAccess();
                return;
            }
            var response = restResponse.Content;
            var result = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(response);
            // Only Status 1 counts as success. A null result, such as one deserialized from empty
            // content, falls to the message branch with the generic text.
            if (result != null && result.Status == 1)
            {
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsBusy = false;
                    // A null list (after OnClearSearch or GetPreviousPage) gets a new collection;
                    // otherwise the page is appended, which is how GetNextPage builds up rows.
                    if (this.VouchersList == null)
                        this.VouchersList = new ObservableCollection<Voucher>(result.Record.ToList());
                    else
                        this.VouchersList.AddRange(result.Record.ToList());

                    TotalVoucherAmount = Convert.ToString(result.Totals) != "" ? Convert.ToDecimal(result.Totals) : 0;                                                      // get the totals and display on UI
                    this.TotalPages = result.TotalPages;
                    CurrentPage = result.Page;
                }));
            }
            else
            {
                IsBusy = false;
                MessageBox.Show(string.IsNullOrWhiteSpace(result?.Message) ? "Something went wrong" : result.Message);
            }
        }

        /// <summary>
        /// Picks one of two export requests. With SearchText, the search text is included; without
        /// it, only the date, club, voucher type and holding-account flag are sent. Neither request
        /// carries CurrentPage or PageSize, and both set IsExport to false.
        /// </summary>
        private void ExportAllCreditBookVoucherReport()
        {
            object requestBody;
            object requestBody1;
            if (!string.IsNullOrEmpty(SearchText))
            {
                requestBody1 = new
                {
                    SelectedDate,
                    SearchText,
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    VoucherType,
                    HoldingAccount = true,
                    IsExport = false
                };
                GetSearchedCreditVouchersForExport(requestBody1);
            }
            else
            {
                requestBody = new
                {
                    SelectedDate,
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    VoucherType,
                    HoldingAccount = true,
                    IsExport = false
                };
                GetDataToExportAllIntoExcel(requestBody);
            }
        }

        /// <summary>
        /// IsBusy is set only when the response arrives and is cleared whatever the outcome.
        /// Exceptions from parsing or writing the file are shown rather than thrown.
        /// </summary>
        private void GetDataToExportAllIntoExcel(object requestBody)
        {
                POSDataAccess.GetCreditVoucherListData(requestBody
                    , (Action<IRestResponse>)(xx =>
                    {
                        IsBusy = true;
                        ObservableCollection<Voucher> dataCollection = new ObservableCollection<Voucher>();
                        try
                        {
                            if (xx.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                LogoutonUnAuthorizedAccess();
                            }
                            else if (xx.StatusCode == HttpStatusCode.OK)
                            {
                                var response = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                                dataCollection.AddRange(response.Record.ToList());
                                GenerateReportWithData(dataCollection);
                                IsBusy = false;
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
                            IsBusy = false;
                        }
                    }
                ));
        }

        /// <summary>
        /// IsBusy is set before the request here and is cleared after the export or an error status.
        /// </summary>
        private void GetSearchedCreditVouchersForExport(object requestBody1)
        {
            IsBusy = true;
            POSDataAccess.GetCreditVoucherListData(requestBody1
               , (Action<IRestResponse>)(xx =>
               {
                   if (xx.StatusCode == HttpStatusCode.Unauthorized)
                   {
                       LogoutonUnAuthorizedAccess();
                   }
                   else
                   {
                       ObservableCollection<Voucher> dataCollection = new ObservableCollection<Voucher>();

                       if (xx.StatusCode == HttpStatusCode.OK)
                       {
                           var response = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                           dataCollection.AddRange(response.Record);
                           GenerateReportWithData(dataCollection);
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
        /// Maps each voucher to a flat row whose property names become the column headers. Validity
        /// dates are formatted as dd MMM yyyy and stay null when absent. The rows are then
        /// converted to a DataTable and written to one Excel file. A null collection writes
        /// nothing, while an empty one is still passed to the writer.
        /// </summary>
        private void GenerateReportWithData(ObservableCollection<Voucher> collection)
        {
            if (collection != null)
            {
                var dataTableList = collection.Select(voucher => new
                {
                    ID = voucher.Id,
                    Voucher_Number = voucher.VoucherNumber,
                    Voucher_Type = voucher.VoucherType,
                    ClubVoucherType = voucher.ClubVoucherType,
                    Customer_Id = voucher.CustomerId,
                    First_Name = voucher.FirstName,
                    Last_Name = voucher.LastName,
                    Valid_From = voucher.ValidityStartDate?.ToString("dd MMM yyyy"),
                    Valid_To = voucher.ValidityEndDate?.ToString("dd MMM yyyy"),
                    Voucher_Balance = voucher.VoucherBalance,
                    Status = voucher.Status
                }).ToList();

                ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(dataTableList), "Holding Account Voucher", "HoldingAccountVouchers", "HoldingAccountVouchers");
            }
        }

        #region VoucherSwipe

        /// <summary>
        /// Takes the card number from the swipe data and runs it as a search. For an unmasked track
        /// 2 such as ";1234567890=XXXX", the text before '=' is kept and ';' removed, giving
        /// 1234567890. For a masked track 1 such as "%B1234^NAME^XXXX", the text before '^' is kept
        /// and "%B" removed, giving 1234.
        /// </summary>
        private void VoucherSwipeDetected(object sender, SwipeEventHandlerArguments e)
        {
            var cardData = sender as CardData;
            string CardNumber = "";
            if (cardData.IsHIDSwipeUsable())
            {
                CardNumber = cardData.Track2.Split('=')[0];
                CardNumber = CardNumber.TrimStart();
                CardNumber = CardNumber.Replace(";", "");
            }
            else if (cardData.IsHIDSwipeUsableMasked())
            {
                CardNumber = cardData.Track1Masked.Split('^')[0];
                CardNumber = CardNumber.TrimStart();
                CardNumber = CardNumber.Replace("%B", "");
            }
            // SearchText is set to a string in the constructor and by every reset, so this check
            // passes unless something assigns null. If neither track is usable, CardNumber stays
            // empty and the filter still runs with an empty search text.
            if (this.SearchText != null)
            {
                this.SearchFocus = true;
                this.SearchText = CardNumber;
                OnFilter();
            }
        }

        #endregion
    }
}
