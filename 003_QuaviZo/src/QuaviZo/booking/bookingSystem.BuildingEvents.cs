/*
 * Part of bookingSystem that works on rooms and buildings for a booking configuration. Most
 * calendar operations pick the Google (G) or Exchange (E) implementation by
 * TELREVEXBookingElt.mode. The polling loop chercheEvenementsBatimentChange reads each room's
 * change code, its error timestamps and any V2 job files to decide which rooms to refresh. When
 * any room is refreshed, it rebuilds the floor XML dumps under misc\booking and tells the
 * websocket service through job files in wsNew\jobs. Rooms, floors and the configuration hold the
 * state shared between passes: change, lastError, lastEWSDate, lastSaved, avertirID.
 * taskStates[delay] lets a running pass stop early.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;
using System.Linq;

using Microsoft.Exchange.WebServices.Data;

using QuaviZo.Helper;
using QuaviZo.sources;

using UcwaSfboConsole.UcwaSfbo;


namespace QuaviZo.booking
{
   

    partial class bookingSystem
    {
        
        /// <summary>
        /// Creates an online meeting through UCWA with the sbo session results, then saves an
        /// Exchange appointment in the sbo account's calendar. The appointment carries the meeting
        /// link in an HTML body and invites the room's mailbox. Failures are logged and appended to
        /// error; nothing is thrown to the caller.
        /// </summary>
        public void createMeeting(TELREVEXBookingElt t, int roomID, string subject, string description, string attendees, string emails, DateTime start, DateTime end)
        {
            // cree un meeting pour une room
            try
            {
                AjouteDebug("createMeeting");

                AjouteDebug("getMeetingJobsV2 subject =" + subject);
                AjouteDebug("getMeetingJobsV2 attendees =" + attendees);
                AjouteDebug("getMeetingJobsV2 emails =" + emails);

               

                AjouteDebug("getMeetingJobsV2 P1");

                // Uses the UCWA application and host already stored in sbo, so these must be set
                // before this call.
                string myOnlineMeetingsUri = UcwaMyOnlineMeetings.GetMyOnlineMeetingUri(sbo.createUcwaAppsResults, sbo.ucwaApplicationsHost);


                AjouteDebug("getMeetingJobsV2 P2");

                UcwaMyOnlineMeetings.UcwaMyOnlineMeetingObject meetingData = new UcwaMyOnlineMeetings.UcwaMyOnlineMeetingObject();

                AjouteDebug("getMeetingJobsV2 P3");
                // An empty subject gets the default title; the appointment below applies the same
                // rule.
                if (subject != "")
                {
                    meetingData.subject = subject;
                }
                else
                {
                    meetingData.subject = "Meeting from Cloud BraraLin";
                }

                if (description != "")
                {
                    meetingData.description = description;
                }

                meetingData.attendees = new List<string>();

                AjouteDebug("getMeetingJobsV2 P4");
                // attendees is a semicolon-separated list, and each piece is passed to the online
                // meeting as is, for example "a;b" gives two attendees.
                if (attendees != "")
                {
                    List<string> attendeesL = attendees.Split(';').ToList();
                    if (attendeesL != null && attendeesL.Count > 0)
                    {
                        for (int i = 0; i < attendeesL.Count; i++)
                        {
                            AjouteDebug("getMeetingJobsV2 add attendee " + attendeesL[i]);
                            meetingData.attendees.Add(attendeesL[i]);
                        }
                    }
                }
                string resp = "";
                AjouteDebug("getMeetingJobsV2 P5");
                string myOnlineMeetingLink = UcwaMyOnlineMeetings.CreateMyOnlineMeeting(sbo.ucwaAuthenticationResult, myOnlineMeetingsUri, sbo.ucwaApplicationsHost, meetingData, ref resp);
                AjouteDebug("getMeetingJobsV2 P6");
                AjouteDebug("getMeetingJobsV2 skype link=" + myOnlineMeetingLink);
                AjouteDebug("getMeetingJobsV2 skype resp=" + resp);


                // cherche room name
                Room r = null;
                // Scans every building of the configuration for the room id. The break leaves only
                // the inner loop, so if two buildings hold the same id, the one found last wins.
                if(t.Batiments != null && t.Batiments.Count > 0)
                {
                    for(int i = 0; i < t.Batiments.Count; i++)
                    {
                        Batiment bat = t.Batiments[i];
                        if(bat.Rooms != null && bat.Rooms.Count > 0)
                        {
                            for(int j = 0; j < bat.Rooms.Count; j++)
                            {
                                if(bat.Rooms[j].id == roomID)
                                {
                                    r = bat.Rooms[j];
                                    break;
                                }
                            }
                        }
                    }
                }
                // When the room is unknown, the online meeting above has already been created;
                // only the Exchange appointment is skipped.
                if (r == null)
                {
                    AjouteDebug("getMeetingJobsV2 cannot find room id=" + roomID);
                    error = error + "cannot find room id=" + roomID + " cannot create exchange meeting";
                    return;
                }


               
                ExchangeService service = new ExchangeService(ExchangeVersion.Exchange2016);
                // ServicePointManager.SecurityProtocol is process-wide, so TLS 1.2 then applies to
                // every later connection of the process, not only this service.
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                
                string credDomain = null;

                service.Credentials = new NetworkCredential(sbo.hardcodedUsername, sbo.hardcodedPassword, credDomain);
                // t.url is the EWS endpoint of the booking configuration.
                service.Url = new Uri(t.url);

                // Create the appointment.

                

                Appointment appointment = new Appointment(service);
             
                if (subject != "")
                {
                    appointment.Subject = subject;
                }
                else
                {
                    appointment.Subject = "Meeting from Cloud BraraLin";
                }

                StringBuilder text = new StringBuilder();

                string skypeBody = "<div class='WordSection1'><p class='MsoNormal' style='text-autospace:none'><a name='OutJoinLink'><span style='font-size:14.0pt;" +
        "font-family:Wingdings;color:#0066CC'>à</span></a><span style='mso-bookmark:OutJoinLink'><span style='font-size:14.0pt;font-family:C?l?b?i;color:#0066CC'>" +
    "</span></span><a href='XXXX'><span style='mso-bookmark:OutJoinLink'><span style='font-size:16.0pt;font-family:C?l?b?i;color:#0066CC'>Participer à une Réunion" +
        " Skype</span></span><span style='mso-bookmark:OutJoinLink'></span></a><span style='mso-bookmark:OutJoinLink'><span style='font-size:14.0pt;font-family:C?l?b?i'>" +
        "&nbsp;&nbsp;<a name='OutSharedNoteBorder'>&nbsp;</a>&nbsp;&nbsp;<a name='OutSharedNoteLink'>&nbsp;</a></span></span><span style='font-size:14.0pt;font-family:" +
        "C?l?b?i'><o:p></o:p></span></p><p class='MsoNormal' style='mso-margin-top-alt:3.0pt;margin-right:0cm;margin-bottom:12.0pt;margin-left:16.0pt;line-height:125%;" +
        "text-autospace:none'><span style='font-size:10.0pt;line-height:125%;font-family:C?l?b?i'>Vous n&#8217;arrivez pas à rejoindre cette réunion ?<u><a href='XXXX?sl=1'>" +
        "<span style='color:windowtext'>Essayer l&#8217;App web Skype</span></a></u><o:p></o:p></span></p><p class='MsoNormal' style='text-autospace:none'>" +
        "<span style='font-size:3.0pt;font-family:C?l?b?i'>&nbsp;</span><span lang='EN' style='font-family:C?l?b?i'><o:p></o:p></span></p><p class='MsoNormal' " +
        "style='text-autospace:none'><span lang='EN' style='font-size:8.0pt;font-family:C?l?b?i'><o:p>&nbsp;</o:p></span></p><p class='MsoNormal' style='text-autospace:none'>" +
        "<span lang='EN' style='font-size:10.0pt;font-family:C?l?b?i;color:#0066CC'><a href='http://go.microsoft.com/fwlink/?LinkId=389737'><span style='color:#0066CC'>" +
        "Il s&#8217;agit de votre première Réunion Skype&nbsp;?</span></a></span><span lang='EN' style='font-size:3.0pt;font-family:C?l?b?i'>&nbsp;</span><span lang='EN' style='font-size:8.0pt;font-family:C?l?b?i'>" +
        "<o:p></o:p></span></p><p class='MsoNormal' style='text-autospace:none'><span lang='EN' style='font-size:14.0pt;font-family:C?l?b?i'><o:p>&nbsp;</o:p>" +
        "</span></p></div>";

                // Replaces every XXXX placeholder with the meeting link, so the body holds two
                // links: the plain link and the same link followed by "?sl=1".
                skypeBody = skypeBody.Replace("XXXX", myOnlineMeetingLink);

                text.AppendLine(skypeBody);

                appointment.Body = text.ToString();
                // The body type is set after the assignment because assigning the string creates a
                // new MessageBody, which would replace a type set earlier.
                appointment.Body.BodyType = BodyType.HTML;
                appointment.Start = start;
                appointment.End = end;
                // cal name doit etre dans le batiment / salle

                appointment.Location = r.name;
                appointment.ReminderMinutesBeforeStart = 15;
                if (emails != "")
                {
                    List<string> emailsL = emails.Split(';').ToList();
                    if (emailsL != null && emailsL.Count > 0)
                    {
                        for (int i = 0; i < emailsL.Count; i++)
                        {
                            string m = emailsL[i].Replace("sip:", "");
                            AjouteDebug("getMeetingJobsV2 add emails" + m);
                            appointment.RequiredAttendees.Add(m);
                        }
                    }
                }
                string roomMail = r.calendarName;
                if (!r.calendarName.Contains(',') && r.calendarName.StartsWith("mail:"))
                {
                    roomMail = r.calendarName.Substring(5);
                }
                AjouteDebug("add calendar email: " + roomMail);

                appointment.RequiredAttendees.Add(roomMail);

               

                // Binds the Calendar folder of the sbo account's mailbox, so the appointment is
                // saved there and sent from there.
                Folder inbox = Folder.Bind(service, new FolderId(WellKnownFolderName.Calendar, sbo.hardcodedUsername));

                // With attendees present, invitations go to all of them, the room included, and a
                // copy is kept in the calendar.
                if (appointment.RequiredAttendees.Count > 0)
                {
                    appointment.Save(inbox.Id, SendInvitationsMode.SendToAllAndSaveCopy);
                }
                else
                {

                    appointment.Save(inbox.Id, SendInvitationsMode.SendToNone);
                }
            }
            catch (Exception e)
            {
                // The error text is appended to error, so several failures in one pass pile up in
                // the same string.
                if (e.Message != null)
                {
                    string mess = "getMeetingJobsV2 error=" + e.Message;
                    AjouteDebug(mess);
                    error = error + mess;
                }
            }
        }


        /// <summary>
        /// Decrypts a hex-encoded AES-256 CBC string with the meetingKeyHex appSetting as key and a
        /// constant IV. It uses the same settings as encryptStringAndroid, so the two round-trip.
        /// Empty input, or any exception, gives "".
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "virtualization", Exclude = false)]
        public string decryptStringAndroid(string source)
        {
            string result = "";
            if (source == "")
            {
                return result;
            }
            try
            {
                Chilkat.Crypt2 crypt = new Chilkat.Crypt2();
                crypt.CryptAlgorithm = "aes";
                crypt.CipherMode = "cbc";
                crypt.KeyLength = 256;
                crypt.PaddingScheme = 0;
                crypt.EncodingMode = "hex";

                string hexIV = "000102030405060708090A0B0C0D0E0F";
                crypt.SetEncodedIV(hexIV, "hex");

                string hexKey = System.Configuration.ConfigurationManager.AppSettings["meetingKeyHex"];   // shared with the meeting clients
                crypt.SetEncodedKey(hexKey, "hex");
                result = crypt.DecryptStringENC(source);
            }
            catch (Exception e)
            {
                AjouteDebug("decryptStringAndroid Exception: " + e.Message);
            }
            return result;
        }

        /// <summary>
        /// Encrypts with the same cipher settings, key and IV as decryptStringAndroid and returns
        /// hex. Empty input, or any exception, gives "".
        /// </summary>
        [System.Reflection.Obfuscation(Feature = "virtualization", Exclude = false)]
        public string encryptStringAndroid(string source)
        {
            string result = "";
            if (source == "")
            {
                return result;
            }
            try
            {
                Chilkat.Crypt2 crypt = new Chilkat.Crypt2();
                crypt.CryptAlgorithm = "aes";
                crypt.CipherMode = "cbc";
                crypt.KeyLength = 256;
                crypt.PaddingScheme = 0;
                crypt.EncodingMode = "hex";

                string hexIV = "000102030405060708090A0B0C0D0E0F";
                crypt.SetEncodedIV(hexIV, "hex");

                string hexKey = System.Configuration.ConfigurationManager.AppSettings["meetingKeyHex"];   // shared with the meeting clients
                crypt.SetEncodedKey(hexKey, "hex");
                result = crypt.EncryptStringENC(source);
            }
            catch (Exception e)
            {
                AjouteDebug("encryptStringAndroid Exception: " + e.Message);
            }
            return result;
        }


        /// <summary>
        /// Deletes each listed file on its own, so a file that cannot be deleted is logged and the
        /// rest are still tried.
        /// </summary>
        public void deleteJobFilesList(List<string> jobFiles)
        {
            if (jobFiles != null && jobFiles.Count > 0)
            {
                for (int i = 0; i < jobFiles.Count; i++)
                {
                    try
                    {
                        System.IO.File.Delete(jobFiles[i]);
                    }
                    catch (Exception ex)
                    {
                        if (ex.Message != null)
                        {
                            string mess = "cannot delete " + jobFiles[i] + " error=:" + ex.Message;
                            AjouteDebug(mess);
                        }
                    }
                }
            }
            jobFiles = null;
        }

        /// <summary>
        /// Picks the calendar backend by t.mode. Only the Google path uses recurrence, exception,
        /// recurringEventId and color. Modes 2 and 3, and any exception, return "".
        /// </summary>
        public string creeEvent(TELREVEXBookingElt t, Batiment bat, Room r, string appID, DateTime startDate, DateTime endDate, string mytext, string description, string recurrence, string exception, string recurringEventId, int color, ref string debugMess)
        {
            // rappel cree un event. Retourne l'ID de l'event. previens les autres
            try
            {

                switch (t.mode)
                {
                    case Settings.mode_GOOGLE:
                        return creeEventG(t, bat, r, appID, startDate, endDate, mytext, description, recurrence, exception, recurringEventId, color, ref debugMess);
                    case Settings.mode_EwsExchangeOutLook:
                        return creeEventE(t, bat, r, appID, startDate, endDate, mytext, description, ref debugMess);
                }
            }
            catch (Exception e)
            {
                AjouteDebug("creeEvent Exception: " + e.Message);
            }
            return "";
        }

        /// <summary>
        /// Same dispatch for deletion: Google or Exchange by t.mode, and "" for other modes or
        /// after an exception.
        /// </summary>
        public string deleteEvent(TELREVEXBookingElt t, Batiment bat, Room r, string appID, ref string debugMess)
        {
            try
            {
                switch (t.mode)
                {
                    case Settings.mode_GOOGLE:
                        return deleteEventG(t, bat, r, appID, ref debugMess);
                    case Settings.mode_EwsExchangeOutLook:
                        return deleteEventE(t, bat, r, appID, ref debugMess);
                }
            }
            catch (Exception e)
            {
                AjouteDebug("creeEvent Exception: " + e.Message);
            }
            return "";
        }

        /// <summary>
        /// Refreshes one room's events through the backend of t.mode. In mode 0 (polling) the room
        /// is first checked for a recent error and for a pending websocket job file, and its sensor
        /// jobs are merged into gpl. Unless modeStats is set, change and lastEWSDate are reset at
        /// the end, even after an exception.
        /// </summary>
        public string chercheEvenementsRoom(TELREVEXBookingElt t, Batiment bat, Room r, bool force, int mode, List<GeneralParams> gpl, bool modeStats)
        {
            string res = "";
            try
            {

                if(mode == 0)
                {
                    DateTime now = DateTime.Now;
                    TimeSpan timeSpanV1Error = now.Subtract(r.lastError);
                    // The cast truncates, so an error 14.9 minutes old counts as 14 and the room
                    // is still skipped.
                    if (((int)timeSpanV1Error.TotalMinutes) < 15)
                    {
                        // in error, do not allow sending TELREVEX Data;
                        int waitTime = 60 - (int)timeSpanV1Error.TotalMinutes;
                        if (p.modeDebug)
                        {
                            AjouteDebug("cannot work on room name=" + r.name + " , due to lastError= "
                                 + r.lastError.ToShortDateString() + " " + r.lastError.ToShortTimeString() + ". restart in " + waitTime + " min");
                        }
                        // A skipped room still has change cleared and lastEWSDate stamped, so the
                        // caller does not pick it up again on the next pass.
                        r.change = 0;
                        r.lastEWSDate = System.DateTime.Now;
                        return "";
                    }
                    // A file misc\booking\<room id>.txt blocks polling for that room. Floor dumps
                    // use id + 100000 in the same folder.
                    if (System.IO.File.Exists(myTELREVEXHelper.TELREVEX.BraraLinDir + "\\misc\\booking\\" + r.id + ".txt"))
                    {
                        AjouteDebug("cannot work on room name=" + r.name + " , due to WebSocket job");
                        return "";
                    }
                    // jobsCapteurs may return a different list, and that list is the one passed to
                    // the backend.
                    gpl = jobsCapteurs(t, bat, r, gpl);
                   
                }

                switch (t.mode)
                {
                    case Settings.mode_GOOGLE:
                        res = chercheEvenementsRoomG(t, bat, r, force, mode, gpl);
                        break;
                    case Settings.mode_EwsExchangeOutLook:
                        res = chercheEvenementsRoomE(t, bat, r, force, mode, gpl, modeStats);
                        break;
                    case Settings.mode_Requea:
                        // The two Requea modes return nothing, so res stays "" for them.
                        chercheEvenementsRoomRequea(t, bat, r, force);
                        break;
                    case Settings.mode_GestionRessourceRequea:
                        chercheEvenementsRoomGRR(t, bat, r, force, mode);
                        break;
                }

                
            }
            catch (Exception e)
            {
                AjouteDebug("chercheEvenementsRoom Exception: " + e.Message);
            }
            // Stats runs leave the room's polling state as it was, so a statistics request does
            // not delay the next poll.
            if(!modeStats)
            {
                r.change = 0;
                r.lastEWSDate = System.DateTime.Now;
            }
            return res;
        }


        /// <summary>
        /// Only the Google backend fetches recurring events; Exchange and the other modes give "".
        /// </summary>
        public string chercheEvenementsRoomAvecRecurrence(TELREVEXBookingElt t, Room r, DateTime dtStart, DateTime dtEnd)
        {
            string res = "";
            try
            {

                switch (t.mode)
                {
                    case Settings.mode_GOOGLE:
                        res = chercheEvenementsRoomGRecurrence(t, r, dtStart, dtEnd);
                        break;
                    case Settings.mode_EwsExchangeOutLook:
                        break;
                }
            }
            catch (Exception e)
            {
                AjouteDebug("chercheEvenementsRoomAvecRecurrence Exception: " + e.Message);
            }
            return res;
        }


        /// <summary>
        /// Unlike the methods around it, this one has no try, so backend exceptions reach the
        /// caller.
        /// </summary>
        public string chercheStatsRoom(TELREVEXBookingElt t, Batiment bat, Room r, DateTime startDate, int nbJours)
        {
            switch (t.mode)
            {
                case Settings.mode_GOOGLE:
                    return chercheStatsG(t, bat, r, startDate, nbJours);
                case Settings.mode_EwsExchangeOutLook:
                    return chercheStatsE(t, bat, r, startDate, nbJours);
            }

            return "";
        }




        /// <summary>
        /// Modes other than Google and Exchange report false.
        /// </summary>
        public bool verifieNotifications(TELREVEXBookingElt t, Batiment bat, Room r)
        {
            switch (t.mode)
            {
                case Settings.mode_GOOGLE:
                    return verifieNotificationsG(t, bat, r);
                case Settings.mode_EwsExchangeOutLook:
                    return verifieNotificationsE(t, bat, r);
            }
            return false;
        }

        // a appeler toutes les 10 s.... regarde si light pour la room
        public void gereBatimentLum(TELREVEXBookingElt t, Batiment bat)
        {

            try
            {
                // boucle les rooms
                if (bat.Rooms != null && bat.Rooms.Count > 0)
                {
                    // Only rooms with a light sensor id (idCapteurLum not 0) are handled; the
                    // first sensor found for the room with kind 1 is taken as the light.
                    for (int i = 0; i < bat.Rooms.Count; i++)
                    {
                        Room r = bat.Rooms[i];
                        if (r.idCapteurLum != 0)
                        {

                            List<capteur> ca = findCapteurFromRoom(bat, r, 1);
                            capteur c = null;
                            if (ca != null)
                            {
                                c = ca[0];
                            }
                            if (c != null)
                            {
                                // regarde si il y a eu un changement
                                bool changement = false;

                                // The command is sent again once the light's last state is more
                                // than 24 hours old, even if the occupancy is unchanged.
                                DateTime dtNow = DateTime.Now;
                                TimeSpan ts = dtNow.Subtract(c.occupancyDate);
                                if (ts.TotalHours > 24)
                                {
                                    changement = true;
                                }

                                // Occupied rooms map to 2 and free rooms to 1. For example, an
                                // occupied room whose light last stored 1 counts as a change.
                                int roomOccupancy = 1;
                                if (r.occupied)
                                {
                                    roomOccupancy = 2;
                                }
                                if (c.occupancy != roomOccupancy)
                                {
                                    changement = true;
                                }

                                AjouteDebugLum("gereBatimentLum roomOccupancy=" + roomOccupancy + " c.occupancy=" + c.occupancy);

                                if (changement)
                                {
                                    AjouteDebugLum("Set Green/Red for Room= " + r.name + " light found hours=" + ts.TotalHours + " roomOccupancy=" + roomOccupancy + " c.occupancy=" + c.occupancy);

                                    // The light's state and date are updated before the commands
                                    // are sent, so the next pass compares against the new value
                                    // whatever the commands do.
                                    c.occupancy = roomOccupancy;
                                    c.occupancyDate = dtNow;
                                    
                                    // currentdate: doit etre le meme que dans la Room
                                    myTELREVEXHelper.TELREVEX.telrevexEVW.gereCapteurCommande(r.idCapteurLum, 3, c.occupancy, c.occupancyDate, "");
                                    // comande au luminaire pour le changer


                                    // cherche le capteurPresence si existe.
                                    string optionCapteur = "";
                                    // If the room also has a presence sensor, its IEEE is appended
                                    // after "*", giving "<light IEEE>*<presence IEEE>".
                                    if(r.idCapteur != 0)
                                    {
                                        List<capteur> capteurs = findCapteurFromRoom(bat, r, 0);
                                        capteur capteurPresence = null;
                                        
                                        if (capteurs != null)
                                        {
                                            capteurPresence = capteurs[0];
                                        }

                                        if (capteurPresence != null)
                                        {
                                            // Only the first presence sensor returned is used.
                                            optionCapteur = "*" + capteurPresence.IEEE;
                                           
                                        }
                                    }

                                    // Occupancy 1 sends parameter "12", which the trace calls
                                    // green; otherwise "11", which it calls red. Both use command
                                    // 10.
                                    if (c.occupancy == 1)
                                    {
                                        envoieCommandeLumWebSocket(bat.domoticServerID, c.IEEE + optionCapteur, 10, "12");
                                        string mess = "Room:" + r.name + ". Allume en VERT";
                                        AjouteDebugCleode(bat.id, mess);
                                    }
                                    else
                                    {
                                        envoieCommandeLumWebSocket(bat.domoticServerID, c.IEEE + optionCapteur, 10, "11");
                                        string mess = "Room:" + r.name + ". Allume en ROUGE";
                                        AjouteDebugCleode(bat.id, mess);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AjouteDebug("gereBatimentLum Exception: " + e.Message);
            }
        }
        
        // si c'est pour les luminaires, on doit peut-être envoyer à un server KNX
        public void envoieCommandeLumWebSocket(int id, string IEEE, int com, string param)
        {
            // One job file per domotic server: wsNew\jobs\lum_<id>.xml under the options folder.
            string mydir = myTELREVEXHelper.BraraLinOptionsDir + "\\wsNew\\jobs\\lum_" + id + ".xml";

            AjouteDebugLum("envoieCommandeWebSocket to " + id + " for " + param);

            myTELREVEXHelper.creeTousDirectory(mydir);

            // cree un fichier gp
            try
            {
                GeneralParams gp = new GeneralParams();
                // The GeneralParams carries command 9 with the sub-command in var3, the parameter
                // in command1, the current ticks in command2 and the target IEEE in command3. The
                // ticks make each file's content differ even for a repeated command.
                gp.com = 9;
                gp.var1 = 0; // 1= send to TELREVEXMaster, else free command
                gp.var2 = 0; // compatibilite cloud
                gp.var3 = com;
                gp.command1 = param;
                gp.command2 = DateTime.Now.Ticks.ToString();
                gp.command3 = IEEE;
                // Write failures are swallowed, so a lost light command is noticed only through
                // the 24-hour resend.
                gp.write(mydir);
            }
            catch
            { }
             
        }

        /// <summary>
        /// Appends one timestamped line to logLum.txt at a fixed path; any failure, including a
        /// missing folder, is ignored.
        /// </summary>
        public void AjouteDebugLum(string mes)
        {
            try
            {
                StreamWriter fs;
                string fileName = "c:\\braralin\\prive\\dotnet\\TELREVEXBooking\\logLum.txt";
                if (System.IO.File.Exists(fileName))
                {
                    fs = System.IO.File.AppendText(fileName);
                }
                else
                {
                    fs = System.IO.File.CreateText(fileName);
                }

                fs.WriteLine(DateTime.Now.ToString() + ":" + mes);
                fs.Flush();
                fs.Close();
                fs.Dispose();
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// One polling pass over a building. If bit 9 of Flags1 is set, avertirID is null and
        /// avertirRoom writes each job file at once. If it is clear, V2 job files are read per room
        /// and the notified ids are collected and reported by avertiNV at the end. Exceptions for
        /// one room are logged and the loop goes on to the next room.
        /// </summary>
        public void chercheEvenementsBatimentChange(TELREVEXBookingElt t, Batiment bat, int delay)
        {
            try
            {

                if (getBitFromValue(t.Flags1, 9))
                {
                    t.avertirID = null;
                }
                else
                {
                    t.avertirID = new List<int>();
                }

                AjouteDebug("chercheEvenementsBatimentChange");

                // regardeSiDoitLiberer and getMeetingJobsV2 run before any room is examined, on
                // every pass.
                regardeSiDoitLiberer(bat);
                getMeetingJobsV2(t);

                bool changementFloor = false;

                // on va chercher les nouveaux evenements/
                if (bat.Rooms != null && bat.Rooms.Count > 0)
                {
                    
                    for (int i = 0; i < bat.Rooms.Count; i++)
                    {
                        List<GeneralParams> gpl = null;
                        if (!getBitFromValue(t.Flags1, 9))
                        {
                            // verifie qu'il n'y a pas un job V2pour la room
                            gpl = getJobFilesListV2(bat.Rooms[i].id);
                            // A pending V2 job forces the room into change 1, so the default
                            // branch below refreshes it.
                            if (gpl != null && gpl.Count > 0)
                            {
                                AjouteDebug("Room= " + bat.Rooms[i].name + " jobsV2 found");
                                bat.Rooms[i].change = 1;
                            }
                        }

                        try
                        {
                            // For this one room id, the change value is also written to the
                            // building's AjouteDebugCleode trace.
                            if (bat.Rooms[i].id == 182)
                            {
                                AjouteDebugCleode(bat.id, "Room= " + bat.Rooms[i].name + " change=" + bat.Rooms[i].change);
                            }

                            AjouteDebug("Room= " + bat.Rooms[i].name + " change=" + bat.Rooms[i].change);
                            // Change 3 records an error time, in the room and in SQL, and clears
                            // the change. Change 4 closes the room's connection once notifications
                            // have been quiet for more than 4 s. Every other value goes to the
                            // default branch.
                            switch (bat.Rooms[i].change)
                            {
                                case 3:
                                    // peut etre qu'il s'agit d'une room en erreur ?
                                    AjouteDebug("Room= " + bat.Rooms[i].name + " set last Error.");
                                    bat.Rooms[i].lastError = DateTime.Now;
                                    myTELREVEXHelper.TELREVEX.telrevexEVW.RoomUpdateErrorSQL(bat.Rooms[i].id, bat.Rooms[i].lastError);
                                    bat.Rooms[i].change = 0;
                                    break;
                                case 4:
                                    // on hibernate les connexions
                                    {
                                        DateTime now = DateTime.Now;
                                        TimeSpan ts = now.Subtract(bat.Rooms[i].lastChangeNotify);
                                        // For example, if the last notification came 3 s ago, the
                                        // room stays at 4 and is checked again on the next pass.
                                        if (ts.TotalSeconds > 4)
                                        {
                                            AjouteDebug("Room= " + bat.Rooms[i].name + " receive end of notifications");
                                            bat.Rooms[i].change = 0;
                                            bat.Rooms[i].closeConnection();
                                            bat.Rooms[i].lastChangeNotify = now;
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        DateTime now = DateTime.Now;
                                        TimeSpan timeSpanV1Error = now.Subtract(bat.Rooms[i].lastError);
                                        // This hold is 10 minutes while chercheEvenementsRoom
                                        // holds for 15. A room whose error is 12 minutes old
                                        // passes here, but is then skipped there with its change
                                        // cleared.
                                        if (((int)timeSpanV1Error.TotalMinutes) < 10)
                                        {
                                            // in error, do not allow sending TELREVEX Data;
                                            break;
                                        }

                                        // verifie notification cree une erreur si erreur probleme d'acces
                                        verifieNotifications(t, bat, bat.Rooms[i]);

                                        // change is read after verifieNotifications, which can
                                        // alter it.
                                        if (bat.Rooms[i].change != 0)
                                        {
                                            bool doIt = true;
                                            if (bat.Rooms[i].change == 2)
                                            {
                                                // cherche la dernier fois ou on a fais une requete
                                                now = DateTime.Now;
                                                // Change 2 is throttled: if the last request was 4 s
                                                // ago the room keeps change 2 and waits, and at 6 s
                                                // or more it is refreshed.
                                                TimeSpan ts = now.Subtract(bat.Rooms[i].lastChange);
                                                if (ts.TotalSeconds < 6)
                                                {
                                                    // le dernier pas y'a moins de 6 secondes
                                                    doIt = false;
                                                }
                                            }
                                            if (doIt)
                                            {
                                                if (p.modeDebug)
                                                {
                                                    AjouteDebug("testeExchangeNotif détecté pour room=" + bat.Rooms[i].name);
                                                }
                                                // If the task is no longer in state 1, the pass ends
                                                // here, so lights, floor dumps and avertiNV are all
                                                // skipped for this pass.
                                                if (taskStates[delay] != 1)
                                                {
                                                    // peut on l'arreter
                                                    return;
                                                }

                                                // Mode 0 without force or stats, so the room's
                                                // change is cleared after the refresh.
                                                chercheEvenementsRoom(t, bat, bat.Rooms[i], false, 0, gpl, false);
                                                changementFloor = true;
                                            }
                                        }
                                        break;
                                    }
                            }
                        }
                        catch (Exception e1)
                        {
                            AjouteDebug("chercheEvenementsBatimentChange Exception1: " + e1.Message);
                        }
                    }
                }
                // gestion de la lumière pour les rooms 

                if (bat.capteurLum != 0 && bat.domoticServerID != 0)
                {
                     // Lights are handled only when the building has both a light sensor and a
                     // domotic server id.
                     gereBatimentLum(t, bat);
                }
                else
                {
                    AjouteDebug("ne gere pas gereBatimentLum");
                }

                // Floors are rebuilt only if a room was refreshed, and then only those floors with
                // a room saved later than the floor.
                if (changementFloor)
                {
                    refaitEvenementsFloors(t, bat, true);
                }
                if(!getBitFromValue(t.Flags1, 9) && t.avertirID != null  && t.avertirID.Count > 0)
                {
                    avertiNV(t.avertirID);
                }
            }
            catch (Exception e)
            {
                AjouteDebug("chercheEvenementsBatimentChange Exception: " + e.Message);
            }
        }

        /// <summary>
        /// Only writes the ids to the trace, for example rooms 3 and 7 give "avertiNV:3,7".
        /// </summary>
        public void avertiNV(List<int> roomIds)
        {
            string roomIdsS = string.Join(",", roomIds);
            AjouteDebug("avertiNV:"+roomIdsS);
        }

        /// <summary>
        /// If avertirID is null, an empty wsNew\jobs\job_&lt;id&gt;.txt is created at once.
        /// Otherwise the id is queued for avertiNV.
        /// </summary>
        private void avertirRoom(TELREVEXBookingElt t, int id)
        {
            // previent le websocket service
            if (t.avertirID == null)
            {
                string mydir = myTELREVEXHelper.BraraLinOptionsDir + "\\wsNew\\jobs\\job_" + id + ".txt";
                AjouteDebug("avertirRoom WS file=" + mydir);

                myTELREVEXHelper.creeTousDirectory(mydir);

                // cree un fichier txt
                try
                {
                    // CreateText empties any existing file; the file's presence is the signal, not
                    // its content.
                    StreamWriter fs = System.IO.File.CreateText(mydir);
                    fs.Close();
                    fs.Dispose();

                    
                }
                catch
                { }
            }
            else
            {
                t.avertirID.Add(id);
            }
        }

        /// <summary>
        /// True when any room on the floor has a lastSaved later than the floor's own lastSaved.
        /// Any exception, for example a null room list, gives false.
        /// </summary>
        public bool regardeSiDoitRefaireEvenementFloor(TELREVEXBookingElt t, Batiment bat, Floor f)
        {
            try
            {
                int val = f.id;
                // regarde la range max entre lastSaved et lastEWSDate
                // si elle est plus grande que ce qui est stocké dans le floor ==> true
                for (int i = 0; i < bat.Rooms.Count; i++)
                {
                    if (bat.Rooms[i].floorID == val)
                    {
                        // regarde lastEWSDate
                        Room ro = bat.Rooms[i];
                        if (ro.lastSaved > f.lastSaved)
                        {
                            AjouteDebug("regardeSiDoitRefaireEvenementFloor floor=" + f.name + " room=" 
                                + ro.name + " date=" + ro.lastEWSDate.ToShortDateString() + " " + ro.lastEWSDate.ToShortTimeString()
                                + " lastSaved="+ f.lastSaved.ToShortDateString() + " " + f.lastSaved.ToShortTimeString());
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AjouteDebug("regardeSiDoitRefaireEvenementFloor Exception: " + e.Message);
            }
            return false;
        }
        /// <summary>
        /// Builds a TELREVEXBooking for one floor with its rooms, their events and all of the
        /// building's floors. It writes misc\booking\&lt;floor id + 100000&gt;.xml and notifies
        /// through avertirRoom. f.lastSaved is stamped even when the build fails.
        /// </summary>
        public void refaitEvenementsFloor(TELREVEXBookingElt t, Batiment bat, Floor f)
        {
            int val = f.id;

            try
            {
                TELREVEXBooking tb = new TELREVEXBooking();

                DateTime now = DateTime.Now;
                // on cree une nouvelle date juste a minuit
                tb.startDate = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);

                // The window starts at today's midnight and spans at least 2 days; nbreJours 1
                // gives 00:00 today to 00:00 two days later.
                int duree = t.nbreJours;
                if (duree < 2)
                {
                    duree = 2; // au moins 2 jours
                }
                tb.endDate = tb.startDate.AddDays(duree);
                tb.rlu = t.rlu;
                // recupere les rooms qui sont dans le batiment valide
                for (int i = 0; i < bat.Rooms.Count; i++)
                {
                    if (bat.Rooms[i].floorID == val)
                    {
                        // on va chercher les events
                        Room r = bat.Rooms[i];
                        TELREVEXRoomInfo ri = r.copieRI(0);
                        // Plan names become cloud paths with forward slashes and %20 for spaces:
                        // "Plan A.png" gives "TELREVEXCloud:/Medias/videos/Plan%20A.png".
                        if (f.planName != "")
                        {
                            ri.floorPlan = "TELREVEXCloud:\\Medias\\videos\\" + f.planName;
                            ri.floorPlan = ri.floorPlan.Replace('\\', '/');

                            ri.floorPlan = ri.floorPlan.Replace(" ", "%20");
                        }

                        if (f.planName2 != "")
                        {
                            ri.floorPlan2 = "TELREVEXCloud:\\Medias\\videos\\" + f.planName2;
                            ri.floorPlan2 = ri.floorPlan2.Replace('\\', '/');

                            ri.floorPlan2 = ri.floorPlan2.Replace(" ", "%20");
                        }
                        tb.TELREVEXRoomInfos.Add(ri);
                        // The room's old_tvtr list is used when present; otherwise tvtr.
                        List<TELREVEXRoomEvent> ev = r.old_tvtr;
                        
                        if(ev == null)
                        {
                            ev = r.tvtr;
                        }

                        if (ev != null && ev.Count > 0)
                        {
                            // date change à cause de changement
                            if (tb.lastModified < r.lastModified)
                            {
                                // The dump's lastModified becomes the latest lastModified of the
                                // rooms that have events.
                                tb.lastModified = r.lastModified;
                            }


                            now = DateTime.Now;
                            now = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
                            // The cutoff uses the room's own nbreJour, not t.nbreJours. With 3,
                            // events starting before midnight three days ahead are kept, and there
                            // is no lower bound on their start.
                            now = now.AddDays(r.nbreJour);
                            for (int j = 0; j < ev.Count; j++)
                            {
                                if (ev[j].startTime < now)
                                {
                                    tb.TELREVEXRoomEvents.Add(ev[j]);
                                }
                            }
                        }
                    }
                }
                // on recupere les floors
                tb.floors = new List<TELREVEXFloor>();

                // Every floor of the building goes into each floor's dump, with the same path
                // rewrite applied to planName, planName2 and planMask.
                for (int i = 0; i < bat.Floors.Count; i++)
                {
                    TELREVEXFloor t1 = bat.Floors[i].copie();

                    if (t1.planName != "")
                    {
                        t1.planName = "TELREVEXCloud:\\Medias\\videos\\" + t1.planName;
                        t1.planName = t1.planName.Replace('\\', '/');

                        t1.planName = t1.planName.Replace(" ", "%20");
                    }

                    if (t1.planName2 != "")
                    {
                        t1.planName2 = "TELREVEXCloud:\\Medias\\videos\\" + t1.planName2;
                        t1.planName2 = t1.planName2.Replace('\\', '/');

                        t1.planName2 = t1.planName2.Replace(" ", "%20");
                    }

                    if (t1.planMask != "")
                    {
                        t1.planMask = "TELREVEXCloud:\\Medias\\videos\\" + t1.planMask;
                        t1.planMask = t1.planMask.Replace('\\', '/');

                        t1.planMask = t1.planMask.Replace(" ", "%20");
                    }
                    tb.floors.Add(t1);
                }

                // on stocke dans le dump
                val += 100000;

                // Floor 12, for example, is written as 100012.xml, and the same number is passed
                // to avertirRoom.
                string spath = val + ".xml";

                // logo
                tb.logo = t.logo;
                // The logo, flags and calendar number are copied from the configuration into every
                // floor dump.
                tb.flags = t.flags;

                tb.calendarNum = t.calendarNum; ;

                string fileName = myTELREVEXHelper.TELREVEX.BraraLinDir + "\\misc\\booking\\" + spath;
                myTELREVEXHelper.creeTousDirectory(fileName);

                tb.write(fileName);

                // previens le websocket
                avertirRoom(t, val);
            }
            catch (Exception e)
            {
                AjouteDebug("refaitEvenementsFloor Exception: " + e.Message);
            }
            // Stamped after the try, so a failed build still counts as saved and
            // regardeSiDoitRefaireEvenementFloor will not ask again until a room saves later.
            f.lastSaved = DateTime.Now;
        }
        /// <summary>
        /// With mode false every floor is rebuilt; with mode true, only floors that
        /// regardeSiDoitRefaireEvenementFloor selects.
        /// </summary>
        public void refaitEvenementsFloors(TELREVEXBookingElt t, Batiment bat, bool mode)
        {
            try
            {
                if (bat.Floors != null && bat.Floors.Count > 0)
                {
                    for (int i = 0; i < bat.Floors.Count; i++)
                    {
                        bool doIt = true;
                        if (mode)
                        {
                            doIt = regardeSiDoitRefaireEvenementFloor(t, bat, bat.Floors[i]);
                        }
                        if (doIt)
                        {
                            refaitEvenementsFloor(t, bat, bat.Floors[i]);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AjouteDebug("refaitEvenementsFloors Exception: " + e.Message);
            }
        }
        /// <summary>
        /// Full refresh of a building. For each room, V2 jobs are read, metArgument is called, and
        /// lastError is reset to 1900 so both error holds pass. The room is then polled with the
        /// caller's force flag.
        /// </summary>
        public void chercheEvenementsBatiment1(TELREVEXBookingElt t, Batiment bat, int delay, bool force)
        {
            // recupere les événements pour chaque room

            try
            {
                AjouteDebug("chercheEvenementsBatiment1 " + t.filename);
     
                if (bat.Rooms != null && bat.Rooms.Count > 0)
                {
                    for (int i = 0; i < bat.Rooms.Count; i++)
                    {
                        List<GeneralParams> gpl = null;
                        if (!getBitFromValue(t.Flags1, 9))
                        {
                            // verifie qu'il n'y a pas un job V2pour la room
                            gpl = getJobFilesListV2(bat.Rooms[i].id);
                            if (gpl != null && gpl.Count > 0)
                            {
                                AjouteDebug("Room= " + bat.Rooms[i].name + " jobsV2 found");
                                bat.Rooms[i].change = 1;
                            }
                        }
                        // reset the lock

                        bat.Rooms[i].metArgument();

                        // on reset à 1900 (force full update)
                        bat.Rooms[i].lastError = new DateTime(1900, 1, 1);

                        // Checked before each room, so a stop request ends the full refresh
                        // partway, leaving the remaining rooms unpolled.
                        if (taskStates[delay] != 1)
                        {
                            // peut on l'arreter
                            return;
                        }
                        chercheEvenementsRoom(t, bat, bat.Rooms[i], force, 0, gpl, false);
                    }
                }

            }
            catch (Exception e)
            {
                AjouteDebug("chercheEvenementsBatiment1 Exception: " + e.Message);
            }
        }
    }
}
