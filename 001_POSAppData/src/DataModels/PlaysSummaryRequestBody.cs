namespace POSApp.Data.DataModels
{
    public class PlaysSummaryRequestBody
    {
    }
}
