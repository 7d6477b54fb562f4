// Stand-in for Google.Apis.Calendar.v3 (CalendarService, its CalendarList and Events resources and the data
// classes the program reads), working on the local store described in GoogleStore.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Services;
using Newtonsoft.Json;

namespace Google.Apis.Calendar.v3
{
    public class CalendarService
    {
        public static class Scope
        {
            public const string Calendar = "https://www.googleapis.com/auth/calendar";
        }

        public CalendarService(BaseClientService.Initializer initializer)
        {
            string account = GoogleStore.AccountDir(initializer), calendars = Path.Combine(account, "calendars");
            CalendarList = new CalendarListResource(calendars);
            Events = new EventsResource(calendars, Path.GetFileName(account));
        }

        public CalendarListResource CalendarList { get; private set; }
        public EventsResource Events { get; private set; }

        internal static GoogleApiException NotFound(string what)
        {
            return new GoogleApiException("calendar", what + " not found") { HttpStatusCode = HttpStatusCode.NotFound };
        }
    }

    public class CalendarListResource
    {
        readonly string dir;
        internal CalendarListResource(string dir) { this.dir = dir; }

        public ListRequest List() { return new ListRequest(dir); }

        public class ListRequest
        {
            readonly string dir;
            internal ListRequest(string dir) { this.dir = dir; }

            public CalendarList Execute()
            {
                var items = new List<CalendarListEntry>();
                if (Directory.Exists(dir))
                    foreach (string d in Directory.GetDirectories(dir).OrderBy(d => d, StringComparer.Ordinal))
                    {
                        string meta = Path.Combine(d, "calendar.json");
                        CalendarListEntry e = File.Exists(meta) ? JsonConvert.DeserializeObject<CalendarListEntry>(File.ReadAllText(meta)) : new CalendarListEntry();
                        e.Id = Path.GetFileName(d);
                        if (e.Summary == null) e.Summary = e.Id;
                        items.Add(e);
                    }
                return new CalendarList { Items = items };
            }
        }
    }

    public class EventsResource
    {
        readonly string dir, account;
        internal EventsResource(string dir, string account) { this.dir = dir; this.account = account; }

        string EventFile(string calendarId, string eventId, bool mustExist)
        {
            string cal = Path.Combine(dir, calendarId ?? "");
            if (string.IsNullOrEmpty(calendarId) || !Directory.Exists(cal)) throw CalendarService.NotFound("calendar " + calendarId);
            if (eventId == null) return null;
            string file = Path.Combine(cal, Path.GetFileName(eventId) + ".json");
            if (mustExist && !File.Exists(file)) throw CalendarService.NotFound("event " + eventId);
            return file;
        }

        static Event Write(string file, Event body)
        {
            body.Updated = DateTime.Now;
            if (body.Status == null) body.Status = "confirmed";
            // times keep their offset as the service keeps them: a time without one is the caller's local time
            File.WriteAllText(file, JsonConvert.SerializeObject(body, Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Local }));
            return body;
        }

        Event Read(string file) { return JsonConvert.DeserializeObject<Event>(File.ReadAllText(file)); }

        /// <summary>An occurrence of a recurring event has the id &lt;master id&gt;_&lt;UTC start yyyyMMddTHHmmssZ&gt;.</summary>
        static bool SplitInstanceId(string eventId, out string masterId, out string stamp)
        {
            int i = (eventId ?? "").LastIndexOf('_');
            masterId = i > 0 ? eventId.Substring(0, i) : null;
            stamp = i > 0 ? eventId.Substring(i + 1) : null;
            return i > 0;
        }

        /// <summary>Stored event, or occurrence computed from its master.</summary>
        Event Find(string calendarId, string eventId)
        {
            string file = EventFile(calendarId, eventId, false), masterId, stamp;
            if (File.Exists(file)) return Read(file);
            if (SplitInstanceId(eventId, out masterId, out stamp) && File.Exists(EventFile(calendarId, masterId, false)))
            {
                Event master = Read(EventFile(calendarId, masterId, false));
                DateTime at;
                if (DateTime.TryParseExact(stamp, "yyyyMMdd'T'HHmmss'Z'", System.Globalization.CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.AssumeUniversal, out at))
                foreach (Event e in Recurrences.Expand(master, DateTime.MinValue, at.ToLocalTime().AddMinutes(1)))
                    if (e.Id == eventId) return e;
            }
            throw CalendarService.NotFound("event " + eventId);
        }

        /// <summary>Leaves the occurrence out of its master's series (an EXDATE line).</summary>
        void Exclude(string calendarId, string eventId)
        {
            string masterId, stamp;
            if (!SplitInstanceId(eventId, out masterId, out stamp)) return;
            string file = EventFile(calendarId, masterId, false);
            if (!File.Exists(file)) return;
            Event master = Read(file);
            master.Recurrence = (master.Recurrence ?? new List<string>()).Concat(new[] { "EXDATE:" + stamp }).ToList();
            File.WriteAllText(file, JsonConvert.SerializeObject(master, Formatting.Indented));
        }

        public GetRequest Get(string calendarId, string eventId)
        {
            return new GetRequest(() => Find(calendarId, eventId));
        }

        /// <summary>Events of the calendar meeting [TimeMin, TimeMax); with SingleEvents the series come as their occurrences.</summary>
        public ListRequest List(string calendarId)
        {
            return new ListRequest(this, calendarId);
        }

        public class ListRequest
        {
            readonly EventsResource owner;
            readonly string calendarId;
            internal ListRequest(EventsResource owner, string calendarId) { this.owner = owner; this.calendarId = calendarId; }

            public DateTime? TimeMin { get; set; }
            public DateTime? TimeMax { get; set; }
            public bool? SingleEvents { get; set; }
            public string PageToken { get; set; }

            /// <summary>
            /// PageToken is ignored and NextPageToken is never set, so every matching event comes
            /// back in one page. The real service splits long results into pages.
            /// </summary>
            public Events Execute()
            {
                owner.EventFile(calendarId, null, false);
                DateTime min = TimeMin ?? DateTime.MinValue, max = TimeMax ?? DateTime.MaxValue;
                var items = new List<Event>();
                foreach (string f in Directory.GetFiles(Path.Combine(owner.dir, calendarId), "*.json").Where(f => Path.GetFileName(f) != "calendar.json"))
                {
                    Event e = owner.Read(f);
                    if (e.Recurrence != null && e.Recurrence.Any(r => r.StartsWith("RRULE:")))
                    {
                        if (SingleEvents == true) items.AddRange(Recurrences.Expand(e, min, max));
                        else if (Recurrences.Start(e) < max) items.Add(e);
                    }
                    else if (Recurrences.Start(e) < max && Recurrences.End(e) > min) items.Add(e);
                }
                return new Events { Items = items.OrderBy(Recurrences.Start).ToList() };
            }
        }

        public InsertRequest Insert(Event body, string calendarId)
        {
            return new InsertRequest(() =>
            {
                EventFile(calendarId, null, false);
                // A caller-supplied id is always replaced by a new one here. The real service
                // keeps a valid id given in the body.
                body.Id = Guid.NewGuid().ToString("N");
                if (body.Creator == null) body.Creator = new Event.CreatorData { Email = account, DisplayName = account };
                return Write(EventFile(calendarId, body.Id, false), body);
            });
        }

        public UpdateRequest Update(Event body, string calendarId, string eventId)
        {
            return new UpdateRequest(() =>
            {
                Find(calendarId, eventId);
                Exclude(calendarId, eventId);
                body.Id = eventId;
                return Write(EventFile(calendarId, eventId, false), body);
            });
        }

        /// <summary>Execute answers "" once the event is gone.</summary>
        public DeleteRequest Delete(string calendarId, string eventId)
        {
            return new DeleteRequest(() =>
            {
                Find(calendarId, eventId);
                string file = EventFile(calendarId, eventId, false);
                if (File.Exists(file)) File.Delete(file);
                Exclude(calendarId, eventId);
                return "";
            });
        }

        public class Request<T>
        {
            readonly Func<T> run;
            internal Request(Func<T> run) { this.run = run; }
            public T Execute() { return run(); }
        }

        public class GetRequest : Request<Event> { internal GetRequest(Func<Event> run) : base(run) { } }
        public class InsertRequest : Request<Event> { internal InsertRequest(Func<Event> run) : base(run) { } }
        public class UpdateRequest : Request<Event> { internal UpdateRequest(Func<Event> run) : base(run) { } }
        public class DeleteRequest : Request<string> { internal DeleteRequest(Func<string> run) : base(run) { } }
    }
}

namespace Google.Apis.Calendar.v3.Data
{
    public class Events
    {
        public IList<Event> Items { get; set; }
        public string NextPageToken { get; set; }
    }

    public class CalendarList
    {
        public IList<CalendarListEntry> Items { get; set; }
    }

    public class CalendarListEntry
    {
        public string Id { get; set; }
        [JsonProperty("summary")] public string Summary { get; set; }
    }

    public class EventDateTime
    {
        /// <summary>yyyy-MM-dd for an all-day event.</summary>
        public string Date { get; set; }
        public DateTime? DateTime { get; set; }
        public string TimeZone { get; set; }
    }

    public class EventAttendee
    {
        public string DisplayName { get; set; }
        public string Email { get; set; }
    }

    public class EventAttachment
    {
        public string FileId { get; set; }
        public string Title { get; set; }
    }

    public class Event
    {
        public class CreatorData
        {
            public string DisplayName { get; set; }
            public string Email { get; set; }
        }

        public string Id { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public EventDateTime Start { get; set; }
        public EventDateTime End { get; set; }
        public string ColorId { get; set; }
        public IList<string> Recurrence { get; set; }
        public string RecurringEventId { get; set; }
        public string Status { get; set; }
        public DateTime? Updated { get; set; }
        public CreatorData Creator { get; set; }
        public IList<EventAttendee> Attendees { get; set; }
        public IList<EventAttachment> Attachments { get; set; }
    }
}
