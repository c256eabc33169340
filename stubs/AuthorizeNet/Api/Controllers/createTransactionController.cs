// Stand-in for the Authorize.Net SDK's createTransactionController: sends a createTransactionRequest.
using AuthorizeNet.Api.Contracts.V1;
using AuthorizeNet.Api.Controllers.Bases;

namespace AuthorizeNet.Api.Controllers
{
    public class createTransactionController : ApiOperationBase<createTransactionRequest, createTransactionResponse>
    {
        public createTransactionController(createTransactionRequest request)
            : base(request)
        {
        }
    }
}
