/*
 * Stores and loads rows for five SQL Server tables: the notables tables CCFUniteNotables2,
 * CCFUniteNotables3 and CCFUniteNotables4, the CCF table that holds a modification timestamp, and
 * TORRIDORSites. Each method opens its own connection and runs its SQL with typed parameters. Read
 * methods build objects from the result columns by position, and write methods bind object fields
 * to parameters. Every method catches any exception, stores its message in the shared error field,
 * logs it through TELREVEX.AjouteDebug and then closes the connection in finally. Because no
 * exception reaches the caller, a caller can only detect a failure through error or through an
 * empty result. No call order is required, since no connection or command is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Web;

using System.Data.SqlClient;
using System.Data;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        /// <summary>
        /// Returns notables from CCFUniteNotables2. When id is 0 it returns every row, newest dt
        /// first; if nbreJours is also nonzero, it returns only rows dated on or after midnight
        /// nbreJours days ago. When id is nonzero it returns only rows whose compteur equals id,
        /// and nbreJours is ignored. The returned list is never null. On a failure it holds the
        /// rows read before the error, which may be none.
        /// </summary>
        public List<CCFUniteNotable> getCCFUniteNotables2SQL(int id, int nbreJours)
        {
            List<CCFUniteNotable> users = new List<CCFUniteNotable>();
            SqlConnection con = null;

            // The AND with Int32.MaxValue clears the sign bit, so the start tick is never
            // negative. The end tick is masked the same way before subtracting, so the difference
            // is elapsed milliseconds. For example, 1000500 - 1000380 gives 120 ms.
            int tickCount = Environment.TickCount & Int32.MaxValue;
            try
            {

                // Reads go through myConnectionStringRead, while every write method in this class
                // uses myConnectionString, so the two strings can point at different servers or
                // logins.
                con = new SqlConnection(myConnectionStringRead);
                if (con != null)
                {
                    con.Open();

                    SqlCommand cmd1;


                    // An id of 0 means no specific row, which is why the day filter is considered
                    // only in this branch.
                    if (id == 0)
                    {
                        if (nbreJours == 0)
                        {
                            cmd1 = new SqlCommand("SELECT * FROM CCFUniteNotables2 ORDER BY CCFUniteNotables2.dt DESC;");
                            cmd1.Connection = con;
                        }
                        else { 
                            DateTime maDate = DateTime.Now;
                            // Rebuilding from year, month and day drops the time of day, so the
                            // window starts at midnight. For example, at 14:30 on the 15th with
                            // nbreJours 7, maDate becomes 00:00 on the 8th. Rows from the whole of
                            // the 8th up to now then qualify, and a negative nbreJours moves the
                            // start into the future.
                            maDate = new DateTime(maDate.Year, maDate.Month, maDate.Day);
                            maDate = maDate.AddDays(- nbreJours);
                            cmd1 = new SqlCommand("SELECT * FROM CCFUniteNotables2  WHERE (CCFUniteNotables2.dt>=@maDate)  ORDER BY CCFUniteNotables2.dt DESC;");
                            cmd1.Connection = con;
                            // maDate is sent as a typed DateTime parameter, so the comparison with
                            // dt is done by the server on date values and not on text.
                            cmd1.Parameters.Add("@maDate", System.Data.SqlDbType.DateTime).Value = maDate;
                        }

                    }
                    else
                    {
                        cmd1 = new SqlCommand("SELECT * FROM CCFUniteNotables2 WHERE (((CCFUniteNotables2.compteur)=@id));");
                        cmd1.Connection = con;
                        cmd1.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = id;
                    }

                    // The columns are read by position from SELECT *, so the table's column order
                    // must be compteur, Name, dt, unite, Objet, Color, styleText. If that order
                    // changes, values land in the wrong fields, or a Get call throws on a type
                    // mismatch and the rest of the rows are lost to the catch.
                    SqlDataReader reader1 = cmd1.ExecuteReader();
                    while (reader1.Read())
                    {
                        CCFUniteNotable user = new CCFUniteNotable();
                        // A NULL column is skipped, so the matching field keeps whatever value a
                        // new CCFUniteNotable starts with. GetInt32 or GetString would throw on
                        // NULL instead.
                        if (!reader1.IsDBNull(0))
                        {
                            user.compteur = reader1.GetInt32(0);
                        }
                        if (!reader1.IsDBNull(1))
                        {
                            user.Name = reader1.GetString(1);
                        }
                        if (!reader1.IsDBNull(2))
                        {
                            user.dt = reader1.GetDateTime(2);
                        }
                        if (!reader1.IsDBNull(3))
                        {
                            user.unite = reader1.GetString(3);
                        }
                        if (!reader1.IsDBNull(4))
                        {
                            user.Objet = reader1.GetString(4);
                        }
                        if (!reader1.IsDBNull(5))
                        {
                            user.Color = reader1.GetInt32(5);
                        }
                        if (!reader1.IsDBNull(6))
                        {
                            user.styleText = reader1.GetInt32(6);
                        }

                        users.Add(user);
                    }
                    // Closing the reader here releases the result set; the connection itself is
                    // closed in finally.
                    reader1.Close();
                    reader1.Dispose();
                }
            }
            catch (Exception ex)
            {
                // error is a field shared by every method in this class. No method here clears it
                // on success, so it can still hold a message from an earlier failed call.
                error = ex.Message;
                TELREVEX.AjouteDebug("getCCFUniteNotables2SQL: error=" + error);
            }
            finally
            {
                // This runs on success, on failure and on early return. The state check avoids
                // closing a connection that failed to open, and Dispose releases it in either
                // case.
                if (con != null)
                {
                    if (con.State == ConnectionState.Open)
                    {
                        con.Close();
                    }
                    con.Dispose();
                }
            }
            // The duration is logged even when the query failed, so a short time next to an error
            // line usually means it failed early.
            if (TELREVEX.traceDuration)
            {
                int r = (Environment.TickCount & Int32.MaxValue) - tickCount;

                TELREVEX.AjouteDebug("getCCFUniteNotables2SQL: duration of SQL: " + r.ToString() + "ms");
            }

            return users;
        }
        /// <summary>
        /// Overwrites Name, dt, unite, Objet, Color and styleText of the CCFUniteNotables2 row
        /// whose compteur equals user.compteur. Every column is overwritten, so the caller must
        /// pass a fully populated object; a default field value replaces the stored one. If no row
        /// has that compteur, nothing changes and no error is raised.
        /// </summary>
        public void CCFUniteNotable2UpdateSQL(CCFUniteNotable user)
        {
            SqlConnection con = null;

            int tickCount = Environment.TickCount & Int32.MaxValue;
            try
            {

                con = new SqlConnection(myConnectionString);
                if (con != null)
                {
                    con.Open();

                    String sSQLstring = "UPDATE CCFUniteNotables2 SET CCFUniteNotables2.[Name]=@Name";

                    sSQLstring += ",CCFUniteNotables2.[dt]=@dt";
                    sSQLstring += ",CCFUniteNotables2.[unite]=@unite";
                    sSQLstring += ",CCFUniteNotables2.[Objet]=@objet";
                    sSQLstring += ",CCFUniteNotables2.[Color]=@Color";
                    sSQLstring += ",CCFUniteNotables2.[styleText]=@styleText";

                    sSQLstring += " WHERE ((CCFUniteNotables2.compteur)=@compteur);";
                    // The log carries the label FloorsUpdateSQL and only the SQL text with
                    // parameter placeholders, not the values being written.
                    TELREVEX.AjouteDebug("FloorsUpdateSQL:" + sSQLstring);
                    SqlCommand cmd1 = new SqlCommand(sSQLstring);

                    // The NVarChar sizes 255, 512 and 4000 are the lengths SqlClient sends, and
                    // longer strings are cut to that size. A null string field leaves its
                    // parameter without a value, so the command fails and the failure ends up in
                    // the catch.
                    cmd1.Parameters.Add("@Name", System.Data.SqlDbType.NVarChar, 255).Value = user.Name;

                    // dt must lie inside the SQL Server datetime range, which starts in the year
                    // 1753. An unset DateTime such as DateTime.MinValue makes the command fail.
                    cmd1.Parameters.Add("@dt", System.Data.SqlDbType.DateTime).Value = user.dt;
                    cmd1.Parameters.Add("@unite", System.Data.SqlDbType.NVarChar, 512).Value = user.unite;
                    cmd1.Parameters.Add("@Objet", System.Data.SqlDbType.NVarChar, 4000).Value = user.Objet;
                    cmd1.Parameters.Add("@Color", System.Data.SqlDbType.Int).Value = user.Color;
                    cmd1.Parameters.Add("@styleText", System.Data.SqlDbType.Int).Value = user.styleText;
                    // compteur is the row key. On an object built by an AddSQL method it holds the
                    // identity value read back after the insert.
                    cmd1.Parameters.Add("@compteur", System.Data.SqlDbType.Int).Value = user.compteur;
                    cmd1.Connection = con;

                    // The affected-row count is discarded, so updating a row that no longer exists
                    // looks the same as success.
                    cmd1.ExecuteNonQuery();

                    cmd1.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("CCFUniteNotable2UpdateSQL: error:" + error);
            }
            finally
            {
                if (con != null)
                {
                    if (con.State == ConnectionState.Open)
                    {
                        con.Close();
                    }

                    con.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int r = (Environment.TickCount & Int32.MaxValue) - tickCount;

                TELREVEX.AjouteDebug("CCFUniteNotable2UpdateSQL: duration of SQL: " + r.ToString() + "ms");
            }
        }
        /// <summary>
        /// Removes every row of CCFUniteNotables2 in one statement, with no filter and no duration
        /// trace. A failure only shows up through error and the log.
        /// </summary>
        public void CCFUniteNotable2DeleteAllSQL()
        {
            SqlConnection con = null;

            try
            {

                con = new SqlConnection(myConnectionString);
                if (con != null)
                {
                    con.Open();
                    String sSQLstring = "DELETE FROM CCFUniteNotables2;";
                    SqlCommand cmd1 = new SqlCommand(sSQLstring);

                    cmd1.Connection = con;

                    cmd1.ExecuteNonQuery();
                    cmd1.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug(" CCFUniteNotable2DeleteAllSQL: error:" + error);
            }
            finally
            {
                if (con != null)
                {
                    if (con.State == ConnectionState.Open)
                    {
                        con.Close();
                    }
                    con.Dispose();
                }
            }
        }
        /// <summary>
        /// Deletes the CCFUniteNotables2 rows whose compteur equals id. An id that matches no row
        /// changes nothing and raises no error, and passing 0 deletes only rows whose compteur is
        /// 0.
        /// </summary>
        public void CCFUniteNotable2DeleteSQL(int id)
        {
            SqlConnection conSQL = null;

            try
            {

                conSQL = new SqlConnection(myConnectionString);
                if (conSQL != null)
                {
                    conSQL.Open();
                    String sSQLstring = "DELETE FROM CCFUniteNotables2 WHERE (((CCFUniteNotables2.compteur)=@id));";
                    SqlCommand cmd1 = new SqlCommand(sSQLstring);
                    cmd1.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = id;
                    cmd1.Connection = conSQL;
                    cmd1.ExecuteNonQuery();
                    cmd1.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug(" CCFUniteNotable2DeleteSQ: error:" + error);
            }
            finally
            {
                if (conSQL != null)
                {
                    if (conSQL.State == ConnectionState.Open)
                    {
                        conSQL.Close();
                    }
                    conSQL.Dispose();
                }
            }
        }
        /// <summary>
        /// Inserts user into CCFUniteNotables2 and writes the new identity value back into
        /// user.compteur, so the same object can then be passed to the update or delete methods. An
        /// object with an empty Name is not stored and its compteur is left unchanged.
        /// </summary>
        public void CCFUniteNotable2AddSQL(CCFUniteNotable user)
        {
            SqlConnection conSQL = null;

            try
            {

                conSQL = new SqlConnection(myConnectionString);

                if (conSQL != null)
                {
                    conSQL.Open();

                    // The connection is already open here. The early return still runs finally,
                    // which closes it. Only the empty string is filtered: a null Name passes this
                    // test and reaches the insert.
                    if (user.Name == "") { return; }
                    //nom contient quelque chose: on enregistre

                    String sSQLstring = "INSERT INTO CCFUniteNotables2([Name],[Color],[styleText],[dt],[unite],[Objet]) VALUES (";
                    sSQLstring += "@name,";
                    sSQLstring += "@Color,";
                    sSQLstring += "@styleText,";
                    sSQLstring += "@dt,";
                    sSQLstring += "@unite,";


                    sSQLstring += "@Objet);";
                    SqlCommand cmd1 = new SqlCommand(sSQLstring);

                    // Parameters bind by name, so their order here does not have to match the
                    // column list of the INSERT.
                    cmd1.Parameters.Add("@Name", System.Data.SqlDbType.NVarChar, 255).Value = user.Name;
                    cmd1.Parameters.Add("@Color", System.Data.SqlDbType.Int).Value = user.Color;
                    cmd1.Parameters.Add("@styleText", System.Data.SqlDbType.Int).Value = user.styleText;
                    cmd1.Parameters.Add("@dt", System.Data.SqlDbType.DateTime).Value = user.dt;
                    cmd1.Parameters.Add("@unite", System.Data.SqlDbType.NVarChar, 512).Value = user.unite;
                    cmd1.Parameters.Add("@Objet", System.Data.SqlDbType.NVarChar, 4000).Value = user.Objet;

                    cmd1.Connection = conSQL;

                    cmd1.ExecuteNonQuery();



                    // The identity is read with a second command on the same open connection right
                    // after the insert. @@Identity is scoped to the session, so the value belongs
                    // to this connection's insert. If the insert throws, this step is never
                    // reached and user.compteur keeps its old value.
                    sSQLstring = "Select @@Identity";
                    cmd1.CommandText = sSQLstring;

                    // Convert.ToInt32 turns the decimal that the scalar returns into an int, and
                    // the caller's object is changed in place.
                    user.compteur = Convert.ToInt32(cmd1.ExecuteScalar());

                    cmd1.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug(" CCFUniteNotable2AddSQL: error:" + error);
            }
            finally
            {
                if (conSQL != null)
                {
                    if (conSQL.State == ConnectionState.Open)
                    {
                        conSQL.Close();
                    }
                    conSQL.Dispose();
                }
            }


        }

        public List<CCFUniteNotable> getCCFUniteNotables3SQL(int id)
        {
            List<CCFUniteNotable> users = new List<CCFUniteNotable>();
            SqlConnection con = null;

            int tickCount = Environment.TickCount & Int32.MaxValue;
            try
            {

                con = new SqlConnection(myConnectionStringRead);
                if (con != null)
                {
                    con.Open();

                    String sSQLstring;
                    if (id == 0)
                    {
                        sSQLstring = "SELECT * FROM CCFUniteNotables3 ORDER BY CCFUniteNotables3.myorder;";

                    }
                    else
                    {
                        sSQLstring = "SELECT * FROM CCFUniteNotables3 WHERE (((CCFUniteNotables3.compteur)=@id));";

                    }

                    SqlCommand cmd1 = new SqlCommand(sSQLstring);
                    cmd1.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = id;
                    cmd1.Connection = con;

                    SqlDataReader reader1 = cmd1.ExecuteReader();
                    while (reader1.Read())
                    {
                        CCFUniteNotable user = new CCFUniteNotable();
                        if (!reader1.IsDBNull(0))
                        {
                            user.compteur = reader1.GetInt32(0);
                        }
                        if (!reader1.IsDBNull(1))
                        {
                            user.Name = reader1.GetString(1);
                        }
                        if (!reader1.IsDBNull(2))
                        {
                            user.dt = reader1.GetDateTime(2);
                        }
                        if (!reader1.IsDBNull(3))
                        {
                            user.unite = reader1.GetString(3);
                        }
                        if (!reader1.IsDBNull(4))
                        {
                            user.Objet = reader1.GetString(4);
                        }
                        if (!reader1.IsDBNull(5))
                        {
                            user.Color = reader1.GetInt32(5);
                        }
                        if (!reader1.IsDBNull(6))
                        {
                            user.styleText = reader1.GetInt32(6);
                        }
                        // myorder must stay the eighth column of the table, after the seven
                        // columns that CCFUniteNotables2 also has.
                        if (!reader1.IsDBNull(7))
                        {
                            user.order = reader1.GetInt32(7);
                        }
                        users.Add(user);
                    }
                    reader1.Close();
                    reader1.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("getCCFUniteNotables3SQL: error=" + error);
            }
            finally
            {
                if (con != null)
                {
                    if (con.State == ConnectionState.Open)
                    {
                        con.Close();
                    }
                    con.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int r = (Environment.TickCount & Int32.MaxValue) - tickCount;

                TELREVEX.AjouteDebug("getCCFUniteNotables3SQL: duration of SQL: " + r.ToString() + "ms");
            }

            return users;
        }
        /// <summary>
        /// Works like CCFUniteNotable2UpdateSQL on CCFUniteNotables3, and also writes user.order
        /// into myorder. Changing the display order of a row therefore means passing the whole
        /// object with every other field still populated.
        /// </summary>
        public void CCFUniteNotable3UpdateSQL(CCFUniteNotable user)
        {
            SqlConnection con = null;

            int tickCount = Environment.TickCount & Int32.MaxValue;
            try
            {

                con = new SqlConnection(myConnectionString);
                if (con != null)
                {
                    con.Open();

                    String sSQLstring = "UPDATE CCFUniteNotables3 SET CCFUniteNotables3.[Name]=@Name";

                    sSQLstring += ",CCFUniteNotables3.[dt]=@dt";
                    sSQLstring += ",CCFUniteNotables3.[unite]=@unite";
                    sSQLstring += ",CCFUniteNotables3.[Objet]=@objet";
                    sSQLstring += ",CCFUniteNotables3.[Color]=@Color";
                    sSQLstring += ",CCFUniteNotables3.[styleText]=@styleText";
                    sSQLstring += ",CCFUniteNotables3.[myorder]=@order";

                    sSQLstring += " WHERE ((CCFUniteNotables3.compteur)=@compteur);";
                    TELREVEX.AjouteDebug("FloorsUpdateSQL:" + sSQLstring);
                    SqlCommand cmd1 = new SqlCommand(sSQLstring);

                    cmd1.Parameters.Add("@Name", System.Data.SqlDbType.NVarChar, 255).Value = user.Name;

                    cmd1.Parameters.Add("@dt", System.Data.SqlDbType.DateTime).Value = user.dt;
                    cmd1.Parameters.Add("@unite", System.Data.SqlDbType.NVarChar, 512).Value = user.unite;
                    cmd1.Parameters.Add("@Objet", System.Data.SqlDbType.NVarChar, 4000).Value = user.Objet;
                    cmd1.Parameters.Add("@Color", System.Data.SqlDbType.Int).Value = user.Color;
                    cmd1.Parameters.Add("@styleText", System.Data.SqlDbType.Int).Value = user.styleText;
                    cmd1.Parameters.Add("@order", System.Data.SqlDbType.Int).Value = user.order;
                    cmd1.Parameters.Add("@compteur", System.Data.SqlDbType.Int).Value = user.compteur;
                    cmd1.Connection = con;

                    cmd1.ExecuteNonQuery();

                    cmd1.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                // This log label differs from the method name, so search the log for
                // CCFUniteNotableUpdate3SQL when tracing this method.
                TELREVEX.AjouteDebug("CCFUniteNotableUpdate3SQL: error:" + error);
            }
            finally
            {
                if (con != null)
                {
                    if (con.State == ConnectionState.Open)
                    {
                        con.Close();
                    }

                    con.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int r = (Environment.TickCount & Int32.MaxValue) - tickCount;

                TELREVEX.AjouteDebug("CCFUniteNotable3UpdateSQL: duration of SQL: " + r.ToString() + "ms");
            }

        }
        /// <summary>
        /// Removes every row of CCFUniteNotables3 in one statement, with no filter and no duration
        /// trace.
        /// </summary>
        public void CCFUniteNotable3DeleteAllSQL()
        {
            SqlConnection con = null;

            try
            {

                con = new SqlConnection(myConnectionString);
                if (con != null)
                {
                    con.Open();
                    String sSQLstring = "DELETE FROM CCFUniteNotables3;";
                    SqlCommand cmd1 = new SqlCommand(sSQLstring);

                    cmd1.Connection = con;

                    cmd1.ExecuteNonQuery();
                    cmd1.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug(" CCFUniteNotable3DeleteAllSQL: error:" + error);
            }
            finally
            {
                if (con != null)
                {
                    if (con.State == ConnectionState.Open)
                    {
                        con.Close();
                    }
                    con.Dispose();
                }
            }
        }
        /// <summary>
        /// Deletes the CCFUniteNotables3 rows whose compteur equals id. An id that matches nothing
        /// leaves the table unchanged and raises no error.
        /// </summary>
        public void CCFUniteNotable3DeleteSQL(int id)
        {
            SqlConnection conSQL = null;

            try
            {

                conSQL = new SqlConnection(myConnectionString);
                if (conSQL != null)
                {
                    conSQL.Open();
                    String sSQLstring = "DELETE FROM CCFUniteNotables3 WHERE (((CCFUniteNotables3.compteur)=@id));";
                    SqlCommand cmd1 = new SqlCommand(sSQLstring);
                    cmd1.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = id;
                    cmd1.Connection = conSQL;
                    cmd1.ExecuteNonQuery();
                    cmd1.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug(" CCFUniteNotable3DeleteSQ: error:" + error);
            }
            finally
            {
                if (conSQL != null)
                {
                    if (conSQL.State == ConnectionState.Open)
                    {
                        conSQL.Close();
                    }
                    conSQL.Dispose();
                }
            }
        }
        /// <summary>
        /// Inserts user into CCFUniteNotables3, including order as myorder, and writes the new
        /// identity value into user.compteur. As in the CCFUniteNotables2 version, an empty Name
        /// skips the insert after the connection is opened.
        /// </summary>
        public void CCFUniteNotable3AddSQL(CCFUniteNotable user)
        {
            SqlConnection conSQL = null;

            try
            {

                conSQL = new SqlConnection(myConnectionString);

                if (conSQL != null)
                {
                    conSQL.Open();

                    if (user.Name == "") { return; }
                    //nom contient quelque chose: on enregistre

                    String sSQLstring = "INSERT INTO CCFUniteNotables3([Name],[Color],[styleText],[myorder],[dt],[unite],[Objet]) VALUES (";
                    sSQLstring += "@name,";
                    sSQLstring += "@Color,";
                    sSQLstring += "@styleText,";
                    sSQLstring += "@order,";
                    sSQLstring += "@dt,";
                    sSQLstring += "@unite,";


                    sSQLstring += "@Objet);";
                    SqlCommand cmd1 = new SqlCommand(sSQLstring);

                    cmd1.Parameters.Add("@Name", System.Data.SqlDbType.NVarChar, 255).Value = user.Name;
                    cmd1.Parameters.Add("@Color", System.Data.SqlDbType.Int).Value = user.Color;
                    cmd1.Parameters.Add("@styleText", System.Data.SqlDbType.Int).Value = user.styleText;
                    cmd1.Parameters.Add("@order", System.Data.SqlDbType.Int).Value = user.order;
                    cmd1.Parameters.Add("@dt", System.Data.SqlDbType.DateTime).Value = user.dt;
                    cmd1.Parameters.Add("@unite", System.Data.SqlDbType.NVarChar, 512).Value = user.unite;
                    cmd1.Parameters.Add("@Objet", System.Data.SqlDbType.NVarChar, 4000).Value = user.Objet;

                    cmd1.Connection = conSQL;

                    cmd1.ExecuteNonQuery();



                    // The identity query reuses cmd1 on the same connection. The parameters still
                    // attached to cmd1 are sent again but are not referenced by this text.
                    sSQLstring = "Select @@Identity";
                    cmd1.CommandText = sSQLstring;

                    user.compteur = Convert.ToInt32(cmd1.ExecuteScalar());

                    cmd1.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug(" CCFUniteNotable3AddSQL: error:" + error);
            }
            finally
            {
                if (conSQL != null)
                {
                    if (conSQL.State == ConnectionState.Open)
                    {
                        conSQL.Close();
                    }
                    conSQL.Dispose();
                }
            }


        }

        /// <summary>
        /// Returns notables from CCFUniteNotables4, with the same shape and rules as
        /// getCCFUniteNotables3SQL: id 0 gives all rows ordered by myorder, a nonzero id gives the
        /// rows whose compteur equals it, and column 7 fills order.
        /// </summary>
        public List<CCFUniteNotable> getCCFUniteNotables4SQL(int id)
        {
            List<CCFUniteNotable> users = new List<CCFUniteNotable>();
            SqlConnection con = null;

            int tickCount = Environment.TickCount & Int32.MaxValue;
            try
            {

                con = new SqlConnection(myConnectionStringRead);
                if (con != null)
                {
                    con.Open();

                    String sSQLstring;
                    if (id == 0)
                    {
                        sSQLstring = "SELECT * FROM CCFUniteNotables4 ORDER BY CCFUniteNotables4.myorder;";

                    }
                    else
                    {
                        sSQLstring = "SELECT * FROM CCFUniteNotables4 WHERE (((CCFUniteNotables4.compteur)=@id));";
                    }
                    SqlCommand cmd1 = new SqlCommand(sSQLstring);
                    cmd1.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = id;
                    cmd1.Connection = con;

                    // The position mapping below assumes CCFUniteNotables4 has the same column
                    // order as CCFUniteNotables3.
                    SqlDataReader reader1 = cmd1.ExecuteReader();
                    while (reader1.Read())
                    {
                        CCFUniteNotable user = new CCFUniteNotable();
                        if (!reader1.IsDBNull(0))
                        {
                            user.compteur = reader1.GetInt32(0);
                        }
                        if (!reader1.IsDBNull(1))
                        {
                            user.Name = reader1.GetString(1);
                        }
                        if (!reader1.IsDBNull(2))
                        {
                            user.dt = reader1.GetDateTime(2);
                        }
                        if (!reader1.IsDBNull(3))
                        {
                            user.unite = reader1.GetString(3);
                        }
                        if (!reader1.IsDBNull(4))
                        {
                            user.Objet = reader1.GetString(4);
                        }
                        if (!reader1.IsDBNull(5))
                        {
                            user.Color = reader1.GetInt32(5);
                        }
                        if (!reader1.IsDBNull(6))
                        {
                            user.styleText = reader1.GetInt32(6);
                        }
                        if (!reader1.IsDBNull(7))
                        {
                            user.order = reader1.GetInt32(7);
                        }
                        users.Add(user);
                    }
                    reader1.Close();
                    reader1.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("getCCFUniteNotables4SQL: error=" + error);
            }
            finally
            {
                if (con != null)
                {
                    if (con.State == ConnectionState.Open)
                    {
                        con.Close();
                    }
                    con.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int r = (Environment.TickCount & Int32.MaxValue) - tickCount;

                TELREVEX.AjouteDebug("getCCFUniteNotables4SQL: duration of SQL: " + r.ToString() + "ms");
            }

            return users;
        }
        /// <summary>
        /// Overwrites all seven data columns of the CCFUniteNotables4 row whose compteur equals
        /// user.compteur, including myorder from user.order. A compteur that matches no row changes
        /// nothing and raises no error.
        /// </summary>
        public void CCFUniteNotable4UpdateSQL(CCFUniteNotable user)
        {
            SqlConnection con = null;

            int tickCount = Environment.TickCount & Int32.MaxValue;
            try
            {

                con = new SqlConnection(myConnectionString);
                if (con != null)
                {
                    con.Open();

                    String sSQLstring = "UPDATE CCFUniteNotables4 SET CCFUniteNotables4.[Name]=@Name";

                    sSQLstring += ",CCFUniteNotables4.[dt]=@dt";
                    sSQLstring += ",CCFUniteNotables4.[unite]=@unite";
                    sSQLstring += ",CCFUniteNotables4.[Objet]=@objet";
                    sSQLstring += ",CCFUniteNotables4.[Color]=@Color";
                    sSQLstring += ",CCFUniteNotables4.[styleText]=@styleText";
                    sSQLstring += ",CCFUniteNotables4.[myorder]=@order";

                    sSQLstring += " WHERE ((CCFUniteNotables4.compteur)=@compteur);";
                    TELREVEX.AjouteDebug("FloorsUpdateSQL:" + sSQLstring);
                    SqlCommand cmd1 = new SqlCommand(sSQLstring);

                    cmd1.Parameters.Add("@Name", System.Data.SqlDbType.NVarChar, 255).Value = user.Name;

                    cmd1.Parameters.Add("@dt", System.Data.SqlDbType.DateTime).Value = user.dt;
                    cmd1.Parameters.Add("@unite", System.Data.SqlDbType.NVarChar, 512).Value = user.unite;
                    cmd1.Parameters.Add("@Objet", System.Data.SqlDbType.NVarChar, 4000).Value = user.Objet;
                    cmd1.Parameters.Add("@Color", System.Data.SqlDbType.Int).Value = user.Color;
                    cmd1.Parameters.Add("@styleText", System.Data.SqlDbType.Int).Value = user.styleText;
                    cmd1.Parameters.Add("@order", System.Data.SqlDbType.Int).Value = user.order;
                    cmd1.Parameters.Add("@compteur", System.Data.SqlDbType.Int).Value = user.compteur;
                    cmd1.Connection = con;

                    cmd1.ExecuteNonQuery();

                    cmd1.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("CCFUniteNotable4UpdateSQL: error:" + error);
            }
            finally
            {
                if (con != null)
                {
                    if (con.State == ConnectionState.Open)
                    {
                        con.Close();
                    }

                    con.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int r = (Environment.TickCount & Int32.MaxValue) - tickCount;

                TELREVEX.AjouteDebug("CCFUniteNotable4UpdateSQL: duration of SQL: " + r.ToString() + "ms");
            }

        }
        /// <summary>
        /// Removes every row of CCFUniteNotables4 in one statement, with no filter and no duration
        /// trace.
        /// </summary>
        public void CCFUniteNotable4DeleteAllSQL()
        {
            SqlConnection con = null;

            try
            {

                con = new SqlConnection(myConnectionString);
                if (con != null)
                {
                    con.Open();
                    String sSQLstring = "DELETE FROM CCFUniteNotables4;";
                    SqlCommand cmd1 = new SqlCommand(sSQLstring);

                    cmd1.Connection = con;

                    cmd1.ExecuteNonQuery();
                    cmd1.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug(" CCFUniteNotable4DeleteAllSQL: error:" + error);
            }
            finally
            {
                if (con != null)
                {
                    if (con.State == ConnectionState.Open)
                    {
                        con.Close();
                    }
                    con.Dispose();
                }
            }
        }
        /// <summary>
        /// Deletes the CCFUniteNotables4 rows whose compteur equals id, and does nothing for an id
        /// that matches no row.
        /// </summary>
        public void CCFUniteNotable4DeleteSQL(int id)
        {
            SqlConnection conSQL = null;

            try
            {

                conSQL = new SqlConnection(myConnectionString);
                if (conSQL != null)
                {
                    conSQL.Open();
                    String sSQLstring = "DELETE FROM CCFUniteNotables4 WHERE (((CCFUniteNotables4.compteur)=@id));";
                    SqlCommand cmd1 = new SqlCommand(sSQLstring);
                    cmd1.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = id;
                    cmd1.Connection = conSQL;
                    cmd1.ExecuteNonQuery();
                    cmd1.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug(" CCFUniteNotable4DeleteSQ: error:" + error);
            }
            finally
            {
                if (conSQL != null)
                {
                    if (conSQL.State == ConnectionState.Open)
                    {
                        conSQL.Close();
                    }
                    conSQL.Dispose();
                }
            }
        }
        /// <summary>
        /// Inserts user into CCFUniteNotables4 and stores the generated identity in user.compteur.
        /// An empty Name returns without inserting, and finally still closes the connection.
        /// </summary>
        public void CCFUniteNotable4AddSQL(CCFUniteNotable user)
        {
            SqlConnection conSQL = null;

            try
            {

                conSQL = new SqlConnection(myConnectionString);

                if (conSQL != null)
                {
                    conSQL.Open();

                    if (user.Name == "") { return; }
                    //nom contient quelque chose: on enregistre

                    String sSQLstring = "INSERT INTO CCFUniteNotables4([Name],[Color],[styleText],[myorder],[dt],[unite],[Objet]) VALUES (";
                    sSQLstring += "@name,";
                    sSQLstring += "@Color,";
                    sSQLstring += "@styleText,";
                    sSQLstring += "@order,";
                    sSQLstring += "@dt,";
                    sSQLstring += "@unite,";


                    sSQLstring += "@Objet);";
                    SqlCommand cmd1 = new SqlCommand(sSQLstring);

                    cmd1.Parameters.Add("@Name", System.Data.SqlDbType.NVarChar, 255).Value = user.Name;
                    cmd1.Parameters.Add("@Color", System.Data.SqlDbType.Int).Value = user.Color;
                    cmd1.Parameters.Add("@styleText", System.Data.SqlDbType.Int).Value = user.styleText;
                    cmd1.Parameters.Add("@order", System.Data.SqlDbType.Int).Value = user.order;
                    cmd1.Parameters.Add("@dt", System.Data.SqlDbType.DateTime).Value = user.dt;
                    cmd1.Parameters.Add("@unite", System.Data.SqlDbType.NVarChar, 512).Value = user.unite;
                    cmd1.Parameters.Add("@Objet", System.Data.SqlDbType.NVarChar, 4000).Value = user.Objet;

                    cmd1.Connection = conSQL;

                    cmd1.ExecuteNonQuery();



                    sSQLstring = "Select @@Identity";
                    cmd1.CommandText = sSQLstring;

                    // If the insert succeeded on this connection, the identity read here is the
                    // key of the new CCFUniteNotables4 row.
                    user.compteur = Convert.ToInt32(cmd1.ExecuteScalar());

                    cmd1.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug(" CCFUniteNotable4AddSQL: error:" + error);
            }
            finally
            {
                if (conSQL != null)
                {
                    if (conSQL.State == ConnectionState.Open)
                    {
                        conSQL.Close();
                    }
                    conSQL.Dispose();
                }
            }


        }
        /// <summary>
        /// Returns the dt of the newest CCF row, read as column 1. It returns 1 January 1900 when
        /// the table is empty, when the query fails, or when that column is NULL, because
        /// GetDateTime throws on NULL and the catch leaves result unchanged. Callers can compare
        /// this value against a cached time to decide whether to reload.
        /// </summary>
        public DateTime CCFgetModifiedTimeSQL()
        {
            // 1900-01-01 is earlier than any timestamp CCFsetModifiedTimeSQL writes, since that
            // method stores the current time, so an empty table compares as the oldest possible
            // state.
            DateTime result = new DateTime(1900, 1, 1);
            SqlConnection con = null;

            try
            {

                con = new SqlConnection(myConnectionStringRead);
                if (con != null)
                {

                    con.Open();


                    string val;

                    val = "SELECT * FROM CCF ORDER BY CCF.dt DESC;";


                    SqlCommand cmd1 = new SqlCommand(val);

                    cmd1.Connection = con;

                    SqlDataReader reader1 = cmd1.ExecuteReader();
                    // Only the first row, which has the latest dt, is used; any other rows are
                    // ignored.
                    if (reader1.Read())
                    {
                        // Position 1 must be the dt column; CCFsetModifiedTimeSQL reads compteur
                        // from position 0 of the same query.
                        result = reader1.GetDateTime(1);
                    }



                    reader1.Close();
                    reader1.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug("CCFgetModifiedTimeSQL: error=" + error);
            }
            finally
            {
                if (con != null)
                {
                    if (con.State == ConnectionState.Open)
                    {
                        con.Close();
                    }
                    con.Dispose();
                }
            }
            return result;
        }
        /// <summary>
        /// Stamps the CCF table with the current local time. If the table has no row it inserts
        /// one; otherwise it updates only the newest row. Calling it repeatedly therefore keeps
        /// rewriting one row rather than adding new ones.
        /// </summary>
        public void CCFsetModifiedTimeSQL()
        {
            SqlConnection conSQL = null;

            try
            {

                conSQL = new SqlConnection(myConnectionString);
                if (conSQL != null)
                {
                    conSQL.Open();
                    string val;
                    // nouveau stays true only when the query returns no row, and that case selects
                    // the insert branch.
                    bool nouveau = true;

                    int id = 0;

                    val = "SELECT * FROM CCF ORDER BY CCF.dt DESC;";



                    SqlCommand cmd1 = new SqlCommand(val);

                    cmd1.Connection = conSQL;

                    SqlDataReader reader1 = cmd1.ExecuteReader();
                    if (reader1.Read())
                    {
                        nouveau = false;
                        // If the newest row's compteur is NULL, id stays 0 and the later update
                        // targets compteur 0.
                        if (!reader1.IsDBNull(0))
                        {
                            id = reader1.GetInt32(0);
                        }
                    }

                    // The reader is closed before the insert or update runs. A connection that
                    // still has an open reader cannot run another command unless multiple active
                    // result sets are enabled.
                    reader1.Close();
                    reader1.Dispose();

                    if (nouveau)
                    {
                        val = "INSERT INTO CCF([dt]) VALUES (";

                        val += "@dt);";

                        SqlCommand cmd = new SqlCommand(val);
                        // DateTime.Now is local time, so the stored value and any comparison
                        // against it depend on the clock and time zone of the machine running this
                        // code.
                        cmd.Parameters.Add("@dt", System.Data.SqlDbType.DateTime).Value = DateTime.Now;
                        cmd.Connection = conSQL;

                        cmd.ExecuteNonQuery();

                    }
                    else
                    {
                        // Only the row found above is updated. Older CCF rows keep their earlier
                        // dt, which is harmless because the getter reads only the newest.
                        val = "UPDATE CCF SET CCF.[dt]=@dt";

                        val += " WHERE ((CCF.compteur)=@id);";

                        SqlCommand cmd2 = new SqlCommand(val);

                        cmd2.Parameters.Add("@dt", System.Data.SqlDbType.DateTime).Value = DateTime.Now;
                        cmd2.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = id;
                        cmd2.Connection = conSQL;

                        cmd2.ExecuteNonQuery();

                        cmd2.Dispose();
                    }

                }
            }

            catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug(" CCFsetModifiedTimeSQL: error:" + error);
            }
            finally
            {
                if (conSQL != null)
                {
                    if (conSQL.State == ConnectionState.Open)
                    {
                        conSQL.Close();
                    }
                    conSQL.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns TORRIDORSites rows: all of them ordered by Name when id is 0, otherwise those
        /// whose compteur equals id. Besides the integer compteur, all nine columns are read as
        /// strings, and a NULL column leaves its field at the new object's initial value.
        /// </summary>
        public List<TORRIDORSite> getTORRIDORSitesSQL(int id)
        {
            List<TORRIDORSite> users = new List<TORRIDORSite>();
            SqlConnection con = null;

            int tickCount = Environment.TickCount & Int32.MaxValue;
            try
            {

                con = new SqlConnection(myConnectionStringRead);
                if (con != null)
                {
                    con.Open();

                    SqlCommand cmd1;


                    if (id == 0)
                    {
                        cmd1 = new SqlCommand("SELECT * FROM TORRIDORSites ORDER BY TORRIDORSites.Name;");
                        cmd1.Connection = con;

                    }
                    else
                    {
                        cmd1 = new SqlCommand("SELECT * FROM TORRIDORSites WHERE (((TORRIDORSites.compteur)=@id));");
                        cmd1.Connection = con;
                        cmd1.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = id;
                    }

                    // Positions 0 to 9 must be compteur, Name, Centre, Designation, Centre1,
                    // fermetures, jour, specialite, horaire and telephone. A non-string column at
                    // any of positions 1 to 9 makes GetString throw, and the rows after it are
                    // lost to the catch.
                    SqlDataReader reader1 = cmd1.ExecuteReader();
                    while (reader1.Read())
                    {
                        TORRIDORSite user = new TORRIDORSite();
                        if (!reader1.IsDBNull(0))
                        {
                            user.compteur = reader1.GetInt32(0);
                        }
                        if (!reader1.IsDBNull(1))
                        {
                            user.Name = reader1.GetString(1);
                        }
                        if (!reader1.IsDBNull(2))
                        {
                            user.Centre = reader1.GetString(2);
                        }
                        if (!reader1.IsDBNull(3))
                        {
                            user.Designation = reader1.GetString(3);
                        }
                        if (!reader1.IsDBNull(4))
                        {
                            user.Centre1 = reader1.GetString(4);
                        }
                        if (!reader1.IsDBNull(5))
                        {
                            user.fermetures = reader1.GetString(5);
                        }
                        if (!reader1.IsDBNull(6))
                        {
                            user.jour = reader1.GetString(6);
                        }
                        if (!reader1.IsDBNull(7))
                        {
                            user.specialite = reader1.GetString(7);
                        }
                        if (!reader1.IsDBNull(8))
                        {
                            user.horaire = reader1.GetString(8);
                        }
                        if (!reader1.IsDBNull(9))
                        {
                            user.telephone = reader1.GetString(9);
                        }

                        // Each row becomes a new object, so the list holds one object per returned
                        // row, and the list is empty when nothing matches.
                        users.Add(user);
                    }
                    reader1.Close();
                    reader1.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                // The log text names the notables read although this method reads TORRIDORSites;
                // search the log for this text, not the method name.
                TELREVEX.AjouteDebug("getCCFUniteNotablesSQL: error=" + error);
            }
            finally
            {
                if (con != null)
                {
                    if (con.State == ConnectionState.Open)
                    {
                        con.Close();
                    }
                    con.Dispose();
                }
            }
            // The duration is logged under the getCCFUniteNotablesSQL label, the same text as the
            // error line above, and not under this method's name.
            if (TELREVEX.traceDuration)
            {
                int r = (Environment.TickCount & Int32.MaxValue) - tickCount;

                TELREVEX.AjouteDebug("getCCFUniteNotablesSQL: duration of SQL: " + r.ToString() + "ms");
            }

            return users;
        }
    }
}
