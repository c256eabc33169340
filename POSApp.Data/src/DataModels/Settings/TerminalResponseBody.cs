/*
 * Server reply whose Record holds the list of terminal locations.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class TerminalResponseBody : BaseResponseBody
    {
        public TerminalRecord Record { get; set; }
    }
}
