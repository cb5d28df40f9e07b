// Stand-in for DDay.iCal: the calendar, event and alarm types InvitationManager builds an invitation
// with. They only hold values; iCalendarSerializer (Serializer.cs) writes them as RFC 5545 text.
using System;
using System.Collections.Generic;

namespace DDay.iCal
{
    public abstract class CalendarComponent
    {
    }

    public class iCalendar
    {
        public string Version { get; set; }

        internal IList<Event> Events { get; } = new List<Event>();

        /// <summary>Creates a component of this calendar. An Event is added to the calendar at once;
        /// an Alarm can only live inside an event, so the caller adds it to the event's Alarms.</summary>
        public T Create<T>() where T : CalendarComponent, new()
        {
            var component = new T();
            var evt = component as Event;
            if (evt != null)
                Events.Add(evt);
            return component;
        }
    }

    public class Event : CalendarComponent
    {
        public Event()
        {
            Uid = Guid.NewGuid().ToString();
            DtStamp = DateTime.UtcNow;
        }

        internal string Uid { get; private set; }
        internal DateTime DtStamp { get; private set; }
        public string Summary { get; set; }
        public iCalDateTime Start { get; set; }
        public TimeSpan? Duration { get; set; }
        public string Description { get; set; }
        public Organizer Organizer { get; set; }
        public IList<Alarm> Alarms { get; } = new List<Alarm>();
        internal IList<CalendarProperty> Properties { get; } = new List<CalendarProperty>();

        public void AddProperty(CalendarProperty property)
        {
            Properties.Add(property);
        }
    }

    public class Alarm : CalendarComponent
    {
        public Trigger Trigger { get; set; }
        public AlarmAction Action { get; set; }
        public string Description { get; set; }
    }

    public enum AlarmAction
    {
        Display
    }

    /// <summary>An alarm trigger relative to the event's start (negative: before it).</summary>
    public class Trigger
    {
        public Trigger(TimeSpan duration)
        {
            Duration = duration;
        }

        internal TimeSpan Duration { get; private set; }
    }

    /// <summary>A date-time value: a UTC or local DateTime is an exact instant (written in UTC),
    /// an unspecified one is a floating local time.</summary>
    public class iCalDateTime
    {
        public iCalDateTime(DateTime value)
        {
            Value = value;
        }

        internal DateTime Value { get; private set; }
    }

    /// <summary>The organizer's calendar address (an e-mail address becomes a mailto: URI) and
    /// common name.</summary>
    public class Organizer
    {
        public Organizer(string value)
        {
            Value = value;
        }

        internal string Value { get; private set; }
        public string CommonName { get; set; }
    }

    /// <summary>Any named property, e.g. X-ALT-DESC with parameter FMTTYPE=text/html.</summary>
    public class CalendarProperty
    {
        public CalendarProperty(string name)
        {
            Name = name;
        }

        internal string Name { get; private set; }
        public string Value { get; set; }
        internal IList<KeyValuePair<string, string>> Parameters { get; } = new List<KeyValuePair<string, string>>();

        public void AddParameter(string name, string value)
        {
            Parameters.Add(new KeyValuePair<string, string>(name, value));
        }
    }
}
