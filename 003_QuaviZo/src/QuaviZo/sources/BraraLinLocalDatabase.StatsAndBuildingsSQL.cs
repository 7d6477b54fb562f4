/*
 * Reads and writes the roomStats and Site tables in SQL Server through ADO.NET, mapping each row
 * to a RoomStat or a Batiment object. The database methods that take no SqlConnection open their
 * own connection, run parameterized commands, catch exceptions around their SQL work into the
 * shared error field, and close the connection in a finally block. The overloads that take a
 * SqlConnection expect it to be open already and leave closing it to the caller. Inserts read the
 * new key back with Select @@Identity on the same connection, so objects with a nonzero id go
 * through UPDATE by compteur on a later call. getBatimentSQL loads Site rows and their ressources
 * on one connection, then loads capteurs, rooms and floors through separate calls and links
 * capteurs to rooms by roomID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        //___________________________________________ROOMSTATS______________________________________________________
        public List<RoomStat> getRoomStatAllSQL()
        {
            // Returns every roomStats row. On failure the list holds whatever rows were read
            // before the error, and the message is left in error.
            List<RoomStat> lrs = new List<RoomStat>();
            // Declared outside the try so the finally block can reach it. If the constructor
            // throws, it stays null and the finally block skips cleanup.
            SqlConnection myConnection = null;

            // Masking off the sign bit keeps the tick value non-negative even after TickCount
            // wraps past Int32.MaxValue. For example, 0x80000005 & Int32.MaxValue gives 5.
            int tCourant = (Environment.TickCount & Int32.MaxValue);
            // This read logs under the same getRoomStatSQL label as the filtered overload below.
            TELREVEX.AjouteDebug("getRoomStatSQL");
            try
            {
                // Reads use myConnectionStringRead. RoomStatsUpdateSQL, RoomStatDeleteSQL,
                // RoomStatClearSQL, BatimentInsertSQL and BatimentUpdateAllSQL open with
                // myConnectionString instead.
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    // If Open throws, the catch below records the message and the method returns
                    // the still-empty list.
                    myConnection.Open();
                    // SELECT * returns columns in table order, which the positional reads below
                    // depend on.
                    SqlCommand myCommand = new SqlCommand("SELECT * FROM roomStats;");
                    myCommand.Connection = myConnection;
                    // The reader is closed below, before the finally block closes the connection.
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    // Each Read moves to the next row. With an empty table the loop body never
                    // runs and an empty list is returned.
                    while (myReader.Read())
                    {
                        // The query has no ORDER BY, so the list keeps whatever order the server
                        // returns.
                        RoomStat rs = new RoomStat();
                        // Columns are read by position, so the roomStats column order must stay
                        // id, roomID, startDate, endDate, hdeb, hfin, jour. A NULL column leaves
                        // the RoomStat default in place.
                        if (!myReader.IsDBNull(0))
                        {
                            // GetInt32 requires an int column. Any other type throws
                            // InvalidCastException, which stops the loop and lands in the catch.
                            rs.id = myReader.GetInt32(0);
                        }
                        if (!myReader.IsDBNull(1))
                        {
                            rs.roomID = myReader.GetInt32(1);
                        }
                        if (!myReader.IsDBNull(2))
                        {
                            rs.startDate = myReader.GetDateTime(2);
                        }
                        if (!myReader.IsDBNull(3))
                        {
                            rs.endDate = myReader.GetDateTime(3);
                        }
                        if (!myReader.IsDBNull(4))
                        {
                            // hdeb, hfin and jour are copied as plain ints. No range check is made
                            // on them here.
                            rs.hdeb = myReader.GetInt32(4);
                        }
                        if (!myReader.IsDBNull(5))
                        {
                            rs.hfin = myReader.GetInt32(5);
                        }
                        if (!myReader.IsDBNull(6))
                        {
                            rs.jour = myReader.GetInt32(6);
                        }
                        // The object is added even when every column was NULL.
                        lrs.Add(rs);
                    }
                    // Close and Dispose run only when the loop finishes. After an exception,
                    // closing the connection in finally also closes the reader.
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception myException)
            {
                // error is a field of BraraLinLocalDatabase. These methods assign it only on
                // failure and never reset it on success, so it keeps the most recent failure
                // message.
                error = myException.Message;
                TELREVEX.AjouteDebug("getRoomStatSQL: error:" + error);
            }
            finally
            {
                // The finally block runs on both paths. Close is called only if the connection
                // reached the Open state, and Dispose releases it in any state.
                if (myConnection != null)
                {
                    if (myConnection.State == System.Data.ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            // Logs only when TELREVEX.traceDuration is set. The time covers connecting, querying
            // and reading, including a failed attempt.
            if (TELREVEX.traceDuration)
            {
                int tRoom = Environment.TickCount & Int32.MaxValue;
                // Example: a start tick of 1000 and an end tick of 1250 give 250 ms.
                tRoom = tRoom - tCourant;
                TELREVEX.AjouteDebug("getRoomStatSQL: duration of SQL: " + tRoom.ToString() + "ms");
            }
            // The returned list is never null, even after a failure, so callers can iterate it
            // directly.
            return lrs;
        }
        /// <summary>
        /// Returns only stats for idRoom whose whole interval lies inside [startTime, endTime],
        /// with both ends inclusive. A row that starts before startTime or ends after endTime is
        /// left out even if it overlaps.
        /// </summary>
        public List<RoomStat> getRoomStatSQL(int idRoom, System.DateTime startTime, System.DateTime endTime)
        {
            // If no row matches or the query fails before the first row, this empty list is
            // returned.
            List<RoomStat> lrs = new List<RoomStat>();
            SqlConnection myConnection = null;

            int tCourant = (Environment.TickCount & Int32.MaxValue);
            TELREVEX.AjouteDebug("getRoomStatSQL");
            try
            {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // Example: with startTime 08:00 and endTime 18:00 on one day, a row from 09:00
                    // to 12:00 is returned, but a row from 07:30 to 09:00 is not.
                    SqlCommand myCommand = new SqlCommand("SELECT * FROM roomStats WHERE ( ((roomStats.roomID)=@roomID" +
                        ") AND (roomStats.startDate>=@startDate) AND (roomStats.endDate<=@endDate) );");
                    myCommand.Connection = myConnection;

                    // Values are bound as typed parameters, so idRoom and the dates are never
                    // spliced into the SQL text.
                    myCommand.Parameters.Add("@roomID", System.Data.SqlDbType.Int).Value = idRoom;
                    // SqlDbType.DateTime covers a narrower range than System.DateTime and rounds
                    // to about 3 ms. A value such as DateTime.MinValue makes ExecuteReader throw,
                    // and an empty list is returned.
                    myCommand.Parameters.Add("@startDate", System.Data.SqlDbType.DateTime).Value = startTime;
                    myCommand.Parameters.Add("@endDate", System.Data.SqlDbType.DateTime).Value = endTime;

                    SqlDataReader myReader = myCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        RoomStat rs = new RoomStat();
                        // Same positional mapping as getRoomStatAllSQL. Both readers must change
                        // together if the table changes.
                        if (!myReader.IsDBNull(0))
                        {
                            rs.id = myReader.GetInt32(0);
                        }
                        if (!myReader.IsDBNull(1))
                        {
                            rs.roomID = myReader.GetInt32(1);
                        }
                        if (!myReader.IsDBNull(2))
                        {
                            rs.startDate = myReader.GetDateTime(2);
                        }
                        if (!myReader.IsDBNull(3))
                        {
                            rs.endDate = myReader.GetDateTime(3);
                        }
                        if (!myReader.IsDBNull(4))
                        {
                            rs.hdeb = myReader.GetInt32(4);
                        }
                        if (!myReader.IsDBNull(5))
                        {
                            rs.hfin = myReader.GetInt32(5);
                        }
                        if (!myReader.IsDBNull(6))
                        {
                            rs.jour = myReader.GetInt32(6);
                        }
                        // Rows are appended in server order. The query has no ORDER BY, so callers
                        // cannot rely on date order.
                        lrs.Add(rs);
                    }
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception myException)
            {
                // On failure the list holds the rows read before the error, possibly none.
                error = myException.Message;
                TELREVEX.AjouteDebug("getRoomStatSQL: error:" + error);
            }
            finally
            {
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
                int tRoom = Environment.TickCount & Int32.MaxValue;
                tRoom = tRoom - tCourant;
                TELREVEX.AjouteDebug("getRoomStatSQL: duration of SQL: " + tRoom.ToString() + "ms");
            }
            return lrs;
        }
        // Renvoi true en cas d'insertion d'un nouvel enregistrement
        public bool RoomStatsUpdateSQL(List<RoomStat> lrs)
        {
            // One connection serves every row in the list. It is opened once and closed in
            // finally.
            SqlConnection myConnection = null;
            int tCourant = (Environment.TickCount & Int32.MaxValue);
            // Stays false when every row in the list has a nonzero id, because each one then goes
            // through UPDATE.
            bool bInsertion = false;
            try
            {
                // This batch writes through myConnectionString, not the read connection string.
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // A null or empty list opens the connection, writes nothing and returns false.
                    if (lrs != null && lrs.Count > 0)
                    {
                        // Rows are written in list order, one command each, with no transaction. A
                        // failure midway leaves the earlier rows committed.
                        for (int i = 0; i < lrs.Count; i++)
                        {
                            RoomStat s = lrs[i];
                            string myInsertQuery;
                            SqlCommand myCommand;

                            // The new identity is written back into s.id, so the caller's list
                            // objects can be updated on the next call instead of being inserted
                            // again.
                            if (s.id == 0)
                            {
                                // The insert lists all six data columns and leaves out the key,
                                // which the database generates and which is read back below.
                                myInsertQuery = "INSERT INTO roomStats([roomID],[startDate],[endDate],[hdeb],[hfin],[jour]) VALUES (";
                                myInsertQuery = myInsertQuery + "@roomID,";
                                myInsertQuery = myInsertQuery + "@startDate,";
                                myInsertQuery = myInsertQuery + "@endDate,";
                                myInsertQuery = myInsertQuery + "@hdeb,";
                                myInsertQuery = myInsertQuery + "@hfin,";
                                myInsertQuery = myInsertQuery + "@jour);";
                                // The command has no connection yet. It is attached just before
                                // execution.
                                myCommand = new SqlCommand(myInsertQuery);

                                // These parameter names must match the placeholders above. The
                                // UPDATE branch binds the same six names plus @id.
                                myCommand.Parameters.Add("@roomID", System.Data.SqlDbType.Int).Value = s.roomID;
                                myCommand.Parameters.Add("@startDate", System.Data.SqlDbType.DateTime).Value = s.startDate;
                                myCommand.Parameters.Add("@endDate", System.Data.SqlDbType.DateTime).Value = s.endDate;
                                myCommand.Parameters.Add("@hdeb", System.Data.SqlDbType.Int).Value = s.hdeb;
                                myCommand.Parameters.Add("@hfin", System.Data.SqlDbType.Int).Value = s.hfin;
                                myCommand.Parameters.Add("@jour", System.Data.SqlDbType.Int).Value = s.jour;

                                myCommand.Connection = myConnection;
                                // The affected row count returned here is not checked.
                                myCommand.ExecuteNonQuery();
                                // @@Identity is read on the same open connection right after the
                                // insert. It must stay on this connection and in this order to get
                                // the value for this row.
                                myInsertQuery = "Select @@Identity";
                                myCommand.CommandText = myInsertQuery;
                                // ExecuteScalar returns @@Identity as a decimal, and
                                // Convert.ToInt32 narrows it. An identity above Int32.MaxValue
                                // would throw OverflowException and end the batch.
                                s.id = Convert.ToInt32(myCommand.ExecuteScalar());
                                // The command is disposed only on success. After an exception the
                                // loop stops and the finally block closes the connection.
                                myCommand.Dispose();
                                // The return value reports whether at least one row was inserted.
                                // If an exception stops the loop, rows already written stay
                                // written and the flag reflects only those.
                                bInsertion = true;
                            }
                            else
                            {
                                // The UPDATE rewrites all six data columns, not only the changed
                                // ones, so every field of s must hold its intended value.
                                myInsertQuery = "UPDATE roomStats SET ";
                                myInsertQuery = myInsertQuery + "roomStats.[roomID]=@roomID";
                                myInsertQuery = myInsertQuery + ",roomStats.[startDate]=@startDate";
                                myInsertQuery = myInsertQuery + ",roomStats.[endDate]=@endDate";
                                myInsertQuery = myInsertQuery + ",roomStats.[hdeb]=@hdeb";
                                myInsertQuery = myInsertQuery + ",roomStats.[hfin]=@hfin";
                                myInsertQuery = myInsertQuery + ",roomStats.[jour]=@jour";
                                // The key column is compteur, while the object field is id. The
                                // SELECT above maps column 0 to id.
                                myInsertQuery = myInsertQuery + " WHERE ((roomStats.compteur)=@id);";
                                // The logged text holds only placeholders, not the row's values.
                                TELREVEX.AjouteDebug("RoomStatUpdate:" + myInsertQuery);
                                myCommand = new SqlCommand(myInsertQuery);
                                myCommand.Parameters.Add("@roomID", System.Data.SqlDbType.Int).Value = s.roomID;
                                myCommand.Parameters.Add("@startDate", System.Data.SqlDbType.DateTime).Value = s.startDate;
                                myCommand.Parameters.Add("@endDate", System.Data.SqlDbType.DateTime).Value = s.endDate;
                                myCommand.Parameters.Add("@hdeb", System.Data.SqlDbType.Int).Value = s.hdeb;
                                myCommand.Parameters.Add("@hfin", System.Data.SqlDbType.Int).Value = s.hfin;
                                myCommand.Parameters.Add("@jour", System.Data.SqlDbType.Int).Value = s.jour;
                                // If no row has compteur equal to s.id, the UPDATE changes
                                // nothing, raises no error, and the row is not inserted.
                                myCommand.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = s.id;
                                myCommand.Connection = myConnection;
                                myCommand.ExecuteNonQuery();
                                myCommand.Dispose();
                            }
                        }
                    }
                }
            }
            catch (Exception myException)
            {
                // When one row fails, the rows after it in the list are not written.
                error = myException.Message;
                TELREVEX.AjouteDebug("RoomStatsUpdateSQL: error:" + error);
            }
            finally
            {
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
                int tRoom = Environment.TickCount & Int32.MaxValue;
                tRoom = tRoom - tCourant;
                TELREVEX.AjouteDebug("RoomStatsUpdateSQL: duration of SQL: " + tRoom.ToString() + "ms");
            }
            // True once any insert succeeded, even if a later row then failed.
            return bInsertion;
        }
        //__________________________________________________________________________________________
        public void RoomStatDeleteSQL(int id)
        {
            SqlConnection myConnection = null;
            // Start tick for the optional duration trace at the end.
            int tCourant = (Environment.TickCount & Int32.MaxValue);
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The WHERE clause compares roomID, not compteur, so the argument is matched
                    // as a room id and every stat of that room is removed. Matching no rows is not
                    // an error.
                    SqlCommand myCommand = new SqlCommand("DELETE FROM roomStats WHERE (((roomStats.roomID)=@roomID));");
                    myCommand.Parameters.Add("@roomID", System.Data.SqlDbType.Int).Value = id;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
            }
            catch (Exception myException)
            {
                // Errors are only stored in error, not logged, and the caller gets no result to
                // check.
                error = myException.Message;
            }
            finally
            {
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
                int tRoom = Environment.TickCount & Int32.MaxValue;
                tRoom = tRoom - tCourant;
                // Same elapsed-time arithmetic as the reads above.
                TELREVEX.AjouteDebug("TELREVEXMessageDelete: duration of SQL: " + tRoom.ToString() + "ms");
            }
        }

        //__________________________________________________________________________________________
        public void RoomStatClearSQL()
        {
            SqlConnection myConnection = null;
            // Start tick for the optional duration trace at the end.
            int tCourant = (Environment.TickCount & Int32.MaxValue);
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // There is no WHERE clause, so every roomStats row of every room is removed.
                    // No count is returned.
                    SqlCommand myCommand = new SqlCommand("DELETE FROM roomStats;");
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
            }
            catch (Exception myException)
            {
                // This failure is not passed to AjouteDebug. Only error holds the message.
                error = myException.Message;
            }
            finally
            {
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
                int tRoom = Environment.TickCount & Int32.MaxValue;
                tRoom = tRoom - tCourant;
                TELREVEX.AjouteDebug("RoomStatClearSQL: duration of SQL: " + tRoom.ToString() + "ms");
            }
        }
        //**************************************************************************************
        //************************************BATIMENTS*****************************************
        //***************************************************************************************
        public List<Batiment> getBatimentSQL(int bookingElt, int mode)
        {
            // Returned even on failure. After an error it holds the Site rows read so far, and the
            // later loading steps are skipped.
            List<Batiment> BatimentList = new List<Batiment>();
            SqlConnection myConnection = null;
            int tCourant = (Environment.TickCount & Int32.MaxValue);
            // Gates the second phase, which runs after this connection is closed.
            bool bResult = false;
            try
            {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    String commande;
                    // Example: getBatimentSQL(7, 0) returns every Site whose bookingElt is 7,
                    // sorted by name. getBatimentSQL(7, 1) returns the Site whose compteur is 7.
                    if (mode == 0)
                    {
                        commande = "SELECT * FROM Site WHERE ((Site.bookingElt)=@bookingElt) ORDER BY Site.name;";
                    }
                    else
                    {
                        commande = "SELECT * FROM Site WHERE ((Site.compteur)=@bookingElt);";
                    }
                    SqlCommand myCommand = new SqlCommand(commande);
                    // One parameter serves both queries. It keeps the name @bookingElt even when
                    // it is compared to compteur.
                    myCommand.Parameters.Add("@bookingElt", System.Data.SqlDbType.Int).Value = bookingElt;
                    myCommand.Connection = myConnection;
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        // One Batiment per Site row: in name order for mode 0, in server order
                        // otherwise.
                        Batiment user = new Batiment();
                        // Columns are read by position: compteur, bookingElt, name, description,
                        // Flags1, Flags2, Param1 to Param5, capteurLastModified.
                        if (!myReader.IsDBNull(0))
                        {
                            user.id = myReader.GetInt32(0);
                        }
                        if (!myReader.IsDBNull(1))
                        {
                            user.bookingElt = myReader.GetInt32(1);
                        }
                        if (!myReader.IsDBNull(2))
                        {
                            // name, description and Param1 to Param5 are read with GetString, so
                            // those columns must be character types.
                            user.name = myReader.GetString(2);
                        }
                        if (!myReader.IsDBNull(3))
                        {
                            user.description = myReader.GetString(3);
                        }
                        if (!myReader.IsDBNull(4))
                        {
                            user.Flags1 = myReader.GetInt32(4);
                        }
                        if (!myReader.IsDBNull(5))
                        {
                            user.Flags2 = myReader.GetInt32(5);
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
                        if (!myReader.IsDBNull(11))
                        {
                            // This is the column that BatimentUpdateCapteurLastModifiedSQL1
                            // stamps.
                            user.capteurLastModified = myReader.GetDateTime(11);
                        }
                        BatimentList.Add(user);
                    }
                    // The reader must be closed before getressourcesSQL runs another command on
                    // this connection. SqlClient allows only one open reader per connection unless
                    // the connection string enables multiple active result sets.
                    myReader.Close();
                    myReader.Dispose();
                    // Resources are loaded on this still-open connection, so this must run before
                    // the finally block closes it.
                    if (BatimentList != null && BatimentList.Count > 0)
                    {
                        for (int i = 0; i < BatimentList.Count; i++)
                        {
                            // getressourcesSQL receives the open connection, the Site id and the
                            // values 2 and 0. BatimentDeleteSQL passes the same 2 to
                            // ressourcesDeleteAllSQL for a Site id.
                            BatimentList[i].ressources = getressourcesSQL(myConnection, BatimentList[i].id, 2, 0);
                        }
                    }

                    // Set only when the reads above succeed. The sensor, room and floor loading
                    // below is skipped after any error.
                    bResult = true;
                }
            }
            catch (Exception myException)
            {
                // An exception from the Site read or from any ressources load lands here and
                // leaves bResult false.
                error = myException.Message;
                TELREVEX.AjouteDebug("getBatimentCE: error=" + error);
            }
            finally
            {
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
                int tRoom = Environment.TickCount & Int32.MaxValue;
                tRoom = tRoom - tCourant;
                TELREVEX.AjouteDebug("getBatimentCE: duration of SQL: " + tRoom.ToString() + "ms");
            }
            // Sensors, rooms and floors load only for mode 0 or 2. Each getter opens its own
            // connection, since this one is closed by now.
            if (((mode == 0) || (mode == 2)) & bResult)
            {
                // Each getter below is called once per Site, so the number of round trips grows
                // with the number of Sites.
                if (BatimentList != null && BatimentList.Count > 0)
                {
                    for (int i = 0; i < BatimentList.Count; i++)
                    {
                        // capteurs and Rooms are replaced, not merged, on every call, each loaded
                        // for this Site id with 0 as the second argument.
                        BatimentList[i].capteurs = getCapteursSQL(BatimentList[i].id, 0);
                        BatimentList[i].Rooms = getRoomSQL(BatimentList[i].id, 0);
                        if (BatimentList[i].Rooms != null && BatimentList[i].Rooms.Count > 0)
                        {
                            // Every room is tagged with the bookingElt of its site. In modes other
                            // than 0 the argument is the site key, so it is not used here.
                            for (int k = 0; k < BatimentList[i].Rooms.Count; k++)
                            {
                                BatimentList[i].Rooms[k].idBElt = BatimentList[i].bookingElt;
                            }
                        }
                        // Floors are loaded after the rooms but are not linked to rooms or
                        // capteurs here.
                        BatimentList[i].Floors = getFloorsSQL(BatimentList[i].id, 0);
                        // Linking runs only when the Site has both capteurs and rooms. Otherwise
                        // the rooms keep the idCapteur and idCapteurLum values that getRoomSQL
                        // gave them.
                        if (BatimentList[i].capteurs != null && BatimentList[i].capteurs.Count > 0 &&
                            BatimentList[i].Rooms != null && BatimentList[i].Rooms.Count > 0)
                        {
                            for (int j = 0; j < BatimentList[i].capteurs.Count; j++)
                            {
                                // Each capteur is checked against both rules below. A ctype 0
                                // capteur cannot match the ctype 1 rule, and each rule stops at
                                // its first match, so each capteur links to at most one room.
                                capteur capctmp = BatimentList[i].capteurs[j];
                                // A sensor is linked as a room's main sensor only if it has a
                                // room, ctype 0 and bit 1 of Flags set. For example, Flags 2
                                // qualifies but Flags 1 does not.
                                if (capctmp.roomID != 0 && (capctmp.ctype == 0 && getBitFromValue(capctmp.Flags, 1)))
                                {
                                    // Linear search over the rooms. With n capteurs and m rooms
                                    // this takes up to n times m comparisons.
                                    for (int k = 0; k < BatimentList[i].Rooms.Count; k++)
                                    {
                                        Room r = BatimentList[i].Rooms[k];
                                        // Only the first room with a matching id is linked. If
                                        // several sensors name the same room, the last one in the
                                        // list wins.
                                        if (r.id == capctmp.roomID)
                                        {
                                            r.idCapteur = capctmp.id;
                                            break;
                                        }
                                    }
                                }
                                // ctype 1 sensors fill idCapteurLum with no flag test. A roomID of
                                // 0 only matches a room whose id is 0.
                                if (capctmp.ctype == 1)
                                {
                                    // Same search as above, but it writes idCapteurLum instead of
                                    // idCapteur.
                                    for (int k = 0; k < BatimentList[i].Rooms.Count; k++)
                                    {
                                        Room r = BatimentList[i].Rooms[k];
                                        if (r.id == capctmp.roomID)
                                        {
                                            r.idCapteurLum = capctmp.id;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // For modes other than 0 and 2, each Batiment carries its Site fields and ressources
            // but no capteurs, Rooms or Floors.
            return BatimentList;
        }
        //**********************************************************************************
        public void BatimentUpdateCapteurLastModifiedSQL(int id)
        {
            // Gives BatimentUpdateCapteurLastModifiedSQL1 its own connection. Callers that already
            // hold an open connection can call SQL1 directly.
            SqlConnection myConnection = null;
            try
            {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // SQL1 catches its own exceptions, so this catch sees only failures from
                    // creating or opening the connection.
                    BatimentUpdateCapteurLastModifiedSQL1(myConnection, id);
                }
            }
            catch (Exception myException)
            {
                error = myException.Message;
                TELREVEX.AjouteDebug("BatimentUpdateCapteurLastModifiedSQ=" + error);
            }
            finally
            {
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
        //**********************************************************************************
        public void BatimentUpdateCapteurLastModifiedSQL1(SqlConnection myConnection, int id)
        {
            // Runs on the caller's connection, which must already be open. It is neither opened
            // nor closed here.
            try
            {
                string myInsertQuery;
                // Only capteurLastModified changes. The stamp comes from this machine's clock, not
                // the server's.
                myInsertQuery = "UPDATE Site SET Site.[capteurLastModified]=@maDate";
                myInsertQuery = myInsertQuery + " WHERE ((Site.compteur)=@id);";
                SqlCommand myCommand = new SqlCommand(myInsertQuery);

                // DateTime.Now is local time, taken when the command is built.
                myCommand.Parameters.Add("@maDate", System.Data.SqlDbType.DateTime).Value = System.DateTime.Now;
                myCommand.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = id;

                myCommand.Connection = myConnection;
                // An id with no matching Site updates zero rows and raises no error.
                myCommand.ExecuteNonQuery();
                myCommand.Dispose();
            }
            catch (Exception myException)
            {
                error = myException.Message;
                TELREVEX.AjouteDebug("BatimentUpdateCapteurLastModifiedSQL1" + error);
            }
        }
        //**********************************************************************************
        public void BatimentUpdateParam5SQL(int id, string Param5)
        {
            SqlConnection myConnection = null;
            try
            {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // As with the capteurLastModified pair, the inner method catches its own
                    // errors, so this catch sees only connection failures.
                    BatimentUpdateParam5SQL1(myConnection, id, Param5);
                }
            }
            catch (Exception myException)
            {
                error = myException.Message;
                TELREVEX.AjouteDebug("BatimentUpdateParam5SQL=" + error);
            }
            finally
            {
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
        //**********************************************************************************
        public void BatimentUpdateParam5SQL1(SqlConnection myConnection, int id, string Param5)
        {
            try
            {
                string myInsertQuery;
                // Param5 is written only by this pair and by BatimentAddSQL. The statements in
                // BatimentUpdateSQL and BatimentUpdateAllSQL leave it unchanged.
                myInsertQuery = "UPDATE Site SET Site.[Param5]=@Param5";
                myInsertQuery = myInsertQuery + " WHERE ((Site.compteur)=@id);";
                SqlCommand myCommand = new SqlCommand(myInsertQuery);

                // NVarChar(4000) caps the parameter length. A longer string does not fit this
                // declared size.
                myCommand.Parameters.Add("@Param5", System.Data.SqlDbType.NVarChar, 4000).Value = Param5;
                myCommand.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = id;

                myCommand.Connection = myConnection;
                // If Param5 is null rather than DBNull.Value, SqlClient treats the parameter as
                // not supplied. ExecuteNonQuery then throws and the message goes to error.
                myCommand.ExecuteNonQuery();
                myCommand.Dispose();
            }
            catch (Exception myException)
            {
                error = myException.Message;
                TELREVEX.AjouteDebug("BatimentUpdateParam5SQL1" + error);
            }
        }

        //***********************************************************************
        public bool getBitFromValue(int val, int numBit)
        {
            // numBit counts from 0 at the lowest bit. Example: val 6 (binary 110) with numBit 1
            // gives mask 2 and returns true, and with numBit 0 gives mask 1 and returns false. C#
            // uses only the low five bits of an int shift count, so numBit 33 tests bit 1.
            int mask = 1 << numBit;
            if ((val & mask) != 0)
            {
                return true;
            }
            return false;
        }

        //************************************************************************
        public void BatimentUpdateSQL(Batiment user)
        {
            SqlConnection myConnection = null;
            try
            {
                // Opens with myConnectionStringRead and hands off to the overload that takes a
                // connection.
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The overload catches its own exceptions, so this catch handles only failures
                    // from creating or opening the connection.
                    BatimentUpdateSQL(myConnection, user);
                }
            }
            catch (Exception myException)
            {
                error = myException.Message;
                TELREVEX.AjouteDebug("getBatimentCE: error=" + error);
            }
            finally
            {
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
        //************************************************************************
        public void BatimentUpdateSQL(SqlConnection myConnection, Batiment user)
        {
            try
            {
                // lastModified is set between metArgument and faitArgument, before the Param
                // values are bound below. The Param fields are sent only after faitArgument has
                // run.
                user.metArgument();
                user.lastModified = DateTime.Now;
                user.faitArgument();
                string myInsertQuery;
                // Sets every Site column except bookingElt, Param5 and capteurLastModified.
                // user.lastModified has no column of its own in this statement.
                myInsertQuery = "UPDATE Site SET Site.[name]=@name";
                myInsertQuery = myInsertQuery + ",Site.[Description]=@Description";
                myInsertQuery = myInsertQuery + ",Site.[Flags1]=@Flags1";
                myInsertQuery = myInsertQuery + ",Site.[Flags2]=@Flags2";
                myInsertQuery = myInsertQuery + ",Site.[Param1]=@Param1";
                myInsertQuery = myInsertQuery + ",Site.[Param2]=@Param2";
                myInsertQuery = myInsertQuery + ",Site.[Param3]=@Param3";
                myInsertQuery = myInsertQuery + ",Site.[Param4]=@Param4";
                myInsertQuery = myInsertQuery + " WHERE ((Site.compteur)=@id);";
                TELREVEX.AjouteDebug("BatimentUpdateSQL:" + myInsertQuery);
                // Param1 is logged in full, as it stands after faitArgument.
                TELREVEX.AjouteDebug("BatimentUpdateSQL Param1:" + user.Param1);
                SqlCommand myCommand = new SqlCommand(myInsertQuery);

                // name is declared as NVarChar(255), and the other strings as NVarChar(4000). A
                // null string field, rather than DBNull.Value, is sent as not supplied and makes
                // the command throw.
                myCommand.Parameters.Add("@name", System.Data.SqlDbType.NVarChar, 255).Value = user.name;
                myCommand.Parameters.Add("@Description", System.Data.SqlDbType.NVarChar, 4000).Value = user.description;
                myCommand.Parameters.Add("@Flags1", System.Data.SqlDbType.Int).Value = user.Flags1;
                myCommand.Parameters.Add("@Flags2", System.Data.SqlDbType.Int).Value = user.Flags2;
                myCommand.Parameters.Add("@Param1", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param1;
                myCommand.Parameters.Add("@Param2", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param2;
                myCommand.Parameters.Add("@Param3", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param3;
                myCommand.Parameters.Add("@Param4", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param4;
                myCommand.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = user.id;

                myCommand.Connection = myConnection;
                // If no Site has this id, zero rows change and ressourcesUpdateAllSQL still runs.
                myCommand.ExecuteNonQuery();
                myCommand.Dispose();
                // ressources are written on the same connection only after the Site update
                // succeeds. An exception above skips them.
                ressourcesUpdateAllSQL(myConnection, user);
            }
            catch (Exception myException)
            {
                error = myException.Message;
                TELREVEX.AjouteDebug("BatimentUpdateSQL error:" + error);
            }
        }
        //*******************************************************************************************
        public int BatimentInsertSQL(Batiment bat)
        {
            // Stays 0 if anything fails, so a result of 0 means no id was read.
            int id = 0;
            SqlConnection myConnection = null;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string myInsertQuery;
                    // Only bookingElt, name and Description are given. Flags, Params and
                    // capteurLastModified get whatever the table supplies for omitted columns.
                    myInsertQuery = "INSERT INTO Site([bookingElt],[name],[Description]) VALUES (";
                    myInsertQuery = myInsertQuery + "@bookingElt,";
                    myInsertQuery = myInsertQuery + "@name,";
                    myInsertQuery = myInsertQuery + "@Description);";

                    SqlCommand myCommand = new SqlCommand(myInsertQuery);
                    myCommand.Parameters.Add("@bookingElt", System.Data.SqlDbType.Int).Value = bat.bookingElt;
                    myCommand.Parameters.Add("@name", System.Data.SqlDbType.NVarChar, 255).Value = bat.name;
                    myCommand.Parameters.Add("@Description", System.Data.SqlDbType.NVarChar, 4000).Value = bat.description;

                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myInsertQuery = "Select @@Identity";
                    myCommand.CommandText = myInsertQuery;
                    // The new id is returned to the caller but not stored in bat.
                    id = Convert.ToInt32(myCommand.ExecuteScalar());
                    myCommand.Dispose();
                }
            }
            catch (Exception myException)
            {
                error = myException.Message;
                TELREVEX.AjouteDebug("BatimentUpdateAllCE error:" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == System.Data.ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            return id;
        }
        //*******************************************************************************************
        public bool BatimentUpdateAllSQL(TELREVEXBookingElt b)
        {
            SqlConnection myConnection = null;

            int tCourant = (Environment.TickCount & Int32.MaxValue);
            // Reports whether any Site was inserted, as RoomStatsUpdateSQL does for roomStats.
            bool bInsertion = false;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // If b.Batiments is null or empty, nothing is written and false is returned.
                    // If b itself is null, the access throws inside the try and the catch records
                    // the message.
                    if (b.Batiments != null && b.Batiments.Count > 0)
                    {
                        for (int i = 0; i < b.Batiments.Count; i++)
                        {
                            Batiment bat = b.Batiments[i];
                            // For each Site, metArgument, the lastModified stamp and faitArgument
                            // run before either statement is built, in the same order as in
                            // BatimentUpdateSQL.
                            bat.metArgument();
                            bat.lastModified = DateTime.Now;
                            bat.faitArgument();
                            string myInsertQuery;
                            SqlCommand myCommand;

                            // A zero id marks a Site that is not in the table yet.
                            if (bat.id == 0)
                            {
                                // The Site is attached to b's booking element only on insert. The
                                // UPDATE branch leaves the bookingElt column as it is.
                                bat.bookingElt = b.idBElt;
                                // Param5 is not part of this insert or the update below.
                                myInsertQuery = "INSERT INTO Site([bookingElt],[name],[Description],[Flags1],[Flags2],[Param1],[Param2],[Param3],[Param4]) VALUES (";
                                myInsertQuery = myInsertQuery + "@bookingElt,";
                                myInsertQuery = myInsertQuery + "@name,";
                                myInsertQuery = myInsertQuery + "@Description,";
                                myInsertQuery = myInsertQuery + "@Flags1,";
                                myInsertQuery = myInsertQuery + "@Flags2,";
                                myInsertQuery = myInsertQuery + "@Param1,";
                                myInsertQuery = myInsertQuery + "@Param2,";
                                myInsertQuery = myInsertQuery + "@Param3,";
                                myInsertQuery = myInsertQuery + "@Param4);";

                                myCommand = new SqlCommand(myInsertQuery);
                                myCommand.Parameters.Add("@bookingElt", System.Data.SqlDbType.Int).Value = b.idBElt;
                                myCommand.Parameters.Add("@name", System.Data.SqlDbType.NVarChar, 255).Value = bat.name;
                                myCommand.Parameters.Add("@Description", System.Data.SqlDbType.NVarChar, 4000).Value = bat.description;
                                myCommand.Parameters.Add("@Flags1", System.Data.SqlDbType.Int).Value = bat.Flags1;
                                myCommand.Parameters.Add("@Flags2", System.Data.SqlDbType.Int).Value = bat.Flags2;
                                myCommand.Parameters.Add("@Param1", System.Data.SqlDbType.NVarChar, 4000).Value = bat.Param1;
                                myCommand.Parameters.Add("@Param2", System.Data.SqlDbType.NVarChar, 4000).Value = bat.Param2;
                                myCommand.Parameters.Add("@Param3", System.Data.SqlDbType.NVarChar, 4000).Value = bat.Param3;
                                myCommand.Parameters.Add("@Param4", System.Data.SqlDbType.NVarChar, 4000).Value = bat.Param4;

                                myCommand.Connection = myConnection;
                                myCommand.ExecuteNonQuery();
                                myInsertQuery = "Select @@Identity";
                                myCommand.CommandText = myInsertQuery;
                                // The new id goes back into bat.id, so a second call with the same
                                // b updates this Site instead of inserting it again.
                                bat.id = Convert.ToInt32(myCommand.ExecuteScalar());
                                myCommand.Dispose();
                                bInsertion = true;
                            }
                            else
                            {
                                // Same columns as BatimentUpdateSQL, but ressourcesUpdateAllSQL is
                                // not called, so ressources are not saved by this batch.
                                myInsertQuery = "UPDATE Site SET Site.[name]=@name";
                                myInsertQuery = myInsertQuery + ",Site.[Description]=@Description";
                                myInsertQuery = myInsertQuery + ",Site.[Flags1]=@Flags1";
                                myInsertQuery = myInsertQuery + ",Site.[Flags2]=@Flags2";
                                myInsertQuery = myInsertQuery + ",Site.[Param1]=@Param1";
                                myInsertQuery = myInsertQuery + ",Site.[Param2]=@Param2";
                                myInsertQuery = myInsertQuery + ",Site.[Param3]=@Param3";
                                myInsertQuery = myInsertQuery + ",Site.[Param4]=@Param4";
                                myInsertQuery = myInsertQuery + " WHERE ((Site.compteur)=@id);";
                                TELREVEX.AjouteDebug("BatimentUpdateAllCE:" + myInsertQuery);
                                myCommand = new SqlCommand(myInsertQuery);

                                myCommand.Parameters.Add("@name", System.Data.SqlDbType.NVarChar, 255).Value = bat.name;
                                myCommand.Parameters.Add("@Description", System.Data.SqlDbType.NVarChar, 4000).Value = bat.description;
                                myCommand.Parameters.Add("@Flags1", System.Data.SqlDbType.Int).Value = bat.Flags1;
                                myCommand.Parameters.Add("@Flags2", System.Data.SqlDbType.Int).Value = bat.Flags2;
                                myCommand.Parameters.Add("@Param1", System.Data.SqlDbType.NVarChar, 4000).Value = bat.Param1;
                                myCommand.Parameters.Add("@Param2", System.Data.SqlDbType.NVarChar, 4000).Value = bat.Param2;
                                myCommand.Parameters.Add("@Param3", System.Data.SqlDbType.NVarChar, 4000).Value = bat.Param3;
                                myCommand.Parameters.Add("@Param4", System.Data.SqlDbType.NVarChar, 4000).Value = bat.Param4;
                                myCommand.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = bat.id;

                                myCommand.Connection = myConnection;
                                myCommand.ExecuteNonQuery();
                                myCommand.Dispose();
                            }

                        }
                    }
                }
            }
            catch (Exception myException)
            {
                // A failure stops the loop. Sites inserted before it keep their new ids, and
                // bInsertion reflects them.
                error = myException.Message;
                TELREVEX.AjouteDebug("BatimentUpdateAllCE error:" + error);
            }
            finally
            {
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
                int tRoom = Environment.TickCount & Int32.MaxValue;
                tRoom = tRoom - tCourant;
                TELREVEX.AjouteDebug("BatimentUpdateAllCE: duration of SQL: " + tRoom.ToString() + "ms");
            }
            return bInsertion;
        }
        //**********************************************************************************
        public void BatimentDeleteSQL(int id)
        {
            SqlConnection myConnection = null;
            try
            {
                // This delete opens with myConnectionStringRead.
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The Site and its rooms, floors and capteurs are removed first. Then
                    // ressourcesDeleteAllSQL removes its ressources with the value 2, the same
                    // value getBatimentSQL passes when loading them.
                    BatimentDeleteSQL(myConnection, id);
                    // Both calls share one open connection with no transaction, so a failure
                    // between them leaves the data partly removed.
                    ressourcesDeleteAllSQL(myConnection, id, 2);
                }
            }
            catch (Exception myException)
            {
                error = myException.Message;
                TELREVEX.AjouteDebug("getBatimentCE: error=" + error);
            }
            finally
            {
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
        //**********************************************************************************
        public void BatimentDeleteSQL(SqlConnection myConnection, int id)
        {
            // Order matters: rooms, then floors, then sensors, then the Site row itself. Each
            // child delete handles its own errors, so the Site row is still deleted if one of them
            // fails.
            RoomDeleteAllSQL(myConnection, id);
            FloorDeleteAllSQL(myConnection, id);
            capteurDeleteAllSQL(myConnection, id); // Supprimer les capteurs après les rooms !
            try
            {
                // The Site row is removed by compteur. An id with no matching row deletes nothing
                // and raises no error.
                SqlCommand myCommand = new SqlCommand("DELETE FROM Site WHERE (((Site.compteur)=@id));");
                myCommand.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = id;
                myCommand.Connection = myConnection;
                myCommand.ExecuteNonQuery();
                myCommand.Dispose();
            }
            catch (Exception myException)
            {
                // Not passed to AjouteDebug. Only error records the failure.
                error = myException.Message;
            }
        }
        //**********************************************************************************
        public void BatimentAddSQL(SqlConnection myConnection, Batiment user, int id)
        {
            // Expects the caller's connection to be open. The id argument becomes the Site's
            // bookingElt, not its key.
            try
            {
                user.metArgument();
                user.lastModified = DateTime.Now;
                user.faitArgument();
                // bookingElt is set after faitArgument and stays on user after the call.
                user.bookingElt = id;
                string myInsertQuery;
                // Unlike the insert in BatimentUpdateAllSQL, this one also writes Param5.
                myInsertQuery = "INSERT INTO Site([bookingElt],[name],[Description],[Flags1],[Flags2],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                myInsertQuery = myInsertQuery + "@bookingElt,";
                myInsertQuery = myInsertQuery + "@name,";
                myInsertQuery = myInsertQuery + "@Description,";
                myInsertQuery = myInsertQuery + "@Flags1,";
                myInsertQuery = myInsertQuery + "@Flags2,";
                myInsertQuery = myInsertQuery + "@Param1,";
                myInsertQuery = myInsertQuery + "@Param2,";
                myInsertQuery = myInsertQuery + "@Param3,";
                myInsertQuery = myInsertQuery + "@Param4,";
                myInsertQuery = myInsertQuery + "@Param5);";

                SqlCommand myCommand = new SqlCommand(myInsertQuery);
                myCommand.Parameters.Add("@bookingElt", System.Data.SqlDbType.Int).Value = user.bookingElt;
                myCommand.Parameters.Add("@name", System.Data.SqlDbType.NVarChar, 255).Value = user.name;
                myCommand.Parameters.Add("@Description", System.Data.SqlDbType.NVarChar, 4000).Value = user.description;
                myCommand.Parameters.Add("@Flags1", System.Data.SqlDbType.Int).Value = user.Flags1;
                myCommand.Parameters.Add("@Flags2", System.Data.SqlDbType.Int).Value = user.Flags2;
                myCommand.Parameters.Add("@Param1", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param1;
                myCommand.Parameters.Add("@Param2", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param2;
                myCommand.Parameters.Add("@Param3", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param3;
                myCommand.Parameters.Add("@Param4", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param4;
                myCommand.Parameters.Add("@Param5", System.Data.SqlDbType.NVarChar, 4000).Value = user.Param5;

                myCommand.Connection = myConnection;
                myCommand.ExecuteNonQuery();
                // The identity must be read before RoomAddAllSQL, so the rooms are created under
                // the new site id.
                myInsertQuery = "Select @@Identity";
                myCommand.CommandText = myInsertQuery;
                // user.id is replaced even if it was nonzero, so every call creates a new Site
                // row.
                user.id = Convert.ToInt32(myCommand.ExecuteScalar());
                myCommand.Dispose();
                // RoomAddAllSQL receives the whole Batiment on the same connection. It runs only
                // if the insert and the identity read succeeded.
                RoomAddAllSQL(myConnection, user);
            }
            catch (Exception myException)
            {
                error = myException.Message;
                TELREVEX.AjouteDebug("BatimentAddSQL: error:" + error);
            }
        }
    }
}
