/*
 * Holds one venue entry for an event appointment: the IDs, the chosen venue and venue type, the
 * list of types to choose from, and reservation start and end values. The two selection setters
 * ignore null, so a binding that clears its selection leaves the last stored value in place.
 * Picking a non-null venue also sets the static EditAppointmentDialogViewModel.isDirty flag, which
 * marks the appointment being edited as changed. The ID properties raise change notifications by
 * name string, and the selections and list keep their values in the base class property store.
 */
using POSApp.Data.DataModels.Settings;
using System;
using System.Collections.Generic;

namespace POSApp.ViewModels
{
    public class EventVenueResourcesAndTypesDetail : ViewModelBase
    {
        /// <summary>
        /// The backing fields are public; writing them directly skips the change notification their
        /// properties raise.
        /// </summary>
        public int _id;
        public long _VenueId;
        public long _VenueTypeId;
        public int Id
        {
            get { return _id; }
            set
            {
                _id = value;
                RaisePropertyChanged("Id");
            }
        }
        public long VenueId
        {
            get { return _VenueId; }
            set
            {
                _VenueId = value;
                RaisePropertyChanged("VenueId");
            }
        }
        public long VenueTypeId
        {
            get { return _VenueTypeId; }
            set
            {
                _VenueTypeId = value;
                RaisePropertyChanged("VenueTypeId");
            }
        }     
        public EventVenueResourcesAndTypes SelectEventVenueResourcesAndTypes1
        {
            get { return GetPropertyValue<EventVenueResourcesAndTypes>(nameof(SelectEventVenueResourcesAndTypes1)); }
            set
            {
                // A null coming from the view is dropped, so the selected type can be replaced but
                // not cleared through this setter.
                if (value != null)
                {
                    SetPropertyValue<EventVenueResourcesAndTypes>(value, nameof(SelectEventVenueResourcesAndTypes1));
                }
            }
        }

        public EventVenue SelectEventVenueResources
        {
            get { return GetPropertyValue<EventVenue>(nameof(SelectEventVenueResources)); }
            set
            {
                if (value != null)
                {
                    SetPropertyValue<EventVenue>(value, nameof(SelectEventVenueResources));
                    // Only a non-null venue choice marks the appointment dialog as changed;
                    // setting the type selection above does not.
                    EditAppointmentDialogViewModel.isDirty = true;
                }
            }
        }

        /// <summary>
        /// Unlike the two selections, this setter accepts null.
        /// </summary>
        public List<EventVenueResourcesAndTypes> EventVenueResourcesAndTypes1
        {
            get { return GetPropertyValue<List<EventVenueResourcesAndTypes>>(nameof(EventVenueResourcesAndTypes1)); }
            set
            {
                SetPropertyValue<List<EventVenueResourcesAndTypes>>(value, nameof(EventVenueResourcesAndTypes1));
            }
        }
        /// <summary>
        /// StartTime
        /// </summary>
        public string ReservationStartTime { get; set; }

        /// <summary>
        /// EndTime
        /// </summary>
        public string ReservationEndTime { get; set; }

        /// <summary>
        /// ReservationDate
        /// </summary>
        public DateTime ReservationStartDate { get; set; }

        /// <summary>
        /// ReservationDate
        /// </summary>
        public DateTime ReservationEndDate { get; set; }

    }
}
