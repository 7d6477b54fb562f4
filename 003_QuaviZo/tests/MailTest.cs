/*
 * Checks the engine's mail output by putting input into its work folder and reading the messages
 * the SMTP receiver has captured. The incident test writes a message file, waits for its mail and
 * then counts the stored row in SQL. The report test waits for the daily error report, then calls
 * the mailing method again itself with the errors the engine saved, and expects no second mail.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using NUnit.Framework;
using QuaviZo.sources;

namespace QuaviZo.Tests
{
    /// <summary>Incident message files are stored and mailed; the booking-error report is mailed at most once a day.</summary>
    [TestFixture]
    public class MailTest
    {
        [Test]
        public void IncidentIsStoredAndMailed()
        {
            string dir = Path.Combine(BookingEngine.Work, "Messages");
            Directory.CreateDirectory(dir);
            // The fields are joined by '¤' and carry the shared setup's room, building and
            // configuration ids. The file is written as UTF-8 so the separator survives.
            File.WriteAllText(Path.Combine(dir, "M_1.txt"), "4¤" + BookingEngine.RoomR + "," + BookingEngine.BatR + "," + BookingEngine.ConfigR + "¤4¤Radiateur¤¤¤", Encoding.UTF8);
            Assert.IsTrue(BookingEngine.Wait(() => BookingEngine.Smtp.Find("incident Salle R") != null), BookingEngine.Log());
            StringAssert.Contains("Incident Chauffage", BookingEngine.Smtp.Find("incident Salle R"));
            using (var c = new SqlConnection(BookingEngine.Sqlcs))
            {
                c.Open();
                var q = new SqlCommand("SELECT COUNT(*) FROM ressourcesMess WHERE idRoom = @r AND categorie = 4", c);
                q.Parameters.AddWithValue("@r", BookingEngine.RoomR);
                // Exactly one row is expected, so the message must be stored once for the room.
                Assert.AreEqual(1, Convert.ToInt32(q.ExecuteScalar()));
            }
        }

        [Test]
        public void ErrorReportIsMailedOnceADay()
        {
            // Counted under the list's lock because the receiver may add mail while the list is
            // read.
            Func<int> reports = () => { lock (BookingEngine.Smtp.Messages) return BookingEngine.Smtp.Messages.FindAll(m => m.Contains("booking errors report")).Count; };
            Assert.IsTrue(BookingEngine.Wait(() => reports() == 1), BookingEngine.Log());
            StringAssert.Contains("mailbox unavailable", BookingEngine.Smtp.Find("booking errors report"));
            string saved = Path.Combine(BookingEngine.Work, "errorsMess.xml");
            Assert.IsTrue(BookingEngine.Wait(() => File.Exists(saved)));
            // Mailing the reloaded errors again on the same day must leave the count at one.
            BookingEngine.Engine.errorsMessMail(new TELREVEXBookingAllErrors().load(saved));
            Assert.AreEqual(1, reports());
        }
    }
}
