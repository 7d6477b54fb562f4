/*
 * Reads and writes MediaItems rows, the RensDate, RensNum, RensString, RensMemo and
 * ScheduleElementItems rows tied to them, log rows and userProfiles rows in SQL Server through
 * ADO.NET, one method per operation. Each method except the recursive delete helper opens its own
 * SqlConnection, runs its commands, then closes and disposes the connection in a finally block.
 * Failures are caught and written with TELREVEX.AjouteDebug, most methods also keep the message in
 * the shared error field, and the method returns its default result instead of throwing. When
 * TELREVEX.traceDuration is on, most methods log elapsed milliseconds. Deleting an item goes
 * through MediaItemsDelete1SQL, which recurses on a connection that MediaItemsDeleteSQL has
 * already opened.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;


namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        /// <summary>
        /// get all the MediaItems of the CompamyId and type in parameters
        /// </summary>
        public List<MediaItems> getMediaItemsListSQL(int company_ID, TELREVEXUser user, int type)
        {
            // Returns the rows for company_ID and type that this user may see. The list is never
            // null: it is empty when nothing matches, and after a failure it holds whatever items
            // were added before the exception. A company_ID of 0 drops the company filter and a
            // type of 0 drops the type filter. Only queries filtered by company are ordered by
            // compteur.
            List<MediaItems> mediaItemsList = new List<MediaItems>(); // store each line
            SqlConnection myConnection = null;
            // Masking with Int32.MaxValue clears the sign bit, so the start tick is non-negative
            // even after Environment.TickCount has turned negative. The same mask is applied when
            // the elapsed time is taken below.
            int deb = Environment.TickCount & Int32.MaxValue;

            try
            {
                // Queries use myConnectionStringRead, while every method here that changes data
                // uses myConnectionString.
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    // Restricted mode is on when any of the user's five head levels is non-zero. A
                    // null user leaves it off, so no item is hidden. Because it can only be true
                    // with a non-null user, the switch below can read user fields.
                    bool limiteRestreinte = false;
                    if (user != null)
                    {
                        if (user.headLevelDesigns != 0) limiteRestreinte = true;
                        if (user.headLevelVideos != 0) limiteRestreinte = true;
                        if (user.headLevelTemplates != 0) limiteRestreinte = true;
                        if (user.headLevelDatabase != 0) limiteRestreinte = true;
                        if (user.headLevelTemplates1b != 0) limiteRestreinte = true;
                    }
                    
                    myConnection.Open();

                    string sql;
                    if (type != 0)
                    {
                        // The argument counts from 1 while the column counts from 0. For example,
                        // a type argument of 2 queries MediaItems.type = 1, which leaves 0 free to
                        // mean no type filter.
                        type--; // in the database, type begins at 0
                        if (company_ID != 0) sql = "SELECT * FROM MediaItems " +
                                                    "WHERE (((MediaItems.company_ID)=" + company_ID +
                                                    ") AND ((MediaItems.type)=" + type +
                                                    ") ) ORDER BY MediaItems.compteur;";
                        else sql = "SELECT * FROM MediaItems WHERE ((MediaItems.type)=" + type + ");";
                    }
                    else
                    {
                        if (company_ID != 0) sql = "SELECT * FROM MediaItems " +
                                                    "WHERE (((MediaItems.company_ID)=" + company_ID +
                                                    "))ORDER BY MediaItems.compteur;";
                        else sql = "SELECT * FROM MediaItems;";
                    }
                    // company_ID and type are ints written into the statement text, so the command
                    // carries no parameters.
                    SqlCommand ScheduleCommand = new SqlCommand(sql);
                    ScheduleCommand.Connection = myConnection;
                    SqlDataReader myReader;
                    myReader = ScheduleCommand.ExecuteReader();

                    while (myReader.Read())
                    {
                        // The reader overload of getMediaItemSQL builds the item from the row the
                        // reader is currently on.
                        MediaItems mi = getMediaItemSQL(ref myReader);

                        // check what is visible for this user (API)
                        bool isVisible = true;
                        // Only items with a non-zero level are filtered, so items at level 0
                        // always pass. For a filtered type, the item is hidden when the user's
                        // head level for that type is set and differs from the item's masterLevel;
                        // types with no case below are never hidden. Example: with headLevelVideos
                        // 7, a type 1 item with level 3 and masterLevel 5 is dropped, and with
                        // masterLevel 7 it is kept.
                        if ((mi.level != 0) && limiteRestreinte)
                        {
                            switch (mi.type)
                            {
                                case 0: // ScheduleLevel.content_type_design
                                    {
                                        if (user.headLevelDesigns != 0)
                                        {
                                            if (mi.masterLevel != user.headLevelDesigns) isVisible = false;
                                        }
                                    }
                                    break;

                                case 1: // ScheduleLevel.content_type_video 
                                    {
                                        if (user.headLevelVideos != 0)
                                        {
                                            if (mi.masterLevel != user.headLevelVideos) isVisible = false;
                                        }
                                    }
                                    break;

                                case 4: // ScheduleLevel.content_type_template_scheme
                                    {
                                        if (user.headLevelTemplates != 0)
                                        {
                                            if (mi.masterLevel != user.headLevelTemplates) isVisible = false;
                                        }
                                    }
                                    break;

                                case 5: // ScheduleLevel.content_type_template_text
                                    {
                                        // Type 5 is checked against headLevelDatabase, the only
                                        // case whose head level does not share its name with the
                                        // content type.
                                        if (user.headLevelDatabase != 0)
                                        {
                                            if (mi.masterLevel != user.headLevelDatabase) isVisible = false;
                                        }
                                    }
                                    break;

                                case 6: // ScheduleLevel.content_type_template_scheme1b
                                    {
                                        if (user.headLevelTemplates1b != 0)
                                        {
                                            if (mi.masterLevel != user.headLevelTemplates1b) isVisible = false;
                                        }
                                    }
                                    break;
                            }
                        }
                        if (isVisible) mediaItemsList.Add(mi);
                    }
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception ex)
            {
                // The exception is not rethrown: error keeps the message, the debug log receives
                // it, and the caller gets the partial or empty list.
                error = "getMediaItemsListSQL error=" + ex.Message;
                TELREVEX.AjouteDebug(error);
            }
            finally
            {
                // The connection is closed if it is still open and then disposed, on success and
                // on failure alike.
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }

            if (TELREVEX.traceDuration)
            {
                // Elapsed milliseconds since entry: for example, a masked tick of 1250 at entry
                // and 1290 now gives 40ms.
                int dur = (Environment.TickCount & Int32.MaxValue) - deb;
                TELREVEX.AjouteDebug("getMediaItemsList: duration of SQL: " + dur.ToString() + "ms");
            }
            return mediaItemsList;
        }


        public MediaItems getMediaItemSQL(int numID)
        {
            // Looks up one item by its compteur. If no row matches or the query fails, the default
            // MediaItems value is returned.
            MediaItems mediaItems = default;
            SqlConnection myConnection = null;
            int deb = Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // Only the first row read is used, so a duplicate compteur would return just
                    // one item.
                    string sql = "SELECT * FROM MediaItems WHERE (((MediaItems.compteur)=" + numID + "));";
                    SqlCommand ScheduleCommand = new SqlCommand(sql);
                    ScheduleCommand.Connection = myConnection;
                    SqlDataReader myReader;
                    myReader = ScheduleCommand.ExecuteReader();
                    if (myReader.Read())
                    {
                        mediaItems = getMediaItemSQL(ref myReader);
                    }
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception ex)
            {
                // The message is prefixed with the shared fromWho field so the debug log shows
                // which caller asked.
                error = fromWho + " getMediaItemCE:" + ex.Message;
                TELREVEX.AjouteDebug(error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int dur = (Environment.TickCount & Int32.MaxValue) - deb;
                TELREVEX.AjouteDebug("getMediaItem: duration of SQL: " + dur.ToString() + "ms");
            }
            return mediaItems;
        }

        public void updateLevelMediaItemsSQL(int compteur, int level)
        {
            // Sets the level column of the row whose compteur matches. The recursive delete below
            // finds a directory's children by level = id, so changing level moves an item under
            // another directory.
            SqlConnection myConnection = null;
            int deb = Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // level is written as quoted text and left to SQL Server to convert. No row is
                    // touched when compteur matches nothing, and this is not reported.
                    string sql = "UPDATE MediaItems SET MediaItems.[level]='" + level + "' " +
                                 "WHERE ((MediaItems.[compteur])=" + compteur + ");";
                    SqlCommand ScheduleCommand = new SqlCommand(sql);
                    ScheduleCommand.Connection = myConnection;
                    ScheduleCommand.ExecuteNonQuery();
                    ScheduleCommand.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("updateLevelMediaItems error: " + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int dur = (Environment.TickCount & Int32.MaxValue) - deb;
                TELREVEX.AjouteDebug("updateLevelMediaItems: duration of SQL: " + dur.ToString() + "ms");
            }
        }

        public void updateModifsMediaItemsSQL(MediaItems mi, int idUser)
        {
            // Writes the editable fields of mi back to the row keyed by mi.compteur, stamps
            // lastModified, resets flag to false and, for a non-zero idUser, adds a log entry on
            // the same connection.
            SqlConnection myConnection = null;
            int deb = Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    TELREVEX.AjouteDebug("updateModifsMediaItemsCE for " + mi.name);

                    // The five short text fields go through valideLongueur with 255, the size
                    // declared for their parameters below. The results are assigned back to the
                    // fields of mi itself.
                    mi.name = valideLongueur(mi.name, 255);
                    mi.subtype = valideLongueur(mi.subtype, 255);
                    mi.title = valideLongueur(mi.title, 255);
                    mi.description = valideLongueur(mi.description, 255);
                    mi.realName = valideLongueur(mi.realName, 255);
                    // duration, sizex, sizey and _typeIDRens are inlined as quoted text, while the
                    // text fields use parameters. The parameter names here must match the
                    // Parameters.Add calls that follow.
                    string sql = "UPDATE MediaItems SET [lastModified]=@maDate,name=@name,subtype=@subtype,title=@title,description=@description,paramSEI=@paramSEI,condSEI=@condSEI,descriptionRTF=@descriptionRTF,[flag]='false',[Duration]='" + mi.duration.ToString() +
                        "',[sizex]='" + mi.sizex.ToString() +
                        "',[sizey]='" + mi.sizey.ToString() +
                        "',[typeIDRens]='" + mi._typeIDRens.ToString() +
                        "',realName=@realName " +
                        "WHERE ((MediaItems.[compteur])=" + mi.compteur + ");";
                    SqlCommand ScheduleCommand = new SqlCommand(sql);
                    ScheduleCommand.Connection = myConnection;
                    // lastModified takes DateTime.Now from the local clock, not the value held in
                    // mi.
                    ScheduleCommand.Parameters.Add("@maDate", SqlDbType.DateTime).Value = DateTime.Now;
                    // Null and empty strings are both sent as an empty string, so this method
                    // never sets these columns to NULL.
                    if ((mi.name == null) || (mi.name == ""))
                        ScheduleCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = "";
                    else ScheduleCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = mi.name;
                    if ((mi.subtype == null) || (mi.subtype == ""))
                        ScheduleCommand.Parameters.Add("@subtype", SqlDbType.NVarChar, 255).Value = "";
                    else ScheduleCommand.Parameters.Add("@subtype", SqlDbType.NVarChar, 255).Value = mi.subtype;
                    if ((mi.title == null) || (mi.title == ""))
                        ScheduleCommand.Parameters.Add("@title", SqlDbType.NVarChar, 255).Value = "";
                    else ScheduleCommand.Parameters.Add("@title", SqlDbType.NVarChar, 255).Value = mi.title;
                    if ((mi.description == null) || (mi.description == ""))
                        ScheduleCommand.Parameters.Add("@description", SqlDbType.NVarChar, 255).Value = "";
                    else ScheduleCommand.Parameters.Add("@description", SqlDbType.NVarChar, 255).Value = mi.description;
                    if ((mi.paramSEI == null) || (mi.paramSEI == ""))
                        ScheduleCommand.Parameters.Add("@paramSEI", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        // The long text fields get a size computed from their length: i is Length
                        // + 1 and the declared size is i*2. For example, a 100-character paramSEI
                        // is declared with size 202, while an empty one uses 255.
                        int i = mi.paramSEI.Length;
                        i++;
                        ScheduleCommand.Parameters.Add("@paramSEI", SqlDbType.NVarChar, i*2).Value = mi.paramSEI;
                    }
                    if ((mi.condSEI == null) || (mi.condSEI == ""))
                        ScheduleCommand.Parameters.Add("@condSEI", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int i = mi.condSEI.Length;
                        i++;
                        ScheduleCommand.Parameters.Add("@condSEI", SqlDbType.NVarChar, i * 2).Value = mi.condSEI;
                    }
                    if ((mi.descriptionRTF == null) || (mi.descriptionRTF == ""))
                        ScheduleCommand.Parameters.Add("@descriptionRTF", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int i = mi.descriptionRTF.Length;
                        i++;
                        ScheduleCommand.Parameters.Add("@descriptionRTF", SqlDbType.NVarChar, i*2).Value = mi.descriptionRTF;
                    }
                    if ((mi.realName == null) || (mi.realName == ""))
                        ScheduleCommand.Parameters.Add("@realName", SqlDbType.NVarChar, 255).Value = "";
                    else ScheduleCommand.Parameters.Add("@realName", SqlDbType.NVarChar, 255).Value = mi.realName;
                    // If compteur matches no row, nothing changes and no error is raised, yet a
                    // log entry is still written when idUser is set.
                    ScheduleCommand.ExecuteNonQuery();
                    ScheduleCommand.Dispose();

                    // The log row is written only after the update succeeded, because an exception
                    // in ExecuteNonQuery jumps straight to the catch block.
                    if (idUser != 0)
                    {
                        logs log = new logs();
                        log.dt = DateTime.Now;
                        log.idElt = mi.compteur;
                        log.idUser = idUser;
                        log.type = 9;
                        // logsInsertSQL reuses the open connection, so it must run before the
                        // finally block closes it.
                        logsInsertSQL(myConnection, log);
                    }
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("updateModifsMediaItems error: " + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int dur = (Environment.TickCount & Int32.MaxValue) - deb;
                TELREVEX.AjouteDebug("updateModifsMediaItems: duration of SQL: " + dur.ToString() + "ms");
            }
        }

        public void sauveLogsSQL(logs log, int idUser)
        {
            SqlConnection myConnection = null;
            try
            {
                // Inserts log through logsInsertSQL on a fresh connection; a failure is only
                // stored in error and logged.
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    logsInsertSQL(myConnection, log);
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("sauveLogsSQL error: " + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
        }

        public void deleteLogsSQL(int userID)
        {
            SqlConnection myConnection = null;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string sql;
                    // A userID of 0 deletes every row of logs; any other value deletes only the
                    // rows of that user.
                    if (userID == 0) sql = "DELETE FROM logs;";
                    else sql = "DELETE FROM logs WHERE (logs.idUser=" + userID + ");";
                    SqlCommand ScheduleCommand = new SqlCommand(sql);
                    ScheduleCommand.Connection = myConnection;
                    ScheduleCommand.ExecuteNonQuery();
                    ScheduleCommand.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("deleteLogsSQL error: " + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
        }


        public void MediaItemsDelete1SQL(ref SqlConnection myConnection, int id, int dirType, int idUser, string name)
        {
            // Deletes item id and its dependent rows on a connection the caller has already
            // opened. There is no try/catch here, so a failure propagates to the caller;
            // MediaItemsDeleteSQL catches and logs it.
            string sql;
            // dirType 1 marks a directory. Its children are the rows whose level equals id, and
            // they are deleted depth first, before the directory itself.
            if (dirType == 1)
            {
                // c'est un répertoire
                List<int> list = new List<int>();
                sql = "SELECT * FROM MediaItems WHERE ((MediaItems.level)=" + id + ");";
                SqlCommand ScheduleCommand = new SqlCommand(sql);
                ScheduleCommand.Connection = myConnection;
                SqlDataReader myReader;
                myReader = ScheduleCommand.ExecuteReader();

                // Only column 0 of each child row is read, as its id; a NULL or 0 value is
                // skipped.
                while (myReader.Read())
                {
                    int idi = 0;
                    if (!myReader.IsDBNull(0)) idi = myReader.GetInt32(0);
                    if (idi != 0) list.Add(idi);
                }
                // The reader must be closed before recursing, because the recursive calls run new
                // commands on this same connection, which ADO.NET refuses while a reader is open
                // on it unless MARS is enabled. For this reason the ids are collected into list
                // first.
                myReader.Close();
                myReader.Dispose();
                for (int i=0; i < list.Count; i++)
                {
                    // Children are deleted with dirType 1 and idUser 0. Each child is therefore
                    // queried for its own children (a leaf simply returns none), and only the
                    // top-level call writes a log entry.
                    MediaItemsDelete1SQL(ref myConnection, list[i], dirType, 0, "");
                }
            }

            // The statements run one after another without a transaction, so an exception stops at
            // the failing statement and the deletions already made are kept.
            sql = "DELETE FROM MediaItems WHERE (((MediaItems.compteur)=" + id + "));";
            SqlCommand ScheduleCommand1 = new SqlCommand(sql);
            ScheduleCommand1.Connection = myConnection;
            ScheduleCommand1.ExecuteNonQuery();
            ScheduleCommand1.Dispose();

            // The RensDate, RensNum, RensString and RensMemo rows are matched on numId, compared
            // with the same id as the item's compteur.
            sql = "DELETE FROM RensDate WHERE (((RensDate.numId)=" + id + "));";
            ScheduleCommand1 = new SqlCommand(sql);
            ScheduleCommand1.Connection = myConnection;
            ScheduleCommand1.ExecuteNonQuery();
            ScheduleCommand1.Dispose();

            sql = "DELETE FROM RensNum WHERE (((RensNum.numId)=" + id + "));";
            ScheduleCommand1 = new SqlCommand(sql);
            ScheduleCommand1.Connection = myConnection;
            ScheduleCommand1.ExecuteNonQuery();
            ScheduleCommand1.Dispose();

            sql = "DELETE FROM RensString WHERE (((RensString.numId)=" + id + "));";
            ScheduleCommand1 = new SqlCommand(sql);
            ScheduleCommand1.Connection = myConnection;
            ScheduleCommand1.ExecuteNonQuery();
            ScheduleCommand1.Dispose();

            sql = "DELETE FROM RensMemo WHERE (((RensMemo.numId)=" + id + "));";
            ScheduleCommand1 = new SqlCommand(sql);
            ScheduleCommand1.Connection = myConnection;
            ScheduleCommand1.ExecuteNonQuery();
            ScheduleCommand1.Dispose();

            // Schedule entries whose MediaItemID is this id are removed as well.
            sql = "DELETE FROM ScheduleElementItems WHERE ((ScheduleElementItems.MediaItemID)=" + id + ");";
            ScheduleCommand1 = new SqlCommand(sql);
            ScheduleCommand1.Connection = myConnection;
            ScheduleCommand1.ExecuteNonQuery();
            ScheduleCommand1.Dispose();

            if (idUser != 0)
            {
                logs log = new logs();
                log.dt = DateTime.Now;
                // idElt is 0 and the item's name goes in Param1, since the row with compteur id
                // has just been deleted.
                log.idElt = 0;
                log.idUser = idUser;
                log.type = 11;
                log.Param1 = name;
                logsInsertSQL(myConnection, log);
            }
        }

        public void MediaItemsDeleteSQL(int id, int dirType, int idUser, string name)
        {
            //creation de la base et de la req
            SqlConnection myConnection = null;
            // Opens a connection and runs the recursive delete on it. Any failure inside the
            // recursion is caught here, logged, and not reported to the caller.
            int deb = Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();

                    MediaItemsDelete1SQL(ref myConnection, id, dirType, idUser, name);
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("MediaItemsDeleteCE error=" + error.ToString());
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int dur = (Environment.TickCount & Int32.MaxValue) - deb;
                TELREVEX.AjouteDebug("MediaItemsDelete: duration of SQL: " + dur.ToString() + "ms");
            }
        }

        public MediaItems createRootDirectorySQL(string dirName, string name, int company_ID)
        {
            // Creates a top-level directory row for company_ID: level 0, type 1 and dirType 2,
            // with dirName stored as name and name as title. It returns mi with compteur set to
            // the new identity.
            MediaItems mi = new MediaItems();

            //creation de la base et de la req
            SqlConnection myConnection = null;
            int deb = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();

                    mi.level = 0;
                    mi.type = 1;
                    mi.dirType = 2;
                    mi.company_ID = company_ID;
                    mi.name = dirName;
                    mi.title = name;
                    mi.lastModified = DateTime.Now;
                    mi.duration = 0;
                    // sizex, sizey and subtype are those of a freshly constructed MediaItems.
                    // lastModified and created both get the same timestamp through @maDate and
                    // @maDate1.
                    string sql = "INSERT INTO MediaItems([type],[level],[name],[dirType],[title],[subtype],[sizex],[sizey],[lastModified],[created],[company_ID],[Duration]) VALUES (";
                    sql = sql + "'" + mi.type + "',";
                    sql = sql + "'" + mi.level + "',";
                    sql = sql + "@name,";
                    sql = sql + "'" + mi.dirType + "',";
                    sql = sql + "@title,";
                    sql = sql + "@subtype,";
                    sql = sql + "'" + mi.sizex + "',";
                    sql = sql + "'" + mi.sizey + "',";
                    sql = sql + "@maDate,";
                    sql = sql + "@maDate1,";
                    sql = sql + "'" + mi.company_ID + "',";
                    sql = sql + "'" + mi.duration + "');";
                    SqlCommand ScheduleCommand = new SqlCommand(sql);
                    ScheduleCommand.Parameters.Add("@maDate", SqlDbType.DateTime).Value = mi.lastModified;
                    ScheduleCommand.Parameters.Add("@maDate1", SqlDbType.DateTime).Value = mi.lastModified;
                    ScheduleCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = mi.name;
                    ScheduleCommand.Parameters.Add("@title", SqlDbType.NVarChar, 255).Value = mi.title;
                    ScheduleCommand.Parameters.Add("@subtype", SqlDbType.NVarChar, 255).Value = mi.subtype;
                    ScheduleCommand.Connection = myConnection;
                    ScheduleCommand.ExecuteNonQuery();

                    sql = "Select @@Identity";
                    ScheduleCommand.CommandText = sql;
                    // Select @@Identity returns the last identity value produced on this
                    // connection, so it must run on the same open connection right after the
                    // INSERT. On any failure, compteur keeps the value the new object was
                    // constructed with.
                    mi.compteur = Convert.ToInt32(ScheduleCommand.ExecuteScalar());  // int	// numero affecte
                    ScheduleCommand.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("createRootDirectoryC error=" + error.ToString());
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int dur = (Environment.TickCount & Int32.MaxValue) - deb;
                TELREVEX.AjouteDebug("createMediaItems: duration of SQL: " + dur.ToString() + "ms");
            }
            return mi;
        }

        public MediaItems createMediaItemsSQL(int level, int type, int dirType, int company_ID, string name, string filename, int duration, int encoded)
        {
            // Inserts a new item and returns it with compteur filled in. The filename argument
            // becomes name and the name argument becomes title, as in createRootDirectorySQL.
            MediaItems mi = new MediaItems();

            //creation de la base et de la req
            SqlConnection myConnection = null;
            int deb = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();

                    mi.level = level;
                    mi.type = type;
                    mi.dirType = dirType;
                    mi.company_ID = company_ID;
                    mi.name = filename;
                    mi.title = name;
                    mi.lastModified = DateTime.Now;
                    mi.created = mi.lastModified;
                    mi.duration = duration;
                    mi.encoded = encoded;
                    string sql = "INSERT INTO MediaItems([type],[level],[name],[dirType],[title],[subtype],[sizex],[sizey]," +
                                    "[lastModified],[created],[company_ID],[Duration],[encoded]) VALUES (";
                    sql = sql + "'" + mi.type + "',";
                    sql = sql + "'" + mi.level + "',";
                    sql = sql + "@name,";
                    sql = sql + "'" + mi.dirType + "',";
                    sql = sql + "@title,";
                    sql = sql + "@subtype,";
                    sql = sql + "'" + mi.sizex + "',";
                    sql = sql + "'" + mi.sizey + "',";
                    sql = sql + "@maDate,";
                    sql = sql + "@maDate1,";
                    sql = sql + "'" + mi.company_ID + "',";
                    sql = sql + "'" + mi.duration + "',";
                    sql = sql + "'" + mi.encoded + "');";
                    // subtype is set to an empty string after the SQL text is built but before the
                    // parameter is bound, so @subtype never receives null here.
                    if (mi.subtype == null) mi.subtype = "";
                    SqlCommand ScheduleCommand = new SqlCommand(sql);
                    ScheduleCommand.Parameters.Add("@maDate", SqlDbType.DateTime).Value = mi.lastModified;
                    ScheduleCommand.Parameters.Add("@maDate1", SqlDbType.DateTime).Value = mi.lastModified;
                    ScheduleCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = mi.name;
                    ScheduleCommand.Parameters.Add("@title", SqlDbType.NVarChar, 255).Value = mi.title;
                    ScheduleCommand.Parameters.Add("@subtype", SqlDbType.NVarChar, 255).Value = mi.subtype;
                    ScheduleCommand.Connection = myConnection;
                    ScheduleCommand.ExecuteNonQuery();

                    sql = "Select @@Identity";
                    ScheduleCommand.CommandText = sql;
                    // As in createRootDirectorySQL, the identity is read on the same connection
                    // straight after the INSERT.
                    mi.compteur = Convert.ToInt32(ScheduleCommand.ExecuteScalar());  // int	// numero affecte
                    ScheduleCommand.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("createMediaItemsCE error=" + error.ToString());
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int dur = (Environment.TickCount & Int32.MaxValue) - deb;
                TELREVEX.AjouteDebug("createMediaItems: duration of SQL: " + dur.ToString() + "ms");
            }
            return mi;
        }


        public void setMediaItemsDurationSQL(int numID, int duration)
        {
            // Overwrites only the Duration column of the row whose compteur is numID. Unlike the
            // methods around it, it leaves error untouched and logs no duration.
            SqlConnection myConnection = null;
            // sql starts empty so that the catch block can still print it when the failure happens
            // before the statement is built.
            string sql = "";

            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    sql = "UPDATE MediaItems SET MediaItems.[Duration]='" + duration.ToString() +
                        "' WHERE ((MediaItems.[compteur])=" + numID + ");";
                    SqlCommand ScheduleCommand = new SqlCommand(sql);
                    ScheduleCommand.Connection = myConnection;
                    ScheduleCommand.ExecuteNonQuery();
                    ScheduleCommand.Dispose();
                }
            }
            catch (Exception ex)
            {
                TELREVEX.AjouteDebug("error for " + sql + " error:" + ex.Message);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
        }


        // user profil personnalisé

        public List<TELREVEXUserProfilePersonalise> getTELREVEXUserProfilePersonaliseListSQL()
        {
            // Returns every userProfiles row ordered by profileName. A NULL column leaves the
            // matching property at its default, and after a failure the list holds the rows read
            // so far.
            List<TELREVEXUserProfilePersonalise> ScheduleLevelsList = new List<TELREVEXUserProfilePersonalise>(); // store each line
            SqlConnection myConnection = null;

            int deb = Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();

                    string sql;
                    sql = "SELECT * FROM userProfiles ORDER BY userProfiles.profileName;";
                    SqlCommand ScheduleCommand = new SqlCommand(sql);
                    ScheduleCommand.Connection = myConnection;
                    SqlDataReader myReader;
                    myReader = ScheduleCommand.ExecuteReader();

                    while (myReader.Read())
                    {
                        TELREVEXUserProfilePersonalise sl = new TELREVEXUserProfilePersonalise();
                        // Columns are read by position (0 compteur, 1 profile, 2 profileName), so
                        // the table's column order must match.
                        if (!myReader.IsDBNull(0)) sl.Compteur = myReader.GetInt32(0);
                        if (!myReader.IsDBNull(1)) sl.Profile = myReader.GetString(1);
                        if (!myReader.IsDBNull(2)) sl.ProfileName = myReader.GetString(2);
                        ScheduleLevelsList.Add(sl);
                    }
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("getTELREVEXUserProfilePersonaliseListCE error=" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }

            if (TELREVEX.traceDuration)
            {
                int dur = (Environment.TickCount & Int32.MaxValue) - deb;
                TELREVEX.AjouteDebug("getScheduleLevelsList: duration of SQL: " + dur.ToString() + "ms");
            }
            return ScheduleLevelsList;
        }

        public void TELREVEXUserProfilePersonaliseUpdateProfileSQL(TELREVEXUserProfilePersonalise sl)
        {
            //creation de la base et de la req
            SqlConnection myConnection = null;
            // Updates profile and profileName of the row whose compteur is sl.Compteur; null and
            // empty values are written as empty strings.
            int deb = Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string sql = "UPDATE userProfiles SET userProfiles.[profile]=@profile,userProfiles.[profileName]=@profileName";
                    sql = sql + " WHERE ((userProfiles.compteur)=" + sl.Compteur + ");";
                    SqlCommand ScheduleCommand = new SqlCommand(sql);
                    if ((sl.Profile == null) || (sl.Profile == ""))
                        ScheduleCommand.Parameters.Add("@profile", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        // The declared size is (Length + 1) * 2; for example, a 40-character
                        // profile is declared with size 82.
                        int i = sl.Profile.Length;
                        i++;
                        ScheduleCommand.Parameters.Add("@profile", SqlDbType.NVarChar, i*2).Value = sl.Profile;
                    }
                    if ((sl.ProfileName == null) || (sl.ProfileName == ""))
                        ScheduleCommand.Parameters.Add("@profileName", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int i = sl.ProfileName.Length;
                        i++;
                        ScheduleCommand.Parameters.Add("@profileName", SqlDbType.NVarChar, i*2).Value = sl.ProfileName;
                    }
                    ScheduleCommand.Connection = myConnection;
                    ScheduleCommand.ExecuteNonQuery();
                    ScheduleCommand.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("TELREVEXUserProfilePersonaliseUpdateProfileCE error=" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int dur = (Environment.TickCount & Int32.MaxValue) - deb;
                TELREVEX.AjouteDebug("ScheduleLevelsUpdate: duration of SQL: " + dur.ToString() + "ms");
            }
        }

        public int TELREVEXUserProfilePersonaliseAddProfileSQL(string profile, string profileName)
        {
            // ret stays 0 when the insert or the identity read fails, so a return of 0 means no
            // profile id was obtained.
            int ret = 0;

            //creation de la base et de la req
            SqlConnection myConnection = null;
            int deb = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string sql = "INSERT INTO userProfiles([profile],[profileName]) VALUES (";
                    sql = sql + "@profile,";
                    sql = sql + "@profileName);";
                    SqlCommand ScheduleCommand = new SqlCommand(sql);
                    if ((profile == null) || (profile == ""))
                        ScheduleCommand.Parameters.Add("@profile", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int i = profile.Length;
                        i++;
                        ScheduleCommand.Parameters.Add("@profile", SqlDbType.NVarChar, i*2).Value = profile;
                    }
                    if ((profileName == null) || (profileName == ""))
                        ScheduleCommand.Parameters.Add("@profileName", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int i = profileName.Length;
                        i++;
                        ScheduleCommand.Parameters.Add("@profileName", SqlDbType.NVarChar, i*2).Value = profileName;
                    }
                    ScheduleCommand.Connection = myConnection;
                    ScheduleCommand.ExecuteNonQuery();

                    sql = "Select @@Identity";
                    ScheduleCommand.CommandText = sql;
                    // @@Identity is read on the same connection as the INSERT to return the new
                    // profile's compteur.
                    ret = Convert.ToInt32(ScheduleCommand.ExecuteScalar());  // int	// numero affecte
                    ScheduleCommand.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("TELREVEXUserProfilePersonaliseAddProfileCE error=" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int dur = (Environment.TickCount & Int32.MaxValue) - deb;
                TELREVEX.AjouteDebug("ScheduleLevelsAddSubLevel: duration of SQL: " + dur.ToString() + "ms");
            }
            return ret;
        }

        public void TELREVEXUserProfilePersonaliseDeleteSQL(int id)
        {
            //creation de la base et de la req
            SqlConnection myConnection = null;
            // Deletes the userProfiles row whose compteur is id; a missing id deletes nothing and
            // is not reported.
            int deb = Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string sql = "DELETE FROM userProfiles WHERE (((userProfiles.compteur)=" + id + "));";
                    SqlCommand ScheduleCommand = new SqlCommand(sql);
                    ScheduleCommand.Connection = myConnection;
                    ScheduleCommand.ExecuteNonQuery();
                    ScheduleCommand.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("TELREVEXUserProfilePersonaliseDeleteCE error=" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int dur = (Environment.TickCount & Int32.MaxValue) - deb;
                TELREVEX.AjouteDebug("TELREVEXUserProfilePersonaliseDelete: duration of SQL: " + dur.ToString() + "ms");
            }
        }
    }
}
