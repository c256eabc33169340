// Stand-in for the Authorize.Net SDK's creditCardType: a keyed card number, expiry and code.
namespace AuthorizeNet.Api.Contracts.V1
{
    public class creditCardType
    {
        public string cardNumber { get; set; }

        public string expirationDate { get; set; }

        public string cardCode { get; set; }
    }
}
