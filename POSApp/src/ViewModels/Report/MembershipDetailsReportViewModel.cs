/*
 * Loads a membership-details report for the selected location over a date range and exports the
 * shown rows to Excel. Each command handler sets ViewOption and then calls LoadData. LoadData
 * calls SetStartEndDates, which turns ViewOption into StartDate, EndDate and the toggle flags, and
 * then sends an asynchronous request. The request's callback refills MembershipDetailsRecord on
 * the dispatcher. ViewOption must therefore be set before LoadData runs. Until ViewLoadedCommand
 * fires, both dates hold default(DateTime) and the collection is empty.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Data.Repository;
using POSApp.Models;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// NonShared makes MEF build a new instance for every import, so each report view keeps its own
    /// dates, flags and rows.
    /// </summary>
    [Export(typeof(MembershipDetailsReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MembershipDetailsReportViewModel : ViewModelBase
    {
        bool isBusy;
        /// <summary>
        /// Backing fields for the toggle properties; SetStartEndDates sets exactly one of the four
        /// to true for each preset.
        /// </summary>
        bool isWeekSeleted;bool isDaySeleted;
        DateTime _startDate;
        DateTime _endDate;
        /// <summary>
        /// Created once in the constructor and later changed in place with Clear and AddRange, so
        /// bound controls follow it through collection notifications rather than a property change.
        /// </summary>
        ObservableCollection<MembershipDetails> membershipDetailsRecord;

        #region Commands
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand DayViewCommand { get; set; }
        public ICommand MonthViewCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand YearViewCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand ExportAllItemReportIntoExcelCommand { get; set; }
        #endregion

        /// <summary>
        /// Raises no change notification; it only passes the chosen range kind from a command
        /// handler to SetStartEndDates through LoadData.
        /// </summary>
        public ViewOptions ViewOption { get; set; }
        /// <summary>
        /// Set true when LoadData starts and set false in the response callback, on both the OK and
        /// the non-OK paths.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return isBusy; ;
            }
            set
            {
                this.isBusy = value;
                this.RaisePropertyChanged("IsBusy");
            }
        }

        public bool IsWeekSelected
        {
            get
            {
                return this.isWeekSeleted;
            }
            set
            {
                this.isWeekSeleted = value;
                this.RaisePropertyChanged("IsWeekSelected");
            }
        }

        public bool IsDaySelected
        {
            get
            {
                return this.isDaySeleted;
            }
            set
            {
                this.isDaySeleted = value;
                this.RaisePropertyChanged("IsDaySelected");
            }
        }

        bool isMonthSeleted;

        public bool IsMonthSelected
        {
            get
            {
                return this.isMonthSeleted;
            }
            set
            {
                this.isMonthSeleted = value;
                this.RaisePropertyChanged("IsMonthSelected");
            }
        }

        bool isYearSeleted;

        public bool IsYearSelected
        {
            get
            {
                return this.isYearSeleted;
            }
            set
            {
                this.isYearSeleted = value;
                this.RaisePropertyChanged("IsYearSelected");
            }
        }
       

        /// <summary>
        /// Written by the user's date picker for a custom search and overwritten by
        /// SetStartEndDates whenever a preset is loaded.
        /// </summary>
        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                RaisePropertyChanged("StartDate");
            }
        }
        
        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                RaisePropertyChanged("EndDate");
            }
        }
        /// <summary>
        /// Only the constructor assigns this property; LoadData fills the existing instance instead
        /// of replacing it.
        /// </summary>
        public ObservableCollection<MembershipDetails> MembershipDetailsRecord
        {
            get { return membershipDetailsRecord; }
            set
            {
                membershipDetailsRecord = value;
                RaisePropertyChanged("MembershipDetailsRecord");
            }
        }

        /// <summary>
        /// Only wires the commands and defaults the week toggle; nothing is fetched until
        /// ViewLoadedCommand runs.
        /// </summary>
        public MembershipDetailsReportViewModel()
        {
            IsWeekSelected = true;
            MembershipDetailsRecord = new ObservableCollection<MembershipDetails>();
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
        /// The first display uses the same reset as Clear, so the view opens on the last 7 days.
        /// </summary>
        void OnViewLoaded()
        {
            OnClearSearch();
        }

        /// <summary>
        /// Any dates the user picked are discarded, because the week preset recomputes both ends
        /// from today.
        /// </summary>
        private void OnClearSearch()
        {
            IsWeekSelected = true;
            ViewOption = ViewOptions.WeekView;
            LoadData();
        }

        /// <summary>
        /// SetStartEndDates assigns the same option to ViewOption again, so the value set here is
        /// the one that stays.
        /// </summary>
        void OnDayView()
        {
            ViewOption = ViewOptions.DayView;
            LoadData();
        }
        void OnWeekViewView()
        {
            ViewOption = ViewOptions.WeekView;
            LoadData();
        }
        void OnMonthView()
        {
            ViewOption = ViewOptions.MonthView;
            LoadData();
        }
        void OnYearView()
        {
            ViewOption = ViewOptions.YearView;
            LoadData();
        }
        /// <summary>
        /// Both dates still carry their time of day at this point, so the check compares full
        /// values. For example, a start and end on the same day at 15:00 and 09:00 is rejected.
        /// </summary>
        void OnSearch()
        {
            // A custom range is accepted only when start is not after end. Equal dates give a
            // one-day range.
            if (Convert.ToDateTime(_startDate) > Convert.ToDateTime(_endDate))
            {
                // On rejection nothing reloads, and the current rows, dates and ViewOption stay as
                // they were.
                MessageBox.Show("Start Date should be less than End Date", "Fenvoria");
                return;
            }
            // None tells SetStartEndDates to keep the dates the user picked and only strip their
            // time, instead of recomputing them from today.
            ViewOption = ViewOptions.None;
            LoadData();
        }

        /// <summary>
        /// The anonymous request object copies StartDate and EndDate when it is built, so
        /// SetStartEndDates must run first for the request to carry midnight-trimmed dates.
        /// </summary>
        public void LoadData()
        {
            try
            {
                IsBusy = true;
                SetStartEndDates(ViewOption);

                // The request is sent with a callback. IsBusy is cleared for every response, and
                // any status other than 200 OK is reported to the user. The catch below only
                // covers exceptions thrown while the request is being sent, not errors inside the
                // callback.
                POSDataAccess.MembershipDetails(new { LocationId = ApplicationData.Instance.SelectedCourse.ID, StartDate, EndDate }, xx =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // A Status of 1 marks success; any other value is treated as a server-side
                        // refusal that carries a Message.
                        var response = JsonConvert.DeserializeObject<MembershipDetailsResponse>(xx.Content);
                        // IsBusy drops before the queued row update runs, so the busy indicator
                        // can clear slightly before the new rows appear.
                        IsBusy = false;
                        if (response.Status == 1)
                        {
                            // The collection is bound to the UI, so it must be changed on the
                            // dispatcher thread. A successful response with a null Record leaves
                            // the previous rows in place.
                            App.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (response.Record != null)
                                {
                                    MembershipDetailsRecord.Clear();
                                    MembershipDetailsRecord.AddRange(response.Record.ToList());
                                }
                            }));
                        }
                        else
                        {
                            // On this path the previous rows stay visible and only the server's
                            // message is shown.
                            HandleResponseMessage(response.Message, null);
                        }
                    }
                    else
                    {
                        IsBusy = false;
                        // Transport or HTTP failures get a generic error because no typed body is
                        // parsed.
                        HandleUnprocessableResponseErrorMessage(true, null);
                    }
                });
            }
            catch (Exception ex)
            {
                // Covers failures while building or sending the request, for example when no
                // location is selected and reading its ID throws. IsBusy is not reset here.
                HandleExceptionErrorMessage(true, ex);
            }
        }

        /// <summary>
        /// Each preset range ends today and includes both ends, with times cut to midnight through
        /// a yyyy-MM-dd round-trip. Week covers 7 days (today minus 6), month covers 30 days (today
        /// minus 29), and year covers 365 days (today minus 364). For example, a week ending on the
        /// 10th starts on the 4th.
        /// </summary>
        void SetStartEndDates(ViewOptions viewType)
        {
            // The strings exist only to drop the time part: formatting to yyyy-MM-dd and parsing
            // back yields midnight of the same day.
            string fromDatestr; string toDatestr;
            switch (viewType)
            {
                case ViewOptions.DayView:
                    // Exactly one Is*Selected flag is set per preset so that one toggle shows as
                    // active. None leaves the flags as they were.
                    IsYearSelected = false;
                    IsDaySelected = true;
                    IsWeekSelected = false;
                    IsMonthSelected = false;
                    // For example, 14:30 today becomes today at 00:00 for both StartDate and
                    // EndDate, so the day view covers one calendar day.
                    fromDatestr = DateTime.Now.ToString("yyyy-MM-dd");
                    toDatestr = DateTime.Now.ToString("yyyy-MM-dd");
                    StartDate = Convert.ToDateTime(fromDatestr);
                    EndDate = Convert.ToDateTime(toDatestr);
                    ViewOption = viewType;
                    break;
                case ViewOptions.WeekView:
                    IsWeekSelected = true;
                    IsYearSelected = false;
                    IsDaySelected = false;
                    IsMonthSelected = false;
                    toDatestr = DateTime.Now.ToString("yyyy-MM-dd");
                    // Six days are subtracted before formatting, so the start lands at midnight
                    // six days back and the week includes today.
                    fromDatestr = (DateTime.Now.AddDays(-6)).ToString("yyyy-MM-dd");
                    StartDate = Convert.ToDateTime(fromDatestr);
                    EndDate = Convert.ToDateTime(toDatestr);
                    ViewOption = viewType;
                    break;
                case ViewOptions.MonthView:
                    IsYearSelected = false;
                    IsDaySelected = false;
                    IsWeekSelected = false;
                    IsMonthSelected = true;
                    toDatestr = DateTime.Now.ToString("yyyy-MM-dd");
                    // For example, a month ending on the 31st starts on the 2nd, since 31 minus 29
                    // is 2.
                    fromDatestr = (DateTime.Now.AddDays(-29)).ToString("yyyy-MM-dd");
                    StartDate = Convert.ToDateTime(fromDatestr);
                    EndDate = Convert.ToDateTime(toDatestr);
                    ViewOption = viewType;
                    break;
                case ViewOptions.YearView:
                    IsYearSelected = true;
                    IsDaySelected = false;
                    IsWeekSelected = false;
                    IsMonthSelected = false;
                    toDatestr = DateTime.Now.ToString("yyyy-MM-dd");
                    // The range always spans 365 calendar days, counted back from today including
                    // today, whatever the calendar year's length.
                    fromDatestr = DateTime.Now.AddDays(-364).ToString("yyyy-MM-dd");
                    StartDate = Convert.ToDateTime(fromDatestr);
                    EndDate = Convert.ToDateTime(toDatestr);
                    ViewOption = viewType;
                    break;
                case ViewOptions.None:
                    // Only the time is stripped from the user's own dates. No toggle flag changes,
                    // so the last highlighted preset stays shown.
                    toDatestr = EndDate.ToString("yyyy-MM-dd");
                    fromDatestr = StartDate.ToString("yyyy-MM-dd");
                    StartDate = Convert.ToDateTime(fromDatestr);
                    EndDate = Convert.ToDateTime(toDatestr);
                    ViewOption = viewType;
                    break;
                // Any other value falls back to a one-day range for today but highlights the week
                // toggle.
                default:
                    IsWeekSelected = true;
                    IsYearSelected = false;
                    IsDaySelected = false;
                    IsMonthSelected = false;
                    fromDatestr = DateTime.Now.ToString("yyyy-MM-dd");
                    toDatestr = DateTime.Now.ToString("yyyy-MM-dd");
                    StartDate = Convert.ToDateTime(fromDatestr);
                    EndDate = Convert.ToDateTime(toDatestr);
                    ViewOption = viewType;
                    break;
            }

        }
        /// <summary>
        /// Exports whatever rows are currently shown, which may come from an earlier load if the
        /// latest one failed.
        /// </summary>
        void ExportAllItemReportIntoExcel()
        {
            // An empty collection still passes this check and exports a sheet with headers only.
            if (MembershipDetailsRecord == null) return;
            // The projection fixes the exported columns and their order. The column headers come
            // from these property names through the DataTable conversion.
            var exportData = (from x in MembershipDetailsRecord
                              select new
                              {
                                  x.ClassTypeName,
                                  x.ActiveCount,
                                  x.LifeTimeCount,
                              }).ToList();
            // The date range passed with the export uses DateTime.ToString(), so it follows the
            // current culture and shows a midnight time.
            ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(exportData), "Membership Details Report", "MembershipDetailsReport", "MembershipDetailsReport", StartDate.ToString(), EndDate.ToString(), false, null);
        }
    }
}
