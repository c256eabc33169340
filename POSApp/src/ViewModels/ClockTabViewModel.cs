/*
 * Tracks one employee's clock-in state on the server. The constructor loads today's entries at
 * once. Clock in and clock out post an entry, and on success they reload today's entries and
 * restart the logged-hours list from page one. Logged hours and time cards are paged separately,
 * each with its own counters and 20 rows per request, and each page is appended as it arrives.
 * Server callbacks apply their updates to collections and properties through the dispatcher.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Backs the clock-in tab of one employee: today's entries with the server clock, the clock
    /// in and clock out actions, the logged hours and the time cards, both paged.
    /// </summary>
    [Export(typeof(ClockTabViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ClockTabViewModel : ViewModelBase
    {
        /// <summary>
        /// Page size used by both the logged-hours list and the time-card list.
        /// </summary>
        private const int PageSize = 20;
        private readonly ClockTabPopup clockTabPopup;

        public CourseUser AdminUser { get; set; }

        public ObservableCollection<ClockTab> EntryOfTheDay { get; set; } = new ObservableCollection<ClockTab>();

        public ObservableCollection<ClockTab> LogHours { get; set; } = new ObservableCollection<ClockTab>();

        public ObservableCollection<ClockTab> TimeCards { get; set; } = new ObservableCollection<ClockTab>();

        public ClockTab LastTimeLogEntry
        {
            get { return GetPropertyValue<ClockTab>(); }
            // IsClockedIn has no storage of its own, so its change notice is raised here whenever
            // the last entry changes.
            set { SetPropertyValue(value); RaisePropertyChanged("IsClockedIn"); }
        }

        /// <summary>
        /// Clocked in means there is a last entry and its ClockOutTime is null or empty.
        /// </summary>
        public bool IsClockedIn => LastTimeLogEntry != null && string.IsNullOrEmpty(LastTimeLogEntry.ClockOutTime);

        public TimeSpan TotalTimeSpent
        {
            get { return GetPropertyValue<TimeSpan>(); }
            set { SetPropertyValue(value); }
        }

        public string Comment
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Server time of the last reply, and the local time it arrived; the window adds the local
        /// time elapsed since to show a running clock.
        /// </summary>
        public DateTime ServerClockTimer { get; set; } = DateTime.MinValue;

        public DateTime LocaltimeAPI { get; set; }

        /// <summary>
        /// Page counters for LogHours. Page 0 means nothing is loaded yet, so the next request asks
        /// for page 1.
        /// </summary>
        public int CurrentPage { get; set; }

        public int TotalPages { get; set; } = 1;

        /// <summary>
        /// Page counters for TimeCards, kept apart from those of LogHours.
        /// </summary>
        public int CurrentPage1 { get; set; }

        public int TotalPages1 { get; set; } = 1;

        /// <summary>
        /// Set after a successful clock action, just before the logged-hours list reloads from its
        /// first page.
        /// </summary>
        public bool ShouldScrollToTop { get; set; }

        public bool IsBusy
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public ICommand ClockInCommand { get; set; }

        public ICommand ClockOutCommand { get; set; }

        public ClockTabViewModel(ClockTabPopup clockTabPopup, CourseUser adminUser)
        {
            this.clockTabPopup = clockTabPopup;
            AdminUser = adminUser;
            ClockInCommand = new DelegateCommand(ClockIn);
            ClockOutCommand = new DelegateCommand(ClockOut);
            // The load starts inside the constructor, so AdminUser must be set before it, as it is
            // on the line above.
            LoadEntriesOfTheDay();
        }

        /// <summary>
        /// Read on every use, so a change of the selected course is picked up by the next request.
        /// </summary>
        private long? ClubId => ApplicationData.Instance.SelectedCourse.Club.ClubId;

        public void LoadEntriesOfTheDay()
        {
            IsBusy = true;
            POSDataAccess.GetLogLast(AdminUser.ID, ClubId, x =>
            {
                // Cleared before any status check, so the busy flag ends for every reply,
                // including a 401 or a failed one.
                IsBusy = false;
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (x.StatusCode != HttpStatusCode.OK)
                {
                    return;
                }
                var response = JsonConvert.DeserializeObject<ClockTabResponseBody>(x.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The server clock and the local arrival time are stored together, even when
                    // Status is not 1, so the running clock stays in step.
                    ServerClockTimer = response.ClockTimer;
                    LocaltimeAPI = DateTime.Now;
                    if (response.Status == 1 && response.Record != null)
                    {
                        // Today's list is replaced as a whole; a null list from the server leaves
                        // it empty.
                        EntryOfTheDay.Clear();
                        foreach (var entry in response.Record.EntryOfTheDay ?? new ObservableCollection<ClockTab>())
                        {
                            EntryOfTheDay.Add(entry);
                        }
                        LastTimeLogEntry = response.Record.LastTimeLogEntry;
                        TotalTimeSpent = response.Record.TotalTimeSpent;
                    }
                }));
            });
        }

        private void ClockIn()
        {
            var body = new { AdminUserId = AdminUser.ID, ClubId = ClubId, ClockInSource = "POS", Comment = Comment };
            POSDataAccess.SaveLogEntry(body, ClockResponse);
        }

        private void ClockOut()
        {
            // Clocking out needs an open entry, and its Id names the entry to close.
            if (!IsClockedIn)
            {
                AlertManager.ShowAlert("Not clocked in");
                return;
            }
            var body = new { Id = LastTimeLogEntry.Id, AdminUserId = AdminUser.ID, ClubId = ClubId, ClockOutSource = "POS", Comment = Comment };
            POSDataAccess.UpdateLogEntry(body, ClockResponse);
        }

        private void ClockResponse(RestSharp.IRestResponse x)
        {
            if (x.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                return;
            }
            // Bodies of non-OK replies are not parsed; a null response falls through to the
            // fallback alert below.
            var response = x.StatusCode == HttpStatusCode.OK ? JsonConvert.DeserializeObject<ClockTabResponseBody>(x.Content) : null;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // A failed save keeps Comment, so the user can try again without typing it again.
                if (response?.Status != 1)
                {
                    AlertManager.ShowAlert(response?.Message ?? "Clock entry not saved");
                    return;
                }
                Comment = null;
                LoadEntriesOfTheDay();
                // The paging is reset before NextPageCommandHandler, so its CurrentPage + 1 asks
                // for page 1 (0 + 1) into the emptied list.
                CurrentPage = 0;
                TotalPages = 1;
                LogHours.Clear();
                ShouldScrollToTop = true;
                NextPageCommandHandler();
            }));
        }

        /// <summary>
        /// Loads the next page of the employee's logged hours.
        /// </summary>
        public void NextPageCommandHandler()
        {
            // Asks for CurrentPage + 1; after page 2 has loaded it asks for page 3. It does not
            // check TotalPages, so callers decide when to ask for more.
            POSDataAccess.GetUsersLogTime(AdminUser.ID, CurrentPage + 1, PageSize, ClubId, x =>
            {
                // Replies that are not OK are ignored, and the list and counters stay unchanged.
                if (x.StatusCode != HttpStatusCode.OK)
                {
                    return;
                }
                var response = JsonConvert.DeserializeObject<ClockTabResponseBodyList>(x.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (response?.Record?.RecordlogList != null)
                    {
                        foreach (var entry in response.Record.RecordlogList)
                        {
                            LogHours.Add(entry);
                        }
                        // The counters come from the reply's Record, so the next call continues
                        // from the page the server actually returned.
                        CurrentPage = response.Record.Page;
                        TotalPages = response.Record.TotalPages;
                    }
                }));
            });
        }

        /// <summary>
        /// Loads the next page of the employee's time cards.
        /// </summary>
        public void GetNextPageTimeCard()
        {
            POSDataAccess.GetTimeCardListData(AdminUser.ID, CurrentPage1 + 1, PageSize, ClubId, x =>
            {
                if (x.StatusCode != HttpStatusCode.OK)
                {
                    return;
                }
                var response = JsonConvert.DeserializeObject<TimeCardsResponseBody>(x.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (response?.Record?.StatusApprovel != null)
                    {
                        foreach (var entry in response.Record.StatusApprovel)
                        {
                            TimeCards.Add(entry);
                        }
                        // For time cards, the page numbers are read from the top level of the
                        // reply, not from its Record.
                        CurrentPage1 = response.Page;
                        TotalPages1 = response.TotalPages;
                    }
                }));
            });
        }
    }
}
