using System;
using System.Data.SqlClient;
using System.IO;
using System.Xml.Serialization;
using everyWhereDatabase;
using NUnit.Framework;
using QuaviZo.Helper;
using QuaviZo.sources;
using SqlServerStandIn;

namespace QuaviZo.Tests
{
    /// <summary>
    /// Shared by every 003 test: the SQL Server stand-in runs in this process on a free loopback port with a
    /// temporary data folder. NewDatabase gives each caller its own database, made as the README makes one:
    /// schema.sql, then the shipped data folder (copied) with the options file pointing at the stand-in, and
    /// the program's own start (helper.loadConnexionOptions, connectToDatabases, which upgrades the schema)
    /// with the company and its options created by the data layer the first time.
    /// </summary>
    public static class SqlServerFixture
    {
        static TdsServer server;
        static string root;
        static int count;

        public static int Port { get { Start(); return server.Port; } }

        static void Start()
        {
            lock (typeof(SqlServerFixture))
            {
                if (server != null) return;
                root = Path.Combine(Path.GetTempPath(), "quavizo-tests-" + Guid.NewGuid().ToString("N"));
                server = new TdsServer(0, Path.Combine(root, "sql"));
                server.Start();
            }
        }

        public static void Stop()
        {
            lock (typeof(SqlServerFixture))
            {
                if (server == null) return;
                SqlConnection.ClearAllPools();
                server.Stop();
                server = null;
                try { Directory.Delete(root, true); } catch (IOException) { }
            }
        }

        /// <summary>An empty database with the base tables of schema.sql.</summary>
        public static string CreateDatabase()
        {
            Start();
            string name = "QuaviZo" + System.Threading.Interlocked.Increment(ref count);
            using (var c = new SqlConnection("Data Source=127.0.0.1," + server.Port + ";Initial Catalog=master;User ID=sa;Password=x"))
            {
                c.Open();
                new SqlCommand("CREATE DATABASE " + name, c).ExecuteNonQuery();
                c.ChangeDatabase(name);
                new SqlCommand(File.ReadAllText(Path.Combine(DataTemplate, "schema.sql")), c).ExecuteNonQuery();
            }
            return name;
        }

        static string DataTemplate => Path.Combine(TestContext.CurrentContext.TestDirectory, "data");

        /// <summary>
        /// A data folder (BraraLinDir) for database: the shipped one, with the options file's server set to the
        /// stand-in's port and its catalog to database.
        /// </summary>
        public static string DataFolder(string database)
        {
            string dir = Path.Combine(root, database);
            foreach (string f in Directory.GetFiles(DataTemplate, "*", SearchOption.AllDirectories))
            {
                string to = Path.Combine(dir, f.Substring(DataTemplate.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(f, to);
            }
            string file = Path.Combine(dir, "prive", "QuaviZoOptions.xml");
            var xs = new XmlSerializer(typeof(TELREVEXOptions));
            TELREVEXOptions o;
            using (var r = new StreamReader(file)) o = (TELREVEXOptions)xs.Deserialize(r);
            o.sqlName = o.sqlName.Substring(0, o.sqlName.LastIndexOf(',') + 1) + server.Port;
            o.sqlOptions = o.sqlOptions.Replace("Catalog=QuaviZo;", "Catalog=" + database + ";");
            using (var w = new StreamWriter(file)) xs.Serialize(w, o);
            return dir;
        }

        /// <summary>
        /// A new database, connected as the web site and the engine connect (helper reading
        /// &lt;dir&gt;\prive\QuaviZoOptions.xml); the company of the options file and its options row are created
        /// through the data layer on the first connection, as the README does.
        /// </summary>
        public static helper NewDatabase()
        {
            string dir = DataFolder(CreateDatabase());
            helper h = new helper(dir + "\\CCF", "logTests");
            h.loadConnexionOptions(dir, dir, dir + "\\prive\\QuaviZoOptions.xml");
            Assert.IsNotNull(h.myTELREVEXOptions, h.error);
            if (!h.connectToDatabases())
            {
                h.TELREVEX.telrevexEVW.CompaniesAddNewCompanySQL(h.myTELREVEXOptions.serverCompany, h.myTELREVEXOptions.serverPassword);
                Assert.IsTrue(h.connectToDatabases(), h.error);
                h.TELREVEX.telrevexEVW.CreateOptions(h.TELREVEX.myCompanyID, 0);
            }
            return h;
        }

        /// <summary>
        /// The device-registration database in a catalog of its own, made as the README makes it: schema.sql, the
        /// company and options rows through the data layer, then chargeOptions and ConnectSQL (its definition upgrade).
        /// </summary>
        public static BraraLinEveryWhereDatabase DeviceDatabase(helper h)
        {
            var cs = new SqlConnectionStringBuilder(h.TELREVEX.telrevexEVW.myConnectionString) { InitialCatalog = CreateDatabase() }.ConnectionString;
            var setup = new BraraLinLocalDatabase(h.TELREVEX, cs, "setup");
            setup.CompaniesAddNewCompanySQL(h.myTELREVEXOptions.serverCompany, h.myTELREVEXOptions.serverPassword);
            setup.CreateOptions(1, 0);
            var evw = new BraraLinEveryWhereDatabase(BraraLinTypeDatabase.eOleDSQLServer, cs);
            Assert.IsTrue(evw.chargeOptions(), evw.error);
            Assert.AreEqual("1", evw.ConnectSQL(h.myTELREVEXOptions.serverPassword, h.myTELREVEXOptions.serverCompany), evw.error);
            return evw;
        }
    }

    /// <summary>Stops the stand-in once the tests of this namespace have run.</summary>
    [SetUpFixture]
    public class SqlServerSetUp
    {
        [OneTimeTearDown]
        public void StopServer() => SqlServerFixture.Stop();
    }
}
