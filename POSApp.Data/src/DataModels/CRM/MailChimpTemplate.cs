namespace POSApp.Data.DataModels.CRM
{
    /// <summary>
    /// A MailChimp template; the lower-case names match the MailChimp payload.
    /// </summary>
    public class MailChimpTemplate
    {
        public long id { get; set; }
    }
}
