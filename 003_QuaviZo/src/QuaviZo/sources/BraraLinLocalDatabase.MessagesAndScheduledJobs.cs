/*
 * Reads and writes two kinds of records for one company at a time: message entries with their
 * items, and scheduled jobs. The main methods each switch on TELREVEX.typeDB and hand the whole
 * call to a CE or SQL Server routine, or else run their own OLE DB code against the local
 * database. That OLE DB code opens its own connection for the call, builds SQL text with numbers
 * and dates written in and strings bound as positional ? parameters, and closes the connection in
 * a finally block. Failures do not propagate: the message goes into the shared error field, and
 * most methods also log it through TELREVEX.AjouteDebug. When TELREVEX.traceDuration is on, each
 * call logs its elapsed milliseconds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Web;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        /// <summary>
        /// Inserts every item in dashboard.ldi into MMessageItems and writes each new key back into
        /// that item's compteur. Items go in one at a time in list order, with no transaction. If
        /// item k fails, items 0 to k-1 are already stored and have their keys, and the rest are
        /// skipped. An empty list opens and closes the connection and inserts nothing.
        /// </summary>
        public void TELREVEXMessageItemAddAll(TELREVEXMessage dashboard)
        {
            // The CE and SQL Server kinds each have their own routine. Every other value of
            // TELREVEX.typeDB falls to the default branch, which uses the local OLE DB database with
            // its # date literals and positional ? parameters.
            switch (TELREVEX.typeDB)
            {
                case BraraLinTypeDatabase.eOleDCE:
                    TELREVEXMessageItemAddAllCE(dashboard);
                    break;
                case BraraLinTypeDatabase.eOleDSQLServer:
                    TELREVEXMessageItemAddAllSQL(dashboard);
                    break;
                default:
                    OleDbConnection myConnection = null;
                    // Masking with Int32.MaxValue clears the sign bit, so the reading stays
                    // non-negative after Environment.TickCount turns negative: a raw value of
                    // -2147483000 becomes 648. The end reading is masked the same way, and the two
                    // are subtracted to get milliseconds.
                    int startTime = Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        // Writes use myConnectionString, while the two list methods open their
                        // connections with myConnectionStringRead.
                        myConnection = new OleDbConnection(myConnectionString);
                        if (myConnection != null)
                        {
                            myConnection.Open();

                            // One connection serves the whole loop, so each insert and its key
                            // lookup share it.
                            for (int i = 0; i < dashboard.ldi.Count; i++)
                            {
                                TELREVEXMessageItem messageitem = dashboard.ldi[i];
                                // Only minutes are kept: an item time of 14:05:37 is written as
                                // 14:05, so seconds are lost in the dt column.
                                string sDate = messageitem.dt.ToString("yyyy-MM-dd HH:mm");

                                // Dashboard, type, mid and order go into the text as quoted
                                // literals, name and the five Param values as ? markers, and dt as
                                // a # date literal. OLE DB binds ? markers by position and ignores
                                // the parameter names, so the six Add calls below must stay in the
                                // same order as the six markers: name first, then Param1 to
                                // Param5.
                                string SQL = "INSERT INTO MMessageItems([dashboard],[type],[mid],[order],[name],[Param1],[Param2],[Param3],[Param4],[Param5],[dt]) VALUES (";
                                SQL = SQL + "'" + messageitem.dashboard + "',";
                                SQL = SQL + "'" + messageitem.type + "',";
                                SQL = SQL + "'" + messageitem.mid + "',";
                                SQL = SQL + "'" + messageitem.order + "',";
                                SQL = SQL + "?,";
                                SQL = SQL + "?,";
                                SQL = SQL + "?,";
                                SQL = SQL + "?,";
                                SQL = SQL + "?,";
                                SQL = SQL + "?,";
                                SQL = SQL + "#" + sDate + "#);";
                                // The item's name is logged before the insert, so if the insert
                                // throws, the last such line names the item being written.
                                TELREVEX.AjouteDebug("TELREVEXMessageItemAdd:" + messageitem.name);

                                OleDbCommand myCommand = new OleDbCommand(SQL);
                                myCommand.Parameters.Add("@name", OleDbType.Char, 255).Value = messageitem.name;
                                myCommand.Parameters.Add("@Param1", OleDbType.Char, 4000).Value = messageitem.Param1;
                                myCommand.Parameters.Add("@Param2", OleDbType.Char, 4000).Value = messageitem.Param2;
                                myCommand.Parameters.Add("@Param3", OleDbType.Char, 4000).Value = messageitem.Param3;
                                myCommand.Parameters.Add("@Param4", OleDbType.Char, 4000).Value = messageitem.Param4;
                                myCommand.Parameters.Add("@Param5", OleDbType.Char, 4000).Value = messageitem.Param5;
                                myCommand.Connection = myConnection;
                                myCommand.ExecuteNonQuery();

                                // get compteur
                                SQL = "Select @@Identity";
                                // @@Identity returns the last autonumber created on this same
                                // connection. It must therefore run on myConnection right after
                                // the insert and before any other insert; on another connection it
                                // would not see this row's key.
                                myCommand.CommandText = SQL;
                                // The cast expects the scalar to be a boxed Int32; any other type
                                // throws InvalidCastException, which ends the loop through the
                                // catch below.
                                messageitem.compteur = (int)myCommand.ExecuteScalar();
                                // The command is disposed for each item, while the connection
                                // stays open until the finally block.
                                myCommand.Dispose();
                            }
                        }
                    }
                    catch (Exception Ex)
                    {
                        // The exception is swallowed: callers learn of a failure only from the
                        // error field and the log, and items already inserted stay inserted.
                        error = Ex.Message;
                        TELREVEX.AjouteDebug("TELREVEXMessageItemAdd: error: " + error);
                    }
                    finally
                    {
                        // Runs after success or failure. The State check closes only a connection
                        // that actually opened, and Dispose then releases it either way.
                        if (myConnection != null)
                        {
                            if (myConnection.State == ConnectionState.Open)
                            {
                                myConnection.Close();
                            }
                            myConnection.Dispose();
                        }
                    }
                    // The elapsed time covers opening the connection, all inserts and the close.
                    // If the masked counter rolls over to zero between the two readings, the
                    // logged difference is negative.
                    if (TELREVEX.traceDuration)
                    {
                        int endTime = Environment.TickCount & Int32.MaxValue;
                        TELREVEX.AjouteDebug("TELREVEXMessageItemAdd: duration of SQL: " + (endTime - startTime).ToString() + "ms");
                    }

                    break;
            }
        }

        /// <summary>
        /// Returns the company's MMessages rows ordered by name. If there are none, it first
        /// creates a root row named Master Level with level 0 and dirType 1, and returns a list
        /// holding just that row with its new key. On an exception the list built so far is
        /// returned, empty or partial; the default branch never returns null.
        /// </summary>
        public List<TELREVEXMessage> getTELREVEXMessageList(int company_ID)
        {
            switch (TELREVEX.typeDB)
            {
                case BraraLinTypeDatabase.eOleDCE:
                    return getTELREVEXMessageListCE(company_ID);
                case BraraLinTypeDatabase.eOleDSQLServer:
                    return getTELREVEXMessageListSQL(company_ID);
                default:
                    List<TELREVEXMessage> ldb = new List<TELREVEXMessage>();

                    OleDbConnection myConnection = null;
                    int startTime = Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        // Both the read and the possible insert of the root row run over this
                        // connection made from myConnectionStringRead.
                        myConnection = new OleDbConnection(myConnectionStringRead);
                        if (myConnection != null)
                        {
                            myConnection.Open();
                            // company_ID goes into the text as a bare number. Because of SELECT *,
                            // the reader below depends on the table's column order: compteur,
                            // company_ID, name, Bdds, level, Param1 to Param5, then dirType at
                            // ordinals 0 to 10.
                            string SQL = "SELECT * FROM MMessages WHERE ((MMessages.company_ID)=" + company_ID + ") ORDER BY MMessages.name;";
                            OleDbCommand myCommand = new OleDbCommand(SQL);
                            myCommand.Connection = myConnection;
                            OleDbDataReader oleDbDataReader = myCommand.ExecuteReader();
                            while (oleDbDataReader.Read())
                            {
                                TELREVEXMessage bdd = new TELREVEXMessage();
                                // A NULL column leaves the field at the default of a new
                                // TELREVEXMessage instead of throwing an exception from the typed
                                // getter.
                                if (!oleDbDataReader.IsDBNull(0))
                                {
                                    bdd.compteur = oleDbDataReader.GetInt32(0);
                                }
                                if (!oleDbDataReader.IsDBNull(1))
                                {
                                    bdd.company_ID = oleDbDataReader.GetInt32(1);
                                }
                                if (!oleDbDataReader.IsDBNull(2))
                                {
                                    bdd.name = oleDbDataReader.GetString(2);
                                }
                                if (!oleDbDataReader.IsDBNull(3))
                                {
                                    bdd.Bdds = oleDbDataReader.GetString(3);
                                }
                                if (!oleDbDataReader.IsDBNull(4))
                                {
                                    // A row's level holds the compteur of another row;
                                    // TELREVEXMessageDelete1 follows this link, deleting every row
                                    // whose level equals the id being removed.
                                    bdd.level = oleDbDataReader.GetInt32(4);
                                }
                                if (!oleDbDataReader.IsDBNull(5))
                                {
                                    bdd.Param1 = oleDbDataReader.GetString(5);
                                }
                                if (!oleDbDataReader.IsDBNull(6))
                                {
                                    bdd.Param2 = oleDbDataReader.GetString(6);
                                }
                                if (!oleDbDataReader.IsDBNull(7))
                                {
                                    bdd.Param3 = oleDbDataReader.GetString(7);
                                }
                                if (!oleDbDataReader.IsDBNull(8))
                                {
                                    bdd.Param4 = oleDbDataReader.GetString(8);
                                }
                                if (!oleDbDataReader.IsDBNull(9))
                                {
                                    bdd.Param5 = oleDbDataReader.GetString(9);
                                }
                                if (!oleDbDataReader.IsDBNull(10))
                                {
                                    // dirType decides, in TELREVEXMessageDelete1, whether rows
                                    // linked by level are searched; only the value 1 triggers that
                                    // search.
                                    bdd.dirType = oleDbDataReader.GetInt32(10);
                                }
                                ldb.Add(bdd);
                            };
                            // The reader must be closed before the same connection can run the
                            // insert below.
                            oleDbDataReader.Close();
                            oleDbDataReader.Dispose();
                            // When no exception occurs, the caller always gets at least one entry.
                            // Example: a company with no rows leads to one insert and a returned
                            // list of one item, with level 0 and the new key as compteur.
                            if (ldb.Count == 0)
                            {
                                // Only name goes through a ? parameter, declared 50 wide here;
                                // level 0, dirType 1 and company_ID are literal text.
                                SQL = "INSERT INTO MMessages([name],[level],[dirType],[company_ID]) VALUES (";
                                SQL = SQL + "?,";
                                SQL = SQL + "'0',";
                                SQL = SQL + "'1',";
                                SQL = SQL + "'" + company_ID + "');";
                                myCommand = new OleDbCommand(SQL);
                                myCommand.Parameters.Add("@name", OleDbType.Char, 50).Value = "Master Level";
                                myCommand.Connection = myConnection;
                                myCommand.ExecuteNonQuery();
                                SQL = "Select @@Identity";
                                myCommand.CommandText = SQL;
                                // m1 is built in memory from the same values instead of being read
                                // back, so Bdds and the Param fields keep the defaults of a new
                                // TELREVEXMessage.
                                TELREVEXMessage m1 = new TELREVEXMessage();
                                // The key comes from @@Identity on the same connection that just
                                // ran the insert.
                                m1.compteur = (int)myCommand.ExecuteScalar();
                                m1.level = 0;
                                m1.name = "Master Level";
                                m1.dirType = 1;
                                m1.company_ID = company_ID;
                                ldb.Add(m1);
                                myCommand.Dispose();
                            }
                        }
                    }
                    catch (Exception Ex)
                    {
                        error = Ex.Message;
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
                    if (TELREVEX.traceDuration)
                    {
                        int endTime = Environment.TickCount & Int32.MaxValue;
                        TELREVEX.AjouteDebug("getTELREVEXMessageList: duration of SQL: " + (endTime - startTime).ToString() + "ms");
                    }
                    return ldb;
            }
        }

        /// <summary>
        /// Rewrites every stored field of the MMessages row whose Compteur equals user.compteur,
        /// except company_ID. A compteur that matches no row changes nothing and raises no error.
        /// </summary>
        public void TELREVEXMessageUpdate(TELREVEXMessage user)
        {
            switch (TELREVEX.typeDB)
            {
                case BraraLinTypeDatabase.eOleDCE:
                    TELREVEXMessageUpdateCE(user);
                    break;
                case BraraLinTypeDatabase.eOleDSQLServer:
                    TELREVEXMessageUpdateSQL(user);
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

                            // Level and dirType are quoted literals in the text. Name, Bdds and
                            // Param1 to Param5 are seven ? markers, bound in the order of the
                            // seven Add calls below, so those calls must keep that order.
                            string SQL = "UPDATE MMessages SET MMessages.[name]=?,MMessages.[Bdds]=?";
                            SQL = SQL + ",MMessages.[Level]='" + user.level + "'";
                            SQL = SQL + ",MMessages.[dirType]='" + user.dirType + "'";
                            SQL = SQL + ",MMessages.[Param1]=?";
                            SQL = SQL + ",MMessages.[Param2]=?";
                            SQL = SQL + ",MMessages.[Param3]=?";
                            SQL = SQL + ",MMessages.[Param4]=?";
                            SQL = SQL + ",MMessages.[Param5]=?";
                            SQL = SQL + " WHERE ((MMessages.Compteur)=" + user.compteur + ");";
                            // The logged text shows the ? markers, not the string values bound to
                            // them.
                            TELREVEX.AjouteDebug("TELREVEXMessage:" + SQL);
                            OleDbCommand myCommand = new OleDbCommand(SQL);
                            myCommand.Parameters.Add("@name", OleDbType.Char, 255).Value = user.name;
                            myCommand.Parameters.Add("@Bdds", OleDbType.Char, 255).Value = user.Bdds;
                            myCommand.Parameters.Add("@Param1", OleDbType.Char, 4000).Value = user.Param1;
                            myCommand.Parameters.Add("@Param2", OleDbType.Char, 4000).Value = user.Param2;
                            myCommand.Parameters.Add("@Param3", OleDbType.Char, 4000).Value = user.Param3;
                            myCommand.Parameters.Add("@Param4", OleDbType.Char, 4000).Value = user.Param4;
                            myCommand.Parameters.Add("@Param5", OleDbType.Char, 4000).Value = user.Param5;
                            myCommand.Connection = myConnection;
                            myCommand.ExecuteNonQuery();
                            myCommand.Dispose();
                        }
                    }
                    catch (Exception Ex)
                    {
                        // Unlike the other methods here, a failure is recorded only in the error
                        // field and is not written to the log.
                        error = Ex.Message;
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
                        int endTime = Environment.TickCount & Int32.MaxValue;
                        TELREVEX.AjouteDebug("TELREVEXMessageUpdate: duration of SQL: " + (endTime - startTime).ToString() + "ms");
                    }
                    break;
            }
        }

        /// <summary>
        /// Deletes one MMessages row and its MMessageItems on a connection the caller already
        /// opened. When dirType is 1, it first removes, depth first, every row whose level equals
        /// id, passing dirType 1 again so the whole chain below id is searched. Example: row 5, row
        /// 7 with level 5, and row 9 with level 7. Calling with 5 and 1 finds 7, which finds 9; row
        /// 9 goes first, then 7, then 5, each after its items. Nothing here catches exceptions or
        /// uses a transaction, so a failure partway leaves the rows already removed deleted.
        /// </summary>
        public void TELREVEXMessageDelete1(ref OleDbConnection myConnection, int id, int dirType)
        {
            if (dirType == 1)
            {
                // Level
                List<int> ldel = new List<int>();
                // Child keys are gathered into ldel, and the reader is closed before recursing,
                // because each recursive call runs new commands on this same connection.
                string SQL = "SELECT * FROM MMessages WHERE ((MMessages.level)=" + id + ");";
                OleDbCommand myCommand = new OleDbCommand(SQL);
                myCommand.Connection = myConnection;
                OleDbDataReader oleDbDataReader = myCommand.ExecuteReader();
                while (oleDbDataReader.Read())
                {
                    int compteur = 0;
                    if (!oleDbDataReader.IsDBNull(0))
                    {
                        compteur = oleDbDataReader.GetInt32(0);
                    }
                    // A null or zero compteur is skipped and never becomes a delete target.
                    if (compteur != 0)
                    {
                        ldel.Add(compteur);
                    }
                };
                oleDbDataReader.Close();
                oleDbDataReader.Dispose();
                for (int k = 0; k < ldel.Count; k++)
                {
                    TELREVEXMessageDelete1(ref myConnection, ldel[k], dirType);
                }
            }
            // Items for id are removed whatever dirType is, and before the row itself. DELETE *
            // FROM is the Access form of the statement.
            OleDbCommand myCommand1 = new OleDbCommand("DELETE * FROM MMessageItems WHERE (((MMessageItems.dashboard)=" + id + "));");
            myCommand1.Connection = myConnection;
            myCommand1.ExecuteNonQuery();
            myCommand1.Dispose();
            OleDbCommand myCommand2 = new OleDbCommand("DELETE * FROM MMessages WHERE (((MMessages.compteur)=" + id + "));");
            myCommand2.Connection = myConnection;
            myCommand2.ExecuteNonQuery();
            myCommand2.Dispose();
        }
        /// <summary>
        /// The id is logged before the switch, so the line appears for all three database kinds.
        /// </summary>
        public void TELREVEXMessageDelete(int id, int dirType)
        {
            TELREVEX.AjouteDebug("TELREVEXMessageDelete id=" + id);
            switch (TELREVEX.typeDB)
            {
                case BraraLinTypeDatabase.eOleDCE:
                    TELREVEXMessageDeleteCE(id, dirType);
                    break;
                case BraraLinTypeDatabase.eOleDSQLServer:
                    TELREVEXMessageDeleteSQL(id, dirType);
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
                            // The helper does all deleting on this one connection, and an
                            // exception from any depth of its recursion lands in the catch below.
                            TELREVEXMessageDelete1(ref myConnection, id, dirType);
                        }
                    }
                    catch (Exception Ex)
                    {
                        error = Ex.Message;
                        TELREVEX.AjouteDebug("TELREVEXMessageDelete error=" + error);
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
                        int endTime = Environment.TickCount & Int32.MaxValue;
                        TELREVEX.AjouteDebug("TELREVEXMessageDelete: duration of SQL: " + (endTime - startTime).ToString() + "ms");
                    }
                    break;
            }
        }

        /// <summary>
        /// Inserts user as a new MMessages row under company_ID and writes the new key into
        /// user.compteur, so the caller's object can later be updated or deleted by that key. If
        /// the insert fails, user.compteur keeps its old value.
        /// </summary>
        public void TELREVEXMessageAdd(TELREVEXMessage user, int company_ID)
        {
            switch (TELREVEX.typeDB)
            {
                case BraraLinTypeDatabase.eOleDCE:
                    TELREVEXMessageAddCE(user, company_ID);
                    break;
                case BraraLinTypeDatabase.eOleDSQLServer:
                    TELREVEXMessageAddSQL(user, company_ID);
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

                            // company_ID, level and dirType are quoted literals. The seven ?
                            // markers take name, Bdds and Param1 to Param5 in that order, matching
                            // the Add calls below.
                            string SQL = "INSERT INTO MMessages([company_ID],[name],[Bdds],[Level],[dirType],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                            SQL = SQL + "'" + company_ID + "',";
                            SQL = SQL + "?,";
                            SQL = SQL + "?,";
                            SQL = SQL + "'" + user.level + "',";
                            SQL = SQL + "'" + user.dirType + "',";
                            SQL = SQL + "?,";
                            SQL = SQL + "?,";
                            SQL = SQL + "?,";
                            SQL = SQL + "?,";
                            SQL = SQL + "?);";
                            TELREVEX.AjouteDebug("TELREVEXMessageAdd:" + user.name);

                            OleDbCommand myCommand = new OleDbCommand(SQL);
                            myCommand.Parameters.Add("@name", OleDbType.Char, 255).Value = user.name;
                            myCommand.Parameters.Add("@Bdds", OleDbType.Char, 255).Value = user.Bdds;
                            myCommand.Parameters.Add("@Param1", OleDbType.Char, 4000).Value = user.Param1;
                            myCommand.Parameters.Add("@Param2", OleDbType.Char, 4000).Value = user.Param2;
                            myCommand.Parameters.Add("@Param3", OleDbType.Char, 4000).Value = user.Param3;
                            myCommand.Parameters.Add("@Param4", OleDbType.Char, 4000).Value = user.Param4;
                            myCommand.Parameters.Add("@Param5", OleDbType.Char, 4000).Value = user.Param5;
                            myCommand.Connection = myConnection;
                            myCommand.ExecuteNonQuery();

                            // get compteur
                            SQL = "Select @@Identity";
                            myCommand.CommandText = SQL;
                            // Set only after the insert succeeded, and read on the same connection
                            // so @@Identity returns this row's key.
                            user.compteur = (int)myCommand.ExecuteScalar();
                            myCommand.Dispose();
                        }
                    }
                    catch (Exception Ex)
                    {
                        error = Ex.Message;
                        TELREVEX.AjouteDebug("TELREVEXMessageAdd: error: " + error);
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
                        int endTime = Environment.TickCount & Int32.MaxValue;
                        TELREVEX.AjouteDebug("TELREVEXMessageAdd: duration of SQL: " + (endTime - startTime).ToString() + "ms");
                    }

                    break;
            }
        }

        /// <summary>
        /// Returns the company's scheduledJobs rows ordered by name, or an empty list when there
        /// are none; unlike the message list, no default row is created. On an exception the rows
        /// read so far are returned.
        /// </summary>
        public List<ScheduledJobs> getScheduledJobsList(int company_ID)
        {
            switch (TELREVEX.typeDB)
            {
                case BraraLinTypeDatabase.eOleDCE:
                    return getScheduledJobsListCE(company_ID);
                case BraraLinTypeDatabase.eOleDSQLServer:
                    return getScheduledJobsListSQL(company_ID);
                default:
                    List<ScheduledJobs> ldb = new List<ScheduledJobs>();

                    OleDbConnection myConnection = null;
                    int startTime = Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        myConnection = new OleDbConnection(myConnectionStringRead);
                        if (myConnection != null)
                        {
                            myConnection.Open();
                            // The ordinals 0 to 15 read below assume the column order compteur,
                            // company_ID, level, name, type, recurType, recurInterval, beginDate,
                            // endDate, jobDate, lastExecuted, then Param1 to Param5.
                            string SQL = "SELECT * FROM scheduledJobs WHERE ((scheduledJobs.company_ID)=" + company_ID + ") ORDER BY scheduledJobs.name;";
                            OleDbCommand myCommand = new OleDbCommand(SQL);
                            myCommand.Connection = myConnection;
                            OleDbDataReader oleDbDataReader = myCommand.ExecuteReader();
                            while (oleDbDataReader.Read())
                            {
                                ScheduledJobs sch = new ScheduledJobs();
                                if (!oleDbDataReader.IsDBNull(0))
                                {
                                    sch.compteur = oleDbDataReader.GetInt32(0);
                                }
                                if (!oleDbDataReader.IsDBNull(1))
                                {
                                    sch.company_ID = oleDbDataReader.GetInt32(1);
                                }
                                if (!oleDbDataReader.IsDBNull(2))
                                {
                                    sch.level = oleDbDataReader.GetInt32(2);
                                }
                                if (!oleDbDataReader.IsDBNull(3))
                                {
                                    sch.name = oleDbDataReader.GetString(3);
                                }
                                if (!oleDbDataReader.IsDBNull(4))
                                {
                                    sch.type = oleDbDataReader.GetInt32(4);
                                }
                                if (!oleDbDataReader.IsDBNull(5))
                                {
                                    sch.recurType = oleDbDataReader.GetInt32(5);
                                }
                                if (!oleDbDataReader.IsDBNull(6))
                                {
                                    sch.recurInterval = oleDbDataReader.GetInt32(6);
                                }
                                // A null date column leaves the field at the default of a new
                                // ScheduledJobs; the update and add methods turn such null dates
                                // into fixed fallback values when writing.
                                if (!oleDbDataReader.IsDBNull(7))
                                {
                                    sch.beginDate = oleDbDataReader.GetDateTime(7);
                                }
                                if (!oleDbDataReader.IsDBNull(8))
                                {
                                    sch.endDate = oleDbDataReader.GetDateTime(8);
                                }
                                if (!oleDbDataReader.IsDBNull(9))
                                {
                                    sch.jobDate = oleDbDataReader.GetDateTime(9);
                                }
                                if (!oleDbDataReader.IsDBNull(10))
                                {
                                    sch.lastExecuted = oleDbDataReader.GetDateTime(10);
                                }
                                if (!oleDbDataReader.IsDBNull(11))
                                {
                                    sch.Param1 = oleDbDataReader.GetString(11);
                                }
                                if (!oleDbDataReader.IsDBNull(12))
                                {
                                    sch.Param2 = oleDbDataReader.GetString(12);
                                }
                                if (!oleDbDataReader.IsDBNull(13))
                                {
                                    sch.Param3 = oleDbDataReader.GetString(13);
                                }
                                if (!oleDbDataReader.IsDBNull(14))
                                {
                                    sch.Param4 = oleDbDataReader.GetString(14);
                                }
                                if (!oleDbDataReader.IsDBNull(15))
                                {
                                    sch.Param5 = oleDbDataReader.GetString(15);
                                }
                                ldb.Add(sch);
                            };
                            oleDbDataReader.Close();
                            oleDbDataReader.Dispose();
                        }
                    }
                    catch (Exception Ex)
                    {
                        error = Ex.Message;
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
                    if (TELREVEX.traceDuration)
                    {
                        int endTime = Environment.TickCount & Int32.MaxValue;
                        TELREVEX.AjouteDebug("getTELREVEXMessageList: duration of SQL: " + (endTime - startTime).ToString() + "ms");
                    }
                    return ldb;
            }
        }

        /// <summary>
        /// Rewrites the scheduledJobs row whose compteur equals user.compteur with every field of
        /// user except company_ID. If no row matches, nothing changes.
        /// </summary>
        public void ScheduledJobsUpdate(ScheduledJobs user)
        {
            switch (TELREVEX.typeDB)
            {
                case BraraLinTypeDatabase.eOleDCE:
                    ScheduledJobsUpdateCE(user);
                    break;
                case BraraLinTypeDatabase.eOleDSQLServer:
                    ScheduledJobsUpdateSQL(user);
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

                            DateTime d1;
                            // A null beginDate, jobDate or lastExecuted is written as one fixed
                            // early fallback, and a null endDate as a later one, so each date
                            // column always gets a value. A job saved with null dates reads back
                            // with those fallbacks, not with nulls.
                            if (user.beginDate == null) { d1 = new DateTime(2000, 01, 01); } else { d1 = (DateTime)user.beginDate; }
                            // The # literal keeps only minutes: a time of 14:05:37 is stored as
                            // 14:05, so a lastExecuted read back later has zero seconds.
                            string beginDate = d1.ToString("yyyy-MM-dd HH:mm");

                            DateTime d2;
                            // The endDate fallback lies after the other three fallbacks, so a job
                            // with no dates still ends after it begins.
                            if (user.endDate == null) { d2 = new DateTime(2040, 01, 01); } else { d2 = (DateTime)user.endDate; }
                            string endDate = d2.ToString("yyyy-MM-dd HH:mm");

                            DateTime d3;
                            if (user.jobDate == null) { d3 = new DateTime(2000, 01, 01); } else { d3 = (DateTime)user.jobDate; }
                            string jobDate = d3.ToString("yyyy-MM-dd HH:mm");

                            DateTime d4;
                            if (user.lastExecuted == null) { d4 = new DateTime(2000, 01, 01); } else { d4 = (DateTime)user.lastExecuted; }
                            string lastExecuted = d4.ToString("yyyy-MM-dd HH:mm");

                            // Six ? markers, name then Param1 to Param5, are bound by position
                            // from the six Add calls below; the numbers and the four dates are
                            // part of the text itself.
                            string SQL = "UPDATE scheduledJobs SET scheduledJobs.[name]=?";
                            SQL = SQL + ",scheduledJobs.[level]='" + user.level + "'";
                            SQL = SQL + ",scheduledJobs.[type]='" + user.type + "'";
                            SQL = SQL + ",scheduledJobs.[recurType]='" + user.recurType + "'";
                            SQL = SQL + ",scheduledJobs.[recurInterval]='" + user.recurInterval + "'";
                            SQL = SQL + ",scheduledJobs.[beginDate]=#" + beginDate + "#";
                            SQL = SQL + ",scheduledJobs.[endDate]=#" + endDate + "#";
                            SQL = SQL + ",scheduledJobs.[jobDate]=#" + jobDate + "#";
                            SQL = SQL + ",scheduledJobs.[lastExecuted]=#" + lastExecuted + "#";
                            SQL = SQL + ",scheduledJobs.[Param1]=?";
                            SQL = SQL + ",scheduledJobs.[Param2]=?";
                            SQL = SQL + ",scheduledJobs.[Param3]=?";
                            SQL = SQL + ",scheduledJobs.[Param4]=?";
                            SQL = SQL + ",scheduledJobs.[Param5]=?";
                            SQL = SQL + " WHERE ((scheduledJobs.compteur)=" + user.compteur + ");";
                            OleDbCommand myCommand = new OleDbCommand(SQL);
                            myCommand.Parameters.Add("@name", OleDbType.Char, 255).Value = user.name;
                            myCommand.Parameters.Add("@Param1", OleDbType.Char, 4000).Value = user.Param1;
                            myCommand.Parameters.Add("@Param2", OleDbType.Char, 4000).Value = user.Param2;
                            myCommand.Parameters.Add("@Param3", OleDbType.Char, 4000).Value = user.Param3;
                            myCommand.Parameters.Add("@Param4", OleDbType.Char, 4000).Value = user.Param4;
                            myCommand.Parameters.Add("@Param5", OleDbType.Char, 4000).Value = user.Param5;
                            myCommand.Connection = myConnection;
                            myCommand.ExecuteNonQuery();
                            myCommand.Dispose();
                        }
                    }
                    catch (Exception Ex)
                    {
                        error = Ex.Message;
                        TELREVEX.AjouteDebug("ScheduledJobsUpdate: error: " + error);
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
                        int endTime = Environment.TickCount & Int32.MaxValue;
                        TELREVEX.AjouteDebug("ScheduledJobsUpdate: duration of SQL: " + (endTime - startTime).ToString() + "ms");
                    }
                    break;
            }
        }

        /// <summary>
        /// Deletes one scheduledJobs row by compteur on a connection the caller already opened. An
        /// id of 0 clears the whole table for every company, because that statement has no WHERE
        /// clause.
        /// </summary>
        public void ScheduledJobsDelete1(ref OleDbConnection myConnection, int id)
        {
            string SQL;
            if (id == 0)
            {
                SQL = "DELETE * FROM scheduledJobs;";
            }
            else
            {
                SQL = "DELETE * FROM scheduledJobs WHERE (((scheduledJobs.compteur)=" + id + "));";
            }
            OleDbCommand myCommand = new OleDbCommand(SQL);
            myCommand.Connection = myConnection;
            myCommand.ExecuteNonQuery();
            myCommand.Dispose();
        }
        /// <summary>
        /// Logs the id first, then hands the delete to the CE, SQL Server or local OLE DB path; on
        /// the OLE DB path an id of 0 empties scheduledJobs.
        /// </summary>
        public void ScheduledJobsDelete(int id)
        {
            TELREVEX.AjouteDebug("ScheduledJobsDelete id=" + id);
            switch (TELREVEX.typeDB)
            {
                case BraraLinTypeDatabase.eOleDCE:
                    ScheduledJobsDeleteCE(id);
                    break;
                case BraraLinTypeDatabase.eOleDSQLServer:
                    ScheduledJobsDeleteSQL(id);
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
                            ScheduledJobsDelete1(ref myConnection, id);
                        }
                    }
                    catch (Exception Ex)
                    {
                        error = Ex.Message;
                        TELREVEX.AjouteDebug("ScheduledJobsDelete error=" + error);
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
                        int endTime = Environment.TickCount & Int32.MaxValue;
                        TELREVEX.AjouteDebug("ScheduledJobsDelete: duration of SQL: " + (endTime - startTime).ToString() + "ms");
                    }
                    break;
            }
        }

        /// <summary>
        /// Inserts user as a new scheduledJobs row under company_ID and stores the new key in
        /// user.compteur; on failure compteur is left unchanged.
        /// </summary>
        public void ScheduledJobsdAdd(ScheduledJobs user, int company_ID)
        {
            switch (TELREVEX.typeDB)
            {
                case BraraLinTypeDatabase.eOleDCE:
                    ScheduledJobsAddCE(user, company_ID);
                    break;
                case BraraLinTypeDatabase.eOleDSQLServer:
                    ScheduledJobsAddSQL(user, company_ID);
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

                            // Null dates get the same fallbacks as in ScheduledJobsUpdate, so a
                            // job added with null dates and later updated keeps the same date
                            // values.
                            DateTime d1;
                            if (user.beginDate == null) { d1 = new DateTime(2000, 01, 01); } else { d1 = (DateTime)user.beginDate; }
                            string beginDate = d1.ToString("yyyy-MM-dd HH:mm");

                            DateTime d2;
                            if (user.endDate == null) { d2 = new DateTime(2040, 01, 01); } else { d2 = (DateTime)user.endDate; }
                            string endDate = d2.ToString("yyyy-MM-dd HH:mm");

                            DateTime d3;
                            if (user.jobDate == null) { d3 = new DateTime(2000, 01, 01); } else { d3 = (DateTime)user.jobDate; }
                            string jobDate = d3.ToString("yyyy-MM-dd HH:mm");

                            DateTime d4;
                            if (user.lastExecuted == null) { d4 = new DateTime(2000, 01, 01); } else { d4 = (DateTime)user.lastExecuted; }
                            string lastExecuted = d4.ToString("yyyy-MM-dd HH:mm");

                            // Fifteen columns but only six ? markers: name as the third value,
                            // then Param1 to Param5 last. The Add calls below supply them in that
                            // order.
                            string SQL = "INSERT INTO scheduledJobs([company_ID],[level],[name],[type],[recurType],[recurInterval],[beginDate],[endDate],[jobDate],[lastExecuted],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                            SQL = SQL + "'" + company_ID + "',";
                            SQL = SQL + "'" + user.level + "',";
                            SQL = SQL + "?,";
                            SQL = SQL + "'" + user.type + "',";
                            SQL = SQL + "'" + user.recurType + "',";
                            SQL = SQL + "'" + user.recurInterval + "',";
                            SQL = SQL + "#" + beginDate + "#,";
                            SQL = SQL + "#" + endDate + "#,";
                            SQL = SQL + "#" + jobDate + "#,";
                            SQL = SQL + "#" + lastExecuted + "#,";
                            SQL = SQL + "?,";
                            SQL = SQL + "?,";
                            SQL = SQL + "?,";
                            SQL = SQL + "?,";
                            SQL = SQL + "?);";
                            TELREVEX.AjouteDebug("ScheduledJobsAdd:" + user.name);

                            OleDbCommand myCommand = new OleDbCommand(SQL);
                            myCommand.Parameters.Add("@name", OleDbType.Char, 255).Value = user.name;
                            myCommand.Parameters.Add("@Param1", OleDbType.Char, 4000).Value = user.Param1;
                            myCommand.Parameters.Add("@Param2", OleDbType.Char, 4000).Value = user.Param2;
                            myCommand.Parameters.Add("@Param3", OleDbType.Char, 4000).Value = user.Param3;
                            myCommand.Parameters.Add("@Param4", OleDbType.Char, 4000).Value = user.Param4;
                            myCommand.Parameters.Add("@Param5", OleDbType.Char, 4000).Value = user.Param5;
                            myCommand.Connection = myConnection;
                            myCommand.ExecuteNonQuery();

                            // get compteur
                            SQL = "Select @@Identity";
                            myCommand.CommandText = SQL;
                            // @@Identity is read on the same connection straight after the insert,
                            // so it returns this row's key.
                            user.compteur = (int)myCommand.ExecuteScalar();
                            myCommand.Dispose();
                        }
                    }
                    catch (Exception Ex)
                    {
                        error = Ex.Message;
                        TELREVEX.AjouteDebug("ScheduledJobsAdd: error: " + error);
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
                        int endTime = Environment.TickCount & Int32.MaxValue;
                        TELREVEX.AjouteDebug("ScheduledJobsAdd: duration of SQL: " + (endTime - startTime).ToString() + "ms");
                    }
                    break;
            }
        }
    }
}
