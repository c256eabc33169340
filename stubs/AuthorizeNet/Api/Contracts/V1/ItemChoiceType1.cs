// Stand-in for the Authorize.Net SDK's ItemChoiceType1: which track a creditCardTrackType holds.
namespace AuthorizeNet.Api.Contracts.V1
{
    public enum ItemChoiceType1
    {
        track1,
        track2,
    }
}
