// Stand-in for Prism for Xamarin.Forms (not served here): PubSubEvent and PubSubEvent<T>. Delivery is on the
// publisher's thread; instance-method subscribers are held weakly, static ones strongly.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Prism.Events
{
    public class PubSubEvent
    {
        readonly Subscriptions _subscriptions = new Subscriptions();

        public void Subscribe(Action action) => _subscriptions.Add(action);

        public void Publish()
        {
            foreach (var action in _subscriptions.Live())
                ((Action)action)();
        }
    }

    public class PubSubEvent<TPayload>
    {
        readonly Subscriptions _subscriptions = new Subscriptions();

        public void Subscribe(Action<TPayload> action) => _subscriptions.Add(action);

        public void Publish(TPayload payload)
        {
            foreach (var action in _subscriptions.Live())
                ((Action<TPayload>)action)(payload);
        }
    }

    /// <summary>The subscribers of one event. A subscriber whose target has been collected is dropped.</summary>
    internal sealed class Subscriptions
    {
        readonly List<Subscription> _list = new List<Subscription>();

        public void Add(Delegate action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            lock (_list)
                _list.Add(new Subscription(action));
        }

        /// <summary>The delegates of the live subscribers, in subscription order.</summary>
        public List<Delegate> Live()
        {
            var live = new List<Delegate>();
            lock (_list)
            {
                for (var i = 0; i < _list.Count; i++)
                {
                    var action = _list[i].GetAction();
                    if (action == null)
                        _list.RemoveAt(i--);
                    else
                        live.Add(action);
                }
            }
            return live;
        }

        sealed class Subscription
        {
            readonly Delegate _strong;
            readonly WeakReference _target;
            readonly MethodInfo _method;
            readonly Type _delegateType;

            public Subscription(Delegate action)
            {
                if (action.Target == null)
                {
                    _strong = action;
                }
                else
                {
                    _target = new WeakReference(action.Target);
                    _method = action.GetMethodInfo();
                    _delegateType = action.GetType();
                }
            }

            /// <summary>The delegate to call, or null once the target has been collected.</summary>
            public Delegate GetAction()
            {
                if (_strong != null)
                    return _strong;
                var target = _target.Target;
                return target == null ? null : _method.CreateDelegate(_delegateType, target);
            }
        }
    }
}
