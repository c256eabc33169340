// Stand-in for the Authorize.Net SDK's ApiOperationBase, which sends a request to the gateway.
using AuthorizeNet.Api.Contracts.V1;

namespace AuthorizeNet.Api.Controllers.Bases
{
    /// <summary>
    /// The gateway is not reachable from this build, so Execute sends nothing and the API response is
    /// an error (resultCode Error) saying so, which callers treat as a failed payment.
    /// </summary>
    public abstract class ApiOperationBase<TQ, TS>
        where TQ : ANetApiRequest
        where TS : ANetApiResponse, new()
    {
        private TS apiResponse;

        protected ApiOperationBase(TQ request)
        {
        }

        public static Environment RunEnvironment { get; set; }

        public static merchantAuthenticationType MerchantAuthentication { get; set; }

        public void Execute()
        {
            // As in the SDK, the settings shared by all operations are read from the
            // ApiOperationBase<ANetApiRequest, ANetApiResponse> statics that callers set.
            Environment environment = ApiOperationBase<ANetApiRequest, ANetApiResponse>.RunEnvironment;
            apiResponse = new TS
            {
                messages = new messagesType
                {
                    resultCode = messageTypeEnum.Error,
                    message = new[]
                    {
                        new messagesTypeMessage
                        {
                            code = "E00001",
                            text = "The Authorize.Net gateway (" + (environment?.ToString() ?? "no environment") + ") is not reachable from this build; the " + typeof(TQ).Name + " was not sent.",
                        },
                    },
                },
            };
        }

        /// <summary>Null before Execute; afterwards the error response that Execute recorded.</summary>
        public TS GetApiResponse()
        {
            return apiResponse;
        }
    }
}
