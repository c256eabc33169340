/*
 * Response whose Record wraps the list of punch card type rows.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class PunchCardTypeResponse : BaseResponseBody
    {
        public PunchCardTypeRecord Record { get; set; }
    }
}
