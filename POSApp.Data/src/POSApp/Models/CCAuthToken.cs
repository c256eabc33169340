namespace POSApp.Models
{
    /// <summary>
    /// Reply of the CardConnect tokenizer page. errorCode "0" means the card was tokenized.
    /// </summary>
    public class CCAuthToken
    {
        public string token { get; set; }
        public string expiry { get; set; }
        public string errorCode { get; set; }
        public string errorMessage { get; set; }
    }
}
