// Stand-in for the Authorize.Net SDK's ItemChoiceType: which secret a merchantAuthenticationType holds.
namespace AuthorizeNet.Api.Contracts.V1
{
    public enum ItemChoiceType
    {
        transactionKey,
    }
}
