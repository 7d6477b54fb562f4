// Stand-in for the Exchange server behind the EWS Managed API (Microsoft.Exchange.WebServices.Data).
// Mailboxes, folders and items live in a local folder named by the environment variable EWS_STORE_DIR
// (else the appSetting "EwsStoreDir", else <temp>/ews-store):
//   <root>/<mailbox>/<folder>/<sub folder>/...     folders (a mailbox's well-known folders are created on first use;
//                                                  public folders sit in the mailbox "_public")
//   <folder>/<item id>.xml                         one appointment
//   <folder>/<item id>.files/<name>                its file attachments
//   <folder>/<name>.config                         a user configuration object (dictionary entries)
//   <root>/_groups/<group address>.txt             members of a distribution group / room list, one address a line
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Exchange.WebServices.Data
{
    internal static class Store
    {
        public const string PublicMailbox = "_public";

        public static string Root
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("EWS_STORE_DIR");
                if (string.IsNullOrEmpty(dir)) dir = ConfigurationManager.AppSettings["EwsStoreDir"];
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "ews-store");
                return dir;
            }
        }

        /// <summary>File-system safe form of one path segment (a mailbox address or a folder name).</summary>
        public static string Segment(string name)
        {
            var sb = new StringBuilder();
            foreach (char c in name.Trim())
                sb.Append(Path.GetInvalidFileNameChars().Contains(c) || c == '\\' ? '_' : c);
            return sb.ToString();
        }

        public static string FolderPath(string uniqueId)
        {
            return Path.Combine(Root, uniqueId.Replace('/', Path.DirectorySeparatorChar));
        }

        public static string ItemPath(string itemId)
        {
            if (string.IsNullOrEmpty(itemId) || itemId.IndexOfAny(new[] { '/', '\\', '.' }) >= 0 || !Directory.Exists(Root))
                return null;
            return Directory.GetFiles(Root, itemId + ".xml", SearchOption.AllDirectories).FirstOrDefault();
        }

        public static string UniqueIdOf(string folderPath)
        {
            string root = Path.GetFullPath(Root).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(folderPath).Substring(root.Length).Replace(Path.DirectorySeparatorChar, '/');
        }

        public static Exception NotFound(string what)
        {
            return new ServiceResponseException("The specified " + what + " could not be found in the store.");
        }
    }

    /// <summary>Error answered by the service (here: by the local store).</summary>
    public class ServiceResponseException : Exception
    {
        public ServiceResponseException(string message) : base(message) { }
    }
}
