/*
 * Backs the dialog that sets up, edits or stops a daily or weekly repeat rule for a reservation.
 * The constructor copies the appointment's start, members and any existing rule into bindable
 * properties, builds the option lists, and asks the server for the members' rack rates. That reply
 * sets RackEndDate and may limit the allowed frequency and weekdays. The add and stop commands
 * route by the selected frequency to a builder, which assembles the weekday string, runs IsValid
 * against RackEndDate and posts an add or update request; a successful reply raises AfterDone on
 * the UI thread. Daily and weekly settings live in separate property sets, so switching frequency
 * keeps both.
 */
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using System.Collections.ObjectModel;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using Newtonsoft.Json;
using System.Windows.Controls;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using System.Net;
using System.ComponentModel.Composition;
using RestSharp;

namespace POSApp.ViewModels
{
    /// <summary>
    /// MEF exports this type, and NonShared gives every import its own instance, so each dialog
    /// starts with fresh rule state.
    /// </summary>
    [Export(typeof(ReservationsRepeatBookingViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ReservationsRepeatBookingViewModel : ViewModelBase
    {

        #region Event

        /// <summary>
        /// Raised inside the dispatcher call after the server answers OK to an add, update or stop,
        /// with null sender and arguments. Other replies show a message box instead.
        /// </summary>
        public event EventHandler AfterDone;

        #endregion

        #region Properties

        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Set true before each server call and cleared in the callbacks on the OK and error paths.
        /// </summary>
        private bool isBusy;

        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
                this.RaisePropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// Start of a daily rule. The weekly rule keeps its own start in StartDateWeekly, so each
        /// panel edits separate values.
        /// </summary>
        private DateTime? start;

        public DateTime? StartDate
        {
            get { return start; }
            set
            {
                start = value;
                this.RaisePropertyChanged("StartDate");
            }
        }
        /// <summary>
        /// The appointment's own start. It is the date sent with the rack rate lookup and the end
        /// date used when a repetition is stopped.
        /// </summary>
        public DateTime? TeeBookingDate { get; set; }

        private DateTime? startDateWeekly;

        public DateTime? StartDateWeekly
        {
            get { return startDateWeekly; }
            set
            {
                startDateWeekly = value;
                this.RaisePropertyChanged("StartDateWeekly");
            }
        }

        /// <summary>
        /// Defaults to seven days after the appointment start. It is sent only when the daily rule
        /// ends on a date.
        /// </summary>
        private DateTime? endDateDaily;

        public DateTime? EndDateDaily
        {
            get { return endDateDaily; }
            set
            {
                endDateDaily = value;
                this.RaisePropertyChanged("EndDateDaily");
            }
        }

        private DateTime? endDateWeekly;

        public DateTime? EndDateWeekly
        {
            get { return endDateWeekly; }
            set
            {
                endDateWeekly = value;
                this.RaisePropertyChanged("EndDateWeekly");
            }
        }

        /// <summary>
        /// Collapsed for a new rule and Visible when editing. It is set only in the constructor and
        /// raises no change notification, so its value is fixed by the time the view binds.
        /// </summary>
        public Visibility IsAddRepetition { get; set; }

        /// <summary>
        /// Frequency choices. The list starts with Daily and Weekly, and Daily is removed when the
        /// rack rates do not all apply every day.
        /// </summary>
        private ObservableCollection<OccurrencesView> occurrenceByOptions;
        public ObservableCollection<OccurrencesView> OccurrenceByOptions
        {
            get { return occurrenceByOptions; }
            set
            {
                occurrenceByOptions = value;
                this.RaisePropertyChanged("OccurrenceByOptions");
            }
        }

        /// <summary>
        /// Interval choices held as strings from 1 to 31. The chosen string is converted with
        /// Convert.ToInt32 when validating and posting.
        /// </summary>
        private ObservableCollection<string> noOfDays;
        public ObservableCollection<string> NoOfDays
        {
            get { return noOfDays; }
            set
            {
                noOfDays = value;
                this.RaisePropertyChanged("NoOfDays");
            }
        }

        private ObservableCollection<string> noOfWeeks;

        public ObservableCollection<string> NoOfWeeks
        {
            get { return noOfWeeks; }
            set
            {
                noOfWeeks = value;
                this.RaisePropertyChanged("NoOfWeeks");
            }
        }

        private ObservableCollection<string> noOfMonths;

        public ObservableCollection<string> NoOfMonths
        {
            get { return noOfMonths; }
            set
            {
                noOfMonths = value;
                this.RaisePropertyChanged("NoOfMonths");
            }
        }

        private ObservableCollection<string> noOfYears;

        public ObservableCollection<string> NoOfYears
        {
            get { return noOfYears; }
            set
            {
                noOfYears = value;
                this.RaisePropertyChanged("NoOfYears");
            }
        }

        /// <summary>
        /// Visibility flags for the four frequency panels. The SelectedView setter keeps exactly
        /// one of them true.
        /// </summary>
        private bool dailyGrid;

        public bool DailyGrid
        {
            get { return dailyGrid; }
            set
            {
                dailyGrid = value;
                this.RaisePropertyChanged("DailyGrid");
            }
        }

        private bool weeklyGrid;

        public bool WeeklyGrid
        {
            get { return weeklyGrid; }
            set
            {
                weeklyGrid = value;
                this.RaisePropertyChanged("WeeklyGrid");
            }
        }

        private bool monthlyGrid;

        public bool MonthlyGrid
        {
            get { return monthlyGrid; }
            set
            {
                monthlyGrid = value;
                this.RaisePropertyChanged("MonthlyGrid");
            }
        }

        private bool yearlyGrid;

        public bool YearlyGrid
        {
            get { return yearlyGrid; }
            set
            {
                yearlyGrid = value;
                this.RaisePropertyChanged("YearlyGrid");
            }
        }

        private OccurrencesView selectedView;
        public OccurrencesView SelectedView
        {
            get { return selectedView; }
            set
            {
                selectedView = value;
                // Any label other than Daily, Weekly or Monthly falls through to the yearly panel,
                // so one panel is always shown.
                if (selectedView.ViewOccurrenc == "Daily")
                {
                    DailyGrid = true;
                    YearlyGrid = false;
                    MonthlyGrid = false;
                    WeeklyGrid = false;
                }
                else if (selectedView.ViewOccurrenc == "Weekly")
                {
                    WeeklyGrid = true;
                    DailyGrid = false;
                    YearlyGrid = false;
                    MonthlyGrid = false;
                }
                else if (selectedView.ViewOccurrenc == "Monthly")
                {
                    MonthlyGrid = true;
                    WeeklyGrid = false;
                    DailyGrid = false;
                    YearlyGrid = false;
                }
                else
                {
                    YearlyGrid = true;
                    MonthlyGrid = false;
                    WeeklyGrid = false;
                    DailyGrid = false;
                }
                this.RaisePropertyChanged("SelectedView");
            }
        }

        private string selectedNoOfDays;
        public string SelectedNoOfDays
        {
            get { return selectedNoOfDays; }
            set
            {
                selectedNoOfDays = value;
                this.RaisePropertyChanged("SelectedNoOfDays");
            }
        }

        private string selectedNoOfWeeks;

        public string SelectedNoOfWeeks
        {
            get { return selectedNoOfWeeks; }
            set
            {
                selectedNoOfWeeks = value;
                this.RaisePropertyChanged("SelectedNoOfWeeks");
            }
        }

        private string selectedNoOfMonths;

        public string SelectedNoOfMonths
        {
            get { return selectedNoOfMonths; }
            set
            {
                selectedNoOfMonths = value;
                this.RaisePropertyChanged("SelectedNoOfMonths");
            }
        }

        private string selectedNoOfYears;

        public string SelectedNoOfYears
        {
            get { return selectedNoOfYears; }
            set
            {
                selectedNoOfYears = value;
                this.RaisePropertyChanged("SelectedNoOfYears");
            }
        }

        /// <summary>
        /// Weekday digits from 0 for Sunday to 6 for Saturday, matching the integer values of
        /// DayOfWeek, in Sunday-first order such as "135". AddOrUpdateRepetitionWeekly rebuilds it
        /// before IsValid reads it, and it is null until then.
        /// </summary>
        private string DaysOfWeek;

        private bool isCheckedSunday;

        public bool IsCheckedSunday
        {
            get { return isCheckedSunday; }
            set
            {
                isCheckedSunday = value;
                this.RaisePropertyChanged("IsCheckedSunday");
            }
        }

        private bool isCheckedMonday;

        public bool IsCheckedMonday
        {
            get { return isCheckedMonday; }
            set
            {
                isCheckedMonday = value;
                this.RaisePropertyChanged("IsCheckedMonday");
            }
        }

        private bool isCheckedTuesday;

        public bool IsCheckedTuesday
        {
            get { return isCheckedTuesday; }
            set
            {
                isCheckedTuesday = value;
                this.RaisePropertyChanged("IsCheckedTuesday");
            }
        }

        private bool isCheckedWednesday;

        public bool IsCheckedWednesday
        {
            get { return isCheckedWednesday; }
            set
            {
                isCheckedWednesday = value;
                this.RaisePropertyChanged("IsCheckedWednesday");
            }
        }

        private bool isCheckedThursday;

        public bool IsCheckedThursday
        {
            get { return isCheckedThursday; }
            set
            {
                isCheckedThursday = value;
                this.RaisePropertyChanged("IsCheckedThursday");
            }
        }

        private bool isCheckedFriday;

        public bool IsCheckedFriday
        {
            get { return isCheckedFriday; }
            set
            {
                isCheckedFriday = value;
                this.RaisePropertyChanged("IsCheckedFriday");
            }
        }

        private bool isCheckedSaturday;

        public bool IsCheckedSaturday
        {
            get { return isCheckedSaturday; }
            set
            {
                isCheckedSaturday = value;
                this.RaisePropertyChanged("IsCheckedSaturday");
            }
        }

        //check and radio button

        private bool isCheckedEndsAfterDaily;

        /// <summary>
        /// True when the daily rule ends after a count. IsCheckedEndsOnDaily is a separate flag for
        /// the end-on-date option, so OnStopRepetition sets both flags explicitly.
        /// </summary>
        public bool IsCheckedEndsAfterDaily
        {
            get { return isCheckedEndsAfterDaily; }
            set
            {
                isCheckedEndsAfterDaily = value;
                this.RaisePropertyChanged("IsCheckedEndsAfterDaily");
            }
        }

        private bool isCheckedEndsOnDaily;

        public bool IsCheckedEndsOnDaily
        {
            get { return isCheckedEndsOnDaily; }
            set
            {
                isCheckedEndsOnDaily = value;
                this.RaisePropertyChanged("IsCheckedEndsOnDaily");
            }
        }

        private bool isCheckedEndsAfterWeekly;

        public bool IsCheckedEndsAfterWeekly
        {
            get { return isCheckedEndsAfterWeekly; }
            set
            {
                isCheckedEndsAfterWeekly = value;
                this.RaisePropertyChanged("IsCheckedEndsAfterWeekly");
            }
        }

        private bool isCheckedEndsOnWeekly;

        public bool IsCheckedEndsOnWeekly
        {
            get { return isCheckedEndsOnWeekly; }
            set
            {
                isCheckedEndsOnWeekly = value;
                this.RaisePropertyChanged("IsCheckedEndsOnWeekly");
            }
        }

        /// <summary>
        /// Either MaximumOccurances or EndDate, recomputed from the ends-after flag just before
        /// each request.
        /// </summary>
        private string endType;

        public string EndType
        {
            get { return endType; }
            set
            {
                endType = value;
                this.RaisePropertyChanged("EndType");
            }
        }

        /// <summary>
        /// Required when the daily rule ends after a count. IsValid caps it by the occurrences that
        /// fit before RackEndDate.
        /// </summary>
        private int? noOfOccurrencesDaily;

        public int? NoOfOccurrencesDaily
        {
            get { return noOfOccurrencesDaily; }
            set
            {
                noOfOccurrencesDaily = value;
                this.RaisePropertyChanged("NoOfOccurrencesDaily");
            }
        }

        private int? noOfOccurrencesWeekly;

        public int? NoOfOccurrencesWeekly
        {
            get { return noOfOccurrencesWeekly; }
            set
            {
                noOfOccurrencesWeekly = value;
                this.RaisePropertyChanged("NoOfOccurrencesWeekly");
            }
        }

        /// <summary>
        /// The rule passed in with the appointment. Null means a new rule, which sends the add
        /// request with Id 0; otherwise the update request is sent with the rule's Id.
        /// </summary>
        private TeeBookingRepetitionRule teeBookingRepetitionRule;

        /// <summary>
        /// Summary text read from an existing rule. Requests always send an empty summary.
        /// </summary>
        private string summaryDaily;

        public string SummaryDaily
        {
            get { return summaryDaily; }
            set
            {
                summaryDaily = value;
                this.RaisePropertyChanged("SummaryDaily");
            }
        }

        private string summaryWeekly;

        public string SummaryWeekly
        {
            get { return summaryWeekly; }
            set
            {
                summaryWeekly = value;
                this.RaisePropertyChanged("SummaryWeekly");
            }
        }


        /// <summary>
        /// Earliest end date among the members' rack rates, taken from the LoadRackSetting reply.
        /// Until that reply arrives it holds default(DateTime), the smallest DateTime value.
        /// </summary>
        private DateTime rackEndDate;

        public DateTime RackEndDate
        {
            get { return rackEndDate; }
            set
            {
                rackEndDate = value;
                this.RaisePropertyChanged("RackEndDate");
            }
        }

        /// <summary>
        /// Per-weekday enable flags for the weekly checkboxes. LoadRackSetting enables a day only
        /// if every rack rate allows it.
        /// </summary>
        public RepetWeeklyCheckBoxStatus RepetWeeklyCheckBoxStatus {
            get { return this.GetPropertyValue<RepetWeeklyCheckBoxStatus>("RepetWeeklyCheckBoxStatus"); }
            set { this.SetPropertyValue<RepetWeeklyCheckBoxStatus>(value, "RepetWeeklyCheckBoxStatus"); }
        }
        public int TeeBookingId { get; internal set; }
        /// <summary>
        /// Members whose rack rate ids and class rule ids drive the LoadRackSetting request.
        /// </summary>
        public List<TeeBookingGroupMember> MemberList { get; internal set; }
        /// <summary>
        /// True when an existing rule was passed in. It lets IsValid accept a start date before
        /// today.
        /// </summary>
        public bool IsEdit { get; set; }

        private long? _ResourseTypeid;
        public long? ResourseTypeid
        {
            get
            {
                return _ResourseTypeid;
            }
            set
            {
                _ResourseTypeid = value;
                RaisePropertyChanged(nameof(ResourseTypeid));
            }
        }

        #endregion

        #region Commands

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddRepeatitionCommand { get; set; }
        public ICommand StopRepetitionCommand { get; set; }

        #endregion

        #region constructors

        public ReservationsRepeatBookingViewModel(IEventAggregator Event, ResevationAppt appointment)
        {
            EventAggregator = Event;
            teeBookingRepetitionRule = appointment.TeeBookingRepetitionRule;
            MemberList = appointment.MemBerList;
            // Created before LoadRackSetting runs so that its reply can write the weekday flags
            // into it.
            RepetWeeklyCheckBoxStatus = new RepetWeeklyCheckBoxStatus();
            // TeeBookingDate keeps the appointment start even after an edited rule replaces
            // StartDate below.
            TeeBookingDate = appointment.Start;
            StartDate = appointment.Start;
            EndDateDaily = appointment.Start.AddDays(7);
            TeeBookingId = appointment.TeeBookingId;
            ResourseTypeid = Convert.ToInt32(appointment.ReservationResourceId);
            // LoadCollection must run first. It fills OccurrenceByOptions and selects Daily, and
            // both the rule branch and LoadRackSetting look up items in that list.
            this.LoadCollection();
            // Sets interval defaults of 1, which an existing rule then overwrites.
            this.LoadContent();
            // Needs MemberList and TeeBookingDate, which are set above. The reply is applied later
            // and may switch the frequency to Weekly after this constructor has finished.
            LoadRackSetting();
            // For a new rule, both panels start on the appointment date with an end date seven
            // days later and end-after-count selected, and the start's weekday is prechecked.
            if (teeBookingRepetitionRule == null)
            {
                StartDate = appointment.Start;
                StartDateWeekly = appointment.Start;
                EndDateDaily = appointment.Start.AddDays(7);
                EndDateWeekly = appointment.Start.AddDays(7);
                // Reads StartDateWeekly.Value, so it must follow the line that sets it.
                SetWeekSelectionForEmptyRule();
                IsCheckedEndsAfterDaily = true;
                IsCheckedEndsAfterWeekly = true;
                IsAddRepetition = Visibility.Collapsed;
            }
            else
            {
                // Selects the option whose label equals the stored frequency. The branches below
                // fill only that frequency's fields and give the other panel appointment-based
                // defaults.
                SelectedView = OccurrenceByOptions.FirstOrDefault(occurrence => occurrence.ViewOccurrenc == teeBookingRepetitionRule.Frequency);
                IsAddRepetition = Visibility.Visible;
                IsEdit = true;
                if (teeBookingRepetitionRule.Frequency == "Daily")
                {
                    SelectedView = OccurrenceByOptions.FirstOrDefault(occurrence => occurrence.ViewOccurrenc == teeBookingRepetitionRule.Frequency);
                    SelectedNoOfDays = teeBookingRepetitionRule.Interval.ToString();
                    StartDate = teeBookingRepetitionRule.StartDate;
                    SummaryDaily = teeBookingRepetitionRule.Summary;
                    EndDateWeekly = appointment.Start.AddDays(7);
                    StartDateWeekly = appointment.Start;
                    // Any end type other than MaximumOccurances is treated as an end date.
                    if (teeBookingRepetitionRule.EndType == "MaximumOccurances")
                    {
                        IsCheckedEndsAfterDaily = true;
                        NoOfOccurrencesDaily = teeBookingRepetitionRule.MaximumOccurances;
                    }
                    else
                    {
                        IsCheckedEndsOnDaily = true;
                        EndDateDaily = teeBookingRepetitionRule.EndDate;
                    }
                }
                else if (teeBookingRepetitionRule.Frequency == "Weekly")
                {
                    // The lookup above already selected the option labelled Weekly, so this
                    // assigns the label it holds.
                    SelectedView.ViewOccurrenc = "Weekly";
                    SelectedNoOfWeeks = teeBookingRepetitionRule.Interval.ToString();
                    StartDateWeekly = teeBookingRepetitionRule.StartDate;
                    SummaryWeekly = teeBookingRepetitionRule.Summary;
                    EndDateDaily = appointment.Start.AddDays(7);
                    StartDate = appointment.Start;
                    // Stored weekdays are digits from 0 for Sunday to 6 for Saturday. Contains
                    // finds each digit with or without commas, so "1,3,5" checks Monday, Wednesday
                    // and Friday.
                    if (teeBookingRepetitionRule.DaysOfWeek.Contains("0"))
                    {
                        IsCheckedSunday = true;
                    }
                    if (teeBookingRepetitionRule.DaysOfWeek.Contains("1"))
                    {
                        IsCheckedMonday = true;
                    }
                    if (teeBookingRepetitionRule.DaysOfWeek.Contains("2"))
                    {
                        IsCheckedTuesday = true;
                    }
                    if (teeBookingRepetitionRule.DaysOfWeek.Contains("3"))
                    {
                        IsCheckedWednesday = true;
                    }
                    if (teeBookingRepetitionRule.DaysOfWeek.Contains("4"))
                    {
                        IsCheckedThursday = true;
                    }
                    if (teeBookingRepetitionRule.DaysOfWeek.Contains("5"))
                    {
                        IsCheckedFriday = true;
                    }
                    if (teeBookingRepetitionRule.DaysOfWeek.Contains("6"))
                    {
                        IsCheckedSaturday = true;
                    }
                    if (teeBookingRepetitionRule.EndType == "MaximumOccurances")
                    {
                        IsCheckedEndsAfterWeekly = true;
                        NoOfOccurrencesWeekly = teeBookingRepetitionRule.MaximumOccurances;
                    }
                    else
                    {
                        IsCheckedEndsOnWeekly = true;
                        EndDateWeekly = teeBookingRepetitionRule.EndDate;
                    }
                }
            }
            // Commands are created last, after all state is in place.
            this.InitCommand();
        }
       

        #endregion

        #region methods

        void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            AddRepeatitionCommand = new DelegateCommand(OnAddRepeatition);
            StopRepetitionCommand = new DelegateCommand(OnStopRepetition);
        }

        /// <summary>
        /// Bound to ViewLoadedCommand and does nothing, because all loading happens in the
        /// constructor.
        /// </summary>
        void OnViewLoaded()
        {
        }
        /// <summary>
        /// Asks the server for the rack rates of the members' distinct positive rate ids and class
        /// rule ids on the appointment date. The reply is applied through the dispatcher because it
        /// changes bound properties and OccurrenceByOptions. RackEndDate becomes the earliest end
        /// date among the rates. When any rate does not apply every day, the Daily option is
        /// dropped and each weekday checkbox is enabled only if all rates allow that day. Nothing
        /// is requested when neither list has ids.
        /// </summary>
        private void LoadRackSetting()
        {
            try
            {
                // Null or zero ids are dropped and duplicates removed, so two members on the same
                // rate send it once.
                var rateIds = MemberList?.Where(x => x.RACKRateId.GetValueOrDefault() > 0).Select(m => m.RACKRateId.GetValueOrDefault()).Distinct().ToList();
                var classIds = MemberList?.Where(x => x.ClassRuleId.GetValueOrDefault() > 0).Select(m => m.ClassRuleId.GetValueOrDefault()).Distinct().ToList();
                if (!rateIds.Any() && !classIds.Any())
                    return;
                IsBusy = true;
                // The OK branch passes its work to the dispatcher before it touches bound state.
                POSDataAccess.GetRACKRates(new { rateIds, classIds, StartDate = TeeBookingDate }, response => {
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var updateRacks = JsonConvert.DeserializeObject<RACKRateRepetResponse>(response.Content);
                            // A body status of 1 marks success. Any other status, or an empty
                            // record list, leaves RackEndDate and the options unchanged.
                            if (updateRacks?.Status == 1)
                            {
                                if(updateRacks.Record?.Count > 0)
                                {
                                    // The earliest end wins so that every occurrence stays inside
                                    // all members' rates. For ends 10 and 20 days away,
                                    // RackEndDate is 10 days away.
                                    RackEndDate = updateRacks.Record.Min(r => r.EndDate);
                                    if (!updateRacks.Record.All(r => r.IsEveryDayRACKRule))
                                    {
                                        var daily = OccurrenceByOptions.FirstOrDefault(o => o.ViewOccurrenc == "Daily");
                                        if (daily != null)
                                        {
                                            // Weekly is selected before Daily is removed, so the
                                            // selection never points at a removed item.
                                            SelectedView = OccurrenceByOptions.FirstOrDefault(o => o.ViewOccurrenc == "Weekly");
                                            OccurrenceByOptions.Remove(daily);
                                        }
                                        // All() requires every rate to allow the day, so one rate
                                        // without Monday disables Monday for the whole group.
                                        RepetWeeklyCheckBoxStatus.IsMondayEnable = updateRacks.Record.All(r => r.Monday);
                                        RepetWeeklyCheckBoxStatus.IsTuesdayEnable = updateRacks.Record.All(r => r.Tuesday);
                                        RepetWeeklyCheckBoxStatus.IsWednesdayEnable = updateRacks.Record.All(r => r.Wednesday);
                                        RepetWeeklyCheckBoxStatus.IsThursdayEnable = updateRacks.Record.All(r => r.Thursday);
                                        RepetWeeklyCheckBoxStatus.IsFridayEnable = updateRacks.Record.All(r => r.Friday);
                                        RepetWeeklyCheckBoxStatus.IsSaturdayEnable = updateRacks.Record.All(r => r.Saturday);
                                        RepetWeeklyCheckBoxStatus.IsSundayEnable = updateRacks.Record.All(r => r.Sunday);
                                    }
                                }
                            }
                            IsBusy = false;
                        }));
                    }
                    else
                    {
                        IsBusy = false;
                        ShowWarningMessage("Something went wrong");
                    }
                    });
            }
            catch (Exception ex)
            {
                // Exceptions thrown while building or sending the request are shown as an alert.
                AlertManager.ShowAlert(ex.Message);
            }
        }
        /// <summary>
        /// Routes to the builder for the selected frequency. Any other label does nothing.
        /// </summary>
        void OnAddRepeatition()
        {
            if (SelectedView.ViewOccurrenc == "Daily")
            {
                AddOrUpdateRepetitionDaily();
            }
            else if (SelectedView.ViewOccurrenc == "Weekly")
            {
                AddOrUpdateRepetitionWeekly();
            }
        }

        /// <summary>
        /// Stops a repetition by turning it into an end-on-date rule that ends on the appointment's
        /// own date. It is saved through the same add or update path, so the usual validation still
        /// applies. Any frequency other than Daily is saved as weekly.
        /// </summary>
        void OnStopRepetition()
        {
            if (SelectedView.ViewOccurrenc == "Daily")
            {
                IsCheckedEndsAfterDaily = false;
                IsCheckedEndsOnDaily = true;
                EndDateDaily = TeeBookingDate;
                AddOrUpdateRepetitionDaily();
                return;
            }
            else
            {
                IsCheckedEndsAfterWeekly = false;
                IsCheckedEndsOnWeekly = true;
                EndDateWeekly = TeeBookingDate;
                AddOrUpdateRepetitionWeekly();
            }

        }

        /// <summary>
        /// Same routing by frequency as OnAddRepeatition.
        /// </summary>
        void UpdateRepeatition()
        {
            if (SelectedView.ViewOccurrenc == "Daily")
            {
                AddOrUpdateRepetitionDaily();
            }
            else if (SelectedView.ViewOccurrenc == "Weekly")
            {
                AddOrUpdateRepetitionWeekly();
            }
        }

        /// <summary>
        /// Checks only the selected frequency's fields. It shows a warning and returns false at the
        /// first failure, and an unknown frequency passes. The order is: count present, start
        /// present, start not in the past unless editing, start not after RackEndDate, then the
        /// count or end date against RackEndDate. For weekly it reads DaysOfWeek, so the caller
        /// must build that first.
        /// </summary>
        bool IsValid()
        {
            if (selectedView.ViewOccurrenc == "Daily")
            {
                if (IsCheckedEndsAfterDaily)
                {
                    if (NoOfOccurrencesDaily == null)
                    {
                        this.ShowWarningMessage("Number of occurrences should not be empty!");
                        return false;
                    }
                }

                if (StartDate == null)
                {
                    this.ShowWarningMessage("Start Date should not be empty!");
                    return false;
                }
                // Editing may keep a start date that is already in the past.
                if (StartDate < DateTime.Today && !IsEdit)
                {
                    this.ShowWarningMessage("Start Date should be greater than or equal to today!");
                    return false;
                }
               
                // This also fails when no rack reply has set RackEndDate, because its default is
                // earlier than any start.
                if (RackEndDate < StartDate)
                {
                    this.ShowWarningMessage($"Repetition must be within the rack date range.");
                    return false;
                }
                if (IsCheckedEndsAfterDaily)
                {
                    // Counts the occurrences from the start through RackEndDate, the start
                    // included. A start 30 days before RackEndDate with a 7-day interval gives
                    // floor(30/7)+1 = 5.
                    var diff = (RackEndDate - StartDate.Value.Date).TotalDays;
                    double availableDays = Math.Floor(diff / Convert.ToInt32(SelectedNoOfDays)) + 1;
                    if(NoOfOccurrencesDaily > availableDays)
                    {
                        this.ShowWarningMessage($"The maximum occurrence will be {availableDays} times. Try to use lower number for this one please!");
                        return false;
                    }
                }
               
                if (IsCheckedEndsOnDaily)
                {
                    if (EndDateDaily == null)
                    {
                        this.ShowWarningMessage("End Date should not be empty!");
                        return false;
                    }
                    if (StartDate > RackEndDate)
                    {
                        this.ShowWarningMessage($"Sorry, the date you selected is beyond the available date range! The latest date will be {RackEndDate.ToString("MM/dd/yyyy")}!");
                        return false;
                    }
                    // An end date after RackEndDate is refused, and the message shows the latest
                    // allowed date as MM/dd/yyyy.
                    if (EndDateDaily > RackEndDate)
                    {
                        this.ShowWarningMessage($"Sorry, the date you selected is beyond the available date range! The latest date will be {RackEndDate.ToString("MM/dd/yyyy")}!");
                        return false;
                    }
                }
            }

            if (selectedView.ViewOccurrenc == "Weekly")
            {
                if (IsCheckedEndsAfterWeekly)
                {
                    if (NoOfOccurrencesWeekly == null)
                    {
                        this.ShowWarningMessage("Number of occurrences should not be empty!");
                        return false;
                    }
                }


                // DaysOfWeek is empty when no weekday box is checked.
                if (DaysOfWeek == "")
                {
                    this.ShowWarningMessage("At least 1 day should be selected!");
                    return false;
                }

                if (StartDateWeekly == null)
                {
                    this.ShowWarningMessage("Start Date should not be empty!");
                    return false;
                }
                if (StartDateWeekly < DateTime.Today && !IsEdit)
                {
                    this.ShowWarningMessage("Start Date should be greater than or equal to today!");
                    return false;
                }

               
                if (RackEndDate < StartDateWeekly)
                {
                    this.ShowWarningMessage($"Repetition must be within the rack date range.");
                    return false;
                }
                
                // For an end-after-count weekly rule, the count is checked by walking the weeks in
                // ValidateEndDateWeekly.
                if (IsCheckedEndsAfterWeekly)
                {
                    if (!ValidateEndDateWeekly())
                        return false;
                   
                }
                if (IsCheckedEndsOnWeekly)
                {
                    if (EndDateWeekly == null)
                    {
                        this.ShowWarningMessage("End Date should not be empty!");
                        return false;
                    }
                    if (StartDateWeekly > RackEndDate)
                    {
                      
                        this.ShowWarningMessage($"Sorry, the date you selected is beyond the available date range! The latest date will be {RackEndDate.ToString("MM/dd/yyyy")}!");
                        return false;
                    }
                    if (EndDateWeekly > RackEndDate)
                    {
                        this.ShowWarningMessage($"Sorry, the date you selected is beyond the available date range! The latest date will be {RackEndDate.ToString("MM/dd/yyyy")}!");
                        return false;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Counts how many chosen weekdays fall between StartDateWeekly and RackEndDate with an
        /// interval of SelectedNoOfWeeks. It adds three parts: the rest of the start week, the
        /// whole repeating cycles, and the partial last repeating week. Weeks run Sunday to
        /// Saturday, matching DayOfWeek values 0 to 6 and the digits in DaysOfWeek. Example: a
        /// Wednesday start, days "135", interval 1 and RackEndDate 20 days later on a Tuesday give
        /// 2 days in the first week, 2 full cycles of 3, then Monday in the last week, 9 in all.
        /// </summary>
        private bool ValidateEndDateWeekly()
        {
            var dayOfweeks = DaysOfWeek.ToArray().Select(p => Convert.ToInt32(p.ToString())).ToList();
            int availableDays = 0;
            int maxOccurrence = NoOfOccurrencesWeekly.Value;
            var startDate = StartDateWeekly.Value.Date;
            var endDate = RackEndDate.Date;
            int startDayOfWeek = (int)startDate.DayOfWeek;
            int endDayOfWeek = (int)endDate.DayOfWeek;
            int firstOccurrencesCount = 0;
            // The Sunday after the start lies past RackEndDate, so the end falls in the start's
            // own week and only days between the two weekdays count.
            if (startDate.AddDays(7 - startDayOfWeek) > endDate)
            {
                firstOccurrencesCount = dayOfweeks.Where(x => x >= startDayOfWeek && x <= endDayOfWeek).Count();
            }
            else
            {
                firstOccurrencesCount = dayOfweeks.Where(x => x >= startDayOfWeek).Count();
            }
            availableDays = firstOccurrencesCount;
            // The first repeating week starts on the Sunday after the start and skips interval
            // minus one weeks. With interval 2, it is the second Sunday after the start.
            var nextOccurrencesDate = startDate.AddDays(7 - startDayOfWeek).AddDays(((Convert.ToInt32(SelectedNoOfWeeks) - 1) * 7));
            if(endDate >= nextOccurrencesDate)
            {
                // Each full cycle spans interval times seven days and contributes every chosen
                // weekday once.
                int indeterminatelyOccurrencesCount = Convert.ToInt32(Math.Floor((endDate - nextOccurrencesDate).TotalDays / (7 * Convert.ToInt32(SelectedNoOfWeeks))));
                availableDays += indeterminatelyOccurrencesCount * dayOfweeks.Count;
                // The last repeating week starts after the full cycles. If the end date falls
                // inside it, the chosen weekdays up to the end date's weekday are added;
                // otherwise that week counts in full.
                nextOccurrencesDate = nextOccurrencesDate.AddDays(indeterminatelyOccurrencesCount * 7 * Convert.ToInt32(SelectedNoOfWeeks));
                if (endDate < nextOccurrencesDate.AddDays(7))
                {
                    availableDays += dayOfweeks.Where(x => x <= endDayOfWeek).Count();
                }
                else
                {
                    availableDays += dayOfweeks.Count;
                }
            }
            
            // Zero available days gets its own message, because no count could pass.
            if (maxOccurrence > availableDays)
            {
                if (availableDays == 0)
                    this.ShowWarningMessage($"Limited by the RACK date setting, this booking cannot be repeated!");
                else this.ShowWarningMessage($"The maximum occurrence will be {availableDays} times. Try to use lower number for this one please!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates the form, then posts a daily rule with the chosen interval. Only the end value
        /// that matches the end type is sent, and the other is null. The local callback handles the
        /// reply: 401 logs out, OK shows the returned message and raises AfterDone inside the
        /// dispatcher call, and anything else clears IsBusy and shows a warning.
        /// </summary>
        void AddOrUpdateRepetitionDaily() {
            void AfterAddOrUpdated(IRestResponse response)
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // Bound state, AfterDone handlers and the alert are touched only inside the
                    // dispatcher call.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var res = JsonConvert.DeserializeObject<TeeBookingRepetitionResponseRootObject>(response.Content);
                        IsBusy = false;
                        AfterDone(null, null);
                        var resRule = JsonConvert.DeserializeObject<TeeBookingRepetitionRuleResponseBody>(response.Content);
                        AlertManager.ShowAlert(res.Message);
                    }));
                }
                else
                {
                    IsBusy = false;
                    ShowWarningMessage("Something went wrong");
                }
            }

            // Validation runs before IsBusy is set, so a rejected form never shows the busy state.
            if (!IsValid())
                return;
            IsBusy = true;
            // The ends-after flag alone decides the type, and every other case is EndDate.
            if (IsCheckedEndsAfterDaily)
            {
                EndType = "MaximumOccurances";
            }
            else
            {
                EndType = "EndDate";
            }
          
            var parm = new
            {
                TeeBookingId = TeeBookingId,
                Id = teeBookingRepetitionRule?.Id ?? 0,
                Frequency = "Daily",
                Interval = Convert.ToInt32(SelectedNoOfDays),
                Pattern = "days",
                StartDate = StartDate,
                EndType = EndType,
                EndDate = IsCheckedEndsOnDaily == true ? EndDateDaily : null,
                MaximumOccurances = IsCheckedEndsAfterDaily == true ? NoOfOccurrencesDaily : null,
                Summary = "",
                DaysOfWeek = "",
                MonthlyOption = ""
            };
            // A rule passed in means an update with its Id. Otherwise the add request is sent with
            // Id 0.
            if (teeBookingRepetitionRule == null)
                POSDataAccess.AddReservationsRepeatitionData(parm, AfterAddOrUpdated);
            else POSDataAccess.UpdateReservationsRepeatitionData(parm, AfterAddOrUpdated);
        }

        /// <summary>
        /// Same flow as the daily builder. It first rebuilds DaysOfWeek from the checkboxes,
        /// because IsValid and ValidateEndDateWeekly read it.
        /// </summary>
        void AddOrUpdateRepetitionWeekly()
        {
            void AfterAddOrUpdated(IRestResponse response)
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // As in the daily callback, bound state and AfterDone handlers are touched
                    // only on the dispatcher.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var res = JsonConvert.DeserializeObject<TeeBookingRepetitionResponseRootObject>(response.Content);
                        IsBusy = false;
                        AfterDone(null, null);
                        AlertManager.ShowAlert(res.Message);
                    }));
                }
                else
                {
                    IsBusy = false;
                    ShowWarningMessage("Something went wrong");
                }
            }

            // Cleared and rebuilt on each call so that unchecked days drop out.
            DaysOfWeek = "";
            if (IsCheckedEndsAfterWeekly)
            {
                EndType = "MaximumOccurances";
            }
            else
            {
                EndType = "EndDate";
            }

            if (IsCheckedSunday)
            {
                DaysOfWeek += "0";
            }
            if (IsCheckedMonday)
            {
                DaysOfWeek += "1";
            }
            if (IsCheckedTuesday)
            {
                DaysOfWeek += "2";
            }
            if (IsCheckedWednesday)
            {
                DaysOfWeek += "3";
            }
            if (IsCheckedThursday)
            {
                DaysOfWeek += "4";
            }
            if (IsCheckedFriday)
            {
                DaysOfWeek += "5";
            }
            if (IsCheckedSaturday)
            {
                DaysOfWeek += "6";
            }

            // Joins the digits with commas for the request, so "135" becomes "1,3,5".
            String StringDaysOfWeek = string.Join(",", DaysOfWeek.ToArray());
            // Runs after DaysOfWeek is built, so the empty-selection check sees the current
            // checkboxes.
            if (!IsValid())
                return;
            IsBusy = true;
           
            var parm = new
            {
                TeeBookingId = TeeBookingId,
                Id = teeBookingRepetitionRule?.Id ?? 0,
                Frequency = "Weekly",
                Interval = Convert.ToInt32(SelectedNoOfWeeks),
                Pattern = "weeks",
                StartDate = StartDateWeekly,
                EndType = EndType,
                EndDate = IsCheckedEndsOnWeekly == true ? EndDateWeekly : null,
                MaximumOccurances = IsCheckedEndsAfterWeekly == true ? NoOfOccurrencesWeekly : null,
                DaysOfWeek = StringDaysOfWeek,
                Summary = "",
                MonthlyOption = ""
            };

            if (teeBookingRepetitionRule == null)
                POSDataAccess.AddReservationsRepeatitionData(parm, AfterAddOrUpdated);
            else POSDataAccess.UpdateReservationsRepeatitionData(parm, AfterAddOrUpdated);
        }

        /// <summary>
        /// Shows a modal warning box, and the caller waits until it is closed.
        /// </summary>
        void ShowWarningMessage(string msg)
        {
            System.Windows.MessageBox.Show(msg, "Fenvoria Message", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Builds the two frequency options that the constructor and LoadRackSetting look up by
        /// label.
        /// </summary>
        void LoadCollection()
        {
            OccurrenceByOptions = new ObservableCollection<OccurrencesView>();
            OccurrenceByOptions.Add(new OccurrencesView
            {
                ViewOccurrenc = "Daily",

            });
            OccurrenceByOptions.Add(new OccurrencesView
            {
                ViewOccurrenc = "Weekly"
            });
            // Setting SelectedView runs its setter, which shows the daily panel and hides the
            // others.
            SelectedView = OccurrenceByOptions.FirstOrDefault();

        }
        /// <summary>
        /// Fills the interval choices as strings: 1 to 31 days, 1 to 5 weeks, 1 to 12 months and 1
        /// to 5 years, each defaulting to 1.
        /// </summary>
        public void LoadContent()
        {
            NoOfDays = new ObservableCollection<string>();
            for (int i = 1; i <= 31; i++)
            {
                string DayItem = i.ToString();
                NoOfDays.Add(DayItem);
            }
            SelectedNoOfDays = NoOfDays.FirstOrDefault();

            NoOfWeeks = new ObservableCollection<string>();
            for (int i = 1; i <= 5; i++)
            {
                string WeekItem = i.ToString();
                NoOfWeeks.Add(WeekItem);
            }
            SelectedNoOfWeeks = NoOfWeeks.FirstOrDefault();

            NoOfMonths = new ObservableCollection<string>();
            for (int i = 1; i <= 12; i++)
            {
                string MonthItem = i.ToString();
                NoOfMonths.Add(MonthItem);
            }
            SelectedNoOfMonths = NoOfMonths.FirstOrDefault();

            NoOfYears = new ObservableCollection<string>();
            for (int i = 1; i <= 5; i++)
            {
                string YearItem = i.ToString();
                NoOfYears.Add(YearItem);
            }
            SelectedNoOfYears = NoOfYears.FirstOrDefault();
        }

        /// <summary>
        /// Prechecks the weekday of StartDateWeekly for a new rule, so a weekly rule starts with at
        /// least the appointment's own day. The local DaysOfWeek holds the day name and hides the
        /// field of the same name.
        /// </summary>
        private void SetWeekSelectionForEmptyRule()
        {
            string DaysOfWeek = StartDateWeekly.Value.DayOfWeek.ToString();
            switch (DaysOfWeek)
            {
                case "Sunday":
                    IsCheckedSunday = true;
                    break;
                case "Monday":
                    IsCheckedMonday = true;
                    break;
                case "Tuesday":
                    IsCheckedTuesday = true;
                    break;
                case "Wednesday":
                    IsCheckedWednesday = true;
                    break;
                case "Thursday":
                    IsCheckedThursday = true;
                    break;
                case "Friday":
                    IsCheckedFriday = true;
                    break;
                case "Saturday":
                    IsCheckedSaturday = true;
                    break;
            }
        }
        #endregion
    }
}
