/*
 * Lists archived gift vouchers for the selected club in pages of 50, lets the user edit or
 * unarchive a voucher, and exports the matching vouchers to an Excel sheet. An unfiltered load
 * starts from OnClearSearch, which resets the search state and queues PopulateRecords on the
 * dispatcher; that method posts its own REST request and either builds a new VouchersList or
 * appends to it. A typed search goes through OnFilter and FilterRecordsAndSearch instead, whose
 * replies replace the shown rows. Both paths share CurrentPage, SearchText, SelectedDate,
 * VoucherType and SelectedVoucherSection, and read the club id from
 * ApplicationData.Instance.SelectedCourse, so a course with a club must be selected before any
 * load.
 */
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Behaviours;
using POSApp.Data.DataModels.Report;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.ViewModels.Report;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using System.Collections.ObjectModel;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;



namespace POSApp.ViewModels.Vouchers
{
    /// <summary>
    /// MEF exports the view model under its own type, and NonShared gives each import a new
    /// instance, so paging, search and busy state are not shared between views.
    /// </summary>
    [Export(typeof(ArchiveGiftVouchersViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ArchiveGiftVouchersViewModel : DataGridViewModelBase
    {
        /// <summary>
        /// Imported properties such as RegionManager and ServiceLocator are filled by MEF only
        /// after this constructor returns, so nothing here may use them. The load queued by
        /// OnClearSearch runs later on the dispatcher and reads VoucherType, SelectedDate and the
        /// filter as they stand then, with VoucherType already "Gift".
        /// </summary>
        [ImportingConstructor]
        public ArchiveGiftVouchersViewModel()
        {
            SelectedVoucherSection = null;
            SearchText = string.Empty;
            VoucherType = "Gift";
            CurrentPage = 1;
            VouchersList = null;
            // The classification choices come from the shared ApplicationData instance, and
            // ViewLoaded takes them from there again when it drops a selected classification.
            clubVoucherTypesList = ApplicationData.Instance.ClubVoucherTypes;
            // The first load is queued here through BeginInvoke, so it runs after the constructor
            // has finished and the commands below exist by the time data arrives.
            OnClearSearch();
            // SelectedDate is sent as Value_1 in list requests and as Value_2 in the unsearched
            // export.
            SelectedDate = DateTime.Now;
            IsYearView = true;
            InitCommand();

            // DeleteCommand is bound to OnUnArchiveVoucher, so it unarchives rather than deletes.
            // The commands taking object expect a Voucher as their parameter, which the handlers
            // cast with as.
            ViewEditCommand = new DelegateCommand<object>(OnEdit);
            DeleteCommand = new DelegateCommand<object>(OnUnArchiveVoucher);
            FilterCommand = new DelegateCommand(OnFilter);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            StartDate = DateTime.Now;
            EndDate = DateTime.Now;
            OpenStatus = new DelegateCommand(OnOpenStatus);
            ExportAllGiftVoucherReportCommand = new DelegateCommand(ExportAllGiftVoucherReport);
        }
        /// <summary>
        /// Runs on ViewLoadedCommand. A selected classification is dropped and the data reloaded
        /// without it; when none was selected, no request is made and only the page counter, year
        /// view and search focus are reset, so the rows already shown stay.
        /// </summary>
        private void ViewLoaded()
        {
            if (SelectedVoucherSection != null)
            {
                SelectedVoucherSection = null;
                clubVoucherTypesList = ApplicationData.Instance.ClubVoucherTypes;
                OnClearSearch();
            }
            IsYearView = true;
            CurrentPage = 1;
            SearchFocus = true;
        }

        #region Properties

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        public ICommand ExportAllGiftVoucherReportCommand { get; set; }
        private POSApp.Handler.MultipleMTSCRAHandler multipleMTSCRAHandler;
        /// <summary>
        /// Replacing the collection raises a change for the binding, while adds and clears inside
        /// it are reported by the ObservableCollection itself. Null means no page has been applied
        /// yet, which both PopulateRecords and FilterRecordsAndSearch test before adding rows.
        /// </summary>
        public ObservableCollection<Voucher> VouchersList
        {
            get { return _vouchers; }
            set
            {
                this._vouchers = value;
                this.RaisePropertyChanged(() => this.VouchersList);
            }
        }
        private ObservableCollection<Voucher> _vouchers;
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
                this.RaisePropertyChanged(() => this.StartDate);
            }
        }
        private DateTime _startDate;
        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                this.RaisePropertyChanged(() => this.EndDate);
            }
        }
        private DateTime _endDate;
        public ICommand SectionChangedCommand { get; set; }
        private string fromDate;
        private string toDate;
        private string _searchText;
        private string _voucherType;
        private bool _isSearch;
        private bool searchFocus;
        private bool _shouldScrollToTop;
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                this.RaisePropertyChanged(() => this.SearchText);
            }
        }
        public string VoucherType
        {
            get { return _voucherType; }
            set
            {
                _voucherType = value;
                this.RaisePropertyChanged(() => this.VoucherType);
            }
        }
        public bool IsSearch
        {
            get { return _isSearch; }
            set
            {
                _isSearch = value;
                this.RaisePropertyChanged(() => this.IsSearch);
            }
        }
        public bool SearchFocus
        {
            get { return searchFocus; }
            set
            {
                searchFocus = value;
                RaisePropertyChanged(() => this.SearchFocus);
            }
        }
        public bool ShouldScrollToTop
        {
            get { return _shouldScrollToTop; }
            set
            {
                _shouldScrollToTop = value;
                RaisePropertyChanged(() => this.ShouldScrollToTop);
            }
        }
        private bool _IsBusy;
        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;
                this.RaisePropertyChanged(() => this.IsBusy);
            }
        }

        private bool _IsYearView;
        public bool IsYearView
        {
            get { return _IsYearView; }
            set
            {
                _IsYearView = value;
                this.RaisePropertyChanged(() => this.IsYearView);
            }
        }
        private int _totalPages;
        public int TotalPages
        {
            get { return _totalPages; }
            set
            {
                _totalPages = value;
                this.RaisePropertyChanged(() => this.TotalPages);
            }
        }
        /// <summary>
        /// Pages are 1-based: every list request sends Page = CurrentPage and every successful
        /// reply writes its Page back. OnFilter briefly sets it to 0 before asking for page 1.
        /// </summary>
        private int _currentPage = 1;
        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                this.RaisePropertyChanged(() => this.CurrentPage);
            }
        }
        private DateTime _selectedDate;
        public DateTime SelectedDate
        {
            get { return _selectedDate; }
            set
            {
                _selectedDate = value;
                this.RaisePropertyChanged(() => this.SelectedDate);
            }
        }
        /// <summary>
        /// Set from the reply's Totals on every successful list load, so it reflects the server's
        /// figure and is not summed from the rows shown.
        /// </summary>
        private Decimal totalVoucherAmount;

        public Decimal TotalVoucherAmount
        {
            get { return totalVoucherAmount; }
            set
            {
                totalVoucherAmount = value;
                this.RaisePropertyChanged(() => this.TotalVoucherAmount);
            }
        }

        #endregion

        /// <summary>
        /// Classification filter. When set, its Id is sent as ClubVoucherClassificationId in list
        /// and export requests; when null, that field is left out of the request body. Stored
        /// through the base class's property helpers rather than a backing field.
        /// </summary>
        public ClubVoucherType SelectedVoucherSection
        {
            get { return this.GetPropertyValue<ClubVoucherType>(); }
            set { this.SetPropertyValue(value); }
        }
        /// <summary>
        /// Choices for SelectedVoucherSection, kept through the same base-class property helpers.
        /// </summary>
        public ObservableCollection<ClubVoucherType> clubVoucherTypesList
        {
            get { return this.GetPropertyValue<ObservableCollection<ClubVoucherType>>(); }
            set { this.SetPropertyValue(value); }
        }
        /// <summary> 
        /// Clear Search Triggered
        /// </summary>
        protected override void OnClearSearch()
        {
            // To Clear The Filtered Record And Search Results            
            SelectedDate = DateTime.Now;
            ShouldScrollToTop = true;
            SearchText = string.Empty;
            CurrentPage = 1;
            // Setting the list to null makes the queued PopulateRecords build a new list instead
            // of appending to the old rows.
            VouchersList = null;
            // The load is queued and not awaited, so OnClearSearch returns before data arrives;
            // SectionChanged, OnEdit and the unarchive handler rely on it only to trigger the
            // reload.
            Application.Current.Dispatcher.BeginInvoke(new Action(async () => await PopulateRecords()));
        }
        /// <summary>
        /// Starts a search from page 1. IsSearch marks the next reply as the start of a search, so
        /// FilterRecordsAndSearch binds a fresh list when text was typed; that reply sets IsSearch
        /// back to false.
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
        /// Requests one page of 50 archived vouchers matching SearchText and SelectedDate through
        /// POSDataAccess and shows that page in place of the current rows. Example: a search for
        /// "abc" asks for Page 1; a reply with Page 1 and TotalPages 3 sets CurrentPage 1 and
        /// TotalPages 3, and NextPageCommand then asks for Page 2, whose rows replace the first 50
        /// rather than extending them.
        /// </summary>
        private void FilterRecordsAndSearch(int pageNumber)
        {
            IsBusy = true;
            CurrentPage = pageNumber;
            object requestBody = new object();
            if (SelectedVoucherSection == null)
            {
                requestBody = new
                {
                    Value_1 = SelectedDate,
                    Value_2 = SearchText,
                    Value_3 = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    VoucherType = VoucherType,
                    Page = CurrentPage,
                    Size = 50,
                    IsArchived = true
                };
            }
            else
            {
                requestBody = new
                {
                    Value_1 = SelectedDate,
                    Value_2 = SearchText,
                    Value_3 = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    VoucherType = VoucherType,
                    Page = CurrentPage,
                    Size = 50,
                    IsArchived = true,
                    ClubVoucherClassificationId = SelectedVoucherSection.Id
                };
            }
            // Unauthorized logs out, and any status other than OK shows a generic message. On OK,
            // the list and totals are updated inside a dispatcher call, as the view binds to them.
            POSDataAccess.GetCreditVoucherListData(requestBody, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var records = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        // A fresh collection is bound when a typed search starts or no list
                        // exists. Otherwise the existing list is emptied, so a search or a page
                        // turn replaces what is shown instead of adding to it.
                        if ((!string.IsNullOrEmpty(SearchText) && IsSearch) || VouchersList == null)
                        {
                            VouchersList = new ObservableCollection<Voucher>();
                        }
                        VouchersList.Clear();
                        VouchersList.AddRange(records.Record.ToList());
                        // A Totals value whose text form is empty gives 0; otherwise it is
                        // converted to decimal, so a Totals of 40 gives 40.
                        TotalVoucherAmount = Convert.ToString(records.Totals) != "" ? Convert.ToDecimal(records.Totals) : 0;
                        IsSearch = false;
                        TotalPages = records.TotalPages;
                        // CurrentPage takes the reply's Page, so the counter shows the page the
                        // server returned.
                        CurrentPage = records.Page;
                    }));

                }
                else
                {
                    System.Windows.MessageBox.Show(@"Something went wrong");
                }

                // IsBusy is cleared here for every status, and again inside the dispatcher call on
                // success.
                IsBusy = false;
            });
        }
        /// <summary>
        /// Opens the edit popup modally over the main window. Only an OK result reloads, from page
        /// 1 with the search text cleared; any other result leaves the list as it is.
        /// </summary>
        private void OnEdit(object voucher)
        {
            POSApp.DialogWindows.EditCreditVoucherPopup popup = new DialogWindows.EditCreditVoucherPopup(voucher as Voucher)
            {
                Owner = Application.Current.MainWindow
            };
            popup.ShowDialog();
            if (popup.Result == System.Windows.MessageBoxResult.OK)
            {
                OnClearSearch();
            }
        }
        /// <summary>
        /// Asks for confirmation, then sends the voucher's Id to UnArchiveVoucher. Nothing is sent
        /// when the user answers No.
        /// </summary>
        private void OnUnArchiveVoucher(object voucher)
        {
            if (System.Windows.MessageBox.Show("Confirm UnArchive?", "UnArchive", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                var requestBody = new { Id = (voucher as Voucher).Id };
                POSDataAccess.UnArchiveVoucher((voucher as Voucher).Id, xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var records = xx.Content;
                        RootObject Model = JsonConvert.DeserializeObject<RootObject>(xx.Content);

                        // Status is read from the reply body, so an OK HTTP status with a body
                        // Status other than 1 is still reported as an error with the server's
                        // Message.
                        if (Model.Status == 1)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                AlertManager.ShowAlert("Success", duration: 2000);
                            }));
                            // The reload also clears the search text and resets the date and page,
                            // so the list returns to its unfiltered first page.
                            OnClearSearch();

                        }
                        else
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                Telerik.Windows.Controls.RadWindow.Alert($"Error: " + Model.Message);
                            }));
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(@"Something went wrong");
                    }
                });
            }
        }
        /// <summary>
        /// Creates the view-loaded, paging and section commands; the remaining commands are created
        /// in the constructor after this call.
        /// </summary>
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            NextPageCommand = new DelegateCommand(NextPageCommandHandler);
            PreviousPageCommand = new DelegateCommand(PreviousPageCommandHandler);
            SectionChangedCommand = new DelegateCommand<object>(SectionChanged);
        }
        /// <summary>
        /// Advances CurrentPage before the request. With search text, the next page replaces the
        /// rows; without it, PopulateRecords appends to the existing list, so after two turns from
        /// page 1 up to 150 rows are shown.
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
                Application.Current.Dispatcher.BeginInvoke(new Action(async () => await PopulateRecords()));
            }
        }
        /// <summary>
        /// Stops at page 1. Without search text, VouchersList is set to null first so
        /// PopulateRecords shows only the earlier page instead of appending it; from page 3, for
        /// example, it requests Page 2 and shows just those rows, up to 50.
        /// </summary>
        public void GetPreviousPage()
        {
            if (CurrentPage <= 1)
            {
                return;
            }
            CurrentPage -= 1;
            if (!string.IsNullOrEmpty(SearchText))
            {
                FilterRecordsAndSearch(CurrentPage);
            }
            else
            {
                VouchersList = null;
                Application.Current.Dispatcher.BeginInvoke(new Action(async () => await PopulateRecords()));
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
            foreach (var item in VouchersList.Where(x => x.Status == "Open").ToList())
            {
            }
        }
        /// <summary>
        /// Builds the list request directly with RestSharp rather than through POSDataAccess,
        /// posting the JSON body to the configured CreditVoucherListData endpoint with the API key,
        /// user token and POS version headers. Its body carries the same fields as the one in
        /// FilterRecordsAndSearch.
        /// </summary>
        public async System.Threading.Tasks.Task PopulateRecords()
        {
            IsBusy = true;
            object requestBody = new object();

            if (SelectedVoucherSection == null)
            {
                requestBody = new
                {
                    Value_1 = SelectedDate,
                    Value_2 = SearchText,
                    Value_3 = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    Page = CurrentPage,
                    VoucherType = VoucherType,
                    Size = 50,
                    IsArchived = true
                };
            }
            else
            {
                requestBody = new
                {
                    Value_1 = SelectedDate,
                    Value_2 = SearchText,
                    Value_3 = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    Page = CurrentPage,
                    VoucherType = VoucherType,
                    ClubVoucherClassificationId = SelectedVoucherSection.Id,
                    Size = 50,
                    IsArchived = true,
                };
            }

            var client = new RestClient(Config.RestConfig.EndPoint);
            var request = new RestRequest(Config.RestConfig.CreditVoucherListData, Method.POST);
            string apiBody = Newtonsoft.Json.JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", apiBody, ParameterType.RequestBody);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();
            var response = await client.ExecuteTaskAsync(request, cts.Token);
            // On unauthorized, IsBusy is cleared and the method returns before parsing the reply.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                IsBusy = false;
                LogoutonUnAuthorizedAccess();
                return;
            }
            CreditVoucherResponseBody responseBody = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(response.Content);
            // Status 1 is the only reply treated as success. Any other status, or an empty reply,
            // shows the server's message, or a generic text when there is none.
            if (responseBody != null && responseBody.Status == 1)
            {
                // Awaiting the dispatcher operation makes the method complete only after the rows
                // and totals have been applied, so a caller awaiting PopulateRecords sees the
                // updated list.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsBusy = false;
                    if (VouchersList == null)
                    {
                        // VouchersList is null after OnClearSearch or a previous-page turn, so that
                        // page starts a new list. Later pages fall through to AddRange and build
                        // on the rows already shown.
                        VouchersList = new ObservableCollection<Voucher>(responseBody.Record.ToList());
                    }
                    else
                    {
                        VouchersList.AddRange(responseBody.Record.ToList());
                    }
                    TotalVoucherAmount = Convert.ToString(responseBody.Totals) != "" ? Convert.ToDecimal(responseBody.Totals) : 0;
                    TotalPages = responseBody.TotalPages;
                    CurrentPage = responseBody.Page;
                }));
            }
            else
            {
                IsBusy = false;
                System.Windows.MessageBox.Show(string.IsNullOrWhiteSpace(responseBody?.Message) ? "Something went wrong" : responseBody.Message);
            }
        }
        /// <summary>
        /// Chooses the export request by whether search text is set. With text, Value_1 is the text
        /// and Value_2 the club id; without it, Value_1 is the club id and Value_2 is SelectedDate,
        /// so the meaning of the two fields swaps between the bodies. Neither body carries Page or
        /// Size, and both send IsDue false and IsArchived true for the current VoucherType.
        /// </summary>
        private void ExportAllGiftVoucherReport()
        {
            if (!string.IsNullOrEmpty(SearchText))
            {
                object requestBody = new object();
                if (SelectedVoucherSection == null)
                {
                    requestBody = new
                    {
                        Value_1 = SearchText,
                        Value_2 = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                        VoucherType = VoucherType,
                        IsDue = false,
                        IsArchived = true
                    };
                }
                else
                {
                    requestBody = new
                    {
                        Value_1 = SearchText,
                        Value_2 = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                        VoucherType = VoucherType,
                        ClubVoucherClassificationId = SelectedVoucherSection.Id,
                        IsDue = false,
                        IsArchived = true
                    };
                }
                // Text searches go to GetSearchedCreditVouchersForExport, which sets IsBusy before
                // sending the request.
                GetSearchedCreditVouchersForExport(requestBody);
            }
            else
            {
                object requestBody = new object();
                if (SelectedVoucherSection == null)
                {
                    requestBody = new
                    {
                        Value_1 = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                        VoucherType = VoucherType,
                        Value_2 = SelectedDate,
                        IsDue = false,
                        IsArchived = true
                    };
                }
                else
                {
                    requestBody = new
                    {
                        Value_1 = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                        VoucherType = VoucherType,
                        ClubVoucherClassificationId = SelectedVoucherSection.Id,
                        Value_2 = SelectedDate,
                        IsDue = false,
                        IsArchived = true
                    };
                }
                GetDataToExportAllIntoExcel(requestBody);
            }
        }

        /// <summary>
        /// Exceptions thrown while parsing the reply or writing the sheet are caught and shown as a
        /// message box, so they do not escape the callback.
        /// </summary>
        private void GetDataToExportAllIntoExcel(object requestBody)
        {
            POSDataAccess.GetCreditVoucherListData(requestBody, xx =>
            {
                // Unlike the other requests, the busy flag is raised only once the reply arrives.
                // It is cleared whatever the outcome.
                IsBusy = true ;
            
                ObservableCollection<Voucher> Salesrecords = new ObservableCollection<Voucher>();
                try
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {

                        var records = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                        // The reply's records are copied into a new collection, which is then
                        // written to the sheet.
                        Salesrecords.AddRange(records.Record.ToList());
                        GenerateReportWithData(Salesrecords);
                        IsBusy = false;
                    }

                    else
                    {
                        System.Windows.MessageBox.Show(@"Something went wrong");
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message);
                }
                finally
                {
                    IsBusy = false;
                }
            });
        }
        /// <summary>
        /// Sends the search-based export request and writes the returned records to the sheet on an
        /// OK reply; an unauthorized reply logs out and any other status shows a generic message.
        /// </summary>
        private void GetSearchedCreditVouchersForExport(object requestBody1)
        {
            IsBusy = true;
            POSDataAccess.GetCreditVoucherListData(requestBody1, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else
                {                
                    ObservableCollection<Voucher> Salesrecords = new ObservableCollection<Voucher>();
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var records = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                        Salesrecords.AddRange(records.Record);
                        GenerateReportWithData(Salesrecords);
                        // The busy flag is cleared on success and on a failed reply. It stays
                        // set after an unauthorized one, which logs out.
                        IsBusy = false;
                    }

                    else
                    {
                        IsBusy = false;
                        System.Windows.MessageBox.Show(@"Something went wrong");

                    }
                }
            });
        }
        /// <summary>
        /// Projects each voucher to eleven columns and writes them as a table to the sheet.
        /// Validity dates use the format dd MMM yyyy, giving a two-digit day, an abbreviated month
        /// name and a four-digit year, and a null date stays null. A null collection writes
        /// nothing.
        /// </summary>
        private void GenerateReportWithData(ObservableCollection<Voucher> collection)
        {
            if (collection != null)
            {
                ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(collection.Select((Voucher voucher) => new
                {
                    Id = voucher.Id,
                    VoucherNumber = voucher.VoucherNumber,
                    VoucherType = voucher.VoucherType,
                    ClubVoucherType = voucher.ClubVoucherType,
                    CustomerId = voucher.CustomerId,
                    FirstName = voucher.FirstName,
                    LastName = voucher.LastName,
                    ValidityStartDate = voucher.ValidityStartDate?.ToString("dd MMM yyyy"),
                    ValidityEndDate = voucher.ValidityEndDate?.ToString("dd MMM yyyy"),
                    VoucherBalance = voucher.VoucherBalance,
                    Status = voucher.Status
                }).ToList()), "Gift Vouchers", "GiftVouchers", "GiftVouchers");
            }
        }

        /// <summary>
        /// A parameter that is not a ClubVoucherType sets the filter to null, so the reload leaves
        /// ClubVoucherClassificationId out of the request. The reload starts from page 1 with the
        /// search text cleared.
        /// </summary>
        public void SectionChanged(object prm)
        {
            ClubVoucherType selectedCVT = prm as ClubVoucherType;
            SelectedVoucherSection = selectedCVT;
            CurrentPage = 1;
            OnClearSearch();
        }

        /// <summary>
        /// Base-class hook for loading. It runs a search from page 1 rather than the unfiltered
        /// load, so the rows it brings replace the current ones.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            OnFilter();
        }
    }
}
