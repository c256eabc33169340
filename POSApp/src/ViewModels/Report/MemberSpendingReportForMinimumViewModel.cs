/*
 * Backs a paged report of outstanding minimum balances for the selected course's club. Commands
 * set a from/to date range, an as-of date (SelectedDate) and search text.
 * GetMemberSpendingReportForMinimum then sends these with the current page to POSDataAccess and
 * adds each returned page to the bound collection on the UI dispatcher. Requesting page 1 replaces
 * the list and asks the view to scroll to the top, while GetNextPage moves CurrentPage forward for
 * incremental loading. Export sets isExportAll, so the same fetch asks for all rows without a page
 * size and then writes the collection to an Excel file. Dates are kept as yyyy-MM-dd strings and
 * converted to DateTime only when the request is built.
 */
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using POSApp.Data.DataModels.Report;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Data;
using POSApp.Data.Repository;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using RestSharp;
using System.Net;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Exported to MEF under its concrete type so a view can import it.
    /// </summary>
    [Export(typeof(MemberSpendingReportForMinimumViewModel))]

    public class MemberSpendingReportForMinimumViewModel : ViewModelBase
    {
        #region Constructor
        /// <summary>
        /// Only binds commands to their handlers; no data is requested until ViewLoadedCommand
        /// runs.
        /// </summary>
        public MemberSpendingReportForMinimumViewModel()
        {
            this.ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            this.SearchCommand = new DelegateCommand(OnSearch);
            this.WeekViewCommand = new DelegateCommand(GetDataForWeek);
            this.MonthViewCommand = new DelegateCommand(GetDataForMonth);
            this.YearViewCommand = new DelegateCommand(GetDataForYear);
            this.DayViewCommand = new DelegateCommand(GetDataForDay);
            this.ClearSearchCommand = new DelegateCommand(ClearSearch);
            this.MemberSpendingReportForMinimumExportIntoExcelCommand = new DelegateCommand(MemberSpendingReportForMinimumExportIntoExcel);
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Property imports are filled by MEF after the constructor returns, so neither is
        /// available inside the constructor.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        #endregion

        #region Commands
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand MonthViewCommand { get; set; }
        public ICommand YearViewCommand { get; set; }
        public ICommand DayViewCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand MemberSpendingReportForMinimumExportIntoExcelCommand { get; set; }
        #endregion

        #region Private Properties
        /// <summary>
        /// OnSearch sets isSearchMode and it is cleared once a page arrives. isExportAll switches
        /// the next fetch to an unpaged request and triggers the Excel write, and is reset after
        /// writing.
        /// </summary>
        bool isSearchMode;
        bool isExportAll;
        #endregion

        #region Properties

        private bool isBusy;
        public bool IsBusy
        {
            get { return this.isBusy; }
            set { this.isBusy = value; this.RaisePropertyChanged("IsBusy"); }
        }

        private ObservableCollection<MemberSpendingReportForMinimum> _memberSpendingReportForMinimumCollection;
        public ObservableCollection<MemberSpendingReportForMinimum> MemberSpendingReportForMinimumCollection
        {
            get { return _memberSpendingReportForMinimumCollection; }
            set
            {
                _memberSpendingReportForMinimumCollection = value;
                this.RaisePropertyChanged(nameof(MemberSpendingReportForMinimumCollection));
            }
        }

        private bool _isDayViewSelected;
        public bool IsDayViewSelected
        {
            get { return _isDayViewSelected; }
            set
            {
                _isDayViewSelected = value;
                this.RaisePropertyChanged("IsDayViewSelected");
            }
        }

        private bool _isWeekViewSelected;
        public bool IsWeekViewSelected
        {
            get { return _isWeekViewSelected; }
            set
            {
                _isWeekViewSelected = value;
                this.RaisePropertyChanged("IsWeekViewSelected");
            }
        }
        private bool _isMonthViewSelected;
        public bool IsMonthViewSelected
        {
            get { return _isMonthViewSelected; }
            set
            {
                _isMonthViewSelected = value;
                this.RaisePropertyChanged("IsMonthViewSelected");
            }
        }

        private bool _isYearViewSelected;
        public bool IsYearViewSelected
        {
            get { return _isYearViewSelected; }
            set
            {
                _isYearViewSelected = value;
                this.RaisePropertyChanged("IsYearViewSelected");
            }
        }

        private string _FromDate;
        public string FromDate
        {
            get { return _FromDate; }
            set { _FromDate = value; RaisePropertyChanged(nameof(FromDate)); }
        }
        private string _ToDate;
        public string ToDate
        {
            get { return _ToDate; }
            set { _ToDate = value; RaisePropertyChanged(nameof(ToDate)); }
        }


        private string _selectedDate;
        public string SelectedDate
        {
            get { return _selectedDate; }
            set
            {
                _selectedDate = value;
                RaisePropertyChanged(nameof(SelectedDate));
            }
        }
        /// <summary>
        /// Computed from SelectedDate with no backing field, so bindings refresh only on the
        /// explicit RaisePropertyChanged calls in OnSearch and ClearSearch. An empty, unparsable or
        /// current-day SelectedDate yields an empty string; any other parsable date yields the
        /// caption.
        /// </summary>
        public string CurrentFilterText
        {
            get
            {
                if (DateTime.TryParse(SelectedDate, out DateTime parsedDate) && parsedDate.Date != DateTime.Today)
                    return $"Outstanding minimum balance as of ending date {parsedDate:MM/dd/yyyy}";
                return string.Empty;
            }
        }


        private string searchText;
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                RaisePropertyChanged(nameof(SearchText));
            }
        }

        private int _totalPages;
        public int TotalPages
        {
            get { return _totalPages; }
            set { _totalPages = value; this.RaisePropertyChanged("TotalPages"); }
        }

        /// <summary>
        /// Starts at 1. After each successful fetch, the page number the server reports replaces
        /// it.
        /// </summary>
        private int _currentPage = 1;
        public int CurrentPage
        {
            get { return _currentPage; }
            set { _currentPage = value; this.RaisePropertyChanged("CurrentPage"); }
        }

        /// <summary>
        /// This class sets it to true whenever page 1 is requested or the search is cleared, and
        /// never sets it back to false.
        /// </summary>
        private bool _shouldScrollToTop;
        public bool ShouldScrollToTop
        {
            get { return _shouldScrollToTop; }
            set
            {
                _shouldScrollToTop = value;
                this.RaisePropertyChanged("ShouldScrollToTop");
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// On first display, selects the trailing seven-day range and loads page 1.
        /// </summary>
        private void ViewLoaded()
        {
            IsWeekViewSelected = true;
            GetDataForWeek();
            GetMemberSpendingReportForMinimum();
        }
        #region Get Member Spending Report for Minimum
        /// <summary>
        /// Page size is 50 for normal paging and null while exporting. IsBusy stays set until the
        /// reply is handled.
        /// </summary>
        private void GetMemberSpendingReportForMinimum()
        {
            try
            {
                IsBusy = true;
                // A missing course or club throws a NullReferenceException here. The catch below
                // only clears IsBusy, so nothing is shown in that case.
                long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                int? pageSize = 0;
                if (isExportAll)
                {
                    pageSize = null;
                }
                else
                {
                    pageSize = 50;
                }
                if (CurrentPage == 1)
                {
                    ShouldScrollToTop = true;
                }
                // Convert.ToDateTime gives DateTime.MinValue for a null string and throws
                // FormatException for text it cannot parse, so every date property feeds that rule
                // into the request.
                POSDataAccess.GetMemberSpendingReportForMinimumV2(clubId, Convert.ToDateTime(FromDate), Convert.ToDateTime(ToDate), Convert.ToDateTime(SelectedDate), SearchText, CurrentPage, pageSize, (xx) =>
                {
                    IsBusy = false;
                    // A 401 reply logs the session out and stops. Any other non-OK status falls
                    // through with IsBusy cleared and the list unchanged.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        MemberSpendingReportForMinimumResponse response = JsonConvert.DeserializeObject<MemberSpendingReportForMinimumResponse>(xx.Content);
                        // Status 0 shows the server's message. Status 1 with records updates the
                        // list. Any other status leaves the list as it was.
                        if (response.Status == 0)
                        {
                            IsBusy = false;
                            HandleResponseMessage(response.Message);
                        }

                        if (response.Status == 1)
                        {
                            if (response.Record != null)
                            {
                                // The collection is bound to WPF controls, so it is changed on the
                                // UI dispatcher. CurrentPage and TotalPages are set inside the
                                // same queued action, so they change together with the rows.
                                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    if (MemberSpendingReportForMinimumCollection == null)
                                    {
                                        MemberSpendingReportForMinimumCollection = new ObservableCollection<MemberSpendingReportForMinimum>();
                                    }
                                    // Page 1 replaces the list and later pages append to it. For
                                    // example, after pages 1 and 2 of 50 rows each, the list holds
                                    // 100 rows.
                                    if (CurrentPage == 1)
                                    {
                                        MemberSpendingReportForMinimumCollection.Clear();
                                    }
                                    if (isSearchMode)
                                    {
                                        isSearchMode = false;
                                    }
                                    MemberSpendingReportForMinimumCollection.AddRange(response.Record);

                                    // The export request had no page size, so the collection now
                                    // holds the full result. It is written with the as-of date,
                                    // and the flag is then cleared so later fetches page again.
                                    if (isExportAll)
                                    {
                                        if (MemberSpendingReportForMinimumCollection != null)
                                        {
                                            ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(MemberSpendingReportForMinimumCollection), "MemberSpendReportForMinimum", "MemberSpendReportForMinimum", "MemberSpendReportForMinimum", isOutstandingBalanceExport: true, glAsOfDate: SelectedDate);
                                            isExportAll = false;
                                        }
                                    }

                                    // Takes the page number reported by the server, not the one
                                    // requested.
                                    CurrentPage = response.Page;
                                    TotalPages = response.TotalPages;
                                }));                               
                            }
                            IsBusy = false;
                        }
                    }
                });
            }
            catch (Exception)
            {
                IsBusy = false;
            }
        }
        #endregion
        #region Search Method
        /// <summary>
        /// Restarts at page 1 and re-raises CurrentFilterText before fetching, because the caption
        /// depends on SelectedDate.
        /// </summary>
        private void OnSearch()
        {
            this.isSearchMode = true;
            CurrentPage = 1;
            this.RaisePropertyChanged(nameof(CurrentFilterText));
            this.GetMemberSpendingReportForMinimum();
        }

        #endregion

        #region Get data as per view option
        /// <summary>
        /// Day, week, month and year set FromDate to today minus 0, 6, 29 and 364 days, counting
        /// today, so a week covers seven dates. Of these handlers, only the week one also resets
        /// SelectedDate to today.
        /// </summary>
        private void GetDataForDay()
        {
            this.FromDate = DateTime.Today.ToString("yyyy-MM-dd");
            this.ToDate = DateTime.Today.ToString("yyyy-MM-dd");
            this.IsDayViewSelected = true;
            this.SearchText = string.Empty;
            this.CurrentPage = 1;
            GetMemberSpendingReportForMinimum();
        }
        private void OnClearSearch(object obj)
        {
            this.SearchText = string.Empty;
            this.IsWeekViewSelected = true;
            this.CurrentPage = 1;
            this.GetDataForWeek();
            this.GetMemberSpendingReportForMinimum();
        }
        /// <summary>
        /// Called by ViewLoaded and ClearSearch as well as by its own command, so changing it
        /// changes the default range everywhere.
        /// </summary>
        private void GetDataForWeek()
        {
            this.FromDate = DateTime.Today.AddDays(-6).ToString("yyyy-MM-dd");
            this.ToDate = DateTime.Today.ToString("yyyy-MM-dd");
            this.SelectedDate = DateTime.Today.ToString("yyyy-MM-dd");
            this.IsWeekViewSelected = true;
            this.SearchText = string.Empty;
            this.CurrentPage = 1;
            this.GetMemberSpendingReportForMinimum();
        }

        private void GetDataForMonth()
        {
            this.FromDate = DateTime.Today.AddDays(-29).ToString("yyyy-MM-dd");
            this.ToDate = DateTime.Today.ToString("yyyy-MM-dd");
            this.IsMonthViewSelected = true;
            this.SearchText = string.Empty;
            this.CurrentPage = 1;
            this.GetMemberSpendingReportForMinimum();
        }

        private void GetDataForYear()
        {
            this.FromDate = DateTime.Today.AddDays(-364).ToString("yyyy-MM-dd");
            this.ToDate = DateTime.Today.ToString("yyyy-MM-dd");
            this.IsYearViewSelected = true;
            this.SearchText = string.Empty;
            this.CurrentPage = 1;
            this.GetMemberSpendingReportForMinimum();
        }
        #endregion
        #region Clear Search
        /// <summary>
        /// Empties the list first so old rows disappear at once. GetDataForWeek then restores the
        /// week range and fetches page 1.
        /// </summary>
        private void ClearSearch()
        {
            this.SearchText = string.Empty;
            this.IsWeekViewSelected = true;
            this.isSearchMode = false;
            this.ShouldScrollToTop = true;
            this.CurrentPage = 1;
            this.MemberSpendingReportForMinimumCollection?.Clear();
            this.GetDataForWeek();
            this.RaisePropertyChanged(nameof(CurrentFilterText));
        }
        #endregion
        #region GetData For Next Page
        /// <summary>
        /// Public for the view's scroll handling. It increments before fetching, and the server's
        /// Page later replaces the value.
        /// </summary>
        public void GetNextPage()
        {
            CurrentPage += 1;
            GetMemberSpendingReportForMinimum();
        }
        #endregion

        #region Export Excel
        /// <summary>
        /// Resets to page 1 so the unpaged export result replaces the list instead of being
        /// appended to it.
        /// </summary>
        private void MemberSpendingReportForMinimumExportIntoExcel()
        {
            this.CurrentPage = 1;
            this.isExportAll = true;
            this.GetMemberSpendingReportForMinimum();
        }


        #endregion

        #endregion
    }
}
