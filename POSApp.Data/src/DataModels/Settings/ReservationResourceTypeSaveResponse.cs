/*
 * Response whose Record wraps the one resource type returned by a save.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class ReservationResourceTypeSaveResponse : BaseResponseBody
    {
        public ReservationResourceTypeSaveRecord Record { get; set; }
    }
}
