/*
 * Wraps a helper that loads connection options from an XML file under a base directory and
 * connects to a database, then exposes user lookup, password checking, media listing and
 * renumbering of ordered records through it. The constructor does all setup and sets connected
 * only when the options load, the database type is 2 and the connection succeeds. The lookups
 * return null unless a helper exists and connected is true, while the two renumbering methods call
 * the helper directly. Progress and errors are appended to a log file in the CCF folder under the
 * base directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;


using QuaviZo.sources;
using QuaviZo.Helper;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using QuaviZo;

namespace TORRIDOR.Models
{
    public class braralinAccess
    {
        //wraper permettant d'accéder à QuaviZo (commandes utilisées par GATE et par TORRIDOR-TELREVEXSite)

        public static bool modeDebug = false;
        /// <summary>
        /// Static and shared by every instance: each constructor overwrites it, so the log path
        /// follows the most recently built instance.
        /// </summary>
        public static string BraraLinDir = "";
        /// <summary>
        /// Stays null if the helper constructor throws, and the lookup methods then return null.
        /// </summary>
        public helper myTELREVEXHelper;

        public bool connected = false; //true a la database est connectee

        void verifieDebug()
        {
            try
            {

                string fileDebug = BraraLinDir + "\\CCF\\logBraraLinAccess.txt";

            }
            catch
            {
            }
        }

        /// <summary>
        /// The path is built from BraraLinDir, so it must be set first; failures such as a missing
        /// CCF folder are swallowed, so logging never throws.
        /// </summary>
        void AjouteDebug(string mes)
        {
            //ajoute un message de debug dans le fichier de trace (TELREVEXToolsDir + "logBraraLinAccess.txt") dans le dossier CCF
            try
            {

                StreamWriter sw;

                string fileDebug = BraraLinDir + "\\CCF\\logBraraLinAccess.txt";
                if (isFileExist(fileDebug))
                {
                    sw = File.AppendText(fileDebug);
                }
                else
                {
                    sw = File.CreateText(fileDebug);
                }
                sw.WriteLine(DateTime.Now.ToString() + ":" + mes);
                sw.Flush();
                sw.Close();
            }
            catch
            {
            }
        }


        /// <summary>
        /// Returns false instead of throwing when the path is invalid, for example containing
        /// illegal characters.
        /// </summary>
        bool isFileExist(string filename)
        {
            try
            {
                FileInfo fileInf = new FileInfo(filename);
                if (!(fileInf.Exists))
                    return false;
                else
                    return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// BraraLinDir is set before the first log call because AjouteDebug builds its path from
        /// it. Every failure ends in the log only: erreur is never returned, and connected stays
        /// false, so callers must check connected.
        /// </summary>
        public braralinAccess(string path)
        {

            BraraLinDir = path;
            verifieDebug();
            AjouteDebug("");
            AjouteDebug("init tvtoolAccess");
            string erreur = "";
            try
            {

                myTELREVEXHelper = new helper(BraraLinDir + "\\CCF", "logBraraLinAccess1");
                myTELREVEXHelper.loadConnexionOptions(BraraLinDir, BraraLinDir, BraraLinDir + "\\prive\\QuaviZoOptions.xml");
                // A null options object means the options file could not be loaded; the helper's
                // error text carries the detail.
                if (myTELREVEXHelper.myTELREVEXOptions == null)
                {
                    erreur = "cannot load QuaviZoOptions.xml. " + myTELREVEXHelper.error;
                    AjouteDebug(erreur);
                }
                else
                {
                    int type = myTELREVEXHelper.myTELREVEXOptions.typeBase;
                    AjouteDebug("database type:" + type);
                    // Only typeBase 2 is accepted; any other value is logged as unsupported and no
                    // connection is attempted.
                    if (type == 2)
                    {
                        if (myTELREVEXHelper.connectToDatabases())
                        {
                            connected = true;
                            AjouteDebug("database connexion: succeeded");
                        }
                        else
                        {
                            erreur = "database connexion: error";
                            AjouteDebug(erreur);
                        }
                    }
                    else
                    {
                        erreur = "this engine only support SQL Server BraraLin Cloud";
                        AjouteDebug(erreur);
                    }
                }

            }
            catch (Exception e)
            {
                AjouteDebug("braralinAccess Exception error:" + e.Message.ToString());
            }
        }

        /// <summary>
        /// Null when not connected or when no user matches the email.
        /// </summary>
        public TELREVEXUser getTELREVEXUser(string email)
        {
            TELREVEXUser telrevexUser = null;
            if (myTELREVEXHelper != null && connected)
                telrevexUser = myTELREVEXHelper.TELREVEX.telrevexEVW.getTELREVEXUserSQL(email);
            return telrevexUser;
        }
        /// <summary>
        /// Null when not connected or when no user has that id.
        /// </summary>
        public TELREVEXUser getTELREVEXUserFromId(int id)
        {
            TELREVEXUser telrevexUser = null;
            if (myTELREVEXHelper != null && connected)
                telrevexUser = myTELREVEXHelper.TELREVEX.telrevexEVW.getTELREVEXUserFromIdSQL(id);
            return telrevexUser;
        }


        /// <summary>
        /// Loads the user by email, then verifieHash checks the given password against the stored
        /// Password value; a mismatch returns null, so callers cannot tell an unknown email from a
        /// wrong password.
        /// </summary>
        public TELREVEXUser getTELREVEXUserAndPassword(string email, string password)
            {
            TELREVEXUser telrevexUser = null;
            if (myTELREVEXHelper != null && connected)
            {
                telrevexUser = myTELREVEXHelper.TELREVEX.telrevexEVW.getTELREVEXUserSQL(email);
                if(telrevexUser != null)
                {
                    if (!myTELREVEXHelper.verifieHash(password, telrevexUser.Password))
                        telrevexUser = null;
                }

            }
            return telrevexUser;
        }



        /// <summary>
        /// Returns null when not connected or when the query gives null or an empty list, never an
        /// empty dictionary. Entries are keyed by compteur, so two media with the same compteur
        /// make Dictionary.Add throw ArgumentException, which is not caught here.
        /// </summary>
        public Dictionary<int, MediaItems> getMedias(TELREVEXUser user)
        {
            Dictionary<int, MediaItems> retval = null;
            if (myTELREVEXHelper != null && connected)
            {
                List<MediaItems> medias = myTELREVEXHelper.TELREVEX.telrevexEVW.getMediaItemsListSQL(myTELREVEXHelper.TELREVEX.myCompanyID, user, 2);
                if (medias != null)
                {
                    if(medias.Count > 0)
                    {
                        int count = medias.Count;

                        retval = new Dictionary<int, MediaItems>();
                        for (int i = 0; i < count; i++)
                        {
                            MediaItems media = medias[i];      
                            media.putArgument();
                            retval.Add(media.compteur, media);
                        }
                    }
                }

            }
            return retval;
        }


        /// <summary>
        /// Renumbers records to 1..n in the order the query returns them and updates only those
        /// whose order differs. Example: orders 1, 3, 4 become 1, 2, 3 with two updates, and the
        /// first record is not written.
        /// </summary>
        public void refaitCCFUniteNotable3Order()
        {
            //remet les numéros d'ordre comme il faut
            List<CCFUniteNotable> ccfUNlist3= myTELREVEXHelper.TELREVEX.telrevexEVW.getCCFUniteNotables3SQL(0);
            if(ccfUNlist3 != null && ccfUNlist3.Count > 0)
            {
                int correctOrder = 1;
                for(int i=0; i<ccfUNlist3.Count; i++)
                {
                    if(ccfUNlist3[i].order != correctOrder)
                    {
                        ccfUNlist3[i].order = correctOrder;
                        myTELREVEXHelper.TELREVEX.telrevexEVW.CCFUniteNotable3UpdateSQL(ccfUNlist3[i]);
                    }
                    correctOrder++;
                }
            }
        }

        /// <summary>
        /// Same renumbering for the second record set: one update per record whose order differs
        /// from its 1-based position.
        /// </summary>
        public void refaitCCFUniteNotable4Order()
        {
            //remet les numéros d'ordre comme il faut
            List<CCFUniteNotable>  ccfUNlist4 = myTELREVEXHelper.TELREVEX.telrevexEVW.getCCFUniteNotables4SQL(0);
            if (ccfUNlist4 != null && ccfUNlist4.Count > 0)
            {
                int correctOrder = 1;
                for (int i = 0; i < ccfUNlist4.Count; i++)
                {
                    if (ccfUNlist4[i].order != correctOrder)
                    {
                        ccfUNlist4[i].order = correctOrder;
                        myTELREVEXHelper.TELREVEX.telrevexEVW.CCFUniteNotable4UpdateSQL(ccfUNlist4[i]);
                    }
                    correctOrder++;
                }
            }
        }



    }




    }
