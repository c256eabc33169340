/*
 * Manages the timeline rows of a banquet event inside the add-event view model: loading them from
 * the server, adding one unsaved row, entering and cancelling inline edits, validating and saving
 * a row, deleting one, and opening a venue popup for a row. Each server call sets IsBusy and sends
 * its request through POSDataAccess with a callback. The callback logs out on Unauthorized, and on
 * OK moves back to the UI thread through the dispatcher before touching the bound EventTimeLine
 * collection. A row with Id 0 is new and unsaved, a positive Id marks a stored row, and edits keep
 * a backup copy so cancel can restore it. Small bindable classes for menus, amenities and
 * department instructions follow.
 */
namespace POSApp.ViewModels.EventManager
{
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Events;
    using Newtonsoft.Json.Linq;
    using MvvmValidation;
    using Newtonsoft.Json;
    using POSApp.Common;
    using POSApp.Data.DataModels;
    using POSApp.Data.DataModels.CRM;
    using POSApp.Data.DataModels.EventManager;
    using POSApp.Data.DataModels.Settings;
    using POSApp.Data.Repository;
    using POSApp.DialogWindows.SpecialEvent;
    using POSApp.Events;
    using RestSharp;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Net;
    using System.Windows;

    public partial class BanquetAddNewEventViewModel : AddNewEventViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Replaces EventTimeLine with an empty collection first, so the grid clears at once, then
        /// requests the rows for eventobj.ID. On an OK reply the deserialized Record list becomes
        /// the new collection, and a reply with no Record shows its Message instead.
        /// </summary>
        void OnViewLoadEventTimeLine()
        {
            EventTimeLine = new ObservableCollection<EventTimeLineDetails>();

            IsBusy = true;
            POSDataAccess.GetEventTimeLine(eventobj.ID, (xx) =>
            {
                // Unauthorized ends the request here: busy is cleared and the session is logged
                // out before any content is read.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.IsBusy = false;
                    this.LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // Deserializing and replacing the bound collection are posted to the
                    // dispatcher so they run on the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        BanquetEventTimeLinesResponseBody response = JsonConvert.DeserializeObject<BanquetEventTimeLinesResponseBody>(xx.Content);
                        if (response != null)
                        {
                            if (response.Record != null)
                            {
                                EventTimeLine = response?.Record?.EventTimeLineDetailsList;
                            }
                            else
                                MessageBox.Show(response.Message);
                        }
                        // IsBusy is cleared here on the OK path; the Unauthorized and error paths
                        // clear it themselves.
                        IsBusy = false;
                    }));
                }
                else
                {
                    // Any status other than OK or Unauthorized shows a generic message and clears
                    // busy without reading the content.
                    MessageBox.Show("Something went wrong");
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Inserts one editable row at the top, prefilled with the club, the event and the event's
        /// own dates and times, but only when no row with Id 0 exists. At most one unsaved row is
        /// therefore present: clicking add twice before saving still leaves a single new row.
        /// </summary>
        void OnAddEventTimeLine()
        {
            if (EventTimeLine.Where(x => x.Id == 0).ToList().Count == 0)
            {
                EventTimeLine.Insert(0, new EventTimeLineDetails
                {
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    EventId = eventobj.ID,
                    IsReadOnlyModeRow = false,
                    StartDate = Eventobj.StartDate,
                    EndDate = Eventobj.EndDate,
                    StartTime = Eventobj.StartTime,
                    EndTime = Eventobj.EndTime,
                });
            }
        }

        /// <summary>
        /// Switches a row to edit mode and snapshots its fields into EventTimeLineDetailsBackup.
        /// OnCancelEventTimeLine reads this copy for stored rows, so edit must run before cancel on
        /// such a row.
        /// </summary>
        void OnEditEventTimeLine(EventTimeLineDetails eventTimeLine)
        {
            eventTimeLine.IsReadOnlyModeRow = false;
            eventTimeLine.EventTimeLineDetailsBackup = new EventTimeLineDetails()
            {
                Id = eventTimeLine.Id,
                ClubId = eventTimeLine.ClubId,
                EventId = eventTimeLine.EventId,
                Title = eventTimeLine.Title,
                StartDate = eventTimeLine.StartDate,
                EndDate = eventTimeLine.EndDate,
                Description = eventTimeLine.Description,
                StartTime = eventTimeLine.StartTime,
                EndTime = eventTimeLine.EndTime
            };
        }

        /// <summary>
        /// Deletes the row on the server by its Id. The row leaves EventTimeLine only after the
        /// reply reports Status 1, so a failed delete keeps it visible.
        /// </summary>
        void OnDeleteEventTimeLine(EventTimeLineDetails eventTimeLine)
        {
            IsBusy = true;
            POSDataAccess.DeleteEventTimeLine((eventTimeLine.Id), (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.IsBusy = false;
                    this.LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {

                        // The reply is read as raw JSON; the Status and Message tokens are
                        // expected to exist, and Status must parse as a whole number.
                        var ressponse = Newtonsoft.Json.Linq.JObject.Parse(xx.Content);
                        long status = long.Parse(ressponse.SelectToken("Status").Value<Newtonsoft.Json.Linq.JValue>().ToString());
                        string message = ressponse.SelectToken("Message").Value<Newtonsoft.Json.Linq.JValue>().ToString();

                        if (status == 1)
                        {
                            EventTimeLine.Remove(eventTimeLine);
                            AlertManager.ShowAlert(message, null, 2000);
                            // Publishing RefreshActivities with no payload notifies its
                            // subscribers that the timeline changed.
                            EventAggregator.GetEvent<RefreshActivities>().Publish(null);
                        }
                        else
                        {
                            // Any Status other than 1 hands the server's message to
                            // HandleResponseMessage and leaves the collection unchanged.
                            this.HandleResponseMessage(message);
                        }
                        IsBusy = false;
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                    IsBusy = false;
                }
            });

        }
        /// <summary>
        /// Cancels an inline edit. A stored row gets its backed-up key, title, date and time fields
        /// copied back, a new row is removed outright, and in both cases the row returns to
        /// read-only.
        /// </summary>
        void OnCancelEventTimeLine(EventTimeLineDetails eventTimeLine)
        {
            // A positive Id relies on the backup made by OnEditEventTimeLine; a row with Id 0 has
            // never been saved, so it is simply removed.
            if (eventTimeLine.Id > 0)
            {
                eventTimeLine.Id = eventTimeLine.EventTimeLineDetailsBackup.Id;
                eventTimeLine.ClubId = eventTimeLine.EventTimeLineDetailsBackup.ClubId;
                eventTimeLine.EventId = eventTimeLine.EventTimeLineDetailsBackup.EventId;
                eventTimeLine.Title = eventTimeLine.EventTimeLineDetailsBackup.Title;
                eventTimeLine.StartTime = eventTimeLine.EventTimeLineDetailsBackup.StartTime;
                eventTimeLine.EndTime = eventTimeLine.EventTimeLineDetailsBackup.EndTime;
                eventTimeLine.StartDate = eventTimeLine.EventTimeLineDetailsBackup.StartDate;
                eventTimeLine.EndDate = eventTimeLine.EventTimeLineDetailsBackup.EndDate;
            }
            else
            {
                EventTimeLine.Remove(eventTimeLine);
            }
            eventTimeLine.IsReadOnlyModeRow = true;
            /*hack to refresh the row in ui*/
            var timeLines = EventTimeLine.ToList();
            // Clearing and re-adding the same items makes the bound collection raise change
            // notifications, so the grid redraws the row in its new mode.
            EventTimeLine.Clear();
            EventTimeLine.AddRange<EventTimeLineDetails>(timeLines);
        }

        /// <summary>
        /// Validates and saves one row. The checks run in order and stop at the first failure: each
        /// of the four date and time fields must be set, then on a single day the start time must
        /// be earlier than the end time, then the start date must not be after the end date.
        /// Example: both dates equal with 18:00 to 17:00 fails the time check, while a start on the
        /// 5th and an end on the 4th fails the date check.
        /// </summary>
        void OnSaveEventTimeLine(object obj)
        {
            EventTimeLineDetails eventTimeLine = obj as EventTimeLineDetails;

            if (eventTimeLine.StartDate == null)
            {
                MessageBox.Show("Please select start date");
                return;
            }
            if (eventTimeLine.StartTime == null)
            {
                MessageBox.Show("Please select start time");
                return;
            }
            if (eventTimeLine.EndDate == null)
            {
                MessageBox.Show("Please select end date");
                return;
            }
            if (eventTimeLine.EndTime == null)
            {
                MessageBox.Show("Please select end time");
                return;
            }
            // The time comparison applies only when both dates are equal, so a row from 22:00 on
            // one day to 02:00 on the next passes.
            if (eventTimeLine.StartDate == eventTimeLine.EndDate && eventTimeLine.StartTime != null && eventTimeLine.EndTime != null && eventTimeLine.StartTime >= eventTimeLine.EndTime)
            {
                MessageBox.Show("It cannot be allowed! Start Time should be less than End Time.");
                return;
            }
            if (eventTimeLine.StartDate != null && eventTimeLine.EndDate != null && eventTimeLine.StartDate > eventTimeLine.EndDate)
            {
                MessageBox.Show("It cannot be allowed! The Start Date should be less than or equal to the End Date.");
                return;
            }
            // Anonymous object sent as the request body; dates go as yyyy-MM-dd strings, times are
            // passed as they are, and the row's Id is included, so an unsaved row sends 0.
            var eventTimeLineWrapper = new
            {
                Id = eventTimeLine.Id,
                EventId = Eventobj.ID,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                Title = eventTimeLine.Title,
                StartDate = eventTimeLine.StartDate == null ? null : eventTimeLine.StartDate.Value.ToString("yyyy-MM-dd"),
                StartTime = eventTimeLine.StartTime,
                EndDate = eventTimeLine.EndDate == null ? null : eventTimeLine.EndDate.Value.ToString("yyyy-MM-dd"),
                EndTime = eventTimeLine.EndTime,
                Description = eventTimeLine.Description
            };

            IsBusy = true;
            POSDataAccess.SaveEventTimeline((eventTimeLineWrapper), (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.IsBusy = false;
                    this.LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {

                        var ressponse = Newtonsoft.Json.Linq.JObject.Parse(xx.Content);
                        long status = long.Parse(ressponse.SelectToken("Status").Value<Newtonsoft.Json.Linq.JValue>().ToString());
                        string message = ressponse.SelectToken("Message").Value<Newtonsoft.Json.Linq.JValue>().ToString();

                        if (status == 1)
                        {
                            BanquetEventTimeLinesResponseBody responseBody = JsonConvert.DeserializeObject<BanquetEventTimeLinesResponseBody>(xx.Content);
                            // The Id returned in Record.EventTimeLineData is copied onto the row,
                            // so a newly created row no longer counts as the single unsaved Id 0
                            // row.
                            eventTimeLine.Id = responseBody.Record.EventTimeLineData.Id;



                            AlertManager.ShowAlert(message, null, 2000);
                            EventAggregator.GetEvent<RefreshActivities>().Publish(null);
                            eventTimeLine.IsReadOnlyModeRow = true;
                            // The whole list is then reloaded from the server, replacing the local
                            // collection, this row object included.
                            OnViewLoadEventTimeLine();
                        }
                        else
                        {
                            // On a failed save the message is shown and the row stays editable,
                            // keeping the user's input.
                            MessageBox.Show(message);
                        }
                        IsBusy = false;
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Opens the venue timeline popup for the given row as a modal dialog owned by the event
        /// window. EventAdjustment_AfterSave is subscribed to the popup view model's AfterSave
        /// before ShowDialog, which blocks until the popup closes.
        /// </summary>
        public void OnVenueTimeLine(object obj)
        {
            EventTimeLineDetails eventTimeLine = obj as EventTimeLineDetails;
            eventVenueTimelinePopup = new EventVenueTimelinePopup(EventAggregator, Eventobj, eventTimeLine);
            eventVenueTimelinePopup.Owner = banquetAddNewEventWindow;
            eventVenueTimelinePopup.viewModel.AfterSave += EventAdjustment_AfterSave;

            eventVenueTimelinePopup.ShowDialog();
        }

        /// <summary>
        /// Builds a read-only copy of a venue schedule and appends it to EventVenueSchedulesList.
        /// The selected venue type, venue and timeline are found by matching Ids in
        /// EventVenueResourcesAndTypesList and EventTimeLine, and stay null when nothing matches.
        /// The stored start and end DateTimes are also split into date and time-of-day parts; for
        /// example, a StartDateTime of 14:30 on a given day gives StartDate as that day at midnight
        /// and StartTime as 14:30.
        /// </summary>
        void AddReadOnlyEventVenueSchedule(EventVenueScheduleData venue)
        {
            EventVenueScheduleData venueSchedule = new EventVenueScheduleData()
            {
                Id = venue.Id,
                ClubId = venue.ClubId,
                VenueId = venue.VenueId,
                VenueTitle = venue.VenueTitle,
                VenueTypeId = venue.VenueTypeId,
                CustomerId = venue.CustomerId,
                EventId = venue.EventId,
                EventTimelineId = venue.EventTimelineId,
                IsArchived = venue.IsArchived,
                Notes = venue.Notes,
                IsReadOnlyModeRow = true,
                SelectEventVenueType = EventVenueResourcesAndTypesList?.Where(x => x.Id == venue.VenueTypeId).FirstOrDefault(),
                SelectEventVenue = EventVenueResourcesAndTypesList?.FirstOrDefault(x => x.Id == venue.VenueTypeId)?.EventVenueResources?.FirstOrDefault(x => x.Id == venue.VenueId),
                SelectEventTimeline = EventTimeLine.Where(x => x.Id == venue.EventTimelineId).FirstOrDefault(),
                StartDate = venue.StartDateTime.Date,
                StartTime = venue.StartDateTime.TimeOfDay,
                EndDate = venue.EndDateTime.Date,
                EndTime = venue.EndDateTime.TimeOfDay,
                StartDateTime = venue.StartDateTime,
                EndDateTime = venue.EndDateTime,
                SetUpMinutes = venue.SetUpMinutes,
                TearDownMinutes = venue.TearDownMinutes

            };
            EventVenueSchedulesList.Add(venueSchedule);
        }
    }

    /// <summary>
    /// Bindable menu with a title and its list of items; each setter raises PropertyChanged for its
    /// own property.
    /// </summary>
    public class BanquetMenu : ViewModelBase
    {
        private string title;
        private ObservableCollection<MenuItem> menuItemCollection;

        public string Title
        {
            get => title;
            set
            {
                title = value;
                this.RaisePropertyChanged(nameof(Title));
            }
        }

        public ObservableCollection<MenuItem> MenuItemCollection
        {
            get => menuItemCollection;
            set
            {
                menuItemCollection = value;
                this.RaisePropertyChanged(nameof(MenuItemCollection));
            }
        }
    }

    /// <summary>
    /// One menu line whose item and quantity are both kept as strings, with change notification on
    /// each setter.
    /// </summary>
    public class MenuItem : ViewModelBase
    {
        private string item;
        private string quantity;

        public string Item
        {
            get => item;
            set
            {
                item = value;
                this.RaisePropertyChanged(nameof(Item));
            }
        }

        public string Quantity
        {
            get => quantity;
            set
            {
                quantity = value;
                this.RaisePropertyChanged(nameof(Quantity));
            }
        }
    }

    /// <summary>
    /// Amenity name and price, both held as text, with change notification on each setter.
    /// </summary>
    public class BanquetAmenities : ViewModelBase
    {
        private string item;
        private string price;

        public string Item
        {
            get => item;
            set
            {
                item = value;
                this.RaisePropertyChanged(nameof(Item));
            }
        }

        public string Price
        {
            get => price;
            set
            {
                price = value;
                this.RaisePropertyChanged(nameof(Price));
            }
        }
    }

    /// <summary>
    /// Department entry whose HasInstructions holds a WPF Visibility value, so a view can bind it
    /// directly to show or hide the instructions.
    /// </summary>
    public class DepartmentsInstruction : ViewModelBase
    {
        private string deprtmentName;
        private Visibility hasInstructions;

        public string DeprtmentName
        {
            get => deprtmentName;
            set
            {
                deprtmentName = value;
                this.RaisePropertyChanged(nameof(DeprtmentName));
            }
        }

        public Visibility HasInstructions
        {
            get => hasInstructions;
            set
            {
                hasInstructions = value;
                this.RaisePropertyChanged(nameof(HasInstructions));
            }
        }
    }
}
