/*
 * Response whose Record wraps the list of reservation resources.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class ReservationResourceResponse : BaseResponseBody
    {
        public ReservationResourceRecord Record { get; set; }
    }
}
