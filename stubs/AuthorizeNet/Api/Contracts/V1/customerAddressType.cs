// Stand-in for the Authorize.Net SDK's customerAddressType: the billing name and contact.
namespace AuthorizeNet.Api.Contracts.V1
{
    public class customerAddressType
    {
        public string firstName { get; set; }

        public string lastName { get; set; }

        public string email { get; set; }

        public string phoneNumber { get; set; }
    }
}
