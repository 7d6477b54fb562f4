/*
 * Maps rows of the MediaItems table in a SQL Server Compact database to MediaItems objects and
 * back, and reads and updates rows of userProfiles. Most methods open their own connection, run
 * their statements, log any exception through TELREVEX.AjouteDebug, and close and dispose the
 * connection in finally. As a result, callers get a default, null or partial result instead of an
 * exception. Items form a tree through level, which holds the parent's compteur. Deletion walks
 * that tree depth-first over one shared connection and also removes matching rows in the Rens and
 * ScheduleElementItems tables. Inserts read back the new key with @@Identity, and elapsed times
 * are logged when TELREVEX.traceDuration is set.
 */
using System;
using System.Data.SqlServerCe;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.Common;


using System.Text;
using Microsoft.Exchange.WebServices.Data;

using System.Globalization;

using Google.Apis.Calendar.v3; // for testing ScheduleElement
using Google.Apis.Calendar.v3.Data; // for testing ScheduleElement

namespace QuaviZo.sources
{
  public partial class BraraLinLocalDatabase // standard database SQL
  {
    /// <summary>
    /// Copies the reader's current row into a new MediaItems by column position, so it depends on
    /// the column order that SELECT * on MediaItems returns. A NULL column leaves that field at
    /// whatever the new MediaItems already holds. The reader must already be positioned on a row by
    /// Read, and it is left open and positioned for the caller. change is set to false last, so a
    /// freshly loaded item starts unmodified.
    /// </summary>
    public MediaItems getMediaItemCE(ref SqlCeDataReader myReader)
    { MediaItems mi;
      mi = new MediaItems();
      if (!myReader.IsDBNull(0))
      { mi.compteur = myReader.GetInt32(0); }
      if (!myReader.IsDBNull(1))
      { mi.type = myReader.GetInt32(1); }
      if (!myReader.IsDBNull(2))
      { mi.level = myReader.GetInt32(2); }
      if (!myReader.IsDBNull(3))
      { mi.name = myReader.GetString(3); }
      if (!myReader.IsDBNull(4))
      { mi.dirType = myReader.GetInt32(4); }
      if (!myReader.IsDBNull(5))
      { mi.title = myReader.GetString(5); }
      if (!myReader.IsDBNull(6))
      { mi.description = myReader.GetString(6); }
      if (!myReader.IsDBNull(7))
      { mi.subtype = myReader.GetString(7); }
      if (!myReader.IsDBNull(8))
      { mi.sizex = myReader.GetInt32(8); }
      if (!myReader.IsDBNull(9))
      { mi.sizey = myReader.GetInt32(9); }
      if (!myReader.IsDBNull(10))
      { mi.lastModified = myReader.GetDateTime(10); }
      if (!myReader.IsDBNull(11))
      { mi.company_ID = myReader.GetInt32(11); }
      // Column 12 is not read here; the mapping continues at 13.
      if (!myReader.IsDBNull(13))
      { mi.duration = myReader.GetInt32(13); }
      if (!myReader.IsDBNull(14))
      { mi.paramSEI = myReader.GetString(14); }
      if (!myReader.IsDBNull(15))
      { mi.condSEI = myReader.GetString(15); }
      if (!myReader.IsDBNull(16))
      { mi.descriptionRTF = myReader.GetString(16); }
      if (!myReader.IsDBNull(17))
      { mi._typeIDRens = myReader.GetInt32(17); }
      if (!myReader.IsDBNull(18))
      { mi.realName = myReader.GetString(18); }
      if (!myReader.IsDBNull(19))
      { mi.created = myReader.GetDateTime(19); }
      if (!myReader.IsDBNull(20))
      { mi.encoded = myReader.GetInt32(20); }
      mi.change = false;
      return mi;
    }

    /// <summary>
    /// Loads the items of one company ordered by compteur, or every item unordered when company_ID
    /// is 0. On an exception the message is logged and stored in error. The list returned then
    /// holds whatever rows were read before the failure, possibly none.
    /// </summary>
    public List<MediaItems> getMediaItemsListCE(int company_ID, TELREVEXUser user)
    { List<MediaItems> l = new List<MediaItems>();
      SqlCeConnection myConnection = null;
      // Masking with Int32.MaxValue clears the sign bit of TickCount so the start value is
      // non-negative. The same mask is applied when the elapsed time is taken below.
      int t = (Environment.TickCount & Int32.MaxValue); // time of execution to read file
      
      try
        { myConnection = new SqlCeConnection(myConnectionStringRead);
          if (myConnection != null)
          { myConnection.Open();

            string cmd;
            if (company_ID != 0)
            {
              // With company_ID 12 the text becomes SELECT * FROM MediaItems WHERE
              // (((MediaItems.company_ID)=12))ORDER BY MediaItems.compteur;
              cmd = "SELECT * FROM MediaItems WHERE (((MediaItems.company_ID)=" + company_ID + "))ORDER BY MediaItems.compteur;";
            }
            else
            { cmd = "SELECT * FROM MediaItems;"; }


            SqlCeCommand myCE = new SqlCeCommand(cmd);
            myCE.Connection = myConnection;

            SqlCeDataReader r = myCE.ExecuteReader();
            while (r.Read() == true)
            { MediaItems mi = getMediaItemCE(ref r);
              l.Add(mi); 
            }

            r.Close();
            r.Dispose();
          }
        }
      catch (Exception e)
        { error = "getMediaItemsListCE error=" + e.Message;
          TELREVEX.AjouteDebug(error); 
        }
      finally
        { // rajoute ici && myConnection.State == ConnectionState.Open pour eviter bug de fermeture car state dit open alors que n'est pas open
          // The connection is closed only when it reports Open, and it is disposed either way. If
          // the constructor threw, myConnection is still null and nothing is cleaned.
          if (myConnection!=null)
          { if(myConnection.State == ConnectionState.Open)
            {myConnection.Close();}
            myConnection.Dispose(); 
          }
        }

      // Elapsed time is measured from before the connection was opened, so it covers opening, the
      // query, mapping every row and closing.
      if (TELREVEX.traceDuration)
      { int duration = ((Environment.TickCount & Int32.MaxValue) - t); // time of execution to read file
        TELREVEX.AjouteDebug("getMediaItemsList: duration of SQL: " + duration.ToString() + "ms");
      }

      return l;
    }

    /// <summary>
    /// Returns the item whose compteur equals numID, or null when no row matches or any step
    /// throws. Only the first row read is mapped.
    /// </summary>
    public MediaItems getMediaItemCE(int numID)
    { MediaItems mi = null;
      SqlCeConnection myConnection = null;
      int t = (Environment.TickCount & Int32.MaxValue); // time of execution to read file
      try
      { myConnection = new SqlCeConnection(myConnectionStringRead);
        if (myConnection != null)
        { myConnection.Open();           

          // With numID 7 the text becomes SELECT * FROM MediaItems WHERE
          // (((MediaItems.compteur)=7));
          string cmd = "SELECT * FROM MediaItems WHERE (((MediaItems.compteur)=" + numID + "));";
          SqlCeCommand myCE = new SqlCeCommand(cmd);
          myCE.Connection = myConnection;

          SqlCeDataReader r = myCE.ExecuteReader();
          if (r.Read() == true)
          {
            mi = getMediaItemCE(ref r);
          }

          r.Close();
          r.Dispose();
        }
      }
      catch (Exception e)
        { error = fromWho + " getMediaItemCE:" + e.Message;
          TELREVEX.AjouteDebug(error); }
      finally
      { // rajoute ici && myConnection.State == ConnectionState.Open pour eviter bug de fermeture car state dit open alors que n'est pas open
        if (myConnection!=null)
        { if(myConnection.State == ConnectionState.Open)
          {myConnection.Close();}
          myConnection.Dispose(); 
        }
      }

      if (TELREVEX.traceDuration)
      { int duration = ((Environment.TickCount & Int32.MaxValue) - t); // time of execution to read file
        TELREVEX.AjouteDebug("getMediaItem: duration of SQL: " + duration.ToString() + "ms");
      }

      return mi;
    }

    /// <summary>
    /// Writes a new level for one item. Since MediaItemsDelete1CE finds children by matching level
    /// to a parent's compteur, this changes which parent the item is found under. Nothing is
    /// returned, and a failure is only logged.
    /// </summary>
    public void updateLevelMediaItemsCE(int compteur, int level)
    { SqlCeConnection myConnection = null;
      int t = (Environment.TickCount & Int32.MaxValue); // time of execution to read file
      try
        { myConnection = new SqlCeConnection(myConnectionString);
          if (myConnection != null)
          { myConnection.Open();

            string cmd = "UPDATE MediaItems SET MediaItems.[level]='" + level + "' WHERE ((MediaItems.[compteur])=" + compteur +");";
              
              SqlCeCommand myCE = new SqlCeCommand(cmd);
              myCE.Connection = myConnection;
              myCE.ExecuteNonQuery();
              myCE.Dispose();          
          }
        }
      catch (Exception e)
        { error = e.Message;
          TELREVEX.AjouteDebug("updateLevelMediaItems error: " + error); }
      finally
        { // rajoute ici && myConnection.State == ConnectionState.Open pour eviter bug de fermeture car state dit open alors que n'est pas open
          if (myConnection!=null)
          { if(myConnection.State == ConnectionState.Open)
            {myConnection.Close();}
            myConnection.Dispose(); 
          }
        }

      if (TELREVEX.traceDuration)
      { int duration = ((Environment.TickCount & Int32.MaxValue) - t); // time of execution to read file
        TELREVEX.AjouteDebug("updateLevelMediaItems: duration of SQL: " + duration.ToString() + "ms");
      }
    }


    /// <summary>
    /// Saves the editable fields of mi to the row whose compteur matches, stamps lastModified with
    /// the current time to the minute, and sets flag to false. mi.lastModified itself is not
    /// changed. Integer columns are written into the statement text, while the string columns go
    /// through ? parameters.
    /// </summary>
    public void updateModifsMediaItemsCE(MediaItems mi)
    { SqlCeConnection myConnection = null;
      int t = (Environment.TickCount & Int32.MaxValue); // time of execution to read file
      try
        { myConnection = new SqlCeConnection(myConnectionString);
          if (myConnection != null)
          { myConnection.Open();
            TELREVEX.AjouteDebug("updateModifsMediaItemsCE for " + mi.name);
            // transforme DateTime en char
            string lastM = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            // These calls assign back to mi, so the caller's object carries the results of
            // valideLongueur with a limit of 255. That is the same size declared for these five
            // parameters below.
            mi.name = valideLongueur(mi.name, 255);
            mi.subtype = valideLongueur(mi.subtype,255);
            mi.title = valideLongueur(mi.title,255);
            mi.description = valideLongueur(mi.description, 255);
            mi.realName = valideLongueur(mi.realName, 255);
            
            string cmd = "UPDATE MediaItems SET [lastModified]='" + lastM + "',name=?,subtype=?,title=?,description=?,paramSEI=?,condSEI=?,descriptionRTF=?,[flag]='false',[Duration]='" + mi.duration.ToString() + "',[sizex]='" + mi.sizex.ToString() + "',[sizey]='" + mi.sizey.ToString() + "',[typeIDRens]='" + mi._typeIDRens.ToString() + "',realName=? WHERE ((MediaItems.[compteur])=" + mi.compteur + ");";
            SqlCeCommand myCE = new SqlCeCommand(cmd);
            myCE.Connection = myConnection;
            // The Add calls must stay in the order of the ? marks in cmd (name, subtype, title,
            // description, paramSEI, condSEI, descriptionRTF, realName), because each call fills
            // the next mark. A null or empty value is sent as an empty string.
            if (mi.name == null || mi.name == "")
            { myCE.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = ""; }
            else
            { myCE.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = mi.name; }
            if (mi.subtype == null || mi.subtype == "")
            { myCE.Parameters.Add("@subtype", SqlDbType.NVarChar, 255).Value = ""; }
            else
            { myCE.Parameters.Add("@subtype", SqlDbType.NVarChar, 255).Value = mi.subtype; }
            if (mi.title == null || mi.title == "")
            { myCE.Parameters.Add("@title", SqlDbType.NVarChar, 255).Value = ""; }
            else
            { myCE.Parameters.Add("@title", SqlDbType.NVarChar, 255).Value = mi.title; }
            if (mi.description == null || mi.description == "")
            { myCE.Parameters.Add("@description", SqlDbType.NVarChar, 255).Value = ""; }
            else
            { myCE.Parameters.Add("@description", SqlDbType.NVarChar, 255).Value = mi.description; }

            if (mi.paramSEI == null || mi.paramSEI == "")
            { myCE.Parameters.Add("@paramSEI", SqlDbType.NVarChar, 255).Value = ""; }
            else
            { int lp = mi.paramSEI.Length;
              lp++;
              myCE.Parameters.Add("@paramSEI", SqlDbType.NVarChar, lp*2).Value = mi.paramSEI; }


            if (mi.condSEI == null || mi.condSEI == "")
            { myCE.Parameters.Add("@condSEI", SqlDbType.NVarChar, 255).Value = ""; }
            else
            { int lp = mi.condSEI.Length;
              lp++;
              myCE.Parameters.Add("@condSEI", SqlDbType.NVarChar, lp*2).Value = mi.condSEI; }

            if (mi.descriptionRTF == null || mi.descriptionRTF == "")
            { myCE.Parameters.Add("@descriptionRTF", SqlDbType.NVarChar, 255).Value = ""; }
            else
            { int lp = mi.descriptionRTF.Length;
              lp++;
              myCE.Parameters.Add("@descriptionRTF", SqlDbType.NVarChar, lp*2).Value = mi.descriptionRTF; }

            if (mi.realName == null || mi.realName == "")
            { myCE.Parameters.Add("@realName", SqlDbType.NVarChar, 255).Value = ""; }
            else
            { myCE.Parameters.Add("@realName", SqlDbType.NVarChar, 255).Value = mi.realName; }
            
            // When no compteur matches, zero rows change and the method reports nothing.
            myCE.ExecuteNonQuery();
            myCE.Dispose();          
          }
        }
      catch (Exception e)
        { error = e.Message;
          TELREVEX.AjouteDebug("updateModifsMediaItems error: " + error); }
      finally
        { // rajoute ici && myConnection.State == ConnectionState.Open pour eviter bug de fermeture car state dit open alors que n'est pas open
          if (myConnection!=null)
          { if(myConnection.State == ConnectionState.Open)
            {myConnection.Close();}
            myConnection.Dispose(); 
          }
        }

      if (TELREVEX.traceDuration)
      { int duration = ((Environment.TickCount & Int32.MaxValue) - t); // time of execution to read file
        TELREVEX.AjouteDebug("updateModifsMediaItems: duration of SQL: " + duration.ToString() + "ms");
      }
    }

    // delete item from numID and all leafs
    public void MediaItemsDelete1CE(ref SqlCeConnection myConnection, int id, int dirType)
    {  // now we need to delete all leafs of this item
       // Only dirType 1 searches for children, which are rows whose level equals id. For example,
       // deleting directory 5 with children 8 and 9, where 8 holds 12, removes 12, then 8, then 9,
       // and last 5, each with its related rows. The caller's dirType is passed down unchanged, so
       // every child is searched for descendants. The open connection belongs to the caller.
       // Nothing is caught here, so an exception stops the walk and reaches the caller.
       if (dirType == 1) // directory
       { List<int> l = new List<int>(); // list of compteur of childs

          // search in db for all childs of this parent
          SqlCeCommand myCE2 = new SqlCeCommand("SELECT * FROM MediaItems WHERE ((MediaItems.level)=" + id + ");");
          myCE2.Connection = myConnection;
          SqlCeDataReader r = myCE2.ExecuteReader();
          while (r.Read() == true)
          {
            int compteur = 0;
            if (!r.IsDBNull(0))
            { compteur = r.GetInt32(0); }
            // A compteur of 0, which includes a NULL first column, is never queued for deletion.
            if (compteur != 0)
            { l.Add(compteur); }
          }
          // The reader is closed before recursing, so the nested commands run on the shared
          // connection with no reader left open.
          r.Close();
          r.Dispose();

          // delete all childs recursevly
          for (int i = 0; i < l.Count; i++)
          { MediaItemsDelete1CE(ref myConnection, l[i], dirType);}
        }

        // The item's own row is removed only after all its descendants have been handled.
        string cmd = "DELETE FROM MediaItems WHERE (((MediaItems.compteur)=" + id + "));";

        SqlCeCommand myCE = new SqlCeCommand(cmd);
        myCE.Connection = myConnection;
        myCE.ExecuteNonQuery();
        myCE.Dispose();

        // Each of the four Rens tables is keyed by numId; each delete removes zero or more rows
        // for this id.
        SqlCeCommand myCE3 = new SqlCeCommand("DELETE FROM RensDate WHERE (((RensDate.numId)=" + id + "));");
        myCE3.Connection = myConnection;
        myCE3.ExecuteNonQuery();
        myCE3.Dispose();

        SqlCeCommand myCE4 = new SqlCeCommand("DELETE FROM RensNum WHERE (((RensNum.numId)=" + id + "));");
        myCE4.Connection = myConnection;
        myCE4.ExecuteNonQuery();
        myCE4.Dispose();

        SqlCeCommand myCE5 = new SqlCeCommand("DELETE FROM RensString WHERE (((RensString.numId)=" + id + "));");
        myCE5.Connection = myConnection;
        myCE5.ExecuteNonQuery();
        myCE5.Dispose();

        SqlCeCommand myCE6 = new SqlCeCommand("DELETE FROM RensMemo WHERE (((RensMemo.numId)=" + id + "));");
        myCE6.Connection = myConnection;
        myCE6.ExecuteNonQuery();
        myCE6.Dispose();


       // delete also references to scheduleItems  (sinon la sauvegarde XML plante si reste)
        SqlCeCommand myCE7 = new SqlCeCommand("DELETE FROM ScheduleElementItems WHERE ((ScheduleElementItems.MediaItemID)=" + id + ");");
        myCE7.Connection = myConnection;
        myCE7.ExecuteNonQuery();
        myCE7.Dispose();
        
    }

    // delete all leaf of directory recursevly
    // dirType: 1 = dir 2= file
    public void MediaItemsDeleteCE(int id, int dirType)
    { SqlCeConnection myConnection = null;
      // Opens one connection and hands it to MediaItemsDelete1CE for the whole recursive delete.
      // Any exception from anywhere in the walk is caught, logged and stored in error. No
      // transaction is opened, so statements that ran before a failure stay applied.
      int t = (Environment.TickCount & Int32.MaxValue); // time of execution to read file
      try
        { myConnection = new SqlCeConnection(myConnectionString);
          if (myConnection != null)
          { myConnection.Open();
            
            MediaItemsDelete1CE(ref myConnection, id, dirType);
          }
        }
      catch (Exception e)
        { error = e.Message;
          TELREVEX.AjouteDebug("MediaItemsDeleteCE error=" + error.ToString()); }
      finally
        { // rajoute ici && myConnection.State == ConnectionState.Open pour eviter bug de fermeture car state dit open alors que n'est pas open
          if (myConnection!=null)
          { if(myConnection.State == ConnectionState.Open)
            {myConnection.Close();}
            myConnection.Dispose(); 
          }
        }

      if (TELREVEX.traceDuration)
      { int duration = ((Environment.TickCount & Int32.MaxValue) - t); // time of execution to read file
        TELREVEX.AjouteDebug("MediaItemsDelete: duration of SQL: " + duration.ToString() + "ms");
      }
    }

    /// <summary>
    /// Inserts a top-level row with level 0, type 1 and dirType 2, using dirName as name and name
    /// as title. Returns mi with compteur set to the new key. sizex, sizey and subtype keep the
    /// values a new MediaItems starts with. On failure, mi comes back without a key from the
    /// database.
    /// </summary>
    public MediaItems createRootDirectoryCE(string dirName, string name, int company_ID)
    { MediaItems mi = new MediaItems();
      SqlCeConnection myConnection = null;

      int t = (Environment.TickCount & Int32.MaxValue); // time of execution to read file
      try
        { myConnection = new SqlCeConnection(myConnectionString);
          if (myConnection != null)
          { myConnection.Open();


            mi.level = 0;
            mi.type = 1;
            mi.dirType = 2;
            mi.company_ID = company_ID;
            mi.name = dirName;
            mi.title = name;

            // transforme DateTime en char
            mi.lastModified = System.DateTime.Now;
            mi.duration = 0;
            // The time is formatted to the minute and written to both the lastModified and created
            // columns, while mi.created is not assigned here.
            string lastC = mi.lastModified.ToString("yyyy-MM-dd HH:mm");

            string cmd;
            cmd = "INSERT INTO MediaItems([type],[level],[name],[dirType],[title],[subtype],[sizex],[sizey],[lastModified],[created],[company_ID],[Duration]) VALUES (";
            cmd += "'" + mi.type + "',";
            cmd += "'" + mi.level + "',";
            cmd += "?,";
            cmd += "'" + mi.dirType + "',";
            cmd += "?,";
            cmd += "?,";
            cmd += "'" + mi.sizex + "',";
            cmd += "'" + mi.sizey + "',";
            cmd += "'" + lastC + "',";
            cmd += "'" + lastC + "',";
            cmd += "'" + mi.company_ID + "',";
            cmd += "'" + mi.duration + "');";

            SqlCeCommand myCE = new SqlCeCommand(cmd);

            // These three Add calls follow the order name, title, subtype of the ? marks in the
            // VALUES list.
            myCE.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = mi.name;
            myCE.Parameters.Add("@title", SqlDbType.NVarChar, 255).Value = mi.title;
            myCE.Parameters.Add("@subtype", SqlDbType.NVarChar, 255).Value = mi.subtype;
            myCE.Connection = myConnection;
            
            myCE.ExecuteNonQuery();

            // get identity
            cmd = "Select @@Identity";
            // Reusing the same command on the same open connection lets @@Identity return the key
            // generated by the insert just run.
            myCE.CommandText = cmd;
            mi.compteur = Convert.ToInt32(myCE.ExecuteScalar());

            myCE.Dispose();
          }
        }
      catch (Exception e)
        { error = e.Message;
          TELREVEX.AjouteDebug("createRootDirectoryC error=" + error.ToString()); }
      finally
        { // rajoute ici && myConnection.State == ConnectionState.Open pour eviter bug de fermeture car state dit open alors que n'est pas open
          if (myConnection!=null)
          { if(myConnection.State == ConnectionState.Open)
            {myConnection.Close();}
            myConnection.Dispose(); 
          }
        }

      if (TELREVEX.traceDuration)
      { int duration = ((Environment.TickCount & Int32.MaxValue) - t); // time of execution to read file
        TELREVEX.AjouteDebug("createMediaItems: duration of SQL: " + duration.ToString() + "ms");
      }

      return mi;
    }

    public MediaItems createMediaItemsCE(int level, int type, int dirType, int company_ID, string name, string filename, int duration, int encoded)
    { MediaItems mi = new MediaItems();
      SqlCeConnection myConnection = null;

      int t = (Environment.TickCount & Int32.MaxValue); // time of execution to read file
      try
        { myConnection = new SqlCeConnection(myConnectionString);
          if (myConnection != null)
          { myConnection.Open();


            mi.level = level;
            mi.type = type;
            mi.dirType = dirType;
            mi.company_ID = company_ID;
            mi.name = filename;
            mi.title = name;

            // transforme DateTime en char
            mi.lastModified = System.DateTime.Now;
            mi.created = mi.lastModified;
            mi.duration = duration;
            mi.encoded = encoded;
            string lastC = mi.lastModified.ToString("yyyy-MM-dd HH:mm");

            string cmd;
            cmd = "INSERT INTO MediaItems([type],[level],[name],[dirType],[title],[subtype],[sizex],[sizey],[lastModified],[created],[company_ID],[Duration],[encoded]) VALUES (";
            cmd += "'" + mi.type + "',";
            cmd += "'" + mi.level + "',";
            cmd += "?,";
            cmd += "'" + mi.dirType + "',";
            cmd += "?,";
            cmd += "?,";
            cmd += "'" + mi.sizex + "',";
            cmd += "'" + mi.sizey + "',";
            cmd += "'" + lastC + "',";
            cmd += "'" + lastC + "',";
            cmd += "'" + mi.company_ID + "',";
            cmd += "'" + mi.duration + "',";
            cmd += "'" + mi.encoded + "');";

            // A null subtype is replaced by an empty string so the third parameter always carries
            // a string.
            if (mi.subtype == null) { mi.subtype = ""; }
            SqlCeCommand myCE = new SqlCeCommand(cmd);

            myCE.Parameters.Add("@name", SqlDbType.NVarChar, 255).Value = mi.name;
            myCE.Parameters.Add("@title", SqlDbType.NVarChar, 255).Value = mi.title;
            myCE.Parameters.Add("@subtype", SqlDbType.NVarChar, 255).Value = mi.subtype;
            myCE.Connection = myConnection;
            
            myCE.ExecuteNonQuery();

            // get identity
            cmd = "Select @@Identity";
            myCE.CommandText = cmd;
            mi.compteur = Convert.ToInt32(myCE.ExecuteScalar());

            myCE.Dispose();
          }
        }
      catch (Exception e)
        { error = e.Message;
          TELREVEX.AjouteDebug("createMediaItemsCE error=" + error.ToString()); }
      finally
        { // rajoute ici && myConnection.State == ConnectionState.Open pour eviter bug de fermeture car state dit open alors que n'est pas open
          if (myConnection!=null)
          { if(myConnection.State == ConnectionState.Open)
            {myConnection.Close();}
            myConnection.Dispose(); 
          }
        }

      // The elapsed time is named durationSQL because duration is already the method's parameter.
      if (TELREVEX.traceDuration)
      { int durationSQL = ((Environment.TickCount & Int32.MaxValue) - t); // time of execution to read file
        TELREVEX.AjouteDebug("createMediaItems: duration of SQL: " + durationSQL.ToString() + "ms");
      }

      return mi;


    }

    /// <summary>
    /// Writes one Duration value for the item whose compteur is numID. cmd is declared before try
    /// so the log line can show the statement text; if opening fails, the logged command is empty.
    /// Unlike the other methods, error is not set and no timing is traced.
    /// </summary>
    public void setMediaItemsDurationCE(int numID, int duration)
    { SqlCeConnection myConnection = null;
      string cmd = "";
      try
        { myConnection = new SqlCeConnection(myConnectionString);
          if (myConnection != null)
          { myConnection.Open();

            cmd = "UPDATE MediaItems SET MediaItems.[Duration]='" + duration.ToString() + "' WHERE ((MediaItems.[compteur])=" + numID +");";
              
              SqlCeCommand myCE = new SqlCeCommand(cmd);
              myCE.Connection = myConnection;
              myCE.ExecuteNonQuery();
              myCE.Dispose();          
          }
        }
      catch (Exception e)
        { TELREVEX.AjouteDebug("error for " + cmd + " error:" + e.Message); }
      finally
        { // rajoute ici && myConnection.State == ConnectionState.Open pour eviter bug de fermeture car state dit open alors que n'est pas open
          if (myConnection!=null)
          { if(myConnection.State == ConnectionState.Open)
            {myConnection.Close();}
            myConnection.Dispose(); 
          }
        }
    }

  


    /// <summary>
    /// Reads every userProfiles row sorted by profileName, mapping columns 0 to 2 by position to
    /// Compteur, Profile and ProfileName. NULL columns keep the new object's values. On failure the
    /// list holds the rows read so far.
    /// </summary>
    public List<TELREVEXUserProfilePersonalise> getTELREVEXUserProfilePersonaliseListCE()
    { List<TELREVEXUserProfilePersonalise> l = new List<TELREVEXUserProfilePersonalise>();
      SqlCeConnection myConnection = null;
      int t = (Environment.TickCount & Int32.MaxValue); // time of execution to read file
      
      try
        { myConnection = new SqlCeConnection(myConnectionStringRead);
          if (myConnection != null)
          { myConnection.Open();


            SqlCeCommand myCE = new SqlCeCommand("SELECT * FROM userProfiles ORDER BY userProfiles.profileName;");
            myCE.Connection = myConnection;

            SqlCeDataReader r = myCE.ExecuteReader();
            while (r.Read() == true)
            { TELREVEXUserProfilePersonalise pp = new TELREVEXUserProfilePersonalise();
              if (!r.IsDBNull(0))
              { pp.Compteur = r.GetInt32(0); }
              if (!r.IsDBNull(1))
              { pp.Profile = r.GetString(1); }
              if (!r.IsDBNull(2))
              { pp.ProfileName = r.GetString(2); }
              l.Add(pp); 
            }

            r.Close();
            r.Dispose();
          }
        }
      catch (Exception e)
        { error = e.Message;
          TELREVEX.AjouteDebug("getTELREVEXUserProfilePersonaliseListCE error=" + error); }
      finally
        { // rajoute ici && myConnection.State == ConnectionState.Open pour eviter bug de fermeture car state dit open alors que n'est pas open
          if (myConnection!=null)
          { if(myConnection.State == ConnectionState.Open)
            {myConnection.Close();}
            myConnection.Dispose(); 
          }
        }

      // The timing line is logged under the label getScheduleLevelsList, so search for that text
      // when tracing this method.
      if (TELREVEX.traceDuration)
      { int duration = ((Environment.TickCount & Int32.MaxValue) - t); // time of execution to read file
        TELREVEX.AjouteDebug("getScheduleLevelsList: duration of SQL: " + duration.ToString() + "ms");
      }

      return l;
    }

     /// <summary>
     /// Overwrites profile and profileName of the row whose compteur equals sl.Compteur; null or
     /// empty values are written as empty strings.
     /// </summary>
     public void TELREVEXUserProfilePersonaliseUpdateProfileCE(TELREVEXUserProfilePersonalise sl)
    { SqlCeConnection myConnection = null;
      int t = (Environment.TickCount & Int32.MaxValue); // time of execution to read file
      try
        { myConnection = new SqlCeConnection(myConnectionString);
          if (myConnection != null)
          { myConnection.Open();


            string cmd = "UPDATE userProfiles SET userProfiles.[profile]=?,userProfiles.[profileName]=?";
            cmd += " WHERE ((userProfiles.compteur)=" + sl.Compteur +");";
            
            
            
              SqlCeCommand myCE = new SqlCeCommand(cmd);
              // Profile and ProfileName are added in the order of the two ? marks. Each is sized
              // as its length plus one, times two, so 39 characters give 80.
              if (sl.Profile == null || sl.Profile == "")
              { myCE.Parameters.Add("@profile", SqlDbType.NVarChar, 255).Value = ""; }
              else
              { int lp = sl.Profile.Length;
                lp++;
                myCE.Parameters.Add("@profile", SqlDbType.NVarChar, lp*2).Value = sl.Profile; }
              if (sl.ProfileName == null || sl.ProfileName == "")
              { myCE.Parameters.Add("@profileName", SqlDbType.NVarChar, 255).Value = ""; }
              else
              { int lp = sl.ProfileName.Length;
                lp++;
                myCE.Parameters.Add("@profileName", SqlDbType.NVarChar, lp*2).Value = sl.ProfileName; }
              myCE.Connection = myConnection;
              myCE.ExecuteNonQuery();
              myCE.Dispose();  
              
              
          }
        }
      catch (Exception e)
        { error = e.Message;
          TELREVEX.AjouteDebug("TELREVEXUserProfilePersonaliseUpdateProfileCE error=" + error); }
      finally
        { // rajoute ici && myConnection.State == ConnectionState.Open pour eviter bug de fermeture car state dit open alors que n'est pas open
          if (myConnection!=null)
          { if(myConnection.State == ConnectionState.Open)
            {myConnection.Close();}
            myConnection.Dispose(); 
          }
        }

      // This timing line is logged under the label ScheduleLevelsUpdate.
      if (TELREVEX.traceDuration)
      { int duration = ((Environment.TickCount & Int32.MaxValue) - t); // time of execution to read file
        TELREVEX.AjouteDebug("ScheduleLevelsUpdate: duration of SQL: " + duration.ToString() + "ms");
      }
    }
  }
}
