/*
 * Backs a member activity report screen: it asks POSDataAccess.MemberActivities for the selected
 * course's ledger rows within a date range and search text. It shows those rows with an amount
 * total and paging data, and it can export them to Excel or open an order receipt. Each preset
 * button (day, week, month, year) and the custom filter sets ViewOption and the page field, then
 * calls LoadActivities, which turns ViewOption into concrete dates through SetStartEndDates before
 * sending the request. The FromDate and ToDate setters reset the shared ViewOption to None, so any
 * code that sets dates must set ViewOption after them.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Member;
using POSApp.Data.Repository;
using POSApp.Behaviours;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using POSApp.Models;
using POSApp.DialogWindows;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// MEF exports this view model with NonShared creation, so each import gets its own instance
    /// with its own filters and list.
    /// </summary>
    [Export(typeof(MemberActivityReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MemberActivityReportViewModel : ViewModelBase
    {
        #region Constructor
        /// <summary>
        /// MEF fills the imported EventAggregator only after construction, so the constructor just
        /// wires the commands.
        /// </summary>
        public MemberActivityReportViewModel()
        {
            InitializeCommonds();
        }
        #endregion


        #region Public Members
        
        /// <summary>
        /// Passed to each ReceiptPopupView opened from a ledger row.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        /// <summary>
        /// Runs OnViewLoaded, which sets up the initial week view and the first fetch.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }

        public ICommand DayViewCommand { get; set; }
        public ICommand MonthViewCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand YearViewCommand { get; set; }
        public ICommand FilterCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand ExportExcelCommand { get; set; }

        /// <summary>
        /// Takes the clicked MembershipLedger row as its command parameter.
        /// </summary>
        public ICommand OpenLedgerReceiptCommand { get; set; }

        

        /// <summary>
        /// Selects which date preset SetStartEndDates applies; None keeps FromDate and ToDate as
        /// entered. Setting either date resets this to None.
        /// </summary>
        public ViewOptions ViewOption { get; set; } 

        #endregion

        #region Properties
        /// <summary>
        /// Set true before each request and back to false once an OK reply has been applied or an
        /// error reply handled.
        /// </summary>
        private bool isBusy;
        public bool IsBusy
        {

            get { return isBusy; }
            set
            {
                isBusy = value;
                this.RaisePropertyChanged("IsBusy");
            }
        }
        /// <summary>
        /// LoadActivities fills this in place, clearing it for page 1 and appending otherwise, so
        /// the view stays bound to the instance OnViewLoaded creates.
        /// </summary>
        private ObservableCollection<MembershipLedger> membershipActivities;

        public ObservableCollection<MembershipLedger> MembershipActivities
        {
            get
            {
                return membershipActivities;
            }
            set
            {
                membershipActivities = value;
                this.RaisePropertyChanged("MembershipActivities");
            }
        }
        /// <summary>
        /// CurrentPage and TotalPages are copied from the server reply for display; the request
        /// itself is built from the page field.
        /// </summary>
        private long currentPage = 1;

        public long CurrentPage
        {
            get
            {
                return currentPage;
            }
            set
            {
                currentPage = value;
                this.RaisePropertyChanged("CurrentPage");
            }
        }
        /// <summary>
        /// Page number sent with each request; every command resets it to 1, and LoadActivities
        /// only clears the list when it equals 1.
        /// </summary>
        public int page = 1;
        /// <summary>
        /// LoadActivities sends a literal limit of 50 rather than this value.
        /// </summary>
        private long pageSize = 50;

        public long PageSize
        {
            get
            {
                return pageSize;
            }
            set
            {
                pageSize = value;
                this.RaisePropertyChanged("PageSize");
            }
        }
        private long totalPages;

        public long TotalPages
        {
            get
            {
                return totalPages;
            }
            set
            {
                totalPages = value;
                this.RaisePropertyChanged("TotalPages");
            }
        }
        private DateTime fromDate;

        public DateTime FromDate
        {
            get { return fromDate; }
            // Any assignment, including those made by SetStartEndDates, drops ViewOption to None,
            // which is why callers set ViewOption after the dates.
            set { fromDate = value;
                ViewOption = ViewOptions.None;
                this.RaisePropertyChanged("FromDate"); }
        }
        private DateTime toDate;

        public DateTime ToDate
        {
            get { return toDate; }
            set { toDate = value;
                ViewOption = ViewOptions.None;
                this.RaisePropertyChanged("ToDate"); }
        }

        /// <summary>
        /// The four selection flags drive the preset buttons; SetStartEndDates sets exactly one of
        /// them for each preset and clears all four for None.
        /// </summary>
        private bool isWeekSeleted;
        public bool IsWeekSelected
        {
            get { return isWeekSeleted; }
            set { isWeekSeleted = value; RaisePropertyChanged("IsWeekSelected"); }
        }

        private bool isDaySeleted;
        public bool IsDaySelected
        {
            get { return isDaySeleted; }
            set { isDaySeleted = value; RaisePropertyChanged("IsDaySelected"); }
        }

        private bool isMonthSeleted;
        public bool IsMonthSelected
        {
            get { return isMonthSeleted; }
            set { isMonthSeleted = value; RaisePropertyChanged("IsMonthSelected"); }
        }

        private bool isYearSeleted;
        public bool IsYearSelected
        {
            get { return isYearSeleted; }
            set { isYearSeleted = value; RaisePropertyChanged("IsYearSelected"); }
        }

        private string searchText;
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value; RaisePropertyChanged("SearchText");
            }
        }

        /// <summary>
        /// Taken from the server's Totals.Amount in the last OK reply rather than summed over the
        /// rows loaded here.
        /// </summary>
        private decimal amountTotals;
        public decimal AmountTotal
        {
            get { return amountTotals; }
            set
            {
                amountTotals = value; RaisePropertyChanged("AmountTotal");
            }
        }



        #endregion


        #region Private Methods
        private void InitializeCommonds()
        {
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            DayViewCommand = new DelegateCommand(OnDayView);
            WeekViewCommand = new DelegateCommand(OnWeekViewView);
            MonthViewCommand = new DelegateCommand(OnMonthView);
            YearViewCommand = new DelegateCommand(OnYearView);
            FilterCommand = new DelegateCommand(OnFilter);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            ExportExcelCommand = new DelegateCommand(OnExportExcel);
            OpenLedgerReceiptCommand = new DelegateCommand<MembershipLedger>(OnOpenLedgerReceipt);
        }

        /// <summary>
        /// Acts only when ShowReceipts is 0; any other value makes the command do nothing. A row
        /// with an OrderID opens a modal receipt for that order, and a row without one gets a
        /// message box instead.
        /// </summary>
        private void OnOpenLedgerReceipt(MembershipLedger membershipLedger)
        {
            if (ApplicationData.Instance.ShowReceipts == 0)
            {
                if(membershipLedger.OrderID != null)
                {
                    var receiptPopupView = new ReceiptPopupView(membershipLedger.OrderID.GetValueOrDefault(), EventAggregator);
                    receiptPopupView.ShowDialog();
                    return;
                }
                MessageBox.Show("This Order does not associate Ledger.");
               
            }
        }

        /// <summary>
        /// Sends the same course, dates, page and trimmed search text as LoadActivities, but with
        /// no limit, and writes the returned rows to an Excel sheet instead of the list. An
        /// Unauthorized reply logs the user out; any other status except OK clears IsBusy and shows
        /// the generic error message.
        /// </summary>
        private void OnExportExcel()
        {
            IsBusy = true;
            POSDataAccess.MemberActivities((new { courseId = ApplicationData.Instance.SelectedCourse.ID, fromDate = this.FromDate.ToString("yyyy-MM-dd"), 
                toDate = this.ToDate.ToString("yyyy-MM-dd"), page = this.page, exportToExcel = false, searchText = string.IsNullOrEmpty(SearchText) ? string.Empty : SearchText.Trim() }),
                 (x) =>
                 {
                     if (x.StatusCode == HttpStatusCode.Unauthorized)
                     {
                         LogoutonUnAuthorizedAccess();
                         return;
                     }
                     if (x.StatusCode == HttpStatusCode.OK)
                     {
                         Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                         {
                             var ret = Newtonsoft.Json.JsonConvert.DeserializeObject<MembershipLedgerResponseBody>(x.Content);
                             ObservableCollection<MembershipLedger> membershipActivities = new ObservableCollection<MembershipLedger>(ret.Record.MembershipLedgers);
                             if (membershipActivities != null)
                             {
                                 // Each row is flattened to membership id, member name,
                                 // description, creation time and amount. The creation time is
                                 // converted to local time and formatted as day, short month name,
                                 // year, then a 12-hour time with AM or PM; a missing CreatedAt
                                 // becomes null.
                                 ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility
                                                         .ConvertToDataTable(membershipActivities.Select(y => new { MemberShipId = y.CourseMembership.MemberShipId, MemberName = y.CourseMembership.Name, Description = y.Description,
                                                             CreatedAt = y.CreatedAt.HasValue ? y.CreatedAt.GetValueOrDefault().ToLocalTime().ToString("dd MMM yyyy, h:mm tt") : null,
                                                         Amount = y.Amount}).ToList())
                                                          , "Members Activity Report",
                                                          "MembersActivityReport", "MembersActivityReport", this.FromDate.ToString(), this.ToDate.ToString(), false, null);
                             }
                             // Cleared inside the dispatcher call, so the screen stays busy until
                             // the file has been written.
                             IsBusy = false;
                         }));
                         return;
                     }
                     IsBusy = false;
                     HandleUnprocessableResponseErrorMessage(true, null);
                 });
        }

        /// <summary>
        /// Returns the screen to its loaded state: empty search, first page and the week preset,
        /// then reloads.
        /// </summary>
        private void OnClearSearch()
        {
            
            SearchText = string.Empty;
            page = 1;
            IsWeekSelected = true;
            ViewOption = ViewOptions.WeekView;
            LoadActivities();
        }

        private void OnFilter()
        {
            // Stops before any request when the start date is later than the end date; equal dates
            // pass. Convert.ToDateTime on a DateTime returns it unchanged.
            if (Convert.ToDateTime(fromDate) > Convert.ToDateTime(toDate))
            {
                MessageBox.Show("Start Date should be less than End Date", "Fenvoria");
                return;
            }
            page = 1;
            // None makes SetStartEndDates keep the typed dates instead of replacing them with a
            // preset range.
            ViewOption = ViewOptions.None;
            IsWeekSelected = false;
            LoadActivities();
        }

        private void OnYearView()
        {
            // The preset handlers only pick a ViewOption; SetStartEndDates, called from
            // LoadActivities, computes the dates and button flags.
            page = 1;
            ViewOption = ViewOptions.YearView;
            LoadActivities();
        }

        private void OnMonthView()
        {
            page = 1;
            ViewOption = ViewOptions.MonthView;
            LoadActivities();
        }

        private void OnWeekViewView()
        {
            page = 1;
            ViewOption = ViewOptions.WeekView;
            LoadActivities();
        }

        private void OnDayView()
        {
            page = 1;
            ViewOption = ViewOptions.DayView;
            LoadActivities();
        }

        private void OnViewLoaded()
        {
           
            page = 1;

            IsWeekSelected = true;
            // Setting the dates resets ViewOption to None, so WeekView has to be assigned after
            // them; SetStartEndDates then recomputes the same week with the time of day removed.
            FromDate = DateTime.Now.AddDays(-6);
            ToDate = DateTime.Now;
            ViewOption = ViewOptions.WeekView;
            // LoadActivities clears and appends to the existing collection rather than replacing
            // it, so it has to exist before the first load.
            MembershipActivities = new ObservableCollection<MembershipLedger>();
            LoadActivities();
        }

        public void LoadActivities()
        {
           
            // Page 1 starts a new result set, so old rows are dropped; later pages are appended
            // below the rows already shown.
            if (this.page == 1)
            {
                if (this.MembershipActivities != null)
                    this.MembershipActivities.Clear();
            }
            // Runs before the request so the dates sent match the chosen preset.
            SetStartEndDates(ViewOption);
            IsBusy = true;
           
            POSDataAccess.MemberActivities((new { courseId = ApplicationData.Instance.SelectedCourse.ID, fromDate = this.FromDate.ToString("yyyy-MM-dd"), toDate = this.ToDate.ToString("yyyy-MM-dd"), page = this.page, limit = 50, exportToExcel = true, searchText = string.IsNullOrEmpty(SearchText) ? string.Empty : SearchText.Trim() }),
                 (x) =>
                 {
                     // Unauthorized logs the user out and leaves the rest of the reply unread.
                     if (x.StatusCode == HttpStatusCode.Unauthorized)
                     {
                         LogoutonUnAuthorizedAccess();
                         return;
                     }
                     if (x.StatusCode == HttpStatusCode.OK)
                     {
                         // Collection and property updates are posted to the application
                         // dispatcher so the bound view is changed on its own thread.
                         Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                         {
                             var ret = Newtonsoft.Json.JsonConvert.DeserializeObject<MembershipLedgerResponseBody>(x.Content);
                             // Appends the page's ledgers, then replaces the total and paging
                             // values with the server's figures.
                             MembershipActivities.AddRange(ret.Record.MembershipLedgers);
                             AmountTotal = ret.Totals.Amount;
                             CurrentPage = ret.Page;
                             TotalPages = ret.TotalPages;
                             IsBusy = false;
                         }));
                         return;
                     }
                     IsBusy = false;
                     HandleUnprocessableResponseErrorMessage(true, null);
                 });
        }
        /// <summary>
        /// Turns a ViewOption into concrete dates and button flags. Each preset ends today and
        /// counts back inclusively: week spans 7 days through AddDays(-6), month 30 and year 365,
        /// so if today is the 10th the week runs from the 4th to the 10th. Formatting to yyyy-MM-dd
        /// and parsing back drops the time of day, leaving both dates at midnight.
        /// </summary>
        private void SetStartEndDates(ViewOptions viewType)
        {
            switch (viewType)
            {
                case ViewOptions.DayView:
                    IsYearSelected = false;
                    IsDaySelected = true;
                    IsWeekSelected = false;
                    IsMonthSelected = false;
                    var toDay = DateTime.Now.ToString("yyyy-MM-dd");
                    var fromDay = DateTime.Now.ToString("yyyy-MM-dd");
                    FromDate = Convert.ToDateTime(fromDay);
                    ToDate = Convert.ToDateTime(toDay);
                    // Re-assigned because the FromDate and ToDate setters just reset ViewOption to
                    // None.
                    this.ViewOption = viewType;
                    break;
                case ViewOptions.WeekView:
                    IsWeekSelected = true;
                    IsYearSelected = false;
                    IsDaySelected = false;
                    IsMonthSelected = false;
                    var toWeek = DateTime.Now.ToString("yyyy-MM-dd");
                    var fromWeek = DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd");
                    FromDate = Convert.ToDateTime(fromWeek);
                    ToDate = Convert.ToDateTime(toWeek);
                    this.ViewOption = viewType;
                    break;
                case ViewOptions.MonthView:
                    IsYearSelected = false;
                    IsDaySelected = false;
                    IsWeekSelected = false;
                    IsMonthSelected = true;
                    var toMonth = DateTime.Now.ToString("yyyy-MM-dd");
                    var fromMonth = DateTime.Now.AddDays(-29).ToString("yyyy-MM-dd");
                    FromDate = Convert.ToDateTime(fromMonth);
                    ToDate = Convert.ToDateTime(toMonth);
                    this.ViewOption = viewType;
                    break;
                case ViewOptions.YearView:
                    IsYearSelected = true;
                    IsDaySelected = false;
                    IsWeekSelected = false;
                    IsMonthSelected = false;
                    var toYear = DateTime.Now.ToString("yyyy-MM-dd");
                    var fromYear = DateTime.Now.AddDays(-364).ToString("yyyy-MM-dd");
                    FromDate = Convert.ToDateTime(fromYear);
                    ToDate = Convert.ToDateTime(toYear);
                    this.ViewOption = viewType;
                    break;
                // Keeps the user's own dates and only removes their time of day.
                case ViewOptions.None:
                    IsYearSelected = false;
                    IsDaySelected = false;
                    IsWeekSelected = false;
                    IsMonthSelected = false;
                    var toDate = ToDate.ToString("yyyy-MM-dd");
                    var fromDate = FromDate.ToString("yyyy-MM-dd");
                    FromDate = Convert.ToDateTime(fromDate);
                    ToDate = Convert.ToDateTime(toDate);
                    this.ViewOption = viewType;
                    break;
                // Any other enum value lights the week button but uses today alone as the range.
                default:
                    IsWeekSelected = true;
                    IsYearSelected = false;
                    IsDaySelected = false;
                    IsMonthSelected = false;
                    var toWeekDefault = DateTime.Now.ToString("yyyy-MM-dd");
                    var fromWeekDefault = DateTime.Now.ToString("yyyy-MM-dd");
                    FromDate = Convert.ToDateTime(fromWeekDefault);
                    ToDate = Convert.ToDateTime(toWeekDefault);
                    this.ViewOption = viewType;
                    break;
            }
        }

       
        #endregion

    }
}
