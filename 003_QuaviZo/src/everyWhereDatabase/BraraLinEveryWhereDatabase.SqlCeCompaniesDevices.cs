/*
 * Implements the SQL Server Compact side of the class: loading the general options, checking a
 * company's name and password, reading and rewriting company rows, and finding or registering
 * devices in the Computers table. chargeOptionsCE has to succeed first, because it is the only
 * method here that sets ok to 1, and every other method returns "0", "not ok" or false until then.
 * Each method opens its own connection from myConnectionString, reports failures by writing a
 * message to error instead of throwing, and closes and disposes the connection in finally. The
 * device methods read the company key through searchKey, take a device limit from it through
 * extraitMatru, count the existing Computers rows and insert a new row only while that count is
 * under the limit.
 */
using System;


using System.Data;
using System.Data.SqlServerCe;


namespace everyWhereDatabase
{


	public partial class BraraLinEveryWhereDatabase
	{

       /// <summary>
       /// Fills bufSX and bufVX from the first row of mainOptions and returns true only when such a
       /// row exists. Slot i comes from the columns numbered i + 1, so bufSX[0] is read from bufSX1
       /// and bufVX[29] from bufVX30. With an empty table, ok and the buffers are left untouched. A
       /// missing column throws partway through the loop, leaving the earlier slots filled and ok
       /// unset.
       /// </summary>
       public bool chargeOptionsCE()
        {
            SqlCeConnection myConnection = null;

         bool result = false;

            try
            {

                myConnection = new SqlCeConnection(myConnectionString);

                if(myConnection!=null)
                 {

                    myConnection.Open();

                    string myQuery = "SELECT * FROM mainOptions;";
                    SqlCeCommand myCommand = new SqlCeCommand(myQuery);
                    myCommand.Connection = myConnection;
                    SqlCeDataReader myReader;
                    // CloseConnection makes closing the reader also close the connection, which is
                    // why finally checks State before calling Close.
                    myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
                    
                    int nf = myReader.FieldCount;

                    // Only the first row counts; any further rows of mainOptions are ignored.
                    if (myReader.Read())
                    {
                        int  i;
                        for (i = 0; i < optionsNumber; i++)
                        {
                            string nC = "bufSX" + (i + 1);

                            // A database NULL arrives as DBNull rather than null, so it passes
                            // this test and its ToString gives an empty string.
                            if(myReader[nC]!=null)
                             {
                                bufSX[i]=myReader[nC].ToString();
                             }

                            nC = "bufVX" + (i + 1);

                            if (myReader[nC] != null)
                            {
                                string nV=myReader[nC].ToString();
                                // The text is converted with myIntParse, so how a blank or
                                // non-numeric value ends up in bufVX depends on that helper.
                                bufVX[i] = myIntParse(nV);
                            
                            }
                        }

                        // This is the only place in this part of the class that sets ok, and it
                        // runs only after all 30 pairs have been read without an exception.
                        ok = 1;
                        result = true;
                    }
                    myReader.Close();
                    myCommand.Dispose();
                }

             }
            catch (Exception e)
            {
                // The exception is stored rather than thrown, so callers learn of a failure only
                // from the false result and the error field.
                error = e.Message;

            }
            finally
            {
                // Runs on success and on failure, so the connection is released even when Open or
                // the query throws.
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();

                    }

                    myConnection.Dispose();
                }
            }

            return result;
        }

       
  

        /// <summary>
        /// Returns the companyID whose Name and password both equal the arguments, as text. It
        /// returns "0" when nothing matches, when the options are not loaded or when an exception
        /// occurs.
        /// </summary>
        public string ConnectCE(string myPassword, string myCompany)
        {

            string result = "0";

            SqlCeConnection myConnection = null;

            if (ok != 1)
                return result;

            try
            {

                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection!=null)
                {
                    myConnection.Open();
                    // updateDatabaseDefinitionCE runs on the open connection before the lookup, so
                    // it happens on every login attempt. The connection is passed by ref, so that
                    // call may replace it.
                    updateDatabaseDefinitionCE(ref myConnection);
                    string myQuery = "SELECT * FROM Companies WHERE (((Companies.Name)=?) AND ((Companies.password)=?));";
                    SqlCeCommand myCommand = new SqlCeCommand(myQuery);
                    // A null name or password is sent as an empty string, so it matches only a row
                    // whose stored value is empty. The parameters are added in the same order as
                    // the two placeholders in the query.
                    myCommand.Parameters.AddWithValue("@Name", (object)myCompany ?? "");
                    myCommand.Parameters.AddWithValue("@password", (object)myPassword ?? "");
                    myCommand.Connection = myConnection;
                    SqlCeDataReader myReader;
                    myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
                    if (myReader.Read())
                    {

                        // With several matching rows, the reader returns whichever comes first,
                        // and its companyID is used.
                        result = myReader["companyID"].ToString();
                    }
                    myReader.Close();
                    myCommand.Dispose();
                }

            }
            catch (Exception e)
            {
                error = e.Message;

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

            return result;
        }

        /// <summary>
        /// The same lookup as searchKey for SQL Server Compact: the key column of the Companies row
        /// with this companyID, or "0" when there is no row, the options are not loaded or the
        /// query fails.
        /// </summary>
        public string searchKeyCE(int id)
        {

            string result = "0";

            SqlCeConnection myConnection = null;

            if (ok != 1)
                return result;

            try
            {

                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // id is an int, so the text joined into the query is only digits, with an
                    // optional minus sign.
                    string myQuery = "SELECT * FROM Companies WHERE ((Companies.companyID)=" + id+");";
                    SqlCeCommand myCommand = new SqlCeCommand(myQuery);
                    myCommand.Connection = myConnection;
                    SqlCeDataReader myReader;
                    myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
                    if (myReader.Read())
                    {
                        result = myReader["key"].ToString();
                    }
                    myReader.Close();
                    myCommand.Dispose();
                }

            }
            catch (Exception e)
            {
                error = e.Message;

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

            return result;
        }




        /// <summary>
        /// Sets Name and password on the Companies row with this companyID. It returns "not ok"
        /// when the options are not loaded or the update throws, and "OK changeCompany" otherwise,
        /// including when no row has that id, because the affected-row count is ignored.
        /// </summary>
        public string changeCompanyCE(int id, string company, string password)
        {

            SqlCeConnection myConnection = null;

            if (ok != 1)
                return "not ok";

            try
            {

                myConnection = new SqlCeConnection(myConnectionString);

                
                
                if (myConnection != null)
                {
                    myConnection.Open();
                    
                    string myQuery;


                    // The id is joined into the text, while the new name and password are bound to
                    // the two placeholders, in that order.
                    myQuery = "UPDATE Companies SET Companies.[Name]=?, Companies.[password]=? WHERE ((Companies.companyID)=" + id + ");";
                    SqlCeCommand myCommand = new SqlCeCommand(myQuery);
                    myCommand.Parameters.AddWithValue("@Name", (object)company ?? "");
                    myCommand.Parameters.AddWithValue("@password", (object)password ?? "");
                    myCommand.Connection = myConnection;

                    myCommand.ExecuteNonQuery();

                    myCommand.Dispose();
                }

            }
            catch (Exception e)
            {
                error = e.Message;
                // finally still runs after this return, so the connection is released on the
                // failure path too.
                return "not ok";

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

            return "OK changeCompany";
        }



       /// <summary>
       /// Writes the same name, password and key into Companies and returns true once the update
       /// has run. Inside this method, error means the ref parameter, which hides the field of the
       /// same name, so messages go back to the caller and the field is left unchanged.
       /// </summary>
       public bool forceCompanyCE(string company, string password,string key,ref string error)
        {

            SqlCeConnection myConnection = null;
            bool result = false;
            error = "";
            if (ok != 1)
                return false;

            try
            {

                myConnection = new SqlCeConnection(myConnectionString);

                
                
                if (myConnection != null)
                {
                    myConnection.Open();
                    
                    string myQuery; 


                    // With no WHERE clause, this statement writes the given values into every row
                    // of Companies, not just one.
                    myQuery ="UPDATE Companies SET Companies.[Name]=?, Companies.[password]=?,Companies.[key]=?;";

                    SqlCeCommand myCommand = new SqlCeCommand(myQuery);

                    myCommand.Parameters.AddWithValue("@Name", (object)company ?? "");
                    myCommand.Parameters.AddWithValue("@password", (object)password ?? "");
        
                    // A null or empty key is stored as an empty string with a declared size of 50.
                    if ((key == null) || (key == ""))
                    {
                        myCommand.Parameters.Add("@key", SqlDbType.NVarChar, 50).Value = "";
                    }
                    else
                    {
                        int len = key.Length;
                        len++;
                        // The declared size is twice the length plus one character: for a
                        // 4-character key, len becomes 5 and the parameter size is 10.
                        myCommand.Parameters.Add("@key", SqlDbType.NVarChar, 2 * len).Value = key;
                    }

                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                    result = true;
                }
                

            }
            catch (Exception e)
            {
                error = e.Message;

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

            return result;
        }


        /// <summary>
        /// Replaces the key of one Companies row, using the same size rule as forceCompanyCE: an
        /// empty or null name gives "" with size 50, otherwise the size is 2 × (length + 1). It
        /// returns "not ok" only when the options are not loaded. Because the catch does not
        /// return, a failed update still returns "OK changeCompany", and the failure is visible
        /// only in error.
        /// </summary>
        public string changeKeyCE(int id, string name)
        {

            SqlCeConnection myConnection = null;

            if (ok != 1)
                return "not ok";

            try
            {

                myConnection = new SqlCeConnection(myConnectionString);

                if (myConnection != null)
                {
                    myConnection.Open();
                    
                    string myQuery = "UPDATE Companies SET Companies.[key]=?";
                    myQuery += " WHERE ((Companies.companyID)=" + id + ");";

                    SqlCeCommand myCommand = new SqlCeCommand(myQuery);

        
                    if ((name == null) || (name == ""))
                    {
                        myCommand.Parameters.Add("@key", SqlDbType.NVarChar, 50).Value = "";
                    }
                    else
                    {
                        int len = name.Length;
                        len++;
                        myCommand.Parameters.Add("@key", SqlDbType.NVarChar, 2 * len).Value = name;
                    }

                    myCommand.Connection = myConnection;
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
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();

                    }

                    myConnection.Dispose();
                }
            }

            return "OK changeCompany";
        }




        /// <summary>
        /// Returns the passwordforRegister column of the company with this id as text, or "0" when
        /// there is no such row, the options are not loaded or the query fails.
        /// </summary>
        public string findCompanyRegisterPasswordCE(int myCompanyID)
        {
            string result = "0";

            SqlCeConnection myConnection = null;

            if (ok != 1)
                return result;

            try
            {

                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();

                    string myQuery = "SELECT * FROM Companies WHERE (((Companies.companyID)=" + myCompanyID + "));";
                    SqlCeCommand myCommand = new SqlCeCommand(myQuery);
                    myCommand.Connection = myConnection;
                    SqlCeDataReader myReader;
                    myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
                    if (myReader.Read())
                    {

                        result = myReader["passwordforRegister"].ToString();
                    }
                    myReader.Close();
                    myCommand.Dispose();
                }

            }
            catch (Exception e)
            {
                error = e.Message;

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

            return result;
        }






        /// <summary>
        /// Finds or registers a device for one company and returns its counterID as text, or "0"
        /// when it is refused or fails. nameComplet holds a base name, optionally followed by
        /// further segments separated by '¤'. The base name, the machine code and the type identify
        /// an existing row. A new row is added only while fewer than the licensed number of rows of
        /// that type exist. When it is added, each extra segment gets its own row named
        /// base-segment with the same machine code, type and company.
        /// </summary>
        public string insertPlayerPCCE(string machineCode, string nameComplet, int type, int myCompanyID)
        {
            int result = 0;

            SqlCeConnection myConnection = null;

            if (ok != 1)
                return result.ToString();

            try
            {

                string name;
                // A null nameComplet throws here, and the outer catch turns that into a "0" result
                // with the message in error.
                int n = nameComplet.IndexOf('¤');

                if (n != -1)
                {

                    name = nameComplet.Substring(0, n);
                }
                else
                {
                    name = nameComplet;
                }

                // Default limit, also used when the company has no key or the key cannot be read.
                int maxPC = 2;

                string key = searchKey(myCompanyID);

                if (key != "0")
                {

                    string s1 = "";
                    string s2 = "";
                    string maxU = "";
                    string ExpirationDate = "";
                    string lastClaimDate = "";
                    string s6 = "";
                    string s7 = "";


                    // extraitMatru fills its ref arguments from the key and returns whether that
                    // worked. The value used as the limit is the one in the slot this code calls
                    // maxU, which here is the fourth ref argument.
                    if (extraitMatru(key, ref s1, ref s2, ref maxU, ref ExpirationDate, ref lastClaimDate, ref s6, ref s7))
                    {

                        try
                        {
                            maxPC = myIntParse(maxU);
                        }
                        catch { }

                    }

                }

                // The limit never drops below 2, so a key giving 0 or 1 still allows two devices
                // of this type.
                if (maxPC < 2) maxPC = 2;

                myConnection = new SqlCeConnection(myConnectionString);

                

                if (myConnection != null)
                {
                    myConnection.Open();

                    // Doubling single quotes keeps the name inside the quoted literal of the
                    // lookup below, so a name such as O'Neil is compared as typed.
                    string name2 = name.Replace("'","''");


                    string myQuery = "SELECT * FROM Computers WHERE (((Computers.PCName)='" + name2 + "') AND ((Computers.machineCode)=?) AND ((Computers.type)=" + type+ "));";
                    SqlCeCommand myCommand = new SqlCeCommand(myQuery);
                    myCommand.Parameters.AddWithValue("@machineCode", (object)machineCode ?? "");
                    myCommand.Connection = myConnection;

                    SqlCeDataReader myReader;

                    myReader = myCommand.ExecuteReader();

                    // An existing row is returned as it is: no count is made and no extra segment
                    // rows are added.
                    if (myReader.Read())
                    {

                        result = myIntParse(myReader["counterID"].ToString());
                        myReader.Close();
                        myReader.Dispose();
                       
                    }
                    else
                    {
                        myReader.Close();
                        myReader.Dispose();


                       
                           

                            int count = 0;
                            // The count covers every row of this type, whatever its company.
                            myQuery = "SELECT Count(Computers.counterID) as amount FROM Computers WHERE ((Computers.type)=" + type + ");";

                            try
                            {
                                SqlCeCommand z1 = new SqlCeCommand(myQuery);
                                z1.Connection = myConnection;

                                count = Convert.ToInt32(z1.ExecuteScalar());

                                z1.Dispose();
                            }
                            catch (Exception e)
                            {
                                // When the count query fails, count stays 0, so the insertion
                                // below still goes ahead.
                                error = "insertPlayerPC error getting number of devices in Computers " + e.Message;

                            }

                            // Example: with maxPC 2 and two rows of this type already present, the
                            // count is 2 and the request is refused, so result stays 0.
                            if (count >= maxPC)
                            {
                                error = "insertPlayerPC error inserting Device: too many devices! (" + count + "/" + maxPC + ")";


                            }
                            else
                            {

                                // The type and company id are joined into the text as quoted
                                // literals, while the name and machine code are bound to the two
                                // placeholders.
                                myQuery = "INSERT INTO Computers([PCName], [machineCode],[type],[company_ID]) VALUES (?, ?,'" + type + "','" + myCompanyID + "');";

                                SqlCeCommand myCommand1 = new SqlCeCommand(myQuery);


                                myCommand1.Parameters.Add("@PCName", SqlDbType.NVarChar, 50).Value = name;

                                myCommand1.Parameters.Add("@machineCode", SqlDbType.NVarChar, 50).Value = machineCode;

                                myCommand1.Connection = myConnection;
                                myCommand1.ExecuteNonQuery();

                                // The same command object is reused to read @@Identity on the same
                                // connection, which gives the counterID of the row just inserted,
                                // and that id becomes the result.
                                string myQuery1 = "Select @@Identity";
                                myCommand1.CommandText = myQuery1;

                                result = Convert.ToInt32(myCommand1.ExecuteScalar());
                                myCommand1.Dispose();


                        // Extra rows are added only here, after a successful main insert. Their
                        // ids are not returned, and they are not counted against maxPC before
                        // being written.
                        n = nameComplet.IndexOf('¤');
                            if (n != -1)
                            {

                                nameComplet = nameComplet.Substring(n + 1);


                                
                                // Example: "Hall¤A¤B" gives rows "Hall", "Hall-A" and "Hall-B". A
                                // trailing separator, as in "Hall¤", leaves an empty last segment
                                // and adds a row named "Hall-".
                                while (nameComplet != null)
                                {

                                    n = nameComplet.IndexOf('¤');
                                    if (n != -1)
                                    {

                                        name2 = nameComplet.Substring(0, n);
                                        nameComplet = nameComplet.Substring(n + 1);
                                    }
                                    else
                                    {
                                        name2 = nameComplet;
                                        nameComplet = null;
                                    }


                                    myQuery = "INSERT INTO Computers([PCName], [machineCode],[type],[company_ID]) VALUES (?, ?,'" + type + "','" + myCompanyID + "');";
                                    myCommand1 = new SqlCeCommand(myQuery);
                                    myCommand1.Parameters.Add("@PCName", SqlDbType.NVarChar, 50).Value = name + "-" + name2;

                                    myCommand1.Parameters.Add("@machineCode", SqlDbType.NVarChar, 50).Value = machineCode;
                                    myCommand1.Connection = myConnection;
                                    myCommand1.ExecuteNonQuery();
                                    myCommand1.Dispose();

                                }

                            }
                            }

                    }


                }

            }
            catch (Exception e)
            {
                error = e.Message;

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

            return result.ToString();
        }


        /// <summary>
        /// Finds or registers an Android device (type 2) by name and returns its counterID as text,
        /// or "0" when it is refused or fails. mustSetIP is only ever set to true here, never
        /// reset, so the caller's starting value survives when nothing differs. It becomes true
        /// when the stored address or MAC differs from the caller's, and whenever a new row is
        /// about to be inserted.
        /// </summary>
        public string findAndroidCE(string name, string machineCode,string mac,int myCompanyID, string ipC, ref bool mustSetIP)
        {

            int maxAndroid = 2;
            if (ok != 1)
                return "0";

            int type = 2;

            string key = searchKey(myCompanyID);

            if (key != "0")
            {

                string s1 = "";
                string maxU = "";
                string LastExportDate = "";
                string ExpirationDate = "";
                string lastClaimDate = "";
                string s6 = "";
                string s7 = "";


                // The limit comes from the slot this code calls maxU, which here is the second ref
                // argument passed to extraitMatru.
                if (extraitMatru(key, ref s1, ref maxU, ref LastExportDate, ref ExpirationDate, ref lastClaimDate, ref s6, ref s7))
                {

                    try
                    {
                        maxAndroid = myIntParse(maxU);
                    }
                    catch { }

                }

            }

            if (maxAndroid < 2) maxAndroid = 2;



            SqlCeConnection myConnection = null;

            int result = 0;
            // An empty machine code is replaced by the placeholder "Android", which the comparison
            // below treats as matching any stored code.
            if (machineCode == "")
            {
                machineCode = "Android";
            }

            try
            {

                
                
                myConnection = new SqlCeConnection(myConnectionString);
                
                
                if (myConnection != null)
                {
                    myConnection.Open();

                    string name2 = name.Replace("'", "''");

                    
                    
                    // The lookup uses only name and type, so a device with the same name but a
                    // different machine code still finds this row.
                    string myQuery = "SELECT * FROM Computers WHERE (((Computers.PCName)='" + name2 + "') AND ((Computers.type)=" + type+ "));";
                    
                    SqlCeCommand myCommand = new SqlCeCommand(myQuery);

                    

                    myCommand.Connection = myConnection;



            string machineCode1 = "";

            string S4 = "";

            string S5 = "";



                    
                    
                    SqlCeDataReader myReader;
                    
                    myReader = myCommand.ExecuteReader();
                    


                    if (myReader.Read())
                    {

                        try
                        {
                            result = myIntParse(myReader["counterID"].ToString());
                            machineCode1 = myReader["machineCode"].ToString();
                            S4 = myReader["S4"].ToString();
                            S5 = myReader["S5"].ToString();

                            myReader.Close();
                            myReader.Dispose();

                        }
                        catch (Exception e)
                        {
                            error = "findAndroid: error in Parse " + e.Message;
                        }

                        // The error is set only when both the caller's code and the stored code
                        // are real codes, not "Android", and they differ. The counterID is still
                        // returned in that case.
                        if (machineCode != "Android")
                        {
                            if (machineCode != machineCode1)
                            {
                                if (machineCode1 != "Android")
                                {
                                    error = "findAndroid error: same device name, but not the same uniqueID in database. Cannot connect.";
                                }
                            }
                        }
                            
                        string ci = "";
                        if ((S4 != null) && (S4 != ""))
                        {
                            
                            // Argument 4 of the stored S4 list, taken through getArgument, is
                            // compared with ipC. An empty ipC never triggers an update.
                            ci = getArgument(S4,4);
                            if ((ipC != "") && (ci != ipC))
                            {
                                mustSetIP = true;
                                
                            }

                        }
                        else
                        {
                            if (ipC != "")
                            {
                                mustSetIP = true;
                            }
                        }




                        // Argument 1 of S5 is compared with mac. Unlike findDeviceCE, an empty mac
                        // also counts as different when the stored value is not empty.
                        string d1 = getArgument(S5, 1);
                        if (mac != d1)
                        {
                            mustSetIP = true;
                        }


                    

                    }
                    else
                    {
                        myReader.Close();
                        myReader.Dispose();
                     
                       
                            // Only rows of type 2 are counted, across all companies.
                            myQuery = "SELECT Count(Computers.counterID) as amount FROM Computers WHERE ((Computers.type)=" + type + ");";
                            int count = 0;
                            try
                            {

                                myCommand = new SqlCeCommand(myQuery);

                                myCommand.Connection = myConnection;

                                count = Convert.ToInt32(myCommand.ExecuteScalar());


                                myCommand.Dispose();
                            }
                            catch (Exception e)
                            {
                                error = " findAndroid error getting number of device in Computers " + e.Message;
                            }

                            if (count >= maxAndroid)
                            {
                                error = " findAndroid error inserting Device: too many android devices! (" + count + "/" + maxAndroid + ")";
                            }
                            else
                            {


                                // Set before the insert is attempted, so it stays true even if the
                                // insert below fails.
                                mustSetIP = true;


                                myQuery = "INSERT INTO Computers([PCName], [machineCode],[type],[company_ID]) VALUES (?, ?,'" + type + "','" + myCompanyID + "');";

                                myCommand = new SqlCeCommand(myQuery);


                                myCommand.Parameters.Add("@PCName", SqlDbType.NVarChar, 50).Value = name;


                                myCommand.Parameters.Add("@machineCode", SqlDbType.NVarChar, 50).Value = machineCode;


                                try
                                {
                                    myCommand.Connection = myConnection;
                                    myCommand.ExecuteNonQuery();

                                    string myQuery1 = "Select @@Identity";
                                    myCommand.CommandText = myQuery1;

                                    result = Convert.ToInt32(myCommand.ExecuteScalar());

                                    myCommand.Dispose();

                                }
                                catch (Exception e)
                                {
                                    // A failed insert leaves result at 0 and puts the database
                                    // message in error.
                                    error = " findAndroid error inserting Device: must be already inserted with a different company or different machine code error=" + e.Message;
                                }


                            }


                    }


                }

            }
            catch (Exception e)
            {
                error = "findAndroid "+e.Message;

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

            return result.ToString();
        }




        /// <summary>
        /// Finds or registers a device of any type by name and type and returns its counterID as
        /// text, or "0" when it is refused or fails. For an existing row it also returns the stored
        /// Level in level and the stored schedule in scheduleLevel. It sets mustSetIP to true when
        /// any non-empty value supplied by the caller differs from the stored one. A new row is
        /// added only while the combined count of types 2, 4 and 5 is under the licensed limit.
        /// </summary>
        public string findDeviceCE(int type, string name, string machineCode,string mac, string ipLocal,string freeSpace, ref string scheduleLevel, int myCompanyID, string ipC, ref bool mustSetIP,ref int level,string vars0,string vars1,string vars2)
        {

            // Types 2, 4 and 5 get a placeholder code when none is given; for any other type the
            // empty code is kept. This happens before the ok check, but it changes only the local
            // copy.
            if (machineCode == "")
            {
                switch (type)
                {
                    case 2: machineCode = "Android"; break;
                    case 4: machineCode = "Samsung"; break;
                    case 5: machineCode = "HTML5"; break;

                }
            }

            if (ok != 1)
                return "0";
            int maxAndroid = 2;

            

            string key = searchKey(myCompanyID);

            if (key != "0")
            {

                string s1 = "";
                string maxU = "";
                string LastExportDate = "";
                string ExpirationDate = "";
                string lastClaimDate = "";
                string s6 = "";
                string s7 = "";


                // As in findAndroidCE, the limit is taken from the second ref argument of
                // extraitMatru.
                if (extraitMatru(key, ref s1, ref maxU, ref LastExportDate, ref ExpirationDate, ref lastClaimDate, ref s6, ref s7))
                {

                    try
                    {
                        maxAndroid = myIntParse(maxU);
                    }
                    catch { }

                }

            }

            // The same floor of 2 applies here, and the limit is shared by types 2, 4 and 5
            // together.
            if (maxAndroid < 2) maxAndroid = 2;





            SqlCeConnection myConnection = null;

            int result = 0;

            try
            {

                
                
                myConnection = new SqlCeConnection(myConnectionString);
                
                
                if (myConnection != null)
                {
                    myConnection.Open();

                    string name2 = name.Replace("'", "''");
                    
                    
                    string myQuery = "SELECT * FROM Computers WHERE (((Computers.PCName)='" + name2 + "') AND ((Computers.type)=" + type + "));";

                    SqlCeCommand myCommand = new SqlCeCommand(myQuery);

                    

                    myCommand.Connection = myConnection;



            string machineCode1 = "";

            string S1 = "";

            string S4 = "";

            string S5 = "";




                    SqlCeDataReader myReader;
                    
                    myReader = myCommand.ExecuteReader();
                    

                    if (myReader.Read())
                    {

                        try
                        {
                            // error is cleared here, so the check further down sees only problems
                            // found while reading this row or comparing machine codes.
                            error = "";
                            result = myIntParse(myReader["counterID"].ToString());
                            machineCode1 = myReader["machineCode"].ToString();

                            try
                            {
                                // The optional columns are read inside empty catches, so a missing
                                // S1, S4 or S5 column leaves that value empty instead of stopping
                                // the method.
                                S1 = myReader["S1"].ToString();
                            }
                            catch { };
                            if (S1 == null)
                                S1 = "";

                            try { 
                            S4 = myReader["S4"].ToString();
                            }
                            catch { };
                            if (S4 == null)
                                S4 = "";

                            // Level is read outside the inner try blocks, so a missing Level
                            // column throws to the catch below and error becomes non-empty. A
                            // value that is present but not numeric only leaves the caller's level
                            // unchanged.
                            string sLevel = myReader["Level"].ToString();
                            try
                            {
                                level = int.Parse(sLevel);
                            }
                            catch { };

                            try {
                                S5 = myReader["S5"].ToString();
                            }
                            catch { };



                            if (S5 == null)
                                S5 = "";


                            myReader.Close();
                            myReader.Dispose();
                        }
                        catch (Exception e)
                        {
                            error = "findDeviceCE: error in Parse " + e.Message;
                        }

                        // The error is set only when neither code is a placeholder and they
                        // differ. Example: caller "ABC" with stored "XYZ" gives the error; caller
                        // "ABC" with stored "HTML5" does not.
                        if (machineCode != "Samsung")
                            if (machineCode != "HTML5")
                                if (machineCode != "Android")
                                    if (machineCode != machineCode1)
                                        if (machineCode1 != "Android")
                                            if (machineCode1 != "HTML5")
                                                if (machineCode1 != "Samsung")
                                                {

                                                    error = "findDeviceCE error: same device name, but not the same uniqueID in database. Cannot connect.";

                                                }

                        // When reading the row or comparing codes failed, all comparisons and the
                        // schedule step are skipped, but the counterID found is still returned.
                        if ((error == null) ||(error==""))
                        {

                            string ci = "";
                            if ((S4 != null) && (S4 != ""))
                            {

                                // Same rule as findAndroidCE: argument 4 of S4 is checked against
                                // ipC, and an empty stored S4 with a non-empty ipC also asks for
                                // an update.
                                ci = getArgument(S4, 4);
                                if ((ipC != "") && (ci != ipC))
                                {
                                    mustSetIP = true;

                                }

                            }
                            else
                            {
                                if (ipC != "")
                                {
                                    mustSetIP = true;
                                }
                            }

                            // Each S5 argument is checked only when the caller's value is not
                            // empty: 1 against mac, 3 against ipLocal, 2 against freeSpace, and 5,
                            // 6 and 7 against vars0, vars1 and vars2.
                            string d1 = getArgument(S5, 1);
                            if (mac != "" && mac != d1)
                                mustSetIP = true;



                            string free = getArgument(S5, 3);
                            if (ipLocal != "" && free != ipLocal)
                                mustSetIP = true;



                            free = getArgument(S5, 2);
                            if (freeSpace != "" && free != freeSpace)
                                mustSetIP = true;



                            free = getArgument(S5, 5);
                            if ( (vars0 != "") && (free != vars0))
                                mustSetIP = true;

                            free = getArgument(S5, 6);
                            if ((vars1 != "") && (free != vars1))
                                mustSetIP = true;

                            free = getArgument(S5, 7);
                            if ((vars2 != "") && (free != vars2))
                                mustSetIP = true;


                            // get schedules
                            if ((S1 != null) && (S1 != ""))
                            {
                                // A stored schedule always wins and is passed back through
                                // scheduleLevel.
                                if (S1 != scheduleLevel)
                                {
                                    scheduleLevel = S1;
                                }

                            }
                            else
                            {
                                // With no stored schedule, the caller's scheduleLevel is written
                                // to S1 of this row, so the next call for this device returns it.
                                myQuery = "UPDATE Computers SET [S1]=?";
                                myQuery += " WHERE (([counterID])=" + result + ");";

                                myCommand = new SqlCeCommand(myQuery);

                                myCommand.Parameters.Add("@S1", SqlDbType.NVarChar, 255).Value = scheduleLevel;

                                myCommand.Connection = myConnection;
                                myCommand.ExecuteNonQuery();
                                myCommand.Dispose();
                            }
                        
                        }

                    }
                    else
                    {
                        myReader.Close();
                        myReader.Dispose();
                        
                     
                            // The count covers types 2, 4 and 5 together, across all companies,
                            // whatever type is being registered.
                            myQuery = "SELECT Count(Computers.counterID) as amount FROM Computers WHERE ((Computers.type=2) OR (Computers.type=4) OR (Computers.type=5));";
                            int count = 0;
                            try
                            {
                                myCommand = new SqlCeCommand(myQuery);
                                myCommand.Connection = myConnection;
                                count = Convert.ToInt32(myCommand.ExecuteScalar());
                                myCommand.Dispose();
                            }
                            catch (Exception e)
                            {
                                error = " findDeviceCE error getting number of device in Computers " + e.Message;
                            }

                            // Example: with a limit of 2 and one Android row plus one HTML5 row
                            // already stored, a new Samsung device is refused and result stays 0.
                            if (count >= maxAndroid)
                            {
                                error = " findDeviceCE error inserting Device: too many android devices! (" + count + "/" + maxAndroid + ")";
                            }
                            else
                            {


                                mustSetIP = true;


                                // The new row takes the caller's scheduleLevel as its S1, and type
                                // and company id are joined into the text as quoted literals.
                                myQuery = "INSERT INTO Computers([PCName], [machineCode],[S1],[type],[company_ID]) VALUES (?, ?,?,'" + type 
                                                                                                                           + "','" + myCompanyID + "');";
                                                                                     

                                myCommand = new SqlCeCommand(myQuery);


                                myCommand.Parameters.Add("@PCName", SqlDbType.NVarChar, 50).Value = name;
                              
                                myCommand.Parameters.Add("@machineCode", SqlDbType.NVarChar, 50).Value = machineCode;
                                myCommand.Parameters.Add("@S1", SqlDbType.NVarChar, 255).Value = scheduleLevel;

                                try
                                {
                                    myCommand.Connection = myConnection;

                                    myCommand.ExecuteNonQuery();

                                    string myQuery1 = "Select @@Identity";
                                    myCommand.CommandText = myQuery1;

                                    // @@Identity, read on the same connection right after the
                                    // insert, gives the new counterID that is returned.
                                    result = Convert.ToInt32(myCommand.ExecuteScalar());

                                    myCommand.Dispose();

                                }
                                catch (Exception e)
                                {
                                    error = " findDeviceCE error inserting Device: must be already inserted with a different company or different machine code error=" + e.Message;
                                }


                            }
                    
                    }
                    

                }

            }
            catch (Exception e)
            {
                // Any exception not handled by the inner catches ends here: result keeps whatever
                // value it had reached, and the message goes to error.
                error = "findDeviceCE " + e.Message;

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

            return result.ToString();
        }



    }

}
