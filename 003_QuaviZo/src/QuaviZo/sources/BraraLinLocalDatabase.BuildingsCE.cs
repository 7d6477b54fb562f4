/*
 * Saves and loads the buildings (rows of the Site table) and booking elements (rows of the
 * bookingElt table) of a local SQL Server Compact database. Each method that runs SQL here opens
 * its own SqlCeConnection from a connection string field, runs its commands, and closes and
 * disposes that connection in finally, so no connection outlives a call. Failures are not thrown:
 * the exception message goes into the shared error field, and when TELREVEX.traceDuration is set
 * the elapsed milliseconds are written through TELREVEX.AjouteDebug. A Site row is tied to its
 * booking element through its bookingElt column, which is filled from idBElt. Inserts read the new
 * key back with Select @@Identity into the object's id, and BatimentAddAllCE then passes each
 * stored Batiment on to RoomAddAllCE.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.Web;
using System.Net.Mail;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Claims;
using System.Runtime.CompilerServices;
using System.Data.Common;
using System.Net.NetworkInformation;
using Google.Apis.Calendar.v3.Data;
using Microsoft.Exchange.WebServices.Data;
using QuaviZo.sources;
using System.Security.Principal;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        //----------------------------------------------------------------TELREVEXBatiment
        //------------------------------------------------------------------------------------------------------------
        public bool BatimentUpdateAllCE(TELREVEXBookingElt b)
        {
            // Saves every Batiment in b.Batiments over one connection. An id of 0 means a new row,
            // which is inserted and gets its key back; any other id updates the Site row whose
            // compteur equals that id. No transaction is used, so if a statement throws, the rows
            // already written stay and the remaining Batiments are skipped.
            SqlCeConnection myConnection = null;
            // Masking with Int32.MaxValue clears the sign bit, so the start tick is non-negative.
            // The same mask is applied at the end before subtracting: a start of 1000 and an end
            // of 1250 log a duration of 250 ms.
            int tickStart = Environment.TickCount & Int32.MaxValue;
            // The result reports only inserts. It turns true after the first new row is written
            // and no update sets it, so a list of only existing ids, an empty list or a null list
            // returns false, while an exception after one insert still returns true.
            bool succ = false;
            try
            {
                myConnection = new System.Data.SqlServerCe.SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // With a null or empty list no SQL runs, but the connection has already been
                    // opened and is still closed in finally.
                    if( b.Batiments!=null && b.Batiments.Count>0)
                    {
                        for(int i = 0;i<b.Batiments.Count;i++)
                        {
                            Batiment bat = b.Batiments[i];
                            if(bat.id==0)
                            {
                                // The Batiment is stamped with its owner's key before the insert,
                                // so the in-memory object matches the bookingElt column written
                                // below.
                                bat.bookingElt = b.idBElt;
                                // Text columns go through ? placeholders, while bookingElt, Flags1
                                // and Flags2 are formatted into the SQL text inside quotes; an
                                // idBElt of 12 is written as '12'.
                                string SQLInsert = "INSERT INTO Site([bookingElt],[name],[Description],[Flags1],[Flags2],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                                // b.idBElt is written here; it equals bat.bookingElt after the
                                // assignment above.
                                SQLInsert += @"'" + b.idBElt + @"',";
                                SQLInsert += @"?,";
                                SQLInsert += @"?,";
                                SQLInsert += @"'" + bat.Flags1 + @"',";
                                SQLInsert += @"'" + bat.Flags2 + @"',";
                                SQLInsert += @"?,";
                                SQLInsert += @"?,";
                                SQLInsert += @"?,";
                                SQLInsert += @"?,";
                                SQLInsert += @"?);";



                                // A fresh command is made for each Batiment and disposed after
                                // use; only the connection is shared across the loop.
                                SqlCeCommand comd = new System.Data.SqlServerCe.SqlCeCommand(SQLInsert);
                                // SQL CE binds ? placeholders in the order the parameters are
                                // added, so these Add calls must keep the column order of the
                                // statement: name, Description, then Param1 to Param5. name is
                                // sized 255 and the others 4000.
                                comd.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = bat.name;
                                comd.Parameters.Add("@Description", SqlDbType.NVarChar, 4000).Value = bat.description;
                                comd.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = bat.Param1;
                                comd.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = bat.Param2;
                                comd.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = bat.Param3;
                                comd.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = bat.Param4;
                                comd.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = bat.Param5;
                                comd.Connection = myConnection;
                                comd.ExecuteNonQuery();

                                // The same command is reused on the still-open connection because
                                // @@Identity returns the identity value last generated in this
                                // session. It must therefore run right after the insert and before
                                // the connection closes.
                                SQLInsert = "Select @@Identity";
                                comd.CommandText = SQLInsert;
                                // The scalar is converted to the new key and written back into
                                // bat.id, so a later call to this method updates this row instead
                                // of inserting it again.
                                bat.id = Convert.ToInt32(comd.ExecuteScalar());

                                comd.Dispose();
                                succ = true;
                            } else
                            {
                                // For an existing row every listed column except bookingElt is
                                // rewritten, so this path never moves a Batiment to another
                                // booking element.
                                string SQLUpdate = "UPDATE Site SET Site.[name]=?";
                                SQLUpdate += ",Site.[Description]=?";
                                SQLUpdate += ",Site.[Flags1]='" + bat.Flags1 + @"'";
                                SQLUpdate += ",Site.[Flags2]='" + bat.Flags2 + @"'";
                                SQLUpdate += ",Site.[Param1]=?";
                                SQLUpdate += ",Site.[Param2]=?";
                                SQLUpdate += ",Site.[Param3]=?";
                                SQLUpdate += ",Site.[Param4]=?";
                                SQLUpdate += ",Site.[Param5]=?";
                                // The row is found by its compteur key, taken from bat.id. An id
                                // with no matching row updates nothing and raises no error.
                                SQLUpdate += @" WHERE ((Site.compteur)=" + bat.id + @");";
                                // The logged text still holds the ? placeholders, not the bound
                                // name, description or Param values.
                                TELREVEX.AjouteDebug("BatimentUpdateAllCE:"+SQLUpdate);

                                SqlCeCommand comd = new System.Data.SqlServerCe.SqlCeCommand(SQLUpdate);
                                // These values bind in the same positional order as the SET
                                // clauses: name, Description, then Param1 to Param5.
                                comd.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = bat.name;
                                comd.Parameters.Add("@Description", SqlDbType.NVarChar, 4000).Value = bat.description;
                                comd.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = bat.Param1;
                                comd.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = bat.Param2;
                                comd.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = bat.Param3;
                                comd.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = bat.Param4;
                                comd.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = bat.Param5;
                                comd.Connection = myConnection;
                                comd.ExecuteNonQuery();

                                comd.Dispose();
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed: only its message is kept in the shared error field
                // and logged. These methods never clear that field, so a caller reading it after a
                // successful call may see an older message.
                error = ex.Message;
                TELREVEX.AjouteDebug("BatimentUpdateAllCE error:"+error);
            }
            finally
            {
                // This runs on success and on failure alike. Only an open connection is closed,
                // and the connection is disposed in either case.
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                // Elapsed milliseconds come from the masked tick counts; 5000 to 5040 gives 40.
                int tickStop = (Environment.TickCount & Int32.MaxValue) - tickStart;
                TELREVEX.AjouteDebug("BatimentUpdateAllCE: duration of SQL: " + tickStop.ToString() + "ms");
            }
            // Callers get false on failure and also when only updates ran, so error is the field
            // that tells those two cases apart.
            return succ;
        }



        public void BatimentDeleteCE(int id)
        {
            // Deletes the single Site row whose compteur equals id; an unknown id deletes nothing.
            // Failures are kept only in the error field and are not written to the debug log.
            SqlCeConnection myConnection = null;
            int tickStart = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new System.Data.SqlServerCe.SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // id is an int, so it is formatted straight into the SQL text. With id 7 the
                    // statement reads DELETE FROM Site WHERE (((Site.compteur)=7));
                    string SQLDelete = "DELETE FROM Site WHERE (((Site.compteur)=" + id + "));";


                    SqlCeCommand comd = new System.Data.SqlServerCe.SqlCeCommand(SQLDelete);
                    comd.Connection = myConnection;
                    comd.ExecuteNonQuery();

                    comd.Dispose();
                }
            }
            catch (Exception ex)
            {
                this.error = ex.Message;
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int tickStop = (Environment.TickCount & Int32.MaxValue) - tickStart;
                TELREVEX.AjouteDebug("BatimentDeleteCE: duration of SQL: " + tickStop.ToString() + "ms");
            }
        }

        public void BatimentDeleteAllCE(TELREVEXBookingElt b)
        {
            // Removes every Site row attached to b by matching bookingElt to b.idBElt. The
            // Batiment objects in b.Batiments are left as they are, ids included, so they still
            // carry the keys of the deleted rows.
            SqlCeConnection myConnection = null;
            int tickStart = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new System.Data.SqlServerCe.SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // With idBElt 12 every Site row whose bookingElt is 12 goes, whether there are
                    // zero rows or many.
                    string SQLDelete = "DELETE FROM Site WHERE (((Site.bookingElt)=" + b.idBElt + "));";


                    SqlCeCommand comd = new System.Data.SqlServerCe.SqlCeCommand(SQLDelete);
                    comd.Connection = myConnection;
                    comd.ExecuteNonQuery();

                    comd.Dispose();
                }
            }
            catch (Exception ex)
            {
                this.error = ex.Message;
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int tickStop = (Environment.TickCount & Int32.MaxValue) - tickStart;
                TELREVEX.AjouteDebug("BatimentDeleteAllCE: duration of SQL: " + tickStop.ToString() + "ms");
            }
        }


        public void BatimentAddCE(Batiment user)
        {
            // Inserts one Batiment as a new Site row and stores the generated key in its id. It
            // does not check the current id, so it inserts even when the Batiment already has a
            // non-zero id.
            SqlCeConnection myConnection = null;
            int tickStart = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new System.Data.SqlServerCe.SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string SQLInsert = "INSERT INTO Site([bookingElt],[name],[Description],[Flags1],[Flags2],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                    // user.bookingElt is used as it is, so the caller must set it to the owning
                    // element's key first; a value of 0 is written as '0'.
                    SQLInsert += @"'" + user.bookingElt + @"',";
                    SQLInsert += @"?,";
                    SQLInsert += @"?,";
                    SQLInsert += @"'" + user.Flags1 + @"',";
                    SQLInsert += @"'" + user.Flags2 + @"',";
                    SQLInsert += @"?,";
                    SQLInsert += @"?,";
                    SQLInsert += @"?,";
                    SQLInsert += @"?,";
                    SQLInsert += @"?);";



                    SqlCeCommand comd = new System.Data.SqlServerCe.SqlCeCommand(SQLInsert);
                    // These parameters bind in placeholder order: name, Description, then Param1
                    // to Param5.
                    comd.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = user.name;
                    comd.Parameters.Add("@Description", SqlDbType.NVarChar, 4000).Value = user.description;
                    comd.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                    comd.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                    comd.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                    comd.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                    comd.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                    comd.Connection = myConnection;
                    comd.ExecuteNonQuery();

                    SQLInsert = "Select @@Identity";
                    comd.CommandText = SQLInsert;
                    // The key returned by @@Identity on this same open connection replaces
                    // user.id.
                    user.id = Convert.ToInt32(comd.ExecuteScalar());

                    comd.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                // Errors and timings of this method are written under the TELREVEXDashboardAdd
                // label.
                TELREVEX.AjouteDebug("TELREVEXDashboardAdd: error:" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int tickStop = (Environment.TickCount & Int32.MaxValue) - tickStart;
                TELREVEX.AjouteDebug("TELREVEXDashboardAdd: duration of SQL: " + tickStop.ToString() + "ms");
            }

        }

        public void BatimentAddAllCE(TELREVEXBookingElt b)
        {
            // Inserts every Batiment of b as a new Site row, ignoring any id already set. Once the
            // connection is closed, it calls RoomAddAllCE for each Batiment.
            SqlCeConnection myConnection = null;
            int tickStart = Environment.TickCount & Int32.MaxValue;
            // succ becomes true only when the whole loop finishes. A null Batiments list or a
            // failing insert throws into the catch, leaves succ false and skips RoomAddAllCE for
            // every Batiment, while rows inserted before the failure stay in the table.
            bool succ = false;
            try
            {
                myConnection = new System.Data.SqlServerCe.SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    {
                        for(int i=0;i<b.Batiments.Count;i++)
                        {
                            Batiment bat = b.Batiments[i];
                            // Each Batiment takes b.idBElt as its owner before its row is written,
                            // so the object and the row agree.
                            bat.bookingElt = b.idBElt;
                            string SQLInsert = "INSERT INTO Site([bookingElt],[name],[Description],[Flags1],[Flags2],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                            SQLInsert += @"'" + bat.bookingElt + @"',";
                            SQLInsert += @"?,";
                            SQLInsert += @"?,";
                            SQLInsert += @"'" + bat.Flags1 + @"',";
                            SQLInsert += @"'" + bat.Flags2 + @"',";
                            SQLInsert += @"?,";
                            SQLInsert += @"?,";
                            SQLInsert += @"?,";
                            SQLInsert += @"?,";
                            SQLInsert += @"?);";

                            SqlCeCommand comd = new System.Data.SqlServerCe.SqlCeCommand(SQLInsert);
                            // These parameters bind in positional order: name, Description, then
                            // Param1 to Param5, matching the ? placeholders above.
                            comd.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = bat.name;
                            comd.Parameters.Add("@Description", SqlDbType.NVarChar, 4000).Value = bat.description;
                            comd.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = bat.Param1;
                            comd.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = bat.Param2;
                            comd.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = bat.Param3;
                            comd.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = bat.Param4;
                            comd.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = bat.Param5;
                            comd.Connection = myConnection;
                            comd.ExecuteNonQuery();

                            SQLInsert = "Select @@Identity";
                            comd.CommandText = SQLInsert;
                            // The new key is stored before the command is disposed, so
                            // RoomAddAllCE below receives each Batiment with its database id.
                            bat.id = Convert.ToInt32(comd.ExecuteScalar());

                            comd.Dispose();
                        }
                    }
                    succ = true;
                }
            }
            catch (Exception ex)
            {
                // Only the message is kept; this method writes no error line to the debug log.
                error = ex.Message;
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int tickStop = (Environment.TickCount & Int32.MaxValue) - tickStart;
                // The timing is written under the TELREVEXDashboardAdd label.
                TELREVEX.AjouteDebug("TELREVEXDashboardAdd: duration of SQL: " + tickStop.ToString() + "ms");
            }
            // Rooms are added only after the connection is closed and only if every Site insert
            // succeeded. RoomAddAllCE runs once for each Batiment, in list order.
            if (succ)
            {
                for (int m = 0; m < b.Batiments.Count; m++)
                {
                    Batiment bat = b.Batiments[m];
                    this.RoomAddAllCE(bat);
                }
            }

        }

        //----------------------------------------------------------------TELREVEXBookingElt
        //------------------------------------------------------------------------------------------------------------
        public List<TELREVEXBookingElt> getTELREVEXRoomBookingEltsCE(int company_ID)
        {
            // Returns the booking elements of one company_ID, ordered by filename, and never
            // returns null. On error the list holds only the rows read so far, possibly none, and
            // the message is in error.
            List<TELREVEXBookingElt> r = new List<TELREVEXBookingElt>();
            SqlCeConnection myConnection = null;
            int tickStart = Environment.TickCount & Int32.MaxValue;
            try
            {
                // Reads use myConnectionStringRead, while the methods that write use
                // myConnectionString.
                myConnection = new System.Data.SqlServerCe.SqlCeConnection(this.myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The fields below are read by position from SELECT *, so they depend on the
                    // column order of the bookingElt table: 0 is the key, 1 is company_ID, 2 is
                    // filename, and so on up to Param5 at 22. Adding or reordering table columns
                    // shifts every mapping after the change.
                    SqlCeDataReader myReader = new SqlCeCommand("SELECT * FROM bookingElt WHERE ((bookingElt.company_ID)=" + company_ID + ") ORDER BY bookingElt.filename;", myConnection).ExecuteReader();
                    while (myReader.Read())
                    {
                        // A new object is made for each row, so no values carry over between rows.
                        TELREVEXBookingElt user = new TELREVEXBookingElt();
                        // A NULL column is skipped, so the field keeps its value from the
                        // TELREVEXBookingElt constructor instead of getting an exception from a typed
                        // getter.
                        if (!myReader.IsDBNull(0))
                        {
                            user.idBElt = myReader.GetInt32(0);
                        }
                        if (!myReader.IsDBNull(1))
                        {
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
                        r.Add(user);
                    }
                    // The reader is closed here, and the finally block then closes the connection.
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception ex)
            {
                this.error = ex.Message;
                TELREVEX.AjouteDebug(this.error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int tickStop = (Environment.TickCount & Int32.MaxValue) - tickStart;
                // The timing is written under the getTELREVEXDashboardList label.
                TELREVEX.AjouteDebug("getTELREVEXDashboardList: duration of SQL: " + tickStop.ToString() + "ms");
            }
            return r;
        }


        public void TELREVEXBookingEltUpdateCE(TELREVEXBookingElt user,int company_ID)
        {
            // An idBElt of 0 marks an element not yet stored. It goes to TELREVEXBookingEltAddCE,
            // and this method returns without opening a connection or timing the call.
            if(user.idBElt==0)
            {
                this.TELREVEXBookingEltAddCE(user,company_ID);
                return;
            }
            SqlCeConnection myConnection = null;
            int tickStart = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new System.Data.SqlServerCe.SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The ? placeholders here are bound in order: filename, Description, url,
                    // user, password, logo, TELREVEXKeyID, TELREVEXKeyRoomListG, Param1..Param5. Adding,
                    // removing or reordering a SET clause means changing the Parameters.Add calls
                    // below the same way.
                    string SQLUpdate = "UPDATE bookingElt SET bookingElt.[filename]=?";
                    // mode, mode1, nbreJours, nbreJours1, logoID, calendarNum, Flags1 and Flags2
                    // are formatted into the SQL as quoted literals, so a mode of 2 gives
                    // [mode]='2'. Only the string fields use placeholders.
                    SQLUpdate += @",bookingElt.[mode]='" + user.mode + @"'";
                    SQLUpdate += @",bookingElt.[mode1]='" + user.mode1 + @"'";
                    SQLUpdate += ",bookingElt.[Description]=?";
                    SQLUpdate += @",bookingElt.[nbreJours]='" + user.nbreJours + @"'";
                    SQLUpdate += @",bookingElt.[nbreJours1]='" + user.nbreJours1 + @"'";
                    SQLUpdate += ",bookingElt.[url]=?";
                    SQLUpdate += ",bookingElt.[user]=?";
                    SQLUpdate += ",bookingElt.[password]=?";
                    SQLUpdate += @",bookingElt.[logoID]='" + user.logoID + @"'";
                    SQLUpdate += ",bookingElt.[logo]=?";
                    SQLUpdate += @",bookingElt.[calendarNum]='" + user.calendarNum + @"'";
                    SQLUpdate += ",bookingElt.[TELREVEXKeyID]=?";
                    SQLUpdate += ",bookingElt.[TELREVEXKeyRoomListG]=?";
                    SQLUpdate += @",bookingElt.[Flags1]='" + user.Flags1 + @"'";
                    SQLUpdate += @",bookingElt.[Flags2]='" + user.Flags2 + @"'";
                    SQLUpdate += ",bookingElt.[Param1]=?";
                    SQLUpdate += ",bookingElt.[Param2]=?";
                    SQLUpdate += ",bookingElt.[Param3]=?";
                    SQLUpdate += ",bookingElt.[Param4]=?";
                    SQLUpdate += ",bookingElt.[Param5]=?";
                    // The row is chosen by its Compteur key from idBElt. The company_ID argument
                    // is used only on the add path, and the company_ID column is not rewritten
                    // here.
                    SQLUpdate += @" WHERE ((bookingElt.Compteur)=" + user.idBElt + ");";
                    // The logged statement shows the ? placeholders, not the bound filename,
                    // password or Param values.
                    TELREVEX.AjouteDebug("TELREVEXBookingEltUpdate:"+SQLUpdate);

                    SqlCeCommand comd = new System.Data.SqlServerCe.SqlCeCommand(SQLUpdate);
                    // Thirteen values are bound. filename, url, user, password, logo and the two
                    // key fields are sized 255; Description and Param1 to Param5 are sized 4000.
                    comd.Parameters.Add("@filename", SqlDbType.NVarChar, 255).Value = user.filename;
                    comd.Parameters.Add("@Description", SqlDbType.NVarChar, 4000).Value = user.Description;
                    comd.Parameters.Add("@url", SqlDbType.NVarChar, 255).Value = user.url;
                    comd.Parameters.Add("@user", SqlDbType.NVarChar, 255).Value = user.user;
                    comd.Parameters.Add("@password", SqlDbType.NVarChar, 255).Value = user.password;
                    comd.Parameters.Add("@logo", SqlDbType.NVarChar, 255).Value = user.logo;
                    comd.Parameters.Add("@TELREVEXKeyID", SqlDbType.NVarChar, 255).Value = user.TELREVEXKeyID;
                    comd.Parameters.Add("@TELREVEXKeyRoomListG", SqlDbType.NVarChar, 255).Value = user.TELREVEXKeyRoomListG;
                    comd.Parameters.Add("@Param1", SqlDbType.NVarChar, 4000).Value = user.Param1;
                    comd.Parameters.Add("@Param2", SqlDbType.NVarChar, 4000).Value = user.Param2;
                    comd.Parameters.Add("@Param3", SqlDbType.NVarChar, 4000).Value = user.Param3;
                    comd.Parameters.Add("@Param4", SqlDbType.NVarChar, 4000).Value = user.Param4;
                    comd.Parameters.Add("@Param5", SqlDbType.NVarChar, 4000).Value = user.Param5;
                    comd.Connection = myConnection;
                    comd.ExecuteNonQuery();

                    comd.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Only the message is kept in error and logged; the caller gets no exception and
                // no result to check.
                error = ex.Message;
                TELREVEX.AjouteDebug("TELREVEXBookingEltUpdate: error:" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int tickStop = (Environment.TickCount & Int32.MaxValue) - tickStart;
                // The timing is written under the TELREVEXBookingEltUpdate label.
                TELREVEX.AjouteDebug("TELREVEXBookingEltUpdate: duration of SQL: " + tickStop.ToString() + "ms");
            }
        }
        public void TELREVEXBookingEltDelete1CE(ref SqlCeConnection myConnection ,int id, int dirType)
        {
        }


        public void TELREVEXBookingEltDeleteCE(int id, int dirType)
        {
            // Opens a connection and passes it by ref to TELREVEXBookingEltDelete1CE together with
            // id and dirType. The connection is then closed and disposed here in finally, so the
            // callee uses it without owning it.
            SqlCeConnection myConnection = null;
            int tickStart = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new System.Data.SqlServerCe.SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    TELREVEXBookingEltDelete1CE(ref myConnection, id, dirType);
                }
            }
            catch (Exception ex)
            {
                // Failures are kept only in the error field and are not written to the debug log.
                this.error = ex.Message;
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open) myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int tickStop = (Environment.TickCount & Int32.MaxValue) - tickStart;
                // The timing is written under the TELREVEXDashboardDelete label.
                TELREVEX.AjouteDebug("TELREVEXDashboardDelete: duration of SQL: " + tickStop.ToString() + "ms");
            }
        }

    }
}
