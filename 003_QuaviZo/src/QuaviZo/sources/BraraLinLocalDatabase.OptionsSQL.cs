/*
 * Reads and writes SQL Server tables for per-company options, per-user options, schedule lookups
 * and MediaItems rows. Most methods open their own SqlConnection: writes use myConnectionString
 * and reads use myConnectionStringRead. They catch exceptions, copy the message into the shared
 * error field instead of rethrowing, and close the connection in finally. When
 * TELREVEX.traceDuration is set, they also pass the elapsed milliseconds to TELREVEX.AjouteDebug.
 * chercheSemaineSQL opens one connection and passes it by ref to trouveScheduleSQL and
 * readAllSElementOfScheduleSQL for every day it resolves, so those helpers never open or close it
 * themselves. Both option-saving methods insert a bare row when none exists before their UPDATE.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Net.Http;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.Text;
using System.Security.Cryptography;
using System.Net.Sockets;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Microsoft.Identity.Client;
using System.Security.Claims;
using static QuaviZo.sources.BraraLinLocalDatabase;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {

        // *************************** SQL *********************
        // *************************** SQL *********************
        // *************************** SQL *********************

        public void sauveAdminCredentialsSQL(string user, string password, int company_ID)
        {
            // Clears the shared error field so that a caller reading it after the call sees null
            // unless this call failed.
            error = null;
            SqlConnection myConnection = null;
            // Masking with Int32.MaxValue clears the sign bit of TickCount, so the start stamp is
            // never negative; the trace block at the end subtracts it from a second masked reading
            // to get milliseconds.
            int startT = (System.Environment.TickCount & System.Int32.MaxValue);
            TELREVEX.AjouteDebug("sauveAdminCredentialsSQL user=" + user);
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string myQuery;
                    SqlCommand myCommand;

                    // An empty password writes only bufSX1 and leaves the stored bufSX2 as it was,
                    // so the user name can change without touching the password column.
                    if (password != "")
                    {
                        // Only the existing row for this company_ID is updated; unlike
                        // sauveOptionsSQL, no row is inserted first, so if the company has no
                        // mainOptions row the UPDATE affects zero rows and no error is raised.
                        myQuery = "UPDATE mainOptions SET mainOptions.[bufSX1]=@bufSX1,mainOptions.[bufSX2]=@bufSX2 WHERE ((mainOptions.company_ID)=" + company_ID + ");";
                        TELREVEX.AjouteDebug("sauveAdminCredentialsSQL myQuery=" + myQuery);
                        myCommand = new SqlCommand(myQuery);
                        myCommand.Connection = myConnection;
                        // An empty user name is written as an empty string rather than left out,
                        // because the query always contains the @bufSX1 placeholder.
                        if (user == "")
                        {
                            myCommand.Parameters.Add("@bufSX1", SqlDbType.NVarChar, 255).Value = "";
                        }
                        else
                        {
                            myCommand.Parameters.Add("@bufSX1", SqlDbType.NVarChar, 255).Value = user;
                        }
                        if (password == "")
                        {
                            myCommand.Parameters.Add("@bufSX2", SqlDbType.NVarChar, 255).Value = "";
                        }
                        else
                        {
                            myCommand.Parameters.Add("@bufSX2", SqlDbType.NVarChar, 255).Value = password;
                        }
                    }
                    else
                    {
                        // This is the password-less variant; it has no @bufSX2 placeholder, so
                        // only the @bufSX1 parameter is added.
                        myQuery = "UPDATE mainOptions SET mainOptions.[bufSX1]=@bufSX1 WHERE ((mainOptions.company_ID)=" + company_ID + ");";
                        TELREVEX.AjouteDebug("sauveAdminCredentialsSQL1 myQuery=" + myQuery);
                        myCommand = new SqlCommand(myQuery);
                        myCommand.Connection = myConnection;
                        if (user == "")
                        {
                            myCommand.Parameters.Add("@bufSX1", SqlDbType.NVarChar, 255).Value = "";
                        }
                        else
                        {
                            myCommand.Parameters.Add("@bufSX1", SqlDbType.NVarChar, 255).Value = user;
                        }
                    }
                    // Both branches leave myCommand built and bound, so a single execution here
                    // runs whichever UPDATE was chosen.
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();

                }
            }
            catch (Exception e)
            {
                // The method does not rethrow; callers have to inspect error to learn that the
                // update failed.
                error = e.Message;
                TELREVEX.AjouteDebug("sauveAdminCredentialsSQL error=" + error.ToString());
            }
            finally
            {
                // myConnection stays null if the constructor itself threw, so the null check keeps
                // the cleanup from throwing inside finally.
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            // Elapsed time is reported only when tracing is enabled; for example, a start of 1000
            // and an end reading of 1250 gives "250ms".
            if (TELREVEX.traceDuration)
            {
                int durT = (System.Environment.TickCount & System.Int32.MaxValue) - startT;
                TELREVEX.AjouteDebug("sauveAdminCredentialsSQL: duration of SQL: " + durT.ToString() + "ms");
            }
        }

        // *************************** SQL *********************
        // *************************** SQL *********************
        // *************************** SQL *********************

        public void sauveOptionsSQL(everyWhereDatabase.TELREVEXOptionsEVW tvto, int company_ID)
        {
            // Resets error for this call; any exception later in the method overwrites it with the
            // exception message.
            error = null;
            int i;

            SqlConnection myConnection = null;
            int startT = (System.Environment.TickCount & System.Int32.MaxValue);
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();


                    string myQuery;
                    // The SELECT only tests whether a mainOptions row exists for this company; no
                    // column values are read.
                    myQuery = "SELECT * FROM mainOptions WHERE ((mainOptions.company_ID)=" + company_ID + ");";

                    SqlCommand myCommand = new SqlCommand(myQuery);
                    myCommand.Connection = myConnection;

                    bool NotFoundOptions = false;
                    SqlDataReader myReader = myCommand.ExecuteReader();

                    // Whether Read returns a row is the only thing used; the reader is then closed
                    // because the same connection runs the INSERT and UPDATE next, and a
                    // SqlConnection without MARS allows only one open reader.
                    if (!myReader.Read())
                    {
                        NotFoundOptions = true;
                    }
                    myReader.Close();
                    myReader.Dispose();
                    if (NotFoundOptions)
                    {
                        TELREVEX.AjouteDebug("cannot find Options in mainOptions Table. ReCreate Options for this company");
                        // Creates a row holding just company_ID so that the UPDATE below always
                        // has a row to match. The id is written as a quoted literal, which SQL
                        // Server converts to the column's type.
                        myQuery = "INSERT INTO mainOptions([company_ID]) VALUES (";
                        myQuery = myQuery + "'" + company_ID + "');";
                        myCommand = new SqlCommand(myQuery);
                        myCommand.Connection = myConnection;
                        myCommand.ExecuteNonQuery();
                        myCommand.Dispose();
                    }

                    // The UPDATE is built as text. braralinLocalDir, the bufSX slots and the memos
                    // go through parameters, while the bufVX values are written straight into the
                    // SQL.
                    myQuery = "UPDATE mainOptions SET ";
                    myQuery += "braralinLocalDir=@braralinLocalDir,";

                    // Every slot from 1 to optionsNumber gets a bufVX assignment; with
                    // optionsNumber = 3 this adds bufVX1, bufVX2 and bufVX3 with their values
                    // inlined.
                    for (i = 0; i < tvto.optionsNumber; i++)
                    {
                        myQuery += " mainOptions.[bufVX" + (i + 1) + "]='" + tvto.bufVX[i] + "',";
                    }
                    // bufSX assignments start at index 2, so bufSX1 and bufSX2 are never written
                    // here; those are the columns that sauveAdminCredentialsSQL fills. With
                    // optionsNumber = 5 this adds bufSX3, bufSX4 and bufSX5, and with
                    // optionsNumber of 2 or less it adds none.
                    for (i = 2; i < tvto.optionsNumber; i++)
                    {
                        myQuery += " mainOptions.[bufSX" + (i + 1) + "]=@bufSX" + (i + 1) + ",";
                    }
                    // Every loop item ends with a comma, and the memo assignments that close the
                    // SET list absorb that trailing comma, so the text stays valid whatever
                    // optionsNumber is.
                    myQuery += " mainOptions.[bufMemo1]=@bufMemo1,mainOptions.[bufMemo2]=@bufMemo2 WHERE ((mainOptions.company_ID)=" + company_ID + ");";

                    myCommand = new SqlCommand(myQuery);
                    myCommand.Parameters.Add("@braralinLocalDir", SqlDbType.NVarChar, 255).Value = tvto.braralinLocalDir;
                    // This loop must cover exactly the same indices as the placeholder loop above
                    // (2 to optionsNumber-1); a placeholder without a matching parameter makes
                    // ExecuteNonQuery throw.
                    for (i = 2; i < tvto.optionsNumber; i++)
                    {
                        string st = "@bufSX" + (i + 1);

                        // A null slot is stored as an empty string, so a null bufSX entry never
                        // reaches the command as a missing value.
                        if (tvto.bufSX[i] == null)
                        {
                            myCommand.Parameters.Add(st, SqlDbType.NVarChar, 255).Value = "";
                        }
                        else
                        {
                            myCommand.Parameters.Add(st, SqlDbType.NVarChar, 255).Value = tvto.bufSX[i];
                        }
                    }
                    // A null or empty memo is written as an empty string with size 255. A
                    // non-empty memo gets a size of (length+1)*2: a 100-character memo gives a
                    // parameter size of 202.
                    if ((tvto.bufMemo1 == null) || (tvto.bufMemo1 == ""))
                    {
                        myCommand.Parameters.Add("@bufMemo1", SqlDbType.NVarChar, 255).Value = "";
                    }
                    else
                    {
                        int longueur = tvto.bufMemo1.Length;
                        longueur++;
                        myCommand.Parameters.Add("@bufMemo1", SqlDbType.NVarChar, longueur * 2).Value = tvto.bufMemo1;
                    }
                    if ((tvto.bufMemo2 == null) || (tvto.bufMemo2 == ""))
                    {
                        myCommand.Parameters.Add("@bufMemo2", SqlDbType.NVarChar, 255).Value = "";
                    }
                    else
                    {
                        int longueur = tvto.bufMemo2.Length;
                        longueur++;
                        myCommand.Parameters.Add("@bufMemo2", SqlDbType.NVarChar, longueur * 2).Value = tvto.bufMemo2;
                    }

                    // The connection is attached only after all parameters are added; execution
                    // uses the connection opened at the top of the method.
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();

                }
            }
            catch (Exception e)
            {
                // Any failure in the existence check, the INSERT or the UPDATE ends up here.
                // Statements that already ran stay applied, because no transaction wraps them.
                error = e.Message;
                TELREVEX.AjouteDebug("sauveOptionsCE error=" + error.ToString());
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int durT = (System.Environment.TickCount & System.Int32.MaxValue) - startT;
                TELREVEX.AjouteDebug("sauveOptions: duration of SQL: " + durT.ToString() + "ms");
            }
        }

        // *************************** SQL *********************
        // *************************** SQL *********************
        // *************************** SQL *********************

        public TELREVEXUserOptions chargeUserOptionsSQL(int userNum)
        {
            // oo stays null when no usersOptions row matches userNum or when opening or querying
            // fails, so a null return means "no stored options" as well as a failed read.
            TELREVEXUserOptions oo = null;
            error = null;

            SqlConnection myConnection = null;
            int startT = (System.Environment.TickCount & System.Int32.MaxValue);
            try
            {
                // Reads use the read connection string; the save methods use myConnectionString.
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();

                    string myQuery;
                    myQuery = "SELECT * FROM usersOptions WHERE ((usersOptions.userNum)=" + userNum + ");";

                    SqlCommand myCommand = new SqlCommand(myQuery);
                    myCommand.Connection = myConnection;
                    // CloseConnection makes closing the reader also close the connection, so by
                    // the time finally runs, the connection is usually no longer Open and only
                    // Dispose is done there.
                    SqlDataReader myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
                    if (myReader.Read())
                    {
                        oo = new TELREVEXUserOptions();
                        string st;
                        int i;

                        // Each slot i is filled from columns bufSX(i+1) and bufVX(i+1), so the
                        // loop bound optionsNumber comes from the new TELREVEXUserOptions object
                        // and not from the row.
                        for (i = 0; i < oo.optionsNumber; i++)
                        {
                            st = "bufSX" + (i + 1);
                            // A missing bufSX column makes the reader indexer throw; that throw is
                            // caught here so the slot becomes an empty string. A database NULL
                            // comes back as DBNull.Value, whose ToString is also an empty string.
                            try
                            {
                                if (myReader[st] != null)
                                {
                                    oo.bufSX[i] = myReader[st].ToString();
                                }
                                else
                                {
                                    oo.bufSX[i] = "";
                                }
                            }
                            catch
                            {
                                oo.bufSX[i] = "";
                            }
                            // bufVX is not guarded by a try. A missing bufVX column throws out of
                            // the loop into the outer catch, and the method then returns the
                            // partly filled oo with error set. The column text, empty for NULL, is
                            // converted with myIntParse.
                            st = "bufVX" + (i + 1);
                            if (myReader[st] != null)
                            {
                                string st2 = myReader[st].ToString();
                                oo.bufVX[i] = myIntParse(st2);
                            }
                            else
                            {
                                oo.bufVX[i] = 0;
                            }
                        }
                        // Both memos share one try: if reading bufMemo1 throws, bufMemo2 is
                        // skipped too, and both keep whatever TELREVEXUserOptions gives them by
                        // default.
                        try
                        {
                            st = "bufMemo1";
                            if (myReader[st] != null)
                            {
                                oo.bufMemo1 = myReader[st].ToString();
                            }
                            else
                            {
                                oo.bufMemo1 = "";
                            }
                            st = "bufMemo2";
                            if (myReader[st] != null)
                            {
                                oo.bufMemo2 = myReader[st].ToString();
                            }
                            else
                            {
                                oo.bufMemo2 = "";
                            }
                        }
                        catch
                        {
                        }

                        // The shared ok field is set to 1 only when a row was read; this method
                        // never resets it to another value.
                        ok = 1;

                    }
                    // Closing the reader also closes the connection because of the CloseConnection
                    // behavior chosen above.
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("chargeUserOptionsCE error=" + error.ToString());
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int durT = (System.Environment.TickCount & System.Int32.MaxValue) - startT;
                TELREVEX.AjouteDebug("chargeUserOptions: duration of SQL: " + durT.ToString() + "ms");
            }
            return oo;
        }

        // *************************** SQL *********************
        // *************************** SQL *********************
        // *************************** SQL *********************

        public void sauveUserOptionsSQL(TELREVEXUserOptions tvto, int userNum, int BDDID)
        {
            // Clears the shared error field before saving, so a null error after the call means
            // all three statements ran.
            error = null;

            int i;
            SqlConnection myConnection = null;
            int startT = (System.Environment.TickCount & System.Int32.MaxValue);
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();

                    string myQuery;
                    // Same existence check as for company options, but keyed by userNum in
                    // usersOptions.
                    myQuery = "SELECT * FROM usersOptions WHERE ((usersOptions.userNum)=" + userNum + ");";

                    SqlCommand myCommand = new SqlCommand(myQuery);
                    myCommand.Connection = myConnection;

                    SqlDataReader myReader = myCommand.ExecuteReader();
                    int userFound = 0;

                    if (myReader.Read())
                    {
                        userFound = 1;
                    }
                    myReader.Close();
                    myReader.Dispose();
                    // Inserts a row holding only userNum when none exists, so the following UPDATE
                    // always finds its target row.
                    if (userFound == 0)
                    {
                        myQuery = "INSERT INTO usersOptions([userNum]) VALUES (";
                        myQuery = myQuery + "'" + userNum + "');";
                        myCommand = new SqlCommand(myQuery);
                        myCommand.Connection = myConnection;
                        myCommand.ExecuteNonQuery();
                        myCommand.Dispose();
                    }

                    myQuery = "UPDATE usersOptions SET";

                    // Unlike the company version, every slot from 1 to optionsNumber gets both a
                    // bufSX placeholder and an inlined bufVX value; optionsNumber = 2 gives
                    // bufSX1, bufVX1, bufSX2, bufVX2.
                    for (i = 0; i < tvto.optionsNumber; i++)
                    {
                        myQuery += " usersOptions.[bufSX" + (i + 1) + "]=@bufSX" + (i + 1) + ",";
                        myQuery += " usersOptions.[bufVX" + (i + 1) + "]='" + tvto.bufVX[i] + "',";
                    }
                    // The memo assignments close the SET list and absorb the comma left by the
                    // loop.
                    myQuery += " usersOptions.[bufMemo1]=@bufMemo1,usersOptions.[bufMemo2]=@bufMemo2 WHERE ((usersOptions.userNum)=" + userNum + ");";

                    myCommand = new SqlCommand(myQuery);

                    // The parameters cover the same indices as the placeholders (0 to
                    // optionsNumber-1); null slots are sent as empty strings.
                    for (i = 0; i < tvto.optionsNumber; i++)
                    {
                        string st = "@bufSX" + (i + 1);

                        if (tvto.bufSX[i] == null)
                        {
                            myCommand.Parameters.Add(st, SqlDbType.NVarChar, 255).Value = "";
                        }
                        else
                        {
                            myCommand.Parameters.Add(st, SqlDbType.NVarChar, 255).Value = tvto.bufSX[i];
                        }
                    }
                    // Memo sizing follows the same rule as in sauveOptionsSQL: empty or null gives
                    // "" with size 255, otherwise (length+1)*2.
                    if ((tvto.bufMemo1 == null) || (tvto.bufMemo1 == ""))
                    {
                        myCommand.Parameters.Add("@bufMemo1", SqlDbType.NVarChar, 255).Value = "";
                    }
                    else
                    {
                        int longueur = tvto.bufMemo1.Length;
                        longueur++;
                        myCommand.Parameters.Add("@bufMemo1", SqlDbType.NVarChar, longueur * 2).Value = tvto.bufMemo1;
                    }
                    if ((tvto.bufMemo2 == null) || (tvto.bufMemo2 == ""))
                    {
                        myCommand.Parameters.Add("@bufMemo2", SqlDbType.NVarChar, 255).Value = "";
                    }
                    else
                    {
                        int longueur = tvto.bufMemo2.Length;
                        longueur++;
                        myCommand.Parameters.Add("@bufMemo2", SqlDbType.NVarChar, longueur * 2).Value = tvto.bufMemo2;
                    }

                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();

                    // After the options are saved, exitDate is set to the current local time on
                    // every Journal row whose IDMachine equals BDDID. This runs only if the
                    // options UPDATE did not throw.
                    myQuery = "UPDATE Journal SET";
                    myQuery += " Journal.[exitDate]=@maDate";
                    myQuery = myQuery + " WHERE ((Journal.IDMachine)=" + BDDID.ToString() + ");";

                    myCommand = new SqlCommand(myQuery);
                    myCommand.Parameters.Add("@maDate", SqlDbType.DateTime).Value = DateTime.Now;

                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
            }
            catch (Exception e)
            {
                // An exception at any step skips the remaining statements; earlier statements stay
                // applied, because none of them is wrapped in a transaction.
                error = e.Message;
                TELREVEX.AjouteDebug("sauveUserOptionsCE error= " + error.ToString());
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int durT = (System.Environment.TickCount & System.Int32.MaxValue) - startT;
                TELREVEX.AjouteDebug("sauveUserOptions: duration of SQL: " + durT.ToString() + "ms");
            }
        }

        // *************************** SQL *********************
        // *************************** SQL *********************
        // *************************** SQL *********************

        public List<Schedule> chercheSemaineSQL(DateTime debutJournee, int levelID, int dayNumber, int mode)
        { // mode: 0=LUNDI 1=permanent 2=samedi,dimanche, etc.
            // error is not reset at the start of this method, so a message left by an earlier call
            // stays visible unless this call fails too.
            SqlConnection myConnection = null;
            int startT = (System.Environment.TickCount & System.Int32.MaxValue);
            // The returned list has one entry per requested day, with null where no schedule
            // applies; it stays empty for a mode other than 0, 1 or 2.
            List<Schedule> mySchedules = new List<Schedule>();
            try
            {
                // This single read connection is shared by every trouveScheduleSQL and
                // readAllSElementOfScheduleSQL call below and is closed only in finally.
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    if (mode == 0)
                    {
                        // Mode 0 walks real calendar days starting at debutJournee. Each step adds
                        // i days in ticks (86400 seconds × 10,000,000 ticks per second), so a
                        // start on a Monday with i = 2 gives the Wednesday.
                        for (int i = 0; i < dayNumber; i++)
                        {
                            long temporaire;
                            temporaire = debutJournee.Ticks;
                            temporaire += i * 86400L * 10000000L;
                            DateTime curDate = new DateTime(temporaire);
                            // DayOfWeek numbers Sunday 0 to Saturday 6; the remap makes Monday 0
                            // through Sunday 6, the numbering trouveScheduleSQL expects. For
                            // example, Wednesday 3 becomes 2 and Sunday 0 becomes 6.
                            int numeroJour = (int)curDate.DayOfWeek;
                            if (numeroJour == 0)
                            {
                                numeroJour = 6; // sunday=6
                            }
                            else
                            {
                                numeroJour--; // monday=0
                            }
                            Schedule mySchedule = trouveScheduleSQL(ref myConnection, curDate, numeroJour, levelID);

                            if (mySchedule != null)
                            {
                                int ssch;
                                int ssch_found = 0;
                                // When an earlier day already resolved to the same CompteurS, this
                                // day is marked STypeTrouve 4 with TrouveCompteurS set to that
                                // earlier index, and its elements are not loaded again. If Monday
                                // and Tuesday both resolve to schedule 17, Tuesday gets
                                // TrouveCompteurS 0.
                                if (mySchedules.Count > 0)
                                {
                                    for (ssch = 0; ssch < mySchedules.Count; ssch++)
                                    {
                                        if (mySchedules[ssch] != null)
                                        {
                                            if (mySchedule.CompteurS == mySchedules[ssch].CompteurS)
                                            {
                                                mySchedule.STypeTrouve = 4;
                                                mySchedule.TrouveCompteurS = ssch;
                                                ssch_found = 1;
                                                break;
                                            }
                                        }
                                    }
                                }
                                // Only the first occurrence of each schedule gets its elements
                                // loaded. Because the search stops at the first match,
                                // TrouveCompteurS always points at that fully loaded entry.
                                if (ssch_found == 0)
                                    readAllSElementOfScheduleSQL(ref myConnection, mySchedule);
                                mySchedules.Add(mySchedule);
                            }
                            else
                            {
                                // A null entry keeps list index i aligned with day i, so the
                                // indices stored in TrouveCompteurS stay valid.
                                mySchedules.Add(null);
                            }
                        }
                    } // mode 0
                    else if (mode == 1)
                    {
                        // Mode 1 does one lookup at a base date with numeroJour -2, which makes
                        // trouveScheduleSQL skip its weekday search and try only an exact-date
                        // match and then the type-1 fallback.
                        DateTime baseDate = new DateTime(1900, 1, 1);
                        Schedule mySchedule = trouveScheduleSQL(ref myConnection, baseDate, -2, levelID); // -2 = parmanent
                        if (mySchedule != null)
                        {
                            readAllSElementOfScheduleSQL(ref myConnection, mySchedule);
                            mySchedules.Add(mySchedule);
                            // Days after the first get copies of the loaded schedule that point
                            // back to index 0 with STypeTrouve 4. dayNumber = 3 yields [loaded,
                            // copy, copy].
                            if (dayNumber > 1)
                            {
                                for (int t = 1; t < dayNumber; t++)
                                {
                                    Schedule copySchedule = mySchedule.copySchedule();
                                    copySchedule.STypeTrouve = 4;
                                    copySchedule.TrouveCompteurS = 0;
                                    mySchedules.Add(copySchedule);
                                }
                            }
                        }
                        else
                        {
                            // Math.Max guarantees at least one null entry even when dayNumber is 0
                            // or negative; in the found case the list likewise holds at least the
                            // one loaded schedule.
                            for (int i = 0; i < Math.Max(dayNumber, 1); i++) mySchedules.Add(null);
                        }
                    } //mode 1
                    else if (mode == 2)
                    {
                        // Mode 2 takes its starting offset from debutJournee, which is expected to
                        // be one of 1900-02-01 through 1900-02-07, giving startDay 0 to 6; any
                        // other date leaves startDay at 0.
                        int startDay = 0;
                        if (debutJournee == new DateTime(1900, 2, 1))
                        {
                            startDay = 0;
                        }
                        if (debutJournee == new DateTime(1900, 2, 2))
                        {
                            startDay = 1;
                        }
                        if (debutJournee == new DateTime(1900, 2, 3))
                        {
                            startDay = 2;
                        }
                        if (debutJournee == new DateTime(1900, 2, 4))
                        {
                            startDay = 3;
                        }
                        if (debutJournee == new DateTime(1900, 2, 5))
                        {
                            startDay = 4;
                        }
                        if (debutJournee == new DateTime(1900, 2, 6))
                        {
                            startDay = 5;
                        }
                        if (debutJournee == new DateTime(1900, 2, 7))
                        {
                            startDay = 6;
                        }
                        for (int i = 0; i < dayNumber; i++)
                        {
                            // The offset wraps every seven days. With startDay 5 and i = 3,
                            // numeroJour is (5+3)%7 = 1, so the lookup date is 1900-02-02.
                            int numeroJour = (startDay + i) % 7;
                            DateTime baseDate = new DateTime(1900, 2, numeroJour + 1);
                            // Passing -2 means only the exact-date match and the type-1 fallback
                            // are tried for these base dates.
                            Schedule mySchedule = trouveScheduleSQL(ref myConnection, baseDate, -2, levelID); // -2 = parmanent
                            if (mySchedule != null)
                            {
                                // Same reuse rule as in mode 0: a repeated CompteurS is marked
                                // STypeTrouve 4 and pointing at the first index that holds it, and
                                // only unseen schedules have their elements loaded.
                                int ssch;
                                int ssch_found = 0;
                                if (mySchedules.Count > 0)
                                {
                                    for (ssch = 0; ssch < mySchedules.Count; ssch++)
                                    {
                                        if (mySchedules[ssch] != null)
                                        {
                                            if (mySchedule.CompteurS == mySchedules[ssch].CompteurS)
                                            {
                                                mySchedule.STypeTrouve = 4;
                                                mySchedule.TrouveCompteurS = ssch;
                                                ssch_found = 1;
                                                break;
                                            }
                                        }
                                    }
                                }
                                if (ssch_found == 0)
                                    readAllSElementOfScheduleSQL(ref myConnection, mySchedule);
                                mySchedules.Add(mySchedule);
                            }
                            else
                            {
                                mySchedules.Add(null);
                            }
                        }
                    } // mode 2 

                } // connection not null
            }
            catch (Exception e)
            {
                // On failure the list is still returned, holding the days resolved before the
                // exception, and error holds the message.
                error = e.Message;
                TELREVEX.AjouteDebug("dans ChercheSemaine Error:" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int durT = (System.Environment.TickCount & System.Int32.MaxValue) - startT;
                TELREVEX.AjouteDebug("chercheSemaine: duration of SQL: " + durT.ToString() + "ms");
            }
            return mySchedules;
        } // fin chercheSemaine

        // *************************** SQL *********************
        // *************************** SQL *********************
        // *************************** SQL *********************

        public void modifieScheduleDemoSQL(int id)
        {
            // error is not cleared here; it changes only when this call throws.
            SqlConnection myConnection = null;
            int startT = (System.Environment.TickCount & System.Int32.MaxValue);
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();

                    // Today's weekday becomes a day of February 1900, with Sunday moved from 0 to
                    // 7, so Monday gives 1900-02-01 and Wednesday gives 1900-02-03. These are the
                    // dates chercheSemaineSQL mode 2 looks up.
                    DateTime due_date = DateTime.Now;
                    int numeroJour = (int)due_date.DayOfWeek;
                    if (numeroJour == 0)
                        numeroJour = 7;
                    due_date = new DateTime(1900, 2, numeroJour);

                    string myQuery;
                    // Writes that date into SDay of the single schedule whose CompteurS equals id;
                    // an unknown id updates nothing and raises no error.
                    myQuery = "UPDATE Schedules SET";
                    myQuery += " Schedules.[SDay]=@maDate";
                    myQuery = myQuery + " WHERE ((Schedules.CompteurS)=" + id.ToString() + ");";
                    SqlCommand myCommand = new SqlCommand(myQuery);
                    myCommand.Parameters.Add("@maDate", SqlDbType.DateTime).Value = due_date;
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }

            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("modifieScheduleDemo:" + error);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
            if (TELREVEX.traceDuration)
            {
                int durT = (System.Environment.TickCount & System.Int32.MaxValue) - startT;
                TELREVEX.AjouteDebug("modifieScheduleDemo: duration of SQL: " + durT.ToString() + "ms");
            }
        } // fin modifieScheduleDemo

        // *************************** SQL *********************
        // *************************** SQL *********************
        // *************************** SQL *********************

        public int trouveSiScheduleExisteSQL(DateTime date1, int levelID, bool mustDelete)
        {
            // Returns the CompteurS of a schedule with exactly this SDay and level, or 0 when none
            // is found or the query fails before a row is read.
            int findSC = 0;
            Schedule mySchedule = null;
            SqlConnection myConnection = null;
            try
            {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // When several rows match, TOP 1 without ORDER BY leaves the choice of row to
                    // the server.
                    string query = "SELECT TOP 1 Schedules.* FROM Schedules WHERE (((Schedules.SDay)=@maDate) AND ((Schedules.SLevel)=" + levelID.ToString() + ") );";
                    SqlCommand myCommand1 = new SqlCommand(query);
                    myCommand1.Parameters.Add("@maDate", SqlDbType.DateTime).Value = date1;
                    myCommand1.Connection = myConnection;
                    SqlDataReader myReader3 = myCommand1.ExecuteReader();

                    if (myReader3.Read())
                    {
                        mySchedule = readScheduleSQL(myReader3);

                        // readScheduleSQL may return null, in which case findSC stays 0 and no
                        // delete is attempted.
                        if (mySchedule != null)
                        {
                            findSC = mySchedule.CompteurS;
                        }
                    }

                    myReader3.Close();
                    myReader3.Dispose();

                    // Deleting needs the write connection string, so the read connection is closed
                    // and replaced. The finally block then disposes the new connection, and the id
                    // is returned even after the row was deleted.
                    if ((mustDelete) && (findSC != 0))
                    {
                        if (myConnection.State == ConnectionState.Open)
                            myConnection.Close();
                        myConnection.Dispose();
                        myConnection = new SqlConnection(myConnectionString);
                        if (myConnection != null)
                        {
                            myConnection.Open();
                            detruitScheduleSQL(ref myConnection, findSC, 0);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug("trouveSiScheduleExisteCE error=" + error.ToString());
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }


            return findSC;
        } // fin trouveSiScheduleExiste

        // *************************** SQL *********************
        // *************************** SQL *********************
        // *************************** SQL *********************

        public Schedule trouveScheduleSQL(ref SqlConnection myConnection, DateTime curDate, int numeroJour, int levelID)
        {
            // Tries in order: an exact SDay match, followed through SDefaultSchedule when that
            // field is set; then, unless numeroJour is -2, the latest weekday schedule with SDay
            // on or before curDate; then the latest type-1 schedule. The caller owns the open
            // connection.
            Schedule mySchedule = null;
            try
            {
                string query;

                if (mySchedule == null)
                {
                    query = "SELECT TOP 1 Schedules.* FROM Schedules WHERE (((Schedules.SDay)=@maDate) AND ((Schedules.SLevel)=" + levelID.ToString() + ") ) ORDER BY Schedules.SDay DESC;";
                    SqlCommand myCommand1 = new SqlCommand(query);
                    myCommand1.Parameters.Add("@maDate", SqlDbType.DateTime).Value = curDate;
                    myCommand1.Connection = myConnection;
                    SqlDataReader myReader3 = myCommand1.ExecuteReader();

                    if (myReader3.Read())
                    {
                        mySchedule = readScheduleSQL(myReader3);
                    }

                    myReader3.Close();
                    myReader3.Dispose();

                    // A non-zero SDefaultSchedule turns the exact-date row into a pointer. The
                    // target row is returned with STypeTrouve 1, and TrouveCompteurS keeps the id
                    // of the row that pointed to it; only one level of redirection is followed.
                    if ((mySchedule != null) && (mySchedule.SDefaultSchedule != 0))
                    {
                        int sscCSH1 = mySchedule.CompteurS;

                        myCommand1 = new SqlCommand("SELECT Schedules.* FROM Schedules WHERE (((Schedules.CompteurS)=" + mySchedule.SDefaultSchedule.ToString() + "));");
                        myCommand1.Connection = myConnection;
                        myReader3 = myCommand1.ExecuteReader();

                        if (myReader3.Read())
                        {
                            mySchedule = readScheduleSQL(myReader3);
                            mySchedule.STypeTrouve = 1;
                            mySchedule.TrouveCompteurS = sscCSH1;
                        }
                        else
                        {
                            // A dangling SDefaultSchedule records a message in error and resets
                            // mySchedule to null, so the weekday and type-1 searches below still
                            // run.
                            error = "DB ERROR (trouveScheduleCourant): cannot find schedule id:" + mySchedule.SDefaultSchedule.ToString();
                            mySchedule = null;
                        }

                        myReader3.Close();
                        myReader3.Dispose();
                    }

                }

                // Si aucune date superieure ou route par defaut, trouver un schedule specialise pour le jour de semaine ***********
                if ((mySchedule == null) && (numeroJour != -2))
                {
                    // numeroJour 0 to 6 (Monday to Sunday) selects SType 2 to 8; a Wednesday (2)
                    // searches SType 4, taking the row with the latest SDay not after curDate.
                    int schedDayType = 2 + numeroJour;
                    query = "SELECT TOP 1 Schedules.* FROM Schedules WHERE (((Schedules.SDay)<=@maDate) AND ((Schedules.SType)=" + schedDayType.ToString() + ")  AND ((Schedules.SLevel)=" + levelID.ToString() + "))ORDER BY Schedules.SDay DESC;";
                    SqlCommand myCommand2 = new SqlCommand(query);
                    myCommand2.Parameters.Add("@maDate", SqlDbType.DateTime).Value = curDate;
                    myCommand2.Connection = myConnection;
                    SqlDataReader myReader1 = myCommand2.ExecuteReader();

                    if (myReader1.Read())
                    {
                        mySchedule = readScheduleSQL(myReader1);

                        if (mySchedule != null)
                        {
                            mySchedule.STypeTrouve = 2;
                            DateTime noDate = new DateTime(1901, 1, 1);

                            // SDValid equal to 1901-01-01 is never checked against the date. Any
                            // other SDValid before curDate drops the candidate, and the search
                            // falls through to the type-1 schedule rather than to an older weekday
                            // schedule.
                            if ((mySchedule.SDValid != noDate) && (mySchedule.SDValid < curDate))
                            {
                                mySchedule = null;
                            }
                        }
                    }

                    myReader1.Close();
                    myReader1.Dispose();
                }
                // Si aucune date superieure ou route par defaut, trouver schedule par defaut ***************
                if (mySchedule == null)
                {
                    // The type-1 search runs whenever nothing has been found yet, including calls
                    // with numeroJour -2; a match is marked STypeTrouve 3 and is subject to the
                    // same SDValid check.
                    query = "SELECT TOP 1 Schedules.* FROM Schedules WHERE (((Schedules.SDay)<=@maDate) AND ((Schedules.SType)=1)  AND ((Schedules.SLevel)=" + levelID.ToString() + "))ORDER BY Schedules.SDay DESC;";
                    SqlCommand myCommand3 = new SqlCommand(query);
                    myCommand3.Parameters.Add("@maDate", SqlDbType.DateTime).Value = curDate;
                    myCommand3.Connection = myConnection;
                    SqlDataReader myReader2 = myCommand3.ExecuteReader();

                    if (myReader2.Read())
                    {
                        mySchedule = readScheduleSQL(myReader2);
                        if (mySchedule != null)
                        {
                            mySchedule.STypeTrouve = 3;
                            DateTime noDate = new DateTime(1901, 1, 1);

                            if ((mySchedule.SDValid != noDate) && (mySchedule.SDValid < curDate))
                            {
                                mySchedule = null;
                            }
                        }
                    }
                    myReader2.Close();
                    myReader2.Dispose();
                }
            }
            catch (Exception e)
            {
                // On an exception the current mySchedule, possibly null, is still returned, and
                // error carries the message for the caller.
                error = e.Message;
                TELREVEX.AjouteDebug("trouveScheduleCE error=" + error.ToString());
            }
            return mySchedule;
        }

        // *************************** SQL *********************
        // *************************** SQL *********************
        // *************************** SQL *********************

        public void updateMediaItemsEncodedSQL(int compteur, int level)
        {
            // Unlike the other methods, this one leaves error untouched; a failure is only passed
            // to TELREVEX.AjouteDebug.
            SqlConnection myConnection = null;
            int startT = (System.Environment.TickCount & System.Int32.MaxValue);
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // Sets the encoded column of the MediaItems row whose compteur matches to
                    // level; level is written as a quoted literal, and an unknown compteur updates
                    // nothing.
                    SqlCommand myCommand1 = new SqlCommand("UPDATE MediaItems SET MediaItems.[encoded]='" + level + "' WHERE ((MediaItems.[compteur])=" + compteur + ");");
                    myCommand1.Connection = myConnection;
                    myCommand1.ExecuteNonQuery();
                    myCommand1.Dispose();
                }
            }
            catch (Exception e)
            {
                TELREVEX.AjouteDebug("updateMediaItemsEncodedCE error: " + e.Message);
            }
            finally
            {
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }
        }

        // *************************** SQL *********************
        // *************************** SQL *********************
        // *************************** SQL *********************
        public MediaItems getMediaItemSQL(ref SqlDataReader myReader)
        {
            // Maps the current row of a reader the caller has already advanced with Read into a
            // new MediaItems, by column ordinal. The row's column order must match these ordinals,
            // and ordinal 12 is never read. A NULL column leaves the field at its MediaItems
            // default, and a column of another type makes the typed Get call throw.
            MediaItems myMediaItem = new MediaItems();
            if (!myReader.IsDBNull(0))
            {
                myMediaItem.compteur = myReader.GetInt32(0);
            }
            if (!myReader.IsDBNull(1))
            {
                myMediaItem.type = myReader.GetInt32(1);
            }
            if (!myReader.IsDBNull(2))
            {
                myMediaItem.level = myReader.GetInt32(2);
            }
            if (!myReader.IsDBNull(3))
            {
                myMediaItem.name = myReader.GetString(3);
            }
            if (!myReader.IsDBNull(4))
            {
                myMediaItem.dirType = myReader.GetInt32(4);
            }
            if (!myReader.IsDBNull(5))
            {
                myMediaItem.title = myReader.GetString(5);
            }
            if (!myReader.IsDBNull(6))
            {
                myMediaItem.description = myReader.GetString(6);
            }
            if (!myReader.IsDBNull(7))
            {
                myMediaItem.subtype = myReader.GetString(7);
            }
            if (!myReader.IsDBNull(8))
            {
                myMediaItem.sizex = myReader.GetInt32(8);
            }
            if (!myReader.IsDBNull(9))
            {
                myMediaItem.sizey = myReader.GetInt32(9);
            }
            if (!myReader.IsDBNull(10))
            {
                myMediaItem.lastModified = myReader.GetDateTime(10);
            }
            if (!myReader.IsDBNull(11))
            {
                myMediaItem.company_ID = myReader.GetInt32(11);
            }
            if (!myReader.IsDBNull(13))
            {
                myMediaItem.duration = myReader.GetInt32(13);
            }
            if (!myReader.IsDBNull(14))
            {
                myMediaItem.paramSEI = myReader.GetString(14);
            }
            if (!myReader.IsDBNull(15))
            {
                myMediaItem.condSEI = myReader.GetString(15);
            }
            if (!myReader.IsDBNull(16))
            {
                myMediaItem.descriptionRTF = myReader.GetString(16);
            }
            if (!myReader.IsDBNull(17))
            {
                myMediaItem._typeIDRens = myReader.GetInt32(17);
            }
            if (!myReader.IsDBNull(18))
            {
                myMediaItem.realName = myReader.GetString(18);
            }
            if (!myReader.IsDBNull(19))
            {
                myMediaItem.created = myReader.GetDateTime(19);
            }
            if (!myReader.IsDBNull(20))
            {
                myMediaItem.encoded = myReader.GetInt32(20);
            }
            if (!myReader.IsDBNull(21))
            {
                myMediaItem.masterLevel = myReader.GetInt32(21);
            }

            // change is set to false so the item starts out as unmodified right after loading.
            myMediaItem.change = false;
            return myMediaItem;
        }

    } // class
} // namespace
