/*
 * Reads, inserts, updates and deletes rows of the Room, roomStats, Floors and ressourcesMess
 * tables through ADO.NET SqlCommand objects. Methods that take a SqlConnection run on a connection
 * the caller has already opened and leave it open. The overloads without one open their own
 * connection, from myConnectionString for writes or myConnectionStringRead for reads, delegate to
 * the connection-taking overload, and close and dispose it in finally. Removing a room also
 * removes, by hand, its roomStats rows, resources and messages. Most methods catch exceptions
 * themselves, store the message in the shared error field and pass it to TELREVEX.AjouteDebug
 * instead of rethrowing, so callers learn of a failure only through error and the log.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;


namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        //--------------------------------------------------------------------------------------------------
        //  Salles et étages
        //--------------------------------------------------------------------------------------------------

        public void RoomDeleteSQL(SqlConnection myConnection, int id)
        {


            // Deletes the Room row whose compteur equals id, then its roomStats rows, then the
            // room's resources and messages, all on the caller's open connection, which the caller
            // keeps owning. The steps share one try block and no transaction, so if an earlier
            // statement throws, the later ones are skipped and rows already deleted stay deleted.
            // An id with no matching row deletes nothing and raises no error.
            try
            {
                SqlCommand myCommand = new SqlCommand("DELETE FROM Room " +
                                                        "WHERE (((Room.compteur)=" + id + "));");
                myCommand.Connection = myConnection;
                myCommand.ExecuteNonQuery();
                myCommand.Dispose();
                // roomStats rows are tied to the room through roomID, which holds the same key as
                // Room.compteur.
                SqlCommand myCommand2 = new SqlCommand("DELETE FROM roomStats " +
                                                        "WHERE (((roomStats.roomID)=" + id + "));");
                myCommand2.Connection = myConnection;
                myCommand2.ExecuteNonQuery();
                myCommand2.Dispose();
                // efface toutes les ressources
                ressourcesDeleteAllSQL(myConnection, id, 1);
                // delete all MagicMessages
                ressourcesMessDeleteAllSQL(myConnection, id, 1);


            }
            catch (Exception e)
            {
                // A failure is reported only through the shared error field and the debug log; the
                // method still returns normally to its caller.
                error = e.Message;
                TELREVEX.AjouteDebug("RoomDeleteSQL: duration of SQL: " + e.Message);
            }





            return;
        }

        /// <summary>
        /// Removes every room of the site id together with each room's resources, messages and
        /// roomStats rows. The room keys are collected first because, once the Room rows are
        /// deleted, nothing in the database links the dependent rows to the site any more; the
        /// per-room cleanup then runs against that saved list.
        /// </summary>
        public void RoomDeleteAllSQL(SqlConnection myConnection, int id)
        {

            try
            {
                // récupère une liste des Room id

                List<int> RoomsId = new List<int>();
                // SELECT * puts the room key in column 0, so this relies on Room's first column
                // being its integer key; e.g. site 7 holding rooms 31 and 32 yields RoomsId [31,
                // 32].
                SqlCommand myCommandSt = new SqlCommand("SELECT * FROM Room WHERE (((Room.site)=" + id + "));");
                myCommandSt.Connection = myConnection;
                SqlDataReader loReadEtage = myCommandSt.ExecuteReader();
                while (loReadEtage.Read())
                {
                    int valeur = 0;
                    // A NULL or zero key is left out of the list, so no dependent rows are deleted
                    // for that room.
                    if (!loReadEtage.IsDBNull(0))
                    {
                        valeur = loReadEtage.GetInt32(0);
                    }
                    if (valeur != 0) RoomsId.Add(valeur);
                }
                // The reader must be closed before the next command uses the same connection,
                // since SqlClient allows one open reader per connection unless multiple active
                // result sets are enabled.
                loReadEtage.Close();
                loReadEtage.Dispose();
                // This deletes every room of the site, including any whose key was skipped above;
                // only their dependent rows are kept.
                SqlCommand myCommand = new SqlCommand("DELETE FROM Room " +
                                                        "WHERE (((Room.site)=" + id + "));");
                myCommand.Connection = myConnection;
                myCommand.ExecuteNonQuery();
                myCommand.Dispose();
                // With no rooms found, the DELETE above matched nothing and the method ends here.
                if (RoomsId.Count > 0)
                {
                    for (int t = 0; t < RoomsId.Count; t++)
                    {
                        // An exception that reaches this method's catch stops the loop, so rooms
                        // later in the list keep their resources, messages and stats while their
                        // Room rows are already gone.
                        ressourcesDeleteAllSQL(myConnection, RoomsId[t], 1);
                        ressourcesMessDeleteAllSQL(myConnection, RoomsId[t], 1);
                        SqlCommand myCommand2 = new SqlCommand("DELETE FROM roomStats " +
                                                        "WHERE (((roomStats.roomID)=" + RoomsId[t] + "));");
                        myCommand2.Connection = myConnection;
                        myCommand2.ExecuteNonQuery();
                        myCommand2.Dispose();

                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("RoomDeleteAllSQL error:" + e.Message);
            }

        }

        //----------------------------------------------------------------------------
        public void RoomAddSQL(SqlConnection myConnection, Room user)
        {

            // Inserts one Room row on the caller's open connection and writes the generated key
            // back into user.id, so the same Room object carries its database key afterwards. A
            // room whose name is the empty string is not inserted and its id is left unchanged.
            try
            {



                // The return is inside try, so an empty name sets no error and writes no log
                // entry.
                if (user.name == "") return;// on refuse ce type de nom qui peut géner les requetes SQL



                // Insertion d'une nouvelle salle
                string requete = "INSERT INTO Room([site],[name],[Description],[calendarName],[signageName],[calendarID],[user],[password],[type],[capacity],[lastStat],[Flags1],[Flags2],[logoID],[logo],[mid],[order],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                // Values spliced in as quoted literals use their ToString text, e.g. a site of 5
                // becomes '5', which the server converts to the column's type; the text fields go
                // through the parameters bound below.
                requete += "'" + user.site + "',";// pas besoin de passer en @ car il s'agit d'un chiffre
                requete += "@name,";
                requete += "@Description,";
                requete += "@calendarName,";
                requete += "@signageName,";
                requete += "@calendarID,";
                requete += "@user,";
                requete += "@password,";
                requete += "'" + user.type + "',";
                requete += "'" + user.capacity + "',";
                requete += "@lastStat,";
                requete += "'" + user.Flags1 + "',";
                requete += "'" + user.Flags2 + "',";
                requete += "'" + user.logoID + "',";
                requete += "@logo,";
                requete += "'" + user.mid + "',";
                requete += "'" + user.order + "',";
                requete += "@Param1,";
                requete += "@Param2,";
                requete += "@Param3,";
                requete += "@Param4,";
                requete += "@Param5);";


                SqlCommand cmd = new SqlCommand(requete);

                // Every text parameter except @name falls back to an empty string when null, so
                // those columns receive '' rather than NULL.
                cmd.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 4000).Value = user.description ?? "";
                cmd.Parameters.Add("@calendarName", SqlDbType.NVarChar, 255).Value = user.calendarName ?? "";
                cmd.Parameters.Add("@signageName", SqlDbType.NVarChar, 255).Value = user.signageName ?? "";
                cmd.Parameters.Add("@calendarID", SqlDbType.NVarChar, 255).Value = user.calendarId ?? "";
                cmd.Parameters.Add("@user", SqlDbType.NVarChar, 255).Value = user.user ?? "";
                cmd.Parameters.Add("@password", SqlDbType.NVarChar, 255).Value = user.password ?? "";
                cmd.Parameters.Add("@logo", SqlDbType.NVarChar, 255).Value = user.logo ?? "";
                cmd.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1 ?? "";
                cmd.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2 ?? "";
                cmd.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3 ?? "";
                cmd.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4 ?? "";
                cmd.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5 ?? "";
                cmd.Parameters.Add("@lastStat", SqlDbType.DateTime).Value = user.lastStat;

                cmd.Connection = myConnection;
                cmd.ExecuteNonQuery();


                // Récupérer le compteur
                requete = "Select @@Identity";
                // Reusing the command keeps the query on the same connection and session, where
                // @@Identity reports the last identity value generated; the parameters still
                // attached are not referenced by this query.
                cmd.CommandText = requete;
                // Convert.ToInt32 turns the scalar into an int, e.g. 42 for the new row; if it
                // comes back as DBNull the conversion throws and user.id keeps its old value.
                user.id = Convert.ToInt32(cmd.ExecuteScalar());//recupération de l'identifiant
                cmd.Dispose();


            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("RoomAddSQL: error:" + error);
            }

        }
        /// <summary>
        /// Inserts every room of site in list order, tying each to site.id and storing each
        /// generated key in that room's id. An exception stops the loop, so rooms before the
        /// failing one stay inserted with their new keys while later ones are neither inserted nor
        /// given an id.
        /// </summary>
        public void RoomAddAllSQL(SqlConnection myConnection, Batiment site)
        {
            try
            {



                // Insertion des salles du site
                String requete;
                SqlCommand cmd;
                for (int t = 0; t < site.Rooms.Count; t++)
                {
                    Room user = site.Rooms[t];

                    // site and modifs are set before the name check, so even rooms skipped for an
                    // empty name end up pointing at this site and marked unmodified.
                    user.site = site.id;
                    user.modifs = false;


                    if (user.name == "") continue;
                    requete = "INSERT INTO Room([site],[name],[Description],[calendarName],[signageName],[calendarID],[user],[password],[type],[capacity],[lastStat],[Flags1],[Flags2],[logoID],[logo],[mid],[order],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                    // site.id is used directly; after the assignment above it equals user.site.
                    requete += "'" + site.id + "',";// pas besoin de passer en @ car il s'agit d'un chiffre
                    requete += "@name,";
                    requete += "@Description,";
                    requete += "@calendarName,";
                    requete += "@signageName,";
                    requete += "@calendarID,";
                    requete += "@user,";
                    requete += "@password,";
                    requete += "'" + user.type + "',";
                    requete += "'" + user.capacity + "',";
                    requete += "@lastStat,";
                    requete += "'" + user.Flags1 + "',";
                    requete += "'" + user.Flags2 + "',";
                    requete += "'" + user.logoID + "',";
                    requete += "@logo,";
                    requete += "'" + user.mid + "',";
                    requete += "'" + user.order + "',";
                    requete += "@Param1,";
                    requete += "@Param2,";
                    requete += "@Param3,";
                    requete += "@Param4,";
                    requete += "@Param5);";


                    // A new command is built per room and disposed at the end of the iteration, so
                    // parameters never carry over from one room to the next.
                    cmd = new SqlCommand(requete);

                    cmd.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                    cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 4000).Value = user.description ?? "";
                    cmd.Parameters.Add("@calendarName", SqlDbType.NVarChar, 255).Value = user.calendarName ?? "";
                    cmd.Parameters.Add("@signageName", SqlDbType.NVarChar, 255).Value = user.signageName ?? "";
                    cmd.Parameters.Add("@calendarID", SqlDbType.NVarChar, 255).Value = user.calendarId ?? "";
                    cmd.Parameters.Add("@user", SqlDbType.NVarChar, 255).Value = user.user ?? "";
                    cmd.Parameters.Add("@password", SqlDbType.NVarChar, 255).Value = user.password ?? "";
                    cmd.Parameters.Add("@logo", SqlDbType.NVarChar, 255).Value = user.logo ?? "";
                    cmd.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1 ?? "";
                    cmd.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2 ?? "";
                    cmd.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3 ?? "";
                    cmd.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4 ?? "";
                    cmd.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5 ?? "";
                    cmd.Parameters.Add("@lastStat", SqlDbType.DateTime).Value = user.lastStat;

                    cmd.Connection = myConnection;
                    cmd.ExecuteNonQuery();


                    // Récupérer le compteur
                    requete = "Select @@Identity";
                    cmd.CommandText = requete;
                    // The key is written into the object held in site.Rooms, so the caller sees
                    // the new ids without reading the rows back.
                    user.id = Convert.ToInt32(cmd.ExecuteScalar());//recupération de l'identifiant
                    cmd.Dispose();
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("RoomAddAllSQL error : " + e.Message);

            }
        }







        //----------------------------------------------------------------------------
        public List<Floor> getFloorsSQL(int site, int mode)
        // mode:0 recupère les étages
        // mode:1 recupère l'étage

        {
            // Returns floors read on a new connection from myConnectionStringRead: with mode 0,
            // every floor whose idBat equals site, sorted by name; with any other mode, the floor
            // whose compteur equals site, so site then holds a floor key. The list is never null:
            // it is empty when nothing matches and, on an error, holds the floors read before the
            // failure.
            List<Floor> matiereListeTemp = new List<Floor>();
            SqlConnection myConnection = null;
            // Masking with Int32.MaxValue clears the sign bit so the tick count stays non-negative
            // once TickCount wraps to negative values; e.g. -5 becomes 2147483643.
            int startTime = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                // Choix de la géographie d'enregistrement
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    // Ouverture de la connexion SQL avec la base sur le serveur
                    myConnection.Open();
                    string requete;
                    if (mode == 0)
                    {
                        requete = "SELECT * FROM Floors " +
        "WHERE ((Floors.idBat)=" + site + ") ORDER BY Floors.name;";
                    }
                    else
                    {
                        requete = "SELECT * FROM Floors " +
                         "WHERE ((Floors.compteur)=" + site + ");";

                    }

                    SqlCommand myCommandSt = new SqlCommand(requete);

                    myCommandSt.Connection = myConnection;
                    SqlDataReader loReadEtage = myCommandSt.ExecuteReader();
                    // Columns are read by position, so this mapping assumes the Floors column
                    // order key, idBat, name, description, order, planID, planName, Param1 to
                    // Param5, planName2, planID2, planMask, planID3; a NULL column leaves that
                    // Floor field at its default.
                    while (loReadEtage.Read())
                    {
                        Floor mat = new Floor();
                        if (!loReadEtage.IsDBNull(0)) mat.id = loReadEtage.GetInt32(0);
                        if (!loReadEtage.IsDBNull(1)) mat.idBat = loReadEtage.GetInt32(1);
                        if (!loReadEtage.IsDBNull(2)) mat.name = loReadEtage.GetString(2);
                        if (!loReadEtage.IsDBNull(3)) mat.description = loReadEtage.GetString(3);
                        if (!loReadEtage.IsDBNull(4)) mat.order = loReadEtage.GetInt32(4);
                        if (!loReadEtage.IsDBNull(5)) mat.planID = loReadEtage.GetInt32(5);
                        if (!loReadEtage.IsDBNull(6)) mat.planName = loReadEtage.GetString(6);
                        if (!loReadEtage.IsDBNull(7)) mat.Param1 = loReadEtage.GetString(7);
                        if (!loReadEtage.IsDBNull(8)) mat.Param2 = loReadEtage.GetString(8);
                        if (!loReadEtage.IsDBNull(9)) mat.Param3 = loReadEtage.GetString(9);
                        if (!loReadEtage.IsDBNull(10)) mat.Param4 = loReadEtage.GetString(10);
                        if (!loReadEtage.IsDBNull(11)) mat.Param5 = loReadEtage.GetString(11);
                        if (!loReadEtage.IsDBNull(12)) mat.planName2 = loReadEtage.GetString(12);
                        if (!loReadEtage.IsDBNull(13)) mat.planID2 = loReadEtage.GetInt32(13);
                        if (!loReadEtage.IsDBNull(14)) mat.planMask = loReadEtage.GetString(14);
                        if (!loReadEtage.IsDBNull(15)) mat.planID3 = loReadEtage.GetInt32(15);

                        matiereListeTemp.Add(mat);
                    }
                    loReadEtage.Close();
                    loReadEtage.Dispose();
                }
                // Returning from inside try still runs finally, so the connection is closed and
                // the duration logged before the caller receives the list.
                return matiereListeTemp;

            }

            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("getFloorsSQL: error=" + error);
                return matiereListeTemp;

            }
            finally
            {
                // Close is skipped when Open never succeeded, but Dispose runs in both cases.
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();
                    }

                    myConnection.Dispose();
                }

                if (TELREVEX.traceDuration)
                {
                    // Elapsed time is the masked end count minus the masked start count, e.g. 1200
                    // - 950 = 250 ms.
                    int duration = (System.Environment.TickCount & Int32.MaxValue) - startTime;
                    TELREVEX.AjouteDebug("getFloorsSQL: duration of SQL: " + duration.ToString() + "ms");
                }

            }



        }
        //----------------------------------------------------------------------------
        public void FloorUpdateSQL(Floor user)
        {

            // Opens its own write connection and delegates to the overload taking a connection.
            // That overload catches its own exceptions, so this catch only sees failures to create
            // or open the connection; either way the connection is closed in finally and the
            // elapsed time is logged when traceDuration is set.
            SqlConnection myConnection = null;
            int startTime = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                // Choix de la géographie d'enregistrement
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    // Ouverture de la connexion SQL avec la base sur le serveur
                    myConnection.Open();
                    FloorUpdateSQL(myConnection, user);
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
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();
                    }

                    myConnection.Dispose();
                }

                if (TELREVEX.traceDuration)
                {
                    int duration = (System.Environment.TickCount & Int32.MaxValue) - startTime;
                    TELREVEX.AjouteDebug("FloorUpdateSQL: duration of SQL: " + duration.ToString() + "ms");
                }

            }

        }

        /// <summary>
        /// Inserts one floor on its own write connection. Unlike FloorAddSQL, it does not read back
        /// the generated key, so user.id keeps whatever value it had.
        /// </summary>
        public void FloorInsertSQL(Floor user)
        {
            SqlConnection myConnection = null;
            try
            {
                // Choix de la géographie d'enregistrement
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    // Ouverture de la connexion SQL avec la base sur le serveur
                    myConnection.Open();

                    // The connection is already open at this point; returning for an empty name
                    // still runs finally, which closes it.
                    if (user.name == "") return;// on refuse ce type de nom qui peut géner les requetes SQL




                    // Insertion d'un nouvel étage
                    string requete = "INSERT INTO Floors([idBat],[name],[description],[order],[planID],[planID2],[planID3],[planName],[planName2],[planMask],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                    // idBat, order and the three plan ids are spliced in as quoted literals, e.g.
                    // planID 3 becomes '3'; the text fields go through parameters.
                    requete += "'" + user.idBat + "',";
                    requete += "@name,";
                    requete += "@description,";
                    requete += "'" + user.order + "',";
                    requete += "'" + user.planID + "',";
                    requete += "'" + user.planID2 + "',";
                    requete += "'" + user.planID3 + "',";
                    requete += "@planName,";
                    requete += "@planName2,";
                    requete += "@planMask,";
                    requete += "@Param1,";
                    requete += "@Param2,";
                    requete += "@Param3,";
                    requete += "@Param4,";
                    requete += "@Param5);";



                    SqlCommand cmd = new SqlCommand(requete);

                    // Unlike RoomAddSQL, the strings here are bound as they are, without replacing
                    // null with an empty string.
                    cmd.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                    cmd.Parameters.Add("@description", SqlDbType.NVarChar, 4000).Value = user.description;
                    cmd.Parameters.Add("@planName", SqlDbType.NVarChar, 512).Value = user.planName;
                    cmd.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                    cmd.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                    cmd.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                    cmd.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                    cmd.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                    cmd.Parameters.Add("@planName2", SqlDbType.NVarChar, 512).Value = user.planName2;
                    cmd.Parameters.Add("@planMask", SqlDbType.NVarChar, 512).Value = user.planMask;
                    cmd.Connection = myConnection;
                    cmd.ExecuteNonQuery();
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
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();
                    }

                    myConnection.Dispose();
                }
            }

        }
        /// <summary>
        /// Overwrites every editable column of the floor whose compteur equals user.id on the
        /// caller's open connection. idBat is not in the SET list, so a floor's idBat is never
        /// changed here. If no row has that key, nothing changes and no error is raised.
        /// </summary>
        public void FloorUpdateSQL(SqlConnection myConnection, Floor user)
        {
            try
            {

                string requete = "UPDATE Floors SET Floors.[name]=@name";
                requete += ",Floors.[description]=@Description";
                // Numeric fields are spliced in as quoted literals, e.g. order 2 gives
                // Floors.[order]='2'.
                requete += ",Floors.[order]='" + user.order + "'";
                requete += ",Floors.[planID]='" + user.planID + "'";
                requete += ",Floors.[planID2]='" + user.planID2 + "'";
                requete += ",Floors.[planID3]='" + user.planID3 + "'";
                requete += ",Floors.[planName]=@planName";
                requete += ",Floors.[Param1]=@Param1";
                requete += ",Floors.[Param2]=@Param2";
                requete += ",Floors.[Param3]=@Param3";
                requete += ",Floors.[Param4]=@Param4";
                requete += ",Floors.[Param5]=@Param5";
                requete += ",Floors.[planName2]=@planName2";
                requete += ",Floors.[planMask]=@planMask";


                requete += " WHERE ((Floors.compteur)=" + user.id + ");";
                // The logged text shows the parameter placeholders, not the values bound to them.
                TELREVEX.AjouteDebug("FloorsUpdateSQL:" + requete);
                SqlCommand cmd = new SqlCommand(requete);
                cmd.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                cmd.Parameters.Add("@description", SqlDbType.NVarChar, 4000).Value = user.description;
                cmd.Parameters.Add("@planName", SqlDbType.NVarChar, 512).Value = user.planName;
                cmd.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                cmd.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                cmd.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                cmd.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                cmd.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                cmd.Parameters.Add("@planName2", SqlDbType.NVarChar, 512).Value = user.planName2;
                cmd.Parameters.Add("@planMask", SqlDbType.NVarChar, 512).Value = user.planMask;
                cmd.Connection = myConnection;
                cmd.ExecuteNonQuery();
                cmd.Dispose();

            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("FloorsUpdateSQL error:" + error);
            }

            return;
        }

        /// <summary>
        /// Opens a write connection and delegates to the overload taking a connection, which
        /// catches its own errors; the connection is closed in finally either way.
        /// </summary>
        public void FloorDeleteSQL(int id)
        {
            SqlConnection myConnection = null;
            try
            {
                // Choix de la géographie d'enregistrement
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    // Ouverture de la connexion SQL avec la base sur le serveur
                    myConnection.Open();

                    FloorDeleteSQL(myConnection, id);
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
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();
                    }

                    myConnection.Dispose();
                }
            }

        }
        /// <summary>
        /// Deletes only the Floors row whose compteur equals id on the caller's open connection;
        /// unlike room deletion, no other rows are removed with it, and a missing key deletes
        /// nothing without error.
        /// </summary>
        public void FloorDeleteSQL(SqlConnection myConnection, int id)
        {


            try
            {
                SqlCommand myCommand = new SqlCommand("DELETE FROM Floors " +
                                                        "WHERE (((Floors.compteur)=" + id + "));");
                myCommand.Connection = myConnection;
                myCommand.ExecuteNonQuery();
                myCommand.Dispose();

            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("FloorDeleteSQL: duration of SQL: " + e.Message);
            }





            return;
        }
        /// <summary>
        /// Deletes every floor whose idBat equals id in one statement on the caller's open
        /// connection; zero matching rows is not treated as an error.
        /// </summary>
        public void FloorDeleteAllSQL(SqlConnection myConnection, int id)
        {

            try
            {
                SqlCommand myCommand = new SqlCommand("DELETE FROM Floors " +
                                                        "WHERE (((Floors.idBat)=" + id + "));");
                myCommand.Connection = myConnection;
                myCommand.ExecuteNonQuery();
                myCommand.Dispose();

            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("FloorDeleteAllSQL error:" + e.Message);
            }






        }

        //----------------------------------------------------------------------------
        public void FloorAddSQL(SqlConnection myConnection, Floor user)
        {

            // Inserts one floor on the caller's open connection with the same columns as
            // FloorInsertSQL, then reads the generated key back into user.id; an empty name skips
            // the insert without setting error.
            try
            {



                if (user.name == "") return;// on refuse ce type de nom qui peut géner les requetes SQL



                // Insertion d'un nouvel étage
                string requete = "INSERT INTO Floors([idBat],[name],[description],[order],[planID],[planID2],[planID3],[planName],[planName2],[planMask],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                requete += "'" + user.idBat + "',";
                requete += "@name,";
                requete += "@description,";
                requete += "'" + user.order + "',";
                requete += "'" + user.planID + "',";
                requete += "'" + user.planID2 + "',";
                requete += "'" + user.planID3 + "',";
                requete += "@planName,";
                requete += "@planName2,";
                requete += "@planMask,";
                requete += "@Param1,";
                requete += "@Param2,";
                requete += "@Param3,";
                requete += "@Param4,";
                requete += "@Param5);";



                SqlCommand cmd = new SqlCommand(requete);

                cmd.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                cmd.Parameters.Add("@description", SqlDbType.NVarChar, 4000).Value = user.description;
                cmd.Parameters.Add("@planName", SqlDbType.NVarChar, 512).Value = user.planName;
                cmd.Parameters.Add("@planName2", SqlDbType.NVarChar, 512).Value = user.planName2;
                cmd.Parameters.Add("@planMask", SqlDbType.NVarChar, 512).Value = user.planMask;
                cmd.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                cmd.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                cmd.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                cmd.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                cmd.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                cmd.Connection = myConnection;
                cmd.ExecuteNonQuery();


                // Récupérer le compteur
                requete = "Select @@Identity";
                // As in RoomAddSQL, @@Identity is read on the same command and connection right
                // after the insert.
                cmd.CommandText = requete;
                user.id = Convert.ToInt32(cmd.ExecuteScalar());//recupération de l'identifiant
                cmd.Dispose();

            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("FloorAddSQL: error:" + error);
            }

        }

        //----------------------------------------------------------------------------
        public List<ressourceMess> getressourcesMessSQL(int id, int mode)
        // mode:0 recupère tous les messages
        // mode:1 recupère le message

        {
            // Opens a read connection and returns what the overload taking a connection reads on
            // it. The list starts empty and is replaced by that overload's result, so it stays
            // empty if the connection cannot be opened.
            List<ressourceMess> matiereListeTemp = new List<ressourceMess>();
            SqlConnection myConnection = null;
            int startTime = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                // Choix de la géographie d'enregistrement
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    // Ouverture de la connexion SQL avec la base sur le serveur
                    myConnection.Open();
                    matiereListeTemp = getressourcesMessSQL(myConnection, id, mode);

                }

            }

            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("getressourcesMessSQL: error=" + error);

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

                if (TELREVEX.traceDuration)
                {
                    int duration = (System.Environment.TickCount & Int32.MaxValue) - startTime;
                    TELREVEX.AjouteDebug("getressourcesMessSQL: duration of SQL: " + duration.ToString() + "ms");
                }

            }



            return matiereListeTemp;

        }
        //----------------------------------------------------------------------------
        public List<ressourceMess> getressourcesMessSQL(SqlConnection myConnection, int id, int mode)
        // mode:0 recupère tous les messages
        // mode:1 recupère le message

        {
            // With mode 0 every ressourcesMess row is returned and id is ignored; any other mode
            // returns the row whose compteur equals id. Errors are caught here, so callers get the
            // messages read before the failure.
            List<ressourceMess> matiereListeTemp = new List<ressourceMess>();

            try
            {

                string requete;
                if (mode == 0)
                {
                    requete = "SELECT * FROM ressourcesMess;";
                }
                else
                {
                    requete = "SELECT * FROM ressourcesMess " +
                     "WHERE ((ressourcesMess.compteur)=" + id + ");";

                }

                SqlCommand myCommandSt = new SqlCommand(requete);

                myCommandSt.Connection = myConnection;
                SqlDataReader loReadEtage = myCommandSt.ExecuteReader();
                // Columns are read by position: key, idRoom, idBat, idBElt, categorie, Type, Name,
                // Param1 to Param5, then the date in column 12; NULL columns keep the defaults of
                // a new ressourceMess.
                while (loReadEtage.Read())
                {
                    ressourceMess mat = new ressourceMess();
                    if (!loReadEtage.IsDBNull(0)) mat.id = loReadEtage.GetInt32(0);
                    if (!loReadEtage.IsDBNull(1)) mat.idRoom = loReadEtage.GetInt32(1);
                    if (!loReadEtage.IsDBNull(2)) mat.idBat = loReadEtage.GetInt32(2);
                    if (!loReadEtage.IsDBNull(3)) mat.idBElt = loReadEtage.GetInt32(3);
                    if (!loReadEtage.IsDBNull(4)) mat.categorie = loReadEtage.GetInt32(4);
                    if (!loReadEtage.IsDBNull(5)) mat.Type = loReadEtage.GetInt32(5);
                    if (!loReadEtage.IsDBNull(6)) mat.Name = loReadEtage.GetString(6);
                    if (!loReadEtage.IsDBNull(7)) mat.Param1 = loReadEtage.GetString(7);
                    if (!loReadEtage.IsDBNull(8)) mat.Param2 = loReadEtage.GetString(8);
                    if (!loReadEtage.IsDBNull(9)) mat.Param3 = loReadEtage.GetString(9);
                    if (!loReadEtage.IsDBNull(10)) mat.Param4 = loReadEtage.GetString(10);
                    if (!loReadEtage.IsDBNull(11)) mat.Param5 = loReadEtage.GetString(11);
                    if (!loReadEtage.IsDBNull(12)) mat.dt = loReadEtage.GetDateTime(12);
                    matiereListeTemp.Add(mat);
                }
                loReadEtage.Close();
                loReadEtage.Dispose();


            }

            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("getressourcesMessSQL: error=" + error);

            }




            return matiereListeTemp;

        }

        /// <summary>
        /// Opens a write connection and inserts the message through the overload taking a
        /// connection. The key that overload returns is discarded, so the message's id is not
        /// updated. Because that overload has no try block, its exceptions land in this catch and
        /// are logged here.
        /// </summary>
        public void ressourceMessInsertSQL(ressourceMess user)
        {
            SqlConnection myConnection = null;
            try
            {
                // Choix de la géographie d'enregistrement
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    // Ouverture de la connexion SQL avec la base sur le serveur
                    myConnection.Open();
                    // Returning here still runs finally, which closes the connection opened just
                    // above.
                    if (user.Name == "") return;// on refuse ce type de nom qui peut géner les requetes SQL

                    ressourceMessInsertSQL(myConnection, user);
                }


            }

            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("ressourceMessInsertSQL: error:" + error);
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
        }

        /// <summary>
        /// Inserts one message on the caller's open connection and returns the generated key. It
        /// does not check for an empty Name and does not catch exceptions, so any failure goes
        /// straight to the caller.
        /// </summary>
        public int ressourceMessInsertSQL(SqlConnection myConnection, ressourceMess user)
        {


            // Insertion d'un nouveau message
            string requete = "INSERT INTO ressourcesMess([idRoom],[idBat],[idBElt],[categorie],[Type],[dt],[Name],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
            requete += "'" + user.idRoom + "',";
            requete += "'" + user.idBat + "',";
            requete += "'" + user.idBElt + "',";
            requete += "'" + user.categorie + "',";
            requete += "'" + user.Type + "',";
            requete += "@dt,";
            requete += "@Name,";
            requete += "@Param1,";
            requete += "@Param2,";
            requete += "@Param3,";
            requete += "@Param4,";
            requete += "@Param5);";



            SqlCommand cmd = new SqlCommand(requete);

            cmd.Parameters.Add("@Name", SqlDbType.NVarChar, 255).Value = user.Name;
            cmd.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
            cmd.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
            cmd.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
            cmd.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
            cmd.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
            // dt is always the local time of the machine running this code at insert, not the
            // message's own dt field.
            cmd.Parameters.Add("@dt", SqlDbType.DateTime).Value = DateTime.Now;
            cmd.Connection = myConnection;
            cmd.ExecuteNonQuery();


            // Récupérer le compteur
            requete = "Select @@Identity";
            cmd.CommandText = requete;
            // Convert.ToInt32 turns the @@Identity value into the key handed back to the caller,
            // e.g. 57 for the new message.
            int id = Convert.ToInt32(cmd.ExecuteScalar());//recupération de l'identifiant
            cmd.Dispose();
            return id;


        }

        /// <summary>
        /// Opens a write connection and delegates to the overload taking a connection, which
        /// catches its own errors; the connection is closed in finally either way.
        /// </summary>
        public void ressourcesMessDeleteSQL(int id)
        {
            SqlConnection myConnection = null;
            try
            {
                // Choix de la géographie d'enregistrement
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    // Ouverture de la connexion SQL avec la base sur le serveur
                    myConnection.Open();

                    ressourcesMessDeleteSQL(myConnection, id);
                }

            }

            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("ressourcesMessDeleteSQL: error:" + error);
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

        }
        /// <summary>
        /// Deletes the single message whose compteur equals id on the caller's open connection; a
        /// missing key deletes nothing.
        /// </summary>
        public void ressourcesMessDeleteSQL(SqlConnection myConnection, int id)
        {


            try
            {
                SqlCommand myCommand = new SqlCommand("DELETE FROM ressourcesMess " +
                                                        "WHERE (((ressourcesMess.compteur)=" + id + "));");
                myCommand.Connection = myConnection;
                myCommand.ExecuteNonQuery();
                myCommand.Dispose();

            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("ressourcesMessDeleteSQL: duration of SQL: " + e.Message);
            }



            return;
        }

        /// <summary>
        /// Deletes every message whose idRoom equals id, so id here is a room key, not a message
        /// key; RoomDeleteSQL and RoomDeleteAllSQL call it when a room is removed.
        /// </summary>
        public void ressourcesMessDeleteAllSQL(SqlConnection myConnection, int id, int type)
        {

            try
            {
                SqlCommand myCommand = new SqlCommand("DELETE FROM ressourcesMess " +
                                                        "WHERE ((ressourcesMess.idRoom)=" + id + ");");
                myCommand.Connection = myConnection;
                myCommand.ExecuteNonQuery();
                myCommand.Dispose();

            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("ressourcesMessDeleteAllSQL error:" + e.Message);
            }

        }



    }
}
