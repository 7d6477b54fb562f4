/*
 * Stores and reads booking elements, licence items and message items in a SQL Server Compact
 * database, as part of the BraraLinLocalDatabase class. Each public method opens its own
 * SqlCeConnection, runs its commands, and closes and disposes the connection in finally. The two
 * list readers use myConnectionStringRead and every write uses myConnectionString. Exceptions
 * raised while the connection is in use are caught and their message is kept in the shared error
 * field, so callers learn of a failure only through error or the returned data. Inserts read
 * @@Identity on the same connection and write the new key back into the passed object; later
 * updates and deletes match rows on that key. When TELREVEX.traceDuration is set, the elapsed
 * milliseconds are logged through TELREVEX.AjouteDebug.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.Text;
using QuaviZo.sources;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        #region TELREVEXBookingElt

        /// <summary>
        /// Inserts one bookingElt row for company_ID and writes the new identity into user.idBElt.
        /// Only if that succeeded does it then store user.Batiments through BatimentAddAllCE. It
        /// returns nothing, so a failure shows only as a new error message and an idBElt left
        /// unchanged.
        /// </summary>
        public void TELREVEXBookingEltAddCE(TELREVEXBookingElt user, int company_ID)
        {
            // Declared before try so that finally can reach it. It stays null if the constructor
            // throws, which finally checks for.
            SqlCeConnection myConnection = null;
            // TickCount turns negative once the system counter passes Int32.MaxValue. Masking with
            // Int32.MaxValue clears the sign bit, so -5 becomes 2147483643 and the reading stays
            // in 0..Int32.MaxValue.
            int entryPoint = Environment.TickCount & Int32.MaxValue;
            // Becomes true only after both the insert and the identity read have finished, and it
            // gates the Batiments step after the connection is closed.
            bool favorite_ok = false;

            try
            {
                //Create the SqlConnection and the SqlCommand objects.
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    // Open the connection and execute the insert command.
                    myConnection.Open();

                    string sqlText = "INSERT INTO bookingElt([company_ID],[filename],[mode],[mode1],[Description],[nbreJours],[nbreJours1],[url],[user],[password],[logoID],[logo],[calendarNum],[TELREVEXKeyID],[TELREVEXKeyRoomListG],[Flags1],[Flags2],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                    // Only the string fields bound below go through ? parameters. company_ID and
                    // the other values written this way are embedded as quoted literals built from
                    // their ToString text.
                    sqlText += "'" + company_ID + "',";

                    // Each ? is bound to the next parameter in the order they are added, not by
                    // name. So the Parameters.Add calls below must keep this order: filename,
                    // Description, url, user, password, logo, TELREVEXKeyID, TELREVEXKeyRoomListG, then
                    // Param1 to Param5.
                    sqlText += "?,"; // filename
                    sqlText += "'" + user.mode + "',";
                    sqlText += "'" + user.mode1 + "',";

                    sqlText += "?,"; // Description
                    sqlText += "'" + user.nbreJours + "',";
                    sqlText += "'" + user.nbreJours1 + "',";

                    sqlText += "?,"; // url
                    sqlText += "?,"; // user
                    sqlText += "?,"; // password
                    sqlText += "'" + user.logoID + "',";
                    sqlText += "?,"; // logo
                    sqlText += "'" + user.calendarNum + "',";

                    sqlText += "?,"; // TELREVEXKeyID
                    sqlText += "?,"; // TELREVEXKeyRoomListG
                    sqlText += "'" + user.Flags1 + "',";
                    sqlText += "'" + user.Flags2 + "',";

                    sqlText += "?,"; // Param1
                    sqlText += "?,"; // Param2
                    sqlText += "?,"; // Param3
                    sqlText += "?,"; // Param4
                    sqlText += "?);"; // Param5

                    // create the command object
                    SqlCeCommand myCommand = new SqlCeCommand(sqlText);

                    // The declared size sets the NVarChar length of the parameter: 255 for short
                    // fields, 4000 (the NVarChar upper limit in SQL Server Compact) for
                    // Description and Param1 to Param5.
                    myCommand.Parameters.Add("@filename", SqlDbType.NVarChar, 255).Value = user.filename;
                    myCommand.Parameters.Add("@Description", SqlDbType.NVarChar, 4000).Value = user.Description;

                    myCommand.Parameters.Add("@url", SqlDbType.NVarChar, 255).Value = user.url;
                    myCommand.Parameters.Add("@user", SqlDbType.NVarChar, 255).Value = user.user;
                    myCommand.Parameters.Add("@password", SqlDbType.NVarChar, 255).Value = user.password;
                    myCommand.Parameters.Add("@logo", SqlDbType.NVarChar, 255).Value = user.logo;

                    myCommand.Parameters.Add("@TELREVEXKeyID", SqlDbType.NVarChar, 255).Value = user.TELREVEXKeyID;
                    myCommand.Parameters.Add("@TELREVEXKeyRoomListG", SqlDbType.NVarChar, 255).Value = user.TELREVEXKeyRoomListG;

                    myCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                    myCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                    myCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                    myCommand.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                    myCommand.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;

                    // The connection only has to be attached before ExecuteNonQuery, so attaching
                    // it after the parameters are added is enough.
                    myCommand.Connection = myConnection;
                    // execute
                    myCommand.ExecuteNonQuery();

                    //get back id
                    sqlText = "Select @@Identity";
                    // Reuses the same command and therefore the same connection. @@Identity
                    // reports the last identity generated on this connection, so reading it on a
                    // different connection would not give this row's key.
                    myCommand.CommandText = sqlText;
                    // Convert.ToInt32 turns the scalar object into an int key. If the insert
                    // threw, this line is never reached and idBElt keeps whatever value it had
                    // before.
                    user.idBElt = Convert.ToInt32(myCommand.ExecuteScalar());

                    myCommand.Dispose();

                    favorite_ok = true;
                }
            }
            catch (Exception ex)
            {
                // The exception is not rethrown. Its message replaces the class-level error field,
                // and execution goes on to the duration trace with favorite_ok still false.
                error = ex.Message;
            }
            finally
            {
                // Runs after both success and failure. State is checked because Open may have
                // thrown and left the connection closed, in which case only Dispose is needed.
                if (myConnection != null)
                {
                    if (myConnection.State == System.Data.ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }

            // The measured span runs from method entry to the connection's disposal and excludes
            // the Batiments step. For example, readings of 1000 and 1045 log 45ms.
            if (TELREVEX.traceDuration)
            {
                int break1 = Environment.TickCount & Int32.MaxValue;
                int duration = break1 - entryPoint;
                TELREVEX.AjouteDebug("TELREVEXDashboardAdd: duration of SQL: " + duration.ToString() + "ms");
            }
            // Batiments are written only once the element row exists and idBElt holds its key. The
            // call sits outside the try, so an exception from BatimentAddAllCE reaches the caller
            // instead of error.
            if (favorite_ok)
            {
                if (user.Batiments != null && user.Batiments.Count > 0)
                {
                    BatimentAddAllCE(user);
                }
            }
        }

        #endregion TELREVEXBookingElt


        #region TELREVEXLicenceItem

        /// <summary>
        /// Reads every Licences row whose level equals dashboard and returns the rows as items, in
        /// the order the reader yields them. If nothing matches, the list is empty. After a failure
        /// the list holds whatever rows were read before it, and error holds the message.
        /// </summary>
        public List<TELREVEXLicenceItem> getTELREVEXLicenceItemListCE(int dashboard)
        {
            List<TELREVEXLicenceItem> list = new List<TELREVEXLicenceItem>();

            SqlCeConnection myConnection = null;
            int entryPoint = Environment.TickCount & Int32.MaxValue;

            // Logged before the query runs, so the trace shows the requested level even when the
            // query then fails.
            TELREVEX.AjouteDebug("getTELREVEXLicenceItemListCE:" + dashboard);

            try
            {
                //Create the SqlConnection and the SqlCommand objects.
                myConnection = new SqlCeConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    // Open the connection.
                    myConnection.Open();

                    // dashboard is an int, so the concatenation adds only digits. For example, 3
                    // gives WHERE ((Licences.level)=3).
                    string sqlText = "SELECT * FROM Licences WHERE ((Licences.level)=" + dashboard + ");";
                    SqlCeCommand mySqlCeCommand = new SqlCeCommand(sqlText);
                    mySqlCeCommand.Connection = myConnection;

                    // The columns are read by position below, so SELECT * relies on the table
                    // keeping the order Compteur, level, name, Param1, Param2, Param3. Adding or
                    // reordering columns shifts every index.
                    SqlCeDataReader rdr = mySqlCeCommand.ExecuteReader();

                    while (rdr.Read())
                    {
                        TELREVEXLicenceItem item = new TELREVEXLicenceItem();

                        // A NULL column is skipped, so that field keeps its TELREVEXLicenceItem default
                        // instead of throwing on the typed Get call.
                        if (!rdr.IsDBNull(0))
                            item.compteur = rdr.GetInt32(0); // Compteur
                        if (!rdr.IsDBNull(1))
                            item.level = rdr.GetInt32(1); // level
                        if (!rdr.IsDBNull(2))
                            item.name = rdr.GetString(2); // name
                        if (!rdr.IsDBNull(3))
                            item.Param1 = rdr.GetString(3); // Param1
                        if (!rdr.IsDBNull(4))
                            item.Param2 = rdr.GetString(4); // Param2
                        if (!rdr.IsDBNull(5))
                            item.Param3 = rdr.GetString(5); // Param3

                        // putArgument is called only after all six columns have been copied, so it
                        // sees the whole row before the item joins the list.
                        item.putArgument();
                        list.Add(item);
                    }
                    // If Read or a typed Get throws, these lines are skipped and only the
                    // connection is closed and disposed in finally.
                    rdr.Close();
                    rdr.Dispose();
                }
            }
            catch (Exception ex)
            {
                // A failure midway still returns the list built so far, so a non-empty result does
                // not by itself mean that the read was complete.
                error = ex.Message;
                TELREVEX.AjouteDebug("getTELREVEXLicenceList: error:" + error);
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
                int break1 = Environment.TickCount & Int32.MaxValue;
                int duration = break1 - entryPoint;
                TELREVEX.AjouteDebug("getTELREVEXLicenceList: duration of SQL: " + duration.ToString() + "ms");
            }

            return list;
        }
        /// <summary>
        /// Rewrites name and Param1 to Param3 of the Licences row whose Compteur equals
        /// user.compteur, and leaves level unchanged. A key that matches no row, such as 0 on an
        /// item never inserted, updates nothing and sets no error.
        /// </summary>
        public void TELREVEXLicenceItemsUpdateCE(TELREVEXLicenceItem user)
        {
            SqlCeConnection myConnection = null;
            int entryPoint = Environment.TickCount & Int32.MaxValue;

            try
            {
                //Create the SqlConnection and the SqlCommand objects.
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    // Open the connection.
                    myConnection.Open();

                    // create SQL.
                    string sqlText = "UPDATE Licences SET Licences.[name]=?";
                    sqlText += ",Licences.[Param1]=?";
                    sqlText += ",Licences.[Param2]=?";
                    sqlText += ",Licences.[Param3]=?";

                    // The key is appended after the four placeholders and takes no ? of its own,
                    // so the placeholders bind in the order name, Param1, Param2, Param3, matching
                    // the Add calls below.
                    sqlText += " WHERE ((Licences.Compteur)=" + user.compteur + ");";
                    // The logged text shows the ? marks rather than the bound values, and only the
                    // key appears as a literal.
                    TELREVEX.AjouteDebug("TELREVEXLicenceItemUpdate:" + sqlText);

                    SqlCeCommand myCommand = new SqlCeCommand(sqlText);

                    myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;

                    myCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                    myCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                    myCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;

                    myCommand.Connection = myConnection;
                    // execute
                    myCommand.ExecuteNonQuery();

                    myCommand.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("TELREVEXLicenceUpdate: error:" + error);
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
                int break1 = Environment.TickCount & Int32.MaxValue;
                int duration = break1 - entryPoint;
                TELREVEX.AjouteDebug("TELREVEXLicenceUpdate: duration of SQL: " + duration.ToString() + "ms");
            }
        }

        /// <summary>
        /// Synchronises the licence items of one TELREVEXLicence over a single connection. Items in
        /// ldi with compteur 0 are inserted and receive their new key; other ldi items are updated
        /// by key. After that, every item in ldiD is deleted by key. The method returns true only
        /// when at least one insert ran, so a call with only updates and deletes returns false even
        /// when it succeeded.
        /// </summary>
        public bool TELREVEXLicenceItemsUpdateAllCE(TELREVEXLicence dashboard)
        {
            SqlCeConnection myConnection = null;
            int entryPoint = Environment.TickCount & Int32.MaxValue;
            // Set only by the insert branch. It is never reset, so an exception after an insert
            // still returns true.
            bool dashboard_ok = false;

            try
            {
                //Create the SqlConnection and the SqlCommand objects.
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    // Open the connection.
                    myConnection.Open();

                    // When ldi is null or empty, the method goes straight to the deletions.
                    if (dashboard.ldi != null && dashboard.ldi.Count > 0)
                    {
                        // The statements run one by one, with no transaction around them. A
                        // failure on the third item leaves the first two written, and the ldiD
                        // deletions are not run.
                        for (int i = 0; i < dashboard.ldi.Count; i++)
                        {
                            TELREVEXLicenceItem item = dashboard.ldi[i];
                            // add
                            if (item.compteur == 0)
                            {
                                string sqlText = "INSERT INTO Licences([level],[name],[Param1],[Param2],[Param3]) VALUES (";
                                sqlText += "'" + item.level + "',";
                                sqlText += "?,";
                                sqlText += "?,";
                                sqlText += "?,";
                                sqlText += "?);";

                                // create the command object
                                SqlCeCommand myCommand = new SqlCeCommand(sqlText);

                                myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = item.name;

                                myCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = item.Param1;
                                myCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = item.Param2;
                                myCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = item.Param3;

                                myCommand.Connection = myConnection;
                                // execute
                                myCommand.ExecuteNonQuery();

                                //get back code
                                sqlText = "Select @@Identity";
                                myCommand.CommandText = sqlText;
                                // Writing the key back means a later call with the same list
                                // updates this item instead of inserting it again.
                                item.compteur = Convert.ToInt32(myCommand.ExecuteScalar());

                                myCommand.Dispose();

                                dashboard_ok = true;
                            }
                            else
                            {
                                // create SQL.
                                string sqlText = "UPDATE Licences SET Licences.[name]=?";
                                sqlText += ",Licences.[Param1]=?";
                                sqlText += ",Licences.[Param2]=?";
                                sqlText += ",Licences.[Param3]=?";

                                sqlText += " WHERE ((Licences.Compteur)=" + item.compteur + ");";
                                // As in the single-item update, the log shows the placeholders and
                                // only the key is a literal.
                                TELREVEX.AjouteDebug("TELREVEXLicenceItemUpdate:" + sqlText);

                                SqlCeCommand myCommand = new SqlCeCommand(sqlText);

                                myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = item.name;

                                myCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = item.Param1;
                                myCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = item.Param2;
                                myCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = item.Param3;

                                myCommand.Connection = myConnection;
                                // execute
                                myCommand.ExecuteNonQuery();

                                myCommand.Dispose();
                            }
                        }
                    }
                    // Deletions run only after every ldi item has been handled. They match on
                    // compteur alone, so an entry whose key matches no row deletes nothing and
                    // raises no error.
                    if (dashboard.ldiD != null && dashboard.ldiD.Count > 0)
                    {
                        for (int i = 0; i < dashboard.ldiD.Count; i++)
                        {
                            TELREVEXLicenceItem item = dashboard.ldiD[i];

                            SqlCeCommand myCommand = new SqlCeCommand("DELETE FROM Licences WHERE (((Licences.compteur)=" + item.compteur + "));");
                            myCommand.Connection = myConnection;
                            // execute
                            myCommand.ExecuteNonQuery();

                            myCommand.Dispose();
                        }
                    }
                    
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("TELREVEXLicenceItemsUpdateAllCE: error:" + error);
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
                int break1 = Environment.TickCount & Int32.MaxValue;
                int duration = break1 - entryPoint;
                TELREVEX.AjouteDebug("TELREVEXLicenceUpdate: duration of SQL: " + duration.ToString() + "ms");
            }

            return dashboard_ok;
        }
        /// <summary>
        /// Deletes the Licences row whose compteur equals id. An id that matches nothing deletes
        /// nothing without error. A failure only sets error, without the debug line written by the
        /// list and update methods.
        /// </summary>
        public void TELREVEXLicenceItemDeleteCE(int id)
        {
            SqlCeConnection myConnection = null;
            int entryPoint = Environment.TickCount & Int32.MaxValue;

            try
            {
                //Create the SqlConnection and the SqlCommand objects.
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    // Open the connection.
                    myConnection.Open();
                    // id is an int, so the statement gets only its digits. For example, 12 gives
                    // WHERE (((Licences.compteur)=12)).
                    SqlCeCommand myCommand = new SqlCeCommand("DELETE FROM Licences WHERE (((Licences.compteur)=" + id + "));");
                    myCommand.Connection = myConnection;
                    // execute
                    myCommand.ExecuteNonQuery();

                    myCommand.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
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
                int break1 = Environment.TickCount & Int32.MaxValue;
                int duration = break1 - entryPoint;
                TELREVEX.AjouteDebug("TELREVEXLicenceDelete: duration of SQL: " + duration.ToString() + "ms");
            }
        }

        /// <summary>
        /// Deletes every Licences row, whatever its level, with one unconditional statement.
        /// </summary>
        public void TELREVEXLicenceItemClearCE()
        {
            SqlCeConnection myConnection = null;
            int entryPoint = Environment.TickCount & Int32.MaxValue;

            try
            {
                //Create the SqlConnection and the SqlCommand objects.
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    // Open the connection.
                    myConnection.Open();
                    SqlCeCommand myCommand = new SqlCeCommand("DELETE FROM Licences;");
                    myCommand.Connection = myConnection;
                    // execute
                    myCommand.ExecuteNonQuery();

                    myCommand.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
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
                int break1 = Environment.TickCount & Int32.MaxValue;
                int duration = break1 - entryPoint;
                TELREVEX.AjouteDebug("TELREVEXLicenceItemClearCE: duration of SQL: " + duration.ToString() + "ms");
            }
        }

        /// <summary>
        /// Only dashboard.level is read. Every Licences row with that level is deleted, not just
        /// the items in ldi or ldiD; for example, level 2 removes all level-2 rows.
        /// </summary>
        public void TELREVEXLicenceItemDeleteAllCE(TELREVEXLicence dashboard)
        {
            SqlCeConnection myConnection = null;
            int entryPoint = Environment.TickCount & Int32.MaxValue;

            try
            {
                //Create the SqlConnection and the SqlCommand objects.
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    // Open the connection.
                    myConnection.Open();
                    SqlCeCommand myCommand = new SqlCeCommand("DELETE FROM Licences WHERE (((Licences.level)=" + dashboard.level +  "));");
                    myCommand.Connection = myConnection;
                    // execute
                    myCommand.ExecuteNonQuery();

                    myCommand.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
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
                int break1 = Environment.TickCount & Int32.MaxValue;
                int duration = break1 - entryPoint;
                TELREVEX.AjouteDebug("TELREVEXLicenceDelete: duration of SQL: " + duration.ToString() + "ms");
            }
        }

        /// <summary>
        /// Inserts one licence item without looking at its current compteur, then writes the new
        /// identity into user.compteur. Calling it twice for the same object inserts two rows, and
        /// the object keeps the second key.
        /// </summary>
        public void TELREVEXLicenceItemAddCE(TELREVEXLicenceItem user)
        {
            SqlCeConnection myConnection = null;
            int entryPoint = Environment.TickCount & Int32.MaxValue;

            try
            {
                //Create the SqlConnection and the SqlCommand objects.
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    // Open the connection and execute the insert command.
                    myConnection.Open();

                    string sqlText = "INSERT INTO Licences([level],[name],[Param1],[Param2],[Param3]) VALUES (";
                    // level is embedded as a quoted literal. The four placeholders after it bind,
                    // in order, to name, Param1, Param2 and Param3.
                    sqlText += "'" + user.level + "',";
                    sqlText += "?,";
                    sqlText += "?,";
                    sqlText += "?,";
                    sqlText += "?);";

                    // create the command object
                    SqlCeCommand myCommand = new SqlCeCommand(sqlText);

                    myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;

                    myCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                    myCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                    myCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;

                    myCommand.Connection = myConnection;
                    // execute
                    myCommand.ExecuteNonQuery();

                    //get back code
                    sqlText = "Select @@Identity";
                    myCommand.CommandText = sqlText;
                    // Read on the same command and connection as the insert, so the key belongs to
                    // the row just added.
                    user.compteur = Convert.ToInt32(myCommand.ExecuteScalar());

                    myCommand.Dispose();

                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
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
                int break1 = Environment.TickCount & Int32.MaxValue;
                int duration = break1 - entryPoint;
                TELREVEX.AjouteDebug("TELREVEXLicenceAdd: duration of SQL: " + duration.ToString() + "ms");
            }
        }

        /// <summary>
        /// Inserts every item of dashboard.ldi as a new row, ignoring any compteur it already has,
        /// and overwrites each compteur with its new key. Unlike the update-all method, it does not
        /// check ldi for null. A null ldi throws inside the try, so only error is set.
        /// </summary>
        public void TELREVEXLicenceItemAddAllCE(TELREVEXLicence dashboard)
        {
            SqlCeConnection myConnection = null;
            int entryPoint = Environment.TickCount & Int32.MaxValue;

            try
            {
                //Create the SqlConnection and the SqlCommand objects.
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    // Open the connection and execute the insert command.
                    myConnection.Open();
                    // Each item is inserted and its identity read before the next item starts. A
                    // failure at item i leaves the earlier items stored with their keys and the
                    // later items untouched.
                    for (int i = 0; i < dashboard.ldi.Count; i++)
                    {
                        TELREVEXLicenceItem item = dashboard.ldi[i];

                        string sqlText = "INSERT INTO Licences([level],[name],[Param1],[Param2],[Param3]) VALUES (";
                        sqlText += "'" + item.level + "',";
                        sqlText += "?,";
                        sqlText += "?,";
                        sqlText += "?,";
                        sqlText += "?);";

                        // create the command object
                        SqlCeCommand myCommand = new SqlCeCommand(sqlText);

                        myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = item.name;

                        myCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = item.Param1;
                        myCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = item.Param2;
                        myCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = item.Param3;

                        myCommand.Connection = myConnection;
                        // execute
                        myCommand.ExecuteNonQuery();

                        //get back code
                        sqlText = "Select @@Identity";
                        myCommand.CommandText = sqlText;
                        item.compteur = Convert.ToInt32(myCommand.ExecuteScalar());

                        myCommand.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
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
                int break1 = Environment.TickCount & Int32.MaxValue;
                int duration = break1 - entryPoint;
                TELREVEX.AjouteDebug("TELREVEXLicenceAdd: duration of SQL: " + duration.ToString() + "ms");
            }
        }
            #endregion TELREVEXLicenceItem


        #region TELREVEXMessage


        // MESSAGE
        public List<TELREVEXMessageItem> getTELREVEXMessageItemListCE(int dashboard)
        {
            // Reads the MMessageItems rows whose dashboard column equals the argument, newest dt
            // first, and returns them in that order, so index 0 holds the latest message. Like the
            // licence reader, it uses myConnectionStringRead, and after a failure it returns the
            // rows read so far with the message in error.
            List<TELREVEXMessageItem> list = new List<TELREVEXMessageItem>();

            SqlCeConnection myConnection = null;
            int entryPoint = Environment.TickCount & Int32.MaxValue;

            TELREVEX.AjouteDebug("getTELREVEXMessageItemListCE:" + dashboard);

            try
            {
                //Create the SqlConnection and the SqlCommand objects.
                myConnection = new SqlCeConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    // Open the connection.
                    myConnection.Open();

                    // dashboard is an int concatenated as digits. The ORDER BY is the only
                    // ordering the returned list has.
                    string sqlText = "SELECT * FROM MMessageItems WHERE ((MMessageItems.dashboard)=" + dashboard + ") ORDER BY MMessageItems.dt DESC;";
                    SqlCeCommand mySqlCeCommand = new SqlCeCommand(sqlText);
                    mySqlCeCommand.Connection = myConnection;

                    SqlCeDataReader rdr = mySqlCeCommand.ExecuteReader();

                    while (rdr.Read())
                    {
                        // The columns are read by position 0 to 11, so the table must keep the
                        // order Compteur, dashboard, type, mid, order, name, Param1 to Param5, dt.
                        // A NULL in any of them leaves that property at its default.
                        TELREVEXMessageItem item = new TELREVEXMessageItem();

                        // A NULL column is skipped, so that property keeps its TELREVEXMessageItem
                        // default.
                        if (!rdr.IsDBNull(0))
                            item.compteur = rdr.GetInt32(0); // Compteur
                        if (!rdr.IsDBNull(1))
                            item.dashboard = rdr.GetInt32(1); // dashboard
                        if (!rdr.IsDBNull(2))
                            item.type = rdr.GetInt32(2); // type
                        if (!rdr.IsDBNull(3))
                            item.mid = rdr.GetInt32(3); // Mid
                        if (!rdr.IsDBNull(4))
                            item.order = rdr.GetInt32(4); // order
                        if (!rdr.IsDBNull(5))
                            item.name = rdr.GetString(5); // name

                        if (!rdr.IsDBNull(6))
                            item.Param1 = rdr.GetString(6); // Param1
                        if (!rdr.IsDBNull(7))
                            item.Param2 = rdr.GetString(7); // Param2
                        if (!rdr.IsDBNull(8))
                            item.Param3 = rdr.GetString(8); // Param3
                        if (!rdr.IsDBNull(9))
                            item.Param4 = rdr.GetString(9); // Param4
                        if (!rdr.IsDBNull(10))
                            item.Param5 = rdr.GetString(10); // Param5

                        // GetDateTime returns the stored value as it is. Values written by the
                        // update method below carry only minute precision.
                        if (!rdr.IsDBNull(11))
                            item.dt = rdr.GetDateTime(11); // dt

                        list.Add(item);
                    }
                    rdr.Close();
                    rdr.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("getTELREVEXMessageList: error:" + error);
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
                int break1 = Environment.TickCount & Int32.MaxValue;
                int duration = break1 - entryPoint;
                TELREVEX.AjouteDebug("getTELREVEXMessageList: duration of SQL: " + duration.ToString() + "ms");
            }

            return list;
        }

        /// <summary>
        /// Rewrites the MMessageItems row whose Compteur equals user.compteur; the dashboard column
        /// is not changed. name and Param1 to Param5 are bound as parameters, while type, mid,
        /// order and dt are embedded as quoted literals.
        /// </summary>
        public void TELREVEXMessageItemsUpdateCE(TELREVEXMessageItem user)
        {
            SqlCeConnection myConnection = null;
            int entryPoint = Environment.TickCount & Int32.MaxValue;

            try
            {
                //Create the SqlConnection and the SqlCommand objects.
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    // Open the connection.
                    myConnection.Open();

                    // The format keeps only minutes, so seconds and fractions are dropped. A time
                    // of 10:15:42 is stored as 10:15.
                    string dt = user.dt.ToString("yyyy-MM-dd HH:mm");

                    // create SQL.
                    string sqlText = "UPDATE MMessageItems SET MMessageItems.[name]=?";
                    // These literal assignments take no ? marks, so the six placeholders still
                    // bind in the order name, Param1, Param2, Param3, Param4, Param5, matching the
                    // Add calls below.
                    sqlText += ",MMessageItems.[type1]='" + user.type + "'";
                    sqlText += ",MMessageItems.[mid]='" + user.mid + "'";
                    sqlText += ",MMessageItems.[order1]='" + user.order + "'";

                    sqlText += ",MMessageItems.[Param1]=?";
                    sqlText += ",MMessageItems.[Param2]=?";
                    sqlText += ",MMessageItems.[Param3]=?";
                    sqlText += ",MMessageItems.[Param4]=?";
                    sqlText += ",MMessageItems.[Param5]=?";

                    // dt goes in as quoted text, which the database must convert to the column's
                    // type when the statement runs.
                    sqlText += ",MMessageItems.[dt]='" + dt + "'";

                    sqlText += " WHERE ((MMessageItems.Compteur)=" + user.compteur + ");";
                    // The logged text contains the literal type, mid, order, dt and key, but only
                    // ? marks for name and the five Param values.
                    TELREVEX.AjouteDebug("TELREVEXMessageItemUpdate:" + sqlText);

                    SqlCeCommand myCommand = new SqlCeCommand(sqlText);

                    myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;

                    myCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                    myCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                    myCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                    myCommand.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                    myCommand.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;

                    myCommand.Connection = myConnection;
                    // execute
                    myCommand.ExecuteNonQuery();

                    myCommand.Dispose();
                }
            }
            catch (Exception ex)
            {
                // As in the other methods, the exception is swallowed after its message is stored
                // and logged, so the caller gets no sign of failure except error.
                error = ex.Message;
                TELREVEX.AjouteDebug("TELREVEXMessageUpdate: error:" + error);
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
                int break1 = Environment.TickCount & Int32.MaxValue;
                int duration = break1 - entryPoint;
                TELREVEX.AjouteDebug("TELREVEXMessageUpdate: duration of SQL: " + duration.ToString() + "ms");
            }
        }
        #endregion TELREVEXMessage
    }
}
