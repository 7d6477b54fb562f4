/*
 * Reads and writes three SQL Server tables: TORRIDORSites, the TORRIDORSiteUsers rows that link a
 * site id to a user id, and capteurs. Methods without a SqlConnection argument open their own
 * connection, using myConnectionStringRead for the three list readers and myConnectionString for
 * every write, and close it in finally. Overloads that take a SqlConnection expect it already open
 * and leave it open, so a caller can run several of them on one connection. Every method catches
 * its exceptions, stores the message in the error field and passes it to TELREVEX.AjouteDebug, so
 * failures come back as null, an empty or partial list, 0, or an unchanged table rather than as
 * exceptions. Rows are mapped to objects by column position, and several methods log their elapsed
 * milliseconds when TELREVEX.traceDuration is set.
 */
namespace QuaviZo.sources
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    public partial class BraraLinLocalDatabase
    {
        #region TORRIDORSites

        /// <summary>
        /// Loads one site by compteur on a connection the caller has already opened; the connection
        /// stays open afterwards. The result is null when no row matches or when the query throws.
        /// If several rows matched, el is replaced on each pass, so the last row read would be
        /// returned.
        /// </summary>
        public TORRIDORSite getTORRIDORSitesOnlyOneSQL(SqlConnection myConnection, int id)
        {
            // Stays null unless at least one row is read, which is how callers such as
            // getTORRIDORSites1SQL tell a missing site from a found one.
            TORRIDORSite el = null;
            try
            {
                // Columns are read by position, so the TORRIDORSites column order must stay
                // compteur, Name, Centre, Designation, Centre1, fermetures, jour, specialite,
                // horaire, telephone. If a column is added or reordered in the table, the wrong
                // fields get filled or GetString throws.
                var cmd = new SqlCommand("SELECT * FROM TORRIDORSites WHERE (((TORRIDORSites.compteur)=" + id + "));");
                cmd.Connection = myConnection;
                SqlDataReader result = cmd.ExecuteReader();
                while (result.Read())
                {
                    el = new TORRIDORSite();
                    // Every column is tested for NULL before its typed getter runs, because
                    // GetString or GetInt32 on a NULL throws; a NULL leaves the property at the
                    // value new TORRIDORSite() gave it.
                    if (!result.IsDBNull(0))
                        el.compteur = result.GetInt32(0);
                    if (!result.IsDBNull(1))
                        el.Name = result.GetString(1);
                    if (!result.IsDBNull(2))
                        el.Centre = result.GetString(2);
                    if (!result.IsDBNull(3))
                        el.Designation = result.GetString(3);
                    if (!result.IsDBNull(4))
                        el.Centre1 = result.GetString(4);
                    if (!result.IsDBNull(5))
                        el.fermetures = result.GetString(5);
                    if (!result.IsDBNull(6))
                        el.jour = result.GetString(6);
                    if (!result.IsDBNull(7))
                        el.specialite = result.GetString(7);
                    if (!result.IsDBNull(8))
                        el.horaire = result.GetString(8);
                    if (!result.IsDBNull(9))
                        el.telephone = result.GetString(9);
                }

                // Closing the reader frees the connection for the next command, which
                // getTORRIDORSites1SQL needs because it calls this method repeatedly on one
                // connection.
                result.Close();
                result.Dispose();
            }
            catch (System.Exception ex)
            {
                // The caught message ends up in the shared error field, so a later failure in any
                // method of the class overwrites it.
                error = ex.Message;
                TELREVEX.AjouteDebug("getCCFUniteNotablesSQL: error=" + error);
            }

            return el;
        }

        /// <summary>
        /// Returns the sites linked to user id. It first collects the site ids from
        /// TORRIDORSiteUsers and then loads each site on the same connection. The result is an
        /// empty list when the user has no links.
        /// </summary>
        public List<TORRIDORSite> getTORRIDORSites1SQL(int id)
        {
            var listEl = new List<TORRIDORSite>();
            SqlConnection myConnection = null;
            int time = System.Environment.TickCount;
            try
            {
                // The read connection string is used here, while the update, insert and delete
                // methods use myConnectionString.
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();

                    // Column 1 of TORRIDORSiteUsers is idSite, the same position
                    // getTORRIDORSiteUsersSQL maps to idSite. Rows whose idSite is NULL are
                    // skipped.
                    var cmd = new SqlCommand("SELECT * FROM TORRIDORSiteUsers WHERE (((TORRIDORSiteUsers.idUser)=" + id + "));");
                    cmd.Connection = myConnection;
                    var listId = new List<int>();
                    SqlDataReader result = cmd.ExecuteReader();
                    while (result.Read())
                    {
                        if (!result.IsDBNull(1))
                        {
                            var idSite = result.GetInt32(1);
                            listId.Add(idSite);
                        }
                    }

                    // This reader must be closed before the loop below. Each
                    // getTORRIDORSitesOnlyOneSQL call opens its own reader on myConnection.
                    result.Close();
                    result.Dispose();

                    if (listId.Count > 0)
                    {
                        for (var i = 0; i < listId.Count; i++)
                        {
                            // One SELECT runs per linked site, so a user with 5 link rows costs 6
                            // queries on this connection. A link whose site was deleted returns
                            // null and is skipped, so listEl can be shorter than listId; a site
                            // linked twice appears twice.
                            var el = getTORRIDORSitesOnlyOneSQL(myConnection, listId[i]);
                            if (el != null)
                                listEl.Add(el);
                        }

                    }
                }

            }
            catch (System.Exception ex)
            {
                // Because listEl is returned after a caught exception, a failure in the first
                // query gives an empty list. Failures inside getTORRIDORSitesOnlyOneSQL are caught
                // there, and the other sites are still added.
                error = ex.Message;
                TELREVEX.AjouteDebug("getTORRIDORSiteUsersSQL: error=" + error);
            }
            finally
            {
                // The connection is closed and disposed on every path, including after a caught
                // exception or when Open itself failed.
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }

            return listEl;
        }

        /// <summary>
        /// Overwrites all nine text columns of the site whose compteur equals user.compteur. When
        /// no row has that compteur, nothing changes and no error is recorded.
        /// </summary>
        public void TORRIDORSiteUpdateSQL(TORRIDORSite user)
        {
            SqlConnection myConnection = null;
            // Masking clears the sign bit so the start time is never negative even after TickCount
            // wraps; a raw value of -2147483000 becomes 648.
            int time = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // Only the column values are parameters; the row is chosen by user.compteur
                    // written straight into the WHERE text.
                    var sql = "UPDATE TORRIDORSites SET TORRIDORSites.[Name]=@Name";
                    sql = sql + ",TORRIDORSites.[Centre]=@Centre";
                    sql = sql + ",TORRIDORSites.[Designation]=@Designation";
                    sql = sql + ",TORRIDORSites.[Centre1]=@Centre1";
                    sql = sql + ",TORRIDORSites.[fermetures]=@fermetures";
                    sql = sql + ",TORRIDORSites.[jour]=@jour";
                    sql = sql + ",TORRIDORSites.[specialite]=@specialite";
                    sql = sql + ",TORRIDORSites.[horaire]=@horaire";
                    sql = sql + ",TORRIDORSites.[telephone]=@telephone";
                    sql = sql + " WHERE ((TORRIDORSites.compteur)=" + user.compteur + ");";
                    var cmd = new SqlCommand(sql);
                    // Unlike the six fields below, Name, Centre and Designation are not replaced
                    // by an empty string. With ADO.NET a null parameter Value is treated as not
                    // supplied, so the command fails, the failure is caught and logged, and the
                    // row is left unchanged.
                    cmd.Parameters.Add("@Name", SqlDbType.NVarChar, 255).Value = user.Name;
                    cmd.Parameters.Add("@Centre", SqlDbType.NVarChar, 255).Value = user.Centre;
                    cmd.Parameters.Add("@Designation", SqlDbType.NVarChar, 255).Value = user.Designation;
                    // These replacements change the caller's own TORRIDORSite object, and the
                    // columns receive an empty string rather than NULL.
                    if (user.Centre1 == null) user.Centre1 = "";
                    if (user.fermetures == null) user.fermetures = "";
                    if (user.jour == null) user.jour = "";
                    if (user.horaire == null) user.horaire = "";
                    if (user.specialite == null) user.specialite = "";
                    if (user.telephone == null) user.telephone = "";
                    cmd.Parameters.Add("@Centre1", SqlDbType.NVarChar, 255).Value = user.Centre1;
                    // fermetures and horaire are sent with a size of 4000 and the other fields
                    // with 255, and SqlParameter cuts a longer string to that size before sending
                    // it.
                    cmd.Parameters.Add("@fermetures", SqlDbType.NVarChar, 4000).Value = user.fermetures;
                    cmd.Parameters.Add("@jour", SqlDbType.NVarChar, 255).Value = user.jour;
                    cmd.Parameters.Add("@horaire", SqlDbType.NVarChar, 4000).Value = user.horaire;
                    cmd.Parameters.Add("@specialite", SqlDbType.NVarChar, 255).Value = user.specialite;
                    cmd.Parameters.Add("@telephone", SqlDbType.NVarChar, 255).Value = user.telephone;
                    cmd.Connection = myConnection;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
            }
            catch (System.Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("TORRIDORSiteUpdateSQL: error:" + error);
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
            // Both ends of the timing are masked the same way; a call starting at masked 1000 and
            // ending at 1120 logs 120 ms.
            if (TELREVEX.traceDuration)
            {
                var duration = (System.Environment.TickCount & Int32.MaxValue) - time;
                TELREVEX.AjouteDebug("TORRIDORSiteUpdateSQL: duration of SQL: " + duration + "ms");
            }
        }

        /// <summary>
        /// Removes every site without touching TORRIDORSiteUsers, so existing user links keep
        /// pointing to ids that no longer exist.
        /// </summary>
        public void TORRIDORSiteDeleteAllSQL()
        {
            SqlConnection myConnection = null;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    var cmd = new SqlCommand("DELETE FROM TORRIDORSites;");
                    cmd.Connection = myConnection;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
            }
            catch (System.Exception ex)
            {
                // After a failure the table may be untouched; callers can only learn of it through
                // the error field or the log.
                error = ex.Message;
                TELREVEX.AjouteDebug(" TORRIDORSiteDeleteAllSQL: error:" + error);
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
        }
        /// <summary>
        /// Deletes the site whose compteur equals id, or nothing when none matches.
        /// TORRIDORSiteUsers rows naming this site remain, and getTORRIDORSites1SQL then leaves the
        /// site out because its lookup returns null.
        /// </summary>
        public void TORRIDORSiteDeleteSQL(int id)
        {
            SqlConnection myConnection = null;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    var cmd = new SqlCommand("DELETE FROM TORRIDORSites WHERE (((TORRIDORSites.compteur)=" + id + "));");
                    cmd.Connection = myConnection;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
            }
            catch (System.Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug(" TORRIDORSiteDeleteSQ: error:" + error);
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

        }
        /// <summary>
        /// Inserts a new site and writes its generated key back into user.compteur, so the caller
        /// can update or link it afterwards.
        /// </summary>
        public void TORRIDORSiteAddSQL(TORRIDORSite user)
        {
            SqlConnection myConnection = null;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // An empty Name returns before anything is inserted and leaves compteur
                    // unchanged; the finally block still closes the connection opened above. A
                    // null Name is not equal to "" and passes this check.
                    if (user.Name == "")
                        return;
                    // compteur is left out of the column list; its value is read back after the
                    // insert.
                    var sql = "INSERT INTO TORRIDORSites([Name],[Centre],[Designation],[Centre1],[fermetures],[jour],[specialite],[horaire],[telephone]) VALUES (";
                    sql = sql + "@Name,";
                    sql = sql + "@Centre,";
                    sql = sql + "@Designation,";
                    sql = sql + "@Centre1,";
                    sql = sql + "@fermetures,";
                    sql = sql + "@jour,";
                    sql = sql + "@specialite,";
                    sql = sql + "@horaire,";
                    sql = sql + "@telephone);";


                    var cmd = new SqlCommand(sql);
                    // As in the update, null Name, Centre or Designation make the insert fail, and
                    // the failure is only logged, while the six fields below get "" on the
                    // caller's object.
                    cmd.Parameters.Add("@Name", SqlDbType.NVarChar, 255).Value = user.Name;
                    cmd.Parameters.Add("@Centre", SqlDbType.NVarChar, 255).Value = user.Centre;
                    cmd.Parameters.Add("@Designation", SqlDbType.NVarChar, 255).Value = user.Designation;
                    if (user.Centre1 == null) user.Centre1 = "";
                    if (user.fermetures == null) user.fermetures = "";
                    if (user.jour == null) user.jour = "";
                    if (user.horaire == null) user.horaire = "";
                    if (user.specialite == null) user.specialite = "";
                    if (user.telephone == null) user.telephone = "";
                    cmd.Parameters.Add("@Centre1", SqlDbType.NVarChar, 255).Value = user.Centre1;
                    cmd.Parameters.Add("@fermetures", SqlDbType.NVarChar, 4000).Value = user.fermetures;
                    cmd.Parameters.Add("@jour", SqlDbType.NVarChar, 255).Value = user.jour;
                    cmd.Parameters.Add("@horaire", SqlDbType.NVarChar, 4000).Value = user.horaire;
                    cmd.Parameters.Add("@specialite", SqlDbType.NVarChar, 255).Value = user.specialite;
                    cmd.Parameters.Add("@telephone", SqlDbType.NVarChar, 255).Value = user.telephone;
                    cmd.Connection = myConnection;
                    cmd.ExecuteNonQuery();
                    // Reusing the same command on the same open connection makes @@Identity report
                    // the key created by the INSERT just run in this session.
                    sql = "Select @@Identity";
                    cmd.CommandText = sql;
                    // @@Identity comes back as a decimal, so a new key of 42 arrives as 42m and is
                    // converted to the int 42.
                    user.compteur = Convert.ToInt32(cmd.ExecuteScalar());
                    cmd.Dispose();
                }
            }
            catch (System.Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug(" TORRIDORSiteAddSQL: error:" + error);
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
        }

        #endregion

        #region TORRIDORSiteUsers
        /// <summary>
        /// With id equal to 0, all link rows of idSite are returned; any other id returns the row
        /// whose compteur equals id, and idSite is ignored. For example, (7, 0) lists every link of
        /// site 7, while (7, 12) returns at most row 12.
        /// </summary>
        public List<TORRIDORSiteUser> getTORRIDORSiteUsersSQL(int idSite, int id)
        {
            var list = new List<TORRIDORSiteUser>();
            SqlConnection myConnection = null;
            int time = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    SqlCommand cmd;
                    if (id == 0)
                    {
                        cmd = new SqlCommand("SELECT * FROM TORRIDORSiteUsers WHERE (((TORRIDORSiteUsers.idSite)=" + idSite + "));");
                        cmd.Connection = myConnection;
                    }
                    else
                    {
                        cmd = new SqlCommand("SELECT * FROM TORRIDORSiteUsers WHERE (((TORRIDORSiteUsers.compteur)=" + id + "));");
                        cmd.Connection = myConnection;
                    }
                    SqlDataReader result = cmd.ExecuteReader();
                    while (result.Read())
                    {
                        // Positions 0, 1 and 2 are taken as compteur, idSite and idUser;
                        // getTORRIDORSites1SQL reads idSite from the same position 1.
                        var el = new TORRIDORSiteUser();
                        if (!result.IsDBNull(0))
                            el.compteur = result.GetInt32(0);
                        if (!result.IsDBNull(1))
                            el.idSite = result.GetInt32(1);
                        if (!result.IsDBNull(2))
                            el.idUser = result.GetInt32(2);

                        // A row is added even when all three columns are NULL, so its properties
                        // then keep the values new TORRIDORSiteUser() gave them.
                        list.Add(el);
                    }

                    result.Close();
                    result.Dispose();

                }

            }
            catch (System.Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("getTORRIDORSiteUsersSQL: error=" + error);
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
            // The timing is logged only after the connection is closed, so it includes opening and
            // closing it.
            if (TELREVEX.traceDuration)
            {
                var duration = (System.Environment.TickCount & Int32.MaxValue) - time;
                TELREVEX.AjouteDebug("getCCFUniteNotablesSQL: duration of SQL: " + duration + "ms");
            }

            return list;
        }

        /// <summary>
        /// Rewrites idSite and idUser of the link row whose compteur equals user.compteur; no row
        /// matching means no change and no error.
        /// </summary>
        public void TORRIDORSiteUserUpdateSQL(TORRIDORSiteUser user)
        {
            SqlConnection myConnection = null;
            int time = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The integers are written as quoted literals such as '5', which SQL Server
                    // converts to the numeric column type when it runs the update.
                    var sql = "UPDATE TORRIDORSiteUsers SET TORRIDORSiteUsers.[idSite]='" + user.idSite + "',TORRIDORSiteUsers.[idUser]='" + user.idUser + "'";
                    sql = sql + " WHERE ((TORRIDORSiteUsers.compteur)=" + user.compteur + ");";
                    var cmd = new SqlCommand(sql) { Connection = myConnection };
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
            }
            catch (System.Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("TORRIDORSiteUserUpdateSQL: error:" + error);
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
                var duration = (System.Environment.TickCount & Int32.MaxValue) - time;
                TELREVEX.AjouteDebug("TORRIDORSiteUserUpdateSQL: duration of SQL: " + duration + "ms");
            }
        }

        /// <summary>
        /// Removes every link row while leaving TORRIDORSites untouched, so after this
        /// getTORRIDORSites1SQL returns an empty list for any user.
        /// </summary>
        public void TORRIDORSiteUserDeleteAllSQL()
        {
            SqlConnection myConnection = null;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    var cmd = new SqlCommand("DELETE FROM TORRIDORSiteUsers;") { Connection = myConnection };
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
            }
            catch (System.Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug(" TORRIDORSiteUserDeleteAllSQL: error:" + error);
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
        }
        /// <summary>
        /// Deletes the single link row whose compteur equals id; the site and the user it pointed
        /// to are not affected.
        /// </summary>
        public void TORRIDORSiteUserDeleteSQL(int id)
        {
            SqlConnection myConnection = null;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    var cmd = new SqlCommand("DELETE FROM TORRIDORSiteUsers WHERE (((TORRIDORSiteUsers.compteur)=" + id + "));") { Connection = myConnection };
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
            }
            catch (System.Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug(" TORRIDORSiteUserDeleteSQ: error:" + error);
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

        }
        /// <summary>
        /// Inserts a link and stores its new key in user.compteur. Nothing checks for an existing
        /// pair, so adding site 3 for user 9 twice gives two rows, and getTORRIDORSites1SQL then
        /// returns site 3 twice for that user.
        /// </summary>
        public void TORRIDORSiteUserAddSQL(TORRIDORSiteUser user)
        {
            SqlConnection myConnection = null;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    var sql = "INSERT INTO TORRIDORSiteUsers([idSite],[idUser]) VALUES (";
                    sql = sql + "'" + user.idSite + "',";
                    sql = sql + "'" + user.idUser + "');";

                    var cmd = new SqlCommand(sql) { Connection = myConnection };
                    cmd.ExecuteNonQuery();
                    sql = "Select @@Identity";
                    cmd.CommandText = sql;
                    // If the insert throws, this line is never reached and user.compteur keeps its
                    // previous value.
                    user.compteur = Convert.ToInt32(cmd.ExecuteScalar());
                    cmd.Dispose();
                }
            }
            catch (System.Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug(" TORRIDORSiteUserAddSQL: error:" + error);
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
        }
        #endregion

        #region Capteurs
        /// <summary>
        /// Mode 0 selects by batID, sorted by IEEE; every other mode value selects by compteur, so
        /// mode 2 behaves like mode 1 and returns at most one sensor.
        /// </summary>
        public List<capteur> getCapteursSQL(int site, int mode)
        {
            //mode = 0 get par batid
            //mode = 1 get par compteur
            var list = new List<capteur>();
            SqlConnection myConnection = null;
            int time = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    var sql = "";
                    if (mode == 0)
                        sql = "SELECT * FROM capteurs WHERE ((capteurs.batID)=" + site + ") ORDER BY capteurs.IEEE;";
                    else
                        sql = "SELECT * FROM capteurs WHERE ((capteurs.compteur)=" + site + ");";
                    var cmd = new SqlCommand(sql) { Connection = myConnection };
                    SqlDataReader result = cmd.ExecuteReader();
                    while (result.Read())
                    {
                        // The seventeen columns are read by position; column 0 holds compteur and
                        // is stored in id, which the update and delete methods use in their WHERE
                        // clauses.
                        var el = new capteur();
                        if (!result.IsDBNull(0))
                            el.id = result.GetInt32(0);
                        if (!result.IsDBNull(1))
                            el.IEEE = result.GetString(1);
                        if (!result.IsDBNull(2))
                            el.name = result.GetString(2);
                        if (!result.IsDBNull(3))
                            el.batID = result.GetInt32(3);
                        if (!result.IsDBNull(4))
                            el.roomID = result.GetInt32(4);
                        if (!result.IsDBNull(5))
                            el.bat = result.GetInt32(5);
                        // batDate, occupancyDate and lastMessage are read with GetDateTime, so
                        // those three columns must hold date types for this mapping to work.
                        if (!result.IsDBNull(6))
                            el.batDate = result.GetDateTime(6);
                        if (!result.IsDBNull(7))
                            el.occupancy = result.GetInt32(7);
                        if (!result.IsDBNull(8))
                            el.occupancyDate = result.GetDateTime(8);
                        if (!result.IsDBNull(9))
                            el.lastMessage = result.GetDateTime(9);
                        if (!result.IsDBNull(10))
                            el.Param1 = result.GetString(10);
                        if (!result.IsDBNull(11))
                            el.Param2 = result.GetString(11);
                        if (!result.IsDBNull(12))
                            el.Param3 = result.GetString(12);
                        if (!result.IsDBNull(13))
                            el.Param4 = result.GetString(13);
                        if (!result.IsDBNull(14))
                            el.Param5 = result.GetString(14);
                        if (!result.IsDBNull(15))
                            el.Flags = result.GetInt32(15);
                        if (!result.IsDBNull(16))
                            el.ctype = result.GetInt32(16);
                        // The new capteur is added even when most columns are NULL; an exception
                        // stops reading, and the sensors already in list are still returned.
                        list.Add(el);
                    }
                    result.Close();
                    result.Dispose();
                }
            }
            catch (System.Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("getcapteursSQL: error=" + error);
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
            // The elapsed time covers opening the connection, the query and reading all rows.
            if (TELREVEX.traceDuration)
            {
                var duration = (System.Environment.TickCount & Int32.MaxValue) - time;
                TELREVEX.AjouteDebug("getcapteursSQL: duration of SQL: " + duration + "ms");
            }

            return list;
        }

        /// <summary>
        /// Runs on the caller's open connection and leaves it open. It writes IEEE, name, batID,
        /// roomID, Param1 to Param5, flags and ctype of the row whose compteur equals user.id; bat,
        /// batDate, occupancy, occupancyDate and lastMessage are not touched, and
        /// gereCapteurCommande changes some of them.
        /// </summary>
        public void capteurUpdateSQL(SqlConnection myConnection, capteur user)

        {
            try
            {
                var sql = "UPDATE capteurs SET capteurs.[IEEE]=@IEEE";
                sql = sql + ",capteurs.[name]=@name";
                // batID, roomID, Flags and ctype are written into the text as quoted literals,
                // while the string fields go through parameters.
                sql = sql + ",capteurs.[batID]='" + user.batID + "'";
                sql = sql + ",capteurs.[roomID]='" + user.roomID + "'";
                sql = sql + ",capteurs.[Param1]=@Param1";
                sql = sql + ",capteurs.[Param2]=@Param2";
                sql = sql + ",capteurs.[Param3]=@Param3";
                sql = sql + ",capteurs.[Param4]=@Param4";
                sql = sql + ",capteurs.[Param5]=@Param5";
                sql = sql + ",capteurs.[flags]='" + user.Flags + "'";
                sql = sql + ",capteurs.[ctype]='" + user.ctype + "'";
                sql = sql + " WHERE ((capteurs.compteur)=" + user.id + ");";
                // The logged text shows the @ placeholders, not the values the parameters carry.
                TELREVEX.AjouteDebug("capteurUpdateCE:" + sql);

                var cmd = new SqlCommand(sql);
                // None of these values is replaced when null, so a null IEEE, name or ParamN makes
                // the command fail, and the failure is only logged.
                cmd.Parameters.Add("@IEEE", SqlDbType.NVarChar, 255).Value = user.IEEE;
                cmd.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                cmd.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                cmd.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                cmd.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                cmd.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                cmd.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                cmd.Connection = myConnection;
                cmd.ExecuteNonQuery();
                cmd.Dispose();

            }
            catch (System.Exception ex)
            {
                // The exception stops here, so the wrapper overload that opens its own connection
                // never sees a failed update.
                error = ex.Message;
                TELREVEX.AjouteDebug("capteurUpdateCE error:" + error);
            }

        }

        /// <summary>
        /// Opens a write connection, delegates to the overload above and closes the connection.
        /// Since that overload catches its own errors, this catch only sees failures from creating
        /// or opening the connection.
        /// </summary>
        public void capteurUpdateSQL(capteur user)
        {
            SqlConnection myConnection = null;
            int time = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    capteurUpdateSQL(myConnection, user);
                }
            }
            catch (System.Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("capteurUpdateSQL: error:" + error);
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
                var duration = (System.Environment.TickCount & Int32.MaxValue) - time;
                TELREVEX.AjouteDebug("capteurUpdateSQL: duration of SQL: " + duration + "ms");
            }
        }

        /// <summary>
        /// Deletes the sensor whose compteur equals id on the caller's open connection, which stays
        /// open; no matching row deletes nothing.
        /// </summary>
        public void capteurDeleteSQL(SqlConnection myConnection, int id)
        {
            try
            {
                var cmd = new SqlCommand("DELETE FROM capteurs WHERE (((capteurs.compteur)=" + id + "));");
                cmd.Connection = myConnection;
                cmd.ExecuteNonQuery();
                cmd.Dispose();
            }
            catch (System.Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("capteurDeleteSQL: duration of SQL: " + ex.Message);
            }

        }
        /// <summary>
        /// Deletes every sensor whose batID equals id, the same set that getCapteursSQL(id, 0)
        /// returns, and leaves the caller's connection open.
        /// </summary>
        public void capteurDeleteAllSQL(SqlConnection myConnection, int id)
        {
            try
            {
                var cmd = new SqlCommand("DELETE FROM capteurs WHERE (((capteurs.batID)=" + id + "));");
                cmd.Connection = myConnection;
                cmd.ExecuteNonQuery();
                cmd.Dispose();
            }
            catch (System.Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("capteurDeleteAllSQL error:" + ex.Message);
            }

        }
        /// <summary>
        /// Returns the new sensor id, or 0 when the insert was skipped, when it failed or when the
        /// connection could not be opened; callers cannot tell these cases apart by the return
        /// value.
        /// </summary>
        public int capteurAddSQL(capteur user)
        {
            int id = 0;
            SqlConnection myConnection = null;
            int time = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    id = capteurAddSQL(myConnection, user);
                }
            }
            catch (System.Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("capteurUpdateSQL: error:" + error);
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
                var duration = (System.Environment.TickCount & Int32.MaxValue) - time;
                TELREVEX.AjouteDebug("capteurUpdateSQL: duration of SQL: " + duration + "ms");
            }

            return id;
        }

        /// <summary>
        /// Inserts on the caller's open connection and returns the generated key, which is also
        /// stored in user.id; 0 means nothing was inserted.
        /// </summary>
        public int capteurAddSQL(SqlConnection myConnection, capteur user)
        {
            //renvoie le id du nouveau capteurs

            try
            {
                // The insert is skipped only when IEEE and name are both exactly ""; a null in
                // either one does not match and the insert goes ahead.
                if (user.IEEE == "" && user.name == "")
                    return 0;
                var sql = "INSERT INTO capteurs([IEEE],[name],[batID],[roomID],[flags],[ctype],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                sql = sql + "@IEEE,";
                sql = sql + "@name,";
                // bat, batDate, occupancy, occupancyDate and lastMessage are not in the column
                // list, so the new row gets whatever the table gives those columns when they are
                // omitted.
                sql = sql + "'" + user.batID + "',";
                sql = sql + "'" + user.roomID + "',";
                sql = sql + "'" + user.Flags + "',";
                sql = sql + "'" + user.ctype + "',";
                sql = sql + "@Param1,";
                sql = sql + "@Param2,";
                sql = sql + "@Param3,";
                sql = sql + "@Param4,";
                sql = sql + "@Param5);";
                TELREVEX.AjouteDebug("capteurAddSql:" + sql);
                var cmd = new SqlCommand(sql);
                cmd.Parameters.Add("@IEEE", SqlDbType.NVarChar, 255).Value = user.IEEE;
                cmd.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                cmd.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                cmd.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                cmd.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                cmd.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                cmd.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                cmd.Connection = myConnection;
                cmd.ExecuteNonQuery();
                sql = "Select @@Identity";
                cmd.CommandText = sql;
                // Writing the key into user.id as well lets the caller pass the same object
                // straight to capteurUpdateSQL later.
                user.id = Convert.ToInt32(cmd.ExecuteScalar());
                cmd.Dispose();
                return user.id;

            }
            catch (System.Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("capteurAddSql: error:" + error);
            }

            // Reached only after a caught exception, since both successful paths return earlier.
            return 0;
        }

        /// <summary>
        /// numCom picks what is written on sensor idCapteur. 1 sets ctype to numParam; 2 sets bat
        /// to numParam and batDate to dt; 3 sets occupancy to numParam and both occupancyDate and
        /// batDate to dt; 4 sets Param1 to the Param1 argument. Any other numCom opens and closes
        /// the connection and writes nothing.
        /// </summary>
        public void gereCapteurCommande(int idCapteur, int numCom, int numParam, DateTime dt, string Param1)
        {
            SqlConnection myConnection = null;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string sql;
                    switch (numCom)
                    {
                        case 1: //type
                            sql = "UPDATE capteurs SET ";
                            // Only numParam and idCapteur are used in this case; dt and Param1 are
                            // ignored.
                            sql = sql + "capteurs.[ctype]='" + numParam + "'";
                            sql = sql + " WHERE ((capteurs.compteur)=" + idCapteur + ");";
                            var cmd1 = new SqlCommand(sql) { Connection = myConnection };
                            cmd1.ExecuteNonQuery();
                            cmd1.Dispose();
                            break;
                        case 2: //bat
                            sql = "UPDATE capteurs SET ";
                            sql = sql + "capteurs.[bat]='" + numParam + "'";
                            sql = sql + ",capteurs.[batDate]=@batDate";
                            sql = sql + " WHERE ((capteurs.compteur)=" + idCapteur + ");";
                            var cmd2 = new SqlCommand(sql);
                            // dt is sent as a DateTime parameter, while numParam is written into
                            // the text as a quoted literal.
                            cmd2.Parameters.Add("@batDate", SqlDbType.DateTime).Value = dt;
                            cmd2.Connection = myConnection;
                            cmd2.ExecuteNonQuery();
                            cmd2.Dispose();
                            break;
                        case 3: //occupancy
                            sql = "UPDATE capteurs SET ";
                            sql = sql + "capteurs.[occupancy]='" + numParam + "'";
                            sql = sql + ",capteurs.[occupancyDate]=@occupancyDate";
                            // An occupancy report refreshes batDate as well, so with dt as T both
                            // occupancyDate and batDate become T, and batDate shows the latest of
                            // the battery or occupancy messages.
                            sql = sql + ",capteurs.[batDate]=@batDate";
                            sql = sql + " WHERE ((capteurs.compteur)=" + idCapteur + ");";
                            var cmd = new SqlCommand(sql);
                            cmd.Parameters.Add("@occupancyDate", SqlDbType.DateTime).Value = dt;
                            cmd.Parameters.Add("@batDate", SqlDbType.DateTime).Value = dt;
                            cmd.Connection = myConnection;
                            cmd.ExecuteNonQuery();
                            cmd.Dispose();
                            // Only the occupancy case is written to the debug log; the other cases
                            // log nothing on success.
                            TELREVEX.AjouteDebug("gereCapteurCommande: id=" + idCapteur + " occupancy=" + numParam);
                            break;
                        case 4://Parametres
                            sql = "UPDATE capteurs SET ";
                            sql = sql + "capteurs.[Param1]=@param1";
                            sql = sql + " WHERE ((capteurs.compteur)=" + idCapteur + ");";
                            var cmd4 = new SqlCommand(sql);
                            // A null Param1 here makes the update fail, and the failure is only
                            // caught and logged; numParam and dt are ignored in this case.
                            cmd4.Parameters.Add("@param1", SqlDbType.NVarChar, 4000).Value = Param1;
                            cmd4.Connection = myConnection;
                            cmd4.ExecuteNonQuery();
                            cmd4.Dispose();
                            break;
                    }



                }
            }
            catch (System.Exception ex)
            {
                // Any failure, including a failed Open, ends up in the error field, and the caller
                // gets no other signal.
                error = ex.Message;
                TELREVEX.AjouteDebug("gereCapteurCommande: error:" + error);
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

        }
        #endregion

    }
}
