/*
 * Loads a payroll summary for the selected club over a date range and flattens it into rows for a
 * grid, optionally limited to users checked in a picker. ViewLoaded, OnFilter and ExportIntoExcel
 * each build a PayrollSummaryRequestBody and pass it to PopulateRecords. PopulateRecords calls the
 * service and, on the UI dispatcher, fills PendingUserList with every returned time-log entry. It
 * then builds DataToDisplayList from those entries and publishes it as DataSource. RefreshAllUsers
 * fills AllUsers for the picker, and OnUserCheckBox keeps LogSelectedUser in step with its
 * checkboxes; filter and export send that list as MultipleUser.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.ViewModels.Report;
using RestSharp;
using System.Net;
using Newtonsoft.Json;
using System.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using POSApp.Data.DataModels.Settings;
using POSApp.Behaviours;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Interaction logic for pay roll summary page
    /// </summary>
    /// 
    [Export(typeof(PayrollSummaryViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PayrollSummaryViewModel : DataGridViewModelBase
    {
        #region Declarations

        /// <summary>
        /// Set to true before each filter or export request; it is a plain public field, so setting
        /// it raises no change notification.
        /// </summary>
        public bool ShouldScrollTop;
        /// <summary>
        /// Holds every time-log entry from the latest response, across all employees and roles.
        /// PopulateRecords clears and refills it, then scans it once per report record to pick out
        /// the entries for that record.
        /// </summary>
        private ObservableCollection<TimeLogEntries> pendinguserList;
        public ObservableCollection<TimeLogEntries> PendingUserList
        {
            get => pendinguserList;
            set
            {
                pendinguserList = value;
                RaisePropertyChanged("PendingUserList");
            }

        }

        /// <summary>
        /// The flattened grid rows, rebuilt from scratch on each successful load and then copied
        /// into DataSource.
        /// </summary>
        private List<DataToDisplayList> _DataToDisplayList;
        public List<DataToDisplayList> DataToDisplayList
        {
            get => _DataToDisplayList;
            set
            {
                _DataToDisplayList = value;
                RaisePropertyChanged("PayrollSummaryReportList");
            }
        }

        /// <summary>
        /// Backed by the base class's property store rather than a field here; it is set to true
        /// before each request and back to false after a successful response is processed.
        /// </summary>
        public bool IsBusy { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        private Visibility previousButtonVisibility;
        public Visibility PreviousButtonVisibility
        {
            get { return previousButtonVisibility; }
            set
            {
                previousButtonVisibility = value;
                RaisePropertyChanged("PreviousButtonVisibility");
            }
        }

        private Visibility nextButtonVisibility;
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
        /// The collection that Cancel removes rows from.
        /// </summary>
        public ObservableCollection<PayrollCenter> ClockTabs { get => GetPropertyValue<ObservableCollection<PayrollCenter>>(); set => SetPropertyValue(value); }

        /// <summary>
        /// This property and the scalar properties after it act as scratch values during
        /// PopulateRecords, which overwrites them for each time-log entry it walks, so after a load
        /// they reflect the last entry processed.
        /// </summary>
        private DateTime? clockIntime;
        public DateTime? ClockInTime
        {
            get
            {
                return clockIntime;
            }
            set
            {
                clockIntime = value;
                RaisePropertyChanged("ClockInTime");
            }
        }

        private DateTime? clockOutTime;
        public DateTime? ClockOutTime
        {
            get
            {
                return clockOutTime;
            }
            set
            {
                clockOutTime = value;
                RaisePropertyChanged("ClockOutTime");
            }
        }

        private string admincomment;
        public string AdminComment
        {
            get
            {
                return admincomment;
            }
            set
            {
                admincomment = value;
                RaisePropertyChanged("AdminComment");
            }
        }

        private double _Approvedhours;
        public double Approvedhours
        {
            get
            {
                return _Approvedhours;
            }
            set
            {
                _Approvedhours = value;
                RaisePropertyChanged("Approvedhours");
            }
        }

        private string _FirstName;
        public string FirstName
        {
            get
            {
                return _FirstName;
            }
            set
            {
                _FirstName = value;
                RaisePropertyChanged("FirstName");
            }
        }

        private string _LastName;
        public string LastName
        {
            get
            {
                return _LastName;
            }
            set
            {
                _LastName = value;
                RaisePropertyChanged("LastName");
            }
        }

        private string _ApprovelStatus;
        public string ApprovelStatus
        {
            get
            {
                return _ApprovelStatus;
            }
            set
            {
                _ApprovelStatus = value;
                RaisePropertyChanged("ApprovelStatus");
            }
        }

        private string _Comment;
        public string Comment
        {
            get
            {
                return _Comment;
            }
            set
            {
                _Comment = value;
                RaisePropertyChanged("Comment");
            }
        }

        private string _ClockInSource;
        public string ClockInSource
        {
            get
            {
                return _ClockInSource;
            }
            set
            {
                _ClockInSource = value;
                RaisePropertyChanged("ClockInSource");
            }
        }

        /// <summary>
        /// Text of the form "hh:mm", where the hour part folds whole days in; PopulateRecords
        /// computes it for each entry.
        /// </summary>
        private string _HoursWorked;
        public string HoursWorked
        {
            get
            {
                return _HoursWorked;
            }
            set
            {
                _HoursWorked = value;
                RaisePropertyChanged("HoursWorked");
            }
        }

        private string _ClockOutSource;
        public string ClockOutSource
        {
            get
            {
                return _ClockOutSource;
            }
            set
            {
                _ClockOutSource = value;
                RaisePropertyChanged("ClockOutSource");
            }
        }
        /// <summary>
        /// Private auto-property behind Id; PopulateRecords sets it to the Id of each entry it
        /// walks.
        /// </summary>
        private int _Id { get; set; }
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                _Id = value;
                RaisePropertyChanged("Id");
            }
        }

        private decimal? _CreditCashTotal { get; set; }
        public decimal? CreditCashTotal
        {
            get
            {
                return _CreditCashTotal;
            }
            set
            {
                _CreditCashTotal = value;
                RaisePropertyChanged("CreditCashTotal");
            }
        }

        private decimal? _TipsPerHour { get; set; }
        public decimal? TipsPerHour
        {
            get
            {
                return _TipsPerHour;
            }
            set
            {
                _TipsPerHour = value;
                RaisePropertyChanged("TipsPerHour");
            }
        }

        private decimal? _CashTip { get; set; }
        public decimal? CashTip
        {
            get
            {
                return _CashTip;
            }
            set
            {
                _CashTip = value;
                RaisePropertyChanged("CashTip");
            }
        }

        private decimal? _OrderTips { get; set; }
        public decimal? OrderTips
        {
            get
            {
                return _OrderTips;
            }
            set
            {
                _OrderTips = value;
                RaisePropertyChanged("OrderTips");
            }
        }

        private long? _ApproveCount { get; set; }
        public long? ApproveCount
        {
            get
            {
                return _ApproveCount;
            }
            set
            {
                _ApproveCount = value;
                RaisePropertyChanged("ApproveCount");
            }
        }

        private long? _Pendingcount { get; set; }
        public long? Pendingcount
        {
            get
            {
                return _Pendingcount;
            }
            set
            {
                _Pendingcount = value;
                RaisePropertyChanged("Pendingcount");
            }
        }

        private long? _Rejectedcount { get; set; }
        public long? Rejectedcount
        {
            get
            {
                return _Rejectedcount;
            }
            set
            {
                _Rejectedcount = value;
                RaisePropertyChanged("Rejectedcount");
            }
        }

        /// <summary>
        /// Besides the active users, this holds a first entry with ID 0 labelled "-- All Users --";
        /// PopulateRecords drops the per-user filter when that entry is selected.
        /// </summary>
        private ObservableCollection<CourseUser> allUsers;
        public ObservableCollection<CourseUser> AllUsers
        {
            get { return allUsers; }
            set
            {
                allUsers = value;
                RaisePropertyChanged("AllUsers");
            }
        }
        /// <summary>
        /// A date-only start of the range; the constructor and ViewLoaded set it to six days before
        /// today, so together with ToDate the range spans seven days.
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
                RaisePropertyChanged("FromDate");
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
                RaisePropertyChanged("ToDate");
            }
        }
        /// <summary>
        /// Reset to 50 before every request, whatever value the view has set.
        /// </summary>
        private int _pageSize;

        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; RaisePropertyChanged("PageSize"); }
        }

        private bool isWeekButtonSelected;

        public bool IsWeekButtonSelected
        {
            get { return isWeekButtonSelected; }
            set { isWeekButtonSelected = value; RaisePropertyChanged("IsWeekButtonSelected"); }
        }

        /// <summary>
        /// Club id captured by RefreshAllUsers from the currently selected course.
        /// </summary>
        private long clubId;

        #endregion Declarations

        #region Commands

        /// <summary>
        /// Takes the PayrollCenter row to cancel; see Cancel for how that row is handled.
        /// </summary>
        public ICommand CancelCommand { get; }

        public ICommand CheckedUserCommand { get; set; }

        /// <summary>
        /// FilterCommand and RefreshCommand both run OnFilter, so a refresh reuses the current
        /// dates and user selection.
        /// </summary>
        public ICommand FilterCommand { get; set; }

        public ICommand ExportIntoExcelCommand { get; set; }
        public ICommand RefreshCommand { get; set; }

        #endregion Commands

        #region Methods

        // Setting the list of selected users
        private List<MultipleUserClass> LogSelectedUser = new List<MultipleUserClass>();

        /// <summary>
        /// Sets defaults for a seven-day window ending today. The round trip through "yyyy-MM-dd"
        /// text keeps only the date, and the parsed value has an unspecified DateTimeKind instead
        /// of Local.
        /// </summary>
        [ImportingConstructor]
        public PayrollSummaryViewModel()
        {
            PageSize = 50;
            FromDate = Convert.ToDateTime((DateTime.Today).AddDays(-6).ToString("yyyy-MM-dd"));
            ToDate = Convert.ToDateTime(System.DateTime.Today.ToString("yyyy-MM-dd"));
            // Commands
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            CancelCommand = new DelegateCommand<PayrollCenter>(Cancel);
            ExportIntoExcelCommand = new DelegateCommand(ExportIntoExcel);
            FilterCommand = new DelegateCommand(OnFilter);
            CheckedUserCommand = new DelegateCommand<object>(OnUserCheckBox);
            RefreshCommand = new DelegateCommand(OnFilter);
        }

        /// <summary>
        /// Routes the base class's data-load hook to ViewLoaded, so each load resets the filters as
        /// well.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            ViewLoaded();
        }

        /// <summary>
        /// A row whose Id is zero or negative is removed from ClockTabs outright. Any other row is
        /// restored through Reset and returned to read-only mode.
        /// </summary>
        private void Cancel(PayrollCenter item)
        {
            if (item.Id <= 0)
            {
                this.ClockTabs.Remove(item);
            }
            else
            {
                item.Reset();
                item.IsReadOnlyModeRow = true;
            }
        }

        /// <summary>
        /// Clears the user selection, resets the page, the dates and the week toggle to their
        /// defaults, and loads every user's data for the last seven days.
        /// </summary>
        public void ViewLoaded()
        {
            if (LogSelectedUser != null)
            {
                LogSelectedUser.Clear();
            }
            // Each call to RefreshAllUsers sends its own asynchronous request, so AllUsers is
            // replaced again whenever each one completes, in whatever order they return.
            RefreshAllUsers();
            PendingUserList = null;
            PageSize = 50;
            CurrentPage = 1;
            IsBusy = true;
            PayrollSummaryRequestBody requestBody;
            FromDate = Convert.ToDateTime((DateTime.Today).AddDays(-6).ToString("yyyy-MM-dd"));
            ToDate = Convert.ToDateTime(System.DateTime.Today.ToString("yyyy-MM-dd"));
            IsWeekButtonSelected = true;
            // MultipleUser is null here, so the initial load is not limited to selected users even
            // if LogSelectedUser held entries before it was cleared.
            requestBody = new PayrollSummaryRequestBody
            {
                MultipleUser = null,
                PageSize = this.PageSize,
                FromDate = Convert.ToDateTime(FromDate.ToString("yyyy-MM-dd")),
                ToDate = Convert.ToDateTime(ToDate.ToString("yyyy-MM-dd")),
				ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId
			};
            PopulateRecords(requestBody);
            RefreshAllUsers();
            IsWeekButtonSelected = true;
        }

        /// <summary>
        /// On Unauthorized this logs out. On any other non-OK status it shows the error message and
        /// leaves AllUsers as it was. On OK it rebuilds the list on the UI thread.
        /// </summary>
        private void RefreshAllUsers()
        {
            clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            DataAccess.GetCourseUsers(clubId, async x =>
            {
                CourseUsersResponse courseUsersResponse = null;
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (x.StatusCode == HttpStatusCode.OK)
                {
                    courseUsersResponse = JsonConvert.DeserializeObject<CourseUsersResponse>(x.Content);
                }
                else
                {
                    this.HandleUnprocessableResponseErrorMessage(true);
                    return;
                }

                // The collection is built inside the dispatcher callback because it is bound to
                // the view and must be changed on the UI thread.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var name = ApplicationData.Instance.SelectedCourse.Club.ClubName;
                    AllUsers = new ObservableCollection<CourseUser>();
                    AllUsers.Add(new CourseUser() { ID = 0, FirstName = "-- All Users --" });
                    foreach (var item in courseUsersResponse.Record)
                    {
                        // Only users whose Status is "A" are listed, and each one is stamped with
                        // the selected club's name as its CourseName.
                        if (item.Status == "A")
                        {
                            item.CourseName = name;
                            AllUsers.Add(item);
                        }
                    }
                    // Sorting creates a new collection, so the "-- All Users --" entry is sorted
                    // by FirstName along with the real users, and AllUsers raises its change
                    // notification a second time.
                    AllUsers = new ObservableCollection<CourseUser>(AllUsers.OrderBy(i => i.FirstName));
                }));
            });
        }

        /// <summary>
        /// Always asks for PageIndex 1, whatever the caller set. On an OK response, the callback
        /// rebuilds PendingUserList, DataToDisplayList and DataSource on the UI thread. On any
        /// other status it shows the error message and leaves the existing rows in place.
        /// </summary>
        public void PopulateRecords(PayrollSummaryRequestBody employeeTimeLogEntryRequestBody)
        {
            IsBusy = true;
            SpinnerVisibility = Visibility.Visible;
            employeeTimeLogEntryRequestBody.PageIndex = 1;
            // These trackers decide when to add an employee row: one is added whenever a record's
            // AdminUserId differs from the previous record's, so records must arrive grouped by
            // user. For records with users 5, 5 and 7, that gives employee rows for 5 and 7 plus
            // three role rows.
            Int64? prevAdminUserId = 0;
            Int64? currAdminUserId = 0;
            Int64? prevRoleId = 0;
            Int64? currRoleId = 0;
            // Selecting the ID 0 entry overrides any individual checks and clears MultipleUser, so
            // the request covers all users.
            if (AllUsers?.Where(x => x.ID == 0).FirstOrDefault()?.IsSelected == true)
            {
                employeeTimeLogEntryRequestBody.MultipleUser = null;
            }
            POSDataAccess.GetPayrollSummary(employeeTimeLogEntryRequestBody, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        SpinnerVisibility = Visibility.Collapsed;
                        var response = JsonConvert.DeserializeObject<PayrollSummaryResponseold>(xx.Content);
                        var timeZone = ApplicationData.Instance.SelectedCourse.Club.TimeZoneId;
                        var rec = response.Record.Report;
                        // Creating the collection when it is null and then clearing it means the
                        // passes below always start from an empty collection.
                        if (PendingUserList == null)
                        {
                            PendingUserList = new ObservableCollection<TimeLogEntries>();
                        }
                        if (PendingUserList != null)
                        {
                            PendingUserList.Clear();
                        }
                        if (rec != null)
                        {
                            // First pass: copies the entries of every record into PendingUserList,
                            // so the second pass can match entries to each record by role and
                            // user.
                            foreach (var item in rec)
                            {

                                if (item.TimeLogEntries != null)
                                {
                                    var list = item.TimeLogEntries.ToList();
                                    foreach (var item1 in list)
                                    {
                                        this.ClockInTime = item1.ClockInTime;
                                        this.ClockOutTime = item1.ClockOutTime;
                                        this.AdminComment = item1.AdminComment;

                                    }
                                    PendingUserList.AddRange(list);
                                }


                            }
                        }
                        // Second pass. For each record it adds an employee row on a change of
                        // user, then a role row, then a header row if the record has entries, then
                        // that record's entry rows.
                        DataToDisplayList = new List<DataToDisplayList>();
                        if (DataToDisplayList != null)
                        {
                            DataToDisplayList.Clear();
                            if (rec != null)
                            {
                                foreach (var item in rec)
                                {
                                    currAdminUserId = item.AdminUserId;
                                    currRoleId = item.RoleId;
                                    // Approvedhours arrives as minutes in text and is rewritten in
                                    // place as hh:mm:ss, with the hour part counting total hours.
                                    // For example, "135" becomes "02:15:00" and "1500" becomes
                                    // "25:00:00"; null text converts to 0, giving "00:00:00".
                                    TimeSpan timeSpan = TimeSpan.FromMinutes(Convert.ToDouble(item.Approvedhours));
                                    var aa = string.Format("{0:00}:{1:00}:{2:00}",(int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
									item.Approvedhours = aa;
                                    
                                    if (currAdminUserId != prevAdminUserId)
                                    {
                                        // This row is added once per employee. Cash, order and
                                        // shared tips each count as 0 when null.
                                        DataToDisplayList.Add(new DataToDisplayList { ExternalPayrollEmployeeId = item.ExternalPayrollEmployeeId, FirstName = item.FirstName, LastName = item.LastName, CashTip = item.CashTip, OrderTips = item.OrderTips, TipShared = item.TipShared, CreditCashTotal = (item.CashTip ?? 0) + (item.OrderTips ?? 0) + (item.TipShared ?? 0),TipsPerHour = item.TipsPerHour, Rowtype = "Summary" });
                                        prevAdminUserId = currAdminUserId;
                                        prevRoleId = 0;
                                    }
                                    // The role row leaves the name columns blank, so it reads as a
                                    // child of the employee row above it; the approve and pending
                                    // counts are stored as text.
                                    DataToDisplayList.Add(new DataToDisplayList { ExternalPayrollEmployeeId = "", FirstName = "", LastName = "", Role = item.Role, ApproveCount = item.ApproveCount.ToString(), Pendingcount = item.Pendingcount.ToString(), Rejectedcount = item.Rejectedcount, Approvedhours = item.Approvedhours, Rowtype = "Summary" });
                                    prevRoleId = currRoleId;
                                    var role = item.RoleId;
                                    var user = item.AdminUserId;


                                    if (PendingUserList != null)
                                    {
                                        if (item.TimeLogEntries != null && (item.TimeLogEntries).Count() > 0)
                                        {
                                            // The header row reuses the ApproveCount and
                                            // Pendingcount columns to carry the captions for the
                                            // start and end times shown beneath them.
                                            DataToDisplayList.Add(new DataToDisplayList { Rowtype = "TimeHeaders", ApproveCount = "Start Time", Pendingcount = "End Time ", TipShared = null });
                                        }
                                        // Walks the whole PendingUserList for every record, so the
                                        // work grows with records times entries; only entries
                                        // whose RoleId and AdminUserId both match the record
                                        // become rows.
                                        foreach (var item1 in PendingUserList)
                                        {
                                            ClockInTime = item1.ClockInTime;
                                            ClockOutTime = item1.ClockOutTime;
                                            ApprovelStatus = item1.ApprovelStatus;
                                            Comment = item1.Comment;
                                            ClockInSource = item1.ClockInSource;
                                            ClockOutSource = item1.ClockOutSource;
                                            // Convert.ToDateTime turns a null boxed value into
                                            // DateTime.MinValue, so an entry missing a clock time
                                            // still yields a span.
                                            DateTime clockOutTime = Convert.ToDateTime(ClockOutTime);
                                            DateTime clockInTime = Convert.ToDateTime(ClockInTime);
                                            TimeSpan dateDifference = clockOutTime - clockInTime;

                                            // Hours include whole days. For example, 09:00 to
                                            // 17:30 gives "08:30", and a span of 1 day, 2 hours
                                            // and 15 minutes gives 1*24+2, which is "26:15".
                                            HoursWorked = (dateDifference.Days * 24 + dateDifference.Hours).ToString("00") + ":" + dateDifference.Minutes.ToString("00");

                                            this.Id = item1.Id;
                                            if (role == item1.RoleId)
                                            {
                                                if (user == item1.AdminUserId)
                                                {
                                                    // The entry row puts the clock-in and clock-out text
                                                    // in the ApproveCount and Pendingcount columns,
                                                    // under the captions from the header row; a null
                                                    // time becomes an empty string.
                                                    DataToDisplayList.Add(new DataToDisplayList { FirstName = "     TimeLog", LastName = "Entries", ApproveCount = ClockInTime.ToString(), Pendingcount = ClockOutTime.ToString(), Approvedhours = HoursWorked, Rowtype = "TimeLogEntries" });
                                                }
                                            }


                                        }
                                    }

                                }

                            }

                            // DataSource is replaced with a new collection rather than updated in
                            // place, and then ShowViewComponents is called.
                            DataSource = new ObservableCollection<object>(DataToDisplayList);

                            this.ShowViewComponents();
                        }
                        this.IsBusy = false;
                        SpinnerVisibility = Visibility.Collapsed;
                    }));
                }
                else
                {
                    this.HandleUnprocessableResponseErrorMessage(true);
                    return;
                }
            });
        }

        /// <summary>
        /// Rejects the request only when FromDate is after ToDate; equal dates pass. It builds the
        /// same request as OnFilter, loads the records, and writes the rows currently in DataSource
        /// to a workbook.
        /// </summary>
        public void ExportIntoExcel()
        {
            if (Convert.ToDateTime(FromDate) > Convert.ToDateTime(ToDate))
            {
                MessageBox.Show("From date should be less than To date", "Fenvoria");
                return;
            }
            IsBusy = true;
            PageSize = 50;
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            CurrentPage = 1;
            PayrollSummaryRequestBody requestBody;
            requestBody = new PayrollSummaryRequestBody
            {
                MultipleUser = LogSelectedUser,
                PageSize = this.PageSize,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                FromDate = Convert.ToDateTime(FromDate.ToString("yyyy-MM-dd")),
                ToDate = Convert.ToDateTime(ToDate.ToString("yyyy-MM-dd"))
            };
            // The public property is checked, but its backing field is cleared directly, so no
            // change notification is raised for PendingUserList.
            if (PendingUserList != null && PendingUserList.Count != 0)
                pendinguserList.Clear();
            ShouldScrollTop = true;
            PopulateRecords(requestBody);
            this.SpinnerVisibility = Visibility.Visible;
            // Each row is read through dynamic binding and projected onto a fixed set of columns
            // in this order, and that order becomes the column order of the DataTable.
            var excel = (DataSource ?? new ObservableCollection<dynamic>()).Select((dynamic x) => new
            {
                ExternalPayrollEmployeeId = x.ExternalPayrollEmployeeId,
                FullName = x.FullName,
                Role = x.Role,
                ApproveCount = x.ApproveCount,
                Pendingcount = x.Pendingcount,
                Rejectedcount = x.Rejectedcount,
                Approvedhours = x.Approvedhours,
                CashTip = x.CashTip,
                OrderTips = x.OrderTips,
                TipShared = x.TipShared,
                CreditCashTotal = x.CreditCashTotal,
                TipsPerHour = x.TipsPerHour
            }).ToList();

            // These strings come from DateTime.ToString, so their format follows the current
            // culture.
            var sd = FromDate.ToString();
            var ed = ToDate.ToString();

            // Passes "PayrollSummary" for all three name arguments along with the two date
            // strings.
            ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(excel), "PayrollSummary", "PayrollSummary", "PayrollSummary", sd, ed, false, null);
            this.SpinnerVisibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Validates the dates the same way as ExportIntoExcel, then reloads with the checked
        /// users. An empty selection is sent as an empty list, unless the "-- All Users --" entry
        /// is selected.
        /// </summary>
        public void OnFilter()
        {
            if (Convert.ToDateTime(FromDate) > Convert.ToDateTime(ToDate))
            {
                MessageBox.Show("From date should be less than To date", "Fenvoria");
                return;
            }
            IsBusy = true;
            PageSize = 50;
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            CurrentPage = 1;
            PayrollSummaryRequestBody requestBody;
            requestBody = new PayrollSummaryRequestBody
            {
                MultipleUser = LogSelectedUser,
                PageSize = this.PageSize,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                FromDate = Convert.ToDateTime(FromDate.ToString("yyyy-MM-dd")),
                ToDate = Convert.ToDateTime(ToDate.ToString("yyyy-MM-dd"))
            };
            ShouldScrollTop = true;
            PopulateRecords(requestBody);
        }

        /// <summary>
        /// Runs after a checkbox toggles IsSelected. Checking a user appends an entry, so checking
        /// the same user twice adds two. Unchecking removes the first match, and when there is no
        /// match Remove receives null and changes nothing.
        /// </summary>
        private void OnUserCheckBox(object obj)
        {
            var data = obj as CourseUser;
            if (data.IsSelected)
            {
                LogSelectedUser.Add(new MultipleUserClass()
                {
                    AdminUserId = Convert.ToInt32(data.ID)

                });
            }
            else
            {
                LogSelectedUser.Remove(LogSelectedUser.Where(s => s.AdminUserId == data.ID).FirstOrDefault());
            }
        }
        #endregion Methods



    }

}
