// Stand-in for the Authorize.Net SDK's transactionTypeEnum: the kinds of transaction.
namespace AuthorizeNet.Api.Contracts.V1
{
    public enum transactionTypeEnum
    {
        authCaptureTransaction,
    }
}
