/*
 * Answer to editing a tee booking, whose Record holds the edit result.
 */
namespace POSApp.Data.DataModels
{
    public class EditTeeBookingResponseBody : BaseResponseBody
    {
        public EditTeeBookingResponseRecord Record { get; set; }
    }
}
