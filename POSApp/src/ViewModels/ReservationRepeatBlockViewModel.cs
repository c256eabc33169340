/*
 * Lets a user add, edit or end the repeat rule of one blocked tee slot, either as a daily series
 * or as a weekly series on chosen weekdays. The constructor reads the slot and any rule it already
 * has, fills the picker lists, and then copies the rule into the daily or weekly fields that the
 * view binds to. A save runs IsValid, builds a RepetitionRule from the fields of the active view,
 * and sends it through POSDataAccess, to the add call when no rule is held yet and to the edit
 * call otherwise. APIResponse handles the reply on the UI dispatcher, keeps the rule the server
 * returns, clears IsBusy and raises AfterDone. The private RepetitionRule property is the shared
 * state: its presence picks the add or edit call, and the constructor uses it to set IsEdit.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels
{
    /// <summary>
    /// View model for the repeat dialog of a blocked tee slot; each save sends its result back
    /// through the AfterDone event.
    /// </summary>
    public class ReservationRepeatBlockViewModel : ViewModelBase
    {
        #region Constructor
        /// <summary>
        /// The slot passed in supplies the id, start, resource and existing rule; the order of the
        /// calls below matters because later steps overwrite defaults set by earlier ones.
        /// </summary>
        public ReservationRepeatBlockViewModel(POSApp.Models.TeeBlockSlot teeBlockSlot)
        {
            this.TeeBlockSlotId = teeBlockSlot.Id;
            // Expects the slot id to be present in the cached TeeBlockedSlots of the current date
            // response, since the result of FirstOrDefault is dereferenced directly; the flag
            // found there is sent later as the IsVirtual query parameter.
            IsVirtual = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBlockedSlots.FirstOrDefault(x => x.ID == TeeBlockSlotId).IsVirtual;

            // A null rule means the slot does not repeat yet; the branch at the end of the
            // constructor depends on this value.
            RepetitionRule = teeBlockSlot.TeeBlockedSlotRepetitionRule;
            RepetWeeklyCheckBoxStatus = new Data.DataModels.Settings.RepetWeeklyCheckBoxStatus();
           

            this.TeeBlockSlotDate = teeBlockSlot.Start;
            this.StartDate = teeBlockSlot.Start;
            // Seeds a default end date one week after the slot start, e.g. a slot on the 10th gets
            // an end date of the 17th.
            this.EndDateDaily = teeBlockSlot.Start.AddDays(7);
            this.SelectedReservationResourceId = teeBlockSlot.ReservationResourceId;
            // LoadCollection must run before the rule branch because SelectedView is looked up in
            // OccurrenceByOptions; LoadContent sets every picker to "1", which the rule's own
            // interval may then replace.
            LoadCollection();
            LoadContent();
            // No existing rule: both the daily and weekly fields get the slot start and start plus
            // seven days, "ends after" is chosen, and the occurrence counts stay null, so IsValid
            // asks for a count before the first save.
            if (RepetitionRule == null)
            {
                this.StartDate = teeBlockSlot.Start;
                this.StartDateWeekly = teeBlockSlot.Start;
                this.EndDateDaily = teeBlockSlot.Start.AddDays(7);
                this.EndDateWeekly = teeBlockSlot.Start.AddDays(7);
                // Must follow the assignment of StartDateWeekly, because that method reads
                // StartDateWeekly.Value to pick the weekday checkbox.
                SetWeekSelectionForEmptyRule();
                IsCheckedEndsAfterDaily = true;
                IsCheckedEndsAfterWeekly = true;
                IsAddRepetition = Visibility.Collapsed;
            }
            else
            {
                // Existing rule: the view is picked by matching the stored Frequency against the
                // option labels "Daily" and "Weekly".
                SelectedView = OccurrenceByOptions.FirstOrDefault(occurrence => occurrence.ViewOccurrenc == RepetitionRule.Frequency);
                
                IsAddRepetition = Visibility.Visible;
                // IsEdit makes IsValid skip its not-before-today checks, so a rule that began in
                // the past can still be saved.
                IsEdit = true;

                if (RepetitionRule.Frequency == "Daily")
                {
                    SelectedView = OccurrenceByOptions.FirstOrDefault(occurrence => occurrence.ViewOccurrenc == RepetitionRule.Frequency);
                    // The interval is turned into a string so it can match one of the entries of
                    // NoOfDays, "1" to "31"; e.g. an interval of 3 becomes "3".
                    SelectedNoOfDays = RepetitionRule.Interval.ToString();
                    StartDate = RepetitionRule.StartDate;
                    SummaryDaily = RepetitionRule.Summary;
                    // The weekly fields, which this rule does not use, get defaults from the slot
                    // so that the weekly view is ready if the user switches to it.
                    EndDateWeekly = teeBlockSlot.Start.AddDays(7);
                    StartDateWeekly = teeBlockSlot.Start;
                    // EndType chooses which end option is restored: "MaximumOccurances" restores
                    // the count, and any other value restores the end date.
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

                    SelectedView.ViewOccurrenc = "Weekly";
                    SelectedNoOfWeeks = RepetitionRule.Interval.ToString();
                    StartDateWeekly = RepetitionRule.StartDate;
                    SummaryWeekly = RepetitionRule.Summary;
                    EndDateDaily = teeBlockSlot.Start.AddDays(7);
                    StartDate = teeBlockSlot.Start;

                    // DaysOfWeek holds weekday digits with 0 for Sunday through 6 for Saturday,
                    // the same numbering as DayOfWeek; each digit is tested as a substring, so
                    // "1,3,5" checks Monday, Wednesday and Friday.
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
                    // Same end rule as in the daily branch, this time applied to the weekly
                    // fields.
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
            // Commands are created last, after all fields are set from the slot and rule.
            InitCommand();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Binds the three view commands to their handlers; the view gets no command until the
        /// constructor has finished.
        /// </summary>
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
        /// Saves the rule for the active view only; the fields of the other view are ignored. Any
        /// view other than Daily or Weekly does nothing.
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
        /// Ends the series at this slot: it switches to "ends on", sets the end date to the slot's
        /// own date and saves. Any view that is not Daily is handled by the weekly path.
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

        /// <summary>
        /// Builds and sends a daily rule. Nothing is sent if IsValid fails, and IsValid shows its
        /// own message.
        /// </summary>
        private void AddOrUpdateRepetitionDaily()
        {
            if (!IsValid())
            {
                return;
            }
            // IsBusy is set only after validation passes. APIResponse clears it for every status.
            IsBusy = true;
            // The "ends after" checkbox decides the end type; EndType is only written here and in
            // the weekly save.
            if (IsCheckedEndsAfterDaily)
            {
                EndType = "MaximumOccurances";
            }
            else
            {
                EndType = "EndDate";
            }

            // Id is 0 for a new rule and the held rule's id for an edit; only one of EndDate and
            // MaximumOccurances is filled, the other is null. Convert.ToInt32 turns the picked
            // string into a number, e.g. "2" becomes 2 for every second day.
            RepetitionRule rule = new RepetitionRule
            {
                Id = RepetitionRule?.Id ?? 0,
                Frequency = "Daily",
                Interval = Convert.ToInt32(SelectedNoOfDays),
                IntervalUnit = "days",
                StartDate = StartDate,
                EndType = EndType,
                EndDate = IsCheckedEndsOnDaily ? EndDateDaily : null,
                MaximumOccurances = IsCheckedEndsAfterDaily ? NoOfOccurrencesDaily : null,
                DaysOfWeek = "",
                MonthlyRepetitionType = "",
                Summary = SummaryDaily,
                RepeatableId = TeeBlockSlotId,
                RepeatableType = RepeatableType,
                RepetitionId = 0,
                ReservationResourceId = SelectedReservationResourceId
            };

            // Once a save succeeds, APIResponse stores the returned rule, so the next save from
            // the same dialog goes to the edit call.
            if (RepetitionRule == null)
            {
                POSDataAccess.ReservationBlockAddRepetitionRule(rule, APIResponse);
            }
            else
            {
                POSDataAccess.ReservationBlockEditRepeatitionRule(rule, APIResponse);
            }
        }

        /// <summary>
        /// Completion callback for both add and edit. The OK result and every IsBusy reset are
        /// handled on the UI dispatcher.
        /// </summary>
        private void APIResponse(IRestResponse response)
        {
            // Unauthorized logs the user out and clears IsBusy but does not raise AfterDone.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { IsBusy = false; }));
                return;
            }
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The content is parsed only on an OK status; a Status of 1 means the server
                    // accepted the rule, and any other value shows the server's message as a
                    // warning.
                    var objResponse = JsonConvert.DeserializeObject<RepetitionRuleResponse>(response.Content);
                    if (objResponse.Status == 1)
                    {
                        // Keeping the server's copy gives later saves its Id and switches them to
                        // the edit call.
                        RepetitionRule = objResponse.Record.RepetitionRule;
                        Common.AlertManager.ShowAlert(objResponse.Message, null, 2000);
                    }
                    else
                    {
                        ShowWarningMessage(objResponse.Message);
                    }
                    IsBusy = false;
                    // AfterDone is raised with a null sender and null arguments after both success
                    // and a server-side rejection.
                    AfterDone(null, null);

                }));
            }
            else
            {
                // For any other HTTP status, the status description is shown, then IsBusy is
                // cleared and AfterDone is raised on the dispatcher.
                ShowWarningMessage(response.StatusDescription);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsBusy = false;
                    AfterDone(null, null);
                }));
            }
        }

        /// <summary>
        /// Builds and sends a weekly rule from the weekday checkboxes, with the same validate,
        /// build and add-or-edit steps as the daily save.
        /// </summary>
        private void AddOrUpdateRepetitionWeekly()
        {
            if (!IsValid())
            {
                return;
            }

            // The buffer is reset on every call so that digits from an earlier save do not pile
            // up.
            DaysOfWeek = "";
            if (IsCheckedEndsAfterWeekly)
            {
                EndType = "MaximumOccurances";
            }
            else
            {
                EndType = "EndDate";
            }
            // Digits are appended in weekday order from Sunday (0) to Saturday (6), so the string
            // is always sorted, e.g. Monday and Friday give "15".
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
            // Splitting into characters and joining with commas turns "15" into "1,5", the format
            // that the constructor's Contains checks read back.
            var selecteddays = DaysOfWeek.ToArray();
            string type = string.Join(",", selecteddays);


            // IsBusy is set only after validation has passed, as in the daily save.
            IsBusy = true;
            RepetitionRule rule = new RepetitionRule
            {
                Id = RepetitionRule?.Id ?? 0,
                Frequency = "Weekly",
                Interval = Convert.ToInt32(SelectedNoOfWeeks),
                IntervalUnit = "weeks",
                StartDate = StartDateWeekly,
                EndType = EndType,
                EndDate = IsCheckedEndsOnWeekly ? EndDateWeekly : null,
                MaximumOccurances = IsCheckedEndsAfterWeekly ? NoOfOccurrencesWeekly : null,
                DaysOfWeek = type,
                Summary = summaryWeekly,
                MonthlyRepetitionType = "",
                RepeatableId = TeeBlockSlotId,
                RepeatableType = RepeatableType,
                RepetitionId = 0,
                ReservationResourceId = SelectedReservationResourceId
            };

            if (RepetitionRule == null)
            {
                POSDataAccess.ReservationBlockAddRepetitionRule(rule, APIResponse);
            }
            else
            {
                POSDataAccess.ReservationBlockEditRepeatitionRule(rule, APIResponse);
            }

        }

        /// <summary>
        /// Shows a modal OK box with a warning icon; each failed check in IsValid calls it with its
        /// own text.
        /// </summary>
        private void ShowWarningMessage(string msg)
        {
            MessageBox.Show(msg, "Fenvoria Message", MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// Fills the frequency options with "Daily" and "Weekly" and selects "Daily"; setting
        /// SelectedView also switches on the daily grid.
        /// </summary>
        private void LoadCollection()
        {
            OccurrenceByOptions = new ObservableCollection<OccurrencesView>();
            OccurrenceByOptions.Add(new OccurrencesView { ViewOccurrenc = "Daily" });
            OccurrenceByOptions.Add(new OccurrencesView { ViewOccurrenc = "Weekly" });
            SelectedView = OccurrenceByOptions.FirstOrDefault();
        }

        /// <summary>
        /// Fills the interval pickers as strings, days "1" to "31", weeks "1" to "5", months "1" to
        /// "12" and years "1" to "5", and selects "1" in each.
        /// </summary>
        public void LoadContent()
        {
            NoOfDays = new ObservableCollection<string>();
            for (int i = 1; i <= 31; i++)
            {
                string day = i.ToString();
                NoOfDays.Add(day);
            }
            SelectedNoOfDays = NoOfDays.FirstOrDefault();

            NoOfWeeks = new ObservableCollection<string>();
            for (int i = 1; i <= 5; i++)
            {
                string week = i.ToString();
                NoOfWeeks.Add(week);
            }
            SelectedNoOfWeeks = NoOfWeeks.FirstOrDefault();

            NoOfMonths = new ObservableCollection<string>();
            for (int i = 1; i <= 12; i++)
            {
                string month = i.ToString();
                NoOfMonths.Add(month);
            }
            SelectedNoOfMonths = NoOfMonths.FirstOrDefault();

            NoOfYears = new ObservableCollection<string>();
            for (int i = 1; i <= 5; i++)
            {
                string year = i.ToString();
                NoOfYears.Add(year);
            }
            SelectedNoOfYears = NoOfYears.FirstOrDefault();
        }

        /// <summary>
        /// Fetches the rule of this slot by id, type and IsVirtual with a blocking GET. It returns
        /// null when the response is Unauthorized, when the status is not OK, or when the body's
        /// Status is not 1.
        /// </summary>
        private RepetitionRule GetRule()
        {
            RepetitionRule rule = null;
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetRepetitionRule, Method.GET);
            request.AddParameter("RepeatableId", TeeBlockSlotId);
            request.AddParameter("RepeatableType", RepeatableType);
            request.AddParameter("IsVirtual", IsVirtual);
            // The API key, the user token and the POS version header all come from RestConfig.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            IRestResponse response = client.Execute(request);
            // Unauthorized logs the user out and returns null without showing a message.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                return rule;
            }
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var objResponse = JsonConvert.DeserializeObject<GETRepetitionRuleResponse>(response.Content);
                if (objResponse.Status == 1)
                {
                    rule = objResponse.Record;
                }
                else
                {
                    MessageBox.Show("Repetition rule not found!");
                }
            }
            else
            {
                MessageBox.Show("Something went wrong");
            }
            return rule;
        }

        /// <summary>
        /// Checks the weekday of the weekly start date; each day name returns early once it is
        /// matched, so only one box is checked. Saturday is the fall-through, e.g. a slot starting
        /// on a Wednesday checks only IsCheckedWednesday.
        /// </summary>
        private void SetWeekSelectionForEmptyRule()
        {
            var day = this.StartDateWeekly.Value.DayOfWeek.ToString();
            if (day == "Sunday")
            {
                IsCheckedSunday = true;
                return;
            }
            if (day == "Monday")
            {
                IsCheckedMonday = true;
                return;
            }
            if (day == "Tuesday")
            {
                IsCheckedTuesday = true;
                return;
            }
            if (day == "Wednesday")
            {
                IsCheckedWednesday = true;
                return;
            }
            if (day == "Thursday")
            {
                IsCheckedThursday = true;
                return;
            }
            if (day == "Friday")
            {
                IsCheckedFriday = true;
                return;
            }
            IsCheckedSaturday = true;

        }

        /// <summary>
        /// Checks only the fields of the active view and stops at the first failure, so the user
        /// sees one message per attempt. Views other than Daily or Weekly always pass.
        /// </summary>
        private bool IsValid()
        {
            if (selectedView.ViewOccurrenc == "Daily")
            {
                if (IsCheckedEndsAfterDaily)
                {
                    // An occurrence count is required only when "ends after" is chosen; its range
                    // is not checked here.
                    if (!NoOfOccurrencesDaily.HasValue)
                    {
                        ShowWarningMessage("Number of occurrences should not be empty!");
                        return false;
                    }
                }
                if (!StartDate.HasValue)
                {
                    ShowWarningMessage("Start Date should not be empty!");
                    return false;
                }
                // Dates are compared with DateTime.Today, so today itself is allowed; e.g. a new
                // rule starting yesterday is rejected, while in edit mode it is accepted.
                if (StartDate < DateTime.Today && !IsEdit)
                {
                    ShowWarningMessage("Start Date should be greater than or equal to today!");
                    return false;
                }
                // The end date is checked only when "ends on" is chosen; it is not compared with
                // the start date.
                if (IsCheckedEndsOnDaily)
                {
                    if (!EndDateDaily.HasValue)
                    {
                        ShowWarningMessage("End Date should not be empty!");
                        return false;
                    }
                    if (EndDateDaily < DateTime.Today && !IsEdit)
                    {
                        ShowWarningMessage("End Date should be greater than or equal to today!");
                        return false;
                    }
                }
            }
            else if (selectedView.ViewOccurrenc == "Weekly")
            {
                if (IsCheckedEndsAfterWeekly)
                {
                    if (!NoOfOccurrencesWeekly.HasValue)
                    {
                        ShowWarningMessage("Number of occurrences should not be empty!");
                        return false;
                    }
                }
                // A weekly rule needs at least one weekday, otherwise the DaysOfWeek sent would be
                // empty.
                if (!IsCheckedSunday && !IsCheckedMonday && !IsCheckedTuesday && !IsCheckedWednesday
                    && !IsCheckedThursday && !IsCheckedFriday && !IsCheckedSaturday)
                {
                    ShowWarningMessage("At least 1 day should be selected!");
                    return false;
                }
                if (!StartDateWeekly.HasValue)
                {
                    ShowWarningMessage("Start Date should not be empty!");
                    return false;
                }
                if (StartDateWeekly < DateTime.Today && !IsEdit)
                {
                    ShowWarningMessage("Start Date should be greater than or equal to today!");
                    return false;
                }
                if (IsCheckedEndsOnWeekly)
                {
                    if (!EndDateWeekly.HasValue)
                    {
                        ShowWarningMessage("End Date should not be empty!");
                        return false;
                    }
                    if (EndDateWeekly < DateTime.Today && !IsEdit)
                    {
                        ShowWarningMessage("End Date should be greater than or equal to today!");
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Raised after a save completes, with or without success, but not after an Unauthorized
        /// response.
        /// </summary>
        public event EventHandler AfterDone;

        private bool isBusy;
        /// <summary>
        /// Shown while a save call is running; it is set before the call and cleared on the
        /// dispatcher in every response branch.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }


        private DateTime? start;
        /// <summary>
        /// Start date of the daily rule; the weekly rule uses StartDateWeekly.
        /// </summary>
        public DateTime? StartDate
        {
            get { return start; }
            set
            {
                start = value; RaisePropertyChanged("StartDate");
            }
        }

        private DateTime? teeBlockSlotDate;

        /// <summary>
        /// The slot's own start date, used as the end date when the series is stopped; its setter
        /// raises no change notice.
        /// </summary>
        public DateTime? TeeBlockSlotDate
        {
            get { return teeBlockSlotDate; }
            set
            {
                teeBlockSlotDate = value;
            }
        }

        private DateTime? startDateWeekly;
        public DateTime? StartDateWeekly
        {
            get { return startDateWeekly; }
            set
            {
                startDateWeekly = value; RaisePropertyChanged("StartDateWeekly");
            }
        }

        private DateTime? endDateDaily;
        public DateTime? EndDateDaily
        {
            get { return endDateDaily; }
            set { endDateDaily = value; RaisePropertyChanged("EndDateDaily"); }
        }

        private DateTime? endDateWeekly;
        public DateTime? EndDateWeekly
        {
            get { return endDateWeekly; }
            set { endDateWeekly = value; RaisePropertyChanged("EndDateWeekly"); }
        }

        /// <summary>
        /// Plain auto-property with no change notice, so it only takes effect when set before the
        /// view reads it, as the constructor does: hidden when there is no rule yet, shown when one
        /// exists.
        /// </summary>
        public Visibility IsAddRepetition { get; set; }

        private ObservableCollection<OccurrencesView> occurrenceByOptions;
        public ObservableCollection<OccurrencesView> OccurrenceByOptions
        {
            get { return occurrenceByOptions; }
            set { occurrenceByOptions = value; RaisePropertyChanged("OccurrenceByOptions"); }
        }

        private ObservableCollection<string> noOfDays;
        public ObservableCollection<string> NoOfDays
        {
            get { return noOfDays; }
            set { noOfDays = value; RaisePropertyChanged("NoOfDays"); }
        }

        private ObservableCollection<string> noOfWeeks;
        public ObservableCollection<string> NoOfWeeks
        {
            get { return noOfWeeks; }
            set { noOfWeeks = value; RaisePropertyChanged("NoOfWeeks"); }
        }

        private ObservableCollection<string> noOfMonths;
        public ObservableCollection<string> NoOfMonths
        {
            get { return noOfMonths; }
            set { noOfMonths = value; RaisePropertyChanged("NoOfMonths"); }
        }

        private ObservableCollection<string> noOfYears;
        public ObservableCollection<string> NoOfYears
        {
            get { return noOfYears; }
            set { noOfYears = value; RaisePropertyChanged("NoOfYears"); }
        }

        private bool dailyGrid;
        public bool DailyGrid
        {
            get { return dailyGrid; }
            set { dailyGrid = value; RaisePropertyChanged("DailyGrid"); }
        }

        private bool weeklyGrid;
        public bool WeeklyGrid
        {
            get { return weeklyGrid; }
            set { weeklyGrid = value; RaisePropertyChanged("WeeklyGrid"); }
        }

        private bool monthlyGrid;
        public bool MonthlyGrid
        {
            get { return monthlyGrid; }
            set { monthlyGrid = value; RaisePropertyChanged("MonthlyGrid"); }
        }

        private bool yearlyGrid;
        public bool YearlyGrid
        {
            get { return yearlyGrid; }
            set { yearlyGrid = value; RaisePropertyChanged("YearlyGrid"); }
        }

        private OccurrencesView selectedView;
        /// <summary>
        /// The setter reads value.ViewOccurrenc, so null must not be assigned. Exactly one grid
        /// flag ends up true: Daily, Weekly, Monthly, and Yearly for any other label.
        /// </summary>
        public OccurrencesView SelectedView
        {
            get { return selectedView; }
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

        private string selectedNoOfDays;
        public string SelectedNoOfDays
        {
            get { return selectedNoOfDays; }
            set { selectedNoOfDays = value; RaisePropertyChanged("SelectedNoOfDays"); }
        }

        private string selectedNoOfWeeks;
        public string SelectedNoOfWeeks
        {
            get { return selectedNoOfWeeks; }
            set { selectedNoOfWeeks = value; RaisePropertyChanged("SelectedNoOfWeeks"); }
        }

        private string selectedNoOfMonths;
        public string SelectedNoOfMonths
        {
            get { return selectedNoOfMonths; }
            set { selectedNoOfMonths = value; RaisePropertyChanged("SelectedNoOfMonths"); }
        }

        private string selectedNoOfYears;
        public string SelectedNoOfYears
        {
            get { return selectedNoOfYears; }
            set { selectedNoOfYears = value; RaisePropertyChanged("SelectedNoOfYears"); }
        }

        /// <summary>
        /// Scratch buffer that the weekly save rebuilds each time; it holds digits with no commas
        /// until the join.
        /// </summary>
        private string DaysOfWeek;

        private bool isCheckedSunday;

        public bool IsCheckedSunday
        {
            get { return isCheckedSunday; }
            set
            {
                isCheckedSunday = value; RaisePropertyChanged("IsCheckedSunday");
            }
        }

        private bool isCheckedMonday;

        public bool IsCheckedMonday
        {
            get { return isCheckedMonday; }
            set
            {
                isCheckedMonday = value; RaisePropertyChanged("IsCheckedMonday");
            }
        }

        private bool isCheckedTuesday;

        public bool IsCheckedTuesday
        {
            get { return isCheckedTuesday; }
            set
            {
                isCheckedTuesday = value; RaisePropertyChanged("IsCheckedTuesday");
            }
        }

        private bool isCheckedWednesday;
        public bool IsCheckedWednesday
        {
            get { return isCheckedWednesday; }
            set
            {
                isCheckedWednesday = value; RaisePropertyChanged("IsCheckedWednesday");
            }
        }

        private bool isCheckedThursday;
        public bool IsCheckedThursday
        {
            get { return isCheckedThursday; }
            set
            {
                isCheckedThursday = value; RaisePropertyChanged("IsCheckedThursday");
            }
        }

        private bool isCheckedFriday;
        public bool IsCheckedFriday
        {
            get { return isCheckedFriday; }
            set
            {
                isCheckedFriday = value; RaisePropertyChanged("IsCheckedFriday");
            }
        }

        private bool isCheckedSaturday;
        public bool IsCheckedSaturday
        {
            get { return isCheckedSaturday; }
            set
            {
                isCheckedSaturday = value; RaisePropertyChanged("IsCheckedSaturday");
            }
        }

        private bool isCheckedEndsAfterDaily;
        public bool IsCheckedEndsAfterDaily
        {
            get { return isCheckedEndsAfterDaily; }
            set { isCheckedEndsAfterDaily = value; RaisePropertyChanged("IsCheckedEndsAfterDaily"); }
        }

        private bool isCheckedEndsOnDaily;
        public bool IsCheckedEndsOnDaily
        {
            get { return isCheckedEndsOnDaily; }
            set { isCheckedEndsOnDaily = value; RaisePropertyChanged("IsCheckedEndsOnDaily"); }
        }

        private bool isCheckedEndsAfterWeekly;
        public bool IsCheckedEndsAfterWeekly
        {
            get { return isCheckedEndsAfterWeekly; }
            set { isCheckedEndsAfterWeekly = value; RaisePropertyChanged("IsCheckedEndsAfterWeekly"); }
        }

        private bool isCheckedEndsOnWeekly;
        public bool IsCheckedEndsOnWeekly
        {
            get { return isCheckedEndsOnWeekly; }
            set { isCheckedEndsOnWeekly = value; RaisePropertyChanged("IsCheckedEndsOnWeekly"); }
        }

        /// <summary>
        /// Either "MaximumOccurances" or "EndDate" once a save has run; the constructor reads the
        /// held rule's EndType, not this value.
        /// </summary>
        private string endType;

        public string EndType
        {
            get { return endType; }
            set { endType = value; RaisePropertyChanged("EndType"); }
        }

        private int? noOfOccurrencesDaily;
        public int? NoOfOccurrencesDaily
        {
            get { return noOfOccurrencesDaily; }
            set { noOfOccurrencesDaily = value; RaisePropertyChanged("NoOfOccurrencesDaily"); }
        }

        /// <summary>
        /// Null until a rule is loaded or saved; it decides add versus edit, and its Id is copied
        /// into each request.
        /// </summary>
        private RepetitionRule RepetitionRule { get; set; }
        /// <summary>
        /// Constant type tag sent with every save and with GetRule to mark the repeated item as a
        /// blocked tee slot.
        /// </summary>
        private string RepeatableType => "GF_TeeBlockedSlot";

        private int? noOfOccurrencesWeekly;
        public int? NoOfOccurrencesWeekly
        {
            get { return noOfOccurrencesWeekly; }
            set { noOfOccurrencesWeekly = value; RaisePropertyChanged("NoOfOccurrencesWeekly"); }
        }
        private string summaryDaily;

        public string SummaryDaily
        {
            get { return summaryDaily; }
            set { summaryDaily = value;RaisePropertyChanged("SummaryDaily"); }
        }
        private string summaryWeekly;

        public string SummaryWeekly
        {
            get { return summaryWeekly; }
            set { summaryWeekly = value; RaisePropertyChanged("SummaryWeekly"); }
        }
        /// <summary>
        /// Stored through the base class's GetPropertyValue and SetPropertyValue helpers rather
        /// than a field; the constructor gives it a new instance.
        /// </summary>
        public Data.DataModels.Settings.RepetWeeklyCheckBoxStatus RepetWeeklyCheckBoxStatus
        {
            get { return GetPropertyValue<Data.DataModels.Settings.RepetWeeklyCheckBoxStatus>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// True only when the constructor found an existing rule; IsValid skips its past-date
        /// checks when it is set.
        /// </summary>
        public bool IsEdit { get; set; }
        /// <summary>
        /// Taken from the slot and sent unchanged with every save.
        /// </summary>
        private long? SelectedReservationResourceId { get; set; }
        #endregion

        #region Commands
        public ICommand AddRepeatitionCommand { get; set; }
        public ICommand StopRepetitionCommand { get; set; }

        public ICommand ViewLoadedCommand { get; set; }

        /// <summary>
        /// Id of the blocked slot, sent as RepeatableId; it can only be set from within this
        /// assembly.
        /// </summary>
        public long TeeBlockSlotId { get; internal set; }
        public bool IsVirtual { get; set; }
        
        #endregion
    }
}
