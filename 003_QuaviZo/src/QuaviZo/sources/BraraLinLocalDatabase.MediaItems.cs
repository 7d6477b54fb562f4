/*
 * Reads and writes MediaItems rows, plus rows of the userProfiles table, through public methods
 * that mostly pick a backend from TELREVEX.typeDB and run OLE DB commands inline for any value
 * other than 1 or 2. Each OLE DB branch opens its own connection and builds its SQL by string
 * concatenation, with some text values bound as positional ? parameters. It then closes and
 * disposes the connection in a finally block, so no connection outlives a call. Rows read by the
 * queries are turned into objects by getMediaItem(ref OleDbDataReader), which maps columns by
 * ordinal. Failures are caught and either stored in the error field, logged through
 * TELREVEX.AjouteDebug, or both, so callers get an empty or partial list, null or a partly filled
 * object instead of an exception. Separately, the template helpers scan folders on disk and list
 * XML template names.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Data.SqlServerCe;
using System.Data.OleDb;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        /// <summary>
        /// Each public method dispatches on TELREVEX.typeDB: 1 goes to the CE methods, 2 to the SQL
        /// Server methods, and any other value uses the OLE DB code written inline here.
        /// </summary>
        public void updateMediaItemsEncoded(int compteur, int level)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    updateMediaItemsEncodedCE(compteur, level);
                    break;
                case 2:
                    updateMediaItemsEncodedSQL(compteur, level);
                    break;
                default:
                    OleDbConnection myConnection = null;
                    int startTime = Environment.TickCount;
                    try
                    {
                        // Write methods open myConnectionString, while getMediaItemsList and
                        // getMediaItem(int) read through myConnectionStringRead.
                        myConnection = new OleDbConnection(myConnectionString);
                        if (myConnection != null)
                        {
                            myConnection.Open();
                            // The level goes in as a quoted literal and the key unquoted: level 3
                            // and compteur 42 give SET MediaItems.[encoded]='3' WHERE
                            // ((MediaItems.[compteur])=42);.
                            OleDbCommand myCommand = new OleDbCommand("UPDATE MediaItems SET MediaItems.[encoded]='" + level + "' WHERE ((MediaItems.[compteur])=" + compteur + ");");
                            myCommand.Connection = myConnection;
                            myCommand.ExecuteNonQuery();
                            myCommand.Dispose();
                        }
                    }
                    catch (Exception e)
                    {
                        // This branch only logs the message; unlike most methods here, it leaves
                        // the error field as it was.
                        TELREVEX.AjouteDebug("updateMediaItemsEncoded error: " + e.Message);
                    }
                    finally
                    {
                        // Open may have thrown, so Close is called only when the connection
                        // actually reached the Open state, while Dispose runs in every case.
                        if (myConnection != null)
                        {
                            if (myConnection.State == System.Data.ConnectionState.Open)
                            {
                                myConnection.Close();
                            }
                            myConnection.Dispose();
                        }
                    }
                    break;
            }
        }

        public void resetThumbnails(string BraraLinDir,string VideosDir)
        {
        }

        /// <summary>
        /// Maps the reader's current row, so the caller must already have called Read and got true.
        /// Fields are taken by ordinal position, which ties this method to the column order that
        /// SELECT * returns for MediaItems; reordering or inserting table columns shifts every
        /// mapping after that point. A NULL column leaves the matching MediaItems field at whatever
        /// the constructor set. No field is filled from ordinal 12.
        /// </summary>
        public MediaItems getMediaItem(ref OleDbDataReader myReader)
        {
            MediaItems mi = new MediaItems();
            // Each column is tested with IsDBNull first because the typed getters throw on a NULL
            // value.
            if (!myReader.IsDBNull(0))
            {
                mi.compteur = myReader.GetInt32(0);
            }
            if (!myReader.IsDBNull(1))
            {
                mi.type = myReader.GetInt32(1);
            }
            if (!myReader.IsDBNull(2))
            {
                mi.level = myReader.GetInt32(2);
            }

            if (!myReader.IsDBNull(3))
            {
                mi.name = myReader.GetString(3);
            }
            if (!myReader.IsDBNull(4))
            {
                mi.dirType = myReader.GetInt32(4);
            }
            if (!myReader.IsDBNull(5))
            {
                mi.title = myReader.GetString(5);
            }
            if (!myReader.IsDBNull(6))
            {
                mi.description = myReader.GetString(6);
            }
            if (!myReader.IsDBNull(7))
            {
                mi.subtype = myReader.GetString(7);
            }
            if (!myReader.IsDBNull(8))
            {
                mi.sizex = myReader.GetInt32(8);
            }
            if (!myReader.IsDBNull(9))
            {
                mi.sizey = myReader.GetInt32(9);
            }
            if (!myReader.IsDBNull(10))
            {
                // GetDateTime expects the column to hold a date value; any other stored type
                // raises an InvalidCastException, which the calling method's catch absorbs.
                mi.lastModified = myReader.GetDateTime(10);
            }
            if (!myReader.IsDBNull(11))
            {
                mi.company_ID = myReader.GetInt32(11);
            }
            if (!myReader.IsDBNull(13))
            {
                mi.duration = myReader.GetInt32(13);
            }
            if (!myReader.IsDBNull(14))
            {
                mi.paramSEI = myReader.GetString(14);
            }
            if (!myReader.IsDBNull(15))
            {
                mi.condSEI = myReader.GetString(15);
            }
            if (!myReader.IsDBNull(16))
            {
                mi.descriptionRTF = myReader.GetString(16);
            }
            if (!myReader.IsDBNull(17))
            {
                mi._typeIDRens = myReader.GetInt32(17);
            }
            if (!myReader.IsDBNull(18))
            {
                mi.realName = myReader.GetString(18);
            }
            if (!myReader.IsDBNull(19))
            {
                mi.created = myReader.GetDateTime(19);
            }
            if (!myReader.IsDBNull(20))
            {
                mi.encoded = myReader.GetInt32(20);
            }
            // Cleared last, after all fields are set, so an item fresh from the database does not
            // start with change set.
            mi.change = false;
            return mi;
        }

        /// <summary>
        /// With company_ID 0 the OLE DB path returns every row in whatever order the engine gives;
        /// any other value filters on that company and sorts by compteur. The user argument is
        /// passed on only to the CE and SQL versions, and the SQL version also receives an extra 0.
        /// </summary>
        public List<MediaItems> getMediaItemsList(int company_ID,TELREVEXUser user)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return getMediaItemsListCE(company_ID,user);
                case 2:
                    return getMediaItemsListSQL(company_ID, user,0);
            }
            List<MediaItems> res = new List<MediaItems>();
            OleDbConnection myConnection = null;
            // Masking clears the sign bit, so the tick value stays between 0 and Int32.MaxValue
            // after Environment.TickCount wraps negative. A start and end on either side of the
            // point where the masked value drops back to 0 still give a negative duration.
            int startTime = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new OleDbConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string sql;
                    if (company_ID != 0)
                    {
                        // No space comes before ORDER BY, but the closing parenthesis separates
                        // the tokens: company 5 gives SELECT * FROM MediaItems WHERE
                        // (((MediaItems.company_ID)=5))ORDER BY MediaItems.compteur;.
                        sql = "SELECT * FROM MediaItems WHERE (((MediaItems.company_ID)=" + company_ID + "))" + "ORDER BY MediaItems.compteur;";
                    }
                    else
                    {
                        sql = "SELECT * FROM MediaItems;";
                    }
                    OleDbCommand myCommand = new OleDbCommand(sql);
                    myCommand.Connection = myConnection;
                    OleDbDataReader myReader = myCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        // The reader is passed by ref only so the mapper can read the current row;
                        // it is not replaced.
                        MediaItems md = getMediaItem(ref myReader);
                        res.Add(md);
                    }
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception e)
            {
                // Rows added before the failure stay in res, so the caller can get a partial list
                // with error set.
                error = e.Message;
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == System.Data.ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            // The time is measured and logged only when TELREVEX.traceDuration is on, and it
            // covers the connect, query and read.
            if (TELREVEX.traceDuration)
            {
                int duration = (Environment.TickCount & Int32.MaxValue) - startTime;
                TELREVEX.AjouteDebug("getMediaItemsList: duration of SQL: " + duration.ToString() + "ms");
            }
            return res;
        }

        /// <summary>
        /// Returns null both when no row has this compteur and when the query fails; in the failing
        /// case the message is left in error.
        /// </summary>
        public MediaItems getMediaItem(int numID)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return getMediaItemCE(numID);
                case 2:
                    return getMediaItemSQL(numID);
            }
            MediaItems res = null;
            OleDbConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new OleDbConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string sql = "SELECT * FROM MediaItems WHERE (((MediaItems.compteur)=" + numID + "));";
                    OleDbCommand myCommand = new OleDbCommand(sql);
                    myCommand.Connection = myConnection;
                    OleDbDataReader myReader = myCommand.ExecuteReader();
                    // Only the first matching row is mapped; any further rows are ignored.
                    if (myReader.Read())
                    {
                        res = getMediaItem(ref myReader);
                    }
                    myReader.Close();
                    myReader.Dispose();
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
                    if (myConnection.State == System.Data.ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int duration = (Environment.TickCount & Int32.MaxValue) - startTime;
                TELREVEX.AjouteDebug("getMediaItem: duration of SQL: " + duration.ToString() + "ms");
            }
            return res;
        }

        /// <summary>
        /// Writes the level column of one row, and compteur selects the row. For example, compteur
        /// 42 and level 7 produce SET MediaItems.[level]='7' WHERE ((MediaItems.[compteur])=42);.
        /// </summary>
        public void updateLevelMediaItems(int compteur, int level)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    updateLevelMediaItemsCE(compteur, level);
                    break;
                case 2:
                    updateLevelMediaItemsSQL(compteur, level);
                    break;
                default:
                    OleDbConnection myConnection = null;
                    int startTime = Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        myConnection = new OleDbConnection(myConnectionString);
                        if (myConnection != null)
                        {
                            myConnection.Open();
                            OleDbCommand myCommand = new OleDbCommand("UPDATE MediaItems SET MediaItems.[level]='" + level + "' WHERE ((MediaItems.[compteur])=" + compteur + ");");
                            myCommand.Connection = myConnection;
                            myCommand.ExecuteNonQuery();
                            myCommand.Dispose();
                        }
                    }
                    catch (Exception e)
                    {
                        // This branch both stores the message in error and logs it.
                        error = e.Message;
                        TELREVEX.AjouteDebug("updateLevelMediaItems error: " + error);
                    }
                    finally
                    {
                        if (myConnection != null)
                        {
                            if (myConnection.State == System.Data.ConnectionState.Open)
                            {
                                myConnection.Close();
                            }
                            myConnection.Dispose();
                        }
                    }
                    if (TELREVEX.traceDuration)
                    {
                        int duration = (Environment.TickCount & Int32.MaxValue) - startTime;
                        TELREVEX.AjouteDebug("updateLevelMediaItems: duration of SQL: " + duration.ToString() + "ms");
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns "" for a null or empty name and also for any len of 5 or less, even if the name
        /// is not empty. Otherwise a name longer than len-5 characters is cut to len-5 characters
        /// and "..." is appended, so the result is never longer than len-2. For example, len 10 and
        /// "abcdefgh" (8 chars, more than 5) give "abcde..."; len 255 keeps up to 250 characters
        /// unchanged.
        /// </summary>
        public string valideLongueur(string name, int len)
        {
            string res = "";
            if (name != null && name != "" && len > 5)
            {
                if (name.Length > len - 5)
                {
                    res = name.Substring(0, len - 5) + "...";
                }
                else
                {
                    res = name;
                }
            }
            return res;
        }

        /// <summary>
        /// Only typeDB 2 does anything here; for every other value the call returns without writing
        /// a log.
        /// </summary>
        public void sauveLogs(logs log, int idUser)
        {
            switch (TELREVEX.typeDB)
            {
                case 2:
                    sauveLogsSQL(log, idUser);
                    break;
            }
        }

        /// <summary>
        /// Writes the editable fields of an existing row identified by mi.compteur, stamps
        /// lastModified with the current time and sets flag to false. idUser is passed on only to
        /// the SQL version. The OLE DB branch shortens name, subtype, title, description and
        /// realName on the caller's object itself.
        /// </summary>
        public void updateModifsMediaItems(MediaItems mi, int idUser)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    updateModifsMediaItemsCE(mi);
                    break;
                case 2:
                    updateModifsMediaItemsSQL(mi,idUser);
                    break;
                default:
                    OleDbConnection myConnection = null;
                    int startTime = Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        myConnection = new OleDbConnection(myConnectionString);
                        if (myConnection != null)
                        {
                            myConnection.Open();
                            // The date is formatted to the minute and placed between # marks,
                            // which is the date literal form used by the Access SQL dialect that
                            // this OLE DB code writes.
                            String mydate = DateTime.Now.ToString("yyyy-MM-dd HH:mm");

                            // These assignments replace the fields on the caller's MediaItems, so
                            // the caller sees the shortened values after the call. Because
                            // valideLongueur never returns null, the null tests below can only be
                            // true for paramSEI, condSEI and descriptionRTF, which are not
                            // shortened.
                            mi.name = valideLongueur(mi.name,255);
                            mi.subtype = valideLongueur(mi.subtype,50);
                            mi.title = valideLongueur(mi.title,255);
                            mi.description = valideLongueur(mi.description,255);
                            mi.realName = valideLongueur(mi.realName,255);

                            // OLE DB binds ? markers by position, not by name, so the
                            // Parameters.Add calls below must stay in the order name, subtype,
                            // title, description, paramSEI, condSEI, descriptionRTF, realName. The
                            // @ names are only labels. Numeric fields are concatenated as quoted
                            // literals, for example duration 90 becomes [Duration]='90'.
                            string cmd = "UPDATE MediaItems SET [lastModified]=#" + mydate + "#,name=?,subtype=?,title=?,description=?,paramSEI=?,condSEI=?,descriptionRTF=?,[flag]=false,[Duration]='" + mi.duration.ToString() + "',[sizex]='" + mi.sizex.ToString() + "',[sizey]='" + mi.sizey.ToString() + "',[typeIDRens]='" + mi._typeIDRens.ToString() + "',realName=? WHERE ((MediaItems.[compteur])=" + mi.compteur + ");";
                            OleDbCommand myCommand = new OleDbCommand(cmd);
                            myCommand.Connection = myConnection;

                            if (mi.name == null || mi.name == "")
                            {
                                myCommand.Parameters.Add("@name",
                                    System.Data.OleDb.OleDbType.Char, 255).Value = "";
                            }
                            else
                            {
                                myCommand.Parameters.Add("@name",
                                    System.Data.OleDb.OleDbType.Char, 255).Value = mi.name;
                            }

                            if (mi.subtype == null || mi.subtype == "")
                            {
                                myCommand.Parameters.Add("@subtype",
                                    System.Data.OleDb.OleDbType.Char, 255).Value = "";
                            }
                            else
                            {
                                myCommand.Parameters.Add("@subtype",
                                    System.Data.OleDb.OleDbType.Char, 255).Value = mi.subtype;
                            }

                            if (mi.title == null || mi.title == "")
                            {
                                myCommand.Parameters.Add("@title",
                                    System.Data.OleDb.OleDbType.Char, 255).Value = "";
                            }
                            else
                            {
                                myCommand.Parameters.Add("@title",
                                    System.Data.OleDb.OleDbType.Char, 255).Value = mi.title;
                            }

                            if (mi.description == null || mi.description == "")
                            {
                                myCommand.Parameters.Add("@description",
                                    System.Data.OleDb.OleDbType.Char, 255).Value = "";
                            }
                            else
                            {
                                myCommand.Parameters.Add("@description",
                                    System.Data.OleDb.OleDbType.Char, 255).Value = mi.description;
                            }
                            // paramSEI, condSEI and descriptionRTF are not shortened, so their
                            // parameter size grows with the text instead of being fixed at 255.
                            if (mi.paramSEI == null || mi.paramSEI == "")
                            {
                                myCommand.Parameters.Add("@paramSEI",
                                    System.Data.OleDb.OleDbType.Char, 255).Value = "";
                            }
                            else
                            {
                                // The size is the text length plus one, doubled: a 100-character
                                // paramSEI gives a parameter size of 202.
                                int len = mi.paramSEI.Length;
                                len++;
                                myCommand.Parameters.Add("@paramSEI",
                                    System.Data.OleDb.OleDbType.Char, len * 2).Value = mi.paramSEI;
                            }
                            if (mi.condSEI == null || mi.condSEI == "")
                            {
                                myCommand.Parameters.Add("@condSEI",
                                    System.Data.OleDb.OleDbType.Char, 255).Value = "";
                            }
                            else
                            {
                                int len = mi.condSEI.Length;
                                len++;
                                myCommand.Parameters.Add("@condSEI",
                                    System.Data.OleDb.OleDbType.Char, len * 2).Value = mi.condSEI;
                            }
                            if (mi.descriptionRTF == null || mi.descriptionRTF == "")
                            {
                                myCommand.Parameters.Add("@descriptionRTF",
                                    System.Data.OleDb.OleDbType.Char, 255).Value = "";
                            }
                            else
                            {
                                int len = mi.descriptionRTF.Length;
                                len++;
                                myCommand.Parameters.Add("@descriptionRTF",
                                    System.Data.OleDb.OleDbType.Char, len * 2).Value = mi.descriptionRTF;
                            }

                            if (mi.realName == null || mi.realName == "")
                            {
                                myCommand.Parameters.Add("@realName",
                                    System.Data.OleDb.OleDbType.Char, 255).Value = "";
                            }
                            else
                            {
                                myCommand.Parameters.Add("@realName",
                                    System.Data.OleDb.OleDbType.Char, 255).Value = mi.realName;
                            }
                            myCommand.ExecuteNonQuery();
                            myCommand.Dispose();
                        }
                    }
                    catch (Exception e)
                    {
                        error = e.Message;
                        TELREVEX.AjouteDebug("updateModifsMediaItems error: " + error);
                    }
                    finally
                    {
                        if (myConnection != null)
                        {
                            if (myConnection.State == System.Data.ConnectionState.Open)
                            {
                                myConnection.Close();
                            }
                            myConnection.Dispose();
                        }
                    }
                    if (TELREVEX.traceDuration)
                    {
                        int duration = (Environment.TickCount & Int32.MaxValue) - startTime;
                        TELREVEX.AjouteDebug("updateModifsMediaItems: duration of SQL: " + duration.ToString() + "ms");
                    }
                    break;
            }
        }

        /// <summary>
        /// Deletes the row whose compteur is id, together with its rows in RensDate, RensNum,
        /// RensString, RensMemo and ScheduleElementItems, on a connection the caller has already
        /// opened. When dirType is 1, every row whose level equals id is deleted first, recursively
        /// and with the same dirType, so a child's own dirType is never looked at. For example, id
        /// 10 with children 11 and 12, where 11 has child 13, is deleted in the order 13, 11, 12,
        /// 10. There is no try here, so an exception goes to the caller.
        /// </summary>
        public void MediaItemsDelete1(ref OleDbConnection myConnection,int id, int dirType)
        {
            if (dirType == 1)
            {
                List<int> ids = new List<int>();
                OleDbCommand myCommand = new OleDbCommand("SELECT * FROM MediaItems WHERE ((MediaItems.level)=" + id + ");");
                myCommand.Connection = myConnection;
                // All child ids are gathered and the reader is closed before recursing, so no
                // reader is still open on the shared connection when the child commands run.
                OleDbDataReader myReader = myCommand.ExecuteReader();
                while (myReader.Read())
                {
                    int idCur = 0;
                    if (!myReader.IsDBNull(0))
                    {
                        idCur = myReader.GetInt32(0);
                    }
                    // A NULL or 0 key in ordinal 0 is skipped, so such a row is never passed to
                    // the recursion.
                    if (idCur != 0)
                    {
                        ids.Add(idCur);
                    }
                }
                myReader.Close();
                myReader.Dispose();
                for (int i = 0; i < ids.Count; i++)
                {
                    MediaItemsDelete1(ref myConnection,ids[i],dirType);
                }
            }
            // Each DELETE runs on its own with no transaction, so an exception stops the sequence
            // and any deletes already done stay in place.
            OleDbCommand myCommand2 = new OleDbCommand("DELETE * FROM MediaItems WHERE (((MediaItems.compteur)=" + id + "));");
            myCommand2.Connection = myConnection;
            myCommand2.ExecuteNonQuery();
            myCommand2.Dispose();
            OleDbCommand myCommand3 = new OleDbCommand("DELETE * FROM RensDate WHERE (((RensDate.numId)=" + id + "));");
            myCommand3.Connection = myConnection;
            myCommand3.ExecuteNonQuery();
            myCommand3.Dispose();
            OleDbCommand myCommand4 = new OleDbCommand("DELETE * FROM RensNum WHERE (((RensNum.numId)=" + id + "));");
            myCommand4.Connection = myConnection;
            myCommand4.ExecuteNonQuery();
            myCommand4.Dispose();
            OleDbCommand myCommand5 = new OleDbCommand("DELETE * FROM RensString WHERE (((RensString.numId)=" + id + "));");
            myCommand5.Connection = myConnection;
            myCommand5.ExecuteNonQuery();
            myCommand5.Dispose();
            OleDbCommand myCommand6 = new OleDbCommand("DELETE * FROM RensMemo WHERE (((RensMemo.numId)=" + id + "));");
            myCommand6.Connection = myConnection;
            myCommand6.ExecuteNonQuery();
            myCommand6.Dispose();
            OleDbCommand myCommand7 = new OleDbCommand("DELETE * FROM ScheduleElementItems WHERE ((ScheduleElementItems.MediaItemID)=" + id + ");");
            myCommand7.Connection = myConnection;
            myCommand7.ExecuteNonQuery();
            myCommand7.Dispose();
        }

        /// <summary>
        /// idUser and name are used only by the SQL version. In the OLE DB branch a failure during
        /// the recursive delete is stored in error and not logged, and rows deleted before the
        /// failure remain deleted.
        /// </summary>
        public void MediaItemsDelete(int id, int dirType,int idUser,string name)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    MediaItemsDeleteCE(id,dirType);
                    break;
                case 2:
                    MediaItemsDeleteSQL(id, dirType, idUser, name);
                    break;
                default:
                    OleDbConnection myConnection = null;
                    int startTime = Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        myConnection = new OleDbConnection(myConnectionString);
                        if (myConnection != null)
                        {
                            myConnection.Open();
                            // The connection is passed by ref, but MediaItemsDelete1 never assigns
                            // it, so the same open connection serves the whole recursion.
                            MediaItemsDelete1(ref myConnection, id, dirType);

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
                            if (myConnection.State == System.Data.ConnectionState.Open)
                            {
                                myConnection.Close();
                            }
                            myConnection.Dispose();
                        }
                    }
                    if (TELREVEX.traceDuration)
                    {
                        int duration = (Environment.TickCount & Int32.MaxValue) - startTime;
                        TELREVEX.AjouteDebug("MediaItemsDelete: duration of SQL: " + duration.ToString() + "ms");
                    }
                    break;
            }
        }

        /// <summary>
        /// Inserts a row with level 0, type 1 and dirType 2. The dirName argument becomes the name
        /// column and the name argument becomes the title, and the new compteur is read back into
        /// the returned object. sizex and sizey are written from whatever MediaItems sets them to
        /// by default.
        /// </summary>
        public MediaItems createRootDirectory(string dirName, string name, int company_ID)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return createRootDirectoryCE(dirName, name, company_ID);
                case 2:
                    return createRootDirectorySQL(dirName, name, company_ID);
            }
            MediaItems md = new MediaItems();
            OleDbConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    md.level = 0;
                    md.type = 1;
                    md.dirType = 2;
                    md.company_ID = company_ID;
                    md.name = dirName;
                    md.title = name;
                    md.lastModified = DateTime.Now;
                    md.duration = 0;

                    string sql;
                    // lastModified and created receive the same minute-precision date literal.
                    string mydate = md.lastModified.ToString("yyyy-MM-dd HH:mm");
                    sql = "INSERT INTO MediaItems([type],[level],[name],[dirType],[title],[subtype],[sizex],[sizey],[lastModified],[created],[company_ID],[Duration]) VALUES (";
                    sql = sql + "'" + md.type + "',";
                    sql = sql + "'" + md.level + "',";
                    sql = sql + "?,";
                    sql = sql + "'" + md.dirType + "',";
                    sql = sql + "?,";
                    sql = sql + "?,";
                    sql = sql + "'" + md.sizex + "',";
                    sql = sql + "'" + md.sizey + "',";
                    sql = sql + "#" + mydate + "#,";
                    sql = sql + "#" + mydate + "#,";
                    sql = sql + "'" + md.company_ID + "',";
                    sql = sql + "'" + md.duration + "');";

                    // A null subtype is turned into "" before it is bound, and this has to happen
                    // before the Parameters.Add calls that follow.
                    if (md.subtype == null)
                    {
                        md.subtype = "";
                    }

                    OleDbCommand myCommand = new OleDbCommand(sql);
                    // The ? markers sit at the name, title and subtype columns in that order, so
                    // the parameters are added as name, title, subtype.
                    myCommand.Parameters.Add("@name",
                    System.Data.OleDb.OleDbType.Char, 255).Value = md.name;
                    myCommand.Parameters.Add("@title",
                    System.Data.OleDb.OleDbType.Char, 255).Value = md.title;
                    myCommand.Parameters.Add("@subtype",
                    System.Data.OleDb.OleDbType.Char, 255).Value = md.subtype;

                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    // Select @@Identity is run on the same connection right after the insert, so
                    // it returns the autonumber of the row just added. The parameters stay
                    // attached to the command, but the new text has no ? markers.
                    sql = "Select @@Identity";
                    myCommand.CommandText = sql;
                    // If anything before this line throws, compteur keeps its default value and
                    // the returned object still carries the assigned fields, so the caller can
                    // only detect the failure through error.
                    md.compteur = (int)myCommand.ExecuteScalar();
                    myCommand.Dispose();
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
                    if (myConnection.State == System.Data.ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int duration = (Environment.TickCount & Int32.MaxValue) - startTime;
                TELREVEX.AjouteDebug("createMediaItems: duration of SQL: " + duration.ToString() + "ms");
            }
            return md;
        }

        /// <summary>
        /// The OLE DB branch inserts one row and returns it with compteur set from the new
        /// identity. filename goes into the name column and name into title; created and
        /// lastModified share the same timestamp. For example, type 2, level 7, dirType 0, company
        /// 3, duration 30 and encoded 0 give VALUES
        /// ('2','7',?,'0',?,?,'&lt;sizex&gt;','&lt;sizey&gt;',#now#,#now#,'3','30','0').
        /// </summary>
        public MediaItems createMediaItems(int level, int type, int dirType, int company_ID, string name,string filename, int duration, int encoded)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return createMediaItemsCE(level, type, dirType, company_ID, name, filename, duration, encoded);
                case 2:
                    return createMediaItemsSQL( level,  type,  dirType,  company_ID,  name,  filename,  duration,  encoded);
            }
            MediaItems md = new MediaItems();
            OleDbConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();

                    md.level = level;
                    md.type = type;
                    md.dirType = dirType;
                    md.company_ID = company_ID;
                    md.name = filename;
                    md.title = name;
                    md.lastModified = DateTime.Now;
                    md.created = md.lastModified;
                    md.duration = duration;
                    md.encoded = encoded;

                    string sql;
                    string mydate = md.lastModified.ToString("yyyy-MM-dd HH:mm");
                    sql = "INSERT INTO MediaItems([type],[level],[name],[dirType],[title],[subtype],[sizex],[sizey],[lastModified],[created],[company_ID],[Duration],[encoded]) VALUES (";
                    sql = sql + "'" + md.type + "',";
                    sql = sql + "'" + md.level + "',";
                    sql = sql + "?,";
                    sql = sql + "'" + md.dirType + "',";
                    sql = sql + "?,";
                    sql = sql + "?,";
                    sql = sql + "'" + md.sizex + "',";
                    sql = sql + "'" + md.sizey + "',";
                    sql = sql + "#" + mydate + "#,";
                    sql = sql + "#" + mydate + "#,";
                    sql = sql + "'" + md.company_ID + "',";
                    sql = sql + "'" + md.duration + "',";
                    sql = sql + "'" + md.encoded + "');";

                    if (md.subtype == null)
                    {
                        md.subtype = "";
                    }

                    OleDbCommand myCommand = new OleDbCommand(sql);
                    myCommand.Parameters.Add("@name",
                    System.Data.OleDb.OleDbType.Char, 255).Value = md.name;
                    myCommand.Parameters.Add("@title",
                    System.Data.OleDb.OleDbType.Char, 255).Value = md.title;
                    // Bound in the same positional order as createRootDirectory: name, title,
                    // subtype.
                    myCommand.Parameters.Add("@subtype",
                    System.Data.OleDb.OleDbType.Char, 255).Value = md.subtype;

                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    sql = "Select @@Identity";
                    myCommand.CommandText = sql;
                    md.compteur = (int)myCommand.ExecuteScalar();
                    myCommand.Dispose();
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
                    if (myConnection.State == System.Data.ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                // Named duration2 because the parameter duration is already in scope in this
                // method.
                int duration2 = (Environment.TickCount & Int32.MaxValue) - startTime;
                TELREVEX.AjouteDebug("createMediaItems: duration of SQL: " + duration2.ToString() + "ms");
            }
            return md;
        }

        /// <summary>
        /// Sets the Duration column of the row whose compteur is numID. Failures are only logged,
        /// not stored in error.
        /// </summary>
        public void setMediaItemsDuration(int numID, int duration)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    setMediaItemsDurationCE(numID, duration);
                    break;
                case 2:
                    setMediaItemsDurationSQL(numID, duration);
                    break;
                default:
                    OleDbConnection myConnection = null;
                    // sql is declared outside the try so that the catch can log the failing
                    // statement; if opening the connection throws, sql is still "" in that
                    // message.
                    string sql = "";

                    try
                    {
                        myConnection = new OleDbConnection(myConnectionString);
                        if (myConnection != null)
                        {
                            myConnection.Open();
                            sql = "UPDATE MediaItems SET MediaItems.[Duration]='" + duration.ToString() + "' WHERE ((MediaItems.[compteur])=" + numID + ");";
                            OleDbCommand myCommand = new OleDbCommand(sql);
                            myCommand.Connection = myConnection;
                            myCommand.ExecuteNonQuery();
                            myCommand.Dispose();
                        }
                    }
                    catch (Exception e)
                    {
                        TELREVEX.AjouteDebug("error for " + sql + " error:" + e.Message);
                    }
                    finally
                    {
                        if (myConnection != null)
                        {
                            if (myConnection.State == System.Data.ConnectionState.Open)
                            {
                                myConnection.Close();
                            }
                            myConnection.Dispose();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the file names without their last extension for the *.xml files directly inside
        /// braralinDir\TVTSTemplate; subfolders are not searched. The result is null, not an empty
        /// list, when the folder has no XML files or cannot be read, because the list is created
        /// only on the first match and every exception is swallowed.
        /// </summary>
        public List<string> chercheTVTSTemplate(string braralinDir)
        {
            List<string> res = null;
            // The path is built with a backslash separator rather than Path.Combine, so
            // braralinDir should not already end with a separator.
            string TemplateDir = braralinDir + "\\" + "TVTSTemplate";
            try
            {
                string[] myFiles = Directory.GetFiles(TemplateDir, "*.xml");
                foreach (string elt in myFiles)
                {
                    // Just the last extension is removed, so "a.b.xml" gives "a.b".
                    string name = elt.Substring(elt.LastIndexOfAny(new[] { '\\', '/' }) + 1);
                    int index = name.LastIndexOf('.');
                    if (index != -1)
                    {
                        name = name.Substring(0, index);
                    }
                    if (res == null)
                    {
                        res = new List<string>();
                    }
                    res.Add(name);
                }
            }
            catch
            {
            }
            return res;
        }

        /// <summary>
        /// Appends a flat tree to res by depth-first search. At each level, subfolders come before
        /// XML files, and each entry gets the next curID as its id and the parent's id (master) as
        /// its level. Folders have type 1, while files keep the default type. For example, with
        /// curID 1 and master 0, a folder A holding x.xml plus a file y.xml gives A(id 1, level 0),
        /// x(id 2, level 1), y(id 3, level 0), and curID ends at 4.
        /// </summary>
        public void chercheTVTSTemplate2(string dir, ref List<TemplateListElement> res, int master, ref int curID)
        {
            try
            {
                string[] myDirs = Directory.GetDirectories(dir);
                foreach (string elt in myDirs)
                {
                    string name = elt.Substring(elt.LastIndexOfAny(new[] { '\\', '/' }) + 1);
                    // A folder named temp, in any letter case, is skipped together with everything
                    // beneath it.
                    if (!name.Equals("temp", StringComparison.InvariantCultureIgnoreCase))
                    {
                        TemplateListElement tle = new TemplateListElement();
                        tle.name = name;
                        tle.level = master;
                        // curID is passed by ref and post-incremented, so ids stay unique across
                        // all recursion levels, and each folder's id is fixed before its children
                        // are numbered.
                        tle.id = curID++;
                        tle.type = 1;
                        res.Add(tle);
                        // Each recursive call has its own catch, so a failure inside one subfolder
                        // ends only that subfolder's listing and its siblings are still scanned.
                        // Entries added before a failure stay in res.
                        chercheTVTSTemplate2(elt, ref res, tle.id, ref curID);
                    }
                }
                string[] myFiles = Directory.GetFiles(dir, "*.xml");
                foreach (string elt in myFiles)
                {
                    string name = elt.Substring(elt.LastIndexOfAny(new[] { '\\', '/' }) + 1);
                    int index = name.LastIndexOf('.');
                    if (index != -1)
                    {
                        name = name.Substring(0, index);
                    }
                    TemplateListElement tle = new TemplateListElement();
                    tle.name = name;
                    tle.level = master;
                    tle.id = curID++;
                    res.Add(tle);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns all profiles sorted by profileName, mapping ordinal 0 to Compteur, 1 to Profile
        /// and 2 to ProfileName. On an error the message is stored and logged, and the rows read so
        /// far are returned.
        /// </summary>
        public List<TELREVEXUserProfilePersonalise> getTELREVEXUserProfilePersonaliseList()
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return getTELREVEXUserProfilePersonaliseListCE();
                case 2:
                    return getTELREVEXUserProfilePersonaliseListSQL();
            }
            List<TELREVEXUserProfilePersonalise> res = new List<TELREVEXUserProfilePersonalise>();
            OleDbConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    OleDbCommand myCommand = new OleDbCommand("SELECT * FROM userProfiles ORDER BY userProfiles.profileName;");
                    myCommand.Connection = myConnection;
                    OleDbDataReader myReader = myCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        TELREVEXUserProfilePersonalise pp = new TELREVEXUserProfilePersonalise();
                        if (!myReader.IsDBNull(0))
                        {
                            pp.Compteur = myReader.GetInt32(0);
                        }
                        if (!myReader.IsDBNull(1))
                        {
                            pp.Profile = myReader.GetString(1);
                        }
                        if (!myReader.IsDBNull(2))
                        {
                            pp.ProfileName = myReader.GetString(2);
                        }
                        res.Add(pp);
                    }
                    myReader.Close();
                    myReader.Dispose();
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
                    if (myConnection.State == System.Data.ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int duration = (Environment.TickCount & Int32.MaxValue) - startTime;
                TELREVEX.AjouteDebug("getScheduleLevelsList: duration of SQL: " + duration.ToString() + "ms");
            }
            return res;
        }

        /// <summary>
        /// Rewrites profile and profileName of the userProfiles row whose compteur equals
        /// sl.Compteur. The parameters are positional, so profile must be added before profileName.
        /// A null or empty value is written as "", and other values get a size of (length+1)*2, for
        /// example "Admin" gives 12. Failures are stored in error without being logged.
        /// </summary>
        public void TELREVEXUserProfilePersonaliseUpdateProfile(TELREVEXUserProfilePersonalise sl)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    TELREVEXUserProfilePersonaliseUpdateProfileCE(sl);
                    break;
                case 2:
                    TELREVEXUserProfilePersonaliseUpdateProfileSQL(sl);
                    break;
                default:
                    OleDbConnection myConnection = null;
                    int startTime = Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        myConnection = new OleDbConnection(myConnectionString);
                        if (myConnection != null)
                        {
                            myConnection.Open();
                            string sql = "UPDATE userProfiles SET userProfiles.[profile]=?,userProfiles.[profileName]=?";
                            sql = sql + " WHERE ((userProfiles.compteur)=" + sl.Compteur + ");";
                            OleDbCommand myCommand = new OleDbCommand(sql);
                            if (sl.Profile == null || sl.Profile == "")
                            {
                                myCommand.Parameters.Add("@profile",
                                    System.Data.OleDb.OleDbType.Char, 255).Value = "";
                            }
                            else
                            {
                                int len = sl.Profile.Length;
                                len++;
                                myCommand.Parameters.Add("@profile",
                                    System.Data.OleDb.OleDbType.Char, len * 2).Value = sl.Profile;
                            }
                            if (sl.ProfileName == null || sl.ProfileName == "")
                            {
                                myCommand.Parameters.Add("@profileName",
                                    System.Data.OleDb.OleDbType.Char, 255).Value = "";
                            }
                            else
                            {
                                int len = sl.ProfileName.Length;
                                len++;
                                myCommand.Parameters.Add("@profileName",
                                    System.Data.OleDb.OleDbType.Char, len * 2).Value = sl.ProfileName;
                            }
                            myCommand.Connection = myConnection;
                            myCommand.ExecuteNonQuery();
                            myCommand.Dispose();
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
                            if (myConnection.State == System.Data.ConnectionState.Open)
                            {
                                myConnection.Close();
                            }
                            myConnection.Dispose();
                        }
                    }
                    if (TELREVEX.traceDuration)
                    {
                        int duration = (Environment.TickCount & Int32.MaxValue) - startTime;
                        TELREVEX.AjouteDebug("ScheduleLevelsUpdate: duration of SQL: " + duration.ToString() + "ms");
                    }
                    break;
            }
        }

    }
}
