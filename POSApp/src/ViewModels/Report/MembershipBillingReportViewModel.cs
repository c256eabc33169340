/*
 * Drives a membership billing report screen that shows billing either per class type or per
 * member. View commands call LoadBillingData, which turns the selected status and the bill-till
 * date into a request to POSDataAccess. IsGroupedByMember picks which of two endpoints is called.
 * Callbacks move the results onto the WPF dispatcher and replace the bound collections. In the
 * class layout, separate metric lists are joined by class ID into SourceList rows, with a trailing
 * Total row. In the member layout, the full record set is kept and MemberSearchText filters it.
 * Export commands write the current grid or a per-customer listing to Excel, and popup methods
 * open modal detail windows for a chosen row.
 */
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// NonShared means the MEF container builds a new view model for every import, so no report
    /// state carries over between screens. The imported properties below are set by the container
    /// after the constructor runs, so they cannot be used inside it.
    /// </summary>
    [Export(typeof(MembershipBillingReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MembershipBillingReportViewModel : ViewModelBase
    {
        private string classTypeName;
        private string _selectedGroup;
        private string _statusType;
        private bool _isGroupedByMember;
        private int _totalPages;
        /// <summary>
        /// Starts at 1 so that page 1 hides the Previous button (see the CurrentPage and TotalPages
        /// setters).
        /// </summary>
        private int _currentPage = 1;
        private DateTime _selectedDate;
        private Visibility _previousButtonVisibility = Visibility.Collapsed;
        private Visibility _nextButtonVisibility = Visibility.Collapsed;

        private bool isBusy;
        /// <summary>
        /// fromDate and toDate are only filled by SetStartEndDates, as yyyy-MM-dd strings. They are
        /// read by PopulateRecordsOnClearSearch.
        /// </summary>
        private string fromDate;
        private string toDate;

        private System.Collections.ObjectModel.ObservableCollection<ClassType> billingLists;
        private System.Collections.ObjectModel.ObservableCollection<LifetimeClassAssignCounts> lifetimeClassAssignCounts;
        private System.Collections.ObjectModel.ObservableCollection<CurrentClassAssignCounts> currentClassAssignCounts;
        private System.Collections.ObjectModel.ObservableCollection<NextToBillCount> nextToBillCount;
        private System.Collections.ObjectModel.ObservableCollection<NextToBillAmount> nextToBillAmount;
        private System.Collections.ObjectModel.ObservableCollection<SourceList> sourceList;
        private System.Collections.ObjectModel.ObservableCollection<ClassTypeCustomerModelExportResponse> _ExpandedExportClassTypeList;
        /// <summary>
        /// Holds the filtered view of _allMemberRecords that the member grid binds to. It is also
        /// the list that ExportBillingData writes in member mode, so the active search also narrows
        /// the export.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<MembershipReportRecord> sourceListGroupByMember;
        /// <summary>
        /// Holds the unfiltered member records from the last successful member load.
        /// ApplyMemberSearch always filters from this list, never from the filtered view, so
        /// clearing or changing the search never needs a reload.
        /// </summary>
        private List<MembershipReportRecord> _allMemberRecords = new List<MembershipReportRecord>();
        private string _memberSearchText;
        private List<DataToExportList> _DataToDisplayList;
        private bool _isSearch;
        private int countofCustomer;
        private string _searchText;
        private decimal _Amount;
        /// <summary>
        /// This DateTime is the date sent to both billing endpoints as yyyy-MM-dd. Its backing
        /// field is also passed straight to the billing popups, so a popup sees the date of the
        /// last load.
        /// </summary>
        private DateTime _billTillDateFilter;
        private System.Collections.ObjectModel.ObservableCollection<ClassAssignCountsDateRange> classAssignCountsDateRange;
        private System.Collections.ObjectModel.ObservableCollection<ClassExpiredCountsDateRange> classExpiredCountsDateRange;
        private System.Collections.ObjectModel.ObservableCollection<MembershipBillingTotal> total;
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand FilterCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand OpenMembershipBillingPopupCommand { get; set; }
        public ICommand ExportMembershipBillingCommand { get; set; }
        public ICommand ExpandedViewExportCommand { get; set; }

        public string ClassTypeName
        {
            get { return classTypeName; }
            set
            {
                classTypeName = value;
                RaisePropertyChanged("ClassTypeName");
            }
        }

        /// <summary>
        /// Builds a new list on every read. The second string must stay equal to the literal
        /// compared in the SelectedGroup setter, or member mode can never be switched on.
        /// </summary>
        public System.Collections.Generic.IList<string> GroupBy
        {
            get
            {
                return new List<string>
                {
                    "Group By Class",
                    "Group By Member"
                };
            }
        }

        /// <summary>
        /// "All" must match the literal in LoadBillingData. A null selection is also sent as "All".
        /// </summary>
        public System.Collections.Generic.IList<string> Status
        {
            get
            {
                return new List<string>
                {
                    "All",
                    "Active",
                    "InActive"
                };
            }
        }

        /// <summary>
        /// Stored through the base class property helpers rather than a field. The loaders turn
        /// null into "All", and OnClearSearch resets it to null.
        /// </summary>
        public string SelectedStatus
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// The setter only acts when the value changes. It then recomputes IsGroupedByMember. It
        /// does not reload data, so the new layout gets fresh rows only on the next load command.
        /// </summary>
        public string SelectedGroup
        {
            get { return _selectedGroup; }
            set
            {
                if (_selectedGroup != value)
                {
                    _selectedGroup = value;
                    RaisePropertyChanged("SelectedGroup");
                    // Any value other than the exact member string, including null, selects the
                    // class-type layout.
                    IsGroupedByMember = _selectedGroup == "Group By Member";
                }
            }
        }

        public string StatusType
        {
            get { return _statusType; }
            set
            {
                _statusType = value;
                RaisePropertyChanged("StatusType");
            }
        }

        public bool IsGroupedByMember
        {
            get { return _isGroupedByMember; }
            set
            {
                if (_isGroupedByMember != value)
                {
                    _isGroupedByMember = value;
                    RaisePropertyChanged("IsGroupedByMember");
                }
            }
        }

        /// <summary>
        /// The setter updates both button visibilities from the current page before raising the
        /// change. For example, CurrentPage 1 with TotalPages 3 shows Next and hides Previous.
        /// CurrentPage 5 with TotalPages 3 hides both, because the page is past the end.
        /// </summary>
        public int TotalPages
        {
            get { return _totalPages; }
            set
            {
                _totalPages = value;
                NextButtonVisibility = CurrentPage == TotalPages || CurrentPage > TotalPages ? Visibility.Collapsed : Visibility.Visible;
                PreviousButtonVisibility = CurrentPage == 1 || CurrentPage > TotalPages ? Visibility.Collapsed : Visibility.Visible;
                RaisePropertyChanged("TotalPages");
            }
        }

        /// <summary>
        /// Unlike the TotalPages setter, this one does not check for a page past the end. With
        /// TotalPages 3, setting CurrentPage to 5 shows both buttons, because 5 is neither 3 nor 1.
        /// </summary>
        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                NextButtonVisibility = CurrentPage == TotalPages ? Visibility.Collapsed : Visibility.Visible;
                PreviousButtonVisibility = CurrentPage == 1 ? Visibility.Collapsed : Visibility.Visible;
                RaisePropertyChanged("CurrentPage");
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

        public System.Collections.ObjectModel.ObservableCollection<ClassType> BillingLists
        {
            get { return billingLists; }
            set 
            { 
                billingLists = value;
                RaisePropertyChanged("BillingLists");
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<LifetimeClassAssignCounts> LifetimeClassAssignCounts
        {
            get { return lifetimeClassAssignCounts; }
            set 
            { 
                lifetimeClassAssignCounts = value;
                RaisePropertyChanged("LifetimeClassAssignCounts");
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<CurrentClassAssignCounts> CurrentClassAssignCounts
        {
            get { return currentClassAssignCounts; }
            set 
            { 
                currentClassAssignCounts = value;
                RaisePropertyChanged("CurrentClassAssignCounts");
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<NextToBillCount> NextToBillCount
        {
            get { return nextToBillCount; }
            set 
            { 
                nextToBillCount = value;
                RaisePropertyChanged("NextToBillCount");
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<NextToBillAmount> NextToBillAmount
        {
            get { return nextToBillAmount; }
            set 
            { 
                nextToBillAmount = value;
                RaisePropertyChanged("NextToBillAmount");
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<SourceList> SourceList
        {
            get { return sourceList; }
            set 
            { 
                sourceList = value;
                RaisePropertyChanged("SourceList");
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<ClassTypeCustomerModelExportResponse> ExpandedExportClassTypeList
        {
            get { return _ExpandedExportClassTypeList; }
            set
            {
                _ExpandedExportClassTypeList = value;
                RaisePropertyChanged("ExpandedExportClassTypeList");
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<MembershipReportRecord> SourceListGroupByMember
        {
            get { return sourceListGroupByMember; }
            set
            {
                sourceListGroupByMember = value;
                RaisePropertyChanged("SourceListGroupByMember");
            }
        }

        /// <summary>
        /// The guard means assigning the same text again does not re-filter. Any real change
        /// filters at once, with no debounce.
        /// </summary>
        public string MemberSearchText
        {
            get { return _memberSearchText; }
            set
            {
                if (_memberSearchText != value)
                {
                    _memberSearchText = value;
                    RaisePropertyChanged("MemberSearchText");
                    ApplyMemberSearch();
                }
            }
        }

        /// <summary>
        /// Rebuilds SourceListGroupByMember from _allMemberRecords using the current search text.
        /// It matches a case-insensitive substring against member name, membership ID, primary
        /// class status or account status. A record is kept if any one non-empty field contains the
        /// text. For example, a search of " ab " is trimmed to "ab" and keeps a member named
        /// "Abby". Each call assigns a new collection, so the grid rebinds instead of updating
        /// items in place.
        /// </summary>
        private void ApplyMemberSearch()
        {
            if (_allMemberRecords == null) return;

            var searchText = (_memberSearchText ?? string.Empty).Trim();

            // Empty or whitespace-only text shows every record. A copy is used, so the grid never
            // holds the master list itself.
            if (string.IsNullOrEmpty(searchText))
            {
                SourceListGroupByMember = new System.Collections.ObjectModel.ObservableCollection<MembershipReportRecord>(_allMemberRecords);
                return;
            }

            // Both sides are lowered with the invariant culture, so the result does not depend on
            // the machine's culture settings.
            var lower = searchText.ToLowerInvariant();
            var filtered = _allMemberRecords
                .Where(r =>
                    (!string.IsNullOrEmpty(r.MemberName) && r.MemberName.ToLowerInvariant().Contains(lower)) ||
                    (!string.IsNullOrEmpty(r.MembershipID) && r.MembershipID.ToLowerInvariant().Contains(lower)) ||
                    (!string.IsNullOrEmpty(r.PrimaryClassStatus) && r.PrimaryClassStatus.ToLowerInvariant().Contains(lower)) ||
                    (!string.IsNullOrEmpty(r.AccountStatus) && r.AccountStatus.ToLowerInvariant().Contains(lower))
                )
                .ToList();

            SourceListGroupByMember = new System.Collections.ObjectModel.ObservableCollection<MembershipReportRecord>(filtered);
        }

        public List<DataToExportList> DataToDisplayList
        {
            get { return _DataToDisplayList; }
            set
            {
                _DataToDisplayList = value;
                RaisePropertyChanged("DataToDisplayList");
            }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        public Visibility PreviousButtonVisibility
        {
            get { return _previousButtonVisibility; }
            set
            {
                _previousButtonVisibility = value;
                RaisePropertyChanged("PreviousButtonVisibility");
            }
        }

        public Visibility NextButtonVisibility
        {
            get { return _nextButtonVisibility; }
            set
            {
                _nextButtonVisibility = value;
                RaisePropertyChanged("NextButtonVisibility");
            }
        }
        public bool IsSearch
        {
            get { return _isSearch; }
            set
            {
                _isSearch = value;
                RaisePropertyChanged("IsSearch");
            }
        }

        public int CountofCustomer
        {
            get { return countofCustomer; }
            set
            {
                countofCustomer = value;
                RaisePropertyChanged("CountofCustomer");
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

        public decimal Amount
        {
            get { return _Amount; }
            set
            {
                _Amount = value;
                RaisePropertyChanged(nameof(Amount));
            }
        }

        public DateTime BillTillDateFilter
        {
            get { return _billTillDateFilter; }
            set
            {
                _billTillDateFilter = value;
                RaisePropertyChanged("BillTillDateFilter");
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<ClassAssignCountsDateRange> ClassAssignCountsDateRange
        {
            get { return classAssignCountsDateRange; }
            set
            {
                classAssignCountsDateRange = value;
                RaisePropertyChanged("ClassAssignCountsDateRange");
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<ClassExpiredCountsDateRange> ClassExpiredCountsDateRange
        {
            get { return classExpiredCountsDateRange; }
            set
            {
                classExpiredCountsDateRange = value;
                RaisePropertyChanged("ClassExpiredCountsDateRange");
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<MembershipBillingTotal> Total
        {
            get { return total; }
            set
            {
                total = value;
                RaisePropertyChanged("Total");
            }
        }

        /// <summary>
        /// Wires each command to its private handler. The non-generic DelegateCommand comes from
        /// the alias at the top of the file. The popup command uses the generic
        /// DelegateCommand&lt;object&gt; from the Prism namespace, because it needs the clicked row
        /// as a parameter.
        /// </summary>
        public MembershipBillingReportViewModel()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            SearchCommand = new DelegateCommand(Search);
            OpenMembershipBillingPopupCommand = new DelegateCommand<object>(OpenMembershipBillingPopup);
            ExportMembershipBillingCommand = new DelegateCommand(ExportMembershipBilling);
            ExpandedViewExportCommand = new DelegateCommand(ExpandedViewExport);
            FilterCommand = new DelegateCommand(OnFilter);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            // Both dates start at the current moment, so the first load bills up to today.
            SelectedDate = DateTime.Now;
            BillTillDateFilter = DateTime.Now;
        }

        /// <summary>
        /// Runs when the view loads. It sets IsSearch and loads with the current bill-till date,
        /// which is today unless it has been changed.
        /// </summary>
        private void ViewLoaded()
        {
            IsSearch = true;

            LoadBillingData(BillTillDateFilter.ToString("yyyy-MM-dd"));
        }

        /// <summary>
        /// The try only covers work done before the request is sent, such as reading the selected
        /// club. Errors inside the response callback are handled there, because the callback runs
        /// later.
        /// </summary>
        private void Search()
        {
            try
            {
                LoadBillingData(BillTillDateFilter.ToString("yyyy-MM-dd"));
            }
            catch (Exception exception)
            {
                System.Windows.MessageBox.Show("Error: " + exception.Message, "Fenvoria");
            }
        }

        /// <summary>
        /// Same load as ViewLoaded. It is bound to the filter button, so the current status, group
        /// and date selections are applied.
        /// </summary>
        private void OnFilter()
        {
            IsSearch = true;
            LoadBillingData(BillTillDateFilter.ToString("yyyy-MM-dd"));
        }

        /// <summary>
        /// Resets every filter to its default before reloading. Setting MemberSearchText to empty
        /// also refills the member grid at once from the cached records.
        /// </summary>
        private void OnClearSearch()
        {
            SelectedStatus = null;
            SelectedDate = DateTime.Now;
            SearchText = string.Empty;
            MemberSearchText = string.Empty;
            BillTillDateFilter = DateTime.Now;
            StatusType = string.Empty;
            // The member layout reloads through LoadBillingData with today's date. The class
            // layout goes through PopulateRecordsOnClearSearch, whose WeekView window also ends
            // today.
            if (IsGroupedByMember)
                LoadBillingData(BillTillDateFilter.ToString("yyyy-MM-dd"));
            else
                PopulateRecordsOnClearSearch(Models.ViewOptions.WeekView);
        }

        /// <summary>
        /// Always requests class-type billing, whatever IsGroupedByMember is. The end date sent is
        /// toDate from SetStartEndDates, not BillTillDateFilter. With WeekView that is today's
        /// date. The response is processed the same way as the class branch of LoadBillingData.
        /// </summary>
        public void PopulateRecordsOnClearSearch(ViewOptions viewType)
        {
            // A null status is sent as "All". Any other selected value, including "All", is sent
            // unchanged.
            if (SelectedStatus == null)
            {
                StatusType = "All";
            }
            else
            {
                StatusType = SelectedStatus;
            }
            IsBusy = true;
            // This must run before the request, because the request reads the toDate field that
            // this call fills.
            SetStartEndDates(viewType);
            var ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            SelectedDate = SelectedDate;
            POSDataAccess.GetClassTypeBilling(ClubId, toDate, StatusType, xx =>
            {
                try
                {
                    // Only an OK response is processed. Any other status code falls through with
                    // no further action in this callback.
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // Bound collections must be replaced on the UI thread, so the parsing and
                        // assignments are queued on the dispatcher. They are not run on the
                        // callback's thread.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                var responceResult = JsonConvert.DeserializeObject<MembershipBillingResponceBody>(xx.Content);
                                // The ObservableCollection constructor throws on a null list. A
                                // response missing any of these arrays ends in the catch below,
                                // which shows the message and clears IsBusy.
                                BillingLists = new System.Collections.ObjectModel.ObservableCollection<ClassType>(responceResult.Record.ClassType);
                                LifetimeClassAssignCounts = new System.Collections.ObjectModel.ObservableCollection<LifetimeClassAssignCounts>(responceResult.Record.LifetimeClassAssignCounts);
                                CurrentClassAssignCounts = new System.Collections.ObjectModel.ObservableCollection<CurrentClassAssignCounts>(responceResult.Record.CurrentClassAssignCounts);
                                NextToBillCount = new System.Collections.ObjectModel.ObservableCollection<NextToBillCount>(responceResult.Record.NextToBillCount);
                                NextToBillAmount = new System.Collections.ObjectModel.ObservableCollection<NextToBillAmount>(responceResult.Record.NextToBillAmount);
                                Total = new System.Collections.ObjectModel.ObservableCollection<MembershipBillingTotal>(responceResult.Record.Total);

                                // Joins the separate metric lists into one row per class type,
                                // using the class ID as the key.
                                var SourceList1 = new List<SourceList>();
                                foreach (var item in BillingLists)
                                {
                                    // FirstOrDefault gives the default value when no metric entry
                                    // has this ID, so a class with no count shows 0. If two
                                    // entries share an ID, only the first one is used.
                                    long lifetimeClassAssignCounts = LifetimeClassAssignCounts.Where(x => x.Metric == item.ID).Select(x => x.Count).FirstOrDefault();
                                    long currentClassAssignCounts1 = CurrentClassAssignCounts.Where(x => x.Metric == item.ID).Select(x => x.Count).FirstOrDefault();
                                    long nextToBillCount1 = NextToBillCount.Where(x => x.Metric == item.ID).Select(x => x.Count).FirstOrDefault();
                                    decimal nextToBillAmount1 = NextToBillAmount.Where(x => x.ID == item.ID).Select(x => x.Amount).FirstOrDefault();
                                    // Per-class rows copy the current assignment count into
                                    // MembershipClassAssignExpire and set both date-range counts
                                    // to 0. Only the Total row carries date-range values from the
                                    // server.
                                    SourceList1.Add(new SourceList()
                                    {
                                        ID = item.ID,
                                        classTypeName = item.ClassTypeName,
                                        lifetimeClassAssignCounts = lifetimeClassAssignCounts,
                                        MembershipClassAssignExpire = currentClassAssignCounts1,
                                        currentClassAssignCounts = currentClassAssignCounts1,
                                        nextToBillCount = nextToBillCount1,
                                        nextToBillAmount = nextToBillAmount1,
                                        classAssignCountsDateRange = 0,
                                        classExpiredCountsDateRange = 0,
                                    });
                                }
                                // This is the same list object as SourceList1, not a copy. The
                                // Total row added through it is therefore the last row of the
                                // published list.
                                var sourceList = SourceList1;
                                var totalUpdate = new SourceList()
                                {
                                    classTypeName = "Total",
                                    lifetimeClassAssignCounts = Total.Select(x => x.lifetimeClassAssignCountsTotal).FirstOrDefault(),
                                    MembershipClassAssignExpire = Total.Select(x => x.MembershipClassAssignExpireTotal).FirstOrDefault(),
                                    currentClassAssignCounts = Total.Select(x => x.currentClassAssignCountsTotal).FirstOrDefault(),
                                    nextToBillCount = Total.Select(x => x.nextToBillCountTotal).FirstOrDefault(),
                                    nextToBillAmount = Total.Select(x => x.nextToBillAmountTotal).FirstOrDefault(),
                                    classAssignCountsDateRange = Total.Select(x => x.classAssignCountsDateRangeTotal).FirstOrDefault(),
                                    classExpiredCountsDateRange = Total.Select(x => x.classExpiredCountsDateRangeTotal).FirstOrDefault(),
                                };
                                // The Total row has no ID set, so it keeps the default ID. Its
                                // figures come from the first entry of Total, or from defaults
                                // when Total is empty.
                                sourceList.Add(totalUpdate);
                                SourceList = new System.Collections.ObjectModel.ObservableCollection<SourceList>(SourceList1);
                                IsBusy = false;
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButtons.OK,
                                   MessageBoxIcon.Hand);
                                IsBusy = false;
                            }
                        }));
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButtons.OK,
                       MessageBoxIcon.Hand);
                    IsBusy = false;
                }

            });
        }

        /// <summary>
        /// Resets the bill-till date to today and reloads with it. Any date the user picked is
        /// discarded.
        /// </summary>
        private void FilterRecordsAndSearch()
        {
            BillTillDateFilter = DateTime.Now;
            LoadBillingData(BillTillDateFilter.ToString("yyyy-MM-dd"));
        }

        /// <summary>
        /// Turns a view option into yyyy-MM-dd start and end strings stored in fromDate and toDate.
        /// Ranges count today as a whole day.
        /// </summary>
        private void SetStartEndDates(ViewOptions viewType)
        {
            switch (viewType)
            {
                case ViewOptions.DayView:
                    {
                        fromDate = DateTime.Now.ToString("yyyy-MM-dd");
                        toDate = DateTime.Now.ToString("yyyy-MM-dd");
                        break;
                    }
                // Today minus 6 through today gives 7 calendar days, both ends included.
                case ViewOptions.WeekView:
                    {
                        fromDate = DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd");
                        toDate = DateTime.Now.ToString("yyyy-MM-dd");
                        break;
                    }
                // Today minus 29 through today gives 30 days, both ends included.
                case ViewOptions.MonthView:
                    {
                        fromDate = DateTime.Today.AddDays(-29).ToString("yyyy-MM-dd");
                        toDate = DateTime.Today.ToString("yyyy-MM-dd");
                        break;
                    }
                // Runs from two months back to one month back plus one day. For example, if today
                // is the 10th of a month, the range is the 10th two months earlier to the 11th of
                // the previous month. AddMonths clamps to the month's last day, so the 31st
                // becomes the 30th in a 30-day month.
                case ViewOptions.LastMonthView:
                    {
                        fromDate = DateTime.Today.AddMonths(-2).ToString("yyyy-MM-dd");
                        toDate = DateTime.Today.AddMonths(-1).AddDays(1).ToString("yyyy-MM-dd");
                        break;
                    }
                // Today minus 364 through today gives 365 days, both ends included.
                case ViewOptions.YearView:
                    {
                        fromDate = DateTime.Today.AddDays(-364).ToString("yyyy-MM-dd");
                        toDate = DateTime.Today.ToString("yyyy-MM-dd");
                        break;
                    }
                // Any other option becomes a single-day range for today.
                default:
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDate = DateTime.Now.ToString("yyyy-MM-dd");
                    break;
            }
        }

        #region Methods

        /// <summary>
        /// Main loader shared by the load, filter, search and clear handlers. It sets IsBusy,
        /// normalizes the status, then requests class-type or member billing depending on
        /// IsGroupedByMember. The date string passed in must already be in yyyy-MM-dd form.
        /// </summary>
        private void LoadBillingData(string billTillDateFilter)
        {
            IsBusy = true;

            if (SelectedStatus == null || SelectedStatus == "All")
                StatusType = "All";
            else
                StatusType = SelectedStatus;

            var ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            // The branch is chosen when the call starts. Changing the grouping while a request is
            // in flight does not redirect its response.
            if (!IsGroupedByMember)
            {
                // The class-type branch sends the club, the bill-till date and the status. The
                // callback then builds BillingLists, the metric collections, Total and the
                // SourceList rows.
                POSDataAccess.GetClassTypeBilling(ClubId, billTillDateFilter, StatusType, xx =>
                {
                    try
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                try
                                {
                                    // Parsing happens inside the dispatcher action, so a bad
                                    // payload is reported by the inner catch, not the outer one.
                                    var responceResult = JsonConvert.DeserializeObject<MembershipBillingResponceBody>(xx.Content);
                                    BillingLists = new System.Collections.ObjectModel.ObservableCollection<ClassType>(responceResult.Record.ClassType);
                                    LifetimeClassAssignCounts = new System.Collections.ObjectModel.ObservableCollection<LifetimeClassAssignCounts>(responceResult.Record.LifetimeClassAssignCounts);
                                    CurrentClassAssignCounts = new System.Collections.ObjectModel.ObservableCollection<CurrentClassAssignCounts>(responceResult.Record.CurrentClassAssignCounts);
                                    NextToBillCount = new System.Collections.ObjectModel.ObservableCollection<NextToBillCount>(responceResult.Record.NextToBillCount);
                                    NextToBillAmount = new System.Collections.ObjectModel.ObservableCollection<NextToBillAmount>(responceResult.Record.NextToBillAmount);
                                    Total = new System.Collections.ObjectModel.ObservableCollection<MembershipBillingTotal>(responceResult.Record.Total);

                                    var SourceList1 = new List<SourceList>();
                                    // Iterates the newly assigned BillingLists, so the rows follow
                                    // the server's class order.
                                    foreach (var item in BillingLists)
                                    {
                                        long lifetimeClassAssignCounts = LifetimeClassAssignCounts.Where(x => x.Metric == item.ID).Select(x => x.Count).FirstOrDefault();
                                        long currentClassAssignCounts1 = CurrentClassAssignCounts.Where(x => x.Metric == item.ID).Select(x => x.Count).FirstOrDefault();
                                        long nextToBillCount1 = NextToBillCount.Where(x => x.Metric == item.ID).Select(x => x.Count).FirstOrDefault();
                                        // Amounts are matched on ID rather than Metric. A class
                                        // with no amount entry shows 0.
                                        decimal nextToBillAmount1 = NextToBillAmount.Where(x => x.ID == item.ID).Select(x => x.Amount).FirstOrDefault();
                                        SourceList1.Add(new SourceList()
                                        {
                                            ID = item.ID,
                                            classTypeName = item.ClassTypeName,
                                            lifetimeClassAssignCounts = lifetimeClassAssignCounts,
                                            MembershipClassAssignExpire = currentClassAssignCounts1,
                                            currentClassAssignCounts = currentClassAssignCounts1,
                                            nextToBillCount = nextToBillCount1,
                                            nextToBillAmount = nextToBillAmount1,
                                            classAssignCountsDateRange = 0,
                                            classExpiredCountsDateRange = 0,
                                        });
                                    }
                                    // As in PopulateRecordsOnClearSearch, this alias is the same
                                    // list. Adding the Total row here makes it the final row of
                                    // SourceList.
                                    var sourceList = SourceList1;
                                    var totalUpdate = new SourceList()
                                    {
                                        classTypeName = "Total",
                                        lifetimeClassAssignCounts = Total.Select(x => x.lifetimeClassAssignCountsTotal).FirstOrDefault(),
                                        MembershipClassAssignExpire = Total.Select(x => x.MembershipClassAssignExpireTotal).FirstOrDefault(),
                                        currentClassAssignCounts = Total.Select(x => x.currentClassAssignCountsTotal).FirstOrDefault(),
                                        nextToBillCount = Total.Select(x => x.nextToBillCountTotal).FirstOrDefault(),
                                        nextToBillAmount = Total.Select(x => x.nextToBillAmountTotal).FirstOrDefault(),
                                        classAssignCountsDateRange = Total.Select(x => x.classAssignCountsDateRangeTotal).FirstOrDefault(),
                                        classExpiredCountsDateRange = Total.Select(x => x.classExpiredCountsDateRangeTotal).FirstOrDefault(),
                                    };
                                    sourceList.Add(totalUpdate);
                                    SourceList = new System.Collections.ObjectModel.ObservableCollection<SourceList>(SourceList1);
                                    // IsBusy is cleared only after SourceList is published, so the
                                    // busy indicator covers the whole rebuild.
                                    IsBusy = false;
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    IsBusy = false;
                                }
                            }));
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButtons.OK,
                           MessageBoxIcon.Hand);
                        IsBusy = false;
                    }

                });
            }
            else
            {
                // The member branch has no try/catch. A 401 response logs the user out and stops
                // before any parsing.
                POSDataAccess.GetMemberTypeBilling(ClubId, billTillDateFilter, StatusType, xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    // The body is parsed on the callback's thread. Status 1 marks success, and any
                    // other status shows the server's message.
                    var result = JsonConvert.DeserializeObject<MembershiprReportRecordResponse>(xx.Content);
                    if (result.Status == 1)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // A null record list becomes an empty list, so the search filter and
                            // the grid always get a non-null source.
                            _allMemberRecords = result.Record ?? new List<MembershipReportRecord>();
                            // The current search text is applied again right away, so a search
                            // typed before the reload still narrows the new results.
                            ApplyMemberSearch();
                            IsBusy = false;
                        }));
                    }
                    else
                    {
                        IsBusy = false;
                        AlertManager.ShowAlert(result.Message);
                    }
                });
            }
        }

        /// <summary>
        /// The row object is cast to SourceList and its ID is passed to the popup. The popup opens
        /// with the "NextToBill" filter, the last status sent and the bill-till date. ShowDialog
        /// blocks until the popup closes. Setting the owner to the main window keeps the popup
        /// above it.
        /// </summary>
        private void OpenMembershipBillingPopup(object obj)
        {
            var classTypeObj = obj as SourceList;
            var popup = new MembershipBillingReportPopup(classTypeObj.ID, StatusType, this._billTillDateFilter, "NextToBill");
            popup.Owner = Application.Current.MainWindow;
            popup.ShowDialog();
        }

        /// <summary>
        /// Same as the command handler, but the caller chooses the filter type and a null row is
        /// ignored.
        /// </summary>
        public void OpenMembershipBillingPopupWithFilter(SourceList classTypeObj, string filterType)
        {
            if (classTypeObj == null) return;
            var popup = new MembershipBillingReportPopup(classTypeObj.ID, StatusType, this._billTillDateFilter, filterType);
            popup.Owner = Application.Current.MainWindow;
            popup.ShowDialog();
        }

        /// <summary>
        /// Opens the detail window for one member record. It returns early on null.
        /// </summary>
        public void OpenMemberDetailPopup(MembershipReportRecord memberRecord)
        {
            if (memberRecord == null) return;
            var popup = new MembershipMemberDetailPopup(memberRecord);
            popup.Owner = Application.Current.MainWindow;
            popup.ShowDialog();
        }

        /// <summary>
        /// Fetches the per-customer listing for the current club and writes it to an Excel sheet
        /// titled "Members List". Each class type becomes a header row, one row per customer, a
        /// "Totals" row and a blank separator row. For example, a class with 2 customers gives 5
        /// rows.
        /// </summary>
        public void ExpandedViewExport()
        {
            var ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            // The collection is emptied before the request is sent, so the AddRange below only
            // adds this response's records.
            ExpandedExportClassTypeList = new System.Collections.ObjectModel.ObservableCollection<ClassTypeCustomerModelExportResponse>();
            POSDataAccess.GetCustomerListExportReport(ClubId, xx =>
            {
                // A 401 logs out and stops. Other non-OK codes do nothing, because only OK is
                // handled below.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // All parsing and the Excel write run on the UI thread through the dispatcher.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var response = JsonConvert.DeserializeObject<ListofClassTypeCustomerModel>(xx.Content);
                        if (response.Status == 1)
                        {
                            if (response.Record != null)
                            {
                                // AddRange here is an extension method on the collection, used to
                                // append the server's class types to the list emptied above.
                                this._ExpandedExportClassTypeList.AddRange(response.Record.ToList());

                                // A new list is made on every export, so the sheet only holds rows
                                // from this response.
                                DataToDisplayList = new List<DataToExportList>();
                                if (DataToDisplayList != null)
                                {
                                    DataToDisplayList.Clear();
                                    if (_ExpandedExportClassTypeList != null)
                                    {
                                        foreach (var classType in _ExpandedExportClassTypeList)
                                        {
                                            // The class header row sets only ClassTypeName. Every
                                            // customer column is left empty.
                                            DataToDisplayList.Add(new DataToExportList()
                                            {
                                                ClassTypeName = classType.ClassTypeName,
                                            });

                                            if (classType.CustomerClassTypes != null)
                                            {
                                                foreach (ClassTypeCustomerModelExportReport customer in classType.CustomerClassTypes.ToList())
                                                { 
                                                    // Dues are written as text with a "$  " prefix, so
                                                    // this column holds strings in the sheet rather than
                                                    // numbers.
                                                    DataToDisplayList.Add(new DataToExportList()
                                                    {
                                                        CustomerName = customer.CustomerName,
                                                        MemberShipID = customer.MemberShipID,
                                                        MemberSince = customer.MemberSince,
                                                        MembershipAccountStatus = customer.MembershipAccountStatus,
                                                        MembershipClassStatus = customer.MembershipClassStatus,
                                                        DuesAmount = "$  " + customer.DuesAmount.ToString(),
                                                        Frequency = customer.Frequency,
                                                        CurrentBalance = customer.CurrentBalance,
                                                        LastPaymentAmount = customer.LastPaymentAmount,
                                                        LastPaymentDate = customer.LastPaymentDate,
                                                        ExpirationDate = customer.ExpiredDate,
                                                        BilledTillDate = customer.BilledTillDate,
                                                    });
                                                }
                                            }


                                            // The Totals row puts the class total in the dues
                                            // column, with the same "$  " prefix as the customer
                                            // rows.
                                            DataToDisplayList.Add(new DataToExportList()
                                            {
                                                CustomerName = "Totals",
                                                DuesAmount = "$  " + classType.Totals.ToString(),
                                            });

                                            // A single-space customer name creates a visible blank
                                            // line between class blocks.
                                            DataToDisplayList.Add(new DataToExportList()
                                            {
                                                CustomerName = " "
                                            });
                                        }
                                       
                                        // Projects the rows to 13 columns in a fixed order,
                                        // converts them to a DataTable and writes the workbook.
                                        ExcelUtility.WriteDataTableToExcel(this.DataToDisplayList.Select(x => new { x.ClassTypeName, x.CustomerName, x.MemberShipID , x.MemberSince,x.MembershipAccountStatus, x.MembershipClassStatus, x.DuesAmount, x.Frequency, x.CurrentBalance, x.LastPaymentAmount, x.LastPaymentDate,x.ExpirationDate, x.BilledTillDate }).ToList().ConvertToDataTable(), worksheetName: "Members List", reportTitle: "Members List", countTitle: "Members List");
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Shows the server message when the response status is not 1.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                AlertManager.ShowAlert(response.Message);
                            }));
                        }
                    }));
                }
            });
        }

        /// <summary>
        /// async void, so the command can await the export. IsBusy is set before the work and
        /// cleared in finally, whether the export succeeds or throws.
        /// </summary>
        private async void ExportMembershipBilling()
        {
            IsBusy = true;

            try
            {
                // ExportBillingData runs on a thread-pool thread, so it reads the bound
                // collections off the UI thread.
                await Task.Run(ExportBillingData);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Exports whichever layout is active. It reads SourceList in class mode and the filtered
        /// member list in member mode.
        /// </summary>
        private void ExportBillingData()
        {
            if (!IsGroupedByMember)
            {
                // The class export writes five columns, including the Total row, because that row
                // is part of SourceList.
                ExcelUtility.WriteDataTableToExcel(this.SourceList.Select(x => new { x.classTypeName, x.lifetimeClassAssignCounts, x.currentClassAssignCounts, x.nextToBillCount, x.nextToBillAmount }).ToList().ConvertToDataTable(), reportTitle: "Membership billing", worksheetName: "Membership billing", countTitle: "Membership billing");
            }
            else
            {
                // The report date is the last day of the month before SelectedDate. For example,
                // any day of month 3 gives day 1 of month 3, and one day back gives the last day
                // of month 2. It is written as MM/dd/yyyy.
                var month = new DateTime(SelectedDate.Year, SelectedDate.Month, 1);
                var toDate = month.AddDays(-1);
                // Uses the filtered sourceListGroupByMember, so an active member search limits the
                // rows that are exported.
                ExcelUtility.MembershipBillingGroupByMemberToExcel(sourceListGroupByMember.ToList(), worksheetName: "Membership billing", reportTitle: "Membership billing", countTitle: "Membership billing", toDate.ToString("MM/dd/yyyy"));
            }
        }

        #endregion
    }
}
