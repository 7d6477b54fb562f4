              
/*
 * Reads and writes rows of the Computers, Companies and Customers tables in a SQL Server database
 * through System.Data.SqlClient. Every method has the same shape. It returns its default result at
 * once when the shared ok field is not 1. Otherwise it opens a fresh connection from
 * myConnectionString, runs one or more commands, and closes and disposes that connection in a
 * finally block. Failures are not thrown to the caller: the exception message goes into the shared
 * error field, or into the result's own error field for the company list, and the method returns
 * whatever it had built so far. Computer rows are copied into BraraLinResponseComputersEVW by
 * column position 0 to 16, so every reader depends on the column order of the Computers table.
 */
namespace everyWhereDatabase
{
    public partial class  BraraLinEveryWhereDatabase
    {

        /// <summary>
        /// Looks up the Computers row that matches both the counter ID and the machine code. On a
        /// match, t is replaced by a new object filled from that row, and its PCName is returned.
        /// With no match, t keeps whatever the caller passed in, error is set, and the result is
        /// the empty string.
        /// </summary>
        public string findPlayerPCSQL(int id, string machineCode, ref BraraLinResponseComputersEVW t)
        {
            string res = "";

            System.Data.SqlClient.SqlConnection db = null;
            // When ok is not 1, this returns before t or error is touched, so the caller sees an
            // empty string with its own t unchanged.
            if (ok != 1) return res;
            try
            {
                db = new System.Data.SqlClient.SqlConnection(myConnectionString);
                if (db != null)
                {
                    db.Open();
                    // The integer ID is written straight into the SQL text, while the machine code
                    // goes through the @machineCode parameter.
                    string myQuery = "SELECT * FROM Computers WHERE (((Computers.counterID)=" + id + ") AND ((Computers.machineCode)=@machineCode));";
                    System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(myQuery);
                    // A null machine code is sent as DBNull.Value, because a parameter whose value
                    // is null counts as not supplied. Under the default ANSI_NULLS setting, an
                    // equality test against NULL is never true, so a null code finds no row.
                    cmd.Parameters.AddWithValue("@machineCode", (object)machineCode ?? System.DBNull.Value);
                    cmd.Connection = db;

                    // With CommandBehavior.CloseConnection, closing the reader also closes db. The
                    // finally block then finds the connection already closed and only disposes it.
                    System.Data.SqlClient.SqlDataReader drItems = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    // Only the first matching row is read. Any further rows with the same ID and
                    // machine code are ignored.
                    if (drItems.Read())
                    {

                        // t is replaced before any column is read. If a later Get call throws, for
                        // example because a column's type does not match GetInt32 or GetString,
                        // the caller still receives this partly filled object, and error holds the
                        // message.
                        t = new BraraLinResponseComputersEVW();

                        // Column positions map to fields as follows: 0 counterID, 1 PCName, 2
                        // machineCode, 3 type, 4 company_ID, 5 Description, 6 to 9 the maintenance
                        // fields, 10 to 15 S1 to S6, and 16 level. Any NULL column leaves the
                        // field at its default.
                        if (!drItems.IsDBNull(0)) t.counterID = drItems.GetInt32(0);
                        if (!drItems.IsDBNull(1))
                        {
                            t.PCName = drItems.GetString(1);
                            // The return value is the PC name, so a found row whose PCName is NULL
                            // also yields the empty string, and callers cannot tell that apart
                            // from a miss.
                            res = t.PCName;
                        }
                        if (!drItems.IsDBNull(2)) t.machineCode = drItems.GetString(2);
                        if (!drItems.IsDBNull(3)) t.type = drItems.GetInt32(3);
                        if (!drItems.IsDBNull(4)) t.company_ID = drItems.GetInt32(4);

                        if (!drItems.IsDBNull(5)) t.Description = drItems.GetString(5);

                        if (!drItems.IsDBNull(6)) t.MaintenanceType = drItems.GetInt32(6);
                        if (!drItems.IsDBNull(7)) t.MaintenanceLogin = drItems.GetString(7);
                        if (!drItems.IsDBNull(8)) t.MaintenancePassword = drItems.GetString(8);
                        if (!drItems.IsDBNull(9)) t.MaintenanceName = drItems.GetString(9);

                        if (!drItems.IsDBNull(10)) t.S1 = drItems.GetString(10);
                        if (!drItems.IsDBNull(11)) t.S2 = drItems.GetString(11);
                        if (!drItems.IsDBNull(12)) t.S3 = drItems.GetString(12);
                        if (!drItems.IsDBNull(13)) t.S4 = drItems.GetString(13);
                        if (!drItems.IsDBNull(14)) t.S5 = drItems.GetString(14);
                        if (!drItems.IsDBNull(15)) t.S6 = drItems.GetString(15);
                        if (!drItems.IsDBNull(16)) t.level = drItems.GetInt32(16);
                    }
                    else
                    {
                        error = "cannot find PlayerPC in Database";
                    }
                    // Closing the reader here also closes the connection, because of
                    // CloseConnection.
                    drItems.Close();
                    drItems.Dispose();
                    drItems = null;
                }
            }
            catch (System.Exception ex)
            {
                // res may already hold the PC name if the failure happened after column 1 was
                // read, so a non-empty result does not prove that t is complete.
                error = ex.Message;
            }
            finally
            {
                if (db != null)
                {
                    // The Open check avoids closing twice when the reader has already closed the
                    // connection. Dispose runs in every case.
                    if (db.State == System.Data.ConnectionState.Open) db.Close();
                    db.Dispose();
                    
                }
            }
            return res;
        }

        /// <summary>
        /// Renames a Computers row and moves it to another company using two separate UPDATE
        /// statements on one connection, with no transaction. If the second statement fails, the
        /// new name stays saved. The method always returns the empty string, so success or failure
        /// shows only through error.
        /// </summary>
        public string updatePlayerPCSQL(int id, string machineCode, string nameComplet, int myCompanyID)
        {
            string res = "";

            System.Data.SqlClient.SqlConnection db = null;
            if (ok != 1) return res;

            string name;

            // Only the text before the first '¤' becomes the name. For example, "PC12¤extra"
            // stores "PC12", and a string without '¤' is stored whole. A null nameComplet throws
            // here, before the try block, so that exception reaches the caller instead of error.
            int pos = nameComplet.IndexOf('¤');
            if (pos!=-1)
            {
                name =  nameComplet.Substring(0, pos);
            }
            else
            {
                name = nameComplet;
            }


            try
            {
                db = new System.Data.SqlClient.SqlConnection(myConnectionString);
                if (db != null)
                {
                    db.Open();

                    // The new name goes through @PCName, and the counter ID is written into the
                    // SQL text.
                    string myQuery = "UPDATE Computers SET PCName=@PCName WHERE ((Computers.counterID)=" + id + ");";
                    System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(myQuery);
                    cmd.Parameters.AddWithValue("@PCName", name);
                    cmd.Connection = db;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();

                    // The company ID is put inside quotes, so the server receives a string literal
                    // and converts it implicitly to the column's type.
                    myQuery = "UPDATE Computers SET company_ID='" + myCompanyID + "' WHERE ((Computers.counterID)=" + id + ");";
                    cmd = new System.Data.SqlClient.SqlCommand(myQuery);
                    cmd.Connection = db;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();


                }
            }
            catch (System.Exception ex)
            {
                // The message of whichever UPDATE failed is kept. The method still returns the
                // empty string.
                error = ex.Message;
            }
            finally
            {
                if (db != null)
                {
                    if (db.State == System.Data.ConnectionState.Open) db.Close();
                    db.Dispose();
                    
                }
            }
            return res;
        }

        /// <summary>
        /// Reads every company ordered by name into three parallel lists, then finds the entry
        /// whose ID equals companyID. A company with master 0 receives the full lists. Any other
        /// company has its result lists filled by getCompaniesList1 from the found index. When no
        /// entry matches, res.error is set instead.
        /// </summary>
        public BraraLinResponseGetCompaniesEVW getCompaniesListEVWSQL(int companyID)
        {

            System.Data.SqlClient.SqlConnection db = null;

            BraraLinResponseGetCompaniesEVW res = new BraraLinResponseGetCompaniesEVW();

            // The three lists stay index-aligned: position n in id, master and name always
            // describes the same Companies row.
            System.Collections.Generic.List<int> id = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<int> master = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<string> name = new System.Collections.Generic.List<string>();

            // The result carries the shared error text, so the caller can see why nothing was
            // read.
            if (ok != 1)
            {
                res.error = error;
                return res;
            }
            try
            {
                db = new System.Data.SqlClient.SqlConnection(myConnectionString);
                if (db != null)
                {
                    db.Open();
                    string myQuery = "SELECT * FROM Companies ORDER BY Companies.Name;";
                    System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(myQuery);
                    cmd.Connection = db;

                    System.Data.SqlClient.SqlDataReader drItems = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (drItems.Read())
                    {

                        // Columns are read by name, not position. A NULL value becomes an empty
                        // string through DBNull's ToString before it reaches myIntParse.
                        id.Add(myIntParse(drItems["companyID"].ToString()));
                        master.Add(myIntParse(drItems["master_companyID"].ToString()));
                        name.Add(drItems["Name"].ToString());

                       
                    }
                    drItems.Close();
                    drItems.Dispose();
                    drItems = null;


                    // ii is declared outside the loop so that its final value can show, after the
                    // loop, whether a match was found.
                    int ii = 0;
                    for (ii = 0; ii < id.Count; ii++)
                    {
                        if (id[ii] == companyID)
                        {
                            // A master ID of 0 means the result receives the whole company list,
                            // using the same list instances that were filled above.
                            if (master[ii] == 0)
                            {
                                res.id = id;
                                res.master = master;
                                res.name = name;
                            }
                            else
                            {
                                // res's own list fields are passed by reference together with the
                                // matched index and the full lists, so whatever getCompaniesList1
                                // assigns becomes the result.
                                getCompaniesList1(ref res.id, ref res.master, ref res.name, ii, id, master, name);

                            }


                            // Only the first entry with the requested ID is used.
                            break;
                        }
                    }
                    // ii equals id.Count only when the loop ended without a break. For example,
                    // with three companies and no match, ii stops at 3 and the error is set. An
                    // empty table gives 0 == 0 and sets the same error.
                    if (ii >= id.Count)
                    {
                        res.error = "cannot find master company";
                    }
                }

            }
            catch (System.Exception ex)
            {
                // Exceptions from Open, the query or getCompaniesList1 end up in res.error. Any
                // lists already assigned to res stay there.
                res.error = ex.Message;
            }
            finally
            {
                if (db != null)
                {
                    if (db.State == System.Data.ConnectionState.Open) db.Close();
                    db.Dispose();
                }
            }
            return res;

        }

        /// <summary>
        /// Runs one administrative command encoded as "number!arguments". The leading number
        /// selects one of eight operations, and the rest of the string holds that operation's
        /// arguments. The reply string depends on the command. An empty string means the message
        /// was malformed, the number was unknown, or the operation failed, with error telling which
        /// failure occurred.
        /// </summary>
        public string sendCommandDatabaseSQL(string mes)
        {
            string res = "";
            string v = "";

            int com = 0;
            System.Data.SqlClient.SqlConnection db = null;
            if (ok != 1) return res;
            try
            {
                db = new System.Data.SqlClient.SqlConnection(myConnectionString);
                if (db != null)
                {
                    db.Open();

                    // A '!' is required and must not be the first character. A message such as
                    // "abc" or "!5" opens and closes the connection and returns the empty string.
                    int i = mes.IndexOf('!');
                    if (i != -1 && i != 0)
                    {
                        // v takes the command number and mes keeps everything after the first '!',
                        // so each branch below parses only its own arguments.
                        v = mes.Substring(0, i);
                        mes = mes.Substring(i + 1);
                        com = myIntParse(v);


                        // Example: "1!4!Shop!pw" gives masterID 4, name "Shop" and password "pw".
                        // Everything after the second '!' becomes the password, including any
                        // further '!' characters.
                        if (com == 1)  //  com:1!masterID!name!password   create account Manager
                        {
                            try
                            {
                                // If a required '!' is missing, IndexOf returns -1 and Substring
                                // throws. The inner catch records that in error, and res stays
                                // empty.
                                i = mes.IndexOf('!');
                                v = mes.Substring(0, i);
                                mes = mes.Substring(i + 1);
                                int masterID = myIntParse(v);

                                i = mes.IndexOf('!');
                                string name = mes.Substring(0, i);

                                string password = mes.Substring(i + 1);

                                // The name and password go through parameters, and the master ID
                                // is written into the SQL text as a quoted literal.
                                string myQuery = "INSERT INTO Companies([Name], [password],[master_companyID]) VALUES (@Name,@password,'" + masterID + "');";
                                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(myQuery);
                                // An explicit Size of 50 on an NVarChar parameter makes SqlClient
                                // send at most 50 characters, so longer names or passwords are cut
                                // off.
                                cmd.Parameters.Add("@Name", System.Data.SqlDbType.NVarChar, 50).Value = name;
                                cmd.Parameters.Add("@password", System.Data.SqlDbType.NVarChar, 50).Value = password;

                                cmd.Connection = db;
                                cmd.ExecuteNonQuery();

                                // The second statement runs on the same connection and session, so
                                // @@Identity returns the last identity value generated there,
                                // which gives the new row's ID. The reply then looks like "ok:57".
                                string mySQL = "Select @@Identity";
                                cmd.CommandText = mySQL;
                                int _myID = System.Convert.ToInt32(cmd.ExecuteScalar());

                                cmd.Dispose();


                                res = "ok:" + _myID;
                            }
                            catch (System.Exception ex)
                            {
                                error = ex.Message;
                            }
                        }
                        else
                        if (com == 2) //  com:2!companyID!name!password   update company
                        {
                            // Example: "2!12!Shop!pw" sets the name and password of company 12.
                            // The parsing is the same as in command 1, so a missing '!' throws and
                            // is recorded in error.
                            try
                            {
                                i = mes.IndexOf('!');
                                v = mes.Substring(0, i);
                                mes = mes.Substring(i + 1);
                                int id = myIntParse(v);

                                i = mes.IndexOf('!');
                                string name = mes.Substring(0, i);

                                string password = mes.Substring(i + 1);

                                string myQuery = "UPDATE Companies SET Companies.[Name]=@Name, Companies.[password]=@password WHERE ((Companies.companyID)=" + id + ");";
                                // res holds the query text before the command runs. If
                                // ExecuteNonQuery throws, the caller receives this text rather
                                // than an empty string.
                                res = myQuery;

                                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(myQuery);
                                cmd.Parameters.Add("@Name", System.Data.SqlDbType.NVarChar, 50).Value = name;
                                cmd.Parameters.Add("@password", System.Data.SqlDbType.NVarChar, 50).Value = password;
                                cmd.Connection = db;
                                cmd.ExecuteNonQuery();
                                cmd.Dispose();

                                // The success reply repeats the query, the name and the password,
                                // and it begins with "ok" even when no row has that ID.
                                res = "ok myQuery:" + myQuery + " name:" + name + " password:" + password;
                            }
                            catch (System.Exception ex)
                            {
                                error = ex.Message;
                            }
                        }
                        else
                        if (com == 3) //  com:3! companyID:resetCompany
                        {
                            try
                            {
                                // Example: "3!12" deletes company 12. The whole remainder of the
                                // message is parsed as the ID. Only the Companies row is removed
                                // here.
                                int id = myIntParse(mes);

                                string myQuery = "DELETE FROM Companies WHERE ((Companies.companyID)=" + id + ");";
                                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(myQuery);
                                cmd.Connection = db;
                                cmd.ExecuteNonQuery();
                                cmd.Dispose();



                                res = "ok";
                            }
                            catch (System.Exception ex)
                            {
                                error = ex.Message;
                            }
                        }
                        // This starts a new if chain because there is no else before it. Since com
                        // holds a single value, at most one branch still runs.
                        if (com == 4) //  com:4!id,id,...   supprimer les postes
                        {
                            try
                            {
                                // Example: "4!3,8,9" deletes computers 3, 8 and 9, each with its
                                // own command. A remainder with no comma is treated as one ID by
                                // the else branch.
                                int iii = mes.IndexOf(',');
                                if (iii != -1)
                                {
                                    while (mes != null && mes != "")
                                    {
                                        iii = mes.IndexOf(',');
                                        string v1;
                                        // The last piece has no comma after it. Setting mes to
                                        // null ends the loop. A trailing comma, as in "3,8,",
                                        // leaves an empty mes and also ends the loop.
                                        if (iii == -1)
                                        {
                                            v1 = mes;
                                            mes = null;
                                        }
                                        else
                                        {
                                            v1 = mes.Substring(0, iii);
                                            mes = mes.Substring(iii + 1);
                                        }

                                        int id = myIntParse(v1);

                                        string myQuery = "DELETE FROM Computers WHERE ((Computers.counterID)=" + id + ");";
                                        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(myQuery);
                                        cmd.Connection = db;
                                        // Each delete is its own statement with no transaction. If
                                        // one throws, the earlier deletes stay done, the rest are
                                        // skipped, and res stays empty.
                                        cmd.ExecuteNonQuery();
                                        cmd.Dispose();
                                    }
                                }
                                else
                                {
                                    int id = myIntParse(mes);

                                    string myQuery = "DELETE FROM Computers WHERE ((Computers.counterID)=" + id + ");";
                                    System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(myQuery);
                                    cmd.Connection = db;
                                    cmd.ExecuteNonQuery();
                                    cmd.Dispose();

                                }


                                res = "ok";
                            }
                            catch (System.Exception ex)
                            {
                                error = ex.Message;
                            }
                        }
                        else
                        if (com == 5)
                        {
                            try
                            {
                                // Example: "5!12" returns "com:5!" followed by company 12's stored
                                // password. When no row has that ID, the reply carries an error
                                // text that includes the query.
                                int id = myIntParse(mes);

                                string myQuery = "SELECT * FROM Companies WHERE (Companies.companyID)=" + id + ";";
                                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(myQuery);
                                cmd.Connection = db;

                                // CloseConnection is harmless here because this branch runs no
                                // further command. Closing the reader also closes db.
                                System.Data.SqlClient.SqlDataReader drItems = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                                if (drItems.Read())
                                {
                                    res = "com:5!" + drItems["password"].ToString();
                                }
                                else
                                {
                                    res = "com:5!error:id not found in database (" + myQuery + ")";
                                }


                                drItems.Close();
                                drItems.Dispose();
                                drItems = null;


                            }
                            catch (System.Exception ex)
                            {
                                error = ex.Message;
                            }
                        }
                        else
                        if (com == 6) //  com:6 supprimer les postes non enregistres// 
                        {
                            try
                            {
                                // Deletes every computer whose company_ID is 0. The literal 0 is
                                // concatenated into the SQL text.
                                string myQuery = "DELETE FROM Computers WHERE ((Computers.company_ID)=" + 0 + ");";
                                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(myQuery);
                                cmd.Connection = db;
                                cmd.ExecuteNonQuery();
                                cmd.Dispose();

                                res = "ok";
                            }
                            catch (System.Exception ex)
                            {
                                error = ex.Message;
                            }
                        }
                        else
                        if (com == 7) //  com:id      suppression customer
                        {
                            try
                            {
                                // Uses the same comma-list parsing as command 4, but removes rows
                                // from Customers by their compteur column. For example, "7!5,6"
                                // deletes customers 5 and 6.
                                int iii = mes.IndexOf(',');
                                if (iii != -1)
                                {
                                    while (mes != null && mes != "")
                                    {
                                        iii = mes.IndexOf(',');
                                        string v1;
                                        if (iii == -1)
                                        {
                                            v1 = mes;
                                            mes = null;
                                        }
                                        else
                                        {
                                            v1 = mes.Substring(0, iii);
                                            mes = mes.Substring(iii + 1);
                                        }

                                        int id = myIntParse(v1);

                                        string myQuery = "DELETE FROM Customers WHERE ((Customers.compteur)=" + id + ");";
                                        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(myQuery);
                                        cmd.Connection = db;
                                        cmd.ExecuteNonQuery();
                                        cmd.Dispose();
                                    }
                                }
                                else
                                {
                                    int id = myIntParse(mes);

                                    string myQuery = "DELETE FROM Customers WHERE ((Customers.compteur)=" + id + ");";
                                    System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(myQuery);
                                    cmd.Connection = db;
                                    cmd.ExecuteNonQuery();
                                    cmd.Dispose();
                                }


                                res = "ok";
                            }
                            catch (System.Exception ex)
                            {
                                error = ex.Message;
                            }
                        }
                        else
                        if (com == 8) //  com:8!name           find computer
                        {
                            try
                            {

                                // This is a plain existence test. The name goes through a
                                // parameter, and any number of matching rows gives "com:8!found".
                                string myQuery = "SELECT * FROM Computers WHERE (Computers.PCName)=@PCName;";
                                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(myQuery);
                                cmd.Parameters.AddWithValue("@PCName", mes);
                                cmd.Connection = db;

                                System.Data.SqlClient.SqlDataReader drItems = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                                if (drItems.Read())
                                {
                                    res = "com:8!found";
                                }
                                else
                                {
                                    res = "com:8!not found";
                                }
                                // Closing the reader also closes db, because of CloseConnection.
                                // The reader is not disposed here.
                                drItems.Close();
                            }
                            catch (System.Exception ex)
                            {
                                error = ex.Message;
                            }
                        }
                    }
                }

            }
            catch (System.Exception ex)
            {
                // This outer catch handles failures outside the per-command blocks, such as a
                // failed Open or a null message.
                error = ex.Message;
            }
            finally
            {
                if (db != null)
                {
                    if (db.State == System.Data.ConnectionState.Open) db.Close();
                    db.Dispose();
                }
            }
            return res;
        }
        /// <summary>
        /// Returns every computer of the given companies as objects. It runs one query per company
        /// ID, so the results are grouped in the order of companyIDs and sorted by PCName within
        /// each group. Duplicate IDs produce duplicate entries, and an empty array produces an
        /// empty list. A null array throws inside the try block, so the method returns an empty
        /// list with error set.
        /// </summary>
        public System.Collections.Generic.List<BraraLinResponseComputersEVW> getPlayerPCList1SQL(int[] companyIDs)
        {
            System.Collections.Generic.List<BraraLinResponseComputersEVW> res = new System.Collections.Generic.List<BraraLinResponseComputersEVW>();

            System.Data.SqlClient.SqlConnection db = null;
            if (ok != 1) return res;
            try
            {
                db = new System.Data.SqlClient.SqlConnection(myConnectionString);
                if (db != null)
                {
                    db.Open();

                    for (int ii = 0; ii < companyIDs.Length; ii++)
                    {
                        string myQuery = "SELECT * FROM Computers WHERE (Computers.company_ID=" + companyIDs[ii] + ") ORDER BY Computers.PCName;";
                        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(myQuery);
                        cmd.Connection = db;

                        // No CloseConnection is used here, because the same connection serves the
                        // next company's query. The reader must be closed before the next
                        // ExecuteReader, since a connection allows only one open reader unless
                        // multiple active result sets are enabled.
                        System.Data.SqlClient.SqlDataReader drItems = cmd.ExecuteReader();
                        while (drItems.Read())
                        {


                            BraraLinResponseComputersEVW t = new BraraLinResponseComputersEVW();

                            // The column positions are the same as in findPlayerPCSQL. NULL
                            // columns leave the object's defaults in place.
                            if (!drItems.IsDBNull(0)) t.counterID = drItems.GetInt32(0);
                            if (!drItems.IsDBNull(1)) t.PCName = drItems.GetString(1);
                            if (!drItems.IsDBNull(2)) t.machineCode = drItems.GetString(2);
                            if (!drItems.IsDBNull(3)) t.type = drItems.GetInt32(3);
                            if (!drItems.IsDBNull(4)) t.company_ID = drItems.GetInt32(4);

                            if (!drItems.IsDBNull(5)) t.Description = drItems.GetString(5);

                            if (!drItems.IsDBNull(6)) t.MaintenanceType = drItems.GetInt32(6);
                            if (!drItems.IsDBNull(7)) t.MaintenanceLogin = drItems.GetString(7);
                            if (!drItems.IsDBNull(8)) t.MaintenancePassword = drItems.GetString(8);
                            if (!drItems.IsDBNull(9)) t.MaintenanceName = drItems.GetString(9);
                            if (!drItems.IsDBNull(10)) t.S1 = drItems.GetString(10);
                            if (!drItems.IsDBNull(11)) t.S2 = drItems.GetString(11);
                            if (!drItems.IsDBNull(12)) t.S3 = drItems.GetString(12);
                            if (!drItems.IsDBNull(13)) t.S4 = drItems.GetString(13);
                            if (!drItems.IsDBNull(14)) t.S5 = drItems.GetString(14);
                            if (!drItems.IsDBNull(15)) t.S6 = drItems.GetString(15);
                            if (!drItems.IsDBNull(16)) t.level = drItems.GetInt32(16);
                            res.Add(t);

                        }
                        drItems.Close();
                        drItems.Dispose();
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The list returned after a failure still holds every row read before the
                // exception.
                error = ex.Message;
            }
            finally
            {
                if (db != null)
                {
                    if (db.State == System.Data.ConnectionState.Open) db.Close();
                    db.Dispose();
                }
            }
            return res;
        }


        /// <summary>
        /// Returns the computer with the given counter ID, or null when ok is not 1, when no row
        /// matches, or when the query fails before any row is read.
        /// </summary>
        public  BraraLinResponseComputersEVW getPlayerPCSQL(int ID)
        {
            
            BraraLinResponseComputersEVW res = null;
            System.Data.SqlClient.SqlConnection db = null;
            if (ok != 1) return res;
            try
            {
                db = new System.Data.SqlClient.SqlConnection(myConnectionString);
                if (db != null)
                {
                    db.Open();

                    string myQuery = "SELECT * FROM Computers WHERE (Computers.counterID=" + ID + ") ;";
                    System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(myQuery);
                    cmd.Connection = db;

                    System.Data.SqlClient.SqlDataReader drItems = cmd.ExecuteReader();
                    // The loop reads every matching row and builds a new object for each, so if
                    // several rows share the ID, the last one read is returned.
                    while (drItems.Read())
                    {

                        res = new BraraLinResponseComputersEVW();

                        if (!drItems.IsDBNull(0)) res.counterID = drItems.GetInt32(0);
                        if (!drItems.IsDBNull(1)) res.PCName = drItems.GetString(1);
                        if (!drItems.IsDBNull(2)) res.machineCode = drItems.GetString(2);
                        if (!drItems.IsDBNull(3)) res.type = drItems.GetInt32(3);
                        if (!drItems.IsDBNull(4)) res.company_ID = drItems.GetInt32(4);

                        if (!drItems.IsDBNull(5)) res.Description = drItems.GetString(5);

                        if (!drItems.IsDBNull(6)) res.MaintenanceType = drItems.GetInt32(6);
                        if (!drItems.IsDBNull(7)) res.MaintenanceLogin = drItems.GetString(7);
                        if (!drItems.IsDBNull(8)) res.MaintenancePassword = drItems.GetString(8);
                        if (!drItems.IsDBNull(9)) res.MaintenanceName = drItems.GetString(9);
                        if (!drItems.IsDBNull(10)) res.S1 = drItems.GetString(10);
                        if (!drItems.IsDBNull(11)) res.S2 = drItems.GetString(11);
                        if (!drItems.IsDBNull(12)) res.S3 = drItems.GetString(12);
                        if (!drItems.IsDBNull(13)) res.S4 = drItems.GetString(13);
                        if (!drItems.IsDBNull(14)) res.S5 = drItems.GetString(14);
                        if (!drItems.IsDBNull(15)) res.S6 = drItems.GetString(15);
                        if (!drItems.IsDBNull(16)) res.level = drItems.GetInt32(16);
                    }
                    drItems.Close();
                    drItems.Dispose();
                }
            }
            catch (System.Exception ex)
            {
                // If a Get call throws after res was created, the partly filled object is still
                // returned alongside error.
                error = ex.Message;
            }
            finally
            {
                if (db != null)
                {
                    if (db.State == System.Data.ConnectionState.Open) db.Close();
                    db.Dispose();
                }
            }
            return res;
        }
        
        /// <summary>
        /// Stores the current local time in the S3 column of one computer, in day-month-year
        /// hours:minutes form, with ", Stop" appended when stop is true. Nothing is returned, so
        /// failures show only through error.
        /// </summary>
        public void metAJourDateDerniereActiviteSQL(int idComputer, bool stop)
        {
            System.Data.SqlClient.SqlConnection db = null;
            if (ok != 1) return;
            try
            {
                db = new System.Data.SqlClient.SqlConnection(myConnectionString);
                if (db != null)
                {
                    db.Open();

                    string myQuery = "UPDATE Computers SET [S3]=@S3";
                    myQuery += " WHERE (([counterID])=" + idComputer + ");";
                    System.Data.SqlClient.SqlCommand cmdInc = new System.Data.SqlClient.SqlCommand(myQuery);

                    System.DateTime myDate = System.DateTime.Now;
                    System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("fr-FR");
                    // The format "dd-MM-yyyy HH:mm" always produces 16 characters. The fr-FR
                    // culture supplies the ':' time separator.
                    string d = myDate.ToString("dd-MM-yyyy HH:mm", ci);

                    if (stop)
                    {
                        // With the suffix, the text is 22 characters long.
                        d += ", Stop";
                    }

                    // The parameter size is (length + 1) × 2, which is 34 for 16 characters and 46
                    // for 22. This is always larger than the text, so nothing is cut off.
                    int l = d.Length;
                    l++;

                    cmdInc.Parameters.Add("@S3", System.Data.SqlDbType.NVarChar, l * 2).Value = d;

                    cmdInc.Connection = db;
                    cmdInc.ExecuteNonQuery();
                    cmdInc.Dispose();
                }
            }
            catch (System.Exception ex)
            {
                error = ex.Message;
            }
            finally
            {
                if (db != null)
                {
                    if (db.State == System.Data.ConnectionState.Open) db.Close();
                    db.Dispose();
                }
            }
        }


        /// <summary>
        /// Sets the Level and S1 columns of one computer. It returns true once the UPDATE has run,
        /// even if no row has that counter ID, because the affected-row count is not checked. It
        /// returns false when ok is not 1 or an exception occurred.
        /// </summary>
        public bool saveComputerScheduleLevelSQL(int idComputer, int idLevel, string leveName)
        {
            System.Data.SqlClient.SqlConnection db = null;
            bool res = false;
            if (ok != 1) return res;
            try
            {
                db = new System.Data.SqlClient.SqlConnection(myConnectionString);
                if (db != null)
                {
                    db.Open();
                    // idLevel is written into the SQL text as a quoted literal, and the level name
                    // goes through @S1.
                    string myQuery = "UPDATE Computers SET [Level]='" + idLevel + "',[S1]=@S1";
                    myQuery += " WHERE (([counterID])=" + idComputer + ");";
                    System.Data.SqlClient.SqlCommand cmdInc = new System.Data.SqlClient.SqlCommand(myQuery);

                    // A null or empty name is stored as an empty string rather than NULL.
                    if (leveName == null || leveName == "")
                    {
                        cmdInc.Parameters.Add("@S1", System.Data.SqlDbType.NVarChar, 255).Value = "";

                    }
                    else
                    {
                        // The size is (length + 1) × 2, so "Night" gives 12. This is always at
                        // least the name's length, so the value is sent whole.
                        int l = leveName.Length;
                        l++;

                        cmdInc.Parameters.Add("@S1", System.Data.SqlDbType.NVarChar, l * 2).Value = leveName;
                    }
                    cmdInc.Connection = db;
                    cmdInc.ExecuteNonQuery();
                    cmdInc.Dispose();
                    res = true;
                }
            }
            catch (System.Exception ex)
            {
                error = ex.Message;
            }
            finally
            {
                if (db != null)
                {
                    if (db.State == System.Data.ConnectionState.Open) db.Close();
                    db.Dispose();
                }
            }
            return res;
        }

          

        /// <summary>
        /// Sets the PCName column of one computer and returns true once the UPDATE has run, whether
        /// or not a row matched.
        /// </summary>
        public bool saveComputerNameSQL(int idComputer, string PCName)
        {
            System.Data.SqlClient.SqlConnection db = null;
            bool res = false;
            if (ok != 1) return res;
            try
            {
                db = new System.Data.SqlClient.SqlConnection(myConnectionString);
                if (db != null)
                {
                    db.Open();
                    string myQuery = "UPDATE Computers SET [PCName]=@PCName";
                    myQuery += " WHERE (([counterID])=" + idComputer + ");";
                    System.Data.SqlClient.SqlCommand cmdInc = new System.Data.SqlClient.SqlCommand(myQuery);

                    // A null PCName throws here, inside the try block, so the method records error
                    // and returns false without touching the table.
                    int l = PCName.Length;
                    l++;

                    cmdInc.Parameters.Add("@PCName", System.Data.SqlDbType.NVarChar, l * 2).Value = PCName;
                    
                    cmdInc.Connection = db;
                    cmdInc.ExecuteNonQuery();
                    cmdInc.Dispose();
                    res = true;
                }
            }
            catch (System.Exception ex)
            {
                error = ex.Message;
            }
            finally
            {
                if (db != null)
                {
                    if (db.State == System.Data.ConnectionState.Open) db.Close();
                    db.Dispose();
                }
            }
            return res;
        }
        /// <summary>
        /// Writes the maintenance fields, the level and S1 to S6 from the object into its row,
        /// found by computer.counterID. PCName, machineCode, type, company_ID and Description are
        /// left unchanged. A null computer throws while the query is being built, which is caught,
        /// so the method returns false.
        /// </summary>
        public bool saveComputerSQL(BraraLinResponseComputersEVW computer)
        {



            System.Data.SqlClient.SqlConnection db = null;
            bool res = false;
            if (ok != 1) return res;
            try
            {
                db = new System.Data.SqlClient.SqlConnection(myConnectionString);
                if (db != null)
                {
                    db.Open();
                    // MaintenanceType and level are written into the SQL text as quoted literals.
                    // All string fields go through parameters.
                    string myQuery = "UPDATE Computers SET [MaintenanceType]='" + computer.MaintenanceType + "',[Level]='" + computer.level + "',[MaintenanceLogin]=@MaintenanceLogin,[MaintenancePassword]=@MaintenancePassword,[MaintenanceName]=@MaintenanceName,[S1]=@S1,[S2]=@S2,[S3]=@S3,[S4]=@S4,[S5]=@S5,[S6]=@S6";
                    myQuery += " WHERE (([counterID])=" + computer.counterID + ");";
                    System.Data.SqlClient.SqlCommand cmdInc = new System.Data.SqlClient.SqlCommand(myQuery);

                    // Every string field follows the same rule: null or empty is stored as an
                    // empty string with size 255, and any other value gets size (length + 1) × 2,
                    // which is always large enough to send it whole.
                    if (computer.MaintenanceLogin == null || computer.MaintenanceLogin == "")
                    {
                        cmdInc.Parameters.Add("@MaintenanceLogin", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    }
                    else
                    {
                        int l = computer.MaintenanceLogin.Length;
                        l++;

                        cmdInc.Parameters.Add("@MaintenanceLogin", System.Data.SqlDbType.NVarChar, l * 2).Value = computer.MaintenanceLogin;
                    }

                    if (computer.MaintenancePassword == null || computer.MaintenancePassword == "")
                    {
                        cmdInc.Parameters.Add("@MaintenancePassword", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    }
                    else
                    {
                        int l = computer.MaintenancePassword.Length;
                        l++;

                        cmdInc.Parameters.Add("@MaintenancePassword", System.Data.SqlDbType.NVarChar, l * 2).Value = computer.MaintenancePassword;
                    }

                    if (computer.MaintenanceName == null || computer.MaintenanceName == "")
                    {
                        cmdInc.Parameters.Add("@MaintenanceName", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    }
                    else
                    {
                        int l = computer.MaintenanceName.Length;
                        l++;

                        cmdInc.Parameters.Add("@MaintenanceName", System.Data.SqlDbType.NVarChar, l * 2).Value = computer.MaintenanceName;
                    }

                    if (computer.S1 == null || computer.S1 == "")
                    {
                        cmdInc.Parameters.Add("@S1", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    }
                    else
                    {
                        int l = computer.S1.Length;
                        l++;

                        cmdInc.Parameters.Add("@S1", System.Data.SqlDbType.NVarChar, l * 2).Value = computer.S1;
                    }

                    if (computer.S2 == null || computer.S2 == "")
                    {
                        cmdInc.Parameters.Add("@S2", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    }
                    else
                    {
                        int l = computer.S2.Length;
                        l++;

                        cmdInc.Parameters.Add("@S2", System.Data.SqlDbType.NVarChar, l * 2).Value = computer.S2;
                    }

                    if (computer.S3 == null || computer.S3 == "")
                    {
                        cmdInc.Parameters.Add("@S3", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    }
                    else
                    {
                        int l = computer.S3.Length;
                        l++;

                        cmdInc.Parameters.Add("@S3", System.Data.SqlDbType.NVarChar, l * 2).Value = computer.S3;
                    }

                    if (computer.S4 == null || computer.S4 == "")
                    {
                        cmdInc.Parameters.Add("@S4", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    }
                    else
                    {
                        int l = computer.S4.Length;
                        l++;

                        cmdInc.Parameters.Add("@S4", System.Data.SqlDbType.NVarChar, l * 2).Value = computer.S4;
                    }

                    if (computer.S5 == null || computer.S5 == "")
                    {
                        cmdInc.Parameters.Add("@S5", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    }
                    else
                    {
                        int l = computer.S5.Length;
                        l++;

                        cmdInc.Parameters.Add("@S5", System.Data.SqlDbType.NVarChar, l * 2).Value = computer.S5;
                    }

                    if (computer.S6 == null || computer.S6 == "")
                    {
                        cmdInc.Parameters.Add("@S6", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    }
                    else
                    {
                        int l = computer.S6.Length;
                        l++;

                        cmdInc.Parameters.Add("@S6", System.Data.SqlDbType.NVarChar, l * 2).Value = computer.S6;
                    }

                    cmdInc.Connection = db;
                    cmdInc.ExecuteNonQuery();
                    cmdInc.Dispose();
                    // The result is true once the command has run, whether or not a row with that
                    // counterID exists.
                    res = true;
                }
            }
            catch (System.Exception ex)
            {
                error = ex.Message;
            }
            finally
            {
                if (db != null)
                {
                    if (db.State == System.Data.ConnectionState.Open) db.Close();
                    db.Dispose();
                }
            }
            return res;
        }
        /// <summary>
        /// Builds a '!'-separated text list of the computers of the given companies, skipping rows
        /// whose type is 1. The text starts with the value of bufVX[8], and each computer adds
        /// "!PCName!counterID!companyID". For example, with bufVX[8] at 0 and one computer "PC1"
        /// with ID 7 in company 3, the result is "60!PC1!7!3".
        /// </summary>
        public string getPlayerPCListSQL(int[] companyIDs)
        {
            string res = "";

            System.Data.SqlClient.SqlConnection db = null;
            if (ok != 1) return res;

            // This writes 60 back into the shared bufVX array whenever the slot holds 0, so later
            // readers of bufVX[8] see the new value as well. The prefix is set before the
            // connection opens, so even a failed query returns it.
            if (bufVX[8] == 0) bufVX[8] = 60;
            res = bufVX[8].ToString();

            try
            {
                db = new System.Data.SqlClient.SqlConnection(myConnectionString);
                if (db != null)
                {
                    db.Open();

                    for (int ii = 0; ii < companyIDs.Length; ii++)
                    {
                        string myQuery = "SELECT * FROM Computers WHERE (Computers.company_ID=" + companyIDs[ii] + ") ORDER BY Computers.PCName;";
                        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(myQuery);
                        cmd.Connection = db;

                        // The reader is closed at the end of each pass, before the next company's
                        // query runs on the same connection.
                        System.Data.SqlClient.SqlDataReader drItems = cmd.ExecuteReader();
                        while (drItems.Read())
                        {

                            // The type column is read by name through myIntParse. Rows whose type
                            // parses to 1 add nothing.
                            if (myIntParse( drItems["type"].ToString()) == 1)
                            {
                            }
                            else
                            {
                                // The reader's indexer returns DBNull.Value rather than null for
                                // NULL columns, so this test passes for every row, and a NULL name
                                // or ID is appended as empty text.
                                if (drItems["PCName"] != null && drItems["counterID"] != null )
                                {
                                    res += "!" + drItems["PCName"].ToString();
                                    res += "!" + drItems["counterID"].ToString();
                                    res += "!" + companyIDs[ii];
                                }
                            }
                        }
                        drItems.Close();
                        drItems.Dispose();
                    }
                }
            }
            catch (System.Exception ex)
            {
                // After a failure, the text built so far is returned together with error.
                error = ex.Message;
            }
            finally
            {
                if (db != null)
                {
                    if (db.State == System.Data.ConnectionState.Open) db.Close();
                    db.Dispose();
                }
            }
            return res;
        }

    }
}
