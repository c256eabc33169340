/*
 * Runs a tee booking and cancellation report for the selected course. It loads bookings page by
 * page over a date range chosen by day, week, month or year presets or by custom dates, and it can
 * export that range to Excel. Each command sets page and ViewOption, then calls LoadTee. LoadTee
 * first calls SetStartEndDates, which turns ViewOption into the fDate/tDate request strings and
 * syncs FromDate/ToDate, then sends the request and appends results on the UI dispatcher.
 * OnViewLoaded must run before the other commands, because it creates the TeeBookings collection
 * that the callbacks and the export write into.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Models;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using RestSharp;
using System.Net;
using System.Globalization;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// With a NonShared MEF creation policy, each import gets its own instance, so paging, dates
    /// and filters are not shared between views.
    /// </summary>
    [Export(typeof(TeeBookingNCancellationViewModel))]
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public class TeeBookingNCancellationViewModel : ViewModelBase
    {
        #region Declaration
        /// <summary>
        /// Default DateTime.ToString text of FromDate/ToDate, captured after each load and passed
        /// to the Excel writer as the report's range labels.
        /// </summary>
        private string startDate;
        private string endDate;
        /// <summary>
        /// Strings actually sent to the server. fDate holds only the date, so the range starts at
        /// midnight; tDate adds the time in invariant "h:mm tt" form, e.g. a call at 2:05 PM ends
        /// with "2:05 PM".
        /// </summary>
        private string fDate;
        private string tDate;
        private bool isBusy;
        private string selectedType;
        /// <summary>
        /// Set from the server's Page value after each load, unlike page, which is the number that
        /// gets requested.
        /// </summary>
        private long currentPage = 1;
        /// <summary>
        /// Sent as the request's size, so each LoadTee call asks for up to 50 rows unless PageSize
        /// is changed.
        /// </summary>
        private long pageSize = 50;
        private long totalPages;
        private DateTime fromDate;
        private DateTime toDate;
        private bool isWeekSeleted = false;
        private ObservableCollection<TeeBooking> teeBookings;
        private ObservableCollection<string> typeFilters;
        /// <summary>
        /// Page number put in the request; 1 means a fresh query, and LoadTee then clears the list
        /// before appending. The commands in this class only ever set it to 1.
        /// </summary>
        public int page = 1;
        #endregion
        #region Commands
        public ICommand ViewLoadedCommand { get; set; }
        
        public ICommand DayViewCommand { get; set; }
        public ICommand MonthViewCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand YearViewCommand { get; set; }
        public ICommand FilterCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand ExportExcelCommand { get; set; }
        /// <summary>
        /// Plain auto-property without change notification; the date setters and SetStartEndDates
        /// overwrite it to steer which range the next load uses.
        /// </summary>
        public ViewOptions ViewOption { get; set; }
        public ICommand TypeFilterCommand { get; set; }
        #endregion
        #region Method

        public bool IsBusy
        {
            get => this.isBusy;
            set
            {
                this.isBusy = value;
                this.RaisePropertyChanged(nameof(IsBusy));
            }
        }

        public string SelectedType
        {
            get => this.selectedType;
            set
            {
                this.selectedType = value;
                this.RaisePropertyChanged(nameof(SelectedType));
            }
        }

        public long TotalPages
        {
            get => this.totalPages;
            set
            {
                this.totalPages = value;
                this.RaisePropertyChanged(nameof(TotalPages));
            }
        }

        public long CurrentPage
        {
            get => this.currentPage;
            set
            {
                this.currentPage = value;
                this.RaisePropertyChanged(nameof(CurrentPage));
            }
        }
        public long PageSize
        {
            get => this.pageSize;
            set
            {
                this.pageSize = value;
                this.RaisePropertyChanged(nameof(PageSize));
            }
        }

        /// <summary>
        /// Any assignment, including a bound date-picker edit, switches to a custom range by
        /// resetting ViewOption to None.
        /// </summary>
        public DateTime FromDate
        {
            get => this.fromDate;
            set
            {
                this.fromDate = value;
                ViewOption = ViewOptions.None;
                this.RaisePropertyChanged(nameof(FromDate));
            }
        }

        /// <summary>
        /// Same reset as FromDate, so code that sets both dates must assign ViewOption after them.
        /// </summary>
        public DateTime ToDate
        {
            get => this.toDate;
            set
            {
                this.toDate = value;
                ViewOption = ViewOptions.None;
                this.RaisePropertyChanged(nameof(ToDate));
            }
        }
        public bool IsWeekSelected
        {
            get => this.isWeekSeleted;
            set
            {
                this.isWeekSeleted = value;
                this.RaisePropertyChanged(nameof(IsWeekSelected));
            }
        }
        public ObservableCollection<TeeBooking> TeeBookings
        {
            get => this.teeBookings;
            set
            {
                this.teeBookings = value;
                this.RaisePropertyChanged(nameof(TeeBookings));
            }
        }

        public ObservableCollection<string> TypeFilters
        {
            get => this.typeFilters;
            set
            {
                this.typeFilters = value;
                this.RaisePropertyChanged(nameof(TypeFilters));
            }
        }
        #endregion
        public TeeBookingNCancellationViewModel()
        {
            this.ViewLoadedCommand = new DelegateCommand(this.OnViewLoaded);
            DayViewCommand = new DelegateCommand(this.OnDayView);
            WeekViewCommand = new DelegateCommand(this.OnWeekViewView);
            MonthViewCommand = new DelegateCommand(this.OnMonthView);
            YearViewCommand = new DelegateCommand(this.OnYearView);
            FilterCommand = new DelegateCommand(this.OnFilter);
            ClearSearchCommand = new DelegateCommand(this.OnClearSearch);
            ExportExcelCommand = new DelegateCommand(this.OnExportExcel);
            TypeFilterCommand = new DelegateCommand(this.OnTypeSelection);
        }
        /// <summary>
        /// Reloads with the current page and ViewOption so the new SelectedType value is sent; page
        /// is not reset here.
        /// </summary>
        private void OnTypeSelection()
        {
            this.LoadTee();
        }
        #region OnViewLoaded
        /// <summary>
        /// Initial load: builds the type list, creates the collection and starts on the last seven
        /// days with "All" bookings.
        /// </summary>
        private void OnViewLoaded()
        {
            this.SetTypeFilters();
            TeeBookings = new ObservableCollection<TeeBooking>();
            page = 1;
            IsWeekSelected = true;
            // These assignments reset ViewOption to None through the setters, which is why
            // WeekView is assigned after them.
            this.FromDate = DateTime.Now.AddDays(-6);
            this.ToDate = DateTime.Now;
            this.ViewOption = ViewOptions.WeekView;
            SelectedType = "All";
            this.LoadTee();
            // Read after LoadTee because SetStartEndDates has already updated FromDate/ToDate
            // synchronously before the request goes out.
            startDate = FromDate.ToString();
            endDate = ToDate.ToString();
        }
        #endregion
        private void SetTypeFilters()
        {
            this.TypeFilters = new ObservableCollection<string>();
            this.TypeFilters.Add("All");
            this.TypeFilters.Add("Cancelled");
        }
        /// <summary>
        /// Fetches one page for the current range and type filter and appends it to TeeBookings.
        /// </summary>
        public void LoadTee()
        {
            // A first-page load replaces the rows; any other page number keeps the existing rows
            // and appends to them.
            if (page == 1)
            {
                if (teeBookings != null)
                    teeBookings.Clear();
            }
            // Must run before the request is built, since it fills fDate/tDate from ViewOption.
            this.SetStartEndDates(this.ViewOption);
            this.IsBusy = true;
            // bool_cancelled receives the SelectedType text ("All" or "Cancelled"), not a boolean.
            POSDataAccess.Tees(new
            {
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                fDate = this.fDate,
                tDate = this.tDate,
                bool_cancelled = SelectedType,
                page = page,
                size = pageSize
            }, (response =>
            {
                // An unauthorized reply logs the user out without clearing IsBusy.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                }
                else if (response.StatusCode == HttpStatusCode.OK)
                {
                    // The callback may run off the UI thread, so the bound collection and paging
                    // properties are updated through the dispatcher.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        TeeResponse teeResponse = JsonConvert.DeserializeObject<TeeResponse>(response.Content);
                        this.TeeBookings.AddRange(teeResponse.Record);
                        this.CurrentPage = teeResponse.Page;
                        this.TotalPages = teeResponse.TotalPages;
                        this.IsBusy = false;
                    }));
                }
                else
                {
                    // Any status other than OK or Unauthorized clears the busy flag and shows the
                    // shared error message.
                    this.IsBusy = false;
                    this.HandleUnprocessableResponseErrorMessage();
                }
            }));
        }

        #region Page View Change Event
        /// <summary>
        /// Preset handlers share one pattern: reset to page 1, choose the range, load, then capture
        /// the range labels for export.
        /// </summary>
        private void OnDayView()
        {
            page = 1;
            this.ViewOption = ViewOptions.DayView;
            this.LoadTee();
            startDate = FromDate.ToString();
            endDate = ToDate.ToString();
        }
        private void OnWeekViewView()
        {
            page = 1;
            this.ViewOption = ViewOptions.WeekView;
            this.LoadTee();
            startDate = FromDate.ToString();
            endDate = ToDate.ToString();
        }
        private void OnMonthView()
        {
            page = 1;
            this.ViewOption = ViewOptions.MonthView;
            this.LoadTee();
            startDate = FromDate.ToString();
            endDate = ToDate.ToString();
        }
        private void OnYearView()
        {
            page = 1;
            this.ViewOption = ViewOptions.YearView;
            this.LoadTee();
            startDate = FromDate.ToString();
            endDate = ToDate.ToString();
        }
        #endregion
        #region To Filter the Data
        private void OnFilter()
        {
            // Convert.ToDateTime on a DateTime returns it unchanged, so this compares the picked
            // dates directly and stops before any request if they are reversed.
            if (Convert.ToDateTime(fromDate) > Convert.ToDateTime(toDate))
            {
                MessageBox.Show("Start Date should be less than End Date", "Fenvoria");
                return;
            }
            page = 1;
            // None makes SetStartEndDates use the user's FromDate/ToDate instead of a preset.
            this.ViewOption = ViewOptions.None;
            IsWeekSelected = false;
            this.LoadTee();
            startDate = FromDate.ToString();
            endDate = ToDate.ToString();
        }
        #endregion

        #region To Clear Search
        /// <summary>
        /// Returns to the last-seven-days preset; SelectedType keeps its current value.
        /// </summary>
        private void OnClearSearch()
        {
            page = 1;
            IsWeekSelected = true;
            this.ViewOption = ViewOptions.WeekView;
            this.LoadTee();
            startDate = FromDate.ToString();
            endDate = ToDate.ToString();
        }
        #endregion
        #region Setting the Start and End Date
        /// <summary>
        /// Maps a view option to request strings, then writes them back into FromDate/ToDate so the
        /// pickers show exactly the range being queried.
        /// </summary>
        private void SetStartEndDates(ViewOptions viewType)
        {
            // Cleared for every option; only the WeekView case sets it back to true.
            IsWeekSelected = false;
            switch (viewType)
            {
                case ViewOptions.DayView:
                    // Day view runs from today's midnight up to the current minute.
                    this.fDate = DateTime.Now.ToString("yyyy-MM-dd");
                    this.tDate = DateTime.Now.ToString("yyyy-MM-dd h:mm tt", CultureInfo.InvariantCulture);
                    // Parsing the date-only string sets FromDate to midnight. The setter resets
                    // ViewOption, so it is reassigned at the end of each case.
                    FromDate = Convert.ToDateTime(this.fDate);
                    // Parsing with the same invariant culture used for formatting lets the "h:mm
                    // tt" text round-trip; seconds are dropped, so ToDate becomes the current
                    // minute.
                    ToDate = Convert.ToDateTime(this.tDate, CultureInfo.InvariantCulture);
                    ViewOption = viewType;
                    break;
                case ViewOptions.WeekView:
                    IsWeekSelected = true;
                    this.tDate = DateTime.Now.ToString("yyyy-MM-dd h:mm tt", CultureInfo.InvariantCulture);
                    // AddDays(-6) plus today gives seven calendar days.
                    this.fDate = DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd");
                    FromDate = Convert.ToDateTime(this.fDate);
                    ToDate = Convert.ToDateTime(this.tDate, CultureInfo.InvariantCulture);
                    ViewOption = viewType;
                    break;
                case ViewOptions.MonthView:
                    this.tDate = DateTime.Now.ToString("yyyy-MM-dd h:mm tt", CultureInfo.InvariantCulture);
                    // AddDays(-29) gives thirty calendar days including today.
                    this.fDate = DateTime.Now.AddDays(-29).ToString("yyyy-MM-dd");
                    FromDate = Convert.ToDateTime(this.fDate);
                    ToDate = Convert.ToDateTime(this.tDate, CultureInfo.InvariantCulture);
                    ViewOption = viewType;
                    break;
                case ViewOptions.YearView:
                    this.tDate = DateTime.Now.ToString("yyyy-MM-dd h:mm tt", CultureInfo.InvariantCulture);
                    // AddDays(-364) gives 365 calendar days including today.
                    this.fDate = DateTime.Now.AddDays(-364).ToString("yyyy-MM-dd");
                    FromDate = Convert.ToDateTime(this.fDate);
                    ToDate = Convert.ToDateTime(this.tDate, CultureInfo.InvariantCulture);
                    ViewOption = viewType;
                    break;
                case ViewOptions.None:
                    // Custom range: takes the picked dates as they are, and the round trip
                    // normalizes them, e.g. a FromDate at 09:30 becomes 00:00 and ToDate loses its
                    // seconds.
                    this.tDate = ToDate.ToString("yyyy-MM-dd h:mm tt", CultureInfo.InvariantCulture);
                    this.fDate = FromDate.ToString("yyyy-MM-dd");
                    FromDate = Convert.ToDateTime(this.fDate);
                    ToDate = Convert.ToDateTime(this.tDate, CultureInfo.InvariantCulture);
                    ViewOption = viewType;
                    break;
                // Any other option falls back to the day range.
                default:
                    this.fDate = DateTime.Now.ToString("yyyy-MM-dd");
                    this.tDate = DateTime.Now.ToString("yyyy-MM-dd h:mm tt", CultureInfo.InvariantCulture);
                    FromDate = Convert.ToDateTime(this.fDate);
                    ToDate = Convert.ToDateTime(this.tDate, CultureInfo.InvariantCulture);
                    ViewOption = viewType;
                    break;
            }
        }
        #endregion
        /// <summary>
        /// Exports the whole current range: clears the list, fetches without page or size, writes
        /// the rows to Excel, then reloads the paged view.
        /// </summary>
        private void OnExportExcel()
        {
            // Cleared first so the exported rows are only those returned by this request.
            teeBookings.Clear();
            this.SetStartEndDates(this.ViewOption);
            this.IsBusy = true;
            POSDataAccess.TeesExport(new
            {
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                fDate = this.fDate,
                tDate = this.tDate,
                bool_cancelled = SelectedType
            }, (response =>
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                }
                else if (response.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        TeeResponse teeResponse = JsonConvert.DeserializeObject<TeeResponse>(response.Content);
                        // Rows are added only when Record is present, so an empty reply produces a
                        // file with no data rows.
                        if (teeResponse?.Record != null)
                            this.TeeBookings.AddRange(teeResponse.Record);
                        if (TeeBookings != null)
                        {
                            // Projects each booking to the report columns, converting CreatedAt
                            // and CancelledAt to local time with the "dd MMM yyyy, h:mm tt"
                            // format; CancelledAt stays null for bookings that were not cancelled.
                            ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable((from s in this.TeeBookings
                                                                                                                 select new
                                                                                                                 {
                                                                                                                     s.Id,
                                                                                                                     s.TeeBookingGroupMemberName,
                                                                                                                     s.Holes,
                                                                                                                     s.HoleGroup,
                                                                                                                     CreatedAt = s.CreatedAt.ToLocalTime().ToString("dd MMM yyyy, h:mm tt"),
                                                                                                                     s.TeeTime,
                                                                                                                     CancelledAt = s.CancelledAt == null ? null : s.CancelledAt?.ToLocalTime().ToString("dd MMM yyyy, h:mm tt"),
                                                                                                                     s.Cancelled_By,
                                                                                                                     s.Notes
                                                                                                                 }).ToList())
                                                                                                                , "Tee Booking & Cancel Report",
                                     "TeeBookingNCancelReport", "TeeBookingNCancelReport", startDate.ToString(), endDate.ToString());
                            this.IsBusy = false;
                            // Reloads using the current page value; when that is 1, the exported
                            // rows are cleared and replaced by the first page.
                            this.LoadTee();
                        }
                        
                    }));
                }
                else
                {
                    // Export failures clear the busy flag and show the same error message as
                    // LoadTee.
                    this.IsBusy = false;
                    this.HandleUnprocessableResponseErrorMessage();
                }
            }));

        }
    }

    /// <summary>
    /// Body of a tee reply: LoadTee reads Page and TotalPages from the paging base type, and Record
    /// carries the bookings.
    /// </summary>
    public class TeeResponse : BaseResponseBodyWithPagingSupport
    {
        public ObservableCollection<TeeBooking> Record { get; set; }

    }
}
