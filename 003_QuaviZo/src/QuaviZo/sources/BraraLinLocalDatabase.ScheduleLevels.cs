/*
 * Stores and reads user profiles, server license records (SLicense rows in the Serveurs table),
 * schedule levels and schedule groups. Each public method first branches on TELREVEX.typeDB: the
 * values 1 and 2 hand off to CE and SQL variants, and any other value runs OLE DB code inline.
 * That OLE DB code opens a new connection from myConnectionString on every call and runs its
 * statements. It catches any exception, writes the message to the shared error field instead of
 * rethrowing, and closes and disposes the connection in finally. When TELREVEX.traceDuration is
 * set, the elapsed milliseconds go to TELREVEX.AjouteDebug; inserts read the new key back with
 * Select @@Identity on the same connection.
 */
namespace QuaviZo.sources
{
    using System.Collections.Generic;
    using System.Data;
    using System.Data.OleDb;
    using System;
    using System.Data.SqlServerCe;
    using System.Data.SqlClient;

    public partial class BraraLinLocalDatabase
    {
        /// <summary>
        /// Inserts a userProfiles row holding profile and profileName and returns the new row's
        /// key. On the OLE DB path, any failure leaves the message in error and returns 0.
        /// </summary>
        public int TELREVEXUserProfilePersonaliseAddProfile(string profile, string profileName)
        {
            // typeDB picks the backend: 1 calls the CE variant, 2 calls the SQL variant, and every
            // other value falls through to the inline OLE DB code in default.
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return TELREVEXUserProfilePersonaliseAddProfileCE(profile, profileName);
                case 2:
                    return TELREVEXUserProfilePersonaliseAddProfileSQL(profile, profileName);
                default:
                    int ret = 0;
                    OleDbConnection objConn = null;
                    // Masking with Int32.MaxValue clears the sign bit, so the start tick is
                    // non-negative even after Environment.TickCount has wrapped into negative
                    // values. The same mask is applied at the end before subtracting.
                    int timer = Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        objConn = new OleDbConnection(myConnectionString);
                        if (objConn != null)
                        {
                            //ouvre la connection
                            objConn.Open();
                            //Ajoute le profil en cours
                            string sql;
                            // OLE DB uses positional ? placeholders, so parameters bind in the
                            // order they are added, not by their @ names. profile must be added
                            // before profileName.
                            sql = "INSERT INTO userProfiles([profile],[profileName]) VALUES (";
                            sql += "?,";
                            sql += "?);";
                            OleDbCommand cmd = new OleDbCommand(sql);
                            // Null and empty are treated alike: both store an empty string, with
                            // the parameter size fixed at 255.
                            if ((profile == null) || (profile == ""))
                                cmd.Parameters.Add("@profile", OleDbType.Char, 255).Value = "";
                            else
                            {
                                // The parameter size is (length + 1) * 2. For example, a
                                // 10-character profile gives s = 11 and a declared size of 22.
                                int s = profile.Length;
                                s++;
                                cmd.Parameters.Add("@profile", OleDbType.Char, s * 2).Value = profile;
                            }
                            if ((profileName == null) || (profileName == ""))
                                cmd.Parameters.Add("@profileName", OleDbType.Char, 255).Value = "";
                            else
                            {
                                int s = profileName.Length;
                                s++;
                                cmd.Parameters.Add("@profileName", OleDbType.Char, s * 2).Value = profileName;
                            }
                            cmd.Connection = objConn;
                            // The INSERT must run before the identity query because @@Identity
                            // reports the last value generated on this connection.
                            cmd.ExecuteNonQuery();
                            //Retourne l'identificateur unique du nouveau profil
                            sql = "Select @@Identity";
                            // The command and connection are reused so that Select @@Identity runs
                            // on the same open connection straight after the INSERT. A new
                            // connection would not see that identity.
                            cmd.CommandText = sql;
                            // The cast unboxes the scalar as Int32, and any other type throws
                            // InvalidCastException. The catch then leaves ret at 0, even though
                            // the row was already inserted.
                            ret = (int)cmd.ExecuteScalar();
                            cmd.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception is swallowed. Only the message survives in error, and
                        // execution continues to the trace and the return of ret.
                        error = ex.Message;
                    }
                    finally
                    {
                        // The finally block runs on success and on failure. Close is called only
                        // when the connection reached the Open state, since Open itself may have
                        // thrown; Dispose follows either way.
                        if (objConn != null)
                        {
                            if (objConn.State == ConnectionState.Open)
                                objConn.Close();
                            objConn.Dispose();
                        }
                    }
                    // The line is written under the label ScheduleLevelsAddSubLevel, the same text
                    // that SLicenseAddProfile and ScheduleLevelsAddSubLevel write.
                    if (TELREVEX.traceDuration)
                    {
                        // The elapsed time is the difference of the two masked tick counts. For
                        // example, a start of 1000 and an end of 1045 gives 45 ms.
                        int duration = (Environment.TickCount & Int32.MaxValue) - timer;
                        TELREVEX.AjouteDebug("ScheduleLevelsAddSubLevel: duration of SQL: " + duration + "ms");
                    }
                    return ret;
            }
        }

        /// <summary>
        /// Deletes the userProfiles row whose compteur equals id. When no row matches, nothing is
        /// removed and no error is recorded.
        /// </summary>
        public void TELREVEXUserProfilePersonaliseDelete(int id)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    TELREVEXUserProfilePersonaliseDeleteCE(id);
                    break;
                case 2:
                    TELREVEXUserProfilePersonaliseDeleteSQL(id);
                    break;
                default:
                    OleDbConnection objConn = null;
                    int timer = Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        objConn = new OleDbConnection(myConnectionString);
                        if (objConn != null)
                        {
                            //ouvre la connection
                            objConn.Open();
                            //Supprime le profil concerné
                            string sql;
                            // id is an int, so the concatenation writes plain digits. For example,
                            // id 7 gives WHERE (((userProfiles.compteur)=7));. DELETE * is
                            // Access/Jet SQL syntax that the OLE DB path relies on.
                            sql = "DELETE * FROM userProfiles WHERE (((userProfiles.compteur)=" + id + "));";
                            OleDbCommand cmd = new OleDbCommand(sql);
                            cmd.Connection = objConn;
                            cmd.ExecuteNonQuery();
                            cmd.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        error = ex.Message;
                    }
                    finally
                    {
                        if (objConn != null)
                        {
                            if (objConn.State == ConnectionState.Open)
                                objConn.Close();
                            objConn.Dispose();
                        }
                    }
                    if (TELREVEX.traceDuration)
                    {
                        int duration = (Environment.TickCount & Int32.MaxValue) - timer;
                        // The elapsed time is logged only when traceDuration is set. This happens
                        // whether or not the delete succeeded.
                        TELREVEX.AjouteDebug("TELREVEXUserProfilePersonaliseDelete: duration of SQL: " + duration + "ms");
                    }
                    break;
            }
        }

        /// <summary>
        /// Reads every Serveurs row, ordered by Company, into a list of SLicense objects. If an
        /// exception occurs partway, the rows already added are still returned, so the list may be
        /// partial or empty.
        /// </summary>
        public List<SLicense> getSLicenseList()
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return getSLicenseListCE();
                case 2:
                    return getSLicenseListSQL();
                default:
                    List<SLicense> l = new List<SLicense>();
                    OleDbConnection objConn = null;
                    int timer = Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        objConn = new OleDbConnection(myConnectionString);
                        if (objConn != null)
                        {
                            //ouvre la connection
                            objConn.Open();
                            //recupere les Application servers
                            string sql;
                            // SELECT * combined with reads by position ties this code to the
                            // column order: 0 compteur, 1 Company, 2 key1, 3 key2, 4 URL, 5
                            // LastConnexion, 6 Problem.
                            sql = "SELECT * FROM Serveurs ORDER BY Serveurs.Company;";
                            OleDbCommand cmd = new OleDbCommand(sql);
                            cmd.Connection = objConn;
                            OleDbDataReader dr = cmd.ExecuteReader();
                            while (dr.Read())
                            {
                                SLicense p = new SLicense();
                                // Each column is read only when it is not DBNull. A null column
                                // therefore leaves that SLicense field as new SLicense() set it.
                                if (!dr.IsDBNull(0))
                                    p.compteur = dr.GetInt32(0);
                                if (!dr.IsDBNull(1))
                                    p.Company = dr.GetString(1);
                                if (!dr.IsDBNull(2))
                                    p.key1 = dr.GetString(2);
                                if (!dr.IsDBNull(3))
                                    p.key2 = dr.GetString(3);
                                if (!dr.IsDBNull(4))
                                    p.URL = dr.GetString(4);
                                // LastConnexion is read with GetString, so the column must hold
                                // text. A typed getter on a column of another type throws, which
                                // ends the loop with only the earlier rows in l.
                                if (!dr.IsDBNull(5))
                                    p.LastConnexion = dr.GetString(5);
                                if (!dr.IsDBNull(6))
                                    p.Problem = dr.GetInt32(6);
                                l.Add(p);
                            }
                            // The reader is closed here only when the loop completes. On the
                            // exception path, only the connection is closed, in finally.
                            dr.Close();
                            dr.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The read methods also send the error message to the debug log; the write
                        // methods in this class only store it in error.
                        error = ex.Message;
                        TELREVEX.AjouteDebug(error);
                    }
                    finally
                    {
                        if (objConn != null)
                        {
                            if (objConn.State == ConnectionState.Open)
                                objConn.Close();
                            objConn.Dispose();
                        }
                    }
                    if (TELREVEX.traceDuration)
                    {
                        int duration = (Environment.TickCount & Int32.MaxValue) - timer;
                        TELREVEX.AjouteDebug("getScheduleLevelsList: duration of SQL: " + duration + "ms");
                    }
                    return l;
            }
        }

        /// <summary>
        /// Overwrites Company, key1, key2, URL and Problem of the Serveurs row whose compteur
        /// equals sl.compteur. LastConnexion is not part of the update.
        /// </summary>
        public void SLicenseUpdateProfile(SLicense sl)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    SLicenseUpdateProfileCE(sl);
                    break;
                case 2:
                    SLicenseUpdateProfileSQL(sl);
                    break;
                default:
                    OleDbConnection objConn = null;
                    int timer = Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        objConn = new OleDbConnection(myConnectionString);
                        if (objConn != null)
                        {
                            //ouvre la connection
                            objConn.Open();

                            string sql;

                            // Problem and compteur are concatenated into the text, Problem as a
                            // quoted literal; for example, Problem 3 gives [Problem]='3'. The four
                            // strings bind to the ? markers in the order Company, key1, key2, URL,
                            // and a different order would write values into the wrong columns.
                            sql = "UPDATE Serveurs SET Serveurs.[Company]=?,Serveurs.[key1]=?,Serveurs.[key2]=?,Serveurs.[URL]=?,Serveurs.[Problem]='" + sl.Problem + "'";
                            sql += " WHERE ((Serveurs.compteur)=" + sl.compteur + ");";
                            OleDbCommand cmd = new OleDbCommand(sql);
                            // Null and empty are both stored as an empty string, so this update
                            // never writes NULL to these four columns.
                            if ((sl.Company == null) || (sl.Company == ""))
                            {
                                cmd.Parameters.Add("@Company", OleDbType.Char, 255).Value = "";
                            }
                            else
                            {
                                // For example, a 4-character Company gives s = 5 and a parameter
                                // size of 10.
                                int s = sl.Company.Length;
                                s++;
                                cmd.Parameters.Add("@Company", OleDbType.Char, s * 2).Value = sl.Company;
                            }
                            if ((sl.key1 == null) || (sl.key1 == ""))
                                cmd.Parameters.Add("@key1", OleDbType.Char, 255).Value = "";
                            else
                            {
                                int s = sl.key1.Length;
                                s++;
                                cmd.Parameters.Add("@key1", OleDbType.Char, s * 2).Value = sl.key1;
                            }
                            if ((sl.key2 == null) || (sl.key2 == ""))
                                cmd.Parameters.Add("@key2", OleDbType.Char, 255).Value = "";
                            else
                            {
                                int s = sl.key2.Length;
                                s++;
                                cmd.Parameters.Add("@key2", OleDbType.Char, s * 2).Value = sl.key2;
                            }
                            if ((sl.URL == null) || (sl.URL == ""))
                                cmd.Parameters.Add("@URL", OleDbType.Char, 255).Value = "";
                            else
                            {
                                int s = sl.URL.Length;
                                s++;
                                cmd.Parameters.Add("@URL", OleDbType.Char, s * 2).Value = sl.URL;
                            }
                            cmd.Connection = objConn;
                            // When sl.compteur matches no row, the update affects nothing and
                            // raises no error.
                            cmd.ExecuteNonQuery();
                            cmd.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        error = ex.Message;
                    }
                    finally
                    {
                        if (objConn != null)
                        {
                            if (objConn.State == ConnectionState.Open)
                                objConn.Close();
                            objConn.Dispose();
                        }
                    }
                    if (TELREVEX.traceDuration)
                    {
                        int duration = (Environment.TickCount & Int32.MaxValue) - timer;
                        TELREVEX.AjouteDebug("ScheduleLevelsUpdate: duration of SQL: " + duration + "ms");
                    }
                    break;
            }
        }

        /// <summary>
        /// Inserts a Serveurs row with only Company and key1 filled in and returns its new
        /// compteur. On the OLE DB path, any failure returns 0.
        /// </summary>
        public int SLicenseAddProfile(string company, string key1)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return SLicenseAddProfileCE(company, key1);
                case 2:
                    return SLicenseAddProfileSQL(company, key1);
                default:
                    int ret = 0;
                    OleDbConnection objConn = null;
                    int timer = Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        objConn = new OleDbConnection(myConnectionString);
                        if (objConn != null)
                        {
                            //ouvre la connection
                            objConn.Open();
                            //Ajoute le profil en cours
                            string sql;
                            // The two placeholders bind positionally, company first and key1
                            // second, matching the column list.
                            sql = "INSERT INTO Serveurs([Company],[key1]) VALUES (";
                            sql += "?,";
                            sql += "?);";
                            OleDbCommand cmd = new OleDbCommand(sql);
                            // A null or empty company is stored as an empty string with size 255.
                            // A non-empty one gets size (length + 1) * 2.
                            if ((company == null) || (company == ""))
                                cmd.Parameters.Add("@company", OleDbType.Char, 255).Value = "";
                            else
                            {
                                int s = company.Length;
                                s++;
                                cmd.Parameters.Add("@company", OleDbType.Char, s * 2).Value = company;
                            }
                            if ((key1 == null) || (key1 == ""))
                                cmd.Parameters.Add("@key1", OleDbType.Char, 255).Value = "";
                            else
                            {
                                int s = key1.Length;
                                s++;
                                cmd.Parameters.Add("@key1", OleDbType.Char, s * 2).Value = key1;
                            }
                            cmd.Connection = objConn;
                            cmd.ExecuteNonQuery();
                            //Retourne l'identificateur unique du nouveau profil
                            sql = "Select @@Identity";
                            // The identity query runs on the same connection straight after the
                            // INSERT so that it returns the new row's compteur.
                            cmd.CommandText = sql;
                            // If the cast fails, or the INSERT throws, the catch leaves ret at 0.
                            // Callers therefore cannot tell a failure from a key of 0 without
                            // checking error.
                            ret = (int)cmd.ExecuteScalar();
                            cmd.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        error = ex.Message;
                    }
                    finally
                    {
                        if (objConn != null)
                        {
                            if (objConn.State == ConnectionState.Open)
                                objConn.Close();
                            objConn.Dispose();
                        }
                    }
                    if (TELREVEX.traceDuration)
                    {
                        int duration = (Environment.TickCount & Int32.MaxValue) - timer;
                        TELREVEX.AjouteDebug("ScheduleLevelsAddSubLevel: duration of SQL: " + duration + "ms");
                    }
                    return ret;
            }
        }

        /// <summary>
        /// Deletes the Serveurs row whose compteur equals id. As with the other deletes, a missing
        /// row is not reported.
        /// </summary>
        public void SLicenseDelete(int id)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    SLicenseDeleteCE(id);
                    break;
                case 2:
                    SLicenseDeleteSQL(id);
                    break;
                default:
                    OleDbConnection objConn = null;
                    int timer = Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        objConn = new OleDbConnection(myConnectionString);
                        if (objConn != null)
                        {
                            //ouvre la connection
                            objConn.Open();
                            //Supprime le profil concerné
                            string sql;
                            // Only the Serveurs row is removed; no other table is touched. For
                            // example, id 4 gives WHERE (((Serveurs.compteur)=4));.
                            sql = "DELETE * FROM Serveurs WHERE (((Serveurs.compteur)=" + id + "));";
                            OleDbCommand cmd = new OleDbCommand(sql);
                            cmd.Connection = objConn;
                            cmd.ExecuteNonQuery();
                            cmd.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        error = ex.Message;
                    }
                    finally
                    {
                        if (objConn != null)
                        {
                            if (objConn.State == ConnectionState.Open)
                                objConn.Close();
                            objConn.Dispose();
                        }
                    }
                    if (TELREVEX.traceDuration)
                    {
                        int duration = (Environment.TickCount & Int32.MaxValue) - timer;
                        TELREVEX.AjouteDebug("SLicenseDelete: duration of SQL: " + duration + "ms");
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the schedule levels of company_ID, ordered by compteur. If the company has none,
        /// a Master Level row is first inserted and returned, so the list comes back empty only if
        /// an exception occurs first.
        /// </summary>
        public List<ScheduleLevels> getScheduleLevelsList(int company_ID, TELREVEXUser user)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return getScheduleLevelsListCE(company_ID, user);
                case 2:
                    return getScheduleLevelsListSQL(company_ID, user);
                default:
                    List<ScheduleLevels> l = new List<ScheduleLevels>();
                    OleDbConnection objConn = null;
                    int timer = Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        objConn = new OleDbConnection(myConnectionString);
                        if (objConn != null)
                        {
                            //ouvre la connection
                            objConn.Open();
                            //recupere les scheduleLevels
                            string sql;
                            // company_ID is concatenated as digits. The reads below assume column
                            // positions 0 compteur, 1 level, 2 name, 3 description, 4 company_ID,
                            // 5 paramSL, 6 paramSL1, 7 masterLevel.
                            sql = "SELECT * FROM ScheduleLevels WHERE (((ScheduleLevels.company_ID)=" + company_ID + ")) ORDER BY ScheduleLevels.compteur;";
                            OleDbCommand cmd = new OleDbCommand(sql);
                            cmd.Connection = objConn;
                            OleDbDataReader dr = cmd.ExecuteReader();
                            while (dr.Read())
                            {
                                ScheduleLevels p = new ScheduleLevels();
                                if (!dr.IsDBNull(0))
                                    p.compteur = dr.GetInt32(0);
                                // level holds the parent level's compteur.
                                // ScheduleLevelsAddSubLevel writes its master argument into this
                                // column, and ScheduleLevelsDelete1 finds children by matching it.
                                if (!dr.IsDBNull(1))
                                    p.level = dr.GetInt32(1);
                                if (!dr.IsDBNull(2))
                                    p.name = dr.GetString(2);
                                if (!dr.IsDBNull(3))
                                    p.description = dr.GetString(3);
                                if (!dr.IsDBNull(4))
                                    p.company_ID = dr.GetInt32(4);
                                if (!dr.IsDBNull(5))
                                    p.paramSL = dr.GetString(5);
                                if (!dr.IsDBNull(6))
                                    p.paramSL1 = dr.GetString(6);
                                if (!dr.IsDBNull(7))
                                    p.masterLevel = dr.GetInt32(7);

                                l.Add(p);
                            }
                            dr.Close();
                            dr.Dispose();
                            // An empty result means the company has no levels yet. A root row is
                            // inserted with level 0 and the name Master Level, using the
                            // connection that is still open.
                            if (l.Count == 0)
                            {
                                //Creation du Niveau Master
                                sql = "INSERT INTO ScheduleLevels([name],[level],[company_ID]) VALUES (";
                                sql += "?,";
                                // level and company_ID are written as quoted literals, while name
                                // binds to the single ? placeholder. For example, company_ID 12
                                // gives VALUES (?,'0','12');.
                                sql += "'0',";
                                sql += "'" + company_ID + "');";
                                cmd = new OleDbCommand(sql);
                                // The name parameter uses size 50, the same fixed size used for
                                // name in the rename, update and add-sublevel methods.
                                cmd.Parameters.Add("@name", OleDbType.Char, 50).Value = "Master Level";
                                cmd.Connection = objConn;
                                cmd.ExecuteNonQuery();
                                //on recupere l'identificateur unique                   
                                sql = "Select @@Identity";
                                // The identity query must follow the INSERT on this same
                                // connection to return the root's compteur.
                                cmd.CommandText = sql;
                                // The returned object is built in memory from the inserted values
                                // rather than re-read. paramSL, paramSL1 and masterLevel keep
                                // whatever new ScheduleLevels() gives them.
                                ScheduleLevels p = new ScheduleLevels();
                                p.compteur = (int)cmd.ExecuteScalar();
                                p.level = 0;
                                p.name = "Master Level";
                                p.description = "";
                                p.company_ID = company_ID;
                                l.Add(p);
                                cmd.Dispose();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // If the insert or the identity read fails, the list stays empty and the
                        // message is both stored and logged.
                        error = ex.Message;
                        TELREVEX.AjouteDebug(error);
                    }
                    finally
                    {
                        if (objConn != null)
                        {
                            if (objConn.State == ConnectionState.Open)
                                objConn.Close();
                            objConn.Dispose();
                        }
                    }
                    if (TELREVEX.traceDuration)
                    {
                        int duration = (Environment.TickCount & Int32.MaxValue) - timer;
                        TELREVEX.AjouteDebug("getScheduleLevelsList: duration of SQL: " + duration + "ms");
                    }
                    return l;
            }
        }

        /// <summary>
        /// Changes only the name column of the level whose compteur equals id. Parent link,
        /// description and parameters are left unchanged.
        /// </summary>
        public void ScheduleLevelsRename(int id, string name)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    ScheduleLevelsRenameCE(id, name);
                    break;
                case 2:
                    ScheduleLevelsRenameSQL(id, name);
                    break;
                default:
                    OleDbConnection objConn = null;
                    int timer = Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        objConn = new OleDbConnection(myConnectionString);
                        if (objConn != null)
                        {
                            //ouvre la connection
                            objConn.Open();

                            string sql;

                            sql = "UPDATE ScheduleLevels SET ScheduleLevels.[name]=?";
                            // id is concatenated as digits. For example, id 9 gives WHERE
                            // ((ScheduleLevels.compteur)=9);.
                            sql += " WHERE ((ScheduleLevels.compteur)=" + id + ");";
                            // The logged text shows the ? placeholder, not the bound name, because
                            // parameters are not substituted into the string.
                            TELREVEX.AjouteDebug("ScheduleLevelsRename:" + sql);
                            OleDbCommand cmd = new OleDbCommand(sql);
                            // Unlike ScheduleLevelsAddSubLevel, this method does not change a null
                            // name into an empty string before binding.
                            cmd.Parameters.Add("@name", OleDbType.Char, 50).Value = name;
                            cmd.Connection = objConn;
                            cmd.ExecuteNonQuery();
                            cmd.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        error = ex.Message;
                    }
                    finally
                    {
                        if (objConn != null)
                        {
                            if (objConn.State == ConnectionState.Open)
                                objConn.Close();
                            objConn.Dispose();
                        }
                    }
                    if (TELREVEX.traceDuration)
                    {
                        int duration = (Environment.TickCount & Int32.MaxValue) - timer;
                        TELREVEX.AjouteDebug("ScheduleLevelsRename: duration of SQL: " + duration + "ms");
                    }
                    break;
            }
        }

        /// <summary>
        /// Writes name, description, paramSL, paramSL1 and masterLevel of the level whose compteur
        /// equals sl.compteur. level and company_ID are not in the SET list, so this call cannot
        /// move a level to another parent or company. idUser reaches only the SQL variant; the CE
        /// variant receives sl alone.
        /// </summary>
        public void ScheduleLevelsUpdate(ScheduleLevels sl, int idUser)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    ScheduleLevelsUpdateCE(sl);
                    break;
                case 2:
                    ScheduleLevelsUpdateSQL(sl, idUser);
                    break;
                default:
                    OleDbConnection objConn = null;
                    int timer = Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        objConn = new OleDbConnection(myConnectionString);
                        if (objConn != null)
                        {
                            //ouvre la connection
                            objConn.Open();

                            string sql;

                            // masterLevel is inlined as a quoted literal; for example, 4 gives
                            // [masterLevel] = '4'. The four ? markers bind in the order name,
                            // description, paramSL, paramSL1, so the Parameters.Add calls below
                            // must stay in that order.
                            sql = "UPDATE ScheduleLevels SET ScheduleLevels.[name]=?,ScheduleLevels.[description]=?,ScheduleLevels.[paramSL]=?,ScheduleLevels.[paramSL1]=?,ScheduleLevels.[masterLevel] = '" + sl.masterLevel + "'";
                            sql += " WHERE ((ScheduleLevels.compteur)=" + sl.compteur + ");";
                            // This statement is logged under the ScheduleLevelsRename label before
                            // execution, with the placeholders unsubstituted.
                            TELREVEX.AjouteDebug("ScheduleLevelsRename:" + sql);
                            OleDbCommand cmd = new OleDbCommand(sql);
                            // name is bound as it stands, with size 50 and no null or empty check.
                            cmd.Parameters.Add("@name", OleDbType.Char, 50).Value = sl.name;
                            if ((sl.description == null) || (sl.description == ""))
                                cmd.Parameters.Add("@description", OleDbType.Char, 255).Value = "";
                            else
                            {
                                // The description is passed through valideLongueur with 255, the
                                // same size declared for the parameter. The result replaces
                                // sl.description before binding.
                                sl.description = valideLongueur(sl.description, 255);
                                cmd.Parameters.Add("@description", OleDbType.Char, 255).Value = sl.description;
                            }
                            if ((sl.paramSL == null) || (sl.paramSL == ""))
                            {
                                cmd.Parameters.Add("@paramSL", OleDbType.Char, 255).Value = "";
                            }
                            else
                            {
                                // For example, a 100-character paramSL gives s = 101 and a
                                // parameter size of 202.
                                int s = sl.paramSL.Length;
                                s++;
                                cmd.Parameters.Add("@paramSL", OleDbType.Char, s * 2).Value = sl.paramSL;
                            }
                            if ((sl.paramSL1 == null) || (sl.paramSL1 == ""))
                                cmd.Parameters.Add("@paramSL1", OleDbType.Char, 255).Value = "";
                            else
                            {
                                int s = sl.paramSL1.Length;
                                s++;
                                cmd.Parameters.Add("@paramSL1", OleDbType.Char, s * 2).Value = sl.paramSL1;
                            }
                            // If sl.compteur matches no row, the update changes nothing and
                            // records no error.
                            cmd.Connection = objConn;
                            cmd.ExecuteNonQuery();
                            cmd.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        error = ex.Message;
                    }
                    finally
                    {
                        if (objConn != null)
                        {
                            if (objConn.State == ConnectionState.Open)
                                objConn.Close();
                            objConn.Dispose();
                        }
                    }
                    if (TELREVEX.traceDuration)
                    {
                        int duration = (Environment.TickCount & Int32.MaxValue) - timer;
                        TELREVEX.AjouteDebug("ScheduleLevelsUpdate: duration of SQL: " + duration + "ms");
                    }
                    break;
            }
        }

        /// <summary>
        /// Deletes level id and everything beneath it, using a connection the caller has already
        /// opened. It first recurses into every level whose level column equals id, then passes
        /// each Schedules row on this level to detruitSchedule, and finally deletes the level row
        /// itself, so descendants always go before their ancestor. There is no try/catch or
        /// transaction here: any exception propagates to the caller, and rows already deleted stay
        /// deleted.
        /// </summary>
        public void ScheduleLevelsDelete1(ref OleDbConnection myConnection, int id)
        {

            // Suppression recursive Analyse Niveaux
            List<int> nl = new List<int>();
            string sql;
            // Child ids are collected into nl and the reader is closed before any recursion. This
            // keeps only one reader open on the shared connection at a time.
            sql = "SELECT * FROM ScheduleLevels WHERE ((ScheduleLevels.level)=" + id + ");";
            OleDbCommand cmd = new OleDbCommand(sql);
            cmd.Connection = myConnection;
            OleDbDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                int my_compteur = 0;
                if (!dr.IsDBNull(0))
                    my_compteur = dr.GetInt32(0);
                // A null or 0 compteur is not added, so it is never recursed into.
                if (my_compteur != 0)
                    nl.Add(my_compteur);
            }
            dr.Close();
            dr.Dispose();
            // The walk is depth-first. For example, with root 5, child 8 and grandchild 11, the
            // level rows are deleted in the order 11, 8, 5. The level links must form a tree: a
            // cycle would recurse until the stack overflows.
            for (int i = 0; i < nl.Count; i++)
                ScheduleLevelsDelete1(ref myConnection, nl[i]);

            // Suppression du Niveau en cours
            nl = new List<int>();
            // The ids of the schedules on this level are gathered the same way and handed to
            // detruitSchedule only after the reader is closed.
            sql = "SELECT * FROM Schedules WHERE ((Schedules.SLevel)=" + id + ");";
            cmd = new OleDbCommand(sql);
            cmd.Connection = myConnection;
            dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                int my_compteur = 0;
                if (!dr.IsDBNull(0))
                    my_compteur = dr.GetInt32(0);
                if (my_compteur != 0)
                    nl.Add(my_compteur);
            }
            dr.Close();
            dr.Dispose();
            for (int i = 0; i < nl.Count; i++)
                detruitSchedule(ref myConnection, nl[i]);

            // The level row itself is deleted last, after its children and its schedules have been
            // removed.
            sql = "DELETE * FROM ScheduleLevels WHERE (((ScheduleLevels.compteur)=" + id + "));";
            cmd = new OleDbCommand(sql);
            cmd.Connection = myConnection;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }

        /// <summary>
        /// Opens one connection and passes it to ScheduleLevelsDelete1 for the entire recursive
        /// delete. The first exception stops the walk and is stored in error, and earlier deletions
        /// remain.
        /// </summary>
        public void ScheduleLevelsDelete(int id)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    ScheduleLevelsDeleteCE(id);
                    break;
                case 2:
                    ScheduleLevelsDeleteSQL(id);
                    break;
                default:
                    OleDbConnection objConn = null;
                    int timer = Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        objConn = new OleDbConnection(myConnectionString);
                        if (objConn != null)
                        {
                            //ouvre la connection
                            objConn.Open();
                            //Supprime le Niveau concerné

                            ScheduleLevelsDelete1(ref objConn, id);
                        }
                    }
                    catch (Exception ex)
                    {
                        error = ex.Message;
                    }
                    finally
                    {
                        if (objConn != null)
                        {
                            if (objConn.State == ConnectionState.Open)
                                objConn.Close();
                            objConn.Dispose();
                        }
                    }
                    if (TELREVEX.traceDuration)
                    {
                        int duration = (Environment.TickCount & Int32.MaxValue) - timer;
                        TELREVEX.AjouteDebug("ScheduleLevelsDelete: duration of SQL: " + duration + "ms");
                    }
                    break;
            }
        }

        /// <summary>
        /// Inserts a child level under master for company_ID and returns the new compteur. On the
        /// OLE DB path, any failure returns 0.
        /// </summary>
        public int ScheduleLevelsAddSubLevel(int company_ID, int master, string name, string paramSL, int masterLevel)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return ScheduleLevelsAddSubLevelCE(company_ID, master, name, paramSL, masterLevel);
                case 2:
                    return ScheduleLevelsAddSubLevelSQL(company_ID, master, name, paramSL, masterLevel);
                default:
                    int ret = 0;
                    OleDbConnection objConn = null;
                    int timer = Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        objConn = new OleDbConnection(myConnectionString);
                        if (objConn != null)
                        {
                            //ouvre la connection
                            objConn.Open();
                            string sql;
                            // master goes into the level column, which ScheduleLevelsDelete1 uses
                            // to find children. master, masterLevel and company_ID are quoted
                            // literals, while name and paramSL bind to the two ? markers in that
                            // order. For example, master 5, masterLevel 2 and company_ID 12 give
                            // VALUES (?,'5','2',?,'12');.
                            sql = "INSERT INTO ScheduleLevels([name],[level],[masterLevel],[paramSL],[company_ID]) VALUES (";
                            sql += "?,";
                            sql += "'" + master + "',";
                            sql += "'" + masterLevel + "',";
                            sql += "?,";
                            sql += "'" + company_ID + "');";
                            // This log line runs before the null check, so a null name is written
                            // as empty text by the concatenation.
                            TELREVEX.AjouteDebug("ScheduleLevelsAddSubLevel:" + master + " name:" + name);
                            // A null name becomes an empty string before binding, so the row never
                            // gets a NULL name from this path.
                            if (name == null)
                                name = "";
                            OleDbCommand cmd = new OleDbCommand(sql);
                            cmd.Parameters.Add("@name", OleDbType.Char, 50).Value = name;
                            if ((paramSL == null) || (paramSL == ""))
                            {
                                cmd.Parameters.Add("@paramSL", OleDbType.Char, 255).Value = "";
                            }
                            else
                            {
                                int s = paramSL.Length;
                                s++;
                                // A non-empty paramSL gets size (length + 1) * 2; a null or empty
                                // one is stored as an empty string with size 255.
                                cmd.Parameters.Add("@paramSL", OleDbType.Char, s * 2).Value = paramSL;
                            }
                            cmd.Connection = objConn;
                            cmd.ExecuteNonQuery();
                            //Retourne l'identificateur unique du nouveau niveau
                            sql = "Select @@Identity";
                            cmd.CommandText = sql;
                            // The identity query runs on the same connection straight after the
                            // INSERT. If the cast or the INSERT fails, ret stays 0.
                            ret = (int)cmd.ExecuteScalar();
                            cmd.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        error = ex.Message;
                    }
                    finally
                    {
                        if (objConn != null)
                        {
                            if (objConn.State == ConnectionState.Open)
                                objConn.Close();
                            objConn.Dispose();
                        }
                    }
                    if (TELREVEX.traceDuration)
                    {
                        int duration = (Environment.TickCount & Int32.MaxValue) - timer;
                        TELREVEX.AjouteDebug("ScheduleLevelsAddSubLevel: duration of SQL: " + duration + "ms");
                    }
                    return ret;
            }
        }

        /// <summary>
        /// Returns the ScheduleGroups row whose compteur equals ID, or null if no row matches or
        /// the OLE DB path fails.
        /// </summary>
        public ScheduleGroups getScheduleGroups(int ID)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return getScheduleGroupsCE(ID);
                case 2:
                    return getScheduleGroupsSQL(ID);
                default:
                    ScheduleGroups p = null;
                    OleDbConnection objConn = null;
                    int timer = Environment.TickCount & Int32.MaxValue;
                    try
                    {
                        objConn = new OleDbConnection(myConnectionString);
                        if (objConn != null)
                        {
                            //ouvre la connection
                            objConn.Open();
                            //recupere suivant ID
                            string sql;
                            // Only the first row is consumed, by if rather than while. The reads
                            // assume column positions 0 compteur, 1 level, 2 name, 3 company_ID, 4
                            // dirType, 5 _duration, 6 title, 7 description, 8 paramSEI, 9 condSEI.
                            sql = "SELECT * FROM ScheduleGroups WHERE (((ScheduleGroups.compteur)=" + ID + ")) ORDER BY ScheduleGroups.name;";
                            OleDbCommand cmd = new OleDbCommand(sql);
                            cmd.Connection = objConn;
                            OleDbDataReader dr = cmd.ExecuteReader();
                            if (dr.Read())
                            {
                                // p is created only when a row exists, so a missing ID returns
                                // null rather than an empty object. Callers must check for null.
                                p = new ScheduleGroups();
                                if (!dr.IsDBNull(0))
                                    p.compteur = dr.GetInt32(0);
                                if (!dr.IsDBNull(1))
                                    p.level = dr.GetInt32(1);
                                if (!dr.IsDBNull(2))
                                    p.name = dr.GetString(2);
                                if (!dr.IsDBNull(3))
                                    p.company_ID = dr.GetInt32(3);
                                if (!dr.IsDBNull(4))
                                    p.dirType = dr.GetInt32(4);
                                if (!dr.IsDBNull(5))
                                    p._duration = dr.GetInt32(5);
                                if (!dr.IsDBNull(6))
                                    p.title = dr.GetString(6);
                                if (!dr.IsDBNull(7))
                                    p.description = dr.GetString(7);
                                if (!dr.IsDBNull(8))
                                    p.paramSEI = dr.GetString(8);
                                if (!dr.IsDBNull(9))
                                    p.condSEI = dr.GetString(9);

                            }
                            dr.Close();
                            dr.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        // On failure, the message is both stored in error and logged, and p is
                        // returned as it stands: null if the exception came before a row was read,
                        // or partly filled if a getter threw.
                        error = ex.Message;
                        TELREVEX.AjouteDebug(error);
                    }
                    finally
                    {
                        if (objConn != null)
                        {
                            if (objConn.State == ConnectionState.Open)
                                objConn.Close();
                            objConn.Dispose();
                        }
                    }
                    if (TELREVEX.traceDuration)
                    {
                        int duration = (Environment.TickCount & Int32.MaxValue) - timer;
                        TELREVEX.AjouteDebug("getScheduleGroupsList: duration of SQL: " + duration + "ms");
                    }
                    return p;
            }
        }
    }
}
