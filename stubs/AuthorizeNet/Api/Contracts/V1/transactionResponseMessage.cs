// Stand-in for the Authorize.Net SDK's transactionResponseMessage: a message about an approved transaction.
namespace AuthorizeNet.Api.Contracts.V1
{
    public class transactionResponseMessage
    {
        public string code { get; set; }

        public string description { get; set; }
    }
}
