/*
 * Holds the serializable data classes for dashboards, messages and licences, plus two undo/redo
 * histories for schedule editing. Each item class keeps its values as typed fields marked
 * XmlIgnore and packs them into numbered slots of the Param strings. putArgument unpacks those
 * slots into fields, and faitArgument packs the fields back. So faitArgument must run before the
 * Param strings are stored, and putArgument must run after they are loaded. The container classes
 * pass putArgument on to every item in their ldi lists. ScheduleUndo and ScheduleGroupsUndo keep
 * up to 50 serialized snapshots and move a cursor over them for undo and redo.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Data;
using System.Web.Security;
using System.Security.Cryptography;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.Net.Http;
using Microsoft.Owin.Security;
using System.Net.Http.Headers;
using Microsoft.Identity.Client;
using Microsoft.Graph;

namespace QuaviZo.sources
{
    /// <summary>
    /// One wall entry inside a dashboard item's multi-wall list. It is rebuilt from, and written
    /// back to, a seven-field record separated by ';' in the item's Param4.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXDashboardItemMultiWall : basicParametersClass, IComparable
    {
        /// <summary>
        /// dx, dy, tx and ty are the second to fifth fields of the ';' record. putArgument reads
        /// them with Int32.Parse, so they round-trip only as plain integers.
        /// </summary>
        public int dx = 0;
        public int dy = 0;
        public int tx = 0;
        public int ty = 0;

        /// <summary>
        /// Sorts by name with the current culture's String.Compare. obj is cast directly, so a list
        /// being sorted must hold only this type.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            TELREVEXDashboardItemMultiWall r = (TELREVEXDashboardItemMultiWall)obj;
            return String.Compare(name, r.name);
        }

        /// <summary>
        /// First field of the ';' record. A ';' inside name, dir or template would shift the later
        /// fields when the record is split again.
        /// </summary>
        public String name = "";
        public String dir = "";
        public String template = "";

    }

    /// <summary>
    /// A dashboard entry whose typed fields (image, title, user ids, multi-wall list) are carried
    /// in the serialized Param1 and Param4 strings and rebuilt by putArgument.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXDashboardItem : basicParametersClass, IComparable
    {
        /// <summary>
        /// Only fields without XmlIgnore are serialized. Everything below Param5 exists only in
        /// memory and is rebuilt from Param1, Param2 and Param4.
        /// </summary>
        public int compteur;
        public int dashboard;
        public int type;
        public int mid;
        public int order;
        
        public String name = "";
        /// <summary>
        /// Param1 carries up to ten numbered slots, read by putArgument and written by faitArgument
        /// through getArgument and addArgument.
        /// </summary>
        public string Param1 = "";
        public string Param2 = "";
        public string Param3 = "";
        public string Param4 = "";
        public string Param5 = "";
        /// <summary>
        /// Set by putArgument to the loaded Param2, so it reflects Param2 as of the last
        /// putArgument call.
        /// </summary>
        [XmlIgnore]
        public string _param2 = "";
        [XmlIgnore]
        public string Title = "";
        [XmlIgnore]
        public List<TELREVEXDashboardItemMultiWall> mw = null;
        [XmlIgnore]
        public int imageID = 0;
        [XmlIgnore]
        public int userID = 0;
        [XmlIgnore]
        public int userID1 = 0;
        [XmlIgnore]
        public int userID2 = 0;
        [XmlIgnore]
        public int userID3 = 0;
        [XmlIgnore]
        public int userID4 = 0;
        [XmlIgnore]
        public String userIDS1 = "";
        [XmlIgnore]
        public String userIDS2 = "";
        [XmlIgnore]
        public String userIDS3 = "";
        [XmlIgnore]
        public bool myCheck = false;
        [XmlIgnore]
        public bool myCheck1 = false;

        /// <summary>
        /// Every field is reset before reading, so a slot that faitArgument left out because it
        /// held 0 or "" comes back as that default rather than keeping a stale value. Numeric slots
        /// use int.Parse, so a non-numeric slot throws FormatException out of this method.
        /// </summary>
        public void putArgument()
        {
            imageID = 0;
            userID = 0;
            userID1 = 0;
            userIDS1 = "";
            userID2 = 0;
            userIDS2 = "";
            userID3 = 0;
            userID4 = 0;
            userIDS3 = "";
            Title = "";
            // With Param1 null or empty, all the Param1-based fields keep the defaults just
            // assigned.
            if (Param1 != null && Param1 != "")
            {
                // Slots are numbered from 1. Slot 1 is the image id and slot 2 is the title; slots
                // 3 to 10 alternate between numeric ids and the string ids userIDS1 to userIDS3.
                string store = basicParametersClass.getArgument(Param1, 1);   // argument1
                if (store != "")
                {
                    imageID = (int.Parse(store));
                }
                Title = basicParametersClass.getArgument(Param1, 2);
                store = basicParametersClass.getArgument(Param1, 3);
                if (store != "")
                {
                    userID = (int.Parse(store));
                }
                store = basicParametersClass.getArgument(Param1, 4);
                if (store != "")
                {
                    userID1 = (int.Parse(store));
                }
                userIDS1 = basicParametersClass.getArgument(Param1, 5);
                store = basicParametersClass.getArgument(Param1, 6);
                if (store != "")
                {
                    userID2 = (int.Parse(store));
                }
                userIDS2 = basicParametersClass.getArgument(Param1, 7);
                store = basicParametersClass.getArgument(Param1, 8);
                if (store != "")
                {
                    userID3 = (int.Parse(store));
                }
                userIDS3 = basicParametersClass.getArgument(Param1, 9);
                store = basicParametersClass.getArgument(Param1, 10);
                if (store != "")
                {
                    userID4 = (int.Parse(store));
                }
            }
            _param2 = Param2;
            // Slot 1 of Param4 is the entry count. Slots 2 to count+1 each hold one ';' record.
            if (Param4 != "")
            {
                mw = new List<TELREVEXDashboardItemMultiWall>();
                string store = basicParametersClass.getArgument(Param4, 1);   // argument1
                if (store != "")
                {
                    // Example: slot 1 "2" runs the loop twice, reading slots 2 and 3. If slot 1 is
                    // empty, mw stays an empty list, not null.
                    int nb = (int.Parse(store));
                    for (int j = 0; j < nb; j++)
                    {
                        store = basicParametersClass.getArgument(Param4, j + 2);
                        // Example: "wallA;0;0;2;1;left;tpl" gives name wallA, dx 0, dy 0, tx 2, ty
                        // 1, dir left, template tpl. Fields past the seventh are ignored.
                        List<String> listA = store.Split(';').ToList();
                        // A record with fewer than seven fields or a non-numeric coordinate throws
                        // inside this block. It is dropped silently and the loop moves on to the
                        // next slot.
                        try
                        {
                            TELREVEXDashboardItemMultiWall item = new TELREVEXDashboardItemMultiWall();
                            item.name = listA[0];
                            item.dx = Int32.Parse(listA[1]);
                            item.dy = Int32.Parse(listA[2]);
                            item.tx = Int32.Parse(listA[3]);
                            item.ty = Int32.Parse(listA[4]);
                            item.dir = listA[5];
                            item.template = listA[6];
                            mw.Add(item);
                        }
                        catch
                        {

                        }
                    }
                }
            }
            else
            {
                mw = null;
            }
        }


        /// <summary>
        /// Rebuilds Param1 and Param4 from scratch out of the typed fields. Zero ids and empty
        /// strings are left out, which putArgument reads back as the same defaults. Param2, Param3,
        /// Param5 and _param2 are not touched.
        /// </summary>
        public void faitArgument()
        {
            Param1 = "";
            if (imageID != 0)
            {
                Param1 = basicParametersClass.addArgument(Param1, 1, imageID.ToString());
            }
            if (Title != "")
            {
                Param1 = basicParametersClass.addArgument(Param1, 2, Title);
            }
            if (userID != 0)
            {
                Param1 = basicParametersClass.addArgument(Param1, 3, userID.ToString());
            }
            if (userID1 != 0)
            {
                Param1 = basicParametersClass.addArgument(Param1, 4, userID1.ToString());
            }
            if (userIDS1 != "")
            {
                Param1 = basicParametersClass.addArgument(Param1, 5, userIDS1);
            }
            if (userID2 != 0)
            {
                Param1 = basicParametersClass.addArgument(Param1, 6, userID2.ToString());
            }
            if (userIDS2 != "")
            {
                Param1 = basicParametersClass.addArgument(Param1, 7, userIDS2);
            }
            if (userID3 != 0)
            {
                Param1 = basicParametersClass.addArgument(Param1, 8, userID3.ToString());
            }
            if (userIDS3 != "")
            {
                Param1 = basicParametersClass.addArgument(Param1, 9, userIDS3);
            }
            if (userID4 != 0)
            {
                Param1 = basicParametersClass.addArgument(Param1, 10, userID4.ToString());
            }
            // Param4 stays "" when mw is null or empty, and putArgument then turns it back into a
            // null mw.
            Param4 = "";
            if (mw != null && mw.Count > 0)
            {
                Param4 = basicParametersClass.addArgument(Param4, 1, mw.Count.ToString());
                for (int j = 0; j < mw.Count; j++)
                {
                    // Writes the same seven-field order that putArgument splits, for example name
                    // wallA with coordinates 0,0,2,1 becomes "wallA;0;0;2;1;left;tpl".
                    string store = mw[j].name + ";" + mw[j].dx + ";" + mw[j].dy + ";" + mw[j].tx + ";" + mw[j].ty + ";" + mw[j].dir + ";" + mw[j].template;
                    Param4 = basicParametersClass.addArgument(Param4, j + 2, store);
                }
            }
        }

        /// <summary>
        /// Same name ordering as the wall entries. It uses a culture-aware comparison and casts obj
        /// directly.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            TELREVEXDashboardItem r = (TELREVEXDashboardItem)obj;
            return String.Compare(name, r.name);
        }
    }

    /// <summary>
    /// A dashboard with its items. Only its ldi items carry packed arguments, which putArgument
    /// unpacks.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXDashboard : System.IComparable
    {
        public int compteur;
        public int company_ID;
        public int level;
        public int dirType;
        [XmlIgnore]
        public bool IsExpanded;
        [XmlIgnore]
        public bool IsSelected;

        public String name = "";
        public string Bdds = "";
        public string Param1 = "";
        public string Param2 = "";
        public string Param3 = "";
        public string Param4 = "";
        public string Param5 = "";

        /// <summary>
        /// The items of this dashboard. They are serialized with it, because List fields have no
        /// XmlIgnore here.
        /// </summary>
        public List<TELREVEXDashboardItem> ldi = new List<TELREVEXDashboardItem>();
        public List<TELREVEXDashboardItem> ldiD = new List<TELREVEXDashboardItem>();

        /// <summary>
        /// Unpacks every item in ldi in order. An exception from one item's int.Parse stops the
        /// loop, and later items stay unpacked.
        /// </summary>
        public void putArgument()
        {
            if (ldi.Count > 0)
            {
                for (int i = 0; i < ldi.Count; i++)
                {
                    ldi[i].putArgument();
                }
            }
        }

        public void faitArgument()
        {
        }

        /// <summary>
        /// Returns a new dashboard that copies only company_ID and Bdds. name, level, the Param
        /// strings and both item lists keep their defaults.
        /// </summary>
        public TELREVEXDashboard copyApplication()
        {
            TELREVEXDashboard d = new TELREVEXDashboard();
            d.company_ID = company_ID;
            d.Bdds = Bdds;
            return d;
        }

        /// <summary>
        /// Orders dashboards by name using the current culture.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            TELREVEXDashboard r = (TELREVEXDashboard)obj;
            return String.Compare(name, r.name);
        }
    }

    /// <summary>
    /// A message entry, packed like the dashboard item. Param1 holds eight numbered slots, and
    /// Param3 holds a comma-separated list of session ids.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXMessageItem : basicParametersClass, IComparable
    {
        public int compteur;
        public int dashboard;
        public int type;
        public int mid;
        public int order;
        /// <summary>
        /// dt is serialized directly and takes no part in the argument packing.
        /// </summary>
        public DateTime dt;
        
        public String name = "";
        public string Param1 = "";
        public string Param2 = "";
        public string Param3 = "";
        public string Param4 = "";
        public string Param5 = "";
        [XmlIgnore]
        public string _param2 = "";
        [XmlIgnore]
        public string Title = "";
        [XmlIgnore]
        public int imageID = 0;
        [XmlIgnore]
        public int typeEnvoi = 0;
        [XmlIgnore]
        public int typeMessage = 0;
        [XmlIgnore]
        public int idTemplate = 0;
        [XmlIgnore]
        public int idImage = 0;
        [XmlIgnore]
        public int idTemplate2 = 0;
        [XmlIgnore]
        public int idImage2 = 0;
        [XmlIgnore]
        public String titre2;
        [XmlIgnore]
        public String texte2;
        [XmlIgnore]
        public bool IsExpanded;
        [XmlIgnore]
        public bool IsSelected;

        /// <summary>
        /// Null when Param3 is empty. Otherwise it is parsed from Param3's comma-separated
        /// integers.
        /// </summary>
        [XmlIgnore]
        public List<int> sessionIDs;

        /// <summary>
        /// Resets every unpacked field first, so slots missing from Param1 fall back to 0 or "".
        /// Slots 1 to 6 go through int.Parse, and slots 7 and 8 are the second title and text.
        /// </summary>
        public void putArgument()
        {
            typeEnvoi = 0;
            typeMessage = 0;
            sessionIDs = null;
            idTemplate = 0;
            idImage = 0;
            idTemplate2 = 0;
            idImage2 = 0;
            titre2 = "";
            texte2 = "";
            if (Param1 != null && Param1 != "")
            {
                string store = basicParametersClass.getArgument(Param1, 1);   // argument1
                if (store != "")
                {
                    typeEnvoi = (int.Parse(store));
                }
                store = basicParametersClass.getArgument(Param1, 2);
                if (store != "")
                {
                    typeMessage = (int.Parse(store));
                }
                store = basicParametersClass.getArgument(Param1, 3);
                if (store != "")
                {
                    idTemplate = (int.Parse(store));
                }
                store = basicParametersClass.getArgument(Param1, 4);
                if (store != "")
                {
                    idImage = (int.Parse(store));
                }
                store = basicParametersClass.getArgument(Param1, 5);
                if (store != "")
                {
                    idTemplate2 = (int.Parse(store));
                }
                store = basicParametersClass.getArgument(Param1, 6);
                if (store != "")
                {
                    idImage2 = (int.Parse(store));
                }
                titre2 = basicParametersClass.getArgument(Param1, 7);
                texte2 = basicParametersClass.getArgument(Param1, 8);
            }
            if (Param3 != null && Param3 != "")
            {
                // Example: "3,7,12" becomes [3, 7, 12]. An empty element such as in "3,,7", or any
                // non-integer, makes int.Parse throw.
                sessionIDs = Param3.Split(',').Select(int.Parse).ToList();
            }
        }

        /// <summary>
        /// Clears Param1 and Param3, then writes only the non-zero and non-empty fields. The
        /// session ids are joined back with commas, so [3, 7, 12] becomes "3,7,12".
        /// </summary>
        public void faitArgument()
        {
            Param1 = "";
            Param3 = "";
            if (typeEnvoi != 0)
            {
                Param1 = basicParametersClass.addArgument(Param1, 1, typeEnvoi.ToString());
            }
            if (typeMessage != 0)
            {
                Param1 = basicParametersClass.addArgument(Param1, 2, typeMessage.ToString());
            }
            if (idTemplate != 0)
            {
                Param1 = basicParametersClass.addArgument(Param1, 3, idTemplate.ToString());
            }
            if (idImage != 0)
            {
                Param1 = basicParametersClass.addArgument(Param1, 4, idImage.ToString());
            }
            if (idTemplate2 != 0)
            {
                Param1 = basicParametersClass.addArgument(Param1, 5, idTemplate2.ToString());
            }
            if (idImage2 != 0)
            {
                Param1 = basicParametersClass.addArgument(Param1, 6, idImage2.ToString());
            }
            if (titre2 != "")
            {
                Param1 = basicParametersClass.addArgument(Param1, 7, titre2);
            }
            if (texte2 != "")
            {
                Param1 = basicParametersClass.addArgument(Param1, 8, texte2);
            }
            // A null or empty sessionIDs leaves Param3 as "", which putArgument turns back into
            // null.
            if (sessionIDs != null && sessionIDs.Count > 0)
            {
                for (int i = 0; i < sessionIDs.Count; i++)
                {
                    if (Param3 == "")
                    {
                        Param3 = sessionIDs[i].ToString();
                    }
                    else
                    {
                        Param3 = Param3 + "," + sessionIDs[i].ToString();
                    }
                }
            }
        }

        int IComparable.CompareTo(object obj)
        {
            TELREVEXMessageItem r = (TELREVEXMessageItem)obj;
            return String.Compare(name, r.name);
        }
    }


    /// <summary>
    /// A licence line whose Param1 packs a start date, an end date and a count in slots 1 to 3.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXLicenceItem : basicParametersClass, IComparable
    {
        public int compteur;
        public int level;

        public String name = "";
        public string Param1 = "";
        public string Param2 = "";
        public string Param3 = "";
        [XmlIgnore]
        public DateTime dtStart;
        [XmlIgnore]
        public DateTime dtEnd;
        [XmlIgnore]
        public int nbreDiffs = 0;

        /// <summary>
        /// The dates must be exactly "yyyy-MM-dd". ParseExact throws FormatException for any other
        /// shape, and int.Parse does the same for a non-numeric slot 3.
        /// </summary>
        public void putArgument()
        {
            dtStart = new DateTime(1900, 1, 1);
            dtEnd = new DateTime(1900, 1, 1);
            nbreDiffs = 0;
            if (Param1 != null && Param1 != "")
            {
                string store = basicParametersClass.getArgument(Param1, 1);   // argument1
                // An explicit fr-FR culture is used both here and in faitArgument, so parsing and
                // formatting always go through the same culture rather than the thread culture.
                System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("fr-FR");

                if (store != "")
                {
                    dtStart = DateTime.ParseExact(store, "yyyy-MM-dd", culture);                    
                }
                store = basicParametersClass.getArgument(Param1, 2);
                if (store != "")
                {
                    dtEnd = DateTime.ParseExact(store, "yyyy-MM-dd", culture);
                }
                store = basicParametersClass.getArgument(Param1, 3);
                if (store != "")
                {
                    nbreDiffs = (int.Parse(store));
                }
            }
        }

        /// <summary>
        /// Unlike the other packers, it always writes both dates, even the sentinel. After a round
        /// trip, slots 1 and 2 are never absent, and only nbreDiffs is left out when it is 0.
        /// </summary>
        public void faitArgument()
        {
            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("fr-FR");
            Param1 = "";
            string store = dtStart.ToString("yyyy-MM-dd", culture);
            Param1 = basicParametersClass.addArgument(Param1, 1, store);
            store = dtEnd.ToString("yyyy-MM-dd", culture);
            Param1 = basicParametersClass.addArgument(Param1, 2, store);
            if (nbreDiffs != 0)
            {
                Param1 = basicParametersClass.addArgument(Param1, 3, nbreDiffs.ToString());
            }
        }

        int IComparable.CompareTo(object obj)
        {
            TELREVEXLicenceItem r = (TELREVEXLicenceItem)obj;
            return String.Compare(name, r.name);
        }
    }

    /// <summary>
    /// Access class to the licence
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXLicence : basicParametersClass
    {
        public int company_ID;
        public int level;

        /// <summary>
        /// Unpacks every licence line in ldi. An exception from a line's date or int parsing stops
        /// the loop at that line.
        /// </summary>
        public void putArgument()
        {
            if (ldi.Count > 0)
            {
                for (int i = 0; i < ldi.Count; i++)
                {
                    ldi[i].putArgument();
                }
            }
        }

        public void faitArgument()
        {
        }
        /// <summary>
        /// Licence lines. They are declared after the methods, but they are ordinary fields and are
        /// serialized with the licence.
        /// </summary>
        public List<TELREVEXLicenceItem> ldi = new List<TELREVEXLicenceItem>();
        public List<TELREVEXLicenceItem> ldiD = new List<TELREVEXLicenceItem>();
    }

    /// <summary>
    /// Access class to the message
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXMessage : basicParametersClass, System.IComparable
    {
        /// <summary>
        /// A message holder with its items. Its own Param1 packs ten slots: the eight message slots
        /// plus recurrence and job description. Param3 holds session ids as in TELREVEXMessageItem.
        /// </summary>
        public int compteur;
        public int company_ID;
        public int level;
        public int dirType;

        [XmlIgnore]
        public int typeEnvoi = 0;
        [XmlIgnore]
        public int typeMessage = 0;
        [XmlIgnore]
        public int idTemplate = 0;
        [XmlIgnore]
        public int idImage = 0;
        [XmlIgnore]
        public int idTemplate2 = 0;
        [XmlIgnore]
        public int idImage2 = 0;
        [XmlIgnore]
        public String titre2;
        [XmlIgnore]
        public String texte2;
        /// <summary>
        /// recurrence and jobDescription come from slots 9 and 10. putArgument copies them into
        /// oldRecurrence and oldJobDescription, and faitArgument writes only the current values.
        /// </summary>
        [XmlIgnore]
        public int recurrence = 0;
        [XmlIgnore]
        public int oldRecurrence = 0;
        [XmlIgnore]
        public ScheduledJobs job;
        [XmlIgnore]
        public bool IsExpanded;
        [XmlIgnore]
        public bool IsSelected;

        [XmlIgnore]
        public List<int> sessionIDs;

        public String name = "";
        public string Bdds = "";
        public string Param1 = "";
        public string Param2 = "";
        public string Param3 = "";
        public string Param4 = "";
        public string Param5 = "";

        public List<TELREVEXMessageItem> ldi = new List<TELREVEXMessageItem>();
        public List<TELREVEXMessageItem> ldiD = new List<TELREVEXMessageItem>();
        //set the name of the job
        [XmlIgnore]
        public String jobDescription = "";
        [XmlIgnore]
        public String oldJobDescription = "";

        /// <summary>
        /// Resets all unpacked fields, including the old copies, and then reads Param1 and Param3.
        /// It then unpacks every item in ldi, so one call prepares the whole message tree.
        /// </summary>
        public void putArgument()
        {
            typeEnvoi = 0;
            typeMessage = 0;
            sessionIDs = null;
            idTemplate = 0;
            idImage = 0;
            idTemplate2 = 0;
            idImage2 = 0;
            titre2 = "";
            texte2 = "";
            recurrence = 0;
            oldRecurrence = 0;
            jobDescription = "";
            oldJobDescription = "";
            if (Param1 != null && Param1 != "")
            {
                string store = basicParametersClass.getArgument(Param1, 1);   // argument1
                if (store != "")
                {
                    typeEnvoi = (int.Parse(store));
                }
                store = basicParametersClass.getArgument(Param1, 2);   // argument2
                if (store != "")
                {
                    typeMessage = (int.Parse(store));
                }
                store = basicParametersClass.getArgument(Param1, 3);   // argument3
                if (store != "")
                {
                    idTemplate = (int.Parse(store));
                }
                store = basicParametersClass.getArgument(Param1, 4);   // argument4
                if (store != "")
                {
                    idImage = (int.Parse(store));
                }
                store = basicParametersClass.getArgument(Param1, 5);   // argument5
                if (store != "")
                {
                    idTemplate2 = (int.Parse(store));
                }
                store = basicParametersClass.getArgument(Param1, 6);   // argument6
                if (store != "")
                {
                    idImage2 = (int.Parse(store));
                }
                titre2 = basicParametersClass.getArgument(Param1, 7);   // argument7
                texte2 = basicParametersClass.getArgument(Param1, 8);   // argument8
                store = basicParametersClass.getArgument(Param1, 9);   // argument9
                if (store != "")
                {
                    recurrence = (int.Parse(store));
                    // oldRecurrence is set only when slot 9 is present. Otherwise both values stay
                    // 0 from the reset above.
                    oldRecurrence = recurrence;
                }
                jobDescription = basicParametersClass.getArgument(Param1, 10);   // argument10
                // Assigned even when slot 10 is empty, so both descriptions start out equal after
                // every putArgument.
                oldJobDescription = jobDescription;
            }
            if (Param3 != null && Param3 != "")
            {
                sessionIDs = Param3.Split(',').Select(int.Parse).ToList();
            }
            // Runs after this message's own fields, so a parse failure in Param1 or Param3 throws
            // before any item is unpacked.
            if (ldi.Count > 0)
            {
                for (int i = 0; i < ldi.Count; i++)
                {
                    ldi[i].putArgument();
                }
            }
        }

        /// <summary>
        /// Packs this message's own fields only. Its items in ldi are not repacked here and need
        /// their own faitArgument calls.
        /// </summary>
        public void faitArgument()
        {
            Param1 = "";
            Param3 = "";
            if (typeEnvoi != 0)            
            {
                Param1 = basicParametersClass.addArgument(Param1, 1, typeEnvoi.ToString());
            }
            if (typeMessage != 0)
            {
                Param1 = basicParametersClass.addArgument(Param1, 2, typeMessage.ToString());
            }
            if (idTemplate != 0)
            {
                Param1 = basicParametersClass.addArgument(Param1, 3, idTemplate.ToString());
            }
            if (idImage != 0)
            {
                Param1 = basicParametersClass.addArgument(Param1, 4, idImage.ToString());
            }
            if (idTemplate2 != 0)
            {
                Param1 = basicParametersClass.addArgument(Param1, 5, idTemplate2.ToString());
            }
            if (idImage2 != 0)
            {
                Param1 = basicParametersClass.addArgument(Param1, 6, idImage2.ToString());
            }
            if (titre2 != "")
            {
                Param1 = basicParametersClass.addArgument(Param1, 7, titre2);
            }
            if (texte2 != "")
            {
                Param1 = basicParametersClass.addArgument(Param1, 8, texte2);
            }
            // A recurrence of 0 and an empty job description are left out, so putArgument reads
            // them back as 0 and "".
            if (recurrence != 0)
            {
                Param1 = basicParametersClass.addArgument(Param1, 9, recurrence.ToString());
            }
            if (jobDescription != "")
            {
                Param1 = basicParametersClass.addArgument(Param1, 10, jobDescription);
            }
            if (sessionIDs != null && sessionIDs.Count > 0)
            {
                for (int i = 0; i < sessionIDs.Count; i++)
                {
                    if (Param3 == "")
                    {
                        Param3 = sessionIDs[i].ToString();
                    }
                    else
                    {
                        Param3 = Param3 + "," + sessionIDs[i].ToString();
                    }
                }
            }
        }

        /// <summary>
        /// The new message copies only company_ID and Bdds. Every other field, the items and the
        /// job keep their defaults.
        /// </summary>
        public TELREVEXMessage copyApplication()
        {
            TELREVEXMessage d = new TELREVEXMessage();
            d.company_ID = company_ID;
            d.Bdds = Bdds;
            return d;
        }

        int System.IComparable.CompareTo(object obj)
        {
            TELREVEXMessage r = (TELREVEXMessage)obj;
            return String.Compare(name, r.name);
        }
    }

    /// <summary>
    /// A bare counter-and-name pair with no logic.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class DashboardElement
    {
        public int compteur;
        public string name = "";
    }

    /// <summary>
    /// A language entry stored as plain serialized fields.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXLangue
    {
        public int compteur;
        public int Default;
        public int order;
        public string name = "";
        public string extension = "";
        public string filename = "";
    }

    /// <summary>
    /// Holds language entries in two lists with no logic of their own.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class HeadTELREVEXLangue
    {
        public List<TELREVEXLangue> ldi = new List<TELREVEXLangue>();
        public List<TELREVEXLangue> ldiD = new List<TELREVEXLangue>();
    }

    /// <summary>
    /// A user group with a fixed array of 40 rights flags. The WPF-suffixed properties read and
    /// write the same public fields and are XmlIgnore, so each value is serialized only once.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXUserGroup
    {
        public Int32 Compteur;
        public String Name;
        public String description;
        public Int32 log;
        [XmlIgnore]
        public Int32 CompteurWPF { get { return Compteur; } set { Compteur = value; } }
        [XmlIgnore]
        public String NameWPF { get { return Name; } set { Name = value; } }
        [XmlIgnore]
        public String descriptionWPF { get { return description; } set { description = value; } }
        [XmlIgnore]
        public Int32 logWPF { get { return log; } set { log = value; } }
        /// <summary>
        /// Forty slots indexed 0 to 39. An index outside that range throws
        /// IndexOutOfRangeException.
        /// </summary>
        public bool[] Rights = new bool[40];

        public TELREVEXUserGroup()
        {
            Compteur = 0;
            Name = "";
            description = "";
            log = 0;
            for (int i = 0; i < 40; i++)
            {
                Rights[i] = false;
            }
        }
    }

    /// <summary>
    /// A named custom profile. The profile content is the Profile string, and its name is exposed
    /// through NameWPF.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXUserProfilePersonalise
    {
        public Int32 Compteur;
        /// <summary>
        /// NameWPF reads and writes ProfileName and is not serialized itself.
        /// </summary>
        [XmlIgnore]
        public String NameWPF { get { return ProfileName; } set { ProfileName = value; } }
        public String Profile = "";
        public String ProfileName = "";
    }

    /// <summary>
    /// LAcces class for the license
    /// </summary>

    [System.Reflection.Obfuscation(Exclude = true)]
    public class SLicense
    {
        /// <summary>
        /// A licence record. The WPF properties are XmlIgnore views over the serialized fields.
        /// </summary>
        public Int32 compteur;
        public string Company = "";
        public string key1 = "";
        public string key2 = "";
        public string URL = "";
        public string LastConnexion = "";
        public Int32 Problem;
        [XmlIgnore]
        public String InfoWPF { get { return Company + "   " + Problem + "  " + key1; } set { } }
        [XmlIgnore]
        public String CompanyWPF { get { return Company; } set { Company = value; } }
        [XmlIgnore]
        public String key1WPF { get { return key1; } set { key1 = value; } }
        [XmlIgnore]
        public String key2WPF { get { return key2; } set { key2 = value; } }
        public SLicense()
        {
        }
    }

    /// <summary>
    /// Define the fixed length of a field on the web system
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property)]
	public class FieldFixedLengthAttribute : System.Attribute
    {
        /// <summary>
        /// Fixed field length carried by the attribute. The attribute can be placed only on
        /// properties.
        /// </summary>
        public int Length { get; set; }
    }

    /// <summary>
    /// Specific structure to store the user options.
    /// This structure must be the same between the client and the server side else there will be a problem
    /// with the data
    /// </summary>

    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXUserOptions
    {
        /// <summary>
        /// Fixed to 30 by the constructor. The arrays are sized from it only at construction, so
        /// changing it afterwards does not resize bufVX or bufSX.
        /// </summary>
        public int optionsNumber { get; set; }
        public int[] bufVX;
        public string[] bufSX;
        public string bufMemo1;
        public string bufMemo2;

        /// <summary>
        /// Starts with 30 empty strings and 30 zeros, so every slot is readable without null
        /// checks.
        /// </summary>
        public TELREVEXUserOptions()
        {
            optionsNumber = 30;
            bufSX = new string[optionsNumber];
            bufVX = new int[optionsNumber];
            for (int i = 0; i < optionsNumber; i++)
            {
                bufSX[i] = "";
                bufVX[i] = 0;
            }
            bufMemo1 = "";
            bufMemo2 = "";
        }
    }

    /// <summary>
    /// Class for the history
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class ScheduleUndo
    {
        /// <summary>
        /// The listS array below is allocated with the literal 50, so max_undo must stay equal to
        /// that size, or the shifting in addUndo will index past the array.
        /// </summary>
        int max_undo = 50;                  // constant bounding history management allocation. 
        private List<Schedule>[] listS = new List<Schedule>[50];

        /// <summary>
        /// Copy made once in the constructor. compareOriginal checks against it to tell whether the
        /// schedules changed at all.
        /// </summary>
        public List<Schedule> listO;        // Original state of the schedules before modification
        /// <summary>
        /// Kind and target of the last recorded edit. addUndo uses them to merge consecutive edits
        /// of the same kind on the same element.
        /// </summary>
        private int last_type;
        private SElement last_SElement;

        /// <summary>
        /// num_undo counts the snapshots stored in listS, from 0 to 50, and cur_undo is the
        /// position the undo cursor points past. Both are public and changed only by addUndo,
        /// clickUndo and clickRedo.
        /// </summary>
        public int cur_undo;
        public int num_undo;

        private masterTELREVEXClass TELREVEX;

        /// <summary>
        /// Keeps its own copy of s as the original and stores it as the first snapshot, so
        /// afterwards num_undo and cur_undo are both 1.
        /// </summary>
        public ScheduleUndo(masterTELREVEXClass TELREVEX1, List<Schedule> s)
        {
            TELREVEX = TELREVEX1;
            listO = copySchedules(s);
            addUndo(s, 0, null);
        }

        /// <summary>
        /// Compare 2 schedules state
        /// Return true if they differ
        /// </summary>
        public bool compareOriginal(List<Schedule> s)
        {
            // Differences are checked in order: null versus non-null lists, different counts, null
            // versus non-null entries at the same index, and then Schedule.compare on each
            // non-null pair. The first difference returns true.
            bool b = false;
            if (s == null && listO != null)
            {
                return true;
            }
            if (s != null && listO == null)
            {
                return true;
            }
            if (s != null && listO != null)
            {
                if (s.Count != listO.Count)
                {
                    return true;
                }
                // Entries that are null in both lists are skipped. A non-null entry is compared
                // with Schedule.compare against its counterpart in listO.
                for (int i = 0; i < s.Count; i++)
                {
                    if (s[i] == null && listO[i] != null)
                    {
                        return true;
                    }
                    if (s[i] != null && listO[i] == null)
                    {
                        return true;
                    }
                    if (s[i] != null)
                    {
                        if (!s[i].compare(listO[i]))
                        {
                            return true;
                        }
                    }
                }
            }
            //---------------------------------------------------------
            // verification si on a des lignes sélectionnées et pas de valeur
            //---------------------------------------------------------
            if (!b)
            {
                // Even when nothing differs from the original, the result is true if any schedule
                // has no sel entries while CompteurS is non-zero and STypeTrouve is 0.
                if (s != null)
                {
                    if (s.Count > 0)
                    {
                        for (int i = 0; i < s.Count; i++)
                        {
                            Schedule s1 = s[i];
                            if (s1 != null)
                            {
                                if ((s1.sel == null) || (s1.sel.Count <= 0))
                                {
                                    if ((s1.CompteurS != 0) && (s1.STypeTrouve == 0))
                                    {
                                        b = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return b;
        }

        /// <summary>
        /// Clone the schedule object
        /// </summary>
        public List<Schedule> copySchedules(List<Schedule> s)
        {
            // Copies by serializing s to a string and deserializing it into a new list through the
            // shared masterTELREVEXClass instance. The history then holds values separate from the
            // caller's live list.
            string store = TELREVEX.SerializeObject(s);
            List<Schedule> lc = new List<Schedule>();
            lc = (List<Schedule>)TELREVEX.DeserializeObjectString(store, lc);
            return lc;
        }

        /// <summary>
        /// Add an element to the modification history
        /// Detect the modification of schedule which will not alter what is on the screen of the client
        /// </summary>
        public void addUndo(List<Schedule> s, int type, SElement se)
        {
            // Type 0 always records a snapshot and clears the merge state. Types 1 and 2 record
            // only when the kind or the element differs from the previous call.
            switch (type)
            {
                case (0):       // Initialisation 
                    {
                        last_type = 0;
                        last_SElement = null;
                        break;
                    }
                case (1):
                    {
                        // Example: two calls in a row with type 1 and the same SElement reference
                        // store only one snapshot. A call with type 2, or with another element, in
                        // between breaks the run.
                        if ((last_type == 1) && (se == last_SElement))
                        {
                            return;
                        }
                        last_type = 1;
                        last_SElement = se;
                        break;
                    }
                case (2):
                    {
                        if ((last_type == 2) && (se == last_SElement))
                        {
                            return;
                        }
                        last_type = 2;
                        last_SElement = se;
                        break;
                    }
            }
            // When the history is full, the oldest snapshot at index 0 is dropped, the others move
            // down one place, and the new copy goes in index 49, so num_undo stays 50.
            if (num_undo >= max_undo)
            {
                for (int i = 1; i < max_undo; i++)
                {
                    listS[i - 1] = listS[i];
                }
                listS[max_undo - 1] = copySchedules(s);
                num_undo = max_undo;
            }
            else
            {
                // New snapshots are appended after num_undo, not after cur_undo, so snapshots past
                // the cursor from earlier undos stay in the list.
                num_undo++;
                listS[num_undo - 1] = copySchedules(s);
            }
            // Every stored snapshot moves the cursor to the end of the history.
            this.cur_undo = num_undo;
        }

        /// <summary>
        /// Click on the back arrow
        /// A back to reapply the previous state of schedule history 
        /// </summary>
        public List<Schedule> clickUndo(List<Schedule> s)
        {
            // Returns null when cur_undo is 0. Otherwise it returns a fresh copy of a stored
            // snapshot, and the caller can change it without touching the history.
            List<Schedule> le = null;
            //detect if a modification has been stored
            if (cur_undo > 0)
            {
                // At the end of a history that is not full, the live state s is stored first.
                // Example: with snapshots A and B stored (num 2, cur 2), s is added as index 2
                // (num 3, cur 3), cur drops back to 2 and then to 1, and the copy of B is
                // returned.
                if ((cur_undo == num_undo) && (num_undo != max_undo))
                {
                    //later detect if the schedules is different from the last state in the history
                    int cur_undo0 = cur_undo;
                    addUndo(s, 0, null);
                    if (cur_undo0 != cur_undo)
                    {
                        cur_undo--;
                    }
                }
                else
                {
                    // At the end of a full history, s is stored as index 49 after the shift.
                    // cur_undo goes from 50 to 49, and the copy at index 49 is returned.
                    if ((cur_undo == num_undo) && (num_undo == max_undo))
                    {
                        addUndo(s, 0, null);
                    }
                }
                // When the cursor is already inside the history, from an earlier undo, this is the
                // only step, and it returns the snapshot just before the cursor.
                cur_undo--;
                le = copySchedules(listS[cur_undo]);
            }
            return le;
        }

        /// <summary>
        /// Click on the Redo arrow.
        /// </summary>
        /// <returns> </returns>
        public List<Schedule> clickRedo()
        {
            // Moves forward only while another snapshot exists after the cursor. Example: after
            // the undo above (num 3, cur 1), redo moves cur to 2 and returns the copy of the live
            // state that the undo stored. Otherwise it returns null.
            List<Schedule> le = null;
            if (cur_undo < (num_undo - 1))
            {
                cur_undo++;
                le = copySchedules(listS[cur_undo]);
            }
            return le;
        }

    }

    /// <summary>
    /// Class for the history
    /// </summary>
	[System.Reflection.Obfuscation(Exclude=true)]
	public class ScheduleGroupsUndo
	{
        /// <summary>
        /// listS is allocated with the literal 50 and must match max_undo for the shifting below to
        /// stay in range.
        /// </summary>
        int max_undo = 50;                  // constant bounding history management allocation. 
		private ScheduleGroups[] listS = new ScheduleGroups[50];
		private masterTELREVEXClass TELREVEX;

        public int cur_undo;
        public int num_undo;

		/// <summary>
		/// Stores the initial groups as the first snapshot, so num_undo and cur_undo both start at
		/// 1.
		/// </summary>
		public ScheduleGroupsUndo(masterTELREVEXClass TELREVEX1, ScheduleGroups s)
        {
            TELREVEX = TELREVEX1;
            // 
            // créer un nouvel element d'historique
            //
            addUndo(s);            
		}

        /// <summary>
		/// Clone the schedule object
		/// </summary>
		public ScheduleGroups copyScheduleGroups(ScheduleGroups s, String str)
        {
            // A given string is deserialized directly. With null, the groups are serialized first
            // through the shared instance.
            if (str == null)
            {
                str = TELREVEX.SerializeObject(s);
            }
            ScheduleGroups lc = new ScheduleGroups();
            lc = (ScheduleGroups)TELREVEX.DeserializeObjectString(str, lc);
            return lc;
        }

        /// <summary>
		/// Add an element to the modification history
		/// Detect the modification of schedule which will not alter what is on the screen of the client
		/// </summary>
		public void addUndo(ScheduleGroups s)
        {
            // s1 stays null, so each stored snapshot is a fresh serialization of s.
            string s1 = null;
            if (num_undo > 0)
            {
                if (s != null)
                {
                    // Skips storing when s equals the newest snapshot according to
                    // ScheduleGroups.compare, so repeated calls with an unchanged state add
                    // nothing.
                    if (s.compare(listS[num_undo - 1]))
                    {
                        return;
                    }
                }
            }
            // The same shifting as in ScheduleUndo: a full history drops index 0 and stores the
            // new copy at index 49.
            if (num_undo >= max_undo)
            {
                for (int i = 1; i < max_undo; i++)
                {
                    listS[i - 1] = listS[i];
                }
                listS[max_undo - 1] = copyScheduleGroups(s,s1);
                num_undo = max_undo;
            }
            else
            {
                num_undo++;
                listS[num_undo - 1] = copyScheduleGroups(s,s1);
            }
            this.cur_undo = num_undo;
        }

        /// <summary>
		/// Click on the back arrow
		/// A back to reapply the previous state of schedule history 
		/// </summary>
		public ScheduleGroups clickUndo(ScheduleGroups s)
        {
            // Returns null when there is nothing to undo. Otherwise it returns a copy, so the
            // snapshots are never handed out directly.
            ScheduleGroups le = null;
            //detect if a modification has been stored
            if (cur_undo > 0)
            {
                // Example: with A and B stored (num 2, cur 2), a live state equal to B is not
                // stored, cur stays 2, drops to 1, and A is returned. A live state C that differs
                // is stored (num 3, cur 3), cur goes back to 2 and then to 1, and B is returned.
                if ((cur_undo == num_undo) && (num_undo != max_undo))
                {
                    //later detect if the schedules is different from the last state in the history
                    int cur_undo0 = cur_undo;
                    addUndo(s);
                    if (cur_undo0 != cur_undo)
                    {
                        cur_undo--;
                    }
                }
                else
                {
                    if ((cur_undo == num_undo) && (num_undo == max_undo))
                    {
                        addUndo(s);
                    }
                }
                // Steps the cursor back one place and copies that snapshot. Passing null makes
                // copyScheduleGroups serialize the stored groups afresh.
                cur_undo--;
                le = copyScheduleGroups(listS[cur_undo],null);
            }
            return le;
        }

        /// <summary>
        /// Click on the Redo arrow.
        /// </summary>
        /// <returns> </returns>
        public ScheduleGroups clickRedo()
        {
            // Example: after undoing from state C (num 3, cur 1), redo moves cur to 2 and returns
            // C. A second redo returns null, because cur would have to reach num_undo.
            ScheduleGroups le = null;
            if (cur_undo < (num_undo - 1))
            {
                cur_undo++;
                le = copyScheduleGroups(listS[cur_undo],null);
            }
            return le;
        }
    }
}
