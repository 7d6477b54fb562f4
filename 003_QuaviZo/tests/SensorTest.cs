/*
 * Drops presence-sensor files into the engine's Cleode folder and checks the outcome in the Google
 * calendars or in the captured mail. Every file holds one comma-separated reading for the Google
 * building, ended by '!'. The light and room-changed tests write nothing: they only wait for files
 * the engine writes into the data folder's jobs directory.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using NUnit.Framework;
using QuaviZo.sources;

namespace QuaviZo.Tests
{
    /// <summary>Presence sensor files Cleode\files\F_*.txt free and book rooms and report low batteries; light commands and room-changed marks.</summary>
    [TestFixture]
    public class SensorTest
    {
        static void SensorFile(string ieee, int value, int command = 3)
        {
            string dir = Path.Combine(BookingEngine.Work, "Cleode", "files");
            Directory.CreateDirectory(dir);
            // Fields in order: building id, time as dd/MM/yyyy HH:mm:ss, command, value and IEEE
            // address. For example, the default command 3 with value 0 from S-G2 gives
            // "<building>,<time>,3,0,S-G2". The GUID file name keeps readings from overwriting
            // each other.
            string line = BookingEngine.BatG + "," + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "," + command + "," + value + "," + ieee;
            File.WriteAllText(Path.Combine(dir, "F_" + Guid.NewGuid().ToString("N") + ".txt"), line + "!", Encoding.UTF8);
        }

        [Test]
        public void AnEmptyRoomIsFreed()
        {
            // S-G2 reports 0 while the meeting seeded in salle-g2 is running, so that meeting's
            // end must come down to about now.
            SensorFile("S-G2", 0);
            Assert.IsTrue(BookingEngine.Wait(() => Stores.Google().Events.List("salle-g2").Execute().Items
                .Single(e => e.Summary == "Réunion fantôme").End.DateTime <= DateTime.Now.AddMinutes(1)), BookingEngine.Log());
        }

        [Test]
        public void AnOccupiedFreeRoomIsBooked()
        {
            // S-G3 reports 1 in a room with no current meeting, so an "Occupé" event must cover
            // the present moment.
            SensorFile("S-G3", 1);
            Assert.IsTrue(BookingEngine.Wait(() => Stores.Google().Events.List("salle-g3").Execute().Items
                .Any(e => e.Summary == "Occupé" && e.Start.DateTime <= DateTime.Now && e.End.DateTime > DateTime.Now)), BookingEngine.Log());
        }

        [Test]
        public void ALowBatteryIsMailedToTheConfigurationsUsers()
        {
            SensorFile("B-G", 20, 2);   // command 2: battery reading, under the alarm level
            Assert.IsTrue(BookingEngine.Wait(() => BookingEngine.Smtp.Find("IEEE=B-G battery") != null), BookingEngine.Log());
            // The SMTP envelope must name the configuration's management mailbox as recipient.
            StringAssert.Contains("RCPT TO:<gestion-g@acme.test>", BookingEngine.Smtp.Find("IEEE=B-G battery"));
        }

        [Test]
        public void TheRoomLightIsCommanded()
        {
            // The engine writes this file on its own. Its command3 joins two identifiers with '*',
            // and the second is the Salle G2 sensor used above.
            string file = Path.Combine(BookingEngine.Data, "wsNew", "jobs", "lum_7.xml");
            Assert.IsTrue(BookingEngine.Wait(() => File.Exists(file)), BookingEngine.Log());
            GeneralParams gp = new GeneralParams().load(file);
            Assert.AreEqual(9, gp.com);
            Assert.AreEqual("L-G2*S-G2", gp.command3);
        }

        [Test]
        public void ARoomChangedMarkIsWritten()
        {
            Assert.IsTrue(BookingEngine.Wait(() => File.Exists(Path.Combine(BookingEngine.Data, "wsNew", "jobs", "job_" + BookingEngine.RoomGrr + ".txt"))),
                BookingEngine.Log());
        }
    }
}
