/*
 * Holds only a Message and a bool Status, with no Record.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class DiscountScheduleResponseBody
    {
        public string Message { get; set; }
        public bool Status { get; set; }
    }
}
