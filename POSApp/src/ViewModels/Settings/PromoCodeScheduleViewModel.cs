/*
 * Shows and edits the time-of-day and day-of-week schedules of one promo code, which is handed to
 * the constructor as an object. The view's loaded command fetches the schedules for that promo
 * code and the selected course's club, filters them by the search time and weekday flags, and
 * rebuilds the bound collection on the UI thread. Rows are edited in place: add puts an unsaved
 * row at the top, edit stores a snapshot in the row's Clone, cancel restores that snapshot or
 * drops an unsaved row, save checks and posts one row, and remove asks for confirmation and then
 * deletes. Server replies arrive in callbacks, and IsBusy is raised before each load or save and
 * cleared in the reply branches.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Exported to MEF under its own concrete type.
    /// </summary>
    [Export(typeof (PromoCodeScheduleViewModel))]
    public class PromoCodeScheduleViewModel : ViewModelBase
    {
        #region "Properties"

        /// <summary>
        /// Backing field for IsBusy, which raises its change notification by hand instead of using
        /// GetPropertyValue and SetPropertyValue.
        /// </summary>
        private bool isBusy = false;
        /// <summary>
        /// The promo code whose schedules are listed; its ID keys both the fetch and the save
        /// payload.
        /// </summary>
        private PromoCodesResponseModel promoCode = null;

        /// <summary>
        /// Each reload assigns a new collection here instead of clearing the old one.
        /// </summary>
        public ObservableCollection<PromoCodeScheduleItem> PromoCodeSchedules
        {
            get { return GetPropertyValue<ObservableCollection<PromoCodeScheduleItem>>(); }
            set { SetPropertyValue(value); }
        }

        public bool IsBusy
        {
            get { return isBusy; }

            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        public PromoCodesResponseModel PromoCode
        {
            get { return promoCode; }

            set
            {
                promoCode = value;
                RaisePropertyChanged("PromoCode");
            }
        }

        /// <summary>
        /// Search filter applied on load: when set, a schedule is kept only if its StartTime to
        /// EndTime range contains this time, both ends inclusive, so 08:00 keeps both 07:00–08:00
        /// and 08:00–09:00.
        /// </summary>
        public TimeSpan? SelectedTime
        {
            get { return GetPropertyValue<TimeSpan?>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// The weekday search flags combine with AND. With Monday and Friday both set, only
        /// schedules active on both days remain, and with every flag false no weekday filtering
        /// happens.
        /// </summary>
        public bool SearchMonday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public bool SearchTuesday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public bool SearchWednesday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public bool SearchThursday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public bool SearchFriday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public bool SearchSaturday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public bool SearchSunday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        #endregion

        #region "Commands"

        /// <summary>
        /// ViewLoadedCommand and AddScheduleCommand take no argument; the other four receive the
        /// row they act on.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddScheduleCommand { get; set; }
        public ICommand EditScheduleCommand { get; set; }
        public ICommand SaveScheduleCommand { get; set; }
        public ICommand CancelScheduleCommand { get; set; }
        public ICommand RemoveScheduleCommand { get; set; }

        #endregion

        #region "Constructors"

        /// <summary>
        /// Leaves PromoCode, the commands and PromoCodeSchedules unset.
        /// </summary>
        public PromoCodeScheduleViewModel()
        {
        }

        /// <summary>
        /// The argument is cast with as, so anything other than a PromoCodesResponseModel leaves
        /// PromoCode null.
        /// </summary>
        public PromoCodeScheduleViewModel(object promoCodeScheduleViewModel)
        {
            // Set the Promo Code object
            PromoCode = promoCodeScheduleViewModel as PromoCodesResponseModel;

            // Initialize commands
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            AddScheduleCommand = new DelegateCommand(AddScheduleHandler);
            EditScheduleCommand = new DelegateCommand<PromoCodeScheduleItem>(OnEditSchedule);
            SaveScheduleCommand = new DelegateCommand<PromoCodeScheduleItem>(SaveSchedule);
            CancelScheduleCommand = new DelegateCommand<PromoCodeScheduleItem>(OnCancelSchedule);
            RemoveScheduleCommand = new DelegateCommand<PromoCodeScheduleItem>(OnRemoveSchedule);

            // Initialize promo code schedule list
            PromoCodeSchedules = new ObservableCollection<PromoCodeScheduleItem>();
        }

        #endregion

        #region "Private Methods"

        /// <summary>
        /// Handler for view loaded
        /// </summary>
        private void OnViewLoaded()
        {
            // The search filters are read only during this fetch, so changing them has no effect
            // until the next load.
            GetPromoCodeSchedule();
        }

        /// <summary>
        /// Add schedule handler
        /// </summary>
        private void AddScheduleHandler()
        {
            // A new row defaults to 07:00–08:00 with no day selected and opens in edit mode. Id is
            // not set, so the row stays at its default Id and save, cancel and remove treat it as
            // unsaved.
            var item = new PromoCodeScheduleItem
            {
                StartTime = new TimeSpan(7, 0 ,0),
                EndTime = new TimeSpan(8, 0 ,0),
                Monday = false,
                Tuesday = false,
                Wednesday = false,
                Thursday = false,
                Friday = false,
                Saturday = false,
                Sunday = false,
                CreatedAt = DateTime.Now,
                IsReadOnlyModeRow = false
            };

            // Inserted at index 0 so the new row appears at the top of the list.
            PromoCodeSchedules.Insert(0, item);
        }
        
        /// <summary>
        /// Save schedule
        /// </summary>
        /// <param name="item"></param>
        public void SaveSchedule(PromoCodeScheduleItem item)
        {
            // Only exceptions thrown while checking and starting the post reach the catch below;
            // the reply callback runs outside this try.
            try
            {
                // A null row is ignored without any alert.
                if (item == null) {return;}

                // Equal or reversed times are rejected, so 08:00–08:00 fails, and a range cannot
                // wrap past midnight: 22:00–01:00 is refused.
                if (item.EndTime <= item.StartTime)
                {
                    AlertManager.ShowAlert("EndTime should be greater than StartTime", null, 2000);
                    return;
                }

                // The row's WeekDisplayText serves as the day-of-week check, and a blank value
                // blocks the save.
                if (string.IsNullOrWhiteSpace(item.WeekDisplayText))
                {
                    AlertManager.ShowAlert("Day of the Week is invalid", null, 2000);
                    return;
                }
                
                // Both dates are optional. They are compared only when both are present, and equal
                // dates pass.
                if (item.StartDate != null && item.EndDate != null)
                {
                    if (item.StartDate.Value > item.EndDate.Value)
                    {
                        AlertManager.ShowAlert("Start Date must be on or before End Date", null, 2000);
                        return;
                    }
                }
                
                // Raised before the post. Each reply branch clears it, except a successful save of
                // a new row, where the reload clears it.
                IsBusy = true;
                // UpdatedAt is in UTC while new rows get a local CreatedAt, and neither is in the
                // payload. Times are sent as hh:mm strings, so 7 hours 5 minutes becomes "07:05".
                item.UpdatedAt = DateTime.UtcNow;

                // Update the record
                POSDataAccess.PostPromoCodeSchedule(new 
                {
                    Id = item.Id, 
                    ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId, 
                    PromoCodeId = PromoCode.ID, 
                    StartTime = item.StartTime.ToString("hh\\:mm"), 
                    EndTime = item.EndTime.ToString("hh\\:mm"), 
                    Monday = item.Monday, 
                    Tuesday = item.Tuesday, 
                    Wednesday = item.Wednesday,
                    Thursday = item.Thursday,
                    Friday = item.Friday,
                    Saturday = item.Saturday,
                    Sunday = item.Sunday,
                    StartDate = item.StartDate,
                    EndDate = item.EndDate
                }, response =>
                    {
                        //Check the status code
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            // Parsed on the callback thread; only the UI work below is moved to
                            // the dispatcher.
                            var result = JsonConvert.DeserializeObject<ObjectResponseBody>(response.Content);

                            // UI changes run through the dispatcher. On success, a row that was
                            // new (Id 0) causes a full reload, so it is replaced by the list the
                            // server returns, while an existing row stays as edited and switches
                            // to read-only.
                            Application.Current.Dispatcher.BeginInvoke(
                            new System.Action(() =>
                            {
                                // Check status condition
                                if (result.Status != 1)
                                {
                                    // The server rejected the save, so its message is shown.
                                    AlertManager.ShowAlert(result.Message, null, 2000);

                                    // Disable the busy indicator
                                    IsBusy = false;
                             
                                    // Returns with the row still editable so the user can correct
                                    // it and save again.
                                    return;
                                }

                                // Set the read mode on row
                                item.IsReadOnlyModeRow = true;
                                
                                // Notice alert
                                AlertManager.ShowAlert(result.Message, null, 2000);

                                // Refresh data
                                if (item.Id == 0)
                                { GetPromoCodeSchedule();}
                                else
                                {
                                    // Disable the busy indicator
                                    IsBusy = false;
                                }
                            }));
                        }
                        else
                        {
                            // Any HTTP status other than OK ends here, and the row stays in edit
                            // mode.
                            Application.Current.Dispatcher.BeginInvoke(
                                new System.Action(() =>
                                {
                                    AlertManager.ShowAlert("Failed to save schedule. Please try again.", null, 2000);

                                    // Disable the busy indicator
                                    IsBusy = false;
                                }));
                        }
                    });

            }
            catch (Exception ex)
            {
                // The app-specific caption is hardcoded here.
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        
        /// <summary>
        /// Fetch promo code schedules
        /// </summary>
        private void GetPromoCodeSchedule()
        {
            // Cleared in each reply branch below.
            IsBusy = true;

            // Schedules are fetched per club, together with the promo code ID.
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            POSDataAccess.GetPromoCodeSchedule(PromoCode.ID, clubId, response =>
            {
                //Check the status code
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // Parsed off the UI thread. The status-failure branch below and the non-OK
                    // branch show their alert and clear IsBusy on the callback thread, not through
                    // the dispatcher.
                    var result = JsonConvert.DeserializeObject<PromoCodeScheduleResponse>(response.Content);

                    // Check status condition
                    if (result.Status != 1)
                    {
                        // The server reported a failure, so the current list is left as it was.
                        AlertManager.ShowAlert(result.Message, null, 2000);
                             
                        // Disable the busy indicator
                        IsBusy = false;
                             
                        return;
                    }
                    
                    // Rebuilding the list happens on the UI thread because the bound collection is
                    // replaced and filled.
                    Application.Current.Dispatcher.BeginInvoke(
                        new System.Action(() =>
                        {
                            // A fresh collection drops every current row, including rows still in
                            // edit mode, whose unsaved changes are lost.
                            PromoCodeSchedules = new ObservableCollection<PromoCodeScheduleItem>();
                            // The Where filters below are chained lazily and run only when ToList
                            // executes.
                            var list = result.Record.Settings.AsEnumerable();

                            // StartTime Filter
                            if (SelectedTime != null)
                            {
                                // SelectedTime is not null inside this branch, so the lifted
                                // TimeSpan comparisons test real values, inclusive at both ends.
                                list = list.Where(p => p.StartTime <= SelectedTime && p.EndTime >= SelectedTime);
                            }

                            // Monday Filter
                            if (SearchMonday)
                            {
                                // Each selected day adds another Where, narrowing the list
                                // further.
                                list = list.Where(p => p.Monday == true);
                            }
                            
                            // Tuesday Filter
                            if (SearchTuesday)
                            {
                                list = list.Where(p => p.Tuesday == true);
                            }
                            
                            // Wednesday Filter
                            if (SearchWednesday)
                            {
                                list = list.Where(p => p.Wednesday == true);
                            }
                            
                            // Thursday Filter
                            if (SearchThursday)
                            {
                                list = list.Where(p => p.Thursday == true);
                            }
                            
                            // Friday Filter
                            if (SearchFriday)
                            {
                                list = list.Where(p => p.Friday == true);
                            }
                            
                            // Saturday Filter
                            if (SearchSaturday)
                            {
                                list = list.Where(p => p.Saturday == true);
                            }
                            
                            // Sunday Filter
                            if (SearchSunday)
                            {
                                list = list.Where(p => p.Sunday == true);
                            }

                            // The filtered result is materialised once, then added row by row into
                            // the new collection.
                            list.ToList().ForEach(s =>
                            {
                                // Rows are added in the server's order, minus those filtered out.
                                PromoCodeSchedules.Add(s);
                            });
                            
                            // Disable the busy indicator
                            IsBusy = false;
                        }));
                }
                else
                {
                    // Notice alert
                    AlertManager.ShowAlert("Failed to load schedules. Please try again.", null, 2000);

                    // Disable the busy indicator
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Handler To Edit Schedule
        /// </summary>
        /// <param name="item"></param>
        private void OnEditSchedule(PromoCodeScheduleItem item)
        {
            // Make a copy of this item for canceling 
            item.Clone = new PromoCodeScheduleItem
            {
                PromoCodeId = item.PromoCodeId,
                StartTime = item.StartTime,
                EndTime = item.EndTime,
                Monday = item.Monday,
                Tuesday = item.Tuesday,
                Wednesday = item.Wednesday,
                Thursday = item.Thursday,
                Friday = item.Friday,
                Saturday = item.Saturday,
                Sunday = item.Sunday,
                StartDate = item.StartDate,
                EndDate = item.EndDate,
            };

            //Set isReadOnly mode for row
            item.IsReadOnlyModeRow = false;
        }

        /// <summary>
        /// Remove promo code schedule
        /// </summary>
        /// <param name="item"></param>
        private void OnRemoveSchedule(PromoCodeScheduleItem item)
        {
            // A null row is ignored.
            if (item == null) { return; }

            // The Windows Forms message box is used for this confirmation; only Yes continues.
            if (System.Windows.Forms.MessageBox.Show("Are you sure you want to remove this Promo Code Schedule?", "Delete Confirmation",
                    System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                // Delete saved record
                if (item.Id > 0)
                {
                    // Only saved rows (Id greater than 0) go to the server. Unsaved rows are
                    // removed locally in the else branch.
                    var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

                    // The row leaves the list only after the server confirms the delete.
                    POSDataAccess.DeletePromoCodeSchedule(item.Id, clubId, response =>
                    {
                        //Check the status code
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            // Parsed on the callback thread before the status check.
                            var result = JsonConvert.DeserializeObject<ObjectResponseBody>(response.Content);

                            // Check status condition
                            if (result.Status != 1)
                            {
                                // A server rejection shows its message from the callback thread
                                // and keeps the row.
                                AlertManager.ShowAlert(result.Message, null, 2000);

                                // Returns without touching the collection.
                                return;
                            }

                            // Removing the row from the bound collection happens on the UI thread.
                            Application.Current.Dispatcher.BeginInvoke(
                                new System.Action(() =>
                                {
                                    // Remove record
                                    PromoCodeSchedules.Remove(item);

                                    // Notice success
                                    AlertManager.ShowAlert(result.Message, null, 2000);
                                }));
                        }
                        else
                        {
                            // Notice failure
                            AlertManager.ShowAlert("Failed to delete schedule. Please try again.", null, 2000);
                        }
                    });
                }
                else
                {
                    // Remove record
                    PromoCodeSchedules.Remove(item);
                    
                    // Notice success
                    AlertManager.ShowAlert("Success", null, 2000);
                }
            }
        }
        
        /// <summary>
        /// Handler To Cancel Schedule
        /// </summary>
        /// <param name="item"></param>
        private void OnCancelSchedule(PromoCodeScheduleItem item)
        {
            // Saved rows (Id greater than 0) are reverted. Any other row was never saved, so
            // cancel removes it.
            if (item.Id > 0)
            {
                // Check if the clone object is null
                if (item.Clone == null)
                {
                    // Just set read-only mode for row
                    item.IsReadOnlyModeRow = true;
                }
                else
                {
                    //Revert back all properties from the Clone object
                    item.PromoCodeId = item.Clone.PromoCodeId;
                    // Clone is set only by edit; a null Clone means there is nothing to restore.
                    // Only the snapshot fields are restored, so Id, CreatedAt and UpdatedAt keep
                    // their current values.
                    item.StartTime = item.Clone.StartTime;
                    item.EndTime = item.Clone.EndTime;
                    item.Monday = item.Clone.Monday;
                    item.Tuesday = item.Clone.Tuesday;
                    item.Wednesday = item.Clone.Wednesday;
                    item.Thursday = item.Clone.Thursday;
                    item.Friday = item.Clone.Friday;
                    item.Saturday = item.Clone.Saturday;
                    item.Sunday = item.Clone.Sunday;
                    item.StartDate = item.Clone.StartDate;
                    item.EndDate = item.Clone.EndDate;
                    // Cleared so that a later cancel without a new edit does not reapply an old
                    // snapshot.
                    item.Clone = null;

                    //Set isReadOnly mode for row
                    item.IsReadOnlyModeRow = true;
                }
            }
            else
            {
                // Remove new record
                PromoCodeSchedules.Remove(item);   
            }
        }
        
        #endregion
    }
}
