/*
 * Adds a flag to a terminal location recording whether an additional terminal is selected.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class TerminalLocationsWithAdditionalData : TerminalLocation
    {
        public bool IsAdditionalTerminalSelected { get; set; }
    }
}
