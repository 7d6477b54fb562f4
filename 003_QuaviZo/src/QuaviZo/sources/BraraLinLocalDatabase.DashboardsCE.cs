/*
 * Reads and writes dashboard entries in the Applications table and rooms in the Room table of a
 * local SQL Server Compact database, as part of BraraLinLocalDatabase. Every method except
 * TELREVEXDashboardDelete1CE opens its own SqlCeConnection: reads use myConnectionStringRead,
 * writes use myConnectionString, and a finally block closes and disposes it. Exceptions are
 * caught, not thrown, so their message is left in the shared error field. When
 * TELREVEX.traceDuration is set, elapsed milliseconds are also logged. Applications rows form a
 * tree in which a row's level holds its parent's Compteur; listing creates a root row when a
 * company has none, and deleting a row with dirType 1 removes its whole subtree.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Data;
using System.Data.SqlServerCe;



namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        /// <summary>
        /// Returns all Applications rows for company_ID, sorted by name; if there are none, it
        /// inserts a "Master Level" root row and returns just that row. On any error the list holds
        /// whatever was read before the failure.
        /// </summary>
        public List<TELREVEXDashboard> getTELREVEXDashboardListCE(int company_ID)
        {
            List<TELREVEXDashboard> l = new List<TELREVEXDashboard>();
            SqlCeConnection dbConnection = null;
            // TickCount turns negative after about 24.9 days of uptime, so clearing the sign bit
            // keeps the start value non-negative.
            int startms = Environment.TickCount & Int32.MaxValue;
            try
            {
                // select
                dbConnection = new SqlCeConnection(myConnectionStringRead);
                if (dbConnection != null)
                {
                    dbConnection.Open();

                    // Columns are read back by position below, so the Applications column order
                    // must match the index each field is read from.
                    string sqlinsel = "SELECT * FROM Applications WHERE ((Applications.company_ID)=" + company_ID + ") ORDER BY Applications.name;";

                    SqlCeCommand command = new SqlCeCommand(sqlinsel);
                    command.Connection = dbConnection;
                    SqlCeDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        TELREVEXDashboard x = new TELREVEXDashboard();
                        // NULL columns are skipped, so their fields keep whatever value a new
                        // TELREVEXDashboard starts with.
                        if (!reader.IsDBNull(0))
                            x.compteur = reader.GetInt32(0);
                        if (!reader.IsDBNull(1))
                            x.company_ID = reader.GetInt32(1);
                        if (!reader.IsDBNull(2))
                            x.name = reader.GetString(2);
                        if (!reader.IsDBNull(3))
                            x.Bdds = reader.GetString(3);
                        if (!reader.IsDBNull(4))
                            x.level = reader.GetInt32(4);
                        if (!reader.IsDBNull(5))
                            x.Param1 = reader.GetString(5);
                        if (!reader.IsDBNull(6))
                            x.Param2 = reader.GetString(6);
                        if (!reader.IsDBNull(7))
                            x.Param3 = reader.GetString(7);
                        if (!reader.IsDBNull(8))
                            x.Param4 = reader.GetString(8);
                        if (!reader.IsDBNull(9))
                            x.Param5 = reader.GetString(9);
                        if (!reader.IsDBNull(10)) x.dirType = reader.GetInt32(10);
                        l.Add(x);
                    }
                    // The reader is closed before the read connection is swapped for a write
                    // connection in the empty case.
                    reader.Close();
                    reader.Dispose();

                    // Only a company with no rows at all gets a root, so calling this again later
                    // finds the inserted row and inserts nothing.
                    if (l.Count == 0)
                    {
                        // close
                        if (dbConnection.State == ConnectionState.Open)
                        {
                            dbConnection.Close();
                        }
                        dbConnection.Dispose();
                        dbConnection = null;

                        // Write
                        dbConnection = new SqlCeConnection(myConnectionString);
                        if (dbConnection != null)
                        {
                            dbConnection.Open();

                            var sqlinsert = "INSERT INTO Applications([name],[level],[dirType],[company_ID]) VALUES (";
                            sqlinsert += "?,";
                            // The default root has level 0, which is the value child lookups in
                            // TELREVEXDashboardDelete1CE match against, and dirType 1.
                            sqlinsert += "'" + "0" + "',";
                            sqlinsert += "'" + "1" + "',";
                            sqlinsert += "'" + company_ID + "');";

                            SqlCeCommand sLCommand = new SqlCeCommand(sqlinsert);
                            // Only the name goes through a parameter; level, dirType and
                            // company_ID are written into the SQL text.
                            sLCommand.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = "Master Level";
                            sLCommand.Connection = dbConnection;
                            sLCommand.ExecuteNonQuery();

                            // @@Identity is read on the same command and connection right after
                            // the insert, so it returns the Compteur just generated for the root
                            // row.
                            sqlinsert = "Select @@Identity";
                            sLCommand.CommandText = sqlinsert;

                            TELREVEXDashboard u = new TELREVEXDashboard();
                            // The returned object is built by hand from the inserted values rather
                            // than reread, so any column defaults the table applies are not
                            // reflected in it.
                            u.compteur = Convert.ToInt32(sLCommand.ExecuteScalar());
                            u.level = 0;
                            u.dirType = 1;
                            u.name = "Master Level";
                            u.company_ID = company_ID;
                            l.Add(u);

                            sLCommand.Dispose();
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                // Failure does not propagate: callers get a possibly empty or partial list and the
                // message in error.
                error = ex.Message;
                TELREVEX.AjouteDebug(error);
            }
            finally
            {
                if (dbConnection != null)
                {
                    if (dbConnection.State == ConnectionState.Open)
                    {
                        dbConnection.Close();
                    }
                    dbConnection.Dispose();
                }
            }

            if (TELREVEX.traceDuration)
            {
                // Difference of two masked tick counts, e.g. start 1000 and end 1250 gives 250 ms.
                int ms = (Environment.TickCount & Int32.MaxValue) - startms;
                TELREVEX.AjouteDebug("getTELREVEXDashboardList: duration of SQL: " + ms.ToString() + "ms");
            }

            return l;
        }

        /// <summary>
        /// Writes every editable column of the row whose Compteur equals user.compteur; if no row
        /// matches, nothing changes and no error is reported.
        /// </summary>
        public void TELREVEXDashboardUpdateCE(TELREVEXDashboard user)
        {
            SqlCeConnection dbConnection = null;
            int startms = Environment.TickCount & Int32.MaxValue;
            try
            {
                dbConnection = new SqlCeConnection(myConnectionString);
                if (dbConnection != null)
                {
                    dbConnection.Open();

                    // The ? markers take the parameters in the order they are added below, so keep
                    // the two lists in step when editing either.
                    var sqlin = "UPDATE Applications SET Applications.[name]=?,Applications.[Bdds]=?";
                    sqlin += ",Applications.[Level]='" + user.level + "'";
                    sqlin += ",Applications.[dirType]='" + user.dirType + "'";
                    sqlin += ",Applications.[Param1]=?";
                    sqlin += ",Applications.[Param2]=?";
                    sqlin += ",Applications.[Param3]=?";
                    sqlin += ",Applications.[Param4]=?";
                    sqlin += ",Applications.[Param5]=?";


                    // The WHERE clause matches the Compteur column, the same value read from
                    // column 0 in getTELREVEXDashboardListCE.
                    sqlin += " WHERE ((Applications.Compteur)=" + user.compteur + ");";

                    // The logged text shows the ? markers, not the parameter values.
                    TELREVEX.AjouteDebug("TELREVEXDashboardUpdate:" + sqlin);


                    SqlCeCommand sqlCommand = new SqlCeCommand(sqlin);
                    // name and Bdds are declared as NVarChar 255 and the Param fields as 4000.
                    sqlCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                    sqlCommand.Parameters.Add("@Bdds", SqlDbType.NVarChar, 255).Value = user.Bdds;
                    sqlCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                    sqlCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                    sqlCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                    sqlCommand.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                    sqlCommand.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;

                    sqlCommand.Connection = dbConnection;
                    sqlCommand.ExecuteNonQuery();
                    sqlCommand.Dispose();
                }

            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("TELREVEXDashboardUpdate: error:" + error);
            }
            finally
            {
                if (dbConnection != null)
                {
                    if (dbConnection.State == ConnectionState.Open)
                    {
                        dbConnection.Close();
                    }
                    dbConnection.Dispose();
                }
            }

            if (TELREVEX.traceDuration)
            {
                int ms = (Environment.TickCount & Int32.MaxValue) - startms;
                TELREVEX.AjouteDebug("TELREVEXDashboardUpdate: duration of SQL: " + ms.ToString() + "ms");
            }
        }

        /// <summary>
        /// Deletes the row whose Compteur is id, together with its ApplicationItems, on a
        /// connection the caller has already opened. With dirType 1 it first deletes every
        /// descendant, recursing with the same dirType so the whole subtree goes.
        /// </summary>
        public void TELREVEXDashboardDelete1CE(ref SqlCeConnection myConnection, int id, int dirType)
        {
            if (dirType == 1)
            {
                // Cascade
                var l = new List<int>();
                // Children are the rows whose level equals this row's Compteur.
                var q = new SqlCeCommand("SELECT * FROM Applications WHERE ((Applications.level)=" + id + ");");
                q.Connection = myConnection;
                var r = q.ExecuteReader();
                while (r.Read())
                {
                    int did = 0;
                    // A NULL or zero Compteur is skipped, so a child row with id 0 is never
                    // deleted here.
                    if (!r.IsDBNull(0)) did = r.GetInt32(0);
                    if (did != 0) l.Add(did);
                }
                // All child ids are collected and the reader closed before any recursive delete
                // runs on the same connection.
                r.Close();
                r.Dispose();

                // Depth first: for root 5 with child 8 and grandchild 12, rows and items go in the
                // order 12, 8, 5, so no child is removed after its parent.
                for (var i = 0; i < l.Count; i++)
                {
                    TELREVEXDashboardDelete1CE(ref myConnection, l[i], dirType);
                }
            }

            // Items attached to this dashboard are removed before the dashboard row itself.
            var sqlDel = "DELETE FROM ApplicationItems WHERE (((ApplicationItems.dashboard)=" + id + "));";
            SqlCeCommand sqlCommand = new SqlCeCommand(sqlDel);
            sqlCommand.Connection = myConnection;
            sqlCommand.ExecuteNonQuery();
            sqlCommand.Dispose();

            var sqlDel2 = "DELETE FROM Applications WHERE (((Applications.Compteur)=" + id + "));";
            SqlCeCommand sqlCommand2 = new SqlCeCommand(sqlDel2);
            sqlCommand2.Connection = myConnection;
            sqlCommand2.ExecuteNonQuery();
            sqlCommand2.Dispose();
        }

        /// <summary>
        /// Opens a write connection and runs the recursive delete on it. Each statement executes on
        /// its own, so an error partway leaves earlier deletes applied.
        /// </summary>
        public void TELREVEXDashboardDeleteCE(int id, int dirType)
        {
            SqlCeConnection dbConnection = null;
            int startms = Environment.TickCount & Int32.MaxValue;
            try
            {
                dbConnection = new SqlCeConnection(myConnectionString);
                if (dbConnection != null)
                {
                    dbConnection.Open();
                    TELREVEXDashboardDelete1CE(ref dbConnection, id, dirType);
                }
            }
            catch (Exception ex)
            {
                // Unlike the other methods, the error is only stored in error and is not logged.
                error = ex.Message;
            }
            finally
            {
                if (dbConnection != null)
                {
                    if (dbConnection.State == ConnectionState.Open)
                    {
                        dbConnection.Close();
                    }
                    dbConnection.Dispose();
                }
            }

            if (TELREVEX.traceDuration)
            {
                int ms = (Environment.TickCount & Int32.MaxValue) - startms;
                TELREVEX.AjouteDebug("TELREVEXDashboardDelete: duration of SQL: " + ms.ToString() + "ms");
            }
        }

        /// <summary>
        /// Inserts user as a new Applications row under company_ID and writes the generated
        /// Compteur back into user.compteur, so the caller's object gains its key. On failure
        /// compteur keeps its previous value.
        /// </summary>
        public void TELREVEXDashboardAddCE(TELREVEXDashboard user, int company_ID)
        {
            SqlCeConnection dbConnection = null;
            int startms = Environment.TickCount & Int32.MaxValue;
            try
            {

                dbConnection = new SqlCeConnection(myConnectionString);
                if (dbConnection != null)
                {
                    dbConnection.Open();

                    var sqlin = "INSERT INTO Applications([company_ID],[name],[Bdds],[Level],[dirType],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";

                    // company_ID, level and dirType are placed in the SQL text as quoted literals;
                    // the string columns go through the ? parameters in the order added below.
                    sqlin += "'" + company_ID + "',";
                    sqlin += "?,";
                    sqlin += "?,";
                    sqlin += "'" + user.level + "',";
                    sqlin += "'" + user.dirType + "',";
                    sqlin += "?,";
                    sqlin += "?,";
                    sqlin += "?,";
                    sqlin += "?,";
                    sqlin += "?);";

                    SqlCeCommand sqlCommand = new SqlCeCommand(sqlin);
                    sqlCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                    sqlCommand.Parameters.Add("@Bdds", SqlDbType.NVarChar, 255).Value = user.Bdds;
                    sqlCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                    sqlCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                    sqlCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                    sqlCommand.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                    sqlCommand.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                    sqlCommand.Connection = dbConnection;
                    sqlCommand.ExecuteNonQuery();

                    sqlin = "Select @@Identity";
                    sqlCommand.CommandText = sqlin;
                    // @@Identity on the same connection returns the key generated by the insert
                    // just above.
                    user.compteur = Convert.ToInt32(sqlCommand.ExecuteScalar());

                    sqlCommand.Dispose();
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed and its message only stored in error, so the caller
                // must check that field.
                error = ex.Message;
            }
            finally
            {
                if (dbConnection != null)
                {
                    if (dbConnection.State == ConnectionState.Open)
                    {
                        dbConnection.Close();
                    }
                    dbConnection.Dispose();
                }
            }

            if (TELREVEX.traceDuration)
            {
                int ms = (Environment.TickCount & Int32.MaxValue) - startms;
                TELREVEX.AjouteDebug("TELREVEXDashboardAdd: duration of SQL: " + ms.ToString() + "ms");
            }
        }

        /// <summary>
        /// Returns every Room whose site column equals site, sorted by name. On error it returns
        /// the rooms read so far and logs the message.
        /// </summary>
        public List<Room> getRoomCE(int site)
        {
            List<Room> l = new List<Room>();
            SqlCeConnection dbConnection = null;
            int startms = Environment.TickCount & Int32.MaxValue;
            try
            {
                dbConnection = new SqlCeConnection(myConnectionStringRead);

                if (dbConnection != null)
                {

                    dbConnection.Open();

                    var sqlinsel = "SELECT * FROM Room WHERE ((Room.site)=" + site + ") ORDER BY Room.name;";
                    SqlCeCommand command = new SqlCeCommand(sqlinsel);
                    command.Connection = dbConnection;
                    SqlCeDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        Room x = new Room();
                        // Column 0 holds the row key, later used by RoomUpdateCE to match
                        // Room.compteur; NULL columns leave the field at the default of a new
                        // Room.
                        if (!reader.IsDBNull(0)) x.id = reader.GetInt32(0);
                        if (!reader.IsDBNull(1)) x.site = reader.GetInt32(1);
                        if (!reader.IsDBNull(2)) x.name = reader.GetString(2);
                        if (!reader.IsDBNull(3)) x.description = reader.GetString(3);
                        if (!reader.IsDBNull(4)) x.calendarName = reader.GetString(4);
                        if (!reader.IsDBNull(5)) x.calendarId = reader.GetString(5);
                        if (!reader.IsDBNull(6)) x.user = reader.GetString(6);
                        if (!reader.IsDBNull(7)) x.password = reader.GetString(7);
                        if (!reader.IsDBNull(8)) x.type = reader.GetInt32(8);
                        if (!reader.IsDBNull(9)) x.capacity = reader.GetInt32(9);
                        if (!reader.IsDBNull(10)) x.Flags1 = reader.GetInt32(10);
                        if (!reader.IsDBNull(11)) x.Flags2 = reader.GetInt32(11);
                        if (!reader.IsDBNull(12)) x.logoID = reader.GetInt32(12);
                        if (!reader.IsDBNull(13)) x.logo = reader.GetString(13);
                        if (!reader.IsDBNull(14)) x.mid = reader.GetInt32(14);
                        if (!reader.IsDBNull(15)) x.order = reader.GetInt32(15);
                        if (!reader.IsDBNull(16)) x.Param1 = reader.GetString(16);
                        if (!reader.IsDBNull(17)) x.Param2 = reader.GetString(17);
                        if (!reader.IsDBNull(18)) x.Param3 = reader.GetString(18);
                        if (!reader.IsDBNull(19)) x.Param4 = reader.GetString(19);
                        if (!reader.IsDBNull(20)) x.Param5 = reader.GetString(20);
                        l.Add(x);
                    }
                    reader.Close();
                    reader.Dispose();
                }

            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("getRoomCE: error=" + error);
            }
            finally
            {
                if (dbConnection != null)
                {
                    if (dbConnection.State == ConnectionState.Open)
                    {
                        dbConnection.Close();
                    }
                    dbConnection.Dispose();
                }
            }

            if (TELREVEX.traceDuration)
            {
                int ms = (Environment.TickCount & Int32.MaxValue) - startms;
                TELREVEX.AjouteDebug("getRoomCE: duration of SQL: " + ms.ToString() + "ms");
            }

            return l;
        }

        /// <summary>
        /// Writes every column of the Room row whose compteur equals user.id; a missing row is
        /// updated silently as zero rows.
        /// </summary>
        public void RoomUpdateCE(Room user)
        {
            SqlCeConnection dbConnection = null;
            int startms = Environment.TickCount & Int32.MaxValue;
            try
            {
                dbConnection = new SqlCeConnection(myConnectionString);
                if (dbConnection != null)
                {
                    dbConnection.Open();

                    var sqlin = "UPDATE Room SET Room.[name]=?";
                    sqlin += ",Room.[Description]=?";
                    sqlin += ",Room.[calendarName]=?";
                    sqlin += ",Room.[calendarID]=?";
                    sqlin += ",Room.[user]=?";
                    sqlin += ",Room.[password]=?";
                    // The integer fields are inlined as quoted literals, while every string
                    // column, including password, goes through a parameter.
                    sqlin += ",Room.[type]='" + user.type + "'";
                    sqlin += ",Room.[capacity]='" + user.capacity + "'";
                    sqlin += ",Room.[Flags1]='" + user.Flags1 + "'";
                    sqlin += ",Room.[Flags2]='" + user.Flags2 + "'";
                    sqlin += ",Room.[logoID]='" + user.logoID + "'";
                    sqlin += ",Room.[logo]=?";
                    sqlin += ",Room.[mid]='" + user.mid + "'";
                    sqlin += ",Room.[order]='" + user.order + "'";
                    sqlin += ",Room.[Param1]=?";
                    sqlin += ",Room.[Param2]=?";
                    sqlin += ",Room.[Param3]=?";
                    sqlin += ",Room.[Param4]=?";
                    sqlin += ",Room.[Param5]=?";

                    // user.id is the value getRoomCE read from column 0, so a Room must come from
                    // that method, or carry a key set the same way, to update the right row.
                    sqlin += " WHERE ((Room.compteur)=" + user.id + ");";

                    // Only the SQL text with ? markers is logged; the name, password and other
                    // parameter values do not appear in the log.
                    TELREVEX.AjouteDebug("RoomUpdateCE:" + sqlin);

                    SqlCeCommand sqlCommand = new SqlCeCommand(sqlin);
                    // These twelve parameters bind, in order, to the twelve ? markers in the
                    // UPDATE text, so their order must match the SET list.
                    sqlCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                    sqlCommand.Parameters.Add("@Description", SqlDbType.NVarChar, 4000).Value = user.description;
                    sqlCommand.Parameters.Add("@calendarName", SqlDbType.NVarChar, 255).Value = user.calendarName;
                    sqlCommand.Parameters.Add("@calendarID", SqlDbType.NVarChar, 255).Value = user.calendarId;
                    sqlCommand.Parameters.Add("@user", SqlDbType.NVarChar, 255).Value = user.user;
                    sqlCommand.Parameters.Add("@password", SqlDbType.NVarChar, 255).Value = user.password;
                    sqlCommand.Parameters.Add("@logo", SqlDbType.NVarChar, 255).Value = user.logo;
                    sqlCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                    sqlCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                    sqlCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                    sqlCommand.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                    sqlCommand.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;

                    sqlCommand.Connection = dbConnection;
                    sqlCommand.ExecuteNonQuery();
                    sqlCommand.Dispose();
                }

            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("RoomUpdateCE error:" + error);
            }
            finally
            {
                if (dbConnection != null)
                {
                    if (dbConnection.State == ConnectionState.Open)
                    {
                        dbConnection.Close();
                    }
                    dbConnection.Dispose();
                }
            }

            if (TELREVEX.traceDuration)
            {
                int ms = (Environment.TickCount & Int32.MaxValue) - startms;
                TELREVEX.AjouteDebug("RoomUpdateCE: duration of SQL: " + ms.ToString() + "ms");
            }
        }

    }
}
