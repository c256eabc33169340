/*
 * Backs the dialog that creates, edits or stops the repeat rule of one tee booking, either daily
 * or weekly. The constructor reads the booking's appointment and fills the option lists. It then
 * starts a server query for the rack and class rate limits of the booking's members, and loads any
 * existing rule into the daily or weekly fields. The reply to that query can cap the latest end
 * dates, drop the Daily option and turn off weekday boxes. The add and stop commands build the
 * request fields, run IsValid, and send an add or an update depending on whether a rule already
 * existed. A default RackEndDate or ClassRuleEndDate means no limit, and every check tests for
 * that before it rejects.
 */
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using Microsoft.Practices.Prism.Commands;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Customer = POSApp.Data.DataModels.Customer;
using static POSApp.Common.Enums;

using HttpStatusCode = System.Net.HttpStatusCode;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Holds two independent sets of fields, one for daily and one for weekly. Switching the view
    /// only changes which grid is shown, so both sets keep their values until a save reads the set
    /// that belongs to the current view.
    /// </summary>
    public class RepeatBookingViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// True while a request to the server is running. It is set before each request and cleared
        /// in that request's callback.
        /// </summary>
        bool isBusy = false;
        DateTime? start;
        /// <summary>
        /// The start of the appointment the dialog was opened for. It is sent as the tee time in
        /// the rate query, and the stop command uses it as the end date.
        /// </summary>
        DateTime? teeBookingDate;
        DateTime? startDateWeekly;
        DateTime? endDateDaily;

        DateTime? endDateWeekly;
        ObservableCollection<OccurrencesView> occurrenceByOptions;
        ObservableCollection<string> noOfDays;
        ObservableCollection<string> noOfWeeks;
        ObservableCollection<string> noOfMonths;
        ObservableCollection<string> noOfYears;

        bool dailyGrid;
        bool weeklyGrid;
        bool monthlyGrid;
        bool yearlyGrid;

        OccurrencesView selectedView;

        string selectedNoOfDays;
        string selectedNoOfWeeks;
        string selectedNoOfMonths;
        string selectedNoOfYears;

        /// <summary>
        /// Selected weekdays as a string of digits, where 0 is Sunday and 6 is Saturday, for
        /// example "135". AddOrUpdateRepetitionWeekly rebuilds it before it calls IsValid, which
        /// reads it.
        /// </summary>
        string DaysOfWeek;
        bool isCheckedSunday;
        bool isCheckedMonday;
        bool isCheckedTuesday;
        bool isCheckedWednesday;
        bool isCheckedThursday;
        bool isCheckedFriday;
        bool isCheckedSaturday;

        /// <summary>
        /// Each pair of ends-after and ends-on flags is a radio choice. A save reads the ends-after
        /// flag to pick EndType and to decide whether EndDate or MaximumOccurances is sent.
        /// </summary>
        bool isCheckedEndsAfterDaily;
        bool isCheckedEndsOnDaily;
        bool isCheckedEndsAfterWeekly;
        bool isCheckedEndsOnWeekly;
        string endType;
        int? noOfOccurrencesDaily;
        int? noOfOccurrencesWeekly;

        /// <summary>
        /// Null means the booking has no rule yet, so saves call AddRepeatitionData. Otherwise
        /// saves call UpdateRepeatitionData with this rule's Id. The field is assigned only at the
        /// very end of the constructor.
        /// </summary>
        TeeBookingRepetitionRule teeBookingRepetitionRule;

        string summaryDaily;
        string summaryWeekly;

        /// <summary>
        /// Earliest end date of the members' rack rates, filled by the LoadRackSetting reply.
        /// default(DateTime) means no rack limit applies.
        /// </summary>
        private DateTime rackEndDate;
        /// <summary>
        /// Earliest end date of the members' class rules, filled the same way as rackEndDate.
        /// default(DateTime) again means no limit.
        /// </summary>
        private DateTime classRuleEndDate;
        #endregion

        #region Properties

        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }
        public DateTime? StartDate
        {
            get => start;
            set
            {
                start = value;
                RaisePropertyChanged(nameof(StartDate));
            }
        }

        /// <summary>
        /// Raises no change notification. It is set once in the constructor, before the rate query
        /// reads it.
        /// </summary>
        public DateTime? TeeBookingDate
        {
            get => teeBookingDate;
            set
            {
                teeBookingDate = value;
            }
        }

        public DateTime? StartDateWeekly
        {
            get => startDateWeekly;
            set
            {
                startDateWeekly = value;
                RaisePropertyChanged(nameof(StartDateWeekly));
            }
        }

        public DateTime? EndDateDaily
        {
            get => endDateDaily;
            set
            {
                endDateDaily = value;
                RaisePropertyChanged(nameof(EndDateDaily));
            }
        }
        public DateTime? EndDateWeekly
        {
            get => endDateWeekly;
            set
            {
                endDateWeekly = value;
                RaisePropertyChanged(nameof(EndDateWeekly));
            }
        }
        /// <summary>
        /// Collapsed when the booking has no rule and Visible when a rule is being edited. It
        /// raises no notification, so its value is whatever the constructor set before the view
        /// binds to it.
        /// </summary>
        public Visibility IsAddRepetition { get; set; }
        public ObservableCollection<OccurrencesView> OccurrenceByOptions
        {
            get => occurrenceByOptions;
            set
            {
                occurrenceByOptions = value;
                RaisePropertyChanged(nameof(OccurrenceByOptions));
            }
        }
        public ObservableCollection<string> NoOfDays
        {
            get => noOfDays;
            set
            {
                noOfDays = value;
                RaisePropertyChanged(nameof(NoOfDays));
            }
        }
        public ObservableCollection<string> NoOfWeeks
        {
            get => noOfWeeks;
            set
            {
                noOfWeeks = value;
                RaisePropertyChanged(nameof(NoOfWeeks));
            }
        }
        public ObservableCollection<string> NoOfMonths
        {
            get => noOfMonths;
            set
            {
                noOfMonths = value;
                RaisePropertyChanged(nameof(NoOfMonths));
            }
        }
        public ObservableCollection<string> NoOfYears
        {
            get => noOfYears;
            set
            {
                noOfYears = value;
                RaisePropertyChanged(nameof(NoOfYears));
            }
        }
        /// <summary>
        /// The four grid flags are kept mutually exclusive by the SelectedView setter, so exactly
        /// one repeat panel is shown at a time.
        /// </summary>
        public bool DailyGrid
        {
            get => dailyGrid;
            set
            {
                dailyGrid = value;
                RaisePropertyChanged(nameof(DailyGrid));
            }
        }
        public bool WeeklyGrid
        {
            get => weeklyGrid;
            set
            {
                weeklyGrid = value;
                RaisePropertyChanged(nameof(WeeklyGrid));
            }
        }
        public bool MonthlyGrid
        {
            get => monthlyGrid;
            set
            {
                monthlyGrid = value;
                RaisePropertyChanged(nameof(MonthlyGrid));
            }
        }
        public bool YearlyGrid
        {
            get => yearlyGrid;
            set
            {
                yearlyGrid = value;
                RaisePropertyChanged(nameof(YearlyGrid));
            }
        }
        /// <summary>
        /// Sets the grid flag that matches the option text and clears the other three. Any text
        /// other than Daily, Weekly or Monthly shows the yearly grid. LoadCollection offers only
        /// Daily and Weekly.
        /// </summary>
        public OccurrencesView SelectedView
        {
            get => selectedView;
            set
            {
                selectedView = value;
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
                RaisePropertyChanged(nameof(SelectedView));
            }
        }
        public string SelectedNoOfDays
        {
            get => selectedNoOfDays;
            set
            {
                selectedNoOfDays = value;
                RaisePropertyChanged(nameof(SelectedNoOfDays));
            }
        }
        public string SelectedNoOfWeeks
        {
            get => selectedNoOfWeeks;
            set
            {
                selectedNoOfWeeks = value;
                RaisePropertyChanged(nameof(SelectedNoOfWeeks));
            }
        }
        public string SelectedNoOfMonths
        {
            get => selectedNoOfMonths;
            set
            {
                selectedNoOfMonths = value;
                RaisePropertyChanged(nameof(SelectedNoOfMonths));
            }
        }
        public string SelectedNoOfYears
        {
            get => selectedNoOfYears;
            set
            {
                selectedNoOfYears = value;
                RaisePropertyChanged(nameof(SelectedNoOfYears));
            }
        }

        public bool IsCheckedSunday
        {
            get => isCheckedSunday;
            set
            {
                isCheckedSunday = value;
                RaisePropertyChanged(nameof(IsCheckedSunday));
            }
        }
        public bool IsCheckedMonday
        {
            get => isCheckedMonday;
            set
            {
                isCheckedMonday = value;
                RaisePropertyChanged(nameof(IsCheckedMonday));
            }
        }
        public bool IsCheckedTuesday
        {
            get => isCheckedTuesday;
            set
            {
                isCheckedTuesday = value;
                RaisePropertyChanged(nameof(IsCheckedTuesday));
            }
        }
        public bool IsCheckedWednesday
        {
            get => isCheckedWednesday;
            set
            {
                isCheckedWednesday = value;
                RaisePropertyChanged(nameof(IsCheckedWednesday));
            }
        }
        public bool IsCheckedThursday
        {
            get => isCheckedThursday;
            set
            {
                isCheckedThursday = value;
                RaisePropertyChanged(nameof(IsCheckedThursday));
            }
        }
        public bool IsCheckedFriday
        {
            get => isCheckedFriday;
            set
            {
                isCheckedFriday = value;
                RaisePropertyChanged(nameof(IsCheckedFriday));
            }
        }
        public bool IsCheckedSaturday
        {
            get => isCheckedSaturday;
            set
            {
                isCheckedSaturday = value;
                RaisePropertyChanged(nameof(IsCheckedSaturday));
            }
        }
        public bool IsCheckedEndsAfterDaily
        {
            get => isCheckedEndsAfterDaily;
            set
            {
                isCheckedEndsAfterDaily = value;
                RaisePropertyChanged(nameof(IsCheckedEndsAfterDaily));
            }
        }
        public bool IsCheckedEndsOnDaily
        {
            get => isCheckedEndsOnDaily;
            set
            {
                isCheckedEndsOnDaily = value;
                RaisePropertyChanged(nameof(IsCheckedEndsOnDaily));
            }
        }
        public bool IsCheckedEndsAfterWeekly
        {
            get => isCheckedEndsAfterWeekly;
            set
            {
                isCheckedEndsAfterWeekly = value;
                RaisePropertyChanged(nameof(IsCheckedEndsAfterWeekly));
            }
        }
        public bool IsCheckedEndsOnWeekly
        {
            get => isCheckedEndsOnWeekly;
            set
            {
                isCheckedEndsOnWeekly = value;
                RaisePropertyChanged(nameof(IsCheckedEndsOnWeekly));
            }
        }
        /// <summary>
        /// Holds either "MaximumOccurances" or "EndDate". It is set from the radio choice just
        /// before a save, and the same string is what the constructor compares against when it
        /// loads a rule.
        /// </summary>
        public string EndType
        {
            get => endType;
            set
            {
                endType = value;
                RaisePropertyChanged(nameof(EndType));
            }
        }
        /// <summary>
        /// Null means the user entered no count. IsValid rejects this when the ends-after option is
        /// chosen.
        /// </summary>
        public int? NoOfOccurrencesDaily
        {
            get => noOfOccurrencesDaily;
            set
            {
                noOfOccurrencesDaily = value;
                RaisePropertyChanged(nameof(NoOfOccurrencesDaily));
            }
        }
        public int? NoOfOccurrencesWeekly
        {
            get => noOfOccurrencesWeekly;
            set
            {
                noOfOccurrencesWeekly = value;
                RaisePropertyChanged(nameof(NoOfOccurrencesWeekly));
            }
        }
        /// <summary>
        /// Filled from the stored rule's Summary in the constructor. The save requests below do not
        /// include it.
        /// </summary>
        public string SummaryDaily
        {
            get => summaryDaily;
            set
            {
                summaryDaily = value;
                RaisePropertyChanged(nameof(SummaryDaily));
            }
        }
        public string SummaryWeekly
        {
            get => summaryWeekly;
            set
            {
                summaryWeekly = value;
                RaisePropertyChanged(nameof(SummaryWeekly));
            }
        }

        /// <summary>
        /// Compared against the start and end dates in IsValid, and used in ValidateEndDateWeekly
        /// to count how many weekly occurrences fit.
        /// </summary>
        public DateTime RackEndDate
        {
            get => rackEndDate;
            set
            {
                rackEndDate = value;
                RaisePropertyChanged(nameof(RackEndDate));
            }
        }
        public DateTime ClassRuleEndDate
        {
            get => classRuleEndDate;
            set
            {
                classRuleEndDate = value;
                RaisePropertyChanged(nameof(ClassRuleEndDate));
            }
        }

        /// <summary>
        /// Stored through the base class property store. LoadRackSetting sets its per-day enable
        /// flags when the members' rates do not all allow every day.
        /// </summary>
        public RepetWeeklyCheckBoxStatus RepetWeeklyCheckBoxStatus
        {
            get { return GetPropertyValue<RepetWeeklyCheckBoxStatus>(); }
            set { SetPropertyValue(value); }
        }

        public bool IsEdit { get; set; }

        public ICommand AddRepeatitionCommand { get; set; }
        public ICommand StopRepetitionCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }

        /// <summary>
        /// Sent in every add or update request as the booking the rule belongs to.
        /// </summary>
        public int TeeBookingId { get; internal set; }
        /// <summary>
        /// The booking's group members. Their rack rate, class rule and customer ids drive the rate
        /// query in LoadRackSetting.
        /// </summary>
        public List<TeeBookingGroupMember> MemberList { get; internal set; }
        /// <summary>
        /// Raised with null sender and args after a save succeeds, before the server's message is
        /// shown, so the owner can react to the saved rule.
        /// </summary>
        public event EventHandler AfterDone;
        #endregion
        /// <summary>
        /// The order matters here. LoadCollection selects Daily, LoadContent sets every interval to
        /// "1", and LoadRackSetting only starts an asynchronous request. Its reply arrives later on
        /// the dispatcher, so it can still switch the view to Weekly after this constructor has
        /// loaded a Daily rule.
        /// </summary>
        public RepeatBookingViewModel(AppointmentItemProxy appointment)
        {
            // Read into a local because the field must stay null while the defaults below are
            // applied. The local is copied into the field at the end.
            var teeBookingRepetitionRule = (appointment.Appointment as customAppt).TeeBookingRepetitionRule;
            this.MemberList = (appointment.Appointment as customAppt).MemBerList;
            RepetWeeklyCheckBoxStatus = new RepetWeeklyCheckBoxStatus();
            TeeBookingDate = appointment.Start;
            StartDate = appointment.Start;
            // Defaults the daily end date to one week after the booking's start.
            EndDateDaily = appointment.Start.AddDays(7);
            TeeBookingId = (appointment.Appointment as customAppt).TeeBookingId;

            LoadCollection();

            LoadContent();

            LoadRackSetting();

            // With no stored rule, both end choices default to ends-after. The weekly start date
            // gets the booking day so that SetWeekSelectionForEmptyRule can tick that day's box.
            if (teeBookingRepetitionRule == null)
            {
                StartDate = appointment.Start;
                StartDateWeekly = appointment.Start;
                EndDateDaily = appointment.Start.AddDays(7);
                EndDateWeekly = appointment.Start.AddDays(7);
                SetWeekSelectionForEmptyRule();
                IsCheckedEndsAfterDaily = true;
                IsCheckedEndsAfterWeekly = true;
                IsAddRepetition = Visibility.Collapsed;
            }
            else
            {
                // Selects the option whose text equals the stored Frequency, which also sets the
                // grid flags through the SelectedView setter.
                SelectedView = OccurrenceByOptions.FirstOrDefault(occurrence => occurrence.ViewOccurrenc == teeBookingRepetitionRule.Frequency);
                IsAddRepetition = Visibility.Visible;
                IsEdit = true;
                // The daily branch loads the stored values into the daily fields. The weekly
                // fields get the same defaults as a new rule, so switching to Weekly shows usable
                // values.
                if (teeBookingRepetitionRule.Frequency == "Daily")
                {
                    SelectedView = OccurrenceByOptions.FirstOrDefault(occurrence => occurrence.ViewOccurrenc == teeBookingRepetitionRule.Frequency);
                    SelectedNoOfDays = teeBookingRepetitionRule.Interval.ToString();
                    StartDate = teeBookingRepetitionRule.StartDate;
                    SummaryDaily = teeBookingRepetitionRule.Summary;
                    EndDateWeekly = appointment.Start.AddDays(7);
                    StartDateWeekly = appointment.Start;
                    // Only the exact string "MaximumOccurances" selects ends-after. Any other
                    // EndType is treated as an end date.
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
                    // This writes the option text directly and does not go through the
                    // SelectedView setter. The grid flags are therefore the ones set by the
                    // assignment above.
                    SelectedView.ViewOccurrenc = "Weekly";
                    SelectedNoOfWeeks = teeBookingRepetitionRule.Interval.ToString();
                    StartDateWeekly = teeBookingRepetitionRule.StartDate;
                    SummaryWeekly = teeBookingRepetitionRule.Summary;

                    EndDateDaily = appointment.Start.AddDays(7);
                    StartDate = appointment.Start;
                    // Each digit from 0 to 6 found in the stored days ticks the matching box, with
                    // 0 as Sunday. For example, days containing 1 and 3 tick Monday and Wednesday.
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
            // Commands are created only after all fields are loaded, so the view cannot fire them
            // against a half-built state.
            this.InitCommand();
            this.teeBookingRepetitionRule = teeBookingRepetitionRule;
        }

        #region Method
        void InitCommand()
        {
            this.ViewLoadedCommand = new DelegateCommand(this.OnViewLoaded);
            this.AddRepeatitionCommand = new DelegateCommand(this.OnAddRepeatition);
            this.StopRepetitionCommand = new DelegateCommand(this.OnStopRepetition);
        }

        void OnViewLoaded()
        {

        }
        /// <summary>
        /// Queries the rates of the booking's members. It narrows the repeat settings so that every
        /// occurrence stays inside all members' rack and class rate ranges.
        /// </summary>
        private void LoadRackSetting()
        {
            try
            {
                // Takes the distinct positive ids, so members sharing a rate, or having no rate,
                // add nothing to the query.
                var rackIds = this.MemberList?.Where(x => x.RACKRateId.GetValueOrDefault() > 0).Select(m => m.RACKRateId.GetValueOrDefault()).Distinct().ToList();
                var classIds = this.MemberList?.Where(x => x.ClassRuleId.GetValueOrDefault() > 0).Select(m => m.ClassRuleId.GetValueOrDefault()).Distinct().ToList();
                var customerIds = this.MemberList?.Where(x => x.CustomerId.GetValueOrDefault() > 0).Select(m => m.CustomerId.GetValueOrDefault()).Distinct().ToList();
                // When no member has a rack or class rate, no request is sent. Both end dates stay
                // at default, meaning no limit, and Daily remains available.
                if (!rackIds.Any() && !classIds.Any())
                {
                    return;
                }
                this.IsBusy = true;
                // The callback may run off the UI thread, so on success all property changes are
                // posted to the dispatcher.
                POSDataAccess.GetRACKRates(new { rackIds, classIds, teeTime = this.TeeBookingDate }, (IRestResponse response) =>
                {
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // A Status of 1 in the body marks success. Any other status, or a null
                            // body, changes nothing but IsBusy.
                            RACKRateRepetResponse data = Newtonsoft.Json.JsonConvert.DeserializeObject<RACKRateRepetResponse>(response.Content);
                            if (data != null && data.Status == 1)
                            {
                                if (data.Record?.Count > 0)
                                {
                                    if (data.Record.Where(x => x.IsRackRate).Any())
                                    {
                                        // Takes the earliest end date, so the repetition fits
                                        // every rack rate. For example, records ending in 30 and
                                        // in 90 days give a limit of 30 days.
                                        this.RackEndDate = data.Record.Where(x => x.IsRackRate).Min(r => r.EndDate);
                                    }
                                    if (data.Record.Where(x => !x.IsRackRate).Any())
                                    {
                                        // Records whose IsRackRate is false are class rules. Their
                                        // earliest end date becomes the class rule limit.
                                        this.ClassRuleEndDate = data.Record.Where(x => !x.IsRackRate).Min(r => r.EndDate);
                                    }
                                    if (!data.Record.All(r => r.IsEveryDayRACKRule)) // not every day, should hide the daily option
                                    {
                                        // Weekly is selected before Daily is removed, so
                                        // SelectedView never points at an item that is no longer
                                        // in the list.
                                        var noGap = this.OccurrenceByOptions.FirstOrDefault(o => o.ViewOccurrenc == "Daily");
                                        if (noGap != null)
                                        {
                                            this.SelectedView = OccurrenceByOptions.FirstOrDefault(o => o.ViewOccurrenc == "Weekly");
                                            this.OccurrenceByOptions.Remove(noGap);
                                        }
                                        // A weekday box stays enabled only if every record allows
                                        // that day. For example, one record with Monday false
                                        // disables Monday for the whole group.
                                        this.RepetWeeklyCheckBoxStatus.IsMondayEnable = data.Record.All(r => r.Monday);
                                        this.RepetWeeklyCheckBoxStatus.IsTuesdayEnable = data.Record.All(r => r.Tuesday);
                                        this.RepetWeeklyCheckBoxStatus.IsWednesdayEnable = data.Record.All(r => r.Wednesday);
                                        this.RepetWeeklyCheckBoxStatus.IsThursdayEnable = data.Record.All(r => r.Thursday);
                                        this.RepetWeeklyCheckBoxStatus.IsFridayEnable = data.Record.All(r => r.Friday);
                                        this.RepetWeeklyCheckBoxStatus.IsSaturdayEnable = data.Record.All(r => r.Saturday);
                                        this.RepetWeeklyCheckBoxStatus.IsSundayEnable = data.Record.All(r => r.Sunday);
                                    }
                                }
                            }
                            // A 200 with an empty or failed body still clears IsBusy.
                            this.IsBusy = false;
                        }));
                    }
                    else
                    {
                        // Any status other than 200 or 401 ends the busy state and shows a generic
                        // warning.
                        this.IsBusy = false;
                        ShowWarningMessage("Something went wrong");
                    }
                });
            }
            catch (Exception ex)
            {
                // Catches exceptions thrown while building or sending the request. Exceptions
                // inside the callback are not covered by this catch.
                AlertManager.ShowAlert(ex.Message);
            }
        }
        /// <summary>
        /// Saves using the settings of the current view. A view other than Daily or Weekly does
        /// nothing.
        /// </summary>
        void OnAddRepeatition()
        {
            if (SelectedView.ViewOccurrenc == "Daily")
            {
                this.AddOrUpdateRepetitionDaily();

            }
            else if (SelectedView.ViewOccurrenc == "Weekly")
            {
                this.AddOrUpdateRepetitionWeekly();
            }
        }
        /// <summary>
        /// Stops a repetition by switching it to ends-on with the booking's own date as the end
        /// date, then saving through the normal add-or-update path. Any view that is not Daily is
        /// saved as weekly.
        /// </summary>
        void OnStopRepetition()
        {
            if (SelectedView.ViewOccurrenc == "Daily")
            {
                IsCheckedEndsAfterDaily = false;
                IsCheckedEndsOnDaily = true;
                EndDateDaily = TeeBookingDate;
                this.AddOrUpdateRepetitionDaily();
            }
            else
            {
                IsCheckedEndsAfterWeekly = false;
                IsCheckedEndsOnWeekly = true;
                EndDateWeekly = TeeBookingDate;
                this.AddOrUpdateRepetitionWeekly();
            }
        }

        /// <summary>
        /// Shows a warning for the first rule that fails and returns false at that point, so only
        /// one message appears per attempt. IsEdit lets start and end dates in the past pass,
        /// because an existing rule may have started earlier.
        /// </summary>
        private bool IsValid()
        {

            if (selectedView.ViewOccurrenc == "Daily")
            {
                if (IsCheckedEndsAfterDaily)
                {
                    if (NoOfOccurrencesDaily == null)
                    {
                        ShowWarningMessage("Number of occurrences should not be empty!");
                        return false;
                    }
                }
                if (StartDate == null)
                {
                    ShowWarningMessage("Start Date should not be empty!");
                    return false;
                }
                if (StartDate.Value < DateTime.Today && !this.IsEdit)
                {
                    ShowWarningMessage("Start Date should be greater than or equal to today!");
                    return false;
                }

                // A default RackEndDate is always earlier than any start date, so the inner
                // default check decides whether a real limit was broken.
                if (RackEndDate < StartDate.Value)
                {
                    if (this.RackEndDate != default(DateTime))
                    {
                        ShowWarningMessage("Repetition must be within the rack date range.");
                        return false;
                    }
                }
                if (this.ClassRuleEndDate != default(DateTime))
                {
                    if (ClassRuleEndDate < StartDate.Value)
                    {
                        ShowWarningMessage("Repetition must be within the class rate date range.");
                        return false;
                    }
                }
                // Counts how many daily occurrences fit before the limit as floor(days from start
                // to limit / interval) + 1. For example, a start on day 0, a limit on day 10 and
                // an interval of 3 give floor(10/3) + 1 = 4 occurrences, on days 0, 3, 6 and 9.
                if (IsCheckedEndsAfterDaily)
                {
                    double days = 0;
                    if (this.RackEndDate != default(DateTime))
                    {
                        days = Math.Floor((this.RackEndDate - this.StartDate.Value.Date).TotalDays /
                          Convert.ToInt32(SelectedNoOfDays)
                          ) + 1;
                    }
                    // With no rack limit, days stays 0 and this comparison is true for any
                    // positive count. The inner default check keeps that from rejecting.
                    if (NoOfOccurrencesDaily > days)
                    {
                        if (this.RackEndDate != default(DateTime))
                        {
                            ShowWarningMessage($"The maximum occurrence of rack will be {days} times. Try to use lower number for this one please!");
                            return false;
                        }
                    }

                    // Resets the count so the class rule limit is computed on its own, using the
                    // same formula.
                    days = 0;
                    if (this.classRuleEndDate != default(DateTime))
                    {
                        days = Math.Floor((this.classRuleEndDate - this.StartDate.Value.Date).TotalDays /
                          Convert.ToInt32(SelectedNoOfDays)
                          ) + 1;
                    }
                    if (NoOfOccurrencesDaily > days)
                    {
                        if (this.classRuleEndDate != default(DateTime))
                        {
                            ShowWarningMessage($"The maximum occurrence of class rate will be {days} times. Try to use lower number for this one please!");
                            return false;
                        }
                    }
                }
                if (IsCheckedEndsOnDaily)
                {
                    if (EndDateDaily == null)
                    {
                        ShowWarningMessage("End Date should not be empty!");
                        return false;
                    }
                    if (EndDateDaily.Value < DateTime.Today && !this.IsEdit)
                    {
                        ShowWarningMessage("End Date should be greater than or equal to today!");
                        return false;
                    }
                    // The end date may not pass either limit. The message shows the limit in
                    // MM/dd/yyyy form.
                    if (EndDateDaily.Value > RackEndDate)
                    {
                        if (this.RackEndDate != default(DateTime))
                        {
                            var maxDateStr = this.RackEndDate.ToString("MM/dd/yyyy");
                            ShowWarningMessage($"Sorry, the date you selected is beyond the available date range! The latest date will be {maxDateStr}!");
                            return false;
                        }
                    }
                    if (EndDateDaily.Value > classRuleEndDate)
                    {
                        if (this.classRuleEndDate != default(DateTime))
                        {
                            var maxDateStr = this.classRuleEndDate.ToString("MM/dd/yyyy");
                            ShowWarningMessage($"Sorry, the date you selected is beyond the available date range! The latest date will be {maxDateStr}!");
                            return false;
                        }
                    }
                }
            }
            else if (selectedView.ViewOccurrenc == "Weekly")
            {
                if (IsCheckedEndsAfterWeekly)
                {
                    if (NoOfOccurrencesWeekly == null)
                    {
                        ShowWarningMessage("Number of occurrences should not be empty!");
                        return false;
                    }
                }
                // DaysOfWeek is empty when no weekday box is ticked. The caller builds it before
                // calling this method.
                if (DaysOfWeek == "")
                {
                    ShowWarningMessage("At least 1 day should be selected!");
                    return false;
                }
                if (StartDateWeekly == null)
                {
                    ShowWarningMessage("Start Date should not be empty!");
                    return false;
                }
                if (StartDateWeekly.Value < DateTime.Today && !this.IsEdit)
                {
                    ShowWarningMessage("Start Date should be greater than or equal to today!");
                    return false;
                }

                if (this.RackEndDate < StartDateWeekly.Value)
                {
                    if (this.RackEndDate != default(DateTime))
                    {
                        ShowWarningMessage("Repetition must be within the rack date range.");
                        return false;
                    }
                }

                if (this.ClassRuleEndDate < StartDateWeekly.Value)
                {
                    if (this.ClassRuleEndDate != default(DateTime))
                    {
                        ShowWarningMessage("Repetition must be within the class rate date range.");
                        return false;
                    }
                }

                // For ends-after, the count of occurrences that fit is computed weekday by weekday
                // in ValidateEndDateWeekly, because a single division cannot account for the
                // chosen days.
                if (IsCheckedEndsAfterWeekly)
                {
                    if (!ValidateEndDateWeekly())
                        return false;
                }
                if (IsCheckedEndsOnWeekly)
                {
                    if (EndDateWeekly == null)
                    {
                        ShowWarningMessage("End Date should not be empty!");
                        return false;
                    }
                    if (EndDateWeekly.Value < DateTime.Today && !this.IsEdit)
                    {
                        ShowWarningMessage("End Date should be greater than or equal to today!");
                        return false;
                    }
                    if (EndDateWeekly.Value > RackEndDate)
                    {
                        if (this.RackEndDate != default(DateTime))
                        {
                            var maxDateStr = this.RackEndDate.ToString("MM/dd/yyyy");
                            ShowWarningMessage($"Sorry, the date you selected is beyond the available date range! The latest date will be {maxDateStr}!");
                            return false;
                        }
                    }
                    if (EndDateWeekly.Value > ClassRuleEndDate)
                    {
                        if (this.ClassRuleEndDate != default(DateTime))
                        {
                            var maxDateStr = this.ClassRuleEndDate.ToString("MM/dd/yyyy");
                            ShowWarningMessage($"Sorry, the date you selected is beyond the available date range! The latest date will be {maxDateStr}!");
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Counts how many of the ticked weekdays fall between the weekly start date and
        /// RackEndDate under the week interval, with weeks starting on Sunday. It then rejects a
        /// requested count larger than that. For example, a start on a Wednesday with Monday,
        /// Wednesday and Friday ticked, interval 1, and a limit on the Wednesday two weeks later
        /// gives 2 + 3 + 2 = 7.
        /// </summary>
        private bool ValidateEndDateWeekly()
        {
            // Parses each digit of DaysOfWeek, so "135" becomes [1, 3, 5]. IsValid has already
            // rejected an empty selection and a null count.
            var daysOfWeek = DaysOfWeek.ToArray().Select(p => Convert.ToInt32(p.ToString())).ToList();
            var noOfOccurrences = this.NoOfOccurrencesWeekly.Value;

            var tmpDate = StartDateWeekly.Value.Date;
            var endDate = RackEndDate.Date;

            var startDayOfWeek = (int)tmpDate.DayOfWeek;
            var endDayOfWeek = (int)endDate.DayOfWeek;

            int totalCount = 0;
            // Counts the start's own week first. If the limit falls before the next Sunday, only
            // the days from the start weekday to the end weekday count. Otherwise it counts every
            // ticked day from the start weekday through Saturday. In the example this is Wednesday
            // and Friday, giving 2.
            if (tmpDate.AddDays(7 - startDayOfWeek) > endDate)
            {
                totalCount = daysOfWeek.Where(x => x >= startDayOfWeek && x <= endDayOfWeek).Count();

            }
            else
            {
                totalCount = daysOfWeek.Where(x => x >= startDayOfWeek).Count();
            }
            // newStartDate is the Sunday after the start's week. secondDate is the Sunday of the
            // next week that repeats, for example one week later when the interval is 2.
            var newStartDate = tmpDate.AddDays(7 - startDayOfWeek);
            var secondDate = newStartDate.AddDays((Convert.ToInt32(SelectedNoOfWeeks) - 1) * 7);

            if (endDate >= secondDate)
            {
                // d is the number of whole intervals from that Sunday that still fit before the
                // limit, and each one adds all ticked days. In the example, 10 days / 7 gives d =
                // 1, adding 3.
                var d = Convert.ToInt32(Math.Floor((endDate - secondDate).TotalDays / (7 * Convert.ToInt32(SelectedNoOfWeeks))));
                totalCount += d * daysOfWeek.Count;


                // Moves to the Sunday of the last repeating week reached. If the limit falls
                // inside that week, only the days up to the end weekday are added. In the example
                // that is Monday and Wednesday, adding 2.
                secondDate = secondDate.AddDays(d * 7 * Convert.ToInt32(SelectedNoOfWeeks));
                if (endDate < secondDate.AddDays(7))
                {
                    // The last partial period ends inside its repeating week, so the days up to
                    // the end weekday are added.
                    totalCount += daysOfWeek.Where(x => x <= endDayOfWeek).Count();
                }
                else
                {
                    totalCount += daysOfWeek.Count;
                }
            }
            if (noOfOccurrences > totalCount)
            {
                // Without a rack limit, endDate is the minimum date and the count is not used to
                // reject.
                if (this.RackEndDate != default(DateTime))
                {
                    // A count of zero means no ticked day fits before the rack end date, so the
                    // booking cannot repeat at all.
                    if (totalCount == 0)
                    {
                        ShowWarningMessage($"Limited by the RACK date setting, this booking cannot be repeated!");
                    }
                    else
                    {
                        ShowWarningMessage($"The maximum occurrence will be {totalCount} times. Try to use lower number for this one please!");
                    }
                    return false;
                }
            }
            return true;
        }

        private void AddOrUpdateRepetitionDaily()
        {
            // Runs when the server answers. On success it hands the result to the UI thread,
            // clears the busy state, raises AfterDone for the owner and shows the server's
            // message. On 401 the user is logged out instead. Other failures clear IsBusy and
            // show a warning.
            void AfterAddOrUpdated(IRestResponse response)
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var deserializedResponse = JsonConvert.DeserializeObject<TeeBookingRepetitionResponseRootObject>(response.Content);
                        var customerResponse = JsonConvert.DeserializeObject<TeeBookingRepetitionRuleResponseBody>(response.Content);
                        IsBusy = false;
                        this.AfterDone(null, null);
                        AlertManager.ShowAlert(deserializedResponse.Message);
                    }));
                }
                else
                {
                    IsBusy = false;
                    ShowWarningMessage("Something went wrong");
                }
            }
            // Validation runs before IsBusy is set, so a rejected form never leaves the dialog in
            // the busy state.
            if (!IsValid())
            {
                return;
            }
            IsBusy = true;
            if (IsCheckedEndsAfterDaily)
            {
                EndType = "MaximumOccurances";
            }
            else
            {
                EndType = "EndDate";
            }

            // The request body is the same in both branches. Only the endpoint differs, and the
            // rule Id is sent as 0 when adding.
            if (teeBookingRepetitionRule == null)
            {
                // The location id is the current user's Id converted to int. EndDate is sent only
                // for ends-on and MaximumOccurances only for ends-after, and the other is null.
                // Daily rules send an empty DaysOfWeek.
                POSDataAccess.AddRepeatitionData(new { LocationId = Convert.ToInt32(ApplicationData.Instance.CurrentUser.Id), TeeBookingId = this.TeeBookingId, TeeBookingRepetitionRuleId = teeBookingRepetitionRule?.Id ?? 0, Frequency = "Daily", Interval = Convert.ToInt32(SelectedNoOfDays), intervalType = "days", StartDate = StartDate, EndType = EndType, EndDate = IsCheckedEndsOnDaily ? EndDateDaily : null, MaximumOccurances = IsCheckedEndsAfterDaily ? NoOfOccurrencesDaily : null, DaysOfWeek = "", Repeat = "", Stop = "" }, AfterAddOrUpdated);
            }
            else
            {
                POSDataAccess.UpdateRepeatitionData(new { LocationId = Convert.ToInt32(ApplicationData.Instance.CurrentUser.Id), TeeBookingId = this.TeeBookingId, TeeBookingRepetitionRuleId = teeBookingRepetitionRule?.Id ?? 0, Frequency = "Daily", Interval = Convert.ToInt32(SelectedNoOfDays), intervalType = "days", StartDate = StartDate, EndType = EndType, EndDate = IsCheckedEndsOnDaily ? EndDateDaily : null, MaximumOccurances = IsCheckedEndsAfterDaily ? NoOfOccurrencesDaily : null, DaysOfWeek = "", Repeat = "", Stop = "" }, AfterAddOrUpdated);
            }
        }

        private void AddOrUpdateRepetitionWeekly()
        {
            // Handles the weekly save reply the same way as the daily one. Success runs on the
            // dispatcher, clears IsBusy, raises AfterDone and shows the server's message. A 401
            // logs the user out, and other failures show a warning.
            void AfterAddOrUpdated(RestSharp.IRestResponse response)
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var deserializedResponse = JsonConvert.DeserializeObject<TeeBookingRepetitionResponseRootObject>(response.Content);
                        IsBusy = false;
                        this.AfterDone(null, null);
                        AlertManager.ShowAlert(deserializedResponse.Message);
                    }));
                }
                else
                {
                    IsBusy = false;
                    ShowWarningMessage("Something went wrong");
                }
            }
            // Cleared first so that repeated save attempts do not append days to an earlier
            // selection.
            DaysOfWeek = "";

            if (IsCheckedEndsAfterWeekly)
            {
                EndType = "MaximumOccurances";
            }
            else
            {
                EndType = "EndDate";
            }
            // Digits are appended in Sunday-to-Saturday order, so the string is always sorted. For
            // example, Monday and Friday give "15".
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

            // Separates each digit with a comma for the request, so "15" becomes "1,5".
            string result = String.Join(",", DaysOfWeek.ToArray());

            // IsValid must run after DaysOfWeek is built, because it checks for an empty selection
            // and ValidateEndDateWeekly parses the digits.
            if (!IsValid())
            {
                return;
            }
            IsBusy = true;

            if (teeBookingRepetitionRule == null)
            {
                POSDataAccess.AddRepeatitionData(new { LocationId = Convert.ToInt32(ApplicationData.Instance.CurrentUser.Id), TeeBookingId = this.TeeBookingId, TeeBookingRepetitionRuleId = teeBookingRepetitionRule?.Id ?? 0, Frequency = "Weekly", Interval = Convert.ToInt32(SelectedNoOfWeeks), intervalType = "weeks", StartDate = StartDateWeekly, EndType = EndType, EndDate = IsCheckedEndsOnWeekly ? EndDateWeekly : null, MaximumOccurances = IsCheckedEndsAfterWeekly ? NoOfOccurrencesWeekly : null, DaysOfWeek = result, Repeat = "", Stop = "" }, AfterAddOrUpdated);
            }
            else
            {
                // Sends the same body as the add branch, carrying the stored rule's Id so the
                // existing rule is changed rather than a new one added.
                POSDataAccess.UpdateRepeatitionData(new { LocationId = Convert.ToInt32(ApplicationData.Instance.CurrentUser.Id), TeeBookingId = this.TeeBookingId, TeeBookingRepetitionRuleId = teeBookingRepetitionRule?.Id ?? 0, Frequency = "Weekly", Interval = Convert.ToInt32(SelectedNoOfWeeks), intervalType = "weeks", StartDate = StartDateWeekly, EndType = EndType, EndDate = IsCheckedEndsOnWeekly ? EndDateWeekly : null, MaximumOccurances = IsCheckedEndsAfterWeekly ? NoOfOccurrencesWeekly : null, DaysOfWeek = result, Repeat = "", Stop = "" }, AfterAddOrUpdated);
            }
        }

        /// <summary>
        /// Shows a modal warning box and blocks until the user presses OK.
        /// </summary>
        private void ShowWarningMessage(string msg)
        {
            MessageBox.Show(msg, "Fenvoria Message", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        /// <summary>
        /// Offers only Daily and Weekly. Selecting the first entry sets DailyGrid through the
        /// SelectedView setter, and a later rate reply may remove Daily.
        /// </summary>
        private void LoadCollection()
        {
            OccurrenceByOptions = new ObservableCollection<OccurrencesView>();
            OccurrenceByOptions.Add(new OccurrencesView() { ViewOccurrenc = "Daily" });
            OccurrenceByOptions.Add(new OccurrencesView() { ViewOccurrenc = "Weekly" });
            SelectedView = OccurrenceByOptions.FirstOrDefault();
        }

        /// <summary>
        /// Interval choices are strings from 1 to 31 days, 1 to 5 weeks, 1 to 12 months and 1 to 5
        /// years, each defaulting to "1". Saves and validation parse them with Convert.ToInt32.
        /// </summary>
        public void LoadContent()
        {
            NoOfDays = new ObservableCollection<string>();
            for (int i = 1; i <= 31; i++)
            {
                string n = i.ToString();
                NoOfDays.Add(n);
            }
            SelectedNoOfDays = NoOfDays.FirstOrDefault();

            NoOfWeeks = new ObservableCollection<string>();
            for (int i = 1; i <= 5; i++)
            {
                string n = i.ToString();
                NoOfWeeks.Add(n);
            }
            SelectedNoOfWeeks = NoOfWeeks.FirstOrDefault();

            NoOfMonths = new ObservableCollection<string>();
            for (int i = 1; i <= 12; i++)
            {
                string n = i.ToString();
                NoOfMonths.Add(n);
            }
            SelectedNoOfMonths = NoOfMonths.FirstOrDefault();

            NoOfYears = new ObservableCollection<string>();
            for (int i = 1; i <= 5; i++)
            {
                string n = i.ToString();
                NoOfYears.Add(n);
            }
            SelectedNoOfYears = NoOfYears.FirstOrDefault();
        }

        /// <summary>
        /// Ticks only the box for the weekly start date's weekday. It needs StartDateWeekly to be
        /// set first, which the constructor does just before calling it. Any weekday not matched
        /// above falls to Saturday.
        /// </summary>
        private void SetWeekSelectionForEmptyRule()
        {
            var dayOfWeek = StartDateWeekly.Value.DayOfWeek.ToString();
            if (dayOfWeek == "Sunday")
            {
                IsCheckedSunday = true;
            }
            else if (dayOfWeek == "Monday")
            {
                IsCheckedMonday = true;
            }
            else if (dayOfWeek == "Tuesday")
            {
                IsCheckedTuesday = true;
            }
            else if (dayOfWeek == "Wednesday")
            {
                IsCheckedWednesday = true;
            }
            else if (dayOfWeek == "Thursday")
            {
                IsCheckedThursday = true;
            }
            else if (dayOfWeek == "Friday")
            {
                IsCheckedFriday = true;
            }
            else
            {
                IsCheckedSaturday = true;
            }
        }
        #endregion
    }
}
