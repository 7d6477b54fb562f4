/*
 * Reads and writes Customers, MediasI, Besat and BesatLogs rows through one partial class, and
 * splits a key string into named fields after a checksum test. Each public data method first hands
 * the call to a CE or SQL variant when typeDB is 1 or 2, and otherwise runs its own OLE DB path.
 * That path returns an empty or default result unless ok is 1. Each OLE DB path opens its own
 * connection from myConnectionString, builds the query text, and catches exceptions into the
 * shared error field instead of throwing, so callers must check error to tell a failure from an
 * empty result. extraitMatru, calculeHash and myIntParse use no connection.
 */
using System.Data.OleDb;
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlServerCe;


namespace everyWhereDatabase
{
    public partial class BraraLinEveryWhereDatabase
    {

        // customer ////////////////////////////////////////////////////////////////////////////////
        public List<BraraLinResponseCustomerEVW> getCustomerList(int status)
        {
            // Dispatch on typeDB: 1 and 2 pass the whole call to their variants, and the code
            // below runs only for any other value. The same three-way split opens every data
            // method in this class.
            if (typeDB == 1) return getCustomerListCE(status);
            if (typeDB == 2) return getCustomerListSQL(status);
            // The list is created before the ok check, so this path never returns null. It comes
            // back empty when ok is not 1, and after a failure it holds the rows read before the
            // exception.
            List<BraraLinResponseCustomerEVW> ls = new List<BraraLinResponseCustomerEVW>();
            // if I have the right
            OleDbConnection myConnection = null;
            if (ok != 1) return ls;
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string query = "";
                    // Status 0 means no filter and sorts by LastName. Any other value keeps only
                    // rows with that Status and sorts by FirstName, so the two cases come back in
                    // different orders. Example: status 3 gives WHERE (Customers.Status=3) ORDER
                    // BY Customers.FirstName.
                    if (status == 0)
                    {
                        query = "SELECT * FROM Customers ORDER BY Customers.LastName;";
                    }
                    else
                    {
                        query = "SELECT * FROM Customers WHERE (Customers.Status=" + status.ToString() + ") ORDER BY Customers.FirstName;";
                    }
                    var myCommand = new OleDbCommand(query);
                    myCommand.Connection = myConnection;
                    // CloseConnection makes closing the reader close the connection as well. The
                    // finally block still checks State before calling Close, so a connection the
                    // reader already closed is only disposed.
                    var myReader = myCommand.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (myReader.Read())
                    {
                        // Columns are read by position, so this mapping holds only while SELECT *
                        // returns the Customers columns in this exact order, from counter at 0 to
                        // kodiLanguage at 23. A NULL column leaves its field at the value the new
                        // object starts with.
                        BraraLinResponseCustomerEVW lp = new BraraLinResponseCustomerEVW();
                        if (!myReader.IsDBNull(0)) lp.counter = myReader.GetInt32(0);
                        if (!myReader.IsDBNull(1)) lp.Title = myReader.GetInt32(1);
                        if (!myReader.IsDBNull(2)) lp.FirstName = myReader.GetString(2);
                        if (!myReader.IsDBNull(3)) lp.LastName = myReader.GetString(3);
                        if (!myReader.IsDBNull(4)) lp.Address1 = myReader.GetString(4);
                        if (!myReader.IsDBNull(5)) lp.Address2 = myReader.GetString(5);
                        if (!myReader.IsDBNull(6)) lp.Town = myReader.GetString(6);
                        if (!myReader.IsDBNull(7)) lp.Zip = myReader.GetString(7);
                        if (!myReader.IsDBNull(8)) lp.State = myReader.GetString(8);
                        if (!myReader.IsDBNull(9)) lp.Country = myReader.GetInt32(9);
                        if (!myReader.IsDBNull(10)) lp.Language = myReader.GetInt32(10);
                        if (!myReader.IsDBNull(11)) lp.Location = myReader.GetInt32(11);
                        if (!myReader.IsDBNull(12)) lp.Tariff = myReader.GetInt32(12);
                        if (!myReader.IsDBNull(13)) lp.Status = myReader.GetInt32(13);
                        if (!myReader.IsDBNull(14)) lp.PIN = myReader.GetString(14);
                        if (!myReader.IsDBNull(15)) lp.RightStart = myReader.GetDateTime(15);
                        if (!myReader.IsDBNull(16)) lp.RightEnd = myReader.GetDateTime(16);
                        if (!myReader.IsDBNull(17)) lp.LocationName = myReader.GetString(17);
                        if (!myReader.IsDBNull(18)) lp.TariffName = myReader.GetString(18);
                        if (!myReader.IsDBNull(19)) lp.customerGroup = myReader.GetInt32(19);
                        if (!myReader.IsDBNull(20)) lp.customerGroupName = myReader.GetString(20);
                        if (!myReader.IsDBNull(21)) lp.company = myReader.GetInt32(21);
                        if (!myReader.IsDBNull(22)) lp.companyName = myReader.GetString(22);
                        if (!myReader.IsDBNull(23)) lp.kodiLanguage = myReader.GetInt32(23);
                        ls.Add(lp);
                    }
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception e)
            {
                // error is overwritten, not appended, so only the latest message survives. Nothing
                // is rethrown, and the caller gets the partial list.
                error=e.Message;
            }
            finally
            {
                // Runs on success and failure alike. Close is called only while the connection is
                // still Open, and Dispose is always called once the connection object exists.
                if (myConnection != null)
                {
                    if (myConnection.State == System.Data.ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            return ls;
        }

        // MediasI ///////////////////////////////////////////////////////////////////////////////////
        public bool saveMediasI(BraraLinResponseMediasIEVW computer)
        {
            // Same typeDB dispatch as getCustomerList. The CE and SQL variants return their own
            // result directly.
            if (typeDB == 1) return saveMediasICE(computer);
            if (typeDB == 2) return saveMediasISQL(computer);
            // ret becomes true only after ExecuteNonQuery returns. The affected-row count is not
            // read, so a compteur that matches no row still yields true.
            bool ret = false;
            if (ok != 1) return ret;
            OleDbConnection myConnection = null;
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // Placeholder order in this text is Title, filename, then param1 to param4,
                    // and it must match the order of the Parameters.Add calls below. idTELREVEX, the
                    // dates, maxCount and compteur are written into the text and take no position.
                    string query = "UPDATE MediasI SET [idTELREVEX]=" + computer.idTELREVEX.ToString()
                    +",[Title]=?,[filename]=?";
                    // startD and endD are nullable. A null date leaves its column out of the SET
                    // list, so the stored value is kept. A set date is written into the text as a
                    // #yyyy-MM-dd HH:mm:ss# literal, with seconds included.
                    if (computer.startD != null)
                    {
                        DateTime startDD = (DateTime)computer.startD;
                        string dd = startDD.ToString("yyyy-MM-dd HH:mm:ss");
                        query += ",[startD]=#" + dd + "#";
                    }
                    if (computer.endD != null)
                    {
                        DateTime endDD = (DateTime)computer.endD;
                        string dd = endDD.ToString("yyyy-MM-dd HH:mm:ss");
                        query += ",[endD]=#" + dd + "#";
                    }
                    // maxCount goes into the text as a quoted literal, while param1 to param4 are
                    // the last four placeholders, after Title and filename.
                    query += ",[maxCount]='" + computer.maxCount.ToString() + "'"
                            + ",[param1]=?,[param2]=?,[param3]=?,[param4]=?";
                    // compteur selects the single row to update and is written straight into the
                    // WHERE clause.
                    query += " WHERE (([compteur])=" + computer.compteur.ToString() + ");";
                    var myCommand = new OleDbCommand(query);
                    // Each string is bound in placeholder order. A null or empty value is sent as
                    // an empty string with size 255. Otherwise the size is (length + 1) * 2, so a
                    // 10-character Title gets size 22. The same rule repeats for filename and
                    // param1 to param4.
                    if (computer.Title == null || computer.Title == "")
                    {
                        myCommand.Parameters.Add("@Title", OleDbType.Char, 255).Value = "";
                    }
                    else
                    {
                        int l = computer.Title.Length;
                        l = l + 1;
                        myCommand.Parameters.Add("@Title", OleDbType.Char, l * 2).Value = computer.Title;
                    }
                    if (computer.filename == null || computer.filename == "")
                    {
                        myCommand.Parameters.Add("@filename", OleDbType.Char, 255).Value = "";
                    }
                    else
                    {
                        int l = computer.filename.Length;
                        l = l + 1;
                        myCommand.Parameters.Add("@filename", OleDbType.Char, l * 2).Value = computer.filename;
                    }
                    if (computer.param1 == null || computer.param1 == "")
                    {
                        myCommand.Parameters.Add("@param1", OleDbType.Char, 255).Value = "";
                    }
                    else
                    {
                        int l = computer.param1.Length;
                        l = l + 1;
                        myCommand.Parameters.Add("@param1", OleDbType.Char, l * 2).Value = computer.param1;
                    }
                    if (computer.param2 == null || computer.param2 == "")
                    {
                        myCommand.Parameters.Add("@param2", OleDbType.Char, 255).Value = "";
                    }
                    else
                    {
                        int l = computer.param2.Length;
                        l = l + 1;
                        myCommand.Parameters.Add("@param2", OleDbType.Char, l * 2).Value = computer.param2;
                    }
                    if (computer.param3 == null || computer.param3 == "")
                    {
                        myCommand.Parameters.Add("@param3", OleDbType.Char, 255).Value = "";
                    }
                    else
                    {
                        int l = computer.param3.Length;
                        l = l + 1;
                        myCommand.Parameters.Add("@param3", OleDbType.Char, l * 2).Value = computer.param3;
                    }
                    if (computer.param4 == null || computer.param4 == "")
                    {
                        myCommand.Parameters.Add("@param4", OleDbType.Char, 255).Value = "";
                    }
                    else
                    {
                        int l = computer.param4.Length;
                        l = l + 1;
                        myCommand.Parameters.Add("@param4", OleDbType.Char, l * 2).Value = computer.param4;
                    }
                    // The connection is attached only after all six parameters are added. The
                    // command is disposed here, but the connection is left to the finally block.
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                    ret=true;
                }
            }
            catch (Exception e)
            {
                // On failure error is overwritten and ret stays false, whether the open, the
                // execute or a parameter step threw.
                error=e.Message;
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
            return ret;

        }
        public int insertMediasI(BraraLinResponseMediasIEVW computer)
        {
            // Same typeDB dispatch. The CE and SQL variants supply their own new id.
            if (typeDB == 1) return insertMediasICE(computer);
            if (typeDB == 2) return insertMediasISQL(computer);
            // Returns the identity of the inserted row. It stays 0 when ok is not 1 or when any
            // step throws, so 0 doubles as the failure signal.
            int ret = 0;
            // if I have the right
            if (ok != 1) return 0;
            OleDbConnection myConnection = null;
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The column list and the VALUES list must stay aligned. The optional startD
                    // and endD are appended after param4 in both lists, in the same order and
                    // under the same null tests.
                    string query = "INSERT INTO MediasI([idTELREVEX],[Title],[filename],[maxCount],[param1],[param2],[param3],[param4]";
                    if (computer.startD != null)
                        query += ",[startD]";
                    if (computer.endD != null)
                        query += ",[endD]";
                    query += ") VALUES (";
                    // idTELREVEX and maxCount are written as quoted literals. The six ?
                    // placeholders take Title and filename before maxCount, then param1 to param4
                    // after it, matching the Parameters.Add sequence below.
                    query += "'"+computer.idTELREVEX+"',";
                    query += "?,";
                    query += "?,";
                    query += "'"+computer.maxCount+"',";
                    query += "?,";
                    query += "?,";
                    query += "?,";
                    query += "?";
                    if (computer.startD != null)
                    {
                        DateTime startDD = (DateTime)computer.startD;
                        // Unlike saveMediasI, this format has no seconds, so an inserted date is
                        // stored to the minute. A value at 14:07:59 is written as 14:07.
                        string dd = startDD.ToString("yyyy-MM-dd HH:mm");
                        query += ",#" + dd + "#";
                    }
                    if (computer.endD != null)
                    {
                        DateTime endDD = (DateTime)computer.endD;
                        string dd = endDD.ToString("yyyy-MM-dd HH:mm");
                        query += ",#" + dd + "#";
                    }
                    query += ");";
                    var myCommand = new OleDbCommand(query);
                    // Same sizing rule as saveMediasI. Empty or null gives "" with size 255, and
                    // otherwise the size is (length + 1) * 2.
                    if (computer.Title == null || computer.Title == "")
                    {
                        myCommand.Parameters.Add("@Title", OleDbType.Char, 255).Value = "";
                    }
                    else
                    {
                        int l =computer.Title.Length;
                        l = l + 1;
                        myCommand.Parameters.Add("@Title", OleDbType.Char, l * 2).Value = computer.Title;
                    }
                    if (computer.filename == null || computer.filename == "")
                    {
                        myCommand.Parameters.Add("@filename", OleDbType.Char, 255).Value = "";
                    }
                    else
                    {
                        int l = computer.filename.Length;
                        l = l + 1;
                        myCommand.Parameters.Add("@filename", OleDbType.Char, l * 2).Value = computer.filename;
                    }
                    if (computer.param1 == null || computer.param1 == "")
                    {
                        myCommand.Parameters.Add("@param1", OleDbType.Char, 255).Value = "";
                    }
                    else
                    {
                        int l = computer.param1.Length;
                        l = l + 1;
                        myCommand.Parameters.Add("@param1", OleDbType.Char, l * 2).Value = computer.param1;
                    }
                    if (computer.param2 == null || computer.param2 == "")
                    {
                        myCommand.Parameters.Add("@param2", OleDbType.Char, 255).Value = "";
                    }
                    else
                    {
                        int l = computer.param2.Length;
                        l = l + 1;
                        myCommand.Parameters.Add("@param2", OleDbType.Char, l * 2).Value = computer.param2;
                    }
                    if (computer.param3 == null || computer.param3 == "")
                    {
                        myCommand.Parameters.Add("@param3", OleDbType.Char, 255).Value = "";
                    }
                    else
                    {
                        int l = computer.param3.Length;
                        l = l + 1;
                        myCommand.Parameters.Add("@param3", OleDbType.Char, l * 2).Value = computer.param3;
                    }
                    if (computer.param4 == null || computer.param4 == "")
                    {
                        myCommand.Parameters.Add("@param4", OleDbType.Char, 255).Value = "";
                    }
                    else
                    {
                        int l = computer.param4.Length;
                        l = l + 1;
                        myCommand.Parameters.Add("@param4", OleDbType.Char, l * 2).Value = computer.param4;
                    }
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    // @@Identity is read on the same open connection right after the insert, which
                    // is what ties the returned value to this insert. Reusing myCommand keeps that
                    // connection. Its six parameters stay attached, but the new text has no
                    // placeholders.
                    query = "Select @@Identity";
                    myCommand.CommandText = query;
                    // The scalar is cast directly to int. If the cast throws, the assignment never
                    // happens, the catch records error, and ret stays 0.
                    ret = (int)myCommand.ExecuteScalar();
                    myCommand.Dispose();
                }
            }
            catch (Exception e)
            {
                // error is overwritten here as well. The caller sees only the 0 return and the
                // message.
                error=e.Message;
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
            return ret;

        }
        public List<BraraLinResponseMediasIEVW> getMediasIList(int status)
        {
            // Same typeDB dispatch. Only the CE and SQL variants receive the status argument.
            if (typeDB == 1) return getMediasIListCE(status);
            if (typeDB == 2) return getMediasIListSQL(status);
            List<BraraLinResponseMediasIEVW> ls = new List<BraraLinResponseMediasIEVW>();
            // if I have the right
            OleDbConnection myConnection = null;
            if (ok != 1) return ls;
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // No filter is applied, so status has no effect on this path and every MediasI
                    // row comes back sorted by Title.
                    string query = "SELECT * FROM MediasI ORDER BY MediasI.Title;";
                    var myCommand = new OleDbCommand(query);
                    myCommand.Connection = myConnection;
                    // CloseConnection ties the connection's lifetime to the reader, and the
                    // finally block then only disposes the connection.
                    var myReader = myCommand.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (myReader.Read())
                    {
                        BraraLinResponseMediasIEVW lp = new BraraLinResponseMediasIEVW();
                        // Positional reads depend on the MediasI column order: compteur, idTELREVEX,
                        // Title, filename, startD, endD, maxCount, param1 to param4.
                        if (!myReader.IsDBNull(0)) lp.compteur = myReader.GetInt32(0);
                        if (!myReader.IsDBNull(1)) lp.idTELREVEX = myReader.GetInt32(1);
                        if (!myReader.IsDBNull(2)) lp.Title = myReader.GetString(2);
                        if (!myReader.IsDBNull(3)) lp.filename = myReader.GetString(3);
                        if (!myReader.IsDBNull(4)) lp.startD = myReader.GetDateTime(4);
                        if (!myReader.IsDBNull(5)) lp.endD = myReader.GetDateTime(5);
                        if (!myReader.IsDBNull(6)) lp.maxCount = myReader.GetInt32(6);
                        if (!myReader.IsDBNull(7)) lp.param1 = myReader.GetString(7);
                        if (!myReader.IsDBNull(8)) lp.param2 = myReader.GetString(8);
                        if (!myReader.IsDBNull(9)) lp.param3 = myReader.GetString(9);
                        if (!myReader.IsDBNull(10)) lp.param4 = myReader.GetString(10);
                        ls.Add(lp);
                    }
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception e)
            {
                // On failure error is replaced and the rows read so far are returned.
                error=e.Message;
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
            return ls;
        }

        // BesatLogs /////////////////////////////////////////////////////////////////////////////////
        public List<BraraLinResponseSubMediasIEVW> chercheBesatLogs(int idME, int idSEI)
        {
            // Same typeDB dispatch on both ids.
            if (typeDB == 1) return chercheBesatLogsCE(idME, idSEI);
            if (typeDB == 2) return chercheBesatLogsSQL(idME, idSEI);
            OleDbConnection myConnection = null;
            // Unlike the list readers above, this returns null rather than an empty list when ok
            // is not 1, so callers must handle both a null and an empty result.
            if (ok != 1) return null;
            List<BraraLinResponseSubMediasIEVW> rls = new List<BraraLinResponseSubMediasIEVW>();
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string query = "";
                    // Both ids 0 reads every row. idSEI 0 alone filters by idMEI only. Any
                    // non-zero idSEI requires both to match, so idME 0 with idSEI 5 matches only
                    // rows whose idMEI is 0. Example: idME 7, idSEI 0 gives WHERE
                    // ((BesatLogs.idMEI)=7).
                    if (idME == 0 && idSEI == 0)
                    {
                        query = "SELECT * FROM BesatLogs;";
                    }
                    else
                    {
                        if (idSEI == 0)
                        {
                            query = "SELECT * FROM BesatLogs WHERE ((BesatLogs.idMEI)=" + idME.ToString() + ");";
                        }
                        else
                        {
                            query = "SELECT * FROM BesatLogs WHERE (((BesatLogs.idMEI)=" + idME.ToString() + ") AND ((BesatLogs.idSEI)=" + idSEI.ToString() + "));";
                        }
                    }
                    var myCommand = new OleDbCommand(query);
                    myCommand.Connection = myConnection;
                    var myReader = myCommand.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (myReader.Read())
                    {
                        BraraLinResponseSubMediasIEVW rl = new BraraLinResponseSubMediasIEVW();
                        // The reads are positional. metBesatLogs writes idMEI, idSEI, dateDiff and
                        // mode, so these positions follow the table's column order, not the field
                        // names they are stored into.
                        if (!myReader.IsDBNull(0)) rl.compteur = myReader.GetInt32(0);
                        if (!myReader.IsDBNull(1)) rl.idMediasI = myReader.GetInt32(1);
                        if (!myReader.IsDBNull(2)) rl.idComputer = myReader.GetInt32(2);
                        if (!myReader.IsDBNull(3)) rl.startD = myReader.GetDateTime(3);
                        if (!myReader.IsDBNull(4)) rl.maxCount = myReader.GetInt32(4);
                        rls.Add(rl);
                    }
                    myReader.Close();
                    myReader.Dispose();
                }
                // rls is returned from inside the try. The finally block still runs before the
                // caller receives it.
                return rls;
            }
            catch (Exception e)
            {
                // Appends to error rather than replacing it, so earlier messages stay in front of
                // this one. The partial list is still returned.
                error=error+e.Message;
                return rls;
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
        public void metBesatLogs(int idME, int idSEI, DateTime dt,int mode)
        {
            // Same typeDB dispatch. The variants are called as statements because nothing is
            // returned.
            if (typeDB == 1) { metBesatLogsCE(idME, idSEI, dt, mode); return; }
            if (typeDB == 2) { metBesatLogsSQL(idME, idSEI, dt, mode); return; }
            OleDbConnection myConnection = null;
            if (ok != 1) return;
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // One row is added per call, with no check for an existing row. Each value is
                    // written into the text, with the ints quoted and the date as #yyyy-MM-dd
                    // HH:mm#, so seconds are dropped. Example: idME 4, idSEI 2, mode 1 gives
                    // VALUES ('4','2',#...#,'1').
                    string query = "INSERT INTO BesatLogs([idMEI],[idSEI],[dateDiff],[mode]) VALUES (";
                    query += "'" + idME.ToString() + "',";
                    query += "'" + idSEI.ToString() + "',";
                    string dd = dt.ToString("yyyy-MM-dd HH:mm");
                    query += "#" + dd + "#,";
                    query += "'" + mode.ToString() + "');";
                    var myCommand = new OleDbCommand(query);
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
                return;
            }
            catch (Exception e)
            {
                // Appends the message to error, as chercheBesatLogs does, and returns without
                // signalling the failure.
                error=error+e.Message;
                return;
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
        /// <summary>
        /// Keeps at most one counts row per (idME, idSEI) pair up to date. It updates nbreP and
        /// nbreR when a row exists and inserts one otherwise. The mode argument is passed to the
        /// variants but not used on the OLE DB path.
        /// </summary>
        public void metBesatInfos(int mode, int idME, int nbreP, int idSEI,int nbreR)
        {
            if (typeDB == 1) { metBesatInfosCE(mode, idME, nbreP,  idSEI,  nbreR);return;}
            if (typeDB == 2) { metBesatInfosSQL(mode, idME, nbreP,  idSEI,  nbreR);return;}
            OleDbConnection myConnection = null;
            if (ok != 1) return;
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string query = "";
                    // Only the first row that matches the pair is examined. Any further rows with
                    // the same pair keep their old counts.
                    query = "SELECT * FROM Besat WHERE (((Besat.idMEI)=" + idME.ToString() + ") AND ((Besat.idSEI)=" + idSEI.ToString() + "));";
                    var myCommand = new OleDbCommand(query);
                    myCommand.Connection = myConnection;
                    // No CloseConnection here, because the same open connection is needed
                    // afterwards for the UPDATE or INSERT.
                    var myReader = myCommand.ExecuteReader();
                    if (myReader.Read())
                    {
                        int compteur = 0;
                        // Column 0 is taken as the row key. It stays 0 when that column is NULL.
                        if (!myReader.IsDBNull(0)) compteur = myReader.GetInt32(0);
                        // The reader is closed before myCommand2 runs, so the connection is free
                        // for the second command.
                        myReader.Close();
                        // A zero key records a message in error and writes nothing, so no second
                        // row is inserted for that pair.
                        if (compteur != 0)
                        {
                            // Only nbreP and nbreR change. Both are sent as quoted text and
                            // located by the compteur key.
                            query = "UPDATE Besat SET Besat.[nbreP]='" + nbreP.ToString() + "', Besat.[nbreR]='" + nbreR.ToString() + "' WHERE ((Besat.compteur)=" + compteur.ToString() + ");";
                            var myCommand2 = new OleDbCommand(query);
                            myCommand2.Connection = myConnection;
                            myCommand2.ExecuteNonQuery();
                            myCommand2.Dispose();
                        }
                        else
                        {
                            error = "metBesatInfos: cannot find compteur!";
                        }
                    }
                    else
                    {
                        // No row exists for the pair. After the reader is closed, a new row is
                        // inserted with both ids and both counts.
                        myReader.Close();
                        query = "INSERT INTO Besat([idMEI],[idSEI],[nbreP],[nbreR]) VALUES (";
                        query += "'" + idME.ToString() + "',";
                        query += "'" + idSEI.ToString() + "',";
                        query += "'" + nbreP.ToString() + "',";
                        query += "'" + nbreR.ToString() + "');";
                        var myCommand2 = new OleDbCommand(query);
                        myCommand2.Connection = myConnection;
                        myCommand2.ExecuteNonQuery();
                        myCommand2.Dispose();

                    }
                }
                return;
            }
            catch (Exception e)
            {
                // On failure error is replaced and the method returns quietly, so a lost write
                // shows up only in error.
                error=e.Message;
                return;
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
        /// <summary>
        /// Loads the counts for one (idME, idSEI) pair into the ref arguments. It returns true when
        /// a row exists, even if neither count parses, and false otherwise, leaving the ref values
        /// untouched.
        /// </summary>
        public bool chercheBesatInfos(int mode, int idME, ref int nbreP, int idSEI, ref int nbreR)
        {
            if (typeDB == 1) return chercheBesatInfosCE(mode, idME, ref nbreP,  idSEI,  ref nbreR);
            if (typeDB == 2) return chercheBesatInfosSQL(mode, idME, ref nbreP, idSEI, ref nbreR);
            OleDbConnection myConnection = null;
            if (ok != 1) return false;
            bool ret=false;
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string query = "";
                    // Only the first matching row is read, as in metBesatInfos.
                    query = "SELECT * FROM Besat WHERE (((Besat.idMEI)=" + idME.ToString() + ") AND ((Besat.idSEI)=" + idSEI.ToString() + "));";
                    var myCommand = new OleDbCommand(query);
                    myCommand.Connection = myConnection;
                    var myReader = myCommand.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    if (myReader.Read())
                    {
                        ret=true;
                        // The columns are read by name and parsed from text. A NULL gives "", and
                        // Parse then throws into the empty catch, leaving the caller's value for
                        // that count unchanged.
                        string sp = myReader["nbreP"].ToString();
                        try { nbreP = int.Parse(sp); }catch { }
                        string sr = myReader["nbreR"].ToString();
                        try { nbreR = int.Parse(sr); }catch { }
                    }
                    myReader.Close();
                    myReader.Dispose();
                }
                // The result is returned from inside the try. The finally block closes and
                // disposes the connection afterwards.
                return ret;
            }
            catch (Exception e)
            {
                // error is replaced on failure. ret keeps whatever it reached, so a failure after
                // Read can still return true.
                error=e.Message;
                return ret;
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
        /// <summary>
        /// Collects counts for every idMEI under idSEI, then adds idSEI 0 rows as defaults for any
        /// idMEI not yet covered. When ids is non-empty it is a whitelist of idMEI values. Returns
        /// null when ok is not 1.
        /// </summary>
        public List<besatResult> chercheBesatInfosFull(int idSEI,List<int> ids)
        {
            if (typeDB == 1) return chercheBesatInfosFullCE(idSEI, ids);
            if (typeDB == 2) return chercheBesatInfosFullSQL(idSEI, ids);
            OleDbConnection myConnection = null;
            if (ok != 1) return null;
            List<besatResult> bes=new List<besatResult>();
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string query = "";
                    // First pass: rows for this idSEI. A null or empty ids list accepts every row,
                    // and otherwise only rows whose idMEI appears in ids are kept.
                    query = "SELECT * FROM Besat WHERE ((Besat.idSEI)=" + idSEI.ToString() + ");";
                    var myCommand = new OleDbCommand(query);
                    myCommand.Connection = myConnection;
                    // No CloseConnection, because the second query below reuses this connection
                    // after the reader closes.
                    var myReader = myCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        besatResult b = new besatResult();

                        string sp = myReader["nbreP"].ToString();
                        // Each parse has its own catch, so one bad column leaves only that field
                        // at its initial value while the others are still set.
                        try { b.nbreP = int.Parse(sp); }catch { }
                        string sr = myReader["nbreR"].ToString();
                        try { b.nbreR = int.Parse(sr); }catch { }
                        string ism = myReader["idMEI"].ToString();
                        try { b.idME = int.Parse(ism); }catch { }
                        bool found = false;
                        if (ids != null && ids.Count > 0)
                        {
                            for (int i = 0; i < ids.Count; i++)
                            {
                                if (ids[i] == b.idME)
                                {
                                    found = true;
                                    break;
                                }
                            }
                        }
                        else found = true;
                        if (found)
                            bes.Add(b);
                    }
                    myReader.Close();
                    // Second pass: idSEI 0 rows act as defaults, and here nbreR is copied from
                    // nbreP. A default is added only when no earlier entry has the same idME.
                    // Example: with ids {5}, an idSEI 2 row for 5 suppresses the idSEI 0 row for
                    // 5. Without it, a default nbreP of 10 gives nbreP 10 and nbreR 10.
                    query = "SELECT * FROM Besat WHERE ((Besat.idSEI)=0);";
                    myCommand = new OleDbCommand(query);
                    myCommand.Connection = myConnection;
                    // This reader does use CloseConnection, since no further command follows it.
                    myReader = myCommand.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (myReader.Read())
                    {
                        besatResult b = new besatResult();

                        string sp = myReader["nbreP"].ToString();
                        // Both assignments share one try, so when nbreP fails to parse, nbreR is
                        // not set either.
                        try { b.nbreP = int.Parse(sp); b.nbreR = b.nbreP; } catch { }
                        string ism = myReader["idMEI"].ToString();
                        try { b.idME = int.Parse(ism); } catch { }
                        bool found = false;
                        if (ids != null && ids.Count > 0)
                        {
                            for (int i = 0; i < ids.Count; i++)
                            {
                                if (ids[i] == b.idME)
                                {
                                    found = true;
                                    break;
                                }
                            }
                        }
                        else found = true;
                        if (found)
                        {
                            // does it exist already...
                            if(bes.Count>0)
                            {
                                for(int i=0;i<bes.Count;i++)
                                {
                                    if(bes[i].idME==b.idME)
                                    {
                                        // found is reused as the add flag. Clearing it here marks
                                        // the default as covered. When idSEI is itself 0, both
                                        // passes read the same rows, and this check keeps each
                                        // idMEI only once.
                                        found=false;
                                        break;
                                    }
                                }
                            }
                            if(found) bes.Add(b);
                        }
                    }
                    myReader.Close();
                    myReader.Dispose();
                }
                return bes;
            }
            catch (Exception e)
            {
                error=e.Message;
                // On failure error is replaced and the partial list is returned, possibly holding
                // only first-pass entries.
                return bes;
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
        /// <summary>
        /// Finds the Computers rows at the given Level. It returns counterID of the first row and
        /// puts that row's PCName into name, and nbre is incremented once per matching row. The
        /// result is 0 when nothing matches or ok is not 1.
        /// </summary>
        public int chercheDiffuseurForCurrentScheduleLevel(int scheduleLevel, ref string name, ref int nbre)
        {
            if (typeDB == 1) return chercheDiffuseurForCurrentScheduleLevelCE(scheduleLevel, ref name, ref nbre);
            if (typeDB == 2) return chercheDiffuseurForCurrentScheduleLevelSQL(scheduleLevel, ref name, ref nbre);
            OleDbConnection myConnection = null;
            if (ok != 1) return 0;
            int id=0;
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string query = "SELECT * FROM Computers WHERE ((Computers.Level)=" + scheduleLevel.ToString() + ");";
                    var myCommand = new OleDbCommand(query);
                    myCommand.Connection = myConnection;
                    // There is no ORDER BY, so which row counts as first is left to the database.
                    var myReader = myCommand.ExecuteReader();
                    bool first=true;
                    while (myReader.Read())
                    {
                        if (first)
                        {
                            first=false;
                            // myIntParse already maps empty or non-numeric text to 0, so id can
                            // end up 0 even though a row was found. name is read from the same
                            // first row.
                            try{id=myIntParse(myReader["counterID"].ToString());}catch (Exception e){error = "chercheDiffuseurForCurrentScheduleLevel: error in Parse " + e.Message;}
                            name=myReader["PCName"].ToString();
                        }
                        // nbre is added to and never reset, so a caller must pass 0 to get a plain
                        // count. Passing 2 with three matches returns nbre 5.
                        nbre++;
                    }
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception e)
            {
                // Any failure sets error with the method name and returns id as far as it got.
                error = "chercheDiffuseurForCurrentScheduleLevel " + e.Message;
                return id;
            }
            finally
            {
                if (myConnection != null && myConnection.State == System.Data.ConnectionState.Open)
                {
                    myConnection.Close();
                }
            }
            return id;
        }
        /// <summary>
        /// Splits a key into seven comma-separated fields guarded by a trailing checksum. It
        /// returns true only when the checksum matches and all six field separators are found.
        /// Otherwise name may hold a short status text for the caller to show.
        /// </summary>
        public bool extraitMatru(string key, ref string name, ref string var1, ref string var2, ref string var3, ref string sv1, ref string sv2, ref string sv3)
        {
            // All outputs are cleared first, so no caller value survives a failed or partial
            // decode.
            bool ret=false;
            name="";
            var1="";
            var2="";
            var3="";
            sv1="";
            sv2="";
            sv3="";
            try
            {
                if (key != "")
                {
                    string decr = CryptorEngine.Decrypt(key, true);
                    if (decr != null && decr.Length > 0)
                    {
                        // The last comma separates the payload from its checksum, so the payload
                        // may contain commas. Example: "ab,c,338" gives payload "ab,c" and
                        // checksum 338, and calculeHash("ab,c") is 97+98+44+99 = 338, so it
                        // matches.
                        int iend = decr.LastIndexOf(',');
                        if (iend != -1)
                        {
                            // get hash
                            uint h = ushort.Parse(decr.Substring(iend + 1));
                            decr = decr.Substring(0, iend);
                            if (calculeHash(decr) == h)
                            { 
                                try 
                                { 
                                    // Fields are taken off left to right, and an empty field
                                    // between two adjacent commas leaves its output "". Everything
                                    // after the sixth comma goes to sv3, which may itself contain
                                    // commas. "n,a,b,c,d,e,f" gives name n through sv3 f. With
                                    // fewer than six commas, ret stays false and the fields
                                    // already found stay filled.
                                    int i = decr.IndexOf(',');
                                    if (i != -1)
                                    {
                                        if(i!=0) name = decr.Substring(0, i);
                                        decr=decr.Substring(i+1);
                                        i = decr.IndexOf(',');
                                        if (i != -1)
                                        {
                                            if(i!=0) var1 = decr.Substring(0, i);
                                            decr=decr.Substring(i+1);
                                            i = decr.IndexOf(',');
                                            if (i != -1)
                                            {
                                                if(i!=0) var2 = decr.Substring(0, i);
                                                decr=decr.Substring(i+1);
                                                i = decr.IndexOf(',');
                                                if (i != -1)
                                                {
                                                    if(i!=0) var3 = decr.Substring(0, i);
                                                    decr=decr.Substring(i+1);
                                                    i = decr.IndexOf(',');
                                                    if (i != -1)
                                                    {
                                                        if(i!=0) sv1 = decr.Substring(0, i);
                                                        decr=decr.Substring(i+1);
                                                        i = decr.IndexOf(',');
                                                        if (i != -1)
                                                        {
                                                            if(i!=0) sv2 = decr.Substring(0, i);
                                                            sv3 = decr.Substring(i+1);
                                                            ret=true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    } 
                                }
                                catch {}
                            }
                            else name="Bad Hash";
                        }
                        else name="no ',' !!!";
                    }
                    else name="decrypt problem";
                }
                else name="no datas";
            }
            catch (Exception e)
            {
                // Failures from the decrypt call, from Substring, or from a bad trailer all end
                // here. The outputs keep whatever was set before the throw.
                error = "Error extraitMatru:" + e.Message.ToString();
            }
            return ret;
        }
        /// <summary>
        /// Adds up the UTF-16 code units of name. Order does not matter, so "ab" and "ba" both give
        /// 97 + 98 = 195. Null or empty gives 0.
        /// </summary>
        public UInt32 calculeHash(string name)
        {
            // length
            if (name == null || name.Length==0) return 0;
            uint ret = 0;
            int s = name.Length;
            for (int i = 0; i < s; i++)
            {
                ret=ret + (uint)name[i];
            }
            return ret;
        }
        /// <summary>
        /// Returns 0 for null, for empty text and for anything int.Parse rejects, so a 0 result
        /// can't be told apart from a stored zero.
        /// </summary>
        public static int myIntParse(string source)
        {
            if (source == null || source == "") return 0;
            try{return(int.Parse(source));} catch {}
            return 0;
        }
    }
}
