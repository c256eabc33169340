/*
 * BaseResponseBody subclass whose Record holds the returned group booking and its slots.
 */
using POSApp.Data.DataModels;


namespace POSApp.Data.DataModels
{
    public class TeeGroupBookingResponseBody : BaseResponseBody
    {
        public TeeGroupBookingResponseRecord Record { get; set; }
    }
}
