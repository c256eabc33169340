/*
 * Carries an EventVenueRecord in Record, with whatever BaseResponseBody adds.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class EventVenueResponseBody : BaseResponseBody
    {
        public EventVenueRecord Record { get; set; }
    }
}
