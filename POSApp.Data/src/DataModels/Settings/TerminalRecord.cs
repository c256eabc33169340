/*
 * Wraps the list of terminal locations, each with its own terminals.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class TerminalRecord
    {
        public List<TerminalLocation> TerminalLocations { get; set; }
    }
}
