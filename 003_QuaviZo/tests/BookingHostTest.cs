using System;
using System.Diagnostics;
using System.IO;
using NUnit.Framework;
using QuaviZo.booking;
using QuaviZo.Helper;
using QuaviZo.sources;

namespace QuaviZo.Tests
{
    /// <summary>
    /// BookingHost started as the README starts it, a program of its own on a copy of the shipped data folder (with
    /// one Google configuration of one room) in a time zone at UTC-2, books through a job file, then stops on SIGTERM.
    /// </summary>
    [TestFixture]
    public class BookingHostTest
    {
        [Test]
        public void HostStartsBooksInItsTimeZoneAndStops()
        {
            helper h = SqlServerFixture.NewDatabase();
            string dir = h.BraraLinDir, log = Path.Combine(dir, "log");
            var elt = new TELREVEXBookingElt { filename = "host", mode = Settings.mode_GOOGLE, nbreJours = 3, url = "host-token", Flags1 = 131 };
            var building = new Batiment { name = "Batiment H" };
            building.Rooms.Add(new Room { name = "Salle H", calendarName = "Salle H" });
            elt.Batiments.Add(building);
            h.TELREVEX.telrevexEVW.TELREVEXBookingUpdateSQL(elt, h.TELREVEX.myCompanyID);
            Directory.CreateDirectory(Path.Combine(Environment.GetEnvironmentVariable("GOOGLE_STORE_DIR"), "host-token", "calendars", "Salle H"));

            var psi = new ProcessStartInfo("mono", "BookingHost.exe \"" + dir + "\" \"" + log + "\"")
                { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = TestContext.CurrentContext.TestDirectory };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            psi.EnvironmentVariables["TZ"] = "America/Noronha";   // UTC-2, no summer time
            Process host = Process.Start(psi);
            try
            {
                Assert.AreEqual("booking engine started", host.StandardOutput.ReadLine());
                // a booking job (kind 5 in command3): tomorrow 10:00-11:00 (the engine's local time) in the room's Google calendar
                DateTime day = DateTime.Today.AddDays(1);
                new GeneralParams { command1 = elt.idBElt.ToString(), command2 = "Salle H", command3 = "5", command4 = day.ToString("dd/MM/yyyy") + " 10:00",
                    command5 = day.ToString("dd/MM/yyyy") + " 11:00", command6 = "Revue" }
                    .write(Path.Combine(dir, "prive", "dotnet", "TELREVEXBooking", "jobsV2", "config_" + building.Rooms[0].id + "_1.xml"));
                string rooms = Path.Combine(dir, "misc", "booking", building.Rooms[0].id + ".xml");
                Assert.IsTrue(BookingEngine.Wait(() => File.Exists(rooms) && File.ReadAllText(rooms).Contains("Revue")), File.ReadAllText(Path.Combine(log, "logBooking.txt")));
                StringAssert.Contains("<start_time>" + day.ToString("yyyy-MM-dd") + " 10:00:00</start_time>", File.ReadAllText(rooms));   // read back unmoved

                Process.Start("kill", "-TERM " + host.Id).WaitForExit();
                Assert.IsTrue(host.WaitForExit(60000));
                Assert.AreEqual(0, host.ExitCode);
                Assert.AreEqual("booking engine stopped", host.StandardOutput.ReadLine());
                string text = File.ReadAllText(Path.Combine(log, "logBooking.txt"));
                StringAssert.Contains("gereCapteurTask quit", text);   // arreteTasks ended the sensor task
                StringAssert.DoesNotContain("Exception", text);        // the inboxes the engine reads ship with the data folder
            }
            finally
            {
                if (!host.HasExited) host.Kill();
            }
        }
    }
}
