namespace POSApp.Data.DataModels.Settings
{
    public class TerminalLocationsWithAdditionalData
    {
        public long Id { get; set; }
        public bool IsAdditionalTerminalSelected { get; set; }
    }
}
