/*
 * Reads and changes schedule groups, the schedule element items attached to them, and company
 * rows, choosing a storage path on every call from TELREVEX.typeDB. A value of 1 hands the call to
 * the matching CE method, 2 to the matching SQL method, and any other value runs the OleDb code
 * written here. Each OleDb path opens its own connection from myConnectionString, or from
 * myConnectionStringRead for pure reads. It runs its commands, then closes and disposes the
 * connection in finally, and logs the elapsed milliseconds when TELREVEX.traceDuration is set.
 * Groups form a tree in which a row's level holds its parent's compteur, and items belong to a
 * group through a negated SEID. Except in ScheduleGroupsDelete1, OleDb failures are caught, their
 * message is kept in error, and the method returns its default or partial result.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Text;
using System.Web;
using Microsoft.Graph;
using System.Web.Mvc;
using DevExtreme.AspNet.Data;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        // GESTION DES ScheduleGroups
        public List<ScheduleGroups> getScheduleGroupsList(int company_ID)
        {
            // Every public method starts with this three-way dispatch: 1 returns the CE variant's
            // result, 2 returns the SQL variant's result, and any other value falls through to the
            // OleDb code below, which never runs for 1 or 2.
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return getScheduleGroupsListCE(company_ID);
                case 2:
                    return getScheduleGroupsListSQL(company_ID);
                default:
                    break;
            }
            List<ScheduleGroups> liste = new List<ScheduleGroups>();
            OleDbConnection myConnection = null;
            // Masking with Int32.MaxValue clears the sign bit so the start tick is never negative;
            // the trace block at the end masks a second reading and subtracts, e.g. 5120 - 5000
            // gives 120ms, covering the open, the query and any root insert.
            int debutT = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    // construction de la listbox
                    myConnection.Open();
                    // company_ID is written into the SQL text as a number, and the rows come back
                    // sorted by name, so the list is alphabetical rather than in tree order.
                    string query0 = "SELECT * FROM ScheduleGroups WHERE (((ScheduleGroups.company_ID)=" + company_ID + ")) ORDER BY ScheduleGroups.name;";
                    OleDbCommand myCommand0 = new OleDbCommand(query0);
                    myCommand0.Connection = myConnection;
                    OleDbDataReader myReader0 = myCommand0.ExecuteReader();
                    while (myReader0.Read())
                    {
                        // Columns are read by position, so this mapping depends on the table's
                        // column order: 0 compteur, 1 level, 2 name, 3 company_ID, 4 dirType, 5
                        // Duration, 6 title, 7 description, 8 paramSEI, 9 condSEI; a NULL cell
                        // leaves that field as ScheduleGroups sets it on construction.
                        ScheduleGroups sg = new ScheduleGroups();
                        if (!myReader0.IsDBNull(0)) sg.compteur = myReader0.GetInt32(0);
                        if (!myReader0.IsDBNull(1)) sg.level = myReader0.GetInt32(1);
                        if (!myReader0.IsDBNull(2)) sg.name = myReader0.GetString(2);
                        if (!myReader0.IsDBNull(3)) sg.company_ID = myReader0.GetInt32(3);
                        if (!myReader0.IsDBNull(4)) sg.dirType = myReader0.GetInt32(4);
                        if (!myReader0.IsDBNull(5)) sg._duration = myReader0.GetInt32(5);
                        if (!myReader0.IsDBNull(6)) sg.title = myReader0.GetString(6);
                        if (!myReader0.IsDBNull(7)) sg.description = myReader0.GetString(7);
                        if (!myReader0.IsDBNull(8)) sg.paramSEI = myReader0.GetString(8);
                        if (!myReader0.IsDBNull(9)) sg.condSEI = myReader0.GetString(9);
                        liste.Add(sg);
                    }
                    // The reader is closed before anything else runs because the insert below
                    // reuses the same open connection.
                    myReader0.Close();
                    myReader0.Dispose();
                    // An empty result means the company has no group at all yet, so a root named
                    // Groups is inserted and returned; the list comes back empty only if that
                    // insert or identity read fails.
                    if (liste.Count == 0)
                    {
                        // il manque le rep racine, on le créé
                        query0 = "INSERT INTO ScheduleGroups([name],[level],[company_ID],[dirType],[Duration]) VALUES (";
                        // Only the name is a positional ? parameter; level 0, the company id,
                        // dirType 1 and Duration 0 are written into the text as quoted literals.
                        query0 = query0 + "?,";
                        query0 = query0 + "'0',";
                        query0 = query0 + "'" + company_ID + "',";
                        query0 = query0 + "'1',";
                        query0 = query0 + "'0');";
                        myCommand0 = new OleDbCommand(query0);
                        myCommand0.Parameters.Add("@name", OleDbType.Char, 50).Value = "Groups";
                        myCommand0.Connection = myConnection;
                        myCommand0.ExecuteNonQuery();
                        // récupérer l'autonumber créé
                        query0 = "Select @@Identity";
                        myCommand0.CommandText = query0;
                        ScheduleGroups sg = new ScheduleGroups();
                        // ExecuteScalar's object is unboxed straight to int, so the identity must
                        // come back as a 32-bit integer or the cast throws into the catch below.
                        // The in-memory root copies the inserted values so the caller gets it
                        // without a second SELECT.
                        sg.compteur = (int)myCommand0.ExecuteScalar();
                        sg.level = 0;
                        sg.name = "Groups";
                        sg.company_ID = company_ID;
                        sg.dirType = 1; // pour l'instant nous supportons seulement les répertoires
                        sg._duration = 0;
                        liste.Add(sg);
                        myCommand0.Dispose();
                    }
                }

            }
            catch (Exception e)
            {
                // Any failure during open, read or insert ends up here: the message is kept in
                // error and logged, and the method still returns the rows collected before the
                // failure.
                error = e.Message;
                TELREVEX.AjouteDebug(error);
            }
            finally
            {
                // fermer la connection, obligatoire!
                if (myConnection != null)
                {
                    // Close runs only if Open succeeded, while Dispose runs on every path, so the
                    // connection is released even after an exception.
                    if (myConnection.State == System.Data.ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int duree = System.Environment.TickCount & Int32.MaxValue;
                duree = duree - debutT;
                TELREVEX.AjouteDebug("getScheduleGroupsList: duration of SQL: " + duree.ToString() + "ms");
            }
            return liste;
        }
        /// <summary>
        /// Changes only the name column of the group whose compteur equals id, leaving level,
        /// dirType and the other fields untouched.
        /// </summary>
        public void ScheduleGroupsRename(int id, string name)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    ScheduleGroupsRenameCE(id, name);
                    return;
                case 2:
                    ScheduleGroupsRenameSQL(id, name);
                    return;
                default:
                    break;
            }
            OleDbConnection myConnection = null;
            int debutT = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string query = "UPDATE ScheduleGroups SET ScheduleGroups.[name]=?";
                    // The id goes into the WHERE text while the new name is bound as a
                    // 50-character parameter; an id matching no row updates nothing and raises no
                    // error.
                    query = query + " WHERE ((ScheduleGroups.compteur)=" + id + ");";
                    // The logged SQL shows the ? placeholder, not the bound name.
                    TELREVEX.AjouteDebug("ScheduleGroupsRename:" + query);
                    OleDbCommand myCommand = new OleDbCommand(query);
                    myCommand.Parameters.Add("@name", OleDbType.Char, 50).Value = name;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();

                }

            }
            catch (Exception e)
            {
                // Here a failure is only stored in error, not logged.
                error = e.Message;
            }
            finally
            {
                // fermer la connection, obligatoire!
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
                int duree = System.Environment.TickCount & Int32.MaxValue;
                duree = duree - debutT;
                TELREVEX.AjouteDebug("ScheduleGroupsRename: duration of SQL: " + duree.ToString() + "ms");
            }
            return;


        }
        /// <summary>
        /// Writes the editable fields of mi (name, title, description, paramSEI, condSEI and
        /// duration) back to the row whose compteur equals mi.compteur; idUser is passed on only to
        /// the SQL variant.
        /// </summary>
        public void updateModifsScheduleGroups(ScheduleGroups mi, int idUser)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    updateModifsScheduleGroupsCE(mi);
                    return;
                case 2:
                    updateModifsScheduleGroupsSQL(mi, idUser);
                    return;
                default:
                    break;
            }
            OleDbConnection myConnection = null;
            int debutT = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    // name, title and description go through valideLongueur with the same widths
                    // (50, 255, 255) their parameters are declared with below, and the results are
                    // assigned back into mi, so the caller's object holds the values that were
                    // written.
                    mi.name = this.valideLongueur(mi.name, 50);
                    mi.title = this.valideLongueur(mi.title, 255);
                    mi.description = this.valideLongueur(mi.description, 255);
                    myConnection.Open();
                    // toutes les données sont dans l'objet mi, on ne teste pas la valeur
                    string query = "UPDATE ScheduleGroups SET name=?,title=?,description=?,paramSEI=?,condSEI=?,[Duration]='"+mi.duration+"' WHERE ((ScheduleGroups.[compteur])=" + mi.compteur + ");";
                    OleDbCommand myCommand = new OleDbCommand(query);
                    // maintenant on initialise les variables Title
                    myCommand.Connection = myConnection;
                    // A null or empty value is bound as an empty string, so these columns end up
                    // as "" rather than NULL.
                    if (mi.name == null || mi.name == "")
                        myCommand.Parameters.Add("@name", OleDbType.Char, 50).Value = "";
                    else
                        myCommand.Parameters.Add("@name", OleDbType.Char, 50).Value = mi.name;
                    if (mi.title == null || mi.title == "")
                        myCommand.Parameters.Add("@title", OleDbType.Char, 255).Value = "";
                    else
                        myCommand.Parameters.Add("@title", OleDbType.Char, 255).Value = mi.title;
                    if (mi.description == null || mi.description == "")
                        myCommand.Parameters.Add("@description", OleDbType.Char, 255).Value = "";
                    else
                        myCommand.Parameters.Add("@description", OleDbType.Char, 255).Value = mi.description;
                    if (mi.paramSEI == null || mi.paramSEI == "")
                        myCommand.Parameters.Add("@paramSEI", OleDbType.Char, 255).Value = "";
                    else
                    {
                        // paramSEI has no fixed width: the parameter size is (length + 1) * 2,
                        // e.g. 40 characters gives 82, which is always larger than the text being
                        // bound.
                        int longueur = mi.paramSEI.Length;
                        longueur++;
                        myCommand.Parameters.Add("@paramSEI", OleDbType.Char, longueur * 2).Value = mi.paramSEI;
                    }
                    if (mi.condSEI == null || mi.condSEI == "")
                        myCommand.Parameters.Add("@condSEI", OleDbType.Char, 255).Value = "";
                    else
                    {
                        // condSEI is sized the same way, e.g. 100 characters gives a size of 202.
                        int longueur = mi.condSEI.Length;
                        longueur++;
                        myCommand.Parameters.Add("@condSEI", OleDbType.Char, longueur * 2).Value = mi.condSEI;
                    }
                    // Logged just before execution; the text shows the ? placeholders, not the
                    // bound values.
                    TELREVEX.AjouteDebug("updateModifsScheduleGroups:" + query);
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();

                }

            }
            catch (Exception e)
            {
                error = e.Message;
                // Unlike the rename, the failure is logged with the method name as well as stored
                // in error.
                TELREVEX.AjouteDebug("updateModifsScheduleGroups error:" + error);
            }
            finally
            {
                // fermer la connection, obligatoire!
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
                int duree = System.Environment.TickCount & Int32.MaxValue;
                duree = duree - debutT;
                TELREVEX.AjouteDebug("updateModifsScheduleGroups: duration of SQL: " + duree.ToString() + "ms");
            }
            return;
        }

        /// <summary>
        /// Deletes group id and its items on the caller's already open connection and, when dirType
        /// is 1, first deletes the whole subtree below it. It has no catch of its own, so any
        /// exception goes up to the caller; ScheduleGroupsDelete catches it.
        /// </summary>
        public void ScheduleGroupsDelete1(ref OleDbConnection myConnection, int id, int dirType)
        {
            // Only dirType 1 searches for children; with any other value just this group and its
            // own items are removed.
            if (dirType == 1)
            {
                // recherche des enfants pour provoquer une destruction récursive
                List<int> subBranches = new List<int>();
                // Children are the rows whose level equals this group's compteur, e.g. deleting
                // group 12 finds every row with level 12.
                string query1 = "SELECT * FROM ScheduleGroups WHERE ((ScheduleGroups.level)=" + id + ");";
                OleDbCommand myCommand1 = new OleDbCommand(query1);
                myCommand1.Connection = myConnection;
                OleDbDataReader myReader1 = myCommand1.ExecuteReader();
                while (myReader1.Read())
                {
                    // A child whose first column is NULL or 0 is skipped, so the recursion never
                    // descends into id 0.
                    int sgCompteur = 0;
                    if (!myReader1.IsDBNull(0)) sgCompteur = myReader1.GetInt32(0);
                    if (sgCompteur != 0)
                    {
                        subBranches.Add(sgCompteur);
                    }
                }
                // All child ids are gathered and the reader closed before recursing, because each
                // recursive call runs its own commands on this same connection.
                myReader1.Close();
                myReader1.Dispose();
                // appel récursif sur les enfants
                for (int i = 0; i < subBranches.Count; i++)
                {
                    // Children get the same dirType, so the search repeats at every depth and
                    // leaves go first. For a chain 12 → 15 → 20, rows are deleted for 20, then 15,
                    // then 12. The recursion has no depth limit and relies on the level links
                    // containing no cycle.
                    ScheduleGroupsDelete1(ref myConnection, subBranches[i], dirType);
                }
            }
            // Items point to their group through the negated id, e.g. group 12 owns the
            // ScheduleElementItems rows with SEID -12; positive SEID values are never matched by
            // this delete.
            int linkFromSE2 = id * (-1);// l'identification se fait en négatif dans ScheduleElementItems
            string query0 = "DELETE * FROM ScheduleElementItems WHERE ((SEID)=" + linkFromSE2 + ");";
            OleDbCommand myCommand0 = new OleDbCommand(query0);
            myCommand0.Connection = myConnection;
            myCommand0.ExecuteNonQuery();
            myCommand0.Dispose();
            // detruire le groupe
            query0 = "DELETE * FROM ScheduleGroups WHERE (((ScheduleGroups.compteur)=" + id + "));";
            myCommand0 = new OleDbCommand(query0);
            myCommand0.Connection = myConnection;
            myCommand0.ExecuteNonQuery();
            myCommand0.Dispose();

        }
        /// <summary>
        /// Opens one connection and passes it to ScheduleGroupsDelete1 so the whole recursive
        /// delete shares it. The statements are not wrapped in a transaction, so rows deleted
        /// before a failure stay deleted; the failure itself is only stored in error.
        /// </summary>
        public void ScheduleGroupsDelete(int id, int dirType)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    ScheduleGroupsDeleteCE(id, dirType);
                    return;
                case 2:
                    ScheduleGroupsDeleteSQL(id, dirType);
                    return;
                default:
                    break;
            }
            OleDbConnection myConnection = null;
            int debutT = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    ScheduleGroupsDelete1(ref myConnection, id, dirType);
                }

            }
            catch (Exception e)
            {
                error = e.Message;
            }
            finally
            {
                // fermer la connection, obligatoire!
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
                int duree = System.Environment.TickCount & Int32.MaxValue;
                duree = duree - debutT;
                TELREVEX.AjouteDebug("ScheduleGroupsDelete: duration of SQL: " + duree.ToString() + "ms");
            }
            return;


        }

        /// <summary>
        /// Inserts a child under master, which is stored in level, with the given dirType and
        /// duration 0. It returns a ScheduleGroups built from those values and the new autonumber,
        /// or null if opening the connection or the insert fails.
        /// </summary>
        public ScheduleGroups ScheduleGroupsAddSubLevel(int company_ID, int master, int type, string name)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return ScheduleGroupsAddSubLevelCE(company_ID, master, type, name);
                case 2:
                    return ScheduleGroupsAddSubLevelSQL(company_ID, master, type, name);
                default:
                    break;
            }
            ScheduleGroups sg = null;
            OleDbConnection myConnection = null;
            int debutT = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // ajouter un enregistrement dans ScheduleGroupS
                    string query = "INSERT INTO ScheduleGroups([name],[level],[company_ID],[dirType],[duration]) VALUES (";
                    query = query + "?,";
                    // The parent id, company id and type are quoted literals in the text; only the
                    // name is bound, at the single ? position.
                    query = query + "'" + master + "',";
                    query = query + "'" + company_ID + "',";
                    query = query + "'" + type + "',";
                    query = query + "'0');";
                    // The trace runs before the null check, and concatenating a null name adds
                    // nothing, so the log line then ends with "name:".
                    TELREVEX.AjouteDebug("ScheduleGroupsAddSubLevel:" + master.ToString() + " name:" + name);
                    // A null name is stored as an empty string, never as NULL.
                    if (name == null) name = "";
                    OleDbCommand myCommand = new OleDbCommand(query);
                    myCommand.Parameters.Add("@name", OleDbType.Char, 50).Value = name;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    // récupérer l'autonumber créé
                    query = "Select @@Identity";
                    myCommand.CommandText = query;
                    sg = new ScheduleGroups();
                    sg.company_ID = company_ID;
                    sg.dirType = type;
                    // The returned object sets _name rather than name, and leaves title,
                    // description, paramSEI and condSEI unset.
                    sg._name = name;
                    sg.level = master;
                    // The autonumber is read with @@Identity on the same command and connection as
                    // the insert, as in the root creation.
                    sg.compteur = (int)myCommand.ExecuteScalar();
                    myCommand.Dispose();
                }

            }
            catch (Exception e)
            {
                error = e.Message;
            }
            finally
            {
                // fermer la connection, obligatoire!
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
                int duree = System.Environment.TickCount & Int32.MaxValue;
                duree = duree - debutT;
                TELREVEX.AjouteDebug("ScheduleGroupsAddSubLevel: duration of SQL: " + duree.ToString() + "ms");
            }
            return sg;
        }
        /// <summary>
        /// Performs the same insert and returns the same kind of object as
        /// ScheduleGroupsAddSubLevel, but takes the parent as level and its arguments in another
        /// order, with name first and company_ID last.
        /// </summary>
        public ScheduleGroups creeScheduleGroup(string name, int level, int type, int company_ID)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return creeScheduleGroupCE(name, level, type, company_ID);
                case 2:
                    return creeScheduleGroupSQL(name, level, type, company_ID);
                default:
                    break;
            }
            ScheduleGroups sg = null;
            OleDbConnection myConnection = null;
            int debutT = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // ajouter un enregistrement dans ScheduleGroupS
                    string query = "INSERT INTO ScheduleGroups([name],[level],[company_ID],[dirType],[duration]) VALUES (";
                    query = query + "?,";
                    query = query + "'" + level + "',";
                    query = query + "'" + company_ID + "',";
                    query = query + "'" + type + "',";
                    query = query + "'0');";
                    // The trace uses the ScheduleGroupsAddSubLevel label, so log lines from this
                    // method and that one look the same.
                    TELREVEX.AjouteDebug("ScheduleGroupsAddSubLevel:" + level.ToString() + " name:" + name);
                    if (name == null) name = "";
                    OleDbCommand myCommand = new OleDbCommand(query);
                    myCommand.Parameters.Add("@name", OleDbType.Char, 50).Value = name;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    // récupérer l'autonumber créé
                    query = "Select @@Identity";
                    myCommand.CommandText = query;
                    sg = new ScheduleGroups();
                    sg.company_ID = company_ID;
                    sg.dirType = type;
                    sg._name = name;
                    sg.level = level;
                    sg.compteur = (int)myCommand.ExecuteScalar();
                    myCommand.Dispose();
                }

            }
            catch (Exception e)
            {
                error = e.Message;
            }
            finally
            {
                // fermer la connection, obligatoire!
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
                int duree = System.Environment.TickCount & Int32.MaxValue;
                duree = duree - debutT;
                TELREVEX.AjouteDebug("creeScheduleGroup: duration of SQL: " + duree.ToString() + "ms");
            }
            return sg;
        }
        /// <summary>
        /// Inserts sg's name, level and company_ID with dirType and duration both fixed at 0. It
        /// returns the new compteur, or 0 when anything fails, and never writes the id back into
        /// sg.
        /// </summary>
        public int ScheduleGroupsCreateGroup(ScheduleGroups sg)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return ScheduleGroupsCreateGroupCE(sg);
                case 2:
                    return ScheduleGroupsCreateGroupSQL(sg);
                default:
                    break;
            }
            int retour = 0;
            OleDbConnection myConnection = null;
            int debutT = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                // These fields are read inside the try, so a null sg raises an exception that the
                // catch turns into a return value of 0.
                int company_ID = sg.company_ID;
                int level = sg.level;
                string name = sg.name;


                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // ajouter un enregistrement dans ScheduleGroupS
                    string query = "INSERT INTO ScheduleGroups([name],[level],[company_ID],[dirType],[duration]) VALUES (";
                    query = query + "?,";
                    query = query + "'" + level + "',";
                    query = query + "'" + company_ID + "',";
                    query = query + "'0',";
                    query = query + "'0');";
                    TELREVEX.AjouteDebug("ScheduleGroupsAddSubLevel:" + level.ToString() + " name:" + name);
                    // A null name is bound as an empty string; the trace above has already run
                    // with the original value.
                    if (name == null) name = "";
                    OleDbCommand myCommand = new OleDbCommand(query);
                    myCommand.Parameters.Add("@name", OleDbType.Char, 50).Value = name;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    // récupérer l'autonumber créé
                    query = "Select @@Identity";
                    myCommand.CommandText = query;
                    retour = (int)myCommand.ExecuteScalar();
                    myCommand.Dispose();
                }

            }
            catch (Exception e)
            {
                error = e.Message;
            }
            finally
            {
                // fermer la connection, obligatoire!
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
                int duree = System.Environment.TickCount & Int32.MaxValue;
                duree = duree - debutT;
                TELREVEX.AjouteDebug("ScheduleGroupsCreateGroup: duration of SQL: " + duree.ToString() + "ms");
            }
            return retour;
        }

        // GESTION DES MediaItems
        public List<SEItem> readAllSEItemOfScheduleGroup(int compteur)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return readAllSEItemOfScheduleGroupCE(compteur);
                case 2:
                    return readAllSEItemOfScheduleGroupSQL(compteur);
                default:
                    break;
            }
            // On this path a compteur of 0 returns null rather than an empty list, before any
            // connection is opened; the CE and SQL paths have already returned and are not
            // affected by this check.
            if (compteur == 0) return null;
            List<SEItem> liste = new List<SEItem>();
            OleDbConnection myConnection = null;
            int debutT = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                // Pure reads use myConnectionStringRead instead of myConnectionString.
                myConnection = new OleDbConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    // lire les MediaItems
                    myConnection.Open();
                    // Items are stored under the negated group id, e.g. group 7 reads the rows
                    // with SEID -7, the same link ScheduleGroupsDelete1 removes, and they come
                    // back sorted by their order column.
                    int medGroup = -(compteur);
                    string query1 = "SELECT ScheduleElementItems.* FROM ScheduleElementItems WHERE (((ScheduleElementItems.SEID)=" + medGroup + ")) ORDER BY ScheduleElementItems.order;";
                    OleDbCommand myCommand1 = new OleDbCommand(query1);
                    myCommand1.Connection = myConnection;
                    OleDbDataReader myReader1 = myCommand1.ExecuteReader();
                    while (myReader1.Read())
                    {
                        // readSEItem turns the current row into an SEItem; rows are added in query
                        // order.
                        SEItem sei = readSEItem(myReader1);
                        liste.Add(sei);
                    }
                    myReader1.Close();
                    myReader1.Dispose();
                }
            }
            catch (Exception e)
            {
                // After a failure the list is returned with whatever rows were read before the
                // error.
                error = e.Message;
            }
            finally
            {
                // fermer la connection, obligatoire!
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
                int duree = System.Environment.TickCount & Int32.MaxValue;
                duree = duree - debutT;
                TELREVEX.AjouteDebug("readAllSEItemOfScheduleGroup: duration of SQL: " + duree.ToString() + "ms");
            }
            return liste;
        }
        /// <summary>
        /// Returns true when at least one ScheduleElementItems row references compteur in
        /// MediaItemID. It returns false when none does, when compteur is 0, or when the query
        /// fails.
        /// </summary>
        public bool testeSiMediaItemUtilise(int compteur)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return testeSiMediaItemUtiliseCE(compteur);
                case 2:
                    return testeSiMediaItemUtiliseSQL(compteur);
                default:
                    break;
            }
            if (compteur == 0) return false;
            OleDbConnection myConnection = null;
            int debutT = System.Environment.TickCount & Int32.MaxValue;
            bool retour = false;
            try
            {
                myConnection = new OleDbConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    // lire les MediaItems
                    myConnection.Open();
                    int medGroup = compteur;
                    string query1 = "SELECT ScheduleElementItems.* FROM ScheduleElementItems WHERE ((ScheduleElementItems.MediaItemID)=" + medGroup + ");";
                    OleDbCommand myCommand1 = new OleDbCommand(query1);
                    myCommand1.Connection = myConnection;
                    OleDbDataReader myReader1 = myCommand1.ExecuteReader();
                    // One matching row answers the question, so only the first Read is used and
                    // the other rows are never fetched.
                    if (myReader1.Read())
                    {
                        retour = true;
                    }
                    myReader1.Close();
                    myReader1.Dispose();
                }
            }
            catch (Exception e)
            {
                // A failed query leaves retour false, so an error reads the same as "not used" to
                // the caller.
                error = e.Message;
            }
            finally
            {
                // fermer la connection, obligatoire!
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
                int duree = System.Environment.TickCount & Int32.MaxValue;
                duree = duree - debutT;
                TELREVEX.AjouteDebug("readAllSEItemOfScheduleGroup: duration of SQL: " + duree.ToString() + "ms");
            }
            return retour;
        }
        public void saveScheduleGroup(ScheduleGroups sg)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    saveScheduleGroupCE(sg);
                    return;
                case 2:
                    saveScheduleGroupSQL(sg);
                    return;
                default:
                    break;
            }
            // A null sg returns before any connection is opened on this path.
            if (sg == null) return;
            OleDbConnection myConnection = null;
            int debutT = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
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
                // fermer la connection, obligatoire!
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
                int duree = System.Environment.TickCount & Int32.MaxValue;
                duree = duree - debutT;
                TELREVEX.AjouteDebug("saveScheduleGroup: duration of SQL: " + duree.ToString() + "ms");
            }
        }

        // GESTION DES Companies

        public List<CompaniesLevels> getCompaniesLevelsList(int company_ID)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return getCompaniesLevelsListCE(company_ID);
                case 2:
                    return getCompaniesLevelsListSQL(company_ID);
                default:
                    break;
            }
            List<CompaniesLevels> liste = new List<CompaniesLevels>();
            OleDbConnection myConnection = null;
            int debutT = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                // Reads every row of the Companies table through the read-only connection string,
                // sorted by Name.
                myConnection = new OleDbConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    // construction de la listbox
                    myConnection.Open();
                    string query0 = "SELECT * FROM Companies ORDER BY Companies.Name;";
                    OleDbCommand myCommand0 = new OleDbCommand(query0);
                    myCommand0.Connection = myConnection;
                    OleDbDataReader myReader0 = myCommand0.ExecuteReader();
                    while (myReader0.Read())
                    {
                        CompaniesLevels cl = new CompaniesLevels();
                        // Columns are read by position: 0 compteur, 1 name, 2 password, 3 level, 4
                        // passwordforRegister; a NULL cell leaves that field at its default.
                        if (!myReader0.IsDBNull(0)) cl.compteur = myReader0.GetInt32(0);
                        if (!myReader0.IsDBNull(1)) cl.name = myReader0.GetString(1);
                        if (!myReader0.IsDBNull(2)) cl.password = myReader0.GetString(2);
                        if (!myReader0.IsDBNull(3)) cl.level = myReader0.GetInt32(3);
                        if (!myReader0.IsDBNull(4)) cl.passwordforRegister = myReader0.GetString(4);
                        liste.Add(cl);
                    }
                    myReader0.Close();
                    myReader0.Dispose();
                }

            }
            catch (Exception e)
            {
                // The message is stored and logged, and the rows read before the failure are still
                // returned.
                error = e.Message;
                TELREVEX.AjouteDebug(error);
            }
            finally
            {
                // fermer la connection, obligatoire!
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
                int duree = System.Environment.TickCount & Int32.MaxValue;
                duree = duree - debutT;
                TELREVEX.AjouteDebug("getCompaniesLevelsList: duration of SQL: " + duree.ToString() + "ms");
            }
            return liste;
        }
        /// <summary>
        /// Sets [key] to the name argument and [key1] to '0' on the company whose companyID equals
        /// id; unlike the other methods it does no timing trace.
        /// </summary>
        public void matru(int id, string name)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    matruCE(id, name);
                    return;
                case 2:
                    matruSQL(id, name);
                    return;
                default:
                    break;
            }

            OleDbConnection myConnection = null;
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string query = "UPDATE Companies SET Companies.[key]=?,Companies.[key1]='0'";
                    query = query + " WHERE ((Companies.companyID)=" + id + ");";
                    OleDbCommand myCommand = new OleDbCommand(query);
                    // A null or empty name is bound as "", and any other value is sized (length +
                    // 1) * 2, e.g. 20 characters gives 42.
                    if (name == null || name == "")
                        myCommand.Parameters.Add("@key", OleDbType.Char, 50).Value = "";
                    else
                    {
                        int longueur = name.Length;
                        longueur++;
                        myCommand.Parameters.Add("@key", OleDbType.Char, longueur * 2).Value = name;
                    }
                    // The single ? is filled by this one parameter, and [key1] is always reset to
                    // '0' in the same statement.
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
                // fermer la connection, obligatoire!
                if (myConnection != null)
                {
                    if (myConnection.State == System.Data.ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Updates both Name and password of the company whose companyID equals cl.compteur. The
        /// two parameters are bound in that order to match the two ? markers, each declared as 50
        /// characters.
        /// </summary>
        public void CompaniesRename(CompaniesLevels cl)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    CompaniesRenameCE(cl);
                    return;
                case 2:
                    CompaniesRenameSQL(cl);
                    return;
                default:
                    break;
            }
            OleDbConnection myConnection = null;
            int debutT = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string query = "UPDATE Companies SET Companies.[Name]=?,Companies.[password]=?";
                    query = query + " WHERE ((Companies.companyID)=" + cl.compteur + ");";
                    // The logged text carries the CompaniesLevelsRename label and shows
                    // placeholders, not the name or password values.
                    TELREVEX.AjouteDebug("CompaniesLevelsRename:" + query);
                    OleDbCommand myCommand = new OleDbCommand(query);
                    // cl.name and cl.password are bound as they are, without the null-to-empty
                    // step used elsewhere in this file.
                    myCommand.Parameters.Add("@Name", OleDbType.Char, 50).Value = cl.name;
                    myCommand.Parameters.Add("@password", OleDbType.Char, 50).Value = cl.password;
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
                // fermer la connection, obligatoire!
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
                int duree = System.Environment.TickCount & Int32.MaxValue;
                duree = duree - debutT;
                TELREVEX.AjouteDebug("CompaniesRename: duration of SQL: " + duree.ToString() + "ms");
            }
            return;


        }


        /// <summary>
        /// Changes only the Name column of the Companies row whose companyID equals id, leaving the
        /// password untouched.
        /// </summary>
        public void CompaniesLevelsRename(int id, string name)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    CompaniesLevelsRenameCE(id, name);
                    return;
                case 2:
                    CompaniesLevelsRenameSQL(id, name);
                    return;
                default:
                    break;
            }
            OleDbConnection myConnection = null;
            int debutT = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string query = "UPDATE Companies SET Companies.[Name]=?";
                    query = query + " WHERE ((Companies.companyID)=" + id + ");";
                    TELREVEX.AjouteDebug("CompaniesLevelsRename:" + query);
                    OleDbCommand myCommand = new OleDbCommand(query);
                    // The name is bound as is, at the single ? position, as a 50-character
                    // parameter.
                    myCommand.Parameters.Add("@Name", OleDbType.Char, 50).Value = name;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();

                }

            }
            catch (Exception e)
            {
                // A failure is only stored in error, and the trace below still runs.
                error = e.Message;
            }
            finally
            {
                // fermer la connection, obligatoire!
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
                int duree = System.Environment.TickCount & Int32.MaxValue;
                duree = duree - debutT;
                TELREVEX.AjouteDebug("CompaniesLevelsRename: duration of SQL: " + duree.ToString() + "ms");
            }
            return;


        }
    }
}
