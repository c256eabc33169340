namespace POSApp.Data.DataModels.CRM
{
    public class MailChimpHtml
    {
    }
}
