// Stand-in for DDay.iCal (DDay.iCal.Serialization.iCalendar): writes a calendar as RFC 5545 text,
// with CRLF line ends, TEXT values escaped, quoted parameter values where needed and lines folded at
// 75 octets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace DDay.iCal.Serialization.iCalendar
{
    public class iCalendarSerializer
    {
        /// <summary>
        /// A fixed PRODID for every calendar. DDay.iCal's iCalendar has a settable ProductID that
        /// its serializer writes, but this stub has no such property.
        /// </summary>
        private const string ProductId = "-//DDay.iCal stand-in//Lorviren//EN";

        public string SerializeToString(global::DDay.iCal.iCalendar calendar)
        {
            var text = new StringBuilder();
            Write(text, "BEGIN", "VCALENDAR");
            Write(text, "VERSION", calendar.Version ?? "2.0");
            Write(text, "PRODID", ProductId);
            foreach (var evt in calendar.Events)
                WriteEvent(text, evt);
            Write(text, "END", "VCALENDAR");
            return text.ToString();
        }

        private static void WriteEvent(StringBuilder text, Event evt)
        {
            Write(text, "BEGIN", "VEVENT");
            Write(text, "UID", EscapeText(evt.Uid));
            Write(text, "DTSTAMP", FormatUtc(evt.DtStamp));
            if (evt.Start != null)
                Write(text, "DTSTART", FormatDateTime(evt.Start.Value));
            if (evt.Duration.HasValue)
                Write(text, "DURATION", FormatDuration(evt.Duration.Value));
            if (evt.Summary != null)
                Write(text, "SUMMARY", EscapeText(evt.Summary));
            if (evt.Description != null)
                Write(text, "DESCRIPTION", EscapeText(evt.Description));
            if (evt.Organizer != null)
            {
                var address = evt.Organizer.Value ?? "";
                if (address.IndexOf(':') < 0)
                    address = "mailto:" + address;
                var name = "ORGANIZER";
                if (evt.Organizer.CommonName != null)
                    name += ";CN=" + ParameterValue(evt.Organizer.CommonName);
                Write(text, name, address);
            }
            foreach (var property in evt.Properties)
            {
                var name = property.Name + string.Concat(property.Parameters.Select(p => ";" + p.Key + "=" + ParameterValue(p.Value)));
                Write(text, name, EscapeText(property.Value ?? ""));
            }
            foreach (var alarm in evt.Alarms)
            {
                Write(text, "BEGIN", "VALARM");
                Write(text, "ACTION", alarm.Action.ToString().ToUpperInvariant());
                if (alarm.Trigger != null)
                    Write(text, "TRIGGER", FormatDuration(alarm.Trigger.Duration));
                if (alarm.Description != null)
                    Write(text, "DESCRIPTION", EscapeText(alarm.Description));
                Write(text, "END", "VALARM");
            }
            Write(text, "END", "VEVENT");
        }

        /// <summary>Writes "NAME:value" folded into lines of at most 75 octets, each continuation
        /// starting with a space; a UTF-8 character is never split.</summary>
        private static void Write(StringBuilder text, string name, string value)
        {
            var line = name + ":" + value;
            var octets = 0;
            var limit = 75;
            foreach (var element in EnumerateTextElements(line))
            {
                var size = Encoding.UTF8.GetByteCount(element);
                if (octets + size > limit)
                {
                    text.Append("\r\n ");
                    octets = 1;
                }
                text.Append(element);
                octets += size;
            }
            text.Append("\r\n");
        }

        private static IEnumerable<string> EnumerateTextElements(string s)
        {
            for (int i = 0; i < s.Length; i++)
            {
                if (char.IsHighSurrogate(s[i]) && i + 1 < s.Length && char.IsLowSurrogate(s[i + 1]))
                {
                    yield return s.Substring(i, 2);
                    i++;
                }
                else
                {
                    yield return s[i].ToString();
                }
            }
        }

        private static string EscapeText(string value)
        {
            return value.Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,")
                .Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");
        }

        /// <summary>A parameter value is quoted when it holds ':', ';' or ','; a double quote cannot
        /// appear in one and becomes a single quote.</summary>
        private static string ParameterValue(string value)
        {
            value = value.Replace("\"", "'").Replace("\r", " ").Replace("\n", " ");
            return value.IndexOfAny(new[] { ':', ';', ',' }) >= 0 ? "\"" + value + "\"" : value;
        }

        private static string FormatDateTime(DateTime value)
        {
            if (value.Kind == DateTimeKind.Unspecified)
                return value.ToString("yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture);
            return FormatUtc(value);
        }

        private static string FormatUtc(DateTime value)
        {
            return value.ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture);
        }

        /// <summary>RFC 5545 duration, e.g. 30 minutes "PT30M", -270 seconds "-PT4M30S",
        /// one day and two hours "P1DT2H".</summary>
        private static string FormatDuration(TimeSpan duration)
        {
            var text = new StringBuilder();
            if (duration < TimeSpan.Zero)
            {
                text.Append('-');
                duration = duration.Negate();
            }
            text.Append('P');
            if (duration.Days > 0)
                text.Append(duration.Days).Append('D');
            if (duration.Hours > 0 || duration.Minutes > 0 || duration.Seconds > 0 || duration.Days == 0)
            {
                text.Append('T');
                if (duration.Hours > 0)
                    text.Append(duration.Hours).Append('H');
                if (duration.Minutes > 0)
                    text.Append(duration.Minutes).Append('M');
                if (duration.Seconds > 0 || duration == TimeSpan.Zero)
                    text.Append(duration.Seconds).Append('S');
            }
            return text.ToString();
        }
    }
}
