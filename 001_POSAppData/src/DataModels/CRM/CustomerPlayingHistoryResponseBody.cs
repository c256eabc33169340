namespace POSApp.Data.DataModels.CRM
{
    public class CustomerPlayingHistoryResponseBody : BaseResponseBody
    {
    }
}
