using System;
using System.IO;
using System.Linq;
using Google.Apis.Calendar.v3.Data;
using Microsoft.Exchange.WebServices.Data;
using NUnit.Framework;
using QuaviZo.sources;

namespace QuaviZo.Tests
{
    /// <summary>Room job files jobsV2\config_&lt;roomId&gt;_* change the event in the room's calendar system.</summary>
    [TestFixture]
    public class RoomJobTest
    {
        /// <summary>
        /// Job fields: command1 is the configuration, command2 the room name, command3 the kind of
        /// change, command4 the event id and command5 the minutes. The GUID in the name makes every
        /// job a new file.
        /// </summary>
        static void Job(int room, int config, string roomName, int kind, string eventId, string minutes)
        {
            var gp = new GeneralParams { command1 = config.ToString(), command2 = roomName, command3 = kind.ToString(), command4 = eventId, command5 = minutes };
            gp.write(Path.Combine(BookingEngine.Work, "jobsV2", "config_" + room + "_" + Guid.NewGuid().ToString("N") + ".xml"));
        }

        [Test]
        public void AddMinutesExtendsTheExchangeMeeting()
        {
            ExchangeService ews = Stores.Exchange();
            // Queries again on every call, so assertions see the server's current end. First
            // throws if the seeded meeting is not in today's or tomorrow's calendar.
            Func<Appointment> meeting = () => ews.FindAppointments(new FolderId(WellKnownFolderName.Calendar),
                new CalendarView(DateTime.Today, DateTime.Today.AddDays(2))).Items.First(a => a.Subject == "Revue Exchange");
            // The end is read before the job is written. For example, an end of 17:00 with "30"
            // must become 17:30.
            DateTime end = meeting().End;
            Job(BookingEngine.RoomE, BookingEngine.ConfigE, "Salle E", 2, meeting().Id.UniqueId, "30");
            Assert.IsTrue(BookingEngine.Wait(() => meeting().End == end.AddMinutes(30)), BookingEngine.Log());
        }

        [Test]
        public void EndNowEndsTheGoogleMeeting()
        {
            DateTime now = DateTime.Now;
            Event e = Stores.Google().Events.Insert(new Event { Summary = "En cours", Start = new EventDateTime { DateTime = now.AddMinutes(-30) },
                End = new EventDateTime { DateTime = now.AddHours(2) } }, "salle-g").Execute();
            // Kind 3 with no minutes. The event began 30 minutes ago and runs two more hours, so
            // its end must be pulled back to about now.
            Job(BookingEngine.RoomG, BookingEngine.ConfigG, "Salle G", 3, e.Id, "");
            Assert.IsTrue(BookingEngine.Wait(() => Stores.Google().Events.Get("salle-g", e.Id).Execute().End.DateTime <= DateTime.Now.AddMinutes(1)),
                BookingEngine.Log());
        }
    }
}
