/*
 * Reads and writes schedule groups, the items attached to them, and companies in a SQL Server
 * database. Each public method opens its own SqlConnection and closes it in finally. Pure reads
 * use myConnectionStringRead and everything else uses myConnectionString. On failure the public
 * methods store the exception message in the shared error field instead of throwing. The recursive
 * helpers ScheduleGroupsDelete1SQL and CompaniesLevelsDelete1SQL take an already open connection
 * from their callers and let exceptions reach them. Items belong to a group through the negated
 * group counter in ScheduleElementItems.SEID, and deleting a company cascades through
 * sub-companies, schedule levels, groups and, depending on mode, media, users and the company row.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using System.Data.SqlClient;
using System.Data;
using System.Data.SqlServerCe;

namespace QuaviZo.sources
{
    /// <summary>
    /// Utilisations des fonctions BraraLinLocalDatabaseSQL 
    /// defined as COMPARTIMENT_TVTDATABASE
    /// </summary>
    public partial class BraraLinLocalDatabase
    {
        // ############################################################################
        // ############################################################################
        // SchduleGroups
        // ############################################################################
        //------------------------------------------------------------------------#
        // ScheduleGroups : updateModifs. Mise à jour à partir des valeurs dans la structure
        //------------------------------------------------------------------------#
        public void updateModifsScheduleGroupsSQL(
            ScheduleGroups mi,
            int idUser)
        {
            // Declared outside the try so that finally can close whatever was opened; it stays
            // null if the constructor throws.
            SqlConnection myConnection = null;
            // Masking with int.MaxValue clears the sign bit, so the start tick is never negative.
            // The elapsed milliseconds are the masked end tick minus this value, and they are
            // traced only when TELREVEX.traceDuration is set.
            int tickBefore = Environment.TickCount & int.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    // The text fields go through valideLongueur with limits that match their
                    // NVarChar parameter sizes below: 50 for name, 255 for title and description.
                    // The results are written back into mi, so the caller's object holds the
                    // adjusted values afterwards.
                    mi.name = valideLongueur(mi.name, 50);
                    mi.title = valideLongueur(mi.title, 255);
                    mi.description = valideLongueur(mi.description, 255);
                    myConnection.Open();
                    // update
                    string mySelectQuery =
                        "UPDATE ScheduleGroups SET "
                        + "name=@name,"
                        + "title=@title,"
                        + "description=@description,"
                        + "paramSEI=@paramSEI,"
                        + "condSEI=@condSEI,"
                        + "[Duration]=@Duration"
                        + " WHERE ((ScheduleGroups.[compteur])=" + mi.compteur
                        + ");";

                    // The row is chosen by mi.compteur, which is placed as a number in the WHERE
                    // clause, while every written value goes through a parameter. If no row has
                    // that counter, ExecuteNonQuery changes nothing and no error is raised.
                    SqlCommand myCommand = new SqlCommand(mySelectQuery);
                    myCommand.Connection = myConnection;

                    // Duration is passed as the string form of mi.duration through AddWithValue,
                    // so its parameter type is inferred from a string rather than set explicitly
                    // like the others.
                    myCommand.Parameters.AddWithValue("@Duration", mi.duration.ToString());

                    // Null and empty text are both stored as an empty string, never as DB NULL,
                    // and the same pattern repeats for every text column.
                    if ((mi.name == null) || (mi.name == ""))
                        myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = "";
                    else
                        myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = mi.name;

                    if ((mi.title == null) || (mi.title == ""))
                        myCommand.Parameters.Add("@title", SqlDbType.NVarChar, 255).Value = "";
                    else
                        myCommand.Parameters.Add("@title", SqlDbType.NVarChar, 255).Value = mi.title;

                    if ((mi.description == null) || (mi.description == ""))
                        myCommand.Parameters.Add("@description", SqlDbType.NVarChar, 255).Value = "";
                    else
                        myCommand.Parameters.Add("@description", SqlDbType.NVarChar, 255).Value = mi.description;

                    // paramSEI and condSEI are not length-checked. Their parameter size is
                    // computed as (Length + 1) * 2, so a 10-character value gives size 22 and the
                    // declared size always exceeds the text length.
                    if ((mi.paramSEI == null) || (mi.paramSEI == ""))
                        myCommand.Parameters.Add("@paramSEI", SqlDbType.NVarChar, 255).Value = "";
                    else
                    { int i = mi.paramSEI.Length; i++; myCommand.Parameters.Add("@paramSEI", SqlDbType.NVarChar, i * 2).Value = mi.paramSEI; }

                    if ((mi.condSEI == null) || (mi.condSEI == ""))
                        myCommand.Parameters.Add("@condSEI", SqlDbType.NVarChar, 255).Value = "";
                    else
                    { int i = mi.condSEI.Length; i++; myCommand.Parameters.Add("@condSEI", SqlDbType.NVarChar, i * 2).Value = mi.condSEI; }

                    // Only the query text is traced; the parameter values, and so the new field
                    // contents, do not appear in the debug output.
                    TELREVEX.AjouteDebug("updateModifsScheduleGroups:" + mySelectQuery);
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();

                    // A log row is written only for a nonzero idUser, and only after the update
                    // ran, since an exception jumps straight to catch. It goes through
                    // logsInsertSQL on the still open connection, with type 8 and the group
                    // counter as element id.
                    if (idUser != 0)
                    {
                        // log
                        logs selLog = new logs();
                        selLog.dt = DateTime.Now;
                        selLog.idElt = mi.compteur;
                        selLog.idUser = idUser;
                        selLog.type = 8;
                        logsInsertSQL(myConnection, selLog);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are not rethrown. The method returns normally, and the caller learns of
                // the problem only through the error field and the debug trace.
                error = e.Message;
                TELREVEX.AjouteDebug("updateModifsScheduleGroups error:" + error);
            }
            finally
            {
                // Close runs only on an open connection, then Dispose always runs, whether the
                // update succeeded or threw.
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            // The measured time covers the whole method, including opening the connection and any
            // failure path.
            if (TELREVEX.traceDuration)
            { int tickDif = (Environment.TickCount & int.MaxValue) - tickBefore; TELREVEX.AjouteDebug("updateModifsScheduleGroups: duration of SQL: " + tickDif.ToString() + "ms"); };
        }




        /// <summary>
		/// ScheduleGroups  suppression. Suppression récurrente
		/// </summary>
        public void ScheduleGroupsDelete1SQL(
             ref SqlConnection myConnection,
            int id,
            int dirType)
        {
            // There is no try/catch here. Any SQL error propagates to the caller that owns the
            // connection, and statements already executed are not undone by this method.
            SqlCommand myCommand;
            // With dirType 1 the group is treated as a folder. Groups whose level equals id are
            // its children; they are deleted first, depth-first, with the same dirType so the
            // whole subtree goes. Any other dirType deletes only this group and its items, and
            // groups pointing to it are left in place.
            if (dirType == 1)
            {
                // soustrepertoire
                List<int> myList = new List<int>();
                // Column 0 of each matching ScheduleGroups row is read as the child's counter;
                // null and zero values are skipped.
                myCommand = new SqlCommand("SELECT * FROM ScheduleGroups WHERE ((ScheduleGroups.level)=" + id + ");");
                myCommand.Connection = myConnection;
                SqlDataReader myReader = myCommand.ExecuteReader();
                while (myReader.Read())
                {
                    int d = 0;
                    if (!myReader.IsDBNull(0))
                        d = myReader.GetInt32(0);
                    if (d != 0)
                        myList.Add(d);
                }
                // The ids are collected into a list and the reader is closed before recursing, so
                // no reader is still open on the shared connection while the recursive calls run
                // their own commands.
                myReader.Close();
                myReader.Dispose();

                // Recursion depth follows the depth of the group tree, and children are processed
                // in the order the reader returned them.
                for (int i = 0; i < myList.Count; i++)
                {
                    ScheduleGroupsDelete1SQL(ref myConnection, myList[i], dirType);
                }
            }
            // A group's items are stored under its negated counter, so group 42 owns the
            // ScheduleElementItems rows with SEID -42. They are deleted before the group row
            // itself.
            int id1 = -id;
            myCommand = new SqlCommand(
                "DELETE  FROM ScheduleElementItems WHERE ((SEID)=" + id1 + ");");
            myCommand.Connection = myConnection;
            myCommand.ExecuteNonQuery();
            myCommand.Dispose();
            myCommand = new SqlCommand(
                "DELETE  FROM ScheduleGroups WHERE (((ScheduleGroups.compteur)=" + id + "));");
            myCommand.Connection = myConnection;
            myCommand.ExecuteNonQuery();
            myCommand.Dispose();
        }

        /// <summary>
		/// ScheduleGroups  suppression. 
		/// </summary>
        public void ScheduleGroupsDeleteSQL(
            int id,
            int dirType)
        {
            SqlConnection myConnection = null;
            int tickBefore = Environment.TickCount & int.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // One connection serves the whole recursive delete. An exception anywhere in
                    // the cascade stops it at that point, rows already removed stay removed, and
                    // the message lands in error.
                    ScheduleGroupsDelete1SQL(ref myConnection, id, dirType);
                }
            }
            catch (Exception e)
            {
                // The method returns nothing, so a delete that stopped partway is visible to
                // callers only through error and the trace.
                error = e.Message;
                TELREVEX.AjouteDebug("ScheduleGroupsDelete: error=" + error);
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
            { int tickDif = (Environment.TickCount & int.MaxValue) - tickBefore; TELREVEX.AjouteDebug("ScheduleGroupsDelete: duration of SQL: " + tickDif.ToString() + "ms"); };
        }


        /// <summary>
		/// ScheduleGroups  Ajoute un ScheduleGroups 
		/// retourne null en cas d'erreur
        /// </summary>
        public ScheduleGroups ScheduleGroupsAddSubLevelSQL(int company_ID, int master, int type,String name)
        {
            // Starts as null; callers test for null to detect a failure that happened before the
            // result object was built.
            ScheduleGroups retVal = null;
            SqlConnection myConnection = null;
            int tickBefore = Environment.TickCount & int.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The parent id, company id and type are written as quoted literals, and
                    // duration starts at 0; only the name is bound as a parameter.
                    string myInsertQuery1 =
                        "INSERT INTO ScheduleGroups([name],[level],[company_ID],"
                        + "[dirType],[duration]) VALUES (";
                    myInsertQuery1 += "@name,";
                    myInsertQuery1 += "'" + master + "',";
                    myInsertQuery1 += "'" + company_ID + "',";
                    myInsertQuery1 += "'" + type + "',";
                    myInsertQuery1 += "'0');";
                    // Traced before the null check; concatenating a null name yields empty text in
                    // the message.
                    TELREVEX.AjouteDebug("ScheduleGroupsAddSubLevel:" + master.ToString() + " name:" + name);

                    // A null name is stored as an empty string, and the returned object carries
                    // that same empty value.
                    if (name == null)
                        name = "";
                    SqlCommand myCommand = new SqlCommand(myInsertQuery1);
                    myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = name;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    // recupere l'identité
                    myInsertQuery1 = "Select @@Identity";
                    // Select @@Identity runs on the same open connection right after the insert
                    // and returns the last identity value generated there, which is taken as the
                    // new group's counter.
                    myCommand.CommandText = myInsertQuery1;

                    // retVal is assigned before the identity query runs. If that query throws, the
                    // method returns this object with compteur at its default rather than null.
                    retVal = new ScheduleGroups();
                    retVal.company_ID = company_ID;
                    retVal.dirType = type;
                    retVal._name = name;
                    retVal.level = master;
                    // Convert.ToInt32 turns the numeric value returned by @@Identity into the int
                    // counter.
                    retVal.compteur = Convert.ToInt32(myCommand.ExecuteScalar());

                    myCommand.Dispose();
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("ScheduleGroupsAddSubLevel: error=" + error);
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
            { int tickDif = (Environment.TickCount & int.MaxValue) - tickBefore; TELREVEX.AjouteDebug("ScheduleGroupsAddSubLevel: duration of SQL: " + tickDif.ToString() + "ms"); };
            return retVal;
        }




        /// <summary>
		/// ScheduleGroups  Ajoute un ScheduleGroups . Cree
        /// </summary>
        public ScheduleGroups creeScheduleGroupSQL(String name,int level, int type, int company_ID)
        {
            // Performs the same insert-then-identity sequence as ScheduleGroupsAddSubLevelSQL,
            // with level as the parent reference and a different argument order. Failures here are
            // recorded only in error and do not appear in the debug trace.
            ScheduleGroups retVal = null;
            SqlConnection myConnection = null;
            int tickBefore = Environment.TickCount & int.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string myInsertQuery1 =
                        "INSERT INTO ScheduleGroups([name],[level],"
                        + "[company_ID],[dirType],[duration]) VALUES (";
                    myInsertQuery1 += "@name,";
                    myInsertQuery1 += "'" + level + "',";
                    myInsertQuery1 += "'" + company_ID + "',";
                    myInsertQuery1 += "'" + type + "',";
                    myInsertQuery1 += "'0');";
                    TELREVEX.AjouteDebug("ScheduleGroupsAddSubLevel:" + level.ToString() + " name:" + name);

                    if (name == null)
                        name = "";
                    SqlCommand myCommand = new SqlCommand(myInsertQuery1);
                    myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = name;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    // recupere l'identité
                    myInsertQuery1 = "Select @@Identity";
                    myCommand.CommandText = myInsertQuery1;

                    retVal = new ScheduleGroups();
                    retVal.company_ID = company_ID;
                    retVal.dirType = type;
                    retVal._name = name;
                    retVal.level = level;
                    // The counter comes from the identity query on the same connection, as in
                    // ScheduleGroupsAddSubLevelSQL.
                    retVal.compteur = Convert.ToInt32(myCommand.ExecuteScalar());

                    myCommand.Dispose();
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
                    if (myConnection.State == ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            { int tickDif = (Environment.TickCount & int.MaxValue) - tickBefore; TELREVEX.AjouteDebug("creeScheduleGroup: duration of SQL: " + tickDif.ToString() + "ms"); };
            return retVal;
        }



        /// <summary>
        /// cree un nouveau ScheduleGroup
        /// retour id nouvel objet
        /// </summary>
        public int ScheduleGroupsCreateGroupSQL(ScheduleGroups sg)
        {
            // Zero is the failure value, returned when the connection, the insert or the identity
            // query throws.
            int retVal = 0;
            SqlConnection myConnection = null;
            int tickBefore = Environment.TickCount & int.MaxValue;
            try
            {
                // The local named dirType holds sg.company_ID and fills the company_ID column; the
                // dirType column itself is written as the literal 0 in the insert below.
                int dirType = sg.company_ID;
                int level = sg.level;
                String name = sg.name;
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string myInsertQuery1 =
                        "INSERT INTO ScheduleGroups([name],[level],"
                        + "[company_ID],[dirType],[duration]) VALUES (";
                    myInsertQuery1 += "@name,";
                    myInsertQuery1 += "'" + level + "',";
                    myInsertQuery1 += "'" + dirType + "',";
                    myInsertQuery1 += "'0',";
                    myInsertQuery1 += "'0');";
                    TELREVEX.AjouteDebug("ScheduleGroupsAddSubLevel:" + level.ToString() + " name:" + name);

                    if (name == null)
                        name = "";
                    SqlCommand myCommand = new SqlCommand(myInsertQuery1);
                    myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = name;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    // recupere l'identité
                    myInsertQuery1 = "Select @@Identity";
                    myCommand.CommandText = myInsertQuery1;
                    // The new counter is only returned. sg.compteur is not updated, so a caller
                    // that keeps using sg must copy the value into it.
                    retVal = Convert.ToInt32(myCommand.ExecuteScalar());
                    myCommand.Dispose();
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
                    if (myConnection.State == ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            { int tickDif = (Environment.TickCount & int.MaxValue) - tickBefore; TELREVEX.AjouteDebug("ScheduleGroupsCreateGroup: duration of SQL: " + tickDif.ToString() + "ms"); };
            return retVal;
        }

        // ############################################################################
        // ############################################################################
        // SchduleGroups
        // ############################################################################

        /// <summary>
		/// ScheduleGroups  return liste avec tous les items de l'élément 
		/// </summary>
        public List<SEItem> readAllSEItemOfScheduleGroupSQL(int compteur)
        {
            // A zero counter returns null rather than an empty list, so callers must handle both
            // null and an empty result.
            if (compteur == 0)
                return null;
            List<SEItem> retvval = new List<SEItem>();
            SqlConnection myConnection = null;
            int tickBefore = Environment.TickCount & int.MaxValue;
            try
            {
                // Uses the read connection string, since this method only selects.
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // Items are looked up by the negated counter, the same key the deletes use.
                    // They are sorted by order1, so the list comes back in that order.
                    int id1 = -compteur;
                    SqlCommand myCommand = new SqlCommand(
                        "SELECT ScheduleElementItems.* FROM ScheduleElementItems WHERE (((ScheduleElementItems.SEID)=" + id1 + ")) "
                        + "ORDER BY ScheduleElementItems.order1;");
                    myCommand.Connection = myConnection;
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        // Row mapping is delegated to readSEItemSQL, which reads the reader's
                        // current row.
                        SEItem s = readSEItemSQL(myReader);
                        retvval.Add(s);
                    }
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception e)
            {
                // On failure the items read so far are still returned, so a partial list can be
                // told apart from a complete one only through error.
                error = e.Message;
                TELREVEX.AjouteDebug("readAllSEItemOfScheduleGroup: error=" + error);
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
            { int tickDif = (Environment.TickCount & int.MaxValue) - tickBefore; TELREVEX.AjouteDebug("readAllSEItemOfScheduleGroup: duration of SQL: " + tickDif.ToString() + "ms"); };
            return retvval;
        }

        /// <summary>
		/// testSiMediaItemUtilisation
		/// </summary>
        public bool testeSiMediaItemUtiliseSQL(int compteur)
        {
            // A zero counter counts as unused without querying the database.
            if (compteur == 0)
                return false;
            SqlConnection myConnection = null;
            int tickBefore = Environment.TickCount & int.MaxValue;
            bool retval = false;
            try
            {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    int id1 = compteur;
                    // Matches on MediaItemID, which holds the media counter directly, not on the
                    // negated SEID key used for groups.
                    SqlCommand myCommand = new SqlCommand(
                        "SELECT ScheduleElementItems.* FROM ScheduleElementItems WHERE ((ScheduleElementItems.MediaItemID)=" + id1 + ");");
                    myCommand.Connection = myConnection;
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    // Only the first row is read, because one reference is enough to answer true.
                    if (myReader.Read())
                    {
                        retval = true;
                        
                    }
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception e)
            {
                // Any error leaves retval false, so a failed query reports the media item as
                // unused; the trace reuses the readAllSEItemOfScheduleGroup label.
                error = e.Message;
                TELREVEX.AjouteDebug("readAllSEItemOfScheduleGroup: error=" + error);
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
            { int tickDif = (Environment.TickCount & int.MaxValue) - tickBefore; TELREVEX.AjouteDebug("readAllSEItemOfScheduleGroup: duration of SQL: " + tickDif.ToString() + "ms"); };
            return retval;
        }



        /// <summary>
        /// Sauvegarde en sql la liste des ScheduleGroup
		/// </summary>
        public void saveScheduleGroupSQL(ScheduleGroups sg)
        {
            // A null group returns before any connection is opened or any timing is traced.
            if (sg == null)
                return;
            SqlConnection myConnection = null;
            int tickBefore = Environment.TickCount & int.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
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
                    if (myConnection.State == ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            { int tickDif = (Environment.TickCount & int.MaxValue) - tickBefore; TELREVEX.AjouteDebug("saveScheduleGroup: duration of SQL: " + tickDif.ToString() + "ms"); };
        }

        // ############################################################################
        // ScheduleGroups
        // ############################################################################
        // ############################################################################
        // ############################################################################
        // ############################################################################
        // ############################################################################
        // gestion Enterprise
        // ############################################################################
        // ############################################################################

        /// <summary>
		/// liste les companies
		/// </summary>
        public List<CompaniesLevels> getCompaniesLevelsListSQL(int company_ID)
        {
            // Every Companies row becomes one CompaniesLevels entry. On failure the list holds the
            // rows read before the error, and no null is returned.
            List<CompaniesLevels> retVal = new List<CompaniesLevels>();
            SqlConnection myConnection = null;
            int tickBefore = Environment.TickCount & int.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();

                    SqlCommand myCommand = new SqlCommand("SELECT * FROM Companies;");
                    myCommand.Connection = myConnection;
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        // Columns are read by position: 0 counter, 1 name, 2 password, 3 level, 4
                        // passwordforRegister. A NULL column leaves that field at its default, and
                        // a column whose type does not match throws into catch.
                        CompaniesLevels l = new CompaniesLevels();
                        if (!myReader.IsDBNull(0))
                            l.compteur = myReader.GetInt32(0);
                        if (!myReader.IsDBNull(1))
                            l.name = myReader.GetString(1);
                        if (!myReader.IsDBNull(2))
                            l.password = myReader.GetString(2);
                        if (!myReader.IsDBNull(3))
                            l.level = myReader.GetInt32(3);
                        if (!myReader.IsDBNull(4))
                            l.passwordforRegister = myReader.GetString(4);
                        retVal.Add(l);
                    }
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                // Only the raw message is traced, without the method name in front of it.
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
            { int tickDif = (Environment.TickCount & int.MaxValue) - tickBefore; TELREVEX.AjouteDebug("getCompaniesLevelsList: duration of SQL: " + tickDif.ToString() + "ms"); };
            return retVal;
        }




        /// <summary>
		/// transfere la clef d'inscription dans la Key
		/// </summary>
        public void matruSQL(int id, String name)
        {
            // Unlike the other methods here, this one traces no duration.
            SqlConnection myConnection = null;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // met le flag à 0
                    string mySelectQuery =
                        "UPDATE Companies SET " +
                        "Companies.[key]=@key," +
                        "Companies.[key1]='0'";
                    // key receives name and key1 is reset to the literal '0' on the row whose
                    // companyID equals id; no other company is touched.
                    mySelectQuery += " WHERE ((Companies.companyID)=" + id + ");";

                    SqlCommand myCommand = new SqlCommand(mySelectQuery);
                    // A null or empty name sets key to an empty string. Otherwise the parameter
                    // size is (Length + 1) * 2, so a 20-character name gives 42.
                    if (name == null || name == "")
                        myCommand.Parameters.Add("@key", SqlDbType.NVarChar, 50).Value = "";
                    else
                    { int i = name.Length; i++; myCommand.Parameters.Add("@key", SqlDbType.NVarChar, i * 2).Value = name; }
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("matruCE: error = "+error);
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
		/// renomme le company
		/// </summary>
        public void CompaniesRenameSQL(CompaniesLevels cl)
        {
            SqlConnection myConnection = null;
            int tickBefore = Environment.TickCount & int.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // met le flag à 0
                    string mySelectQuery =
                        "UPDATE Companies SET " +
                        "Companies.[Name]=@Name," +
                        "Companies.[password]=@password";
                    // cl.compteur selects the row and both Name and password are overwritten, so a
                    // caller that only wants to rename must pass the current password in cl.
                    mySelectQuery += " WHERE ((Companies.companyID)=" + cl.compteur + ");";
                    TELREVEX.AjouteDebug("CompaniesLevelsRename:" + mySelectQuery);
                    SqlCommand myCommand = new SqlCommand(mySelectQuery);
                    // Both values are sent exactly as held in cl, without the null-to-empty
                    // conversion used in the insert methods.
                    myCommand.Parameters.Add("@Name", SqlDbType.NVarChar, 50).Value = cl.name;
                    myCommand.Parameters.Add("@password", SqlDbType.NVarChar, 50).Value = cl.password;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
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
                    if (myConnection.State == ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            { int tickDif = (Environment.TickCount & int.MaxValue) - tickBefore; TELREVEX.AjouteDebug("CompaniesRename: duration of SQL: " + tickDif.ToString() + "ms"); };
        }


        /// <summary>
		/// renomme le company
		/// </summary>
        public void CompaniesLevelsRenameSQL(int id, String name)
        {
            SqlConnection myConnection = null;
            int tickBefore = Environment.TickCount & int.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // met le flag à 0
                    string mySelectQuery =
                        "UPDATE Companies SET " +
                        "Companies.[Name]=@Name";
                    // Only Name changes; password and the other columns keep their values.
                    mySelectQuery += " WHERE ((Companies.companyID)=" + id + ");";
                    TELREVEX.AjouteDebug("CompaniesLevelsRename:" + mySelectQuery);
                    SqlCommand myCommand = new SqlCommand(mySelectQuery);
                    // name is bound as given, without the null-to-empty conversion that
                    // CompaniesLevelsAddSubLevelSQL applies.
                    myCommand.Parameters.Add("@Name", SqlDbType.NVarChar, 50).Value = name;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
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
                    if (myConnection.State == ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            { int tickDif = (Environment.TickCount & int.MaxValue) - tickBefore; TELREVEX.AjouteDebug("CompaniesLevelsRename: duration of SQL: " + tickDif.ToString() + "ms"); };
        }



        /// <summary>
		/// delete company récursive
		/// </summary>
        public void CompaniesLevelsDelete1SQL(
            ref SqlConnection myConnection,
            int id,
            int mode)
        {
            // Children are the companies whose master_companyID equals id. Their ids are
            // collected, the reader is closed, and each child is cleared recursively with the same
            // mode before this company's own data, so a whole subtree is handled bottom-up. There
            // is no try/catch, so a failure reaches the connection owner and steps already done
            // remain.
            List<int> myList = new List<int>();
            SqlCommand myCommand = new SqlCommand(
                "SELECT * FROM Companies WHERE ((Companies.master_companyID)=" + id + ");");
            myCommand.Connection = myConnection;
            SqlDataReader myReader = myCommand.ExecuteReader();
            while (myReader.Read())
            {
                int d = 0;
                if (!myReader.IsDBNull(0))
                    d = myReader.GetInt32(0);
                if (d != 0)
                    myList.Add(d);
            }
            myReader.Close();
            myReader.Dispose();

            for (int i = 0; i < myList.Count; i++)
            {
                CompaniesLevelsDelete1SQL(ref myConnection, myList[i],mode);
            }

            // supprime le planning du company
            myList = new List<int>();
            // The company's schedule levels are removed one by one through
            // ScheduleLevelsDelete1SQL on the same connection.
            myCommand = new SqlCommand(
                "SELECT * FROM ScheduleLevels WHERE ((ScheduleLevels.company_ID)=" + id + ");");
            myCommand.Connection = myConnection;
            myReader = myCommand.ExecuteReader();
            while (myReader.Read())
            {
                int d = 0;
                if (!myReader.IsDBNull(0))
                    d = myReader.GetInt32(0);
                if (d != 0)
                    myList.Add(d);
            }
            myReader.Close();
            myReader.Dispose();

            for (int i = 0; i < myList.Count; i++)
            {
                ScheduleLevelsDelete1SQL(ref myConnection, myList[i]);
            }

            // supprime le ScheduleGroups
            myList = new List<int>();
            // Group ids are gathered first so that each group's items, stored under the negated
            // id, can be deleted before all groups go in one statement. No recursion is needed
            // here, because every group of the company carries this company_ID whatever its
            // nesting.
            myCommand = new SqlCommand(
                "SELECT * FROM ScheduleGroups WHERE ((ScheduleGroups.company_ID)=" + id + ");");
            myCommand.Connection = myConnection;
            myReader = myCommand.ExecuteReader();
            while (myReader.Read())
            {
                int d = 0;
                if (!myReader.IsDBNull(0))
                    d = myReader.GetInt32(0);
                if (d != 0)
                    myList.Add(d);
            }
            myReader.Close();
            myReader.Dispose();

            for (int i = 0; i < myList.Count; i++)
            {
                // Group 7, for example, has its items under SEID -7.
                int d = -myList[i];
                myCommand = new SqlCommand(
                    "DELETE FROM ScheduleElementItems WHERE ((SEID)=" + d + ");");
                myCommand.Connection = myConnection;
                myCommand.ExecuteNonQuery();
                myCommand.Dispose();
            }
            // All groups of the company are deleted in one statement, after their items are gone.
            myCommand = new SqlCommand(
                "DELETE FROM ScheduleGroups WHERE (((company_ID)=" + id + "));");
            myCommand.Connection = myConnection;
            myCommand.ExecuteNonQuery();
            myCommand.Dispose();

            // With mode 0 or 1, the company's media items are also deleted, and then the rows of
            // the four Rens tables that no media item holds any more. With mode 2 or higher,
            // media and Rens data are kept.
            if (mode < 2)
            {
                // supprime les mediaItem du company
                myCommand = new SqlCommand(
                    "DELETE FROM MediaItems WHERE (((MediaItems.company_ID)=" + id + "));");
                myCommand.Connection = myConnection;
                myCommand.ExecuteNonQuery();
                myCommand.Dispose();

                // nettoie les RensDate
                myCommand = new SqlCommand(
                    "DELETE FROM RensDate WHERE numId NOT IN (SELECT compteur FROM MediaItems);");
                myCommand.Connection = myConnection;
                myCommand.ExecuteNonQuery();
                myCommand.Dispose();
                // nettoie les RensNum
                myCommand = new SqlCommand(
                    "DELETE FROM RensNum WHERE numId NOT IN (SELECT compteur FROM MediaItems);");
                myCommand.Connection = myConnection;
                myCommand.ExecuteNonQuery();
                myCommand.Dispose();
                // nettoie les RensString
                myCommand = new SqlCommand(
                    "DELETE FROM RensString WHERE numId NOT IN (SELECT compteur FROM MediaItems);");
                myCommand.Connection = myConnection;
                myCommand.ExecuteNonQuery();
                myCommand.Dispose();
                // nettoie les RensMemo
                myCommand = new SqlCommand(
                    "DELETE FROM RensMemo WHERE numId NOT IN (SELECT compteur FROM MediaItems);");
                myCommand.Connection = myConnection;
                myCommand.ExecuteNonQuery();
                myCommand.Dispose();
            }


            // Mode 0 only: the company's users, options and its own Companies row are removed,
            // which completes a full delete. With mode 1 the company is emptied but keeps its row,
            // users and options.
            if (mode < 1)
            {
                // supprime les users  du company
                myCommand = new SqlCommand(
                    "DELETE FROM users WHERE (((users.company_ID)=" + id + "));");
                myCommand.Connection = myConnection;
                myCommand.ExecuteNonQuery();
                myCommand.Dispose();
                // supprime les options du company
                myCommand = new SqlCommand(
                    "DELETE FROM mainOptions WHERE (((mainOptions.company_ID)=" + id + "));");
                myCommand.Connection = myConnection;
                myCommand.ExecuteNonQuery();
                myCommand.Dispose();

                // The company row goes last, after everything that refers to it by company_ID.
                myCommand = new SqlCommand(
                    "DELETE FROM Companies WHERE (((Companies.companyID)=" + id + "));");
                myCommand.Connection = myConnection;
                myCommand.ExecuteNonQuery();
                myCommand.Dispose();
            }
            
        }


        /// <summary>
		/// delete company
		/// retourne true si l'opération s'est bien passée
		/// </summary>
        public bool CompaniesLevelsDeleteSQL(int id)
        {
            SqlConnection myConnection = null;
            int tickBefore = Environment.TickCount & int.MaxValue;

            // Holds the number of Companies rows. The delete is refused when this is below 2, so
            // the last remaining company is never deleted, and a count that failed and stayed 0
            // also refuses.
            int total = 0;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    SqlCommand myCommand = new SqlCommand("SELECT * FROM Companies;");
                    myCommand.Connection = myConnection;
                    // CommandBehavior.CloseConnection makes closing the reader close the
                    // connection as well, so finally usually finds it closed and only disposes it.
                    SqlDataReader myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
                    while (myReader.Read())
                        total += 1;
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch {             }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            // This first trace measures only the count. The later trace uses the same start tick,
            // so it covers both phases.
            if (TELREVEX.traceDuration)
            { int tickDif = (Environment.TickCount & int.MaxValue) - tickBefore; TELREVEX.AjouteDebug("CompaniesLevelsDelete: duration of SQL: " + tickDif.ToString() + "ms"); };
            // With one company, for example, total is 1 and the method returns false without
            // deleting anything.
            if (total < 2)
            {
                return false;
            }
            try
            {
                // A fresh connection is created for the delete and replaces the disposed one held
                // in the same variable.
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // Mode 0 removes everything, including the Companies rows of id and of each of
                    // its sub-companies.
                    CompaniesLevelsDelete1SQL(ref myConnection, id,0);                    
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                return false;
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
            { int tickDif = (Environment.TickCount & int.MaxValue) - tickBefore; TELREVEX.AjouteDebug("CompaniesLevelsDelete suite: duration of SQL: " + tickDif.ToString() + "ms"); };
            // Returns false when the cascade throws, and the error is stored in the error field.
            return true;
        }

        /// <summary>
        /// clear 
        /// </summary>
        public void CompaniesLevelsClearSQL(int id,int mode)
        {
            SqlConnection myConnection = null;
            int tickBefore = Environment.TickCount & int.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The mode goes straight to CompaniesLevelsDelete1SQL. Mode 0 deletes the
                    // company fully, without the at-least-two-companies check of
                    // CompaniesLevelsDeleteSQL. Mode 1 keeps the company with its users and
                    // options, and mode 2 or more also keeps media, clearing only schedule data.
                    CompaniesLevelsDelete1SQL(ref myConnection, id,mode);
                }
            }
            catch (Exception e)
            {
                // Errors are stored without a trace line, and the method returns normally either
                // way.
                error = e.Message;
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
            { int tickDif = (Environment.TickCount & int.MaxValue) - tickBefore; TELREVEX.AjouteDebug("CompaniesLevelsClear: duration of SQL: " + tickDif.ToString() + "ms"); };
        }




        /// <summary>
		/// Ajoute un CompaniesLevels au compte courant
		/// </summary>
        public void CompaniesLevelsAddSubLevelSQL(int master, String name)
        {
            SqlConnection myConnection = null;
            int tickBefore = Environment.TickCount & int.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();

                    // Instruction Sql modification des caractéristiques du Companies
                    string myInsertQuery1 =
                        "INSERT INTO Companies([Name],[master_companyID]) VALUES (";
                    myInsertQuery1 += "@Name,";
                    // master is written as a quoted literal into master_companyID; the columns not
                    // listed get their database default or NULL.
                    myInsertQuery1 += "'" + master + "');";
                    TELREVEX.AjouteDebug("CompaniesLevelsAddSubLevel:" + master.ToString() + " name:" + name);

                    // A null name becomes empty before binding. The new company id is not read
                    // back, so callers must re-read the companies to find the new row.
                    if (name == null)
                        name = "";
                    SqlCommand myCommand = new SqlCommand(myInsertQuery1);
                    myCommand.Parameters.Add("@Name", SqlDbType.NVarChar, 50).Value = name;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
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
                    if (myConnection.State == ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            { int tickDif = (Environment.TickCount & int.MaxValue) - tickBefore; TELREVEX.AjouteDebug("CompaniesLevelsAddSubLevel: duration of SQL: " + tickDif.ToString() + "ms"); };
        }



    }
}
