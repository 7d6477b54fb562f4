/*
 * Stores and removes message records and their item rows in a local SQL Server Compact database,
 * using two tables: MMessages for the messages and MMessageItems for items linked to a message
 * through their dashboard column. Every method except the recursive delete helper opens its own
 * connection, runs its statements, and closes and disposes the connection in a finally block. Most
 * use myConnectionString; the list read starts with myConnectionStringRead. These methods catch
 * every exception and keep its message in this.error instead of throwing. Inserts read back the
 * new key with Select @@Identity and write it into the object's compteur, which later update and
 * delete calls use as the row key. When TELREVEX.traceDuration is set, each of these methods logs
 * its elapsed milliseconds through TELREVEX.AjouteDebug.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.Security.Cryptography;
using System.Text;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
	/// <summary>
	/// Saves a message's items over one connection. Each item in ldi is inserted when its compteur
	/// is 0 and updated by compteur otherwise; after that, each item in ldiD is deleted by
	/// compteur. Returns true when at least one insert ran, even if a later step failed; updates
	/// and deletes alone leave it false. There is no transaction, so on an exception the rows
	/// written before it stay written and the remaining items are skipped.
	/// </summary>
	public bool TELREVEXMessageItemsUpdateAllCE(TELREVEXMessage dashboard)
        {
            // Starts as null so the finally block can tell whether a connection object was ever
            // created.
            SqlCeConnection myConnection = null;
            bool toReturn = false;
            // Masking with Int32.MaxValue clears the sign bit, so the start tick stays
            // non-negative after Environment.TickCount turns negative; for example a raw tick of
            // -5 becomes 2147483643. The same mask is applied when the duration is computed at the
            // end.
            int tickCount = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new System.Data.SqlServerCe.SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // A null or empty ldi skips the save loop entirely and leaves toReturn false.
                    if (dashboard.ldi != null && dashboard.ldi.Count > 0)
                    {
                        for (int i = 0; i < dashboard.ldi.Count; i++)
                        {
                            TELREVEXMessageItem user = dashboard.ldi[i];
                            // Minutes are the finest unit stored: seconds and fractions are
                            // dropped, so a time of 14:05:59 is saved as 14:05.
                            string dt = user.dt.ToString("yyyy-MM-dd HH:mm");
                            // A compteur of 0 marks an item that has no row yet; any other value
                            // is taken as the key of an existing row.
                            if (user.compteur == 0)
                            {
                                string sqlStatement;
                                // The eleven columns listed here must line up with the values
                                // below: four literal values, six placeholders for name and Param1
                                // to Param5, then dt.
                                sqlStatement = "INSERT INTO MMessageItems([dashboard],[type1],[mid],[order1],[name],[Param1],[Param2],[Param3],[Param4],[Param5],[dt]) VALUES (";
                                sqlStatement += "'" + user.dashboard + "',";
                                sqlStatement += "'" + user.type + "',";
                                sqlStatement += "'" + user.mid + "',";
                                sqlStatement += "'" + user.order + "',";

                                // The placeholders carry no names, so they are filled in the order
                                // the parameters are added below; reordering either the Add calls
                                // or these markers moves values into other columns.
                                sqlStatement += "?,";
                                sqlStatement += "?,";
                                sqlStatement += "?,";
                                sqlStatement += "?,";
                                sqlStatement += "?,";
                                sqlStatement += "?,";
                                sqlStatement += "'" + dt + "');";
                                SqlCeCommand MyCommand2 = new SqlCeCommand(sqlStatement);
                                // On insert the name is declared with a size of 255 and the
                                // parameters with 4000, the same sizes as the update path below,
                                // so an insert and an update store the same values.
                                MyCommand2.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                                MyCommand2.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                                MyCommand2.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                                MyCommand2.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                                MyCommand2.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                                MyCommand2.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                                MyCommand2.Connection = myConnection;
                                MyCommand2.ExecuteNonQuery();

                                // Reads the key generated by the insert on the same open
                                // connection and writes it back into the item, so a later call
                                // with this item takes the update branch instead of inserting a
                                // second row.
                                sqlStatement = "Select @@Identity";
                                MyCommand2.CommandText = sqlStatement;
                                user.compteur = Convert.ToInt32(MyCommand2.ExecuteScalar());
                                MyCommand2.Dispose();
                                toReturn = true;
                            }
                            else
                            {
                                string sqlStatement;
                                // The update rewrites every column of the row except dashboard, so
                                // this path never moves an item to another message.
                                sqlStatement = "UPDATE MMessageItems SET MMessageItems.[name]=?";
                                sqlStatement += ",MMessageItems.[type1]='" + user.type + "'";
                                sqlStatement += ",MMessageItems.[mid]='" + user.mid + "'";
                                sqlStatement += ",MMessageItems.[order1]='" + user.order + "'";
                                // As in the insert, the six placeholders (name first, then Param1
                                // to Param5) must match the order of the parameters added below.
                                sqlStatement += ",MMessageItems.[Param1]=?";
                                sqlStatement += ",MMessageItems.[Param2]=?";
                                sqlStatement += ",MMessageItems.[Param3]=?";
                                sqlStatement += ",MMessageItems.[Param4]=?";
                                sqlStatement += ",MMessageItems.[Param5]=?";
                                sqlStatement += ",MMessageItems.[dt]='" + dt + "'";
                                // compteur selects the single row to change; if no row has that
                                // key the statement changes nothing and raises no error.
                                sqlStatement += " WHERE ((MMessageItems.Compteur)=" + user.compteur + ");";
                                // Logs the full statement text on every update, whatever
                                // traceDuration says; the placeholder values are not part of that
                                // text.
                                TELREVEX.AjouteDebug("TELREVEXMessageItemUpdate:" + sqlStatement);
                                SqlCeCommand MyCommand2 = new SqlCeCommand(sqlStatement);
                                MyCommand2.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                                MyCommand2.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                                MyCommand2.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                                MyCommand2.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                                MyCommand2.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                                MyCommand2.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                                MyCommand2.Connection = myConnection;
                                MyCommand2.ExecuteNonQuery();
                                MyCommand2.Dispose();



                            }
                        }
                    }
                    // Deletions run only after all inserts and updates. The ldiD list is not
                    // cleared here, so calling the method again repeats the same deletes.
                    if (dashboard.ldiD != null && dashboard.ldiD.Count > 0)
                    {
                        for (int i = 0; i < dashboard.ldiD.Count; i++)
                        {
                            TELREVEXMessageItem user = dashboard.ldiD[i];
                            string sqlStatement = "DELETE FROM MMessageItems WHERE (((MMessageItems.compteur)=" + user.compteur + "));";
                            SqlCeCommand MyCommand2 = new SqlCeCommand(sqlStatement);
                            MyCommand2.Connection = myConnection;
                            MyCommand2.ExecuteNonQuery();
                            MyCommand2.Dispose();
                        }

                    }
                }
            }
            catch (Exception e)
            {
                // The exception is swallowed: callers learn of it only through this.error and the
                // debug log, and processing stops at the failing item.
                this.error = e.Message;
                TELREVEX.AjouteDebug("TELREVEXMessageItemsUpdateAllCE: error:" + this.error);
            }
            finally
            {
                // Runs on success and failure alike; Close is called only when Open got as far as
                // opening the connection.
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            // Timing is logged only when traceDuration is set, and also after a failure, since
            // this runs after the finally block.
            if (TELREVEX.traceDuration)
            {
                // Elapsed milliseconds between the two masked ticks; for example a start of 1000
                // and an end of 1250 logs 250ms.
                int duration = (Environment.TickCount & Int32.MaxValue) - tickCount;
                TELREVEX.AjouteDebug("TELREVEXMessageUpdate: duration of SQL: " + duration.ToString() + "ms");
            }
            return(toReturn);
        }
	/// <summary>
	/// Deletes the one item row whose compteur equals id. Errors are stored in this.error but,
	/// unlike in the bulk save, are not written to the debug log.
	/// </summary>
	public void TELREVEXMessageItemDeleteCE(int id)
        {
            SqlCeConnection myConnection = null;
            int tickCount = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new System.Data.SqlServerCe.SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string sqlStatement = "DELETE FROM MMessageItems WHERE (((MMessageItems.compteur)=" + id + "));";
                    SqlCeCommand MyCommand2 = new SqlCeCommand(sqlStatement);
                    MyCommand2.Connection = myConnection;
                    MyCommand2.ExecuteNonQuery();
                    MyCommand2.Dispose();
                }
            }
            catch (Exception e)
            {
                this.error = e.Message;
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
                int duration = (Environment.TickCount & Int32.MaxValue) - tickCount;
                TELREVEX.AjouteDebug("TELREVEXMessageDelete: duration of SQL: " + duration.ToString() + "ms");
            }
        }
	/// <summary>
	/// Removes every row of MMessageItems, for all messages alike, in a single statement.
	/// </summary>
	public void TELREVEXMessageItemClearCE()
        {
            SqlCeConnection myConnection = null;
            int tickCount = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new System.Data.SqlServerCe.SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string sqlStatement = "DELETE FROM MMessageItems;";
                    SqlCeCommand MyCommand2 = new SqlCeCommand(sqlStatement);
                    MyCommand2.Connection = myConnection;
                    MyCommand2.ExecuteNonQuery();
                    MyCommand2.Dispose();
                }
            }
            catch (Exception e)
            {
                this.error = e.Message;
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
                int duration = (Environment.TickCount & Int32.MaxValue) - tickCount;
                TELREVEX.AjouteDebug("TELREVEXMessageItemClearCE: duration of SQL: " + duration.ToString() + "ms");
            }
        }
	/// <summary>
	/// Removes every item whose dashboard column equals the message's compteur. The message row
	/// itself and the in-memory ldi list are left untouched.
	/// </summary>
	public void TELREVEXMessageItemDeleteAllCE(TELREVEXMessage dashboard)
        {
            SqlCeConnection myConnection = null;
            int tickCount = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new System.Data.SqlServerCe.SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The recursive message delete below uses the same filter, matching items to a
                    // message by their dashboard column.
                    string sqlStatement = "DELETE FROM MMessageItems WHERE (((MMessageItems.dashboard)=" + dashboard.compteur + "));";
                    SqlCeCommand MyCommand2 = new SqlCeCommand(sqlStatement);
                    MyCommand2.Connection = myConnection;
                    MyCommand2.ExecuteNonQuery();
                    MyCommand2.Dispose();
                }
            }
            catch (Exception e)
            {
                this.error = e.Message;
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
                int duration = (Environment.TickCount & Int32.MaxValue) - tickCount;
                TELREVEX.AjouteDebug("TELREVEXMessageDelete: duration of SQL: " + duration.ToString() + "ms");
            }
        }
	/// <summary>
	/// Inserts one item whatever its compteur and overwrites compteur with the new key. The method
	/// returns nothing, so on failure compteur keeps its old value and the reason is left in
	/// this.error.
	/// </summary>
	public void TELREVEXMessageItemAddCE(TELREVEXMessageItem user)
        {
            SqlCeConnection myConnection = null;
            int tickCount = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new System.Data.SqlServerCe.SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string sqlStatement;
                    // Same minute precision as the bulk save: seconds are dropped.
                    string dt = user.dt.ToString("yyyy-MM-dd HH:mm");
                    sqlStatement = "INSERT INTO MMessageItems([dashboard],[type1],[mid],[order1],[name],[Param1],[Param2],[Param3],[Param4],[Param5],[dt]) VALUES (";
                    sqlStatement += "'" + user.dashboard + "',";
                    sqlStatement += "'" + user.type + "',";
                    sqlStatement += "'" + user.mid + "',";
                    sqlStatement += "'" + user.order + "',";

                    // Six unnamed placeholders bound by position: name, then Param1 to Param5, in
                    // the order of the Add calls below.
                    sqlStatement += "?,";
                    sqlStatement += "?,";
                    sqlStatement += "?,";
                    sqlStatement += "?,";
                    sqlStatement += "?,";
                    sqlStatement += "?,";
                    sqlStatement += "'" + dt + "');";
                    SqlCeCommand MyCommand2 = new SqlCeCommand(sqlStatement);
                    MyCommand2.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                    MyCommand2.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                    MyCommand2.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                    MyCommand2.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                    MyCommand2.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                    MyCommand2.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                    MyCommand2.Connection = myConnection;
                    MyCommand2.ExecuteNonQuery();

                    // The insert and this query share the command and the connection, so the
                    // identity read back belongs to the insert just run on this connection.
                    sqlStatement = "Select @@Identity";
                    MyCommand2.CommandText = sqlStatement;
                    user.compteur = Convert.ToInt32(MyCommand2.ExecuteScalar());
                    MyCommand2.Dispose();
                }
            }
            catch (Exception e)
            {
                this.error = e.Message;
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
                int duration = (Environment.TickCount & Int32.MaxValue) - tickCount;
                TELREVEX.AjouteDebug("TELREVEXMessageAdd: duration of SQL: " + duration.ToString() + "ms");
            }
        }
	/// <summary>
	/// Inserts every item of ldi as a new row, even items that already have a compteur, and writes
	/// each new key back. Unlike the bulk save it does not check ldi for null, so a null list ends
	/// in the catch with the error stored. Items inserted before a failure keep their new keys and
	/// rows.
	/// </summary>
	public void TELREVEXMessageItemAddAllCE(TELREVEXMessage dashboard)
        {
            SqlCeConnection myConnection = null;
            int tickCount = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new System.Data.SqlServerCe.SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string sqlStatement;
                    // One command is built and disposed per item, all on the same open connection.
                    for (int i = 0; i< dashboard.ldi.Count; i++)
                    {
                        TELREVEXMessageItem user = dashboard.ldi[i];
                        string dt = user.dt.ToString("yyyy-MM-dd HH:mm");
                        sqlStatement = "INSERT INTO MMessageItems([dashboard],[type1],[mid],[order1],[name],[Param1],[Param2],[Param3],[Param4],[Param5],[dt]) VALUES (";
                        sqlStatement += "'" + user.dashboard + "',";
                        sqlStatement += "'" + user.type + "',";
                        sqlStatement += "'" + user.mid + "',";
                        sqlStatement += "'" + user.order + "',";

                        sqlStatement += "?,";
                        sqlStatement += "?,";
                        sqlStatement += "?,";
                        sqlStatement += "?,";
                        sqlStatement += "?,";
                        sqlStatement += "?,";
                        sqlStatement += "'" + dt + "');";
                        SqlCeCommand MyCommand2 = new SqlCeCommand(sqlStatement);
                        MyCommand2.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                        MyCommand2.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                        MyCommand2.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                        MyCommand2.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                        MyCommand2.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                        MyCommand2.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                        MyCommand2.Connection = myConnection;
                        MyCommand2.ExecuteNonQuery();

                        sqlStatement = "Select @@Identity";
                        MyCommand2.CommandText = sqlStatement;
                        // Each item gets its own key here, so the list can then be saved with the
                        // update-or-insert method without creating duplicates.
                        user.compteur = Convert.ToInt32(MyCommand2.ExecuteScalar());
                        MyCommand2.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                this.error = e.Message;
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
                int duration = (Environment.TickCount & Int32.MaxValue) - tickCount;
                TELREVEX.AjouteDebug("TELREVEXMessageAdd: duration of SQL: " + duration.ToString() + "ms");
            }
        }
	/// <summary>
	/// Returns one company's messages ordered by name, read through myConnectionStringRead. When
	/// the company has none, it creates a root message named "Master Level" with level 0 and
	/// dirType 1 through the write connection string. It then returns a list holding just that
	/// entry, so a call that completes without error never returns an empty list. On an error, the
	/// returned list holds whatever was read before it.
	/// </summary>
	public List<TELREVEXMessage> getTELREVEXMessageListCE(int company_ID)
        {
            List<TELREVEXMessage> LU = new List<TELREVEXMessage>();
            SqlCeConnection myConnection = null;
            int tickCount = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new System.Data.SqlServerCe.SqlCeConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // Columns are read below by position 0 to 10, so this SELECT * depends on the
                    // table's column order: compteur, company_ID, name, Bdds, level, Param1 to
                    // Param5, dirType.
                    string sqlStatement = "SELECT * FROM MMessages WHERE ((MMessages.company_ID)=" + company_ID + ") ORDER BY MMessages.name;";
                    SqlCeCommand MyCommand2 = new SqlCeCommand(sqlStatement);
                    MyCommand2.Connection = myConnection;
                    SqlCeDataReader dataReader = MyCommand2.ExecuteReader();
                    while (dataReader.Read())
                    {
                        TELREVEXMessage user = new TELREVEXMessage();
                        // A NULL column is skipped, leaving that field at the value a new
                        // TELREVEXMessage starts with.
                        if (!dataReader.IsDBNull(0))
                        {
                            user.compteur = dataReader.GetInt32(0);
                        }
                        if (!dataReader.IsDBNull(1))
                        {
                            user.company_ID = dataReader.GetInt32(1);
                        }
                        if (!dataReader.IsDBNull(2))
                        {
                            user.name = dataReader.GetString(2);
                        }
			if (!dataReader.IsDBNull(3))
                        {
                            user.Bdds = dataReader.GetString(3);
                        }
                        if (!dataReader.IsDBNull(4))
                        {
                            user.level = dataReader.GetInt32(4);
                        }
                        if (!dataReader.IsDBNull(5))
                        {
                            user.Param1 = dataReader.GetString(5);
                        }
                        if (!dataReader.IsDBNull(6))
                        {
                            user.Param2 = dataReader.GetString(6);
                        }
                        if (!dataReader.IsDBNull(7))
                        {
                            user.Param3 = dataReader.GetString(7);
                        }
                        if (!dataReader.IsDBNull(8))
                        {
                            user.Param4 = dataReader.GetString(8);
                        }
                        if (!dataReader.IsDBNull(9))
                        {
                            user.Param5 = dataReader.GetString(9);
                        }
                        if (!dataReader.IsDBNull(10))
                        {
                            user.dirType = dataReader.GetInt32(10);
                        }
                        LU.Add(user);
                    }
                    // The reader is closed before the connection is replaced below.
                    dataReader.Close();
                    dataReader.Dispose();
                    // Empty result: the read connection is closed and replaced by one built from
                    // myConnectionString, because the default row must be written.
                    if (LU.Count==0)
                    {
                        if (myConnection.State == ConnectionState.Open)
                        {
                            myConnection.Close();
                        }
                        myConnection.Dispose();
                        myConnection = new System.Data.SqlServerCe.SqlCeConnection(myConnectionString);
                        if (myConnection != null)
                        {
                            myConnection.Open();
                            // level 0 and dirType 1 are given as literals; the name goes in
                            // through the single placeholder.
                            sqlStatement = "INSERT INTO MMessages([name],[level],[dirType],[company_ID]) VALUES (";
                            sqlStatement += "?,";
                            sqlStatement += "'0',";
                            sqlStatement += "'1',";
                            sqlStatement += "'" + company_ID + "');";
                            SqlCeCommand MyCommand1 = new System.Data.SqlServerCe.SqlCeCommand(sqlStatement);
                            // The name parameter is declared here with size 50, while the update
                            // and add paths for messages use 255.
                            MyCommand1.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = "Master Level";
                            MyCommand1.Connection = myConnection;
                            MyCommand1.ExecuteNonQuery();
                            sqlStatement = "Select @@Identity";
                            MyCommand1.CommandText = sqlStatement;
                            // The returned object is built from the same literal values as the
                            // insert, plus the new key, rather than read back from the table; Bdds
                            // and the Param fields are not set.
                            TELREVEXMessage user = new TELREVEXMessage();
                            user.compteur = Convert.ToInt32(MyCommand1.ExecuteScalar());
                            user.level = 0;
                            user.dirType = 1;
                            user.name = "Master Level";
                            user.company_ID = company_ID;
                            LU.Add(user);
                            MyCommand1.Dispose();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                this.error = e.Message;
                TELREVEX.AjouteDebug("getTELREVEXMessageListCE: error:" + this.error);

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
                int duration = (Environment.TickCount & Int32.MaxValue) - tickCount;
                TELREVEX.AjouteDebug("getTELREVEXMessageList: duration of SQL: " + duration.ToString() + "ms");
            }
            return (LU);
        }
	/// <summary>
	/// Rewrites name, Bdds, level, dirType and Param1 to Param5 of the message whose Compteur
	/// equals user.compteur; company_ID is not changed. The full statement text is logged on every
	/// call, not only when traceDuration is set.
	/// </summary>
	public void TELREVEXMessageUpdateCE(TELREVEXMessage user)
        {
            SqlCeConnection myConnection = null;
            int tickCount = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new System.Data.SqlServerCe.SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The seven placeholders are bound by position: name, Bdds, then Param1 to
                    // Param5, matching the order of the Add calls below.
                    string sqlStatement = "UPDATE MMessages SET MMessages.[name]=?,MMessages.[Bdds]=?";
                    sqlStatement += ",MMessages.[Level]='" + user.level + "'";
                    sqlStatement += ",MMessages.[dirType]='" + user.dirType + "'";
                    sqlStatement += ",MMessages.[Param1]=?";
                    sqlStatement += ",MMessages.[Param2]=?";
                    sqlStatement += ",MMessages.[Param3]=?";
                    sqlStatement += ",MMessages.[Param4]=?";
                    sqlStatement += ",MMessages.[Param5]=?";
                    sqlStatement += " WHERE ((MMessages.Compteur)=" + user.compteur + ");";
                    TELREVEX.AjouteDebug("TELREVEXMessageUpdate:" + sqlStatement);
                    SqlCeCommand MyCommand2 = new SqlCeCommand(sqlStatement);
                    MyCommand2.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
		    MyCommand2.Parameters.Add("@Bdds", SqlDbType.NVarChar, 255).Value = user.Bdds;
                    MyCommand2.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                    MyCommand2.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                    MyCommand2.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                    MyCommand2.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                    MyCommand2.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                    MyCommand2.Connection = myConnection;
                    MyCommand2.ExecuteNonQuery();
                    MyCommand2.Dispose();
                }
            }
            catch (Exception e)
            {
                this.error = e.Message;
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
                int duration = (Environment.TickCount & Int32.MaxValue) - tickCount;
                TELREVEX.AjouteDebug("TELREVEXMessageUpdate: duration of SQL: " + duration.ToString() + "ms");
            }
        }
	/// <summary>
	/// Deletes a message and its items on a connection the caller has already opened. It catches
	/// nothing, so an exception goes back to the caller with the earlier deletes already done. With
	/// dirType 1, it first finds the messages whose level column equals id, treats them as children
	/// and deletes each the same way, passing dirType 1 down. Only then does it remove this
	/// message's items and its row. Example: message 5 with children 7 and 9, where 7 has child 12,
	/// is removed in the order 12, 7, 9, 5, each message's items just before its row.
	/// </summary>
	public void TELREVEXMessageDelete1CE(ref SqlCeConnection myConnection, int id, int dirType)
        {
            string sqlStatement;
            // For any other dirType only this message's items and row are deleted; rows whose
            // level points at it are left in place.
            if (dirType == 1)
            {
                List<int> O = new List<int>();
                sqlStatement = "SELECT * FROM MMessages WHERE ((MMessages.level)=" + id + ");";
                SqlCeCommand MyCommand3 = new SqlCeCommand(sqlStatement);
                MyCommand3.Connection = myConnection;
                SqlCeDataReader myReader = MyCommand3.ExecuteReader();
                // Collects the keys of the child rows from column 0; a NULL or 0 key is skipped.
                while (myReader.Read())
                {
                    int iD = 0;
                    if (!myReader.IsDBNull(0))
                    {
                        iD = myReader.GetInt32(0);
                    }
                    if (iD != 0)
                    {
                        O.Add(iD);
                    }
                }
                // All child keys are gathered and the reader closed before any recursive call, so
                // each nested call runs its own reader and deletes on the same connection with no
                // reader from this level still open.
                myReader.Close();
                myReader.Dispose();
                for (int i = 0; i < O.Count; i++)
                {
                    TELREVEXMessageDelete1CE(ref myConnection, O[i], dirType);
                }
            }
            // Items go first, then the message row itself.
            sqlStatement = "DELETE FROM MMessageItems WHERE (((MMessageItems.dashboard)=" + id + "));";
            SqlCeCommand MyCommand4 = new SqlCeCommand(sqlStatement);
            MyCommand4.Connection = myConnection;
            MyCommand4.ExecuteNonQuery();
            MyCommand4.Dispose();
            sqlStatement = "DELETE FROM MMessages WHERE (((MMessages.Compteur)=" + id + "));";
            SqlCeCommand MyCommand2 = new SqlCeCommand(sqlStatement);
            MyCommand2.Connection = myConnection;
            MyCommand2.ExecuteNonQuery();
            MyCommand2.Dispose();
        }
        /// <summary>
        /// Opens a connection and hands it to the recursive helper above; any exception thrown
        /// there is caught here and stored in this.error, and the deletions that ran before it stay
        /// in place.
        /// </summary>
        public void TELREVEXMessageDeleteCE(int id, int dirType)
        {
            SqlCeConnection myConnection = null;
            int tickCount = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new System.Data.SqlServerCe.SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    TELREVEXMessageDelete1CE(ref myConnection, id, dirType);
                }
            }
            catch (Exception e)
            {
                this.error = e.Message;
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
                int duration = (Environment.TickCount & Int32.MaxValue) - tickCount;
                TELREVEX.AjouteDebug("TELREVEXMessageDelete: duration of SQL: " + duration.ToString() + "ms");
            }
        }
	/// <summary>
	/// Inserts a new message under the given company_ID, taken from the argument rather than from
	/// user.company_ID, and stores the generated key in user.compteur; user.company_ID itself is
	/// not updated.
	/// </summary>
	public void TELREVEXMessageAddCE(TELREVEXMessage user, int company_ID)
        {
            SqlCeConnection myConnection = null;
            int tickCount = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new System.Data.SqlServerCe.SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string sqlStatement;
                    // Ten columns: company_ID, Level and dirType go in as literal text, and seven
                    // placeholders carry name, Bdds and Param1 to Param5, in that order.
                    sqlStatement = "INSERT INTO MMessages([company_ID],[name],[Bdds],[Level],[dirType],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                    sqlStatement += "'" + company_ID + "',";
                    sqlStatement += "?,";
                    sqlStatement += "?,";
                    sqlStatement += "'" + user.level + "',";
                    sqlStatement += "'" + user.dirType + "',";
                    sqlStatement += "?,";
                    sqlStatement += "?,";
                    sqlStatement += "?,";
                    sqlStatement += "?,";
                    sqlStatement += "?);";
                    SqlCeCommand MyCommand2 = new SqlCeCommand(sqlStatement);
                    MyCommand2.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                    MyCommand2.Parameters.Add("@Bdds", SqlDbType.NVarChar, 255).Value = user.Bdds;
                    MyCommand2.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                    MyCommand2.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                    MyCommand2.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                    MyCommand2.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                    MyCommand2.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                    MyCommand2.Connection = myConnection;
                    MyCommand2.ExecuteNonQuery();

                    // Reads back the key of the row just inserted on this connection, so later
                    // update and delete calls for this message can find it.
                    sqlStatement = "Select @@Identity";
                    MyCommand2.CommandText = sqlStatement;
                    user.compteur = Convert.ToInt32(MyCommand2.ExecuteScalar());
                    MyCommand2.Dispose();
                }
            }
            catch (Exception e)
            {
                this.error = e.Message;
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
                int duration = (Environment.TickCount & Int32.MaxValue) - tickCount;
                TELREVEX.AjouteDebug("TELREVEXMessageAdd: duration of SQL: " + duration.ToString() + "ms");
            }
        }
	}
}
