/*
 * Stores and loads licence items and message items, and adds rows to Applications, for a class
 * split across several files. Each public method first switches on TELREVEX.typeDB: 1 hands the
 * call to a CE variant, 2 to an SQL variant, and any other value runs the OleDb code written here.
 * The OleDb path opens a new connection for every call. The two list readers use
 * myConnectionStringRead and the writers use myConnectionString. Each call runs its statements,
 * then closes and disposes the connection in finally, and logs the elapsed milliseconds when
 * TELREVEX.traceDuration is set. Exceptions are caught and their message goes into the shared
 * error field, so a caller learns of a failure only through error, a false saveok, or a compteur
 * that did not change.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Hosting;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        /// <summary>
        /// Inserts the fields of user as one row of Applications tied to company_ID and, on the
        /// OleDb path, writes the identity of the new row back into user.compteur.
        /// </summary>
        public void TELREVEXDashboardAdd(TELREVEXDashboard user, int company_ID)
        {
            // typeDB picks the backend, and only values other than 1 and 2 reach the default
            // branch, so edits made in that branch have no effect on the CE and SQL variants.
            switch (TELREVEX.typeDB)
            {
                case 1:
                    TELREVEXDashboardAddCE(user, company_ID);
                    break;
                case 2:
                    TELREVEXDashboardAddSQL(user, company_ID);
                    break;
                default:
                    OleDbConnection connection = null;
                    // Masking with Int32.MaxValue clears the sign bit, so the start and stop
                    // stamps both lie in 0..Int32.MaxValue; for example, a raw TickCount of -5
                    // becomes 2147483643. The stamp is taken before the connection is built, so
                    // the logged duration includes opening and closing it.
                    int tickStart = System.Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        // Writes use myConnectionString. The connection is a local that is opened
                        // for this call only and disposed in finally, so nothing is kept open
                        // between calls.
                        connection = new OleDbConnection(myConnectionString);
                        if (connection != null)
                        {
                            connection.Open();
                            // Ten columns and ten values: company_ID, level and dirType are
                            // written into the text as quoted literals, while name, Bdds and
                            // Param1 to Param5 fill the seven ? placeholders from left to right.
                            string sqlstr = "INSERT INTO Applications([company_ID],[name],[Bdds],[Level],[dirType],[Param1],[Param2],[Param3],[Param4],[Param5])";
                            sqlstr += " VALUES (" + "'" + company_ID + "',";
                            sqlstr += "?,";
                            sqlstr += "?,";
                            sqlstr += "'" + user.level + "',";
                            sqlstr += "'" + user.dirType + "',";
                            sqlstr += "?,";
                            sqlstr += "?,";
                            sqlstr += "?,";
                            sqlstr += "?,";
                            sqlstr += "?);";

                            // The debug line is written before the command runs, so it appears in
                            // the log even when the insert then fails.
                            TELREVEX.AjouteDebug("TELREVEXDashboardAdd:" + user.name);

                            OleDbCommand cmd = new OleDbCommand(sqlstr);
                            // OleDb binds ? placeholders by position and ignores the @ names.
                            // These seven Add calls must therefore keep the same order as the ?
                            // marks in sqlstr: name, Bdds, Param1 to Param5. Name and Bdds are
                            // declared with size 255 and each Param with size 4000.
                            cmd.Parameters.Add("@name", OleDbType.Char, 255).Value = user.name;
                            cmd.Parameters.Add("@Bdds", OleDbType.Char, 255).Value = user.Bdds;
                            cmd.Parameters.Add("@Param1", OleDbType.Char, 4000).Value = user.Param1;
                            cmd.Parameters.Add("@Param2", OleDbType.Char, 4000).Value = user.Param2;
                            cmd.Parameters.Add("@Param3", OleDbType.Char, 4000).Value = user.Param3;
                            cmd.Parameters.Add("@Param4", OleDbType.Char, 4000).Value = user.Param4;
                            cmd.Parameters.Add("@Param5", OleDbType.Char, 4000).Value = user.Param5;
                            cmd.Connection = connection;
                            cmd.ExecuteNonQuery();
                            // @@Identity is read on the same open connection right after the
                            // insert, which is what makes it return the key of the row just added.
                            sqlstr = "Select @@Identity";
                            cmd.CommandText = sqlstr;
                            // The unboxing cast only accepts a boxed Int32. Any other scalar type
                            // throws InvalidCastException, which the catch below absorbs, and
                            // user.compteur then keeps its previous value.
                            user.compteur = (int)cmd.ExecuteScalar();

                            cmd.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception does not reach the caller: its message is stored in the
                        // shared error field and logged, and the method returns normally.
                        error = ex.Message;
                        TELREVEX.AjouteDebug("TELREVEXDashboardAdd: error: " + error);
                    }
                    finally
                    {
                        // Runs on success and on failure. Open may have thrown, so the state is
                        // checked before Close, and the connection is disposed in either case.
                        if (connection != null)
                        {
                            if (connection.State == System.Data.ConnectionState.Open)
                            {
                                connection.Close();
                            }
                            connection.Dispose();
                        }
                    }
                    // This block runs after finally, so the logged figure covers building,
                    // opening, both commands and closing.
                    if (TELREVEX.traceDuration)
                    {
                        int tickStop = System.Environment.TickCount & Int32.MaxValue;
                        // diff is the stop stamp minus the start stamp in milliseconds; stamps of
                        // 1000 and 1250 log "250ms".
                        int diff = tickStop - tickStart;
                        TELREVEX.AjouteDebug("TELREVEXDashboardAdd: duration of SQL: " + diff.ToString() + "ms");
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns one TELREVEXLicenceItem for each Licences row whose level column equals the
        /// dashboard argument.
        /// </summary>
        public List<TELREVEXLicenceItem> getTELREVEXLicenceItemList(int dashboard)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return getTELREVEXLicenceItemListCE(dashboard);

                case 2:
                    return getTELREVEXLicenceItemListSQL(dashboard);

                default:
                    // On this path the list is created before the try and returned after it. A
                    // failure therefore yields an empty list, or the items read before the
                    // exception, and never null.
                    List<TELREVEXLicenceItem> ldi = new List<TELREVEXLicenceItem>();
                    OleDbConnection connection = null;
                    int tickStart = System.Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        // Reads go through myConnectionStringRead, a separate connection string
                        // field from the one the write methods use.
                        connection = new OleDbConnection(myConnectionStringRead);
                        if (connection != null)
                        {
                            connection.Open();
                            // dashboard is an int written into the SQL text as a number, so an
                            // argument of 3 gives WHERE ((Licences.level)=3).
                            OleDbCommand sqlSelect = new OleDbCommand("SELECT * FROM Licences WHERE ((Licences.level)=" + dashboard + ");");
                            sqlSelect.Connection = connection;
                            OleDbDataReader reader = sqlSelect.ExecuteReader();

                            // Columns are read by index, so Licences must keep the order Compteur,
                            // level, name, Param1, Param2, Param3. Adding or moving a column
                            // shifts every index below.
                            while (reader.Read())
                            {
                                TELREVEXLicenceItem dici = new TELREVEXLicenceItem();
                                // A NULL column leaves that field at the value a new
                                // TELREVEXLicenceItem starts with. GetInt32 and GetString throw
                                // when a column holds another type, which ends the loop through
                                // the catch.
                                if (!reader.IsDBNull(0))
                                {
                                    dici.compteur = reader.GetInt32(0);
                                }
                                if (!reader.IsDBNull(1))
                                {
                                    dici.level = reader.GetInt32(1);
                                }
                                if (!reader.IsDBNull(2))
                                {
                                    dici.name = reader.GetString(2);
                                }
                                if (!reader.IsDBNull(3))
                                {
                                    dici.Param1 = reader.GetString(3);
                                }
                                if (!reader.IsDBNull(4))
                                {
                                    dici.Param2 = reader.GetString(4);
                                }
                                if (!reader.IsDBNull(5))
                                {
                                    dici.Param3 = reader.GetString(5);
                                }
                                ldi.Add(dici);
                            }
                            // The reader is closed here on the normal path, before finally closes
                            // the connection it read from.
                            reader.Close();
                            reader.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Read failures are logged with the bare message only, and the items
                        // gathered so far are still returned.
                        error = ex.Message;
                        TELREVEX.AjouteDebug(error);
                    }
                    finally
                    {
                        if (connection != null)
                        {
                            if (connection.State == System.Data.ConnectionState.Open)
                            {
                                connection.Close();
                            }
                            connection.Dispose();
                        }
                    }
                    if (TELREVEX.traceDuration)
                    {
                        int tickStop = System.Environment.TickCount & Int32.MaxValue;
                        int diff = tickStop - tickStart;
                        TELREVEX.AjouteDebug("getTELREVEXLicenceList: duration of SQL: " + diff.ToString() + "ms");
                    }
                    return ldi;
            }
        }
        /// <summary>
        /// Saves a licence's item lists over one connection. Each entry of ldi is inserted when its
        /// compteur is 0 and updated by compteur otherwise, then each entry of ldiD is deleted by
        /// compteur.
        /// </summary>
        public bool TELREVEXLicenceItemsUpdateAll(TELREVEXLicence dashboard)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return (TELREVEXLicenceItemsUpdateAllCE(dashboard));

                case 2:
                    return (TELREVEXLicenceItemsUpdateAllSQL(dashboard));

                default:
                    // saveok becomes true only after an insert completes. If ldi holds items with
                    // compteur 0 and 12 the method returns true; if it holds only compteur 12 it
                    // returns false, even when the update succeeds.
                    bool saveok = false;
                    OleDbConnection connection = null;
                    int tickStart = System.Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        connection = new OleDbConnection(myConnectionString);
                        if (connection != null)
                        {
                            connection.Open();
                            // A null or empty ldi skips all inserts and updates, but the ldiD pass
                            // below still runs.
                            if (dashboard.ldi != null)
                            {
                                if (dashboard.ldi.Count > 0)
                                {
                                    for (int i = 0; i < dashboard.ldi.Count; i++)
                                    {
                                        TELREVEXLicenceItem dici = (TELREVEXLicenceItem)dashboard.ldi[i];
                                        // compteur 0 marks an item that has not been stored yet;
                                        // any other value is treated as the key of an existing
                                        // row.
                                        if (dici.compteur == 0)
                                        {
                                            // Five columns and five values: level is a quoted
                                            // literal, and name, Param1, Param2 and Param3 fill
                                            // the four ? marks in that order.
                                            string sqlstr = "INSERT INTO Licences([level],[name],[Param1],[Param2],[Param3])";
                                            sqlstr += " VALUES (" + "'" + dici.level + "',";
                                            sqlstr += "?,";
                                            sqlstr += "?,";
                                            sqlstr += "?,";
                                            sqlstr += "?);";

                                            TELREVEX.AjouteDebug("TELREVEXLicenceItemAdd:" + dici.name);
                                            // Only the text with its ? marks is logged, so bound
                                            // values such as name and the Params never appear in
                                            // the debug output.
                                            TELREVEX.AjouteDebug(sqlstr);

                                            OleDbCommand cmd = new OleDbCommand(sqlstr);
                                            cmd.Parameters.Add("@name", OleDbType.Char, 255).Value = dici.name;
                                            cmd.Parameters.Add("@Param1", OleDbType.Char, 4000).Value = dici.Param1;
                                            cmd.Parameters.Add("@Param2", OleDbType.Char, 4000).Value = dici.Param2;
                                            cmd.Parameters.Add("@Param3", OleDbType.Char, 4000).Value = dici.Param3;
                                            cmd.Connection = connection;
                                            cmd.ExecuteNonQuery();
                                            // recherche du dernier index
                                            sqlstr = "Select @@Identity";
                                            cmd.CommandText = sqlstr;
                                            // The new identity is stored on dici, and the debug
                                            // line just below reports it.
                                            dici.compteur = (int)cmd.ExecuteScalar();
                                            TELREVEX.AjouteDebug("compteur=" + dici.compteur.ToString());
                                            cmd.Dispose();
                                            saveok = true;
                                        }
                                        else
                                        {
                                            // The update sets name and Param1 to Param3 only, so
                                            // level keeps its stored value for an existing row.
                                            // The four Add calls below must follow the ? order:
                                            // name, Param1, Param2, Param3.
                                            string sqlupd = "UPDATE Licences SET Licences.[name]=?";
                                            sqlupd += ",Licences.[Param1]=?";
                                            sqlupd += ",Licences.[Param2]=?";
                                            sqlupd += ",Licences.[Param3]=?";
                                            // compteur is written into the text as an integer. A
                                            // compteur with no matching row updates nothing and
                                            // raises no error, because the affected-row count from
                                            // ExecuteNonQuery is not checked.
                                            sqlupd += " WHERE ((Licences.Compteur)=" + dici.compteur + ");";
                                            TELREVEX.AjouteDebug("TELREVEXLicenceItem:" + sqlupd);
                                            OleDbCommand cmdUpdate = new OleDbCommand(sqlupd);
                                            cmdUpdate.Parameters.Add("@name", OleDbType.Char, 255).Value = dici.name;
                                            cmdUpdate.Parameters.Add("@Param1", OleDbType.Char, 4000).Value = dici.Param1;
                                            cmdUpdate.Parameters.Add("@Param2", OleDbType.Char, 4000).Value = dici.Param2;
                                            cmdUpdate.Parameters.Add("@Param3", OleDbType.Char, 4000).Value = dici.Param3;
                                            cmdUpdate.Connection = connection;
                                            cmdUpdate.ExecuteNonQuery();
                                            cmdUpdate.Dispose();
                                        }
                                    }
                                }
                            }

                            // Deletions run after every insert and update, on the same connection,
                            // and match rows by compteur alone.
                            if (dashboard.ldiD != null)
                            {
                                if (dashboard.ldiD.Count > 0)
                                {
                                    for (int i = 0; i < dashboard.ldiD.Count; i++)
                                    {
                                        TELREVEXLicenceItem dici = dashboard.ldiD[i];
                                        // DELETE * FROM is the Access/Jet form of DELETE. Engines
                                        // such as SQL Server reject the asterisk, which is one
                                        // reason the other backends have their own variants.
                                        string sqlDelete = "DELETE * FROM Licences WHERE (((Licences.compteur)=" + dici.compteur + "));";
                                        OleDbCommand cmdDelete = new OleDbCommand(sqlDelete);
                                        cmdDelete.Connection = connection;
                                        cmdDelete.ExecuteNonQuery();
                                        cmdDelete.Dispose();
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Each statement takes effect as it runs. An exception stops processing at
                        // the failing item: earlier writes stay in place, the rest of ldi and
                        // every delete are skipped, and saveok is returned as it stood.
                        error = ex.Message;
                        TELREVEX.AjouteDebug("TELREVEXLicenceItemsUpdateAll catch error= " + ex.Message);
                    }
                    finally
                    {
                        if (connection != null)
                        {
                            if (connection.State == System.Data.ConnectionState.Open)
                            {
                                connection.Close();
                            }
                            connection.Dispose();
                        }
                    }
                    if (TELREVEX.traceDuration)
                    {
                        int tickStop = System.Environment.TickCount & Int32.MaxValue;
                        int diff = tickStop - tickStart;
                        TELREVEX.AjouteDebug("TELREVEXMessageUpdate: duration of SQL: " + diff.ToString() + "ms");
                    }
                    return saveok;
            }
        }

        /// <summary>
        /// Returns the message items whose dashboard column equals the argument, read through
        /// myConnectionStringRead.
        /// </summary>
        public List<TELREVEXMessageItem> getTELREVEXMessageItemList(int dashboard)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return getTELREVEXMessageItemListCE(dashboard);

                case 2:
                    return getTELREVEXMessageItemListSQL(dashboard);

                default:
                    // As in the licence reader, a failure returns an empty or partly filled list
                    // on this path, never null.
                    List<TELREVEXMessageItem> ldi = new List<TELREVEXMessageItem>();
                    OleDbConnection connection = null;
                    int tickStart = System.Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        connection = new OleDbConnection(myConnectionStringRead);
                        if (connection != null)
                        {
                            connection.Open();
                            // This SELECT * is read by position: Compteur, dashboard, type, mid,
                            // order, name, Param1 to Param5, then dt at index 11. The order column
                            // name is written in brackets in ORDER BY, as in the writes below.
                            OleDbCommand sqlSelect = new OleDbCommand("SELECT * FROM MMessageItems WHERE ((MMessageItems.dashboard)=" + dashboard + ") ORDER BY MMessageItems.[order] DESC;");
                            sqlSelect.Connection = connection;
                            OleDbDataReader reader = sqlSelect.ExecuteReader();

                            // With DESC, rows whose order values are 1, 5 and 3 come back as 5, 3,
                            // 1. Items are appended as read, so the list keeps that order.
                            while (reader.Read())
                            {
                                TELREVEXMessageItem dici = new TELREVEXMessageItem();
                                if (!reader.IsDBNull(0))
                                {
                                    dici.compteur = reader.GetInt32(0);
                                }
                                if (!reader.IsDBNull(1))
                                {
                                    dici.dashboard = reader.GetInt32(1);
                                }
                                if (!reader.IsDBNull(2))
                                {
                                    dici.type = reader.GetInt32(2);
                                }
                                if (!reader.IsDBNull(3))
                                {
                                    dici.mid = reader.GetInt32(3);
                                }
                                if (!reader.IsDBNull(4))
                                {
                                    dici.order = reader.GetInt32(4);
                                }
                                if (!reader.IsDBNull(5))
                                {
                                    dici.name = reader.GetString(5);
                                }
                                if (!reader.IsDBNull(6))
                                {
                                    dici.Param1 = reader.GetString(6);
                                }
                                if (!reader.IsDBNull(7))
                                {
                                    dici.Param2 = reader.GetString(7);
                                }
                                if (!reader.IsDBNull(8))
                                {
                                    dici.Param3 = reader.GetString(8);
                                }
                                if (!reader.IsDBNull(9))
                                {
                                    dici.Param4 = reader.GetString(9);
                                }
                                if (!reader.IsDBNull(10))
                                {
                                    dici.Param5 = reader.GetString(10);
                                }
                                // GetDateTime requires column 11 to hold a date; a NULL dt leaves
                                // the item's dt at its starting value.
                                if (!reader.IsDBNull(11))
                                {
                                    dici.dt = reader.GetDateTime(11);
                                }
                                ldi.Add(dici);
                            }
                            reader.Close();
                            reader.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        error = ex.Message;
                        // Failures are logged with the message text only, and the partial list is
                        // returned.
                        TELREVEX.AjouteDebug(error);
                    }
                    finally
                    {
                        if (connection != null)
                        {
                            if (connection.State == System.Data.ConnectionState.Open)
                            {
                                connection.Close();
                            }
                            connection.Dispose();
                        }
                    }
                    if (TELREVEX.traceDuration)
                    {
                        int tickStop = System.Environment.TickCount & Int32.MaxValue;
                        int diff = tickStop - tickStart;
                        TELREVEX.AjouteDebug("getTELREVEXMessageList: duration of SQL: " + diff.ToString() + "ms");
                    }
                    return ldi;
            }
        }

        /// <summary>
        /// Rewrites one stored message item, found by user.compteur, from every field except
        /// dashboard. On this path nothing is inserted when no row matches.
        /// </summary>
        public void TELREVEXMessageItemsUpdate(TELREVEXMessageItem user)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    TELREVEXMessageItemsUpdateCE(user);
                    break;

                case 2:
                    TELREVEXMessageItemsUpdateSQL(user);
                    break;

                default:
                    OleDbConnection connection = null;
                    int tickStart = System.Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        connection = new OleDbConnection(myConnectionString);
                        if (connection != null)
                        {
                            connection.Open();
                            // dt is formatted down to the minute and wrapped in # delimiters, the
                            // Access/Jet date literal form. Seconds are dropped, so a time of
                            // 14:07:59 is stored as 14:07.
                            string iso_dt = user.dt.ToString("yyyy-MM-dd HH:mm");
                            string sqlstr = "UPDATE MMessageItems SET MMessageItems.[name]=?";
                            // type, mid and order are written as quoted literals. Name and Param1
                            // to Param5 fill the six ? marks, and the Add calls below must keep
                            // the order name, Param1, Param2, Param3, Param4, Param5.
                            sqlstr += ",MMessageItems.[type]='" + user.type + "'";
                            sqlstr += ",MMessageItems.[mid]='" + user.mid + "'";
                            sqlstr += ",MMessageItems.[order]='" + user.order + "'";
                            sqlstr += ",MMessageItems.[Param1]=?";
                            sqlstr += ",MMessageItems.[Param2]=?";
                            sqlstr += ",MMessageItems.[Param3]=?";
                            sqlstr += ",MMessageItems.[Param4]=?";
                            sqlstr += ",MMessageItems.[Param5]=?";
                            sqlstr += ",MMessageItems.[dt]=#" + iso_dt + "#";
                            // The row is found by the integer compteur; a compteur with no row
                            // changes nothing and raises no error.
                            sqlstr += " WHERE ((MMessageItems.Compteur)=" + user.compteur + ");";
                            TELREVEX.AjouteDebug("TELREVEXMessageItem:" + sqlstr);
                            OleDbCommand cmdUpdate = new OleDbCommand(sqlstr);
                            cmdUpdate.Parameters.Add("@name", OleDbType.Char, 255).Value = user.name;
                            cmdUpdate.Parameters.Add("@Param1", OleDbType.Char, 4000).Value = user.Param1;
                            cmdUpdate.Parameters.Add("@Param2", OleDbType.Char, 4000).Value = user.Param2;
                            cmdUpdate.Parameters.Add("@Param3", OleDbType.Char, 4000).Value = user.Param3;
                            cmdUpdate.Parameters.Add("@Param4", OleDbType.Char, 4000).Value = user.Param4;
                            cmdUpdate.Parameters.Add("@Param5", OleDbType.Char, 4000).Value = user.Param5;
                            cmdUpdate.Connection = connection;
                            cmdUpdate.ExecuteNonQuery();
                            cmdUpdate.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Unlike most catches here, this one writes no debug line, so the failure
                        // is visible only through error.
                        error = ex.Message;
                    }
                    finally
                    {
                        if (connection != null)
                        {
                            if (connection.State == System.Data.ConnectionState.Open)
                            {
                                connection.Close();
                            }
                            connection.Dispose();
                        }
                    }
                    if (TELREVEX.traceDuration)
                    {
                        int tickStop = System.Environment.TickCount & Int32.MaxValue;
                        int diff = tickStop - tickStart;
                        TELREVEX.AjouteDebug("TELREVEXMessageUpdate: duration of SQL: " + diff.ToString() + "ms");
                    }
                    break;
            }
        }
        /// <summary>
        /// Saves a message set with the same insert, update and delete rules as
        /// TELREVEXLicenceItemsUpdateAll: compteur 0 means insert, and saveok reflects inserts only.
        /// </summary>
        public bool TELREVEXMessageItemsUpdateAll(TELREVEXMessage dashboard)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return (TELREVEXMessageItemsUpdateAllCE(dashboard));

                case 2:
                    return (TELREVEXMessageItemsUpdateAllSQL(dashboard));

                default:
                    bool saveok = false;
                    OleDbConnection connection = null;
                    int tickStart = System.Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        connection = new OleDbConnection(myConnectionString);
                        if (connection != null)
                        {
                            connection.Open();
                            if (dashboard.ldi != null)
                            {
                                if (dashboard.ldi.Count > 0)
                                {
                                    for (int i = 0; i < dashboard.ldi.Count; i++)
                                    {
                                        TELREVEXMessageItem dici = (TELREVEXMessageItem)dashboard.ldi[i];
                                        // iso_dt is computed before the branch because both the
                                        // INSERT and the UPDATE write dt at the same minute
                                        // precision.
                                        string iso_dt = dici.dt.ToString("yyyy-MM-dd HH:mm");
                                        if (dici.compteur == 0)
                                        {
                                            // Eleven columns and eleven values. Dashboard, type,
                                            // mid and order are quoted literals, then six ? marks
                                            // take name and Param1 to Param5, and dt closes the
                                            // list as a # literal. The six Add calls below must
                                            // keep that ? order.
                                            string sqlstr = "INSERT INTO MMessageItems([dashboard],[type],[mid],[order],[name],[Param1],[Param2],[Param3],[Param4],[Param5],[dt])";
                                            sqlstr += " VALUES (" + "'" + dici.dashboard + "',";
                                            sqlstr += "'" + dici.type + "',";
                                            sqlstr += "'" + dici.mid + "',";
                                            sqlstr += "'" + dici.order + "',";
                                            sqlstr += "?,";
                                            sqlstr += "?,";
                                            sqlstr += "?,";
                                            sqlstr += "?,";
                                            sqlstr += "?,";
                                            sqlstr += "?,";
                                            sqlstr += "#" + iso_dt + "#" + ");";

                                            TELREVEX.AjouteDebug("TELREVEXMessageItemAdd:" + dici.name);

                                            OleDbCommand cmd = new OleDbCommand(sqlstr);
                                            cmd.Parameters.Add("@name", OleDbType.Char, 255).Value = dici.name;
                                            cmd.Parameters.Add("@Param1", OleDbType.Char, 4000).Value = dici.Param1;
                                            cmd.Parameters.Add("@Param2", OleDbType.Char, 4000).Value = dici.Param2;
                                            cmd.Parameters.Add("@Param3", OleDbType.Char, 4000).Value = dici.Param3;
                                            cmd.Parameters.Add("@Param4", OleDbType.Char, 4000).Value = dici.Param4;
                                            cmd.Parameters.Add("@Param5", OleDbType.Char, 4000).Value = dici.Param5;
                                            cmd.Connection = connection;
                                            cmd.ExecuteNonQuery();
                                            // recherche du dernier index
                                            sqlstr = "Select @@Identity";
                                            cmd.CommandText = sqlstr;
                                            // Reading @@Identity on this connection right after
                                            // the insert returns the key of the row just added.
                                            // The unboxing cast throws for anything other than
                                            // Int32, and that ends the whole save in the catch.
                                            dici.compteur = (int)cmd.ExecuteScalar();
                                            cmd.Dispose();
                                            saveok = true;
                                        }
                                        else
                                        {
                                            // Existing rows receive every field except dashboard,
                                            // so this update never moves an item to another
                                            // dashboard.
                                            string sqlupd = "UPDATE MMessageItems SET MMessageItems.[name]=?";
                                            sqlupd += ",MMessageItems.[type]='" + dici.type + "'";
                                            sqlupd += ",MMessageItems.[mid]='" + dici.mid + "'";
                                            sqlupd += ",MMessageItems.[order]='" + dici.order + "'";
                                            sqlupd += ",MMessageItems.[Param1]=?";
                                            sqlupd += ",MMessageItems.[Param2]=?";
                                            sqlupd += ",MMessageItems.[Param3]=?";
                                            sqlupd += ",MMessageItems.[Param4]=?";
                                            sqlupd += ",MMessageItems.[Param5]=?";
                                            sqlupd += ",MMessageItems.[dt]=#" + iso_dt + "#";
                                            // A compteur that matches no row updates nothing and
                                            // raises no error.
                                            sqlupd += " WHERE ((MMessageItems.Compteur)=" + dici.compteur + ");";
                                            TELREVEX.AjouteDebug("TELREVEXMessageItem:" + sqlupd);
                                            OleDbCommand cmdUpdate = new OleDbCommand(sqlupd);
                                            cmdUpdate.Parameters.Add("@name", OleDbType.Char, 255).Value = dici.name;
                                            cmdUpdate.Parameters.Add("@Param1", OleDbType.Char, 4000).Value = dici.Param1;
                                            cmdUpdate.Parameters.Add("@Param2", OleDbType.Char, 4000).Value = dici.Param2;
                                            cmdUpdate.Parameters.Add("@Param3", OleDbType.Char, 4000).Value = dici.Param3;
                                            cmdUpdate.Parameters.Add("@Param4", OleDbType.Char, 4000).Value = dici.Param4;
                                            cmdUpdate.Parameters.Add("@Param5", OleDbType.Char, 4000).Value = dici.Param5;
                                            cmdUpdate.Connection = connection;
                                            cmdUpdate.ExecuteNonQuery();
                                            cmdUpdate.Dispose();
                                        }
                                    }
                                }
                            }

                            // Deletes run only after every ldi entry has been handled, and they
                            // match rows by compteur alone.
                            if (dashboard.ldiD != null)
                            {
                                if (dashboard.ldiD.Count > 0)
                                {
                                    for (int i = 0; i < dashboard.ldiD.Count; i++)
                                    {
                                        TELREVEXMessageItem dici = dashboard.ldiD[i];
                                        string sqlDelete = "DELETE * FROM MMessageItems WHERE (((MMessageItems.compteur)=" + dici.compteur + "));";
                                        OleDbCommand cmdDelete = new OleDbCommand(sqlDelete);
                                        cmdDelete.Connection = connection;
                                        cmdDelete.ExecuteNonQuery();
                                        cmdDelete.Dispose();
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // This catch stores error without a debug line. Statements that already
                        // ran stay applied, and the rest of ldi and all of ldiD are skipped.
                        error = ex.Message;
                    }
                    finally
                    {
                        if (connection != null)
                        {
                            if (connection.State == System.Data.ConnectionState.Open)
                            {
                                connection.Close();
                            }
                            connection.Dispose();
                        }
                    }
                    // The duration line reuses the label TELREVEXMessageUpdate, so it cannot be
                    // told apart from the single-item update in the log.
                    if (TELREVEX.traceDuration)
                    {
                        int tickStop = System.Environment.TickCount & Int32.MaxValue;
                        int diff = tickStop - tickStart;
                        TELREVEX.AjouteDebug("TELREVEXMessageUpdate: duration of SQL: " + diff.ToString() + "ms");
                    }
                    return saveok;
            }
        }
        /// <summary>
        /// Deletes the single message item whose compteur equals id.
        /// </summary>
        public void TELREVEXMessageItemDelete(int id)
        {
            // The id is logged before the backend switch, so it appears for every typeDB value.
            TELREVEX.AjouteDebug("TELREVEXMessageDelete id=" + id);
            switch (TELREVEX.typeDB)
            {
                case 1:
                    TELREVEXMessageItemDeleteCE(id);
                    break;

                case 2:
                    TELREVEXMessageItemDeleteSQL(id);
                    break;

                default:
                    OleDbConnection connection = null;
                    int tickStart = System.Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        connection = new OleDbConnection(myConnectionString);
                        if (connection != null)
                        {
                            connection.Open();
                            // id is written into the text as an integer; an id with no matching
                            // row deletes nothing and raises no error.
                            string sqlDelete = "DELETE * FROM MMessageItems WHERE (((MMessageItems.compteur)=" + id + "));";
                            OleDbCommand cmdDelete = new OleDbCommand(sqlDelete);
                            cmdDelete.Connection = connection;
                            cmdDelete.ExecuteNonQuery();
                            cmdDelete.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The failure is stored in error and logged, and the method returns
                        // normally.
                        error = ex.Message;
                        TELREVEX.AjouteDebug("TELREVEXMessageDelete error=" + error);
                    }
                    finally
                    {
                        if (connection != null)
                        {
                            if (connection.State == System.Data.ConnectionState.Open)
                            {
                                connection.Close();
                            }
                            connection.Dispose();
                        }
                    }
                    if (TELREVEX.traceDuration)
                    {
                        int tickStop = System.Environment.TickCount & Int32.MaxValue;
                        int diff = tickStop - tickStart;
                        TELREVEX.AjouteDebug("TELREVEXMessageDelete: duration of SQL: " + diff.ToString() + "ms");
                    }
                    break;
            }
        }
        /// <summary>
        /// Removes every row of MMessageItems, across all dashboards, with no filter.
        /// </summary>
        public void TELREVEXMessageItemClear()
        {
            // Logged before the switch, so each clear is recorded whatever the backend.
            TELREVEX.AjouteDebug("TELREVEXMessageClear");
            switch (TELREVEX.typeDB)
            {
                case 1:
                    TELREVEXMessageItemClearCE();
                    break;

                case 2:
                    TELREVEXMessageItemClearSQL();
                    break;

                default:
                    OleDbConnection connection = null;
                    int tickStart = System.Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        connection = new OleDbConnection(myConnectionString);
                        if (connection != null)
                        {
                            connection.Open();
                            // Without a WHERE clause this statement empties the table in one step;
                            // the CE and SQL variants are reached only for typeDB 1 and 2.
                            string sqlDelete = "DELETE * FROM MMessageItems;";
                            OleDbCommand cmdDelete = new OleDbCommand(sqlDelete);
                            cmdDelete.Connection = connection;
                            cmdDelete.ExecuteNonQuery();
                            cmdDelete.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        error = ex.Message;
                        TELREVEX.AjouteDebug("TELREVEXMessageItemClear error=" + error);
                    }
                    finally
                    {
                        if (connection != null)
                        {
                            if (connection.State == System.Data.ConnectionState.Open)
                            {
                                connection.Close();
                            }
                            connection.Dispose();
                        }
                    }
                    if (TELREVEX.traceDuration)
                    {
                        int tickStop = System.Environment.TickCount & Int32.MaxValue;
                        int diff = tickStop - tickStart;
                        TELREVEX.AjouteDebug("TELREVEXMessageItemClear: duration of SQL: " + diff.ToString() + "ms");
                    }
                    break;
            }
        }
        /// <summary>
        /// Deletes the message items that belong to one message, meaning the rows whose dashboard
        /// column equals dashboard.compteur.
        /// </summary>
        public void TELREVEXMessageItemDeleteAll(TELREVEXMessage dashboard)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    TELREVEXMessageItemDeleteAllCE(dashboard);
                    break;

                case 2:
                    TELREVEXMessageItemDeleteAllSQL(dashboard);
                    break;

                default:
                    OleDbConnection connection = null;
                    int tickStart = System.Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        connection = new OleDbConnection(myConnectionString);
                        if (connection != null)
                        {
                            connection.Open();
                            // dashboard.compteur is read inside the try, so a null dashboard
                            // throws here and ends in error instead of reaching the caller. A
                            // compteur of 0 removes only the items stored with dashboard 0.
                            string sqlDelete = "DELETE * FROM MMessageItems WHERE (((MMessageItems.dashboard)=" + dashboard.compteur + "));";
                            OleDbCommand cmdDelete = new OleDbCommand(sqlDelete);
                            cmdDelete.Connection = connection;
                            cmdDelete.ExecuteNonQuery();
                            cmdDelete.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        error = ex.Message;
                        // The error text reuses the TELREVEXMessageDelete prefix, so a failed bulk
                        // delete and a failed single delete look alike in the log.
                        TELREVEX.AjouteDebug("TELREVEXMessageDelete error=" + error);
                    }
                    finally
                    {
                        if (connection != null)
                        {
                            if (connection.State == System.Data.ConnectionState.Open)
                            {
                                connection.Close();
                            }
                            connection.Dispose();
                        }
                    }
                    if (TELREVEX.traceDuration)
                    {
                        int tickStop = System.Environment.TickCount & Int32.MaxValue;
                        int diff = tickStop - tickStart;
                        TELREVEX.AjouteDebug("TELREVEXMessageDelete: duration of SQL: " + diff.ToString() + "ms");
                    }
                    break;
            }
        }
        /// <summary>
        /// Inserts one message item and writes its new identity back into user.compteur. As with
        /// TELREVEXDashboardAdd, a failure leaves compteur unchanged and sets error.
        /// </summary>
        public void TELREVEXMessageItemAdd(TELREVEXMessageItem user)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    TELREVEXMessageItemAddCE(user);
                    break;

                case 2:
                    TELREVEXMessageItemAddSQL(user);
                    break;

                default:
                    OleDbConnection connection = null;
                    int tickStart = System.Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        connection = new OleDbConnection(myConnectionString);
                        if (connection != null)
                        {
                            connection.Open();
                            // This uses the same minute-precision # literal as the update methods,
                            // so an item added here and read back later has zero seconds.
                            string iso_dt = user.dt.ToString("yyyy-MM-dd HH:mm");
                            // The column and parameter layout matches the insert in
                            // TELREVEXMessageItemsUpdateAll: four quoted literals, six ? marks
                            // bound as name then Param1 to Param5, and the dt literal last.
                            string sqlstr = "INSERT INTO MMessageItems([dashboard],[type],[mid],[order],[name],[Param1],[Param2],[Param3],[Param4],[Param5],[dt])";
                            sqlstr += " VALUES (" + "'" + user.dashboard + "',";
                            sqlstr += "'" + user.type + "',";
                            sqlstr += "'" + user.mid + "',";
                            sqlstr += "'" + user.order + "',";
                            sqlstr += "?,";
                            sqlstr += "?,";
                            sqlstr += "?,";
                            sqlstr += "?,";
                            sqlstr += "?,";
                            sqlstr += "?,";
                            // The # literal closes the VALUES list and the statement, so any
                            // column added before dt must also get its value inserted before this
                            // line.
                            sqlstr += "#" + iso_dt + "#" + ");";

                            TELREVEX.AjouteDebug("TELREVEXMessageItemAdd:" + user.name);

                            OleDbCommand cmd = new OleDbCommand(sqlstr);
                            cmd.Parameters.Add("@name", OleDbType.Char, 255).Value = user.name;
                            cmd.Parameters.Add("@Param1", OleDbType.Char, 4000).Value = user.Param1;
                            cmd.Parameters.Add("@Param2", OleDbType.Char, 4000).Value = user.Param2;
                            cmd.Parameters.Add("@Param3", OleDbType.Char, 4000).Value = user.Param3;
                            cmd.Parameters.Add("@Param4", OleDbType.Char, 4000).Value = user.Param4;
                            cmd.Parameters.Add("@Param5", OleDbType.Char, 4000).Value = user.Param5;
                            cmd.Connection = connection;
                            cmd.ExecuteNonQuery();
                            // The same command and connection are reused for @@Identity, so the
                            // key returned is the one the insert just created.
                            sqlstr = "Select @@Identity";
                            cmd.CommandText = sqlstr;
                            user.compteur = (int)cmd.ExecuteScalar();
                            cmd.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        error = ex.Message;
                        // The log line carries the method name, so failed adds can be told apart
                        // from update and delete failures.
                        TELREVEX.AjouteDebug("TELREVEXMessageItemAdd: error: " + error);
                    }
                    finally
                    {
                        if (connection != null)
                        {
                            if (connection.State == System.Data.ConnectionState.Open)
                            {
                                connection.Close();
                            }
                            connection.Dispose();
                        }
                    }
                    // The elapsed time is logged only when traceDuration is set, and it covers the
                    // connection, the insert and the identity read.
                    if (TELREVEX.traceDuration)
                    {
                        int tickStop = System.Environment.TickCount & Int32.MaxValue;
                        int diff = tickStop - tickStart;
                        TELREVEX.AjouteDebug("TELREVEXMessageItemAdd: duration of SQL: " + diff.ToString() + "ms");
                    }
                    break;
            }
        }
    }
}
