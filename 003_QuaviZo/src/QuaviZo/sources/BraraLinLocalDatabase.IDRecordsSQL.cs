/*
 * Saves and loads information records on SQL Server through one helper, executeIDSQL, which binds
 * (name, value) pairs as parameters and, for inserts, reads back the new key with @@Identity on
 * the same connection. chargeIDSQL reads a record's text, memo, number and date rows over the read
 * connection string, while each write opens a connection with myConnectionString. Each save method
 * opens one connection and hands it to per-row edit methods chosen by a command or Action code. On
 * failure, only the message is kept in error. Keys made by inserts are written back into the
 * caller's objects or into the result, so later steps can use them.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace QuaviZo.sources
{
    /// <summary>
    /// SQL Server forms of the information-record calls (the SQL Server Compact forms are in .CategoriesAndIDRecordsCE.cs and .IDWindowsCEAndCategoriesSQL.cs):
    /// same tables, same order of work, values passed as parameters.
    /// </summary>
    public partial class BraraLinLocalDatabase
    {
        /// <summary>Runs sql with the (name, value) pairs; with identity, answers the id the insert made.</summary>
        int executeIDSQL(SqlConnection myConnection, string sql, bool identity, params object[] nameValues)
        {
            SqlCommand cmd = new SqlCommand(sql, myConnection);
            // Pairs are read two at a time, so a trailing name with no value is skipped. A null
            // value is sent as an empty string: ("@val", null) binds "", so no column gets NULL
            // from here.
            for (int i = 0; i + 1 < nameValues.Length; i += 2)
                cmd.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1] ?? "");
            cmd.ExecuteNonQuery();
            // Without identity the answer is 0, which every caller passing false ignores.
            if (!identity) return 0;
            // @@Identity is read on the same connection right after the insert, so it gives the
            // key that insert made. The parameters are cleared because the select takes none.
            cmd.CommandText = "Select @@Identity";
            cmd.Parameters.Clear();
            return Convert.ToInt32(cmd.ExecuteScalar());
        }

        public IDRens chargeIDSQL(int numIDRens, string realName)
        {
            // The result is built before connecting, so even a failed read returns an object
            // carrying the asked id and name.
            IDRens RensItem = new IDRens();
            RensItem._numIDRens = numIDRens;
            RensItem._realName = realName;
            SqlConnection myConnection = null;
            // Start of the duration trace; the end reading is masked the same way before
            // subtracting.
            int tickStart = Environment.TickCount & Int32.MaxValue;
            try
            {
                // Reads use the read connection string, unlike the saves below.
                myConnection = new SqlConnection(myConnectionStringRead);
                myConnection.Open();
                // text, memo, number and date rows, all into _lid in that order
                foreach (string table in new[] { "RensString", "RensMemo", "RensNum", "RensDate" })
                {
                    // Columns are read by position (0 item key, 1 owning record, 2 field number, 3
                    // value), so each of the four tables must keep that column order.
                    SqlCommand comd = new SqlCommand("SELECT " + table + ".* FROM " + table + " WHERE (" + table + ".numID=@numID);", myConnection);
                    comd.Parameters.AddWithValue("@numID", numIDRens);
                    // The reader is disposed before the next table's command runs, since the
                    // connection holds only one open reader at a time.
                    using (SqlDataReader dt = comd.ExecuteReader())
                        while (dt.Read())
                        {
                            IDRensItem ri = new IDRensItem();
                            if (!dt.IsDBNull(0)) ri._numIDRensItem = dt.GetInt32(0);
                            if (!dt.IsDBNull(1)) ri._numIDRens = dt.GetInt32(1);
                            if (!dt.IsDBNull(2)) ri._numeroChamp = dt.GetInt32(2);
                            if (!dt.IsDBNull(3))
                            {
                                // Memo and text values are both read as strings; only RensNum and
                                // RensDate differ. A NULL value leaves the item's value at its
                                // default.
                                if (table == "RensNum") ri._rensNum = dt.GetInt32(3);
                                else if (table == "RensDate") ri._rensDate = dt.GetDateTime(3);
                                else ri._rensString = dt.GetString(3);
                            }
                            ri._mode = 1;
                            RensItem._lid.Add(ri);
                        }
                }
                // Reached only when all four tables were read; a failure in any of them skips it
                // and returns the items gathered so far.
                chargeIDInfosFile(RensItem, realName);
            }
            catch (Exception e)
            {
                // The message is kept but not logged here, and the caller still gets RensItem.
                error = e.Message;
            }
            finally
            {
                // The connection is null when its construction failed, so there is nothing to
                // dispose.
                if (myConnection != null) myConnection.Dispose();
                if (TELREVEX.traceDuration)
                    TELREVEX.AjouteDebug("chargeID: duration of SQL: " + ((Environment.TickCount & Int32.MaxValue) - tickStart).ToString() + "ms");
            }
            return RensItem;
        }

        /// <summary>One edit of a value (commande 1 delete, 2 change, 3 add) in the table of its field type
        /// (1 text, 2 number, 3 memo, 5 date); an add reports its new id with the caller's place in _lid.</summary>
        void effectueModifsIDLigneSQL(SqlConnection myConnection, valiseAModifIDLigne vl, valiseAModifRes res)
        {
            string table, key, col;
            object val;
            switch (vl.typeChamp)
            {
                case 1: table = "RensString"; key = "CompteurRens"; col = "datas"; val = vl.str ?? ""; break;
                case 2: table = "RensNum"; key = "CompteurRensNum"; col = "val"; val = vl.num; break;
                case 3: table = "RensMemo"; key = "compteur"; col = "val"; val = vl.str ?? ""; break;
                // Seconds and smaller parts are dropped: 14:37:52.5 is stored as 14:37:00.
                case 5: table = "RensDate"; key = "CompteurRensDate"; col = "val"; val = new DateTime(vl.date.Year, vl.date.Month, vl.date.Day, vl.date.Hour, vl.date.Minute, 0); break;
                // Type 4 and any other code make no change and add no result line.
                default: return;
            }
            // Commands other than 1, 2 and 3 do nothing.
            switch (vl.commande)
            {
                case 1:
                    // Delete and change find the row by its own key, numIDRensItem, not by record
                    // or field.
                    executeIDSQL(myConnection, "DELETE FROM " + table + " WHERE ((" + key + ")=@id);", false, "@id", vl.numIDRensItem);
                    break;
                case 2:
                    executeIDSQL(myConnection, "UPDATE " + table + " SET [" + col + "]=@val WHERE (([" + key + "])=@id);", false, "@val", val, "@id", vl.numIDRensItem);
                    break;
                case 3:
                    valiseAModifResLigne vrl = new valiseAModifResLigne();
                    // The new key goes into the result together with placeDansLID, the caller's
                    // index into _lid, so the caller can give that item its id; deletes and
                    // changes add no line.
                    vrl.compteur = executeIDSQL(myConnection, "INSERT INTO " + table + "([" + col + "],[numId],[numeroChamp]) VALUES (@val,@numId,@numeroChamp);", true,
                        "@val", val, "@numId", vl.numID, "@numeroChamp", vl.numeroChamp);
                    vrl.placeDansLID = vl.placeDansLID;
                    res.ligne.Add(vrl);
                    break;
            }
        }

        public valiseAModifRes effectueModifsIDSQL(valiseAModifID vAM)
        {
            valiseAModifRes vrl = new valiseAModifRes();
            TELREVEX.AjouteDebug("effectueModifsID");
            // Null or empty input answers null. A run that fails part-way still answers the
            // result, holding lines for the adds done before the failure.
            if ((vAM == null) || (vAM.val == null) || (vAM.val.Count == 0)) return null;
            int tickStart = Environment.TickCount & Int32.MaxValue;
            try
            {
                using (SqlConnection myConnection = new SqlConnection(myConnectionString))
                {
                    myConnection.Open();
                    // There is no transaction: edits run in list order and the first exception
                    // stops the rest, leaving earlier ones saved.
                    for (int i = 0; i < vAM.val.Count; i++)
                        effectueModifsIDLigneSQL(myConnection, vAM.val[i], vrl);
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                TELREVEX.AjouteDebug(error);
            }
            if (TELREVEX.traceDuration)
                TELREVEX.AjouteDebug("effectueModifsID: duration of SQL: " + ((Environment.TickCount & Int32.MaxValue) - tickStart).ToString() + "ms");
            TELREVEX.AjouteDebug("effectueModifsID fin");
            return vrl;
        }

        /// <summary>Deletes the values stored under field compteur for its type (0 text, 1-3 number, 4 memo, 5 date; 41-79 count as number, 101-139 as text).</summary>
        void vireIDRensFieldWindowSQL(SqlConnection myConnection, int tc, int compteur)
        {
            // For example, 57 becomes 1 and clears RensNum, 120 becomes 0 and clears RensString,
            // and 40 or 100 stay as they are and match no table.
            if ((tc > 40) && (tc < 80)) tc = 1;
            if ((tc > 100) && (tc < 140)) tc = 0;
            string table = tc == 0 ? "RensString" : tc >= 1 && tc <= 3 ? "RensNum" : tc == 4 ? "RensMemo" : tc == 5 ? "RensDate" : null;
            // Rows are matched by numeroChamp, the field's key, so every record loses its value
            // for this field.
            if (table != null)
                executeIDSQL(myConnection, "DELETE FROM " + table + " WHERE ((numeroChamp)=@compteur);", false, "@compteur", compteur);
        }

        /// <summary>Action 2 delete (with the field's values), 0 update (values of the old type go when the type changes), 1 add.</summary>
        void effectueModifsIDRensFieldWindowSQL(SqlConnection myConnection, valiseAModifIDRens vl)
        {
            switch (vl.Action)
            {
                case 2:
                    executeIDSQL(myConnection, "DELETE FROM RensFields WHERE ((CompteurNomsChamps)=@id);", false, "@id", vl.CompteurNomsChamps);
                    // Values are cleared with vl.typeChamp, so it must be the type they were
                    // stored under.
                    vireIDRensFieldWindowSQL(myConnection, vl.typeChamp, vl.CompteurNomsChamps);
                    break;
                case 0:
                    executeIDSQL(myConnection, "UPDATE RensFields SET [nomChamp]=@nomChamp,[paramSEI]=@paramSEI,[typeChamp]=@typeChamp,[ordreChamp]=@ordreChamp,[typeCategorieID]=@typeCategorieID WHERE (([CompteurNomsChamps])=@id);", false,
                        "@nomChamp", vl.nomsChamp, "@paramSEI", vl.paramSEI, "@typeChamp", vl.typeChamp, "@ordreChamp", vl.ordreChamp, "@typeCategorieID", vl.typeCategorieID, "@id", vl.CompteurNomsChamps);
                    // The field keeps its key. On a change from type 0 to 5, for example, its
                    // RensString rows are removed so no values of the old type remain.
                    if (vl.typeChamp != vl.oldTypeChamp)
                        vireIDRensFieldWindowSQL(myConnection, vl.oldTypeChamp, vl.CompteurNomsChamps);
                    break;
                case 1:
                    // The new key is written back into vl for the caller.
                    vl.CompteurNomsChamps = executeIDSQL(myConnection, "INSERT INTO RensFields([nomChamp],[paramSEI],[typeChamp],[ordreChamp],[typeCategorieID]) VALUES (@nomChamp,@paramSEI,@typeChamp,@ordreChamp,@typeCategorieID);", true,
                        "@nomChamp", vl.nomsChamp, "@paramSEI", vl.paramSEI, "@typeChamp", vl.typeChamp, "@ordreChamp", vl.ordreChamp, "@typeCategorieID", vl.typeCategorieID);
                    break;
            }
        }

        /// <summary>Action 2 delete, 0 update, 1 add of a list value.</summary>
        void effectueModifsIDListesWindowSQL(SqlConnection myConnection, valiseAModifIDListe1 vl)
        {
            switch (vl.Action)
            {
                case 2:
                    executeIDSQL(myConnection, "DELETE FROM RensListeTable WHERE ((CompteurLR)=@id);", false, "@id", vl.CompteurLR);
                    break;
                case 0:
                    executeIDSQL(myConnection, "UPDATE RensListeTable SET [Nom]=@Nom,[ordre]=@ordre WHERE (([CompteurLR])=@id);", false, "@Nom", vl.Nom, "@ordre", vl.ordre, "@id", vl.CompteurLR);
                    break;
                case 1:
                    // The new key is written back into vl.CompteurLR, so the caller's object now
                    // points to the new row.
                    vl.CompteurLR = executeIDSQL(myConnection, "INSERT INTO RensListeTable([Nom],[numeroListe],[ordre]) VALUES (@Nom,@numeroListe,@ordre);", true,
                        "@Nom", vl.Nom, "@numeroListe", vl.numeroListe, "@ordre", vl.ordre);
                    break;
            }
        }

        /// <summary>Action 2 delete, 0 update, 1 add of a list definition; an added one then adds its values (vAL_vAL1) under its new id.</summary>
        void effectueModifsIDDefWindowSQL(SqlConnection myConnection, valiseAModifIDListe vl)
        {
            switch (vl.Action)
            {
                case 2:
                    executeIDSQL(myConnection, "DELETE FROM RensListeDef WHERE ((CompteurLRD)=@id);", false, "@id", vl.CompteurLRD);
                    break;
                case 0:
                    executeIDSQL(myConnection, "UPDATE RensListeDef SET [designation]=@designation,[type]=@type,[defaultValue]=@defaultValue,[classement]=@classement WHERE (([CompteurLRD])=@id);", false,
                        "@designation", vl.designation, "@type", vl.type, "@defaultValue", vl.defaultValue, "@classement", vl.classement, "@id", vl.CompteurLRD);
                    break;
                case 1:
                    // The key must be read before the nested values are saved, because each one
                    // stores it as numeroListe.
                    vl.CompteurLRD = executeIDSQL(myConnection, "INSERT INTO RensListeDef([designation],[numeroListe],[type],[defaultValue],[classement]) VALUES (@designation,@numeroListe,@type,@defaultValue,@classement);", true,
                        "@designation", vl.designation, "@numeroListe", vl.numeroListe, "@type", vl.type, "@defaultValue", vl.defaultValue, "@classement", vl.classement);
                    if (vl.vAL_vAL1 != null)
                        foreach (valiseAModifIDListe1 vll in vl.vAL_vAL1)
                        {
                            vll.numeroListe = vl.CompteurLRD;
                            // Each nested value still follows its own Action, so it is inserted
                            // only when its Action is 1.
                            effectueModifsIDListesWindowSQL(myConnection, vll);
                        }
                    break;
            }
        }

        public void sauveIDRensFieldWindowSQL(valiseAModifIDRensDef va)
        {
            if ((va == null) || (va.vAL == null) || (va.vAL.Count == 0)) return;
            // The lambda runs on the connection opened by sauveIDWindowSQL, in list order.
            sauveIDWindowSQL("sauveIDRensFieldWindow", c => { foreach (valiseAModifIDRens vl in va.vAL) effectueModifsIDRensFieldWindowSQL(c, vl); });
        }

        /// <summary>Definitions first, then values; nothing is saved when either list is missing.</summary>
        public void sauveIDListesWindowSQL(valiseAModifIDListeDef va)
        {
            if ((va == null) || (va.vAL == null) || (va.vAL1 == null)) return;
            sauveIDWindowSQL("sauveIDListesWindow", c =>
            {
                // Definitions go first so values nested in a new definition carry its key. The
                // values in vAL1 then use the numeroListe they already hold.
                foreach (valiseAModifIDListe vl in va.vAL) effectueModifsIDDefWindowSQL(c, vl);
                foreach (valiseAModifIDListe1 vl in va.vAL1) effectueModifsIDListesWindowSQL(c, vl);
            });
        }

        /// <summary>Runs the edits on one connection with no transaction: a failing edit stops the rest, those before it stay.</summary>
        void sauveIDWindowSQL(string name, Action<SqlConnection> edits)
        {
            int pt = Environment.TickCount & Int32.MaxValue;
            try
            {
                // The using block closes the connection even when an edit throws; the exception is
                // caught below and only its message is kept.
                using (SqlConnection myConnection = new SqlConnection(myConnectionString))
                {
                    myConnection.Open();
                    edits(myConnection);
                }
            }
            catch (Exception myException)
            {
                error = myException.Message;
                TELREVEX.AjouteDebug(error);
            }
            // The duration is logged whether or not the edits succeeded.
            if (TELREVEX.traceDuration)
                TELREVEX.AjouteDebug(name + ": duration of SQL: " + ((Environment.TickCount & Int32.MaxValue) - pt).ToString() + "ms");
            TELREVEX.AjouteDebug("effectueModifsID fin");
        }
    }
}
