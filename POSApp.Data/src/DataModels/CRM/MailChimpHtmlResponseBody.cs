/*
 * Answer whose Record carries one MailChimpHtml, beside Status and Message.
 */
namespace POSApp.Data.DataModels.CRM
{
    public class MailChimpHtmlResponseBody : BaseResponseBody
    {
        public MailChimpHtml Record { get; set; }
    }
}
