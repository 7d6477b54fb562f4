/*
 * Reads technical metadata from media files with the MediaInfo library, and writes edits to the
 * field, list-definition and list-item tables of a local database through OLE DB; it also reads
 * categories from SQL Server CE. Each of the three MediaInfo readers opens a MediaInfo instance
 * and checks that the DLL answers the version option. Two of them then choose an image reading or
 * a video/audio reading from the file extension, and every reader closes the instance when done.
 * The save entry points pick a store from TELREVEX.typeDB; the OLE DB path opens one connection
 * and passes it by ref to the per-record effectueModifs methods, which switch on Action 0 update,
 * 1 insert, 2 delete. Inserts read @@Identity on that same connection right after the insert, so
 * an insert and its identity query must share one open connection. Failures are copied into the
 * shared error field and usually logged through TELREVEX.AjouteDebug.
 */
using System;
using System.Data.SqlServerCe;
using System.Data.OleDb;
using System.Data;
using System.Collections.Generic;
using MediaInfoLib;
using System.Text;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        /// <summary>
        /// Appends metadata entries for the file at name to idr._lidInfo in a fixed order: first a
        /// general group, then either an image group or a video group followed by an audio group.
        /// Each group opens with an entry that has an empty value and 10 as its last argument. The
        /// entries after it carry a field read from stream 0 of the given kind, with 0 as last
        /// argument. Nothing is removed from the list first, so calling twice appends twice. An
        /// exception is logged and swallowed, and any entries already added stay in the list.
        /// </summary>
        public void chargeIDInfosFile(IDRens idr, string name)
        {
            try
            {
                MediaInfo MI = new MediaInfoLib.MediaInfo();
                // An empty reply to the version option is treated as an incompatible DLL, and then
                // no entry is added at all.
                if (MI.Option("Info_Version", "0.7.0.0;MediaInfoDLL_Example_CS;0.7.0.0").Length == 0)
                {
                    TELREVEX.AjouteDebug("MediaInfo.Dll: this version of the DLL is not compatible");
                }
                else
                {
                    // Image detection compares the text after the last dot, ignoring case, with
                    // the list below. "Photo.JPG" gives "JPG", which matches "jpg". A name with no
                    // dot keeps fileImage false and takes the video/audio branch. Because the last
                    // dot of the whole path is used, "C:\my.dir\file" yields "dir\file", which
                    // matches nothing.
                    bool fileImage = false;
                    int p = name.LastIndexOf('.');
                    if (p != -1)
                    {
                        string ext = name.Substring(p + 1);
                        List<string> imageFilTypes = new List<string>();
                        imageFilTypes.Add("tga");
                        imageFilTypes.Add("cr2");
                        imageFilTypes.Add("tif");
                        imageFilTypes.Add("jpeg");
                        imageFilTypes.Add("jpg");
                        imageFilTypes.Add("png");
                        imageFilTypes.Add("bmp");
                        imageFilTypes.Add("doc");
                        imageFilTypes.Add("docx");
                        imageFilTypes.Add("txt");
                        imageFilTypes.Add("pdf");
                        imageFilTypes.Add("psd");
                        imageFilTypes.Add("gif");
                        imageFilTypes.Add("tiff");
                        imageFilTypes.Add("swf");
                        imageFilTypes.Add("fla");
                        imageFilTypes.Add("xls");
                        imageFilTypes.Add("xlsx");
                        imageFilTypes.Add("xlsm");
                        imageFilTypes.Add("xlsmx");
                        imageFilTypes.Add("indd");
                        imageFilTypes.Add("eps");
                        imageFilTypes.Add("ai");
                        imageFilTypes.Add("exe");
                        imageFilTypes.Add("dmg");
                        imageFilTypes.Add("aep");
                        imageFilTypes.Add("prproj");
                        imageFilTypes.Add("etc");
                        for (int i = 0; i < imageFilTypes.Count; i++)
                        {
                            if (ext.Equals(imageFilTypes[i], StringComparison.InvariantCultureIgnoreCase))
                            {
                                fileImage = true;
                                break;
                            }
                        }
                    }
                    // GetShortPathName is the Win32 call that writes the 8.3 short form of name
                    // into a 255-character buffer; MediaInfo is opened on that short form, not on
                    // name itself.
                    StringBuilder shortPath = new StringBuilder(255);
                    GetShortPathName(name, shortPath, shortPath.Capacity);
                    string tempName = shortPath.ToString();

                    MI.Open(tempName);
                    // Opens the general group; the full, unshortened name is stored next, and the
                    // entries after it come from the General stream.
                    idr._lidInfo.Add(IDInfosFileElt("383", "", 10));
                    idr._lidInfo.Add(IDInfosFileElt("155", name, 0));
                    idr._lidInfo.Add(IDInfosFileElt("344", MI.Get(StreamKind.General, 0, 81), 0));
                    idr._lidInfo.Add(IDInfosFileElt("345", MI.Get(StreamKind.General, 0, 114), 0));
                    idr._lidInfo.Add(IDInfosFileElt("346", MI.Get(StreamKind.General, 0, 115), 0));
                    idr._lidInfo.Add(IDInfosFileElt("347", MI.Get(StreamKind.General, 0, 259), 0));
                    idr._lidInfo.Add(IDInfosFileElt("348", MI.Get(StreamKind.General, 0, 147), 0));
                    idr._lidInfo.Add(IDInfosFileElt("349", MI.Get(StreamKind.General, 0, 200), 0));
                    idr._lidInfo.Add(IDInfosFileElt("350", MI.Get(StreamKind.General, 0, 186), 0));
                    idr._lidInfo.Add(IDInfosFileElt("351", MI.Get(StreamKind.General, 0, 168), 0));
                    idr._lidInfo.Add(IDInfosFileElt("352", MI.Get(StreamKind.General, 0, 183), 0));
                    idr._lidInfo.Add(IDInfosFileElt("353", MI.Get(StreamKind.General, 0, 152), 0));
                    idr._lidInfo.Add(IDInfosFileElt("354", MI.Get(StreamKind.General, 0, 157), 0));
                    idr._lidInfo.Add(IDInfosFileElt("355", MI.Get(StreamKind.General, 0, 231), 0));
                    idr._lidInfo.Add(IDInfosFileElt("356", MI.Get(StreamKind.General, 0, 179), 0));
                    idr._lidInfo.Add(IDInfosFileElt("357", MI.Get(StreamKind.General, 0, 201), 0));
                    idr._lidInfo.Add(IDInfosFileElt("358", MI.Get(StreamKind.General, 0, 206), 0));
                    idr._lidInfo.Add(IDInfosFileElt("359", MI.Get(StreamKind.General, 0, 208), 0));
                    idr._lidInfo.Add(IDInfosFileElt("380", MI.Get(StreamKind.General, 0, 76), 0));
                    idr._lidInfo.Add(IDInfosFileElt("360", MI.Get(StreamKind.General, 0, 47), 0));
                    idr._lidInfo.Add(IDInfosFileElt("361", MI.Get(StreamKind.General, 0, 85), 0));
                    idr._lidInfo.Add(IDInfosFileElt("362", MI.Get(StreamKind.General, 0, 87), 0));
                    idr._lidInfo.Add(IDInfosFileElt("363", MI.Get(StreamKind.General, 0, 93), 0));
                    // Keys are not unique across groups: 344 appears in the general, video and
                    // audio groups, and 364, 365 and 368 occur in both the image and the video
                    // branch, so a key alone does not identify one entry in _lidInfo.
                    if (fileImage)
                    {
                        idr._lidInfo.Add(IDInfosFileElt("862", "", 10));
                        idr._lidInfo.Add(IDInfosFileElt("386", MI.Get(StreamKind.Image, 0, 13), 0));
                        idr._lidInfo.Add(IDInfosFileElt("364", MI.Get(StreamKind.Image, 0, 33), 0));
                        idr._lidInfo.Add(IDInfosFileElt("365", MI.Get(StreamKind.Image, 0, 35), 0));
                        idr._lidInfo.Add(IDInfosFileElt("368", MI.Get(StreamKind.Image, 0, 39), 0));
                    }
                    else
                    {
                        idr._lidInfo.Add(IDInfosFileElt("382", "", 10));
                        idr._lidInfo.Add(IDInfosFileElt("344", MI.Get(StreamKind.Video, 0, 68), 0));
                        idr._lidInfo.Add(IDInfosFileElt("364", MI.Get(StreamKind.Video, 0, 85), 0));
                        idr._lidInfo.Add(IDInfosFileElt("365", MI.Get(StreamKind.Video, 0, 89), 0));
                        idr._lidInfo.Add(IDInfosFileElt("366", MI.Get(StreamKind.Video, 0, 98), 0));
                        idr._lidInfo.Add(IDInfosFileElt("367", MI.Get(StreamKind.Video, 0, 78), 0));
                        idr._lidInfo.Add(IDInfosFileElt("368", MI.Get(StreamKind.Video, 0, 125), 0));
                        idr._lidInfo.Add(IDInfosFileElt("369", MI.Get(StreamKind.Video, 0, 108), 0));
                        idr._lidInfo.Add(IDInfosFileElt("370", MI.Get(StreamKind.Video, 0, 42), 0));
                        idr._lidInfo.Add(IDInfosFileElt("371", MI.Get(StreamKind.Video, 0, 12), 0));
                        idr._lidInfo.Add(IDInfosFileElt("372", MI.Get(StreamKind.Video, 0, 75), 0));
                        idr._lidInfo.Add(IDInfosFileElt("373", MI.Get(StreamKind.Video, 0, 148), 0));

                        // The audio group is appended right after the video group in the same list
                        // and is read from the first audio stream.
                        idr._lidInfo.Add(IDInfosFileElt("381", "", 10));
                        idr._lidInfo.Add(IDInfosFileElt("344", MI.Get(StreamKind.Audio, 0, 61), 0));
                        idr._lidInfo.Add(IDInfosFileElt("360", MI.Get(StreamKind.Audio, 0, 12), 0));
                        idr._lidInfo.Add(IDInfosFileElt("374", MI.Get(StreamKind.Audio, 0, 18), 0));
                        idr._lidInfo.Add(IDInfosFileElt("370", MI.Get(StreamKind.Audio, 0, 37), 0));
                        idr._lidInfo.Add(IDInfosFileElt("375", MI.Get(StreamKind.Audio, 0, 63), 0));
                        idr._lidInfo.Add(IDInfosFileElt("376", MI.Get(StreamKind.Audio, 0, 65), 0));
                        idr._lidInfo.Add(IDInfosFileElt("377", MI.Get(StreamKind.Audio, 0, 72), 0));
                        idr._lidInfo.Add(IDInfosFileElt("378", MI.Get(StreamKind.Audio, 0, 77), 0));
                        idr._lidInfo.Add(IDInfosFileElt("379", MI.Get(StreamKind.Audio, 0, 81), 0));

                        idr._lidInfo.Add(IDInfosFileElt("373", MI.Get(StreamKind.Audio, 0, 110), 0));
                    }
                    MI.Close();
                }
            }
            catch (Exception e)
            {
                // The message goes into the error field that every method here writes, so a later
                // failure overwrites it.
                error = e.Message;
                TELREVEX.AjouteDebug("chargeIDInfosFile ERROR:" + error);
            }
        }


        /// <summary>
        /// Returns the pixel width and height of the first image stream for the image extensions,
        /// and of the first video stream otherwise. Both outputs start at 0 and keep that value
        /// when the DLL check fails or when reading throws. Because w is parsed before h, a bad
        /// height can leave w set and h at 0.
        /// </summary>
        public void getMediaInfoSize(String name, out int w, out int h)
        {
            w = 0;
            h = 0;
            try
            {

                MediaInfo MI = new MediaInfo();
                if (MI.Option("Info_Version", "0.7.0.0;MediaInfoDLL_Example_CS;0.7.0.0").Length == 0)
                {
                    TELREVEX.AjouteDebug("MediaInfo.Dll: this version of the DLL is not compatible");
                }
                else
                {
                    // Same extension test as chargeIDInfosFile, so any name sent to the image
                    // group there is measured from the Image stream here.
                    bool fileImage = false;
                    int p = name.LastIndexOf('.');
                    if (p != -1)
                    {
                        string ext = name.Substring(p + 1);
                        List<string> imageFilTypes = new List<string>();
                        imageFilTypes.Add("tga");
                        imageFilTypes.Add("cr2");
                        imageFilTypes.Add("tif");
                        imageFilTypes.Add("jpeg");
                        imageFilTypes.Add("jpg");
                        imageFilTypes.Add("png");
                        imageFilTypes.Add("bmp");
                        imageFilTypes.Add("doc");
                        imageFilTypes.Add("docx");
                        imageFilTypes.Add("txt");
                        imageFilTypes.Add("pdf");
                        imageFilTypes.Add("psd");
                        imageFilTypes.Add("gif");
                        imageFilTypes.Add("tiff");
                        imageFilTypes.Add("swf");
                        imageFilTypes.Add("fla");
                        imageFilTypes.Add("xls");
                        imageFilTypes.Add("xlsx");
                        imageFilTypes.Add("xlsm");
                        imageFilTypes.Add("xlsmx");
                        imageFilTypes.Add("indd");
                        imageFilTypes.Add("eps");
                        imageFilTypes.Add("ai");
                        imageFilTypes.Add("exe");
                        imageFilTypes.Add("dmg");
                        imageFilTypes.Add("aep");
                        imageFilTypes.Add("prproj");
                        imageFilTypes.Add("etc");
                        for (int i = 0; i < imageFilTypes.Count; i++)
                        {
                            if (ext.Equals(imageFilTypes[i], StringComparison.InvariantCultureIgnoreCase))
                            {
                                fileImage = true;
                                break;
                            }
                        }
                    }

                    StringBuilder shortPath = new StringBuilder(255);
                    GetShortPathName(name, shortPath, shortPath.Capacity);
                    string tempName = shortPath.ToString();

                    MI.Open(tempName);
                    String ws;
                    String hs;
                    ws = "";
                    hs = "";
                    if (fileImage)
                    {
                        ws = MI.Get(StreamKind.Image, 0, 32);
                        hs = MI.Get(StreamKind.Image, 0, 34);
                    }
                    else
                    {
                        ws = MI.Get(StreamKind.Video, 0, 86);
                        hs = MI.Get(StreamKind.Video, 0, 90);
                    }
                    // The MediaInfo text is reduced to digits before parsing: "1 920 pixels" loses
                    // "pixels" and then every space, giving "1920". An empty reading stays empty
                    // and makes int.Parse throw, which the outer catch turns into outputs of 0.
                    if (ws.Contains("pixels"))
                    {
                        ws = ws.Replace("pixels", "");
                    }
                    if (hs.Contains("pixels"))
                    {
                        hs = hs.Replace("pixels", "");
                    }
                    if (ws.Contains(" "))
                    {
                        ws = ws.Replace(" ", "");
                    }
                    if (hs.Contains(" "))
                    {
                        hs = hs.Replace(" ", "");
                    }
                    MI.Close();
                    // Parsing comes after Close, so a parse failure does not leave the instance
                    // open.
                    w = int.Parse(ws);
                    h = int.Parse(hs);

                }
            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("getMediaInfoSiz ERROR:" + error);
            }
        }

        /// <summary>
        /// Returns the duration in milliseconds of the first audio stream. It returns 0 when the
        /// DLL check fails, the field is empty or the text does not match the expected shape.
        /// Unlike the two methods above, it opens name directly, with no short-path conversion and
        /// no image test.
        /// </summary>
        public int getMediaInfoDuration(String name)
        {
            int durationOut = 0;
            try
            {
                MediaInfo MI = new MediaInfo();
                if (MI.Option("Info_Version", "0.7.0.0;MediaInfoDLL_Example_CS;0.7.0.0").Length == 0)
                {
                    TELREVEX.AjouteDebug("MediaInfo.Dll: this version of the DLL is not compatible");
                }
                else
                {
                    MI.Open(name);
                    String duration = MI.Get(StreamKind.Audio, 0, 61);

                    try // get la durée en ms a partir de hh:mm:ss.
                    {
                        int p;
                        int heure = 0;
                        int min = 0;
                        int sec = 0;
                        // Expects text shaped like "01:02:03.456": hours before the first colon,
                        // minutes before the second, seconds before the dot. That example gives
                        // 1*3600 + 2*60 + 3 = 3723 seconds, returned as 3723000 ms, and the
                        // fraction after the dot is dropped. Text lacking two colons and a later
                        // dot leaves durationOut at 0.
                        if (duration != "")
                        {
                            p = duration.IndexOf(':');
                            if (p != -1)
                            {
                                string heureS = duration.Substring(0, p);
                                duration = duration.Substring(p + 1);
                                heure = int.Parse(heureS);
                                p = duration.IndexOf(':');
                                if (p != -1)
                                {
                                    string minuteS = duration.Substring(0, p);
                                    duration = duration.Substring(p + 1);
                                    min = int.Parse(minuteS);
                                    p = duration.IndexOf('.');
                                    if (p != -1)
                                    {
                                        String secondeS = duration.Substring(0, p);
                                        duration = duration.Substring(p + 1);
                                        sec =int.Parse(secondeS );
                                        // durationOut is assigned only after all three parts have
                                        // parsed, so a FormatException in any part, swallowed by
                                        // the inner catch, still returns 0.
                                        durationOut = sec + (min*60) + (heure * 3600);
                                        durationOut = durationOut * 1000;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        ;
                    }



                    MI.Close();
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("chargeIDInfosFile ERROR:" + error);
            }
            return durationOut;
        }
    
        /// <summary>
        /// Applies one list-item change from vl to RensListeTable on an already open connection.
        /// Action 2 deletes the row with a matching CompteurLR, 0 rewrites Nom and ordre, and 1
        /// inserts a row and stores its new counter back into vl.CompteurLR. Any other Action does
        /// nothing. Exceptions are not caught here; they reach the save method's catch, which skips
        /// every later item.
        /// </summary>
        public void effectueModifsIDListesWindow(ref OleDbConnection myConnection ,valiseAModifIDListe1 vl)
        {
            int action = vl.Action;
            OleDbCommand sqlCommand;

            switch (action)
            {
                case 2:                   // delete
                    string ss = "DELETE * FROM RensListeTable WHERE ((CompteurLR)=" + vl.CompteurLR + ");";
                    sqlCommand = new OleDbCommand(ss);
                    sqlCommand.Connection = myConnection;
                    sqlCommand.ExecuteNonQuery();
                    break;
                case 0:                    // Update item
                    string s0 =
                        "UPDATE RensListeTable SET [Nom]=?,[ordre]=?" +
                        " WHERE (([CompteurLR])=" + vl.CompteurLR + ");";
                    TELREVEX.AjouteDebug("update effectueModifsIDString:" + s0);
                    sqlCommand = new OleDbCommand(s0);
                    // OLE DB binds the ? markers by position, not by the @ names, so parameters
                    // must be added in marker order: Nom first, then ordre.
                    if (vl.Nom == null || vl.Nom == "")
                    {
                        sqlCommand.Parameters.Add("@Nom", OleDbType.Char, 255).Value = "";
                    }
                    else
                    {
                        // The declared size is twice the length plus one: "Rouge" has 5
                        // characters, so 6, declared as 12. A null or empty Nom is sent as "" with
                        // size 255.
                        int sl = vl.Nom.Length;
                        ++sl;
                        sqlCommand.Parameters.Add("@Nom", OleDbType.Char, sl * 2).Value = vl.Nom;
                    }
                    // The cast to object lets ?? send "" in place of a null value.
                    sqlCommand.Parameters.AddWithValue("@ordre", (object)vl.ordre ?? "");
                    sqlCommand.Connection = myConnection;
                    sqlCommand.ExecuteNonQuery();
                    break;
                case 1:                    // add item 
                    // The parameter order here is Nom, numeroListe, ordre, matching the three
                    // markers.
                    string s1 = "INSERT INTO RensListeTable([Nom],[numeroListe],[ordre]) VALUES (?,";
                    s1 += "?,";
                    s1 += "?);";
                    TELREVEX.AjouteDebug("ajoute effectueModifsIDString:" + s1);
                    sqlCommand = new OleDbCommand(s1);
                    if (vl.Nom == null || vl.Nom == "")
                    {
                        sqlCommand.Parameters.Add("@Nom", OleDbType.Char, 255).Value = "";
                    }
                    else
                    {
                        int sl = vl.Nom.Length;
                        ++sl;
                        sqlCommand.Parameters.Add("@Nom", OleDbType.Char, sl * 2).Value = vl.Nom;
                    }
                    sqlCommand.Parameters.AddWithValue("@numeroListe", (object)vl.numeroListe ?? "");
                    sqlCommand.Parameters.AddWithValue("@ordre", (object)vl.ordre ?? "");
                    sqlCommand.Connection = myConnection;
                    sqlCommand.ExecuteNonQuery();

                    string s2 = "Select @@Identity";   // retourne le nouveau compteur de l'enregistrement inséré
                    // Reusing this command keeps the query on the connection that just ran the
                    // insert, which @@Identity needs in order to report that insert's counter.
                    sqlCommand.CommandText = s2;
                    // The insert parameters are removed because the identity query has no markers.
                    sqlCommand.Parameters.Clear();
                    // The explicit cast succeeds only if the provider returns a boxed Int32.
                    vl.CompteurLR = (int)sqlCommand.ExecuteScalar();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Applies one list-definition change to RensListeDef. Action 2 deletes by CompteurLRD, 0
        /// rewrites designation, type, defaultValue and classement, and 1 inserts the row and then
        /// inserts the definition's own list items. A delete here removes only the RensListeDef
        /// row.
        /// </summary>
        public void effectueModifsIDDefWindow(ref OleDbConnection myConnection, valiseAModifIDListe vl)
        {
            int action = vl.Action;
            OleDbCommand sqlCommand;

            switch (action)
            {
                case 2:                    // delete
                    string ss = "DELETE * FROM RensListeDef WHERE ((CompteurLRD)=" + vl.CompteurLRD + ");";
                    sqlCommand = new OleDbCommand(ss);
                    sqlCommand.Connection = myConnection;
                    sqlCommand.ExecuteNonQuery();
                    break;
                case 0:                    // Update item
                    string s0 =
                        "UPDATE RensListeDef SET [designation]=?,[type]=?" +
                        ",[defaultValue]=?" +
                        ",[classement]=? WHERE (([CompteurLRD])=" + vl.CompteurLRD + ");";
                    TELREVEX.AjouteDebug("update effectueModifsIDString:" + s0);
                    sqlCommand = new OleDbCommand(s0);
                    // Uses the same sizing rule as Nom: a designation of n characters is declared
                    // as (n + 1) * 2, and a null or empty one is sent as "" with size 255. The
                    // remaining markers follow in type, defaultValue, classement order.
                    if (vl.designation == null || vl.designation == "")
                    {
                        sqlCommand.Parameters.Add("@designation", OleDbType.Char, 255).Value = "";
                    }
                    else
                    {
                        int sl = vl.designation.Length;
                        ++sl;
                        sqlCommand.Parameters.Add("@designation", OleDbType.Char, sl * 2).Value = vl.designation;
                    }
                    sqlCommand.Parameters.AddWithValue("@type", (object)vl.type ?? "");
                    sqlCommand.Parameters.AddWithValue("@defaultValue", (object)vl.defaultValue ?? "");
                    sqlCommand.Parameters.AddWithValue("@classement", (object)vl.classement ?? "");
                    sqlCommand.Connection = myConnection;
                    sqlCommand.ExecuteNonQuery();
                    break;
                case 1:                    // add item 
                    // Unlike the update, the insert also sets numeroListe, placed second to match
                    // its marker.
                    string s1 = "INSERT INTO RensListeDef([designation],[numeroListe],[type],[defaultValue],[classement]) VALUES (?,";
                    s1 += "?,";
                    s1 += "?,";
                    s1 += "?,";
                    s1 += "?);";
                    TELREVEX.AjouteDebug("ajoute effectueModifsIDString:" + s1);
                    sqlCommand = new OleDbCommand(s1);
                    if (vl.designation == null || vl.designation == "")
                    {
                        sqlCommand.Parameters.Add("@designation", OleDbType.Char, 255).Value = "";
                    }
                    else
                    {
                        int sl = vl.designation.Length;
                        ++sl;
                        sqlCommand.Parameters.Add("@designation", OleDbType.Char, sl * 2).Value = vl.designation;
                    }
                    sqlCommand.Parameters.AddWithValue("@numeroListe", (object)vl.numeroListe ?? "");
                    sqlCommand.Parameters.AddWithValue("@type", (object)vl.type ?? "");
                    sqlCommand.Parameters.AddWithValue("@defaultValue", (object)vl.defaultValue ?? "");
                    sqlCommand.Parameters.AddWithValue("@classement", (object)vl.classement ?? "");
                    sqlCommand.Connection = myConnection;
                    sqlCommand.ExecuteNonQuery();

                    string s2 = "Select @@Identity";   // retourne le nouveau compteur LRD de l'enregistrement inséré
                    sqlCommand.CommandText = s2;
                    sqlCommand.Parameters.Clear();
                    vl.CompteurLRD = (int)sqlCommand.ExecuteScalar();
                    // Each child in vAL_vAL1 gets the new CompteurLRD as numeroListe before it is
                    // applied, so the items of a newly inserted definition point to it. This must
                    // follow the identity read, since the counter does not exist before it. Each
                    // child is applied with its own Action on the same connection.
                    if (vl.vAL_vAL1 != null && vl.vAL_vAL1.Count > 0)
                    {
                        for (int i = 0; i < vl.vAL_vAL1.Count; i++)
                        {
                            valiseAModifIDListe1 vali = vl.vAL_vAL1[i];
                            vali.numeroListe = vl.CompteurLRD;
                            effectueModifsIDListesWindow(ref myConnection, vali);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Deletes the values stored for field compteur from the table chosen by type code tc.
        /// Codes 41 to 79 are first folded to 1 and codes 101 to 139 to 0. Then 0 picks RensString,
        /// 1 to 3 RensNum, 4 RensMemo and 5 RensDate; any other code deletes nothing. For example
        /// tc 50 becomes 1 and clears RensNum, while 40 and 80 are left unchanged and fall to
        /// default.
        /// </summary>
        public void vireIDRensFieldWindow(ref OleDbConnection myConnection, int tc, int compteur)
        {
            if (tc > 40 && tc < 80) { tc = 1;}
            if (tc > 100 && tc < 140)  { tc = 0; }

            switch (tc)
            {
                case 0:
                    {                    // delete
                        string str_ = "DELETE * FROM RensString WHERE ((numeroChamp)=" + compteur + ");";
                        OleDbCommand sqlCommand_ = new OleDbCommand(str_);
                        sqlCommand_.Connection = myConnection;
                        sqlCommand_.ExecuteNonQuery();
                        break;
                    }
                case 1:
                case 2:
                case 3:
                    {                    // delete
                        string str = "DELETE * FROM RensNum WHERE ((numeroChamp)=" + compteur + ");";
                        OleDbCommand sqlCommand = new OleDbCommand(str);
                        sqlCommand.Connection = myConnection;
                        sqlCommand.ExecuteNonQuery();
                        break;
                    }
                case 4:{                    // delete
                        string str_ = "DELETE * FROM RensMemo WHERE ((numeroChamp)=" + compteur + ");";
                        OleDbCommand sqlCommand_ = new OleDbCommand(str_);
                        sqlCommand_.Connection = myConnection;
                        sqlCommand_.ExecuteNonQuery();
                        break;
                    }
                case 5:
                    {
                        string str_ = "DELETE * FROM RensDate WHERE ((numeroChamp)=" + compteur + ");";
                        OleDbCommand sqlCommand_ = new OleDbCommand(str_);
                        sqlCommand_.Connection = myConnection;
                        sqlCommand_.ExecuteNonQuery();
                        break;
                    }
               default:
                    break;
           }
        }
      
        /// <summary>
        /// Applies one field-definition change to RensFields. A delete also removes the field's
        /// stored values through vireIDRensFieldWindow, using the current typeChamp. An update
        /// removes the values kept under oldTypeChamp when the type changed. An insert stores the
        /// new counter in vl.CompteurNomsChamps.
        /// </summary>
        public void effectueModifsIDRensFieldWindow(ref OleDbConnection myConnection, valiseAModifIDRens vl)
        {
            int action = vl.Action;
            OleDbCommand sqlCommand;

          switch (action)
          {
              case 2:                    // delete
                  string ss = "DELETE * FROM RensFields WHERE ((CompteurNomsChamps)=" + vl.CompteurNomsChamps + ");";
                  sqlCommand = new OleDbCommand(ss);
                  sqlCommand.Connection = myConnection;
                  sqlCommand.ExecuteNonQuery();
                  // The field row is deleted before its values, and both deletes use
                  // CompteurNomsChamps as the field number; if the first delete throws, the values
                  // remain.
                  vireIDRensFieldWindow(ref myConnection, vl.typeChamp, vl.CompteurNomsChamps);
                  break;
              case 0:                    // Update item
                  string s0 =
                      "UPDATE RensFields SET [nomChamp]=?,[paramSEI]=?,[typeChamp]=?" +
                      ",[ordreChamp]=?" +
                      ",[typeCategorieID]=? WHERE (([CompteurNomsChamps])=" + vl.CompteurNomsChamps + ");";
                  TELREVEX.AjouteDebug("update effectueModifsIDRensField:" + s0);
                  sqlCommand = new OleDbCommand(s0);
                  // nomChamp and paramSEI follow the same sizing rule as in the list methods. The
                  // markers are filled in nomChamp, paramSEI, typeChamp, ordreChamp,
                  // typeCategorieID order.
                  if (vl.nomsChamp == null || vl.nomsChamp == "")
                  {
                      sqlCommand.Parameters.Add("@nomChamp", OleDbType.Char, 255).Value = "";
                  }
                  else
                  {
                      int sl = vl.nomsChamp.Length;
                      ++sl;
                      sqlCommand.Parameters.Add("@nomChamp", OleDbType.Char, sl * 2).Value = vl.nomsChamp;
                  }
                  if (vl.paramSEI == null || vl.paramSEI == "")
                  {
                      sqlCommand.Parameters.Add("@paramSEI", OleDbType.Char, 255).Value = "";
                  }
                  else
                  {
                      int sl = vl.paramSEI.Length;
                      ++sl;
                      sqlCommand.Parameters.Add("@paramSEI", OleDbType.Char, sl * 2).Value = vl.paramSEI;
                  }
                  sqlCommand.Parameters.AddWithValue("@typeChamp", (object)vl.typeChamp ?? "");
                  sqlCommand.Parameters.AddWithValue("@ordreChamp", (object)vl.ordreChamp ?? "");
                  sqlCommand.Parameters.AddWithValue("@typeCategorieID", (object)vl.typeCategorieID ?? "");
                  sqlCommand.Connection = myConnection;
                  sqlCommand.ExecuteNonQuery();
                  // After a type change, the old values sit in the table of the old code, so that
                  // table is cleared. For example, going from 5 to 0 deletes from RensDate, not
                  // RensString. Rows already in the new type's table are left alone.
                  if (vl.typeChamp != vl.oldTypeChamp)
                      vireIDRensFieldWindow(ref myConnection, vl.oldTypeChamp, vl.CompteurNomsChamps);
                  break;
              case 1:                    // add item 
                  // An insert writes paramSEI as the update does.
                  string s1 = "INSERT INTO RensFields([nomChamp],[paramSEI],[typeChamp],[ordreChamp],[typeCategorieID]) VALUES (?,";
                  s1 += "?,";
                  s1 += "?,";
                  s1 += "?,";
                  s1 += "?);";
                  TELREVEX.AjouteDebug("ajoute effectueModifsIDString:" + s1);
                  sqlCommand = new OleDbCommand(s1);
                  if (vl.nomsChamp == null || vl.nomsChamp == "")
                  {
                      sqlCommand.Parameters.Add("@nomChamp", OleDbType.Char, 255).Value = "";
                  }
                  else
                  {
                      int sl = vl.nomsChamp.Length;
                      ++sl;
                      sqlCommand.Parameters.Add("@nomChamp", OleDbType.Char, sl * 2).Value = vl.nomsChamp;
                  }
                  if (vl.paramSEI == null || vl.paramSEI == "")
                  {
                      sqlCommand.Parameters.Add("@paramSEI", OleDbType.Char, 255).Value = "";
                  }
                  else
                  {
                      int sl = vl.paramSEI.Length;
                      ++sl;
                      sqlCommand.Parameters.Add("@paramSEI", OleDbType.Char, sl * 2).Value = vl.paramSEI;
                  }
                  sqlCommand.Parameters.AddWithValue("@typeChamp", (object)vl.typeChamp ?? "");
                  sqlCommand.Parameters.AddWithValue("@ordreChamp", (object)vl.ordreChamp ?? "");
                  sqlCommand.Parameters.AddWithValue("@typeCategorieID", (object)vl.typeCategorieID ?? "");
                  sqlCommand.Connection = myConnection;
                  sqlCommand.ExecuteNonQuery();

                  string s2 = "Select @@Identity";   // retourne le nouveau compteur de l'enregistrement inséré
                  // This is the same identity read as for list items: the same command on the same
                  // connection, with parameters cleared first.
                  sqlCommand.CommandText = s2;
                  sqlCommand.Parameters.Clear();
                  vl.CompteurNomsChamps = (int)sqlCommand.ExecuteScalar();
                  break;
              default:
                  break;
          }
      }

        /// <summary>
        /// TELREVEX.typeDB selects the store: 1 uses the CE version, 2 uses the SQL version, and any
        /// other value uses OLE DB here.
        /// </summary>
        public void sauveIDRensFieldWindow(valiseAModifIDRensDef va)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    sauveIDRensFieldWindowCE(va);
                    break;
                case 2:
                    sauveIDRensFieldWindowSQL(va);
                    break;
                default:
               // In the OLE DB path, a null or empty batch returns at once, with no connection
               // opened and no log line.
               if (va == null || va.vAL == null || va.vAL.Count==0) return;  // n est pas cense arriver

               OleDbConnection myConnection = null;
               // Masking with Int32.MaxValue clears the sign bit, so both tick readings are
               // non-negative when the elapsed time is computed at the end.
               Int32 startTime = Environment.TickCount & Int32.MaxValue;

               try
               {
                   // One connection serves the whole batch, and items are applied in list order.
                   // The first exception ends the loop, so later items are skipped while earlier
                   // ones stay written, as no transaction is used.
                   myConnection = new OleDbConnection(myConnectionString);
                   if (myConnection != null)
                   {
                       myConnection.Open();
                       for (int i = 0; i < va.vAL.Count; i++)
                       {
                           effectueModifsIDRensFieldWindow(ref myConnection, va.vAL[i]);
                       }
                   }
               }
               catch (Exception e)
               {
                   error = e.Message;
                   TELREVEX.AjouteDebug(error);
               }
               finally
               {
                   // The connection is closed only if it is still open, and it is disposed in
                   // every case, including after a failed Open.
                   if (myConnection != null)
                   {
                       if (myConnection.State == ConnectionState.Open)
                       {
                           myConnection.Close();
                       }
                       myConnection.Dispose();
                   }
               }

               // The duration is logged only when TELREVEX.traceDuration is set. The end marker on
               // the next line is logged even after an error.
               if (TELREVEX.traceDuration) TELREVEX.AjouteDebug("sauveIDRensFieldWindow: duration of SQL: " + ((Environment.TickCount & Int32.MaxValue) - startTime).ToString() + "ms");
               TELREVEX.AjouteDebug("effectueModifsID fin");
               break;
            }

        }
        
        /// <summary>
        /// As in sauveIDRensFieldWindow, typeDB 1 and 2 hand off to the CE and SQL versions, and
        /// any other value uses OLE DB here.
        /// </summary>
        public void sauveIDListesWindow(valiseAModifIDListeDef va)
        {
            switch (TELREVEX.typeDB)
            {
                case 1 :
                    sauveIDListesWindowCE(va);
                    break;
                case 2:
                    sauveIDListesWindowSQL(va);
                    break;
                default:
                  // Both lists must be non-null, but empty lists pass this test and change nothing
                  // beyond opening a connection and logging.
                  if (va == null || va.vAL == null || va.vAL1 == null) return;  // n est pas cense arriver

                  OleDbConnection myConnection = null;
                  Int32 startTime = Environment.TickCount & Int32.MaxValue;

                  try
                  {
                      myConnection = new OleDbConnection(myConnectionString);
                      if (myConnection != null)
                      {
                          myConnection.Open();
                          // All definitions are applied before the standalone list items. Items
                          // nested in inserted definitions are already written during the first
                          // loop, through effectueModifsIDDefWindow.
                          for (int i = 0; i < va.vAL.Count; i++)
                          {
                              effectueModifsIDDefWindow(ref myConnection, va.vAL[i]);
                          }
                          for (int i = 0; i < va.vAL1.Count; i++)
                          {
                              effectueModifsIDListesWindow(ref myConnection, va.vAL1[i]);
                          }
                      }
                  }
                  catch (Exception e)
                  {
                      error = e.Message;
                      TELREVEX.AjouteDebug(error);
                  }
                  finally
                  {
                      if (myConnection != null)
                      {
                          if (myConnection.State == ConnectionState.Open)
                          {
                              myConnection.Close();
                          }
                          myConnection.Dispose();
                      }
                  }

                  if (TELREVEX.traceDuration) TELREVEX.AjouteDebug("sauveIDListesWindow: duration of SQL: " + ((Environment.TickCount & Int32.MaxValue) - startTime).ToString() + "ms");
                  TELREVEX.AjouteDebug("effectueModifsID fin");
                  break;
            }
        }

        /// <summary>
        /// Builds the category list from RensCategory over a SQL Server CE read connection. The
        /// list starts with a fixed first entry, followed by at most maxC categories placed by
        /// their _bufVX[0] slot. A maxC of 0, or any value from 46 up, becomes 46. Errors are kept
        /// in error without logging, and the list built so far is returned.
        /// </summary>
        public List<rensCategory> chercheCategoryCE(int maxC)
        {
            List<rensCategory> vAL = new List<rensCategory>(); ;
            
            SqlCeConnection myConnection = null;
            Int32 startTime = Environment.TickCount & Int32.MaxValue;

            if (maxC == 0 || maxC >= 46) maxC = 46;

            try
            {
                // ajoute la categorie Tout
                rensCategory rc = new rensCategory();
                rc._compteur = -1;
                rc._catNum = 0;
                rc._catName = TELREVEX.getMessage(88);
                vAL.Add(rc);

                List<rensCategory> vAL1 = new List<rensCategory>();
                myConnection = new SqlCeConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string strSQL = "SELECT RensCategory.* FROM RensCategory ORDER BY RensCategory.catNum;";
                    SqlCeCommand sqlCommand = new SqlCeCommand(strSQL);
                    sqlCommand.Connection = myConnection;
                    SqlCeDataReader dr = sqlCommand.ExecuteReader();
                    int nCat = 0;
                    // Columns are read by position: 0 counter, 1 catNum, 2 name, 3 order, 4 color,
                    // and 5 to 14 into _bufVX[0] to [9]. A NULL column leaves whatever value
                    // rensCategory already holds.
                    while (dr.Read())
                    {
                        rensCategory rc1 = new rensCategory();
                        if (!dr.IsDBNull(0)) rc1._compteur = dr.GetInt32(0);
                        if (!dr.IsDBNull(1)) rc1._catNum = dr.GetInt32(1);
                        if (!dr.IsDBNull(2)) rc1._catName = dr.GetString(2);
                        if (!dr.IsDBNull(3)) rc1._catOrder = dr.GetInt32(3);
                        if (!dr.IsDBNull(4)) rc1._catColor = dr.GetInt32(4);
                        if (!dr.IsDBNull(5)) rc1._bufVX[0] = dr.GetInt32(5);
                        if (!dr.IsDBNull(6)) rc1._bufVX[1] = dr.GetInt32(6);
                        if (!dr.IsDBNull(7)) rc1._bufVX[2] = dr.GetInt32(7);
                        if (!dr.IsDBNull(8)) rc1._bufVX[3] = dr.GetInt32(8);
                        if (!dr.IsDBNull(9)) rc1._bufVX[4] = dr.GetInt32(9);
                        if (!dr.IsDBNull(10)) rc1._bufVX[5] = dr.GetInt32(10);
                        if (!dr.IsDBNull(11)) rc1._bufVX[6] = dr.GetInt32(11);
                        if (!dr.IsDBNull(12)) rc1._bufVX[7] = dr.GetInt32(12);
                        if (!dr.IsDBNull(13)) rc1._bufVX[8] = dr.GetInt32(13);
                        if (!dr.IsDBNull(14)) rc1._bufVX[9] = dr.GetInt32(14);
                        nCat++;
                        // A zero slot is replaced by the row's 1-based position in catNum order,
                        // and any slot above 46 is capped at 46; for example, the third row read
                        // with slot 0 gets slot 3.
                        if (rc1._bufVX[0] == 0) rc1._bufVX[0] = nCat;
                        else if (rc1._bufVX[0] > 46) rc1._bufVX[0] = 46;
          
                        vAL1.Add(rc1);

                        // Reading stops after maxC rows, so with maxC 46 at most 46 categories are
                        // loaded besides the first entry.
                        if (nCat >= maxC) break;
                        
                    }
                    dr.Close();
                    dr.Dispose();
                }
                // For each slot value from 0 to 20, the first remaining category with that slot is
                // moved to the result, so each slot takes at most one category. Whatever is left,
                // including duplicates and slots above 20, is appended afterwards in read order.
                // Rows read with slots 3, 0 and 3 become 3, 2 and 3, giving first entry, row 2,
                // row 1, row 3.
                for (int i = 0 ; i <= 20;i++)
                {
                    for (int j = 0; j < vAL1.Count;j++ )
                    {
                        if (vAL1[j]._bufVX[0] == i)
                        {
                            vAL.Add(vAL1[j]);
                            vAL1.RemoveAt(j);
                            break;
                        }
                    }
                }
                for (int j = 0; j < vAL1.Count; j++)
                {
                    vAL.Add(vAL1[j]);
                }

            }
            catch (Exception e)
            {
                error = e.Message;
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }

            if (TELREVEX.traceDuration) TELREVEX.AjouteDebug("chercheCategory: duration of SQL: " + ((Environment.TickCount & Int32.MaxValue) - startTime).ToString() + "ms");
            return vAL;
        }
    }


}
