/*
 * Holds a club's Mailchimp connection settings, an API key plus default sender name, sender email,
 * list id and group category id, and wraps one such record in a response that extends
 * BaseResponseBody.
 */
namespace POSApp.Data.DataModels
{
    public class MailChimp
    {
        public long Id { get; set; }
        public string APIKey { get; set; }
        public long ClubId { get; set; }
        public string DefaultSenderName { get; set; }
        public string DefaultSenderEmail { get; set; }
        public string DefaultMailChimpListId { get; set; }
        public string DefaultMailChimpGroupCategoryId { get; set; }
    }

    public class MailChimpResponse: BaseResponseBody
    {
        public MailChimp Record { get; set; }
    }
}
