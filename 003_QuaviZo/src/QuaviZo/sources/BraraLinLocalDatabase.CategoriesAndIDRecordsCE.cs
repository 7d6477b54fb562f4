/*
 * Reads and writes a local SQL Server Compact database of categories, field definitions, value
 * lists and per-ID records split across string, memo, number and date tables. Each public entry
 * point opens its own SqlCeConnection: write paths use myConnectionString and read paths use
 * myConnectionStringRead. Each entry point closes and disposes that connection in a finally block.
 * Exceptions are never rethrown: the message goes into the shared error field and the method
 * returns whatever it had built so far. The per-row helpers (saveModifRensCategory1CE and the
 * effectueModifsID*CE methods) expect an already open connection from their caller and let
 * exceptions propagate to it.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlServerCe;
using System.Data;
using System.Security.Cryptography;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        /// <summary>
        /// Updates one RensCategory row, matched on its compteur. The name is bound through the
        /// single positional ? placeholder, while order, color and the ten bufVX values are written
        /// into the SQL text as quoted literals. The caller must pass an open connection and must
        /// catch exceptions, because this method has no try block.
        /// </summary>
        public void saveModifRensCategory1CE(ref SqlCeConnection myConnection, rensCategory rc)
        {
            String sql;
            SqlCeCommand comd;

            // The ? is the only placeholder, so the one parameter added below fills it whatever
            // name it is given.
            sql = "UPDATE RensCategory SET [catName]=?,[catOrder]='"+rc._catOrder+"',[catColor]='"+rc._catColor+"'";

            // Indexes 0 to 9 of _bufVX are read, so the array needs at least 10 elements or an
            // IndexOutOfRangeException reaches the caller.
            for (int i = 0; i < 10; i++)
            {
                sql += ",[bufVX" + i + "]='" + rc._bufVX[i] + "'";
            }

            sql += " WHERE (([compteur])=" + rc._compteur + ");";

            TELREVEX.AjouteDebug("update effectueModifsIDString:" + sql);
            comd = new SqlCeCommand(sql);

            // A null or empty name is stored as an empty string with a fixed size of 255, so the
            // column is never set to NULL by this path.
            if ((rc._catName == null) || (rc._catName == ""))
            {
                comd.Parameters.Add("@catName", System.Data.SqlDbType.NVarChar, 255).Value = "";
            }
            else
            {
                // The size is twice the length plus one. For example, "Red" gives 3 + 1 = 4 and a
                // declared size of 8.
                int nbCar = rc._catName.Length;
                nbCar++;
                comd.Parameters.Add("@catName", System.Data.SqlDbType.NVarChar, nbCar * 2).Value = rc._catName;
            }

            comd.Connection = myConnection;
            comd.ExecuteNonQuery();
        }


        /// <summary>
        /// Saves a whole ordered list of categories on one write connection, renumbering them by
        /// their position in the list. A null or empty list returns at once and opens nothing. No
        /// transaction is opened, so if one update throws, the remaining rows are skipped and rows
        /// already updated stay written. The exception message is left in error.
        /// </summary>
        public void saveModifRensCategoryCE(List<rensCategory> rcl)
        {
            SqlCeConnection myConnection = null;

            if ((rcl == null) || (rcl.Count == 0)) return;

            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();

                    /* now update order values */
                    for (int i = 0; i < rcl.Count; i++)
                    {
                        // This changes the caller's objects: slot 0 of _bufVX takes the 1-based
                        // list position, so the third category in the list stores 3. The stored
                        // order therefore follows the list order, not any earlier value.
                        rcl[i]._bufVX[0] = i + 1;
                        saveModifRensCategory1CE(ref myConnection,rcl[i]);                   
                    }
                   
                }
                // The try block always returns here on success, so the finally block runs before
                // control leaves.
                return;
            }
            catch (Exception e)
            {
                error = e.Message;
                return;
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
        /// Loads every RensFields row as a Champs, sorted by ordreChamp. Columns are read by
        /// position 0 to 9, so the table's column order must match these assignments. A NULL column
        /// leaves that Champs member at whatever value its constructor gives. On an exception the
        /// list of rows read so far is returned and error holds the message.
        /// </summary>
        public List<Champs> chercheChampsCE()
        {
            List<Champs> lc = new List<Champs>();
            SqlCeConnection myConnection = null;
            // Masking with Int32.MaxValue clears the sign bit, so the start tick stays in
            // 0..Int32.MaxValue and the later subtraction uses the same range.
            int tickStart = Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new SqlCeConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The ORDER BY fixes the returned list order, and callers get fields already
                    // sorted by their display position.
                    SqlCeCommand comd = new SqlCeCommand("SELECT RensFields.* FROM RensFields ORDER BY RensFields.ordreChamp;");
                    comd.Connection = myConnection;
                    SqlCeDataReader dt = comd.ExecuteReader();
                    while (dt.Read())
                    {      
                        Champs ch= new Champs();
                        if (!dt.IsDBNull(0)) ch._CompteurNomsChamps = dt.GetInt32(0);
                        if (!dt.IsDBNull(1)) ch._typeChamp = dt.GetInt32(1);
                        if (!dt.IsDBNull(2)) ch._ordreChamp = dt.GetInt32(2);
                        if (!dt.IsDBNull(3)) ch._descriptionChamp = dt.GetString(3);
                        if (!dt.IsDBNull(4)) ch._nomChamp = dt.GetString(4);
                        if (!dt.IsDBNull(5)) ch._recherche = dt.GetInt32(5);
                        if (!dt.IsDBNull(6)) ch._dupliquer = dt.GetInt32(6);
                        if (!dt.IsDBNull(7)) ch._typeCategorieID = dt.GetInt32(7);
                        if (!dt.IsDBNull(8)) ch._format = dt.GetInt32(8);
                        if (!dt.IsDBNull(9)) ch.paramSEI = dt.GetString(9);                       
                        lc.Add(ch);
                    }
                    dt.Close();
                    dt.Dispose();
                }
                return lc;
            }
            catch (Exception e)
            {
                error = e.Message;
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

                // Timing is logged only when TELREVEX.traceDuration is set, and it runs in
                // finally, so failed calls are timed too.
                if (TELREVEX.traceDuration)
                {
                    int tickEnd = (Environment.TickCount & Int32.MaxValue) - tickStart;
                    TELREVEX.AjouteDebug("chercheChamps: duration of SQL: " + tickEnd.ToString() + "ms");
                }
            }
            // This line is reached only when the catch block ran, because the success path already
            // returned inside try.
            return lc;
        }

        /// <summary>
        /// Loads every list definition from RensListeDef, then fills each definition's _m_RensListe
        /// with its entries from RensListeTable. It uses two phases on one read connection. The
        /// first reader is closed before the per-list queries start, and each per-list reader is
        /// closed before the next one opens. On an exception the definitions loaded so far are
        /// returned, some possibly with empty or partial entry lists.
        /// </summary>
        public List<RensListeDef> chercheListesCE()
        {
            List<RensListeDef> lrd = new List<RensListeDef>();
            SqlCeConnection myConnection = null;
            int tickStart = Environment.TickCount & Int32.MaxValue;
            string sql;
            int i;

            try
            {

                myConnection = new SqlCeConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    sql = "SELECT RensListeDef.* FROM RensListeDef;";
                    SqlCeCommand comd = new SqlCeCommand(sql);
                    comd.Connection = myConnection;

                    SqlCeDataReader dt = comd.ExecuteReader();
                    while (dt.Read())                                   // get RenListeDef
                    {
                        RensListeDef lr = new RensListeDef();
                        if (!dt.IsDBNull(0)) lr._compteurLRD = dt.GetInt32(0);
                        if (!dt.IsDBNull(1)) lr._categorie = dt.GetInt32(1);
                        if (!dt.IsDBNull(2)) lr._type = dt.GetInt32(2);
                        if (!dt.IsDBNull(3)) lr._classement = dt.GetInt32(3);
                        if (!dt.IsDBNull(4)) lr._designation = dt.GetString(4);
                        if (!dt.IsDBNull(5)) lr._defaultValue = dt.GetInt32(5);                        
                        lrd.Add(lr);
                    }
                    dt.Close();
                    dt.Dispose();
                }



                // One query is run per definition, so N definitions cost N + 1 round trips on the
                // same connection.
                for (i=0;i<lrd.Count;i++)               // get list 
                {
                    RensListeDef lr= lrd[i];
                    int iComp = lr._compteurLRD;
                    // The sort key is chosen like this. Type 2 with classement 1 sorts by ordre.
                    // Type 2 with classement 0 sorts by Nom. Any other type sorts by Nom whatever
                    // its classement is. reloadListeCE repeats this rule, so both must change
                    // together.
                    if (lr._type == 2)      // don't sort numeric lists
                    {
                        if(lr._classement !=0)
                                sql = "SELECT RensListeTable.* " +
                                    "FROM RensListeTable WHERE (((RensListeTable.numeroListe)=" + iComp.ToString() + ")) " +
                                    "ORDER BY RensListeTable.ordre;";
                        else
                                sql = "SELECT RensListeTable.* " +
                                    "FROM RensListeTable WHERE (((RensListeTable.numeroListe)=" + iComp.ToString() + ")) " +
                                    "ORDER BY RensListeTable.Nom;";
                    }
                    else
                    {
                        sql = "SELECT RensListeTable.* " +
                            "FROM RensListeTable WHERE (((RensListeTable.numeroListe)=" + iComp.ToString() + ")) " +
                            "ORDER BY RensListeTable.Nom;";
                    }

                    SqlCeCommand comd = new SqlCeCommand(sql);
                    comd.Connection = myConnection;
                    SqlCeDataReader dt = comd.ExecuteReader();
                    while (dt.Read())
                    {
                        RensListe rl = new RensListe();
                        if (!dt.IsDBNull(0)) rl._compteur = dt.GetInt32(0);
                        if (!dt.IsDBNull(1)) rl._numeroListe = dt.GetInt32(1);
                        if (!dt.IsDBNull(2)) rl._ordre = dt.GetInt32(2);
                        if (!dt.IsDBNull(3)) rl._Nom = dt.GetString(3);
                        // Entries are added straight to _m_RensListe, so each RensListeDef must
                        // already hold a non-null list there.
                        lr._m_RensListe.Add(rl);
                    }
                    dt.Close();
                    dt.Dispose();
                }
                return lrd;
            }
            catch (Exception e)
            {
                error = e.Message;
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

                if (TELREVEX.traceDuration)
                {
                    int tickEnd = (Environment.TickCount & Int32.MaxValue) - tickStart;
                    TELREVEX.AjouteDebug("chercheListes: duration of SQL: " + tickEnd.ToString() + "ms");
                }
            }
            return lrd;
        }

        /// <summary>
        /// Reloads the entries of one list (numeroListe = compteurLRD) using the same ordering rule
        /// as chercheListesCE. The returned list is created only when the first row is read, so a
        /// list with no entries gives null rather than an empty list, and callers must check for
        /// null. On an exception the result is null or the partial list, and error holds the
        /// message.
        /// </summary>
        public List<RensListe> reloadListeCE(int compteurLRD, int type, int classement)
        {
            List<RensListe> lrl = null;
            SqlCeConnection myConnection = null;
            int tickStart = Environment.TickCount & Int32.MaxValue;
            string sql;
            int iComp = compteurLRD;

            try
            {

                myConnection = new SqlCeConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The same rule is applied to the type and classement arguments. For example,
                    // type 2 with classement 0 sorts by Nom, while type 1 sorts by Nom whatever
                    // classement is.
                    if (type == 2)      // don't sort numeric lists
                    {
                        if (classement != 0)
                            sql = "SELECT RensListeTable.* " +
                                "FROM RensListeTable WHERE (((RensListeTable.numeroListe)=" + iComp.ToString() + ")) " +
                                "ORDER BY RensListeTable.ordre;";
                        else
                            sql = "SELECT RensListeTable.* " +
                                "FROM RensListeTable WHERE (((RensListeTable.numeroListe)=" + iComp.ToString() + ")) " +
                                "ORDER BY RensListeTable.Nom;";
                    }
                    else
                    {
                        sql = "SELECT RensListeTable.* " +
                            "FROM RensListeTable WHERE (((RensListeTable.numeroListe)=" + iComp.ToString() + ")) " +
                            "ORDER BY RensListeTable.Nom;";
                    }

                    SqlCeCommand comd = new SqlCeCommand(sql);
                    comd.Connection = myConnection;
                    SqlCeDataReader dt = comd.ExecuteReader();
                    while (dt.Read())
                    {
                        RensListe rl = new RensListe();
                        if (!dt.IsDBNull(0)) rl._compteur = dt.GetInt32(0);
                        if (!dt.IsDBNull(1)) rl._numeroListe = dt.GetInt32(1);
                        if (!dt.IsDBNull(2)) rl._ordre = dt.GetInt32(2);
                        if (!dt.IsDBNull(3)) rl._Nom = dt.GetString(3);
                        if (lrl == null) lrl = new List<RensListe>();
                        lrl.Add(rl);
                    }
                    dt.Close();
                    dt.Dispose();
                }
                return lrl;
            }
            catch (Exception e)
            {
                error = e.Message;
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

                if (TELREVEX.traceDuration)
                {
                    int tickEnd = (Environment.TickCount & Int32.MaxValue) - tickStart;
                    // The duration is logged under the chercheListes label, so its log lines
                    // cannot be told apart from those of chercheListesCE.
                    TELREVEX.AjouteDebug("chercheListes: duration of SQL: " + tickEnd.ToString() + "ms");
                }
            }
            return lrl;
        }
        /// <summary>
        /// Builds an IDRens for one numID by running four queries in a fixed order: RensString,
        /// RensMemo, RensNum, then RensDate. Every row is added to the same _lid list, so _lid
        /// holds all string items, then memo items, then numeric items, then date items. String and
        /// memo values both land in _rensString, which means typeChamp is not recorded here.
        /// chargeIDInfosFile runs only after all four queries succeed. On an exception, the item is
        /// returned with whatever was loaded before the failure.
        /// </summary>
        public IDRens chargeIDCE(int numIDRens,string realName)
        {
            IDRens RensItem = new IDRens();
            RensItem._numIDRens = numIDRens;
            RensItem._realName = realName;
           
            SqlCeConnection myConnection = null;
            int tickStart = Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new SqlCeConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    SqlCeCommand comd = new SqlCeCommand("SELECT RensString.* FROM RensString WHERE (RensString.numID=" + numIDRens.ToString() + ");");
                    comd.Connection = myConnection;
                    SqlCeDataReader dt = comd.ExecuteReader();
                    while (dt.Read())
                    {                                  
                        IDRensItem ri = new IDRensItem();
                        // Column 0 is each table's row counter. The effectueModifs methods match
                        // numIDRensItem against that counter when they delete or change a row.
                        if (!dt.IsDBNull(0)) ri._numIDRensItem = dt.GetInt32(0);
                        if (!dt.IsDBNull(1)) ri._numIDRens = dt.GetInt32(1);
                        if (!dt.IsDBNull(2)) ri._numeroChamp = dt.GetInt32(2);
                        if (!dt.IsDBNull(3)) ri._rensString = dt.GetString(3);
                        // Every item loaded from the database gets _mode 1, whichever of the four
                        // tables it came from.
                        ri._mode = 1;
                        RensItem._lid.Add(ri);
                    }
                    dt.Close();

                    // The same command and reader variables are reused for each table. Each reader
                    // is closed before the next ExecuteReader on this connection.
                    comd = new SqlCeCommand("SELECT RensMemo.* FROM RensMemo WHERE (RensMemo.numID=" + numIDRens.ToString() + ");");
                    comd.Connection = myConnection;
                    dt = comd.ExecuteReader();
                    while (dt.Read())
                    {
                        IDRensItem ri = new IDRensItem();
                        if (!dt.IsDBNull(0)) ri._numIDRensItem = dt.GetInt32(0);
                        if (!dt.IsDBNull(1)) ri._numIDRens = dt.GetInt32(1);
                        if (!dt.IsDBNull(2)) ri._numeroChamp = dt.GetInt32(2);
                        if (!dt.IsDBNull(3)) ri._rensString = dt.GetString(3);
                        ri._mode = 1;
                        RensItem._lid.Add(ri);
                    }
                    dt.Close();

                    comd = new SqlCeCommand("SELECT RensNum.* FROM RensNum WHERE (RensNum.numID=" + numIDRens.ToString() + ");");
                    comd.Connection = myConnection;
                    dt = comd.ExecuteReader();
                    while (dt.Read())
                    {
                        IDRensItem ri = new IDRensItem();
                        if (!dt.IsDBNull(0)) ri._numIDRensItem = dt.GetInt32(0);
                        if (!dt.IsDBNull(1)) ri._numIDRens = dt.GetInt32(1);
                        if (!dt.IsDBNull(2)) ri._numeroChamp = dt.GetInt32(2);
                        if (!dt.IsDBNull(3)) ri._rensNum = dt.GetInt32(3);
                        ri._mode = 1;
                        RensItem._lid.Add(ri);
                    }
                    dt.Close();
                    dt.Dispose();


                    comd = new SqlCeCommand("SELECT RensDate.* FROM RensDate WHERE (RensDate.numID=" + numIDRens.ToString() + ");");
                    comd.Connection = myConnection;
                    dt = comd.ExecuteReader();
                    while (dt.Read())
                    {                        
                        IDRensItem ri = new IDRensItem();
                        if (!dt.IsDBNull(0)) ri._numIDRensItem = dt.GetInt32(0);
                        if (!dt.IsDBNull(1)) ri._numIDRens = dt.GetInt32(1);
                        if (!dt.IsDBNull(2)) ri._numeroChamp = dt.GetInt32(2);
                        // GetDateTime returns the full stored value. Dates written by
                        // effectueModifsIDDateCE carry no seconds, because of the format used
                        // there.
                        if (!dt.IsDBNull(3)) ri._rensDate = dt.GetDateTime(3);
                        ri._mode = 1;
                        RensItem._lid.Add(ri);
                    }
                    dt.Close();
                    dt.Dispose();
                    // This runs after the SQL reads but while the connection is still open. It
                    // gets the same item and realName the method started with.
                    chargeIDInfosFile(RensItem, realName);
                }
                return RensItem;
            }
            catch (Exception e)
            {
                error = e.Message;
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

                if (TELREVEX.traceDuration)
                {
                    int tickEnd = (Environment.TickCount & Int32.MaxValue) - tickStart;
                    TELREVEX.AjouteDebug("chargeID: duration of SQL: " + tickEnd.ToString() + "ms");
                }
            }
            return RensItem;
        }
        /// <summary>
        /// Applies one edit to RensString, chosen by vl.commande. Value 1 deletes the row whose
        /// CompteurRens equals numIDRensItem. Value 2 replaces its datas through the ? parameter.
        /// Value 3 inserts a new row for numID and numeroChamp and reports the new key. Any other
        /// commande does nothing. Exceptions propagate to effectueModifsIDCE.
        /// </summary>
        public void effectueModifsIDStringCE(ref SqlCeConnection myConnection,valiseAModifIDLigne vl, ref valiseAModifRes res)
        {
            String sql;
            SqlCeCommand comd;
            int newCompteur;

            switch (vl.commande)
            {
                case 1:         // delete
                    {
                       sql=  "DELETE FROM RensString WHERE ((CompteurRens)="+ vl.numIDRensItem+");";
                       comd = new SqlCeCommand(sql);
                       comd.Connection = myConnection;
                       comd.ExecuteNonQuery();
                    }
                    break;
                case 2:         // change
                    {
                        sql = "UPDATE RensString SET [datas]=? WHERE (([CompteurRens])=" + vl.numIDRensItem + ");";
                        TELREVEX.AjouteDebug("update effectueModifsIDString:" + sql);
                        comd = new SqlCeCommand(sql);
                        // As with category names, a null or empty string is written as an empty
                        // string with size 255. Otherwise the size is 2 × (length + 1); for
                        // example, 10 characters give 22.
                        if ((vl.str == null) || (vl.str == ""))
                        {
                            comd.Parameters.Add("@datas", System.Data.SqlDbType.NVarChar, 255).Value = "";
                        }
                        else
                        {
                            int nbCar = vl.str.Length;
                            nbCar++;
                            comd.Parameters.Add("@datas", System.Data.SqlDbType.NVarChar, nbCar * 2).Value = vl.str;
                        }

                        comd.Connection = myConnection;
                        comd.ExecuteNonQuery();
                    }                    
                    break;
                case 3:         // add
                    {
                        sql = "INSERT INTO RensString([datas],[numId],[numeroChamp]) VALUES (?,";
                        sql += "'" + vl.numID + "',";
                        sql += "'" + vl.numeroChamp + "');";
                        TELREVEX.AjouteDebug("ajoute effectueModifsIDString:" + sql);
                        comd = new SqlCeCommand(sql);
                        if ((vl.str == null) || (vl.str == ""))
                        {
                            comd.Parameters.Add("@datas", System.Data.SqlDbType.NVarChar, 255).Value = "";
                        }
                        else
                        {
                            int nbCar = vl.str.Length;
                            nbCar++;
                            comd.Parameters.Add("@datas", System.Data.SqlDbType.NVarChar, nbCar * 2).Value = vl.str;
                        }

                        comd.Connection = myConnection;
                        comd.ExecuteNonQuery();
                        // @@Identity is read on the same command and connection right after the
                        // insert, so it returns the counter just assigned to the new row.
                        sql = "Select @@Identity";
                        comd.CommandText = sql;
                        newCompteur = Convert.ToInt32(comd.ExecuteScalar());
                        // Each insert adds one result line pairing the item's position in the
                        // caller's _lid list (placeDansLID) with its new database counter. The
                        // caller can then give new items their real keys.
                        valiseAModifResLigne vrl = new valiseAModifResLigne();
                        vrl.placeDansLID = vl.placeDansLID;
                        vrl.compteur = newCompteur;
                        res.ligne.Add(vrl);

                    }                
                break;
            }
        }

        /// <summary>
        /// Applies one edit to RensMemo, following the same delete, change and add scheme as the
        /// string version. Here the value column is val and the key column is compteur. Any
        /// commande other than 1, 2 or 3 is ignored.
        /// </summary>
        public void effectueModifsIDMemoCE(ref SqlCeConnection myConnection, valiseAModifIDLigne vl, ref valiseAModifRes res)
        {
            String sql;
            SqlCeCommand comd;
            int newCompteur;

            switch (vl.commande)
            {
                case 1:         // delete
                    {
                        sql = "DELETE FROM RensMemo WHERE ((compteur)=" + vl.numIDRensItem + ");";
                        comd = new SqlCeCommand(sql);
                        comd.Connection = myConnection;
                        comd.ExecuteNonQuery();
                    }
                    break;
                case 2:         // change
                    {
                        sql = "UPDATE RensMemo SET [val]=? WHERE (([compteur])=" + vl.numIDRensItem + ");";
                        // The debug labels reuse the effectueModifsIDString text, so memo edits
                        // appear in the log under the string method's name.
                        TELREVEX.AjouteDebug("update effectueModifsIDString:" + sql);
                        comd = new SqlCeCommand(sql);
                        if ((vl.str == null) || (vl.str == ""))
                        {
                            comd.Parameters.Add("@val", System.Data.SqlDbType.NVarChar, 255).Value = "";
                        }
                        else
                        {
                            int nbCar = vl.str.Length;
                            nbCar++;
                            comd.Parameters.Add("@val", System.Data.SqlDbType.NVarChar, nbCar * 2).Value = vl.str;
                        }

                        comd.Connection = myConnection;
                        comd.ExecuteNonQuery();
                    }
                    break;
                case 3:         // add
                    {
                        sql = "INSERT INTO RensMemo([val],[numId],[numeroChamp]) VALUES (?,";
                        sql += "'" + vl.numID + "',";
                        sql += "'" + vl.numeroChamp + "');";
                        TELREVEX.AjouteDebug("ajoute effectueModifsIDString:" + sql);
                        comd = new SqlCeCommand(sql);
                        if ((vl.str == null) || (vl.str == ""))
                        {
                            comd.Parameters.Add("@val", System.Data.SqlDbType.NVarChar, 255).Value = "";
                        }
                        else
                        {
                            int nbCar = vl.str.Length;
                            nbCar++;
                            comd.Parameters.Add("@val", System.Data.SqlDbType.NVarChar, nbCar * 2).Value = vl.str;
                        }

                        comd.Connection = myConnection;
                        comd.ExecuteNonQuery();
                        sql = "Select @@Identity";
                        comd.CommandText = sql;
                        // The new memo counter comes back through res in the same way as for
                        // strings, paired with placeDansLID.
                        newCompteur = Convert.ToInt32(comd.ExecuteScalar());
                        valiseAModifResLigne vrl = new valiseAModifResLigne();
                        vrl.placeDansLID = vl.placeDansLID;
                        vrl.compteur = newCompteur;
                        res.ligne.Add(vrl);
                    }
                    break;
            }

        }
        /// <summary>
        /// Applies one edit to RensNum, keyed on CompteurRensNum. Unlike the string and memo
        /// versions, the number is written into the SQL text as a quoted literal instead of a
        /// parameter. Insert still reports the new counter through res.
        /// </summary>
        public void effectueModifsIDNumCE(ref SqlCeConnection myConnection, valiseAModifIDLigne vl, ref valiseAModifRes res)
        {
            String sql;
            int newCompteur;

            switch (vl.commande)
            {
                case 1:         // delete
                    {
                        sql = "DELETE FROM RensNum WHERE ((CompteurRensNum)=" + vl.numIDRensItem + ");";
                        SqlCeCommand comd = new SqlCeCommand(sql);
                        comd.Connection = myConnection;
                        comd.ExecuteNonQuery();
                    }
                    break;
                case 2:         // change
                    {
                        // vl.num is turned into text by string concatenation, and that text is
                        // what gets stored.
                        sql = "UPDATE RensNum SET [val]='" + vl.num + "' WHERE (([CompteurRensNum])=" + vl.numIDRensItem + ");";
                        TELREVEX.AjouteDebug("update effectueModifsIDNum:" + sql);
                        SqlCeCommand comd = new SqlCeCommand(sql);
                        comd.Connection = myConnection;
                        comd.ExecuteNonQuery();
                    }
                    break;
                case 3:         // add
                    {
                        sql = "INSERT INTO RensNum([val],[numId],[numeroChamp]) VALUES (";
                        sql += "'" + vl.num + "',";
                        sql += "'" + vl.numID + "',";
                        sql += "'" + vl.numeroChamp + "');";
                        TELREVEX.AjouteDebug("ajoute effectueModifsIDNum:" + sql);
                        SqlCeCommand comd = new SqlCeCommand(sql);
                        comd.Connection = myConnection;
                        comd.ExecuteNonQuery();
                        sql = "Select @@Identity";
                        comd.CommandText = sql;
                        newCompteur = Convert.ToInt32(comd.ExecuteScalar());
                        valiseAModifResLigne vrl = new valiseAModifResLigne();
                        vrl.placeDansLID = vl.placeDansLID;
                        vrl.compteur = newCompteur;
                        res.ligne.Add(vrl);
                    }
                    break;
            }
        }
        /// <summary>
        /// Applies one edit to RensDate, keyed on CompteurRensDate. The date is formatted as text
        /// to minute precision and inlined as a literal.
        /// </summary>
        public void effectueModifsIDDateCE(ref SqlCeConnection myConnection, valiseAModifIDLigne vl, ref valiseAModifRes res)
        {
            String sql;
            int newCompteur;
            String newDate;
            switch (vl.commande)
            {
                case 1:         // delete
                    {
                        sql = "DELETE FROM RensDate WHERE ((CompteurRensDate)=" + vl.numIDRensItem + ");";
                        SqlCeCommand comd = new SqlCeCommand(sql);
                        comd.Connection = myConnection;
                        comd.ExecuteNonQuery();
                    }
                    break;
                case 2:         // change
                    {
                        // The "yyyy-MM-dd HH:mm" format keeps year to minute only. Seconds and
                        // fractions are dropped, so a reload returns the value truncated to the
                        // minute.
                        newDate = vl.date.ToString("yyyy-MM-dd HH:mm");
                        sql = "UPDATE RensDate SET [val]='" + newDate + "' WHERE (([CompteurRensDate])=" + vl.numIDRensItem + ");";
                        TELREVEX.AjouteDebug("update effectueModifsIDDate:" + sql);
                        SqlCeCommand comd = new SqlCeCommand(sql);
                        comd.Connection = myConnection;
                        comd.ExecuteNonQuery();
                    }
                    break;
                case 3:         // add
                    {
                        newDate = vl.date.ToString("yyyy-MM-dd HH:mm");
                        sql = "INSERT INTO RensDate([val],[numId],[numeroChamp]) VALUES (";
                        sql += "'" + newDate + "',";
                        sql += "'" + vl.numID + "',";
                        sql += "'" + vl.numeroChamp + "');";
                        TELREVEX.AjouteDebug("ajoute effectueModifsIDDate:" + sql);
                        SqlCeCommand comd = new SqlCeCommand(sql);
                        comd.Connection = myConnection;
                        comd.ExecuteNonQuery();
                        sql = "Select @@Identity";
                        comd.CommandText = sql;
                        newCompteur = Convert.ToInt32(comd.ExecuteScalar());
                        valiseAModifResLigne vrl = new valiseAModifResLigne();
                        vrl.placeDansLID = vl.placeDansLID;
                        vrl.compteur = newCompteur;
                        res.ligne.Add(vrl);
                    }
                    break;
            }
           
        }
        /// <summary>
        /// Applies a batch of field edits for IDs on one write connection and collects the counters
        /// of newly inserted rows. Each line is sent to the helper for its typeChamp, in list
        /// order. If a line throws, the remaining lines are skipped, the edits already executed
        /// stay in the database, and the partly filled result is returned. A null batch or an empty
        /// val list returns null instead of an empty result.
        /// </summary>
        public valiseAModifRes effectueModifsIDCE(valiseAModifID vAM)
        {
            valiseAModifRes vrl = new valiseAModifRes();
            TELREVEX.AjouteDebug("effectueModifsID");

            if ((vAM == null) || (vAM.val == null) || (vAM.val.Count == 0)) return null;

            SqlCeConnection myConnection = null;
            int tickStart = Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();

                    for (int i = 0; i < vAM.val.Count; i++)
                    {
                        valiseAModifIDLigne vl = vAM.val[i];
                        // typeChamp 1 goes to the string table, 2 to numbers, 3 to memos and 5 to
                        // dates. Lines with any other type, including 4, are skipped and add
                        // nothing to the result.
                        switch (vl.typeChamp)
                        {
                            case 1:
                                {
                                    // vrl is passed by ref, but the helpers only add to its ligne
                                    // list, so this same result object is what gets returned.
                                    effectueModifsIDStringCE(ref myConnection, vl, ref vrl);
                                }
                                break;
                            case 2:
                                {
                                    effectueModifsIDNumCE(ref myConnection, vl, ref vrl);
                                }
                                break;
                            case 3:
                                {
                                    effectueModifsIDMemoCE(ref myConnection, vl, ref vrl);
                                }
                                break;
                            case 5:
                                {
                                    effectueModifsIDDateCE(ref myConnection, vl, ref vrl);
                                }
                                break;
                        }
                    }

                }
                // The result is returned even when no line was an insert. In that case its ligne
                // list has no entries added by this method.
                return vrl;
            }
            catch (Exception e)
            {
                error = e.Message;
                // Besides going into error, the message is logged here, which the other methods in
                // this class do not do.
                TELREVEX.AjouteDebug(error);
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

                if (TELREVEX.traceDuration)
                {
                    int tickEnd = (Environment.TickCount & Int32.MaxValue) - tickStart;
                    TELREVEX.AjouteDebug("effectueModifsID: duration of SQL: " + tickEnd.ToString() + "ms");
                }
            }
            // The "fin" debug line is written only after an exception, because the success path
            // has already returned inside try.
            TELREVEX.AjouteDebug("effectueModifsID fin");
            return vrl;
        }


    }
}
