// Stand-in for the Authorize.Net SDK's createTransactionResponse: the gateway's answer to a transaction.
namespace AuthorizeNet.Api.Contracts.V1
{
    public class createTransactionResponse : ANetApiResponse
    {
        public transactionResponse transactionResponse { get; set; }
    }
}
