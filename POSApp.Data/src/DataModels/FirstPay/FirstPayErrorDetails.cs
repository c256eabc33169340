/*
 * One error from the gateway: the attribute it concerns, its key and its message.
 */
namespace POSApp.Data.DataModels.FirstPay
{
    public class FirstPayErrorDetails
    {
        public string attribute { get; set; }
        public string key { get; set; }
        public string message { get; set; }
    }
}
