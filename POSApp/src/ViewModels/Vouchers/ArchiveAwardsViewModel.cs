/*
 * Lists archived award vouchers for the selected course's club, fifty per page, and lets the user
 * view, edit, check usage of, unarchive and export them. Unfiltered loads go through
 * PopulateRecords, which posts straight to the REST endpoint and appends later pages to the
 * existing list. Searches go through FilterRecordsAndSearch, which calls POSDataAccess and
 * replaces the rows with the requested page. Both paths share CurrentPage, SearchText,
 * SelectedDate and VoucherType, build the request from them, and then overwrite CurrentPage and
 * TotalPages with the values the server returns. Edits and successful unarchives reload through
 * OnClearSearch, which resets the filters and queues a fresh page 1.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Views.Reports;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Vouchers
{
    /// <summary>
    /// MEF export with a NonShared creation policy, so each import of this view model gets its own
    /// instance and its own paging state.
    /// </summary>
    [Export(typeof(ArchiveAwardsViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ArchiveAwardsViewModel : Report.DataGridViewModelBase
    {
        /// <summary>
        /// One-based page index sent as PageNumber; after each successful load it is replaced by
        /// the page number the server reports.
        /// </summary>
        private int _currentPage = 1;
        private bool editModeEnabled = false;

        /// <summary>
        /// A null list tells PopulateRecords to build a new collection instead of appending, so
        /// paths that want a fresh list set VouchersList to null before loading.
        /// </summary>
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
        private bool _IsBusy;
        private bool _IsYearView;
        private int _totalPages;
        /// <summary>
        /// Sent as Date in every list and export request; OnClearSearch resets it to the current
        /// time.
        /// </summary>
        private DateTime _selectedDate;
        /// <summary>
        /// Filled from the response's Totals value after each successful list load.
        /// </summary>
        private decimal totalVoucherAmount;


        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        public ICommand ExportAllAwardVoucherReportCommand { get; set; }

        #region ViewModel Properties

        public bool EditModeEnabled
        {
            get { return editModeEnabled; }
            set { editModeEnabled = value; RaisePropertyChanged("EditModeEnabled"); }
        }

        /// <summary>
        /// Assigning a new collection raises the change notification; adding or clearing rows
        /// relies on the collection's own notifications instead.
        /// </summary>
        public ObservableCollection<Voucher> VouchersList
        {
            get { return _vouchers; }
            set { _vouchers = value; RaisePropertyChanged("VouchersList"); }
        }

        #endregion

        #region Commands

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand FilterCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand ViewCommand { get; set; }
        public ICommand EditCommand { get; set; }
        public ICommand UsageCommand { get; set; }
        public ICommand NextPageCommand { get; set; }
        public ICommand PreviousPageCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }

        #endregion

        #region Bind Methods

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
            set { _searchText = value; RaisePropertyChanged("SearchText"); }
        }

        public string VoucherType
        {
            get { return _voucherType; }
            set { _voucherType = value; RaisePropertyChanged("VoucherType"); }
        }

        public bool IsSearch
        {
            get { return _isSearch; }
            set { _isSearch = value; RaisePropertyChanged("IsSearch"); }
        }

        public bool SearchFocus
        {
            get { return searchFocus; }
            set { searchFocus = value; RaisePropertyChanged("SearchFocus"); }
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
            set { _IsYearView = value; RaisePropertyChanged("IsYearView"); }
        }

        /// <summary>
        /// Set only from the server response, never computed locally.
        /// </summary>
        public int TotalPages
        {
            get { return _totalPages; }
            set { _totalPages = value; RaisePropertyChanged(nameof(TotalPages)); }
        }

        public int CurrentPage
        {
            get { return _currentPage; }
            set { _currentPage = value; RaisePropertyChanged(nameof(CurrentPage)); }
        }

        public DateTime SelectedDate
        {
            get { return _selectedDate; }
            set { _selectedDate = value; RaisePropertyChanged("SelectedDate"); }
        }

        public decimal TotalVoucherAmount
        {
            get { return totalVoucherAmount; }
            set { totalVoucherAmount = value; RaisePropertyChanged("TotalVoucherAmount"); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The constructor triggers the first load: OnClearSearch queues PopulateRecords on the
        /// dispatcher, so the request runs only after construction finishes, when
        /// ApplicationData.Instance.SelectedCourse must already be set.
        /// </summary>
        [ImportingConstructor]
        public ArchiveAwardsViewModel()
        {
            SearchText = string.Empty;
            // VoucherType is fixed to "Award" here and sent unchanged in every request and export.
            VoucherType = "Award";
            CurrentPage = 1;
            VouchersList = null;
            // SearchText is already empty at this point, so the queued load is an unfiltered page
            // 1.
            OnClearSearch();
            SelectedDate = DateTime.Now;
            IsYearView = true;
            InitCommand();
            ViewCommand = new DelegateCommand<object>(OnView);
            EditCommand = new DelegateCommand<object>(OnEdit);
            DeleteCommand = new DelegateCommand<object>(OnUnArchiveVoucher);
            UsageCommand = new DelegateCommand<object>(OnUsage);
            FilterCommand = new DelegateCommand(OnFilter);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            StartDate = DateTime.Now;
            EndDate = DateTime.Now;
            ExportAllAwardVoucherReportCommand = new DelegateCommand(ExportAllAwardVoucherReport);
        }
        #endregion

        #region Life-Cycle Events

        /// <summary>
        /// When the view loads again after rows exist, the list resets to page 1 with cleared
        /// filters; while VouchersList is still null, no extra load is queued and the constructor's
        /// pending load stands.
        /// </summary>
        private void ViewLoaded()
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
        /// Shows the sender's text in a message box; the event arguments are ignored.
        /// </summary>
        public void MessageFromCardSwipeEventRaised(object sender, EventArgs args)
        {
            MessageBox.Show(sender.ToString());
        }

        #endregion
        #region Command Handlers

        /// <summary>
        /// Only the load and paging commands are created here; the row and filter commands are
        /// created in the constructor.
        /// </summary>
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            NextPageCommand = new DelegateCommand(NextPageCommandHandler);
            PreviousPageCommand = new DelegateCommand(PreviousPageCommandHandler);
        }

        /// <summary>
        /// The page number is increased before routing, so both paths request the new page. With
        /// search text, the filter path replaces the rows. Without it, PopulateRecords appends, so
        /// moving from page 1 to page 2 with fifty rows each leaves one hundred rows in the list.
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
                // The unfiltered load is queued on the UI dispatcher and not awaited, so this
                // method returns before the request starts.
                Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                {
                    await PopulateRecords();
                }));
            }
        }
        /// <summary>
        /// Same routing as GetNextPage. Going back shows only the new page: the unfiltered path
        /// starts a new list, and the search path replaces the rows.
        /// </summary>
        public void GetPreviousPage()
        {
            CurrentPage = CurrentPage - 1;
            if (!string.IsNullOrEmpty(SearchText))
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

        private void NextPageCommandHandler()
        {
            GetNextPage();
        }

        private void PreviousPageCommandHandler()
        {
            GetPreviousPage();
        }

        /// <summary>
        /// Resets the date, search text and page, and sets the list to null, so the queued load
        /// builds a new collection holding page 1 of all archived award vouchers.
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
        /// The visible rows are cleared right away, and IsSearch tells FilterRecordsAndSearch to
        /// build a new collection. The search always starts at page 1, and runs even when
        /// SearchText is empty.
        /// </summary>
        private void OnFilter()
        {
            IsSearch = true;
            VouchersList?.Clear();
            FilterRecordsAndSearch(1);
            SearchFocus = true;
        }

        /// <summary>
        /// Sets CurrentPage before building the request so the page asked for and the page shown
        /// agree until the server replies. The request carries the same fields as PopulateRecords,
        /// including PageSize 50 and IsArchive true.
        /// </summary>
        private void FilterRecordsAndSearch(int pageNumber)
        {
            IsBusy = true;
            CurrentPage = pageNumber;
            var requestBody = new
            {
                Date = SelectedDate,
                SearchText = SearchText,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                VoucherType = VoucherType,
                PageNumber = CurrentPage,
                PageSize = 50,
                IsArchive = true
            };
            POSDataAccess.GetCreditVoucherListData(requestBody, (xx) =>
            {
                // An unauthorized reply logs the user out, and no rows change.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // Deserialization happens on the callback's thread; only the updates to bound
                    // properties are marshalled to the UI dispatcher.
                    CreditVoucherResponseBody response = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        // A new collection is made when there is none or a new search is running;
                        // otherwise the existing one is cleared. Either way the rows are replaced
                        // by the returned page, never appended.
                        if (VouchersList == null || (!string.IsNullOrEmpty(SearchText) && IsSearch == true))
                        {
                            VouchersList = new ObservableCollection<Voucher>();
                        }
                        VouchersList.Clear();
                        VouchersList.AddRange(response.Record.ToList());
                        // Convert.ToString of a null Totals gives an empty string, so a missing
                        // total shows as 0; any other value goes through Convert.ToDecimal.
                        TotalVoucherAmount = Convert.ToString(response.Totals) != "" ? Convert.ToDecimal(response.Totals) : 0;
                        IsSearch = false;
                        TotalPages = response.TotalPages;
                        // IsSearch goes back to false, so later page moves reuse the existing
                        // collection instead of building a new one.
                        CurrentPage = response.Page;
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
                // IsBusy is cleared here for every outcome, which can happen before the queued UI
                // update has run; that update clears it again.
                IsBusy = false;
            });
        }

        /// <summary>
        /// Opens a modal view dialog owned by the main window; the row is cast with "as", so a
        /// non-Voucher argument is passed on as null.
        /// </summary>
        private void OnView(object voucher)
        {
            ViewCreditVoucherPopup ViewVoucherWindow = new ViewCreditVoucherPopup(voucher as Voucher)
            {
                Owner = Application.Current.MainWindow
            };
            ViewVoucherWindow.ShowDialog();
        }

        /// <summary>
        /// The list reloads only when the edit dialog reports OK, and the reload goes through
        /// OnClearSearch, so the search text and date are reset too.
        /// </summary>
        private void OnEdit(object voucher)
        {
            EditCreditVoucherPopup EditVoucherWindow = new EditCreditVoucherPopup(voucher as Voucher)
            {
                Owner = Application.Current.MainWindow
            };
            EditVoucherWindow.ShowDialog();
            if (EditVoucherWindow.Result == MessageBoxResult.OK)
            {
                OnClearSearch();
            }
        }

        private void OnUsage(object voucher)
        {
            // The list reloads when the ledger dialog returns false. This reload keeps the search
            // text but goes back to page 1, which replaces the rows, and is not awaited.
            if (new VoucherLedgerView(voucher as Voucher) { Owner = Application.Current.MainWindow }.ShowDialog() == false)
            {
                CurrentPage = 1;
                PopulateRecords();
            }
        }

        /// <summary>
        /// Nothing is sent unless the user answers Yes; the voucher's Id is the only data passed to
        /// the unarchive call.
        /// </summary>
        private void OnUnArchiveVoucher(object voucher)
        {
            if (MessageBox.Show("Confirm UnArchive?", "UnArchive", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                POSDataAccess.UnArchiveVoucher((voucher as Voucher).Id, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        RootObject Model = JsonConvert.DeserializeObject<RootObject>(xx.Content);
                        // A Status of 1 counts as success; any other status shows the server's
                        // Message in an alert.
                        if (Model.Status == 1)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                Common.AlertManager.ShowAlert("Success");
                            }));
                            // After the success alert is queued, the list reloads from page 1 with
                            // cleared filters, which drops the unarchived voucher from this
                            // archive view.
                            OnClearSearch();
                        }
                        else
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                RadWindow.Alert("Error: " + Model.Message);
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

        /// <summary>
        /// Posts the current filters and page as JSON, with the API key, user token and POS version
        /// headers from Config.RestConfig. An unauthorized reply logs the user out. Otherwise the
        /// body is parsed whatever the HTTP status, and success depends on the response's Status
        /// being 1.
        /// </summary>
        public async Task PopulateRecords()
        {
            IsBusy = true;

            var requestBody = new
            {
                Date = SelectedDate,
                SearchText = SearchText,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                PageNumber = CurrentPage,
                VoucherType = VoucherType,
                PageSize = 50,
                IsArchive = true
            };

            RestClient client = new RestClient(Config.RestConfig.EndPoint);
            RestSharp.RestRequest request = new RestSharp.RestRequest(Config.RestConfig.CreditVoucherListData, RestSharp.Method.POST);
            string json = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            // The token source is local and nothing here cancels it, so the request is never
            // cancelled from this method.
            var cancellationTokenSource = new CancellationTokenSource();

            var restResponse = await client.ExecuteTaskAsync(request, cancellationTokenSource.Token);
            if (restResponse.StatusCode == HttpStatusCode.Unauthorized)
            {
                IsBusy = false;
                LogoutonUnAuthorizedAccess();
                return;
            }
            string responseData = restResponse.Content;
            // A null parse result fails the check below and is reported with the generic message.
            var response = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(responseData);

            if (response != null && response.Status == 1)
            {
                #region Success

                    // Awaiting the dispatcher operation makes the returned task finish only after
                    // the rows and totals are applied on the UI thread.
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        if (VouchersList == null)
                        {
                            VouchersList = new ObservableCollection<Voucher>(response.Record.ToList());
                        }
                        else
                        {
                            // Page 1 replaces the rows and any later page appends them: three
                            // loads of pages 1, 2 and 3 give 150 rows, and then a reload of page 1
                            // brings it back to 50.
                            if (CurrentPage == 1)
                            {
                                VouchersList.Clear();
                            }
                            VouchersList.AddRange(response.Record.ToList());
                        }
                        TotalVoucherAmount = Convert.ToString(response.Totals) != "" ? Convert.ToDecimal(response.Totals) : 0;
                        TotalPages = response.TotalPages;
                        CurrentPage = response.Page;
                    }));
                #endregion
            }
            else
            {
                IsBusy = false;
                // Shows the server's message when there is one, otherwise a generic one.
                MessageBox.Show(string.IsNullOrWhiteSpace(response?.Message) ? "Something went wrong" : response.Message);
            }
        }

        /// <summary>
        /// Both export requests leave out the paging fields. They differ only in whether SearchText
        /// is sent, and that choice also picks which helper handles the reply.
        /// </summary>
        private void ExportAllAwardVoucherReport()
        {
            if (!string.IsNullOrEmpty(SearchText))
            {
                var requestBody = new
                {
                    SearchText = SearchText,
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    VoucherType = VoucherType,
                    Date = SelectedDate,
                    IsExport = false,
                    IsArchive=true
                };
                GetSearchedCreditVouchersForExport(requestBody);
                return;
            }
            else
            {
                var requestBody = new
                {
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    VoucherType = VoucherType,
                    Date = SelectedDate,
                    IsExport = false,
                    IsArchive = true
                };
                GetDataToExportAllIntoExcel(requestBody);
            }
        }

        /// <summary>
        /// IsBusy is set inside the callback, not before the call, and the finally block clears it
        /// whether the export succeeds, fails or throws; any exception's message is shown to the
        /// user.
        /// </summary>
        private void GetDataToExportAllIntoExcel(object requestBody)
        {
            POSDataAccess.GetCreditVoucherListData(requestBody, (xx) =>
            {
                IsBusy = true;
                var voucherList = new ObservableCollection<Voucher>();
                try
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                        voucherList.AddRange(response.Record.ToList());
                        GenerateReportWithData(voucherList);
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

        /// <summary>
        /// IsBusy is set before the request and cleared at the end of the callback for every
        /// status; this path has no exception handler around parsing or report writing.
        /// </summary>
        private void GetSearchedCreditVouchersForExport(object requestBody1)
        {
            IsBusy = true;
            POSDataAccess.GetCreditVoucherListData(requestBody1, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else
                {
                    var voucherList = new ObservableCollection<Voucher>();
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                        voucherList.AddRange(response.Record);
                        GenerateReportWithData(voucherList);
                        IsBusy = false;
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }
                }
                IsBusy = false;
            });
        }

        /// <summary>
        /// Flattens each voucher into a row of named columns, with the validity dates formatted as
        /// "dd MMM yyyy" (for example 05 Mar 2024 in English cultures). The column
        /// ValidityValidityEndDateStartDate holds the end date. A null collection writes nothing.
        /// </summary>
        private void GenerateReportWithData(ObservableCollection<Voucher> collection)
        {
            if (collection != null)
            {
                var dataSource = ListToDatatableConvertUtility.ConvertToDataTable(collection.Select(voucher => new
                {
                    Id = voucher.Id,
                    VoucherNumber = voucher.VoucherNumber ?? null,
                    VoucherType = voucher.VoucherType ?? null,
                    ClubVoucherType = voucher.ClubVoucherType ?? null,
                    CustomerId = voucher.CustomerId ?? null,
                    Firstname = voucher.FirstName ?? null,
                    Lastname = voucher.LastName ?? null,
                    ValidityStartDate = voucher.ValidityStartDate?.ToString("dd MMM yyyy") ?? null,
                    ValidityValidityEndDateStartDate = voucher.ValidityEndDate?.ToString("dd MMM yyyy") ?? null,
                    VoucherBalance = voucher.VoucherBalance ?? null,
                    Status = voucher.Status
                }).ToList());
                // Writes the table using the "Award Vouchers" title and the "AwardVouchers" names
                // passed to ExcelUtility.
                ExcelUtility.WriteDataTableToExcel(dataSource, "Award Vouchers", "AwardVouchers", "AwardVouchers");
            }
        }
        #endregion
        /// <summary>
        /// Called by the base class to reload; starts PopulateRecords with the current page and
        /// filters without awaiting it.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            PopulateRecords();
        }
    }
}
