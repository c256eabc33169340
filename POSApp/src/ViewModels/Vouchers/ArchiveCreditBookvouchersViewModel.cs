/*
 * Lists archived credit-book vouchers for the selected club, a page of 50 at a time, and lets the
 * user search them, unarchive or edit one, and export the full archived set to Excel. Unfiltered
 * loads run through PopulateRecords, which posts the request itself and appends each page to
 * VouchersList. Searches run through FilterRecordsAndSearch, which goes through POSDataAccess and
 * replaces the rows instead. SearchText is the shared switch: when it is non-empty, paging and
 * export take the search path. CurrentPage, TotalPages, TotalVoucherAmount and IsBusy are
 * overwritten by whichever reply arrives, and every request carries SelectedDate, VoucherType and
 * IsArchive = true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;
using Microsoft.Practices.Prism.Commands;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using RestSharp;
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.ViewModels.Report;
using Color = System.Windows.Media.Color;
using System.ComponentModel.Composition;
using POSApp.Handler;
using Application = System.Windows.Application;

namespace POSApp.ViewModels.Vouchers
{
    /// <summary>
    /// Non-shared creation gives each MEF import its own instance, so paging and search state are
    /// never shared between views.
    /// </summary>
    [Export(typeof(ArchiveCreditBookvouchersViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ArchiveCreditBookvouchersViewModel : DataGridViewModelBase
    {
        /// <summary>
        /// Backing list for the grid. After a next-page load it holds every page fetched so far,
        /// while after a previous-page load or a search it holds just one page.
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
        /// Starts at 1 because the server pages are 1-based here; every reset also returns to 1.
        /// </summary>
        private int _currentPage = 1;
        private string _selectedPath;
        private bool isImportResponseOpen = false;
        private ObservableCollection<Voucher> successRecords;
        private ObservableCollection<FailedToUpload> failureData;
        private string successCount;
        private string failedCount;
        /// <summary>
        /// Sent as StartDate in every list, search and export request, and reset to now by each
        /// clear.
        /// </summary>
        private DateTime _selectedDate;
        private decimal totalVoucherAmount;
        /// <summary>
        /// MEF sets property imports only after the constructor has run, so this and ServiceLocator
        /// are still null inside the constructor.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        public ICommand ExportAllCreditBookVoucherReportCommand { get; set; }
        public MultipleMTSCRAHandler multipleMTSCRAHandler { get; set; }
        public ObservableCollection<Voucher> VouchersList
        {
            get => _vouchers;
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

        /// <summary>
        /// Both this and EndDate start at now, but the requests below send SelectedDate, not these
        /// values.
        /// </summary>
        public DateTime StartDate
        {
            get => _startDate;
            set
            {
                _startDate = value;
                RaisePropertyChanged("StartDate");
            }
        }

        public DateTime EndDate
        {
            get => _endDate;
            set
            {
                _endDate = value;
                RaisePropertyChanged("EndDate");
            }
        }

        /// <summary>
        /// A non-empty value routes the page commands to FilterRecordsAndSearch and the export
        /// command to the searched export; an empty value uses the plain list path.
        /// </summary>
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
            get => _voucherType;
            set
            {
                _voucherType = value;
                RaisePropertyChanged("VoucherType");
            }
        }

        /// <summary>
        /// Set by OnFilter just before a search and cleared when its reply is applied, so only a
        /// fresh search forces a new collection.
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
            get => searchFocus;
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
        /// Raised at the start of each load and lowered when the reply is handled; a failed plain
        /// load lowers it before showing the message.
        /// </summary>
        public bool IsBusy
        {
            get => _IsBusy;
            set
            {
                _IsBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        public bool IsYearView
        {
            get => _IsYearView;
            set
            {
                _IsYearView = value;
                RaisePropertyChanged("IsYearView");
            }
        }

        /// <summary>
        /// Taken from the server reply, not calculated here.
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

        /// <summary>
        /// Overwritten by the page number the server returns, so a reply can move it away from the
        /// value that was requested.
        /// </summary>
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
            get => isImportResponseOpen;
            set
            {
                isImportResponseOpen = value;
                RaisePropertyChanged("IsImportResponseOpen");
            }
        }

        public ObservableCollection<Voucher> SuccessRecords
        {
            get => successRecords;
            set
            {
                successRecords = value;
                RaisePropertyChanged("SuccessRecords");
            }
        }

        public ObservableCollection<FailedToUpload> FailureData
        {
            get => failureData;
            set
            {
                failureData = value;
                RaisePropertyChanged("FailureData");
            }
        }

        public string SuccessCount
        {
            get => successCount;
            set
            {
                successCount = value;
                RaisePropertyChanged("SuccessCount");
            }
        }

        public string FailedCount
        {
            get => failedCount;
            set
            {
                failedCount = value;
                RaisePropertyChanged("FailedCount");
            }
        }

        public DateTime SelectedDate
        {
            get => _selectedDate;
            set
            {
                _selectedDate = value;
                RaisePropertyChanged("SelectedDate");
            }
        }

        /// <summary>
        /// Comes from the reply's Totals; an empty value gives 0, and "125.50" gives 125.50.
        /// </summary>
        public decimal TotalVoucherAmount
        {
            get => totalVoucherAmount;
            set
            {
                totalVoucherAmount = value;
                RaisePropertyChanged("TotalVoucherAmount");
            }
        }



        /// <summary>
        /// VoucherType is set before OnClearSearch, so the load that OnClearSearch queues asks for
        /// "CreditBook". That load runs later on the dispatcher and reads the property values
        /// current at that time.
        /// </summary>
        [ImportingConstructor]
        public ArchiveCreditBookvouchersViewModel()
        {
            SearchText = string.Empty;
            VoucherType = "CreditBook";
            CurrentPage = 1;
            VouchersList = null;
            // Queues the first page load; it needs a running WPF Application because it uses
            // Application.Current.Dispatcher.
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
        /// When the view loads again and a list already exists, the search is cleared and the list
        /// reloads from page 1; on the first load the constructor has already queued that load.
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

        public void MessageFromCardSwipeEventRaised(object sender, EventArgs args)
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
        /// Without a search, the next page is added under the rows already shown. Example: page 1
        /// shows 50 rows; after Next, CurrentPage is 2 and the grid holds 100. With a search, the
        /// page replaces the rows.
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
                Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                {
                    await PopulateRecords();
                }));
            }
        }

        /// <summary>
        /// Without a search, the list is nulled first, so PopulateRecords builds a new collection
        /// that holds only the requested page. Example: from page 2, Previous shows just the 50
        /// rows of page 1.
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
            foreach (Voucher voucher in (from x in VouchersList
                                         where x.Status == "Open"
                                         select x).ToList())
            {
            }
        }

        /// <summary>
        /// Resets the date, search text and page, and nulls the list so the queued load starts a
        /// new collection instead of adding to old rows. ShouldScrollToTop is raised so the view
        /// can return to the first row.
        /// </summary>
        private void OnClearSearch()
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
        /// Always starts the search at page 1; clearing first empties the grid while the request is
        /// in flight.
        /// </summary>
        private void OnFilter()
        {
            IsSearch = true;
            VouchersList?.Clear();
            FilterRecordsAndSearch(1);
            SearchFocus = true;
        }

        /// <summary>
        /// Shares its request shape with PopulateRecords but adds SearchString filtering through
        /// POSDataAccess. The grid update is posted to the dispatcher because the callback may run
        /// off the UI thread.
        /// </summary>
        private void FilterRecordsAndSearch(int pageNumber)
        {
            IsBusy = true;
            // Set before the request so the page shows at once; the server's page number replaces
            // it when the reply arrives.
            CurrentPage = pageNumber;
            var requestBody = new
            {
                StartDate = SelectedDate,
                SearchString = SearchText,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                VoucherType = VoucherType,
                Page = CurrentPage,
                PageSize = 50,
                IsArchive = true
            };
            POSDataAccess.GetCreditVoucherListData(requestBody, xx =>
            {
                // A 401 logs the user out and changes no list state.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var vouchers = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        // While a search is being applied, or no list exists yet, the grid is bound
                        // to a new collection. When paging through search results, the existing
                        // one is cleared and refilled, so each search page replaces the rows
                        // instead of adding to them.
                        if (VouchersList == null || (!string.IsNullOrEmpty(SearchText) && IsSearch))
                        {
                            VouchersList = new ObservableCollection<Voucher>();
                        }
                        VouchersList.Clear();
                        VouchersList.AddRange(vouchers.Record.ToList());
                        // Same rule as PopulateRecords: empty Totals give 0, otherwise the text is
                        // converted to a decimal.
                        TotalVoucherAmount = Convert.ToString(vouchers.Totals) != "" ? Convert.ToDecimal(vouchers.Totals) : 0;
                        IsSearch = false;
                        TotalPages = vouchers.TotalPages;
                        CurrentPage = vouchers.Page;
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
                // Runs for every outcome once the callback finishes, even when the grid update is
                // still queued on the dispatcher.
                IsBusy = false;
            });
        }

        /// <summary>
        /// Opens the edit popup as a modal over the main window; only an OK result reloads the list
        /// from page 1, so a cancelled edit leaves paging as it was.
        /// </summary>
        private void OnEdit(object voucher)
        {
            EditCreditVoucherPopup form = new EditCreditVoucherPopup(voucher as Voucher)
            {
                Owner = Application.Current.MainWindow
            };
            form.ShowDialog();
            if (form.Result == System.Windows.MessageBoxResult.OK) OnClearSearch();
        }

        /// <summary>
        /// Nothing is sent unless the user answers Yes. The server's own Status field decides
        /// success, so a 200 reply with another status shows the server message.
        /// </summary>
        private void OnUnArchiveVoucher(object voucher)
        {
            if (MessageBox.Show("Confirm UnArchive?", "UnArchive", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                POSDataAccess.UnArchiveVoucher((voucher as Voucher).Id, xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var Model = JsonConvert.DeserializeObject<RootObject>(xx.Content);
                        if (Model.Status == 1)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                AlertManager.ShowAlert("Success", null);
                            }));
                            // Reloads from page 1 so the voucher that was unarchived leaves the
                            // archived list.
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
        /// Calls the list endpoint directly with RestSharp, sending the API key, user token and POS
        /// version headers from RestConfig. It awaits the dispatcher operation, so the returned
        /// task completes only after the grid has been updated.
        /// </summary>
        public async Task PopulateRecords()
        {
            IsBusy = true;
            var requestBody = new
            {
                StartDate = SelectedDate,
                SearchString = SearchText,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                Page = CurrentPage,
                VoucherType,
                PageSize = 50,
                IsArchive = true
            };
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.CreditVoucherListData, Method.POST);
            var json = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var cancellationToken = new CancellationTokenSource();
            var response = await client.ExecuteTaskAsync(request, cancellationToken.Token);
            // A 401 stops here before the body is parsed, with the busy flag already cleared.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                IsBusy = false;
                LogoutonUnAuthorizedAccess();
                return;
            }
            var content = response.Content;
            var records = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(content);
            // Status 1 means success. Any other status, or an empty reply, shows the server
            // message, or a generic text when there is none.
            if (records != null && records.Status == 1)
            {
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsBusy = false;
                    // A null list means a reset (clear or previous page), so the reply becomes the
                    // whole list; otherwise the page is appended below the rows already shown.
                    if (VouchersList == null) VouchersList = new ObservableCollection<Voucher>(records.Record.ToList());
                    else VouchersList.AddRange(records.Record.ToList());
                    TotalVoucherAmount = Convert.ToString(records.Totals) != "" ? Convert.ToDecimal(records.Totals) : 0;
                    TotalPages = records.TotalPages;
                    CurrentPage = records.Page;
                }));
            }
            else
            {
                IsBusy = false;
                MessageBox.Show(string.IsNullOrWhiteSpace(records?.Message) ? "Something went wrong" : records.Message);
            }
        }

        /// <summary>
        /// Both requests set IsPaginated to false and send no Page or PageSize, so the export
        /// covers the whole archived set for SelectedDate rather than the page on screen. Only the
        /// search branch adds SearchString.
        /// </summary>
        private void ExportAllCreditBookVoucherReport()
        {
            if (!string.IsNullOrEmpty(SearchText))
            {
                var searchCreditVoucherRequestBody = new
                {
                    SearchString = SearchText,
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    VoucherType = VoucherType,
                    StartDate = SelectedDate,
                    IsPaginated = false,
                    IsArchive = true
                };
                GetSearchedCreditVouchersForExport(searchCreditVoucherRequestBody);
            }
            else
            {
                var requestBody = new
                {
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    VoucherType = VoucherType,
                    StartDate = SelectedDate,
                    IsPaginated = false,
                    IsArchive = true
                };
                GetDataToExportAllIntoExcel(requestBody);
            }
        }

        /// <summary>
        /// The local VouchersList shadows the property, so exporting never touches the grid. The
        /// try/finally clears the busy flag whatever happens, and any exception from parsing or
        /// report writing is shown as its message.
        /// </summary>
        private void GetDataToExportAllIntoExcel(object requestBody)
        {
            POSDataAccess.GetCreditVoucherListData(requestBody, xx =>
            {
                // Raised only once the reply has arrived, inside the callback.
                IsBusy = true;
                var VouchersList = new ObservableCollection<Voucher>();
                try
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var vouchers = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                        VouchersList.AddRange(vouchers.Record.ToList());
                        GenerateReportWithData(VouchersList);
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
        /// Unlike the full export, this raises the busy flag before sending, and a 401 returns
        /// right after logging out.
        /// </summary>
        private void GetSearchedCreditVouchersForExport(object requestBody1)
        {
            IsBusy = true;
            POSDataAccess.GetCreditVoucherListData(requestBody1, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                var VouchersList = new ObservableCollection<Voucher>();
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var vouchers = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                    VouchersList.AddRange(vouchers.Record);
                    GenerateReportWithData(VouchersList);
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
        /// Turns each voucher into a flat row whose property names and order are the columns passed
        /// to ConvertToDataTable. A null collection writes no file.
        /// </summary>
        private void GenerateReportWithData(ObservableCollection<Voucher> collection)
        {
            if (collection != null)
            {
                var dataList = (from voucher in collection
                                select new
                                {
                                    voucher.Id,
                                    VoucherNumber = voucher.VoucherNumber ?? null,
                                    VoucherType = voucher.VoucherType ?? null,
                                    ClubVoucherType = voucher.ClubVoucherType ?? null,
                                    CustomerId = voucher.CustomerId ?? null,
                                    CustomerName = voucher.FirstName ?? null,
                                    CustomerLastName = voucher.LastName ?? null,
                                    VoucherIssueDate = voucher.ValidityStartDate?.ToString("dd MMM yyyy"),
                                    VoucherExpiryDate = voucher.ValidityEndDate?.ToString("dd MMM yyyy"),
                                    VoucherBalance = voucher.VoucherBalance ?? null,
                                    voucher.Status
                                }).ToList();
                // The data table goes to ExcelUtility under the "CreditBook Vouchers" and
                // "CreditBookVouchers" names.
                ExcelUtility.WriteDataTableToExcel(dataList.ConvertToDataTable(), "CreditBook Vouchers", "CreditBookVouchers", "CreditBookVouchers");
            }
        }
        /// <summary>
        /// Takes the text before the first '=' of the card's track 2 data, trims leading spaces and
        /// removes ';'. Example: ";12345=999" becomes "12345". That text becomes the search, and
        /// OnFilter runs it from page 1.
        /// </summary>
        private void VoucherSwipeDetected(object sender, SwipeEventHandlerArguments e)
        {
            var data = sender as CardData;
            var test = data.Track2.Split('=')[0];
            test = test.TrimStart();
            test = test.Replace(";", "");
            // SearchText is set to an empty string in the constructor and by every clear, so this
            // test only fails if something else has set it to null.
            if (SearchText != null)
            {
                SearchFocus = true;
                SearchText = test;
                OnFilter();
            }
        }
        /// <summary>
        /// Starts a plain load for the current page and date without waiting for it to finish, so
        /// the caller returns before the rows arrive.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            PopulateRecords();
        }
    }
}
