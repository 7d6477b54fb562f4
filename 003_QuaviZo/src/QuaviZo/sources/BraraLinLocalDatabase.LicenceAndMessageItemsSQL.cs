/*
 * Persists licence items in the Licences table and message items in the MMessageItems table over
 * SQL Server, and reads message items back for one dashboard. Each method opens its own
 * SqlConnection, runs parameterized commands on it, and closes and disposes it in finally, so no
 * connection outlives a call. The batch saves insert items whose compteur is 0 and write the new
 * identity back into the item, update the others by compteur, then delete the items listed in
 * ldiD. Failures inside the database work are caught rather than thrown: each catch stores the
 * message in the shared error field. When TELREVEX.traceDuration is set, each method logs its
 * elapsed milliseconds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        /// <summary>
        /// Saves a licence's items in one pass on a single connection. Each ldi entry with compteur
        /// 0 is inserted and receives its new identity in compteur, every other entry updates the
        /// row with that compteur, and then each ldiD entry is deleted by compteur. Returns true
        /// only when at least one insert ran; updates and deletes leave it false. A failure returns
        /// whatever was reached before it. Neither list is cleared here.
        /// </summary>
        public bool TELREVEXLicenceItemsUpdateAllSQL(TELREVEXLicence dashboard)
        {
            SqlConnection myConnection = null;
            // Masking with Int32.MaxValue clears the sign bit, so the start tick is never
            // negative. The duration below is the later masked tick minus this one: for example,
            // 1350 - 1000 gives 350 ms.
            int traceTick = (Environment.TickCount & System.Int32.MaxValue);
            bool ret = false;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    // Every statement below runs on this one connection with no transaction, so
                    // each commits by itself. A failure midway leaves earlier inserts, updates and
                    // deletes in place.
                    myConnection.Open();

                    // A null or empty ldi skips straight to the deletions.
                    if (dashboard.ldi != null && dashboard.ldi.Count > 0)
                    {
                        for (int n = 0; n < dashboard.ldi.Count; n++)
                        {
                            // A null entry, or one that isn't a TELREVEXLicenceItem, makes user
                            // null. Reading compteur then throws, and the catch ends the whole
                            // save, skipping later items and all deletions.
                            TELREVEXLicenceItem user = dashboard.ldi[n] as TELREVEXLicenceItem;
                            // compteur 0 marks an item never stored. After the insert it holds the
                            // new identity, so a second save of the same item takes the update
                            // branch. For example, identity 57 becomes compteur, and the next call
                            // updates the row whose Compteur is 57.
                            if (user.compteur == 0)
                            {
                                // Build Insert Query.
                                String Query1 = "INSERT INTO Licences([level],[name],[Param1],[Param2],[Param3]) VALUES (";
                                Query1 += "@level,";
                                Query1 += "@name,";
                                Query1 += "@Param1,";
                                Query1 += "@Param2,";
                                Query1 += "@Param3);";

                                SqlCommand myCommand = new SqlCommand(Query1);
                                // level is only written on insert; its SQL type is inferred by
                                // AddWithValue from the item's .NET value.
                                myCommand.Parameters.AddWithValue("@level", user.level);
                                // Inserts limit name to 255 characters and, like the update
                                // branch below, allow 4000 for Param1 to Param3.
                                myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                                // A C# null assigned as Value leaves the parameter unsent and the
                                // command throws, so name and each Param must be non-null. Use
                                // DBNull.Value for a NULL column; an empty string is stored as is.
                                myCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                                myCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                                myCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                                myCommand.Connection = myConnection;
                                // The identity read below must follow on this same open
                                // connection, because @@Identity reports the last identity created
                                // in the current session.
                                myCommand.ExecuteNonQuery();
                                Query1 = "Select @@Identity";
                                // The same command object is reused for the identity query; its
                                // parameters stay attached, but the new text refers to none of
                                // them.
                                myCommand.CommandText = Query1;
                                // SQL Server returns @@Identity as a numeric value, so
                                // Convert.ToInt32 turns it into the int compteur.
                                user.compteur = Convert.ToInt32(myCommand.ExecuteScalar());
                                myCommand.Dispose();
                                // Only inserts set the result, so a pass with only updates and
                                // deletes returns false even when it succeeds.
                                ret = true;

                            }
                            else
                            {
                                // Build UPDATE Query.
                                String Query1 = "UPDATE Licences SET Licences.[name]=@name";
                                Query1 += ",Licences.[Param1]=@Param1";
                                Query1 += ",Licences.[Param2]=@Param2";
                                Query1 += ",Licences.[Param3]=@Param3";
                                // The update changes name and Param1 to Param3 only; level stays
                                // as first inserted. A compteur that matches no row changes
                                // nothing and raises no error.
                                Query1 += " WHERE ((Licences.Compteur)=@compteur);";

                                // Logs only the query text; parameter values are not included.
                                TELREVEX.AjouteDebug("TELREVEXLicenceItemUpdate:" + Query1);
                                SqlCommand myCommand = new SqlCommand(Query1);
                                myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                                myCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                                myCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                                myCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                                myCommand.Parameters.AddWithValue("@compteur", user.compteur);
                                myCommand.Connection = myConnection;
                                myCommand.ExecuteNonQuery();
                                myCommand.Dispose();
                            }
                        }
                    }

                    // Deletions run after all inserts and updates, on the same connection.
                    if (dashboard.ldiD != null && dashboard.ldiD.Count > 0)
                    {
                        for (int n = 0; n < dashboard.ldiD.Count; n++)
                        {
                            TELREVEXLicenceItem user = dashboard.ldiD[n] as TELREVEXLicenceItem;
                            // Each removed item is matched by its compteur. An item never saved
                            // still has 0 and removes any row whose compteur is 0.
                            SqlCommand myCommand = new SqlCommand("DELETE FROM Licences WHERE (((Licences.compteur)=@compteur));");
                            myCommand.Parameters.AddWithValue("@compteur", user.compteur);
                            myCommand.Connection = myConnection;
                            myCommand.ExecuteNonQuery();
                            myCommand.Dispose();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is not rethrown: the message goes into error and the debug log,
                // and ret keeps the value reached so far. No method here resets error on success,
                // so it holds the most recent failure from any of them.
                error = e.Message;
                TELREVEX.AjouteDebug("TELREVEXLicenceItemsUpdateAllCE: error:" + error);
            }
            finally
            {
                // Runs on success and failure alike. If Open threw, State is not Open, so Close is
                // skipped, while Dispose runs whenever the connection object was created.
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            // Governed by the shared TELREVEX.traceDuration flag. The measured time covers the
            // whole method, including opening and closing the connection.
            if (TELREVEX.traceDuration)
            {
                int traceTick2 = (Environment.TickCount & System.Int32.MaxValue);
                int duration = (traceTick2 - traceTick);
                TELREVEX.AjouteDebug("TELREVEXLicenceUpdate: duration of SQL: " + duration.ToString() + "ms");
            }
            return (ret);
        }

        /// <summary>
        /// Deletes the single licence row whose compteur equals id; an id matching no row changes
        /// nothing. A failure is only stored in error and not written to the debug log.
        /// </summary>
        public void TELREVEXLicenceItemDeleteSQL(int id)
        {
            SqlConnection myConnection = null;
            int traceTick = (Environment.TickCount & System.Int32.MaxValue);
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    SqlCommand myCommand = new SqlCommand("DELETE FROM Licences WHERE (((Licences.compteur)=@compteur));");
                    myCommand.Parameters.AddWithValue("@compteur", id);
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
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int traceTick2 = (Environment.TickCount & System.Int32.MaxValue);
                int duration = (traceTick2 - traceTick);
                TELREVEX.AjouteDebug("TELREVEXLicenceDelete: duration of SQL: " + duration.ToString() + "ms");
            }
        }

        /// <summary>
        /// Removes every row of Licences, whatever its level. Errors go to the error field only.
        /// </summary>
        public void TELREVEXLicenceItemClearSQL()
        {
            SqlConnection myConnection = null;
            int traceTick = (Environment.TickCount & System.Int32.MaxValue);
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    SqlCommand myCommand = new SqlCommand("DELETE FROM Licences;");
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
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int traceTick2 = (Environment.TickCount & System.Int32.MaxValue);
                int duration = (traceTick2 - traceTick);
                TELREVEX.AjouteDebug("TELREVEXLicenceItemClearCE: duration of SQL: " + duration.ToString() + "ms");
            }
        }

        /// <summary>
        /// Deletes every licence row whose level equals the licence's level, whatever its ldi list
        /// holds. Items still in memory keep their compteur values, which then refer to removed
        /// rows.
        /// </summary>
        public void TELREVEXLicenceItemDeleteAllSQL(TELREVEXLicence dashboard)
        {
            SqlConnection myConnection = null;
            int traceTick = (Environment.TickCount & System.Int32.MaxValue);
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    SqlCommand myCommand = new SqlCommand("DELETE FROM Licences WHERE (((Licences.level)=@level));");
                    myCommand.Parameters.AddWithValue("@level", dashboard.level);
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
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            // Uses the same label as the trace in TELREVEXLicenceItemDeleteSQL, so a log line
            // alone doesn't tell which of the two ran.
            if (TELREVEX.traceDuration)
            {
                int traceTick2 = (Environment.TickCount & System.Int32.MaxValue);
                int duration = (traceTick2 - traceTick);
                TELREVEX.AjouteDebug("TELREVEXLicenceDelete: duration of SQL: " + duration.ToString() + "ms");
            }
        }

        /// <summary>
        /// Inserts one licence item whatever its compteur and writes the new identity back into
        /// user.compteur. On failure compteur keeps its old value and the message is in error. A
        /// null user throws inside the try and is caught the same way.
        /// </summary>
        public void TELREVEXLicenceItemAddSQL(TELREVEXLicenceItem user)
        {
            SqlConnection myConnection = null;
            int traceTick = (Environment.TickCount & System.Int32.MaxValue);
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();

                    // Same insert text and parameters as the insert branch of
                    // TELREVEXLicenceItemsUpdateAllSQL; keep the two in step when the Licences
                    // columns change.
                    String Query1 = "INSERT INTO Licences([level],[name],[Param1],[Param2],[Param3]) VALUES (";
                    Query1 += "@level,";
                    Query1 += "@name,";
                    Query1 += "@Param1,";
                    Query1 += "@Param2,";
                    Query1 += "@Param3);";

                    SqlCommand myCommand = new SqlCommand(Query1);
                    myCommand.Parameters.AddWithValue("@level", user.level);
                    myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                    myCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                    myCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                    myCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    // Read on the same connection right after the insert, so @@Identity belongs to
                    // this row.
                    Query1 = "Select @@Identity";
                    myCommand.CommandText = Query1;
                    user.compteur = Convert.ToInt32(myCommand.ExecuteScalar());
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
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int traceTick2 = (Environment.TickCount & System.Int32.MaxValue);
                int duration = (traceTick2 - traceTick);
                TELREVEX.AjouteDebug("TELREVEXLicenceAdd: duration of SQL: " + duration.ToString() + "ms");
            }
        }

        /// <summary>
        /// Inserts every ldi item as a new row, ignoring compteur, and overwrites each compteur
        /// with the new identity, so an item already stored gets a second row. ldi isn't checked
        /// for null: a null list throws, is caught into error, and no row is written.
        /// </summary>
        public void TELREVEXLicenceItemAddAllSQL(TELREVEXLicence dashboard)
        {
            SqlConnection myConnection = null;
            int traceTick = (Environment.TickCount & System.Int32.MaxValue);
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();

                    {
                        // Items are written one by one. A failure on one item leaves the earlier
                        // items inserted, with their new compteur, and the later ones unwritten.
                        for (int n = 0; n < dashboard.ldi.Count; n++)
                        {
                            TELREVEXLicenceItem user = dashboard.ldi[n] as TELREVEXLicenceItem;
                            String Query1 = "INSERT INTO Licences([level],[name],[Param1],[Param2],[Param3]) VALUES (";
                            Query1 += "@level,";
                            Query1 += "@name,";
                            Query1 += "@Param1,";
                            Query1 += "@Param2,";
                            Query1 += "@Param3);";

                            SqlCommand myCommand = new SqlCommand(Query1);
                            myCommand.Parameters.AddWithValue("@level", user.level);
                            myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                            myCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                            myCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                            myCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                            myCommand.Connection = myConnection;
                            myCommand.ExecuteNonQuery();
                            Query1 = "Select @@Identity";
                            myCommand.CommandText = Query1;
                            user.compteur = Convert.ToInt32(myCommand.ExecuteScalar());
                            myCommand.Dispose();
                        }
                    }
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
            // Same label as the trace in TELREVEXLicenceItemAddSQL, so the log does not separate
            // single and batch adds.
            if (TELREVEX.traceDuration)
            {
                int traceTick2 = (Environment.TickCount & System.Int32.MaxValue);
                int duration = (traceTick2 - traceTick);
                TELREVEX.AjouteDebug("TELREVEXLicenceAdd: duration of SQL: " + duration.ToString() + "ms");
            }
        }

        /// <summary>
        /// Loads every message row whose dashboard column equals the argument, newest dt first.
        /// Always returns a list: it is empty when nothing matches. On failure it holds the rows
        /// read before the error, with the message in error and the debug log.
        /// </summary>
        public List<TELREVEXMessageItem> getTELREVEXMessageItemListSQL(int dashboard)
        {
            List<TELREVEXMessageItem> ldi = new List<TELREVEXMessageItem>();
            SqlConnection myConnection = null;
            int traceTick = (Environment.TickCount & System.Int32.MaxValue);
            TELREVEX.AjouteDebug("getTELREVEXMessageItemListCE:" + dashboard);
            try
            {
                // Reads use myConnectionStringRead, while every write in this class uses
                // myConnectionString.
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();

                    // SELECT * is read by column position, so the table's columns must stay in the
                    // order compteur, dashboard, type1, mid, order1, name, Param1 to Param5, dt.
                    // Adding or moving a column shifts every index below.
                    SqlCommand myCommand = new SqlCommand("SELECT * FROM MMessageItems WHERE ((MMessageItems.dashboard)=@dashboard) ORDER BY MMessageItems.dt DESC;");
                    myCommand.Parameters.AddWithValue("@dashboard", dashboard);
                    myCommand.Connection = myConnection;
                    SqlDataReader objReader = myCommand.ExecuteReader();
                    while (objReader.Read())
                    {
                        TELREVEXMessageItem detail = new TELREVEXMessageItem();

                        // A NULL column leaves the matching field at whatever a new
                        // TELREVEXMessageItem starts with. GetInt32, GetString and GetDateTime
                        // throw on a column of another SQL type, which ends the loop through the
                        // catch.
                        if (!objReader.IsDBNull(0))
                        {
                            detail.compteur = objReader.GetInt32(0);
                        }
                        if (!objReader.IsDBNull(1))
                        {
                            detail.dashboard = objReader.GetInt32(1);
                        }
                        if (!objReader.IsDBNull(2))
                        {
                            detail.type = objReader.GetInt32(2);
                        }
                        if (!objReader.IsDBNull(3))
                        {
                            detail.mid = objReader.GetInt32(3);
                        }
                        if (!objReader.IsDBNull(4))
                        {
                            // Column 4 is order1 in the table and fills the item's order field,
                            // just as column 2, type1, fills type.
                            detail.order = objReader.GetInt32(4);
                        }
                        if (!objReader.IsDBNull(5))
                        {
                            detail.name = objReader.GetString(5);
                        }
                        if (!objReader.IsDBNull(6))
                        {
                            detail.Param1 = objReader.GetString(6);
                        }
                        if (!objReader.IsDBNull(7))
                        {
                            detail.Param2 = objReader.GetString(7);
                        }
                        if (!objReader.IsDBNull(8))
                        {
                            detail.Param3 = objReader.GetString(8);
                        }
                        if (!objReader.IsDBNull(9))
                        {
                            detail.Param4 = objReader.GetString(9);
                        }
                        if (!objReader.IsDBNull(10))
                        {
                            detail.Param5 = objReader.GetString(10);
                        }
                        if (!objReader.IsDBNull(11))
                        {
                            detail.dt = objReader.GetDateTime(11);
                        }
                        // Rows are appended in reader order, so the list keeps the dt DESC
                        // ordering of the query.
                        ldi.Add(detail);
                    }
                    // The reader is closed here only on the normal path. After an exception, the
                    // finally closes the connection it was reading from.
                    objReader.Close();
                    objReader.Dispose();
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("getTELREVEXMessageList: error:" + error);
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
            if (TELREVEX.traceDuration)
            {
                int traceTick2 = (Environment.TickCount & System.Int32.MaxValue);
                int duration = (traceTick2 - traceTick);
                TELREVEX.AjouteDebug("getTELREVEXMessageList: duration of SQL: " + duration.ToString() + "ms");
            }
            return (ldi);
        }

        /// <summary>
        /// Rewrites one message row, found by compteur, with every field except dashboard,
        /// including dt. A compteur that matches no row updates nothing and reports no error.
        /// </summary>
        public void TELREVEXMessageItemsUpdateSQL(TELREVEXMessageItem user)
        {
            SqlConnection myConnection = null;
            int traceTick = (Environment.TickCount & System.Int32.MaxValue);
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    {
                        // Build UPDATE Query.
                        String Query1 = "UPDATE MMessageItems SET MMessageItems.[name]=@name";
                        // The table columns are named type1 and order1, while the item fields are
                        // type and order; the parameters bridge the two names.
                        Query1 += ",MMessageItems.[type1]=@type1";
                        Query1 += ",MMessageItems.[mid]=@mid";
                        Query1 += ",MMessageItems.[order1]=@order1";
                        Query1 += ",MMessageItems.[Param1]=@Param1";
                        Query1 += ",MMessageItems.[Param2]=@Param2";
                        Query1 += ",MMessageItems.[Param3]=@Param3";
                        Query1 += ",MMessageItems.[Param4]=@Param4";
                        Query1 += ",MMessageItems.[Param5]=@Param5";
                        Query1 += ",MMessageItems.[dt]=@maDate";
                        Query1 += " WHERE ((MMessageItems.Compteur)=@compteur);";

                        TELREVEX.AjouteDebug("TELREVEXMessageItemUpdate:" + Query1);
                        SqlCommand myCommand = new SqlCommand(Query1);
                        // SqlDbType.DateTime covers a narrower range than .NET DateTime, so a dt
                        // such as DateTime.MinValue makes the command throw, and the catch records
                        // it.
                        myCommand.Parameters.Add("@maDate", SqlDbType.DateTime).Value = user.dt;
                        myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                        myCommand.Parameters.AddWithValue("@type1", user.type);
                        myCommand.Parameters.AddWithValue("@mid", user.mid);
                        myCommand.Parameters.AddWithValue("@order1", user.order);
                        // The updates and the inserts accept up to 4000 characters for each Param.
                        myCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                        myCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                        myCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                        myCommand.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                        myCommand.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                        myCommand.Parameters.AddWithValue("@compteur", user.compteur);
                        myCommand.Connection = myConnection;
                        myCommand.ExecuteNonQuery();
                        myCommand.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                // Unlike the single deletes and adds, this failure is also written to the debug
                // log.
                TELREVEX.AjouteDebug("TELREVEXMessageUpdate: error:" + error);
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
            if (TELREVEX.traceDuration)
            {
                int traceTick2 = (Environment.TickCount & System.Int32.MaxValue);
                int duration = (traceTick2 - traceTick);
                TELREVEX.AjouteDebug("TELREVEXMessageUpdate: duration of SQL: " + duration.ToString() + "ms");
            }
        }

        /// <summary>
        /// Same three-step save as TELREVEXLicenceItemsUpdateAllSQL, applied to MMessageItems. It
        /// inserts items with compteur 0 and stores their identity, updates the rest by compteur,
        /// then deletes each ldiD entry. Returns true only when something was inserted.
        /// </summary>
        public bool TELREVEXMessageItemsUpdateAllSQL(TELREVEXMessage dashboard)
        {
            SqlConnection myConnection = null;
            int traceTick = (Environment.TickCount & System.Int32.MaxValue);
            bool ret = false;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();

                    if (dashboard.ldi != null && dashboard.ldi.Count > 0)
                    {
                        for (int n = 0; n < dashboard.ldi.Count; n++)
                        {
                            TELREVEXMessageItem user = dashboard.ldi[n] as TELREVEXMessageItem;
                            // compteur 0 selects the insert. Any other value takes the update
                            // branch, even one whose row was already removed, and then no row
                            // changes.
                            if (user.compteur == 0)
                            {
                                // Build Insert Query.
                                String Query1 = "INSERT INTO MMessageItems([dashboard],[type1],[mid],[order1],[name],[Param1],[Param2],[Param3],[Param4],[Param5],[dt]) VALUES (";

                                Query1 += "@dashboard,";
                                Query1 += "@type1,";
                                Query1 += "@mid,";
                                Query1 += "@order1,";
                                Query1 += "@name,";
                                Query1 += "@Param1,";
                                Query1 += "@Param2,";
                                Query1 += "@Param3,";
                                Query1 += "@Param4,";
                                Query1 += "@Param5,";
                                Query1 += "@maDate);";

                                SqlCommand myCommand = new SqlCommand(Query1);
                                // The dashboard value comes from each item, not from the
                                // TELREVEXMessage passed in. Items must carry the right dashboard
                                // before saving.
                                myCommand.Parameters.AddWithValue("@dashboard", user.dashboard);
                                myCommand.Parameters.AddWithValue("@type1", user.type);
                                myCommand.Parameters.AddWithValue("@mid", user.mid);
                                myCommand.Parameters.AddWithValue("@order1", user.order);
                                myCommand.Parameters.Add("@maDate", SqlDbType.DateTime).Value = user.dt;
                                myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                                myCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                                myCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                                myCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                                myCommand.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                                myCommand.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                                myCommand.Connection = myConnection;
                                myCommand.ExecuteNonQuery();
                                Query1 = "Select @@Identity";
                                myCommand.CommandText = Query1;
                                // Written back into the item so the caller's object matches its
                                // row and a later save updates rather than inserts.
                                user.compteur = Convert.ToInt32(myCommand.ExecuteScalar());
                                myCommand.Dispose();
                                ret = true;

                            }
                            else
                            {
                                // Build UPDATE Query.
                                String Query1 = "UPDATE MMessageItems SET MMessageItems.[name]=@name";
                                Query1 += ",MMessageItems.[type1]=@type1";
                                Query1 += ",MMessageItems.[mid]=@mid";
                                Query1 += ",MMessageItems.[order1]=@order1";
                                Query1 += ",MMessageItems.[Param1]=@Param1";
                                Query1 += ",MMessageItems.[Param2]=@Param2";
                                Query1 += ",MMessageItems.[Param3]=@Param3";
                                Query1 += ",MMessageItems.[Param4]=@Param4";
                                Query1 += ",MMessageItems.[Param5]=@Param5";
                                Query1 += ",MMessageItems.[dt]=@maDate";
                                // dashboard is not among the updated columns, so a saved item
                                // keeps the dashboard it was inserted with.
                                Query1 += " WHERE ((MMessageItems.Compteur)=@compteur);";

                                TELREVEX.AjouteDebug("TELREVEXMessageItemUpdate:" + Query1);
                                SqlCommand myCommand = new SqlCommand(Query1);
                                myCommand.Parameters.Add("@maDate", SqlDbType.DateTime).Value = user.dt;
                                myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                                myCommand.Parameters.AddWithValue("@type1", user.type);
                                myCommand.Parameters.AddWithValue("@mid", user.mid);
                                myCommand.Parameters.AddWithValue("@order1", user.order);
                                myCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                                myCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                                myCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                                myCommand.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                                myCommand.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                                myCommand.Parameters.AddWithValue("@compteur", user.compteur);
                                myCommand.Connection = myConnection;
                                myCommand.ExecuteNonQuery();
                                myCommand.Dispose();
                            }
                        }
                    }

                    // Runs after the inserts and updates, so an item present in both ldi and ldiD
                    // is saved and then deleted within the same call.
                    if (dashboard.ldiD != null && dashboard.ldiD.Count > 0)
                    {
                        for (int n = 0; n < dashboard.ldiD.Count; n++)
                        {
                            TELREVEXMessageItem user = dashboard.ldiD[n] as TELREVEXMessageItem;
                            SqlCommand myCommand = new SqlCommand("DELETE FROM MMessageItems WHERE (((MMessageItems.compteur)=@compteur));");
                            myCommand.Parameters.AddWithValue("@compteur", user.compteur);
                            myCommand.Connection = myConnection;
                            myCommand.ExecuteNonQuery();
                            myCommand.Dispose();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The exception ends the remaining work. What already ran stays committed, and ret
                // reports whether an insert happened before the failure.
                error = e.Message;
                TELREVEX.AjouteDebug("TELREVEXMessageItemsUpdateAllCE: error:" + error);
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
            if (TELREVEX.traceDuration)
            {
                int traceTick2 = (Environment.TickCount & System.Int32.MaxValue);
                int duration = (traceTick2 - traceTick);
                TELREVEX.AjouteDebug("TELREVEXMessageUpdate: duration of SQL: " + duration.ToString() + "ms");
            }
            return (ret);
        }

        /// <summary>
        /// Deletes the single message row whose compteur equals id. An id matching no row leaves
        /// the table unchanged and sets no error.
        /// </summary>
        public void TELREVEXMessageItemDeleteSQL(int id)
        {
            SqlConnection myConnection = null;
            int traceTick = (Environment.TickCount & System.Int32.MaxValue);
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    SqlCommand myCommand = new SqlCommand("DELETE FROM MMessageItems WHERE (((MMessageItems.compteur)=@compteur));");
                    myCommand.Parameters.AddWithValue("@compteur", id);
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
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int traceTick2 = (Environment.TickCount & System.Int32.MaxValue);
                int duration = (traceTick2 - traceTick);
                TELREVEX.AjouteDebug("TELREVEXMessageDelete: duration of SQL: " + duration.ToString() + "ms");
            }
        }

        /// <summary>
        /// Removes every row of MMessageItems across all dashboards; errors go to the error field
        /// only.
        /// </summary>
        public void TELREVEXMessageItemClearSQL()
        {
            SqlConnection myConnection = null;
            int traceTick = (Environment.TickCount & System.Int32.MaxValue);
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    SqlCommand myCommand = new SqlCommand("DELETE FROM MMessageItems;");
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
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int traceTick2 = (Environment.TickCount & System.Int32.MaxValue);
                int duration = (traceTick2 - traceTick);
                TELREVEX.AjouteDebug("TELREVEXMessageItemClearCE: duration of SQL: " + duration.ToString() + "ms");
            }
        }

        /// <summary>
        /// The TELREVEXMessage's compteur is matched against the dashboard column. This deletes all
        /// messages of that dashboard, not only the items in its lists.
        /// </summary>
        public void TELREVEXMessageItemDeleteAllSQL(TELREVEXMessage dashboard)
        {
            SqlConnection myConnection = null;
            int traceTick = (Environment.TickCount & System.Int32.MaxValue);
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    SqlCommand myCommand = new SqlCommand("DELETE FROM MMessageItems WHERE (((MMessageItems.dashboard)=@dashboard));");
                    // The items' own dashboard fields play no part here. Rows saved under a
                    // different dashboard value than this compteur stay in the table.
                    myCommand.Parameters.AddWithValue("@dashboard", dashboard.compteur);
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
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int traceTick2 = (Environment.TickCount & System.Int32.MaxValue);
                int duration = (traceTick2 - traceTick);
                TELREVEX.AjouteDebug("TELREVEXMessageDelete: duration of SQL: " + duration.ToString() + "ms");
            }
        }

        /// <summary>
        /// Inserts one message item, taking dashboard from the item, and stores the new identity in
        /// user.compteur. The column list matches the insert branch of
        /// TELREVEXMessageItemsUpdateAllSQL and the loop in TELREVEXMessageItemAddAllSQL, so change
        /// all three together.
        /// </summary>
        public void TELREVEXMessageItemAddSQL(TELREVEXMessageItem user)
        {
            SqlConnection myConnection = null;
            int traceTick = (Environment.TickCount & System.Int32.MaxValue);
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();

                    String Query1 = "INSERT INTO MMessageItems([dashboard],[type1],[mid],[order1],[name],[Param1],[Param2],[Param3],[Param4],[Param5],[dt]) VALUES (";
                    Query1 += "@dashboard,";
                    Query1 += "@type1,";
                    Query1 += "@mid,";
                    Query1 += "@order1,";
                    Query1 += "@name,";
                    Query1 += "@Param1,";
                    Query1 += "@Param2,";
                    Query1 += "@Param3,";
                    Query1 += "@Param4,";
                    Query1 += "@Param5,";
                    Query1 += "@maDate);";

                    SqlCommand myCommand = new SqlCommand(Query1);
                    myCommand.Parameters.AddWithValue("@dashboard", user.dashboard);
                    myCommand.Parameters.AddWithValue("@type1", user.type);
                    myCommand.Parameters.AddWithValue("@mid", user.mid);
                    myCommand.Parameters.AddWithValue("@order1", user.order);
                    myCommand.Parameters.Add("@maDate", SqlDbType.DateTime).Value = user.dt;
                    myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                    myCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                    myCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                    myCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                    myCommand.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                    myCommand.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    Query1 = "Select @@Identity";
                    myCommand.CommandText = Query1;
                    // Not reached if the insert throws, so compteur then keeps its previous value.
                    user.compteur = Convert.ToInt32(myCommand.ExecuteScalar());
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
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int traceTick2 = (Environment.TickCount & System.Int32.MaxValue);
                int duration = (traceTick2 - traceTick);
                TELREVEX.AjouteDebug("TELREVEXMessageAdd: duration of SQL: " + duration.ToString() + "ms");
            }
        }

        /// <summary>
        /// Inserts every ldi item as a new row regardless of compteur, overwriting each compteur
        /// with its new identity. ldiD is ignored, and ldi isn't checked for null. Each row's
        /// dashboard comes from the item, not from the TELREVEXMessage passed in.
        /// </summary>
        public void TELREVEXMessageItemAddAllSQL(TELREVEXMessage dashboard)
        {
            SqlConnection myConnection = null;
            int traceTick = (Environment.TickCount & System.Int32.MaxValue);
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();

                    {
                        // One insert and one identity read per item on the shared connection. A
                        // failure stops the loop, leaving the earlier items inserted and the later
                        // ones unwritten.
                        for (int n = 0; n < dashboard.ldi.Count; n++)
                        {
                            TELREVEXMessageItem user = dashboard.ldi[n] as TELREVEXMessageItem;
                            String Query1 = "INSERT INTO MMessageItems([dashboard],[type1],[mid],[order1],[name],[Param1],[Param2],[Param3],[Param4],[Param5],[dt]) VALUES (";
                            Query1 += "@dashboard,";
                            Query1 += "@type1,";
                            Query1 += "@mid,";
                            Query1 += "@order1,";
                            Query1 += "@name,";
                            Query1 += "@Param1,";
                            Query1 += "@Param2,";
                            Query1 += "@Param3,";
                            Query1 += "@Param4,";
                            Query1 += "@Param5,";
                            Query1 += "@maDate);";

                            SqlCommand myCommand = new SqlCommand(Query1);
                            myCommand.Parameters.AddWithValue("@dashboard", user.dashboard);
                            myCommand.Parameters.AddWithValue("@type1", user.type);
                            myCommand.Parameters.AddWithValue("@mid", user.mid);
                            myCommand.Parameters.AddWithValue("@order1", user.order);
                            myCommand.Parameters.Add("@maDate", SqlDbType.DateTime).Value = user.dt;
                            myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                            myCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                            myCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                            myCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                            myCommand.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                            myCommand.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                            myCommand.Connection = myConnection;
                            myCommand.ExecuteNonQuery();
                            Query1 = "Select @@Identity";
                            myCommand.CommandText = Query1;
                            user.compteur = Convert.ToInt32(myCommand.ExecuteScalar());
                            myCommand.Dispose();
                        }
                    }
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
            // Same label as the trace in TELREVEXMessageItemAddSQL, so a log line alone doesn't
            // tell which of the two ran.
            if (TELREVEX.traceDuration)
            {
                int traceTick2 = (Environment.TickCount & System.Int32.MaxValue);
                int duration = (traceTick2 - traceTick);
                TELREVEX.AjouteDebug("TELREVEXMessageAdd: duration of SQL: " + duration.ToString() + "ms");
            }
        }
    }
}
