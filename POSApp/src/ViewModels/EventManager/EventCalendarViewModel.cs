/*
 * Fills a calendar with appointments for one event type over a date range. Each type command
 * stores its type and reloads the range stored by the last LoadCalendarEventsByDate call, which is
 * today to tomorrow before any call. Every load asks the server for the selected club's events,
 * turns each one into a CustomCalendarEvent on the UI thread and replaces CalendarEvents as a
 * whole. Deleting asks for confirmation, deletes on the server and repeats the last load.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.Repository;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// The event calendar: loads the events of the chosen type for the visible date range as
    /// calendar appointments.
    /// </summary>
    [Export(typeof(EventCalendarViewModel))]
    public class EventCalendarViewModel : ViewModelBase
    {
        private ObservableCollection<CustomCalendarEvent> calendarEvents = new ObservableCollection<CustomCalendarEvent>();
        private DateTime currentSelectedDate = DateTime.Today;
        /// <summary>
        /// Shared by every load: a type command changes it, and later range changes keep it.
        /// </summary>
        private string selectedEventType = "Online";
        /// <summary>
        /// The last range requested; type switches and the refresh after a delete reuse it.
        /// </summary>
        private DateTime loadedStartDate = DateTime.Today;
        private DateTime loadedEndDate = DateTime.Today.AddDays(1);
        private bool isBusy;

        public DateTime startDateOfUI_for_PDF;
        public DateTime endDateOfUI_for_PDF;

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ObservableCollection<CustomCalendarEvent> CalendarEvents
        {
            get { return calendarEvents; }
            set { calendarEvents = value; RaisePropertyChanged("CalendarEvents"); }
        }

        public DateTime CurrentSelectedDate
        {
            get { return currentSelectedDate; }
            set { currentSelectedDate = value; RaisePropertyChanged("CurrentSelectedDate"); }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        public ICommand OnlineEventCommand { get; set; }
        public ICommand BanquetEventCommand { get; set; }
        public ICommand GolfOutingCommand { get; set; }
        public ICommand GolfLeagueCommand { get; set; }
        public ICommand ActivityOutingCommand { get; set; }
        public ICommand ActivityLeagueCommand { get; set; }
        public ICommand DeleteEventCommand { get; set; }

        public EventCalendarViewModel()
        {
            OnlineEventCommand = new DelegateCommand(OnPopulateOnlineEvents);
            BanquetEventCommand = new DelegateCommand(OnPopulateBanquets);
            GolfOutingCommand = new DelegateCommand(OnPopulateGolfOuting);
            GolfLeagueCommand = new DelegateCommand(OnPopulateGolfLeague);
            ActivityOutingCommand = new DelegateCommand(OnPopulateActivityOuting);
            ActivityLeagueCommand = new DelegateCommand(OnPopulateActivityLeague);
            DeleteEventCommand = new DelegateCommand<object>(OnDeleteEvent);
        }

        public void OnPopulateOnlineEvents() { PopulateEvents("Online"); }
        public void OnPopulateBanquets() { PopulateEvents("Banquet"); }
        public void OnPopulateGolfOuting() { PopulateEvents("GolfOuting"); }
        public void OnPopulateGolfLeague() { PopulateEvents("GolfLeague"); }
        public void OnPopulateActivityOuting() { PopulateEvents("ActivityOuting"); }
        public void OnPopulateActivityLeague() { PopulateEvents("ActivityLeague"); }

        /// <summary>
        /// Shows the events of the given type for the range loaded last.
        /// </summary>
        private void PopulateEvents(string eventType)
        {
            selectedEventType = eventType;
            LoadCalendarEventsByDate(loadedStartDate, loadedEndDate);
        }

        /// <summary>
        /// Replaces the calendar's appointments with the events of the selected type between the
        /// two dates.
        /// </summary>
        public void LoadCalendarEventsByDate(DateTime startDate, DateTime endDate)
        {
            // Stored before the request, so a type switch or delete made while this load runs
            // reuses this range.
            loadedStartDate = startDate;
            loadedEndDate = endDate;
            IsBusy = true;
            // Dates are sent as yyyy-MM-dd, so any time of day on startDate or endDate is dropped
            // from the request.
            POSDataAccess.GetCalendarEvents(ApplicationData.Instance.SelectedCourse.Club.ClubId, startDate.ToString("yyyy-MM-dd"), endDate.ToString("yyyy-MM-dd"), selectedEventType, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode != HttpStatusCode.OK)
                {
                    IsBusy = false;
                    MessageBox.Show("Something went wrong");
                    return;
                }
                BanquetEventResponse response = JsonConvert.DeserializeObject<BanquetEventResponse>(xx.Content);
                // Building is queued on the application dispatcher, so the new collection is
                // created and assigned on the UI thread.
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    // A fresh collection replaces the old one at the end, so appointments of the
                    // previous type or range never mix with these.
                    var events = new ObservableCollection<CustomCalendarEvent>();
                    // A Status other than 1, or a missing Record or Events list, leaves the
                    // collection empty and so clears the calendar.
                    if (response.Status == 1 && response.Record != null && response.Record.Events != null)
                    {
                        foreach (BanquetEvent banquetEvent in response.Record.Events)
                        {
                            // A missing date falls back to the range start and a missing time
                            // counts as midnight; StartDate null with StartTime 09:00 gives the
                            // range's first day at 09:00.
                            DateTime start = (banquetEvent.StartDate ?? startDate).Date + (banquetEvent.StartTime ?? TimeSpan.Zero);
                            // The end date falls back to the event's StartDate, then to the range
                            // start; with EndDate and EndTime both null the event ends at midnight
                            // of its start day.
                            DateTime end = (banquetEvent.EndDate ?? banquetEvent.StartDate ?? startDate).Date + (banquetEvent.EndTime ?? TimeSpan.Zero);
                            // An end not after the start becomes one hour: start 09:00 with no
                            // EndTime gives end 00:00 that day, before the start, so End is 10:00;
                            // Title also fills the Appointment's Subject.
                            events.Add(new CustomCalendarEvent
                            {
                                EventId = banquetEvent.ID,
                                Type = banquetEvent.Type,
                                Title = banquetEvent.Title,
                                Subject = banquetEvent.Title,
                                Start = start,
                                End = end > start ? end : start.AddHours(1)
                            });
                        }
                    }
                    // Set through the property, so the change notification for CalendarEvents is
                    // raised.
                    CalendarEvents = events;
                    IsBusy = false;
                }));
            });
        }

        /// <summary>
        /// Deletes the calendar event after confirmation and reloads the calendar.
        /// </summary>
        private void OnDeleteEvent(object obj)
        {
            // Anything other than a CustomCalendarEvent, or any answer but Yes, ends here with
            // nothing sent.
            CustomCalendarEvent calendarEvent = obj as CustomCalendarEvent;
            if (calendarEvent == null || MessageBox.Show("Are you sure, you want to Delete '" + calendarEvent.Title + "' ?", "Delete Confirmation", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return;
            IsBusy = true;
            POSDataAccess.DeleteCalendarEvent(calendarEvent.EventId, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                // IsBusy is cleared before the reload, which sets it again itself.
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        // Shows the Message field of the server's JSON reply; when it is absent
                        // the null-conditional passes null.
                        AlertManager.ShowAlert(JObject.Parse(xx.Content).SelectToken("Message")?.ToString());
                        // Repeats the last stored range and type, so the deleted event drops off
                        // the calendar once the server no longer returns it.
                        LoadCalendarEventsByDate(loadedStartDate, loadedEndDate);
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });
        }
    }
}
