/*
 * Manages the golf outing event screen's venue schedule rows, ledger entries, and order-tracking
 * terminal locations. Each server call goes through POSDataAccess with a callback. Most callbacks
 * move collection changes onto the WPF dispatcher before touching bound lists. Venue rows can be
 * switched to edit mode with a backup snapshot, deleted after a confirmation, added as one blank
 * row, or built read-only from saved data. Turning on order tracking loads the event's orders and
 * then chains two requests: one for the club's terminal locations, and one for the locations the
 * event already tracks. These are merged into TerminalLocations. Ticking or unticking a location
 * then adds or deletes it on the server.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Extensions;

namespace POSApp.ViewModels.EventManager
{
    public partial class GolfOutingAddNewEventViewModel : AddNewGolfEventViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Makes the row editable and snapshots its current values into a fresh
        /// EventVenueScheduleDataBackup object, so the row's edits do not write into the backup.
        /// </summary>
        void OnEditEventVenueSchedule(EventVenueScheduleData eventVenueScheduleData)
        {
            eventVenueScheduleData.IsReadOnlyModeRow = false;
            eventVenueScheduleData.EventVenueScheduleDataBackup = new EventVenueScheduleData();
            eventVenueScheduleData.EventVenueScheduleDataBackup.Id = eventVenueScheduleData.Id;
            eventVenueScheduleData.EventVenueScheduleDataBackup.ClubId = eventVenueScheduleData.ClubId;
            eventVenueScheduleData.EventVenueScheduleDataBackup.CustomerId = eventVenueScheduleData.CustomerId;
            eventVenueScheduleData.EventVenueScheduleDataBackup.SelectEventTimeline = eventVenueScheduleData.SelectEventTimeline;
            eventVenueScheduleData.EventVenueScheduleDataBackup.SelectEventVenueType = eventVenueScheduleData.SelectEventVenueType;
            eventVenueScheduleData.EventVenueScheduleDataBackup.SelectEventVenue = eventVenueScheduleData.SelectEventVenue;
            eventVenueScheduleData.EventVenueScheduleDataBackup.Notes = eventVenueScheduleData.Notes;
            // StartDateTime and EndDateTime are split into separate date and time-of-day parts.
            // For example, a start at 14:30 gives StartDate as midnight of that day and StartTime
            // as 14:30:00. The combined values are also kept.
            eventVenueScheduleData.EventVenueScheduleDataBackup.StartDate = eventVenueScheduleData.StartDateTime.Date;
            eventVenueScheduleData.EventVenueScheduleDataBackup.StartTime = eventVenueScheduleData.StartDateTime.TimeOfDay;
            eventVenueScheduleData.EventVenueScheduleDataBackup.EndDate = eventVenueScheduleData.EndDateTime.Date;
            eventVenueScheduleData.EventVenueScheduleDataBackup.EndTime = eventVenueScheduleData.EndDateTime.TimeOfDay;
            eventVenueScheduleData.EventVenueScheduleDataBackup.StartDateTime = eventVenueScheduleData.StartDateTime;
            eventVenueScheduleData.EventVenueScheduleDataBackup.EndDateTime = eventVenueScheduleData.EndDateTime;
            eventVenueScheduleData.EventVenueScheduleDataBackup.SetUpMinutes = eventVenueScheduleData.SetUpMinutes;
            eventVenueScheduleData.EventVenueScheduleDataBackup.TearDownMinutes = eventVenueScheduleData.TearDownMinutes;
            eventVenueScheduleData.EventVenueScheduleDataBackup.EventId = eventVenueScheduleData.EventId;
            eventVenueScheduleData.EventVenueScheduleDataBackup.EventTimelineId = eventVenueScheduleData.EventTimelineId;
            eventVenueScheduleData.EventVenueScheduleDataBackup.VenueId = eventVenueScheduleData.VenueId;
            eventVenueScheduleData.EventVenueScheduleDataBackup.VenueTypeId = eventVenueScheduleData.VenueTypeId;
            eventVenueScheduleData.EventVenueScheduleDataBackup.VenueTitle = eventVenueScheduleData.VenueTitle;
        }

        /// <summary>
        /// A null row is ignored. Otherwise the user must confirm with Yes before the server delete
        /// by the row's Id is sent.
        /// </summary>
        public void OnDeleteEventVenueSchedule(EventVenueScheduleData eventVenueScheduleData)
        {
            if (eventVenueScheduleData == null)
                return;
            if (System.Windows.Forms.MessageBox.Show("Are you sure, you want to remove the Venue? ", "Delete Confirmation", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                POSDataAccess.DeleteEventVenueSchedule(eventVenueScheduleData.Id, xx =>
                {
                    // The row is removed only when the response is HTTP 200 and its body Status is
                    // 1. Every other result leaves the row in place and shows nothing.
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<ObjectResponseBody>(xx.Content);
                        if (response.Status != 1)
                            return;
                        // The response callback may run off the UI thread, so the bound list is
                        // changed and the alert shown through the dispatcher.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            EventVenueSchedulesList.Remove(eventVenueScheduleData);
                            AlertManager.ShowAlert(response.Message, null, 2000);
                        }));
                    }
                });
            }
        }

        void AddEventVenueSchedule()
        {
            // Only one unsaved row (Id 0) may exist at a time. For example, a list with Ids 5 and
            // 7 gets a new row, while a list already holding Ids 0 and 5 is left as is.
            if (EventVenueSchedulesList.Where(x => x.Id == 0).ToList().Count == 0)
            {
                var eventVenueData = new EventVenueScheduleData();
                eventVenueData.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                eventVenueData.IsArchived = false;
                eventVenueData.IsReadOnlyModeRow = false;
                // Eventobj.StartDate and EndDate must have values here, because reading .Value on
                // an empty nullable throws InvalidOperationException.
                eventVenueData.StartDate = Eventobj.StartDate.Value;
                eventVenueData.StartTime = Eventobj.StartTime;
                eventVenueData.EndDate = Eventobj.EndDate.Value;
                eventVenueData.EndTime = Eventobj.EndTime;
                // Inserting at index 0 puts the new editable row first in the list.
                EventVenueSchedulesList.Insert(0, eventVenueData);
            }
        }

        /// <summary>
        /// Opens a modal popup owned by the main window. It receives teeSheetCourseResourceResponce
        /// as that field currently stands, and that field is filled asynchronously by
        /// GetTeeSheetRecourseSettings.
        /// </summary>
        void OpenManageGolfOutingResources(GolfLeagueScheduleData golfLeagueScheduleData)
        {
            var owner = System.Windows.Application.Current.MainWindow;
            DialogWindows.SpecialEvent.ManageGolfOutingResourcesPopup popup = new DialogWindows.SpecialEvent.ManageGolfOutingResourcesPopup(golfLeagueScheduleData, teeSheetCourseResourceResponce, EventAggregator);
            popup.Owner = owner;
            popup.ShowDialog();
        }

        void GetTeeSheetRecourseSettings()
        {
            POSDataAccess.GetTeeSheetRecourseSettings(ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
            {
                // A 401 logs the user out. Any status other than 200 or 401 leaves the cached
                // settings unchanged.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // Kept for the manage-resources popup, which receives the whole response.
                    teeSheetCourseResourceResponce = JsonConvert.DeserializeObject<TeeSheetCourseResourceResponce>(xx.Content);
                }
            });
        }

        /// <summary>
        /// Fetches the ledger for the current event id. A 401 logs out, a 200 rebuilds
        /// EventLedgerList on the dispatcher, and any other status passes the transport
        /// ErrorMessage to HandleResponseMessage.
        /// </summary>
        void LoadEventLedgers()
        {
            POSDataAccess.GetEventLedgerDetails(Eventobj.ID, (System.Action<RestSharp.IRestResponse>)(xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var response = JsonConvert.DeserializeObject<EventLedgerResponseBody>(xx.Content);
                        if (response.Record != null)
                        {
                            // PaidAt values are converted from UTC to local time. A missing PaidAt
                            // becomes the current UTC time before conversion, so it shows as the
                            // moment of loading. For example, at UTC+2, 10:00 becomes 12:00.
                            response.Record.ForEach(e => e.PaidAt = TimeZone.CurrentTimeZone.ToLocalTime(e.PaidAt ?? DateTime.UtcNow));
                            // The whole collection is replaced instead of cleared and refilled.
                            EventLedgerList = new ObservableCollection<EventLedgerData>(response.Record);
                        }
                        else
                            EventLedgerList = new ObservableCollection<EventLedgerData>();
                    }));
                }
                else
                    this.HandleResponseMessage(xx.ErrorMessage);
            }));
        }

        void OpenLedgerReceiptDetails(EventLedgerData eventLedger)
        {
            // The receipt opens only when ShowReceipts cast to byte is 0. For any other value,
            // clicking does nothing.
            if ((byte)ApplicationData.Instance.ShowReceipts == 0)
            {
                // An OrderId of zero or below has no receipt to show, so a message box appears
                // instead.
                if (eventLedger.OrderId > 0)
                {              
                    var popup = new DialogWindows.ReceiptPopupView(eventLedger.OrderId, this.EventAggregator);
                    popup.Owner = golfOutingAddNewEventWindow;
                    popup.ShowDialog();
                }
                else
                {
                    System.Windows.MessageBox.Show("This Order does not associate Ledger.");
                }
            }
        }

        /// <summary>
        /// A new adjustment dialog is created on each call and shown modally over the event window.
        /// Its view model's AfterSave reloads the ledger.
        /// </summary>
        public void OnMakeVoucherAdjustment(object obj)
        {
            eventAdjustmentWindow = new DialogWindows.EventAdjustmentDialogWindow(this.EventAggregator, Eventobj);
            eventAdjustmentWindow.Owner = golfOutingAddNewEventWindow;
            eventAdjustmentWindow.viewModel.AfterSave += EventAdjustment_AfterSave;
            eventAdjustmentWindow.ShowDialog();        
        }

        public void OnInstructionGolfTimeLine(object obj)
        {
            // The 'as' cast yields null when obj is not an EventTimeLineDetails, and that null is
            // passed to the popup.
            var eventTimeLine = obj as EventTimeLineDetails;
            timeLineInstructionsPopup = new DialogWindows.SpecialEvent.TimeLineInstructionsPopup(this.EventAggregator, Eventobj, eventTimeLine);
            timeLineInstructionsPopup.Owner = golfOutingAddNewEventWindow;
            // This popup shares the adjustment save handler, so saving instructions also reloads
            // the ledger.
            timeLineInstructionsPopup.viewModel.AfterSave += EventAdjustment_AfterSave;
            timeLineInstructionsPopup.ShowDialog();
        }

        /// <summary>
        /// Shared AfterSave handler for both dialogs. It refreshes EventLedgerList from the server.
        /// </summary>
        public void EventAdjustment_AfterSave(object sender, EventArgs e)
        {
            LoadEventLedgers();
        }

        /// <summary>
        /// Set from the Totals of the order-tracking response. Change notification is raised on
        /// every assignment, even when the value is the same.
        /// </summary>
        public decimal TotalEventTrackingAmount
        {
            get { return totalEventTrackingAmount; }
            set
            {
                totalEventTrackingAmount = value;
                this.RaisePropertyChanged(nameof(TotalEventTrackingAmount));
            }
        }

        /// <summary>
        /// Every set to true starts both the order load and the terminal location load. Setting
        /// false only stores the flag. Change notification is raised before either request
        /// completes.
        /// </summary>
        public bool IsOrderTrackingSelected
        {
            get { return isOrderTrackingSelected; }
            set
            {
                isOrderTrackingSelected = value;
                if (isOrderTrackingSelected == true)
                {
                    LoadEventOrderTracking();
                    PopulateTerminalLocations();
                }
                this.RaisePropertyChanged(nameof(IsOrderTrackingSelected));
            }
        }
        public ObservableCollection<EventTrackingOrderData> OrderTrackingList
        {
            get { return orderTrackingList; }
            set
            {
                orderTrackingList = value;
                this.RaisePropertyChanged(nameof(OrderTrackingList));
            }
        }

        /// <summary>
        /// Holds every terminal location of the club, each wrapped as a tracking row whose
        /// IsSelected says whether the event already tracks it.
        /// </summary>
        public ObservableCollection<EventTrackingTerminalLocation> TerminalLocations
        {
            get { return GetPropertyValue<ObservableCollection<EventTrackingTerminalLocation>>(nameof(TerminalLocations)); }
            set { SetPropertyValue(value, nameof(TerminalLocations)); }
        }
        /// <summary>
        /// Holds the tracking rows saved on the server for this event, as returned by the tracking
        /// request.
        /// </summary>
        public ObservableCollection<EventTrackingTerminalLocation> EventTrackingTerminalLocationList
        {
            get { return GetPropertyValue<ObservableCollection<EventTrackingTerminalLocation>>(nameof(EventTrackingTerminalLocationList)); }
            set { SetPropertyValue(value, nameof(EventTrackingTerminalLocationList)); }
        }

        /// <summary>
        /// A copy of EventTrackingTerminalLocationList, rebuilt after each merge, with every entry
        /// marked selected.
        /// </summary>
        public ObservableCollection<EventTrackingTerminalLocation> SelectedTerminalLocations
        {
            get { return GetPropertyValue<ObservableCollection<EventTrackingTerminalLocation>>(nameof(SelectedTerminalLocations)); }
            set { SetPropertyValue(value, nameof(SelectedTerminalLocations)); }
        }

        public ICommand LoadEventOrderTrackingCommand { get; set; }
        public ICommand CheckedEventTrackingSelectionCommand { get; set; }
        public ICommand OpenEventTrackingOrderReceiptCommand { get; set; }
        /// <summary>
        /// Requests orders tracked for this club and event. Status handling matches
        /// LoadEventLedgers.
        /// </summary>
        void LoadEventOrderTracking()
        {
            POSDataAccess.TrackOrdersWithEventId(ApplicationData.Instance.SelectedCourse.Club.ClubId, this.Eventobj.ID, (System.Action<RestSharp.IRestResponse>)(xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var response = JsonConvert.DeserializeObject<EventTrackingOrderResponseBody>(xx.Content);
                        if (response.Record != null)
                        {
                            // Same UTC-to-local conversion and null fallback as the ledger load.
                            response.Record.ForEach(e => e.PaidAt = TimeZone.CurrentTimeZone.ToLocalTime(e.PaidAt ?? DateTime.UtcNow));
                            OrderTrackingList = new ObservableCollection<EventTrackingOrderData>(response.Record);
                            // Convert.ToString turns a null Totals into an empty string, so both
                            // null and empty give 0. A value such as "125.50" is converted to
                            // 125.50. When Record is null, the total keeps its previous value.
                            TotalEventTrackingAmount = Convert.ToString(response.Totals) != "" ? Convert.ToDecimal(response.Totals) : 0;
                        }
                        else
                            OrderTrackingList = new ObservableCollection<EventTrackingOrderData>();
                    }));
                }
                else
                    this.HandleResponseMessage(xx.ErrorMessage);
            }));
        }

        /// <summary>
        /// Synchronously resets TerminalLocations to a new empty collection, then fetches the
        /// club's locations. Only a 200 response with a non-null Record and location list continues
        /// to the tracking merge. Any other result leaves the list empty.
        /// </summary>
        void PopulateTerminalLocations()
        {

            TerminalLocations = new ObservableCollection<EventTrackingTerminalLocation>();
            POSDataAccess.GetLocationsByClub(ApplicationData.Instance.SelectedCourse.Club.ClubId, (System.Action<RestSharp.IRestResponse>)(xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var terminalResponse = JsonConvert.DeserializeObject<TerminalResponseBody>(xx.Content);
                    if (terminalResponse.Record != null)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // The locations are copied into a new List before being handed to the
                            // merge step.
                            var terminalLocationsList = terminalResponse.Record.TerminalLocations == null ? null
                                : new List<TerminalLocation>(terminalResponse.Record.TerminalLocations);
                            if (terminalLocationsList != null)
                            {
                                GetEventTrackingTerminalLocationList(terminalLocationsList);
                            }
                        }));
                    }
                }
            }));
        }
        /// <summary>
        /// Second step of the chain. It fetches the event's saved tracking rows, then builds one
        /// tracking row per club location into TerminalLocations. IsBusy is raised for the duration
        /// of the request.
        /// </summary>
        void GetEventTrackingTerminalLocationList(List<TerminalLocation> terminalLocationsList)
        {
            var courseId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            IsBusy = true;
            POSDataAccess.GetEventTrackingTerminalLocation(courseId, Eventobj.ID, (System.Action<RestSharp.IRestResponse>)(x =>
            {
                IsBusy = false;
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                }
                else if (x.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<EventTrackingResponseBody>(x.Content);
                    // The merge needs body Status 1 and a non-null Record. Without them
                    // TerminalLocations stays as the empty collection from
                    // PopulateTerminalLocations.
                    if (response.Status == 1 && response.Record != null)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (response.Record.EventTrackingTerminalLocations != null)
                            {
                                EventTrackingTerminalLocationList = new ObservableCollection<EventTrackingTerminalLocation>(response.Record.EventTrackingTerminalLocations.ToList());
                                // Rows are matched by TerminalLocationId against the club
                                // location's Id. For example, club locations 1, 2 and 3, with the
                                // event tracking location 2 under saved Id 40, give rows 1
                                // unselected, 2 selected with Id 40, and 3 unselected with the
                                // default Id.
                                foreach (var terminalData in terminalLocationsList)
                                {
                                    var currentData = EventTrackingTerminalLocationList.Where(a => a.TerminalLocationId == terminalData.Id).FirstOrDefault();

                                    var eventTrackingTerminalData = new EventTrackingTerminalLocation();
                                    eventTrackingTerminalData.ClubId = terminalData.ClubId;
                                    eventTrackingTerminalData.EventId = eventobj.ID;
                                    eventTrackingTerminalData.TerminalLocation = terminalData;
                                    eventTrackingTerminalData.TerminalLocationId = terminalData.Id;

                                    if (currentData != null)
                                    {
                                        // Copying the saved Id is what lets a later untick delete
                                        // the correct server record.
                                        eventTrackingTerminalData.Id = currentData.Id;
                                        eventTrackingTerminalData.IsSelected = true;
                                    }
                                    else
                                    {
                                        eventTrackingTerminalData.IsSelected = false;
                                    }
                                    // Rows are added to the collection created at the start of
                                    // PopulateTerminalLocations, so each reload starts from an
                                    // empty list.
                                    TerminalLocations.Add(eventTrackingTerminalData);
                                }
                                // Every saved tracking row is flagged selected before being copied
                                // into SelectedTerminalLocations.
                                EventTrackingTerminalLocationList.ForEach(a =>
                                 {
                                     a.IsSelected = true;
                                 });
                                SelectedTerminalLocations = new ObservableCollection<EventTrackingTerminalLocation>(EventTrackingTerminalLocationList);
                                IsBusy = false;
                            }
                        }));
                    }
                }
                IsBusy = false;
            }));
        }

        /// <summary>
        /// Acts on IsSelected as it stands when called: true sends an add, and false sends a delete
        /// of the row.
        /// </summary>
        void CheckedEventTrackingSelection(EventTrackingTerminalLocation eventTrackingTerminalLocationData)
        {
            if (eventTrackingTerminalLocationData.IsSelected == true)
            {
                OnAddEventTrackingTerminalLocation(eventTrackingTerminalLocationData);
            }
            else
            {
                OnRemoveEventTrackingTerminalLocation(eventTrackingTerminalLocationData);
            }
        }
        void OnAddEventTrackingTerminalLocation(EventTrackingTerminalLocation eventTrackingTerminalLocationData)
        {
            // IsBusy is cleared as soon as the callback runs, whatever the status.
            IsBusy = true;
            // The new tracking row is posted without an Id. After a successful add the list is
            // reloaded, so the row carries its saved Id.
            POSDataAccess.AddEventTrackingTerminalLocation(eventTrackingTerminalLocationData, xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<EventTrackingResponseBody>(xx.Content);
                    if (response.Status == 1)
                    {
                        AlertManager.ShowAlert(response.Message, null, 2000);
                        // After a successful add, the full two-step location load runs again on
                        // the dispatcher, which rebuilds TerminalLocations from scratch.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(PopulateTerminalLocations));
                    }
                }
                else
                {
                    // Statuses other than 200 and 401 show a generic error, and the row keeps its
                    // ticked state.
                    System.Windows.MessageBox.Show("Something went wrong");
                }
            });
        }

        /// <summary>
        /// Deletes by the row's Id, which only a saved row carries, either from the merge or from
        /// the reload after an add. Success shows the server message, and the lists are not
        /// rebuilt.
        /// </summary>
        void OnRemoveEventTrackingTerminalLocation(EventTrackingTerminalLocation eventTrackingTerminalLocationData)
        {
            POSDataAccess.DeleteEventTrackingTerminalLocation(eventTrackingTerminalLocationData.Id, (System.Action<RestSharp.IRestResponse>)(x =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    IsBusy = false;
                    this.LogoutonUnAuthorizedAccess();
                }
                else if (x.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<EventTrackingResponseBody>(x.Content);
                    if (response.Status == 1)
                    {
                        AlertManager.ShowAlert(response.Message, null, 2000);
                    }
                }
            }));
        }
        /// <summary>
        /// Same ShowReceipts and OrderId gating as OpenLedgerReceiptDetails, applied to a tracked
        /// order row.
        /// </summary>
        void OpenEventTrackingOrderReceiptDetails(EventTrackingOrderData eventTrackingOrderData)
        {
            if ((byte)ApplicationData.Instance.ShowReceipts == 0)
            {
                if (eventTrackingOrderData.OrderId > 0)
                {
                  
                    var popup = new DialogWindows.ReceiptPopupView(eventTrackingOrderData.OrderId, this.EventAggregator);
                    popup.Owner = golfOutingAddNewEventWindow;
                    popup.ShowDialog();
                }
                else
                {
                    System.Windows.MessageBox.Show("This Order does not associate Ledger.");
                }
            }
        }

        /// <summary>
        /// Builds a read-only display row from saved venue data and appends it to the end of
        /// EventVenueSchedulesList. AddEventVenueSchedule, by contrast, inserts at the top.
        /// </summary>
        void AddReadOnlyEventVenueSchedule(EventVenueScheduleData venue)
        {
            var eventVenueData = new EventVenueScheduleData();
            eventVenueData.Id = venue.Id;
            eventVenueData.ClubId = venue.ClubId;
            eventVenueData.VenueId = venue.VenueId;
            eventVenueData.VenueTitle = venue.VenueTitle;
            eventVenueData.VenueTypeId = venue.VenueTypeId;
            eventVenueData.CustomerId = venue.CustomerId;
            eventVenueData.EventId = venue.EventId;
            eventVenueData.EventTimelineId = venue.EventTimelineId;
            eventVenueData.IsArchived = venue.IsArchived;
            eventVenueData.Notes = venue.Notes;
            eventVenueData.IsReadOnlyModeRow = true;
            // Selections are resolved by id from the loaded lookups. If a lookup list is null or
            // has no match, the null-conditional chain leaves the selection null instead of
            // throwing.
            eventVenueData.SelectEventVenueType = EventVenueResourcesAndTypesList?.Where(x => x.Id == venue.VenueTypeId).FirstOrDefault();
            // The venue is found in two steps: first the venue type by VenueTypeId, then the venue
            // by VenueId within that type's EventVenueResources. A venue filed under a different
            // type is therefore not found.
            eventVenueData.SelectEventVenue = EventVenueResourcesAndTypesList?.FirstOrDefault(x => x.Id == venue.VenueTypeId)?.EventVenueResources?.FirstOrDefault(x => x.Id == venue.VenueId);
            eventVenueData.SelectEventTimeline = GolfEventTimeLine?.Where(x => x.Id == venue.EventTimelineId).FirstOrDefault();
            eventVenueData.StartDate = venue.StartDateTime.Date;
            eventVenueData.StartTime = venue.StartDateTime.TimeOfDay;
            eventVenueData.EndDate = venue.EndDateTime.Date;
            eventVenueData.EndTime = venue.EndDateTime.TimeOfDay;
            eventVenueData.StartDateTime = venue.StartDateTime;
            eventVenueData.EndDateTime = venue.EndDateTime;
            eventVenueData.SetUpMinutes = venue.SetUpMinutes;
            eventVenueData.TearDownMinutes = venue.TearDownMinutes;
            EventVenueSchedulesList.Add(eventVenueData);
        }
    }
}
