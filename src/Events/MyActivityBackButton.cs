/*
 * Prism event with no payload; publishing it only signals the subscribers.
 */
using Prism.Events;

namespace VELVONIA.Events
{
    public class MyActivityBackButton : PubSubEvent
    {
        public MyActivityBackButton() { }
    }
}
