/*
 * Reads and writes rows of the Besat, BesatLogs, Computers and mainOptions tables in SQL Server,
 * and brings the schema up to date. The methods that read or write Besat, BesatLogs or Computers
 * return at once unless the shared field ok equals 1, and chargeOptionsSQL sets ok to 1 when it
 * finds the company's mainOptions row. Options must therefore load before those calls do anything.
 * Each of these data methods opens its own connection from myConnectionString, closes it in
 * finally, and records any exception's message in the shared field error instead of throwing. The
 * schema methods instead share one already open connection passed by ref and let most exceptions
 * reach their caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace everyWhereDatabase
{
    public partial class BraraLinEveryWhereDatabase
    {

        public void metBesatLogsSQL(int idME, int idSEI, DateTime dt, int mode)
        {
            SqlConnection myConnection = null;

            // The gate on the shared flag: until chargeOptionsSQL has found an options row, this
            // call writes nothing and leaves error unchanged.
            if (ok != 1)
                return;

            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    // Open the connection
                    myConnection.Open();
                    string req = "INSERT INTO BesatLogs([idMEI],[idSEI],[dateDiff],[mode]) VALUES (";
                    req += "'" + idME + "',";
                    req += "'" + idSEI + "',";

                    req += "@maDate,";

                    req += "'" + mode + "');";

                    SqlCommand myCommand = new SqlCommand(req);
                    myCommand.Parameters.Add("@maDate", SqlDbType.DateTime).Value = dt;

                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();

                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed here and its message replaces whatever error held
                // before, so a caller that reads error after several calls sees only the last
                // failure.
                error = ex.Message;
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
        /// Inserts or updates the single Besat row for the pair (idME, idSEI). A SELECT first looks
        /// for the pair. If a row is found, its key in column 0 is used to overwrite nbreP and
        /// nbreR on that row. If no row is found, a new one is inserted. Calling it twice with the
        /// same pair updates the first row rather than adding a second one.
        /// </summary>
        public void metBesatInfosSQL(int mode, int idME, int nbreP, int idSEI, int nbreR)
        {
            SqlConnection myConnection = null;

            if (ok != 1)
                return;

            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    // Open the connection
                    myConnection.Open();

                    string req = "";

                    req = "SELECT * FROM Besat WHERE (((Besat.idMEI)=" + idME + ") AND ((Besat.idSEI)=" + idSEI + "));";
                    SqlCommand myCommand = new SqlCommand(req);
                    myCommand.Connection = myConnection;

                    SqlDataReader MR = myCommand.ExecuteReader();
                    if (MR.Read())
                    {
                        int ID = 0;
                        // Column 0 is compteur, because createTableSQL creates each table with its
                        // identity key as the only column and createFieldSQL adds the other
                        // columns after it. A NULL there leaves ID at 0, which leads to the error
                        // branch below.
                        if (!MR.IsDBNull(0)) ID = MR.GetInt32(0);
                        // The reader must be closed before another command runs on the same
                        // connection, which still has the reader attached. Without this,
                        // ExecuteNonQuery would throw.
                        MR.Close();

                        if (ID != 0)
                        {
                            req = "UPDATE Besat SET Besat.[nbreP]='" + nbreP + "', Besat.[nbreR]='" + nbreR + "' WHERE ((Besat.compteur)=" + ID + ");";
                            myCommand = new SqlCommand(req);
                            myCommand.Connection = myConnection;
                            myCommand.ExecuteNonQuery();
                            myCommand.Dispose();
                        }
                        else
                        {
                            error = "metBesatInfosCE: cannot find compteur!";
                        }
                    }
                    else
                    {
                        // The reader is closed here as well, for the same reason, before the
                        // INSERT reuses the connection.
                        MR.Close();
                        req = "INSERT INTO Besat([idMEI],[idSEI],[nbreP],[nbreR]) VALUES (";
                        req += "'" + idME + "',";
                        req += "'" + idSEI + "',";
                        req += "'" + nbreP + "',";
                        req += "'" + nbreR + "');";

                        myCommand = new SqlCommand(req);
                        myCommand.Connection = myConnection;
                        myCommand.ExecuteNonQuery();
                        myCommand.Dispose();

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
                        myConnection.Close();

                    myConnection.Dispose();
                }
            }
            return;
        }

        /// <summary>
        ///  CHERCHE BESAT SQL
        /// </summary>
        /// <returns>vrai si trouvé</returns>
        public bool chercheBesatInfosSQL(int mode, int idME, ref int nbreP, int idSEI, ref int nbreR)
        {
            SqlConnection myConnection = null;

            if (ok != 1)
                return false;

            bool ret = false;

            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    // Open the connection
                    myConnection.Open();

                    string req = "SELECT * FROM Besat WHERE (((Besat.idMEI)=" + idME + ") AND ((Besat.idSEI)=" + idSEI + "));";
                    SqlCommand myCommand = new SqlCommand(req);
                    myCommand.Connection = myConnection;

                    SqlDataReader MR = myCommand.ExecuteReader();
                    if (MR.Read())
                    {
                        ret = true;
                        string bufS = MR["nbreP"].ToString();
                        // A failed parse is ignored on purpose, so one bad column does not stop
                        // nbreR from being read.
                        try
                        {
                            nbreP = int.Parse(bufS);
                        }
                        catch
                        {
                        }
                        bufS = MR["nbreR"].ToString();
                        try
                        {
                            nbreR = int.Parse(bufS);
                        }
                        catch
                        {
                        }
                    }
                    MR.Close();
                    MR.Dispose();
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
                        myConnection.Close();

                    myConnection.Dispose();
                }
            }
            return ret;
        }

        /// <summary>
        /// CHERCHE BESAT SQL FULL
        /// </summary>
        /// <param name="idSEI">index de la publicité FULL order = 0</param>
        /// <param name="ids">si null, tous les idme sinon ceux de la liste</param>
        /// <returns></returns>
        public List<besatResult> chercheBesatInfosFullSQL(int idSEI, List<int> ids)
        {
            SqlConnection myConnection = null;

            if (ok != 1)
                return null;

            List<besatResult> ret = new List<besatResult>();

            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    // Open the connection
                    myConnection.Open();

                    string req = "SELECT * FROM Besat WHERE ((Besat.idSEI)=" + idSEI + ");";
                    SqlCommand myCommand = new SqlCommand(req);
                    myCommand.Connection = myConnection;

                    SqlDataReader MR = myCommand.ExecuteReader();
                    while (MR.Read())
                    {
                        besatResult elem = new besatResult();
                        string bufS = MR["nbreP"].ToString();
                        try
                        {
                            elem.nbreP = int.Parse(bufS);
                        }
                        catch
                        {
                        }
                        bufS = MR["nbreR"].ToString();
                        try
                        {
                            elem.nbreR = int.Parse(bufS);
                        }
                        catch
                        {
                        }
                        bufS = MR["idMEI"].ToString();
                        try
                        {
                            elem.idME = int.Parse(bufS);
                        }
                        catch
                        {
                        }

                        // This local ok hides the class field of the same name inside the loop, so
                        // setting it never opens or closes the gate.
                        bool ok = false;

                        // A null or empty ids list means no filter, so every row is accepted.
                        if (ids != null && ids.Count > 0)
                        {
                            for (int i = 0; i < ids.Count; i++)
                            {
                                if (ids[i] == elem.idME)
                                {
                                    ok = true;
                                    break;
                                }
                            }
                        }
                        else
                            ok = true;

                        if (ok)
                        {
                            ret.Add(elem);
                        }
                    }

                    MR.Close();
                    req = "SELECT * FROM Besat WHERE ((Besat.idSEI)=0);";
                    myCommand = new SqlCommand(req);
                    myCommand.Connection = myConnection;

                    MR = myCommand.ExecuteReader();
                    while (MR.Read())
                    {
                        besatResult elem = new besatResult();
                        string bufS = MR["nbreP"].ToString();
                        try
                        {
                            elem.nbreP = int.Parse(bufS);
                            // Rows stored under idSEI 0 supply only nbreP, and that value is
                            // copied into nbreR as well.
                            elem.nbreR = elem.nbreP;
                        }
                        catch
                        {
                        }
                        bufS = MR["idMEI"].ToString();
                        try
                        {
                            elem.idME = int.Parse(bufS);
                        }
                        catch
                        {
                        }

                        bool ok = false;

                        if (ids != null && ids.Count > 0)
                        {
                            for (int i = 0; i < ids.Count; i++)
                            {
                                if (ids[i] == elem.idME)
                                {
                                    ok = true;
                                    break;
                                }
                            }
                        }
                        else
                            ok = true;

                        if (ok)
                        {
                            // Linear search by idME, so the entries from the first pass take
                            // priority over the rows for idSEI 0.
                            if (ret.Count > 0)
                            {
                                for (int i = 0; i < ret.Count; i++)
                                {
                                    if (ret[i].idME == elem.idME)
                                    {
                                        ok = false;
                                        break;
                                    }
                                }
                            }
                            if (ok)
                                ret.Add(elem);
                        }
                    }

                    MR.Close();
                    MR.Dispose();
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
                        myConnection.Close();

                    myConnection.Dispose();
                }
            }
            return ret;
        }


        /// <summary>
        /// Looks up the Computers rows whose Level equals scheduleLevel. The counterID of the first
        /// row is returned and its PCName is written to name. nbre is increased by one per row and
        /// is never reset, so a caller that wants the count must pass 0: three matching rows with
        /// nbre 0 leave nbre at 3. With no rows the method returns 0 and leaves name unchanged.
        /// </summary>
        public int chercheDiffuseurForCurrentScheduleLevelSQL(int scheduleLevel, ref String name, ref int nbre)
        {

            SqlConnection myConnection = null;

            if (ok != 1)
                return 0;

            int ret = 0;

            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {

                    myConnection.Open();

                    string req = "SELECT * FROM Computers WHERE ((Computers.Level)='" + scheduleLevel + "');";

                    SqlCommand myCommand = new SqlCommand(req);
                    myCommand.Connection = myConnection;

                    SqlDataReader MR = myCommand.ExecuteReader();

                    bool first = true;

                    while (MR.Read())
                    {
                        if (first)
                        {
                            first = false;
                            try
                            {
                                // If parsing fails, ret stays 0 but name is still read and
                                // counting goes on.
                                ret = myIntParse(MR["counterID"].ToString());
                            }
                            catch (Exception exc)
                            {
                                error = "chercheDiffuseurForCurrentScheduleLevelCE: error in Parse " + exc.Message;
                            }
                            name = MR["PCName"].ToString();
                        }
                        nbre++;
                    }
                    MR.Close();
                    MR.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = "chercheDiffuseurForCurrentScheduleLevelCE " + ex.Message;
            }
            finally
            {
                // Only the connection is closed here; failures in the query are prefixed with this
                // method's name in error.
                if (myConnection != null && myConnection.State == System.Data.ConnectionState.Open)
                    myConnection.Close();
            }
            return ret;
        }

        /// <summary>
        /// Loads the options for company_ID and, on success, is the one place shown that sets ok to
        /// 1, which opens the gate for the data methods. It clears error first, so a null error
        /// afterwards means the load ran without an exception. If no row exists, the defaults of a
        /// new TELREVEXOptionsEVW are returned and ok is not changed.
        /// </summary>
        public TELREVEXOptionsEVW chargeOptionsSQL(int company_ID)
        {

            TELREVEXOptionsEVW ret = new TELREVEXOptionsEVW();

            error = null;
            SqlConnection myConnection = null;

            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();

                    string req = "SELECT * FROM mainOptions WHERE ((mainOptions.company_ID)=" + company_ID + ");";

                    SqlCommand myCommand = new SqlCommand(req);
                    myCommand.Connection = myConnection;

                    // CloseConnection makes closing the reader also close the connection. The
                    // finally block still checks the state before closing.
                    SqlDataReader MR = myCommand.ExecuteReader(CommandBehavior.CloseConnection);

                    int fieldCount = MR.FieldCount;

                    if (MR.Read())
                    {
                        if (MR["braralinLocalDir"] != null)
                        {
                            ret.braralinLocalDir = MR["braralinLocalDir"].ToString();
                        }
                        else
                            ret.braralinLocalDir = null;


                        int i = 0;

                        // Reads the column pairs bufSX1..bufSXn and bufVX1..bufVXn, where n is
                        // optionsNumber; with optionsNumber 3 that is six columns. The bufSX and
                        // bufVX arrays must hold at least optionsNumber entries. A missing column
                        // throws, the exception is caught below, and ok stays unchanged, with the
                        // values read so far kept in ret.
                        for (i = 0; i < ret.optionsNumber; i++)
                        {

                            string sff = "bufSX" + (i + 1);
                            if (MR[sff] != null)
                            {
                                ret.bufSX[i] = MR[sff].ToString();
                            }
                            else
                            {
                                ret.bufSX[i] = null;
                            }

                            sff = "bufVX" + (i + 1);
                            if (MR[sff] != null)
                            {
                                string bufV = MR[sff].ToString();
                                ret.bufVX[i] = myIntParse(bufV);
                            }
                            else
                            {
                                ret.bufVX[i] = 0;
                            }
                        }

                        // Set only after every column has been read without an exception.
                        ok = 1;
                    }

                    MR.Close();
                    MR.Dispose();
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
                        myConnection.Close();

                    myConnection.Dispose();
                }
            }

            return ret;
        }

        public void sauveOptionsSQL(TELREVEXOptionsEVW tvto, int company_ID)
        {
            error = null;

            SqlConnection myConnection = null;

            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    // Open the connection
                    myConnection.Open();

                    string req = "UPDATE mainOptions SET ";

                    req += "braralinLocalDir=@braralinLocalDir,";

                    int i = 0;

                    for (i = 0; i < tvto.optionsNumber; i++)
                    {
                        String varNam = "@bufSX" + (i + 1);
                        req += " mainOptions.[bufSX" + (i + 1) + "]=" + varNam + ",";
                        req += " mainOptions.[bufVX" + (i + 1) + "]='" + tvto.bufVX[i];
                        // Only the last pair closes its quote and appends the WHERE clause. Every
                        // earlier pair ends with a comma that the next pair follows.
                        if (i != tvto.optionsNumber - 1)
                            req += "',";
                        else
                            req += "' WHERE ((mainOptions.company_ID)=" + company_ID + ");";
                    }

                    SqlCommand myCommand = new SqlCommand(req);

                    myCommand.Parameters.Add("@braralinLocalDir", SqlDbType.NVarChar, 255).Value = tvto.braralinLocalDir;

                    for (i = 0; i < tvto.optionsNumber; i++)
                    {
                        String varNam = "@bufSX" + (i + 1);
                        // A null string is stored as an empty value, so bufSX columns are written
                        // with text rather than NULL.
                        if (tvto.bufSX[i] == null)
                            myCommand.Parameters.Add(varNam, SqlDbType.NVarChar, 255).Value = "";
                        else
                            myCommand.Parameters.Add(varNam, SqlDbType.NVarChar, 255).Value = tvto.bufSX[i];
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
                        myConnection.Close();

                    myConnection.Dispose();
                }
            }
            return;
        }

        /// <summary>
        /// Asks the open connection's schema for tables named tblName. The third restriction slot
        /// of the Tables collection filters by table name, so a match in any schema counts as
        /// existing. There is no try block, so a failure reaches the caller.
        /// </summary>
        public bool DoesTableExistSQL(ref SqlConnection myConnection, string tblName)
        {
            bool DoesExist = false;
            string[] restrictions = new string[3];
            restrictions[2] = tblName;
            DataTable tables = myConnection.GetSchema("Tables", restrictions);
            if (tables.Rows.Count == 0)//the table doesn't exist
            {
                DoesExist = false;
            }
            else
            {
                DoesExist = true;
            }
            tables.Dispose();
            return DoesExist;
        }

        /// <summary>
        /// Finds out whether the column exists by filling a DataTable from SELECT TOP 1. Fill
        /// builds the columns from the result set even when the table has no rows, and IndexOf
        /// returns -1 for a name it lacks. If the table itself is missing, the query throws to the
        /// caller.
        /// </summary>
        public bool DoesFieldExistSQL(ref SqlConnection myConnection, string tblName, string fldName)
        {
            bool DoesExist = false;
            DataTable tables = new DataTable();
            SqlDataAdapter DA = new SqlDataAdapter("Select TOP 1 * from " + tblName, myConnection);
            DA.Fill(tables);
            if (tables.Columns.IndexOf(fldName) == -1)//the field doesn't exist
            {
                DoesExist = false;
            }
            else
            {
                DoesExist = true;
            }
            tables.Dispose();
            return DoesExist;
        }

        /// <summary>
        /// Creates the table only if it is absent, giving it just an identity key that starts at 1
        /// and steps by 1. Because that key is created first, it is column 0, which
        /// metBesatInfosSQL relies on. Exceptions are not caught here.
        /// </summary>
        public void createTableSQL(ref SqlConnection myConnection, String tableName, String indexName)
        {
            if (!DoesTableExistSQL(ref myConnection, tableName))
            {
                SqlCommand myCommand = new SqlCommand("CREATE TABLE " + tableName + " ([" + indexName + "] INTEGER IDENTITY(1,1) PRIMARY KEY);");
                myCommand.Connection = myConnection;
                myCommand.ExecuteNonQuery();
                myCommand.Dispose();
            }
        }

        /// <summary>
        /// Adds the column with the given SQL type only if it is absent. Exceptions are stored in
        /// error and swallowed, so the long run of calls in updateDatabaseDefinitionSQL carries on
        /// after a single failure.
        /// </summary>
        public void createFieldSQL(ref SqlConnection myConnection, String tableName,
                 String fieldName, String fieldType)
        {
            try
            {
                if (!DoesFieldExistSQL(ref myConnection, tableName, fieldName))
                {
                    SqlCommand myCommand = new SqlCommand("ALTER TABLE " + tableName
                        + " ADD [" + fieldName + "] " + fieldType + ";");
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
        }

        /// <summary>
        /// Brings the schema up to the version in DBLocalVersion. It needs an open connection and
        /// an existing databaseVersion table. All create calls are skipped when the stored version
        /// is already at that level or higher. When it is lower, or when no row exists, every table
        /// and column below is created if missing, and only afterwards is the version statement
        /// held in req run. A stored 6 leads to the schema pass and then version 8, while a stored
        /// 8 changes nothing.
        /// </summary>
        public void updateDatabaseDefinitionSQL(ref SqlConnection myConnection)
        {
            string req;

            int DBLocalVersion;

            string written;
            int flag = 0;

            req = "SELECT * FROM databaseVersion;";
            SqlCommand myCommand = new SqlCommand(req);
            myCommand.Connection = myConnection;

            // To add a column, add its createFieldSQL call below and raise this number. Databases
            // already at the old number skip the whole block otherwise.
            DBLocalVersion = 8; // here what is the number of the last database version

            int localVersion = 0;

            SqlDataReader MR = myCommand.ExecuteReader();
            if (MR.Read())
            {
                written = MR["version"].ToString();
                // The stored version is read from ordinal 1, so databaseVersion is expected to
                // have its identity key first and version second, as the create pattern produces.
                if (!MR.IsDBNull(1))
                    localVersion = MR.GetInt32(1);

                // Closed before any other command uses this connection, since the schema calls
                // below query it.
                MR.Close();
                MR.Dispose();

                if (localVersion < DBLocalVersion)
                {
                    // This UPDATE has no WHERE clause, so every row in databaseVersion is set to
                    // the new version.
                    req = "UPDATE databaseVersion SET databaseVersion.[version]=" + (DBLocalVersion) + ";";

                    flag = 1;
                }
            }
            else
            {
                MR.Close();
                MR.Dispose();

                req = "INSERT INTO databaseVersion([version]) VALUES (";
                req += "'" + DBLocalVersion + "');";

                flag = 1;
            }

            if (flag == 1)
            {

                createTableSQL(ref myConnection, "Customers", "compteur");
                createFieldSQL(ref myConnection, "Customers", "Title", "INT");
                createFieldSQL(ref myConnection, "Customers", "FirstName", "NVARCHAR(255)");
                createFieldSQL(ref myConnection, "Customers", "LastName", "NVARCHAR(255)");
                createFieldSQL(ref myConnection, "Customers", "Address1", "NVARCHAR(255)");
                createFieldSQL(ref myConnection, "Customers", "Address2", "NVARCHAR(255)");
                createFieldSQL(ref myConnection, "Customers", "Town", "NVARCHAR(255)");
                createFieldSQL(ref myConnection, "Customers", "ZIP", "NVARCHAR(255)");
                createFieldSQL(ref myConnection, "Customers", "State", "NVARCHAR(255)");
                createFieldSQL(ref myConnection, "Customers", "Country", "INT");
                createFieldSQL(ref myConnection, "Customers", "Language", "INT");
                createFieldSQL(ref myConnection, "Customers", "Location", "INT");
                createFieldSQL(ref myConnection, "Customers", "Tariff", "INT");
                createFieldSQL(ref myConnection, "Customers", "Status", "INT");
                createFieldSQL(ref myConnection, "Customers", "PIN", "NVARCHAR(255)");
                createFieldSQL(ref myConnection, "Customers", "RightStart", "DATETIME");
                createFieldSQL(ref myConnection, "Customers", "RightEnd", "DATETIME");
                createFieldSQL(ref myConnection, "Customers", "LocationName", "NVARCHAR(255)");
                createFieldSQL(ref myConnection, "Customers", "TariffName", "NVARCHAR(255)");
                createFieldSQL(ref myConnection, "Customers", "customerGroup", "INT");
                createFieldSQL(ref myConnection, "Customers", "customerGroupName", "NVARCHAR(255)");
                createFieldSQL(ref myConnection, "Customers", "company", "INT");
                createFieldSQL(ref myConnection, "Customers", "companyName", "NVARCHAR(255)");
                createFieldSQL(ref myConnection, "Customers", "kodiLanguage", "INT");


                createTableSQL(ref myConnection, "MediasI", "compteur");
                createFieldSQL(ref myConnection, "MediasI", "idTELREVEX", "INT");
                createFieldSQL(ref myConnection, "MediasI", "Title", "NVARCHAR(255)");
                createFieldSQL(ref myConnection, "MediasI", "filename", "NVARCHAR(255)");
                createFieldSQL(ref myConnection, "MediasI", "startD", "DATETIME");
                createFieldSQL(ref myConnection, "MediasI", "endD", "DATETIME");
                createFieldSQL(ref myConnection, "MediasI", "maxCount", "INT");
                createFieldSQL(ref myConnection, "MediasI", "param1", "NVARCHAR(4000)");
                createFieldSQL(ref myConnection, "MediasI", "param2", "NVARCHAR(4000)");
                createFieldSQL(ref myConnection, "MediasI", "param3", "NVARCHAR(4000)");
                createFieldSQL(ref myConnection, "MediasI", "param4", "NVARCHAR(4000)");

                createTableSQL(ref myConnection, "subMediasI", "compteur");
                createFieldSQL(ref myConnection, "subMediasI", "idMediasI", "INT");
                createFieldSQL(ref myConnection, "subMediasI", "idComputer", "INT");
                createFieldSQL(ref myConnection, "subMediasI", "startD", "DATETIME");
                createFieldSQL(ref myConnection, "subMediasI", "endD", "DATETIME");
                createFieldSQL(ref myConnection, "subMediasI", "maxCount", "INT");
                createFieldSQL(ref myConnection, "subMediasI", "curCount", "INT");
                createFieldSQL(ref myConnection, "subMediasI", "param1", "NVARCHAR(4000)");
                createFieldSQL(ref myConnection, "subMediasI", "param2", "NVARCHAR(4000)");
                createFieldSQL(ref myConnection, "subMediasI", "param3", "NVARCHAR(4000)");
                createFieldSQL(ref myConnection, "subMediasI", "param4", "NVARCHAR(4000)");


                createTableSQL(ref myConnection, "Besat", "compteur");
                createFieldSQL(ref myConnection, "Besat", "idMEI", "INT");
                createFieldSQL(ref myConnection, "Besat", "idSEI", "INT");
                createFieldSQL(ref myConnection, "Besat", "nbreP", "INT");
                createFieldSQL(ref myConnection, "Besat", "nbreR", "INT");

                createTableSQL(ref myConnection, "BesatLogs", "compteur");
                createFieldSQL(ref myConnection, "BesatLogs", "idMEI", "INT");
                createFieldSQL(ref myConnection, "BesatLogs", "idSEI", "INT");
                createFieldSQL(ref myConnection, "BesatLogs", "dateDiff", "DATETIME");
                createFieldSQL(ref myConnection, "BesatLogs", "mode", "INT");
                // Runs last, so an exception thrown by createTableSQL or DoesTableExistSQL leaves
                // the old version in place and the next call tries the whole pass again. Column
                // failures swallowed by createFieldSQL do not stop the version from being raised.
                myCommand = new SqlCommand(req);
                myCommand.Connection = myConnection;
                myCommand.ExecuteNonQuery();
                myCommand.Dispose();
            }

        }
    }
}
