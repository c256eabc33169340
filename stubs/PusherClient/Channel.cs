// Stand-in for PusherClient's Channel, a subscription to one Pusher channel.
using System;

namespace PusherClient
{
    public delegate void SubscriptionEventHandler(object sender);

    /// <summary>
    /// With no server behind it, Subscribed is never raised and no bound event ever arrives, so no
    /// listener is kept.
    /// </summary>
    public class Channel
    {
        internal Channel()
        {
        }

        public event SubscriptionEventHandler Subscribed
        {
            add { }
            remove { }
        }

        public void Bind(string eventName, Action<dynamic> listener)
        {
        }

        public void UnbindAll()
        {
        }

        public void Unsubscribe()
        {
        }
    }
}
