/*
 * Sends each operation to a CE or SQL variant when TELREVEX.typeDB is 1 or 2, and otherwise runs
 * it through OleDb against tables such as Companies, RensNum, jobs and JournalModif. Each method
 * that takes no connection opens and disposes its own: writes and deleteDatabase use
 * myConnectionString, and pure reads use myConnectionStringRead. Most failures are caught and
 * written to TELREVEX.AjouteDebug instead of being thrown. The batch writer applies a valiseAModif
 * change set with parents before children. Searches merge per-criterion id lists with AND/OR and
 * then fill sort columns. JournalModif serves as a per-item lock and change log between machines.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        /// <summary>
        /// Applies one change set in a fixed order: each schedule with its elements and their
        /// items, then standalone elements, then standalone items, then deletions of elements,
        /// items and schedules. All of this goes over one open connection. idUser reaches only the
        /// SQL variant; the OleDb path never reads it.
        /// </summary>
        public void effectueModifs(valiseAModif vAM, int  idUser)
        {
            int i, j, k;

            // typeDB 1 and 2 hand the whole batch to another back end and skip everything below.
            // Any other value, including 0, takes the OleDb path in the default branch.
            switch (TELREVEX.typeDB)
            {
                case 1:
                    effectueModifsCE(vAM);
                break;
                case 2:
                    effectueModifsSQL(vAM, idUser);
                break;
                default:
                    TELREVEX.AjouteDebug("effectueModifs");

                    OleDbConnection myConnection = null;

                    // Masking with Int32.MaxValue clears the sign bit, so the start tick is never
                    // negative. A raw TickCount of -5 becomes 2147483643. The same mask is applied
                    // at the end, and the duration is the difference of the two masked values.
                    int tickStart = System.Environment.TickCount & Int32.MaxValue;

                    try
                    {
                        myConnection = new OleDbConnection(myConnectionString);
                        if (myConnection != null)
                        {
                            myConnection.Open();

                            // On met a jour les schedules
                            List<Schedule> ls = vAM.sl;
                            // A null or empty schedule list skips this stage. The standalone lists
                            // and the deletion lists below still run.
                            if ((ls != null) && (ls.Count > 0))
                            {
                                for (i = 0; i < ls.Count; i++)
                                {
                                    Schedule s = ls[i];
                                    // Null entries in the schedule list are skipped. The element
                                    // and item lists below have no such check.
                                    if (s != null)
                                    {
                                        // s is passed by ref and its CompteurS is read only after
                                        // this call. Whatever counter the call leaves in s becomes
                                        // the parent key for every element below, so this call
                                        // must stay ahead of the element loop.
                                        updateScheduleOuCree(ref myConnection, ref s);
                                        if ((s.sel != null) && (s.sel.Count > 0))
                                        {
                                            for (j = 0; j < s.sel.Count; j++)
                                            {
                                                SElement se = s.sel[j];
                                                // se goes by ref for the same reason. Its
                                                // CompteurSE, read after the call, is the parent key
                                                // handed to each of its items.
                                                updateSElementOuCree(ref myConnection, ref se, s.CompteurS);

                                                if ((se._seil != null) && (se._seil.Count > 0))
                                                {
                                                    for (k = 0; k < se._seil.Count; k++)
                                                    {
                                                        SEItem sei = se._seil[k];
                                                        // Items whose lie flag is true are not written here.
                                                        // Only items with lie false reach
                                                        // updateSEItemOuCree.
                                                        if (!sei.lie)
                                                        {
                                                            updateSEItemOuCree(ref myConnection, ref sei, se.CompteurSE);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            //On met a jour les items
                            List<SElement> le = vAM.se;
                            if ((le != null) && (le.Count > 0))
                            {
                                for (i = 0; i < le.Count; i++)
                                {
                                    SElement se = le[i];
                                    // Elements in vAM.se have no schedule in this batch, so their
                                    // parent key comes from their own ScheduleID and not from a
                                    // freshly written schedule.
                                    updateSElementOuCree(ref myConnection, ref se, se.ScheduleID);

                                    if ((se._seil != null) && (se._seil.Count > 0))
                                    {
                                        for (k = 0; k < se._seil.Count; k++)
                                        {
                                            SEItem sei = se._seil[k];
                                            if (!sei.lie)
                                            {
                                                // The item's parent key is se.CompteurSE as it
                                                // stands after updateSElementOuCree, the same rule
                                                // used inside the schedule loop.
                                                updateSEItemOuCree(ref myConnection, ref sei, se.CompteurSE);
                                            }
                                        }
                                    }
                                }
                            }

                            List<SEItem> les = vAM.sei;
                            if ((les != null) && (les.Count > 0))
                            {
                                for (i = 0; i < les.Count; i++)
                                {
                                    SEItem sei = les[i];
                                    if (!sei.lie)
                                    {
                                        // Standalone items take their parent key from their own
                                        // SEID. Linked items are skipped here as well.
                                        updateSEItemOuCree(ref myConnection, ref sei, sei.SEID);
                                    }
                                }
                            }
                        
                            // Virons les objets a virer
                            if ((vAM.SElementAVirer != null) && (vAM.SElementAVirer.Count > 0))
                            {
                                // Deletions run only after every update, in this order: elements,
                                // then items, then schedules. A record that appears in both an
                                // update list and a delete list is therefore written first and
                                // removed afterwards.
                                for (i = 0; i < vAM.SElementAVirer.Count; i++)
                                {
                                    detruitSElement(ref myConnection, vAM.SElementAVirer[i]);
                                }
                            }
                            if ((vAM.SEItemAVirer != null) && (vAM.SEItemAVirer.Count > 0))
                            {
                                for (i = 0; i < vAM.SEItemAVirer.Count; i++)
                                {
                                    detruitSEItem(ref myConnection, vAM.SEItemAVirer[i]);
                                }
                            }
                            if ((vAM.ScheduleAVirer != null) && (vAM.ScheduleAVirer.Count > 0))
                            {
                                for (i = 0; i < vAM.ScheduleAVirer.Count; i++)
                                {
                                    detruitSchedule(ref myConnection, vAM.ScheduleAVirer[i]);
                                }
                            }
                        }
                    }
                    catch (Exception err)
                    {
                        // The message is stored in the error field and logged. The steps not yet
                        // reached in the batch are skipped, and the method returns normally
                        // without throwing.
                        error = err.Message;
                        TELREVEX.AjouteDebug("localDatabase effectueModifs " + error);
                    }
                    finally
                    {
                        if (myConnection != null)
                        {
                            // The State check avoids calling Close on a connection that never
                            // opened. Dispose still runs whenever the object exists.
                            if (myConnection.State == System.Data.ConnectionState.Open)
                                myConnection.Close();
                            myConnection.Dispose();
                        }
                    }

                    // Timing is logged only when TELREVEX.traceDuration is set. It covers opening
                    // the connection, all the writes, and the close.
                    if (TELREVEX.traceDuration)
                    {
                        int d2 = (System.Environment.TickCount & Int32.MaxValue) - tickStart;
                        TELREVEX.AjouteDebug("effectueModifs: duration of SQL: " + d2.ToString() + "ms");
                    }

                    TELREVEX.AjouteDebug("effectueModifs fin");
                break;
            }                        
        }

        /// <summary>
        /// Resets the data for myCompanyID, but only when the Companies table holds at least two
        /// rows. Returns false and changes nothing when it holds fewer. Returns true after
        /// resetDatabase has been called.
        /// </summary>
        public bool deleteDatabase(int myCompanyID)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return deleteDatabaseCE(myCompanyID);
                case 2:
                    return deleteDatabaseSQL(myCompanyID);
                default:
                    OleDbConnection myConnection = null;

                    int tickStart = System.Environment.TickCount & Int32.MaxValue;
                    int nbCompanies = 0;

                    try
                    {
                        myConnection = new OleDbConnection(myConnectionString);
                        if (myConnection != null)
                        {
                            myConnection.Open();

                            // updateDatabaseDefinition runs on the same connection before the
                            // count, so the Companies table is read after any schema update that
                            // call makes.
                            updateDatabaseDefinition( ref myConnection );

                            // Every row is read only so it can be counted. No column value is
                            // used.
                            String myQuery = "SELECT * FROM Companies;";

                            OleDbCommand myCommand = new OleDbCommand(myQuery);
                            myCommand.Connection = myConnection;
                            // With CommandBehavior.CloseConnection, closing the reader also closes
                            // myConnection. By the time the finally block runs the state is no
                            // longer Open, so only Dispose runs there.
                            OleDbDataReader myReader = myCommand.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                            while (myReader.Read())
                            {
                                nbCompanies++;
                            }
                            myReader.Close();
                            myReader.Dispose();
                        }
                    }
                    catch
                    {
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

                    if (TELREVEX.traceDuration)
                    {
                        int d2 = (System.Environment.TickCount & Int32.MaxValue) - tickStart;
                        TELREVEX.AjouteDebug("deleteDatabase: duration of SQL: " + d2.ToString() + "ms");
                    }

                    // With one company, or with none counted, the method returns false and never
                    // calls resetDatabase. With two or more, for example 3, the reset proceeds.
                    if (nbCompanies < 2)
                    {
                        return false;
                    }

                    resetDatabase(myCompanyID);

                    return true;
            }
        }

        #region Recherche
        /// <summary>
        /// Fills column colonne of one search result with the value of field search.numeroChamp for
        /// that result's id. It reads from the Rens table that matches search.type. It runs on a
        /// connection the caller has already opened and does not catch anything, so errors reach
        /// the caller. source.columns must be non-null and longer than colonne.
        /// </summary>
        public RechercheElementRes DoSearchCompleter(ref OleDbConnection myConnection, RechercheElementRes source, RechercheElementInfoT search, int colonne)
        {
            RechercheElementRes myRes = source;
            String myQuery = "";
            // type 1 reads RensNum, 2 reads RensString.datas, 6 reads RensMemo and 3 reads
            // RensDate. Any other type returns the result unchanged without touching the database.
            switch (search.type)
            {
                case 1:
                    // search.numeroChamp and source.id are formatted straight into the SQL text;
                    // no parameters are used.
                    myQuery = "SELECT RensNum.[val] FROM RensNum WHERE (((RensNum.[numeroChamp])=" + search.numeroChamp + ") AND ((RensNum.[numId])=" + source.id + "))";
                break;
                case 2:
                    myQuery = "SELECT RensString.[datas] FROM RensString WHERE (((RensString.[numeroChamp])=" + search.numeroChamp + ") AND ((RensString.[numId])=" + source.id + "))";
                break;
                case 6:
                    myQuery = "SELECT RensMemo.[val] FROM RensMemo WHERE (((RensMemo.[numeroChamp])=" + search.numeroChamp + ") AND ((RensMemo.[numId])=" + source.id + "))";
                break;
                case 3:
                    myQuery = "SELECT RensDate.[val] FROM RensDate WHERE (((RensDate.[numeroChamp])=" + search.numeroChamp + ") AND ((RensDate.[numId])=" + source.id + "))";
                break;
                default:
                return myRes;
            }

            OleDbCommand myCommand = new OleDbCommand(myQuery);
            myCommand.Connection = myConnection;
            OleDbDataReader myReader3 = myCommand.ExecuteReader();

            // Only the first matching row is used. With no row at all, the column at colonne keeps
            // whatever it held before.
            if (myReader3.Read())
            {
                // The new column carries the result's id even when the stored value is DBNull. In
                // that case only the id is set and the value fields keep their defaults.
                RechercheElementResColumn col = new RechercheElementResColumn();
                col.id = myRes.id;
                switch (search.type)
                {
                    case 1:
                        if (!myReader3.IsDBNull(0))
                        {
                            col.valNum = myReader3.GetInt32(0);
                        }
                        break;
                    case 2:
                    // String and memo fields are both read with GetString, so types 2 and 6 fill
                    // valString the same way.
                    case 6:
                        if (!myReader3.IsDBNull(0))
                        {
                            col.valString = myReader3.GetString(0);
                        }
                        break;
                    case 3:
                        if (!myReader3.IsDBNull(0))
                        {
                            col.valDate = myReader3.GetDateTime(0);
                        }
                        break;
                }
                // The column index equals the criterion's position in the query list. DoSearch
                // sizes columns to myQueryL.Count, so every criterion owns one slot.
                myRes.columns[colonne] = col;
            }
            myReader3.Close();
            myReader3.Dispose();
            return myRes;
        }

        /// <summary>
        /// Runs a list of criteria and returns one RechercheElementRes per matching id, with sort
        /// values placed in the columns slot of each criterion. It returns null when nothing
        /// matches, when an AND criterion finds nothing, or when an error occurs.
        /// </summary>
        public List<RechercheElementRes> DoSearch(List<RechercheElementInfoT> myQueryL)
        {
            List<int> resL = null;

            switch (TELREVEX.typeDB)
            {
                case 1:
                    return DoSearchCE(myQueryL);
                case 2:
                    return DoSearchSQL(myQueryL);
                default:
                    // resD collects sort columns by id across all criteria. It can hold ids that
                    // the AND/OR merge later drops; those never reach the output.
                    Dictionary<int, RechercheElementRes> resD = new Dictionary<int, RechercheElementRes>();
                    List<RechercheElementRes> mySR = null;

                    OleDbConnection myConnection = null;

                    int tickStart = System.Environment.TickCount & Int32.MaxValue;

                    try
                    {
                        // A search only reads, so it opens the read connection string.
                        myConnection = new OleDbConnection(myConnectionStringRead);
                        if (myConnection != null)
                        {
                            myConnection.Open();

                            // On recherche les elements
                            int k;
                            for (k = 0; k < myQueryL.Count; k++)
                            {
                                // Criteria with an empty query add no ids. They are used only in
                                // the completion pass below, to fetch sort values.
                                if (myQueryL[k].myQuery != "")
                                {
                                    OleDbCommand myCommand = new OleDbCommand(myQueryL[k].myQuery);
                                    myCommand.Connection = myConnection;
                                    OleDbDataReader myReader3 = myCommand.ExecuteReader();

                                    // tRes holds this criterion's ids in reader order. Duplicate
                                    // rows give duplicate entries.
                                    List<int> tRes = new List<int>();
                                    while (myReader3.Read())
                                    {
                                        bool doiton = false;
                                        int id = 0;

                                        // Rows whose first column is DBNull add no id and never
                                        // produce a sort column.
                                        if (!myReader3.IsDBNull(0))
                                        {
                                            id = myReader3.GetInt32(0);
                                            tRes.Add(id);
                                            doiton = true;
                                        }

                                        // On traite le tri...
                                        if (doiton && (myQueryL[k].sort != 0))
                                        {
                                            // For sorted criteria, the query is expected to return
                                            // the sort value in column 1 next to the id in column
                                            // 0. The type picks the reader getter: 1 int, 2 and 6
                                            // string, 3 date.
                                            int type = myQueryL[k].type;
                                            RechercheElementResColumn col = new RechercheElementResColumn();
                                            col.id = id;
                                            // Types other than 1, 2, 3 and 6 still store a column
                                            // that carries only the id.
                                            switch (type)
                                            {
                                                case 1:
                                                    if (!myReader3.IsDBNull(1))
                                                    {
                                                        col.valNum = myReader3.GetInt32(1);
                                                    }
                                                    break;
                                                case 2:
                                                case 6:
                                                    if (!myReader3.IsDBNull(1))
                                                    {
                                                        col.valString = myReader3.GetString(1);
                                                    }
                                                    break;
                                                case 3:
                                                    if (!myReader3.IsDBNull(1))
                                                    {
                                                        col.valDate = myReader3.GetDateTime(1);
                                                    }
                                                    break;
                                            }

                                            // An id found by several criteria shares one entry,
                                            // with each criterion writing its own slot k. If the
                                            // same id appears twice in one criterion, the later
                                            // row overwrites the slot.
                                            if (resD.ContainsKey(id))
                                            {
                                                resD[id].columns[k] = col;
                                            }
                                            else
                                            {
                                                RechercheElementRes newR = new RechercheElementRes();
                                                newR.columns = new RechercheElementResColumn[myQueryL.Count];
                                                newR.id = id;
                                                newR.columns[k] = col;
                                                resD.Add(id, newR);
                                            }
                                        }
                                    }

                                    myReader3.Close();
                                    myReader3.Dispose();

                                    // andOr 0 means AND. The first criterion that contributes ids
                                    // seeds resL, and each later AND keeps only ids also present
                                    // in tRes. Example: [3,5,7] followed by an AND with [5,7,9]
                                    // gives [5,7].
                                    if (myQueryL[k].andOr == 0)
                                    {
                                        // An AND criterion with no hits ends the whole search at
                                        // once. resL becomes null even if earlier OR criteria had
                                        // found ids, and later criteria never run.
                                        if (tRes.Count == 0)
                                        {
                                            resL = null;
                                            break;
                                        }

                                        if (resL == null)
                                        {
                                            resL = new List<int>();
                                            resL.AddRange(tRes);
                                        }
                                        else
                                        {
                                            // Intersection keeps resL's existing order. It removes
                                            // every id missing from this criterion's list.
                                            resL.RemoveAll((elem) => !tRes.Contains(elem));
                                        }
                                    }
                                    else
                                    {
                                        // Any nonzero andOr means OR. An OR criterion with no hits
                                        // leaves resL untouched.
                                        if (tRes.Count != 0)
                                        {
                                            if (resL == null)
                                            {
                                                resL = new List<int>();
                                                resL.AddRange(tRes);
                                            }
                                            else
                                            {
                                                // Union appends only the new ids, after the existing
                                                // ones. Continuing the example, [5,7] followed by an
                                                // OR with [7,11] gives [5,7,11].
                                                List<int> diffList = tRes.FindAll((elem) => !resL.Contains(elem));
                                                foreach (int res in diffList)
                                                {
                                                    resL.Add(res);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // On complete
                            if ((resL != null) && (resL.Count > 0))
                            {
                                // mySR is created only when at least one id survives, so an empty
                                // merge returns null and not an empty list.
                                mySR = new List<RechercheElementRes>();

                                for (k = 0; k < resL.Count; k++)
                                {
                                    // Output order follows resL, meaning first-seen order through
                                    // the merges, not the order of resD.
                                    if (resD.ContainsKey(resL[k]))
                                    {
                                        mySR.Add(resD[resL[k]]);
                                    }
                                    else
                                    {
                                        // An id that no sorting criterion touched gets an entry
                                        // with only its id set. Its columns array has one empty slot per criterion.
                                        RechercheElementRes newR = new RechercheElementRes();
                                        // The slot count still equals the number of criteria, so
                                        // the completion pass below can write any index k.
                                        newR.columns = new RechercheElementResColumn[myQueryL.Count];
                                        newR.id = resL[k];
                                        mySR.Add(newR);
                                    }
                                }

                                // On prend les attributs non categorises
                                for (k = 0; k < myQueryL.Count; k++)
                                {
                                    // The second pass handles criteria with an empty query. When
                                    // one has both sort and type set, it looks up that field for
                                    // every result through DoSearchCompleter and stores the value
                                    // in slot k.
                                    if (myQueryL[k].myQuery == "")
                                    {
                                        if ((myQueryL[k].sort != 0) && (myQueryL[k].type != 0))
                                        {
                                            for (int l = 0; l < mySR.Count; l++)
                                            {
                                                // The returned result is written back into the list,
                                                // so the filled column is kept whatever kind of type
                                                // RechercheElementRes is.
                                                mySR[l] = DoSearchCompleter(ref myConnection, mySR[l], myQueryL[k], k);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception err)
                    {
                        // The message goes to the error field and the log. mySR keeps whatever it
                        // held at the failure, which is null if the failure came before
                        // completion.
                        error = err.Message;
                        TELREVEX.AjouteDebug(error);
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

                    if (TELREVEX.traceDuration)
                    {
                        int d2 = (System.Environment.TickCount & Int32.MaxValue) - tickStart;
                        TELREVEX.AjouteDebug("DoSearch: duration of SQL:" + d2.ToString() + "ms");
                    }

                    // The result is null in three cases: no criterion yielded ids, an AND
                    // criterion came up empty, or an exception came before mySR was built.
                    return mySR;
            }
        }

        /// <summary>
        /// Runs one query and returns the non-null integer values of its first column, in reader
        /// order.
        /// </summary>
        public List<int> DoSearchQuery(String myQuery)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return DoSearchQueryCE(myQuery);
                case 2:
                    return DoSearchQuerySQL(myQuery);
                default:
                    List<int> myRes = null;
                    // A null or empty query returns null without opening a connection.
                    if ((myQuery == null) || (myQuery == ""))
                    {
                        return null;
                    }

                    OleDbConnection myConnection = null;

                    int tickStart = System.Environment.TickCount & Int32.MaxValue;

                    try
                    {
                        myConnection = new OleDbConnection(myConnectionStringRead);
                        if (myConnection != null)
                        {
                            myConnection.Open();

                            OleDbCommand myCommand = new OleDbCommand(myQuery);
                            myCommand.Connection = myConnection;
                            OleDbDataReader myReader3 = myCommand.ExecuteReader();
                            while (myReader3.Read())
                            {
                                int id = 0;

                                if (!myReader3.IsDBNull(0))
                                {
                                    id = myReader3.GetInt32(0);
                                    // The list is created lazily, so a query that returns no rows,
                                    // or only DBNull ids, gives null rather than an empty list.
                                    if (myRes == null)
                                        myRes = new List<int>();
                                    myRes.Add(id);
                                }
                            }

                            myReader3.Close();
                            myReader3.Dispose();
                        }
                    }
                    catch (Exception err)
                    {
                        // On error the method returns whatever ids were collected before the
                        // failure, or null if none were.
                        error = err.Message;
                        TELREVEX.AjouteDebug(error);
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

                    if (TELREVEX.traceDuration)
                    {
                        int d2 = (System.Environment.TickCount & Int32.MaxValue) - tickStart;
                        TELREVEX.AjouteDebug("DoSearch: duration of SQL:" + d2.ToString() + "ms");
                    }

                    // The OleDb path logs its timing under the label DoSearch, the same label the
                    // DoSearch method uses.
                    return myRes;
            }
        }
        #endregion

        #region Encode
        /// <summary>
        /// Queues an encode job (typeJob 1, doneJob 0) for numID. It does nothing if a job of that
        /// type for the same numID is still not done. Errors are logged and not thrown.
        /// </summary>
        public void createNewJob(int numID, string filename, int mustVLC, String serverFileName, int dirPictures)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    createNewJobCE(numID, filename, mustVLC, serverFileName, dirPictures);
                break;
                case 2:
                    createNewJobSQL(numID, filename, mustVLC, serverFileName, dirPictures);
                break;
                default:
                    OleDbConnection myConnection = null;

                    int tickStart = System.Environment.TickCount & Int32.MaxValue;

                    try
                    {
                        myConnection = new OleDbConnection(myConnectionString);
                        if (myConnection != null)
                        {
                            myConnection.Open();

                            String myQuery = "";
                            OleDbCommand myCommand;
                            Boolean doit = true;

                            // on regarde si le job existe deja
                            myQuery = "SELECT jobs.[numID] FROM jobs WHERE ( ((jobs.[typeJob])=1) AND ((jobs.[doneJob])=0) AND ((jobs.[numID])=" + numID + ") );";
                            // The duplicate check covers only unfinished type-1 jobs. A finished
                            // job for the same numID does not block a new one.
                            TELREVEX.AjouteDebug("createNewJob myQuery: " + myQuery);
                            myCommand = new OleDbCommand(myQuery);
                            myCommand.Connection = myConnection;
                            OleDbDataReader myReader = myCommand.ExecuteReader();
                            if (myReader.Read())
                            {
                                TELREVEX.AjouteDebug("createNewJob: Job is allready there for this ID!");
                                // When a pending job already exists, no row is inserted and the
                                // new filename and options are discarded.
                                doit = false;
                            }
                            myReader.Close();
                            myReader.Dispose();
                            TELREVEX.AjouteDebug("createNewJob doit: " + doit);

                            if (doit)
                            {
                                // The numeric values are written as quoted literals, for example
                                // '1' and '0', and the database converts them to the column types.
                                myQuery = "INSERT INTO jobs([typeJob],[doneJob],[numID],[v2],[v3],[creationDate],[s1],[s2]) VALUES (";
                                myQuery = myQuery + "'1',";
                                myQuery = myQuery + "'0',";
                                myQuery = myQuery + "'" + numID + "',";
                                myQuery = myQuery + "'" + mustVLC + "',";
                                myQuery = myQuery + "'" + dirPictures + "',";
                                // The creation date is written as a #...# date literal, precise to
                                // the minute, for example #2024-03-05 14:07#. Seconds are dropped.
                                String myDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                                myQuery = myQuery + "#" + myDate + "#,";
                                // The two ? placeholders are OleDb positional parameters. Their
                                // names are ignored, so the order of the Parameters.Add calls
                                // below must match s1 then s2.
                                myQuery = myQuery + "?,";
                                myQuery = myQuery + "?);";
                                TELREVEX.AjouteDebug(myQuery);
                                myCommand = new OleDbCommand(myQuery);
                                // Each parameter is declared as Char with size 255, so longer
                                // filenames may be cut to that length.
                                myCommand.Parameters.Add("@s1", OleDbType.Char, 255).Value = filename;
                                // A null or empty server file name is stored as an empty string,
                                // so s2 is never given a null value.
                                if ((serverFileName == null) || (serverFileName == ""))
                                {
                                    myCommand.Parameters.Add("@s2", OleDbType.Char, 255).Value = "";
                                }
                                else
                                {
                                    myCommand.Parameters.Add("@s2", OleDbType.Char, 255).Value = serverFileName;
                                }
                                myCommand.Connection = myConnection;
                                myCommand.ExecuteNonQuery();
                                myCommand.Dispose();
                            }
                        }
                    }
                    catch (Exception err)
                    {
                        // A failure is only logged. The caller cannot tell whether the job was
                        // inserted.
                        TELREVEX.AjouteDebug("createNewJob error:" + err.Message);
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

                    if (TELREVEX.traceDuration)
                    {
                        int d2 = (System.Environment.TickCount & Int32.MaxValue) - tickStart;
                        TELREVEX.AjouteDebug("createNewJob: duration of SQL: " + d2.ToString() + "ms");
                    }
                break;
            }
        }

        /// <summary>
        /// Returns every row of the jobs table as encodeJob objects, with no filter on typeJob or
        /// doneJob. Returns null when the table is empty or the read fails before the first row.
        /// </summary>
        public List<encodeJob> chercheEncodeJobs()
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return chercheEncodeJobsCE();
                case 2:
                    return chercheEncodeJobsSQL();
                default:
                    List<encodeJob> myRes = null;
                    OleDbConnection myConnection = null;

                    int tickStart = System.Environment.TickCount & Int32.MaxValue;

                    try
                    {
                        myConnection = new OleDbConnection(myConnectionStringRead);
                        if (myConnection != null)
                        {
                            myConnection.Open();

                            // Fields are read by ordinal from SELECT *, so the mapping below
                            // depends on the table's physical column order: counter, typeJob,
                            // doneJob, error, numID, user, two dates, s1 to s8, then v1 to v8.
                            String myQuery = "SELECT * FROM jobs;";

                            OleDbCommand myCommand = new OleDbCommand(myQuery);
                            myCommand.Connection = myConnection;
                            OleDbDataReader myReader = myCommand.ExecuteReader();
                            while (myReader.Read())
                            {
                                // The list is created on the first row read, which is why an empty
                                // table returns null.
                                if (myRes == null)
                                {
                                    myRes = new List<encodeJob>();
                                }
                                encodeJob myJob = new encodeJob();

                                // Each field is copied only when it is not DBNull, so a null
                                // column leaves the encodeJob default for that field.
                                if (!myReader.IsDBNull(0))
                                {
                                    myJob._compteur = myReader.GetInt32(0);
                                }
                                if (!myReader.IsDBNull(1))
                                {
                                    myJob._typeJob = myReader.GetInt32(1);
                                }
                                if (!myReader.IsDBNull(2))
                                {
                                    myJob._doneJob = myReader.GetInt32(2);
                                }
                                if (!myReader.IsDBNull(3))
                                {
                                    myJob._errorJob = myReader.GetString(3);
                                }
                                if (!myReader.IsDBNull(4))
                                {
                                    myJob._numID = myReader.GetInt32(4);
                                }
                                if (!myReader.IsDBNull(5))
                                {
                                    myJob._user = myReader.GetString(5);
                                }
                                if (!myReader.IsDBNull(6))
                                {
                                    myJob.creationDate = myReader.GetDateTime(6);
                                }
                                if (!myReader.IsDBNull(7))
                                {
                                    myJob.effectiveDate = myReader.GetDateTime(7);
                                }

                                // Ordinals 8 to 15 are string fields s1 to s8. createNewJob fills
                                // only s1 and s2.
                                if (!myReader.IsDBNull(8))
                                {
                                    myJob.s1 = myReader.GetString(8);
                                }
                                if (!myReader.IsDBNull(9))
                                {
                                    myJob.s2 = myReader.GetString(9);
                                }
                                if (!myReader.IsDBNull(10))
                                {
                                    myJob.s3 = myReader.GetString(10);
                                }
                                if (!myReader.IsDBNull(11))
                                {
                                    myJob.s4 = myReader.GetString(11);
                                }
                                if (!myReader.IsDBNull(12))
                                {
                                    myJob.s5 = myReader.GetString(12);
                                }
                                if (!myReader.IsDBNull(13))
                                {
                                    myJob.s6 = myReader.GetString(13);
                                }
                                if (!myReader.IsDBNull(14))
                                {
                                    myJob.s7 = myReader.GetString(14);
                                }
                                if (!myReader.IsDBNull(15))
                                {
                                    myJob.s8 = myReader.GetString(15);
                                }

                                // Ordinals 16 to 23 are integer fields v1 to v8. createNewJob sets
                                // v2 from mustVLC and v3 from dirPictures.
                                if (!myReader.IsDBNull(16))
                                {
                                    myJob.v1 = myReader.GetInt32(16);
                                }
                                if (!myReader.IsDBNull(17))
                                {
                                    myJob.v2 = myReader.GetInt32(17);
                                }
                                if (!myReader.IsDBNull(18))
                                {
                                    myJob.v3 = myReader.GetInt32(18);
                                }
                                if (!myReader.IsDBNull(19))
                                {
                                    myJob.v4 = myReader.GetInt32(19);
                                }
                                if (!myReader.IsDBNull(20))
                                {
                                    myJob.v5 = myReader.GetInt32(20);
                                }
                                if (!myReader.IsDBNull(21))
                                {
                                    myJob.v6 = myReader.GetInt32(21);
                                }
                                if (!myReader.IsDBNull(22))
                                {
                                    myJob.v7 = myReader.GetInt32(22);
                                }
                                if (!myReader.IsDBNull(23))
                                {
                                    myJob.v8 = myReader.GetInt32(23);
                                }

                                myRes.Add(myJob);
                            }
                            myReader.Close();
                            myReader.Dispose();
                        }
                    }
                    catch (Exception err)
                    {
                        // If the read fails partway, the jobs already collected are still
                        // returned.
                        TELREVEX.AjouteDebug("chercheEncodeJobs error: " + err.Message);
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

                    if (TELREVEX.traceDuration)
                    {
                        int d2 = (System.Environment.TickCount & Int32.MaxValue) - tickStart;
                        TELREVEX.AjouteDebug("chercheEncodeJobs: duration of SQL: " + d2.ToString() + "ms");
                    }

                    return myRes;
            }
        }
        #endregion

        #region ChangementsMedias
        /// <summary>
        /// Opens a change entry in JournalModif (done 0, lockDate now) for one item on machine
        /// IDMachine, and returns the new row's identity. Returns 0 if anything fails.
        /// </summary>
        public int signaleChangementPourMediaItem(int IDMachine, int numID, int type, String user)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return signaleChangementPourMediaItemCE(IDMachine, numID, type, user);
                case 2:
                    return signaleChangementPourMediaItemSQL(IDMachine, numID, type, user);
                default:
                    int myRes = 0;

                    OleDbConnection myConnection = null;

                    int tickStart = System.Environment.TickCount & Int32.MaxValue;

                    try
                    {
                        myConnection = new OleDbConnection(myConnectionString);
                        if (myConnection != null)
                        {
                            myConnection.Open();

                            OleDbCommand myCommand;
                            // lockDate is precise to the second here, unlike the minute-precise
                            // date in createNewJob, because verifie and cherche compare
                            // JournalModif dates against a caller time.
                            String myDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            String mq = "INSERT INTO JournalModif([IDMachine],[type],[numID],[lockDate],[done],[user]) VALUES (";
                            mq = mq + "'" + IDMachine.ToString() + "',";
                            mq = mq + "'" + type.ToString() + "',";
                            mq = mq + "'" + numID.ToString() + "',";
                            mq = mq + "#" + myDate + "#,";
                            mq = mq + "'0',";
                            // user is the only positional parameter. The machine, type and numID
                            // are formatted into the text as quoted literals.
                            mq = mq + "?);";
                            myCommand = new OleDbCommand(mq);
                            // A null user is stored as an empty string.
                            if (user == null)
                            {
                                myCommand.Parameters.Add("@user", OleDbType.Char, 255).Value = "";
                            }
                            else
                            {
                                myCommand.Parameters.Add("@user", OleDbType.Char, 255).Value = user;
                            }
                            myCommand.Connection = myConnection;
                            myCommand.ExecuteNonQuery();

                            // @@Identity is run on the same connection and command right after the
                            // insert, so it returns the identity generated by that insert. Running
                            // it on another connection would not.
                            String usc = "Select @@Identity";
                            myCommand.CommandText = usc;
                            // The cast assumes ExecuteScalar returns a boxed int. If it does not,
                            // the exception is caught and the method returns 0.
                            myRes = (int)myCommand.ExecuteScalar();

                            myCommand.Dispose();
                        }
                    }
                    catch (Exception err)
                    {
                        TELREVEX.AjouteDebug("signaleChangementPourMediaItem error: " + err.Message);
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

                    if (TELREVEX.traceDuration)
                    {
                        int d2 = (System.Environment.TickCount & Int32.MaxValue) - tickStart;
                        TELREVEX.AjouteDebug("signaleChangementPourMediaItem: duration of SQL: " + d2.ToString() + "ms");
                    }

                    return myRes;
            }
        }

        /// <summary>
        /// Deletes every JournalModif row for this numID and type, whichever machine wrote it and
        /// whether done or not. Errors are only logged.
        /// </summary>
        public void cleanJournalModif(int numID, int type)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    cleanJournalModifCE(numID, type);
                break;
                case 2:
                    cleanJournalModifSQL(numID, type);
                break;
                default:
                    OleDbConnection myConnection = null;

                    int tickStart = System.Environment.TickCount & Int32.MaxValue;

                    try
                    {
                        myConnection = new OleDbConnection(myConnectionString);
                        if (myConnection != null)
                        {
                            myConnection.Open();

                            OleDbCommand myCommand;
                            myCommand = new OleDbCommand("DELETE * FROM JournalModif WHERE (((JournalModif.numID)=" + numID.ToString() + ") AND ((JournalModif.type)=" + type.ToString() + "));");
                            myCommand.Connection = myConnection;
                            myCommand.ExecuteNonQuery();
                            myCommand.Dispose();
                        }
                    }
                    catch (Exception err)
                    {
                        TELREVEX.AjouteDebug("cleanJournalModif error: " + err.Message);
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

                    if (TELREVEX.traceDuration)
                    {
                        int d2 = (System.Environment.TickCount & Int32.MaxValue) - tickStart;
                        TELREVEX.AjouteDebug("cleanJournalModif: duration of SQL: " + d2.ToString() + "ms");
                    }
                break;
            }
        }


        /// <summary>
        /// Closes a change entry. A compteurJournalModif of 0 inserts a complete entry in one step.
        /// Any other value updates the row whose compteur matches, setting unlockDate to now and
        /// storing done.
        /// </summary>
        public void finChangementPourMediaItem(int compteurJournalModif, int done, int IDMachine, int numID, int type, String user)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    finChangementPourMediaItemCE(compteurJournalModif, done, IDMachine, numID, type, user);
                break;
                case 2:
                    finChangementPourMediaItemSQL(compteurJournalModif, done, IDMachine, numID, type, user);
                break;
                default:
                    OleDbConnection myConnection = null;

                    int tickStart = System.Environment.TickCount & Int32.MaxValue;
                    String mq = "";

                    try
                    {
                        myConnection = new OleDbConnection(myConnectionString);
                        if (myConnection != null)
                        {
                            myConnection.Open();

                            OleDbCommand myCommand;
                            String myDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            // With no open entry, lockDate and unlockDate both get the same
                            // current timestamp, so the new row is already unlocked when written.
                            if (compteurJournalModif == 0)
                            {
                                mq = "INSERT INTO JournalModif([IDMachine],[type],[numID],[lockDate],[unlockDate],[done]) VALUES (";
                                mq = mq + "'" + IDMachine.ToString() + "',";
                                mq = mq + "'" + type.ToString() + "',";
                                mq = mq + "'" + numID.ToString() + "',";
                                mq = mq + "#" + myDate + "#,";
                                mq = mq + "#" + myDate + "#,";
                                mq = mq + "'" + done.ToString() + "');";
                            }
                            else
                            {
                                // The update does not change IDMachine, numID, type or user. Those
                                // arguments matter only in the insert branch. An unknown counter
                                // updates no rows and raises no error.
                                mq = "UPDATE JournalModif SET";
                                mq = mq + " JournalModif.[unlockDate]=#" + myDate + "#,JournalModif.[done]='" + done.ToString() + "'";
                                mq = mq + " WHERE ((JournalModif.compteur)=" + compteurJournalModif.ToString() + ");";
                            }

                            myCommand = new OleDbCommand(mq);
                            myCommand.Connection = myConnection;
                            myCommand.ExecuteNonQuery();
                            myCommand.Dispose();
                        }
                    }
                    catch (Exception err)
                    {
                        // The failing SQL text is logged before the message, since mq holds the
                        // complete statement built above.
                        TELREVEX.AjouteDebug("finChangementPourMediaItem myQuery: " + mq);
                        TELREVEX.AjouteDebug("finChangementPourMediaItem error: " + err.Message);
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

                    if (TELREVEX.traceDuration)
                    {
                        int d2 = (System.Environment.TickCount & Int32.MaxValue) - tickStart;
                        TELREVEX.AjouteDebug("finChangementPourMediaItem: duration of SQL: " + d2.ToString() + "ms");
                    }
                break;
            }
        }

        /// <summary>
        /// Reports whether another machine holds or has finished a change on this item. It returns
        /// "" when no such entry exists or the read fails, "changed" when the first match is
        /// finished, and otherwise the user stored on the first match.
        /// </summary>
        public String verifieChangementPourMediaItem(int IDMachine, int numID, int type, DateTime dt)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return verifieChangementPourMediaItemCE(IDMachine, numID, type, dt);
                case 2:
                    return verifieChangementPourMediaItemSQL(IDMachine, numID, type, dt);
                default:
                    String myRes = "";

                    OleDbConnection myConnection = null;

                    int tickStart = System.Environment.TickCount & Int32.MaxValue;

                    try
                    {
                        myConnection = new OleDbConnection(myConnectionStringRead);
                        if (myConnection != null)
                        {
                            myConnection.Open();

                            String myQuery = "SELECT JournalModif.[user],JournalModif.[done] FROM JournalModif WHERE (";
                            // Rows written by IDMachine itself are excluded, so a machine never
                            // sees its own locks or changes.
                            myQuery = myQuery + "((JournalModif.[IDMachine])<>" + IDMachine.ToString() + ") AND ";
                            myQuery = myQuery + "((JournalModif.[type])=" + type.ToString() + ") AND ";
                            myQuery = myQuery + "((JournalModif.[numID])=" + numID.ToString() + ") AND ";
                            // A row matches if it is still open (done 0), or if it is finished
                            // (done 1) with an unlockDate later than dt. Finished rows at or
                            // before dt are ignored.
                            myQuery = myQuery + "((((JournalModif.[done])=0)) OR ";
                            // dt is formatted to the second, so any part of a second is dropped
                            // before the comparison.
                            String myDate = dt.ToString("yyyy-MM-dd HH:mm:ss");
                            myQuery = myQuery + "(((JournalModif.[unlockDate])>#" + myDate + "#) AND ((JournalModif.[done])=1) )));";
                            OleDbCommand myCommand = new OleDbCommand(myQuery);
                            myCommand.Connection = myConnection;
                            OleDbDataReader myReader = myCommand.ExecuteReader();
                            // There is no ORDER BY, so when an open row and a finished row both
                            // match, the database decides which one is read first and therefore
                            // what is returned.
                            if (myReader.Read())
                            {
                                myRes = myReader["user"].ToString();
                                String done = myReader["done"].ToString();
                                // done is read as text and converted with myIntParse. Only a
                                // result of 1 switches the answer to "changed"; an open row
                                // returns its user, which may be an empty string.
                                if (myIntParse(done) == 1)
                                {
                                    myRes = "changed";
                                }
                            }
                            myReader.Close();
                            myReader.Dispose();
                        }
                    }
                    catch (Exception err)
                    {
                        // The log label reads signaleChangementPourMediaItem even though this is
                        // the verify method. Searching the log for verifie will not find these
                        // errors.
                        TELREVEX.AjouteDebug("signaleChangementPourMediaItem error: " + err.Message);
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

                    if (TELREVEX.traceDuration)
                    {
                        int d2 = (System.Environment.TickCount & Int32.MaxValue) - tickStart;
                        TELREVEX.AjouteDebug("verifieChangementPourMediaItem: duration of SQL: " + d2.ToString() + "ms");
                    }

                    return myRes;
            }
        }

        /// <summary>
        /// Returns true when any other machine has finished a change, of any type except 1, after
        /// dt. Returns false when there is none or the query fails. This path logs no duration.
        /// </summary>
        public bool chercheChangementsBool(int IDMachine, DateTime dt)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return chercheChangementsBoolCE(IDMachine, dt);
                case 2:
                    return chercheChangementsBoolSQL(IDMachine, dt);
                default:
                    bool myRes = false;

                    OleDbConnection myConnection = null;

                    try
                    {
                        myConnection = new OleDbConnection(myConnectionStringRead);
                        if (myConnection != null)
                        {
                            myConnection.Open();

                            // DISTINCT on type and numID has no effect on the answer, since only
                            // the presence of a first row is checked.
                            String myQuery = "SELECT DISTINCT JournalModif.[type],JournalModif.[numID] FROM JournalModif WHERE (";
                            myQuery = myQuery + "((JournalModif.[IDMachine])<>" + IDMachine.ToString() + ") AND ";
                            // Entries of type 1 are excluded from this global check.
                            myQuery = myQuery + "((JournalModif.[type])<>1) AND ";
                            String myDate = dt.ToString("yyyy-MM-dd HH:mm:ss");
                            // Only rows with an unlockDate later than dt count. Open entries,
                            // whose unlockDate is left unset by signaleChangementPourMediaItem,
                            // fail the comparison and are not reported here.
                            myQuery = myQuery + "((JournalModif.[unlockDate])>#" + myDate + "#));";
                            OleDbCommand myCommand = new OleDbCommand(myQuery);
                            myCommand.Connection = myConnection;
                            OleDbDataReader myReader = myCommand.ExecuteReader();
                            // A single row is enough to return true, so the reader is not read any
                            // further.
                            if (myReader.Read())
                            {
                                myRes = true;
                            }
                            myReader.Close();
                            myReader.Dispose();
                        }
                    }
                    catch (Exception err)
                    {
                        // The log label also reads signaleChangementPourMediaItem here, not
                        // chercheChangementsBool.
                        TELREVEX.AjouteDebug("signaleChangementPourMediaItem error: " + err.Message);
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

                    // On error myRes keeps its initial false, so a failed query reports no
                    // changes.
                    return myRes;
            }
        }
        #endregion
    }
}
