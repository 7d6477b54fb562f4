/*
 * Turns sensor report files and calendar push notification files into sensor updates, alert mails
 * and room settings, and builds daily occupancy statistics per room. gereCapteurTask polls in a
 * loop: about every 1.1 s it calls traiteMessages, traiteErreurs, traiteGoogleNotifs and
 * traiteCleodeFiles, and each of those deletes the files it has handled. A sensor record is split
 * on '!' into records and on ',' into five fields, then handled under a lock on its building.
 * faitStats walks the days since a room's lastStat, gets events through chercheStatsRoom into the
 * room's tvtr list, and traiteStats cuts each event into per-day minute ranges. capteurTaskState
 * and the taskStates list work as handshakes between arreteTasks, startTask and the running tasks.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Globalization;
using System.Linq;
using QuaviZo.sources;

namespace QuaviZo.booking
{
    partial class bookingSystem
    {
        /// <summary>
        /// Handles one record of the form batID,date,numCom,numParam,IEEE, where the date is
        /// dd/MM/yyyy HH:mm:ss in fr-FR culture. A record with any other number of comma-separated
        /// fields is ignored without logging. A bad integer becomes 0. A bad date throws, and the
        /// outer catch logs it and drops the record. The sensor is looked up or created, the
        /// command goes to gereCapteurCommande, and command 2 also runs the battery alarm rules.
        /// </summary>
        public void traiteCleodeOneFile(string com)
        {
            if ((com == null) || (com == ""))
                return;
            try
            {
                List<string> parts = com.Split(',').ToList();
                if (parts.Count == 5)
                {
                    // A batID that fails to parse stays 0, and the building lookup below then uses
                    // id 0.
                    int batID = 0;
                    try
                    {
                        batID = int.Parse(parts[0]);
                    }
                    catch
                    {
                    }
                    CultureInfo cultureinfo = new CultureInfo("fr-FR");
                    DateTime dt = DateTime.ParseExact(parts[1], "dd/MM/yyyy HH:mm:ss", cultureinfo);
                    int numCom = 0;
                    try
                    {
                        numCom = int.Parse(parts[2]);
                    }
                    catch
                    {
                    }
                    int numParam = 0;
                    try
                    {
                        numParam = int.Parse(parts[3]);
                    }
                    catch
                    {
                    }
                    string IEEEString = parts[4];
                    AjouteDebug("traiteCleodeOneFile batID=" + batID + " date=" + dt.ToString("yyyy-MM-dd HH:mm:ss", cultureinfo) + " com=" + numCom + " numParam=" + numParam + " string=" + IEEEString);
                    AjouteDebugCleode(batID, "traiteCleodeOneFile batID=" + batID + " date=" + dt.ToString("yyyy-MM-dd HH:mm:ss", cultureinfo) + " com=" + numCom + " numParam=" + numParam + " string=" + IEEEString);
                    bool bok = true;
                    // Command 99 is logged above but gets no further handling.
                    if (numCom == 99)
                        bok = false;
                    if (bok)
                    {
                        Batiment b = findBatiment(batID);
                        if (b == null)
                        {
                            AjouteDebug("traiteCleodeOneFile batiment NON trouve pour id=" + batID);
                            return;
                        }

                        // The lock on the building object makes records for the same building take
                        // turns, including the sensor reload and sensor creation. Records for
                        // different buildings can run in parallel.
                        lock (b)
                        {
                            // The building's sensors are reloaded before the lookup and again at
                            // the end, so a sensor created or changed here is in the list for the
                            // next record.
                            chargeCapteurs(b);
                            capteur cp = null;
                            {
                                // The lookup key is building id plus IEEE string, so the same IEEE
                                // under two buildings gives two separate sensors.
                                cp = findCapteur(batID, IEEEString);
                                if (cp != null)
                                {
                                    AjouteDebugCleode(b.id, "traiteCleodeOneFile capteur trouve pour IEEE=" + IEEEString + " id=" + cp.id + " numCom=" + numCom + " numParam=" + numParam);
                                    AjouteDebug("traiteCleodeOneFile capteur trouve pour IEEE=" + IEEEString + " id=" + cp.id + " numCom=" + numCom + " numParam=" + numParam);
                                }
                                else
                                {
                                    AjouteDebugCleode(b.id, "traiteCleodeOneFile capteur NON trouve pour IEEE=" + IEEEString);
                                    AjouteDebug("traiteCleodeOneFile capteur NON trouve pour IEEE=" + IEEEString);
                                }
                            }
                            if (cp == null)
                            {
                                // An unknown IEEE creates a sensor row on first contact. Its id
                                // comes back from capteurAddSQL.
                                cp = new capteur();
                                cp.batID = batID;
                                cp.IEEE = IEEEString;
                                cp.id = myTELREVEXHelper.TELREVEX.telrevexEVW.capteurAddSQL(cp);
                                AjouteDebugCleode(b.id, "traiteCleodeOneFile capteur créé avec id=" + cp.id);
                                AjouteDebug("traiteCleodeOneFile capteur créé avec id=" + cp.id);
                            }
                            // An id of 0 means no usable sensor row exists, so nothing is
                            // forwarded for this record.
                            if (cp.id == 0)
                            {
                                AjouteDebugCleode(b.id, "traiteCleodeOneFile id capteur=0 !!!!");
                                AjouteDebug("traiteCleodeOneFile id capteur=0 !!!!");
                                return;
                            }

                            Room theRoom = null;

                            if (cp.roomID != 0)
                            {
                                // The room is found by matching roomID in the building's Rooms
                                // list. theRoom stays null if no room matches, and the battery
                                // mail then names only the IEEE.
                                for (int ir = 0; ir < b.Rooms.Count; ir++)
                                {
                                    Room r = b.Rooms[ir];
                                    if (r.id == cp.roomID)
                                    {
                                        theRoom = b.Rooms[ir];
                                        string tosend = "";
                                        // Command 3 carries occupancy: numParam 1 logs motion, and
                                        // any other value logs inactivity.
                                        if (numCom == 3)
                                        {
                                            if (numParam == 1)
                                            {
                                                tosend = "Room:" + r.name + ". Mouvement détecté";
                                            }
                                            else
                                            {
                                                tosend = "Room:" + r.name + ". Inactivité détectée";
                                            }
                                        }

                                        if (tosend != "")
                                            AjouteDebugCleode(batID, tosend);
                                        break;
                                    }
                                }
                            }
                            else
                                AjouteDebug("traiteCleodeOneFile pas de capteur associé!");

                            if (numCom == 3)
                            {
                                AjouteDebugCleode(b.id, "avant gereCapteurCommande occupancy = " + numParam);
                            }
                            // Every command other than 99 is forwarded here, with an empty last
                            // argument, before any battery handling.
                            myTELREVEXHelper.TELREVEX.telrevexEVW.gereCapteurCommande(cp.id, numCom, numParam, dt, "");

                            //gere Zmove!!!!
                            if (numCom == 2)
                            {
                                // metArgument is called before alarmSentValue is read.
                                // faitArgument is called after each change to the alarm fields,
                                // and gereCapteurCommande command 4 then passes cp.Param1 on.
                                cp.metArgument();
                                int alarmValue = 27;
                                int cleanValue = 24;
                                // Clears the alarm when a reading is above both the stored alarm
                                // value and 27. Example: stored 23, then a reading of 30 clears
                                // the stored value and date. 30 is above 27, so no new alarm
                                // follows.
                                if ((cp.alarmSentValue != 0) && (numParam > cp.alarmSentValue) && (numParam > alarmValue))
                                {
                                    //clean
                                    cp.alarmSentValue = 0;
                                    cp.alarmSentDate = new DateTime(1900, 1, 1);
                                    cp.faitArgument();
                                    myTELREVEXHelper.TELREVEX.telrevexEVW.gereCapteurCommande(cp.id, 4, 0, dt, cp.Param1);
                                }
                                // At or below 27, a first reading always mails. After that, only a
                                // drop below 24 from a stored value above 24 mails again. Example:
                                // 26 mails and stores 26; 25 does nothing; 23 mails and stores 23;
                                // 22 does nothing because 23 is not above 24.
                                if (numParam <= alarmValue)
                                {
                                    bool bSendAlarm = false;
                                    if (cp.alarmSentValue != 0)
                                    {
                                        if ((numParam < cleanValue) && (cp.alarmSentValue > cleanValue))//cleanning
                                        {
                                            bSendAlarm = true;
                                        }
                                    }
                                    else
                                    {
                                        bSendAlarm = true;
                                    }

                                    if (bSendAlarm)
                                    {
                                        cp.alarmSentValue = numParam;
                                        cp.alarmSentDate = System.DateTime.Now;
                                        cp.faitArgument();

                                        myTELREVEXHelper.TELREVEX.telrevexEVW.gereCapteurCommande(cp.id, 4, 0, dt, cp.Param1);

                                        // Each line ends with an HTML break plus CRLF, so the text
                                        // reads as lines both as HTML and as plain text.
                                        string crlfOn = "<br/>\r\n";

                                        // Recipients come from the building's booking element. The
                                        // battery percentage in the text is getPCBattery applied
                                        // to the raw numParam.
                                        List<string> addresses = getMailAddress(b.bookingElt);
                                        string mess = "";
                                        mess = mess + "ceci est un mail envoyé de manière automatique par le cloud BraraLin" + crlfOn;
                                        if (theRoom != null)
                                            mess = mess + "ZMove salle " + theRoom.name + " (IEEE=" + cp.IEEE + ") battery=" + getPCBattery(numParam) + "%";
                                        else
                                            mess = mess + "ZMove IEEE=" + cp.IEEE + " battery=" + getPCBattery(numParam) + "%";
                                        AjouteDebugCleode(b.id, "doit envoyer mal pour battery:"+mess);

                                        string subj = "Cloud:" + myTELREVEXHelper.QuaviZoName + " - ZMOVE battery report";
                                        envoieMail(addresses, subj, mess, true);
                                    }
                                }

                                AjouteDebugCleode(b.id, "avant gereCapteurCommande occupancy = " + numParam);
                            }
                            chargeCapteurs(b);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AjouteDebug("traiteCleodeOneFile Exception: " + e.Message);
            }
        }

        /// <summary>
        /// Splits the file content on '!' and handles each piece as one record. Empty pieces, such
        /// as one after a trailing '!', return at once in traiteCleodeOneFile. That method catches
        /// its own exceptions, so one bad record does not stop the ones after it.
        /// </summary>
        public void traiteCleodeFile(string com)
        {
            if ((com == null) || (com == ""))
                return;

            List<string> parts = com.Split('!').ToList();
            if (parts.Count > 0)
            {
                for (int i = 0; i < parts.Count; i++)
                {
                    traiteCleodeOneFile(parts[i]);
                }
            }
        }

        /// <summary>
        /// Applies one calendar notification to a room. It advances and saves the watch expiry
        /// date, moves the watch state from 0 or 1 to 2, and on val 1 raises the signal flag. The
        /// watch-state and signal changes stay in memory: no save call follows them in this method.
        /// </summary>
        public void traiteGoogleNotifRoom(Room r, int val, string expirationDate)
        {
            AjouteDebug("!!!! traiteGoogleNotifRoom name=" + r.name + " val=" + val + " expirationDate=" + expirationDate);
            try
            {
                // DateTime.Parse uses the current culture. On failure the catch logs it and the
                // stored date is left as it was.
                DateTime dtREF = DateTime.Parse(expirationDate);
                AjouteDebug("!!!! traiteGoogleNotifRoom name=" + r.name + " après date");

                // The expiry date only ever moves forward. An older or equal notification does not
                // rewrite the room row.
                if (r.googleWatchEventDate < dtREF)
                {
                    AjouteDebug("!!!! traiteGoogleNotifRoom name=" + r.name + " update date");
                    r.googleWatchEventDate = dtREF;
                    r.faitArgument();
                    myTELREVEXHelper.TELREVEX.telrevexEVW.RoomUpdateSQL(r);
                }
            }
            catch (Exception e)
            {
                if (e.Message != null)
                    AjouteDebug("chercheEvenementsMain exception error:" + e.Message);
            }
            // 1900-01-01 is the "never set" value. If it is still there, for example because
            // parsing failed on the first notification, the current time is saved instead.
            if (r.googleWatchEventDate == new DateTime(1900, 1, 1))
            {
                AjouteDebug("!!!! traiteGoogleNotifRoom save DATE for name=" + r.name);
                r.googleWatchEventDate = System.DateTime.Now;
                r.faitArgument();
                myTELREVEXHelper.TELREVEX.telrevexEVW.RoomUpdateSQL(r);
            }

            if ((r.googleWatchEvent == 1) || (r.googleWatchEvent == 0))
            {
                r.googleWatchEvent = 2;
            }

            if (val == 1)
            {
                r.googleWatchSignal = true;
                // The signal date is set only when it is still the 1900-01-01 value, so repeated
                // notifications keep the time of the first one.
                if (r.googleWatchSignalDate == new DateTime(1900, 1, 1))
                    r.googleWatchSignalDate = System.DateTime.Now;
            }
        }
        /// <summary>
        /// Finds the room whose calendarId equals command1 cut at its first '/'. Example: "abc/xyz"
        /// matches calendarId "abc". A command1 with no '/' does nothing. Every matching room in
        /// every building and element is handled, because no loop breaks on a match.
        /// </summary>
        public void traiteGoogleNotif(GeneralParams gp)
        {
            if (gp == null)
                return;
            if (gp.command1 == "")
                return;


            int ind = gp.command1.IndexOf('/');
            if (ind != -1)
            {
                // Overwrites gp.command1 in place, so the caller's object keeps the shortened id.
                gp.command1 = gp.command1.Substring(0, ind);

                if (p != null)
                {
                    if ((p.TELREVEXBookingElts != null) && (p.TELREVEXBookingElts.Count > 0))
                    {
                        for (int i = 0; i < p.TELREVEXBookingElts.Count; i++)
                        {
                            TELREVEXBookingElt t = p.TELREVEXBookingElts[i];
                            // A failure in one booking element is logged and the loop goes on to
                            // the next element.
                            try
                            {
                                if (t.Batiments != null)
                                {
                                    if (t.Batiments.Count > 0)
                                    {
                                        for (int j = 0; j < t.Batiments.Count; j++)
                                        {
                                            Batiment bat = t.Batiments[j];
                                            if (bat.Rooms != null)
                                            {
                                                if (bat.Rooms.Count > 0)
                                                {
                                                    for (int k = 0; k < bat.Rooms.Count; k++)
                                                    {
                                                        Room r = bat.Rooms[k];
                                                        if (r.calendarId == gp.command1)
                                                        {
                                                            traiteGoogleNotifRoom(r, gp.var1, gp.command2);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                if (e.Message != null)
                                    AjouteDebug("chercheEvenementsMain exception error:" + e.Message);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles every notif_*.xml file in the googleNotifs folder, then deletes them. Each file
        /// is queued for deletion before it is loaded, so a file that fails to load is still
        /// deleted.
        /// </summary>
        public void traiteGoogleNotifs()
        {
            try
            {
                List<string> aSupprimer = new List<string>();
                string[] fileEntries = Directory.GetFiles(myTELREVEXHelper.TELREVEX.BraraLinLocalDirectory + @"\prive\dotnet\TELREVEXBooking\googleNotifs", "notif_*.xml");
                foreach (string fileName in fileEntries)
                {
                    aSupprimer.Add(fileName);
                    GeneralParams gp = new GeneralParams();
                    gp = gp.load(fileName);
                    if (gp != null)
                        traiteGoogleNotif(gp);
                }
                // Deletion runs only after all files are handled. An exception during handling
                // jumps to the outer catch and skips deletion, so that pass's files are handled
                // again on the next pass.
                if (aSupprimer.Count > 0)
                {
                    for (int i = 0; i < aSupprimer.Count; i++)
                    {

                        try
                        {
                            // A failed delete is ignored, so that file is read again on the next
                            // pass.
                            File.Delete(aSupprimer[i]);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AjouteDebug("traiteGoogleNotifs Exception: " + e.Message);
            }
        }

        /// <summary>
        /// Reads every F_*.txt file in the sensor files folder, passes its whole content to
        /// traiteCleodeFile, then deletes the files that were read.
        /// </summary>
        public void traiteCleodeFiles()
        {
            try
            {
                List<string> aSupprimer = new List<string>();
                string[] fileEntries = Directory.GetFiles(myTELREVEXHelper.TELREVEX.BraraLinLocalDirectory + @"\prive\dotnet\TELREVEXBooking\Cleode\files", "F_*.txt");
                foreach (string fileName in fileEntries)
                {
                    string com;
                    try
                    {
                        StreamReader sr = new StreamReader(fileName);
                        com = sr.ReadToEnd();
                        sr.Close();
                        sr.Dispose();
                    }
                    catch (Exception ex)
                    {
                        AjouteDebug("traiteCleodeFiles read Exception: " + ex.Message);
                        // A file that cannot be read is left out of the delete list, so it is
                        // tried again on the next pass.
                        continue;
                    }
                    aSupprimer.Add(fileName);
                    traiteCleodeFile(com);
                }
                if (aSupprimer.Count > 0)
                {
                    for (int i = 0; i < aSupprimer.Count; i++)
                    {

                        try
                        {
                            File.Delete(aSupprimer[i]);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AjouteDebug("traiteCleodeFiles Exception: " + e.Message);
            }
        }
        /// <summary>
        /// Runs until capteurTaskState is no longer 1. The counter goes up once per 100 ms sleep,
        /// and the work runs when it passes 10, so there are about 1.1 s of sleep between passes
        /// plus the time the work takes.
        /// </summary>
        public void gereCapteurTask()
        {
            try
            {
                AjouteDebug("gereCapteurTask");

                capteurTaskState = 1;
                int md5attente = 0;
                while (capteurTaskState == 1)
                {
                    md5attente++;
                    if (md5attente > 10)
                    {
                        md5attente = 0;
                        traiteMessages();
                        traiteErreurs();
                        traiteGoogleNotifs();
                        traiteCleodeFiles();
                    }
                    System.Threading.Thread.Sleep(100);
                }
                AjouteDebug("gereCapteurTask quit");
            }
            catch (Exception e)
            {
                AjouteDebug("gereCapteurTask Exception: " + e.Message);
            }
            // Set after the loop ends or an exception is caught. This ends the wait in
            // arreteTasks, which loops while the state is 0.
            capteurTaskState = 2;

        }

        /// <summary>
        /// Starts one task per building, across all booking elements, through
        /// chercheEvenementsBatiment(i, j, numTask). taskStates[numTask] belongs to that task and
        /// starts at 0. tasks and taskStates are rebuilt from empty and grow together, one entry
        /// each per building.
        /// </summary>
        public void startTask()
        {
            try
            {                
                tasks = new List<Task>();
                taskStates = new List<int>();
                int numTask = 0;
                if ((p != null) && (p.TELREVEXBookingElts != null) && (p.TELREVEXBookingElts.Count > 0))
                {
                    for (int i = 0; i < p.TELREVEXBookingElts.Count; i++)
                    {
                        try
                        {
                            if (p.TELREVEXBookingElts[i].Batiments != null)
                            {
                                if (p.TELREVEXBookingElts[i].Batiments.Count > 0)
                                {
                                    for (int j = 0; j < p.TELREVEXBookingElts[i].Batiments.Count; j++)
                                    {
                                        AjouteDebug("!!!startTask " + p.TELREVEXBookingElts[i].filename + " bat=" + j);
                                        taskStates.Add(0);

                                        { Task task = Task.Factory.StartNew(() => chercheEvenementsBatiment(i, j, numTask)); tasks.Add(task); }
                                        AjouteDebug("!!!startTask after add " + j);
                                        // The lambda captures i, j and numTask as variables, not
                                        // as values. Blocking until this task's entry leaves 0
                                        // keeps them unchanged until the task has read them. If
                                        // the entry never changes, startTask does not return.
                                        while (taskStates[numTask] == 0)
                                        {
                                            System.Threading.Thread.Sleep(100);
                                        }
                                        numTask++;

                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            if (e.Message != null)
                                AjouteDebug("chercheEvenementsMain exception error:" + e.Message);
                        }
                    }
                }
                else
                {
                    AjouteDebug("startTask: no task to start!");
                }
            }
            catch (Exception e)
            {
                if (e.Message != null)
                    AjouteDebug("startTask exception error:" + e.Message);
            }
        }

        /// <summary>
        /// Recomputes statistics only from 20:00 to 05:59 local time. faitStats skips rooms that
        /// are up to date, so calling this often at night costs little.
        /// </summary>
        public void regardeSiDoitFaireStats(TELREVEXBookingElt t, Batiment bat)
        {
            DateTime dt = System.DateTime.Now;
            if ((dt.Hour < 6) || (dt.Hour > 19))
            {
                //la nuit il faut recharger les stats
                faitStats(t, bat);
            }
        }

        /// <summary>
        /// Returns true only when the stored row for the building has a later lastModified than the
        /// copy in memory. A missing row gives false.
        /// </summary>
        public bool regardeSiDoitRechargerBat(TELREVEXBookingElt t, Batiment bat)
        {
            List<Batiment> lb = myTELREVEXHelper.TELREVEX.telrevexEVW.getBatimentSQL(bat.id, 1);
            if ((lb != null) && (lb.Count > 0))
            {
                Batiment bNew = lb[0];
                bNew.metArgument();
                if (bNew.lastModified > bat.lastModified)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// For each room, lastStat is the first day not yet handled. Days are handled one at a time
        /// from lastStat up to, but not including, yesterday's midnight, and the new lastStat is
        /// then saved.
        /// </summary>
        public void faitStats(TELREVEXBookingElt t, Batiment bat)
        {
            if (bat.Rooms != null)
            {
                if (bat.Rooms.Count > 0)
                {
                    for (int j = 0; j < bat.Rooms.Count; j++)
                    {
                        try
                        {
                            int nbreJours = 0;
                            // dtStat becomes yesterday at midnight. Example: on the 10th it is the
                            // 9th at 00:00.
                            DateTime dtStat = DateTime.Now;
                            dtStat = new DateTime(dtStat.Year, dtStat.Month, dtStat.Day, 0, 0, 0);
                            dtStat = dtStat.AddDays(-1);
                            if (bat.Rooms[j].lastStat == new DateTime(1900, 1, 1))
                            {
                                // With no statistics yet, 365 days are handled, from 364 days
                                // before yesterday up to yesterday. lastStat then becomes today.
                                nbreJours = 365;
                                dtStat = dtStat.AddDays(-nbreJours + 1);
                                AjouteDebug("faitStats no stsats for romm:" + bat.Rooms[j].name);
                            }
                            else
                            {
                                if (bat.Rooms[j].lastStat < dtStat)
                                {
                                    // Example: yesterday is the 9th and lastStat is the 7th, so 2
                                    // days are handled, the 7th and the 8th, and lastStat becomes
                                    // the 9th. The cast drops any part day.
                                    nbreJours = (int)dtStat.Subtract(bat.Rooms[j].lastStat).TotalDays;
                                    dtStat = bat.Rooms[j].lastStat;
                                }
                            }
                            if (nbreJours != 0)
                            {
                                AjouteDebug("faitStats doit faire stats pour room:" + bat.Rooms[j].name + " nbreJours=" + nbreJours);
                                for (int ij = 0; ij < nbreJours; ij++)
                                {
                                    // tvtr is replaced with an empty list before each day, so
                                    // traiteStats sees only the events chercheStatsRoom added for
                                    // that day.
                                    bat.Rooms[j].tvtr = new List<TELREVEXRoomEvent>();
                                    chercheStatsRoom(t, bat, bat.Rooms[j], dtStat, 1);
                                    if (bat.Rooms[j].tvtr.Count > 0)
                                    {
                                        AjouteDebug("faitStats for day " + dtStat.ToShortDateString() + " nbre=" + bat.Rooms[j].tvtr.Count);
                                        traiteStats(bat.Rooms[j], dtStat);
                                    }
                                    dtStat = dtStat.AddDays(1);
                                }
                                // lastStat is saved only when at least one day ran. An exception
                                // skips the save, so those days are handled again on the next
                                // call.
                                bat.Rooms[j].lastStat = dtStat;
                                myTELREVEXHelper.TELREVEX.telrevexEVW.RoomUpdateStatsSQL(bat.Rooms[j]);
                            }
                        }
                        catch (Exception e)
                        {
                            AjouteDebug("faitStats Exception1: " + e.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets p.maxEvents to 1000 before running faitStats for every building of every booking
        /// element. A failure in one element is logged and the next element is still handled.
        /// </summary>
        public void startStats()
        {
            try
            {
                AjouteDebug("startStats count=" + p.TELREVEXBookingElts.Count);
                p.maxEvents = 1000;
                //faut recalculer les stats

                for (int i = 0; i < p.TELREVEXBookingElts.Count; i++)
                {
                    TELREVEXBookingElt t = p.TELREVEXBookingElts[i];
                    try
                    {
                        if (t.Batiments != null)
                        {
                            if (t.Batiments.Count > 0)
                            {
                                for (int j = 0; j < t.Batiments.Count; j++)
                                {
                                    Batiment bat = t.Batiments[j];
                                    faitStats(t, bat);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        if (e.Message != null)
                            AjouteDebug("startStats exception error:" + e.Message);
                    }
                }

            }
            catch (Exception e)
            {
                if (e.Message != null)
                    AjouteDebug("startStats exception error:" + e.Message);
            }
            AjouteDebug("end startStats");
        }

        /// <summary>
        /// Turns each event in r.tvtr into RoomStat rows, one per calendar day the event covers,
        /// with hdeb and hfin in minutes since midnight (0 to 1440) and jour as the DayOfWeek
        /// number, where Sunday is 0. All rows are saved in one RoomStatsUpdateSQL call.
        /// </summary>
        public void traiteStats(Room r, DateTime lastDate)
        {
            try
            {
                if (r != null)
                {
                    if (r.tvtr != null)
                    {
                        if (r.tvtr.Count > 0)
                        {
                            List<RoomStat> rsl = new List<RoomStat>();
                            //parse res
                            for (int i = 0; i < r.tvtr.Count; i++)
                            {
                                TELREVEXRoomEvent rel = r.tvtr[i];
                                // Events of zero length give no rows.
                                if (rel.startTime != rel.endTime)
                                {
                                    DateTime st = new DateTime(rel.startTime.Year, rel.startTime.Month, rel.startTime.Day);
                                    DateTime nd = new DateTime(rel.endTime.Year, rel.endTime.Month, rel.endTime.Day);
                                    // An event ending exactly at midnight ends on the previous day.
                                    // Example: 22:00 to 00:00 the next day gives one record, 1320
                                    // to 1440.
                                    if (nd == rel.endTime)
                                        nd = nd.AddDays(-1);
                                    // Example of an event within one day: 09:15 to 10:45 gives
                                    // hdeb 555 and hfin 645.
                                    if (st == nd)
                                    {
                                        RoomStat rs = new RoomStat();
                                        rs.roomID = r.id;
                                        rs.startDate = rel.startTime;
                                        rs.endDate = rel.endTime;
                                        rs.hdeb = rel.startTime.Hour * 60 + rel.startTime.Minute;
                                        rs.hfin = rel.endTime.Hour * 60 + rel.endTime.Minute;
                                        // hfin is 0 only for an end exactly at midnight, which is
                                        // stored as 1440, the end of the day.
                                        if (rs.hfin == 0)
                                            rs.hfin = 1440;
                                        rs.jour = (int)rel.startTime.DayOfWeek;
                                        AjouteDebug("traiteStats ajoute " + rs.jour + " startTime=" + rel.startTime.ToShortDateString());
                                        rsl.Add(rs);
                                    }
                                    else
                                    {
                                        DateTime nextDay;
                                        RoomStat rs = new RoomStat();
                                        rs.roomID = r.id;
                                        rs.startDate = rel.startTime;
                                        // The first row runs from the start time to the next
                                        // midnight. Example: 22:00 Monday to 03:30 Wednesday gives
                                        // a Monday row from 1320 to 1440.
                                        nextDay = new DateTime(rel.startTime.Year, rel.startTime.Month, rel.startTime.Day);
                                        nextDay = nextDay.AddDays(1);
                                        rs.endDate = nextDay;
                                        rs.hdeb = rel.startTime.Hour * 60 + rel.startTime.Minute;
                                        rs.hfin = 1440;
                                        rs.jour = (int)rel.startTime.DayOfWeek;
                                        rsl.Add(rs);
                                        AjouteDebug("traiteStats ajoute1 " + rs.jour + " startTime=" + rel.startTime.ToShortDateString());
                                        //passe par les jours entiers
                                        TimeSpan ts = nd.Subtract(st);
                                        // ts counts midnights between the first and last day. Each
                                        // midnight after the first adds a full-day row. In the
                                        // example ts is 2, so one Tuesday row from 0 to 1440 is
                                        // added.
                                        if (ts.TotalDays > 1)
                                        {
                                            for (int ij = 0; ij < ts.TotalDays - 1; ij++)
                                            {
                                                rs = new RoomStat();
                                                rs.roomID = r.id;
                                                rs.startDate = nextDay;
                                                rs.jour = (int)nextDay.DayOfWeek;
                                                nextDay = nextDay.AddDays(1);
                                                rs.endDate = nextDay;
                                                rs.hdeb = 0;
                                                rs.hfin = 1440;
                                                rsl.Add(rs);
                                            }
                                        }
                                        //fait le dernier jour incomplet
                                        rs = new RoomStat();
                                        rs.roomID = r.id;
                                        nextDay = nd;
                                        rs.startDate = nextDay;
                                        rs.endDate = rel.endTime;
                                        rs.hdeb = 0;
                                        rs.hfin = rel.endTime.Hour * 60 + rel.endTime.Minute;
                                        // Example: 22:00 Monday to 00:00 Wednesday has nd moved
                                        // back to Tuesday, so ts is 1. The last row is Tuesday, 0
                                        // to 1440, and no full-day row is added.
                                        if (rs.hfin == 0)
                                            rs.hfin = 1440;
                                        nextDay = rel.startTime;
                                        nextDay = nextDay.AddDays(ts.TotalDays);
                                        rs.jour = (int)nextDay.DayOfWeek;
                                        rsl.Add(rs);
                                    }
                                }
                            }
                            myTELREVEXHelper.TELREVEX.telrevexEVW.RoomStatsUpdateSQL(rsl);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AjouteDebug("traiteStats Exception: " + e.Message);
            }
        }

        /// <summary>
        /// Logs, for every room, the total minutes that makeRoomStats finds over a fixed period,
        /// next to the total minutes for that period from getRoomStatsTotalMinutes. Each room's
        /// stored statistics are loaded into rsd.rsl before the call.
        /// </summary>
        public void testeStats()
        {
            try
            {
                roomStatsDemand rsd = new roomStatsDemand();
                rsd.dtStart = new DateTime(2017, 6, 1);
                rsd.dtEnd = new DateTime(2018, 5, 1);
                int nbreTotalMinutes = myTELREVEXHelper.TELREVEX.getRoomStatsTotalMinutes(rsd);
                for (int i = 0; i < p.TELREVEXBookingElts.Count; i++)
                {
                    TELREVEXBookingElt t = p.TELREVEXBookingElts[i];
                    try
                    {
                        if (t.Batiments != null)
                        {
                            if (t.Batiments.Count > 0)
                            {
                                for (int j = 0; j < t.Batiments.Count; j++)
                                {
                                    Batiment bat = t.Batiments[j];
                                    if (bat.Rooms != null)
                                    {
                                        if (bat.Rooms.Count > 0)
                                        {
                                            for (int k = 0; k < bat.Rooms.Count; k++)
                                            {
                                                rsd = new roomStatsDemand();
                                                rsd.idRoom = bat.Rooms[k].id;
                                                rsd.dtStart = new DateTime(2017, 6, 1);
                                                rsd.dtEnd = new DateTime(2018, 5, 1);
                                                rsd.rsl = myTELREVEXHelper.TELREVEX.telrevexEVW.getRoomStatSQL(rsd.idRoom, rsd.dtStart, rsd.dtEnd);
                                                roomStatsResult rsr = myTELREVEXHelper.TELREVEX.makeRoomStats(rsd);
                                                if (rsr.error == "")
                                                {
                                                    AjouteDebug("makeRoomStats for roomID=" + rsd.idRoom + " name=" + bat.Rooms[k].name + " res =" + rsr.totalMinutes + "/" + nbreTotalMinutes);
                                                }
                                                else
                                                {
                                                    AjouteDebug("makeRoomStats error for roomID=" + rsd.idRoom + " name=" + bat.Rooms[k].name + " error=" + rsr.error);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        if (e.Message != null)
                            AjouteDebug("chercheEvenementsMain exception error:" + e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                AjouteDebug("testeStats Exception: " + e.Message);
            }
        }

        /// <summary>
        /// Returns true when at least one entry in taskStates is 1. arreteTasks returns early on
        /// false. It depends on taskStates having at least as many entries as tasks, which
        /// startTask keeps by adding one of each per building.
        /// </summary>
        public bool testeTasks()
        {
            bool b = false;
            if (tasks != null)
            {
                if (tasks.Count > 0)
                {
                    for (int i = 0; i < tasks.Count; i++)
                    {
                        if (taskStates[i] == 1)//arret demandé
                            b = true;
                    }
                }
            }
            return b;
        }
        public void arreteTasks()
        {

            try
            {
                // The sensor loop is stopped only if it is running, that is, in state 1. Setting 0
                // ends its loop, and the wait ends when gereCapteurTask sets 2 on the way out.
                if (capteurTaskState == 1)
                {
                    AjouteDebug("arrete CapteurTask");

                    capteurTaskState = 0;
                    while (capteurTaskState == 0)
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                    AjouteDebug("CapteurTask arrêté");

                    // capteurTask is disposed and set to null, and the state returns to 0, so the
                    // loop can be started again.
                    capteurTask.Dispose();
                    capteurTask = null;
                    capteurTaskState = 0;
                }
            }
            catch (Exception e)
            {
                if (e.Message != null)
                    AjouteDebug("startCapteurTask exception error:" + e.Message);
            }

            if (tasks != null)
            {
                if (tasks.Count > 0)
                {
                    try
                    {
                        if (!testeTasks())//aucune tache ne tourne!
                            return;

                        // Each task in state 1 is switched to -1, and ctt1 counts them.
                        int ctt1 = 0;
                        for (int i = 0; i < tasks.Count; i++)
                        {
                            if (taskStates[i] == 1)//arret demandé
                            {
                                taskStates[i] = -1;
                                ctt1++;
                            }
                        }

                        AjouteDebug("arreteTasks number to stop:" + ctt1);
                        // Waits up to 50 times 200 ms, about 10 s, for every -1 entry to change.
                        // After that the tasks are disposed whether or not they have finished.
                        for (int i = 0; i < 50; i++)
                        {
                            bool btoWait = false;
                            int ctt = 0;
                            for (int j = 0; j < tasks.Count; j++)
                            {
                                if (taskStates[j] == -1)//demande arrêt
                                {
                                    btoWait = true;
                                    ctt++;
                                }
                            }

                            if (!btoWait)
                                break;
                            AjouteDebug("arreteTasks stoping " + ctt + "/" + ctt1);
                            System.Threading.Thread.Sleep(200);
                        }
                        AjouteDebug("arreteTasks1");

                        for (int i = 0; i < tasks.Count; i++)
                        {
                            // Task.Dispose throws InvalidOperationException for a task that has
                            // not completed. The catch then logs it, and the entries after that
                            // one keep their task and state.
                            tasks[i].Dispose();
                            tasks[i] = null;
                            taskStates[i] = 0;
                        }
                    }
                    catch (Exception e)
                    {
                        if (e.Message != null)
                            AjouteDebug("startCapteurTask exception1 error:" + e.Message);
                    }

                }
            }
        }
        
        /// <summary>
        /// Marks one appointment as confirmed in the room's confirmation file,
        /// mediasDir\misc\booking\&lt;roomID&gt;_confirmed.xml. A file that is missing or fails to
        /// load becomes an empty list, and the file is written back after the change.
        /// </summary>
        public string ajouteConfirmation(int roomID, string appointmentID, string mediasDir)
        {
            try
            {
                string confirmationFile = mediasDir + @"\misc\booking\" + roomID + "_confirmed.xml";
                AjouteDebug("ajouteConfirmation roomID=" + roomID + " appointmentID=" + appointmentID + " file=" + confirmationFile);
                TELREVEXBookingConfirmations l = new TELREVEXBookingConfirmations();
                bool bOkToAdd = true;
                l = l.load(confirmationFile);
                if (l == null)
                    l = new TELREVEXBookingConfirmations();
                if ((l.Elts != null) && (l.Elts.Count > 0))
                {
                    for (int i = 0; i < l.Elts.Count; i++)
                    {
                        if (l.Elts[i].id == appointmentID)
                        {
                            // Only the first entry with this id is looked at. If it is already
                            // confirmed, the method returns without writing the file.
                            if (l.Elts[i].confirmed)
                            {
                                AjouteDebug("ajouteConfirmation confirmation déjà existante");
                                return "confirmation déjà existante";
                            }
                            else
                            {
                                l.Elts[i].confirmed = true;
                                l.Elts[i].dt = System.DateTime.Now;
                                bOkToAdd = false;
                                break;
                            }
                        }
                    }
                }

                if (bOkToAdd)
                {
                    TELREVEXBookingConfirmation tbc = new TELREVEXBookingConfirmation();
                    tbc.id = appointmentID;
                    tbc.confirmed = true;
                    tbc.dt = System.DateTime.Now;
                    l.Elts.Add(tbc);
                }
                l.write(confirmationFile);
            }
            catch (Exception e)
            {
                AjouteDebug("ajouteConfirmation Exception: " + e.Message);
            }
            // "OK" is also returned after an exception. The exception is only logged.
            return "OK";
        }


        /// <summary>
        /// Looks up a booking element, a building and a room by their ids, and returns true only
        /// when all three are found. t and bat are assigned as soon as their ids match, so after a
        /// false result they can hold a partial match. A later element with the same idBElt is also
        /// searched and overwrites t.
        /// </summary>
        public bool getTELREVEXBookingElt(int idBElt, int idBat, int idRoom, ref TELREVEXBookingElt t, ref Batiment bat, ref Room r)
        {
            for (int i = 0; i < p.TELREVEXBookingElts.Count; i++)
            {
               
                if (p.TELREVEXBookingElts[i].idBElt == idBElt)
                {
                    t = p.TELREVEXBookingElts[i];
                    if (t.Batiments != null)
                    {
                        if (t.Batiments.Count > 0)
                        {
                            for (int j = 0; j < t.Batiments.Count; j++)
                            {
                                if (t.Batiments[j].id == idBat)
                                {
                                    bat = t.Batiments[j];
                                    if (bat.Rooms != null)
                                    {
                                        if (bat.Rooms.Count > 0)
                                        {
                                            for (int k = 0; k < bat.Rooms.Count; k++)
                                            {
                                                if (bat.Rooms[k].id == idRoom)
                                                {
                                                    r = bat.Rooms[k];
                                                    return true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Builds incident text for a room from its category (1 to 6) and mails it. Only category 4 also
        /// fills typeIncident and info. Other categories add only the header lines.
        /// </summary>
        public void gereMailRessource(ressourceMess rm)
        {
            TELREVEXBookingElt t = null;
            Batiment bat = null;
            Room r = null;
            // If the room cannot be resolved, no mail is sent and rm is left unchanged.
            if (!getTELREVEXBookingElt(rm.idBElt, rm.idBat, rm.idRoom, ref t, ref bat, ref r))
            {
                AjouteDebug("cannot getTELREVEXBookingElt!!");
                return;
            }
            // The resolved objects are stored on rm, so the caller sees them after the call.
            rm.t = t;
            rm.bat = bat;
            rm.r = r;
            string mess = "Salle " + rm.r.name + "\r\n";
            mess = mess + "Batiment " + rm.bat.name + "\r\n";
            mess = mess + "Config " + rm.t.filename + "\r\n";
            mess += "\r\n";

            switch (rm.categorie)
            {
                case 1://// rm.EVENT_CAMERA_ISSUE:
                    mess += "Incident vidéoprojecteur\r\n";
                    mess += "nom du device: " + rm.Name + "\r\n";
                    mess += "message: panne totale\r\n";
                    break;
                case 2://rm.EVENT_LIGHT_ISSUE:
                    mess += "Incident vidéoprojecteur\r\n";
                    mess += "nom du device: " + rm.Name + "\r\n";
                    mess += "message: mauvaise luminosité\r\n";
                    break;
                case 3://rm.EVENT_USER_CAMERA_ISSUE:
                    mess += "Incident vidéoprojecteur\r\n";
                    mess += "nom du device: " + rm.Name + "\r\n";
                    mess += "message utilisateur: " + rm.Param1 + "\r\n";
                    break;
                case 4://rm.EVENT_TOO_HOT_ISSUE:
                    mess += "Incident Chauffage\r\n";
                    mess += "message: pièce trop chaude\r\n";
                    rm.typeIncident = "Chauffage";
                    rm.info = rm.Name + ": pièce trop chaude";
                    break;
                case 5://rm.EVENT_TOO_COLD_ISSUE:
                    mess += "Incident Chauffage\r\n";
                    mess += "message: pièce trop froide\r\n";
                    break;
                case 6://rm.EVENT_USER_HEAT_ISSUE:
                    mess += "Incident Chauffage\r\n";
                    mess += "message utilisateur: " + rm.Param1 + "\r\n";
                    break;
            }
            AjouteDebug("gereMailRessource mess=" + mess);
            List<string> addresses = new List<string>();
            // Entries 3 and 4 of bufSX2 are added as recipients only when they are not empty.
            if (myTELREVEXHelper.TELREVEX.telrevex.tvto.bufSX2[3]!="")
            addresses.Add(myTELREVEXHelper.TELREVEX.telrevex.tvto.bufSX2[3]);
            if (myTELREVEXHelper.TELREVEX.telrevex.tvto.bufSX2[4] !="")
            addresses.Add(myTELREVEXHelper.TELREVEX.telrevex.tvto.bufSX2[4]);
            // A fixed support address is always added, so the mail has a recipient even when both
            // configured entries are empty.
            addresses.Add("alerts@support.example");
            envoieMail(addresses, "Cloud:" + myTELREVEXHelper.QuaviZoName + " - incident " + rm.r.name, mess, false);
        }
    }
}
