/*
 * Holds one meeting room. Public fields without XmlIgnore are its persisted configuration, and the
 * XmlIgnore fields carry runtime state such as the Exchange streaming subscription, reservation
 * lists and notification timestamps. The EWS callbacks OnEvent, OnError and OnDisconnect reload
 * nothing themselves. They set the shared change code (2 for an item event, 3 for an error, 4 for
 * a disconnect) and a timestamp, and closeConnection resets it to 0 after tearing the subscription
 * down. copie, update and copieRI move data between rooms and the TELREVEXRoomInfo view.
 * metArgument and faitArgument unpack and repack floor and display data kept in Param1 as
 * "key,value" pairs joined by '¤'.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using Microsoft.Exchange.WebServices.Data;
using System.Security.Principal;
using System.Security.Cryptography;
using System.IO;
using System.Web;
using System.Xml.Serialization;
using System.Globalization;


namespace QuaviZo.sources
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class Room
    {
        /// <summary>
        /// Every AjouteDebug call appends to this fixed path.
        /// </summary>
        private string debugFileName = "c:\\braralin\\prive\\dotnet\\TELREVEXBooking\\room.txt";
        public int id;
        public string calendarId = "";
        public string signageName = "";
        public string name = "";
        public string user = "";
        public string password = "";
        public string cryptedPassword = "";
        public int capacity;
        public bool visio;
        public bool projector;
        public bool IWhiteboard;
        public bool Screen;
        public bool Computer;
        public string nearRooms = "";
        public bool parfs;
        public bool parfsNot;
        public string description = "";
        public int logoID;
        public string logo = "";
        public int flags;
        public bool mustDetect;
        public string nomCleode = ""; // pour comparaison avec la clé ressource
        public int site;
        public int type;
        /// <summary>
        /// copieRI reads bits 0 to 4 of Flags1 to force the matching equipment flags on.
        /// </summary>
        public int Flags1;
        public int Flags2;
        public int mid;
        public string Param1 = "";
        public string Param2 = "";
        public string Param3 = "";
        public string Param4 = "";
        public string Param5 = "";
        public DateTime lastStat = new DateTime(1900, 1, 1);
        public int order;
        public string idResa = "";
        public string calendarName = "";
        /// <summary>
        /// update sets this when any field it compares changes, and copie sets it to false on the
        /// new room.
        /// </summary>
        public bool modifs;
        public DateTime? lastMoveDt;
        public DateTime? lastNoMoveDt;
        public DateTime? lastVoltage;
        public bool occupied;
        public int idCapteur;
        public int idCapteurLum;
        public List<ressource> ressources = new List<ressource>();
        [XmlIgnore]
        public string nomBat = "";
        [XmlIgnore]
        public string nomBelt = "";
        [XmlIgnore]
        public int idBElt;
        /// <summary>
        /// floorID, floorOrder, floorPlanMediaId, floorPlanMediaName, informations and
        /// googleWatchEventDate are not serialized on their own. They travel inside Param1:
        /// faitArgument builds it and metArgument unpacks it.
        /// </summary>
        [XmlIgnore]
        public int floorID;
        [XmlIgnore]
        public int floorOrder;
        [XmlIgnore]
        public int floorPlanMediaId;
        [XmlIgnore]
        public string floorPlanMediaName="";
        [XmlIgnore]
        public bool occupancy;
        [XmlIgnore]
        public bool batteryTooOldMessage;
        [XmlIgnore]
        public int googleWatchEvent;
        [XmlIgnore]
        public DateTime googleWatchEventDate = new DateTime(1900, 1, 1);
        [XmlIgnore]
        public bool googleWatchSignal;
        [XmlIgnore]
        public DateTime googleWatchSignalDate = new DateTime(1900, 1, 1);
        [XmlIgnore]
        public DateTime googleWatchSignalDate1 = new DateTime(1900, 1, 1);
        /// <summary>
        /// Change code shared with the EWS callbacks: 0 after closeConnection, 2 after an item
        /// event, 3 after an error, 4 after a disconnect.
        /// </summary>
        [XmlIgnore]
        public int change;
        /// <summary>
        /// Only item events stamp lastChange; errors and disconnects stamp lastChangeNotify
        /// instead.
        /// </summary>
        [XmlIgnore]
        public DateTime lastChange = new DateTime(1900, 1, 1);
        [XmlIgnore]
        public DateTime lastChangeNotify = new DateTime(1900, 1, 1);
        [XmlIgnore]
        public DateTime lastConnectionNotify = new DateTime(1900, 1, 1);
        [XmlIgnore]
        public bool stateNotify = true;
        [XmlIgnore]
        public DateTime lastEWSDate = new DateTime(1900, 1, 1);
        [XmlIgnore]
        public addEventClass addEv = null;
        [XmlIgnore]
        public addEventClass addEv1 = null;
        [XmlIgnore]
        public bool notifications = false;
        [XmlIgnore]
        public DateTime lastSaved = new DateTime(1900, 1, 1);
        [XmlIgnore]
        public DateTime lastError = new DateTime(1900, 1, 1);
        [XmlIgnore]
        public roomStatsDemand d = new roomStatsDemand();
        [XmlIgnore]
        public roomStatsResult res = null;
        [XmlIgnore]
        public List<TELREVEXRoomEvent> tvtr = new List<TELREVEXRoomEvent>(); // liste des réservations dans TELREVEX
        [XmlIgnore]
        public List<TELREVEXRoomEvent> old_tvtr = new List<TELREVEXRoomEvent>(); // liste des réservations dans TELREVEX
        [XmlIgnore]
        public bool exchange2007Mode = false;
        [XmlIgnore]
        public StreamingSubscriptionConnection connection;
        [XmlIgnore]
        public StreamingSubscription streamingsubscription;
        [XmlIgnore]
        public ExchangeService myService;
        [XmlIgnore]
        public EWSTraceListener traceListener;
        [XmlIgnore]
        public bool trouve;
        [XmlIgnore]
        public string url = "";
        [XmlIgnore]
        public int nbreJour = 2;
        [XmlIgnore]
        public int nbreJour1 = 0;
        [XmlIgnore]
        public DateTime lastModified=new DateTime(1900,1,1);
        [XmlIgnore]
        public roomBookinPolicy bp;
        [XmlIgnore]
        public bool bookinPolicy;
        [XmlIgnore]
        public bool parfsMonCul;
        [XmlIgnore]
        public string informations = "";
        public List<TORRIDOR.Models.Appointment> appointments = new List<TORRIDOR.Models.Appointment>();

        public Room()
        {
        }

        /// <summary>
        /// Tears the subscription down in two guarded stages, so a failed Unsubscribe still lets
        /// the connection be closed. It then resets the runtime fields, so the next start builds a
        /// fresh service and subscription.
        /// </summary>
        public void closeConnection()
        {
            try
            {
                if (streamingsubscription != null)
                {
                    streamingsubscription.Unsubscribe();
                }
            }
            catch (Exception e)
            {
                AjouteDebug("!!! room " + name + " closeConnection unsubscribe exception1:" + e.Message);
            }

            // faire le ménage
            try
            {
                if (connection != null)
                {
                    // Close is tried only on an open connection, and the "closed" debug line is
                    // written even if Close threw.
                    if (connection.IsOpen == true)
                    {
                        try
                        {
                            connection.Close();
                        }
                        catch (Exception e)
                        {
                            if (e != null)
                            {
                                AjouteDebug("!!! room " + name + " OnError( subscriptionCloseException:" + e.Message + " )");
                            }
                            else
                            {
                                AjouteDebug("!!! room " + name + " OnError( subscriptionCloseException)");
                            }
                        }
                        AjouteDebug("!!! room " + name + " closed");
                    }
                }
                //	pour relancer le demarrage de la connection.
                change = 0;
                // These resets still run when Close fails, because that failure is caught inside;
                // they are skipped only if reading IsOpen itself throws.
                streamingsubscription = null;
                connection = null;
                myService = null;
                traceListener = null;
                notifications = false;
                stateNotify = true;

            }
            catch (Exception e)
            {
                AjouteDebug("!!! room " + name + " closeConnection exception1:" + e.Message);
            }

        }
        /// <summary>
        /// Marks the room with code 4 and stamps lastChangeNotify; nothing here reconnects.
        /// </summary>
        public void OnDisconnect(object sender, SubscriptionErrorEventArgs args)
        {
            try
            {
                AjouteDebug("!!! room " + name + " OnDisconnect received");
                change = 4;
                lastChangeNotify = DateTime.Now;
            }
            catch (Exception e)
            {
                AjouteDebug("!!! room " + name + " OnDisconnect exception:" + e.Message);
                change = 3;
                lastChangeNotify = DateTime.Now;
            }
        }
        public void OnEvent(object sender, NotificationEventArgs args)
        {
            try
            {
                StreamingSubscription subscription = args.Subscription;

                // Loop through all item-related events. 
                foreach (NotificationEvent notification in args.Events)
                {
                    // Only item events raise change to 2; folder events are logged and leave
                    // change as it was.
                    if (notification is ItemEvent)
                    {
                        ItemEvent itemEvent = (ItemEvent)notification;
                        AjouteDebug("room=" + name + " ItemId: " + itemEvent.ItemId.UniqueId + " type:" + notification.EventType.ToString());
                        change = 2;
                        lastChange = DateTime.Now;
                    }
                    else // FolderEvent
                    {
                        // An event that is neither an ItemEvent nor a FolderEvent makes this cast
                        // throw, which the catch below turns into code 3.
                        FolderEvent folderEvent = (FolderEvent)notification;
                        AjouteDebug("room=" + name + " folder=" + folderEvent.FolderId.UniqueId);
                    }
                }
            }
            catch (Exception e)
            {
                // A failure anywhere in the batch stops the remaining events from being processed
                // and reports the room both to the debug file and to the error list.
                AjouteDebug("!!! room " + name + " OnEvent( exception:" + e.Message);
                AjouteError("Notify OnEvent exception for room:" + name + " exception=" + e.Message);
                change = 3;
                lastChangeNotify = DateTime.Now;
            }

        }
        public void OnError(object sender, SubscriptionErrorEventArgs args)
        {
            // The exception text is logged when there is one; either way the room gets code 3.
            if ((args != null) && (args.Exception != null))
            {
                var ex = args.Exception;
                AjouteDebug("room=" + name + " OnError received=" + ex.Message);
                AjouteError("Notify Error received for room=" + name + " error = " + ex.Message);
            }
            else
            {
                AjouteError("Notify Error received for room=" + name + " OnError received");
            }
            change = 3;
            lastChangeNotify = DateTime.Now;
        }
        /// <summary>
        /// Appends one line prefixed with DateTime.Now in the current culture's default format,
        /// creating the file on first use. Any I/O error is ignored, so this method does not throw
        /// to its callers.
        /// </summary>
        public void AjouteDebug(string mes)
        {
            try
            {
                StreamWriter sw;
                if (File.Exists(debugFileName))
                {
                    sw = File.AppendText(debugFileName);
                }
                else
                {
                    sw = File.CreateText(debugFileName);
                }
                sw.WriteLine(DateTime.Now.ToString() + ":" + mes);
                sw.Flush();
                sw.Close();
            }
            catch
            {
            }
        }
        public void AjouteError(string mess)
        {
            try
            {
                // Forwards the room's identifiers with the message, and a failure in the reporter
                // is swallowed.
                TELREVEXBookingErrors.ajouteErreur(this.idBElt, this.site, this.id, this.name, mess, 1, this.nomBelt, this.nomBat);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Builds a configuration-only copy: id is reset to 0, modifs is set to false and idBElt is
        /// carried over. Runtime state (subscription, reservation lists, ressources, appointments,
        /// lastStat and the timestamps) stays at the new instance's defaults.
        /// </summary>
        public Room copie()
        {
            Room r = new Room();
            try
            {
                r.id = 0;
                r.idBElt = this.idBElt;
                r.calendarId = this.calendarId;
                r.calendarName = this.calendarName;
                r.signageName = this.signageName;
                r.name = this.name;
                r.user = this.user;
                r.password = this.password;
                r.cryptedPassword = this.cryptedPassword;
                r.capacity = this.capacity;
                r.visio = this.visio;
                r.projector = this.projector;
                r.IWhiteboard = this.IWhiteboard;
                r.Screen = this.Screen;
                r.Computer = this.Computer;
                r.nearRooms = this.nearRooms;
                r.parfs = this.parfs;
                r.parfsNot = this.parfsNot;
                r.description = this.description;
                r.logoID = this.logoID;
                r.logo = this.logo;
                r.flags = this.flags;
                r.mustDetect = this.mustDetect;
                r.nomCleode = this.nomCleode;
                r.site = this.site;
                r.type = this.type;
                r.Flags1 = this.Flags1;
                r.Flags2 = this.Flags2;
                r.mid = this.mid;
                r.order = this.order;
                r.Param1 = this.Param1;
                r.Param2 = this.Param2;
                r.Param3 = this.Param3;
                r.Param4 = this.Param4;
                r.Param5 = this.Param5;
                r.modifs = false;
            }
            catch
            {

            }
            return r;
        }
        /// <summary>
        /// Pulls only calendarId, signageName, capacity, Flags1, description, logoID and logo from
        /// source, setting modifs when any of them differs. It never sets modifs back to false.
        /// </summary>
        public void update(Room source)
        {
            if (this.calendarId != source.calendarId)
            {
                this.calendarId = source.calendarId;
                this.modifs = true;
            }
            if (this.signageName != source.signageName)
            {
                this.signageName = source.signageName;
                this.modifs = true;
            }
            if (this.capacity != source.capacity)
            {
                this.capacity = source.capacity;
                this.modifs = true;
            }
            if (this.Flags1 != source.Flags1)
            {
                this.Flags1 = source.Flags1;
                this.modifs = true;
            }
            if (this.description != source.description)
            {
                this.description = source.description;
                this.modifs = true;
            }
            if (this.logoID != source.logoID)
            {
                this.logoID = source.logoID;
                this.modifs = true;
            }
            if (this.logo != source.logo)
            {
                this.logo = source.logo;
                this.modifs = true;
            }
        }
        /// <summary>
        /// Calls metArgument first so floorPlanMediaName reflects Param1 before the mask is built.
        /// This also overwrites the Param1-backed fields on this room, and lets a FormatException
        /// from a bad date under key 6 escape.
        /// </summary>
        public TELREVEXRoomInfo copieRI(int mode)
        {
            metArgument();
            TELREVEXRoomInfo ri = new TELREVEXRoomInfo();
            ri.calendarId = this.calendarId;
            ri.id = this.id;
            ri.idBElt = this.idBElt;
            ri.name = this.name;
            // Mode 1 shows the calendar name instead of the room name when one is set; any other
            // mode keeps name.
            if ((mode == 1) && (this.calendarName != ""))
            {
                ri.name = this.calendarName;
            }
            ri.capacity = this.capacity;
            ri.nearRooms = this.nearRooms;
            ri.IWhiteboard = this.IWhiteboard;
            ri.projector = this.projector;
            ri.Screen = this.Screen;
            ri.visio = this.visio;
            ri.Computer = this.Computer;
            ri.parfs = this.parfs;
            ri.parfsNot = this.parfsNot;
            ri.description = this.description;
            ri.logoID = this.logoID;
            ri.logo = this.logo;
            ri.flags = this.flags;
            // Flags1 bits can only turn equipment on. Example: Flags1 = 5 (bits 0 and 2) sets
            // visio and IWhiteboard to true, while a clear bit leaves the copied boolean as it
            // was.
            if (getBitFromValue(this.Flags1, 0))
            {
                ri.visio = true;
            }
            if (getBitFromValue(this.Flags1, 1))
            {
                ri.projector = true;
            }
            if (getBitFromValue(this.Flags1, 2))
            {
                ri.IWhiteboard = true;
            }
            if (getBitFromValue(this.Flags1, 3))
            {
                ri.Screen = true;
            }
            if (getBitFromValue(this.Flags1, 4))
            {
                ri.Computer = true;
            }
            ri.occupancy = this.occupancy; // 21/03/2020
            if (this.floorPlanMediaName != "")
            {
                // Example: media name "plan 1.png" gives
                // "TELREVEXCloud:/Medias/videos/plan%201.png". Only spaces are escaped.
                ri.floorPlanMask = "TELREVEXCloud:\\Medias\\videos\\" + this.floorPlanMediaName;
                ri.floorPlanMask = ri.floorPlanMask.Replace('\\', '/');
                ri.floorPlanMask = ri.floorPlanMask.Replace(" ","%20");
            }
            // Example: calendarName "mail:room1" gives roomEmail "room1"; a name without the
            // prefix is used whole.
            if (this.calendarName.StartsWith("mail:"))
            {
                ri.roomEmail = this.calendarName.Substring(5);
            }
            else
            {
                ri.roomEmail = this.calendarName;
            }
            // recopie
            if ((this.bp != null) &&
                (this.bp.groups != null) &&
                (this.bp.groups.Count > 0))
            {
                // Example: groups A and B become "A,B"; with no groups the field keeps its
                // TELREVEXRoomInfo default.
                ri.bookinPolicyGroupList = string.Join(",", this.bp.groups.ToArray());
            }
            return ri;
        }
        /// <summary>
        /// numBit is a bit index: 0 tests value 1, 3 tests value 8.
        /// </summary>
        public bool getBitFromValue(int val, int numBit)
        {
            int bit = 1 << numBit;
            if ((val & bit) != 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns a new list of element-wise copies made with each event's copie, or null when
        /// tvtr is null, so the result shares no list object with tvtr.
        /// </summary>
        public List<TELREVEXRoomEvent> copyTvtr()
        {
            if (this.tvtr == null)
            {
                return null;
            }
            List<TELREVEXRoomEvent> l = new List<TELREVEXRoomEvent>();
            if (this.tvtr.Count > 0)
            {
                for (int i = 0; i < this.tvtr.Count; i++)
                {
                    l.Add(this.tvtr[i].copie());
                }
            }
            return l;
        }
        /// <summary>
        /// Resets the six Param1-backed fields first, so a key missing from Param1 leaves its field
        /// at 0, empty or 1900-01-01 rather than a stale value. Example: Param1
        /// "1,3¤2,10¤4,plan.png" gives floorID 3, floorOrder 10, floorPlanMediaId 0 and
        /// floorPlanMediaName "plan.png".
        /// </summary>
        public void metArgument()
        {
            this.floorID = 0;
            this.floorOrder = 0;
            this.floorPlanMediaId = 0;
            this.floorPlanMediaName = "";
            this.informations = "";
            this.googleWatchEventDate = new DateTime(1900, 1, 1);
            if ((this.Param1 != null) &&
                (this.Param1 != ""))
            {
                string s = getArgument(this.Param1, 1);
                if (s != "")
                {
                    // A non-numeric value leaves the field at its reset value of 0.
                    try
                    {
                        this.floorID = int.Parse(s);
                    }
                    catch
                    {
                    }
                }
                s = getArgument(this.Param1, 2);
                if (s != "")
                {
                    try
                    {
                        this.floorOrder = int.Parse(s);
                    }
                    catch
                    {
                    }
                }
                s = getArgument(this.Param1, 3);
                if (s != "")
                {
                    try
                    {
                        this.floorPlanMediaId = int.Parse(s);
                    }
                    catch
                    {
                    }
                }
                this.floorPlanMediaName = getArgument(this.Param1, 4);
                this.informations = getArgument(this.Param1, 5);
                s = getArgument(this.Param1, 6);
                // The date is parsed outside any try, so a value not in yyyy-MM-dd format throws
                // to the caller.
                if (s != "")
                {
                    CultureInfo provider = new CultureInfo("fr-FR");
                    this.googleWatchEventDate = DateTime.ParseExact(s, "yyyy-MM-dd", provider);
                }
            }
        }
        /// <summary>
        /// Scans "key,value" segments separated by '¤' and returns the value for num. It returns ""
        /// when the key is absent, source is empty or a key is not an integer. Keys must be
        /// ascending, because the scan stops at the first key greater than num. A value may contain
        /// commas, since the scan skips to the next '¤', but it cannot contain '¤'.
        /// </summary>
        public string getArgument(string source, int num)
        {
            int pos = -1;
            int previous = -1;
            int current = -1;

            try
            {
                if ((source == null) || (source == ""))
                {
                    return "";
                }
                pos = -1;
                do
                {
                    previous = pos;
                    // pos ends each pass on a '¤' (or -1 at the start), so the next comma marks
                    // the end of this segment's key.
                    pos = source.IndexOf(',', pos + 1);
                    if (pos == -1)
                    {
                        return "";
                    }
                    // Example: source "1,3¤2,10" and num 2. Key 1 is skipped up to the '¤' at
                    // index 3, the next key is 2, and with no further '¤' the rest, "10", is
                    // returned.
                    current = int.Parse(source.Substring(previous + 1, pos - (previous + 1)));
                    if (current > num)
                    {
                        return "";
                    }
                    if (current == num)
                    {
                        previous = pos;
                        pos = source.IndexOf('¤', pos + 1);
                        if (pos == -1)
                        {
                            return source.Substring(previous + 1);
                        }
                        return source.Substring(previous + 1, pos - (previous + 1));
                    }
                    previous = pos;
                    pos = source.IndexOf('¤', pos + 1);
                } while (pos != -1);
                return "";
            }
            catch
            {
            }
            return "";
        }
        /// <summary>
        /// Rebuilds Param1 from scratch in key order 1 to 6, which getArgument's ascending-key scan
        /// depends on. Zero numbers, empty strings and the 1900-01-01 date are left out, and any
        /// other key that was in Param1 is dropped.
        /// </summary>
        public void faitArgument()
        {
            this.Param1 = "";
            if (this.floorID != 0)
            {
                this.Param1 = addArgument(this.Param1, 1, this.floorID.ToString());
            }
            if (this.floorOrder != 0)
            {
                this.Param1 = addArgument(this.Param1, 2, this.floorOrder.ToString());
            }
            if (this.floorPlanMediaId != 0)
            {
                this.Param1 = addArgument(this.Param1, 3, this.floorPlanMediaId.ToString());
            }
            if (this.floorPlanMediaName != "")
            {
                this.Param1 = addArgument(this.Param1, 4, this.floorPlanMediaName);
            }
            if (this.informations != "")
            {
                this.Param1 = addArgument(this.Param1, 5, this.informations);
            }
            if (this.googleWatchEventDate != new DateTime(1900, 1, 1))
            {
                // Uses the same fr-FR culture and yyyy-MM-dd format as the ParseExact in
                // metArgument, so the date round-trips.
                CultureInfo provider = new CultureInfo("fr-FR");
                string s = this.googleWatchEventDate.ToString("yyyy-MM-dd", provider);
                this.Param1 = addArgument(this.Param1, 6, s);
            }
        }
        /// <summary>
        /// Appends one "num,arg" segment, adding the '¤' separator only when source already has
        /// content, and returns source unchanged for a null or empty arg. Example:
        /// addArgument("1,3", 2, "10") returns "1,3¤2,10". It does not sort segments or check for
        /// duplicate keys.
        /// </summary>
        public string addArgument(string source, int num, string arg)
        {
            if (source == null)
            {
                source = "";
            }
            if ((arg == null) || (arg == ""))
            {
                return source;
            }
            if (source == "")
            {
                return source + num.ToString() + "," + arg;
            }
            return source + "¤" + num.ToString() + "," + arg;
        }
    }
}
