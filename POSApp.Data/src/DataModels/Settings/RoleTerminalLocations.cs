using System;
using Newtonsoft.Json;

namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// A role's link to a terminal location. Id 0 marks a row not yet stored.
    /// </summary>
    public class RoleTerminalLocations
    {
        public long Id { get; set; }
        public long RoleId { get; set; }
        public long? ClubId { get; set; }
        public long? TerminalLocationId { get; set; }
        public DateTime? CreatedAt { get; set; }
        [JsonIgnore]
        public bool IsReadOnlyModeRow { get; set; } = true;
        [JsonIgnore]
        public TerminalLocation SelectedTerminalLocation { get; set; }
    }
}
