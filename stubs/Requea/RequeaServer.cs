// Stands in for a Requea server's REST booking service, as the booking engine calls it
// (bookingSystem.chercheEvenementsRoomRequea): a POST of {"rqFromDate": "...", "rqToDate": "..."} to the configuration's
// url (bookingElt.url) with HTTP Basic credentials (bookingElt.user / password), answered by the JSON list of the
// bookings (requeaObject fields rqStartTime, rqEndTime, rqTitle, ...) that overlap that window.
// Bookings are kept in files: the url path /a/b reads DATA/a/b.json, one JSON array of bookings per path.
// Start: mono RequeaStandIn.exe --port 18080 --data DIR --user NAME --password PASS   (listens on 127.0.0.1 only)
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RequeaStandIn
{
    public static class RequeaServer
    {
        static string dataDir, user, password;

        public static int Main(string[] args)
        {
            int port = 18080;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--data": dataDir = Path.GetFullPath(args[i + 1]); break;
                    case "--user": user = args[i + 1]; break;
                    case "--password": password = args[i + 1]; break;
                }
            }
            if (dataDir == null || user == null || password == null)
            {
                Console.Error.WriteLine("usage: RequeaStandIn.exe --port N --data DIR --user NAME --password PASS");
                return 2;
            }
            Directory.CreateDirectory(dataDir);
            var listener = new HttpListener { AuthenticationSchemes = AuthenticationSchemes.Basic, Realm = "Requea" };
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Requea stand-in on http://127.0.0.1:" + port + "/ data " + dataDir);
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                try { Answer(ctx); }
                catch (Exception e) { Send(ctx.Response, 500, e.Message); }
            }
        }

        static void Answer(HttpListenerContext ctx)
        {
            var id = (HttpListenerBasicIdentity)ctx.User.Identity;
            if (id.Name != user || id.Password != password)
            {
                ctx.Response.AddHeader("WWW-Authenticate", "Basic realm=\"Requea\"");
                Send(ctx.Response, 401, "bad credentials");
                return;
            }
            if (ctx.Request.HttpMethod != "POST") { Send(ctx.Response, 405, "POST only"); return; }

            string[] parts = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            string file = Path.Combine(new[] { dataDir }.Concat(parts).ToArray()) + ".json";
            if (parts.Length == 0 || parts.Contains("..") || !File.Exists(file)) { Send(ctx.Response, 404, "no such calendar"); return; }

            DateTime from, to;
            try
            {
                // The engine's body ends with a trailing comma, which Json.NET accepts.
                var q = (JObject)Read(new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd());
                if (!Date(q["rqFromDate"], out from) || !Date(q["rqToDate"], out to)) throw new FormatException("rqFromDate/rqToDate");
            }
            catch (Exception e) { Send(ctx.Response, 400, e.Message); return; }

            var all = (JArray)Read(File.ReadAllText(file, Encoding.UTF8));
            var found = new JArray(all.Where(b => Date(b["rqStartTime"], out DateTime s) && Date(b["rqEndTime"], out DateTime e) && s < to && e > from));
            ctx.Response.ContentType = "application/json; charset=utf-8";
            Send(ctx.Response, 200, found.ToString(Formatting.None));
        }

        // Dates stay the strings they were written as, so bookings go back out unchanged.
        static JToken Read(string json)
        {
            return JToken.ReadFrom(new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None });
        }

        // Every date is read as written (a final Z or none), so the engine's local times with a literal Z compare alike.
        static bool Date(JToken t, out DateTime d)
        {
            d = DateTime.MinValue;
            return t != null && t.Type == JTokenType.String && DateTime.TryParse((string)t, CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out d);
        }

        static void Send(HttpListenerResponse r, int status, string body)
        {
            byte[] b = Encoding.UTF8.GetBytes(body);
            r.StatusCode = status;
            r.ContentLength64 = b.Length;
            r.OutputStream.Write(b, 0, b.Length);
            r.Close();
        }
    }
}
