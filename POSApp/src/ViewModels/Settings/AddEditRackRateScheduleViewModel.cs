/*
 * Backs the dialog that adds or edits a rack rate schedule. In edit mode the constructor copies
 * the given RackRateSchedule into bindable properties and turns its month and day pairs into dates
 * through BuildDate. The StartDate and EndDate setters write back into the month and day
 * properties, and the getters rebuild a date from them, so the two forms stay in step.
 * OnAddSchedule checks rate, weekdays, dates and times in order. When all pass it sends a
 * positional array to UpdateNewRackRateSchedule, then on status 1 closes the view and raises
 * After_UpdateNotes.
 */
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Net.Http;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using POSApp.Models;
using POSApp.Views;
using RestSharp;
using System.Printing;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// View model for adding or editing a rack rate schedule. The date range is kept as month and
    /// day with no year, so it recurs every year.
    /// </summary>
    [Export(typeof(AddEditRackRateScheduleViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AddEditRackRateScheduleViewModel : ViewModelBase
    {
        #region Private Variables

        /// <summary>
        /// The record handed in by the caller. The dialog only reads it, never writes to it: edits
        /// live in the view model properties and reach the service only through the save request.
        /// </summary>
        RackRateSchedule rackRateSchedule;
        /// <summary>
        /// Read only in the constructor, to choose between copying the record and the add defaults.
        /// </summary>
        private bool isEdit;
        private decimal rate;
        /// <summary>
        /// Null means no full date is held, and the StartDate getter then falls back to StartMonth
        /// and StartDay.
        /// </summary>
        private DateTime? _startDate;
        private DateTime? _endDate;

        #endregion

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        #region Public Variables

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand CloseScheduleCommand { get; set; }
        public ICommand AddEditScheduleCommand { get; set; }

        #endregion

        public event EventHandler After_UpdateNotes;

        /// <summary>
        /// Set once in the constructor; OnClose closes this window both after a successful save and
        /// on cancel.
        /// </summary>
        private EditRackRateScheduleView EditRackRateScheduleView { get; set; }

        public long ID { get; set; }
        public long ClubId { get; set; }
        public long CourseID { get; set; }
        public long? RackRateId { get; set; }
        public long? ClassRuleId { get; set; }
       

        public decimal Rate
        {
            get { return rate; }
            set
            {
                rate = value;
                RaisePropertyChanged("Rate");
            }
        }

        /// <summary>
        /// The weekday flags start false in add mode, and OnAddSchedule refuses to save until at
        /// least one of them is true.
        /// </summary>
        public bool Monday
        {
            get { return this.GetPropertyValue<bool>("Monday"); }
            set { this.SetPropertyValue(value, "Monday"); }
        }
        public bool Tuesday
        {
            get { return this.GetPropertyValue<bool>("Tuesday"); }
            set { this.SetPropertyValue(value, "Tuesday"); }
        }
        public bool Wednesday
        {
            get { return this.GetPropertyValue<bool>("Wednesday"); }
            set { this.SetPropertyValue(value, "Wednesday"); }
        }
        public bool Thursday
        {
            get { return this.GetPropertyValue<bool>("Thursday"); }
            set { this.SetPropertyValue(value, "Thursday"); }
        }
        public bool Friday
        {
            get { return this.GetPropertyValue<bool>("Friday"); }
            set { this.SetPropertyValue(value, "Friday"); }
        }
        public bool Saturday
        {
            get { return this.GetPropertyValue<bool>("Saturday"); }
            set { this.SetPropertyValue(value, "Saturday"); }
        }
        public bool Sunday
        {
            get { return this.GetPropertyValue<bool>("Sunday"); }
            set { this.SetPropertyValue(value, "Sunday"); }
        }
        /// <summary>
        /// Both times default to zero. OnAddSchedule needs EndTime strictly later than StartTime,
        /// so a window that crosses midnight, such as 22:00 to 02:00, is rejected.
        /// </summary>
        public TimeSpan StartTime
        {
            get { return this.GetPropertyValue<TimeSpan>("StartTime"); }
            set { this.SetPropertyValue(value, "StartTime"); }
        }
        public TimeSpan EndTime
        {
            get { return this.GetPropertyValue<TimeSpan>("EndTime"); }
            set { this.SetPropertyValue(value, "EndTime"); }
        }

        /// <summary>
        /// The month and day values are what OnAddSchedule validates. Setting StartDate or EndDate
        /// fills them, so they only stay null while no date has been picked.
        /// </summary>
        public int? StartMonth
        {
            get { return this.GetPropertyValue<int?>("StartMonth"); }
            set { this.SetPropertyValue(value, "StartMonth"); }
        }
        public int? StartDay
        {
            get { return this.GetPropertyValue<int?>("StartDay"); }
            set { this.SetPropertyValue(value, "StartDay"); }
        }
        public int? EndMonth
        {
            get { return this.GetPropertyValue<int?>("EndMonth"); }
            set { this.SetPropertyValue(value, "EndMonth"); }
        }
        public int? EndDay
        {
            get { return this.GetPropertyValue<int?>("EndDay"); }
            set { this.SetPropertyValue(value, "EndDay"); }
        }

        /// <summary>
        /// If no date was set but month and day exist, the getter builds a date in the current
        /// year. For example, StartMonth 3 and StartDay 15 give 15 March this year.
        /// </summary>
        public DateTime? StartDate {
            get
            {
                // Both the month and the day must be present to rebuild a date. If either is
                // missing, the stored value is returned, which is null at that point.
                if (_startDate == null && StartMonth != null && StartDay != null)
                    return new DateTime(DateTime.Now.Year, StartMonth.Value, StartDay.Value);
                else
                    return _startDate;
            }
            set
            {
                // Setting null clears the stored date but keeps the old month and day, so the
                // getter then rebuilds the date from them.
                if (value != null)
                {
                    // Copying month and day here keeps the validation fields in step with the date
                    // that the save request reads through StartDate.
                    StartMonth = value.Value.Month;
                    StartDay = value.Value.Day;
                }
                // The date is stored with its year, so the getter returns it unchanged instead of
                // rebuilding it for the current year.
                _startDate = value;
                RaisePropertyChanged(nameof(StartDate));
            }
        }
        /// <summary>
        /// Mirrors StartDate: a non-null value sets EndMonth and EndDay, and null falls back to
        /// them in the getter.
        /// </summary>
        public DateTime? EndDate
        {
            get
            {
                if (_endDate == null && EndMonth != null && EndDay != null)
                    return new DateTime(DateTime.Now.Year, EndMonth.Value, EndDay.Value);
                else
                    return _endDate;
            }
            set
            {
                if (value != null)
                {
                    EndMonth = value.Value.Month;
                    EndDay = value.Value.Day;
                }
                _endDate = value;
                RaisePropertyChanged(nameof(EndDate));
            }
        }

        public string RackScheduleTitle
        {
            get { return this.GetPropertyValue<string>("RackScheduleTitle"); }
            set { this.SetPropertyValue(value, "RackScheduleTitle"); }
        }

        /// <summary>
        /// When IsEdit is true, RackRatObj must be non-null. Save always reads its RackRateId and
        /// ID.
        /// </summary>
        [ImportingConstructor]
        public AddEditRackRateScheduleViewModel(EditRackRateScheduleView editRackRateScheduleView,RackRateSchedule RackRatObj,
             bool IsEdit,IEventAggregator eventAggregator)
        {
            this.EditRackRateScheduleView = editRackRateScheduleView;
            this.rackRateSchedule = RackRatObj;
            this.isEdit = IsEdit;
            if (isEdit)
            {
                RackScheduleTitle = "EDIT Rack Rate Schedule";

                // Assigning through the properties raises change notifications, so the bound
                // controls show the record's values once the view binds.
                this.Rate = rackRateSchedule.Rate;
                this.Monday = rackRateSchedule.Monday;
                this.Tuesday = rackRateSchedule.Tuesday;
                this.Wednesday = rackRateSchedule.Wednesday;
                this.Thursday = rackRateSchedule.Thursday;
                this.Friday = rackRateSchedule.Friday;
                this.Saturday = rackRateSchedule.Saturday;
                this.Sunday = rackRateSchedule.Sunday;
                // Use DateTime.Now as year is required while creating DateTime
                this.StartDate = BuildDate(rackRateSchedule.StartMonth ?? 1, rackRateSchedule.StartDay ?? 1);
                // A missing month or day falls back to 1, so an unset end becomes 1 January of
                // this year.
                this.EndDate = BuildDate(rackRateSchedule.EndMonth ?? 1, rackRateSchedule.EndDay ?? 1);
                // Times are copied as stored, with no check that EndTime is later; OnAddSchedule
                // applies that check on save.
                this.StartTime = rackRateSchedule.StartTime;
                this.EndTime = rackRateSchedule.EndTime;
            }
            else
            {
                // A new schedule starts with no dates, so the month and day checks block saving
                // until both dates are picked.
                RackScheduleTitle = "ADD Rack Rate Schedule";
            }
            this.ViewLoadedCommand = new DelegateCommand(ViewLoadedHandler);
            CloseScheduleCommand = new DelegateCommand(OnClose);
            AddEditScheduleCommand = new DelegateCommand(OnAddSchedule);
        }

        /// <summary>
        /// Only 29 February gets special handling: in a non-leap year the loop moves the year
        /// forward one at a time until it reaches a leap year, at most three steps, so the date can
        /// be built. Other month and day pairs use the current year as given.
        /// </summary>
        private static DateTime BuildDate(int month, int day)
        {
            int year = DateTime.Now.Year;
            // Any other impossible pair, for example month 4 with day 31, reaches the DateTime
            // constructor, which throws ArgumentOutOfRangeException.
            while (month == 2 && day == 29 && !DateTime.IsLeapYear(year))
                year++;
            return new DateTime(year, month, day);
        }

        private void ViewLoadedHandler()
        {

        }

        /// <summary>
        /// Only the first failed check is reported. Here dates are checked for presence only, so an
        /// end date before the start date is allowed.
        /// </summary>
        private void OnAddSchedule()
        {
            // A rate of zero passes; only negative values are rejected.
            if (Rate < 0)
            {
                AlertManager.ShowAlert("Rate is Required");
            }
            else if (!Monday && !Tuesday && !Wednesday && !Thursday
                && !Friday && !Saturday && !Sunday)
            {
                AlertManager.ShowAlert("Day of the Week is invalid");
            }
            else if (StartMonth == null || StartDay == null || StartMonth <= 0 || StartDay <= 0)
            {
                AlertManager.ShowAlert("Please select a valid Start Date");
            }
            else if (EndMonth == null || EndDay == null || EndMonth <= 0 || EndDay <= 0)
            {
                AlertManager.ShowAlert("Please select a valid End Date");
            }
            else if (this.EndTime <= this.StartTime)
            {
                AlertManager.ShowAlert("End Time should be later than Start Time");
            }
            else
            {
                // Club and course come from the selected course in application state, not from the
                // edited record.
                long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                try
                {
                    // The order is positional and must match UpdateNewRackRateSchedule. The two
                    // day values come before the two month values, so StartDate 15 March and
                    // EndDate 30 June send 15, 30, 3, 6.
                    POSDataAccess.UpdateNewRackRateSchedule(new object[]
                    {
                        ApplicationData.Instance.SelectedCourse.ID,
                        clubId,
                        rackRateSchedule.RackRateId,
                        rackRateSchedule.ID,
                        Rate,
                        Monday,
                        Tuesday,
                        Wednesday,
                        Thursday,
                        Friday,
                        Saturday,
                        Sunday,

                        StartDate?.Day,
                        EndDate?.Day,
                        StartDate?.Month,
                        EndDate?.Month,

                        StartTime,
                        EndTime
                    }, new Action<IRestResponse>((xx) =>
                    {
                        // Non-OK responses are dropped silently. The try block does not cover
                        // exceptions raised when this callback runs later.
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {

                            // Work that shows alerts and closes the window is queued on the UI
                            // dispatcher, because the response callback may run on another thread.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {

                                // The service reply carries a Status and a Message. The message is
                                // shown whether or not the save succeeded.
                                EditRackRateScheduleResponse response = JsonConvert.DeserializeObject<EditRackRateScheduleResponse>(xx.Content);

                                if (response.Status == 1)
                                {
                                    AlertManager.ShowAlert(response.Message);
                                    OnClose();
                                    // Listeners are notified only after the dialog closes, and
                                    // only when the status is 1.
                                    After_UpdateNotes?.Invoke(null, null);
                                }
                                else
                                {
                                    AlertManager.ShowAlert(response.Message);
                                }
                            }));

                        }
                    }));
                }
                catch (Exception ex)
                {
                    HandleResponseMessage(ex.Message);
                }
            }
        }

        /// <summary>
        /// Used by both the cancel command and the success path. A cancel closes without a request
        /// and without raising After_UpdateNotes.
        /// </summary>
        private void OnClose()
        {
            this.EditRackRateScheduleView.Close();
        }
    }
}
