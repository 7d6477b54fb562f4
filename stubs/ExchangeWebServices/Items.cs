// Stand-in for the EWS Managed API (Microsoft.Exchange.WebServices.Data): folders, appointments, views,
// attachments and user configurations, kept in the local store described in Store.cs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
    public sealed class FolderId
    {
        readonly WellKnownFolderName? folderName;
        readonly Mailbox mailbox;

        public FolderId(string uniqueId) { UniqueId = uniqueId; }
        public FolderId(WellKnownFolderName folderName) { this.folderName = folderName; }
        public FolderId(WellKnownFolderName folderName, Mailbox mailbox) { this.folderName = folderName; this.mailbox = mailbox; }

        public string UniqueId { get; private set; }

        /// <summary>Store path of the folder, relative to the root, as seen by <paramref name="service"/>.</summary>
        internal string Resolve(ExchangeService service)
        {
            if (UniqueId != null) return UniqueId;
            string owner = folderName == WellKnownFolderName.PublicFoldersRoot ? Store.PublicMailbox
                : mailbox != null ? mailbox.Address : service.CurrentMailbox;
            return Store.Segment(owner.ToLowerInvariant()) + "/" + folderName;
        }

        public static implicit operator FolderId(string uniqueId) { return new FolderId(uniqueId); }
        public static implicit operator FolderId(WellKnownFolderName folderName) { return new FolderId(folderName); }
        public override string ToString() { return UniqueId ?? (mailbox != null ? mailbox.Address + ":" : "") + folderName; }
    }

    public class PropertyDefinitionBase
    {
        internal PropertyDefinitionBase(string name) { Name = name; }
        public string Name { get; private set; }
    }

    public static class ItemSchema
    {
        public static readonly PropertyDefinitionBase Subject = new PropertyDefinitionBase("Subject");
        public static readonly PropertyDefinitionBase Body = new PropertyDefinitionBase("Body");
    }

    public static class AppointmentSchema
    {
        public static readonly PropertyDefinitionBase Start = new PropertyDefinitionBase("Start");
        public static readonly PropertyDefinitionBase End = new PropertyDefinitionBase("End");
        public static readonly PropertyDefinitionBase Location = new PropertyDefinitionBase("Location");
        public static readonly PropertyDefinitionBase IsMeeting = new PropertyDefinitionBase("IsMeeting");
    }

    public static class FolderSchema
    {
        public static readonly PropertyDefinitionBase Id = new PropertyDefinitionBase("Id");
        public static readonly PropertyDefinitionBase DisplayName = new PropertyDefinitionBase("DisplayName");
    }

    /// <summary>Properties to load; the store always holds every property of an item, so all are loaded.</summary>
    public sealed class PropertySet
    {
        public PropertySet(params PropertyDefinitionBase[] additionalProperties) { }
    }

    public class Folder
    {
        internal Folder(ExchangeService service, string path)
        {
            Service = service;
            Path = path;
            Id = new FolderId(Store.UniqueIdOf(path));
            DisplayName = System.IO.Path.GetFileName(path);
        }

        internal ExchangeService Service { get; private set; }
        internal string Path { get; private set; }
        public FolderId Id { get; private set; }
        public string DisplayName { get; private set; }

        /// <summary>Well-known folders always exist in a mailbox (made on first use); other folders must be in the store.</summary>
        public static Folder Bind(ExchangeService service, FolderId id)
        {
            // A null id falls back to the signed-in user's calendar in this stub, whereas the
            // managed API rejects a null folder id with an exception.
            if (id == null) id = new FolderId(WellKnownFolderName.Calendar);
            string path = Store.FolderPath(id.Resolve(service));
            if (id.UniqueId == null) Directory.CreateDirectory(path);
            else if (!Directory.Exists(path)) throw Store.NotFound("folder");
            return new Folder(service, path);
        }

        public static Folder Bind(ExchangeService service, WellKnownFolderName name)
        {
            return Bind(service, new FolderId(name));
        }
    }

    public sealed class FolderView
    {
        public FolderView(int pageSize, int offset) { PageSize = pageSize; Offset = offset; }
        public int PageSize { get; set; }
        public int Offset { get; set; }
        public OffsetBasePoint OffsetBasePoint { get; set; }
        public PropertySet PropertySet { get; set; }
    }

    public sealed class FindFoldersResults : IEnumerable<Folder>
    {
        internal FindFoldersResults(List<Folder> all, int offset, int pageSize)
        {
            Folders = new Collection<Folder>(all.Skip(offset).Take(pageSize).ToList());
            MoreAvailable = offset + Folders.Count < all.Count;
            if (MoreAvailable) NextPageOffset = offset + Folders.Count;
        }

        public Collection<Folder> Folders { get; private set; }
        public bool MoreAvailable { get; private set; }
        public int? NextPageOffset { get; private set; }
        public IEnumerator<Folder> GetEnumerator() { return Folders.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public sealed class CalendarView
    {
        public CalendarView(DateTime startDate, DateTime endDate) { StartDate = startDate; EndDate = endDate; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }

    public sealed class FindItemsResults<T> : IEnumerable<T>
    {
        internal FindItemsResults(List<T> items) { Items = new Collection<T>(items); }
        public Collection<T> Items { get; private set; }
        public IEnumerator<T> GetEnumerator() { return Items.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public sealed class ItemId
    {
        public ItemId(string uniqueId) { UniqueId = uniqueId; }
        public string UniqueId { get; private set; }
        public static implicit operator ItemId(string uniqueId) { return new ItemId(uniqueId); }
        public override string ToString() { return UniqueId; }
    }

    public sealed class MessageBody
    {
        public MessageBody(string text) { Text = text; BodyType = BodyType.HTML; }
        public BodyType BodyType { get; set; }
        public string Text { get; set; }
        public static implicit operator MessageBody(string text) { return new MessageBody(text); }
        public static implicit operator string(MessageBody body) { return body == null ? null : body.Text; }
        public override string ToString() { return Text; }
    }

    public sealed class Attendee : EmailAddress
    {
        public Attendee(string address) : base(address) { }
    }

    public sealed class AttendeeCollection : IEnumerable<Attendee>
    {
        readonly List<Attendee> items = new List<Attendee>();
        public Attendee Add(string smtpAddress) { var a = new Attendee(smtpAddress); items.Add(a); return a; }
        public int Count { get { return items.Count; } }
        public IEnumerator<Attendee> GetEnumerator() { return items.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>A file attached to an item (<item id>.files/<name> in the store).</summary>
    public sealed class FileAttachment
    {
        readonly string path;
        internal FileAttachment(string path) { this.path = path; }
        public string Id { get { return Store.UniqueIdOf(path); } }
        public string Name { get { return Path.GetFileName(path); } }
        public DateTime LastModifiedTime { get { return File.GetLastWriteTime(path); } }
        public void Load(string fileName) { File.Copy(path, fileName, true); }
    }

    public class Appointment
    {
        string file;

        public Appointment(ExchangeService service) { Service = service; RequiredAttendees = new AttendeeCollection(); }

        public ExchangeService Service { get; private set; }
        public ItemId Id { get; private set; }
        public string Subject { get; set; }
        public MessageBody Body { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string Location { get; set; }
        public int ReminderMinutesBeforeStart { get; set; }
        public AttendeeCollection RequiredAttendees { get; private set; }
        /// <summary>An appointment with attendees is a meeting.</summary>
        public bool IsMeeting { get; private set; }

        public ReadOnlyCollection<FileAttachment> Attachments
        {
            get
            {
                string dir = file == null ? null : Path.ChangeExtension(file, ".files");
                return new ReadOnlyCollection<FileAttachment>(dir != null && Directory.Exists(dir)
                    ? Directory.GetFiles(dir).OrderBy(f => f).Select(f => new FileAttachment(f)).ToList() : new List<FileAttachment>());
            }
        }

        public static Appointment Bind(ExchangeService service, ItemId id, PropertySet propertySet)
        {
            if (service.CurrentMailbox == null || id == null) throw Store.NotFound("object");
            string path = Store.ItemPath(id.UniqueId);
            if (path == null) throw Store.NotFound("object");
            return Load(service, path);
        }

        /// <summary>Saves a new item in the folder (the signed-in user's calendar when null); with invitations
        /// each attendee's mailbox receives its own copy in its calendar.</summary>
        public void Save(FolderId destinationFolderId, SendInvitationsMode sendInvitationsMode)
        {
            if (Id != null) throw new InvalidOperationException("This operation can't be performed because this service object already has an ID. To update this service object, use the Update() method instead.");
            IsMeeting = RequiredAttendees.Count > 0;
            file = Write(Folder.Bind(Service, destinationFolderId).Path, null);
            Id = new ItemId(Path.GetFileNameWithoutExtension(file));
            // Only SendToAllAndSaveCopy writes attendee copies. With SendOnlyToAll, which still
            // sends invitations in the managed API, attendees get nothing here.
            if (sendInvitationsMode == SendInvitationsMode.SendToAllAndSaveCopy)
                foreach (Attendee a in RequiredAttendees)
                    Write(Folder.Bind(Service, new FolderId(WellKnownFolderName.Calendar, a.Address)).Path, null);
        }

        public void Update(ConflictResolutionMode conflictResolutionMode, SendInvitationsOrCancellationsMode sendInvitationsOrCancellationsMode)
        {
            if (file == null || !File.Exists(file)) throw Store.NotFound("object");
            // Both modes are ignored, and the file is always overwritten with the current values.
            // Attendees' copies written by Save are left as they were, whereas the managed API
            // applies the conflict resolution mode and can send meeting updates.
            Write(Path.GetDirectoryName(file), file);
        }

        public void Delete(DeleteMode deleteMode)
        {
            if (file == null || !File.Exists(file)) throw Store.NotFound("object");
            // deleteMode is ignored and the item is always removed outright, whereas the managed
            // API's MoveToDeletedItems moves it to Deleted Items.
            File.Delete(file);
            string dir = Path.ChangeExtension(file, ".files");
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            file = null;
        }

        string Write(string folder, string path)
        {
            if (path == null) path = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".xml");
            new XElement("Appointment",
                new XElement("Subject", Subject ?? ""),
                new XElement("Body", Body == null ? "" : Body.Text ?? ""),
                new XElement("Start", Start.ToUniversalTime().ToString("o")),
                new XElement("End", End.ToUniversalTime().ToString("o")),
                new XElement("Location", Location ?? ""),
                new XElement("Reminder", ReminderMinutesBeforeStart),
                new XElement("IsMeeting", IsMeeting),
                RequiredAttendees.Select(a => new XElement("Attendee", a.Address))).Save(path);
            return path;
        }

        internal static Appointment Load(ExchangeService service, string path)
        {
            XElement x = XElement.Load(path);
            var a = new Appointment(service)
            {
                file = path,
                Id = new ItemId(Path.GetFileNameWithoutExtension(path)),
                Subject = (string)x.Element("Subject"),
                Body = (string)x.Element("Body"),
                Start = DateTime.Parse((string)x.Element("Start"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind).ToLocalTime(),
                End = DateTime.Parse((string)x.Element("End"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind).ToLocalTime(),
                Location = (string)x.Element("Location"),
                ReminderMinutesBeforeStart = (int)x.Element("Reminder"),
                IsMeeting = (bool)x.Element("IsMeeting"),
            };
            foreach (XElement e in x.Elements("Attendee")) a.RequiredAttendees.Add(e.Value);
            return a;
        }
    }

    /// <summary>Dictionary of a user configuration object; entries are typed String, String[], Int32 or Boolean.</summary>
    public sealed class UserConfigurationDictionary
    {
        readonly Dictionary<string, object> entries = new Dictionary<string, object>();
        internal void Add(string key, object value) { entries[key] = value; }
        public bool TryGetValue(string key, out object value) { return entries.TryGetValue(key, out value); }
    }

    /// <summary>A named configuration object of a folder (<folder>/<name>.config: &lt;Entry Key= Type=&gt;value or &lt;Value&gt; list).</summary>
    public sealed class UserConfiguration
    {
        UserConfiguration() { Dictionary = new UserConfigurationDictionary(); }
        public UserConfigurationDictionary Dictionary { get; private set; }

        public static UserConfiguration Bind(ExchangeService service, string name, FolderId parentFolderId, UserConfigurationProperties properties)
        {
            string file = Path.Combine(Folder.Bind(service, parentFolderId).Path, Store.Segment(name) + ".config");
            if (!File.Exists(file)) throw Store.NotFound("configuration object " + name);
            var c = new UserConfiguration();
            foreach (XElement e in XElement.Load(file).Elements("Entry"))
            {
                string type = (string)e.Attribute("Type");
                object v = type == "String[]" ? e.Elements("Value").Select(s => s.Value).ToArray()
                    : type == "Int32" ? (object)int.Parse(e.Value, CultureInfo.InvariantCulture)
                    : type == "Boolean" ? (object)bool.Parse(e.Value) : e.Value;
                c.Dictionary.Add((string)e.Attribute("Key"), v);
            }
            return c;
        }
    }
}
