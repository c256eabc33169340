// Stand-in for Prism 4 (Microsoft.Practices.Prism): the service that hands out the application's events.
namespace Microsoft.Practices.Prism.Events
{
    public interface IEventAggregator
    {
        /// <summary>Returns the one instance of the event type that this aggregator holds.</summary>
        TEventType GetEvent<TEventType>() where TEventType : class, new();
    }
}
