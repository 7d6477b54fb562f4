/*
 * Reads and writes the MMessages, scheduledJobs and Languages tables of a SQL Server database as
 * one part of a partial class, using parameterised commands throughout. The public entry points
 * each open their own SqlConnection and close it in a finally block, while the two Delete1 helpers
 * run on a connection handed to them by their caller. List readers use myConnectionStringRead and
 * map columns by ordinal; inserts, updates and deletes use myConnectionString, and the message and
 * language readers insert a seed row when their query comes back empty. Inserts read the new key
 * with Select @@Identity on the same open connection and assign it to the object's compteur. The
 * entry points keep the exception message in the shared error field instead of rethrowing, and
 * when TELREVEX.traceDuration is set they log their elapsed milliseconds through
 * TELREVEX.AjouteDebug.
 */
namespace QuaviZo.sources {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web;

    public partial class BraraLinLocalDatabase {

        //*************************
        //--------message----------
        //************************* 

        public List<TELREVEXMessage> getTELREVEXMessageListSQL(int company_ID) {
            // Returns the MMessages rows of one company, ordered by name. If the company has none,
            // a "Master Level" row is inserted and returned on its own. If the database call
            // fails, the list holds whatever was built before the exception.
            List<TELREVEXMessage> malist = new List<TELREVEXMessage>();
            SqlConnection myConnection = null;
            //------------------
            int tickCountBefore = Environment.TickCount & Int32.MaxValue;
            //------------------

            try {
                // Reading goes through myConnectionStringRead. The seed insert further down
                // reopens on myConnectionString instead.
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null) {
                    myConnection.Open();
                    // SELECT * combined with ordinal reads means the ordinals 0 to 10 below must
                    // follow the table's physical column order. If a column is added or moved,
                    // values land in the wrong fields or GetInt32/GetString throw on a type
                    // mismatch.
                    string sqlRequete = "SELECT * FROM MMessages WHERE ((MMessages.company_ID)=@company_ID) ORDER BY MMessages.name;";
                    SqlCommand myCommand = new SqlCommand(sqlRequete);
                    myCommand.Parameters.Add("@company_ID", SqlDbType.Int).Value = company_ID;
                    myCommand.Connection = myConnection;
                    SqlDataReader reader = myCommand.ExecuteReader();
                    while (reader.Read()) {
                        TELREVEXMessage user = new TELREVEXMessage();

                        // Each column is copied only when it is not DBNull, so a NULL leaves the
                        // field at whatever value a new TELREVEXMessage starts with.
                        if (!reader.IsDBNull(0)) { user.compteur = reader.GetInt32(0); }
                        if (!reader.IsDBNull(1)) { user.company_ID = reader.GetInt32(1); }
                        if (!reader.IsDBNull(2)) { user.name = reader.GetString(2); }
                        if (!reader.IsDBNull(3)) { user.Bdds = reader.GetString(3); }
                        if (!reader.IsDBNull(4)) { user.level = reader.GetInt32(4); }
                        if (!reader.IsDBNull(5)) { user.Param1 = reader.GetString(5); }
                        if (!reader.IsDBNull(6)) { user.Param2 = reader.GetString(6); }
                        if (!reader.IsDBNull(7)) { user.Param3 = reader.GetString(7); }
                        if (!reader.IsDBNull(8)) { user.Param4 = reader.GetString(8); }
                        if (!reader.IsDBNull(9)) { user.Param5 = reader.GetString(9); }
                        if (!reader.IsDBNull(10)) { user.dirType = reader.GetInt32(10); }
                        malist.Add(user);
                    }
                    reader.Close();
                    reader.Dispose();

                    // An empty result triggers seeding. The read connection is closed and disposed
                    // here because myConnection is then reassigned, and the finally block can only
                    // release the connection the variable holds at the end.
                    if (malist.Count == 0) {
                        if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                        myConnection.Dispose();

                        myConnection = new SqlConnection(myConnectionString);
                        if (myConnection != null) {
                            myConnection.Open();
                            // The seed row gets level 0 and dirType 1, matching the values set on
                            // the returned object below. Bdds and Param1 to Param5 are not named
                            // in this insert.
                            sqlRequete = "INSERT INTO MMessages([name],[level],[dirType],[company_ID]) VALUES (";
                            sqlRequete += "@name,";
                            sqlRequete += "'0',";
                            sqlRequete += "'1',";
                            sqlRequete += "@company_ID);";
                            myCommand = new SqlCommand(sqlRequete);
                            myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = "Master Level";
                            myCommand.Parameters.Add("@company_ID", SqlDbType.Int).Value = company_ID;
                            myCommand.Connection = myConnection;
                            myCommand.ExecuteNonQuery();

                            // @@Identity is per session, so it has to run on this same open
                            // connection right after the insert. Reusing myCommand keeps that
                            // connection; the two parameters still attached are simply not
                            // referenced by the new text.
                            sqlRequete = "Select @@Identity";
                            myCommand.CommandText = sqlRequete;
                            TELREVEXMessage user = new TELREVEXMessage();
                            // SQL Server returns @@Identity as a numeric value, which
                            // Convert.ToInt32 narrows to the int key stored in compteur.
                            user.compteur = Convert.ToInt32(myCommand.ExecuteScalar());
                            user.level = 0;
                            user.dirType = 1;
                            user.name = "Master Level";
                            user.company_ID = company_ID;
                            // The list returned in the seeding case holds only this row, built in
                            // memory rather than read back from the table.
                            malist.Add(user);

                            myCommand.Dispose();
                        }
                    } //if (malist.Count == 0)
                }
            } catch (Exception e) {
                // Exceptions are swallowed here. The message goes into the shared error field and
                // the debug log, and the caller gets whatever list was built before the failure,
                // possibly empty.
                error = e.Message;
                TELREVEX.AjouteDebug("getTELREVEXMessageListCE: error:" + error);
            } finally {
                // Runs on every path, including when Open threw. Close is attempted only on an
                // open connection, while Dispose is called on any non-null one.
                if (myConnection != null) {
                    if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                    myConnection.Dispose();
                }
            }
            //------------------
            if (TELREVEX.traceDuration) {
                // Environment.TickCount turns negative after about 24.9 days of uptime. Masking
                // with Int32.MaxValue clears the sign bit so both samples stay in
                // 0..Int32.MaxValue; for example, a raw count of -5 becomes 2147483643.
                int duration = (Environment.TickCount & Int32.MaxValue) - tickCountBefore;
                TELREVEX.AjouteDebug("getTELREVEXMessageList: duration of SQL: " + duration.ToString() + "ms");
            }
            //------------------
            return malist;
        }

        /// <summary>
        /// Overwrites the editable columns of the MMessages row whose Compteur equals
        /// user.compteur; company_ID is left unchanged. If no row has that key, the UPDATE affects
        /// nothing and no error is recorded.
        /// </summary>
        public void TELREVEXMessageUpdateSQL(TELREVEXMessage user) {
            SqlConnection myConnection = null;
            //------------------
            int tickCountBefore = Environment.TickCount & Int32.MaxValue;
            //------------------
            try {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null) {
                    myConnection.Open();
                    string sqlRequete = "UPDATE MMessages SET MMessages.[name]=@name,MMessages.[Bdds]=@Bdds";
                    sqlRequete += ",MMessages.[Level]=@level";
                    sqlRequete += ",MMessages.[dirType]=@dirType";
                    sqlRequete += ",MMessages.[Param1]=@Param1";
                    sqlRequete += ",MMessages.[Param2]=@Param2";
                    sqlRequete += ",MMessages.[Param3]=@Param3";
                    sqlRequete += ",MMessages.[Param4]=@Param4";
                    sqlRequete += ",MMessages.[Param5]=@Param5";
                    sqlRequete += " WHERE ((MMessages.Compteur)=@compteur);";
                    // Only the SQL text is logged, not the parameter values.
                    TELREVEX.AjouteDebug("TELREVEXMessageUpdate:" + sqlRequete);
                    SqlCommand myCommand = new SqlCommand(sqlRequete);
                    myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                    myCommand.Parameters.Add("@Bdds", SqlDbType.NVarChar, 255).Value = user.Bdds;
                    myCommand.Parameters.Add("@level", SqlDbType.Int).Value = user.level;
                    myCommand.Parameters.Add("@dirType", SqlDbType.Int).Value = user.dirType;
                    myCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                    myCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                    myCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                    myCommand.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                    myCommand.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                    // compteur is the only key in the WHERE clause, so it must hold an existing
                    // row's id, such as one set by TELREVEXMessageAddSQL or read by
                    // getTELREVEXMessageListSQL.
                    myCommand.Parameters.Add("@compteur", SqlDbType.Int).Value = user.compteur;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
            } catch (Exception e) {
                // Unlike the list reader, this catch only records the message in error and writes
                // no debug line.
                error = e.Message;
            } finally {
                if (myConnection != null) {
                    if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                    myConnection.Dispose();
                }
            }
            //------------------
            if (TELREVEX.traceDuration) {
                int duration = (Environment.TickCount & Int32.MaxValue) - tickCountBefore;
                TELREVEX.AjouteDebug("TELREVEXMessageUpdate: duration of SQL: " + duration.ToString() + "ms");
            }
            //------------------
        }

        /// <summary>
        /// Deletes one MMessages row and its MMessageItems rows on a connection the caller has
        /// already opened. When dirType is 1, it first recurses, with the same dirType, into every
        /// row whose level equals id, so the whole subtree under id is removed. Exceptions are not
        /// caught here and reach the caller.
        /// </summary>
        public void TELREVEXMessageDelete1SQL(ref SqlConnection myConnection, int id, int dirType) {
            string sqlRequete;
            SqlCommand myCommand;
            // Only dirType 1 triggers the child search. For any other value, just this row's items
            // and the row itself are deleted, and rows whose level points at id are left in place.
            if (dirType == 1) {
                List<int> malistdest = new List<int>();
                // Children are the rows whose level column holds this row's key; for example,
                // deleting id 5 finds rows 8 and 9 if both have level 5.
                sqlRequete = "SELECT * FROM MMessages WHERE ((MMessages.level)=@id);";
                myCommand = new SqlCommand(sqlRequete);
                myCommand.Parameters.Add("@id", SqlDbType.Int).Value = id;
                myCommand.Connection = myConnection;
                SqlDataReader reader = myCommand.ExecuteReader();
                while (reader.Read()) {
                    int didDest = 0;
                    // Only column 0, the child's key, is read. A NULL or 0 key is skipped, so the
                    // recursion is never entered with id 0.
                    if (!reader.IsDBNull(0)) { didDest = reader.GetInt32(0); }
                    if (didDest != 0) { malistdest.Add(didDest); }
                }
                // All child ids are collected and the reader is closed before recursing. Without
                // multiple active result sets, a SqlConnection allows only one open reader, and
                // each recursive call opens its own reader on this same connection.
                reader.Close();
                reader.Dispose();
                {
                    // Tracing id 5 with children 8 and 9: 8's subtree and items are deleted, then
                    // 9's, and only then 5's items and row. Children therefore always go before
                    // their parent.
                    for (int i = 0; i < malistdest.Count; i++) {
                        TELREVEXMessageDelete1SQL(ref myConnection, malistdest[i], dirType);
                    }
                }
            }
            // Items are removed before their MMessages row. Each DELETE runs as its own statement,
            // so if a later one throws, the rows already deleted stay deleted.
            sqlRequete = "DELETE FROM MMessageItems WHERE (((MMessageItems.dashboard)=@id));";
            myCommand = new SqlCommand(sqlRequete);
            myCommand.Parameters.Add("@id", SqlDbType.Int).Value = id;
            myCommand.Connection = myConnection;
            myCommand.ExecuteNonQuery();
            myCommand.Dispose();

            sqlRequete = "DELETE FROM MMessages WHERE (((MMessages.Compteur)=@id));";
            myCommand = new SqlCommand(sqlRequete);
            myCommand.Parameters.Add("@id", SqlDbType.Int).Value = id;
            myCommand.Connection = myConnection;
            myCommand.ExecuteNonQuery();
            myCommand.Dispose();
        }

        /// <summary>
        /// Opens one write connection and runs the whole recursive TELREVEXMessageDelete1SQL on it.
        /// An exception anywhere in the recursion stops the remaining deletes and ends up in error,
        /// without a debug line.
        /// </summary>
        public void TELREVEXMessageDeleteSQL(int id, int dirType) {
            SqlConnection myConnection = null;
            //------------------
            int tickCountBefore = Environment.TickCount & Int32.MaxValue;
            //------------------
            try {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null) {
                    myConnection.Open();
                    // The connection is passed by ref, but the helper never replaces it, so the
                    // finally block below still disposes this same object.
                    TELREVEXMessageDelete1SQL(ref myConnection, id, dirType);
                }
            } catch (Exception e) {
                error = e.Message;
            } finally {
                if (myConnection != null) {
                    if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                    myConnection.Dispose();
                }
            }
            //------------------
            if (TELREVEX.traceDuration) {
                int duration = (Environment.TickCount & Int32.MaxValue) - tickCountBefore;
                TELREVEX.AjouteDebug("TELREVEXMessageDelete: duration of SQL: " + duration.ToString() + "ms");
            }
            //------------------
        }

        /// <summary>
        /// Inserts a new MMessages row under the company_ID argument, not user.company_ID, then
        /// assigns the generated key to user.compteur. On failure, compteur keeps its previous
        /// value and the message is in error.
        /// </summary>
        public void TELREVEXMessageAddSQL(TELREVEXMessage user, int company_ID) {
            SqlConnection myConnection = null;
            //------------------
            int tickCountBefore = Environment.TickCount & Int32.MaxValue;
            //------------------
            try {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null) {
                    myConnection.Open();
                    // The column list and the VALUES list must stay in the same order. company_ID
                    // comes from the argument; the other nine values come from user.
                    string sqlRequete = "INSERT INTO MMessages([company_ID],[name],[Bdds],[Level],[dirType],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                    sqlRequete += "@company_ID,";
                    sqlRequete += "@name,";
                    sqlRequete += "@Bdds,";
                    sqlRequete += "@level,";
                    sqlRequete += "@dirType,";
                    sqlRequete += "@Param1,";
                    sqlRequete += "@Param2,";
                    sqlRequete += "@Param3,";
                    sqlRequete += "@Param4,";
                    sqlRequete += "@Param5);";
                    SqlCommand myCommand = new SqlCommand(sqlRequete);
                    myCommand.Parameters.Add("@company_ID", SqlDbType.Int).Value = company_ID;
                    // A null string property leaves its parameter with no value, which SqlClient
                    // treats as not supplied. SQL Server then rejects the insert and the message
                    // ends up in error.
                    myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                    myCommand.Parameters.Add("@Bdds", SqlDbType.NVarChar, 255).Value = user.Bdds;
                    myCommand.Parameters.Add("@level", SqlDbType.Int).Value = user.level;
                    myCommand.Parameters.Add("@dirType", SqlDbType.Int).Value = user.dirType;
                    // Param1 to Param5 are declared with size 4000, as in the update.
                    myCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                    myCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                    myCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                    myCommand.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                    myCommand.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();

                    // Run on the same connection immediately after the insert, because @@Identity
                    // reports the last identity created in this session.
                    sqlRequete = "Select @@Identity";
                    myCommand.CommandText = sqlRequete;
                    user.compteur = Convert.ToInt32(myCommand.ExecuteScalar());

                    myCommand.Dispose();
                }
            } catch (Exception e) {
                error = e.Message;
            } finally {
                if (myConnection != null) {
                    if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                    myConnection.Dispose();
                }
            }
            //------------------
            if (TELREVEX.traceDuration) {
                int duration = (Environment.TickCount & Int32.MaxValue) - tickCountBefore;
                TELREVEX.AjouteDebug("TELREVEXMessageAdd: duration of SQL: " + duration.ToString() + "ms");
            }
            //------------------
        }


        //*************************
        //--------ScheduledJobs----------
        //************************* 

        public List<ScheduledJobs> getScheduledJobsListSQL(int company_ID) {
            // Returns the scheduledJobs rows of one company, ordered by name. Unlike the message
            // list, an empty result is returned as is and nothing is seeded.
            List<ScheduledJobs> malist = new List<ScheduledJobs>();
            SqlConnection myConnection = null;
            //------------------
            int tickCountBefore = Environment.TickCount & Int32.MaxValue;
            //------------------

            try {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null) {
                    myConnection.Open();
                    // The ordinals below assume the column order compteur, company_ID, level,
                    // name, type, recurType, recurInterval, beginDate, endDate, jobDate,
                    // lastExecuted, then Param1 to Param5. Here level comes before name, the
                    // reverse of MMessages.
                    string sqlRequete = "SELECT * FROM scheduledJobs WHERE ((scheduledJobs.company_ID)=@company_ID) ORDER BY scheduledJobs.name;";
                    SqlCommand myCommand = new SqlCommand(sqlRequete);
                    myCommand.Parameters.Add("@company_ID", SqlDbType.Int).Value = company_ID;
                    myCommand.Connection = myConnection;
                    SqlDataReader reader = myCommand.ExecuteReader();
                    while (reader.Read()) {
                        ScheduledJobs user = new ScheduledJobs();

                        if (!reader.IsDBNull(0)) { user.compteur = reader.GetInt32(0); }
                        if (!reader.IsDBNull(1)) { user.company_ID = reader.GetInt32(1); }
                        if (!reader.IsDBNull(2)) { user.level = reader.GetInt32(2); }
                        if (!reader.IsDBNull(3)) { user.name = reader.GetString(3); }
                        if (!reader.IsDBNull(4)) { user.type = reader.GetInt32(4); }
                        if (!reader.IsDBNull(5)) { user.recurType = reader.GetInt32(5); }
                        if (!reader.IsDBNull(6)) { user.recurInterval = reader.GetInt32(6); }
                        // A NULL date column leaves the field unset. The update and add methods
                        // then test these fields against null and write a default in their place.
                        if (!reader.IsDBNull(7)) { user.beginDate = reader.GetDateTime(7); }
                        if (!reader.IsDBNull(8)) { user.endDate = reader.GetDateTime(8); }
                        if (!reader.IsDBNull(9)) { user.jobDate = reader.GetDateTime(9); }
                        if (!reader.IsDBNull(10)) { user.lastExecuted = reader.GetDateTime(10); }
                        if (!reader.IsDBNull(11)) { user.Param1 = reader.GetString(11); }
                        if (!reader.IsDBNull(12)) { user.Param2 = reader.GetString(12); }
                        if (!reader.IsDBNull(13)) { user.Param3 = reader.GetString(13); }
                        if (!reader.IsDBNull(14)) { user.Param4 = reader.GetString(14); }
                        if (!reader.IsDBNull(15)) { user.Param5 = reader.GetString(15); }
                        malist.Add(user);
                    }
                    reader.Close();
                    reader.Dispose();
                }
            } catch (Exception e) {
                // Errors are logged and swallowed; the returned list holds the rows read before
                // the exception.
                error = e.Message;
                TELREVEX.AjouteDebug("getScheduledJobsListCE: error:" + error);
            } finally {
                if (myConnection != null) {
                    if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                    myConnection.Dispose();
                }
            }
            //------------------
            if (TELREVEX.traceDuration) {
                int duration = (Environment.TickCount & Int32.MaxValue) - tickCountBefore;
                TELREVEX.AjouteDebug("getScheduledJobsList: duration of SQL: " + duration.ToString() + "ms");
            }
            //------------------
            return malist;
        }

        /// <summary>
        /// Overwrites the editable columns of the scheduledJobs row whose compteur equals
        /// user.compteur; company_ID is left unchanged. Unset dates are replaced by fixed defaults
        /// before writing.
        /// </summary>
        public void ScheduledJobsUpdateSQL(ScheduledJobs user) {
            SqlConnection myConnection = null;
            //------------------
            int tickCountBefore = Environment.TickCount & Int32.MaxValue;
            //------------------
            try {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null) {
                    myConnection.Open();

                    DateTime date1;
                    // Null dates are never written as NULL. beginDate, jobDate and lastExecuted
                    // fall back to 2000-01-01 and endDate to 2040-01-01; for example, a job with
                    // only beginDate set is stored with an end of 2040-01-01, and a later read
                    // returns that date instead of null.
                    if (user.beginDate != null) { date1 = (DateTime)user.beginDate; } else { date1 = new DateTime(2000, 1, 1); }
                    DateTime date2;
                    if (user.endDate != null) { date2 = (DateTime)user.endDate; } else { date2 = new DateTime(2040, 1, 1); }
                    DateTime date3;
                    if (user.jobDate != null) { date3 = (DateTime)user.jobDate; } else { date3 = new DateTime(2000, 1, 1); }
                    DateTime date4;
                    if (user.lastExecuted != null) { date4 = (DateTime)user.lastExecuted; } else { date4 = new DateTime(2000, 1, 1); }

                    // The dates are named @maDate1 to @maDate4 in the order beginDate, endDate,
                    // jobDate, lastExecuted. Changing that mapping means editing both this text
                    // and the parameters below.
                    string sqlRequete = "UPDATE scheduledJobs SET scheduledJobs.[name]=@name";
                    sqlRequete += ",scheduledJobs.[level]=@level";
                    sqlRequete += ",scheduledJobs.[type]=@type";
                    sqlRequete += ",scheduledJobs.[recurType]=@recurType";
                    sqlRequete += ",scheduledJobs.[recurInterval]=@recurInterval";
                    sqlRequete += ",scheduledJobs.[beginDate]=@maDate1";
                    sqlRequete += ",scheduledJobs.[endDate]=@maDate2";
                    sqlRequete += ",scheduledJobs.[jobDate]=@maDate3";
                    sqlRequete += ",scheduledJobs.[lastExecuted]=@maDate4";
                    sqlRequete += ",scheduledJobs.[Param1]=@Param1";
                    sqlRequete += ",scheduledJobs.[Param2]=@Param2";
                    sqlRequete += ",scheduledJobs.[Param3]=@Param3";
                    sqlRequete += ",scheduledJobs.[Param4]=@Param4";
                    sqlRequete += ",scheduledJobs.[Param5]=@Param5";
                    sqlRequete += " WHERE ((scheduledJobs.compteur)=@compteur);";
                    SqlCommand myCommand = new SqlCommand(sqlRequete);
                    // Parameters are added in a different order than they appear in the text.
                    // SqlClient binds them by name, so the order of the Add calls does not matter.
                    myCommand.Parameters.Add("@level", SqlDbType.Int).Value = user.level;
                    myCommand.Parameters.Add("@type", SqlDbType.Int).Value = user.type;
                    myCommand.Parameters.Add("@recurType", SqlDbType.Int).Value = user.recurType;
                    myCommand.Parameters.Add("@recurInterval", SqlDbType.Int).Value = user.recurInterval;
                    myCommand.Parameters.Add("@compteur", SqlDbType.Int).Value = user.compteur;
                    // SqlDbType.DateTime maps to SQL Server datetime, whose range starts at
                    // 1753-01-01. A value before that, such as DateTime.MinValue, makes the
                    // command fail into error, while both defaults fall inside the range.
                    myCommand.Parameters.Add("@maDate1", SqlDbType.DateTime).Value = date1;
                    myCommand.Parameters.Add("@maDate2", SqlDbType.DateTime).Value = date2;
                    myCommand.Parameters.Add("@maDate3", SqlDbType.DateTime).Value = date3;
                    myCommand.Parameters.Add("@maDate4", SqlDbType.DateTime).Value = date4;
                    myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                    myCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                    myCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                    myCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                    myCommand.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                    myCommand.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
            } catch (Exception e) {
                error = e.Message;
                // Failures here are both stored in error and logged, unlike
                // TELREVEXMessageUpdateSQL, which only stores them.
                TELREVEX.AjouteDebug("ScheduledJobsUpdate: error: " + error);
            } finally {
                if (myConnection != null) {
                    if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                    myConnection.Dispose();
                }
            }
            //------------------
            if (TELREVEX.traceDuration) {
                int duration = (Environment.TickCount & Int32.MaxValue) - tickCountBefore;
                TELREVEX.AjouteDebug("ScheduledJobsUpdate: duration of SQL: " + duration.ToString() + "ms");
            }
            //------------------
        }

        /// <summary>
        /// Deletes on a connection the caller has opened. An id of 0 removes every scheduledJobs
        /// row across all companies; any other id removes only the row with that compteur.
        /// Exceptions reach the caller.
        /// </summary>
        public void ScheduledJobsDelete1SQL(ref SqlConnection myConnection, int id) {
            string sqlRequete;
            if (id == 0) {
                sqlRequete = "DELETE FROM scheduledJobs;";
            } else {
                sqlRequete = "DELETE FROM scheduledJobs WHERE (((scheduledJobs.Compteur)=@id));";
            }
            SqlCommand myCommand = new SqlCommand(sqlRequete);
            // @id is added only when the text refers to it; the unfiltered statement takes no
            // parameter.
            if (id != 0) { myCommand.Parameters.Add("@id", SqlDbType.Int).Value = id; }
            myCommand.Connection = myConnection;
            myCommand.ExecuteNonQuery();
            myCommand.Dispose();
        }

        /// <summary>
        /// Opens a write connection, runs ScheduledJobsDelete1SQL, and records any failure in error
        /// without logging it. Passing 0 empties the whole table.
        /// </summary>
        public void ScheduledJobsDeleteSQL(int id) {
            SqlConnection myConnection = null;
            //------------------
            int tickCountBefore = Environment.TickCount & Int32.MaxValue;
            //------------------
            try {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null) {
                    myConnection.Open();
                    ScheduledJobsDelete1SQL(ref myConnection, id);
                }
            } catch (Exception e) {
                error = e.Message;
            } finally {
                if (myConnection != null) {
                    if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                    myConnection.Dispose();
                }
            }
            //------------------
            if (TELREVEX.traceDuration) {
                int duration = (Environment.TickCount & Int32.MaxValue) - tickCountBefore;
                TELREVEX.AjouteDebug("ScheduledJobsDelete: duration of SQL: " + duration.ToString() + "ms");
            }
            //------------------
        }

        /// <summary>
        /// Inserts a scheduledJobs row under the company_ID argument, applying the same date
        /// defaults as ScheduledJobsUpdateSQL, then assigns the new identity to user.compteur.
        /// </summary>
        public void ScheduledJobsAddSQL(ScheduledJobs user, int company_ID) {
            SqlConnection myConnection = null;
            //------------------
            int tickCountBefore = Environment.TickCount & Int32.MaxValue;
            //------------------
            try {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null) {
                    myConnection.Open();
                    string sqlRequete;
                    SqlCommand myCommand;

                    DateTime date1;
                    // Same fallbacks as the update: 2000-01-01 for beginDate, jobDate and
                    // lastExecuted, and 2040-01-01 for endDate. Rows added here and rows updated
                    // there therefore hold identical defaults, and changing one method means
                    // changing the other.
                    if (user.beginDate != null) { date1 = (DateTime)user.beginDate; } else { date1 = new DateTime(2000, 1, 1); }
                    DateTime date2;
                    if (user.endDate != null) { date2 = (DateTime)user.endDate; } else { date2 = new DateTime(2040, 1, 1); }
                    DateTime date3;
                    if (user.jobDate != null) { date3 = (DateTime)user.jobDate; } else { date3 = new DateTime(2000, 1, 1); }
                    DateTime date4;
                    if (user.lastExecuted != null) { date4 = (DateTime)user.lastExecuted; } else { date4 = new DateTime(2000, 1, 1); }

                    // Fifteen columns and fifteen values in matching order; company_ID comes from
                    // the argument and the rest from user.
                    sqlRequete = "INSERT INTO scheduledJobs([company_ID],[level],[name],[type],[recurType],[recurInterval],[beginDate],[endDate],[jobDate],[lastExecuted],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                    sqlRequete += "@company_ID,";
                    sqlRequete += "@level,";
                    sqlRequete += "@name,";
                    sqlRequete += "@type,";
                    sqlRequete += "@recurType,";
                    sqlRequete += "@recurInterval,";
                    sqlRequete += "@maDate1,";
                    sqlRequete += "@maDate2,";
                    sqlRequete += "@maDate3,";
                    sqlRequete += "@maDate4,";
                    sqlRequete += "@Param1,";
                    sqlRequete += "@Param2,";
                    sqlRequete += "@Param3,";
                    sqlRequete += "@Param4,";
                    sqlRequete += "@Param5);";
                    // Only the job name is logged, and before the insert runs, so this log line
                    // does not prove the row was added.
                    TELREVEX.AjouteDebug("ScheduledJobsAdd:" + user.name);

                    myCommand = new SqlCommand(sqlRequete);
                    myCommand.Parameters.Add("@company_ID", SqlDbType.Int).Value = company_ID;
                    myCommand.Parameters.Add("@level", SqlDbType.Int).Value = user.level;
                    myCommand.Parameters.Add("@type", SqlDbType.Int).Value = user.type;
                    myCommand.Parameters.Add("@recurType", SqlDbType.Int).Value = user.recurType;
                    myCommand.Parameters.Add("@recurInterval", SqlDbType.Int).Value = user.recurInterval;
                    myCommand.Parameters.Add("@maDate1", SqlDbType.DateTime).Value = date1;
                    myCommand.Parameters.Add("@maDate2", SqlDbType.DateTime).Value = date2;
                    myCommand.Parameters.Add("@maDate3", SqlDbType.DateTime).Value = date3;
                    myCommand.Parameters.Add("@maDate4", SqlDbType.DateTime).Value = date4;
                    myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                    myCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                    myCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                    myCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                    myCommand.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                    myCommand.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();

                    // Read back on the same connection right after the insert, since @@Identity is
                    // scoped to the session.
                    sqlRequete = "Select @@Identity";
                    myCommand.CommandText = sqlRequete;
                    user.compteur = Convert.ToInt32(myCommand.ExecuteScalar());

                    myCommand.Dispose();
                }
            } catch (Exception e) {
                error = e.Message;
                TELREVEX.AjouteDebug("ScheduledJobsAdd: error: " + error);
            } finally {
                if (myConnection != null) {
                    if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                    myConnection.Dispose();
                }
            }
            //------------------
            if (TELREVEX.traceDuration) {
                int duration = (Environment.TickCount & Int32.MaxValue) - tickCountBefore;
                TELREVEX.AjouteDebug("ScheduledJobsAdd: duration of SQL: " + duration.ToString() + "ms");
            }
            //------------------
        }


        //*************************
        //--------Langues----------
        //************************* 

        public List<TELREVEXLangue> getTELREVEXLangueSQL() {
            // Returns all Languages rows, with no company filter, ordered by order1. When the
            // table is empty, it inserts a single "Français" row and returns that row alone, so
            // the language list is seeded on first use.
            List<TELREVEXLangue> malist = new List<TELREVEXLangue>();
            SqlConnection myConnection = null;
            //------------------
            int tickCountBefore = Environment.TickCount & Int32.MaxValue;
            //------------------

            try {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null) {
                    myConnection.Open();
                    // The ordinals below assume the column order compteur, name, extension,
                    // Default, filename, order1.
                    string sqlRequete = "SELECT * FROM Languages ORDER BY Languages.order1;";
                    SqlCommand myCommand = new SqlCommand(sqlRequete);
                    myCommand.Connection = myConnection;
                    SqlDataReader reader = myCommand.ExecuteReader();
                    while (reader.Read()) {
                        TELREVEXLangue user = new TELREVEXLangue();

                        if (!reader.IsDBNull(0)) { user.compteur = reader.GetInt32(0); }
                        if (!reader.IsDBNull(1)) { user.name = reader.GetString(1); }
                        if (!reader.IsDBNull(2)) { user.extension = reader.GetString(2); }
                        if (!reader.IsDBNull(3)) { user.Default = reader.GetInt32(3); }
                        if (!reader.IsDBNull(4)) { user.filename = reader.GetString(4); }
                        if (!reader.IsDBNull(5)) { user.order = reader.GetInt32(5); }

                        malist.Add(user);
                    }
                    reader.Close();
                    reader.Dispose();

                    // Same seeding pattern as the message list: the read connection is closed and
                    // disposed before the variable is reused for a write connection, so the
                    // finally block is left holding only the new one.
                    if (malist.Count == 0) {
                        if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                        myConnection.Dispose();

                        myConnection = new SqlConnection(myConnectionString);
                        if (myConnection != null) {
                            myConnection.Open();
                            // Only name, extension and filename are inserted. Default and order1
                            // are not named in the insert, and the returned object's Default and
                            // order are not set either.
                            sqlRequete = "INSERT INTO Languages([name],[extension ],[filename]) VALUES (";
                            sqlRequete += "@name,";
                            sqlRequete += "@extension,";
                            sqlRequete += "@filename);";
                            myCommand = new SqlCommand(sqlRequete);
                            myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = "Français";
                            myCommand.Parameters.Add("@extension", SqlDbType.NVarChar, 50).Value = "FR";
                            myCommand.Parameters.Add("@filename", SqlDbType.NVarChar, 50).Value = "France.png";
                            myCommand.Connection = myConnection;
                            myCommand.ExecuteNonQuery();

                            sqlRequete = "Select @@Identity";
                            myCommand.CommandText = sqlRequete;
                            TELREVEXLangue user = new TELREVEXLangue();
                            // Executed on the connection that did the insert, so @@Identity
                            // returns this row's key.
                            user.compteur = Convert.ToInt32(myCommand.ExecuteScalar());

                            user.name = "Français";
                            user.extension = "FR";
                            user.filename = "France.png";
                            malist.Add(user);

                            myCommand.Dispose();
                        }
                    } //if (malist.Count == 0)

                }
            } catch (Exception e) {
                // The error is logged and swallowed; the list returned holds whatever was read or
                // seeded before the failure.
                error = e.Message;
                TELREVEX.AjouteDebug("getTELREVEXLangueCE: error:" + error);
            } finally {
                if (myConnection != null) {
                    if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                    myConnection.Dispose();
                }
            }
            //------------------
            if (TELREVEX.traceDuration) {
                int duration = (Environment.TickCount & Int32.MaxValue) - tickCountBefore;
                TELREVEX.AjouteDebug("getTELREVEXDashboardList: duration of SQL: " + duration.ToString() + "ms");
            }
            //------------------
            return malist;
        }


        /// <summary>
        /// Applies a batch of language edits on one connection. Each entry of ldi with compteur 0
        /// is inserted and any other is updated by compteur; then each entry of ldiD is deleted by
        /// compteur. Returns true once at least one insert has succeeded, false if only updates or
        /// deletes ran or if the first insert failed.
        /// </summary>
        public Boolean TELREVEXLangueUpdateAllSQL(HeadTELREVEXLangue dashboard) {
            SqlConnection myConnection = null;
            //------------------
            int tickCountBefore = Environment.TickCount & Int32.MaxValue;
            //------------------
            Boolean reloadLangue = false;
            try {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null) {
                    myConnection.Open();
                    //--Langues---
                    if ((dashboard.ldi != null) && (dashboard.ldi.Count > 0)) {
                        for (int i = 0; i < dashboard.ldi.Count; i++) {
                            TELREVEXLangue user = dashboard.ldi[i];
                            // compteur 0 marks a language not yet in the table. After the insert,
                            // the new key is assigned to user.compteur.
                            if (user.compteur == 0) {    //insert
                                string sqlRequete = "INSERT INTO Languages([Default],[order1],[name],[extension],[filename]) VALUES (";
                                sqlRequete += "@Default,";
                                sqlRequete += "@order1,";
                                sqlRequete += "@name,";
                                sqlRequete += "@extension,";
                                sqlRequete += "@filename);";
                                SqlCommand myCommand = new SqlCommand(sqlRequete);
                                myCommand.Parameters.Add("@Default", SqlDbType.Int).Value = user.Default;
                                myCommand.Parameters.Add("@order1", SqlDbType.Int).Value = user.order;
                                myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                                myCommand.Parameters.Add("@extension", SqlDbType.NVarChar, 255).Value = user.extension;
                                myCommand.Parameters.Add("@filename", SqlDbType.NVarChar, 255).Value = user.filename;
                                myCommand.Connection = myConnection;
                                myCommand.ExecuteNonQuery();

                                sqlRequete = "Select @@Identity";
                                myCommand.CommandText = sqlRequete;
                                user.compteur = Convert.ToInt32(myCommand.ExecuteScalar());

                                myCommand.Dispose();
                                // Only inserts set the return flag; updates and deletes leave it
                                // unchanged. For example, a batch of two updates and one delete
                                // returns false.
                                reloadLangue = true;
                            } else { //update
                                // Rows are matched on compteur alone, so a compteur with no
                                // matching row updates nothing and raises no error.
                                string sqlRequete = "UPDATE Languages SET Languages.[name]=@name";
                                sqlRequete += ",Languages.[Default]=@Default";
                                sqlRequete += ",Languages.[order1]=@order1";
                                sqlRequete += ",Languages.[extension]=@extension";
                                sqlRequete += ",Languages.[filename]=@filename";
                                sqlRequete += " WHERE ((Languages.Compteur)=@compteur);";
                                SqlCommand myCommand = new SqlCommand(sqlRequete);
                                myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                                myCommand.Parameters.Add("@Default", SqlDbType.Int).Value = user.Default;
                                myCommand.Parameters.Add("@order1", SqlDbType.Int).Value = user.order;
                                myCommand.Parameters.Add("@extension", SqlDbType.NVarChar, 4000).Value = user.extension;
                                myCommand.Parameters.Add("@filename", SqlDbType.NVarChar, 4000).Value = user.filename;
                                myCommand.Parameters.Add("@compteur", SqlDbType.Int).Value = user.compteur;
                                myCommand.Connection = myConnection;
                                myCommand.ExecuteNonQuery();
                                myCommand.Dispose();
                            }
                        }
                    }
                    //--Delete---
                    if ((dashboard.ldiD != null) && (dashboard.ldiD.Count > 0)) {
                        for (int j = 0; j < dashboard.ldiD.Count; j++) {
                            TELREVEXLangue user = dashboard.ldiD[j];
                            // Only compteur is read from each ldiD entry; the entry's other fields
                            // play no part in the delete.
                            string sqlRequete = "DELETE FROM Languages WHERE (((Languages.compteur)=@compteur));";
                            SqlCommand myCommand = new SqlCommand(sqlRequete);
                            myCommand.Parameters.Add("@compteur", SqlDbType.Int).Value = user.compteur;
                            myCommand.Connection = myConnection;
                            myCommand.ExecuteNonQuery();
                            myCommand.Dispose();
                        }
                    }
                }
            } catch (Exception e) {
                // A failure stops the batch where it happened. Earlier statements stay applied,
                // the message is stored in error, and the returned flag reflects only the inserts
                // done before the failure.
                error = e.Message;
            } finally {
                if (myConnection != null) {
                    if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                    myConnection.Dispose();
                }
            }
            //------------------
            if (TELREVEX.traceDuration) {
                int duration = (Environment.TickCount & Int32.MaxValue) - tickCountBefore;
                TELREVEX.AjouteDebug("TELREVEXDashboardUpdate: duration of SQL: " + duration.ToString() + "ms");
            }
            //------------------
            return reloadLangue;
        }
    }
}
