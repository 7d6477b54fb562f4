// Stand-in for the EWS Managed API (Microsoft.Exchange.WebServices.Data): streaming notifications.
// A subscription watches the store folders of its calendars (Store.cs); a change to an item file there
// reaches the connection's handlers as an ItemEvent, a change to a sub folder as a FolderEvent. The
// connection ends after its lifetime with OnDisconnect, as the server does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Microsoft.Exchange.WebServices.Data
{
    /// <summary>
    /// The real EventType enum also has Status, NewMail, Moved, Copied and FreeBusyChanged. This
    /// stub keeps only three, so a rename in a watched folder is reported as Created rather than
    /// Moved.
    /// </summary>
    public enum EventType { Created, Modified, Deleted }

    public abstract class NotificationEvent
    {
        internal NotificationEvent(EventType eventType) { EventType = eventType; }
        public EventType EventType { get; private set; }
    }

    public sealed class ItemEvent : NotificationEvent
    {
        internal ItemEvent(EventType t, ItemId itemId) : base(t) { ItemId = itemId; }
        public ItemId ItemId { get; private set; }
    }

    public sealed class FolderEvent : NotificationEvent
    {
        internal FolderEvent(EventType t, FolderId folderId) : base(t) { FolderId = folderId; }
        public FolderId FolderId { get; private set; }
    }

    public sealed class NotificationEventArgs : EventArgs
    {
        internal NotificationEventArgs(StreamingSubscription subscription, IEnumerable<NotificationEvent> events) { Subscription = subscription; Events = events; }
        public StreamingSubscription Subscription { get; private set; }
        public IEnumerable<NotificationEvent> Events { get; private set; }
    }

    public sealed class SubscriptionErrorEventArgs : EventArgs
    {
        internal SubscriptionErrorEventArgs(StreamingSubscription subscription, Exception exception) { Subscription = subscription; Exception = exception; }
        public StreamingSubscription Subscription { get; private set; }
        public Exception Exception { get; private set; }
    }

    public delegate void NotificationEventDelegate(object sender, NotificationEventArgs args);
    public delegate void SubscriptionErrorDelegate(object sender, SubscriptionErrorEventArgs args);

    public sealed class StreamingSubscription
    {
        internal StreamingSubscription(ExchangeService service, List<string> folders, EventType[] eventTypes)
        {
            Folders = folders;
            EventTypes = eventTypes;
        }

        internal List<string> Folders { get; private set; }
        internal EventType[] EventTypes { get; private set; }
        internal bool Active = true;

        /// <summary>
        /// Unsubscribe here only clears the flag that Raise checks, and the folder watchers keep
        /// running until the connection ends. The real method sends an Unsubscribe request to the
        /// server.
        /// </summary>
        public void Unsubscribe() { Active = false; }
    }

    public sealed class StreamingSubscriptionConnection
    {
        readonly int lifetime;
        readonly List<StreamingSubscription> subscriptions = new List<StreamingSubscription>();
        readonly List<FileSystemWatcher> watchers = new List<FileSystemWatcher>();
        Timer lifetimeTimer;

        /// <param name="lifetime">minutes the connection stays open (1 to 30)</param>
        public StreamingSubscriptionConnection(ExchangeService service, int lifetime)
        {
            if (lifetime < 1 || lifetime > 30) throw new ArgumentOutOfRangeException("lifetime");
            this.lifetime = lifetime;
        }

        public event NotificationEventDelegate OnNotificationEvent;
        public event SubscriptionErrorDelegate OnSubscriptionError;
        public event SubscriptionErrorDelegate OnDisconnect;

        public bool IsOpen { get; private set; }

        public void AddSubscription(StreamingSubscription subscription) { lock (subscriptions) subscriptions.Add(subscription); }

        public void Open()
        {
            if (IsOpen) throw new InvalidOperationException("The connection is already open.");
            if (subscriptions.Count == 0) throw new InvalidOperationException("You must add at least one subscription to this connection before it can be opened.");
            lock (subscriptions)
                foreach (StreamingSubscription s in subscriptions)
                    foreach (string folder in s.Folders)
                        Watch(s, folder);
            IsOpen = true;
            lifetimeTimer = new Timer(_ => End(null), null, lifetime * 60000, Timeout.Infinite);
        }

        public void Close()
        {
            if (!IsOpen) throw new InvalidOperationException("The connection has already been closed.");
            End(null);
        }

        void Watch(StreamingSubscription s, string folder)
        {
            var w = new FileSystemWatcher(folder) { NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite };
            w.Created += (o, e) => Raise(s, folder, e.FullPath, EventType.Created);
            w.Changed += (o, e) => Raise(s, folder, e.FullPath, EventType.Modified);
            w.Deleted += (o, e) => Raise(s, folder, e.FullPath, EventType.Deleted);
            w.Renamed += (o, e) => Raise(s, folder, e.FullPath, EventType.Created);
            w.Error += (o, e) => { var h = OnSubscriptionError; if (h != null) h(this, new SubscriptionErrorEventArgs(s, e.GetException())); };
            w.EnableRaisingEvents = true;
            watchers.Add(w);
        }

        /// <summary>
        /// Each change is delivered as its own NotificationEventArgs holding a single event. The
        /// real connection can hand several events from one server response to the handlers at
        /// once.
        /// </summary>
        void Raise(StreamingSubscription s, string folder, string path, EventType type)
        {
            if (!s.Active || !s.EventTypes.Contains(type)) return;
            NotificationEvent ev;
            if (path.EndsWith(".xml")) ev = new ItemEvent(type, new ItemId(Path.GetFileNameWithoutExtension(path)));
            else if (Directory.Exists(path) && !path.EndsWith(".files")) ev = new FolderEvent(type, new FolderId(Store.UniqueIdOf(path)));
            else return;
            var h = OnNotificationEvent;
            if (h != null) h(this, new NotificationEventArgs(s, new[] { ev }));
        }

        void End(Exception error)
        {
            lock (watchers)
            {
                if (!IsOpen) return;
                IsOpen = false;
                foreach (FileSystemWatcher w in watchers) w.Dispose();
                watchers.Clear();
                if (lifetimeTimer != null) lifetimeTimer.Dispose();
            }
            var h = OnDisconnect;
            if (h != null) h(this, new SubscriptionErrorEventArgs(null, error));
        }
    }
}
