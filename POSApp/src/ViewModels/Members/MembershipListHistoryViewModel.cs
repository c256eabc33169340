/*
 * Loads a selected membership's order history from the server for a date range, page by page, and
 * can export the loaded rows to an Excel workbook. The constructor stores the membership and a
 * period flag, then builds the commands. The period commands, the filter and the clear-search
 * command all set paging and date state and call PopulateRecords, which turns the period into date
 * strings through SetStartEndDates and requests one page. The response callback appends orders to
 * OrderDetailList on the UI dispatcher and records page numbers, and GetNextPage reuses the flags
 * and currentpage to fetch more. The export command flattens OrderDetailList into a table and
 * hands it to WriteDataTableToExcel, which saves the workbook in the user's Downloads folder.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Win32;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using Excel=Microsoft.Office.Interop.Excel;

namespace POSApp.ViewModels.Members
{
    /// <summary>
    /// Exported to MEF under its own concrete type, so importers must ask for
    /// MembershipListHistoryViewModel rather than ViewModelBase.
    /// </summary>
    [Export(typeof(MembershipListHistoryViewModel))]
    public class MembershipListHistoryViewModel:ViewModelBase
    {
        private POSApp.Data.DataModels.Settings.Membership data;
        private string viewType;

        /// <summary>
        /// MEF sets this import after the importing constructor has run, so it cannot be used
        /// inside the constructor.
        /// </summary>
        [Import]
        public IRegionManager RegionManager
        {
            get;
            set;
        }

        [Import]
        public IServiceLocator ServiceLocator
        {
            get;
            set;
        }

        [Import]
        public IEventAggregator EventAggregator
        {
            get;
            set;
        }
        /// <summary>
        /// Sent as pageSize in every history request. Each period command and OnClearSearch reset
        /// it to 50, and OnFilter sets it to null.
        /// </summary>
        public Nullable<int> pagesize = 50;
        #region Public Properties

        /// <summary>
        /// The page number actually sent to the server. It is separate from CurrentPage, which is
        /// the bound display value. PopulateRecords clears the list only when this equals 1. A null
        /// value compares unequal to 1, so null or any later page appends to the existing rows.
        /// </summary>
        public Nullable<int> currentpage = 1;

        private Nullable<int> currentPage;
        /// <summary>
        /// Display copy of the page the server last returned. It stays null while a filtered search
        /// is showing.
        /// </summary>
        public Nullable<int> CurrentPage
        {
            get
            {
                return currentPage;
            }
            set
            {
                currentPage = value;
                RaisePropertyChanged("CurrentPage");
            }
        }
        private Nullable<int> totalPages;
        /// <summary>
        /// Taken from response.TotalPages after a paged load and nulled for search results. This
        /// class does not use it to stop paging.
        /// </summary>
        public Nullable<int> TotalPages
        {
            get
            {
                return totalPages;
            }
            set
            {
                totalPages = value;
                RaisePropertyChanged("TotalPages");
            }
        }
        private bool isBusy;
        /// <summary>
        /// Set at the start of PopulateRecords. Every branch of the response callback clears it, as
        /// does the branch with no selected membership. On the success path it is cleared inside
        /// the dispatched append.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }

            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// Set by OnFilter and cleared only by a later response that carries orders. A failed or
        /// empty response leaves it true, so the next response with orders also keeps the page
        /// numbers null.
        /// </summary>
        private bool IsSearchModeOn;

        private string searchText;

        /// <summary>
        /// Not part of the request object. Only OnClearSearch and OnFilter assign it.
        /// </summary>
        public string SearchText
        {
            get
            {
                return searchText;
            }
            set
            {
                searchText = value;
                RaisePropertyChanged("SearchText");
            }
        }


        private DateTime _startDate;
        /// <summary>
        /// Bound range. SetStartEndDates overwrites StartDate and EndDate for every period view,
        /// including their time of day from DateTime.Now. Only ViewOptions.None reads the values
        /// the user picked.
        /// </summary>
        public DateTime StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                _startDate = value;
                RaisePropertyChanged("StartDate");
            }
        }
        private DateTime _endDate;
        public DateTime EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                _endDate = value;
                RaisePropertyChanged("EndDate");
            }
        }
        /// <summary>
        /// The request's date strings. OnFilter first fills them with ToShortDateString, but
        /// PopulateRecords always runs SetStartEndDates afterwards, which replaces them with
        /// yyyy-MM-dd text before the request is built.
        /// </summary>
        private string fromDate;
        private string toDate;


        private POSApp.Data.DataModels.Settings.Membership selectedMemberView;
        /// <summary>
        /// The membership whose history is loaded. When it is null, PopulateRecords sends no
        /// request.
        /// </summary>
        public POSApp.Data.DataModels.Settings.Membership SelectedMemberView
        {
            get
            {
                return selectedMemberView;
            }
            set
            {
                selectedMemberView = value;
                RaisePropertyChanged("SelectedMemberView");
            }
        }
        private bool isDayViewSelected;
        /// <summary>
        /// The four period flags are read by GetNextPage in the order Day, Week, Month, Year. Only
        /// OnFilter clears them, all together.
        /// </summary>
        public bool IsDayViewSelected
        {
            get
            {
                return isDayViewSelected;
            }
            set
            {
                isDayViewSelected = value;
                RaisePropertyChanged("IsDayViewSelected");
            }
        }
        private bool isWeekViewSelected;
        public bool IsWeekViewSelected
        {
            get
            {
                return isWeekViewSelected;
            }
            set
            {
                isWeekViewSelected = value;
                RaisePropertyChanged("IsWeekViewSelected");
            }
        }
        private bool isMonthViewSelected;
        public bool IsMonthViewSelected
        {
            get
            {
                return isMonthViewSelected;
            }
            set
            {
                isMonthViewSelected = value;
                RaisePropertyChanged("IsMonthViewSelected");
            }
        }
        private bool isYearViewSelected;
        public bool IsYearViewSelected
        {
            get
            {
                return isYearViewSelected;
            }
            set
            {
                isYearViewSelected = value;
                RaisePropertyChanged("IsYearViewSelected");
            }
        }

        private ObservableCollection<POSApp.Data.DataModels.CustomerOrder> orderDetailList;
        /// <summary>
        /// Null means the next batch starts a fresh collection. The callback creates the collection
        /// on the UI thread when the first batch arrives. Export reads whatever pages have been
        /// loaded so far.
        /// </summary>
        public ObservableCollection<POSApp.Data.DataModels.CustomerOrder> OrderDetailList
        {
            get
            {
                return orderDetailList;
            }
            set
            {
                orderDetailList = value;
                RaisePropertyChanged("OrderDetailList");
            }
        }

   
        private ObservableCollection<POSApp.Data.DataModels.Report.EventPayment> eventPaymentList;
        public ObservableCollection<POSApp.Data.DataModels.Report.EventPayment> EventPaymentList
        {
            get
            {
                return eventPaymentList;
            }
            set
            {
                eventPaymentList = value;
                RaisePropertyChanged("EventPaymentList");
            }
        }


        private List<ActionStatus> _ActionStatusList;
        /// <summary>
        /// Fixed list of six row actions, filled once by PopulateStatusData.
        /// </summary>
        public List<ActionStatus> ActionStatusList
        {
            get
            {
                return _ActionStatusList;
            }
            set
            {
                _ActionStatusList = value;
                RaisePropertyChanged("ActionStatusList");
            }
        }
        private List<int> _DisplayRecordList;
        /// <summary>
        /// The choices here are 10, 20 and 30, but the request size in this class stays at the
        /// pagesize field.
        /// </summary>
        public List<int> DisplayRecordList
        {
            get
            {
                return _DisplayRecordList;
            }
            set
            {
                _DisplayRecordList = value;
                RaisePropertyChanged("DisplayRecordList");
            }
        }
        private bool _shouldScrollToTop = false;
        /// <summary>
        /// The setter does not compare values, so repeated true assignments still raise
        /// PropertyChanged. This class only ever sets it to true, when page 1 is loaded.
        /// </summary>
        public bool ShouldScrollToTop
        {
            get => _shouldScrollToTop;
            set
            {
                _shouldScrollToTop = value;
                RaisePropertyChanged("ShouldScrollToTop");
            }
        }

        private ObservableCollection<CustomerOrder> collection;

        public ObservableCollection<CustomerOrder> Collection
        {
            get { return collection; }
            set
            {
                collection = value;
                RaisePropertyChanged("Collection");
            }
        }

        #endregion Public Properties

        #region ICommands

        /// <summary>
        /// Wired to OnViewLoaded. The constructor does not load data, so the first request waits
        /// for this command.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }


        public ICommand DayViewCommand { get; set; }
        public ICommand MonthViewCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand YearViewCommand { get; set; }
        public ICommand FilterCommand { get; set; }

        public ICommand ClearSearchCommand { get; set; }
        public ICommand ExportAllMembershipHistoryCommand { get; set; }      


        /// <summary>
        /// Records the last period button pressed. GetNextPage ignores it and derives the period
        /// from the Is*ViewSelected flags instead.
        /// </summary>
        public ViewOptions ViewOption { get; set; }

        /// <summary>
        /// The constructor's viewType string, passed on by OnViewLoaded to OnClearSearch.
        /// </summary>
        public string Type { get; set; }



        #endregion

        
        /// <summary>
        /// Only the exact strings "Day", "Week", "Month" and "Year" set a flag. Any other value
        /// leaves all four flags false, so GetNextPage would use ViewOptions.None until a period is
        /// chosen.
        /// </summary>
        [ImportingConstructor]
        public MembershipListHistoryViewModel(POSApp.Data.DataModels.Settings.Membership data, string viewType)
        {
            this.Type = viewType;
            
            this.SelectedMemberView = data;
            switch (viewType)
            {
                case "Day":
                    IsDayViewSelected = true;
                    break;
                case "Week":
                    IsWeekViewSelected = true;
                    break;
                case "Month":
                    IsMonthViewSelected = true;
                    break;
                case "Year":
                    IsYearViewSelected = true;
                    break;
                default:
                    break;
            }
            InitCommand();

            PopulateStatusData();

        }
        #region Methods

        /// <summary>
        /// First load when the view appears. OnClearSearch ignores the string it receives, so this
        /// always starts with the year view.
        /// </summary>
        private void OnViewLoaded()
        {
            var viewType = Type;
            OnClearSearch(viewType);
        }

        /// <summary>
        /// ClearSearchCommand is the generic string form, so its command parameter arrives as
        /// OnClearSearch's argument. The other commands take no parameter.
        /// </summary>
        private void InitCommand()
        {

            ViewLoadedCommand = new DelegateCommand(this.OnViewLoaded);
            DayViewCommand = new DelegateCommand(OnDayView);
            WeekViewCommand = new DelegateCommand(OnWeekViewView);
            MonthViewCommand = new DelegateCommand(OnMonthView);
            YearViewCommand = new DelegateCommand(OnYearView);
            FilterCommand = new DelegateCommand(OnFilter);
            ClearSearchCommand = new DelegateCommand<string>(this.OnClearSearch);
            ExportAllMembershipHistoryCommand = new DelegateCommand(ExportAllMembershipHistory);
            

        }
        /// <summary>
        /// Resets to page 1 with 50 rows and a null list, then loads the last 365 days. Other
        /// period flags are not cleared. If the constructor set IsDayViewSelected, for example,
        /// GetNextPage would later page through the day range, because Day is checked first.
        /// IsSearchModeOn is also left unchanged.
        /// </summary>
        private void OnClearSearch(string viewType)
        {
            SearchText = string.Empty;
            currentpage = 1;
            pagesize = 50;
            OrderDetailList = null;
            IsYearViewSelected = true;
            this.PopulateRecords(ViewOptions.YearView);
            IsYearViewSelected = true;

        }
        /// <summary>
        /// Search mode requests every matching row in one call by nulling the page and page size.
        /// The period flags are cleared, so ViewOptions.None sends StartDate and EndDate as chosen.
        /// When both dates are today the day view is forced.
        /// </summary>
        private void OnFilter()
        {
            fromDate = StartDate.ToShortDateString();
            toDate = EndDate.ToShortDateString();
            // currentpage becomes null below, so PopulateRecords will not clear the list itself.
            // The list is dropped here instead.
            OrderDetailList = null;
            IsSearchModeOn = true;
            CurrentPage = null;
            currentpage = null;
            pagesize = null;
            TotalPages = null;
            this.SearchText = SearchText;
            IsDayViewSelected = IsWeekViewSelected = IsMonthViewSelected = IsYearViewSelected = false;
            var viewOption = (IsDayViewSelected) ? ViewOptions.DayView :
            (IsWeekViewSelected) ? ViewOptions.WeekView :
            (IsMonthViewSelected) ? ViewOptions.MonthView :
            (IsYearViewSelected) ? ViewOptions.YearView : ViewOptions.None;

            // DateTime.Today is midnight, so this matches only dates whose time part is zero.
            // After a period view, StartDate carries the time from DateTime.Now, for example today
            // at 14:05. That fails the test and takes the None path, which still sends today's
            // date in both strings.
            if (StartDate == DateTime.Today && EndDate == DateTime.Today)
            {
                this.PopulateRecords(ViewOptions.DayView);
            }
            else
            {
                this.PopulateRecords(viewOption);
            }
        }
        /// <summary>
        /// Each period button restarts paging at page 1 with 50 rows per page. It does not clear
        /// the other Is*ViewSelected flags, so the first true flag in the order Day, Week, Month,
        /// Year decides later paging calls.
        /// </summary>
        private void OnDayView()
        {
            // Nothing compares ViewOption with the flags. Only this flag is set, and later paging
            // obeys the Day, Week, Month, Year order.
            ViewOption = ViewOptions.DayView;
            IsDayViewSelected = true;
            currentpage = 1;
            pagesize = 50;            
            this.PopulateRecords(ViewOption);           
        }
      

        /// <summary>
        /// Same steps as OnDayView for the seven-day range. The order of the pagesize and
        /// currentpage assignments has no effect because neither is read until PopulateRecords
        /// runs.
        /// </summary>
        private void OnWeekViewView()
        {
            ViewOption = ViewOptions.WeekView;
            IsWeekViewSelected = true;
            pagesize = 50;
            currentpage = 1;
            this.PopulateRecords(ViewOption);
        }


        private void OnMonthView()
        {
            ViewOption = ViewOptions.MonthView;
            IsMonthViewSelected = true;
            currentpage = 1;
            pagesize = 50;
            this.PopulateRecords(ViewOption);
        }



        private void OnYearView()
        {
            ViewOption = ViewOptions.YearView;
            IsYearViewSelected = true;
            currentpage = 1;
            pagesize = 50;
            this.PopulateRecords(ViewOption);
           
        }
        
        /// <summary>
        /// Public because GetNextPage and outside callers reuse it. The range comes from
        /// SetStartEndDates, and the page and size come from the currentpage and pagesize fields as
        /// they stand. When currentpage is 1, the old rows are dropped and the view is asked to
        /// scroll up before the request is sent.
        /// </summary>
        public void PopulateRecords(ViewOptions viewType)
        {
            IsBusy =true;
            SetStartEndDates(viewType);
           
            if (this.SelectedMemberView != null)
            {
                if (currentpage == 1)
                {
                    OrderDetailList = null;
                    ShouldScrollToTop = true;
                }
            // The callback receives the HTTP response (xx). Its status code decides between
            // logout, parsing, or the shared error handler.
            POSDataAccess.GetMembershipHistory(
                        new
                        {
                            clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                            membershipId =this.SelectedMemberView.MemberShipId,
                            fromDate,
                            toDate,
                            page = currentpage,
                            pageSize = pagesize
                    }
                    , (xx) =>
                     {
                         // A 401 clears IsBusy, logs the user out and returns.
                         if (xx.StatusCode == HttpStatusCode.Unauthorized)
                         {
                             IsBusy = false;
                             this.LogoutonUnAuthorizedAccess();
                             return;
                         }
                         else if (xx.StatusCode == HttpStatusCode.OK)
                         {
                             var response = JsonConvert.DeserializeObject<MembershipHistoryResponseBody>(xx.Content);
                             // A status other than 1 means the server refused the request, and its
                             // message is shown. A status of 1 with null Orders only clears
                             // IsBusy.
                             if (response.Status == 1)
                             {
                                 if (response.Record.Orders != null)
                                 {
                                     // BeginInvoke queues the append on the UI thread and returns
                                     // at once. The page fields below are therefore updated before
                                     // the new rows appear in the list.
                                     Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                           {
                               IsBusy = false;
                               if (OrderDetailList == null)
                                   OrderDetailList = new ObservableCollection<CustomerOrder>();

                               // Appends this batch after the rows left by earlier pages. Only a
                               // null list, set by a page-1 load, OnFilter or OnClearSearch,
                               // starts over.
                               OrderDetailList.AddRange(response.Record.Orders.ToList());
                           }), System.Array.Empty<object>());

                                     if (IsSearchModeOn)
                                     {
                                         CurrentPage = null;
                                         TotalPages = null;
                                         IsSearchModeOn = false;
                                     }
                                     else
                                     {
                                         // GetNextPage sends currentpage as it stands. After this
                                         // assignment it equals the page just loaded, not the
                                         // following one; the window's scroll handler advances it
                                         // before calling GetNextPage.
                                         currentpage = (CurrentPage = response.Page);
                                         TotalPages = response.TotalPages;
                                     }


                                 }
                                 else
                                     IsBusy = false;
                             }
                             else
                             {
                                 IsBusy = false;
                                 System.Windows.MessageBox.Show(response.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);

                             }
                         }
                         else
                         {
                             // Any status other than 200 or 401 is passed to the shared error
                             // handler. IsBusy is cleared first.
                             IsBusy = false;
                             HandleUnprocessableResponseErrorMessage();
                         }
                     }
                );
            }
            else
            {
                // Reassigning null raises a change notification, and IsBusy is cleared without any
                // request being sent.
                SelectedMemberView = null;
                IsBusy = false;
            }
        }
        /// <summary>
        /// Called once from the constructor to fill the two fixed picker lists.
        /// </summary>
        public void PopulateStatusData()
        {
            List<ActionStatus> statusList = new List<ActionStatus>();
            statusList.Add(new ActionStatus() { Id = 1, Action = "Edit Status" });
            statusList.Add(new ActionStatus() { Id = 2, Action = "Payments" });
            statusList.Add(new ActionStatus() { Id = 3, Action = "Invoice" });
            statusList.Add(new ActionStatus() { Id = 4, Action = "Receipt" });
            statusList.Add(new ActionStatus() { Id = 5, Action = "Void" });
            statusList.Add(new ActionStatus() { Id = 6, Action = "Delete" });
            ActionStatusList = statusList;

            List<int> recordList = new List<int> { 10, 20, 30 };
            DisplayRecordList = recordList;
        }
        /// <summary>
        /// Method to Set Start and End Dates on the view basis on the Day, Week, Month or Year
        /// </summary>
        private void SetStartEndDates(ViewOptions viewType)
        {

            // Worked ranges, counting today and both ends: Week goes from 6 days back to today, 7
            // days in all. Month goes from 30 days back, 31 days. Year goes from 364 days back,
            // 365 days. For example, if today is the 10th, the week view sends the 4th through the
            // 10th.
            switch (viewType)
            {
                case ViewOptions.DayView:
                    {
                        this.StartDate = DateTime.Now;
                        this.EndDate = DateTime.Now;

                        fromDate = DateTime.Now.ToString("yyyy-MM-dd");
                        toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    }
                    break;
                case ViewOptions.WeekView:
                    {
                        this.StartDate = DateTime.Now.AddDays(-6);
                        this.EndDate = DateTime.Now;

                        toDate = DateTime.Now.ToString("yyyy-MM-dd");
                        fromDate = DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd");
                    }
                    break;
                case ViewOptions.MonthView:
                    {
                        this.StartDate = DateTime.Now.AddDays(-30);
                        this.EndDate = DateTime.Now;

                        toDate = DateTime.Now.ToString("yyyy-MM-dd");
                        fromDate = DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd");
                    }
                    break;
                case ViewOptions.YearView:
                    {
                        this.StartDate = DateTime.Now.AddDays(-364);
                        this.EndDate = DateTime.Now;

                        toDate = DateTime.Now.ToString("yyyy-MM-dd");
                        fromDate = DateTime.Now.AddDays(-364).ToString("yyyy-MM-dd");
                    }
                    break;
                // None leaves StartDate and EndDate as the user set them and only formats them
                // into the request strings.
                case ViewOptions.None:
                    {
                        toDate = EndDate.ToString("yyyy-MM-dd");
                        fromDate = StartDate.ToString("yyyy-MM-dd");
                    }
                    break;
                // Any other ViewOptions value falls back to today only, like the day view.
                default:
                    {
                        this.StartDate = DateTime.Now;
                        this.EndDate = DateTime.Now;
                        fromDate = DateTime.Now.ToString("yyyy-MM-dd");
                        toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    }
                    break;
            }

        }

        /// <summary>
        /// Public entry for loading more rows. The period comes from the first true flag. If both
        /// Week and Year are true, for example, the week range is sent. The dates are recomputed
        /// from DateTime.Now on every call.
        /// </summary>
        public void GetNextPage()
        {
            var viewType = (IsDayViewSelected) ? ViewOptions.DayView :
                 (IsWeekViewSelected) ? ViewOptions.WeekView :
                 (IsMonthViewSelected) ? ViewOptions.MonthView :
                 (IsYearViewSelected) ? ViewOptions.YearView : ViewOptions.None;
            this.PopulateRecords(viewType);
        }

        /// <summary>
        /// Exports only the rows loaded so far. When OrderDetailList is null, it does nothing. The
        /// bool result of WriteDataTableToExcel is not checked.
        /// </summary>
        private void ExportAllMembershipHistory()
        {
          

            if (OrderDetailList != null)
            {
                // GolferId is "C" plus CustomerId when one is present, otherwise "G" plus
                // GolferID. Customer_ always puts a space between the names, so a record with no
                // names gives a single space. The sheet styles columns by position: 7 to 10 are
                // formatted as numbers and 9 is red. In the declared order here, those columns are
                // Subtotal through GrandTotal, with RefundTotal ninth. Reordering these properties
                // therefore moves that styling.
                WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(OrderDetailList.Select(historyRecord =>
                new
                {
                    OrderNumber = historyRecord.ID ?? null,
                    DateTime = string.IsNullOrEmpty(historyRecord.OrderDate) ?
                        string.Empty :
                        Convert.ToDateTime(historyRecord.OrderDate).ToLocalTime()
                        .ToString("dd MMM yyyy, h:mm tt"),
                    GolferId = !string.IsNullOrEmpty(historyRecord.CustomerId) ? "C" + historyRecord.CustomerId : "G" + historyRecord.GolferID,
                    Customer_ = ((!string.IsNullOrEmpty(historyRecord.User.FirstName)) ? historyRecord.User.FirstName : string.Empty) + " " +
                                  ((!string.IsNullOrEmpty(historyRecord.User.LastName)) ? historyRecord.User.LastName : string.Empty),
                    Email = historyRecord.User.Email ?? string.Empty,
                    Phone = historyRecord.User.MobileNo ?? string.Empty,
                    Subtotal = historyRecord.Subtotal ?? null,
                    TaxAmount = historyRecord.TaxAmount ?? null,
                    RefundTotal = historyRecord.RefundTotal ?? null,
                    GrandTotal = historyRecord.GrandTotal ?? null,
                    Payment = (!string.IsNullOrEmpty(historyRecord.PaymentType)) ? historyRecord.PaymentType : string.Empty,
                    OrderStatus = (!string.IsNullOrEmpty(historyRecord.Status)) ? historyRecord.Status : string.Empty,
                    PaymentStatus = (!string.IsNullOrEmpty(historyRecord.PaymentStatus)) ? historyRecord.PaymentStatus : string.Empty,

                }).ToList()), "Membership History", "MembershipHistory", "MembershipHistory", StartDate.ToString(), EndDate.ToString());
            }
        }
        /// <summary>
        /// Builds a new, hidden Excel instance, writes a report header and the table, and saves as
        /// .xls. On success it leaves Excel running and shows it to the user, returning true. On
        /// any exception it quits Excel if one was started and returns false. The finally block
        /// only drops the local references.
        /// </summary>
        public static bool WriteDataTableToExcel(DataTable dataTable, string worksheetName, string saveAsLocation, String ReporType, string fromDate, string toDate)
        {
            Excel.Application excel = null;
            Excel.Workbook excelWorkBook;
            Excel.Worksheet excelWorkSheet;
            Excel.Range excelCellrange;

            try
            {
                // Start Excel and get Application object.
                excel = new Excel.Application();

                excel.Visible = false;
                excel.DisplayAlerts = false;

                // Creation a new Workbook
                excelWorkBook = excel.Workbooks.Add(System.Type.Missing);

                // Workk sheet
                excelWorkSheet = (Excel.Worksheet)excelWorkBook.ActiveSheet;
                excelWorkSheet.Name = worksheetName;

                // Report header
                int i = 1;

                {
                    excelWorkSheet.Cells[i, 1].Font.Bold = true;
                    // Row layout: club name in row 1, address in row 2, generation time in row 3,
                    // blank row 4, title in row 5, From in row 6, To in row 7, blank row 8, column
                    // headers in row 9, and data from row 10.
                    excelWorkSheet.Cells[i, 1] = ApplicationData.Instance.SelectedCourse.Club.ClubName;
                }
                i++;
                excelWorkSheet.Cells[i, 1] = ApplicationData.Instance.SelectedCourse.Club.Address;
                i++;
                excelWorkSheet.Cells[i, 1] = "Report Generated At";
                excelWorkSheet.Cells[i, 2] = Convert.ToDateTime(DateTime.Now).ToString("MM/dd/yyyy hh:mm tt");
                i++;
                i++;
                {
                    excelWorkSheet.Cells[i, 1].Font.Bold = true;
                    excelWorkSheet.Cells[i, 1].Font.Size = 15;
                    excelWorkSheet.Cells[i, 1] = worksheetName;
                }
                i++;
                {

                    excelWorkSheet.Cells[i, 1] = "From Date";
                    // The dates arrive as text and are parsed again with Convert.ToDateTime, using
                    // the current culture. An empty string leaves the cell empty.
                    excelWorkSheet.Cells[i, 2] = string.IsNullOrEmpty(fromDate) ? null :
                    Convert.ToDateTime(fromDate).ToString("MM/dd/yyyy");

                }
                i++;
                {

                    excelWorkSheet.Cells[i, 1] = "To Date";
                    excelWorkSheet.Cells[i, 2] = string.IsNullOrEmpty(toDate) ? null :
                     Convert.ToDateTime(toDate).ToString("MM/dd/yyyy");
                }
                i++;
                {
                    
                    i++;

                    // The header band spans column 1 to the table's column count on the header
                    // row. It is coloured before the names are written into it.
                    excelCellrange = excelWorkSheet.Range[excelWorkSheet.Cells[i, 1], excelWorkSheet.Cells[i, dataTable.Columns.Count]];
                    FormattingExcelCells(excelCellrange, "#000099", System.Drawing.Color.White, true);

                    // o wirte the column name for the excelsheet.
                    for (int Idx = 1; Idx <= dataTable.Columns.Count; Idx++)
                    {
                        excelWorkSheet.Cells[i, Idx] = dataTable.Columns[Idx - 1].ColumnName;
                    }
                    i++;

                    // for storing the each row and column value to the excel sheet
                    foreach (DataRow datarow in dataTable.Rows)
                    {
                        for (int Idx = 1; Idx <= dataTable.Columns.Count; Idx++)
                        {
                            excelWorkSheet.Cells[i, Idx] = datarow[Idx - 1].ToString();
                            // Column 9 of each data row gets red text, whatever the table holds in
                            // that position.
                            excelWorkSheet.Cells[i, 9].Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Red);
                        }

                        i++;
                    }

                    // For Auto Fitting the Contents inside Excel cell

                    excelCellrange = excelWorkSheet.Range[excelWorkSheet.Cells[1, 1], excelWorkSheet.Cells[i, dataTable.Columns.Count]];
                    excelCellrange.EntireColumn.AutoFit();
                    // EntireColumn applies the two-decimal format to all of columns 7 to 10,
                    // header rows included.
                    excelWorkSheet.Range[excelWorkSheet.Cells[1, 7], excelWorkSheet.Cells[i, 10]].EntireColumn.NumberFormat = "0.00";

                    Excel.Borders border = excelCellrange.Borders;
                    border.LineStyle = Excel.XlLineStyle.xlContinuous;
                    border.Weight = 2d;

                    
                }

                // Get the downloads path on the client's machine for the excel file

                string downloadsPath = Path.Combine(System.Environment.GetFolderPath(
                    Environment.SpecialFolder.UserProfile), "Downloads");
                // The name is saveAsLocation, an underscore, then a ddMMyyhhmmss timestamp. hh is
                // the 12-hour clock with no AM/PM marker.
                downloadsPath = downloadsPath + "\\" + saveAsLocation + "_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".xls";

                // DisplayAlerts was turned off above, so Excel does not prompt during the save.
                excelWorkBook.SaveAs(downloadsPath, System.Type.Missing,
                System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing,
                Excel.XlSaveAsAccessMode.xlNoChange, System.Type.Missing,
                System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);
               
                excel.Visible = true;
                return true;
            }
            catch (Exception EX)
            {
                if (excel != null)
                {
                    excel.Quit();
                }
                return false;
            }
            finally
            {
                excelWorkSheet = null;
                excelCellrange = null;
                excelWorkBook = null;
            }
        }


        /// <summary>
        /// Converts an HTML colour string such as "#000099" to an OLE colour for the fill. Bold is
        /// only ever switched on here. Passing false leaves the current bold setting unchanged.
        /// </summary>
        public static void FormattingExcelCells(Excel.Range range, string HTMLcolorCode, System.Drawing.Color fontColor, bool IsFontbool)
        {
            range.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.ColorTranslator.FromHtml(HTMLcolorCode));
            range.Font.Color = System.Drawing.ColorTranslator.ToOle(fontColor);
            if (IsFontbool == true)
            {
                range.Font.Bold = IsFontbool;
            }
        }
        #endregion Methods
    }


}
