// Stand-in for Prism for Xamarin.Forms (not served here): IEventAggregator and EventAggregator, one event
// instance per event type.
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEvent GetEvent<TEvent>() where TEvent : new();
    }

    public class EventAggregator : IEventAggregator
    {
        readonly Dictionary<Type, object> _events = new Dictionary<Type, object>();

        public TEvent GetEvent<TEvent>() where TEvent : new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEvent), out var existing))
                {
                    existing = new TEvent();
                    _events.Add(typeof(TEvent), existing);
                }
                return (TEvent)existing;
            }
        }
    }
}
