namespace POSApp.Data.DataModels.CRM
{
    /// <summary>
    /// The HTML content of a campaign or template.
    /// </summary>
    public class MailChimpHtml
    {
        public string Html { get; set; }
    }
}
