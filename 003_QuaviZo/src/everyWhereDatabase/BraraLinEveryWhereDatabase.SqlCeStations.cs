/*
 * Reads and writes the Computers, Companies and Customers tables of a SQL Server Compact database.
 * Every method first checks that the shared field ok equals 1, and returns an empty or default
 * result if it does not. Each method then opens its own connection from myConnectionString and
 * closes and disposes it in a finally block. Exceptions raised inside the try blocks are caught
 * and only their message is kept, in the shared error field, which none of these methods ever
 * clear. Callers must therefore read error alongside the return value. Computer rows are mapped by
 * column position into BraraLinResponseComputersEVW objects. sendCommandDatabaseCE turns
 * '!'-separated text commands into company and computer inserts, updates, lookups and deletions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;

namespace everyWhereDatabase
{
    public partial class BraraLinEveryWhereDatabase
    {
        /// <summary>
        /// Looks up the one Computers row whose counterID and machineCode both match. If a row is
        /// found, its columns are copied into a new object assigned to t and its PCName is
        /// returned. The method returns the empty string when no row matches, when PCName is NULL,
        /// or when the call fails. If nothing is found, t keeps whatever the caller passed in. A
        /// null machineCode is sent as DBNull, and an SQL equality test against NULL matches no
        /// row, so a null code always yields "not found".
        /// </summary>
        public string findPlayerPCCE(int id, string machineCode,ref BraraLinResponseComputersEVW t)
        {

            string retur = "";
            SqlCeConnection vDBConnection = null;

            // The ok gate has to pass before any database work is done. If it fails, nothing is
            // written to error either.
            if (ok != 1)
            {

                return "";

            }

            try
            {

                vDBConnection = new SqlCeConnection(myConnectionString);

                if (vDBConnection != null)
                {

                    vDBConnection.Open();

                    // id is an int, so it is placed directly into the text. machineCode is the
                    // only parameter.
                    SqlCeCommand myCommand = new SqlCeCommand("SELECT * FROM Computers WHERE (((Computers.counterID)=" + id + ") AND ((Computers.machineCode)=@machineCode));");
                    myCommand.Parameters.AddWithValue("@machineCode", (object)machineCode ?? DBNull.Value);
                    myCommand.Connection = vDBConnection;
                    // CloseConnection makes closing the reader also close the connection. That is
                    // why the finally block checks State before calling Close.
                    SqlCeDataReader reader = myCommand.ExecuteReader(System.Data.CommandBehavior.CloseConnection);

                    if (reader.Read())
                    {
                        // Columns are read by position 0 to 16, so this mapping relies on the
                        // column order that SELECT * returns for Computers. It also relies on the
                        // type of each column matching the GetInt32 or GetString call. A reordered
                        // or retyped column would either throw or fill the wrong property. NULL
                        // columns are skipped, so those properties keep their default values.
                        t = new BraraLinResponseComputersEVW();

                        if (!reader.IsDBNull(0))
                        {
                            t.counterID = reader.GetInt32(0);
                        }
                        if (!reader.IsDBNull(1))
                        {
                            t.PCName = reader.GetString(1);
                            // The PCName is the only value the method returns. The other columns
                            // reach the caller only through t.
                            retur=t.PCName;
                        }
                        if (!reader.IsDBNull(2))
                        {
                            t.machineCode = reader.GetString(2);
                        }
                        if (!reader.IsDBNull(3))
                        {
                            t.type = reader.GetInt32(3);
                        }
                        if (!reader.IsDBNull(4))
                        {
                            t.company_ID = reader.GetInt32(4);
                        }
                        if (!reader.IsDBNull(5))
                        {
                            t.Description = reader.GetString(5);
                        }
                        if (!reader.IsDBNull(6))
                        {
                            t.MaintenanceType = reader.GetInt32(6);
                        }
                        if (!reader.IsDBNull(7))
                        {
                            t.MaintenanceLogin = reader.GetString(7);
                        }
                        if (!reader.IsDBNull(8))
                        {
                            t.MaintenancePassword = reader.GetString(8);
                        }
                        if (!reader.IsDBNull(9))
                        {
                            t.MaintenanceName = reader.GetString(9);
                        }
                        if (!reader.IsDBNull(10))
                        {
                            t.S1 = reader.GetString(10);
                        }
                        if (!reader.IsDBNull(11))
                        {
                            t.S2 = reader.GetString(11);
                        }
                        if (!reader.IsDBNull(12))
                        {
                            t.S3 = reader.GetString(12);
                        }
                        if (!reader.IsDBNull(13))
                        {
                            t.S4 = reader.GetString(13);
                        }
                        if (!reader.IsDBNull(14))
                        {
                            t.S5 = reader.GetString(14);
                        }
                        if (!reader.IsDBNull(15))
                        {
                            t.S6 = reader.GetString(15);
                        }
                        if (!reader.IsDBNull(16))
                        {
                            t.level = reader.GetInt32(16);
                        }
                    }
                    else
                    {
                        // A missing row is not an exception, so this message is the only sign of
                        // it. The return value stays "".
                        error = "cannot find PlayerPC in Database";
                    }

                    // The reader is closed on the success path only. If an exception is thrown,
                    // the finally block closes the connection instead.
                    reader.Close();
                    reader.Dispose();
                }
            }
            catch (Exception e)
            {

                // Any exception, including a cast failure from an unexpected column type, is
                // reduced to its message. The method then returns whatever retur held at that
                // point.
                error = e.Message;
            }
            finally
            {

                if (vDBConnection != null)
                {
                            if (vDBConnection.State == System.Data.ConnectionState.Open)
                            {

                                vDBConnection.Close();
                            }
                            vDBConnection.Dispose();
                }

            }

            return retur;
        }

      

        /// <summary>
        /// Sets the PCName and company_ID of the Computers row with counterID id, using two
        /// separate UPDATE statements. The returned string is always empty, so failures are visible
        /// only through error. The update also does nothing if ok is not 1.
        /// </summary>
        public string updatePlayerPCCE(int id, string machineCode, string nameComplet, int myCompanyID)
        {



            string retur = "";
            SqlCeConnection vDBConnection = null;

            if (ok != 1)
            {

                return "";

            }


            // Only the text before the first '¤' is stored as the name. For example, "Office¤abc"
            // becomes "Office", and a name without '¤' is kept whole. This split runs outside the
            // try block, so a null nameComplet throws a NullReferenceException to the caller
            // instead of being recorded in error.
            string newName;
            int ind = nameComplet.IndexOf('¤');
            if (ind != -1)
            {
                newName = nameComplet.Substring(0, ind);

            }
            else newName = nameComplet;


            try
            {

                vDBConnection = new SqlCeConnection(myConnectionString);

                if (vDBConnection != null)
                {

                    vDBConnection.Open();

                    // Every single quote is doubled so that the name can sit inside a quoted SQL
                    // literal. For example, O'Neil is written as O''Neil and read back by the
                    // engine as O'Neil.
                    string myString = newName.Replace("'", "''");

                    
                    SqlCeCommand myCommand = new SqlCeCommand("UPDATE Computers SET PCName='" + myString + "' WHERE ((Computers.counterID)=" + id + ");");
                    myCommand.Connection = vDBConnection;

                    
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();

                
                    // The two statements are not wrapped in a transaction. If this second update
                    // throws, the name change made just above stays in the database and only error
                    // records the failure.
                    myCommand = new SqlCeCommand("UPDATE Computers SET company_ID='" + myCompanyID + "' WHERE ((Computers.counterID)=" + id + ");");
                    myCommand.Connection = vDBConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
            }
            catch (Exception e)
            {

                error = e.Message;
            }
            finally
            {

                if (vDBConnection != null)
                {
                    if (vDBConnection.State == System.Data.ConnectionState.Open)
                    {

                        vDBConnection.Close();
                    }
                    vDBConnection.Dispose();
                }

            }

            return retur;

        }


        /// <summary>
        /// Loads every company, sorted by Name, into three parallel lists of ids, master ids and
        /// names, with one entry per row at the same index. It then locates companyID in those
        /// lists. A company whose master is 0 receives the full lists. Any other company's lists
        /// are filled by getCompaniesList1, which is given the found index and the full lists. When
        /// the ok gate fails, the response carries the current error text instead of data.
        /// </summary>
        public BraraLinResponseGetCompaniesEVW getCompaniesListEVWCE(int companyID)
        {

            SqlCeConnection vDBConnection = null;
            BraraLinResponseGetCompaniesEVW response = new BraraLinResponseGetCompaniesEVW();
            List<int> ids = new List<int>();
            List<int> masters = new List<int>();
            List<string> names = new List<string>();


            if (ok != 1)
            {
                response.error = error;
                return response;
            }

            try
            {

                vDBConnection = new SqlCeConnection(myConnectionString);

                if (vDBConnection != null)
                {
                    vDBConnection.Open();

                    SqlCeCommand myCommand = new SqlCeCommand("SELECT * FROM Companies ORDER BY Companies.Name;");
                    myCommand.Connection = vDBConnection;
                    // All rows are copied into memory before the reader closes. Because of
                    // CloseConnection, the connection is also closed after this point, so the
                    // search below works only on the lists.
                    SqlCeDataReader reader = myCommand.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        // companyID and master_companyID are converted through their string form
                        // with myIntParse. A NULL master therefore arrives as whatever myIntParse
                        // returns for an empty string.
                        ids.Add(myIntParse(reader["companyID"].ToString()));
                        masters.Add(myIntParse(reader["master_companyID"].ToString()));
                        names.Add(reader["Name"].ToString());
                    }
                    reader.Close();
                    reader.Dispose();

                    // i is declared outside the loop because its final value is checked
                    // afterwards. A break leaves i below ids.Count, while an unmatched search
                    // leaves it equal to ids.Count.
                    int i = 0;
                   
                    for (i = 0; i < ids.Count; i++)
                    {
                      
                        if (ids[i] == companyID)
                        {
                            if (masters[i] == 0)
                            {
                                // For a company with no master (master id 0), the response simply
                                // shares the complete lists that were just built.
                                response.id = ids;
                                response.master = masters;
                                response.name = names;
                            }
                            else
                            {
                                // The response lists are passed by ref so that getCompaniesList1
                                // can assign them. It also receives the index of the matching
                                // company and the complete lists to choose from.
                                getCompaniesList1(ref response.id, ref response.master, ref response.name, i, ids, masters,names);

                            }
                            break;

                        }

                    }

                    // This branch also runs when the Companies table is empty. In that case the
                    // loop never executes, i stays 0 and equals ids.Count.
                    if (i >= ids.Count)
                    {
                        response.error = "cannot find master company";
                    }
                }
            }
            catch (Exception e)
            {

                response.error = e.Message;
            }
            finally
            {

                if (vDBConnection != null)
                {
                    if (vDBConnection.State == System.Data.ConnectionState.Open)
                    {

                        vDBConnection.Close();
                    }
                    vDBConnection.Dispose();
                }

            }
            return response;



        }


        /// <summary>
        /// Runs one text command shaped as "number!arguments". The number before the first '!'
        /// selects the case, and each case parses its own arguments. Input with no '!' or with a
        /// leading '!' does nothing, and so does an unlisted number; all of these return "". Each
        /// case has its own catch, so a failure writes error and leaves retur at whatever it held
        /// before the failure.
        /// </summary>
        public string sendCommandDatabaseCE(string mes)
        {

            string retur="";

            string theCommand = "";
            int com = 0;
            SqlCeConnection vDBConnection = null;

            if (ok != 1)
            {

                return "";

            }

            try
            {

                vDBConnection = new SqlCeConnection(myConnectionString);

                if (vDBConnection != null)
                {

                    vDBConnection.Open();

                    int ind = mes.IndexOf('!');
                    // ind != 0 rejects an empty command number, such as "!5".
                    if (ind != -1&&ind!=0)
                    {

                        theCommand = mes.Substring(0, ind);
                        mes = mes.Substring(ind + 1);
                        com = myIntParse(theCommand);

                        switch (com)
                        {

                            // Format "1!masterId!name!password". It inserts a company under
                            // masterId and returns "ok:" followed by the new companyID. For
                            // example, "1!4!Shop!abc" inserts Shop with password abc and master 4.
                            // The password is everything after the third '!', so it can itself
                            // contain '!'. If a separator is missing, IndexOf returns -1 and
                            // Substring throws. The inner catch then records the error and the
                            // result stays "".
                            case 1:
                                try
                                {

                                    ind = mes.IndexOf('!');
                                    theCommand = mes.Substring(0, ind);
                                    mes = mes.Substring(ind + 1);

                                    int id = myIntParse(theCommand);

                                    ind = mes.IndexOf('!');
                                    string name = mes.Substring(0, ind);
                                    string pass = mes.Substring(ind + 1);

                                    // The name and password are passed as parameters for the two
                                    // placeholders. The master id is an int and is written into
                                    // the text.
                                    SqlCeCommand myCommand = new SqlCeCommand("INSERT INTO Companies([Name], [password],[master_companyID]) VALUES (?, ?,'" + id + "');");
                                    myCommand.Parameters.Add("@Name", System.Data.SqlDbType.NVarChar, 50).Value = name;
                                    myCommand.Parameters.Add("@password", System.Data.SqlDbType.NVarChar, 50).Value = pass;
                                    myCommand.Connection = vDBConnection;
                                    myCommand.ExecuteNonQuery();

                                    // Get the last autonumber id
                                    string query = "Select @@Identity";
                                    // The same command object and the same open connection are
                                    // reused. This lets @@Identity return the identity value
                                    // produced by the insert just above.
                                    myCommand.CommandText = query;
                                    int resInt = Convert.ToInt32(myCommand.ExecuteScalar());

                                    myCommand.Dispose();


                                    retur = "ok:" + resInt;
                                }
                                catch (Exception e)
                                {

                                    error = e.Message;
                                }

                                break;

                            // Format "2!companyId!name!password". It renames the company and
                            // replaces its password. On success it returns the query text together
                            // with the name and password that were used. If ExecuteNonQuery
                            // throws, retur still holds the bare query text that was assigned
                            // before the call.
                            case 2:
                                try
                                {

                                    ind = mes.IndexOf('!');
                                    theCommand = mes.Substring(0, ind);
                                    mes = mes.Substring(ind + 1);

                                    int id = myIntParse(theCommand);

                                    ind = mes.IndexOf('!');
                                    string name = mes.Substring(0, ind);
                                    string pass = mes.Substring(ind + 1);

                                    string myQuery = "UPDATE Companies SET Companies.[Name]=@Name, Companies.[password]=@password WHERE ((Companies.companyID)=" + id + ");";

                                    retur = myQuery;

                                    SqlCeCommand myCommand = new SqlCeCommand(myQuery);
                                    myCommand.Parameters.AddWithValue("@Name", name);
                                    myCommand.Parameters.AddWithValue("@password", pass);
                                    myCommand.Connection = vDBConnection;
                                    myCommand.ExecuteNonQuery();
                                    myCommand.Dispose();

                                    retur = "ok myQuery:" + myQuery + " name:" + name + " password:" + pass;

                                }
                                catch (Exception e)
                                {

                                    error = e.Message;
                                }
                                break;

                            // Format "3!companyId". It deletes that company row and returns "ok",
                            // whether or not such a row existed.
                            case 3:
                                try
                                {

                                    int id = myIntParse(mes);



                                    SqlCeCommand myCommand = new SqlCeCommand("DELETE FROM Companies WHERE ((Companies.companyID)=" + id + ");");
                                    myCommand.Connection = vDBConnection;
                                    myCommand.ExecuteNonQuery();
                                    myCommand.Dispose();

                                    retur = "ok";
                                }
                                catch (Exception e)
                                {

                                    error = e.Message;
                                }
                                break;


                            // Format "4!id" or "4!id1,id2,...". It deletes every Computers row
                            // whose counterID appears in the list, one statement per id. For
                            // example, "4!12,15" deletes 12 and then 15. A trailing comma, as in
                            // "12,", leaves mes empty, and the loop ends after 12. If one delete
                            // throws, the deletes already made remain and the rest are skipped.
                            case 4:
                                try
                                {

                                    ind = mes.IndexOf(',');
                                    if (ind != -1)
                                    {
                                        while ((mes != null) && (mes != ""))
                                        {
                                            ind = mes.IndexOf(',');
                                            string number;
                                            if (ind == -1)
                                            {
                                                // Setting mes to null marks the final id, so the
                                                // while condition stops the loop after this pass.
                                                number = mes;
                                                mes = null;
                                            }
                                            else
                                            {
                                                number = mes.Substring(0, ind);
                                                mes = mes.Substring(ind + 1);
                                            }

                                            int id = myIntParse(number);



                                            SqlCeCommand myCommand = new SqlCeCommand("DELETE FROM Computers WHERE ((Computers.counterID)=" + id + ");");
                                            myCommand.Connection = vDBConnection;
                                            myCommand.ExecuteNonQuery();
                                            myCommand.Dispose();

                                        }
                                    }
                                    else
                                    {
                                        int id = myIntParse(mes);
                                        SqlCeCommand myCommand = new SqlCeCommand("DELETE FROM Computers WHERE ((Computers.counterID)=" + id + ");");
                                        myCommand.Connection = vDBConnection;
                                        myCommand.ExecuteNonQuery();
                                        myCommand.Dispose();
                                    }
                                    retur = "ok";
                                }
                                catch (Exception e)
                                {

                                    error = e.Message;
                                }
                                break;

                            // Format "5!companyId". It returns "com:5!" followed by that company's
                            // password column. If the id is absent, it returns "com:5!error:..."
                            // with the query text, without setting error. The reader uses
                            // CloseConnection, so the connection is closed once the reader is.
                            case 5:
                                try
                                {
                                    int id = myIntParse(mes);

                                    string query = "SELECT * FROM Companies WHERE (Companies.companyID)=" + id + ";";
                                    SqlCeCommand myCommand = new SqlCeCommand(query);
                                    myCommand.Connection = vDBConnection;
                                    SqlCeDataReader reader = myCommand.ExecuteReader(System.Data.CommandBehavior.CloseConnection);

                                    if (reader.Read())
                                    {
                                        retur = "com:5!" + reader["password"].ToString();
                                    }
                                    else
                                    {

                                        retur = "com:5!error:id not found in database (" + query + ")";
                                    }

                                    reader.Close();
                                    reader.Dispose();
                                }
                                catch (Exception e)
                                {

                                    error = e.Message;
                                }
                                break;


                            // Deletes every computer whose company_ID is 0 and returns "ok". Any
                            // text after the command number is ignored.
                            case 6:

                                try
                                {

                                    SqlCeCommand myCommand = new SqlCeCommand("DELETE FROM Computers WHERE ((Computers.company_ID)=" + 0 + ");");
                                    myCommand.Connection = vDBConnection;
                                    myCommand.ExecuteNonQuery();
                                    myCommand.Dispose();

                                    retur = "ok";
                                }
                                catch (Exception e)
                                {

                                    error = e.Message;
                                }
                                break;


                            // The list handling is the same as in case 4, but it deletes Customers
                            // rows by compteur.
                            case 7:
                                try
                                {

                                    ind = mes.IndexOf(',');
                                    if (ind != -1)
                                    {
                                        while ((mes != null) && (mes != ""))
                                        {
                                            ind = mes.IndexOf(',');
                                            string number;
                                            if (ind == -1)
                                            {
                                                number = mes;
                                                mes = null;
                                            }
                                            else
                                            {
                                                number = mes.Substring(0, ind);
                                                mes = mes.Substring(ind + 1);
                                            }

                                            int id = myIntParse(number);



                                            SqlCeCommand myCommand = new SqlCeCommand("DELETE FROM Customers WHERE ((Customers.compteur)=" + id + ");");
                                            myCommand.Connection = vDBConnection;
                                            myCommand.ExecuteNonQuery();
                                            myCommand.Dispose();

                                        }
                                    }
                                    else
                                    {
                                        int id = myIntParse(mes);
                                        SqlCeCommand myCommand = new SqlCeCommand("DELETE FROM Customers WHERE ((Customers.compteur)=" + id + ");");
                                        myCommand.Connection = vDBConnection;
                                        myCommand.ExecuteNonQuery();
                                        myCommand.Dispose();
                                    }
                                    retur = "ok";
                                }
                                catch (Exception e)
                                {

                                    error = e.Message;
                                }
                                break;




                            // Format "8!name". It reports only whether any computer has exactly
                            // this PCName, returning "com:8!found" or "com:8!not found". The name
                            // is passed as a parameter, so quotes need no escaping.
                            case 8:

                                try
                                {

                                    string query =  "SELECT * FROM Computers WHERE (Computers.PCName)=@PCName;";
                                    SqlCeCommand myCommand = new SqlCeCommand(query);
                                    myCommand.Parameters.AddWithValue("@PCName", mes);
                                    myCommand.Connection = vDBConnection;
                                    SqlCeDataReader reader = myCommand.ExecuteReader(System.Data.CommandBehavior.CloseConnection);

                                    if (reader.Read())
                                    {
                                        retur = "com:8!found";
                                    }
                                    else
                                    {

                                        retur = "com:8!not found";
                                    }

                                    reader.Close();
                                }
                                catch (Exception e)
                                {

                                    error = e.Message;
                                }


                                break;
                        }




                    }

                }
            }
            catch (Exception allException)
            {

                // This outer catch covers failures outside the cases, such as a failed Open or a
                // null mes. The result is then "".
                error = allException.Message;
            }
            finally
            {

                if (vDBConnection != null)
                {

                            if (vDBConnection.State == System.Data.ConnectionState.Open)
                            {

                                vDBConnection.Close();
                            }
                            vDBConnection.Dispose();
                }

            }

            return retur;
        }

  
        /// <summary>
        /// Returns the computers of each id in companyIDs. The results are appended in the order
        /// the ids are given, and each company's rows are sorted by PCName. Repeating an id returns
        /// its computers twice, and an empty array gives an empty list. A null array throws inside
        /// the try, so the caller gets an empty list with error set. A failure part-way returns the
        /// rows gathered up to that point.
        /// </summary>
        public List<BraraLinResponseComputersEVW> getPlayerPCList1CE(int[] companyIDs)
        {

            List<BraraLinResponseComputersEVW> a = new List<BraraLinResponseComputersEVW>();


            SqlCeConnection vDBConnection = null;

            if (ok != 1)
            {

                return a;

            }

            try
            {

                vDBConnection = new SqlCeConnection(myConnectionString);

                if (vDBConnection != null)
                {
                    vDBConnection.Open();

                    foreach (int c in companyIDs)
                    {
                        // One query runs per company on the same connection. For example, ids {3,
                        // 7} give all the computers of company 3, then all of company 7.
                        SqlCeCommand myCommand = new SqlCeCommand("SELECT * FROM Computers WHERE (Computers.company_ID=" + c + ") ORDER BY Computers.PCName;");
                        myCommand.Connection = vDBConnection;
                        // No CloseConnection here, because the connection must stay open for the
                        // next company's query. Each reader is closed before the next command
                        // runs.
                        SqlCeDataReader reader = myCommand.ExecuteReader();
                        while (reader.Read())
                        {
                            // The mapping by column position is the same as in findPlayerPCCE. It
                            // depends on the same column order.
                            BraraLinResponseComputersEVW t = new BraraLinResponseComputersEVW();

                            if (!reader.IsDBNull(0))
                            {
                                t.counterID = reader.GetInt32(0);
                            }
                            if (!reader.IsDBNull(1))
                            {
                                t.PCName = reader.GetString(1);
                            }
                            if (!reader.IsDBNull(2))
                            {
                                t.machineCode = reader.GetString(2);
                            }
                            if (!reader.IsDBNull(3))
                            {
                                t.type = reader.GetInt32(3);
                            }
                            if (!reader.IsDBNull(4))
                            {
                                t.company_ID = reader.GetInt32(4);
                            }
                            if (!reader.IsDBNull(5))
                            {
                                t.Description = reader.GetString(5);
                            }
                            if (!reader.IsDBNull(6))
                            {
                                t.MaintenanceType = reader.GetInt32(6);
                            }
                            if (!reader.IsDBNull(7))
                            {
                                t.MaintenanceLogin = reader.GetString(7);
                            }
                            if (!reader.IsDBNull(8))
                            {
                                t.MaintenancePassword = reader.GetString(8);
                            }
                            if (!reader.IsDBNull(9))
                            {
                                t.MaintenanceName = reader.GetString(9);
                            }
                            if (!reader.IsDBNull(10))
                            {
                                t.S1 = reader.GetString(10);
                            }
                            if (!reader.IsDBNull(11))
                            {
                                t.S2 = reader.GetString(11);
                            }
                            if (!reader.IsDBNull(12))
                            {
                                t.S3 = reader.GetString(12);
                            }
                            if (!reader.IsDBNull(13))
                            {
                                t.S4 = reader.GetString(13);
                            }
                            if (!reader.IsDBNull(14))
                            {
                                t.S5 = reader.GetString(14);
                            }
                            if (!reader.IsDBNull(15))
                            {
                                t.S6 = reader.GetString(15);
                            }
                            if (!reader.IsDBNull(16))
                            {
                                t.level = reader.GetInt32(16);
                            }

                            a.Add(t);
                        }
                        reader.Close();
                        reader.Dispose();

                    }
                }
            }
            catch (Exception e)
            {

                error = e.Message;
            }
            finally
            {

                if (vDBConnection != null)
                {
                            if (vDBConnection.State == System.Data.ConnectionState.Open)
                            {

                                vDBConnection.Close();
                            }
                            vDBConnection.Dispose();
                }

            }
            return a;



        }



        /// <summary>
        /// Returns the Computers row with counterID ID as a new object. It returns null when there
        /// is no such row, when the ok gate fails, or when an error is caught.
        /// </summary>
        public BraraLinResponseComputersEVW getPlayerPCCE(int ID)
        {

            BraraLinResponseComputersEVW a = null;
            SqlCeConnection vDBConnection = null;

            if (ok != 1)
            {

                return a;

            }

            try
            {

                vDBConnection = new SqlCeConnection(myConnectionString);

                if (vDBConnection != null)
                {
                    vDBConnection.Open();

                    SqlCeCommand myCommand = new SqlCeCommand("SELECT * FROM Computers WHERE (Computers.counterID=" + ID + ") ;");
                    myCommand.Connection = vDBConnection;
                    SqlCeDataReader reader = myCommand.ExecuteReader();

                    // A loop is used rather than a single Read. If several rows shared this
                    // counterID, each would overwrite a, and the last one read would be returned.
                    while (reader.Read())
                    {
                        a = new BraraLinResponseComputersEVW();

                        if (!reader.IsDBNull(0))
                        {
                            a.counterID = reader.GetInt32(0);
                        }
                        if (!reader.IsDBNull(1))
                        {
                            a.PCName = reader.GetString(1);
                        }
                        if (!reader.IsDBNull(2))
                        {
                            a.machineCode = reader.GetString(2);
                        }
                        if (!reader.IsDBNull(3))
                        {
                            a.type = reader.GetInt32(3);
                        }
                        if (!reader.IsDBNull(4))
                        {
                            a.company_ID = reader.GetInt32(4);
                        }
                        if (!reader.IsDBNull(5))
                        {
                            a.Description = reader.GetString(5);
                        }
                        if (!reader.IsDBNull(6))
                        {
                            a.MaintenanceType = reader.GetInt32(6);
                        }
                        if (!reader.IsDBNull(7))
                        {
                            a.MaintenanceLogin = reader.GetString(7);
                        }
                        if (!reader.IsDBNull(8))
                        {
                            a.MaintenancePassword = reader.GetString(8);
                        }
                        if (!reader.IsDBNull(9))
                        {
                            a.MaintenanceName = reader.GetString(9);
                        }
                        if (!reader.IsDBNull(10))
                        {
                            a.S1 = reader.GetString(10);
                        }
                        if (!reader.IsDBNull(11))
                        {
                            a.S2 = reader.GetString(11);
                        }
                        if (!reader.IsDBNull(12))
                        {
                            a.S3 = reader.GetString(12);
                        }
                        if (!reader.IsDBNull(13))
                        {
                            a.S4 = reader.GetString(13);
                        }
                        if (!reader.IsDBNull(14))
                        {
                            a.S5 = reader.GetString(14);
                        }
                        if (!reader.IsDBNull(15))
                        {
                            a.S6 = reader.GetString(15);
                        }
                        if (!reader.IsDBNull(16))
                        {
                            a.level = reader.GetInt32(16);
                        }


                    }
                    reader.Close();
                    reader.Dispose();
                }
            }
            catch (Exception e)
            {

                error = e.Message;
            }
            finally
            {

                if (vDBConnection != null)
                {
                            if (vDBConnection.State == System.Data.ConnectionState.Open)
                            {

                                vDBConnection.Close();
                            }
                            vDBConnection.Dispose();
                }

            }
            return a;



        }

    
        /// <summary>
        /// Stores the current local time in column S3 of computer idComputer, as text formatted
        /// "dd-MM-yyyy HH:mm" in the fr-FR culture. When stop is true, ", Stop" is appended to the
        /// text. Nothing is returned, so the outcome can be seen only through error.
        /// </summary>
        public void metAJourDateDerniereActiviteCE(int idComputer, bool stop)
        {

            SqlCeConnection vDBConnection = null;

            if (ok != 1)
            {

                return;

            }

            try
            {

                vDBConnection = new SqlCeConnection(myConnectionString);

                if (vDBConnection != null)
                {

                    vDBConnection.Open();

                    // S3 is bound through the placeholder. The computer id is an int written into
                    // the text.
                    string query = "UPDATE Computers SET [S3]=?";
                    query += " WHERE (([counterID])=" + idComputer + ");";

                    SqlCeCommand myCommand = new SqlCeCommand(query);

                    DateTime currentDT = DateTime.Now;
                    System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("fr-FR");
                    string str = currentDT.ToString("dd-MM-yyyy HH:mm", culture);

                    if (stop)
                        str += ", Stop";

                    // The parameter size is (length + 1) * 2. The formatted time is 16 characters,
                    // which gives 34. With ", Stop" it is 22 characters, which gives 46.
                    int len = str.Length;
                    len++;

                    myCommand.Parameters.Add("@S3", System.Data.SqlDbType.NVarChar, len * 2).Value = str;



                    myCommand.Connection = vDBConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
            }
            catch (Exception e)
            {

                error = e.Message;
            }
            finally
            {

                if (vDBConnection != null)
                {
                            if (vDBConnection.State == System.Data.ConnectionState.Open)
                            {

                                vDBConnection.Close();
                            }
                            vDBConnection.Dispose();
                }

            }



        }

        /// <summary>
        /// Writes idLevel to Level and leveName to S1 on computer idComputer. It returns true once
        /// the update has run without an exception, even if no row has that counterID, because the
        /// affected-row count is not checked. It returns false if the ok gate fails or an error is
        /// caught.
        /// </summary>
        public bool saveComputerScheduleLevelCE(int idComputer, int idLevel, string leveName)
        {
            SqlCeConnection vDBConnection = null;

            bool retur = false;
            if (ok != 1)
            {

                return retur;

            }

            try
            {

                vDBConnection = new SqlCeConnection(myConnectionString);

                if (vDBConnection != null)
                {

                    vDBConnection.Open();

                    string query = "UPDATE Computers SET [Level]='" + idLevel + "',[S1]=?";
                    query += " WHERE (([counterID])=" + idComputer + ");";

                    SqlCeCommand myCommand = new SqlCeCommand(query);

                    // A null or empty level name is stored as an empty string, with a fixed size
                    // of 255.
                    if (leveName == null || leveName == "")
                        myCommand.Parameters.Add("@S1", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    else
                    {

                        // The size is (length + 1) * 2. For example, "Night" (5 characters) gives
                        // 12.
                        int len = leveName.Length;
                        len++;
                        myCommand.Parameters.Add("@S1", System.Data.SqlDbType.NVarChar, len * 2).Value = leveName;
                    }


                    myCommand.Connection = vDBConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                    retur = true;
                }
            }
            catch (Exception e)
            {

                error = e.Message;
            }
            finally
            {

                if (vDBConnection != null)
                {
                            if (vDBConnection.State == System.Data.ConnectionState.Open)
                            {

                                vDBConnection.Close();
                            }
                            vDBConnection.Dispose();
                }

            }
            return retur;

        }

        /// <summary>
        /// Replaces PCName on computer idComputer, passing the name as a parameter, so unlike
        /// updatePlayerPCCE it needs no quote doubling or '¤' split. It returns true when the
        /// update ran, even if no row matched. A null PCName throws at Length inside the try, so
        /// the method returns false with error set.
        /// </summary>
        public bool saveComputerNameCE(int idComputer, string PCName)
        {
            SqlCeConnection vDBConnection = null;

            bool retur = false;
            if (ok != 1)
            {

                return retur;

            }

            try
            {

                vDBConnection = new SqlCeConnection(myConnectionString);

                if (vDBConnection != null)
                {

                    vDBConnection.Open();

                    string query = "UPDATE Computers SET [PCName]=?";
                    query += " WHERE (([counterID])=" + idComputer + ");";

                    SqlCeCommand myCommand = new SqlCeCommand(query);

                    // The size is (length + 1) * 2, the same rule the other parameterised updates
                    // in this class use.
                    int len = PCName.Length;
                    len++;
                    myCommand.Parameters.Add("@PCName", System.Data.SqlDbType.NVarChar, len * 2).Value = PCName;


                    myCommand.Connection = vDBConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                    retur = true;
                }
            }
            catch (Exception e)
            {

                error = e.Message;
            }
            finally
            {

                if (vDBConnection != null)
                {
                    if (vDBConnection.State == System.Data.ConnectionState.Open)
                    {

                        vDBConnection.Close();
                    }
                    vDBConnection.Dispose();
                }

            }
            return retur;

        }

    }
}
