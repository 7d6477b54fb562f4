/*
 * Reads and writes category, field, list and per-record value tables through OleDb. When
 * TELREVEX.typeDB is 1 or 2, the entry points chercheCategory, chercheChamps, chercheListes,
 * reloadListe, chargeID, saveModifRensCategory and effectueModifsID hand the call to their CE or
 * SQL counterparts elsewhere in the partial class; any other value runs the OleDb code here. Each
 * of those entry points opens its own connection, using myConnectionStringRead for queries and
 * myConnectionString for writes, and closes and disposes it in finally. The row-level helpers
 * saveModifRensCategory1 and effectueModifsID* instead borrow the caller's already open
 * connection. Exceptions are caught at the entry points, their message is stored in error, and any
 * partial result is returned.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.OleDb;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        string dataSource;
        string provider;
        string databasePassword;

        /// <summary>
        /// Connection string for the write paths (saveModifRensCategory and effectueModifsID).
        /// Being public, other code can assign it directly.
        /// </summary>
        public string myConnectionString;
        /// <summary>
        /// Connection string for every read path here (chercheCategory, chercheChamps,
        /// chercheListes, reloadListe, chargeID).
        /// </summary>
        string myConnectionStringRead;
        /// <summary>
        /// Receives the Message of the last exception caught by an entry point. Nothing here clears
        /// it on success.
        /// </summary>
        public string error;
        public string info;
        public int ok;

        /// <summary>
        /// Supplies the backend selector typeDB, the message lookup getMessage, the traceDuration
        /// flag and the AjouteDebug log sink used throughout.
        /// </summary>
        masterTELREVEXClass TELREVEX;

        /// <summary>
        /// Win32 import that returns the short (8.3) form of a path into shortPath. Its return
        /// value is the length written; if the buffer is too small it is the size needed, and it is
        /// 0 on failure.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int GetShortPathName(
 [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)]
			string path,
 [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)]
			System.Text.StringBuilder shortPath,
 int shortPathLength);

        /// <summary>
        /// Returns categories for display. The first item is a synthetic entry, followed by up to
        /// maxC table rows reordered by their slot value in _bufVX[0]. If an exception occurs, the
        /// list holds the synthetic entry plus whatever was moved into it before the failure.
        /// </summary>
        public List<rensCategory> chercheCategory(int maxC)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return chercheCategoryCE(maxC);
                case 2:
                    return chercheCategorySQL(maxC);
            }

            // The result list. Entries are added first to mrc in read order and only then copied
            // here in slot order.
            List<rensCategory> rc = new List<rensCategory>();
            OleDbConnection myConnection = null;
            // Masking the sign bit keeps the tick value non-negative, so t2 below is a plain
            // difference in milliseconds. A run that spans the mask wrap gives a negative
            // duration.
            int t1 = Environment.TickCount & Int32.MaxValue;

            // The row limit is clamped to 1..46. For example, maxC 0 or 50 becomes 46, while maxC
            // 10 stays 10. A negative maxC passes through unchanged, and since t reaches at least
            // 1 on the first row, t >= maxC then stops the read after that row.
            if (maxC == 0 || maxC >= 46)
            {
                maxC = 46;
            }

            try
            {
                // Synthetic leading entry with _compteur -1 and _catNum 0. Its name is the
                // localized text for message 88, so the list is never empty even when the query
                // fails.
                rensCategory rcba = new rensCategory();
                rcba._compteur = -1;
                rcba._catNum = 0;
                rcba._catName = TELREVEX.getMessage(88);
                rc.Add(rcba);

                List<rensCategory> mrc = new List<rensCategory>();
                myConnection = new OleDbConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The SELECT * reads columns by ordinal (0 compteur, 1 catNum, 2 catName, 3
                    // catOrder, 4 catColor, 5..14 bufVX0..bufVX9), so the table's column order
                    // must match this mapping.
                    string SQL = "SELECT RensCategory.* FROM RensCategory ORDER BY RensCategory.catNum;";
                    OleDbCommand myCommand = new OleDbCommand(SQL);
                    myCommand.Connection = myConnection;
                    OleDbDataReader myReader = myCommand.ExecuteReader();
                    // t is the 1-based position of the current row in catNum order. It serves both
                    // as the default slot and as the counter for the maxC limit.
                    int t = 0;
                    while (myReader.Read())
                    {
                        rensCategory rcb = new rensCategory();

                        if (!myReader.IsDBNull(0)) rcb._compteur = myReader.GetInt32(0);
                        if (!myReader.IsDBNull(1)) rcb._catNum = myReader.GetInt32(1);
                        if (!myReader.IsDBNull(2)) rcb._catName = myReader.GetString(2);
						if (!myReader.IsDBNull(3)) rcb._catOrder = myReader.GetInt32(3);
                        if (!myReader.IsDBNull(4)) rcb._catColor = myReader.GetInt32(4);
                        // Columns 5..14 fill _bufVX[0..9], so _bufVX must have at least 10
                        // elements.
                        if (!myReader.IsDBNull(5)) rcb._bufVX[0] = myReader.GetInt32(5);
                        if (!myReader.IsDBNull(6)) rcb._bufVX[1] = myReader.GetInt32(6);
                        if (!myReader.IsDBNull(7)) rcb._bufVX[2] = myReader.GetInt32(7);
                        if (!myReader.IsDBNull(8)) rcb._bufVX[3] = myReader.GetInt32(8);
                        if (!myReader.IsDBNull(9)) rcb._bufVX[4] = myReader.GetInt32(9);
                        if (!myReader.IsDBNull(10)) rcb._bufVX[5] = myReader.GetInt32(10);
                        if (!myReader.IsDBNull(11)) rcb._bufVX[6] = myReader.GetInt32(11);
                        if (!myReader.IsDBNull(12)) rcb._bufVX[7] = myReader.GetInt32(12);
                        if (!myReader.IsDBNull(13)) rcb._bufVX[8] = myReader.GetInt32(13);
                        if (!myReader.IsDBNull(14)) rcb._bufVX[9] = myReader.GetInt32(14);
                        t++;
                        // A slot of 0 means "unassigned" and is replaced by the row position. For
                        // example, the third row read with bufVX0 = 0 gets slot 3. After this step
                        // no entry carries 0, because t starts at 1.
                        if (rcb._bufVX[0] == 0)
                        {
                            rcb._bufVX[0] = t;
                        }
                        else {
                            // Explicit slots above 46 are capped at 46. Negative values pass
                            // through unchanged and never match the ordering loop below.
                            if (rcb._bufVX[0] > 46)
                            {
                                rcb._bufVX[0] = 46;
                            }
                        }
                        mrc.Add(rcb);
                        // Stops after maxC rows. The row that reaches the limit is still kept, so
                        // exactly maxC rows are read when the table has that many.
                        if (t >= maxC)
                        {
                            break;
                        }
                    }
                    // The reader is closed before the connection is closed in finally.
                    myReader.Close();
                    myReader.Dispose();
                }
                // For each slot value 0..20, the first remaining entry with that value is moved
                // from mrc to rc. For example, rows A (slot 1), B (slot 5) and C (slot 1) come out
                // as A, B, and C stays behind as a duplicate. Only one entry per slot is taken
                // here.
                for (int i = 0; i <= 20; i++)
                {
                    for (int n = 0; n < mrc.Count; n++)
                    {
                        if (mrc[n]._bufVX[0] == i)
                        {
                            rc.Add(mrc[n]);
                            mrc.RemoveAt(n);
                            break;
                        }
                    }
                }
                // Entries not picked above keep their catNum order and are appended at the end.
                // These are duplicate slots, slots 21..46 and negative slots; in the example
                // above, C is placed after B.
                for (int i = 0; i < mrc.Count; i++)
                {
                    rc.Add(mrc[i]);
                }
            }
            catch (Exception ex3)
            {
                // On failure the message is kept in error and the method still returns rc with the
                // synthetic entry and anything already moved.
                error = ex3.Message;
            }
            finally
            {
                // Runs whether or not an exception occurred. The connection is closed only if Open
                // succeeded, and it is always disposed.
                if (myConnection != null)
                {
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();
                    }
                    myConnection.Dispose();
                }
            }

            // Logs the elapsed time only when tracing is enabled; the timing starts before the
            // connection is opened.
            if (TELREVEX.traceDuration)
            {
                int t2 = (Environment.TickCount & Int32.MaxValue) - t1;
                TELREVEX.AjouteDebug("chercheCategory: duration of SQL: " + t2 + "ms");
            }

            return (rc);
        }

        /// <summary>
        /// Writes one category row on a connection the caller has already opened. Exceptions are
        /// not caught here, so they propagate to the caller and end its loop.
        /// </summary>
        public void saveModifRensCategory1(ref OleDbConnection myConnection, rensCategory rc)
        {
            // Only catName is passed as a parameter; catOrder, catColor, the ten bufVX values and
            // compteur are concatenated into the statement text. OleDb binds '?' placeholders by
            // position, so the "@catName" name has no effect on binding.
            string SQS = "UPDATE RensCategory SET [catName]=?,[catOrder]='" + rc._catOrder;
			SQS += "',[catColor]='" + rc._catColor + "'";
			// Writes all ten buffer slots, bufVX0 to bufVX9. _bufVX[0] holds the display slot that
			// chercheCategory sorts on.
			for (int i = 0; i < 10; i++)
            {
                SQS += ",[bufVX" + i + "]='" + rc._bufVX[i] + "'";
            }
            SQS += " WHERE (([compteur])=" + rc._compteur + ");";
            // The statement text goes to the debug log before it runs; the log label is shared
            // with effectueModifsIDString.
            TELREVEX.AjouteDebug("update effectueModifsIDString:" + SQS);
            OleDbCommand myCommand = new OleDbCommand(SQS);
            // A null or empty name is stored as an empty string with parameter size 255.
            if (rc._catName == null || rc._catName == "")
                myCommand.Parameters.Add("@catName", OleDbType.Char, 255).Value = "";
            else
            {
                int l = rc._catName.Length;
                l++;
                // The declared size is (Length + 1) * 2. For example, a 4-character name gives
                // size 10.
                myCommand.Parameters.Add("@catName", OleDbType.Char, l * 2).Value = rc._catName;
            }
            myCommand.Connection = myConnection;
            myCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Saves the categories in list order on one write connection. Before each save it
        /// renumbers the display slot, so the order of rcl becomes the order chercheCategory
        /// returns next time.
        /// </summary>
        public void saveModifRensCategory(List<rensCategory> rcl)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    saveModifRensCategoryCE(rcl);
                    return;
                case 2:
                    saveModifRensCategorySQL(rcl);
                    return;
            }

            OleDbConnection myConnection = null;
            // A null or empty list returns before any connection is opened. When typeDB is 1 or 2,
            // the call is handed off before this check.
            if (rcl == null || rcl.Count == 0)
            {
                return;
            }

            try
            {
                // Writes use myConnectionString, not the read-only string.
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    for (int i = 0; i < rcl.Count; i++)
                    {
                        // Overwrites the caller's objects: the item at index i gets slot i + 1.
                        // For example, a three-item list is stored with slots 1, 2 and 3.
                        rcl[i]._bufVX[0] = (i + 1);
                        saveModifRensCategory1(ref myConnection, rcl[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception in any row stops the loop. Rows already updated stay updated,
                // because each UPDATE runs on its own without a surrounding transaction.
                error = ex.Message;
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
        }
        /// <summary>
        /// Loads every field definition from RensFields in ordreChamp order. If an error occurs,
        /// the rows read before it are returned and the message is left in error.
        /// </summary>
        public List<Champs> chercheChamps()
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return chercheChampsCE();
                case 2:
                    return chercheChampsSQL();
            }

            List<Champs> rc = new List<Champs>();
            OleDbConnection myConnection = null;
            int t1 = Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new OleDbConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The ordinal reads below assume RensFields columns are laid out in this
                    // order: counter, type, order, description, name, search flag, duplicate flag,
                    // category type, format, paramSEI.
                    string SQL = "SELECT RensFields.* FROM RensFields ORDER BY RensFields.ordreChamp;";
                    OleDbCommand myCommand = new OleDbCommand(SQL);
                    myCommand.Connection = myConnection;
                    OleDbDataReader myReader = myCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        Champs rcb = new Champs();
                        if (!myReader.IsDBNull(0)) rcb._CompteurNomsChamps = myReader.GetInt32(0);
                        if (!myReader.IsDBNull(1)) rcb._typeChamp = myReader.GetInt32(1);
                        if (!myReader.IsDBNull(2)) rcb._ordreChamp = myReader.GetInt32(2);
                        if (!myReader.IsDBNull(3)) rcb._descriptionChamp = myReader.GetString(3);
                        if (!myReader.IsDBNull(4)) rcb._nomChamp = myReader.GetString(4);
                        if (!myReader.IsDBNull(5)) rcb._recherche = myReader.GetInt32(5);
                        if (!myReader.IsDBNull(6)) rcb._dupliquer = myReader.GetInt32(6);
                        if (!myReader.IsDBNull(7)) rcb._typeCategorieID = myReader.GetInt32(7);
                        if (!myReader.IsDBNull(8)) rcb._format = myReader.GetInt32(8);
                        // Column 9 is read as text into paramSEI; a NULL leaves the Champs default
                        // untouched.
                        if (!myReader.IsDBNull(9)) rcb.paramSEI = myReader.GetString(9);
                        rc.Add(rcb);
                    }
                    myReader.Close();
                    myReader.Dispose();
                }
            }
            catch (Exception ex3)
            {
                error = ex3.Message;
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
                int t2 = (Environment.TickCount & Int32.MaxValue) - t1;
                TELREVEX.AjouteDebug("chercheChamps: duration of SQL: " + t2 + "ms");
            }

            return (rc);
        }

        /// <summary>
        /// Loads every list definition, then fills each one with its items. This takes 1 + N
        /// queries on one connection, where N is the number of definitions.
        /// </summary>
        public List<RensListeDef> chercheListes()
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return chercheListesCE();
                case 2:
                    return chercheListesSQL();
            }

            List<RensListeDef> rc = new List<RensListeDef>();
            OleDbConnection myConnection = null;
            int t1 = Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new OleDbConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // No ORDER BY, so definitions come back in whatever order the provider returns
                    // them.
                    string SQL = "SELECT RensListeDef.* FROM RensListeDef;";
                    OleDbCommand myCommand = new OleDbCommand(SQL);
                    myCommand.Connection = myConnection;
                    OleDbDataReader myReader = myCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        RensListeDef rcb = new RensListeDef();
                        if (!myReader.IsDBNull(0)) rcb._compteurLRD = myReader.GetInt32(0);
                        if (!myReader.IsDBNull(1)) rcb._categorie = myReader.GetInt32(1);
                        if (!myReader.IsDBNull(2)) rcb._type = myReader.GetInt32(2);
                        if (!myReader.IsDBNull(3)) rcb._classement = myReader.GetInt32(3);
                        if (!myReader.IsDBNull(4)) rcb._designation = myReader.GetString(4);
                        if (!myReader.IsDBNull(5)) rcb._defaultValue = myReader.GetInt32(5);
                        rc.Add(rcb);
                    }
                    // The definition reader is fully consumed and closed before the per-list
                    // queries start, so only one reader is open on the connection at a time.
                    myReader.Close();
                    myReader.Dispose();
                    for (int i = 0; i < rc.Count; i++)
                    {
                        int num;
                        RensListeDef rld = rc[i];
                        num = rld._compteurLRD;
                        // Item order depends on the definition: type 2 with a non-zero _classement
                        // sorts by ordre, and every other case sorts by Nom. For example, type 2
                        // with classement 1 gives ordre, type 2 with classement 0 gives Nom, and
                        // type 1 gives Nom.
                        switch (rld._type)
                        {
                            case 2:
                                if (rld._classement != 0)
                                {
                                    SQL = "SELECT RensListeTable.* FROM RensListeTable WHERE (((RensListeTable.numeroListe)=" + num + ")) ORDER BY RensListeTable.ordre;";
                                }
                                else
                                {
                                    SQL = "SELECT RensListeTable.* FROM RensListeTable WHERE (((RensListeTable.numeroListe)=" + num + ")) ORDER BY RensListeTable.Nom;";
                                }
                                break;
                            default:
                                SQL = "SELECT RensListeTable.* FROM RensListeTable WHERE (((RensListeTable.numeroListe)=" + num + ")) ORDER BY RensListeTable.Nom;";
                                break;
                        }
                        myCommand = new OleDbCommand(SQL);
                        myCommand.Connection = myConnection;
                        myReader = myCommand.ExecuteReader();
                        while (myReader.Read())
                        {
                            RensListe rlds = new RensListe();
                            if (!myReader.IsDBNull(0)) rlds._compteur = myReader.GetInt32(0);
                            if (!myReader.IsDBNull(1)) rlds._numeroListe = myReader.GetInt32(1);
                            if (!myReader.IsDBNull(2)) rlds._ordre = myReader.GetInt32(2);
                            if (!myReader.IsDBNull(3)) rlds._Nom = myReader.GetString(3);
                            // Items are appended to the definition's own _m_RensListe, so rc
                            // carries the items inside each definition.
                            rld._m_RensListe.Add(rlds);
                        }
                        myReader.Close();
                        myReader.Dispose();
                    }
                }
            }
            catch (Exception ex3)
            {
                // If a per-list query fails, the definitions after it keep no items while earlier
                // ones stay filled. The whole list is still returned.
                error = ex3.Message;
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
                int t2 = (Environment.TickCount & Int32.MaxValue) - t1;
                TELREVEX.AjouteDebug("chercheListes: duration of SQL: " + t2 + "ms");
            }
            return (rc);
        }

        /// <summary>
        /// Reloads the items of a single list using the same ordering rule as chercheListes.
        /// Returns null both when the list has no items and when the query fails, so callers must
        /// handle null.
        /// </summary>
        public List<RensListe> reloadListe(int compteurLRD, int type, int classement)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return reloadListeCE(compteurLRD, type, classement);
                case 2:
                    return reloadListeSQL(compteurLRD, type, classement);
            }

            // Starts as null and is created only when the first row arrives, which is why an empty
            // list yields null rather than an empty collection.
            List<RensListe> rc = null;
			OleDbConnection myConnection = null;
			int t1 = Environment.TickCount & Int32.MaxValue;
			int num;
			String SQL;

			num = compteurLRD;
			try
			{
				myConnection = new OleDbConnection(myConnectionStringRead);
				if (myConnection != null)
				{
					myConnection.Open();
					// Type 2 with a non-zero classement sorts by ordre; every other combination
					// sorts by Nom.
					switch (type)
					{
						case 2:
							if (classement != 0)
							{
								SQL = "SELECT RensListeTable.* FROM RensListeTable WHERE (((RensListeTable.numeroListe)=" + num + ")) ORDER BY RensListeTable.ordre;";
							}
							else
							{
								SQL = "SELECT RensListeTable.* FROM RensListeTable WHERE (((RensListeTable.numeroListe)=" + num + ")) ORDER BY RensListeTable.Nom;";
							}
							break;
						default:
							SQL = "SELECT RensListeTable.* FROM RensListeTable WHERE (((RensListeTable.numeroListe)=" + num + ")) ORDER BY RensListeTable.Nom;";
							break;
					}
					OleDbCommand myCommand = new OleDbCommand(SQL);
					myCommand.Connection = myConnection;
					OleDbDataReader myReader = myCommand.ExecuteReader();
					while (myReader.Read())
					{
						RensListe rlds = new RensListe();
						if (!myReader.IsDBNull(0)) rlds._compteur = myReader.GetInt32(0);
						if (!myReader.IsDBNull(1)) rlds._numeroListe = myReader.GetInt32(1);
						if (!myReader.IsDBNull(2)) rlds._ordre = myReader.GetInt32(2);
						if (!myReader.IsDBNull(3)) rlds._Nom = myReader.GetString(3);
						// Created only when the first row is read.
						if (rc == null)
						{
							rc = new List<RensListe>();
						}
						rc.Add(rlds);
					}
					myReader.Close();
					myReader.Dispose();
				}
			}
			catch (Exception ex3)
			{
				error = ex3.Message;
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
				int t2 = (Environment.TickCount & Int32.MaxValue) - t1;
				// The timing is logged under the chercheListes label, so these entries appear
				// alongside that method's in the log.
				TELREVEX.AjouteDebug("chercheListes: duration of SQL: " + t2 + "ms");
			}
			return (rc);
        }

        /// <summary>
        /// Builds one record by collecting its values from four tables: RensString, RensMemo,
        /// RensNum and RensDate. Each row becomes an IDRensItem appended to _lid in that table
        /// order, and chargeIDInfosFile then adds its part using realName.
        /// </summary>
        public IDRens chargeID(int numIDRens, string realName)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return chargeIDCE(numIDRens, realName);
                case 2:
                    return chargeIDSQL(numIDRens, realName);
            }

			// The record is seeded with the requested number and name before any query, so even on
			// failure the caller gets an object carrying both.
			IDRens rc = new IDRens();
            rc._numIDRens = numIDRens;
            rc._realName = realName;

            OleDbConnection myConnection = null;
            int t1 = Environment.TickCount & Int32.MaxValue;

            try
            {
                myConnection = new OleDbConnection(myConnectionStringRead);
                if (myConnection != null)
                {
                    myConnection.Open();
                    // The record number is concatenated into each of the four queries; every query
                    // filters on numID.
                    string SQL = "SELECT RensString.* FROM RensString WHERE (RensString.numID=" + numIDRens + ");";

                    OleDbCommand myCommand = new OleDbCommand(SQL);
                    myCommand.Connection = myConnection;
                    OleDbDataReader myReader = myCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        IDRensItem rcb = new IDRensItem();
                        if (!myReader.IsDBNull(0)) rcb._numIDRensItem = myReader.GetInt32(0);
                        if (!myReader.IsDBNull(1)) rcb._numIDRens = myReader.GetInt32(1);
                        if (!myReader.IsDBNull(2)) rcb._numeroChamp = myReader.GetInt32(2);
                        if (!myReader.IsDBNull(3)) rcb._rensString = myReader.GetString(3);
                        // _mode is set to 1 on every item loaded from the database.
                        rcb._mode = 1;
                        rc._lid.Add(rcb);
                    }
                    myReader.Close();
                    // Memo rows use the same layout as RensString, and their text also goes into
                    // _rensString.
                    SQL = "SELECT RensMemo.* FROM RensMemo WHERE (RensMemo.numID=" + numIDRens + ");";

                    myCommand = new OleDbCommand(SQL);
                    myCommand.Connection = myConnection;
                    myReader = myCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        IDRensItem rcb = new IDRensItem();
                        if (!myReader.IsDBNull(0)) rcb._numIDRensItem = myReader.GetInt32(0);
                        if (!myReader.IsDBNull(1)) rcb._numIDRens = myReader.GetInt32(1);
                        if (!myReader.IsDBNull(2)) rcb._numeroChamp = myReader.GetInt32(2);
                        if (!myReader.IsDBNull(3)) rcb._rensString = myReader.GetString(3);
                        rcb._mode = 1;
                        rc._lid.Add(rcb);
                    }
                    myReader.Close();

                    // Numeric values go into _rensNum; column 3 must hold an Int32.
                    SQL = "SELECT RensNum.* FROM RensNum WHERE (RensNum.numID=" + numIDRens + ");";

                    myCommand = new OleDbCommand(SQL);
                    myCommand.Connection = myConnection;
                    myReader = myCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        IDRensItem rcb = new IDRensItem();
                        if (!myReader.IsDBNull(0)) rcb._numIDRensItem = myReader.GetInt32(0);
                        if (!myReader.IsDBNull(1)) rcb._numIDRens = myReader.GetInt32(1);
                        if (!myReader.IsDBNull(2)) rcb._numeroChamp = myReader.GetInt32(2);
                        if (!myReader.IsDBNull(3)) rcb._rensNum = myReader.GetInt32(3);
                        rcb._mode = 1;
                        rc._lid.Add(rcb);
                    }
                    myReader.Close();
                    myReader.Dispose();

                    // Date values go into _rensDate through GetDateTime.
                    SQL = "SELECT RensDate.* FROM RensDate WHERE (RensDate.numID=" + numIDRens + ");";

                    myCommand = new OleDbCommand(SQL);
                    myCommand.Connection = myConnection;
                    myReader = myCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        IDRensItem rcb = new IDRensItem();
                        if (!myReader.IsDBNull(0)) rcb._numIDRensItem = myReader.GetInt32(0);
                        if (!myReader.IsDBNull(1)) rcb._numIDRens = myReader.GetInt32(1);
                        if (!myReader.IsDBNull(2)) rcb._numeroChamp = myReader.GetInt32(2);
                        if (!myReader.IsDBNull(3)) rcb._rensDate = myReader.GetDateTime(3);
                        rcb._mode = 1;
                        rc._lid.Add(rcb);
                    }
                    myReader.Close();
                    myReader.Dispose();
                    // Runs only if all four queries succeeded. An exception earlier skips it, and
                    // the record is returned with the items read so far.
                    chargeIDInfosFile(rc, realName);
                }
            }
            catch (Exception ex3)
            {
                // The error is recorded and the partially filled record is still returned.
                error = ex3.Message;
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
                int t2 = (Environment.TickCount & Int32.MaxValue) - t1;
                TELREVEX.AjouteDebug("chargeID: duration of SQL: " + t2 + "ms");
            }

            return (rc);
        }

        /// <summary>
        /// Applies one text-field change on the caller's open connection. A commande of 1 deletes,
        /// 2 updates and 3 inserts; any other value does nothing. An insert appends the new row's
        /// counter to res.
        /// </summary>
        public void effectueModifsIDString(ref OleDbConnection myConnection, valiseAModifIDLigne vl, ref valiseAModifRes res)
        {
            string SQL;
            OleDbCommand myCommand;

            switch (vl.commande)
            {
                case 1:
                    // Deletes by the row's own counter column (CompteurRens), not by record
                    // number.
                    SQL = "DELETE * FROM RensString WHERE ((CompteurRens)=" + vl.numIDRensItem + ");";
                    myCommand = new OleDbCommand(SQL);
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    break;
                case 2:
                    // Only the text value is bound as a parameter; the key is concatenated into
                    // the statement.
                    SQL = "UPDATE RensString SET [datas]=? WHERE (([CompteurRens])=" + vl.numIDRensItem + ");";
                    TELREVEX.AjouteDebug("update effectueModifsIDString:" + SQL);
                    myCommand = new OleDbCommand(SQL);
                    // An empty or null string is stored as "" with size 255. Otherwise the size is
                    // (Length + 1) * 2; for example, "abc" gives 8.
                    if (vl.str == null || vl.str == "")
                        myCommand.Parameters.Add("@datas", OleDbType.Char, 255).Value = "";
                    else
                    {
                        int l = vl.str.Length;
                        l++;
						myCommand.Parameters.Add("@datas", OleDbType.Char, l * 2).Value = vl.str;
					}
					myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    break;
                case 3:
                    // The text is bound to the '?', while numId and numeroChamp are inserted as
                    // quoted literals.
                    SQL = "INSERT INTO RensString([datas],[numId],[numeroChamp]) VALUES (?,";
                    SQL += "'" + vl.numID + "',";
                    SQL += "'" + vl.numeroChamp + "');";
                    TELREVEX.AjouteDebug("ajoute effectueModifsIDString:" + SQL);
                    myCommand = new OleDbCommand(SQL);
                    if (vl.str == null || vl.str == "")
                        myCommand.Parameters.Add("@datas", OleDbType.Char, 255).Value = "";
                    else
                    {
                        int l = vl.str.Length;
                        l++;
						myCommand.Parameters.Add("@datas", OleDbType.Char, l * 2).Value = vl.str;
					}
					myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    // Reuses the same command, and therefore the same connection, to read the
                    // counter just generated. @@Identity is per connection, so it must run on the
                    // connection that did the insert.
                    SQL = "Select @@Identity";
                    myCommand.CommandText = SQL;
                    // The cast requires the scalar to come back as a boxed Int32; any other type
                    // throws InvalidCastException, which reaches effectueModifsID's catch.
                    int iRea = (int)myCommand.ExecuteScalar();
                    // Pairs the caller's position in _lid (placeDansLID) with the new counter, so
                    // the caller can give the inserted item its key.
                    valiseAModifResLigne vlRes = new valiseAModifResLigne();
                    vlRes.placeDansLID = vl.placeDansLID;
                    vlRes.compteur = iRea;
                    res.ligne.Add(vlRes);
                    break;
            }
        }

        /// <summary>
        /// Same flow as effectueModifsIDString, but for RensMemo: the value column is val and the
        /// key column is compteur. A commande outside 1..3 does nothing.
        /// </summary>
        public void effectueModifsIDMemo(ref OleDbConnection myConnection, valiseAModifIDLigne vl, ref valiseAModifRes res)
        {
            string SQL;
            OleDbCommand myCommand;

            switch (vl.commande)
            {
                case 1:
                    // RensMemo rows are deleted by their compteur column.
                    SQL = "DELETE * FROM RensMemo WHERE ((compteur)=" + vl.numIDRensItem + ");";
                    myCommand = new OleDbCommand(SQL);
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    break;
                case 2:
                    SQL = "UPDATE RensMemo SET [val]=? WHERE (([compteur])=" + vl.numIDRensItem + ");";
                    TELREVEX.AjouteDebug("update effectueModifsIDString:" + SQL);
                    myCommand = new OleDbCommand(SQL);
                    if (vl.str == null || vl.str == "")
                        myCommand.Parameters.Add("@val", OleDbType.Char, 255).Value = "";
                    else
                    {
                        int l = vl.str.Length;
                        l++;
						myCommand.Parameters.Add("@val", OleDbType.Char, l * 2).Value = vl.str;
					}
					myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    break;
                case 3:
                    SQL = "INSERT INTO RensMemo([val],[numId],[numeroChamp]) VALUES (?,";
                    SQL += "'" + vl.numID + "',";
                    SQL += "'" + vl.numeroChamp + "');";
                    TELREVEX.AjouteDebug("ajoute effectueModifsIDString:" + SQL);
                    myCommand = new OleDbCommand(SQL);
                    if (vl.str == null || vl.str == "")
                        myCommand.Parameters.Add("@val", OleDbType.Char, 255).Value = "";
                    else
                    {
                        int l = vl.str.Length;
                        l++;
						myCommand.Parameters.Add("@val", OleDbType.Char, l * 2).Value = vl.str;
					}
					myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    SQL = "Select @@Identity";
                    myCommand.CommandText = SQL;
                    int iRea = (int)myCommand.ExecuteScalar();
                    valiseAModifResLigne vlRes = new valiseAModifResLigne();
                    vlRes.placeDansLID = vl.placeDansLID;
                    vlRes.compteur = iRea;
                    res.ligne.Add(vlRes);
                    break;
            }
        }

        /// <summary>
        /// Numeric-field counterpart using RensNum and key column CompteurRensNum. Values go into
        /// the text as quoted literals, with no parameters.
        /// </summary>
        public void effectueModifsIDNum(ref OleDbConnection myConnection, valiseAModifIDLigne vl, ref valiseAModifRes res)
        {
            string SQL;

            switch (vl.commande)
            {
                case 1:
                    SQL = "DELETE * FROM RensNum WHERE ((CompteurRensNum)=" + vl.numIDRensItem + ");";
                    OleDbCommand myCommand = new OleDbCommand(SQL);
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    break;
                case 2:
                    // The number is written as a quoted literal, so the provider must convert the
                    // text to the column's numeric type.
                    SQL = "UPDATE RensNum SET [val]='" + vl.num + "' WHERE (([CompteurRensNum])=" + vl.numIDRensItem + ");";
                    TELREVEX.AjouteDebug("update effectueModifsIDNum:" + SQL);
                    myCommand = new OleDbCommand(SQL);
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    break;
                case 3:
                    SQL = "INSERT INTO RensNum([val],[numId],[numeroChamp]) VALUES (";
                    SQL += "'" + vl.num + "',";
                    SQL += "'" + vl.numID + "',";
                    SQL += "'" + vl.numeroChamp + "');";
                    TELREVEX.AjouteDebug("ajoute effectueModifsIDNum:" + SQL);
                    myCommand = new OleDbCommand(SQL);
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    SQL = "Select @@Identity";
                    myCommand.CommandText = SQL;
                    int iRea = (int)myCommand.ExecuteScalar();
                    valiseAModifResLigne vlRes = new valiseAModifResLigne();
                    vlRes.placeDansLID = vl.placeDansLID;
                    vlRes.compteur = iRea;
                    res.ligne.Add(vlRes);
                    break;
            }
        }

        /// <summary>
        /// Date-field counterpart using RensDate and key column CompteurRensDate. Dates are
        /// embedded as #...# literals.
        /// </summary>
        public void effectueModifsIDDate(ref OleDbConnection myConnection, valiseAModifIDLigne vl, ref valiseAModifRes res)
        {
            string SQL;
            int iRea;
            String dt;

            switch (vl.commande)
            {
                case 1:
                    SQL = "DELETE * FROM RensDate WHERE ((CompteurRensDate)=" + vl.numIDRensItem + ");";
                    OleDbCommand myCommand = new OleDbCommand(SQL);
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    break;
                case 2:
                    // Formats the date to minute precision, so seconds and fractions are not
                    // stored.
                    dt = vl.date.ToString("yyyy-MM-dd HH:mm");
                    SQL = "UPDATE RensDate SET [val]=#" + dt + "# WHERE (([CompteurRensDate])=" + vl.numIDRensItem + ");";
                    TELREVEX.AjouteDebug("update effectueModifsIDDate:" + SQL);
                    myCommand = new OleDbCommand(SQL);
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    break;
                case 3:
                    dt = vl.date.ToString("yyyy-MM-dd HH:mm");
                    SQL = "INSERT INTO RensDate([val],[numId],[numeroChamp]) VALUES (";
                    SQL += "#" + dt + "#,";
                    SQL += "'" + vl.numID + "',";
                    SQL += "'" + vl.numeroChamp + "');";
                    TELREVEX.AjouteDebug("ajoute effectueModifsIDDate:" + SQL);
                    myCommand = new OleDbCommand(SQL);
                    myCommand.Connection = myConnection;
                    myCommand.ExecuteNonQuery();
                    SQL = "Select @@Identity";
                    myCommand.CommandText = SQL;
                    iRea = (int)myCommand.ExecuteScalar();
                    valiseAModifResLigne vlRes = new valiseAModifResLigne();
                    vlRes.placeDansLID = vl.placeDansLID;
                    vlRes.compteur = iRea;
                    res.ligne.Add(vlRes);
                    break;
            }
        }
        /// <summary>
        /// Applies a batch of field changes on one write connection, routing each line by
        /// typeChamp. Returns the insert results, or null when there is nothing to apply.
        /// </summary>
        public valiseAModifRes effectueModifsID(valiseAModifID vAM)
        {
            switch (TELREVEX.typeDB)
            {
                case 1:
                    return effectueModifsIDCE(vAM);
                case 2:
                    return effectueModifsIDSQL(vAM);
            }
            // res is created before the empty check, but the empty case returns null rather than
            // this object.
            valiseAModifRes res = new valiseAModifRes();
            TELREVEX.AjouteDebug("effectueModifsID");
            // A null request, a null val list or an empty one all return null.
            if (vAM == null || vAM.val == null || vAM.val.Count == 0)
            {
                return null;
            }
            OleDbConnection myConnection = null;
            int t1 = Environment.TickCount & Int32.MaxValue;
            try
            {
                // Every line runs on this single connection with no transaction. Because inserts
                // read @@Identity on the same connection, they depend on this sharing.
                myConnection = new OleDbConnection(myConnectionString);
                if (myConnection != null)
                {
                    myConnection.Open();
                    for (int i = 0; i < vAM.val.Count; i++)
                    {
                        valiseAModifIDLigne vl = vAM.val[i];
                        // 1 is text, 2 is number, 3 is memo and 5 is date; any other typeChamp
                        // (for example 4) is skipped silently.
                        switch (vl.typeChamp)
                        {
                            case 1:
                                effectueModifsIDString(ref myConnection, vl, ref res);
                                break;
                            case 2:
                                effectueModifsIDNum(ref myConnection, vl, ref res);
                                break;
                            case 3:
                                effectueModifsIDMemo(ref myConnection, vl, ref res);
                                break;
                            case 5:
                                effectueModifsIDDate(ref myConnection, vl, ref res);
                                break;
                        }
                    }
                }
            }
            catch (Exception ex3)
            {
                // A failure stops the remaining lines. Changes already executed stay in the
                // database, and res still lists the inserts done before the failure.
                error = ex3.Message;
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
            if (TELREVEX.traceDuration)
            {
                int t2 = (Environment.TickCount & Int32.MaxValue) - t1;
                TELREVEX.AjouteDebug("effectueModifsID: duration of SQL: " + t2 + "ms");
            }
            // The end marker is logged even after an error, because res is returned in every case
            // that reaches this point.
            TELREVEX.AjouteDebug("effectueModifsID fin");
            return (res);
        }

        /// <summary>
        /// Builds a stand-alone display item without touching the database. It carries a fresh
        /// Champs named title with the given type, has _numeroChamp and _numIDRens set to 0, and
        /// keeps the text in _rensString.
        /// </summary>
        public IDRensItem IDInfosFileElt(string title, string info, int type)
        {
            IDRensItem rcb = new IDRensItem();
            Champs champ = new Champs();

            champ._nomChamp = title;
            champ._typeChamp = type;
            rcb._numeroChamp = 0;
            rcb._numIDRens = 0;
            rcb._champs = champ;
            // The item's _typeChamp is copied from the Champs it was given, so the two match.
            rcb._typeChamp = rcb._champs._typeChamp;
            // The value always goes into _rensString, whatever the type; _rensNum and _rensDate
            // are left at their defaults.
            rcb._rensString = info;

            return (rcb);
        }
    }
}
