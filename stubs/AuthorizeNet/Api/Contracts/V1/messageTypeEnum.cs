// Stand-in for the Authorize.Net SDK's messageTypeEnum: whether a request succeeded.
namespace AuthorizeNet.Api.Contracts.V1
{
    public enum messageTypeEnum
    {
        Ok,
        Error,
    }
}
