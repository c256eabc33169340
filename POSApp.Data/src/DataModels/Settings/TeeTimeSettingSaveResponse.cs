/*
 * Server reply that returns the saved settings in the shape of the request.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class TeeTimeSettingSaveResponse : BaseResponseBody
    {
        public TeeTimeSettingSaveRequest Record { get; set; }
    }
}
