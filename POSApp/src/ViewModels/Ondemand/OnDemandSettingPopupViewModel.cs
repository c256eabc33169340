/*
 * Backs a popup that edits on-demand ordering availability for delivery and pickup, along with a
 * few related app settings. Each order type has two kinds of schedule rows. Date rows carry a
 * start and end date, and their DayOfWeek is null. Weekday rows carry a DayOfWeek from 0 (Sunday)
 * to 6 (Saturday). OnDemandConfiguration loads every row from the server and sorts it into one of
 * four collections by that null check. Rows go through an add, edit, save or cancel, and remove
 * cycle, and IsReadOnlyModeRow marks whether a row is being edited. Every successful row save
 * reloads all four collections. Mode and flag changes go through UpdateAppSettings, which writes
 * the returned ordering modes into the shared ApplicationData settings.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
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
using POSApp.Helpers;

namespace POSApp.ViewModels.Ondemand
{
    /// <summary>
    /// Exported to MEF under its own type. The constructor reads the shared settings and starts a
    /// server load of the schedules, so creating an instance does more than set fields.
    /// </summary>
    [Export(typeof(OnDemandSettingPopupViewModel))]
    public class OnDemandSettingPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// MEF fills property imports only after the constructor has returned, so the constructor
        /// cannot use these two.
        /// </summary>
        [Import] public IRegionManager RegionManager { get; set; }
        [Import] public IServiceLocator ServiceLocator { get; set; }

        public ICommand ViewLoadedCommand { get; set; }

        public ICommand EnableOnDemandCommand { get; set; }

        public ICommand AddDurationCommand { get; set; }
        public ICommand CurrentOnlineModifierCommand { get; set; }

        public ICommand OnLoadCommand { get; set; }

        /// <summary>
        /// Row-level commands such as this one are
        /// DelegateCommand&lt;OnDemandAvailabilitySchedule&gt;, so the view must pass the row as
        /// the command parameter. Only the edit handlers accept a null row.
        /// </summary>
        public ICommand SaveDurationCommand { get; }

        public ICommand EditDurationCommand { get; }

        public ICommand RemoveDurationCommand { get; }

        public ICommand CancelDurationCommand { get; }

        public ICommand AddDayDurationCommand { get; set; }

        public ICommand SaveDayDurationCommand { get; set; }

        public ICommand CurrentOnDemandCommand { get; set; }

        public ICommand PickUpOnDemandCommand { get; set; }

        public ICommand AddPickUpDayDurationCommand { get; set; }

        public ICommand AddPickUpDurationCommand { get; set; }

        public ICommand PickUpSaveDurationCommand { get; }

        public ICommand PickUpEditDurationCommand { get; }
        public ICommand PickUpRemoveDurationCommand { get; }

        public ICommand PickUpCancelDurationCommand { get; }

        public ICommand PickUpSaveDayDurationCommand { get; }

        public ICommand SaveSettingsCommand { get; set; }

        #region HARDCODED TEXT
        /// <summary>
        /// Tag written into OrderType whenever a delivery row is saved or edited, so each row
        /// carries the order type of the collection it belongs to. PickUp below is the pickup
        /// counterpart.
        /// </summary>
        public static string Delivery { get; } = "Delivery";

        public static string PickUp { get; } = "PickUp";
        #endregion

        #region Private Variables
        private bool _IsEnableOnDemand;
        private bool _isPickupSelected;

        private bool isBusy = false;

        private ObservableCollection<string> listCurrentOnDemandAvailability;

        private long userId;

        private string selectedPickUpOnDemand;

        private string selectedCurrentOnDemand;

        private string selectOrderDay;
        #endregion


        #region Public Properties
        public AppSettingsInfo Settings { get; set; }

        public bool IsEnableOnDemand
        {
            get => _IsEnableOnDemand;
            set
            {
                _IsEnableOnDemand = value;
                RaisePropertyChanged("IsEnableOnDemand");
            }
        }
        public bool IsPickupSelected
        {
            get => _isPickupSelected;
            set
            {
                _isPickupSelected = value;
                RaisePropertyChanged("IsPickupSelected");
            }
        }

        private string orderCancellationTime { get; set; }
        /// <summary>
        /// Auto-cancellation time as text, in the form the server returns it. OnDemandConfiguration
        /// and the app-settings get and save calls all fill it, and UpdateOrderCancellationTime
        /// refuses a null or empty value before sending.
        /// </summary>
        public string OrderCancellationTime
        {
            get => orderCancellationTime;
            set
            {
                orderCancellationTime = value;
                RaisePropertyChanged(nameof(OrderCancellationTime));
            }
        }

        /// <summary>
        /// Set to true before most server calls and cleared in their callbacks, either directly or
        /// inside a dispatcher action depending on the path taken.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// Filled by ListOnlineOrder with three mode strings. The selected string is sent to the
        /// server unchanged.
        /// </summary>
        public ObservableCollection<string> ListCurrentOnDemandAvailability
        {
            get
            {
                return listCurrentOnDemandAvailability;
            }
            set
            {
                listCurrentOnDemandAvailability = value;
                RaisePropertyChanged("ListCurrentOnDemandAvailability");
            }
        }
        /// <summary>
        /// Pickup ordering mode. It is seeded from Settings.PickUpOnDemandOrdering and sent by
        /// PickUpOnDemandCommand together with the active flag.
        /// </summary>
        public string SelectedPickUpOnDemand
        {
            get { return selectedPickUpOnDemand; }
            set
            {
                selectedPickUpOnDemand = value;
                RaisePropertyChanged("SelectedPickUpOnDemand");

            }
        }

        /// <summary>
        /// Delivery weekday rows, meaning those whose DayOfWeek is not null. OnDemandConfiguration
        /// replaces this collection with a new instance on every successful load, so code must read
        /// the property again rather than keep an older reference.
        /// </summary>
        public ObservableCollection<OnDemandAvailabilitySchedule> OnDemandDeliveryScheduleForDay
        {
            get
            {
                return GetPropertyValue<ObservableCollection<OnDemandAvailabilitySchedule>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }
        /// <summary>
        /// Pickup weekday rows, meaning those whose DayOfWeek is not null. Like the delivery
        /// collection, it is replaced with a new instance on each successful load.
        /// </summary>
        public ObservableCollection<OnDemandAvailabilitySchedule> OnDemandpickupScheduleForDay
        {
            get
            {
                return GetPropertyValue<ObservableCollection<OnDemandAvailabilitySchedule>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// Delivery ordering mode, seeded from Settings.OnDemandOrdering. CurrentOnDemandCommand
        /// sends it together with the active flag, and CurrentOnlineModifierCommand sends it alone.
        /// </summary>
        public string SelectedCurrentOnDemand
        {
            get { return selectedCurrentOnDemand; }
            set
            {
                selectedCurrentOnDemand = value;
                RaisePropertyChanged("SelectedCurrentOnDemand");

            }
        }

        /// <summary>
        /// Delivery date-range rows, meaning those whose DayOfWeek is null. The date save handler
        /// clears DayOfWeek, so a saved row lands back in this collection on the next load.
        /// </summary>
        public ObservableCollection<OnDemandAvailabilitySchedule> OnDemandDeliveryScheduleForDate
        {
            get
            {
                return GetPropertyValue<ObservableCollection<OnDemandAvailabilitySchedule>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }
        /// <summary>
        /// Pickup date-range rows, meaning those whose DayOfWeek is null. They are sorted here on
        /// each load in the same way as the delivery date rows.
        /// </summary>
        public ObservableCollection<OnDemandAvailabilitySchedule> OnDemandpickupScheduleForDate
        {
            get
            {
                return GetPropertyValue<ObservableCollection<OnDemandAvailabilitySchedule>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// Weekday name chosen in the view, matched against ListSelectedDay.Days by exact string
        /// comparison. One value serves every weekday row of both order types. The edit handlers
        /// set it from a row's Daytextofweek, and the add and save handlers read it to fill
        /// DayOfWeek. Editing one row therefore changes the day that a later save of another row
        /// uses.
        /// </summary>
        public string SelectOrderDay
        {
            get { return selectOrderDay; }
            set
            {
                selectOrderDay = value;
                RaisePropertyChanged("SelectOrderDay");
            }
        }
        #endregion
        /// <summary>
        /// Wires the commands, seeds the bound values from the shared settings, fills the mode list
        /// and the weekday list, and then starts the schedule load. The weekday list must exist
        /// before any weekday row is added or saved, because those handlers look up SelectOrderDay
        /// in it.
        /// </summary>
        public OnDemandSettingPopupViewModel()
        {
            EnableOnDemandCommand = new DelegateCommand(EnableOnDemand);
            CurrentOnDemandCommand = new DelegateCommand(DeliveryOnDemandAvailability);
            PickUpOnDemandCommand = new DelegateCommand(PickUpOnDemandAvailability);
            AddDurationCommand = new DelegateCommand(DeliveryAddDuration);
            SaveDurationCommand = new DelegateCommand<OnDemandAvailabilitySchedule>(DeliverySaveDuration);
            EditDurationCommand = new DelegateCommand<OnDemandAvailabilitySchedule>(DeliveryEditDuration);
            RemoveDurationCommand = new DelegateCommand<OnDemandAvailabilitySchedule>(DeliveryRemoveDuration);
            CancelDurationCommand = new DelegateCommand<OnDemandAvailabilitySchedule>(DeliveryCancelDuration);
            AddDayDurationCommand = new DelegateCommand(DeliveryAddDayDuration);
            SaveDayDurationCommand = new DelegateCommand<OnDemandAvailabilitySchedule>(DeliverySaveDayDuration);

            PickUpSaveDayDurationCommand = new DelegateCommand<OnDemandAvailabilitySchedule>(PickUpSaveDayDuration);

            CurrentOnlineModifierCommand = new DelegateCommand(OnCurrentOnDemandUpdate);

            // Saves only the order cancellation time. The ordering modes and the active flag have
            // their own commands.
            SaveSettingsCommand = new DelegateCommand(UpdateOrderCancellationTime);

            AddPickUpDurationCommand = new DelegateCommand(PickUpDuration);
            AddPickUpDayDurationCommand = new DelegateCommand(PickUpDayDuration);
            PickUpSaveDurationCommand = new DelegateCommand<OnDemandAvailabilitySchedule>(PickUpSaveDuration);
            PickUpEditDurationCommand = new DelegateCommand<OnDemandAvailabilitySchedule>(PickUpEditDuration);
            PickUpRemoveDurationCommand = new DelegateCommand<OnDemandAvailabilitySchedule>(PickupRemoveDuration);
            PickUpCancelDurationCommand = new DelegateCommand<OnDemandAvailabilitySchedule>(pickupCancelDuration);
            Settings = ApplicationData.Instance.Settings;

            IsEnableOnDemand = Convert.ToBoolean(Settings.EnableOnDemand);

            SelectedCurrentOnDemand = ApplicationData.Instance.Settings.OnDemandOrdering;
            SelectedPickUpOnDemand = ApplicationData.Instance.Settings.PickUpOnDemandOrdering;
            ListOnlineOrder();

            ListOnlineOrdaring();
            // The load is asynchronous. Until its response fills the four collections, the add
            // handlers create a collection themselves whenever they find it null.
            OnDemandConfiguration();
        }

        /// <summary>
        /// Writes the weekday list into the shared ApplicationData, replacing any earlier list. The
        /// Ids follow System.DayOfWeek numbering. For example, (int)DateTime.Today.DayOfWeek on a
        /// Wednesday is 3, which matches the Wednesday entry.
        /// </summary>
        private void ListOnlineOrdaring()
        {
            ApplicationData.Instance.ListSelectedDay = new ObservableCollection<ScheduledaysOfWeeks> {
                new ScheduledaysOfWeeks() { Id = 0, Days = "Sunday" },
                new ScheduledaysOfWeeks() { Id = 1, Days = "Monday" },
                new ScheduledaysOfWeeks() { Id = 2, Days = "Tuesday" },
                new ScheduledaysOfWeeks() { Id = 3, Days = "Wednesday" },
                new ScheduledaysOfWeeks() { Id = 4, Days = "Thursday" },
                new ScheduledaysOfWeeks() { Id = 5, Days = "Friday" },
                new ScheduledaysOfWeeks() { Id = 6, Days = "Saturday" }
            };
        }

        /// <summary>
        /// Appends an editable delivery date row with defaults: today's month and day for both
        /// start and end, a time range of 06:00 to 19:00, and ClubId 0 when no course or club is
        /// selected. StartDate and EndDate are not set here, so the save handler refuses the row
        /// until the user picks both dates. DayOfWeek gets today's weekday number, but the save
        /// clears it to null.
        /// </summary>
        private void DeliveryAddDuration()
        {
            if (OnDemandDeliveryScheduleForDate == null)
            {
                OnDemandDeliveryScheduleForDate = new ObservableCollection<OnDemandAvailabilitySchedule>();
            }

            var onDemandAvailabilitySchedule = new OnDemandAvailabilitySchedule
            {
                ClubId = ApplicationData.Instance.SelectedCourse?.Club?.ClubId ?? 0,
                DayOfWeek = (int)DateTime.Today.DayOfWeek,
                StartMonth = DateTime.Today.Month,
                StartDay = DateTime.Today.Day,
                EndMonth = DateTime.Today.Month,
                EndDay = DateTime.Today.Day,
                StartTime = TimeSpan.FromHours(6),
                EndTime = TimeSpan.FromHours(19),
                CreatedAt = DateTime.UtcNow,
                UpdatedAt = DateTime.UtcNow,
                IsReadOnlyModeRow = false,
                OrderType = Delivery
            };

            // The row exists only locally until the save command succeeds. Cancelling it before
            // then removes it, because it has no positive ID.
            OnDemandDeliveryScheduleForDate.Add(onDemandAvailabilitySchedule);

        }

        /// <summary>
        /// Pickup counterpart of DeliveryAddDuration. It applies the same defaults, tags the row
        /// with OrderType PickUp and adds it to the pickup date collection.
        /// </summary>
        private void PickUpDuration()
        {
            if (OnDemandpickupScheduleForDate == null)
            {
                OnDemandpickupScheduleForDate = new ObservableCollection<OnDemandAvailabilitySchedule>();
            }
            var onDemandAvailabilitySchedule = new OnDemandAvailabilitySchedule
            {
                ClubId = ApplicationData.Instance.SelectedCourse?.Club?.ClubId ?? 0,
                DayOfWeek = (int)DateTime.Today.DayOfWeek,
                StartMonth = DateTime.Today.Month,
                StartDay = DateTime.Today.Day,
                EndMonth = DateTime.Today.Month,
                EndDay = DateTime.Today.Day,
                StartTime = TimeSpan.FromHours(6),
                EndTime = TimeSpan.FromHours(19),
                CreatedAt = DateTime.UtcNow,
                UpdatedAt = DateTime.UtcNow,
                IsReadOnlyModeRow = false,

                OrderType = PickUp
            };



            OnDemandpickupScheduleForDate.Add(onDemandAvailabilitySchedule);

        }

        /// <summary>
        /// Appends an editable delivery weekday row for the day named in SelectOrderDay. For
        /// example, "Tuesday" gives day 2. When nothing matches, including when SelectOrderDay is
        /// null, day stays 0 and the row is for Sunday. No dates are set, which the weekday save
        /// requires.
        /// </summary>
        private void DeliveryAddDayDuration()
        {
            if (OnDemandDeliveryScheduleForDay == null)
            {
                OnDemandDeliveryScheduleForDay = new ObservableCollection<OnDemandAvailabilitySchedule>();
            }
            int day = 0;
            foreach (var d in ApplicationData.Instance.ListSelectedDay)
            {
                if (SelectOrderDay == d.Days)
                {
                    day = d.Id;
                    break;
                }
            }

            var onDemandAvailabilitySchedule = new OnDemandAvailabilitySchedule
            {
                ClubId = ApplicationData.Instance.SelectedCourse?.Club?.ClubId ?? 0,
                StartTime = TimeSpan.FromHours(6),
                EndTime = TimeSpan.FromHours(19),
                CreatedAt = DateTime.UtcNow,
                UpdatedAt = DateTime.UtcNow,
                IsReadOnlyModeRow = false,
                DayOfWeek = day,
                OrderType = Delivery
            };

            OnDemandDeliveryScheduleForDay.Add(onDemandAvailabilitySchedule);

        }

        /// <summary>
        /// Pickup counterpart of DeliveryAddDayDuration, using the same SelectOrderDay lookup with
        /// its Sunday fallback.
        /// </summary>
        private void PickUpDayDuration()
        {
            if (OnDemandpickupScheduleForDay == null)
            {
                OnDemandpickupScheduleForDay = new ObservableCollection<OnDemandAvailabilitySchedule>();
            }
            int day = 0;
            foreach (var d in ApplicationData.Instance.ListSelectedDay)
            {
                if (SelectOrderDay == d.Days)
                {
                    day = d.Id;
                    break;
                }
            }
            var onDemandAvailabilitySchedule = new OnDemandAvailabilitySchedule
            {
                ClubId = ApplicationData.Instance.SelectedCourse?.Club?.ClubId ?? 0,
                StartTime = TimeSpan.FromHours(6),
                EndTime = TimeSpan.FromHours(19),
                CreatedAt = DateTime.UtcNow,
                UpdatedAt = DateTime.UtcNow,
                IsReadOnlyModeRow = false,
                DayOfWeek = day,

                OrderType = PickUp
            };

            OnDemandpickupScheduleForDay.Add(onDemandAvailabilitySchedule);
        }

        /// <summary>
        /// Validates and saves a delivery date row. The checks run in order and stop at the first
        /// failure: both dates present, end date not before start date, both times present, end
        /// time strictly after start time, and no overlap with another date row. Equal dates are
        /// allowed, so a single-day row passes, but 10:00 to 10:00 fails the time check.
        /// </summary>
        private void DeliverySaveDuration(OnDemandAvailabilitySchedule item)
        {
            item.OrderType = Delivery;
            if (item.StartDate == null)
            {
                System.Windows.Forms.MessageBox.Show("Please select Start Date");
                return;
            }

            if (item.EndDate == null)
            {
                System.Windows.Forms.MessageBox.Show("Please select End Date");
                return;
            }

            if (item.EndDate < item.StartDate)
            {
                AlertManager.ShowAlert("Start Date can't be greater than End date");
                return;
            }

            if (item.StartTime == null)
            {
                System.Windows.Forms.MessageBox.Show("Please select Start Time");
                return;
            }

            if (item.EndTime == null)
            {
                System.Windows.Forms.MessageBox.Show("Please select End Time");
                return;
            }

            if (item.EndTime <= item.StartTime)
            {
                System.Windows.Forms.MessageBox.Show("End Time should be greater than Start Time");
                return;
            }

            // Rejects the row when another row's date range and time range both overlap this
            // row's. Example: an existing row
            // runs 06:00 to 19:00 and a new row runs 08:00 to 10:00. Because 06:00 < 08:00 <
            // 19:00, the new row is rejected. Boundaries that only touch, such as 19:00 to 21:00
            // next to 06:00 to 19:00, are accepted.
            if (OnDemandDeliveryScheduleForDate.Any(p => p.ID != item.ID && p.StartDate <= item.EndDate && p.EndDate >= item.StartDate
                && p.StartTime < item.EndTime && p.EndTime > item.StartTime))
            {
                System.Windows.Forms.MessageBox.Show("The selected Date and Time range already exists");
                return;
            }

            item.UpdatedAt = DateTime.UtcNow;
            item.CreatedAt = DateTime.UtcNow;
            // Cleared so that OnDemandConfiguration classes the reloaded row as a date row. A
            // non-null value would move the row into the weekday collection.
            item.DayOfWeek = null;
            IsBusy = true;
            // On an OK response with Status 1, the row becomes read-only, takes the server's ID so
            // later edits and deletes address the stored record, and the whole configuration is
            // reloaded. Any other Status shows the server message and leaves the row editable. A
            // non-OK HTTP status only clears IsBusy.
            POSDataAccess.UpdateOnDemandSchedule(item, xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var result = JsonConvert.DeserializeObject<UpdateOnDemandAvailabilityResponse>(xx.Content);
                    if (result.Status != 1)
                    {
                        AlertManager.ShowAlert(result.Message);
                        return;
                    }
                    item.IsReadOnlyModeRow = true;
                    item.ID = result.Record.ID;
                    OnDemandConfiguration();
                    AlertManager.ShowAlert(result.Message);
                }
            });
        }
        /// <summary>
        /// Applies the same checks, date-row marking and save flow as DeliverySaveDuration, but to
        /// a pickup row.
        /// </summary>
        private void PickUpSaveDuration(OnDemandAvailabilitySchedule item)
        {
            item.OrderType = PickUp;
            if (item.StartDate == null)
            {
                System.Windows.Forms.MessageBox.Show("Please select Start Date");
                return;
            }

            if (item.EndDate == null)
            {
                System.Windows.Forms.MessageBox.Show("Please select End Date");
                return;
            }

            if (item.EndDate < item.StartDate)
            {
                AlertManager.ShowAlert("Start Date can't be greater than End date");
                return;
            }

            if (item.StartTime == null)
            {
                System.Windows.Forms.MessageBox.Show("Please select Start Time");
                return;
            }

            if (item.EndTime == null)
            {
                System.Windows.Forms.MessageBox.Show("Please select End Time");
                return;
            }

            if (item.EndTime <= item.StartTime)
            {
                System.Windows.Forms.MessageBox.Show("End Time should be greater than Start Time");
                return;
            }

            // Checks overlap against pickup date rows only, so a delivery row covering the same
            // dates and hours does not block this one. A row without a StartDate or EndDate never
            // matches, because a lifted comparison with null yields false.
            if (OnDemandpickupScheduleForDate.Any(p => p.ID != item.ID && p.StartDate <= item.EndDate && p.EndDate >= item.StartDate
                && p.StartTime < item.EndTime && p.EndTime > item.StartTime))
            {
                System.Windows.Forms.MessageBox.Show("The selected Date and Time range already exists");
                return;
            }

            item.UpdatedAt = DateTime.UtcNow;
            item.CreatedAt = DateTime.UtcNow;
            // Cleared for the same reason as in the delivery save: a null DayOfWeek keeps the row
            // in the pickup date collection after reload.
            item.DayOfWeek = null;
            IsBusy = true;
            POSDataAccess.UpdateOnDemandSchedule(item, xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var result = JsonConvert.DeserializeObject<UpdateOnDemandAvailabilityResponse>(xx.Content);

                    if (result.Status != 1)
                    {
                        AlertManager.ShowAlert(result.Message);
                        return;
                    }
                    item.IsReadOnlyModeRow = true;
                    item.ID = result.Record.ID;
                    OnDemandConfiguration();
                    AlertManager.ShowAlert(result.Message);
                }
            });
        }

        /// <summary>
        /// Asks for confirmation, then deletes by item.ID on the server and removes the row from
        /// the view only after Status 1 comes back. The row is removed from both the weekday and
        /// the date collection because this handler serves both. Remove on a collection that does
        /// not hold the row does nothing.
        /// </summary>
        private void DeliveryRemoveDuration(OnDemandAvailabilitySchedule item)
        {
            //show confirmation messege box
            //send remove call to server
            //remove from view only on success
            var confirmation = System.Windows.Forms.MessageBox.Show("Are you sure you want to remove the Schedule?", "Delete Confirmation", MessageBoxButtons.YesNo);
            if (confirmation == System.Windows.Forms.DialogResult.Yes)
            {
                IsBusy = true;
                // Unlike the save paths, this does not reload; the local collections are edited
                // directly. An HTTP status other than OK only clears IsBusy and shows nothing.
                POSDataAccess.DeleteOnDemandSchedule(item.ID, xx =>
                {
                    IsBusy = false;
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var result = JsonConvert.DeserializeObject<ObjectResponseBody>(xx.Content);

                        if (result == null)
                        {
                            AlertManager.ShowAlert("Null response received while deleting schedule.");
                            return;
                        }
                        if (result.Status != 1)
                        {
                            AlertManager.ShowAlert(result.Message);
                            return;
                        }
                        // The success message is shown before the removals run, because
                        // RunOnMainThread only queues them on the dispatcher.
                        AlertManager.ShowAlert(result.Message);

                        if (OnDemandDeliveryScheduleForDay != null)
                        {
                            RunOnMainThread(() =>
                            {
                                OnDemandDeliveryScheduleForDay.Remove(item);

                            });
                        }
                        else
                        {
                            AlertManager.ShowAlert("OnDemandDeliveryScheduleForDay collection is null.");
                        }


                        if (OnDemandDeliveryScheduleForDate != null)
                        {
                            RunOnMainThread(() =>
                            {
                                OnDemandDeliveryScheduleForDate.Remove(item);

                            });
                        }
                        else
                        {
                            AlertManager.ShowAlert("OnDemandDeliveryScheduleForDate collection is null.");
                        }
                    }
                });
            }
        }
        /// <summary>
        /// Pickup counterpart of DeliveryRemoveDuration. It confirms, deletes by ID and, on Status
        /// 1, drops the row from both pickup collections.
        /// </summary>
        private void PickupRemoveDuration(OnDemandAvailabilitySchedule item)
        {
            //show confirmation messege box
            //send remove call to server
            //remove from view only on success
            var confirmation = System.Windows.Forms.MessageBox.Show("Are you sure you want to remove the Schedule?", "Delete Confirmation", MessageBoxButtons.YesNo);
            if (confirmation == System.Windows.Forms.DialogResult.Yes)
            {
                IsBusy = true;
                POSDataAccess.DeleteOnDemandSchedule(item.ID, xx =>
                {
                    IsBusy = false;
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var result = JsonConvert.DeserializeObject<ObjectResponseBody>(xx.Content);

                        if (result == null)
                        {
                            AlertManager.ShowAlert("Null response received while deleting schedule.");
                            return;
                        }
                        if (result.Status != 1)
                        {
                            AlertManager.ShowAlert(result.Message);
                            return;
                        }
                        AlertManager.ShowAlert(result.Message);
                        if (OnDemandpickupScheduleForDay != null)
                        {
                            RunOnMainThread(() =>
                            {
                                OnDemandpickupScheduleForDay.Remove(item);

                            });
                        }
                        else
                        {
                            AlertManager.ShowAlert("OnDemandpickupScheduleForDay collection is null.");
                        }

                        if (OnDemandpickupScheduleForDate != null)
                        {
                            RunOnMainThread(() =>
                            {
                                OnDemandpickupScheduleForDate.Remove(item);

                            });
                        }
                        else
                        {
                            AlertManager.ShowAlert("OnDemandPickUpScheduleForDate collection is null.");
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Puts a row into edit mode. Backup is taken first so that DeliveryCancelDuration can
        /// restore the row with Reset. For a weekday row, SelectOrderDay is set from its
        /// Daytextofweek, so the day picker and the later save both use that row's day.
        /// </summary>
        private void DeliveryEditDuration(OnDemandAvailabilitySchedule item)
        {
            if (item != null)
            {
                if(item.Daytextofweek!=null)
                {
                    SelectOrderDay = item.Daytextofweek;
                }
                item.Backup();
                item.IsReadOnlyModeRow = false;
                item.OrderType = Delivery;
            }
        }


        /// <summary>
        /// Pickup counterpart of DeliveryEditDuration. It also overwrites the shared SelectOrderDay
        /// for weekday rows.
        /// </summary>
        private void PickUpEditDuration(OnDemandAvailabilitySchedule item)
        {
            if (item != null)
            {
                if (item.Daytextofweek != null)
                {
                    SelectOrderDay = item.Daytextofweek;
                }
                item.Backup();
                item.IsReadOnlyModeRow = false;
                item.OrderType = PickUp;
            }
        }
        /// <summary>
        /// A row with a positive ID exists on the server, so its edits are rolled back with Reset
        /// and it becomes read-only again. Reset pairs with the Backup taken by the edit handler. A
        /// row without a positive ID was only added locally, so it is dropped from both
        /// collections.
        /// </summary>
        private void DeliveryCancelDuration(OnDemandAvailabilitySchedule item)
        {
            if (item.ID > 0L)
            {
                item.Reset();
                item.IsReadOnlyModeRow = true;
            }
            else
            {
                if (OnDemandDeliveryScheduleForDate != null)
                {
                    OnDemandDeliveryScheduleForDate.Remove(item);
                }
                if (OnDemandDeliveryScheduleForDay != null)
                {
                    OnDemandDeliveryScheduleForDay.Remove(item);
                }
            }
        }

        /// <summary>
        /// Pickup counterpart of DeliveryCancelDuration. It uses the same positive-ID test to
        /// choose between restoring and dropping the row.
        /// </summary>
        private void pickupCancelDuration(OnDemandAvailabilitySchedule item)
        {
            if (item.ID > 0L)
            {
                item.Reset();
                item.IsReadOnlyModeRow = true;
            }
            else
            {
                if (OnDemandpickupScheduleForDate != null)
                {
                    OnDemandpickupScheduleForDate.Remove(item);
                }
                if (OnDemandpickupScheduleForDay != null)
                {
                    OnDemandpickupScheduleForDay.Remove(item);
                }
            }
        }

        

        /// <summary>
        /// Sends only the delivery ordering mode, without the OnDemandActive flag that
        /// DeliveryOnDemandAvailability also includes. SelectedCourse.Club and CurrentUser are read
        /// without checks, so both must be set.
        /// </summary>
        private void OnCurrentOnDemandUpdate()
        {
            var requestBodyObj = new { CourseId = ApplicationData.Instance.SelectedCourse.Club.ClubId, UserId = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id), OnDemandOrdering = SelectedCurrentOnDemand.ToString() };
            UpdateAppSettings(requestBodyObj);
        }
        /// <summary>
        /// Validates and saves a delivery weekday row. DayOfWeek is reassigned from the shared
        /// SelectOrderDay. The loop has no break, but the day names are unique, so at most one
        /// entry matches. When none matches, DayOfWeek keeps its earlier value.
        /// </summary>
        private void DeliverySaveDayDuration(OnDemandAvailabilitySchedule item)
        {
            item.OrderType = Delivery;
            //save to db as new or updation
            //if successful update current collection
            foreach (var d in ApplicationData.Instance.ListSelectedDay)
            {
                if (SelectOrderDay == d.Days)
                {

                    item.DayOfWeek = d.Id;
                }
            }


            // A weekday row must carry no dates. If DayOfWeek is still null at this point, the
            // date checks are skipped and only the time checks apply.
            if (item.DayOfWeek != null)
            {
                if (item.StartDate != null)
                {
                    System.Windows.Forms.MessageBox.Show("Start Date Should be null");
                    return;
                }
                if (item.EndDate != null)
                {
                    System.Windows.Forms.MessageBox.Show("End Date Should be null");
                    return;
                }
            }

            if (item.StartTime == null)
            {
                System.Windows.Forms.MessageBox.Show("Please select Start Time");
                return;
            }

            if (item.EndTime == null)
            {
                System.Windows.Forms.MessageBox.Show("Please select End Time");
                return;
            }

            if (item.EndTime <= item.StartTime)
            {
                System.Windows.Forms.MessageBox.Show("End Time should be greater than Start Time");
                return;
            }



            // Tests overlap only among rows for the same weekday, skipping any row with this row's
            // ID. For example, with Monday 06:00 to 19:00 saved, a new Monday 18:00 to 20:00 is
            // refused, because 06:00 < 20:00 and 19:00 > 18:00. A new Monday 19:00 to 21:00, or
            // any Tuesday range, is accepted.
            if (OnDemandDeliveryScheduleForDay.Any(p => p.DayOfWeek == item.DayOfWeek && p.ID != item.ID)
                && OnDemandDeliveryScheduleForDay.Where(p => p.DayOfWeek == item.DayOfWeek && p.ID != item.ID).Any(p =>
                    p.StartTime < item.EndTime && p.EndTime > item.StartTime))
            {
                System.Windows.Forms.MessageBox.Show("The selected Time range already exists");
                return;
            }

            item.UpdatedAt = DateTime.UtcNow;
            item.UpdatedAt = DateTime.UtcNow;
            IsBusy = true;
            // On Status 1, the row takes the server's ID and DayOfWeek before the full reload. On
            // any other Status, the message is shown and the row stays editable.
            POSDataAccess.UpdateOnDemandSchedule(item, xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var result = JsonConvert.DeserializeObject<UpdateOnDemandAvailabilityResponse>(xx.Content);
                    if (result.Status != 1)
                    {
                        AlertManager.ShowAlert(result.Message);
                        return;
                    }
                    item.IsReadOnlyModeRow = true;
                    item.ID = result.Record.ID;
                    item.DayOfWeek = result.Record.DayOfWeek;
                    OnDemandConfiguration();
                    AlertManager.ShowAlert(result.Message);
                }
            });
        }
        /// <summary>
        /// Pickup version of DeliverySaveDayDuration. It applies the same date and time checks and
        /// tests overlap against pickup weekday rows only.
        /// </summary>
        private void PickUpSaveDayDuration(OnDemandAvailabilitySchedule item)
        {
            item.OrderType = PickUp;
            foreach (var d in ApplicationData.Instance.ListSelectedDay)
            {
                if (SelectOrderDay == d.Days)
                {
                    item.DayOfWeek = d.Id;
                }
            }


            if (item.DayOfWeek != null)
            {
                if (item.StartDate != null)
                {
                    System.Windows.Forms.MessageBox.Show("Start Date Should be null");
                    return;
                }
                if (item.EndDate != null)
                {
                    System.Windows.Forms.MessageBox.Show("End Date Should be null");
                    return;
                }
            }

            if (item.StartTime == null)
            {
                System.Windows.Forms.MessageBox.Show("Please select Start Time");
                return;
            }

            if (item.EndTime == null)
            {
                System.Windows.Forms.MessageBox.Show("Please select End Time");
                return;
            }

            if (item.EndTime <= item.StartTime)
            {
                System.Windows.Forms.MessageBox.Show("End Time should be greater than Start Time");
                return;
            }



            if (OnDemandpickupScheduleForDay.Any(p => p.DayOfWeek == item.DayOfWeek && p.ID != item.ID)
                && OnDemandpickupScheduleForDay.Where(p => p.DayOfWeek == item.DayOfWeek && p.ID != item.ID).Any(p =>
                    p.StartTime < item.EndTime && p.EndTime > item.StartTime))
            {
                System.Windows.Forms.MessageBox.Show("The selected Time range already exists");
                return;
            }

            item.UpdatedAt = DateTime.UtcNow;
            item.UpdatedAt = DateTime.UtcNow;
            IsBusy = true;
            POSDataAccess.UpdateOnDemandSchedule(item, xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var result = JsonConvert.DeserializeObject<UpdateOnDemandAvailabilityResponse>(xx.Content);
                    if (result.Status != 1)
                    {
                        AlertManager.ShowAlert(result.Message);
                        return;
                    }
                    item.IsReadOnlyModeRow = true;
                    item.ID = result.Record.ID;
                    item.DayOfWeek = result.Record.DayOfWeek;
                    OnDemandConfiguration();

                    AlertManager.ShowAlert(result.Message);
                }
            });
        }

        #region Command Action Methods
        private void OnViewLoaded()
        {
        }

        #region SETTINGS

        /// <summary>
        /// Sends the active flag as "True" or "False" (bool.ToString), together with the club ID
        /// and the current user's ID. SelectedCourse.Club and CurrentUser must be set.
        /// </summary>
        private void EnableOnDemand()
        {
            var requestBodyObj = new { CourseId = ApplicationData.Instance.SelectedCourse.Club.ClubId, UserId = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id), OnDemandActive = IsEnableOnDemand.ToString() };
            UpdateAppSettings(requestBodyObj);
        }

        /// <summary>
        /// Sends the delivery mode together with the current active flag, so the flag is restated
        /// on each mode change.
        /// </summary>
        private void DeliveryOnDemandAvailability()
        {
            var requestBody = new { CourseId = ApplicationData.Instance.SelectedCourse.Club.ClubId, UserId = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id), OnDemandActive = IsEnableOnDemand.ToString(), OnDemandOrdering = SelectedCurrentOnDemand.ToString() };
            UpdateAppSettings(requestBody);
        }
        /// <summary>
        /// Sends the pickup mode together with the current active flag, using the
        /// PickUpOnDemandOrdering field name.
        /// </summary>
        private void PickUpOnDemandAvailability()
        {
            var requestBody = new { CourseId = ApplicationData.Instance.SelectedCourse.Club.ClubId, UserId = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id), OnDemandActive = IsEnableOnDemand.ToString(), PickUpOnDemandOrdering = SelectedPickUpOnDemand.ToString() };
            UpdateAppSettings(requestBody);
        }

        /// <summary>
        /// The initial selections come from the shared settings, so a stored value other than these
        /// three strings has no matching entry in the list.
        /// </summary>
        private void ListOnlineOrder()
        {
            ListCurrentOnDemandAvailability = new ObservableCollection<string>
            {
                "Follow Schedule",
                "On",
                "Off"
            };
        }

        /// <summary>
        /// Loads the club's schedules and replaces all four collections. On an OK response, empty
        /// collections are assigned at once, and then a dispatcher action reads Message and Status.
        /// With Status 1 and a Record, a second queued action sets OrderCancellationTime and sorts
        /// each row into a weekday or date collection. Any other Status shows its message.
        /// </summary>
        private void OnDemandConfiguration()
        {
            IsBusy = true;
            POSDataAccess.OnDemandConfiguration(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // Replacing the collections rather than clearing them means rows from an
                    // earlier load are discarded even when the Status turns out not to be 1.
                    OnDemandpickupScheduleForDay = new ObservableCollection<OnDemandAvailabilitySchedule>();
                    OnDemandpickupScheduleForDate = new ObservableCollection<OnDemandAvailabilitySchedule>();
                    OnDemandDeliveryScheduleForDay = new ObservableCollection<OnDemandAvailabilitySchedule>();
                    OnDemandDeliveryScheduleForDate = new ObservableCollection<OnDemandAvailabilitySchedule>();

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        JObject jsonResponse = JObject.Parse(xx.Content);
                        string message = jsonResponse.SelectToken("Message").Value<JValue>().ToString();
                        // Status is parsed from the token's text, so a JSON number 1 and a JSON
                        // string "1" both give 1.
                        long status = long.Parse(jsonResponse.SelectToken("Status").Value<JValue>().ToString());


                        if (status == 1)
                        {
                            var response = JsonConvert.DeserializeObject<OnDemandConfigStatus>(xx.Content);
                            if (response.Record != null)
                            {
                                if (response.Status == 1)
                                {
                                    RunOnMainThread(() =>
                                    {
                                        // wherever the response have ononDemandconfig, read onDemandAutoCancel  from the response record.
                                        OrderCancellationTime = response.Record.OnDemandOrderAutoCancellationTime;
                                        foreach (OnDemandAvailabilitySchedule scheduleItem in response.Record.DeliverySchedule)
                                        {
                                            // Together, the two null tests cover every row, so
                                            // each row lands in exactly one of the two
                                            // collections.
                                            if (scheduleItem.DayOfWeek != null)
                                            {
                                                OnDemandDeliveryScheduleForDay.Add(scheduleItem);
                                                continue;
                                            }
                                            if (scheduleItem.DayOfWeek == null)
                                            {
                                                OnDemandDeliveryScheduleForDate.Add(scheduleItem);
                                                continue;
                                            }
                                        }

                                        foreach (OnDemandAvailabilitySchedule scheduleItem in response.Record.PickupSchedule)
                                        {
                                            if (scheduleItem.DayOfWeek != null)
                                            {
                                                OnDemandpickupScheduleForDay.Add(scheduleItem);
                                                continue;
                                            }
                                            if (scheduleItem.DayOfWeek == null)
                                            {
                                                OnDemandpickupScheduleForDate.Add(scheduleItem);
                                                continue;
                                            }
                                        }
                                    });
                                }

                            }
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show(message);
                        }


                    }));
                }
                else
                {
                    // A non-OK HTTP status leaves the four collections as they were and reports
                    // through the shared error handler.
                    IsBusy = false;
                    HandleUnprocessableResponseErrorMessage(true, null);
                }
            });
        }

        /// <summary>
        /// Posts a settings change. On Status 1 with a Record, it copies the returned ordering
        /// modes into the shared settings. The server message is always shown as an alert, and a
        /// Status other than 1 shows it again in a message box.
        /// </summary>
        private void UpdateAppSettings(object requestBody)
        {
            IsBusy = true;
            POSDataAccess.SaveAppSettings(requestBody, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        JObject jsonResponse = JObject.Parse(xx.Content);
                        string message = jsonResponse.SelectToken("Message").Value<JValue>().ToString();
                        long status = long.Parse(jsonResponse.SelectToken("Status").Value<JValue>().ToString());

                        AlertManager.ShowAlert(message);
                        if (status == 1)
                        {
                            var response = JsonConvert.DeserializeObject<RegisterSettingsResponseBody>(xx.Content);
                            if (response.Record != null)
                            {
                                SaveUpdatedSettings(response.Record);
                            }
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show(message);
                        }

                    }));
                }
                else
                {
                    IsBusy = false;
                    HandleUnprocessableResponseErrorMessage(true, null);
                }
            });
        }


        /// <summary>
        /// Only these two fields are copied into the shared settings, whichever command triggered
        /// the save.
        /// </summary>
        private void SaveUpdatedSettings(RegisterSettingsResponse response)
        {
            ApplicationData.Instance.Settings.OnDemandOrdering = response.OnDemandOrdering;
            ApplicationData.Instance.Settings.PickUpOnDemandOrdering = response.PickUpOnDemandOrdering;
        }

        /// <summary>
        /// BeginInvoke queues the action on the WPF dispatcher and returns at once. When called
        /// from inside a dispatcher action, the queued action runs after that action finishes.
        /// </summary>
        private void RunOnMainThread(System.Action action)
        {
            Application.Current.Dispatcher.BeginInvoke(action);
        }
        #endregion



        /// <summary>
        /// Saves the auto-cancellation time through DataAccess with a typed AppSettingsInfo body.
        /// An empty value, a Status other than 1, or a non-OK response each call
        /// GetOrderCancellationTime to reload the server's current value into the field. A missing
        /// course or logged-in user ends the method before IsBusy is set.
        /// </summary>
        private void UpdateOrderCancellationTime()
        {
            if (string.IsNullOrEmpty(OrderCancellationTime))
            {

                System.Windows.Forms.MessageBox.Show("Please enter valid order cancellation time!", "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                GetOrderCancellationTime();
                return;
            }
            var course = ApplicationData.Instance.SelectedCourse;
            if (course == null) { return; }
            var CourseId = Convert.ToInt64(course.Club.ClubId);
            var user = DataAccess.GetLoggedInUser();
            if (user == null) { return; }

            IsBusy = true;
            var requestBodyObj = new AppSettingsInfo
            {
                CourseId = CourseId,
                UserId = (Convert.ToInt64(user.Id)),
                OrderAutoCancelledTime = OrderCancellationTime
            };

            DataAccess.SaveAppSettings(requestBodyObj, async x =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (x.StatusCode == HttpStatusCode.OK)
                {
                    // Awaiting the dispatcher operation makes the later IsBusy = false run only
                    // after the response has been applied on the UI thread.
                    await Application.Current.Dispatcher.BeginInvoke(
                   new Action(() =>
                   {
                       var response = x.FetchResponse<AppSettingsResponse>("Update App Settings");
                       if (response != null && response.Status == 1)
                       {
                           // The value returned by the server replaces whatever was typed.
                           OrderCancellationTime = response.Record.OrderAutoCancelledTime;
                       }
                       else
                       {
                           System.Windows.Forms.MessageBox.Show(response?.Message ?? "Unable to update order cancellation time.", "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                           GetOrderCancellationTime();
                       }
                   }));
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true, null);
                    GetOrderCancellationTime();
                }
                IsBusy = false;
            });
        }

        /// <summary>
        /// Reads the app settings for the selected club and, on Status 1, replaces
        /// OrderCancellationTime with the stored value; every other outcome leaves the field
        /// unchanged. It does not touch IsBusy. ClubId is converted through double and cast to
        /// long, which drops any fractional part.
        /// </summary>
        private void GetOrderCancellationTime()
        {
            var course = ApplicationData.Instance.SelectedCourse;
            if (course == null) { return; }
            DataAccess.GetAppSettings((long)Convert.ToDouble(course.Club.ClubId), async x =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (x.StatusCode == HttpStatusCode.OK)
                {
                    await Application.Current.Dispatcher.BeginInvoke(
                   new Action(() =>
                   {
                       var response = x.FetchResponse<AppSettingsResponse>("Get App Settings");
                       if (response != null && response.Status == 1)
                       {
                           OrderCancellationTime = response.Record.OrderAutoCancelledTime;
                       }
                   }));
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true, null);
                }
            });
        }
        #endregion
    }


}
