/*
 * Stores schedules, their elements and the items inside each element in a SQL Server Compact
 * database, and reads them back into SElement and SEItem objects. Reading goes from a schedule to
 * its ScheduleElements rows, ordered by StartTime, and then to each element's ScheduleElementItems
 * rows, ordered by order1. Each row is mapped by column position through readSElementCE or
 * readSEItemCE. Writing goes through effectueModifsCE, which opens one connection and saves
 * parents before children, so a counter produced for a new row can be used as the foreign key of
 * its children. Deletions run after that. Most helpers take an open connection by ref and leave
 * opening and closing to their caller, while effectueModifsCE, readAllSEItemOfSElementCE(int) and
 * deleteDatabaseCE open and dispose their own.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Web.Http;
using System.Web;
using System.Data.SqlClient;
using System.Web.UI;
using System.Data.SqlServerCe;
using System.Globalization;
using Google.Apis.Services;
using Google.Apis.Calendar.v3;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Util.Store;
using Google.Apis.Calendar.v3.Data;
using EventDateTime = Google.Apis.Calendar.v3.Data.EventDateTime;
using Event = Google.Apis.Calendar.v3.Data.Event;
using File = Google.Apis.Drive.v2.Data.File;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
       /// <summary>
       /// Deletes a schedule together with everything under it, children first. It collects the
       /// CompteurSE of every element with this ScheduleID, deletes the items of each of those
       /// elements, then deletes the elements, and finally deletes the Schedules row.
       /// </summary>
       public void detruitScheduleCE( ref SqlCeConnection myConnection, int compteurS)
        {
            // A counter of 0 is taken to mean there is no schedule, so the method returns before
            // logging or running any query.
            if (compteurS == 0)
                return;


            TELREVEX.AjouteDebug("doit detruire Schedule Compteur:" + compteurS);


            SqlCeCommand requeteSQL = new SqlCeCommand("SELECT ScheduleElements.* FROM ScheduleElements WHERE (((ScheduleElements.ScheduleID)=" + compteurS + "));");
            requeteSQL.Connection = myConnection;
            SqlCeDataReader myReader = requeteSQL.ExecuteReader();

            // The element counters are buffered in this list so that the reader can be closed
            // before any delete runs on the same connection.
            List<int> ceil = new List<int>();

            while (myReader.Read())
            {

                // Only column 0 (CompteurSE) is needed here, but the full row mapper is reused to
                // get it.
                SElement se = readSElementCE(myReader);
                ceil.Add(se.CompteurSE);

            }//fin while

            myReader.Close();
            myReader.Dispose();

            if (ceil.Count > 0)
            {
                for (int i = 0; i < ceil.Count; i++)
                {
                    // Items are deleted one element at a time, before their elements. For example,
                    // elements 7 and 9 produce two deletes, one for SEID 7 and one for SEID 9.
                    SqlCeCommand deleteCommand = new SqlCeCommand("DELETE FROM ScheduleElementItems WHERE SEID=" + ceil[i] + ";");

                    deleteCommand.Connection = myConnection;
                    deleteCommand.ExecuteNonQuery();

                    deleteCommand.Dispose();
                }
            }

            // Every element of the schedule is removed in one statement, once nothing below it
            // remains.
            SqlCeCommand deleteCommand2 = new SqlCeCommand("DELETE FROM ScheduleElements WHERE (((ScheduleElements.ScheduleID)=" + compteurS + "));");

            deleteCommand2.Connection = myConnection;
            deleteCommand2.ExecuteNonQuery();

            deleteCommand2.Dispose();

            // The schedule row goes last, after all rows that reference its counter.
            SqlCeCommand deleteCommand3 = new SqlCeCommand("DELETE FROM Schedules WHERE ((CompteurS)=" + compteurS + ");");

            deleteCommand3.Connection = myConnection;
            deleteCommand3.ExecuteNonQuery();

            deleteCommand3.Dispose();
        }


        /// <summary>
        /// Builds a new SElement from the reader's current row by column position: 0 CompteurSE, 1
        /// SEName, 2 StartTime, 3 EndTime, 4 ScheduleID, 5 paramSE. This relies on
        /// "ScheduleElements.*" returning the columns in that order. A NULL column leaves its field
        /// at the value set by the SElement constructor. The reader is neither advanced nor closed
        /// here.
        /// </summary>
        public SElement readSElementCE(SqlCeDataReader myReader)
        {
            SElement se = new SElement();

            if (!myReader.IsDBNull(0))
                se.CompteurSE = myReader.GetInt32(0);

            if (!myReader.IsDBNull(1))
                se.SEName = myReader.GetString(1);

            if (!myReader.IsDBNull(2))
                se._StartTime = myReader.GetDateTime(2);

            if (!myReader.IsDBNull(3))
                se._EndTime = myReader.GetDateTime(3);

            if (!myReader.IsDBNull(4))
                se.ScheduleID = myReader.GetInt32(4);

            if (!myReader.IsDBNull(5))
                se.paramSE = myReader.GetString(5);

            return se;
        }



        /// <summary>
        /// Appends every element of schedule s to s.sel in StartTime order, then loads the items of
        /// each element into that element's _seil. s.sel is not cleared first, so the loop below
        /// also reloads items for any entries already in the list.
        /// </summary>
        public void readAllSElementOfScheduleCE(ref SqlCeConnection myConnection, Schedule s)
        {
            SqlCeCommand requeteSQL = new SqlCeCommand("SELECT ScheduleElements.* FROM ScheduleElements WHERE (((ScheduleElements.ScheduleID)=" + s.CompteurS + ")) ORDER BY ScheduleElements.StartTime;");
            requeteSQL.Connection = myConnection;
            SqlCeDataReader myReader = requeteSQL.ExecuteReader();

            while (myReader.Read())
            {

                SElement se = readSElementCE(myReader);

                s.sel.Add(se);

            }//fin while

            // The element reader is closed before the per-element item queries open their own
            // readers on this connection.
            myReader.Close();
            myReader.Dispose();

            //ensuite on va lire touts les sItem correspondants aux différents SElement
            if (s.sel.Count > 0)
            {
                for (int i = 0; i < s.sel.Count; i++)
                {
                    readAllSEItemOfSElementCE(ref myConnection, s.sel[i]);

                }

            }



        }





        public void creeSElementCE(ref SqlCeConnection myConnection, ref SElement se)
        {
            string s;

            string startT = se._StartTime.ToString("yyyy-MM-dd HH:mm");
            string endT = se._EndTime.ToString("yyyy-MM-dd HH:mm");

            s = "INSERT INTO ScheduleElements([SEName],[StartTime],[EndTime],[ScheduleID],[paramSE]) VALUES (";
            s += "?,";
            s += "'" + startT + "',";
            s += "'" + endT + "',";
            s += "'" + se.ScheduleID + "',";
            s += "?);";

            TELREVEX.AjouteDebug("creeSElement:" + s);

            // A null name or a null paramSE is replaced by an empty string, and the replacement
            // stays in the caller's se.
            if (se.SEName == null)
                se.SEName = "";

            if (se.paramSE == null)
                se.paramSE = "";


            SqlCeCommand myCommand = new SqlCeCommand(s);
            // The name parameter is declared with a size of 50 characters.
            myCommand.Parameters.Add("@SEName", System.Data.SqlDbType.NVarChar, 50).Value = se.SEName;

            // After the replacement above, this branch only triggers on an empty paramSE, which is
            // sent as an empty string with a size of 255.
            if ((se.paramSE == null) || (se.paramSE == ""))
            {
                //voir en dessous comme on traite la nullite pour une colonne
                myCommand.Parameters.Add("@paramSE", System.Data.SqlDbType.NVarChar, 255).Value = "";
            }
            else
            {
                //il faut ajouter un nvarchar qui sera exactement de la taille de la string utilise
                int l = se.paramSE.Length;
                l++;//un peu de marge
                // The declared size is twice (length + 1). For example, a 10-character paramSE
                // gives l = 11 and a size of 22.
                myCommand.Parameters.Add("@paramSE", System.Data.SqlDbType.NVarChar, 2 * l).Value = se.paramSE;
            }

            myCommand.Connection = myConnection;
            myCommand.ExecuteNonQuery();

            // The same command and connection are reused right after the insert, to read the
            // identity value generated for this row.
            s = "Select @@Identity";
            myCommand.CommandText = s;
            se.CompteurSE = System.Convert.ToInt32(myCommand.ExecuteScalar());

            myCommand.Dispose();
        }


        /// <summary>
        /// Rewrites the name, times and paramSE of the row whose CompteurSE equals se.CompteurSE.
        /// ScheduleID is not in the SET list, so this call never changes which schedule an element
        /// belongs to. If no row matches, nothing changes and nothing is reported.
        /// </summary>
        public void updateSElementCE(ref SqlCeConnection myConnection, ref SElement se)
        {


            string s;



            string startT = se._StartTime.ToString("yyyy-MM-dd HH:mm");
            string endT = se._EndTime.ToString("yyyy-MM-dd HH:mm");

            s = "UPDATE ScheduleElements SET [SEName]=?,";
            s += " [StartTime]='" + startT + "',";
            s += " [EndTime]='" + endT + "',";
            s += " [paramSE]=?";


            s += " WHERE (([CompteurSE])=" + se.CompteurSE + ");";

            TELREVEX.AjouteDebug("updateSElement:" + s);


            // Only SEName is normalized here. A null paramSE is handled by the empty-string branch
            // below, without being written back to se.
            if (se.SEName == null)
                se.SEName = "";





            SqlCeCommand myCommand = new SqlCeCommand(s);
            myCommand.Parameters.Add("@SEName", System.Data.SqlDbType.NVarChar, 50).Value = se.SEName;

            // An empty or null paramSE is sent as an empty string with a size of 255. Otherwise
            // the size is 2 × (length + 1), as in creeSElementCE.
            if ((se.paramSE == null) || (se.paramSE == ""))
            {
                //voir en dessous comme on traite la nullite pour une colonne
                myCommand.Parameters.Add("@paramSE", System.Data.SqlDbType.NVarChar, 255).Value = "";
            }
            else
            {
                //il faut ajouter un nvarchar qui sera exactement de la taille de la string utilise
                int l = se.paramSE.Length;
                l++;//un peu de marge
                myCommand.Parameters.Add("@paramSE", System.Data.SqlDbType.NVarChar, 2 * l).Value = se.paramSE;
            }

            myCommand.Connection = myConnection;
            myCommand.ExecuteNonQuery();
            myCommand.Dispose();
        }


        /// <summary>
        /// Chooses between insert and update for se. A CompteurSE of 0 marks an element that has
        /// never been saved: it takes scheduleID as its parent and is inserted. Otherwise the row
        /// is looked up and updated if it is found. If it is not found, it is inserted with a fresh
        /// counter and keeps its own ScheduleID, not scheduleID. For example, an element with
        /// counter 42 whose row is gone is re-inserted and gets a new counter.
        /// </summary>
        public void updateSElementOuCreeCE(ref SqlCeConnection myConnection, ref SElement se, int scheduleID)
        {
            if (se.CompteurSE == 0)
            {
                se.ScheduleID = scheduleID;
                creeSElementCE(ref myConnection, ref se);
                return;
            }


            SqlCeCommand requeteSQL = new SqlCeCommand("SELECT ScheduleElements.* FROM ScheduleElements WHERE (((ScheduleElements.CompteurSE)=" + se.CompteurSE + "));");
            requeteSQL.Connection = myConnection;
            SqlCeDataReader myReader = requeteSQL.ExecuteReader();

            // The reader is closed on both paths before the update or insert runs on this
            // connection.
            if (myReader.Read())
            {
                myReader.Close();
                myReader.Dispose();
                updateSElementCE(ref myConnection, ref se);
                return;
            }

            myReader.Close();
            myReader.Dispose();
            //sinon c'est que c'est une création
            creeSElementCE(ref myConnection, ref se);
        }










        /// <summary>
        /// Deletes one element row and then every item whose SEID points to it. Unlike in
        /// detruitScheduleCE, the parent goes first here. Both deletes run in every case, and a
        /// counter with no matching rows simply affects nothing.
        /// </summary>
        public void detruitSElementCE(ref SqlCeConnection myConnection, int compteurSE)

        {



            TELREVEX.AjouteDebug("doit detruire SElement Compteur:" + compteurSE);



            SqlCeCommand deleteCommand = new SqlCeCommand("DELETE FROM ScheduleElements WHERE ((CompteurSE)=" + compteurSE + ");");

            deleteCommand.Connection = myConnection;
            deleteCommand.ExecuteNonQuery();

            deleteCommand.Dispose();

           
            // Removes the items of the deleted element by their SEID.
            SqlCeCommand deleteCommand2 = new SqlCeCommand("DELETE FROM ScheduleElementItems WHERE ((SEID)=" + compteurSE + ");");
            deleteCommand2.Connection = myConnection;
            deleteCommand2.ExecuteNonQuery();

            deleteCommand2.Dispose();


        }









        /// <summary>
        /// Builds a new SEItem from the reader's current ScheduleElementItems row by position: 0
        /// CompteurSEI, 1 SEID, 2 MediaItemID, 3 typeSEI, 4 order1 (stored in order), 5 condSEI, 6
        /// duration, 7 paramSEI. NULL columns leave the constructor's values in place.
        /// </summary>
        public SEItem readSEItemCE(SqlCeDataReader myReader)
        {
            SEItem sei = new SEItem();

            if (!myReader.IsDBNull(0))
                sei.CompteurSEI = myReader.GetInt32(0);

            if (!myReader.IsDBNull(1))
                sei.SEID = myReader.GetInt32(1);

            if (!myReader.IsDBNull(2))
                sei.MediaItemID = myReader.GetInt32(2);

            if (!myReader.IsDBNull(3))
                sei.typeSEI = myReader.GetInt32(3);

            if (!myReader.IsDBNull(4))
                sei.order = myReader.GetInt32(4);

            if (!myReader.IsDBNull(5))
                sei._condSEI = myReader.GetString(5);

            if (!myReader.IsDBNull(6))
                sei._duration = myReader.GetInt32(6);

            if (!myReader.IsDBNull(7))
                sei._paramSEI = myReader.GetString(7);

            return sei;
        }





        /// <summary>
        /// Appends every item whose SEID equals se.CompteurSE to se._seil, in order1 order, using
        /// the caller's open connection. The list is not cleared first.
        /// </summary>
        public void readAllSEItemOfSElementCE(ref SqlCeConnection myConnection, SElement se)
        {
            int l;

            l = se.CompteurSE;



            SqlCeCommand requeteSQL = new SqlCeCommand("SELECT * FROM ScheduleElementItems WHERE SEID=" + l + " ORDER BY order1;");
            requeteSQL.Connection = myConnection;
            SqlCeDataReader myReader = requeteSQL.ExecuteReader();

            while (myReader.Read())
            {
                SEItem sei = readSEItemCE(myReader);

                se._seil.Add(sei);

            }//fin while

            myReader.Close();
            myReader.Dispose();
        }




        /// <summary>
        /// Opens its own connection with myConnectionStringRead and returns the items of element
        /// compteur in order1 order. It returns null for 0 and an empty list when there are no
        /// items. On an exception it keeps the message in error and returns whatever was read
        /// before the failure.
        /// </summary>
        public List<SEItem> readAllSEItemOfSElementCE(int compteur)
        {
            if (compteur == 0)
                return null;

            List<SEItem> _seil = new List<SEItem>();


            SqlCeConnection myConnection = null;

            // Masking with Int32.MaxValue clears the sign bit, so the tick value used for timing
            // is never negative.
            int tickStart = System.Environment.TickCount & Int32.MaxValue;
            try
            {

                myConnection = new SqlCeConnection(myConnectionStringRead);

                if (myConnection != null)
                {

                    myConnection.Open();



                    int l;

                    l = compteur;


                    SqlCeCommand requeteSQL = new SqlCeCommand("SELECT ScheduleElementItems.* FROM ScheduleElementItems WHERE (((ScheduleElementItems.SEID)=" + l + ")) ORDER BY ScheduleElementItems.order1;");
                    requeteSQL.Connection = myConnection;
                    SqlCeDataReader myReader = requeteSQL.ExecuteReader();

                    while (myReader.Read())
                    {
                        SEItem sei = readSEItemCE(myReader);

                        _seil.Add(sei);

                    }//fin while

                    myReader.Close();
                    myReader.Dispose();
                }


            }
            catch (Exception e)
            {
                // The failure is not rethrown. The caller only sees a shorter or empty list, and
                // the message in error.
                error = e.Message;

            }


            finally
            {
                // The connection is closed if it is still open and then disposed, whether or not
                // the query succeeded.
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }


            }


            if (TELREVEX.traceDuration)
            {
                int tickEnd = System.Environment.TickCount & Int32.MaxValue;
                // Elapsed milliseconds between the two masked tick readings, logged only when
                // traceDuration is set.
                int duration = tickEnd - tickStart;
                TELREVEX.AjouteDebug("readAllSEItemOfSElement: duration of SQL: " + duration + "ms");
            }


            return _seil;
        }



        /// <summary>
        /// Inserts sei as a new ScheduleElementItems row and stores the key generated for it in
        /// sei.CompteurSEI. The numeric fields are written into the SQL text as quoted values.
        /// condSEI and paramSEI fill the two ? placeholders, in the order their parameters are
        /// added. Unlike creeSElementCE, null strings are not written back to the object; they are
        /// only sent as empty strings.
        /// </summary>
        public void creeSEItemCE(ref SqlCeConnection myConnection, ref SEItem sei)
        {
            string s;



            s = "INSERT INTO ScheduleElementItems([SEID],[MediaItemID],[typeSEI],[order1],[condSEI],[duration],[paramSEI]) VALUES (";
            s += "'" + sei.SEID + "',";
            s += "'" + sei.MediaItemID + "',";
            s += "'" + sei.typeSEI + "',";
            s += "'" + sei.order + "',";
            s += "?,";
            s += "'" + sei._duration + "',";
            s += "?);";

            TELREVEX.AjouteDebug("creeSEItem:" + s);

            SqlCeCommand myCommand = new SqlCeCommand(s);

            // An empty or null condSEI is sent as an empty string with a size of 255. Otherwise
            // the size is 2 × (length + 1): for example, 4 characters give 10.
            if ((sei._condSEI == null) || (sei._condSEI == ""))
            {
                //voir en dessous comme on traite la nullite pour une colonne
                myCommand.Parameters.Add("@condSEI", System.Data.SqlDbType.NVarChar, 255).Value = "";
            }
            else
            {
                //il faut ajouter un nvarchar qui sera exactement de la taille de la string utilise
                int l = sei._condSEI.Length;
                l++;//un peu de marge
                myCommand.Parameters.Add("@condSEI", System.Data.SqlDbType.NVarChar, 2 * l).Value = sei._condSEI;
            }


            if ((sei._paramSEI == null) || (sei._paramSEI == ""))
            {
                //voir en dessous comme on traite la nullite pour une colonne
                myCommand.Parameters.Add("@paramSEI", System.Data.SqlDbType.NVarChar, 255).Value = "";
            }
            else
            {
                //il faut ajouter un nvarchar qui sera exactement de la taille de la string utilise
                int l = sei._paramSEI.Length;
                l++;//un peu de marge
                myCommand.Parameters.Add("@paramSEI", System.Data.SqlDbType.NVarChar, 2 * l).Value = sei._paramSEI;
            }


            myCommand.Connection = myConnection;
            myCommand.ExecuteNonQuery();


            // The generated key is read back on the same connection right after the insert.
            s = "Select @@Identity";
            myCommand.CommandText = s;
            sei.CompteurSEI = System.Convert.ToInt32(myCommand.ExecuteScalar());

            myCommand.Dispose();
        }


        /// <summary>
        /// Rewrites every column except SEID in the row whose CompteurSEI equals sei.CompteurSEI,
        /// so an update never moves an item to another element.
        /// </summary>
        public void updateSEItemCE(ref SqlCeConnection myConnection, ref SEItem sei)

        {
            string s;


            s = "UPDATE ScheduleElementItems SET [MediaItemID]='" + sei.MediaItemID + "',[typeSEI]='" + sei.typeSEI + "',[order1]='" + sei.order + "',[condSEI]=?,[duration]='" + sei._duration + "',[paramSEI]=?";


            s += " WHERE (([CompteurSEI])=" + sei.CompteurSEI + ");";

            TELREVEX.AjouteDebug("updateSEItem:" + s);

            SqlCeCommand myCommand = new SqlCeCommand(s);



            // Both strings are sized the same way as in creeSEItemCE, with empty or null values
            // becoming an empty string of size 255.
            if ((sei._condSEI == null) || (sei._condSEI == ""))
            {
                //voir en dessous comme on traite la nullite pour une colonne
                myCommand.Parameters.Add("@condSEI", System.Data.SqlDbType.NVarChar, 255).Value = "";
            }
            else
            {
                //il faut ajouter un nvarchar qui sera exactement de la taille de la string utilise
                int l = sei._condSEI.Length;
                l++;//un peu de marge
                myCommand.Parameters.Add("@condSEI", System.Data.SqlDbType.NVarChar, 2 * l).Value = sei._condSEI;
            }


            if ((sei._paramSEI == null) || (sei._paramSEI == ""))
            {
                //voir en dessous comme on traite la nullite pour une colonne
                myCommand.Parameters.Add("@paramSEI", System.Data.SqlDbType.NVarChar, 255).Value = "";
            }
            else
            {
                //il faut ajouter un nvarchar qui sera exactement de la taille de la string utilise
                int l = sei._paramSEI.Length;
                l++;//un peu de marge
                myCommand.Parameters.Add("@paramSEI", System.Data.SqlDbType.NVarChar, 2 * l).Value = sei._paramSEI;
            }



            myCommand.Connection = myConnection;
            myCommand.ExecuteNonQuery();
            myCommand.Dispose();
        }


        /// <summary>
        /// Makes the same insert-or-update choice as updateSElementOuCreeCE. A counter of 0 takes
        /// SEID as its parent and is inserted, an existing row is updated, and a non-zero counter
        /// with no row is inserted while keeping sei's own SEID.
        /// </summary>
        public void updateSEItemOuCreeCE(ref SqlCeConnection myConnection, ref SEItem sei, int SEID)
        {
            if (sei.CompteurSEI == 0)
            {
                sei.SEID = SEID;
                creeSEItemCE(ref myConnection, ref sei);
                return;
            }



            SqlCeCommand requeteSQL = new SqlCeCommand("SELECT ScheduleElementItems.* FROM ScheduleElementItems WHERE (((ScheduleElementItems.CompteurSEI)=" + sei.CompteurSEI + "));");
            requeteSQL.Connection = myConnection;
            SqlCeDataReader myReader = requeteSQL.ExecuteReader();

            // The reader is closed before the update or insert runs.
            if (myReader.Read())
            {
                myReader.Close();
                myReader.Dispose();
                updateSEItemCE(ref myConnection, ref sei);
                return;
            }

            myReader.Close();
            myReader.Dispose();
            //sinon c'est que c'est une création
            creeSEItemCE(ref myConnection, ref sei);
        }








        /// <summary>
        /// Deletes a single item row by CompteurSEI and leaves its element untouched.
        /// </summary>
        public void detruitSEItemCE(ref SqlCeConnection myConnection, int compteurSEI)

        {



            TELREVEX.AjouteDebug("doit detruire SEItem Compteur:" + compteurSEI);


            


            SqlCeCommand deleteCommand = new SqlCeCommand("DELETE FROM ScheduleElementItems WHERE ((CompteurSEI)=" + compteurSEI + ");");

            deleteCommand.Connection = myConnection;
            deleteCommand.ExecuteNonQuery();

            deleteCommand.Dispose();

           
        }






        /// <summary>
        /// Applies a batch of changes held in vAM on one connection. The steps run in this order:
        /// schedules with their nested elements and items, then standalone elements with their
        /// items, then standalone items, and finally deletions. Parents are written before their
        /// children, so a counter just assigned to a new element is in se.CompteurSE when its items
        /// are saved. An exception stops the remaining steps and its message is stored in error and
        /// logged. No transaction is used, so statements that already ran stay applied.
        /// </summary>
        public void effectueModifsCE(valiseAModif vAM)
        {
            TELREVEX.AjouteDebug("effectueModifs");


            int tickStart = System.Environment.TickCount & Int32.MaxValue;


            int l, k, l2;
            SqlCeConnection myConnection = null;

            try
            {



                // Uses myConnectionString, not the read string used by
                // readAllSEItemOfSElementCE(int).
                myConnection = new SqlCeConnection(myConnectionString);

                if (myConnection != null)
                {

                    myConnection.Open();

                    List<Schedule> liste = vAM.sl;
                    if (liste != null)
                        if (liste.Count > 0)
                        {

                            for (l = 0; l < liste.Count; l++)
                            {
                                Schedule s = liste[l];

                                if (s != null)
                                {
                                    // s is passed by ref, and its CompteurS is read right after
                                    // this call to act as the parent of its elements.
                                    updateScheduleOuCreeCE(ref myConnection, ref s);

                                    if (s.sel != null)
                                        if (s.sel.Count > 0)
                                        {
                                            for (k = 0; k < s.sel.Count; k++)
                                            {

                                                SElement se = s.sel[k];

                                                // The schedule's counter becomes the parent only
                                                // when se is new. Afterwards, se.CompteurSE holds
                                                // the element's counter (newly generated if it was
                                                // inserted) and acts as the parent of its items.
                                                updateSElementOuCreeCE(ref myConnection, ref se, s.CompteurS);


                                                if (se._seil != null)
                                                    if (se._seil.Count > 0)
                                                    {
                                                        for (l2 = 0; l2 < se._seil.Count; l2++)
                                                        {
                                                            SEItem sei = se._seil[l2];
                                                            // Items flagged lie are skipped and are not written
                                                            // by this method.
                                                            if (!sei.lie)
                                                                updateSEItemOuCreeCE(ref myConnection, ref sei, se.CompteurSE);

                                                        }

                                                    }


                                            }

                                        }
                                }

                            }

                        }

                    List<SElement> liste3 = vAM.se;
                    if (liste3 != null)
                        if (liste3.Count > 0)
                        {
                            for (l = 0; l < liste3.Count; l++)
                            {

                                SElement se = liste3[l];

                                // A standalone element uses its own ScheduleID as its parent when
                                // it is created.
                                updateSElementOuCreeCE(ref myConnection, ref se, se.ScheduleID);


                                if (se._seil != null)
                                    if (se._seil.Count > 0)
                                    {
                                        for (l2 = 0; l2 < se._seil.Count; l2++)
                                        {
                                            SEItem sei = se._seil[l2];
                                            if (!sei.lie)
                                                updateSEItemOuCreeCE(ref myConnection, ref sei, se.CompteurSE);

                                        }

                                    }

                            }

                        }


                    List<SEItem> liste2 = vAM.sei;
                    if (liste2 != null)
                        if (liste2.Count > 0)
                        {

                            for (l = 0; l < liste2.Count; l++)
                            {

                                SEItem sei = liste2[l];
                                // A standalone item uses its own SEID as its parent. Items flagged
                                // lie are skipped, as above.
                                if (!sei.lie)
                                    updateSEItemOuCreeCE(ref myConnection, ref sei, sei.SEID);

                            }

                        }


                   
                    //les détruires avant les liens
                   if (vAM.SElementAVirer!=null)
                        if (vAM.SElementAVirer.Count>0)
                        {
                            // Deletions run only after all saves. An element or item that is both
                            // saved and listed here therefore ends up deleted.
                            for (l=0;l<vAM.SElementAVirer.Count;l++)
                            {
                                detruitSElementCE(ref myConnection, vAM.SElementAVirer[l]);
                            }
                        }

                    if (vAM.SEItemAVirer != null)
                        if (vAM.SEItemAVirer.Count > 0)
                        {
                            for (l = 0; l < vAM.SEItemAVirer.Count; l++)
                            {
                                // Items are deleted one at a time by their own counter.
                                detruitSEItemCE(ref myConnection, vAM.SEItemAVirer[l]);
                            }
                        }

                    if (vAM.ScheduleAVirer != null)
                        if (vAM.ScheduleAVirer.Count > 0)
                        {
                            for (l = 0; l < vAM.ScheduleAVirer.Count; l++)
                            {
                                // Whole schedules are deleted last, with their elements and items.
                                // A counter of 0 is ignored by detruitScheduleCE.
                                detruitScheduleCE(ref myConnection, vAM.ScheduleAVirer[l]);
                            }
                        }



                }


            }
            catch (Exception e)
            {
                // Any failure ends the batch here, and nothing is rethrown to the caller.
                error = e.Message;
                TELREVEX.AjouteDebug("effectueModifsCE: error:" + error);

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


            if (TELREVEX.traceDuration)
            {
                int tickEnd = System.Environment.TickCount & Int32.MaxValue;
                int duration = tickEnd - tickStart;
                // Elapsed milliseconds for the whole batch, logged only when traceDuration is set.
                TELREVEX.AjouteDebug("effectueModifs: duration of SQL: " + duration + "ms");
            }

            TELREVEX.AjouteDebug("effectueModifs fin");
        }

















        /// <summary>
        /// Counts the rows in Companies and calls resetDatabase(myCompanyID) only when there are at
        /// least two, returning whether it did. With zero or one company it returns false without
        /// resetting. It also returns false when the count query fails before reaching two rows,
        /// because the exception is silently swallowed.
        /// </summary>
        public bool deleteDatabaseCE(int myCompanyID)
        {


            SqlCeConnection myConnection = null;


            int tickStart = System.Environment.TickCount & Int32.MaxValue;
            int compteur = 0;


            try
            {

                myConnection = new SqlCeConnection(myConnectionString);

                if (myConnection != null)
                {

                    myConnection.Open();

                    SqlCeCommand requeteSQL = new SqlCeCommand("SELECT * FROM Companies;");
                    requeteSQL.Connection = myConnection;
                    // CommandBehavior.CloseConnection closes the connection together with the
                    // reader, so the finally block finds the connection already closed and only
                    // disposes it.
                    SqlCeDataReader myReader = requeteSQL.ExecuteReader(CommandBehavior.CloseConnection);

                    while (myReader.Read())
                    {
                        // Only the number of rows matters; no column is read.
                        compteur++;

                    }//fin while


                    myReader.Close();
                    myReader.Dispose();
                }


            }
            catch (Exception)
            {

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


            if (TELREVEX.traceDuration)
            {
                int tickEnd = System.Environment.TickCount & Int32.MaxValue;
                int duration = tickEnd - tickStart;
                TELREVEX.AjouteDebug("deleteDatabase: duration of SQL: " + duration + "ms");
            }

            // With, for example, a single company the count is 1 and the method returns false
            // without calling resetDatabase.
            if (compteur < 2)
                return false;

            resetDatabase(myCompanyID);


            return true;

        }


        //pour puller proprement toutes les infos avec les jointures
        public RechercheElementRes DoSearchCompleterCE(ref SqlCeConnection myConnection, RechercheElementRes source, RechercheElementInfoT search, int colonne)
        {

            // Reads the value of field search.numeroChamp for record source.id from the table that
            // matches search.type: 1 RensNum, 2 RensString, 6 RensMemo, 3 RensDate. The value is
            // stored in reponse.columns[colonne]. reponse is the same object as source, so source
            // itself is modified and returned.
            RechercheElementRes reponse = source;
            string comsql = "";


            switch (search.type)
            {
                case 1:
                    comsql = "SELECT RensNum.[val] FROM RensNum WHERE (((RensNum.[numeroChamp])=" + search.numeroChamp + ") AND ((RensNum.[numId])=" + source.id + "))";
                    break;
                case 2:
                    comsql = "SELECT RensString.[datas] FROM RensString WHERE (((RensString.[numeroChamp])=" + search.numeroChamp + ") AND ((RensString.[numId])=" + source.id + "))";
                    break;
                case 6:
                    comsql = "SELECT RensMemo.[val] FROM RensMemo WHERE (((RensMemo.[numeroChamp])=" + search.numeroChamp + ") AND ((RensMemo.[numId])=" + source.id + "))";
                    break;
                case 3:
                    comsql = "SELECT RensDate.[val] FROM RensDate WHERE (((RensDate.[numeroChamp])=" + search.numeroChamp + ") AND ((RensDate.[numId])=" + source.id + "))";
                    break;

                // For any other type, no query runs and source is returned unchanged.
                default:
                    return reponse;
            }



            SqlCeCommand requeteSQL = new SqlCeCommand(comsql);
            requeteSQL.Connection = myConnection;
            SqlCeDataReader myReader = requeteSQL.ExecuteReader();

            // Only the first matching row is used. When no row matches, the slot in columns is
            // left as it was.
            if (myReader.Read())
            {
                // The new column carries the record's id. If the value is NULL, the slot is still
                // replaced, holding just that id.
                RechercheElementResColumn res = new RechercheElementResColumn();
                res.id = reponse.id;

                switch (search.type)
                {
                    case 1:
                        if (!myReader.IsDBNull(0))
                        {
                            res.valNum = myReader.GetInt32(0);

                        }
                        break;
                    // Types 2 and 6 both read a string: RensString.datas for type 2 and
                    // RensMemo.val for type 6.
                    case 2:
                    case 6:
                        if (!myReader.IsDBNull(0))
                        {
                            res.valString = myReader.GetString(0);

                        }
                        break;

                    case 3:
                        if (!myReader.IsDBNull(0))
                        {
                            res.valDate = myReader.GetDateTime(0);

                        }
                        break;



                }

                // colonne has to be a valid index into reponse.columns, since the result is stored
                // at that position.
                reponse.columns[colonne] = res;

            }


            myReader.Close();
            myReader.Dispose();

            return reponse;



        }




    }
}
