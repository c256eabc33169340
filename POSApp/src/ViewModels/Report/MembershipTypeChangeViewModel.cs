/*
 * Backs a paged report of membership type changes for the selected course between StartDate and
 * EndDate, optionally filtered by search text. Day, week, month and year commands choose a preset
 * range through ViewOption. SetStartEndDates turns that choice into dates and selection flags.
 * LoadData sends the range and page to POSDataAccess and appends each page to the bound collection
 * on the UI dispatcher. A counter, loadRequestId, makes replies to superseded requests be ignored.
 * Export sends the same filters without paging fields and writes formatted rows to an Excel file.
 */
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Data;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// NonShared gives each import a fresh instance, so pages, filters and results are never shared
    /// between views.
    /// </summary>
    [Export(typeof(MembershipTypeChangeViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]

    public class MembershipTypeChangeViewModel : ViewModelBase
    {
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand DayViewCommand { get; set; }
        public ICommand MonthViewCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand YearViewCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand ExportAllItemReportIntoExcelCommand { get; set; }


        /// <summary>
        /// Holds the preset range that the next LoadData applies. Setting any of the four date
        /// properties resets it to None, which turns the range into a custom one. Its setter raises
        /// no change notification.
        /// </summary>
        private ViewOptions _viewOption;
        public ViewOptions ViewOption
        {
            get { return _viewOption; }
            set { _viewOption = value; }
        }


        private bool isBusy;
        public bool IsBusy
        {
            get { return this.isBusy; }
            set { this.isBusy = value; this.RaisePropertyChanged("IsBusy"); }
        }

        /// <summary>
        /// Sent as the requested page. After each successful reply, the server's Page value
        /// replaces it.
        /// </summary>
        private long currentPage = 1;
        public long CurrentPage
        {
            get { return currentPage; }
            set { currentPage = value; this.RaisePropertyChanged("CurrentPage"); }
        }
        public int page = 1;
        /// <summary>
        /// Incremented by every LoadData call. A reply is applied only if the id captured for it
        /// still equals this value.
        /// </summary>
        private int loadRequestId;
        private long pageSize = 50;
        public long PageSize
        {
            get { return pageSize; }
            set { pageSize = value; this.RaisePropertyChanged("PageSize"); }
        }

        private long totalPages;
        public long TotalPages
        {
            get { return totalPages; }
            set { totalPages = value; this.RaisePropertyChanged("TotalPages"); }
        }

        /// <summary>
        /// Like StartDate and EndDate, these setters reset ViewOption to None. LoadData sends only
        /// StartDate and EndDate.
        /// </summary>
        private DateTime fromDate;
        public DateTime FromDate
        {
            get
            {
                return fromDate;
            }
            set
            {
                fromDate = value;
                ViewOption = ViewOptions.None; this.RaisePropertyChanged("FromDate");
            }
        }
        private DateTime toDate;
        public DateTime ToDate
        {
            get
            {
                return toDate;
            }
            set
            {
                toDate = value;
                ViewOption = ViewOptions.None; this.RaisePropertyChanged("ToDate");
            }
        }

        private bool isWeekSeleted;
        public bool IsWeekSelected
        {
            get { return isWeekSeleted; }
            set
            {
                isWeekSeleted = value;
                this.RaisePropertyChanged("IsWeekSelected");
            }
        }

        private bool isDaySeleted;
        public bool IsDaySelected
        {
            get { return isDaySeleted; }
            set
            {
                isDaySeleted = value;
                this.RaisePropertyChanged("IsDaySelected");
            }
        }

        private bool isMonthSeleted;
        public bool IsMonthSelected
        {
            get { return isMonthSeleted; }
            set
            {
                isMonthSeleted = value;
                this.RaisePropertyChanged("IsMonthSelected");
            }
        }

        private bool isYearSeleted;
        public bool IsYearSelected
        {
            get { return isYearSeleted; }
            set
            {
                isYearSeleted = value;
                this.RaisePropertyChanged("IsYearSelected");
            }
        }
        /// <summary>
        /// SetStartEndDates writes through these setters, and each write sets ViewOption to None.
        /// That method therefore assigns ViewOption last, and that order must be kept.
        /// </summary>
        private DateTime _startDate;
        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                ViewOption = ViewOptions.None; this.RaisePropertyChanged("StartDate");
            }
        }

        private DateTime _endDate;
        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                ViewOption = ViewOptions.None; this.RaisePropertyChanged("EndDate");
            }
        }

        private ObservableCollection<POSApp.Models.MembershipTypeChange> membershipTypeChangeRecord;
        public ObservableCollection<POSApp.Models.MembershipTypeChange> MembershipTypeChangeRecord
        {
            get { return membershipTypeChangeRecord; }
            set { membershipTypeChangeRecord = value; this.RaisePropertyChanged("MembershipTypeChangeRecord"); }
        }

        private string searchText;
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;

                this.RaisePropertyChanged("SearchText");
            }
        }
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

        /// <summary>
        /// Starts in week mode with an empty list and default dates until OnViewLoaded runs.
        /// currentPage is written to the field directly, so no change notification is raised for
        /// it.
        /// </summary>
        public MembershipTypeChangeViewModel()
        {
            IsWeekSelected = true;
            currentPage = 1;
            MembershipTypeChangeRecord = new ObservableCollection<POSApp.Models.MembershipTypeChange>();

            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            DayViewCommand = new DelegateCommand(OnDayView);
            WeekViewCommand = new DelegateCommand(OnWeekViewView);
            MonthViewCommand = new DelegateCommand(OnMonthView);
            YearViewCommand = new DelegateCommand(OnYearView);
            SearchCommand = new DelegateCommand(OnSearch);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            ExportAllItemReportIntoExcelCommand = new DelegateCommand(ExportAllItemReportIntoExcel);
        }


        /// <summary>
        /// Loading the view runs the same reset as clearing the search: week range, page 1 and no
        /// search text.
        /// </summary>
        private void OnViewLoaded()
        {
            CurrentPage = 1;
            OnClearSearch();

        }
        /// <summary>
        /// SetStartEndDates sets the week dates and ViewOption to WeekView, so the load that
        /// follows recomputes the same week range.
        /// </summary>
        private void OnClearSearch()
        {
            SearchText = string.Empty;
            ShouldScrollToTop = true;
            CurrentPage = 1;
            IsWeekSelected = true;
            SetStartEndDates(ViewOptions.WeekView);
            LoadData(ViewOptions.WeekView);
        }
        /// <summary>
        /// Each preset handler only records its choice and returns to page 1; the dates are
        /// computed inside LoadData from ViewOption.
        /// </summary>
        private void OnDayView()
        {
            this.ViewOption = ViewOptions.DayView;
            CurrentPage = 1;
            LoadData(ViewOption);
        }
        private void OnWeekViewView()
        {
            this.ViewOption = ViewOptions.WeekView;
            CurrentPage = 1;
            LoadData(ViewOption);
        }
        private void OnMonthView()
        {
            this.ViewOption = ViewOptions.MonthView;
            CurrentPage = 1;
            LoadData(ViewOption);
        }
        private void OnYearView()
        {
            this.ViewOption = ViewOptions.YearView;
            CurrentPage = 1;
            LoadData(ViewOption);
        }

        /// <summary>
        /// A start date after the end date shows a message and sends no request. With ViewOption
        /// set to None, SetStartEndDates keeps the user's dates but truncates them to midnight. For
        /// example, a start of 14:30 on some day becomes 00:00 of that day.
        /// </summary>
        private void OnSearch()
        {
            if (Convert.ToDateTime(_startDate) > Convert.ToDateTime(_endDate))
            {
                MessageBox.Show("Start Date should be less than End Date", "Fenvoria");
                return;
            }
            ViewOption = ViewOptions.None;
            // Assigning the property to itself only raises its change notification again.
            SearchText = this.SearchText;
            CurrentPage = 1;
            LoadData(ViewOption);

        }

        #region GetData For Next Page
        /// <summary>
        /// Appends the next page for scrolling, with the search text too, since the server pages
        /// the search results.
        /// </summary>
        public void GetNextPage()
        {
            // Uses the stored ViewOption, so a preset range is recomputed from the current day
            // while a custom range keeps its dates.
            CurrentPage += 1;
            LoadData(ViewOption);
        }
        #endregion
        #region Method To Load Data
        /// <summary>
        /// The viewType argument is not read; the range comes from ViewOption through
        /// SetStartEndDates. Requesting page 1 sets the list to null, so the first reply creates a
        /// new collection instead of appending to old rows.
        /// </summary>
        public void LoadData(ViewOptions viewType)
        {
            try
            {
                IsBusy = true;
                // Captures this call's id for both checks below. For example, if a week load with
                // id 3 is overtaken by a search with id 4, the reply for id 3 is ignored and only
                // id 4 fills the list.
                int requestId = ++loadRequestId;
                if (CurrentPage == 1)
                {
                    MembershipTypeChangeRecord = null;
                    ShouldScrollToTop = true;
                }
                SetStartEndDates(ViewOption);


                // Query, StartDate and EndDate are read from the properties at send time. The page
                // size is sent as a fixed 50.
                POSDataAccess.MembershipTypeChange(new
                {
                    CourseId = ApplicationData.Instance.SelectedCourse.ID,
                    Query = SearchText,
                    StartDate = StartDate,
                    EndDate = EndDate,
                    
                    Page = CurrentPage,
                    PageSize = 50
                }, (xx) =>
                {
                    // Responses to an older request are dropped; non-OK responses and Status
                    // values other than 1 only clear IsBusy.
                    if (requestId != loadRequestId) return;
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        MembershipTypeChangeResponse response = JsonConvert.DeserializeObject<MembershipTypeChangeResponse>(xx.Content);
                        if (response.Status == 1)
                        {
                            // Rows are added on the UI thread. The id is checked again there,
                            // because a newer load may start between queuing this action and
                            // running it.
                            App.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (requestId != loadRequestId) return;
                                IsBusy = false;
                                if (MembershipTypeChangeRecord == null)
                                {
                                    MembershipTypeChangeRecord = new ObservableCollection<POSApp.Models.MembershipTypeChange>();
                                }
                                MembershipTypeChangeRecord.AddRange(response.Record.ToList());
                            }));

                            // Set outside the dispatched action. A TotalPages of 0 is stored as 1,
                            // so an empty result still counts as one page.
                            CurrentPage = response.Page;
                            TotalPages = (response.TotalPages == 0) ? 1 : response.TotalPages;
                        }
                        else
                        {
                            IsBusy = false;
                        }
                    }
                    else
                    {
                        IsBusy = false;
                    }
                });
            }
            catch (Exception ex)
            {
                // Exceptions raised while building or sending the request go to the shared error
                // handler.
                HandleExceptionErrorMessage(true, ex);
            }

        }
        #endregion
        #region Method To Set Start And End Peeriod on the basis of view Type
        /// <summary>
        /// Sets exactly one selection flag and the StartDate/EndDate pair from the current day: day
        /// 0, week 6, month 29 and year 364 days back, each counting today. None clears all four
        /// flags and keeps the current dates without their time of day. Any other value reaches
        /// default, which marks week but uses the 29-day span.
        /// </summary>
        private void SetStartEndDates(ViewOptions viewType)
        {
            string strStartDate;
            string strEndDate;
            switch (viewType)
            {
                case ViewOptions.DayView:
                    IsYearSelected = false;
                    IsDaySelected = true;
                    IsWeekSelected = false;
                    IsMonthSelected = false;
                    // Formatting to yyyy-MM-dd and parsing back drops the time part, so both ends
                    // of the range fall at midnight.
                    strEndDate = DateTime.Now.ToString("yyyy-MM-dd");
                    strStartDate = DateTime.Now.ToString("yyyy-MM-dd");
                    StartDate = Convert.ToDateTime(strStartDate);
                    EndDate = Convert.ToDateTime(strEndDate);
                    // Assigned after the dates because the StartDate and EndDate setters have just
                    // reset ViewOption to None.
                    ViewOption = viewType;
                    break;
                case ViewOptions.WeekView:
                    IsWeekSelected = true;
                    IsYearSelected = false;
                    IsDaySelected = false;
                    IsMonthSelected = false;
                    strEndDate = DateTime.Now.ToString("yyyy-MM-dd");
                    strStartDate = DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd");
                    StartDate = Convert.ToDateTime(strStartDate);
                    EndDate = Convert.ToDateTime(strEndDate);
                    ViewOption = viewType;
                    break;
                case ViewOptions.MonthView:
                    IsYearSelected = false;
                    IsDaySelected = false;
                    IsWeekSelected = false;
                    IsMonthSelected = true;
                    strEndDate = DateTime.Now.ToString("yyyy-MM-dd");
                    strStartDate = DateTime.Now.AddDays(-29).ToString("yyyy-MM-dd");
                    StartDate = Convert.ToDateTime(strStartDate);
                    EndDate = Convert.ToDateTime(strEndDate);
                    ViewOption = viewType;
                    break;
                case ViewOptions.YearView:
                    IsYearSelected = true;
                    IsDaySelected = false;
                    IsWeekSelected = false;
                    IsMonthSelected = false;
                    strEndDate = DateTime.Now.ToString("yyyy-MM-dd");
                    strStartDate = DateTime.Now.AddDays(-364).ToString("yyyy-MM-dd");
                    StartDate = Convert.ToDateTime(strStartDate);
                    EndDate = Convert.ToDateTime(strEndDate);
                    ViewOption = viewType;
                    break;
                case ViewOptions.None:
                    IsYearSelected = false;
                    IsDaySelected = false;
                    IsWeekSelected = false;
                    IsMonthSelected = false;
                    strEndDate = this.EndDate.ToString("yyyy-MM-dd");
                    strStartDate = this.StartDate.ToString("yyyy-MM-dd");
                    StartDate = Convert.ToDateTime(strStartDate);
                    EndDate = Convert.ToDateTime(strEndDate);
                    ViewOption = viewType;
                    break;
                default:
                    IsWeekSelected = true;
                    IsYearSelected = false;
                    IsDaySelected = false;
                    IsMonthSelected = false;
                    strEndDate = DateTime.Now.ToString("yyyy-MM-dd");
                    strStartDate = DateTime.Now.AddDays(-29).ToString("yyyy-MM-dd");
                    StartDate = Convert.ToDateTime(strStartDate);
                    EndDate = Convert.ToDateTime(strEndDate);
                    ViewOption = viewType;
                    break;
            }
        }
        #endregion

        #region Methods to export data into excel as per user search
        /// <summary>
        /// Sends the current course, query and range with no Page or PageSize fields, unlike
        /// LoadData's paged request.
        /// </summary>
        private void ExportAllItemReportIntoExcel()
        {
            {
                var requestBody = new
                {
                    CourseId = ApplicationData.Instance.SelectedCourse.ID,
                    Query = SearchText,
                    StartDate = this.StartDate,
                    EndDate = this.EndDate
                };
                ExportAllItemIntoExcelBySearch(requestBody);

            }
        }
        /// <summary>
        /// No loadRequestId check is made here, so this reply is written whatever loads are in
        /// progress. IsBusy is cleared on every branch, and failures go to the shared handler for
        /// unprocessable responses.
        /// </summary>
        private void ExportAllItemIntoExcelBySearch(object requestBody)
        {
            IsBusy = true;
            POSDataAccess.MembershipTypeChange(requestBody, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    MembershipTypeChangeResponse response = JsonConvert.DeserializeObject<MembershipTypeChangeResponse>(xx.Content);
                    if (response.Status == 1)
                    {
                        // Projects each record to fixed export columns. The change date becomes
                        // day, short month and year, and the last-changed time is converted to
                        // local time with hour and AM/PM. Null values stay null.
                        var _first = new ObservableCollection<POSApp.Models.MembershipTypeChange>(response.Record)
                        .Select(voucher => new
                        {
                            voucher.MembershipId,
                            voucher.MemberName,
                            voucher.MembershipClassType,
                            DateOfchange = (voucher.DateOfchange)?.ToString("dd MMM, yyyy"),
                            voucher.Action,
                            voucher.ChangedByName,
                            LastChangedAt  = voucher.LastChangedAt?.ToLocalTime().ToString("dd MMM yyyy, h:mm tt")
                        })
                        .ToList();
                        var data = ListToDatatableConvertUtility.ConvertToDataTable(_first);
                        // The sheet title and file name are fixed. The range is passed as
                        // yyyy-MM-dd text, and the final argument is false, unlike the
                        // outstanding-balance export.
                        ExcelUtility.WriteDataTableToExcel(data, "Membership Type Change Report", "ItemReport", "ItemReport", StartDate.ToString("yyyy-MM-dd"), EndDate.ToString("yyyy-MM-dd"), false);
                        IsBusy = false;
                    }
                    else
                    {
                        IsBusy = false;
                        HandleUnprocessableResponseErrorMessage(true, xx);
                    }
                }
                else
                {
                    IsBusy = false;
                    HandleUnprocessableResponseErrorMessage(true, xx);
                }
            });
        }
        #endregion


    }
}
