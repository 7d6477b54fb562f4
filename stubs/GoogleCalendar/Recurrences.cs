// Stand-in for the Google Calendar service behind Google.Apis.Calendar.v3: the occurrences of a recurring event
// (RRULE with FREQ DAILY/WEEKLY/MONTHLY/YEARLY, INTERVAL, COUNT, UNTIL, BYDAY; EXRULE of the same form and EXDATE
// lines take occurrences out), as the service lists them with singleEvents.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Google.Apis.Calendar.v3.Data;

namespace Google.Apis.Calendar.v3
{
    internal static class Recurrences
    {
        public static DateTime Start(Event e) { return When(e.Start); }
        public static DateTime End(Event e) { return When(e.End); }

        static DateTime When(EventDateTime d)
        {
            if (d == null) return DateTime.MinValue;
            if (d.DateTime.HasValue) return d.DateTime.Value.ToLocalTime();
            return DateTime.ParseExact(d.Date, "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        static string Stamp(DateTime start) { return start.ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture); }

        public static IEnumerable<Event> Expand(Event master, DateTime min, DateTime max)
        {
            DateTime start = Start(master);
            TimeSpan length = End(master) - start;
            var rules = master.Recurrence ?? new List<string>();
            var excluded = new HashSet<string>(rules.Where(r => r.StartsWith("EXDATE:")).Select(r => r.Substring(7)));
            foreach (string ex in rules.Where(r => r.StartsWith("EXRULE:")))
                foreach (DateTime d in Occurrences(start, ex.Substring(7), max)) excluded.Add(Stamp(d));
            string rrule = rules.FirstOrDefault(r => r.StartsWith("RRULE:"));
            if (rrule == null) yield break;
            foreach (DateTime d in Occurrences(start, rrule.Substring(6), max))
            {
                if (d + length <= min || excluded.Contains(Stamp(d))) continue;
                yield return new Event
                {
                    Id = master.Id + "_" + Stamp(d),
                    RecurringEventId = master.Id,
                    Summary = master.Summary,
                    Description = master.Description,
                    Location = master.Location,
                    ColorId = master.ColorId,
                    Status = master.Status,
                    Updated = master.Updated,
                    Creator = master.Creator,
                    Attendees = master.Attendees,
                    Attachments = master.Attachments,
                    Start = new EventDateTime { DateTime = d, TimeZone = master.Start.TimeZone },
                    End = new EventDateTime { DateTime = d + length, TimeZone = master.End.TimeZone },
                };
            }
        }

        /// <summary>Starts of the series from start, in order, until max, COUNT or UNTIL.</summary>
        static IEnumerable<DateTime> Occurrences(DateTime start, string rule, DateTime max)
        {
            var parts = rule.Split(';').Select(p => p.Split('=')).Where(p => p.Length == 2).ToDictionary(p => p[0].ToUpperInvariant(), p => p[1]);
            string freq = parts.ContainsKey("FREQ") ? parts["FREQ"].ToUpperInvariant() : "DAILY";
            int interval = parts.ContainsKey("INTERVAL") ? int.Parse(parts["INTERVAL"]) : 1;
            int count = parts.ContainsKey("COUNT") ? int.Parse(parts["COUNT"]) : int.MaxValue;
            DateTime until = parts.ContainsKey("UNTIL") ? ParseUntil(parts["UNTIL"]) : DateTime.MaxValue;
            // BYDAY is read only when FREQ is WEEKLY. A monthly rule such as BYDAY=2TU therefore
            // repeats on the start's day of the month here, whereas the service honours the
            // weekday.
            var days = parts.ContainsKey("BYDAY") && freq == "WEEKLY"
                ? parts["BYDAY"].Split(',').Select(d => "SU,MO,TU,WE,TH,FR,SA".Split(',').ToList().IndexOf(d.Trim().ToUpperInvariant().Substring(d.Trim().Length - 2))).ToList()
                : null;
            if (max > start.AddYears(5)) max = start.AddYears(5);   // an endless series is listed over five years
            int n = 0;
            for (int step = 0; n < count; step++)
            {
                IEnumerable<DateTime> candidates;
                if (freq == "WEEKLY")
                {
                    DateTime weekStart = start.AddDays(7 * interval * step - (int)start.DayOfWeek);
                    candidates = days == null ? new[] { start.AddDays(7 * interval * step) }
                        : days.OrderBy(d => d).Select(d => weekStart.AddDays(d)).Where(d => d >= start);
                }
                else if (freq == "MONTHLY") candidates = new[] { start.AddMonths(interval * step) };
                else if (freq == "YEARLY") candidates = new[] { start.AddYears(interval * step) };
                else candidates = new[] { start.AddDays(interval * step) };
                foreach (DateTime d in candidates)
                {
                    if (d > until || d >= max || n >= count) yield break;
                    n++;
                    yield return d;
                }
            }
        }

        static DateTime ParseUntil(string s)
        {
            if (s.Length == 8) return DateTime.ParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture).AddDays(1).AddTicks(-1);
            return DateTime.ParseExact(s.TrimEnd('Z'), "yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture,
                s.EndsWith("Z") ? DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal : DateTimeStyles.AssumeLocal).ToLocalTime();
        }
    }
}
