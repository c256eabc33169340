using POSApp.Behaviours;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using RestSharp;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Net;

namespace POSApp.ViewModels.Report
{
    [Export(typeof(ServerBankingSummaryReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]

    /// <summary>
    /// Summary Report by Date Range Management
    /// </summary>
    public class ServerBankingSummaryReportViewModel : ViewModelBase
    {
        #region Fields

        private string startDate;
        private string endDate;
        private DateTime fromDate;
        private DateTime toDate;
        private int _totalPages;
        private int _pageSize;
        private int _currentPage;
        private bool _IsBusy;
        private bool _IsWeekSelected;
        private TimeSpan? totaltimespan;
        private ObservableCollection<ServerBankingReport> serverBanktablist;
        private ObservableCollection<ServerBankingReport> serverBanktablist1;
        private LogListOfAll _printSummary;
        private ObservableCollection<ClockTabReport> exportallusertime;
        private ObservableCollection<CourseUser> allUsers;
        private ObservableCollection<CourseUser> allUsers1;

        private Visibility previousButtonVisibility;
        private Visibility nextButtonVisibility;
        private bool isWeekButtonSelected;
        private bool isMonthButtonSelected;
        private bool isYearButtonSelected;
        private bool isDayButtonSelected;
        private decimal _TotalCashCollected;
        private decimal _TotalNonCashTips;
        private decimal _TotalCashOwed;
        private decimal _TotalCashTips;
        private decimal _TotalTipShared;
        private decimal _TotalTipBalance;
        private long clubId;
        #endregion

        #region Properties
        /// <summary>
        /// Will be used to handle any region navigation.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// Will be used to load resolve aur service locator.
        /// </summary>
        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// will be used to handle the command for view loaded.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }

        /// <summary>
        /// Command to navigate to the previous page.
        /// </summary>
        public ICommand PreviousPageCommand { get; set; }
        /// <summary>
        /// Command to navigate to the next page.
        /// </summary>
        public ICommand NextPageCommand { get; set; }


        /// <summary>
        /// Command to Export Server Banking Report data into excel
        /// </summary>
        public ICommand ExportSeverBankingReportIntoExcelCommand { get; set; }

        /// <summary>
        /// Command to filter Server Banking data
        /// </summary>
        public ICommand FilterCommand { get; set; }

        /// <summary>
        ///  Command to filter Server Banking data of the current day
        /// </summary>
        public ICommand DayViewCommand { get; set; }

        /// <summary>
        ///  Command to filter Server Banking data of past one week
        /// </summary>
        public ICommand WeekViewCommand { get; set; }

        /// <summary>
        ///  Command to filter Server Banking data of past one Month
        /// </summary>
        public ICommand MonthViewCommand { get; set; }



        /// <summary>
        ///  Command to filter Server Banking data of past one year
        /// </summary>
        public ICommand YearViewCommand { get; set; }

        /// <summary>
        /// Command to filter Server Banking data on the selected date range
        /// </summary>
        public ICommand GetByDateCommand { get; set; }

        /// <summary>
        /// Command to Refresh Filter Fields
        /// </summary>
        public ICommand ClearSearchCommand { get; set; }

        /// <summary>
        /// Command to handle checking or unchecking a user
        /// </summary>
        public ICommand CheckedUserCommand { get; set; }

        /// <summary>
        /// Command to print the receipt
        /// </summary>
        public ICommand PrintReceiptCommand { get; set; }

        /// <summary>
        /// Command to open an individual employee time log
        /// </summary>
        public ICommand OpenIndividualEmpoyeeTimeLogCommand { get; set; }

        /// <summary>
        /// Will be used to provide communication between view models.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Gets and sets ViewOption
        /// </summary>
        public ViewOptions ViewOption { get; set; }


        /// <summary>
        /// Gets or Sets FromDate
        /// </summary>
        public DateTime FromDate
        {
            get { return fromDate; }
            set
            {
                fromDate = value;
                RaisePropertyChanged("FromDate");
            }
        }

        /// <summary>
        /// Gets or Sets ToDate
        /// </summary>
        public DateTime ToDate
        {
            get { return toDate; }
            set
            {
                toDate = value;
                RaisePropertyChanged("ToDate");
            }
        }

        /// <summary>
        /// Gets or sets the total number of pages.
        /// </summary>
        public int TotalPages
        {
            get { return _totalPages; }
            set
            {
                _totalPages = value;
                RaisePropertyChanged("TotalPages");
            }
        }


        /// <summary>
        /// Gets or sets the size of the page.
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                _pageSize = value;
                RaisePropertyChanged("PageSize");
            }
        }


        /// <summary>
        /// Gets or sets the current page index.
        /// </summary>
        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                RaisePropertyChanged("CurrentPage");
            }
        }

        /// <summary>
        /// is Busy
        /// </summary>

        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;
                this.RaisePropertyChanged(nameof(IsBusy));
            }
        }

        /// <summary>
        /// Gets or sets IsWeekSelected
        /// </summary>
        public bool IsWeekSelected
        {
            get { return _IsWeekSelected; }
            set
            {
                _IsWeekSelected = value;
                RaisePropertyChanged("IsWeekSelected");
            }
        }

        public TimeSpan? TotalTimespan
        {
            get { return totaltimespan; }
            set
            {
                totaltimespan = value;
                RaisePropertyChanged("TotalTimespan");
            }
        }
        /// <summary>
        /// Gets or sets the Server Banking Report list.
        /// </summary>
        public ObservableCollection<ServerBankingReport> ServerBanktablist
        {
            get
            {
                return serverBanktablist;
            }
            set
            {
                serverBanktablist = value;
                RaisePropertyChanged("ServerBanktablist");
            }
        }

        public ObservableCollection<ServerBankingReport> ServerBanktablist1
        {
            get
            {
                return serverBanktablist1;
            }
            set
            {
                serverBanktablist1 = value;
            }
        }

        public LogListOfAll SummaryPrintData
        {
            get
            {
                return _printSummary;
            }
            set
            {
                _printSummary = value;
            }
        }

        /// <summary>
        /// Gets or sets Export Clock Time Report list.
        /// </summary>
        public ObservableCollection<ClockTabReport> ExportAllUserTime
        {
            get
            {
                return exportallusertime;
            }
            set
            {
                exportallusertime = value;
                RaisePropertyChanged("ExportAllUserTime");
            }
        }

        public ObservableCollection<CourseUser> AllUsers
        {
            get
            {
                return allUsers;
            }
            set
            {
                allUsers = value;
                RaisePropertyChanged("AllUsers");
            }
        }

        public ObservableCollection<CourseUser> AllUsers1
        {
            get
            {
                return allUsers1;
            }
            set
            {
                allUsers1 = value;
                RaisePropertyChanged("AllUsers1");
            }
        }



        /// <summary>
        /// Gets or sets the previous button visibility.
        /// </summary>
        public Visibility PreviousButtonVisibility
        {
            get { return previousButtonVisibility; }
            set
            {
                previousButtonVisibility = value;
                RaisePropertyChanged("PreviousButtonVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the next button visibility.
        /// </summary>
        public Visibility NextButtonVisibility
        {
            get { return nextButtonVisibility; }
            set
            {
                nextButtonVisibility = value;
                RaisePropertyChanged("NextButtonVisibility");
            }
        }
        /// <summary>
        /// Gets or Sets IsWeekButtonSelected
        /// </summary>
        public bool IsWeekButtonSelected
        {
            get { return isWeekButtonSelected; }
            set
            {
                isWeekButtonSelected = value;
                RaisePropertyChanged("IsWeekButtonSelected");
                // Each preset flag clears the other three only when it is set to true. Setting a
                // flag to false leaves the others unchanged.
                if (IsWeekButtonSelected)
                {
                    IsDayButtonSelected = false;
                    IsYearButtonSelected = false;
                    IsMonthButtonSelected = false;
                }
            }
        }

        /// <summary>
        /// Gets or Sets IsMonthButtonSelected
        /// </summary>
        public bool IsMonthButtonSelected
        {
            get { return isMonthButtonSelected; }
            set
            {
                isMonthButtonSelected = value;
                RaisePropertyChanged("IsMonthButtonSelected");
                if (IsMonthButtonSelected)
                {
                    IsDayButtonSelected = false;
                    IsYearButtonSelected = false;
                    IsWeekButtonSelected = false;
                }
            }
        }

        /// <summary>
        /// Gets or Sets IsYearButtonSelected
        /// </summary>
        public bool IsYearButtonSelected
        {
            get { return isYearButtonSelected; }
            set
            {
                isYearButtonSelected = value;
                RaisePropertyChanged("IsYearButtonSelected");
                if (IsYearButtonSelected)
                {
                    IsDayButtonSelected = false;
                    IsMonthButtonSelected = false;
                    IsWeekButtonSelected = false;
                }
            }
        }


        /// <summary>
        /// Gets or Sets IsDayButtonSelected
        /// </summary>
        public bool IsDayButtonSelected
        {
            get { return isDayButtonSelected; }
            set
            {
                isDayButtonSelected = value;
                RaisePropertyChanged("IsDayButtonSelected");
                if (IsDayButtonSelected)
                {
                    IsYearButtonSelected = false;
                    IsMonthButtonSelected = false;
                    IsWeekButtonSelected = false;
                }
            }
        }
        List<MultipleUserClasses> LogSelectedUser = new List<Models.MultipleUserClasses>();


        /// <summary>
        /// Gets and sets TotalCashCollected 
        /// </summary>
        public decimal TotalCashCollected
        {
            get { return _TotalCashCollected; }
            set
            {
                _TotalCashCollected = value;
                RaisePropertyChanged(nameof(TotalCashCollected));
            }
        }

        /// <summary>
        /// Gets and sets TotalNonCashTips 
        /// </summary>
        public decimal TotalNonCashTips
        {
            get { return _TotalNonCashTips; }
            set
            {
                _TotalNonCashTips = value;
                RaisePropertyChanged(nameof(TotalNonCashTips));
            }
        }
        /// <summary>
        /// Gets and sets TotalCashOwed 
        /// </summary>
        public decimal TotalCashOwed
        {
            get { return _TotalCashOwed; }
            set
            {
                _TotalCashOwed = value;
                RaisePropertyChanged(nameof(TotalCashOwed));
            }
        }

        /// <summary>
        /// Gets and sets TotalCashTips 
        /// </summary>
        public decimal TotalCashTips
        {
            get { return _TotalCashTips; }
            set
            {
                _TotalCashTips = value;
                RaisePropertyChanged(nameof(TotalCashTips));
            }
        }
        /// <summary>
        /// Gets and sets TotalTipShared 
        /// </summary>
        public decimal TotalTipShared
        {
            get { return _TotalTipShared; }
            set
            {
                _TotalTipShared = value;
                RaisePropertyChanged(nameof(TotalTipShared));
            }
        }

        /// <summary>
        /// Gets and sets TotalTipBalance 
        /// </summary>
        public decimal TotalTipBalance
        {
            get { return _TotalTipBalance; }
            set
            {
                _TotalTipBalance = value;
                RaisePropertyChanged(nameof(TotalTipBalance));
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the ServerBankingSummaryReportViewModel class.
        /// </summary>
        public ServerBankingSummaryReportViewModel()
        {
            // Fifty rows per page. Every request copies this value as PageSize.
            this.PageSize = 50;
            ViewLoadedCommand = new DelegateCommand(OnView);
            FilterCommand = new DelegateCommand<object>(OnFilter);
            DayViewCommand = new DelegateCommand(GetDataForDay);
            WeekViewCommand = new DelegateCommand(GetDataForWeek);
            MonthViewCommand = new DelegateCommand(GetDataForMonth);
            YearViewCommand = new DelegateCommand(GetDataForYear);
            GetByDateCommand = new DelegateCommand(GetByDateSelection);
            ClearSearchCommand = new DelegateCommand<object>(OnClearSearch);
            CheckedUserCommand = new DelegateCommand<object>(OnUserCheckBox);
            PrintReceiptCommand = new DelegateCommand(DailyUserLogTimePrintReceipt);

            ExportSeverBankingReportIntoExcelCommand = new DelegateCommand(ExportServerBankingReportIntoExcel);
            NextPageCommand = new DelegateCommand(NextPageCommandHandler);
            PreviousPageCommand = new DelegateCommand(PreviousPageCommandHandler);
            OpenIndividualEmpoyeeTimeLogCommand = new DelegateCommand<ClockTabReport>(OpenIndividualEmpoyeeTimeLog);
            this.CurrentPage = 1;
            // The initial range runs from six days ago to tomorrow's date. OnView replaces it with
            // today-to-today once the view loads.
            FromDate = Convert.ToDateTime(DateTime.Today.AddDays(-6).ToString("yyyy-MM-dd"));
            ToDate = Convert.ToDateTime(DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"));
            // This local variable shadows the clubId field and is not stored. RefreshAllUsers
            // reads the club again when it runs.
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
        }


        /// <summary>
        /// Open Individual Empoyee Time Log
        /// </summary>
        /// <param name="data"></param>
        private void OpenIndividualEmpoyeeTimeLog(ClockTabReport data)
        {
        }

        /// <summary>
        /// Handling the view loaded command.
        /// </summary>
        private void OnView()
        {
            FromDate = Convert.ToDateTime(DateTime.Today.ToString("yyyy-MM-dd"));
            ToDate = Convert.ToDateTime(DateTime.Today.ToString("yyyy-MM-dd"));
            // Selecting Day through the setter clears the Week, Month and Year flags, so exactly
            // one preset button shows as active.
            IsDayButtonSelected = true;
            ServerBankingReport ServerBankingRequestBody = new Models.ServerBankingReport();
            ServerBankingRequestBody.FromDate = Convert.ToDateTime(FromDate.ToString("yyyy-MM-dd"));
            ServerBankingRequestBody.ToDate = Convert.ToDateTime(ToDate.ToString("yyyy-MM-dd"));
            this.CurrentPage = 1;
            ServerBankingRequestBody.PageIndex = this.CurrentPage;
            ServerBankingRequestBody.PageSize = this.PageSize;
            ServerBankingRequestBody.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            ServerBankingRequestBody.courseId = ApplicationData.Instance.SelectedCourse.ID;
            IsBusy = true;
            // The fetch runs asynchronously, so SetControlVisibility here uses the page values
            // from before the response. The callback calls it again once the response arrives.
            this.PopulateRecords(ServerBankingRequestBody);
            this.SetControlVisibility();
            this.RefreshAllUsers();
            // startDate and endDate label the Excel export. They are updated by the preset,
            // filter and date-range paths, not by paging.
            this.startDate = FromDate.ToString("yyyy-MM-dd");
            this.endDate = ToDate.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Method is used to get all users
        /// </summary>
        private void RefreshAllUsers()
        {
            clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            DataAccess.GetCourseUsers(clubId, async (x) =>
            {
                CourseUsersResponse response = null;
                // On 401 the session is ended and nothing else in the callback runs.
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (x.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    response = JsonConvert.DeserializeObject<CourseUsersResponse>(x.Content);
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                    return;
                }
                // The user list is rebuilt on the UI thread because AllUsers is bound to the view.
                // This block dereferences response, which is only assigned when the status is OK.
                await App.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var clubName = ApplicationData.Instance.SelectedCourse.Club.ClubName;
                    // Only users with Status "A" are listed, sorted by FullName. The "-- All Users
                    // --" entry with ID 0 is then inserted at index 0. OnUserCheckBox and
                    // PopulateRecords both rely on ID 0 and on that position.
                    this.AllUsers = new ObservableCollection<CourseUser>(response.Record.Where(a => a.Status == "A").OrderBy(y => y.FullName));
                    AllUsers.Insert(0, new CourseUser() { ID = 0, FirstName = "-- All Users --", IsSelected = false });
                    foreach (var item in this.AllUsers)
                    {
                        item.CourseName = clubName;
                    }
                }));
            });
        }

        /// <summary>
        /// Method is used to Export Server Banking Report data into excel
        /// </summary>
        public void ExportServerBankingReportIntoExcel()
        {
            var obj = ServerBanktablist;
            if (obj == null)
            {
                return;
            }
            // Each amount is prefixed with a '$' character and uses the current culture's default
            // decimal format. A null amount therefore exports as a lone "$".
            var aa = obj.Select(x => new { EmployeeName = x.FullName, CashCollected = '$' + x.CashCollected.ToString(), NonCashTips = '$' + x.NonCashTips.ToString(), CashTips = '$' + x.CashTip.ToString(), TipShared = '$' + x.TipShared.ToString(), TipBalance = '$' + x.TipBalance.ToString(), OwedBy = '$' + x.CashOwed.ToString() }).ToList();
            // The Total row takes the server-supplied totals, not a sum of the exported rows. If
            // only some pages are loaded, the two can differ.
            aa.Add(new { EmployeeName = "Total", CashCollected = '$' + TotalCashCollected.ToString(), NonCashTips = '$' + TotalNonCashTips.ToString(), CashTips = '$' + TotalCashTips.ToString(), TipShared = '$' + TotalTipShared.ToString(), TipBalance = '$' + TotalTipBalance.ToString(), OwedBy = '$' + TotalCashOwed.ToString() });

            DataTable dataTable = ListToDatatableConvertUtility.ConvertToDataTable(aa);
            ExcelUtility.WriteDataTableToExcel(dataTable, "Server Banking Report", "ServerBankingReport", "ServerBankingReport", this.startDate, this.endDate, false, null);
        }

        /// <summary>
        /// Will filter data of the view .
        /// </summary>
        /// <param name="obj">view is passed from the view as parameter</param>
        private void OnUserCheckBox(object obj)
        {
            var data = obj as CourseUser;
            if (data.IsSelected)
            {
                // Selecting any entry other than the first adds its ID to LogSelectedUser.
                // Selecting the first entry adds nothing, because its selection is read directly
                // by PopulateRecords.
                if (AllUsers.FirstOrDefault().ID != data.ID)
                {
                    LogSelectedUser.Add(new MultipleUserClasses
                    {
                        AdminUserId = Convert.ToInt32(data.ID)
                    });
                }
                else
                {
                    // The first entry can only stay checked if its ID is 0, that is, the "All
                    // Users" entry. Any other user found at index 0 is unchecked again.
                    if (data.ID != 0)
                    {
                        data.IsSelected = false;
                    }
                }
            }
            else
            {
                // On uncheck, the first matching ID is removed. If no entry matches, Remove(null)
                // removes nothing.
                LogSelectedUser.Remove(LogSelectedUser.FirstOrDefault(s => s.AdminUserId == data.ID));
            }
        }

        /// <summary>
        /// Will clear searched data.
        /// </summary>
        /// <param name="obj">data is passed from the view as parameter</param>
        private void OnClearSearch(object obj)
        {
            ServerBankingReport ServerBankingRequestBody = new Models.ServerBankingReport();
            this.FromDate = Convert.ToDateTime(DateTime.Today.ToString("yyyy-MM-dd"));
            this.ToDate = Convert.ToDateTime(DateTime.Today.ToString("yyyy-MM-dd"));
            ServerBankingRequestBody.FromDate = this.FromDate;
            ServerBankingRequestBody.ToDate = this.ToDate;
            ServerBankingRequestBody.PageIndex = 1;
            ServerBankingRequestBody.PageSize = this.PageSize;
            ServerBankingRequestBody.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            ServerBankingRequestBody.courseId = ApplicationData.Instance.SelectedCourse.ID;
            IsBusy = true;
            // The user selection is reset before fetching, so the request goes out without a user
            // filter.
            this.LogSelectedUser = new List<MultipleUserClasses>();
            // Week is flagged here, but OnView below sets Day and refetches today's data, so the
            // final state is Day.
            IsWeekButtonSelected = true;
            this.PopulateRecords(ServerBankingRequestBody);
            this.SetControlVisibility();
            this.OnView();
        }

        /// <summary>
        /// Method is used to get data for Selected  DateRange
        /// </summary>
        private void GetByDateSelection()
        {
            // A range whose start and end are both today takes the Day preset, with its paging and
            // button state. Any other single day is queried as a range, so the chosen date is kept.
            if (FromDate == ToDate && ToDate == DateTime.Today)
            {
                GetDataForDay();
            }
            else
            {
                IsBusy = true;
                // This request sets neither PageSize nor PageIndex, so the model's defaults for
                // those are sent. It also skips SetControlVisibility.
                ServerBankingReport ServerBankingRequestBody = new Models.ServerBankingReport()
                {
                    MultipleUser = this.LogSelectedUser,
                    FromDate = FromDate,
                    ToDate = ToDate,
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    courseId = ApplicationData.Instance.SelectedCourse.ID,
                };
                this.PopulateRecords(ServerBankingRequestBody);
                this.startDate = FromDate.ToString("yyyy-MM-dd");
                this.endDate = ToDate.ToString("yyyy-MM-dd");
            }

        }

        /// <summary>
        ///  Method is used to get data for the past year
        /// </summary>
        private void GetDataForYear()
        {
            IsBusy = true;
            IsYearButtonSelected = true;
            // -364 days through today gives 365 calendar days including today. In the same way,
            // -29 gives 30 days and -6 gives 7 days.
            this.FromDate = Convert.ToDateTime(DateTime.Today.AddDays(-364).ToString("yyyy-MM-dd"));
            this.ToDate = Convert.ToDateTime(DateTime.Today.ToString("yyyy-MM-dd"));
            this.CurrentPage = 1;
            ServerBankingReport ServerBankingRequestBody = new Models.ServerBankingReport()
            {
                MultipleUser = this.LogSelectedUser,
                FromDate = FromDate,
                ToDate = ToDate,
                PageSize = this.PageSize,
                PageIndex = this.CurrentPage,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                courseId = ApplicationData.Instance.SelectedCourse.ID,
            };
            this.PopulateRecords(ServerBankingRequestBody);
            this.SetControlVisibility();
            this.startDate = FromDate.ToString("yyyy-MM-dd");
            this.endDate = ToDate.ToString("yyyy-MM-dd");
        }
        /// <summary>
        ///  Method is used to get data for the past month
        /// </summary>
        private void GetDataForMonth()
        {
            IsBusy = true;
            IsMonthButtonSelected = true;
            this.FromDate = Convert.ToDateTime(DateTime.Today.AddDays(-29).ToString("yyyy-MM-dd"));
            this.ToDate = Convert.ToDateTime(DateTime.Today.ToString("yyyy-MM-dd"));
            this.CurrentPage = 1;
            ServerBankingReport ServerBankingRequestBody = new Models.ServerBankingReport()
            {
                MultipleUser = this.LogSelectedUser,
                FromDate = FromDate,
                ToDate = ToDate,
                PageSize = this.PageSize,
                PageIndex = this.CurrentPage,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                courseId = ApplicationData.Instance.SelectedCourse.ID,
            };
            this.PopulateRecords(ServerBankingRequestBody);
            this.SetControlVisibility();
            this.startDate = FromDate.ToString("yyyy-MM-dd");
            this.endDate = ToDate.ToString("yyyy-MM-dd");
        }

        /// <summary>
        ///  Method is used to get data for the past week
        /// </summary>
        private void GetDataForWeek()
        {
            IsBusy = true;
            IsWeekButtonSelected = true;
            this.FromDate = Convert.ToDateTime(DateTime.Today.AddDays(-6).ToString("yyyy-MM-dd"));
            this.ToDate = Convert.ToDateTime(DateTime.Today.ToString("yyyy-MM-dd"));
            this.CurrentPage = 1;
            ServerBankingReport ServerBankingRequestBody = new Models.ServerBankingReport()
            {
                MultipleUser = this.LogSelectedUser,
                FromDate = FromDate,
                ToDate = ToDate,
                PageSize = this.PageSize,
                PageIndex = this.CurrentPage,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                courseId = ApplicationData.Instance.SelectedCourse.ID,
            };
            this.PopulateRecords(ServerBankingRequestBody);
            this.SetControlVisibility();
            this.startDate = FromDate.ToString("yyyy-MM-dd");
            this.endDate = ToDate.ToString("yyyy-MM-dd");
        }

        /// <summary>
        ///  Method is used to get data for current date
        /// </summary>
        private void GetDataForDay()
        {
            IsBusy = true;
            IsDayButtonSelected = true;
            this.FromDate = Convert.ToDateTime(DateTime.Today.ToString("yyyy-MM-dd"));
            this.ToDate = Convert.ToDateTime(DateTime.Today.ToString("yyyy-MM-dd"));
            this.CurrentPage = 1;
            ServerBankingReport ServerBankingRequestBody = new Models.ServerBankingReport()
            {
                MultipleUser = this.LogSelectedUser,
                FromDate = FromDate,
                ToDate = ToDate,
                PageSize = this.PageSize,
                PageIndex = this.CurrentPage,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                courseId = ApplicationData.Instance.SelectedCourse.ID
            };
            this.PopulateRecords(ServerBankingRequestBody);
            this.SetControlVisibility();
            this.startDate = FromDate.ToString("yyyy-MM-dd");
            this.endDate = ToDate.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Will filter data of the view .
        /// </summary>
        /// <param name="obj">view is passed from the view as parameter</param>
        private void OnFilter(object obj)
        {
            // A From date later than To is rejected with a message and nothing is fetched. Equal
            // dates are allowed.
            if (Convert.ToDateTime(FromDate) > Convert.ToDateTime(ToDate))
            {
                MessageBox.Show("From date should be less than To date", "Fenvoria");
            }
            else
            {
                IsBusy = true;
                ServerBankingReport ServerBankingRequestBody = new Models.ServerBankingReport()
                {
                    MultipleUser = this.LogSelectedUser,
                    FromDate = Convert.ToDateTime(FromDate.ToString("yyyy-MM-dd")),
                    ToDate = Convert.ToDateTime(ToDate.ToString("yyyy-MM-dd")),
                    PageSize = this.PageSize,
                    PageIndex = 1,
                    ClubId =ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    courseId = ApplicationData.Instance.SelectedCourse.ID
                };

                this.PopulateRecords(ServerBankingRequestBody);
                this.startDate = FromDate.ToString("yyyy-MM-dd");
                this.endDate = ToDate.ToString("yyyy-MM-dd");
            }
        }

        /// <summary>
        /// Method is used to get Server Banking Report data.
        /// </summary>
        /// <param name="ServerBankingRequestBody">request body is passed as parameter</param>
        public void PopulateRecords(ServerBankingReport ServerBankingRequestBody)
        {
            // When the "-- All Users --" row (ID 0) is checked, the per-user filter is dropped by
            // sending MultipleUser as null, so the report covers every user regardless of what
            // LogSelectedUser still holds.
            if (AllUsers?.Where(x => x.ID == 0).FirstOrDefault()?.IsSelected == true)
            {
                ServerBankingRequestBody.MultipleUser = null;
            }
            IsBusy = true;
            POSDataAccess.GetServerBankingReport(ServerBankingRequestBody, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // The callback dereferences Record and ServerBankingReport directly, so an OK
                    // response must always carry both.
                    var SalesTransactionByDateRangeResponse = JsonConvert.DeserializeObject<RootlogListOfAlls>(xx.Content);
                    // Rows are sorted by FullName before display. The totals below come from the
                    // server response, not from summing these rows.
                    this.ServerBanktablist = new ObservableCollection<ServerBankingReport>(SalesTransactionByDateRangeResponse.Record.ServerBankingReport.OrderBy(y => y.FullName));
                    TotalCashCollected = SalesTransactionByDateRangeResponse.Record.TotalCashCollected;
                    TotalNonCashTips = SalesTransactionByDateRangeResponse.Record.TotalNonCashTips;
                    TotalCashOwed = SalesTransactionByDateRangeResponse.Record.TotalCashOwed;
                    TotalCashTips = SalesTransactionByDateRangeResponse.Record.TotalCashTips;
                    TotalTipShared = SalesTransactionByDateRangeResponse.Record.TotalTipShared;
                    TotalTipBalance = SalesTransactionByDateRangeResponse.Record.TotalTipBalance;


                    this.TotalPages = SalesTransactionByDateRangeResponse.TotalPages;
                    // The page number from the server is accepted only when it is within
                    // TotalPages. Otherwise the locally tracked CurrentPage is kept, so a stale or
                    // zero total cannot push the page index past the end.
                    this.CurrentPage = SalesTransactionByDateRangeResponse.Page <= TotalPages
                    ? SalesTransactionByDateRangeResponse.Page
                    : this.CurrentPage;
                    this.SetControlVisibility();
                    var timeZone = ApplicationData.Instance.SelectedCourse.Club.TimeZoneId;
                    // IsBusy is cleared only on success. On an unauthorized or failed response it
                    // stays true unless the called handlers reset it.
                    IsBusy = false;
                }
                else
                {
                    this.HandleUnprocessableResponseErrorMessage(true);
                }
            });
        }

        /// <summary>
        /// Handling the command to navigate to the next page.
        /// </summary>
        public void NextPageCommandHandler()
        {
            GetNextPage();
        }

        /// <summary>
        /// Handling the command to navigate to the previous page.
        /// </summary>
        private void PreviousPageCommandHandler()
        {
            this.GetPreviousPage();
        }


        /// <summary>
        /// Get the next page.
        /// </summary>
        public void GetNextPage()
        {
            ServerBankingReport ServerBankingRequestBody = new Models.ServerBankingReport();
            ServerBankingRequestBody.FromDate = FromDate;
            ServerBankingRequestBody.ToDate = ToDate;
            // The page index is advanced before the request and is not rolled back if the request
            // fails. The Next button is hidden on the last page by SetControlVisibility.
            CurrentPage += 1;
            ServerBankingRequestBody.PageIndex = CurrentPage;
            ServerBankingRequestBody.MultipleUser = LogSelectedUser;
            ServerBankingRequestBody.PageSize = this.PageSize;
            // Like the previous-page request, this request sets courseId.
            ServerBankingRequestBody.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            ServerBankingRequestBody.courseId = ApplicationData.Instance.SelectedCourse.ID;
            IsBusy = true;
            GetPagingData(ServerBankingRequestBody);
        }

        /// <summary>
        /// Get the previous page.
        /// </summary>
        public void GetPreviousPage()
        {
            ServerBankingReport ServerBankingRequestBody = new Models.ServerBankingReport();
            ServerBankingRequestBody.FromDate = FromDate;
            ServerBankingRequestBody.ToDate = ToDate;
            // The Previous button is shown only when CurrentPage is above 1, so the index here
            // stays at 1 or more when it is reached through the button.
            this.CurrentPage = CurrentPage - 1;
            ServerBankingRequestBody.PageIndex = CurrentPage;
            ServerBankingRequestBody.MultipleUser = LogSelectedUser;
            ServerBankingRequestBody.PageSize = this.PageSize;
            ServerBankingRequestBody.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            ServerBankingRequestBody.courseId = ApplicationData.Instance.SelectedCourse.ID;
            IsBusy = true;
            GetPagingData(ServerBankingRequestBody);
        }

        /// <summary>
        /// Gets pagging data
        /// </summary>
        /// <param name="ServerBankingRequestBody">ServerBankingRequestBody object is passed as argument</param>
        private void GetPagingData(ServerBankingReport ServerBankingRequestBody)
        {
            POSDataAccess.GetServerBankingReport(ServerBankingRequestBody, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var SalesTransactionByDateRangeResponse = JsonConvert.DeserializeObject<RootlogListOfAlls>(xx.Content);
                    // ServerBanktablist1 keeps the raw page, in server order, for the hour
                    // formatting below. Its setter raises no change notification.
                    ServerBanktablist1 = new ObservableCollection<ServerBankingReport>(SalesTransactionByDateRangeResponse.Record.ServerBankingReport);

                    this.TotalPages = SalesTransactionByDateRangeResponse.TotalPages;
                    this.CurrentPage = SalesTransactionByDateRangeResponse.Page <= TotalPages
                    ? SalesTransactionByDateRangeResponse.Page
                    : this.CurrentPage;
                    this.SetControlVisibility();
                    var timeZone = ApplicationData.Instance.SelectedCourse.Club.TimeZoneId;
                    // Each row's Approvedhours is read as a count of minutes and rewritten as
                    // hours:minutes. For example, 135 becomes "2:15" and 1500 becomes "25:00",
                    // because whole hours are not wrapped at 24.
                    foreach (var item in this.ServerBanktablist1)
                    {
                        var inHours = System.Convert.ToDouble(item.Approvedhours);
                        var time = TimeSpan.FromMinutes(inHours);

                        string betterResult = String.Format("{0}:{1:00}", (int)time.TotalHours, time.Minutes);
                        item.Approvedhours = betterResult;
                        if (item.AdminUserId != null)
                        {
                            // CreditCashTotal is set only for rows that have an AdminUserId. A
                            // missing CashTip or OrderTips counts as zero, so 12.50 plus null
                            // gives 12.50.
                            item.CreditCashTotal = item.CashTip.GetValueOrDefault() + item.OrderTips.GetValueOrDefault();
                        }
                    }
                    // Changes to the bound collection are marshalled onto the UI thread, because
                    // the response callback may run off it.
                    App.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (this.ServerBanktablist == null)
                        {
                            this.ServerBanktablist = new ObservableCollection<ServerBankingReport>();
                        }
                        // Rows from the fetched page replace the rows already shown.
                        this.ServerBanktablist.Clear();
                        this.ServerBanktablist.AddRange(SalesTransactionByDateRangeResponse.Record.ServerBankingReport.ToList());
                        // Only the first row per AdminUserId survives, in the order rows were
                        // first added. A later row whose AdminUserId already appeared is
                        // discarded rather than merged into the earlier one.
                        var results = ServerBanktablist.Select(z => z.AdminUserId).Distinct();
                        var records = new ObservableCollection<ServerBankingReport>();
                        foreach (var id in results)
                        {
                            records.Add(ServerBanktablist.Where(c => c.AdminUserId == id).FirstOrDefault());
                        }
                        // The list is cleared and refilled in place, so bindings that hold this
                        // same instance see the change.
                        ServerBanktablist.Clear();
                        ServerBanktablist.AddRange(records);
                        IsBusy = false;
                    }
                    ));
                }
                else
                {
                    this.HandleUnprocessableResponseErrorMessage(true);
                }
            });
        }

        /// <summary>
        /// Sets the control visibility based on the total number of page available and current page.
        /// </summary>
        private void SetControlVisibility()
        {
            // Hides the next button if current page is the last page.
            this.NextButtonVisibility = this.CurrentPage < this.TotalPages ? Visibility.Visible : Visibility.Collapsed;

            // Hides the previous button if current page is the first page.
            this.PreviousButtonVisibility = this.CurrentPage > 1 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Print Receipt of User Log Time
        /// </summary>
        private void DailyUserLogTimePrintReceipt()
        {
            // Printing uses SummaryPrintData, which is never assigned in this class, so its
            // contents depend on whoever sets it.
            ClockTabReportPrintReceipt aa = new ClockTabReportPrintReceipt(this.SummaryPrintData);
            aa.Print();
        }
    }
}
