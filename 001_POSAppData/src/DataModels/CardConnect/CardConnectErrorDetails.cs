namespace POSApp.Data.DataModels.CardConnect
{
    public class CardConnectErrorDetails
    {
        public string key { get; set; }
        public string message { get; set; }
    }
}
