/*
 * Stores and loads rows of the Serveurs, ScheduleLevels and ScheduleGroups tables through
 * SqlClient. Reads open a connection on myConnectionStringRead and writes one on
 * myConnectionString; the level and group list readers switch from the first to the second when
 * they must insert a default row. Every public method except ScheduleLevelsDelete1SQL catches its
 * own exceptions, copies the message into the shared error field, logs it with
 * TELREVEX.AjouteDebug and returns what it had built, so callers get an empty or partial list,
 * null or 0 instead of an exception. Level deletion is recursive: ScheduleLevelsDeleteSQL opens
 * one connection and hands it to ScheduleLevelsDelete1SQL, which walks down the level tree through
 * the level column. The methods that open their own connection also time themselves with
 * Environment.TickCount and log the duration when TELREVEX.traceDuration is set.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using System.Data.SqlServerCe;

namespace QuaviZo.sources {
    public partial class BraraLinLocalDatabase {

        #region gestion des Licences locales
        /// <summary>
        /// Loads every Serveurs row, ordered by Company. Columns are read by position 0 to 6 from
        /// SELECT *, so the table's column order must be compteur, Company, key1, key2, URL,
        /// LastConnexion, Problem for the mapping to hold. A NULL column leaves that SLicense field
        /// at its default. If an exception occurs partway through, the rows read before it are
        /// still returned.
        /// </summary>
        public List<SLicense> getSLicenseListSQL() {
            List<SLicense> mySlList = new List<SLicense>();
            SqlConnection myConnection = null;
            // Masking off the sign bit keeps the start tick non-negative even after TickCount has
            // wrapped to a negative value. For example, -2147483000 becomes 648.
            int startTime = Environment.TickCount & Int32.MaxValue;

            try {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null) {
                    myConnection.Open();

                    SqlCommand myCommand = new SqlCommand("SELECT * FROM Serveurs ORDER BY Serveurs.Company;");
                    myCommand.Connection = myConnection;

                    SqlDataReader sdr = myCommand.ExecuteReader();
                    while (sdr.Read()) {
                        SLicense sl = new SLicense();
                        // Ordinal 0 is compteur, the row key that SLicenseUpdateProfileSQL and
                        // SLicenseDeleteSQL use in their WHERE clauses.
                        if (!sdr.IsDBNull(0)) {
                            sl.compteur = sdr.GetInt32(0);
                        }
                        if (!sdr.IsDBNull(1)) {
                            sl.Company = sdr.GetString(1);
                        }
                        if (!sdr.IsDBNull(2)) {
                            sl.key1 = sdr.GetString(2);
                        }
                        if (!sdr.IsDBNull(3)) {
                            sl.key2 = sdr.GetString(3);
                        }
                        if (!sdr.IsDBNull(4)) {
                            sl.URL = sdr.GetString(4);
                        }
                        if (!sdr.IsDBNull(5)) {
                            sl.LastConnexion = sdr.GetString(5);
                        }
                        if (!sdr.IsDBNull(6)) {
                            sl.Problem = sdr.GetInt32(6);
                        }
                        mySlList.Add(sl);
                    }
                    sdr.Close();
                    sdr.Dispose();
                }
            } catch (Exception ex) {
                // Because the method returns normally, the error field and the debug log are the
                // only trace of the failure.
                error = ex.Message;
                TELREVEX.AjouteDebug("getSLicenseListCE error=" + error);
            } finally {
                // The finally block runs whether Open, the query or the mapping threw. The State
                // check skips Close when Open itself failed, and Dispose runs in every case.
                if (myConnection != null) {
                    if (myConnection.State == System.Data.ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration) {
                // Milliseconds elapsed since startTime, taken from the same masked tick value that
                // was used at the start.
                int duration = (Environment.TickCount & Int32.MaxValue) - startTime;
                TELREVEX.AjouteDebug("getScheduleLevelsList: duration of SQL: " + duration.ToString() + "ms");
            }
            return mySlList;
        }

        /// <summary>
        /// Writes Company, key1, key2, URL and Problem back to the Serveurs row whose compteur
        /// equals sl.compteur. LastConnexion is not touched. If no row has that compteur, the
        /// UPDATE changes nothing and no error is reported.
        /// </summary>
        public void SLicenseUpdateProfileSQL(SLicense sl) {
            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;

            try {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null) {
                    myConnection.Open();

                    string CommandText = "UPDATE Serveurs SET Serveurs.[Company]=@Company";
                    CommandText += ",Serveurs.[key1]=@key1";
                    CommandText += ",Serveurs.[key2]=@key2";
                    CommandText += ",Serveurs.[URL]=@URL";
                    // Problem and compteur are written into the SQL text rather than passed as
                    // parameters. Problem becomes a quoted literal, so Problem 2 gives '2'.
                    // compteur stays unquoted in the WHERE clause, so compteur 17 gives
                    // (Serveurs.compteur)=17. The four strings go through parameters.
                    CommandText += ",Serveurs.[Problem]='" + sl.Problem + "'";
                    CommandText += " WHERE ((Serveurs.compteur)=" + sl.compteur + ");";

                    SqlCommand myCommand = new SqlCommand(CommandText);

                    // A null or empty Company is stored as an empty string, not as NULL, so a
                    // later getSLicenseListSQL returns "" for it instead of leaving the field at
                    // its default.
                    if (sl.Company == null || sl.Company == "") {
                        myCommand.Parameters.Add("@Company", SqlDbType.NVarChar, 255).Value = "";
                    }
                    else {
                        // The declared size is (Length + 1) * 2. For "Acme" that is (4 + 1) * 2 =
                        // 10 characters, which is never less than the value's length, so the whole
                        // string is sent.
                        int len = sl.Company.Length; len++;
                        myCommand.Parameters.Add("@Company", SqlDbType.NVarChar, len * 2).Value = sl.Company;
                    }

                    if (sl.key1 == null || sl.key1 == "") {
                        myCommand.Parameters.Add("@key1", SqlDbType.NVarChar, 255).Value = "";
                    }
                    else {
                        int len = sl.key1.Length; len++;
                        myCommand.Parameters.Add("@key1", SqlDbType.NVarChar, len * 2).Value = sl.key1;
                    }

                    if (sl.key2 == null || sl.key2 == "") {
                        myCommand.Parameters.Add("@key2", SqlDbType.NVarChar, 255).Value = "";
                    }
                    else {
                        int len = sl.key2.Length; len++;
                        myCommand.Parameters.Add("@key2", SqlDbType.NVarChar, len * 2).Value = sl.key2;
                    }

                    if (sl.URL == null || sl.URL == "") {
                        myCommand.Parameters.Add("@URL", SqlDbType.NVarChar, 255).Value = "";
                    }
                    else {
                        int len = sl.URL.Length; len++;
                        myCommand.Parameters.Add("@URL", SqlDbType.NVarChar, len * 2).Value = sl.URL;
                    }
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
            } catch (Exception ex) {
                error = ex.Message;
                TELREVEX.AjouteDebug("SLicenseUpdateProfileCE error=" + error);
            } finally {
                if (myConnection != null) {
                    if (myConnection.State == System.Data.ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration) {
                int duration = (Environment.TickCount & Int32.MaxValue) - startTime;
                TELREVEX.AjouteDebug("ScheduleLevelsUpdate: duration of SQL: " + duration.ToString() + "ms");
            }
        }

        /// <summary>
        /// Inserts a Serveurs row holding only Company and key1 and returns the new row's identity.
        /// The other columns get whatever defaults the table defines. The method returns 0 when
        /// opening, inserting or reading the identity fails, so 0 means no usable id.
        /// </summary>
        public int SLicenseAddProfileSQL(string company, string key1) {
            SqlConnection myConnection = null;
            int index = 0;
            int startTime = Environment.TickCount & Int32.MaxValue;

            try {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null) {
                    myConnection.Open();
                    string CommandText = "INSERT INTO Serveurs([Company],[key1]) VALUES (";

                    CommandText += "@company,";
                    CommandText += "@key1);";
                    SqlCommand myCommand = new SqlCommand(CommandText);

                    // A null or empty company is stored as an empty string with size 255.
                    // Otherwise the size is (Length + 1) * 2, so a 6-character name gives 14.
                    if (company == null || company == "") {
                        myCommand.Parameters.Add("@company", SqlDbType.NVarChar, 255).Value = "";
                    }
                    else {
                        int len = company.Length; len++;
                        myCommand.Parameters.Add("@company", SqlDbType.NVarChar, len * 2).Value = company;
                    }

                    if (key1 == null || key1 == "") {
                        myCommand.Parameters.Add("@key1", SqlDbType.NVarChar, 255).Value = "";
                    }
                    else {
                        int len = key1.Length; len++;
                        myCommand.Parameters.Add("@key1", SqlDbType.NVarChar, len * 2).Value = key1;
                    }
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();

                    // Select @@Identity runs on the same open connection right after the INSERT,
                    // so it returns the last identity value generated in this session. The
                    // parameters still attached to the command are not referenced by this text.
                    CommandText = "Select @@Identity";
                    myCommand.CommandText = CommandText;
                    // @@Identity comes back as a numeric value, and Convert.ToInt32 turns it into
                    // the int id. If the conversion throws, the catch leaves index at 0.
                    index = Convert.ToInt32(myCommand.ExecuteScalar());
                    myCommand.Dispose();
                }
            } catch (Exception ex) {
                error = ex.Message;
                TELREVEX.AjouteDebug("SLicenseAddProfileCE error=" + error);
            } finally {
                if (myConnection != null) {
                    if (myConnection.State == System.Data.ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration) {
                int duration = (Environment.TickCount & Int32.MaxValue) - startTime;
                TELREVEX.AjouteDebug("ScheduleLevelsAddSubLevel: duration of SQL: " + duration.ToString() + "ms");
            }
            return index;
        }

        /// <summary>
        /// Deletes the Serveurs row whose compteur equals id; id 12 builds
        /// (((Serveurs.compteur)=12)). An id with no matching row affects nothing and is not
        /// reported.
        /// </summary>
        public void SLicenseDeleteSQL(int id) {
            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;

            try {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null) {
                    myConnection.Open();

                    SqlCommand myCommand = new SqlCommand("DELETE FROM Serveurs WHERE (((Serveurs.compteur)=" + id + "));");
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
            } catch (Exception ex) {
                error = ex.Message;
                TELREVEX.AjouteDebug("SLicenseDeleteCE error=" + error);
            } finally {
                if (myConnection != null) {
                    if (myConnection.State == System.Data.ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration) {
                int duration = (Environment.TickCount & Int32.MaxValue) - startTime;
                TELREVEX.AjouteDebug("SLicenseDelete: duration of SQL: " + duration.ToString() + "ms");
            }
        }
        #endregion

        // gestion des Schedule Levels
        #region gestion des Schedule Levels
        public List<ScheduleLevels> getScheduleLevelsListSQL(int company_ID, TELREVEXUser user) {
            // Returns the ScheduleLevels rows of one company in compteur order, filtered for the
            // given user. If the filtered list is empty, a "Master Level" row is inserted and
            // returned as the only entry.
            List<ScheduleLevels> allScheduleLevels = new List<ScheduleLevels>();
            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;

            try {

                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null) {
                    myConnection.Open();
                    // company_ID is an int, so it enters the SQL text as plain digits; company 4
                    // gives (ScheduleLevels.company_ID)=4.
                    string req = "SELECT * FROM ScheduleLevels WHERE (((ScheduleLevels.company_ID)=" + company_ID + ")) ORDER BY ScheduleLevels.compteur;";
                    SqlCommand myCommand = new SqlCommand(req);
                    myCommand.Connection = myConnection;

                    SqlDataReader sdr = myCommand.ExecuteReader();
                    while (sdr.Read()) {
                        ScheduleLevels schedulelevel = new ScheduleLevels();
                        // Columns are mapped by position 0 to 7 from SELECT *: compteur, level,
                        // name, description, company_ID, paramSL, paramSL1, masterLevel.
                        if (!sdr.IsDBNull(0)) {
                            schedulelevel.compteur = sdr.GetInt32(0);
                        }
                        if (!sdr.IsDBNull(1)) {
                            schedulelevel.level = sdr.GetInt32(1);
                        }
                        if (!sdr.IsDBNull(2)) {
                            schedulelevel.name = sdr.GetString(2);
                        }
                        if (!sdr.IsDBNull(3)) {
                            schedulelevel.description = sdr.GetString(3);
                        }
                        if (!sdr.IsDBNull(4)) {
                            schedulelevel.company_ID = sdr.GetInt32(4);
                        }
                        if (!sdr.IsDBNull(5)) {
                            schedulelevel.paramSL = sdr.GetString(5);
                        }
                        if (!sdr.IsDBNull(6)) {
                            schedulelevel.paramSL1 = sdr.GetString(6);
                        }
                        if (!sdr.IsDBNull(7)) {
                            schedulelevel.masterLevel = sdr.GetInt32(7);
                        }
                        bool add = true;
                        // A row is dropped only when all four conditions hold: it is not a top
                        // level (level != 0), a user is given, that user's headLevel is not 0, and
                        // the row's masterLevel differs from headLevel. With headLevel 5, a
                        // level-0 row is kept, level 3 with masterLevel 5 is kept, and level 3
                        // with masterLevel 8 is dropped. A null user or a headLevel of 0 keeps
                        // every row.
                        if (schedulelevel.level != 0  && user != null && user.headLevel != 0 && schedulelevel.masterLevel != user.headLevel) add = false;
                        if (add) allScheduleLevels.Add(schedulelevel);
                    }
                    sdr.Close();
                    sdr.Dispose();

                    // s'il n'y a pas de level on en crée un automatiquement
                    if (allScheduleLevels.Count == 0) {
                        // The count is taken after filtering. The read connection is closed and
                        // disposed here because the variable is about to point at a new write
                        // connection, and the finally block only sees the variable's latest value.
                        if (myConnection.State == System.Data.ConnectionState.Open) myConnection.Close();
                        myConnection.Dispose();
                        myConnection = new SqlConnection(myConnectionString);
                        if (myConnection != null) {
                            myConnection.Open();

                            req = "INSERT INTO ScheduleLevels([name],[level],[company_ID]) VALUES (";
                            req += "@name,";
                            // The default row gets level 0, which the filter above always keeps,
                            // and company_ID inline. masterLevel, description and both params are
                            // left to the table's defaults.
                            req += "'0',";
                            req += "'" + company_ID + "');";
                            myCommand = new SqlCommand(req);

                            myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = "Master Level";
                            myCommand.Connection = myConnection;
                            myCommand.ExecuteNonQuery();

                            req = "Select @@Identity";
                            myCommand.CommandText = req;

                            ScheduleLevels nsl = new ScheduleLevels();
                            // The returned object mirrors the inserted row. compteur comes from
                            // @@Identity on the same connection, and fields not set here, such as
                            // masterLevel, stay at their defaults.
                            nsl.compteur = Convert.ToInt32(myCommand.ExecuteScalar());
                            nsl.level = 0;
                            nsl.name = "Master Level";
                            nsl.description = "";
                            nsl.company_ID = company_ID;
                            allScheduleLevels.Add(nsl);
                            myCommand.Dispose();
                        }

                    }
                }
            } catch (Exception ex) {
                error = ex.Message;
                TELREVEX.AjouteDebug("getScheduleLevelsListCE error=" + error);
            } finally {
                if (myConnection != null) {
                    if (myConnection.State == System.Data.ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration) {
                int duration = (Environment.TickCount & Int32.MaxValue) - startTime;
                TELREVEX.AjouteDebug("getScheduleLevelsList: duration of SQL: " + duration.ToString() + "ms");
            }
            return allScheduleLevels;
        }

        public void ScheduleLevelsRenameSQL(int id, string name) {
            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;

            try {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null) {
                    myConnection.Open();
                    string req = "UPDATE ScheduleLevels SET ScheduleLevels.[name]=@name";
                    req += " WHERE ((ScheduleLevels.compteur)=" + id + ");";
                    TELREVEX.AjouteDebug("ScheduleLevelsRename:" + req);
                    SqlCommand myCommand = new SqlCommand(req);
                    myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = name;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
            } catch (Exception ex) {
                error = ex.Message;
                TELREVEX.AjouteDebug("ScheduleLevelsRenameCE error=" + error);
            } finally {
                if (myConnection != null) {
                    if (myConnection.State == System.Data.ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration) {
                int duration = (Environment.TickCount & Int32.MaxValue) - startTime;
                TELREVEX.AjouteDebug("ScheduleLevelsRename: duration of SQL: " + duration.ToString() + "ms");
            }
        }

        /// <summary>
        /// Rewrites name, description, paramSL, paramSL1 and masterLevel of row sl.compteur. When
        /// idUser is not 0, it then inserts a log entry on the same open connection. level and
        /// company_ID are left unchanged, so this call does not move a level to another parent or
        /// company.
        /// </summary>
        public void ScheduleLevelsUpdateSQL(ScheduleLevels sl, int idUser) {
            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;

            try {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null) {
                    myConnection.Open();

                    string req = "UPDATE ScheduleLevels SET ScheduleLevels.[name]=@name";
                    req += ",ScheduleLevels.[description]=@description";
                    req += ",ScheduleLevels.[paramSL]=@paramSL";
                    req += ",ScheduleLevels.[paramSL1]=@paramSL1";
                    // masterLevel is placed in the text as a quoted literal, so 5 gives = '5'.
                    // compteur goes unquoted into the WHERE clause.
                    req += ",ScheduleLevels.[masterLevel] = '" + sl.masterLevel + "'";
                    req += " WHERE ((ScheduleLevels.compteur)=" + sl.compteur + ");";
                    TELREVEX.AjouteDebug("ScheduleLevelsRename:" + req);
                    SqlCommand myCommand = new SqlCommand(req);
                    myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = sl.name;

                    if (sl.description == null || sl.description == "") {
                        myCommand.Parameters.Add("@description", SqlDbType.NVarChar, 255).Value = "";
                    }
                    else {
                        // The result of valideLongueur(sl.description, 255) replaces
                        // sl.description itself, so the caller's object ends up holding exactly
                        // what was sent.
                        sl.description = valideLongueur(sl.description, 255);
                        myCommand.Parameters.Add("@description", SqlDbType.NVarChar, 255).Value = sl.description;
                    }

                    if (sl.paramSL == null || sl.paramSL == "") {
                        myCommand.Parameters.Add("@paramSL", SqlDbType.NVarChar, 255).Value = "";
                    }
                    else {
                        // paramSL and paramSL1 use the same sizing as the other strings: (Length +
                        // 1) * 2, so 20 characters give 42. Null or empty values are stored as "".
                        int len = sl.paramSL.Length; len++;
                        myCommand.Parameters.Add("@paramSL", SqlDbType.NVarChar, len * 2).Value = sl.paramSL;
                    }

                    if (sl.paramSL1 == null || sl.paramSL1 == "") {
                        myCommand.Parameters.Add("@paramSL1", SqlDbType.NVarChar, 255).Value = "";
                    }
                    else {
                        int len = sl.paramSL1.Length; len++;
                        myCommand.Parameters.Add("@paramSL1", SqlDbType.NVarChar, len * 2).Value = sl.paramSL1;
                    }
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();

                    // add logs entrie
                    if (idUser != 0) {
                        // This code is reached only if the UPDATE did not throw. logsInsertSQL
                        // receives the still-open connection, so it must run before the finally
                        // block closes it. If it throws, the catch below handles it, and the
                        // UPDATE stays applied.
                        logs lg = new logs();
                        lg.dt = DateTime.Now;
                        lg.idElt = sl.compteur;
                        lg.idUser = idUser;
                        lg.type = 7;
                        logsInsertSQL(myConnection, lg);
                    }
                }
            } catch (Exception ex) {
                error = ex.Message;
                TELREVEX.AjouteDebug("ScheduleLevelsUpdateCE error=" + error);
            } finally {
                if (myConnection != null) {
                    if (myConnection.State == System.Data.ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration) {
                int duration = (Environment.TickCount & Int32.MaxValue) - startTime;
                TELREVEX.AjouteDebug("ScheduleLevelsUpdate: duration of SQL: " + duration.ToString() + "ms");
            }
        }

        /// <summary>
        /// Deletes level id and everything under it, on a connection the caller has already opened.
        /// Child levels are the rows whose level column equals id, because
        /// ScheduleLevelsAddSubLevelSQL stores the parent's compteur there. Each child is removed
        /// by a recursive call before this level's schedules and finally its own row. Nothing here
        /// catches exceptions or uses a transaction, so a failure midway leaves the deletions
        /// already done in place and passes the exception to the caller.
        /// </summary>
        public void ScheduleLevelsDelete1SQL(ref SqlConnection myConnection,int id) {
            List<int> sublevels = new List<int>();
            SqlCommand myCommand;

            string req = "SELECT * FROM ScheduleLevels WHERE ((ScheduleLevels.level)=" + id + ");";
            myCommand = new SqlCommand(req);
            myCommand.Connection = myConnection;

            // Child ids are collected into a list and the reader is closed before any recursion.
            // The recursive calls run their own commands on this same connection, and by default
            // SqlClient allows only one open reader per connection.
            SqlDataReader sdr = myCommand.ExecuteReader();
            while (sdr.Read()) {
                int sv = 0;
                if (!sdr.IsDBNull(0)) {
                    sv = sdr.GetInt32(0);
                }
                // Ordinal 0 is compteur. A NULL or 0 id is skipped, so the recursion is never
                // called with id 0.
                if (sv != 0) sublevels.Add(sv);
            }
            sdr.Close(); sdr.Dispose();

            // The walk is depth first. With levels 1 → 4 → 9, deleting 1 first clears the
            // schedules and row of 9, then those of 4, then those of 1.
            for (int i = 0; i < sublevels.Count; i++) {
                ScheduleLevelsDelete1SQL(ref myConnection, sublevels[i]);
            }

            // recupère tous les schedules appartenant au level
            List<int> schedules = new List<int>();
            // Schedules belong to a level through their SLevel column. Their ids are gathered the
            // same way, so the reader is closed before detruitScheduleSQL uses the connection.
            req = "SELECT * FROM Schedules WHERE ((Schedules.SLevel)=" + id + ");";
            myCommand = new SqlCommand(req);
            myCommand.Connection = myConnection;

            sdr = myCommand.ExecuteReader();
            while (sdr.Read()) {
                int sv = 0;
                if (!sdr.IsDBNull(0)) {
                    sv = sdr.GetInt32(0);
                }
                if (sv != 0) schedules.Add(sv);
            }
            sdr.Close(); sdr.Dispose();

            for (int i = 0; i < schedules.Count; i++) {
                detruitScheduleSQL(ref myConnection, schedules[i], 0);
            }
            // The level row itself goes last, after all its descendants and schedules are gone.
            myCommand = new SqlCommand("DELETE FROM ScheduleLevels WHERE (((ScheduleLevels.compteur)=" + id + "));");
            myCommand.Connection = myConnection;
            myCommand.ExecuteNonQuery();
            myCommand.Dispose();
        }

        /// <summary>
        /// Opens one write connection for the whole recursive delete, and this is where the
        /// recursion's exceptions are caught. A failure stops the walk partway, and the only report
        /// is the error field and the debug log.
        /// </summary>
        public void ScheduleLevelsDeleteSQL(int id) {
            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;

            try {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null) {
                    myConnection.Open();
                    ScheduleLevelsDelete1SQL(ref myConnection,id);
                }
            } catch (Exception ex) {
                error = ex.Message;
                TELREVEX.AjouteDebug("ScheduleLevelsDeleteCE error=" + error);
            } finally {
                if (myConnection != null) {
                    if (myConnection.State == System.Data.ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration) {
                int duration = (Environment.TickCount & Int32.MaxValue) - startTime;
                TELREVEX.AjouteDebug("ScheduleLevelsDelete: duration of SQL: " + duration.ToString() + "ms");
            }
        }

        public int ScheduleLevelsAddSubLevelSQL(int company_ID, int master, string name, string paramSL, int masterLevel) {
            int index = 0;
            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;

            try {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null) {
                    myConnection.Open();
                    string CommandText = "INSERT INTO ScheduleLevels([name],[level],[masterLevel],[paramSL],[company_ID]) VALUES (";
                    CommandText += "@name,";
                    CommandText += "'" + master + "',";
                    CommandText += "'" + masterLevel + "',";
                    CommandText += "@paramSL,";
                    CommandText += "'" + company_ID + "');";
                                 // The log line is built before name is defaulted. A null name
                                 // still concatenates as an empty string.
                                 TELREVEX.AjouteDebug("ScheduleLevelsAddSubLevel:" + master.ToString() + " name:" + name);
                    // A null name is stored as an empty string rather than as NULL.
                    if (name == null) name = "";
                    SqlCommand myCommand = new SqlCommand(CommandText);

                    myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = name;

                    if (paramSL == null || paramSL == "") {
                        myCommand.Parameters.Add("@paramSL", SqlDbType.NVarChar, 255).Value = "";
                    } else {
                        int len = paramSL.Length; len++;
                        myCommand.Parameters.Add("@paramSL", SqlDbType.NVarChar, len * 2).Value = paramSL;
                    }
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();

                    // The identity is read on the same connection right after the INSERT, as in
                    // SLicenseAddProfileSQL. A failure here leaves index at 0 even though the row
                    // was inserted.
                    CommandText = "Select @@Identity";
                    myCommand.CommandText = CommandText;
                    index = Convert.ToInt32(myCommand.ExecuteScalar());
                    myCommand.Dispose();
                }
            } catch (Exception ex) {
                error = ex.Message;
                TELREVEX.AjouteDebug("ScheduleLevelsAddSubLevelCE error=" + error);
            } finally {
                if (myConnection != null) {
                    if (myConnection.State == System.Data.ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration) {
                int duration = (Environment.TickCount & Int32.MaxValue) - startTime;
                TELREVEX.AjouteDebug("ScheduleLevelsAddSubLevel: duration of SQL: " + duration.ToString() + "ms");
            }
            return index;
        }
        #endregion

        // gestion des Schedule Groups
        #region gestion des Schedule Groups
        public ScheduleGroups getScheduleGroupsSQL(int ID) {
            // Returns the ScheduleGroups row whose compteur equals ID, or null when no row matches
            // or the query fails. Columns 0 to 9 are mapped by position: compteur, level, name,
            // company_ID, dirType, duration, title, description, paramSEI, condSEI.
            ScheduleGroups scheduleGroups = null;
            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;

            try {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null) {
                    myConnection.Open();
                    string req = "SELECT * FROM ScheduleGroups WHERE (((ScheduleGroups.compteur)=" + ID + ")) ORDER BY ScheduleGroups.name;";
                    SqlCommand myCommand = new SqlCommand(req);
                    myCommand.Connection = myConnection;
                    SqlDataReader sdr = myCommand.ExecuteReader();
                    // if rather than while: compteur picks out one row, so at most one object is
                    // built and any further rows are ignored.
                    if (sdr.Read()) {
                        scheduleGroups = new ScheduleGroups();
                        if (!sdr.IsDBNull(0)) {
                            scheduleGroups.compteur = sdr.GetInt32(0);
                        }
                        if (!sdr.IsDBNull(1)) {
                            scheduleGroups.level = sdr.GetInt32(1);
                        }
                        if (!sdr.IsDBNull(2)) {
                            scheduleGroups.name = sdr.GetString(2);
                        }
                        if (!sdr.IsDBNull(3)) {
                            scheduleGroups.company_ID = sdr.GetInt32(3);
                        }
                        if (!sdr.IsDBNull(4)) {
                            scheduleGroups.dirType = sdr.GetInt32(4);
                        }
                        if (!sdr.IsDBNull(5)) {
                            // _duration comes from column 5, the column that the default-row
                            // INSERT in getScheduleGroupsListSQL names Duration.
                            scheduleGroups._duration = ( sdr.GetInt32(5));
                        }
                        if (!sdr.IsDBNull(6)) {
                            scheduleGroups.title = ( sdr.GetString(6));
                        }
                        if (!sdr.IsDBNull(7)) {
                            scheduleGroups.description = ( sdr.GetString(7));
                        }
                        if (!sdr.IsDBNull(8)) {
                            scheduleGroups.paramSEI = ( sdr.GetString(8));
                        }
                        if (!sdr.IsDBNull(9)) {
                            scheduleGroups.condSEI = ( sdr.GetString(9));
                        }
                    }
                    sdr.Close();
                    sdr.Dispose();
                }
            } catch (Exception ex) {
                error = ex.Message;
                TELREVEX.AjouteDebug("getScheduleGroupsCE error=" + error);
            } finally {
                if (myConnection != null) {
                    if (myConnection.State == System.Data.ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration) {
                int duration = (Environment.TickCount & Int32.MaxValue) - startTime;
                TELREVEX.AjouteDebug("getScheduleGroupsList: duration of SQL: " + duration.ToString() + "ms");
            }
            return scheduleGroups;
        }

        public List<ScheduleGroups> getScheduleGroupsListSQL(int company_ID) {
            // Returns every ScheduleGroups row of one company, ordered by name, with the same
            // positional mapping as getScheduleGroupsSQL. Unlike the level list, no user filtering
            // is applied. When the company has no rows, a default "Groups" row is inserted and
            // returned.
            List<ScheduleGroups> allScheduleGroups = new List<ScheduleGroups>();
            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;

            try {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null) {
                    myConnection.Open();
                    string req = "SELECT * FROM ScheduleGroups WHERE (((ScheduleGroups.company_ID)=" + company_ID + ")) ORDER BY ScheduleGroups.name;";
                    SqlCommand myCommand = new SqlCommand(req);
                    myCommand.Connection = myConnection;

                    SqlDataReader sdr = myCommand.ExecuteReader();
                    while (sdr.Read()) {
                        ScheduleGroups scheduleGroups = new ScheduleGroups();
                        if (!sdr.IsDBNull(0)) {
                            scheduleGroups.compteur = sdr.GetInt32(0);
                        }
                        if (!sdr.IsDBNull(1)) {
                            scheduleGroups.level = sdr.GetInt32(1);
                        }
                        if (!sdr.IsDBNull(2)) {
                            scheduleGroups.name = sdr.GetString(2);
                        }
                        if (!sdr.IsDBNull(3)) {
                            scheduleGroups.company_ID = sdr.GetInt32(3);
                        }
                        if (!sdr.IsDBNull(4)) {
                            scheduleGroups.dirType = sdr.GetInt32(4);
                        }
                        if (!sdr.IsDBNull(5)) {
                            scheduleGroups._duration = (sdr.GetInt32(5));
                        }
                        if (!sdr.IsDBNull(6)) {
                            scheduleGroups.title = (sdr.GetString(6));
                        }
                        if (!sdr.IsDBNull(7)) {
                            scheduleGroups.description = ( sdr.GetString(7));
                        }
                        if (!sdr.IsDBNull(8)) {
                            scheduleGroups.paramSEI = ( sdr.GetString(8));
                        }
                        if (!sdr.IsDBNull(9)) {
                            scheduleGroups.condSEI = ( sdr.GetString(9));
                        }
                        allScheduleGroups.Add(scheduleGroups);
                    }
                    sdr.Close();
                    sdr.Dispose();

                    // s'il n'y a pas de groups on en crée un automatiquement
                    if (allScheduleGroups.Count == 0) {
                        // The read connection is swapped for a write connection before the INSERT,
                        // as in getScheduleLevelsListSQL. The new row has level 0, dirType 1 and
                        // Duration 0, all written inline, with company_ID as a quoted literal.
                        if (myConnection.State == System.Data.ConnectionState.Open) myConnection.Close();
                        myConnection.Dispose();
                        myConnection = new SqlConnection(myConnectionString);
                        if (myConnection != null) {
                            myConnection.Open();

                            req = "INSERT INTO ScheduleGroups([name],[level],[company_ID],[dirType],[Duration]) VALUES (";
                            req += "@name,";
                            req += "'0',";
                            req += "'" + company_ID + "',";
                            req += "'1',";
                            req += "'0');";
                            myCommand = new SqlCommand(req);

                            myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = "Groups";
                            myCommand.Connection = myConnection;
                            myCommand.ExecuteNonQuery();

                            req = "Select @@Identity";
                            myCommand.CommandText = req;

                            ScheduleGroups nsl = new ScheduleGroups();
                            // compteur comes from @@Identity on the same connection. title,
                            // description, paramSEI and condSEI are not set here and stay at their
                            // defaults in the returned object.
                            nsl.compteur = Convert.ToInt32(myCommand.ExecuteScalar());
                            nsl.level = 0;
                            nsl.name = "Groups";
                            nsl.company_ID = company_ID;
                            nsl.dirType = 1;
                            nsl._duration = 0;
                                                        allScheduleGroups.Add(nsl);
                            myCommand.Dispose();
                        }
                    }
                }
            } catch (Exception ex) {
                error = ex.Message;
                TELREVEX.AjouteDebug("getScheduleGroupsList error=" + error);
            } finally {
                if (myConnection != null) {
                    if (myConnection.State == System.Data.ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration) {
                int duration = (Environment.TickCount & Int32.MaxValue) - startTime;
                TELREVEX.AjouteDebug("getScheduleGroupsList: duration of SQL: " + duration.ToString() + "ms");
            }
            return allScheduleGroups;
        }

        /// <summary>
        /// Changes only the name of the ScheduleGroups row whose compteur equals id, with the name
        /// passed as NVarChar(50). A missing row affects nothing and is not reported.
        /// </summary>
        public void ScheduleGroupsRenameSQL(int id, string name) {
            SqlConnection myConnection = null;
            int startTime = Environment.TickCount & Int32.MaxValue;

            try {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null) {
                    myConnection.Open();
                    string req = "UPDATE ScheduleGroups SET ScheduleGroups.[name]=@name";
                    req += " WHERE ((ScheduleGroups.compteur)=" + id + ");";
                    TELREVEX.AjouteDebug("ScheduleGroupsRename:" + req);
                    SqlCommand myCommand = new SqlCommand(req);
                    myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = name;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
            } catch (Exception ex) {
                error = ex.Message;
                TELREVEX.AjouteDebug("ScheduleGroupsRename error=" + error);
            } finally {
                if (myConnection != null) {
                    if (myConnection.State == System.Data.ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration) {
                int duration = (Environment.TickCount & Int32.MaxValue) - startTime;
                TELREVEX.AjouteDebug("ScheduleGroupsRename: duration of SQL: " + duration.ToString() + "ms");
            }
        }
        #endregion

    }
}
