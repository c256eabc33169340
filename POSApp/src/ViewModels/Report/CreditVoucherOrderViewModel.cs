/*
 * A WPF view model that lists the orders paid for with one credit voucher over a date range, 15
 * orders per page, with day, week, month and year presets, a custom range and an Excel export. The
 * constructor stores the voucher and the first preset and wires the commands. ViewLoaded runs the
 * first-load request, which replaces the list. After that, each preset or search goes through
 * PopulateRecords(ViewOptions): it recomputes the dates, empties the list when CurrentPage is 1
 * and appends each page returned. GetNextPage advances CurrentPage and reuses the view flags to
 * decide which range to fetch. StartDate/EndDate, their string forms, CurrentPage and TotalPages
 * are state shared by all of these paths.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.Views;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using System.ComponentModel.Composition;




namespace POSApp.ViewModels.Report
{
    [Export(typeof(CreditVoucherOrderViewModel))]
    public class CreditVoucherOrderViewModel : ViewModelBase
    {
        /// <summary>
        /// Supplied once by the constructor; its VoucherNumber and Id go into every request this
        /// class sends.
        /// </summary>
        private Voucher voucher;
        private ObservableCollection<CreditVoucherOrder> creditVoucherOrders;
        private List<ActionStatus> _ActionStatusList;

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        public ObservableCollection<CreditVoucherOrder> CreditVoucherOrders
        {
            get { return creditVoucherOrders; }
            set { creditVoucherOrders = value; RaisePropertyChanged("CreditVoucherOrders"); }
        }

        public List<ActionStatus> ActionStatusList
        {
            get { return _ActionStatusList; }
            set { _ActionStatusList = value; RaisePropertyChanged("ActionStatusList"); }
        }

        /// <summary>
        /// All are created in the constructor. ClearSearchCommand is the only one that takes a
        /// parameter: a view name string.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand DayViewCommand { get; set; }
        public ICommand MonthViewCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand YearViewCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand ExcelExportAll { get; set; }
        private bool isBusy;

        /// <summary>
        /// Set to true before each request and set back to false in that request's callback.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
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

        /// <summary>
        /// Date-only "yyyy-MM-dd" copies of StartDate and EndDate, written by SetStartEndDates.
        /// Only the paging overload of PopulateRecords reads them.
        /// </summary>
        private string fromDate;
        private string toDate;

        /// <summary>
        /// The four view flags are only ever set to true in this class. GetNextPage reads them in
        /// the order day, week, month, year to choose which range to fetch again.
        /// </summary>
        private bool _IsDayView;
        public bool IsDayView
        {
            get
            {
                return _IsDayView;
            }
            set
            {
                _IsDayView = value;
                RaisePropertyChanged("IsDayView");
            }
        }

        private bool _IsWeekView;
        public bool IsWeekView
        {
            get
            {
                return _IsWeekView;
            }
            set
            {
                _IsWeekView = value;
                RaisePropertyChanged("IsWeekView");
            }
        }

        private bool _IsMonthView;
        public bool IsMonthView
        {
            get
            {
                return _IsMonthView;
            }
            set
            {
                _IsMonthView = value;
                RaisePropertyChanged("IsMonthView");
            }
        }
        private bool _IsYearView;
        public bool IsYearView
        {
            get
            {
                return _IsYearView;
            }
            set
            {
                _IsYearView = value;
                RaisePropertyChanged("IsYearView");
            }
        }

        private int _totalPages;
        public int TotalPages
        {
            get
            {
                return _totalPages;
            }
            set
            {
                _totalPages = value;
                // For example, CurrentPage 3 and TotalPages 3 collapse Next, and CurrentPage 2 of
                // 3 shows both buttons. Previous collapses only at page 0 or when the current page
                // is past the last one, so page 1 still shows it.
                NextButtonVisibility = (CurrentPage == TotalPages || CurrentPage > TotalPages) ? Visibility.Collapsed : Visibility.Visible;
                PreviousButtonVisibility = (CurrentPage == 0 || CurrentPage > TotalPages) ? Visibility.Collapsed : Visibility.Visible;
                RaisePropertyChanged("TotalPages");
            }
        }


        private int _currentPage;
        public int CurrentPage
        {
            get
            {
                return _currentPage;
            }
            set
            {
                _currentPage = value;
                // This runs before TotalPages is known on first load, so at page 1 with TotalPages
                // still 0, Next is visible.
                NextButtonVisibility = CurrentPage == TotalPages ? Visibility.Collapsed : Visibility.Visible;
                PreviousButtonVisibility = CurrentPage == 0 ? Visibility.Collapsed : Visibility.Visible;
                RaisePropertyChanged("CurrentPage");
            }
        }

        private Visibility previousButtonVisibility;
        public Visibility PreviousButtonVisibility
        {
            get { return previousButtonVisibility; }
            set { previousButtonVisibility = value; RaisePropertyChanged("PreviousButtonVisibility"); }
        }

        private Visibility nextButtonVisibility;
        public Visibility NextButtonVisibility
        {
            get { return nextButtonVisibility; }
            set { nextButtonVisibility = value; RaisePropertyChanged("NextButtonVisibility"); }
        }

        /// <summary>
        /// tempViewType holds the constructor's preset and is read once, in ViewLoaded. ViewOption
        /// is written by each view command and by search just before it is passed on.
        /// </summary>
        public ViewOptions ViewOption { get; set; }
        public ViewOptions tempViewType { get; set; }

        /// <summary>
        /// Set to true whenever a fetch starts again from page 1. Nothing in this class sets it
        /// back to false.
        /// </summary>
        private bool _shouldScrollToTop;
        public bool ShouldScrollToTop
        {
            get { return _shouldScrollToTop; }
            set { _shouldScrollToTop = value; RaisePropertyChanged("ShouldScrollToTop"); }
        }


        /// <summary>
        /// Only stores state and creates commands; no data is requested until ViewLoadedCommand
        /// runs. When no preset is passed, the day view is used.
        /// </summary>
        public CreditVoucherOrderViewModel(Voucher voucher,
            ViewOptions viewType = ViewOptions.DayView)
        {
            this.voucher = voucher;
            tempViewType = viewType;
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            DayViewCommand = new DelegateCommand(OnDayView);
            WeekViewCommand = new DelegateCommand(OnWeekViewView);
            MonthViewCommand = new DelegateCommand(OnMonthView);
            YearViewCommand = new DelegateCommand(OnYearView);
            SearchCommand = new DelegateCommand(OnSearch);
            ClearSearchCommand = new DelegateCommand<string>(OnClearSearch);
            ExcelExportAll = new DelegateCommand(ExportAll);
       }

        private void ViewLoaded()
        {
            PopulateStatusData();
            setViewType(tempViewType);
            // CurrentPage starts at 0, so this makes the first request ask for page 1. The request
            // reads CurrentPage, so this step must come before PopulateRecords.
            CurrentPage++;
            PopulateRecords(voucher, tempViewType);
        }

        /// <summary>
        /// Replaces the list with six fixed actions, Ids 1 to 6. Each call builds a new list, so
        /// the bound list changes even if it was already filled.
        /// </summary>
        public void PopulateStatusData()
        {
            List<ActionStatus> statusItems = new List<ActionStatus>();
            statusItems.Add(new ActionStatus() { Id = 1, Action = "Edit Status" });
            statusItems.Add(new ActionStatus() { Id = 2, Action = "Payments" });
            statusItems.Add(new ActionStatus() { Id = 3, Action = "Invoice" });
            statusItems.Add(new ActionStatus() { Id = 4, Action = "Receipt" });
            statusItems.Add(new ActionStatus() { Id = 5, Action = "Void" });
            statusItems.Add(new ActionStatus() { Id = 6, Action = "Delete" });

            ActionStatusList = statusItems;
        }

        /// <summary>
        /// ViewOptions.None makes SetStartEndDates keep the user's StartDate and EndDate and only
        /// format them as strings. CurrentPage is not changed here.
        /// </summary>
        private void OnSearch()
        {
            ViewOption = ViewOptions.None;
            PopulateRecords(ViewOption);
        }


        /// <summary>
        /// The string decides which preset reloads. Only "Year" also sets its flag and goes through
        /// OnYearView, which resets the page to 1. Any string that matches none of the checks
        /// reloads with the current StartDate and EndDate.
        /// </summary>
        private void OnClearSearch(string viewType)
        {
            if(viewType == "Year")
            {
                IsYearView = true;
                this.OnYearView();
                return;
            }
            // Day, Week and Month call PopulateRecords directly, so neither CurrentPage nor the
            // view flags change here.
            if (viewType == "Day")
            {
                this.PopulateRecords(ViewOptions.DayView);
                return;
            }
            if (viewType == "Week")
            {
                    this.PopulateRecords(ViewOptions.WeekView);
                return;
            }
            if (viewType == "Month")
            {
                this.PopulateRecords(ViewOptions.MonthView);
                return;
            }
            if (viewType == "Year")
            {
                this.PopulateRecords(ViewOptions.YearView);
                return;
            }
            this.PopulateRecords(ViewOptions.None);
        }

        /// <summary>
        /// Sets only the matching flag and clears none of the others. None, or any value without a
        /// branch here, leaves every flag as it was.
        /// </summary>
        private void setViewType(ViewOptions viewType)
        {
            if (viewType == ViewOptions.DayView)
            {
                IsDayView = true;
            }
            if (viewType == ViewOptions.WeekView)
            {
                IsWeekView = true;
            }
            if (viewType == ViewOptions.MonthView)
            {
                IsMonthView = true;
            }
            if (viewType == ViewOptions.YearView)
            {
                IsYearView = true;
            }
        }

        private void OnDayView()
        {
            ViewOption = ViewOptions.DayView;
            // Page 1 makes PopulateRecords clear the list and scroll to the top before it requests
            // the first page. IsDayView itself is not set here.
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

        /// <summary>
        /// Unlike the paging overload, this one does no StartDate/EndDate check. Its callback
        /// assigns the list directly rather than through the dispatcher.
        /// </summary>
        private void PopulateRecords(Voucher voucher, ViewOptions viewType)
        {
            IsBusy = true;
            SetStartEndDates(viewType);

            // This overload is used only on first load. It sends 15 orders per page with DateTime
            // dates and replaces the whole list rather than appending. An empty result shows a
            // message and leaves the previous list as it was.
            POSDataAccess.GetCreditVoucherOrderSummary(
                new
                {
                    clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    voucherNumber = voucher.VoucherNumber,
                    voucherId = voucher.Id,
                    fromDate = StartDate,
                    toDate = EndDate,
                    pageSize = 15,
                    page = CurrentPage,
                },
                (xx) =>
                {
                    // IsBusy is cleared first, so it ends false on every status, including 401 and
                    // errors.
                    IsBusy = false;
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        try
                        {
                            CreditVoucherOrderResponseBody response = JsonConvert.DeserializeObject<CreditVoucherOrderResponseBody>(xx.Content);
                            // The server's page numbers overwrite the local ones, and the
                            // Next/Previous visibility is worked out again from them.
                            CurrentPage = response.Page;
                            TotalPages = response.TotalPages;
                            // A missing Record or an empty order list both lead to the message. A
                            // null Orders list with a non-null Record is not caught by this check.
                            if (response.Record != null && response.Record.Orders.Count != 0)
                            {
                                CreditVoucherOrders = new ObservableCollection<CreditVoucherOrder>(response.Record.Orders);
                            }
                            else
                            {
                                this.HandleResponseMessage("Customer has not paid for any transactions using this voucher during this date range.");
                            }
                            return;
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            return;
                        }
                    }
                    MessageBox.Show("Something went wrong");
                    return;
                });
        }

        /// <summary>
        /// Used by the view commands, search, clear search and GetNextPage. Whether the list is
        /// cleared depends on CurrentPage when the call is made.
        /// </summary>
        private void PopulateRecords(ViewOptions viewType) {
            IsBusy = true;
            SetStartEndDates(viewType);

            // The presets always compute a start that is not after the end, so in practice only a
            // custom range (None) can fail this check. The comparison includes time of day. For
            // example, a start on the 10th and an end on the 5th shows the message and sends
            // nothing.
            if(StartDate > EndDate)
            {
                MessageBox.Show("To date should be greater or similar than From date.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Hand);
                IsBusy = false;
                return;
            }

            // The list is set to null, not emptied, so the callback must create a new collection
            // before it appends.
            if (CurrentPage == 1)
            {
                CreditVoucherOrders = null;
                ShouldScrollToTop = true;   //Controlled by a behaviour
            }

            // Pages hold 15 orders and the range goes out as "yyyy-MM-dd" strings, with no time
            // part. This differs from the initial load, which sends raw DateTime values.
            POSDataAccess.GetCreditVoucherOrderSummary(
                new
                {
                    clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    voucherNumber = voucher.VoucherNumber,
                    voucherId = voucher.Id,
                    fromDate = this.fromDate,
                    toDate = this.toDate,
                    pageSize = 15,
                    page = CurrentPage,
                },
                (xx) =>
                {
                    IsBusy = false;
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        try
                        {
                            CreditVoucherOrderResponseBody response = JsonConvert.DeserializeObject<CreditVoucherOrderResponseBody>(xx.Content);

                            //UI Thread - Data Binded
                            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                            {

                                // BeginInvoke only queues this action. CurrentPage and TotalPages
                                // below can therefore be set before these orders are appended.
                                IsBusy = false;
                                // True after a page-1 reset, and also before anything has been
                                // loaded.
                                if (CreditVoucherOrders == null)
                                {
                                    CreditVoucherOrders = new ObservableCollection<CreditVoucherOrder>();
                                }
                                // With no Record, nothing is appended and no message is shown,
                                // unlike on first load.
                                if (response.Record != null)
                                {
                                    CreditVoucherOrders.AddRange(response.Record.Orders.ToList());
                                }
                            }));

                            // For page 2 onwards the list already holds earlier pages, so the
                            // server's page number is what GetNextPage builds on next.
                            CurrentPage = response.Page;
                            TotalPages = response.TotalPages;
                            return;
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            return;
                        }
                    }
                    MessageBox.Show("Something went wrong");
                    return;
                });
        }

        /// <summary>
        /// Every branch but None overwrites StartDate and EndDate with values based on
        /// DateTime.Now, so a custom range entered by the user is lost once a preset is chosen. The
        /// DateTime values keep the time of day, while the strings drop it.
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
                    break;
                // Today minus 6 days through today covers seven calendar days, counting today.
                case ViewOptions.WeekView:
                    StartDate = DateTime.Now.AddDays(-6);
                    EndDate = DateTime.Now;
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDate = DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd");
                    break;
                // Today minus 30 days through today covers 31 calendar days.
                case ViewOptions.MonthView:
                    StartDate = DateTime.Now.AddDays(-30);
                    EndDate = DateTime.Now;
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDate = DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd");
                    break;
                // Today minus 364 days through today covers 365 calendar days.
                case ViewOptions.YearView:
                    StartDate = DateTime.Now.AddDays(-364);
                    EndDate = DateTime.Now;
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDate = DateTime.Now.AddDays(-364).ToString("yyyy-MM-dd");
                    break;
                // Only formats the current StartDate and EndDate; the DateTime values themselves
                // are left unchanged.
                case ViewOptions.None:
                    toDate = this.EndDate.ToString("yyyy-MM-dd");
                    fromDate = this.StartDate.ToString("yyyy-MM-dd");
                    break;
                // Any other value falls back to the same range as DayView.
                default:
                    StartDate = DateTime.Now;
                    EndDate = DateTime.Now;
                    fromDate = DateTime.Now.ToString("yyyy-MM-dd");
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    break;
            }
            return;
        }

        /// <summary>
        /// Requests the whole current range with no page or pageSize, sending StartDate and EndDate
        /// as DateTime values. It reads the result as a different response type,
        /// CreditVoucherOrderResponseBody1, whose orders are CustomerOrder items.
        /// </summary>
        private void ExportAll()
        {
            IsBusy = true;
            POSDataAccess.GetCreditVoucherOrderSummary(
                new
                {
                    clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    voucherNumber = voucher.VoucherNumber,
                    voucherId = voucher.Id,
                    fromDate = StartDate,
                    toDate = EndDate,
                },
                (xx) =>
                {
                    // This branch returns without clearing IsBusy.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // Deserialising and writing the file run inside the dispatcher action, so
                        // the try is inside it too; a failure shows its message and clears IsBusy.
                        Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            try
                            {
                                // The whole list is built from one response, so what the server
                                // returns when no page is given decides how many rows the export
                                // contains.
                                var orders = new ObservableCollection<CustomerOrder>(JsonConvert.DeserializeObject<CreditVoucherOrderResponseBody1>(xx.Content).Record.Orders);
                                // Each order becomes an anonymous object whose property names
                                // become the column names. OrderDate is parsed, converted to local
                                // time and written as a two-digit day, short month name,
                                // four-digit year and 12-hour time with AM/PM. The name column
                                // joins first and last name with a space.
                                var dt = ListToDatatableConvertUtility.ConvertToDataTable(
                                    orders.Select(x => new
                                    {
                                        Id = x.ID,
                                        OrderDate = Convert.ToDateTime(x.OrderDate).ToLocalTime().ToString("dd MMM yyyy, h:mm tt"),
                                        CustomerNumber = x.CustomerId,
                                        CustomerName = x.User.FirstName + " " + x.User.LastName,
                                        EmailAddress = x.User.Email,
                                        MobileNumber = x.User.MobileNo,
                                        Subtotal = x.Subtotal,
                                        TaxAmount = x.TaxAmount,
                                        Total = x.GrandTotal,
                                        PaymentType = x.PaymentType,
                                        Status = x.Status,
                                        PaymentStatus = x.PaymentStatus
                                    }).ToList());
                                // StartDate and EndDate are passed through plain ToString(), so
                                // they appear in the current culture's date and time format, time
                                // included.
                                ExcelUtility.WriteDataTableToExcel(dt, "Credit Voucher Orders", "CreditVoucherOrders", "CreditVoucherOrders", StartDate.ToString(), EndDate.ToString());
                                IsBusy = false;
                            }
                            catch (Exception ex)
                            {
                                IsBusy = false;
                                MessageBox.Show(ex.Message);
                            }
                        }));
                    }
                    else
                    {
                        IsBusy = false;
                        MessageBox.Show("Something went wrong");
                    }
                });
        }

        /// <summary>
        /// Increments the page before the call, so the paging overload sees a value above 1 and
        /// appends rather than clears. Each call requests exactly one more page.
        /// </summary>
        public void GetNextPage()
        {
            CurrentPage++;
            // The first true flag wins. For example, if both IsDayView and IsYearView are true,
            // the day range is fetched. With no flag set, None keeps the stored StartDate and
            // EndDate.
            ViewOptions viewType = IsDayView ? ViewOptions.DayView :  (IsWeekView ? ViewOptions.WeekView : (IsMonthView ? ViewOptions.MonthView : (IsYearView ? ViewOptions.YearView : ViewOptions.None)));
            this.PopulateRecords(viewType);
        }
    }
}
