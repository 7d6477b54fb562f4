/*
 * Reads and writes schedules in SQL Server, plus a user group list and a search cell filler.
 * Schedules sit in Schedules, their elements in ScheduleElements (linked by ScheduleID) and
 * element items in ScheduleElementItems (linked by SEID). Row readers map columns by position into
 * objects. Create methods insert a row and then read the new identity back into the object passed
 * by ref, and the OuCree methods choose create or update from a zero counter or a missing row.
 * effectueModifsSQL runs a whole batch over one connection: parents are written before children so
 * new ids flow down, and deletions run after all writes. Methods taking a connection by ref expect
 * it already open; getTELREVEXUserGroupListSQL, the int overload of readAllSEItemOfSElementSQL,
 * effectueModifsSQL and deleteDatabaseSQL open and close their own.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Globalization;

using System.Threading;

namespace QuaviZo.sources
{
		// Classe BraraLinLocalDatabase pour SQL Server
	public partial class BraraLinLocalDatabase
	{//***************************************************
		//*                Utilisation SQL Server           *
		//***************************************************
		
        // Liste des UserGroup recuperee dans la base de donnees (SQL Server)
        public List<TELREVEXUserGroup> getTELREVEXUserGroupListSQL()
        {
            // Vars locales
            List<TELREVEXUserGroup> tempTELREVEXUsersGroups = new List<TELREVEXUserGroup>();
            // Declared outside the try so the finally block can close and dispose the connection
            // whether opening, reading or mapping throws.
            SqlConnection pmyConnection = null;
            // Masking with Int32.MaxValue clears the sign bit, so the start value is not negative;
            // a raw tick count of -5 becomes 2147483643. The same mask is applied to the end
            // reading before the two are subtracted.
            int startTimer = Environment.TickCount & Int32.MaxValue;

            // code
            try
            {
                // Uses the read connection string, while effectueModifsSQL and deleteDatabaseSQL
                // use myConnectionString.
                pmyConnection = new SqlConnection(myConnectionStringRead);
                if (pmyConnection != null)
                {
                    // Ouvrir la base de donn?es
                    pmyConnection.Open();

                    // Columns are read by position below, so the usersgroups column order matters:
                    // 0 counter, 1 name, 2 description, 3 log, then the rights flags from column 4
                    // on. Ordering by name sets the order of the returned list.
                    SqlCommand tempCmd22 = new SqlCommand("SELECT * FROM usersgroups ORDER BY usersgroups.name;");
                    tempCmd22.Connection = pmyConnection;
                    SqlDataReader myReader11 = tempCmd22.ExecuteReader();
                    while (myReader11.Read())
                    {	// Remplir TELREVEXUsersGroup
                        TELREVEXUserGroup tempTELREVEXUsersGroups2 = new TELREVEXUserGroup();
                        // Each field is set only when its column is not NULL; a NULL leaves the
                        // value the TELREVEXUserGroup constructor gave it.
                        if (!myReader11.IsDBNull(0))
                        {
                            tempTELREVEXUsersGroups2.Compteur = myReader11.GetInt32(0);
                        }
                        if (!myReader11.IsDBNull(1))
                        {
                            tempTELREVEXUsersGroups2.Name = myReader11.GetString(1);
                        }
                        if (!myReader11.IsDBNull(2))
                        {
                            tempTELREVEXUsersGroups2.description = myReader11.GetString(2);
                        }
                        if (!myReader11.IsDBNull(3))
                        {
                            tempTELREVEXUsersGroups2.log = myReader11.GetInt32(3);
                        }
                        // Maps columns 4 to 42 onto Rights[1] to Rights[39]; Rights[0] is not set
                        // here. The loop stops at the first NULL flag: if column 10 is the first
                        // NULL, Rights[1] to Rights[6] are filled and the rest keep their
                        // defaults. Rights must hold at least 40 entries, and the row must have a
                        // NULL flag or all 43 columns, otherwise the indexing throws and the catch
                        // ends the read.
                        for (int i = 1; i < 40; i++)
                        {	// Droits (userrights)
                            if (myReader11.IsDBNull(3 + i))
                            { break; }
                            tempTELREVEXUsersGroups2.Rights[i] = myReader11.GetBoolean(3 + i);
                        }
                        // Groups are appended as they are read, so when a later row throws, the
                        // list still holds every group read before the failure and is returned as
                        // is.
                        tempTELREVEXUsersGroups.Add(tempTELREVEXUsersGroups2);
                    }
                    myReader11.Close(); myReader11.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Nothing is rethrown: the message is kept in the shared error field and written
                // to the debug log, and the method goes on to return what it has.
                error = ex.Message;
                TELREVEX.AjouteDebug("getTELREVEXUserGroupListCE: error:" + error);
            }
            finally
            { 
                // fermer la connection
                if (pmyConnection != null)
                {
                    // Close is called only when the connection actually reached Open, which is not
                    // the case when Open itself threw; Dispose runs either way.
                    if (pmyConnection.State == ConnectionState.Open) pmyConnection.Close();
                    pmyConnection.Dispose();
                }
            }

            // The duration covers opening, reading and closing, and is logged only when
            // TELREVEX.traceDuration is set.
            if (TELREVEX.traceDuration)
            {
                // Timer
                int tempDuration = (Environment.TickCount & Int32.MaxValue) - startTimer;
                TELREVEX.AjouteDebug("getTELREVEXUserGroupList: duration of SQL: " + tempDuration.ToString() + "ms");
            }
            // The result is not null: an empty list means either no groups or a failure before the
            // first row, and only the error field tells these apart.
            return tempTELREVEXUsersGroups;
        }

        // Read a Schedule  (SQL Server)
        public Schedule readScheduleSQL(SqlDataReader myReader)
        {
            // Expects the reader on a Schedules row with columns 0 to 6 in the order CompteurS,
            // SName, SDay, SDefaultSchedule, SType, SDValid, SLevel. No column is checked for NULL
            // here, unlike the element and item readers, so a NULL in any of them makes its Get
            // call throw.
            Schedule theSchedule;
            theSchedule = new Schedule();
            theSchedule.CompteurS = myReader.GetInt32(0);
            theSchedule.SName = myReader.GetString(1);
            theSchedule.SDay = myReader.GetDateTime(2);
            theSchedule.SDefaultSchedule = myReader.GetInt32(3);
            theSchedule.SType = myReader.GetInt32(4);
            theSchedule.SDValid = myReader.GetDateTime(5);
            theSchedule.SLevel = myReader.GetInt32(6);
            // The two search fields start at zero for every schedule read from the table; no
            // column fills them.
            theSchedule.STypeTrouve = 0;
            theSchedule.TrouveCompteurS = 0;

            // return theSchedule
            return theSchedule;
        } // end of readSchedule

        // Creer un Schedule (SQL Server)
        public void creeScheduleSQL(ref SqlConnection myConnection,ref Schedule s,int idUser)
        {
            string sql;
            // Only SName and the two dates are sent as parameters; the three integer fields go
            // into the text as quoted literals such as '2', which SQL Server converts to the
            // column types. CompteurS is left out because it is read back from the identity below.
            sql = "INSERT INTO Schedules([SName],[SDay],[SDefaultSchedule],[SType],[SDValid],[SLevel]) VALUES (";
            sql = sql + "@SName,";
            sql = sql + "@maDate1,";
            sql = sql + "'" + s.SDefaultSchedule + "',";
            sql = sql + "'" + s.SType + "',";
            sql = sql + "@maDate2,";
            sql = sql + "'" + s.SLevel + "');";
            // The logged text shows the @ placeholders, not the name or dates bound to them.
            TELREVEX.AjouteDebug("creeSchedule:" + sql);
            // Runs before @SName is bound below, so the parameter gets an empty string instead of
            // a null reference, which SqlClient treats as a missing value. Because s is passed by
            // ref, the caller's schedule keeps the empty name.
            if (s.SName == null) { s.SName = ""; } // faudrait pas de pb avec SQL

            // updateuser command
            SqlCommand myCmd;
            myCmd = new SqlCommand(sql);

            myCmd.Parameters.Add ("@maDate1",SqlDbType.DateTime) .Value = s.SDay;
             myCmd.Parameters.Add ("@maDate2",SqlDbType.DateTime) .Value = s.SDValid;

            // The name parameter is typed NVarChar with size 50.
            myCmd.Parameters.Add ("@SName",SqlDbType.NVarChar,50) .Value = s.SName;

             myCmd.Connection = myConnection;
            myCmd.ExecuteNonQuery();

            // Recuperer le nouveau compteur Windows dans la table
            sql = "Select @@Identity";
            // The same command object is reused for the identity query; the parameters still
            // attached are not referenced by the new text. @@Identity gives the last identity
            // value generated in this session.
            myCmd.CommandText = sql;    // Switch data en param?tre
            // ExecuteScalar returns that value as an object, converted to int and stored in s,
            // which is passed by ref so the caller sees the new CompteurS; effectueModifsSQL
            // relies on this to give the schedule's elements their ScheduleID.
            s.CompteurS = Convert.ToInt32(myCmd.ExecuteScalar()); // Lit et copie le compteur
            myCmd.Dispose();
            // Log
            if (idUser != 0)
            {
                // The log insert sits in a try with an empty catch, so a failed log leaves the
                // created schedule in place and the method returns normally.
                try
                {
                    logs tLog = new logs();
                    tLog.dt = DateTime.Now;
                    tLog.idElt = s.CompteurS;
                    tLog.idUser = idUser;
                    // Type 1 is written for both creation and update of a schedule, so the log row
                    // alone does not tell which one happened.
                    tLog.type = 1;
                    // fr-FR with the fixed pattern dd/MM/yyyy gives Param1 the form
                    // date=dd/MM/yyyy,level=N, for example ending in ",level=3" for SLevel 3,
                    // whatever the thread culture is.
                    System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("fr-FR");
                    tLog.Param1 = "date=" + s.SDay.ToString("dd/MM/yyyy",culture) + ",level=" + s.SLevel;
                    logsInsertSQL(myConnection, tLog);
                }
                catch
                { }
            }
        } // end of creeSchedule (SQL Server)

        // Update a Schedule (SQL Server)
        public void updateScheduleSQL(ref SqlConnection myConnection,ref Schedule s,int idUser)
        {
           // use compteur in parameter to find the schedule

            // Create sql
            string sql;
            // Same split as the insert: name and dates as parameters, integer fields as quoted
            // literals. The row is chosen by CompteurS alone.
            sql = "UPDATE Schedules SET Schedules.[SName]=@SName,";
            sql = sql + " Schedules.[SDay]=@maDate1,";
            sql = sql + " Schedules.[SDefaultSchedule]='" + s.SDefaultSchedule + "',";
            sql = sql + " Schedules.[SType]='" + s.SType + "',";
            sql = sql + " Schedules.[SDValid]=@maDate2,";
            sql = sql + " Schedules.[SLevel]='" + s.SLevel + "'";

            // For CompteurS 42 the text ends with WHERE ((Schedules.CompteurS)=42);. An id that
            // matches no row updates nothing and raises no error.
            sql = sql + " WHERE ((Schedules.CompteurS)=" + s.CompteurS + ");";
            TELREVEX.AjouteDebug("updateSchedule:" + sql);
            // As in creeScheduleSQL, the null name is replaced before @SName is bound, and the
            // change is visible to the caller through ref.
            if (s.SName == null) { s.SName = ""; } // faudrait pas de pb avec SQL

            // updateuser command
            SqlCommand myCmd = new SqlCommand(sql);
            myCmd.Parameters.Add ("@maDate1",SqlDbType.DateTime) .Value = s.SDay;
             myCmd.Parameters.Add ("@maDate2",SqlDbType.DateTime) .Value = s.SDValid;

            myCmd.Parameters.Add ("@SName",SqlDbType.NVarChar,50) .Value = s.SName;
            myCmd.Connection = myConnection;
            // The affected row count is not read, so a caller cannot tell an update of zero rows
            // from one.
            myCmd.ExecuteNonQuery();

            myCmd.Dispose();
            // Log
            if (idUser != 0)
            {
                // Same logging as on creation: type 1, a date and level in Param1, and an empty
                // catch around the insert.
                try
                {
                    logs tLog = new logs();
                    tLog.dt = DateTime.Now;
                    tLog.idElt = s.CompteurS;
                    tLog.idUser = idUser;
                    tLog.type = 1;
                    System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("fr-FR");
                    tLog.Param1 = "date=" + s.SDay.ToString("dd/MM/yyyy",culture)+ ",level=" + s.SLevel;
                    logsInsertSQL(myConnection, tLog);
                }
                catch
                { }
            }
        } // end of updateSchedule

        // Update ou cree un Schedule (SQL Server)
       public void updateScheduleOuCreeSQL(ref SqlConnection myConnection,ref Schedule s,int idUser)
        {
            // A CompteurS of 0 marks a schedule not yet stored. Example: 0 leads to an INSERT, and
            // s receives the new id; 17 leads to an UPDATE of row 17. The existence of row 17 is
            // not checked first, whereas the element and item variants fall back to an insert when
            // the row is missing.
            if (s.CompteurS == 0)
            { // si le compteur est a  0, alors on le cree
                creeScheduleSQL(ref myConnection, ref s, idUser);
            }
            else
            { // sinon, on updateSchedule
                updateScheduleSQL(ref myConnection, ref s, idUser);
            }
        } // end of updateScheduleOuCree

       // Detruit un Schedule (SQL Server)
       public void detruitScheduleSQL(ref SqlConnection myConnection,int compteurS,int idUser)
        {
            // Create sql
            string sql;

            // An id of 0 returns at once, with no delete and no log row.
            if (compteurS == 0)
            { // si le compteur est a  0, on sort
                return;
            }

            TELREVEX.AjouteDebug("doit detruire Schedule Compteur:" + compteurS);
            // Detruire les elements 
            sql = "SELECT ScheduleElements.* FROM ScheduleElements WHERE (((ScheduleElements.ScheduleID)=" + compteurS + "));";
            // Removal runs child first: the items of each element, then the elements, then the
            // schedule row. Element ids are collected first because items are found by SEID, not
            // by schedule id.
            SqlCommand myCmd1 = new SqlCommand(sql);
             myCmd1.Connection = myConnection;
             SqlDataReader myReader2 = myCmd1.ExecuteReader();

            // The ids are buffered in this list, and the reader is closed before any DELETE runs.
            // A connection with an open reader cannot run another command unless multiple active
            // result sets are enabled.
            List<int> tempCompteursSL = new List<int>();
            while (myReader2.Read())
            {	// reader for table ScheduleElements
                // readSElementSQL maps the whole row but only CompteurSE is kept; a NULL id column
                // would add 0.
                SElement s = readSElementSQL(myReader2);
                tempCompteursSL.Add(s.CompteurSE);
            }
            myReader2.Close(); myReader2.Dispose();
            // maintenant, on peut detruire les items
            if (tempCompteursSL.Count > 0)
            {
                // One DELETE per element: a schedule with three elements runs three item deletes
                // before the element delete.
                for (int i = 0; i < tempCompteursSL.Count; i++)
                {
                    sql = "DELETE FROM ScheduleElementItems WHERE SEID=" + tempCompteursSL[i] + ";";
                    SqlCommand myCmd2 = new SqlCommand(sql);
                    myCmd2.Connection = myConnection;
                    myCmd2.ExecuteNonQuery();
                    myCmd2.Dispose();
                }
            }

            // The element rows are removed only after all of their items are gone.
            sql = "DELETE FROM ScheduleElements WHERE (((ScheduleElements.ScheduleID)=" + compteurS + "));";
            SqlCommand myCmd3 = new SqlCommand(sql);
            myCmd3.Connection = myConnection;
            myCmd3.ExecuteNonQuery();
            myCmd3.Dispose();
            // maintenant, on peut detruire le schedule
            sql = "DELETE FROM Schedules WHERE ((CompteurS)=" + compteurS + ");";
            // The schedule row goes last, after every row that points to it has been deleted.
            SqlCommand myCmd4 = new SqlCommand(sql);
            myCmd4.Connection = myConnection;
            myCmd4.ExecuteNonQuery();
            myCmd4.Dispose();
            // Log
            if (idUser != 0)
            {
                // This log insert is not wrapped in a try, unlike the schedule create and update
                // logs, so a failed insert throws to the caller after the rows are already
                // deleted. Type 6 is used here, with no Param1.
                logs tLog = new logs();
                tLog.dt = DateTime.Now;
                tLog.idElt = compteurS;
                tLog.idUser = idUser;
                tLog.type = 6;
                logsInsertSQL(myConnection, tLog);
            }
        } // end of detruitSchedule

        /// <summary>
        /// Maps a ScheduleElements row by position: 0 CompteurSE, 1 SEName, 2 start time, 3 end
        /// time, 4 ScheduleID, 5 paramSE. A NULL column leaves the default that SElement's
        /// constructor set.
        /// </summary>
        public SElement readSElementSQL(SqlDataReader myReader)
        {	SElement s = new SElement();
            if (!myReader.IsDBNull(0))
            {
                s.CompteurSE = myReader.GetInt32(0);
            }
            if (!myReader.IsDBNull(1))
            {
                s.SEName = myReader.GetString(1);
            }
            if (!myReader.IsDBNull(2))
            {
                s._StartTime = myReader.GetDateTime(2);
            }
            if (!myReader.IsDBNull(3))
            {
                s._EndTime = myReader.GetDateTime(3);
            }
            if (!myReader.IsDBNull(4))
            {
                s.ScheduleID = myReader.GetInt32(4);
            }
            if (!myReader.IsDBNull(5))
            {
                s.paramSE = myReader.GetString(5);
            }
            return s;
        } // end of readSElement

        /// <summary>
        /// Fills s in place: elements of schedule s.CompteurS are appended to s.sel in StartTime
        /// order, then each element's items are loaded into it. s.sel must already exist and is not
        /// cleared, so a second call adds every element again.
        /// </summary>
        public void readAllSElementOfScheduleSQL(ref SqlConnection myConnection,Schedule s)
        {
            // Create sql
            string sql;

            sql = "SELECT ScheduleElements.* FROM ScheduleElements WHERE (((ScheduleElements.ScheduleID)=" + s.CompteurS + ")) ORDER BY ScheduleElements.StartTime;";
            SqlCommand myCmd = new SqlCommand(sql);
            myCmd.Connection = myConnection;
            SqlDataReader myReader1 = myCmd.ExecuteReader();

            while (myReader1.Read())
            {	// reader for table ScheduleElements
                SElement se = readSElementSQL(myReader1);
                s.sel.Add(se);
            }
            myReader1.Close(); myReader1.Dispose();
            // The item reads start only after the element reader is closed, because each one runs
            // its own command on this same connection.
            if (s.sel.Count > 0)
            {	// on cherche tous les SEItem dans le SEl
                for (int i = 0; i < s.sel.Count; i++)
                {	// pour chaque SElement, on recupere le SEItem
                    // Each element is passed by reference and gets its items appended to its own
                    // _seil list, ordered by order1.
                    readAllSEItemOfSElementSQL(ref myConnection,s.sel[i]);
                }
            }
        }



        // Creer un SElement (SQL Server)
        public void creeSElementSQL(ref SqlConnection myConnection,ref SElement se)
        {
            string sql;

            // Every value except ScheduleID is a parameter; ScheduleID goes into the text as a
            // quoted literal. CompteurSE is omitted and read back from the identity below.
            sql = "INSERT INTO ScheduleElements([SEName],[StartTime],[EndTime],[ScheduleID],[paramSE]) VALUES (";
            sql = sql + "@SEName,";
            sql = sql + "@maDate1,";
            sql = sql + "@maDate2,";
            sql = sql + "'" + se.ScheduleID + "',";
            sql = sql + "@paramSE);";
            TELREVEX.AjouteDebug("creeSElement:" + sql);
            // Both strings are defaulted before binding, so the null test on paramSE below only
            // ever sees an empty string.
            if (se.SEName == null) { se.SEName = ""; } // faudrait pas de pb avec SQL
            if (se.paramSE == null) { se.paramSE = ""; } // faudrait pas de pb avec SQL

            // creer command
            SqlCommand myCmd=new SqlCommand(sql);
            myCmd.Parameters.Add ("@maDate1",SqlDbType.DateTime) .Value = se._StartTime;
             myCmd.Parameters.Add ("@maDate2",SqlDbType.DateTime) .Value = se._EndTime;
            myCmd.Parameters.Add ("@SEName",SqlDbType.NVarChar,50) .Value = se.SEName;
            // An empty paramSE is bound with a fixed size of 255; a non-empty one gets a size
            // derived from its length, worked out below.
            if (se.paramSE == null || se.paramSE=="")
            {
                myCmd.Parameters.Add("@paramSE", SqlDbType.NVarChar, 255).Value = "";
            }
            else
            {
                // The size is (length + 1) * 2: a paramSE of "abc" has length 3, so the parameter
                // size becomes 8.
                int mabyte = se.paramSE.Length;
                mabyte++;
                myCmd.Parameters.Add("@paramSE", SqlDbType.NVarChar, mabyte * 2).Value = se.paramSE;
            }
            myCmd.Connection = myConnection;
            myCmd.ExecuteNonQuery();

            // Recuperer le nouveau compteur Windows dans la table
            sql = "Select @@Identity";
            myCmd.CommandText = sql;    // Switch data en param?tre
            // The new id is written into se through ref; updateSElementOuCreeSQL logs this id, and
            // effectueModifsSQL passes it as the SEID of the element's items.
            se.CompteurSE = Convert.ToInt32(myCmd.ExecuteScalar()); // Lit et copie le compteur
            myCmd.Dispose();
        } // end of creeSElement

        // Update un SElement (SQL Server)
        public void updateSElementSQL(ref SqlConnection myConnection,ref SElement se)
        {
           // use compteur in parameter to find the SElement

            // Create sql
            string sql;

            // Only the name, the two times and paramSE are set. ScheduleID is not part of the
            // update, so an element's schedule cannot be changed through this method.
            sql = "UPDATE ScheduleElements SET [SEName]=@SEName,";
            sql = sql + " [StartTime]=@maDate1,";
            sql = sql + " [EndTime]=@maDate2,";
            sql = sql + " [paramSE]=@paramSE";

            sql = sql + " WHERE (([CompteurSE])=" + se.CompteurSE + ");";
            TELREVEX.AjouteDebug("updateSElement:" + sql);
            // Only SEName is defaulted here; a null paramSE is handled by the branch below, which
            // binds an empty string.
            if (se.SEName == null) { se.SEName = ""; } // faudrait pas de pb avec SQL

            // updateuser command
            SqlCommand myCmd = new SqlCommand(sql);
            myCmd.Parameters.Add ("@maDate1",SqlDbType.DateTime) .Value = se._StartTime;
             myCmd.Parameters.Add ("@maDate2",SqlDbType.DateTime) .Value = se._EndTime;

            myCmd.Parameters.Add ("@SEName",SqlDbType.NVarChar,50) .Value = se.SEName;
            // Same sizing rule as on insert: 255 for an empty value, otherwise (length + 1) * 2.
            if (se.paramSE == null || se.paramSE=="")
            {
                myCmd.Parameters.Add("@paramSE", SqlDbType.NVarChar, 255).Value = "";
            }
            else
            {
                int mabyte = se.paramSE.Length;
                mabyte++;
                myCmd.Parameters.Add("@paramSE", SqlDbType.NVarChar, mabyte * 2).Value = se.paramSE;
            }
            myCmd.Connection = myConnection;
            // A CompteurSE matching no row updates nothing and raises no error;
            // updateSElementOuCreeSQL checks for the row before calling this.
            myCmd.ExecuteNonQuery();

            myCmd.Dispose();
        } // end of updateSElement

       
        // Update ou cree un SElement (SQL Server)
       public void updateSElementOuCreeSQL(ref SqlConnection myConnection,ref SElement se,int scheduleID,int idUser)
        {
            if (se.CompteurSE == 0)
            { // si le compteur est a  0, alors on le cree
                // Only a new element takes the scheduleID argument; an existing one keeps its own
                // ScheduleID in both branches below.
                se.ScheduleID = scheduleID;
                creeSElementSQL(ref myConnection, ref se);
            }
            else
            { // sinon, on updateSElement
                // For a nonzero CompteurSE the row is looked up first: found means update, missing
                // means insert with a fresh identity. In that insert se.ScheduleID is used as it
                // stands, and the element comes back with a different CompteurSE.
                SqlCommand myCmd = new SqlCommand("SELECT ScheduleElements.* FROM ScheduleElements WHERE (((ScheduleElements.CompteurSE)=" + se.CompteurSE + "));");
                myCmd.Connection = myConnection;
                SqlDataReader myReader1 = myCmd.ExecuteReader();
                if (myReader1.Read())
                {	// reader for table ScheduleElements
                    // The reader is closed before either path runs, because both issue further
                    // commands on this connection.
                    myReader1.Close(); myReader1.Dispose();
                    updateSElementSQL(ref myConnection, ref se);
                }
                else
                {
                    myReader1.Close(); myReader1.Dispose();
                    creeSElementSQL(ref myConnection, ref se);
                }
            }
            // Log
            if (idUser != 0)
            {
                // Logged after either path with type 2. idElt is read after the call, so a fresh
                // insert logs the new CompteurSE.
                logs tLog = new logs();
                tLog.dt = DateTime.Now;
                tLog.idElt = se.CompteurSE;
                tLog.idUser = idUser;
                tLog.type = 2;
                logsInsertSQL(myConnection, tLog);
            }
        } // end of updateSElementOuCree

        // Destroy a  SElement (SQL Server)
        public void detruitSElementSQL(ref SqlConnection myConnection, int compteurSE, int idUser)
        {
            TELREVEX.AjouteDebug("doit detruire SElement Compteur:" + compteurSE);

            // Detruire le scheduleElement lui meme
            string sql;
            // The element row is deleted first and its items second, as two separate statements.
            // An id of 0 is not filtered out here.
            sql = "DELETE FROM ScheduleElements WHERE ((CompteurSE)=" + compteurSE + ");";
            SqlCommand myCmd1 = new SqlCommand(sql);
            myCmd1.Connection = myConnection;
            myCmd1.ExecuteNonQuery();
            myCmd1.Dispose();
            // Detruire les items lies a ce scheduleElement
            sql = "DELETE FROM ScheduleElementItems WHERE ((SEID)=" + compteurSE + ");";
            // Items are matched by SEID, which holds the id of their element.
            SqlCommand myCmd2 = new SqlCommand(sql);
            myCmd2.Connection = myConnection;
            myCmd2.ExecuteNonQuery();
            myCmd2.Dispose();

            // Log
            if (idUser != 0)
            {
                // Type 4, no Param1, and no try around the insert, so a log failure reaches the
                // caller.
                logs tLog = new logs();
                tLog.dt = DateTime.Now;
                tLog.idElt = compteurSE;
                tLog.idUser = idUser;
                tLog.type = 4;
                logsInsertSQL(myConnection, tLog);
            }
        } // end of detruitSElement

        /// <summary>
        /// Maps a ScheduleElementItems row by position: 0 CompteurSEI, 1 SEID, 2 MediaItemID, 3
        /// typeSEI, 4 the order1 column into order, 5 condition, 6 duration, 7 paramSEI. NULL
        /// columns leave the defaults from SEItem's constructor.
        /// </summary>
        public SEItem readSEItemSQL(SqlDataReader myReader)
        {	SEItem s = new SEItem();
            if (!myReader.IsDBNull(0))
            {
                s.CompteurSEI = myReader.GetInt32(0);
            }
            if (!myReader.IsDBNull(1))
            {
                s.SEID = myReader.GetInt32(1);
            }
            if (!myReader.IsDBNull(2))
            {
                s.MediaItemID = myReader.GetInt32(2);
            }
            if (!myReader.IsDBNull(3))
            {
                s.typeSEI = myReader.GetInt32(3);
            }
            if (!myReader.IsDBNull(4))
            {
                s.order = myReader.GetInt32(4);
            }
            if (!myReader.IsDBNull(5))
            {
                s._condSEI = myReader.GetString(5);
            }
            if (!myReader.IsDBNull(6))
            {
                s._duration = myReader.GetInt32(6);
            }
            if (!myReader.IsDBNull(7))
            {
                s._paramSEI = myReader.GetString(7);
            }
            return s;
        } // end of readSEItem

        // lecture de tous les SEItem relatifs a un SElement (SQL Server)
        public void readAllSEItemOfSElementSQL(ref SqlConnection myConnection, SElement se)
        {
            // Create sql
            string sql;
 
            // Items are appended to se._seil in order1 order; the list must already exist and is
            // not cleared first.
            int mySEId = se.CompteurSE;
            sql = "SELECT * FROM ScheduleElementItems WHERE SEID=" + mySEId + " ORDER BY order1;";
            SqlCommand myCmd = new SqlCommand(sql);
            myCmd.Connection = myConnection;
            SqlDataReader myReader1 = myCmd.ExecuteReader();

            while (myReader1.Read())
            {	// reader for table ScheduleElementItems
                SEItem sei = readSEItemSQL(myReader1);
                se._seil.Add(sei);
            }
            myReader1.Close(); myReader1.Dispose();
        } // end of readAllSEItemOfSElement

        /// <summary>
        /// This overload opens its own read connection. It returns null for an id of 0, otherwise a
        /// new list, which is empty when the element has no items.
        /// </summary>
        public List<SEItem> readAllSEItemOfSElementSQL(int compteur)
        {
            // Vars locales
            if (compteur == 0) { return null; }
            List<SEItem> tempTclSEItem = new List<SEItem>();
            SqlConnection pmyConnection = null;
            int startTimer = Environment.TickCount & Int32.MaxValue;

            // code
            try
            {
                pmyConnection = new SqlConnection(myConnectionStringRead);
                if (pmyConnection != null)
                {
                    // Ouvrir la base de donn?es
                    pmyConnection.Open();
                    int SEID = compteur;

                    // Same query as the ref overload, ordered by order1, but the rows go into a
                    // fresh list rather than into an SElement.
                    SqlCommand tempCmd33 = new SqlCommand("SELECT ScheduleElementItems.* FROM ScheduleElementItems WHERE (((ScheduleElementItems.SEID)=" + SEID + ")) ORDER BY ScheduleElementItems.order1;");
                    tempCmd33.Connection = pmyConnection;
                    SqlDataReader myReader23 = tempCmd33.ExecuteReader();
                    while (myReader23.Read())
                    {	// Remplir SEItem
                        SEItem tempSEI = readSEItemSQL(myReader23);
                        tempTclSEItem.Add(tempSEI);
                    }
                    myReader23.Close(); myReader23.Dispose();
                }
            }
            catch (Exception ex)
            {
                // The message is stored in error without a debug line, and the items read before
                // the failure are still returned.
                error = ex.Message;
            }
            finally
            { 
                // fermer la connection
                if (pmyConnection != null)
                {
                    if (pmyConnection.State == ConnectionState.Open) pmyConnection.Close();
                    pmyConnection.Dispose();
                }
            }

            if (TELREVEX.traceDuration)
            {
                // Timer
                int tempDuration = (Environment.TickCount & Int32.MaxValue) - startTimer;
                TELREVEX.AjouteDebug("readAllSEItemOfSElement: duration of SQL: " + tempDuration.ToString() + "ms");
            }
            return tempTclSEItem;
        } // end of readAllSEItemOfSElement

        public void creeSEItemSQL(ref SqlConnection myConnection, ref SEItem sei)
        {
            string sql;

            // SEID, MediaItemID, typeSEI, order and duration go in as quoted literals; only
            // condSEI and paramSEI are parameters. SEID must already be set, as
            // updateSEItemOuCreeSQL does for new items.
            sql = "INSERT INTO ScheduleElementItems([SEID],[MediaItemID],[typeSEI],[order1],[condSEI],[duration],[paramSEI]) VALUES (";
            sql = sql + "'" + sei.SEID + "',";
            sql = sql + "'" + sei.MediaItemID + "',";
            sql = sql + "'" + sei.typeSEI + "',";
            sql = sql + "'" + sei.order + "',";
            sql = sql + "@condSEI,";
            sql = sql + "'" + sei._duration + "',";
            sql = sql + "@paramSEI);";
            TELREVEX.AjouteDebug("creeSEItem:" + sql);

            // creer command
            SqlCommand myCmd;
            myCmd = new SqlCommand(sql);
            // A null or empty condition is bound as an empty string with size 255; otherwise the
            // size is (length + 1) * 2, so a 10-character condition gets 22.
            if (sei._condSEI == null || sei._condSEI == "")
            {
                myCmd.Parameters.Add("@condSEI", SqlDbType.NVarChar, 255).Value = "";
            }
            else
            {
                int mabyte = sei._condSEI.Length;
                mabyte++;
                myCmd.Parameters.Add("@condSEI", SqlDbType.NVarChar, mabyte * 2).Value = sei._condSEI;
            }
            // Same rule for paramSEI; a null value is never bound, because this branch replaces it
            // with an empty string.
            if (sei._paramSEI == null || sei._paramSEI == "")
            {
                myCmd.Parameters.Add("@paramSEI", SqlDbType.NVarChar, 255).Value = "";
            }
            else
            {
                int mabyte = sei._paramSEI.Length;
                mabyte++;
                myCmd.Parameters.Add("@paramSEI", SqlDbType.NVarChar, mabyte * 2).Value = sei._paramSEI;
            }
            myCmd.Connection = myConnection;
            myCmd.ExecuteNonQuery();

            // Recuperer le nouveau compteur Windows dans la table
            sql = "Select @@Identity";
            myCmd.CommandText = sql;    // Switch data en paramtre
            // The new identity is stored in sei through ref, and updateSEItemOuCreeSQL then logs
            // it.
            sei.CompteurSEI = Convert.ToInt32(myCmd.ExecuteScalar()); // Lit et copie le compteur
            myCmd.Dispose();
        } // end of creeSEItem

        // Update un SEItem (SQL Server)
        public void updateSEItemSQL(ref SqlConnection myConnection, ref SEItem sei)
        {
           // use compteur in parameter to find the SEItem

            // Create sql
            string sql;

            // SEID is not updated, so an item stays under its element; the other numeric fields
            // are quoted literals, as on insert.
            sql = "UPDATE ScheduleElementItems SET [MediaItemID]='" + sei.MediaItemID + "',";
            sql = sql + "[typeSEI]='" + sei.typeSEI + "',";
            sql = sql + "[order1]='" + sei.order + "',";
            sql = sql + "[condSEI]=@condSEI,";
            sql = sql + "[duration]='" + sei._duration + "',";
            sql = sql + "[paramSEI]=@paramSEI";

            // The row is chosen by CompteurSEI alone; an id matching no row updates nothing.
            sql = sql + " WHERE (([CompteurSEI])=" + sei.CompteurSEI + ");";
            TELREVEX.AjouteDebug("updateSEItem:" + sql);

            // updateuser command
            SqlCommand myCmd = new SqlCommand(sql);
            // Same sizing for both text parameters as in creeSEItemSQL: 255 when empty, otherwise
            // (length + 1) * 2.
            if (sei._condSEI == null || sei._condSEI == "")
            {
                myCmd.Parameters.Add("@condSEI", SqlDbType.NVarChar, 255).Value = "";
            }
            else
            {
                int mabyte = sei._condSEI.Length;
                mabyte++;
                myCmd.Parameters.Add("@condSEI", SqlDbType.NVarChar, mabyte * 2).Value = sei._condSEI;
            }
            if (sei._paramSEI == null || sei._paramSEI == "")
            {
                myCmd.Parameters.Add("@paramSEI", SqlDbType.NVarChar, 255).Value = "";
            }
            else
            {
                int mabyte = sei._paramSEI.Length;
                mabyte++;
                myCmd.Parameters.Add("@paramSEI", SqlDbType.NVarChar, mabyte * 2).Value = sei._paramSEI;
            }
            myCmd.Connection = myConnection;
            myCmd.ExecuteNonQuery();

            myCmd.Dispose();
        } // end of updateSEItem

        // Update ou cree un SEItem (SQL Server)
       public void updateSEItemOuCreeSQL(ref SqlConnection myConnection,ref SEItem sei,int SEID,int idUser)
        {
            // A counter of 0 creates the item under the SEID argument. A nonzero counter triggers
            // an existence check, then either an update or an insert; in the insert branch sei
            // keeps its own SEID.
            if (sei.CompteurSEI == 0)
            {	// si le compteur est a  0, alors on le cree car peut-etre plus d'item de cette manip
                sei.SEID = SEID;
                creeSEItemSQL(ref myConnection, ref sei);
            }
            else
            { // sinon, on updateSEItem
                SqlCommand myCmd = new SqlCommand("SELECT ScheduleElementItems.* FROM ScheduleElementItems WHERE (((ScheduleElementItems.CompteurSEI)=" + sei.CompteurSEI + "));");
                myCmd.Connection = myConnection;
                // The lookup only tests whether a row exists; its values are not read.
                SqlDataReader myReader1 = myCmd.ExecuteReader();
                if (myReader1.Read())
                {	// reader for table ScheduleElementItems
                    // The reader is closed before the update or insert, which run on the same
                    // connection.
                    myReader1.Close(); myReader1.Dispose();
                    updateSEItemSQL(ref myConnection, ref sei);
                }
                else
                {
                    myReader1.Close(); myReader1.Dispose();
                    creeSEItemSQL(ref myConnection, ref sei);
                }
            }
            // Shows the item id after the call, which is the new identity when a row was inserted.
            TELREVEX.AjouteDebug("updateSEItemOuCreeSQL:" + sei.CompteurSEI);
            // Log
            if (idUser != 0)
            {
                logs tLog = new logs();
                tLog.dt = DateTime.Now;
                tLog.idElt = sei.CompteurSEI;
                tLog.idUser = idUser;
                tLog.type = 3;
                // MediaItemID 12 and typeSEI 3 give Param1 "mei=12,typeSEI=3"; type 3 covers both
                // create and update of an item.
                tLog.Param1 = "mei=" + sei.MediaItemID + ",typeSEI=" + sei.typeSEI;
                logsInsertSQL(myConnection, tLog);
            }
        } // end of updateSEItemOuCree

        // Destroy a  SEItem (SQL Server)
        public void detruitSEItemSQL(ref SqlConnection myConnection, int compteurSEI, int idUser)
        {
            TELREVEX.AjouteDebug("doit detruire SEItem Compteur:" + compteurSEI);

            // Detruire le SEItem lui meme
            string sql;
            // One item is deleted by CompteurSEI; no zero check is made.
            sql = "DELETE FROM ScheduleElementItems WHERE ((CompteurSEI)=" + compteurSEI + ");";
            SqlCommand myCmd1 = new SqlCommand(sql);
            myCmd1.Connection = myConnection;
            myCmd1.ExecuteNonQuery();
            myCmd1.Dispose();

            // Log
            if (idUser != 0)
            {
                logs tLog = new logs();
                tLog.dt = DateTime.Now;
                tLog.idElt = compteurSEI;
                tLog.idUser = idUser;
                // Type 5 marks item removal; the insert is not wrapped in a try, so a log failure
                // reaches the caller.
                tLog.type = 5;
                logsInsertSQL(myConnection, tLog);
            }
        } // end of detruitSEItem


        /////////// Gros bouzin
        // effectuer les modifications sur la base de donnee locale (SQL Server)
        public void effectueModifsSQL(valiseAModif vAM,int idUser)
        {
            TELREVEX.AjouteDebug("effectueModifs");
            SqlConnection pmyConnection = null;
            int startTimer = Environment.TickCount & Int32.MaxValue;

            // code
            try
            {
                // Uses the write connection string. Every step shares this one connection and no
                // transaction, so each statement commits on its own, and an exception leaves the
                // earlier changes in place.
                pmyConnection = new SqlConnection(myConnectionString);
                if (pmyConnection != null)
                {
                    // Ouvrir la base de donn?es
                    pmyConnection.Open();
                    int i, j, k;
                    // Schedules
                    List<Schedule> tSL = vAM.sl;
                    // First pass: schedules together with their nested elements and items, each
                    // parent written before its children.
                    if (tSL != null && tSL.Count > 0)
                    {
                        for (i = 0; i < tSL.Count; i++)
                        {
                            Schedule t = tSL[i];
                            if (t != null)
                            {
                                // After this call t.CompteurS holds the stored id, including a
                                // fresh identity when t was created, and that id is passed down as
                                // each element's schedule id.
                                updateScheduleOuCreeSQL(ref pmyConnection, ref t, idUser);
                                // SElement
                                if (t.sel != null && t.sel.Count > 0)
                                {
                                    for (j = 0; j < t.sel.Count; j++)
                                    {
                                        SElement se=t.sel[j];
                                        // se.CompteurSE is likewise set before its items are
                                        // written with it as SEID. Example: a new schedule gets id
                                        // 42, its new element is inserted with ScheduleID 42 and
                                        // gets id 7, and its new items get SEID 7.
                                        updateSElementOuCreeSQL(ref pmyConnection, ref se, t.CompteurS, idUser);
                                        // SEItem
                                        if (se._seil != null && se._seil.Count > 0)
                                        {
                                            for (k = 0; k < se._seil.Count; k++)
                                            {
                                                SEItem sei = se._seil[k];
                                                // Items with lie set are skipped in all three
                                                // passes, so they are neither created nor updated by
                                                // this batch.
                                                if (!sei.lie)
                                                { // pas d'update des sei lies
                                                    updateSEItemOuCreeSQL(ref pmyConnection, ref sei, se.CompteurSE, idUser);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // SElements
                    List<SElement> tSE = vAM.se;
                    // Second pass: elements sent without their schedule use their own ScheduleID,
                    // so a new one must already name a stored schedule. Entries are not
                    // null-checked here, so a null entry throws and the catch ends the batch.
                    if (tSE != null && tSE.Count > 0)
                    {
                        for (i = 0; i < tSE.Count; i++)
                        {
                            SElement se = tSE[i];
                            updateSElementOuCreeSQL(ref pmyConnection, ref se, se.ScheduleID, idUser);
                            // SEItem
                            if (se._seil != null && se._seil.Count > 0)
                            {
                                for (k = 0; k < se._seil.Count; k++)
                                {
                                    SEItem sei = se._seil[k];
                                    if (!sei.lie)
                                    { // pas d'update des sei lies
                                        updateSEItemOuCreeSQL(ref pmyConnection, ref sei, se.CompteurSE, idUser);
                                    }
                                }
                            }
                        }
                    }
                    // SEItems
                    List<SEItem> tSEI = vAM.sei;
                    // Third pass: loose items keyed by their own SEID; entries are not
                    // null-checked either.
                    if (tSEI != null && tSEI.Count > 0)
                    {
                        for (i = 0; i < tSEI.Count; i++)
                        {
                            SEItem sei = tSEI[i];
                            if (!sei.lie)
                            { // pas d'update des sei lies
                                updateSEItemOuCreeSQL(ref pmyConnection, ref sei, sei.SEID, idUser);
                            }
                        }
                    }
                    // detruire les SElements
                    if (vAM.SElementAVirer != null && vAM.SElementAVirer.Count > 0)
                    {
                        // Deletions run after all writes: elements first, then items, then
                        // schedules. These lists hold ids, not objects.
                        for (i = 0; i < vAM.SElementAVirer.Count; i++)
                        {
                            detruitSElementSQL(ref pmyConnection, vAM.SElementAVirer[i], idUser);
                        }
                    }
                    // detruire les SEItems
                    if (vAM.SEItemAVirer != null && vAM.SEItemAVirer.Count > 0)
                    {
                        for (i = 0; i < vAM.SEItemAVirer.Count; i++)
                        {
                            detruitSEItemSQL(ref pmyConnection, vAM.SEItemAVirer[i], idUser);
                        }
                    }
                    // detruire les Schedules
                    if (vAM.ScheduleAVirer != null && vAM.ScheduleAVirer.Count > 0)
                    {
                        for (i = 0; i < vAM.ScheduleAVirer.Count; i++)
                        {
                            // detruitScheduleSQL removes the schedule's elements and their items
                            // itself, so these need not be listed separately.
                            detruitScheduleSQL(ref pmyConnection,vAM.ScheduleAVirer[i], idUser);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure stops the rest of the batch. The message goes to the shared error
                // field and the debug log and is not rethrown, so callers see the outcome only
                // through error.
                error = ex.Message;
                TELREVEX.AjouteDebug("effectueModifsCE: error:" + error);
            }
            finally
            {
                // fermer la connection
                if (pmyConnection != null)
                {
                    if (pmyConnection.State == ConnectionState.Open) pmyConnection.Close();
                    pmyConnection.Dispose();
                }
            }

            if (TELREVEX.traceDuration)
            {
                // Timer
                int tempDuration = (Environment.TickCount & Int32.MaxValue) - startTimer;
                TELREVEX.AjouteDebug("effectueModifs: duration of SQL: " + tempDuration.ToString() + "ms");
            }
            // The end marker is logged whether or not the batch failed.
            TELREVEX.AjouteDebug("effectueModifs fin");
        } // end of effectueModifs

        // Permet de supprimer la base entiere
        public bool deleteDatabaseSQL(int myCompanyID)
        {
            SqlConnection pmyConnection = null;

            int startTimer = Environment.TickCount & Int32.MaxValue;
            // Counts the rows of Companies; it stays 0 when opening or reading fails.
            int repId = 0;

            try
            {
                // Connecter la base de données
                pmyConnection = new SqlConnection(myConnectionString);
                if (pmyConnection != null)
                {
                    // Ouvrir la base de donnees
                    pmyConnection.Open();

                    // on regarde le nombre de compagnies
                    SqlCommand tempCmd = new SqlCommand("SELECT * FROM Companies;");
                    tempCmd.Connection = pmyConnection;
                    // CommandBehavior.CloseConnection closes the connection when the reader
                    // closes, so on success the finally block finds it closed and only disposes
                    // it.
                    SqlDataReader myReader = tempCmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (myReader.Read())
                    { repId++; }
                    myReader.Close(); myReader.Dispose();
                }
            }
            catch
            {
            }
            finally
            { 
                // fermer la connection
                if (pmyConnection != null)
                {
                    if (pmyConnection.State == ConnectionState.Open) pmyConnection.Close();
                    pmyConnection.Dispose();
                }
            }

            if (TELREVEX.traceDuration)
            {
                // Timer
                int tempDuration = (Environment.TickCount & Int32.MaxValue) - startTimer;
                TELREVEX.AjouteDebug("deleteDatabase: duration of SQL: " + tempDuration.ToString() + "ms");
            }
            // Fewer than two rows, including a failed count, returns false and leaves the data
            // alone. Example: one company returns false; three companies run
            // resetDatabase(myCompanyID) and return true.
            if (repId < 2)
            { // si une et une seule entreprise alors on ne supprime pas la base
                return false;
            }

            // maintenant, on a verifié qu'on pouvait supprimer la base
            resetDatabase(myCompanyID);
            return true;
        } // end of deleteDatabase

        //-------------------------------------------------------------
        // fonction de recherche
            // sous fonction pour le remplissage des cases
        public RechercheElementRes DoSearchCompleterSQL(ref SqlConnection myConnection, RechercheElementRes source,RechercheElementInfoT search, int colonne)
        {
            // resEi starts as source and is what comes back. When a row is found, the cell at
            // colonne is replaced; otherwise the value is returned untouched.
            RechercheElementRes resEi = source;
            string sql="";
            // on regarde  quelle table on recupere
            switch (search.type)
            {
                // The type picks the table: 1 RensNum, 2 RensString (its datas column), 6
                // RensMemo, 3 RensDate. Each query is filtered by the field number and source.id.
                case 1: // num
                    sql = "SELECT RensNum.[val] FROM RensNum WHERE (((RensNum.[numeroChamp])=" + search.numeroChamp + ") AND ((RensNum.[numId])=" + source.id + "))";
                    break;						
                case 2: // string
                    sql = "SELECT RensString.[datas] FROM RensString WHERE (((RensString.[numeroChamp])=" + search.numeroChamp + ") AND ((RensString.[numId])=" + source.id + "))";
                    break;												
                case 6: // memo
                    sql = "SELECT RensMemo.[val] FROM RensMemo WHERE (((RensMemo.[numeroChamp])=" + search.numeroChamp + ") AND ((RensMemo.[numId])=" + source.id + "))";
                    break;					
                case 3: // date
                    sql = "SELECT RensDate.[val] FROM RensDate WHERE (((RensDate.[numeroChamp])=" + search.numeroChamp + ") AND ((RensDate.[numId])=" + source.id + "))";
                    break;					
                // Any other type returns source without querying.
                default: return resEi; // pas dans le cas ou on n'a pas de reference a un type reconnu
            }
            // on cherche dans la colone 
            SqlCommand tempCmd33 = new SqlCommand(sql);
            tempCmd33.Connection = myConnection;
            SqlDataReader myReader23 = tempCmd33.ExecuteReader();
            // Only the first matching row is used; extra rows for the same field and id are
            // ignored.
            if (myReader23.Read())
            {	// Remplir resEi en fonction du type de l'info
                RechercheElementResColumn tempResC = new RechercheElementResColumn();
                tempResC.id = resEi.id;
                // Types 2 and 6 both land in valString. Column types must match the Get calls: int
                // for 1, string for 2 and 6, DateTime for 3.
                switch (search.type)
                {
                    case 1: // num
                        if (!myReader23.IsDBNull(0))
                        {
                            tempResC.valNum = myReader23.GetInt32(0);
                        }
                        break;									
                    case 2:
                    case 6: // string
                        if (!myReader23.IsDBNull(0))
                        {
                            tempResC.valString =myReader23.GetString(0);
                        }
                        break;												
                    case 3: // date
                        if (!myReader23.IsDBNull(0))
                        {
                            tempResC.valDate = myReader23.GetDateTime(0);
                        }
                        break;					
                }
                // colonne must be a valid index into resEi.columns. A NULL value still stores a
                // cell, with only id set.
                resEi.columns[colonne] =tempResC;
            }
  
            // Only the reader is closed; the connection belongs to the caller and stays open.
            myReader23.Close(); myReader23.Dispose();
            
            return resEi;
        }	// end of DoSearchCompleter - sous fonction pour le remplissage des cases

    }//end of class BraraLinLocalDatabase
}
