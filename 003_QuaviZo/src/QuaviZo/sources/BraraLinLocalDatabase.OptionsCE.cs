/*
 * Loads and saves one company's option row and one user's option row in a SQL Server Compact
 * database, finds which schedule applies to each day of a span, and updates single columns of
 * schedules and media items. Each public method opens its own connection, using
 * myConnectionStringRead for lookups and myConnectionString for writes, and disposes it in
 * finally. Exceptions are caught, their message is stored in the shared error field and logged
 * through TELREVEX.AjouteDebug, and when TELREVEX.traceDuration is set the elapsed milliseconds
 * are logged as well. The save methods insert a bare row when none exists and then rewrite every
 * column with one UPDATE, where integer values sit in the SQL text and strings go through
 * positional "?" parameters. chercheSemaineCE calls trouveScheduleCE once per day on one shared
 * connection, and it loads a schedule's elements through readAllSElementOfScheduleCE only the
 * first time that schedule appears in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Data.SqlServerCe;

namespace QuaviZo.sources
{

    public partial class BraraLinLocalDatabase
    {

        /***********************************************************
    * Options needed by publisher.
    * readOptions:
    * writeOptions:
    */

        public everyWhereDatabase.TELREVEXOptionsEVW chargeOptionsCE(int company_ID)
        {
            // Stays null unless a row matches company_ID, so callers get null both for a missing
            // row and for a failure that happens before the row is read.
            everyWhereDatabase.TELREVEXOptionsEVW tvto = null;
            int i;
            // The error field is cleared at the start so that after the call it holds only this
            // call's failure message, or null.
            error = null;
            SqlCeConnection myConnection = null;
            // Masking with Int32.MaxValue clears the sign bit, so the start tick is never
            // negative; the same mask is applied before subtracting at the end.
            int secsCurrent = Environment.TickCount & System.Int32.MaxValue;
            try
            {
                myConnection = new SqlCeConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The integer company_ID is placed straight into the WHERE text. Only the
                    // first matching row is read.
                    string buffer = "SELECT * FROM mainOptions WHERE ((mainOptions.company_ID)=" + company_ID + ");";
                    SqlCeCommand myQuery = new SqlCeCommand(buffer);
                    myQuery.Connection = myConnection;
                    // CloseConnection makes MyReader.Close also close the connection. The State
                    // check in finally then skips a second Close but still disposes the
                    // connection.
                    SqlCeDataReader MyReader = myQuery.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    if (MyReader.Read())
                    {
                        tvto = new everyWhereDatabase.TELREVEXOptionsEVW();
                        if (MyReader["braralinLocalDir"] != null)
                            tvto.braralinLocalDir = MyReader["braralinLocalDir"].ToString();
                        else
                            tvto.braralinLocalDir = null;
                        // Columns are numbered from 1 while the arrays start at 0, so i = 0 reads
                        // bufSX1 and bufVX1. optionsNumber on the options object sets how many
                        // column pairs the row must have.
                        for (i = 0; i < tvto.optionsNumber; i++)
                        {
                            string nomchamp = "bufSX" + (i + 1);
                            if (MyReader[nomchamp] != null)
                                tvto.bufSX[i] = MyReader[nomchamp].ToString();
                            else
                                tvto.bufSX[i] = null;
                            nomchamp = "bufVX" + (i + 1);
                            if (MyReader[nomchamp] != null)
                            {
                                string buf = MyReader[nomchamp].ToString();
                                // The integer column is read as text and converted through
                                // myIntParse.
                                tvto.bufVX[i] = myIntParse(buf);
                            }
                            else
                                tvto.bufVX[i] = 0;
                        }
                        // A NULL column reads back as an empty string, because the reader returns
                        // DBNull and DBNull prints as empty, so the empty test is the case that
                        // matters. Example: bufSX[10] = "D:/media" and an empty bufSX[11] give
                        // bufSX[11] = "D:/media/videos".
                        if (tvto.bufSX[11] == null || tvto.bufSX[11] == "")
                        {
                            if (tvto.bufSX[10] != null && tvto.bufSX[10] != "")
                                tvto.bufSX[11] = tvto.bufSX[10] + "/videos";       // bufSX[11] is videoFilesDirectory and bufSX[10] is audioFilesDirectory
                        }
                        // The memo columns are read inside their own try, so a table without them
                        // still loads the rest of the options. In that case the memo fields keep
                        // whatever defaults TELREVEXOptionsEVW gives them.
                        try
                        {
                            string nomchamptxt = "bufMemo1";
                            if (MyReader[nomchamptxt] != null)
                                tvto.bufMemo1 = MyReader[nomchamptxt].ToString();
                            else
                                tvto.bufMemo1 = null;
                            nomchamptxt = "bufMemo2";
                            if (MyReader[nomchamptxt] != null)
                                tvto.bufMemo2 = MyReader[nomchamptxt].ToString();
                            else
                                tvto.bufMemo2 = null;
                        }
                        catch
                        {
                        }
                        // The shared ok field is set to 1 only when a row was found and loaded.
                        // This method never sets it to 0.
                        ok = 1;
                    }
                    // Closing the reader here also closes the connection, because of
                    // CloseConnection.
                    MyReader.Close();
                    MyReader.Dispose();
                }
            }
            catch (Exception ex)
            {
                this.error = ex.Message;
                TELREVEX.AjouteDebug("chargeOptionsCE error=" + this.error.ToString());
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
                // Elapsed time in milliseconds between the masked start and end tick counts.
                int duration = (Environment.TickCount & System.Int32.MaxValue) - secsCurrent;
                TELREVEX.AjouteDebug("chargeOptions: duration of SQL: " + duration.ToString() + "ms");
            }
            return tvto;
        }

        /// <summary>
        /// Writes every option field of tvto into the company's mainOptions row and creates the row
        /// first if it is missing. Errors are stored in error and logged, and are never thrown to
        /// the caller.
        /// </summary>
        public void sauveOptionsCE(everyWhereDatabase.TELREVEXOptionsEVW tvto, int company_ID)
        {
            int i;
            error = null;
            SqlCeConnection myConnection = null;
            int secsCurrent = Environment.TickCount & System.Int32.MaxValue;
            try
            {
                // The write connection string is used because this method inserts and updates
                // rows.
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string buffer = "SELECT * FROM mainOptions WHERE ((mainOptions.company_ID)=" + company_ID + ");";
                    SqlCeCommand myQuery = new SqlCeCommand(buffer);
                    myQuery.Connection = myConnection;
                    // No CloseConnection here, because the same connection must stay open for the
                    // INSERT and the UPDATE that follow.
                    SqlCeDataReader MyReader = myQuery.ExecuteReader();

                    // With no row for this company, a row holding only company_ID is inserted, so
                    // the UPDATE below has a row to change. Every other column starts with the
                    // table's defaults.
                    if (!MyReader.Read())
                    {
                        TELREVEX.AjouteDebug("cannot find Options in mainOptions Table. ReCreate Options for this company");
                        // we recreate Options.id is autoincremente
                        buffer = "INSERT INTO mainOptions([company_ID]) VALUES (";
                        buffer += "'" + company_ID + "');";
                        myQuery = new SqlCeCommand(buffer);
                        myQuery.Connection = myConnection;
                        myQuery.ExecuteNonQuery();
                        myQuery.Dispose();
                        // then we can read
                    }

                    MyReader.Close();
                    MyReader.Dispose();

                    buffer = "UPDATE mainOptions SET ";
                    buffer += "braralinLocalDir=?,";
                    // bufVX values are written straight into the SQL text and consume no
                    // placeholder. The "?" placeholders are positional, so parameters must be
                    // added in exactly this order: braralinLocalDir, bufSX1..n, then bufMemo1 and
                    // bufMemo2. Reordering either the SQL or the Parameters.Add calls would shift
                    // every value into the wrong column.
                    for (i = 0; i < tvto.optionsNumber; i++)
                    {
                        buffer += " mainOptions.[bufVX" + (i + 1) + "]='" + tvto.bufVX[i] + "',";
                    }
                    for (i = 0; i < tvto.optionsNumber; i++)
                    {
                        buffer += " mainOptions.[bufSX" + (i + 1) + "]=?,";
                    }
                    // The WHERE matches the same company_ID used by the SELECT and the INSERT, so
                    // it updates the row found or just created.
                    buffer += " mainOptions.[bufMemo1]=?,mainOptions.[bufMemo2]=? WHERE ((mainOptions.company_ID)=" + company_ID + ");";
                    myQuery = new SqlCeCommand(buffer);
                    // braralinLocalDir is declared with a size of 50. Longer text is limited by
                    // this declared size.
                    myQuery.Parameters.Add("@braralinLocalDir", System.Data.SqlDbType.NVarChar, 255).Value = tvto.braralinLocalDir;
                    // A null bufSX entry is stored as an empty string, so this method never writes
                    // NULL into a bufSX column.
                    for (i = 0; i < tvto.optionsNumber; i++)
                    {
                        // Names such as "@bufSX1" are labels only. The value lands in the column
                        // whose "?" has the same position.
                        string nomchamp = "@bufSX" + (i + 1);
                        if (tvto.bufSX[i] == null)
                            myQuery.Parameters.Add(nomchamp, System.Data.SqlDbType.NVarChar, 255).Value = "";
                        else
                            myQuery.Parameters.Add(nomchamp, System.Data.SqlDbType.NVarChar, 255).Value = tvto.bufSX[i];
                    }
                    if (tvto.bufMemo1 == null || tvto.bufMemo1 == "")
                        myQuery.Parameters.Add("@bufMemo1", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        // The declared size comes from the text length. Example: a 10-character
                        // memo gives larg 11 and size 22, so the size always exceeds the text
                        // length.
                        int larg = tvto.bufMemo1.Length;
                        larg += 1;
                        myQuery.Parameters.Add("@bufMemo1", System.Data.SqlDbType.NVarChar, larg * 2).Value = tvto.bufMemo1;
                    }
                    if (tvto.bufMemo2 == null || tvto.bufMemo2 == "")
                        myQuery.Parameters.Add("@bufMemo2", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int larg = tvto.bufMemo2.Length;
                        larg += 1;
                        myQuery.Parameters.Add("@bufMemo2", System.Data.SqlDbType.NVarChar, larg * 2).Value = tvto.bufMemo2;
                    }
                    myQuery.Connection = myConnection;
                    myQuery.ExecuteNonQuery();
                    myQuery.Dispose();
                }
            }
            catch (Exception ex)
            {
                this.error = ex.Message;
                TELREVEX.AjouteDebug("sauveOptionsCE error=" + this.error.ToString());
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
                int duration = (Environment.TickCount & System.Int32.MaxValue) - secsCurrent;
                TELREVEX.AjouteDebug("sauveOptions: duration of SQL: " + duration.ToString() + "ms");
            }
        }

        /// <summary>
        /// This works like chargeOptionsCE but for one user's usersOptions row. It has no
        /// braralinLocalDir and no derived directory. It returns null when the row is missing or the
        /// read fails.
        /// </summary>
        public TELREVEXUserOptions chargeUserOptionsCE(int userNum)
        {
            // tvto stays null unless a usersOptions row matches userNum.
            TELREVEXUserOptions tvto = null;
            error = null;
            SqlCeConnection myConnection = null;
            int secsCurrent = Environment.TickCount & System.Int32.MaxValue;
            try
            {
                myConnection = new SqlCeConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string buffer = "SELECT * FROM usersOptions WHERE ((usersOptions.userNum)=" + userNum + ");";
                    SqlCeCommand myQuery = new SqlCeCommand(buffer);
                    myQuery.Connection = myConnection;
                    // CloseConnection ties the connection's lifetime to MyReader, the same as in
                    // chargeOptionsCE.
                    SqlCeDataReader MyReader = myQuery.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    if (MyReader.Read())
                    {
                        tvto = new TELREVEXUserOptions();
                        int i;
                        for (i = 0; i < tvto.optionsNumber; i++)
                        {
                            string nomchamp = "bufSX" + (i + 1);
                            if (MyReader[nomchamp] != null)
                                tvto.bufSX[i] = MyReader[nomchamp].ToString();
                            else
                                tvto.bufSX[i] = null;
                            nomchamp = "bufVX" + (i + 1);
                            if (MyReader[nomchamp] != null)
                            {
                                string buf = MyReader[nomchamp].ToString();
                                tvto.bufVX[i] = myIntParse(buf);
                            }
                            else
                                tvto.bufVX[i] = 0;
                        }
                        // Memo columns are read in their own try, so a table without them still
                        // returns the bufSX and bufVX values.
                        try
                        {
                            string nomchamptxt = "bufMemo1";
                            if (MyReader[nomchamptxt] != null)
                                tvto.bufMemo1 = MyReader[nomchamptxt].ToString();
                            else
                                tvto.bufMemo1 = null;
                            nomchamptxt = "bufMemo2";
                            if (MyReader[nomchamptxt] != null)
                                tvto.bufMemo2 = MyReader[nomchamptxt].ToString();
                            else
                                tvto.bufMemo2 = null;
                        }
                        catch
                        {
                        }

                        ok = 1;
                    }
                    MyReader.Close();
                    MyReader.Dispose();
                }
            }
            catch (Exception ex)
            {
                this.error = ex.Message;
                TELREVEX.AjouteDebug("chargeUserOptionsCE error=" + this.error.ToString());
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
                int duration = (Environment.TickCount & System.Int32.MaxValue) - secsCurrent;
                TELREVEX.AjouteDebug("chargeUserOptions: duration of SQL: " + duration.ToString() + "ms");
            }
            return tvto;
        }

        /// <summary>
        /// Saves tvto into the user's usersOptions row and creates the row if it is missing. It
        /// then stamps the current time as exitDate on the Journal rows whose IDMachine equals
        /// BDDID. Both steps share one write connection.
        /// </summary>
        public void sauveUserOptionsCE(TELREVEXUserOptions tvto, int userNum, int BDDID)
        {
            error = null;
            int i;
            SqlCeConnection myConnection = null;
            int secsCurrent = Environment.TickCount & System.Int32.MaxValue;
            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string buffer = "SELECT * FROM usersOptions WHERE ((usersOptions.userNum)=" + userNum + ");";
                    SqlCeCommand myQuery = new SqlCeCommand(buffer);
                    myQuery.Connection = myConnection;
                    SqlCeDataReader MyReader = myQuery.ExecuteReader();
                    // This local ok hides the class field, so saving user options never changes
                    // the ok value that the load methods set.
                    int ok = 0;
                    if (MyReader.Read())
                    {
                        ok = 1;
                    }
                    MyReader.Close();
                    MyReader.Dispose();
                    // A missing user row gets a row holding only userNum, so the UPDATE below
                    // always finds a row.
                    if (ok == 0)
                    {
                        // if usersOptions line for this user is not found, we recreate it 
                        buffer = "INSERT INTO usersOptions([userNum]) VALUES (";
                        buffer += "'" + userNum + "');";
                        myQuery = new SqlCeCommand(buffer);
                        myQuery.Connection = myConnection;
                        myQuery.ExecuteNonQuery();
                        myQuery.Dispose();
                        // then we can read
                    }

                    // SET has no trailing space, because each clause adds its own leading space.
                    // The bufSX and bufVX clauses alternate, but only the bufSX ones hold "?".
                    // Parameters therefore still go bufSX1..n, then bufMemo1 and bufMemo2. Example
                    // with optionsNumber 2: "SET usersOptions.[bufSX1]=?,
                    // usersOptions.[bufVX1]='7', usersOptions.[bufSX2]=?, ...".
                    buffer = "UPDATE usersOptions SET";
                    for (i = 0; i < tvto.optionsNumber; i++)
                    {
                        buffer += " usersOptions.[bufSX" + (i + 1) + "]=?,";
                        buffer += " usersOptions.[bufVX" + (i + 1) + "]='" + tvto.bufVX[i] + "',";
                    }
                    // The memo clause ends the SET list without a trailing comma. The WHERE uses
                    // the same userNum as the SELECT and the INSERT.
                    buffer += " usersOptions.[bufMemo1]=?,usersOptions.[bufMemo2]=? WHERE ((usersOptions.userNum)=" + userNum + ");";
                    myQuery = new SqlCeCommand(buffer);
                    for (i = 0; i < tvto.optionsNumber; i++)
                    {
                        string nomchamp = "@bufSX" + (i + 1);
                        if (tvto.bufSX[i] == null)
                            myQuery.Parameters.Add(nomchamp, System.Data.SqlDbType.NVarChar, 255).Value = "";
                        else
                            myQuery.Parameters.Add(nomchamp, System.Data.SqlDbType.NVarChar, 255).Value = tvto.bufSX[i];
                    }
                    if (tvto.bufMemo1 == null || tvto.bufMemo1 == "")
                        myQuery.Parameters.Add("@bufMemo1", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int larg = tvto.bufMemo1.Length;
                        larg += 1;
                        myQuery.Parameters.Add("@bufMemo1", System.Data.SqlDbType.NVarChar, larg * 2).Value = tvto.bufMemo1;
                    }
                    if (tvto.bufMemo2 == null || tvto.bufMemo2 == "")
                        myQuery.Parameters.Add("@bufMemo2", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    else
                    {
                        int larg = tvto.bufMemo2.Length;
                        larg += 1;
                        myQuery.Parameters.Add("@bufMemo2", System.Data.SqlDbType.NVarChar, larg * 2).Value = tvto.bufMemo2;
                    }
                    myQuery.Connection = myConnection;
                    myQuery.ExecuteNonQuery();
                    myQuery.Dispose();

                    // we update journal ExitDate 
                    string monDTS = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    // This runs only if the options UPDATE succeeded, because an exception jumps
                    // to the catch. It changes every Journal row with that IDMachine, using local
                    // time formatted as yyyy-MM-dd HH:mm:ss.
                    buffer = "UPDATE Journal SET";
                    buffer += " Journal.[exitDate]='" + monDTS + "'";
                    buffer += " WHERE ((Journal.IDMachine)=" + BDDID + ");";
                    myQuery = new SqlCeCommand(buffer);
                    myQuery.Connection = myConnection;
                    myQuery.ExecuteNonQuery();
                    myQuery.Dispose();


                }
            }
            catch (Exception ex)
            {
                this.error = ex.Message;
                TELREVEX.AjouteDebug("sauveUserOptionsCE error= " + this.error.ToString());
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
                int duration = (Environment.TickCount & System.Int32.MaxValue) - secsCurrent;
                TELREVEX.AjouteDebug("sauveUserOptions: duration of SQL: " + duration.ToString() + "ms");
            }
        }

/*******************************************
 * 
 *  Schedules
 * 
 * **************************************/

        /*
         * In chercheSemaineCE with mode 2, debutJournee must be chosen in the form 1900-02-1 which
         * is monday first day of week.
         * So after we will read:
         * 1900-02-2 for tuesday
         * 1900-02-3 for wednesday
         * 1900-02-4 for thursday
         * 1900-02-5 for friday
         * 1900-02-6 for saturday
         * 1900-02-7 for sunday
         * If dayNumber is 7 for example we suppose this begin from current day: if we are on saturday
         * 1900-02-6
         * 1900-02-7   for sunday
         * 1900-02-1  for monday
         * ....
         * 
         */
        public List<Schedule> chercheSemaineCE(DateTime debutJournee, int levelID, int dayNumber, int mode)
        {
            // Returns one entry per day, and a day with no schedule gets null. After an exception
            // it returns the entries collected so far, and a mode other than 0, 1 or 2 returns an
            // empty list.
            SqlCeConnection myConnection = null;
            int secsCurrent = Environment.TickCount & System.Int32.MaxValue;
            List<Schedule> mySchedule = new List<Schedule>();
            try
            {
                myConnection = new SqlCeConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // Mode 0 looks up real calendar days starting at debutJournee.
                    if (mode == 0)
                    {
                        int i;
                        for (i = 0; i < dayNumber; i++)
                        {
                            long ladate = debutJournee.Ticks;
                            // One day is 86,400 seconds times 10,000,000 ticks per second.
                            // Example: i = 2 adds 1,728,000,000,000 ticks, which is two days.
                            ladate = ladate + ((long)i) * (60L * 60L * 24L) * 10000000L;
                            DateTime curDate = new DateTime((long)ladate);
                            // DayOfWeek runs from Sunday = 0 to Saturday = 6. This remaps it to
                            // Monday = 0 through Sunday = 6. Example: Wednesday 3 becomes 2, and
                            // Sunday 0 becomes 6.
                            int curDayNumber = (int)curDate.DayOfWeek;
                            if (curDayNumber == 0)
                                curDayNumber = 6;
                            else curDayNumber--;
                            // trouveScheduleCE turns this day number into SType 2 + day, so Monday
                            // searches SType 2 and Sunday searches SType 8.
                            Schedule sch0 = trouveScheduleCE(ref myConnection, curDate, curDayNumber, levelID);
                            if (sch0 != null)
                            {
                                // When the same schedule (same CompteurS) already appears in the
                                // list, its elements are not read again. The first match is always
                                // the copy that had its elements loaded.
                                int dejatrouveU = 0;
                                if (mySchedule.Count > 0)
                                {
                                    int j;
                                    for (j = 0; j < mySchedule.Count; j++)
                                    {
                                        if (mySchedule[j] != null)
                                        {
                                            if (sch0.CompteurS == mySchedule[j].CompteurS)
                                            {
                                                sch0.STypeTrouve = 4;
                                                // TrouveCompteurS here holds the list index of the
                                                // earlier copy, not a schedule id. STypeTrouve 4
                                                // replaces any type 1 marker that trouveScheduleCE
                                                // had set.
                                                sch0.TrouveCompteurS = j;
                                                dejatrouveU = 1;
                                                break;
                                            }
                                        }
                                    }
                                }
                                if (dejatrouveU == 0)
                                    readAllSElementOfScheduleCE(ref myConnection, sch0);
                                mySchedule.Add(sch0);
                            }
                            else
                                mySchedule.Add(null);
                        }
                    }
                    else if (mode == 1)
                    {
                        // Mode 1 uses the single schedule stored on 1900-01-01 for every day.
                        DateTime debutJournedefHebdo = new DateTime(1900, 1, 1);      // specific date for permanentSchedule
                        // Passing -2 skips the weekday-type search in trouveScheduleCE. The SType
                        // 1 fallback still runs if no row matches the exact date.
                        Schedule sch0 = trouveScheduleCE(ref myConnection, debutJournedefHebdo, -2, levelID);
                        if (sch0 != null)
                        {
                            readAllSElementOfScheduleCE(ref myConnection, sch0);
                            mySchedule.Add(sch0);
                            // Days after the first get copies marked type 4 that point at list
                            // index 0, so their elements are taken from entry 0. When nothing is
                            // found, Math.Max(dayNumber, 1) still adds at least one null. Example:
                            // dayNumber 0 gives one entry either way.
                            if (dayNumber > 1)
                            {
                                for (int i2 = 1; i2 < dayNumber; i2++)
                                {
                                    Schedule tursch0 = sch0.copySchedule();
                                    tursch0.STypeTrouve = 4;
                                    tursch0.TrouveCompteurS = 0;
                                    mySchedule.Add(tursch0);
                                }

                            }
                        }
                        else
                            for (int i = 0; i < Math.Max(dayNumber, 1); i++) mySchedule.Add(null);
                    }
                    else if (mode == 2)
                    {
                        // For Nouveau Schedule
                        int indexFirst = 0;
                        // Any date other than 1900-02-01..07 leaves indexFirst at 0, so the span
                        // starts on Monday.
                        if (debutJournee == new DateTime(1900, 2, 1)) indexFirst = 0;
                        if (debutJournee == new DateTime(1900, 2, 2)) indexFirst = 1;
                        if (debutJournee == new DateTime(1900, 2, 3)) indexFirst = 2;
                        if (debutJournee == new DateTime(1900, 2, 4)) indexFirst = 3;
                        if (debutJournee == new DateTime(1900, 2, 5)) indexFirst = 4;
                        if (debutJournee == new DateTime(1900, 2, 6)) indexFirst = 5;
                        if (debutJournee == new DateTime(1900, 2, 7)) indexFirst = 6;
                        for (int i = 0; i < dayNumber; i++)
                        {
                            // Example: indexFirst 6 (Sunday) and i = 3 give (6 + 3) % 7 = 2, which
                            // is the template date 1900-02-03.
                            int iFirst = (indexFirst + i) % 7;
                            DateTime debutJournedefHebdo = new DateTime(1900, 2, iFirst + 1);
                            // -2 limits the search to the template date itself, plus the SType 1
                            // fallback in trouveScheduleCE.
                            Schedule sch0 = trouveScheduleCE(ref myConnection, debutJournedefHebdo, -2, levelID);
                            if (sch0 != null)
                            {
                                int dejatrouveU = 0;
                                if (mySchedule.Count > 0)
                                {
                                    int j;
                                    for (j = 0; j < mySchedule.Count; j++)
                                    {
                                        if (mySchedule[j] != null)
                                        {
                                            if (sch0.CompteurS == mySchedule[j].CompteurS)
                                            {
                                                sch0.STypeTrouve = 4;
                                                sch0.TrouveCompteurS = j;
                                                dejatrouveU = 1;
                                                break;
                                            }
                                        }
                                    }
                                }
                                if (dejatrouveU == 0)
                                    readAllSElementOfScheduleCE(ref myConnection, sch0);
                                mySchedule.Add(sch0);
                            }
                            else
                                mySchedule.Add(null);

                        }

                    }
                }
            }
            catch (Exception ex)
            {
                this.error = ex.Message;
                TELREVEX.AjouteDebug("dans ChercheSemaine Error:" + error);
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
                int duration = (Environment.TickCount & System.Int32.MaxValue) - secsCurrent;
                TELREVEX.AjouteDebug("chercheSemaine: duration of SQL: " + duration.ToString() + "ms");
            }
            return mySchedule;
        }
        // should move only one schedule to be sure it will be the first displayed
        public void modifieScheduleDemoCE(int id)
        {
            // Moves schedule id onto the 1900-02-0N template date that stands for today's weekday,
            // the dates mode 2 of chercheSemaineCE reads. Unlike the option methods, it does not
            // clear error first.
            SqlCeConnection myConnection = null;
            int secsCurrent = Environment.TickCount & System.Int32.MaxValue;

            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    DateTime curDate = DateTime.Now;

                    // Monday through Saturday already map to 1..6, so only Sunday needs changing.
                    int curDayNumber = (int)curDate.DayOfWeek;

                    // Sunday must be 7  in example, Sunday=0;
                    if (curDayNumber == 0)
                        curDayNumber = 7;

                    // Example: a Thursday gives 4 and the date 1900-02-04. Sunday gives 7 and the
                    // date 1900-02-07.
                    curDate = new DateTime(1900, 2, curDayNumber);
                    string sdate = curDate.ToString("yyyy-MM-dd");
                    string buffer = "UPDATE Schedules SET";
                    buffer += " Schedules.[SDay]='" + sdate + "'";
                    buffer += " WHERE ((Schedules.CompteurS)=" + id + ");";
                    SqlCeCommand myQuery = new SqlCeCommand(buffer);
                    myQuery.Connection = myConnection;
                    myQuery.ExecuteNonQuery();
                    myQuery.Dispose();
                }
            }
            catch (Exception ex)
            {
                this.error = ex.Message;
                TELREVEX.AjouteDebug("modifieScheduleDemo:" + error);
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
                int duration = (Environment.TickCount & System.Int32.MaxValue) - secsCurrent;
                TELREVEX.AjouteDebug("modifieScheduleDemo: duration of SQL: " + duration.ToString() + "ms");
            }
            return;
        }

        // return the ID of schedule for date1
         public int trouveSiScheduleExisteCE(DateTime date1, int levelID, bool mustDelete)
         {
             SqlCeConnection myConnection = null;
                 // 0 means no schedule was found or the lookup failed. The error field is not
                 // cleared first.
                 int id = 0;
             try
             {
                 myConnection = new SqlCeConnection(myConnectionStringRead);
                 if (myConnection != null)
                 {
                     myConnection.Open();
                     SqlCeDataReader myReader2 =
                        new SqlCeCommand(
                    @"SELECT TOP 1 Schedules.* FROM Schedules WHERE (((Schedules.SDay)='" + date1.ToString("yyyy-MM-dd") + "') AND ((Schedules.SLevel)=" + levelID.ToString() + ") );", myConnection).ExecuteReader();

                     if (myReader2.Read())
                     {
                         Schedule sch = null;
                         sch = readScheduleCE(myReader2);
                         if (sch != null)
                             id = sch.CompteurS;
                     }
                     myReader2.Close();
                     myReader2.Dispose();
                     // The row is deleted only after the lookup reader is closed, and on a
                     // connection opened with myConnectionString, the string the write methods
                     // use. The returned id is then that of the deleted schedule.
                     if (mustDelete && id != 0)
                     {
                         if (myConnection.State == System.Data.ConnectionState.Open)
                         {
                             myConnection.Close();
                         }
                         myConnection.Dispose();
                         // The first connection is already disposed. From here the finally block
                         // closes only this second one.
                         myConnection = new SqlCeConnection(myConnectionString);
                         if (myConnection != null)
                         {
                             myConnection.Open();
                             detruitScheduleCE(ref myConnection, id);
                         }

                     }
                 }
             }
             catch (Exception ex)
             {
                 this.error = ex.Message;
                 TELREVEX.AjouteDebug("trouveSiScheduleExisteCE error=" + error.ToString());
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
             return id;
         }



         /// <summary>
         /// Finds the schedule for one day in three steps. First it tries a row dated exactly
         /// curDate, following SDefaultSchedule to another row when set. Next, unless numeroJour is
         /// -2, it tries the latest row of SType 2 + numeroJour dated on or before curDate. Last,
         /// it tries the latest SType 1 row dated on or before curDate. The caller owns the
         /// connection, which this method neither opens nor closes. Returns null when every step
         /// fails.
         /// </summary>
         public Schedule trouveScheduleCE(ref SqlCeConnection myConnection, DateTime curDate, int numeroJour, int levelID)
         {
             Schedule sch0 = null;
             try
             {
                 string sdate = curDate.ToString("yyyy-MM-dd");

                 if (sch0 == null)
                 {
                    
                    // SDay is compared as yyyy-MM-dd text, together with SLevel. TOP 1 keeps a
                    // single row when several share the date.
                    SqlCeDataReader myReader2 =
                        new SqlCeCommand(
                    @"SELECT TOP 1 Schedules.* FROM Schedules WHERE (((Schedules.SDay)='" + sdate + "') AND ((Schedules.SLevel)=" + levelID.ToString() + ") ) ORDER BY Schedules.SDay DESC;", myConnection).ExecuteReader();

                     if (myReader2.Read())
                     {
                         sch0 = readScheduleCE(myReader2);
                     }
                         myReader2.Close();
                         myReader2.Dispose();
                         if (sch0 != null)
                         {
                             // A nonzero SDefaultSchedule makes the dated row point at another
                             // schedule. That target is returned, marked type 1, with
                             // TrouveCompteurS holding the id of the dated row.
                             if (sch0.SDefaultSchedule != 0)
                             {
                                 int old = sch0.CompteurS;
                                
                                 myReader2 =
                                        new SqlCeCommand(
                                    @"SELECT Schedules.* FROM Schedules WHERE (((Schedules.CompteurS)=" + sch0.SDefaultSchedule + "));", myConnection).ExecuteReader();

                                  if (myReader2.Read())
                                {
                                    sch0 = readScheduleCE(myReader2);
                                    sch0.STypeTrouve = 1;
                                    sch0.TrouveCompteurS = old;
                                }
                                else
                                {
                                    // A dangling reference sets error and clears sch0, so the
                                    // search goes on to the weekday-type and SType 1 steps.
                                    error = "DB ERROR (trouveScheduleCourant): cannot find schedule id:" + sch0.SDefaultSchedule.ToString();
                                    sch0 = null;
                                }
                                 myReader2.Close();
                                 myReader2.Dispose();
                             }
                         }
                 }

                if (sch0 == null && numeroJour != -2)
                 {
                     // Example: numeroJour 0 (Monday) gives SType 2, and numeroJour 6 (Sunday)
                     // gives SType 8.
                     int saType = 2 + numeroJour;
                    
                     SqlCeDataReader myReader2 =
                        new SqlCeCommand(
                    @"SELECT TOP 1 Schedules.* FROM Schedules WHERE (((Schedules.SDay)<='" + sdate + "') AND ((Schedules.SType)=" + saType + ")  AND ((Schedules.SLevel)=" + levelID.ToString() + "))ORDER BY Schedules.SDay DESC;", myConnection).ExecuteReader();


                    if (myReader2.Read())
                     {
                         sch0 = readScheduleCE(myReader2);
                         if (sch0 != null)
                         {
                             sch0.STypeTrouve = 2;
                             DateTime d0 = new DateTime(1901, 1, 1);
                             // 1901-01-01 in SDValid means no end date. Any other SDValid before
                             // curDate drops the row. Only the most recent row is checked, so an
                             // expired row is not replaced by an older one.
                             if (sch0.SDValid != d0)
                             {
                                 if (sch0.SDValid < curDate)
                                 {
                                     sch0 = null;
                                 }
                             }
                         }
                     }
                     myReader2.Close();
                     myReader2.Dispose();
                 }
                 // This step runs whenever the earlier steps gave nothing, even when numeroJour is
                 // -2. It uses the same SDValid expiry test and marks a hit as type 3.
                 if (sch0 == null)
                 {
                    
                     SqlCeDataReader myReader2 =
                        new SqlCeCommand(
                    @"SELECT TOP 1 Schedules.* FROM Schedules WHERE (((Schedules.SDay)<='" + sdate + "') AND ((Schedules.SType)=1)  AND ((Schedules.SLevel)=" + levelID.ToString() + "))ORDER BY Schedules.SDay DESC;", myConnection).ExecuteReader();

                     if (myReader2.Read())
                     {
                         sch0 = readScheduleCE(myReader2);
                         if (sch0 != null)
                         {
                             sch0.STypeTrouve = 3;
                             DateTime d0 = new DateTime(1901, 1, 1);
                             if (sch0.SDValid != d0)
                             {
                                 if (sch0.SDValid < curDate)
                                 {
                                     sch0 = null;
                                 }
                             }
                         }
                     }
                     myReader2.Close();
                     myReader2.Dispose();
                 }

             }
             catch (Exception ex)
             {
                 this.error = ex.Message;
                 TELREVEX.AjouteDebug("trouveScheduleCE error=" + error.ToString());
             }
             return sch0;
         }

        /// <summary>
        /// Sets the encoded column of one MediaItems row to level. A failure is only logged: the
        /// error field is not set, and no duration is traced.
        /// </summary>
        public void updateMediaItemsEncodedCE(int compteur, int level)
        {
            // level=-1 -> not readable
            // level=-2 ->encoding
            // level>=0 -> encoded and code char(level)
            SqlCeConnection myConnection = null;
            int secsCurrent = Environment.TickCount & System.Int32.MaxValue;
            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // level is written as quoted text. Example: compteur 12 and level -2 set
                    // encoded to '-2' on the row whose compteur is 12.
                    string buffer = "UPDATE MediaItems SET MediaItems.[encoded]='" + level + "' WHERE ((MediaItems.[compteur])=" + compteur + ");";
                    SqlCeCommand myQuery = new SqlCeCommand(buffer);
                    myQuery.Connection = myConnection;
                    myQuery.ExecuteNonQuery();
                    myQuery.Dispose();
                }
            }
            catch (Exception ex)
            {
                this.TELREVEX.AjouteDebug("updateMediaItemsEncodedCE error: " + ex.Message);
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
    }
}
