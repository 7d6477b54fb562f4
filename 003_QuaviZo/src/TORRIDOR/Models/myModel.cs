/*
 * Builds the view model for a room-booking page: for one day and one building it loads the booking
 * data through the ThreadWorker singleton, sets view permissions from flag bits, and turns each
 * room that passes the capacity and visio filters into a Product. Each Product carries 24 hourly
 * occupancy codes, built from four quarter-hour overlap checks per hour. The main constructor
 * drives this path: loadDatas, then an optional Microsoft Graph group lookup, then getCachedDatas,
 * regardeSiDoit and searchAppointments. The rdv and lastModified it stores are later read by
 * checkModif. Other members forward to ThreadWorker, call Microsoft Graph through MSAL tokens,
 * encrypt text, and append to a per-path debug log that each constructor resets first.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web;

using QuaviZo.sources;

using Microsoft.Graph;
using Microsoft.Identity.Client;
using System.Net.Http.Headers;
using System.Configuration;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net;
using System.Security.Claims;


namespace TORRIDOR.Models
{
    public class myModel
    {
        /// <summary>
        /// Encrypt and Decrypt share this IV, so it must not change between them; it must be one
        /// 16-byte block to match Rijndael's default 128-bit block size.
        /// </summary>
        private static readonly byte[] initVectorBytes = Encoding.ASCII.GetBytes("tu89geji340t89u2");
        /// <summary>
        /// Key length in bits; both cipher methods divide it by 8 to ask PasswordDeriveBytes for a
        /// 32-byte key.
        /// </summary>
        private const int keysize = 256;

        /// <summary>
        /// One row per room that passed the filters; the main constructor sets it to null when no
        /// booking data loads, and the association constructor never sets it, so views must handle
        /// null.
        /// </summary>
        public List<Product> Products { get; set; }

        public string currentDate { get; set; }
        public string cb_bookingName { get; set; }
        public string cb_logo { get; set; }
        public string cb_root { get; set; }
        public string lastUpdate { get; set; }

        public DateTime maDate { get; set; }
        /// <summary>
        /// Capacity choice forwarded to getCachedDatas as nbrePersonne; 0 means no capacity filter.
        /// </summary>
        public int selectedCombo { get; set; }
        public int visioChecked { get; set; }
        public int fullDayChecked { get; set; }
        public string user = "";
       
        public List<int> capacites { get; set; }

        /// <summary>
        /// Timestamp of the loaded data, captured once at construction and compared later by
        /// checkModif.
        /// </summary>
        public DateTime lastModified { get; set; }

        /// <summary>
        /// Loaded booking data; stays null after the default or association constructor or a failed
        /// load, which makes checkModif return "false".
        /// </summary>
        public RDV rdv = null;

        /// <summary>
        /// These are 0/1 integers rather than bools; the main constructor sets them from Flags1
        /// bits, and association mode sets all three to 1.
        /// </summary>
        public int canViewCalendar { get; set; }
        public int canViewEvent { get; set; }
        public int canCreateEvent { get; set; }
        public bool modeAsso { get; set; }

        /// <summary>
        /// One-based building index for the selector, e.g. selectedBatiment 0 gives 1.
        /// </summary>
        public int batimentForSelect { get; set; }
        public int dateForDateBoxY  { get; set; }
        public int dateForDateBoxM { get; set; }
        public int dateForDateBoxD { get; set; }

        /// <summary>
        /// Empty model with every permission off; rdv stays null.
        /// </summary>
        public myModel()
        {
            Products = new List<Product>();
            capacites = new List<int>();
            canViewCalendar = 0;
            canViewEvent = 0;
            canCreateEvent = 0;
            modeAsso = false;
        }

        public myModel(DateTime dt, string name, string path, int selected, int visio, int fullDay,
            string email, int selectedBatiment)
        {
            try
            {
                // Clearing the log first keeps the file to this build only; every model built with
                // the same path writes to the same file.
                verifieDebug(path);

                AjouteDebug(path, "");
                AjouteDebug(path, "myModel");

                cb_bookingName = name;
                cb_root = path;
                canViewCalendar = 0;
                canViewEvent = 0;
                canCreateEvent = 0;

                ThreadWorker cache = ThreadWorker.Instance;
                // A name of the form "ID:..." is resolved to the booking filename through
                // ThreadWorker, and cb_bookingName is updated so the view shows the resolved name.
                if (name.StartsWith("ID:"))
                {
                    name = cache.getBookingFilenameFromID(name);
                    AjouteDebug(path  ,"name start with ID, real name=" + name);
                    cb_bookingName = name;
                }

                rdv = cache.loadDatas(name, selectedBatiment, path);
                // Early exit: Products becomes null and lastUpdate becomes "". Because the return
                // skips the maDate assignment after the try, maDate keeps its default value.
                if (rdv == null)
                {
                    AjouteDebug(path, "rdv is null for bat=" + selectedBatiment);
                    Products = null;
                    lastUpdate = "";
                    capacites = new List<int>();
                    return;
                }
                lastModified = rdv.lastModified;
                batimentForSelect = selectedBatiment + 1;

                dateForDateBoxY = dt.Year;
                dateForDateBoxM = dt.Month;
                dateForDateBoxD = dt.Day;



                selectedCombo = selected;
                visioChecked = visio;
                fullDayChecked = fullDay;


                Products = new List<Product>();

                lastUpdate = rdv.lastUpdate;

                // Defaults used when the group lookup is skipped or fails.
                bool doitBookinPolicy = false;
                string bookinPolicy = "";

                try
                {
                    // get bookingPolicy from groups

                    if (rdv.telrevexSiteParam != null)
                    {
                        // The lookup runs only when site parameters exist, either the bookinPolicy
                        // flag is on or rlu is non-empty, and a TELREVEXKey is set; that key is
                        // used as the MSAL client id.
                        if (rdv.telrevexSiteParam.bookinPolicy || rdv.telrevexSiteParam.rlu != "")
                        {
                            if (rdv.telrevexSiteParam.TELREVEXKey != "")
                            {
                                doitBookinPolicy = true;

                                // envoie la requete
                                PublicClientApplication clientApp = (PublicClientApplication)PublicClientApplicationBuilder.Create(
                                    rdv.telrevexSiteParam.TELREVEXKey).WithAuthority("https://login.microsoftonline.com/common").Build();
                                // The token cache is attached before any token request so that
                                // CallGraph can reuse cached accounts.
                                QuaviZo.sources.TokenCacheHelper.GetUserCache(clientApp.UserTokenCache);

                                // Task.Run with .Result runs the async CallGraph on a pool thread
                                // and blocks the constructor until it returns comma-joined group
                                // mails or "".
                                bookinPolicy = Task.Run(() => { return CallGraph(clientApp, path, email); }).Result;
                            }
                        }
                    }
                }
                catch(Exception ex)
                {
                    // A failure here is only logged, and loading continues; doitBookinPolicy may
                    // already be true while bookinPolicy is still "".
                    AjouteDebug(path, "myModel error 1:" + ex);
                }


                // Flags1 bit positions decide permissions: bit 1 gives calendar view, bit 0 gives
                // event view, and bit 7 gives event creation.
                if (cache.myTELREVEXHelper.getBitFromValue(rdv.Be.Flags1, 1))
                {
                    canViewCalendar = 1;
                }
                if (cache.myTELREVEXHelper.getBitFromValue(rdv.Be.Flags1, 0))
                {
                    canViewEvent = 1;
                }
                AjouteDebug(path,"canViewCalendar =" + canViewCalendar + " canViewEvent=" + canViewEvent + " flags=" + rdv.Be.Flags1);

                if (cache.myTELREVEXHelper.getBitFromValue(rdv.Be.Flags1, 7))
                {
                    canCreateEvent = 1;
                }

                // Returns null if the room loop threw, and an empty list if the building has no
                // rooms.
                Products = getCachedDatas(dt, rdv, path, selectedCombo, visio, doitBookinPolicy, bookinPolicy, rdv.telrevexSiteParam, selectedBatiment);
                    
                // Long date text for display; its format follows the thread culture.
                currentDate = dt.ToLongDateString();

                // The logo file name is C_ plus idBElt plus the extension of Be.logo, e.g. idBElt
                // 12 with "x.png" gives "../Content/Images/C_12.png".
                string ext = Path.GetExtension(rdv.Be.logo);
                cb_logo = "../Content/Images/C_" + rdv.Be.idBElt + ext;
            }
            catch (Exception ex)
            {
                // Any other exception is logged and swallowed; fields already set keep their
                // values.
                AjouteDebug(path,"myModel error:" + ex);
            }
            maDate = dt;

        }

        /// <summary>
        /// Association-mode constructor: it loads no data, grants all three permissions and sets
        /// modeAsso; rdv, Products and capacites stay null.
        /// </summary>
        public myModel(string name, string path, int selectedBatiment)
        {
            try
            {
                verifieDebug(path);

                AjouteDebug(path, "");
                AjouteDebug(path, "myModel");

                cb_bookingName = name;
                cb_root = path;
                canViewCalendar = 0;
                canViewEvent = 0;
                canCreateEvent = 0;

                ThreadWorker cache = ThreadWorker.Instance;
                if (name.StartsWith("ID:"))
                {
                    name = cache.getBookingFilenameFromID(name);
                    AjouteDebug(path, "name start with ID, real name=" + name);
                    cb_bookingName = name;
                }

                batimentForSelect = selectedBatiment + 1;
                canViewCalendar = 1;
                canViewEvent = 1;
                canCreateEvent = 1;
                modeAsso = true;
            }
            catch (Exception ex)
            {
                AjouteDebug(path, "myModel error:" + ex);
            }
        }

        /// <summary>
        /// This and the following methods forward to the ThreadWorker singleton and keep no state
        /// of their own.
        /// </summary>
        public Room getAppointments(int roomId)
        {
            ThreadWorker cache = ThreadWorker.Instance;
            return cache.getAppointments(roomId);
        }


        public Room getAppointmentsAvecRecurrence(int roomId,DateTime dtStart, DateTime dtEnd, string localPath)
        {
            ThreadWorker cache = ThreadWorker.Instance;
            return cache.getAppointmentsAvecRecurrence(roomId, dtStart, dtEnd, localPath);
        }

        public void getDatasAvecRecurrence(Room r, bool modeAdmin, string email)
        {
            ThreadWorker cache = ThreadWorker.Instance;
            // Passes this model's modeAsso, so an association-mode model changes how ThreadWorker
            // handles the room.
            cache.getDatasAvecRecurrence(r, modeAsso, modeAdmin, email);
        }

        public string verifieEvent(int id, string appID, DateTime startDate, DateTime endDate, string mytext, string description, string recurrence, string exception, string recurringEventId, int color, bool doit)
        {
            ThreadWorker cache = ThreadWorker.Instance;
            // The argument order differs from this method's own signature: appID moves after
            // description, so both lists must stay aligned when either changes.
            return cache.verifieEvent(id, startDate, endDate, mytext, description, appID, recurrence, exception, recurringEventId, color, doit);
        }



        public string createSBOMeeting(TELREVEXBookingElt curSite, string user, string password, ref string error)
        {
            ThreadWorker cache = ThreadWorker.Instance;
            // ThreadWorker reports failures through the ref error string.
            return cache.createSBOMeeting(curSite, user, password, ref error);
        }




        public Room getRoomFromRoomID(int id)
        {
            ThreadWorker cache = ThreadWorker.Instance;
            return cache.getRoomFromRoomID(id);
        }

        public TELREVEXBookingElt getTELREVEXBookingElt(int id)
        {
            ThreadWorker cache = ThreadWorker.Instance;
            return cache.getTELREVEXBookingElt(id);
        }


        public string deleteEvent(int id, string appID)
        {
            ThreadWorker cache = ThreadWorker.Instance;
            return cache.deleteEvent(id, appID); 
        }

        public string checkModif(string filename, int selectedBatiment)
        {
            ThreadWorker cache = ThreadWorker.Instance;

            // A string "false" is returned, not a bool, when nothing was loaded.
            if (rdv == null)
                return "false";

            // Compares against the lastModified captured at construction, using the file path
            // stored in rdv.
            return cache.checkModif(filename, selectedBatiment, rdv.path, lastModified);
        }

        public int getDureeNouvelEvenement(Room r, ref DateTime dt)
        {
            ThreadWorker cache = ThreadWorker.Instance;

            // ThreadWorker may adjust dt through the ref parameter as well as returning the
            // duration.
            return cache.getDureeNouvelEvenement(r, ref dt);
        }

        /// <summary>
        /// When it holds a token, it POSTs getMemberGroups for the user, fetches each returned
        /// group by id, and joins the groups' mail values with commas; in every other case it
        /// returns "".
        /// </summary>
        private async Task<string> CallGraph(PublicClientApplication app, string path, string userName)
        {
            try
            {
                AuthenticationResult authResult = null;

                // These scopes are requested only by the interactive acquisition below.
                String[] scopes = { "User.Read.All", "User.ReadBasic.All", "Group.Read.All", "Directory.Read.All", " Directory.ReadWrite.All", "Directory.AccessAsUser.All" };

                AjouteDebug(path, "CallGraph P1");

                try
                {
                    
                    authResult = null;
                }
                catch (MsalUiRequiredException ex)
                {
                    AjouteDebug(path, "CallGraph catch error1=" + ex.Message);

                    try
                    {
                        // Interactive sign-in is the fallback for MsalUiRequiredException; an
                        // MsalException there ends with "".
                        authResult = await app.AcquireTokenInteractive(scopes).ExecuteAsync();
                    }
                    catch (MsalException msalex)
                    {
                        AjouteDebug(path, "CallGraph Error Acquiring Token:" + msalex);
                        return "";
                    }
                }
                catch (Exception ex)
                {
                    AjouteDebug(path, "CallGraph Acquiring Token Silently:" + ex);
                    return "";
                }

                if (authResult != null)
                {                    
                    string bookinPolicy = "";

                    try
                    {
                        AjouteDebug(path, "CallGraph P2");
                        // securityEnabledOnly false asks for every group type; the user name is
                        // placed in the URL path as given, and the response's "value" array holds
                        // group ids.
                        bookinPolicy = await PostHttpContentWithToken("https://graph.microsoft.com/v1.0/users/" + userName + "/getMemberGroups", 
                            authResult.AccessToken, "{\"securityEnabledOnly\":false}");

                        // On failure PostHttpContentWithToken returns exception text, which is not
                        // JSON; JObject.Parse then throws, and the catch below logs the error and
                        // returns "".
                        if (bookinPolicy != null && bookinPolicy != "")
                        {
                            AjouteDebug(path, "CallGraph P3");

                            JObject jResult = JObject.Parse(bookinPolicy);
                            int count = jResult["value"].Count<JToken>();

                            List<string> groupEmail = new List<string>();
                            if (count > 0)
                            {
                                // One GET per group follows the single POST, so N groups cost N+1
                                // requests.
                                for (int i = 0; i < count; i++)
                                {
                                    string groupID = jResult["value"][i].ToString();

                                    // lit les infos du groupe
                                    bookinPolicy = await GetHttpContentWithToken("https://graph.microsoft.com/v1.0/groups/" + groupID, authResult.AccessToken);

                                    JObject jResultGroupData = JObject.Parse(bookinPolicy);
                                    // If a group response has no mail property, the indexer yields
                                    // null and ToString throws, which sends the whole lookup to
                                    // the catch and discards the mails already collected.
                                    groupEmail.Add(jResultGroupData["mail"].ToString());
                                }
                            }
                            if (groupEmail.Count > 0)
                            {
                                AjouteDebug(path, "CallGraph P4");

                                // For example, two groups give "mail1,mail2"; no groups falls
                                // through to "".
                                return String.Join(",", groupEmail.ToArray());
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        AjouteDebug(path, "CallGraph getMemberGroups error=" + ex.Message);

                    }
                }
            }
            catch (Exception ex)
            {
                AjouteDebug(path, "CallGraph error=" + ex.Message);
            }
            return "";
        }

        /// <summary>
        /// Returns the response body whatever the HTTP status; on an exception it returns the
        /// exception text, so callers cannot tell errors from content by type.
        /// </summary>
        public async Task<string> GetHttpContentWithToken(string url, string token)
        {
            var httpClient = new System.Net.Http.HttpClient();
            System.Net.Http.HttpResponseMessage response;
            try
            {
                var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url);
                //Add the token in Authorization header
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                response = await httpClient.SendAsync(request);

                var content = await response.Content.ReadAsStringAsync();
                return content;
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }


        /// <summary>
        /// EnsureSuccessStatusCode turns any non-success status into an exception, so error
        /// responses come back as exception text, not as the server's body.
        /// </summary>
        public async Task<string> PostHttpContentWithToken(string url, string token, string data)
        {
            var httpClient = new System.Net.Http.HttpClient();
            System.Net.Http.HttpResponseMessage response;
            try
            {
                var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url);
                //Add the token in Authorization header
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                request.Content = new StringContent(data, Encoding.UTF8, "application/json");
                response = await httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();

                var responseContent = await response.Content.ReadAsStringAsync();

                return responseContent;
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }

        /// <summary>
        /// Derives a 32-byte key from the passphrase with PasswordDeriveBytes and no salt, then
        /// encrypts in CBC mode with the shared IV and the default PKCS7 padding and returns
        /// Base64; e.g. 5 UTF-8 bytes pad to one 16-byte block, giving 24 Base64 characters.
        /// </summary>
        private string Encrypt(string plainText)
        {
            string passPhrase = "PASSPHRASE_PLACEHOLDER";
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            using (PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, null))
            {
                byte[] keyBytes = password.GetBytes(keysize / 8);
                using (RijndaelManaged symmetricKey = new RijndaelManaged())
                {
                    symmetricKey.Mode = CipherMode.CBC;
                    using (ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes))
                    {
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                            {
                                cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                                // FlushFinalBlock writes the padded last block before the stream
                                // is read; without it ToArray would miss the final block.
                                cryptoStream.FlushFinalBlock();
                                return Convert.ToBase64String(memoryStream.ToArray());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of Encrypt using the same passphrase, key derivation and IV, so only Encrypt's
        /// output decrypts correctly.
        /// </summary>
        private static string Decrypt(string cipherText)
        {
            string passPhrase = "PASSPHRASE_PLACEHOLDER";
            byte[] cipherTextBytes = Convert.FromBase64String(cipherText);
            using (PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, null))
            {
                byte[] keyBytes = password.GetBytes(keysize / 8);
                using (RijndaelManaged symmetricKey = new RijndaelManaged())
                {
                    symmetricKey.Mode = CipherMode.CBC;
                    using (ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes))
                    {
                        using (MemoryStream memoryStream = new MemoryStream(cipherTextBytes))
                        {
                            using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                            {
                                // Padding makes the ciphertext at least as long as the plaintext,
                                // so its length bounds the buffer; decryptedByteCount trims the
                                // unused tail.
                                byte[] plainTextBytes = new byte[cipherTextBytes.Length];
                                int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                                return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Searches the signed-in user's relevant people through Microsoft Graph and returns them
        /// as sorted FormViewModel1 rows; it returns null when no token is available or Graph
        /// raises a ServiceException.
        /// </summary>
        public async Task<List<FormViewModel1>> telrevexGetContactsAsync(HttpContextBase Current, string param)
        {
            try
            {
                AjouteDebug(cb_root, "telrevexGetContactsAsync11 P1");

                AjouteDebug(cb_root, "telrevexGetContactsAsync11 Param=" + param);

                // Get the access token used to call the Microsoft Graph
                string token = GetAccessToken(Current);
                // A missing token gives null, the same result as a Graph error; an empty list
                // means Graph found nobody.
                if (string.IsNullOrEmpty(token))
                {
                    AjouteDebug(cb_root, "telrevexCreeCalendarEventAsync cannot get token");
                    return null;
                }

                // 1. Use the token to create an auth provider for Microsoft Graph.
                AjouteDebug(cb_root, "telrevexGetContactsAsync P2");


                GraphServiceClient graphClient = new GraphServiceClient(
                new DelegateAuthenticationProvider((requestMessage) => {
                    requestMessage.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                    return Task.FromResult(0);
                }));


                AjouteDebug(cb_root, "telrevexGetContactsAsync P3");

                List<QueryOption> options;
                // With no search text it takes the first 200 people; otherwise it adds a quoted
                // $search term.
                if (param == null || param == "")
                {
                    options = new List<QueryOption>
                        {
                            new QueryOption("$top", "200")
                        };
                }
                else
                {
                    options = new List<QueryOption>
                        {
                            new QueryOption("$search", "\"" + param + "\""),
                            new QueryOption("$top", "200")
                        };
                }



                // Only the first page is read, so the result holds at most 200 people.
                IUserPeopleCollectionPage peopleCPage = await graphClient.Me.People
                    .Request(options)
                    .GetAsync();

                AjouteDebug(cb_root, "telrevexGetContactsAsync P4");

                List<FormViewModel1> myList = new List<FormViewModel1>();

                if (peopleCPage != null && peopleCPage.Count > 0)
                {
                    AjouteDebug(cb_root, "telrevexGetContactsAsync count=" + peopleCPage.Count);

                    int nbreReel = 1;
                    foreach (var person in peopleCPage)
                    {
                        FormViewModel1 f = new FormViewModel1();
                        // IDs start at 1 in Graph's order and are assigned before sorting, so
                        // after Sort they no longer run in sequence.
                        f.ID = nbreReel++;
                        f.Name = person.DisplayName;
                        f.email = person.UserPrincipalName;
                        // When no user principal name is given, the first non-empty scored email
                        // address is used instead.
                        if (f.email == null || f.email == "")
                        {
                            if (person.ScoredEmailAddresses != null)
                            {
                                foreach (ScoredEmailAddress sa in person.ScoredEmailAddresses)
                                {
                                    if (sa.Address != null && sa.Address != "")
                                    {
                                        f.email = sa.Address;
                                        break;
                                    }
                                }
                            }
                        }

                        // Names without "@" get the email appended, e.g. "Name" becomes "Name
                        // (mail)".
                        if (!f.Name.Contains("@") && f.email != "")
                            f.Name += " (" + f.email + ")";

                        myList.Add(f);
                    }

                    // Sort uses the default comparer, so FormViewModel1's own comparison decides
                    // the order; a type with no comparison makes Sort throw
                    // InvalidOperationException.
                    myList.Sort();
                }
                AjouteDebug(cb_root, "telrevexGetContactsAsync P5");

                return myList;
            }
            catch (ServiceException e)
            {
                AjouteDebug(cb_root, "telrevexCreeCalendarEventAsync exception" + e.Message);
            }
            return null;
        }

        /// <summary>
        /// Gets a delegated Graph token silently for the signed-in user from a session-backed MSAL
        /// cache; any failure is logged and gives null.
        /// </summary>
        public string GetAccessToken(HttpContextBase Current)
        {
            string accessToken = null;

            try
            {
                AjouteDebug(cb_root, "GetAccessToken P1");

                string appId = ConfigurationManager.AppSettings["ida:ClientId"];
                string appSecret = ConfigurationManager.AppSettings["ida:ClientSecret"];
                string redirectUri = ConfigurationManager.AppSettings["ida:RedirectUri"];
                // ida:scopes is a comma-separated list; if the setting is missing, Split throws
                // and the method returns null.
                var scopes = ConfigurationManager.AppSettings["ida:scopes"].Split(new[] { ',' }).ToList();

                // FindFirst returns null when the claim is absent; .Value then throws, and the
                // catch turns this into a null token.
                var signInUserId = ClaimsPrincipal.Current.FindFirst(ClaimTypes.NameIdentifier).Value;
                if (!string.IsNullOrEmpty(signInUserId))
                {
                    AjouteDebug(cb_root, "GetAccessToken P2");

                    // The session cache is keyed by the user id and bound to the app's user token
                    // cache, so a token stored at sign-in can be found here.
                    SessionTokenCache tokenCache = new SessionTokenCache(signInUserId, Current);
                    AjouteDebug(cb_root, "GetAccessToken P3");

                    var authContext = ConfidentialClientApplicationBuilder.Create(appId).WithRedirectUri(redirectUri)
                        .WithClientSecret(appSecret).Build();
                    tokenCache.GetMsalCacheInstance(authContext.UserTokenCache);

                    AjouteDebug(cb_root, "GetAccessToken P4");

                    // .Result blocks the calling thread until MSAL lists the cached accounts.
                    IEnumerable<IAccount> accounts =  authContext.GetAccountsAsync().Result;
                    if (accounts != null)
                    {
                        AjouteDebug(cb_root, "GetAccessToken P5");

                        // With no cached account FirstOrDefault passes null, and the silent call
                        // fails; .Result wraps that failure, and the catch turns it into a null
                        // token.
                        var result = authContext.AcquireTokenSilent(scopes, accounts.FirstOrDefault()).ExecuteAsync().Result;
                        if (result != null)
                        {
                            AjouteDebug(cb_root, "GetAccessToken P6");

                            accessToken = result.AccessToken;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AjouteDebug(cb_root, "GetAccessToken exception:" + ex.Message);
            }

            return accessToken;
        }


        private void verifieDebug(String path)
        {
            try
            {
                // Deletion errors such as a locked file are ignored, so the log simply keeps
                // growing.
                System.IO.File.Delete(path + "\\logModel.txt");
            }
            catch
            {

            }
        }

        /// <summary>
        /// Appends one "timestamp:message" line and closes the file each time, so no handle stays
        /// open; every I/O error is swallowed so logging cannot break the caller.
        /// </summary>
        private void AjouteDebug(String path, String mes)
        {
            try
            {
                StreamWriter fichierRL;
                String filename = path + "\\logModel.txt"; 

                if (isFileExist(filename))
                {
                    fichierRL = System.IO.File.AppendText(filename);
                }
                else
                {
                    fichierRL = System.IO.File.CreateText(filename);
                }

                fichierRL.WriteLine(DateTime.Now.ToString() + ":" + mes);
                fichierRL.Flush();
                fichierRL.Close();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Any exception from FileInfo, such as an invalid path, counts as a missing file.
        /// </summary>
        private bool isFileExist(String filename)
        {
            try
            {
                FileInfo fi = new FileInfo(filename);
                if (!fi.Exists)
                    return false;

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Decides whether a room is listed: nbrePersonne sets a minimum capacity, and visio 1
        /// requires bit 0 of the room's Flags1; the booking-policy and roomLUl arguments do not
        /// affect the result.
        /// </summary>
        public bool regardeSiDoit(Room r, int nbrePersonne, int visio,  bool doitBookinPolicy, string bookinPolicy, List<RoomLU> roomLUl, string path)
        {
            bool doit = true;
            try
            {
                if (nbrePersonne != 0)
                {
                    int maxPlace = 0;
                    // Maps the selection index to a required capacity; values outside 1 to 5 leave
                    // maxPlace at 0, so capacity then never excludes a room.
                    switch (nbrePersonne)
                    {
                        case 1:
                            maxPlace = 8;
                            break;
                        case 2:
                            maxPlace = 12;
                            break;
                        case 3:
                            maxPlace = 14;
                            break;
                        case 4:
                            maxPlace = 20;
                            break;
                        case 5:
                            maxPlace = 90;
                            break;
                    }
                    // For example, nbrePersonne 2 needs 12 places: a room of 10 is excluded and a
                    // room of 12 is kept.
                    if (maxPlace > r.capacity)
                        doit = false;
                }
                if (visio == 1 && (r.Flags1 & 1) == 0)
                {
                    doit = false;
                }
            }
            catch(Exception ex)
            {
                AjouteDebug(path,"Exception1:" + ex.Message);
                // An exception excludes the room rather than listing it.
                return false;
            }
            return doit;
        }

        /// <summary>
        /// Fills h0 to h23 one hour apart from _StartDate; getCachedDatas sets that to midnight, so
        /// h9 covers 09:00 to 10:00.
        /// </summary>
        public void searchAppointments(string path, Product prod, TELREVEXBooking oldB, string roomName )
        {
            DateTime dtStart = prod._StartDate;

            prod.h0 = searchAppointmentsHeure(path, prod, oldB, dtStart, roomName);

            dtStart = dtStart.AddHours(1);
            prod.h1 = searchAppointmentsHeure(path, prod, oldB, dtStart, roomName);

            dtStart = dtStart.AddHours(1);
            prod.h2 = searchAppointmentsHeure(path, prod, oldB, dtStart, roomName);

            dtStart = dtStart.AddHours(1);
            prod.h3 = searchAppointmentsHeure(path, prod, oldB, dtStart, roomName);

            dtStart = dtStart.AddHours(1);
            prod.h4 = searchAppointmentsHeure(path, prod, oldB, dtStart, roomName);

            dtStart = dtStart.AddHours(1);
            prod.h5 = searchAppointmentsHeure(path, prod, oldB, dtStart, roomName);

            dtStart = dtStart.AddHours(1);
            prod.h6 = searchAppointmentsHeure(path, prod, oldB, dtStart, roomName);

            dtStart = dtStart.AddHours(1);
            prod.h7 = searchAppointmentsHeure(path, prod, oldB, dtStart, roomName);

            dtStart = dtStart.AddHours(1);
            prod.h8 = searchAppointmentsHeure(path, prod, oldB, dtStart, roomName);

            dtStart = dtStart.AddHours(1);
            prod.h9 = searchAppointmentsHeure(path, prod, oldB, dtStart, roomName);

            dtStart = dtStart.AddHours(1);
            prod.h10 = searchAppointmentsHeure(path, prod, oldB, dtStart, roomName);

            dtStart = dtStart.AddHours(1);
            prod.h11 = searchAppointmentsHeure(path, prod, oldB, dtStart, roomName);

            dtStart = dtStart.AddHours(1);
            prod.h12 = searchAppointmentsHeure(path, prod, oldB, dtStart, roomName);

            dtStart = dtStart.AddHours(1);
            prod.h13 = searchAppointmentsHeure(path, prod, oldB, dtStart, roomName);

            dtStart = dtStart.AddHours(1);
            prod.h14 = searchAppointmentsHeure(path, prod, oldB, dtStart, roomName);

            dtStart = dtStart.AddHours(1);
            prod.h15 = searchAppointmentsHeure(path, prod, oldB, dtStart, roomName);

            dtStart = dtStart.AddHours(1);
            prod.h16 = searchAppointmentsHeure(path, prod, oldB, dtStart, roomName);

            dtStart = dtStart.AddHours(1);
            prod.h17 = searchAppointmentsHeure(path, prod, oldB, dtStart, roomName);

            dtStart = dtStart.AddHours(1);
            prod.h18 = searchAppointmentsHeure(path, prod, oldB, dtStart, roomName);

            dtStart = dtStart.AddHours(1);
            prod.h19 = searchAppointmentsHeure(path, prod, oldB, dtStart, roomName);

            dtStart = dtStart.AddHours(1);
            prod.h20 = searchAppointmentsHeure(path, prod, oldB, dtStart, roomName);

            dtStart = dtStart.AddHours(1);
            prod.h21 = searchAppointmentsHeure(path, prod, oldB, dtStart, roomName);

            dtStart = dtStart.AddHours(1);
            prod.h22 = searchAppointmentsHeure(path, prod, oldB, dtStart, roomName);

            dtStart = dtStart.AddHours(1);
            prod.h23 = searchAppointmentsHeure(path, prod, oldB, dtStart, roomName);

        }

        /// <summary>
        /// Encodes one hour as a quarter-hour mask: 2, 4, 8 and 16 mark busy quarters, e.g. 09:15
        /// to 09:45 busy gives 4+8 = 12; an empty hour gives 0.
        /// </summary>
        public int searchAppointmentsHeure(string path, Product prod, TELREVEXBooking oldB, DateTime dtStart, string roomName)
        {
            int valeur = 0;

            if (searchAppointments(path, prod, oldB, dtStart, roomName))
            {
                valeur += 2;
            }

            dtStart = dtStart.AddMinutes(15);
            if (searchAppointments(path, prod, oldB, dtStart, roomName))
            {
                valeur += 4;
            }

            dtStart = dtStart.AddMinutes(15);
            if (searchAppointments(path, prod, oldB, dtStart, roomName))
            {
                valeur += 8;
            }

            dtStart = dtStart.AddMinutes(15);
            if (searchAppointments(path, prod, oldB, dtStart, roomName))
            {
                valeur += 16;
            }


            // All quarter values are even, so 1 stands for a fully busy hour without clashing with
            // any partial mask.
            if (valeur == 30)// 2+4+8+16 = heure complète
                valeur = 1; // on le remplace par 1

            return valeur;
        }


        /// <summary>
        /// Scans every event of the booking and matches on the Product's room_name; the strict
        /// comparisons make slots half-open, so an event ending exactly at dtStart does not count.
        /// </summary>
        public bool searchAppointments(string path, Product prod, TELREVEXBooking oldB, DateTime dtStart, string roomName)
        {
            DateTime dtEnd = dtStart.AddMinutes(15);

            for (int i = 0; i < oldB.TELREVEXRoomEvents.Count; i++)
            {
                TELREVEXRoomEvent mec = oldB.TELREVEXRoomEvents[i];
                if (mec.room_name == prod.room_name)
                {
                    // For example, an event from 09:00 to 09:15 marks the 09:00 quarter but not
                    // the 09:15 quarter.
                    if (mec.startTime < dtEnd && mec.endTime > dtStart)
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// retourne les datas de la base
        /// </summary>
        /// <param name="rdv"></param>
        /// <returns></returns>
        public List<Product> getCachedDatas(DateTime currentDate, RDV rdv, string path, int nbrePersonne, int visio,  bool doitBookinPolicy, string bookinPolicy,
            TELREVEXSiteParam telrevexSiteParam, int selectedBatiment)
        {
            // The result is an empty list when the building or its rooms are missing, null when
            // the room loop throws, and otherwise one Product per kept room.
            int count = 1;

            TELREVEXBookingElt bE = rdv.Be;

            List<Product> Products = new List<Product>();

            try
            {
                AjouteDebug(path , "starting");
                // Any time of day in currentDate is dropped: the window runs from that midnight to
                // the next.
                DateTime dtStart = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day);
                DateTime dtStart2 = dtStart;
                DateTime dtEnd = dtStart.AddDays(1);

                // Guards the building index and room list; any failure leaves the result as an
                // empty list.
                if (bE == null || bE.Batiments == null || selectedBatiment >= bE.Batiments.Count || (bE.Batiments[selectedBatiment].Rooms == null || bE.Batiments[selectedBatiment].Rooms.Count == 0))
                {
                    AjouteDebug(path,"There is no room! Quit Application");
                    AjouteDebug(path, "selectedBatiment=" + selectedBatiment + " Count=" + bE.Batiments.Count);
                }
                else
                {
                    try
                    {
                        AjouteDebug(path, "getCachedDatas P1");

                        Batiment b = bE.Batiments[selectedBatiment];

                        for (int w = 0; w < b.Rooms.Count; w++)
                        {
                            List<RoomLU> roomLUl = null;
                            // Room lookup data is read from the site parameters when present,
                            // otherwise it stays null.
                            if (telrevexSiteParam != null)
                                roomLUl = telrevexSiteParam.roomLUl;
                                

                            if (regardeSiDoit(b.Rooms[w], nbrePersonne, visio,  doitBookinPolicy, bookinPolicy, roomLUl, path))
                            {
                                AjouteDebug(path , "getCachedDatas P3 " + b.name + " room=" + b.Rooms[w].name);

                                Room r = b.Rooms[w];
                                r.metArgument(); // au cas où... faut faire avec graphique

                                Product p = new Product();
                                p.Id = r.id;
                                p.batiment_name = b.name;
                                p.room_name = r.name;
                                p.nbrePlaces = r.capacity;
                                p.description = r.informations;
                                // Every Product gets the same fixed placeholder modification date.
                                p.lastModifed = new DateTime(1900, 1, 1);
                                p.path = path;
                                p._StartDate = dtStart2;
                                p._EndDate = dtEnd;

                                // Flags1 bits become "checked" strings for the checkboxes: 1
                                // visio, 2 projector, 4 whiteboard, 8 screen, 16 computer; e.g.
                                // Flags1 5 checks visio and whiteboard.
                                if ((r.Flags1 & 1) != 0)
                                {
                                    p.visio = "checked";
                                }
                                if ((r.Flags1 & 2) != 0)
                                {
                                    p.projector = "checked";
                                }
                                if ((r.Flags1 & 4) != 0)
                                {
                                    p.IWhiteboard = "checked";
                                }
                                if ((r.Flags1 & 8) != 0)
                                {
                                    p.Screen = "checked";
                                }
                                if ((r.Flags1 & 16) != 0)
                                {
                                    p.Computer = "checked";
                                }

                                string logo = r.logo;
                                if (logo != "")
                                {
                                    string ext = System.IO.Path.GetExtension(logo);
                                    // The room image name is room_ plus the room id plus the
                                    // logo's extension, e.g. id 3 with "a.jpg" gives
                                    // "../Content/Images/room_3.jpg".
                                    p.imageURL = "../Content/Images/room_" + r.id + ext;

                                    AjouteDebug(path , "getCachedDatas P4 logo=" + p.imageURL );
                                }
                                else
                                {
                                    p.imageURL = "";
                                }

                                // Occupancy is taken from the events in rdv.b, matched on this
                                // room's name.
                                searchAppointments(path, p, rdv.b, b.Rooms[w].name);

                                AjouteDebug(path , "getCachedDatas P5" );

                                Products.Add(p);
                            }
                            count++;
                        }
                    }
                    catch (Exception ex)
                    {
                        AjouteDebug(path,"Exception1bis:" + ex.Message);
                        // This null differs from the empty list returned when no rooms exist, so
                        // callers must check both.
                        return null;
                    }

                }

            }
            catch (Exception ex)
            {
                AjouteDebug(path, "Main Exception: " + ex.Message);
            }
            AjouteDebug( path , "Quit");
            return Products;
        }

        /// <summary>
        /// retourne les datas de la base
        /// </summary>
        /// <param name="rdv"></param>
        /// <returns></returns>
        public List<Product> getBatimentDatas(RDV rdv, string path)
        {
            // rdv is read before the try, so a null rdv throws to the caller.
            TELREVEXBookingElt bE = rdv.Be;
            List<Product> Products = new List<Product>();

            try
            {
                AjouteDebug(path, "starting");
                if (bE == null || bE.Batiments == null || bE.Batiments.Count == 0)
                {
                    AjouteDebug(path, "There is no Batiment! Quit Application");
                }
                else
                {
                    try
                    {
                        AjouteDebug(path, "getBatimentDatas P1");
                        // Builds one Product per building holding only its id and name, for the
                        // building selector.
                        for (int cpt = 0; cpt < bE.Batiments.Count; cpt++)
                        {
                            AjouteDebug(path, "getCachedDatas P2");
                            Product p = new Product();
                            p.Id = bE.Batiments[cpt].id;
                            p.batiment_name = bE.Batiments[cpt].name;
                            Products.Add(p);
                        }
                    }
                    catch (Exception ex)
                    {
                        AjouteDebug(path, "getBatimentDatas: exception" + ex.Message);
                        // Returns null on a loop error, and an empty list when there are no
                        // buildings.
                        return null;
                    }

                }

            }
            catch (Exception ex)
            {
                AjouteDebug(path, "getBatimentDatas main Exception: " + ex.Message);
            }
            AjouteDebug(path, "getBatimentDatas Quit");
            return Products;
        }
    }
}
