/*
 * Holds a chart-of-accounts reply with its own Message, Status flag and one ChartofAccountsRecord.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class ChartofAccountsResponseBody
    {
        public string Message { get; set; }
        public ChartofAccountsRecord Record { get; set; }
        public bool Status { get; set; }
    }
}
