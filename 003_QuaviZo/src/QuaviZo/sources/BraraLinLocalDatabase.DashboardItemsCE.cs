/*
 * Reads and writes a SQL Server Compact database: it deletes and inserts rows in the users table,
 * and reads, inserts, updates and deletes ApplicationItems rows grouped by a dashboard number.
 * Every method except TELREVEXUserDelete1CE opens its own connection, catches any exception into
 * the shared error field, then closes and disposes the connection in finally. When
 * TELREVEX.traceDuration is set, those methods also log the elapsed milliseconds. Inserts read
 * @@Identity back on the same connection and store the new key in the passed object.
 * TELREVEXDashboardItemsUpdateAllCE relies on that key: an item whose compteur is 0 is inserted,
 * and any other item is updated.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Net.Mail;
using System.Data.SqlServerCe;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        /// <summary>
        /// Deletes the users row whose Compteur equals id, using a connection the caller has
        /// already opened. It neither opens, closes nor catches anything, so any exception goes
        /// back to the caller; TELREVEXUserDeleteCE catches it there.
        /// </summary>
        public void TELREVEXUserDelete1CE(ref SqlCeConnection myConnection, int id)
        {
            // The id is written into the SQL text. For example, id 5 gives "DELETE FROM users
            // WHERE (((users.Compteur)=5));". No error is raised when no row matches.
            SqlCeCommand dbCommand2 = new SqlCeCommand("DELETE FROM users WHERE (((users.Compteur)=" + id + "));");
            dbCommand2.Connection = myConnection;
            dbCommand2.ExecuteNonQuery();
            dbCommand2.Dispose();
        }

        /// <summary>
        /// Opens a connection with the write connection string and hands it by ref to
        /// TELREVEXUserDelete1CE, then releases it. A failure only sets error, so the caller must
        /// check that field to tell whether the delete happened.
        /// </summary>
        public void TELREVEXUserDeleteCE(int id)
        {
            SqlCeConnection myConnection = null;

            // Masking clears the sign bit so the tick count stays in 0..Int32.MaxValue. For
            // example, a raw count of -5 becomes 2147483643.
            int t1 = Environment.TickCount & Int32.MaxValue;
            try
            {

                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {

                    myConnection.Open();

                    TELREVEXUserDelete1CE(ref myConnection, id);
                }
            }
            catch (System.Exception err)
            {
                // The message is kept in the class's error field, and the method still returns
                // normally. The duration trace below runs on the failure path too.
                error = err.Message;
            }
            finally
            {
                // The close runs only if Open succeeded, and Dispose runs in both cases. This
                // releases the database file whether the work succeeded or threw.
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
                // Elapsed time is the difference of the two masked readings. For example, 1200
                // minus 1150 gives 50 and logs "50ms".
                int delta = (Environment.TickCount & Int32.MaxValue) - t1;
                TELREVEX.AjouteDebug("TELREVEXUserDelete: duration of SQL: " + delta.ToString() + "ms");
            }
        }

        /// <summary>
        /// Inserts one users row built from user plus company_ID, then reads back the new identity
        /// into user.Compteur. On failure only error is set and Compteur keeps its old value. The
        /// method also replaces a null Name or Password in the caller's object with "".
        /// </summary>
        public void TELREVEXUserAddCE(TELREVEXUser user, int company_ID)
        {
            SqlCeConnection myConnection = null;

            int t1 = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {

                    {
                        myConnection.Open();
                        // insert user
                        string s = "INSERT INTO users([Name],[Password],[Groupe],[email],[info],[company_ID],[flag],[startingLevel],[rightString],[startingLevelDesigns],[startingLevelVideos],[startingLevelGroups],[startingLevelDashboard],[startingLevelMessage],[startingLevelTemplates],[startingLevelDatabase],[startingLevelTemplates1],[startingLevelTemplates1b],[Admin],[dashboardNum],[referencedUser],[bookingConfigurationNum],[headLevelDesigns],[headLevelVideos],[headLevelTemplates],[headLevelDatabase],[headLevelTemplates1b],[headLevel]) VALUES (";
                        // 28 columns are listed. Nine values are ? markers, for the text fields
                        // (Name, Password, Groupe, email, info, rightString,
                        // startingLevelTemplates1, startingLevelTemplates1b,
                        // headLevelTemplates1b). The other 19 are written into the text as quoted
                        // literals.
                        s += "?,";
                        s += "?,";
                        s += "?,";
                        s += "?,";
                        s += "?,";

                        // Each literal value is wrapped in single quotes. For example, company_ID
                        // 12 adds "'12',", and user.flag is appended through its string form.
                        s += "'" + company_ID + "',";
                        s += "'" + user.flag + "',";
                        s += "'" + user.startingLevel + "',";
                        s += "?,";
                        s += "'" + user.startingLevelDesigns + "',";
                        s += "'" + user.startingLevelVideos + "',";
                        s += "'" + user.startingLevelGroups + "',";
                        s += "'" + user.startingLevelDashboard + "',";
                        s += "'" + user.startingLevelMessage + "',";
                        s += "'" + user.startingLevelTemplates + "',";
                        s += "'" + user.startingLevelDatabase + "',";
                        s += "?,";
                        s += "?,";
                        s += "'" + user.Admin + "',";
                        s += "'" + user.dashboardNum + "',";
                        s += "'" + user.referencedUser + "',";
                        s += "'" + user.bookingConfigurationNum + "',";
                        s += "'" + user.headLevelDesigns + "',";
                        s += "'" + user.headLevelVideos + "',";
                        s += "'" + user.headLevelTemplates + "',";
                        s += "'" + user.headLevelDatabase + "',";
                        s += "?,";
                        s += "'" + user.headLevel + "');";

                        // The name is logged before the null checks below, so a null Name is
                        // logged as an empty string.
                        TELREVEX.AjouteDebug("TELREVEXUserAdd:" + user.Name);
                        // Name and Password are bound as empty strings, never null. Groupe,
                        // startingLevelTemplates1b and headLevelTemplates1b fall back to ""
                        // through "??". email, info and startingLevelTemplates1 are bound as they
                        // are, with null stored as NULL.
                        if (user.Name == null)
                        {
                            user.Name = "";
                        }
                        if (user.Password == null)
                        {
                            user.Password = "";
                        }

                        {
                            // The parameters are added in the same order as the ? markers appear
                            // in the VALUES list. If a marker is added or moved in the SQL text,
                            // the Add calls must be kept aligned with it.
                            SqlCeCommand dbCommand2 = new SqlCeCommand(s);
                            dbCommand2.Parameters.Add("@Name", System.Data.SqlDbType.NVarChar, 50).Value = user.Name;
                            dbCommand2.Parameters.Add("@Password", System.Data.SqlDbType.NVarChar, 50).Value = user.Password;
                            dbCommand2.Parameters.AddWithValue("@Groupe", (object)user.Groupe ?? "");
                            dbCommand2.Parameters.Add("@email", System.Data.SqlDbType.NVarChar, 50).Value = (object)user.email ?? DBNull.Value; ;
                            dbCommand2.Parameters.Add("@info", System.Data.SqlDbType.NVarChar, 512).Value = (object)user.info ?? DBNull.Value;
                            // A null or empty rightString is bound as "" with size 50. Otherwise
                            // the size is computed from the string's length.
                            if (user.rightString == null || user.rightString == "")
                            {
                                dbCommand2.Parameters.Add("@rightString", System.Data.SqlDbType.NVarChar, 50).Value = "";
                            }
                            else
                            {
                                // The size is (length + 1) * 2. For example, "abc" has length 3,
                                // which gives len 4 and a parameter size of 8.
                                int len = user.rightString.Length;
                                len++;

                                dbCommand2.Parameters.Add("@rightString", System.Data.SqlDbType.NVarChar, len * 2).Value = user.rightString;
                            }
                            dbCommand2.Parameters.Add("@startingLevelTemplates1", System.Data.SqlDbType.NVarChar, 255).Value = (object)user.startingLevelTemplates1 ?? DBNull.Value;
                            dbCommand2.Parameters.AddWithValue("@startingLevelTemplates1b", (object)user.startingLevelTemplates1b ?? "");
                            dbCommand2.Parameters.AddWithValue("@headLevelTemplates1b", (object)user.headLevelTemplates1b ?? "");
                            dbCommand2.Connection = myConnection;
                            dbCommand2.ExecuteNonQuery();

                            // get the serial number
                            s = "Select @@Identity";
                            // The same command object is reused, so the identity query runs on the
                            // connection that just did the insert. ExecuteScalar returns that
                            // insert's new key.
                            dbCommand2.CommandText = s;
                            // The key is written into the caller's object. The caller can
                            // therefore use user.Compteur right after this method returns, for
                            // example to delete the row with TELREVEXUserDeleteCE.
                            user.Compteur = System.Convert.ToInt32(dbCommand2.ExecuteScalar());
                            dbCommand2.Dispose();
                        }
                    }
                }
            }
            catch (System.Exception err)
            {
                error = err.Message;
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
                int delta = (Environment.TickCount & Int32.MaxValue) - t1;
                TELREVEX.AjouteDebug("TELREVEXUserAdd: duration of SQL: " + delta.ToString() + "ms");
            }
        }

        /// <summary>
        /// Returns the ApplicationItems rows of one dashboard, sorted by order1, as
        /// TELREVEXDashboardItem objects. On an exception, the list holds whatever rows were read
        /// before the failure, possibly none, and error is set and logged.
        /// </summary>
        public List<TELREVEXDashboardItem> getTELREVEXDashboardItemListCE(int dashboard)
        {
            List<TELREVEXDashboardItem> ld = new List<TELREVEXDashboardItem>();
            SqlCeConnection myConnection = null;

            int t1 = Environment.TickCount & Int32.MaxValue;
            try
            {

                // This is the only method here that uses myConnectionStringRead. All the writing
                // methods use myConnectionString.
                myConnection = new SqlCeConnection(myConnectionStringRead);
                if (myConnection != null)
                {

                    myConnection.Open();


                    // The dashboard number is put into the SQL text. For example, dashboard 4
                    // gives "...WHERE ((ApplicationItems.dashboard)=4) ORDER BY
                    // ApplicationItems.order1;".
                    SqlCeCommand dbCommand = new SqlCeCommand("SELECT * FROM ApplicationItems WHERE ((ApplicationItems.dashboard)=" + dashboard + ") ORDER BY ApplicationItems.order1;");
                    dbCommand.Connection = myConnection;
                    SqlCeDataReader myReader = dbCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        // fill the record
                        TELREVEXDashboardItem t = new TELREVEXDashboardItem();
                        // SELECT * is read by position. Ordinals 0 to 10 must be compteur,
                        // dashboard, type1, mid, order1, name and Param1 to Param5 in that order,
                        // or the wrong fields get filled. A NULL column leaves that field at the
                        // value set by the TELREVEXDashboardItem constructor.
                        if (!myReader.IsDBNull(0)) t.compteur = myReader.GetInt32(0);
                        if (!myReader.IsDBNull(1)) t.dashboard = myReader.GetInt32(1);
                        if (!myReader.IsDBNull(2)) t.type = myReader.GetInt32(2);
                        if (!myReader.IsDBNull(3)) t.mid = myReader.GetInt32(3);
                        if (!myReader.IsDBNull(4)) t.order = myReader.GetInt32(4);
                        if (!myReader.IsDBNull(5)) t.name = myReader.GetString(5);
                        if (!myReader.IsDBNull(6)) t.Param1 = myReader.GetString(6);
                        if (!myReader.IsDBNull(7)) t.Param2 = myReader.GetString(7);
                        if (!myReader.IsDBNull(8)) t.Param3 = myReader.GetString(8);
                        if (!myReader.IsDBNull(9)) t.Param4 = myReader.GetString(9);
                        if (!myReader.IsDBNull(10)) t.Param5 = myReader.GetString(10);
                        ld.Add(t);
                    }
                    myReader.Close();

                    myReader.Dispose();
                }
            }
            catch (System.Exception err)
            {
                // The error is logged here as well as stored. Execution then falls through to
                // finally and returns the partial list instead of throwing.
                error = err.Message;
                TELREVEX.AjouteDebug("getTELREVEXDashboardList: error=" + error);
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
                int delta = (Environment.TickCount & Int32.MaxValue) - t1;
                TELREVEX.AjouteDebug("getTELREVEXDashboardList: duration of SQL: " + delta.ToString() + "ms");
            }
            // The result is never null. An empty dashboard, or a failure before the first row,
            // gives an empty list.
            return (ld);
        }

        /// <summary>
        /// Rewrites name, type1, mid, order1 and Param1 to Param5 of the ApplicationItems row whose
        /// Compteur equals user.compteur. The dashboard column is not changed. If no row has that
        /// key, nothing changes and no error is reported.
        /// </summary>
        public void TELREVEXDashboardItemsUpdateCE(TELREVEXDashboardItem user)
        {
            SqlCeConnection myConnection = null;
            int t1 = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string s = "UPDATE ApplicationItems SET ApplicationItems.[name]=?";
                    s += ",ApplicationItems.[type1]='" + user.type + "'";
                    s += ",ApplicationItems.[mid]='" + user.mid + "'";
                    s += ",ApplicationItems.[order1]='" + user.order + "'";
                    s += ",ApplicationItems.[Param1]=?";
                    s += ",ApplicationItems.[Param2]=?";
                    s += ",ApplicationItems.[Param3]=?";
                    s += ",ApplicationItems.[Param4]=?";
                    s += ",ApplicationItems.[Param5]=?";
                    // The key goes into the WHERE text. For example, compteur 9 gives " WHERE
                    // ((ApplicationItems.Compteur)=9);".
                    s += " WHERE ((ApplicationItems.Compteur)=" + user.compteur + ");";

                    // The logged SQL still contains the ? markers, so the name and Param values do
                    // not appear in the debug output.
                    TELREVEX.AjouteDebug("TELREVEXDashboardItemUpdate:" + s);
                    SqlCeCommand dbCommand2 = new SqlCeCommand(s);
                    // The parameters are added in marker order: name, then Param1 to Param5. This
                    // matches the order of the ? markers in the SET list.
                    dbCommand2.Parameters.Add("@name", System.Data.SqlDbType.NVarChar, 255).Value = user.name;
                    // the value of Sqlce NText parameter cannot be longer than 4000 characters 
                    dbCommand2.Parameters.Add("@Param1", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param1;
                    dbCommand2.Parameters.Add("@Param2", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param2;
                    dbCommand2.Parameters.Add("@Param3", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param3;
                    dbCommand2.Parameters.Add("@Param4", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param4;
                    dbCommand2.Parameters.Add("@Param5", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param5;

                    dbCommand2.Connection = myConnection;
                    dbCommand2.ExecuteNonQuery();
                    dbCommand2.Dispose();
                }
            }
            catch (System.Exception err)
            {
                error = err.Message;
                TELREVEX.AjouteDebug("TELREVEXDashboardUpdate error:" + error);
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
                int delta = (Environment.TickCount & Int32.MaxValue) - t1;
                TELREVEX.AjouteDebug("TELREVEXDashboardUpdate: duration of SQL: " + delta.ToString() + "ms");
            }
        }

        /// <summary>
        /// Saves a dashboard's item lists on one connection. Items in ldi are inserted if their
        /// compteur is 0 and updated otherwise, then every item in ldiD is deleted by compteur.
        /// Returns true only if at least one insert ran; updates and deletes alone return false.
        /// </summary>
        public bool TELREVEXDashboardItemsUpdateAllCE(TELREVEXDashboard dashboard)
        {
            SqlCeConnection myConnection = null;
            int t1 = Environment.TickCount & Int32.MaxValue;
            bool modifPerformed = false;
            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();

                    // insert the items with compteur 0, update the others
                    if (dashboard.ldi != null && dashboard.ldi.Count>0)
                    {
                        // An example: ldi holding compteurs 0 and 7 and ldiD holding 3 gives one
                        // insert, an update of row 7, a delete of row 3, and a result of true.
                        for (int i = 0; i < dashboard.ldi.Count; i++)
                        {
                            TELREVEXDashboardItem user = dashboard.ldi[i];
                            // A compteur of 0 marks an item that is not stored yet. The insert
                            // below uses the item's own dashboard field, not the dashboard
                            // argument's number.
                            if (user.compteur == 0)
                            {
                                // insert
                                string s2 = "INSERT INTO ApplicationItems([dashboard],[type1],[mid],[order1],[name],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                                s2 += "'" + user.dashboard + "',";
                                s2 += "'" + user.type + "',";
                                s2 += "'" + user.mid + "',";
                                s2 += "'" + user.order + "',";
                                s2 += "?,";
                                s2 += "?,";
                                s2 += "?,";
                                s2 += "?,";
                                s2 += "?,";
                                s2 += "?);";
                                SqlCeCommand dbCommand2 = new SqlCeCommand(s2);
                                dbCommand2.Parameters.Add("@name", System.Data.SqlDbType.NVarChar, 255).Value = user.name;
                                dbCommand2.Parameters.Add("@Param1", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param1;
                                dbCommand2.Parameters.Add("@Param2", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param2;
                                dbCommand2.Parameters.Add("@Param3", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param3;
                                dbCommand2.Parameters.Add("@Param4", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param4;
                                dbCommand2.Parameters.Add("@Param5", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param5;
                                dbCommand2.Connection = myConnection;
                                dbCommand2.ExecuteNonQuery();
                                string s = "Select @@Identity";
                                dbCommand2.CommandText = s;
                                // The new key is written back into the list item, so saving the
                                // same dashboard again updates the row instead of inserting a
                                // duplicate.
                                user.compteur = System.Convert.ToInt32(dbCommand2.ExecuteScalar());
                                dbCommand2.Dispose();
                                // This is set only after the insert and the identity read both
                                // succeed. If a later statement throws, the method still returns
                                // true.
                                modifPerformed = true;
                            }
                            else
                            {
                                // The update branch builds the same statement as
                                // TELREVEXDashboardItemsUpdateCE but reuses the connection opened
                                // above.
                                string s3 = "UPDATE ApplicationItems SET ApplicationItems.[name]=?";
                                s3 += ",ApplicationItems.[type1]='" + user.type + "'";
                                s3 += ",ApplicationItems.[mid]='" + user.mid + "'";
                                s3 += ",ApplicationItems.[order1]='" + user.order + "'";
                                s3 += ",ApplicationItems.[Param1]=?";
                                s3 += ",ApplicationItems.[Param2]=?";
                                s3 += ",ApplicationItems.[Param3]=?";
                                s3 += ",ApplicationItems.[Param4]=?";
                                s3 += ",ApplicationItems.[Param5]=?";
                                s3 += " WHERE ((ApplicationItems.Compteur)=" + user.compteur + ");";

                                TELREVEX.AjouteDebug("TELREVEXDashboardItemUpdate:" + s3);
                                SqlCeCommand dbCommand4 = new SqlCeCommand(s3);
                                dbCommand4.Parameters.Add("@name", System.Data.SqlDbType.NVarChar, 255).Value = user.name;
                                // the value of Sqlce NText parameter cannot be longer than 4000 characters 
                                dbCommand4.Parameters.Add("@Param1", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param1;
                                dbCommand4.Parameters.Add("@Param2", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param2;
                                dbCommand4.Parameters.Add("@Param3", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param3;
                                dbCommand4.Parameters.Add("@Param4", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param4;
                                dbCommand4.Parameters.Add("@Param5", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param5;

                                dbCommand4.Connection = myConnection;
                                dbCommand4.ExecuteNonQuery();
                                dbCommand4.Dispose();
                            }
                        }
                    }
                    // delete list
                    if (dashboard.ldiD != null && dashboard.ldiD.Count>0)
                    {
                        // Deletes run after all inserts and updates. A failure in the first loop
                        // skips every delete.
                        for (int i = 0; i < dashboard.ldiD.Count; i++)
                        {
                            TELREVEXDashboardItem user = dashboard.ldiD[i];
                            SqlCeCommand dbCommand2 = new SqlCeCommand("DELETE FROM ApplicationItems WHERE (((ApplicationItems.compteur)=" + user.compteur + "));");
                            dbCommand2.Connection = myConnection;
                            dbCommand2.ExecuteNonQuery();
                            dbCommand2.Dispose();
                        }
                    }
                }
            }
            catch (System.Exception err)
            {
                // No transaction wraps the loops, so statements that ran before the exception stay
                // in the database. Only the later ones are skipped.
                error = err.Message;
                TELREVEX.AjouteDebug("TELREVEXDashboardItemsUpdateAllCE error:" + error);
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
                int delta = (Environment.TickCount & Int32.MaxValue) - t1;
                TELREVEX.AjouteDebug("TELREVEXDashboardUpdate: duration of SQL: " + delta.ToString() + "ms");
            }
            // The value is false when ldi has no item with compteur 0, and when the first insert
            // fails.
            return (modifPerformed);
        }

        /// <summary>
        /// Deletes a single ApplicationItems row by its compteur, on its own connection. A missing
        /// row is not reported as an error.
        /// </summary>
        public void TELREVEXDashboardItemDeleteCE(int id)
        {
            SqlCeConnection myConnection = null;

            int t1 = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    SqlCeCommand dbCommand2 = new SqlCeCommand("DELETE FROM ApplicationItems WHERE (((ApplicationItems.compteur)=" + id + "));");
                    dbCommand2.Connection = myConnection;
                    dbCommand2.ExecuteNonQuery();
                    dbCommand2.Dispose();
                }
            }
            catch (System.Exception err)
            {
                error = err.Message;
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
                int delta = (Environment.TickCount & Int32.MaxValue) - t1;
                TELREVEX.AjouteDebug("TELREVEXDashboardDelete: duration of SQL: " + delta.ToString() + "ms");
            }
        }

        /// <summary>
        /// Removes every item of one dashboard in a single statement.
        /// </summary>
        public void TELREVEXDashboardItemDeleteAllCE(TELREVEXDashboard dashboard)
        {
            SqlCeConnection myConnection = null;

            int t1 = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The dashboard's own compteur is matched against the items' dashboard column.
                    // For example, dashboard.compteur 4 deletes all rows with dashboard=4.
                    SqlCeCommand dbCommand2 = new SqlCeCommand("DELETE FROM ApplicationItems WHERE (((ApplicationItems.dashboard)=" + dashboard.compteur + "));");
                    dbCommand2.Connection = myConnection;
                    dbCommand2.ExecuteNonQuery();
                    dbCommand2.Dispose();
                }
            }
            catch (System.Exception err)
            {
                error = err.Message;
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
                int delta = (Environment.TickCount & Int32.MaxValue) - t1;
                TELREVEX.AjouteDebug("TELREVEXDashboardDelete: duration of SQL: " + delta.ToString() + "ms");
            }
        }

        /// <summary>
        /// Inserts one item using the same column layout as the batch methods, then stores the new
        /// identity in user.compteur. On failure error is set and logged, and compteur keeps its
        /// old value.
        /// </summary>
        public void TELREVEXDashboardItemAddCE(TELREVEXDashboardItem user)
        {
            SqlCeConnection myConnection = null;

            int t1 = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string s = "INSERT INTO ApplicationItems([dashboard],[type1],[mid],[order1],[name],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                    s += "'" + user.dashboard + "',";
                    s += "'" + user.type + "',";
                    s += "'" + user.mid + "',";
                    s += "'" + user.order + "',";
                    s += "?,";
                    s += "?,";
                    s += "?,";
                    s += "?,";
                    s += "?,";
                    s += "?);";
                    SqlCeCommand dbCommand2 = new SqlCeCommand(s);
                    dbCommand2.Parameters.Add("@name", System.Data.SqlDbType.NVarChar, 255).Value = user.name;
                    // the value of Sqlce NText parameter cannot be longer than 4000 characters 
                    dbCommand2.Parameters.Add("@Param1", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param1;
                    dbCommand2.Parameters.Add("@Param2", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param2;
                    dbCommand2.Parameters.Add("@Param3", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param3;
                    dbCommand2.Parameters.Add("@Param4", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param4;
                    dbCommand2.Parameters.Add("@Param5", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param5;
                    dbCommand2.Connection = myConnection;
                    dbCommand2.ExecuteNonQuery();
                    // get the serial number
                    s = "Select @@Identity";
                    dbCommand2.CommandText = s;
                    // After this line, user.compteur is the key that
                    // TELREVEXDashboardItemsUpdateCE and TELREVEXDashboardItemDeleteCE expect.
                    user.compteur = System.Convert.ToInt32(dbCommand2.ExecuteScalar());
                    dbCommand2.Dispose();
                }
            }
            catch (System.Exception err)
            {
                error = err.Message;
                TELREVEX.AjouteDebug("TELREVEXDashboardAdd: error:" + error);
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
                int delta = (Environment.TickCount & Int32.MaxValue) - t1;
                TELREVEX.AjouteDebug("TELREVEXDashboardAdd: duration of SQL: " + delta.ToString() + "ms");
            }
        }


        /// <summary>
        /// Inserts every item of dashboard.ldi on one connection, whatever its current compteur,
        /// and overwrites each compteur with the new key. dashboard.ldi must not be null: a null
        /// list throws inside the try and only sets error.
        /// </summary>
        public void TELREVEXDashboardItemAddAllCE(TELREVEXDashboard dashboard)
        {
            SqlCeConnection myConnection = null;

            int t1 = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // Items are inserted in list order. If one fails, the earlier ones stay
                    // inserted with their new compteur, and the later ones keep their old values.
                    for (int i = 0; i < dashboard.ldi.Count; i++)
                    {
                        TELREVEXDashboardItem user = dashboard.ldi[i];
                        string s = "INSERT INTO ApplicationItems([dashboard],[type1],[mid],[order1],[name],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                        s += "'" + user.dashboard + "',";
                        s += "'" + user.type + "',";
                        s += "'" + user.mid + "',";
                        s += "'" + user.order + "',";
                        s += "?,";
                        s += "?,";
                        s += "?,";
                        s += "?,";
                        s += "?,";
                        s += "?);";
                        SqlCeCommand dbCommand2 = new SqlCeCommand(s);
                        dbCommand2.Parameters.Add("@name", System.Data.SqlDbType.NVarChar, 255).Value = user.name;
                        // the value of Sqlce NText parameter cannot be longer than 4000 characters 
                        dbCommand2.Parameters.Add("@Param1", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param1;
                        dbCommand2.Parameters.Add("@Param2", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param2;
                        dbCommand2.Parameters.Add("@Param3", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param3;
                        dbCommand2.Parameters.Add("@Param4", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param4;
                        dbCommand2.Parameters.Add("@Param5", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param5;
                        dbCommand2.Connection = myConnection;
                        dbCommand2.ExecuteNonQuery();
                        // get the serial number
                        s = "Select @@Identity";
                        dbCommand2.CommandText = s;
                        // Each item receives the key of its own row, because the identity is read
                        // right after that item's insert and before the next one.
                        user.compteur = System.Convert.ToInt32(dbCommand2.ExecuteScalar());
                        dbCommand2.Dispose();
                    }
                }
            }
            catch (System.Exception err)
            {
                error = err.Message;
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
                int delta = (Environment.TickCount & Int32.MaxValue) - t1;
                TELREVEX.AjouteDebug("TELREVEXDashboardAdd: duration of SQL: " + delta.ToString() + "ms");
            }
        }
    }
}
