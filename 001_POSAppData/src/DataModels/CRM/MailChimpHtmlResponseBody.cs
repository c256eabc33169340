namespace POSApp.Data.DataModels.CRM
{
    public class MailChimpHtmlResponseBody : BaseResponseBody
    {
    }
}
