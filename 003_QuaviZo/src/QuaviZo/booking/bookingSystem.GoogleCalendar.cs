using System;
using System.Collections.Generic;
using System.Threading;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Drive.v2;
using QuaviZo.sources;

namespace QuaviZo.booking
{
    /// <summary>
    /// The Google Calendar side of the room reading (the Exchange side is chercheEvenementsRoomE / chercheStatsE):
    /// the configuration's account (its refresh token in TELREVEXBookingElt.url, as creeEventG), the room's
    /// calendar found by the room name, its events turned into TELREVEXRoomEvents by retrieveElement.
    /// </summary>
    partial class bookingSystem
    {
        CalendarService connecteG(TELREVEXBookingElt t, out DriveService drive)
        {
            UserCredential credential = GoogleWebAuthorizationBroker.AuthorizeAsync(new ClientSecrets
            {
                ClientId = "YOUR_GOOGLE_CLIENT_ID",
                ClientSecret = "YOUR_GOOGLE_CLIENT_SECRET"
            }, new[] { CalendarService.Scope.Calendar }, "user", CancellationToken.None, new SavedDataStore(new StoredResponse(t.url))).Result;
            drive = new DriveService(new Google.Apis.Services.BaseClientService.Initializer() { HttpClientInitializer = credential, ApplicationName = "Drive API Sample" });
            return new CalendarService(new Google.Apis.Services.BaseClientService.Initializer() { HttpClientInitializer = credential, ApplicationName = "Calendar API Sample" });
        }

        /// <summary>Id of the account's calendar whose summary is the room name (kept in r.calendarId), or null.</summary>
        string calendrierG(CalendarService service, Room r)
        {
            IList<CalendarListEntry> calendars = service.CalendarList.List().Execute().Items;
            if (calendars != null)
                foreach (CalendarListEntry c in calendars)
                    if (c.Summary == r.name)
                    {
                        r.calendarId = c.Id;
                        return c.Id;
                    }
            AjouteDebug("no Google calendar named " + r.name);
            return null;
        }

        /// <summary>Every page of the calendar's events meeting [min, max); single: series as their occurrences.</summary>
        List<Event> listeG(CalendarService service, string calendarID, DateTime min, DateTime max, bool single)
        {
            List<Event> items = new List<Event>();
            EventsResource.ListRequest request = service.Events.List(calendarID);
            request.TimeMin = min;
            request.TimeMax = max;
            request.SingleEvents = single;
            do
            {
                Events page = request.Execute();
                if (page.Items != null) items.AddRange(page.Items);
                request.PageToken = page.NextPageToken;
            } while (request.PageToken != null);
            return items;
        }

        /// <summary>
        /// Reads one room from its Google calendar after applying its jobs, and saves the resulting event sets
        /// as chercheEvenementsRoomE does (the serialized events are returned only in mode 1).
        /// </summary>
        public string chercheEvenementsRoomG(TELREVEXBookingElt t, Batiment bat, Room r, bool force, int mode, List<GeneralParams> gpl)
        {
            string res = "";
            try
            {
                if (t.url == null || t.url == "") return "";
                AjouteDebug("chercheEvenements Google for config:" + t.filename + " for batiment:" + bat.name + " for room:" + r.name);
                TELREVEXBooking events = new TELREVEXBooking();
                TELREVEXBooking events2 = null;
                events.startDate = DateTime.Now.Date;
                int nD = t.nbreJours < 2 ? 2 : t.nbreJours;
                events.endDate = events.startDate.AddDays(nD);
                if (mode == 0 && t.nbreJours1 != 0)
                {
                    events2 = new TELREVEXBooking();
                    events2.startDate = events.startDate;
                    events2.endDate = t.nbreJours1 > nD ? events.startDate.AddDays(t.nbreJours1) : events.endDate;
                }
                r.nbreJour = nD;
                r.nbreJour1 = t.nbreJours1;

                DriveService drive;
                CalendarService service = connecteG(t, out drive);
                string calendarID = calendrierG(service, r);
                if (calendarID == null) return "";
                gereJobs(t.idBElt, r.name, calendarID, service, gpl);

                // events gets what starts before its end, events2 (when kept) everything
                List<string> calendarItemS = new List<string>();
                TELREVEXBooking all = events2 ?? events;
                foreach (Event e in listeG(service, calendarID, events.startDate, all.endDate, true))
                    retrieveElement(e, r, drive, events, events2, calendarItemS, events.startDate, all.endDate, events.endDate);
                r.tvtr = new List<TELREVEXRoomEvent>(all.TELREVEXRoomEvents);

                events.rlu = t.rlu;
                if (events2 != null) events2.rlu = t.rlu;
                foreach (Room room in bat.Rooms.Count > 1 ? bat.Rooms : new List<Room> { r })
                {
                    TELREVEXRoomInfo ri = room.copieRI(0);
                    events.TELREVEXRoomInfos.Add(ri);
                    if (events2 != null) events2.TELREVEXRoomInfos.Add(ri);
                }
                AjouteDebug(r.name + " !!!! chercheEvenements nbre d'events=" + r.tvtr.Count);
                if (r.tvtr.Count > 0)
                {
                    gereConfirmations(r);
                    if (events.lastModified < r.lastModified)
                    {
                        events.lastModified = r.lastModified;
                        if (events2 != null) events2.lastModified = r.lastModified;
                    }
                }
                gereSaveEvents(t, r, events, events2, force, mode);
                if (mode == 1)
                {
                    events.logo = t.logo;
                    events.flags = t.flags;
                    events.calendarNum = t.calendarNum;
                    res = events.SerializeObjectToString(events);
                }
                r.old_tvtr = r.copyTvtr();
            }
            catch (Exception e)
            {
                // as on an Exchange read error: the room waits, the error is stored and reported
                AjouteDebug("chercheEvenementsRoomG Exception: " + e.Message);
                r.lastError = DateTime.Now;
                myTELREVEXHelper.TELREVEX.telrevexEVW.RoomUpdateErrorSQL(r.id, r.lastError);
                TELREVEXBookingErrors.ajouteErreur(t.idBElt, bat.id, r.id, r.name, e.Message, 0, t.filename, bat.name);
            }
            return res;
        }

        /// <summary>The room's events of [dtStart, dtEnd) with their series kept whole, into r.tvtr; the answer is always "".</summary>
        public string chercheEvenementsRoomGRecurrence(TELREVEXBookingElt t, Room r, DateTime dtStart, DateTime dtEnd)
        {
            try
            {
                if (t.url == null || t.url == "") return "";
                DriveService drive;
                CalendarService service = connecteG(t, out drive);
                string calendarID = calendrierG(service, r);
                if (calendarID == null) return "";
                r.tvtr = new List<TELREVEXRoomEvent>();
                foreach (Event e in listeG(service, calendarID, dtStart, dtEnd, false))
                    retrieveElementAvecOccurrence(e, r, drive);
            }
            catch (Exception e)
            {
                AjouteDebug("chercheEvenementsRoomGRecurrence Exception: " + e.Message);
            }
            return "";
        }

        /// <summary>The room's events from startDate over nbJours, for statistics, into r.tvtr; the answer is always "".</summary>
        public string chercheStatsG(TELREVEXBookingElt t, Batiment bat, Room r, DateTime startDate, int nbJours)
        {
            try
            {
                if (t.url == null || t.url == "") return "";
                AjouteDebug("chercheStats Google for config:" + t.filename + " for batiment:" + bat.name + " for room:" + r.name);
                DriveService drive;
                CalendarService service = connecteG(t, out drive);
                string calendarID = calendrierG(service, r);
                r.tvtr = new List<TELREVEXRoomEvent>();
                if (calendarID == null) return "";
                DateTime end = startDate.AddDays(nbJours);
                List<string> calendarItemS = new List<string>();
                foreach (Event e in listeG(service, calendarID, startDate, end, true))
                    retrieveElement(e, r, drive, null, null, calendarItemS, startDate, end, end);
            }
            catch (Exception e)
            {
                AjouteDebug("chercheStatsG Exception: " + e.Message);
            }
            return "";
        }

        /// <summary>Job 1 (gereJobs): a "Last Minute Booking" event in the room's Google calendar from now for minutes.</summary>
        public void creeEvent(CalendarService service, string calendarID, string roomName, int minutes)
        {
            DateTime start = DateTime.Now;
            creeEvent(service, calendarID, roomName, start, start.AddMinutes(minutes), "Last Minute Booking", 0, "");
        }

        /// <summary>Job 5 (gereJobs): an event in the room's Google calendar; a colour of 0 leaves the calendar's own.</summary>
        public void creeEvent(CalendarService service, string calendarID, string roomName, DateTime startDate, DateTime endDate, string summary, int color, string description)
        {
            try
            {
                Event myEvent = new Event();
                myEvent.Summary = summary;
                myEvent.Description = description;
                myEvent.Location = roomName;
                myEvent.Start = new EventDateTime();
                myEvent.Start.DateTime = startDate;
                myEvent.End = new EventDateTime();
                myEvent.End.DateTime = endDate;
                if (color != 0) myEvent.ColorId = color.ToString();
                Event created = service.Events.Insert(myEvent, calendarID).Execute();
                AjouteDebug("creeEvent room:" + roomName + " event id=" + created.Id);
            }
            catch (Exception e)
            {
                AjouteDebug("creeEvent room:" + roomName + " Exception: " + e.Message);
            }
        }
    }
}
