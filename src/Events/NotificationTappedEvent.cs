/*
 * Prism event that passes a single int to its subscribers.
 */
using Prism.Events;

namespace VELVONIA.Events
{
    public class NotificationTappedEvent : PubSubEvent<int>
    {
        public NotificationTappedEvent() { }
    }
}
