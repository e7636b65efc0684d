/*
 * Prism event whose payload hands a file's name, bytes and path to every subscriber.
 */
using Prism.Events;

namespace VELVONIA.Events
{
    public class CallMainPageEvent : PubSubEvent<CheckFileParamerts>
    {
        public CallMainPageEvent() { }
    }

    public class CheckFileParamerts
    {
        public string name { get; set; }
        public byte[] Result { get; set; }
        public string filePath { get; set; }
    }
}
