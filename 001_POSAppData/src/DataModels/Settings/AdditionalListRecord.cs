using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class AdditionalListRecord
    {
        public List<AdditionalTerminalLocation> AdditionalTerminalLocations { get; set; }
        public List<TerminalLocationsWithAdditionalData> TerminalLocations { get; set; }
    }
}
