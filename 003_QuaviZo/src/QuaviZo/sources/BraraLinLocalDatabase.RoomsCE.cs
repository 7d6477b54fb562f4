/*
 * Reads and writes room and site records in a SQL Server Compact database, opening one connection
 * per call. Each method builds a connection from a stored connection string, runs its commands,
 * and closes and disposes the connection in a finally block. Any exception is caught and its
 * message saved in the error field, and some methods also write it to the debug trace, so callers
 * learn of a failure through error rather than by an exception. Text columns travel as ?
 * placeholders filled by parameters, while numeric and key values are pasted into the SQL as
 * literals. Inserts read the new key back with @@Identity on the same connection and store it in
 * the object's id, which later lets the update path find the row. getBatimentCE loads sites and
 * then fills each site's Rooms through getRoomCE after its own connection is closed.
 */
namespace QuaviZo.sources
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.OleDb;
    using System.Data.SqlClient;
    using System.Data.SqlServerCe;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO.Compression;
    using System.Net.Configuration;
    using System.Net.Mail;
    using System.Net.Security;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using QuaviZo;

    public partial class BraraLinLocalDatabase
    {
        /// <summary>
        /// Saves every room of the site and chooses per room: an id of 0 means the room has no row
        /// yet and is inserted, and any other id is taken as the compteur key of an existing row
        /// and updated. All rooms share one connection and run as separate statements with no
        /// transaction. So if room 3 of 5 throws, rooms 1 and 2 stay written, rooms 4 and 5 are
        /// skipped, and the message is left in error.
        /// </summary>
        public bool RoomUpdateAllCE(Batiment site)
        {
            SqlCeConnection connection = null;
            // Masking off the sign bit keeps the start time non-negative. The same mask is applied
            // at the end, so a start of 1000 and an end of 1250 report 250 ms.
            int tickCount = Environment.TickCount & 0x7fffffff;
            bool success = false;
            try
            {
                // Writes use myConnectionString; getBatimentCE reads through
                // myConnectionStringRead instead.
                connection = new SqlCeConnection(this.myConnectionString);
                if (connection != null)
                {
                    // A failure to open lands in the catch below, with success still false.
                    connection.Open();
                    // A null or empty room list opens and closes the connection without running
                    // any statement, and the method returns false.
                    if ((site.Rooms != null) && (site.Rooms.Count > 0))
                    {
                        for (int i = 0; i < site.Rooms.Count; i++)
                        {
                            string sql;
                            Room room = site.Rooms[i];
                            // After a successful insert the room's id holds the new key, so saving
                            // the same list again takes the update branch for that room instead of
                            // inserting it again.
                            if (room.id == 0)
                            {
                                // Stamps the owning site on the room object so that it matches the
                                // site value written in the first column.
                                room.site = site.id;
                                sql = "INSERT INTO Room([site],[name],[Description],[calendarName],[calendarID],[user],[password],[type],[capacity],[Flags1],[Flags2],[logoID],[logo],[mid],[order],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                                // The site key goes in as a quoted literal, while the six
                                // following ? marks stand for name, Description, calendarName,
                                // calendarID, user and password, in that order.
                                sql = sql + "'" + site.id + "',";
                                sql = sql + "?,";
                                sql = sql + "?,";
                                sql = sql + "?,";
                                sql = sql + "?,";
                                sql = sql + "?,";
                                sql = sql + "?,";
                                // Numeric fields are written as their ToString text inside quotes,
                                // which leaves the conversion to the column type to the database.
                                sql = sql + "'" + room.type + "',";
                                sql = sql + "'" + room.capacity + "',";
                                sql = sql + "'" + room.Flags1 + "',";
                                sql = sql + "'" + room.Flags2 + "',";
                                sql = sql + "'" + room.logoID + "',";
                                // This ? is the seventh placeholder and takes the logo parameter;
                                // the last five take Param1 to Param5.
                                sql = sql + "?,";
                                sql = sql + "'" + room.mid + "',";
                                sql = sql + "'" + room.order + "',";
                                sql = sql + "?,";
                                sql = sql + "?,";
                                sql = sql + "?,";
                                sql = sql + "?,";
                                sql = sql + "?);";

                                SqlCeCommand cmd = new SqlCeCommand(sql);
                                // The ? placeholders are filled by position, not by the names
                                // given here, so these Add calls must follow the placeholder order
                                // in the SQL; swapping two lines would store each value in the
                                // other's column. Sizes are 255 (0xff) for short text and 4000
                                // (0xfa0) for Description and the Param fields.
                                cmd.Parameters.Add("@name", SqlDbType.NVarChar, 0xff).Value = room.name;
                                cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 0xfa0).Value = room.description;
                                cmd.Parameters.Add("@calendarName", SqlDbType.NVarChar, 0xff).Value = room.calendarName;
                                cmd.Parameters.Add("@calendarID", SqlDbType.NVarChar, 0xff).Value = room.calendarId;
                                cmd.Parameters.Add("@user", SqlDbType.NVarChar, 0xff).Value = room.user;
                                cmd.Parameters.Add("@password", SqlDbType.NVarChar, 0xff).Value = room.password;
                                cmd.Parameters.Add("@logo", SqlDbType.NVarChar, 0xff).Value = room.logo;
                                cmd.Parameters.Add("@Param1", SqlDbType.NVarChar, 0xfa0).Value = room.Param1;
                                cmd.Parameters.Add("@Param2", SqlDbType.NVarChar, 0xfa0).Value = room.Param2;
                                cmd.Parameters.Add("@Param3", SqlDbType.NVarChar, 0xfa0).Value = room.Param3;
                                cmd.Parameters.Add("@Param4", SqlDbType.NVarChar, 0xfa0).Value = room.Param4;
                                cmd.Parameters.Add("@Param5", SqlDbType.NVarChar, 0xfa0).Value = room.Param5;
                                cmd.Connection = connection;
                                cmd.ExecuteNonQuery();

                                // @@Identity gives the last identity value generated on this
                                // connection, so it must run on the same open connection right
                                // after the INSERT and before any other insert.
                                sql = "Select @@Identity";
                                cmd.CommandText = sql;
                                // The scalar is converted to int and written back into the room,
                                // so the caller's object carries its database key once this
                                // returns.
                                room.id = Convert.ToInt32(cmd.ExecuteScalar());
                                cmd.Dispose();
                                // success is set only on this insert branch. The return value
                                // therefore reports whether at least one room was inserted before
                                // any exception, and a list of existing rooms that all update
                                // correctly returns false.
                                success = true;
                            }
                            else
                            {

                                // The update sets every stored column except site, so this path
                                // leaves a room's site column as it was.
                                sql = "UPDATE Room SET Room.[name]=?";
                                sql = sql + ",Room.[Description]=?";
                                sql = sql + ",Room.[calendarName]=?";
                                sql = sql + ",Room.[calendarID]=?";
                                sql = sql + ",Room.[user]=?";
                                sql = sql + ",Room.[password]=?";
                                // As in the insert, numeric fields are pasted as quoted literals,
                                // and the ? marks keep the same order: name to password, then
                                // logo, then Param1 to Param5.
                                sql = sql + ",Room.[type]='" + room.type + "'";
                                sql = sql + ",Room.[capacity]='" + room.capacity + "'";
                                sql = sql + ",Room.[Flags1]='" + room.Flags1 + "'";
                                sql = sql + ",Room.[Flags2]='" + room.Flags2 + "'";
                                sql = sql + ",Room.[logoID]='" + room.logoID + "'";
                                sql = sql + ",Room.[logo]=?";
                                sql = sql + ",Room.[mid]='" + room.mid + "'";
                                sql = sql + ",Room.[order]='" + room.order + "'";
                                sql = sql + ",Room.[Param1]=?";
                                sql = sql + ",Room.[Param2]=?";
                                sql = sql + ",Room.[Param3]=?";
                                sql = sql + ",Room.[Param4]=?";
                                sql = sql + ",Room.[Param5]=?";
                                // The row is chosen by compteur, the key that the insert branch
                                // reads back into room.id.
                                sql = sql + " WHERE ((Room.compteur)=" + room.id + ");";
                                // The traced statement holds the ? marks, not the parameter
                                // values, so name, user and password text stay out of the debug
                                // output while the literal numeric values appear in it.
                                this.TELREVEX.AjouteDebug("RoomUpdateAllCE:" + sql);

                                // The same positional rule as the insert applies: the Add calls
                                // must follow the placeholder order of the UPDATE text above.
                                SqlCeCommand cmd = new SqlCeCommand(sql);
                                cmd.Parameters.Add("@name", SqlDbType.NVarChar, 0xff).Value = room.name;
                                cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 0xfa0).Value = room.description;
                                cmd.Parameters.Add("@calendarName", SqlDbType.NVarChar, 0xff).Value = room.calendarName;
                                cmd.Parameters.Add("@calendarID", SqlDbType.NVarChar, 0xff).Value = room.calendarId;
                                cmd.Parameters.Add("@user", SqlDbType.NVarChar, 0xff).Value = room.user;
                                cmd.Parameters.Add("@password", SqlDbType.NVarChar, 0xff).Value = room.password;
                                cmd.Parameters.Add("@logo", SqlDbType.NVarChar, 0xff).Value = room.logo;
                                cmd.Parameters.Add("@Param1", SqlDbType.NVarChar, 0xfa0).Value = room.Param1;
                                cmd.Parameters.Add("@Param2", SqlDbType.NVarChar, 0xfa0).Value = room.Param2;
                                cmd.Parameters.Add("@Param3", SqlDbType.NVarChar, 0xfa0).Value = room.Param3;
                                cmd.Parameters.Add("@Param4", SqlDbType.NVarChar, 0xfa0).Value = room.Param4;
                                cmd.Parameters.Add("@Param5", SqlDbType.NVarChar, 0xfa0).Value = room.Param5;
                                cmd.Connection = connection;
                                cmd.ExecuteNonQuery();
                                cmd.Dispose();
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // The exception ends the loop, and its message replaces any earlier value of
                // error.
                this.error = exception.Message;
                this.TELREVEX.AjouteDebug("RoomUpdateAllCE error:" + this.error);
            }
            finally
            {
                // Runs on success and failure alike, so the connection is closed and released even
                // when Open or a statement throws.
                if (connection != null)
                {
                    if (connection.State == ConnectionState.Open)
                    {
                        connection.Close();
                    }
                    connection.Dispose();
                }
            }
            // Timing is measured after the finally block, so the figure covers opening and closing
            // the connection as well as every statement.
            if (this.TELREVEX.traceDuration)
            {
                int tickCount1 = (Environment.TickCount & 0x7fffffff) - tickCount;
                this.TELREVEX.AjouteDebug("RoomUpdateAllCE: duration of SQL: " + tickCount1.ToString() + "ms");
            }
            return success;
        }

        /// <summary>
        /// Deletes the single Room row whose compteur equals id; an id with no row deletes nothing
        /// and raises no error. Failures are stored in error but not traced.
        /// </summary>
        public void RoomDeleteCE(int id)
        {
            SqlCeConnection connection = null;
            int tickCount = Environment.TickCount & 0x7fffffff;
            try
            {
                connection = new SqlCeConnection(this.myConnectionString);
                if (connection != null)
                {
                    connection.Open();
                    // The key is pasted into the statement as an integer literal rather than
                    // passed as a parameter.
                    SqlCeCommand cmd = new SqlCeCommand("DELETE FROM Room WHERE (((Room.compteur)=" + id + "));") {
                        Connection = connection
                    };
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
            }
            catch (Exception exception)
            {
                this.error = exception.Message;
            }
            finally
            {
                if (connection != null)
                {
                    if (connection.State == ConnectionState.Open)
                    {
                        connection.Close();
                    }
                    connection.Dispose();
                }
            }
            if (this.TELREVEX.traceDuration)
            {
                int tickCount1 = (Environment.TickCount & 0x7fffffff) - tickCount;
                this.TELREVEX.AjouteDebug("RoomDeleteCE: duration of SQL: " + tickCount1.ToString() + "ms");
            }
        }

        /// <summary>
        /// Removes every Room row whose site column equals the site's id, whatever the site's Rooms
        /// list holds in memory; the list itself is left untouched.
        /// </summary>
        public void RoomDeleteAllCE(Batiment site)
        {
            SqlCeConnection connection = null;
            int tickCount = Environment.TickCount & 0x7fffffff;
            try
            {
                connection = new SqlCeConnection(this.myConnectionString);
                if (connection != null)
                {
                    connection.Open();
                    // site.id is read inside the try, so a null site throws here and ends in the
                    // catch like any other failure.
                    SqlCeCommand cmd = new SqlCeCommand("DELETE FROM Room WHERE (((Room.site)=" + site.id + "));") {
                        Connection = connection
                    };
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
            }
            catch (Exception exception)
            {
                this.error = exception.Message;
            }
            finally
            {
                if (connection != null)
                {
                    if (connection.State == ConnectionState.Open)
                    {
                        connection.Close();
                    }
                    connection.Dispose();
                }
            }
            if (this.TELREVEX.traceDuration)
            {
                int tickCount1 = (Environment.TickCount & 0x7fffffff) - tickCount;
                this.TELREVEX.AjouteDebug("RoomDeleteAllCE: duration of SQL: " + tickCount1.ToString() + "ms");
            }
        }

        /// <summary>
        /// Inserts one room, using the site value already stored in the room, and writes the new
        /// key into its id. Unlike RoomUpdateAllCE it does not check id, so it inserts even for a
        /// room whose id is already set.
        /// </summary>
        public void RoomAddCE(Room user)
        {
            SqlCeConnection connection = null;
            int tickCount = Environment.TickCount & 0x7fffffff;
            try
            {
                connection = new SqlCeConnection(this.myConnectionString);
                if (connection != null)
                {
                    connection.Open();
                    string sql = "INSERT INTO Room([site],[name],[Description],[calendarName],[calendarID],[user],[password],[type],[capacity],[Flags1],[Flags2],[logoID],[logo],[mid],[order],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                    // The site key comes from the room itself here, so the caller must set
                    // room.site before the call.
                    sql = sql + "'" + user.site + "',";
                    sql = sql + "?,";
                    sql = sql + "?,";
                    sql = sql + "?,";
                    sql = sql + "?,";
                    sql = sql + "?,";
                    sql = sql + "?,";
                    sql = sql + "'" + user.type + "',";
                    sql = sql + "'" + user.capacity + "',";
                    sql = sql + "'" + user.Flags1 + "',";
                    sql = sql + "'" + user.Flags2 + "',";
                    sql = sql + "'" + user.logoID + "',";
                    sql = sql + "?,";
                    sql = sql + "'" + user.mid + "',";
                    sql = sql + "'" + user.order + "',";
                    sql = sql + "?,";
                    sql = sql + "?,";
                    sql = sql + "?,";
                    sql = sql + "?,";
                    sql = sql + "?);";

                    // The parameters bind to the ? marks by position: name to password, then logo,
                    // then Param1 to Param5.
                    SqlCeCommand cmd = new SqlCeCommand(sql);
                    cmd.Parameters.Add("@name", SqlDbType.NVarChar, 0xff).Value = user.name;
                    cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 0xfa0).Value = user.description;
                    cmd.Parameters.Add("@calendarName", SqlDbType.NVarChar, 0xff).Value = user.calendarName;
                    cmd.Parameters.Add("@calendarID", SqlDbType.NVarChar, 0xff).Value = user.calendarId;
                    cmd.Parameters.Add("@user", SqlDbType.NVarChar, 0xff).Value = user.user;
                    cmd.Parameters.Add("@password", SqlDbType.NVarChar, 0xff).Value = user.password;
                    cmd.Parameters.Add("@logo", SqlDbType.NVarChar, 0xff).Value = user.logo;
                    cmd.Parameters.Add("@Param1", SqlDbType.NVarChar, 0xfa0).Value = user.Param1;
                    cmd.Parameters.Add("@Param2", SqlDbType.NVarChar, 0xfa0).Value = user.Param2;
                    cmd.Parameters.Add("@Param3", SqlDbType.NVarChar, 0xfa0).Value = user.Param3;
                    cmd.Parameters.Add("@Param4", SqlDbType.NVarChar, 0xfa0).Value = user.Param4;
                    cmd.Parameters.Add("@Param5", SqlDbType.NVarChar, 0xfa0).Value = user.Param5;
                    cmd.Connection = connection;
                    cmd.ExecuteNonQuery();

                    // Reads back the key generated by the insert just above, on the same
                    // connection and before any other insert.
                    sql = "Select @@Identity";
                    cmd.CommandText = sql;
                    user.id = Convert.ToInt32(cmd.ExecuteScalar());
                    cmd.Dispose();
                }
            }
            catch (Exception exception)
            {
                // On failure user.id keeps its previous value, because it is assigned only after
                // both commands succeed.
                this.error = exception.Message;
                this.TELREVEX.AjouteDebug("RoomAddCE: error:" + this.error);
            }
            finally
            {
                if (connection != null)
                {
                    if (connection.State == ConnectionState.Open)
                    {
                        connection.Close();
                    }
                    connection.Dispose();
                }
            }
            if (this.TELREVEX.traceDuration)
            {
                int tickCount1 = (Environment.TickCount & 0x7fffffff) - tickCount;
                this.TELREVEX.AjouteDebug("RoomAddCE: duration of SQL: " + tickCount1.ToString() + "ms");
            }
        }

        /// <summary>
        /// Inserts every room of the site as a new row, ignoring each room's current id, and
        /// overwrites each id with the new key. If site.Rooms is null, the exception from reading
        /// Count is caught and only its message is kept in error, with no debug trace.
        /// </summary>
        public void RoomAddAllCE(Batiment site)
        {
            SqlCeConnection connection = null;
            int tickCount = Environment.TickCount & 0x7fffffff;
            try
            {
                connection = new SqlCeConnection(this.myConnectionString);
                if (connection != null)
                {
                    connection.Open();
                    for (int i = 0; i < site.Rooms.Count; i++)
                    {
                        string sql;
                        Room room = site.Rooms[i];
                        // Sets the room's site before the SQL is built, because the first column
                        // takes its value from room.site.
                        room.site = site.id;
                        sql = "INSERT INTO Room([site],[name],[Description],[calendarName],[calendarID],[user],[password],[type],[capacity],[Flags1],[Flags2],[logoID],[logo],[mid],[order],[Param1],[Param2],[Param3],[Param4],[Param5]) VALUES (";
                        sql = sql + "'" + room.site + "',";
                        sql = sql + "?,";
                        sql = sql + "?,";
                        sql = sql + "?,";
                        sql = sql + "?,";
                        sql = sql + "?,";
                        sql = sql + "?,";
                        sql = sql + "'" + room.type + "',";
                        sql = sql + "'" + room.capacity + "',";
                        sql = sql + "'" + room.Flags1 + "',";
                        sql = sql + "'" + room.Flags2 + "',";
                        sql = sql + "'" + room.logoID + "',";
                        sql = sql + "?,";
                        sql = sql + "'" + room.mid + "',";
                        sql = sql + "'" + room.order + "',";
                        sql = sql + "?,";
                        sql = sql + "?,";
                        sql = sql + "?,";
                        sql = sql + "?,";
                        sql = sql + "?);";

                        SqlCeCommand cmd = new SqlCeCommand(sql);
                        cmd.Parameters.Add("@name", SqlDbType.NVarChar, 0xff).Value = room.name;
                        cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 0xfa0).Value = room.description;
                        cmd.Parameters.Add("@calendarName", SqlDbType.NVarChar, 0xff).Value = room.calendarName;
                        cmd.Parameters.Add("@calendarID", SqlDbType.NVarChar, 0xff).Value = room.calendarId;
                        cmd.Parameters.Add("@user", SqlDbType.NVarChar, 0xff).Value = room.user;
                        cmd.Parameters.Add("@password", SqlDbType.NVarChar, 0xff).Value = room.password;
                        cmd.Parameters.Add("@logo", SqlDbType.NVarChar, 0xff).Value = room.logo;
                        cmd.Parameters.Add("@Param1", SqlDbType.NVarChar, 0xfa0).Value = room.Param1;
                        cmd.Parameters.Add("@Param2", SqlDbType.NVarChar, 0xfa0).Value = room.Param2;
                        cmd.Parameters.Add("@Param3", SqlDbType.NVarChar, 0xfa0).Value = room.Param3;
                        cmd.Parameters.Add("@Param4", SqlDbType.NVarChar, 0xfa0).Value = room.Param4;
                        cmd.Parameters.Add("@Param5", SqlDbType.NVarChar, 0xfa0).Value = room.Param5;
                        cmd.Connection = connection;
                        cmd.ExecuteNonQuery();

                        // Each room's key is read right after its own insert, before the next
                        // room's insert changes @@Identity.
                        sql = "Select @@Identity";
                        cmd.CommandText = sql;
                        room.id = Convert.ToInt32(cmd.ExecuteScalar());
                        cmd.Dispose();
                    }
                }
            }
            catch (Exception exception)
            {
                // Rooms inserted before the failing one keep their rows and new ids, and the rest
                // keep their old ids.
                this.error = exception.Message;
            }
            finally
            {
                if (connection != null)
                {
                    if (connection.State == ConnectionState.Open)
                    {
                        connection.Close();
                    }
                    connection.Dispose();
                }
            }
            if (this.TELREVEX.traceDuration)
            {
                int tickCount1 = (Environment.TickCount & 0x7fffffff) - tickCount;
                this.TELREVEX.AjouteDebug("RoomAddAllCE: duration of SQL: " + tickCount1.ToString() + "ms");
            }
        }

        /// <summary>
        /// Returns the sites whose bookingElt matches, sorted by name, each with its Rooms loaded.
        /// If reading fails, the sites read so far are returned without rooms and the message is
        /// left in error; the returned list is never null.
        /// </summary>
        public List<Batiment> getBatimentCE(int bookingElt)
        {
            List<Batiment> batiments = new List<Batiment>();
            SqlCeConnection connection = null;
            int tickCount = Environment.TickCount & 0x7fffffff;
            bool trouve = false;
            try
            {
                // Reads go through the separate read connection string.
                connection = new SqlCeConnection(this.myConnectionStringRead);
                if (connection != null)
                {
                    connection.Open();
                    // SELECT * is read by ordinal below, so the code relies on the Site table's
                    // column order: key, bookingElt, name, description, Flags1, Flags2, then
                    // Param1 to Param5.
                    SqlCeDataReader reader = new SqlCeCommand("SELECT * FROM Site WHERE ((Site.bookingElt)=" + bookingElt + ") ORDER BY Site.name;") { Connection = connection }.ExecuteReader();
                    while (reader.Read())
                    {
                        Batiment site = new Batiment();
                        // A NULL column leaves the default value that the new Batiment already
                        // holds.
                        if (!reader.IsDBNull(0))
                        {
                            site.id = reader.GetInt32(0);
                        }
                        if (!reader.IsDBNull(1))
                        {
                            site.bookingElt = reader.GetInt32(1);
                        }
                        if (!reader.IsDBNull(2))
                        {
                            site.name = reader.GetString(2);
                        }
                        if (!reader.IsDBNull(3))
                        {
                            site.description = reader.GetString(3);
                        }
                        if (!reader.IsDBNull(4))
                        {
                            site.Flags1 = reader.GetInt32(4);
                        }
                        if (!reader.IsDBNull(5))
                        {
                            site.Flags2 = reader.GetInt32(5);
                        }
                        if (!reader.IsDBNull(6))
                        {
                            site.Param1 = reader.GetString(6);
                        }
                        if (!reader.IsDBNull(7))
                        {
                            site.Param2 = reader.GetString(7);
                        }
                        if (!reader.IsDBNull(8))
                        {
                            site.Param3 = reader.GetString(8);
                        }
                        if (!reader.IsDBNull(9))
                        {
                            site.Param4 = reader.GetString(9);
                        }
                        if (!reader.IsDBNull(10))
                        {
                            site.Param5 = reader.GetString(10);
                        }
                        batiments.Add(site);
                    }
                    reader.Close();
                    reader.Dispose();
                    // Set only after the whole result has been read, so a failure partway through
                    // skips the room loading below.
                    trouve = true;
                }
            }
            catch (Exception exception)
            {
                // The partly filled list is still returned after the timing trace.
                this.error = exception.Message;
                this.TELREVEX.AjouteDebug("getBatimentCE: error=" + this.error);
            }
            finally
            {
                if (connection != null)
                {
                    if (connection.State == ConnectionState.Open)
                    {
                        connection.Close();
                    }
                    connection.Dispose();
                }
            }
            if (this.TELREVEX.traceDuration)
            {
                int tickCount1 = (Environment.TickCount & 0x7fffffff) - tickCount;
                this.TELREVEX.AjouteDebug("getBatimentCE: duration of SQL: " + tickCount1.ToString() + "ms");
            }
            // Room lists are loaded after this method's connection is closed, one getRoomCE call
            // per site, so 4 sites mean 4 further calls.
            if (trouve && ((batiments != null) && (batiments.Count > 0)))
            {
                for (int j = 0; j < batiments.Count; j++)
                {
                    // Replaces whatever Rooms the new Batiment held with the result of getRoomCE
                    // for that site's key.
                    batiments[j].Rooms = this.getRoomCE(batiments[j].id);
                }
            }
            return batiments;
        }

        /// <summary>
        /// Updates the Site row whose compteur equals user.id with name, description, flags and
        /// Param fields. bookingElt is not part of the update, so this method leaves it unchanged,
        /// and the site's rooms are not saved here; RoomUpdateAllCE does that.
        /// </summary>
        public void BatimentUpdateCE(Batiment user)
        {
            SqlCeConnection connection = null;
            int tickCount = Environment.TickCount & 0x7fffffff;
            try
            {
                connection = new SqlCeConnection(this.myConnectionString);
                if (connection != null)
                {
                    connection.Open();

                    string sql = "UPDATE Site SET Site.[name]=?";
                    sql = sql + ",Site.[Description]=?";
                    // Flags are pasted as quoted literals, while the ? marks take name,
                    // Description and Param1 to Param5, in that order.
                    sql = sql + ",Site.[Flags1]='" + user.Flags1 + "'";
                    sql = sql + ",Site.[Flags2]='" + user.Flags2 + "'";
                    sql = sql + ",Site.[Param1]=?";
                    sql = sql + ",Site.[Param2]=?";
                    sql = sql + ",Site.[Param3]=?";
                    sql = sql + ",Site.[Param4]=?";
                    sql = sql + ",Site.[Param5]=?";
                    // The key is pasted as an integer literal, so the row matched is the one whose
                    // compteur equals user.id.
                    sql = sql + " WHERE ((Site.compteur)=" + user.id + ");";
                    // Traced before execution, so the statement appears in the debug log even when
                    // the update then fails.
                    this.TELREVEX.AjouteDebug("BatimentUpdateCE:" + sql);

                    // The parameters bind to the ? marks by position: name, Description, then
                    // Param1 to Param5.
                    SqlCeCommand cmd = new SqlCeCommand(sql);
                    cmd.Parameters.Add("@name", SqlDbType.NVarChar, 0xff).Value = user.name;
                    cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 0xfa0).Value = user.description;
                    cmd.Parameters.Add("@Param1", SqlDbType.NVarChar, 0xfa0).Value = user.Param1;
                    cmd.Parameters.Add("@Param2", SqlDbType.NVarChar, 0xfa0).Value = user.Param2;
                    cmd.Parameters.Add("@Param3", SqlDbType.NVarChar, 0xfa0).Value = user.Param3;
                    cmd.Parameters.Add("@Param4", SqlDbType.NVarChar, 0xfa0).Value = user.Param4;
                    cmd.Parameters.Add("@Param5", SqlDbType.NVarChar, 0xfa0).Value = user.Param5;
                    cmd.Connection = connection;
                    // The affected row count is discarded, so an id that matches no row passes
                    // without any error being recorded.
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
            }
            catch (Exception exception)
            {
                this.error = exception.Message;
                this.TELREVEX.AjouteDebug("BatimentUpdateCE error:" + this.error);
            }
            finally
            {
                if (connection != null)
                {
                    if (connection.State == ConnectionState.Open)
                    {
                        connection.Close();
                    }
                    connection.Dispose();
                }
            }
            if (this.TELREVEX.traceDuration)
            {
                int tickCount1 = (Environment.TickCount & 0x7fffffff) - tickCount;
                this.TELREVEX.AjouteDebug("BatimentUpdateCE: duration of SQL: " + tickCount1.ToString() + "ms");
            }
        }
    }
}
