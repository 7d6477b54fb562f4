/*
 * Reads, creates, renames, updates and deletes rows of the ScheduleGroups table in a SQL Server
 * Compact database, and also reads the Companies table. Each method opens its own SqlCeConnection,
 * using myConnectionStringRead for pure reads and myConnectionString for writes, and closes and
 * disposes it in a finally block. Groups form a tree: a row's level column holds the compteur of
 * its parent, and the items of a group live in ScheduleElementItems with SEID set to the group's
 * compteur negated. Exceptions are caught, their message stored in the shared error field and
 * usually passed to TELREVEX.AjouteDebug, so callers see null, an empty or partial list, or 0
 * instead of an exception. When TELREVEX.traceDuration is set, each method logs its elapsed
 * milliseconds.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Net.Mail;
using System.Text;
using System.Security.Cryptography;
using System.Data.Odbc;
using System.Collections.Generic;
using QuaviZo.sources;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        //////////////////////////////////////
        /// ScheduleGroups
        public ScheduleGroups getScheduleGroupsCE(int ID)
        {
            // Looks up one group by its compteur. rett stays null when no row matches, and also
            // when opening or querying fails, in which case the message is left in error.
            ScheduleGroups rett = null;
            SqlCeConnection myConnection = null;
            // Masking with Int32.MaxValue clears the sign bit, so the start tick is never negative
            // even after TickCount wraps; for example -5 & Int32.MaxValue gives 2147483643.
            int start1 = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlCeConnection(myConnectionStringRead); //on utilise le readonly pour les performances
                if (myConnection != null)
                {
                    myConnection.Open();
                    string monSelect = "SELECT * FROM ScheduleGroups WHERE (((ScheduleGroups.compteur)=" + ID + ")) ORDER BY ScheduleGroups.name;";
                    SqlCeCommand myCommand = new SqlCeCommand(monSelect);
                    myCommand.Connection = myConnection;
                    SqlCeDataReader scmReader = myCommand.ExecuteReader();
                    // Only the first row is read. Columns are read by position under SELECT *: 0
                    // compteur, 1 level, 2 name, 3 company_ID, 4 dirType, 5 duration, 6 title, 7
                    // description, 8 paramSEI, 9 condSEI. Reordering or inserting columns in the
                    // table would shift these reads and make the typed getters throw or assign the
                    // wrong values.
                    if (scmReader.Read())
                    {
                        ScheduleGroups mi = new ScheduleGroups();
                        // Each IsDBNull test guards the typed getter, which would throw on NULL; a
                        // NULL column leaves the property at whatever value a new ScheduleGroups
                        // already holds.
                        if (!scmReader.IsDBNull(0))
                        {
                            mi.compteur = scmReader.GetInt32(0);
                        }
                        if (!scmReader.IsDBNull(1))
                        {
                            mi.level = scmReader.GetInt32(1);
                        }
                        if (!scmReader.IsDBNull(2))
                        {
                            mi.name = scmReader.GetString(2);
                        }
                        if (!scmReader.IsDBNull(3))
                        {
                            mi.company_ID = scmReader.GetInt32(3);
                        }
                        if (!scmReader.IsDBNull(4))
                        {
                            mi.dirType = scmReader.GetInt32(4);
                        }
                        if (!scmReader.IsDBNull(5))
                        {
                            // The column is stored in the _duration field directly, while
                            // updateModifsScheduleGroupsCE reads mi.duration when writing it back.
                            mi._duration = scmReader.GetInt32(5);
                        }
                        if (!scmReader.IsDBNull(6))
                        {
                            mi.title = scmReader.GetString(6);
                        }
                        if (!scmReader.IsDBNull(7))
                        {
                            mi.description = scmReader.GetString(7);
                        }
                        if (!scmReader.IsDBNull(8))
                        {
                            mi.paramSEI = scmReader.GetString(8);
                        }
                        if (!scmReader.IsDBNull(9))
                        {
                            mi.condSEI = scmReader.GetString(9);
                        }
                        rett = mi;
                    }
                    scmReader.Close();
                    scmReader.Dispose();
                }
            }
            catch (Exception e)
            {
                // Any failure, such as a connection that will not open, a missing table or a
                // column of an unexpected type, ends here. The caller must check for a null result
                // and read error to learn the cause.
                error = e.Message;
                TELREVEX.AjouteDebug("getScheduleGroupsCE error=" + error);
            }
            finally
            {
                // The finally block runs on both success and failure. A connection whose Open
                // threw is not in the Open state, so it is disposed without Close.
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                // This is the elapsed time in milliseconds. It is logged only when
                // TELREVEX.traceDuration is set.
                int duration = (System.Environment.TickCount & Int32.MaxValue) - start1;
                TELREVEX.AjouteDebug("getScheduleGroupsList: duration of SQL: " + duration.ToString() + "ms");
            }
            return rett;
        }
        /// <summary>
        /// Returns all groups of one company sorted by name, and makes sure the list is never empty
        /// on success. If the company has no groups yet, a root row named "Groups" with level 0,
        /// dirType 1 and duration 0 is inserted and returned as the only element. On failure the
        /// list holds whatever rows were added before the exception.
        /// </summary>
        public List<ScheduleGroups> getScheduleGroupsListCE(int company_ID)
        {
            System.Collections.Generic.List<ScheduleGroups> retour = new System.Collections.Generic.List<ScheduleGroups>();
            SqlCeConnection myConnection = null;
            // The elapsed time logged below covers both the read and, when it happens, the root
            // insert.
            int start1 = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlCeConnection(myConnectionStringRead); //on utilise le readonly pour les performances
                if (myConnection != null)
                {
                    myConnection.Open();
                    string monSelect = "SELECT * FROM ScheduleGroups WHERE (((ScheduleGroups.company_ID)=" + company_ID + ")) ORDER BY ScheduleGroups.name;";
                    SqlCeCommand myCommand = new SqlCeCommand(monSelect);
                    myCommand.Connection = myConnection;
                    SqlCeDataReader scmReader = myCommand.ExecuteReader();
                    // Rows are mapped by the same column positions as in getScheduleGroupsCE and
                    // appended in name order.
                    while (scmReader.Read())
                    {
                        ScheduleGroups mi = new ScheduleGroups();
                        if (!scmReader.IsDBNull(0))
                        {
                            mi.compteur = scmReader.GetInt32(0);
                        }
                        if (!scmReader.IsDBNull(1))
                        {
                            mi.level = scmReader.GetInt32(1);
                        }
                        if (!scmReader.IsDBNull(2))
                        {
                            mi.name = scmReader.GetString(2);
                        }
                        if (!scmReader.IsDBNull(3))
                        {
                            mi.company_ID = scmReader.GetInt32(3);
                        }
                        if (!scmReader.IsDBNull(4))
                        {
                            mi.dirType = scmReader.GetInt32(4);
                        }
                        if (!scmReader.IsDBNull(5))
                        {
                            mi._duration = scmReader.GetInt32(5);
                        }
                        if (!scmReader.IsDBNull(6))
                        {
                            mi.title = scmReader.GetString(6);
                        }
                        if (!scmReader.IsDBNull(7))
                        {
                            mi.description = scmReader.GetString(7);
                        }
                        if (!scmReader.IsDBNull(8))
                        {
                            mi.paramSEI = scmReader.GetString(8);
                        }
                        if (!scmReader.IsDBNull(9))
                        {
                            mi.condSEI = scmReader.GetString(9);
                        }
                        retour.Add(mi);
                    }
                    scmReader.Close();
                    scmReader.Dispose();
                    // An empty result means the company has no root group. The insert needs write
                    // access, so the read-only connection is closed and disposed first.
                    // myConnection is then reassigned, so the finally block releases the new
                    // read-write connection and not the disposed one.
                    if (retour.Count == 0)
                    {
                        //on crée un level 0
                        //on passe en mode ReadWrite pour écrire
                        if (myConnection.State == ConnectionState.Open)
                        {
                            myConnection.Close();
                        }
                        myConnection.Dispose();
                        myConnection = new SqlCeConnection(myConnectionString); //là on a besoin de ReadWrite
                        if (myConnection != null)
                        {
                            myConnection.Open();

                            // Only the name goes through the ? placeholder. The integers are
                            // written as quoted literals; for company_ID 7 the text ends with
                            // VALUES (?,'0','7','1','0').
                            string szUpdQuery = "INSERT INTO ScheduleGroups([name],[level],[company_ID],[dirType],[Duration]) VALUES (";
                            szUpdQuery += "?,";
                            szUpdQuery += "'" + 0 + "',";
                            szUpdQuery += "'" + company_ID + "',";
                            szUpdQuery += "'" + 1 + "',";
                            szUpdQuery += "'" + 0 + "');";
                            myCommand = new SqlCeCommand(szUpdQuery);
                            // The value binds to the single ? by position; the label "@name" does
                            // not select the placeholder.
                            myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = "Groups";
                            myCommand.Connection = myConnection;
                            myCommand.ExecuteNonQuery();
                            // @@Identity returns the last identity value generated on this
                            // connection. It must run on the same open connection right after the
                            // INSERT to give the new row's compteur.
                            szUpdQuery = "Select @@Identity";
                            myCommand.CommandText = szUpdQuery;
                            // The returned object is built from the inserted values rather than
                            // read back, so title, description, paramSEI and condSEI are left as a
                            // new ScheduleGroups has them.
                            ScheduleGroups mi = new ScheduleGroups();
                            mi.compteur = Convert.ToInt32(myCommand.ExecuteScalar());
                            mi.level = 0;
                            mi.name = "Groups";
                            mi.company_ID = company_ID;
                            mi.dirType = 1;
                            mi._duration = 0;
                            retour.Add(mi);
                            myCommand.Dispose();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("getScheduleGroupsList error=" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int duration = (System.Environment.TickCount & Int32.MaxValue) - start1;
                TELREVEX.AjouteDebug("getScheduleGroupsList: duration of SQL: " + duration.ToString() + "ms");
            }
            return retour;
        }
        /// <summary>
        /// Renames one group, matched by compteur, through an NVarChar(50) parameter. Unlike
        /// updateModifsScheduleGroupsCE, the name is not passed through valideLongueur first. The
        /// method returns nothing, so a failure shows only in error and the debug log.
        /// </summary>
        public void ScheduleGroupsRenameCE(int id, string name)
        {
            SqlCeConnection myConnection = null;
            int start1 = System.Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string szUpdQuery = "UPDATE ScheduleGroups SET ScheduleGroups.[name]=?";
                    szUpdQuery += " WHERE ((ScheduleGroups.compteur)=" + id + ");";
                    // The logged text contains the ? placeholder, not the new name.
                    TELREVEX.AjouteDebug("ScheduleGroupsRename:" + szUpdQuery);
                    SqlCeCommand myCommand = new SqlCeCommand(szUpdQuery);
                    myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = name;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }

            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("ScheduleGroupsRename error=" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int duration = (System.Environment.TickCount & Int32.MaxValue) - start1;
                TELREVEX.AjouteDebug("ScheduleGroupsRename: duration of SQL: " + duration.ToString() + "ms");
            }
        }
        /// <summary>
        /// Writes name, title, description, paramSEI, condSEI and duration of an existing group
        /// matched by mi.compteur; level, company_ID and dirType are not touched. A null mi throws
        /// inside the try and is caught, so it only sets error.
        /// </summary>
        public void updateModifsScheduleGroupsCE(ScheduleGroups mi)
        {
            SqlCeConnection myConnection = null;
            int start1 = System.Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    // name, title and description are passed through valideLongueur with the same
                    // limits as their parameter sizes (50, 255, 255). The results are assigned
                    // back into mi, so the caller's object changes even if the update later fails.
                    mi.name = valideLongueur(mi.name, 50);
                    mi.title = valideLongueur(mi.title, 255);
                    mi.description = valideLongueur(mi.description, 255);
                    myConnection.Open();
                    // The five ? placeholders are bound by position. The Parameters.Add calls
                    // below must stay in the order name, title, description, paramSEI, condSEI.
                    // Duration is concatenated as a quoted literal from mi.duration.
                    string updateScheduleGroups = "UPDATE ScheduleGroups SET name=?,title=?,description=?,paramSEI=?,condSEI=?,[Duration]='" + mi.duration.ToString() + "'" +
                                " WHERE ((ScheduleGroups.[compteur])=" + mi.compteur + ");";
                    SqlCeCommand myCommand = new SqlCeCommand(updateScheduleGroups);
                    myCommand.Connection = myConnection;
                    // Null and empty values both become "", so a cleared field is stored as an
                    // empty string rather than NULL.
                    if (mi.name != null && mi.name != "")
                    {
                        myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = mi.name.ToString();
                    }
                    else
                    {
                        myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = "";
                    }
                    if (mi.title != null && mi.title != "")
                    {
                        myCommand.Parameters.Add("@title", SqlDbType.NVarChar, 255).Value = mi.title.ToString();
                    }
                    else
                    {
                        myCommand.Parameters.Add("@title", SqlDbType.NVarChar, 255).Value = "";
                    }
                    if (mi.description != null && mi.description != "")
                    {
                        myCommand.Parameters.Add("@description", SqlDbType.NVarChar, 255).Value = mi.description.ToString();
                    }
                    else
                    {
                        myCommand.Parameters.Add("@description", SqlDbType.NVarChar, 255).Value = "";
                    }
                    // paramSEI gets no length check. Its parameter size is derived from the text,
                    // so a 100-character value gives l = 101 and a declared size of 202. An empty
                    // or null value is sent as "" with size 255.
                    if (mi.paramSEI != null && mi.paramSEI != "")
                    {
                        int l = mi.paramSEI.Length;
                        l = l + 1;
                        myCommand.Parameters.Add("@paramSEI", SqlDbType.NVarChar, l * 2).Value = mi.paramSEI.ToString();
                    }
                    else
                    {
                        myCommand.Parameters.Add("@paramSEI", SqlDbType.NVarChar, 255).Value = "";
                    }
                    if (mi.condSEI != null && mi.condSEI != "")
                    {
                        // condSEI is sized the same way; for a 40-character value, l becomes 41
                        // and the size 82.
                        int l = mi.condSEI.Length;
                        l = l + 1;
                        myCommand.Parameters.Add("@condSEI", SqlDbType.NVarChar, l * 2).Value = mi.condSEI.ToString();
                    }
                    else
                    {
                        myCommand.Parameters.Add("@condSEI", SqlDbType.NVarChar, 255).Value = "";
                    }
                    // The log shows the command with placeholders, not the bound values.
                    TELREVEX.AjouteDebug("updateModifsScheduleGroups:" + updateScheduleGroups);
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }

            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("updateModifsScheduleGroups error:" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int duration = (System.Environment.TickCount & Int32.MaxValue) - start1;
                TELREVEX.AjouteDebug("updateModifsScheduleGroups: duration of SQL: " + duration.ToString() + "ms");
            }
        }
        /// <summary>
        /// Deletes group id on a connection the caller has already opened and will close. When
        /// dirType is 1, it first deletes every group whose level equals id, recursively. Each
        /// recursion receives the same dirType, so every descendant is also searched for children.
        /// Exceptions are not caught here; they propagate to ScheduleGroupsDeleteCE.
        /// </summary>
        public void ScheduleGroupsDelete1CE(ref SqlCeConnection myConnection, int id, int dirType)
        {
            if (dirType == 1)
            {

                // Child keys are collected into a list, and the reader is closed before recursing.
                // Each recursive call runs its own commands on the same connection.
                System.Collections.Generic.List<int> retour = new System.Collections.Generic.List<int>();
                string monSelect = "SELECT * FROM ScheduleGroups WHERE ((ScheduleGroups.level)=" + id + ");";
                SqlCeCommand myCommand = new SqlCeCommand(monSelect);
                myCommand.Connection = myConnection;
                SqlCeDataReader scmReader = myCommand.ExecuteReader();
                while (scmReader.Read())
                {
                    int IDN = 0;
                    // A NULL or zero key is skipped, so such a row is never used as the id of a
                    // recursive delete.
                    if (!scmReader.IsDBNull(0))
                    {
                        IDN = scmReader.GetInt32(0);
                    }

                    if (IDN != 0)
                    {
                        retour.Add(IDN);
                    }
                }
                scmReader.Close();
                scmReader.Dispose();

                // Recursion is depth first, so the deepest groups and their items are removed
                // before their parents.
                for (int i = 0; i < retour.Count; i++)
                {
                    ScheduleGroupsDelete1CE(ref myConnection, retour[i], dirType);
                }
            }
            //on supprime les ScheduleElementItem dont SEID==-valeur du groupe
            int jj = -id;
            SqlCeCommand myCommand1 = new SqlCeCommand("DELETE  FROM ScheduleElementItems WHERE ((SEID)=" + jj + ");");
            myCommand1.Connection = myConnection;
            myCommand1.ExecuteNonQuery();
            myCommand1.Dispose();
            // The row goes after its items; for id 12, items with SEID -12 are deleted first, then
            // the group with compteur 12.
            SqlCeCommand myCommand2 = new SqlCeCommand("DELETE  FROM ScheduleGroups WHERE (((ScheduleGroups.compteur)=" + id + "));");
            myCommand2.Connection = myConnection;
            myCommand2.ExecuteNonQuery();
            myCommand2.Dispose();

        }
        /// <summary>
        /// Opens a read-write connection and passes it by ref to ScheduleGroupsDelete1CE, which
        /// does all the work. Any exception from any depth of the recursion is caught here, and the
        /// connection is released in finally either way. With a dirType other than 1, only group id
        /// and its items are deleted.
        /// </summary>
        public void ScheduleGroupsDeleteCE(int id, int dirType)
        {
            SqlCeConnection myConnection = null;
            int start1 = System.Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    ScheduleGroupsDelete1CE(ref myConnection, id, dirType);
                }

            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("ScheduleGroupsDelete: error=" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int duration = (System.Environment.TickCount & Int32.MaxValue) - start1;
                TELREVEX.AjouteDebug("ScheduleGroupsDelete: duration of SQL: " + duration.ToString() + "ms");
            }
        }
        /// <summary>
        /// Inserts a child of the group whose compteur is master and returns it with its new
        /// compteur. A null name is stored as "". If opening or the INSERT fails, null is returned
        /// and the message is kept in error.
        /// </summary>
        public ScheduleGroups ScheduleGroupsAddSubLevelCE(int company_ID, int master, int type, string name)
        {
            ScheduleGroups retour = null;
            SqlCeConnection myConnection = null;
            int start1 = System.Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();

                    string szUpdQuery = "INSERT INTO ScheduleGroups([name],[level],[company_ID],[dirType],[duration]) VALUES (";
                    szUpdQuery += "?,";
                    // master goes into the level column, which is how children are found later.
                    // For master 12, company_ID 3 and type 1, the text ends with VALUES
                    // (?,'12','3','1','0').
                    szUpdQuery += "'" + master + "',";
                    szUpdQuery += "'" + company_ID + "',";
                    szUpdQuery += "'" + type + "',";
                    szUpdQuery += "'0');";
                    TELREVEX.AjouteDebug("ScheduleGroupsAddSubLevel:" + master.ToString() + " name:" + name);
                    // The name is not part of the query text, so replacing null only has to happen
                    // before the parameter is bound.
                    if (name == null)
                    {
                        name = "";
                    }
                    SqlCeCommand myCommand = new SqlCeCommand(szUpdQuery);
                    myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = name;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    // The identity is read on the same connection right after the INSERT, as in
                    // getScheduleGroupsListCE.
                    szUpdQuery = "Select @@Identity";
                    myCommand.CommandText = szUpdQuery;
                    retour = new ScheduleGroups();
                    retour.company_ID = company_ID;
                    retour.dirType = type;
                    // The name goes into _name directly, while the readers fill name.
                    retour._name = name;
                    retour.level = master;
                    retour.compteur = Convert.ToInt32(myCommand.ExecuteScalar());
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
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int duration = (System.Environment.TickCount & Int32.MaxValue) - start1;
                TELREVEX.AjouteDebug("ScheduleGroupsAddSubLevel: duration of SQL: " + duration.ToString() + "ms");
            }
            return retour;
        }
        /// <summary>
        /// Performs the same insert as ScheduleGroupsAddSubLevelCE with the arguments in another
        /// order (name, level, type, company_ID). level is the parent's compteur, and 0 means a
        /// root. Failures set error but are not logged, and the result is then null.
        /// </summary>
        public ScheduleGroups creeScheduleGroupCE(string name, int level, int type, int company_ID)
        {
            ScheduleGroups retour = null;
            SqlCeConnection myConnection = null;
            int start1 = System.Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();

                    string szUpdQuery = "INSERT INTO ScheduleGroups([name],[level],[company_ID],[dirType],[duration]) VALUES (";
                    szUpdQuery += "?,";
                    // For level 5, company_ID 2 and type 0, the text ends with VALUES
                    // (?,'5','2','0','0').
                    szUpdQuery += "'" + level + "',";
                    szUpdQuery += "'" + company_ID + "',";
                    szUpdQuery += "'" + type + "',";
                    szUpdQuery += "'0');";

                    TELREVEX.AjouteDebug("ScheduleGroupsAddSubLevel:" + level.ToString() + " name:" + name);
                    if (name == null)
                    {
                        name = "";
                    }
                    SqlCeCommand myCommand = new SqlCeCommand(szUpdQuery);
                    myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = name;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    szUpdQuery = "Select @@Identity";
                    myCommand.CommandText = szUpdQuery;
                    retour = new ScheduleGroups();
                    retour.company_ID = company_ID;
                    retour.dirType = type;
                    retour._name = name;
                    retour.level = level;
                    retour.compteur = Convert.ToInt32(myCommand.ExecuteScalar());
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
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int duration = (System.Environment.TickCount & Int32.MaxValue) - start1;
                TELREVEX.AjouteDebug("creeScheduleGroup: duration of SQL: " + duration.ToString() + "ms");
            }
            return retour;
        }
        /// <summary>
        /// Inserts a group from sg's name, level and company_ID and returns only the new compteur;
        /// sg itself is not updated. The result 0 means the insert or the identity read failed,
        /// with the message in error and no debug log. A null sg throws at sg.company_ID inside the
        /// try and also yields 0.
        /// </summary>
        public int ScheduleGroupsCreateGroupCE(ScheduleGroups sg)
        {
            int retour = 0;
            SqlCeConnection myConnection = null;
            int start1 = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                int company_ID = sg.company_ID;
                int level = sg.level;
                string name = sg.name;
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();

                    string szUpdQuery = "INSERT INTO ScheduleGroups([name],[level],[company_ID],[dirType],[duration]) VALUES (";
                    szUpdQuery += "?,";
                    szUpdQuery += "'" + level + "',";
                    szUpdQuery += "'" + company_ID + "',";
                    // dirType is always 0 here. ScheduleGroupsDelete1CE searches for children only
                    // when it is called with dirType 1.
                    szUpdQuery += "'0',";
                    szUpdQuery += "'0');";

                    TELREVEX.AjouteDebug("ScheduleGroupsAddSubLevel:" + level.ToString() + " name:" + name);
                    if (name == null)
                    {
                        name = "";
                    }
                    SqlCeCommand myCommand = new SqlCeCommand(szUpdQuery);
                    myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = name;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    szUpdQuery = "Select @@Identity";
                    myCommand.CommandText = szUpdQuery;
                    // retour is assigned only if ExecuteScalar succeeds, so it stays 0 on any
                    // earlier failure.
                    retour = Convert.ToInt32(myCommand.ExecuteScalar());
                    myCommand.Dispose();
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
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int duration = (System.Environment.TickCount & Int32.MaxValue) - start1;
                TELREVEX.AjouteDebug("ScheduleGroupsCreateGroup: duration of SQL: " + duration.ToString() + "ms");
            }
            return retour;
        }

        /// <summary>
        /// Returns the items of a group, meaning ScheduleElementItems rows whose SEID is the
        /// negated group compteur, in order1 order. compteur 0 returns null without opening a
        /// connection. A failure returns the list built so far, possibly empty, so callers must
        /// handle both null and empty.
        /// </summary>
        public List<SEItem> readAllSEItemOfScheduleGroupCE(int compteur)
        {
            if (compteur == 0)
            {
                return null;
            }
            System.Collections.Generic.List<SEItem> retour = new System.Collections.Generic.List<SEItem>();
            SqlCeConnection myConnection = null;
            int start1 = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlCeConnection(myConnectionStringRead); //on utilise le readonly pour les performances
                if (myConnection != null)
                {
                    myConnection.Open();
                    // Items are stored under the negated group key; compteur 12 queries SEID =
                    // -12.
                    int NegativCompteur = -compteur;
                    string monSelect = "SELECT ScheduleElementItems.* FROM ScheduleElementItems WHERE (((ScheduleElementItems.SEID)=" + NegativCompteur + ")) ORDER BY ScheduleElementItems.order1;";
                    SqlCeCommand myCommand = new SqlCeCommand(monSelect);
                    myCommand.Connection = myConnection;
                    SqlCeDataReader scmReader = myCommand.ExecuteReader();
                    while (scmReader.Read())
                    {
                        // readSEItemCE receives the reader on the current row; the while loop
                        // alone advances it.
                        SEItem se = readSEItemCE(scmReader);
                        retour.Add(se);
                    }
                    scmReader.Close();
                    scmReader.Dispose();
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("readAllSEItemOfScheduleGroup: error=" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int duration = (System.Environment.TickCount & Int32.MaxValue) - start1;
                TELREVEX.AjouteDebug("readAllSEItemOfScheduleGroup: duration of SQL: " + duration.ToString() + "ms");
            }
            return retour;
        }
        /// <summary>
        /// Reports whether any ScheduleElementItems row has MediaItemID equal to compteur. compteur
        /// 0 returns false without a query. Any error also leaves ret false, so the caller cannot
        /// tell an error from an unused item except through error.
        /// </summary>
        public bool testeSiMediaItemUtiliseCE(int compteur)
        {
            if (compteur == 0)
            {
                return false;
            }
            SqlCeConnection myConnection = null;
            int start1 = System.Environment.TickCount & Int32.MaxValue;
            bool ret = false;
            try
            {
                myConnection = new SqlCeConnection(myConnectionStringRead); //on utilise le readonly pour les performances
                if (myConnection != null)
                {
                    myConnection.Open();
                    // Unlike readAllSEItemOfScheduleGroupCE, the value is used here without
                    // negation.
                    int NegativCompteur = compteur;
                    string monSelect = "SELECT ScheduleElementItems.* FROM ScheduleElementItems WHERE ((ScheduleElementItems.MediaItemID)=" + NegativCompteur + ");";
                    SqlCeCommand myCommand = new SqlCeCommand(monSelect);
                    myCommand.Connection = myConnection;
                    SqlCeDataReader scmReader = myCommand.ExecuteReader();
                    // Only the existence of a first row matters; its columns are not read.
                    if (scmReader.Read())
                    {
                        ret = true;
                    }
                    scmReader.Close();
                    scmReader.Dispose();
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("readAllSEItemOfScheduleGroup: error=" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int duration = (System.Environment.TickCount & Int32.MaxValue) - start1;
                TELREVEX.AjouteDebug("readAllSEItemOfScheduleGroup: duration of SQL: " + duration.ToString() + "ms");
            }
            return ret;
        }
        /// <summary>
        /// A null sg returns before any connection is made. Otherwise the method opens a read-write
        /// connection and closes it in finally, and a failure to open is recorded in error.
        /// </summary>
        public void saveScheduleGroupCE(ScheduleGroups sg)
        {
            if (sg == null)
            {
                return;
            }
            SqlCeConnection myConnection = null;
            int start1 = System.Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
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
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int duration = (System.Environment.TickCount & Int32.MaxValue) - start1;
                TELREVEX.AjouteDebug("saveScheduleGroup: duration of SQL: " + duration.ToString() + "ms");
            }
        }
        /// <summary>
        /// Reads every row of Companies, sorted by Name, into CompaniesLevels objects. On failure
        /// the list holds the rows read so far, and only the bare message is logged.
        /// </summary>
        public List<CompaniesLevels> getCompaniesLevelsListCE(int company_ID)
        {
            System.Collections.Generic.List<CompaniesLevels> retour = new System.Collections.Generic.List<CompaniesLevels>();
            SqlCeConnection myConnection = null;
            int start1 = System.Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new SqlCeConnection(myConnectionStringRead); //on utilise le readonly pour les performances
                if (myConnection != null)
                {
                    myConnection.Open();
                    string monSelect = "SELECT * FROM Companies ORDER BY Companies.Name;";
                    SqlCeCommand myCommand = new SqlCeCommand(monSelect);
                    myCommand.Connection = myConnection;
                    SqlCeDataReader scmReader = myCommand.ExecuteReader();
                    while (scmReader.Read())
                    {
                        // Columns are read by position: 0 compteur, 1 name, 2 password, 3 level, 4
                        // passwordforRegister. NULL columns are skipped, as in the group readers.
                        CompaniesLevels mi = new CompaniesLevels();
                        if (!scmReader.IsDBNull(0))
                        {
                            mi.compteur = scmReader.GetInt32(0);
                        }
                        if (!scmReader.IsDBNull(1))
                        {
                            mi.name = scmReader.GetString(1);
                        }
                        if (!scmReader.IsDBNull(2))
                        {
                            mi.password = scmReader.GetString(2);
                        }
                        if (!scmReader.IsDBNull(3))
                        {
                            mi.level = scmReader.GetInt32(3);
                        }
                        if (!scmReader.IsDBNull(4))
                        {
                            mi.passwordforRegister = scmReader.GetString(4);
                        }
                        retour.Add(mi);
                    }
                    scmReader.Close();
                    scmReader.Dispose();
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
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int duration = (System.Environment.TickCount & Int32.MaxValue) - start1;
                TELREVEX.AjouteDebug("getCompaniesLevelsList: duration of SQL: " + duration.ToString() + "ms");
            }
            return retour;
        }
        //Fin
    }
}
