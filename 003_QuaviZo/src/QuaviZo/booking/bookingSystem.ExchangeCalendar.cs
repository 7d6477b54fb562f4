/*
 * Reads and writes room calendars on Exchange through the EWS managed API. It loads a room's
 * calendar configuration into a booking policy, fetches a room's appointments into TELREVEXBooking
 * packages, decides when a room must be polled again, creates, updates and hard-deletes
 * appointments, and caches attachments on disk under an MD5-derived name. The fetch and stats
 * methods copy URL, credentials and day counts from the site element onto the Room before calling
 * getAppointmentsForRoom, so the Room carries state between calls (tvtr, old_tvtr, bp, myService).
 * createSBOMeeting separately gets Azure AD tokens and creates UCWA applications, reusing the
 * cached sbo session for up to 30 minutes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Security;

using System.Security.Cryptography.X509Certificates;

using System.IdentityModel.Tokens;


using System.Globalization;
using System.Security.Cryptography;
using System.Web;
using System.IO;

using Microsoft.Exchange.WebServices.Data;
using Microsoft.IdentityModel.Clients.ActiveDirectory;

using QuaviZo.sources;
using QuaviZo.Helper;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

using System.Data.SqlServerCe;

using System.Data.SqlClient;

using UcwaSfboConsole.UcwaSfbo;
using UcwaSfboConsole.UcwaSfbo.UcwaApplications;



namespace QuaviZo.booking
{
    partial class bookingSystem
    {

        /// <summary>
        /// Binds the "Calendar" user configuration of the room's mailbox and copies its booking
        /// settings into r.bp. A roomBookinPolicy is created only when a BookInPolicyLegDN entry
        /// resolves in the directory. Any exception is logged and swallowed, so the room can be
        /// left with a partly filled policy.
        /// </summary>
        public void ShowCalendarConfig(ExchangeService service, Room r)
        {
            try
            {
                string sCalendarName = r.calendarName;
                // A "mail:" prefix is stripped, so "mail:" followed by an SMTP address leaves just
                // the address for the folder id below.
                if (sCalendarName.StartsWith("mail:"))
                {
                    sCalendarName = sCalendarName.Substring(5);
                }


                AjouteDebug("ShowCalendarConfig calendar Name=" + sCalendarName);


                // Giving a mailbox address with the well-known Calendar folder targets that
                // mailbox's calendar rather than the connected account's own.
                FolderId fc = new FolderId(WellKnownFolderName.Calendar, sCalendarName);
                UserConfiguration configurationProperties = UserConfiguration.Bind(service, "Calendar", fc, UserConfigurationProperties.Id |
                                                                                    UserConfigurationProperties.BinaryData |
                                                                                    UserConfigurationProperties.Dictionary |
                                                                                    UserConfigurationProperties.XmlData); // force binding to load all properties


                if (configurationProperties == null)
                {
                    return;
                }


                object outValue = null;

                if (configurationProperties.Dictionary.TryGetValue("BookInPolicyLegDN", out outValue))
                {

                    // The cast expects a string array; any other stored type throws into the catch
                    // before any setting below is read.
                    string[] s = (string[])outValue;
                    int count = s.Length;

                    for (int i = 0; i < count; i++)
                    {
                        // Each entry is resolved against the directory only. Only the first
                        // match's mailbox address is kept, and entries with no match are skipped.
                        NameResolutionCollection collection = service.ResolveName(s[i], ResolveNameSearchLocation.DirectoryOnly, false);
                        if (collection != null && collection.Count > 0)
                        {
                            // The policy is created lazily on the first resolved entry, so r.bp
                            // stays null when nothing resolves.
                            if (r.bp == null)
                                r.bp = new roomBookinPolicy();
                            r.bp.groups.Add(collection[0].Mailbox.Address.ToString());
                        }
                    }



                    }



                    // This block sits outside the BookInPolicyLegDN branch. It runs whenever r.bp
                    // is non-null, which includes a policy left from earlier.
                    // chercheEvenementsRoomE and chercheStatsE reset r.bp to null before fetching.
                    if (r.bp != null)
                    {
                        object outValue2 = null;
                    object outValue1 = null;
                    object outValue00 = null;



                    // Each key is optional. A missing key keeps the policy's current value. A
                    // value of another type throws and skips the remaining keys.
                    if (configurationProperties.Dictionary.TryGetValue("MaximumDurationInMinutes", out outValue00))
                        {
                        r.bp.MaximumDurationInMinutes = (int)outValue00;
                        }


                        if (configurationProperties.Dictionary.TryGetValue("BookingWindowInDays", out outValue1))
                        {
                        r.bp.BookingWindowInDays = (int)outValue1;
                        }


                        if (configurationProperties.Dictionary.TryGetValue("ForwardRequestsToDelegates", out outValue2))
                        {
                        r.bp.ForwardRequestsToDelegates = (bool)outValue2;

                        }







                    object outValue20 = null;
                    if (configurationProperties.Dictionary.TryGetValue("AutomateProcessing", out outValue20))
                    {
                        r.bp.AutomateProcessing = (int)outValue20;
                    }



                    object outValue40 = null;
                    if (configurationProperties.Dictionary.TryGetValue("AllBookInPolicy", out outValue40))
                    {

                        r.bp.AllBookInPolicy = (bool)outValue40;

                    }








                }






            }
            catch (System.Exception e2)
            {
                // Failures end here, so a bind error leaves r.bp as it was and is reported only in
                // the debug log.
                AjouteDebug("ShowCalendarConfig catch error=" + e2.Message);

            }

        }



        /// <summary>
        /// Returns the lowercase hex MD5 digest of the string's ASCII bytes, always 32 characters
        /// for 16 digest bytes. Returns "" if hashing throws.
        /// </summary>
        public string computeMD5(string name)
        {
            try
            {
                string reshash = "";
                MD5CryptoServiceProvider codec = new MD5CryptoServiceProvider();


                byte[] messageBytes = UTF8Encoding.ASCII.GetBytes(name);

                byte[] hashmessage = codec.ComputeHash(messageBytes);
                foreach (byte b in hashmessage)
                {
                    // "x2" writes each byte as two lowercase hex digits, e.g. byte 10 becomes
                    // "0a", so the result has a fixed length.
                    reshash += b.ToString("x2");
                }
                return reshash;

            }
            catch
            {

            }
            return "";


        }








        /// <summary>
        /// Saves an EWS file attachment under BraraLinDir\misc\booking\files and returns the
        /// matching "TELREVEXCloud:Medias/..." path. The file name is the MD5 of the attachment Id
        /// plus the original extension. A null attachment returns "". The returned path is set
        /// before the download, so a failed load still returns it.
        /// </summary>
        public string downloadFileExchange(FileAttachment fileAttachment)
        {
            string fileName = "";
            string fileName2 = "";

            try
            {
                if (fileAttachment != null)
                {
                    // Load the file attachment into a file.

                    string shortName = fileAttachment.Name;
                    // Hashing the attachment Id gives a path-safe name that stays the same across
                    // polls, so the cache check below finds the earlier copy.
                    string md5 = computeMD5(fileAttachment.Id);
                    fileName = myTELREVEXHelper.TELREVEX.BraraLinDir + "\\misc\\booking\\files\\" + md5 + Path.GetExtension(shortName);
                    fileName2 = "TELREVEXCloud:Medias/misc/booking/files/" + md5 + Path.GetExtension(shortName);
                    AjouteDebug("downloadFileExchange must download " + fileName + " to " + fileName2);
                    bool downLoad = true;
                    DateTime lastModified = fileAttachment.LastModifiedTime;
                    // The download is skipped when the local file's write time equals the
                    // attachment's LastModifiedTime.
                    if (System.IO.File.Exists(fileName))
                    {
                        System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileName);
                        if(fileInfo.LastWriteTime==lastModified)
                        {
                            downLoad = false;
                            AjouteDebug("downloadFileMain same date, do not download");

                        }

                    }
                    if (downLoad)
                    {
                        myTELREVEXHelper.creeTousDirectory(fileName);
                        fileAttachment.Load(fileName);
                        if (System.IO.File.Exists(fileName))
                        {
                            System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileName);
                            // Stamping the write time with the attachment's modification time is
                            // what lets the check above recognise an unchanged attachment on the
                            // next call.
                            fileInfo.LastWriteTime = lastModified;
                        }
                    }

                }
            }
            catch (System.Exception e)
            {
                AjouteDebug("downloadFileExchange Exception: " + e.Message);

            }
            return fileName2;

        }



        /// <summary>
        /// Fetches one room's appointments and builds booking packages from them. events spans
        /// midnight today plus nD days. events2 exists only in mode 0 with nbreJours1 set and spans
        /// the longer window. Both are passed to gereSaveEvents. Only mode 1 returns a serialized
        /// string; otherwise the result is "". Fetch errors are stored on the room and in
        /// TELREVEXBookingErrors, and exceptions are logged.
        /// </summary>
        public string chercheEvenementsRoomE(TELREVEXBookingElt t, Batiment bat, Room r, bool force, int mode, List<GeneralParams> gpl, bool modeStats)
        {
            Boolean bErr;
            string res = "";
            int nbre = 0;

            try
            {

                AjouteDebug("chercheEvenements Exchange for config0:" + t.filename + " for batiment:" + bat.name + " for room:" + r.name);


                // Without an Office 365 token, password credentials are needed. It returns early
                // only when all four password fields are empty, or all four are null.
                if (t.office365Token == 0)
                {
                    if (t.password == "" && t.cryptedPassword == "" && r.password == "" && r.cryptedPassword == "")
                        return "";
                   

                    if (t.password == null && t.cryptedPassword == null && r.password == null && r.cryptedPassword == null)
                        return "";
                }




                // A calendar name of "doNot" excludes the room; verifieNotificationsE makes the
                // same check.
                if (r.calendarName == "doNot")
                {
                    return "";
                }



                // Bit 4 of the site flags is stored on the room as r.bookinPolicy below.
                Boolean bpm = getBitFromValue(t.flags, 4);


                AjouteDebug("chercheEvenements Exchange for config:" + t.filename + " for batiment:" + bat.name + " for room:" + r.name);


               List<string> attachementList = new List<string>();
                TELREVEXBooking events = new TELREVEXBooking();

                TELREVEXBooking events2 = null;


          
                DateTime dt = DateTime.Now;
                events.startDate = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
                // Windows shorter than two days are raised to two. For example, nbreJours 0 gives
                // midnight today to midnight two days later.
                int nD = t.nbreJours;
                if (nD < 2)
                    nD = 2;


                events.endDate = events.startDate.AddDays(nD);

                // Example: nbreJours 3 and nbreJours1 10 give events ending at +3 days and events2
                // at +10. With nbreJours1 2, which is not above nD, events2 keeps the +3 end.
                if (mode == 0 && t.nbreJours1!=0)
                {
                    events2 = new TELREVEXBooking();

                    events2.startDate = events.startDate;


                    events2.endDate = events.endDate;

                    if(t.nbreJours1!=0 && t.nbreJours1>nD)
                       events2.endDate = events.startDate.AddDays(t.nbreJours1);

                }
                else
                {
                    events2 = null;
                }






                Boolean parfus = false;
                // A non-empty Exchange 2007 URL wins and puts the room in 2007 mode. creeEventE
                // and deleteEventE use that mode to pick the ExchangeVersion. It is only set to
                // true here.
                if (t.exchange2007URL != null && t.exchange2007URL != "")
                {
                    r.url = t.exchange2007URL;
                    r.exchange2007Mode = true;
                }
                else
                {
                    r.url = t.exchange2010URL;
                }


                // Room-level user and password override the site values. Empty room values fall
                // back to the site's.
                if (r.user == "")
                    r.user = t.user;

                if (r.password == "" && r.cryptedPassword == "")
                {
                    r.password = t.password;
                    r.cryptedPassword = t.cryptedPassword;
                }




                // r.nbreJour is clamped to 2 the same way as nD. It sets the cutoff for events
                // further down.
                r.nbreJour = t.nbreJours;
                r.nbreJour1 = t.nbreJours1;

                if (r.nbreJour < 2)
                    r.nbreJour = 2;

                // parfsMonCul is set to true when either parfs flag is set, and it is never
                // cleared here.
                if (r.parfs || r.parfsNot)
                    parfus = true;

                if (parfus)
                    r.parfsMonCul = true;

                r.bookinPolicy = bpm;


                // tvtr and bp are reset so getAppointmentsForRoom fills a fresh list and policy
                // rather than appending to the previous poll.
                r.tvtr = new List<TELREVEXRoomEvent>();
                r.bp = null;


                string debugMess ="";
                string error = "";
                // A true result means the fetch failed, with details in debugMess. chercheStatsE
                // passes its own start date instead of this fixed early one.
                bErr = getAppointmentsForRoom(t,r, bat, gpl, new DateTime(1900, 1, 1), modeStats, ref error, ref debugMess);
                if(bErr)
                {
                    r.lastError = DateTime.Now;
                    r.closeConnection();

                    myTELREVEXHelper.TELREVEX.telrevexEVW.RoomUpdateErrorSQL(r.id, r.lastError);
                    TELREVEXBookingErrors.ajouteErreur(t.idBElt, bat.id, r.id, r.name, debugMess, 0, t.filename, bat.name);
                }








                events.rlu = t.rlu;
                if (events2 != null)
                    events2.rlu = t.rlu;

                // When the building has several rooms, each package lists every room's info;
                // otherwise only this room. Both packages share the same info objects.
                if (bat.Rooms.Count > 1)
                {
                    for (int i = 0; i < bat.Rooms.Count; i++)
                    {
                        TELREVEXRoomInfo ri = bat.Rooms[i].copieRI(0);
                        events.TELREVEXRoomInfos.Add(ri);
                        if (events2 != null)
                            events2.TELREVEXRoomInfos.Add(ri);
                    }
                }
                else
                {
                    TELREVEXRoomInfo ri = r.copieRI(0);
                    events.TELREVEXRoomInfos.Add(ri);
                    if (events2 != null)
                        events2.TELREVEXRoomInfos.Add(ri);
                }








                if (!bErr)
                {
                    AjouteDebug(r.name + " !!!! chercheEvenements nbre d'events=" + r.tvtr.Count);
                    r.AjouteDebug(r.name + " !!!! chercheEvenements nbre d'events=" + r.tvtr.Count);

                    if (r.tvtr.Count > 0)
                    {

                        // Confirmations are handled only when the room returned events.
                        gereConfirmations(r);                        

                        // The packages' lastModified is raised to the room's when the room's is
                        // newer, never lowered.
                        if (events.lastModified < r.lastModified)
                        {
                            events.lastModified = r.lastModified;
                            if (events2 != null)
                                events2.lastModified = r.lastModified;
                        }


                        // Cutoff is midnight today plus r.nbreJour days. For example, with
                        // nbreJour 2, an event starting at 23:00 tomorrow goes into events, and
                        // one starting the day after does not. events2 receives every fetched
                        // event.
                        dt = DateTime.Now;
                        dt = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
                        dt = dt.AddDays(r.nbreJour);
                        for (int k = 0; k < r.tvtr.Count; k++)
                        {
                            {
                                if (r.tvtr[k].startTime < dt)
                                    events.TELREVEXRoomEvents.Add(r.tvtr[k]);

                                if (events2 != null)
                                    events2.TELREVEXRoomEvents.Add(r.tvtr[k]);

                            }

                        }


                    }


                    // Runs on every successful fetch, including one with no events, so empty
                    // packages are saved too.
                    gereSaveEvents(t, r, events, events2, force, mode);



                    // Counts only events in the short window; used in the closing log line.
                    nbre = events.TELREVEXRoomEvents.Count;
                    // Mode 1 adds the site's logo, flags and calendar number and returns the
                    // serialized events package instead of "".
                    if (mode == 1)
                    {
                        events.logo = t.logo;
                        events.flags = t.flags;
                        events.calendarNum = t.calendarNum;



                        res = events.SerializeObjectToString(events);

                    }

                    // The snapshot is taken only after a successful fetch, so after an error the
                    // previous old_tvtr is kept.
                    r.old_tvtr = r.copyTvtr();


                }
                else
                {
                    AjouteDebug(r.name + " chercheEvenements error! nbre d'events=" + r.tvtr.Count);

                }

            }
            catch (System.Exception e)
            {
                AjouteDebug("chercheEvenements Exception: " + e.Message);

            }
            AjouteDebug("fin de chercheEvenements nombre d'events:" + nbre);

            if (p.modeDebug)
                AjouteDebug("");
            return res;
        }




        /// <summary>
        /// Loads appointments for statistics from startDate over nbJours, with stats mode on and no
        /// general parameters. It sets up the room like chercheEvenementsRoomE but only checks the
        /// site's password fields. It always returns "". The fetched events are left in r.tvtr, and
        /// nbre stays 0 in its log.
        /// </summary>
        public string chercheStatsE(TELREVEXBookingElt t, Batiment bat, Room r, DateTime startDate, int nbJours)
        {
            Boolean bErr;
            string res = "";
            int nbre = 0;

            try
            {

                if (t.office365Token == 0)
                {
                    if (t.password == "" && t.cryptedPassword == "")
                        return "";
                    if (t.password == null && t.cryptedPassword == null)
                        return "";
                }




                AjouteDebug("chercheStats Exchange for config:" + t.filename + " for batiment:" + bat.name + " for room:" + r.name);
                

                List<string> attachementList = new List<string>();



                r.tvtr = new List<TELREVEXRoomEvent>();
                r.bp = null;

                if (t.exchange2007URL != null && t.exchange2007URL != "")
                {
                    r.url = t.exchange2007URL;
                    r.exchange2007Mode = true;
                }
                else
                {
                    r.url = t.exchange2010URL;
                }


                if (r.user == "")
                    r.user = t.user;

                if (r.password == "" && r.cryptedPassword == "")
                {
                    r.password = t.password;
                    r.cryptedPassword = t.cryptedPassword;
                }


                // Unlike chercheEvenementsRoomE, the day count is not clamped to a minimum of two.
                r.nbreJour = nbJours;



                string debugMess = "";
                string error = "";


                bErr = getAppointmentsForRoom(t,r, bat, null, startDate, true, ref error, ref debugMess);





            }
            catch (System.Exception e)
            {
                AjouteDebug("chercheEvenements Exception: " + e.Message);

            }
            AjouteDebug("fin de chercheEvenements nombre d'events:" + nbre);

            if (p.modeDebug)
                AjouteDebug("");
            return res;
        }










        /// <summary>
        /// Decides whether a room is due for a refresh. It returns true and sets r.change to 1 once
        /// the minutes since r.lastEWSDate reach a threshold. The threshold is 1 minute without
        /// notifications, 5 while notifications are enabled but not active, and 60 while they are
        /// active and recent. It drops to 0, after closing the connection, once the last
        /// notification is 32 or more minutes old.
        /// </summary>
        public Boolean verifieNotificationsE(TELREVEXBookingElt t, Batiment bat, Room r)
        {
            int checkMinutes = 1;
            DateTime dt2 = DateTime.Now;

            if (r.calendarName == "doNot")
            {
                return false;
            }




            if (r.notifications)
            {
                if (!r.stateNotify)
                { 
                    checkMinutes = 5;
                }
                else
                {

                    // Example: last notification 40 minutes ago means close and threshold 0, so it
                    // returns true at once. At 10 minutes ago the threshold is 60, so it returns
                    // true only if the last EWS read is at least an hour old.
                    TimeSpan ts = dt2.Subtract(r.lastChangeNotify);
                    if (ts.TotalMinutes >= 32)
                    {
                        r.closeConnection();
                        checkMinutes = 0;
                        AjouteDebug("verifieNotificationsE for room " + r.name + " lastChangeNotify too old! " + r.lastChangeNotify.ToShortDateString() + " " + r.lastChangeNotify.ToShortTimeString()); 
                    }   
                    else
                        checkMinutes = 60;
                }
            }




         


            TimeSpan ts2 = dt2.Subtract(r.lastEWSDate);
            if (ts2.TotalMinutes >= checkMinutes)
            {
                AjouteDebug("verifieNotificationsE for room " + r.name + " ts.TotalMinutes=" + (int)ts2.TotalMinutes + " minutes=" + checkMinutes);
                r.change = 1;

                return true;
            }

            return false;

        }
      


        /// <summary>
        /// Creates an appointment when appID is null or empty, or overwrites the one with that id.
        /// Returns the new or existing id. Any failure returns "", with exception messages appended
        /// to debugMess. A new ExchangeService is built on the room for each call.
        /// </summary>
        public string creeEventE(TELREVEXBookingElt Be, Batiment bat, Room r, string appID, DateTime startDate, DateTime endDate, string mytext, string description, ref string debugMess)
        {
            string resm = "";



            try
            {
                AjouteDebug("creeEventE" + mytext + " room=" + r.name);

                string calendarName = r.calendarName;

                // Both settings are process-wide on ServicePointManager, so they affect every HTTP
                // connection in the process, not only this room's.
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(RemoteCertificateValidationCallback);



                ServicePointManager.DefaultConnectionLimit = 200;
                


                if (r.exchange2007Mode)
                {
                    r.myService = new ExchangeService(ExchangeVersion.Exchange2007_SP1);
                }
                else
                {
                    r.myService = new ExchangeService(ExchangeVersion.Exchange2010_SP2);
                }




                string password;
                // Whichever stored password is chosen, room or site, goes through Decrypt. The
                // user and URL fall back to the site values the same way when the room's are
                // empty.
                if (r.password == "")
                    password = myTELREVEXHelper.Decrypt(Be.password);
                else
                    password = myTELREVEXHelper.Decrypt(r.password);


                string user;

                if (r.user == "")
                    user = Be.user;
                else
                    user = r.user;


                r.myService.Credentials = new NetworkCredential(user, password);



                if (r.url == "")
                    r.myService.Url = new Uri(Be.url);
                else
                    r.myService.Url = new Uri(r.url);



              

                Appointment appointment;


                // Bit 8 of Flags1 asks for impersonation. It applies only when calendarName is a
                // single "mail:" entry; comma-separated lists are not impersonated.
                if (getBitFromValue(Be.Flags1, 8))
                {
                    AjouteDebug("must impersonate");
                    if (!r.calendarName.Contains(',') && r.calendarName.StartsWith("mail:"))
                    {
                        string sm = r.calendarName.Substring(5);

                        AjouteDebug("for impersonate:" + sm);
                        debugMess += "getAppointmentsForRoom for impersonate:" + sm + "\r\n";
                        r.myService.ImpersonatedUserId = new ImpersonatedUserId(ConnectingIdType.SmtpAddress, sm);

                    }




                }
                if (appID==null || appID == "")
                {
                    AjouteDebug("appID=null");

                    Folder folder = null;
                    FolderId fid = null;


                    // Folder lookup runs only when the room has no calendarId and a calendarName
                    // is set; otherwise fid stays null.
                    if (r.calendarId == "" && calendarName != "")
                    {

                         // Each comma-separated entry is handled in turn. "ID:" gives a folder id
                         // string and "mail:" gives that mailbox's calendar; both overwrite any
                         // earlier result. Any other entry is searched by name under Calendar,
                         // then PublicFoldersRoot, then MsgFolderRoot, but only while fid is still
                         // null. Example: "mail:" + address followed by a folder name resolves to
                         // the mailbox calendar, and the name is never searched.
                         List<string> lst_Calendars = calendarName.Split(',').ToList<string>();

                        if (lst_Calendars.Count > 0)
                        {
                            for(int i = 0; i < lst_Calendars.Count; i++)
                            {



                                if (lst_Calendars[i].StartsWith("ID:"))
                                {
                                    // The EWS FolderId type converts implicitly from a string, so
                                    // the text after "ID:" is used as the folder's unique id.
                                    fid = lst_Calendars[i].Substring(3);
                                    continue;
                                }




                                if (lst_Calendars[i].StartsWith("mail:"))
                                {
                                    fid = new Microsoft.Exchange.WebServices.Data.FolderId(Microsoft.Exchange.WebServices.Data.WellKnownFolderName.Calendar, lst_Calendars[i].Substring(5));

                                    continue;
                                }


                                if (fid == null)
                                {
                                    folder = Microsoft.Exchange.WebServices.Data.Folder.Bind(r.myService, Microsoft.Exchange.WebServices.Data.WellKnownFolderName.Calendar);


                                    if (folder != null)
                                    {
                                        fid = FindPublicFolder(r.myService, folder.Id, lst_Calendars[i]);
                                    }

                                }

                                if (fid == null)
                                {
                                    folder = Microsoft.Exchange.WebServices.Data.Folder.Bind(r.myService, Microsoft.Exchange.WebServices.Data.WellKnownFolderName.PublicFoldersRoot);



                                    if (folder != null)
                                    {
                                        fid = FindPublicFolder(r.myService, folder.Id, lst_Calendars[i]);
                                    }
                                }


                                if (fid == null)
                                {
                                    folder = Microsoft.Exchange.WebServices.Data.Folder.Bind(r.myService, Microsoft.Exchange.WebServices.Data.WellKnownFolderName.MsgFolderRoot);

                                    if (folder != null)
                                    {
                                        fid = FindPublicFolder(r.myService, folder.Id, lst_Calendars[i]);
                                    }

                                }





                            }








                        }


                    }


                    // fid can be null here, and calling ToString on null throws, hence the empty
                    // catch around the log line.
                    try
                    {
                        AjouteDebug("fid:" + fid.ToString());
                    }
                    catch
                    {

                    }

                    appointment = new Appointment(r.myService);

                    // Set properties on the appointment.
                    appointment.Subject = mytext;
                    appointment.Body = description;
                    appointment.Start = startDate;
                    appointment.End = endDate;
                    appointment.Location = r.name;


                    // SendToNone saves the item without sending any invitation.
                    appointment.Save(fid, SendInvitationsMode.SendToNone);

                    AjouteDebug("appointment crée:" + appointment.Id);

                    resm = appointment.Id.ToString();
                    return resm;

                }
                else
                {

                    // Only the needed properties are loaded, including IsMeeting. That flag
                    // decides below whether attendees get updates. AlwaysOverwrite replaces
                    // server-side changes made since the bind.
                    appointment = Microsoft.Exchange.WebServices.Data.Appointment.Bind(r.myService, appID, new PropertySet(ItemSchema.Subject, ItemSchema.Body, AppointmentSchema.Location, AppointmentSchema.Start, AppointmentSchema.End, AppointmentSchema.IsMeeting));
                    if (appointment != null)
                    {
                        appointment.Subject = mytext;
                        appointment.Body = description;
                        appointment.Start = startDate;
                        appointment.End = endDate;
                        appointment.Location = r.name;
                        SendInvitationsOrCancellationsMode sendInvitationsOrCancellationsMode = SendInvitationsOrCancellationsMode.SendToNone;
                        if (appointment.IsMeeting == true)
                        {
                            sendInvitationsOrCancellationsMode = SendInvitationsOrCancellationsMode.SendToAllAndSaveCopy;
                        }

                        appointment.Update(ConflictResolutionMode.AlwaysOverwrite, sendInvitationsOrCancellationsMode);



                        AjouteDebug("appointment updaté:" + appID);
                        return appID;
                    }
                }





            }

            catch (Exception e)
            {
                debugMess += "getAppointmentsForRoom Exception: " + e.Message + "\r\n";

            }

            return "";
        }

        /// <summary>
        /// Connects the same way as creeEventE but without impersonation, binds the appointment by
        /// appID and hard-deletes it. EWS hard delete removes the item permanently rather than
        /// moving it to Deleted Items. Returns appID on success, "" otherwise, with messages
        /// appended to debugMess.
        /// </summary>
        public string deleteEventE(TELREVEXBookingElt Be, Batiment bat, Room r, string appID, ref string debugMess)
        {

            string resm = "";
            try
            {



                string calendarName = r.calendarName;

                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(RemoteCertificateValidationCallback);



                ServicePointManager.DefaultConnectionLimit = 200;


                if (r.exchange2007Mode)
                {
                    r.myService = new ExchangeService(ExchangeVersion.Exchange2007_SP1);
                }
                else
                {
                    r.myService = new ExchangeService(ExchangeVersion.Exchange2010_SP2);
                }


                string password;
                if (r.password == "")
                    password = myTELREVEXHelper.Decrypt(Be.password);
                else
                    password = myTELREVEXHelper.Decrypt(r.password);


                string user;

                if (r.user == "")
                    user = Be.user;
                else
                    user = r.user;


                r.myService.Credentials = new NetworkCredential(user, password);



                if (r.url == "")
                    r.myService.Url = new Uri(Be.url);
                else
                    r.myService.Url = new Uri(r.url);


                //use the EWS managed API to setup your connection







                Appointment appointment = Microsoft.Exchange.WebServices.Data.Appointment.Bind(r.myService, appID, new PropertySet(ItemSchema.Subject, AppointmentSchema.Start, AppointmentSchema.End));
                if (appointment != null)
                {

                    appointment.Delete(DeleteMode.HardDelete);
                 
                    return appID;
                }
                else
                {
                    debugMess += "deleteEvent: cannot find appointment\r\n";

                }

            }

            catch (Exception e)
            {
                debugMess += "deleteEvent Exception: " + e.Message + "\r\n";

            }

            return "";

        }

        /// <summary>
        /// Signs in to Azure AD with the site's tenant, app ID and redirect URL plus the given user
        /// and password. It discovers the UCWA root, gets a UCWA token and creates UCWA
        /// applications, all stored on sbo. It returns the UCWA host on success, or "" with a
        /// message in error.
        /// </summary>
        public string createSBOMeeting(TELREVEXBookingElt curSite, string user, string password, ref string error)
        {

            string res = "";

            try
            {
                if (curSite.sboTenant == "")
                {
                    error = "you must enter a tenant!";

                    return "";
                }


                if (curSite.sboAppId == "")
                {
                    error = "you must enter an application ID!";

                    return "";
                }


                if (curSite.sboRedirect == "")
                {
                    error = "you must enter a redirect URL!";

                    return "";
                }



                // Example: a successful session 20 minutes ago with the same tenant, app ID, user
                // and password returns the cached host without contacting Azure AD.
                TimeSpan ts = DateTime.Now.Subtract(sbo.lastDate);
                if (ts.TotalMinutes < 30 && sbo.tenant == curSite.sboTenant && sbo.clientId == curSite.sboAppId && sbo.hardcodedUsername == user && sbo.hardcodedPassword == password)
                {
                    return sbo.ucwaApplicationsHost;
                }

                // The sbo fields are overwritten before authenticating. A failure leaves them set
                // while lastDate is reset, so the next call always redoes the whole sequence.
                sbo.tenant = curSite.sboTenant;

                sbo.clientId = curSite.sboAppId;
                sbo.redirectUri = curSite.sboRedirect;
                sbo.hardcodedUsername = user;
                sbo.hardcodedPassword = password;









                // Create an authentication context using the user provided tenant, and clear the token cache
                sbo.authenticationContext = new Microsoft.IdentityModel.Clients.ActiveDirectory.AuthenticationContext(string.Format(CultureInfo.InvariantCulture, sbo.aadInstance, sbo.tenant));
                // Clearing the token cache prevents a token from a previous tenant or user from
                // being reused.
                sbo.authenticationContext.TokenCache.Clear();

                // Acquire an Azure AD Access Token


                Microsoft.IdentityModel.Clients.ActiveDirectory.UserCredential creds = null;
                creds = new UserPasswordCredential(sbo.hardcodedUsername, sbo.hardcodedPassword);

                // The first token is for the sfboResourceAppId resource and drives UCWA
                // autodiscovery. A null result sets the error text and invalidates the cache.
                if (AzureAdAuth.GetAzureAdToken(sbo.authenticationContext, sbo.sfboResourceAppId, sbo.clientId, sbo.redirectUri, creds, ref res) == null)
                {
                    error = ("We encountered an Azure AD error\r\n");
                    error += ("Check your tenant, clientID, and credentials\r\n");
                    sbo.lastDate = new DateTime(2019, 1, 1);
                    return "";
                }

                // Find the Skype for Business Web Server on the current domain






                sbo.ucwaApplicationsUri = UcwaAutodiscovery.GetUcwaRootUri(sbo.authenticationContext, sbo.sfboResourceAppId, sbo.clientId, sbo.redirectUri, creds);
                // The discovered URI is reduced to scheme and host; that host is the resource for
                // the second token request.
                sbo.ucwaApplicationsHost = Helpers.ReduceUriToProtoAndHost(sbo.ucwaApplicationsUri);



                // Acquire an Azure AD Access Token for the SFB Online UCWA service
                res = sbo.ucwaApplicationsHost;
                // res is set to the host before being passed by ref here and to CreateUcwaApps, so
                // the returned value is whatever those calls leave in it.
                sbo.ucwaAuthenticationResult = AzureAdAuth.GetAzureAdToken(sbo.authenticationContext, sbo.ucwaApplicationsHost, sbo.clientId, sbo.redirectUri, creds, ref res);



                // Instantiate an instance of the UCWA applications object
                UcwaMyAppsObject myUcwaAppsObject = new UcwaMyAppsObject()
                {
                    UserAgent = "myAgent",
                    EndpointId = "1235",
                    Culture = "fr-FR"
                };

                sbo.createUcwaAppsResults = UcwaApplications.CreateUcwaApps(sbo.ucwaAuthenticationResult, sbo.ucwaApplicationsUri, myUcwaAppsObject, ref res);

                // lastDate is refreshed only after the applications are created, which starts the
                // 30-minute reuse window.
                sbo.lastDate = DateTime.Now;

            }
            catch (System.Exception e)
            {
                error = "!!!!!! exception:" + e.Message.ToString() + "\r\n";
                // Resetting lastDate to a fixed past date makes the 30-minute reuse check fail on
                // the next call.
                sbo.lastDate = new DateTime(2019, 1, 1); 

            }




            return res;
        }




    }
}
