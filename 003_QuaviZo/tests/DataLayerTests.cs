/*
 * Runs the data layer against a live SQL Server connection. A one-time setup builds one database
 * through SqlServerFixture.NewDatabase, and every test shares it. Each test writes rows with one
 * data-layer method and reads them back with another, so a test passes only when writer and reader
 * agree on columns, ids and filters. The device tests and the upgrade test each make a catalog of
 * their own, so earlier rows cannot affect their counts.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using everyWhereDatabase;
using NUnit.Framework;
using QuaviZo.booking;
using QuaviZo.Helper;
using QuaviZo.sources;

namespace QuaviZo.Tests
{
    /// <summary>The data layer's users and sites, schedules, media and logs, device registration and definition upgrade, each through BraraLinLocalDatabase / BraraLinEveryWhereDatabase on the stand-in.</summary>
    [TestFixture]
    public class DataLayerTests
    {
        /// <summary>
        /// Set once in Connect and read by every test. The tests share one database, so each
        /// Single() check holds only while no other test inserts that kind of row.
        /// </summary>
        helper h;
        BraraLinLocalDatabase db;
        int company;

        /// <summary>
        /// Runs once before any test. NewDatabase creates the company on the first connection, so
        /// company holds the id the data layer assigned.
        /// </summary>
        [OneTimeSetUp]
        public void Connect()
        {
            h = SqlServerFixture.NewDatabase();
            db = h.TELREVEX.telrevexEVW;
            company = h.TELREVEX.myCompanyID;
        }

        /// <summary>
        /// Gives the SHA-256 of the UTF-8 bytes as lowercase hex, two digits per byte, 64
        /// characters in all. The user test stores this form and expects helper.verifieHash to
        /// accept the plain text against it.
        /// </summary>
        static string Sha256(string s) =>
            string.Concat(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(s)).Select(b => b.ToString("x2")));

        [Test]
        public void UsersRightsCompanySitesRoomsSensors()
        {
            // The test expects rightString "41,1" to come back as rights[41] == 1, and
            // bookingConfigurationNum to survive the round trip.
            var admin = new TELREVEXUser { Name = "Admin", email = "admin@site.example", Password = Sha256("secret"), rightString = "41,1", flag = 1, bookingConfigurationNum = 3 };
            db.TELREVEXUserAddSQL(admin, company);
            Assert.IsNull(db.error);
            // The lookup uses an upper-case address for a user stored in lower case, so the read
            // must match email without regard to case. Compteur is compared because
            // TELREVEXUserAddSQL writes the new id back into admin.
            TELREVEXUser read = db.getTELREVEXUserSQL("ADMIN@site.example");
            Assert.AreEqual(admin.Compteur, read.Compteur);
            Assert.AreEqual(company, read.company_ID);
            Assert.AreEqual(1, read.R.rights[41]);
            Assert.AreEqual(3, read.bookingConfigurationNum);
            Assert.IsTrue(h.verifieHash("secret", read.Password));
            Assert.AreEqual(1, db.getTELREVEXUserList(company, false).Count(u => u.email == admin.email));
            // info is null here, so the insert must accept a missing info value.
            var guest = new TELREVEXUser { Name = "Guest", email = "guest@site.example", info = null, Password = Sha256("guest") };
            db.TELREVEXUserAddSQL(guest, company);
            Assert.IsNull(db.error);
            Assert.AreEqual(guest.Compteur, db.getTELREVEXUserSQL("guest@site.example").Compteur);

            var elt = new TELREVEXBookingElt { filename = "Head office", mode = Settings.mode_EwsExchangeOutLook };
            var bat = new Batiment { name = "Building A" };
            bat.Rooms.Add(new Room { name = "Room 1", capacity = 8 });
            elt.Batiments.Add(bat);
            // The update saves the element with its nested building and room and fills in idBElt,
            // bat.id and the room id. The sensor below needs those ids, so it must be added only
            // after this call.
            db.TELREVEXBookingUpdate(elt, company);
            Assert.AreNotEqual(0, elt.idBElt, db.error);
            db.capteurAddSQL(new capteur { IEEE = "00:11", name = "Sensor 1", batID = bat.id, roomID = bat.Rooms[0].id });

            // Reads the element back the way it was stored: the element by company, then its
            // buildings with their rooms and the sensor linked by batID and roomID.
            TELREVEXBookingElt back = db.getTELREVEXRoomBookingElts(company, 0).Single();
            Assert.AreEqual("Head office", back.filename);
            Batiment b = db.getBatimentSQL(back.idBElt, 0).Single(); // as the engine loads them (bookingSystem.cs)
            Assert.AreEqual("Building A", b.name);
            Assert.AreEqual(8, b.Rooms.Single().capacity);
            Assert.AreEqual("00:11", b.capteurs.Single().IEEE);
        }

        [Test]
        public void SchedulesLevelsGroupsAndScheduledJobs()
        {
            // Returns the new level's id, which the next read matches against compteur.
            int level = db.ScheduleLevelsAddSubLevel(company, 0, "Lobby screens", "", 0);
            ScheduleLevels lobby = db.getScheduleLevelsList(company, null).Single(l => l.name == "Lobby screens");
            Assert.AreEqual(level, lobby.compteur);
            lobby.publishMode = 0;
            // publishMode is stored inside paramSL. faitArgument builds it before the update and
            // putArgument parses it after the reload, and paramSL is shown if the value differs.
            lobby.faitArgument();
            db.ScheduleLevelsUpdate(lobby, 0);
            lobby = db.getScheduleLevelsList(company, null).Single(l => l.compteur == level);
            lobby.putArgument();
            Assert.AreEqual(0, lobby.publishMode, lobby.paramSL);

            var item = new SEItem { MediaItemID = 7, typeSEI = 1, order = 1 };
            var element = new SElement { SEName = "Morning", _StartTime = new DateTime(1900, 1, 1, 8, 0, 0), _EndTime = new DateTime(1900, 1, 1, 12, 0, 0) };
            element._seil.Add(item);
            var permanent = new Schedule { SName = "Permanent", SDay = new DateTime(1900, 1, 1), SLevel = level };
            permanent.sel.Add(element);
            int group = db.ScheduleGroupsCreateGroup(new ScheduleGroups { name = "Welcome loop", company_ID = company });
            // A negative SEID ties the item to the schedule group whose id is its absolute value
            // rather than to a schedule element. readAllSEItemOfScheduleGroupSQL(group) finds it
            // again below.
            var grouped = new SEItem { SEID = -group, MediaItemID = 8, order = 1 };
            // One call saves the schedule with its nested element and item, plus the loose group
            // item.
            db.effectueModifs(new valiseAModif { sl = new List<Schedule> { permanent }, sei = new List<SEItem> { grouped } }, 0);
            Assert.IsNull(db.error);

            Schedule s = db.chercheSemaine(new DateTime(1900, 1, 1), level, 1, 1).Single(); // mode 1: the permanent schedule
            Assert.AreEqual("Permanent", s.SName);
            SElement e = s.sel.Single();
            Assert.AreEqual(new DateTime(1900, 1, 1, 12, 0, 0), e._EndTime);
            Assert.AreEqual(7, e._seil.Single().MediaItemID);
            Assert.AreEqual("Welcome loop", db.getScheduleGroupsList(company).Single(g => g.compteur == group).name);
            Assert.AreEqual(8, db.readAllSEItemOfScheduleGroupSQL(group).Single().MediaItemID);

            var job = new ScheduledJobs { name = "Nightly switch", level = level, type = 2, recurType = 1, jobDate = new DateTime(2026, 1, 2, 3, 0, 0), Param1 = "p1" };
            db.ScheduledJobsAddSQL(job, company);
            ScheduledJobs j = db.getScheduledJobsList(company).Single();
            Assert.AreEqual("Nightly switch", j.name);
            Assert.AreEqual(new DateTime(2026, 1, 2, 3, 0, 0), j.jobDate);
            Assert.AreEqual("p1", j.Param1);
        }

        [Test]
        public void MediasDashboardsMessagesLogsAndIptv()
        {
            // The second argument is the media type: 0 design, 1 media, 2 template. Each list
            // query below therefore finds exactly one row.
            MediaItems design = db.createMediaItems(0, 0, 0, company, "Lobby design", "lobby.xml", 0, 0);
            MediaItems template = db.createMediaItems(0, 2, 0, company, "News template", "news.xml", 0, 0);
            MediaItems media = db.createMediaItems(0, 1, 0, company, "Welcome video", "welcome.mp4", 30, 0);
            Assert.AreNotEqual(0, media.compteur, db.error);
            // Changes the duration from 30 to 45. getMediaItemSQL reads it back below.
            db.setMediaItemsDurationSQL(media.compteur, 45);
            MediaItems m = db.getMediaItemsListSQL(company, null, 2).Single(); // type 1, as the web site lists them (braralinAccess.getMedias)
            Assert.AreEqual("welcome.mp4", m.name);
            Assert.AreEqual("Welcome video", m.title);
            Assert.AreEqual(45, db.getMediaItemSQL(media.compteur).duration);
            Assert.AreEqual(design.compteur, db.getMediaItemsListSQL(company, null, 1).Single().compteur); // the list of type n is asked as n + 1
            Assert.AreEqual("News template", db.getMediaItemsListSQL(company, null, 3).Single().title);
            // With no type filter, all three items are returned.
            Assert.AreEqual(3, db.getMediaItemsList(company, null).Count);

            var dashboard = new TELREVEXDashboard { name = "Reception", Param1 = "layout" };
            db.TELREVEXDashboardAddSQL(dashboard, company);
            // The item is linked through dashboard.compteur, which TELREVEXDashboardAddSQL filled
            // in, so the dashboard must be added first.
            db.TELREVEXDashboardItemAddSQL(new TELREVEXDashboardItem { dashboard = dashboard.compteur, name = "Clock", order = 1, Param2 = "hh:mm" });
            dashboard.Param1 = "grid";
            // Param1 goes from "layout" to "grid", and the list read must return the updated
            // value.
            db.TELREVEXDashboardUpdate(dashboard);
            Assert.AreEqual("grid", db.getTELREVEXDashboardListSQL(company).Single().Param1);
            Assert.AreEqual("hh:mm", db.getTELREVEXDashboardItemListSQL(dashboard.compteur).Single().Param2);

            var message = new TELREVEXMessage { name = "Fire drill" };
            db.TELREVEXMessageAddSQL(message, company);
            // The message item's dashboard field carries the message's id, and
            // getTELREVEXMessageItemListSQL filters on it.
            db.TELREVEXMessageItemAddSQL(new TELREVEXMessageItem { dashboard = message.compteur, name = "Line 1", dt = new DateTime(2026, 3, 4, 10, 0, 0), Param1 = "Meet outside" });
            Assert.AreEqual("Fire drill", db.getTELREVEXMessageListSQL(company).Single().name);
            TELREVEXMessageItem mi = db.getTELREVEXMessageItemListSQL(message.compteur).Single();
            Assert.AreEqual("Meet outside", mi.Param1);
            Assert.AreEqual(new DateTime(2026, 3, 4, 10, 0, 0), mi.dt);

            // User id 12 is given both in the row and as the caller. getlogsSQL filters on that
            // same 12.
            db.sauveLogsSQL(new logs { type = 3, idElt = media.compteur, idUser = 12, Param1 = "uploaded" }, 12);
            logs log = db.getlogsSQL(12, 0, 0).Single(); // mode 0: the logs of a user
            Assert.AreEqual(media.compteur, log.idElt);
            Assert.AreEqual("uploaded", log.Param1);

            // The template folder gets one top-level file and one subfolder holding another file.
            string templates = System.IO.Path.Combine(h.TELREVEX.BraraLinDir, "TVTSTemplate");
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(templates, "news"));
            System.IO.File.WriteAllText(System.IO.Path.Combine(templates, "clock.xml"), "<t/>");
            System.IO.File.WriteAllText(System.IO.Path.Combine(templates, "news", "ticker.xml"), "<t/>");
            // chercheTVTSTemplate returns only top-level file names without the extension, so
            // news/ticker.xml is left out.
            CollectionAssert.AreEqual(new[] { "clock" }, db.chercheTVTSTemplate(h.TELREVEX.BraraLinDir));
            var tree = new List<TemplateListElement>();
            int id = 1;
            // chercheTVTSTemplate2 walks the folders recursively and numbers entries through the
            // ref id counter. A folder comes before its contents, and both come before the
            // top-level files: news, ticker, clock.
            db.chercheTVTSTemplate2(templates, ref tree, 0, ref id);
            CollectionAssert.AreEqual(new[] { "news", "ticker", "clock" }, tree.Select(t => t.name));

            // Channels are inserted out of number order. The list read returns them by number,
            // Arts (1) then News (2).
            db.TVTIPTVChannelAddSQL(new IPTVChannel { name = "News", number = 2, logo = "news.png" });
            db.TVTIPTVChannelAddSQL(new IPTVChannel { name = "Arts", number = 1, logo = "arts.png" });
            List<IPTVChannel> channels = db.getIPTVChannelsListSQL(company);
            CollectionAssert.AreEqual(new[] { "Arts", "News" }, channels.Select(c => c.name));
            var group = new IPTVChannelGroup { name = "All" };
            // Each URL is built from the channel number so the expected playlist text can be
            // written out exactly.
            foreach (IPTVChannel c in channels.OrderBy(c => c.number))
            {
                c.url = "http://127.0.0.1/tv/" + c.number;
                group.IPTVChannels.Add(c);
            }
            var tariff = new IPTVTariff { name = "Basic" };
            tariff.IPTVChannels.Add(group);
            // fabriqueM3u writes the #EXTM3U header, then for each channel of each group an
            // #EXTINF:-1,name line followed by its URL, every line ending in \n.
            Assert.AreEqual("#EXTM3U\n#EXTINF:-1,Arts\nhttp://127.0.0.1/tv/1\n#EXTINF:-1,News\nhttp://127.0.0.1/tv/2\n", new IPTVConfig().fabriqueM3u(tariff));
        }

        [Test]
        public void DeviceRegistrationCappedAtTwoWithoutKey()
        {
            // Uses a fresh catalog so the device count starts at zero.
            BraraLinEveryWhereDatabase evw = SqlServerFixture.DeviceDatabase(h);
            string first = evw.insertPlayerPCSQL("code-1", "Player 1", 1, company);
            string second = evw.insertPlayerPCSQL("code-2", "Player 2", 1, company);
            Assert.AreNotEqual("0", first, evw.error);
            Assert.AreNotEqual("0", second, evw.error);
            // Registering a known code again returns the same id and does not use up a slot.
            Assert.AreEqual(first, evw.insertPlayerPCSQL("code-1", "Player 1", 1, company)); // a known player is found again
            // A third new code is refused with "0", and the error reports the count against the
            // cap.
            Assert.AreEqual("0", evw.insertPlayerPCSQL("code-3", "Player 3", 1, company));
            StringAssert.Contains("too many devices! (2/2)", evw.error);
            Assert.AreEqual("Player 2", evw.getPlayerPC(int.Parse(second)).PCName);
        }

        [Test]
        public void KeyThatFailsItsCheckKeepsTheCapOfTwoDevicesOfAllKinds()
        {
            BraraLinEveryWhereDatabase evw = SqlServerFixture.DeviceDatabase(h);
            // An invalid key is still accepted as a company change, but the next checks show the
            // cap stays at two.
            Assert.AreEqual("OK changeCompany", evw.changeKeySQL(company, "not a licence key"));
            // Every call passes the same MAC and address. The ref outputs are only there to
            // satisfy findDevice's signature and are ignored.
            Func<int, string, string> register = (type, name) =>
            {
                string level = "";
                bool mustSetIP = false;
                int lvl = 0;
                return evw.findDevice(type, name, "", "00:00:00:00:00:01", "127.0.0.1", "1000", ref level, company, "", ref mustSetIP, ref lvl, "", "", "");
            };
            Assert.AreNotEqual("0", register(2, "Android 1"), evw.error);
            Assert.AreNotEqual("0", register(4, "Samsung 1"), evw.error);
            Assert.AreEqual("0", register(5, "HTML5 1")); // Android, Samsung and HTML5 share the cap
            StringAssert.Contains("(2/2)", evw.error);
        }

        [Test]
        public void DefinitionUpgradeOnEmptyDatabase()
        {
            // CreateDatabase runs only schema.sql, so there is no company row yet.
            string name = SqlServerFixture.CreateDatabase();
            string dir = SqlServerFixture.DataFolder(name);
            var fresh = new helper(dir + "\\CCF", "logTests");
            fresh.loadConnexionOptions(dir, dir, dir + "\\prive\\QuaviZoOptions.xml");
            // connectToDatabases returns false because no company exists, yet the schema upgrade
            // has already run by then.
            Assert.IsFalse(fresh.connectToDatabases()); // no company yet, but the definition is upgraded
            using (var c = new SqlConnection(fresh.TELREVEX.telrevexEVW.myConnectionString))
            {
                c.Open();
                // Table names are lowercased, so the check does not depend on how the upgrade
                // cased them.
                var tables = c.GetSchema("Tables").Rows.Cast<System.Data.DataRow>().Select(r => r["TABLE_NAME"].ToString().ToLowerInvariant()).ToList();
                foreach (string t in new[] { "users", "companies", "mediaitems", "room", "site", "bookingelt", "logs", "scheduledjobs", "mmessages", "capteurs" })
                    CollectionAssert.Contains(tables, t);
                // ExecuteScalar reads the first column of the first row, which is the version
                // number the upgrade leaves behind.
                Assert.AreEqual(141, (int)new SqlCommand("SELECT version FROM databaseVersion", c).ExecuteScalar());
                // TOP 1 on an empty table still fills the column schema, so the counts work
                // without any rows.
                var users = new SqlDataAdapter("SELECT TOP 1 * FROM users", c);
                var dt = new System.Data.DataTable();
                users.Fill(dt);
                Assert.AreEqual(34, dt.Columns.Count);
                // bookingConfigurationNum is the last of the 34 columns, at index 33.
                Assert.AreEqual(33, dt.Columns.IndexOf("bookingConfigurationNum"));
            }
        }
    }
}
