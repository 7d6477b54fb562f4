using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Threading.Tasks;
using NUnit.Framework;
using SqlServerStandIn;

namespace SqlServerStandIn.Tests
{
    [TestFixture]
    public class TdsServerTest
    {
        TdsServer server;
        string dir;

        [OneTimeSetUp]
        public void Start()
        {
            dir = Path.Combine(Path.GetTempPath(), "sqlstandin-" + Guid.NewGuid().ToString("N"));
            server = new TdsServer(0, dir);
            server.Start();
            using (var c = Open("master")) Exec(c, "CREATE DATABASE Quavizo");
        }

        [OneTimeTearDown]
        public void Stop()
        {
            server.Stop();
            SqlConnection.ClearAllPools();
        }

        SqlConnection Open(string db)
        {
            var c = new SqlConnection("Data Source=127.0.0.1," + server.Port + ";Initial Catalog=" + db + ";User ID=sa;Password=x");
            c.Open();
            return c;
        }

        static int Exec(SqlConnection c, string sql) => new SqlCommand(sql, c).ExecuteNonQuery();

        [Test]
        public void TableWithIdentityKeepsTypesAndRows()
        {
            using (var c = Open("quavizo"))
            {
                Exec(c, "CREATE TABLE T1 ([compteur] INTEGER IDENTITY(1,1) PRIMARY KEY);");
                Exec(c, "ALTER TABLE T1 ADD [name] NVARCHAR(255);");
                Exec(c, "ALTER TABLE T1 ADD [dt] DATETIME;");
                Exec(c, "ALTER TABLE T1 ADD [flag] BIT;");
                Exec(c, "ALTER TABLE T1 ADD [memo] NVARCHAR(MAX);");
                var cmd = new SqlCommand("INSERT INTO T1([name],[dt],[flag],[memo]) VALUES (@Name,@dt,'true',@memo);", c);
                cmd.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = "Abc";
                cmd.Parameters.Add("@dt", SqlDbType.DateTime).Value = new DateTime(2024, 5, 6, 7, 8, 9, 120);
                cmd.Parameters.Add("@memo", SqlDbType.NVarChar, -1).Value = new string('m', 9000);
                Assert.AreEqual(1, cmd.ExecuteNonQuery());
                cmd.Parameters["@name"].Value = "Def";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "Select @@Identity";
                Assert.AreEqual(2, Convert.ToInt32(cmd.ExecuteScalar()));

                using (var r = new SqlCommand("SELECT TOP 1 * FROM T1 WHERE T1.name='ABC' ORDER BY T1.compteur DESC;", c).ExecuteReader())
                {
                    Assert.IsTrue(r.Read());
                    Assert.AreEqual(1, r.GetInt32(0));
                    Assert.AreEqual("Abc", r.GetString(1));
                    Assert.AreEqual(new DateTime(2024, 5, 6, 7, 8, 9, 120), r.GetDateTime(2));
                    Assert.IsTrue(r.GetBoolean(3));
                    Assert.AreEqual(9000, r.GetString(4).Length);
                    Assert.IsFalse(r.Read());
                }

                Assert.AreEqual(2, Exec(c, "UPDATE T1 SET T1.[name ]='zz' WHERE ((T1.[compteur])>0);"));
                var q = new SqlCommand("SELECT Count(T1.compteur) as amount FROM T1 WHERE T1.[name]=@n AND T1.dt=@d;", c);
                q.Parameters.Add("@n", SqlDbType.NVarChar, 10).Value = "ZZ";
                q.Parameters.Add("@d", SqlDbType.DateTime).Value = new DateTime(2024, 5, 6, 7, 8, 9, 120);
                Assert.AreEqual(2, (int)q.ExecuteScalar());
            }
        }

        [Test]
        public void SchemaTablesAndDatabaseIds()
        {
            using (var c = Open("quavizo"))
            {
                Exec(c, "CREATE TABLE Rooms ([compteur] INTEGER IDENTITY(1,1) PRIMARY KEY);");
                Assert.AreEqual(1, c.GetSchema("Tables", new string[] { null, null, "ROOMS" }).Rows.Count);
                Assert.AreEqual(0, c.GetSchema("Tables", new string[] { null, null, "Nothing" }).Rows.Count);
                var t = new DataTable();
                new SqlDataAdapter("Select TOP 1 * from rooms", c).Fill(t);
                Assert.AreEqual(0, t.Columns.IndexOf("Compteur"));

                var id = new SqlCommand("SELECT db_id(@databaseName)", c);
                id.Parameters.Add("@databaseName", SqlDbType.NVarChar, 128).Value = "QUAVIZO";
                Assert.AreNotEqual(DBNull.Value, id.ExecuteScalar());
                id.Parameters[0].Value = "other";
                Assert.AreEqual(DBNull.Value, id.ExecuteScalar());
            }
        }

        [Test]
        public void SqliteErrorBecomesSqlException()
        {
            using (var c = Open("quavizo"))
            {
                var e = Assert.Throws<SqlException>(() => new SqlCommand("SELECT * FROM nothere;", c).ExecuteReader());
                StringAssert.Contains("nothere", e.Message);
                Assert.AreEqual(1, (int)new SqlCommand("SELECT 1", c).ExecuteScalar()); // the connection stays usable
            }
            Assert.Throws<SqlException>(() => Open("missing"));
        }

        [Test]
        public void TwoConnectionsAtOnce()
        {
            using (var c = Open("quavizo")) Exec(c, "CREATE TABLE Counts ([compteur] INT IDENTITY(1,1) PRIMARY KEY, [v] INT);");
            var both = new System.Threading.Barrier(2);
            Action insert = () =>
            {
                using (var c = Open("quavizo"))
                {
                    both.SignalAndWait();
                    for (int k = 0; k < 20; k++)
                    {
                        var ins = new SqlCommand("INSERT INTO Counts([v]) VALUES (@v)", c);
                        ins.Parameters.Add("@v", SqlDbType.Int).Value = k;
                        Assert.AreEqual(1, ins.ExecuteNonQuery());
                    }
                }
            };
            Task.WaitAll(Task.Factory.StartNew(insert, TaskCreationOptions.LongRunning), Task.Factory.StartNew(insert, TaskCreationOptions.LongRunning));
            using (var c = Open("quavizo")) Assert.AreEqual(40, (int)new SqlCommand("SELECT Count(*) FROM Counts", c).ExecuteScalar());
        }

        [Test]
        public void SchemaScriptRuns()
        {
            using (var c = Open("master"))
            {
                Exec(c, "CREATE DATABASE Schema1");
                c.ChangeDatabase("Schema1");
                Exec(c, File.ReadAllText(Path.Combine(TestContext.CurrentContext.TestDirectory, "schema.sql")));
                Assert.AreEqual(26, c.GetSchema("Tables").Rows.Count);
                Exec(c, "INSERT INTO users([Name],[Groupe],[company_ID]) VALUES ('admin','1','1');");
                using (var r = new SqlCommand("SELECT * FROM users WHERE users.Name='ADMIN'", c).ExecuteReader())
                {
                    Assert.IsTrue(r.Read());
                    Assert.AreEqual(13, r.FieldCount);
                    Assert.AreEqual("admin", r.GetString(1));
                    Assert.AreEqual(1, r.GetInt32(3));
                    Assert.AreEqual(1, r.GetInt32(6));
                }
            }
        }
    }
}
