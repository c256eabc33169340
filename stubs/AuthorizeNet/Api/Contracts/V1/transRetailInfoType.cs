// Stand-in for the Authorize.Net SDK's transRetailInfoType: market and device type of a card-present sale.
namespace AuthorizeNet.Api.Contracts.V1
{
    public class transRetailInfoType
    {
        public string marketType { get; set; }

        public string deviceType { get; set; }
    }
}
