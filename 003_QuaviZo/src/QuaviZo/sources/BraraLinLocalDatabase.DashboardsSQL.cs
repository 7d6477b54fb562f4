/*
 * Stores dashboards, their items and licence entries in SQL Server through ADO.NET. Dashboards are
 * rows of Applications, items are rows of ApplicationItems, and licences are rows of Licences. An
 * item points at its dashboard through the dashboard column, which holds that dashboard's
 * compteur. Dashboards form a tree: a dashboard's level column holds its parent's compteur, and
 * the root has level 0. Each public method opens its own connection, catches any exception into
 * the shared error field, and closes and disposes the connection in finally. Inserts read the new
 * key back with Select @@Identity on the same connection and store it in the object's compteur, so
 * later updates and deletes can find the row.
 */
namespace QuaviZo.sources
{
    using System;   //String
    using System.Data;  //DataSet
    using System.Data.SqlClient;    //SqlConnection
    using System.Collections.Generic;
    using System.IO;    //File
    using System.Data.SqlServerCe;    //SQL Server Compact

    public partial class BraraLinLocalDatabase
    {
        /// <summary>
        /// Saves the in-memory item lists of one dashboard over one write connection. Each item in
        /// ldi with compteur 0 is inserted and gets its new key; every other item in ldi is updated
        /// by its compteur. Then each item in ldiD is deleted by compteur. There is no transaction,
        /// so an exception stops the work where it happens: earlier statements stay applied and
        /// later ones never run. Example: ldi holds items with keys 0 and 17, and ldiD holds key 9.
        /// The first item is inserted, row 17 is updated, row 9 is deleted, and the method returns
        /// true.
        /// </summary>
        public bool TELREVEXDashboardItemsUpdateAllSQL(
            TELREVEXDashboard dashboard
            )
        {
            SqlConnection myConnection = null;
            // Masking the sign bit keeps the tick count non-negative. The end-minus-start
            // difference is the elapsed time in milliseconds, provided the counter does not wrap
            // between the two reads.
            int startTime = Environment.TickCount & Int32.MaxValue;
            // Only the insert branch sets this flag. A call that only updates or deletes rows
            // returns false.
            bool hasChanged = false;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // A null or empty ldi skips straight to the deletions.
                    if (dashboard.ldi != null && dashboard.ldi.Count > 0) {
                        for (int i = 0; i < dashboard.ldi.Count; i++)
                        {
                            TELREVEXDashboardItem user = dashboard.ldi[i];

                            // A compteur of 0 marks an item that has no row yet. Once the insert
                            // below sets compteur, the next call takes the UPDATE branch instead
                            // of inserting the item a second time.
                            if (user.compteur == 0)
                            {
                                string mySqlQuery = "INSERT INTO ApplicationItems([dashboard],[type1],[mid],[order1],[name],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                                mySqlQuery += "@dashboard,";
                                mySqlQuery += "@type1,";
                                mySqlQuery += "@mid,";
                                mySqlQuery += "@order1,";
                                mySqlQuery += "@name,";
                                mySqlQuery += "@Param1,";
                                mySqlQuery += "@Param2,";
                                mySqlQuery += "@Param3,";
                                mySqlQuery += "@Param4,";
                                mySqlQuery += "@Param5);";

                                SqlCommand MyCommand2 = new SqlCommand(mySqlQuery);
                                // The four numeric fields are sent as text parameters. Any
                                // conversion to the column types is left to the server.
                                MyCommand2.Parameters.AddWithValue("@dashboard", Convert.ToString(user.dashboard));
                                MyCommand2.Parameters.AddWithValue("@type1", Convert.ToString(user.type));
                                MyCommand2.Parameters.AddWithValue("@mid", Convert.ToString(user.mid));
                                MyCommand2.Parameters.AddWithValue("@order1", Convert.ToString(user.order));
                                // The fixed sizes cap what is sent: 255 characters for name and
                                // 4000 for each Param. A C# null here is not turned into DBNull,
                                // so SqlClient does not send the parameter, the statement fails,
                                // and the catch below records the message.
                                MyCommand2.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                                MyCommand2.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                                MyCommand2.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                                MyCommand2.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                                MyCommand2.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                                MyCommand2.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                                MyCommand2.Connection = myConnection;
                                MyCommand2.ExecuteNonQuery();
                                // The same command is reused with new text. @@Identity gives the
                                // last identity value generated on this connection's session,
                                // which is the row just inserted, unless the insert itself caused
                                // another identity insert.
                                mySqlQuery = "Select @@Identity";
                                MyCommand2.CommandText = mySqlQuery;
                                // @@Identity comes back as a decimal, so it is converted to int
                                // before it becomes the item's key.
                                user.compteur = Convert.ToInt32(MyCommand2.ExecuteScalar());
                                MyCommand2.Dispose();
                                hasChanged = true;
                            }
                            else
                            {
                                // Every column except dashboard is rewritten, so an update never
                                // moves an item to another dashboard.
                                string mySqlQuery = "UPDATE ApplicationItems SET ApplicationItems.[name]=@name";

                                mySqlQuery += ",ApplicationItems.[type1]=@type1";
                                mySqlQuery += ",ApplicationItems.[mid]=@mid";
                                mySqlQuery += ",ApplicationItems.[order1]=@order1";

                                mySqlQuery += ",ApplicationItems.[Param1]=@Param1";
                                mySqlQuery += ",ApplicationItems.[Param2]=@Param2";
                                mySqlQuery += ",ApplicationItems.[Param3]=@Param3";
                                mySqlQuery += ",ApplicationItems.[Param4]=@Param4";
                                mySqlQuery += ",ApplicationItems.[Param5]=@Param5";

                                // The key is spliced in as text. For compteur 17 the statement
                                // ends WHERE ((ApplicationItems.Compteur)=17); and a key that
                                // matches no row updates nothing without raising an error.
                                mySqlQuery += " WHERE ((ApplicationItems.Compteur)=" + user.compteur + ");";
                                // The logged text shows the placeholders, not the parameter
                                // values.
                                TELREVEX.AjouteDebug("TELREVEXDashboardItemUpdate:" + mySqlQuery);
                                SqlCommand MyCommand2 = new SqlCommand(mySqlQuery);
                                // The statement has no @dashboard placeholder, so this command is
                                // built without that parameter.
                                MyCommand2.Parameters.AddWithValue("@type1", Convert.ToString(user.type));
                                MyCommand2.Parameters.AddWithValue("@mid", Convert.ToString(user.mid));
                                MyCommand2.Parameters.AddWithValue("@order1", Convert.ToString(user.order));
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

                    //delete elements in ldiD
                    if (dashboard.ldiD != null && dashboard.ldiD.Count > 0) {
                        // The method does not clear ldiD. Calling it again repeats these deletes,
                        // which then match no rows.
                        for (int i = 0; i < dashboard.ldiD.Count; i++)
                        {
                            TELREVEXDashboardItem user = dashboard.ldiD[i];
                            // The key is spliced into the SQL text, as in the UPDATE above.
                            SqlCommand MyCommand2 = new SqlCommand("DELETE FROM ApplicationItems WHERE (((ApplicationItems.compteur)=" + user.compteur + "));");
                            MyCommand2.Connection = myConnection;
                            MyCommand2.ExecuteNonQuery();
                            MyCommand2.Dispose();
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // error holds only the latest message. Any earlier message from another method of
                // this class is overwritten.
                error = e.Message;
                TELREVEX.AjouteDebug("TELREVEXDashboardItemsUpdateAllCE error:" + error);
            }
            finally
            {
                // The connection is closed only if it reached the Open state. It is disposed in
                // every case, including when Open itself threw.
                if (myConnection != null)
                {
                    if (myConnection.State == System.Data.ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            // Timing is logged only when traceDuration is set. The start time is still taken on
            // every call.
            if (TELREVEX.traceDuration)
            {
                int endTime = Environment.TickCount & Int32.MaxValue;
                TELREVEX.AjouteDebug("TELREVEXDashboardUpdate: duration of SQL: " + (endTime - startTime) + "ms");
            }
            // After an exception, this returns whatever the flag held when the failure happened.
            return hasChanged;
        }

        /// <summary>
        /// Deletes the single item row whose compteur equals id. A failure is only stored in error;
        /// nothing is logged and the caller is not told.
        /// </summary>
        public void TELREVEXDashboardItemDeleteSQL(int id)
        {
            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // For id 42 the statement is DELETE FROM ApplicationItems WHERE
                    // (((ApplicationItems.compteur)=42));
                    string deleteSQLQuery = "DELETE FROM ApplicationItems WHERE (((ApplicationItems.compteur)=" + id + "));";
                    SqlCommand MyCommand2 = new SqlCommand(deleteSQLQuery);
                    MyCommand2.Connection = myConnection;
                    MyCommand2.ExecuteNonQuery();
                    MyCommand2.Dispose();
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
                int endTime = Environment.TickCount & Int32.MaxValue;
                TELREVEX.AjouteDebug("TELREVEXDashboardDelete: duration of SQL: " + (endTime - startTime) + "ms");
            }
        }

        /// <summary>
        /// Deletes every item row whose dashboard column equals this dashboard's compteur. The
        /// dashboard row and the dashboard's ldi and ldiD lists are left as they were.
        /// </summary>
        public void TELREVEXDashboardItemDeleteAllSQL(TELREVEXDashboard dashboard)
        {
            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // Only dashboard.compteur is read, so the caller must pass a dashboard that
                    // already has its key.
                    string deleteSQLQuery = "DELETE FROM ApplicationItems WHERE (((ApplicationItems.dashboard)=" + dashboard.compteur + "));";
                    SqlCommand MyCommand2 = new SqlCommand(deleteSQLQuery);
                    MyCommand2.Connection = myConnection;
                    MyCommand2.ExecuteNonQuery();
                    MyCommand2.Dispose();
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
                int endTime = Environment.TickCount & Int32.MaxValue;
                TELREVEX.AjouteDebug("TELREVEXDashboardDelete: duration of SQL: " + (endTime - startTime) + "ms");
            }
        }

        /// <summary>
        /// Inserts one item with the same statement as the insert branch of
        /// TELREVEXDashboardItemsUpdateAllSQL and writes the new key into user.compteur. If the
        /// insert fails, compteur keeps its previous value and the message is logged.
        /// </summary>
        public void TELREVEXDashboardItemAddSQL(TELREVEXDashboardItem user)
        {
            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string mySqlQuery = "INSERT INTO ApplicationItems([dashboard],[type1],[mid],[order1],[name],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";

                    mySqlQuery += "@dashboard,";
                    mySqlQuery += "@type1,";
                    mySqlQuery += "@mid,";
                    mySqlQuery += "@order1,";
                    mySqlQuery += "@name,";
                    mySqlQuery += "@Param1,";
                    mySqlQuery += "@Param2,";
                    mySqlQuery += "@Param3,";
                    mySqlQuery += "@Param4,";
                    mySqlQuery += "@Param5);";

                    SqlCommand MyCommand2 = new SqlCommand(mySqlQuery);
                    // user.dashboard must already hold the parent dashboard's compteur, because
                    // that column is the only link between the item and its dashboard.
                    MyCommand2.Parameters.AddWithValue("@dashboard", Convert.ToString(user.dashboard));
                    MyCommand2.Parameters.AddWithValue("@type1", Convert.ToString(user.type));
                    MyCommand2.Parameters.AddWithValue("@mid", Convert.ToString(user.mid));
                    MyCommand2.Parameters.AddWithValue("@order1", Convert.ToString(user.order));
                    MyCommand2.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                    MyCommand2.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                    MyCommand2.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                    MyCommand2.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                    MyCommand2.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                    MyCommand2.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                    MyCommand2.Connection = myConnection;
                    MyCommand2.ExecuteNonQuery();
                    mySqlQuery = "Select @@Identity";
                    MyCommand2.CommandText = mySqlQuery;
                    // Setting the key here lets later item updates and deletes address this row.
                    user.compteur = Convert.ToInt32(MyCommand2.ExecuteScalar());
                    MyCommand2.Dispose();
                }
            }
            catch (Exception e)
            {
                error = e.Message;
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
                int endTime = Environment.TickCount & Int32.MaxValue;
                TELREVEX.AjouteDebug("TELREVEXDashboardAdd: duration of SQL: " + (endTime - startTime) + "ms");
            }
        }

        /// <summary>
        /// Inserts every item of ldi whatever its compteur, and overwrites each item's compteur
        /// with the new row's key. An item that already had a row is therefore stored again as a
        /// separate row. If ldi is null, the resulting exception lands in error without being
        /// logged.
        /// </summary>
        public void TELREVEXDashboardItemAddAllSQL(TELREVEXDashboard dashboard)
        {
            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // All inserts share one open connection and no transaction. An exception on
                    // one item leaves the earlier items stored and the later ones with their old
                    // keys.
                    for (int i = 0; i < dashboard.ldi.Count; i++)
                    {
                        TELREVEXDashboardItem user = dashboard.ldi[i];

                        string mySqlQuery = "INSERT INTO ApplicationItems([dashboard],[type1],[mid],[order1],[name],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";

                        mySqlQuery += "@dashboard,";
                        mySqlQuery += "@type1,";
                        mySqlQuery += "@mid,";
                        mySqlQuery += "@order1,";
                        mySqlQuery += "@name,";
                        mySqlQuery += "@Param1,";
                        mySqlQuery += "@Param2,";
                        mySqlQuery += "@Param3,";
                        mySqlQuery += "@Param4,";
                        mySqlQuery += "@Param5);";

                        SqlCommand MyCommand2 = new SqlCommand(mySqlQuery);
                        MyCommand2.Parameters.AddWithValue("@dashboard", Convert.ToString(user.dashboard));
                        MyCommand2.Parameters.AddWithValue("@type1", Convert.ToString(user.type));
                        MyCommand2.Parameters.AddWithValue("@mid", Convert.ToString(user.mid));
                        MyCommand2.Parameters.AddWithValue("@order1", Convert.ToString(user.order));
                        MyCommand2.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                        MyCommand2.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                        MyCommand2.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                        MyCommand2.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                        MyCommand2.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                        MyCommand2.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                        MyCommand2.Connection = myConnection;
                        MyCommand2.ExecuteNonQuery();
                        mySqlQuery = "Select @@Identity";
                        MyCommand2.CommandText = mySqlQuery;
                        user.compteur = Convert.ToInt32(MyCommand2.ExecuteScalar());
                        MyCommand2.Dispose();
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
                int endTime = Environment.TickCount & Int32.MaxValue;
                TELREVEX.AjouteDebug("TELREVEXDashboardAdd: duration of SQL: " + (endTime - startTime) + "ms");
            }
        }

        /// <summary>
        /// Loads all dashboards of one company, sorted by name, through the read connection. If the
        /// company has no dashboard at all, it switches to the write connection, creates a root row
        /// named "Master Level" with level 0 and dirType 1, and returns a list holding that root.
        /// After an exception, the list built up to that point is returned and the message is
        /// logged.
        /// </summary>
        public List<TELREVEXDashboard> getTELREVEXDashboardListSQL(int company_ID)
        {
            List<TELREVEXDashboard> myList = new List<TELREVEXDashboard>();
            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;
            try
            {
                // Reads use myConnectionStringRead, and the root creation below uses
                // myConnectionString.
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // company_ID is spliced into the SQL as an integer. SELECT * ties the
                    // positional reads below to the table's column order.
                    string mySqlQuery = "SELECT * FROM Applications WHERE ((Applications.company_ID)=" + company_ID + ") ORDER BY Applications.name;";
                    SqlCommand MyCommand = new SqlCommand(mySqlQuery);
                    MyCommand.Connection = myConnection;
                    SqlDataReader reader = MyCommand.ExecuteReader();
                    while (reader.Read())
                    {
                        TELREVEXDashboard user = new TELREVEXDashboard();
                        // Columns are read by position: 0 compteur, 1 company_ID, 2 name, 3 Bdds,
                        // 4 level, 5 to 9 Param1 to Param5, and 10 dirType. A null column leaves
                        // the field's default. A column whose type does not match its Get call
                        // throws, ending the read with a partial list.
                        if (!reader.IsDBNull(0)) user.compteur = reader.GetInt32(0);
                        if (!reader.IsDBNull(1)) user.company_ID = reader.GetInt32(1);
                        if (!reader.IsDBNull(2)) user.name = reader.GetString(2);
                        if (!reader.IsDBNull(3)) user.Bdds = reader.GetString(3);
                        if (!reader.IsDBNull(4)) user.level = reader.GetInt32(4);
                        if (!reader.IsDBNull(5)) user.Param1 = reader.GetString(5);
                        if (!reader.IsDBNull(6)) user.Param2 = reader.GetString(6);
                        if (!reader.IsDBNull(7)) user.Param3 = reader.GetString(7);
                        if (!reader.IsDBNull(8)) user.Param4 = reader.GetString(8);
                        if (!reader.IsDBNull(9)) user.Param5 = reader.GetString(9);
                        if (!reader.IsDBNull(10)) user.dirType = reader.GetInt32(10);
                        myList.Add(user);
                    }
                    // The reader is closed before the connection is replaced below.
                    reader.Close();
                    reader.Dispose();

                    // An empty result means the company has no dashboards yet, and only then is
                    // the root row created.
                    if (myList.Count == 0)
                    {
                        // The read connection is closed and disposed here because myConnection is
                        // reassigned next. The finally block only sees the connection the variable
                        // refers to at the end.
                        if (myConnection.State == System.Data.ConnectionState.Open)
                        {
                            myConnection.Close();
                        }
                        myConnection.Dispose();

                        myConnection = new SqlConnection(myConnectionString);
                        if (myConnection != null)
                        {
                            myConnection.Open();
                            mySqlQuery = "INSERT INTO Applications([name],[level],[dirType],[company_ID]) VALUES (";
                            mySqlQuery += "@name,";
                            // level 0 and dirType 1 are written as quoted literals. The root
                            // therefore has no parent, and TELREVEXDashboardDeleteSQL treats a row
                            // with dirType 1 as a directory.
                            mySqlQuery += "'0',";
                            mySqlQuery += "'1',";
                            mySqlQuery += "'" + company_ID + "');";
                            MyCommand = new SqlCommand(mySqlQuery);
                            // This parameter is capped at 50 characters, while the other name
                            // parameters in this class allow 255.
                            MyCommand.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = "Master Level";
                            MyCommand.Connection = myConnection;
                            MyCommand.ExecuteNonQuery();
                            mySqlQuery = "Select @@Identity";
                            MyCommand.CommandText = mySqlQuery;
                            TELREVEXDashboard user = new TELREVEXDashboard();
                            // The returned list holds only this new root. Bdds and the Param
                            // fields keep the defaults of a new TELREVEXDashboard.
                            user.compteur = Convert.ToInt32(MyCommand.ExecuteScalar());
                            // These assignments repeat the values just inserted, so the returned
                            // object matches the new row without reading it back.
                            user.level = 0;
                            user.dirType = 1;
                            user.name = "Master Level";
                            user.company_ID = company_ID;
                            myList.Add(user);
                            MyCommand.Dispose();
                        }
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
                int endTime = Environment.TickCount & Int32.MaxValue;
                TELREVEX.AjouteDebug("getTELREVEXDashboardList: duration of SQL: " + (endTime - startTime) + "ms");
            }
            return myList;
        }

        /// <summary>
        /// Rewrites every column of the Applications row whose Compteur equals user.compteur,
        /// except company_ID. Changing user.level to another dashboard's compteur moves this
        /// dashboard under that parent.
        /// </summary>
        public void TELREVEXDashboardUpdateSQL(
            TELREVEXDashboard user
            )
        {
            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();

                    string mySqlQuery = "UPDATE Applications SET Applications.[name]=@name,Applications.[Bdds]=@Bdds";

                    // level and dirType are spliced in as quoted literals. For level 3 the text
                    // reads Applications.[Level]='3'.
                    mySqlQuery += ",Applications.[Level]='" + user.level + "'";
                    mySqlQuery += ",Applications.[dirType]='" + user.dirType + "'";

                    mySqlQuery += ",Applications.[Param1]=@Param1";
                    mySqlQuery += ",Applications.[Param2]=@Param2";
                    mySqlQuery += ",Applications.[Param3]=@Param3";
                    mySqlQuery += ",Applications.[Param4]=@Param4";
                    mySqlQuery += ",Applications.[Param5]=@Param5";

                    mySqlQuery += " WHERE ((Applications.Compteur)=" + user.compteur + ");";
                    // The whole statement is logged before every run, whether or not traceDuration
                    // is set. The logged text shows placeholders, not values.
                    TELREVEX.AjouteDebug("TELREVEXDashboardUpdate:" + mySqlQuery);
                    SqlCommand MyCommand2 = new SqlCommand(mySqlQuery);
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
                error = e.Message;
                TELREVEX.AjouteDebug("TELREVEXDashboardUpdate: error:" + error);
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
                int endTime = Environment.TickCount & Int32.MaxValue;
                TELREVEX.AjouteDebug("TELREVEXDashboardUpdate: duration of SQL: " + (endTime - startTime) + "ms");
            }
        }

        /// <summary>
        /// Deletes dashboard id and its items over a connection the caller has already opened. When
        /// dirType is 1, it first finds the children (rows whose level equals id) and deletes each
        /// of them, and their subtrees, the same way. Children are removed before their parent, and
        /// items before their dashboard row. Example: directory 5 has children 8 and 9, and 8 has
        /// child 12. The deletes run for 12, then 8, then 9, then 5. There is no try/catch, so
        /// exceptions reach the caller.
        /// </summary>
        public void TELREVEXDashboardDelete1SQL(
            ref SqlConnection myConnection,
            int id,
            int dirType
            )
        {
            if (dirType == 1) //if directorie: scan sub dashboard
            {
                // The child keys are collected first because a SqlClient connection without MARS
                // cannot run another command while a reader is open on it.
                List<int> ldash = new List<int>();
                string mySqlQuery = "SELECT * FROM Applications WHERE ((Applications.level)=" + id + ");";
                SqlCommand MyCommand = new SqlCommand(mySqlQuery);
                MyCommand.Connection = myConnection;
                SqlDataReader reader = MyCommand.ExecuteReader();
                while (reader.Read())
                {
                    int compteur = 0;
                    if (!reader.IsDBNull(0)) compteur = reader.GetInt32(0);
                    // A child with a null or zero key is skipped.
                    if (compteur != 0) ldash.Add(compteur);
                }
                reader.Close();
                reader.Dispose();

                for (int i = 0; i < ldash.Count; i++)
                {
                    // The recursion passes the dirType it received, which is 1 here. Each child is
                    // therefore searched for its own children whatever the child's stored dirType
                    // is.
                    TELREVEXDashboardDelete1SQL(ref myConnection, ldash[i], dirType);
                }
            }
            //delete all dashboard items
            string deleteSQLQuery2 = "DELETE FROM ApplicationItems WHERE (((ApplicationItems.dashboard)=" + id + "));";
            // Items are removed before the dashboard row so that none are left pointing at a
            // deleted dashboard.
            SqlCommand MyCommand2 = new SqlCommand(deleteSQLQuery2);
            MyCommand2.Connection = myConnection;
            MyCommand2.ExecuteNonQuery();
            MyCommand2.Dispose();
            //delete dashboard
            string deleteSQLQuery1 = "DELETE FROM Applications WHERE (((Applications.Compteur)=" + id + "));";
            MyCommand2 = new SqlCommand(deleteSQLQuery1);
            MyCommand2.Connection = myConnection;
            MyCommand2.ExecuteNonQuery();
            MyCommand2.Dispose();
        }

        /// <summary>
        /// Opens one write connection and runs the recursive delete on it. There is no transaction:
        /// an exception partway leaves every row deleted so far gone, and the message is only
        /// stored in error.
        /// </summary>
        public void TELREVEXDashboardDeleteSQL(
            int id
            ,int dirType
            )
        {
            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The connection is passed by ref, so every level of the recursion uses this
                    // single open connection.
                    TELREVEXDashboardDelete1SQL(ref myConnection, id, dirType);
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
                int endTime = Environment.TickCount & Int32.MaxValue;
                TELREVEX.AjouteDebug("TELREVEXDashboardDelete: duration of SQL: " + (endTime - startTime) + "ms");
            }
        }

        /// <summary>
        /// Inserts a dashboard for company_ID and writes the new key into user.compteur. The
        /// company comes from the company_ID argument; user.company_ID is neither read nor updated.
        /// </summary>
        public void TELREVEXDashboardAddSQL(
            TELREVEXDashboard user
            ,int company_ID
            )
        {
            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string mySqlQuery = "INSERT INTO Applications([company_ID],[name],[Bdds],[Level],[dirType],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";

                    // company_ID, level and dirType are spliced in as quoted literals. The string
                    // fields go through parameters.
                    mySqlQuery += "'" + company_ID + "',";
                    mySqlQuery += "@name,";
                    mySqlQuery += "@Bdds,";
                    mySqlQuery += "'" + user.level + "',";

                    mySqlQuery += "'" + user.dirType + "',";

                    mySqlQuery += "@Param1,";
                    mySqlQuery += "@Param2,";
                    mySqlQuery += "@Param3,";
                    mySqlQuery += "@Param4,";
                    mySqlQuery += "@Param5);";

                    SqlCommand MyCommand2 = new SqlCommand(mySqlQuery);
                    MyCommand2.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                    MyCommand2.Parameters.Add("@Bdds", SqlDbType.NVarChar, 255).Value = user.Bdds;
                    
                    MyCommand2.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                    MyCommand2.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                    MyCommand2.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                    MyCommand2.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                    MyCommand2.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                    MyCommand2.Connection = myConnection;
                    MyCommand2.ExecuteNonQuery();
                    mySqlQuery = "Select @@Identity";
                    MyCommand2.CommandText = mySqlQuery;
                    // With its key set, the dashboard can now be used as an item's dashboard value
                    // or as a child's level.
                    user.compteur = Convert.ToInt32(MyCommand2.ExecuteScalar());
                    MyCommand2.Dispose();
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
                int endTime = Environment.TickCount & Int32.MaxValue;
                TELREVEX.AjouteDebug("TELREVEXDashboardAdd: duration of SQL: " + (endTime - startTime) + "ms");
            }
        }

        /// <summary>
        /// Loads the Licences rows whose level equals the dashboard argument. No ORDER BY is given,
        /// so the server chooses the order. Each row goes through putArgument before it is added.
        /// After an exception, the items read so far are returned and the message is logged.
        /// </summary>
        public List<TELREVEXLicenceItem> getTELREVEXLicenceItemListSQL(
            int dashboard
            )
        {
            List<TELREVEXLicenceItem> myList = new List<TELREVEXLicenceItem>();
            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;
            // The dashboard key is logged on every call, whatever traceDuration holds.
            TELREVEX.AjouteDebug("getTELREVEXLicenceItemListCE:" + dashboard);
            try
            {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string mySqlQuery = "SELECT * FROM Licences WHERE ((Licences.level)=" + dashboard + ");";
                    SqlCommand MyCommand = new SqlCommand(mySqlQuery);
                    MyCommand.Connection = myConnection;
                    SqlDataReader reader = MyCommand.ExecuteReader();
                    while (reader.Read())
                    {
                        TELREVEXLicenceItem user = new TELREVEXLicenceItem();
                        // Columns are read by position: 0 compteur, 1 level, 2 name, and 3 to 5
                        // Param1 to Param3. A null column leaves the field's default.
                        if (!reader.IsDBNull(0)) user.compteur = reader.GetInt32(0);
                        if (!reader.IsDBNull(1)) user.level = reader.GetInt32(1);
                        if (!reader.IsDBNull(2)) user.name = reader.GetString(2);
                        if (!reader.IsDBNull(3)) user.Param1 = reader.GetString(3);
                        if (!reader.IsDBNull(4)) user.Param2 = reader.GetString(4);
                        if (!reader.IsDBNull(5)) user.Param3 = reader.GetString(5);
                        // putArgument runs only after all the fields of this row have been set, so
                        // it sees the values just read.
                        user.putArgument();
                        myList.Add(user);
                    }
                    reader.Close();
                    reader.Dispose();
                }

            }
            catch (Exception e)
            {
                error = e.Message;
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
                int endTime = Environment.TickCount & Int32.MaxValue;
                TELREVEX.AjouteDebug("getTELREVEXLicenceList: duration of SQL: " + (endTime - startTime) + "ms");
            }
            return myList;
        }

        /// <summary>
        /// Rewrites name and Param1 to Param3 of the Licences row whose Compteur equals
        /// user.compteur. level is not changed, so the entry stays under the same dashboard.
        /// </summary>
        public void TELREVEXLicenceItemsUpdateSQL(
            TELREVEXLicenceItem user
            )
        {
            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();

                    string mySqlQuery = "UPDATE Licences SET Licences.[name]=@name";

                    mySqlQuery += ",Licences.[Param1]=@Param1";
                    mySqlQuery += ",Licences.[Param2]=@Param2";
                    mySqlQuery += ",Licences.[Param3]=@Param3";

                    // The key is spliced in as an integer. A key that matches no row updates
                    // nothing and raises no error.
                    mySqlQuery += " WHERE ((Licences.Compteur)=" + user.compteur + ");";
                    // The statement text is logged on every call, with placeholders in place of
                    // values.
                    TELREVEX.AjouteDebug("TELREVEXLicenceItemUpdate:" + mySqlQuery);
                    SqlCommand MyCommand2 = new SqlCommand(mySqlQuery);
                    MyCommand2.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                    
                    MyCommand2.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                    MyCommand2.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                    MyCommand2.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                    MyCommand2.Connection = myConnection;
                    MyCommand2.ExecuteNonQuery();
                    MyCommand2.Dispose();
                }

            }
            catch (Exception e)
            {
                error = e.Message;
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
                int endTime = Environment.TickCount & Int32.MaxValue;
                TELREVEX.AjouteDebug("TELREVEXLicenceUpdate: duration of SQL: " + (endTime - startTime) + "ms");
            }
        }
    } //fin BraraLinLocalDatabase
}
