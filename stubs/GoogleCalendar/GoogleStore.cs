// Stand-in for the Google Calendar and Drive services behind Google.Apis.Calendar.v3 and Drive.v2: where their data lives.
// Local store: the environment variable GOOGLE_STORE_DIR, else the appSetting "GoogleStoreDir", else <temp>/google-store.
//   <root>/<account>/calendars/<calendar id>/calendar.json   {"summary": "..."} (the id is the summary when absent)
//   <root>/<account>/calendars/<calendar id>/<event id>.json one event
//   <root>/<account>/drive/<file id>/<original file name>   one file (Drive)
// The account is the one the credential was issued for: its refresh token (else its user id).
using System.Configuration;
using System.IO;
using System.Linq;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;

namespace Google.Apis.Calendar.v3
{
    internal static class GoogleStore
    {
        public static string AccountDir(BaseClientService.Initializer initializer)
        {
            string root = System.Environment.GetEnvironmentVariable("GOOGLE_STORE_DIR");
            if (string.IsNullOrEmpty(root)) root = ConfigurationManager.AppSettings["GoogleStoreDir"];
            if (string.IsNullOrEmpty(root)) root = Path.Combine(Path.GetTempPath(), "google-store");
            var credential = initializer.HttpClientInitializer as UserCredential;
            string account = credential == null ? "default"
                : credential.Token != null && !string.IsNullOrEmpty(credential.Token.RefreshToken) ? credential.Token.RefreshToken : credential.UserId;
            return Path.Combine(root, new string(account.Select(c => Path.GetInvalidFileNameChars().Contains(c) || c == '\\' ? '_' : c).ToArray()));
        }
    }
}
