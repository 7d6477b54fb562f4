/*
 * Reads and changes company and user rows in a SQL Server Compact database. Each public method
 * opens its own connection from myConnectionString (the user list uses myConnectionStringRead),
 * runs its commands, stores any exception message in the shared error field instead of throwing,
 * and closes and disposes the connection in finally. When TELREVEX.traceDuration is set, most
 * methods log the elapsed milliseconds through TELREVEX.AjouteDebug. Deletion runs through the
 * recursive CompaniesLevelsDelete1CE on one connection supplied by the caller;
 * CompaniesLevelsDeleteCE and CompaniesLevelsClearCE are its entry points. Values go to SQL partly
 * as positional ? parameters and partly as text joined into the statement.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Data.Common;
using System.Data;
using System.Data.SqlServerCe;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        //--------------------------------------------
        public void matruCE(int id, string name)
        {
            // matruCE writes name into Companies.[key] and sets [key1] to '0' for the one row
            // whose companyID equals id; it returns nothing, and a failure shows only through
            // error and the debug log.
            SqlCeConnection dbConnection = null;
            try
            {
                dbConnection = new SqlCeConnection(myConnectionString);
                if (dbConnection != null)
                {
                    dbConnection.Open();
                    // The ? placeholder is filled by position from the parameters in the order
                    // they are added, so the name "@key" does not select it; only one parameter is
                    // added here.
                    string req = "UPDATE Companies SET Companies.[key]=?,Companies.[key1]='0'";
                    req = req + " WHERE ((Companies.companyID)=" + id + ");";
                    SqlCeCommand command = new SqlCeCommand(req);
                    // A null or empty name is stored as an empty string with a declared size of
                    // 50, so no row is left holding NULL from this path.
                    if ((name == null) || (name == ""))
                    {
                        command.Parameters.Add("@key", SqlDbType.NVarChar, 50).Value = "";
                    }
                    else
                    {
                        // Otherwise the declared size is (length + 1) * 2; for example "abc" gives
                        // t1 = 4 and a size of 8.
                        int t1 = name.Length;
                        t1 = t1 + 1;
                        command.Parameters.Add("@key", SqlDbType.NVarChar, t1 * 2).Value = name;
                    }
                    command.Connection = dbConnection;
                    command.ExecuteNonQuery();
                    command.Dispose();
                }
            }
            catch (Exception e)
            {
                // The exception is not rethrown; the message is kept in error and written to the
                // debug log, so the caller must check error to learn that the update failed.
                error = e.Message; TELREVEX.AjouteDebug("matruCE: error = " + error);
            }
            finally
            {
                // Close is called only on an open connection, and Dispose runs in every case,
                // including when Open itself threw.
                if (dbConnection != null)
                {
                    if (dbConnection.State == ConnectionState.Open)
                        dbConnection.Close();
                    dbConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Sets the Name and password of the company whose companyID equals cl.compteur, both bound
        /// as ? parameters of size 50 in that order.
        /// </summary>
        public void CompaniesRenameCE(CompaniesLevels cl)
        {
            SqlCeConnection dbConnection = null;
            // Masking with Int32.MaxValue clears the sign bit so the start tick is never negative;
            // the duration later is the masked tick at the end minus this value.
            int StartTime = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                dbConnection = new SqlCeConnection(myConnectionString);
                if (dbConnection != null)
                {
                    dbConnection.Open();
                    string req = "UPDATE Companies SET Companies.[Name]=?,Companies.[password]=?";
                    req = req + " WHERE ((Companies.companyID)=" + cl.compteur + ");";
                    // The full statement text, including the id, is logged before it runs.
                    TELREVEX.AjouteDebug("CompaniesLevelsRename:" + req);
                    SqlCeCommand command = new SqlCeCommand(req);
                    command.Parameters.Add("@Name", SqlDbType.NVarChar, 50).Value = cl.name;
                    // Order matters: the second Add fills the second ?, which is [password].
                    command.Parameters.Add("@password", SqlDbType.NVarChar, 50).Value = cl.password;
                    command.Connection = dbConnection;
                    command.ExecuteNonQuery();
                    command.Dispose();
                }
            }
            catch (Exception e)
            {
                // Unlike matruCE, the failure is only stored in error and not logged.
                error = e.Message;
            }
            finally
            {
                if (dbConnection != null)
                {
                    if (dbConnection.State == ConnectionState.Open)
                        dbConnection.Close();
                    dbConnection.Dispose();
                }
            }
            // Duration is measured after finally, so it includes opening and closing the
            // connection, and it is logged even when the update failed.
            if (TELREVEX.traceDuration)
            {
                int etime = (System.Environment.TickCount & Int32.MaxValue) - StartTime;
                TELREVEX.AjouteDebug("CompaniesRename: duration of SQL: " + etime.ToString() + "ms");
            }
        }

        /// <summary>
        /// Same as CompaniesRenameCE but changes only [Name], taking the id and the new name
        /// directly; a null name is passed as it stands to the parameter.
        /// </summary>
        public void CompaniesLevelsRenameCE(int id, string name)
        {
            SqlCeConnection dbConnection = null;
            int StartTime = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                dbConnection = new SqlCeConnection(myConnectionString);
                if (dbConnection != null)
                {
                    dbConnection.Open();
                    string req = "UPDATE Companies SET Companies.[Name]=?";
                    req = req + " WHERE ((Companies.companyID)=" + id + ");";
                    TELREVEX.AjouteDebug("CompaniesLevelsRename:" + req);
                    SqlCeCommand command = new SqlCeCommand(req);
                    command.Parameters.Add("@Name", SqlDbType.NVarChar, 50).Value = name;
                    command.Connection = dbConnection;
                    command.ExecuteNonQuery();
                    command.Dispose();
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            finally
            {
                if (dbConnection != null)
                {
                    if (dbConnection.State == ConnectionState.Open)
                        dbConnection.Close();
                    dbConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int etime = (System.Environment.TickCount & Int32.MaxValue) - StartTime;
                TELREVEX.AjouteDebug("CompaniesLevelsRename: duration of SQL: " + etime.ToString() + "ms");
            }
        }

        /// <summary>
        /// Recursive deletion of one company level on a connection the caller has already opened.
        /// It first collects the non-zero first-column values of Companies rows whose
        /// master_companyID is id and recurses into each, so descendants are handled before this
        /// level. Then it clears this company's schedule data and, depending on mode, its media and
        /// finally its users, options and row. Mode 0 removes everything; mode 1 keeps users,
        /// mainOptions and the Companies row; mode 2 or more keeps media too. Child levels receive
        /// the same mode, so with mode 1 their Companies rows also remain. There is no try/catch
        /// here, so exceptions reach the caller.
        /// </summary>
        public void CompaniesLevelsDelete1CE(ref SqlCeConnection myConnection, int id, int mode)
        {
            List<int> Lid = new List<int>();
            SqlCeDataReader dataReader1 = null;
            SqlCeCommand selectCommand = new SqlCeCommand("SELECT * FROM Companies WHERE ((Companies.master_companyID)=" + id + ");", myConnection);
            // Ids are gathered into Lid and the reader is closed before any recursive call or
            // delete runs, so no reader is left open while further commands use the same
            // connection.
            dataReader1 = selectCommand.ExecuteReader();
            while (dataReader1.Read())
            {
                int t1 = 0;
                // A NULL first column counts as 0 and, like a real 0, is skipped.
                if (!dataReader1.IsDBNull(0)) { t1 = dataReader1.GetInt32(0); }
                if (t1 != 0)
                {
                    Lid.Add(t1);
                }
            }
            dataReader1.Close();
            dataReader1.Dispose();
            // Depth-first: each child runs this same method, including its own children, before
            // this level's rows are touched.
            for (int cx = 0; cx < Lid.Count; cx++)
            {
                CompaniesLevelsDelete1CE(ref myConnection, Lid[cx], mode);
            }
            // Lid is replaced with a new list so ids from the Companies query are not mixed with
            // the schedule level ids collected next.
            Lid = new List<int>();
            dataReader1 = new SqlCeCommand("SELECT * FROM ScheduleLevels WHERE ((ScheduleLevels.company_ID)=" + id + ");", myConnection).ExecuteReader();
            while (dataReader1.Read())
            {
                int t1 = 0;
                if (!dataReader1.IsDBNull(0)) { t1 = dataReader1.GetInt32(0); }
                if (t1 != 0)
                {
                    Lid.Add(t1);
                }
            }
            dataReader1.Close();
            dataReader1.Dispose();

            for (int cx = 0; cx < Lid.Count; cx++)
            {
                // Each ScheduleLevels id for this company is passed to ScheduleLevelsDelete1CE on
                // the same connection.
                ScheduleLevelsDelete1CE(ref myConnection, Lid[cx]);
            }
            Lid = new List<int>();
            dataReader1 = new SqlCeCommand("SELECT * FROM ScheduleGroups WHERE ((ScheduleGroups.company_ID)=" + id + ");", myConnection).ExecuteReader();
            while (dataReader1.Read())
            {
                int t1 = 0;
                if (!dataReader1.IsDBNull(0)) { t1 = dataReader1.GetInt32(0); }
                if (t1 != 0)
                {
                    Lid.Add(t1);
                }
            }
            dataReader1.Close();
            dataReader1.Dispose();
            // Items of a schedule group are keyed by the negated group id; group 12 has its
            // ScheduleElementItems stored under SEID -12.
            for (int cx = 0; cx < Lid.Count; cx++)
            {
                int SEID = -Lid[cx];
                SqlCeCommand dcommand = new SqlCeCommand("DELETE FROM ScheduleElementItems WHERE ((SEID)=" + SEID + ");", myConnection);
                dcommand.ExecuteNonQuery();
                dcommand.Dispose();
            }
            // The group rows are deleted only after the loop has removed their items.
            SqlCeCommand dcommand1 = new SqlCeCommand("DELETE FROM ScheduleGroups WHERE (((company_ID)=" + id + "));", myConnection);
            dcommand1.ExecuteNonQuery();
            dcommand1.Dispose();

            // Modes 0 and 1 reach this block; mode 2 or more leaves media untouched.
            if (mode < 2)
            {
                dcommand1 = new SqlCeCommand("DELETE FROM MediaItems WHERE (((MediaItems.company_ID)=" + id + "));", myConnection);
                dcommand1.ExecuteNonQuery();
                dcommand1.Dispose();

                // These four statements are not limited to this company: they remove every
                // RensDate, RensNum, RensString and RensMemo row whose numId no longer matches any
                // MediaItems.compteur, which includes rows left by the delete just above.
                dcommand1 = new SqlCeCommand("DELETE FROM RensDate WHERE numId NOT IN (SELECT compteur FROM MediaItems);", myConnection);
                dcommand1.ExecuteNonQuery();
                dcommand1.Dispose();
                dcommand1 = new SqlCeCommand("DELETE FROM RensNum WHERE numId NOT IN (SELECT compteur FROM MediaItems);", myConnection);
                dcommand1.ExecuteNonQuery();
                dcommand1.Dispose();
                dcommand1 = new SqlCeCommand("DELETE FROM RensString WHERE numId NOT IN (SELECT compteur FROM MediaItems);", myConnection);
                dcommand1.ExecuteNonQuery();
                dcommand1.Dispose();
                dcommand1 = new SqlCeCommand("DELETE FROM RensMemo WHERE numId NOT IN (SELECT compteur FROM MediaItems);", myConnection);
                dcommand1.ExecuteNonQuery();
                dcommand1.Dispose();
            }
            // Only mode 0 (or a negative mode) removes users, main options and the company itself.
            if (mode < 1)
            {
                dcommand1 = new SqlCeCommand("DELETE FROM users WHERE (((users.company_ID)=" + id + "));", myConnection);
                dcommand1.ExecuteNonQuery();
                dcommand1.Dispose();

                dcommand1 = new SqlCeCommand("DELETE FROM mainOptions WHERE (((mainOptions.company_ID)=" + id + "));", myConnection);
                dcommand1.ExecuteNonQuery();
                dcommand1.Dispose();

                // in last place delete Company itself. because the others have links to this companies record
                dcommand1 = new SqlCeCommand("DELETE FROM Companies WHERE (((Companies.companyID)=" + id + "));", myConnection);
                dcommand1.ExecuteNonQuery();
                dcommand1.Dispose();
            }
        }

        /// <summary>
        /// Deletes company id and everything under it with mode 0, returning true on success. It
        /// first counts all rows in Companies and refuses with false when fewer than 2 exist, so
        /// the last company cannot be removed; with one row the count is 1 and nothing is deleted.
        /// </summary>
        public Boolean CompaniesLevelsDeleteCE(int id)
        {
            SqlCeConnection dbConnection = null;
            int StartTime = System.Environment.TickCount & Int32.MaxValue;

            int count = 0;
            try
            {
                dbConnection = new SqlCeConnection(myConnectionString);
                if (dbConnection != null)
                {
                    dbConnection.Open();

                    SqlCeDataReader dataReader = null;
                    // The reader is opened with CommandBehavior.CloseConnection, so closing it
                    // also closes dbConnection; finally then finds it not open and only disposes
                    // it.
                    SqlCeCommand selectCommand = new SqlCeCommand("SELECT * FROM Companies;", dbConnection);
                    // "CommandBehavior.CloseConnection", the connection object associated with the SqlDataReader is 
                    // closed when the SqlDataReader object is closed.
                    dataReader = selectCommand.ExecuteReader(CommandBehavior.CloseConnection);

                    // Rows are counted one by one by reading them; no COUNT query is used.
                    while (dataReader.Read())
                    {
                        count++;
                    }
                    // always call Close when done reading.
                    dataReader.Close();
                    dataReader.Dispose();
                }
            }
            catch
            {
            }
            finally
            {
                if (dbConnection != null)
                {
                    if (dbConnection.State == ConnectionState.Open)
                        dbConnection.Close();
                    dbConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int etime = (System.Environment.TickCount & Int32.MaxValue) - StartTime;
                TELREVEX.AjouteDebug("CompaniesLevelsDelete: duration of SQL: " + etime.ToString() + "ms");
            }
            // Returning here leaves the method before any delete is attempted.
            if (count < 2) { return (false); }


            try
            {
                // A fresh connection is created for the deletion; the first one has already been
                // disposed in finally.
                dbConnection = new SqlCeConnection(myConnectionString);
                if (dbConnection != null)
                {
                    dbConnection.Open();

                    // Mode 0 deletes the company row and all dependent rows, recursively through
                    // its children.
                    CompaniesLevelsDelete1CE(ref dbConnection, id, 0);
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                // A failure anywhere in the recursive delete returns false; no transaction is
                // started here, so rows deleted before the failure stay deleted.
                return false;
            }
            finally
            {
                if (dbConnection != null)
                {
                    if (dbConnection.State == ConnectionState.Open)
                        dbConnection.Close();
                    dbConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                // StartTime is not reset, so this duration covers both the counting pass and the
                // deletion.
                int etime = (System.Environment.TickCount & Int32.MaxValue) - StartTime;
                TELREVEX.AjouteDebug("CompaniesLevelsDelete suite: duration of SQL: " + etime.ToString() + "ms");
            }

            return (true);
        }

        /// <summary>
        /// Runs the recursive deletion with the caller's mode and without the company-count guard
        /// of CompaniesLevelsDeleteCE; it returns nothing, and failures only set error.
        /// </summary>
        public void CompaniesLevelsClearCE(int id, int mode)
        {
            SqlCeConnection dbConnection = null;
            int StartTime = System.Environment.TickCount & Int32.MaxValue;

            try
            {
                dbConnection = new SqlCeConnection(myConnectionString);
                if (dbConnection != null)
                {
                    dbConnection.Open();
                    CompaniesLevelsDelete1CE(ref dbConnection, id, mode);
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            finally
            {
                if (dbConnection != null)
                {
                    if (dbConnection.State == ConnectionState.Open)
                        dbConnection.Close();
                    dbConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int etime = (System.Environment.TickCount & Int32.MaxValue) - StartTime;
                TELREVEX.AjouteDebug("CompaniesLevelsClear: duration of SQL: " + etime.ToString() + "ms");
            }
        }

        /// <summary>
        /// Inserts a new Companies row named name whose master_companyID is master, which makes it
        /// a child level that CompaniesLevelsDelete1CE will find and recurse into.
        /// </summary>
        public void CompaniesLevelsAddSubLevelCE(int master, string name)
        {
            SqlCeConnection dbConnection = null;
            int StartTime = System.Environment.TickCount & Int32.MaxValue;

            try
            {
                dbConnection = new SqlCeConnection(myConnectionString);
                if (dbConnection != null)
                {
                    dbConnection.Open();
                    string req = "INSERT INTO Companies([Name],[master_companyID]) VALUES (";
                    req += "?,";
                    // master is placed in the SQL as a quoted literal; for master = 5 the
                    // statement ends with VALUES (?,'5');.
                    req += "'" + master + "');";
                    TELREVEX.AjouteDebug("CompaniesLevelsAddSubLevel:" + master.ToString() + " name:" + name);
                    // A null name becomes an empty string before it is bound, so the inserted row
                    // gets an empty Name instead of NULL.
                    if (name == null)
                        name = "";
                    SqlCeCommand command = new SqlCeCommand(req);
                    command.Parameters.Add("@Name", SqlDbType.NVarChar, 50).Value = name;
                    command.Connection = dbConnection;
                    command.ExecuteNonQuery();
                    command.Dispose();
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            finally
            {
                if (dbConnection != null)
                {
                    if (dbConnection.State == ConnectionState.Open)
                        dbConnection.Close();
                    dbConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int etime = (System.Environment.TickCount & Int32.MaxValue) - StartTime;
                TELREVEX.AjouteDebug("CompaniesLevelsAddSubLevel: duration of SQL: " + etime.ToString() + "ms");
            }
        }

        /// <summary>
        /// Inserts a company row with Name and password, both bound by position; master_companyID
        /// is not in the insert, so it gets the column's default.
        /// </summary>
        public void CompaniesAddNewCompanyCE(string name, string password)
        {
            // The connection is created outside the try block, so an exception from the
            // constructor reaches the caller instead of setting error.
            SqlCeConnection dbConnection = new SqlCeConnection(myConnectionString);
            try
            {
                if (dbConnection != null)
                {
                    dbConnection.Open();
                    string req = "INSERT INTO Companies([Name],[password]) VALUES (";
                    req += "?,";
                    req += "?);";
                    // Null name or password becomes an empty string before binding.
                    if (name == null)
                        name = "";
                    if (password == null)
                        password = "";
                    SqlCeCommand command = new SqlCeCommand(req);
                    // These parameters are added without an explicit size, unlike the other
                    // NVarChar parameters in this class.
                    command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = name;
                    command.Parameters.Add("@password", SqlDbType.NVarChar).Value = password;
                    command.Connection = dbConnection;
                    command.ExecuteNonQuery();
                    command.Dispose();
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            finally
            {
                if (dbConnection != null)
                {
                    if (dbConnection.State == ConnectionState.Open)
                        dbConnection.Close();
                    dbConnection.Dispose();
                }
            }
        } 


        /// <summary>
        /// Returns the users whose company_ID equals company_ID, ordered by name, using the read
        /// connection string. Each row is mapped to a TELREVEXUser by column position 0 to 33, so
        /// the users table's column order must match this mapping. On failure the list holds the
        /// rows read before the error, which may be none, and the message is stored in error and
        /// logged.
        /// </summary>
        public List<TELREVEXUser> getTELREVEXUserListCE(int company_ID)
        {
            List<TELREVEXUser> mylist = new List<TELREVEXUser>();
            SqlCeConnection myConnection = null;
            int StartTime = System.Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new SqlCeConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();

                    SqlCeDataReader dataReader = null;
                    SqlCeCommand selectCommand = new SqlCeCommand("SELECT * FROM users WHERE ((users.company_ID)=" + company_ID + ") ORDER BY users.name;", myConnection);
                    dataReader = selectCommand.ExecuteReader();

                    while (dataReader.Read())
                    {
                        TELREVEXUser mytag = new TELREVEXUser();
                        // A NULL column skips its assignment, leaving whatever value TELREVEXUser
                        // has after construction for that member.
                        if (!dataReader.IsDBNull(0)) { mytag.Compteur = dataReader.GetInt32(0); }
                        if (!dataReader.IsDBNull(1)) { mytag.Name = dataReader.GetString(1); }
                        if (!dataReader.IsDBNull(2)) { mytag.Password = dataReader.GetString(2); }
                        if (!dataReader.IsDBNull(3)) { mytag.Groupe = dataReader.GetInt32(3); }
                        if (!dataReader.IsDBNull(4)) { mytag.email = dataReader.GetString(4); }
                        if (!dataReader.IsDBNull(5)) { mytag.info = dataReader.GetString(5); }
                        if (!dataReader.IsDBNull(6)) { mytag.company_ID = dataReader.GetInt32(6); }
                        if (!dataReader.IsDBNull(7)) { mytag.startingLevel = dataReader.GetInt32(7); }
                        if (!dataReader.IsDBNull(8)) { mytag.rightString = dataReader.GetString(8); }
                        if (!dataReader.IsDBNull(9)) { mytag.startingLevelDesigns = dataReader.GetInt32(9); }
                        if (!dataReader.IsDBNull(10)) { mytag.startingLevelVideos = dataReader.GetInt32(10); }
                        if (!dataReader.IsDBNull(11)) { mytag.startingLevelGroups = dataReader.GetInt32(11); }
                        if (!dataReader.IsDBNull(12)) { mytag.startingLevelTemplates = dataReader.GetInt32(12); }
                        if (!dataReader.IsDBNull(13)) { mytag.flag = dataReader.GetInt32(13); }
                        if (!dataReader.IsDBNull(14)) { mytag.startingLevelTemplates1 = dataReader.GetString(14); }
                        if (!dataReader.IsDBNull(15)) { mytag.Admin = dataReader.GetInt32(15); }
                        if (!dataReader.IsDBNull(16)) { mytag.referencedUser = dataReader.GetInt32(16); }
                        if (!dataReader.IsDBNull(17)) { mytag.startingLevelDatabase = dataReader.GetInt32(17); }
                        if (!dataReader.IsDBNull(18)) { mytag.startingLevelTemplates1b = dataReader.GetInt32(18); }
                        if (!dataReader.IsDBNull(19)) { mytag.dashboardNum = dataReader.GetInt32(19); }
                        if (!dataReader.IsDBNull(20)) { mytag.startingLevelDashboard = dataReader.GetInt32(20); }
                        if (!dataReader.IsDBNull(21)) { mytag.startingLevelMessage = dataReader.GetInt32(21); }
                        if (!dataReader.IsDBNull(22)) { mytag.param1 = dataReader.GetString(22); }
                        if (!dataReader.IsDBNull(23)) { mytag.param2 = dataReader.GetString(23); }
                        if (!dataReader.IsDBNull(24)) { mytag.param3 = dataReader.GetString(24); }
                        if (!dataReader.IsDBNull(25)) { mytag.param4 = dataReader.GetString(25); }
                        if (!dataReader.IsDBNull(26)) { mytag.param5 = dataReader.GetString(26); }
                        if (!dataReader.IsDBNull(27)) { mytag.headLevelDesigns = dataReader.GetInt32(27); }
                        if (!dataReader.IsDBNull(28)) { mytag.headLevelVideos = dataReader.GetInt32(28); }
                        if (!dataReader.IsDBNull(29)) { mytag.headLevelTemplates = dataReader.GetInt32(29); }
                        if (!dataReader.IsDBNull(30)) { mytag.headLevelDatabase = dataReader.GetInt32(30); }
                        if (!dataReader.IsDBNull(31)) { mytag.headLevelTemplates1b = dataReader.GetInt32(31); }
                        if (!dataReader.IsDBNull(32)) { mytag.headLevel = dataReader.GetInt32(32); }
                        if (!dataReader.IsDBNull(33)) { mytag.bookingConfigurationNum = dataReader.GetInt32(33); }
                        // This call comes after every column is read, so it receives the
                        // rightString just loaded, or the constructed value when column 8 was
                        // NULL.
                        mytag.R.chargeRights(mytag.rightString);
                        mylist.Add(mytag);
                    }
                    // always call Close when done reading.
                    dataReader.Close();
                    dataReader.Dispose();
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
                    if (myConnection.State == ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int etime = (System.Environment.TickCount & Int32.MaxValue) - StartTime;
                TELREVEX.AjouteDebug("getTELREVEXUserList: duration of SQL: " + etime.ToString() + "ms");
            }
            return (mylist);
        }


        /// <summary>
        /// Writes every editable column of one users row, chosen by user.Compteur. String fields
        /// are bound as ? parameters, and numeric fields are joined into the SQL text as quoted
        /// literals.
        /// </summary>
        public void TELREVEXUserUpdateCE(TELREVEXUser user)
        {
            SqlCeConnection dbConnection = null;
            int StartTime = System.Environment.TickCount & Int32.MaxValue;

            try
            {
                dbConnection = new SqlCeConnection(myConnectionString);
                if (dbConnection != null)
                {
                    dbConnection.Open();
                    // The statement holds eleven ? placeholders, filled by position in this order:
                    // Name, Password, param1 to param5, email, info, rightString,
                    // startingLevelTemplates1. The Add calls below must keep exactly this order.
                    string req = "UPDATE users SET users.[Name]=?,users.[Password]=?,users.[param1]=?,users.[param2]=?,users.[param3]=?,users.[param4]=?,users.[param5]=?,";
                    // Numeric values are written inside quotes; for Groupe = 3 the text becomes
                    // users.[Groupe]='3',.
                    req = req + "users.[Groupe]='" + user.Groupe + "',";
                    req = req + "users.[email]=?,";
                    req = req + "users.[info]=?,";
                    req = req + "users.[flag]='" + user.flag + "',";
                    req = req + "users.[startingLevel]='" + user.startingLevel + "',";
                    req = req + "users.[rightString]=?,";
                    req = req + "users.[startingLevelDesigns]='" + user.startingLevelDesigns + "',";
                    req = req + "users.[startingLevelVideos]='" + user.startingLevelVideos + "',";
                    req = req + "users.[startingLevelGroups]='" + user.startingLevelGroups + "',";
                    req = req + "users.[startingLevelDashboard]='" + user.startingLevelDashboard + "',";
                    req = req + "users.[startingLevelMessage]='" + user.startingLevelMessage + "',";
                    req = req + "users.[startingLevelTemplates]='" + user.startingLevelTemplates + "',";
                    req = req + "users.[startingLevelDatabase]='" + user.startingLevelDatabase + "',";
                    req = req + "users.[startingLevelTemplates1]=?,";
                    req = req + "users.[startingLevelTemplates1b]='" + user.startingLevelTemplates1b + "',";
                    req = req + "users.[Admin]='" + user.Admin + "',";
                    req = req + "users.[dashboardNum]='" + user.dashboardNum + "',";
                    req = req + "users.[referencedUser]='" + user.referencedUser + "',";
                    req = req + "users.[bookingConfigurationNum]='" + user.bookingConfigurationNum + "',";
                    req = req + "users.[headLevelDesigns]='" + user.headLevelDesigns + "',";
                    req = req + "users.[headLevelVideos]='" + user.headLevelVideos + "',";
                    req = req + "users.[headLevelTemplates]='" + user.headLevelTemplates + "',";
                    req = req + "users.[headLevelDatabase]='" + user.headLevelDatabase + "',";
                    req = req + "users.[headLevelTemplates1b]='" + user.headLevelTemplates1b + "',";
                    // The last SET item has no trailing comma, so any column added after it needs
                    // a comma added before the WHERE.
                    req = req + "users.[headLevel]='" + user.headLevel + "'";
                    req = req + " WHERE ((users.Compteur)=" + user.Compteur + ");";
                    TELREVEX.AjouteDebug("TELREVEXUserUpdate:" + req);
                    SqlCeCommand command = new SqlCeCommand(req);
                    command.Parameters.Add("@Name", SqlDbType.NVarChar, 50).Value = user.Name;
                    command.Parameters.Add("@Password", SqlDbType.NVarChar, 50).Value = user.Password;
                    // Null param1 to param5, email and info are stored as empty strings; Name and
                    // Password have no such replacement and are passed as they stand.
                    command.Parameters.Add("@param1", SqlDbType.NVarChar, 4000).Value = user.param1 ?? "";
                    command.Parameters.Add("@param2", SqlDbType.NVarChar, 4000).Value = user.param2 ?? "";
                    command.Parameters.Add("@param3", SqlDbType.NVarChar, 4000).Value = user.param3 ?? "";
                    command.Parameters.Add("@param4", SqlDbType.NVarChar, 4000).Value = user.param4 ?? "";
                    command.Parameters.Add("@param5", SqlDbType.NVarChar, 4000).Value = user.param5 ?? "";
                    command.Parameters.Add("@email", SqlDbType.NVarChar, 50).Value = user.email ?? "";
                    command.Parameters.Add("@info", SqlDbType.NVarChar, 512).Value = user.info ?? "";
                    // Sized like matruCE: null or empty gives "" with size 50, otherwise (length +
                    // 1) * 2, for example 10 characters gives size 22.
                    if ((user.rightString == null) || (user.rightString == ""))
                    {
                        command.Parameters.Add("@rightString", SqlDbType.NVarChar, 50).Value = "";
                    }
                    else
                    {
                        int t1 = user.rightString.Length;
                        t1 = t1 + 1;
                        command.Parameters.Add("@rightString", SqlDbType.NVarChar, t1 * 2).Value = user.rightString;
                    }
                    // This is the eleventh parameter and fills the last ?,
                    // [startingLevelTemplates1].
                    command.Parameters.Add("@startingLevelTemplates1", SqlDbType.NVarChar, 255 ).Value = user.startingLevelTemplates1 ?? "";
                    command.Connection = dbConnection;
                    command.ExecuteNonQuery();
                    command.Dispose();
                }
            }
            catch (Exception e)
            {
                // The failure is logged with its message and the method returns normally, so the
                // caller learns of it only through error.
                error = e.Message; TELREVEX.AjouteDebug("TELREVEXUserUpdate: error=" + error);
            }
            finally
            {
                if (dbConnection != null)
                {
                    if (dbConnection.State == ConnectionState.Open)
                        dbConnection.Close();
                    dbConnection.Dispose();
                }
            }
            // The duration covers connection setup, the update and cleanup, and it is logged
            // whether or not the update succeeded.
            if (TELREVEX.traceDuration)
            {
                int etime = (System.Environment.TickCount & Int32.MaxValue) - StartTime;
                TELREVEX.AjouteDebug("TELREVEXUserUpdate: duration of SQL: " + etime.ToString() + "ms");
            }
        }
    }
}
