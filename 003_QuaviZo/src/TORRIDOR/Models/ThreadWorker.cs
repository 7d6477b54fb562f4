using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using QuaviZo.booking;
using QuaviZo.Helper;
using QuaviZo.sources;

namespace TORRIDOR.Models
{
    /// <summary>
    /// The site's one link to the booking engine (myModel calls it): a bookingSystem loaded without its
    /// tasks on the BraraLinDir setting, with the buildings and rooms of each configuration. The grid reads
    /// the room files the running engine writes (misc\booking\&lt;room id&gt;.xml); bookings made or deleted
    /// here go to the room's calendar system through the engine, which then rewrites the room's file.
    /// </summary>
    public class ThreadWorker
    {
        static ThreadWorker instance;
        static readonly object verrou = new object();

        internal bookingSystem bs;
        public helper myTELREVEXHelper;
        string bookingDir;

        /// <summary>Made on first use, and again while the database could not be read.</summary>
        public static ThreadWorker Instance
        {
            get
            {
                lock (verrou)
                {
                    if (instance == null || instance.bs.p == null)
                        instance = new ThreadWorker(ConfigurationManager.AppSettings["BraraLinDir"]);
                    return instance;
                }
            }
        }

        ThreadWorker(string dir)
        {
            bookingDir = dir + "\\misc\\booking";
            bs = new bookingSystem(dir, dir + "\\CCF", 1);
            myTELREVEXHelper = bs.myTELREVEXHelper;
            if (bs.p != null)
                foreach (TELREVEXBookingElt t in bs.p.TELREVEXBookingElts)
                    t.Batiments = myTELREVEXHelper.TELREVEX.telrevexEVW.getBatimentSQL(t.idBElt, 0);
        }

        List<TELREVEXBookingElt> elts
        {
            get { return bs.p != null ? bs.p.TELREVEXBookingElts : new List<TELREVEXBookingElt>(); }
        }

        /// <summary>"ID:&lt;configuration id&gt;" to the configuration's name.</summary>
        public string getBookingFilenameFromID(string name)
        {
            TELREVEXBookingElt t = getTELREVEXBookingElt(everyWhereDatabase.BraraLinEveryWhereDatabase.myIntParse(name.Substring(3)));
            return t != null ? t.filename : name;
        }

        public TELREVEXBookingElt getTELREVEXBookingElt(int id)
        {
            return elts.Find(t => t.idBElt == id);
        }

        /// <summary>The configuration called name with the events of the rooms of its building selectedBatiment.</summary>
        public RDV loadDatas(string name, int selectedBatiment, string path)
        {
            TELREVEXBookingElt t = elts.Find(e => e.filename == name);
            if (t == null)
                return null;
            RDV rdv = new RDV { Be = t, batiment = selectedBatiment, bookingFileName = name, path = bookingDir, b = new TELREVEXBooking() };
            rdv.lastModified = new DateTime(1900, 1, 1);
            if (t.Batiments != null && selectedBatiment < t.Batiments.Count && t.Batiments[selectedBatiment].Rooms != null)
                foreach (Room r in t.Batiments[selectedBatiment].Rooms)
                {
                    string f = bookingDir + "\\" + r.id + ".xml";
                    TELREVEXBooking b = File.Exists(f) ? new TELREVEXBooking().load(f) : null;
                    if (b == null)
                        continue;
                    rdv.b.TELREVEXRoomEvents.AddRange(b.TELREVEXRoomEvents);
                    RDVFile rf = new RDVFile { filename = f, lastModified = File.GetLastWriteTime(f) };
                    rdv.rdfFiles.Add(rf);
                    if (rf.lastModified > rdv.lastModified)
                        rdv.lastModified = rf.lastModified;
                }
            rdv.lastUpdate = rdv.lastModified.ToString("dd/MM/yyyy HH:mm:ss");
            return rdv;
        }

        /// <summary>"true" when a room file of the building changed after lastModified.</summary>
        public string checkModif(string filename, int selectedBatiment, string path, DateTime lastModified)
        {
            RDV rdv = loadDatas(filename, selectedBatiment, path);
            return rdv != null && rdv.lastModified > lastModified ? "true" : "false";
        }

        bool trouve(int roomId, ref TELREVEXBookingElt t, ref Batiment bat, ref Room r)
        {
            foreach (TELREVEXBookingElt e in elts)
                if (e.Batiments != null)
                    foreach (Batiment b in e.Batiments)
                        if (b.Rooms != null && b.Rooms.Exists(x => x.id == roomId))
                            return bs.getTELREVEXBookingElt(e.idBElt, b.id, roomId, ref t, ref bat, ref r);
            return false;
        }

        public Room getRoomFromRoomID(int id)
        {
            TELREVEXBookingElt t = null; Batiment bat = null; Room r = null;
            trouve(id, ref t, ref bat, ref r);
            return r;
        }

        /// <summary>The room with the events of its file (misc\booking\&lt;id&gt;.xml, or &lt;id&gt;_full.xml when full).</summary>
        Room chargeRoom(int roomId, bool full)
        {
            Room r = getRoomFromRoomID(roomId);
            if (r == null)
                return null;
            string f = bookingDir + "\\" + roomId + "_full.xml";
            if (!full || !File.Exists(f))
                f = bookingDir + "\\" + roomId + ".xml";
            TELREVEXBooking b = File.Exists(f) ? new TELREVEXBooking().load(f) : null;
            r.tvtr = b != null ? b.TELREVEXRoomEvents : new List<TELREVEXRoomEvent>();
            return r;
        }

        public Room getAppointments(int roomId)
        {
            lock (verrou)
                return chargeRoom(roomId, false);
        }

        /// <summary>The room's events over [dtStart, dtEnd): series kept whole where its calendar system gives them (Google), else its full file.</summary>
        public Room getAppointmentsAvecRecurrence(int roomId, DateTime dtStart, DateTime dtEnd, string localPath)
        {
            lock (verrou)
            {
                Room r = chargeRoom(roomId, true);
                TELREVEXBookingElt t = r != null ? getTELREVEXBookingElt(r.idBElt) : null;
                if (t != null)
                    bs.chercheEvenementsRoomAvecRecurrence(t, r, dtStart, dtEnd);
                return r;
            }
        }

        /// <summary>The room's events (r.tvtr) as the calendar page's appointments.</summary>
        public void getDatasAvecRecurrence(Room r, bool modeAsso, bool modeAdmin, string email)
        {
            List<Appointment> l = new List<Appointment>();
            for (int i = 0; i < r.tvtr.Count; i++)
            {
                TELREVEXRoomEvent e = r.tvtr[i];
                l.Add(new Appointment
                {
                    AppointmentId = i + 1,
                    Text = e.name,
                    StartDate = e.startTime,
                    EndDate = e.endTime,
                    description = e.description,
                    RecurrenceRule = e.recurrence,
                    RecurrenceException = e.exception,
                    RoomId = r.id,
                    AppointmentRealId = e.idEvent
                });
            }
            r.appointments = l;
        }

        /// <summary>
        /// Creates (empty appID) or rewrites the booking in the room's calendar system, then has the engine
        /// reread the room into its file. Answers the event's id, "" when the calendar system refused it.
        /// doit false asks nothing of the calendar system.
        /// </summary>
        public string verifieEvent(int id, DateTime startDate, DateTime endDate, string mytext, string description, string appID, string recurrence, string exception, string recurringEventId, int color, bool doit)
        {
            lock (verrou)
            {
                TELREVEXBookingElt t = null; Batiment bat = null; Room r = null;
                if (!doit || !trouve(id, ref t, ref bat, ref r))
                    return "";
                string debugMess = "";
                string res = bs.creeEvent(t, bat, r, appID, startDate, endDate, mytext, description, recurrence, exception, recurringEventId, color, ref debugMess);
                bs.chercheEvenementsRoom(t, bat, r, true, 1, null, false);
                return res;
            }
        }

        public string deleteEvent(int id, string appID)
        {
            lock (verrou)
            {
                TELREVEXBookingElt t = null; Batiment bat = null; Room r = null;
                if (!trouve(id, ref t, ref bat, ref r))
                    return "";
                string debugMess = "";
                string res = bs.deleteEvent(t, bat, r, appID, ref debugMess);
                bs.chercheEvenementsRoom(t, bat, r, true, 1, null, false);
                return res;
            }
        }

        public string createSBOMeeting(TELREVEXBookingElt curSite, string user, string password, ref string error)
        {
            return bs.createSBOMeeting(curSite, user, password, ref error);
        }

        /// <summary>Minutes a booking made at dt can last (up to an hour): until the room's next event, 0 when dt is taken.</summary>
        public int getDureeNouvelEvenement(Room r, ref DateTime dt)
        {
            int minutes = 60;
            foreach (TELREVEXRoomEvent e in r.tvtr)
            {
                if (e.startTime <= dt && e.endTime > dt)
                    return 0;
                if (e.startTime > dt && (e.startTime - dt).TotalMinutes < minutes)
                    minutes = (int)(e.startTime - dt).TotalMinutes;
            }
            return minutes;
        }
    }
}
