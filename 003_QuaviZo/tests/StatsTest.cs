/*
 * Tests of the room statistics kept in the roomStats table and of booking confirmations. One test
 * checks that a meeting is counted from the engine's own pass. One feeds a room with a three-day
 * meeting straight to traiteStats. One writes a confirmation file and waits for the room's booking
 * file to show the meeting as confirmed. BookingEngine supplies the connection string, room ids
 * and paths, and Wait, which polls a condition. Its Log() output is the failure message of every
 * assertion.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using NUnit.Framework;
using QuaviZo.sources;

namespace QuaviZo.Tests
{
    /// <summary>Room usage statistics of past days; booking confirmations carried into the room's file.</summary>
    [TestFixture]
    public class StatsTest
    {
        /// <summary>
        /// Expects hdeb 600 and hfin 720 for RoomE. As minutes from midnight these are 10:00 and
        /// 12:00, the two-hour "Hier" appointment that Stores.Seed puts in yesterday's Exchange
        /// calendar.
        /// </summary>
        [Test]
        public void YesterdaysMeetingIsCounted()
        {
            // the engine computes them at night (before 06:00, after 19:00); by day the same pass is run here
            if (DateTime.Now.Hour >= 6 && DateTime.Now.Hour <= 19)
            {
                // Single throws unless exactly one element of BookingEngine.Engine.p has idBElt
                // equal to ConfigE.
                TELREVEXBookingElt t = BookingEngine.Engine.p.TELREVEXBookingElts.Single(e => e.idBElt == BookingEngine.ConfigE);
                // Runs the statistics pass on the element's first Batiments entry, so by day the
                // row exists without waiting for the night run.
                BookingEngine.Engine.faitStats(t, t.Batiments[0]);
            }
            // Polls with a limit of 120 until the row appears, because the night run may still be
            // writing it.
            Assert.IsTrue(BookingEngine.Wait(() =>
            {
                // A new connection is opened on each poll, so every try reads the table's current
                // rows.
                using (var c = new SqlConnection(BookingEngine.Sqlcs))
                {
                    c.Open();
                    // Only the first row the reader returns is compared.
                    var q = new SqlCommand("SELECT hdeb, hfin FROM roomStats WHERE roomID = @r", c);
                    q.Parameters.AddWithValue("@r", BookingEngine.RoomE);
                    using (var r = q.ExecuteReader())
                        return r.Read() && r.GetInt32(0) == 600 && r.GetInt32(1) == 720;
                }
            }, 120), BookingEngine.Log());
        }

        /// <summary>
        /// Traced: the event runs from d+10h to d+3 days at midnight. Day 0 gives 600-1440 (10×60
        /// to a full day), and days 1 and 2 give 0-1440. Ending exactly at midnight adds no row for
        /// day 3.
        /// </summary>
        [Test]
        public void MeetingOverSeveralDaysCountsEachOfItsDays()
        {
            // 10:00 to midnight two days later: the first day from 600, then the two next days whole
            DateTime d = DateTime.Today.AddDays(-10);
            Room r = new Room { id = 9901 };
            r.tvtr.Add(new TELREVEXRoomEvent { startTime = d.AddHours(10), endTime = d.AddDays(3) });
            // Calls traiteStats directly with the room and the first day d, with no engine run and
            // no waiting.
            BookingEngine.Engine.traiteStats(r, d);
            var days = new List<string>();
            using (var c = new SqlConnection(BookingEngine.Sqlcs))
            {
                c.Open();
                // ORDER BY startDate puts the rows in the order of the expected array. Each row
                // becomes "dayOffset hdeb-hfin".
                using (var q = new SqlCommand("SELECT startDate, hdeb, hfin FROM roomStats WHERE roomID = 9901 ORDER BY startDate", c).ExecuteReader())
                    while (q.Read())
                        days.Add(q.GetDateTime(0).Date.Subtract(d).Days + " " + q.GetInt32(1) + "-" + q.GetInt32(2));
            }
            // AreEqual compares order and count, so any extra row for room 9901 makes the lists
            // differ.
            CollectionAssert.AreEqual(new[] { "0 600-1440", "1 0-1440", "2 0-1440" }, days, BookingEngine.Log());
        }

        [Test]
        public void ConfirmedMeetingIsMarkedInTheRoomFile()
        {
            string file = BookingEngine.BookingFile(BookingEngine.RoomG);
            // Reloads the booking file on each call, so every poll sees what the engine last
            // wrote.
            Func<TELREVEXRoomEvent> meeting = () => new TELREVEXBooking().load(file).TELREVEXRoomEvents.FirstOrDefault(e => e.name == "Revue Google");
            // "Revue Google" is the event Stores.Seed inserts in the salle-g calendar. This waits
            // until the engine has written it into RoomG's file.
            Assert.IsTrue(BookingEngine.Wait(() => File.Exists(file) && meeting() != null), BookingEngine.Log());
            var confirmations = new TELREVEXBookingConfirmations();
            // The confirmation is matched to the meeting by its idEvent.
            confirmations.Elts.Add(new TELREVEXBookingConfirmation { id = meeting().idEvent, confirmed = true, dt = DateTime.Now });
            confirmations.write(Path.Combine(BookingEngine.Data, "misc", "booking", BookingEngine.RoomG + "_confirmed.xml"));
            // the room is read again at the latest a minute later
            Assert.IsTrue(BookingEngine.Wait(() => meeting().confirmed, 90), BookingEngine.Log());
        }
    }
}
