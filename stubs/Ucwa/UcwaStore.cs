// Stand-in for the UCWA console client library (UcwaSfboConsole, the Skype for Business Online UCWA client):
// the local store that plays the meeting service. Tokens, applications, meetings, the directory of people and each
// user's contacts are XML files under the folder named by the environment variable UCWA_STORE_DIR
// (default: <LocalApplicationData>/UcwaStandIn), so what one call creates the next call reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace UcwaSfboConsole.UcwaSfbo
{
    public class sboPerson
    {
        public string Name { get; set; }
        public string Uri { get; set; }
        public List<string> EmailAddresses { get; set; }
    }

    public class UcwaStoredItem
    {
        public string Id { get; set; }
        public string User { get; set; }
        public DateTime Created { get; set; }
        public DateTime Expires { get; set; }
        public string Resource { get; set; }
        public string UserAgent { get; set; }
        public string EndpointId { get; set; }
        public string Culture { get; set; }
        public string Subject { get; set; }
        public string Description { get; set; }
        public List<string> Attendees { get; set; }
        public string JoinUrl { get; set; }
    }

    internal static class UcwaStore
    {
        internal static readonly object Sync = new object();

        internal static string Dir
        {
            get
            {
                string d = Environment.GetEnvironmentVariable("UCWA_STORE_DIR");
                if (string.IsNullOrEmpty(d))
                    d = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UcwaStandIn");
                return d;
            }
        }

        private static string FileOf(string kind, string id)
        {
            string d = Path.Combine(Dir, kind);
            Directory.CreateDirectory(d);
            foreach (char c in Path.GetInvalidFileNameChars()) id = id.Replace(c, '_');
            return Path.Combine(d, id + ".xml");
        }

        internal static void Save<T>(string kind, string id, T item)
        {
            lock (Sync)
                using (StreamWriter w = new StreamWriter(FileOf(kind, id)))
                    new XmlSerializer(typeof(T)).Serialize(w, item);
        }

        internal static T Load<T>(string kind, string id) where T : class
        {
            lock (Sync)
            {
                string f = FileOf(kind, id);
                if (!File.Exists(f)) return null;
                using (StreamReader r = new StreamReader(f))
                    return (T)new XmlSerializer(typeof(T)).Deserialize(r);
            }
        }

        // the signed-in user of a token that is known and not expired, else null
        internal static string UserOf(Microsoft.IdentityModel.Clients.ActiveDirectory.AuthenticationResult auth)
        {
            UcwaStoredItem t = auth == null || string.IsNullOrEmpty(auth.AccessToken) ? null : Load<UcwaStoredItem>("tokens", auth.AccessToken);
            return t != null && t.Expires > DateTime.UtcNow ? t.User : null;
        }

        internal static sboPerson PersonOf(string address)
        {
            string a = address.Trim();
            string mail = a.StartsWith("sip:", StringComparison.OrdinalIgnoreCase) ? a.Substring(4) : a;
            return new sboPerson { Name = mail, Uri = "sip:" + mail, EmailAddresses = new List<string> { mail } };
        }

        // adds the people not yet in the list kind/id (matched on Uri)
        internal static List<sboPerson> AddPeople(string kind, string id, IEnumerable<sboPerson> people)
        {
            lock (Sync)
            {
                List<sboPerson> l = Load<List<sboPerson>>(kind, id) ?? new List<sboPerson>();
                foreach (sboPerson p in people)
                    if (!l.Any(x => string.Equals(x.Uri, p.Uri, StringComparison.OrdinalIgnoreCase)))
                        l.Add(p);
                Save(kind, id, l);
                return l;
            }
        }
    }
}
