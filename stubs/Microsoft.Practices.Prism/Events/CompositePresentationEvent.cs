// Stand-in for Prism 4 (Microsoft.Practices.Prism): an event that subscribers join with an action and publishers raise with a payload.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// As with Prism's Subscribe(action): handlers run on the publisher's thread, in subscription
    /// order, and the object behind an action is held weakly, so once it is collected its
    /// subscription ends. An action on a static method stays subscribed.
    /// </summary>
    public class CompositePresentationEvent<TPayload>
    {
        private readonly List<Subscription> subscriptions = new List<Subscription>();

        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            lock (subscriptions)
                subscriptions.Add(new Subscription(action));
            return new SubscriptionToken();
        }

        /// <summary>
        /// Calls every live subscriber with the payload and drops the ones whose object is gone.
        /// A handler that subscribes during Publish is first called on the next Publish.
        /// </summary>
        public void Publish(TPayload payload)
        {
            var live = new List<Action<TPayload>>();
            lock (subscriptions)
            {
                subscriptions.RemoveAll(subscription =>
                {
                    Action<TPayload> action = subscription.GetAction();
                    if (action == null)
                        return true;
                    live.Add(action);
                    return false;
                });
            }
            foreach (Action<TPayload> action in live)
                action(payload);
        }

        private sealed class Subscription
        {
            private readonly Action<TPayload> staticAction;
            private readonly WeakReference target;
            private readonly MethodInfo method;

            public Subscription(Action<TPayload> action)
            {
                if (action.Target == null)
                {
                    staticAction = action;
                }
                else
                {
                    target = new WeakReference(action.Target);
                    method = action.Method;
                }
            }

            /// <summary>The action to call, or null once its object has been collected.</summary>
            public Action<TPayload> GetAction()
            {
                if (staticAction != null)
                    return staticAction;
                object instance = target.Target;
                return instance == null ? null : (Action<TPayload>)Delegate.CreateDelegate(typeof(Action<TPayload>), instance, method);
            }
        }
    }
}
