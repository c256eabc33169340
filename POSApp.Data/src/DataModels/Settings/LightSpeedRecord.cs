/*
 * Wraps one LightSpeedIntegration settings object.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class LightSpeedRecord
    {
        public LightSpeedIntegration LightSpeedIntegration { get; set; }
    }
}
