/*
 * Runs the room-booking service: it loads booking elements from a SQL Server database, answers
 * single-room requests and handles command files dropped in a jobsV2 folder. The constructor fills
 * the shared state that every other method reads: myTELREVEXHelper, which holds the options, the
 * database connection and the room data, and p with its element list. In mode 0 it also drops mode
 * 1 elements according to their TLS flag, attaches each element's buildings and starts the capteur
 * and worker tasks. findRoom resolves a room to its building and booking element, links them, and
 * runs chercheEvenementsRoom while a marker file exists. getJobFilesListV2 and getMeetingJobsV2
 * scan for files by prefix and element id; meeting files get an answer file after an online
 * meeting and an Exchange appointment are created.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using System.Net;
using System.Security.Cryptography;
using System.Runtime.Serialization.Json;
using QuaviZo.sources;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Drive.v2;
using Google.Apis.Services;
using static QuaviZo.Helper.helper;
using QuaviZo.Helper;
using System.Web.UI.WebControls;
using Microsoft.Exchange.WebServices.Data;
using System.Threading;


namespace QuaviZo.booking
{
    internal partial class bookingSystem
    {
        /// <summary>
        /// Root folder under which the constructor creates the jobsV2, errorJobs and googleNotifs
        /// folders.
        /// </summary>
        public string BraraLinDir;
        /// <summary>
        /// Set to the same argument as BraraLinDir; only used to build the path of
        /// prive\QuaviZoOptions.xml.
        /// </summary>
        public string BraraLinOptionsDir;
        /// <summary>
        /// Created once in the constructor with localDir and the "logBooking" name; every method
        /// reaches the options, the database and the room lists through it.
        /// </summary>
        public helper myTELREVEXHelper;
        public bool success;    //true si initialisation réussie
        /// <summary>
        /// Holds the reason the constructor failed; getMeetingJobsV2 declares a local variable with
        /// the same name, so its messages never reach this field.
        /// </summary>
        public string error = "";
        public TELREVEXBookingParam p;    //paramètres généraux
        bool currentDay;  // si false on reserve les elts sur "dayNb" jours , si ce champ est vrai, on reserve seulement pour la journée (à partir de l'heure courante jusqu'à minuit)
        public string localDir = "";
        /// <summary>
        /// Read by the constructor while it runs, so the initializer value is the one in force:
        /// with false the process uses TLS 1.2, and mode 1 elements with flags bit 3 set are
        /// removed.
        /// </summary>
        public  bool mustTLS10 = false;
        public bool mustRentera = false;
        private DateTime lastTraiteErreurs = new DateTime(2018,1,1);
        // taches
        public List<System.Threading.Tasks.Task> tasks = null;                         // liste des taches
        public  List<int> taskStates = null;  // liste d'etats de taches
        public System.Threading.Tasks.Task capteurTask = null;                             // tache capteur
        public int capteurTaskState = 0;                            // status tache

        private string _graphAPIEndpoint = "https://graph.microsoft.com/v1.0/me";
        private string[] _scopes = new string[] { "https://outlook.office.com/mail.read" };


        private Microsoft.Identity.Client.PublicClientApplication PublicClientApp;
        public int idBElt;  //champ utilisé
        public int idDebug = 3;
        Microsoft.Identity.Client.AuthenticationResult authResult;

        /// <summary>
        /// mode 0 is the full service: it sets the process TLS protocol, filters the elements,
        /// loads their buildings and starts the tasks. Any other mode only loads the element list
        /// and calls putParams, so Batiments is not filled here and no task runs.
        /// </summary>
        public bookingSystem(string BraraLinDir1, string localDir1, int mode)
        {
            localDir = localDir1;

            try
            {

                if (mode == 0)
                {

                    // ServicePointManager.SecurityProtocol is process-wide, so this choice applies
                    // to every later HTTPS request made in the process, until getMeetingJobsV2
                    // sets TLS 1.2 again.
                    if (mustTLS10)
                    {
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls;
                    }
                    else
                    {
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    }
                }
                // Reset first so that every early return or caught exception below leaves success
                // false unless the final step is reached.
                success = false;
                p = null;

                error = "";
                tasks = null;  // pas de tache encore
                BraraLinDir = BraraLinDir1;
                BraraLinOptionsDir = BraraLinDir1;

                myTELREVEXHelper = new helper(localDir, "logBooking");

                // charge connexion DB in QuaviZoOptions.xml
                string localOptionsFileName1 = BraraLinOptionsDir + "\\prive\\QuaviZoOptions.xml";

                // When the options file cannot be loaded the helper leaves myTELREVEXOptions null;
                // the constructor then keeps the helper's message in error and stops before any
                // folder or database work.
                myTELREVEXHelper.loadConnexionOptions(BraraLinDir, BraraLinOptionsDir, localOptionsFileName1);
                if (myTELREVEXHelper.myTELREVEXOptions == null)
                {
                    error = "cannot load QuaviZoOptions.xml. " + myTELREVEXHelper.error;
                    AjouteDebug(error);
                    return;

                }

                // Only the value 2 is handled below; any other value takes the "not a SQL Server
                // Database" branch.
                int cc1 = myTELREVEXHelper.myTELREVEXOptions.typeBase;

                // The trailing test.txt only gives creeTousDirectory a file path; the folder chain
                // to it is what the service needs. getJobFilesListV2 and getMeetingJobsV2 read a
                // relative jobsV2 folder, not this absolute one.
                string line = BraraLinDir + "\\prive\\dotnet\\TELREVEXBooking\\jobsV2\\test.txt";

                myTELREVEXHelper.creeTousDirectory(line);


                line = BraraLinDir + "\\prive\\dotnet\\TELREVEXBooking\\errorJobs\\test.txt";

                myTELREVEXHelper.creeTousDirectory(line);

                line = BraraLinDir + "\\prive\\dotnet\\TELREVEXBooking\\googleNotifs\\test.txt";

                myTELREVEXHelper.creeTousDirectory(line);

                if (cc1 == 2)
                {   // SQLSERVER
                    // success first holds the connection result and is set back to false at once,
                    // so it turns true only after elements have been loaded.
                    success = myTELREVEXHelper.connectToDatabases();
                    if (success)
                    {   // connected to database
                        success = false;    // suit

                        AjouteDebug("database connexion: succeeded");

                        // The user list is loaded into the helper before the elements, at the same
                        // selectedCompaniesLevel used for the element query.
                        myTELREVEXHelper.TELREVEX.telrevex.TELREVEXUserL = myTELREVEXHelper.TELREVEX.telrevexEVW.getTELREVEXUserList(myTELREVEXHelper.TELREVEX.selectedCompaniesLevel, false);

                        p = new TELREVEXBookingParam();

                        p.TELREVEXBookingElts = myTELREVEXHelper.TELREVEX.telrevexEVW.getTELREVEXRoomBookingElts(myTELREVEXHelper.TELREVEX.selectedCompaniesLevel, 0);

                        if (mode == 0 && p.TELREVEXBookingElts != null && p.TELREVEXBookingElts.Count != 0)
                        {

                            // Walks backward so that RemoveAt(j) only shifts elements already
                            // visited: with three elements, removing index 2 leaves indexes 1 and
                            // 0 in place for the next passes.
                            for (int j = p.TELREVEXBookingElts.Count - 1; j >= 0 ; j--)
                            {

                                bool ok = true;

                                // Only mode 1 elements are filtered; all other modes are kept and
                                // get their buildings loaded.
                                if ( p.TELREVEXBookingElts[j].mode == 1)   // O365
                                {
                                    ok = true;
                                    // With mustTLS10 false an element is dropped when flags bit 3
                                    // is set; with mustTLS10 true it is dropped when bit 3 is
                                    // clear. Each removal is written to the helper's debug log
                                    // with the element's filename.
                                    if (getBitFromValue(p.TELREVEXBookingElts[j].flags, 3))
                                    {   // TLS 12

                                        if (!mustTLS10)   // default
                                        {
                                            ok = false;
                                            myTELREVEXHelper.AjouteDebug("booking remove " + p.TELREVEXBookingElts[j].filename);
                                            p.TELREVEXBookingElts.RemoveAt(j);

                                        }
                                    }
                                    else if (mustTLS10)
                                    {

                                        ok = false;
                                        myTELREVEXHelper.AjouteDebug("booking remove " + p.TELREVEXBookingElts[j].filename);
                                        p.TELREVEXBookingElts.RemoveAt(j);


                                    }
                                }


                                // ok is false only when element j was just removed. Reading
                                // p.TELREVEXBookingElts[j] then would reach the next element, or run
                                // past the end when j was the last index.
                                if (ok == true)
                                {
                                    // Each kept element gets the buildings read from the database
                                    // by its idBElt; findRoom later appends to this same list.
                                    p.TELREVEXBookingElts[j].Batiments = myTELREVEXHelper.TELREVEX.telrevexEVW.getBatimentSQL(p.TELREVEXBookingElts[j].idBElt, 0);
                                }
                            }

                        }

                        // An empty or null list after filtering leaves p null and success false,
                        // and no task is started, so findRoom then answers "no booking element!".
                        if (p.TELREVEXBookingElts != null && p.TELREVEXBookingElts.Count != 0)
                        {
                            // Called after filtering, so putParams sees only the elements that
                            // remain.
                            p.putParams();

                            if (mode == 0)
                            {
                                myTELREVEXHelper.AjouteDebug("booking initialized with " + p.TELREVEXBookingElts.Count
                                   + " elements");

                                if (p.maxEvents < 50)
                                {
                                    p.maxEvents = 50;
                                }
                                p.maxEvents = 1000;

                                // The capteur task is started before the worker tasks; both run
                                // only in mode 0.
                                startCapteurTask();   // demarage de la tache capteur


                                startTask();    // demarage des taches
                            }

                            // Also reached in modes other than 0, where the element list is ready
                            // but no task runs.
                            success = true;

                        }
                        else
                        {
                            p = null;
                            success = false;
                        }

                    }
                    else
                    {
                        // A failed connection leaves p null, so findRoom answers "no booking
                        // element!" for this instance.
                        error = "database connexion: NOT succeeded!!";
                        AjouteDebug(error);
                    }


                    // These folders are created under BraraLinLocalDirectory whether or not the
                    // database connection succeeded.
                    string dir = myTELREVEXHelper.TELREVEX.BraraLinLocalDirectory + "\\prive\\dotnet\\TELREVEXBooking\\Rentera\\files\\toto.txt";
                    myTELREVEXHelper.creeTousDirectory(dir);

                    dir = myTELREVEXHelper.TELREVEX.BraraLinLocalDirectory + "\\prive\\dotnet\\TELREVEXBooking\\Messages\\toto.txt";
                    myTELREVEXHelper.creeTousDirectory(dir);


                }
                else
                {   // not SQL server
                    // No database work happens for other database types; success stays false and p
                    // stays null.
                    error = "not a SQL Server Database!";
                    AjouteDebug(error);
                }

                return;


            }
            catch (Exception excep)
            {
                // Only the debug log records the exception; error keeps its earlier value.
                AjouteDebug("bookingSystem Exception: " + excep.Message);
            }

        }

        /// <summary>
        /// Runs the helper's verifieDebug on its debug file twice, one second apart, and blocks the
        /// calling thread for that second.
        /// </summary>
        public void verifieDebugs()
        {
            myTELREVEXHelper.verifieDebug(myTELREVEXHelper.debugFilename);

            Thread.Sleep(1000);

            myTELREVEXHelper.verifieDebug(myTELREVEXHelper.debugFilename);

        }


        /// <summary>
        /// Always returns a new GeneralParams with com set to 10. var1 is 1 with a message in
        /// command1 for every lookup failure; after the event search var1 is 0 when
        /// chercheEvenementsRoom returns a non-empty string and 1 with a message when it returns an
        /// empty one.
        /// </summary>
        public GeneralParams findRoom(GeneralParams gp, bool crypted)
        {

            GeneralParams genParam  = new GeneralParams();

            genParam.com = 10;

            int roomId = 0;
            try
            {
                // A missing or non-numeric command1 leaves roomId at 0, and the lookup below then
                // runs with id 0.
                roomId = int.Parse(gp.command1);
            }
            catch
            {

            }

            // Needs an element list, which exists only after a constructor that got past the
            // database step.
            if (p != null && p.TELREVEXBookingElts != null && p.TELREVEXBookingElts.Count != 0)
            {
                Room findedRoom = myTELREVEXHelper.TELREVEX.telrevexEVW.findRoom(myTELREVEXHelper.TELREVEX.selectedCompaniesLevel, roomId);
                if (findedRoom != null)
                {
                    Batiment findedSite = myTELREVEXHelper.TELREVEX.telrevexEVW.findBatiment(findedRoom.site);
                    if (findedSite != null)
                    {
                        
                        // The first element whose idBElt equals the building's bookingElt is used;
                        // the rest are not checked.
                        for (int i = 0; i < p.TELREVEXBookingElts.Count; i++)
                        {
                            if (p.TELREVEXBookingElts[i].idBElt == findedSite.bookingElt)
                            {    // bookingElt trouve on met a jour les valeurs
                                // The building and the room are appended on each call and nothing
                                // checks whether they are already there, so two requests for the
                                // same room add them twice. putParams runs after the appends so it
                                // sees them.
                                p.TELREVEXBookingElts[i].metArgument();
                                p.TELREVEXBookingElts[i].Batiments.Add(findedSite);
                                findedSite.Rooms.Add(findedRoom);
                                p.putParams();

                                // creer marqueurs in misc\booking
                                string markerName = myTELREVEXHelper.TELREVEX.BraraLinDir + "\\misc\\booking\\" + roomId +".txt";
                                try
                                {
                                    myTELREVEXHelper.creeTousDirectory(markerName);
                                    // CreateText creates the file or empties an existing one, and
                                    // it is closed at once, so the marker holds no data.
                                    StreamWriter sw = System.IO.File.CreateText(markerName);
                                    sw.Close();
                                    sw.Dispose();

                                }
                                catch
                                {

                                }
                                try
                                {
                                    List<GeneralParams> gpList = new List<GeneralParams>();
                                    gpList.Add(gp);

                                    // The request itself is passed on as a one-item list.
                                    string err1 = chercheEvenementsRoom(p.TELREVEXBookingElts[i], findedSite, findedRoom, true, 1, gpList, true);

                                    if (err1 != "")
                                    {
                                        genParam.var1 = 0;
                                    }
                                    else
                                    {
                                        genParam.var1 = 1;
                                        genParam.command1 = "cannot get datas for room id=" + roomId + " name=" +findedRoom.name;
                                    }

                                    // When chercheEvenementsRoom throws, control jumps to the
                                    // catch and this closeConnection call is skipped.
                                    findedRoom.closeConnection();
                                }
                                catch(Exception excep)
                                {
                                    AjouteDebug("chercheEvenementsBatiment1 Exception: " + excep.Message);
                                    genParam.var1 = 1;
                                    genParam.command1 = "cannot get datas for room id=" + roomId + " name=" + findedRoom.name + " exception=" + excep.Message;

                                }
                                try
                                {
                                    System.IO.File.Delete(markerName);
                                }
                                catch
                                {

                                }


                                return genParam;
                            }

                        }
                        genParam.var1 = 1;
                        genParam.command1 = "cannot find booking configuration for room id=" + roomId + " name=" + findedRoom.name;


                    }
                    else
                    {
                        genParam.var1 = 1;
                        genParam.command1 = "cannot find batiment for room id=" + roomId + " name=" + findedRoom.name;

                    }



                }
                else
                {

                    genParam.var1 = 1;
                    genParam.command1 = "cannot find room id=" + roomId;
                }

               
            }
            else
            {
                genParam.var1 = 1;
                genParam.command1 = "no booking element!";
            }

            return genParam;
        }


        /// <summary>
        /// Collects the command files for one booking element from the relative jobsV2 folder and
        /// deletes them in one batch. Returns null when no file matches or none loads. The prefix
        /// ends with an underscore so that id 1 looks for "config_1_" and does not pick up
        /// "config_12_" files.
        /// </summary>
        public List<GeneralParams> getJobFilesListV2(int id)
        {

            List<GeneralParams>  result = null;
            List<string> tobeDeletedFileNamesList = null;

            try
            {
                // Relative path, resolved against the process's current directory rather than
                // BraraLinDir.
                string path = "jobsV2";
                int count = 0;
                string fileNamebase = "config_" + id + "_";

                // GetFiles throws when the folder does not exist; the outer catch logs it and
                // result stays null.
                foreach (String fileNamepath in Directory.GetFiles(path))
                {
                    string fileName = Path.GetFileName(fileNamepath);

                    if (fileName.StartsWith(fileNamebase))
                    {    // new commande file for this booking elt
                        if (tobeDeletedFileNamesList == null)
                        {
                            tobeDeletedFileNamesList = new List<string>();
                        }
                        // Added to the delete list before loading, so a file that fails to load is
                        // deleted too and is not retried.
                        tobeDeletedFileNamesList.Add(fileNamepath);

                        try
                        {   // load GeneralParams
                            GeneralParams gp = new GeneralParams();

                            // load returns null on failure; that case is only logged, and only
                            // when p.modeDebug is true.
                            gp = gp.load(fileNamepath);

                            if (gp == null)
                            {   // error on load
                                if (p.modeDebug == true)
                                {
                                    AjouteDebug("pas pu charger GeneralParam: " + fileNamepath);
                                }
                            }
                            else
                            {   // ok gp loaded

                                if (result == null)
                                {
                                    result = new List<GeneralParams>();

                                }

                                result.Add(gp);
                                if (p.modeDebug == true)
                                {
                                    AjouteDebug("one NV commande for room id " + id);
                                }
                            }
                        }
                        catch (Exception excep)
                        {
                            if (excep.Message != null)
                            {
                                string str1 = "getJobFilesListV2 error1=" + excep.Message;
                                AjouteDebug(str1);
                            }
                        }

                        // Counts every matching file, including those that failed to load.
                        count++;
                    }
                }
                if (p.modeDebug == true && count != 0)
                {
                    AjouteDebug("getJobFilesList id=" + id + " count=" + count);
                }
                // Deletion happens only after the whole scan; if the scan throws first, nothing is
                // deleted and the same files are read again on the next call. The list is null
                // when nothing matched.
                deleteJobFilesList(tobeDeletedFileNamesList);
            }
            catch (Exception excep)
            {
                if (excep.Message != null)
                {
                    string str1 = "getJobFilesListV2 error=" + excep.Message;
                    AjouteDebug(str1);
                }

            }
            return result;
        }
   
        /// <summary>
        /// Handles "meeting_" command files for the element t: it signs in with the credentials
        /// carried in the file, then runs the command in var1 (0 lists contacts, 1 searches
        /// contacts, 2 creates an online meeting and an Exchange appointment) and writes the result
        /// to an answer file. A file is deleted right after it is loaded, before any processing, so
        /// a request that fails is never retried.
        /// </summary>
        public void getMeetingJobsV2(TELREVEXBookingElt t)
        {

 
            try
            {
                string path = "jobsV2";
                int count = 0;
                string fileNamebase = "meeting_" + t.idBElt+"_";

                foreach (String fileNamepath in Directory.GetFiles(path))
                {
                    string fileName = Path.GetFileName(fileNamepath);

                    if (fileName.StartsWith(fileNamebase))
                    {    // new commande file for this booking elt
                        

                        try
                        {   // load GeneralParams
                            GeneralParams gp = new GeneralParams();

                            gp = gp.load(fileNamepath);

                            try
                            {
                                System.IO.File.Delete(fileNamepath);
                            }
                            catch
                            {

                            }

                            if (gp == null)
                            {   // error on load
                                if (p.modeDebug == true)
                                {
                                    AjouteDebug("getMeetingJobsV2: pas pu charger GeneralParam: " + fileNamepath);
                                }
                            }
                            else
                            {

                                // ok gp loaded

                                if (p.modeDebug == true)
                                {
                                    AjouteDebug("getMeetingJobsV2: one NV commande for booking elt= " + t.idBElt);
                                }

                                // For jobsV2\meeting_5_x.txt this gives
                                // jobsV2\answer_meeting_5_x.txt. The answer name does not start
                                // with "meeting_", so the next scan does not take it as a new
                                // request.
                                string answerName = fileNamepath.Replace("meeting_", "answer_meeting_");


                                // command1 and command2 of the request carry the encrypted login
                                // and password.
                                string login = decryptStringAndroid(gp.command1);
                                string passw = decryptStringAndroid(gp.command2);
                                string error = "";

                                AjouteDebug("getMeetingJobsV2 user=" + login);

                                // An empty name means the sign-in failed; the reason comes back
                                // through error, and all three commands are then skipped. The sbo
                                // fields read in the cases below are read after this call.
                                string sfbName = createSBOMeeting(t, login, passw, ref error);


                                AjouteDebug("getMeetingJobsV2 P1");
                                // var1 carries the command on input and is reused for the result:
                                // 0 when sign-in failed, 1 otherwise, even if the chosen case
                                // throws afterward.
                                int command = gp.var1;
                                gp.var1 = 0;
                                if (sfbName != "")
                                {
                                    gp.var1 = 1;

                                    string conversationID = "";

                                    AjouteDebug("getMeetingJobsV2 com=" + command);
                                    try
                                    {

                                        switch (command)
                                        {
                                            // Lists contacts from group memberships into command1
                                            // and returns the conversation id in command3 and
                                            // sbo.createUcwaAppsResults in command4.
                                            case 0:   // pendant le login on recoit les conatcts

                                                gp.command1 = "";
                                                List<UcwaSfboConsole.UcwaSfbo.sboPerson> contactsL2 = UcwaSfboConsole.UcwaSfbo.UcwaMyGroupMemberships.getContacts(sbo.ucwaAuthenticationResult, sbo.createUcwaAppsResults, sbo.ucwaApplicationsHost, ref conversationID);
                                                if (contactsL2 != null && contactsL2.Count > 0)
                                                {
                                                    List<sboPersonA> result2 = new List<sboPersonA>();

                                                    for (int i = 0; i < contactsL2.Count; i++)
                                                    {
                                                        sboPersonA sbpA = new sboPersonA();
                                                        sbpA.Name = contactsL2[i].Name;
                                                        sbpA.Uri = contactsL2[i].Uri;
                                                        if (contactsL2[i].EmailAddresses != null)
                                                        {
                                                            // Only the first email address of a person is kept.
                                                            sbpA.EmailAddress = contactsL2[i].EmailAddresses[0];
                                                        }
                                                        result2.Add(sbpA);
                                                        // Runs inside the loop, so after the last pass
                                                        // command1 holds the whole list, serialized and
                                                        // encrypted; with no contacts it stays empty.
                                                        gp.command1 = encryptStringAndroid(myTELREVEXHelper.SerializeObject(result2));


                                                    }


                                                }
                                                gp.command3 = conversationID;
                                                gp.command4 = sbo.createUcwaAppsResults;




                                                break;

                                            // Searches contacts by the text decrypted from
                                            // command3. A result is serialized and encrypted into
                                            // command1; when nothing is found command1 stays
                                            // empty.
                                            case 1:
                                                gp.command1 = "";
                                                string contact222 = decryptStringAndroid(gp.command3);

                                                if (contact222 != "")
                                                {
                                                    // contact send
                                                    List<UcwaSfboConsole.UcwaSfbo.sboPerson> contactsL = UcwaSfboConsole.UcwaSfbo.UcwaMyGroupMemberships.findContact(sbo.ucwaAuthenticationResult, sbo.createUcwaAppsResults, sbo.ucwaApplicationsHost, contact222);

                                                    if (contactsL != null && contactsL.Count > 0)
                                                    {
                                                        AjouteDebug("getMeetingJobsV2 contact count=" + contactsL.Count);
                                                        List<sboPersonA> result2 = new List<sboPersonA>();

                                                        for (int i = 0; i < contactsL.Count; i++)
                                                        {
                                                            sboPersonA sbpA = new sboPersonA();
                                                            AjouteDebug("getMeetingJobsV2 name" + contactsL[i].Name);
                                                            sbpA.Name = contactsL[i].Name;
                                                            sbpA.Uri = contactsL[i].Uri;
                                                            if (contactsL[i].EmailAddresses != null)
                                                            {
                                                                sbpA.EmailAddress = contactsL[i].EmailAddresses[0];
                                                            }
                                                            result2.Add(sbpA);


                                                        }

                                                        string cont =    myTELREVEXHelper.SerializeObject(result2);
                                                        gp.command1 = encryptStringAndroid(cont);
                                                        AjouteDebug("getMeetingJobsV2 contacts =" + cont);
                                                    }
                                                    

                                                }
                                                else
                                                {

                                                    // With no search text, one search runs for each
                                                    // letter from a to z and all the results go into one
                                                    // list; a person found under several letters appears
                                                    // once per letter. The total time is logged.
                                                    DateTime startTime = DateTime.Now;
                                                    List<sboPersonA> result2 = new List<sboPersonA>();

                                                    for (char ch = 'a'; ch <= 'z'; ch++)
                                                    {
                                                        contact222 = ch.ToString();

                                                     

                                                        AjouteDebug("getMeetingJobsV2 contact=" + contact222);

                                                        List<UcwaSfboConsole.UcwaSfbo.sboPerson> contactsL = UcwaSfboConsole.UcwaSfbo.UcwaMyGroupMemberships.findContact(sbo.ucwaAuthenticationResult, sbo.createUcwaAppsResults, sbo.ucwaApplicationsHost, contact222);

                                                        if (contactsL != null && contactsL.Count > 0)
                                                        {
                                                          

                                                            for (int i = 0; i < contactsL.Count; i++)
                                                            {
                                                                sboPersonA sbpA = new sboPersonA();

                                                                sbpA.Name = contactsL[i].Name;
                                                                sbpA.Uri = contactsL[i].Uri;
                                                                if (contactsL[i].EmailAddresses != null)
                                                                {
                                                                    sbpA.EmailAddress = contactsL[i].EmailAddresses[0];
                                                                }
                                                                result2.Add(sbpA);


                                                            }

                                                        }

                                                 


                                                    }
                                                    if (result2.Count > 0)
                                                    {
                                                        string cont = myTELREVEXHelper.SerializeObject(result2);
                                                        gp.command1 = encryptStringAndroid(cont);
                                                        AjouteDebug("getMeetingJobsV2 contacts =" + cont);
                                                    }
                                                    else
                                                    {
                                                        AjouteDebug("getMeetingJobsV2 no contacts");

                                                    }
                                                    TimeSpan ts1 = DateTime.Now.Subtract(startTime);
                                                    AjouteDebug("getMeetingJobsV2 totalTime:" + ts1.TotalSeconds);


                                                }





                                                break;

                                            // Creates an online meeting, then an Exchange
                                            // appointment in the room. Inputs: command3 attendees
                                            // and command6 emails, both encrypted; command4
                                            // subject; command5 description; command8 date; var2
                                            // and var3 the start and end in minutes since
                                            // midnight; var4 the room id.
                                            case 2:

                                                AjouteDebug("getMeetingJobsV2 encrypted attendees =" + gp.command3);
                                                AjouteDebug("getMeetingJobsV2 encrypted emails =" + gp.command6);

                                                string attendees = decryptStringAndroid(gp.command3);
                                                string emails = decryptStringAndroid(gp.command6);


                                                AjouteDebug("getMeetingJobsV2 subject =" + gp.command4);
                                                AjouteDebug("getMeetingJobsV2 attendees =" + attendees);
                                                AjouteDebug("getMeetingJobsV2 emails =" + emails);




                                                AjouteDebug("getMeetingJobsV2 P1");
                                                string createUcwaAppsResults = UcwaSfboConsole.UcwaSfbo.UcwaMyOnlineMeetings.GetMyOnlineMeetingUri(sbo.createUcwaAppsResults, sbo.ucwaApplicationsHost);

                                                AjouteDebug("getMeetingJobsV2 P2");
                                                UcwaSfboConsole.UcwaSfbo.UcwaMyOnlineMeetings.UcwaMyOnlineMeetingObject meetingObject = new UcwaSfboConsole.UcwaSfbo.UcwaMyOnlineMeetings.UcwaMyOnlineMeetingObject();
                                                // le subject ne peut pas être vide, donc test
                                                AjouteDebug("getMeetingJobsV2 P3");
                                                if (gp.command4 != "")
                                                {
                                                    meetingObject.subject = gp.command4;
                                                }
                                                else
                                                {
                                                    meetingObject.subject = "Meeting from Cloud BraraLin";
                                                }

                                                if (gp.command5 != "")
                                                {
                                                    meetingObject.description = gp.command5;
                                                }



                                                meetingObject.attendees = new List<string>();
                                                AjouteDebug("getMeetingJobsV2 P4");

                                                if (attendees != "")
                                                {
                                                    // For example "a;b;" gives "a", "b" and "" and all
                                                    // three are added as attendees.
                                                    List<string> emailsAr = (attendees.Split(';')).ToList();   // il y a dejà un param pour le délimiteur, mais l'inconvénient c'est que cela supprime les ""
                                                    if (emailsAr != null && emailsAr.Count > 0)
                                                    {
                                                        for (int i = 0; i < emailsAr.Count; i++)
                                                        {
                                                            AjouteDebug("getMeetingJobsV2 add attendee " + emailsAr[i]);

                                                            meetingObject.attendees.Add(emailsAr[i]);
                                                        }

                                                    }

                                                }




                                                string resp = "";
                                                AjouteDebug("getMeetingJobsV2 P5");
                                                string skypeL = UcwaSfboConsole.UcwaSfbo.UcwaMyOnlineMeetings.CreateMyOnlineMeeting(sbo.ucwaAuthenticationResult,
                                                createUcwaAppsResults, sbo.ucwaApplicationsHost, meetingObject, ref resp);
                                                // command1 returns the meeting link; command2 is
                                                // later replaced by the error text at the end, so
                                                // resp only reaches the log.
                                                gp.command1 = skypeL;
                                                gp.command2 = resp;

                                                // le skype link et le subject sont dans gp.command1 et .comand2
                                                AjouteDebug("getMeetingJobsV2 P6");
                                                AjouteDebug("getMeetingJobsV2 skype link=" + gp.command1);
                                                AjouteDebug("getMeetingJobsV2 skype resp=" + resp);


                                                // creation de l'evenement
                                                

                                                Room findedRoom = null;

                                                // Searches every building of t for the room whose id
                                                // equals var4. The break leaves only the room loop,
                                                // so the buildings after the match are still
                                                // scanned.
                                                if (t.Batiments != null && t.Batiments.Count > 0)
                                                {
                                                    for (int j = 0; j < t.Batiments.Count; j++)
                                                    {
                                                        Batiment bat = t.Batiments[j];

                                                        if ( bat.Rooms != null && bat.Rooms.Count > 0)
                                                        {
                                                            for (int l = 0; l < bat.Rooms.Count; l++)
                                                            {
                                                                if (bat.Rooms[l].id == gp.var4)
                                                                {
                                                                    findedRoom = bat.Rooms[l];
                                                                    break;
                                                                }

                                                                
                                                            }

                                                        }


                                                    }

                                                }
                                                // Without the room no appointment is made; the
                                                // online meeting already exists and var1 stays 1, so
                                                // only command2 reports the problem.
                                                if (findedRoom == null)
                                                {
                                                    AjouteDebug("getMeetingJobsV2 cannot find room id=" + gp.var4);
                                                    error = error + "cannot find room id=" + gp.var4+" cannot create exchange meeting"; 
                                                }
                                                else
                                                {

                                                    // ok on a la salle
                                                    ExchangeService service = new ExchangeService(ExchangeVersion.Exchange2016);
                                                    // Sets TLS 1.2 for the whole process, replacing
                                                    // whatever the constructor chose.
                                                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                                                    // identifiants du compte, domaine laissé à null
                                                    string domain = null;  // SfboDomain
                                                    // Signs in to Exchange with the sbo username and
                                                    // password and no domain.
                                                    service.Credentials = new NetworkCredential(sbo.hardcodedUsername, sbo.hardcodedPassword, domain);
                                                    // url du service EWS
                                                    service.Url = new Uri( t.url);
                                                    Appointment appointment = new Appointment(service);

                                                    if (gp.command4 != "")
                                                    {
                                                        appointment.Subject = gp.command4;
                                                    }
                                                    else
                                                    {
                                                        appointment.Subject = "Meeting from Cloud BraraLin";
                                                    }

                                                    StringBuilder builder = new StringBuilder();

                                                    string ccd = "<div class='WordSection1'><p class='MsoNormal' style='text-autospace:none'><a name='OutJoinLink'><span style='font-size:14.0pt;font-family:Wingdings;color:#0066CC'>à</span></a><span style='mso-bookmark:OutJoinLink'><span style='font-size:14.0pt;font-family:C?l?b?i;color:#0066CC'></span></span><a href='XXXX'><span style='mso-bookmark:OutJoinLink'><span style='font-size:16.0pt;font-family:C?l?b?i;color:#0066CC'>Participer à une Réunion Skype</span></span><span style='mso-bookmark:OutJoinLink'></span></a><span style='mso-bookmark:OutJoinLink'><span style='font-size:14.0pt;font-family:C?l?b?i'>&nbsp;&nbsp;<a name='OutSharedNoteBorder'>&nbsp;</a>&nbsp;&nbsp;<a name='OutSharedNoteLink'>&nbsp;</a></span></span><span style='font-size:14.0pt;font-family:C?l?b?i'><o:p></o:p></span></p><p class='MsoNormal' style='mso-margin-top-alt:3.0pt;margin-right:0cm;margin-bottom:12.0pt;margin-left:16.0pt;line-height:125%;text-autospace:none'><span style='font-size:10.0pt;line-height:125%;font-family:C?l?b?i'>Vous n&#8217;arrivez pas à rejoindre cette réunion ?<u><a href='XXXX?sl=1'><span style='color:windowtext'>Essayer l&#8217;App web Skype</span></a></u><o:p></o:p></span></p><p class='MsoNormal' style='text-autospace:none'><span style='font-size:3.0pt;font-family:C?l?b?i'>&nbsp;</span><span lang='EN' style='font-family:C?l?b?i'><o:p></o:p></span></p><p class='MsoNormal' style='text-autospace:none'><span lang='EN' style='font-size:8.0pt;font-family:C?l?b?i'><o:p>&nbsp;</o:p></span></p><p class='MsoNormal' style='text-autospace:none'><span lang='EN' style='font-size:10.0pt;font-family:C?l?b?i;color:#0066CC'><a href='http://go.microsoft.com/fwlink/?LinkId=389737'><span style='color:#0066CC'>Il s&#8217;agit de votre première Réunion Skype&nbsp;?</span></a></span><span lang='EN' style='font-size:3.0pt;font-family:C?l?b?i'>&nbsp;</span><span lang='EN' style='font-size:8.0pt;font-family:C?l?b?i'><o:p></o:p></span></p><p class='MsoNormal' style='text-autospace:none'><span lang='EN' style='font-size:14.0pt;font-family:C?l?b?i'><o:p>&nbsp;</o:p></span></p></div>";
                                                    // Both XXXX placeholders receive the HTML-encoded
                                                    // link; the second one becomes the link followed by
                                                    // "?sl=1".
                                                    ccd = ccd.Replace("XXXX", WebUtility.HtmlEncode(skypeL));
                                                    builder.AppendLine(ccd);

                                                    appointment.Body =  builder.ToString();
                                                    appointment.Body.BodyType = BodyType.HTML;
                                                    // With var2 at 0 the meeting runs from one minute
                                                    // ago to one hour from now, and command8 and var3
                                                    // are ignored.
                                                    if (gp.var2 == 0)
                                                    {
                                                        appointment.Start = DateTime.Now.AddMinutes(-1);
                                                        appointment.End = DateTime.Now.AddHours(1);
                                                    }
                                                    else
                                                    {
                                                        DateTime day = DateTime.Now;
                                                        try
                                                        {
                                                            AjouteDebug("getMeetingJobsV2 date in gp.command8=" + gp.command8);
                                                            if (gp.command8 != "")
                                                            {
                                                                CultureInfo provider = new CultureInfo("fr-FR");


                                                                // The date is read day first, then month, then a
                                                                // four-digit year, so "5/3" means the fifth day of
                                                                // the third month. An empty or unparsable command8
                                                                // keeps today.
                                                                day = DateTime.ParseExact(gp.command8, "d\\/M\\/yyyy", provider);




                                                            }

                                                        }
                                                        catch
                                                        {

                                                        }
                                                        AjouteDebug("getMeetingJobsV2 date=" + day.ToLongDateString());


                                                        int t1 = gp.var2;
                                                        if (t1 != 0)
                                                        {
                                                            DateTime pt1=day;
                                                            // Minutes since midnight are split into hours and
                                                            // minutes: 570 gives 570/60 = 9 and 570%60 = 30, so
                                                            // 9:30. A value of 1440 or more gives an hour of 24
                                                            // or more, which the DateTime constructor rejects;
                                                            // the outer catch then logs it.
                                                            appointment.Start = new DateTime(pt1.Year,pt1.Month,pt1.Day,t1/60, t1 % 60, 0);
                                                        }
                                                        else
                                                        {

                                                            appointment.Start = day.AddMinutes(-1);
                                                        }

                                                        // For example var2 570 and var3 630 give 9:30 to
                                                        // 10:30, while var3 500 gives 9:30 to 10:30 through
                                                        // the one-hour rule.
                                                        t1 = gp.var3;
                                                        // The end is used only when it is after the start.
                                                        // Otherwise the end is one hour after the start.
                                                        if (t1!=0 && t1 > gp.var2 ) 
                                                        {
                                                            DateTime pt1 = day;
                                                            appointment.End = new DateTime(pt1.Year, pt1.Month, pt1.Day, t1 / 60, t1 % 60, 0);
                                                        }
                                                        else
                                                        {

                                                            appointment.End = appointment.Start.AddHours(1);
                                                        }

                                                    }


                                   
                                                    appointment.Location = findedRoom.name;
                                                    // The room's name is used as the location, and the
                                                    // reminder is set to 15 minutes before the start.
                                                    appointment.ReminderMinutesBeforeStart = 15;




                                                    if (emails != "")
                                                    {
                                                        List<string> emailsAr = (emails.Split(';')).ToList();   // il y a dejà un param pour le délimiteur, mais l'inconvénient c'est que cela supprime les ""
                                                        if (emailsAr != null && emailsAr.Count > 0)
                                                        {
                                                            for (int i = 0; i < emailsAr.Count; i++)
                                                            {
                                                                // Removes the "sip:" prefix, so "sip:someone@host"
                                                                // becomes "someone@host" before it is added as a
                                                                // required attendee.
                                                                string em2 = emailsAr[i].Replace("sip:", "");
                                                                AjouteDebug("getMeetingJobsV2 add emails" + em2);
                                                                appointment.RequiredAttendees.Add(em2);
                                                            }

                                                        }

                                                    }

                                                    // rajoute l'email de la salle
                                                    string roomAdr = findedRoom.calendarName;
                                                    // A single "mail:"-prefixed address loses its first
                                                    // five characters, so "mail:room@host" becomes
                                                    // "room@host"; a comma-separated value is passed
                                                    // unchanged.
                                                    if (findedRoom.calendarName.Contains(',')==false && findedRoom.calendarName.StartsWith("mail:"))
                                                    {   // pour exchange, il faut eliminer le mail: au debut si il est fourni seul
                                                        roomAdr = findedRoom.calendarName.Substring(5);
                                                    }

                                                    AjouteDebug("add calendar email: " + roomAdr);

                                                        appointment.RequiredAttendees.Add(roomAdr);


                        
                                                    
                                                  
                                                    // The appointment is saved in the calendar of the
                                                    // sbo username's mailbox.
                                                    Folder calendar = Folder.Bind(service, new FolderId(WellKnownFolderName.Calendar, new Mailbox(sbo.hardcodedUsername)));
                                                    
                                                    if (appointment.RequiredAttendees.Count>0)
                                                    {
                                                        // SendToAllAndSaveCopy sends invitations to every
                                                        // required attendee, including the room address, and
                                                        // keeps a copy in that calendar.
                                                        appointment.Save(calendar.Id, SendInvitationsMode.SendToAllAndSaveCopy);    // send to all
                                                    }
                                                    else
                                                    {
                                                        appointment.Save(calendar.Id, SendInvitationsMode.SendToNone);   // send to none

                                                    }
                                                }

                                                break;
                                        }

                                    }
                                    catch (Exception excep)
                                    {
                                        // Errors from any command are appended to the local error,
                                        // so they reach command2 of the answer.
                                        if (excep.Message != null)
                                        {
                                            string str1 = "getMeetingJobsV2 error1=" + excep.Message;
                                            AjouteDebug(str1);
                                            error = error + str1;
                                        }
                                    }

                                }
                                // An answer is written for every request that loaded, whether it
                                // failed or not; command2 holds the accumulated error text and is
                                // empty on success.
                                gp.command2 = error;
                                    gp.write(answerName);
                            }
                        }
                        catch (Exception excep)
                        {
                            if (excep.Message != null)
                            {
                                string str1 = "getMeetingJobsV2 error1=" + excep.Message;
                                AjouteDebug(str1);
                            }
                        }

                        // Counts every matching file, including those that failed to load or to
                        // run.
                        count++;
                    }
                }
                if (p.modeDebug == true && count != 0)
                {
                    AjouteDebug("getMeetingJobsV2 id=" + t.idBElt + " count=" + count);
                }

            }
            catch (Exception excep)
            {
                if (excep.Message != null)
                {
                    string str1 = "getMeetingJobsV2 error=" + excep.Message;
                    AjouteDebug(str1);
                }

            }
        }

      

    }
}
