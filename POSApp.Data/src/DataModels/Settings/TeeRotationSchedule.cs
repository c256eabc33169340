/*
 * Holds the text values for the first, tenth and nineteenth tee starts.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class TeeRotationSchedule
    {
        public string FirstTee { get; set; }
        public string TenthTee { get; set; }
        public string NineteenthTee { get; set; }
    }
}
