/*
 * Runs the SQL Server side of search, encode-job queueing, change-journal locking and server
 * lookup for BraraLinLocalDatabase. Each method opens its own SqlConnection, runs one or a few
 * commands and closes the connection in a finally block. Methods that write use
 * myConnectionString, and the pure readers use myConnectionStringRead except findServeur1SQL. No
 * method rethrows: exceptions go to TELREVEX.AjouteDebug and, for some methods, to the error
 * field, and value-returning methods hand back whatever they had built. The JournalModif methods
 * share one row life cycle: signaleChangementPourMediaItemSQL inserts an open row with done 0 and
 * returns its identity, finChangementPourMediaItemSQL updates the row whose compteur equals the
 * counter it gets, and the verify and search methods read rows written by other machines.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.Collections.Generic;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        /// <summary>
        /// Runs each non-empty query in myQueryL in order and combines the ids from their first
        /// columns into one set. A query with andOr 0 intersects the set, and any other andOr
        /// unions into it. Queries with a nonzero sort also capture column 1 per id into slot i of
        /// that id's columns array. The entries come back in the set's order. Null means that no id
        /// survived or that the method failed before building the list. Example: ids {1,2,3}, then
        /// AND {2,3,4}, then OR {5} give {2,3,5}.
        /// </summary>
        public List<RechercheElementRes> DoSearchSQL(List<RechercheElementInfoT> myQueryL)
        {
            int i;

            // Running combined id set. Null means no query has contributed ids yet, so the next
            // non-empty result seeds it instead of intersecting or uniting.
            List<int> resT = null;
            // Sort values per id, gathered from every sorting query whether or not the id ends up
            // in the final set. Keying by id lets later queries add their column to the same
            // entry.
            Dictionary<int, RechercheElementRes> Ldic= new Dictionary<int, RechercheElementRes>();

            // Stays null unless the combined set ends up non-empty.
            List<RechercheElementRes> res = null;

            SqlConnection myConnection = null;
            // Masking the sign bit keeps the start tick non-negative even after TickCount turns
            // negative, e.g. -5 & Int32.MaxValue is 2147483643. The same mask is applied at the
            // end, so both readings share one range.
            int debug_t0 = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    // One connection serves every query in the list and also the completer pass
                    // after the loop.
                    myConnection.Open();
                    for (i = 0; i < myQueryL.Count; i++)
                    {
                        // An empty query string does not filter. Such entries are used only after
                        // the loop, when sort and type are set, for the DoSearchCompleterSQL pass.
                        if (myQueryL[i].myQuery != "")
                        {
                            // The text is executed as given. Its first column must be an int id,
                            // and a sorting query must put its value in column 1 with the SQL type
                            // that matches its type code.
                            SqlCommand myCommand = new SqlCommand(myQueryL[i].myQuery);
                            myCommand.Connection = myConnection;
                            SqlDataReader MyReader = myCommand.ExecuteReader();
                            // Ids from this query alone, in reader order. A repeated id is added
                            // again, and rows with a null id are dropped.
                            List<int> resT1 = new List<int>();
                            while (MyReader.Read())
                            {
                                bool doit = false;
                                int myint = 0;
                                if (!MyReader.IsDBNull(0))
                                {
                                    // GetInt32 requires column 0 to be a SQL int. Any other type
                                    // throws and ends the whole search through the catch below
                                    // while res is still null.
                                    myint = MyReader.GetInt32(0);
                                    resT1.Add(myint);
                                    doit = true;
                                }
                                // Only rows that produced an id and belong to a sorting query
                                // record a column value.
                                if (doit && myQueryL[i].sort != 0)
                                {

                                    int type = myQueryL[i].type;
                                    RechercheElementResColumn recCol = new RechercheElementResColumn();
                                    recCol.id = myint;
                                    // Type 1 reads column 1 as Int32, types 2 and 6 as string, and
                                    // type 3 as DateTime. Any other type leaves only the id in the
                                    // column, and a null column 1 leaves the matching field at its
                                    // default.
                                    switch (type)
                                    {
                                        case 1:
                                            if (!MyReader.IsDBNull(1)){
                                            recCol.valNum = MyReader.GetInt32(1);
                                            }
                                            break;
                                        case 2:
                                        case 6:
                                            if (!MyReader.IsDBNull(1)){
                                                recCol.valString = MyReader.GetString(1);
                                            }
                                            break;
                                        case 3:
                                            if (!MyReader.IsDBNull(1)){
                                                recCol.valDate = MyReader.GetDateTime(1);
                                            }
                                            break;
                                    }
                                    // If a sorting query returns the same id twice, the later row
                                    // overwrites slot i. Slots belonging to other queries are left
                                    // untouched.
                                    if (Ldic.ContainsKey(myint))
                                    {

                                        Ldic[myint].columns[i] = recCol;
                                    }
                                    else
                                    {
                                        RechercheElementRes recNew = new RechercheElementRes();
                                        // One slot per query keeps slot i lined up with
                                        // myQueryL[i]. Slots for queries that did not return this
                                        // id stay null.
                                        recNew.columns = new RechercheElementResColumn[myQueryL.Count];
                                        recNew.id = myint;
                                        recNew.columns[i] = recCol;
                                        Ldic.Add(myint, recNew);
                                    }

                                }
                            }
                            // The reader is closed before the next query because a SqlConnection
                            // without MARS allows only one open reader at a time.
                            MyReader.Close();
                            MyReader.Dispose();
                            // andOr 0 is the intersecting case, and any other value takes the
                            // uniting branch below.
                            if (myQueryL[i].andOr == 0)
                            {
                                // An AND query with no ids empties the whole result: resT is reset
                                // to null and the loop stops. The method then returns null even if
                                // earlier OR queries had found ids.
                                if (resT1.Count == 0)
                                {
                                    resT = null;
                                    break;
                                }
                                else if (resT == null)
                                {
                                    // The first contributing query seeds the set with its ids in
                                    // reader order, duplicates included.
                                    resT = new List<int>();
                                    resT.AddRange(resT1);
                                }
                                else
                                {

                                    // Intersection keeps resT's order and drops every id absent
                                    // from this query's ids. Each check scans resT1, so the cost
                                    // grows with the product of the two list sizes.
                                    resT.RemoveAll(delegate (int elem)
                                    {
                                        return !resT1.Contains(elem);
                                    });
                                }
                            }
                            else
                            {

                                // An OR query with no ids leaves the set unchanged.
                                if (resT1.Count != 0){
                                    if (resT == null)
                                    {
                                        resT = new List<int>();
                                        resT.AddRange(resT1);
                                    }
                                    else
                                    {
                                        // Union appends only ids not yet in resT, after the
                                        // existing ones, so earlier order is kept. FindAll
                                        // finishes before anything is added, so an id repeated
                                        // within resT1 and absent from resT is appended once per
                                        // occurrence.
                                        List<int> added = resT1.FindAll(delegate (int elem)
                                        {
                                            return !resT.Contains(elem);
                                        });
                                        foreach (int add in added)
                                        {
                                            resT.Add(add);
                                        }
                                    }
                                }
                            }
                        }

                    }
                    // From here on res is non-null, so an exception in the completer pass below
                    // still returns the list, with some entries possibly already replaced.
                    if (resT != null && resT.Count>0)
                    { 
                        res = new List<RechercheElementRes>();
                        // Walks resT in order, so the result order is the order in which ids
                        // entered the set.
                        for (i = 0; i < resT.Count; i++)
                        {
                            // Entries are built from resT, so ids seen only in sorting queries and
                            // later filtered out are dropped from the result.
                            if (Ldic.ContainsKey(resT[i]))
                            {
                                res.Add(Ldic[resT[i]]);
                            }
                            else
                            {
                                // Ids that no sorting query captured still get an entry, holding
                                // only the id, with one empty column slot per query.
                                RechercheElementRes recTemp = new RechercheElementRes();
                                recTemp.columns = new RechercheElementResColumn[myQueryL.Count];
                                recTemp.id = resT[i];
                                res.Add(recTemp);
                            }
                        }
                        // Second pass: each entry with empty query text but nonzero sort and type
                        // is passed, with its index i, to DoSearchCompleterSQL for every result
                        // entry. The connection variable goes by ref, and each returned entry
                        // replaces the old one in res.
                        for (i = 0; i < myQueryL.Count; i++)
                        {
                            if (myQueryL[i].myQuery == "" && myQueryL[i].sort != 0 && myQueryL[i].type != 0)
                            {
                                for (int j = 0; j < res.Count; j++)
                                {
                                    res[j] = DoSearchCompleterSQL(ref myConnection, res[j], myQueryL[i], i);
                                }
                            }
                        }
                    }
                }

            }
            catch (System.Exception e)
            {
                // The message is kept in the error field and reported. The caller sees only a null
                // or partial result.
                error = e.Message;
                TELREVEX.AjouteDebug("DoSearchCE: error:" + error);
            }
            finally
            {
                // The state check skips Close when Open itself failed; Dispose runs either way.
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open){
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }
            // Elapsed milliseconds are taken from the two masked readings and traced only when
            // TELREVEX.traceDuration is set.
            if(TELREVEX.traceDuration){
                int debug_t = (Environment.TickCount & Int32.MaxValue) - debug_t0;
                TELREVEX.AjouteDebug("DoSearch: duration of SQL:" + debug_t + "ms");
            }
            return res;
        }

        /// <summary>
        /// Runs one query and returns the non-null Int32 values of its first column in reader
        /// order, duplicates kept. Null or empty text returns null without opening a connection. A
        /// query with no non-null ids also returns null rather than an empty list, so callers must
        /// treat null as no match.
        /// </summary>
        public List<int> DoSearchQuerySQL(string myQuery)
        {
            List<int> res = null;


            if (myQuery == null || myQuery == "")
            {
                return null;
            }
            SqlConnection myConnection = null;
            int debug_t0 = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    SqlCommand myCommand = new SqlCommand(myQuery);
                    myCommand.Connection = myConnection;
                    SqlDataReader MyReader = myCommand.ExecuteReader();
                    while (MyReader.Read())
                    {
                        int myint = 0;
                        if (!MyReader.IsDBNull(0))
                        {
                            myint = MyReader.GetInt32(0);
                            if (res == null)
                            {
                                res = new List<int>();
                            }
                            res.Add(myint);
                        }
                    }
                    MyReader.Close();
                    MyReader.Dispose();
                }

            }
            catch (System.Exception e)
            {
                // If a failure comes midway, the ids read before it are still returned.
                error = e.Message;
                TELREVEX.AjouteDebug(error);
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
            if(TELREVEX.traceDuration){
                int debug_t = (Environment.TickCount & Int32.MaxValue) - debug_t0;
                TELREVEX.AjouteDebug("DoSearch: duration of SQL:" + debug_t + "ms");
            }
            return res;
        }


        /// <summary>
        /// Queues a job row with typeJob 1 and doneJob 0 for numID, unless such a pending row
        /// already exists, so calling it again while that row is pending adds nothing. Besides
        /// those keys it stores mustVLC in v2, dirPictures in v3, the current time in creationDate,
        /// filename in s1 and serverFileName in s2.
        /// </summary>
        public void createNewJobSQL(int numID, string filename, int mustVLC, string serverFileName, int dirPictures)
        {
            SqlConnection myConnection = null;
            int debug_t0 = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    String myQuery = "";
                    bool doit = true;
                    // The lookup uses the same typeJob and doneJob values that the insert below
                    // writes. Only a still pending job of this kind blocks a new one; a row whose
                    // doneJob is not 0 does not.
                    myQuery = "SELECT jobs.[numID] FROM jobs WHERE ( ((jobs.[typeJob])=1) AND ((jobs.[doneJob])=0) AND ((jobs.[numID])=" + numID + ") );";
                    TELREVEX.AjouteDebug("createNewJob myQuery: " + myQuery);
                    SqlCommand myCommand = new SqlCommand(myQuery);
                    myCommand.Connection = myConnection;
                    SqlDataReader MyReader = myCommand.ExecuteReader();
                    // One row is enough to skip the insert.
                    if (MyReader.Read())
                    {
                        TELREVEX.AjouteDebug("createNewJob: Job is allready there for this ID!");
                        doit = false;
                    }
                    MyReader.Close();
                    MyReader.Dispose();
                    TELREVEX.AjouteDebug("createNewJob doit: " + doit);
                    if (doit)
                    {
                        // The integers are written as quoted literals that SQL Server converts to
                        // the column types. The date and both strings go through parameters.
                        myQuery = "INSERT INTO jobs([typeJob],[doneJob],[numID],[v2],[v3],[creationDate],[s1],[s2]) VALUES (";
                        myQuery = myQuery + "'1',";
                        myQuery = myQuery + "'0',";
                        myQuery = myQuery + "'" + numID + "',";
                        myQuery = myQuery + "'" + mustVLC + "',";
                        myQuery = myQuery + "'" + dirPictures + "',";
                        myQuery += "@maDate,";
                        myQuery += "@s1,";
                        myQuery += "@s2);";
                        TELREVEX.AjouteDebug(myQuery);
                        myCommand = new SqlCommand(myQuery);
                        myCommand.Parameters.Add("@maDate", SqlDbType.DateTime).Value = DateTime.Now;
                        myCommand.Parameters.Add("@s1", SqlDbType.NVarChar, 255).Value = filename;
                        // A null or empty serverFileName is stored as an empty string, so this
                        // insert never writes NULL into s2.
                        if (serverFileName == null || serverFileName == "")
                        {
                            myCommand.Parameters.Add("@s2", SqlDbType.NVarChar, 255).Value = "";
                        }
                        else
                        {
                            myCommand.Parameters.Add("@s2", SqlDbType.NVarChar, 255).Value = serverFileName;
                        }
                        myCommand.Connection = myConnection;
                        // ExecuteNonQuery writes the row on the open connection; no identity is
                        // read back.
                        myCommand.ExecuteNonQuery();
                        myCommand.Dispose();
                    }
                }

            }
            catch (System.Exception e)
            {
                // Failures are only reported, so the caller cannot tell whether the job was
                // written.
                TELREVEX.AjouteDebug("createNewJob error:" + e.Message);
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
            if(TELREVEX.traceDuration){
                int debug_t = (Environment.TickCount & Int32.MaxValue) - debug_t0;
                TELREVEX.AjouteDebug("createNewJob: duration of SQL: " + debug_t + "ms");
            }
        }

        /// <summary>
        /// Reads every row of the jobs table, finished or not, into encodeJob objects by column
        /// position. Returns null when the table is empty or the query fails before the first row.
        /// A failure midway returns the rows read so far.
        /// </summary>
        public List<encodeJob> chercheEncodeJobsSQL()
        {
            List<encodeJob> jobs = null;

            SqlConnection myConnection = null;
            int debug_t0 = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // SELECT * combined with the ordinals below ties the code to the table's
                    // column order: 0 _compteur, 1 typeJob, 2 doneJob, 3 error text, 4 numID, 5
                    // and 6 the two dates, 7 to 14 s1 to s8, 15 to 22 v1 to v8, and 23 user.
                    // Adding or reordering columns shifts every read.
                    String myQuery = "SELECT * FROM jobs;";
                    SqlCommand myCommand = new SqlCommand(myQuery);
                    myCommand.Connection = myConnection;
                    SqlDataReader MyReader = myCommand.ExecuteReader();
                    // The list is created on the first row, so an empty table returns null rather
                    // than an empty list.
                    while (MyReader.Read())
                    {
                        if (jobs == null)
                        {
                            jobs = new List<encodeJob>();
                        }
                        encodeJob job = new encodeJob();
                        // Each column is read only when it is not null, so a null leaves that
                        // field at whatever value a new encodeJob holds.
                        if (!MyReader.IsDBNull(0))
                        {
                            job._compteur = MyReader.GetInt32(0);
                        }
                        if (!MyReader.IsDBNull(1))
                        {
                            job._typeJob = MyReader.GetInt32(1);
                        }
                        if (!MyReader.IsDBNull(2))
                        {
                            job._doneJob = MyReader.GetInt32(2);
                        }
                        if (!MyReader.IsDBNull(3))
                        {
                            job._errorJob = MyReader.GetString(3);
                        }
                        if (!MyReader.IsDBNull(4))
                        {
                            job._numID = MyReader.GetInt32(4);
                        }
                        if (!MyReader.IsDBNull(5))
                        {
                            job.creationDate = MyReader.GetDateTime(5);
                        }
                        if (!MyReader.IsDBNull(6))
                        {
                            job.effectiveDate = MyReader.GetDateTime(6);
                        }
                        if (!MyReader.IsDBNull(7))
                        {
                            job.s1 = MyReader.GetString(7);
                        }
                        if (!MyReader.IsDBNull(8))
                        {
                            job.s2 = MyReader.GetString(8);
                        }
                        if (!MyReader.IsDBNull(9))
                        {
                            job.s3 = MyReader.GetString(9);
                        }
                        if (!MyReader.IsDBNull(10))
                        {
                            job.s4 = MyReader.GetString(10);
                        }
                        if (!MyReader.IsDBNull(11))
                        {
                            job.s5 = MyReader.GetString(11);
                        }
                        if (!MyReader.IsDBNull(12))
                        {
                            job.s6 = MyReader.GetString(12);
                        }
                        if (!MyReader.IsDBNull(13))
                        {
                            job.s7 = MyReader.GetString(13);
                        }
                        if (!MyReader.IsDBNull(14))
                        {
                            job.s8 = MyReader.GetString(14);
                        }
                        if (!MyReader.IsDBNull(15))
                        {
                            job.v1 = MyReader.GetInt32(15);
                        }
                        if (!MyReader.IsDBNull(16))
                        {
                            job.v2 = MyReader.GetInt32(16);
                        }
                        if (!MyReader.IsDBNull(17))
                        {
                            job.v3 = MyReader.GetInt32(17);
                        }
                        if (!MyReader.IsDBNull(18))
                        {
                            job.v4 = MyReader.GetInt32(18);
                        }
                        if (!MyReader.IsDBNull(19))
                        {
                            job.v5 = MyReader.GetInt32(19);
                        }
                        if (!MyReader.IsDBNull(20))
                        {
                            job.v6 = MyReader.GetInt32(20);
                        }
                        if (!MyReader.IsDBNull(21))
                        {
                            job.v7 = MyReader.GetInt32(21);
                        }
                        if (!MyReader.IsDBNull(22))
                        {
                            job.v8 = MyReader.GetInt32(22);
                        }
                        if (!MyReader.IsDBNull(23))
                        {
                            job._user = MyReader.GetString(23);
                        }
                        jobs.Add(job);
                    }
                    MyReader.Close();
                    MyReader.Dispose();
                }

            }
            catch (System.Exception e)
            {
                TELREVEX.AjouteDebug("chercheEncodeJobs error: " + e.Message);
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
            if(TELREVEX.traceDuration){
                int debug_t = (Environment.TickCount & Int32.MaxValue) - debug_t0;
                TELREVEX.AjouteDebug("chercheEncodeJobs: duration of SQL: " + debug_t + "ms");
            }
            return jobs;
        }

        public int signaleChangementPourMediaItemSQL(int IDMachine, int numID, int type, string user)
        {
            int modSecID = 0;
            SqlConnection myConnection = null;
            int debug_t0 = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    String myQuery = "INSERT INTO JournalModif([IDMachine],[type],[numID],[lockDate],[done],[user]) VALUES (";
                    myQuery = myQuery + "'" + IDMachine + "',";
                    myQuery = myQuery + "'" + type + "',";
                    myQuery = myQuery + "'" + numID + "',";
                    myQuery = myQuery + "@maDate,";
                    myQuery = myQuery + "'0',";
                    myQuery = myQuery + "@user);";
                    SqlCommand myCommand = new SqlCommand(myQuery);
                    myCommand.Parameters.Add("@maDate", SqlDbType.DateTime).Value = DateTime.Now;
                    // A null user is stored as an empty string. The failure trace below prints the
                    // arguments only when user is not null.
                    if (user == null) {
                            myCommand.Parameters.Add("@user", SqlDbType.NVarChar, 255).Value = "";
                    } else{
                        myCommand.Parameters.Add("@user", SqlDbType.NVarChar, 255).Value = user;
                    }
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    // @@Identity is scoped to the session, so it must run on this same open
                    // connection right after the insert. Reusing the command keeps its connection,
                    // and the SELECT ignores the leftover parameters.
                    string myQuery1 = "Select @@Identity";
                    myCommand.CommandText = myQuery1;
                    // Convert.ToInt32 turns the numeric value that @@Identity returns into an int.
                    // A DBNull result would throw and leave 0.
                    modSecID = Convert.ToInt32(myCommand.ExecuteScalar());
                    myCommand.Dispose();
                }

            }
            catch (System.Exception e)
            {
                TELREVEX.AjouteDebug(fromWho + " signaleChangementPourMediaItem error: " + e.Message);
                if (user != null) {
                    TELREVEX.AjouteDebug("IDMachine=" + IDMachine + " numID=" + numID + " type=" + type + " user=" + user);
                }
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
            if(TELREVEX.traceDuration){
                int debug_t = (Environment.TickCount & Int32.MaxValue) - debug_t0;
                TELREVEX.AjouteDebug("signaleChangementPourMediaItem: duration of SQL: " + debug_t + "ms");
            }
            return modSecID;
        }

        /// <summary>
        /// Deletes every JournalModif row for this numID and type, whatever machine wrote it and
        /// whether it is open or done. Errors are only reported.
        /// </summary>
        public void cleanJournalModifSQL(int numID, int type)
        {
            SqlConnection myConnection = null;
            int debug_t0 = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    String myQuery = "DELETE FROM JournalModif WHERE (((JournalModif.numID)=" + numID + ") AND ((JournalModif.type)=" + type + "));";
                    SqlCommand myCommand = new SqlCommand(myQuery);
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }

            }
            catch (System.Exception e)
            {
                 TELREVEX.AjouteDebug("cleanJournalModif error: " + e.Message);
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
            if(TELREVEX.traceDuration){
                int debug_t = (Environment.TickCount & Int32.MaxValue) - debug_t0;
                TELREVEX.AjouteDebug("cleanJournalModif: duration of SQL: " + debug_t + "ms");
            }
        }

        /// <summary>
        /// Ends a change record. With a nonzero compteurJournalModif, it sets unlockDate to now and
        /// done on the row whose compteur matches. With 0, it inserts a complete row instead, with
        /// lockDate and unlockDate both now. The insert leaves out the user column.
        /// </summary>
        public void finChangementPourMediaItemSQL(int compteurJournalModif, int done, int IDMachine, int numID, int type, string user)
        {
            SqlConnection myConnection = null;
            int debug_t0 = Environment.TickCount & Int32.MaxValue;
            // Declared outside the try so that the catch can report the failing query text.
            string myQuery = "";
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    SqlCommand myCommand;
                    // A 0 counter, which signaleChangementPourMediaItemSQL returns on failure,
                    // selects the insert path.
                    if (compteurJournalModif== 0)
                    {
                        myQuery = "INSERT INTO JournalModif([IDMachine],[type],[numID],[lockDate],[unlockDate],[done]) VALUES (";
                        myQuery = myQuery + "'" + IDMachine + "',";
                        myQuery = myQuery + "'" + type + "',";
                        myQuery = myQuery + "'" + numID + "',";
                        myQuery += "@maDate,";
                        myQuery += "@maDate1,";
                        myQuery = myQuery + "'" + done + "');";
                        myCommand = new SqlCommand(myQuery);
                        // The two DateTime.Now calls are separate, so unlockDate can be a few
                        // ticks later than lockDate.
                        myCommand.Parameters.Add("@maDate", SqlDbType.DateTime).Value = DateTime.Now;
                        myCommand.Parameters.Add("@maDate1", SqlDbType.DateTime).Value = DateTime.Now;
                    }
                    else
                    {
                        // If no row has this compteur, the update changes nothing and raises no
                        // error.
                        myQuery = "UPDATE JournalModif SET";
                        myQuery += " JournalModif.[unlockDate]=@maDate1,JournalModif.[done]='" + done + "'";
                        myQuery = myQuery + " WHERE ((JournalModif.compteur)=" + compteurJournalModif + ");";
                        myCommand = new SqlCommand(myQuery);
                        myCommand.Parameters.Add("@maDate1", SqlDbType.DateTime).Value = DateTime.Now;
                    }
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }

            }
            catch (System.Exception e)
            {
                TELREVEX.AjouteDebug("finChangementPourMediaItem myQuery: " + myQuery);
                TELREVEX.AjouteDebug("finChangementPourMediaItem error: " + e.Message);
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
            if(TELREVEX.traceDuration){
                int debug_t = (Environment.TickCount & Int32.MaxValue) - debug_t0;
                TELREVEX.AjouteDebug("finChangementPourMediaItem: duration of SQL: " + debug_t + "ms");
            }
        }

        /// <summary>
        /// Checks whether another machine holds, or has finished after dt, a change on the same
        /// item. Rows from other IDMachine values with matching type and numID count when they are
        /// still open (done 0), or when they have done 1 and an unlockDate after dt. Returns the
        /// first row's user for an open row, "changed" for a finished one, and an empty string when
        /// none matches or on failure.
        /// </summary>
        public string verifieChangementPourMediaItemSQL(int IDMachine, int numID, int type, DateTime dt)
        {
            string data = "";
            SqlConnection myConnection = null;
            int debug_t0 = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    String myQuery = "SELECT JournalModif.[user],JournalModif.[done] FROM JournalModif WHERE (";
                    myQuery = myQuery + "((JournalModif.[IDMachine])<>" + IDMachine + ") AND ";
                    myQuery = myQuery + "((JournalModif.[type])=" + type + ") AND ";
                    myQuery = myQuery + "((JournalModif.[numID])=" + numID + ") AND ";
                    // The extra parentheses make the OR apply only to the done conditions, so the
                    // machine, type and numID filters hold for both cases.
                    myQuery = myQuery + "((((JournalModif.[done])=0)) OR ";
                    myQuery = myQuery + "(((JournalModif.[unlockDate])>@maDate) AND ((JournalModif.[done])=1) )));";
                    SqlCommand myCommand = new SqlCommand(myQuery);
                    myCommand.Connection = myConnection;
                    myCommand.Parameters.Add("@maDate", SqlDbType.DateTime).Value = dt;

                    SqlDataReader MyReader = myCommand.ExecuteReader();
                    // Only the first row is read, and the query has no ORDER BY, so when several
                    // rows match, which one decides the result is not fixed. An open row with an
                    // empty user also yields an empty string, the same as no match.
                    if (MyReader.Read())
                    {
                        // ToString on a DBNull user gives an empty string.
                        data = MyReader["user"].ToString();
                        string sdone = MyReader["done"].ToString();
                        // myIntParse of the done text decides the case, and a result of 1 replaces
                        // the user name with "changed".
                        if (myIntParse(sdone) == 1)
                        {
                            data = "changed";
                        }
                    }
                    MyReader.Close();
                    MyReader.Dispose();
                }

            }
            catch (System.Exception e)
            {
                TELREVEX.AjouteDebug(fromWho + " verifieChangementPourMediaItemCE error: " + e.Message);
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
            if(TELREVEX.traceDuration){
                int debug_t = (Environment.TickCount & Int32.MaxValue) - debug_t0;
                TELREVEX.AjouteDebug("verifieChangementPourMediaItem: duration of SQL: " + debug_t + "ms");
            }
            return data;
        }

        /// <summary>
        /// Returns true if any JournalModif row from another machine, with type other than 1, has
        /// an unlockDate later than dt. It uses the same filter as chercheChangementsSQL but stops
        /// at the first row. Open rows with a NULL unlockDate never match, since a comparison with
        /// NULL is not true. Unlike the other methods, it records no duration.
        /// </summary>
        public bool chercheChangementsBoolSQL(int IDMachine, DateTime dt)
        {
            bool exist = false;
            SqlConnection myConnection = null;
            try
            {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // Only the existence of a first row is used, so the selected columns and
                    // DISTINCT do not change the result.
                    String myQuery = "SELECT DISTINCT JournalModif.[type],JournalModif.[numID] FROM JournalModif WHERE (";
                    myQuery = myQuery + "((JournalModif.[IDMachine])<>" + IDMachine + ") AND ";
                    myQuery = myQuery + "((JournalModif.[type])<>1) AND ";
                    myQuery = myQuery + "(JournalModif.[unlockDate])>@maDate);";
                    SqlCommand myCommand = new SqlCommand(myQuery);
                    myCommand.Connection = myConnection;

                    myCommand.Parameters.Add("@maDate", SqlDbType.DateTime).Value = dt;
                    SqlDataReader MyReader = myCommand.ExecuteReader();
                    if (MyReader.Read())
                    {
                        exist = true;
                    }
                    MyReader.Close();
                    MyReader.Dispose();
                }

            }
            catch (System.Exception e)
            {
                TELREVEX.AjouteDebug(fromWho + " chercheChangementsBoolSQL error: " + e.Message);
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
            return exist;
        }

        /// <summary>
        /// Lists the type, numID and IDMachine of JournalModif rows that other machines wrote, with
        /// type not 1 and an unlockDate after dt. DISTINCT works on all three columns, so one item
        /// finished by two machines appears twice, while repeated rows from one machine collapse
        /// into one entry. Returns null when nothing matches or the query fails before the first
        /// row.
        /// </summary>
        public List<changementsBase> chercheChangementsSQL(int IDMachine, DateTime dt)
        {
            List<changementsBase> changements = null;
            SqlConnection myConnection = null;
            int debug_t0 = Environment.TickCount & Int32.MaxValue;
            try
            {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    String myQuery = "SELECT DISTINCT JournalModif.[type],JournalModif.[numID],JournalModif.[IDMachine] FROM JournalModif WHERE (";
                    myQuery = myQuery + "((JournalModif.[IDMachine])<>" + IDMachine + ") AND ";
                    myQuery = myQuery + "((JournalModif.[type])<>1) AND ";
                    myQuery = myQuery + "(JournalModif.[unlockDate])>@maDate);";
                    SqlCommand myCommand = new SqlCommand(myQuery);
                    myCommand.Parameters.Add("@maDate", SqlDbType.DateTime).Value = dt;
                    myCommand.Connection = myConnection;
                    SqlDataReader MyReader = myCommand.ExecuteReader();
                    while (MyReader.Read())
                    {
                        changementsBase change;
                        if (changements == null)
                        {
                            changements = new List<changementsBase>();
                        }
                        change = new changementsBase();
                        // Values are read by column name as text and converted with myIntParse
                        // into the changementsBase fields.
                        string stype = MyReader["type"].ToString();
                        string st = MyReader["numID"].ToString();
                        string sIDMachine = MyReader["IDMachine"].ToString();
                        change.type = myIntParse(stype);
                        change.id = myIntParse(st);
                        change.IDMachine = myIntParse(sIDMachine);
                        changements.Add(change);
                    }
                    MyReader.Close();
                }

            }
            catch (System.Exception e)
            {
                TELREVEX.AjouteDebug(fromWho + " chercheChangementsCE error: " + e.Message);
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
            if(TELREVEX.traceDuration){
                int debug_t = (Environment.TickCount & Int32.MaxValue) - debug_t0;
                TELREVEX.AjouteDebug("verifieChangementPourMediaItem: duration of SQL: " + debug_t + "ms");
            }
            return changements;
        }

        /// <summary>
        /// Looks up a Serveurs row by company and key. On a match it stamps the row's Last
        /// Connexion with now and its URL with myDatas, and returns its compteur. The Name filter
        /// runs in SQL, and then Company and key1 are compared in code: first Company joined to url
        /// with an underscore, and only if that finds nothing, Company alone. dts is returned
        /// empty, problem gets the Problem column when it parses, and message collects a trace of
        /// each step.
        /// </summary>
        public int findServeurSQL(string key, string company, string myDatas, string url, ref string dts, ref int problem, ref string message)
        {
            int ID = 0;
            dts = "";
            SqlConnection myConnection = null;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string sKey = "";
                    string skey_1 = "";
                    string soption = "";
                    bool doit = false;
                    String myQuery = "SELECT * FROM Serveurs WHERE ((Serveurs.Name)=@company);";
                    // Only an empty url skips this pass; a null url enters it and is joined as an
                    // empty string.
                    if (url != "")
                    {
                        SqlCommand myCommand = new SqlCommand(myQuery);
                        myCommand.Connection = myConnection;
                        myCommand.Parameters.AddWithValue("@company", company ?? "");
                        SqlDataReader MyReader = myCommand.ExecuteReader();
                        while (MyReader.Read())
                        {
                            skey_1 = MyReader["Company"].ToString();
                            // Example: Company "abc" and url "x" make "abc_x", which must equal
                            // the company argument for the row to qualify.
                            skey_1 = skey_1 + "_" + url;
                            string sID = MyReader["compteur"].ToString();
                            if (company == skey_1)
                            {
                                sKey = MyReader["key1"].ToString();
                                message += "company Trouvée! company_url=" + company + "\r\n";

                                // A key match sets doit and ends the scan. A row with the right
                                // company but another key only adds "not the same key!" to
                                // message, and the scan goes on.
                                if (sKey == key)
                                {
                                    message += "même key!!\r\n";
                                    doit = true;
                                    ID = 0;
                                    try
                                    {
                                        // If myIntParse throws, ID stays 0, so doit is true but
                                        // the update below is skipped.
                                        ID = myIntParse(sID);
                                    }
                                    catch
                                    {
                                    }
                                    soption = MyReader["Problem"].ToString();
                                    try
                                    {
                                        // problem keeps its incoming value when Problem does not
                                        // parse. The loop breaks in either case.
                                        problem = int.Parse(soption);
                                        break;
                                    }
                                    catch (Exception)
                                    {
                                        break;
                                    }
                                }
                                message += "not the same key!\r\n";
                            }
                        }
                        MyReader.Close();
                        MyReader.Dispose();
                    }
                    // Fallback pass with the same query that compares Company to company directly.
                    // It runs when url is empty or when the url pass found no matching key.
                    if (!doit)
                    {
                        SqlCommand myCommand = new SqlCommand(myQuery);
                        myCommand.Connection = myConnection;
                        myCommand.Parameters.AddWithValue("@company", company ?? "");

                        SqlDataReader MyReader = myCommand.ExecuteReader();
                        while (MyReader.Read())
                        {

                            skey_1 = MyReader["Company"].ToString();
                            string sID = MyReader["compteur"].ToString();
                            if (company == skey_1)
                            {
                                sKey = MyReader["key1"].ToString();
                                if (sKey == key)
                                {
                                    message += "même key!!\r\n";
                                    doit = true;
                                    ID = 0;
                                    try
                                    {
                                        ID = myIntParse(sID);
                                    }
                                    catch
                                    {
                                    }
                                    soption = MyReader["Problem"].ToString();
                                    try
                                    {
                                        problem = int.Parse(soption);
                                        break;
                                    }
                                    catch (Exception)
                                    {
                                        break;
                                    }
                                }
                                message += "not the same key!\r\n";
                            }

                        }
                        MyReader.Close();
                        MyReader.Dispose();
                    }

                    // ID is nonzero only after a key match with a parseable compteur, so only then
                    // is the row updated.
                    if (ID != 0)
                    {
                        message += "ID=" + ID + "\r\n";
                        // The URL column receives myDatas, not the url argument used for matching.
                        myQuery = "UPDATE Serveurs SET Serveurs.[Last Connexion]=@maDate,Serveurs.[URL]=@URL";
                        myQuery += " WHERE ((Serveurs.compteur)=" + ID + ");";

                        SqlCommand myCommand = new SqlCommand(myQuery);
                        myCommand.Connection = myConnection;
                        myCommand.Parameters.Add("@maDate", SqlDbType.DateTime).Value = DateTime.Now;
                        // A null or empty myDatas writes an empty URL.
                        if (myDatas == null || myDatas == "")
                        {
                            myCommand.Parameters.Add("@URL", SqlDbType.NVarChar, 255).Value = "";
                        }
                        else
                        {
                            // The parameter size is (length + 1) * 2, e.g. 10 characters give 22.
                            // For NVarChar the size counts characters, so it always covers the
                            // whole string.
                            int sz = myDatas.Length;
                            sz++;
                            myCommand.Parameters.Add("@URL", SqlDbType.NVarChar, sz * 2).Value = myDatas;
                        }
                        myCommand.ExecuteNonQuery();
                        myCommand.Dispose();

                    }
                    else
                    {
                        message += "ID=0!!!\r\n";
                    }
                    // When no key matched, the method returns 0 and notes that in message.
                    if (!doit)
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
            catch (Exception e)
            {
                // The exception text goes to both error and message. ID keeps whatever value it
                // had reached, so a failed update can still return a nonzero ID.
                error = "findAndroid " + e.Message;
                message += " exception: " + e.Message;
            }
            finally
            {
                if (myConnection != null && myConnection.State == ConnectionState.Open)
                {
                    myConnection.Close();
                }
            }
            return ID;
        }

        /// <summary>
        /// Reads the Serveurs row with compteur ID and returns true only when its Last Connexion,
        /// turned into a string, equals dts exactly. dtsBase gets that stored text, or stays empty
        /// when no row is found or the read fails, and name gets Company when the row exists.
        /// DateTime.ToString follows the current culture, so dts must be formatted the same way to
        /// compare equal.
        /// </summary>
        public bool findServeur1SQL(int ID, string dts, ref string dtsBase, ref string name)
        {
            bool doit = false;
            dtsBase = "";
            SqlConnection myConnection = null;
            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    String myQuery = "SELECT * FROM Serveurs WHERE ((Serveurs.compteur)=" + ID + ");";

                    SqlCommand myCommand = new SqlCommand(myQuery);
                    myCommand.Connection = myConnection;
                    SqlDataReader MyReader = myCommand.ExecuteReader();
                    if (MyReader.Read())
                    {
                        // A DBNull Last Connexion gives an empty string, which matches only an
                        // empty dts.
                        dtsBase = MyReader["Last Connexion"].ToString();
                        if (dtsBase == dts)
                        {
                            doit = true;
                        }
                        name = MyReader["Company"].ToString();
                    }
                    else
                    {
                        // A missing row leaves doit false and name unchanged; only the error field
                        // records it.
                        error = ("findServeur1CE error cannot find id=" + ID);
                    }
                    MyReader.Close();
                    MyReader.Dispose();
                }
            }
            catch (Exception e)
            {
                error = "findServeur1CE " + e.Message;
            }
            finally
            {
                if (myConnection != null && myConnection.State == ConnectionState.Open)
                {
                    myConnection.Close();
                }
            }
            return doit;
        }
    }
}
