/*
 * Reads and writes dashboards, stored in the Applications table, and their items, stored in
 * ApplicationItems. Every public method except TELREVEXDashboardDelete1 switches on
 * TELREVEX.typeDB: 1 and 2 hand the same arguments to the CE and SQL variants, and any other value
 * runs the OLE DB code here. Each OLE DB branch opens its own connection, using
 * myConnectionStringRead for the two list readers and myConnectionString for writes. It closes
 * that connection in finally and puts any exception message into the shared error field instead of
 * throwing. When TELREVEX.traceDuration is set, it also logs the elapsed milliseconds through
 * TELREVEX.AjouteDebug. Inserts read back the generated key with Select @@Identity and store it in
 * compteur, the key that the updates and deletes match on.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.OleDb;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Security.Claims;
using DevExtreme.AspNet.Data;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        /// <summary>
        /// Returns the items of one dashboard, sorted by their order column. Any TELREVEX.typeDB value
        /// other than 1 or 2 falls to this OLE DB branch, so the local database is the default
        /// engine.
        /// </summary>
        public List<TELREVEXDashboardItem> getTELREVEXDashboardItemList(int dashboard)
        {
            switch (TELREVEX.typeDB)
            {
                default:
                    List<TELREVEXDashboardItem> ldi = new List<TELREVEXDashboardItem>();
                    TELREVEXDashboardItem user;
                    OleDbConnection myConnection = null;
                    OleDbDataReader oleDbDataReader;
                    OleDbCommand myCommand;
                    // TickCount turns negative once the system has been up long enough. Masking
                    // with Int32.MaxValue clears the sign bit, so start stays in
                    // 0..Int32.MaxValue; a TickCount of -5, for example, becomes 2147483643. The
                    // stop value taken after the query is masked the same way so the two can be
                    // subtracted.
                    int start = System.Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        // Reads go through myConnectionStringRead, while the update, add and
                        // delete methods below open myConnectionString.
                        myConnection = new OleDbConnection(myConnectionStringRead);
                        if (myConnection != null)
                        {
                            myConnection.Open();
                            // The dashboard id is concatenated into the SQL as a number. The rows
                            // come back ascending by the order column, which is bracketed because
                            // ORDER is an SQL keyword.
                            string mySelectQuery = "SELECT * FROM ApplicationItems WHERE ((ApplicationItems.dashboard)=" + dashboard + ") ORDER BY ApplicationItems.[order];";
                            myCommand = new OleDbCommand(mySelectQuery);
                            myCommand.Connection = myConnection;
                            oleDbDataReader = myCommand.ExecuteReader();
                            while (oleDbDataReader.Read())
                            {
                                // Fields are read by ordinal from SELECT *, so the table's columns
                                // must run compteur, dashboard, type, mid, order, name, then
                                // Param1 to Param5. A NULL column leaves that field at the value a
                                // new item starts with.
                                user = new TELREVEXDashboardItem();
                                if (!oleDbDataReader.IsDBNull(0)) user.compteur = oleDbDataReader.GetInt32(0);
                                if (!oleDbDataReader.IsDBNull(1)) user.dashboard = oleDbDataReader.GetInt32(1);
                                if (!oleDbDataReader.IsDBNull(2)) user.type = oleDbDataReader.GetInt32(2);
                                if (!oleDbDataReader.IsDBNull(3)) user.mid = oleDbDataReader.GetInt32(3);
                                if (!oleDbDataReader.IsDBNull(4)) user.order = oleDbDataReader.GetInt32(4);
                                if (!oleDbDataReader.IsDBNull(5)) user.name = oleDbDataReader.GetString(5);
                                if (!oleDbDataReader.IsDBNull(6)) user.Param1 = oleDbDataReader.GetString(6);
                                if (!oleDbDataReader.IsDBNull(7)) user.Param2 = oleDbDataReader.GetString(7);
                                if (!oleDbDataReader.IsDBNull(8)) user.Param3 = oleDbDataReader.GetString(8);
                                if (!oleDbDataReader.IsDBNull(9)) user.Param4 = oleDbDataReader.GetString(9);
                                if (!oleDbDataReader.IsDBNull(10)) user.Param5 = oleDbDataReader.GetString(10);
                                ldi.Add(user);
                            }

                            // The reader is closed here, before finally closes the connection. If
                            // ExecuteReader or a Get call throws, this step is skipped and only
                            // the connection is disposed.
                            oleDbDataReader.Close();
                            oleDbDataReader.Dispose();
                        }
                    }
                    catch (Exception e)
                    {
                        // Nothing is rethrown: the message goes to the shared error field and to
                        // the debug log. The items read before the failure are still returned,
                        // possibly none, so an empty list alone does not tell an unknown dashboard
                        // from a failed query.
                        error = e.Message;
                        TELREVEX.AjouteDebug(error);
                    }
                    finally
                    {
                        // The connection is closed and disposed on success and on failure alike.
                        // Close is only attempted when Open succeeded.
                        if (myConnection != null)
                        {
                            if (myConnection.State == System.Data.ConnectionState.Open)
                            {
                                myConnection.Close();
                            }
                            myConnection.Dispose();
                        }
                    }
                    // Timing is logged only when TELREVEX.traceDuration is set, and it is measured even
                    // when the query failed.
                    if (TELREVEX.traceDuration)
                    {
                        int stop = System.Environment.TickCount & Int32.MaxValue; ;
                        // Because start is taken before the try, the figure covers opening,
                        // querying and closing. For example, start 1000 and stop 1250 log 250ms.
                        int resultTimer = stop - start;
                        TELREVEX.AjouteDebug("getTELREVEXDashboardList: duration of SQL: " + resultTimer.ToString() + "ms");
                    }
                    return (ldi);
                case 1:
                    // Only the default branch has the timing and error handling shown here; cases
                    // 1 and 2 return whatever their variant returns.
                    return (getTELREVEXDashboardItemListCE(dashboard));
                case 2:
                    return (getTELREVEXDashboardItemListSQL(dashboard));
            }
        }
        /// <summary>
        /// Rewrites every editable column of one ApplicationItems row, matched on user.compteur,
        /// and leaves its dashboard column unchanged. A compteur that matches no row updates
        /// nothing and raises no error, since ExecuteNonQuery just affects zero rows.
        /// </summary>
        public void TELREVEXDashboardItemsUpdate(TELREVEXDashboardItem user)
        {
            switch (TELREVEX.typeDB)
            {
                default:
                    string requete;
                    OleDbConnection myConnection = null;
                    OleDbCommand myCommand;
                    int start = System.Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        myConnection = new OleDbConnection(myConnectionString);
                        if (myConnection != null)
                        {
                            myConnection.Open();
                            //parametrable à la volée
                            requete = "UPDATE ApplicationItems SET ApplicationItems.[name]=?";
                            // type, mid and order are written into the SQL text as quoted
                            // literals, while name and Param1 to Param5 are sent as parameters.
                            requete = requete + ",ApplicationItems.[type]='" + user.type + "'";
                            requete = requete + ",ApplicationItems.[mid]='" + user.mid + "'";
                            requete = requete + ",ApplicationItems.[order]='" + user.order + "'";
                            requete = requete + ",ApplicationItems.[Param1]=?";
                            requete = requete + ",ApplicationItems.[Param2]=?";
                            requete = requete + ",ApplicationItems.[Param3]=?";
                            requete = requete + ",ApplicationItems.[Param4]=?";
                            requete = requete + ",ApplicationItems.[Param5]=?";
                            requete = requete + " WHERE ((ApplicationItems.Compteur)=" + user.compteur + ");";
                            // The logged text still shows ? marks where name and the Param values
                            // will be bound.
                            TELREVEX.AjouteDebug("TELREVEXDashboardItem:" + requete);
                            myCommand = new OleDbCommand(requete);
                            // OLE DB binds ? placeholders by position, not by the @ names. These
                            // Add calls must therefore stay in the same order as the ? marks in
                            // requete: name first, then Param1 to Param5. The declared sizes are
                            // 255 for name and 4000 for each Param.
                            myCommand.Parameters.Add("@name", System.Data.OleDb.OleDbType.Char, 255).Value = user.name;
                            myCommand.Parameters.Add("@Param1", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param1;
                            myCommand.Parameters.Add("@Param2", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param2;
                            myCommand.Parameters.Add("@Param3", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param3;
                            myCommand.Parameters.Add("@Param4", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param4;
                            myCommand.Parameters.Add("@Param5", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param5;
                            myCommand.Connection = myConnection;
                            myCommand.ExecuteNonQuery();
                            myCommand.Dispose();
                        }
                    }
                    catch (Exception e)
                    {
                        // Unlike the readers and the delete methods, this branch only stores the
                        // message in error and writes nothing to the debug log.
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
                        int stop = System.Environment.TickCount & Int32.MaxValue; ;
                        int resultTimer = stop - start;
                        TELREVEX.AjouteDebug("TELREVEXDashboardUpdate: duration of SQL: " + resultTimer.ToString() + "ms");
                    }
                    break;
                case 1:
                    TELREVEXDashboardItemsUpdateCE(user);
                    break;
                case 2:
                    TELREVEXDashboardItemsUpdateSQL(user);
                    break;
            }
        }
        /// <summary>
        /// Saves a dashboard and its item lists in one pass. The dashboard row is written first
        /// through TELREVEXDashboardUpdate, which opens its own connection and follows its own engine
        /// switch. Then each item in ldi is inserted or updated, and then each item in ldiD is
        /// deleted.
        /// </summary>
        public bool TELREVEXDashboardItemsUpdateAll(TELREVEXDashboard dashboard)
        {
            // In the default branch TELREVEXDashboardUpdate catches its own errors, so a failure
            // there does not stop the item writes below.
            TELREVEXDashboardUpdate(dashboard);
            switch (TELREVEX.typeDB)
            {
                default:
                    string requete;
                    TELREVEXDashboardItem user;
                    OleDbConnection myConnection = null;
                    int start = System.Environment.TickCount & Int32.MaxValue;
                    // result is set true only when an item is inserted. A save whose ldi holds
                    // items with compteur 0 and 7 returns true. One holding only compteur 7, or
                    // one that fails before its first insert, returns false, even though the
                    // update may have run.
                    bool result = false;
                    try
                    {
                        myConnection = new OleDbConnection(myConnectionString);
                        if (myConnection != null)
                        {
                            myConnection.Open();

                            // A null or empty ldi skips straight to the deletions in ldiD.
                            if (dashboard.ldi != null)
                            {
                                if (dashboard.ldi.Count > 0)
                                {
                                    // All inserts, updates and deletes share this one open
                                    // connection and run without a transaction. An exception stops
                                    // the loop with the earlier statements already applied and the
                                    // remaining ones, including every deletion, not run.
                                    for (int i = 0; i < dashboard.ldi.Count; i++)
                                    {
                                        user = dashboard.ldi[i];
                                        // compteur 0 marks an item not stored yet, which is
                                        // inserted and given its new key. Any other value is taken
                                        // as an existing row and updated in place.
                                        if (user.compteur == 0)
                                        {
                                            // The column list and placeholders line up: four
                                            // quoted literals for dashboard, type, mid and order,
                                            // then six ? marks filled in order by the six
                                            // parameters added below.
                                            requete = "INSERT INTO ApplicationItems([dashboard],[type],[mid],[order],[name],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                                            requete = requete + "'" + user.dashboard + "',";
                                            requete = requete + "'" + user.type + "',";
                                            requete = requete + "'" + user.mid + "',";
                                            requete = requete + "'" + user.order + "',";
                                            requete = requete + "?,";
                                            requete = requete + "?,";
                                            requete = requete + "?,";
                                            requete = requete + "?,";
                                            requete = requete + "?,";
                                            requete = requete + "?);";
                                            TELREVEX.AjouteDebug("TELREVEXDashboardItemAdd:" + user.name);
                                            OleDbCommand myOleDbCommand = new OleDbCommand(requete);
                                            myOleDbCommand.Parameters.Add("@name", System.Data.OleDb.OleDbType.Char, 255).Value = user.name;
                                            myOleDbCommand.Parameters.Add("@Param1", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param1;
                                            myOleDbCommand.Parameters.Add("@Param2", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param2;
                                            myOleDbCommand.Parameters.Add("@Param3", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param3;
                                            myOleDbCommand.Parameters.Add("@Param4", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param4;
                                            myOleDbCommand.Parameters.Add("@Param5", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param5;
                                            myOleDbCommand.Connection = myConnection;
                                            myOleDbCommand.ExecuteNonQuery();

                                            // @@Identity is read on the same connection right
                                            // after the insert, which gives the key that insert
                                            // generated. The (int) cast unboxes, so the scalar has
                                            // to come back as an Int32.
                                            requete = "Select @@Identity";
                                            myOleDbCommand.CommandText = requete;
                                            user.compteur = (int)myOleDbCommand.ExecuteScalar();

                                            myOleDbCommand.Dispose();
                                            result = true;
                                        }
                                        else
                                        {
                                            //parametrable à la volée
                                            requete = "UPDATE ApplicationItems SET ApplicationItems.[name]=?";
                                            // This is the same statement and parameter order as
                                            // TELREVEXDashboardItemsUpdate. user.dashboard is not
                                            // written here, so this path never moves an item to
                                            // another dashboard.
                                            requete = requete + ",ApplicationItems.[type]='" + user.type + "'";
                                            requete = requete + ",ApplicationItems.[mid]='" + user.mid + "'";
                                            requete = requete + ",ApplicationItems.[order]='" + user.order + "'";
                                            requete = requete + ",ApplicationItems.[Param1]=?";
                                            requete = requete + ",ApplicationItems.[Param2]=?";
                                            requete = requete + ",ApplicationItems.[Param3]=?";
                                            requete = requete + ",ApplicationItems.[Param4]=?";
                                            requete = requete + ",ApplicationItems.[Param5]=?";
                                            requete = requete + " WHERE ((ApplicationItems.Compteur)=" + user.compteur + ");";
                                            TELREVEX.AjouteDebug("TELREVEXDashboardItem:" + requete);
                                            OleDbCommand myOleDbCommand = new OleDbCommand(requete);
                                            myOleDbCommand.Parameters.Add("@name", System.Data.OleDb.OleDbType.Char, 255).Value = user.name;
                                            myOleDbCommand.Parameters.Add("@Param1", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param1;
                                            myOleDbCommand.Parameters.Add("@Param2", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param2;
                                            myOleDbCommand.Parameters.Add("@Param3", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param3;
                                            myOleDbCommand.Parameters.Add("@Param4", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param4;
                                            myOleDbCommand.Parameters.Add("@Param5", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param5;
                                            myOleDbCommand.Connection = myConnection;
                                            myOleDbCommand.ExecuteNonQuery();
                                            myOleDbCommand.Dispose();
                                        }
                                    }
                                }
                            }
                            // Deletions run only after every insert and update has succeeded. Each
                            // entry in ldiD is removed by its compteur alone; its other fields are
                            // not used.
                            if (dashboard.ldiD != null)
                            {
                                if (dashboard.ldiD.Count > 0)
                                {
                                    for (int i = 0; i < dashboard.ldiD.Count; i++)
                                    {
                                        user = dashboard.ldiD[i];
                                        string mySelectQuery = "DELETE * FROM ApplicationItems WHERE (((ApplicationItems.compteur)=" + user.compteur + "));";
                                        OleDbCommand myCommand = new OleDbCommand(mySelectQuery);
                                        myCommand.Connection = myConnection;
                                        myCommand.ExecuteNonQuery();
                                        myCommand.Dispose();
                                    }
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
                            if (myConnection.State == System.Data.ConnectionState.Open)
                            {
                                myConnection.Close();
                            }
                            myConnection.Dispose();
                        }
                    }

                    if (TELREVEX.traceDuration)
                    {
                        int stop = System.Environment.TickCount & Int32.MaxValue; ;
                        int resultTimer = stop - start;
                        TELREVEX.AjouteDebug("TELREVEXDashboardUpdate: duration of SQL: " + resultTimer.ToString() + "ms");
                    }
                    return (result);
                case 1:
                    return (TELREVEXDashboardItemsUpdateAllCE(dashboard));
                case 2:
                    return (TELREVEXDashboardItemsUpdateAllSQL(dashboard));
            }
        }
        /// <summary>
        /// Removes one item row by its compteur. The id is logged before the engine switch, so the
        /// log line appears for all three engines.
        /// </summary>
        public void TELREVEXDashboardItemDelete(int id)
        {
            TELREVEX.AjouteDebug("TELREVEXDashboardDelete id=" + id);
            switch (TELREVEX.typeDB)
            {
                default:
                    OleDbConnection myConnection = null;
                    int start = System.Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        myConnection = new OleDbConnection(myConnectionString);
                        if (myConnection != null)
                        {
                            myConnection.Open();
                            string mySelectQuery;
                            OleDbCommand myCommand;
                            mySelectQuery = "DELETE * FROM ApplicationItems WHERE (((ApplicationItems.compteur)=" + id + "));";
                            myCommand = new OleDbCommand(mySelectQuery);
                            myCommand.Connection = myConnection;
                            myCommand.ExecuteNonQuery();
                            myCommand.Dispose();
                        }
                    }
                    catch (Exception e)
                    {
                        // A failed delete is logged and stored in error, and the method still
                        // returns normally, so callers must read error to notice it.
                        error = e.Message;
                        TELREVEX.AjouteDebug("TELREVEXDashboardDelete error=" + error);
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
                        int stop = System.Environment.TickCount & Int32.MaxValue; ;
                        int resultTimer = stop - start;
                        TELREVEX.AjouteDebug("TELREVEXDashboardDelete: duration of SQL: " + resultTimer.ToString() + "ms");
                    }
                    break;
                case 1:
                    TELREVEXDashboardItemDeleteCE(id);
                    break;
                case 2:
                    TELREVEXDashboardItemDeleteSQL(id);
                    break;
            }
        }

        /// <summary>
        /// Removes every item whose dashboard column equals dashboard.compteur. The dashboard row
        /// itself and the object's ldi and ldiD lists are not touched.
        /// </summary>
        public void TELREVEXDashboardItemDeleteAll(TELREVEXDashboard dashboard)
        {
            switch (TELREVEX.typeDB)
            {
                default:
                    OleDbConnection myConnection = null;
                    int start = System.Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        myConnection = new OleDbConnection(myConnectionString);
                        if (myConnection != null)
                        {
                            myConnection.Open();
                            string mySelectQuery;
                            OleDbCommand myCommand;
                            mySelectQuery = "DELETE * FROM ApplicationItems WHERE (((ApplicationItems.dashboard)=" + dashboard.compteur + "));";
                            myCommand = new OleDbCommand(mySelectQuery);
                            myCommand.Connection = myConnection;
                            myCommand.ExecuteNonQuery();
                            myCommand.Dispose();
                        }
                    }
                    catch (Exception e)
                    {
                        error = e.Message;
                        TELREVEX.AjouteDebug("TELREVEXDashboardDelete error=" + error);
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
                        int stop = System.Environment.TickCount & Int32.MaxValue; ;
                        int resultTimer = stop - start;
                        TELREVEX.AjouteDebug("TELREVEXDashboardDelete: duration of SQL: " + resultTimer.ToString() + "ms");
                    }
                    break;
                case 1:
                    TELREVEXDashboardItemDeleteAllCE(dashboard);
                    break;
                case 2:
                    TELREVEXDashboardItemDeleteAllSQL(dashboard);
                    break;
            }
        }
        /// <summary>
        /// Inserts one item whatever its current compteur and then overwrites compteur with the key
        /// the database assigned, so calling it on a stored item creates a second row.
        /// </summary>
        public void TELREVEXDashboardItemAdd(TELREVEXDashboardItem user)
        {
            switch (TELREVEX.typeDB)
            {
                default:
                    string requete;
                    OleDbConnection myConnection = null;
                    int start = System.Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        myConnection = new OleDbConnection(myConnectionString);
                        if (myConnection != null)
                        {
                            myConnection.Open();
                            // The dashboard column comes from user.dashboard, so the item must
                            // already carry the id of the dashboard it belongs to.
                            requete = "INSERT INTO ApplicationItems([dashboard],[type],[mid],[order],[name],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                            requete = requete + "'" + user.dashboard + "',";
                            requete = requete + "'" + user.type + "',";
                            requete = requete + "'" + user.mid + "',";
                            requete = requete + "'" + user.order + "',";
                            requete = requete + "?,";
                            requete = requete + "?,";
                            requete = requete + "?,";
                            requete = requete + "?,";
                            requete = requete + "?,";
                            requete = requete + "?);";
                            TELREVEX.AjouteDebug("TELREVEXDashboardItemAdd:" + user.name);
                            OleDbCommand myOleDbCommand = new OleDbCommand(requete);
                            myOleDbCommand.Parameters.Add("@name", System.Data.OleDb.OleDbType.Char, 255).Value = user.name;
                            myOleDbCommand.Parameters.Add("@Param1", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param1;
                            myOleDbCommand.Parameters.Add("@Param2", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param2;
                            myOleDbCommand.Parameters.Add("@Param3", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param3;
                            myOleDbCommand.Parameters.Add("@Param4", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param4;
                            myOleDbCommand.Parameters.Add("@Param5", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param5;
                            myOleDbCommand.Connection = myConnection;
                            myOleDbCommand.ExecuteNonQuery();

                            requete = "Select @@Identity";
                            myOleDbCommand.CommandText = requete;
                            // If the insert throws, this line is never reached and compteur keeps
                            // the value it had on entry.
                            user.compteur = (int)myOleDbCommand.ExecuteScalar();

                            myOleDbCommand.Dispose();
                        }
                    }
                    catch (Exception e)
                    {
                        error = e.Message;
                        TELREVEX.AjouteDebug("TELREVEXDashboardItemAdd: error: " + error);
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
                        int stop = System.Environment.TickCount & Int32.MaxValue; ;
                        int resultTimer = stop - start;
                        TELREVEX.AjouteDebug("TELREVEXDashboardItemAdd: duration of SQL: " + resultTimer.ToString() + "ms");
                    }
                    break;
                case 1:
                    TELREVEXDashboardItemAddCE(user);
                    break;
                case 2:
                    TELREVEXDashboardItemAddSQL(user);
                    break;
            }
        }
        /// <summary>
        /// Inserts every item of dashboard.ldi as a new row on one connection, whatever each item's
        /// compteur, and writes each new key back into the item. Unlike
        /// TELREVEXDashboardItemsUpdateAll, it has no update path and does not look at ldiD.
        /// </summary>
        public void TELREVEXDashboardItemAddAll(TELREVEXDashboard dashboard)
        {
            switch (TELREVEX.typeDB)
            {
                default:
                    OleDbConnection myConnection = null;
                    int start = System.Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        myConnection = new OleDbConnection(myConnectionString);
                        if (myConnection != null)
                        {
                            myConnection.Open();
                            string requete;
                            TELREVEXDashboardItem user;
                            // ldi is not checked here. A null list throws inside the try and ends
                            // in the catch with error set and nothing inserted; an empty list
                            // inserts nothing. A failure midway leaves the earlier items inserted.
                            for (int i = 0; i < dashboard.ldi.Count; i++)
                            {
                                user = dashboard.ldi[i];
                                // Each row takes its dashboard column from the item's own
                                // dashboard field, not from the argument's compteur.
                                requete = "INSERT INTO ApplicationItems([dashboard],[type],[mid],[order],[name],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                                requete = requete + "'" + user.dashboard + "',";
                                requete = requete + "'" + user.type + "',";
                                requete = requete + "'" + user.mid + "',";
                                requete = requete + "'" + user.order + "',";
                                requete = requete + "?,";
                                requete = requete + "?,";
                                requete = requete + "?,";
                                requete = requete + "?,";
                                requete = requete + "?,";
                                requete = requete + "?);";
                                TELREVEX.AjouteDebug("TELREVEXDashboardItemAdd:" + user.name);
                                OleDbCommand myOleDbCommand = new OleDbCommand(requete);
                                myOleDbCommand.Parameters.Add("@name", System.Data.OleDb.OleDbType.Char, 255).Value = user.name;
                                myOleDbCommand.Parameters.Add("@Param1", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param1;
                                myOleDbCommand.Parameters.Add("@Param2", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param2;
                                myOleDbCommand.Parameters.Add("@Param3", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param3;
                                myOleDbCommand.Parameters.Add("@Param4", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param4;
                                myOleDbCommand.Parameters.Add("@Param5", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param5;
                                myOleDbCommand.Connection = myConnection;
                                myOleDbCommand.ExecuteNonQuery();

                                requete = "Select @@Identity";
                                myOleDbCommand.CommandText = requete;
                                user.compteur = (int)myOleDbCommand.ExecuteScalar();

                                myOleDbCommand.Dispose();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        error = e.Message;
                        TELREVEX.AjouteDebug("TELREVEXDashboardItemAdd: error: " + error);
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
                        int stop = System.Environment.TickCount & Int32.MaxValue; ;
                        int resultTimer = stop - start;
                        TELREVEX.AjouteDebug("TELREVEXDashboardItemAdd: duration of SQL: " + resultTimer.ToString() + "ms");
                    }
                    break;
                case 1:
                    TELREVEXDashboardItemAddAllCE(dashboard);
                    break;
                case 2:
                    TELREVEXDashboardItemAddAllSQL(dashboard);
                    break;
            }
        }
        /// <summary>
        /// Returns a company's dashboards sorted by name. When the company has none, it creates a
        /// top "Master Level" dashboard, so a call whose query succeeds in the default branch
        /// always returns at least one entry.
        /// </summary>
        public List<TELREVEXDashboard> getTELREVEXDashboardList(int company_ID)
        {
            switch (TELREVEX.typeDB)
            {
                default:
                    List<TELREVEXDashboard> ldi = new List<TELREVEXDashboard>();
                    TELREVEXDashboard user;
                    OleDbConnection myConnection = null;
                    OleDbDataReader oleDbDataReader;
                    OleDbCommand myCommand;
                    int start = System.Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        myConnection = new OleDbConnection(myConnectionStringRead);
                        if (myConnection != null)
                        {
                            myConnection.Open();
                            // company_ID is concatenated into the SQL as a number. Sorting is by
                            // name only, not by level, so parents and children come back
                            // interleaved.
                            string mySelectQuery = "SELECT * FROM Applications WHERE ((Applications.company_ID)=" + company_ID + ") ORDER BY Applications.name;";
                            myCommand = new OleDbCommand(mySelectQuery);
                            myCommand.Connection = myConnection;
                            oleDbDataReader = myCommand.ExecuteReader();
                            while (oleDbDataReader.Read())
                            {
                                // Ordinal mapping expects the Applications columns in this order:
                                // compteur, company_ID, name, Bdds, level, Param1 to Param5,
                                // dirType. level sits before the Params and dirType comes last.
                                user = new TELREVEXDashboard();
                                if (!oleDbDataReader.IsDBNull(0)) user.compteur = oleDbDataReader.GetInt32(0);
                                if (!oleDbDataReader.IsDBNull(1)) user.company_ID = oleDbDataReader.GetInt32(1);
                                if (!oleDbDataReader.IsDBNull(2)) user.name = oleDbDataReader.GetString(2);
                                if (!oleDbDataReader.IsDBNull(3)) user.Bdds = oleDbDataReader.GetString(3);
                                if (!oleDbDataReader.IsDBNull(4)) user.level = oleDbDataReader.GetInt32(4);
                                if (!oleDbDataReader.IsDBNull(5)) user.Param1 = oleDbDataReader.GetString(5);
                                if (!oleDbDataReader.IsDBNull(6)) user.Param2 = oleDbDataReader.GetString(6);
                                if (!oleDbDataReader.IsDBNull(7)) user.Param3 = oleDbDataReader.GetString(7);
                                if (!oleDbDataReader.IsDBNull(8)) user.Param4 = oleDbDataReader.GetString(8);
                                if (!oleDbDataReader.IsDBNull(9)) user.Param5 = oleDbDataReader.GetString(9);
                                if (!oleDbDataReader.IsDBNull(10)) user.dirType = oleDbDataReader.GetInt32(10);
                                ldi.Add(user);
                            }

                            oleDbDataReader.Close();
                            oleDbDataReader.Dispose();

                            // The Master Level row is created only when the select succeeded and
                            // found nothing. If the query threw, the catch is reached first and an
                            // empty list comes back with no row created.
                            if (ldi.Count == 0)
                            {
                                //il n'existe pas dde niveau master, on le crée en direct
                                mySelectQuery = "INSERT INTO Applications([name],[level],[dirType],[company_ID]) VALUES (";
                                mySelectQuery = mySelectQuery + "?,";
                                // Level 0 is the level of the created top dashboard. Child
                                // dashboards store their parent's compteur in level, as
                                // TELREVEXDashboardDelete1 relies on.
                                mySelectQuery = mySelectQuery + "'0',";
                                // dirType is stored as 1, the value that makes
                                // TELREVEXDashboardDelete1 walk child dashboards when a caller
                                // passes it back.
                                mySelectQuery = mySelectQuery + "'1',";
                                mySelectQuery = mySelectQuery + "'" + company_ID + "');";
                                // This insert runs on the connection opened with
                                // myConnectionStringRead, so that connection string has to allow
                                // writes for the first call for a new company to succeed.
                                myCommand = new OleDbCommand(mySelectQuery);
                                myCommand.Parameters.Add("@name", System.Data.OleDb.OleDbType.Char, 50).Value = "Master Level";
                                myCommand.Connection = myConnection;
                                myCommand.ExecuteNonQuery();

                                mySelectQuery = "Select @@Identity";
                                myCommand.CommandText = mySelectQuery;

                                // The returned entry is built in memory from the values just
                                // inserted, with compteur taken from @@Identity, rather than
                                // re-read from the table. Bdds and the Params stay at their
                                // defaults.
                                user = new TELREVEXDashboard();
                                user.compteur = (int)myCommand.ExecuteScalar();
                                user.level = 0;
                                user.name = "Master Level";
                                user.dirType = 1;
                                user.company_ID = company_ID;
                                ldi.Add(user);

                                myCommand.Dispose();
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
                            if (myConnection.State == System.Data.ConnectionState.Open)
                            {
                                myConnection.Close();
                            }
                            myConnection.Dispose();
                        }
                    }
                    if (TELREVEX.traceDuration)
                    {
                        int stop = System.Environment.TickCount & Int32.MaxValue; ;
                        int resultTimer = stop - start;
                        TELREVEX.AjouteDebug("getTELREVEXDashboardList: duration of SQL: " + resultTimer.ToString() + "ms");
                    }
                    return (ldi);
                case 1:
                    return (getTELREVEXDashboardListCE(company_ID));
                case 2:
                    return (getTELREVEXDashboardListSQL(company_ID));
            }
        }
        /// <summary>
        /// Rewrites one Applications row matched on compteur. company_ID is not in the SET list, so
        /// an update never moves a dashboard to another company.
        /// </summary>
        public void TELREVEXDashboardUpdate(TELREVEXDashboard user)
        {
            switch (TELREVEX.typeDB)
            {
                default:
                    OleDbConnection myConnection = null;
                    int start = System.Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        myConnection = new OleDbConnection(myConnectionString);
                        if (myConnection != null)
                        {
                            myConnection.Open();
                            //parametrable à la volée
                            string requete;
                            // Bdds is bound right after name, so the Add calls below run name,
                            // Bdds, then Param1 to Param5 to fill the seven ? marks in order.
                            requete = "UPDATE Applications SET Applications.[name]=?,Applications.[Bdds]=?";
                            // Level and dirType go in as quoted literals. Since child dashboards
                            // are found by their level matching a parent's compteur, changing
                            // level here changes which dashboard TELREVEXDashboardDelete1 treats
                            // as the parent.
                            requete = requete + ",Applications.[Level]='" + user.level + "'";
                            requete = requete + ",Applications.[dirType]='" + user.dirType + "'";
                            requete = requete + ",Applications.[Param1]=?";
                            requete = requete + ",Applications.[Param2]=?";
                            requete = requete + ",Applications.[Param3]=?";
                            requete = requete + ",Applications.[Param4]=?";
                            requete = requete + ",Applications.[Param5]=?";
                            requete = requete + " WHERE ((Applications.Compteur)=" + user.compteur + ");";
                            TELREVEX.AjouteDebug("TELREVEXDashboard:" + requete);
                            OleDbCommand myOleDbCommand = new OleDbCommand(requete);
                            myOleDbCommand.Parameters.Add("@name", System.Data.OleDb.OleDbType.Char, 255).Value = user.name;
                            myOleDbCommand.Parameters.Add("@Bdds", System.Data.OleDb.OleDbType.Char, 255).Value = user.Bdds;
                            myOleDbCommand.Parameters.Add("@Param1", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param1;
                            myOleDbCommand.Parameters.Add("@Param2", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param2;
                            myOleDbCommand.Parameters.Add("@Param3", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param3;
                            myOleDbCommand.Parameters.Add("@Param4", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param4;
                            myOleDbCommand.Parameters.Add("@Param5", System.Data.OleDb.OleDbType.Char, 4000).Value = user.Param5;
                            myOleDbCommand.Connection = myConnection;
                            myOleDbCommand.ExecuteNonQuery();
                            myOleDbCommand.Dispose();
                        }
                    }
                    catch (Exception e)
                    {
                        // As in TELREVEXDashboardItemsUpdate, the error is stored but not logged.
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
                        int stop = System.Environment.TickCount & Int32.MaxValue; ;
                        int resultTimer = stop - start;
                        TELREVEX.AjouteDebug("TELREVEXDashboardUpdate: duration of SQL: " + resultTimer.ToString() + "ms");
                    }
                    break;
                case 1:
                    TELREVEXDashboardUpdateCE(user);
                    break;
                case 2:
                    TELREVEXDashboardUpdateSQL(user);
                    break;
            }
        }
        /// <summary>
        /// Deletes dashboard id and its items on a connection the caller has already opened. When
        /// dirType is 1, it first deletes every dashboard below id, through a recursive call with
        /// the same dirType for each row whose level equals id. For example, with children 8 and 9
        /// under 5 and 12 under 8, the rows go in the order 12, 8, 9, 5, each right after its own
        /// items. There is no try block here, so any exception passes to the caller.
        /// </summary>
        public void TELREVEXDashboardDelete1(ref OleDbConnection myConnection, int id, int dirType)
        {
            if (dirType == 1)
            {
                // Child ids are collected into a list and the reader is closed before any
                // recursive call, because those calls run their own commands on this same
                // connection.
                List<int> ldi = new List<int>();
                string mySelectQuery;
                OleDbDataReader oleDbDataReader;
                OleDbCommand myCommand;
                mySelectQuery = "SELECT * FROM Applications WHERE ((Applications.level)=" + id + ");";
                myCommand = new OleDbCommand(mySelectQuery);
                myCommand.Connection = myConnection;
                oleDbDataReader = myCommand.ExecuteReader();
                while (oleDbDataReader.Read())
                {
                    int compteur = 0;
                    if (!oleDbDataReader.IsDBNull(0)) compteur = oleDbDataReader.GetInt32(0);
                    // A child whose compteur is NULL or 0 is skipped rather than recursed into.
                    if (compteur != 0) ldi.Add(compteur);
                }
                oleDbDataReader.Close();
                oleDbDataReader.Dispose();
                for (int i=0;i<ldi.Count;i++)
                {
                    TELREVEXDashboardDelete1(ref myConnection, ldi[i], dirType);
                }
            }
            // With any dirType other than 1, only this dashboard's items and row are deleted, and
            // rows that name it in level are left in place.
            string mySelectQuery2;
            // Items are removed before their dashboard row, so when both statements succeed no
            // ApplicationItems row is left pointing at the deleted dashboard.
            mySelectQuery2 = "DELETE * FROM ApplicationItems WHERE (((ApplicationItems.dashboard)=" + id + "));";
            OleDbCommand myCommand2 = new OleDbCommand(mySelectQuery2);
            myCommand2.Connection = myConnection;
            myCommand2.ExecuteNonQuery();
            myCommand2.Dispose();

            string mySelectQuery3;
            mySelectQuery3 = "DELETE * FROM Applications WHERE (((Applications.compteur)=" + id + "));";
            OleDbCommand myCommand3 = new OleDbCommand(mySelectQuery3);
            myCommand3.Connection = myConnection;
            myCommand3.ExecuteNonQuery();
            myCommand3.Dispose();
        }
        /// <summary>
        /// Opens one write connection and passes it to TELREVEXDashboardDelete1, so the whole
        /// recursive delete shares it. The steps are not wrapped in a transaction. If one fails,
        /// the dashboards already removed stay removed, the error is logged and stored, and the
        /// method returns normally.
        /// </summary>
        public void TELREVEXDashboardDelete(int id, int dirType)
        {
            TELREVEX.AjouteDebug("TELREVEXDashboardDelete id=" + id);
            switch (TELREVEX.typeDB)
            {
                default:
                    OleDbConnection myConnection = null;
                    int start = System.Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        myConnection = new OleDbConnection(myConnectionString);
                        if (myConnection != null)
                        {
                            myConnection.Open();
                            TELREVEXDashboardDelete1(ref myConnection, id, dirType);
                        }
                    }
                    catch (Exception e)
                    {
                        error = e.Message;
                        TELREVEX.AjouteDebug("TELREVEXDashboardDelete error=" + error);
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
                        int stop = System.Environment.TickCount & Int32.MaxValue; ;
                        int resultTimer = stop - start;
                        TELREVEX.AjouteDebug("TELREVEXDashboardDelete: duration of SQL: " + resultTimer.ToString() + "ms");
                    }
                    break;
                case 1:
                    // The CE and SQL variants receive the same id and dirType, so whether children
                    // are removed also depends on the dirType the caller passes there.
                    TELREVEXDashboardDeleteCE(id,dirType);
                    break;
                case 2:
                    TELREVEXDashboardDeleteSQL(id,dirType);
                    break;
            }
        }

    }
}
