// Stand-in for the Authorize.Net SDK's createTransactionRequest: a request to run one transaction.
namespace AuthorizeNet.Api.Contracts.V1
{
    public class createTransactionRequest : ANetApiRequest
    {
        public transactionRequestType transactionRequest { get; set; }
    }
}
