/*
 * Builds, once before all engine tests and torn down after them, the whole environment the booking
 * engine runs in. It creates a TDS server loaded from schema.sql and an options file that points
 * at it, starts RequeaStandIn.exe and the grr start script as child processes, and opens an
 * SmtpReceiver on a fixed port. Start signs in through helper so the engine's tables exist, then
 * adds configurations, sites, rooms, users and sensors through Insert. The identity values Insert
 * returns feed later rows and the public ids the tests read. Only after Stores.Seed and a recorded
 * booking error does it call BookingHost.Program.Start. Stop undoes this in reverse, ending engine
 * tasks before the servers and the folder go.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using NUnit.Framework;
using QuaviZo.booking;
using QuaviZo.Helper;
using QuaviZo.sources;

namespace QuaviZo.Tests
{
    /// <summary>
    /// The booking engine as BookingHost starts it, on the SQL Server stand-in, with one configuration per calendar
    /// system (Google, Exchange, Requea, GRR: one building, one room each), the calendar stand-ins in a temporary
    /// folder, the Requea stand-in, MariaDB for GRR and a small SMTP receiver. Started once for all the engine tests.
    /// </summary>
    [SetUpFixture]
    public class BookingEngine
    {
        /// <summary>
        /// Root gets a new GUID on every run, so runs never share files; Data and Work lie beneath
        /// it and Stop deletes them all.
        /// </summary>
        public static string Root, Data, Work;
        internal static bookingSystem Engine;
        public static SqlServerStandIn.TdsServer Sql;
        public static string Sqlcs;
        public static SmtpReceiver Smtp;
        /// <summary>
        /// Identity values returned by Insert; tests use them to find rows and, through
        /// BookingFile, per-room files.
        /// </summary>
        public static int ConfigG, ConfigE, ConfigR, ConfigGrr, RoomG, RoomG2, RoomG3, RoomE, RoomR, RoomGrr, BatG, BatR;
        public static string GrrConnection, GrrData;
        static Process requea;
        static int requeaPort;
        /// <summary>
        /// Working directory from before Start changed it to Work; Stop restores it only if it was
        /// saved.
        /// </summary>
        static string cwd;

        [OneTimeSetUp]
        public void Start()
        {
            Root = Path.Combine(Path.GetTempPath(), "quavizo-engine-" + Guid.NewGuid().ToString("N"));
            Data = Path.Combine(Root, "data");
            Work = Path.Combine(Data, "prive", "dotnet", "TELREVEXBooking");
            Directory.CreateDirectory(Path.Combine(Data, "prive"));
            // These variables are set before any server or engine starts, so everything that reads
            // them, child processes included, stores under Root.
            Environment.SetEnvironmentVariable("EWS_STORE_DIR", Path.Combine(Root, "ews"));
            Environment.SetEnvironmentVariable("GOOGLE_STORE_DIR", Path.Combine(Root, "google"));
            Environment.SetEnvironmentVariable("UCWA_STORE_DIR", Path.Combine(Root, "ucwa"));
            string here = TestContext.CurrentContext.TestDirectory;

            string sqlDir = Path.Combine(Root, "sql");
            // Main with --script builds the database in sqlDir from schema.sql; the server below
            // is created on port 0 and serves that folder, and its real port is read back from
            // Sql.Port.
            SqlServerStandIn.TdsServer.Main(new[] { "--data", sqlDir, "--script", "QuaviZo", Path.Combine(here, "schema.sql") });
            Sql = new SqlServerStandIn.TdsServer(0, sqlDir);
            Sql.Start();
            Sqlcs = "Data Source=127.0.0.1," + Sql.Port + ";Initial Catalog=QuaviZo;User ID=sa;Password=sa";
            // The options file must name the same server and port as Sqlcs, because helper takes
            // its connection from this file.
            File.WriteAllText(Path.Combine(Data, "prive", "QuaviZoOptions.xml"),
                "<?xml version=\"1.0\"?><TELREVEXOptions><serverPassword>pw</serverPassword><serverCompany>Acme</serverCompany>"
                + "<typeBase>2</typeBase><sqlName>127.0.0.1," + Sql.Port + "</sqlName><sqlOptions>Initial Catalog=QuaviZo;</sqlOptions>"
                + "<serviceUser>sa</serviceUser><servicePassword>sa</servicePassword></TELREVEXOptions>");
            // Company name and password match the serverCompany and serverPassword written to the
            // options file just above.
            Insert("Companies", new Dictionary<string, object> { { "Name", "Acme" }, { "password", "pw" }, { "master_companyID", 0 } });
            // the first sign-in creates the engine's tables (updateDatabaseDefinitionSQL)
            helper h = new helper(Root, "setup");
            h.loadConnexionOptions(Data, Data, Path.Combine(Data, "prive", "QuaviZoOptions.xml"));
            // A failed sign-in stops the whole fixture, with helper's error text in the message.
            Assert.IsTrue(h.connectToDatabases(), "sign-in: " + h.error);
            int company = h.TELREVEX.myCompanyID;

            // Port 25825 is fixed, unlike the others; if it is taken, listener.Start in the
            // constructor throws and Start fails here.
            Smtp = new SmtpReceiver(25825);
            requeaPort = FreePort();
            requea = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(here, "RequeaStandIn.exe") + "\" --port " + requeaPort
                + " --data \"" + Path.Combine(Root, "requea") + "\" --user rq --password rqpw") { UseShellExecute = false });
            GrrData = Path.Combine(Root, "grr");
            // start.sh gets the data folder and a free port and prints the connection string that
            // becomes ConfigGrr's url; ReadToEnd blocks until the script closes its output, so the
            // exit code is checked only afterwards.
            var grr = Process.Start(new ProcessStartInfo("bash", "\"" + Path.Combine(here, "grr", "start.sh") + "\" \"" + GrrData + "\" " + FreePort())
                { UseShellExecute = false, RedirectStandardOutput = true });
            GrrConnection = grr.StandardOutput.ReadToEnd().Trim();
            grr.WaitForExit();
            Assert.AreEqual(0, grr.ExitCode, "GRR database");

            // Config leaves Param1 empty and Flags1 at 0 unless they are given, as for ConfigE and
            // ConfigGrr below.
            ConfigG = Config(company, "googleConfig", Settings.mode_GOOGLE, "google-token", "", "");
            ConfigE = Config(company, "exchangeConfig", Settings.mode_EwsExchangeOutLook, "https://127.0.0.1/EWS/Exchange.asmx", "room-e@acme.test", "melusine",
                "4,acme-tenant¤5,meeting-app¤6,https://127.0.0.1/meeting");   // online meetings: tenant, application, redirect
            ConfigR = Config(company, "requea.xml", Settings.mode_Requea, "http://127.0.0.1:" + requeaPort + "/bookings/acme", "rq", "rqpw");
            ConfigGrr = Config(company, "grrConfig", Settings.mode_GestionRessourceRequea, GrrConnection, "", "", "", 512);   // Flags1 bit 9: room-changed files
            RoomE = Insert("Room", new Dictionary<string, object> { { "site", Insert("Site", new Dictionary<string, object> { { "bookingElt", ConfigE }, { "name", "Batiment E" } }) }, { "name", "Salle E" } });   // first: building ids differ from configuration ids
            // building G: presence sensors (free at once, book at once for 15 min as "Occupé") and room lights on domotic server 7
            BatG = Insert("Site", new Dictionary<string, object> { { "bookingElt", ConfigG }, { "name", "Batiment G" },
                { "Param1", "8,7¤12,0¤13,0¤14,2¤16,Occupé¤17,15¤20,1" } });
            RoomG = Insert("Room", new Dictionary<string, object> { { "site", BatG }, { "name", "Salle G" } });
            RoomG2 = Insert("Room", new Dictionary<string, object> { { "site", BatG }, { "name", "Salle G2" } });
            RoomG3 = Insert("Room", new Dictionary<string, object> { { "site", BatG }, { "name", "Salle G3" } });
            Insert("users", new Dictionary<string, object> { { "Name", "Gestion G" }, { "email", "gestion-g@acme.test" }, { "company_ID", company }, { "bookingConfigurationNum", ConfigG } });
            Insert("capteurs", new Dictionary<string, object> { { "IEEE", "S-G2" }, { "batID", BatG }, { "roomID", RoomG2 }, { "flags", 2 } });
            Insert("capteurs", new Dictionary<string, object> { { "IEEE", "S-G3" }, { "batID", BatG }, { "roomID", RoomG3 }, { "flags", 2 } });
            Insert("capteurs", new Dictionary<string, object> { { "IEEE", "L-G2" }, { "batID", BatG }, { "roomID", RoomG2 }, { "ctype", 1 } });
            BatR = Insert("Site", new Dictionary<string, object> { { "bookingElt", ConfigR }, { "name", "Batiment R" } });
            RoomR = Insert("Room", new Dictionary<string, object> { { "site", BatR }, { "name", "Salle R" } });
            RoomGrr = Insert("Room", new Dictionary<string, object> { { "site", Insert("Site", new Dictionary<string, object> { { "bookingElt", ConfigGrr }, { "name", "Batiment GRR" } }) }, { "name", "Salle GRR" } });

            Stores.Seed();
            // a booking error reported before the start (TELREVEXBookingErrors writes under the engine's folder)
            cwd = Environment.CurrentDirectory;
            Directory.CreateDirectory(Path.Combine(Work, "errorJobs"));
            // ajouteErreur writes relative to the current directory, so errorJobs is created under
            // Work first and Work becomes the current directory before the call.
            Environment.CurrentDirectory = Work;
            TELREVEXBookingErrors.ajouteErreur(ConfigE, 0, RoomE, "Salle E", "mailbox unavailable", 0, "exchangeConfig", "Batiment E");
            // The log folder given here is the one Log reads logBooking.txt from.
            Engine = QuaviZo.BookingHost.Program.Start(Data, Path.Combine(Root, "log"));
            Assert.IsTrue(Engine.success, "engine start: " + Engine.error + "\n" + Log());
        }

        [OneTimeTearDown]
        public void Stop()
        {
            // Engine tasks stop first, so nothing still writes to the databases or folders being
            // removed below.
            if (Engine != null) Engine.arreteTasks();
            if (cwd != null) Environment.CurrentDirectory = cwd;
            if (requea != null && !requea.HasExited) { requea.Kill(); requea.WaitForExit(); }
            // If Start failed before GrrData was set, the ?? gives a bare file name, checked in
            // the current directory.
            string pid = Path.Combine(GrrData ?? "", "mariadb.pid");
            // The grr script process has already exited, so the database it launched is stopped
            // through its pid file.
            if (File.Exists(pid)) Process.Start("kill", File.ReadAllText(pid).Trim()).WaitForExit();
            if (Smtp != null) Smtp.Stop();
            if (Sql != null) Sql.Stop();
            // Pooled connections are closed before the folder delete, which IOException may still
            // make fail; the folder is then left in place.
            SqlConnection.ClearAllPools();
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }

        /// <summary>
        /// Adds one bookingElt row with nbreJours fixed at 3 and returns its identity.
        /// </summary>
        static int Config(int company, string name, int mode, string url, string user, string password, string param1 = "", int flags1 = 0)
        {
            return Insert("bookingElt", new Dictionary<string, object> { { "company_ID", company }, { "filename", name }, { "mode", mode },
                { "nbreJours", 3 }, { "url", url }, { "user", user }, { "password", password }, { "Param1", param1 }, { "Flags1", flags1 } });
        }

        /// <summary>One row; the columns not given get "" (text) or 0 (numbers) as the administration would write them.</summary>
        public static int Insert(string table, Dictionary<string, object> values)
        {
            using (var c = new SqlConnection(Sqlcs))
            {
                c.Open();
                var cols = new List<string>();
                var cmd = new SqlCommand("", c);
                // WHERE 1=0 returns no rows, only the column names and types.
                using (var r = new SqlCommand("SELECT * FROM " + table + " WHERE 1=0", c).ExecuteReader())
                    for (int i = 1; i < r.FieldCount; i++)
                    {
                        string n = r.GetName(i);
                        // Keys match case-insensitively; keys naming no column are ignored, and a
                        // key whose value is null counts as missing.
                        object v = values.FirstOrDefault(kv => string.Equals(kv.Key, n, StringComparison.OrdinalIgnoreCase)).Value;
                        Type t = r.GetFieldType(i);
                        // For Room given only site and name, every text column gets "", every
                        // DateTime column DBNull and every other column 0.
                        if (v == null) v = t == typeof(string) ? (object)"" : t == typeof(DateTime) ? (object)DBNull.Value : 0;
                        cols.Add(n);
                        cmd.Parameters.AddWithValue("@p" + i, v);
                    }
                // The parameter names line up with the loop: table column 3 is cols[2], so (2 + 1)
                // gives @p3, the name it was added under.
                cmd.CommandText = "INSERT INTO " + table + " (" + string.Join(",", cols.Select(n => "[" + n + "]")) + ") VALUES ("
                    + string.Join(",", cols.Select((n, i) => "@p" + (i + 1))) + ")";
                cmd.ExecuteNonQuery();
                // Runs on the same open connection, so it reads the identity made by this insert.
                cmd.CommandText = "SELECT @@IDENTITY";
                cmd.Parameters.Clear();
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        public static string Log()
        {
            string f = Path.Combine(Root, "log", "logBooking.txt");
            // "(no log)" keeps assertion messages readable when the engine wrote nothing.
            return File.Exists(f) ? File.ReadAllText(f) : "(no log)";
        }

        /// <summary>Waits up to seconds for the condition, checking twice a second.</summary>
        public static bool Wait(Func<bool> ok, int seconds = 60)
        {
            // An IOException from the condition counts as not yet met, for example a file still
            // being written; any other exception ends the wait.
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                try { if (ok()) return true; } catch (IOException) { }
                Thread.Sleep(500);
            }
            // The condition is checked once more after the deadline, so a state reached during the
            // last sleep is still seen; an IOException here is not caught.
            return ok();
        }

        /// <summary>
        /// Only builds the path: room 12 gives Data/misc/booking/12.xml.
        /// </summary>
        public static string BookingFile(int roomId) { return Path.Combine(Data, "misc", "booking", roomId + ".xml"); }

        static int FreePort()
        {
            // Port 0 lets the operating system choose; the listener is stopped at once so a child
            // process can bind that port.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return p;
        }
    }

    /// <summary>A minimal SMTP receiver on loopback that keeps each message it is given (envelope, headers, decoded text).</summary>
    public class SmtpReceiver
    {
        readonly TcpListener listener;
        public readonly List<string> Messages = new List<string>();

        public SmtpReceiver(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                // Clients are served one after another on this thread; Stop makes AcceptTcpClient
                // throw SocketException, which ends the loop.
                try { while (true) Serve(listener.AcceptTcpClient()); }
                catch (SocketException) { }
            }) { IsBackground = true }.Start();
        }

        void Serve(TcpClient client)
        {
            using (client)
            using (var s = client.GetStream())
            {
                var r = new StreamReader(s, Encoding.ASCII);
                var w = new StreamWriter(s, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                w.WriteLine("220 localhost");
                // Gathers the MAIL and RCPT lines of the current message; it is cleared after each
                // DATA, so several messages on one connection stay separate.
                var msg = new StringBuilder();
                string line;
                while ((line = r.ReadLine()) != null)
                {
                    string cmd = line.ToUpperInvariant();
                    if (cmd.StartsWith("DATA"))
                    {
                        w.WriteLine("354 go on");
                        var data = new StringBuilder();
                        while ((line = r.ReadLine()) != null && line != ".") data.Append(line).Append('\n');
                        string text = data.ToString();
                        // Headers end at the first blank line; body must be above 0, so a message
                        // that starts with a blank line is never decoded.
                        int body = text.IndexOf("\n\n");
                        if (body > 0 && text.Substring(0, body).Contains("Content-Transfer-Encoding: base64"))
                            text = text.Substring(0, body + 2) + Encoding.UTF8.GetString(Convert.FromBase64String(text.Substring(body + 2).Replace("\n", "")));
                        msg.Append(text);
                        // Messages is locked because tests read it from their own thread through
                        // Find.
                        lock (Messages) Messages.Add(msg.ToString());
                        msg.Clear();
                        w.WriteLine("250 queued");
                    }
                    else if (cmd.StartsWith("QUIT")) { w.WriteLine("221 bye"); return; }
                    else
                    {
                        if (cmd.StartsWith("MAIL") || cmd.StartsWith("RCPT")) msg.AppendLine(line);
                        // Every other command, HELO or RSET for example, is answered 250 without
                        // any checks.
                        w.WriteLine("250 ok");
                    }
                }
            }
        }

        public string Find(string text)
        {
            // Returns the first stored message containing text, or null when none does yet; tests
            // can poll it with Wait.
            lock (Messages) return Messages.FirstOrDefault(m => m.Contains(text));
        }

        public void Stop() { listener.Stop(); }
    }
}
