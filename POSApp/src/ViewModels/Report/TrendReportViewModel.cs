/*
 * Drives a trend report that a server-side report viewer inside the TrendReport view renders, for
 * a day, week, month or year window or for a custom date range. The loaded command points the
 * viewer at the report server and report once. Each period command or filter then goes through
 * RefreshReportViewer, which recomputes the date window with SetStartEndDates and pushes the club
 * and date parameters to the server report. The date properties are shared state: commands write
 * them, SetStartEndDates rewrites them, and the refresh reads them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.ServiceLocation;
using POSApp.Common;
using POSApp.Helpers;
using POSApp.Models;
using POSApp.Views;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using POSApp.Config;
using POSApp.Data.Repository;
using POSApp.Views.Reports;
using POSApp.DialogWindows;

namespace POSApp.ViewModels.Report
{
    [Export(typeof(TrendReportViewModel))]
    public class TrendReportViewModel : ViewModelBase
    {
        #region Private variables
        /// <summary>
        /// View passed in by the constructor; every report call goes through its _reportViewer
        /// control.
        /// </summary>
        private POSApp.Views.Reports.TrendReport TrendReportView;
        /// <summary>
        /// Date strings in yyyy-MM-dd form, sent as the FromDate and ToDate report parameters;
        /// SetStartEndDates rewrites them on every refresh, so a value set elsewhere lasts only
        /// until the next refresh.
        /// </summary>
        private string _fromDate;
        private string _toDate;
        private DateTime _startDate;
        private DateTime _endDate;
        private bool isDayViewSelected;
        private bool isWeekViewSelected;
        private bool isMonthViewSelected;
        private bool isYearViewSelected;
        /// <summary>
        /// Guards the one-time server, credential and report-path setup in OnViewLoaded, so a
        /// reloaded view only refreshes.
        /// </summary>
        private bool _isReportViewerLoaded = false;
        #endregion
        #region Public Properties

        public string fromDate
        {
            get { return _fromDate; }
            set
            {
                _fromDate = value;
                this.RaisePropertyChanged("fromDate");
            }
        }

        public string toDate
        {
            get { return _toDate; }
            set
            {
                _toDate = value;
                this.RaisePropertyChanged("toDate");
            }
        }



        /// <summary>
        /// Picked range start; SetStartEndDates reads it only in the None case, and every other
        /// period overwrites it.
        /// </summary>
        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                this.RaisePropertyChanged("StartDate");
            }
        }

        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                this.RaisePropertyChanged("EndDate");
            }
        }


        /// <summary>
        /// Selection flags for the period toggles; this class sets only IsWeekViewSelected, on
        /// construction, load and clear.
        /// </summary>
        public bool IsDayViewSelected
        {
            get { return isDayViewSelected; }
            set
            {
                isDayViewSelected = value;
                this.RaisePropertyChanged("IsDayViewSelected");
            }
        }

        public bool IsWeekViewSelected
        {
            get { return isWeekViewSelected; }
            set
            {
                isWeekViewSelected = value;
                this.RaisePropertyChanged("IsWeekViewSelected");
            }
        }

        public bool IsMonthViewSelected
        {
            get { return isMonthViewSelected; }
            set
            {
                isMonthViewSelected = value;
                this.RaisePropertyChanged("IsMonthViewSelected");
            }
        }

        public bool IsYearViewSelected
        {
            get { return isYearViewSelected; }
            set
            {
                isYearViewSelected = value;
                this.RaisePropertyChanged("IsYearViewSelected");
            }
        }

        /// <summary>
        /// Last period picked through a period command; the refresh takes the period as an
        /// argument, so this value only records the choice.
        /// </summary>
        public ViewOptions ViewOption { get; set; }

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand TrendReportConfigurationCommand { get; set; }

        public ICommand DayViewCommand { get; set; }
        public ICommand MonthViewCommand { get; set; }
        public ICommand WeekViewCommand { get; set; }
        public ICommand YearViewCommand { get; set; }
        public ICommand FilterCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        #endregion
        /// <summary>
        /// Starts on the seven-day window ending now, which matches the week view that OnViewLoaded
        /// refreshes; commands are created here so bindings find them before the view loads.
        /// </summary>
        public TrendReportViewModel(POSApp.Views.Reports.TrendReport trendReport)
        {
            TrendReportView = trendReport;
            StartDate = DateTime.Now.AddDays(-6);
            EndDate = DateTime.Now;
            IsWeekViewSelected = true;
            InitCommand();
        }

        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            TrendReportConfigurationCommand = new DelegateCommand(OnTrendReportConfiguration);
            DayViewCommand = new DelegateCommand(OnDayView);
            WeekViewCommand = new DelegateCommand(OnWeekViewView);
            MonthViewCommand = new DelegateCommand(OnMonthView);
            YearViewCommand = new DelegateCommand(OnYearView);
            FilterCommand = new DelegateCommand(OnFilter);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
        }

        private void OnViewLoaded()
        {
            // Setup runs once per view model instance; later loads go straight to the week
            // refresh.
            if (_isReportViewerLoaded == false)
            {
                // Credentials are attached only when the configured domain is not localhost;
                // otherwise the viewer's credentials are left untouched.
                if (RestConfig.DomainName != "localhost")
                {
                    TrendReportView._reportViewer.ServerReport.ReportServerCredentials.NetworkCredentials = new CustomReportCredentials(RestConfig.UserName, RestConfig.Password, RestConfig.DomainName).NetworkCredentials;
                }
                Uri reportServerUri = new Uri(RestConfig.ReportingServer);
                // Remote mode has the report server process the report; the URL and path come from
                // RestConfig, and a malformed ReportingServer string throws from the Uri
                // constructor.
                TrendReportView._reportViewer.ProcessingMode = ProcessingMode.Remote;
                TrendReportView._reportViewer.ServerReport.ReportServerUrl = reportServerUri;
                TrendReportView._reportViewer.ServerReport.ReportPath = RestConfig.TrendReport;
                _isReportViewerLoaded = true;
            }
            // Every load resets to the week view, even when setup was skipped.
            IsWeekViewSelected = true;
            RefreshReportViewer(ViewOptions.WeekView);

        }

        /// <summary>
        /// Opens the configuration window modally over the main window; the report is not refreshed
        /// when it closes.
        /// </summary>
        private void OnTrendReportConfiguration()
        {
            var TargetForecastingSettingsViewDialogWindow = new TrendReportConfigurationView();
            TargetForecastingSettingsViewDialogWindow.Owner = Application.Current.MainWindow;
            TargetForecastingSettingsViewDialogWindow.ShowDialog();
        }

        private void OnDayView()
        {
            ViewOption = ViewOptions.DayView;
            RefreshReportViewer(ViewOption);
        }

        private void OnWeekViewView()
        {
            ViewOption = ViewOptions.WeekView;
            RefreshReportViewer(ViewOption);
        }

        private void OnMonthView()
        {
            ViewOption = ViewOptions.MonthView;
            RefreshReportViewer(ViewOption);
        }

        private void OnYearView()
        {
            ViewOption = ViewOptions.YearView;
            RefreshReportViewer(ViewOption);
        }

        /// <summary>
        /// Sets the window for a period: DateTime properties for the pickers and yyyy-MM-dd strings
        /// for the report parameters. Windows include today, so the week spans seven days (today
        /// minus 6 through today), the month 30 (minus 29) and the year 365 (minus 364).
        /// </summary>
        public void SetStartEndDates(ViewOptions viewType)
        {
            switch (viewType)
            {
                case ViewOptions.DayView:
                    // Today is midnight while the strings use Now; both fall on the same calendar
                    // day, so the day window is a single date.
                    StartDate = DateTime.Today;
                    EndDate = DateTime.Today;
                    fromDate = DateTime.Now.ToString("yyyy-MM-dd");
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    break;
                case ViewOptions.WeekView:
                    StartDate = DateTime.Now.AddDays(-6);
                    EndDate = DateTime.Now;
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDate = DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd");
                    break;
                case ViewOptions.MonthView:
                    StartDate = DateTime.Now.AddDays(-29);
                    EndDate = DateTime.Now;
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDate = DateTime.Now.AddDays(-29).ToString("yyyy-MM-dd");
                    break;
                case ViewOptions.YearView:
                    StartDate = DateTime.Now.AddDays(-364);
                    EndDate = DateTime.Now;
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDate = DateTime.Now.AddDays(-364).ToString("yyyy-MM-dd");
                    break;
                // None keeps the user's picked range and only reformats it, which is how a custom
                // filter reaches the report.
                case ViewOptions.None:
                    toDate = EndDate.ToString("yyyy-MM-dd");
                    fromDate = StartDate.ToString("yyyy-MM-dd");
                    break;
                // Any other value falls back to the day window.
                default:
                    StartDate = DateTime.Today;
                    EndDate = DateTime.Today;
                    fromDate = DateTime.Now.ToString("yyyy-MM-dd");
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    break;
            }
        }

        private void OnFilter()
        {
            // Rejects a start after the end, while equal dates pass; Convert.ToDateTime on a
            // DateTime returns it unchanged.
            if (Convert.ToDateTime(_startDate) > Convert.ToDateTime(_endDate))
            {
                MessageBox.Show("Start Date should be less than End Date", "Fenvoria");
                return;
            }

            // SetStartEndDates replaces these short-date strings with yyyy-MM-dd ones when the
            // refresh runs.
            fromDate = StartDate.ToShortDateString();
            toDate = EndDate.ToShortDateString();

            // A range of today to today is sent as the day view; any other range goes through None
            // with the picked dates.
            if (StartDate == DateTime.Today && EndDate == DateTime.Today)
                RefreshReportViewer(ViewOptions.DayView);
            else
                RefreshReportViewer(ViewOptions.None);
        }

        /// <summary>
        /// Sets the week toggle and reruns the week command, which also records WeekView in
        /// ViewOption.
        /// </summary>
        private void OnClearSearch()
        {
            IsWeekViewSelected = true;
            OnWeekViewView();
        }

        private void RefreshReportViewer(ViewOptions viewOptions)
        {
            // Recomputes the window first, so the parameters carry the strings for this period.
            SetStartEndDates(viewOptions);
            // These reads sit outside the try, so a missing selected course or club throws to the
            // caller instead of raising an alert.
            var ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId.ToString();
            var CourseId = ApplicationData.Instance.SelectedCourse.ID.ToString();

            List<ReportParameter> parameters = new List<ReportParameter>();

            // The names are matched against the parameters declared by the server report.
            parameters.Add(new ReportParameter("ClubId", ClubId.ToString()));
            parameters.Add(new ReportParameter("FromDate", fromDate));
            parameters.Add(new ReportParameter("ToDate", toDate));

            // Failures in setting parameters or refreshing, such as an unreachable server, show
            // the exception message through AlertManager instead of propagating.
            try
            {
                TrendReportView._reportViewer.ServerReport.SetParameters(parameters);
                TrendReportView._reportViewer.RefreshReport();
            }
            catch (Exception ex)
            {
                AlertManager.ShowAlert(ex.Message, null, 2000);
            }
        }
    }
}
