/*
 * One CardConnect error, which carries its text in the lower-case message field.
 */
namespace POSApp.Data.DataModels.CardConnect
{
    public class CardConnectErrorDetails
    {
        public string message { get; set; }
    }
}
