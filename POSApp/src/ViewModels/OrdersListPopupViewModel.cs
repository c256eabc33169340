/*
 * Backs a popup listing a course's orders, fetched a page at a time for a date range. The range
 * comes either from a preset period (day, week, month, year) or, in search mode, from the
 * StartDate and EndDate the user picked; PopulateRecords turns it into yyyy-MM-dd strings, sends
 * them with the selected course ID and the paging fields, and adds the returned orders to
 * OrderDetailList on the dispatcher. The lower-case currentpage and pagesize fields are what each
 * request sends, while CurrentPage and TotalPages only display the server's answer. Each view and
 * filter handler resets the list to null before reloading, so a new query never mixes with old
 * rows.
 */
using FileHelpers;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Win32;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.Views;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;

using System.Windows.Input;
using System.Net;
using POSApp.Controls;
using POSApp.Data.DataModels.Settings;
using System.Linq;
using Membership = POSApp.Data.DataModels.Settings.Membership;
using Telerik.Windows.Controls;
using System.Windows;
using POSApp.Data;
using Telerik.Windows.Controls.GridView;
using System.Windows.Documents;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels
{
    [Export(typeof(OrdersListPopupViewModel))]

    public class OrdersListPopupViewModel : ViewModelBase
    {
        string viewType;
        /// <summary>
        /// Set by OnFilter; the load's response clears it once the filtered orders arrive.
        /// </summary>
        bool IsSearchModeOn = false;
        /// <summary>
        /// Request-side date bounds in yyyy-MM-dd form, rewritten by SetStartEndDates inside
        /// PopulateRecords before every request.
        /// </summary>
        string fromDate;
        string toDate;
        /// <summary>
        /// Paging values sent with each request; OnFilter sets both to null for a search, and every
        /// view handler and OnClearSearch restores page 1 of 50.
        /// </summary>
        public int? pagesize = 50;
        public int? currentpage = 1;
        #region Properties

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand DayViewCommand { get; set; }
        public ICommand MonthViewCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand YearViewCommand { get; set; }
        public ICommand FilterCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }

        public ICommand ExportAllMembershipHistoryCommand { get; set; }

        /// <summary>
        /// Chooses the preset period used when not in search mode; the constructor starts it at
        /// WeekView.
        /// </summary>
        public ViewOptions ViewOption { get; set; }

        public string Type { get; set; }

        private bool isDayViewSelected;
        public bool IsDayViewSelected
        {
            get { return isDayViewSelected; }
            set
            {
                isDayViewSelected = value;
                RaisePropertyChanged("IsDayViewSelected");
            }
        }

        private bool isWeekViewSelected;
        public bool IsWeekViewSelected
        {
            get { return isWeekViewSelected; }
            set
            {
                isWeekViewSelected = value;
                RaisePropertyChanged("IsWeekViewSelected");
            }
        }

        private bool isMonthViewSelected;
        public bool IsMonthViewSelected
        {
            get { return isMonthViewSelected; }
            set
            {
                isMonthViewSelected = value;
                RaisePropertyChanged("IsMonthViewSelected");
            }
        }

        private bool isYearViewSelected;
        public bool IsYearViewSelected
        {
            get { return isYearViewSelected; }
            set
            {
                isYearViewSelected = value;
                RaisePropertyChanged("IsYearViewSelected");
            }
        }

        /// <summary>
        /// Display copy of the server's page number; set to null when a search starts and again
        /// when its response arrives.
        /// </summary>
        private int? currentPage;
        public int? CurrentPage
        {
            get { return currentPage; }
            set
            {
                currentPage = value;
                RaisePropertyChanged("CurrentPage");
            }
        }
        private int? totalPages;
        public int? TotalPages
        {
            get { return totalPages; }
            set
            {
                totalPages = value;
                RaisePropertyChanged("TotalPages");
            }
        }
        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        private string searchText;
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                RaisePropertyChanged("SearchText");
            }
        }
        /// <summary>
        /// Picker-bound range start; preset views overwrite it with the computed period start, and
        /// search mode reads it as the user left it.
        /// </summary>
        DateTime _startDate;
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
        DateTime _endDate;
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
        private ObservableCollection<CustomerOrder> orderDetailList;
        public ObservableCollection<CustomerOrder> OrderDetailList
        {
            get { return orderDetailList; }
            set
            {
                orderDetailList = value;
                RaisePropertyChanged("OrderDetailList");
            }
        }
        List<ActionStatus> _ActionStatusList;
        public List<ActionStatus> ActionStatusList
        {
            get { return _ActionStatusList; }
            set
            {
                _ActionStatusList = value;
                RaisePropertyChanged("ActionStatusList");
            }
        }
        bool _shouldScrollToTop;
        public bool ShouldScrollToTop
        {
            get { return _shouldScrollToTop; }
            set
            {
                _shouldScrollToTop = value;
                RaisePropertyChanged("ShouldScrollToTop");
            }
        }
       Membership selectedMemberView;
        public Membership SelectedMemberView
        {
            get { return selectedMemberView; }
            set
            {
                selectedMemberView = value;
                RaisePropertyChanged("SelectedMemberView");
            }
        }



        #endregion Properties

        /// <summary>
        /// The constructor issues the week-view request before creating the commands, so the first
        /// load does not wait for ViewLoadedCommand.
        /// </summary>
        public OrdersListPopupViewModel()
        {
            IsWeekViewSelected = true;
            ViewOption = ViewOptions.WeekView;
            PopulateRecords();
            InitCommand();
        }

        #region Methods
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            DayViewCommand = new DelegateCommand(OnDayView);
            WeekViewCommand = new DelegateCommand(OnWeekViewView);
            MonthViewCommand = new DelegateCommand(OnMonthView);
            YearViewCommand = new DelegateCommand(OnYearView);
            FilterCommand = new DelegateCommand(OnFilter);
            ClearSearchCommand = new DelegateCommand<string>(OnClearSearch);

        }

        /// <summary>
        /// On load this only clears the search state and marks the year option selected; the Type
        /// value passed on is not read by OnClearSearch, and no request is made here.
        /// </summary>
        void OnViewLoaded()
        {

            string type = this.Type;
            OnClearSearch(type);

        }
        /// <summary>
        /// Queries the picked dates in search mode and the selected view's period otherwise, using
        /// the paging fields as they stand at call time.
        /// </summary>
        public void PopulateRecords()
        {
            // IsBusy is set before the request; every outcome except a 401 clears it, the record
            // case doing so on the dispatcher.
            IsBusy = true;
            // Search mode passes None so the range is taken from the picked dates; otherwise the
            // selected view's period is recomputed from the current clock.
            this.SetStartEndDates(this.IsSearchModeOn ? ViewOptions.None : this.ViewOption);
            // The request object is anonymous: course ID from the selected course, the two date
            // strings, and Page and PageSize, which are both null in search mode.
            POSDataAccess.GetOrderListsHistory(new { CourseId = ApplicationData.Instance.SelectedCourse.ID,FirstRecordDate=fromDate,LastRecordDate= toDate, Page=currentpage,PageSize = pagesize }, xx =>
            {
                // A 401 triggers logout and returns without touching IsBusy or the list.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    ListOfCourseOrderResponseModel response = JsonConvert.DeserializeObject<ListOfCourseOrderResponseModel>(xx.Content);
                    // Status 1 in the response body means success; any other value shows the
                    // server's message in an error box.
                    if (response.Status == 1)
                    {
                        // A success with no records clears IsBusy and leaves the paging display
                        // unchanged.
                        if (response.Record != null)
                        {

                            // Only the collection change and IsBusy are posted to the application
                            // dispatcher; the paging updates below run on whichever thread invoked
                            // the callback, so they can land before the rows appear.
                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                IsBusy = false;
                                // The list is created on first arrival after each reset to null,
                                // and later responses add to the same collection rather than
                                // replacing it.
                                if (OrderDetailList == null)
                                {
                                    OrderDetailList = new ObservableCollection<CustomerOrder>();
                                }
                                this.OrderDetailList.AddRange(response.Record.ToList());
                            }));
                            // A search response clears the paging display and turns search mode
                            // off, so the next load uses the preset period again.
                            if (this.IsSearchModeOn)
                            {
                                this.CurrentPage = null;
                                this.TotalPages = null;
                                this.IsSearchModeOn = false;
                            }
                            else
                            {
                                // Both the displayed page and the page sent by the next request
                                // take the server's Page value.
                                this.CurrentPage = currentpage = response.Page;
                                this.TotalPages = response.TotalPages;
                            }
                        }
                        else
                        {
                            IsBusy = false;
                        }
                    }
                    else
                    {
                        IsBusy = false;
                        MessageBox.Show(response.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                else
                {
                    IsBusy = false;
                    // Any status other than 401 or 200 goes to the shared unprocessable-response
                    // handler.
                    HandleUnprocessableResponseErrorMessage();
                }

            });
        }
        void OnFilter()
        {

            // These short-date strings are overwritten by SetStartEndDates with the fixed
            // yyyy-MM-dd before the request is sent.
            fromDate = this.StartDate.ToShortDateString();
            toDate= this.EndDate.ToShortDateString();
            // Search mode clears the rows, the paging fields and their displays, so the filtered
            // result replaces the current list and is requested without page or size.
            OrderDetailList = null;
            IsSearchModeOn = true;
            CurrentPage = null;
            currentpage = null;
            pagesize = null;
            TotalPages = null;
            // Assigning SearchText to itself only re-raises its change notification; the text is
            // not part of the request.
            SearchText = this.SearchText;

            PopulateRecords();
        }

        /// <summary>
        /// Resets the search text and paging to page 1 of 50 and drops the loaded rows without
        /// reloading; the viewType argument is not read, and the year option is only marked
        /// selected, leaving ViewOption as it was.
        /// </summary>
        void OnClearSearch(string viewType)
        {
            this.SearchText = string.Empty;
            currentpage = 1;
            pagesize = 50;
            OrderDetailList = null;
            this.IsYearViewSelected = true;
            this.IsYearViewSelected = true;
        }


        /// <summary>
        /// Each view handler resets paging to page 1 of 50 and drops loaded orders, then reloads so
        /// a period switch starts from the first page.
        /// </summary>
        void OnDayView()
        {
            this.ViewOption = ViewOptions.DayView;
            this.IsDayViewSelected = true;
            this.currentpage = 1;
            this.pagesize = 50;
            this.OrderDetailList = null;
            this.PopulateRecords();
        }

        /// <summary>
        /// Sets page size before page number, unlike its siblings; the order makes no difference
        /// because neither is read until PopulateRecords runs.
        /// </summary>
        void OnWeekViewView()
        {
            this.ViewOption = ViewOptions.WeekView;
            this.IsWeekViewSelected = true;
            this.pagesize = 50;
            this.currentpage = 1;
            this.OrderDetailList = null;
            this.PopulateRecords();
        }

        void OnMonthView()
        {
            this.ViewOption = ViewOptions.MonthView;
            this.IsMonthViewSelected = true;
            this.currentpage = 1;
            this.pagesize = 50;
            this.OrderDetailList = null;
            this.PopulateRecords();
        }

        void OnYearView()
        {
            this.ViewOption = ViewOptions.YearView;
            this.IsYearViewSelected = true;
            this.currentpage = 1;
            this.pagesize = 50;
            this.OrderDetailList = null;
            this.PopulateRecords();
        }

        /// <summary>
        /// Fills both the picker-bound StartDate and EndDate and the request strings. Each preset
        /// period ends today and counts back from it: WeekView subtracts 6 days, giving seven
        /// calendar dates including today, MonthView subtracts 30 for 31 dates, and YearView
        /// subtracts 364 for 365.
        /// </summary>
        private void SetStartEndDates(ViewOptions viewType)
        {
            switch (viewType)
            {
                case ViewOptions.DayView:
                    this.StartDate = DateTime.Now;
                    this.EndDate = DateTime.Now;
                    this.fromDate = DateTime.Now.ToString("yyyy-MM-dd");
                    this.toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    break;
                case ViewOptions.WeekView:
                    this.StartDate = DateTime.Now.AddDays(-6);
                    this.EndDate = DateTime.Now;
                    this.toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    this.fromDate = DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd");
                    break;
                case ViewOptions.MonthView:
                    this.StartDate = DateTime.Now.AddDays(-30);
                    this.EndDate = DateTime.Now;
                    this.toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    this.fromDate = DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd");
                    break;
                case ViewOptions.YearView:
                    this.StartDate = DateTime.Now.AddDays(-364);
                    this.EndDate = DateTime.Now;
                    this.toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    this.fromDate = DateTime.Now.AddDays(-364).ToString("yyyy-MM-dd");
                    break;
                // None keeps the picked dates and only formats them, which is how search mode
                // sends the user's range; the date-only format drops any time of day held by the
                // pickers.
                case ViewOptions.None:
                    this.toDate = this.EndDate.ToString("yyyy-MM-dd");
                    this.fromDate = this.StartDate.ToString("yyyy-MM-dd");
                    break;
                // Any other option falls back to today only, the same as DayView.
                default:
                    this.StartDate = DateTime.Now;
                    this.EndDate = DateTime.Now;
                    this.fromDate = DateTime.Now.ToString("yyyy-MM-dd");
                    this.toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    break;
            }
        }
        #endregion Methods
    }

}
