/*
 * Writes and reads list definitions, list entries, field definitions and categories for
 * BraraLinLocalDatabase. The WindowsCE savers take a batch object and open one SqlCeConnection on
 * myConnectionString. They hand each item to a per-row method that picks update (0), insert (1) or
 * delete (2) from its Action code and runs on that shared connection; inserts store the generated
 * key back into the item. The SQL Server methods read through myConnectionStringRead and write
 * categories through myConnectionString. Each method that opens its own connection stores an
 * exception's message in the shared error field instead of throwing, and closes the connection in
 * finally.
 */
using System;
using System.Data.SqlServerCe;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Text;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {

        /// <summary>
        /// Applies one list-entry change to RensListeTable on the caller's open connection, chosen
        /// by vl.Action; any other Action value does nothing. Exceptions are not caught here, so a
        /// failure propagates to the batch caller, which stops the rest of its batch.
        /// </summary>
        public void effectueModifsIDListesWindowCE(ref SqlCeConnection myConnection, valiseAModifIDListe1 vl)
        {
            String requete;
            SqlCeCommand myCommand;

            switch (vl.Action)
            {

                case 2: //effectueDelete
                    requete = "DELETE FROM RensListeTable WHERE ((CompteurLR)=" + vl.CompteurLR + ");";
                    myCommand = new SqlCeCommand(requete);
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();

                    break;

                case 0: //effectueUpdate
                    // Nom goes through the ? placeholder while ordre and the key are written into
                    // the statement text; the single parameter added below binds to that
                    // placeholder by position.
                    requete = "UPDATE RensListeTable SET [Nom]=?,[ordre]='" + vl.ordre;
                    requete += "' WHERE (([CompteurLR])=" + vl.CompteurLR + ");";

                    TELREVEX.AjouteDebug("update effectueModifsIDString:" + requete);
                    myCommand = new SqlCeCommand(requete);

                    // A null or empty name is stored as an empty string with size 255; otherwise
                    // the size is (length + 1) * 2, so "abc" gives ll = 4 and a size of 8.
                    if ((vl.Nom == null) || (vl.Nom == ""))
                    {
                        myCommand.Parameters.Add("@Nom", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    }
                    else
                    {
                        int ll = vl.Nom.Length;
                        ll++;
                        myCommand.Parameters.Add("@Nom", System.Data.SqlDbType.NVarChar, ll * 2).Value = vl.Nom;
                    }                     
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    break;

                case 1: //effectueAdd
                    // The insert sets Nom, numeroListe and ordre; the generated key is read by the
                    // follow-up query.
                    requete = "INSERT INTO RensListeTable([Nom],[numeroListe],[ordre]) VALUES (?,";
                    requete += "'" + vl.numeroListe + "',";

                    requete += "'" + vl.ordre + "');";
                    TELREVEX.AjouteDebug("ajoute effectueModifsIDString:" + requete);
                    myCommand = new SqlCeCommand(requete);
                    if ((vl.Nom == null) || (vl.Nom == ""))
                    {
                        myCommand.Parameters.Add("@Nom", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    }
                    else
                    {
                        int ll = vl.Nom.Length;
                        ll++;
                        myCommand.Parameters.Add("@Nom", System.Data.SqlDbType.NVarChar, ll * 2).Value = vl.Nom;
                    }

                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    // The same command and connection are reused so @@Identity returns the key
                    // produced by the insert just executed; it is stored into vl.CompteurLR for
                    // the caller.
                    requete = "Select @@Identity";
                    myCommand.CommandText = requete;
                    vl.CompteurLR = Convert.ToInt32(myCommand.ExecuteScalar());

                    break;
                default:
                    //erreur
                    break;
            }
            return;
        }//fin effectueModifsIDListesWindowCE

        /// <summary>
        /// Applies one list-definition change to RensListeDef by vl.Action on the caller's
        /// connection; an insert also processes the definition's attached entries so they point at
        /// the new key.
        /// </summary>
        public void effectueModifsIDDefWindowCE(ref SqlCeConnection myConnection, valiseAModifIDListe vl)
        {
            String requete;
            SqlCeCommand myCommand;

            switch (vl.Action)
            {

                case 2: //effectueDelete
                    requete = "DELETE FROM RensListeDef WHERE ((CompteurLRD)=" + vl.CompteurLRD + ");";
                    myCommand = new SqlCeCommand(requete);
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();


                    break;

                case 0: //effectueUpdate
                    // designation is the only bound parameter; type, defaultValue and classement
                    // are written into the statement text.
                    requete = "UPDATE RensListeDef SET [designation]=?,[type]='" + vl.type;
                    requete += "',[defaultValue]='" + vl.defaultValue;
                    requete += "',[classement]='" + vl.classement;
                    requete += "' WHERE (([CompteurLRD])=" + vl.CompteurLRD + ");";

                    TELREVEX.AjouteDebug("update effectueModifsIDString:" + requete);
                    myCommand = new SqlCeCommand(requete);

                    if ((vl.designation == null) || (vl.designation == ""))
                    {
                        myCommand.Parameters.Add("@designation", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    }
                    else
                    {
                        int ll = vl.designation.Length;
                        ll++;
                        myCommand.Parameters.Add("@designation", System.Data.SqlDbType.NVarChar, ll * 2).Value = vl.designation;
                    }
                    
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    break;

                case 1: //effectueAdd
                    requete = "INSERT INTO RensListeDef([designation],[numeroListe],[type],[defaultValue],[classement]) VALUES (?,";
                    requete += "'" + vl.numeroListe + "',";
                    requete += "'" + vl.type + "',";
                    requete += "'" + vl.defaultValue + "',";

                    requete += "'" + vl.classement + "');";
                    TELREVEX.AjouteDebug("ajoute effectueModifsIDString:" + requete);
                    myCommand = new SqlCeCommand(requete);
                    if ((vl.designation == null) || (vl.designation == ""))
                    {
                        myCommand.Parameters.Add("@designation", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    }
                    else
                    {
                        int ll = vl.designation.Length;
                        ll++;
                        myCommand.Parameters.Add("@designation", System.Data.SqlDbType.NVarChar, ll * 2).Value = vl.designation;
                    }
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    requete = "Select @@Identity";
                    myCommand.CommandText = requete;
                    vl.CompteurLRD = Convert.ToInt32(myCommand.ExecuteScalar());
                    // Child entries can only be linked once the new key is known: each one in
                    // vl.vAL_vAL1 gets numeroListe set to CompteurLRD and is then handled by
                    // effectueModifsIDListesWindowCE according to its own Action. A null or empty
                    // vAL_vAL1 skips this.
                    if ((vl.vAL_vAL1!=null)&&(vl.vAL_vAL1.Count > 0))
                    {
                        for (int i =0;i<vl.vAL_vAL1.Count;i++)
                        {
                            valiseAModifIDListe1 vll = (valiseAModifIDListe1) vl.vAL_vAL1[i];
                            vll.numeroListe = vl.CompteurLRD;
                            effectueModifsIDListesWindowCE(ref myConnection, vll);
                        }
                  }

                    break;
                default:
                    //erreur
                    break;
            }
            return;
        }//fin effectueModifsIDDefWindowCE

        /// <summary>
        /// Deletes every stored value of field compteur from the table matching type code tc: 0
        /// RensString, 1 to 3 RensNum, 4 RensMemo, 5 RensDate; any other code deletes nothing.
        /// </summary>
        public void vireIDRensFieldWindowCE(ref SqlCeConnection myConnection, int tc, int compteur)
        {
            String requete;
            SqlCeCommand myCommand;

            // Codes 41 to 79 are treated as 1 (RensNum) and 101 to 139 as 0 (RensString); the
            // bounds are exclusive, so 40, 80, 100 and 140 reach the default case and delete
            // nothing.
            if ((tc>40) && (tc<80))
            {
                tc = 1;
            }
            if ((tc > 100) && (tc < 140))
            {
                tc = 0;
            }

            switch (tc)
            {
                case 0: //text

                    requete = "DELETE FROM RensString WHERE ((numeroChamp)=" + compteur + ");";
                    myCommand = new SqlCeCommand(requete);
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    break;

                case 1:  //num
                case 2:  //num
                case 3:  //num

                    requete = "DELETE FROM RensNum WHERE ((numeroChamp)=" + compteur + ");";
                    myCommand = new SqlCeCommand(requete);
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    break;

                case 4:  //memo

                    requete = "DELETE FROM RensMemo WHERE ((numeroChamp)=" + compteur + ");";
                    myCommand = new SqlCeCommand(requete);
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    break;

                case 5:  //date

                    requete = "DELETE FROM RensDate WHERE ((numeroChamp)=" + compteur + ");";
                    myCommand = new SqlCeCommand(requete);
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    break;

                default:
                    //erreur
                    break;
            }
            return;
        }//fin vireIDRensField

        /// <summary>
        /// Applies one field-definition change to RensFields by vl.Action and keeps the value
        /// tables in step: deleting a field also deletes its stored values, and changing its type
        /// deletes the values stored under the old type.
        /// </summary>
        public void effectueModifsIDRensFieldWindowCE(ref SqlCeConnection myConnection, valiseAModifIDRens vl)
        {
            String requete;
            SqlCeCommand myCommand;

            switch (vl.Action)
            {

                case 2: //effectueDelete
                    requete = "DELETE FROM RensFields WHERE ((CompteurNomsChamps)=" + vl.CompteurNomsChamps + ");";
                    myCommand = new SqlCeCommand(requete);
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    // The value table is chosen from the field's current vl.typeChamp.
                    vireIDRensFieldWindowCE(ref myConnection, vl.typeChamp, vl.CompteurNomsChamps);

                    break;

                case 0: //effectueUpdate
                    // nomChamp and paramSEI are the two positional ? placeholders, so the
                    // parameters must be added in this order, nomChamp first, then paramSEI.
                    requete = "UPDATE RensFields SET [nomChamp]=?,[paramSEI]=?,[typeChamp]='" + vl.typeChamp;
                    requete += "',[ordreChamp]='" + vl.ordreChamp;
                    requete += "',[typeCategorieID]='" + vl.typeCategorieID;
                    requete += "' WHERE (([CompteurNomsChamps])=" + vl.CompteurNomsChamps + ");";

                    TELREVEX.AjouteDebug("update effectueModifsIDRensField:" + requete);
                    myCommand = new SqlCeCommand(requete);

                    if ((vl.nomsChamp == null) || (vl.nomsChamp == ""))
                    {
                        myCommand.Parameters.Add("@nomChamp", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    }
                    else
                    {
                        int ll = vl.nomsChamp.Length;
                        ll++;
                        myCommand.Parameters.Add("@nomChamp", System.Data.SqlDbType.NVarChar, ll * 2).Value = vl.nomsChamp;
                    }
                    // Same size rule as the name: a null or empty paramSEI is stored as an empty
                    // string with size 255.
                    if ((vl.paramSEI == null) || (vl.paramSEI == ""))
                    {
                        myCommand.Parameters.Add("@paramSEI", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    }
                    else
                    {
                        int ll = vl.paramSEI.Length;
                        ll++;
                        myCommand.Parameters.Add("@paramSEI", System.Data.SqlDbType.NVarChar, ll * 2).Value = vl.paramSEI;
                    } 
                    
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    // Values stored under oldTypeChamp no longer match the field's type and are
                    // deleted; an unchanged type removes nothing. For example, typeChamp 4 with
                    // oldTypeChamp 0 deletes the field's RensString rows.
                    if (vl.typeChamp!= vl.oldTypeChamp)
                    {
                        vireIDRensFieldWindowCE(ref myConnection, vl.oldTypeChamp, vl.CompteurNomsChamps);
                    }
                    break;

                case 1: //effectueAdd
                    // paramSEI is written on insert as the update does.
                    requete = "INSERT INTO RensFields([nomChamp],[paramSEI],[typeChamp],[ordreChamp],[typeCategorieID]) VALUES (?,?,";
                    requete += "'" + vl.typeChamp + "',";
                    requete += "'" + vl.ordreChamp + "',";

                    requete += "'" + vl.typeCategorieID + "');";
                    TELREVEX.AjouteDebug("ajoute effectueModifsIDString:" + requete);
                    myCommand = new SqlCeCommand(requete);
                    if ((vl.nomsChamp == null) || (vl.nomsChamp == ""))
                    {
                        myCommand.Parameters.Add("@nomChamp", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    }
                    else
                    {
                        int ll = vl.nomsChamp.Length;
                        ll++;
                        myCommand.Parameters.Add("@nomChamp", System.Data.SqlDbType.NVarChar, ll * 2).Value = vl.nomsChamp;
                    }
                    if ((vl.paramSEI == null) || (vl.paramSEI == ""))
                    {
                        myCommand.Parameters.Add("@paramSEI", System.Data.SqlDbType.NVarChar, 255).Value = "";
                    }
                    else
                    {
                        int ll = vl.paramSEI.Length;
                        ll++;
                        myCommand.Parameters.Add("@paramSEI", System.Data.SqlDbType.NVarChar, ll * 2).Value = vl.paramSEI;
                    }

                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    requete = "Select @@Identity";
                    myCommand.CommandText = requete;
                    // The new key is read on the same connection right after the insert and stored
                    // into vl.CompteurNomsChamps.
                    vl.CompteurNomsChamps = Convert.ToInt32(myCommand.ExecuteScalar());

                    break;
                default:
                    //erreur
                    break;
            }
            return;
        }//fin effectueModifsIDRensFieldWindowCE


        /// <summary>
        /// Saves the field-definition changes in va.vAL, in list order, over one SqlCeConnection. A
        /// null va or a null or empty vAL returns without opening a connection. An exception stops
        /// the batch at the failing item and leaves earlier changes applied; its message goes to
        /// error and to TELREVEX.AjouteDebug.
        /// </summary>
        public void sauveIDRensFieldWindowCE(valiseAModifIDRensDef va)
        {
            if ((va == null) || (va.vAL == null)) return;
            if (va.vAL.Count == 0) return;

            SqlCeConnection myConnection = null;
            // TickCount is masked with Int32.MaxValue so the start value is non-negative; the same
            // mask is applied when the elapsed time is computed.
            int pt = (Environment.TickCount & Int32.MaxValue);

            try
            {

                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    int i;

                    for (i = 0; i < va.vAL.Count; i++)
                    {
                        effectueModifsIDRensFieldWindowCE(ref myConnection, (valiseAModifIDRens)va.vAL[i]);
                    }
                }
            }
            catch (Exception myException)
            {
                error = myException.Message.ToString();
                TELREVEX.AjouteDebug(error);
            }
            finally
            {
                // Runs on every path, so the connection is closed and disposed even after an
                // exception.
                if (myConnection != null)
                {
                    if (myConnection.State == System.Data.ConnectionState.Open)
                        myConnection.Close();
                    myConnection.Dispose();
                }
            }

            if (TELREVEX.traceDuration)
            {
                int tick = (Environment.TickCount & Int32.MaxValue) - pt;
                TELREVEX.AjouteDebug("sauveIDRensFieldWindow: duration of SQL: " + tick.ToString() + "ms");
            }
            TELREVEX.AjouteDebug("effectueModifsID fin");
        }//fin sauveIDRensFieldWindowCE


        /// <summary>
        /// Saves list definitions and list entries over one SqlCeConnection. Each item of va.vAL is
        /// processed before any item of va.vAL1, so definitions inserted in the first pass are in
        /// place before the entries. A null va, vAL or vAL1 returns at once; empty lists still open
        /// and close the connection.
        /// </summary>
        public void sauveIDListesWindowCE(valiseAModifIDListeDef va)
        {
            if (va == null) return;
            if (va.vAL == null) return;
            if (va.vAL1 == null) return;

            SqlCeConnection myConnection = null;
            int pt = (Environment.TickCount & Int32.MaxValue);

            try
            {

                myConnection = new SqlCeConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    int i;

                    for (i = 0; i < va.vAL.Count; i++)
                    {
                        effectueModifsIDDefWindowCE(ref myConnection, (valiseAModifIDListe)va.vAL[i]);
                    }

                    for (i = 0; i < va.vAL1.Count; i++)
                    {
                        effectueModifsIDListesWindowCE(ref myConnection, (valiseAModifIDListe1)va.vAL1[i]);
                    }
                }
            }
            catch (Exception myException)
            {
                error = myException.Message.ToString();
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
                int tick = (Environment.TickCount & Int32.MaxValue) - pt;
                TELREVEX.AjouteDebug("sauveIDListesWindow: duration of SQL: " + tick.ToString() + "ms");
            }
            TELREVEX.AjouteDebug("effectueModifsID fin");
        }//fin sauveIDListesWindowCE

        /// <summary>
        /// Returns a default entry followed by up to maxC RensCategory rows arranged by the
        /// position held in _bufVX[0]. A maxC of 0 or above 46 becomes 46. On a read failure the
        /// message is stored in error and the result holds just the default entry.
        /// </summary>
        public List<rensCategory> chercheCategorySQL(int maxC)
        {

            List<rensCategory> coul = new List<rensCategory>();
            SqlConnection myConnection = null;
            int pt = (Environment.TickCount & Int32.MaxValue);
            if ((maxC==0) || (maxC>46))
            {
                maxC = 46;
            }


            try
            {
                //default catagory
                rensCategory rcZero = new rensCategory();
                rcZero._compteur = -1;
                rcZero._catNum = 0;
                rcZero._catName = TELREVEX.getMessage(88);
                coul.Add(rcZero);

                List<rensCategory> coul1 = new List<rensCategory>();

                // Categories are read through myConnectionStringRead, while
                // saveModifRensCategorySQL writes through myConnectionString.
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string requete = "SELECT RensCategory.* FROM RensCategory ORDER BY RensCategory.catNum;";
                    SqlCommand myCommand = new SqlCommand(requete);
                    myCommand.Connection = myConnection;
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    int j = 0;
                    // Columns are read by ordinal from SELECT *, so the mapping depends on the
                    // table's column order: ordinals 0 to 4 fill _compteur, _catNum, _catName,
                    // _catOrder and _catColor, and 5 to 14 fill _bufVX[0] to _bufVX[9]. A NULL
                    // column keeps the rensCategory default.
                    while (myReader.Read())
                    {
                        rensCategory rc = new rensCategory();
                        if (!myReader.IsDBNull(0)) rc._compteur = myReader.GetInt32(0);
                        if (!myReader.IsDBNull(1)) rc._catNum = myReader.GetInt32(1);
                        if (!myReader.IsDBNull(2)) rc._catName = myReader.GetString(2);
                        if (!myReader.IsDBNull(3)) rc._catOrder = myReader.GetInt32(3);
                        if (!myReader.IsDBNull(4)) rc._catColor = myReader.GetInt32(4);
                        if (!myReader.IsDBNull(5)) rc._bufVX[0] = myReader.GetInt32(5);
                        if (!myReader.IsDBNull(6)) rc._bufVX[1] = myReader.GetInt32(6);
                        if (!myReader.IsDBNull(7)) rc._bufVX[2] = myReader.GetInt32(7);
                        if (!myReader.IsDBNull(8)) rc._bufVX[3] = myReader.GetInt32(8);
                        if (!myReader.IsDBNull(9)) rc._bufVX[4] = myReader.GetInt32(9);
                        if (!myReader.IsDBNull(10)) rc._bufVX[5] = myReader.GetInt32(10);
                        if (!myReader.IsDBNull(11)) rc._bufVX[6] = myReader.GetInt32(11);
                        if (!myReader.IsDBNull(12)) rc._bufVX[7] = myReader.GetInt32(12);
                        if (!myReader.IsDBNull(13)) rc._bufVX[8] = myReader.GetInt32(13);
                        if (!myReader.IsDBNull(14)) rc._bufVX[9] = myReader.GetInt32(14);
                        j++;
                        // A position of 0 is replaced by the 1-based read index j, and positions
                        // above 46 are capped at 46; reading stops once maxC rows have been taken.
                        if (rc._bufVX[0] == 0)
                        {
                            rc._bufVX[0] = j;
                        }
                        if (rc._bufVX[0] > 46)
                        {
                            rc._bufVX[0] = 46;
                        }
                        coul1.Add(rc);
                        if (j >= maxC)
                        {
                            break;
                        }
                    }
                    myReader.Close();
                    myReader.Dispose();
                }
                // Moves rows into the result by position, 0 to 20, taking only the first remaining
                // row with each position. Rows with a repeated position or a position above 20 are
                // appended afterwards in read order. Example: rows A, B, C with positions 3, 1, 0
                // become 3, 1, 3 and come out as default, B, A, C.
                for (int cx = 0; cx <= 20; cx++)
                {
                    for (int i = 0; i < coul1.Count; i++)
                    {
                        if (coul1[i]._bufVX[0] == cx)
                        {
                            coul.Add(coul1[i]);
                            // Breaking right after RemoveAt keeps the index valid once the list
                            // shrinks and takes one row per position.
                            coul1.RemoveAt(i);
                            break;
                        }
                    }
                }
                
                for (int i = 0; i < coul1.Count; i++)
                {
                    coul.Add(coul1[i]);
                }

            }
            catch (Exception myException)
            {
                error = myException.Message.ToString();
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
                int tick = (Environment.TickCount & Int32.MaxValue) - pt;
                TELREVEX.AjouteDebug("chercheCategory: duration of SQL: " + tick.ToString() + "ms");
            }
            return coul;
        }//fin de chercheCategory

        public void saveModifRensCategory1SQL(ref SqlConnection myConnection, rensCategory rc)
        {
            string requete = "UPDATE RensCategory SET [catName]=@catName,[catOrder]='" + rc._catOrder;
            requete += "',[catColor]='" + rc._catColor;
            // Each pass closes the previous quoted value and opens the next one, leaving an open
            // quote that the WHERE part closes.
            for (int i = 0; i < 10; i++)
            {
                requete += "',[bufVX"+i+"]='" + rc._bufVX[i];
            }
            requete += "' WHERE (([compteur])=" + rc._compteur + ");";
            TELREVEX.AjouteDebug("update effectueModifsIDString:" + requete);
            SqlCommand myCommand = new SqlCommand(requete);

            // Same size rule as the list writers: an empty name is stored as "" with size 255, and
            // "Red" gets size (3 + 1) * 2 = 8.
            if ((rc._catName == null) || (rc._catName == ""))
            {
                myCommand.Parameters.Add("@catName", System.Data.SqlDbType.NVarChar, 255).Value = "";
            }
            else
            {
                int ll = rc._catName.Length;
                ll++;
                myCommand.Parameters.Add("@catName", System.Data.SqlDbType.NVarChar, ll * 2).Value = rc._catName;
            }

            myCommand.Connection = myConnection;
            myCommand.ExecuteNonQuery();
            return;
        }

        /// <summary>
        /// Saves the whole category list in list order over one connection. A null or empty list
        /// returns at once. An exception stops at the failing category, keeps earlier updates and
        /// stores its message in error.
        /// </summary>
        public void saveModifRensCategorySQL(List<rensCategory> rcl)
        {
            SqlConnection myConnection = null;
            if (rcl == null) return;
            if (rcl.Count == 0) return;

            try
            {
                myConnection = new SqlConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    for (int i = 0; i < rcl.Count; i++)
                    {
                        // Each category's _bufVX[0] is rewritten to its 1-based list position,
                        // both in the caller's objects and in the stored row, so the next
                        // chercheCategorySQL read returns this order. Element 0 gets 1, element 1
                        // gets 2.
                        rcl[i]._bufVX[0] = i + 1;
                        saveModifRensCategory1SQL(ref myConnection, rcl[i]);
                    }
                }
            }
            catch (Exception myException)
            {
                error = myException.Message.ToString();
                // The finally block still runs after this return, so the connection is closed.
                return;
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
            return ;
        }


        /// <summary>
        /// Reads every field definition from RensFields ordered by ordreChamp. On failure the
        /// message is stored in error and the fields read before it are returned.
        /// </summary>
        public System.Collections.Generic.List<Champs> chercheChampsSQL()
        {

            System.Collections.Generic.List<Champs> coul = new System.Collections.Generic.List<Champs>();
            SqlConnection myConnection = null;
            int pt = (Environment.TickCount & Int32.MaxValue);


            try
            {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string requete = "SELECT RensFields.* FROM RensFields ORDER BY RensFields.ordreChamp;";
                    SqlCommand myCommand = new SqlCommand(requete);
                    myCommand.Connection = myConnection;
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    // Ordinals 0 to 9 fill _CompteurNomsChamps, _typeChamp, _ordreChamp,
                    // _descriptionChamp, _nomChamp, _recherche, _dupliquer, _typeCategorieID,
                    // _format and paramSEI in that order; a NULL column keeps the Champs default.
                    while (myReader.Read())
                    {
                        Champs rc = new Champs();
                        if (!myReader.IsDBNull(0)) rc._CompteurNomsChamps = myReader.GetInt32(0);
                        if (!myReader.IsDBNull(1)) rc._typeChamp = myReader.GetInt32(1);
                        if (!myReader.IsDBNull(2)) rc._ordreChamp = myReader.GetInt32(2);
                        if (!myReader.IsDBNull(3)) rc._descriptionChamp = myReader.GetString(3);
                        if (!myReader.IsDBNull(4)) rc._nomChamp = myReader.GetString(4);
                        if (!myReader.IsDBNull(5)) rc._recherche = myReader.GetInt32(5);
                        if (!myReader.IsDBNull(6)) rc._dupliquer = myReader.GetInt32(6);
                        if (!myReader.IsDBNull(7)) rc._typeCategorieID = myReader.GetInt32(7);
                        if (!myReader.IsDBNull(8)) rc._format = myReader.GetInt32(8);
                        if (!myReader.IsDBNull(9)) rc.paramSEI = myReader.GetString(9);
                        coul.Add(rc);
                    }
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception myException)
            {
                error = myException.Message.ToString();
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
                int tick = (Environment.TickCount & Int32.MaxValue) - pt;
                TELREVEX.AjouteDebug("chercheChamps: duration of SQL: " + tick.ToString() + "ms");
            }
            return coul;
        }//fin de chercheChamps

        /// <summary>
        /// Reads every list definition, then loads each one's entries into its _m_RensListe with a
        /// separate query on the same connection.
        /// </summary>
        public System.Collections.Generic.List<RensListeDef> chercheListesSQL()
        {

            System.Collections.Generic.List<RensListeDef> coul = new System.Collections.Generic.List<RensListeDef>();
            SqlConnection myConnection = null;
            int pt = (Environment.TickCount & Int32.MaxValue);


            try
            {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    string requete;
                    requete = "SELECT RensListeDef.* FROM RensListeDef;";
                    SqlCommand myCommand = new SqlCommand(requete);
                    myCommand.Connection = myConnection;
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        RensListeDef rc = new RensListeDef();
                        if (!myReader.IsDBNull(0)) rc._compteurLRD = myReader.GetInt32(0);
                        if (!myReader.IsDBNull(1)) rc._categorie = myReader.GetInt32(1);
                        if (!myReader.IsDBNull(2)) rc._type = myReader.GetInt32(2);
                        if (!myReader.IsDBNull(3)) rc._classement = myReader.GetInt32(3);
                        if (!myReader.IsDBNull(4)) rc._designation = myReader.GetString(4);
                        if (!myReader.IsDBNull(5)) rc._defaultValue = myReader.GetInt32(5);
                        coul.Add(rc);

                    }
                    // The definition reader is closed before the per-definition queries run,
                    // because a SqlConnection without multiple active result sets allows only one
                    // open reader at a time.
                    myReader.Close();
                    myReader.Dispose();
                    for (int i = 0; i < coul.Count; i++)
                    {
                        RensListeDef rc = coul[i];
                        int numeroListe = rc._compteurLRD;
                        int tp = rc._type;
                        // Entries are sorted by ordre only when the definition has _type 2 and a
                        // non-zero _classement; every other case sorts by Nom. For example, _type
                        // 2 with _classement 0 sorts by Nom.
                        if (tp == 2)
                        {
                            if (rc._classement != 0)
                            {
                                requete = "SELECT RensListeTable.* FROM RensListeTable WHERE (((RensListeTable.numeroListe)=" + numeroListe + ")) ORDER BY RensListeTable.ordre;";
                            }
                            else
                            {
                                requete = "SELECT RensListeTable.* FROM RensListeTable WHERE (((RensListeTable.numeroListe)=" + numeroListe + ")) ORDER BY RensListeTable.Nom;";
                            }
                        }
                        else
                        {
                            requete = "SELECT RensListeTable.* FROM RensListeTable WHERE (((RensListeTable.numeroListe)=" + numeroListe + ")) ORDER BY RensListeTable.Nom;";
                        }
                        SqlCommand myCommand1 = new SqlCommand(requete);
                        myCommand1.Connection = myConnection;
                        SqlDataReader myReader1 = myCommand1.ExecuteReader();
                        while (myReader1.Read())
                        {
                            RensListe rc1 = new RensListe();
                            if (!myReader1.IsDBNull(0)) rc1._compteur = myReader1.GetInt32(0);
                            if (!myReader1.IsDBNull(1)) rc1._numeroListe = myReader1.GetInt32(1);
                            if (!myReader1.IsDBNull(2)) rc1._ordre = myReader1.GetInt32(2);
                            if (!myReader1.IsDBNull(3)) rc1._Nom = myReader1.GetString(3);
                            rc._m_RensListe.Add(rc1);
                        }
                        myReader1.Close();
                        myReader1.Dispose();

                    }
                }
            }
            catch (Exception myException)
            {
                error = myException.Message.ToString();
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
                int tick = (Environment.TickCount & Int32.MaxValue) - pt;
                TELREVEX.AjouteDebug("chercheListes: duration of SQL: " + tick.ToString() + "ms");
            }
            return coul;
        }//fin de chercheListes

        /// <summary>
        /// Reloads the entries of one list, using compteurLRD as numeroListe, with the same
        /// ordering rule as chercheListesSQL.
        /// </summary>
        public System.Collections.Generic.List<RensListe> reloadListeSQL(int compteurLRD, int type,int classement)
        {

            System.Collections.Generic.List<RensListe> coul = null;
            SqlConnection myConnection = null;
            int pt = (Environment.TickCount & Int32.MaxValue);

            string requete;
            int numeroListe = compteurLRD;

            try
            {
                myConnection = new SqlConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    if (type  ==2) //type liste alphabetique
                    {
                        if (classement != 0) //par ordre du user
                        {
                            requete = "SELECT RensListeTable.* FROM RensListeTable WHERE (((RensListeTable.numeroListe)=" + numeroListe + ")) ORDER BY RensListeTable.ordre;";
                        }
                        else
                        {
                            requete = "SELECT RensListeTable.* FROM RensListeTable WHERE (((RensListeTable.numeroListe)=" + numeroListe + ")) ORDER BY RensListeTable.Nom;";
                        }
                    }
                    else
                    {
                        requete = "SELECT RensListeTable.* FROM RensListeTable WHERE (((RensListeTable.numeroListe)=" + numeroListe + ")) ORDER BY RensListeTable.Nom;";
                    }
                    SqlCommand myCommand = new SqlCommand(requete);
                    myCommand.Connection = myConnection;
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        RensListe rc = new RensListe();
                        if (!myReader.IsDBNull(0)) rc._compteur = myReader.GetInt32(0);
                        if (!myReader.IsDBNull(1)) rc._numeroListe = myReader.GetInt32(1);
                        if (!myReader.IsDBNull(2)) rc._ordre = myReader.GetInt32(2);
                        if (!myReader.IsDBNull(3)) rc._Nom = myReader.GetString(3);
                        // The list is created only when the first row is read, so the method
                        // returns null when no row matches or when the query fails.
                        if (coul == null)
                        {
                            coul = new System.Collections.Generic.List<RensListe>();
                        }
                        coul.Add(rc);

                    }
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception myException)
            {
                error = myException.Message.ToString();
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
                int tick = (Environment.TickCount & Int32.MaxValue) - pt;
                // The trace reuses the chercheListes label, so this method's duration is logged
                // under that name.
                TELREVEX.AjouteDebug("chercheListes: duration of SQL: " + tick.ToString() + "ms");
            }
            return coul;
        }//fin de reloadListes

    }
}
