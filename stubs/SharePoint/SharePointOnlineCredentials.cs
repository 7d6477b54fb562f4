// Stand-in for Microsoft.SharePoint.Client.SharePointOnlineCredentials (SharePoint client library, CSOM): the
// credentials the booking engine gives to WebClient to download a SharePoint file. They answer the server's challenge
// with the user name and password given (the file itself may be any URL WebClient reads, a local file:// one included).
using System;
using System.Net;
using System.Security;

namespace Microsoft.SharePoint.Client
{
    public class SharePointOnlineCredentials : ICredentials
    {
        private readonly SecureString password;

        public SharePointOnlineCredentials(string username, SecureString password)
        {
            if (string.IsNullOrEmpty(username)) throw new ArgumentNullException(nameof(username));
            UserName = username;
            this.password = password ?? throw new ArgumentNullException(nameof(password));
        }

        public string UserName { get; }

        public NetworkCredential GetCredential(Uri uri, string authType) { return new NetworkCredential(UserName, password); }
    }
}
