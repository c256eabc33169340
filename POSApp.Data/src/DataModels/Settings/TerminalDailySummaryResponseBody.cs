/*
 * Server reply whose Record holds a terminal's daily summary lists.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class TerminalDailySummaryResponseBody : BaseResponseBody
    {
        public TerminalDailySummaryRecord Record { get; set; }
    }
}
