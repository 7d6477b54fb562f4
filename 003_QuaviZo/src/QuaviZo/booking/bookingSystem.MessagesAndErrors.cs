/*
 * Reads queued message files and error job files from fixed folders under BraraLinLocalDirectory
 * and acts on them, and connects rooms to Exchange calendars. traiteMessages feeds each M_*.txt
 * file's text to traiteMessageFile, which splits it on '¤'; a command 4 message is turned into a
 * ressourceMess that is stored and then passed to gereMailRessource. traiteErreurs runs at most
 * once every five minutes. It loads the errorsMess.xml tree, folds every errors_*.xml job into it
 * by BElt, site and room, mails a report for each BElt through errorsMessMail and getMailAddress,
 * saves the tree if it changed and then deletes the job files. getAppointmentsForRoom builds an
 * Exchange Web Services client for a room, signing in with a cached OAuth token from
 * GenerateCodeAsync or with a user name and password, finds each configured calendar folder and
 * calls getAppointments for each folder it finds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Microsoft.Identity.Client;


namespace QuaviZo.booking
{
   partial class bookingSystem
   {
        /// <summary>
        /// Splits the message on '¤' into at most seven fields: the command, vars1 to vars5 and
        /// vars8. For example "4¤12,3,7¤2¤Name¤a¤b¤c" gives coms "4", vars1 "12,3,7", vars2 "2",
        /// vars3 "Name", vars4 "a", vars5 "b" and vars8 "c". A message with no '¤' leaves coms
        /// empty, and the message is ignored. Any exception, such as a bad number, is logged and
        /// swallowed, so the caller still deletes the file.
        /// </summary>
        public void traiteMessageFile(string mes)
        {
            try
            {
                AjouteDebug("traiteMessageFile must com=" + mes);
                // Fields the message does not reach stay as empty strings.
                string coms = ""; string vars1 = ""; string vars2 = ""; string vars3 = ""; string vars4 = ""; string vars5 = ""; string vars8 = "";
                // Each nested level cuts off the text before the next separator and keeps the
                // rest. When no separator is left, the rest goes whole into the current field.
                int pos = mes.IndexOf('¤');
                if (pos != -1)
                {
                    coms = mes.Substring(0, pos); mes = mes.Substring(pos + 1);
                    pos = mes.IndexOf('¤');
                    if (pos != -1)
                    {
                        vars1 = mes.Substring(0, pos); mes = mes.Substring(pos + 1);
                        pos = mes.IndexOf('¤');
                        if (pos != -1)
                        {
                            vars2 = mes.Substring(0, pos); mes = mes.Substring(pos + 1);
                            pos = mes.IndexOf('¤');
                            if (pos != -1)
                            {
                                vars3 = mes.Substring(0, pos); mes = mes.Substring(pos + 1);
                                pos = mes.IndexOf('¤');
                                if (pos != -1)
                                {
                                    vars4 = mes.Substring(0, pos); mes = mes.Substring(pos + 1);
                                    pos = mes.IndexOf('¤');
                                    if (pos != -1)
                                    {
                                        // vars8 takes everything after the sixth separator, so any
                                        // further '¤' stay inside it.
                                        vars5 = mes.Substring(0, pos); vars8 = mes.Substring(pos + 1);
                                    }
                                    else vars5 = mes;
                                }
                                else vars4 = mes;
                            }
                            else vars3 = mes;
                        }
                        else vars2 = mes;
                    }
                    else vars1 = mes;
                }
                AjouteDebug("!!!! actionCommand coms: " + coms);
                AjouteDebug("!!!! actionCommand vars1: " + vars1);
                AjouteDebug("!!!! actionCommand vars2: " + vars2);
                AjouteDebug("!!!! actionCommand vars3: " + vars3);
                AjouteDebug("!!!! actionCommand vars4: " + vars4);
                AjouteDebug("!!!! actionCommand vars5: " + vars5);
                AjouteDebug("!!!! actionCommand vars5: " + vars8);

                // If the command does not parse, idc stays 0, which matches no command, and the
                // message is only logged.
                int idc = 0;
                try { idc = int.Parse(coms); } catch {; }
                // Only command 4 is acted on. Any other code is logged above and then dropped.
                if (idc == 4)
                {
                    QuaviZo.sources.ressourceMess rm = new QuaviZo.sources.ressourceMess();
                    // vars1 must hold three comma-separated integers in the order idRoom, idBat,
                    // idBElt; "12,3,7" gives 12, 3 and 7. With fewer than two commas nothing
                    // happens. A part that is not a number throws, and the outer handler catches
                    // it.
                    pos = vars1.IndexOf(',');
                    if (pos != -1)
                    {
                        AjouteDebug("actionCommand4 P3");
                        string x = vars1.Substring(0, pos);
                        rm.idRoom = int.Parse(x);
                        vars1 = vars1.Substring(pos + 1);
                        pos = vars1.IndexOf(',');
                        if (pos != -1)
                        {
                            AjouteDebug("actionCommand4 P4");
                            x = vars1.Substring(0, pos);
                            rm.idBat = int.Parse(x);
                            vars1 = vars1.Substring(pos + 1);
                            rm.idBElt = int.Parse(vars1);

                            // vars2 must be an integer. If it is not, the parse throws before the
                            // insert, so nothing is stored.
                            rm.categorie = int.Parse(vars2);
                            rm.Name = vars3;
                            rm.Param1 = vars4;
                            rm.Param2 = vars5;
                            rm.Param3 = vars8;
                            // The record is stored before gereMailRessource runs. If the insert
                            // throws, no mail is sent for this message.
                            myTELREVEXHelper.TELREVEX.telrevexEVW.ressourceMessInsertSQL(rm);
                            gereMailRessource(rm); 
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AjouteDebug("traiteMessages Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Finds or creates the room node for t's idBElt, idBat and idRoom inside tae, making any
        /// missing BElt or site node along the way, and returns it. The node returned is the one
        /// linked into the tree, so entries added to its Elts are part of tae. Nodes are matched by
        /// id only: names are copied from t only when a node is created, and the first node whose
        /// id matches is used.
        /// </summary>
        public QuaviZo.sources.TELREVEXBookingAllErrorsForRoom getTELREVEXBookingAllErrorsForRoom(
            ref QuaviZo.sources.TELREVEXBookingAllErrors tae,QuaviZo.sources.TELREVEXBookingErrorElt t)
        {
            QuaviZo.sources.TELREVEXBookingAllErrorsForRoom r = new QuaviZo.sources.TELREVEXBookingAllErrorsForRoom();

            // A tree loaded from disk can have no BElts list, so one is created before it is
            // searched.
            if (tae.BElts == null) tae.BElts = new List<QuaviZo.sources.TELREVEXBookingAllErrorsForBElt>(); 

            // Empty tree: the whole BElt, site and room chain is built from t and added.
            if(tae.BElts.Count==0)
            {
                QuaviZo.sources.TELREVEXBookingAllErrorsForBElt bElt = 
                    new QuaviZo.sources.TELREVEXBookingAllErrorsForBElt();
                bElt.idBElt = t.idBElt; bElt.name = t.BEltName;

                QuaviZo.sources.TELREVEXBookingAllErrorsForSite bat =
                    new QuaviZo.sources.TELREVEXBookingAllErrorsForSite();
                bat.idBat = t.idBat; bat.name=t.BatName;

                r = new QuaviZo.sources.TELREVEXBookingAllErrorsForRoom();
                r.idRoom = t.idRoom;r.name=t.name;

                bat.Rooms.Add(r);
                bElt.Bats.Add(bat);
                tae.BElts.Add(bElt);
                return r;
            }

            // Linear search for the BElt with the same idBElt.
            QuaviZo.sources.TELREVEXBookingAllErrorsForBElt belt = null;

            for(int i=0;i<tae.BElts.Count;i++)
            {
                if (tae.BElts[i].idBElt == t.idBElt)
                {
                    belt = tae.BElts[i];
                    break;
                }
            }
            // The BElt is not there yet, so a new chain is built and added after the existing
            // ones.
            if(belt==null)
            {
                belt = new QuaviZo.sources.TELREVEXBookingAllErrorsForBElt();
                belt.idBElt = t.idBElt; belt.name = t.BEltName;

                QuaviZo.sources.TELREVEXBookingAllErrorsForSite bat =
                    new QuaviZo.sources.TELREVEXBookingAllErrorsForSite();
                bat.idBat = t.idBat; bat.name = t.BatName;

                r = new QuaviZo.sources.TELREVEXBookingAllErrorsForRoom();
                r.idRoom = t.idRoom; r.name = t.name;

                bat.Rooms.Add(r);
                belt.Bats.Add(bat);
                tae.BElts.Add(belt);
                return r;
            }

            // The BElt exists but has no sites yet, so the site and room are added under it.
            if(belt.Bats.Count==0)
            {
                QuaviZo.sources.TELREVEXBookingAllErrorsForSite bat =
                    new QuaviZo.sources.TELREVEXBookingAllErrorsForSite();
                bat.idBat = t.idBat; bat.name = t.BatName;

                r = new QuaviZo.sources.TELREVEXBookingAllErrorsForRoom();
                r.idRoom = t.idRoom; r.name = t.name;

                bat.Rooms.Add(r);
                belt.Bats.Add(bat);
                return r;
            }

            // Sites are searched only under this BElt. The same idBat under another BElt is a
            // separate node.
            QuaviZo.sources.TELREVEXBookingAllErrorsForSite bat1 = null;

            for (int i = 0; i < belt.Bats.Count; i++)
            {
                if (belt.Bats[i].idBat == t.idBat)
                {
                    bat1 = belt.Bats[i];
                    break;
                }
            }
            if (bat1 == null)
            {
                QuaviZo.sources.TELREVEXBookingAllErrorsForSite bat =
                    new QuaviZo.sources.TELREVEXBookingAllErrorsForSite();
                bat.idBat = t.idBat; bat.name = t.BatName;

                r = new QuaviZo.sources.TELREVEXBookingAllErrorsForRoom();
                r.idRoom = t.idRoom; r.name = t.name;

                bat.Rooms.Add(r);
                belt.Bats.Add(bat);
                return r;
            }

            // The site exists; what remains is to find or add the room.
            r = null;
            if(bat1.Rooms.Count==0)
            {
                r = new QuaviZo.sources.TELREVEXBookingAllErrorsForRoom();
                r.idRoom = t.idRoom; r.name = t.name;
                bat1.Rooms.Add(r);
                return r;
            }

            // An existing room is returned as it is, and its name is not updated from t.
            for(int i=0;i<bat1.Rooms.Count;i++)
            {
                if(bat1.Rooms[i].idRoom==t.idRoom)
                {
                    r = bat1.Rooms[i];
                    return r;
                }
            }
            // The site has rooms but not this one, so it is added at the end.
            r = new QuaviZo.sources.TELREVEXBookingAllErrorsForRoom();
            r.idRoom = t.idRoom; r.name = t.name;
            bat1.Rooms.Add(r);
            return r;

        }
        /// <summary>
        /// Adds one job error to the tree. Only entries whose type is 0 are used; other types are
        /// ignored. A room keeps at most its five latest errors: when it already holds five, the
        /// oldest at index 0 is removed before the new one is added, so the count stays 5. Setting
        /// tae.modifs tells traiteErreurs to write errorsMess.xml again.
        /// </summary>
        public void traiteErreursFileOneElt(ref QuaviZo.sources.TELREVEXBookingAllErrors tae,
            QuaviZo.sources.TELREVEXBookingErrorElt t)
        {
            try
            {
                if (t.type == 0)
                {
                    QuaviZo.sources.TELREVEXBookingAllErrorsForRoom r = getTELREVEXBookingAllErrorsForRoom(ref tae, t);
                    QuaviZo.sources.TELREVEXBookingAllErrorsElt ee = new QuaviZo.sources.TELREVEXBookingAllErrorsElt();
                    // The count is checked before adding, so more than four means five are already
                    // there; after removing one and adding one there are five again.
                    if (r.Elts.Count > 4)
                        r.Elts.RemoveAt(0);
                    ee.error = t.error; ee.dt = t.dt;ee.idRoom = t.idRoom; ee.idBat = t.idBat; ee.idBElt = t.idBElt;
                    ee.name = t.name;
                    r.Elts.Add(ee);
                    tae.modifs = true;
                } 
            }
            catch (Exception ex)
            {
                AjouteDebug("traiteErreursFile Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Loads one errors_*.xml job and adds each of its entries to tae through
        /// traiteErreursFileOneElt. It then writes the job again under errorJobs1, named with the
        /// current time as HH_mm_ss. traiteErreurs deletes the file in errorJobs afterwards, so the
        /// errorJobs1 copy is the one that remains. Failures are logged and not passed on, so the
        /// caller goes on with the next file.
        /// </summary>
        public void traiteErreursFile(ref QuaviZo.sources.TELREVEXBookingAllErrors tae,string filename)
        {
            try
            {
                QuaviZo.sources.TELREVEXBookingErrors tbe = new QuaviZo.sources.TELREVEXBookingErrors();
                // load gives back the object that is used from here on. If it gives null, nothing
                // is merged and no copy is written.
                tbe = tbe.load(filename);
                if (tbe != null)
                {
                    if (tbe.Elts != null && tbe.Elts.Count > 0)
                    {
                        for (int i = 0; i < tbe.Elts.Count; i++)
                        {
                            traiteErreursFileOneElt(ref tae, tbe.Elts[i]);
                        }
                    }

                    DateTime dt = DateTime.Now;
                    string filename1 = myTELREVEXHelper.TELREVEX.BraraLinLocalDirectory +
                        "\\prive\\dotnet\\TELREVEXBooking\\errorJobs1\\errors_" + dt.ToString("HH_mm_ss") + ".xml";
                    tbe.write(filename1);
                }
            }
            catch (Exception ex)
            {
                AjouteDebug("traiteErreursFile Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Collects the e-mail address of every user whose bookingConfigurationNum equals idBElt
        /// and whose email is not empty. A duplicate address is added again and receives the mail
        /// twice. When no user matches, or the user list is missing or empty, the list gets one
        /// fallback entry, so any list returned has at least one address.
        /// </summary>
        public List<string> getMailAddress(int idBElt)
        {
            List<string> L = new List<string>();

            // bb stays true until a matching user with an address is found, and it chooses the
            // fallback below.
            bool bb = true;
            if (myTELREVEXHelper.TELREVEX.telrevex != null && myTELREVEXHelper.TELREVEX.telrevex.TELREVEXUserL != null && myTELREVEXHelper.TELREVEX.telrevex.TELREVEXUserL.Count > 0)
            {
                for (int i = 0; i < myTELREVEXHelper.TELREVEX.telrevex.TELREVEXUserL.Count; i++)
                {
                    if (myTELREVEXHelper.TELREVEX.telrevex.TELREVEXUserL[i].bookingConfigurationNum == idBElt && myTELREVEXHelper.TELREVEX.telrevex.TELREVEXUserL[i].email != "")
                    {
                        bb = false;
                        L.Add(myTELREVEXHelper.TELREVEX.telrevex.TELREVEXUserL[i].email);
                        AjouteDebug("envoie mail d'erreur à " + myTELREVEXHelper.TELREVEX.telrevex.TELREVEXUserL[i].email);
                    }
                }
            }
            if (bb)
            {
                // Only this fallback path reaches into telrevex.tvto. It runs even when the
                // telrevex check above failed, so telrevex must not be null here.
                if (myTELREVEXHelper.TELREVEX.telrevex.tvto.bufSX[6] != "")
                    L.Add(myTELREVEXHelper.TELREVEX.telrevex.tvto.bufSX[6]);
                else
                    L.Add("alerts@mailhost.example");
            }
            return L;
        }

        /// <summary>
        /// Mails one HTML report for each BElt whose report is due. A report is due when at least
        /// 1440 minutes have passed since lastMail, or when the day of year has changed and the
        /// current hour is 6. For example, with lastMail at 18:00 and now 06:10 the next day, only
        /// 12h10 have passed but the day changed at hour 6, so the report is sent; at 07:00 the
        /// same day it is not. A BElt with no room errors produces no mail and keeps its lastMail.
        /// </summary>
        public void errorsMessMail(QuaviZo.sources.TELREVEXBookingAllErrors tae)
        {
            // Dates in the table use the fr-FR culture with the format dd/MM/yyyy HH:mm.
            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("fr-FR");
            string br = "<br/>\n";
            string style = "<style> table { color: #333; width: 100%; border-collapse: collapse; border-spacing: 0; } td, th { border: 1px solid #CCC; height: 16px;padding: 4px; } th {background: #F3F3F3;font-weight: bold;} </style>\n";
            // The table opening and header row are built once and copied into each BElt's message.
            string table1 = "";
            table1 += "<table>\n";
            table1 += "<tr>\n";
            table1 += "<th>Batiment</th>\n";
            table1 += "<th>Room</th>\n";
            table1 += "<th>Date</th>\n";
            table1 += "<th>Error</th>\n";
            table1 += "</tr>\n";
            try
            {
                // Nothing to report, and tae.modifs is left unchanged.
                if (tae.BElts.Count == 0) return; 
                for(int m=0;m<tae.BElts.Count;m++)
                {
                    string mess = "";
                    QuaviZo.sources.TELREVEXBookingAllErrorsForBElt belt = tae.BElts[m];
                    DateTime dt = DateTime.Now;
                    TimeSpan ts = dt.Subtract(belt.lastMail);
                    bool bok = false;
                    // 1440 minutes is 24 hours.
                    if (ts.TotalMinutes >= 1440) bok = true;
                    else
                    {
                        // The second rule sends a daily report during the 6 o'clock hour when the
                        // last mail was sent on another day.
                        if (dt.DayOfYear != belt.lastMail.DayOfYear && dt.Hour==6) bok = true;
                    }
                    if (bok)
                    {
                        // ptMail works as a flag: the style, title and table header are written
                        // once, before the first row of this BElt.
                        int ptMail = 0;
                        if (belt.Bats.Count > 0)
                        {
                            for(int i=0;i<belt.Bats.Count;i++)
                            {
                                QuaviZo.sources.TELREVEXBookingAllErrorsForSite bat = belt.Bats[i];
                                // Sites and rooms with no entries add no rows.
                                if(bat.Rooms.Count>0)
                                {
                                    for (int j = 0; j < bat.Rooms.Count; j++)
                                    {
                                        QuaviZo.sources.TELREVEXBookingAllErrorsForRoom room = bat.Rooms[j];
                                        if(room.Elts.Count>0)
                                        {
                                            if (ptMail == 0)
                                            {
                                                if (mess == "") mess = style;
                                                ptMail++;
                                                mess = mess + "Booking solution: " + belt.name + br;
                                                mess = mess + table1;
                                            }
                                            // Only the last entry of each room is listed. Entries
                                            // are added at the end, so this is the most recent
                                            // one.
                                            QuaviZo.sources.TELREVEXBookingAllErrorsElt elt = 
                                                room.Elts[room.Elts.Count - 1];
                                             mess = mess + "<tr><td>" + bat.name + "</td>\n";
                                             mess = mess + "<td>" + room.name + "</td>\n";
                                             mess = mess + "<td>" + elt.dt.ToString("dd/MM/yyyy HH:mm",culture) + "</td>\n";
                                             mess = mess + "<td>" + elt.error + "</td></tr>\n";
                                        }
                                    }
                                }
                            }
                        }
                        // The table is closed only if at least one row opened it.
                        if (ptMail > 0)
                        {
                            mess = mess + "</table>\n";
                            mess = mess + br; mess = mess + br;
                        }
                        // The message is empty only when no room had entries. Then no mail is sent
                        // and lastMail is not touched.
                        if (mess != "")
                        {
                            List<string> L = getMailAddress(belt.idBElt);
                            mess = mess + br + "ceci est un mail envoyé de manière automatique par le cloud BraraLin" + br;
                            mess = mess + "BraraLin";
                            // lastMail and modifs are set before envoieMail is called, so the due
                            // time starts again whatever the send does, and traiteErreurs saves
                            // the change.
                            belt.lastMail = DateTime.Now;
                            tae.modifs = true;
                            string subject = "Cloud:" + myTELREVEXHelper.QuaviZoName + " - booking errors report";
                            envoieMail(L, subject, mess, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AjouteDebug("errorsMessMail Exception: " + ex.Message);
            }

        }

        /// <summary>
        /// Runs the error cycle at most once every five minutes, measured by the lastTraiteErreurs
        /// field; an earlier call returns at once. The time is stored before any work is done, so
        /// after a failed run the next run still waits five minutes. The order is: load the tree,
        /// merge the jobs, mail the reports, save if modified, delete the jobs. Mailing comes
        /// before the save, so the new lastMail values are written.
        /// </summary>
        public void traiteErreurs()
        {
            try
            {
                DateTime dt = DateTime.Now;
                TimeSpan ts = dt.Subtract(lastTraiteErreurs);
                if (ts.TotalMinutes < 5) return;
                lastTraiteErreurs = dt;
                QuaviZo.sources.TELREVEXBookingAllErrors tae = new QuaviZo.sources.TELREVEXBookingAllErrors(); 
                string path = myTELREVEXHelper.TELREVEX.BraraLinLocalDirectory + "\\prive\\dotnet\\TELREVEXBooking\\errorsMess.xml";
                // When errorsMess.xml is missing, or loading it gives null, a new empty tree is
                // used.
                if (File.Exists(path))
                    tae = tae.load(path);
                if (tae == null) tae = new QuaviZo.sources.TELREVEXBookingAllErrors();
                // modifs is cleared after loading, so only changes made in this run cause a write.
                tae.modifs = false;
                List<string> files = new List<string>();
                path = myTELREVEXHelper.TELREVEX.BraraLinLocalDirectory + "\\prive\\dotnet\\TELREVEXBooking\\errorJobs";
                // If the errorJobs folder does not exist, GetFiles throws and the outer handler
                // logs it; nothing is mailed or deleted.
                string[] L1 = Directory.GetFiles(path, "errors_*.xml");
                foreach (string s in L1)
                {
                    AjouteDebug("traiteErreurs " + s);
                    files.Add(s);
                    traiteErreursFile(ref tae, s);
                }
                path = myTELREVEXHelper.TELREVEX.BraraLinLocalDirectory + "\\prive\\dotnet\\TELREVEXBooking\\errorsMess.xml";
                errorsMessMail(tae);
                // The tree is written only when an error was added or a mail changed lastMail.
                if(tae.modifs)
                   tae.write(path);
                // Jobs are deleted only after the merge and save, whether or not traiteErreursFile
                // succeeded for them. A file that cannot be deleted stays and is read again in the
                // next run.
                if(files.Count>0)
                {
                    for(int i=0;i<files.Count;i++)
                    {
                        try
                        {
                            File.Delete(files[i]);
                        } catch {; }
                    }
                }

            }
            catch (Exception ex)
            {
                AjouteDebug("traiteMessages Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Handles every M_*.txt file in the Messages folder on each call, with no time limit. A
        /// file that cannot be read is logged, skipped and not deleted, so it is tried again on the
        /// next call. A file that was read is deleted after the loop, whatever traiteMessageFile
        /// did with its text.
        /// </summary>
        public void traiteMessages()
        {
            try
            { 
                List<string> files = new List<string>();

                string path = myTELREVEXHelper.TELREVEX.BraraLinLocalDirectory +
                    "\\prive\\dotnet\\TELREVEXBooking\\Messages";
                string[] L1 =Directory.GetFiles(path,"M_*.txt"); 
                foreach (string s in L1)
                {
                    AjouteDebug("traiteMessages " + s);
                    string res2;
                    try
                    {
                        // The whole file is read as one message string.
                        StreamReader lecteur = new StreamReader(s);
                        res2 = lecteur.ReadToEnd();
                        lecteur.Close();
                        lecteur.Dispose();
                    }
                    catch (Exception ex)
                    {
                        AjouteDebug("traiteMessages read Exception: " + ex.Message);
                        continue;
                    }
                    files.Add(s);
                    traiteMessageFile(res2);
                }
                // Deletion errors are ignored, so such a file is handled again on the next call.
                if (files.Count > 0)
                {
                    for (int i = 0; i < files.Count; i++)
                    {
                        try
                        {
                            File.Delete(files[i]);
                        } catch {; }
                    }
                }

            }
            catch (Exception ex)
            {
                AjouteDebug("traiteMessages Exception: " + ex.Message);
            }
         }

        /// <summary>
        /// Returns the file's bytes as Base64, or an empty string if reading fails; the error is
        /// only logged.
        /// </summary>
        string ImageToBase64(string filename)
        {
            string result = "";
            try
            {
                result = Convert.ToBase64String(File.ReadAllBytes(filename));
            }
            catch (Exception ex)
            {
                AjouteDebug("ImageToBase64 error: " + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Accepts a server certificate only when no SSL policy error is reported.
        /// getAppointmentsForRoom sets it on ServicePointManager, so it applies to every HTTPS
        /// connection in the process.
        /// </summary>
        private static bool RemoteCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain,
        SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Searches the direct children of baseFolderId for a folder whose display name matches
        /// folderName, ignoring case, and returns the id of the first match. Folders are fetched
        /// ten at a time with only their name and id. The search moves the view offset to
        /// NextPageOffset and goes on while MoreAvailable is true. It returns null when nothing
        /// matches, when the server returns no result or on any exception.
        /// </summary>
        public Microsoft.Exchange.WebServices.Data.FolderId FindPublicFolder(
            Microsoft.Exchange.WebServices.Data.ExchangeService myService,
            Microsoft.Exchange.WebServices.Data.FolderId baseFolderId, string folderName)
        {
            try
            {
                Microsoft.Exchange.WebServices.Data.FolderView folderView = new Microsoft.Exchange.WebServices.Data.FolderView(10, 0);
                folderView.OffsetBasePoint = Microsoft.Exchange.WebServices.Data.OffsetBasePoint.Beginning;
                folderView.PropertySet = new Microsoft.Exchange.WebServices.Data.PropertySet(
                    Microsoft.Exchange.WebServices.Data.FolderSchema.DisplayName,
                    Microsoft.Exchange.WebServices.Data.FolderSchema.Id);

                Microsoft.Exchange.WebServices.Data.FindFoldersResults findFoldersResults;
                do
                {
                    findFoldersResults = myService.FindFolders(baseFolderId, folderView);
                    if (findFoldersResults == null)
                    {
                        AjouteDebug("cannot find folder " + folderName);
                        return null;
                    }
                    foreach (Microsoft.Exchange.WebServices.Data.Folder folder in findFoldersResults)
                    {
                        // The full list of folders seen is logged only when p.modeDebug is set.
                        if (p.modeDebug)
                            AjouteDebug("Found folderName: " + folder.DisplayName + "  ID:" +
                            folder.Id + " compare with name " + folderName);
                        if (String.Compare(folder.DisplayName, folderName, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            return folder.Id;
                        }
                    }
                    // Moving the offset fetches the next page of ten on the next pass of the loop.
                    if (findFoldersResults.NextPageOffset.HasValue)
                    {
                        folderView.Offset = findFoldersResults.NextPageOffset.Value;
                    }
                } while (findFoldersResults.MoreAvailable);
            }
            catch (Exception ex)
            {
                AjouteDebug("FindPublicFolder for " + folderName + " error:" + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Gets an access token without user interaction, from a cache file named after the idBElt
        /// field; callers must set idBElt first. If the file is missing it returns false with
        /// authResult null. Otherwise it builds PublicClientApp for ClientId and the common
        /// authority, reads the cached accounts and calls AcquireTokenSilent with _scopes for the
        /// first account. On success it returns true and authResult holds the token; on failure it
        /// returns false and the reason is in error.
        /// </summary>
        public async Task<bool> GenerateCodeAsync()
        {
            // authResult is cleared first, so after a false result it is never a token left over
            // from an earlier BElt.
            authResult = null;
            AjouteDebug("GenerateCodeAsync");
            {
                string tokenFileName = BraraLinDir + "\\prive\\dotNET\\TELREVEXBooking\\token_"+idBElt+".txt";
                if (!File.Exists(tokenFileName))
                {
                    AjouteDebug("initPublicClientApp filename doesn't exist!!" + tokenFileName);
                }
                else
                {
                    AjouteDebug("initPublicClientApp use token from " + tokenFileName);
                    // The cache path is set before GetUserCache binds the cache to the new
                    // application's UserTokenCache.
                    QuaviZo.sources.TokenCacheHelper.CacheFilePath = tokenFileName;
                    PublicClientApp = (Microsoft.Identity.Client.PublicClientApplication)PublicClientApplicationBuilder.Create(ClientId).WithAuthority("https://login.microsoftonline.com/common").Build();
                    QuaviZo.sources.TokenCacheHelper.GetUserCache(PublicClientApp.UserTokenCache);
                    AjouteDebug("initPublicClientApp P1");

                    // If GetAccountsAsync fails, accounts stays null. The silent call below then
                    // throws, and the general handler returns false.
                    IEnumerable<IAccount> accounts = null;
                    try
                    {
                        accounts = await PublicClientApp.GetAccountsAsync();
                    }
                    catch (Exception ex)
                    {
                        AjouteDebug("GetAccountsAsync exception1:" + ex.Message);
                        if (ex.InnerException != null)
                            AjouteDebug("GetAccountsAsync exception1:" + ex.InnerException.ToString());
                    }

                    AjouteDebug("initPublicClientApp P2");

                    try
                    {
                        authResult = await PublicClientApp.AcquireTokenSilent(_scopes, accounts.FirstOrDefault()).ExecuteAsync();
                        AjouteDebug("initPublicClientApp P3");
                        return true;
                    }
                    catch (MsalUiRequiredException ex)
                    {
                        error = "MsalUiRequiredException: " + ex.Message;
                        AjouteDebug(error);
                        return false;
                    }
                    catch (Exception ex2)
                    {
                        error = "Error Acquiring Token Silently:" + ex2;
                        AjouteDebug(error);
                        return false;
                    }
                }

            }
            return false;
        }
        /// <summary>
        /// Reads the appointments of one room through Exchange Web Services. The service client is
        /// built only on the first call for a room and kept in r.myService, so credentials, URL and
        /// impersonation are fixed at that first call. Each configured calendar folder is then
        /// resolved and passed to getAppointments. It returns true only when an exception escapes
        /// the folder resolution. debugMess gathers a trace that is logged only when a failure was
        /// flagged, and error holds the last failure message.
        /// </summary>
        public bool getAppointmentsForRoom(QuaviZo.sources.TELREVEXBookingElt Be,
            QuaviZo.sources.Room r, QuaviZo.sources.Batiment bat,
            List<QuaviZo.sources.GeneralParams> gpl,
            DateTime startDate,bool modeStats,ref string debugMess, ref string error)
        {
            
            bool r1 = false;
            bool bsendmail = false;
            try
            {
                // Copying the labels has its own handler, so a failure there does not stop the
                // fetch.
                try
                {
                    r.idBElt = Be.idBElt; r.site = bat.id;
                    r.nomBelt = Be.filename; r.nomBat = bat.name;
                }
                catch { ; }

                bool bMail = false;
                debugMess += "getAppointmentsForRoom " + r.name + "\r\n";
                string calendarName = r.calendarName;
                if (r.myService == null)
                {
                    debugMess += "getAppointmentsForRoom initialize notifications \r\n";
                    // Both settings apply to the whole process, not only to this room's service.
                    ServicePointManager.ServerCertificateValidationCallback =
                    new RemoteCertificateValidationCallback(RemoteCertificateValidationCallback);
                    ServicePointManager.DefaultConnectionLimit = 200;


                    // exchange2007Mode selects the Exchange2007_SP1 schema; otherwise
                    // Exchange2010_SP2 is used.
                    if (r.exchange2007Mode)
                        r.myService = new Microsoft.Exchange.WebServices.Data.ExchangeService(Microsoft.Exchange.WebServices.Data.ExchangeVersion.Exchange2007_SP1);
                    else
                        r.myService = new Microsoft.Exchange.WebServices.Data.ExchangeService(Microsoft.Exchange.WebServices.Data.ExchangeVersion.Exchange2010_SP2);
                    // When bit 8 of Flags1 is set, impersonation is used, but only for a single
                    // calendar written as "mail:" plus an SMTP address. The address after the
                    // five-character prefix becomes the impersonated user. A comma-separated list
                    // gets no impersonation.
                    if (getBitFromValue(Be.Flags1, 8))
                    {
                        AjouteDebug("must impersonate");
                        if (!r.calendarName.Contains(',') && r.calendarName.StartsWith("mail:"))
                        {
                            string nameIm = r.calendarName.Substring(5);
                            AjouteDebug("for impersonate:" + nameIm);
                            debugMess += "getAppointmentsForRoom for impersonate:" + nameIm + "\r\n";
                            r.myService.ImpersonatedUserId = new Microsoft.Exchange.WebServices.Data.ImpersonatedUserId(
                                Microsoft.Exchange.WebServices.Data.ConnectingIdType.SmtpAddress,
                                nameIm);
                        }
                    }
                        // Room-level user and password are used when not empty, else the
                        // booking's. Passwords are stored encrypted and decrypted here.
                        string password="";
                        if (r.password == "") password = myTELREVEXHelper.Decrypt(Be.password);
                        else password = myTELREVEXHelper.Decrypt(r.password);
                        string user = "";
                        if (r.user == "") user = Be.user;
                        else user = r.user;

                    bool b1 = false;
                       // office365Token 2 selects OAuth. idBElt is set first because
                       // GenerateCodeAsync builds the cache file name from it, and .Result blocks
                       // until the token attempt ends. If it fails or throws, b1 stays false and
                       // the user and password credentials are used.
                       if (Be.office365Token == 2)
                       {
                            try
                            {
                                idBElt = Be.idBElt;
                                AjouteDebug("Credentials use Office365 Token");
                                if(Task.Run(() => GenerateCodeAsync()).Result)
                                {
                                    AjouteDebug("Credentials use Office365 succeeded");
                                    b1 = true;
                                    r.myService.Credentials = new Microsoft.Exchange.WebServices.Data.OAuthCredentials(authResult.AccessToken);
                                }
                                else
                                    AjouteDebug("Credentials use Office365 FAILED");
                            } catch(Exception ex) 
                            {
                                AjouteDebug("Credentials use Office365 Exception:" + ex.Message);
                            }

                       }
                        if(!b1) 
                          r.myService.Credentials = new System.Net.NetworkCredential(user, password);
                        // The room's URL takes priority over the booking's URL when it is set.
                        if (r.url == "") r.myService.Url = new Uri(Be.url);
                        else r.myService.Url = new Uri(r.url);

                        // Each rlu group in the booking is expanded once: done is set before
                        // ExpandGroup, so a group whose expansion throws is not retried and keeps
                        // an empty rooms list. The member addresses are stored in rooms. The
                        // expansion runs with the service of the first room that reaches this
                        // setup.
                        if (Be.rlu != null && Be.rlu.Count > 0)
                        {
                            for (int i = 0; i < Be.rlu.Count; i++)
                            {
                                if (!Be.rlu[i].done)
                                {
                                    Be.rlu[i].done = true;
                                    Be.rlu[i].rooms = new List<string>();
                                    Microsoft.Exchange.WebServices.Data.ExpandGroupResults gr = 
                                        r.myService.ExpandGroup(Be.rlu[i].rl);
                                    if (gr != null && gr.Members != null && gr.Members.Count > 0)
                                    {
                                        foreach(Microsoft.Exchange.WebServices.Data.EmailAddress em in gr.Members)
                                        {
                                            Be.rlu[i].rooms.Add(em.Address);
                                        }
                                    }
                                }
                            }
                        }

                }
                else
                {
                    // With a reused service, the trace report is cleared so that it holds only
                    // this call's traffic.
                    if (r.traceListener != null) r.traceListener.report = "";
                }
              
                bool bb = false;
                Microsoft.Exchange.WebServices.Data.Folder folderCalendar = null;
                try
                {
                    // A stored calendarId takes priority over calendarName. The string is turned
                    // into a FolderId, and bMail is passed as true.
                    if (r.calendarId != "")
                    {
                        Microsoft.Exchange.WebServices.Data.FolderId folderId = r.calendarId;
                        getAppointments(r.myService, folderId, r, 
                            bat, Be,true,gpl,startDate,modeStats,ref debugMess, ref error);
                    }
                    else
                    {
                        // With no calendar name, a null folder is passed to getAppointments.
                        if (calendarName == "")
                        {
                            // dernier recours :
                            try
                            {
                                debugMess += "take default calendar but cannot create event!!\r\n";
                                getAppointments(r.myService,null, r, 
                                    bat, Be, true,gpl, startDate,modeStats,ref debugMess, ref error);
                                // cela ne va pas fonctionner si l'utilisateur n'a pas le droit de créer un event dans son agenda
                            }
                            catch (Exception ex2)
                            {
                                error = "Exception2B:" + ex2.Message;
                                debugMess += "Exception2B:" + ex2.Message + "\r\n";
                                bsendmail = true;
                            }
                        }
                        else
                        {
                            // calendarName can list several calendars separated by commas, and
                            // each one found gets its own getAppointments call. In
                            // "ID:abc,Meeting", the first entry uses the unique id abc and the
                            // second is searched for by display name.
                            List<string> folderPaths = calendarName.Split(new char[] { ',' }).ToList();
                            debugMess += "folderPaths count=" + folderPaths.Count + "\r\n";
                            if (folderPaths.Count > 0)
                            {
                                for (int i1 = 0; i1 < folderPaths.Count; i1++)
                                {
                                    debugMess += "Calendar[" + i1 + "]=" + folderPaths[i1] + "\r\n";
                                    Microsoft.Exchange.WebServices.Data.FolderId folderId = null;
                                    // An "ID:" entry is used directly as a unique folder id,
                                    // without a lookup on the server.
                                    if (folderPaths[i1].StartsWith("ID:"))
                                    {
                                        debugMess += "dot not find calendar, take from uniqueID:" + folderPaths[i1].Substring(3) + "\r\n";
                                        folderId = folderPaths[i1].Substring(3);
                                        if (folderId == null)
                                        {
                                            debugMess += "cannot find uniqueID!\r\n";
                                        }
                                    }
                                    else if (folderPaths[i1].StartsWith("mail:"))
                                    { 
                                            // on identifie une adresse pour des ressources
                                            debugMess += "take from mail address:" + folderPaths[i1].Substring(5) + "\r\n";
                                        // bMail is never reset inside the loop, so after a "mail:"
                                        // entry or a public-folder match it stays true for the
                                        // entries that follow.
                                        bMail = true;
                                        try
                                        {
                                            // This points at the Calendar folder of the mailbox
                                            // with that address.
                                            folderId = new Microsoft.Exchange.WebServices.Data.FolderId(
                                                Microsoft.Exchange.WebServices.Data.WellKnownFolderName.Calendar,
                                                folderPaths[i1].Substring(5)) as Microsoft.Exchange.WebServices.Data.FolderId;
                                            if (folderId == null)
                                            {
                                                debugMess += "cannot find Id for mail address\r\n";
                                            }
                                        }
                                        catch (Exception ex2)
                                        {
                                            error = "Exception11:" + ex2.Message;
                                            debugMess += "Exception11:" + ex2.Message + "\r\n";
                                            bsendmail = true;
                                        }
                                    }
                                    else
                                    {
                                        // A plain name is searched among the direct children of
                                        // the user's Calendar, then of PublicFoldersRoot, then of
                                        // MsgFolderRoot. Each search runs only if the earlier ones
                                        // found nothing.
                                        if(folderId==null)
                                        {
                                            try
                                            {
                                                folderCalendar = Microsoft.Exchange.WebServices.Data.Folder.Bind(r.myService,
                                                       Microsoft.Exchange.WebServices.Data.WellKnownFolderName.Calendar);
                                                if (folderCalendar != null)
                                                {
                                                    folderId = FindPublicFolder(r.myService, folderCalendar.Id, folderPaths[i1]);
                                                    if (folderId != null)
                                                    {
                                                        debugMess += "find Calendar in user Calendars\r\n";
                                                    }
                                                }
                                            }
                                            catch (Exception ex2)
                                            {
                                                error = "Exception12:" + ex2.Message;
                                                debugMess += "Exception12:" + ex2.Message + "\r\n";
                                                bsendmail = true;
                                            }
                                        }

                                        if (folderId == null)
                                        {
                                            try
                                            {
                                                folderCalendar = Microsoft.Exchange.WebServices.Data.Folder.Bind(r.myService,
                                                    Microsoft.Exchange.WebServices.Data.WellKnownFolderName.PublicFoldersRoot);
                                                if (folderCalendar != null)
                                                {
                                                    folderId = FindPublicFolder(r.myService, folderCalendar.Id, folderPaths[i1]);
                                                    if (folderId != null)
                                                    {
                                                        // Only a match among public folders sets bMail.
                                                        bMail = true;
                                                        debugMess += "find Calendar in Public Calendars\r\n";
                                                    }
                                                }
                                            }
                                            catch (Exception ex2)
                                            {
                                                error = "Exception13:" + ex2.Message;
                                                debugMess += "Exception13:" + ex2.Message + "\r\n";
                                                bsendmail = true;
                                            }
                                        }

                                        if (folderId == null)
                                        {
                                            try
                                            {
                                                folderCalendar = Microsoft.Exchange.WebServices.Data.Folder.Bind(r.myService,
                                                    Microsoft.Exchange.WebServices.Data.WellKnownFolderName.MsgFolderRoot);
                                                if (folderCalendar != null)
                                                {
                                                    folderId = FindPublicFolder(r.myService, folderCalendar.Id, folderPaths[i1]);
                                                    if (folderId != null)
                                                    {
                                                        debugMess += "find Calendar in MsgFolderRoot\r\n";
                                                    }
                                                }
                                            }
                                            catch (Exception ex2)
                                            {
                                                error = "Exception14:" + ex2.Message;
                                                debugMess += "Exception14:" + ex2.Message + "\r\n";
                                                bsendmail = true;
                                            }
                                        }
                                    }

                                    // The log shows the whole calendarName, not just the entry
                                    // that failed.
                                    if (folderId == null)
                                    {
                                        debugMess += string.Format("ERROR: Can't find calendar folder {0}", calendarName)+ "\r\n";
                                    }
                                    
                                    if (folderId != null)
                                    {
                                        AjouteDebug("ici2");
                                        debugMess += "OK, found Calendar " + folderPaths[i1] + " ID:" + folderId + "\r\n";
                                        getAppointments(r.myService, folderId,
                                            r, bat, Be, bMail, gpl, startDate,modeStats,ref debugMess, ref error);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Reaching here sets the return value to true, puts the message at the front
                    // of debugMess and has the trace report logged below.
                    bsendmail = true;
                    error = "Exception3:" + ex.Message;
                    debugMess = "getAppointmentsForRoom Exception3:" + ex.Message + "\r\n" + debugMess;
                    bb = true;
                    r1 = true;
                }

                if (bb && r.traceListener!=null) AjouteDebug(r.traceListener.report);

            }
            catch (Exception ex)
            {
                error = "Exception:" + ex.Message;
                debugMess += "getAppointmentsForRoom Exception: " + ex.Message + "\r\n";
                bsendmail = true;
            }
            // The gathered trace is logged only when some step flagged a failure.
            if(bsendmail)
                AjouteDebug(debugMess);
            return r1;
        }
   }
}
