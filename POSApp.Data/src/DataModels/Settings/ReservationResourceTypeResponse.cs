/*
 * Response whose Record wraps the list of reservation resource types.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class ReservationResourceTypeResponse : BaseResponseBody
    {
        public ReservationResourceTypeRecord Record { get; set; }
    }
}
