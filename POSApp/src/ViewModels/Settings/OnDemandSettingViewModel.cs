/*
 * Backs a settings screen for on-demand ordering: the on-demand and sound switches, the delivery
 * and pickup ordering modes, and two schedules of availability windows, one for delivery and one
 * for pickup. Each schedule is split into weekday rows, which carry a DayOfWeek, and date rows,
 * which carry start and end dates and a null DayOfWeek. The load methods fetch one club's rows for
 * one order type and sort them into the ForDay and ForDate collections by that field. Rows are
 * added locally as editable, checked for missing values and overlaps on save, sent through
 * POSDataAccess, and on success locked and reloaded. Switch and mode changes go through
 * UpdateAppSettings, which sends only the changed fields and copies the returned values into the
 * shared ApplicationData settings that the constructor reads.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Extensions;
using RestSharp;
using POSApp.Views.Settings;
using System.Net;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Exported through MEF under its own type, so it is resolved as a concrete class rather than
    /// through an interface.
    /// </summary>
    [Export(typeof(OnDemandSettingViewModel))]
    public class OnDemandSettingViewModel : ViewModelBase
    {

        #region Properties

        /// <summary>
        /// Filled by MEF property injection after the constructor has run, so the constructor must
        /// not use this or ServiceLocator.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand EnableOnDemandCommand { get; set; }
        public ICommand AddDurationCommand { get; set; }
        public ICommand CurrentOnlineModifierCommand { get; set; }
        public ICommand OnLoadCommand { get; set; }
        /// <summary>
        /// These get-only commands can only be assigned in the constructor; the ones with setters
        /// can be replaced by bindings or callers later.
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
        public ICommand EnableOnDemandSoundCommand { get; set; }

        /// <summary>
        /// Holds the same settings object that ApplicationData shares, so reads here see whatever
        /// SaveUpdatedSettings last copied into it.
        /// </summary>
        public AppSettingsInfo Settings { get; set; }

        private bool _IsEnableOnDemand;
        public bool IsEnableOnDemand
        {
            get
            {
                return _IsEnableOnDemand;
            }
            set
            {
                _IsEnableOnDemand = value;
                RaisePropertyChanged("IsEnableOnDemand");
            }
        }

        private bool _IsEnableOnDemandSound;
        public bool IsEnableOnDemandSound
        {
            get
            {
                return _IsEnableOnDemandSound;
            }
            set
            {
                _IsEnableOnDemandSound = value;
                RaisePropertyChanged("IsEnableOnDemandSound");
            }
        }

        /// <summary>
        /// The exact text stored in each row's OrderType and passed to GetOnDemandSchedule to
        /// choose which schedule the server returns.
        /// </summary>
        public static string Delivery
        {
            get { return "Delivery"; }
        }

        public static string PickUp
        {
            get { return "PickUp"; }
        }

        public string OrderType { get; set; }

        private bool _isPickupSelected;
        public bool IsPickupSelected
        {
            get { return _isPickupSelected; }
            set
            {
                _isPickupSelected = value;
                RaisePropertyChanged("IsPickupSelected");
            }
        }

        /// <summary>
        /// Set before every server call and cleared in its callback, so the view can show progress
        /// while a request is outstanding.
        /// </summary>
        private bool isBusy;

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
        /// The choices offered for both the delivery and the pickup ordering mode; the selected
        /// text is sent to the server unchanged.
        /// </summary>
        private ObservableCollection<string> listCurrentOnDemandAvailability;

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

        long userId;
        /// <summary>
        /// The two selected modes are plain strings matched against
        /// ListCurrentOnDemandAvailability, so a stored value outside those three entries will not
        /// appear selected.
        /// </summary>
        public string SelectedPickUpOnDemand { get { return selectedPickUpOnDemand; } set { selectedPickUpOnDemand = value; RaisePropertyChanged("SelectedPickUpOnDemand"); } }
        /// <summary>
        /// The four schedule collections are stored by the base class under their property names
        /// rather than in backing fields, and are null until a load or add creates them.
        /// </summary>
        public ObservableCollection<OnDemandAvailabilitySchedule> OnDemandDeliveryScheduleForDay { get { return GetPropertyValue<ObservableCollection<OnDemandAvailabilitySchedule>>("OnDemandDeliveryScheduleForDay"); } set { SetPropertyValue(value, "OnDemandDeliveryScheduleForDay"); } }
        public ObservableCollection<OnDemandAvailabilitySchedule> OnDemandpickupScheduleForDay { get { return GetPropertyValue<ObservableCollection<OnDemandAvailabilitySchedule>>("OnDemandpickupScheduleForDay"); } set { SetPropertyValue(value, "OnDemandpickupScheduleForDay"); } }
        public string SelectedCurrentOnDemand { get { return selectedCurrentOnDemand; } set { selectedCurrentOnDemand = value; RaisePropertyChanged("SelectedCurrentOnDemand"); } }
        public ObservableCollection<OnDemandAvailabilitySchedule> OnDemandDeliveryScheduleForDate { get { return GetPropertyValue<ObservableCollection<OnDemandAvailabilitySchedule>>("OnDemandDeliveryScheduleForDate"); } set { SetPropertyValue(value, "OnDemandDeliveryScheduleForDate"); } }
        public ObservableCollection<OnDemandAvailabilitySchedule> OnDemandpickupScheduleForDate { get { return GetPropertyValue<ObservableCollection<OnDemandAvailabilitySchedule>>("OnDemandpickupScheduleForDate"); } set { SetPropertyValue(value, "OnDemandpickupScheduleForDate"); } }
        private string selectedPickUpOnDemand;
        private string selectedCurrentOnDemand;
        #endregion

        private string selectOrderDay;
        /// <summary>
        /// The weekday name chosen in the view; day rows turn it into a number by matching it
        /// against the Days text in ApplicationData.Instance.ListSelectedDay.
        /// </summary>
        public string SelectOrderDay { get { return selectOrderDay; } set { selectOrderDay = value; RaisePropertyChanged("SelectOrderDay"); } }

        /// <summary>
        /// Wires every command to its handler, then reads the current switches and modes from the
        /// shared settings and fills the two choice lists; no server call is made here.
        /// </summary>
        public OnDemandSettingViewModel()
        {
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            EnableOnDemandCommand = new DelegateCommand(EnableOnDemand);
            CurrentOnDemandCommand = new DelegateCommand(DeliveryOnDemandAvailability);
            PickUpOnDemandCommand = new DelegateCommand(PickUpOnDemandAvailability);
            OnLoadCommand = new DelegateCommand(LoadPickupAndDelivery);
            AddDurationCommand = new DelegateCommand(DeliveryAddDuration);

            SaveDurationCommand = new DelegateCommand<OnDemandAvailabilitySchedule>(DeliverySaveDuration);
            EditDurationCommand = new DelegateCommand<OnDemandAvailabilitySchedule>(DeliveryEditDuration);
            RemoveDurationCommand = new DelegateCommand<OnDemandAvailabilitySchedule>(DeliveryRemoveDuration);
            CancelDurationCommand = new DelegateCommand<OnDemandAvailabilitySchedule>(DeliveryCancelDuration);
            AddDayDurationCommand = new DelegateCommand(DeliveryAddDayDuration);
            SaveDayDurationCommand = new DelegateCommand<OnDemandAvailabilitySchedule>(DeliverySaveDayDuration);
            PickUpSaveDayDurationCommand = new DelegateCommand<OnDemandAvailabilitySchedule>(PickUpSaveDayDuration);
            CurrentOnlineModifierCommand = new DelegateCommand(OnCurrentOnDemandUpdate);
            AddPickUpDurationCommand = new DelegateCommand(PickUpDuration);
            AddPickUpDayDurationCommand = new DelegateCommand(PickUpDayDuration);
            PickUpSaveDurationCommand = new DelegateCommand<OnDemandAvailabilitySchedule>(PickUpSaveDuration);
            PickUpEditDurationCommand = new DelegateCommand<OnDemandAvailabilitySchedule>(PickUpEditDuration);
            PickUpRemoveDurationCommand = new DelegateCommand<OnDemandAvailabilitySchedule>(PickupRemoveDuration);
            PickUpCancelDurationCommand = new DelegateCommand<OnDemandAvailabilitySchedule>(pickupCancelDuration);
            EnableOnDemandSoundCommand = new DelegateCommand(EnableOnDemandSound);

            Settings = ApplicationData.Instance.Settings;

            // The switches come back from the server as text produced by bool.ToString, such as
            // "True", which Convert.ToBoolean reads back into a bool.
            IsEnableOnDemand = Convert.ToBoolean(Settings.EnableOnDemand);
            IsEnableOnDemandSound = Convert.ToBoolean(Settings.EnableOnDemandSound);
            SelectedCurrentOnDemand = ApplicationData.Instance.Settings.OnDemandOrdering;
            SelectedPickUpOnDemand = ApplicationData.Instance.Settings.PickUpOnDemandOrdering;

            // ListOnlineOrdaring replaces the shared weekday list each time this view model is
            // built.
            ListOnlineOrder();
            ListOnlineOrdaring();
        }

        private void ListOnlineOrdaring()
        {
            // The Ids follow System.DayOfWeek numbering, Sunday 0 to Saturday 6, so a row added
            // with (int)DateTime.Today.DayOfWeek and a row chosen by name here use the same
            // numbers.
            ApplicationData.Instance.ListSelectedDay = new ObservableCollection<ScheduledaysOfWeeks>() {
                new ScheduledaysOfWeeks { Id = 0, Days = "Sunday" },
                new ScheduledaysOfWeeks { Id = 1, Days = "Monday" },
                new ScheduledaysOfWeeks { Id = 2, Days = "Tuesday" },
                new ScheduledaysOfWeeks { Id = 3, Days = "Wednesday" },
                new ScheduledaysOfWeeks { Id = 4, Days = "Thursday" },
                new ScheduledaysOfWeeks { Id = 5, Days = "Friday" },
                new ScheduledaysOfWeeks { Id = 6, Days = "Saturday" }
        };
        }

        /// <summary>
        /// Appends an editable delivery date row prefilled with today as both start and end and a
        /// 06:00–19:00 window, creating the collection first if no load has run.
        /// </summary>
        private void DeliveryAddDuration()
        {
            if (OnDemandDeliveryScheduleForDate == null)
            {
                OnDemandDeliveryScheduleForDate = new ObservableCollection<OnDemandAvailabilitySchedule>();
            }

            // ClubId falls back to 0 when no course or club is selected. DayOfWeek is set to today
            // here but cleared to null when the row is saved, which is what sends it to the date
            // list after reload.
            var item = new OnDemandAvailabilitySchedule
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
            OnDemandDeliveryScheduleForDate.Add(item);
        }

        /// <summary>
        /// Pickup counterpart of DeliveryAddDuration; the only difference is the collection used
        /// and the PickUp tag.
        /// </summary>
        private void PickUpDuration()
        {
            if (OnDemandpickupScheduleForDate == null)
            {
                OnDemandpickupScheduleForDate = new ObservableCollection<OnDemandAvailabilitySchedule>();
            }

            var item = new OnDemandAvailabilitySchedule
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
            OnDemandpickupScheduleForDate.Add(item);
        }

        /// <summary>
        /// Appends an editable delivery weekday row for the day named in SelectOrderDay, with a
        /// 06:00–19:00 window and no dates.
        /// </summary>
        private void DeliveryAddDayDuration()
        {
            if (OnDemandDeliveryScheduleForDay == null)
            {
                OnDemandDeliveryScheduleForDay = new ObservableCollection<OnDemandAvailabilitySchedule>();
            } 
            // Stays 0 when SelectOrderDay matches no entry, so an unmatched or empty choice gives
            // a Sunday row. For example, "Wednesday" gives 3.
            var DayOfWeek = 0;
            foreach (var d in ApplicationData.Instance.ListSelectedDay)
            {
                if (SelectOrderDay == d.Days)
                {
                    DayOfWeek = d.Id;
                    break;
                }
            }
            var item = new OnDemandAvailabilitySchedule
            {
                ClubId = ApplicationData.Instance.SelectedCourse?.Club?.ClubId ?? 0,
                StartTime = TimeSpan.FromHours(6),
                EndTime = TimeSpan.FromHours(19),
                CreatedAt = DateTime.UtcNow,
                UpdatedAt = DateTime.UtcNow,
                IsReadOnlyModeRow = false,
                DayOfWeek = DayOfWeek,
                OrderType = Delivery
            };
            OnDemandDeliveryScheduleForDay.Add(item);
        }

        /// <summary>
        /// Pickup counterpart of DeliveryAddDayDuration, using the same weekday lookup and
        /// defaults.
        /// </summary>
        private void PickUpDayDuration()
        {
            if (OnDemandpickupScheduleForDay == null)
            {
                OnDemandpickupScheduleForDay = new ObservableCollection<OnDemandAvailabilitySchedule>();
            }
            var DayOfWeek = 0;
            foreach (var d in ApplicationData.Instance.ListSelectedDay)
            {
                if (SelectOrderDay == d.Days)
                {
                    DayOfWeek = d.Id;
                    break;
                }
            }
            var item = new OnDemandAvailabilitySchedule
            {
                ClubId = ApplicationData.Instance.SelectedCourse?.Club?.ClubId ?? 0,
                StartTime = TimeSpan.FromHours(6),
                EndTime = TimeSpan.FromHours(19),
                CreatedAt = DateTime.UtcNow,
                UpdatedAt = DateTime.UtcNow,
                IsReadOnlyModeRow = false,
                DayOfWeek = DayOfWeek,
                OrderType = PickUp
            };
            OnDemandpickupScheduleForDay.Add(item);
        }

        /// <summary>
        /// Checks a delivery date row for complete, ordered dates and times and for clashes with
        /// other date rows, then sends it to the server and reloads the delivery schedule on
        /// success. Each failed check shows a message and stops before any server call.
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
            // Equal start and end dates pass, so a one-day window such as 5 June to 5 June is
            // allowed, while times must differ, as checked below.
            if (item.EndDate < item.StartDate)
            {
                AlertManager.ShowAlert($"Start Date can't be greater than End date");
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
            // End must be strictly later than start, so 09:00–09:00 is refused.
            if (item.EndTime <= item.StartTime)
            {
                System.Windows.Forms.MessageBox.Show("End Time should be greater than Start Time");
                return;
            }

            // A date row clashes when another row's date range overlaps the new one (inclusive)
            // and its time range overlaps the new time range, with touching ends allowed.
            // Example: existing 1–10 June 08:00–12:00 and new 5–15 June 10:00–14:00 is rejected,
            // because 10:00 lies inside 08:00–12:00. New 12:00–14:00 passes, because touching ends
            // are allowed. Rows with a null date never match, since lifted comparisons with null
            // are false.
            if (OnDemandDeliveryScheduleForDate.Any(p => p.ID != item.ID && p.StartDate <= item.EndDate && p.EndDate >= item.StartDate) &&
                ((OnDemandDeliveryScheduleForDate.Where(p => p.ID != item.ID && p.StartDate <= item.EndDate && p.EndDate >= item.StartDate).Any(p => p.StartTime < item.EndTime && p.EndTime > item.StartTime))))
            {
                System.Windows.Forms.MessageBox.Show("The selected Date and Time range already exists");
                return;
            }

            // DayOfWeek is cleared because the load methods place rows with a null DayOfWeek in
            // the date list, and this row must land there after reload.
            item.UpdatedAt = DateTime.UtcNow;
            item.CreatedAt = DateTime.UtcNow;
            item.DayOfWeek = null;
            IsBusy = true;
            // The callback acts only on HTTP OK; any other status just clears IsBusy without a
            // message.
            POSDataAccess.UpdateOnDemandSchedule(item, new Action<IRestResponse>((xx) =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // Status 1 means success; any other value shows the server's message and
                    // leaves the row editable so the user can correct it.
                    var response = JsonConvert.DeserializeObject<UpdateOnDemandAvailabilityResponse>(xx.Content);
                    if (response.Status != 1)
                    {
                        AlertManager.ShowAlert(response.Message);
                        return;
                    }
                    // The server's ID is copied back so later edits and the overlap check's ID
                    // comparison treat this row as saved. The reload that follows then replaces
                    // both delivery collections with fresh ones from the server.
                    item.IsReadOnlyModeRow = true;
                    item.ID = response.Record.ID;
                    DeliveryLoadDurations();
                    AlertManager.ShowAlert(response.Message);
                }
            }));
        }

        /// <summary>
        /// Pickup counterpart of DeliverySaveDuration, with the same checks and steps, reading and
        /// reloading the pickup collections.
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
                AlertManager.ShowAlert($"Start Date can't be greater than End date");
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

            // Same overlap rule as the delivery date save, applied to the pickup date rows; the
            // collection must already exist, which a load or add ensures.
            if (OnDemandpickupScheduleForDate.Any(p => p.ID != item.ID && p.StartDate <= item.EndDate && p.EndDate >= item.StartDate) &&
                ((OnDemandpickupScheduleForDate.Where(p => p.ID != item.ID && p.StartDate <= item.EndDate && p.EndDate >= item.StartDate).Any(p => p.StartTime < item.EndTime && p.EndTime > item.StartTime))))
            {
                System.Windows.Forms.MessageBox.Show("The selected Date and Time range already exists");
                return;
            }

            item.UpdatedAt = DateTime.UtcNow;
            item.CreatedAt = DateTime.UtcNow;
            item.DayOfWeek = null;
            IsBusy = true;
            POSDataAccess.UpdateOnDemandSchedule(item, new Action<IRestResponse>((xx) =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<UpdateOnDemandAvailabilityResponse>(xx.Content);
                    if (response.Status != 1)
                    {
                        AlertManager.ShowAlert(response.Message);
                        return;
                    }
                    item.IsReadOnlyModeRow = true;
                    item.ID = response.Record.ID;
                    PickUpLoadDuration();
                    AlertManager.ShowAlert(response.Message);
                }
            }));
        }

        /// <summary>
        /// Asks for confirmation, deletes the row on the server by ID, and on success removes it
        /// from the view. The Yes/No dialog blocks until answered, and choosing No sends nothing.
        /// </summary>
        private void DeliveryRemoveDuration(OnDemandAvailabilitySchedule item)
        {
            if (System.Windows.Forms.MessageBox.Show("Are you sure you want to remove the Schedule?", "Delete Confirmation", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                IsBusy = true;
                POSDataAccess.DeleteOnDemandSchedule(item.ID,
                    rr =>
                    {
                        IsBusy = false;
                        if (rr.StatusCode == HttpStatusCode.OK)
                        {
                            var response = JsonConvert.DeserializeObject<ObjectResponseBody>(rr.Content);

                            // DeserializeObject returns null for empty content, which is reported
                            // instead of being dereferenced.
                            if (response == null)
                            {
                                AlertManager.ShowAlert("Null response received while deleting schedule.");
                                return;
                            }

                            if (response.Status != 1)
                            {
                                AlertManager.ShowAlert(response.Message);
                                return;
                            }

                            AlertManager.ShowAlert(response.Message);

                            // The row is removed from both the weekday and the date collection
                            // because it sits in only one of them, and ObservableCollection.Remove
                            // does nothing when the item is absent.
                            if (OnDemandDeliveryScheduleForDay != null)
                            {
                                // The removal is queued on the WPF dispatcher so the bound
                                // collection changes on the UI thread.
                                RunOnMainThread(() => OnDemandDeliveryScheduleForDay.Remove(item));
                            }
                            else { AlertManager.ShowAlert("OnDemandDeliveryScheduleForDay collection is null."); }

                            if (OnDemandDeliveryScheduleForDate != null)
                            {
                                RunOnMainThread(() => OnDemandDeliveryScheduleForDate.Remove(item));
                                return;
                            }
                            else { AlertManager.ShowAlert("OnDemandDeliveryScheduleForDate collection is null."); }
                        }
                    });
            }
        }

        /// <summary>
        /// Pickup counterpart of DeliveryRemoveDuration, removing the row from the pickup
        /// collections.
        /// </summary>
        private void PickupRemoveDuration(OnDemandAvailabilitySchedule item)
        {
            if (System.Windows.Forms.MessageBox.Show("Are you sure you want to remove the Schedule?", "Delete Confirmation", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                IsBusy = true;
                POSDataAccess.DeleteOnDemandSchedule(item.ID,
                    rr =>
                    {
                        IsBusy = false;
                        if (rr.StatusCode == HttpStatusCode.OK)
                        {
                            var response = JsonConvert.DeserializeObject<ObjectResponseBody>(rr.Content);

                            if (response == null)
                            {
                                AlertManager.ShowAlert("Null response received while deleting schedule.");
                                return;
                            }

                            if (response.Status != 1)
                            {
                                AlertManager.ShowAlert(response.Message);
                                return;
                            }

                            AlertManager.ShowAlert(response.Message);

                            if (OnDemandpickupScheduleForDay != null)
                            {
                                RunOnMainThread(() => OnDemandpickupScheduleForDay.Remove(item));
                            }
                            else { AlertManager.ShowAlert("OnDemandpickupScheduleForDay collection is null."); }

                            if (OnDemandpickupScheduleForDate != null)
                            {
                                RunOnMainThread(() => OnDemandpickupScheduleForDate.Remove(item));
                                return;
                            }
                            else { AlertManager.ShowAlert("OnDemandDeliveryScheduleForDate collection is null."); }
                        }
                    });
            }
        }

        /// <summary>
        /// Unlocks a delivery row for editing. For a weekday row it also moves SelectOrderDay to
        /// that row's day, so the day save looks up the same day again.
        /// </summary>
        private void DeliveryEditDuration(OnDemandAvailabilitySchedule item)
        {
            if (item != null)
            {
                if(item.Daytextofweek!= null)
                {
                    SelectOrderDay = item.Daytextofweek;
                }
                // Backup is taken before the row is unlocked; DeliveryCancelDuration later calls
                // Reset on saved rows.
                item.Backup();
                item.IsReadOnlyModeRow = false;
                item.OrderType = Delivery;
            }
        }

        /// <summary>
        /// Pickup counterpart of DeliveryEditDuration.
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
        /// Cancels editing on a delivery row. A row that has a server ID is reset and locked again;
        /// a row never saved is dropped from whichever collection holds it.
        /// </summary>
        private void DeliveryCancelDuration(OnDemandAvailabilitySchedule item)
        {
            // Only saved rows have a positive ID, because IDs are copied from the server's
            // response on save; a newly added row still has its default ID.
            if (item.ID > 0)
            {
                item.Reset();
                item.IsReadOnlyModeRow = true;
                return;
            }

            if (OnDemandDeliveryScheduleForDate != null)
            {
                OnDemandDeliveryScheduleForDate.Remove(item);
            }
            if (OnDemandDeliveryScheduleForDay != null)
            {
                OnDemandDeliveryScheduleForDay.Remove(item);
            }
        }

        /// <summary>
        /// Pickup counterpart of DeliveryCancelDuration, with the same split between saved and
        /// unsaved rows.
        /// </summary>
        private void pickupCancelDuration(OnDemandAvailabilitySchedule item)
        {
            if (item.ID > 0)
            {
                item.Reset();
                item.IsReadOnlyModeRow = true;
                return;
            }

            if (OnDemandpickupScheduleForDate != null)
            {
                OnDemandpickupScheduleForDate.Remove(item);
            }
            if (OnDemandpickupScheduleForDay != null)
            {
                OnDemandpickupScheduleForDay.Remove(item);
            }
        }

        /// <summary>
        /// Sends only the delivery ordering mode. It needs a selected course with a club, a current
        /// user and a non-null selected mode.
        /// </summary>
        private void OnCurrentOnDemandUpdate()
        {
            var settings = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                UserId = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id),
                OnDemandOrdering = SelectedCurrentOnDemand.ToString(),
            };
            UpdateAppSettings(settings);
        }

        /// <summary>
        /// Checks and saves a delivery weekday row. The day comes from SelectOrderDay, the row must
        /// not carry dates, the times must be ordered, and no other row on that day may overlap it.
        /// </summary>
        private void DeliverySaveDayDuration(OnDemandAvailabilitySchedule item)
        {
            item.OrderType = Delivery;
            // Unlike the add method, this loop keeps the row's existing DayOfWeek when no name
            // matches. For example, "Friday" sets 5.
            foreach (var d in ApplicationData.Instance.ListSelectedDay)
            {
                if (SelectOrderDay == d.Days)
                {
                    item.DayOfWeek = d.Id;
                }
            }
            // Dates are refused only when a day is set, so a weekday row cannot also carry dates;
            // if DayOfWeek is still null, the date checks are skipped.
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

            // A weekday row clashes only with other rows on the same day whose time range overlaps
            // its own, with touching ends allowed. Example: Monday 08:00–12:00 blocks Monday
            // 10:00–14:00 but not Monday 12:00–14:00.
            if (OnDemandDeliveryScheduleForDay.Any(p => (p.DayOfWeek == item.DayOfWeek)
                         && p.ID != item.ID) &&
                       (OnDemandDeliveryScheduleForDay.Where(p => (p.DayOfWeek == item.DayOfWeek)
                         && p.ID != item.ID).Any(p => p.StartTime < item.EndTime && p.EndTime > item.StartTime)))
            {
                System.Windows.Forms.MessageBox.Show("The selected Time range already exists");
                return;
            }

            item.UpdatedAt = DateTime.UtcNow;
            item.UpdatedAt = DateTime.UtcNow;

            // The row's DayOfWeek is sent as found, not cleared as in the date save, so after the
            // reload the row lands in the weekday list.
            IsBusy = true;
            POSDataAccess.UpdateOnDemandSchedule(item, new Action<IRestResponse>((xx) =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<UpdateOnDemandAvailabilityResponse>(xx.Content);
                    if (response.Status != 1)
                    {
                        AlertManager.ShowAlert(response.Message);
                        return;
                    }
                    item.IsReadOnlyModeRow = true;
                    item.ID = response.Record.ID;
                    // The server's DayOfWeek is copied back before the reload replaces the
                    // collections.
                    item.DayOfWeek = response.Record.DayOfWeek;
                    DeliveryLoadDurations();
                    AlertManager.ShowAlert(response.Message);
                }
            }));
        }

        /// <summary>
        /// Pickup counterpart of DeliverySaveDayDuration, with the same checks and steps.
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

            // Same weekday overlap rule as the delivery day save, applied to the pickup weekday
            // rows.
            if (OnDemandpickupScheduleForDay.Any(p => (p.DayOfWeek == item.DayOfWeek)
                         && p.ID != item.ID) &&
                       (OnDemandpickupScheduleForDay.Where(p => (p.DayOfWeek == item.DayOfWeek)
                         && p.ID != item.ID).Any(p => p.StartTime < item.EndTime && p.EndTime > item.StartTime)))
            {
                System.Windows.Forms.MessageBox.Show("The selected Time range already exists");
                return;
            }

            item.UpdatedAt = DateTime.UtcNow;
            item.UpdatedAt = DateTime.UtcNow;

            IsBusy = true;
            POSDataAccess.UpdateOnDemandSchedule(item, new Action<IRestResponse>((xx) =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<UpdateOnDemandAvailabilityResponse>(xx.Content);
                    if (response.Status != 1)
                    {
                        AlertManager.ShowAlert(response.Message);
                        return;
                    }
                    item.IsReadOnlyModeRow = true;
                    item.ID = response.Record.ID;
                    // The server's ID and day are copied back before PickUpLoadDuration replaces
                    // the pickup collections.
                    item.DayOfWeek = response.Record.DayOfWeek;
                    PickUpLoadDuration();
                    AlertManager.ShowAlert(response.Message);
                }
            }));
        }

        #region Event Handlers
        private void OnViewLoaded()
        {

        }

        /// <summary>
        /// Sends only the on-demand switch, as bool.ToString text such as "True".
        /// </summary>
        private void EnableOnDemand()
        {
            var settings = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                UserId = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id),
                EnableOnDemand = IsEnableOnDemand.ToString(),
            };
            UpdateAppSettings(settings);
        }

        /// <summary>
        /// Sends only the sound switch, in the same text form as the on-demand switch.
        /// </summary>
        private void EnableOnDemandSound()
        {
            var settings = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                UserId = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id),
                EnableOnDemandSound = IsEnableOnDemandSound.ToString(),
            };
            UpdateAppSettings(settings);
        }

        /// <summary>
        /// Sends the on-demand switch together with the delivery ordering mode, so a mode change
        /// also resends the current switch value.
        /// </summary>
        private void DeliveryOnDemandAvailability()
        {
            var settings = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                UserId = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id),
                EnableOnDemand = IsEnableOnDemand.ToString(),
                OnDemandOrdering = SelectedCurrentOnDemand.ToString(),
            };
            UpdateAppSettings(settings);
        }

        /// <summary>
        /// Sends only the pickup ordering mode; it needs a non-null SelectedPickUpOnDemand.
        /// </summary>
        private void PickUpOnDemandAvailability()
        {
            var settings = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                UserId = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id),
                PickUpOnDemandOrdering = SelectedPickUpOnDemand.ToString(),
            };
            UpdateAppSettings(settings);
        }

        /// <summary>
        /// The fixed ordering-mode choices shared by the delivery and pickup selectors.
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
        /// Starts two independent requests, delivery then pickup. Their callbacks may finish in
        /// either order, and the first to finish clears IsBusy.
        /// </summary>
        private void LoadPickupAndDelivery()
        {            
            DeliveryLoadDurations();
            PickUpLoadDuration();
        }

        /// <summary>
        /// Fetches the selected club's delivery rows and sorts them into the weekday and date
        /// lists. It requires a selected course with a club.
        /// </summary>
        private void DeliveryLoadDurations()
        {
            IsBusy = true;
            POSDataAccess.GetOnDemandSchedule(ApplicationData.Instance.SelectedCourse.Club.ClubId,Delivery,
                xx =>
                {
                    IsBusy = false;
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // Both collections are replaced before the status check, so a reply with a
                        // status other than 1 leaves the delivery lists empty rather than keeping
                        // the old rows.
                        OnDemandDeliveryScheduleForDay = new ObservableCollection<OnDemandAvailabilitySchedule>();
                        OnDemandDeliveryScheduleForDate = new ObservableCollection<OnDemandAvailabilitySchedule>();
                        var response = JsonConvert.DeserializeObject<OnDemandAvailabilityResponse>(xx.Content);
                        if (response.Status != 1)
                        {
                            AlertManager.ShowAlert(response.Message);
                            return;
                        }
                         // A row goes to exactly one list by DayOfWeek. For example, records with
                         // DayOfWeek 1 and null put one row in each list. Both passes are queued
                         // on the UI dispatcher in order.
                         RunOnMainThread(() =>response.Record.ToList().ForEach(item => { if (item.DayOfWeek != null) { OnDemandDeliveryScheduleForDay.Add(item); } }));
                         RunOnMainThread(() =>response.Record.ToList().ForEach(item => { if (item.DayOfWeek == null) { OnDemandDeliveryScheduleForDate.Add(item); } }));
                    }
                });
        }

        /// <summary>
        /// Pickup counterpart of DeliveryLoadDurations, filling the pickup lists.
        /// </summary>
        private void PickUpLoadDuration()
        {
            IsBusy = true;
            POSDataAccess.GetOnDemandSchedule(ApplicationData.Instance.SelectedCourse.Club.ClubId, PickUp,
                xx =>
                {
                    IsBusy = false;
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // As in the delivery load, the pickup lists are emptied before the status
                        // is checked.
                        OnDemandpickupScheduleForDay = new ObservableCollection<OnDemandAvailabilitySchedule>();
                        OnDemandpickupScheduleForDate = new ObservableCollection<OnDemandAvailabilitySchedule>();
                        var response = JsonConvert.DeserializeObject<OnDemandAvailabilityResponse>(xx.Content);
                        if (response.Status != 1)
                        {
                            AlertManager.ShowAlert(response.Message);
                            return;
                        }
                        RunOnMainThread(() => response.Record.ToList().ForEach(item => { if (item.DayOfWeek != null) { OnDemandpickupScheduleForDay.Add(item); } }));
                        RunOnMainThread(() => response.Record.ToList().ForEach(item => { if (item.DayOfWeek == null) { OnDemandpickupScheduleForDate.Add(item); } }));
                    }
                });
        }

        /// <summary>
        /// Posts only the fields in requestBody. Status and Message are read from the raw JSON
        /// first, and Record is deserialized only when Status is 1. On any other status the message
        /// is shown twice, once as an alert and once in a message box. IsBusy is cleared for
        /// every HTTP status, and a non-OK status shows an error message.
        /// </summary>
        private void UpdateAppSettings(object requestBody)
        {
            // IsBusy is cleared on both branches of the callback, inside the dispatcher call on OK
            // and directly otherwise.
            IsBusy = true;
            POSDataAccess.SaveAppSettings(requestBody, new Action<IRestResponse>((xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // On OK, all parsing and alerts run through the WPF dispatcher so they touch
                    // the UI on its thread.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        // Reads Message and Status by name; Status is parsed from its text form,
                        // so a JSON 1 or "1" both give 1. Missing fields would make SelectToken
                        // return null.
                        JObject token = JObject.Parse(xx.Content);
                        var message = ((object)token.SelectToken("Message").Value<JValue>()).ToString();
                        var status = long.Parse(((object)token.SelectToken("Status").Value<JValue>()).ToString());
                        AlertManager.ShowAlert(message);
                        // Only a status of 1 with a non-null Record updates the shared settings; a
                        // failed save leaves them as they were.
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
                    }), new object[] { });
                }
                else
                {
                    IsBusy = false;
                    HandleUnprocessableResponseErrorMessage(true);
                }
            }));
        }

        /// <summary>
        /// Only these four values are copied into the shared settings; every other setting keeps
        /// its local value.
        /// </summary>
        private void SaveUpdatedSettings(RegisterSettingsResponse response)
        {
                ApplicationData.Instance.Settings.OnDemandOrdering = response.OnDemandOrdering;
                ApplicationData.Instance.Settings.PickUpOnDemandOrdering = response.PickUpOnDemandOrdering;
                ApplicationData.Instance.Settings.EnableOnDemandSound = response.EnableOnDemandSound;
                ApplicationData.Instance.Settings.EnableOnDemand = response.EnableOnDemand;
        }

        /// <summary>
        /// BeginInvoke queues the action on the WPF dispatcher and returns at once, so callers do
        /// not wait for it, and actions queued one after another run in that order.
        /// </summary>
        private void RunOnMainThread(Action action)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(action);
        }
        #endregion

    }
}
