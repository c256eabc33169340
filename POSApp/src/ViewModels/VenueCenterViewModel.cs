/*
 * Shows a club's venue bookings on a schedule. Once imports are satisfied, it first fetches the
 * club's venues and turns them into a single "Venue" resource type, and only then fetches the
 * bookings for the selected date. Each reply is parsed in its callback and applied on the UI
 * dispatcher, where the venue list, the cached copies in ApplicationData and the bound collections
 * are replaced. Bookings are tied to resources by looking up their VenueId in the loaded venue
 * list, so the venues must be in place before bookings arrive if appointments are to land on a
 * resource. Date changes, a VenueCenterEvent and the initial load all go through the same booking
 * load.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.ViewModels
{
    /// <summary>
    /// The venue center: the venue bookings of the club on a schedule with one resource per venue.
    /// </summary>
    [Export(typeof(VenueCenterViewModel)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class VenueCenterViewModel : ScheduleViewModelBase<VenueCenterAppt>, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Holds only venue types that have at least one venue, and stays empty until LoadVenues'
        /// reply is applied, so bookings loaded before that get no resource.
        /// </summary>
        private List<EventVenueResourcesAndTypes> eventVenueResourcesAndTypesCollection = new List<EventVenueResourcesAndTypes>();
        public List<EventVenueResourcesAndTypes> EventVenueResourcesAndTypesCollection
        {
            get { return eventVenueResourcesAndTypesCollection; }
            set { eventVenueResourcesAndTypesCollection = value; RaisePropertyChanged("EventVenueResourcesAndTypesCollection"); }
        }

        public VenueCenterViewModel()
        {
        }

        protected override void LoadSelectedDate()
        {
            GetVenueCenterData();
        }

        /// <summary>
        /// Subscribing and then loading venues means every VenueCenterEvent reloads the bookings of
        /// the selected date, whatever its payload.
        /// </summary>
        public void OnImportsSatisfied()
        {
            // A booking saved in the add/edit window reloads the schedule.
            EventAggregator.GetEvent<VenueCenterEvent>().Subscribe(x => GetVenueCenterData());
            LoadVenues();
        }

        /// <summary>
        /// Loads the venues of the club, grouped by venue type, as the schedule's resources and then
        /// the bookings of the selected date.
        /// </summary>
        private void LoadVenues()
        {
            IsBusy = true;
            POSDataAccess.GetEventVenueAndType(ApplicationData.Instance.SelectedCourse.Club.ClubId, x =>
            {
                // When IsOkResponse rejects the reply, the venues, resources and cached response
                // stay as they were.
                if (!IsOkResponse(x))
                {
                    return;
                }
                var response = JsonConvert.DeserializeObject<EventVenueResourcesAndTypeResponse>(x.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Types whose EventVenueResources is null or empty are dropped, and a missing
                    // record yields an empty list rather than null, so the SelectMany calls here
                    // and in the booking load never meet a null.
                    var venueTypes = response?.Record?.EventVenueResourceTypes?.Where(t => t.EventVenueResources != null && t.EventVenueResources.Count != 0).ToList() ?? new List<EventVenueResourcesAndTypes>();
                    ApplicationData.Instance.EventVenueResourcesAndTypes = response;
                    var venues = new ResourceType("Venue");
                    // Venues of all types go into one resource type named "Venue" and are
                    // identified by title; the booking load adds a resource with the same title
                    // and type name so the schedule can place the appointment.
                    foreach (var venue in venueTypes.SelectMany(t => t.EventVenueResources))
                    {
                        venues.Resources.Add(new Resource(venue.Title, venues.Name));
                    }
                    EventVenueResourcesAndTypesCollection = venueTypes;
                    ResourceTypes = new ObservableCollection<ResourceType> { venues };
                    IsViewLoad = true;
                    // Bookings are fetched only after the venues are set, so their VenueId lookup
                    // has a list to match against.
                    GetVenueCenterData();
                }));
            });
        }

        /// <summary>
        /// Loads the bookings of the selected date.
        /// </summary>
        public void GetVenueCenterData()
        {
            // Both ends are the same day, so exactly one day's bookings are requested.
            GetVenueCenterDataBetweenTwoDates(SelectedDate.Date, SelectedDate.Date);
        }

        /// <summary>
        /// Loads the bookings from fromDate to toDate and puts them on the schedule, each on the
        /// resource of its venue.
        /// </summary>
        public void GetVenueCenterDataBetweenTwoDates(DateTime fromDate, DateTime toDate)
        {
            IsBusy = true;
            POSDataAccess.GetVenueSchedule(fromDate, toDate, ApplicationData.Instance.SelectedCourse.Club.ClubId, x =>
            {
                if (!IsOkResponse(x))
                {
                    return;
                }
                var response = JsonConvert.DeserializeObject<VenueCenterResponseBody>(x.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ApplicationData.Instance.VenueCenter = response;
                    var venues = EventVenueResourcesAndTypesCollection.SelectMany(t => t.EventVenueResources).ToList();
                    var bookings = new ObservableCollection<VenueCenterAppt>();
                    foreach (var booking in response?.Record?.VenueCenter ?? new List<VenueCenter>())
                    {
                        // Subject falls back to the notes when the title is null or empty; for
                        // example, Title "" and Notes "Setup" shows "Setup".
                        var appointment = new VenueCenterAppt
                        {
                            ID = (int)booking.Id,
                            EventId = booking.EventId,
                            Start = booking.StartDateTime,
                            End = booking.EndDateTime,
                            AppointmentDate = booking.StartDateTime.Date,
                            Notes = booking.Notes,
                            Subject = string.IsNullOrEmpty(booking.Title) ? booking.Notes : booking.Title,
                            ReservationResourceId = booking.VenueId.ToString(),
                        };
                        var venue = venues.FirstOrDefault(v => v.Id == booking.VenueId);
                        // A booking whose VenueId matches no loaded venue is still added, but
                        // without a resource.
                        if (venue != null)
                        {
                            appointment.Resources.Add(new Resource(venue.Title, "Venue"));
                        }
                        bookings.Add(appointment);
                    }
                    // The whole collection is replaced rather than merged, so a reload drops any
                    // appointment that is not in the reply.
                    Appointments = bookings;
                    IsBusy = false;
                    RaiseLoadComplete();
                }));
            });
        }

        /// <summary>
        /// Cancels the booking on the server and takes it off the schedule.
        /// </summary>
        public void CancelVenueCenterBooking(VenueCenterAppt appointment)
        {
            if (appointment == null)
            {
                return;
            }
            IsBusy = true;
            POSDataAccess.CancelVenueCenter(appointment.ID, x =>
            {
                if (!IsOkResponse(x))
                {
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Removes the very instance passed in; if a reload replaced Appointments in
                    // the meantime, that instance is not in the new collection and nothing is
                    // removed.
                    Appointments.Remove(appointment);
                    IsBusy = false;
                }));
            });
        }
    }
}
