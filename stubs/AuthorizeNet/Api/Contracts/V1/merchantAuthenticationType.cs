// Stand-in for the Authorize.Net SDK's merchantAuthenticationType: the merchant's login and key.
namespace AuthorizeNet.Api.Contracts.V1
{
    public class merchantAuthenticationType
    {
        public string name { get; set; }

        public object Item { get; set; }

        public ItemChoiceType ItemElementName { get; set; }
    }
}
