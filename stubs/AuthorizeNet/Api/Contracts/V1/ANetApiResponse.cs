// Stand-in for the Authorize.Net SDK's ANetApiResponse, the base of every gateway response.
namespace AuthorizeNet.Api.Contracts.V1
{
    public class ANetApiResponse
    {
        public messagesType messages { get; set; }
    }
}
