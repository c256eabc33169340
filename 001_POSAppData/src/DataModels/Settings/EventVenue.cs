namespace POSApp.Data.DataModels.Settings
{
    public class EventVenue
    {
        public int? DefaultSetupMinutes { get; set; }
        public int? DefaultTearDownMinutes { get; set; }
    }
}
