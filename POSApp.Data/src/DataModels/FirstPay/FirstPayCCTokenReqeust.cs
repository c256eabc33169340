namespace POSApp.Data.DataModels.FirstPay
{
    /// <summary>
    /// Card fields sent to the gateway's token endpoint.
    /// </summary>
    public class FirstPayCCTokenReqeust
    {
        public string merchantKey { get; set; }
        public string processorId { get; set; }
        public string cardNumber { get; set; }
        public string cardExpMonth { get; set; }
        public string cardExpYear { get; set; }
        public string nameOnCard { get; set; }
    }
}
