// Stand-in for the EWS Managed API (Microsoft.Exchange.WebServices.Data): the service object, credentials,
// identities and the enums the program names. The data sits in the local store described in Store.cs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum ExchangeVersion { Exchange2007_SP1, Exchange2010_SP2, Exchange2016 }
    public enum WellKnownFolderName { Calendar, MsgFolderRoot, PublicFoldersRoot }
    public enum ConnectingIdType { SmtpAddress }
    public enum SendInvitationsMode { SendToNone, SendToAllAndSaveCopy }
    public enum SendInvitationsOrCancellationsMode { SendToNone, SendToAllAndSaveCopy }
    public enum ConflictResolutionMode { AlwaysOverwrite }
    public enum DeleteMode { HardDelete }
    public enum BodyType { HTML }
    public enum OffsetBasePoint { Beginning }
    public enum ResolveNameSearchLocation { DirectoryOnly }
    [Flags] public enum UserConfigurationProperties { Id = 1, Dictionary = 2, XmlData = 4, BinaryData = 8 }

    public interface ITraceListener
    {
        void Trace(string traceType, string traceMessage);
    }

    public abstract class ExchangeCredentials
    {
        internal abstract string User { get; }

        public static implicit operator ExchangeCredentials(NetworkCredential credentials)
        {
            return new WebCredentials(credentials);
        }
    }

    public sealed class WebCredentials : ExchangeCredentials
    {
        readonly NetworkCredential credentials;
        public WebCredentials(NetworkCredential credentials) { this.credentials = credentials; }
        internal override string User { get { return credentials.UserName; } }
    }

    /// <summary>Bearer token; the mailbox is the user the token was issued to (upn / preferred_username claim).</summary>
    public sealed class OAuthCredentials : ExchangeCredentials
    {
        readonly string token;
        public OAuthCredentials(string token) { this.token = token; }

        internal override string User
        {
            get
            {
                string[] parts = (token ?? "").Split('.');
                if (parts.Length < 2) return null;
                string b64 = parts[1].Replace('-', '+').Replace('_', '/');
                b64 = b64.PadRight(b64.Length + (4 - b64.Length % 4) % 4, '=');
                string payload = Encoding.UTF8.GetString(Convert.FromBase64String(b64));
                Match m = Regex.Match(payload, "\"(?:upn|preferred_username|unique_name)\"\\s*:\\s*\"([^\"]+)\"");
                return m.Success ? m.Groups[1].Value : null;
            }
        }
    }

    public sealed class ImpersonatedUserId
    {
        /// <summary>
        /// The id type is dropped here, while the real class keeps it in its IdType property.
        /// </summary>
        public ImpersonatedUserId(ConnectingIdType idType, string id) { Id = id; }
        public string Id { get; set; }
    }

    public class EmailAddress
    {
        public EmailAddress(string address) { Address = address; }
        public string Address { get; set; }
    }

    public sealed class Mailbox
    {
        public Mailbox(string address) { Address = address; }
        public string Address { get; set; }
        public static implicit operator Mailbox(string address) { return new Mailbox(address); }
    }

    public sealed class ExpandGroupResults
    {
        internal ExpandGroupResults(IEnumerable<EmailAddress> members) { Members = new Collection<EmailAddress>(members.ToList()); }
        public Collection<EmailAddress> Members { get; private set; }
    }

    public sealed class NameResolution
    {
        internal NameResolution(string address) { Mailbox = new EmailAddress(address); }
        public EmailAddress Mailbox { get; private set; }
    }

    public sealed class NameResolutionCollection : IEnumerable<NameResolution>
    {
        readonly List<NameResolution> items;
        internal NameResolutionCollection(IEnumerable<NameResolution> items) { this.items = items.ToList(); }
        public int Count { get { return items.Count; } }
        public NameResolution this[int index] { get { return items[index]; } }
        public IEnumerator<NameResolution> GetEnumerator() { return items.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ExchangeService
    {
        /// <summary>
        /// The requested version is ignored here. The real service keeps it as
        /// RequestedServerVersion and sends it with each request.
        /// </summary>
        public ExchangeService(ExchangeVersion requestedServerVersion) { }

        public Uri Url { get; set; }
        public ExchangeCredentials Credentials { get; set; }
        public ImpersonatedUserId ImpersonatedUserId { get; set; }

        /// <summary>The mailbox the calls act for: the impersonated user, else the signed-in one.</summary>
        internal string CurrentMailbox
        {
            get
            {
                // The real service reports a missing Url with a ServiceLocalException, while this
                // stub throws InvalidOperationException.
                if (Url == null) throw new InvalidOperationException("The Url property on the ExchangeService object must be set.");
                string user = ImpersonatedUserId != null ? ImpersonatedUserId.Id : Credentials != null ? Credentials.User : null;
                if (string.IsNullOrEmpty(user)) throw new ServiceResponseException("The request failed: no credentials.");
                return user;
            }
        }

        public FindFoldersResults FindFolders(FolderId parentFolderId, FolderView view)
        {
            string dir = Folder.Bind(this, parentFolderId).Path;
            List<Folder> all = Directory.GetDirectories(dir).Where(d => !d.EndsWith(".files"))
                .OrderBy(d => d, StringComparer.OrdinalIgnoreCase)
                .Select(d => new Folder(this, d)).ToList();
            return new FindFoldersResults(all, view.Offset, view.PageSize);
        }

        public FindItemsResults<Appointment> FindAppointments(FolderId parentFolderId, CalendarView calendarView)
        {
            string dir = Folder.Bind(this, parentFolderId).Path;
            List<Appointment> found = Directory.GetFiles(dir, "*.xml")
                .Select(f => Appointment.Load(this, f))
                .Where(a => a.Start < calendarView.EndDate && a.End > calendarView.StartDate)
                .OrderBy(a => a.Start).ToList();
            return new FindItemsResults<Appointment>(found);
        }

        /// <summary>Members of a distribution group or room list (<root>/_groups/<address>.txt).</summary>
        public ExpandGroupResults ExpandGroup(string address)
        {
            string file = Path.Combine(Store.Root, "_groups", Store.Segment(address) + ".txt");
            if (CurrentMailbox == null || !File.Exists(file)) throw Store.NotFound("group " + address);
            return new ExpandGroupResults(File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l != "")
                .Select(l => new EmailAddress(l)));
        }

        /// <summary>Directory look-up: mailboxes of the store and groups whose address or name starts with nameToResolve.</summary>
        public NameResolutionCollection ResolveName(string nameToResolve, ResolveNameSearchLocation searchScope, bool returnContactDetails)
        {
            // searchScope and returnContactDetails are ignored. Matches come only from store
            // folder names and group files, and each result carries just an address, with no
            // contact details even when they are asked for.
            if (CurrentMailbox == null) return null;
            string key = (nameToResolve ?? "").Trim();
            if (key.StartsWith("smtp:", StringComparison.OrdinalIgnoreCase)) key = key.Substring(5);
            IEnumerable<string> names = Directory.Exists(Store.Root)
                ? Directory.GetDirectories(Store.Root).Select(Path.GetFileName).Where(n => !n.StartsWith("_")) : new string[0];
            string groups = Path.Combine(Store.Root, "_groups");
            if (Directory.Exists(groups)) names = names.Concat(Directory.GetFiles(groups, "*.txt").Select(Path.GetFileNameWithoutExtension));
            return new NameResolutionCollection(names.Distinct(StringComparer.OrdinalIgnoreCase)
                .Where(n => key != "" && n.StartsWith(key, StringComparison.OrdinalIgnoreCase))
                .OrderBy(n => n.Length).Select(n => new NameResolution(n)));
        }

        public StreamingSubscription SubscribeToStreamingNotifications(IEnumerable<FolderId> folderIds, params EventType[] eventTypes)
        {
            return new StreamingSubscription(this, folderIds.Select(f => Folder.Bind(this, f).Path).ToList(), eventTypes);
        }
    }
}
