/*
 * BaseResponseBody subclass whose Record holds the returned shotgun booking and its slots.
 */
using POSApp.Data.DataModels;

namespace POSApp.Data.DataModels
{
    public class TeeShotGunBookingResponseBody : BaseResponseBody
    {
        public TeeShotGunBookingResponseRecord Record { get; set; }
    }
}
