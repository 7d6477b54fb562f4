/*
 * Implements the OleDb side of the class for several jobs: reading and clearing the change
 * journal, clearing jobs and per-item info rows, looking up and registering rows in Serveurs,
 * wiping the database, checking and extending the schema, and updating masterLevel values. Every
 * public method except the four schema helpers first switches on TELREVEX.typeDB; values 1 and 2
 * pass the call to a counterpart suffixed CE or SQL, and any other value runs the OleDb code here.
 * Each of those methods opens its own connection, runs its commands in a fixed order and closes
 * the connection in a finally block, so calls share no connection state. Those methods catch
 * failures and report them through TELREVEX.AjouteDebug or the error member instead of throwing.
 * The schema helpers work on a connection the caller has already opened.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.OleDb;
using System.Data;
using System.Globalization;
using Google.Apis.Drive.v2;

namespace QuaviZo.sources
{
  public partial class BraraLinLocalDatabase
  {
    /// <summary>
    /// Returns the distinct (type, numID, IDMachine) rows of JournalModif that came from any
    /// machine other than IDMachine, are not of type 1, and have an unlockDate later than dt. For
    /// example, with IDMachine 3, rows logged by machine 5 are returned and rows logged by machine
    /// 3 are not. Returns null, not an empty list, when nothing matches or the query fails.
    /// </summary>
    public List<changementsBase> chercheChangements(int IDMachine, DateTime dt)
    {
      switch (TELREVEX.typeDB)
      {
        case 1: return (chercheChangementsCE(IDMachine, dt)); 
        case 2: return (chercheChangementsSQL(IDMachine, dt));
      }

      List<changementsBase> returnVal = null;
      OleDbConnection myConnection = null;
      // Masking with Int32.MaxValue clears the sign bit, so the start tick stays non-negative
      // after Environment.TickCount becomes negative; the duration logged below is the end tick
      // minus this value.
      int myTickCount = Environment.TickCount & Int32.MaxValue;
      try
        {
          myConnection = new OleDbConnection(myConnectionStringRead);
          if (myConnection != null)
          {
            myConnection.Open();
            string SQL = "SELECT DISTINCT JournalModif.[type],JournalModif.[numID],JournalModif.[IDMachine] FROM JournalModif WHERE (";

            // OleDb binds ? placeholders by position, not by name, so the parameters below must be
            // added in the same order as the placeholders: IDMachine first, then unlockDate.
            SQL = SQL + "((JournalModif.[IDMachine])<>?) AND ";
            SQL = SQL + "((JournalModif.[type])<>1) AND ";
            SQL = SQL + "((JournalModif.[unlockDate])>?));";
            var myCmd = new OleDbCommand(SQL) { Connection = myConnection };
            myCmd.Parameters.Add("@IDMachine", OleDbType.Integer).Value = IDMachine;
            myCmd.Parameters.Add("@unlockDate", OleDbType.Date).Value = dt;
            var rdr1 = myCmd.ExecuteReader();
            while (rdr1.Read())
            {
              // The list is created only when the first row arrives, which is why the caller gets
              // null when there are no rows.
              if (returnVal == null)
              {
                returnVal = new List<changementsBase>();
              }
              changementsBase change = new changementsBase();
              // Each column is read as text and then converted by myIntParse, so the stored column
              // type does not need to match int exactly.
              string mediaTypeStr = rdr1["type"].ToString();
              string mediaIDStr = rdr1["numID"].ToString();
              string IDMachineStr = rdr1["IDMachine"].ToString();

              change.type = myIntParse(mediaTypeStr);
              change.id = myIntParse(mediaIDStr);
              change.IDMachine = myIntParse(IDMachineStr);

              returnVal.Add(change);
            }
            rdr1.Close();
          }
       }catch(Exception e)
       {
         // The exception is swallowed, so rows already added before the failure are still
         // returned, or null if none were read.
         TELREVEX.AjouteDebug("signaleChangementPourMediaItem error: "+e.Message);
       }
       finally 
       {
         if (myConnection != null)
         {
           // Open may have failed before the exception, so Close is called only when the state is
           // Open, while Dispose runs in every case.
           if (myConnection.State == ConnectionState.Open) myConnection.Close();
           myConnection.Dispose();
         }
       }
       // The duration is measured and logged even when the query failed, and only when
       // traceDuration is set.
       if (TELREVEX.traceDuration)
       {
         int durationTickCount = Environment.TickCount & Int32.MaxValue;
         durationTickCount -= myTickCount;
         TELREVEX.AjouteDebug("verifieChangementPourMediaItem: duration of SQL: " + durationTickCount.ToString()+"ms");
       }
      return returnVal;
    }

    /// <summary>
    /// Empties the Journal and JournalModif tables, in that order. No transaction is used, so if
    /// the second delete fails, the first one is not undone.
    /// </summary>
    public void resetJournalModif()
    {
      switch (TELREVEX.typeDB)
      {
        case 1: resetJournalModifCE(); return;
        case 2: resetJournalModifSQL(); return;
      }

      OleDbConnection myConnection = null;
      int myTickCount = Environment.TickCount & Int32.MaxValue;
      try
        {
          myConnection = new OleDbConnection(myConnectionStringRead);
          if (myConnection != null)
          {
            myConnection.Open();
      
            OleDbCommand myCmd1 = new OleDbCommand("DELETE * FROM Journal;") { Connection = myConnection};
            myCmd1.ExecuteNonQuery();
            myCmd1.Dispose();

            OleDbCommand myCmd2 = new OleDbCommand("DELETE * FROM JournalModif;") { Connection = myConnection };
            myCmd2.ExecuteNonQuery();
            myCmd2.Dispose();
           }
       }catch(Exception e)
       {
         TELREVEX.AjouteDebug("resetJournalModif error: "+e.Message);
       }
       finally 
       {
         if (myConnection != null)
         {
           if (myConnection.State == ConnectionState.Open) myConnection.Close();
           myConnection.Dispose();
         }
       }
       if (TELREVEX.traceDuration)
       {
         int durationTickCount = Environment.TickCount & Int32.MaxValue;
         durationTickCount -= myTickCount;
         TELREVEX.AjouteDebug("resetJournalModif: duration of SQL: " + durationTickCount.ToString() + "ms");
       }
    }

    /// <summary>
    /// Deletes every row of the Jobs table. Errors are only logged, so the caller cannot tell
    /// whether the table was cleared.
    /// </summary>
    public void clearJobs()
    {
      switch (TELREVEX.typeDB)
      {
        case 1: clearJobsCE(); return;
        case 2: clearJobsSQL(); return;
      }
      OleDbConnection myConnection = null;
      int myTickCount = Environment.TickCount & Int32.MaxValue;
      try
      {
        myConnection = new OleDbConnection(myConnectionStringRead);
        if (myConnection != null)
        {
          myConnection.Open();

          OleDbCommand myCmd1 = new OleDbCommand("DELETE * FROM Jobs;") { Connection = myConnection };
          myCmd1.ExecuteNonQuery();
          myCmd1.Dispose();
        }
      }
      catch (Exception e)
      {
        TELREVEX.AjouteDebug("clearJobs error: " + e.Message);
      }
      finally
      {
        if (myConnection != null)
        {
          if (myConnection.State == ConnectionState.Open) myConnection.Close();
          myConnection.Dispose();
        }
      }
      if (TELREVEX.traceDuration)
      {
        int durationTickCount = Environment.TickCount & Int32.MaxValue;
        durationTickCount -= myTickCount;
        TELREVEX.AjouteDebug("clearJobs: duration of SQL: " + durationTickCount.ToString() + "ms");
      }
    }

    /// <summary>
    /// Deletes the rows whose numId equals id from RensDate, RensNum, RensString and RensMemo, in
    /// that order. The first failing delete skips the remaining ones, and earlier deletes stay
    /// done.
    /// </summary>
    public void clearInfosID(int id)
    {
      switch (TELREVEX.typeDB)
      {
        case 1: clearInfosIDCE(id); return;
        case 2: clearInfosIDSQL(id); return;
      }
      OleDbConnection myConnection = null;
      int myTickCount = Environment.TickCount & Int32.MaxValue;
      try
      {
        myConnection = new OleDbConnection(myConnectionStringRead);
        if (myConnection != null)
        {
          myConnection.Open();

          OleDbCommand myCmd1 = new OleDbCommand("DELETE * FROM RensDate WHERE (((RensDate.numId)=?));") { Connection = myConnection };
          myCmd1.Parameters.Add("@numId", OleDbType.Integer).Value = id;
          myCmd1.ExecuteNonQuery();
          myCmd1.Dispose();

          OleDbCommand myCmd2 = new OleDbCommand("DELETE * FROM RensNum WHERE (((RensNum.numId)=?));") { Connection = myConnection };
          myCmd2.Parameters.Add("@numId", OleDbType.Integer).Value = id;
          myCmd2.ExecuteNonQuery();
          myCmd2.Dispose();

          OleDbCommand myCmd3 = new OleDbCommand("DELETE * FROM RensString WHERE (((RensString.numId)=?));") { Connection = myConnection };
          myCmd3.Parameters.Add("@numId", OleDbType.Integer).Value = id;
          myCmd3.ExecuteNonQuery();
          myCmd3.Dispose();

          OleDbCommand myCmd4 = new OleDbCommand("DELETE * FROM RensMemo WHERE (((RensMemo.numId)=?));") { Connection = myConnection };
          myCmd4.Parameters.Add("@numId", OleDbType.Integer).Value = id;
          myCmd4.ExecuteNonQuery();
          myCmd4.Dispose();
        }
      }
      catch (Exception e)
      {
        TELREVEX.AjouteDebug("clearJobs error: " + e.Message);
      }
      finally
      {
        if (myConnection != null)
        {
          if (myConnection.State == ConnectionState.Open) myConnection.Close();
          myConnection.Dispose();
        }
      }
      if (TELREVEX.traceDuration)
      {
        int durationTickCount = Environment.TickCount & Int32.MaxValue;
        durationTickCount -= myTickCount;
        TELREVEX.AjouteDebug("clearJobs: duration of SQL: " + durationTickCount.ToString() + "ms");
      }
    }

    /// <summary>
    /// Finds the Serveurs row whose Company equals company and whose key1 equals key, and returns
    /// its compteur, or 0 when there is no match. On a match it also sets problem from the Problem
    /// column, stamps Last Connexion with the current time, stores myDatas in URL, and returns that
    /// stamp through dts. message collects a trace of the search.
    /// </summary>
    public int findServeur(string key, string company, string myDatas, string url, ref string dts, ref int problem, ref string message)
    {
      switch (TELREVEX.typeDB)
      {
        case 1: return (findServeurCE(key, company, myDatas, url, ref dts, ref problem, ref message));
        case 2: return (findServeurSQL(key, company, myDatas, url, ref dts, ref problem, ref message));
        // Any other typeDB value falls through to the OleDb code below.
        default: break;
      }
        int returnVal = 0;
      // dts is cleared first, so it stays empty unless a matching row was stamped.
      dts = "";
      OleDbConnection myConnection = null;
      try
      {
        myConnection = new OleDbConnection(myConnectionString);
        if (myConnection != null)
        {
          myConnection.Open();
          string SQL = "SELECT * FROM Serveurs;";
          OleDbCommand myCmd;

          OleDbDataReader rdr1;
          string sKey = "";
          string sCompany;
          bool doit = false;
          string strProblem = "";

          // The first scan runs only when url is non-empty and also writes the found company and
          // both keys into message. The second scan runs whenever the first did not match or was
          // skipped. Both scans stop at the first row where both company and key match.
          if(url!="")
          {
            myCmd   = new OleDbCommand(SQL);
            myCmd.Connection=myConnection;
            rdr1 = myCmd.ExecuteReader();
            while (rdr1.Read())
            {
              sCompany = rdr1["Company"].ToString();
              string compteurStr = rdr1["compteur"].ToString();

              // A row with the right company but a different key is not final; the loop keeps
              // reading, so a later row with the same company and the matching key can still be
              // found.
              if (company == sCompany)
              {
                sKey = rdr1["key1"].ToString();
                message = message + "company Trouvée! company_url=" + company + " sKey=" + sKey + " key=" + key + "\r\n";
                if (sKey == key)
                {
                  message = message + "même key!!\r\n";
                  doit = true;
			            returnVal = 0;
			            // If compteur cannot be parsed, returnVal stays 0, and the code below then
			            // treats the row as not found.
			            try { returnVal = myIntParse(compteurStr); }catch{}


                  strProblem = rdr1["Problem"].ToString();
                  try
                  {
                    // If Problem is not an integer, problem keeps the value the caller passed in.
                    problem = int.Parse(strProblem);
                  }
                  catch
                  {
                  }
                  break;
                }
                message = message + "not the same key!\r\n";
              }
            }
            rdr1.Close();
            rdr1.Dispose();
          }

          if (!doit)
          {
            myCmd   = new OleDbCommand(SQL);
            myCmd.Connection=myConnection;
            rdr1 = myCmd.ExecuteReader();
            while (rdr1.Read())
            {
              sCompany = rdr1["Company"].ToString();
              string compteurStr = rdr1["compteur"].ToString();
              if (company == sCompany)
              {
                sKey = rdr1["key1"].ToString();
                if (sKey == key)
                {
                  message = message + "même key!!\r\n";
                  doit = true;
                  returnVal = 0;
                  try { returnVal = myIntParse(compteurStr); }catch{}


                  strProblem = rdr1["Problem"].ToString();
                  try
                  {
                    problem = int.Parse(strProblem);
                  }
                  catch
                  {
                  }
                  break;
                }
                message = message + "not the same key!\r\n";
                message = message + "sKey="+sKey+" key="+key+"\r\n";
              }
            }
            rdr1.Close();
            rdr1.Dispose();
          }
          // Only a nonzero compteur is stamped, so a matched row whose compteur is 0 or unreadable
          // is handled the same as no match.
          if (returnVal != 0)
          {
            DateTime myDate = DateTime.Now;
            CultureInfo culture = new CultureInfo("fr-FR");
            // The date part uses the fixed dd/MM/yyyy pattern with the fr-FR culture, but
            // ToShortTimeString follows the current thread culture. findServeur1 compares this
            // exact text with Last Connexion, so any change to the format changes what counts as a
            // match there.
            dts = myDate.ToString("dd/MM/yyyy", culture) + " " + myDate.ToShortTimeString();

            // The placeholders bind in order: Last Connexion, then URL, then the compteur in the
            // WHERE clause, so only the matched row is updated.
            SQL = "UPDATE Serveurs SET Serveurs.[Last Connexion]=?,Serveurs.[URL]=?";
            SQL=SQL +" WHERE ((Serveurs.compteur)=?);";
            myCmd   = new OleDbCommand(SQL);
            myCmd.Connection = myConnection;
            myCmd.Parameters.Add("@LastConnexion", OleDbType.Char, 255).Value = dts;
            if (myDatas == null || myDatas == "")
            {
              myCmd.Parameters.Add("@URL", OleDbType.Char, 255).Value = "";
            }
            else
            {
              // The parameter size is twice the length plus one; for example, a 10-character
              // myDatas gets size 22. A null or empty myDatas is written as "" with size 255.
              int myLen = (myDatas).Length;
              ++myLen;
              myCmd.Parameters.Add("@URL", OleDbType.Char, (myLen * 2)).Value = myDatas;
            }
            myCmd.Parameters.Add("@compteur", OleDbType.Integer).Value = returnVal;
            myCmd.ExecuteNonQuery();
            myCmd.Dispose();
          }else
            message = message + "ID=0!!!\r\n";
          // Makes sure 0 is returned whenever no row matched both company and key.
          if (!doit)
          {
            message = message + "doit=false!!!\r\n";
            returnVal = 0;
          }
        }else
          message = message + "myConnection is null\r\n";
       }catch(Exception e)
       {
         // If the UPDATE throws after a match, returnVal still holds the matched compteur and dts
         // the new stamp, so the caller gets a nonzero id even though the row was not stamped.
         error = "findServeur " + e.Message;
         message = message + " exception: " + e.Message;
       }
       finally {if (myConnection != null && myConnection.State == ConnectionState.Open) myConnection.Close();}
      return (returnVal);
    }
    /// <summary>
    /// Reads the Serveurs row with compteur equal to ID, returns its Last Connexion through dtsBase
    /// and its Company through name, and returns true only when dtsBase is exactly the same text as
    /// dts. If the row is missing, name is left unchanged, dtsBase stays "", and error records the
    /// id.
    /// </summary>
    public bool findServeur1(int ID, string dts, ref string dtsBase, ref string name)
    {
      switch (TELREVEX.typeDB)
      {
        case 1: return (findServeur1CE(ID,dts, ref dtsBase, ref name));
        case 2: return (findServeur1SQL(ID, dts, ref dtsBase, ref name));
      }

      bool returnVal = false;
      dtsBase = "";
      OleDbConnection myConnection = null;
      try
      {
        myConnection = new OleDbConnection(myConnectionString);
        if (myConnection != null)
        {
          myConnection.Open();
          string SQL = "SELECT * FROM Serveurs WHERE ((Serveurs.compteur)=?);";
          OleDbCommand myCmd   = new OleDbCommand(SQL);
          myCmd.Connection=myConnection;
          myCmd.Parameters.Add("@compteur", OleDbType.Integer).Value = ID;
          OleDbDataReader rdr1 = myCmd.ExecuteReader();
          if (rdr1.Read())
          {
            dtsBase = rdr1["Last Connexion"].ToString();
            // This is a plain string comparison, so a stamp written by findServeur matches only if
            // exactly the same text is passed back.
            if (dtsBase == dts)returnVal = true;
            name = rdr1["Company"].ToString();
          }else
            error = "findServeur1 error cannot find id="+ID;
          rdr1.Close();
          rdr1.Dispose();
        }
       }catch(Exception e)
       {
         error = "findServeur1 " + e.Message;
       }
       finally {if (myConnection != null && myConnection.State == ConnectionState.Open) myConnection.Close();}
      return (returnVal);
    }
    /// <summary>
    /// Finds the Serveurs row whose Company equals serveurName. If one exists, it sets key1 to key,
    /// resets Problem to '0' and returns that row's compteur. Otherwise it inserts a new row with
    /// that Company and key1 and returns the id the database assigned. Returns 0 when the insert or
    /// update fails before returnVal is set.
    /// </summary>
    public int findServeur2(string serveurName, string key)
    {
      switch (TELREVEX.typeDB)
      {
        case 1: return (findServeur2CE(serveurName, key));
        case 2: return (findServeur2SQL(serveurName, key));
      }

      int returnVal = 0;
      OleDbConnection myConnection = null;
      try
      {
        myConnection = new OleDbConnection(myConnectionString);
        if (myConnection != null)
        {
          myConnection.Open();
          string SQL = "SELECT * FROM Serveurs;";
          OleDbCommand myCmd   = new OleDbCommand(SQL);
          myCmd.Connection=myConnection;
          string sCompany="";
          bool doit=false;
          OleDbDataReader rdr1 = myCmd.ExecuteReader();
          while (rdr1.Read())
          {
            sCompany = rdr1["Company"].ToString();
            string compteurStr = rdr1["compteur"].ToString();
            // returnVal is overwritten for every row read, so after the break it holds the matched
            // row's compteur. When nothing matches, it holds the last row's value, which the
            // insert branch resets before use.
            returnVal = 0;
            try { returnVal = myIntParse(compteurStr); }catch{}
            if (serveurName == sCompany)
            {
              doit = true;
              break;
            }
          }
          rdr1.Close();
          rdr1.Dispose();
          if (doit)
            {
              // Problem is written as the text '0', which findServeur later parses back into
              // problem 0.
              SQL = "UPDATE Serveurs SET Serveurs.[key1]=?,Serveurs.[Problem]='0'";
              SQL=SQL +" WHERE ((Serveurs.compteur)=?);";
              myCmd   = new OleDbCommand(SQL);
              if (key == null || key == "")
              {
                myCmd.Parameters.Add("@key1", OleDbType.Char, 255).Value = "";
              }
              else
              {
                int myLen = (key).Length;
                ++myLen;
                // The key parameter is sized as (length + 1) * 2; for example, an 8-character key
                // gets size 18.
                myCmd.Parameters.Add("@key1", OleDbType.Char, (myLen * 2)).Value = key;
              }
              // The compteur must be added after key1 because the ? placeholders are bound by
              // position.
              myCmd.Parameters.Add("@compteur", OleDbType.Integer).Value = returnVal;
              myCmd.Connection = myConnection;
              myCmd.ExecuteNonQuery();
              myCmd.Dispose();
            }else
            {
              // No compteur is supplied here, so the database assigns it and @@Identity reads it back.
              returnVal = 0;
              SQL = "INSERT INTO Serveurs([Company],[key1]) VALUES (";
              SQL=SQL+"?,";
              SQL=SQL+"?);";
              myCmd   = new OleDbCommand(SQL);

          if (serveurName == null || serveurName == "")
          {
            myCmd.Parameters.Add("@Company", OleDbType.Char, 255).Value = "";
          }
          else
          {
            int myLen = (serveurName).Length;
            ++myLen;
            myCmd.Parameters.Add("@Company", OleDbType.Char, (myLen * 2)).Value = serveurName;
          }
          if (key == null || key == "")
          {
            myCmd.Parameters.Add("@key1", OleDbType.Char, 255).Value = "";
          }
          else
          {
            int myLen = (key).Length;
            ++myLen;
            myCmd.Parameters.Add("@key1", OleDbType.Char, (myLen * 2)).Value = key;
          }
          // The Company and key1 values bind to the two ? placeholders in that order, matching the
          // column list of the INSERT.
          myCmd.Connection = myConnection;
              myCmd.ExecuteNonQuery();
              // @@Identity returns the last identity generated on this connection. That is why the
              // same command and still-open connection are reused right after the insert, with the
              // parameters cleared because the SELECT has no placeholders.
              myCmd.CommandText = "Select @@Identity";
              myCmd.Parameters.Clear();
              // If the INSERT throws, this line is never reached and 0 is returned.
              returnVal = Convert.ToInt32(myCmd.ExecuteScalar());
              myCmd.Dispose();
            }
        }
       }catch(Exception e)
       {
         error = "findServeur2 " + e.Message;
       }
       finally {if (myConnection != null && myConnection.State == ConnectionState.Open) myConnection.Close();}
      return (returnVal);
    }
    /// <summary>
    /// Deletes all rows from the media, Rens, schedule, user, journal and Jobs tables. For
    /// Companies and mainOptions, it keeps only the rows whose company id equals myCompanyID. The
    /// deletes run one by one without a transaction; the first failure stops the rest and is stored
    /// in error, and earlier deletes stay done.
    /// </summary>
    public void resetDatabase(int myCompanyID)
    {
      switch (TELREVEX.typeDB)
      {
        case 1: resetDatabaseCE(myCompanyID); return;
        case 2: resetDatabaseSQL(myCompanyID); return;
      }
      OleDbConnection myConnection = null;
      int myTickCount = Environment.TickCount & Int32.MaxValue;
      try
      {
        myConnection = new OleDbConnection(myConnectionString);
        if (myConnection != null)
        {
          myConnection.Open();

          OleDbCommand myCmd = new OleDbCommand("DELETE * FROM MediaItems;") { Connection = myConnection };
          myCmd.ExecuteNonQuery();
          myCmd.Dispose();

          OleDbCommand myCmd1 = new OleDbCommand("DELETE * FROM RensDate;") { Connection = myConnection };
          myCmd1.ExecuteNonQuery();
          myCmd1.Dispose();

          OleDbCommand myCmd2 = new OleDbCommand("DELETE * FROM RensNum;") { Connection = myConnection };
          myCmd2.ExecuteNonQuery();
          myCmd2.Dispose();

          OleDbCommand myCmd3 = new OleDbCommand("DELETE * FROM RensString;") { Connection = myConnection };
          myCmd3.ExecuteNonQuery();
          myCmd3.Dispose();

          OleDbCommand myCmd4 = new OleDbCommand("DELETE * FROM RensMemo;") { Connection = myConnection };
          myCmd4.ExecuteNonQuery();
          myCmd4.Dispose();

          OleDbCommand myCmd5 = new OleDbCommand("DELETE * FROM Schedules;") { Connection = myConnection };
          myCmd5.ExecuteNonQuery();
          myCmd5.Dispose();

          OleDbCommand myCmd55 = new OleDbCommand("DELETE * FROM ScheduleLevels;") { Connection = myConnection };
          myCmd55.ExecuteNonQuery();
          myCmd55.Dispose();

          OleDbCommand myCmd56 = new OleDbCommand("DELETE * FROM ScheduleGroups;") { Connection = myConnection };
          myCmd56.ExecuteNonQuery();
          myCmd56.Dispose();

          OleDbCommand myCmd57 = new OleDbCommand("DELETE * FROM ScheduleElements;") { Connection = myConnection };
          myCmd57.ExecuteNonQuery();
          myCmd57.Dispose();

          OleDbCommand myCmd58 = new OleDbCommand("DELETE * FROM ScheduleElementItems;") { Connection = myConnection };
          myCmd58.ExecuteNonQuery();
          myCmd58.Dispose();

          // Rows of Companies whose companyID is not myCompanyID are removed, so the current
          // company survives the reset.
          OleDbCommand myCmd6 = new OleDbCommand("DELETE * FROM Companies WHERE ((Companies.companyID)<>?);") { Connection = myConnection };
          myCmd6.Parameters.Add("@companyID", OleDbType.Integer).Value = myCompanyID;

          myCmd6.ExecuteNonQuery();
          myCmd6.Dispose();

          OleDbCommand myCmd7 = new OleDbCommand("DELETE * FROM users;") { Connection = myConnection };

          myCmd7.ExecuteNonQuery();
          myCmd7.Dispose();
          
          OleDbCommand myCmd8 = new OleDbCommand("DELETE * FROM usersLog;") { Connection = myConnection };

          myCmd8.ExecuteNonQuery();
          myCmd8.Dispose();
          
          OleDbCommand myCmd9 = new OleDbCommand("DELETE * FROM usersOptions;") { Connection = myConnection };

          myCmd9.ExecuteNonQuery();
          myCmd9.Dispose();
          
          // mainOptions is filtered on company_ID in the same way, so only the options of the kept
          // company remain.
          OleDbCommand myCmd10 = new OleDbCommand("DELETE * FROM mainOptions WHERE ((mainOptions.company_ID)<>?);") { Connection = myConnection };
          myCmd10.Parameters.Add("@company_ID", OleDbType.Integer).Value = myCompanyID;

          myCmd10.ExecuteNonQuery();
          myCmd10.Dispose();

          OleDbCommand myCmd11 = new OleDbCommand("DELETE * FROM Journal;") { Connection = myConnection };
          myCmd11.ExecuteNonQuery();
          myCmd11.Dispose();

          OleDbCommand myCmd12 = new OleDbCommand("DELETE * FROM JournalModif;") { Connection = myConnection };
          myCmd12.ExecuteNonQuery();
          myCmd12.Dispose();

          OleDbCommand myCmd13 = new OleDbCommand("DELETE * FROM Jobs;") { Connection = myConnection };
          myCmd13.ExecuteNonQuery();
          myCmd13.Dispose();
        }
      }
      catch (Exception e)
      {
        error=e.Message;
        TELREVEX.AjouteDebug(error);
      }
      finally
      {
        if (myConnection != null)
        {
          if (myConnection.State == ConnectionState.Open) myConnection.Close();
          myConnection.Dispose();
        }
      }
       if (TELREVEX.traceDuration)
       {
         int durationTickCount = Environment.TickCount & Int32.MaxValue;
         durationTickCount -= myTickCount;
         TELREVEX.AjouteDebug("resetDatabase: duration of SQL: " + durationTickCount.ToString() + "ms");
       }
    }
    /// <summary>
    /// Returns true when the schema reports a table with the name tblName. The caller must pass an
    /// open connection, and errors from GetSchema are not caught here.
    /// </summary>
    public bool DoesTableExist(ref OleDbConnection myConnection, string tblName)
    {
      bool returnVal = false;
      // For the OleDb "Tables" schema, the restriction slots are catalog, schema, table name and
      // table type. Only the third slot is set, and the null entries apply no filter.
      string[] restrictions = new string[3];
      restrictions[2] = tblName;

      DataTable dbTables =  myConnection.GetSchema("Tables",restrictions);
      if (dbTables.Rows.Count == 0)
      {
        returnVal = false;
      }
      else
      {
        returnVal = true;
      }
      dbTables.Dispose();
      return returnVal;
    }

    /// <summary>
    /// Returns true when tblName has a column named fldName, reading the column list from a one-row
    /// query. The connection must be open, and an error such as a missing table is thrown to the
    /// caller.
    /// </summary>
    public bool DoesFieldExist(ref OleDbConnection myConnection, string tblName, string fldName)
    {
      bool returnVal = false;
      DataTable dbFields = new DataTable();

      OleDbDataAdapter adapter = new OleDbDataAdapter("Select TOP 1 * from " + tblName, myConnection);
      // Fill sets up the DataTable's columns even when the query returns no rows, so the check
      // also works on an empty table.
      adapter.Fill(dbFields);

      if (dbFields.Columns.IndexOf(fldName) == -1)
      {
        returnVal = false;
      }
      else
      {
        returnVal = true;
      }
      dbFields.Dispose();

      return returnVal;
    }

    /// <summary>
    /// Creates tableName only if it does not already exist. The new table has a single autonumber
    /// COUNTER column called indexName as its primary key; for example, indexName compteur gives a
    /// constraint named ndxcompteur. Errors are not caught here.
    /// </summary>
    public void createTable(ref OleDbConnection myConnection, string tableName, string indexName)
    {
      if (!DoesTableExist(ref myConnection, tableName))
      {
        OleDbCommand myCmd = new OleDbCommand("CREATE TABLE " + tableName + " ([" + indexName + "] COUNTER CONSTRAINT ndx" + indexName + " PRIMARY KEY);") { Connection = myConnection };

        myCmd.ExecuteNonQuery();
        myCmd.Dispose();
      }
    }
    /// <summary>
    /// Adds the column fieldName with the type text fieldType, inserted into the DDL unchanged,
    /// only when the column is missing. Because existence is checked first, calling it again is
    /// harmless. Errors are logged and stored in error instead of being thrown.
    /// </summary>
    public void createField(ref OleDbConnection myConnection, string tableName, string fieldName, string fieldType)
    {
      try
      {
        if (!DoesFieldExist(ref myConnection, tableName, fieldName))
        {
          OleDbCommand myCmd = new OleDbCommand("ALTER TABLE " + tableName + " ADD COLUMN [" + fieldName + "] " + fieldType + ";") { Connection = myConnection };
          myCmd.ExecuteNonQuery();
          myCmd.Dispose();
        }
      }
      catch (Exception e)
      {
        error=e.Message;
        TELREVEX.AjouteDebug(error);
      }
    }
    /// <summary>
    /// Sets masterLevel of the MediaItems row with this compteur. The level is stored as text, so
    /// level 3 is written as "3". If no row has that compteur, nothing changes and no error is
    /// raised.
    /// </summary>
    public void updateMILElt(int compteur, int level)
		{
      switch (TELREVEX.typeDB)
      {
        case 1: updateMILEltCE(compteur, level); return;
        case 2: updateMILEltSQL(compteur, level); return;
      }

      OleDbConnection  myConnection = null;
      try
      {
        myConnection = new OleDbConnection(myConnectionString);
        if (myConnection != null)
        {										
          myConnection.Open();

          string SQL="UPDATE MediaItems SET MediaItems.[masterLevel]=?";
          SQL=SQL+" WHERE ((MediaItems.[compteur])=?);";
          var myCmd1 = new OleDbCommand(SQL) { Connection = myConnection };
          // The masterLevel placeholder comes first in the SQL, so it must be added before
          // compteur.
          myCmd1.Parameters.Add("@masterLevel", OleDbType.Char, 255).Value = level.ToString();
          myCmd1.Parameters.Add("@compteur", OleDbType.Integer).Value = compteur;
          myCmd1.ExecuteNonQuery();
          myCmd1.Dispose();
        }						
       }catch(Exception e)
       {
         if(e.Message!=null)TELREVEX.AjouteDebug("updateMILEltCE1 error:"+e.Message);
         error = e.Message;
       }
       finally {if (myConnection != null && myConnection.State == ConnectionState.Open) myConnection.Close();}
    }

    /// <summary>
    /// Does the same masterLevel update as updateMILElt, but on the ScheduleLevels row with this
    /// compteur, storing the level as text.
    /// </summary>
    public void updateSLLElt(int compteur, int level)
    {
      switch (TELREVEX.typeDB)
      {
        case 1: updateSLLEltCE(compteur, level); return;
        case 2: updateSLLEltSQL(compteur, level); return;
      }

      OleDbConnection  myConnection = null;
      try
      {
        myConnection = new OleDbConnection(myConnectionString);
        if (myConnection != null)
        {										
          myConnection.Open();
          string SQL="UPDATE ScheduleLevels SET ScheduleLevels.[masterLevel]=?";
          SQL=SQL+" WHERE ((ScheduleLevels.[compteur])=?);";
          var myCmd1 = new OleDbCommand(SQL) { Connection = myConnection };
          // As above, the placeholders bind by position: masterLevel first, then the compteur used
          // in the WHERE clause.
          myCmd1.Parameters.Add("@masterLevel", OleDbType.Char, 255).Value = level.ToString();
          myCmd1.Parameters.Add("@compteur", OleDbType.Integer).Value = compteur;
          myCmd1.ExecuteNonQuery();
          myCmd1.Dispose();
        }
      }
      catch (Exception e)
      {
        if (e.Message != null) TELREVEX.AjouteDebug("updateMILEltCE1 error:" + e.Message);
        error = e.Message;
      }
      finally { if (myConnection != null && myConnection.State == ConnectionState.Open) myConnection.Close(); }
    }
  }
}
