/*
 * These tests poll one booking engine, reached only through BookingEngine's static members, until
 * each room's booking file holds the meeting subject written into that room's calendar system. A
 * failed wait puts the file path and the engine log into the message.
 */
using System.IO;
using NUnit.Framework;

namespace QuaviZo.Tests
{
    /// <summary>The started engine reads each room's calendar system and writes what the web site reads.</summary>
    [TestFixture]
    public class CalendarSyncTest
    {
        [TestCase("Google", "Revue Google")]
        [TestCase("Exchange", "Revue Exchange")]
        [TestCase("GRR", "Revue GRR")]
        public void BookingInTheCalendarShowsInTheRoomFile(string system, string subject)
        {
            // Each system name maps to the one room configured on it, so every case reads a
            // different booking file.
            int room = system == "Google" ? BookingEngine.RoomG : system == "Exchange" ? BookingEngine.RoomE : BookingEngine.RoomGrr;
            string file = BookingEngine.BookingFile(room);
            Assert.IsTrue(BookingEngine.Wait(() => File.Exists(file) && File.ReadAllText(file).Contains(subject)), file + "\n" + BookingEngine.Log());
        }

        [Test]
        public void CancelledGoogleMeetingIsLeftOut()
        {
            string file = BookingEngine.BookingFile(BookingEngine.RoomG);
            Assert.IsTrue(BookingEngine.Wait(() => File.Exists(file) && File.ReadAllText(file).Contains("Revue Google")), BookingEngine.Log());
            // This is checked only after the wait has seen the Google meeting, so the file has
            // already been written from that calendar.
            StringAssert.DoesNotContain("Revue annulée", File.ReadAllText(file));
        }

        [Test]
        public void RequeaBookingsAreWrittenUnderTheConfigurationName()
        {
            string file = Path.Combine(BookingEngine.Data, "misc", "booking", "requea.xml");
            Assert.IsTrue(BookingEngine.Wait(() => File.Exists(file) && File.ReadAllText(file).Contains("Revue Requea")), BookingEngine.Log());
        }
    }
}
