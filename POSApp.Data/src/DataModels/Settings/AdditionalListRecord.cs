/*
 * Holds additional terminal locations in an ObservableCollection, which raises change events on
 * add and remove, next to a plain list of terminal location data.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace POSApp.Data.DataModels.Settings
{
    public class AdditionalListRecord
    {
        public ObservableCollection<AdditionalTerminalLocation> AdditionalTerminalLocations { get; set; }
        public List<TerminalLocationsWithAdditionalData> TerminalLocations { get; set; }
    }
}
