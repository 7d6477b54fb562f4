/*
 * Reads and writes a SQL Server Compact database for media entries, broadcast logs, per-media
 * broadcast counters, the computers at a schedule level and the per-company option row. Each
 * public method opens its own SqlCeConnection from myConnectionString, runs one or two statements,
 * maps rows into result objects and closes the connection in a finally block. Failures are caught
 * and stored as a message in the shared error field rather than thrown, so callers must check
 * error and the default return value. Apart from the option methods and DoesTableExistCE, every
 * method returns at once unless ok equals 1, and in this code ok is set to 1 only by
 * chargeOptionsCE when it finds an option row, so that call has to succeed first.
 */
using DevExtreme.AspNet.Data;
using Google.Apis.Drive.v2.Data;
using Google.Apis.Services;
using Google.Apis.Util;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Text;
using System.Web;
using System.Web.Mvc;

namespace everyWhereDatabase
{
    public partial class BraraLinEveryWhereDatabase
    {
        /// <summary>
        /// Returns every MediasI row sorted by Title, one BraraLinResponseMediasIEVW per row. The
        /// list is empty when ok is not 1, when the table has no rows or when the query fails; in
        /// the last case error holds the exception message.
        /// </summary>
        public List<BraraLinResponseMediasIEVW> getMediasIListCE(int status)
        {
            List<BraraLinResponseMediasIEVW> list = new List<BraraLinResponseMediasIEVW>();
            SqlCeConnection myConnection = null;
            // The ok gate returns the empty list before any connection is created, so a failed or
            // missing chargeOptionsCE call makes the table look empty.
            if (ok != 1)
                return list;
            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // SELECT * is read by column position below, so the physical column order of
                    // MediasI must be compteur, idTELREVEX, Title, filename, startD, endD,
                    // maxCount, param1 to param4; reordering the table's columns would shift every
                    // field.
                    string sqlString = "SELECT * FROM MediasI ORDER BY MediasI.Title;";
                    SqlCeCommand cmd = new SqlCeCommand(sqlString);
                    cmd.Connection = myConnection;
                    SqlCeDataReader rd = cmd.ExecuteReader();

                    while (rd.Read()) // boucle sur toutes les lignes obtenues
                    {
                        BraraLinResponseMediasIEVW mse = new BraraLinResponseMediasIEVW();
                        // Each column is tested for DBNull before it is read, because GetInt32,
                        // GetString and GetDateTime throw on a null value; a null column leaves
                        // the field at whatever the constructor set.
                        if (!rd.IsDBNull(0))
                            mse.compteur = rd.GetInt32(0);
                        if (!rd.IsDBNull(1))
                            mse.idTELREVEX = rd.GetInt32(1);
                        if (!rd.IsDBNull(2))
                            mse.Title = rd.GetString(2);
                        if (!rd.IsDBNull(3))
                            mse.filename = rd.GetString(3);
                        if (!rd.IsDBNull(4))
                            mse.startD = rd.GetDateTime(4);
                        if (!rd.IsDBNull(5))
                            mse.endD = rd.GetDateTime(5);
                        if (!rd.IsDBNull(6))
                            mse.maxCount = rd.GetInt32(6);
                        if (!rd.IsDBNull(7))
                            mse.param1 = rd.GetString(7);
                        if (!rd.IsDBNull(8))
                            mse.param2 = rd.GetString(8);
                        if (!rd.IsDBNull(9))
                            mse.param3 = rd.GetString(9);
                        if (!rd.IsDBNull(10))
                            mse.param4 = rd.GetString(10);
                        list.Add(mse);
                    }

                    rd.Close();
                    rd.Dispose();
                }
            }
            catch (Exception sqlException)
            {
                // Any failure, opening the file or reading a row, ends the loop early; rows
                // already added stay in the returned list, so a partial list is possible when
                // error is set.
                error = sqlException.Message;
            }
            finally
            {
                // The connection is closed only if it reached the Open state, then always
                // disposed, so a failed Open still releases the object.
                if (myConnection != null)
                {
                    if (myConnection.State == System.Data.ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            return list;
        }

        /// <summary>
        /// Inserts one MediasI row and returns the identity value generated for it, or 0 when ok is
        /// not 1 or any step throws. compteur on the argument is ignored; the database assigns it.
        /// </summary>
        public int insertMediasICE(BraraLinResponseMediasIEVW computer)
        {
            SqlCeConnection myConnection = null;
            int lastID = 0;
            if (ok != 1)
                return 0;
            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The column list and the VALUES list are built in two passes that must stay
                    // in step: the eight fixed columns first, then startD and endD only when they
                    // have a value.
                    string sqlString = "INSERT INTO MediasI([idTELREVEX],[Title],[filename],[maxCount],[param1],[param2],[param3],[param4]";
                    // startD and endD are appended to both lists in the same order, so a null date
                    // leaves that column out entirely and the table default applies. With only
                    // endD set, the column list ends in [param4],[endD] and the value list ends in
                    // the fourth ? followed by the endD literal.
                    if (computer.startD != null)
                    {
                        sqlString += ",[startD]";
                    }
                    if (computer.endD != null)
                    {
                        sqlString += ",[endD]";
                    }
                    sqlString += ") VALUES (";
                    // idTELREVEX and maxCount are integers written into the SQL text as quoted
                    // literals, so SQL Server Compact converts the quoted text to the column type.
                    sqlString += "'" + computer.idTELREVEX + "',";
                    // Each ? is a positional placeholder: the parameters added below fill them in
                    // the order they are added, Title, filename, param1, param2, param3, param4,
                    // so the Add calls must keep the same order as the placeholders in the SQL
                    // text.
                    sqlString += "?,";
                    sqlString += "?,";
                    sqlString += "'" + computer.maxCount + "',";
                    sqlString += "?,";
                    sqlString += "?,";
                    sqlString += "?,";
                    sqlString += "?";
                    if (computer.startD != null)
                    {
                        DateTime dt = (DateTime)computer.startD;
                        // The date is written with minute precision only; seconds and fractions
                        // are dropped on insert, unlike saveMediasICE which keeps seconds.
                        string sdt = dt.ToString("yyyy-MM-dd HH:mm");
                        sqlString += ",'" + sdt + "'";
                    }
                    if (computer.endD != null)
                    {
                        DateTime dt = (DateTime)computer.endD;
                        string sdt = dt.ToString("yyyy-MM-dd HH:mm");
                        sqlString += ",'" + sdt + "'";
                    }
                    sqlString += ");";
                    SqlCeCommand cmd = new SqlCeCommand(sqlString);

                    // A null or empty Title is stored as an empty string with a declared size of
                    // 255, so the column never receives DBNull from this path.
                    if (computer.Title == null || computer.Title == "")
                        cmd.Parameters.Add("@Title", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        // The declared parameter size is (Length + 1) * 2; for the Title "Promo"
                        // of length 5 this gives 6 and then a size of 12. The same calculation is
                        // repeated for filename and each param below.
                        int tlen = computer.Title.Length; ; // ici la longueur se fait en octets
                        tlen++; // pour être sûr d'avoir un CHT_NULL à la fin
                        tlen *= 2; // ici, la longueur se fait en octets

                        cmd.Parameters.Add("@Title", System.Data.SqlDbType.NVarChar, tlen).Value = computer.Title;
                    }
                    if (computer.filename == null || computer.filename == "")
                        cmd.Parameters.Add("@filename", System.Data.SqlDbType.NVarChar,255).Value = "";
                    else
                    {
                        int tlen = computer.filename.Length;
                        tlen++; // pour être sûr d'avoir un CHT_NULL à la fin
                        tlen *= 2; // ici, la longueur se fait en octets
                        cmd.Parameters.Add("@filename", System.Data.SqlDbType.NVarChar, tlen).Value = computer.filename;
                    }

                    if (computer.param1 == null || computer.param1 == "")
                        cmd.Parameters.Add("@param1", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int tlen = computer.param1.Length;
                        tlen++; // pour être sûr d'avoir un CHT_NULL à la fin
                        tlen *= 2; // ici, la longueur se fait en octets
                        cmd.Parameters.Add("@param1", System.Data.SqlDbType.NVarChar, tlen).Value = computer.param1;
                    }
                    if (computer.param2 == null || computer.param2 == "")
                        cmd.Parameters.Add("@param2", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int tlen = computer.param2.Length;
                        tlen++; // pour être sûr d'avoir un CHT_NULL à la fin
                        tlen *= 2; // ici, la longueur se fait en octets
                        cmd.Parameters.Add("@param2", System.Data.SqlDbType.NVarChar, tlen).Value = computer.param2;
                    }
                    if (computer.param3 == null || computer.param3 == "")
                        cmd.Parameters.Add("@param3", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int tlen = computer.param3.Length;
                        tlen++; // pour être sûr d'avoir un CHT_NULL à la fin
                        tlen *= 2; // ici, la longueur se fait en octets
                        cmd.Parameters.Add("@param3", System.Data.SqlDbType.NVarChar, tlen).Value = computer.param3;
                    }
                    if (computer.param4 == null || computer.param4 == "")
                        cmd.Parameters.Add("@param4", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int tlen = computer.param4.Length;
                        tlen++; // pour être sûr d'avoir un CHT_NULL à la fin
                        tlen *= 2; // ici, la longueur se fait en octets
                        cmd.Parameters.Add("@param4", System.Data.SqlDbType.NVarChar, tlen).Value = computer.param4;
                    }

                    // The connection is attached only after all parameters are added;
                    // ExecuteNonQuery needs it set before running.
                    cmd.Connection = myConnection;
                    int Result = cmd.ExecuteNonQuery();

                    // The same command object and the same open connection are reused for Select
                    // @@Identity, which returns the last identity value generated on this
                    // connection, the compteur of the row just inserted.
                    sqlString = "Select @@Identity";
                    cmd.CommandText = sqlString;
                    // Convert.ToInt32 turns the scalar into an int; if the insert threw, this line
                    // is never reached and lastID stays 0.
                    lastID = Convert.ToInt32(cmd.ExecuteScalar());
                    cmd.Dispose();
                }
            }
            catch (Exception sqlException)
            {
                error = sqlException.Message;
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
            return lastID;
        }

        /// <summary>
        /// Updates the MediasI row whose compteur equals the argument's compteur and returns true
        /// once the UPDATE runs without throwing. The return value does not tell whether a row
        /// matched: a compteur with no row still returns true.
        /// </summary>
        public bool saveMediasICE(BraraLinResponseMediasIEVW computer)
        {
            SqlCeConnection myConnection = null;
            bool sav = false;
            if (ok != 1)
                return false;
            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // idTELREVEX is concatenated unquoted, while maxCount below is quoted; both
                    // are ints, so the text is always a plain number.
                    string sqlString = "UPDATE MediasI SET [idTELREVEX]=" + computer.idTELREVEX;
                    sqlString += ",[Title]=?,[filename]=?";
                    // A null startD or endD is left out of the SET list, so the stored date keeps
                    // its previous value rather than being cleared.
                    if (computer.startD != null)
                    {
                        DateTime dt = (DateTime)computer.startD;
                        // Dates are written with seconds here, yyyy-MM-dd HH:mm:ss, so an update
                        // keeps more precision than insertMediasICE.
                        string sdt = dt.ToString("yyyy-MM-dd HH:mm:ss");
                        sqlString += ",[startD]='" + sdt + "'";
                    }
                    if (computer.endD != null)
                    {
                        DateTime dt = (DateTime)computer.endD;
                        string sdt = dt.ToString("yyyy-MM-dd HH:mm:ss");
                        sqlString += ",[endD]='" + sdt + "'";
                    }
                    sqlString += ",[maxCount]='" + computer.maxCount + "'";
                    // The six ? placeholders appear in the order Title, filename, param1, param2,
                    // param3, param4 across the two SET fragments, which is the order the
                    // parameters are added below.
                    sqlString += ",[param1]=?,[param2]=?,[param3]=?,[param4]=?";
                    sqlString += " WHERE (([compteur])=" + computer.compteur + ");";

                    SqlCeCommand cmd = new SqlCeCommand(sqlString);

                    // Empty and null strings are both written as an empty string, so saving clears
                    // a text column rather than leaving it untouched; only the dates are skipped
                    // when unset.
                    if (computer.Title == null || computer.Title=="")
                        cmd.Parameters.Add("@Title", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int tlen = computer.Title.Length;
                        tlen++; // pour être sûr d'avoir un CHT_NULL à la fin
                        tlen *= 2; // ici, la longueur se fait en octets
                        cmd.Parameters.Add("@Title", System.Data.SqlDbType.NVarChar, tlen).Value = computer.Title;
                    }
                    if (computer.filename == null || computer.filename == "")
                        cmd.Parameters.Add("@filename", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int tlen = computer.filename.Length;
                        tlen++; // pour être sûr d'avoir un CHT_NULL à la fin
                        tlen *= 2; // ici, la longueur se fait en octets
                        cmd.Parameters.Add("@filename", System.Data.SqlDbType.NVarChar, tlen).Value = computer.filename;
                    }

                    if (computer.param1 == null || computer.param1 == "")
                        cmd.Parameters.Add("@param1", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int tlen = computer.param1.Length;
                        tlen++; // pour être sûr d'avoir un CHT_NULL à la fin
                        tlen *= 2; // ici, la longueur se fait en octets
                        cmd.Parameters.Add("@param1", System.Data.SqlDbType.NVarChar, tlen).Value = computer.param1;
                    }
                    if (computer.param2 == null || computer.param2 == "")
                        cmd.Parameters.Add("@param2", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int tlen = computer.param2.Length;
                        tlen++; // pour être sûr d'avoir un CHT_NULL à la fin
                        tlen *= 2; // ici, la longueur se fait en octets
                        cmd.Parameters.Add("@param2", System.Data.SqlDbType.NVarChar, tlen).Value = computer.param2;
                    }
                    if (computer.param3 == null || computer.param3 == "")
                        cmd.Parameters.Add("@param3", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int tlen = computer.param3.Length;
                        tlen++; // pour être sûr d'avoir un CHT_NULL à la fin
                        tlen *= 2; // ici, la longueur se fait en octets
                        cmd.Parameters.Add("@param3", System.Data.SqlDbType.NVarChar, tlen).Value = computer.param3;
                    }
                    if (computer.param4 == null || computer.param4 == "")
                        cmd.Parameters.Add("@param4", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int tlen = computer.param4.Length;
                        tlen++; // pour être sûr d'avoir un CHT_NULL à la fin
                        tlen *= 2; // ici, la longueur se fait en octets
                        cmd.Parameters.Add("@param4", System.Data.SqlDbType.NVarChar, tlen).Value = computer.param4;
                    }
                    cmd.Connection = myConnection;
                    int Result = cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    // sav is set only after ExecuteNonQuery returns, so any exception leaves it
                    // false.
                    sav = true;
                }
            }
            catch (Exception sqlException)
            {
                error = sqlException.Message;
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
            return sav;
        }
        /// <summary>
        /// Returns BesatLogs rows filtered by media and computer id. The result is null when ok is
        /// not 1, and an empty or partial list when the query fails.
        /// </summary>
        public List<BraraLinResponseSubMediasIEVW> chercheBesatLogsCE(int idME, int idSEI)
        {
            SqlCeConnection myConnection = null;
            if (ok != 1)
                return null;
            List<BraraLinResponseSubMediasIEVW> lsme = new List<BraraLinResponseSubMediasIEVW>();
            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string sqlString = "";
                    // Zero acts as "no filter" in two of three cases: (0, 0) returns all rows, (5,
                    // 0) returns rows with idMEI 5, and any non-zero idSEI filters on both
                    // columns. A call with (0, 3) therefore matches idMEI = 0 and idSEI = 3, not
                    // all rows for computer 3.
                    if (idME == 0 && idSEI == 0)
                        sqlString = "SELECT * FROM BesatLogs;";
                    else if (idSEI == 0)
                        sqlString = "SELECT * FROM BesatLogs WHERE ((BesatLogs.idMEI)=" + idME + ");";
                    else sqlString = "SELECT * FROM BesatLogs WHERE (((BesatLogs.idMEI)=" + idME + ") AND ((BesatLogs.idSEI)=" + idSEI + "));";

                    SqlCeCommand cmd = new SqlCeCommand(sqlString);
                    cmd.Connection = myConnection;
                    SqlCeDataReader rd = cmd.ExecuteReader();
 
                    while (rd.Read()) // boucle sur toutes les lignes obtenues
                    {
                        BraraLinResponseSubMediasIEVW sme = new BraraLinResponseSubMediasIEVW();
                        // Columns are read by ordinal into compteur, idMediasI, idComputer, startD
                        // and maxCount, so the result depends on the physical column order of
                        // BesatLogs rather than on the names used by metBesatLogsCE.
                        if (!rd.IsDBNull(0))
                            sme.compteur = rd.GetInt32(0);
                        if (!rd.IsDBNull(1))
                            sme.idMediasI = rd.GetInt32(1);
                        if (!rd.IsDBNull(2))
                            sme.idComputer = rd.GetInt32(2);
                        if (!rd.IsDBNull(3))
                            sme.startD = rd.GetDateTime(3);
                        if (!rd.IsDBNull(4))
                            sme.maxCount = rd.GetInt32(4);
                        lsme.Add(sme);
                    }

                    rd.Close();
                    rd.Dispose();
                }
            }
            catch (Exception sqlException)
            {
                error = sqlException.Message;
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
            return lsme;
        }

        /// <summary>
        /// Appends one BesatLogs row for a media, a computer, a timestamp and a mode; nothing is
        /// returned, so a failure is visible only through error.
        /// </summary>
        public void metBesatLogsCE(int idME, int idSEI, DateTime dt, int mode)
        {
            SqlCeConnection myConnection = null;
            if (ok != 1)
                return;
            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string sqlString = "INSERT INTO BesatLogs([idMEI],[idSEI],[dateDiff],[mode]) VALUES (";
                    sqlString += "'" + idME + "',";
                    sqlString += "'" + idSEI + "',";
                    // The timestamp is stored at minute precision; two calls in the same minute
                    // with the same ids produce two rows with equal dateDiff values, since no
                    // duplicate check is made.
                    string sdt = dt.ToString("yyyy-MM-dd HH:mm");
                    sqlString += "'" + sdt + "',";
                    sqlString += "'" + mode + "');";

                    SqlCeCommand cmd = new SqlCeCommand(sqlString);
                    cmd.Connection = myConnection;
                    int Result = cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
            }
            catch (Exception sqlException)
            {
                error = sqlException.Message;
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
            return;
        }

        /// <summary>
        /// Inserts or updates the Besat counter row for an (idMEI, idSEI) pair: when a row exists
        /// its nbreP and nbreR are overwritten, otherwise a new row is inserted with both values.
        /// </summary>
        public void metBesatInfosCE(int mode, int idME, int nbreP, int idSEI, int nbreR)
        {
            SqlCeConnection myConnection = null;
            if (ok != 1)
                return;
            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string sqlString = "";
                    // Only the first row the reader returns is used, so if several Besat rows
                    // share the same pair, only one of them is updated.
                    sqlString = "SELECT * FROM Besat WHERE (((Besat.idMEI)=" + idME + ") AND ((Besat.idSEI)=" + idSEI + "));";
                    SqlCeCommand cmd = new SqlCeCommand(sqlString);
                    cmd.Connection = myConnection;
                    SqlCeDataReader rd = cmd.ExecuteReader();
                    if (rd.Read())
                    {
                        int compteur = 0;
                        // compteur is read from column 0, which must be the key column for the
                        // UPDATE below to target the right row.
                        if (!rd.IsDBNull(0))
                            compteur = rd.GetInt32(0);
                        // A null or zero key is treated as an unusable row: error is set and
                        // neither update nor insert happens, so the counts are not saved in that
                        // case.
                        if (compteur == 0)
                        {
                            error = "metBesatInfosCE: cannot find compteur!";
                        }
                        else
                        {
                            sqlString = "UPDATE Besat SET ";
                            sqlString += "Besat.[nbreP]='" + nbreP + "', ";
                            sqlString += "Besat.[nbreR]='" + nbreR + "'";
                            // The UPDATE targets the row by its key rather than by the id pair, so
                            // only the row found by the SELECT changes.
                            sqlString += " WHERE ((Besat.compteur)=" + compteur + ");";
                            cmd = new SqlCeCommand(sqlString);
                            cmd.Connection = myConnection;
                            int Result = cmd.ExecuteNonQuery();
                            cmd.Dispose();
                        }
                    }
                    else
                    {
                        // The insert branch runs only when the SELECT returned no row, which keeps
                        // one row per pair as long as all writes go through this method.
                        sqlString = "INSERT INTO Besat([idMEI],[idSEI],[nbreP],[nbreR]) VALUES (";
                        sqlString += "'" + idME + "',";
                        sqlString += "'" + idSEI + "',";
                        sqlString += "'" + nbreP + "',";
                        sqlString += "'" + nbreR + "');";

                        cmd = new SqlCeCommand(sqlString);
                        cmd.Connection = myConnection;
                        int Result = cmd.ExecuteNonQuery();
                        cmd.Dispose();
                    }
                }
            }
            catch (Exception sqlException)
            {
                error = sqlException.Message;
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
            return;
        }
        /// <summary>
        /// Looks up the Besat row for an (idMEI, idSEI) pair and copies its nbreP and nbreR into
        /// the ref arguments. Returns true when a row exists, even if a value could not be parsed.
        /// </summary>
        public Boolean chercheBesatInfosCE(int mode, int idME, ref int nbreP, int idSEI,ref  int nbreR)
        {
            SqlCeConnection myConnection = null;
            if (ok != 1)
                return false;
            Boolean found = false;
            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string sqlString = "";
                    sqlString = "SELECT * FROM Besat WHERE (((Besat.idMEI)=" + idME + ") AND ((Besat.idSEI)=" + idSEI + "));";

                    SqlCeCommand cmd = new SqlCeCommand(sqlString);
                    cmd.Connection = myConnection;
                    SqlCeDataReader rd = cmd.ExecuteReader();

                    // Only the first matching row is read; the ref arguments are untouched when no
                    // row matches, so callers see their own initial values.
                    if (rd.Read())
                    {
                        found = true;
                        // A DBNull column gives an empty string here, int.Parse throws, the empty
                        // catch swallows it and the ref argument keeps the caller's value. With
                        // nbreP 12 stored and nbreR null, nbreP becomes 12 and nbreR stays as
                        // passed.
                        string buf = rd["nbreP"].ToString();
                        try
                        {
                            nbreP = int.Parse(buf);
                        }
                        catch { }
                        buf = rd["nbreR"].ToString();
                        try
                        {
                            nbreR = int.Parse(buf);
                        }
                        catch { }
                    }
                    rd.Close();
                    rd.Dispose();
                }
            }
            catch (Exception sqlException)
            {
                error = sqlException.Message;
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
            return found;
        }
        /// <summary>
        /// Builds counter results for one computer: rows of that computer first, then rows stored
        /// with idSEI = 0 for media that the computer has no row of its own for. When ids is null
        /// or empty all media are included, otherwise only those whose idMEI is in ids. Returns
        /// null when ok is not 1.
        /// </summary>
        public List<besatResult> chercheBesatInfosFullCE(int idSEI, List<int> ids)
        {
            SqlCeConnection myConnection = null;
            if (ok != 1)
                return null;
            List<besatResult> br = new List<besatResult>();
            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string sqlString = "";
                    // First pass: the rows of this computer. No check for duplicate idMEI is made
                    // in this pass.
                    sqlString = "SELECT * FROM Besat WHERE ((Besat.idSEI)=" + idSEI + ");";

                    SqlCeCommand cmd = new SqlCeCommand(sqlString);
                    cmd.Connection = myConnection;
                    SqlCeDataReader rd = cmd.ExecuteReader();

                    while (rd.Read())
                    {
                        besatResult bre = new besatResult();

                        // A value that fails to parse stays at the besatResult default; an
                        // unparsable idMEI leaves idME at its default, and that result is then
                        // matched against ids with that value.
                        string buf = rd["nbreP"].ToString();
                        try
                        {
                            bre.nbreP = int.Parse(buf);
                        }
                        catch { }
                        buf = rd["nbreR"].ToString();
                        try
                        {
                            bre.nbreR = int.Parse(buf);
                        }
                        catch { }
                        buf = rd["idMEI"].ToString();
                        try
                        {
                            bre.idME = int.Parse(buf);
                        }
                        catch { }
                        bool add = false;
                        // The ids filter is a linear scan; a null or empty list means every row
                        // passes.
                        if (ids != null && ids.Count > 0)
                        {
                            for (int i = 0; i < ids.Count; i++)
                            {
                                if (ids[i] == bre.idME)
                                {
                                    add = true;
                                    break;
                                }
                            }
                        }
                        else
                            add = true;
                        if (add)
                            br.Add(bre);
                    }
                    // Second pass: rows with idSEI = 0 act as defaults for any media this computer
                    // has no row for.
                    sqlString = "SELECT * FROM Besat WHERE ((Besat.idSEI)=0);";

                    cmd = new SqlCeCommand(sqlString);
                    cmd.Connection = myConnection;
                    rd = cmd.ExecuteReader();

                    while (rd.Read())
                    {
                        besatResult bre = new besatResult();

                        string buf = rd["nbreP"].ToString();
                        try
                        {
                            bre.nbreP = int.Parse(buf);
                            // For default rows nbreR is set equal to nbreP, and nbreR is not read
                            // from the row; if nbreP fails to parse, both keep their default
                            // values.
                            bre.nbreR = bre.nbreP;
                        }
                        catch { }
                        buf = rd["idMEI"].ToString();
                        try
                        {
                            bre.idME = int.Parse(buf);
                        }
                        catch { }
                        bool add = false;
                        if (ids != null && ids.Count > 0)
                        {
                            for (int i = 0; i < ids.Count; i++)
                            {
                                if (ids[i] == bre.idME)
                                {
                                    add = true;
                                    break;
                                }
                            }
                        }
                        else
                            add = true;
                        if (add)
                        {
                            // A default row is added only when no earlier result has the same
                            // idME. With ids {4, 5}, a row (idSEI 7, idMEI 4, nbreP 10, nbreR 3)
                            // and default rows for idMEI 4 and 5, the result is the computer's own
                            // row for 4 plus a default for 5 with both counts equal to its nbreP.
                            if (br.Count > 0)
                            {
                                for (int i = 0; i < br.Count; i++)
                                {
                                    if (br[i].idME == bre.idME)
                                    {
                                        add = false;
                                        break;
                                    }
                                }
                            }
                            if (add)
                                br.Add(bre);
                        }
                    }
                    rd.Close();
                    rd.Dispose();
                }
            }
            catch (Exception sqlException)
            {
                error = sqlException.Message;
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
            return br;
        }
        /// <summary>
        /// Finds the computers at a schedule level: returns the counterID of the first row read and
        /// writes its PCName into name, and adds the number of matching rows to nbre. Returns 0
        /// when ok is not 1, when no computer matches or when the first counterID cannot be parsed.
        /// </summary>
        public int chercheDiffuseurForCurrentScheduleLevelCE(int scheduleLevel, ref string name,ref int nbre)
        {
            SqlCeConnection myConnection = null;
            if (ok != 1)
                return 0;
            int id = 0;
            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The level is compared as a quoted string, so the int is converted to text
                    // before the comparison.
                    string sqlString = "SELECT * FROM Computers WHERE ((Computers.Level)='" + scheduleLevel + "');";
                    SqlCeCommand cmd = new SqlCeCommand(sqlString);
                    cmd.Connection = myConnection;
                    SqlCeDataReader rd = cmd.ExecuteReader();
                    bool bfirst = true;
                    // The query has no ORDER BY, so which computer counts as first depends on the
                    // order the engine returns rows.
                    while (rd.Read())
                    {
                        // Only the first row supplies id and name; later rows only increase the
                        // count.
                        if (bfirst)
                        {
                            bfirst = false;
                            try
                            {
                                id = myIntParse(rd["counterID"].ToString());
                            }
                            catch (Exception ex)
                            {
                                error = "chercheDiffuseurForCurrentScheduleLevelCE: error in Parse " + ex.Message;
                            }
                            name = rd["PCName"].ToString();
                        }
                        // nbre is incremented rather than assigned, so the caller must pass 0 to
                        // get the plain count; passing 2 with three matching computers gives 5.
                        nbre = nbre + 1;
                    }

                    rd.Close();
                    rd.Dispose();
                }
            }
            catch (Exception sqlException)
            {
                error = "chercheDiffuseurForCurrentScheduleLevelCE " + sqlException.Message;
            }
            finally
            {
                if (myConnection != null && myConnection.State == System.Data.ConnectionState.Open)
                    myConnection.Close();
            }
            return id;
        }

        /// <summary>
        /// Loads the option row for a company into a new TELREVEXOptionsEVW: braralinLocalDir plus
        /// the pairs bufSX1..bufSXn and bufVX1..bufVXn, where n is optionsNumber. When a row is
        /// found it sets ok to 1, which enables the other methods of this class.
        /// </summary>
        public TELREVEXOptionsEVW chargeOptionsCE(int company_ID)
        {
            TELREVEXOptionsEVW tvto = new TELREVEXOptionsEVW();
            // error is reset at the start and this method skips the ok gate, since it is the one
            // that can set ok.
            error = null;
            SqlCeConnection myConnection = null;
            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string sqlString = "SELECT * FROM mainOptions WHERE ((mainOptions.company_ID)=" + company_ID + ");";
                    SqlCeCommand cmd = new SqlCeCommand(sqlString);
                    cmd.Connection = myConnection;
                    // CommandBehavior.CloseConnection makes closing the reader close the
                    // connection as well; the State check in finally then finds it closed and only
                    // Dispose runs.
                    SqlCeDataReader rd = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    int count2 = rd.FieldCount;
                    // Only the first row for the company is used. With no row, the object keeps
                    // its constructor defaults and ok is left at its previous value.
                    if (rd.Read())
                    {
                        // A DBNull column reads as DBNull.Value, whose ToString is an empty
                        // string, so a null directory comes back as "".
                        if (rd["braralinLocalDir"] != null)
                            tvto.braralinLocalDir = rd["braralinLocalDir"].ToString();
                        else tvto.braralinLocalDir = null;

                        int i = 0;
                        // Column names are built from the loop index plus one: with optionsNumber
                        // 3 the loop reads bufSX1, bufVX1, bufSX2, bufVX2, bufSX3, bufVX3, and
                        // each name must exist in mainOptions or the indexer throws.
                        for (i = 0; i < tvto.optionsNumber; i++)
                        {
                            string f = "bufSX" + (i + 1);
                            if (rd[f] != null)
                                tvto.bufSX[i] = rd[f].ToString();
                            else tvto.bufSX[i] = null;
                            f = "bufVX" + (i + 1);
                            if (rd[f] != null)
                            {
                                string buf = rd[f].ToString();
                                // bufVX values pass through myIntParse on their string form; bufSX
                                // and bufVX must have at least optionsNumber slots for these
                                // assignments.
                                tvto.bufVX[i] = myIntParse(buf);
                            }
                            else
                                tvto.bufVX[i] = 0;
                        }
                        // ok is set only after all options are read, so an exception in the loop
                        // leaves ok unchanged and error set.
                        ok = 1;
                    }
                    rd.Close();
                    rd.Dispose();
                }
            }
            catch (Exception sqlException)
            {
                error = sqlException.Message;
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
            return tvto;
        }

        /// <summary>
        /// Writes braralinLocalDir and every bufSX/bufVX pair of the options object back to the
        /// mainOptions row of the company, as a single UPDATE. It does not check ok and returns
        /// nothing; failures are left in error.
        /// </summary>
        public void sauveOptionsCE(TELREVEXOptionsEVW tvto,int company_ID)
        {
            error = null;
            SqlCeConnection myConnection = null;
            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string sqlString = "UPDATE mainOptions SET ";
                    // The first placeholder is braralinLocalDir, followed by one placeholder per
                    // bufSX. The bufVX values are written into the SQL text instead.
                    sqlString += "braralinLocalDir=?,";
                    int i = 0;
                    for (i = 0; i < tvto.optionsNumber; i++)
                    {
                        // Each iteration adds a placeholder for bufSX and a quoted literal for
                        // bufVX. With optionsNumber 2 the text becomes: UPDATE mainOptions SET
                        // braralinLocalDir=?, mainOptions.[bufSX1]=?, mainOptions.[bufVX1]='5',
                        // mainOptions.[bufSX2]=?, mainOptions.[bufVX2]='8' WHERE
                        // ((mainOptions.company_ID)=1);
                        sqlString += " mainOptions.[bufSX" + (i + 1) + "]=?,";
                        sqlString += " mainOptions.[bufVX" + (i + 1) + "]='" + tvto.bufVX[i];
                        // The closing quote is followed by a comma between pairs, and by the WHERE
                        // clause only after the last pair, so the WHERE text is added by the final
                        // iteration of this loop.
                        if (i != (tvto.optionsNumber - 1))
                            sqlString += "',";
                        else sqlString += "' WHERE ((mainOptions.company_ID)=" + company_ID + ");";
                    }
                    SqlCeCommand cmd = new SqlCeCommand(sqlString);

                    // Parameters are added in placeholder order: braralinLocalDir first, then
                    // bufSX1 to bufSXn, matching the ? sequence built above.
                    cmd.Parameters.Add("@braralinLocalDir", System.Data.SqlDbType.NVarChar, 255).Value = tvto.braralinLocalDir;
                    for (i = 0; i < tvto.optionsNumber; i++)
                    {
                        string f = "@bufSX" + (i + 1);
                        // A null bufSX is saved as an empty string; every bufSX parameter is
                        // declared with a size of 255.
                        if (tvto.bufSX[i] == null)
                            cmd.Parameters.Add(f, System.Data.SqlDbType.NVarChar, 255).Value = "";
                        else cmd.Parameters.Add(f, System.Data.SqlDbType.NVarChar, 255).Value = tvto.bufSX[i];
                    }
                    cmd.Connection = myConnection;
                    int Result = cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
            }
            catch (Exception sqlException)
            {
                error = sqlException.Message;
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
        }

        /// <summary>
        /// Reports whether a table with the given name appears in the connection's schema. The
        /// caller supplies the connection and keeps ownership: this method neither opens nor closes
        /// it.
        /// </summary>
        public bool DoesTableExistCE(ref SqlCeConnection myConnection, string tblName)
        {
            bool ret = false;
            // The third restriction filters the Tables collection by table name; the first two,
            // left null, place no filter on the other restriction columns.
            string[] restrict = new string[] { null, null, tblName };
            DataTable tablesSchemaTable = myConnection.GetSchema("Tables", restrict);
            // Any returned row counts as the table existing, so a result with several rows also
            // gives true.
            if (tablesSchemaTable.Rows.Count == 0)
            {
                ret = false;
            }
            else
            {
                ret = true;
            }
            // The schema table is disposed before returning; only the bool leaves the method.
            tablesSchemaTable.Dispose();
            return ret;
        }

    }
}
