/*
 * Backs a pop-up that lists one customer's orders, fetched from the server page by page for a date
 * range. The range comes from a quick choice (day, week, month or year) or from a custom
 * StartDate/EndDate filter. Each fresh search sets CurrentPage to 1, which empties CustomerOrders,
 * and each OK response appends its records on the UI dispatcher and adopts the server's Page and
 * TotalPages. Those two values decide whether the next and previous buttons are visible. A
 * separate export sends the same range without paging fields and writes the returned records to a
 * spreadsheet. An Unauthorized reply hands off to the base class logout, and any other non-OK
 * reply shows a generic message.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using MvvmValidation;
using Newtonsoft.Json;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using POSApp.Behaviours;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Exported through MEF with a NonShared policy, so each import gets its own instance with its
    /// own customer, page and range state.
    /// </summary>
    [Export(typeof(CustomerOrdersViewPopUpViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CustomerOrdersViewPopUpViewModel : ViewModelBase
    {
        /// <summary>
        /// Customer whose orders are requested. It is set from the constructor argument and sent as
        /// CustomerId in every request, including the export.
        /// </summary>
        public long customerId;

        //General

        private bool isDayViewSelected;
        private bool isWeekViewSelected;
        private bool isMonthViewSelected;
        private bool isYearViewSelected;
        private Visibility previousButtonVisibility;
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand FilterCommand { get; set; }
        public ICommand DayViewCommand { get; set; }
        public ICommand MonthViewCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand YearViewCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand NextPageCommand { get; set; }
        public ICommand PreviousPageCommand { get; set; }
        /// <summary>
        /// Last quick range chosen. It is set without change notification, and paging never rereads
        /// it because it passes ViewOptions.None instead.
        /// </summary>
        public ViewOptions ViewOption { get; set; }
        public ICommand ExcelExportAll { get; set; }
        /// <summary>
        /// Flags for the four quick-range buttons. OnViewLoaded and OnClearSearch select week, and
        /// OnFilter clears all four for a custom range. The day, week, month and year commands
        /// leave these flags unchanged.
        /// </summary>
        public bool IsDayViewSelected
        {
            get { return isDayViewSelected; }
            set
            {
                isDayViewSelected = value;
                RaisePropertyChanged(() => IsDayViewSelected);
            }
        }
        public bool IsWeekViewSelected
        {
            get { return isWeekViewSelected; }
            set
            {
                isWeekViewSelected = value;
                RaisePropertyChanged(() => IsWeekViewSelected);
            }
        }
        public bool IsMonthViewSelected
        {
            get { return isMonthViewSelected; }
            set
            {
                isMonthViewSelected = value;
                RaisePropertyChanged(() => IsMonthViewSelected);
            }
        }
        public bool IsYearViewSelected
        {
            get { return isYearViewSelected; }
            set
            {
                isYearViewSelected = value;
                RaisePropertyChanged(() => IsYearViewSelected);
            }
        }

        public Visibility PreviousButtonVisibility
        {
            get { return previousButtonVisibility; }
            set
            {
                previousButtonVisibility = value;
                RaisePropertyChanged(() => PreviousButtonVisibility);
            }
        }

        private Visibility nextButtonVisibility;

        public Visibility NextButtonVisibility
        {
            get { return nextButtonVisibility; }
            set
            {
                nextButtonVisibility = value;
                RaisePropertyChanged(() => NextButtonVisibility);
            }
        }

        // FILTER DATES
        private string searchText;

        /// <summary>
        /// While this text is non-empty, GetNextPage and GetPreviousPage change the page number but
        /// do not load. OnClearSearch is the only method here that empties it.
        /// </summary>
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                RaisePropertyChanged(() => SearchText);
            }
        }

        /// <summary>
        /// Bound range ends. Quick ranges overwrite them, while the custom filter, the export and
        /// ViewOptions.None read them as they stand.
        /// </summary>
        private DateTime _startDate;

        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                RaisePropertyChanged(() => StartDate);
            }
        }

        private DateTime _endDate;

        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                RaisePropertyChanged(() => EndDate);
            }
        }

        /// <summary>
        /// Request-format copies (yyyy-MM-dd) of the range. SetStartEndDates is the only writer and
        /// LoadCustomerOrders the only reader; LoadCustomerOrdersByName and the export format
        /// StartDate and EndDate themselves.
        /// </summary>
        private string fromDate;
        private string toDate;

        private bool isBusy;
        private ObservableCollection<CustomerOrder> customerOrders;

        public ObservableCollection<CustomerOrder> CustomerOrders
        {
            get { return customerOrders; }
            set
            {
                customerOrders = value;
                RaisePropertyChanged(() => CustomerOrders);
            }
        }

        private Customer _objCustomerOrder;

        public Customer ObjCustomerOrder
        {
            get { return _objCustomerOrder; }
            set
            {
                _objCustomerOrder = value;
                RaisePropertyChanged(() => ObjCustomerOrder);
            }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        /// <summary>
        /// Starts at 1, so the first load after construction clears the list like any other fresh
        /// search.
        /// </summary>
        private int _currentPage = 1;

        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                // Visibility is computed against whatever TotalPages holds at this moment. The
                // response handlers set CurrentPage before TotalPages, and the TotalPages setter
                // then recomputes both. Example: with TotalPages 3, setting 3 hides Next and shows
                // Previous.
                NextButtonVisibility = CurrentPage == TotalPages
                    ? Visibility.Collapsed
                    : Visibility.Visible;
                PreviousButtonVisibility = CurrentPage == 1
                    ? Visibility.Collapsed
                    : Visibility.Visible;
                RaisePropertyChanged(() => CurrentPage);
            }
        }

        private int _totalPages;

        public int TotalPages
        {
            get { return _totalPages; }
            set
            {
                _totalPages = value;
                // Also hides both buttons when CurrentPage is past TotalPages. Example: an empty
                // result with TotalPages 0 and CurrentPage 1 hides Next because 1 > 0, and hides
                // Previous because the page is 1.
                NextButtonVisibility = CurrentPage == TotalPages || CurrentPage > TotalPages ? Visibility.Collapsed : Visibility.Visible;
                PreviousButtonVisibility = CurrentPage == 1 || CurrentPage > TotalPages ? Visibility.Collapsed : Visibility.Visible;
                RaisePropertyChanged(() => TotalPages);
            }
        }

        private int _pageSize;


        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                _pageSize = value;
                RaisePropertyChanged(() => PageSize);
            }
        }

        private List<ActionStatus> _ActionStatusList;

        public List<ActionStatus> ActionStatusList
        {
            get { return _ActionStatusList; }
            set
            {
                _ActionStatusList = value;
                RaisePropertyChanged(() => ActionStatusList);
            }
        }

        private bool _shouldScrollToTop;

        /// <summary>
        /// Set on each page-1 load so the view can jump to the top; this class only sets it to
        /// true.
        /// </summary>
        public bool ShouldScrollToTop
        {
            get { return _shouldScrollToTop; }
            set
            {
                _shouldScrollToTop = value;
                RaisePropertyChanged(() => ShouldScrollToTop);
            }
        }

        /// <summary>
        /// Builds no commands. Only the data constructor wires them, so an instance made here has
        /// null command properties.
        /// </summary>
        public CustomerOrdersViewPopUpViewModel()
        {
        }

        public CustomerOrdersViewPopUpViewModel(object data)
        {
            // A null argument converts to 0, and a non-numeric string throws FormatException.
            this.customerId = Convert.ToInt64(data);
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            DayViewCommand = new DelegateCommand(OnDayView);
            WeekViewCommand = new DelegateCommand(OnWeekViewView);
            MonthViewCommand = new DelegateCommand(OnMonthView);
            YearViewCommand = new DelegateCommand(OnYearView);
            NextPageCommand = new DelegateCommand(NextPageCommandHandler);
            PreviousPageCommand = new DelegateCommand(PreviousPageCommandHandler);
            FilterCommand = new DelegateCommand(OnFilter);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            ExcelExportAll = new DelegateCommand(ExportIntoExcelAll);
        }

        #region Public Function(s)

        /// <summary>
        /// Replaces the action list with a new fixed list of seven entries, Ids 1 to 7, on every
        /// call.
        /// </summary>
        public void PopulateStatusData()
        {
            List<ActionStatus> statuses = new List<ActionStatus>();

            statuses.Add(new ActionStatus() { Id = 1, Action = "Edit Status" });
            statuses.Add(new ActionStatus() { Id = 2, Action = "Payments" });
            statuses.Add(new ActionStatus() { Id = 3, Action = "Invoice" });
            statuses.Add(new ActionStatus() { Id = 4, Action = "Receipt" });
            statuses.Add(new ActionStatus() { Id = 5, Action = "Void" });
            statuses.Add(new ActionStatus() { Id = 6, Action = "Refund" });
            statuses.Add(new ActionStatus() { Id = 7, Action = "Delete" });


            this.ActionStatusList = statuses;
        }
        #endregion

        #region Private Function(s)
        /// <summary>
        /// Selects the week range as the starting state, requests its first page, then fills the
        /// action list.
        /// </summary>
        private void OnViewLoaded()
        {
            IsBusy = true;
            IsWeekViewSelected = true;
            long CustomerID = Convert.ToInt64(this.customerId);
            ViewOption = ViewOptions.WeekView;
            LoadCustomerOrders(ViewOption);
            PopulateStatusData();
        }
        private void LoadCustomerOrders(ViewOptions viewType)
        {

            // Page 1 means a new search: the list is dropped so the response builds a fresh
            // collection, and the view is asked to scroll up. Later pages keep the list, so their
            // rows are appended.
            if (CurrentPage == 1)
            {
                CustomerOrders = null;
                ShouldScrollToTop = true;
            }

            // Refreshes fromDate and toDate for the chosen range before they are copied into the
            // request. ViewOptions.None keeps the current StartDate and EndDate.
            SetStartEndDates(viewType);
            // Every paged request asks for 25 rows, whatever the PageSize property holds.
            var data = new
            {
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                StartDate = fromDate,
                EndDate = toDate,
                CustomerId = this.customerId,
                Page = CurrentPage,
                pageSize = 25
            };


            POSDataAccess.FindCustomerOrders(data,
                (xx) =>
                {
                    IsBusy = true;
                    // Unauthorized clears the busy flag and hands off to the base class; the rows
                    // are left as they are.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        IsBusy = false;
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var orders = JsonConvert.DeserializeObject<CustomerOrderResponseBody>(xx.Content);
                        // The bound collection is created and filled through the application
                        // dispatcher, so these changes run on the UI thread rather than on
                        // whichever thread delivered the response.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            if (CustomerOrders == null)
                            {
                                CustomerOrders = new ObservableCollection<CustomerOrder>();
                            }

                            CustomerOrders.AddRange(orders.Record.ToList());

                            // The server's Page and TotalPages replace the local values.
                            // CurrentPage is set first, and the TotalPages setter then settles
                            // both button visibilities.
                            CurrentPage = orders.Page;
                            TotalPages = orders.TotalPages;
                            IsBusy = false;
                        }));
                    }
                    else
                    {
                        // Any status other than OK or Unauthorized ends in this generic message
                        // and leaves the current rows unchanged.
                        IsBusy = false;
                        System.Windows.MessageBox.Show("Something went wrong");
                    }
                }
                );
        }

        /// <summary>
        /// Paged load for the custom range. Unlike LoadCustomerOrders, it sets IsBusy itself and
        /// formats StartDate and EndDate directly, so fromDate and toDate keep their last values.
        /// </summary>
        private void LoadCustomerOrdersByName(ViewOptions viewType)
        {
            IsBusy = true;
            if (CurrentPage == 1)
            {
                CustomerOrders = null;
                ShouldScrollToTop = true;
            }
            var data = new
            {
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                StartDate = this.StartDate.ToString("yyyy-MM-dd"),
                EndDate = this.EndDate.ToString("yyyy-MM-dd"),
                CustomerId = this.customerId,
                Page = CurrentPage,
                pageSize = 25
            };

            POSDataAccess.FindCustomerOrders(data,
               (xx) =>
               {
                   if (xx.StatusCode == HttpStatusCode.Unauthorized)
                   {
                       IsBusy = false;
                       LogoutonUnAuthorizedAccess();
                   }
                   else if (xx.StatusCode == HttpStatusCode.OK)
                   {
                       var orders = JsonConvert.DeserializeObject<CustomerOrderResponseBody>(xx.Content);

                       // Same append-and-adopt-page handling as in LoadCustomerOrders.
                       System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                       {
                           if (CustomerOrders == null)
                           {
                               CustomerOrders = new ObservableCollection<CustomerOrder>();

                           }

                           CustomerOrders.AddRange(orders.Record.ToList());

                           CurrentPage = orders.Page;
                           TotalPages = orders.TotalPages;
                           IsBusy = false;
                       }));




                   }
                   else
                   {
                       IsBusy = false;
                       System.Windows.MessageBox.Show("Something went wrong");
                   }
               }
               );
        }
        /// <summary>
        /// Sets both the bound StartDate/EndDate and their request strings from the local clock.
        /// Every range includes today: WeekView goes back 6 days (seven days in all), MonthView
        /// goes back 30 (31 days), and YearView goes back 364 (365 days).
        /// </summary>
        private void SetStartEndDates(ViewOptions viewType)
        {
            switch (viewType)
            {
                case ViewOptions.DayView:
                    {
                        this.StartDate = DateTime.Now;
                        this.EndDate = DateTime.Now;
                        this.fromDate = DateTime.Now.ToString("yyyy-MM-dd");
                        this.toDate = DateTime.Now.ToString("yyyy-MM-dd");
                        break;
                    }
                case ViewOptions.WeekView:
                    {
                        this.StartDate = DateTime.Now.AddDays(-6);
                        this.EndDate = DateTime.Now;
                        this.toDate = DateTime.Now.ToString("yyyy-MM-dd");
                        this.fromDate = DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd");
                        break;
                    }
                case ViewOptions.MonthView:
                    {
                        this.StartDate = DateTime.Now.AddDays(-30);
                        this.EndDate = DateTime.Now;
                        this.toDate = DateTime.Now.ToString("yyyy-MM-dd");
                        this.fromDate = DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd");
                        break;
                    }
                case ViewOptions.YearView:
                    {
                        this.StartDate = DateTime.Now.AddDays(-364);
                        this.EndDate = DateTime.Now;
                        this.toDate = DateTime.Now.ToString("yyyy-MM-dd");
                        this.fromDate = DateTime.Now.AddDays(-364).ToString("yyyy-MM-dd");
                        break;
                    }
                // None only reformats the range already set. This lets paging keep whichever range
                // is current, whether it came from a quick choice or from the custom filter.
                case ViewOptions.None:
                    {
                        this.toDate = this.EndDate.ToString("yyyy-MM-dd");
                        this.fromDate = this.StartDate.ToString("yyyy-MM-dd");
                        break;
                    }
                // Any other value falls back to a single-day range for today, the same as DayView.
                default:
                    {
                        this.StartDate = DateTime.Now;
                        this.EndDate = DateTime.Now;
                        this.fromDate = DateTime.Now.ToString("yyyy-MM-dd");
                        this.toDate = DateTime.Now.ToString("yyyy-MM-dd");
                        break;
                    }
            }
        }
        /// <summary>
        /// Each range command resets to page 1, so the load clears the current rows before fetching
        /// the new range.
        /// </summary>
        private void OnDayView()
        {
            ViewOption = ViewOptions.DayView;
            IsBusy = true;
            CurrentPage = 1;
            LoadCustomerOrders(ViewOption);
        }
        private void OnWeekViewView()
        {
            ViewOption = ViewOptions.WeekView;
            IsBusy = true;
            CurrentPage = 1;
            LoadCustomerOrders(ViewOption);
        }
        private void OnMonthView()
        {
            ViewOption = ViewOptions.MonthView;
            IsBusy = true;
            CurrentPage = 1;
            LoadCustomerOrders(ViewOption);
        }
        private void OnYearView()
        {
            ViewOption = ViewOptions.YearView;
            IsBusy = true;
            CurrentPage = 1;
            LoadCustomerOrders(ViewOption);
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
        /// Advances the page before loading, so the request asks for the new page. Because
        /// CurrentPage is now above 1, the returned rows are appended to those already shown.
        /// </summary>
        public void GetNextPage()
        {
            CurrentPage += 1;
            if (string.IsNullOrEmpty(SearchText))
            {
                LoadCustomerOrders(ViewOptions.None);
            }
        }

        /// <summary>
        /// Unlike GetNextPage, which appends, this shows only the loaded page, so after moving back
        /// the list holds a single page of rows.
        /// </summary>
        public void GetPreviousPage()
        {
            CurrentPage -= 1;
            if (string.IsNullOrEmpty(SearchText))
            {
                // ViewOptions.None reuses the StartDate and EndDate already set. The shown rows are
                // dropped first so the loaded page replaces them instead of being appended.
                CustomerOrders = null;
                LoadCustomerOrders(ViewOptions.None);
            }
        }

        private void OnFilter()
        {
            // Equal dates pass, so a one-day custom range is allowed. A reversed range stops here
            // with a message and sends no request.
            if (Convert.ToDateTime(StartDate) > Convert.ToDateTime(EndDate))
            {
                MessageBox.Show("Start Date should be less than End Date", "Fenvoria");
                return;
            }

            // Clearing every quick-range flag marks the range as custom, and page 1 makes the load
            // clear the list.
            IsDayViewSelected = IsWeekViewSelected = IsMonthViewSelected = IsYearViewSelected = false;
            CurrentPage = 1;
            LoadCustomerOrdersByName(ViewOptions.None);
        }
        private void OnClearSearch()
        {
            // Restores the starting state: the week range, page 1, and empty search text, which
            // lets GetNextPage and GetPreviousPage load again.
            ViewOption = ViewOptions.WeekView;
            IsDayViewSelected = IsMonthViewSelected = IsYearViewSelected = false;
            IsWeekViewSelected = true;
            SearchText = string.Empty;
            CurrentPage = 1;
            LoadCustomerOrders(ViewOptions.WeekView);
        }

        private void ExportIntoExcelAll()
        {
            // The export request carries the current StartDate and EndDate but, unlike the paged
            // loads, no Page or pageSize fields.
            var data = new
            {
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                StartDate = this.StartDate.ToString("yyyy-MM-dd"),
                EndDate = this.EndDate.ToString("yyyy-MM-dd"),
                CustomerId = customerId
            };
            PopulateCustomerOrders(data);
        }
        /// <summary>
        /// Writes the fetched records to a spreadsheet instead of the bound list; CustomerOrders
        /// and the page state are not touched.
        /// </summary>
        private void PopulateCustomerOrders(object requestBody)
        {
            IsBusy = true;
            POSDataAccess.FindCustomerOrders(requestBody,
                (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        IsBusy = false;
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var orders = JsonConvert.DeserializeObject<CustomerOrderResponseBody>(xx.Content);
                        ObservableCollection<CustomerOrder> customerfilteredrecord = new ObservableCollection<CustomerOrder>(orders.Record);
                        if (customerfilteredrecord != null)
                        {
                            // Each record becomes one row. The order date is converted to local
                            // time as day, short month, year and 12-hour clock. The customer id is
                            // prefixed C, or when CustomerId is null or empty the golfer id is
                            // used with prefix G. Name, email and phone are empty when User is
                            // null.
                            ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable((customerfilteredrecord.Select(x => new
                            {
                                x.ID,
                                OrdDate = Convert.ToDateTime(x.OrderDate).ToLocalTime().ToString("dd MMM yyyy, h:mm tt"),
                                CustomerID = !string.IsNullOrEmpty(x.CustomerId) ? "C" + x.CustomerId : "G" + x.GolferID,
                                CustomerName = (x.User != null) ? (x.User.FirstName + " " + x.User.LastName) : string.Empty,
                                Email = (x.User != null) ? (x.User.Email) : string.Empty,
                                Phone = (x.User != null) ? (x.User.MobileNo) : string.Empty,
                                SubTotal = x.Subtotal,
                                TaxAmout = x.TaxAmount,
                                NetAmount = x.GrandTotal,
                                PaidType = x.PaymentType,
                                OrderStatus = x.Status,
                                PaymentStatus = x.PaymentStatus
                            }).ToList()))
                            , "Customer Orders", "CustomerOrders", "CustomerOrders", this.StartDate.ToString(), this.EndDate.ToString()
                            );
                            // The busy flag is cleared only after the spreadsheet write returns.
                            IsBusy = false;
                        }

                    }
                    else
                    {
                        IsBusy = false;
                        System.Windows.MessageBox.Show("Something went wrong");
                    }
                }
                );
        }
        #endregion
    }
}
