// Stand-in for the Authorize.Net SDK's transactionResponse: the outcome of one transaction.
namespace AuthorizeNet.Api.Contracts.V1
{
    public class transactionResponse
    {
        public string responseCode { get; set; }

        public string authCode { get; set; }

        public string transId { get; set; }

        public string accountType { get; set; }

        public transactionResponseMessage[] messages { get; set; }

        public transactionResponseError[] errors { get; set; }
    }
}
