/*
 * Reads and writes booking elements (bookingElt table), the buildings under them (Site table) and
 * dashboard items (ApplicationItems) with SqlClient commands. Methods without a connection
 * parameter open their own connection and release it in finally. The two list readers use
 * myConnectionStringRead and the writers use myConnectionString. When TELREVEX.traceDuration is
 * set, they log the elapsed milliseconds. Helpers that take a SqlConnection need it already open.
 * TELREVEXBookingUpdateSQL walks an element tree top down, inserting parents first and reading
 * back their identity so children can point to them. Errors are caught inside each method, logged
 * through TELREVEX.AjouteDebug and mostly kept in the shared error field, so callers learn of
 * failures only through that field and through ids left at 0.
 */
using System;
using System.Text;

using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Google.Apis.Calendar.v3.Data;
using Newtonsoft.Json;
using Microsoft.Graph;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {

        //*************************** new functions **********************************


        public void BatimentAddAllSQL(SqlConnection myConnection, TELREVEXBookingElt b)
        {
            // Inserts every building of b as a new Site row and then its rooms, on the open
            // connection passed in. It runs after b itself has been stored, since each row takes
            // b.idBElt as its bookingElt. An exception anywhere stops the loop at that building:
            // earlier buildings stay written, later ones are not inserted, and the message lands
            // in error.
            try
            {
                string sql;
                SqlCommand myCommand;
                for (int i=0;i< b.Batiments.Count;i++)
                {
                    Batiment bat = b.Batiments[i];
                    // metArgument, the timestamp and faitArgument all run before the SQL text is
                    // built, so whatever they set on bat is what gets inserted.
                    bat.metArgument();
                    bat.lastModified = DateTime.Now;
                    bat.faitArgument();
                    // Links the Site row to its parent, so b.idBElt must already hold the stored
                    // element key; TELREVEXBookingUpdateSQL ensures this by inserting the element
                    // first.
                    bat.bookingElt = b.idBElt;
                    // Cleared because the row is being written fresh, so a later
                    // TELREVEXBookingUpdateSQL pass skips BatimentUpdateSQL for it until something
                    // sets the flag again.
                    bat.modifs = false;

                    // bookingElt and the two flag values are spliced in as quoted literals that
                    // SQL Server converts to the column types, while the text fields go through
                    // the parameters below.
                    sql = @"INSERT INTO Site([bookingElt],[name],[Description],[Flags1],[Flags2],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                    sql = sql + @"'" + bat.bookingElt + @"',";
                    sql = sql + @"@name,";
                    sql = sql + @"@Description,";
                    sql = sql + @"'" + bat.Flags1 + @"',";
                    sql = sql + @"'" + bat.Flags2 + @"',";
                    sql = sql + @"@Param1,";
                    sql = sql + @"@Param2,";
                    sql = sql + @"@Param3,";
                    sql = sql + @"@Param4,";
                    sql = sql + @"@Param5);";
                    myCommand = new SqlCommand(sql);
                    // The declared sizes cap what is sent: 255 characters for the name, and 4000
                    // for the description and the five Param fields.
                    myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = bat.name;
                    myCommand.Parameters.Add("@Description", SqlDbType.NVarChar, 4000).Value = bat.description;
                    myCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = bat.Param1;
                    myCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = bat.Param2;
                    myCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = bat.Param3;
                    myCommand.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = bat.Param4;
                    myCommand.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = bat.Param5;

                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    // Reuses the same command and connection: @@Identity returns the last identity
                    // value generated in this connection's session, which here is the Site row
                    // just inserted, and that value becomes bat.id.
                    sql = "Select @@Identity";
                    myCommand.CommandText = sql;
                    bat.id = Convert.ToInt32(myCommand.ExecuteScalar());
                    myCommand.Dispose();
                    // Rooms are added only after bat.id is known, so they can refer to the new
                    // Site row; b.Batiments[i] is the same object as bat.
                    RoomAddAllSQL(myConnection,b.Batiments[i]);
                }
            }
            catch (Exception ex)
            {
                // error keeps the last failure message, and no method here resets it on success,
                // so it can still hold an old message after a later call succeeds.
                error = ex.Message;
                TELREVEX.AjouteDebug("BatimentAddAllSQL: error:" + error);
            }
        }

        /// <summary>
        /// Loads booking elements: with id 0 it returns every element of company_ID, otherwise only
        /// the element whose compteur equals id, in both cases ordered by filename. Columns are
        /// read by position from SELECT *, so ordinals 0 to 22 must match the bookingElt table's
        /// column order. On an error the list holds the rows read before the failure, possibly
        /// none, and is never null.
        /// </summary>
        public List<TELREVEXBookingElt> getTELREVEXRoomBookingEltsSQL(int company_ID, int id)
        {
            List<TELREVEXBookingElt> items = new List<TELREVEXBookingElt>();
            SqlConnection myConnection = null;
            // Masking off the sign bit keeps the tick reading non-negative; the elapsed time is
            // the later masked reading minus this one, e.g. 5200 - 4870 = 330 ms.
            int time1 = Environment.TickCount & Int32.MaxValue;

            try
            {
                // Reads go through myConnectionStringRead, while the writers below use
                // myConnectionString.
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string sql;
                    // Example: (company 12, id 0) filters on company_ID=12 and may return many
                    // rows, while (12, 57) ignores the company and filters only on compteur=57.
                    if (id == 0)
                    {
                        sql = "SELECT * FROM bookingElt WHERE ((bookingElt.company_ID)=" + company_ID + ") ORDER BY bookingElt.filename;";
                    }
                    else
                    {
                        sql = "SELECT * FROM bookingElt WHERE ((bookingElt.compteur)=" + id + ") ORDER BY bookingElt.filename;";
                    }

                    SqlCommand myCommand = new SqlCommand(sql);
                    myCommand.Connection = myConnection;

                    SqlDataReader myReader = myCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        TELREVEXBookingElt user = new TELREVEXBookingElt();

                        // Null columns leave the property at the default the TELREVEXBookingElt
                        // constructor gives it.
                        if (!myReader.IsDBNull(0))
                        {
                            // Column 0 becomes idBElt, the value the update, delete and add
                            // methods below use as bookingElt.Compteur.
                            user.idBElt = myReader.GetInt32(0);
                        }
                        if (!myReader.IsDBNull(1))
                        {
                            // company_ID is read back here, though TELREVEXBookingEltAddSQL stores
                            // the company from its own argument and not from this property.
                            user.company_ID = myReader.GetInt32(1);
                        }
                        if (!myReader.IsDBNull(2))
                        {
                            user.filename = myReader.GetString(2);
                        }
                        if (!myReader.IsDBNull(3))
                        {
                            user.mode = myReader.GetInt32(3);
                        }
                        if (!myReader.IsDBNull(4))
                        {
                            user.mode1 = myReader.GetInt32(4);
                        }
                        if (!myReader.IsDBNull(5))
                        {
                            user.Description = myReader.GetString(5);
                        }
                        if (!myReader.IsDBNull(6))
                        {
                            user.nbreJours = myReader.GetInt32(6);
                        }
                        if (!myReader.IsDBNull(7))
                        {
                            user.nbreJours1 = myReader.GetInt32(7);
                        }
                        if (!myReader.IsDBNull(8))
                        {
                            user.url = myReader.GetString(8);
                        }
                        if (!myReader.IsDBNull(9))
                        {
                            user.user = myReader.GetString(9);
                        }
                        if (!myReader.IsDBNull(10))
                        {
                            user.password = myReader.GetString(10);
                        }
                        if (!myReader.IsDBNull(11))
                        {
                            user.logoID = myReader.GetInt32(11);
                        }
                        if (!myReader.IsDBNull(12))
                        {
                            user.logo = myReader.GetString(12);
                        }
                        if (!myReader.IsDBNull(13))
                        {
                            user.calendarNum = myReader.GetInt32(13);
                        }
                        if (!myReader.IsDBNull(14))
                        {
                            user.TELREVEXKeyID = myReader.GetString(14);
                        }
                        if (!myReader.IsDBNull(15))
                        {
                            user.TELREVEXKeyRoomListG = myReader.GetString(15);
                        }
                        if (!myReader.IsDBNull(16))
                        {
                            user.Flags1 = myReader.GetInt32(16);
                        }
                        if (!myReader.IsDBNull(17))
                        {
                            user.Flags2 = myReader.GetInt32(17);
                        }
                        if (!myReader.IsDBNull(18))
                        {
                            user.Param1 = myReader.GetString(18);
                        }
                        if (!myReader.IsDBNull(19))
                        {
                            user.Param2 = myReader.GetString(19);
                        }
                        if (!myReader.IsDBNull(20))
                        {
                            user.Param3 = myReader.GetString(20);
                        }
                        if (!myReader.IsDBNull(21))
                        {
                            user.Param4 = myReader.GetString(21);
                        }
                        if (!myReader.IsDBNull(22))
                        {
                            user.Param5 = myReader.GetString(22);
                        }
                        items.Add(user);
                    }
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug(error);
            }
            finally
            {
                // The finally block runs on success, on failure and on an early return, so the
                // connection is released in each case; the state check skips Close when Open never
                // succeeded.
                if (myConnection != null)
                {
                    if (myConnection.State == System.Data.ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            // Timing is logged only after the connection is released, so the figure includes
            // connecting, reading and closing.
            if (TELREVEX.traceDuration)
            {
                int time2 = (Environment.TickCount & Int32.MaxValue) - time1;
                // This label says getTELREVEXDashboardList even though the timing belongs to the
                // booking element query, so search the log by this text.
                TELREVEX.AjouteDebug("getTELREVEXDashboardList: duration of SQL: " + time2 + "ms");
            }
            return items;
        }

        /// <summary>
        /// Deletes booking element bookingElt, then each Site row that pointed to it, through
        /// BatimentDeleteSQL on the same connection. The element row goes first, so if a later step
        /// throws, the buildings not yet reached stay in Site.
        /// </summary>
        public void TELREVEXBookingDeleteSQL(int bookingElt)
        {
            SqlConnection myConnection = null;
            int time1 = Environment.TickCount & Int32.MaxValue;
            try
            {
                // Deletion uses the write connection string, like the other modifying methods.
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // No error is raised when no row has this key, and the Site lookup below still
                    // runs.
                    string sql = "DELETE FROM bookingElt WHERE (((bookingElt.Compteur)=" + bookingElt + "));";
                    SqlCommand myCommand = new SqlCommand(sql);
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();

                    // Building ids are collected first and deleted only after the reader closes,
                    // because by default a SqlConnection cannot run another command while one of
                    // its readers is open.
                    List<Int32> a = new List<Int32>();
                    sql = "SELECT * FROM Site WHERE ((Site.bookingElt)=" + bookingElt + ");";
                    myCommand = new SqlCommand(sql);
                    myCommand.Connection = myConnection;
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        int compteur = 0;
                        // Column 0 of Site is taken as the building key; a null or 0 value is
                        // skipped and never passed to BatimentDeleteSQL.
                        if (!myReader.IsDBNull(0))
                        {
                            compteur = myReader.GetInt32(0);
                        }
                        if (compteur != 0)
                        {
                            a.Add(compteur);
                        }
                        
                    }
                    myReader.Close();
                    myReader.Dispose();
                    // Example: Site rows with keys 8, 9 and NULL give a = [8, 9], so
                    // BatimentDeleteSQL runs twice.
                    if (a.Count > 0)
                    {
                        for (int i = 0; i < a.Count; i++)
                        {
                            BatimentDeleteSQL(myConnection, a[i]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                // Error and duration messages here carry the TELREVEXBookingUpdateSQL label, not a
                // delete label.
                TELREVEX.AjouteDebug("TELREVEXBookingUpdateSQL: error:" + error);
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
                int time2 = (Environment.TickCount & Int32.MaxValue) - time1;
                TELREVEX.AjouteDebug("TELREVEXBookingUpdateSQL: duration of SQL: " + time2 + "ms");
            }

        }

        /// <summary>
        /// Saves a whole element tree for company_ID on one connection. A new element (idBElt 0) is
        /// inserted and its buildings added through BatimentAddAllSQL. An existing one is rewritten
        /// only when modifs is set; then each building, room, floor and sensor is added, updated or
        /// deleted according to its id, its modifs flag and the deleted-id lists. Parents are
        /// written before children so the children can carry the parent's id.
        /// </summary>
        public void TELREVEXBookingUpdateSQL(TELREVEXBookingElt user, int company_ID)
        {
            SqlConnection myConnection = null;
            int time1 = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();

                    // An id of 0 means the element has never been stored, so TELREVEXBookingEltAddSQL
                    // inserts it and sets idBElt before the buildings are added under it.
                    if (user.idBElt == 0)
                    {
                        TELREVEXBookingEltAddSQL(myConnection, user, company_ID);
                        // TELREVEXBookingEltAddSQL swallows its own errors, so an idBElt still at
                        // 0 is how a failed insert shows here. Returning skips the buildings; the
                        // finally block still closes the connection, but the duration trace after
                        // the try is not logged.
                        if (user.idBElt == 0)
                        {
                            return;
                        }
                        // Cleared right after the insert, so the next save of this element issues
                        // no UPDATE unless modifs is set again.
                        user.modifs = false;
                        // Reached only when the insert produced a key; an element with no
                        // buildings stops after its own row.
                        if (user.Batiments != null && user.Batiments.Count > 0)
                        {
                            BatimentAddAllSQL(myConnection, user);
                        }

                    }
                    else
                    {
                        if (user.modifs)
                        {
                            // TELREVEXBookingEltUpdateSQL catches its own errors, so modifs is
                            // cleared here whether or not the row changed, and the buildings below
                            // are still processed.
                            TELREVEXBookingEltUpdateSQL(myConnection, user);
                            user.modifs = false;

                        }
                        // modification to the batiments? 
                        if (user.Batiments != null && user.Batiments.Count > 0)
                        {
                            for (int i = 0; i < user.Batiments.Count; i++)
                            {
                                Batiment bat = user.Batiments[i];
                                // A building with id 0 is only inserted here; its rooms, floors
                                // and sensors are not walked in this pass, unlike
                                // BatimentAddAllSQL, which also adds rooms.
                                if (bat.id == 0)
                                {
                                    BatimentAddSQL(myConnection, bat, user.idBElt);
                                    bat.modifs = false;
                                }
                                else
                                {
                                    // The building row is updated before its children, and its
                                    // flag is cleared after the call.
                                    if (bat.modifs)
                                    {
                                        BatimentUpdateSQL(myConnection, bat);
                                        bat.modifs = false;
                                    }
                                    if (bat.Rooms != null && bat.Rooms.Count > 0)
                                    {
                                        for (int ii = 0; ii < bat.Rooms.Count; ii++)
                                        {
                                            Room room = bat.Rooms[ii];
                                            // New rooms take the building's id as site before
                                            // RoomAddSQL, and their modifs flag is cleared before
                                            // the call, so it is off even if the add fails.
                                            if (room.id == 0)
                                            {
                                                room.modifs = false;
                                                room.site = bat.id;
                                                RoomAddSQL(myConnection, room);
                                            }
                                            else
                                            {
                                                // Only flagged existing rooms are rewritten, and the
                                                // flag is cleared before RoomUpdateSQL runs.
                                                if (room.modifs)
                                                {
                                                    room.modifs = false;
                                                    RoomUpdateSQL(myConnection, room);
                                                }

                                            }
                                        }
                                    }
                                    // deletedRessources, deletedRooms, deletedFloors and
                                    // deletedCapteurs are read without a null check, so for a
                                    // stored building each must be a list, possibly empty. A null
                                    // one throws, and the outer catch ends the whole save at that
                                    // point.
                                    if (bat.deletedRessources.Count > 0)
                                    {
                                        for (int ii = 0; ii < bat.deletedRessources.Count; ii++)
                                        {
                                            ressourcesDeleteSQL(myConnection, bat.deletedRessources[ii]);
                                        }
                                        // Each deleted-id list is replaced with an empty list once
                                        // its ids have been passed on, so the same ids are not
                                        // sent again on the next save.
                                        bat.deletedRessources = new List<int>();
                                    }
                                    if (bat.deletedRooms.Count > 0)
                                    {
                                        for (int ii = 0; ii < bat.deletedRooms.Count; ii++)
                                        {
                                            RoomDeleteSQL(myConnection, bat.deletedRooms[ii]);
                                        }
                                        bat.deletedRooms = new List<int>();
                                    }

                                    //2020-01-20
                                    //etage
                                    if (bat.Floors != null && bat.Floors.Count > 0)
                                    {
                                        // New floors get idBat from the building before
                                        // FloorAddSQL, and existing floors are rewritten only when
                                        // flagged, the same pattern as the room pass above.
                                        for (int ii = 0; ii < bat.Floors.Count; ii++)
                                        {
                                            Floor floor = bat.Floors[ii];
                                            if (floor.id == 0)
                                            {
                                                floor.modifs = false;
                                                floor.idBat = bat.id;
                                                FloorAddSQL(myConnection, floor);
                                            }
                                            else
                                            {
                                                if (floor.modifs)
                                                {
                                                    floor.modifs = false;
                                                    FloorUpdateSQL(myConnection, floor);
                                                }
                                            }
                                        }
                                    }
                                    if (bat.deletedFloors.Count > 0)
                                    {
                                        for (int ii = 0; ii < bat.deletedFloors.Count; ii++)
                                        {
                                            FloorDeleteSQL(myConnection, bat.deletedFloors[ii]);
                                        }
                                        bat.deletedFloors = new List<int>();
                                    }

                                    //2021-2-10 capteur
                                    bool capteurModified = false;
                                    // capteurModified records whether any sensor of this building
                                    // was added, updated or removed in this pass. Example: one
                                    // flagged sensor plus an empty deleted list sets it once, and
                                    // the building's last-modified record is written a single time
                                    // after the loops.
                                    if (bat.capteurs != null && bat.capteurs.Count > 0)
                                    {
                                        for (int ii = 0; ii < bat.capteurs.Count; ii++)
                                        {
                                            capteur c = bat.capteurs[ii];
                                            if (c.id == 0)
                                            {
                                                c.modifs = false;
                                                c.batID = bat.id;
                                                capteurAddSQL(myConnection, c);
                                                capteurModified = true;
                                            }
                                            else
                                            {
                                                if (c.modifs)
                                                {
                                                    c.modifs = false;
                                                    capteurUpdateSQL(myConnection, c);
                                                    capteurModified = true;
                                                }
                                            }
                                        }
                                    }
                                    if (bat.deletedCapteurs.Count > 0)
                                    {
                                        for (int ii = 0; ii < bat.deletedCapteurs.Count; ii++)
                                        {
                                            capteurDeleteSQL(myConnection, bat.deletedCapteurs[ii]);
                                        }
                                        bat.deletedCapteurs = new List<int>();
                                        // Deletions alone also count as a sensor change.
                                        capteurModified = true;
                                    }

                                    // Written once per building, after all of its sensor changes,
                                    // not once per sensor.
                                    if (capteurModified)
                                    {
                                        //record lastmodified in bat
                                        BatimentUpdateCapteurLastModifiedSQL1(myConnection, bat.id);

                                    }

                                    //2020-01-20 
                                    //etage  - end
                                }
                            }
                        }
                        // Buildings removed from the element are deleted last, after all additions
                        // and updates; unlike the per-building deleted lists, this list is not
                        // emptied here.
                        if (user.deleteBatiments != null && user.deleteBatiments.Count > 0)
                        {
                            for (int i = 0; i < user.deleteBatiments.Count; i++)
                            {
                                BatimentDeleteSQL(myConnection, user.deleteBatiments[i]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception at any step stops the rest of the tree. Rows already written stay
                // written and their modifs flags are already off, while items not yet reached keep
                // their flags for the next save.
                error = ex.Message;
                TELREVEX.AjouteDebug("TELREVEXBookingUpdateSQL: error:" + error);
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
                int time2 = (Environment.TickCount & Int32.MaxValue) - time1;
                TELREVEX.AjouteDebug("TELREVEXBookingUpdateSQL: duration of SQL: " + time2 + "ms");
            }

        }
        /// <summary>
        /// Writes only the bookingElt row of user, issuing the UPDATE whether or not modifs is set,
        /// and leaves the buildings and the modifs flag untouched. Because
        /// TELREVEXBookingEltUpdateSQL catches its own errors, this catch mainly sees failures to
        /// create or open the connection. Its message goes to the local debugLine, not the shared
        /// error field.
        /// </summary>
        public void TELREVEXBookingUpdateSQL(TELREVEXBookingElt user)
        {
            SqlConnection myConnection = null;
            int time1 = Environment.TickCount & Int32.MaxValue;
            string debugLine = "";
            try

            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    TELREVEXBookingEltUpdateSQL(myConnection, user);
                }
            }
            catch (Exception ex)
            {
                debugLine = ex.Message;
                TELREVEX.AjouteDebug("TELREVEXBookingUpdateSQL: error:" + debugLine);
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
                int time2 = (Environment.TickCount & Int32.MaxValue) - time1;
                TELREVEX.AjouteDebug("TELREVEXBookingUpdateSQL: duration of SQL: " + time2 + "ms");
            }
        }


        //--------------
        public void TELREVEXBookingEltUpdateSQL(SqlConnection myConnection, TELREVEXBookingElt user)
        {
            // Rewrites every listed column of the bookingElt row whose Compteur equals
            // user.idBElt, on an open connection the caller owns and closes. If no row has that
            // key, nothing changes and no error is raised. company_ID is not in the SET list, so
            // an element keeps the company it was inserted with.
            try
            {
                string sql = "UPDATE bookingElt SET bookingElt.[filename]=@filename";
                // Integer fields are spliced in as quoted literals that SQL Server converts, while
                // the string fields are bound as parameters below.
                sql = sql + ",bookingElt.[mode]='" + user.mode + "'";
                sql = sql + ",bookingElt.[mode1]='" + user.mode1 + "'";
                sql = sql + ",bookingElt.[Description]=@Description";
                sql = sql + ",bookingElt.[nbreJours]='" + user.nbreJours + "'";
                sql = sql + ",bookingElt.[nbreJours1]='" + user.nbreJours1 + "'";
                sql = sql + ",bookingElt.[url]=@url";
                sql = sql + ",bookingElt.[user]=@user";
                sql = sql + ",bookingElt.[password]=@password";
                sql = sql + ",bookingElt.[logoID]='" + user.logoID + "'";
                sql = sql + ",bookingElt.[logo]=@logo";
                sql = sql + ",bookingElt.[calendarNum]='" + user.calendarNum + "'";
                sql = sql + ",bookingElt.[TELREVEXKeyID]=@TELREVEXKeyID";
                sql = sql + ",bookingElt.[TELREVEXKeyRoomListG]=@TELREVEXKeyRoomListG";
                sql = sql + ",bookingElt.[Flags1]='" + user.Flags1 + "'";
                sql = sql + ",bookingElt.[Flags2]='" + user.Flags2 + "'";
                sql = sql + ",bookingElt.[Param1]=@Param1";
                sql = sql + ",bookingElt.[Param2]=@Param2";
                sql = sql + ",bookingElt.[Param3]=@Param3";
                sql = sql + ",bookingElt.[Param4]=@Param4";
                sql = sql + ",bookingElt.[Param5]=@Param5";
                sql = sql + " WHERE ((bookingElt.Compteur)=" + user.idBElt + ");";
                // The logged text carries only the placeholder names, so the values of url, user,
                // password and the other parameters do not appear in this log line.
                TELREVEX.AjouteDebug("TELREVEXBookingEltUpdate:" + sql);
                SqlCommand myCommand = new SqlCommand(sql);
                // Parameters for filename, url, user, password, logo and the two key fields are
                // sized at 255 characters, and Description and Param1 to Param5 at 4000; longer
                // strings are cut to these sizes when sent.
                myCommand.Parameters.Add("@filename", SqlDbType.NVarChar, 255).Value = user.filename;
                myCommand.Parameters.Add("@Description", SqlDbType.NVarChar, 4000).Value = user.Description;
                myCommand.Parameters.Add("@url", SqlDbType.NVarChar, 255).Value = user.url;
                myCommand.Parameters.Add("@user", SqlDbType.NVarChar, 255).Value = user.user;
                myCommand.Parameters.Add("@password", SqlDbType.NVarChar, 255).Value = user.password;
                myCommand.Parameters.Add("@logo", SqlDbType.NVarChar, 255).Value = user.logo;
                myCommand.Parameters.Add("@TELREVEXKeyID", SqlDbType.NVarChar, 255).Value = user.TELREVEXKeyID;
                myCommand.Parameters.Add("@TELREVEXKeyRoomListG", SqlDbType.NVarChar, 255).Value = user.TELREVEXKeyRoomListG;
                myCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                myCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                myCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                myCommand.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                myCommand.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                myCommand.Connection = myConnection;
                myCommand.ExecuteNonQuery();
                myCommand.Dispose();
            }
            catch (Exception ex)
            {
                // Nothing is rethrown, so callers such as TELREVEXBookingUpdateSQL carry on with
                // the buildings after a failed element update.
                error = ex.Message;
                TELREVEX.AjouteDebug("TELREVEXBookingEltUpdate: error:" + error);

            }
        }



        public void TELREVEXBookingEltDelete1SQL(ref SqlConnection myConnection,int id, int dirType)
        {
            
        }


        /// <summary>
        /// Inserts user as a new bookingElt row under company_ID (the argument, not
        /// user.company_ID) and writes the new key into user.idBElt. On an exception idBElt keeps
        /// its previous value, which is how TELREVEXBookingUpdateSQL detects a failed insert. The
        /// column list matches the SET list of TELREVEXBookingEltUpdateSQL plus company_ID, so a
        /// new field has to appear in both, and in the reader's ordinals, to round-trip.
        /// </summary>
        public void TELREVEXBookingEltAddSQL(SqlConnection myConnection, TELREVEXBookingElt user, int company_ID)
        {
            try
            {
                string sql = @"INSERT INTO bookingElt([company_ID],[filename],[mode],[mode1],[Description],[nbreJours],[nbreJours1],[url],[user],[password],[logoID],[logo],[calendarNum],[TELREVEXKeyID],[TELREVEXKeyRoomListG],[Flags1],[Flags2],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                sql = sql + @"'" + company_ID + @"',";
                sql = sql + @"@filename,";
                sql = sql + @"'" + user.mode + @"',";
                sql = sql + @"'" + user.mode1 + @"',";
                sql = sql + @"@Description,";
                sql = sql + @"'" + user.nbreJours + @"',";
                sql = sql + @"'" + user.nbreJours1 + @"',";
                sql = sql + @"@url,";
                sql = sql + @"@user,";
                sql = sql + @"@password,";
                sql = sql + @"'" + user.logoID + @"',";
                sql = sql + @"@logo,";
                sql = sql + @"'" + user.calendarNum + @"',";
                sql = sql + @"@TELREVEXKeyID,";
                sql = sql + @"@TELREVEXKeyRoomListG,";
                sql = sql + @"'" + user.Flags1 + @"',";
                sql = sql + @"'" + user.Flags2 + @"',";
                sql = sql + @"@Param1,";
                sql = sql + @"@Param2,";
                sql = sql + @"@Param3,";
                sql = sql + @"@Param4,";
                sql = sql + @"@Param5);";
                SqlCommand myCommand = new SqlCommand(sql);
                myCommand.Parameters.Add("@filename", SqlDbType.NVarChar, 255).Value = user.filename;
                myCommand.Parameters.Add("@Description", SqlDbType.NVarChar, 4000).Value = user.Description;
                myCommand.Parameters.Add("@url", SqlDbType.NVarChar, 255).Value = user.url;
                myCommand.Parameters.Add("@user", SqlDbType.NVarChar, 255).Value = user.user;
                myCommand.Parameters.Add("@password", SqlDbType.NVarChar, 255).Value = user.password;
                myCommand.Parameters.Add("@logo", SqlDbType.NVarChar, 255).Value = user.logo;
                myCommand.Parameters.Add("@TELREVEXKeyID", SqlDbType.NVarChar, 255).Value = user.TELREVEXKeyID;
                myCommand.Parameters.Add("@TELREVEXKeyRoomListG", SqlDbType.NVarChar, 255).Value = user.TELREVEXKeyRoomListG;
                myCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                myCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                myCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                myCommand.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                myCommand.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                myCommand.Connection = myConnection;
                myCommand.ExecuteNonQuery();

                //get id;
                sql = "Select @@Identity";
                myCommand.CommandText = sql;
                // The query runs in the same session as the INSERT, so @@Identity yields the new
                // row's identity. A result of 57, for example, is the key that
                // getTELREVEXRoomBookingEltsSQL(company, 57) fetches.
                user.idBElt = Convert.ToInt32(myCommand.ExecuteScalar());

                myCommand.Dispose();

            }
            catch (Exception ex)
            {
                // Only error and the debug log record the failure; the caller sees idBElt
                // unchanged.
                error = ex.Message;
                TELREVEX.AjouteDebug("TELREVEXBookingEltAddSQL error: " + ex.Message);

            }
        }
        //************************** dashboard items *********************************
        public List<TELREVEXDashboardItem> getTELREVEXDashboardItemListSQL(int dashboard)
        {
            // Loads the items of one dashboard from ApplicationItems, sorted by order1, reading
            // columns 0 to 10 by position, so the table's column order must match. A failure
            // returns whatever was read before it, and a dashboard with no items gives an empty
            // list.
            List<TELREVEXDashboardItem> items = new List<TELREVEXDashboardItem>();
            SqlConnection myConnection = null;
            int time1 = Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();

                    string sql = "SELECT * FROM ApplicationItems WHERE ((ApplicationItems.dashboard)=" + dashboard + ") ORDER BY ApplicationItems.order1;";

                    SqlCommand myCommand = new SqlCommand(sql);
                    myCommand.Connection = myConnection;

                    SqlDataReader myReader = myCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        TELREVEXDashboardItem user = new TELREVEXDashboardItem();

                        if (!myReader.IsDBNull(0))
                        {
                            user.compteur = myReader.GetInt32(0);
                        }
                        if (!myReader.IsDBNull(1))
                        {
                            user.dashboard = myReader.GetInt32(1);
                        }
                        if (!myReader.IsDBNull(2))
                        {
                            // Column 2 is read into type and column 4 into order; the update
                            // method below writes these two properties to the columns named type1
                            // and order1.
                            user.type = myReader.GetInt32(2);
                        }
                        if (!myReader.IsDBNull(3))
                        {
                            user.mid = myReader.GetInt32(3);
                        }
                        if (!myReader.IsDBNull(4))
                        {
                            user.order = myReader.GetInt32(4);
                        }
                        if (!myReader.IsDBNull(5))
                        {
                            user.name = myReader.GetString(5);
                        }
                        if (!myReader.IsDBNull(6))
                        {
                            user.Param1 = myReader.GetString(6);
                        }
                        if (!myReader.IsDBNull(7))
                        {
                            user.Param2 = myReader.GetString(7);
                        }
                        if (!myReader.IsDBNull(8))
                        {
                            user.Param3 = myReader.GetString(8);
                        }
                        if (!myReader.IsDBNull(9))
                        {
                            user.Param4 = myReader.GetString(9);
                        }
                        if (!myReader.IsDBNull(10))
                        {
                            user.Param5 = myReader.GetString(10);
                        }

                        items.Add(user);
                    }
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("getTELREVEXDashboardList: error=" + error);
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
                int time2 = (Environment.TickCount & Int32.MaxValue) - time1;
                TELREVEX.AjouteDebug("getTELREVEXDashboardList: duration of SQL: " + time2 + "ms");
            }
            return items;
        }

        /// <summary>
        /// Rewrites name, type, mid, order and the five Param strings of the ApplicationItems row
        /// whose Compteur equals user.compteur, on its own write connection. The dashboard column
        /// is not in the SET list, so this method cannot move an item to another dashboard. When
        /// compteur matches no row, nothing is added and no error is raised.
        /// </summary>
        public void TELREVEXDashboardItemsUpdateSQL(TELREVEXDashboardItem user)
        {
            SqlConnection myConnection = null;
            int time1 = System.Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();

                    string sql = "UPDATE ApplicationItems SET ApplicationItems.[name]=@name";
                    sql = sql + ",ApplicationItems.[type1]='" + user.type + "'";
                    sql = sql + ",ApplicationItems.[mid]='" + user.mid + "'";
                    sql = sql + ",ApplicationItems.[order1]='" + user.order + "'";

                    sql = sql + ",ApplicationItems.[Param1]=@Param1";
                    sql = sql + ",ApplicationItems.[Param2]=@Param2";
                    sql = sql + ",ApplicationItems.[Param3]=@Param3";
                    sql = sql + ",ApplicationItems.[Param4]=@Param4";
                    sql = sql + ",ApplicationItems.[Param5]=@Param5";
                    sql = sql + " WHERE ((ApplicationItems.Compteur)=" + user.compteur + ");";
                    // As with the element update, only the SQL text with its placeholders is
                    // logged, before the command runs.
                    TELREVEX.AjouteDebug("TELREVEXDashboardItemUpdate:" + sql);
                    SqlCommand myCommand = new SqlCommand(sql);
                    myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                    myCommand.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                    myCommand.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                    myCommand.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                    myCommand.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                    myCommand.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("TELREVEXDashboardUpdate error:" + error);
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
            // When tracing is on, the logged figure covers opening the connection, running the
            // update and closing it.
            if (TELREVEX.traceDuration)
            {
                int time2 = (Environment.TickCount & Int32.MaxValue) - time1;
                TELREVEX.AjouteDebug("TELREVEXDashboardUpdate: duration of SQL: " + time2 + "ms");
            }
        }
    }
}
