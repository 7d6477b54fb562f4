/*
 * Works with Google Calendar and Google Drive for the room booking screen. It runs queued jobs
 * that create, lengthen, end or delete calendar events, downloads Drive attachments to a local
 * cache, turns Calendar events into TELREVEXRoomEvent entries for a Room or a booking, and decides
 * when a room must be reloaded. gereJobs is the entry point for jobs: it keeps each GeneralParams
 * entry whose config id and room name match, then dispatches on a numeric status to modifieEvent,
 * endEvent, deleteEvent or creeEvent. retrieveElement and retrieveElementAvecOccurrence share the
 * same date, status and participant handling, and retrieveElement reaches Drive through
 * downloadFileMain and downloadFile. Most methods catch their exceptions and report them through
 * AjouteDebug instead of throwing.
 */
using Microsoft.Exchange.WebServices.Data;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.Services;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Drive.v2;
using QuaviZo.sources;

namespace QuaviZo.booking
{
    /// <summary>
    /// classe principale de calcul du programme de l'écran connecté la réservation. 
    /// </summary>
    partial class bookingSystem
    {

        // pour gérer les jobs de l'utilisateur
        // Un job peut être par exemple
        // le temps supplémentaire d'une réunion 
        // le raccourcissement de la durée d'une réunion
        // la création d'un event de l'agent de réservation Last Minute Booking
        // la creation d'un event avec Start et End defini
        // et les jobStatus
        // [job:121:Salle de délibération:2:ef3tq9m761vckgb0jgqp0rtu1k:60]
        // 0 nothing
        // 1 to add a Last Minute Booking event
        // 2 to add 60 minute for appointment ID=xxxx
        // 3 to end event now for appointment ID=xxxx
        // 4 to delete event now for appointment ID=xxxx

        // completé en septembre 2021 pour les autres jobs
        // 1:CreateMinuteEvent:roomName:30  time duration
        // 2:AddMinuteEvent:roomName:eventID:60 time duration
        // 3:EndEvent:roomName:eventID
        // 4:DeleteEvent:roomName:eventID

        /// <summary>
        /// mis à jour le event avec début (inchangé) et min ou arrondi
        /// modeSpecialPost: 
        /// si mis à jour faire passer la durée à 0 à 5 minutes, ou la fin avant le début, effacer le event !
        /// </summary>
        /// <param name="service"></param>
        /// <param name="calendarID"></param>
        /// <param name="eventID"></param>
        /// <param name="min"></param>
        /// <param name="arrondi"></param>
        public void modifieEvent(CalendarService service, string calendarID, string eventID, int min, int arrondi = 0)
        {
            // Reads the event and moves its end by min minutes, where a negative value shortens
            // it. If arrondi is set, it rounds the new end up to a multiple of arrondi minutes,
            // then writes the event back with seconds cleared. The start is never changed.
            // Failures from the Get, Update or Delete calls are caught and logged, so callers such
            // as gereJobs get no signal of success or failure.
            try
            {
                if (p.modeDebug == true)
                {
                    AjouteDebug("try to modify event for calendarID=" + calendarID + " eventId=" + eventID + " duration=" + min + " min arrondi=" + arrondi);
                }

                // The full event is fetched first because Calendar's Update replaces the whole
                // resource. Every field not edited here is therefore sent back exactly as it was
                // read.
                EventsResource.GetRequest getEventRequest = service.Events.Get(calendarID, eventID);
                Google.Apis.Calendar.v3.Data.Event eventobject = getEventRequest.Execute();
                if (eventobject == null)
                {
                    AjouteDebug("There is no event stored in the calendar with that id");
                }
                else
                {
                    // All-day events carry only End.Date and leave End.DateTime null, so they
                    // return here without any request.
                    if (eventobject.End.DateTime == null)
                    {
                        // on ne veux pas ajouter à un event qui n'a pas heure de fin !
                        return;
                    }
                    // Example: an end of 10:47 with min = 30 gives dt = 11:17 before any rounding.
                    DateTime dt = (DateTime)eventobject.End.DateTime;
                    dt = dt.AddMinutes(min);

                    // ajout le 26/03/2024
                    DateTime dt1 = dt;


                    // With arrondi at 0, dt1 keeps the computed end. Any other value rounds the
                    // minute up to the next multiple, and a minute already on a multiple stays
                    // where it is.
                    if (arrondi != 0)
                    {
                        // The value 15 is handled with explicit quarter ranges. For example, 11:17
                        // becomes 11:30, 11:45 stays 11:45, and 11:50 moves to 12:00 through the
                        // AddHours step below.
                        if (arrondi == 15)
                        {
                            if (dt.Minute == 0)
                            {
                                dt1 = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, 0, 0);
                            }
                            if (dt.Minute > 0 && dt.Minute <= 15)
                            {
                                dt1 = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, 15, 0);
                            }
                            if (dt.Minute > 15 && dt.Minute <= 30)
                            {
                                dt1 = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, 30, 0);
                            }
                            if (dt.Minute > 30 && dt.Minute <= 45)
                            {
                                dt1 = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, 45, 0);
                            }
                            if (dt.Minute > 45)
                            {
                                // AddHours on the full DateTime carries into the next day, month
                                // or year. A bare Hour + 1 would fail to build a DateTime at
                                // 23:xx.
                                dt = dt.AddHours(1);
                                dt1 = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, 0, 0);
                            }
                        }
                        else
                        {
                            // Integer ceiling: with arrondi 10 and minute 17, (17 + 9) / 10 * 10 =
                            // 20. With minute 55 the result is 60, which the next block turns into
                            // minute 0 of the following hour.
                            int min1 = (dt.Minute + arrondi - 1) / arrondi * arrondi;
                            if (min1 >= 60)
                            {
                                dt = dt.AddHours(1);
                                min1 -= 60;
                            }
                            dt1 = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, min1, 0);

                        }
                    }


                    // Rebuilding the end from its parts drops seconds and sub-second ticks in
                    // every case, including when arrondi is 0 and dt1 still holds the unrounded
                    // value.
                    eventobject.End.DateTime = new DateTime(dt1.Year, dt1.Month, dt1.Day, dt1.Hour, dt1.Minute, 0);
                    // attention update fait passer la durée à 0 à 5 minutes
                    if (p.modeSpecialPost == true)
                    {
                        // Example of the 300-second rule: a start of 10:00 with a new end of 10:04
                        // gives 240 seconds. An end of 09:57 gives -180, which the sign flip turns
                        // into 180. Both are at most 300, so the event is deleted. Start.DateTime
                        // is cast directly, so an event without a start time throws here and ends
                        // in the catch.
                        DateTime dt2 = (DateTime)eventobject.End.DateTime;
                        dt1 = (DateTime)eventobject.Start.DateTime;
                        TimeSpan ts = dt2.Subtract(dt1);
                        int diffsec = (int)ts.TotalSeconds;
                        if (diffsec < 0)
                        {
                            diffsec = -diffsec;
                        }

                        if (diffsec <= 300)
                        {
                            // on efface !
                            service.Events.Delete(calendarID, eventID).Execute();
                        }
                        else
                        {
                            EventsResource.UpdateRequest updateRequest = service.Events.Update(eventobject, calendarID, eventID);
                            Google.Apis.Calendar.v3.Data.Event eventUpdated = updateRequest.Execute();
                        }
                    }
                    else
                    {
                        // Without modeSpecialPost no duration check is made, so the update is sent
                        // whatever the gap between the start and the new end.
                        EventsResource.UpdateRequest updateRequest = service.Events.Update(eventobject, calendarID, eventID);
                        Google.Apis.Calendar.v3.Data.Event eventUpdated = updateRequest.Execute();
                    }
                }
            }
            catch (Exception e)
            {
                AjouteDebug("creeEvent Exception: " + e.Message);
            }
        }

        /// <summary>
        /// finalise l'event à la date en cours
        /// </summary>
        /// <param name="service"></param>
        /// <param name="calendarID"></param>
        /// <param name="eventID"></param>
        public void endEvent(CalendarService service, string calendarID, string eventID)
        {
            // Cuts the event short so that it ends at the previous whole minute; the start stays
            // unchanged. Only events with a timed end are touched, and all-day events pass through
            // without any request. Like modifieEvent, it fetches the whole event, edits
            // End.DateTime and sends it back. Under modeSpecialPost it deletes the event instead
            // when five minutes or less of it remain.
            try
            {
                if (p.modeDebug == true)
                {
                    AjouteDebug("try to end event for calendarID=" + calendarID + " eventId=" + eventID);
                }

                EventsResource.GetRequest getEventRequest = service.Events.Get(calendarID, eventID);
                Google.Apis.Calendar.v3.Data.Event eventobject = getEventRequest.Execute();
                if (eventobject == null)
                {
                    AjouteDebug("There is no event stored in the calendar with that id");
                }
                else
                {
                    if (eventobject.End.DateTime != null)
                    {
                        DateTime dt = DateTime.Now;
                        // Example: at 10:37:42 the end becomes 10:36:00 once the seconds are
                        // dropped below, so the new end always lies at least a minute in the past.
                        dt = dt.AddMinutes(-1);     // en serie !

                        // event sur une minute!
                        if (eventobject.Start.DateTime > dt)
                        {
                            // An event that has not started, or started within the last minute,
                            // would otherwise get an end before its start. Clamping to the start
                            // gives a zero-length event instead.
                            dt = (DateTime)eventobject.Start.DateTime;
                        }
                        eventobject.End.DateTime = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, 0);

                        // attention update fait passer la durée à 0 à 5 minutes
                        if (p.modeSpecialPost == true)
                        {
                            // Same 300-second rule as modifieEvent. With a start of 10:00 and a
                            // current time of 10:03, the end becomes 10:02, which is 120 seconds
                            // after the start, so the event is deleted rather than kept at two
                            // minutes.
                            DateTime dt2 = (DateTime)eventobject.End.DateTime;
                            dt = (DateTime)eventobject.Start.DateTime;
                            TimeSpan ts = dt2.Subtract(dt);
                            int diffsec = (int)ts.TotalSeconds;
                            if (diffsec < 0)
                            {
                                diffsec = -diffsec;
                            }
                            if (diffsec <= 300)
                            {
                                // on efface !
                                service.Events.Delete(calendarID, eventID).Execute();
                            }
                            else
                            {
                                EventsResource.UpdateRequest updateRequest = service.Events.Update(eventobject, calendarID, eventID);
                                Google.Apis.Calendar.v3.Data.Event eventUpdated = updateRequest.Execute();
                            }
                        }
                        else
                        {
                            EventsResource.UpdateRequest updateRequest = service.Events.Update(eventobject, calendarID, eventID);
                            Google.Apis.Calendar.v3.Data.Event eventUpdated = updateRequest.Execute();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AjouteDebug("endEvent Exception: " + e.Message);
            }
        }


        /// <summary>
        /// efface le event
        /// </summary>
        /// <param name="service"></param>
        /// <param name="calendarID"></param>
        /// <param name="eventID"></param>
        public void deleteEvent(CalendarService service, string calendarID, string eventID)
        {
            // Sends the delete in one request without reading the event first; anything Execute
            // throws is logged by the catch. The string Execute returns is sorted into three log
            // outcomes: null, non-empty (logged as an error), and empty (logged as success only in
            // debug mode).
            try
            {
                if (p.modeDebug == true)
                {
                    AjouteDebug("try to delete event for calendarID=" + calendarID + " eventId=" + eventID);
                }

                // je l'efface
                String err = service.Events.Delete(calendarID, eventID).Execute();

                if (err == null)
                {
                    AjouteDebug("Delete return null");
                }
                else
                {
                    if (err != "")
                    {
                        AjouteDebug("must be an error=" + err);
                    }
                    else
                    {
                        if (p.modeDebug == true)
                        {
                            AjouteDebug("succeeded");
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                AjouteDebug("creeEvent Exception: " + e.Message);
            }

        }


        /// <summary>
        /// verifie s'il y a des jobs à faire sur le calendrier
        /// </summary>
        /// <param name="idBElt"></param>
        /// <param name="roomName"></param>
        /// <param name="calendarID"></param>
        /// <param name="service"></param>
        /// <param name="gpl"></param>
        public void gereJobs(int idBElt, String roomName, String calendarID, CalendarService service, List<GeneralParams> gpl)
        {
            // Runs every job in gpl that targets this display and room. command1 must parse to
            // idBElt, and command2 must equal roomName exactly, including case. command3 selects
            // the action, and command4 to command6 carry its arguments, whose meaning depends on
            // the action. Jobs run in list order. The list is only read here: no job is removed or
            // marked as done.
            if (gpl == null)
            {
                AjouteDebug("gereJobs: NULL");
            }
            else
            {
                AjouteDebug("gereJobs: NOT NULL" + gpl.Count);
            }

            try
            {
                // A null or empty list returns at once; the null case has already been logged
                // above.
                if (gpl == null || gpl.Count == 0)
                {
                    return;
                }
                for (int i = 0; i < gpl.Count; i++)
                {
                    GeneralParams jobToDo = gpl[i];
                    if (jobToDo != null)
                    {
                        // A command1 that is missing or not an integer leaves configID at 0, so
                        // such a job only matches when idBElt is also 0.
                        int configID = 0;
                        try
                        {
                            configID = int.Parse(jobToDo.command1);
                        }
                        catch { }
                        if (p.modeDebug == true)
                        {
                            AjouteDebug("configID: " + configID + " idBElt:" + idBElt);
                        }

                        if (configID == idBElt)
                        {
                            // même  récupérateur ID
                            if (p.modeDebug == true)
                            {
                                AjouteDebug("same configID roomName=" + roomName + " compare to " + jobToDo.command2);
                            }
                            // on vérifie la salle
                            if (jobToDo.command2 == roomName)
                            {
                                // on continue
                                if (p.modeDebug == true)
                                {
                                    AjouteDebug("same roomName");
                                }
                                //on regarde si il y a un job 
                                if (p.modeDebug == true)
                                {
                                    AjouteDebug("com=: " + jobToDo.command3);
                                }

                                // Status defaults to 0 when command3 cannot be parsed. Both 0 and
                                // any value outside 1 to 6 fall through the switch and do nothing.
                                int status = 0;
                                try
                                {
                                    status = int.Parse(jobToDo.command3);
                                }
                                catch { }
                                // This inner try wraps a single job. A failure such as a badly
                                // formatted date in case 5 is logged, and the loop moves on to the
                                // next job.
                                try
                                {

                                    switch (status)
                                    {
                                        case 1:
                                            {
                                                AjouteDebug1("room:" + roomName + " must add a Last Minute Booking event");

                                                // Case 1 layout: command4 is the duration in
                                                // minutes, 60 when missing or not numeric. The event
                                                // is created through creeEvent with the room name
                                                // from command2, which equals roomName by the check
                                                // above.
                                                int iDuration = 60;
                                                try
                                                {
                                                    iDuration = int.Parse(jobToDo.command4);
                                                }
                                                catch { }

                                                creeEvent(service, calendarID, jobToDo.command2, iDuration);
                                                break;
                                            }

                                        case 2:
                                            {
                                                AjouteDebug1("room:" + roomName + " must add " + jobToDo.command5 + " minutes for appointment ID=" + jobToDo.command4);

                                                // completé le 17 septembre 2021

                                                int iDuration = 60;
                                                // Case 2 layout: command4 is the event id and
                                                // command5 the minutes to add, 60 when unparsable.
                                                // No rounding is passed, so modifieEvent keeps
                                                // arrondi at its default of 0.
                                                try
                                                {
                                                    iDuration = int.Parse(jobToDo.command5);
                                                }
                                                catch { }

                                                modifieEvent(service, calendarID, jobToDo.command4, iDuration);
                                                break;
                                            }
                                        case 3:
                                            {
                                                // Cases 3 and 4 need only the event id in command4;
                                                // the action itself is done by endEvent or
                                                // deleteEvent.
                                                AjouteDebug1("room:" + roomName + " must end event ID=" + jobToDo.command4);

                                                endEvent(service, calendarID, jobToDo.command4);
                                                break;
                                            }
                                        case 4:
                                            {
                                                AjouteDebug1("room:" + roomName + " must delete event ID=" + jobToDo.command4);

                                                deleteEvent(service, calendarID, jobToDo.command4);
                                                break;
                                            }
                                        case 5:
                                            {
                                                // Case 5 layout: command4 and command5 hold the
                                                // start and end as day/month/year hour:minute, and
                                                // command6 holds the summary and description joined
                                                // by '¤'. The slashes are quoted, so they match a
                                                // literal '/' whatever the culture's date separator.
                                                // Any other layout, such as a value with seconds
                                                // appended, makes ParseExact throw, and the catch
                                                // below then skips the job.
                                                System.Globalization.CultureInfo provider;
                                                provider = new System.Globalization.CultureInfo("fr-FR");
                                                System.DateTime parsedStartDate = DateTime.ParseExact(jobToDo.command4, "dd'/'MM'/'yyyy HH:mm", provider);
                                                System.DateTime parsedEndDate = DateTime.ParseExact(jobToDo.command5, "dd'/'MM'/'yyyy HH:mm", provider);

                                                // reformate les strings
                                                String summary = "";
                                                String description1 = "";
                                                // reformate les strings
                                                int loc = jobToDo.command6.IndexOf('¤');
                                                // The text is split at the first '¤' only:
                                                // "Réunion¤Point budget" gives the summary "Réunion"
                                                // and the description "Point budget". A text with no
                                                // '¤' becomes the summary, and the description stays
                                                // empty. A null command6 throws at IndexOf after
                                                // both dates have parsed, and the job is skipped.
                                                if (loc != -1)
                                                {
                                                    String end = jobToDo.command6.Substring(loc + 1);
                                                    description1 = end;
                                                    String begin = jobToDo.command6.Substring(0, loc);
                                                    summary = begin;
                                                }
                                                else
                                                {
                                                    summary = jobToDo.command6;
                                                }


                                                // This creeEvent overload receives an explicit start
                                                // and end instead of a duration. The log line after
                                                // it is written only if the call returns.
                                                creeEvent(service, calendarID, jobToDo.command2, parsedStartDate, parsedEndDate, summary, 0, description1);
                                                AjouteDebug1("room:" + roomName + " must create a full event: startDate=" + jobToDo.command4 + " enddate=" + jobToDo.command5 + " name=" + summary);

                                                break;
                                            }
                                        case 6:
                                            {
                                                // Case 6 is case 2 plus rounding: command6 is the
                                                // arrondi passed to modifieEvent. An unparsable
                                                // command6 leaves it at 0, which gives exactly the
                                                // case 2 behaviour.
                                                AjouteDebug1("room:" + roomName + " must add " + jobToDo.command5 + " minutes for appointment ID=" + jobToDo.command4 + " arrondi=" + jobToDo.command6);

                                                // completé le 17 septembre 2021

                                                int iDuration = 60;
                                                try
                                                {
                                                    iDuration = int.Parse(jobToDo.command5);
                                                }
                                                catch { }

                                                int arrondi = 0;
                                                try
                                                {
                                                    arrondi = int.Parse(jobToDo.command6);
                                                }
                                                catch { }

                                                modifieEvent(service, calendarID, jobToDo.command4, iDuration, arrondi);
                                                break;
                                            }
                                    }
                                }
                                catch (System.Exception e)
                                {
                                    if (e.Message != null)
                                    {
                                        AjouteDebug("gereJobs error1: " + e.Message);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                if (e.Message != null)
                {
                    AjouteDebug("gereJobs error: " + e.Message);
                }
            }
        }

        /// <summary>
        /// télécharge en local un fichier du google Drive
        /// </summary>
        /// <param name="_service"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        public String downloadFileMain(DriveService _service, Google.Apis.Drive.v2.Data.File file)
        {
            // Maps a Drive file to a cache file named after its Drive id plus the extension of its
            // original name. It downloads the file only when the cached copy is missing or its
            // timestamp differs, and returns the TELREVEXCloud:Medias path for that same file. A
            // null file, or a failure before destfilename is assigned, returns an empty string.
            string sourcefilename = "";
            string destfilename = "";

            try
            {
                if (file != null)
                {
                    // on télécharge le fichier en local
                    String titre = file.OriginalFilename;
                    String extended = System.IO.Path.GetExtension(titre);
                    // Example: id abc with original name plan.pdf gives
                    // ...\misc\temp\googleDrive\abc.pdf locally and
                    // TELREVEXCloud:Medias/misc/temp/googleDrive/abc.pdf as the return value. An
                    // original name without an extension gives names with none.
                    sourcefilename = myTELREVEXHelper.TELREVEX.BraraLinDir + @"\misc\temp\googleDrive\" + file.Id + System.IO.Path.GetExtension(titre);
                    destfilename = @"TELREVEXCloud:Medias/misc/temp/googleDrive/" + file.Id + System.IO.Path.GetExtension(titre);
                    AjouteDebug("downloadFileMain must download " + sourcefilename + " to " + destfilename);
                    bool reload = true;
                    // The Drive modification date acts as a version marker. It is stamped onto the
                    // local file after each download, so a matching last-write time later means
                    // the cached copy is current. When Drive supplies no date, the file is
                    // downloaded on every call.
                    DateTime? myLastModified = file.ModifiedDate;
                    if (myLastModified != null)
                    {
                        // Both conditions are required: the file must exist, and its timestamp
                        // must match exactly. A cached copy touched locally gets a new write time
                        // and is downloaded again.
                        if ((System.IO.File.Exists(sourcefilename) == true) && (System.IO.File.GetLastWriteTime(sourcefilename) == myLastModified))
                        {
                            reload = false;
                            AjouteDebug("downloadFileMain same date, do not download");
                        }
                    }

                    if (reload == true)
                    {
                        myTELREVEXHelper.creeTousDirectory(sourcefilename);
                        downloadFile(_service, file, sourcefilename);
                        if (myLastModified != null)
                        {
                            // downloadFile logs and returns false without writing when it fails.
                            // Checking existence here keeps SetLastWriteTime from throwing on a
                            // file that was never created.
                            if (System.IO.File.Exists(sourcefilename) == true)
                            {
                                System.IO.File.SetLastWriteTime(sourcefilename, (DateTime)myLastModified);
                            }
                        }
                    }
                }
            }
            catch (System.Exception except)
            {
                AjouteDebug("downloadFileMain Exception: " + except.Message);
            }

            // destfilename is filled before the download starts, and the boolean from downloadFile
            // is not checked. Callers therefore get the path for any non-null file whose path was
            // built, whether or not the bytes were actually written.
            return destfilename;
        }

        /// <summary>
        /// télécharge un fichier à partir du Google Drive
        /// </summary>
        /// <param name="_service"></param>
        /// <param name="_fileResource"></param>
        /// <param name="_saveTo"></param>
        /// <returns></returns>
        public bool downloadFile(DriveService _service, Google.Apis.Drive.v2.Data.File _fileResource, string _saveTo)
        {
            // Reads the whole file into memory through the DriveService's own HttpClient and
            // writes it to _saveTo, replacing any existing file. A file without a DownloadUrl
            // returns false without sending a request. _fileResource must not be null, since it is
            // read outside the try.
            if (!String.IsNullOrEmpty(_fileResource.DownloadUrl))
            {
                try
                {
                    // .Result blocks the calling thread until the download completes. A failure
                    // arrives wrapped in an AggregateException, and its message is what gets
                    // logged.
                    var x = _service.HttpClient.GetByteArrayAsync(_fileResource.DownloadUrl);
                    byte[] arrBytes = x.Result;
                    // WriteAllBytes creates or overwrites the file, but its folder must already
                    // exist, which is why downloadFileMain prepares the path first.
                    System.IO.File.WriteAllBytes(_saveTo, arrBytes);
                    AjouteDebug("downloadFile: ok");
                    return true;
                }
                catch (Exception e)
                {
                    AjouteDebug("downloadFile: an error occurred: " + e.Message);
                    return false;
                }
            }
            else
            {
                // The file doesn't have any content stored on Drive.
                AjouteDebug("downloadFile: The file doesn't have any content stored on Drive.");
                return false;
            }
        }

        /// <summary>
        /// pour recupérer les fichiers de google drive
        /// </summary>
        /// <param name="service"></param>
        /// <param name="search"></param>
        /// <returns></returns>
        public List<Google.Apis.Drive.v2.Data.File> GetFiles(DriveService service, string search)
        {
            // Collects every Drive file matching the query in search, requesting up to 1000 per
            // page and following NextPageToken until it is null. A null search lists files without
            // a filter. On an exception the files gathered so far are still returned, so the
            // caller cannot tell a partial list from a complete one.
            List<Google.Apis.Drive.v2.Data.File> files = new List<Google.Apis.Drive.v2.Data.File>();
            try
            {

                FilesResource.ListRequest List = service.Files.List();
                List.MaxResults = (1000);
                if (search != null)
                {
                    List.Q = search;
                }
                Google.Apis.Drive.v2.Data.FileList filelist = List.Execute();

                // The loop also stops at a page whose Items is null, even when a further page
                // token was requested.
                while (filelist.Items != null)
                {
                    foreach (Google.Apis.Drive.v2.Data.File file in filelist.Items)
                    {
                        files.Add(file);
                    }
                    if (filelist.NextPageToken == null) break;
                    List.PageToken = filelist.NextPageToken;
                    filelist = List.Execute();
                }

            }
            catch (System.Exception e)
            {
                AjouteDebug("Google GetFiles error=" + e.Message);
            }

            return files;
        }

        // calcule si un événement est dans la plage à affecher
        // pour récupérer les données de google
        /// <summary>
        /// traite un élément du calendrier
        /// </summary>
        /// <param name="res"></param>
        /// <param name="r"></param>
        /// <param name="service1"></param>
        /// <param name="b"></param>
        /// <param name="b1"></param>
        /// <param name="calendarItemS"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="endTime1"></param>
        void retrieveElement(Google.Apis.Calendar.v3.Data.Event res, Room r, DriveService service1, TELREVEXBooking b, TELREVEXBooking b1, List<String> calendarItemS, DateTime startTime, DateTime endTime, DateTime endTime1)
        {

            // Converts one calendar event into a TELREVEXRoomEvent for room r if it overlaps the window
            // from startTime to endTime. It skips duplicates already present in calendarItemS.
            // When b is given, it downloads up to three attachments for events that start before
            // endTime1.
            try
            {
                AjouteDebug("retrieveElement");
                AjouteDebug(" res.Summary=" + res.Summary);

                string thisItem;
                // r.lastModified ends up as the latest Updated stamp among all events passed in
                // for the room, including cancelled and out-of-window ones, because this step runs
                // before any filtering.
                if (res.Updated != null)
                {
                    DateTime date1 = (DateTime)res.Updated;
                    if (r.lastModified < date1)
                    {
                        r.lastModified = date1;
                    }
                }

                DateTime myDate;
                // An all-day event gives only a date string, which Convert.ToDateTime reads as
                // midnight of that day, with no zone conversion. An event missing both the
                // date-time and the date form is skipped.
                if (res.Start.DateTime == null)
                {
                    if (res.Start.Date == null)
                    {
                        AjouteDebug(" for " + res.Summary + " Start.DateTime and Date are null! Forget it");
                        return;
                    }
                    else
                    {
                        myDate = System.Convert.ToDateTime(res.Start.Date);
                    }
                }
                else
                {
                    // ToLocalTime brings timed starts and ends into the machine's local zone,
                    // where the window and DateTime.Now comparisons below are made.
                    myDate = (DateTime)res.Start.DateTime;
                    myDate = myDate.ToLocalTime();
                }
                DateTime myDate1;
                if (res.End.DateTime == null)
                {
                    if (res.End.Date == null)
                    {
                        AjouteDebug(" for " + res.Summary + " End.DateTime and Date are null! Forget it");
                        return;
                    }
                    else
                    {
                        myDate1 = System.Convert.ToDateTime(res.End.Date);
                    }
                }
                else
                {
                    myDate1 = (DateTime)res.End.DateTime;
                    myDate1 = myDate1.ToLocalTime();
                }

                // A null Status skips the event entirely, and any status text containing cancelled
                // skips it as well.
                if (res.Status != null)
                {
                    if (res.Status.Contains("cancelled") == false)
                    {
                        // est-ce hors plage ?
                        int see = 0;

                        // Events ending at or before startTime, or starting at or after endTime,
                        // are out, so merely touching an edge does not count. Example: with a
                        // window of 08:00 to 20:00, an event from 07:00 to 08:00 is dropped, while
                        // one from 19:59 to 21:00 is kept.
                        if (myDate1 <= startTime || myDate >= endTime)
                        {
                            see = 0;
                        }
                        else
                        {
                            // consider current time
                            if (currentDay == true)
                            {
                                // With currentDay set, only events running at this instant are
                                // kept, with both bounds included. Otherwise, every event that
                                // overlaps the window is kept.
                                if (myDate <= DateTime.Now && DateTime.Now <= myDate1)
                                {
                                    see = 1;
                                }
                                else
                                {
                                    see = 0;
                                }
                            }
                            else
                            {
                                if (myDate < startTime && myDate1 < startTime)
                                {
                                    see = 0;
                                }
                                else
                                {
                                    see = 1;
                                }
                            }
                        }
                        if (see == 1)
                        {
                            // thisItem is the identity used for duplicate detection. It joins the
                            // summary, description, location, both times, the creator name and the
                            // participants with spaces, leaving out missing parts. Two events that
                            // agree on all of these count as the same even when their Ids differ.
                            thisItem = res.Summary;
                            if (res.Description != null)
                            {
                                thisItem += " " + res.Description;
                            }
                            if (res.Location != null)
                            {
                                thisItem += " " + res.Location;
                            }
                            thisItem += " " + myDate.ToString("yyyy-MM-dd HH:mm:ss");
                            thisItem += " " + myDate1.ToString("yyyy-MM-dd HH:mm:ss");

                            String myName = "";
                            if (res.Creator != null && res.Creator.DisplayName != null)
                            {
                                thisItem += " " + res.Creator.DisplayName;
                                myName = res.Creator.DisplayName;
                            }
                            string ThisParticipants = "";
                            // Each attendee is named by display name, or by email when it has
                            // none. Empty names and the creator's own display name are left out,
                            // and the rest are joined with ';'. Example: creator A with attendees
                            // A, B and C gives B;C.
                            if (res.Attendees != null && res.Attendees.Count > 0)
                            {
                                foreach (Google.Apis.Calendar.v3.Data.EventAttendee participant in res.Attendees)
                                {
                                    string thisp = "";

                                    if (participant.DisplayName != null)
                                    {
                                        thisp = participant.DisplayName;
                                    }
                                    else
                                    {
                                        thisp = participant.Email;
                                    }

                                    if (thisp != null && thisp != "" && thisp != myName)
                                    {
                                        if (ThisParticipants != null && ThisParticipants != "")
                                        {
                                            ThisParticipants += ";";
                                        }

                                        ThisParticipants += thisp;
                                    }
                                }
                            }
                            if (ThisParticipants != null)
                            {
                                thisItem += " " + ThisParticipants;
                            }

                            // si  b == null et b1 == null place dans r.tvtr ==> liste des éveements de la semaine
                            // sinon, on cree la liste des events du jour et on ajoute 

                            // retrouve le pjs

                            var attachment1 = "";
                            var attachment2 = "";
                            var attachment3 = "";
                            // Attachments are fetched only when b is given and the event starts
                            // before endTime1, and at most the first three are used. All three
                            // share one try, so an error fetching the second keeps the first
                            // result and leaves the second and third empty.
                            if (b != null)
                            {
                                try
                                {
                                    {
                                        // Uniquement pour les fichiers demandés aujourd'huis ?
                                        // on recupère 3 fichiers
                                        if (res.Attachments != null && res.Attachments.Count > 0 && myDate < endTime1)
                                        {
                                            {
                                                if (res.Attachments.Count > 0)
                                                {
                                                    // Files.Get fetches the Drive metadata for the
                                                    // attachment's FileId. downloadFileMain needs its
                                                    // id, original name, modification date and
                                                    // DownloadUrl.
                                                    attachment1 = downloadFileMain(service1, service1.Files.Get(res.Attachments[0].FileId).Execute());
                                                }
                                                if (res.Attachments.Count > 1)
                                                {
                                                    attachment2 = downloadFileMain(service1, service1.Files.Get(res.Attachments[1].FileId).Execute());
                                                }
                                                if (res.Attachments.Count > 2)
                                                {
                                                    attachment3 = downloadFileMain(service1, service1.Files.Get(res.Attachments[2].FileId).Execute());
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (System.Exception e)
                                {
                                    AjouteDebug("Attachments Exception: " + e.Message);
                                }
                            }

                            var recurrence = "";
                            // Only the first recurrence line is kept, as it stands;
                            // retrieveElementAvecOccurrence reads every line and strips the
                            // prefixes.
                            if (res.Recurrence != null && res.Recurrence.Count > 0)
                            {
                                recurrence = res.Recurrence[0];
                            }

                            // if same element, don't write it
                            bool same = false;
                            // calendarItemS belongs to the caller and grows with each accepted
                            // event, so it removes duplicates across every call that shares the
                            // same list. The check is a linear scan with an exact string
                            // comparison.
                            if (calendarItemS.Count > 0)
                            {
                                for (int j = 0; j < calendarItemS.Count; j++)
                                {
                                    if (calendarItemS[j] == thisItem)
                                    {
                                        if (p.modeDebug == true)
                                        {
                                            AjouteDebug("same event detected");
                                        }

                                        same = true;
                                        break;
                                    }
                                }
                            }

                            if (same == false)
                            {
                                calendarItemS.Add(thisItem);

                                TELREVEXRoomEvent tvde = new TELREVEXRoomEvent();
                                if (res.Summary != null)
                                {
                                    tvde.name = res.Summary;
                                }
                                if (res.Description != null)
                                {
                                    tvde.description = res.Description;
                                }
                                tvde.room_name = r.name;
                                if (res.Location != null)
                                {
                                    tvde.location = res.Location;
                                }
                                tvde.start_time = myDate.ToString("yyyy-MM-dd HH:mm:ss");
                                tvde.end_time = myDate1.ToString("yyyy-MM-dd HH:mm:ss");
                                tvde.startTime = myDate;
                                tvde.endTime = myDate1;
                                tvde.idEvent = res.Id;
                                tvde.author = myName;
                                tvde.id = r.id;
                                tvde.participants = ThisParticipants;
                                tvde.attachment1 = attachment1;
                                tvde.attachment2 = attachment2;
                                tvde.attachment3 = attachment3;
                                tvde.recurrence = recurrence;
                                if (res.ColorId != null)
                                {
                                    tvde.colorID = res.ColorId;
                                }

                                // With neither booking given, the event goes to the room's list
                                // r.tvtr. Otherwise it goes to b only when it starts before
                                // endTime1, and to b1 whenever b1 is given. The same
                                // TELREVEXRoomEvent object lands in both lists, so a change made
                                // through one is visible through the other. On this path b must be
                                // non-null for any event starting before endTime1.
                                if (b == null && b1 == null)
                                {
                                    // informations TELREVEXRoomEvent de la semaine: un jour préciser
                                    r.tvtr.Add(tvde);
                                }
                                else
                                {
                                    if (myDate < endTime1)
                                    {
                                        // informations TELREVEXBooking de aujourd'hui
                                        b.TELREVEXRoomEvents.Add(tvde);
                                    }
                                    if (b1 != null)
                                    {
                                        // informations TELREVEXRoPom de doit pour le display
                                        b1.TELREVEXRoomEvents.Add(tvde);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (p.modeDebug == true)
                        {
                            AjouteDebug("event cancelled!");
                        }
                    }
                }
                else
                {
                    AjouteDebug("status=null");
                }


            }
            catch (System.Exception e)
            {
                AjouteDebug("error retrieveElement:" + e.Message.ToString());
            }
        }

        /// <summary>
        /// Variant of retrieveElement that adds every non-cancelled event to r.tvtr with no time
        /// window, no duplicate check and no attachment download. It keeps the recurrence details
        /// instead: the RRULE and EXRULE bodies, and the id of the parent series when the event is
        /// an instance of one.
        /// </summary>
        void retrieveElementAvecOccurrence(Google.Apis.Calendar.v3.Data.Event res, Room r, DriveService service1)
        {

            try
            {
                string thisItem;
                if (res.Updated != null)
                {
                    DateTime date1 = (DateTime)res.Updated;
                    if (r.lastModified < date1)
                    {
                        r.lastModified = date1;
                    }
                }

                DateTime myDate;
                if (res.Start.DateTime == null)
                {
                    if (res.Start.Date == null)
                    {
                        AjouteDebug(" for " + res.Summary + " Start.DateTime and Date are null! Forget it");
                        return;
                    }
                    else
                    {
                        myDate = System.Convert.ToDateTime(res.Start.Date);
                    }
                }
                else
                {
                    myDate = (DateTime)res.Start.DateTime;
                    myDate = myDate.ToLocalTime();
                }
                DateTime myDate1;
                if (res.End.DateTime == null)
                {
                    if (res.End.Date == null)
                    {
                        AjouteDebug(" for " + res.Summary + " End.DateTime and Date are null! Forget it");
                        return;
                    }
                    else
                    {
                        myDate1 = System.Convert.ToDateTime(res.End.Date);
                    }
                }
                else
                {
                    myDate1 = (DateTime)res.End.DateTime;
                    myDate1 = myDate1.ToLocalTime();
                }

                if (res.Status != null)
                {
                    String myStatus = res.Status;

                    AjouteDebug(" res.Status=" + res.Status);
                    if (myStatus.Contains("cancelled") == false)
                    {
                        AjouteDebug(" res.Summary=" + res.Summary);

                        // pas de "see" events annulés ou avant le jour même
                        thisItem = res.Summary;
                        if (res.Description != null)
                        {
                            thisItem += " " + res.Description;
                        }
                        if (res.Location != null)
                        {
                            thisItem += " " + res.Location;
                        }
                        thisItem += " " + myDate.ToString("yyyy-MM-dd HH:mm:ss");
                        thisItem += " " + myDate1.ToString("yyyy-MM-dd HH:mm:ss");
                        String myName = "";
                        if (res.Creator != null && res.Creator.DisplayName != null)
                        {
                            thisItem += " " + res.Creator.DisplayName;
                            myName = res.Creator.DisplayName;
                        }
                        string ThisParticipants = "";
                        if (res.Attendees != null && res.Attendees.Count > 0)
                        {
                            foreach (Google.Apis.Calendar.v3.Data.EventAttendee participant in res.Attendees)
                            {
                                string thisp = "";

                                if (participant.DisplayName != null)
                                {
                                    thisp = participant.DisplayName;
                                }
                                else
                                {
                                    thisp = participant.Email;
                                }

                                if (thisp != null && thisp != "" && thisp != myName)
                                {
                                    if (ThisParticipants != null && ThisParticipants != "")
                                    {
                                        ThisParticipants += ";";
                                    }

                                    ThisParticipants += thisp;
                                }
                            }
                        }
                        if (ThisParticipants != null)
                        {
                            thisItem += " " + ThisParticipants;
                        }

                        // Attachments are not fetched in this variant, so all three stay empty
                        // strings in the stored event.
                        var attachment1 = "";
                        var attachment2 = "";
                        var attachment3 = "";

                        var recurrence = "";
                        var exception = "";
                        var recurringEventId = "";
                        if (res.Recurrence != null && res.Recurrence.Count > 0)
                        {

                            // Lines are scanned in order and their prefix is removed, so
                            // RRULE:FREQ=WEEKLY;BYDAY=MO is stored as FREQ=WEEKLY;BYDAY=MO. When
                            // several RRULE or EXRULE lines exist, the last of each kind wins.
                            // Other lines, such as EXDATE or RDATE, are only logged.
                            for (int i = 0; i < res.Recurrence.Count; i++)
                            {
                                AjouteDebug("recurrence[" + i + "]=" + res.Recurrence[i]);

                                if (res.Recurrence[i].StartsWith("RRULE:"))
                                {
                                    recurrence = res.Recurrence[i];
                                    recurrence = recurrence.Replace("RRULE:","");
                                }
                                else if (res.Recurrence[i].StartsWith("EXRULE:"))
                                {
                                    exception = res.Recurrence[i];
                                    exception = exception.Replace("EXRULE:", "");
                                }
                            }
                        }

                        // RecurringEventId is filled on an instance of a recurring series and
                        // points to that series. For any other event, recurringEventId stays
                        // empty.
                        if (res.RecurringEventId != null && res.RecurringEventId != "")
                        {
                            recurringEventId = res.RecurringEventId;
                        }

                        TELREVEXRoomEvent tvde = new TELREVEXRoomEvent();
                        if (res.Summary != null)
                        {
                            tvde.name = res.Summary;
                        }
                        if (res.Description != null)
                        {
                            tvde.description = res.Description;
                        }
                        tvde.room_name = r.name;
                        if (res.Location != null)
                        {
                            tvde.location = res.Location;
                        }
                        tvde.start_time = myDate.ToString("yyyy-MM-dd HH:mm:ss");
                        tvde.end_time = myDate1.ToString("yyyy-MM-dd HH:mm:ss");
                        tvde.startTime = myDate;
                        tvde.endTime = myDate1;
                        tvde.idEvent = res.Id;
                        tvde.author = myName;
                        tvde.id = r.id;
                        tvde.participants = ThisParticipants;
                        tvde.attachment1 = attachment1;
                        tvde.attachment2 = attachment2;
                        tvde.attachment3 = attachment3;
                        tvde.recurrence = recurrence;
                        tvde.exception = exception;
                        tvde.recurringEventId = recurringEventId;
                        
                        AjouteDebug("recurrence=" + recurrence);

                        if (res.ColorId != null)
                        {
                            tvde.colorID = res.ColorId;
                        }

                        // The event is appended without comparing it to entries already in r.tvtr,
                        // so each call adds one entry per non-cancelled event.
                        r.tvtr.Add(tvde);
                    }
                    else
                    {
                        if (p.modeDebug == true)
                        {
                            AjouteDebug("event cancelled!");
                        }
                    }
                }
                else
                {
                    AjouteDebug("status=null");
                }


            }
            catch (System.Exception e)
            {
                AjouteDebug("error retrieveElement:" + e.Message.ToString());
            }
        }

        /// <summary>
        /// Sert à verifier s'il y a des notifications à recevoir.
        /// si c'est le cas lastloaded est mis à 0
        /// </summary>
        /// <param name="t"></param>
        /// <param name="bat"></param>
        /// <param name="r"></param>
        /// <returns></returns>
        public bool verifieNotificationsG(TELREVEXBookingElt t, Batiment bat, Room r)
        {
            // Decides whether room r must be reloaded. When it must, the method sets r.change to 1
            // and returns true. thisD is read once, so every test below uses the same instant.
            // seconds is the minimum number of minutes that must have passed since r.lastEWSDate:
            // 1 by default, or 15 when googleWatchEvent is 2 and its date lies more than 12 hours
            // after now.
            int seconds = 1;
            DateTime thisD = System.DateTime.Now;

            // les salles du type doNot sont toujours à jour
            if (r.calendarName == "doNot")
            {
                // je ne liste pas cette salle
                return false;
            }

            // A watch signal is acted on once it is more than a second old. The flag and its date
            // are cleared before returning, so the same signal cannot trigger a second reload. A
            // signal less than a second old falls through to the timing checks below.
            if (r.googleWatchSignal == true)
            {
                AjouteDebug("verifieNotificationsG for room " + r.name + " googleWatchEventSignal=true!");
                var x3 = thisD.Subtract(r.googleWatchSignalDate);
                if (x3.TotalSeconds > 1)
                {
                    AjouteDebug("---> change=1 for room " + r.name);
                    r.googleWatchSignal = false;
                    r.googleWatchSignalDate = new DateTime(1900, 1, 1);
                    r.change = 1;
                    return true;
                }
            }

            // 17 nov 2021 changement: si google a transmis une notification, on veut la gérer même si c'est plusieurs minutes après
            // sauf date plus vieille que 12heures
            if (r.googleWatchEvent == 2)
            {
                // ajouté le 15/02/2024 car plus nécessaire

                var x1 = r.googleWatchEventDate.Subtract(thisD);
                // x1 is googleWatchEventDate minus now, so it is negative for any past date. Every
                // date up to 12 hours ahead is reset to the 1900 default, and only a later date
                // raises the threshold to 15.
                if (x1.TotalHours <= 12)
                {
                    r.googleWatchEvent = 0;
                    r.googleWatchEventDate = new DateTime(1900, 1, 1);
                    AjouteDebug("verifieNotificationsG for room " + r.name + " googleWatchEventDate too old! ");
                }
                else
                {
                    seconds = 15;
                }
            }

            // Example: an r.lastEWSDate 90 seconds ago gives 1.5 minutes, which is at least the
            // default of 1, so the room is flagged. With the threshold at 15, the room waits until
            // 15 minutes have passed. r.lastEWSDate is only read here, so the method keeps
            // returning true until that date is advanced somewhere else.
            var x4 = thisD.Subtract(r.lastEWSDate);
            // note bizarre in VS 2022 : "if (x4.TotalSeconds > 60 * 5 * 2)"  renvoie .TotalSeconds toujours égal à .TotalMinutes*60
            // --> Modifié le 31/03/2023 passer à une minute
            if (x4.TotalMinutes >= seconds)
            {
                // met le change à 1
                // ecrit que la salle a changé
                AjouteDebug("verifieNotificationsG for room " + r.name + " ts.TotalMinutes=" + (int)x4.TotalMinutes + " minutes=" + seconds);
                r.change = 1;

                return true;
            }

            return false;

        }
    }
}
