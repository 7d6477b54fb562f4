/*
 * Stores and reads company options, per-user options, login journal rows and day schedules in a
 * local database over OLE DB. Each public method first switches on TELREVEX.typeDB: value 1 hands
 * the call to the CE-suffixed method, value 2 to the SQL-suffixed one, and any other value runs
 * the OLE DB code written here. Connect finds the company, writes a Journal row and hands its
 * identity back through BDDID, which sauveUserOptions later uses to stamp an exit time.
 * CreateOptions inserts a mainOptions row, fills it through sauveOptions and rereads it through
 * chargeOptions. chercheSemaine builds a per-day schedule list by calling trouveSchedule and
 * readAllSElementOfSchedule on one shared open connection. Every outer catch stores the exception
 * message in the error field instead of rethrowing it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlServerCe;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        /// <summary>
        /// Checks a company name and password against the Companies table and returns the matching
        /// companyID as a string, or "0" when no row matches or the lookup fails. On a match it
        /// also fills prot from column key1 and codeServer from column key, and for a non-empty
        /// user it logs the connection in Journal and returns that row's identity through BDDID.
        /// </summary>
        public string Connect(string myPassword, string myCompany, ref int BDDID, string user, ref string codeServer, ref int prot)
        {
            // Same dispatch as every method in this file: only values 1 and 2 of typeDB leave
            // early, so the OLE DB code below runs for any other value, including 0.
            switch (TELREVEX.typeDB)
            {
                case (1): return ConnectCE(myPassword, myCompany, ref BDDID, user,ref codeServer,ref prot); 
                case (2): return ConnectSQL(myPassword, myCompany, ref BDDID, user, ref codeServer, ref prot, false);
            }
            // The outputs are reset first so that a failed or unmatched login reports prot 0,
            // BDDID 0 and a return of "0", and so that a message left in error by an earlier call
            // does not survive this one.
            prot = 0;
            error = null;
            string retString = "0";
            BDDID = 0;
            OleDbConnection myConnection = null;
            // Masking with Int32.MaxValue clears the sign bit, so the start time is a non-negative
            // millisecond count; it is only used for the duration trace at the end.
            int before = Environment.TickCount & Int32.MaxValue;
            try
            {
                // myConnectionString is used here because this path writes to Journal; the
                // read-only methods below open myConnectionStringRead instead.
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // updateDatabaseDefinition runs on the opened connection before the Companies
                    // lookup, so whatever it does to that connection happens before any query of
                    // this method.
                    updateDatabaseDefinition(ref myConnection);
                    // OLE DB matches the ? placeholders by position, not by name, so the name
                    // parameter must be added before the password parameter; a null name or
                    // password is sent as an empty string.
                    OleDbCommand myCommand = new OleDbCommand("SELECT * FROM Companies WHERE (((Companies.Name)=?) AND ((Companies.password)=?));");
                    myCommand.Parameters.AddWithValue("@name", myCompany ?? "");
                    myCommand.Parameters.AddWithValue("@password", myPassword ?? "");
                    myCommand.Connection = myConnection;
                    OleDbDataReader reader = myCommand.ExecuteReader();
                    if (reader.Read())
                    {
                        // retString briefly holds key1 so it can be parsed into prot; if
                        // myIntParse throws, the empty catch leaves prot at 0 and the login still
                        // goes on.
                        retString = reader["key1"].ToString();
                        try
                        {
                            prot = myIntParse(retString);
                        }
                        catch { }
                        // retString is then overwritten with companyID, which is the value the
                        // caller actually receives.
                        retString = reader["companyID"].ToString();
                        codeServer = reader["key"].ToString();
                        if (codeServer == null) codeServer = "";
                    }
                    reader.Close();
                    reader.Dispose();
                    // A null user passes this test because null is not equal to ""; the journal
                    // insert then stores an empty string for it. A matching company whose
                    // companyID text is "0" is treated like no match and writes no journal row.
                    if (retString != "0" && user != "")
                    {
                        // The timestamp is embedded as a #...# date literal in the SQL text rather
                        // than passed as a parameter; for example 14:05:09 on that day becomes
                        // #yyyy-MM-dd 14:05:09# with the date filled in.
                        string datey = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        myCommand = new OleDbCommand("INSERT INTO Journal(" +
                                                      "[user],[connexionDate]) VALUES (" +
                                                      "?," + "#" + datey + "#);");
                        if (user == null) myCommand.Parameters.Add("@user", OleDbType.Char, 255).Value = "";
                        else myCommand.Parameters.Add("@user", OleDbType.Char, 255).Value = user;
                        myCommand.Connection = myConnection;
                        myCommand.ExecuteNonQuery();
                        // Select @@Identity is run on the same connection right after the insert,
                        // so it returns the key generated for the Journal row just written; the
                        // value is cast straight to int and becomes BDDID.
                        string sel = "Select @@Identity";
                        myCommand.CommandText = sel;
                        BDDID = (int)(myCommand.ExecuteScalar());
                        myCommand.Dispose();
                    }
                }
            }
            catch (Exception se)
            {
                // A failure after companyID was read still returns that ID, because retString
                // keeps whatever it held when the exception was thrown; only BDDID stays 0.
                if (se.Message != null) TELREVEX.AjouteDebug("Connect error:" + se.Message);
                error = se.Message;
            }
            finally
            {
                // The connection is closed only if still open and is disposed in every case,
                // including when Open itself threw.
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            // The elapsed time is the difference of two masked TickCount readings, for example
            // 1200 at the start and 1450 at the end gives "250ms".
            if (TELREVEX.traceDuration)
            {
                int after = (Environment.TickCount & Int32.MaxValue) - before;
                TELREVEX.AjouteDebug("Connect: duration of SQL: " + after.ToString() + "ms");
            }
            return retString;
        }
        /// <summary>
        /// Creates the options of a new company: inserts an empty mainOptions row, saves either the
        /// master company's options or a default options object under company_ID, then reloads and
        /// returns what was stored. A master ID of 0 means defaults are used.
        /// </summary>
        public everyWhereDatabase.TELREVEXOptionsEVW CreateOptions(int company_ID, int masterCompany_ID)
        {
            switch (TELREVEX.typeDB)
            {
                case (1): return CreateOptionsCE(company_ID, masterCompany_ID);
                case (2): return CreateOptionsSQL(company_ID, masterCompany_ID);
            }
            OleDbConnection myConnection = null;
            int before = Environment.TickCount & Int32.MaxValue;
            everyWhereDatabase.TELREVEXOptionsEVW tvto = null;
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string sel;
                    // The row is inserted with only company_ID, written into the SQL text as a
                    // quoted literal; every other column keeps whatever default the table defines
                    // until sauveOptions overwrites them.
                    sel = "INSERT INTO mainOptions(" +
                                                  "[company_ID]) VALUES (";
                    sel = sel + "'" + company_ID + "');";
                    OleDbCommand myCommand = new OleDbCommand(sel);
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
            }
            catch (Exception se)
            {
                error = se.Message;
                TELREVEX.AjouteDebug(error.ToString());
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
                int after = (Environment.TickCount & Int32.MaxValue) - before;
                TELREVEX.AjouteDebug("CreateOptions: duration of SQL: " + after.ToString() + "ms");
            }
            // recuperer les valeurs depuis la société MASTER
            if (masterCompany_ID != 0)
            {
                // The master company's options are read with special=false and written unchanged
                // under the new company_ID, so the new company starts as a copy of the master.
                tvto = chargeOptions(masterCompany_ID, false);
                sauveOptions(tvto, company_ID);
            }
            else
            {
                // With no master, a freshly constructed options object supplies the values that
                // sauveOptions writes.
                tvto = new everyWhereDatabase.TELREVEXOptionsEVW();
                sauveOptions(tvto, company_ID);
            }
            // The returned object is read back from the table rather than reusing the saved one,
            // so the caller sees stored values, including the bufSX fallback that chargeOptions
            // applies.
            tvto = chargeOptions(company_ID, false);
            return tvto;
        }
        /// <summary>
        /// Reads the mainOptions row of one company into a new options object and returns it, or
        /// returns null when no row exists or the read fails. The special flag only matters to the
        /// SQL variant; this path ignores it.
        /// </summary>
        public everyWhereDatabase.TELREVEXOptionsEVW chargeOptions(int company_ID, bool special)
        {
            switch (TELREVEX.typeDB)
            {
                case (1): return chargeOptionsCE(company_ID);
                case (2): return chargeOptionsSQL(company_ID, special);
            }
            everyWhereDatabase.TELREVEXOptionsEVW tvto = null;
            error = null;
            OleDbConnection myConnection = null;
            int before = Environment.TickCount & Int32.MaxValue;
            try
            {
                // The read-only connection string is enough here; CommandBehavior.CloseConnection
                // below closes the connection together with the reader, so finally then only
                // disposes it.
                myConnection = new OleDbConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    OleDbCommand myCommand = new OleDbCommand("SELECT * FROM mainOptions WHERE ((mainOptions.company_ID)=" +
                                                               company_ID + ");");
                    myCommand.Connection = myConnection;
                    OleDbDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
                    if (reader.Read())
                    {
                        tvto = new everyWhereDatabase.TELREVEXOptionsEVW();
                        // A database NULL comes back as DBNull rather than null, and
                        // DBNull.ToString() gives an empty string, so empty columns arrive here as
                        // "".
                        if (reader["braralinLocalDir"] != null)
                        {
                            tvto.braralinLocalDir = reader["braralinLocalDir"].ToString();
                        }
                        else
                        {
                            tvto.braralinLocalDir = null;
                        }
                        // Column names are 1-based while the arrays are 0-based: index 0 reads
                        // bufSX1 and bufVX1, index 4 reads bufSX5 and bufVX5, up to optionsNumber
                        // columns of each kind.
                        for (int i = 0; i < tvto.optionsNumber; i++)
                        {
                            string colName = "bufSX" + (i + 1);
                            if (reader[colName] != null)
                            {
                                tvto.bufSX[i] = reader[colName].ToString();
                            }
                            else
                            {
                                tvto.bufSX[i] = null;
                            }
                            colName = "bufVX" + (i + 1);
                            if (reader[colName] != null)
                            {
                                string val = reader[colName].ToString();
                                tvto.bufVX[i] = myIntParse(val);
                            }
                            else
                            {
                                tvto.bufVX[i] = 0;
                            }
                        }
                        // correct if default value are wrong
                        if (tvto.bufSX[11] == null || tvto.bufSX[11] == "")
                        {
                            // An empty bufSX[11] (column bufSX12) is derived from bufSX[10]
                            // (column bufSX11); for example "D:/media" becomes "D:/media/videos".
                            // This needs optionsNumber of at least 12 for the indexes to exist.
                            if (tvto.bufSX[10] != null && tvto.bufSX[10] != "")
                            {
                                tvto.bufSX[11] = tvto.bufSX[10] + "/videos";
                            }
                        }
                        // The memo columns are read inside their own try, so a table without
                        // bufMemo1 or bufMemo2 makes the reader throw, the empty catch swallows it
                        // and the options still load without memos.
                        try
                        {
                            string colName = "bufMemo1";
                            if (reader[colName] != null)
                            {
                                tvto.bufMemo1 = reader[colName].ToString();
                            }
                            else
                            {
                                tvto.bufMemo1 = null;
                            }
                            colName = "bufMemo2";
                            if (reader[colName] != null)
                            {
                                tvto.bufMemo2 = reader[colName].ToString();
                            }
                            else
                            {
                                tvto.bufMemo2 = null;
                            }
                        }
                        catch { }
                        // ok is set to 1 only when a row was read; this method never sets it back
                        // to 0.
                        ok = 1;
                    }
                    reader.Close();
                    reader.Dispose();
                }
            }
            catch (Exception se)
            {
                error = se.Message;
                TELREVEX.AjouteDebug(error.ToString());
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
                int after = (Environment.TickCount & Int32.MaxValue) - before;
                TELREVEX.AjouteDebug("chargeOptions: duration of SQL: " + after.ToString() + "ms");
            }
            // null means either no row for this company or an error; error tells the two apart,
            // since it stays null when the row was simply missing.
            return tvto;
        }
        /// <summary>
        /// Only the SQL back end stores admin credentials; for any other typeDB value the call
        /// returns without doing anything.
        /// </summary>
        public void sauveAdminCredentials(string user, string password, int company_ID)
        {
            switch (TELREVEX.typeDB)
            {
                case (2): sauveAdminCredentialsSQL(user, password, company_ID); return;
            }
            return;
        }
        /// <summary>
        /// Writes every field of an options object into the mainOptions row of company_ID, first
        /// inserting that row if it does not exist yet. Null bufSX entries and null or empty memos
        /// are stored as empty strings.
        /// </summary>
        public void sauveOptions(everyWhereDatabase.TELREVEXOptionsEVW tvto, int company_ID)
        {
            switch (TELREVEX.typeDB)
            {
                case (1): sauveOptionsCE(tvto, company_ID); return;
                case (2): sauveOptionsSQL(tvto, company_ID); return;
            }
            error = null;
            OleDbConnection myConnection = null;
            int before = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // check if there is something into the options1 for this company
                    String sel = "SELECT * FROM mainOptions WHERE ((mainOptions.company_ID)=" + company_ID + ");";
                    OleDbCommand myCommand = new OleDbCommand(sel);
                    myCommand.Connection = myConnection;
                    OleDbDataReader reader = myCommand.ExecuteReader();
                    // The row is created on demand, so sauveOptions also works for a company whose
                    // CreateOptions insert never happened; the following UPDATE then always has a
                    // row to change.
                    if (!reader.Read())
                    {
                        TELREVEX.AjouteDebug("cannot find Options in mainOptions Table. ReCreate Options for this company");
                        sel = "INSERT INTO mainOptions(" +
                                                      "[company_ID]) VALUES (";
                        sel = sel + "'" + company_ID + "');";
                        myCommand = new OleDbCommand(sel);
                        myCommand.Connection = myConnection;
                        myCommand.ExecuteNonQuery();
                        myCommand.Dispose();
                    }
                    reader.Close();
                    reader.Dispose();
                    // bufVX values are written into the text as quoted literals and take no
                    // placeholder. The placeholders are, in order: braralinLocalDir, bufSX1..n,
                    // bufMemo1, bufMemo2. The parameters below are added in that same order.
                    sel = "UPDATE mainOptions SET ";
                    // With optionsNumber 2 the text becomes braralinLocalDir=?, [bufVX1]='5',
                    // [bufVX2]='0', [bufSX1]=?, [bufSX2]=?, [bufMemo1]=?, [bufMemo2]=? followed by
                    // the WHERE clause, which holds 1 + 2 + 2 = 5 placeholders.
                    sel = sel + "braralinLocalDir=?,";
                    for (int i = 0; i < tvto.optionsNumber; i++)
                    {
                        sel = sel + " mainOptions.[bufVX" + (i + 1) + "]='" +
                            tvto.bufVX[i] + "',";
                    }
                    for (int i = 0; i < tvto.optionsNumber; i++)
                    {
                        sel = sel + " mainOptions.[bufSX" + (i + 1) + "]=?,";
                    }
                    sel = sel + " mainOptions.[bufMemo1]=?,mainOptions.[bufMemo2]=? WHERE ((mainOptions.company_ID)=" + company_ID + ");";
                    myCommand = new OleDbCommand(sel);
                    // braralinLocalDir is passed as stored in the object, without the
                    // null-to-empty substitution applied to the other text fields.
                    myCommand.Parameters.Add("@braralinLocalDir", OleDbType.Char, 255).Value = tvto.braralinLocalDir;
                    for (int i = 0; i < tvto.optionsNumber; i++)
                    {
                        String param = "@bufSX" + (i + 1);
                        // Each bufSX parameter is declared as Char of size 255; a null entry is
                        // sent as "".
                        if (tvto.bufSX[i] == null)
                            myCommand.Parameters.Add(param, OleDbType.Char, 255).Value = "";
                        else myCommand.Parameters.Add(param, OleDbType.Char, 255).Value = tvto.bufSX[i];
                    }
                    // A non-empty memo gets a size of twice its length plus one, for example a
                    // 3-character memo gives (3 + 1) * 2 = 8, while an empty or null memo is sent
                    // as "" with size 255.
                    if (tvto.bufMemo1 == null || tvto.bufMemo1 == "")
                        myCommand.Parameters.Add("@bufMemo1", OleDbType.Char, 255).Value = "";
                    else
                    {
                        int buflen = tvto.bufMemo1.Length;
                        buflen++; // to avoid zero length
                        myCommand.Parameters.Add("@bufMemo1", OleDbType.Char, buflen * 2).Value = tvto.bufMemo1;
                    }
                    if (tvto.bufMemo2 == null || tvto.bufMemo2 == "")
                        myCommand.Parameters.Add("@bufMemo2", OleDbType.Char, 255).Value = "";
                    else
                    {
                        int buflen = tvto.bufMemo2.Length;
                        buflen++; // to avoid zero length
                        myCommand.Parameters.Add("@bufMemo2", OleDbType.Char, buflen * 2).Value = tvto.bufMemo2;
                    }
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
            }
            catch (Exception se)
            {
                error = se.Message;
                TELREVEX.AjouteDebug(error.ToString());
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
                int after = (Environment.TickCount & Int32.MaxValue) - before;
                TELREVEX.AjouteDebug("sauveOptions: duration of SQL: " + after.ToString() + "ms");
            }
            return;
        }
        /// <summary>
        /// Reads the usersOptions row of one user into a new TELREVEXUserOptions, or returns null
        /// when no row exists or the read fails. Unlike chargeOptions it has no braralinLocalDir
        /// and applies no bufSX fallback.
        /// </summary>
        public TELREVEXUserOptions chargeUserOptions(int userNum)
        {
            switch (TELREVEX.typeDB)
            {
                case (1): return chargeUserOptionsCE(userNum);
                case (2): return chargeUserOptionsSQL(userNum);
            }
            TELREVEXUserOptions tvto = null;
            error = null;
            OleDbConnection myConnection = null;
            int before = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new OleDbConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    OleDbCommand myCommand = new OleDbCommand("SELECT * FROM usersOptions WHERE ((usersOptions.userNum)=" +
                                                               userNum + ");");
                    myCommand.Connection = myConnection;
                    OleDbDataReader reader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
                    if (reader.Read())
                    {
                        tvto = new TELREVEXUserOptions();
                        // Same 1-based column naming as chargeOptions: index i reads bufSX(i+1)
                        // and bufVX(i+1), and bufVX text goes through myIntParse.
                        for (int i = 0; i < tvto.optionsNumber; i++)
                        {
                            string colName = "bufSX" + (i + 1);
                            if (reader[colName] != null)
                            {
                                tvto.bufSX[i] = reader[colName].ToString();
                            }
                            else
                            {
                                tvto.bufSX[i] = null;
                            }
                            colName = "bufVX" + (i + 1);
                            if (reader[colName] != null)
                            {
                                string val = reader[colName].ToString();
                                tvto.bufVX[i] = myIntParse(val);
                            }
                            else
                            {
                                tvto.bufVX[i] = 0;
                            }
                        }
                        // Memo columns are optional here too; a missing column makes the indexer
                        // throw and the empty catch leaves the memo fields as the constructor set
                        // them.
                        try
                        {
                            string colName2 = "bufMemo1";
                            if (reader[colName2] != null)
                            {
                                tvto.bufMemo1 = reader[colName2].ToString();
                            }
                            else
                            {
                                tvto.bufMemo1 = null;
                            }
                            colName2 = "bufMemo2";
                            if (reader[colName2] != null)
                            {
                                tvto.bufMemo2 = reader[colName2].ToString();
                            }
                            else
                            {
                                tvto.bufMemo2 = null;
                            }
                        }
                        catch { }
                        ok = 1;
                    }
                    reader.Close();
                    reader.Dispose();
                }
            }
            catch (Exception se)
            {
                error = se.Message;
                TELREVEX.AjouteDebug(error.ToString());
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
                int after = (Environment.TickCount & Int32.MaxValue) - before;
                TELREVEX.AjouteDebug("chargeUserOptions: duration of SQL: " + after.ToString() + "ms");
            }
            return tvto;
        } 
        /// <summary>
        /// Saves one user's options into usersOptions, inserting the row first if missing, and then
        /// writes the current time as exitDate into Journal for the row matching BDDID.
        /// </summary>
        public void sauveUserOptions(TELREVEXUserOptions tvto, int userNum, int BDDID)
        {
            switch (TELREVEX.typeDB)
            {
                case (1): sauveUserOptionsCE(tvto, userNum, BDDID); return;  
                case (2): sauveUserOptionsSQL(tvto, userNum, BDDID); return;
            }
            error = null;
            OleDbConnection myConnection = null;
            int before = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // check if there is something into the options1 for this company
                    String sel = "SELECT * FROM usersOptions WHERE ((usersOptions.userNum)=" + userNum + ");";
                    OleDbCommand myCommand = new OleDbCommand(sel);
                    myCommand.Connection = myConnection;
                    OleDbDataReader reader = myCommand.ExecuteReader();
                    // The reader is closed before the optional insert, so the insert runs on a
                    // connection with no open reader.
                    int OK = 0;
                    if (reader.Read())
                    {
                        OK = 1;
                    }
                    reader.Close();
                    reader.Dispose();
                    if (OK == 0)
                    {
                        // As in sauveOptions, the new row gets only its key, userNum, quoted in
                        // the SQL text, and the UPDATE below fills the rest.
                        sel = "INSERT INTO usersOptions(" +
                                                      "[userNum]) VALUES (";
                        sel = sel + "'" + userNum + "');";
                        myCommand = new OleDbCommand(sel);
                        myCommand.Connection = myConnection;
                        myCommand.ExecuteNonQuery();
                        myCommand.Dispose();
                    }
                    sel = "UPDATE usersOptions SET";
                    // bufSX placeholders and bufVX literals alternate here: with optionsNumber 2
                    // the text is [bufSX1]=?, [bufVX1]='3', [bufSX2]=?, [bufVX2]='0',
                    // [bufMemo1]=?, [bufMemo2]=?. Only bufSX and the memos are placeholders.
                    for (int i = 0; i < tvto.optionsNumber; i++)
                    {
                        sel = sel + " usersOptions.[bufSX" + (i + 1) + "]=?,";
                        sel = sel + " usersOptions.[bufVX" + (i + 1) + "]='" +
                            tvto.bufVX[i] + "',";
                    }
                    sel = sel + " usersOptions.[bufMemo1]=?,usersOptions.[bufMemo2]=? WHERE ((usersOptions.userNum)=" + userNum + ");";
                    myCommand = new OleDbCommand(sel);
                    // Because the bufVX values carry no placeholder, adding bufSX1..n and then
                    // bufMemo1 and bufMemo2 matches the positional order of the ? marks even
                    // though the text interleaves them.
                    for (int i = 0; i < tvto.optionsNumber; i++)
                    {
                        String param = "@bufSX" + (i + 1);
                        if (tvto.bufSX[i] == null)
                            myCommand.Parameters.Add(param, OleDbType.Char, 255).Value = "";
                        else myCommand.Parameters.Add(param, OleDbType.Char, 255).Value = tvto.bufSX[i];
                    }
                    if (tvto.bufMemo1 == null || tvto.bufMemo1 == "")
                        myCommand.Parameters.Add("@bufMemo1", OleDbType.Char, 255).Value = "";
                    else
                    {
                        // Same memo sizing as sauveOptions: length plus one, doubled, so 10
                        // characters give a size of 22.
                        int buflen = tvto.bufMemo1.Length;
                        buflen++; // to avoid zero length
                        myCommand.Parameters.Add("@bufMemo1", OleDbType.Char, buflen * 2).Value = tvto.bufMemo1;
                    }
                    if (tvto.bufMemo2 == null || tvto.bufMemo2 == "")
                        myCommand.Parameters.Add("@bufMemo2", OleDbType.Char, 255).Value = "";
                    else
                    {
                        int buflen = tvto.bufMemo2.Length;
                        buflen++; // to avoid zero length
                        myCommand.Parameters.Add("@bufMemo2", OleDbType.Char, buflen * 2).Value = tvto.bufMemo2;
                    }
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                    // to be able to count the duration of utilisation
                    string datey = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    // Connect sets BDDID from the identity of the Journal row it inserted; this
                    // statement matches that value against Journal.IDMachine. When Connect found
                    // no company or had an empty user, BDDID is 0 and the WHERE clause looks for
                    // IDMachine 0.
                    sel = "UPDATE Journal SET";
                    sel = sel + " Journal.[exitDate]=#" + datey + "#";
                    sel = sel + " WHERE ((Journal.IDMachine)=" + BDDID.ToString() + ");";
                    myCommand = new OleDbCommand(sel);
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
            }
            catch (Exception se)
            {
                error = se.Message;
                TELREVEX.AjouteDebug(error.ToString());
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
                int after = (Environment.TickCount & Int32.MaxValue) - before;
                TELREVEX.AjouteDebug("sauveUserOptions: duration of SQL: " + after.ToString() + "ms");
            }
            return;
        }
        /// <summary>
        /// Returns one list entry per day for dayNumber days, each either a Schedule or null when
        /// no schedule applies. mode 0 resolves real dates, mode 1 repeats the single sentinel-day
        /// schedule, and mode 2 walks the seven weekday sentinel schedules; any other mode returns
        /// an empty list.
        /// </summary>
        public List<Schedule> chercheSemaine(DateTime debutJournee, int levelID, int dayNumber, int mode)
        {
            switch (TELREVEX.typeDB)
            {
                case (1): return chercheSemaineCE(debutJournee, levelID, dayNumber, mode);
                case (2): return chercheSemaineSQL(debutJournee, levelID, dayNumber, mode);
            }
            List<Schedule> tmpUpdateSchedule = new List<Schedule>();
            OleDbConnection myConnection = null;
            int before = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new OleDbConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // All lookups in this switch share the one connection opened above, which is
                    // passed by ref into trouveSchedule and readAllSElementOfSchedule.
                    switch (mode)
                    {
                        case 0: // mode 0 search for full weekly
                            for (int i = 0; i < dayNumber; i++)
                            {
                                // One day is 86400 seconds of 10,000,000 ticks each, so day i is
                                // the start date plus i days; for i = 3 the offset is
                                // 2,592,000,000,000 ticks.
                                long tickDay = debutJournee.Ticks;
                                tickDay = tickDay + i * 86400L * 10000000L;
                                DateTime tmpDay = new DateTime(tickDay);
                                // DayOfWeek counts from Sunday = 0, while trouveSchedule expects
                                // Monday = 0: Monday 1 becomes 0, Saturday 6 becomes 5 and Sunday
                                // 0 becomes 6.
                                int weekDayNumber = (int)tmpDay.DayOfWeek; // transformation day 0=dimanche en day 0 =lundi
                                if (weekDayNumber == 0) weekDayNumber = 6;
                                else weekDayNumber--;
                                // A day whose schedule cannot be resolved still gets a null entry,
                                // so list index i always corresponds to day i.
                                Schedule bufSchedule = trouveSchedule(ref myConnection, tmpDay, weekDayNumber, levelID);
                                if (bufSchedule != null)
                                {
                                    // regarde si il n'y a pas des sequences communes
                                    int OK = 0;
                                    if (tmpUpdateSchedule.Count > 0)
                                    {
                                        // A schedule already present at an earlier index is not
                                        // reloaded: for example if days 0 and 1 both resolve to
                                        // CompteurS 42, the day 1 entry gets STypeTrouve 4 and
                                        // TrouveCompteurS 0.
                                        for (int j = 0; j < tmpUpdateSchedule.Count; j++)
                                        {
                                            if (tmpUpdateSchedule[j] != null)
                                            {
                                                // With STypeTrouve 4, TrouveCompteurS holds a list
                                                // index, not a schedule ID, so code reading the list
                                                // must follow it to the earlier entry, which owns
                                                // the loaded elements.
                                                if (bufSchedule.CompteurS == tmpUpdateSchedule[j].CompteurS)
                                                {
                                                    bufSchedule.STypeTrouve = 4;
                                                    bufSchedule.TrouveCompteurS = j;
                                                    OK = 1;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    // Elements are read only for the first occurrence of a
                                    // schedule; repeated entries keep only what trouveSchedule
                                    // read.
                                    if (OK == 0)
                                    {
                                        readAllSElementOfSchedule(ref myConnection, bufSchedule);
                                    }
                                    tmpUpdateSchedule.Add(bufSchedule);
                                }
                                else tmpUpdateSchedule.Add(null);
                            }
                            break;
                        case 1: // only daylevel= lundi dimanche ....
                                // search schedule for 1900,1/1 
                            {
                                DateTime dayExceptional = new DateTime(1900, 1, 1);
                                // The day number -2 skips the weekday search in trouveSchedule. If
                                // no schedule is found, Math.Max makes the list hold at least one
                                // null, so dayNumber 0 still yields one entry.
                                Schedule bufSchedule = trouveSchedule(ref myConnection, dayExceptional, -2, levelID);
                                if (bufSchedule != null)
                                {
                                    readAllSElementOfSchedule(ref myConnection, bufSchedule);
                                    tmpUpdateSchedule.Add(bufSchedule);
                                    // Every further day gets a copy of the first schedule marked
                                    // STypeTrouve 4 and pointing at index 0, so dayNumber 5 yields
                                    // the loaded schedule plus four such copies.
                                    if (dayNumber > 1)
                                    {
                                        for (int i = 1; i < dayNumber; i++)
                                        {
                                            Schedule bufSchedule2 = bufSchedule.copySchedule();
                                            bufSchedule2.STypeTrouve = 4;
                                            bufSchedule2.TrouveCompteurS = 0;
                                            tmpUpdateSchedule.Add(bufSchedule2);
                                        }
                                    }
                                }
                                else for (int i = 0; i < Math.Max(dayNumber, 1); i++) tmpUpdateSchedule.Add(null);
                            }
                            break;
                        case 2:
                            {
                                // on va chercher les schedules pour presenter lundi en anlglais etc
                                int debutLundi = 0;
                                // debutJournee selects the starting weekday among the seven
                                // February 1900 sentinel days; a value matching none of them
                                // starts from day 1 of February, index 0.
                                if (debutJournee == new DateTime(1900, 2, 1)) debutLundi = 0;
                                if (debutJournee == new DateTime(1900, 2, 2)) debutLundi = 1;
                                if (debutJournee == new DateTime(1900, 2, 3)) debutLundi = 2;
                                if (debutJournee == new DateTime(1900, 2, 4)) debutLundi = 3;
                                if (debutJournee == new DateTime(1900, 2, 5)) debutLundi = 4;
                                if (debutJournee == new DateTime(1900, 2, 6)) debutLundi = 5;
                                if (debutJournee == new DateTime(1900, 2, 7)) debutLundi = 6;
                                for (int i = 0; i < dayNumber; i++)
                                {
                                    // The index wraps around the week: starting at debutLundi 3
                                    // with dayNumber 7 gives 3, 4, 5, 6, 0, 1, 2, so February 1900
                                    // days 4 to 7 are read, then days 1 to 3.
                                    int dayNum = (debutLundi + i) % 7;
                                    DateTime dayExceptional = new DateTime(1900, 2, dayNum + 1);
                                    Schedule bufSchedule = trouveSchedule(ref myConnection, dayExceptional, -2, levelID);
                                    if (bufSchedule != null)
                                    {
                                        // Duplicate detection works as in mode 0: a repeated
                                        // CompteurS is marked STypeTrouve 4 with TrouveCompteurS
                                        // set to the earlier list index, and its elements are not
                                        // reloaded.
                                        int OK = 0;
                                        if (tmpUpdateSchedule.Count > 0)
                                        {
                                            for (int j = 0; j < tmpUpdateSchedule.Count; j++)
                                            {
                                                if (tmpUpdateSchedule[j] != null)
                                                {
                                                    if (bufSchedule.CompteurS == tmpUpdateSchedule[j].CompteurS)
                                                    {
                                                        bufSchedule.STypeTrouve = 4;
                                                        bufSchedule.TrouveCompteurS = j;
                                                        OK = 1;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        if (OK == 0)
                                        {
                                            readAllSElementOfSchedule(ref myConnection, bufSchedule);
                                        }
                                        tmpUpdateSchedule.Add(bufSchedule);
                                    }
                                    else tmpUpdateSchedule.Add(null);
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception me)
            {
                // On an exception the list returned is the part built so far, so it may hold fewer
                // than dayNumber entries.
                error = me.Message;
                TELREVEX.AjouteDebug("dans ChercheSemaine Error:" + error);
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
            if(TELREVEX.traceDuration)
            {
                int after = (Environment.TickCount & Int32.MaxValue) - before;
                TELREVEX.AjouteDebug("chercheSemaine: duration of SQL: " + after.ToString() + "ms");
            }
            return tmpUpdateSchedule;
        }
        /// <summary>
        /// Moves the schedule with CompteurS id onto the February 1900 sentinel day of today's
        /// weekday by rewriting its SDay.
        /// </summary>
        public void modifieScheduleDemo(int id)
        {
            switch (TELREVEX.typeDB)
            {
                case (1): modifieScheduleDemoCE(id); return;
                case (2): modifieScheduleDemoSQL(id); return;
            }
            OleDbConnection myConnection = null;
            int before = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // attention la demo doit etre inscrite en premier au numero 2
                    // on va donc changer la date sdate
                    // trouve le dimanche comme base
                    DateTime curDate = DateTime.Now;
                    // DayOfWeek gives Monday 1 to Saturday 6 and Sunday 0, which is turned into 7,
                    // so a Wednesday writes February 1900 day 3 and a Sunday writes day 7; this
                    // matches the Monday-first numbering used by chercheSemaine mode 2 and
                    // trouveSiScheduleExiste types 10 to 16.
                    int weekDayNumber = (int)curDate.DayOfWeek;
                    if (weekDayNumber == 0) weekDayNumber = 7;
                    curDate = new DateTime(1900, 2, weekDayNumber);
                    string datey = curDate.ToString("yyyy-MM-dd");
                    string mySqlCmd;
                    mySqlCmd = "UPDATE Schedules SET" +
                       " Schedules.[SDay]=#" + datey + "#";
                    mySqlCmd = mySqlCmd + " WHERE ((Schedules.CompteurS)=" + id.ToString() + ");";
                    OleDbCommand myCommand = new OleDbCommand(mySqlCmd);
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
            }
            catch (Exception me)
            {
                error = me.Message;
                TELREVEX.AjouteDebug("modifieScheduleDemo:" + error);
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
                int after = (Environment.TickCount & Int32.MaxValue) - before;
                TELREVEX.AjouteDebug("modifieScheduleDemo: duration of SQL: " + after.ToString() + "ms");
            }
            return;
        }
        /// <summary>
        /// Returns the CompteurS of a schedule stored on the sentinel day that type selects for
        /// levelID, or 0 when none exists or the read fails, and deletes that schedule when
        /// mustDelete is set. The curDate argument is not read.
        /// </summary>
        public int trouveSiScheduleExiste(int type, string curDate, int levelID, bool mustDelete)
        {
            DateTime dayExceptional = new DateTime(1900, 1, 1);
            // Type 1 selects the single January 1900 sentinel and types 10 to 16 select February
            // 1900 days 1 to 7; any other type keeps the January default.
            switch (type)
            {
                case 1: dayExceptional = new DateTime(1900, 1, 1); break;
                case 10: dayExceptional = new DateTime(1900, 2, 1); break;
                case 11: dayExceptional = new DateTime(1900, 2, 2); break;
                case 12: dayExceptional = new DateTime(1900, 2, 3); break;
                case 13: dayExceptional = new DateTime(1900, 2, 4); break;
                case 14: dayExceptional = new DateTime(1900, 2, 5); break;
                case 15: dayExceptional = new DateTime(1900, 2, 6); break;
                case 16: dayExceptional = new DateTime(1900, 2, 7); break;
            }
            // The sentinel date is resolved before the dispatch, so the CE and SQL variants
            // receive the date rather than the type.
            switch (TELREVEX.typeDB)
            {
                case (1): return trouveSiScheduleExisteCE(dayExceptional, levelID, mustDelete);
                case (2): return trouveSiScheduleExisteSQL(dayExceptional, levelID, mustDelete);
            }
            int retval = 0;
            OleDbConnection myConnection = null;
            try
            {
                myConnection = new OleDbConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // Only the first matching row is read, so if several schedules share the same
                    // sentinel day and level, one of them is returned or deleted.
                    OleDbDataReader myCommand = new OleDbCommand("SELECT TOP 1 Schedules.* FROM Schedules WHERE (((Schedules.SDay)=#" + dayExceptional.ToString("yyyy-MM-dd") + "#) AND ((Schedules.SLevel)=" + levelID.ToString() + ") );") { Connection = myConnection }.ExecuteReader();
                    if(myCommand.Read())
                    {
                        Schedule mySchedule = readSchedule(myCommand);
                        if(mySchedule!=null) retval = mySchedule.CompteurS;
                    }
                    myCommand.Close();
                    myCommand.Dispose();
                    // detruitSchedule runs on this same connection only after the reader is
                    // closed, and only for a found ID.
                    if (mustDelete && retval != 0) detruitSchedule(ref myConnection, retval);
                }
            }
            catch (Exception e29)
            {
                // Errors are stored but not logged; retval keeps the ID found before the failure,
                // so a failed delete still returns a non-zero value.
                error = e29.Message;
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
            return retval;
        }
        /// <summary>
        /// Resolves the schedule that applies to curDate at levelID on the caller's open
        /// connection, trying in turn an exact-date schedule, a weekday schedule and a generic
        /// schedule. STypeTrouve records which step succeeded: 1 for an exact-date entry redirected
        /// through SDefaultSchedule, 2 for weekday, 3 for generic. Returns null when all steps fail
        /// or on an error.
        /// </summary>
        public Schedule trouveSchedule(ref OleDbConnection myConnection, DateTime curDate, int numeroJour, int levelID)
        {
            Schedule mySchedule = null;
            try
            {
                string datey = curDate.ToString("yyyy-MM-dd");
                // date exceptional
                if (mySchedule == null)
                {
                    // The exact-date step matches SDay equal to curDate's date for this level; the
                    // January and February 1900 sentinel days are looked up through this step.
                    OleDbDataReader myCommand = new OleDbCommand("SELECT TOP 1 Schedules.* FROM Schedules WHERE (((Schedules.SDay)=#" +
                        datey + "#) AND ((Schedules.SLevel)=" + levelID.ToString() + ") ) ORDER BY Schedules.SDay DESC;") { Connection = myConnection }.ExecuteReader();
                    if (myCommand.Read())
                    {
                        mySchedule = readSchedule(myCommand);
                    }
                    myCommand.Close();
                    myCommand.Dispose();
                    // A non-zero SDefaultSchedule on the exact-date row redirects to the schedule
                    // with that CompteurS; the result is the target, with TrouveCompteurS keeping
                    // the ID of the row that pointed to it.
                    if (mySchedule != null && mySchedule.SDefaultSchedule != 0)
                    {
                        // trouve le schedule active avec SDefaultSchedule
                        int oldID = mySchedule.CompteurS;
                        myCommand = new OleDbCommand("SELECT Schedules.* FROM Schedules WHERE (((Schedules.CompteurS)=" +
                            mySchedule.SDefaultSchedule.ToString() + "));") { Connection = myConnection }.ExecuteReader();
                        if (myCommand.Read())
                        {
                            mySchedule = readSchedule(myCommand);
                            mySchedule.STypeTrouve = 1;
                            mySchedule.TrouveCompteurS = oldID;
                        }
                        else
                        {
                            // When the redirect target is missing, the exact-date result is
                            // dropped and the message is stored in error, and the lookup then goes
                            // on with the weekday and generic steps.
                            error = "DB ERROR (trouveScheduleCourant): cannot find schedule id:" + mySchedule.SDefaultSchedule.ToString();
                            mySchedule = null;
                        }
                        myCommand.Close();
                        myCommand.Dispose();
                    }
                }
                // day of week
                if (mySchedule == null && numeroJour != -2)
                {
                    // numeroJour is Monday-based, so SType runs from 2 for Monday to 8 for Sunday;
                    // for example a Friday, numeroJour 4, searches SType 6. The latest such
                    // schedule with SDay on or before curDate is taken.
                    int SDayn = 2 + numeroJour; // 2 = lundi ... 8 = dimanche
                    OleDbDataReader myCommand = new OleDbCommand("SELECT TOP 1 Schedules.* FROM Schedules WHERE (((Schedules.SDay)<=#" + datey +
                        "#) AND ((Schedules.SType)=" + SDayn.ToString() + ")  AND ((Schedules.SLevel)=" + levelID.ToString() + "))" +
                        "ORDER BY Schedules.SDay DESC;") { Connection = myConnection }.ExecuteReader();
                    if (myCommand.Read())
                    {
                        mySchedule = readSchedule(myCommand);
                        if (mySchedule != null)
                        {
                            mySchedule.STypeTrouve = 2;
                            DateTime tmpDate = new DateTime(1901, 1, 1);
                            // 1901-01-01 in SDValid means no end date; any other SDValid earlier
                            // than curDate marks the schedule as expired, so it is dropped and the
                            // generic step is tried.
                            if (mySchedule.SDValid != tmpDate && mySchedule.SDValid < curDate)
                            {
                                mySchedule = null;
                            }
                        }
                    }
                    myCommand.Close();
                    myCommand.Dispose();
                }
                // generic day 
                if (mySchedule == null)
                {
                    // The generic step also runs for numeroJour -2 when nothing else was found, so
                    // a sentinel-day lookup can return a generic SType 1 schedule whose SDay is on
                    // or before that sentinel date.
                    OleDbDataReader myCommand = new OleDbCommand("SELECT TOP 1 Schedules.* FROM Schedules WHERE (((Schedules.SDay)<=#" + datey +
                        "#) AND ((Schedules.SType)=1)  AND ((Schedules.SLevel)=" + levelID.ToString() + "))ORDER BY Schedules.SDay DESC;") { Connection = myConnection }.ExecuteReader();
                    if (myCommand.Read())
                    {
                        mySchedule = readSchedule(myCommand);
                        if (mySchedule != null)
                        {
                            mySchedule.STypeTrouve = 3;
                            DateTime tmpDate = new DateTime(1901, 1, 1);
                            if (mySchedule.SDValid != tmpDate && mySchedule.SDValid < curDate)
                            {
                                mySchedule = null;
                            }
                        }
                    }
                    myCommand.Close();
                    myCommand.Dispose();
                }
            }
            catch (Exception e)
            {
                // The exception is stored in error without logging, and whatever schedule was
                // found before it is still returned.
                error = e.Message;
            }
            return mySchedule;
        }
    }
}
