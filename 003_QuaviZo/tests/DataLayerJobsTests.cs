/*
 * These tests share one fresh database, its company and a temporary folder for generated media
 * files, all made once before the tests and with the folder removed afterwards. Tests in this
 * fixture see each other's rows. The clean-up and reset test uses a database of its own because
 * reset empties whole tables. Most assertions pass db.error or evw.error as their message so that
 * a failure shows the data layer's last error.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using everyWhereDatabase;
using NUnit.Framework;
using QuaviZo.Helper;
using QuaviZo.sources;

namespace QuaviZo.Tests
{
    /// <summary>The data layer's record fields and lists, change journal and media details, licences and sites, clean-up and reset, and device-registration database, each on a database of its own on the stand-in.</summary>
    [TestFixture]
    public class DataLayerJobsTests
    {
        /// <summary>
        /// The fixture shares these fields across every test.
        /// </summary>
        helper h;
        BraraLinLocalDatabase db;
        int company;
        string dir;

        [OneTimeSetUp]
        public void Connect()
        {
            h = SqlServerFixture.NewDatabase();
            db = h.TELREVEX.telrevexEVW;
            company = h.TELREVEX.myCompanyID;
            // The "N" format gives 32 hex digits without hyphens, so each run writes to a folder
            // no other run uses.
            dir = Path.Combine(Path.GetTempPath(), "quavizo-media-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
        }

        /// <summary>
        /// A recursive delete also removes the generated voice.wav, plan.bmp and notes.txt.
        /// </summary>
        [OneTimeTearDown]
        public void Clean() => Directory.Delete(dir, true);

        /// <summary>A 3.5 s mono 16-bit PCM WAV at 8 kHz.</summary>
        string Wav()
        {
            string path = Path.Combine(dir, "voice.wav");
            // 8000 samples/s × 2 bytes × 3.5 s = 56000 bytes, computed as 8000·2·7 = 112000 then /
            // 2 to stay in integers.
            int data = 8000 * 2 * 7 / 2;
            using (var w = new BinaryWriter(File.Create(path)))
            {
                // The RIFF size is 36 + data because 36 header bytes follow it: "WAVE" (4), the
                // fmt chunk header (8), its body (16) and the data chunk header (8). ToCharArray
                // makes BinaryWriter write the raw characters with no length prefix.
                w.Write("RIFF".ToCharArray()); w.Write(36 + data); w.Write("WAVEfmt ".ToCharArray());
                // In the fmt chunk, the body is 16 bytes, format 1 (PCM) and 1 channel at 8000 Hz.
                // The byte rate is 16000 = 8000 × 2, with a block align of 2 and 16 bits per
                // sample.
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
                // The data chunk is all zero bytes, silence of the full 56000 bytes.
                w.Write("data".ToCharArray()); w.Write(data); w.Write(new byte[data]);
            }
            // Every call rewrites the same path, so later calls overwrite the earlier file.
            return path;
        }

        [Test]
        public void RecordFieldsListsValuesSearchAndMediaDetails()
        {
            // Title is saved with ordreChamp 1 and Year with 2, and chercheChamps is expected to
            // return them in that order.
            db.sauveIDRensFieldWindow(new valiseAModifIDRensDef { vAL = new List<valiseAModifIDRens> {
                new valiseAModifIDRens { Action = 1, nomsChamp = "Title", paramSEI = "1", typeChamp = 0, ordreChamp = 1 },
                new valiseAModifIDRens { Action = 1, nomsChamp = "Year", typeChamp = 1, ordreChamp = 2 } } });
            List<Champs> fields = db.chercheChamps();
            CollectionAssert.AreEqual(new[] { "Title", "Year" }, fields.Select(f => f._nomChamp));
            // These counters are the field keys that the value lines below use as numeroChamp.
            int title = fields[0]._CompteurNomsChamps, year = fields[1]._CompteurNomsChamps;
            Assert.AreEqual("1", fields[0].paramSEI);

            // Jazz is added second but has ordre 1, so the reload below is expected to list it
            // first.
            db.sauveIDListesWindow(new valiseAModifIDListeDef { vAL1 = new List<valiseAModifIDListe1>(), vAL = new List<valiseAModifIDListe> {
                new valiseAModifIDListe { Action = 1, designation = "Genres", type = 2, classement = 1, vAL_vAL1 = new List<valiseAModifIDListe1> {
                    new valiseAModifIDListe1 { Action = 1, Nom = "Rock", ordre = 2 }, new valiseAModifIDListe1 { Action = 1, Nom = "Jazz", ordre = 1 } } } } });
            RensListeDef genres = db.chercheListes().Single();
            Assert.AreEqual("Genres", genres._designation);
            CollectionAssert.AreEqual(new[] { "Jazz", "Rock" }, db.reloadListe(genres._compteurLRD, 2, 1).Select(l => l._Nom)); // in the user's order

            // Each line uses commande 3. A typeChamp of 1 carries its value in str and 2 in num,
            // matching the title and year lines.
            Func<int, int, int, string, int, valiseAModifIDLigne> add = (record, field, type, text, number) =>
                new valiseAModifIDLigne { commande = 3, numID = record, numeroChamp = field, typeChamp = type, str = text, num = number };
            valiseAModifRes saved = db.effectueModifsID(new valiseAModifID { val = new List<valiseAModifIDLigne> {
                add(5, title, 1, "Blue Train", 0), add(5, year, 2, null, 1957), add(6, title, 1, "Giant Steps", 0), add(6, year, 2, null, 1960) } });
            Assert.AreEqual(4, saved.ligne.Count, db.error);
            // An empty list of lines is expected to return null, not an empty result.
            Assert.IsNull(db.effectueModifsID(new valiseAModifID { val = new List<valiseAModifIDLigne>() })); // nothing to save

            // Only record 5 passes the year query, because 1957 < 1958 and 1960 is not. A single
            // result therefore shows that both queries must hold for a record.
            var search = new List<RechercheElementInfoT> {
                new RechercheElementInfoT { myQuery = "SELECT numId FROM RensString WHERE datas LIKE '%T%'", andOr = 0 },
                new RechercheElementInfoT { myQuery = "SELECT numId FROM RensNum WHERE val < 1958", andOr = 0 },
                new RechercheElementInfoT { myQuery = "", sort = 1, type = 2, numeroChamp = title } }; // the title as a sorted column
            RechercheElementRes found = db.DoSearch(search).Single();
            Assert.AreEqual(5, found.id);
            Assert.AreEqual("Blue Train", found.columns[2].valString, db.error);

            // The generated WAV is passed as the record's media file, and its details come back in
            // _lidInfo next to the saved values in _lid.
            IDRens record = db.chargeID(5, Wav()); // values, then the file's details from MediaInfo
            Assert.AreEqual(2, record._lid.Count);
            Assert.AreEqual("Blue Train", record._lid.Single(i => i._numeroChamp == title)._rensString);
            Assert.AreEqual(1957, record._lid.Single(i => i._numeroChamp == year)._rensNum);
            List<string> details = record._lidInfo.Select(i => i._rensString).ToList();
            // The 00:00:03.500 duration follows from 56000 bytes ÷ 16000 bytes per second.
            CollectionAssert.IsSubsetOf(new[] { "Wave", "PCM", "00:00:03.500", "8 000 Hz", "16 bits" }, details, db.error);

            // Clearing record 5 is expected to leave record 6's two values in place.
            db.clearInfosID(5);
            Assert.IsEmpty(db.chargeID(5, Wav())._lid);
            Assert.AreEqual(2, db.chargeID(6, Wav())._lid.Count);
        }

        [Test]
        public void JournalEncodeJobsDurationsAndSizes()
        {
            // Starting one second back keeps rows written just below at or after this instant.
            DateTime since = DateTime.Now.AddSeconds(-1);
            // Machine 2 opens a change on media 10 for user bob. While it is open, another machine
            // gets the user's name; after finChangement it gets "changed".
            int open = db.signaleChangementPourMediaItem(2, 10, 2, "bob"); // machine 2 edits media 10
            Assert.AreEqual("bob", db.verifieChangementPourMediaItem(1, 10, 2, since));
            db.finChangementPourMediaItem(open, 1, 2, 10, 2, "bob");
            Assert.AreEqual("changed", db.verifieChangementPourMediaItem(1, 10, 2, since));
            Assert.AreEqual("", db.verifieChangementPourMediaItem(1, 11, 2, since)); // media 11: nobody touched it
            Assert.AreEqual("", db.verifieChangementPourMediaItem(2, 10, 2, since)); // the machine's own change
            var change = db.chercheChangements(1, since).Single();
            // The single journal row carries the type, media and machine given to
            // signaleChangementPourMediaItem.
            Assert.AreEqual(new[] { 2, 10, 2 }, new[] { change.type, change.id, change.IDMachine });

            db.createNewJob(10, "clip.mov", 1, "srv/clip.mov", 0);
            // The same media and file while a job is already waiting leave the job list unchanged.
            db.createNewJob(10, "clip.mov", 1, "srv/clip.mov", 0); // already waiting: not added again
            db.createNewJob(11, "intro.mov", 0, "srv/intro.mov", 1);
            CollectionAssert.AreEqual(new[] { "clip.mov", "intro.mov" }, db.chercheEncodeJobs().Select(j => j.s1));

            string wav = Wav();
            int ms = db.getMediaInfoDuration(wav);
            // The 3.5 s file gives 3000, not 3500, because the duration is read at whole-second
            // precision.
            Assert.AreEqual(3000, ms); // hh:mm:ss, the milliseconds dropped
            MediaItems media = db.createMediaItems(0, 1, 0, company, "Voice", "voice.wav", 0, 0);
            // 3000 / 1000 = 3 seconds, which is read back as the stored duration.
            db.setMediaItemsDuration(media.compteur, ms / 1000);
            Assert.AreEqual(3, db.getMediaItemSQL(media.compteur).duration);

            string bmp = Path.Combine(dir, "plan.bmp");
            using (var w = new BinaryWriter(File.Create(bmp)))
            {
                // BMP file header: the "BM" signature, a file size of 54 + 3600 pixel bytes, a
                // reserved zero and pixel data at offset 54 (14 + 40 header bytes).
                w.Write((short)0x4D42); w.Write(54 + 120 * 30); w.Write(0); w.Write(54);
                // 40-byte info header: width 40 and height 30, 1 plane, 24 bits, no compression
                // and 3600 image bytes. Sixteen zero bytes then fill the resolution and palette
                // counts. A row is 40 × 3 = 120 bytes, already a multiple of 4, so it needs no
                // padding.
                w.Write(40); w.Write(40); w.Write(30); w.Write((short)1); w.Write((short)24); w.Write(0); w.Write(120 * 30); w.Write(new byte[16]);
                w.Write(new byte[120 * 30]);
            }
            int width, height;
            db.getMediaInfoSize(bmp, out width, out height);
            Assert.AreEqual(new[] { 40, 30 }, new[] { width, height });
            File.WriteAllText(Path.Combine(dir, "notes.txt"), "not a media");
            // A file with no media stream gives a duration of 0 rather than an error.
            Assert.AreEqual(0, db.getMediaInfoDuration(Path.Combine(dir, "notes.txt")));
        }

        [Test]
        public void LicencesLanguagesFloorsSitesAndProfiles()
        {
            var licence = new TELREVEXLicence { level = 4 };
            foreach (string n in new[] { "Screens", "Rooms" })
                licence.ldi.Add(new TELREVEXLicenceItem { level = 4, name = n, Param1 = "", Param2 = "", Param3 = "" });
            Assert.IsTrue(db.TELREVEXLicenceItemsUpdateAll(licence), db.error);
            // AreEquivalent ignores order, so only the set of saved licence item names is checked.
            CollectionAssert.AreEquivalent(new[] { "Screens", "Rooms" }, db.getTELREVEXLicenceItemList(4).Select(l => l.name));
            int profile = db.SLicenseAddProfile("Acme", "K-1");
            db.SLicenseAddProfile("Beta", "K-2");
            CollectionAssert.AreEqual(new[] { "Acme", "Beta" }, db.getSLicenseList().Select(s => s.Company));
            // Deleting by the key returned from SLicenseAddProfile leaves only the other profile.
            db.SLicenseDelete(profile);
            Assert.AreEqual("Beta", db.getSLicenseList().Single().Company);

            var languages = new HeadTELREVEXLangue();
            languages.ldi.Add(new TELREVEXLangue { name = "English", extension = "en", filename = "en.xml", order = 2 });
            languages.ldi.Add(new TELREVEXLangue { name = "Français", extension = "fr", filename = "fr.xml", order = 1, Default = 1 });
            Assert.IsTrue(db.TELREVEXLangueUpdateAll(languages), db.error);
            // The order field, not insertion order, puts Français (order 1) before English (order
            // 2).
            CollectionAssert.AreEqual(new[] { "Français", "English" }, db.getTELREVEXLangue().Select(l => l.name));

            db.FloorInsertSQL(new Floor { idBat = 3, name = "Ground", description = "", planName = "", planName2 = "", planMask = "", Param1 = "", Param2 = "", Param3 = "", Param4 = "", Param5 = "" });
            db.FloorInsertSQL(new Floor { idBat = 3, name = "First", description = "", planName = "", planName2 = "", planMask = "", Param1 = "", Param2 = "", Param3 = "", Param4 = "", Param5 = "" });
            // Both floors belong to building 3. First is expected before Ground although it was
            // inserted second.
            CollectionAssert.AreEqual(new[] { "First", "Ground" }, db.getFloorsSQL(3, 0).Select(f => f.name));

            db.TORRIDORSiteAddSQL(new TORRIDORSite { Name = "North", Centre = "", Designation = "", Centre1 = "", fermetures = "", jour = "", specialite = "", horaire = "", telephone = "0100" });
            TORRIDORSite site = db.getTORRIDORSitesSQL(0).Single();
            db.TORRIDORSiteUserAddSQL(new TORRIDORSiteUser { idSite = site.compteur, idUser = 7 });
            db.TORRIDORSiteUserAddSQL(new TORRIDORSiteUser { idSite = site.compteur, idUser = 8 });
            // Both users are linked to the single site through its counter.
            CollectionAssert.AreEquivalent(new[] { 7, 8 }, db.getTORRIDORSiteUsersSQL(site.compteur, 0).Select(u => u.idUser));

            int p = db.TELREVEXUserProfilePersonaliseAddProfile("41,1", "Reception");
            Assert.AreEqual("Reception", db.getTELREVEXUserProfilePersonaliseList().Single(x => x.Compteur == p).ProfileName);
        }

        [Test]
        public void ChecksLogCleanUpResetAndCompanyDelete()
        {
            // Its own database keeps resetDatabase from emptying tables that other tests rely on.
            helper own = SqlServerFixture.NewDatabase(); // reset empties whole tables
            BraraLinLocalDatabase d = own.TELREVEX.telrevexEVW;
            string catalog = new SqlConnectionStringBuilder(d.myConnectionString).InitialCatalog;
            string error = "";
            // The existence check takes the catalog name separately from the connection string and
            // reports problems through the ref string.
            Assert.IsTrue(BraraLinLocalDatabase.CheckDatabaseExists(d.myConnectionString, catalog, ref error));
            Assert.IsFalse(BraraLinLocalDatabase.CheckDatabaseExists(d.myConnectionString, "NoSuchCatalog", ref error));
            var c = new SqlConnection(d.myConnectionString);
            c.Open();
            // The table and field checks take the connection by ref and need it already open.
            Assert.IsTrue(d.DoesTableExistSQL(ref c, "logs"));
            Assert.IsTrue(d.DoesFieldExistSQL(ref c, "logs", "Param1"));
            Assert.IsFalse(d.DoesFieldExistSQL(ref c, "logs", "nothing"));
            c.Dispose();

            // Two logs for user 3 and, further on, one for user 4 let the deletes below be told
            // apart.
            d.sauveLogsSQL(new logs { type = 1, idUser = 3, Param1 = "a" }, 3);
            d.sauveLogsSQL(new logs { type = 2, idUser = 3, Param1 = "b" }, 3);
            logs first = d.getlogsSQL(3, 0, 0).First();
            Assert.AreEqual("a", d.getlogsSQL(first.id, 1, 1).Single().Param1); // mode 1: one log by its key and type
            d.logsDeleteSQL(first.id, 1, 1);
            Assert.AreEqual("b", d.getlogsSQL(3, 0, 0).Single().Param1);
            d.sauveLogsSQL(new logs { type = 1, idUser = 4, Param1 = "c" }, 4);
            d.logsCleanSQL(); // only logs older than 30 days go
            // Mode 2 lists every log. Both remaining logs are new, so the 30-day clean-up keeps b
            // and c.
            Assert.AreEqual(2, d.getlogsSQL(0, 0, 2).Count);
            // Removing user 3's logs leaves only user 4's log c.
            d.deleteLogsSQL(3);
            Assert.AreEqual("c", d.getlogsSQL(0, 0, 2).Single().Param1);

            d.createMediaItems(0, 1, 0, own.TELREVEX.myCompanyID, "Clip", "clip.mp4", 10, 0);
            // After reset, the company's media list is empty.
            d.resetDatabase(own.TELREVEX.myCompanyID);
            Assert.IsEmpty(d.getMediaItemsList(own.TELREVEX.myCompanyID, null));

            d.CompaniesLevelsAddSubLevelSQL(own.TELREVEX.myCompanyID, "Branch");
            int branch = d.getCompaniesLevelsListSQL(own.TELREVEX.myCompanyID).Single(l => l.name == "Branch").compteur;
            MediaItems gone = d.createMediaItems(0, 1, 0, branch, "Branch clip", "b.mp4", 10, 0);
            MediaItems kept = d.createMediaItems(0, 1, 0, own.TELREVEX.myCompanyID, "Main clip", "m.mp4", 10, 0);
            d.effectueModifsID(new valiseAModifID { val = new List<valiseAModifIDLigne> {
                new valiseAModifIDLigne { commande = 3, numID = gone.compteur, numeroChamp = 1, typeChamp = 1, str = "branch" },
                new valiseAModifIDLigne { commande = 3, numID = kept.compteur, numeroChamp = 1, typeChamp = 1, str = "main" } } });
            // Deleting the sub-level also removes its media item and that item's record values,
            // while the main company's item and value stay.
            Assert.IsTrue(d.CompaniesLevelsDeleteSQL(branch), d.error);
            Assert.IsFalse(d.getCompaniesLevelsListSQL(own.TELREVEX.myCompanyID).Any(l => l.name == "Branch"));
            Assert.IsEmpty(d.getMediaItemsList(branch, null));
            Assert.IsEmpty(d.chargeID(gone.compteur, Wav())._lid);
            Assert.AreEqual("main", d.chargeID(kept.compteur, Wav())._lid.Single()._rensString); // the other company's record stays
        }

        [Test]
        public void DeviceRegistrationDatabaseOfItsOwn()
        {
            BraraLinEveryWhereDatabase evw = SqlServerFixture.DeviceDatabase(h);
            // A wrong first argument makes ConnectSQL return "0".
            Assert.AreEqual("0", evw.ConnectSQL("wrong", h.myTELREVEXOptions.serverCompany));

            evw.insertCustomer(new BraraLinResponseCustomerEVW { FirstName = "Ada", LastName = "Lovelace", Status = 1 });
            evw.insertCustomer(new BraraLinResponseCustomerEVW { FirstName = "Alan", LastName = "Turing", Status = 2 });
            CollectionAssert.AreEqual(new[] { "Lovelace", "Turing" }, evw.getCustomerList(0).Select(c => c.LastName), evw.error);
            Assert.AreEqual("Ada", evw.getCustomerList(1).Single().FirstName);
            evw.insertMediasI(new BraraLinResponseMediasIEVW { Title = "Promo", filename = "promo.mp4", maxCount = 5, param1 = "" });
            Assert.AreEqual("promo.mp4", evw.getMediasIList(0).Single().filename);

            evw.metBesatInfos(0, 7, 3, 1, 2);
            // The second call for media 0 and item 7 replaces the counts, so the lookup reads 4
            // and 3 rather than sums.
            evw.metBesatInfos(0, 7, 4, 1, 3); // the same media and item: counts replaced
            evw.metBesatInfos(0, 8, 9, 0, 0);
            int shown = 0, left = 0;
            Assert.IsTrue(evw.chercheBesatInfos(0, 7, ref shown, 1, ref left), evw.error);
            Assert.AreEqual(new[] { 4, 3 }, new[] { shown, left });
            // Both items 7 and 8 come back, in no fixed order.
            CollectionAssert.AreEquivalent(new[] { 7, 8 }, evw.chercheBesatInfosFull(1, null).Select(b => b.idME), evw.error);
            evw.metBesatLogs(7, 1, DateTime.Now, 1);
            evw.metBesatLogs(7, 2, DateTime.Now, 1);
            Assert.AreEqual(2, evw.chercheBesatLogs(7, 0).Count);

            Assert.AreEqual("OK changeCompany", evw.changeKeySQL(1, "key-1"));
            Assert.AreEqual("key-1", evw.searchKey(1));
            string branch = evw.sendCommandDatabase("1!1!Branch!pw");
            StringAssert.StartsWith("ok:", branch, evw.error);

            string code = evw.insertPlayerPCSQL("pc-1", "Player 1", 1, 1);
            // insertPlayerPCSQL returns the new player's key as text, which is parsed back into
            // the int key for the lookup.
            Assert.AreEqual("Player 1", evw.getPlayerPC(int.Parse(code)).PCName, evw.error);

            TELREVEXOptionsEVW options = evw.chargeOptions(1);
            // A 200-character folder is expected to come back at full length after saving and
            // reloading options.
            options.braralinLocalDir = new string('d', 200);
            evw.sauveOptions(options, 1);
            Assert.AreEqual(200, evw.chargeOptions(1).braralinLocalDir.Length, evw.error);
        }
    }
}
