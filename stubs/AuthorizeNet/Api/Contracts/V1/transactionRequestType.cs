// Stand-in for the Authorize.Net SDK's transactionRequestType: what to charge, how and to whom.
namespace AuthorizeNet.Api.Contracts.V1
{
    public class transactionRequestType
    {
        public string transactionType { get; set; }

        public decimal amount { get; set; }

        public paymentType payment { get; set; }

        public customerAddressType billTo { get; set; }

        public transRetailInfoType retail { get; set; }
    }
}
