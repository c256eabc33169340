/*
 * Holds three strings, Message, GroupName and MessageValue, with no logic.
 */
namespace POSApp.Services
{
    public class PrintMessage
    {
        public string Message { get; set; }
        public string GroupName { get; set; }
        public string MessageValue { get; set; }
    }
}
