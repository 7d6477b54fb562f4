/*
 * Makes a change directly in a calendar system and checks that the engine's booking file for that
 * room picks it up. Google needs a notification file in googleNotifs that names the calendar.
 * Exchange needs nothing written: the test only waits until the engine has subscribed the room,
 * then saves an appointment through EWS.
 */
using System;
using System.IO;
using System.Linq;
using Google.Apis.Calendar.v3.Data;
using Microsoft.Exchange.WebServices.Data;
using NUnit.Framework;
using QuaviZo.sources;

namespace QuaviZo.Tests
{
    /// <summary>A Google notification file and an Exchange streaming notification make the engine read the room again.</summary>
    [TestFixture]
    public class NotificationTest
    {
        [Test]
        public void GoogleNotificationFileRereadsTheRoom()
        {
            string file = BookingEngine.BookingFile(BookingEngine.RoomG);
            // Once the file exists the engine has read the room, so the new event can only arrive
            // through the notification.
            Assert.IsTrue(BookingEngine.Wait(() => File.Exists(file)));
            Stores.Google().Events.Insert(new Event { Summary = "Ajout Google", Start = new EventDateTime { DateTime = Stores.End },
                End = new EventDateTime { DateTime = Stores.End.AddHours(1) } }, "salle-g").Execute();
            // The notification names the calendar's events collection and carries a time one hour
            // ahead, in sortable format.
            new GeneralParams { var1 = 1, command1 = "salle-g/events", command2 = DateTime.Now.AddHours(1).ToString("s") }
                .write(Path.Combine(BookingEngine.Work, "googleNotifs", "notif_1.xml"));
            Assert.IsTrue(BookingEngine.Wait(() => BookingEngine.Log().Contains("---> change=1 for room Salle G")
                && File.ReadAllText(file).Contains("Ajout Google"), 30), BookingEngine.Log());
        }

        [Test]
        public void ExchangeNotificationRereadsTheRoom()
        {
            string file = BookingEngine.BookingFile(BookingEngine.RoomE);
            // The room is looked up across all loaded configurations and buildings. Single throws
            // unless exactly one room has this id.
            Room room = BookingEngine.Engine.p.TELREVEXBookingElts.SelectMany(t => t.Batiments).SelectMany(b => b.Rooms).Single(r => r.id == BookingEngine.RoomE);
            // The room's notifications flag must be true before the appointment is saved, so the
            // change arrives over the subscription.
            Assert.IsTrue(BookingEngine.Wait(() => File.Exists(file) && room.notifications), "subscribed\n" + BookingEngine.Log());
            Appointment a = new Appointment(Stores.Exchange());
            a.Subject = "Ajout Exchange";
            a.Start = Stores.End;
            a.End = Stores.End.AddHours(1);
            a.Save(new FolderId(WellKnownFolderName.Calendar), SendInvitationsMode.SendToNone);
            Assert.IsTrue(BookingEngine.Wait(() => File.ReadAllText(file).Contains("Ajout Exchange"), 30), BookingEngine.Log());
        }
    }
}
