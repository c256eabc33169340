/*
 * Loads a member's ledger entries from the server for a chosen date range, appending each page to
 * a bound list, and can export the whole range to an Excel sheet. The day, week, month, year and
 * clear commands reset paging to page 1 of 50; PopulateRecords then turns the chosen option into
 * StartDate/EndDate and the fromDate/toDate strings, sends the request, and on the UI dispatcher
 * appends the returned rows and stores the page counters. Filter instead uses the
 * StartDate/EndDate already held and requests with no page or page size. ExcelExportAll reuses the
 * fromDate/toDate strings left by the last load, so a load must run before an export.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Member;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.Views.Members;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Members
{
    [Export(typeof(LedgerHistoryViewModel))]
    public class LedgerHistoryViewModel : ViewModelBase
    {
        /// <summary>
        /// Page number sent with the next request. It is 1 for a fresh load, which makes
        /// PopulateRecords clear the list, and null in filter mode so that no page is sent. It is
        /// public and GetNextPage does not change it.
        /// </summary>
        public int? currentpage = 1;
        /// <summary>
        /// Page size sent with requests: 50 after SetDefault, null after a filter so the server is
        /// asked without a size.
        /// </summary>
        private int? pagesize = 50;

        public Membership MembershipObject { get; set; }
        /// <summary>
        /// fromDate and toDate hold the range as yyyy-MM-dd strings. SetStartEndDates writes them,
        /// and both the paged load and the export send them.
        /// </summary>
        private string fromDate;
        private string toDate;
        /// <summary>
        /// Set by OnFilter and read in the load callback to blank the page counters. It is cleared
        /// once a successful response arrives.
        /// </summary>
        private bool isSearchMode = false;
        /// <summary>
        /// obj is cast with as, so anything that is not a Membership leaves MembershipObject null,
        /// and the first load then fails when it reads MembershipObject.ID.
        /// </summary>
        public LedgerHistoryViewModel(object obj)
        {
            InitCommand();
            MembershipObject = obj as Membership;
        }
        public void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            DayViewCommand = new DelegateCommand(OnDayView);
            WeekViewCommand = new DelegateCommand(OnWeekView);
            MonthViewCommand = new DelegateCommand(OnMonthView);
            YearViewCommand = new DelegateCommand(OnYearView);
            FilterCommand = new DelegateCommand(OnFilter);
            ClearSearchCommand = new DelegateCommand(OnClear);
            ExcelExportAllCommand = new DelegateCommand(ExcelExportAll);
        }
        /// <summary>
        /// The first load goes straight to the year view without SetDefault, relying on the field
        /// initialisers (page 1, size 50) to give a fresh first page.
        /// </summary>
        private void ViewLoaded()
        {
            ViewOption = ViewOptions.YearView;
            PopulateRecords(ViewOption);
        }
        /// <summary>
        /// Each view command calls SetDefault before loading, so currentpage is 1 and
        /// PopulateRecords clears the old rows and asks the view to scroll to the top.
        /// </summary>
        private void OnDayView()
        {
            ViewOption = ViewOptions.DayView;
            SetDefault();
            PopulateRecords(ViewOption);
        }
        private void OnWeekView()
        {
            ViewOption = ViewOptions.WeekView;
            SetDefault();
            PopulateRecords(ViewOption);
        }
        private void OnMonthView()
        {
            ViewOption = ViewOptions.MonthView;
            SetDefault();
            PopulateRecords(ViewOption);
        }
        private void OnYearView()
        {
            ViewOption = ViewOptions.YearView;
            SetDefault();
            PopulateRecords(ViewOption);
        }
        /// <summary>
        /// The filter range comes from the user's StartDate/EndDate, so all four view flags are
        /// cleared.
        /// </summary>
        private void OnFilter()
        {
            isSearchMode = true;
            IsDayViewSelected = IsWeekViewSelected = IsMonthViewSelected = IsYearViewSelected = false;
            // currentpage becomes null below, so PopulateRecords will not clear the list itself.
            // It is emptied here so the filter results replace the old rows instead of being
            // appended to them.
            MembershipLedgerList = null; // Clear the existing data
            if (isSearchMode)
            {
                currentpage = null;
                pagesize = null;
                CurrentPage=null;
                TotalPages=null;
            }

            // None makes SetStartEndDates keep the user's dates and only format them.
            PopulateRecords(ViewOptions.None);
        }
        /// <summary>
        /// Clear behaves like the year view: a 365-day range ending today, restarted at page 1.
        /// </summary>
        private void OnClear()
        {
            ViewOption = ViewOptions.YearView;
            SetDefault();
            PopulateRecords(ViewOption);
        }
        private void PopulateRecords(ViewOptions viewType)
        {
            // Only a first-page load clears the list and requests a scroll. Any other page value,
            // including null, appends to the rows already shown.
            if (currentpage == 1)
            {
                ShouldScrollToTop = true;
                MembershipLedgerList = null;
            }

            // The dates must be set before the request, because fromDate and toDate are passed in
            // it.
            SetStartEndDates(viewType);
            IsBusy = true;
            // The group type is fixed to "self" and the entity type to empty for every ledger
            // request from this screen.
            CourseMembershipGroupType = "self";
            EntityType = "";
            Page = currentpage;
            PageSize = pagesize;
            // The callback receives the raw HTTP response. Changes to the bound collection are
            // posted through the application dispatcher below.
            POSDataAccess.GetMembershipLedgerList(MembershipObject.ID, MembershipObject.CourseId, CourseMembershipGroupType, EntityType, Page, PageSize, fromDate, toDate, (xx) =>
            {
                // On 401 the session is ended through the base class.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    //the user is not validated. so log him out

                    LogoutonUnAuthorizedAccess();
                }
                else
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // Status 1 in the body marks success. Any other status shows a "No Data
                        // found" message.
                        MembershipLedgerResponseBody response = JsonConvert.DeserializeObject<MembershipLedgerResponseBody>(xx.Content);
                        if (response.Status == 1)
                        {
                            // On success with a null Record, nothing is added and only the busy
                            // indicator and search-mode flag are reset.
                            if (response.Record != null)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // The list is null after a first-page reset or a filter. It is
                                    // created here so the first response starts a new collection
                                    // and later pages extend it.
                                    if (MembershipLedgerList == null)
                                    {
                                        MembershipLedgerList = new ObservableCollection<MembershipLedger>();
                                    }

                                    MembershipLedgerList.AddRange(response.Record.MembershipLedgers);
                                    // Filter results are unpaged, so the counters are blanked.
                                    // Clearing the flag lets the next paged load show counters
                                    // again.
                                    if (isSearchMode)
                                    {
                                        CurrentPage = null;
                                        TotalPages = null;
                                        isSearchMode = false;
                                    }
                                    else
                                    {
                                        // Counters come from the response, so the view shows the
                                        // server's page and total.
                                        CurrentPage = response.Page;
                                        TotalPages = response.TotalPages;
                                    }

                                    IsBusy = false;
                                }));
                            }
                            else
                            {
                                isSearchMode = false;
                                IsBusy = false;
                            }
                        }
                        else
                        {
                            IsBusy = false;
                            MessageBox.Show("No Data found");
                        }
                    }
                    else
                    {
                        // Any status other than 200 or 401 goes to the shared error handler.
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                }
            });

        }
        /// <summary>
        /// Repeats the load for the current ViewOption with whatever currentpage holds. If that is
        /// 1, the list is cleared and page 1 is fetched again.
        /// </summary>
        public void GetNextPage()
        {
            PopulateRecords(ViewOption);
        }
        /// <summary>
        /// Converts a view option into both the DateTime properties bound to the pickers and the
        /// request strings. Both ends are inclusive. For example, the week view goes back 6 days,
        /// so today plus the six days before make seven calendar days.
        /// </summary>
        private void SetStartEndDates(ViewOptions viewType)
        {
            switch (viewType)
            {
                case ViewOptions.DayView:
                    StartDate = DateTime.Now;
                    EndDate = DateTime.Now;
                    fromDate = DateTime.Now.ToString("yyyy-MM-dd");
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    IsDayViewSelected = true;
                    return;

                case ViewOptions.WeekView:
                    StartDate = DateTime.Now.AddDays(-6);
                    EndDate = DateTime.Now;
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDate = DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd");
                    IsWeekViewSelected = true;
                    return;

                // 30 days back gives a 31-day inclusive range.
                case ViewOptions.MonthView:
                    StartDate = DateTime.Now.AddDays(-30);
                    EndDate = DateTime.Now;
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDate = DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd");

                    IsMonthViewSelected = true;
                    return;

                // 364 days back gives a 365-day inclusive range ending today.
                case ViewOptions.YearView:
                    StartDate = DateTime.Now.AddDays(-364);
                    EndDate = DateTime.Now;
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDate = DateTime.Now.AddDays(-364).ToString("yyyy-MM-dd");
                    IsYearViewSelected = true;
                    return;
                // Keeps whatever the user picked and sets no view flag, so the flags OnFilter
                // cleared stay false.
                case ViewOptions.None:
                    toDate = EndDate.ToString("yyyy-MM-dd");
                    fromDate = StartDate.ToString("yyyy-MM-dd");
                    return;
                // Any other option falls back to today only.
                default:
                    StartDate = DateTime.Now;
                    EndDate = DateTime.Now;
                    fromDate = DateTime.Now.ToString("yyyy-MM-dd");
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    return;
            }
        }
        /// <summary>
        /// Restores first-page paging. It is called before each view change so that a filter's null
        /// page and size do not carry over.
        /// </summary>
        private void SetDefault()
        {
            currentpage = 1;
            pagesize = 50;

        }
        public ICommand ViewLoadedCommand { get; set; }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ICommand DayViewCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand MonthViewCommand { get; set; }
        public ICommand YearViewCommand { get; set; }
        public ICommand FilterCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand ExcelExportAllCommand { get; set; }
        /// <summary>
        /// Remembered so GetNextPage can reload with the same range. OnFilter does not change it.
        /// </summary>
        public ViewOptions ViewOption { get; set; }
        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        private string courseMembershipGroupType;
        public string CourseMembershipGroupType
        {
            get => courseMembershipGroupType; set
            {
                courseMembershipGroupType = value;
                RaisePropertyChanged("CourseMembershipGroupType");
            }
        }
        private string entityType;
        public string EntityType
        {
            get => entityType; set
            {
                entityType = value;
                RaisePropertyChanged("EntityType");
            }
        }

        private int? page;
        public int? Page
        {
            get { return page; }
            set
            {
                page = value;

                RaisePropertyChanged("Page");
            }
        }
        private int? pageSize;
        public int? PageSize
        {
            get { return pageSize; }
            set
            {
                pageSize = value;

                RaisePropertyChanged("PageSize");
            }
        }
        private ObservableCollection<MembershipLedger> membershipLedgerList;
        public ObservableCollection<MembershipLedger> MembershipLedgerList
        {
            get { return membershipLedgerList; }
            set { membershipLedgerList = value; RaisePropertyChanged("MembershipLedgerList"); }
        }
        /// <summary>
        /// Holds the full unpaged result used for the Excel export, separate from the displayed
        /// list.
        /// </summary>
        private ObservableCollection<MembershipLedger> collection;

        public ObservableCollection<MembershipLedger> Collection
        {
            get { return collection; }
            set { collection = value; RaisePropertyChanged("Collection"); }
        }
        /// <summary>
        /// Both counters start at 0 and are set to null while filter results are shown.
        /// </summary>
        private int? _totalPages = 0;
        public int? TotalPages
        {
            get { return _totalPages; }
            set
            {
                _totalPages = value;
                RaisePropertyChanged("TotalPages");
            }
        }
        private int? _currentPage = 0;
        public int? CurrentPage
        {
            get { return _currentPage; }
            set { _currentPage = value; RaisePropertyChanged("CurrentPage"); }
        }
        /// <summary>
        /// Set to true on every first-page load so the view can return to the top of the list.
        /// </summary>
        private bool _shouldScrollToTop;
        public bool ShouldScrollToTop
        {
            get { return _shouldScrollToTop; }
            set { _shouldScrollToTop = value; RaisePropertyChanged("ShouldScrollToTop"); }
        }
        private DateTime _startDate;
        public DateTime StartDate
        {
            get { return _startDate; }
            set { _startDate = value; RaisePropertyChanged("StartDate"); }
        }
        private DateTime _endDate;
        public DateTime EndDate
        {
            get { return _endDate; }
            set { _endDate = value; RaisePropertyChanged("EndDate"); }
        }
        private bool isDayViewSelected;

        public bool IsDayViewSelected
        {
            get => isDayViewSelected;
            set
            {
                isDayViewSelected = value;
                RaisePropertyChanged("IsDayViewSelected");
            }
        }
        private bool isWeekViewSelected;

        public bool IsWeekViewSelected
        {
            get => isWeekViewSelected;
            set
            {
                isWeekViewSelected = value;
                RaisePropertyChanged("IsWeekViewSelected");
            }
        }
        private bool isMonthViewSelected;
        public bool IsMonthViewSelected
        {
            get => isMonthViewSelected;
            set
            {
                isMonthViewSelected = value;
                RaisePropertyChanged("IsMonthViewSelected");
            }
        }
        private bool isYearViewSelected;
        public bool IsYearViewSelected
        {
            get => isYearViewSelected;
            set
            {
                isYearViewSelected = value;
                RaisePropertyChanged("IsYearViewSelected");
            }
        }
        /// <summary>
        /// Sends no page or page size, so the request covers every entry between fromDate and
        /// toDate as last set by a load.
        /// </summary>
        private void ExcelExportAll()
        {
            IsBusy = true;
            CourseMembershipGroupType = "self";
            EntityType = "";

            POSDataAccess.GetMembershipLedgerList(MembershipObject.ID, MembershipObject.CourseId, CourseMembershipGroupType, EntityType, null, null, fromDate, toDate, (xx) =>
            {
                IsBusy = true;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                }
                else
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        MembershipLedgerResponseBody response = JsonConvert.DeserializeObject<MembershipLedgerResponseBody>(xx.Content);
                        if (response.Status == 1)
                        {
                            if (response.Record != null)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // Each export replaces Collection with the latest result.
                                    Collection = new ObservableCollection<MembershipLedger>(response.Record.MembershipLedgers);

                                    if (Collection != null)
                                    {
                                        // Each entry is projected to five columns. CreatedAt is
                                        // converted to local time and formatted as day, short
                                        // month name, year and 12-hour time before the table is
                                        // written under the "Ledger History" titles with the date
                                        // range.
                                        ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(Collection.Select(x =>
                       new
                       {
                           x.Id,
                           CreatedAt = Convert.ToDateTime(x.CreatedAt).ToLocalTime().ToString("dd MMM yyyy, h:mm tt") ?? string.Empty,
                           x.Description,
                           x.Amount,
                           x.Balance
                       }).ToList()), "Ledger History", " LedgerHistory", "LedgerHistory", fromDate, toDate, false);
                                        IsBusy = false;
                                    }
                                }));
                            }
                        }
                        else
                        {
                            // A non-success status clears the busy flag and tells the user. A
                            // success with a null Record writes nothing.
                            IsBusy = false;
                            MessageBox.Show("No Data found");
                        }
                    }
                    else
                    {
                        // Unexpected HTTP statuses go to the same shared handler as the paged
                        // load.
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                }
            });
        }
    }
}
