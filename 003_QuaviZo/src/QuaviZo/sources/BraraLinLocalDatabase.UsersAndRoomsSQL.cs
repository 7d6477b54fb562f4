/*
 * Reads and writes the Companies, users and Room tables of a SQL Server database through
 * SqlClient, turning rows into TELREVEXUser and Room objects and back. Most public methods open
 * their own connection and close and dispose it in a finally block. Reads use
 * myConnectionStringRead and writes use myConnectionString. The helpers that take a reader or a
 * connection work on the caller's instead. User rows are turned into objects in one place,
 * getTELREVEXUserSQLOne, which the three user queries share. Methods that own a connection do not
 * throw: they store the exception message in the shared error field and return an empty or partial
 * list, null or nothing, so callers must check error.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.SqlServerCe;

/***********************************************
Manage local database
************************************************/
namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        //Add a new company
        public void CompaniesAddNewCompanySQL(string name, string password)
        {
            // Inserts one row into Companies from the given name and password, both bound as
            // NVarChar parameters. The new row's key is not read back. Any failure, including a
            // failed Open, only leaves its message in error and is not logged.
            SqlConnection myConnection = new SqlConnection(myConnectionString);
            try
            {
                if (myConnection != null)
                {
                    myConnection.Open();
                    string M = "INSERT INTO Companies([Name],[password]) VALUES (" +
                                "@Name,"
                                + "@password" + ");";
                    // The nulls are replaced before binding so both parameters always get a string
                    // value; a missing name or password is stored as an empty string.
                    if (name == null) name = "";
                    if (password == null) password = "";
                    SqlCommand myCommand = new SqlCommand(M);

                    myCommand.Parameters.Add("@Name", System.Data.SqlDbType.NVarChar).Value = name;
                    myCommand.Parameters.Add("@password", System.Data.SqlDbType.NVarChar).Value = password;

                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
            }
            catch (Exception e1)
            {
                error = e1.Message;

            }
            finally
            {
                // The finally block closes the connection only when it is Open, so it still
                // disposes it cleanly when Open itself failed.
                if (myConnection != null)
                {
                    if (myConnection.State == System.Data.ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
        }
        /// <summary>
        /// Builds one TELREVEXUser from the reader's current row by column position, not by name.
        /// It therefore depends on the users table keeping the column order that ordinals 0 to 33
        /// assume, and every caller here runs SELECT * FROM users. A NULL column leaves the
        /// matching field at whatever the TELREVEXUser constructor set. The import flag picks where
        /// Password comes from: column 2 when import is true and column 24 when it is false, so
        /// only one of the two is read.
        /// </summary>
        public TELREVEXUser getTELREVEXUserSQLOne(SqlDataReader myReader, bool import)
        {
            TELREVEXUser z = new TELREVEXUser();

            if (!myReader.IsDBNull(0)) z.Compteur = myReader.GetInt32(0);
            if (!myReader.IsDBNull(1)) z.Name = myReader.GetString(1);
            if (import && !myReader.IsDBNull(2)) z.Password = myReader.GetString(2);
            if (!myReader.IsDBNull(3)) z.Groupe = myReader.GetInt32(3);
            if (!myReader.IsDBNull(4)) z.email = myReader.GetString(4);
            if (!myReader.IsDBNull(5)) z.info = myReader.GetString(5);
            if (!myReader.IsDBNull(6)) z.company_ID = myReader.GetInt32(6);
            if (!myReader.IsDBNull(7)) z.startingLevel = myReader.GetInt32(7);
            if (!myReader.IsDBNull(8)) z.rightString = myReader.GetString(8);
            if (!myReader.IsDBNull(9)) z.startingLevelDesigns = myReader.GetInt32(9);
            if (!myReader.IsDBNull(10)) z.startingLevelVideos = myReader.GetInt32(10);
            if (!myReader.IsDBNull(11)) z.startingLevelGroups = myReader.GetInt32(11);
            if (!myReader.IsDBNull(12)) z.startingLevelTemplates = myReader.GetInt32(12);
            if (!myReader.IsDBNull(13)) z.flag = myReader.GetInt32(13);
            if (!myReader.IsDBNull(14)) z.startingLevelTemplates1 = myReader.GetString(14);
            if (!myReader.IsDBNull(15)) z.Admin = myReader.GetInt32(15);
            if (!myReader.IsDBNull(16)) z.referencedUser = myReader.GetInt32(16);
            if (!myReader.IsDBNull(17)) z.startingLevelDatabase = myReader.GetInt32(17);
            if (!myReader.IsDBNull(18)) z.startingLevelTemplates1b = myReader.GetInt32(18);
            if (!myReader.IsDBNull(19)) z.dashboardNum = myReader.GetInt32(19);
            if (!myReader.IsDBNull(20)) z.startingLevelDashboard = myReader.GetInt32(20);
            if (!myReader.IsDBNull(21)) z.startingLevelMessage = myReader.GetInt32(21);
            if (!myReader.IsDBNull(22)) z.param1 = myReader.GetString(22);
            if (!myReader.IsDBNull(23)) z.param2 = myReader.GetString(23);
            // With import false, column 2 was skipped above and Password is taken here. For
            // example, getTELREVEXUserSQL and getTELREVEXUserFromIdSQL always pass false, so they
            // fill Password from this column.
            if (!import && !myReader.IsDBNull(24)) z.Password = myReader.GetString(24);
            if (!myReader.IsDBNull(25)) z.param4 = myReader.GetString(25);
            if (!myReader.IsDBNull(26)) z.param5 = myReader.GetString(26);

            if (!myReader.IsDBNull(27)) z.headLevelDesigns = myReader.GetInt32(27);

            if (!myReader.IsDBNull(28)) z.headLevelVideos = myReader.GetInt32(28);

            if (!myReader.IsDBNull(29)) z.headLevelTemplates = myReader.GetInt32(29);

            if (!myReader.IsDBNull(30)) z.headLevelDatabase = myReader.GetInt32(30);

            if (!myReader.IsDBNull(31)) z.headLevelTemplates1b = myReader.GetInt32(31);

            if (!myReader.IsDBNull(32)) z.headLevel = myReader.GetInt32(32);

            if (!myReader.IsDBNull(33)) z.bookingConfigurationNum = myReader.GetInt32(33);

            // Runs last, so z.R.chargeRights receives the rightString read from column 8, or the
            // field's default when that column is NULL.
            z.R.chargeRights(z.rightString);
            return z;
        }
        //get tv users
        public List<TELREVEXUser> getTELREVEXUserListSQL(int company_ID, bool import)
        {

            // Returns the users of one company ordered by name, each built by
            // getTELREVEXUserSQLOne with the caller's import flag. When an exception occurs
            // mid-read, the list still holds the rows added before it, and the message goes to
            // error and the debug log.
            List<TELREVEXUser> tvtuserlist = new List<TELREVEXUser>(); // our list
            SqlConnection myConnection = null;
            // Masking with Int32.MaxValue clears the sign bit so the tick value is never negative,
            // and the same mask is applied when the duration is computed below. For example, a
            // start of 1000 and an end of 1250 logs 250ms.
            int startTime = Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    // company_ID is written straight into the query text as a number; a company_ID
                    // of 7 gives WHERE ((users.company_ID)=7).
                    myConnection.Open();
                    // SQL
                    SqlCommand myCommand = new SqlCommand("SELECT * FROM users" +
                                                        " WHERE ((users.company_ID)=" + company_ID + ")"
                                                        + " ORDER BY users.name;");
                    myCommand.Connection = myConnection; // set connection
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    // Read advances one row at a time and returns false after the last one, so a
                    // company with no users yields an empty list.
                    while (myReader.Read())
                    {
                        TELREVEXUser z = getTELREVEXUserSQLOne(myReader, import);
                        tvtuserlist.Add(z); // add to the list
                    }
                    // The reader is closed here, inside the try, before the finally block closes
                    // the connection underneath it.
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception e1)
            {
                error = e1.Message;
                TELREVEX.AjouteDebug(error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == System.Data.ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            // The duration is measured after the connection is disposed, so it covers opening,
            // querying, reading and closing.
            if (TELREVEX.traceDuration)
            {
                int duree = (Environment.TickCount & Int32.MaxValue) - startTime;
                TELREVEX.AjouteDebug("getTELREVEXUserList: duration of SQL: " + (duree).ToString() + "ms");
            }

            return tvtuserlist;


        }
        /// <summary>
        /// Looks up one user by email, bound as a 50-character NVarChar parameter. Only the first
        /// row returned is used and the query has no ORDER BY, so if several users share an email
        /// the one chosen is whichever the server returns first. Returns null when no row matches
        /// or when any step fails; in the failure case error is also set.
        /// </summary>
        public TELREVEXUser getTELREVEXUserSQL(string email)
        {
            SqlConnection myConnection = null;
            TELREVEXUser z = null;
            try
            {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // SQL
                    SqlCommand myCommand = new SqlCommand("SELECT * FROM users WHERE (users.email=@email);");
                    myCommand.Connection = myConnection; // set connection
                    
                    myCommand.Parameters.Add("@email", System.Data.SqlDbType.NVarChar,50).Value = email;
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    if (myReader.Read())
                    {
                        // Passing false means Password is filled from the non-import column.
                        z = getTELREVEXUserSQLOne(myReader, false);
                    }
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception e1)
            {
                error = e1.Message;
                TELREVEX.AjouteDebug(error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == System.Data.ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            return z;
        }
        /// <summary>
        /// Loads the user whose Compteur equals id, the same key that TELREVEXUserUpdateSQL and the
        /// delete methods use in their WHERE clauses. Returns null when nothing matches or on
        /// failure, with error set in the latter case.
        /// </summary>
        public TELREVEXUser getTELREVEXUserFromIdSQL(int id)
        {
            SqlConnection myConnection = null;
            TELREVEXUser z = null;
            try
            {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // SQL
                    SqlCommand myCommand = new SqlCommand("SELECT * FROM users WHERE (users.Compteur=" + id + ");");
                    myCommand.Connection = myConnection; // set connection

                    SqlDataReader myReader = myCommand.ExecuteReader();
                    // Only one row is expected for a key, so a single Read is enough and any
                    // further rows are ignored.
                    if (myReader.Read())
                    {
                        z = getTELREVEXUserSQLOne(myReader, false);
                    }
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception e1)
            {
                error = e1.Message;
                TELREVEX.AjouteDebug(error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == System.Data.ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            return z;
        }

        /*****************
        update SQL
        *******************/
        public void TELREVEXUserUpdateSQL(TELREVEXUser user)
        {
            // Rewrites the user row whose Compteur equals user.Compteur. Of the columns
            // TELREVEXUserAddSQL writes, company_ID is the only one this update leaves alone, and
            // it also writes param1, param2, param4 and param5, which the insert does not. String
            // fields go through parameters, while integer fields are pasted into the SQL text.
            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;


            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // Logged before the statement is built, so the debug log shows which user was
                    // being updated even if building or running the command fails.
                    TELREVEX.AjouteDebug("TELREVEXUserUpdate user=" + user.Name);
                    string M = "UPDATE users SET users.[Name]=@Name,users.[param1]=@param1,users.[param2]=@param2,users.[param3]=@param3,users.[param4]=@param4,users.[param5]=@param5,";
                    // Integer fields become quoted literals. For example, a Groupe of 3 produces
                    // users.[Groupe]='3', which SQL Server converts to the numeric column type on
                    // assignment.
                    M += "users.[Groupe]='" + user.Groupe + "',";
                    M += "users.[email]=@email,";
                    M += "users.[info]=@info,";
                    M += "users.[flag]='" + user.flag + "',";
                    M += "users.[startingLevel]='" + user.startingLevel + "',";
                    M += "users.[rightString]=@rightString,";
                    M += "users.[startingLevelDesigns]='" + user.startingLevelDesigns + "',";
                    M += "users.[startingLevelVideos]='" + user.startingLevelVideos + "',";
                    M += "users.[startingLevelGroups]='" + user.startingLevelGroups + "',";
                    M += "users.[startingLevelDashboard]='" + user.startingLevelDashboard + "',";
                    M += "users.[startingLevelMessage]='" + user.startingLevelMessage + "',";
                    M += "users.[startingLevelTemplates]='" + user.startingLevelTemplates + "',";
                    M += "users.[startingLevelDatabase]='" + user.startingLevelDatabase + "',";
                    M += "users.[startingLevelTemplates1]=@startingLevelTemplates1,";
                    M += "users.[startingLevelTemplates1b]='" + user.startingLevelTemplates1b + "',";
                    M += "users.[Admin]='" + user.Admin + "',"; ; // rights
                    M += "users.[dashboardNum]='" + user.dashboardNum + "',";
                    M += "users.[referencedUser]='" + user.referencedUser + "',"; // rights
                    M += "users.[bookingConfigurationNum]='" + user.bookingConfigurationNum + "',";

                    M += "users.[headLevelDesigns]='" + user.headLevelDesigns + "',";
                    M += "users.[headLevelVideos]='" + user.headLevelVideos + "',";
                    M += "users.[headLevelTemplates]='" + user.headLevelTemplates + "',";
                    M += "users.[headLevelDatabase]='" + user.headLevelDatabase + "',";
                    M += "users.[headLevelTemplates1b]='" + user.headLevelTemplates1b + "',";
                    M += "users.[headLevel]='" + user.headLevel + "'";
                    // If no row has this Compteur, the statement changes nothing and no error is
                    // raised, so a stale or zero key passes silently.
                    M += " WHERE ((users.Compteur)=" + user.Compteur + ");";
                    // The logged text shows parameter names such as @email, not their values.
                    TELREVEX.AjouteDebug("TELREVEXUserUpdate:" + M);

                    SqlCommand myCommand = new SqlCommand(M);

                    myCommand.Parameters.Add("@Name", System.Data.SqlDbType.NVarChar, 50).Value = user.Name;
                    // Null optional strings are sent as empty strings. After an update these
                    // columns hold '' rather than NULL, and reading the row back gives "" instead
                    // of the constructor default.
                    myCommand.Parameters.Add("@param1", System.Data.SqlDbType.NVarChar, 4000).Value = user.param1 ?? "";
                    myCommand.Parameters.Add("@param2", System.Data.SqlDbType.NVarChar, 4000).Value = user.param2 ?? "";
                    // The param3 column receives the password. It is the column that
                    // getTELREVEXUserSQLOne reads back into Password outside import mode.
                    myCommand.Parameters.Add("@param3", System.Data.SqlDbType.NVarChar, 4000).Value = user.Password ?? "";
                    myCommand.Parameters.Add("@param4", System.Data.SqlDbType.NVarChar, 4000).Value = user.param4 ?? "";
                    myCommand.Parameters.Add("@param5", System.Data.SqlDbType.NVarChar, 4000).Value = user.param5 ?? "";
                    myCommand.Parameters.Add("@email", System.Data.SqlDbType.NVarChar, 50).Value = user.email ?? "";
                    myCommand.Parameters.Add("@info", System.Data.SqlDbType.NVarChar, 512).Value = user.info ?? "";
                    // The rightString parameter size follows its length. A null or empty value is
                    // sent as "" with size 50. Otherwise the size is (length + 1) * 2, so a
                    // 10-character string gets size 22.
                    if (user.rightString == null || user.rightString == "")
                    {
                        myCommand.Parameters.Add("@rightString", System.Data.SqlDbType.NVarChar, 50).Value = "";
                    }
                    else
                    {
                        int l = user.rightString.Length;
                        l++;
                        myCommand.Parameters.Add("@rightString", System.Data.SqlDbType.NVarChar, l * 2).Value = user.rightString;
                    }
                    myCommand.Parameters.Add("@startingLevelTemplates1", System.Data.SqlDbType.NVarChar, 255).Value = user.startingLevelTemplates1 ?? "";
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
            }
            catch (Exception e1)
            {
                // Any failure from opening, building or executing ends here. The message is kept
                // in error and logged with the method label, and nothing is rethrown.
                error = e1.Message;
                TELREVEX.AjouteDebug("TELREVEXUserUpdate: error=" + error);

            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == System.Data.ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int duree = (Environment.TickCount & Int32.MaxValue) - startTime;
                TELREVEX.AjouteDebug("TELREVEXUserUpdate: duration of SQL: " + (duree).ToString() + "ms");
            }
        }

        /// <summary>
        /// Deletes the user row whose Compteur equals id, on a connection the caller has already
        /// opened. It neither opens nor closes the connection and has no try block, so exceptions
        /// reach the caller. The ref modifier shares the caller's variable, but the method never
        /// reassigns it.
        /// </summary>
        public void TELREVEXUserDelete1SQL(ref SqlConnection myConnection, int id)
        {
            SqlCommand myCommand = new SqlCommand("DELETE FROM users"
                                                        + " WHERE (((users.Compteur)=" + id + "));");
            myCommand.Connection = myConnection;
            myCommand.ExecuteNonQuery();
            myCommand.Dispose();

        }
        /// <summary>
        /// Opens its own write connection and deletes one user through TELREVEXUserDelete1SQL.
        /// Exceptions from either the open or the delete are caught into error without logging.
        /// Deleting an id that does not exist changes nothing and sets no error.
        /// </summary>
        public void TELREVEXUserDeleteSQL(int id)
        {
            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    TELREVEXUserDelete1SQL(ref myConnection, id);
                }
            }
            catch (Exception e1)
            {
                error = e1.Message;

            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == System.Data.ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int duree = (Environment.TickCount & Int32.MaxValue) - startTime;
                TELREVEX.AjouteDebug("TELREVEXUserDelete: duration of SQL: " + (duree).ToString() + "ms");
            }
        }
        /// <summary>
        /// Inserts a new user row for the given company_ID, without reading user.company_ID, and
        /// then writes the key SQL Server generated back into user.Compteur. The password goes into
        /// the param3 column. param1, param2, param4 and param5 are not part of the insert, so they
        /// keep whatever the table gives new rows.
        /// </summary>
        public void TELREVEXUserAddSQL(TELREVEXUser user, int company_ID)
        {
            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;
            try
            {

                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The column list and the VALUES list pair up by position, 28 entries each.
                    // Adding or moving a column needs a matching change in both lists.
                    string M = "INSERT INTO users([Name],[Groupe],[email],[info],[company_ID],[flag],[startingLevel],[rightString],[startingLevelDesigns],[startingLevelVideos],[startingLevelGroups],[startingLevelDashboard],[startingLevelMessage],[startingLevelTemplates],[startingLevelDatabase],[startingLevelTemplates1],[startingLevelTemplates1b],[Admin],[dashboardNum],[referencedUser],[bookingConfigurationNum],[headLevelDesigns],[headLevelVideos],[headLevelTemplates],[headLevelDatabase],[headLevelTemplates1b],[headLevel],[param3]) VALUES (";
                    M += "@Name,";
                    M += "'" + user.Groupe + "',";
                    M += "@email,";
                    M += "@info,";
                    // The company key also goes in as a quoted literal; company 7 becomes '7'.
                    M += "'" + company_ID + "',";
                    M += "'" + user.flag + "',";
                    M += "'" + user.startingLevel + "',";
                    M += "@rightString,";
                    M += "'" + user.startingLevelDesigns + "',";
                    M += "'" + user.startingLevelVideos + "',";
                    M += "'" + user.startingLevelGroups + "',";
                    M += "'" + user.startingLevelDashboard + "',";
                    M += "'" + user.startingLevelMessage + "',";
                    M += "'" + user.startingLevelTemplates + "',";
                    M += "'" + user.startingLevelDatabase + "',";
                    M += "@startingLevelTemplates1,";
                    M += "'" + user.startingLevelTemplates1b + "',";
                    M += "'" + user.Admin + "',";
                    M += "'" + user.dashboardNum + "',";
                    M += "'" + user.referencedUser + "',";
                    M += "'" + user.bookingConfigurationNum + "',";
                    M += "'" + user.headLevelDesigns + "',";
                    M += "'" + user.headLevelVideos + "',";
                    M += "'" + user.headLevelTemplates + "',";
                    M += "'" + user.headLevelDatabase + "',";
                    M += "'" + user.headLevelTemplates1b + "',";
                    M += "'" + user.headLevel + "',";
                    M += "@param3);";
                    TELREVEX.AjouteDebug("TELREVEXUserAdd:" + user.Name);
                    // The null replacements are made on the user object itself, so the caller's
                    // object holds empty strings afterwards.
                    if (user.Name == null) user.Name = "";
                    if (user.Password == null) user.Password = "";
                    SqlCommand myCommand = new SqlCommand(M);

                    myCommand.Parameters.Add("@Name", System.Data.SqlDbType.NVarChar, 50).Value = user.Name;
                    myCommand.Parameters.Add("@email", System.Data.SqlDbType.NVarChar, 50).Value = user.email ?? "";
                    myCommand.Parameters.Add("@info", System.Data.SqlDbType.NVarChar, 512).Value = user.info ?? "";
                    // Password is already non-null here because of the replacement above, so it
                    // needs no ?? fallback like email and info.
                    myCommand.Parameters.Add("@param3", System.Data.SqlDbType.NVarChar, 4000).Value = user.Password;
                    if (user.rightString == null || user.rightString == "")
                    {
                        myCommand.Parameters.Add("@rightString", System.Data.SqlDbType.NVarChar, 50).Value = "";
                    }
                    else
                    {
                        int l = user.rightString.Length;
                        l++;
                        myCommand.Parameters.Add("@rightString", System.Data.SqlDbType.NVarChar, l * 2).Value = user.rightString;
                    }
                    myCommand.Parameters.Add("@startingLevelTemplates1", System.Data.SqlDbType.NVarChar, 255).Value = user.startingLevelTemplates1 ?? "";
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    // Reuses the same command on the still-open connection to read @@Identity, the
                    // last identity value generated in this session. The insert has just run in
                    // that session, and Convert.ToInt32 turns the returned numeric value into the
                    // new Compteur.
                    M = "Select @@Identity";
                    myCommand.CommandText = M;
                    user.Compteur = Convert.ToInt32(myCommand.ExecuteScalar());
                    myCommand.Dispose();
                }
            }
            catch (Exception e1)
            {
                // If the insert or the identity read fails, user.Compteur keeps its previous value
                // and only error records the message.
                error = e1.Message;

            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == System.Data.ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int duree = (Environment.TickCount & Int32.MaxValue) - startTime;
                TELREVEX.AjouteDebug("TELREVEXUserAdd: duration of SQL: " + (duree).ToString() + "ms");
            }
        }
        /// <summary>
        /// Loads rooms and attaches each room's resources. With mode 0 it returns the rooms whose
        /// site column equals site, sorted by name. With any other mode it treats site as a room
        /// key and returns the rooms whose compteur equals it. For example, getRoomSQL(5, 0) lists
        /// the rooms of site 5, while getRoomSQL(5, 1) fetches room 5. Columns 0 to 23 are read by
        /// position, as for users.
        /// </summary>
        public List<Room> getRoomSQL(int site, int mode)
        {

            List<Room> roomList = new List<Room>(); // our list
            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // SQL
                    string M;
                    if (mode == 0)
                        M = "SELECT * FROM Room WHERE ((Room.site)=" + site + ") ORDER BY Room.name;";
                    else
                        M = "SELECT * FROM Room WHERE ((Room.compteur)=" + site + ");";
                    SqlCommand myCommand = new SqlCommand(M);
                    myCommand.Connection = myConnection; // set connection
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        Room z = new Room();
                        if (!myReader.IsDBNull(0)) z.id = myReader.GetInt32(0);
                        if (!myReader.IsDBNull(1)) z.site = myReader.GetInt32(1);
                        if (!myReader.IsDBNull(2)) z.name = myReader.GetString(2);
                        if (!myReader.IsDBNull(3)) z.description = myReader.GetString(3);
                        if (!myReader.IsDBNull(4)) z.calendarName = myReader.GetString(4);
                        if (!myReader.IsDBNull(5)) z.calendarId = myReader.GetString(5);
                        if (!myReader.IsDBNull(6)) z.user = myReader.GetString(6);
                        if (!myReader.IsDBNull(7)) z.password = myReader.GetString(7);
                        if (!myReader.IsDBNull(8)) z.type = myReader.GetInt32(8);
                        if (!myReader.IsDBNull(9)) z.capacity = myReader.GetInt32(9);
                        if (!myReader.IsDBNull(10)) z.Flags1 = myReader.GetInt32(10);
                        if (!myReader.IsDBNull(11)) z.Flags2 = myReader.GetInt32(11);
                        if (!myReader.IsDBNull(12)) z.logoID = myReader.GetInt32(12);
                        if (!myReader.IsDBNull(13)) z.logo = myReader.GetString(13);
                        if (!myReader.IsDBNull(14)) z.mid = myReader.GetInt32(14);
                        if (!myReader.IsDBNull(15)) z.order = myReader.GetInt32(15);
                        if (!myReader.IsDBNull(16)) z.Param1 = myReader.GetString(16);
                        if (!myReader.IsDBNull(17)) z.Param2 = myReader.GetString(17);
                        if (!myReader.IsDBNull(18)) z.Param3 = myReader.GetString(18);
                        if (!myReader.IsDBNull(19)) z.Param4 = myReader.GetString(19);
                        if (!myReader.IsDBNull(20)) z.Param5 = myReader.GetString(20);
                        // lastStat and lastError are read as DateTime and are only written by
                        // RoomUpdateStatsSQL and RoomUpdateErrorSQL, not by RoomUpdateSQL.
                        if (!myReader.IsDBNull(21)) z.lastStat = myReader.GetDateTime(21);
                        if (!myReader.IsDBNull(22)) z.lastError = myReader.GetDateTime(22);
                        if (!myReader.IsDBNull(23)) z.signageName = myReader.GetString(23);
                        roomList.Add(z); // add to the list
                    }
                    // The reader is closed before the resource queries below because a
                    // SqlConnection serves only one open data reader at a time unless multiple
                    // active result sets are enabled.
                    myReader.Close();
                    myReader.Dispose();

                    // Each room gets its resources from one getressourcesSQL call on this same
                    // connection, passing the room's id together with 1 and 0. An empty room list
                    // skips the loop.
                    if (roomList != null && roomList.Count > 0)
                    {
                        for (int i = 0; i < roomList.Count; i++)
                        {
                            roomList[i].ressources = getressourcesSQL(myConnection, roomList[i].id, 1, 0);
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                // Failures are logged under the getRoomCE label, and the rooms already read are
                // still returned.
                error = e1.Message;
                TELREVEX.AjouteDebug("getRoomCE: error=" + error);

            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == System.Data.ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int duree = (Environment.TickCount & Int32.MaxValue) - startTime;
                TELREVEX.AjouteDebug("getRoomCE: duration of SQL: " + (duree).ToString() + "ms");
            }

            return roomList;


        }
       


        /// <summary>
        /// Sets lastError of the room whose compteur equals id to dt and leaves every other column
        /// untouched. A missing id changes nothing.
        /// </summary>
        public void RoomUpdateErrorSQL(int id, DateTime dt)
        {
            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;


            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string M = "UPDATE Room SET Room.[lastError]=@lastError";
                    M += " WHERE ((Room.compteur)=" + id + ");";

                    SqlCommand myCommand = new SqlCommand(M);

                    // dt is bound as a DateTime parameter. A value outside SQL Server's datetime
                    // range, such as DateTime.MinValue, makes the command fail, and the message
                    // lands in error.
                    myCommand.Parameters.Add("@lastError", System.Data.SqlDbType.DateTime).Value = dt;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
            }
            catch (Exception e1)
            {
                error = e1.Message;
                TELREVEX.AjouteDebug("RoomUpdateErrorSQL: error:" + error);

            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == System.Data.ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int duree = (Environment.TickCount & Int32.MaxValue) - startTime;
                TELREVEX.AjouteDebug("RoomUpdateStatsSQL: duration of SQL: " + (duree).ToString() + "ms");
            }
        }
        /// <summary>
        /// Writes only user.lastStat to the Room row whose compteur equals user.id. The user
        /// parameter is a Room, and all its other fields are ignored.
        /// </summary>
        public void RoomUpdateStatsSQL(Room user)
        {
            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;


            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string M = "UPDATE Room SET Room.[lastStat]=@lastStat";
                    M += " WHERE ((Room.compteur)=" + user.id + ");";

                    SqlCommand myCommand = new SqlCommand(M);

                    // lastStat is bound as DateTime, so it is subject to the same server datetime
                    // range as lastError.
                    myCommand.Parameters.Add("@lastStat", System.Data.SqlDbType.DateTime).Value = user.lastStat;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
            }
            catch (Exception e1)
            {
                error = e1.Message;
                TELREVEX.AjouteDebug("RoomUpdateStatsSQL: error:" + error);

            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == System.Data.ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int duree = (Environment.TickCount & Int32.MaxValue) - startTime;
                TELREVEX.AjouteDebug("RoomUpdateStatsSQL: duration of SQL: " + (duree).ToString() + "ms");
            }
        }

       
        /// <summary>
        /// Opens a write connection and runs the overload that takes a connection, which performs
        /// the full room update and then the resource update. That overload catches its own
        /// exceptions, so this catch only sees failures to create or open the connection.
        /// </summary>
        public void RoomUpdateSQL(Room user)
        {

            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;


            try
            {

                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // Passes the open connection on; the finally block below closes it only after
                    // both the room row and its resources have been written.
                    RoomUpdateSQL(myConnection, user);
                }
            }
            catch (Exception e1)
            {
                error = e1.Message;
                TELREVEX.AjouteDebug("RoomUpdateSQL: error:" + error);

            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == System.Data.ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int duree = (Environment.TickCount & Int32.MaxValue) - startTime;
                TELREVEX.AjouteDebug("RoomUpdateSQL: duration of SQL: " + (duree).ToString() + "ms");
            }
        }
        /// <summary>
        /// Rewrites the room's columns from user on the caller's open connection, then calls
        /// ressourcesUpdateAllSQL with the same connection and room. Apart from the compteur key,
        /// only site, lastStat and lastError are left untouched. Exceptions are logged into error
        /// rather than rethrown. If the UPDATE fails, ressourcesUpdateAllSQL is not reached.
        /// </summary>
        public void RoomUpdateSQL(SqlConnection myConnection, Room user)
        {
            try
            {
                string M = "UPDATE Room SET Room.[name]=@name";

                M += ",Room.[Description]=@Description";
                M += ",Room.[calendarName]=@calendarName";
                M += ",Room.[signageName]=@signageName";
                M += ",Room.[calendarID]=@calendarID";
                // The brackets around user here and around order below are required because both
                // are reserved words in T-SQL.
                M += ",Room.[user]=@user";
                M += ",Room.[password]=@password";
                // Integer room fields become quoted literals; a capacity of 12 produces
                // Room.[capacity]='12'.
                M += ",Room.[type]='" + user.type + "'";
                M += ",Room.[capacity]='" + user.capacity + "'";
                M += ",Room.[Flags1]='" + user.Flags1 + "'";
                M += ",Room.[Flags2]='" + user.Flags2 + "'";;
                M += ",Room.[logoID]='" + user.logoID + "'";
                M += ",Room.[logo]=@logo";
                M += ",Room.[mid]='" + user.mid + "'";
                M += ",Room.[order]='" + user.order + "'";
                M += ",Room.[Param1]=@Param1";
                M += ",Room.[Param2]=@Param2";
                M += ",Room.[Param3]=@Param3";
                M += ",Room.[Param4]=@Param4";
                M += ",Room.[Param5]=@Param5";
                // The row is matched on compteur using user.id, the value read from column 0 in
                // getRoomSQL.
                M += " WHERE ((Room.compteur)=" + user.id + ");";
                TELREVEX.AjouteDebug("RoomUpdateCE:" + M);


                SqlCommand myCommand = new SqlCommand(M);

                // name is bound as it is, while null values in the other string fields are stored
                // as empty strings.
                myCommand.Parameters.Add("@name", System.Data.SqlDbType.NVarChar, 255).Value = user.name;
                myCommand.Parameters.Add("@Description", System.Data.SqlDbType.NVarChar, 4000).Value = user.description ?? "";
                myCommand.Parameters.Add("@calendarName", System.Data.SqlDbType.NVarChar, 255).Value = user.calendarName ?? "";
                myCommand.Parameters.Add("@signageName", System.Data.SqlDbType.NVarChar, 255).Value = user.signageName ?? "";
                myCommand.Parameters.Add("@calendarID", System.Data.SqlDbType.NVarChar, 255).Value = user.calendarId ?? "";
                myCommand.Parameters.Add("@user", System.Data.SqlDbType.NVarChar, 255).Value = user.user ?? "";
                myCommand.Parameters.Add("@password", System.Data.SqlDbType.NVarChar, 255).Value = user.password ?? "";
                myCommand.Parameters.Add("@logo", System.Data.SqlDbType.NVarChar, 255).Value = user.logo ?? "";
                myCommand.Parameters.Add("@Param1", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param1 ?? "";
                myCommand.Parameters.Add("@Param2", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param2 ?? "";
                myCommand.Parameters.Add("@Param3", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param3 ?? "";
                myCommand.Parameters.Add("@Param4", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param4 ?? "";
                myCommand.Parameters.Add("@Param5", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param5 ?? "";
                myCommand.Connection = myConnection;
                myCommand.ExecuteNonQuery();
                myCommand.Dispose();
                // The resources are written after the room row and on the same connection, so they
                // run only when the room UPDATE succeeded.
                ressourcesUpdateAllSQL(myConnection, user);
            }
            catch (Exception e1)
            {
                error = e1.Message;
                TELREVEX.AjouteDebug("RoomUpdateCE error:" + error);

            }


        }
    }
}
