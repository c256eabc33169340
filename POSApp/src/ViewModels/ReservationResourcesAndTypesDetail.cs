/*
 * Holds the reservation resource and type selections for an appointment edit view and raises
 * property change notifications for bindings. Setting either selected item to a non-null value
 * stores it and sets the static dirty flag on EditAppointmentDialogViewModel, so any pick counts
 * as an unsaved edit. A null assignment is ignored. The list and the three time strings are plain
 * storage with no side effects.
 */
using log4net;
using POSApp.Common;
using POSApp.Models;
using POSApp.Views;
using RestSharp;
using System.Collections.Generic;
using System.Windows;

namespace POSApp.ViewModels
{
    public class ReservationResourcesAndTypesDetail:ViewModelBase
    {

        /// <summary>
        /// Public backing field; writing it directly skips the GId change notification that the
        /// property raises.
        /// </summary>
        public int _gId;
        public int GId
        {
            get
            {
                return _gId;
            }
            set
            {
                _gId = value;
                RaisePropertyChanged("GId");
            }
        }

        public int _TeeBookingSlotId;

        public int TeeBookingSlotId
        {
            get
            {
                return _TeeBookingSlotId;
            }
            set
            {
                _TeeBookingSlotId = value;
                RaisePropertyChanged("TeeBookingSlotId");
            }
        }

        public Data.DataModels.Settings.ReservationResourcesAndTypes SelectReservationResourcesAndTypes1
        {
            get { return GetPropertyValue<Data.DataModels.Settings.ReservationResourcesAndTypes>(); }
            set
            {
                // A null assignment is dropped. The previous selection stays and the dialog is not
                // marked dirty, so this setter cannot clear the selection.
                if (value != null)
                {


                    SetPropertyValue(value);

                    // isDirty is reached through the type name, so it is a static flag shared by
                    // every dialog instance, not a per-dialog one.
                    EditAppointmentDialogViewModel.isDirty = true;

                }
            }
        }

        public Data.DataModels.Settings.ReservationResource SelectReservationResources
        {
            get { return GetPropertyValue<Data.DataModels.Settings.ReservationResource>(); }
            set
            {
                if (value != null)
                {
                    // Choosing a resource marks the dialog dirty in the same way as choosing a
                    // resource type above.
                    SetPropertyValue(value);
                    EditAppointmentDialogViewModel.isDirty = true;
                }
            }
        }

        public List<Data.DataModels.Settings.ReservationResourcesAndTypes> ReservationResourcesAndTypes1
        {
            get { return GetPropertyValue<List<Data.DataModels.Settings.ReservationResourcesAndTypes>>(); }
            set
            {
                // Unlike the two selections, a null list is stored as given.
                SetPropertyValue(value);
            }
        }

        

        /// <summary>
        /// These auto-properties raise no change notification, so a bound view does not refresh if
        /// they are reassigned after binding.
        /// </summary>
        public string ReservationStartTime
        {
            get;
            set;
        }
        public string ReservationEndTime
        {
            get;
            set;
        }
        public string TimePickerInterval
        {
            get;
            set;
        }

    }
}
