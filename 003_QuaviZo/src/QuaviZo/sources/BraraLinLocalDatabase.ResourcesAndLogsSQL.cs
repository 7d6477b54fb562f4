/*
 * Stores and loads three SQL Server tables, the resources of rooms and buildings, logs, and
 * notable units, through parameterized ADO.NET commands. Most operations come in pairs: a wrapper
 * opens its own connection (the read string for queries, the write string for changes), calls the
 * overload that takes a SqlConnection, and closes and disposes it in finally. That overload works
 * on the caller's open connection and leaves it open, so one connection can serve several
 * statements. Except for the two insert overloads taking a connection, every method catches
 * exceptions, stores the message in the shared error field and logs it through
 * TELREVEX.AjouteDebug.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Web;
using System.Data;
using System.Data.SqlClient;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        /// <summary>
        /// Lecture des ressources
        /// </summary>
        /// <param name="ownerId"></param>
        /// <param name="ownerType"> 1:Room 2:Batiment</param>
        /// <param name="mode"> 0: par propriétaire, sinon par compteur</param>
        public List<ressource> getressourcesSQL(int ownerId, int ownerType, int mode)
        {
            // Starts empty and is returned as it is when the connection cannot be opened, so an
            // empty list can mean either no rows or a failure; only the error field tells them
            // apart.
            List<ressource> mylist = new List<ressource>();
            SqlConnection myConnection = null;
            // Masking with Int32.MaxValue clears the sign bit, so the start tick stays in the
            // range 0 to Int32.MaxValue even after TickCount has turned negative.
            int currentTickCount = Environment.TickCount & Int32.MaxValue;
            try
            {
                // Queries use myConnectionStringRead, while every method that changes data uses
                // myConnectionString.
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The overload catches its own errors and returns the rows read so far, so a
                    // failure in the middle of reading yields a partial list rather than an
                    // exception here.
                    mylist = getressourcesSQL(myConnection, ownerId, ownerType, mode);
                }

            }
            catch (Exception e)
            {
                // Because the inner overload handles query errors itself, this catch mainly sees
                // failures to open the connection.
                error = e.Message;
                TELREVEX.AjouteDebug("getressourcesSQL: error=" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    // Close runs only on a connection that reached the Open state, but Dispose
                    // runs in every case, including after a failed Open.
                    if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                    myConnection.Dispose();
                }
            }
            // The timing is taken after finally, so it includes opening and closing the
            // connection, and it is logged even when an error was caught.
            if (TELREVEX.traceDuration)
            {
                // Both readings use the same mask; for example, a start of 1000 and an end of 1250
                // log a duration of 250 ms.
                int duration = (Environment.TickCount & Int32.MaxValue) - currentTickCount;
                TELREVEX.AjouteDebug("getressourcesSQL: duration of SQL: " + duration.ToString() + "ms");
            }
            return mylist;
        }

        /// <summary>
        /// Lecture des ressources
        /// </summary>
        /// <param name="ownerId"></param>
        /// <param name="ownerType"> 1:Room 2:Batiment</param>
        /// <param name="mode"> 0: par propriétaire, sinon par compteur</param>
        public List<ressource> getressourcesSQL(SqlConnection myConnection, int ownerId, int ownerType, int mode)
        {
            // Rows are added one by one, so if reading fails partway the catch still returns the
            // rows gathered before the failure.
            List<ressource> mylist = new List<ressource>();
            try
            {
                String query;
                // Mode 0 selects every resource of one owner by owner id and owner type; any other
                // mode treats ownerId as the row's compteur key and returns at most the rows with
                // that key, ignoring ownerType.
                if (mode == 0)
                {
                    query = "SELECT * FROM ressourcesTELREVEX WHERE (ressourcesTELREVEX.ownerId=@ownerId) AND (ressourcesTELREVEX.ownerType=@ownerType);";
                }
                else
                {
                    query = "SELECT * FROM ressourcesTELREVEX WHERE ((ressourcesTELREVEX.compteur)=@ownerId);";
                }


                SqlCommand Command = new SqlCommand(query);
                // Both parameters are added in every mode; the compteur query simply does not
                // reference @ownerType.
                Command.Parameters.Add("@ownerId", SqlDbType.Int).Value = ownerId;
                Command.Parameters.Add("@ownerType", SqlDbType.Int).Value = ownerType;
                Command.Connection = myConnection;
                // The reader runs on the caller's connection, which must already be open and,
                // under the usual SqlClient rule, must not have another reader still open on it.
                SqlDataReader myReader = Command.ExecuteReader();

                while (myReader.Read())
                {
                    // Create a ressource object and populate from SQL.
                    ressource myObj = new ressource();
                    // Columns are read by position from SELECT *, so this mapping depends on the
                    // table's column order; a NULL column leaves the field at the value it has in
                    // a new ressource.
                    if (!myReader.IsDBNull(0)) { myObj.id = myReader.GetInt32(0); }
                    if (!myReader.IsDBNull(1)) { myObj.ownerId = myReader.GetInt32(1); }
                    if (!myReader.IsDBNull(2)) { myObj.ownerType = myReader.GetInt32(2); }
                    if (!myReader.IsDBNull(3)) { myObj.Type = myReader.GetInt32(3); }
                    if (!myReader.IsDBNull(4)) { myObj.Name = myReader.GetString(4); }
                    if (!myReader.IsDBNull(5)) { myObj.Param1 = myReader.GetString(5); }
                    if (!myReader.IsDBNull(6)) { myObj.Param2 = myReader.GetString(6); }
                    if (!myReader.IsDBNull(7)) { myObj.Param3 = myReader.GetString(7); }
                    if (!myReader.IsDBNull(8)) { myObj.Param4 = myReader.GetString(8); }
                    if (!myReader.IsDBNull(9)) { myObj.Param5 = myReader.GetString(9); }
                    if (!myReader.IsDBNull(10)) { myObj.Flags = myReader.GetInt32(10); }
                   
                    mylist.Add(myObj);
                }
                // Closing the reader here frees the caller's connection for the next command it
                // sends.
                myReader.Close();
                myReader.Dispose();
            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("getressourcesSQL: error=" + error);
            }
            return mylist;
        }


        /// <summary>
        /// Mise a jour d'une ressource
        /// </summary>
        /// <param name="user"></param>
        public void ressourcesUpdateSQL(ressource user)
        {
            SqlConnection myConnection = null;
            int currentTickCount = Environment.TickCount & Int32.MaxValue;
            try
            {
                // Writes go through myConnectionString rather than the read connection string used
                // by the queries.
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The overload catches its own errors, so the outer catch mostly reports
                    // connection failures.
                    ressourcesUpdateSQL(myConnection, user);
                }
            }
            catch (Exception e)
            {
                error = e.Message;

                TELREVEX.AjouteDebug("FloorUpdateSQL: error:" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                    myConnection.Dispose();
                }
            }
            // Measured from before the connection was created, so the logged duration includes
            // opening and closing it.
            if (TELREVEX.traceDuration)
            {
                int duration = (Environment.TickCount & Int32.MaxValue) - currentTickCount;
                TELREVEX.AjouteDebug("ressourcesUpdateSQL: duration of SQL: " + duration.ToString() + "ms");
            }
        }

        /// <summary>
        /// Insertion d'une ressource
        /// </summary>
        /// <param name="user"></param>
        public void ressourcesInsertSQL(ressource user)
        {
            SqlConnection myConnection = null;
            try
            {
                // Opened before the name check, so even a skipped insert costs one open and close
                // of the connection.
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // Only the empty string is rejected here; returning from inside try still runs
                    // finally, which closes the connection.
                    if (user.Name == "") { return; }
                    // The new identity returned by the overload is discarded, so the id of the
                    // passed object is not updated by this wrapper.
                    ressourcesInsertSQL(myConnection, user);
                }
            }
            catch (Exception e)
            {
                error = e.Message;

                TELREVEX.AjouteDebug("ressourcesInsertSQL: error:" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                    myConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Insertion d'une ressource, retourne son identifiant
        /// </summary>
        /// <param name="user"></param>
        public int ressourcesInsertSQL(SqlConnection myConnection, ressource user)
        {
            // This overload has no try/catch: any SQL error propagates to the caller, which is
            // either the wrapper above or ressourcesUpdateAllSQL.
            string query = "INSERT INTO ressourcesTELREVEX([ownerId],[ownerType],[Flags],[Type],[Name],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
            query += "@ownerId,";
            query += "@ownerType,";
            query += "@Flags,";
            query += "@Type,";
            query += "@Name,";
            query += "@Param1,";
            query += "@Param2,";
            query += "@Param3,";
            query += "@Param4,";
            query += "@Param5);";

            SqlCommand Command = new SqlCommand(query);

            // The compteur key is not inserted; it comes back from the identity query below.
            Command.Parameters.Add("@ownerId", SqlDbType.Int).Value = user.ownerId;
            Command.Parameters.Add("@ownerType", SqlDbType.Int).Value = user.ownerType;
            Command.Parameters.Add("@Flags", SqlDbType.Int).Value = user.Flags;
            Command.Parameters.Add("@Type", SqlDbType.Int).Value = user.Type;
            // Name is sent with a declared size of 255 and each Param column with 4000, matching
            // the sizes used by the update statement.
            Command.Parameters.Add("@Name", SqlDbType.NVarChar, 255).Value = user.Name;
            Command.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
            Command.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
            Command.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
            Command.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
            Command.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;

            Command.Connection = myConnection;
            // The command must run on the same connection as the identity query that follows,
            // because @@Identity reports the last identity generated in that session.
            Command.ExecuteNonQuery();

            // Reusing the same command keeps the query on the same connection; the parameters left
            // attached are declared but not referenced by this text.
            query = "Select @@Identity";
            Command.CommandText = query;
            // @@Identity comes back as a numeric value, which Convert.ToInt32 turns into the int
            // id returned to the caller.
            int myid = Convert.ToInt32(Command.ExecuteScalar());
            Command.Dispose();
            return myid;
        }

        /// <summary>
        /// Mise a jour d'une ressource
        /// </summary>
        /// <param name="user"></param>
        public void ressourcesUpdateSQL(SqlConnection myConnection, ressource user)
        {
            try
            {
                // Every column except the key is rewritten, so the object must carry all its
                // current values, not only the changed ones.
                string query = "UPDATE ressourcesTELREVEX SET ressourcesTELREVEX.[Name]=@Name";

                query += ",ressourcesTELREVEX.[ownerId]=@ownerId";
                query += ",ressourcesTELREVEX.[ownerType]=@ownerType";
                query += ",ressourcesTELREVEX.[Flags]=@Flags";
                query += ",ressourcesTELREVEX.[Type]=@Type";
                query += ",ressourcesTELREVEX.[Param1]=@Param1";
                query += ",ressourcesTELREVEX.[Param2]=@Param2";
                query += ",ressourcesTELREVEX.[Param3]=@Param3";
                query += ",ressourcesTELREVEX.[Param4]=@Param4";
                query += ",ressourcesTELREVEX.[Param5]=@Param5";

                query += " WHERE ((ressourcesTELREVEX.compteur)=@id);";
                // The logged text holds only the parameter placeholders, not the values being
                // written.
                TELREVEX.AjouteDebug("ressourcesUpdateSQL:" + query);
                SqlCommand Command = new SqlCommand(query);

                Command.Parameters.Add("@Name", SqlDbType.NVarChar, 255).Value = user.Name;
                Command.Parameters.Add("@ownerId", SqlDbType.Int).Value = user.ownerId;
                Command.Parameters.Add("@ownerType", SqlDbType.Int).Value = user.ownerType;
                Command.Parameters.Add("@Flags", SqlDbType.Int).Value = user.Flags;
                Command.Parameters.Add("@Type", SqlDbType.Int).Value = user.Type;
                Command.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                Command.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                Command.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                Command.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                Command.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                // The row is chosen by compteur matching the object's id field, the same id that
                // the insert overload returns.
                Command.Parameters.Add("@id", SqlDbType.Int).Value = user.id;

                Command.Connection = myConnection;
                // An id that matches no row is not an error: the statement affects zero rows and
                // nothing is reported.
                Command.ExecuteNonQuery();
                Command.Dispose();
            }
            catch (Exception ex)
            {
                error = ex.Message;

                TELREVEX.AjouteDebug("ressourcesUpdateSQL error:" + error);
            }
        }


        /// <summary>
        /// Enregistrement des ressources d'une salle
        /// </summary>
        /// <param name="site"></param>
        public Boolean ressourcesUpdateAllSQL(SqlConnection myConnection, Room site)
        {
            // Becomes true only when at least one new resource was inserted; updates of existing
            // rows leave it unchanged.
            Boolean returnvalue = false;
            try
            {
                // A null or empty list writes nothing and returns false.
                if (site.ressources != null && site.ressources.Count > 0)
                {
                    for (int i = 0; i < site.ressources.Count; i++)
                    {
                        ressource myRessource = site.ressources[i];
                        // An id of 0 marks a resource not yet stored in the table.
                        if (myRessource.id == 0)
                        { // il faut inserer
                            // The room's id and owner type 1 are stamped on the resource before
                            // inserting, so the stored owner always matches the room being saved.
                            myRessource.ownerId = site.id;
                            myRessource.ownerType = 1;
                            // The returned identity is written back into the object, so a second
                            // save of the same room updates the row instead of inserting it again.
                            myRessource.id = ressourcesInsertSQL(myConnection, myRessource);
                            returnvalue = true;
                        }
                        else
                        {
                            // Already stored resources are written only when their modifs flag is
                            // set; unchanged ones cost no statement.
                            if (myRessource.modifs == true)
                            {
                                // Clearing error first lets the check below detect a failure of
                                // this single update, since the inner method reports failure only
                                // by setting error.
                                var previousError = error;
                                error = null;
                                ressourcesUpdateSQL(myConnection, myRessource);
                                // The flag is cleared only when the update succeeded. The inner
                                // update catches its own errors and records them in error.
                                if (error == null)
                                {
                                    myRessource.modifs = false;
                                    // Restoring the earlier message keeps a successful update from
                                    // erasing an error recorded before it; after a failed update
                                    // the new message stays in error.
                                    error = previousError;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An insert failure lands here and ends the loop, so resources after the failing
                // one are neither inserted nor updated in this call.
                error = e.Message;

                TELREVEX.AjouteDebug("FloorUpdateAllSQL error:" + error);
            }
            // Callers can use a true result to know that new ids were assigned to resources in the
            // list.
            return returnvalue;
        }
        /// <summary>
        /// Enregistrement des ressources d'un batiment
        /// </summary>
        /// <param name="site"></param>
        public Boolean ressourcesUpdateAllSQL(SqlConnection myConnection, Batiment site)
        {
            // Same sequence as the room version, but for a building; returns true only when at
            // least one new resource was inserted.
            Boolean returnvalue = false;
            try
            {
                if (site.ressources != null && site.ressources.Count > 0)
                {
                    for (int i = 0; i < site.ressources.Count; i++)
                    {
                        ressource myRessource = site.ressources[i];
                        if (myRessource.id == 0)
                        { // il faut inserer
                            myRessource.ownerId = site.id;
                            // Owner type 2 marks building resources, where the room version uses
                            // 1.
                            myRessource.ownerType = 2;
                            myRessource.id = ressourcesInsertSQL(myConnection, myRessource);
                            returnvalue = true;
                        }
                        else
                        {
                            if (myRessource.modifs == true)
                            {
                                var previousError = error;
                                error = null;
                                // As in the room version, the modifs flag is cleared only when
                                // error is still null after the update.
                                ressourcesUpdateSQL(myConnection, myRessource);
                                if (error == null)
                                {
                                    myRessource.modifs = false;
                                    error = previousError;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;

                TELREVEX.AjouteDebug("FloorUpdateAllSQL error:" + error);
            }
            // An exception from an insert leaves returnvalue as it was before that insert.
            return returnvalue;
        }


        /// <summary>
        /// Suppression d'une ressource
        /// </summary>
        /// <param name="id"></param>
        public void ressourcesDeleteSQL(int id)
        {
            SqlConnection myConnection = null;
            try
            {
                // Uses the write connection string because the statement removes a row.
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The overload catches its own errors, so this catch mostly sees connection
                    // failures.
                    ressourcesDeleteSQL(myConnection, id);
                }
            }
            catch (Exception e)
            {
                error = e.Message;

                TELREVEX.AjouteDebug("FloorUpdateSQL: error:" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                    myConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Suppression d'une ressource
        /// </summary>
        /// <param name="id"></param>
        public void ressourcesDeleteSQL(SqlConnection myConnection, int id)
        {
            try
            {
                // Deletes by the compteur key, the same key the update statement uses.
                string query = "DELETE FROM ressourcesTELREVEX WHERE (((ressourcesTELREVEX.compteur)=@id));";
                SqlCommand Command = new SqlCommand(query);
                Command.Parameters.Add("@id", SqlDbType.Int).Value = id;
                Command.Connection = myConnection;
                // An id with no matching row removes nothing and raises no error.
                Command.ExecuteNonQuery();
                Command.Dispose();
            }
            catch (Exception e)
            {
                error = e.Message;

                TELREVEX.AjouteDebug("ressourcesDeleteSQL: duration of SQL: " + e.Message);
            }
        }


        /// <summary>
        /// Suppression des ressources d'un propriétaire
        /// </summary>
        /// <param name="id"></param>
        /// <param name="type"></param>
        public void ressourcesDeleteAllSQL(SqlConnection myConnection, int id, int type)
        {
            try
            {
                // Removes every resource of one owner; for example id 5 with type 2 removes the
                // resources stamped with owner 5 and owner type 2 by the building save.
                string query = "DELETE FROM ressourcesTELREVEX WHERE (((ressourcesTELREVEX.ownerId)=@id) AND ((ressourcesTELREVEX.ownerType)=@type));";
                SqlCommand Command = new SqlCommand(query);
                Command.Parameters.Add("@id", SqlDbType.Int).Value = id;
                Command.Parameters.Add("@type", SqlDbType.Int).Value = type;
                Command.Connection = myConnection;
                Command.ExecuteNonQuery();
                Command.Dispose();
            }
            catch (Exception e)
            {
                error = e.Message;

                TELREVEX.AjouteDebug("ressourcesDeleteAllSQL error:" + e.Message);
            }
        }

        /// <summary>
        /// Lecture des logs
        /// </summary>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <param name="mode"> 0: par utilisateur 1: par id et type 2: tous les utilisateurs</param>
        public List<logs> getlogsSQL(int id, int type, int mode)
        {
            List<logs> mylist = new List<logs>();
            SqlConnection myConnection = null;

            try
            {
                // Log queries use the read connection string, like the resource queries.
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The overload returns the rows read before any failure, and this wrapper
                    // returns them unchanged.
                    mylist = getlogsSQL(myConnection, id, type, mode);
                }

            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("getlogsSQL: error=" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                    myConnection.Dispose();
                }
            }
            return mylist;
        }
        /// <summary>
        /// Lecture des logs
        /// </summary>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <param name="mode"> 0: par utilisateur 1: par id et type 2: tous les utilisateurs</param>
        public List<logs> getlogsSQL(SqlConnection myConnection, int id, int type, int mode)
        {
            // Filled row by row, so a failure during reading still returns the rows already read.
            List<logs> mylist = new List<logs>();
            try
            {
                String query = "";
                // Mode 0 selects one user's logs by idUser, mode 1 selects by compteur key and
                // type, and mode 2 selects every log with a non-zero idUser, ignoring id and type.
                switch (mode)
                {
                    case 0:
                        query = "SELECT * FROM logs WHERE (((logs.idUser)=@id));"; break;
                    case 1:
                        query = "SELECT * FROM logs WHERE (((logs.compteur)=@id) AND ((logs.type)=@type));"; break;
                    case 2:
                        // Any other mode leaves the query empty; executing an empty command
                        // throws, and the catch records the message and returns an empty list.
                        query = "SELECT * FROM logs WHERE (logs.idUser<>0);"; break;

                }

                SqlCommand Command = new SqlCommand(query);
                // Both parameters are added in every mode, even when the chosen query references
                // one or neither of them.
                Command.Parameters.Add("@id", SqlDbType.Int).Value = id;
                Command.Parameters.Add("@type", SqlDbType.Int).Value = type;
                Command.Connection = myConnection;
                SqlDataReader myReader = Command.ExecuteReader();

                while (myReader.Read())
                {
                    // Create a logs object and populate from SQL.
                    logs myObj = new logs();
                    // Columns are read by position from SELECT *, so the mapping depends on the
                    // table's column order; NULL columns keep the defaults of a new logs object.
                    if (!myReader.IsDBNull(0)) { myObj.id = myReader.GetInt32(0); }
                    if (!myReader.IsDBNull(1)) { myObj.type = myReader.GetInt32(1); }
                    if (!myReader.IsDBNull(2)) { myObj.idElt = myReader.GetInt32(2); }
                    if (!myReader.IsDBNull(3)) { myObj.idUser = myReader.GetInt32(3); }
                    if (!myReader.IsDBNull(4)) { myObj.dt = myReader.GetDateTime(4); }
                    if (!myReader.IsDBNull(5)) { myObj.Param1 = myReader.GetString(5); }
                    if (!myReader.IsDBNull(6)) { myObj.Param2 = myReader.GetString(6); }

                    mylist.Add(myObj);
                }
                myReader.Close();
                myReader.Dispose();
            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("getlogsSQL: error=" + error);
            }
            return mylist;
        }

        /// <summary>
        /// Insertion d'un log
        /// </summary>
        /// <param name="user"></param>
        public void logsInsertSQL(logs user)
        {
            // Unlike the resource insert wrapper, this one applies no check on the object before
            // inserting.
            SqlConnection myConnection = null;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The identity returned by the overload is discarded, so the caller's object
                    // gets no id from this wrapper.
                    logsInsertSQL(myConnection, user);
                }
            }
            catch (Exception e)
            {
                error = e.Message;

                TELREVEX.AjouteDebug("logsInsertSQL: error:" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                    myConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Insertion d'un log, retourne son identifiant
        /// </summary>
        /// <param name="user"></param>
        public int logsInsertSQL(SqlConnection myConnection, logs user)
        {
            // No try/catch here: SQL errors propagate to the caller, which is the wrapper above
            // when called through it.
            string query = "INSERT INTO logs([type],[idElt],[idUser],[dt],[Param1],[Param2]) VALUES (";
            query += "@type,";
            query += "@idElt,";
            query += "@idUser,";
            query += "@dt,";
            query += "@Param1,";
            query += "@Param2);";

            SqlCommand Command = new SqlCommand(query);

            Command.Parameters.Add("@type", SqlDbType.Int).Value = user.type;
            Command.Parameters.Add("@idElt", SqlDbType.Int).Value = user.idElt;
            Command.Parameters.Add("@idUser", SqlDbType.Int).Value = user.idUser;
            // The stored time is always the server process's current local time at insert; any dt
            // value already on the object is not used.
            Command.Parameters.Add("@dt", SqlDbType.DateTime).Value = DateTime.Now;
            Command.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
            Command.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;

            Command.Connection = myConnection;
            Command.ExecuteNonQuery();

            // Runs on the same command and connection right after the insert, since @@Identity is
            // tied to the session.
            query = "Select @@Identity";
            Command.CommandText = query;
            int myid = Convert.ToInt32(Command.ExecuteScalar());
            Command.Dispose();
            return myid;
        }



        /// <summary>
        /// Suppression de logs
        /// </summary>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <param name="mode"> 0: par utilisateur 1: par id et type 2: tous</param>
        public void logsDeleteSQL(int id, int type, int mode)
        {
            SqlConnection myConnection = null;
            try
            {
                // Deleting logs uses the write connection string.
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    logsDeleteSQL(myConnection, id, type, mode);
                }
            }
            catch (Exception e)
            {
                error = e.Message;

                TELREVEX.AjouteDebug("logsDeleteSQL: error:" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                    myConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Suppression de logs
        /// </summary>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <param name="mode"> 0: par utilisateur 1: par id et type 2: tous</param>
        public void logsDeleteSQL(SqlConnection myConnection, int id, int type, int mode)
        {
            try
            {
                String query = "";
                // Mode 0 deletes one user's logs, mode 1 deletes by compteur key and type, and
                // mode 2 deletes every row of the table regardless of id and type.
                switch (mode)
                {
                    case 0:
                        query = "DELETE FROM logs WHERE (((logs.idUser)=@id));"; break;
                    case 1:
                        query = "DELETE FROM logs WHERE (((logs.compteur)=@id) AND ((logs.type)=@type));"; break;
                    case 2:
                        // Unlike mode 2 of the read, this has no idUser filter: rows with idUser 0
                        // are deleted too.
                        query = "DELETE FROM logs;"; break;

                }

                // With a mode outside 0 to 2 the query stays empty, execution throws, and the
                // catch records the message without deleting anything.
                SqlCommand Command = new SqlCommand(query);
                Command.Parameters.Add("@id", SqlDbType.Int).Value = id;
                Command.Parameters.Add("@type", SqlDbType.Int).Value = type;
                Command.Connection = myConnection;
                Command.ExecuteNonQuery();
                Command.Dispose();
            }
            catch (Exception e)
            {
                error = e.Message;

                TELREVEX.AjouteDebug("logsDeleteSQL: duration of SQL: " + e.Message);
            }
        }


        /// <summary>
        /// Suppression des logs d'un utilisateur
        /// </summary>
        /// <param name="user"></param>
        public void logsDeleteAllSQL(SqlConnection myConnection, int user)
        {
            try
            {
                // Same filter as mode 0 of logsDeleteSQL, but always on the caller's connection.
                string query = "DELETE FROM logs WHERE ((logs.idUser)=@user);";
                SqlCommand Command = new SqlCommand(query);
                Command.Parameters.Add("@user", SqlDbType.Int).Value = user;
                Command.Connection = myConnection;
                Command.ExecuteNonQuery();
                Command.Dispose();
            }
            catch (Exception e)
            {
                error = e.Message;

                TELREVEX.AjouteDebug("logsDeleteAllSQL error:" + e.Message);
            }
        }

        /// <summary>
        /// Suppression des logs de plus de 30 jours
        /// </summary>
        public void logsCleanSQL()
        {
            SqlConnection myConnection = null;
            try
            {
                // Meant for periodic purging; opens a write connection just for the single delete.
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    logsCleanSQL(myConnection);
                }
            }
            catch (Exception e)
            {
                error = e.Message;

                TELREVEX.AjouteDebug("logsCleanSQL: error:" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                    myConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Suppression des logs de plus de 30 jours
        /// </summary>
        public void logsCleanSQL(SqlConnection myConnection)
        {
            try
            {

                // The cutoff keeps the time of day: run at 10:00, it removes logs stamped at or
                // before 10:00 thirty days earlier, so one stamped at 10:01 that day survives.
                DateTime limite = System.DateTime.Now;
                limite = limite.AddDays(-30);
                // The comparison is inclusive, so a log stamped exactly at the cutoff is removed.
                String query = "DELETE FROM logs WHERE (logs.dt<=@maDate);";
                SqlCommand Command = new SqlCommand(query);
                Command.Parameters.Add("@maDate", SqlDbType.DateTime).Value = limite;
                Command.Connection = myConnection;
                Command.ExecuteNonQuery();
                Command.Dispose();
            }
            catch (Exception e)
            {
                error = e.Message;

                TELREVEX.AjouteDebug("logsCleanSQL error:" + e.Message);
            }
        }
        /// <summary>
        /// Lecture des unites notables
        /// </summary>
        /// <param name="id"> 0: toutes, sinon par compteur</param>
        /// <param name="nbreJours"> 0: sans limite de date</param>
        public List<CCFUniteNotable> getCCFUniteNotablesSQL(int id, int nbreJours)
        {
            // Returned empty when opening or the query fails, with the message left in error.
            List<CCFUniteNotable> mylist = new List<CCFUniteNotable>();
            SqlConnection myConnection = null;
            // Same masked tick start as the other timed methods, so the duration below is a plain
            // subtraction.
            int currentTickCount = Environment.TickCount & Int32.MaxValue;
            try
            {
                // This method has no connection-taking overload; it opens, queries and reads all
                // in one body.
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();

                    SqlCommand Command;
                    // A non-zero id selects one row by compteur and ignores nbreJours; only an id
                    // of 0 looks at the day count.
                    if (id == 0)
                    {
                        if (nbreJours == 0)
                        {
                            // With no id and no day limit, every notable unit is returned, newest
                            // date first.
                            Command = new SqlCommand("SELECT * FROM CCFUniteNotables ORDER BY CCFUniteNotables.dt DESC;");
                            Command.Connection = myConnection;
                        }
                        else
                        {
                            DateTime dt = System.DateTime.Now;
                            // Truncating to midnight makes the window whole days: at 15:30 with
                            // nbreJours 7, the limit is midnight seven days before today.
                            dt = new DateTime(dt.Year, dt.Month, dt.Day);
                            dt = dt.AddDays(-nbreJours);
                            // Rows dated on or after that midnight are kept, again sorted newest
                            // first.
                            Command = new SqlCommand("SELECT * FROM CCFUniteNotables  WHERE (CCFUniteNotables.dt>=@maDate)  ORDER BY CCFUniteNotables.dt DESC;");
                            Command.Connection = myConnection;
                            Command.Parameters.Add("@maDate", SqlDbType.DateTime).Value = dt;

                        }

                    }
                    else
                    {
                        // The single-row query has no ORDER BY, since it matches on the key.
                        Command = new SqlCommand("SELECT * FROM CCFUniteNotables WHERE (((CCFUniteNotables.compteur)=@id));");
                        Command.Connection = myConnection;
                        Command.Parameters.Add("@id", SqlDbType.Int).Value = id;
                    }
                    // All three branches set Connection on the command before this point, so the
                    // reader always runs on the opened connection.
                    SqlDataReader myReader = Command.ExecuteReader();

                    while (myReader.Read())
                    {
                        // Create a CCFUniteNotable object and populate from SQL.
                        CCFUniteNotable myObj = new CCFUniteNotable();
                        // Read by position from SELECT *, so the field mapping follows the table's
                        // column order; NULL columns keep a new object's defaults.
                        if (!myReader.IsDBNull(0)) { myObj.compteur = myReader.GetInt32(0); }
                        if (!myReader.IsDBNull(1)) { myObj.Name = myReader.GetString(1); }
                        if (!myReader.IsDBNull(2)) { myObj.dt = myReader.GetDateTime(2); }
                        if (!myReader.IsDBNull(3)) { myObj.unite = myReader.GetString(3); }
                        if (!myReader.IsDBNull(4)) { myObj.Objet = myReader.GetString(4); }
                        if (!myReader.IsDBNull(5)) { myObj.Color = myReader.GetInt32(5); }
                        if (!myReader.IsDBNull(6)) { myObj.styleText = myReader.GetInt32(6); }

                        mylist.Add(myObj);
                    }
                    // The reader is closed before finally closes the connection.
                    myReader.Close();
                    myReader.Dispose();
                }

            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("getCCFUniteNotablesSQL: error=" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int duration = (Environment.TickCount & Int32.MaxValue) - currentTickCount;
                TELREVEX.AjouteDebug("getCCFUniteNotablesSQL: duration of SQL: " + duration.ToString() + "ms");
            }
            return mylist;
        }





        /// <summary>
        /// Mise a jour d'une unite notable
        /// </summary>
        /// <param name="user"></param>
        public void CCFUniteNotableUpdateSQL(CCFUniteNotable user)
        {
            SqlConnection myConnection = null;
            int currentTickCount = Environment.TickCount & Int32.MaxValue;
            try
            {
                // Works on its own write connection; unlike the resource and log methods, there is
                // no overload taking a caller's connection.
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // Every column except the compteur key is rewritten, so the object must carry
                    // all its current values.
                    string query = "UPDATE CCFUniteNotables SET CCFUniteNotables.[Name]=@Name";
                    query += ",CCFUniteNotables.[dt]=@dt";
                    query += ",CCFUniteNotables.[unite]=@unite";
                    query += ",CCFUniteNotables.[Objet]=@objet";

                    query += ",CCFUniteNotables.[Color]=@Color";
                    query += ",CCFUniteNotables.[styleText]=@styleText";

                    query += " WHERE ((CCFUniteNotables.compteur)=@compteur);";
                    // The logged text contains only placeholders, not the values written.
                    TELREVEX.AjouteDebug("FloorsUpdateSQL:" + query);
                    SqlCommand Command = new SqlCommand(query);

                    Command.Parameters.Add("@Name", SqlDbType.NVarChar, 255).Value = user.Name;
                    // The date comes from the object, unlike the log insert, which stamps the
                    // current time.
                    Command.Parameters.Add("@dt", SqlDbType.DateTime).Value = user.dt;
                    Command.Parameters.Add("@unite", SqlDbType.NVarChar, 512).Value = user.unite;
                    Command.Parameters.Add("@Objet", SqlDbType.NVarChar, 4000).Value = user.Objet;
                    Command.Parameters.Add("@Color", SqlDbType.Int).Value = user.Color;
                    Command.Parameters.Add("@styleText", SqlDbType.Int).Value = user.styleText;
                    // The row is chosen by the compteur key, which CCFUniteNotableAddSQL fills in
                    // after an insert.
                    Command.Parameters.Add("@compteur", SqlDbType.Int).Value = user.compteur;


                    Command.Connection = myConnection;
                    // A compteur that matches no row updates nothing and reports no error.
                    Command.ExecuteNonQuery();
                    Command.Dispose();
                }
            }
            catch (Exception e)
            {
                error = e.Message;

                TELREVEX.AjouteDebug("CCFUniteNotableUpdateSQL: error:" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                    myConnection.Dispose();
                }
            }
            // Includes the time spent opening and closing the connection, and is logged even after
            // an error.
            if (TELREVEX.traceDuration)
            {
                int duration = (Environment.TickCount & Int32.MaxValue) - currentTickCount;
                TELREVEX.AjouteDebug("CCFUniteNotableUpdateSQL: duration of SQL: " + duration.ToString() + "ms");
            }
        }

        /// <summary>
        /// Suppression de toutes les unites notables
        /// </summary>
        public void CCFUniteNotableDeleteAllSQL()
        {
            SqlConnection myConnection = null;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();


                    // Removes every notable unit with no filter.
                    string query = "DELETE FROM CCFUniteNotables;";


                    SqlCommand Command = new SqlCommand(query);

                    Command.Connection = myConnection;
                    Command.ExecuteNonQuery();
                    Command.Dispose();


                }
            }
            catch (Exception e)
            {
                error = e.Message;

                TELREVEX.AjouteDebug(" CCFUniteNotableDeleteAllSQL: error:" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                    myConnection.Dispose();
                }
            }
        }
        /// <summary>
        /// Suppression d'une unite notable
        /// </summary>
        /// <param name="id"></param>
        public void CCFUniteNotableDeleteSQL(int id)
        {
            SqlConnection myConnection = null;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();


                    // Removes the single row whose compteur key equals id; an unknown id removes
                    // nothing.
                    string query = "DELETE FROM CCFUniteNotables WHERE (((CCFUniteNotables.compteur)=@id));";


                    SqlCommand Command = new SqlCommand(query);
                    Command.Parameters.Add("@id", SqlDbType.Int).Value = id;

                    Command.Connection = myConnection;
                    Command.ExecuteNonQuery();
                    Command.Dispose();


                }
            }
            catch (Exception e)
            {
                error = e.Message;

                TELREVEX.AjouteDebug(" CCFUniteNotableDeleteSQ: error:" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                    myConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Ajout d'une unite notable
        /// </summary>
        /// <param name="user"></param>
        public void CCFUniteNotableAddSQL(CCFUniteNotable user)
        {
            SqlConnection myConnection = null;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();


                    // Only the empty string is rejected; the return still runs finally, which
                    // closes the connection opened just above.
                    if (user.Name == "") { return; }

                    // The compteur key is not inserted; it is read back through the identity query
                    // below.
                    string query = "INSERT INTO CCFUniteNotables([Name],[Color],[styleText],[dt],[unite],[Objet]) VALUES (";

                    query += "@name,";
                    query += "@Color,";
                    query += "@styleText,";
                    query += "@dt,";
                    query += "@unite,";

                    query += "@Objet);";
                  

                    SqlCommand Command = new SqlCommand(query);
                     
                    Command.Parameters.Add("@Name", SqlDbType.NVarChar, 255).Value = user.Name;
                    Command.Parameters.Add("@Color", SqlDbType.Int).Value = user.Color;
                    Command.Parameters.Add("@styleText", SqlDbType.Int).Value = user.styleText;
                    // The date is taken from the object as given, so the caller decides what time
                    // the unit carries.
                    Command.Parameters.Add("@dt", SqlDbType.DateTime).Value = user.dt;
                    Command.Parameters.Add("@unite", SqlDbType.NVarChar, 512).Value = user.unite;
                    Command.Parameters.Add("@Objet", SqlDbType.NVarChar, 4000).Value = user.Objet;


                    Command.Connection = myConnection;
                    Command.ExecuteNonQuery();

                    // Reuses the same command so the identity query runs in the same session as
                    // the insert.
                    query = "Select @@Identity";
                    Command.CommandText = query;
                    // Writing the new key into the passed object lets the caller later update or
                    // delete the row without reloading it; if the insert fails, compteur keeps its
                    // old value.
                    user.compteur = Convert.ToInt32(Command.ExecuteScalar());
                    Command.Dispose();
                }
            }
            catch (Exception e)
            {
                error = e.Message;

                TELREVEX.AjouteDebug(" CCFUniteNotableAddSQL: error:" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) { myConnection.Close(); }
                    myConnection.Dispose();
                }
            }

        }



    }
}
