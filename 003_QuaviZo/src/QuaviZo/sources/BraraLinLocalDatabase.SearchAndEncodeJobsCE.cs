/*
 * Wraps a local SQL Server Compact database for three tasks: running search queries and merging
 * their id results, queuing and listing encode jobs in the jobs table, and recording and polling
 * per-item change locks in the JournalModif table. Each method opens its own SqlCeConnection and
 * closes and disposes it in finally. Queries use the read connection string, and inserts, updates
 * and deletes use the write string. Failures are caught and logged through TELREVEX.AjouteDebug,
 * and the method then returns whatever result it had built, often null, an empty string, 0 or
 * false. The journal methods form a sequence: signaleChangementPourMediaItemCE opens a lock row
 * and returns its counter, finChangementPourMediaItemCE closes that row, and other machines poll
 * with the verifie and cherche methods.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlServerCe;
using System.Data;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        /// <summary>
        /// Runs each query in myQueryL in order, reads ids from column 0 and folds them into
        /// curList. andOr 0 intersects with the ids gathered so far, and any other andOr appends
        /// new ids. For queries with nonzero sort, column 1 is kept as a sort value in the result's
        /// column slot for that query's index. Returns null when no id survives, otherwise one
        /// RechercheElementRes per id in curList order. Example: an AND query giving {4,7,9}, then
        /// an AND giving {7,9,12}, then an OR giving {9,15} yields 7, 9, 15.
        /// </summary>
        public List<RechercheElementRes> DoSearchCE(List<RechercheElementInfoT> myQueryL)
        {
            // Stays null until the first query that contributes ids; null after the loop means
            // there is no match.
            List<Int32> curList = null;

            RechercheElementRes t1;
            // Maps each id to its result object, so sort values from several queries collect on
            // the same object.
            Dictionary<Int32, RechercheElementRes> dictRes = new Dictionary<Int32, RechercheElementRes>();

            List<RechercheElementRes> myList = null;
            SqlCeConnection conn = null;

            // Masking with Int32.MaxValue clears the sign bit, so the tick value used for the
            // duration log is never negative.
            Int32 t1T = (Environment.TickCount & Int32.MaxValue);

            try
            {
                conn = new SqlCeConnection(myConnectionStringRead);
                if (conn != null)
                {
                    conn.Open();

                    SqlCeDataReader rdr;

                    // z is both the query index and the slot in every result's columns array, so
                    // column order follows myQueryL order.
                    for (Int32 z=0; z<myQueryL.Count; z++)
                    {
                        // Queries with empty text run no SQL in this loop. If they ask for
                        // sorting, DoSearchCompleterCE fills their slot after the merge.
                        if (myQueryL[z].myQuery != "")
                        {
                            SqlCeCommand sqlCmd = new SqlCeCommand(myQueryL[z].myQuery);
                            sqlCmd.Connection = conn;
                            rdr = sqlCmd.ExecuteReader();

                            List<Int32> tmpList = new List<int>();
                            while (rdr.Read())
                            {
                                bool added = false;
                                Int32 currentInt32 = 0;
                                // Rows whose id is NULL are skipped for both the id list and the
                                // sort values.
                                if (!rdr.IsDBNull(0))
                                {
                                    currentInt32 = rdr.GetInt32(0);
                                    tmpList.Add(currentInt32);
                                    added = true;
                                }

                                // Sort values are captured only for rows that produced an id, and
                                // only for queries with nonzero sort.
                                if ((added) && (myQueryL[z].sort != 0))
                                {
                                    // type decides how column 1 is read: 1 as Int32 into valNum, 2
                                    // and 6 as string into valString, 3 as DateTime into valDate.
                                    // Any other type stores only the id in the column.
                                    Int32 type = myQueryL[z].type;
                                    RechercheElementResColumn t2= new RechercheElementResColumn();
                                    t2.id = currentInt32;
                                    switch (type)
                                    {
                                        case 1:
                                            if (!rdr.IsDBNull(1))
                                            {
                                                t2.valNum = rdr.GetInt32(1);
                                            }
                                            break;

                                        case 2:
                                        case 6:
                                            if (!rdr.IsDBNull(1))
                                            {
                                                t2.valString = rdr.GetString(1);
                                            }
                                            break;

                                        case 3:
                                            if (!rdr.IsDBNull(1))
                                            {
                                                t2.valDate = rdr.GetDateTime(1);
                                            }
                                            break;

                                    }
                                    // If an id comes up again in this query, slot z is
                                    // overwritten, so the last row for that id wins. A later query
                                    // writes its own slot on the same object.
                                    if (dictRes.ContainsKey(currentInt32))
                                    {
                                        dictRes[currentInt32].columns[z] = t2;
                                    }
                                    else
                                    {
                                        t1 = new RechercheElementRes();
                                        // The array is sized to the whole query list so that later
                                        // queries, including text-less ones, can fill their own
                                        // slot.
                                        t1.columns = new RechercheElementResColumn[myQueryL.Count];
                                        t1.id = currentInt32;
                                        t1.columns[z] = t2;
                                        dictRes.Add(currentInt32, t1);
                                    }
                                }
                            }

                            // The reader is closed before the merge step and before the next query
                            // runs on the same connection.
                            rdr.Close();
                            rdr.Dispose();

                            // andOr 0 is an AND step. An empty result makes the whole search
                            // empty, so curList is reset to null and the loop stops before any
                            // later query runs.
                            if (myQueryL[z].andOr == 0)
                            {
                                if (tmpList.Count == 0)
                                {
                                    curList = null;
                                    break;
                                }

                                // An AND step with nothing gathered yet, including after OR steps
                                // that found nothing, starts the set from its own ids instead of
                                // intersecting with an empty set.
                                if (curList == null)
                                {
                                    curList = new List<Int32>();
                                    curList.AddRange(tmpList);
                                }
                                else
                                {
                                    // Keeps only ids this query also returned, and the surviving
                                    // ids keep their order.
                                    curList.RemoveAll(delegate (Int32 elem) {
                                        return !tmpList.Contains(elem); }
                                    );
                                }
                            }
                            else
                            {
                                // Any other andOr is an OR step, and an empty result leaves
                                // curList unchanged.
                                if (tmpList.Count > 0)
                                {
                                    if (curList == null) { 
                                        curList = new List<Int32>();
                                        curList.AddRange(tmpList);
                                    }
                                    else
                                    {
                                       
                                        // Only ids not already in curList are appended after the
                                        // existing ones, so earlier ids keep their position.
                                        List<Int32> tmpList2 = tmpList.FindAll(delegate (Int32 elem) {
                                            return !curList.Contains(elem); }
                                        );
                                        foreach (Int32 z2 in tmpList2)
                                        {
                                            curList.Add(z2);
                                        }
                                    }
                                }
 
                            }

                        }
                    }
                }

                // A null or empty curList leaves myList null, so callers get null rather than an
                // empty list.
                if ((curList!=null) && (curList.Count > 0))
                {
                    myList = new List<RechercheElementRes>();

                    for (Int32 z = 0; z < curList.Count; z++)
                    {
                        // Results come out in curList order, which is the order in which ids were
                        // first kept.
                        if (dictRes.ContainsKey(curList[z]))
                        {
                            myList.Add(dictRes[curList[z]]);
                        }
                        else
                        {
                            // Ids with no captured sort column get a result with one empty
                            // column slot per query.
                            t1 = new RechercheElementRes();
                            t1.columns = new RechercheElementResColumn[myQueryL.Count];
                            t1.id = curList[z];
                            myList.Add(t1);
                        }
                    }

                    // Second pass for text-less queries with nonzero sort and type. Each result is
                    // replaced by what DoSearchCompleterCE returns for that query and slot z, and
                    // the still-open connection is passed by ref.
                    for (Int32 z = 0; z < myQueryL.Count; z++)
                    {
                        if ((myQueryL[z].myQuery == "") && (myQueryL[z].sort != 0 && myQueryL[z].type!=0))
                        {
                            for (Int32 z2=0; z2 < myList.Count; z2++)
                            {
                                myList[z2] = DoSearchCompleterCE(ref conn, myList[z2], myQueryL[z], z);
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // The message is kept in the error member. myList is returned as it stands, which
                // may be null or only partly completed.
                error = ex.Message;
                TELREVEX.AjouteDebug("DoSearchCE: error:" + error);
            }
            finally
            {
                // Runs on every path, so the connection is closed and disposed whether the search
                // succeeded or failed.
                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                    }
                    conn.Dispose();
                }
                
            }

            // The logged duration covers opening the connection, every query, the merge and the
            // completion pass.
            if (TELREVEX.traceDuration)
            {
                Int32 t2T = (Environment.TickCount & Int32.MaxValue) - t1T;
                TELREVEX.AjouteDebug("DoSearch: duration of SQL:" + Convert.ToString(t2T) + "ms");
            }

            return myList;
        }

        /// <summary>
        /// Runs one SQL text and returns the non-NULL Int32 values of its first column in row
        /// order, duplicates included. Returns null for null or empty text, for a query with no
        /// qualifying rows, or for a failure before the first id is added.
        /// </summary>
        public List<Int32> DoSearchQueryCE(string myQuery)
        {
            List<Int32> res = null;
            if ((myQuery == null) || (myQuery == ""))
            {
                return null;
            }

            SqlCeConnection conn = null;

            Int32 t1 = (Environment.TickCount & Int32.MaxValue);

            try
            {
                conn = new SqlCeConnection(myConnectionStringRead);
                if (conn != null)
                {
                    conn.Open();

                    SqlCeCommand sqlCmd = new SqlCeCommand(myQuery);
                    sqlCmd.Connection = conn;
                    SqlCeDataReader rdr = sqlCmd.ExecuteReader();

                    while (rdr.Read())
                    {
                        Int32 id = 0;

                        if (!rdr.IsDBNull(0))
                        {
                            id = rdr.GetInt32(0);

                            // The list is created lazily, which is why a query with no rows gives
                            // null rather than an empty list.
                            if (res == null)
                            {
                                res = new List<int>();
                            }
                            res.Add(id);
                        }
                    }

                    rdr.Close();
                    rdr.Dispose();
                }
            }
            catch (Exception ex)
            {
                // The message goes to the error member and to the debug log, and ids read before
                // the failure are still returned.
                error = ex.Message;
                TELREVEX.AjouteDebug(error);
            }
            finally
            {
                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                    }
                    conn.Dispose();
                }

            }

            if (TELREVEX.traceDuration)
            {
                Int32 t2 = (Environment.TickCount & Int32.MaxValue) - t1;
                TELREVEX.AjouteDebug("DoSearch: duration of SQL:" + Convert.ToString(t2) + "ms");
            }

            return res;
        }

        /// <summary>
        /// Queues a job of typeJob 1 for numID unless an unfinished one (doneJob 0) already exists.
        /// mustVLC goes to column v2, dirPictures to v3, filename to s1 and serverFileName to s2.
        /// It uses the write connection string and returns nothing, so a failure shows only in the
        /// debug log.
        /// </summary>
        public void createNewJobCE(Int32 numID, string filename, Int32 mustVLC, string serverFileName, Int32 dirPictures)
        {
            SqlCeConnection conn = null;
            Int32 t1 = (Environment.TickCount & Int32.MaxValue);

            try
            {
                conn = new SqlCeConnection(myConnectionString);
                if (conn != null)
                {
                    conn.Open();

                    string myQuery = "";
                    SqlCeCommand sqlCmd;

                    // Only pending type 1 jobs block the insert. A finished job for the same numID
                    // does not, so a fresh job is queued alongside it.
                    myQuery = "SELECT jobs.[numID] FROM jobs WHERE ( ((jobs.[typeJob])=1) AND ((jobs.[doneJob])=0) AND ((jobs.[numID])="+ Convert.ToString(numID) + ") );";

                    TELREVEX.AjouteDebug("createNewJob myQuery: " + myQuery);

                    sqlCmd = new SqlCeCommand(myQuery);
                    sqlCmd.Connection = conn;
                    SqlCeDataReader rdr = sqlCmd.ExecuteReader();

                    bool doit = true;

                    // A single row is enough to show that a pending job exists.
                    if (rdr.Read())
                    {
                        TELREVEX.AjouteDebug("createNewJob: Job is allready there for this ID!");
                        doit = false;
                    }

                    rdr.Close();
                    rdr.Dispose();

                    TELREVEX.AjouteDebug("createNewJob doit: " + Convert.ToString(doit));
                    if (doit)
                    {
                        // typeJob and doneJob are fixed at 1 and 0 to match the check above, so a
                        // second call for the same numID finds this row and inserts nothing.
                        myQuery = "INSERT INTO jobs([typeJob],[doneJob],[numID],[v2],[v3],[creationDate],[s1],[s2]) VALUES (";
                        myQuery += "'1'," + "'0'," + "'" + Convert.ToString(numID) + "'," + "'" + Convert.ToString(mustVLC) + "'," + "'" + Convert.ToString(dirPictures) + "',";

                        // creationDate is stored to the minute, and seconds are dropped.
                        string dt = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                        myQuery += "'" + dt + "',";

                        myQuery += "?," + "?);"; // @s1 having filename and @s2 the serverFileName

                        TELREVEX.AjouteDebug(myQuery);
                        sqlCmd = new SqlCeCommand(myQuery);
                        // Parameters are added in the same order as the two ? markers: filename
                        // first, then serverFileName.
                        sqlCmd.Parameters.Add("@s1", SqlDbType.NVarChar, 255).Value = filename;
                        // A null or empty serverFileName is stored as an empty string, not NULL.
                        if ((serverFileName == null) || (serverFileName == ""))
                        {
                            sqlCmd.Parameters.Add("@s2", SqlDbType.NVarChar, 255).Value = "";
                        }
                        else
                        {
                            sqlCmd.Parameters.Add("@s2", SqlDbType.NVarChar, 255).Value = serverFileName;
                        }

                        sqlCmd.Connection = conn;
                        sqlCmd.ExecuteNonQuery();
                        sqlCmd.Dispose();

                    }

                  

                }
            }
            catch (Exception ex)
            {
                TELREVEX.AjouteDebug("createNewJob error:" + ex.Message);
            }
            finally
            {
                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                    }
                    conn.Dispose();
                }

            }

            if (TELREVEX.traceDuration)
            {
                Int32 t2 = (Environment.TickCount & Int32.MaxValue) - t1;
                TELREVEX.AjouteDebug("createNewJob: duration of SQL: " + Convert.ToString(t2) + "ms");
            }

        }

        /// <summary>
        /// Reads every row of jobs into encodeJob objects, whatever the row's type or done state.
        /// Columns are read by position 0 to 23, so the mapping relies on the table's column order:
        /// counter, typeJob, doneJob, errorJob, numID, creationDate, effectiveDate, s1 to s8, v1 to
        /// v8, then user. NULL columns leave the field at its default. Returns null when the table
        /// is empty or the read fails before the first row. Rows read before a failure are kept.
        /// </summary>
        public List<encodeJob> chercheEncodeJobsCE()
        {
            List<encodeJob> res = null;

            SqlCeConnection conn = null;
            Int32 t1 = (Environment.TickCount & Int32.MaxValue);

            try
            {
                TELREVEX.AjouteDebug("chercheEncodeJobsCE");
                conn = new SqlCeConnection(myConnectionStringRead);
                if (conn != null)
                {
                    conn.Open();

                    SqlCeCommand sqlCmd = new SqlCeCommand("SELECT * FROM jobs;");
                    sqlCmd.Connection = conn;
                    SqlCeDataReader rdr = sqlCmd.ExecuteReader();

                    encodeJob myEJ;

                    while (rdr.Read())
                    {
                        TELREVEX.AjouteDebug("chercheEncodeJobsCE1");

                        // The list is created lazily, so an empty table yields null.
                        if (res == null)
                        {
                            res = new List<encodeJob>();
                        }

                        myEJ = new encodeJob();

                        if (!rdr.IsDBNull(0))
                        {
                            myEJ._compteur = rdr.GetInt32(0);
                        }
                        if (!rdr.IsDBNull(1))
                        {
                            myEJ._typeJob = rdr.GetInt32(1);
                        }
                        if (!rdr.IsDBNull(2))
                        {
                            myEJ._doneJob = rdr.GetInt32(2);
                        }
                        if (!rdr.IsDBNull(3))
                        {
                            myEJ._errorJob = rdr.GetString(3);
                        }
                        if (!rdr.IsDBNull(4))
                        {
                            myEJ._numID = rdr.GetInt32(4);
                        }
                        if (!rdr.IsDBNull(5))
                        {
                            myEJ.creationDate = rdr.GetDateTime(5);
                        }
                        if (!rdr.IsDBNull(6))
                        {
                            myEJ.effectiveDate = rdr.GetDateTime(6);
                        }
                        if (!rdr.IsDBNull(7))
                        {
                            myEJ.s1 = rdr.GetString(7);
                        }
                        if (!rdr.IsDBNull(8))
                        {
                            myEJ.s2 = rdr.GetString(8);
                        }
                        if (!rdr.IsDBNull(9))
                        {
                            myEJ.s3 = rdr.GetString(9);
                        }
                        if (!rdr.IsDBNull(10))
                        {
                            myEJ.s4 = rdr.GetString(10);
                        }
                        if (!rdr.IsDBNull(11))
                        {
                            myEJ.s5 = rdr.GetString(11);
                        }
                        if (!rdr.IsDBNull(12))
                        {
                            myEJ.s6 = rdr.GetString(12);
                        }
                        if (!rdr.IsDBNull(13))
                        {
                            myEJ.s7 = rdr.GetString(13);
                        }
                        if (!rdr.IsDBNull(14))
                        {
                            myEJ.s8 = rdr.GetString(14);
                        }
                        if (!rdr.IsDBNull(15))
                        {
                            myEJ.v1 = rdr.GetInt32(15);
                        }
                        if (!rdr.IsDBNull(16))
                        {
                            myEJ.v2 = rdr.GetInt32(16);
                        }
                        if (!rdr.IsDBNull(17))
                        {
                            myEJ.v3 = rdr.GetInt32(17);
                        }
                        if (!rdr.IsDBNull(18))
                        {
                            myEJ.v4 = rdr.GetInt32(18);
                        }
                        if (!rdr.IsDBNull(19))
                        {
                            myEJ.v5 = rdr.GetInt32(19);
                        }
                        if (!rdr.IsDBNull(20))
                        {
                            myEJ.v6 = rdr.GetInt32(20);
                        }
                        if (!rdr.IsDBNull(21))
                        {
                            myEJ.v7 = rdr.GetInt32(21);
                        }
                        if (!rdr.IsDBNull(22))
                        {
                            myEJ.v8 = rdr.GetInt32(22);
                        }
                        if (!rdr.IsDBNull(23))
                        {
                            myEJ._user = rdr.GetString(23);
                        }
                        TELREVEX.AjouteDebug("chercheEncodeJobsCE2");
                        res.Add(myEJ);
                    }

                    rdr.Close();
                    rdr.Dispose();
                }
            }
            catch (Exception ex)
            {
                TELREVEX.AjouteDebug("chercheEncodeJobs error: " + ex.Message);
            }
            finally
            {
                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                    }
                    conn.Dispose();
                }

            }

            if (TELREVEX.traceDuration)
            {
                Int32 t2 = (Environment.TickCount & Int32.MaxValue) - t1;
                TELREVEX.AjouteDebug("chercheEncodeJobs: duration of SQL: " + Convert.ToString(t2) + "ms");
            }


            return res;
        }


        /// <summary>
        /// Opens a lock entry in JournalModif for item numID of the given type on behalf of machine
        /// IDMachine. lockDate is set to now, done to 0, and unlockDate is left unset. Returns the
        /// new row's identity counter, which the caller passes to finChangementPourMediaItemCE to
        /// close the lock. A return of 0 means the insert or the identity read failed.
        /// </summary>
        public Int32 signaleChangementPourMediaItemCE(Int32 IDMachine,Int32 numID, Int32 type, string user)
        {
            Int32 res = 0; // compteur

            SqlCeConnection conn = null;
            Int32 t1 = (Environment.TickCount & Int32.MaxValue);

            try
            {
                conn = new SqlCeConnection(myConnectionString);
                if (conn != null)
                {
                    conn.Open();
                    string myQuery;
                    // lockDate is stored to the second in yyyy-MM-dd HH:mm:ss form, the same form
                    // the verifie and cherche methods use for the dt they compare against.
                    string dt = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                    myQuery = "INSERT INTO JournalModif([IDMachine],[type],[numID],[lockDate],[done],[user]) VALUES (";
                    myQuery += "'" + Convert.ToString(IDMachine) + "'," + "'" + Convert.ToString(type) + "'," + "'" + Convert.ToString(numID) + "'," + "'" + dt + "'," + "'0'," + "?);";

                    SqlCeCommand sqlCmd = new SqlCeCommand(myQuery);

                    // A null user is stored as an empty string, which
                    // verifieChangementPourMediaItemCE then reads back as an empty user name.
                    if (user == null)
                    {
                        sqlCmd.Parameters.Add("@user", SqlDbType.NVarChar, 255).Value = "";
                    }
                    else
                    {
                        sqlCmd.Parameters.Add("@user", SqlDbType.NVarChar, 255).Value = user;
                    }

                    sqlCmd.Connection = conn;
                    sqlCmd.ExecuteNonQuery();

                    // @@IDENTITY is read on the same open connection right after the insert, so it
                    // gives the counter of the row just added.
                    myQuery = "Select @@Identity";
                    sqlCmd.CommandText = myQuery;
                    res =Convert.ToInt32(sqlCmd.ExecuteScalar());

                    sqlCmd.Dispose();
                }
            }
            catch (Exception ex)
            {
                TELREVEX.AjouteDebug(fromWho + " signaleChangementPourMediaItem error: " + ex.Message);
                // The call's arguments are added to the log only when user is not null.
                if (user != null)
                {
                    TELREVEX.AjouteDebug("IDMachine=" + Convert.ToString(IDMachine) + " numID=" + Convert.ToString(numID) + " type=" + Convert.ToString(type) + " user=" + user);
                }
            }
            finally
            {
                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                    }
                    conn.Dispose();
                }

            }

            if (TELREVEX.traceDuration)
            {
                Int32 t2 = (Environment.TickCount & Int32.MaxValue) - t1;
                TELREVEX.AjouteDebug("signaleChangementPourMediaItem: duration of SQL: " + Convert.ToString(t2) + "ms");
            }

            return res;
        }

        /// <summary>
        /// Deletes every JournalModif row for this numID and type, whatever its machine or done
        /// state, so open locks held by other machines are removed too.
        /// </summary>
        public void cleanJournalModifCE(Int32 numID, Int32 type)
        {
            SqlCeConnection conn = null;
            Int32 t1 = (Environment.TickCount & Int32.MaxValue);

            try
            {
                conn = new SqlCeConnection(myConnectionString);
                if (conn != null)
                {
                    conn.Open();
                    string myQuery;

                    myQuery = "DELETE FROM JournalModif WHERE (((JournalModif.numID)=" + Convert.ToString(numID) + ") AND ((JournalModif.type)=" + Convert.ToString(type) + "));";

                    SqlCeCommand sqlCmd = new SqlCeCommand(myQuery);
                    sqlCmd.Connection = conn;
                    sqlCmd.ExecuteNonQuery();
                    sqlCmd.Dispose();
                }
            }
            catch (Exception ex)
            {
                TELREVEX.AjouteDebug("cleanJournalModif error: " + ex.Message);
            }
            finally
            {
                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                    }
                    conn.Dispose();
                }

            }

            if (TELREVEX.traceDuration)
            {
                Int32 t2 = (Environment.TickCount & Int32.MaxValue) - t1;
                TELREVEX.AjouteDebug("cleanJournalModif: duration of SQL: " + Convert.ToString(t2) + "ms");
            }
        }

        /// <summary>
        /// Closes a change on an item. With compteurJournalModif 0, as returned by
        /// signaleChangementPourMediaItemCE on failure, there is no lock row to update, so a
        /// complete row is inserted with lockDate and unlockDate both set to now and no user.
        /// Otherwise the row with that counter gets unlockDate now and the given done value.
        /// Setting done to 1 is what lets other machines see the item as changed in
        /// verifieChangementPourMediaItemCE.
        /// </summary>
        public void finChangementPourMediaItemCE( Int32 compteurJournalModif, Int32 done, Int32 IDMachine , Int32 numID, Int32 type, string user)
        {
            SqlCeConnection conn = null;
            Int32 t1 = (Environment.TickCount & Int32.MaxValue);

            // Declared outside try so that the catch block can log the statement that failed.
            string myQuery="";

            try
            {
                conn = new SqlCeConnection(myConnectionString);
                if (conn != null)
                {
                    conn.Open();
                    string dt = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    
                    if (compteurJournalModif == 0)
                    {
                        myQuery = "INSERT INTO JournalModif([IDMachine],[type],[numID],[lockDate],[unlockDate],[done]) VALUES (";
                        myQuery += "'" + Convert.ToString(IDMachine) + "'," + "'" + Convert.ToString(type) + "'," + "'" + Convert.ToString(numID) + "'," + "'" + dt + "'," + "'" + dt + "'," + "'" + Convert.ToString(done) + "');";
                    }
                    else
                    {
                        myQuery = "UPDATE JournalModif SET";
                        myQuery += " JournalModif.[unlockDate]='" + dt + "',JournalModif.[done]='" + Convert.ToString(done) + "'";
                        // If no row has this counter, the update changes nothing and raises no
                        // error.
                        myQuery += " WHERE ((JournalModif.compteur)=" + Convert.ToString(compteurJournalModif) + ");";
                    }

                    SqlCeCommand sqlCmd = new SqlCeCommand(myQuery);
                    sqlCmd.Connection = conn;
                    sqlCmd.ExecuteNonQuery();
                    sqlCmd.Dispose();

                }
            }
            catch (Exception ex)
            {
                TELREVEX.AjouteDebug("finChangementPourMediaItem myQuery: " + myQuery);
                TELREVEX.AjouteDebug("finChangementPourMediaItem error: " + ex.Message);
            }
            finally
            {
                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                    }
                    conn.Dispose();
                }

            }

            if (TELREVEX.traceDuration)
            {
                Int32 t2 = (Environment.TickCount & Int32.MaxValue) - t1;
                TELREVEX.AjouteDebug("finChangementPourMediaItem: duration of SQL: " + Convert.ToString(t2) + "ms");
            }

        }

        /// <summary>
        /// Asks whether another machine holds a change on item numID of this type, or finished one
        /// after dt. It matches JournalModif rows from any other IDMachine that are still open
        /// (done 0), or finished (done 1) with unlockDate later than dt. Returns "changed" if the
        /// first matching row is finished, the stored user if it is open, and an empty string if
        /// nothing matches or the query fails.
        /// </summary>
        public string verifieChangementPourMediaItemCE(Int32 IDMachine , Int32 numID, Int32 type,DateTime dt)
        {

            string res = "";
            SqlCeConnection conn = null;

            Int32 t1 = (Environment.TickCount & Int32.MaxValue);

            try
            {
                conn = new SqlCeConnection(myConnectionStringRead);
                if (conn != null)
                {
                    conn.Open();
                    string myQuery;

                    // IDMachine <> excludes this machine's own rows, so its own locks never report
                    // a conflict to itself.
                    myQuery = "SELECT JournalModif.[user],JournalModif.[done] FROM JournalModif WHERE (" +
                        "((JournalModif.[IDMachine])<>" + Convert.ToString(IDMachine) + ") AND " +
                        "((JournalModif.[type])=" + Convert.ToString(type) + ") AND " +
                        "((JournalModif.[numID])=" + Convert.ToString(numID) + ") AND " +
                        "((((JournalModif.[done])=0)) OR ";

                    // dt is cut to whole seconds, and unlockDate is also written to the second. An
                    // unlock stamped in the same second as dt therefore equals dt2, is not later
                    // than it, and is not matched.
                    string dt2 = dt.ToString("yyyy-MM-dd HH:mm:ss");
                    myQuery += "(((JournalModif.[unlockDate])>'" + dt2 + "') AND ((JournalModif.[done])=1) )));";

                    SqlCeCommand sqlCmd = new SqlCeCommand(myQuery);
                    sqlCmd.Connection = conn;
                    SqlCeDataReader rdr = sqlCmd.ExecuteReader();

                    // Only the first matching row is read. With no ORDER BY, the engine decides
                    // which row that is, so an open row and a finished row can come back in either
                    // order.
                    if (rdr.Read())
                    {
                        // A NULL user, as in rows inserted by finChangementPourMediaItemCE, reads
                        // as an empty string, which is the same result as no match.
                        res = rdr["user"].ToString();
                        string doneStr = rdr["done"].ToString();
                        // done is read through its string form and myIntParse before it is
                        // compared with 1.
                        if (myIntParse(doneStr) == 1)
                        {
                            res = "changed";
                        }
                    }

                    rdr.Close();
                    rdr.Dispose();
                }
            }
            catch (Exception ex)
            {
                TELREVEX.AjouteDebug(fromWho + " verifieChangementPourMediaItemCE error: " + ex.Message);
            }
            finally
            {

                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                    }
                    conn.Dispose();
                }
                
            }

            if (TELREVEX.traceDuration)
            {
                Int32 t2 = (Environment.TickCount & Int32.MaxValue) - t1;
                TELREVEX.AjouteDebug("verifieChangementPourMediaItem: duration of SQL: " + Convert.ToString(t2) + "ms");
            }

            return res;
         }

        /// <summary>
        /// Reports whether any machine other than IDMachine finished a change after dt on an item
        /// whose type is not 1. Rows without an unlockDate, such as open locks from
        /// signaleChangementPourMediaItemCE, fail the comparison and are not counted. Reading one
        /// row is enough to answer. This method logs no duration.
        /// </summary>
        public bool chercheChangementsBoolCE(Int32 IDMachine , DateTime dt)
        {
            bool res = false;
            
            SqlCeConnection conn = null;
            try
            {
                conn = new SqlCeConnection(myConnectionStringRead);
                if (conn != null)
                {
                    conn.Open();

                    string myQuery;

                    myQuery = "SELECT DISTINCT JournalModif.[type],JournalModif.[numID] FROM JournalModif WHERE (" +
                        "((JournalModif.[IDMachine])<>" + Convert.ToString(IDMachine) + ") AND " +
                        "((JournalModif.[type])<>1) AND ";

                    string dt2 = dt.ToString("yyyy-MM-dd HH:mm:ss");

                    myQuery += "((JournalModif.[unlockDate])>'" + dt2 + "'));";

                    SqlCeCommand sqlCmd = new SqlCeCommand(myQuery);
                    sqlCmd.Connection = conn;
                    SqlCeDataReader rdr = sqlCmd.ExecuteReader();

                    if (rdr.Read())
                    {
                        res = true;
                    }

                    rdr.Close();
                    rdr.Dispose();
                }
            }
            catch (Exception ex)
            {
                TELREVEX.AjouteDebug(fromWho + " chercheChangementsBoolCE error: " + ex.Message);
            }
            finally
            {

                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                    }
                    conn.Dispose();
                }

            }

            return res;
        }


        /// <summary>
        /// Lists the items that other machines changed after dt, using the same filter as
        /// chercheChangementsBoolCE: another IDMachine, type not 1, and unlockDate later than dt.
        /// DISTINCT over type, numID and IDMachine gives one entry per item and machine, however
        /// many times that item was changed. Returns null when nothing matches or the read fails
        /// before the first row.
        /// </summary>
        public List<changementsBase> chercheChangementsCE(Int32 IDMachine , DateTime dt)
        {
            List<changementsBase> res = null;

            SqlCeConnection conn = null;
            Int32 t1 = (Environment.TickCount & Int32.MaxValue);

            try
            {
                conn = new SqlCeConnection(myConnectionStringRead);
                if (conn != null)
                {
                    conn.Open();

                    string myQuery;

                    myQuery = "SELECT DISTINCT JournalModif.[type],JournalModif.[numID],JournalModif.[IDMachine] FROM JournalModif WHERE (" +
                        "((JournalModif.[IDMachine])<>" + Convert.ToString(IDMachine) + ") AND " +
                        "((JournalModif.[type])<>1) AND ";

                    string dt2 = dt.ToString("yyyy-MM-dd HH:mm:ss");

                    myQuery += "((JournalModif.[unlockDate])>'" + dt2 + "'));";

                    SqlCeCommand sqlCmd = new SqlCeCommand(myQuery);
                    sqlCmd.Connection = conn;
                    SqlCeDataReader rdr = sqlCmd.ExecuteReader();

                    while (rdr.Read())
                    {
                        // The list is created lazily, so no matching row yields null rather than
                        // an empty list.
                        if (res == null)
                        {
                            res = new List<changementsBase>();
                        }

                        changementsBase myCh = new changementsBase();

                        // Values are read by column name as strings and converted with myIntParse
                        // into the changementsBase fields.
                        string typeStr = rdr["type"].ToString();
                        string t2 = rdr["numID"].ToString();
                        string t3 = rdr["IDMachine"].ToString();

                        myCh.type = myIntParse(typeStr);
                        myCh.id = myIntParse(t2);
                        myCh.IDMachine = myIntParse(t3);

                        res.Add(myCh);
                    }
                    
                    rdr.Close();
                }
            }
            catch (Exception ex)
            {
                TELREVEX.AjouteDebug(fromWho + " chercheChangementsCE error: " + ex.Message);
            }
            finally
            {

                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                    }
                    conn.Dispose();
                }
                
            }

            if (TELREVEX.traceDuration)
            {
                Int32 t2 = (Environment.TickCount & Int32.MaxValue) - t1;
                TELREVEX.AjouteDebug("verifieChangementPourMediaItem: duration of SQL: " + Convert.ToString(t2) + "ms");
            }

            return res;

        }

    }
}
