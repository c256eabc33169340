// Stand-in for Prism 4 (Microsoft.Practices.Prism): what CompositePresentationEvent.Subscribe returns for a subscription.
namespace Microsoft.Practices.Prism.Events
{
    public sealed class SubscriptionToken
    {
        internal SubscriptionToken()
        {
        }
    }
}
