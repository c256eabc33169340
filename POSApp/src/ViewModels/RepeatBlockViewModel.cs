/*
 * Lets the user set up a repeating schedule for one blocked tee slot, either daily or weekly, and
 * saves it to the server. The constructor works in two modes: if the slot has no repetition rule,
 * it fills in defaults from the slot's start; if it has one, it copies that rule into the daily or
 * weekly fields and sets IsEdit. The add and stop commands validate the fields for the selected
 * view and build a RepetitionRule. They then call POSDataAccess to add the rule if RepetitionRule
 * is null, or to edit it otherwise. APIResponse handles the reply on the UI dispatcher, stores the
 * returned rule so the next save is an edit, clears IsBusy and raises AfterDone.
 */
using Microsoft.Practices.Prism.Commands;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels
{
    public class RepeatBlockViewModel : ViewModelBase
    {
        #region private members
        private bool isBusy;
        private DateTime? start;
        /// <summary>
        /// The slot's own start date, kept apart from StartDate and StartDateWeekly so that
        /// stopping a repetition can end the rule on the slot's date even after the user has
        /// changed the start fields.
        /// </summary>
        private DateTime? teeBlockSlotDate;
        private DateTime? startDateWeekly;
        private DateTime? endDateDaily;
        private DateTime? endDateWeekly;
        /// <summary>
        /// Filled by LoadCollection with just two options, Daily and Weekly, so the Monthly and
        /// Yearly grid flags are never switched on through this list.
        /// </summary>
        private ObservableCollection<OccurrencesView> occurrenceByOptions;
        private ObservableCollection<string> noOfDays;
        private ObservableCollection<string> noOfWeeks;
        private ObservableCollection<string> noOfMonths;
        private ObservableCollection<string> noOfYears;
        private bool dailyGrid;
        private bool weeklyGrid;
        private bool monthlyGrid;
        private bool yearlyGrid;
        private OccurrencesView selectedView;
        private string selectedNoOfDays;
        private string selectedNoOfWeeks;
        private string selectedNoOfMonths;
        private string selectedNoOfYears;
        /// <summary>
        /// Digit string built by AddOrUpdateRepetitionWeekly, one digit per ticked day from 0 for
        /// Sunday to 6 for Saturday. IsValid reads it, so it must be rebuilt before validation.
        /// </summary>
        private string DaysOfWeek;
        private bool isCheckedSunday;
        private bool isCheckedMonday;
        private bool isCheckedTuesday;
        private bool isCheckedWednesday;
        private bool isCheckedThursday;
        private bool isCheckedFriday;
        private bool isCheckedSaturday;
        private bool isCheckedEndsAfterDaily;
        private bool isCheckedEndsOnDaily;
        private bool isCheckedEndsAfterWeekly;
        private bool isCheckedEndsOnWeekly;
        /// <summary>
        /// Holds either "MaximumOccurances" or "EndDate", chosen from the ends-after radio just
        /// before each save and sent as the rule's EndType.
        /// </summary>
        private string endType;
        private int? noOfOccurrencesDaily;
        private int? noOfOccurrencesWeekly;
        private string summaryDaily;
        private string summaryWeekly;

        #endregion

        /// <summary>
        /// Raised on the UI thread with a null sender and null args after every non-401 response,
        /// whether the save succeeded or failed.
        /// </summary>
        public event EventHandler AfterDone;

        #region public properties
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        public DateTime? StartDate
        {
            get => start;
            set
            {
                start = value;
                RaisePropertyChanged("StartDate");
            }
        }

        /// <summary>
        /// Set once in the constructor from the slot's start. It raises no change notification
        /// because nothing edits it afterwards.
        /// </summary>
        public DateTime? TeeBlockSlotDate
        {
            get => teeBlockSlotDate;
            set => teeBlockSlotDate = value;

        }



        public DateTime? StartDateWeekly
        {
            get => startDateWeekly;
            set
            {
                startDateWeekly = value;
                RaisePropertyChanged("StartDateWeekly");
            }
        }

        public DateTime? EndDateDaily
        {
            get => endDateDaily;
            set
            {
                endDateDaily = value;
                RaisePropertyChanged("EndDateDaily");
            }
        }

        public DateTime? EndDateWeekly
        {
            get => endDateWeekly;
            set
            {
                endDateWeekly = value;
                RaisePropertyChanged("EndDateWeekly");
            }
        }

        /// <summary>
        /// Collapsed when the slot had no rule and Visible when an existing rule was loaded. As a
        /// plain auto property it does not notify the view, so only the value set in the
        /// constructor reaches the binding.
        /// </summary>
        public Visibility IsAddRepetition
        {
            get;
            set;
        }

        public ObservableCollection<OccurrencesView> OccurrenceByOptions
        {
            get => occurrenceByOptions;
            set
            {
                occurrenceByOptions = value;
                RaisePropertyChanged("OccurrenceByOptions");
            }
        }

        public ObservableCollection<string> NoOfDays
        {

            get
            {
                return noOfDays;
            }
            set
            {
                noOfDays = value;
                RaisePropertyChanged("NoOfDays");

            }
        }

        public ObservableCollection<string> NoOfWeeks
        {
            get
            {
                return noOfWeeks;
            }
            set
            {
                noOfWeeks = value;
                RaisePropertyChanged("NoOfWeeks");
            }
        }

        public ObservableCollection<string> NoOfMonths
        {
            get
            {
                return noOfMonths;
            }
            set
            {
                noOfMonths = value;
                RaisePropertyChanged("NoOfMonths");
            }
        }

        public ObservableCollection<string> NoOfYears
        {
            get
            {
                return noOfYears;
            }
            set
            {
                noOfYears = value;
                RaisePropertyChanged("NoOfYears");
            }
        }

        public bool DailyGrid
        {
            get
            {
                return dailyGrid;
            }
            set
            {
                dailyGrid = value;
                RaisePropertyChanged("DailyGrid");
            }
        }
        public bool WeeklyGrid
        {
            get
            {
                return weeklyGrid;
            }
            set
            {
                weeklyGrid = value;
                RaisePropertyChanged("WeeklyGrid");
            }
        }
        public bool MonthlyGrid
        {
            get
            {
                return monthlyGrid;
            }
            set
            {
                monthlyGrid = value;
                RaisePropertyChanged("MonthlyGrid");
            }
        }
        public bool YearlyGrid
        {
            get
            {
                return yearlyGrid;
            }
            set
            {
                yearlyGrid = value;
                RaisePropertyChanged("YearlyGrid");
            }
        }

        /// <summary>
        /// Setting a view turns on exactly one grid flag and turns the other three off, so only one
        /// grid is visible at a time. Any text other than Daily, Weekly or Monthly falls through to
        /// the yearly grid. The setter reads ViewOccurrenc straight away, so a null value cannot be
        /// assigned.
        /// </summary>
        public OccurrencesView SelectedView
        {
            get
            {
                return selectedView;
            }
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
                RaisePropertyChanged("SelectedView");
            }
        }
        public string SelectedNoOfDays
        {
            get
            {
                return selectedNoOfDays;
            }
            set
            {
                selectedNoOfDays = value;
                RaisePropertyChanged("SelectedNoOfDays");
            }
        }

        public string SelectedNoOfWeeks
        {
            get
            {
                return selectedNoOfWeeks;
            }
            set
            {
                selectedNoOfWeeks = value;
                RaisePropertyChanged("SelectedNoOfWeeks");
            }
        }

        public string SelectedNoOfMonths
        {
            get
            {
                return selectedNoOfMonths;
            }
            set
            {
                selectedNoOfMonths = value;
                RaisePropertyChanged("SelectedNoOfMonths");
            }
        }

        public string SelectedNoOfYears
        {
            get
            {
                return selectedNoOfYears;
            }
            set
            {
                selectedNoOfYears = value;
                RaisePropertyChanged("SelectedNoOfYears");
            }
        }

        public bool IsCheckedSunday
        {
            get
            {
                return isCheckedSunday;
            }
            set
            {
                isCheckedSunday = value;
                RaisePropertyChanged("IsCheckedSunday");
            }
        }

        public bool IsCheckedMonday
        {
            get
            {
                return isCheckedMonday;
            }
            set
            {
                isCheckedMonday = value;
                RaisePropertyChanged("IsCheckedMonday");
            }
        }

        public bool IsCheckedTuesday
        {
            get
            {
                return isCheckedTuesday;
            }
            set
            {
                isCheckedTuesday = value;
                RaisePropertyChanged("IsCheckedTuesday");
            }
        }

        public bool IsCheckedWednesday
        {
            get
            {
                return isCheckedWednesday;
            }
            set
            {
                isCheckedWednesday = value;
                RaisePropertyChanged("IsCheckedWednesday");
            }
        }

        public bool IsCheckedThursday
        {
            get
            {
                return isCheckedThursday;
            }
            set
            {
                isCheckedThursday = value;
                RaisePropertyChanged("IsCheckedThursday");
            }
        }

        public bool IsCheckedFriday
        {
            get
            {
                return isCheckedFriday;
            }
            set
            {
                isCheckedFriday = value;
                RaisePropertyChanged("IsCheckedFriday");
            }
        }

        public bool IsCheckedSaturday
        {
            get
            {
                return isCheckedSaturday;
            }
            set
            {
                isCheckedSaturday = value;
                RaisePropertyChanged("IsCheckedSaturday");
            }
        }



        public bool IsCheckedEndsAfterDaily
        {
            get
            {
                return isCheckedEndsAfterDaily;
            }
            set
            {
                isCheckedEndsAfterDaily = value;
                RaisePropertyChanged("IsCheckedEndsAfterDaily");
            }
        }
        public bool IsCheckedEndsOnDaily
        {
            get
            {
                return isCheckedEndsOnDaily;
            }
            set
            {
                isCheckedEndsOnDaily = value;
                RaisePropertyChanged("IsCheckedEndsOnDaily");
            }
        }
        public bool IsCheckedEndsAfterWeekly
        {
            get
            {
                return isCheckedEndsAfterWeekly;
            }
            set
            {
                isCheckedEndsAfterWeekly = value;
                RaisePropertyChanged("IsCheckedEndsAfterWeekly");
            }
        }
        public bool IsCheckedEndsOnWeekly
        {
            get
            {
                return isCheckedEndsOnWeekly;
            }
            set
            {
                isCheckedEndsOnWeekly = value;
                RaisePropertyChanged("IsCheckedEndsOnWeekly");
            }
        }
        public string EndType
        {
            get
            {
                return endType;
            }
            set
            {
                endType = value;
                RaisePropertyChanged("EndType");
            }
        }

        /// <summary>
        /// Null means the occurrences box is empty. IsValid rejects a save when ends-after is
        /// ticked and this is null.
        /// </summary>
        public int? NoOfOccurrencesDaily
        {
            get => noOfOccurrencesDaily;
            set
            {
                noOfOccurrencesDaily = value;
                RaisePropertyChanged("NoOfOccurrencesDaily");
            }
        }
        /// <summary>
        /// Null means the slot has no saved rule yet, so a save calls AddRepetitionRule; otherwise
        /// it calls EditRepeatitionRule with this rule's Id. A successful response replaces it with
        /// the rule the server returns.
        /// </summary>
        private RepetitionRule RepetitionRule { get; set; }

        /// <summary>
        /// Fixed type string sent as RepeatableType, together with TeeBlockSlotId, both when saving
        /// a rule and when fetching one in GetRule.
        /// </summary>
        private string RepeatableType
        {
            get
            {
                return "GF_TeeBlockedSlot";
            }

        }


        public int? NoOfOccurrencesWeekly
        {
            get => noOfOccurrencesWeekly;
            set
            {
                noOfOccurrencesWeekly = value;
                RaisePropertyChanged("NoOfOccurrencesWeekly");
            }
        }

        public string SummaryDaily
        {
            get => summaryDaily;
            set
            {
                summaryDaily = value;
                RaisePropertyChanged("SummaryDaily");
            }

        }

        public string SummaryWeekly
        {
            get => summaryWeekly;
            set
            {
                summaryWeekly = value;
                RaisePropertyChanged("SummaryWeekly");
            }
        }

        /// <summary>
        /// Stored through GetPropertyValue and SetPropertyValue instead of a backing field. The
        /// constructor gives it a fresh instance before any other field is set.
        /// </summary>
        public RepetWeeklyCheckBoxStatus RepetWeeklyCheckBoxStatus
        {
            get => this.GetPropertyValue<RepetWeeklyCheckBoxStatus>();
            set => this.SetPropertyValue<RepetWeeklyCheckBoxStatus>(value);
        }


        #endregion

        #region Commands
        public ICommand AddRepeatitionCommand
        {
            get;
            set;
        }

        public ICommand StopRepetitionCommand
        {
            get;
            set;
        }



        public ICommand ViewLoadedCommand
        {
            get;
            set;
        }

        public long TeeBlockSlotId { get; internal set; }
        public bool IsVirtual { get; set; }
        /// <summary>
        /// True only when an existing rule was loaded. IsValid then lets start and end dates be
        /// earlier than today, so old rules can still be edited or stopped.
        /// </summary>
        public bool IsEdit { get; set; }
        #endregion

        #region constructor
        /// <summary>
        /// Order matters here: the default dates are set first, then LoadCollection selects Daily
        /// and LoadContent resets every interval to "1". Only after that does the rule branch
        /// overwrite those values, and the commands are created last.
        /// </summary>
        public RepeatBlockViewModel(TeeBlockSlot teeBlockSlot)
        {

            TeeBlockSlotId = teeBlockSlot.Id;

            // Assumes the slot is listed in the cached TeeBlockedSlots of ApplicationData;
            // FirstOrDefault gives null otherwise and reading IsVirtual would fail.
            IsVirtual = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBlockedSlots.FirstOrDefault(x => x.ID == TeeBlockSlotId).IsVirtual;
            RepetitionRule = teeBlockSlot.TeeBlockedSlotRepetitionRule;
            RepetWeeklyCheckBoxStatus = new RepetWeeklyCheckBoxStatus();

            TeeBlockSlotDate = teeBlockSlot.Start;

            StartDate = teeBlockSlot.Start;
            // The default end is one week after the slot's start; for example, a slot starting on
            // the 10th gets an end date of the 17th.
            EndDateDaily = teeBlockSlot.Start.AddDays(7);
            LoadCollection();


            LoadContent();

            // With no rule, both tabs get the slot's start and a one-week end, the slot's weekday
            // is ticked, and both tabs default to ending after a number of occurrences.
            if (RepetitionRule == null)
            {
                StartDate = teeBlockSlot.Start;
                StartDateWeekly = teeBlockSlot.Start;
                EndDateDaily = teeBlockSlot.Start.AddDays(7);
                EndDateWeekly = teeBlockSlot.Start.AddDays(7);
                // Must come after StartDateWeekly is set on the line above, because it reads
                // StartDateWeekly.Value.
                SetWeekSelectionForEmptyRule();
                IsCheckedEndsAfterDaily = true;
                IsCheckedEndsAfterWeekly = true;
                IsAddRepetition = Visibility.Collapsed;
            }
            else
            {
                // Picks the option whose text matches the saved Frequency, which switches the
                // visible grid through the SelectedView setter.
                SelectedView = OccurrenceByOptions.FirstOrDefault(occurrence => occurrence.ViewOccurrenc == RepetitionRule.Frequency);
                IsAddRepetition = Visibility.Visible;
                IsEdit = true;
                // Besides loading the daily values, this branch resets the weekly start and end to
                // their defaults, so the other tab still shows usable dates.
                if (RepetitionRule.Frequency == "Daily")
                {
                    SelectedView = OccurrenceByOptions.FirstOrDefault(occurrence => occurrence.ViewOccurrenc == RepetitionRule.Frequency);
                    SelectedNoOfDays = RepetitionRule.Interval.ToString();
                    StartDate = RepetitionRule.StartDate;
                    SummaryDaily = RepetitionRule.Summary;
                    EndDateWeekly = teeBlockSlot.Start.AddDays(7);
                    StartDateWeekly = teeBlockSlot.Start;
                    // Any EndType other than "MaximumOccurances" is treated as ending on a date,
                    // and the saved EndDate is loaded.
                    if (RepetitionRule.EndType == "MaximumOccurances")
                    {

                        IsCheckedEndsAfterDaily = true;
                        NoOfOccurrencesDaily = RepetitionRule.MaximumOccurances;
                    }
                    else
                    {

                        IsCheckedEndsOnDaily = true;
                        EndDateDaily = RepetitionRule.EndDate;
                    }
                }
                else if (RepetitionRule.Frequency == "Weekly")
                {
                    // SelectedView is already the Weekly option at this point, so this writes the
                    // same text back onto it.
                    SelectedView.ViewOccurrenc = "Weekly";
                    SelectedNoOfWeeks = RepetitionRule.Interval.ToString();
                    StartDateWeekly = RepetitionRule.StartDate;

                    SummaryWeekly = RepetitionRule.Summary;
                    EndDateDaily = teeBlockSlot.Start.AddDays(7);
                    StartDate = teeBlockSlot.Start;
                    // DaysOfWeek holds digits 0 for Sunday through 6 for Saturday, in the same
                    // form the weekly save sends. A substring test on each digit works with or
                    // without commas; for example, "0,3" ticks Sunday and Wednesday.
                    if (RepetitionRule.DaysOfWeek.Contains("0"))

                    {
                        IsCheckedSunday = true;
                    }
                    if (RepetitionRule.DaysOfWeek.Contains("1"))
                    {
                        IsCheckedMonday = true;
                    }
                    if (RepetitionRule.DaysOfWeek.Contains("2"))
                    {
                        IsCheckedTuesday = true;
                    }
                    if (RepetitionRule.DaysOfWeek.Contains("3"))
                    {
                        IsCheckedWednesday = true;
                    }
                    if (RepetitionRule.DaysOfWeek.Contains("4"))
                    {
                        IsCheckedThursday = true;
                    }
                    if (RepetitionRule.DaysOfWeek.Contains("5"))
                    {
                        IsCheckedFriday = true;
                    }
                    if (RepetitionRule.DaysOfWeek.Contains("6"))
                    {
                        IsCheckedSaturday = true;
                    }

                    // As in the daily branch, any EndType other than "MaximumOccurances" loads the
                    // saved EndDate.
                    if (RepetitionRule.EndType == "MaximumOccurances")
                    {

                        IsCheckedEndsAfterWeekly = true;
                        NoOfOccurrencesWeekly = RepetitionRule.MaximumOccurances;
                    }
                    else
                    {


                        IsCheckedEndsOnWeekly = true;
                        EndDateWeekly = RepetitionRule.EndDate;
                    }
                }

            }
           

            InitCommand();
        }

        private void InitCommand()
        {

            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            AddRepeatitionCommand = new DelegateCommand(OnAddRepeatition);
            StopRepetitionCommand = new DelegateCommand(OnStopRepetition);



        }


        private void OnViewLoaded()
        {


        }

        /// <summary>
        /// Only Daily and Weekly are handled; any other selected view makes the command do nothing.
        /// </summary>
        private void OnAddRepeatition()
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
        /// Stops the repetition by switching to ends-on and setting the end date to the slot's own
        /// date, then saving. Every non-Daily view takes the weekly path.
        /// </summary>
        private void OnStopRepetition()
        {
            if (SelectedView.ViewOccurrenc == "Daily")
            {
                IsCheckedEndsAfterDaily = false;
                IsCheckedEndsOnDaily = true;
                EndDateDaily = TeeBlockSlotDate;
                AddOrUpdateRepetitionDaily();
            }
            else
            {
                IsCheckedEndsAfterWeekly = false;
                IsCheckedEndsOnWeekly = true;
                EndDateWeekly = TeeBlockSlotDate;
                AddOrUpdateRepetitionWeekly();
            }
        }

        #endregion
        /// <summary>
        /// If validation fails, a warning is shown and no request is sent. IsBusy is left unchanged
        /// in that case, so the view is not locked.
        /// </summary>
        private void AddOrUpdateRepetitionDaily()
        {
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
            // Id is 0 for a new rule. Only one of EndDate and MaximumOccurances is filled,
            // depending on the ticked end option. Convert.ToInt32 turns the selected interval
            // text, such as "3", into 3.
            RepetitionRule dailyRepetitionRule = new RepetitionRule
            {
                Id = RepetitionRule?.Id ?? default(int),
                Frequency = "Daily",
                Interval = Convert.ToInt32(SelectedNoOfDays),
                IntervalUnit = "days",
                StartDate = StartDate,
                EndDate = IsCheckedEndsOnDaily ? EndDateDaily : null,
                MaximumOccurances = IsCheckedEndsAfterDaily ? NoOfOccurrencesDaily : null,
                EndType = EndType,
                DaysOfWeek = "",
                MonthlyRepetitionType = "",
                Summary = SummaryDaily,
                RepeatableId = TeeBlockSlotId,
                RepeatableType = RepeatableType,
                RepetitionId = 0,
            };
            // Both calls hand back their result through APIResponse, which resets IsBusy.
            if (RepetitionRule == null) POSDataAccess.AddRepetitionRule(dailyRepetitionRule, APIResponse);
            else POSDataAccess.EditRepeatitionRule(dailyRepetitionRule, APIResponse);
        }
       
        private void APIResponse(IRestResponse response)
        {
            // A 401 response ends the session. Every status clears IsBusy, and every status
            // other than 401 raises AfterDone.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { IsBusy = false; }));
            }
            else if (response.StatusCode == HttpStatusCode.OK)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Status 1 in the response body means success; any other status shows the
                    // body's message as a warning.
                    var res = JsonConvert.DeserializeObject<RepetitionRuleResponse>(response.Content);
                    if (res.Status == 1)
                    {
                        // Keeping the returned rule makes the next save from this window an edit
                        // of that rule, not a second add.
                        RepetitionRule = res.Record.RepetitionRule;
                        AlertManager.ShowAlert(res.Message);
                    }
                    else
                    {
                        ShowWarningMessage(res.Message);
                    }
                    IsBusy = false;
                    AfterDone.Invoke(null, null);
                }));
            }
            else
            {
                ShowWarningMessage(response.StatusDescription);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsBusy = false;
                    AfterDone.Invoke(null, null);
                }));
            }
        }

        /// <summary>
        /// The day string is rebuilt from the checkboxes before IsValid runs, because IsValid
        /// checks it for the weekly view.
        /// </summary>
        private void AddOrUpdateRepetitionWeekly()
        {
            // Cleared first so that digits from an earlier save attempt do not pile up.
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
            if (!IsValid())
            {
                return;
            }

            // Puts commas between the digits, so Sunday, Wednesday and Friday give "035", which
            // becomes "0,3,5".
            var daysOfWeek = string.Join(",", DaysOfWeek.ToArray());
            IsBusy = true;
            RepetitionRule WeeklyRepetitionRule = new RepetitionRule
            {
                Id = RepetitionRule?.Id ?? default(int),
                Frequency = "Weekly",
                Interval = Convert.ToInt32(SelectedNoOfWeeks),
                IntervalUnit = "weeks",
                StartDate = StartDateWeekly,
                EndDate = IsCheckedEndsOnWeekly ? EndDateWeekly : null,
                MaximumOccurances = IsCheckedEndsAfterWeekly ? NoOfOccurrencesWeekly : null,
                EndType = EndType,
                DaysOfWeek = daysOfWeek,
                Summary = summaryWeekly,
                MonthlyRepetitionType = "",
                RepeatableId = TeeBlockSlotId,
                RepeatableType = RepeatableType,
                RepetitionId = 0,
            };
            if (RepetitionRule == null) POSDataAccess.AddRepetitionRule(WeeklyRepetitionRule, APIResponse);
            else POSDataAccess.EditRepeatitionRule(WeeklyRepetitionRule, APIResponse);

        }
        /// <summary>
        /// Fills the interval dropdowns with 1–31 days, 1–5 weeks, 1–12 months and 1–5 years, and
        /// resets each selection to "1". Calling it again drops any choices the user made.
        /// </summary>
        public void LoadContent()
        {


            NoOfDays = new ObservableCollection<string>();
            for (int i = 1; i <= 31; i++)
            {
                var intValue = i.ToString();
                NoOfDays.Add(intValue);
            }
            SelectedNoOfDays = NoOfDays.FirstOrDefault();

            NoOfWeeks = new ObservableCollection<string>();
            for (int i = 1; i <= 5; i++)
            {
                var intValue = i.ToString();
                NoOfWeeks.Add(intValue);
            }
            SelectedNoOfWeeks = NoOfWeeks.FirstOrDefault();


            NoOfMonths = new ObservableCollection<string>();
            for (int i = 1; i <= 12; i++)
            {
                var intValue = i.ToString();
                NoOfMonths.Add(intValue);
            }
            SelectedNoOfMonths = NoOfMonths.FirstOrDefault();

            NoOfYears = new ObservableCollection<string>();
            for (int i = 1; i <= 5; i++)
            {
                var intValue = i.ToString();
                NoOfYears.Add(intValue);
            }
            SelectedNoOfYears = NoOfYears.FirstOrDefault();
        }

        /// <summary>
        /// Shows a modal exclamation box, which blocks until the user clicks OK.
        /// </summary>
        void ShowWarningMessage(string msg)
        {
            MessageBox.Show(msg, "Fenvoria Message", MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }
        /// <summary>
        /// Builds the two options and selects Daily, which through the SelectedView setter shows
        /// the daily grid.
        /// </summary>
        private void LoadCollection()
        {
            OccurrenceByOptions = new ObservableCollection<OccurrencesView>();
            var viewOption1 = new OccurrencesView()
            {
                ViewOccurrenc = "Daily"
            };
            var viewOption2 = new OccurrencesView()
            {
                ViewOccurrenc = "Weekly"
            };
            OccurrenceByOptions.Add(viewOption1);
            OccurrenceByOptions.Add(viewOption2);
            SelectedView = OccurrenceByOptions.FirstOrDefault();
        }

        /// <summary>
        /// Ticks only the checkbox for the weekly start date's weekday. Any day not matched above,
        /// which is Saturday, lands in the final branch. StartDateWeekly must be non-null.
        /// </summary>
        private void SetWeekSelectionForEmptyRule()
        {
            var day = StartDateWeekly.Value.DayOfWeek.ToString();
            if (day == "Sunday")
            {
                IsCheckedSunday = true;
            }
            else if (day == "Monday")
            {
                IsCheckedMonday = true;
            }
            else if (day == "Tuesday")
            {
                IsCheckedTuesday = true;
            }
            else if (day == "Wednesday")
            {
                IsCheckedWednesday = true;
            }
            else if (day == "Thursday")
            {
                IsCheckedThursday = true;
            }
            else if (day == "Friday")
            {
                IsCheckedFriday = true;
            }
            else
            {
                IsCheckedSaturday = true;
            }
        }

        /// <summary>
        /// Fetches the slot's rule with a blocking GET, sending the slot id, RepeatableType and
        /// IsVirtual as parameters and the API key, user token and POS version as headers.
        /// </summary>
        private RepetitionRule GetRule()
        {
            RepetitionRule res = null;
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetRepetitionRule, Method.GET);
            request.AddParameter("RepeatableId", TeeBlockSlotId);
            request.AddParameter("RepeatableType", RepeatableType);
            request.AddParameter("IsVirtual", IsVirtual);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            IRestResponse response = client.Execute(request);
            // A 401 logs the user out and returns null. A non-OK status or a body status other
            // than 1 also returns null, after showing a message box.
            if (response.StatusCode == HttpStatusCode.Unauthorized) { LogoutonUnAuthorizedAccess(); return res; }
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var r = JsonConvert.DeserializeObject<GETRepetitionRuleResponse>(response.Content);
                if (r.Status == 1)
                {
                    res = r.Record;
                }
                else MessageBox.Show("Repetition rule not found!");
            }
            else MessageBox.Show("Something went wrong");
            return res;
        }

        /// <summary>
        /// Checks are picked by the selected view and run in order, and the first one that fails
        /// shows a single warning and returns false. DateTime.Today is midnight, so a date later
        /// today, such as 9:00, still counts as not before today.
        /// </summary>
        bool IsValid()
        {

            if (selectedView.ViewOccurrenc == "Daily")
            {
                if (IsCheckedEndsAfterDaily && NoOfOccurrencesDaily == null) { ShowWarningMessage("Number of occurrences should not be empty!"); return false; }
                if (StartDate == null) { ShowWarningMessage("Start Date should not be empty!"); return false; }
                // When editing, past start dates are allowed, so a rule that has already begun can
                // still be saved.
                if (StartDate < DateTime.Today && !IsEdit) { ShowWarningMessage("Start Date should be greater than or equal to today!"); return false; }
                if (IsCheckedEndsOnDaily)
                {
                    if (EndDateDaily == null) { ShowWarningMessage("End Date should not be empty!"); return false; }
                    if (EndDateDaily < DateTime.Today && !IsEdit) { ShowWarningMessage("End Date should be greater than or equal to today!"); return false; }
                }
            }
            else if (selectedView.ViewOccurrenc == "Weekly")
            {
                if (IsCheckedEndsAfterWeekly && NoOfOccurrencesWeekly == null) { ShowWarningMessage("Number of occurrences should not be empty!"); return false; }
                // Relies on DaysOfWeek having been rebuilt by the weekly save just before; an
                // empty string means no day was ticked.
                if (DaysOfWeek == "") { ShowWarningMessage("At least 1 day should be selected!"); return false; }
                if (StartDateWeekly == null) { ShowWarningMessage("Start Date should not be empty!"); return false; }
                if (StartDateWeekly < DateTime.Today && !IsEdit) { ShowWarningMessage("Start Date should be greater than or equal to today!"); return false; }
                if (IsCheckedEndsOnWeekly)
                {
                    if (EndDateWeekly == null) { ShowWarningMessage("End Date should not be empty!"); return false; }
                    // As with the start date, the today check is skipped when editing, so stopping
                    // a rule on a past slot date still passes.
                    if (EndDateWeekly < DateTime.Today && !IsEdit) { ShowWarningMessage("End Date should be greater than or equal to today!"); return false; }
                }
            }
            return true;
        }
    }
}
