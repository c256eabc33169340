/*
 * Carries an EventVenueTypeRecord in Record, with whatever BaseResponseBody adds.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class EventVenueTypeResponse : BaseResponseBody
    {
        public EventVenueTypeRecord Record { get; set; }
    }
}
