/*
 * Keeps a registry of devices, companies and customers in an OleDb database, and answers device
 * lookups for the rest of the class. Each public method first checks typeDB: 1 hands off to a CE
 * counterpart and 2 to a SQL counterpart. Any other value runs the code shown, which opens a fresh
 * OleDbConnection from myConnectionString, queries the Computers, Companies, Customers or
 * mainOptions tables, and closes the connection in a finally block. chargeOptions is the one that
 * sets the shared ok flag to 1, and every other database method here returns an empty or default
 * result until it has. Exceptions are caught and their text is stored in the shared error field
 * (getCompaniesListEVW stores it in its response instead), so callers must read error after each
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Data.SqlServerCe;


namespace everyWhereDatabase

{


    public partial class BraraLinEveryWhereDatabase
    {

        /// <summary>
        /// Returns the counterID of the device row matching name and type as a string, or "0" when
        /// it was neither found nor inserted. Through the ref parameters it also reports whether
        /// the caller must push fresh details (mustSetIP), the stored schedule value
        /// (scheduleLevel) and the stored Level. An unknown device is inserted only if the count of
        /// player devices is below the licence ceiling.
        /// </summary>
        public string findDevice(int type, string name,
            string machineCode, string mac, string ipLocal, 
            string freeSpace, ref string scheduleLevel, int myCompanyID,string ipC, ref Boolean mustSetIP,ref int level
            ,string vars0, string vars1, string vars2)
            {


            // A null becomes "", so the comparisons below and the S1 parameter never see null.
            if (scheduleLevel == null) { scheduleLevel = ""; }
            // Each backend keeps the same contract. Only typeDB values other than 1 and 2 fall
            // through to the OleDb code below.
            if (typeDB == 1) { return findDeviceCE(type, name,
            machineCode, mac, ipLocal,
            freeSpace, ref scheduleLevel, myCompanyID, ipC, ref mustSetIP, ref level,vars0,vars1,vars2); }

            if (typeDB == 2) { return findDeviceSQL(type, name,
            machineCode, mac, ipLocal,
            freeSpace, ref scheduleLevel, myCompanyID, ipC, ref mustSetIP, ref level, vars0, vars1, vars2);
            }


            // Stays 0 unless a row is found or inserted. It is the method's only return value.
            int found = 0; // le compteur

            // With no machine code given, types 2, 4 and 5 get a fixed label, which exempts them
            // from the identity mismatch check further down. Any other type keeps "".
            if (machineCode == "")
            {
                if (type == 2) { machineCode = "Android"; }
                else if (type == 4) { machineCode = "Samsung"; }
                else if (type == 5) { machineCode = "HTML5"; }
            }

            // ok is set to 1 only by a successful chargeOptions, so without loaded options the
            // result is "0".
            if (ok != 1)
            {
                return found.ToString();
            }


            string total = "";
            string type1 = "";
            string ip1 = "";
            string mac1 = "";
            string stream1 = "";

            // Default ceiling on player devices (types 2, 4 and 5) checked before any insert.
            int maxInstances = 2;


            string clauseK = "";

            string clauseP = "";
            // A key of "0" means no key exists for the company. Otherwise extraitMatru fills the
            // ref strings, and type1 supplies the ceiling.
            string var = searchKey(myCompanyID);
            if (var != "0" && extraitMatru(var, ref total, ref type1, ref ip1, ref mac1, ref stream1,ref clauseP, ref clauseK))
            {
                try
                {
                    // If myIntParse throws, the catch keeps the default of 2.
                    maxInstances = myIntParse(type1);
                }
                catch { }
            }

            // The ceiling never drops below 2. For example, a type1 of "1" parses to 1 and is
            // raised to 2.
            if (maxInstances < 2) { maxInstances = 2; }


            OleDbConnection cnn = null;
            try
            {

                cnn = new OleDbConnection(myConnectionString);

                if (cnn != null)
                {
                    cnn.Open();


                    // OleDb binds parameters by position, not by name, so the Add calls must
                    // follow the order in which the placeholders appear in the SQL text.
                    string bb = "SELECT * FROM Computers WHERE (((Computers.PCName)=@name) AND ((Computers.type)=@type));";
                    OleDbCommand myCommand1 = new OleDbCommand(bb);
                    myCommand1.Connection = cnn;
                    myCommand1.Parameters.Add("@name", OleDbType.Char, 255).Value = name;
                    myCommand1.Parameters.Add("@type", OleDbType.Integer).Value = type;
                    OleDbDataReader myReader1 = myCommand1.ExecuteReader();

                    string machineCode1 = "";
                    string cacheSize = "";
                    string hN = "";
                    string vars = "";
                    // Only the first matching row is used.
                    if (myReader1.Read())
                    {
                        try
                        {

                            // error is cleared here, so the checks below react only to problems
                            // from this call.
                            error = "";
                            // found now holds the existing counterID. It is returned even when a
                            // later check sets error, so callers must look at error and not only
                            // at the id.
                            found = myIntParse(myReader1["counterID"].ToString());

                            machineCode1 = myReader1["machineCode"].ToString();

                            // S1, S4 and S5 are each read in their own try, so a missing column
                            // leaves that value empty and does not abort the lookup.
                            try
                            {
                                cacheSize = myReader1["S1"].ToString();
                            }
                            catch { }

                            try
                            {
                                hN = myReader1["S4"].ToString();
                            }
                            catch { }
                            if (hN == null) { hN = ""; }
                            string level1 = myReader1["Level"].ToString();
                            // If Level does not parse, the caller's level is left unchanged.
                            try
                            {
                                level = Int32.Parse(level1);
                            }
                            catch { }

                            try
                            {
                                vars = myReader1["S5"].ToString();
                            }
                            catch { }
                            if (vars == null) { vars = ""; }
                            myReader1.Close();
                        }

                        catch (Exception ex)
                        {
                            error = "findDevice: error in Parse " + ex.Message;

                        }

                        // A device already registered under this name is refused only when neither
                        // side carries a player label and the two codes differ. For example,
                        // caller "ABC" against stored "XYZ" sets error, and nothing is compared or
                        // updated below.
                        if (machineCode != "Samsung" && machineCode != "HTML5" &&
                            machineCode != "Android" && machineCode != machineCode1 &&
                            machineCode1 != "Android" && machineCode1 != "HTML5" && machineCode1 != "Android"
                            )
                        {
                            error = "findDevice error: same device name, but not the same uniqueID in database. Cannot connect.";
                        }

                        if (error == null || error == "")
                        {

                            // S4 stores the last known value of ipC, which getArgument(hN, 4)
                            // extracts. A non-empty ipC that differs from it, or any ipC when S4
                            // is empty, asks the caller to resend.
                            string newIPC = "";
                            if (hN != null && hN != "")
                            {
                               newIPC = getArgument(hN, 4);
                                if (ipC != "" && (newIPC != ipC))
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

                            // S5 holds the other stored details. Index 1 is the MAC, 2 the free
                            // space, 3 the local IP, and 5 to 7 hold vars0 to vars2. An empty
                            // incoming value never triggers a resend, and mustSetIP is only ever
                            // set to true here, never reset.
                            string oldV = getArgument(vars, 1);
                            if (mac != "" && mac != oldV)
                            { mustSetIP = true; }

                            oldV = getArgument(vars, 3);
                            if (ipLocal != "" && oldV != ipLocal)
                            { mustSetIP = true; }

                            oldV = getArgument(vars, 2);
                            if (freeSpace != "" && freeSpace != oldV)
                            { mustSetIP = true; }

                            oldV = getArgument(vars, 5);
                            if (vars0 != "" && vars0 != oldV)
                            { mustSetIP = true; }

                            oldV = getArgument(vars, 6);
                            if (vars1 != "" && vars1 != oldV)
                            { mustSetIP = true; }

                            oldV = getArgument(vars, 7);
                            if (vars2 != "" && vars2 != oldV)
                            { mustSetIP = true; }

                        
                            // A stored S1 wins over the caller's value. With stored "3" and
                            // incoming "1", scheduleLevel becomes "3". With an empty S1, the
                            // caller's value is written to the row instead.
                            if (cacheSize != null && cacheSize != "")
                            {
                                if (cacheSize != scheduleLevel) { scheduleLevel = cacheSize; }
                            }
                            else
                            {   // on met a jour la base de donnée pour rapatrier les infos dans la cache
                                bb = "UPDATE Computers SET [S1]=@newC";
                                // found is the integer counterID read above, concatenated into the
                                // WHERE clause.
                                bb = bb + " WHERE (([counterID])=" + found + ");";
                                myCommand1 = new OleDbCommand(bb);
                                myCommand1.Parameters.Add("@newC", OleDbType.Char, 255).Value = scheduleLevel;
                                myCommand1.Connection = cnn;
                                myCommand1.ExecuteNonQuery();
                                myCommand1.Dispose();
                            }
                        }
                    }
                    else
                    {
                        // No device has this name and type, so the registration path follows.
                        myReader1.Close();

                        // on cherche combien il y a d'android et de samsung
                        int nbrPlayer = 0;
                        // The count covers player types across all companies, with no company
                        // filter.
                        bb = "SELECT Count(Computers.counterID) as amount FROM Computers WHERE ((Computers.type=2) OR (Computers.type=4) OR (Computers.type=5));";
                        try
                        {


                            myCommand1 = new OleDbCommand(bb);
                            myCommand1.Connection = cnn;
                            nbrPlayer = (int)myCommand1.ExecuteScalar();
                        }
                        catch (Exception ex)
                        {
                            // If the count fails, nbrPlayer stays 0 and the insert still goes
                            // ahead. The error text then stays set even if the insert succeeds.
                            error = " findDevice error getting number of device in Computers " + ex.Message;
                        }

                        // The limit applies to inserts of any type, even though only player types
                        // are counted. For example, with a ceiling of 2 and two players already
                        // stored, any new device is refused and "0" is returned.
                        if (nbrPlayer >= maxInstances)
                        {
                            error = " findDevice error inserting Device: too many android devices! (" +
                                nbrPlayer + "/" + maxInstances + ") var=" + type1 + " var2=" + ip1 + " var3=" +
                                mac1;
                            return found.ToString();
                        }

                        // A newly registered device always needs its details sent.
                        mustSetIP = true;

                        // S1 is seeded with the caller's scheduleLevel. type and company_ID are
                        // passed as strings.
                        bb = "INSERT INTO Computers([PCName], [machineCode],[S1],[type],[company_ID]) VALUES " +
                            "(@PCName,@machineCode,@S1,@type,@company_ID)";
                        myCommand1 = new OleDbCommand(bb);
                        myCommand1.Parameters.Add("@PCName", OleDbType.Char, 50).Value = name;
                        myCommand1.Parameters.Add("@machineCode", OleDbType.Char, 50).Value = machineCode;
                        myCommand1.Parameters.Add("@S1", OleDbType.Char, 255).Value = scheduleLevel;
                        myCommand1.Parameters.Add("@type", OleDbType.VarChar, 255).Value = type.ToString();
                        myCommand1.Parameters.Add("@company_ID", OleDbType.VarChar, 255).Value = myCompanyID.ToString();


                        try
                        {
                            myCommand1.Connection = cnn;

                            myCommand1.ExecuteNonQuery();

                            // @@Identity returns the counter produced by the last insert on this
                            // same connection, so it must run on cnn before the connection closes.
                            string newQuery6 = "Select @@Identity";
                            myCommand1.CommandText = newQuery6;
                            found = (int)myCommand1.ExecuteScalar();
                            myCommand1.Dispose();
                        }
                        catch (Exception ex)
                        {
                            // On failure found stays 0, so the method returns "0".
                            error = " findDevice error inserting Device: must be already inserted with a different company or different machine code error=" + ex.Message;

                        }

                    }


                }
            }
            catch (Exception ex)
            {
                error = "findDevice " + ex.Message;

            }
            finally
            {
                // Runs on every path, including the early return at the device limit, so the
                // connection is closed either way.
                if (cnn != null)
                {
                    if (cnn.State == System.Data.ConnectionState.Open)
                    {
                        cnn.Close();
                    }
                }
            }

            return found.ToString();

        }


        /// <summary>
        /// Looks up a device by both counterID and machineCode. On a match it replaces t with a new
        /// object filled from the row and returns its PCName. Otherwise it leaves t untouched, sets
        /// error and returns "".
        /// </summary>
        public string findPlayerPC(int id, string machineCode, ref BraraLinResponseComputersEVW t)
        {

            if (typeDB == 1) { return findPlayerPCCE(id, machineCode, ref t); }
            if (typeDB == 2) { return findPlayerPCSQL(id, machineCode, ref t); }


            string ClientName = "";


            OleDbConnection cnn = null;
            // This check comes after the backend dispatch, so it applies only to the OleDb path.
            if (ok != 1)
            {
                return ClientName;
            }
            try
            {


                cnn = new OleDbConnection(myConnectionString);
                if (cnn != null)
                {
                    cnn.Open();


                    string myQuery1 = "SELECT * FROM Computers WHERE (((Computers.counterID)=@idA) AND ((Computers.machineCode)=@machineCode));";
                    OleDbCommand myCommand1 = new OleDbCommand(myQuery1);
                    myCommand1.Connection = cnn;
                    myCommand1.Parameters.Add("@idA", OleDbType.Integer).Value = id;
                    myCommand1.Parameters.Add("@machineCode", OleDbType.Char, 255).Value = machineCode;
                    OleDbDataReader myReader1;
                    // CloseConnection closes cnn when the reader closes, so the finally usually
                    // finds the connection already closed.
                    myReader1 = myCommand1.ExecuteReader(System.Data.CommandBehavior.CloseConnection);

                    if (myReader1.Read())
                    {
                        t = new BraraLinResponseComputersEVW();

                        // Columns are read by position 0 to 16, so this mapping depends on the
                        // column order of Computers. A type mismatch makes GetInt32 or GetString
                        // throw, and the outer catch then leaves t partly filled.
                        if (!myReader1.IsDBNull(0)) { t.counterID = myReader1.GetInt32(0); }
                        if (!myReader1.IsDBNull(1)) { t.PCName = myReader1.GetString(1); ClientName = t.PCName; }
                        if (!myReader1.IsDBNull(2)) { t.machineCode = myReader1.GetString(2); }
                        if (!myReader1.IsDBNull(3)) { t.type = myReader1.GetInt32(3); }
                        if (!myReader1.IsDBNull(4)) { t.company_ID = myReader1.GetInt32(4); }
                        if (!myReader1.IsDBNull(5)) { t.Description = myReader1.GetString(5); }
                        if (!myReader1.IsDBNull(6)) { t.MaintenanceType = myReader1.GetInt32(6); }
                        if (!myReader1.IsDBNull(7)) { t.MaintenanceLogin = myReader1.GetString(7); }
                        if (!myReader1.IsDBNull(8)) { t.MaintenancePassword = myReader1.GetString(8); }
                        if (!myReader1.IsDBNull(9)) { t.MaintenanceName = myReader1.GetString(9); }
                        if (!myReader1.IsDBNull(10)) { t.S1 = myReader1.GetString(10); }
                        if (!myReader1.IsDBNull(11)) { t.S2 = myReader1.GetString(11); }

                        if (!myReader1.IsDBNull(12)) { t.S3 = myReader1.GetString(12); }

                        if (!myReader1.IsDBNull(13)) { t.S4 = myReader1.GetString(13); }
                        if (!myReader1.IsDBNull(14)) { t.S5 = myReader1.GetString(14); }
                        if (!myReader1.IsDBNull(15)) { t.S6 = myReader1.GetString(15); }
                        if (!myReader1.IsDBNull(16)) { t.level = myReader1.GetInt32(16); }
                    }
                    else { error = "cannot find PlayerPC in Database"; }

                    myReader1.Close();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;

            }
            finally
            {
                if (cnn != null)
                {
                    if (cnn.State == System.Data.ConnectionState.Open)
                    {
                        cnn.Close();
                    }
                }
            }

            return ClientName;

        }


        /// <summary>
        /// Renames a device and moves it to another company with two separate UPDATEs. If the
        /// second one fails, the rename stays and error is set. The return value is always "".
        /// </summary>
        public string updatePlayerPC(int id, string machineCode, string nameComplet, int myCompanyID)
        {

            if (typeDB == 1) { return updatePlayerPCCE(id, machineCode, nameComplet, myCompanyID); }
            if (typeDB == 2) { return updatePlayerPCSQL(id, machineCode, nameComplet, myCompanyID); }


            string ClientName = "";


            OleDbConnection cnn = null;
            if (ok != 1)
            {
                return ClientName;
            }


            // Only the text before the first '¤' is stored. For example, "Lobby¤x" becomes
            // "Lobby". This runs before the try, so a null nameComplet throws to the caller.
            int pos = nameComplet.IndexOf('¤');
            string onlyName;
            if (pos != -1) { onlyName = nameComplet.Substring(0, pos); }
            else { onlyName = nameComplet; }

            try
            {


                cnn = new OleDbConnection(myConnectionString);
                if (cnn != null)
                {
                    cnn.Open();


                    // The placeholders are bound by position: the name first, then the id.
                    string myQuery1 = "UPDATE Computers SET PCName=@newCompletName WHERE ((Computers.counterID)=@newID);";
                    OleDbCommand myCommand1 = new OleDbCommand(myQuery1);
                    myCommand1.Connection = cnn;
                    myCommand1.Parameters.Add("@newCompletName", OleDbType.Char, 255).Value = onlyName;
                    myCommand1.Parameters.Add("@newID", OleDbType.Integer).Value = id;


                    myCommand1.ExecuteNonQuery();
                    myCommand1.Dispose();


                    myQuery1 = "UPDATE Computers SET company_ID=@newCompanyID WHERE ((Computers.counterID)=@newIdF);";
                    OleDbCommand myCommand2 = new OleDbCommand(myQuery1);
                    myCommand2.Connection = cnn;
                    myCommand2.Parameters.Add("@newCompanyID", OleDbType.Integer).Value = myCompanyID;
                    myCommand2.Parameters.Add("@newIdF", OleDbType.Integer).Value = id;


                    myCommand2.ExecuteNonQuery();
                    myCommand2.Dispose();


                }
            }
            catch (Exception ex)
            {
                error = ex.Message;

            }
            finally
            {
                if (cnn != null)
                {
                    if (cnn.State == System.Data.ConnectionState.Open)
                    {
                        cnn.Close();
                    }
                }
            }

            return ClientName;

        }


        /// <summary>
        /// Loads the option buffers from the first row of mainOptions and returns true only when
        /// that row exists and every column was read. Other methods depend on the ok flag it sets.
        /// </summary>
        public bool chargeOptions()
        {
            if (typeDB == 1) { return chargeOptionsCE(); }
            if (typeDB == 2) { return chargeOptionsSQL(); }

            OleDbConnection cnn = null;
            bool found = false;

            try
            {
                cnn = new OleDbConnection(myConnectionString);

                if (cnn != null)
                {
                    cnn.Open();

                    string myQuery = "SELECT * FROM mainOptions;";

                    OleDbCommand myCommand = new OleDbCommand(myQuery)
                    {
                        Connection = cnn
                    };

                    OleDbDataReader myReader = myCommand.ExecuteReader(System.Data.CommandBehavior.CloseConnection);

                    int fieldCount = myReader.FieldCount;

                    if (myReader.Read())
                    {

                        int op = 0;
                        // bufSX and bufVX must have at least optionsNumber entries. Option op
                        // reads columns numbered op + 1, so op 0 reads bufSX1 and bufVX1.
                        for (op = 0; op < optionsNumber; op++)
                        {
                            string columnName;

                            columnName = "bufSX" + (op + 1);
                            // A NULL cell comes back as DBNull and gives "", while a missing
                            // column name throws, which ends the loop and leaves ok unchanged.
                            if (myReader[columnName] != null)
                            {
                                bufSX[op] = myReader[columnName].ToString();
                            }

                            columnName = "bufVX" + (op + 1);
                            if (myReader[columnName] != null)
                            {
                                string myVal = myReader[columnName].ToString();
                                bufVX[op] = myIntParse(myVal);
                            }

                        }

                        // ok becomes 1 only after every option column was read, and this is what
                        // unlocks the other database methods.
                        ok = 1;
                        found = true;
                    }

                    myReader.Close();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;

            }
            finally
            {
                if (cnn != null)
                {
                    if (cnn.State == System.Data.ConnectionState.Open)
                    {
                        cnn.Close();
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Appends the company at index num, then recursively every company whose master is that
        /// company, depth first. For example, with ids [1,2,3] and masters [0,1,2], num 0 yields
        /// [1,2,3]. The three lists must be parallel, and the master links must not form a cycle (a
        /// company listing itself included), or the recursion never ends.
        /// </summary>
        public void getCompaniesList1(ref List<int> id1, ref List<int> master1, ref List<string> name1,
            int num, List<int> id, List<int> master, List<string> name)
        {

            id1.Add(id[num]);
            master1.Add(master[num]);
            name1.Add(name[num]);
            // With one company there are no children to scan.
            if (id.Count > 1)
            {
                for (int i = 0; i < id.Count; i++)
                {
                    if (master[i] == id[num])
                    {
                        getCompaniesList1(ref id1, ref master1, ref name1,
                           i, id, master, name);

                    }

                }
            }

        }

        /// <summary>
        /// Returns the companies visible from companyID. A top-level company (master 0) gets every
        /// company, and any other company gets only itself and its descendants. Lists come out in
        /// Name order for the full case and in tree order otherwise.
        /// </summary>
        public BraraLinResponseGetCompaniesEVW getCompaniesListEVW(int companyID)
        {
            if (typeDB == 1) { return getCompaniesListEVWCE(companyID); }
            if (typeDB == 2) { return getCompaniesListEVWSQL(companyID); }

            OleDbConnection cnn = null;
            BraraLinResponseGetCompaniesEVW needUpdateEVW = new BraraLinResponseGetCompaniesEVW();


            List<int> idC = new List<int>();
            List<int> idM = new List<int>();
            List<string> name = new List<string>();

            // Without loaded options, the shared error text is copied into the response.
            if (ok != 1)
            {
                needUpdateEVW.error = error;
                return needUpdateEVW;
            }

            try
            {

                cnn = new OleDbConnection(myConnectionString);

                if (cnn != null)
                {

                    cnn.Open();
                    string myQuery = "SELECT * FROM Companies ORDER BY Companies.Name;";
                    OleDbCommand myCommand = new OleDbCommand(myQuery);
                    myCommand.Connection = cnn;
                    OleDbDataReader myReader;
                    myReader = myCommand.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    // The three lists are filled in parallel, so index i describes one company in
                    // all of them.
                    while (myReader.Read())
                    {
                        idC.Add(myIntParse(myReader["companyID"].ToString()));
                        idM.Add(myIntParse(myReader["master_companyID"].ToString()));
                        name.Add(myReader["Name"].ToString());
                    }
                    myReader.Close();

                    int i = 0;

                    for (i = 0; i < idC.Count; i++)
                    {
                        if (idC[i] == companyID)
                        {
                            if (idM[i] == 0)
                            {
                                needUpdateEVW.id = idC;
                                needUpdateEVW.master = idM;
                                needUpdateEVW.name = name;
                                break;

                            }
                            else
                            {
                                // The response's id, master and name must already be non-null
                                // lists, because getCompaniesList1 adds to them.
                                getCompaniesList1(ref needUpdateEVW.id, ref needUpdateEVW.master,
                                    ref needUpdateEVW.name, i, idC, idM, name);

                                break;
                            }

                        }
                    }

                    // i reaches Count only when no company matched, since both matching branches
                    // break before the loop ends.
                    if (i >= idC.Count)
                    {
                        needUpdateEVW.error = "cannot find master company";
                    }


                }


            }

            catch (Exception ex)
            {
                needUpdateEVW.error = ex.Message;

            }
            finally
            {
                if (cnn != null)
                {
                    if (cnn.State == System.Data.ConnectionState.Open)
                    {
                        cnn.Close();
                    }
                }
            }


            return needUpdateEVW;
        }

        /// <summary>
        /// Runs an admin command encoded as "code!arguments" and returns its reply text. It returns
        /// "" when options are not loaded, when there is no '!' or it comes first, for an unknown
        /// code, or when a command fails (error then holds the message).
        /// </summary>
        public string sendCommandDatabase(string mes)
        {
            if (typeDB == 1) { return sendCommandDatabaseCE(mes); }
            if (typeDB == 2) { return sendCommandDatabaseSQL(mes); }
            string aa = "";
            string newVal = "";
            int code = 0;

            OleDbConnection cnn = null;

            if (ok != 1)
            {
                return aa;
            }

            try
            {

                cnn = new OleDbConnection(myConnectionString);

                if (cnn != null)
                {

                    cnn.Open();

                    int pos = mes.IndexOf('!');
                    // pos 0 would mean an empty code, so it is treated like a missing separator.
                    if ((pos != -1) && (pos != 0))
                    {
                        newVal = mes.Substring(0, pos);
                        mes = mes.Substring(pos + 1);
                        code = myIntParse(newVal);

                        switch (code)
                        {

                            case 1: //  new company

                                try
                                {
                                    // Expects "master!name!password", for example "1!0!Shop!abc".
                                    // The password is everything after the second '!', so it may
                                    // itself contain '!'. A missing '!' makes Substring throw,
                                    // which the catch turns into error with an empty reply.
                                    pos = mes.IndexOf('!');
                                    newVal = mes.Substring(0, pos);
                                    mes = mes.Substring(pos + 1);

                                    int masterCompanyID = myIntParse(newVal);
                                    pos = mes.IndexOf('!');
                                    string name = mes.Substring(0, pos);
                                    string password = mes.Substring(pos + 1);


                                    string myQuery1 = "INSERT INTO Companies([Name], [password],[master_companyID]) VALUES (@name,@password,'" + masterCompanyID + "');";

                                    OleDbCommand myCommand1 = new OleDbCommand(myQuery1);
                                    myCommand1.Connection = cnn;
                                    myCommand1.Parameters.Add("@name", OleDbType.Char, 50).Value = name;
                                    myCommand1.Parameters.Add("@password", OleDbType.Char, 50).Value = password;


                                    myCommand1.Connection = cnn;
                                    myCommand1.ExecuteNonQuery();

                                    // @@Identity must run on the same connection right after the
                                    // insert to get the new companyID, which is returned as
                                    // "ok:<id>".
                                    string newQuery6 = "Select @@Identity";
                                    myCommand1.CommandText = newQuery6;
                                    int found = (int)myCommand1.ExecuteScalar();

                                    myCommand1.Dispose();
                                    aa = "ok:" + found.ToString();
                                }
                                catch (Exception ex)
                                {
                                    error = ex.Message;
                                }
                                break;

                            case 2: // change company

                                try
                                {
                                    // Expects "id!name!password" and overwrites both fields of
                                    // that company.
                                    pos = mes.IndexOf('!');
                                    newVal = mes.Substring(0, pos);
                                    mes = mes.Substring(pos + 1);

                                    int companyID = myIntParse(newVal);
                                    pos = mes.IndexOf('!');
                                    string name = mes.Substring(0, pos);
                                    string password = mes.Substring(pos + 1);

                                    string myQuery5 = "UPDATE Companies SET Companies.[Name]=@name, Companies.[password]=@password" +
                                " WHERE ((Companies.companyID)=" + companyID + ");";
                                    // aa holds the query text before execution, so if the update
                                    // throws, the reply is that query text rather than "".
                                    aa = myQuery5;
                                    OleDbCommand myCommand5 = new OleDbCommand(myQuery5);
                                    myCommand5.Connection = cnn;
                                    myCommand5.Parameters.Add("@name", OleDbType.Char, 50).Value = name;
                                    myCommand5.Parameters.Add("@password", OleDbType.Char, 50).Value = password;
                                    myCommand5.ExecuteNonQuery();
                                    myCommand5.Dispose();
                                    aa = "ok myQuery:" + myQuery5 + " name:" + name + " password:" + password;
                                }
                                catch (Exception ex)
                                {
                                    error = ex.Message;
                                }
                                break;

                            case 3: // destroy company

                                try
                                {
                                    // Expects only the company id. Devices linked to that company
                                    // are not touched here.
                                    int companyID = myIntParse(mes);
                                    string myQuery5 = "DELETE * FROM Companies WHERE ((Companies.companyID)=" +
                                        companyID + ");";
                                    OleDbCommand myCommand5 = new OleDbCommand(myQuery5);
                                    myCommand5.Connection = cnn;
                                    myCommand5.ExecuteNonQuery();
                                    myCommand5.Dispose();
                                    aa = "ok";
                                }
                                catch (Exception ex)
                                {
                                    error = ex.Message;
                                }
                                break;


                            case 4: // destroy device(s)

                                try
                                {
                                    // Accepts one id, or a comma list such as "5,6,". A trailing
                                    // comma leaves mes empty and ends the loop. Rows deleted
                                    // before a failing id stay deleted.
                                    pos = mes.IndexOf(',');
                                    if (pos != -1)
                                    {
                                        // plusieurs
                                        while (mes != null && mes != "")
                                        {
                                            pos = mes.IndexOf(',');
                                            string newV;
                                            if (pos == -1) { newV = mes; mes = null; }
                                            else
                                            {
                                                newV = mes.Substring(0, pos);
                                                mes = mes.Substring(pos + 1);
                                            }
                                            int onlyID = myIntParse(newV);
                                            string myQuery5 = "DELETE * FROM Computers WHERE ((Computers.counterID)=" +
                                            onlyID + ");";
                                            OleDbCommand myCommand5 = new OleDbCommand(myQuery5);
                                            myCommand5.Connection = cnn;
                                            myCommand5.ExecuteNonQuery();
                                            myCommand5.Dispose();
                                        }
                                    }
                                    else
                                    {
                                        int onlyID = myIntParse(mes);
                                        string myQuery5 = "DELETE * FROM Computers WHERE ((Computers.counterID)=" +
                                            onlyID + ");";
                                        OleDbCommand myCommand5 = new OleDbCommand(myQuery5);
                                        myCommand5.Connection = cnn;
                                        myCommand5.ExecuteNonQuery();
                                        myCommand5.Dispose();
                                    }
                                    aa = "ok";
                                }
                                catch (Exception ex)
                                {
                                    error = ex.Message;
                                }
                                break;



                            case 5: // get company login
                                try
                                {

                                    // The reply is "com:5!" followed by the stored password, or by
                                    // an error text containing the query when the id is absent.
                                    int companyID = myIntParse(mes);

                                    string myQuery666 = "SELECT * FROM Companies WHERE (Companies.companyID)=" +
                                        companyID + ";";



                                    OleDbCommand myCommand666 = new OleDbCommand(myQuery666)
                                    {
                                        Connection = cnn
                                    };

                                    // CloseConnection closes cnn together with the reader. Nothing
                                    // else runs on cnn after this case.
                                    OleDbDataReader myReader666 = myCommand666.ExecuteReader(System.Data.CommandBehavior.CloseConnection);

                                    if (myReader666.Read())
                                    {
                                        aa = "com:5!" + myReader666["password"].ToString();
                                    }
                                    else { aa = "com:5!error:id not found in database (" + myQuery666 + ")"; }
                                    myReader666.Close();
                                }
                                catch (Exception ex)
                                {
                                    error = ex.Message;
                                }
                                break;


                            case 6: // destroy all devices of this machine (validation)

                                try
                                {
                                    // Deletes every device whose company_ID is 0, whatever follows
                                    // the code.
                                    string myQuery5 = "DELETE * FROM Computers WHERE ((Computers.company_ID)=" +
                                        0 + ");";
                                    OleDbCommand myCommand5 = new OleDbCommand(myQuery5);
                                    myCommand5.Connection = cnn;
                                    myCommand5.ExecuteNonQuery();
                                    myCommand5.Dispose();
                                    aa = "ok";
                                }
                                catch (Exception ex)
                                {
                                    error = ex.Message;
                                }

                                break;


                            case 7: // destroy client(s)

                                try
                                {
                                    // Same comma-list handling as case 4, applied to Customers
                                    // rows keyed by compteur.
                                    pos = mes.IndexOf(',');
                                    if (pos != -1)
                                    {
                                        // plusieurs
                                        while (mes != null && mes != "")
                                        {
                                            pos = mes.IndexOf(',');
                                            string newV;
                                            if (pos == -1) { newV = mes; mes = null; }
                                            else
                                            {
                                                newV = mes.Substring(0, pos);
                                                mes = mes.Substring(pos + 1);
                                            }
                                            int onlyID = myIntParse(newV);
                                            string myQuery5 = "DELETE FROM Customers WHERE ((Customers.compteur)=" +
                                            onlyID + ");";
                                            OleDbCommand myCommand5 = new OleDbCommand(myQuery5);
                                            myCommand5.Connection = cnn;
                                            myCommand5.ExecuteNonQuery();
                                            myCommand5.Dispose();
                                        }
                                    }
                                    else
                                    {
                                        int onlyID = myIntParse(mes);
                                        string myQuery5 = "DELETE FROM Customers WHERE ((Customers.compteur)=" +
                                            onlyID + ");";
                                        OleDbCommand myCommand5 = new OleDbCommand(myQuery5);
                                        myCommand5.Connection = cnn;
                                        myCommand5.ExecuteNonQuery();
                                        myCommand5.Dispose();
                                    }
                                    aa = "ok";
                                }
                                catch (Exception ex)
                                {
                                    error = ex.Message;
                                }
                                break;

                            case 8: // empty device

                                try
                                {
                                    // Only reports whether a device with exactly this name exists,
                                    // as "com:8!found" or "com:8!not found".
                                    string myQuery666 = "SELECT * FROM Computers WHERE (Computers.PCName)=@PCName;";



                                    OleDbCommand myCommand666 = new OleDbCommand(myQuery666)
                                    {
                                        Connection = cnn
                                    };
                                    myCommand666.Parameters.Add("@PCName", OleDbType.Char, 255).Value = mes;

                                    OleDbDataReader myReader666 = myCommand666.ExecuteReader(System.Data.CommandBehavior.CloseConnection);

                                    if (myReader666.Read())
                                    {
                                        aa = "com:8!found";
                                    }
                                    else { aa = "com:8!not found"; }
                                    myReader666.Close();

                                }
                                catch (Exception ex)
                                {
                                    error = ex.Message;
                                }
                                break;

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;

            }
            finally
            {
                if (cnn != null)
                {
                    if (cnn.State == System.Data.ConnectionState.Open)
                    {
                        cnn.Close();
                    }
                }
            }

            return aa;
        }

        /// <summary>
        /// Collects the devices of each company in companyIDs, grouped by the order of the array
        /// and sorted by PCName inside each company. A failure partway returns the rows gathered so
        /// far, with error set. A null array is caught the same way and returns an empty list.
        /// </summary>
        public List<BraraLinResponseComputersEVW> getPlayerPCList1(int[] companyIDs)
        {
            if (typeDB == 1) { return getPlayerPCList1CE(companyIDs); }
            if (typeDB == 2) { return getPlayerPCList1SQL(companyIDs); }
            List<BraraLinResponseComputersEVW> result =
                new List<BraraLinResponseComputersEVW>();

            OleDbConnection cnn = null;

            if (ok != 1)
            {
                return result;
            }

            try
            {

                cnn = new OleDbConnection(myConnectionString);

                if (cnn != null)
                {

                    cnn.Open();

                    foreach (int companyID in companyIDs)
                    {

                        string myQuery = "SELECT * FROM Computers WHERE (Computers.company_ID=" +
                            companyID + ") ORDER BY Computers.PCName;";
                        OleDbCommand myCommand = new OleDbCommand(myQuery)
                        {
                            Connection = cnn
                        };
                        OleDbDataReader myReader;
                        // No CloseConnection here, because the same connection serves every
                        // company in the loop. The reader is closed explicitly at the end of each
                        // pass.
                        myReader = myCommand.ExecuteReader();

                        while (myReader.Read())
                        {

                            BraraLinResponseComputersEVW devWeb =
                                new BraraLinResponseComputersEVW();

                            // Uses the same positional column mapping as findPlayerPC, so it
                            // depends on the column order of Computers.
                            if (!myReader.IsDBNull(0)) { devWeb.counterID = myReader.GetInt32(0); }
                            if (!myReader.IsDBNull(1)) { devWeb.PCName = myReader.GetString(1); }
                            if (!myReader.IsDBNull(2)) { devWeb.machineCode = myReader.GetString(2); }
                            if (!myReader.IsDBNull(3)) { devWeb.type = myReader.GetInt32(3); }
                            if (!myReader.IsDBNull(4)) { devWeb.company_ID = myReader.GetInt32(4); }
                            if (!myReader.IsDBNull(5)) { devWeb.Description = myReader.GetString(5); }
                            if (!myReader.IsDBNull(6)) { devWeb.MaintenanceType = myReader.GetInt32(6); }
                            if (!myReader.IsDBNull(7)) { devWeb.MaintenanceLogin = myReader.GetString(7); }
                            if (!myReader.IsDBNull(8)) { devWeb.MaintenancePassword = myReader.GetString(8); }
                            if (!myReader.IsDBNull(9)) { devWeb.MaintenanceName = myReader.GetString(9); }
                            if (!myReader.IsDBNull(10)) { devWeb.S1 = myReader.GetString(10); }
                            if (!myReader.IsDBNull(11)) { devWeb.S2 = myReader.GetString(11); }
                            if (!myReader.IsDBNull(12)) { devWeb.S3 = myReader.GetString(12); }
                            if (!myReader.IsDBNull(13)) { devWeb.S4 = myReader.GetString(13); }
                            if (!myReader.IsDBNull(14)) { devWeb.S5 = myReader.GetString(14); }
                            if (!myReader.IsDBNull(15)) { devWeb.S6 = myReader.GetString(15); }
                            if (!myReader.IsDBNull(16)) { devWeb.level = myReader.GetInt32(16); }

                            result.Add(devWeb);
                        }
                        myReader.Close();

                    }
                }
            }

            catch (Exception ex)
            {
                error = ex.Message;

            }
            finally
            {
                if (cnn != null)
                {
                    if (cnn.State == System.Data.ConnectionState.Open)
                    {
                        cnn.Close();
                    }
                }
            }


            return result;
        }

        /// <summary>
        /// Returns the device with counterID ID, or null when there is none or the options are not
        /// loaded.
        /// </summary>
        public BraraLinResponseComputersEVW getPlayerPC(int ID)
        {
            if (typeDB == 1) { return getPlayerPCCE(ID); }
            if (typeDB == 2) { return getPlayerPCSQL(ID); }
            BraraLinResponseComputersEVW result = null;

            OleDbConnection cnn = null;

            if (ok != 1)
            {
                return result;
            }

            try
            {

                cnn = new OleDbConnection(myConnectionString);

                if (cnn != null)
                {

                    cnn.Open();


                    string myQuery = "SELECT * FROM Computers WHERE (Computers.counterID=" +
                        ID + ") ;";
                    OleDbCommand myCommand = new OleDbCommand(myQuery)
                    {
                        Connection = cnn
                    };
                    OleDbDataReader myReader;
                    myReader = myCommand.ExecuteReader();

                    // Each matching row replaces result, so if several rows matched, the last one
                    // would be returned.
                    while (myReader.Read())
                    {

                        result = new BraraLinResponseComputersEVW();

                        if (!myReader.IsDBNull(0)) { result.counterID = myReader.GetInt32(0); }
                        if (!myReader.IsDBNull(1)) { result.PCName = myReader.GetString(1); }
                        if (!myReader.IsDBNull(2)) { result.machineCode = myReader.GetString(2); }
                        if (!myReader.IsDBNull(3)) { result.type = myReader.GetInt32(3); }
                        if (!myReader.IsDBNull(4)) { result.company_ID = myReader.GetInt32(4); }
                        if (!myReader.IsDBNull(5)) { result.Description = myReader.GetString(5); }
                        if (!myReader.IsDBNull(6)) { result.MaintenanceType = myReader.GetInt32(6); }
                        if (!myReader.IsDBNull(7)) { result.MaintenanceLogin = myReader.GetString(7); }
                        if (!myReader.IsDBNull(8)) { result.MaintenancePassword = myReader.GetString(8); }
                        if (!myReader.IsDBNull(9)) { result.MaintenanceName = myReader.GetString(9); }
                        if (!myReader.IsDBNull(10)) { result.S1 = myReader.GetString(10); }
                        if (!myReader.IsDBNull(11)) { result.S2 = myReader.GetString(11); }

                        if (!myReader.IsDBNull(12)) { result.S3 = myReader.GetString(12); }

                        if (!myReader.IsDBNull(13)) { result.S4 = myReader.GetString(13); }
                        if (!myReader.IsDBNull(14)) { result.S5 = myReader.GetString(14); }
                        if (!myReader.IsDBNull(15)) { result.S6 = myReader.GetString(15); }
                        if (!myReader.IsDBNull(16)) { result.level = myReader.GetInt32(16); }

                    }
                    myReader.Close();

                }
            }

            catch (Exception ex)
            {
                error = ex.Message;

            }
            finally
            {
                if (cnn != null)
                {
                    if (cnn.State == System.Data.ConnectionState.Open)
                    {
                        cnn.Close();
                    }
                }
            }


            return result;
        }

    }
}
