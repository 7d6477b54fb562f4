/*
 * Keeps a SQL Server Compact database's schema current and runs the SQL Server lookups and updates
 * for companies and registered devices. The CE part reads a version row, then adds any missing
 * tables and columns through add-if-absent helpers, and writes the new version last. The SQL
 * Server part depends on the shared ok field: chargeOptionsSQL sets it to 1 after loading the
 * option buffers, and every later SQL method returns a neutral value until that has happened. Each
 * SQL method opens its own connection from myConnectionString, closes and disposes it in finally,
 * and records failures in error instead of throwing.
 */
using System;
using System.Data.SqlServerCe;
namespace everyWhereDatabase
{
    public partial class BraraLinEveryWhereDatabase
    {
        /// <summary>
        /// Reports whether tblName has a column called fldName by reading the result schema of a
        /// one-row query. There is no try/catch, so a missing table or bad name throws to the
        /// caller; createFieldCE catches that case.
        /// </summary>
        public bool DoesFieldExistCE(ref SqlCeConnection myConnection, string tblName, string fldName)
        {
            bool result = false;
            System.Data.DataTable columns = new System.Data.DataTable();
            // Only the column list matters, and TOP 1 keeps the fetch small. Fill adds the columns
            // from the result schema even when the table has no rows. tblName is pasted into the
            // SQL text as is, so it must be a plain table name.
            SqlCeDataAdapter data = new SqlCeDataAdapter("Select TOP 1 * from " + tblName, myConnection);
            data.Fill(columns);
            // IndexOf returns -1 when no column of that name exists in the filled table.
            if (columns.Columns.IndexOf(fldName) == -1)
            {
                result = false;
            }
            else
            {
                result = true;
            }
            columns.Dispose();
            return result;
        }
        /// <summary>
        /// Creates tableName with a single identity primary-key column called indexName, and only
        /// when DoesTableExistCE reports it absent. All other columns are added later by
        /// createFieldCE. Errors are not caught here, so they propagate out of
        /// updateDatabaseDefinitionCE.
        /// </summary>
        public void createTableCE(ref SqlCeConnection myConnection, string tableName, string indexName)
        {
            if (DoesTableExistCE(ref myConnection, tableName) == false)
            {
                SqlCeCommand LoCommande1;
                // For example, tableName "Customers" and indexName "compteur" give CREATE TABLE
                // Customers ([compteur] INTEGER IDENTITY(1,1) PRIMARY KEY); so keys start at 1 and
                // grow by 1.
                LoCommande1 = new SqlCeCommand("CREATE TABLE " + tableName + " ([" + indexName + "] INTEGER IDENTITY(1,1) PRIMARY KEY);");
                LoCommande1.Connection = myConnection;
                LoCommande1.ExecuteNonQuery();
                LoCommande1.Dispose();
            }
        }
        /// <summary>
        /// Adds one column when DoesFieldExistCE says it is absent. Any exception, including one
        /// for a missing table, is stored in error and swallowed, so a schema run moves on to the
        /// next column.
        /// </summary>
        public void createFieldCE(ref SqlCeConnection myConnection, string tableName, string fieldName, string fieldType)
        {
            try
            {
                if (DoesFieldExistCE(ref myConnection, tableName, fieldName) == false)
                {
                    SqlCeCommand LoCommande1;
                    // fieldType goes into the statement verbatim and must be valid SQL CE type
                    // text. For example, ("Customers", "Title", "INT") gives ALTER TABLE Customers
                    // ADD COLUMN [Title] INT;
                    LoCommande1 = new SqlCeCommand("ALTER TABLE " + tableName + " ADD COLUMN [" + fieldName + "] " + fieldType + ";");
                    LoCommande1.Connection = myConnection;
                    LoCommande1.ExecuteNonQuery();
                    LoCommande1.Dispose();
                }
            }
            catch (Exception ex1)
            {
                error = ex1.Message;
            }
        }
        /// <summary>
        /// Brings the CE schema up to lastVersion. It reads the first databaseVersion row, decides
        /// between UPDATE and INSERT, and then, only when needed, runs every create step before
        /// writing the version. Each step checks for existence first, so a rerun adds only what is
        /// missing. Because the version is written last, a throw from createTableCE leaves the
        /// stored version unchanged, and the next call retries all steps.
        /// </summary>
        public void updateDatabaseDefinitionCE(ref SqlCeConnection myConnection)
        {
            string mySQL = "SELECT * FROM databaseVersion;";
            SqlCeCommand myCommand = new SqlCeCommand(mySQL);
            myCommand.Connection = myConnection;
            // Target schema version. The steps below run only when the stored value is below it,
            // so it has to be raised whenever steps are added for existing databases to pick them
            // up.
            int lastVersion = 8;
            int myVersion = 0;
            int updateNeeded = 0;
            string txt = "";
            SqlCeDataReader reader = myCommand.ExecuteReader();
            if (reader.Read())
            {
                txt = reader["version"].ToString();
                // The version compared is the Int32 at ordinal 1 of the first row. A NULL there
                // leaves myVersion at 0, which is below lastVersion and forces the update. For
                // example, a stored 7 gives 7 < 8 and leads to the UPDATE; a stored 8 leaves
                // updateNeeded at 0 and nothing runs.
                if (!reader.IsDBNull(1))
                {
                    myVersion = reader.GetInt32(1);
                }
                if (myVersion < lastVersion)
                {
                    // The UPDATE has no WHERE clause, so every row in databaseVersion is set to
                    // lastVersion.
                    mySQL = "UPDATE databaseVersion SET databaseVersion.[version]=" + lastVersion + ";";
                    updateNeeded = 1;
                }
            }
            else
            {
                // An empty databaseVersion table counts as version 0. A row is inserted with the
                // version written as a quoted literal, such as '8'.
                mySQL = "INSERT INTO databaseVersion([version]) VALUES (";
                mySQL += "'" + lastVersion + "');";
                updateNeeded = 1;
            }
            // Each table is created before its columns, because createFieldCE only records an
            // error when its table does not exist yet.
            if (updateNeeded == 1)
            {
                // Customers is keyed by the identity column compteur. The createFieldCE calls that
                // follow add its columns one by one.
                createTableCE(ref myConnection, "Customers", "compteur");
                createFieldCE(ref myConnection, "Customers", "Title", "INT");
                createFieldCE(ref myConnection, "Customers", "FirstName", "NVARCHAR(255)");
                createFieldCE(ref myConnection, "Customers", "LastName", "NVARCHAR(255)");
                createFieldCE(ref myConnection, "Customers", "Address1", "NVARCHAR(255)");
                createFieldCE(ref myConnection, "Customers", "Address2", "NVARCHAR(255)");
                createFieldCE(ref myConnection, "Customers", "Town", "NVARCHAR(255)");
                createFieldCE(ref myConnection, "Customers", "ZIP", "NVARCHAR(255)");
                createFieldCE(ref myConnection, "Customers", "State", "NVARCHAR(255)");
                createFieldCE(ref myConnection, "Customers", "Country", "INT");
                createFieldCE(ref myConnection, "Customers", "Language", "INT");
                createFieldCE(ref myConnection, "Customers", "Location", "INT");
                createFieldCE(ref myConnection, "Customers", "Tariff", "INT");
                createFieldCE(ref myConnection, "Customers", "Status", "INT");
                createFieldCE(ref myConnection, "Customers", "PIN", "NVARCHAR(255)");
                createFieldCE(ref myConnection, "Customers", "RightStart", "DATETIME");
                createFieldCE(ref myConnection, "Customers", "RightEnd", "DATETIME");
                createFieldCE(ref myConnection, "Customers", "LocationName", "NVARCHAR(255)");
                createFieldCE(ref myConnection, "Customers", "TariffName", "NVARCHAR(255)");
                createFieldCE(ref myConnection, "Customers", "customerGroup", "INT");
                createFieldCE(ref myConnection, "Customers", "customerGroupName", "NVARCHAR(255)");
                createFieldCE(ref myConnection, "Customers", "company", "INT");
                createFieldCE(ref myConnection, "Customers", "companyName", "NVARCHAR(255)");
                createFieldCE(ref myConnection, "Customers", "kodiLanguage", "INT");
                // MediasI, subMediasI, Besat and BesatLogs follow the same pattern: an identity
                // key compteur, then INT, DATETIME and NVARCHAR columns added only if missing.
                createTableCE(ref myConnection, "MediasI", "compteur");
                createFieldCE(ref myConnection, "MediasI", "idTELREVEX", "INT");
                createFieldCE(ref myConnection, "MediasI", "Title", "NVARCHAR(255)");
                createFieldCE(ref myConnection, "MediasI", "filename", "NVARCHAR(255)");
                createFieldCE(ref myConnection, "MediasI", "startD", "DATETIME");
                createFieldCE(ref myConnection, "MediasI", "endD", "DATETIME");
                createFieldCE(ref myConnection, "MediasI", "maxCount", "INT");
                createFieldCE(ref myConnection, "MediasI", "param1", "NVARCHAR(4000)");
                createFieldCE(ref myConnection, "MediasI", "param2", "NVARCHAR(4000)");
                createFieldCE(ref myConnection, "MediasI", "param3", "NVARCHAR(4000)");
                createFieldCE(ref myConnection, "MediasI", "param4", "NVARCHAR(4000)");
                createTableCE(ref myConnection, "subMediasI", "compteur");
                createFieldCE(ref myConnection, "subMediasI", "idMediasI", "INT");
                createFieldCE(ref myConnection, "subMediasI", "idComputer", "INT");
                createFieldCE(ref myConnection, "subMediasI", "startD", "DATETIME");
                createFieldCE(ref myConnection, "subMediasI", "endD", "DATETIME");
                createFieldCE(ref myConnection, "subMediasI", "maxCount", "INT");
                createFieldCE(ref myConnection, "subMediasI", "curCount", "INT");
                createFieldCE(ref myConnection, "subMediasI", "param1", "NVARCHAR(4000)");
                createFieldCE(ref myConnection, "subMediasI", "param2", "NVARCHAR(4000)");
                createFieldCE(ref myConnection, "subMediasI", "param3", "NVARCHAR(4000)");
                createFieldCE(ref myConnection, "subMediasI", "param4", "NVARCHAR(4000)");
                createTableCE(ref myConnection, "Besat", "compteur");
                createFieldCE(ref myConnection, "Besat", "idMEI", "INT");
                createFieldCE(ref myConnection, "Besat", "idSEI", "INT");
                createFieldCE(ref myConnection, "Besat", "nbreP", "INT");
                createFieldCE(ref myConnection, "Besat", "nbreR", "INT");
                createTableCE(ref myConnection, "BesatLogs", "compteur");
                createFieldCE(ref myConnection, "BesatLogs", "idMEI", "INT");
                createFieldCE(ref myConnection, "BesatLogs", "idSEI", "INT");
                createFieldCE(ref myConnection, "BesatLogs", "dateDiff", "DATETIME");
                createFieldCE(ref myConnection, "BesatLogs", "mode", "INT");
                // Runs the UPDATE or INSERT prepared above. This happens only after every create
                // step has returned.
                SqlCeCommand myCommand1;
                myCommand1 = new SqlCeCommand(mySQL);
                myCommand1.Connection = myConnection;
                myCommand1.ExecuteNonQuery();
                myCommand1.Dispose();
            }
        }
        /// <summary>
        /// Loads the option buffers from the first row of mainOptions and unlocks the other SQL
        /// methods. For each index i from 0 to optionsNumber-1, column bufSX(i+1) is copied as text
        /// into bufSX[i], and column bufVX(i+1) is passed through myIntParse into bufVX[i]. It
        /// returns true and sets ok to 1 only when a row was read. An empty table returns false and
        /// leaves ok unchanged.
        /// </summary>
        public bool chargeOptionsSQL()
        {
            System.Data.SqlClient.SqlConnection myConnection = null;
            bool result = false;
            try
            {
                myConnection = new System.Data.SqlClient.SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string mySQL = "SELECT * FROM mainOptions;";
                    System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand(mySQL);
                    myCommand.Connection = myConnection;
                    System.Data.SqlClient.SqlDataReader reader;
                    // With CloseConnection, closing the reader also closes the connection. The
                    // finally block then finds it not Open and only disposes it.
                    reader = myCommand.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    int i;
                    string name;
                    i = reader.FieldCount;
                    if (reader.Read())
                    {
                        // Column names use a 1-based suffix that maps to 0-based slots. For
                        // example, with optionsNumber 3, columns bufSX1..bufSX3 fill bufSX[0..2].
                        // A column that does not exist throws from the indexer, so the catch
                        // records error, the method returns false, and the slots already filled
                        // keep their new values.
                        for (i = 0; i < optionsNumber; i++)
                        {
                            name = "bufSX" + (i + 1);
                            if (reader[name] != null)
                            {
                                // A database NULL comes back as DBNull, whose ToString is empty,
                                // so the slot receives an empty string.
                                bufSX[i] = reader[name].ToString();
                            }
                            name = "bufVX" + (i + 1);
                            if (reader[name] != null)
                            {
                                string text = reader[name].ToString();
                                bufVX[i] = myIntParse(text);
                            }
                        }
                        // Only this line sets ok to 1. Every SQL method below returns its neutral
                        // value while ok is anything else.
                        ok = 1;
                        result = true;
                    }
                    reader.Close();
                    reader.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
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
            return result;
        }
        /// <summary>
        /// Finds the companyID whose Name and password both match. It returns "0" when ok is not 1,
        /// when no row matches, or when an exception is recorded in error.
        /// updateDatabaseDefinitionSQL is run on the open connection before the lookup.
        /// </summary>
        public string ConnectSQL(string myPassword, string myCompany)
        {
            string result = "0";
            System.Data.SqlClient.SqlConnection myConnection = null;
            if (ok != 1)
            {
                return result;
            }
            try
            {
                myConnection = new System.Data.SqlClient.SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    updateDatabaseDefinitionSQL(ref myConnection);
                    // Name and password are sent as parameters, and null arguments become empty
                    // strings. If several rows match, the first one read is used.
                    string mySQL = "SELECT * FROM Companies WHERE (((Companies.Name)=@Name) AND ((Companies.password)=@password));";
                    System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand(mySQL);
                    myCommand.Parameters.Add("@Name", System.Data.SqlDbType.NVarChar).Value = myCompany ?? "";
                    myCommand.Parameters.Add("@password", System.Data.SqlDbType.NVarChar).Value = myPassword ?? "";
                    myCommand.Connection = myConnection;
                    System.Data.SqlClient.SqlDataReader reader = myCommand.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    if (reader.Read())
                    {
                        result = reader["companyID"].ToString();
                    }
                    reader.Close();
                    reader.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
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
            return result;
        }
        /// <summary>
        /// Returns the key column of the Companies row with this companyID, or "0" when ok is not
        /// 1, no row exists, or an error was recorded. id is an int, so the SQL text receives only
        /// its digits.
        /// </summary>
        public string searchKeySQL(int id)
        {
            string result = "0";
            System.Data.SqlClient.SqlConnection myConnection = null;
            if (ok != 1)
            {
                return result;
            }
            try
            {
                myConnection = new System.Data.SqlClient.SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string mySQL = "SELECT * FROM Companies WHERE ((Companies.companyID)=" + id + ");";
                    System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand(mySQL);
                    myCommand.Connection = myConnection;
                    System.Data.SqlClient.SqlDataReader reader = myCommand.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    if (reader.Read())
                    {
                        result = reader["key"].ToString();
                    }
                    reader.Close();
                    reader.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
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
            return result;
        }
        /// <summary>
        /// Sets Name and password on the Companies row with this companyID. It returns "not ok"
        /// when ok is not 1 or on an exception, and "OK changeCompany" otherwise, including when no
        /// row matched, because the affected-row count is ignored.
        /// </summary>
        public string changeCompanySQL(int id, string company, string password)
        {
            System.Data.SqlClient.SqlConnection myConnection = null;
            if (ok != 1)
            {
                return "not ok";
            }
            try
            {
                myConnection = new System.Data.SqlClient.SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string mySQL = "UPDATE Companies SET Companies.[Name]=@Name, Companies.[password]=@password WHERE ((Companies.companyID)=" + id + ");";
                    System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand(mySQL);
                    myCommand.Parameters.Add("@Name", System.Data.SqlDbType.NVarChar).Value = company ?? "";
                    myCommand.Parameters.Add("@password", System.Data.SqlDbType.NVarChar).Value = password ?? "";
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return "not ok";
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
            return "OK changeCompany";
        }
        /// <summary>
        /// Overwrites Name, password and key on every row of Companies, since the UPDATE has no
        /// WHERE clause. Here error is the ref parameter, which hides the field: messages go back
        /// to the caller, and the parameter is cleared to "" first. It returns true only after
        /// ExecuteNonQuery completes.
        /// </summary>
        public bool forceCompanySQL(string company, string password, string key, ref string error)
        {
            System.Data.SqlClient.SqlConnection myConnection = null;
            bool result = false;
            error = "";
            if (ok != 1)
            {
                return false;
            }
            try
            {
                myConnection = new System.Data.SqlClient.SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string mySQL = "UPDATE Companies SET Companies.[Name]=@Name, Companies.[password]=@password,Companies.[key]=@key;";
                    System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand(mySQL);
                    myCommand.Parameters.Add("@Name", System.Data.SqlDbType.NVarChar).Value = company ?? "";
                    myCommand.Parameters.Add("@password", System.Data.SqlDbType.NVarChar).Value = password ?? "";
                    // An empty or null key is sent as "" with size 50. Otherwise the size is
                    // (Length + 1) * 2, which is always larger than the key. For example, a
                    // 10-character key gets size 22, so it is sent whole.
                    if ((key == null) || (key == ""))
                    {
                        myCommand.Parameters.Add("@key", System.Data.SqlDbType.NVarChar, 50).Value = "";
                    }
                    else
                    {
                        int i = key.Length;
                        i++;
                        myCommand.Parameters.Add("@key", System.Data.SqlDbType.NVarChar, i * 2).Value = key;
                    }
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                    result = true;
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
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
            return result;
        }
        /// <summary>
        /// Stores name as the key of the Companies row with this companyID, using the same
        /// parameter sizing as forceCompanySQL. It returns "OK changeCompany" whether or not the
        /// update succeeded, because the catch does not return, so a failure is visible only in
        /// error.
        /// </summary>
        public string changeKeySQL(int id, string name)
        {
            System.Data.SqlClient.SqlConnection myConnection = null;
            if (ok != 1)
            {
                return "not ok";
            }
            try
            {
                myConnection = new System.Data.SqlClient.SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string mySQL = "UPDATE Companies SET Companies.[key]=@key";
                    mySQL += " WHERE ((Companies.companyID)=" + id + ");";
                    System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand(mySQL);
                    if ((name == null) || (name == ""))
                    {
                        myCommand.Parameters.Add("@key", System.Data.SqlDbType.NVarChar, 50).Value = "";
                    }
                    else
                    {
                        int i = name.Length;
                        i++;
                        myCommand.Parameters.Add("@key", System.Data.SqlDbType.NVarChar, i * 2).Value = name;
                    }
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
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
            return "OK changeCompany";
        }
        /// <summary>
        /// Returns passwordforRegister for the given companyID, or "0" when ok is not 1, no row
        /// exists, or an error was recorded.
        /// </summary>
        public string findCompanyRegisterPasswordSQL(int myCompanyID)
        {
            string result = "0";
            System.Data.SqlClient.SqlConnection myConnection = null;
            if (ok != 1)
            {
                return result;
            }
            try
            {
                myConnection = new System.Data.SqlClient.SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string mySQL = "SELECT * FROM Companies WHERE (((Companies.companyID)=" + myCompanyID + "));";
                    System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand(mySQL);
                    myCommand.Connection = myConnection;
                    System.Data.SqlClient.SqlDataReader reader = myCommand.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    if (reader.Read())
                    {
                        result = reader["passwordforRegister"].ToString();
                    }
                    reader.Close();
                    reader.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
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
            return result;
        }
        /// <summary>
        /// Registers a device of the given type and returns its counterID as text, or "0" when
        /// refused or failed. An existing row with the same name, machineCode and type is simply
        /// returned. Otherwise the count of rows of that type is checked against the company quota
        /// before inserting a base row, plus one extra row for each '¤'-separated suffix in
        /// nameComplet.
        /// </summary>
        public string insertPlayerPCSQL(string machineCode, string nameComplet, int type, int myCompanyID)
        {
            int result = 0;
            System.Data.SqlClient.SqlConnection myConnection = null;
            if (ok != 1)
            {
                return result.ToString();
            }
            try
            {
                string name;
                // The part before the first '¤' is the base name. For example, "Hall¤A¤B" gives
                // name "Hall". A null nameComplet throws here, which the outer catch records, and
                // the method returns "0".
                int i = nameComplet.IndexOf('¤');
                if (i != -1)
                {
                    name = nameComplet.Substring(0, i);
                }
                else
                {
                    name = nameComplet;
                }
                // The quota defaults to 2 and is never allowed below 2. It is taken from the
                // vFile_Storage value that extraitMatru extracts from the company key. It changes
                // only when searchKey returns something other than "0" and extraitMatru returns
                // true.
                int vquota = 2;
                string textCompany = searchKey(myCompanyID);
                if (textCompany != "0")
                {
                    string vCompanyIDType = "";
                    string vquotaStr = "";
                    string vFile_Storage = "";
                    string vDate_Expireation = "";
                    string vmode = "";
                    string vFile_StorageB = "";
                    string vDate_ExpireationB = "";

                    if (extraitMatru(textCompany, ref vCompanyIDType, ref vquotaStr, ref vFile_Storage, ref vDate_Expireation, ref vmode, ref vFile_StorageB, ref vDate_ExpireationB) == true)
                    {
                        // A parse failure is swallowed, so vquota keeps 2. A parsed value below 2
                        // is raised to 2 further down.
                        try
                        {
                            vquota = myIntParse(vFile_Storage);
                        }
                        catch
                        {
                        }
                    }
                }
                if (vquota < 2)
                {
                    vquota = 2;
                }
                myConnection = new System.Data.SqlClient.SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // Single quotes are doubled so the name can sit inside the quoted literal of
                    // the SELECT. For example, O'Hara becomes O''Hara.
                    string nameSQL = name.Replace("'", "''");
                    string mySQL = "SELECT * FROM Computers WHERE (((Computers.PCName)='" + nameSQL + "') AND ((Computers.machineCode)=@machineCode) AND ((Computers.type)=" + type + "));";
                    System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand(mySQL);
                    myCommand.Parameters.Add("@machineCode", System.Data.SqlDbType.NVarChar).Value = machineCode ?? "";
                    myCommand.Connection = myConnection;
                    System.Data.SqlClient.SqlDataReader reader = myCommand.ExecuteReader();
                    if (reader.Read())
                    {
                        // A matching device is returned as is. The quota check and the inserts
                        // happen only for an unknown device.
                        result = myIntParse(reader["counterID"].ToString());
                        reader.Close();
                        reader.Dispose();
                    }
                    else
                    {
                        reader.Close();
                        reader.Dispose();
                        int amount = 0;
                        mySQL = "SELECT Count(Computers.counterID) as amount FROM Computers WHERE ((Computers.type)=" + type + ");";
                        try
                        {
                            System.Data.SqlClient.SqlCommand myCommand1 = new System.Data.SqlClient.SqlCommand(mySQL);
                            myCommand1.Connection = myConnection;
                            // COUNT covers every row of this type, whatever its company_ID. If
                            // counting fails, amount stays 0 and only error records it, so the
                            // insert below still goes ahead.
                            amount = Convert.ToInt32(myCommand1.ExecuteScalar());
                            myCommand1.Dispose();
                        }
                        catch (Exception ex1)
                        {
                            error = "insertPlayerPC error getting number of devices in Computers " + ex1.Message;
                        }
                        // For example, with a quota of 2 and two rows already of this type, 2 >= 2
                        // refuses the device, and result stays 0.
                        if (amount >= vquota)
                        {
                            error = "insertPlayerPC error inserting Device: too many devices! (" + amount + "/" + vquota + ")";
                        }
                        else
                        {
                            mySQL = "INSERT INTO Computers([PCName], [machineCode],[type],[company_ID]) VALUES (@PCName, @machineCode,'" + type + "','" + myCompanyID + "');";
                            System.Data.SqlClient.SqlCommand myCommand1 = new System.Data.SqlClient.SqlCommand(mySQL);
                            // Name and machineCode parameters are declared with size 50. Type and
                            // company ID are written into the VALUES list as quoted literals.
                            myCommand1.Parameters.Add("@PCName", System.Data.SqlDbType.NVarChar, 50).Value = name;
                            myCommand1.Parameters.Add("@machineCode", System.Data.SqlDbType.NVarChar, 50).Value = machineCode;
                            myCommand1.Connection = myConnection;
                            myCommand1.ExecuteNonQuery();
                            // @@Identity, run on the same open connection right after the INSERT,
                            // returns the key just generated. That key is the value returned for
                            // the base row.
                            string sql = "Select @@Identity";
                            myCommand1.CommandText = sql;
                            result = Convert.ToInt32(myCommand1.ExecuteScalar());
                            myCommand1.Dispose();
                            // Each remaining segment becomes its own row named base-segment,
                            // sharing the machineCode and type. For example, "Hall¤A¤B" inserts
                            // Hall, then Hall-A and Hall-B, and a trailing '¤' inserts "Hall-".
                            // These extra rows are not checked against the quota, and their IDs
                            // are not returned.
                            i = nameComplet.IndexOf('¤');
                            if (i != -1)
                            {
                                nameComplet = nameComplet.Substring(i + 1);
                                // The loop ends after the last segment, which has no '¤' and sets
                                // nameComplet to null.
                                while (nameComplet != null)
                                {
                                    i = nameComplet.IndexOf('¤');
                                    if (i != -1)
                                    {
                                        nameSQL = nameComplet.Substring(0, i);
                                        nameComplet = nameComplet.Substring(i + 1);
                                    }
                                    else
                                    {
                                        nameSQL = nameComplet;
                                        nameComplet = null;
                                    }
                                    mySQL = "INSERT INTO Computers([PCName], [machineCode],[type],[company_ID]) VALUES (@PCName, @machineCode,'" + type + "','" + myCompanyID + "');";
                                    System.Data.SqlClient.SqlCommand myCommand2 = new System.Data.SqlClient.SqlCommand(mySQL);
                                    myCommand2.Parameters.Add("@PCName", System.Data.SqlDbType.NVarChar, 50).Value = (name + "-" + nameSQL);
                                    myCommand2.Parameters.Add("@machineCode", System.Data.SqlDbType.NVarChar, 50).Value = machineCode;
                                    myCommand2.Connection = myConnection;
                                    myCommand2.ExecuteNonQuery();
                                    myCommand2.Dispose();
                                }
                            }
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
                if (myConnection != null)
                {
                    if (myConnection.State == System.Data.ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            return result.ToString();
        }
        /// <summary>
        /// Finds or registers an Android device, always type 2, by PCName alone, and returns its
        /// counterID as text. An empty machineCode becomes "Android". For a known device, mustSetIP
        /// is set true when the stored IP or MAC differ from ipC and mac. It is only ever set to
        /// true here, never reset, so the caller's starting value otherwise stands.
        /// </summary>
        public string findAndroidSQL(string name, string machineCode, string mac, int myCompanyID, string ipC, ref bool mustSetIP)
        {
            int result = 0;
            System.Data.SqlClient.SqlConnection myConnection = null;
            if (machineCode == "")
            {
                machineCode = "Android";
            }

            int android_type = 2;
            if (ok != 1)
            {
                return result.ToString();
            }
            int vquota;
            vquota = 2;
            string textCompany = searchKey(myCompanyID);
            if (textCompany != "0")
            {
                string vCompanyIDType = "";
                string vquotaStr = "";
                string vFile_Storage = "";
                string vDate_Expireation = "";
                string vmode = "";
                string vFile_StorageB = "";
                string vDate_ExpireationB = "";
                if (extraitMatru(textCompany, ref vCompanyIDType, ref vquotaStr, ref vFile_Storage, ref vDate_Expireation, ref vmode, ref vFile_StorageB, ref vDate_ExpireationB) == true)
                {
                    try
                    {
                        // Unlike insertPlayerPCSQL, this quota comes from vquotaStr. It is raised
                        // to at least 2 below.
                        vquota = myIntParse(vquotaStr);
                    }
                    catch
                    {
                    }
                }
            }
            if (vquota < 2)
            {
                vquota = 2;
            }
            try
            {
                myConnection = new System.Data.SqlClient.SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The lookup ignores machineCode; a conflicting code is detected after the row
                    // is read. A null name throws here, which is recorded with the "findAndroid "
                    // prefix, and the method returns "0".
                    string nameSQL = name.Replace("'", "''");
                    string mySQL = "SELECT * FROM Computers WHERE (((Computers.PCName)='" + nameSQL + "') AND ((Computers.type)=" + android_type + "));";
                    System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand(mySQL);
                    myCommand.Connection = myConnection;
                    string txt = "";
                    string bufS1 = "";
                    string bufS2;
                    string bufS5 = "";
                    System.Data.SqlClient.SqlDataReader reader = myCommand.ExecuteReader();
                    if (reader.Read())
                    {
                        // If a column read fails, error is set, but result may already hold the
                        // counterID, and the comparisons below still run with whatever was read.
                        try
                        {
                            result = myIntParse(reader["counterID"].ToString());
                            txt = reader["machineCode"].ToString();
                            bufS1 = reader["S4"].ToString();
                            bufS5 = reader["S5"].ToString();
                            reader.Close();
                            reader.Dispose();
                        }
                        catch (Exception ex1)
                        {
                            error = "findAndroid: error in Parse " + ex1.Message;
                        }
                        // A conflict requires both the incoming and the stored code to be specific
                        // and different. For example, incoming "X1" against stored "X2" sets
                        // error, while incoming "Android" never does. The existing counterID is
                        // still returned either way.
                        if ((machineCode != "Android") && (machineCode != txt) && (txt != "Android"))
                        {
                            error = "findAndroid error: same device name, but not the same uniqueID in database. Cannot connect.";
                        }
                        txt = "";
                        // mustSetIP is set when the stored S4 is empty while ipC is given, or when
                        // getArgument(S4, 4) differs from a non-empty ipC.
                        if ((bufS1 != null) && (bufS1 != ""))
                        {
                            txt = getArgument(bufS1, 4);
                            if (ipC != "")
                            {
                                if (txt != ipC)
                                {
                                    mustSetIP = true;
                                }
                            }
                        }
                        else
                        {
                            if (ipC != "")
                            {
                                mustSetIP = true;
                            }
                        }
                        // mac is compared with getArgument(S5, 1) even when mac is empty. Any
                        // difference, including an empty mac against a stored value, sets
                        // mustSetIP.
                        bufS2 = getArgument(bufS5, 1);
                        if (mac != bufS2)
                        {
                            mustSetIP = true;
                        }
                    }
                    else
                    {
                        reader.Close();
                        reader.Dispose();
                        int amount = 0;
                        // The quota counts every type-2 row, whatever company it belongs to.
                        mySQL = "SELECT Count(Computers.counterID) as amount FROM Computers WHERE ((Computers.type)=" + android_type + ");";
                        try
                        {
                            myCommand = new System.Data.SqlClient.SqlCommand(mySQL);
                            myCommand.Connection = myConnection;
                            amount = Convert.ToInt32(myCommand.ExecuteScalar());
                            myCommand.Dispose();
                        }
                        catch (Exception ex1)
                        {
                            error = " findAndroid error getting number of device in Computers " + ex1.Message;
                        }
                        if (amount >= vquota)
                        {
                            error = " findAndroid error inserting Device: too many android devices! (" + amount + "/" + vquota + ")";
                        }
                        else
                        {
                            // mustSetIP is set before the insert, so it stays true even if the
                            // INSERT then fails.
                            mustSetIP = true;
                            mySQL = "INSERT INTO Computers([PCName], [machineCode],[type],[company_ID]) VALUES (@PCName, @machineCode,'" + android_type + "','" + myCompanyID + "');";
                            myCommand = new System.Data.SqlClient.SqlCommand(mySQL);
                            myCommand.Parameters.Add("@PCName", System.Data.SqlDbType.NVarChar, 50).Value = name;
                            myCommand.Parameters.Add("@machineCode", System.Data.SqlDbType.NVarChar, 50).Value = machineCode;
                            try
                            {
                                myCommand.Connection = myConnection;
                                myCommand.ExecuteNonQuery();
                                string sql = "Select @@Identity";
                                myCommand.CommandText = sql;
                                result = Convert.ToInt32(myCommand.ExecuteScalar());
                                myCommand.Dispose();
                            }
                            catch (Exception ex1)
                            {
                                // An insert failure leaves result at 0, and the exception text is
                                // appended to the message.
                                error = " findAndroid error inserting Device: must be already inserted with a different company or different machine code error=" + ex1.Message;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                error = "findAndroid " + ex.Message;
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
            return result.ToString();
        }

        /// <summary>
        /// Generalises findAndroidSQL to any device type. It looks up by PCName and type, and for a
        /// known device compares the stored S4 and S5 values against the reported IP, MAC, local
        /// IP, free space and vars, setting mustSetIP on differences. It reconciles scheduleLevel
        /// with the stored S1 and copies Level into level. New devices are checked against one
        /// shared quota for types 2, 4 and 5 together.
        /// </summary>
        public string findDeviceSQL(int type, string name, string machineCode, string mac, string ipLocal, string freeSpace, ref string scheduleLevel, int myCompanyID, string ipC, ref bool mustSetIP, ref int level, string vars0, string vars1, string vars2)
        {
            int result = 0;
            System.Data.SqlClient.SqlConnection myConnection = null;
            // Types 2, 4 and 5 get a default code when machineCode is empty; any other type keeps
            // "".
            if (machineCode == "")
            {
                if (type == 2)
                {
                    machineCode = "Android";
                }
                else if (type == 4)
                {
                    machineCode = "Samsung";
                }
                else if (type == 5)
                {
                    machineCode = "HTML5";
                }
            }
            if (ok != 1)
            {
                return result.ToString();
            }
            int vquota;
            vquota = 2;
            string textCompany = searchKey(myCompanyID);
            if (textCompany != "0")
            {
                string vCompanyIDType = "";
                string vquotaStr = "";
                string vFile_Storage = "";
                string vDate_Expireation = "";
                string vmode = "";
                string vFile_StorageB = "";
                string vDate_ExpireationB = "";
                if (extraitMatru(textCompany, ref vCompanyIDType, ref vquotaStr, ref vFile_Storage, ref vDate_Expireation, ref vmode, ref vFile_StorageB, ref vDate_ExpireationB) == true)
                {
                    try
                    {
                        vquota = myIntParse(vquotaStr);
                    }
                    catch
                    {
                    }
                }
            }
            if (vquota < 2)
            {
                vquota = 2;
            }
            try
            {
                myConnection = new System.Data.SqlClient.SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string nameSQL = name.Replace("'", "''");
                    string mySQL = "SELECT * FROM Computers WHERE (((Computers.PCName)='" + nameSQL + "') AND ((Computers.type)=" + type + "));";
                    System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand(mySQL);
                    myCommand.Connection = myConnection;

                    string txt = "";
                    string bufS1 = "";
                    string bufS2 = "";
                    string bufS3;
                    string bufS5 = "";
                    string text;
                    System.Data.SqlClient.SqlDataReader reader = myCommand.ExecuteReader();
                    if (reader.Read())
                    {
                        try
                        {
                            // error is cleared before the reads, so the check further down sees
                            // only a failure raised in this block.
                            error = "";
                            result = myIntParse(reader["counterID"].ToString());
                            txt = reader["machineCode"].ToString();
                            // Each optional column read has its own catch, so a missing S1, S4 or
                            // S5 column leaves that buffer as "" and does not abort the lookup.
                            try
                            {
                                bufS1 = reader["S1"].ToString();
                            }
                            catch
                            {
                            }
                            if (bufS1 == null)
                            {
                                bufS1 = "";
                            }
                            try
                            {
                                bufS2 = reader["S4"].ToString();
                            }
                            catch
                            {
                            }
                            if (bufS2 == null)
                            {
                                bufS2 = "";
                            }
                            // Level has no catch of its own on the read, so a missing column jumps
                            // to the catch at the end of this block. If int.Parse fails, level
                            // keeps the value the caller passed in.
                            bufS3 = reader["Level"].ToString();
                            try
                            {
                                level = int.Parse(bufS3);
                            }
                            catch
                            {
                            }
                            try
                            {
                                bufS5 = reader["S5"].ToString();
                            }
                            catch
                            {
                            }
                            if (bufS5 == null)
                            {
                                bufS5 = "";
                            }
                            reader.Close();
                            reader.Dispose();
                        }
                        catch (Exception ex1)
                        {
                            error = "findDeviceCE: error in Parse " + ex1.Message;
                        }
                        // The generic codes Samsung, HTML5 and Android on either side always pass.
                        // Only two specific, differing codes are rejected. For example, incoming
                        // "ABC" against stored "HTML5" is accepted.
                        if ((machineCode != "Samsung") && (machineCode != "HTML5") && (machineCode != "Android") && (machineCode != txt) && (txt != "Android") && (txt != "HTML5") && (txt != "Samsung"))
                        {
                            error = "findDeviceCE error: same device name, but not the same uniqueID in database. Cannot connect.";
                        }
                        else if ((error == null) || (error == ""))
                        {
                            text = "";
                            if ((bufS2 != null) && (bufS2 != ""))
                            {
                                text = getArgument(bufS2, 4);
                                if (ipC != "")
                                {
                                    if (text != ipC)
                                    {
                                        mustSetIP = true;
                                    }
                                }
                            }
                            else
                            {
                                if (ipC != "")
                                {
                                    mustSetIP = true;
                                }
                            }
                            // Each non-empty reported value is compared by position with a piece
                            // of S5: mac with 1, ipLocal with 3, freeSpace with 2, vars0 to vars2
                            // with 5 to 7. Empty reported values are skipped, and any mismatch
                            // sets mustSetIP.
                            text = getArgument(bufS5, 1);
                            if ((mac != "") && (mac != text))
                            {
                                mustSetIP = true;
                            }
                            text = getArgument(bufS5, 3);
                            if ((ipLocal != "") && (ipLocal != text))
                            {
                                mustSetIP = true;
                            }
                            text = getArgument(bufS5, 2);
                            if ((freeSpace != "") && (freeSpace != text))
                            {
                                mustSetIP = true;
                            }
                            text = getArgument(bufS5, 5);
                            if ((vars0 != "") && (vars0 != text))
                            {
                                mustSetIP = true;
                            }
                            text = getArgument(bufS5, 6);
                            if ((vars1 != "") && (vars1 != text))
                            {
                                mustSetIP = true;
                            }
                            text = getArgument(bufS5, 7);

                            if ((vars2 != "") && (vars2 != text))
                            {
                                mustSetIP = true;
                            }
                            // A non-empty stored S1 wins and is copied back to the caller through
                            // scheduleLevel. An empty S1 is filled from the caller's value
                            // instead.
                            if ((bufS1 != null) && (bufS1 != ""))
                            {
                                if (bufS1 != scheduleLevel)
                                {
                                    scheduleLevel = bufS1;
                                }
                            }
                            else
                            {
                                // Writes the caller's scheduleLevel into S1 for this counterID,
                                // with null sent as "".
                                mySQL = "UPDATE Computers SET [S1]=@S1";
                                mySQL += " WHERE (([counterID])=" + result + ");";
                                myCommand = new System.Data.SqlClient.SqlCommand(mySQL);
                                myCommand.Parameters.Add("@S1", System.Data.SqlDbType.NVarChar, 255).Value = scheduleLevel ?? "";
                                myCommand.Connection = myConnection;
                                myCommand.ExecuteNonQuery();
                                myCommand.Dispose();
                            }
                        }
                    }
                    else
                    {
                        reader.Close();
                        reader.Dispose();
                        int amount = 0;
                        // One quota covers types 2, 4 and 5 together, whatever type is being
                        // registered and whatever company owns the rows.
                        mySQL = "SELECT Count(Computers.counterID) as amount FROM Computers WHERE ((Computers.type=2) OR (Computers.type=4) OR (Computers.type=5));";
                        try
                        {
                            myCommand = new System.Data.SqlClient.SqlCommand(mySQL);
                            myCommand.Connection = myConnection;
                            amount = Convert.ToInt32(myCommand.ExecuteScalar());
                            myCommand.Dispose();
                        }
                        catch (Exception ex1)
                        {
                            error = " findDeviceCE error getting number of device in Computers " + ex1.Message;
                        }
                        // For example, with a quota of 5 and five rows of types 2, 4 and 5 in
                        // total, a new device of any of those types is refused, and result stays
                        // 0.
                        if (amount >= vquota)
                        {
                            error = " findDeviceCE error inserting Device: too many android devices! (" + amount + "/" + vquota + ")";

                        }
                        else
                        {
                            mustSetIP = true;
                            // A new row stores the caller's scheduleLevel as its initial S1,
                            // together with name, machineCode, type and company ID.
                            mySQL = "INSERT INTO Computers([PCName], [machineCode],[S1],[type],[company_ID]) VALUES (@PCName,@machineCode,@S1,'" + type + "','" + myCompanyID + "');";
                            myCommand = new System.Data.SqlClient.SqlCommand(mySQL);
                            myCommand.Parameters.Add("@PCName", System.Data.SqlDbType.NVarChar, 50).Value = name;
                            myCommand.Parameters.Add("@machineCode", System.Data.SqlDbType.NVarChar, 50).Value = machineCode;
                            myCommand.Parameters.Add("@S1", System.Data.SqlDbType.NVarChar, 255).Value = scheduleLevel;
                            try
                            {
                                myCommand.Connection = myConnection;
                                myCommand.ExecuteNonQuery();
                                string sql = "Select @@Identity";
                                myCommand.CommandText = sql;
                                // The counterID of the new row is taken from @@Identity on the
                                // same connection.
                                result = Convert.ToInt32(myCommand.ExecuteScalar());
                                myCommand.Dispose();
                            }
                            catch (Exception ex1)
                            {
                                error = " findDeviceCE error inserting Device: must be already inserted with a different company or different machine code error=" + ex1.Message;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                error = "findDeviceCE " + ex.Message;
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
            return result.ToString();
        }

    }
}
