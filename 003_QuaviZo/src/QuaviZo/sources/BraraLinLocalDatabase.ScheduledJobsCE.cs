/*
 * Reads and writes scheduled jobs, languages, user groups and schedules in a SQL Server Compact
 * database, as one part of the partial class BraraLinLocalDatabase. The self-contained methods
 * each open their own connection, using myConnectionStringRead for selects and myConnectionString
 * for changes, and close it in a finally block. They map rows by column ordinal, store any
 * exception message in the error field, and log the elapsed time when TELREVEX.traceDuration is
 * set. The methods that take a ref SqlCeConnection expect the caller to open the connection and
 * leave it open. Inserts read @@Identity on the same connection to learn the new key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.Text;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        //*******************************scheduledJobs
        public List<ScheduledJobs> getScheduledJobsListCE(int company_ID)
        {
            // The result list is returned even when an exception occurs. In that case it holds
            // only the rows read before the failure, so an empty list can mean either no jobs or
            // an error; the error field tells these apart.
            List<ScheduledJobs> ldi = new List<ScheduledJobs>();
            SqlCeConnection myConnection = null;
            // Masking with Int32.MaxValue clears the sign bit, so the start value is never
            // negative. For example, a TickCount of -5 becomes 2147483643.
            int startTicks = Environment.TickCount & Int32.MaxValue;
            try
            {
                // Selects use the read connection string, while the update, add and delete methods
                // below use myConnectionString.
                myConnection = new SqlCeConnection(this.myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    //---------------------selection
                    string query = "SELECT * FROM scheduledJobs WHERE ((scheduledJobs.company_ID)=" + company_ID + ") ORDER BY scheduledJobs.name;";
                    SqlCeCommand myCommand = new SqlCeCommand(query);
                    myCommand.Connection = myConnection;
                    SqlCeDataReader myReader = myCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        // SELECT * makes the ordinals 0 to 15 depend on the table's column order:
                        // compteur, company_ID, level, name, type, recurType, recurInterval, the
                        // four dates, then Param1 to Param5. A NULL column is skipped, so the
                        // field keeps the value a new ScheduledJobs starts with.
                        ScheduledJobs dashboard = new ScheduledJobs();

                        if (myReader.IsDBNull(0) == false)
                        {
                            dashboard.compteur = myReader.GetInt32(0);
                        }

                        if (myReader.IsDBNull(1) == false)
                        {
                            dashboard.company_ID = myReader.GetInt32(1);
                        }

                        if (myReader.IsDBNull(2) == false)
                        {
                            dashboard.level = myReader.GetInt32(2);
                        }

                        if (myReader.IsDBNull(3) == false)
                        {
                            dashboard.name = myReader.GetString(3);
                        }

                        if (myReader.IsDBNull(4) == false)
                        {
                            dashboard.type = myReader.GetInt32(4);
                        }

                        if (myReader.IsDBNull(5) == false)
                        {
                            dashboard.recurType = myReader.GetInt32(5);
                        }

                        if (myReader.IsDBNull(6) == false)
                        {
                            dashboard.recurInterval = myReader.GetInt32(6);
                        }

                        if (myReader.IsDBNull(7) == false)
                        {
                            // The four date columns are read only when present.
                            // ScheduledJobsUpdateCE and ScheduledJobsAddCE test these same fields
                            // against null and substitute fixed dates.
                            dashboard.beginDate = myReader.GetDateTime(7);
                        }

                        if (myReader.IsDBNull(8) == false)
                        {
                            dashboard.endDate = myReader.GetDateTime(8);
                        }

                        if (myReader.IsDBNull(9) == false)
                        {
                            dashboard.jobDate = myReader.GetDateTime(9);
                        }

                        if (myReader.IsDBNull(10) == false)
                        {
                            dashboard.lastExecuted = myReader.GetDateTime(10);
                        }
                        if (myReader.IsDBNull(11) == false)
                        {
                            dashboard.Param1 = myReader.GetString(11);
                        }
                        if (myReader.IsDBNull(12) == false)
                        {
                            dashboard.Param2 = myReader.GetString(12);
                        }
                        if (myReader.IsDBNull(13) == false)
                        {
                            dashboard.Param3 = myReader.GetString(13);
                        }

                        if (myReader.IsDBNull(14) == false)
                        {
                            dashboard.Param4 = myReader.GetString(14);
                        }

                        if (myReader.IsDBNull(15) == false)
                        {
                            dashboard.Param5 = myReader.GetString(15);
                        }

                        ldi.Add(dashboard);
                    }
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed here. The message goes to the error field and the
                // debug log, and the method still returns ldi.
                error = ex.Message;
                TELREVEX.AjouteDebug("getScheduledJobsListCE: error:" + error);
            }
            finally
            {
                // This runs on success and on failure. The State check avoids calling Close on a
                // connection whose Open threw, and Dispose still releases it.
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                // The elapsed time is measured after the finally block, so it includes opening and
                // closing the connection. For example, a start of 1000 and a current value of 1250
                // logs 250ms.
                int elapsed = (Environment.TickCount & Int32.MaxValue) - startTicks;
                TELREVEX.AjouteDebug("getScheduledJobsList: duration of SQL: " + elapsed.ToString() + "ms");
            }
            return ldi;

        }

        /// <summary>
        /// Rewrites every column of the row whose compteur matches user.compteur, except
        /// company_ID. The name and the five Param strings are bound as parameters. The numbers and
        /// dates are written straight into the SQL text inside quotes.
        /// </summary>
        public void ScheduledJobsUpdateCE(ScheduledJobs user)
        {
            SqlCeConnection myConnection = null;

            int startTicks = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlCeConnection(this.myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    //---------------------update
                    string beginDate;
                    // A null date is replaced by a fixed value before it is written. beginDate,
                    // jobDate and lastExecuted fall back to 2000-01-01, formatted "2000-01-01
                    // 00:00", and endDate falls back to 2040-01-01. The format keeps only minutes,
                    // so 14:37:59 is stored as 14:37.
                    if (user.beginDate != null)
                        beginDate = ((DateTime)user.beginDate).ToString("yyyy-MM-dd HH:mm");
                    else
                        beginDate = (new DateTime(2000, 1, 1)).ToString("yyyy-MM-dd HH:mm");
                    string endDate;
                    if (user.endDate != null)
                        endDate = ((DateTime)user.endDate).ToString("yyyy-MM-dd HH:mm");
                    else
                        endDate = (new DateTime(2040, 1, 1)).ToString("yyyy-MM-dd HH:mm");
                    string jobDate;
                    if (user.jobDate != null)
                        jobDate = ((DateTime)user.jobDate).ToString("yyyy-MM-dd HH:mm");
                    else
                        jobDate = (new DateTime(2000, 1, 1)).ToString("yyyy-MM-dd HH:mm");
                    string lastExecuted;
                    if (user.lastExecuted != null)
                        lastExecuted = ((DateTime)user.lastExecuted).ToString("yyyy-MM-dd HH:mm");
                    else
                        lastExecuted = (new DateTime(2000, 1, 1)).ToString("yyyy-MM-dd HH:mm");
                    // Each ? is a positional marker. It is filled by the parameter added in the
                    // same position, not by the parameter's name.
                    string query = "UPDATE scheduledJobs SET scheduledJobs.[name]=?";
                    query += ",scheduledJobs.[level]='" + user.level + "'";
                    query += ",scheduledJobs.[type]='" + user.type + "'";
                    query += ",scheduledJobs.[recurType]='" + user.recurType + "'";
                    query += ",scheduledJobs.[recurInterval]='" + user.recurInterval + "'";
                    query += ",scheduledJobs.[beginDate]='" + beginDate + "'";
                    query += ",scheduledJobs.[endDate]='" + endDate + "'";
                    query += ",scheduledJobs.[jobDate]='" + jobDate + "'";
                    query += ",scheduledJobs.[lastExecuted]='" + lastExecuted + "'";
                    query += ",scheduledJobs.[Param1]=?";
                    query += ",scheduledJobs.[Param2]=?";
                    query += ",scheduledJobs.[Param3]=?";
                    query += ",scheduledJobs.[Param4]=?";
                    query += ",scheduledJobs.[Param5]=?";
                    // If no row has this compteur, the UPDATE changes nothing and raises no error,
                    // because the affected-row count from ExecuteNonQuery is not checked.
                    query += " WHERE ((scheduledJobs.compteur)=" + user.compteur + ");";
                    SqlCeCommand myCommand = new SqlCeCommand(query);
                    // The Add calls must stay in the same order as the ? markers in the query:
                    // name first, then Param1 to Param5. Reordering them writes values into the
                    // wrong columns. The sizes 255 and 4000 set the declared NVarChar lengths.
                    myCommand.Parameters.Add("@name", System.Data.SqlDbType.NVarChar, 255).Value = user.name;

                    myCommand.Parameters.Add("@Param1", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param1;
                    myCommand.Parameters.Add("@Param2", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param2;
                    myCommand.Parameters.Add("@Param3", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param3;
                    myCommand.Parameters.Add("@Param4", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param4;
                    myCommand.Parameters.Add("@Param5", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param5;

                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("ScheduledJobsUpdate: error: " + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int elapsed = (Environment.TickCount & Int32.MaxValue) - startTicks;
                TELREVEX.AjouteDebug("ScheduledJobsUpdate: duration of SQL: " + elapsed.ToString() + "ms");
            }

        }

        /// <summary>
        /// Runs the delete on a connection the caller has already opened and does not close it. An
        /// id of 0 deletes every row in scheduledJobs, while an id such as 12 deletes only the row
        /// with Compteur 12. Exceptions are not caught here and reach the caller.
        /// </summary>
        public void ScheduledJobsDelete1CE(ref SqlCeConnection myConnection, int id)
        {
            string query;
            if (id == 0)
                query = "DELETE FROM scheduledJobs;";
            else
                query = "DELETE FROM scheduledJobs WHERE (((scheduledJobs.Compteur)=" + id + "));";
            SqlCeCommand myCommand = new SqlCeCommand(query);
            myCommand.Connection = myConnection;
            myCommand.ExecuteNonQuery();
            myCommand.Dispose();
        }



        /// <summary>
        /// Opens a write connection just for ScheduledJobsDelete1CE, so passing 0 here also empties
        /// the table. A failure is stored in error but, unlike the other methods, is not written to
        /// the debug log.
        /// </summary>
        public void ScheduledJobsDeleteCE(int id)
        {
            SqlCeConnection myConnection = null;
            int startTicks = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlCeConnection(this.myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    //---------------------delete
                    ScheduledJobsDelete1CE(ref myConnection, id);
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
                    if (myConnection.State == ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int elapsed = (Environment.TickCount & Int32.MaxValue) - startTicks;
                TELREVEX.AjouteDebug("ScheduledJobsDelete: duration of SQL: " + elapsed.ToString() + "ms");
            }
        }


        /// <summary>
        /// Inserts a new job under the company_ID argument rather than user.company_ID, then stores
        /// the generated key in user.compteur. If anything throws, user.compteur keeps its previous
        /// value and the message goes to error.
        /// </summary>
        public void ScheduledJobsAddCE(ScheduledJobs user, int company_ID)
        {
            SqlCeConnection myConnection = null;

            int startTicks = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlCeConnection(this.myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    //---------------------add
                    string query;
                    string beginDate;
                    if (user.beginDate != null)
                        beginDate = ((DateTime)user.beginDate).ToString("yyyy-MM-dd HH:mm");
                    else
                        beginDate = (new DateTime(2000, 1, 1)).ToString("yyyy-MM-dd HH:mm");
                    string endDate;
                    if (user.endDate != null)
                        endDate = ((DateTime)user.endDate).ToString("yyyy-MM-dd HH:mm");
                    else
                        endDate = (new DateTime(2040, 1, 1)).ToString("yyyy-MM-dd HH:mm");
                    string jobDate;
                    if (user.jobDate != null)
                        jobDate = ((DateTime)user.jobDate).ToString("yyyy-MM-dd HH:mm");
                    else
                        jobDate = (new DateTime(2000, 1, 1)).ToString("yyyy-MM-dd HH:mm");
                    string lastExecuted;
                    if (user.lastExecuted != null)
                        lastExecuted = ((DateTime)user.lastExecuted).ToString("yyyy-MM-dd HH:mm");
                    else
                        lastExecuted = (new DateTime(2000, 1, 1)).ToString("yyyy-MM-dd HH:mm");
                    // compteur is left out of the column list because the database assigns it. The
                    // values that follow must match these fifteen columns in order, with ? markers
                    // at the name position and at the five Param positions.
                    query = "INSERT INTO scheduledJobs([company_ID],[level],[name],[type],[recurType],[recurInterval],[beginDate],[endDate],[jobDate],[lastExecuted],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                    query += "'" + company_ID + "',";
                    query += "'" + user.level + "',";
                    query += "?,";
                    query += "'" + user.type + "',";
                    query += "'" + user.recurType + "',";
                    query += "'" + user.recurInterval + "',";
                    query += "'" + beginDate + "',";
                    query += "'" + endDate + "',";
                    query += "'" + jobDate + "',";
                    query += "'" + lastExecuted + "',";
                    query += "?,";
                    query += "?,";
                    query += "?,";
                    query += "?,";
                    query += "?);";
                    // The name is logged before the insert runs, so it appears in the log even if
                    // the insert then fails.
                    TELREVEX.AjouteDebug("ScheduledJobsAdd:" + user.name);

                    SqlCeCommand myCommand = new SqlCeCommand(query);
                    myCommand.Parameters.Add("@name", System.Data.SqlDbType.NVarChar, 255).Value = user.name;
                    myCommand.Parameters.Add("@Param1", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param1;
                    myCommand.Parameters.Add("@Param2", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param2;
                    myCommand.Parameters.Add("@Param3", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param3;
                    myCommand.Parameters.Add("@Param4", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param4;
                    myCommand.Parameters.Add("@Param5", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param5;

                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();


                    //-----------------------récupère identity
                    query = "Select @@Identity";
                    myCommand.CommandText = query;
                    // @@Identity returns the last identity value generated on this connection. The
                    // value therefore belongs to the insert above only because the same command
                    // and connection are reused straight after it, and Convert.ToInt32 turns the
                    // scalar into the key.
                    user.compteur = Convert.ToInt32(myCommand.ExecuteScalar());

                    myCommand.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("ScheduledJobsAdd: error: " + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int elapsed = (Environment.TickCount & Int32.MaxValue) - startTicks;
                TELREVEX.AjouteDebug("ScheduledJobsAdd: duration of SQL: " + elapsed.ToString() + "ms");
            }
        }




        //**********************TELREVEXLangue
        public List<TELREVEXLangue> getTELREVEXLangueCE()
        {
            // Returns all languages ordered by order1. When the table is empty, a default language
            // row is inserted and returned, so without an error the list always has at least one
            // entry.
            List<TELREVEXLangue> ldi = new List<TELREVEXLangue>();
            SqlCeConnection myConnection = null;
            int startTicks = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlCeConnection(this.myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    //---------------------selection
                    string query = "SELECT * FROM Languages ORDER BY Languages.order1;";
                    SqlCeCommand myCommand = new SqlCeCommand(query);
                    myCommand.Connection = myConnection;
                    SqlCeDataReader myReader = myCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        TELREVEXLangue dashboard = new TELREVEXLangue();
                        // The ordinals 0 to 5 follow the Languages column order under SELECT *:
                        // compteur, name, extension, Default, filename, order1. NULL columns are
                        // skipped.
                        if (myReader.IsDBNull(0) == false)
                        {
                            dashboard.compteur = myReader.GetInt32(0);
                        }
                        if (myReader.IsDBNull(1) == false)
                        {
                            dashboard.name = myReader.GetString(1);
                        }
                        if (myReader.IsDBNull(2) == false)
                        {
                            dashboard.extension = myReader.GetString(2);
                        }
                        if (myReader.IsDBNull(3) == false)
                        {
                            dashboard.Default = myReader.GetInt32(3);
                        }
                        if (myReader.IsDBNull(4) == false)
                        {
                            dashboard.filename = myReader.GetString(4);
                        }
                        if (myReader.IsDBNull(5) == false)
                        {
                            dashboard.order = myReader.GetInt32(5);
                        }

                        ldi.Add(dashboard);
                    }
                    myReader.Close();
                    myReader.Dispose();
                    // The read connection is closed and disposed before a write connection is
                    // assigned to the same variable. This lets the finally block below close
                    // whichever connection is current.
                    if (ldi.Count == 0)
                    {
                        //------create french
                        if (myConnection.State == ConnectionState.Open)
                            myConnection.Close();
                        myConnection.Dispose();

                        myConnection = new SqlCeConnection(this.myConnectionString);
                        if (myConnection != null)
                        {
                            myConnection.Open();
                            //---------------------add
                            query = "INSERT INTO Languages([name],[extension ],[filename]) VALUES (";
                            query += "?,";
                            query += "?,";
                            query += "?);";
                            myCommand = new SqlCeCommand(query);
                            // Only name, extension and filename are inserted, each with an
                            // NVarChar size of 50. The other columns take whatever the table
                            // supplies. The object built below copies these three strings and the
                            // new key, but leaves Default and order at their initial values.
                            myCommand.Parameters.Add("@name", System.Data.SqlDbType.NVarChar, 50).Value = "Français";
                            myCommand.Parameters.Add("@extension", System.Data.SqlDbType.NVarChar, 50).Value = "FR";
                            myCommand.Parameters.Add("@filename", System.Data.SqlDbType.NVarChar, 50).Value = "France.png";
                            myCommand.Connection = myConnection;
                            myCommand.ExecuteNonQuery();

                            //-----------------------récupère identity
                            query = "Select @@Identity";
                            myCommand.CommandText = query;

                            TELREVEXLangue t = new TELREVEXLangue();
                            t.compteur = Convert.ToInt32(myCommand.ExecuteScalar());
                            t.name = "Français";
                            t.extension = "FR";
                            t.filename = "France.png";
                            ldi.Add(t);
                            myCommand.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("getTELREVEXLangueCE: error:" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int elapsed = (Environment.TickCount & Int32.MaxValue) - startTicks;
                TELREVEX.AjouteDebug("getTELREVEXDashboardList: duration of SQL: " + elapsed.ToString() + "ms");
            }
            return ldi;

        }


        /// <summary>
        /// Saves a whole language list on one write connection. Entries in dashboard.ldi are
        /// inserted or updated first, then the entries in dashboard.ldiD are deleted. Each
        /// statement runs on its own without a transaction, so an exception partway leaves the
        /// earlier statements applied.
        /// </summary>
        public bool TELREVEXLangueUpdateAllCE(HeadTELREVEXLangue dashboard)
        {
            SqlCeConnection myConnection = null;

            int startTicks = Environment.TickCount & Int32.MaxValue;
            // r becomes true only when at least one insert runs. A call that only updates or
            // deletes returns false even on success.
            bool r = false;
            try
            {
                myConnection = new SqlCeConnection(this.myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    if (dashboard.ldi != null && dashboard.ldi.Count > 0)
                    {
                        for (int i = 0; i < dashboard.ldi.Count; i++)
                        {
                            TELREVEXLangue dashboard1 = dashboard.ldi[i];
                            // A compteur of 0 marks an entry that has no row yet. For example, an
                            // entry with compteur 0 is inserted and then receives the identity
                            // value, such as 7, while an entry with compteur 7 goes to the UPDATE
                            // branch.
                            if (dashboard1.compteur == 0)
                            {
                                //---------------------add
                                string query = "INSERT INTO Languages([Default],[order1],[name],[extension],[filename]) VALUES (";
                                query += "'" + dashboard1.Default + "',";
                                query += "'" + dashboard1.order + "',";
                                query += "?,";
                                query += "?,";
                                query += "?);";
                                SqlCeCommand myCommand1 = new SqlCeCommand(query);
                                myCommand1.Parameters.Add("@name", System.Data.SqlDbType.NVarChar, 255).Value = dashboard1.name;
                                myCommand1.Parameters.Add("@extension", System.Data.SqlDbType.NVarChar, 255).Value = dashboard1.extension;
                                myCommand1.Parameters.Add("@filename", System.Data.SqlDbType.NVarChar, 255).Value = dashboard1.filename;

                                myCommand1.Connection = myConnection;
                                myCommand1.ExecuteNonQuery();

                                //-----------------------récupère identity
                                query = "Select @@Identity";
                                myCommand1.CommandText = query;
                                // The new key is written into dashboard1.compteur on the same
                                // connection right after the insert, in the same way as in
                                // ScheduledJobsAddCE.
                                dashboard1.compteur = Convert.ToInt32(myCommand1.ExecuteScalar());

                                myCommand1.Dispose();
                                r = true;
                            }
                            else
                            {
                                //---------------------update
                                string query = "UPDATE Languages SET Languages.[name]=?";
                                // Default and order are written into the SQL text in quotes. name,
                                // extension and filename are bound to the three ? markers in that
                                // order, which is also the order of the Add calls below.
                                query += ",Languages.[Default]='" + dashboard1.Default + "'";
                                query += ",Languages.[order1]='" + dashboard1.order + "'";
                                query += ",Languages.[extension]=?";
                                query += ",Languages.[filename]=?";
                                query += " WHERE ((Languages.Compteur)=" + dashboard1.compteur + ");";
                                SqlCeCommand myCommand1 = new SqlCeCommand(query);
                                myCommand1.Parameters.Add("@name", System.Data.SqlDbType.NVarChar, 255).Value = dashboard1.name;
                                myCommand1.Parameters.Add("@extension", System.Data.SqlDbType.NVarChar, 4000).Value = dashboard1.extension;
                                myCommand1.Parameters.Add("@filename", System.Data.SqlDbType.NVarChar, 4000).Value = dashboard1.filename;


                                myCommand1.Connection = myConnection;
                                myCommand1.ExecuteNonQuery();
                                myCommand1.Dispose();
                            }
                        }
                    }
                    //--------------Delete
                    if (dashboard.ldiD != null && dashboard.ldiD.Count > 0)
                    {
                        // Deletions run after all inserts and updates and match on compteur. An
                        // ldiD entry whose compteur is 0 matches no row and deletes nothing.
                        for (int i = 0; i < dashboard.ldiD.Count; i++)
                        {
                            TELREVEXLangue dashboard1 = dashboard.ldiD[i];
                            string query = "DELETE FROM Languages WHERE (((Languages.compteur)=" + dashboard1.compteur + "));";
                            SqlCeCommand myCommand1 = new SqlCeCommand(query);
                            myCommand1.Connection = myConnection;
                            myCommand1.ExecuteNonQuery();
                            myCommand1.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The message is stored without being logged. r keeps whatever value it had
                // reached, so it can be true even when a later statement failed.
                error = ex.Message;
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int elapsed = (Environment.TickCount & Int32.MaxValue) - startTicks;
                TELREVEX.AjouteDebug("TELREVEXDashboardUpdate: duration of SQL: " + elapsed.ToString() + "ms");
            }
            return r;

        }

        //**********************TELREVEXUserGroup
        public List<TELREVEXUserGroup> getTELREVEXUserGroupListCE()
        {
            // Returns all user groups ordered by name. The same error handling as the other
            // readers applies, so on failure the list holds only the rows read so far.
            List<TELREVEXUserGroup> ldi = new List<TELREVEXUserGroup>();
            SqlCeConnection myConnection = null;
            int startTicks = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlCeConnection(this.myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    //---------------------selection
                    string query = "SELECT * FROM usersgroups ORDER BY usersgroups.name;";
                    SqlCeCommand myCommand = new SqlCeCommand(query);
                    myCommand.Connection = myConnection;
                    SqlCeDataReader myReader = myCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        TELREVEXUserGroup dashboard = new TELREVEXUserGroup();
                        if (myReader.IsDBNull(0) == false)
                        {
                            dashboard.Compteur = myReader.GetInt32(0);
                        }

                        if (myReader.IsDBNull(1) == false)
                        {
                            dashboard.Name = myReader.GetString(1);
                        }
                        if (myReader.IsDBNull(2) == false)
                        {
                            dashboard.description = myReader.GetString(2);
                        }
                        if (myReader.IsDBNull(3) == false)
                        {
                            dashboard.log = myReader.GetInt32(3);
                        }
                        // Columns from ordinal 4 onward are read as booleans into Rights[1] to
                        // Rights[39]. For example, i = 1 reads column 4 and i = 39 reads column
                        // 42. Rights[0] is never set here. The loop stops at the first NULL
                        // column, so later rights keep their initial values.
                        int i = 0;
                        for (i = 1; i < 40; i++)
                        {
                            if (myReader.IsDBNull(3 + i) == true)
                                break;
                            dashboard.Rights[i] = myReader.GetBoolean(3 + i);
                        }

                        ldi.Add(dashboard);
                    }
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("getTELREVEXUserGroupListCE: error:" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int elapsed = (Environment.TickCount & Int32.MaxValue) - startTicks;
                TELREVEX.AjouteDebug("getTELREVEXUserGroupList: duration of SQL: " + elapsed.ToString() + "ms");
            }
            return ldi;
        }

        //--------------------------Schedule
        public Schedule readScheduleCE(SqlCeDataReader myReader)
        {
            // Maps the current row of a reader the caller has already advanced with Read. There
            // are no IsDBNull checks, so a NULL in any of the first seven columns makes the
            // matching Get call throw. STypeTrouve and TrouveCompteurS are reset to 0 on every new
            // Schedule.
            Schedule sche = new Schedule();
            sche.CompteurS = myReader.GetInt32(0);
            sche.SName = myReader.GetString(1);
            sche.SDay = myReader.GetDateTime(2);
            sche.SDefaultSchedule = myReader.GetInt32(3);
            sche.SType = myReader.GetInt32(4);
            sche.SDValid = myReader.GetDateTime(5);
            sche.SLevel = myReader.GetInt32(6);
            sche.STypeTrouve = 0;
            sche.TrouveCompteurS = 0;
            return sche;

        }

        /// <summary>
        /// Inserts s into Schedules on the caller's open connection, which it does not close. It
        /// then writes the new key into s.CompteurS. Because s is passed by ref, the caller sees
        /// both the new key and any SName replacement.
        /// </summary>
        public void creeScheduleCE(ref SqlCeConnection myConnection, ref Schedule s)
        {
            string query;
            string SDay = s.SDay.ToString("yyyy-MM-dd HH:mm");
            string SDValid = s.SDValid.ToString("yyyy-MM-dd HH:mm");
            query = "INSERT INTO Schedules([SName],[SDay],[SDefaultSchedule],[SType],[SDValid],[SLevel]) VALUES (";
            query += "?,";
            query += "'" + SDay + "',";
            query += "'" + s.SDefaultSchedule + "',";
            query += "'" + s.SType + "',";
            query += "'" + SDValid + "',";
            query += "'" + s.SLevel + "');";
            // The logged query still shows ? where SName goes, because the name is bound as a
            // parameter only after this point.
            TELREVEX.AjouteDebug("creeSchedule:" + query);

            // A null SName is replaced by an empty string before binding, and this change is also
            // visible to the caller through the ref argument.
            if (s.SName == null)
                s.SName = "";
            SqlCeCommand myCommand = new SqlCeCommand(query);
            myCommand.Parameters.Add("@SName", System.Data.SqlDbType.NVarChar, 50).Value = s.SName;
            myCommand.Connection = myConnection;

            myCommand.ExecuteNonQuery();

            //-----------------------récupère identity
            query = "Select @@Identity";
            myCommand.CommandText = query;
            // The identity is read on the caller's connection directly after the insert, so it is
            // the key of the row just created.
            s.CompteurS = Convert.ToInt32(myCommand.ExecuteScalar());
            myCommand.Dispose();

        }

        /// <summary>
        /// Rewrites all six columns of the Schedules row whose CompteurS matches. It uses the
        /// caller's open connection and lets exceptions reach the caller. If no row matches,
        /// nothing changes and no error is raised.
        /// </summary>
        public void updateScheduleCE(ref SqlCeConnection myConnection, ref Schedule s)
        {
            string query;
            string SDay = s.SDay.ToString("yyyy-MM-dd HH:mm");
            string SDValid = s.SDValid.ToString("yyyy-MM-dd HH:mm");
            query = "UPDATE Schedules SET Schedules.[SName]=?,";
            query += " Schedules.[SDay]='" + SDay + "',";
            query += " Schedules.[SDefaultSchedule]='" + s.SDefaultSchedule + "',";
            query += " Schedules.[SType]='" + s.SType + "',";
            query += " Schedules.[SDValid]='" + SDValid + "',";
            query += " Schedules.[SLevel]='" + s.SLevel + "'";
            query += " WHERE ((Schedules.CompteurS)=" + s.CompteurS + ");";
            TELREVEX.AjouteDebug("updateSchedule:" + query);

            if (s.SName == null)
                s.SName = "";
            SqlCeCommand myCommand = new SqlCeCommand(query);
            myCommand.Parameters.Add("@SName", System.Data.SqlDbType.NVarChar, 50).Value = s.SName;
            myCommand.Connection = myConnection;

            myCommand.ExecuteNonQuery();
            myCommand.Dispose();
        }


        /// <summary>
        /// Chooses insert or update from CompteurS alone. A Schedule with CompteurS 0 is inserted
        /// and receives its key, so passing the same object again updates that row instead of
        /// inserting a duplicate.
        /// </summary>
        public void updateScheduleOuCreeCE(ref SqlCeConnection myConnection, ref Schedule s)
        {
            if (s.CompteurS == 0)
            {
                creeScheduleCE(ref myConnection, ref s);
            }
            else
            {
                updateScheduleCE(ref myConnection, ref s);
            }
        }







    }
}
