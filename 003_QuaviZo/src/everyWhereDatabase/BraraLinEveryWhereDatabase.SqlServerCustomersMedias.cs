/*
 * Reads and writes customer, MediasI and BesatLogs rows in SQL Server. The readers run a SELECT
 * and copy each row by column position into a new response object. The inserts build an INSERT,
 * bind the text fields as parameters and read back the new identity, and the saves run an UPDATE
 * keyed on the compteur column. Each method opens and disposes its own connection from
 * myConnectionString, so calls share no connection and need no set order. All of them do nothing
 * unless the shared ok field equals 1, and every exception is caught, with its message put in the
 * shared error field.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Web.Http.Filters;
using System.Net.Http;
using System.Security.Principal;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text;

namespace everyWhereDatabase
{
    public partial class BraraLinEveryWhereDatabase
    {
        /// <summary>
        /// Returns customers in one of two ways: status 0 gives every row sorted by last name, and
        /// any other value gives only rows whose Status column equals it, sorted by first name. For
        /// example, status 2 runs WHERE (Customers.Status=2) ORDER BY Customers.FirstName. An empty
        /// list comes back both when ok isn't 1 and when the query fails before any row is read, so
        /// the list alone does not tell success from failure.
        /// </summary>
        public List<BraraLinResponseCustomerEVW> getCustomerListSQL(int status)
        {
            // The list is created before the ok check, so even the early exit hands back a
            // non-null, empty list.
            List<BraraLinResponseCustomerEVW> computerList = new List<BraraLinResponseCustomerEVW>();
            // Declared outside the try so the finally block can reach it; it stays null if the
            // constructor throws, and the null test in finally covers that case.
            SqlConnection coon = null;
            // ok is a shared flag; any value other than 1 skips the database entirely.
            if (ok != 1) return computerList;

            try
            {
                coon = new SqlConnection(myConnectionString);
                if (coon != null)
                {
                    // Open can throw, for example on an unreachable server. The catch records the
                    // message, and finally then finds the connection not open and only disposes
                    // it.
                    coon.Open();
                    string sql;
                    // status is an int, so concatenating it yields only digits and an optional
                    // minus sign. Because 0 means no filter, rows whose Status is 0 come back only
                    // as part of the full list.
                    if (status == 0) sql = "SELECT * FROM Customers ORDER BY Customers.LastName;";
                    else sql = "SELECT * FROM Customers WHERE (Customers.Status=" + status + ") ORDER BY Customers.FirstName;";
                    SqlCommand command = new SqlCommand(sql);
                    command.Connection = coon;
                    // The reader streams rows one at a time and keeps the connection busy until it
                    // is closed below.
                    SqlDataReader myReader = command.ExecuteReader();
                    while (myReader.Read())
                    {
                        BraraLinResponseCustomerEVW computer = new BraraLinResponseCustomerEVW();
                        // Columns are read by position, not by name, because the query is SELECT
                        // *. The order here must match the physical column order of Customers. A
                        // column added or moved in the table shifts every later mapping or makes a
                        // typed getter throw, which the catch turns into a shortened list. Each
                        // IsDBNull test leaves the property at its default when the column holds
                        // NULL.
                        if (!myReader.IsDBNull(0)) computer.counter = myReader.GetInt32(0);
                        if (!myReader.IsDBNull(1)) computer.Title = myReader.GetInt32(1);
                        if (!myReader.IsDBNull(2)) computer.FirstName = myReader.GetString(2);
                        if (!myReader.IsDBNull(3)) computer.LastName = myReader.GetString(3);
                        if (!myReader.IsDBNull(4)) computer.Address1 = myReader.GetString(4);
                        if (!myReader.IsDBNull(5)) computer.Address2 = myReader.GetString(5);
                        if (!myReader.IsDBNull(6)) computer.Town = myReader.GetString(6);
                        if (!myReader.IsDBNull(7)) computer.Zip = myReader.GetString(7);
                        if (!myReader.IsDBNull(8)) computer.State = myReader.GetString(8);
                        if (!myReader.IsDBNull(9)) computer.Country = myReader.GetInt32(9);
                        if (!myReader.IsDBNull(10)) computer.Language = myReader.GetInt32(10);
                        if (!myReader.IsDBNull(11)) computer.Location = myReader.GetInt32(11);
                        if (!myReader.IsDBNull(12)) computer.Tariff = myReader.GetInt32(12);
                        if (!myReader.IsDBNull(13)) computer.Status = myReader.GetInt32(13);
                        if (!myReader.IsDBNull(14)) computer.PIN = myReader.GetString(14);
                        // The two dates are read with GetDateTime; a NULL leaves RightStart or
                        // RightEnd at whatever default its type gives.
                        if (!myReader.IsDBNull(15)) computer.RightStart = myReader.GetDateTime(15);
                        if (!myReader.IsDBNull(16)) computer.RightEnd = myReader.GetDateTime(16);
                        // For location, tariff, group and company, the row carries both the id and
                        // a copy of the name, so this reader needs no join; the insert and save
                        // methods write both halves back.
                        if (!myReader.IsDBNull(17)) computer.LocationName = myReader.GetString(17);
                        if (!myReader.IsDBNull(18)) computer.TariffName = myReader.GetString(18);
                        if (!myReader.IsDBNull(19)) computer.customerGroup = myReader.GetInt32(19);
                        if (!myReader.IsDBNull(20)) computer.customerGroupName = myReader.GetString(20);
                        if (!myReader.IsDBNull(21)) computer.company = myReader.GetInt32(21);
                        if (!myReader.IsDBNull(22)) computer.companyName = myReader.GetString(22);
                        if (!myReader.IsDBNull(23)) computer.kodiLanguage = myReader.GetInt32(23);
                        // Each row becomes a fresh object, so the list holds one entry per row in
                        // the query's sort order.
                        computerList.Add(computer);
                    }
                    // If Read or a getter throws, these lines are skipped and the finally block
                    // still closes and disposes the connection.
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Only the message is kept, overwriting any earlier one. None of these methods
                // ever clears error, so a caller reading it after a success may see an old
                // message.
                error = ex.Message;
            }
            finally
            {
                // Runs after both success and failure inside the try. The State test skips Close
                // when Open never succeeded, and Dispose is called either way.
                if (coon != null)
                {
                    if (coon.State == ConnectionState.Open) coon.Close();
                    coon.Dispose();
                }
            }
            // Holds every row read before any failure, so a mid-read exception yields a shortened
            // list rather than an empty one.
            return computerList;
        }



        /// <summary>
        /// Adds one customer and returns the identity value the database assigned to it, or 0 when
        /// ok isn't 1 or any step throws. Strings go through parameters, while ids and codes are
        /// spliced into the text as quoted literals; each of the two dates adds a column and a
        /// placeholder only when set.
        /// </summary>
        public int insertCustomerSQL(BraraLinResponseCustomerEVW computer)
        {
            SqlConnection coon = null;
            // Stays 0 unless both the INSERT and the identity read succeed, so 0 is the failure
            // signal to callers.
            int newCompteur = 0;
            if (ok != 1) return 0;
            try
            {
                coon = new SqlConnection(myConnectionString);
                if (coon != null)
                {
                    coon.Open();

                    // The column list has a fixed order that the VALUES list below must repeat
                    // exactly. compteur is not listed; the database assigns the key, and the
                    // identity read at the end relies on that.
                    string sql = "INSERT INTO Customers([Title],[FirstName],[LastName],[Address1],[Address2],[Town],[Zip],[State],[Country],[Language],[Tariff],[Status],[PIN],[Location],[LocationName],[TariffName],[customerGroup],[customerGroupName],[company],[companyName],[kodiLanguage]";
                    // The date columns go last so that the same two conditions can append matching
                    // placeholders at the end of VALUES. With both dates set, the statement ends
                    // ...,[RightStart],[RightEnd]) VALUES (...,@maDate,@maDate1);
                    if (computer.RightStart != null) sql = sql + ",[RightStart]";
                    if (computer.RightEnd != null) sql = sql + ",[RightEnd]";
                    sql = sql + ") VALUES (";
                    // Numbers are written as quoted literals; for example, Title 2 becomes '2', in
                    // the text.
                    sql = sql + "'" + computer.Title + "',";
                    // Text fields use named placeholders; each one needs a matching parameter
                    // added below, or ExecuteNonQuery fails because the variable is undeclared.
                    sql = sql + "@FirstName,";
                    sql = sql + "@LastName,";
                    sql = sql + "@Address1,";
                    sql = sql + "@Address2,";
                    sql = sql + "@Town,";
                    sql = sql + "@Zip,";
                    sql = sql + "@State,";
                    // Country, Language, Tariff and Status follow the same quoted pattern, in the
                    // same order as in the column list.
                    sql = sql + "'" + computer.Country + "',";
                    sql = sql + "'" + computer.Language + "',";
                    sql = sql + "'" + computer.Tariff + "',";
                    sql = sql + "'" + computer.Status + "',";
                    // PIN fills the thirteenth value slot, matching [PIN] as the thirteenth listed
                    // column.
                    sql = sql + "@PIN,";
                    // Location is placed after PIN here even though the reader finds it earlier in
                    // the table. The INSERT names its columns, so table order does not matter here
                    // as it does for the reader.
                    sql = sql + "'" + computer.Location + "',";
                    sql = sql + "@LocationName,";
                    sql = sql + "@TariffName,";
                    sql = sql + "'" + computer.customerGroup + "',";
                    sql = sql + "@customerGroupName,";
                    sql = sql + "'" + computer.company + "',";
                    sql = sql + "@companyName,";
                    // kodiLanguage is the last fixed value, so it carries no trailing comma; each
                    // optional date placeholder brings its own leading comma.
                    sql = sql + "'" + computer.kodiLanguage + "'";
                    // These use the same conditions as the column list above, so a set RightStart
                    // yields both [RightStart] and @maDate, keeping the column and value counts
                    // equal.
                    if (computer.RightStart != null) sql = sql + ",@maDate";
                    if (computer.RightEnd != null) sql = sql + ",@maDate1";
                    sql = sql + ");";

                    // Parameters are attached after the text is final; their add order does not
                    // matter because SqlClient matches them by name.
                    SqlCommand command = new SqlCommand(sql);
                    // Dates get a DateTime parameter only under the same null tests that put
                    // @maDate and @maDate1 into the text.
                    if (computer.RightStart != null) command.Parameters.Add("@maDate", SqlDbType.DateTime).Value = computer.RightStart;
                    if (computer.RightEnd != null) command.Parameters.Add("@maDate1", SqlDbType.DateTime).Value = computer.RightEnd;
                    // A null or empty FirstName is sent as an empty string, not as NULL, so the
                    // stored column holds '' for a missing name.
                    if (computer.FirstName == null || computer.FirstName == "") command.Parameters.Add("@FirstName", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        // Otherwise the size is (Length + 1) * 2. 'Anna' has Length 4, giving 5
                        // and then 10. For NVarChar the size counts characters, so the declared
                        // size exceeds the value length and nothing is cut.
                        int chaineLength = computer.FirstName.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@FirstName", SqlDbType.NVarChar, chaineLength * 2).Value = computer.FirstName;
                    }
                    if (computer.LastName == null || computer.LastName == "") command.Parameters.Add("@LastName", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.LastName.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@LastName", SqlDbType.NVarChar, chaineLength * 2).Value = computer.LastName;
                    }
                    if (computer.Address1 == null || computer.Address1 == "") command.Parameters.Add("@Address1", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.Address1.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@Address1", SqlDbType.NVarChar, chaineLength * 2).Value = computer.Address1;
                    }
                    if (computer.Address2 == null || computer.Address2 == "") command.Parameters.Add("@Address2", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.Address2.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@Address2", SqlDbType.NVarChar, chaineLength * 2).Value = computer.Address2;
                    }
                    if (computer.Town == null || computer.Town == "") command.Parameters.Add("@Town", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.Town.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@Town", SqlDbType.NVarChar, chaineLength * 2).Value = computer.Town;
                    }
                    if (computer.Zip == null || computer.Zip == "") command.Parameters.Add("@Zip", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.Zip.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@Zip", SqlDbType.NVarChar, chaineLength * 2).Value = computer.Zip;
                    }
                    if (computer.State == null || computer.State == "") command.Parameters.Add("@State", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.State.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@State", SqlDbType.NVarChar, chaineLength * 2).Value = computer.State;
                    }
                    // An empty PIN is stored as '' rather than NULL, so a later read sees a
                    // non-null empty string in that column.
                    if (computer.PIN == null || computer.PIN == "") command.Parameters.Add("@PIN", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.PIN.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@PIN", SqlDbType.NVarChar, chaineLength * 2).Value = computer.PIN;
                    }
                    if (computer.LocationName == null || computer.LocationName == "") command.Parameters.Add("@LocationName", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.LocationName.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@LocationName", SqlDbType.NVarChar, chaineLength * 2).Value = computer.LocationName;
                    }
                    if (computer.TariffName == null || computer.TariffName == "") command.Parameters.Add("@TariffName", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.TariffName.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@TariffName", SqlDbType.NVarChar, chaineLength * 2).Value = computer.TariffName;
                    }
                    if (computer.customerGroupName == null || computer.customerGroupName == "") command.Parameters.Add("@customerGroupName", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.customerGroupName.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@customerGroupName", SqlDbType.NVarChar, chaineLength * 2).Value = computer.customerGroupName;
                    }
                    if (computer.companyName == null || computer.companyName == "") command.Parameters.Add("@companyName", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.companyName.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@companyName", SqlDbType.NVarChar, chaineLength * 2).Value = computer.companyName;
                    }
                    // The connection is attached only here; the command was built without one and
                    // cannot run before this point.
                    command.Connection = coon;
                    command.ExecuteNonQuery();
                    // The same command, still on the same open connection, is reused for the
                    // identity query. @@Identity belongs to the connection's session, so it must
                    // run here, before the connection closes, to see the value this INSERT
                    // produced.
                    sql = "Select @@Identity";
                    command.CommandText = sql;
                    // ExecuteScalar returns the first column of the first row, and Convert.ToInt32
                    // turns the numeric identity into an int. For example, a new row given
                    // compteur 57 makes the method return 57.
                    newCompteur = Convert.ToInt32(command.ExecuteScalar());
                    command.Dispose();
                }
            }
            catch (Exception ex)
            {
                // A failure in either the INSERT or the identity read lands here. If the INSERT
                // succeeded but the read failed, the row exists yet 0 is returned.
                error = ex.Message;
            }
            finally
            {
                if (coon != null)
                {
                    if (coon.State == ConnectionState.Open) coon.Close();
                    coon.Dispose();
                }
            }
            return newCompteur;
        }


        /// <summary>
        /// Overwrites the listed columns of the customer whose compteur equals computer.counter and
        /// returns true once the UPDATE has run. True does not mean a row changed: a counter
        /// matching no row still runs without error and returns true.
        /// </summary>
        public bool saveCustomerSQL(BraraLinResponseCustomerEVW computer)
        {
            bool resultat = false;
            SqlConnection coon = null;
            if (ok != 1) return resultat;

            try
            {
                coon = new SqlConnection(myConnectionString);
                if (coon != null)
                {
                    coon.Open();

                    // As in the insert, numbers are spliced as quoted literals and text fields use
                    // the same placeholder names, so the parameter blocks below match the
                    // insert's.
                    string sql = "UPDATE Customers SET " +
                                " [Title]='" + computer.Title + "'" +
                                ",[FirstName]=@FirstName" +
                                ",[LastName]=@LastName" +
                                ",[Address1]=@Address1" +
                                ",[Address2]=@Address2" +
                                ",[Town]=@Town" +
                                ",[Zip]=@Zip" +
                                ",[State]=@State" +
                                ",[Country]='" + computer.Country + "'" +
                                ",[Language]='" + computer.Language + "'" +
                                ",[Tariff]='" + computer.Tariff + "'" +
                                ",[Status]='" + computer.Status + "'" +
                                ",[PIN]=@PIN";
                    // A null date adds no SET clause, so the stored RightStart or RightEnd keeps
                    // its old value; this method cannot set either date to NULL.
                    if (computer.RightStart != null) sql = sql + ",[RightStart]=@maDate";
                    if (computer.RightEnd != null) sql = sql + ",[RightEnd]=@maDate1";
                    // The ids for location, group and company are set in the same statement as
                    // their names, so each pair changes together.
                    sql = sql + ",[Location]='" + computer.Location + "'" +
                                ",[LocationName]=@LocationName" +
                                ",[TariffName]=@TariffName" +
                                ",[customerGroup]='" + computer.customerGroup + "'" +
                                ",[customerGroupName]=@customerGroupName" +
                                ",[company]='" + computer.company + "'" +
                                ",[companyName]=@companyName" +
                                ",[kodiLanguage]='" + computer.kodiLanguage + "'";

                    // The property counter maps to the column compteur, and the value is quoted
                    // like the other numbers; for example, counter 57 gives WHERE
                    // (([compteur])='57');
                    sql = sql + " WHERE (([compteur])='" + computer.counter + "');";


                    // Every placeholder used in the SET list must be bound here; the two date
                    // parameters are added under the same conditions that wrote their SET clauses.
                    SqlCommand command = new SqlCommand(sql);
                    if (computer.RightStart != null) command.Parameters.Add("@maDate", SqlDbType.DateTime).Value = computer.RightStart;
                    if (computer.RightEnd != null) command.Parameters.Add("@maDate1", SqlDbType.DateTime).Value = computer.RightEnd;
                    // Unlike the dates, the text fields are always in the SET list, so a null
                    // FirstName on the object erases the stored name to ''.
                    if (computer.FirstName == null || computer.FirstName == "") command.Parameters.Add("@FirstName", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.FirstName.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@FirstName", SqlDbType.NVarChar, chaineLength * 2).Value = computer.FirstName;
                    }
                    if (computer.LastName == null || computer.LastName == "") command.Parameters.Add("@LastName", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.LastName.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@LastName", SqlDbType.NVarChar, chaineLength * 2).Value = computer.LastName;
                    }
                    if (computer.Address1 == null || computer.Address1 == "") command.Parameters.Add("@Address1", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.Address1.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@Address1", SqlDbType.NVarChar, chaineLength * 2).Value = computer.Address1;
                    }
                    if (computer.Address2 == null || computer.Address2 == "") command.Parameters.Add("@Address2", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.Address2.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@Address2", SqlDbType.NVarChar, chaineLength * 2).Value = computer.Address2;
                    }
                    if (computer.Town == null || computer.Town == "") command.Parameters.Add("@Town", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.Town.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@Town", SqlDbType.NVarChar, chaineLength * 2).Value = computer.Town;
                    }
                    if (computer.Zip == null || computer.Zip == "") command.Parameters.Add("@Zip", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.Zip.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@Zip", SqlDbType.NVarChar, chaineLength * 2).Value = computer.Zip;
                    }
                    if (computer.State == null || computer.State == "") command.Parameters.Add("@State", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.State.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@State", SqlDbType.NVarChar, chaineLength * 2).Value = computer.State;
                    }
                    // The SET clause for PIN is written unconditionally, so an empty PIN on the
                    // object overwrites any stored PIN with ''.
                    if (computer.PIN == null || computer.PIN == "") command.Parameters.Add("@PIN", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.PIN.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@PIN", SqlDbType.NVarChar, chaineLength * 2).Value = computer.PIN;
                    }
                    if (computer.LocationName == null || computer.LocationName == "") command.Parameters.Add("@LocationName", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.LocationName.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@LocationName", SqlDbType.NVarChar, chaineLength * 2).Value = computer.LocationName;
                    }
                    if (computer.TariffName == null || computer.TariffName == "") command.Parameters.Add("@TariffName", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.TariffName.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@TariffName", SqlDbType.NVarChar, chaineLength * 2).Value = computer.TariffName;
                    }
                    if (computer.customerGroupName == null || computer.customerGroupName == "") command.Parameters.Add("@customerGroupName", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.customerGroupName.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@customerGroupName", SqlDbType.NVarChar, chaineLength * 2).Value = computer.customerGroupName;
                    }
                    if (computer.companyName == null || computer.companyName == "") command.Parameters.Add("@companyName", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.companyName.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@companyName", SqlDbType.NVarChar, chaineLength * 2).Value = computer.companyName;
                    }
                    command.Connection = coon;
                    command.ExecuteNonQuery();
                    command.Dispose();
                    // Set only after ExecuteNonQuery returns; an exception at any earlier step
                    // leaves the result false.
                    resultat = true;
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            finally
            {
                if (coon != null)
                {
                    if (coon.State == ConnectionState.Open) coon.Close();
                    coon.Dispose();
                }
            }
            return resultat;
        }


        /// <summary>
        /// Reads MediasI into media objects by column position, with the same pattern as the
        /// customer reader. An empty list means ok isn't 1, the table is empty, or the read failed
        /// before the first row.
        /// </summary>
        public List<BraraLinResponseMediasIEVW> getMediasIListSQL(int status)
        {
            List<BraraLinResponseMediasIEVW> mediaList = new List<BraraLinResponseMediasIEVW>();
            SqlConnection coon = null;
            if (ok != 1) return mediaList;

            try
            {
                coon = new SqlConnection(myConnectionString);
                if (coon != null)
                {
                    coon.Open();
                    // Every row of MediasI is returned, sorted by Title.
                    string sql = "SELECT * FROM MediasI ORDER BY MediasI.Title;";
                    SqlCommand command = new SqlCommand(sql);
                    command.Connection = coon;
                    SqlDataReader myReader = command.ExecuteReader();
                    while (myReader.Read())
                    {
                        BraraLinResponseMediasIEVW media = new BraraLinResponseMediasIEVW();
                        // Positions 0 to 10 assume the table's columns come in the order of these
                        // assignments; a changed table order shifts the mapping or makes a typed
                        // getter throw.
                        if (!myReader.IsDBNull(0)) media.compteur = myReader.GetInt32(0);
                        if (!myReader.IsDBNull(1)) media.idTELREVEX = myReader.GetInt32(1);
                        if (!myReader.IsDBNull(2)) media.Title = myReader.GetString(2);
                        if (!myReader.IsDBNull(3)) media.filename = myReader.GetString(3);
                        // A NULL startD or endD leaves the property at its default; the insert and
                        // save methods write these columns only when the properties are not null.
                        if (!myReader.IsDBNull(4)) media.startD = myReader.GetDateTime(4);
                        if (!myReader.IsDBNull(5)) media.endD = myReader.GetDateTime(5);
                        if (!myReader.IsDBNull(6)) media.maxCount = myReader.GetInt32(6);
                        if (!myReader.IsDBNull(7)) media.param1 = myReader.GetString(7);
                        if (!myReader.IsDBNull(8)) media.param2 = myReader.GetString(8);
                        if (!myReader.IsDBNull(9)) media.param3 = myReader.GetString(9);
                        if (!myReader.IsDBNull(10)) media.param4 = myReader.GetString(10);
                        mediaList.Add(media);
                    }
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            finally
            {
                if (coon != null)
                {
                    if (coon.State == ConnectionState.Open) coon.Close();
                    coon.Dispose();
                }
            }
            return mediaList;
        }



        /// <summary>
        /// Inserts one MediasI row and returns its new identity, or 0 when ok isn't 1 or any step
        /// fails. idTELREVEX and maxCount are quoted into the text, and the other fields are bound
        /// as parameters.
        /// </summary>
        public int insertMediasISQL(BraraLinResponseMediasIEVW computer)
        {
            SqlConnection coon = null;
            int newCompteur = 0;
            if (ok != 1) return 0;

            try
            {
                coon = new SqlConnection(myConnectionString);
                if (coon != null)
                {
                    coon.Open();

                    // Eight fixed columns come first, then up to two optional dates, appended in
                    // the same order as their placeholders.
                    string sql = "INSERT INTO MediasI([idTELREVEX],[Title],[filename],[maxCount],[param1],[param2],[param3],[param4]";
                    if (computer.startD != null) sql = sql + ",[startD]";
                    if (computer.endD != null) sql = sql + ",[endD]";
                    sql = sql + ") VALUES (";
                    // idTELREVEX is quoted here (12 becomes '12'), while the save method writes it
                    // without quotes.
                    sql = sql + "'" + computer.idTELREVEX + "',";
                    sql = sql + "@Title,";
                    sql = sql + "@filename,";
                    sql = sql + "'" + computer.maxCount + "',";
                    sql = sql + "@param1,";
                    sql = sql + "@param2,";
                    sql = sql + "@param3,";
                    // param4 is the last fixed value and so has no comma; the date placeholders
                    // bring their own.
                    sql = sql + "@param4";
                    if (computer.startD != null) sql = sql + ",@maDate";
                    if (computer.endD != null) sql = sql + ",@maDate1";
                    sql = sql + ");";

                    SqlCommand command = new SqlCommand(sql);
                    // @maDate carries startD and @maDate1 carries endD, matching the order in
                    // which their columns were appended.
                    if (computer.startD != null) command.Parameters.Add("@maDate", SqlDbType.DateTime).Value = computer.startD;
                    if (computer.endD != null) command.Parameters.Add("@maDate1", SqlDbType.DateTime).Value = computer.endD;
                    // The text fields follow the customer rule. A null or empty value becomes ''
                    // at size 255; otherwise 'intro.mp4', with 9 characters, gets size (9 + 1) * 2
                    // = 20.
                    if (computer.Title == null || computer.Title == "") command.Parameters.Add("@Title", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.Title.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@Title", SqlDbType.NVarChar, chaineLength * 2).Value = computer.Title;
                    }
                    if (computer.filename == null || computer.filename == "") command.Parameters.Add("@filename", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.filename.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@filename", SqlDbType.NVarChar, chaineLength * 2).Value = computer.filename;
                    }
                    if (computer.param1 == null || computer.param1 == "") command.Parameters.Add("@param1", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.param1.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@param1", SqlDbType.NVarChar, chaineLength * 2).Value = computer.param1;
                    }
                    if (computer.param2 == null || computer.param2 == "") command.Parameters.Add("@param2", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.param2.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@param2", SqlDbType.NVarChar, chaineLength * 2).Value = computer.param2;
                    }
                    if (computer.param3 == null || computer.param3 == "") command.Parameters.Add("@param3", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.param3.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@param3", SqlDbType.NVarChar, chaineLength * 2).Value = computer.param3;
                    }
                    if (computer.param4 == null || computer.param4 == "") command.Parameters.Add("@param4", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.param4.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@param4", SqlDbType.NVarChar, chaineLength * 2).Value = computer.param4;
                    }
                    command.Connection = coon;
                    command.ExecuteNonQuery();
                    // As in the customer insert, the identity query reuses this command on the
                    // still-open connection, so it returns the value from this INSERT.
                    sql = "Select @@Identity";
                    command.CommandText = sql;
                    newCompteur = Convert.ToInt32(command.ExecuteScalar());
                    command.Dispose();
                }
            }
            catch (Exception ex)
            {
                // If the INSERT succeeded but the identity read failed, the row exists yet the
                // method returns 0.
                error = ex.Message;
            }
            finally
            {
                if (coon != null)
                {
                    if (coon.State == ConnectionState.Open) coon.Close();
                    coon.Dispose();
                }
            }
            return newCompteur;
        }


        /// <summary>
        /// Updates the MediasI row whose compteur equals computer.compteur and returns true once
        /// the statement runs, whether or not a row matched.
        /// </summary>
        public bool saveMediasISQL(BraraLinResponseMediasIEVW computer)
        {
            bool resultat = false;
            SqlConnection coon = null;
            if (ok != 1) return resultat;

            try
            {
                coon = new SqlConnection(myConnectionString);
                if (coon != null)
                {
                    coon.Open();

                    // idTELREVEX is inserted unquoted, so the text always holds a plain integer.
                    // maxCount, by contrast, is quoted.
                    string sql = "UPDATE MediasI SET " +
                                " [idTELREVEX]=" + computer.idTELREVEX +
                                ",[Title]=@Title" +
                                ",[filename]=@filename";
                    // Dates that are not set add no clause, leaving the stored startD and endD
                    // unchanged.
                    if (computer.startD != null) sql = sql + ",[startD]=@maDate";
                    if (computer.endD != null) sql = sql + ",[endD]=@maDate1";
                    sql = sql + ",[maxCount]='" + computer.maxCount + "'" +
                                ",[param1]=@param1" +
                                ",[param2]=@param2" +
                                ",[param3]=@param3" +
                                ",[param4]=@param4";
                    // compteur is read with GetInt32, so concatenated without quotes it becomes
                    // plain digits; for example, 57 gives WHERE (([compteur])=57);
                    sql = sql + " WHERE (([compteur])=" + computer.compteur + ");";


                    // Each placeholder in the SET list is bound below: up to two dates, then six
                    // text fields that are always written.
                    SqlCommand command = new SqlCommand(sql);
                    if (computer.startD != null) command.Parameters.Add("@maDate", SqlDbType.DateTime).Value = computer.startD;
                    if (computer.endD != null) command.Parameters.Add("@maDate1", SqlDbType.DateTime).Value = computer.endD;
                    if (computer.Title == null || computer.Title == "") command.Parameters.Add("@Title", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.Title.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@Title", SqlDbType.NVarChar, chaineLength * 2).Value = computer.Title;
                    }
                    if (computer.filename == null || computer.filename == "") command.Parameters.Add("@filename", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.filename.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@filename", SqlDbType.NVarChar, chaineLength * 2).Value = computer.filename;
                    }
                    if (computer.param1 == null || computer.param1 == "") command.Parameters.Add("@param1", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.param1.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@param1", SqlDbType.NVarChar, chaineLength * 2).Value = computer.param1;
                    }
                    if (computer.param2 == null || computer.param2 == "") command.Parameters.Add("@param2", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.param2.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@param2", SqlDbType.NVarChar, chaineLength * 2).Value = computer.param2;
                    }
                    if (computer.param3 == null || computer.param3 == "") command.Parameters.Add("@param3", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.param3.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@param3", SqlDbType.NVarChar, chaineLength * 2).Value = computer.param3;
                    }
                    if (computer.param4 == null || computer.param4 == "") command.Parameters.Add("@param4", SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int chaineLength = computer.param4.Length;
                        chaineLength = chaineLength + 1;
                        command.Parameters.Add("@param4", SqlDbType.NVarChar, chaineLength * 2).Value = computer.param4;
                    }
                    command.Connection = coon;
                    command.ExecuteNonQuery();
                    command.Dispose();
                    // Reached only after ExecuteNonQuery returns; the affected-row count is not
                    // checked.
                    resultat = true;
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            finally
            {
                if (coon != null)
                {
                    if (coon.State == ConnectionState.Open) coon.Close();
                    coon.Dispose();
                }
            }
            return resultat;
        }


        /// <summary>
        /// Returns BesatLogs rows filtered by idME and idSEI. With both at 0 it returns every row;
        /// with idSEI 0 it filters on idMEI alone; any other idSEI filters on both.
        /// </summary>
        public List<BraraLinResponseSubMediasIEVW> chercheBesatLogsSQL(int idME, int idSEI)
        {
            SqlConnection coon = null;
            // This early exit returns null before the list exists, unlike the other readers, so
            // callers must handle null as well as an empty list.
            if (ok != 1) return null;
            List<BraraLinResponseSubMediasIEVW> resultatList = new List<BraraLinResponseSubMediasIEVW>();

            try
            {
                coon = new SqlConnection(myConnectionString);
                if (coon != null)
                {
                    coon.Open();

                    string sql;
                    // For example, (0,0) selects all rows and (4,0) gives WHERE
                    // ((BesatLogs.idMEI)=4). (0,7) requires idMEI=0 AND idSEI=7, because idME 0
                    // means no filter only when idSEI is also 0.
                    if (idME == 0 && idSEI == 0) sql = "SELECT * FROM BesatLogs;";
                    else if (idSEI == 0) sql = "SELECT * FROM BesatLogs WHERE ((BesatLogs.idMEI)=" + idME + ");";
                    else sql = "SELECT * FROM BesatLogs WHERE (((BesatLogs.idMEI)=" + idME + ") AND ((BesatLogs.idSEI)=" + idSEI + "));";
                    SqlCommand command = new SqlCommand(sql);
                    command.Connection = coon;
                    SqlDataReader myReader = command.ExecuteReader();
                    while (myReader.Read())
                    {
                        BraraLinResponseSubMediasIEVW resultat = new BraraLinResponseSubMediasIEVW();
                        // Five columns are read by position into each result; a NULL leaves the
                        // matching property at its default.
                        if (!myReader.IsDBNull(0)) resultat.compteur = myReader.GetInt32(0);
                        if (!myReader.IsDBNull(1)) resultat.idMediasI = myReader.GetInt32(1);
                        if (!myReader.IsDBNull(2)) resultat.idComputer = myReader.GetInt32(2);
                        if (!myReader.IsDBNull(3)) resultat.startD = myReader.GetDateTime(3);
                        if (!myReader.IsDBNull(4)) resultat.maxCount = myReader.GetInt32(4);
                        resultatList.Add(resultat);
                    }
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            finally
            {
                if (coon != null)
                {
                    if (coon.State == ConnectionState.Open) coon.Close();
                    coon.Dispose();
                }
            }
            // Once the ok check has passed, the list is non-null even on failure and holds
            // whatever rows were read before the exception.
            return resultatList;
        }
    }
}
