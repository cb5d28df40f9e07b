// Stand-in for FM.WebSync (Frozen Mountain WebSync): the records a client binds, the publications
// sent to a channel, and a client's channel subscriptions.
using System;

namespace FM.WebSync
{
    /// <summary>
    /// A key and a JSON value bound to a client, e.g. ("username", "\"ann@example.com\"").
    /// Two records match when both key and JSON text are equal.
    /// </summary>
    public class Record
    {
        public Record(string key, string valueJson)
        {
            Key = key;
            ValueJson = valueJson;
        }

        internal string Key { get; private set; }
        internal string ValueJson { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as Record;
            return other != null && other.Key == Key && other.ValueJson == ValueJson;
        }

        public override int GetHashCode()
        {
            return (Key ?? "").GetHashCode() ^ (ValueJson ?? "").GetHashCode();
        }
    }

    /// <summary>JSON data sent to every client subscribed to a channel.</summary>
    public class Publication
    {
        public string Channel { get; set; }
        public string DataJson { get; set; }
    }

    public class Subscription
    {
        internal Subscription(string channel)
        {
            Channel = channel;
        }

        public string Channel { get; private set; }
    }
}
