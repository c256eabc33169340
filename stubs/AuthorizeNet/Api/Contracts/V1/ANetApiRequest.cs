// Stand-in for the Authorize.Net SDK's ANetApiRequest: the base of every request to the gateway.
namespace AuthorizeNet.Api.Contracts.V1
{
    public class ANetApiRequest
    {
    }
}
