/*
 * Keeps the server registry, the IPTV channel list and the other tables of a local SQL Server
 * Compact database, and clears those tables. Each public method opens its own connection, runs one
 * or more commands and closes it in a finally block. Most methods do not throw: they write the
 * exception message to the shared error field or send it through TELREVEX.AjouteDebug.
 * findServeur2CE adds or re-keys a Serveurs row and returns its compteur. findServeurCE looks that
 * row up by name and key, stamps it with a connection date, and returns the compteur and the
 * stamp. findServeur1CE compares a stamp with the one stored for a compteur. The helpers in the
 * sqlceHelper region work on a connection the caller has already opened.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        /// <summary>
        /// Looks up a Serveurs row by name and key. If it finds one, it writes a new "Last
        /// Connexion" stamp and the URL column, then returns the row's compteur. The stamp is
        /// returned in dts, the row's Problem value in problem, and a trace of each decision is
        /// appended to message. It returns 0 when no row matches, when the compteur does not parse,
        /// or when an exception comes before ID is set.
        /// </summary>
        public int findServeurCE(String key, String company, String myDatas, String url, ref String dts, ref int problem, ref String message)
        {
            // ID is set only inside a key match, so a nonzero ID here also means found is true.
            int ID = 0;

            // dts is cleared first, so a caller gets "" back unless the UPDATE branch below runs.
            dts = "";
            SqlCeConnection myConnection = null;
            try {
                myConnection = new SqlCeConnection(myConnectionString);

                if (myConnection != null){
                    myConnection.Open();
                    String sKey = "";
                    String sCompany = "";
                    String tmps;
                    tmps = "";
                    bool found = false;
                    // Both passes use this query, filtered on the Name column. Within the rows it
                    // returns, each pass then compares the Company column with company, in a
                    // different way.
                    String SQL = "SELECT * FROM Serveurs WHERE ((Serveurs.Name)=?);";
                    // First pass, which runs only when a url is given. A row matches when its
                    // Company plus "_" plus url equals company. For example, Company "Acme" with
                    // url "x1" matches a company of "Acme_x1".
                    if (url != "")
                    {
                        SqlCeCommand cmd = new SqlCeCommand(SQL);
                        // company is bound to the single placeholder. A null company is sent as
                        // "".
                        cmd.Parameters.AddWithValue("@Name", company ?? "");

                        cmd.Connection = myConnection;
                        SqlCeDataReader reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            // Gets a column value by name.
                            sCompany = reader["Company"].ToString();
                            sCompany = sCompany + "_" + url;
                            // compteur is read as text for every row, but it is only parsed once
                            // the key also matches.
                            String v = reader["compteur"].ToString();
                            if (company == sCompany)
                            {
                                sKey = reader["key1"].ToString();
                                message += "company Trouvée! company_url=" + company + "\r\n";
                                // The row counts only if its key1 equals key exactly. A matching
                                // company with another key is logged and the loop goes on to the
                                // next row.
                                if (sKey == key)
                                {
                                    message += "même key!!\r\n";
                                    found = true;
                                    ID = 0;
                                    // If the compteur does not parse, ID stays 0. found is still
                                    // true, so no second pass runs, and the method later returns
                                    // 0.
                                    try
                                    {
                                        ID = myIntParse(v);
                                    }
                                    catch
                                    {
                                    }
                                    // problem is left unchanged when Problem does not parse as an
                                    // int. Both paths break, so the first row whose company and
                                    // key match wins.
                                    tmps = reader["Problem"].ToString();
                                    
                                    try
                                    {
                                        problem =int.Parse(tmps);
                                        break;
                                    }
                                    catch
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    message += "not the same key!\r\n";
                                }
                            }

                        }
                        reader.Close();
                        reader.Dispose();


                    }
                    // Second pass, which runs when the first pass is skipped or matched nothing.
                    // It runs the same query but compares the raw Company column with company,
                    // with no url suffix.
                    if (!found)
                    {

                        SqlCeCommand cmd = new SqlCeCommand(SQL);
                        cmd.Parameters.AddWithValue("@Name", company ?? "");

                        cmd.Connection = myConnection;
                        SqlCeDataReader reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            // Gets a column value by name.
                            sCompany = reader["Company"].ToString();
                            String v = reader["compteur"].ToString();
                            if (company == sCompany)
                            {
                                sKey = reader["key1"].ToString();

                                if (sKey == key)
                                {
                                    message += "même key!!\r\n";
                                    found = true;
                                    ID = 0;
                                    try
                                    {
                                        ID = myIntParse(v);
                                    }
                                    catch
                                    {
                                    }
                                    tmps = reader["Problem"].ToString();
                                    try
                                    {
                                        problem = int.Parse(tmps);
                                        break;
                                    }
                                    catch
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    message += "not the same key!\r\n";
                                }
                            }

                        }
                        reader.Close();
                        reader.Dispose();


                    }

                    // Only a matched row with a usable compteur is stamped. With ID 0 the database
                    // is not written to.
                    if (ID != 0)
                    {

                        message += "ID=" + ID + "\r\n";

                        DateTime now = DateTime.Now;
                        System.Globalization.CultureInfo frCulture = new System.Globalization.CultureInfo("fr-FR");
                        // The date uses a fixed dd/MM/yyyy in fr-FR, but the time comes from
                        // ToShortTimeString under the current culture. For example, 5 March 2024
                        // at 14:07 under fr-FR gives "05/03/2024 14:07". This exact text is
                        // written to the row and returned in dts.
                        dts = now.ToString("dd/MM/yyyy", frCulture) + " " + now.ToShortTimeString();

                        // The stamp and the compteur are placed in the SQL text. Only the URL
                        // value is passed as a parameter, and that value is myDatas, not url.
                        SQL = "UPDATE Serveurs SET Serveurs.[Last Connexion]='" + dts + "',Serveurs.[URL]=?";
                        SQL = SQL + " WHERE ((Serveurs.compteur)=" + ID + ");";
                        SqlCeCommand cmd = new SqlCeCommand(SQL);
                        cmd.Connection = myConnection;
                        // An empty or null myDatas is stored as "" with a declared size of 255.
                        if (myDatas == null || myDatas == "")
                        {
                            cmd.Parameters.Add("@URL", SqlDbType.NVarChar, 255).Value = "";
                        }
                        else
                        {
                            // The declared size is (length + 1) * 2. For example, a 10-character
                            // myDatas gives a size of 22.
                            int max = myDatas.Length;
                            max++;
                            cmd.Parameters.Add("@URL", SqlDbType.NVarChar, max * 2).Value = myDatas;

                        }
                        cmd.ExecuteNonQuery();


                        cmd.Dispose();
                    }
                    else
                    {
                        message += "ID=0!!!\r\n";
                    }

                    // This guard leaves the returned value at 0 whenever no row passed the key
                    // check.
                    if (!found)
                    {
                        message += "doit=false!!!\r\n";
                        ID = 0;
                    }

                }
                else
                {
                    message += "myConnection is null \r\n";
                }
            }

            catch (Exception ex)
            {

                // The exception text goes to the shared error field and is also appended to
                // message. ID keeps whatever value it had when the exception happened.
                error = "findAndroid " + ex.Message;
                message += " exception: " + ex.Message;

            }
            finally
            {
                if (myConnection != null && myConnection.State == System.Data.ConnectionState.Open)
                {
                    myConnection.Close();
                }
            }

            return ID;


        }
        /// <summary>
        /// Reads the Serveurs row whose compteur equals ID. It returns true only when the row's
        /// "Last Connexion" text equals dts exactly. A dts returned by findServeurCE is the same
        /// text that method wrote, so passing it back tests whether the row still holds that stamp.
        /// The stored value goes to dtsBase and the Company value to name.
        /// </summary>
        public bool findServeur1CE(int ID, String dts, ref String dtsBase, ref String name)
        {
            bool doit = false;
            // dtsBase is cleared, but name is changed only when the row exists. On a missing row
            // or an exception it keeps the caller's value.
            dtsBase = "";

            String SQL = "SELECT * FROM Serveurs WHERE ((Serveurs.compteur)=" + ID + ");";
            SqlCeConnection myConnection = null;

            try
            {
                myConnection = new SqlCeConnection(myConnectionString);

                if (myConnection != null)
                {
                    myConnection.Open();

                    SqlCeCommand cmd = new SqlCeCommand(SQL);
                    cmd.Connection = myConnection;
                    SqlCeDataReader reader = cmd.ExecuteReader();
                    // compteur is the key being searched, so at most the first row is read.
                    if (reader.Read())
                    {
                        dtsBase = reader["Last Connexion"].ToString();
                        // This is a plain string comparison, with no date parsing. Any difference
                        // in format or seconds gives false.
                        if (dtsBase == dts)
                        {
                            doit = true;
                        }
                        name = reader["Company"].ToString();

                    }
                    else
                    {
                        // A missing row is not an exception. It is reported through error, and the
                        // method returns false.
                        error = "findServeur1CE error cannot find id=" + ID;
                    }

                    reader.Close();
                    reader.Dispose();
                }

            }

            catch (Exception ex)
            {

                error = "findServeur1CE " + ex.Message;

            }
            finally
            {
                if (myConnection != null && myConnection.State == System.Data.ConnectionState.Open)
                {
                    myConnection.Close();
                }
            }

            return doit;

        }
        /// <summary>
        /// Registers a server: if a row's Company equals serveurName, its key1 is replaced and
        /// Problem is reset to '0'. Otherwise a new row is inserted. Returns the compteur of that row
        /// or of the inserted one, or 0 after an exception.
        /// </summary>
        public int findServeur2CE(String serveurName, String key)
        {
            // e holds the compteur of the last row read. When a row matches, the loop stops on it,
            // so e is that row's compteur.
            int e = 0;

            SqlCeConnection myConnection = null;

            try
            {
                myConnection = new SqlCeConnection(myConnectionString);

                if (myConnection != null)
                {
                    myConnection.Open();

                    // Every row is read, and Company is compared in C# rather than filtered in
                    // SQL.
                    String SQL = "SELECT * FROM Serveurs;";
                    SqlCeCommand cmd = new SqlCeCommand(SQL);
                    cmd.Connection = myConnection;
                    String sCompany = "";
                    Boolean found = false;

                    SqlCeDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        // Gets a column value by name.
                        sCompany = reader["Company"].ToString();
                        String ID = reader["compteur"].ToString();
                        // e is reset to 0 before each parse, so a compteur that does not parse
                        // leaves 0 for that row.
                        e = 0;
                        try
                        {
                            e = myIntParse(ID);
                        }
                        catch
                        {
                        }

                        if (serveurName == sCompany)
                        {
                            found = true;
                            break;
                        }

                    }
                    reader.Close();
                    reader.Dispose();

                    // Only the first row whose Company equals serveurName is updated. Its key is
                    // replaced and Problem is set back to '0'.
                    if (found)
                    {
                        SQL = "UPDATE Serveurs SET Serveurs.[key1]=?,Serveurs.[Problem]='0'";
                        SQL = SQL + " WHERE ((Serveurs.compteur)=" + e + ");";
                        cmd = new SqlCeCommand(SQL);
                        // The key parameter follows the same sizing rule as the others. Empty or
                        // null gives "" with size 255, otherwise (length + 1) * 2. For example,
                        // "abc" gives 8.
                        if (key == null || key == "")
                        {
                            cmd.Parameters.Add("@key1", SqlDbType.NVarChar, 255).Value = "";
                        }
                        else
                        {
                            int max = key.Length;
                            max++;
                            cmd.Parameters.Add("@key1", SqlDbType.NVarChar, max * 2).Value = key;

                        }
                        cmd.Connection = myConnection;
                        cmd.ExecuteNonQuery();
                       

                        cmd.Dispose();
                    }
                    else
                    {
                        // Insert path: the new row's identity is read back with @@Identity on the
                        // same open connection and returned in e.
                        SQL = "INSERT INTO Serveurs([Company],[key1]) VALUES (";
                        SQL = SQL + "?,";
                        SQL = SQL + "?);";

                        // The INSERT sets only Company and key1. Every other column of the new row
                        // gets whatever the table supplies.
                        cmd = new SqlCeCommand(SQL);


                        // A null or empty server name is stored as "". Because a null serveurName
                        // never equals a read Company string, a null name always takes this insert
                        // path.
                        if (serveurName == null || serveurName == "")
                        {
                            cmd.Parameters.Add("@Company", SqlDbType.NVarChar, 255).Value = "";
                        }
                        else
                        {
                            int max = serveurName.Length;
                            max++;
                            cmd.Parameters.Add("@Company", SqlDbType.NVarChar, max * 2).Value = serveurName;

                        }
                        if (key == null || key == "")
                        {
                            cmd.Parameters.Add("@key1", SqlDbType.NVarChar, 255).Value = "";
                        }
                        else
                        {
                            int max = key.Length;
                            max++;
                            cmd.Parameters.Add("@key1", SqlDbType.NVarChar, max * 2).Value = key;

                        }

                        cmd.Connection = myConnection;


                        cmd.ExecuteNonQuery();

                        // The same command object is reused with new text. Its two parameters are
                        // still attached while the identity is fetched.
                        cmd.CommandText = "Select @@Identity";
                        e = System.Convert.ToInt32(cmd.ExecuteScalar());

                        cmd.Dispose();
                    }


                }
            }
            catch (Exception ex)
            {

                error = "findServeur2CE " + ex.Message;

                // On any exception the method returns 0, even if a row was already updated or
                // inserted.
                e = 0;


            }
            finally
            {
                if (myConnection != null && myConnection.State == System.Data.ConnectionState.Open)
                {
                    myConnection.Close();
                }


            }
            return e;
        }

        /// <summary>
        /// Deletes every row from Journal and then from JournalModif on one connection. Errors are
        /// logged rather than thrown. If the first DELETE fails, the second is not run.
        /// </summary>
        public void resetJournalModifCE()
        {

            SqlCeConnection myConnection = null;

            // TickCount is masked with Int32.MaxValue to clear its sign bit, so the start value is
            // never negative. The same mask is applied when the end time is read.
            int ticks = Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new SqlCeConnection(myConnectionString);

                if (myConnection != null)
                {
                    myConnection.Open();

                    string SQL = "DELETE FROM Journal;";

                    SqlCeCommand cmd = new SqlCeCommand(SQL);
                    cmd.Connection = myConnection;


                    cmd.ExecuteNonQuery();
                    cmd.Dispose();

                    SQL = "DELETE FROM JournalModif;";

                    cmd = new SqlCeCommand(SQL);
                    cmd.Connection = myConnection;


                    cmd.ExecuteNonQuery();
                    cmd.Dispose();


                }
            }

            catch (Exception ex)
            {
                TELREVEX.AjouteDebug("resetJournalModif error: " + ex.Message);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == System.Data.ConnectionState.Open)
                    {
                        myConnection.Close();
                    }

                    // The connection is disposed here as well as closed. findServeurCE,
                    // findServeur1CE and findServeur2CE only close theirs.
                    myConnection.Dispose();

                }

            }
            // Timing is logged only when TELREVEX.traceDuration is set. It includes connection open and
            // close.
            if (TELREVEX.traceDuration)
            {
                // This is the elapsed time in milliseconds between the two masked readings. For
                // example, a start of 1000 and an end of 1250 logs "250ms".
                int duration = (Environment.TickCount & Int32.MaxValue) - ticks;
                TELREVEX.AjouteDebug("resetJournalModif: duration of SQL: " + duration.ToString() + "ms");
            }
        }
        /// <summary>
        /// Deletes every row from Jobs and logs any error. It uses the same optional timing trace
        /// as resetJournalModifCE.
        /// </summary>
        public void clearJobsCE()
        {

            SqlCeConnection myConnection = null;

            int ticks = Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new SqlCeConnection(myConnectionString);

                if (myConnection != null)
                {
                    myConnection.Open();

                    string SQL = "DELETE FROM Jobs;";

                    SqlCeCommand cmd = new SqlCeCommand(SQL);
                    cmd.Connection = myConnection;


                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
            }

            catch (Exception ex)
            {
                TELREVEX.AjouteDebug("clearJobs error: " + ex.Message);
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
            if (TELREVEX.traceDuration)
            {
                int duration = (Environment.TickCount & Int32.MaxValue) - ticks;
  
                TELREVEX.AjouteDebug("clearJobs: duration of SQL: " + duration.ToString() + "ms");
            }
        }

        /// <summary>
        /// Deletes every row whose numId equals id from four tables, in this order: RensDate,
        /// RensNum, RensString and RensMemo. If one DELETE throws, the tables after it keep their
        /// rows for that id.
        /// </summary>
        public void clearInfosIDCE(int id)
        {

            SqlCeConnection myConnection = null;

            int ticks = Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new SqlCeConnection(myConnectionString);

                if (myConnection != null)
                {
                    myConnection.Open();

                    // id is an int written into the statement. Every other row of each table is
                    // left as it was.
                    String SQL = "DELETE FROM RensDate WHERE (((RensDate.numId)=" + id + "));";

                    SqlCeCommand cmd = new SqlCeCommand(SQL);
                    cmd.Connection = myConnection;


                    cmd.ExecuteNonQuery();
                    cmd.Dispose();

                    SQL = "DELETE FROM RensNum WHERE (((RensNum.numId)=" + id + "));";

                    cmd = new SqlCeCommand(SQL);
                    cmd.Connection = myConnection;


                    cmd.ExecuteNonQuery();
                    cmd.Dispose();

                    SQL = "DELETE FROM RensString WHERE (((RensString.numId)=" + id + "));";

                    cmd = new SqlCeCommand(SQL);
                    cmd.Connection = myConnection;


                    cmd.ExecuteNonQuery();
                    cmd.Dispose();

                    SQL = "DELETE FROM RensMemo WHERE (((RensMemo.numId)=" + id + "));";

                    cmd = new SqlCeCommand(SQL);
                    cmd.Connection = myConnection;


                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
            }

            catch (Exception ex)
            {
                TELREVEX.AjouteDebug("clearJobs error: " + ex.Message);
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
            if (TELREVEX.traceDuration)
            {
                int duration = (Environment.TickCount & Int32.MaxValue) - ticks;
                TELREVEX.AjouteDebug("clearJobs: duration of SQL: " + duration.ToString() + "ms");
            }
        }
        /// <summary>
        /// Returns every IPTVChannels row, sorted by name, as IPTVChannel objects. It opens the
        /// read connection string, not the one used by the write methods. On an exception it
        /// returns the channels read before the failure, which may be an empty list.
        /// </summary>
        public List<IPTVChannel> getIPTVChannelsListCE(int company_ID)
        {
            List<IPTVChannel> o = new List<IPTVChannel>();



            SqlCeConnection myConnection = null;

            try
            {
                myConnection = new SqlCeConnection(myConnectionStringRead);

                if (myConnection != null)
                {
                    myConnection.Open();
                    string SQL = "SELECT * FROM IPTVChannels ORDER BY IPTVChannels.name;";

                    SqlCeCommand cmd = new SqlCeCommand(SQL);
                    cmd.Connection = myConnection;

                    SqlCeDataReader reader = cmd.ExecuteReader();
                    // Columns are read by position 0 to 3, so this depends on SELECT * returning
                    // compteur, number, name and logo in that order. GetInt32 and GetString also
                    // need those exact column types.
                    while (reader.Read())
                    {
                        IPTVChannel user = new IPTVChannel();
                        // A NULL column is skipped, so that field keeps the value a new
                        // IPTVChannel starts with.
                        if (!reader.IsDBNull(0)) {
                            user.compteur= reader.GetInt32(0);
                        }
                        if (!reader.IsDBNull(1)) {
                            user.number = reader.GetInt32(1);
                        }
                        if (!reader.IsDBNull(2))
                        {
                            user.name = reader.GetString(2);
                        }
                                                if (!reader.IsDBNull(3))
                        {
                            user.logo = reader.GetString(3);
                        }

                        o.Add(user);

                    }
                    reader.Close();
                    reader.Dispose();
                }
            }
            catch (Exception ex)
            {

                error = ex.Message;
            TELREVEX.AjouteDebug("getIPTVChannelsListCE: error:" + error);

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

            return o;
        }



        /// <summary>
        /// Rewrites the name, logo and number of the IPTVChannels row whose compteur equals
        /// user.compteur. If no row has that compteur, nothing changes. Errors go to the error
        /// field only.
        /// </summary>
        public void TVTIPTVChannelUpdateCE(IPTVChannel user)
        {


            SqlCeConnection myConnection = null;

            try
            {
                myConnection = new SqlCeConnection(myConnectionString);

                if (myConnection != null)
                {
                    myConnection.Open();

                    string SQL = "UPDATE IPTVChannels SET IPTVChannels.[name]=?,IPTVChannels.[logo]=?,";
                        // number is written into the SQL as a quoted literal. name and logo are
                        // passed as parameters.
                        SQL = SQL + "IPTVChannels.[number]='"+user.number+"'";

                    SQL = SQL + " WHERE ((IPTVChannels.compteur)=" + user.compteur + ");";

                // The full UPDATE text is logged before it runs. The parameter values are not part
                // of that text.
                TELREVEX.AjouteDebug("TVTIPTVChannelUpdate:" + SQL);
                SqlCeCommand cmd = new SqlCeCommand(SQL);
                    // name and logo are declared as NVarChar 50. Unlike TVTIPTVChannelAddCE, this
                    // method does not replace null values with "".
                    cmd.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = user.name;
                    cmd.Parameters.Add("@logo", SqlDbType.NVarChar, 50).Value = user.logo;

                    cmd.Connection = myConnection;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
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

        }
        /// <summary>
        /// Deletes one IPTVChannels row by compteur on a connection the caller has already opened.
        /// It neither catches exceptions nor closes the connection, so both are left to the caller.
        /// </summary>
        public void TVTIPTVChannelDelete1CE(ref SqlCeConnection myConnection, int id)
        {
            string SQL = "DELETE FROM IPTVChannels WHERE (((IPTVChannels.compteur)=" + id + "));";

            SqlCeCommand cmd = new SqlCeCommand(SQL);
            cmd.Connection = myConnection;


            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }
        /// <summary>
        /// Opens its own connection for TVTIPTVChannelDelete1CE. It records any failure in the
        /// error field, then closes and disposes the connection.
        /// </summary>
        public void TVTIPTVChannelDeleteCE(int id)
        {

            SqlCeConnection myConnection = null;

            try
            {
                myConnection = new SqlCeConnection(myConnectionString);

                if (myConnection != null)
                {
                    myConnection.Open();

                    TVTIPTVChannelDelete1CE(ref myConnection, id);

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

        }

        /// <summary>
        /// Inserts user as a new IPTVChannels row and writes the new identity back into
        /// user.compteur. The object passed in is therefore changed, and a later
        /// TVTIPTVChannelUpdateCE can target the row. On an exception compteur is not set, and the
        /// message goes to error.
        /// </summary>
        public void TVTIPTVChannelAddCE(IPTVChannel user)
        {


            SqlCeConnection myConnection = null;


            try
            {
                myConnection = new SqlCeConnection(myConnectionString);

                if (myConnection != null)
                {
                    myConnection.Open();


                    string SQL = "INSERT INTO IPTVChannels([name],[logo],[number]) VALUES (";
                    SQL = SQL + "?,";
                    SQL = SQL + "?,";
                    SQL = SQL + "'"+user.number+"');";

                    TELREVEX.AjouteDebug("TVTIPTVChannelAdd:" + user.name);
                    // null name and logo are replaced by "" on the caller's object itself, so the
                    // caller sees "" afterwards.
                    if (user.name == null)
                    {
                        user.name = "";
                    }
                    if (user.logo == null)
                    {
                        user.logo = "";
                    }
                      

                    SqlCeCommand cmd = new SqlCeCommand(SQL);
                    cmd.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = user.name;
                    cmd.Parameters.Add("@logo", SqlDbType.NVarChar, 50).Value = user.logo;


                    cmd.Connection = myConnection;


                    cmd.ExecuteNonQuery();


                    // @@Identity is read on the same open connection right after the INSERT, so it
                    // returns the identity that INSERT just generated.
                    SQL = "Select @@Identity";


                    cmd.CommandText = SQL;

                    user.compteur = System.Convert.ToInt32(cmd.ExecuteScalar());


                    cmd.Dispose();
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

        }


        /// <summary>
        /// Empties the content tables and keeps only the data of one company. Most tables are
        /// cleared completely. Companies and mainOptions keep only the rows whose id equals
        /// myCompanyID. The statements run one at a time in a fixed order on one connection, and
        /// nothing wraps them in a transaction. If one fails, the tables already cleared stay
        /// cleared and the rest are not touched. The error is stored and logged.
        /// </summary>
        public void resetDatabaseCE(int myCompanyID)
        {

            SqlCeConnection myConnection = null;

            int ticks = Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new SqlCeConnection(myConnectionString);

                if (myConnection != null)
                {
                    myConnection.Open();


                    // MediaItems and the four Rens tables are cleared completely, unlike
                    // clearInfosIDCE, which removes a single numId.
                    String SQL = "DELETE FROM MediaItems;";

                    SqlCeCommand cmd = new SqlCeCommand(SQL);

                    cmd.Connection = myConnection;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();

                    SQL = "DELETE FROM RensDate;";

                    cmd = new SqlCeCommand(SQL);

                    cmd.Connection = myConnection;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();

                    SQL = "DELETE FROM RensNum;";

                    cmd = new SqlCeCommand(SQL);

                    cmd.Connection = myConnection;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();


                    SQL = "DELETE FROM RensString;";

                    cmd = new SqlCeCommand(SQL);

                    cmd.Connection = myConnection;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    SQL = "DELETE FROM RensMemo;";

                    cmd = new SqlCeCommand(SQL);

                    cmd.Connection = myConnection;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();

                    SQL = "DELETE FROM Schedules;";

                    cmd = new SqlCeCommand(SQL);

                    cmd.Connection = myConnection;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();

                    SQL = "DELETE FROM ScheduleLevels;";

                    cmd = new SqlCeCommand(SQL);

                    cmd.Connection = myConnection;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();

                    SQL = "DELETE FROM ScheduleGroups;";

                    cmd = new SqlCeCommand(SQL);

                    cmd.Connection = myConnection;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();

                    SQL = "DELETE FROM ScheduleElements;";

                    cmd = new SqlCeCommand(SQL);

                    cmd.Connection = myConnection;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();


                    SQL = "DELETE FROM ScheduleElementItems;";

                    cmd = new SqlCeCommand(SQL);

                    cmd.Connection = myConnection;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();

                    // This is the first statement that keeps any rows. Only Companies rows whose
                    // companyID differs from myCompanyID are removed.
                    SQL = "DELETE FROM Companies WHERE ((Companies.companyID)<>"+myCompanyID+");";

                    cmd = new SqlCeCommand(SQL);

                    cmd.Connection = myConnection;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();

                    SQL = "DELETE FROM users;";

                    cmd = new SqlCeCommand(SQL);

                    cmd.Connection = myConnection;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();

                    SQL = "DELETE  FROM usersLog;";

                    cmd = new SqlCeCommand(SQL);

                    cmd.Connection = myConnection;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();

                    SQL = "DELETE FROM usersOptions;";

                    cmd = new SqlCeCommand(SQL);

                    cmd.Connection = myConnection;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();

                    // mainOptions is filtered on company_ID, the same rule as Companies. The
                    // options of the kept company survive.
                    SQL = "DELETE FROM mainOptions WHERE ((mainOptions.company_ID)<>" + myCompanyID + ");";

                    cmd = new SqlCeCommand(SQL);

                    cmd.Connection = myConnection;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();

                    // The last three statements do what resetJournalModifCE and clearJobsCE do,
                    // inside the same run.
                    SQL = "DELETE FROM Journal;";
                    cmd = new SqlCeCommand(SQL);

                    cmd.Connection = myConnection;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();

                    SQL = "DELETE FROM JournalModif;";
                    cmd = new SqlCeCommand(SQL);

                    cmd.Connection = myConnection;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();

                    SQL = "DELETE FROM Jobs;";
                    cmd = new SqlCeCommand(SQL);

                    cmd.Connection = myConnection;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
            }

            catch (Exception ex)
            {
                 error = ex.Message;
                TELREVEX.AjouteDebug("resetDatabaseCE: error:" + error);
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
            if (TELREVEX.traceDuration)
            {
                int duration = (Environment.TickCount & Int32.MaxValue) - ticks;
                TELREVEX.AjouteDebug("resetDatabase: duration of SQL: " + duration.ToString() + "ms");
            }
        }
        #region sqlceHelper
        // does table exist?
        public bool DoesTableExistCE(ref SqlCeConnection myConnection, string tblName)
        {
            bool result = false;
            string[] restrictionArray = new string[3];
            restrictionArray[2] = tblName;
            DataTable tbl = myConnection.GetSchema("Tables", restrictionArray);
            if (tbl.Rows.Count == 0) { result = false; }
            else { result = true; }

            tbl.Dispose();
            return result;
        }

        // does field exist?
        public bool DoesFieldExistCE(ref SqlCeConnection myConnection, string tblName, string fldName)
        {
            bool result = false;

            DataTable dt = new DataTable();

            SqlCeDataAdapter da2 = new SqlCeDataAdapter("Select TOP 1 * from " + tblName, myConnection);

            // Fill builds the column list from the query's result. This lets the check find the
            // column without reading the table schema directly.
            da2.Fill(dt);
            if (dt.Columns.IndexOf(fldName) == -1) { result = false; }
            else { result = true; }
            dt.Dispose();
            return result;
        }

        // create table with given name and indexName
        //tjrs un entier comme primary key
        public void createTableCE(ref SqlCeConnection myConnection, string tableName, string indexName)
        {
            if (!DoesTableExistCE(ref myConnection, tableName))
            {
                SqlCeCommand cmd = new SqlCeCommand();

                // tableName and indexName are placed directly into the DDL. indexName is wrapped
                // in brackets, and tableName is not.
                cmd.CommandText = "CREATE TABLE " + tableName + " ([" + indexName + "] INTEGER IDENTITY(1,1) PRIMARY KEY);";
                cmd.Connection = myConnection;
                cmd.ExecuteNonQuery();

                cmd.Dispose();
            }
        }

        // add new field to the end of table

        // examples of fieldType:
        /*
         "INTEGER",
         "DATETIME",
         "NVARCHAR (100)"
         */

        public void createFieldCE(ref SqlCeConnection myConnection, string tableName, string fieldName, string fieldType)
        {
            try
            {
                if (!DoesFieldExistCE(ref myConnection, tableName, fieldName))
                {
                    SqlCeCommand cmd = new SqlCeCommand();
                    // fieldType is added to the statement as written, so it must be a complete
                    // type such as the examples above, with a length where one is needed.
                    cmd.CommandText = "ALTER TABLE " + tableName + " ADD COLUMN [" + fieldName + "] " + fieldType + ";";
                    cmd.Connection = myConnection;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
            }
    catch (Exception ex)
            {
                error = ex.Message;
                TELREVEX.AjouteDebug(error);
            }
        }


        #endregion

    }
}
