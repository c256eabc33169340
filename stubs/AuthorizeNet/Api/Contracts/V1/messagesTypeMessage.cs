// Stand-in for the Authorize.Net SDK's messagesTypeMessage: one coded message of a response.
namespace AuthorizeNet.Api.Contracts.V1
{
    public class messagesTypeMessage
    {
        public string code { get; set; }

        public string text { get; set; }
    }
}
