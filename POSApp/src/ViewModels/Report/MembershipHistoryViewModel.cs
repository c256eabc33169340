/*
 * Loads one membership's order history from the server for a date range, shows it as a list that
 * grows page by page, and can export it to Excel. The constructor records the selected membership
 * and a view name. ViewLoadedCommand then fills the action list and loads the first page through
 * OnClearSearch. The view buttons, the filter, paging and scrolling all end in PopulateRecords or
 * GetScrollData, which call POSDataAccess.GetMembershipHistory with the club ID, membership ID,
 * fromDate, toDate, page and a 50-row limit. The request reads the shared fromDate and toDate
 * fields, so SetStartEndDates must set them before each load. Each reply sets CurrentPage and
 * TotalPages, and their setters decide which paging buttons show.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.Properties;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Printing;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// View model for the membership history report. The grid, date pickers, view toggles and
    /// paging buttons bind to its properties and commands, and the membership to report on comes
    /// from the constructor.
    /// </summary>
    [Export(typeof(MembershipHistoryViewModel))]
    public class MembershipHistoryViewModel : ViewModelBase
    {

        #region Fields

        /// <summary>
        /// Read by GetNextPage and GetPreviousPage to route their reload through OnClearSearch. The
        /// constructor's parameter of the same name sets Type, not this field.
        /// </summary>
        private string viewType;

        /// <summary>
        /// Written only through their properties, so the Previous and Next visibilities are
        /// recomputed on every change.
        /// </summary>
        int _totalPages;
        int _currentPage;
        Visibility _previousButtonVisibility;
        Visibility _nextButtonVisibility;
        #endregion

        #region Properties

        /// <summary>
        /// Filled by MEF property injection after construction, so they are still null inside the
        /// constructor.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        public int TotalPages
        {
            get
            {
                return _totalPages;
            }
            set
            {
                _totalPages = value;
                // Collapses Next when the current page is at or past the last page, and Previous
                // when on page 1 or past the last page. A reply of page 1 of 0 pages collapses
                // both buttons; page 2 of 3 shows both.
                NextButtonVisibility = CurrentPage == TotalPages || CurrentPage > TotalPages ? Visibility.Collapsed : Visibility.Visible;
                PreviousButtonVisibility = CurrentPage == 1 || CurrentPage > TotalPages ? Visibility.Collapsed : Visibility.Visible;
                RaisePropertyChanged(nameof(TotalPages));
            }
        }

        public int CurrentPage
        {
            get
            {
                return _currentPage;
            }
            set
            {
                _currentPage = value;
                // Only equality is checked here, so TotalPages should be set after CurrentPage, as
                // the reply handlers do, letting its fuller check run last. In the constructor
                // TotalPages is still 0, so page 1 shows Next and hides Previous.
                NextButtonVisibility = CurrentPage == TotalPages ? Visibility.Collapsed : Visibility.Visible;
                PreviousButtonVisibility = CurrentPage == 1 ? Visibility.Collapsed : Visibility.Visible;
                RaisePropertyChanged(nameof(CurrentPage));
            }
        }

        public Visibility PreviousButtonVisibility
        {
            get
            {
                return _previousButtonVisibility;
            }
            set
            {
                _previousButtonVisibility = value;
                RaisePropertyChanged(nameof(PreviousButtonVisibility));
            }
        }
        public Visibility NextButtonVisibility
        {
            get
            {
                return _nextButtonVisibility;
            }
            set
            {
                _nextButtonVisibility = value;
                RaisePropertyChanged(nameof(NextButtonVisibility));
            }
        }

        bool isBusy;

        /// <summary>
        /// Set true when a request starts and cleared by the reply branches that update the list or
        /// report an error.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }


        string searchText;

        /// <summary>
        /// Cleared by OnClearSearch on every route except Week. It is not part of the request that
        /// PopulateRecords sends.
        /// </summary>
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                RaisePropertyChanged(nameof(SearchText));
            }
        }


        DateTime _startDate;

        /// <summary>
        /// Bound to the range pickers. SetStartEndDates overwrites it for the Day, Week, Month and
        /// Year views and only reads it for ViewOptions.None.
        /// </summary>
        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                RaisePropertyChanged(nameof(StartDate));
            }
        }

        DateTime _endDate;

        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                RaisePropertyChanged(nameof(EndDate));
            }
        }

        /// <summary>
        /// The request range as text, shared by PopulateRecords, GetScrollData and the Excel
        /// export. Scroll and export requests reuse whatever SetStartEndDates or OnFilter last
        /// stored here.
        /// </summary>
        string fromDate;
        string toDate;


        MembershipSummary selectedMemberView;

        /// <summary>
        /// Supplies MembershipId to every request. PopulateRecords sends nothing while it is null.
        /// </summary>
        public MembershipSummary SelectedMemberView
        {
            get { return selectedMemberView; }
            set
            {
                selectedMemberView = value;
                RaisePropertyChanged(nameof(SelectedMemberView));
            }
        }

        bool isDayViewSelected;

        /// <summary>
        /// The four view flags are set only by the constructor from the view name, and at most one
        /// of them is true.
        /// </summary>
        public bool IsDayViewSelected
        {
            get { return isDayViewSelected; }
            set
            {
                isDayViewSelected = value;
                RaisePropertyChanged(nameof(IsDayViewSelected));
            }
        }

        bool isWeekViewSelected;

        public bool IsWeekViewSelected
        {
            get { return isWeekViewSelected; }
            set
            {
                isWeekViewSelected = value;
                RaisePropertyChanged(nameof(IsWeekViewSelected));
            }
        }

        bool isMonthViewSelected;

        public bool IsMonthViewSelected
        {
            get { return isMonthViewSelected; }
            set
            {
                isMonthViewSelected = value;
                RaisePropertyChanged(nameof(IsMonthViewSelected));
            }
        }



        bool isYearViewSelected;

        public bool IsYearViewSelected
        {
            get { return isYearViewSelected; }
            set
            {
                isYearViewSelected = value;
                RaisePropertyChanged(nameof(IsYearViewSelected));
            }
        }

        ObservableCollection<CustomerOrder> orderDetailList;

        /// <summary>
        /// Null until the first page arrives. A reload from page 1 sets it back to null, and each
        /// reply then appends its orders, so it holds every page fetched since that reload.
        /// </summary>
        public ObservableCollection<CustomerOrder> OrderDetailList
        {
            get { return orderDetailList; }
            set
            {
                orderDetailList = value;
                RaisePropertyChanged(nameof(OrderDetailList));
            }
        }


        ObservableCollection<EventPayment> eventPaymentList;
        public ObservableCollection<EventPayment> EventPaymentList
        {
            get { return eventPaymentList; }
            set
            {
                eventPaymentList = value;
                RaisePropertyChanged(nameof(EventPaymentList));
            }
        }

        private List<ActionStatus> _ActionStatusList;

        /// <summary>
        /// Filled by PopulateStatusData with six fixed row actions.
        /// </summary>
        public List<ActionStatus> ActionStatusList
        {
            get { return _ActionStatusList; }
            set { _ActionStatusList = value; RaisePropertyChanged(nameof(ActionStatusList)); }
        }

        bool isClearButtonPressed;

        public bool IsClearButtonPressed
        {
            get { return isClearButtonPressed; }
            set
            {
                isClearButtonPressed = value;
                RaisePropertyChanged(nameof(IsClearButtonPressed));
            }
        }


        bool _shouldScrollToTop;

        /// <summary>
        /// Set true when PopulateRecords starts again from page 1.
        /// </summary>
        public bool ShouldScrollToTop
        {
            get { return _shouldScrollToTop; }
            set
            {
                _shouldScrollToTop = value;
                RaisePropertyChanged(nameof(ShouldScrollToTop));
            }
        }

        #endregion

        #region Commands

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand DayViewCommand { get; set; }
        public ICommand MonthViewCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand YearViewCommand { get; set; }
        public ICommand FilterCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand ExcelExportAll { get; set; }
        /// <summary>
        /// Both move by one page and reload through OnClearSearch. NextPage is a separate public
        /// path that appends through GetScrollData instead.
        /// </summary>
        public ICommand NextPageCommand { get; set; }
        public ICommand PreviousPageCommand { get; set; }
        #endregion
        /// <summary>
        /// The last view chosen by a view command. PopulateRecords takes the option as a parameter
        /// and does not read this property.
        /// </summary>
        public ViewOptions ViewOption { get; set; }
        /// <summary>
        /// The view name given to the constructor. OnViewLoaded passes it to OnClearSearch to load
        /// the first page.
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// Rows per request, sent as limit by PopulateRecords and GetScrollData.
        /// </summary>
        int pageSize = 50;
        #region Constructor

        public MembershipHistoryViewModel(Data.DataModels.Report.MembershipSummary selectedMemberView, string viewType)
        {
            Type = viewType;
            SelectedMemberView = selectedMemberView;
            // Only the exact strings Day, Week, Month and Year set a flag. Any other name leaves
            // all four false, and OnClearSearch then loads with ViewOptions.None.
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
            // Starting at page 1 makes the first load treat the list as fresh.
            CurrentPage = 1;
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            InitCommand();

        }
        #endregion

        #region Methods

        private void OnViewLoaded()
        {
            // The action list is built before the records load, and both run each time the view
            // raises its loaded command.
            PopulateStatusData();
            OnClearSearch(Type);
        }

        /// <summary>
        /// Method to initialize and create Commands
        /// </summary>
        private void InitCommand()
        {
            DayViewCommand = new DelegateCommand(OnDayView);
            WeekViewCommand = new DelegateCommand(OnWeekViewView);
            MonthViewCommand = new DelegateCommand(OnMonthView);
            YearViewCommand = new DelegateCommand(OnYearView);

            FilterCommand = new DelegateCommand(OnFilter);
            ClearSearchCommand = new DelegateCommand<string>(OnClearSearch);
            ExcelExportAll = new DelegateCommand(ExportMembershipHistoryInExcel);
            NextPageCommand = new DelegateCommand(GetNextPage);
            PreviousPageCommand = new DelegateCommand(GetPreviousPage);
        }

        private void OnClearSearch(string viewType)
        {
            // The Week route goes through OnWeekViewView, which resets CurrentPage to 1 and leaves
            // SearchText as it is. Every other name clears SearchText and keeps the current page.
            if (viewType == "Week")
            {
                OnWeekViewView();
            }
            else
            {
                SearchText = string.Empty;
                if (viewType == "Day")
                {
                    PopulateRecords(ViewOptions.DayView);
                }
                else if (viewType == "Week")
                {
                    PopulateRecords(ViewOptions.WeekView);
                }
                else if (viewType == "Month")
                {
                    PopulateRecords(ViewOptions.MonthView);
                }
                else if (viewType == "Year")
                {
                    PopulateRecords(ViewOptions.YearView);
                }
                else
                {
                    // Any unknown or null name, including a viewType field that holds no view
                    // name, loads the picked StartDate and EndDate.
                    PopulateRecords(ViewOptions.None);
                }
            }

        }
        private void OnFilter()
        {
            // PopulateRecords, through SetStartEndDates, replaces these short-date strings with
            // yyyy-MM-dd strings before the request is built.
            fromDate = StartDate.ToShortDateString();
            toDate = EndDate.ToShortDateString();
            // Self-assignment raises PropertyChanged for SearchText without changing its value.
            SearchText = SearchText;

            // A range of exactly today is loaded as the Day view, which resets the dates to now.
            // Any other range uses ViewOptions.None, which sends the picked StartDate and EndDate.
            // Both restart at page 1.
            if (StartDate == DateTime.Today && EndDate == DateTime.Today)
            {
                CurrentPage = 1;
                PopulateRecords(ViewOptions.DayView);
            }
            else
            {
                CurrentPage = 1;
                PopulateRecords(ViewOptions.None);
            }
        }
        private void OnDayView()
        {
            // Each view command records the option, restarts at page 1 so the list is cleared, and
            // reloads.
            ViewOption = ViewOptions.DayView;
            CurrentPage = 1;
            PopulateRecords(ViewOption);
        }
        private void OnWeekViewView()
        {
            ViewOption = ViewOptions.WeekView;
            CurrentPage = 1;
            PopulateRecords(ViewOption);
        }
        private void OnMonthView()
        {
            ViewOption = ViewOptions.MonthView;
            CurrentPage = 1;
            PopulateRecords(ViewOption);
        }

        private void OnYearView()
        {
            ViewOption = ViewOptions.YearView;
            CurrentPage = 1;
            PopulateRecords(ViewOption);
        }
        public void PopulateRecords(ViewOptions viewType)
        {
            IsBusy = true;
            // The dates come first because the request below reads fromDate and toDate.
            SetStartEndDates(viewType);
            if (SelectedMemberView != null)
            {
                // Only page 1 starts a fresh list; any later page is appended to the rows already
                // shown.
                if (CurrentPage == 1)
                {
                    OrderDetailList = null;
                    ShouldScrollToTop = true;
                }
                // Get Order List
                POSDataAccess.GetMembershipHistory(new { clubID = ApplicationData.Instance.SelectedCourse.Club.ClubId, membershipID = SelectedMemberView.MembershipId, fromDate, toDate, page = CurrentPage, limit = pageSize }, (xx) =>
                {
                    // A 401 logs the user out, a 200 is parsed, and any other status goes to the
                    // shared unprocessable-response handler.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        IsBusy = false;
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The body carries Record.Orders together with the Page and TotalPages
                        // used below.
                        var responseObj = JsonConvert.DeserializeObject<MembershipHistoryResponseBody>(xx.Content);
                        // A reply with no Record is treated as a server error and its Message is
                        // shown. A Record with no Orders only clears IsBusy.
                        if (responseObj.Record != null)
                        {
                            if (responseObj.Record.Orders != null)
                            {
                                // BeginInvoke queues the append on the UI dispatcher and returns
                                // at once, so the page counters below are set without waiting for
                                // it.
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    IsBusy = false;
                                    if (OrderDetailList == null)
                                        OrderDetailList = new ObservableCollection<CustomerOrder>();

                                    // AddRange appends rather than replaces, so orders from each
                                    // fetched page pile up in the same collection.
                                    OrderDetailList.AddRange(responseObj.Record.Orders.ToList());
                                }));
                                // CurrentPage is set before TotalPages so that the TotalPages
                                // setter settles the buttons. For a reply of page 3 of 3, Next
                                // ends collapsed and Previous visible.
                                CurrentPage = responseObj.Page;
                                TotalPages = responseObj.TotalPages;
                            }
                            else
                                IsBusy = false;
                        }
                        else
                        {
                            IsBusy = false;
                            MessageBox.Show(responseObj.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                    else
                    {
                        IsBusy = false;
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                });
            }
            else
            {
                SelectedMemberView = null;
            }
        }
        /// <summary>
        /// Builds the six row actions with Ids 1 to 6 and replaces ActionStatusList, so each call
        /// gives a new list with the same entries.
        /// </summary>
        public void PopulateStatusData()
        {
            var actionStatus = new List<ActionStatus>();
            actionStatus.Add(new ActionStatus
            {
                Id = 1,
                Action = "Edit Status"
            });
            actionStatus.Add(new ActionStatus
            {
                Id = 2,
                Action = "Payments"
            });
            actionStatus.Add(new ActionStatus
            {
                Id = 3,
                Action = "Invoice"
            });
            actionStatus.Add(new ActionStatus
            {
                Id = 4,
                Action = "Receipt"
            });
            actionStatus.Add(new ActionStatus
            {
                Id = 5,
                Action = "Void"
            });
            actionStatus.Add(new ActionStatus
            {
                Id = 6,
                Action = "Delete"
            });

            ActionStatusList = actionStatus;
        }

        /// <summary>
        /// For the preset views it sets both the picker properties and the yyyy-MM-dd request
        /// strings. ViewOptions.None only turns the picked dates into strings.
        /// </summary>
        void SetStartEndDates(ViewOptions viewType)
        {
            switch (viewType)
            {
                case ViewOptions.DayView:
                    // StartDate and EndDate keep the current time of day, while the request
                    // strings hold only the date.
                    StartDate = DateTime.Now;
                    EndDate = DateTime.Now;
                    fromDate = DateTime.Now.ToString("yyyy-MM-dd");
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    break;

                case ViewOptions.WeekView:
                    // Going back 6 days gives seven calendar days counting today. Month goes back
                    // 30 days, 31 days in all, and Year goes back 364 days, 365 in all.
                    StartDate = DateTime.Now.AddDays(-(6));
                    EndDate = DateTime.Now;
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDate = (DateTime.Now.AddDays(-(6))).ToString("yyyy-MM-dd");
                    break;

                case ViewOptions.MonthView:
                    StartDate = DateTime.Now.AddDays(-30);
                    EndDate = DateTime.Now;
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDate = DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd");
                    break;
                case ViewOptions.YearView:
                    StartDate = DateTime.Now.AddDays(-364);
                    EndDate = DateTime.Now;
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDate = DateTime.Now.AddDays(-364).ToString("yyyy-MM-dd");
                    break;
                case ViewOptions.None:
                    toDate = EndDate.ToString("yyyy-MM-dd");
                    fromDate = StartDate.ToString("yyyy-MM-dd");
                    break;
                // Any other option falls back to today only, the same as DayView.
                default:
                    StartDate = DateTime.Now;
                    EndDate = DateTime.Now;
                    fromDate = DateTime.Now.ToString("yyyy-MM-dd");
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    break;
            }
        }

        /// <summary>
        /// Fetches orders for the last request range and writes them to an Excel sheet. The request
        /// carries no page or limit.
        /// </summary>
        private void ExportMembershipHistoryInExcel()
        {
            // fromDate and toDate come from the last load, not from the current pickers, so
            // changing a picker without filtering does not change the exported range.
            POSDataAccess.GetMembershipHistory(new { clubID = ApplicationData.Instance.SelectedCourse.Club.ClubId, membershipID = SelectedMemberView.MembershipId, fromDate, toDate }, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var responseObj = JsonConvert.DeserializeObject<MembershipHistoryResponseBody>(xx.Content);
                    if (responseObj.Record != null)
                    {
                        if (responseObj.Record.Orders != null)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // Each order becomes one row. CustomerID falls back to GolferID
                                // when CustomerId is null, and the name joins the first and last
                                // names with a space. Name, email and phone become empty strings
                                // when the user or the value is missing. Subtotal and GrandTotal
                                // are cast to double?, and StartDate and EndDate go to the writer
                                // in their default ToString form.
                                ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(new ObservableCollection<CustomerOrder>(responseObj.Record.Orders).Select(x => new
                                {
                                    OrderID = x.ID,
                                    OrderDate = x.OrderDate,
                                    CustomerID = x.CustomerId != null ? x.CustomerId : x.GolferID,
                                    CustomerName = x.User != null ? x.User.FirstName + " " + x.User.LastName : string.Empty,
                                    CustomerEmail = x.User != null && x.User.Email != null && x.User.Email != string.Empty ? x.User.Email : string.Empty,
                                    CustomerPhoneNumber = x.User != null && x.User.MobileNo != null && x.User.MobileNo != string.Empty ? x.User.MobileNo : string.Empty,
                                    SubTotal = (double?)x.Subtotal,
                                    Tax = x.TaxAmount,
                                    GrandTotal = (double?)x.GrandTotal,
                                    PaymentType = x.PaymentType,
                                    Status = x.Status
                                }).ToList()), "Membership History", "MembershipHistory", "MembershipHistory", StartDate.ToString(), EndDate.ToString());
                                // Cleared after the workbook has been written, on the dispatcher.
                                IsBusy = false;
                            }));
                        }
                    }
                    else
                    {
                        IsBusy = false;
                        MessageBox.Show(responseObj.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                }
            });
        }

        /// <summary>
        /// Moves forward one page and reloads through OnClearSearch using the viewType field. On
        /// the non-Week routes CurrentPage is then above 1, so the new page is appended; the Week
        /// route resets to page 1.
        /// </summary>
        public void GetNextPage()
        {
            CurrentPage = CurrentPage + 1;
            OnClearSearch(viewType);
        }

        /// <summary>
        /// Goes back one page the same way. The list is cleared only when this lands on page 1;
        /// otherwise the earlier page is appended after the rows already shown.
        /// </summary>
        public void GetPreviousPage()
        {
            CurrentPage = CurrentPage - 1;
            OnClearSearch(viewType);
        }

        /// <summary>
        /// Appends the next page without touching the range or SearchText.
        /// </summary>
        public void NextPage()
        {
            CurrentPage = CurrentPage + 1;
            GetScrollData();
        }

        /// <summary>
        /// Same request as PopulateRecords, but it never clears the list or resets the dates, and
        /// it reuses fromDate and toDate from the last load.
        /// </summary>
        private void GetScrollData()
        {
            IsBusy = true;
            POSDataAccess.GetMembershipHistory(new { clubID = ApplicationData.Instance.SelectedCourse.Club.ClubId, membershipID = SelectedMemberView.MembershipId, fromDate, toDate, page = CurrentPage, limit = pageSize }, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var responseObj = JsonConvert.DeserializeObject<MembershipHistoryResponseBody>(xx.Content);
                    // Null-conditional checks treat a missing body, Record or Orders alike: IsBusy
                    // is cleared, nothing is added and no message is shown.
                    if (responseObj?.Record?.Orders == null)
                    {
                        IsBusy = false;
                        return;
                    }
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        if (OrderDetailList == null)
                            OrderDetailList = new ObservableCollection<CustomerOrder>();

                        OrderDetailList.AddRange(responseObj.Record.Orders.ToList());
                    }));
                    // Same order as in PopulateRecords: TotalPages is set last so its setter
                    // settles the paging buttons.
                    CurrentPage = responseObj.Page;
                    TotalPages = responseObj.TotalPages;
                }
                else
                {
                    IsBusy = false;
                    HandleUnprocessableResponseErrorMessage(true);
                }
            });
        }
        #endregion
    }
}
