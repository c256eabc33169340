// Stand-in for the Authorize.Net SDK's transactionResponseError: why a transaction failed.
namespace AuthorizeNet.Api.Contracts.V1
{
    public class transactionResponseError
    {
        public string errorCode { get; set; }

        public string errorText { get; set; }
    }
}
