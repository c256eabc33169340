// Stand-in for the Authorize.Net SDK's creditCardTrackType: a swiped card's track 1 or track 2.
namespace AuthorizeNet.Api.Contracts.V1
{
    public class creditCardTrackType
    {
        public object Item { get; set; }

        public ItemChoiceType1 ItemElementName { get; set; }
    }
}
