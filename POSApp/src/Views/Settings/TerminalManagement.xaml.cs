/*
 * A plain class holding one settable room name and an empty constructor.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;

namespace POSApp.Views.Settings
{
    public class TerminalManagement
    {
        public string RoomName { get; set; }
        public TerminalManagement()
        {
        }
    }
}
