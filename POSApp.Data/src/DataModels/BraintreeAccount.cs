/*
 * Braintree account data that holds only its sub-merchant id, as BTSubMerchantId.
 */
namespace POSApp.Data.DataModels
{
    public class BraintreeAccount
    {
        public string BTSubMerchantId { get; set; }
    }
}
