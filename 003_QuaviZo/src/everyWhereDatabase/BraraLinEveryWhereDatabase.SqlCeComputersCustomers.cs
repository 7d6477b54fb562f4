/*
 * Stores and reads Computers and Customers rows in a SQL Server Compact database, opening one
 * short-lived connection from myConnectionString per call. Each public method first checks the
 * shared ok field and returns its empty or default result unless it equals 1. It then opens a
 * SqlCeConnection, runs its commands, and closes and disposes the connection in a finally block.
 * Exceptions are not rethrown: the message goes into the shared error field and the method returns
 * whatever result it had reached. Writes mix values inlined into the SQL text with ? markers, each
 * filled by a parameter sized from its string length.
 */
using Microsoft.SqlServer.Server;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data.SqlServerCe;
using System.Security.Cryptography;
using System.Text;

namespace everyWhereDatabase
{
    public partial class BraraLinEveryWhereDatabase
    {
        #region computer
       
       
      
        /// <summary>
        /// Updates one Computers row, chosen by computer.counterID. MaintenanceType and level are
        /// inlined into the SQL, while the login, password, name and S1 to S6 values are passed as
        /// parameters. Returns true once the update has run, whether or not a row matched, and
        /// false when the ok check fails or any step throws.
        /// </summary>
        public bool saveComputerCE(BraraLinResponseComputersEVW computer)
        {
            SqlCeConnection g_con = null;
            // Starts false and becomes true only after ExecuteNonQuery returns, so any exception
            // leaves it false.
            bool result = false;
            // Any value other than 1 returns false without touching the database.
            if (ok != 1)
                return result;
            try
            {
                g_con = new SqlCeConnection(myConnectionString);
                if (g_con != null)
                {
                    g_con.Open();
                    // The ? markers are positional, so the parameters below are added in exactly
                    // this order: MaintenanceLogin, MaintenancePassword, MaintenanceName, then S1
                    // to S6. Reordering either the SET list or the Add calls would pair values
                    // with the wrong columns.
                    String strSql = "UPDATE Computers SET [MaintenanceType]='" + computer.MaintenanceType + "',[Level]='" + computer.level + "',[MaintenanceLogin]=?,[MaintenancePassword]=?,[MaintenanceName]=?,[S1]=?,[S2]=?,[S3]=?,[S4]=?,[S5]=?,[S6]=?";
                    // counterID is inlined without quotes, so the WHERE clause compares the column
                    // to a bare number.
                    strSql += " WHERE (([counterID])=" + computer.counterID + ");";
                    SqlCeCommand cmd = new SqlCeCommand(strSql);

                    // Null and empty both store an empty string rather than a database NULL, using
                    // a fixed parameter size of 255.
                    if(computer.MaintenanceLogin == null || computer.MaintenanceLogin == "")
                           cmd.Parameters.Add("@MaintenanceLogin", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        // The size is (length + 1) * 2: a 5-character login gives c = 6 and a size
                        // of 12. The same empty-or-sized rule repeats for every string parameter
                        // in this file.
                        int c = computer.MaintenanceLogin.Length;
                        c = c + 1;
                        cmd.Parameters.Add("@MaintenanceLogin", SqlDbType.NVarChar, c * 2).Value = computer.MaintenanceLogin;
                    }
                    if (computer.MaintenancePassword == null || computer.MaintenancePassword == "")
                        cmd.Parameters.Add("@MaintenancePassword", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int c = computer.MaintenancePassword.Length;
                        c = c + 1;
                        cmd.Parameters.Add("@MaintenancePassword", SqlDbType.NVarChar, c * 2).Value = computer.MaintenancePassword;
                    }
                    if (computer.MaintenanceName == null || computer.MaintenanceName == "")
                        cmd.Parameters.Add("@MaintenanceName", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int c = computer.MaintenanceName.Length;
                        c = c + 1;
                        cmd.Parameters.Add("@MaintenanceName", SqlDbType.NVarChar, c * 2).Value = computer.MaintenanceName;
                    }
                    // S1 to S6 follow the same rule and fill the last six markers in order.
                    if (computer.S1 == null || computer.S1 == "")
                        cmd.Parameters.Add("@S1", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int c = computer.S1.Length;
                        c = c + 1;
                        cmd.Parameters.Add("@S1", SqlDbType.NVarChar, c * 2).Value = computer.S1;
                    }
                    if (computer.S2 == null || computer.S2 == "")
                        cmd.Parameters.Add("@S2", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int c = computer.S2.Length;
                        c = c + 1;
                        cmd.Parameters.Add("@S2", SqlDbType.NVarChar, c * 2).Value = computer.S2;
                    }
                    if (computer.S3 == null || computer.S3 == "")
                        cmd.Parameters.Add("@S3", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int c = computer.S3.Length;
                        c = c + 1;
                        cmd.Parameters.Add("@S3", SqlDbType.NVarChar, c * 2).Value = computer.S3;
                    }
                    if (computer.S4 == null || computer.S4 == "")
                        cmd.Parameters.Add("@S4", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int c = computer.S4.Length;
                        c = c + 1;
                        cmd.Parameters.Add("@S4", SqlDbType.NVarChar, c * 2).Value = computer.S4;
                    }
                    if (computer.S5 == null || computer.S5 == "")
                        cmd.Parameters.Add("@S5", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int c = computer.S5.Length;
                        c = c + 1;
                        cmd.Parameters.Add("@S5", SqlDbType.NVarChar, c * 2).Value = computer.S5;
                    }
                    if (computer.S6 == null || computer.S6 == "")
                        cmd.Parameters.Add("@S6", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int c = computer.S6.Length;
                        c = c + 1;
                        cmd.Parameters.Add("@S6", SqlDbType.NVarChar, c * 2).Value = computer.S6;
                    }
                    // The command is built without a connection and is attached only here, just
                    // before it executes.
                    cmd.Connection = g_con;
                    // The affected-row count is ignored, so an unknown counterID still leads to a
                    // true result.
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    result = true;

                }


            }
            catch (Exception ex)
            {
                // Only the message is kept. The exception is not rethrown and error is not cleared
                // by later successful calls.
                error = ex.Message;
            }
            finally
            {
                // Runs on success and failure alike. Close is called only when Open succeeded, and
                // Dispose then releases the connection object either way.
                if (g_con != null)
                {
                    if (g_con.State == ConnectionState.Open)
                        g_con.Close();
                    g_con.Dispose();

                }
            }
            return result;
        }


        /// <summary>
        /// Builds a '!'-separated string: a leading number from bufVX[8], then, for each requested
        /// company, every computer whose type does not parse to 1, as name, counterID and company
        /// ID. Example: bufVX[8] holds 0, companies {5}, and one row with PCName "A" and counterID
        /// 7 gives "60!A!7!5". Returns "" when the ok check fails.
        /// </summary>
        public string getPlayerPCListCE(int[] companyIDs)
        {
            string result = "";
            SqlCeConnection myCon = null;

            if (ok != 1)
                return result;
            // A zero in bufVX[8] is replaced by 60 and written back, so later calls also see 60 in
            // that slot.
            if(bufVX[8] == 0)
                bufVX[8] = 60;
            // Set before the try, so the leading number is returned even if opening the connection
            // or a query fails.
            result = bufVX[8].ToString();
            try
            {
                // A new connection is opened for this call alone and released in finally; nothing
                // is kept between calls.
                myCon = new SqlCeConnection(myConnectionString);
                if (myCon != null)
                {
                    myCon.Open(); ;
                    //il faut la liste des pc des comanies demandées

                    foreach(int comId in companyIDs)
                    {
                        // One query runs per company ID, in array order. Rows are sorted by PCName
                        // within each company, but companies are not merged or sorted together. An
                        // empty array leaves only the leading number. A null array throws inside
                        // the try, so error is set and the number alone is returned.
                        string strSQL = "SELECT * FROM Computers WHERE " + "(Computers.company_ID=" + comId + ") ORDER BY Computers.PCName;";

                        SqlCeCommand myCommand = new SqlCeCommand(strSQL);
                        myCommand.Connection = myCon;
                        // Each reader is closed before the next company's query runs on the same
                        // open connection.
                        SqlCeDataReader reader = myCommand.ExecuteReader();

                        while (reader.Read())
                        {
                            // The type column is read as text and passed through myIntParse, and
                            // rows where that yields 1 are left out.
                            if (myIntParse(reader["type"].ToString()) != 1)
                            {
                                // A database NULL comes back as DBNull.Value, not null, so it
                                // passes this check and ToString appends an empty string.
                                if (reader["PCName"] != null && reader["counterID"] != null)
                                {
                                    // Each computer adds three fields, so after the leading number
                                    // the fields come in triples: name, counterID, company ID.
                                    // Nothing is escaped, so readers split on every '!'.
                                    result += "" + "!" + reader["PCName"].ToString() + "!" + reader["counterID"].ToString();
                                    result += "" + "!" + comId;
                                }
                            }

                        }


                        reader.Close();
                        reader.Dispose();
                    }

                }
            }
            catch (Exception ex)
            {
                // On failure the string built so far is returned, possibly with some companies'
                // computers already appended.
                error = ex.Message;
            }
            finally
            {
                if (myCon != null)
                {
                    if (myCon.State == ConnectionState.Open)
                        myCon.Close();
                    myCon.Dispose();

                }
            }
            return result;
        }


        #endregion
        #region customer

       /// <summary>
       /// Reads Customers rows into BraraLinResponseCustomerEVW objects. A status of 0 returns all
       /// rows sorted by LastName; any other value returns only rows with that Status, sorted by
       /// FirstName. Returns an empty list when the ok check fails and a possibly partial list if a
       /// read throws.
       /// </summary>
       public List<BraraLinResponseCustomerEVW> getCustomerListCE(int status)
        {

            List<BraraLinResponseCustomerEVW> lst = new List<BraraLinResponseCustomerEVW>();
            SqlCeConnection myCon = null;

            if (ok != 1)
                return lst;
            try
            {
                myCon = new SqlCeConnection(myConnectionString);
                if (myCon != null)
                {
                    myCon.Open(); ;


                    string strSQL = "";
                    // Only 0 means no filter; any other number, including a negative one, becomes
                    // an exact Status match.
                    if (status == 0)
                    {
                        strSQL = "SELECT * FROM Customers ORDER BY Customers.LastName;";
                    }
                    else
                    {
                        // Status is inlined as a bare number into the WHERE clause.
                        strSQL = "SELECT * FROM Customers WHERE " + "(Customers.Status=" + status + ") ORDER BY Customers.FirstName;";
                    }

                        SqlCeCommand myCommand = new SqlCeCommand(strSQL);
                    myCommand.Connection = myCon;

                    


                    // Columns are read by position, so the mapping below relies on SELECT *
                    // returning the Customers columns in this order, from counter at 0 to
                    // kodiLanguage at 23.
                    SqlCeDataReader reader = myCommand.ExecuteReader();

                    while (reader.Read())
                    {
                        BraraLinResponseCustomerEVW customer = new BraraLinResponseCustomerEVW();
                        // Each column is copied only when it is not NULL; a NULL leaves the
                        // property at the value a new object starts with.
                        if (!reader.IsDBNull(0))
                            customer.counter = reader.GetInt32(0);
                        if (!reader.IsDBNull(1))
                            customer.Title = reader.GetInt32(1);
                        if (!reader.IsDBNull(2))
                            customer.FirstName = reader.GetString(2);
                        if (!reader.IsDBNull(3))
                            customer.LastName = reader.GetString(3);
                        if (!reader.IsDBNull(4))
                            customer.Address1 = reader.GetString(4);
                        if (!reader.IsDBNull(5))
                            customer.Address2 = reader.GetString(5);
                        if (!reader.IsDBNull(6))
                            customer.Town = reader.GetString(6);
                        if (!reader.IsDBNull(7))
                            customer.Zip = reader.GetString(7);
                        if (!reader.IsDBNull(8))
                            customer.State = reader.GetString(8);
                        // GetInt32, GetString and GetDateTime do not convert between types. A
                        // column whose stored type differs from the one used here throws, which
                        // ends the loop with the rows read so far.
                        if (!reader.IsDBNull(9))
                            customer.Country = reader.GetInt32(9);
                        if (!reader.IsDBNull(10))
                            customer.Language = reader.GetInt32(10);
                        if (!reader.IsDBNull(11))
                            customer.Location = reader.GetInt32(11);
                        if (!reader.IsDBNull(12))
                            customer.Tariff = reader.GetInt32(12);
                        if (!reader.IsDBNull(13))
                            customer.Status = reader.GetInt32(13);
                        if (!reader.IsDBNull(14))
                            customer.PIN = reader.GetString(14);
                        // RightStart and RightEnd are the two dates that the insert and update
                        // below write with minute precision.
                        if (!reader.IsDBNull(15))
                            customer.RightStart = reader.GetDateTime(15);
                        if (!reader.IsDBNull(16))
                            customer.RightEnd = reader.GetDateTime(16);
                        if (!reader.IsDBNull(17))
                            customer.LocationName = reader.GetString(17);
                        if (!reader.IsDBNull(18))
                            customer.TariffName = reader.GetString(18);
                        if (!reader.IsDBNull(19))
                            customer.customerGroup = reader.GetInt32(19);
                        if (!reader.IsDBNull(20))
                            customer.customerGroupName = reader.GetString(20);
                        if (!reader.IsDBNull(21))
                            customer.company = reader.GetInt32(21);
                        if (!reader.IsDBNull(22))
                            customer.companyName = reader.GetString(22);
                        // kodiLanguage at ordinal 23 is the last column mapped; any later columns
                        // in the row are not read.
                        if (!reader.IsDBNull(23))
                            customer.kodiLanguage = reader.GetInt32(23);




   

                        // Every row read becomes one list entry, even one whose columns were all
                        // NULL.
                        lst.Add(customer);

                    }


                    reader.Close();
                    reader.Dispose();
                }
            }
            catch (Exception ex)
            {
                // The list still holds the customers added before the exception.
                error = ex.Message;
            }
            finally
            {
                if (myCon != null)
                {
                    if (myCon.State == ConnectionState.Open)
                        myCon.Close();
                    myCon.Dispose();

                }
            }
            return lst;
        }

        /// <summary>
        /// Inserts one Customers row from the given customer object and returns the new row's
        /// identity value. Returns 0 when the ok check fails or any step throws, so 0 doubles as
        /// the failure value.
        /// </summary>
        public int insertCustomerCE(BraraLinResponseCustomerEVW computer)
        {
            SqlCeConnection g_con = null;
            int result = 0;
            if (ok != 1)
                return 0;
            try
            {
                g_con = new SqlCeConnection(myConnectionString);
                if (g_con != null)
                {
                    g_con.Open();
                    // The column list and the VALUES list below must stay in the same order.
                    // RightStart and RightEnd are appended at the end of both, and only when set,
                    // so a null date leaves its column out of the insert entirely.
                    string strSql = "INSERT INTO Customers([Title],[FirstName],[LastName],[Address1],[Address2],[Town],[Zip],[State],[Country],[Language],[Tariff],[Status],[PIN],[Location],[LocationName],[TariffName],[customerGroup],[customerGroupName],[company],[companyName],[kodiLanguage]";
                    if (computer.RightStart != null)
                        strSql += ",[RightStart]";
                    if (computer.RightEnd != null)
                        strSql += ",[RightEnd]";
                    strSql += ") VALUES (";

                    // Integer fields such as Title, Country and Status are inlined as quoted text,
                    // while string fields use ? markers; a Country of 33 is written as '33'.
                    strSql += "'" + computer.Title + "',";
                    // Seven markers in a row stand for FirstName, LastName, Address1, Address2,
                    // Town, Zip and State, matching the first seven parameters added below.
                    strSql += "?,";
                    strSql += "?,";
                    strSql += "?,";
                    strSql += "?,";
                    strSql += "?,";
                    strSql += "?,";
                    strSql += "?,";
                    strSql += "'" + computer.Country + "',";
                    strSql += "'" + computer.Language + "',";
                    strSql += "'" + computer.Tariff + "',";
                    strSql += "'" + computer.Status + "',";
                    // The PIN marker, filled by the eighth parameter.
                    strSql += "?,";
                    strSql += "'" + computer.Location + "',";
                    // LocationName and TariffName take the ninth and tenth parameters;
                    // customerGroupName and companyName further down take the eleventh and
                    // twelfth.
                    strSql += "?,";
                    strSql += "?,";
                    strSql += "'" + computer.customerGroup + "',";
                    strSql += "?,";
                    strSql += "'" + computer.company + "',";
                    strSql += "?,";
                    // kodiLanguage closes the fixed value list without a trailing comma, so each
                    // optional date adds its own leading comma.
                    strSql += "'" + computer.kodiLanguage + "'";
                    
                    if (computer.RightStart != null)
                    {
                        DateTime dt = (DateTime)computer.RightStart;
                        // The format stops at minutes, so seconds and fractions are not stored;
                        // 14:05:59 is written as 14:05.
                        string s = dt.ToString("yyyy-MM-dd HH:mm");
                        strSql += ",'" + s + "'";
                    }
                    if (computer.RightEnd != null)
                    {
                        DateTime dt = (DateTime)computer.RightEnd;
                        string s = dt.ToString("yyyy-MM-dd HH:mm");
                        strSql += ",'" + s + "'";
                    }
                    strSql += ");";


                    SqlCeCommand cmd = new SqlCeCommand(strSql);

                    // Parameters are added in the same order as the ? markers, using the same
                    // empty-string and (length + 1) * 2 sizing as saveComputerCE.
                    if (computer.FirstName == null || computer.FirstName == "")
                        cmd.Parameters.Add("@FirstName", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int c = computer.FirstName.Length;
                        c = c + 1;
                        cmd.Parameters.Add("@FirstName", SqlDbType.NVarChar, c * 2).Value = computer.FirstName;
                    }
                    if (computer.LastName == null || computer.LastName == "")
                        cmd.Parameters.Add("@LastName", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int c = computer.LastName.Length;
                        c = c + 1;
                        cmd.Parameters.Add("@LastName", SqlDbType.NVarChar, c * 2).Value = computer.LastName;
                    }
                    if (computer.Address1 == null || computer.Address1 == "")
                        cmd.Parameters.Add("@Address1", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int c = computer.Address1.Length;
                        c = c + 1;
                        cmd.Parameters.Add("@Address1", SqlDbType.NVarChar, c * 2).Value = computer.Address1;
                    }
                    if (computer.Address2 == null || computer.Address2 == "")
                        cmd.Parameters.Add("@Address2", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int c = computer.Address2.Length;
                        c = c + 1;
                        cmd.Parameters.Add("@Address2", SqlDbType.NVarChar, c * 2).Value = computer.Address2;
                    }
                    if (computer.Town == null || computer.Town == "")
                        cmd.Parameters.Add("@Town", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int c = computer.Town.Length;
                        c = c + 1;
                        cmd.Parameters.Add("@Town", SqlDbType.NVarChar, c * 2).Value = computer.Town;
                    }
                    if (computer.Zip == null || computer.Zip == "")
                        cmd.Parameters.Add("@Zip", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int c = computer.Zip.Length;
                        c = c + 1;
                        cmd.Parameters.Add("@Zip", SqlDbType.NVarChar, c * 2).Value = computer.Zip;
                    }
                    if (computer.State == null || computer.State == "")
                        cmd.Parameters.Add("@State", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int c = computer.State.Length;
                        c = c + 1;
                        cmd.Parameters.Add("@State", SqlDbType.NVarChar, c * 2).Value = computer.State;
                    }
                    // PIN is added after State because its marker follows the four inlined integer
                    // values in the SQL.
                    if (computer.PIN == null || computer.PIN == "")
                        cmd.Parameters.Add("@PIN", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int c = computer.PIN.Length;
                        c = c + 1;
                        cmd.Parameters.Add("@PIN", SqlDbType.NVarChar, c * 2).Value = computer.PIN;
                    }
                    if (computer.LocationName == null || computer.LocationName == "")
                        cmd.Parameters.Add("@LocationName", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int c = computer.LocationName.Length;
                        c = c + 1;
                        cmd.Parameters.Add("@LocationName", SqlDbType.NVarChar, c * 2).Value = computer.LocationName;
                    }
                    if (computer.TariffName == null || computer.TariffName == "")
                        cmd.Parameters.Add("@TariffName", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int c = computer.TariffName.Length;
                        c = c + 1;
                        cmd.Parameters.Add("@TariffName", SqlDbType.NVarChar, c * 2).Value = computer.TariffName;
                    }
                    if (computer.customerGroupName == null || computer.customerGroupName == "")
                        cmd.Parameters.Add("@customerGroupName", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int c = computer.customerGroupName.Length;
                        c = c + 1;
                        cmd.Parameters.Add("@customerGroupName", SqlDbType.NVarChar, c * 2).Value = computer.customerGroupName;
                    }
                    if (computer.companyName == null || computer.companyName == "")
                        cmd.Parameters.Add("@companyName", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int c = computer.companyName.Length;
                        c = c + 1;
                        cmd.Parameters.Add("@companyName", SqlDbType.NVarChar, c * 2).Value = computer.companyName;
                    }
                    cmd.Connection = g_con;
                    cmd.ExecuteNonQuery();
                    // @@Identity is read on the same open connection right after the insert, so it
                    // gives the identity generated for this row. The command object is reused with
                    // only its text changed.
                    strSql = "Select @@Identity";
                    cmd.CommandText = strSql;
                    // If this step throws, result stays 0 even though the row has already been
                    // inserted.
                    result = Convert.ToInt32(cmd.ExecuteScalar());
                    cmd.Dispose();
                }


            }
            catch (Exception ex)
            {
                // The message is kept, and 0 is returned as the failure value.
                error = ex.Message;
            }
            finally
            {
                if (g_con != null)
                {
                    if (g_con.State == ConnectionState.Open)
                        g_con.Close();
                    g_con.Dispose();

                }
            }
            return result;
        }


        /// <summary>
        /// Updates the Customers row whose compteur column equals computer.counter, using the same
        /// field layout as insertCustomerCE. Returns true after the update runs, whether or not a
        /// row matched, and false on the ok check or on any exception.
        /// </summary>
        public bool saveCustomerCE(BraraLinResponseCustomerEVW computer)
        {
            SqlCeConnection g_con = null;
            bool result = false;
            if (ok != 1)
                return result;
            try
            {
                g_con = new SqlCeConnection(myConnectionString);
                if (g_con != null)
                {
                    g_con.Open();

                        // Title, like the other integer fields, is inlined as quoted text; only
                        // string fields go through ? markers.
                        string strSql = "UPDATE Customers SET " + " [Title]='" + computer.Title + "',";
                    strSql += "[FirstName]=?,";
                    strSql += "[LastName]=?,";
                    strSql += "[Address1]=?,";
                    strSql += "[Address2]=?,";
                    strSql += "[Town]=?,";
                    strSql += "[Zip]=?,";
                    strSql += "[State]=?,";
                    strSql += "[Country]='" + computer.Country + "',";
                    strSql += "[Language]='" + computer.Language + "',";
                    strSql += "[Tariff]='" + computer.Tariff + "',";
                    strSql += "[Status]='" + computer.Status + "',";
                    strSql += "[PIN]=?";
                    // When a date is null, its column is left out of the SET list, so the stored
                    // value is kept rather than cleared.
                    if (computer.RightStart != null)
                    {
                        DateTime dt = (DateTime)computer.RightStart;
                        // Same minute-precision format as the insert, so an update drops seconds
                        // just as the insert does.
                        string s = dt.ToString("yyyy-MM-dd HH:mm");
                        strSql += ",[RightStart]='" + s + "'";
                    }
                    if (computer.RightEnd != null)
                    {
                        DateTime dt = (DateTime)computer.RightEnd;
                        string s = dt.ToString("yyyy-MM-dd HH:mm");
                        strSql += ",[RightEnd]='" + s + "'";
                    }
                    
                    // The leading comma joins Location to PIN or to the last date clause,
                    // whichever was appended last.
                    strSql += ",[Location]='" + computer.Location + "',";
                        strSql += "[LocationName]=?,";
                        strSql += "[TariffName]=?,";
                        strSql += "[customerGroup]='" + computer.customerGroup  + "',";
                        strSql += "[customerGroupName]=?,";
                    strSql += "[company]='" + computer.company + "',";
                    strSql += "[companyName]=?,";
                    strSql += "[kodiLanguage]='" + computer.kodiLanguage + "'";

                        // The key value is inlined between quotes, unlike counterID in
                        // saveComputerCE, which is inlined bare.
                        strSql += " WHERE (([compteur])='" + computer.counter + "');";
                        SqlCeCommand cmd = new SqlCeCommand(strSql);

                        // The twelve parameters follow the marker order above: the seven name and
                        // address fields, then PIN, LocationName, TariffName, customerGroupName
                        // and companyName.
                        if (computer.FirstName == null || computer.FirstName == "")
                        cmd.Parameters.Add("@FirstName", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int c = computer.FirstName.Length;
                        c = c + 1;
                        cmd.Parameters.Add("@FirstName", SqlDbType.NVarChar, c * 2).Value = computer.FirstName;
                    }
                        if (computer.LastName == null || computer.LastName == "")
                            cmd.Parameters.Add("@LastName", SqlDbType.NVarChar, 255).Value = "";
                        else
                        {
                            int c = computer.LastName.Length;
                            c = c + 1;
                            cmd.Parameters.Add("@LastName", SqlDbType.NVarChar, c * 2).Value = computer.LastName;
                        }
                        if (computer.Address1 == null || computer.Address1 == "")
                            cmd.Parameters.Add("@Address1", SqlDbType.NVarChar, 255).Value = "";
                        else
                        {
                            int c = computer.Address1.Length;
                            c = c + 1;
                            cmd.Parameters.Add("@Address1", SqlDbType.NVarChar, c * 2).Value = computer.Address1;
                        }
                        if (computer.Address2 == null || computer.Address2 == "")
                            cmd.Parameters.Add("@Address2", SqlDbType.NVarChar, 255).Value = "";
                        else
                        {
                            int c = computer.Address2.Length;
                            c = c + 1;
                            cmd.Parameters.Add("@Address2", SqlDbType.NVarChar, c * 2).Value = computer.Address2;
                        }
                        if (computer.Town == null || computer.Town == "")
                            cmd.Parameters.Add("@Town", SqlDbType.NVarChar, 255).Value = "";
                        else
                        {
                            int c = computer.Town.Length;
                            c = c + 1;
                            cmd.Parameters.Add("@Town", SqlDbType.NVarChar, c * 2).Value = computer.Town;
                        }
                        if (computer.Zip == null || computer.Zip == "")
                            cmd.Parameters.Add("@Zip", SqlDbType.NVarChar, 255).Value = "";
                        else
                        {
                            int c = computer.Zip.Length;
                            c = c + 1;
                            cmd.Parameters.Add("@Zip", SqlDbType.NVarChar, c * 2).Value = computer.Zip;
                        }
                        if (computer.State == null || computer.State == "")
                            cmd.Parameters.Add("@State", SqlDbType.NVarChar, 255).Value = "";
                        else
                        {
                            int c = computer.State.Length;
                            c = c + 1;
                            cmd.Parameters.Add("@State", SqlDbType.NVarChar, c * 2).Value = computer.State;
                        }
                        if (computer.PIN == null || computer.PIN == "")
                            cmd.Parameters.Add("@PIN", SqlDbType.NVarChar, 255).Value = "";
                        else
                        {
                            int c = computer.PIN.Length;
                            c = c + 1;
                            cmd.Parameters.Add("@PIN", SqlDbType.NVarChar, c * 2).Value = computer.PIN;
                        }
                        if (computer.LocationName == null || computer.LocationName == "")
                            cmd.Parameters.Add("@LocationName", SqlDbType.NVarChar, 255).Value = "";
                        else
                        {
                            int c = computer.LocationName.Length;
                            c = c + 1;
                            cmd.Parameters.Add("@LocationName", SqlDbType.NVarChar, c * 2).Value = computer.LocationName;
                        }
                        if (computer.TariffName == null || computer.TariffName == "")
                            cmd.Parameters.Add("@TariffName", SqlDbType.NVarChar, 255).Value = "";
                        else
                        {
                            int c = computer.TariffName.Length;
                            c = c + 1;
                            cmd.Parameters.Add("@TariffName", SqlDbType.NVarChar, c * 2).Value = computer.TariffName;
                        }
                        if (computer.customerGroupName == null || computer.customerGroupName == "")
                            cmd.Parameters.Add("@customerGroupName", SqlDbType.NVarChar, 255).Value = "";
                        else
                        {
                            int c = computer.customerGroupName.Length;
                            c = c + 1;
                            cmd.Parameters.Add("@customerGroupName", SqlDbType.NVarChar, c * 2).Value = computer.customerGroupName;
                        }
                        if (computer.companyName == null || computer.companyName == "")
                            cmd.Parameters.Add("@companyName", SqlDbType.NVarChar, 255).Value = "";
                        else
                        {
                            int c = computer.companyName.Length;
                            c = c + 1;
                            cmd.Parameters.Add("@companyName", SqlDbType.NVarChar, c * 2).Value = computer.companyName;
                        }
                        cmd.Connection = g_con;
                        // The affected-row count is ignored here as well, so a counter that
                        // matches no row still returns true.
                        cmd.ExecuteNonQuery();
                        cmd.Dispose();
                        result = true;
                    

                }


            }
            catch (Exception ex)
            {
                // Only the message is kept; result stays false and the exception is not rethrown.
                error = ex.Message;
            }
            finally
            {
                if (g_con != null)
                {
                    if (g_con.State == ConnectionState.Open)
                        g_con.Close();
                    g_con.Dispose();

                }
            }
            return result;
        }
       

        #endregion
    }

}
