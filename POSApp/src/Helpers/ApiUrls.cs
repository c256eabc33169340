using POSApp.Config;

namespace POSApp.Helpers
{
    /// <summary>
    /// Full URLs of the POS API calls that view models send with their own RestClient: the
    /// EndPoint setting, the RestConfig path, then the values as path segments.
    /// </summary>
    public static class ApiUrls
    {
        public static string CreditVoucherAvailabilityURL(long? customerId, decimal amount)
        {
            return RestConfig.EndPoint.TrimEnd('/') + "/" + RestConfig.CreditVoucherAvailability + "/" + customerId + "/" + amount;
        }

        public static string XMLSigningURL(string orderId)
        {
            return RestConfig.EndPoint.TrimEnd('/') + "/" + RestConfig.XMLSigning + "/" + orderId;
        }
    }
}
