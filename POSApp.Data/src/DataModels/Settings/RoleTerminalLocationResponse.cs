/*
 * Server reply whose Record holds a list of role-to-terminal-location links.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class RoleTerminalLocationResponse : BaseResponseBody
    {
        public List<RoleTerminalLocations> Record { get; set; }
    }
}
