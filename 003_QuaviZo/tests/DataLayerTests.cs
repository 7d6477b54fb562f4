using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using everyWhereDatabase;
using NUnit.Framework;
using QuaviZo.Helper;
using QuaviZo.sources;

namespace QuaviZo.Tests
{
    /// <summary>Jobs L1-L5 of the data layer, each through BraraLinLocalDatabase / BraraLinEveryWhereDatabase on the stand-in.</summary>
    [TestFixture]
    public class DataLayerTests
    {
        helper h;
        BraraLinLocalDatabase db;
        int company;

        [OneTimeSetUp]
        public void Connect()
        {
            h = SqlServerFixture.NewDatabase();
            db = h.TELREVEX.telrevexEVW;
            company = h.TELREVEX.myCompanyID;
        }

        static string Sha256(string s) =>
            string.Concat(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(s)).Select(b => b.ToString("x2")));

        [Test]
        public void L1_UsersRightsCompanySitesRoomsSensors()
        {
            var admin = new TELREVEXUser { Name = "Admin", email = "admin@site.example", Password = Sha256("secret"), rightString = "41,1", flag = 1, bookingConfigurationNum = 3 };
            db.TELREVEXUserAddSQL(admin, company);
            Assert.IsNull(db.error);
            TELREVEXUser read = db.getTELREVEXUserSQL("ADMIN@site.example");
            Assert.AreEqual(admin.Compteur, read.Compteur);
            Assert.AreEqual(company, read.company_ID);
            Assert.AreEqual(1, read.R.rights[41]);
            Assert.AreEqual(3, read.bookingConfigurationNum);
            Assert.IsTrue(h.verifieHash("secret", read.Password));
            Assert.AreEqual(1, db.getTELREVEXUserList(company, false).Count(u => u.email == admin.email));

            var elt = new TELREVEXBookingElt { filename = "Head office", mode = 1 };
            var bat = new Batiment { name = "Building A" };
            bat.Rooms.Add(new Room { name = "Room 1", capacity = 8 });
            elt.Batiments.Add(bat);
            db.TELREVEXBookingUpdate(elt, company);
            Assert.AreNotEqual(0, elt.idBElt, db.error);
            db.capteurAddSQL(new capteur { IEEE = "00:11", name = "Sensor 1", batID = bat.id, roomID = bat.Rooms[0].id });

            TELREVEXBookingElt back = db.getTELREVEXRoomBookingElts(company, 0).Single();
            Assert.AreEqual("Head office", back.filename);
            Batiment b = db.getBatimentSQL(back.idBElt, 0).Single(); // as the engine loads them (bookingSystem.cs)
            Assert.AreEqual("Building A", b.name);
            Assert.AreEqual(8, b.Rooms.Single().capacity);
            Assert.AreEqual("00:11", b.capteurs.Single().IEEE);
        }

        [Test]
        public void L4_DeviceRegistrationCappedAtTwoWithoutKey()
        {
            BraraLinEveryWhereDatabase evw = SqlServerFixture.EveryWhere(h);
            string first = evw.insertPlayerPCSQL("code-1", "Player 1", 1, company);
            string second = evw.insertPlayerPCSQL("code-2", "Player 2", 1, company);
            Assert.AreNotEqual("0", first, evw.error);
            Assert.AreNotEqual("0", second, evw.error);
            Assert.AreEqual(first, evw.insertPlayerPCSQL("code-1", "Player 1", 1, company)); // a known player is found again
            Assert.AreEqual("0", evw.insertPlayerPCSQL("code-3", "Player 3", 1, company));
            StringAssert.Contains("too many devices! (2/2)", evw.error);
            Assert.AreEqual("Player 2", evw.getPlayerPC(int.Parse(second)).PCName);
        }

        [Test]
        public void L5_DefinitionUpgradeOnEmptyDatabase()
        {
            string name = SqlServerFixture.CreateDatabase();
            string dir = SqlServerFixture.DataFolder(name);
            var fresh = new helper(dir + "\\CCF", "logTests");
            fresh.loadConnexionOptions(dir, dir, dir + "\\prive\\QuaviZoOptions.xml");
            Assert.IsFalse(fresh.connectToDatabases()); // no company yet, but the definition is upgraded
            using (var c = new SqlConnection(fresh.TELREVEX.telrevexEVW.myConnectionString))
            {
                c.Open();
                var tables = c.GetSchema("Tables").Rows.Cast<System.Data.DataRow>().Select(r => r["TABLE_NAME"].ToString().ToLowerInvariant()).ToList();
                foreach (string t in new[] { "users", "companies", "mediaitems", "room", "site", "bookingelt", "logs", "scheduledjobs", "mmessages", "capteurs" })
                    CollectionAssert.Contains(tables, t);
                Assert.AreEqual(141, (int)new SqlCommand("SELECT version FROM databaseVersion", c).ExecuteScalar());
                var users = new SqlDataAdapter("SELECT TOP 1 * FROM users", c);
                var dt = new System.Data.DataTable();
                users.Fill(dt);
                Assert.AreEqual(34, dt.Columns.Count);
                Assert.AreEqual(33, dt.Columns.IndexOf("bookingConfigurationNum"));
            }
        }
    }
}
