// Stand-in for the Authorize.Net SDK's messagesType: the result code and messages of a response.
namespace AuthorizeNet.Api.Contracts.V1
{
    public class messagesType
    {
        public messageTypeEnum resultCode { get; set; }

        public messagesTypeMessage[] message { get; set; }
    }
}
