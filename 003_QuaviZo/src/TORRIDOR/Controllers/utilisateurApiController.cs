/*
 * Serves and deletes user records for the caller's company through Web API actions. Each request
 * gets a per-session state object from the ASP.NET session and reads its connection and the
 * session email from it. Orders finds the row whose email matches the session email, ignoring
 * case, and takes that row's Compteur as an admin number. It then returns the rows whose Admin
 * equals that number, shaped by DevExtreme's loader. DeleteOrder removes a record only when
 * isManagedUser confirms the same relation for the given key, and AjouteDebug appends timestamped
 * lines to a log file.
 */
using DevExtreme.AspNet.Data;
using DevExtreme.AspNet.Data.ResponseModel;
using DevExtreme.AspNet.Mvc;
using QuaviZo.sources;
using System;
using System.Net.Http;
using System.Web.Http;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Formatting;
using TORRIDOR.Models;
using System.Configuration;
using System.IO;

namespace TORRIDOR.Controllers
{
    [Route("api/utilisateurApi/{action}", Name = "utilisateurApi")]
    public class utilisateurApiController : ApiController
    {
        /// <summary>
        /// An empty value means the path is not yet resolved; AjouteDebug sets it once from
        /// configuration, and because it is static every controller instance then shares it.
        /// </summary>
        private static string logfile = "";
        /// <summary>
        /// Reuses the session's myViewBag or creates one from the "BraraLinDir" setting. Any
        /// exception, such as a missing HTTP context or a session value of another type (which
        /// makes the debug line dereference null), is logged and leaves the result null.
        /// </summary>
        public myViewBag getViewBag()
        {
            myViewBag v = null;
            try
            {
                if (System.Web.HttpContext.Current.Session["myViewBag"] != null)
                {
                    v = System.Web.HttpContext.Current.Session["myViewBag"] as myViewBag;

                    AjouteDebug("api:utilisateurs: myViewBag is not null v.userEmail=" + v.userEmail);

                }
                else
                {
                    String applicationDir = System.Configuration.ConfigurationManager.AppSettings["BraraLinDir"];
                    AjouteDebug("api:utilisateurs: new myViewBag!!");
                    v = new myViewBag(applicationDir);
                    // Storing the new object in the session lets later requests in the same
                    // session reuse it.
                    System.Web.HttpContext.Current.Session["myViewBag"] = v;
                }
            }
            catch (Exception ex)
            {
                AjouteDebug("api:utilisateurs: getViewBag exception:" + ex.Message);
            }

            return v;
        }
        /// <summary>
        /// Opens, writes and closes the file on every call, and swallows any error so that logging
        /// never interrupts the calling action.
        /// </summary>
        void AjouteDebug(String mes)
        {
            try
            {
                if (logfile == "")
                {
                    logfile = ConfigurationManager.AppSettings["applicationDir"] + @"\log.txt";
                }
                StreamWriter wrt;
                String fullname = logfile;
                // Picks append or create depending on whether the log already exists; the writer
                // is closed right after the flush.
                if (File.Exists(fullname))
                {
                    wrt = File.AppendText(fullname);
                }
                else
                {
                    wrt = File.CreateText(fullname);
                }
                wrt.WriteLine(System.DateTime.Now.ToString() + ":" + mes);
                wrt.Flush();
                wrt.Close();



            }
            catch
            {
            }
        }

        [HttpGet]
        public HttpResponseMessage Orders(DataSourceLoadOptions loadOptions)
        {
            // The list stays empty when any check below fails, so the client gets an empty result
            // rather than an error.
            List<CCFUser> l = new List<CCFUser>();
            CCFSettings mySettings = new CCFSettings();
            myViewBag v = getViewBag();

            if ((v != null) && (v.tvta != null))
            {
                AjouteDebug("api: utilisateurs: Orders P1");
                if ((v != null) && (v.tvta.connected) )
                {
                    AjouteDebug("api: utilisateurs: Orders P2");
                    List<TELREVEXUser> myTELREVEXUserList = v.tvta.myTELREVEXHelper.TELREVEX.telrevexEVW.getTELREVEXUserListSQL(v.tvta.myTELREVEXHelper.TELREVEX.myCompanyID, false);

                    if (myTELREVEXUserList != null && myTELREVEXUserList.Count > 0)
                    {
                        AjouteDebug("api: utilisateurs: Orders P3");
                        int i = 0;
                        // Zero means no row matched the caller; in that case the second loop is
                        // skipped and nothing is returned.
                        int numAdmin = 0;
                        for (i = 0; i < myTELREVEXUserList.Count; i++)
                        {
                            // A row with no email, or a session with no email, never matches
                            // here. isManagedUser
                            // checks both for null.
                            AjouteDebug("compare " + myTELREVEXUserList[i].email + " avec " + v.userEmail);
                            if (myTELREVEXUserList[i].email != null && v.userEmail != null && myTELREVEXUserList[i].email.ToLower() == v.userEmail.ToLower())
                            { 
                                // The first match wins because of the break. For example, if the
                                // caller's row has Compteur 12, every row with Admin 12 is
                                // returned. The caller's own row is included only when its own
                                // Admin is also 12.
                                numAdmin = myTELREVEXUserList[i].Compteur;
                                AjouteDebug("api: utilisateurs: Orders numAdmin=" + numAdmin + " pour name=" + myTELREVEXUserList[i].Name);
                                break;
                            }

                        }
                        if (numAdmin != 0)
                        {
                            for (i = 0; i < myTELREVEXUserList.Count; i++)
                            {
                                AjouteDebug("user: " + myTELREVEXUserList[i].Name + " admin=" + myTELREVEXUserList[i].Admin);

                                if (myTELREVEXUserList[i].Admin == numAdmin)
                                {
                                    CCFUser u = new CCFUser();
                                    u.compteur = myTELREVEXUserList[i].Compteur;
                                    u.Name = myTELREVEXUserList[i].Name;
                                    u.email = myTELREVEXUserList[i].email;
                                    u.Password = "melusine";
                                    l.Add(u);
                                }

                            }
                        }

                    }
                }
                else
                {
                    if (v.tvta.myTELREVEXHelper == null)
                        AjouteDebug("api: utilisateurs: Orders: v.tvta.myTELREVEXHelper=null!");
                    else 
                        AjouteDebug("api: utilisateurs: Orders: v.tvta.connected=false!");
                }
            }
            else if  (v == null)
                AjouteDebug("api: utilisateurs: Orders: v=null!");
            else
                AjouteDebug("api: utilisateurs: Orders: v.tvta=null!");

            
            // DataSourceLoader applies the filtering, sorting and paging requested in loadOptions
            // to the in-memory list.
            return Request.CreateResponse(DataSourceLoader.Load(l, loadOptions));
        }

        bool validateMail(String name)
        {
            if (name == null || name == "") return false;
            if (!name.Contains('@')) return false;
            if (!name.Contains('.')) return false;
            for(int i=0;i<name.Length;i++)
            {
                char c = name[i];
                if(c>='0' && c<='9')
                {

                }
                else
                {
                    if (c >= 'a' && c <= 'z')
                    {

                    }
                    else
                    {
                        if (c >= 'A' && c <= 'Z')
                        {

                        }
                        else
                        {
                            if (c == '.')
                            {

                            }
                            else
                            {
                                if (c == '@')
                                {

                                }
                                else return false;
                            }
                        }
                    }
                }
            }
            return true;
        }



       
        [HttpDelete]
        public void DeleteOrder(FormDataCollection form)
        {
            // A missing "key" gives null, which Convert.ToInt32 turns into 0; non-numeric text
            // throws a FormatException.
            int key = Convert.ToInt32(form.Get("key"));

            myViewBag v = getViewBag();
            // Every link is checked here because isManagedUser dereferences the helper chain
            // without checking it.
            if ((v != null) && (v.tvta != null) && (v.tvta.myTELREVEXHelper != null) && (v.tvta.connected) )
            {
                if (isManagedUser(v, key))
                    v.tvta.myTELREVEXHelper.TELREVEX.telrevexEVW.TELREVEXUserDeleteSQL(key);
                else
                    AjouteDebug("api: utilisateurs: DeleteOrder: key=" + key + " not managed by " + v.userEmail);
            }
        }

        /// <summary>
        /// Reads the user list again from the database instead of relying on an earlier Orders
        /// call. It returns true only when the row with Compteur equal to key has Admin equal to
        /// the caller's Compteur; for example, a caller with Compteur 12 may delete key 30 only if
        /// row 30 has Admin 12.
        /// </summary>
        private bool isManagedUser(myViewBag v, int key)
        {
            if (v.userEmail == null) return false;
            List<TELREVEXUser> users = v.tvta.myTELREVEXHelper.TELREVEX.telrevexEVW.getTELREVEXUserListSQL(v.tvta.myTELREVEXHelper.TELREVEX.myCompanyID, false);
            if (users == null) return false;
            // Like the loop in Orders, this takes the first row whose email matches, ignoring
            // case.
            TELREVEXUser admin = users.FirstOrDefault(u => u.email != null && u.email.ToLower() == v.userEmail.ToLower());
            // A Compteur of 0 counts as no admin, matching the numAdmin != 0 test in Orders.
            if (admin == null || admin.Compteur == 0) return false;
            return users.Any(u => u.Compteur == key && u.Admin == admin.Compteur);
        }
    }
}
