/*
 * Handles sign-in, the room-booking pages and the AJAX calls of a DevExtreme-based booking site,
 * keeping each user's state in a per-session myViewBag. A login, either external (Google or
 * Microsoft through ChallengeResult and ExternalLoginCallback) or by email and password
 * (BraraLinLogin POST), fills that bag with the user record, the booking configuration id, the
 * admin flag and a myModel. valideTELREVEXUser then gates the pages by checking those fields.
 * TELREVEXBooking, updateDataGrid and QuaviZo rebuild or read the model, and verifieEvent and
 * deleteEvent pass scheduler edits to it. The checkModif family reorders or clears list tables
 * through the bag's tvta helper, and AjouteDebug appends a trace line to a log file at almost
 * every step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TORRIDOR.Models;
using System.Configuration;
using System.IO;
using DevExtreme.AspNet.Mvc;
using System.Web.Mvc.Filters;
using System.Security.Principal;
using Microsoft.Owin.Security;
using Microsoft.Owin.Host.SystemWeb;
using System.Security.Claims;
using System.Globalization;
using ICSharpCode.SharpZipLib.Zip;
using sources = QuaviZo.sources;


namespace TORRIDOR.Controllers
{
    /// <summary>
    /// MVC controller whose actions share state only through Session["myViewBag"] and the static
    /// log path, so a new instance per request loses nothing.
    /// </summary>
    public class HomeController : Controller
    {
        /// <summary>
        /// Log file path shared by every request and controller instance; AjouteDebug fills it on
        /// first use from the applicationDir setting.
        /// </summary>
        static string logfile = "";

        /// <summary>
        /// Result that starts an external OWIN login instead of rendering anything; MicrosoftLogin
        /// returns it so the provider's middleware can take over the response.
        /// </summary>
        internal class ChallengeResult : HttpUnauthorizedResult
        {
            /// <summary>
            /// Stores the provider name passed to Challenge and the URL the user is sent back to
            /// after the provider authenticates them.
            /// </summary>
            public ChallengeResult(string provider, string redirectUri)
            {
                LoginProvider = provider;
                RedirectUri = redirectUri;
            }

            public string LoginProvider { get; set; }
            public string RedirectUri { get; set; }

            /// <summary>
            /// Does not call the base result; the OWIN challenge on the named provider is the whole
            /// effect.
            /// </summary>
            public override void ExecuteResult(ControllerContext context)
            {
                // RedirectUri travels in the authentication properties, so after the external
                // login the provider flow returns to this URL, which is ExternalLoginCallback in
                // MicrosoftLogin.
                var properties = new AuthenticationProperties { RedirectUri = RedirectUri };
                context.HttpContext.GetOwinContext().Authentication.Challenge(properties, LoginProvider);
            }
        }




        // GET: Home
        public ActionResult Index(String returnUrl)
        {

            // Public landing page; it does no user check, and the other actions redirect here when
            // validation fails.
            AjouteDebug("Index");
            // The view reads authent; it is always false here, whatever the login state.
            ViewBag.authent = false;
            return View();
        }
        /// <summary>
        /// Loads display settings from BraraLinDir\CCF\gridParams.xml and publishes the background
        /// colour to ViewData for the layout.
        /// </summary>
        public gridParams getG()
        {
            gridParams g = new gridParams();
            String backRoot = ConfigurationManager.AppSettings["BraraLinDir"];
            // With BraraLinDir set to C:\data, the file read is C:\data\CCF\gridParams.xml.
            backRoot += "\\CCF" + "\\gridParams.xml";
            g = g.load(backRoot);
            // When load returns null (missing or unreadable file), a default gridParams is used so
            // callers never get null.
            if (g == null)
            {
                g = new gridParams();
            }
            ViewData["backgroundColor"] = g.backgroundColor;
            return g;
        }
        /// <summary>
        /// Gate called at the top of every protected page: it sets the menu and admin flags on
        /// ViewBag and returns true only when the session bag has a user, a model and a non-zero
        /// booking id.
        /// </summary>
        public Boolean valideTELREVEXUser()
        {
            AjouteDebug("valideTELREVEXUser");
            // showMenu is set before any check, so it is "true" even when false is returned.
            ViewBag.showMenu = "true";
            // Reads the first ClaimsIdentity of the OWIN user, so the current principal must carry
            // at least one identity.
            GoogleLoginViewModel loginInfo = GoogleLoginViewModel.GetLoginInfo(System.Web.HttpContext.Current.GetOwinContext().Authentication.User.Identities.ToList<ClaimsIdentity>()[0]);
            if (loginInfo == null)
            {
                AjouteDebug("loginInfo == null!!!");
                return false;
            }
            AjouteDebug("valideTELREVEXUser loginInfo.emailaddress=" + loginInfo.emailaddress);
            // The session bag, not the cookie claims, decides access; a valid cookie with an empty
            // bag, for example after the session expired, fails the check.
            myViewBag v = getViewBag();
            // All four conditions are written by ExternalLoginCallback or BraraLinLogin; idBooking
            // 0 means no booking configuration was found for the user or their admin.
            if (v != null && v.telrevexUser != null && v.m!=null && v.idBooking!=0)
            {
                AjouteDebug("user is valid");
                // ViewBag values are strings, so views compare against "true" and "false" rather
                // than booleans.
                if (v.modeAdmin)
                {
                    ViewBag.modeAdmin = "true";
                }
                else
                {
                    ViewBag.modeAdmin = "false";
                }
                ViewBag.userName = loginInfo.name;
                return true;
            }
            else
            {
                // Each missing piece is logged separately so the log shows which part of the login
                // did not complete.
                if(v.telrevexUser==null)
                {
                    AjouteDebug("v.telrevexUser=null!");
                }
                if(v.m==null)
                {
                    AjouteDebug("v.m=null!");
                }
                if(v.idBooking==0)
                {
                    AjouteDebug("v.idBooking=0!");
                }
            }
            return false;
        }
        // Called in View using the following: @Html.Action("CldrData", "Home")
        public ActionResult CldrData()
        {
            // Builds the script that loads French CLDR data from ~/Content/cldr-data for
            // DevExtreme's date and number formatting.
            return new CldrDataScriptBuilder()
                .SetCldrPath("~/Content/cldr-data")
                .UseLocales("fr")
                .Build();
        }


        /// <summary>
        /// Starts an external login: type "Google" selects the Google provider, and any other
        /// value, including the default, selects Microsoft.
        /// </summary>
        public ActionResult MicrosoftLogin(string type = "")
        {
            string opa = "";
            if (type == "Google")
            {

                // Both branches send the user back to ExternalLoginCallback once the provider has
                // authenticated them.
                return new ChallengeResult("Google", Url.Action("ExternalLoginCallback", "Home", new { ReturnUrl = opa }));
            }
            return new ChallengeResult("Microsoft", Url.Action("ExternalLoginCallback", "Home", new { ReturnUrl = opa }));
        }
        /// <summary>
        /// Returns the per-session state object, creating it on first access with the
        /// applicationDir setting, so every later call in the session gets and mutates the same
        /// instance.
        /// </summary>
        public myViewBag getViewBag()
        {
            myViewBag v = null;
            // A session entry of another type makes the as-cast yield null, which callers check
            // with v != null.
            if (Session["myViewBag"] != null)
            {
                v = Session["myViewBag"] as myViewBag;
            }
            else
            {
                // The new bag is stored before returning, so the next call finds it instead of
                // creating another.
                v = new myViewBag(ConfigurationManager.AppSettings["applicationDir"]);
                Session["myViewBag"] = v;
            }
            return v;

        }
        /// <summary>
        /// Return point of the external login; it maps the provider's email to a TELREVEX user and
        /// fills the session bag before any protected page is opened.
        /// </summary>
        [AllowAnonymous]
        public ActionResult ExternalLoginCallback(string error, string returnUrl)
        {

            // Extract the login information
            var loginInfo = GoogleLoginViewModel.GetLoginInfo(HttpContext.User.Identity as ClaimsIdentity);
            // Null means the claims identity lacked the expected login data; the user is sent back
            // to the landing page without touching the session.
            if (loginInfo == null)
            {

                // No login info returned, maybe the user cancelled the authorization
                return RedirectToAction("Index");
            }

            AjouteDebug("ExternalLoginCallback loginInfo.emailaddress=" + loginInfo.emailaddress);
            // The bag is filled here and read later by valideTELREVEXUser and the booking pages.
            myViewBag v = getViewBag();
            if (v != null)
            {
                AjouteDebug("ExternalLoginCallback P1");
                //recupere l'utilisateur dans la base de données TELREVEX par son email
                v.telrevexUser = v.tvta.getTELREVEXUser(loginInfo.emailaddress);
                // An email with no matching TELREVEX user skips this block and ends at SignOut,
                // which clears the external cookie.
                if (v.telrevexUser != null)
                {
                    AjouteDebug("ExternalLoginCallback P2");

                    // nameidentifier from the provider is kept as userTenantId; userName is the
                    // provider's display name, while userTELREVEXName comes from the database.
                    v.userEmail = loginInfo.emailaddress;
                    v.userName = loginInfo.name;
                    v.userTenantId = loginInfo.nameidentifier;
                    v.userTELREVEXName = v.telrevexUser.Name;
                    AjouteDebug("user found name=" + v.telrevexUser.Name);
                    // Admin when bit 0 of flag is set or when entry 41 of the user's rights array
                    // is non-zero; BraraLinLogin applies the same test.
                    v.modeAdmin = (v.telrevexUser.flag & 1) == 1 || v.telrevexUser.R.rights[41] != 0;
                    // Admins use their own booking configuration; other users inherit the one of
                    // the user whose id is in their Admin field.
                    sources.TELREVEXUser ref1 = v.modeAdmin ? v.telrevexUser : v.tvta.getTELREVEXUserFromId(v.telrevexUser.Admin);
                    // A missing referenced admin, or one with bookingConfigurationNum 0, leaves
                    // idBooking at 0.
                    v.idBooking = ref1 != null ? ref1.bookingConfigurationNum : 0;
                    // The model is built only for a real configuration; its key is "ID:" plus the
                    // number, for example "ID:12".
                    v.m = v.idBooking != 0 ? new myModel("ID:" + v.idBooking, v.localPath, 0) : null;

                    return RedirectToAction("Index");
                }
            }
            // Passes ReturnUrl, but SignOut takes no parameters, so the user always lands on
            // Index.
            return RedirectToAction("SignOut", "Home", new { ReturnUrl = "Index" });


        }
        /// <summary>
        /// Signs the current user out of the OWIN cookies and returns to the landing page.
        /// </summary>
        [AllowAnonymous]
        public ActionResult SignOut()
        {
            // Called without naming an authentication type.
            HttpContext.GetOwinContext().Authentication.SignOut();
            return RedirectToAction("Index", "Home");
        }
        /// <summary>
        /// Redirects to returnUrl only when Url.IsLocalUrl accepts it, for example "/Home/QuaviZo";
        /// an absolute URL to another host goes to Home/Index instead.
        /// </summary>
        private ActionResult RedirectToLocal(string returnUrl)
        {
            AjouteDebug("RedirectToLocal returnUrl=" + returnUrl);
            if (Url.IsLocalUrl(returnUrl))
            {
                AjouteDebug("Redirect");
                return Redirect(returnUrl);
            }
            else
            {
                return RedirectToAction("Index", "Home");
            }
        }

        /// <summary>
        /// Appends a timestamped line to the log file, creating the file first if needed.
        /// </summary>
        private void AjouteDebug(string mes)
        {
            try
            {
                // The path is resolved once per application domain and then reused from the static
                // field.
                if (logfile == "")
                {
                    logfile = ConfigurationManager.AppSettings["applicationDir"] + "\\log.txt";
                }
                StreamWriter sw;
                string path = logfile;
                // AppendText and CreateText both return a writer at the end of the file.
                if (System.IO.File.Exists(path))
                {
                    sw = System.IO.File.AppendText(path);
                }
                else
                {
                    sw = System.IO.File.CreateText(path);
                }
                // Format is the server's default DateTime text, a colon, then the message.
                sw.WriteLine(DateTime.Now.ToString() + ":" + mes);
                sw.Flush();
                sw.Close();
            }
            catch { }
        }

        // access utilisateurs
        public ActionResult TELREVEXBooking()
        {
            // Booking page: after the session gate it rebuilds the model so the grid reflects
            // current data while keeping the user's last choices.
            AjouteDebug("TELREVEXBooking P1");
            // Invalid or incomplete sessions are sent to Index before any model work.
            if (!valideTELREVEXUser())
            {
                return RedirectToAction("Index");
            }
            AjouteDebug("TELREVEXBooking P2");
            myViewBag v = null;
            try
            {
                v = getViewBag();

                // Returning null from an action renders an empty response rather than a view.
                if (v == null)
                {
                    AjouteDebug("TELREVEXBooking v=null!");
                    return null;
                }
                if (v.m == null)
                {
                    AjouteDebug("TELREVEXBooking v.m=null!");
                    return null;
                }

                AjouteDebug("TELREVEXBooking P3 v.cb_bookingName=" + v.m.cb_bookingName + " v.idBooking=" + v.idBooking);
                // The date chosen earlier is kept only when the previous model has an rdv,
                // otherwise today is used; the selected combo, visio and full-day flags and the
                // email carry over, and the building index is passed as batimentForSelect minus
                // one, so 3 becomes 2.
                v.m = new myModel(v.m.rdv != null ? v.m.maDate : DateTime.Now, "ID:" + v.idBooking, v.localPath, v.m.selectedCombo, v.m.visioChecked, v.m.fullDayChecked, v.userEmail, v.m.batimentForSelect - 1);
                // The booking name is copied back from the new model so later calls see the
                // current name.
                v.cb_bookingName = v.m.cb_bookingName;
                ViewBag.showMenu = "true";
                ViewBag.userName = v.userName;
                AjouteDebug("TELREVEXBooking P3 rdv=" + v.m.rdv + " v.cb_bookingName=" + v.cb_bookingName);
                AjouteDebug("TELREVEXBooking v.m.batimentForSelect= " + v.m.batimentForSelect);
                AjouteDebug("TELREVEXBooking v.m.Products.Count= " + v.m.Products.Count);

            }
            catch(Exception ex)
            {
                // Errors are only logged; the view is still rendered with whatever model v.m holds
                // at that point.
                AjouteDebug("TELREVEXBooking exception="+ex.Message);
             }
            return View(v.m);

        }


        /// <summary>
        /// AJAX endpoint the grid calls when the date, combo, checkboxes or building change; it
        /// replaces the session model so the next page load shows the new selection.
        /// </summary>
        public String updateDataGrid(String newDate, int selectedCombo, String visioChecked, string fullDayChecked,int selectedBatiment)
        {
            AjouteDebug("updateDataGrid Batiment="+selectedBatiment);
            AjouteDebug(logfile);
            // Without a session bag nothing changes, but "true" is still returned.
            if (Session["myViewBag"] != null)
            {
                DateTime rdv = DateTime.Now;
                myViewBag v = Session["myViewBag"] as myViewBag;
                try
                {
                    // Expects day/month/year with a 24-hour time and seconds in invariant culture;
                    // any other format keeps the current time, because the exception is swallowed.
                    rdv = DateTime.ParseExact(newDate, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    String mes = ex.Message.ToString();
                }
                // Checkbox states arrive as the strings "true"/"false"; only the exact text "true"
                // gives 1, anything else, including null, gives 0.
                int visio = 0;
                if (visioChecked == "true")
                {
                    visio = 1;
                }
                int fullDay = 0;
                if (fullDayChecked == "true")
                {
                    fullDay = 1;
                }
                AjouteDebug("updateDataGrid Batiment="+selectedBatiment+" date=" + rdv.ToShortDateString() + " "+rdv.ToShortTimeString()+" v.m.cb_root=" + v.m.cb_root + " v.m.cb_bookingName=" + v.m.cb_bookingName);
                if (v.m == null)
                {
                    AjouteDebug("updateDataGrid v.m is nul!!!!!!!!!!!!!!!!!!!");
                }
                // Unlike TELREVEXBooking, the second argument here is the previous model's
                // cb_bookingName and the third its cb_root, and selectedBatiment is passed
                // unchanged.
                v.m = new myModel(rdv, v.m.cb_bookingName, v.m.cb_root, selectedCombo, visio, fullDay, v.userEmail,selectedBatiment);
            }
            // The caller only receives an acknowledgement; the new state is read on the next
            // request.
            return "true";
        }

        /// <summary>
        /// Schedule page for room id: it loads that room's appointments expanded over the next 365
        /// days and wraps them, with the room's equipment and the user's mode, in a roomSchedule
        /// for the view.
        /// </summary>
        public ActionResult QuaviZo(int id, string date)
        {
            AjouteDebug("QuaviZo  id=" + id+" date="+date);
            // Same session gate as the other pages; date is only logged.
            if (!valideTELREVEXUser())
            {
                return RedirectToAction("Index");
            }
            roomSchedule obj = null;
            try
            {
                ViewBag.showMenu = "true";
                myViewBag v = getViewBag();

                if (v == null)
                {
                    AjouteDebug("v=null!");
                    return null;
                }
                if (v.m == null)
                {
                    AjouteDebug("v.m=null!");
                    return null;
                }

                AjouteDebug("scheduler P1");

                // The room is looked up first only to obtain its id for the recurrence-aware
                // reload.
                sources.Room r = v.m.getAppointments(id);
                DateTime startDate = DateTime.Now;
                // The window runs from now to one year ahead; occurrences outside it are not
                // loaded.
                DateTime endDate = DateTime.Now.AddDays(365);

                // Replaces the first result with a version whose recurring appointments are
                // expanded between startDate and endDate.
                r = v.m.getAppointmentsAvecRecurrence(r.id, startDate, endDate, v.localPath);
                // Called before the data step, so the room's own processing runs before
                // getDatasAvecRecurrence receives it.
                r.metArgument();
                // Receives the admin flag and the user email, so the per-user view of the
                // appointments is decided inside the model.
                v.m.getDatasAvecRecurrence(r, v.modeAdmin, v.userEmail);




                obj = new roomSchedule();
                // Product carries the room details and equipment flags that the view shows beside
                // the scheduler.
                Product myr = new Product();
                myr.Id = r.id;
                myr.room_name = r.name;
                myr.nbrePlaces = r.capacity;
                myr.description = r.informations;
                // Each bit of Flags1 turns one field into "checked": 0x1 visio, 0x2 projector, 0x4
                // IWhiteboard, 0x8 Screen, 0x10 Computer; Flags1 = 0x0005 checks visio and
                // IWhiteboard only.
                if ((r.Flags1 & 0x0001) != 0)
                {
                    myr.visio = "checked";
                }
                if ((r.Flags1 & 0x0002) != 0)
                {
                    myr.projector = "checked";
                }
                if ((r.Flags1 & 0x0004) != 0)
                {
                    myr.IWhiteboard = "checked";
                }
                if ((r.Flags1 & 0x0008) != 0)
                {
                    myr.Screen = "checked";
                }
                if ((r.Flags1 & 0x0010) != 0)
                {
                    myr.Computer = "checked";
                }
                DateTime now = DateTime.Now;
                // mustReserve is always 0 on this page.
                int reservv = 0;
                myr.mustReserve = reservv;
                obj.modeAdmin = "false";
                if (v.modeAdmin)
                {
                    obj.modeAdmin = "true";
                }

                obj.desiredDate = now;
                obj.startDate = startDate;
                obj.endDate = endDate;
                obj.parameter = v.m.cb_bookingName;
                // The resource list decides the scheduler's colour entries: eleven plain colours,
                // or two booking states in association mode.
                obj.Resources = getRecurringAppointmentsResources(v.m.modeAsso);
                AjouteDebug("obj.desiredDate=" + obj.desiredDate.ToShortDateString() + " " + obj.desiredDate.ToShortTimeString());
                AjouteDebug("obj.startDate=" + obj.startDate.ToShortDateString() + " " + obj.startDate.ToShortTimeString());
                AjouteDebug("obj.endDate=" + obj.endDate.ToShortDateString() + " " + obj.endDate.ToShortTimeString());

                AjouteDebug("scheduler P2b");
                obj.r = myr;
                // If anything above throws, obj can reach the view null or partly filled, since
                // the exception is only logged.
                obj.appointments = r.appointments;
                AjouteDebug("scheduler P3 count=" + r.appointments.Count);
                ViewBag.userName = v.userName;
            }
            catch (Exception ex)
            {
                AjouteDebug("QuaviZo exception=" + ex.Message);
            }

            return View(obj);
        }




        /// <summary>
        /// Builds the colour resources the scheduler uses for the colorId of each appointment.
        /// </summary>
        public List<RecurringAppointmentsResource> getRecurringAppointmentsResources(bool modeAsso)
        {
            // Normal mode: ids 1 to 11, each tied to a fixed display colour.
            if(false == modeAsso)
            {
                return new List<RecurringAppointmentsResource>() {
                new RecurringAppointmentsResource {Id = 1, Text = "Color1", Color = "#7986cb" },
                new RecurringAppointmentsResource {Id = 2, Text = "Color2", Color = "#33b679" },
                new RecurringAppointmentsResource {Id = 3, Text = "Color3", Color = "#8e24aa" },
                new RecurringAppointmentsResource {Id = 4, Text = "Color43", Color = "#e67c73" },
                new RecurringAppointmentsResource {Id = 5, Text = "Color5", Color = "#f6c026" },
                new RecurringAppointmentsResource {Id = 6, Text = "Color6", Color = "#f5511d" },
                new RecurringAppointmentsResource {Id = 7, Text = "Color7", Color = "#039be5" },
                new RecurringAppointmentsResource {Id = 8, Text = "Color8", Color = "#616161" },
                new RecurringAppointmentsResource {Id = 9, Text = "Color9", Color = "#3f51b5" },
                new RecurringAppointmentsResource {Id = 10, Text = "Color10", Color = "#0b8043" },
                new RecurringAppointmentsResource {Id = 11, Text = "Color11", Color = "#d60000" }
            };
            }
            else
            {
                // Association mode uses only two states, id 1 "Réservée" and id 2 "A confirmer",
                // each with its own colour.
                return new List<RecurringAppointmentsResource>() {
                new RecurringAppointmentsResource {Id = 1, Text = "Réservée", Color = "#0b8043" },
                new RecurringAppointmentsResource {Id = 2, Text = "A confirmer", Color = "#039be5" },
            };
            }
        }

        /// <summary>
        /// User-management page, shown only after the session gate passes.
        /// </summary>
        public ActionResult utilisateurs()
        {
            if (!valideTELREVEXUser())
            {
                return RedirectToAction("Index");
            }
            return View();
        }

        // paramètres
        public ActionResult parametres()
        {
            // Same gate as the other pages; the view itself carries the settings content.
            if (!valideTELREVEXUser())
            {
                return RedirectToAction("Index");
            }
            return View();
        }

        /// <summary>
        /// AJAX reorder or clear for the list read by getCCFUniteNotables3SQL: myindex is the
        /// compteur of the row to move and type picks the move (1 up one, 2 down one, 3 to start, 4
        /// to end, 5 delete all).
        /// </summary>
        public String checkModif(string myindex, int type)
        {
            myViewBag v = getViewBag();
            if (v != null)
            {
                // Needs a helper and an open connection; otherwise nothing is done and "false" is
                // returned.
                if (v.tvta.myTELREVEXHelper != null && v.tvta.connected)
                {
                    // The list order as returned here is taken as the current display order.
                    List<sources.CCFUniteNotable> l = v.tvta.myTELREVEXHelper.TELREVEX.telrevexEVW.getCCFUniteNotables3SQL(0);
                    if (l != null)
                    {
                        int num = 0;
                        try
                        {
                            // A non-numeric myindex leaves num at 0, which moves nothing unless a
                            // row has compteur 0.
                            num = int.Parse(myindex);
                        }
                        catch { }
                        // Type 5 deletes every row and skips both the move and the renumbering.
                        if (type == 5)
                        {
                            v.tvta.myTELREVEXHelper.TELREVEX.telrevexEVW.CCFUniteNotable3DeleteAllSQL();
                        }
                        else
                        {
                            int i = 0;
                            // Linear search for the row; when nothing matches, i ends equal to
                            // l.Count and no move is made.
                            for (i = 0; i < l.Count; i++)
                            {
                                if (l[i].compteur == num)
                                {
                                    break;
                                }

                            }
                            // Only a found row is moved; boundary rows stay put, for example
                            // moving the first row up.
                            if (i < l.Count)
                            {
                                switch (type)
                                {
                                    // Takes the row just before the target out and reinserts it
                                    // after it, which swaps the two: [a,b,c] with target c becomes
                                    // [a,c,b].
                                    case 1: //passe avant
                                        if (i > 0)
                                        {
                                            sources.CCFUniteNotable tmp = l[i - 1];
                                            l.RemoveAt(i - 1);
                                            l.Insert(i, tmp);
                                        }
                                        break;

                                    // Moves the target one place later by removing it and
                                    // reinserting at i + 1, since the following items shifted down
                                    // by one.
                                    case 2: //passe arriere
                                        if (i < l.Count - 1)
                                        {
                                            sources.CCFUniteNotable tmp = l[i];
                                            l.RemoveAt(i);
                                            l.Insert(i + 1, tmp);
                                        }
                                        break;
                                    // Skipped when the target is already first.
                                    case 3: //debut
                                        if (i > 0)
                                        {
                                            sources.CCFUniteNotable tmp = l[i];
                                            l.RemoveAt(i);
                                            l.Insert(0, tmp);
                                        }
                                        break;
                                    // Skipped when the target is already last; Add places it after
                                    // all the others.
                                    case 4: //fin
                                        if (i < l.Count - 1)
                                        {
                                            sources.CCFUniteNotable tmp = l[i];
                                            l.RemoveAt(i);
                                            l.Add(tmp);
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                            //mise a jour des index dans la base
                            int j = 1;
                            // Rewrites order as 1..n in list order and updates only rows whose
                            // value changed: after [a,c,b] with orders 1,3,2, c gets 2 and b gets
                            // 3, so two updates are sent and a is left alone.
                            for (i = 0; i < l.Count; i++)
                            {
                                if (l[i].order != j)
                                {
                                    l[i].order = j;
                                    v.tvta.myTELREVEXHelper.TELREVEX.telrevexEVW.CCFUniteNotable3UpdateSQL(l[i]);
                                }
                                j++;
                            }
                        }
                        // "true" once the list was read, even when no row matched or nothing
                        // moved.
                        return "true";
                    }
                }

            }
            // Reached when the bag, helper or connection is missing, or the list came back null.
            return "false";
        }

        /// <summary>
        /// Same reorder and clear logic as checkModif, applied to the list from
        /// getCCFUniteNotables4SQL and written with the matching 4 update and delete calls.
        /// </summary>
        public String checkModif2(string myindex, int type)
        {
            myViewBag v = getViewBag();
            if (v != null)
            {
                if (v.tvta.myTELREVEXHelper != null && v.tvta.connected)
                {
                    // Only the source list differs from checkModif; the move rules for types 1 to
                    // 5 are the same.
                    List<sources.CCFUniteNotable> l = v.tvta.myTELREVEXHelper.TELREVEX.telrevexEVW.getCCFUniteNotables4SQL(0);
                    if (l != null)
                    {
                        int num = 0;
                        try
                        {
                            num = int.Parse(myindex);
                        }
                        catch { }
                        // Type 5 clears this whole table and skips the renumbering.
                        if (type == 5)
                        {
                            v.tvta.myTELREVEXHelper.TELREVEX.telrevexEVW.CCFUniteNotable4DeleteAllSQL();
                        }
                        else
                        {
                            int i = 0;
                            for (i = 0; i < l.Count; i++)
                            {
                                if (l[i].compteur == num)
                                {
                                    break;
                                }

                            }
                            if (i < l.Count)
                            {
                                switch (type)
                                {
                                    case 1: //passe avant
                                        if (i > 0)
                                        {
                                            sources.CCFUniteNotable tmp = l[i - 1];
                                            l.RemoveAt(i - 1);
                                            l.Insert(i, tmp);
                                        }
                                        break;

                                    case 2: //passe arriere
                                        if (i < l.Count - 1)
                                        {
                                            sources.CCFUniteNotable tmp = l[i];
                                            l.RemoveAt(i);
                                            l.Insert(i + 1, tmp);
                                        }
                                        break;
                                    case 3: //debut
                                        if (i > 0)
                                        {
                                            sources.CCFUniteNotable tmp = l[i];
                                            l.RemoveAt(i);
                                            l.Insert(0, tmp);
                                        }
                                        break;
                                    case 4: //fin
                                        if (i < l.Count - 1)
                                        {
                                            sources.CCFUniteNotable tmp = l[i];
                                            l.RemoveAt(i);
                                            l.Add(tmp);
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                            //mise a jour des index dans la base
                            int j = 1;
                            for (i = 0; i < l.Count; i++)
                            {
                                if (l[i].order != j)
                                {
                                    l[i].order = j;
                                    v.tvta.myTELREVEXHelper.TELREVEX.telrevexEVW.CCFUniteNotable4UpdateSQL(l[i]);
                                }
                                j++;
                            }
                        }
                        return "true";
                    }
                }

            }
            return "false";
        }

        /// <summary>
        /// Clear-only variant for the getCCFUniteNotablesSQL list: only type 5 has an effect, by
        /// deleting all its rows.
        /// </summary>
        public String checkModifI(string myindex, int type)
        {
            myViewBag v = getViewBag();
            if (v != null)
            {
                if (v.tvta.myTELREVEXHelper != null && v.tvta.connected)
                {
                    // The list is read only so that a null result returns "false".
                    List<sources.CCFUniteNotable> l = v.tvta.myTELREVEXHelper.TELREVEX.telrevexEVW.getCCFUniteNotablesSQL(0, 0);
                    if (l != null)
                    {
                        int num = 0;
                        try
                        {
                            num = int.Parse(myindex);
                        }
                        catch { }
                        // Any type other than 5 changes nothing but still returns "true".
                        if (type == 5)
                        {
                            v.tvta.myTELREVEXHelper.TELREVEX.telrevexEVW.CCFUniteNotableDeleteAllSQL();
                        }
                        // Returns "true" whenever the list was read, whether or not anything was
                        // deleted.
                        return "true";
                    }
                }
            }
            return "false";
        }

        /// <summary>
        /// Clear-only variant for the getCCFUniteNotables2SQL list, with the same rules as
        /// checkModifI.
        /// </summary>
        public String checkModifG(string myindex, int type)
        {
            myViewBag v = getViewBag();
            if (v != null)
            {
                if (v.tvta.myTELREVEXHelper != null && v.tvta.connected)
                {
                    // A null list means "false" and no deletion.
                    List<sources.CCFUniteNotable> l = v.tvta.myTELREVEXHelper.TELREVEX.telrevexEVW.getCCFUniteNotables2SQL(0, 0);
                    if (l != null)
                    {
                        int num = 0;
                        try
                        {
                            num = int.Parse(myindex);
                        }
                        catch { }
                        // Only type 5 deletes; myindex has no effect on this table.
                        if (type == 5)
                        {
                            v.tvta.myTELREVEXHelper.TELREVEX.telrevexEVW.CCFUniteNotable2DeleteAllSQL();
                        }
                        return "true";
                    }
                }
            }
            return "false";
        }
        /// <summary>
        /// Shows the email and password login form, keeping returnUrl for the view.
        /// </summary>
        [AllowAnonymous]
        public ActionResult BraraLinLogin(string returnUrl)
        {
            // The menu is shown even before the user signs in.
            ViewBag.showMenu = "true";
            ViewBag.ReturnUrl = returnUrl;
            return View();
        }

        /// <summary>
        /// Email and password login: it validates the user against TELREVEX, finds the booking
        /// configuration to use, fills the session bag and issues the application cookie; any
        /// failure shows the form again.
        /// </summary>
        [HttpPost]
        [AllowAnonymous]
        [ValidateAntiForgeryToken]
        public ActionResult BraraLinLogin(LoginViewModel model, string returnUrl)
        {
            ViewBag.showMenu = "true";
            // Model validation errors show the form again before any database call.
            if (!ModelState.IsValid)
            {
                return View(model);
            }

            try
            {
                myViewBag v = getViewBag();
                if (v != null)
                {
                    // Returns null when the email and password do not match, which falls through
                    // to redisplaying the form.
                    v.telrevexUser = v.tvta.getTELREVEXUserAndPassword(model.Email, model.Password);
                    if (v.telrevexUser != null)
                    {
                        gridParams gp = getG();
                        v.userEmail = model.Email;
                        v.userName = v.telrevexUser.Name;
                        v.userTELREVEXName = v.telrevexUser.Name;
                        AjouteDebug("user found name=" + v.telrevexUser.Name);

                        //recherche si le user a reservé un BookingConfiguration
                        v.idBooking = 0;
                        // An admin must have their own bookingConfigurationNum; an admin without
                        // one gets no booking and fails below.
                        if ((v.telrevexUser.flag & 1) == 1 || v.telrevexUser.R.rights[41] != 0) //User flag=1 ou droit adminBooking
                        {
                            //c'est un admin
                            AjouteDebug("c'est un admin");
                            // modeAdmin is set only when the admin's own configuration exists.
                            if (v.telrevexUser.bookingConfigurationNum != 0)
                            {
                                AjouteDebug("il y a une configuration de booking");
                                v.idBooking = v.telrevexUser.bookingConfigurationNum;
                                v.modeAdmin = true;
                            }

                        }
                        else
                        {
                            // A non-admin inherits the configuration of the user whose id is in
                            // Admin; Admin 0 means there is none and the login fails.
                            if (v.telrevexUser.Admin != 0)
                            {
                                AjouteDebug("c'est un user avec un admin de référence");
                                // Same lookup as in ExternalLoginCallback, but here each missing
                                // step leaves idBooking at 0.
                                sources.TELREVEXUser admin = v.tvta.getTELREVEXUserFromId(v.telrevexUser.Admin);
                                if (admin != null)
                                {
                                    AjouteDebug("admin trouvé");
                                    if (admin.bookingConfigurationNum != 0)
                                    {
                                        AjouteDebug("l'admin a une configuration de booking");
                                        v.idBooking = admin.bookingConfigurationNum;
                                        v.modeAdmin = false;
                                    }
                                }

                            }

                        }

                         // start becomes true only when a booking id exists and a model was
                         // created for it.
                         Boolean start = false;
                        if (v.idBooking != 0)
                        {
                            AjouteDebug("il y a une configuration de booking:" + v.idBooking + " v.localPath=" + v.localPath);

                            // The model key is "ID:" plus the configuration number, as in
                            // ExternalLoginCallback.
                            v.m = new myModel("ID:" + v.idBooking, v.localPath, 0);

                            if (v.m != null)
                            {
                                AjouteDebug("v.m!=null cb_bookingName=" + v.m.cb_bookingName);
                                start = true;
                            }
                        }
                        // Without a usable configuration the bag is reset, so valideTELREVEXUser
                        // keeps rejecting this session even though the password matched.
                        if (!start)
                        {
                            AjouteDebug("utilisateur existe, mais pas de configuration de booking valide associée");
                            v.telrevexUser = null;
                            v.m = null;
                            v.idBooking = 0;
                            v.modeAdmin = false;
                        }
                        else
                        {

                            // Sign-in goes through the OWIN authentication manager of the current
                            // request.
                            var ctx = System.Web.HttpContext.Current.GetOwinContext();
                            var authenticationManager = ctx.Authentication;
                            // Clear the existing external cookie
                            // to ensure a clean login process
                            authenticationManager.SignOut("ExternalCookie");


                            // The identity uses authentication type "ApplicationCookie", so the
                            // application cookie middleware registered under that name issues the
                            // cookie.
                            var identity = new ClaimsIdentity("ApplicationCookie",
                                                ClaimsIdentity.DefaultNameClaimType, //name
                                                ClaimsIdentity.DefaultRoleClaimType); //role
                            //// Add a nameidentifier, name,email and a role claim to the identity.
                            identity.AddClaim(new Claim("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier", v.telrevexUser.Name, "http://www.w3.org/2001/XMLSchema#string"));
                            // Both the name identifier and the name claims carry the TELREVEX user
                            // name, and the email claim takes the address typed in the form.
                            identity.AddClaim(new Claim("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name", v.telrevexUser.Name, "http://www.w3.org/2001/XMLSchema#string"));
                            identity.AddClaim(new Claim("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress", model.Email, "http://www.w3.org/2001/XMLSchema#string"));
                            identity.AddClaim(new Claim("http://schemas.microsoft.com/accesscontrolservice/2010/07/claims/IdentityProvider", "Custom Identity", "http://www.w3.org/2001/XMLSchema#string"));
                            // The role claim mirrors modeAdmin, so role checks and the session
                            // flag agree for this login.
                            if (v.modeAdmin)
                            {
                                identity.AddClaim(new Claim(ClaimTypes.Role, "Admin"));
                            }
                            else
                            {
                                identity.AddClaim(new Claim(ClaimTypes.Role, "User"));
                            }

                            // A persistent cookie outlives the browser session, but the
                            // server-side bag still depends on the ASP.NET session.
                            authenticationManager.SignIn(new AuthenticationProperties() { IsPersistent = true }, identity);


                            // A successful login goes straight to the booking page, whose session
                            // gate now passes.
                            return RedirectToAction("TELREVEXBooking");
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Exceptions are logged and handled like a failed login.
                AjouteDebug("BraraLinLogin exception=" + ex.Message);
            }

            // Replaces the request's principal with an unnamed identity and no roles, so the form
            // is rendered as for a user who is not signed in.
            HttpContext.User = new GenericPrincipal(new GenericIdentity(string.Empty), null);
            return View(model);
        }

        /// <summary>
        /// Polling endpoint: compares the server's last modification time with the stamp the client
        /// sent in myindex and returns "false" only when they are equal, meaning no refresh is
        /// needed.
        /// </summary>
        public string checkLastModif(string myindex)
        {
            string ret = "true";
            myViewBag v = getViewBag();
            if (v != null)
            {
                if (v.tvta.myTELREVEXHelper != null && v.tvta.connected)
                {
                    // Without a helper or connection the default "true" is returned, so the client
                    // treats the data as changed.
                    DateTime lastModif = v.tvta.myTELREVEXHelper.TELREVEX.telrevexEVW.CCFgetModifiedTimeSQL();
                    CultureInfo cInfo = new CultureInfo("fr-FR");
                    // The server time is formatted as day/month/year with a 24-hour time in fr-FR
                    // culture, and the client's stamp must match this text exactly.
                    if (lastModif.ToString("dd/MM/yyyy HH:mm:ss", cInfo) == myindex)
                    {
                        ret = "false"; // pas de changement
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Create or update of a scheduler event from the client: it parses the dates, applies
        /// association-mode rules to the text, description and colour, then delegates to the
        /// session model.
        /// </summary>
        public string verifieEvent(int id, string startDate, string endDate, string mytext, string description, string recurrence, string exception, string recurringEventId, int colorId, string appID)
        {
            AjouteDebug("verifieEvent: id=" + id + " " + startDate + " " + endDate + " text=" + mytext + " description=" + description + " appointmentID=" + appID);
            AjouteDebug("verifieEvent: recurrence=" + recurrence + " exception=" + exception + " recurringEventId=" + recurringEventId + " colorId=" + colorId);
            DateTime myStart = DateTime.Now;
            try
            {
                // Both dates use the day/month/year 24-hour format; a parse failure is logged and
                // that bound becomes the current time.
                myStart = DateTime.ParseExact(startDate, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            }
            catch(Exception ex)
            {
                AjouteDebug("verifieEvent:error =" + ex.Message.ToString());
            }
            DateTime myEnd = DateTime.Now;
            try
            {
                myEnd = DateTime.ParseExact(endDate, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                AjouteDebug("verifieEvent:error =" + ex.Message.ToString());
            }

            // Error strings are returned as the response text for the client to show; no exception
            // is raised.
            if (Session["myViewBag"] == null)
            {
                return "no Viewbag!";
            }
            myViewBag v = Session["myViewBag"] as myViewBag;
            if (v.m == null)
            {
                return "no Model";
            }
            int myColor = colorId;
            // Outside association mode the description and colorId pass through unchanged.
            if(v.m.modeAsso)
            {
                // A non-admin's event gets colour 7 whatever the client sent.
                if (!v.modeAdmin)
                {
                    if(description==null)
                    {
                        description = "";
                    }
                    description = "user:" + v.userEmail + ";" + description;
                    myColor = 7;
                }
                else
                {
                    // Admin edit of an event whose title contains an @ and whose description
                    // starts with "titre:": the real title is rebuilt from the description.
                    if(mytext != null && mytext.Contains('@') && description != null && description.StartsWith("titre:"))
                    {
                        // With description "titre:Meeting;notes", desc is "Meeting;notes", so
                        // mytext becomes "Meeting" and description "notes"; without a ';' both
                        // stay unchanged.
                        string desc = description.Substring(6);
                        int i = desc.IndexOf(';');
                        if (i != -1)
                        {
                            mytext = desc.Substring(0, i);
                            description = desc.Substring(i + 1);
                        }
                    }
                    // For admins, client colorId 2 ("A confirmer" in the association resources) is
                    // stored as 7 and any other value as 10.
                    if (colorId == 2)
                    {
                        myColor = 7;
                    }
                    else
                    {
                        myColor = 10;
                    }
                }
            }
            AjouteDebug("verifieEvent: color=" + myColor);

            // The final argument is always true here; the model decides the outcome and produces
            // the returned text.
            return v.m.verifieEvent(id, appID, myStart, myEnd, mytext, description, recurrence, exception, recurringEventId, myColor,true);
        }

        /// <summary>
        /// Deletes one event through the session model; it needs a bag, a model and a non-empty
        /// appID.
        /// </summary>
        public string deleteEvent(int id, string appID)
        {
            AjouteDebug("deleteEvent: id=" + id + " appointmentID=" + appID);
            if (Session["myViewBag"] == null)
            {
                return "no Viewbag!";
            }
            myViewBag v = Session["myViewBag"] as myViewBag;
            if (v.m == null)
            {
                return "no Model";
            }
            // A null or empty appID returns "no ID" without calling the model.
            if (appID != null && appID != "")
            {
                return v.m.deleteEvent(id, appID);
            }
            return "no ID";
        }
    }
}
