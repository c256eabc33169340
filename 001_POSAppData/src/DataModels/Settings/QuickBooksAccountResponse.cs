namespace POSApp.Data.DataModels.Settings
{
    public class QuickBooksAccountResponse : BaseResponseBody
    {
    }
}
