// Stand-in for the Authorize.Net SDK's paymentType: the payment used, a keyed card or a swiped track.
namespace AuthorizeNet.Api.Contracts.V1
{
    public class paymentType
    {
        public object Item { get; set; }
    }
}
