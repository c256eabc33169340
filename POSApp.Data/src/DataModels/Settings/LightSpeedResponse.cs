/*
 * Carries a LightSpeedRecord in Record, with whatever BaseResponseBody adds.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class LightSpeedResponse : BaseResponseBody
    {
        public LightSpeedRecord Record { get; set; }
    }
}
