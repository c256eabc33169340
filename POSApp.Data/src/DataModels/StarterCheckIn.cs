/*
 * Two response shapes for starter check-in, with Record as a flat list of tee booking slots or as
 * a list of slot lists.
 */
using POSApp.Data.DataModels;
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class StarterCheckIn : BaseResponseBody
    {
        public List<TeeBookingSlot> Record { get; set; }
    }

    public class StarterCheckInResponseBody : BaseResponseBody
    {
        public List<List<TeeBookingSlot>> Record { get; set; }
    }
}
