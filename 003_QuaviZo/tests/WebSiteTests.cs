/*
 * Starts the web site once for the whole fixture in a temporary copy and drives it over HTTP as a
 * browser would. StartSite finds the repository, copies the site and data, points the SQL port and
 * data paths at the copy, runs the start script on free ports, waits for the home page and creates
 * the two accounts. StopSite stops the script and deletes the copy. Each test uses its own
 * HttpClient, signs in through the login form, and checks the pages it gets back or the effects in
 * SQL and in the calendar store files.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using NUnit.Framework;

namespace QuaviZo.Tests
{
    /// <summary>
    /// The web site's pages and actions over HTTP, on the site started as the README starts it (003_QuaviZo/start-web.sh:
    /// SQL Server stand-in, fastcgi-mono-server4, nginx) on free loopback ports, with a copy of the built site and of the
    /// data folder, and local accounts made as the README makes them (add-account.sh): an administrator of the booking
    /// configuration "demo" (rooms "Salle 1", 8 places with visio, and "Salle 2", 20 places, on Google calendars kept
    /// by the calendar stand-in) and a user he manages.
    /// </summary>
    [TestFixture, NonParallelizable]
    public class WebSiteTests
    {
        /// <summary>
        /// repo is the repository root and root the per-run temporary folder that holds data and
        /// site. web is the base URL, and sqlConnection targets the same port that is written into
        /// the options file.
        /// </summary>
        string repo, root, data, site, web, sqlConnection;
        /// <summary>
        /// The bash process running the start script. StopSite signals it.
        /// </summary>
        Process server;

        [OneTimeSetUp]
        public void StartSite()
        {
            // Climbs from the test output folder until the solution file appears, so that folder
            // must lie inside the repository. At the filesystem root GetDirectoryName returns null
            // and Path.Combine throws.
            repo = TestContext.CurrentContext.TestDirectory;
            while (!File.Exists(Path.Combine(repo, "Obtanix.slnx"))) repo = Path.GetDirectoryName(repo);
            // A fresh GUID per run, so runs never share a data copy.
            root = Path.Combine(Path.GetTempPath(), "torridor-tests-" + Guid.NewGuid().ToString("N"));
            data = Path.Combine(root, "data");
            site = Path.Combine(root, "site");
            Copy(Path.Combine(repo, "003_QuaviZo", "data"), data, "schema.sql", "prive/QuaviZoOptions.xml", "CCF/gridParams.xml");
            Copy(Path.Combine(repo, "003_QuaviZo", "src", "TORRIDOR"), site, "Global.asax", "Web.config", "Views", "Content", "bin");
            int sqlPort = FreePort();
            string options = Path.Combine(data, "prive", "QuaviZoOptions.xml");
            // Keeps the server name and replaces only the port after the comma. With a free port
            // of 51234, "<sqlName>srv,1433</sqlName>" becomes "<sqlName>srv,51234</sqlName>".
            // Without a numeric port the pattern finds no match and the file is left as it was.
            File.WriteAllText(options, Regex.Replace(File.ReadAllText(options), @"<sqlName>([^,<]*),\d+</sqlName>", "<sqlName>$1," + sqlPort + "</sqlName>"));
            string config = Path.Combine(site, "Web.config");
            // Both the BraraLinDir and applicationDir settings are pointed at the data copy, so
            // the site reads and writes there and not in the repository.
            File.WriteAllText(config, Regex.Replace(File.ReadAllText(config), @"key=""(BraraLinDir|applicationDir)"" value=""[^""]*""", "key=\"$1\" value=\"" + data + "\""));
            // Uses the port written into the options file, so the tests' direct queries reach the
            // database the site uses.
            sqlConnection = "Data Source=127.0.0.1," + sqlPort + ";Initial Catalog=QuaviZo;User ID=sa;Password=x";
            int webPort = FreePort();
            web = "http://127.0.0.1:" + webPort;
            // Each call to FreePort gives a separate port, one for the web server and one for
            // FastCGI.
            server = Run("start-web.sh", new Dictionary<string, string> { { "WEB_PORT", webPort.ToString() }, { "FCGI_PORT", FreePort().ToString() } });
            for (DateTime end = DateTime.Now.AddMinutes(3); ; System.Threading.Thread.Sleep(500))
            {
                // .Result wraps a refused connection in AggregateException. The loop keeps
                // retrying every 500 ms while time remains and the server still runs, and rethrows
                // otherwise, so a crashed script fails setup at once.
                try { if (Client().GetAsync(web + "/").Result.IsSuccessStatusCode) break; }
                catch (AggregateException) { if (DateTime.Now > end || server.HasExited) throw; }
            }
            // The administrator is created first because the second call names it as the managing
            // administrator.
            AddAccount("admin@example.org", "secret");
            AddAccount("user@example.org", "motdepasse", "admin@example.org");
        }

        [OneTimeTearDown]
        public void StopSite()
        {
            if (server != null && !server.HasExited)
            {
                // Sends SIGTERM through kill so the script can stop what it started, then waits up
                // to 30 seconds.
                Process.Start("kill", "-TERM " + server.Id).WaitForExit();
                server.WaitForExit(30000);
            }
            // Deletion is best effort: an IOException leaves the folder behind rather than failing
            // the run.
            try { Directory.Delete(root, true); } catch (IOException) { }
        }

        static void Copy(string from, string to, params string[] names)
        {
            foreach (string name in names)
            {
                string source = Path.Combine(from, name);
                // A name that is a folder is copied with everything under it; otherwise it is
                // treated as one file.
                IEnumerable<string> files = Directory.Exists(source) ? Directory.GetFiles(source, "*", SearchOption.AllDirectories) : new[] { source };
                foreach (string f in files)
                {
                    // The path relative to the source is kept, so ".../data/CCF/gridParams.xml"
                    // goes to "<to>/CCF/gridParams.xml". File.Copy does not overwrite, which holds
                    // here because root is new.
                    string target = Path.Combine(to, f.Substring(from.Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(f, target);
                }
            }
        }

        static int FreePort()
        {
            // Binding to port 0 makes the system pick a free loopback port, which is read and
            // released for the script to use.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        Process Run(string script, Dictionary<string, string> env, params string[] args)
        {
            // Arguments are joined with single spaces and not quoted, so none may contain a space.
            // The account addresses and passwords used here don't.
            var psi = new ProcessStartInfo("bash", Path.Combine(repo, "003_QuaviZo", script) + " " + string.Join(" ", args))
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            psi.EnvironmentVariables["SITE_DIR"] = site;
            psi.EnvironmentVariables["DATA_DIR"] = data;
            // the site's calendar stores, whatever the engine tests set in this process
            psi.EnvironmentVariables["GOOGLE_STORE_DIR"] = Path.Combine(data, "google-store");
            // The EWS store also lives under the data copy.
            psi.EnvironmentVariables["EWS_STORE_DIR"] = Path.Combine(data, "ews-store");
            // The caller's variables are applied last and override those set above.
            foreach (var e in env) psi.EnvironmentVariables[e.Key] = e.Value;
            Process p = Process.Start(psi);
            // Lines go to TestContext.Progress as they arrive. Reading asynchronously also keeps
            // the redirected pipes from filling and blocking the script.
            p.OutputDataReceived += (s, e) => { if (e.Data != null) TestContext.Progress.WriteLine(e.Data); };
            p.ErrorDataReceived += (s, e) => { if (e.Data != null) TestContext.Progress.WriteLine(e.Data); };
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
            return p;
        }

        void AddAccount(params string[] args)
        {
            Process p = Run("add-account.sh", new Dictionary<string, string>(), args);
            // Allows two minutes and requires exit code 0, so a failed account stops setup or the
            // calling test.
            Assert.IsTrue(p.WaitForExit(120000));
            Assert.AreEqual(0, p.ExitCode);
        }

        static HttpClient Client()
        {
            // Each client has its own cookie container, so a session never carries over to another
            // test. The handler follows redirects, so RequestMessage.RequestUri is the final
            // page's address.
            return new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { Timeout = TimeSpan.FromMinutes(3) };
        }

        static string Text(HttpResponseMessage r)
        {
            // Blocks for the body. All HTTP helpers here are synchronous through .Result.
            return r.Content.ReadAsStringAsync().Result;
        }

        HttpResponseMessage Get(HttpClient c, string path)
        {
            return c.GetAsync(web + path).Result;
        }

        HttpResponseMessage Post(HttpClient c, string path, params string[] fields)
        {
            var form = new List<KeyValuePair<string, string>>();
            // Fields come as name and value pairs. An odd count throws IndexOutOfRangeException on
            // the last name.
            for (int i = 0; i < fields.Length; i += 2) form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            return c.PostAsync(web + path, new FormUrlEncodedContent(form)).Result;
        }

        /// <summary>The local login form (with its anti-forgery token) posted; the answer after the redirects.</summary>
        HttpResponseMessage Login(HttpClient c, string email, string password)
        {
            string form = Text(Get(c, "/Home/BraraLinLogin"));
            // The hidden token is matched with its attributes in the order name, type, value. Any
            // other order gives no match, and an empty token is posted.
            string token = Regex.Match(form, @"name=""__RequestVerificationToken"" type=""hidden"" value=""([^""]*)""").Groups[1].Value;
            return Post(c, "/Home/BraraLinLogin", "__RequestVerificationToken", token, "Email", email, "Password", password, "RememberMe", "false");
        }

        HttpClient Admin()
        {
            HttpClient c = Client();
            // Sign-in must land on the booking grid. The client then carries the session cookie.
            Assert.AreEqual("/Home/TELREVEXBooking", Login(c, "admin@example.org", "secret").RequestMessage.RequestUri.AbsolutePath);
            return c;
        }

        string Booking(HttpClient c, int room, DateTime start, DateTime end, string title, string recurrence = "")
        {
            // Dates are sent as dd/MM/yyyy HH:mm:ss. The tests use the body of the answer as the
            // new event's id, which also names its calendar file.
            return Text(Post(c, "/Home/verifieEvent", "id", room.ToString(), "startDate", start.ToString("dd/MM/yyyy HH:mm:ss"),
                "endDate", end.ToString("dd/MM/yyyy HH:mm:ss"), "mytext", title, "description", "", "recurrence", recurrence,
                "exception", "", "recurringEventId", "", "colorId", "3", "appID", ""));
        }

        string CalendarEvent(string room, string id)
        {
            // Event files sit under the google-store folder that Run gives the script, in
            // demo/calendars/<room name>/<id>.json.
            return Path.Combine(data, "google-store", "demo", "calendars", room, id + ".json");
        }

        static List<string> Rooms(string grid)
        {
            // Room names are the link texts of /Home/QuaviZo/<number> anchors, in page order.
            return Regex.Matches(grid, @"/Home/QuaviZo/\d+"">([^<]*)<").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
        }

        [Test]
        public void LandingPageOffersTheLogins()
        {
            string page = Text(Get(Client(), "/"));
            StringAssert.Contains("/Home/MicrosoftLogin?type=Google", page);
            // The closing quote tells the plain provider link apart from the Google one above.
            StringAssert.Contains("/Home/MicrosoftLogin\"", page);
            StringAssert.Contains("/Home/BraraLinLogin", page);
        }

        [Test]
        public void LocalLoginOpensTheBookingGridAndRefusesAWrongPassword()
        {
            HttpResponseMessage ok = Login(Client(), "admin@example.org", "secret");
            Assert.AreEqual("/Home/TELREVEXBooking", ok.RequestMessage.RequestUri.AbsolutePath);
            CollectionAssert.AreEqual(new[] { "Salle 1", "Salle 2" }, Rooms(Text(ok)));
            HttpResponseMessage refused = Login(Client(), "admin@example.org", "wrong");
            // A refused sign-in ends on the login form, which then carries the refused marker.
            Assert.AreEqual("/Home/BraraLinLogin", refused.RequestMessage.RequestUri.AbsolutePath);
            StringAssert.Contains("id=\"refused\"", Text(refused));
        }

        [Test]
        public void ProviderLoginSignsInTheUserOfThatAddress()
        {
            HttpClient c = Client();
            HttpResponseMessage form = Get(c, "/Home/MicrosoftLogin?type=Google");
            // The provider link redirects to the sign-in form served at /signin-google.
            Assert.AreEqual("/signin-google", form.RequestMessage.RequestUri.AbsolutePath);
            for (int i = 0; i < 20; i++)   // every request reaches the form, none is taken by MVC routing
                StringAssert.Contains("sign-in (local stand-in)", Text(Get(c, "/signin-google")));
            // Posting a name and address back to the form's URI signs in the account with that
            // address. The redirects then end at the landing page, and the grid shows the posted
            // name.
            HttpResponseMessage back = c.PostAsync(form.RequestMessage.RequestUri, new FormUrlEncodedContent(new Dictionary<string, string>
                { { "name", "Alice Admin" }, { "email", "admin@example.org" } })).Result;
            Assert.AreEqual("/", back.RequestMessage.RequestUri.AbsolutePath);
            HttpResponseMessage grid = Get(c, "/Home/TELREVEXBooking");
            Assert.AreEqual("/Home/TELREVEXBooking", grid.RequestMessage.RequestUri.AbsolutePath);
            StringAssert.Contains("Alice Admin", Text(grid));
        }

        [Test]
        public void SignOutEndsTheSession()
        {
            HttpClient c = Admin();
            // After sign-out the grid redirects to the landing page.
            Assert.AreEqual("/", Get(c, "/Home/SignOut").RequestMessage.RequestUri.AbsolutePath);
            Assert.AreEqual("/", Get(c, "/Home/TELREVEXBooking").RequestMessage.RequestUri.AbsolutePath);
        }

        [Test]
        public void BookingGridShowsTheDayAndFilters()
        {
            HttpClient c = Admin();
            DateTime day = DateTime.Today.AddDays(2);
            string id = Booking(c, 1, day.AddHours(9), day.AddHours(10), "Grille");
            Assert.IsNotEmpty(id);
            // updateDataGrid keeps the chosen day and filters in the session, and the next GET of
            // the grid renders them. With selectedCombo 0 both rooms stay.
            Assert.AreEqual("true", Text(Post(c, "/Home/updateDataGrid", "newDate", day.ToString("dd/MM/yyyy HH:mm:ss"),
                "selectedCombo", "0", "visioChecked", "false", "fullDayChecked", "false", "selectedBatiment", "0")));
            string grid = Text(Get(c, "/Home/TELREVEXBooking"));
            StringAssert.Contains(day.ToString("yyyy-MM-dd"), grid);
            // The count is exact, so no other booking may fall on this day. Two days ahead stays
            // clear of the other tests, which book one and three days ahead.
            Assert.AreEqual(4, Regex.Matches(grid, "class=\"q busy\"").Count);   // 9:00-10:00 in Salle 1
            Assert.AreEqual("true", Text(Post(c, "/Home/updateDataGrid", "newDate", day.ToString("dd/MM/yyyy HH:mm:ss"),
                "selectedCombo", "4", "visioChecked", "false", "fullDayChecked", "false", "selectedBatiment", "0")));
            CollectionAssert.AreEqual(new[] { "Salle 2" }, Rooms(Text(Get(c, "/Home/TELREVEXBooking"))));   // 20 places
        }

        [Test]
        public void RoomCalendarShowsARecurringBooking()
        {
            HttpClient c = Admin();
            DateTime day = DateTime.Today.AddDays(3);
            // The rule is in iCalendar RRULE form. The room page must carry both the event id and
            // the rule unchanged.
            string id = Booking(c, 2, day.AddHours(14), day.AddHours(15), "Hebdo", "FREQ=WEEKLY;COUNT=3");
            string page = Text(Get(c, "/Home/QuaviZo/2"));
            StringAssert.Contains("<h1 id=\"room\">Salle 2</h1>", page);
            StringAssert.Contains("data-id=\"" + id + "\"", page);
            StringAssert.Contains("FREQ=WEEKLY;COUNT=3", page);
        }

        [Test]
        public void BookingReachesTheRoomsCalendar()
        {
            HttpClient c = Admin();
            DateTime day = DateTime.Today.AddDays(1);
            string id = Booking(c, 1, day.AddHours(10), day.AddHours(11), "Réunion");
            // The booking is written to the room's calendar store as a JSON file named after the
            // returned id.
            FileAssert.Exists(CalendarEvent("Salle 1", id));
            StringAssert.Contains("Réunion", File.ReadAllText(CalendarEvent("Salle 1", id)));
            StringAssert.Contains("data-id=\"" + id + "\"", Text(Get(c, "/Home/QuaviZo/1")));
        }

        [Test]
        public void DeletedBookingLeavesTheRoomsCalendar()
        {
            HttpClient c = Admin();
            DateTime day = DateTime.Today.AddDays(1);
            string id = Booking(c, 2, day.AddHours(16), day.AddHours(17), "Annulée");
            FileAssert.Exists(CalendarEvent("Salle 2", id));
            // deleteEvent answers with the deleted id. After that the file and the page entry must
            // both be gone.
            Assert.AreEqual(id, Text(Post(c, "/Home/deleteEvent", "id", "2", "appID", id)));
            FileAssert.DoesNotExist(CalendarEvent("Salle 2", id));
            StringAssert.DoesNotContain(id, Text(Get(c, "/Home/QuaviZo/2")));
        }

        [Test]
        public void ListsTheUsersIAdminister()
        {
            HttpClient c = Admin();
            StringAssert.Contains("api/utilisateurApi/", Text(Get(c, "/Home/utilisateurs")));
            // The list holds only the accounts this administrator manages, not the administrator's
            // own.
            string list = Text(Get(c, "/api/utilisateurApi/Orders"));
            StringAssert.Contains("\"email\":\"user@example.org\"", list);
            StringAssert.DoesNotContain("admin@example.org", list);
        }

        [Test]
        public void DeletesAUserIAdminister()
        {
            AddAccount("leaving@example.org", "aurevoir", "admin@example.org");
            HttpClient c = Admin();
            string list = Text(Get(c, "/api/utilisateurApi/Orders"));
            // The key is the compteur value just before the Name field. The regex depends on that
            // property order and spacing; without a match the key is empty.
            string key = Regex.Match(list, @"\{""compteur"":(\d+),""Name"":""leaving@example.org""").Groups[1].Value;
            // A DELETE request with a form-encoded body carrying the key.
            var delete = new HttpRequestMessage(HttpMethod.Delete, web + "/api/utilisateurApi/DeleteOrder")
                { Content = new FormUrlEncodedContent(new Dictionary<string, string> { { "key", key } }) };
            Assert.IsTrue(c.SendAsync(delete).Result.IsSuccessStatusCode);
            StringAssert.DoesNotContain("leaving@example.org", Text(Get(c, "/api/utilisateurApi/Orders")));
        }

        [Test]
        public void ManagedUserBooksUnderHisAdministratorsConfigurationWithoutAdministering()
        {
            HttpClient c = Client();
            HttpResponseMessage grid = Login(c, "user@example.org", "motdepasse");
            Assert.AreEqual("/Home/TELREVEXBooking", grid.RequestMessage.RequestUri.AbsolutePath);
            CollectionAssert.AreEqual(new[] { "Salle 1", "Salle 2" }, Rooms(Text(grid)));
            StringAssert.DoesNotContain("/Home/utilisateurs", Text(grid));
            // A managed user administers nobody, so the list comes back with empty data.
            Assert.AreEqual("{\"data\":[]}", Text(Get(c, "/api/utilisateurApi/Orders")));
        }

        [Test]
        public void DeletingAUserIDoNotAdministerIsRefused()
        {
            HttpClient c = Admin();
            using (var db = new SqlConnection(sqlConnection))
            {
                db.Open();
                // The administrator's own key, read straight from SQL, belongs to an account
                // outside the list it manages.
                string key = new SqlCommand("SELECT Compteur FROM users WHERE email='admin@example.org'", db).ExecuteScalar().ToString();
                var delete = new HttpRequestMessage(HttpMethod.Delete, web + "/api/utilisateurApi/DeleteOrder")
                    { Content = new FormUrlEncodedContent(new Dictionary<string, string> { { "key", key } }) };
                // The response is not checked. The proof is that the row still exists afterwards.
                c.SendAsync(delete).Wait();
                var count = new SqlCommand("SELECT COUNT(*) FROM users WHERE Compteur=@key", db);
                count.Parameters.AddWithValue("@key", int.Parse(key));
                Assert.AreEqual(1, Convert.ToInt32(count.ExecuteScalar()));
            }
        }

        [Test]
        public void SettingsPageShowsTheUserAsAdministrator()
        {
            string page = Text(Get(Admin(), "/Home/parametres"));
            StringAssert.Contains("<span id=\"user\">admin@example.org</span>", page);
            StringAssert.Contains("<span id=\"admin\">true</span>", page);
        }

        [Test]
        public void NotableUnitsMoveAndClear()
        {
            HttpClient c = Admin();
            var ids = new List<int>();
            using (var db = new SqlConnection(sqlConnection))
            {
                db.Open();
                foreach (string name in new[] { "A", "B", "C" })
                {
                    var insert = new SqlCommand("INSERT INTO CCFUniteNotables3 (Name, dt, unite, Objet, Color, styleText, myorder) VALUES (@n, @dt, '', '', 0, 0, @o)", db);
                    insert.Parameters.AddWithValue("@n", name);
                    insert.Parameters.AddWithValue("@dt", DateTime.Now);
                    // A, B and C get myorder 1, 2 and 3. MAX(compteur) read right after each
                    // insert is taken as that row's key.
                    insert.Parameters.AddWithValue("@o", ids.Count + 1);
                    insert.ExecuteNonQuery();
                    ids.Add(Convert.ToInt32(new SqlCommand("SELECT MAX(compteur) FROM CCFUniteNotables3", db).ExecuteScalar()));
                }
                // Type 3 with C's key moves C to the front, so A, B, C becomes C, A, B.
                Assert.AreEqual("true", Text(Get(c, "/Home/checkModif?myindex=" + ids[2] + "&type=3")));   // C first
                var order = new List<string>();
                using (var r = new SqlCommand("SELECT Name FROM CCFUniteNotables3 ORDER BY myorder", db).ExecuteReader())
                    while (r.Read()) order.Add(r.GetString(0));
                CollectionAssert.AreEqual(new[] { "C", "A", "B" }, order);
                // Type 5 with index 0 empties the table.
                Assert.AreEqual("true", Text(Get(c, "/Home/checkModif?myindex=0&type=5")));               // clear
                Assert.AreEqual(0, Convert.ToInt32(new SqlCommand("SELECT COUNT(*) FROM CCFUniteNotables3", db).ExecuteScalar()));
            }
            // Given a time long past, the last-change check must answer true, since rows changed
            // in this test.
            Assert.AreEqual("true", Text(Get(c, "/Home/checkLastModif?myindex=01/01/2000 00:00:00")));     // changed since
        }

        [Test]
        public void LocaleScriptLoadsTheFrenchCldrData()
        {
            string script = Text(Get(Client(), "/Home/CldrData"));
            // The script must be a Globalize.load call. Its French data is checked by a French
            // month name and the likelySubtags supplement.
            StringAssert.StartsWith("Globalize.load(", script);
            StringAssert.Contains("\"janvier\"", script);
            StringAssert.Contains("\"likelySubtags\"", script);
        }
    }
}
