// Stand-in for Prism 4's event aggregator (Microsoft.Practices.Prism.Events), which no package registry serves: only the members this project calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// An event carrying a TPayload. Subscribe(action) is the one form the project calls: the
    /// action runs on the publisher's thread, and the subscriber is held weakly, so a subscriber
    /// object that nothing else keeps alive is collected and its subscription dropped. An action
    /// without a target object (a static method) is kept for good.
    /// </summary>
    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private readonly List<Subscription> subscriptions = new List<Subscription>();

        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            var subscription = new Subscription(action);
            lock (subscriptions)
            {
                subscriptions.Add(subscription);
            }
            return subscription.Token;
        }

        /// <summary>
        /// Runs every live subscriber with the payload, in subscription order, on the calling
        /// thread; subscriptions whose subscriber was collected are removed.
        /// </summary>
        public void Publish(TPayload payload)
        {
            var actions = new List<Action<TPayload>>();
            lock (subscriptions)
            {
                var live = new List<Subscription>();
                foreach (Subscription subscription in subscriptions)
                {
                    Action<TPayload> action = subscription.GetAction();
                    if (action != null)
                    {
                        actions.Add(action);
                        live.Add(subscription);
                    }
                }
                subscriptions.Clear();
                subscriptions.AddRange(live);
            }

            foreach (Action<TPayload> action in actions)
            {
                action(payload);
            }
        }

        /// <summary>
        /// Keeps the delegate's target through a WeakReference and its method apart, and builds
        /// the delegate again while the target lives.
        /// </summary>
        private class Subscription
        {
            public readonly SubscriptionToken Token = new SubscriptionToken();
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

            /// <summary>
            /// Null once the subscriber has been collected.
            /// </summary>
            public Action<TPayload> GetAction()
            {
                if (staticAction != null)
                    return staticAction;

                object liveTarget = target.Target;
                if (liveTarget == null)
                    return null;

                return (Action<TPayload>)Delegate.CreateDelegate(typeof(Action<TPayload>), liveTarget, method);
            }
        }
    }
}
