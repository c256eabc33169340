/*
 * Backs the settings screen for online ordering, which covers the store-wide availability mode and
 * the list of availability windows. Windows come from the server, and each load splits them into
 * weekday rows (DayOfWeek set) and date-range rows (DayOfWeek null). New rows are added locally in
 * edit mode, and Save checks them against the other rows in the same list before posting them. A
 * successful save reloads both lists from the server. Server calls report through callbacks, and
 * collection changes are queued onto the WPF dispatcher, while the weekday lookup table and
 * settings live in the shared ApplicationData instance.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using Application = System.Windows.Application;
using MessageBox = System.Windows.Forms.MessageBox;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// With a non-shared creation policy the MEF container builds a new instance for each import,
    /// so each one reruns the constructor and rereads the current settings and user.
    /// </summary>
    [Export(typeof(OnlineOrderingViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class OnlineOrderingViewModel : ViewModelBase
    {
        /// <summary>
        /// Set to true just before each server call and cleared at the start of its callback,
        /// whatever the outcome.
        /// </summary>
        public bool IsBusy
        {
            get { return GetPropertyValue<bool>("IsBusy"); }
            set { SetPropertyValue<bool>(value, "IsBusy"); }
        }

        /// <summary>
        /// Rows whose DayOfWeek is not null. LoadDurations creates this collection, so the add and
        /// save commands for weekday rows depend on a load having run first.
        /// </summary>
        public ObservableCollection<OnlineOrderingAvailabilitySchedule> OnlineOrderingScheduleForDay
        {
            get { return GetPropertyValue<ObservableCollection<OnlineOrderingAvailabilitySchedule>>("OnlineOrderingScheduleForDay"); }
            set { SetPropertyValue<ObservableCollection<OnlineOrderingAvailabilitySchedule>>(value, "OnlineOrderingScheduleForDay"); }
        }
        /// <summary>
        /// Rows whose DayOfWeek is null, which are date-range windows. Like the weekday list, this
        /// collection is created only by LoadDurations.
        /// </summary>
        public ObservableCollection<OnlineOrderingAvailabilitySchedule> OnlineOrderingScheduleForDate
        {
            get { return GetPropertyValue<ObservableCollection<OnlineOrderingAvailabilitySchedule>>("OnlineOrderingScheduleForDate"); }
            set { SetPropertyValue<ObservableCollection<OnlineOrderingAvailabilitySchedule>>(value, "OnlineOrderingScheduleForDate"); }
        }
        private ObservableCollection<ScheduledaysOfWeek> listSelectedDays;

        public ObservableCollection<ScheduledaysOfWeek> ListSelectedDays
        {
            get { return listSelectedDays; }
            set
            {
                listSelectedDays = value;
                RaisePropertyChanged("ListSelectedDays");
            }
        }
        private string selectForDay;
        public string SelectForDay
        {
            get { return selectForDay; }
            set
            {
                selectForDay = value;
                RaisePropertyChanged("SelectForDay");
            }
        }
        /// <summary>
        /// Weekday name matched against the Days text of ApplicationData.Instance.ListSelectedDays
        /// to get a DayOfWeek id. EditDuration also sets it so the picker follows the row being
        /// edited.
        /// </summary>
        private string selectOrderDay;
        public string SelectOrderDay
        {
            get { return selectOrderDay; }
            set
            {
                selectOrderDay = value;
                RaisePropertyChanged("SelectOrderDay");
            }
        }
        /// <summary>
        /// Starts from the stored setting and holds one of the three strings from
        /// ListCurrentOnlineOrderingAvailability. CurrentOnlineModifierCommand sends it to the
        /// server.
        /// </summary>
        private string selectedCurrentOnlineOrdering;
        public string SelectedCurrentOnlineOrdering
        {
            get { return selectedCurrentOnlineOrdering; }
            set
            {
                selectedCurrentOnlineOrdering = value;
                RaisePropertyChanged("SelectedCurrentOnlineOrdering");
            }
        }
        private ObservableCollection<string> listCurrentOnlineOrderingAvailability;

        public ObservableCollection<string> ListCurrentOnlineOrderingAvailability
        {
            get { return listCurrentOnlineOrderingAvailability; }
            set
            {
                listCurrentOnlineOrderingAvailability = value;
                RaisePropertyChanged("ListCurrentOnlineOrderingAvailability");
            }
        }

        public ICommand OnLoadCommand { get; set; }

        public ICommand AddDurationCommand { get; set; }
        public ICommand SaveDurationCommand { get; }
        public ICommand EditDurationCommand { get; }
        public ICommand RemoveDurationCommand { get; }
        public ICommand CancelDurationCommand { get; }
        public ICommand AddDayDurationCommand { get; set; }
        public ICommand SaveDayDurationCommand { get; set; }
        /// <summary>
        /// Field initializers run before the constructor body, so the user id is read once per
        /// instance and later user changes are not seen here.
        /// </summary>
        long userId = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id);
        public ICommand CurrentOnlineModifierCommand { get; set; }

        /// <summary>
        /// The weekday table must be in place before any add or save looks up a day name. The
        /// schedule lists themselves are not fetched here but only when OnLoadCommand runs.
        /// </summary>
        public OnlineOrderingViewModel()
        {
            SelectedCurrentOnlineOrdering = ApplicationData.Instance.Settings.CurrentOnlineOrderingAvailability;
            ListOnlineOrdaring();
            ListOnlineOrder();
            OnLoadCommand = new DelegateCommand(LoadDurations);
            AddDurationCommand = new DelegateCommand(AddDuration);
            SaveDurationCommand = new DelegateCommand<OnlineOrderingAvailabilitySchedule>(SaveDuration);
            EditDurationCommand = new DelegateCommand<OnlineOrderingAvailabilitySchedule>(EditDuration);
            RemoveDurationCommand = new DelegateCommand<OnlineOrderingAvailabilitySchedule>(RemoveDuration);
            CancelDurationCommand = new DelegateCommand<OnlineOrderingAvailabilitySchedule>(CancelDuration);
            AddDayDurationCommand = new DelegateCommand(AddDayDuration);
            SaveDayDurationCommand = new DelegateCommand<OnlineOrderingAvailabilitySchedule>(SaveDayDuration);
            CurrentOnlineModifierCommand = new DelegateCommand(OnCurrentOnlineOrderingUpdate);

        }
        private void ListOnlineOrder()
        {
            ListCurrentOnlineOrderingAvailability = new ObservableCollection<string>()
            {
                "Follow Schedule",
                "On",
                "Off"
            };


        }
        /// <summary>
        /// Fills the shared table in ApplicationData, not this view model's ListSelectedDays
        /// property. Ids run 0 to 6 starting at Sunday, the same numbering as System.DayOfWeek.
        /// </summary>
        private void ListOnlineOrdaring()
        {
            ApplicationData.Instance.ListSelectedDays = new ObservableCollection<ScheduledaysOfWeek>()
            {
              new ScheduledaysOfWeek() { Id = 0, Days = "Sunday" },
              new ScheduledaysOfWeek() { Id = 1, Days = "Monday" },
              new ScheduledaysOfWeek() { Id = 2, Days = "Tuesday" },
              new ScheduledaysOfWeek() { Id = 3, Days = "Wednesday" },
              new ScheduledaysOfWeek() { Id = 4, Days = "Thursday" },
              new ScheduledaysOfWeek() { Id = 5, Days = "Friday" },
              new ScheduledaysOfWeek() { Id = 6, Days = "Saturday" }
            };
        }
        /// <summary>
        /// Fetches all windows for the selected club and rebuilds both lists from scratch. A non-OK
        /// status only clears the busy flag, leaving the current lists as they were.
        /// </summary>
        private void LoadDurations()
        {
            IsBusy = true;
            POSDataAccess.GetOnlineOrderingSchedule(ApplicationData.Instance.SelectedCourse.Club.ClubId,
                xx =>
                {
                    IsBusy = false;

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The new empty collections are assigned on the callback thread. The adds
                        // that fill them are queued to the UI thread with BeginInvoke and run
                        // later, weekday rows first.
                        OnlineOrderingScheduleForDay = new ObservableCollection<OnlineOrderingAvailabilitySchedule>();
                        OnlineOrderingScheduleForDate = new ObservableCollection<OnlineOrderingAvailabilitySchedule>();
                        OnlineOrderingAvailabilityResponse response = JsonConvert.DeserializeObject<OnlineOrderingAvailabilityResponse>(xx.Content);
                        // A status other than 1 stops the method after the alert, so both lists
                        // stay empty until the next successful load.
                        if (response.Status != 1)
                        {
                            AlertManager.ShowAlert(response.Message);

                            return;
                        }

                        RunOnMainThread(() =>
                        {

                            // A record with DayOfWeek set goes to the weekday list, and one with
                            // null goes to the date list. Each record therefore ends up in exactly
                            // one list.
                            response.Record.ToList().ForEach(item =>
                            {
                                if (item.DayOfWeek != null)
                                {
                                    OnlineOrderingScheduleForDay.Add(item);
                                }
                            });
                        });
                        RunOnMainThread(() =>
                        {

                            response.Record.ToList().ForEach(item =>
                            {
                                if (item.DayOfWeek == null)
                                {
                                    OnlineOrderingScheduleForDate.Add(item);
                                }
                            });
                        });



                    }
                });
        }
        /// <summary>
        /// Appends an editable row spanning today only, from 06:00 to 19:00. No ID is assigned, and
        /// SaveDuration later sets DayOfWeek to null before sending the row.
        /// </summary>
        private void AddDuration()
        {
            OnlineOrderingScheduleForDate.Add(new OnlineOrderingAvailabilitySchedule()
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                DayOfWeek = DateTime.Today.Day,
                StartMonth = DateTime.Today.Month,
                StartDay = DateTime.Today.Day,
                EndMonth = DateTime.Today.Month,
                EndDay = DateTime.Today.Day,
                StartTime = TimeSpan.FromHours(6),
                EndTime = TimeSpan.FromHours(19),
                CreatedAt = DateTime.UtcNow,
                UpdatedAt = DateTime.UtcNow,
                IsReadOnlyModeRow = false
            });

        }
        /// <summary>
        /// Days stays 0 (Sunday) when SelectOrderDay matches no entry, for example when it is null.
        /// If SelectOrderDay is "Wednesday", the loop sets Days to 3.
        /// </summary>
        private void AddDayDuration()
        {
            int Days = 0;
            foreach (var item in ApplicationData.Instance.ListSelectedDays)
            {
                if (SelectOrderDay == item.Days)
                {
                    Days = item.Id;
                }
            }

            OnlineOrderingScheduleForDay.Add(new OnlineOrderingAvailabilitySchedule()
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                StartTime = TimeSpan.FromHours(6),
                EndTime = TimeSpan.FromHours(19),
                CreatedAt = DateTime.UtcNow,
                UpdatedAt = DateTime.UtcNow,
                IsReadOnlyModeRow = false,
                 DayOfWeek = Days
            });
        }
        /// <summary>
        /// Backup is taken before unlocking the row so that CancelDuration can restore the saved
        /// values with Reset.
        /// </summary>
        private void EditDuration(OnlineOrderingAvailabilitySchedule item)
        {
            if (item.Daytextofweek != null)
            {
                SelectOrderDay = item.Daytextofweek;
            }
            item.Backup();
            item.IsReadOnlyModeRow = false;
        }
        /// <summary>
        /// A row with a positive ID already exists on the server, so it is reverted and locked
        /// again. Any other row was only ever local and is dropped. Removing from both lists is
        /// harmless because Remove on a list that lacks the item does nothing.
        /// </summary>
        private void CancelDuration(OnlineOrderingAvailabilitySchedule item)
        {

            if (item.ID > 0)
            {
                item.Reset();
                item.IsReadOnlyModeRow = true;
            }
            else
            {
                OnlineOrderingScheduleForDay.Remove(item);
                OnlineOrderingScheduleForDate.Remove(item);
            }

        }

        /// <summary>
        /// The checks run in order, and the first one that fails shows its message and returns. The
        /// server is called only after every check passes.
        /// </summary>
        private void SaveDuration(OnlineOrderingAvailabilitySchedule item)
        {
            if (item.StartDate == null)
            {
                MessageBox.Show("Please select Start Date");
                return;
            }
            else if (item.EndDate == null)
            {
                MessageBox.Show("Please select End Date");
                return;
            }
            else if (item.EndDate < item.StartDate)
            {
                AlertManager.ShowAlert("Start Date can't be greater than End date");
                return;
            }
            else if (item.StartTime == null)
            {
                MessageBox.Show("Please select Start Time");
                return;
            }
            else if (item.EndTime == null)
            {
                MessageBox.Show("Please select End Time");
                return;
            }
            else if (item.EndTime <= item.StartTime)
            {
                MessageBox.Show("End Time should be greater than Start Time");
                return;
            }
            // A date window is rejected only when its dates touch an existing date window and its
            // times overlap too. The time test uses strict comparisons, so two windows that only meet
            // at an edge pass: 06:00–12:00 next to 12:00–19:00 on the same dates is accepted. The
            // ID exclusion applies to the whole test, so an edited row does not match itself.
            if (OnlineOrderingScheduleForDate.Any(p => p.ID != item.ID &&
                p.StartDate <= item.EndDate && p.EndDate >= item.StartDate &&
                p.StartTime < item.EndTime && p.EndTime > item.StartTime))
            {
                MessageBox.Show("The selected Date and Time range already exists"); return;
            }

            // Clearing DayOfWeek makes the server and the next load treat this row as a date-range
            // window.
            item.UpdatedAt = DateTime.UtcNow;
            item.CreatedAt = DateTime.UtcNow;
            item.DayOfWeek =null;


            IsBusy = true;
            // On OK with Status 1, the row is locked and takes the server's ID, so a new row now
            // counts as saved. The row is then replaced anyway by the reload that follows. An HTTP
            // status other than OK only clears the busy flag.
            POSDataAccess.UpdateOnlineOrderingSchedule(item,
               xx =>
               {
                   IsBusy = false;
                   if (xx.StatusCode == HttpStatusCode.OK)
                   {
                       UpdateOnlineOrderingAvailabilityResponse response = JsonConvert.DeserializeObject<UpdateOnlineOrderingAvailabilityResponse>(xx.Content);
                       if (response.Status != 1)
                       {
                           AlertManager.ShowAlert(response.Message);
                           return;
                       }

                       item.IsReadOnlyModeRow = true;
                       item.ID = response.Record.ID;
                       LoadDurations();
                       AlertManager.ShowAlert(response.Message);
                   }
               });
        }
        /// <summary>
        /// If SelectOrderDay matches a day name, that day's id overwrites the row's DayOfWeek.
        /// Otherwise the row keeps the value it already had.
        /// </summary>
        private void SaveDayDuration(OnlineOrderingAvailabilitySchedule item)
        {
            foreach (var ite in ApplicationData.Instance.ListSelectedDays)
            {
                if (SelectOrderDay == ite.Days)
                {
                    item.DayOfWeek = ite.Id;
                }
            }
            // Weekday rows must carry no dates, because a row with dates would be read back as a
            // date-range window.
            if (item.DayOfWeek != null)
            {
                if(item.StartDate != null)
                {
                    MessageBox.Show("Start Date Should be null");
                    return;
                }
                else if (item.EndDate != null)
                {
                    MessageBox.Show("End Date Should be null");
                    return;
                }
            }

            if (item.StartTime == null)
            {
                MessageBox.Show("Please select Start Time");
                return;
            }
            else if (item.EndTime == null)
            {
                MessageBox.Show("Please select End Time");
                return;
            }
            else if (item.EndTime <= item.StartTime)
            {
                MessageBox.Show("End Time should be greater than Start Time");
                return;
            }
            else if (OnlineOrderingScheduleForDay.Any(p => p.DayOfWeek == item.DayOfWeek && p.ID != item.ID &&
                p.StartTime < item.EndTime && p.EndTime > item.StartTime))
            {
                MessageBox.Show("The selected Time range already exists"); return;
            }
            item.UpdatedAt = DateTime.UtcNow;
            item.UpdatedAt = DateTime.UtcNow;
            IsBusy = true;
            POSDataAccess.UpdateOnlineOrderingSchedule(item,
               xx =>
               {
                   IsBusy = false;
                   if (xx.StatusCode == HttpStatusCode.OK)
                   {
                       UpdateOnlineOrderingAvailabilityResponse response = JsonConvert.DeserializeObject<UpdateOnlineOrderingAvailabilityResponse>(xx.Content);
                       if (response.Status != 1)
                       {
                           AlertManager.ShowAlert(response.Message);
                           return;
                       }

                       item.IsReadOnlyModeRow = true;
                       item.ID = response.Record.ID;
                       // The weekday comes back from the server and is copied onto the row before
                       // the reload replaces both lists.
                       item.DayOfWeek = response.Record.DayOfWeek;
                       LoadDurations();
                       AlertManager.ShowAlert(response.Message);
                   }
               });
        }
        /// <summary>
        /// Runs only after the user confirms in a Yes/No dialog. On success the row is removed from
        /// both lists on the UI thread. A 401 response logs the user out, and any other non-OK
        /// status shows the generic error handler.
        /// </summary>
        private void RemoveDuration(OnlineOrderingAvailabilitySchedule item)
        {
            if (MessageBox.Show("Are you sure, you want to remove the Schedule? ", "Delete Confirmation", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                IsBusy = true;
                POSDataAccess.DeleteOnlineOrderingSchedule(item.ID,
                   xx =>
                   {
                       IsBusy = false;
                       if (xx.StatusCode == HttpStatusCode.OK)
                       {
                           ObjectResponseBody response = JsonConvert.DeserializeObject<ObjectResponseBody>(xx.Content);
                           // When Status is not 1, the row stays in its list and only the server's
                           // message is shown.
                           if (response.Status != 1)
                           {
                               AlertManager.ShowAlert(response.Message);
                               return;
                           }
                           AlertManager.ShowAlert(response.Message);

                           RunOnMainThread(() =>
                           {
                               OnlineOrderingScheduleForDay.Remove(item);
                           });
                           RunOnMainThread(() =>
                           {
                               OnlineOrderingScheduleForDate.Remove(item);
                           });

                       }
                       else if (xx.StatusCode == HttpStatusCode.Unauthorized)
                       {
                           LogoutonUnAuthorizedAccess();
                       }
                       else
                       {
                           HandleUnprocessableResponseErrorMessage(true);
                       }
                   });
            }
        }
        /// <summary>
        /// Sends the club, the user id captured at construction and the selected mode string as an
        /// anonymous object.
        /// </summary>
        private void OnCurrentOnlineOrderingUpdate()

        {
            var requestBody = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                LoggedInUserId = userId,
                CurrentOnlineOrderingAvailability = SelectedCurrentOnlineOrdering.ToString()
            };

            UpdateAppSettings(requestBody);
        }
        /// <summary>
        /// Shows the server's message for every OK response, but updates the stored setting only
        /// when Status is 1 and a Record is present. A non-OK status clears the busy flag on the
        /// callback thread and hands off to the shared error handler.
        /// </summary>
        private void UpdateAppSettings(object requestBody)
        {
            IsBusy = true;
            POSDataAccess.SaveAppSettings(requestBody, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {

                    // The response is handled on the UI thread. If the HTTP status is anything
                    // other than OK, the busy flag is also cleared and an error is shown.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        JObject json = JObject.Parse(xx.Content);
                        // Message and Status are read as raw tokens before any typed
                        // deserialization, so the alert appears even if the Record cannot be used.
                        string message = json.SelectToken("Message").Value<JValue>().ToString();
                        Int64 status = Int64.Parse(json.SelectToken("Status").Value<JValue>().ToString());
                        AlertManager.ShowAlert(message);

                        if (status == 1)
                        {
                            RegisterSettingsResponseBody response = JsonConvert.DeserializeObject<RegisterSettingsResponseBody>(xx.Content);

                            if (response.Record != null)
                            {
                                SaveUpdatedSettings(response.Record);
                            }
                        }
                    }));
                }
                else
                {
                    IsBusy = false;
                    HandleUnprocessableResponseErrorMessage(true);
                }
            });
        }
        /// <summary>
        /// Copies only the availability mode into the shared settings. Any instance built later
        /// reads this value in its constructor.
        /// </summary>
        private void SaveUpdatedSettings(RegisterSettingsResponse response)
        {


            ApplicationData.Instance.Settings.CurrentOnlineOrderingAvailability = response.CurrentOnlineOrderingAvailability;



        }
        /// <summary>
        /// BeginInvoke queues the action and returns at once. Actions queued from the same thread
        /// at the same priority run in the order they were queued.
        /// </summary>
        void RunOnMainThread(Action action)
        {

            Application.Current.Dispatcher.BeginInvoke(action);
        }
    }
}
