// Stand-in for the UCWA console client library (UcwaSfboConsole, the Skype for Business Online UCWA client):
// Azure AD sign-in, autodiscovery, UCWA application creation, online meetings and contact search, played by the
// local store of UcwaStore.cs (folder from UCWA_STORE_DIR). Signing in puts the user in the directory; a meeting puts
// its attendees in the directory and in the organizer's contacts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.IdentityModel.Clients.ActiveDirectory;

namespace UcwaSfboConsole.UcwaSfbo
{
    public static class AzureAdAuth
    {
        // A token for resource, issued to the user of creds; null (reason in res) when there is no user name.
        public static AuthenticationResult GetAzureAdToken(AuthenticationContext authContext, string resource, string clientId, string redirectUri, UserCredential creds, ref string res)
        {
            string user = creds == null ? null : creds.UserName;
            if (string.IsNullOrEmpty(user) && creds != null)
            {
                // a user/password credential keeps its user name in an internal input object
                object input = creds.GetType().GetProperty("UserPasswordInput", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(creds);
                user = input?.GetType().GetProperty("UserName")?.GetValue(input) as string;
            }
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(resource) || string.IsNullOrEmpty(clientId))
            {
                res = "GetAzureAdToken: user, resource and client id are required";
                return null;
            }
            DateTime expires = DateTime.UtcNow.AddHours(1);
            string token = Guid.NewGuid().ToString("N");
            UcwaStore.Save("tokens", token, new UcwaStoredItem { Id = token, User = user, Resource = resource, Created = DateTime.UtcNow, Expires = expires });
            UcwaStore.AddPeople("directory", "people", new[] { UcwaStore.PersonOf(user) });
            // ADAL builds its results only internally
            Assembly adal = typeof(AuthenticationResult).Assembly;
            object r = Activator.CreateInstance(adal.GetType("Microsoft.Identity.Core.Cache.AdalResult"), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new object[] { "Bearer", token, new DateTimeOffset(expires) }, null);
            return (AuthenticationResult)Activator.CreateInstance(typeof(AuthenticationResult), BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { r }, null);
        }
    }

    public static class UcwaAutodiscovery
    {
        // The applications resource of the user's pool: the stand-in's one pool, named by UCWA_POOL_URL.
        public static string GetUcwaRootUri(AuthenticationContext authContext, string resource, string clientId, string redirectUri, UserCredential creds)
        {
            string pool = Environment.GetEnvironmentVariable("UCWA_POOL_URL");
            return (string.IsNullOrEmpty(pool) ? "https://localhost" : pool.TrimEnd('/')) + "/ucwa/oauth/v1/applications";
        }
    }

    public static class Helpers
    {
        public static string ReduceUriToProtoAndHost(string longUri)
        {
            return new Uri(longUri).GetLeftPart(UriPartial.Authority);
        }

        internal static string Json(string s)
        {
            if (s == null) return "null";
            StringBuilder sb = new StringBuilder("\"");
            foreach (char c in s)
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < ' ') sb.AppendFormat("\\u{0:x4}", (int)c);
                else sb.Append(c);
            return sb.Append('"').ToString();
        }

        internal static string AppIdOf(string s)
        {
            Match m = Regex.Match(s ?? "", "applications/([0-9a-f]{32})");
            return m.Success ? m.Groups[1].Value : null;
        }

        // the user of the token when it owns the application named in appRef, else null
        internal static string OwnerOf(AuthenticationResult auth, string appRef)
        {
            string user = UcwaStore.UserOf(auth);
            string id = AppIdOf(appRef);
            UcwaStoredItem app = id == null ? null : UcwaStore.Load<UcwaStoredItem>("applications", id);
            return user != null && app != null && app.User == user ? user : null;
        }
    }

    public class UcwaMyAppsObject
    {
        public string UserAgent { get; set; }
        public string EndpointId { get; set; }
        public string Culture { get; set; }
    }

    public static class UcwaMyOnlineMeetings
    {
        public class UcwaMyOnlineMeetingObject
        {
            public string subject { get; set; }
            public string description { get; set; }
            public List<string> attendees { get; set; }
        }

        public static string GetMyOnlineMeetingUri(string createUcwaAppsResults, string ucwaApplicationsHost)
        {
            Match m = Regex.Match(createUcwaAppsResults ?? "", "\"myOnlineMeetings\":\\{\"href\":\"([^\"]+)\"");
            return m.Success ? ucwaApplicationsHost + m.Groups[1].Value : "";
        }

        // Creates the meeting and returns its join URL; resp gets the meeting resource. "" when the token or
        // application is not valid.
        public static string CreateMyOnlineMeeting(AuthenticationResult ucwaAuthenticationResult, string ucwaMyOnlineMeetingsUri, string ucwaApplicationsHost, UcwaMyOnlineMeetingObject meeting, ref string resp)
        {
            string user = Helpers.OwnerOf(ucwaAuthenticationResult, ucwaMyOnlineMeetingsUri);
            if (user == null)
            {
                resp = "CreateMyOnlineMeeting: invalid token or application";
                return "";
            }
            string id = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
            List<string> attendees = (meeting.attendees ?? new List<string>()).Where(a => a.Trim() != "").ToList();
            string join = ucwaApplicationsHost + "/meet/" + user.Split('@')[0] + "/" + id;
            UcwaStore.Save("meetings", id, new UcwaStoredItem { Id = id, User = user, Created = DateTime.UtcNow, Subject = meeting.subject, Description = meeting.description, Attendees = attendees, JoinUrl = join });
            List<sboPerson> people = attendees.Select(UcwaStore.PersonOf).ToList();
            UcwaStore.AddPeople("directory", "people", people);
            UcwaStore.AddPeople("contacts", user, people);
            resp = "{\"onlineMeetingId\":" + Helpers.Json(id) + ",\"subject\":" + Helpers.Json(meeting.subject) + ",\"description\":" + Helpers.Json(meeting.description)
                + ",\"organizerUri\":" + Helpers.Json("sip:" + user) + ",\"attendees\":[" + string.Join(",", attendees.Select(Helpers.Json)) + "],\"joinUrl\":" + Helpers.Json(join) + "}";
            return join;
        }
    }

    public static class UcwaMyGroupMemberships
    {
        // The signed-in user's contacts; conversationID gets the application id. null when not signed in.
        public static List<sboPerson> getContacts(AuthenticationResult ucwaAuthenticationResult, string createUcwaAppsResults, string ucwaApplicationsHost, ref string conversationID)
        {
            string user = Helpers.OwnerOf(ucwaAuthenticationResult, createUcwaAppsResults);
            if (user == null) return null;
            conversationID = Helpers.AppIdOf(createUcwaAppsResults);
            return UcwaStore.Load<List<sboPerson>>("contacts", user) ?? new List<sboPerson>();
        }

        // People of the directory whose name, uri or address contains the text (any case).
        public static List<sboPerson> findContact(AuthenticationResult ucwaAuthenticationResult, string createUcwaAppsResults, string ucwaApplicationsHost, string contact)
        {
            if (Helpers.OwnerOf(ucwaAuthenticationResult, createUcwaAppsResults) == null) return null;
            Func<string, bool> has = s => s != null && s.IndexOf(contact, StringComparison.OrdinalIgnoreCase) >= 0;
            return (UcwaStore.Load<List<sboPerson>>("directory", "people") ?? new List<sboPerson>())
                .Where(p => has(p.Name) || has(p.Uri) || (p.EmailAddresses != null && p.EmailAddresses.Any(has))).ToList();
        }
    }
}

namespace UcwaSfboConsole.UcwaSfbo.UcwaApplications
{
    public static class UcwaApplications
    {
        // Creates the UCWA application of the signed-in user; returns its resource (JSON), res its address.
        public static string CreateUcwaApps(AuthenticationResult ucwaAuthenticationResult, string ucwaApplicationsUri, UcwaMyAppsObject ucwaAppsObject, ref string res)
        {
            string user = UcwaStore.UserOf(ucwaAuthenticationResult);
            if (user == null)
            {
                res = "";
                return "";
            }
            string id = Guid.NewGuid().ToString("N");
            UcwaStore.Save("applications", id, new UcwaStoredItem { Id = id, User = user, Created = DateTime.UtcNow, UserAgent = ucwaAppsObject.UserAgent, EndpointId = ucwaAppsObject.EndpointId, Culture = ucwaAppsObject.Culture });
            string self = new Uri(ucwaApplicationsUri).AbsolutePath.TrimEnd('/') + "/" + id;
            res = Helpers.ReduceUriToProtoAndHost(ucwaApplicationsUri) + self;
            return "{\"id\":" + Helpers.Json(id) + ",\"culture\":" + Helpers.Json(ucwaAppsObject.Culture) + ",\"userAgent\":" + Helpers.Json(ucwaAppsObject.UserAgent)
                + ",\"_links\":{\"self\":{\"href\":" + Helpers.Json(self) + "},\"myOnlineMeetings\":{\"href\":" + Helpers.Json(self + "/onlineMeetings/myOnlineMeetings") + "}}}";
        }
    }
}
