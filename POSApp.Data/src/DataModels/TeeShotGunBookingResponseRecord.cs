/*
 * Record content: a shotgun booking together with its slots as a separate list.
 */
using POSApp.Data.DataModels;
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class TeeShotGunBookingResponseRecord
    {
        public TeeShotGunBooking TeeShotGunBooking { get; set; }

        public List<TeeShotGunBookingSlot> TeeShotGunBookingSlots { get; set; }
    }
}
