/*
 * Reads and changes companies, their sub-levels, users and booking data, and routes each call on
 * TELREVEX.typeDB: 1 goes to the CE-suffixed methods, 2 to the SQL-suffixed ones, and any other
 * value runs the OleDb code written here. Each public OleDb method opens its own connection, runs
 * its statements, copies any exception message into error, and closes and disposes the connection
 * in finally. The deletion work itself is done by CompaniesLevelsDelete1 and TELREVEXUserDelete1,
 * which take a connection that is already open. When TELREVEX.traceDuration is set, elapsed
 * milliseconds since the method's start are logged through AjouteDebug.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Drawing.Imaging;
using Microsoft.Graph;
using Microsoft.Exchange.WebServices.Data;

namespace QuaviZo.sources {
	public partial class BraraLinLocalDatabase {

		/// <summary>
		/// Deletes a company subtree depth-first on an open connection. Child companies are handled
		/// by recursion before this company's own rows, so for a chain A→B→C the rows of C go
		/// first, then B, then A. The same mode goes to every child, so a partial clear also
		/// reaches the whole subtree. Nothing is wrapped in a transaction, so an exception part-way
		/// leaves earlier deletions in place.
		/// </summary>
		public void CompaniesLevelsDelete1(ref OleDbConnection myConnection, int id, int mode) {
			List<int> lids = new List<int>();
			// Column 0 of each matching row is read as an Int32 id; rows where it is NULL or 0 are
			// skipped and are not recursed into.
			OleDbDataReader myReader = new OleDbCommand("SELECT * FROM Companies WHERE ((Companies.master_companyID)=" + id + ");", myConnection).ExecuteReader();
			while (myReader.Read()) {
				int tempId = 0;
				if (!myReader.IsDBNull(0)) tempId = myReader.GetInt32(0);
				if (tempId != 0) lids.Add(tempId);
			}
			// The reader is closed before the recursive calls so that they can run their own
			// commands on this same connection.
			myReader.Close();
			myReader.Dispose();
			for (int j = 0; j < lids.Count; j++) {
				CompaniesLevelsDelete1(ref myConnection, lids[j], mode);
			}
			lids = new List<int>();
			// Schedule levels owned by this company are collected first and then passed one at a
			// time to ScheduleLevelsDelete1, which gets the same open connection.
			myReader = new OleDbCommand("SELECT * FROM ScheduleLevels WHERE ((ScheduleLevels.company_ID)=" + id + ");", myConnection).ExecuteReader();
			while (myReader.Read()) {
				int tempId = 0;
				if (!myReader.IsDBNull(0)) tempId = myReader.GetInt32(0);
				if (tempId != 0) lids.Add(tempId);
			}
			myReader.Close();
			myReader.Dispose();
			for (int j = 0; j < lids.Count; j++) {
				ScheduleLevelsDelete1(ref myConnection, lids[j]);
			}
			/********************** ScheduleGroups and ScheduleElementItems deletion **********************/
			lids = new List<int>();
			// Group ids are gathered before anything is deleted, because the items linked to each
			// group must be removed before the group rows.
			myReader = new OleDbCommand("SELECT * FROM ScheduleGroups WHERE ((ScheduleGroups.company_ID)=" + id + ");", myConnection).ExecuteReader();
			while (myReader.Read()) {
				int tempId = 0;
				if (!myReader.IsDBNull(0)) tempId = myReader.GetInt32(0);
				if (tempId != 0) lids.Add(tempId);
			}
			myReader.Close();
			myReader.Dispose();
			for (int j = 0; j < lids.Count; j++) {
				// Items are matched by the negated group id. For example, group 7 removes the
				// ScheduleElementItems rows whose SEID is -7.
				int idd = -lids[j];
				OleDbCommand command3 = new OleDbCommand("DELETE * FROM ScheduleElementItems WHERE ((SEID)=" + idd + ");", myConnection);
				command3.ExecuteNonQuery();
				command3.Dispose();
			}
			// All groups of the company go in one statement, after their items have been deleted.
			OleDbCommand command2 = new OleDbCommand("DELETE * FROM ScheduleGroups WHERE (((company_ID)=" + id + "));", myConnection);
			command2.ExecuteNonQuery();
			command2.Dispose();
			// mode=0 clear total (all), mode=1 clear levels and template, mode=2 only clear  levels
			if (mode < 2) { // mode=0 or mode=1
				// MEDIAITEM
				OleDbCommand command3 = new OleDbCommand("DELETE * FROM MediaItems WHERE (((MediaItems.company_ID)=" + id + "));", myConnection);
				// Media items must be removed first, because the four clean-ups below keep only
				// rows whose numId still matches a compteur in MediaItems.
				command3.ExecuteNonQuery();
				command3.Dispose();
				/*********** RENSDATE **********/
				OleDbCommand command4 = new OleDbCommand("DELETE * FROM RensDate WHERE numId NOT IN (SELECT compteur FROM MediaItems);", myConnection);
				command4.ExecuteNonQuery();
				command4.Dispose();
				/*********** RENSNUM **********/
				OleDbCommand command5 = new OleDbCommand("DELETE * FROM RensNum WHERE numId NOT IN (SELECT compteur FROM MediaItems);", myConnection);
				command5.ExecuteNonQuery();
				command5.Dispose();
				/*********** RENSString **********/
				OleDbCommand command6 = new OleDbCommand("DELETE * FROM RensString WHERE numId NOT IN (SELECT compteur FROM MediaItems);", myConnection);
				command6.ExecuteNonQuery();
				command6.Dispose();
				/*********** RENSMemo **********/
				OleDbCommand command7 = new OleDbCommand("DELETE * FROM RensMemo WHERE numId NOT IN (SELECT compteur FROM MediaItems);", myConnection);
				command7.ExecuteNonQuery();
				command7.Dispose();
			}
			if (mode < 1) {  // mode=0 (all)
				/********************** USERS deletions **********************/
				OleDbCommand command7 = new OleDbCommand("DELETE * FROM users WHERE (((users.company_ID)=" + id + "));", myConnection);
				// Only a full delete (mode 0) removes the company's users, its mainOptions rows
				// and finally the Companies row itself. The company row goes last, after its
				// dependent rows.
				command7.ExecuteNonQuery();
				command7.Dispose();
				/********************** MainOptions deletions **********************/
				OleDbCommand command8 = new OleDbCommand("DELETE * FROM mainOptions WHERE (((mainOptions.company_ID)=" + id + "));", myConnection);
				command8.ExecuteNonQuery();
				command8.Dispose();
				/********************** Companies deletions **********************/
				OleDbCommand command9 = new OleDbCommand("DELETE * FROM Companies WHERE (((Companies.companyID)=" + id + "));", myConnection);
				command9.ExecuteNonQuery();
				command9.Dispose();
			}
		}

		/// <summary>
		/// Returns false when fewer than two companies exist or the count query fails. It also
		/// returns false when the delete itself throws, and the message is left in error.
		/// </summary>
		public bool CompaniesLevelsDelete(int id) {
			// Types 1 and 2 return the result of their own implementation, and the OleDb path
			// below is skipped.
			if (TELREVEX.typeDB == 1) return CompaniesLevelsDeleteCE(id);
			if (TELREVEX.typeDB == 2) return CompaniesLevelsDeleteSQL(id);

			OleDbConnection myConnection = null;
			// Masking with Int32.MaxValue clears the sign bit, so the start value stays
			// non-negative after TickCount wraps.
			int start = System.Environment.TickCount & Int32.MaxValue;
			int compteur = 0;
			try {
				myConnection = new OleDbConnection(myConnectionString);
				if (myConnection != null) {
					myConnection.Open();
					// The connection string is opened in write mode, and updateDatabaseDefinition
					// is called on it before the company rows are counted.
					updateDatabaseDefinition(ref myConnection);
					// CloseConnection makes closing the reader also close the connection, so the
					// finally block usually finds it already closed and only disposes it. Rows are
					// counted by reading them one by one.
					OleDbDataReader myReader = new OleDbCommand("SELECT * FROM Companies;", myConnection).ExecuteReader(CommandBehavior.CloseConnection);
					while (myReader.Read()) {
						compteur++;
					}
					myReader.Close();
					myReader.Dispose();
				}
			} catch {
			} finally {
				if (myConnection != null) {
					if (myConnection.State == ConnectionState.Open) myConnection.Close();
					myConnection.Dispose();
				}
			}
			if (TELREVEX.traceDuration) {
				int duration = ((System.Environment.TickCount & Int32.MaxValue) - start);
				TELREVEX.AjouteDebug("CompaniesLevelsDelete: duration of SQL: " + duration + "ms");
			}

			// The count covers every row in Companies, sub-levels included. With a single row
			// (count 1), nothing is deleted and false is returned.
			if (compteur < 2) return false;

			try {
				// A new connection is needed here because the counting connection was disposed in
				// the first finally block.
				myConnection = new OleDbConnection(myConnectionString);
				if (myConnection != null) {
					myConnection.Open();
					// Mode 0 removes everything: sub-levels, schedules, media, users, options and
					// the company row.
					CompaniesLevelsDelete1(ref myConnection, id, 0);
				}
			} catch (Exception ex) {
				error = ex.Message;
				return false;
			} finally {
				if (myConnection != null) {
					if (myConnection.State == ConnectionState.Open) myConnection.Close();
					myConnection.Dispose();
				}
			}
			// start is not reset, so this logged duration covers both the count and the delete.
			if (TELREVEX.traceDuration) {
				int duration = ((System.Environment.TickCount & Int32.MaxValue) - start);
				TELREVEX.AjouteDebug("CompaniesLevelsDelete suite: duration of SQL: " + duration + "ms");
			}
			return true;
		}

		/// <summary>
		/// Unlike CompaniesLevelsDelete, this runs no count check and returns no result. Failures
		/// show only through error, and mode chooses how much CompaniesLevelsDelete1 removes.
		/// </summary>
		public void CompaniesLevelsClear(int id, int mode) {
			if (TELREVEX.typeDB == 1) { CompaniesLevelsClearCE(id, mode); return; }
			if (TELREVEX.typeDB == 2) { CompaniesLevelsClearSQL(id, mode); return; }

			OleDbConnection myConnection = null;
			int start = System.Environment.TickCount & Int32.MaxValue;
			try {
				myConnection = new OleDbConnection(myConnectionString);
				if (myConnection != null) {
					myConnection.Open();
					CompaniesLevelsDelete1(ref myConnection, id, mode);
				}
			} catch (Exception ex) {
				error = ex.Message;
			} finally {
				if (myConnection != null) {
					if (myConnection.State == ConnectionState.Open) myConnection.Close();
					myConnection.Dispose();
				}
			}
			if (TELREVEX.traceDuration) {
				int duration = ((System.Environment.TickCount & Int32.MaxValue) - start);
				TELREVEX.AjouteDebug("CompaniesLevelsClear: duration of SQL: " + duration + "ms");
			}
		}

		/// <summary>
		/// Adds a company row whose master_companyID points to master, so CompaniesLevelsDelete1
		/// will later find it as a child of that company.
		/// </summary>
		public void CompaniesLevelsAddSubLevel(int master, string name) {
			if (TELREVEX.typeDB == 1) { CompaniesLevelsAddSubLevelCE(master, name); return; }
			if (TELREVEX.typeDB == 2) { CompaniesLevelsAddSubLevelSQL(master, name); return; }

			OleDbConnection myConnection = null;
			int start = System.Environment.TickCount & Int32.MaxValue;
			try {
				myConnection = new OleDbConnection(myConnectionString);
				if (myConnection != null) {
					myConnection.Open();
					string request = "INSERT INTO Companies([Name],[master_companyID]) VALUES (";
					request += "?,";
					// The master id is written into the SQL as a quoted literal, so master 12
					// yields VALUES (?,'12'); only the name is bound as a parameter.
					request += "" + "'" + master + "');";

					// The log line is written before the null check, so a null name is logged as
					// empty text here.
					TELREVEX.AjouteDebug("CompaniesLevelsAddSubLevel:" + master + " name:" + name);
					// A null name becomes the empty string before it is assigned to the parameter
					// value.
					if (name == null) name = "";
					OleDbCommand command2 = new OleDbCommand(request);
					command2.Parameters.Add("@Name", OleDbType.Char, 50).Value = name;
					command2.Connection = myConnection;
					command2.ExecuteNonQuery();
					command2.Dispose();
				}
			} catch (Exception ex) {
				error = ex.Message;
			} finally {
				if (myConnection != null) {
					if (myConnection.State == ConnectionState.Open) myConnection.Close();
					myConnection.Dispose();
				}
			}
			if (TELREVEX.traceDuration) {
				int duration = ((System.Environment.TickCount & Int32.MaxValue) - start);
				TELREVEX.AjouteDebug("CompaniesLevelsAddSubLevel: duration of SQL: " + duration + "ms");
			}
		}

		/// <summary>
		/// Creates a top-level company with no master_companyID set. Both values are bound as
		/// Char(50) parameters, and null becomes the empty string.
		/// </summary>
		public void CompaniesAddNewCompany(string name, string password) {
			if (TELREVEX.typeDB == 1) { CompaniesAddNewCompanyCE(name, password); return; }
			if (TELREVEX.typeDB == 2) { CompaniesAddNewCompanySQL(name, password); return; }

			OleDbConnection myConnection = null;
			int start = System.Environment.TickCount & Int32.MaxValue;
			try {
				myConnection = new OleDbConnection(myConnectionString);
				if (myConnection != null) {
					myConnection.Open();
					string request = "INSERT INTO Companies([Name],[password]) VALUES (" + "?," + "?);";
					if (name == null) name = "";
					if (password == null) password = "";

					OleDbCommand command2 = new OleDbCommand(request);
					command2.Parameters.Add("@Name", OleDbType.Char, 50).Value = name;
					command2.Parameters.Add("@password", OleDbType.Char, 50).Value = password;

					command2.Connection = myConnection;
					command2.ExecuteNonQuery();
					command2.Dispose();
				}
			} catch (Exception ex) {
				error = ex.Message;
			} finally {
				if (myConnection != null) {
					if (myConnection.State == ConnectionState.Open) myConnection.Close();
					myConnection.Dispose();
				}
			}
			if (TELREVEX.traceDuration) {
				int duration = ((System.Environment.TickCount & Int32.MaxValue) - start);
				TELREVEX.AjouteDebug("CompaniesAddNewCompany: duration of SQL: " + duration + "ms");
			}
		}

		/// <summary>
		/// Returns the users of one company sorted by name. The type-1 route does not receive the
		/// import flag.
		/// </summary>
		public List<TELREVEXUser> getTELREVEXUserList(int company_ID, bool import) {
			if (TELREVEX.typeDB == 1) return getTELREVEXUserListCE(company_ID);
			if (TELREVEX.typeDB == 2) return getTELREVEXUserListSQL(company_ID, import);

			List<TELREVEXUser> userList = new List<TELREVEXUser>();
			OleDbConnection myConnection = null;
			int start = System.Environment.TickCount & Int32.MaxValue;
			try {
				// Reading uses myConnectionStringRead, while every write in this file uses
				// myConnectionString.
				myConnection = new OleDbConnection(myConnectionStringRead);
				if (myConnection != null) {
					myConnection.Open();
					OleDbDataReader myReader = new OleDbCommand("SELECT * FROM users WHERE ((users.company_ID)=" + company_ID + ") ORDER BY users.name;", myConnection).ExecuteReader();
					while (myReader.Read()) {
						TELREVEXUser myUser = new TELREVEXUser();
						// Fields are mapped by column position 0 to 33, so the users table must
						// keep this column order; inserting or reordering a column shifts every
						// later field. A NULL column leaves that field at its default.
						if (!myReader.IsDBNull(0)) myUser.Compteur = myReader.GetInt32(0);
						if (!myReader.IsDBNull(1)) myUser.Name = myReader.GetString(1);
						if (!myReader.IsDBNull(2)) myUser.Password = myReader.GetString(2);
						if (!myReader.IsDBNull(3)) myUser.Groupe = myReader.GetInt32(3);
						if (!myReader.IsDBNull(4)) myUser.email = myReader.GetString(4);
						if (!myReader.IsDBNull(5)) myUser.info = myReader.GetString(5);
						if (!myReader.IsDBNull(6)) myUser.company_ID = myReader.GetInt32(6);

						if (!myReader.IsDBNull(7)) myUser.flag = myReader.GetInt32(7);

						if (!myReader.IsDBNull(8)) myUser.startingLevel = myReader.GetInt32(8);
						if (!myReader.IsDBNull(9)) myUser.rightString = myReader.GetString(9);
						if (!myReader.IsDBNull(10)) myUser.startingLevelDesigns = myReader.GetInt32(10);
						if (!myReader.IsDBNull(11)) myUser.startingLevelVideos = myReader.GetInt32(11);
						if (!myReader.IsDBNull(12)) myUser.startingLevelGroups = myReader.GetInt32(12);
						if (!myReader.IsDBNull(13)) myUser.startingLevelTemplates = myReader.GetInt32(13);
						if (!myReader.IsDBNull(14)) myUser.startingLevelTemplates1 = myReader.GetString(14);
						if (!myReader.IsDBNull(15)) myUser.Admin = myReader.GetInt32(15);
						if (!myReader.IsDBNull(16)) myUser.referencedUser = myReader.GetInt32(16);
						if (!myReader.IsDBNull(17)) myUser.startingLevelDatabase = myReader.GetInt32(17);
						if (!myReader.IsDBNull(18)) myUser.startingLevelTemplates1b = myReader.GetInt32(18);
						if (!myReader.IsDBNull(19)) myUser.dashboardNum = myReader.GetInt32(19);
						if (!myReader.IsDBNull(20)) myUser.startingLevelDashboard = myReader.GetInt32(20);
						if (!myReader.IsDBNull(21)) myUser.startingLevelMessage = myReader.GetInt32(21);

						if (!myReader.IsDBNull(22)) myUser.param1 = myReader.GetString(22);
						if (!myReader.IsDBNull(23)) myUser.param2 = myReader.GetString(23);
						if (!myReader.IsDBNull(24)) myUser.param3 = myReader.GetString(24);
						if (!myReader.IsDBNull(25)) myUser.param4 = myReader.GetString(25);
						if (!myReader.IsDBNull(26)) myUser.param5 = myReader.GetString(26);


						if (!myReader.IsDBNull(27)) myUser.headLevelDesigns = myReader.GetInt32(27);
						if (!myReader.IsDBNull(28)) myUser.headLevelVideos = myReader.GetInt32(28);
						if (!myReader.IsDBNull(29)) myUser.headLevelTemplates = myReader.GetInt32(29);
						if (!myReader.IsDBNull(30)) myUser.headLevelDatabase = myReader.GetInt32(30);
						if (!myReader.IsDBNull(31)) myUser.headLevelTemplates1b = myReader.GetInt32(31);
						if (!myReader.IsDBNull(32)) myUser.headLevel = myReader.GetInt32(32);
						if (!myReader.IsDBNull(33)) myUser.bookingConfigurationNum = myReader.GetInt32(33);

						// Rights are parsed from rightString only after all columns are read. When
						// the column is NULL, rightString keeps whatever default TELREVEXUser gives it.
						myUser.R.chargeRights(myUser.rightString);
						userList.Add(myUser);
					}
					myReader.Close();
					myReader.Dispose();
				}
			} catch (Exception ex) {
				// On failure the users read before the exception are still returned, the message
				// is also logged, and error is set.
				error = ex.Message;
				TELREVEX.AjouteDebug(error);
			} finally {
				if (myConnection != null) {
					if (myConnection.State == ConnectionState.Open) myConnection.Close();
					myConnection.Dispose();
				}
			}
			if (TELREVEX.traceDuration) {
				int duration = ((System.Environment.TickCount & Int32.MaxValue) - start);
				TELREVEX.AjouteDebug("getTELREVEXUserList: duration of SQL: " + duration + "ms");
			}
			return userList;
		}

		/// <summary>
		/// Writes every stored field of the user to the row whose Compteur matches user.Compteur.
		/// Text fields are bound as ? parameters, and numeric fields are concatenated as quoted
		/// literals.
		/// </summary>
		public void TELREVEXUserUpdate(TELREVEXUser user) {
			if (TELREVEX.typeDB == 1) { TELREVEXUserUpdateCE(user); return; }
			if (TELREVEX.typeDB == 2) { TELREVEXUserUpdateSQL(user); return; }

			OleDbConnection myConnection = null;
			int start = System.Environment.TickCount & Int32.MaxValue;
			try {
				myConnection = new OleDbConnection(myConnectionString);
				if (myConnection != null) {
					myConnection.Open();
					// OleDb binds ? placeholders by position, not by name. The Parameters.Add
					// calls below must follow this order exactly: Name, Password, param1 to
					// param5, email, info, rightString, startingLevelTemplates1. A new placeholder
					// has to be added in both places at the same relative spot.
					string request = "UPDATE users SET users.[Name]=?,users.[Password]=?,users.[param1]=?,users.[param2]=?,users.[param3]=?,users.[param4]=?,users.[param5]=?,";

					request += "users.[Groupe]='" + user.Groupe + "',";

					request += "users.[email]=?,users.[info]=?,";

					request += "users.[flag]='" + user.flag + "',";
					request += "users.[startingLevel]='" + user.startingLevel + "',";

					request += "users.[rightString]=?,";

					request += "users.[startingLevelDesigns]='" + user.startingLevelDesigns + "',";
					request += "users.[startingLevelVideos]='" + user.startingLevelVideos + "',";
					request += "users.[startingLevelGroups]='" + user.startingLevelGroups + "',";
					request += "users.[startingLevelDashboard]='" + user.startingLevelDashboard + "',";
					request += "users.[startingLevelMessage]='" + user.startingLevelMessage + "',";
					request += "users.[startingLevelTemplates]='" + user.startingLevelTemplates + "',";
					request += "users.[startingLevelDatabase]='" + user.startingLevelDatabase + "',";

					request += "users.[startingLevelTemplates1]=?,";

					request += "users.[startingLevelTemplates1b]='" + user.startingLevelTemplates1b + "',";
					request += "users.[Admin]='" + user.Admin + "',";
					request += "users.[dashboardNum]='" + user.dashboardNum + "',";
					request += "users.[referencedUser]='" + user.referencedUser + "',";
					request += "users.[bookingConfigurationNum]='" + user.bookingConfigurationNum + "',";

					request += "users.[headLevelDesigns]='" + user.headLevelDesigns + "',";
					request += "users.[headLevelVideos]='" + user.headLevelVideos + "',";
					request += "users.[headLevelTemplates]='" + user.headLevelTemplates + "',";
					request += "users.[headLevelDatabase]='" + user.headLevelDatabase + "',";
					request += "users.[headLevelTemplates1b]='" + user.headLevelTemplates1b + "',";
					request += "users.[headLevel]='" + user.headLevel + "'";

					request += " WHERE ((users.Compteur)=" + user.Compteur + ");";
					// The logged text shows the numeric literals, but the bound text values appear
					// only as ? marks.
					TELREVEX.AjouteDebug("TELREVEXUserUpdate:" + request);

					OleDbCommand command2 = new OleDbCommand(request);
					command2.Parameters.Add("@Name", OleDbType.Char, 50).Value = user.Name;
					command2.Parameters.Add("@Password", OleDbType.Char, 50).Value = user.Password;

					command2.Parameters.Add("@param1", OleDbType.Char, 4000).Value = user.param1 ?? "";
					command2.Parameters.Add("@param2", OleDbType.Char, 4000).Value = user.param2 ?? "";
					command2.Parameters.Add("@param3", OleDbType.Char, 4000).Value = user.param3 ?? "";
					command2.Parameters.Add("@param4", OleDbType.Char, 4000).Value = user.param4 ?? "";
					command2.Parameters.Add("@param5", OleDbType.Char, 4000).Value = user.param5 ?? "";

					command2.Parameters.Add("@email", OleDbType.Char, 50).Value = user.email ?? "";
					command2.Parameters.Add("@info", OleDbType.Char, 512).Value = user.info ?? "";
					// An empty or null rightString is bound as an empty Char(50). Otherwise the
					// parameter size is twice the length plus one, so 20 characters give size 42.
					if ((user.rightString == null) || (user.rightString == "")) {
						command2.Parameters.Add("@rightString", OleDbType.Char, 50).Value = "";
					} else {
						int n = user.rightString.Length;
						n++;
						command2.Parameters.Add("@rightString", OleDbType.Char, (n * 2)).Value = user.rightString;
					}
					// The last parameter matches the last ? in the statement, the one for
					// startingLevelTemplates1.
					command2.Parameters.Add("@startingLevelTemplates1", OleDbType.Char, 255).Value = user.startingLevelTemplates1 ?? "";
					command2.Connection = myConnection;
					command2.ExecuteNonQuery();
					command2.Dispose();
				}
			} catch (Exception ex) {
				error = ex.Message;
			} finally {
				if (myConnection != null) {
					if (myConnection.State == ConnectionState.Open) myConnection.Close();
					myConnection.Dispose();
				}
			}
			if (TELREVEX.traceDuration) {
				int duration = ((System.Environment.TickCount & Int32.MaxValue) - start);
				TELREVEX.AjouteDebug("TELREVEXUserUpdate: duration of SQL: " + duration + "ms");
			}
		}


		/// <summary>
		/// The caller must pass an open connection and handles opening, closing and errors. The row
		/// is chosen by its Compteur value.
		/// </summary>
		public void TELREVEXUserDelete1(ref OleDbConnection myConnection, int id) {
			OleDbCommand command7 = new OleDbCommand("DELETE * FROM users WHERE (((users.Compteur)=" + id + "));", myConnection);
			command7.ExecuteNonQuery();
			command7.Dispose();
		}

		/// <summary>
		/// Deletes a single user row. Failures are reported only through error.
		/// </summary>
		public void TELREVEXUserDelete(int id) {
			if (TELREVEX.typeDB == 1) { TELREVEXUserDeleteCE(id); return; }
			if (TELREVEX.typeDB == 2) { TELREVEXUserDeleteSQL(id); return; }

			OleDbConnection myConnection = null;
			int start = System.Environment.TickCount & Int32.MaxValue;
			try {
				myConnection = new OleDbConnection(myConnectionString);
				if (myConnection != null) {
					myConnection.Open();
					TELREVEXUserDelete1(ref myConnection, id);
				}
			} catch (Exception ex) {
				error = ex.Message;
			} finally {
				if (myConnection != null) {
					if (myConnection.State == ConnectionState.Open) myConnection.Close();
					myConnection.Dispose();
				}
			}
			if (TELREVEX.traceDuration) {
				int duration = ((System.Environment.TickCount & Int32.MaxValue) - start);
				TELREVEX.AjouteDebug("TELREVEXUserDelete: duration of SQL: " + duration + "ms");
			}
		}

		/// <summary>
		/// Inserts a user into company_ID (the argument, not user.company_ID) and then writes the
		/// new identity back into user.Compteur.
		/// </summary>
		public void TELREVEXUserAdd(TELREVEXUser user, int company_ID) {
			if (TELREVEX.typeDB == 1) { TELREVEXUserAddCE(user, company_ID); return; }
			if (TELREVEX.typeDB == 2) { TELREVEXUserAddSQL(user, company_ID); return; }

			OleDbConnection myConnection = null;
			int start = System.Environment.TickCount & Int32.MaxValue;
			try {
				myConnection = new OleDbConnection(myConnectionString);
				if (myConnection != null) {
					myConnection.Open();
					// The column list and the VALUES list must stay in the same order. The six ?
					// placeholders are Name, Password, email, info, rightString and
					// startingLevelTemplates1, which is the order of the Parameters.Add calls
					// below.
					string request = "INSERT INTO users([Name],[Password],[Groupe],[email],[info],[company_ID],[flag],[startingLevel],[rightString],[startingLevelDesigns],[startingLevelVideos],[startingLevelGroups],[startingLevelDashboard],[startingLevelMessage],[startingLevelTemplates],[startingLevelDatabase],[startingLevelTemplates1],[startingLevelTemplates1b],[Admin],[dashboardNum],[referencedUser],[bookingConfigurationNum],[headLevelDesigns],[headLevelVideos],[headLevelTemplates],[headLevelDatabase],[headLevelTemplates1b],[headLevel]) VALUES (";
					request += "?,"; // Name
					request += "?,"; // Password
					request += "'" + user.Groupe + "',"; // Groupe
					request += "?,"; // email
					request += "?,"; // info
					request += "'" + company_ID + "',"; // company_id
					request += "'" + user.flag + "'," + ""; //+ flag
					request += "'" + user.startingLevel + "'," + ""; //+ startingLevel
					request += "?,"; // rightString

					request += "'" + user.startingLevelDesigns + "'," + ""; // +startingLevelDesigns
					request += "'" + user.startingLevelVideos + "'," + ""; // + startingLevelVideos
					request += "'" + user.startingLevelGroups + "'," + ""; // + startingLevelGroups
					request += "'" + user.startingLevelDashboard + "'," + ""; // + startingLevelDashboard
					request += "'" + user.startingLevelMessage + "'," + ""; // + startingLevelMessage
					request += "'" + user.startingLevelTemplates + "'," + ""; // + startingLevelTemplates
					request += "'" + user.startingLevelDatabase + "'," + ""; // + startingLevelDatabase
					request += "?,"; // + startingLevelTemplates1
					request += "'" + user.startingLevelTemplates1b + "'," + ""; // + startingLevelTemplates1b

					request += "'" + user.Admin + "'," + ""; // Admin

					request += "'" + user.dashboardNum + "'," + ""; // dashboardNum
					request += "'" + user.referencedUser + "'," + ""; // + referencedUser
					request += "'" + user.bookingConfigurationNum + "'," + ""; // + bookingConfigurationNum

					request += "'" + user.headLevelDesigns + "'," + ""; // headLevelDesigns
					request += "'" + user.headLevelVideos + "'," + ""; // + headLevelVideos
					request += "'" + user.headLevelTemplates + "'," + ""; // + headLevelTemplates
					request += "'" + user.headLevelDatabase + "'," + ""; // headLevelDatabase
					request += "'" + user.headLevelTemplates1b + "'," + ""; // + headLevelTemplates1b
					request += "'" + user.headLevel + "'" + ""; // + headLevel
					request += ");";
					TELREVEX.AjouteDebug("TELREVEXUserAdd:" + user.Name);
					// Null Name and Password are replaced on the caller's own user object, so the
					// caller sees empty strings afterwards.
					if (user.Name == null) user.Name = "";
					if (user.Password == null) user.Password = "";
					OleDbCommand command2 = new OleDbCommand(request);
					command2.Parameters.Add("@Name", OleDbType.Char, 50).Value = user.Name;
					command2.Parameters.Add("@Password", OleDbType.Char, 50).Value = user.Password;
					command2.Parameters.Add("@email", OleDbType.Char, 50).Value = user.email ?? "";
					command2.Parameters.Add("@info", OleDbType.Char, 512).Value = user.info ?? "";
					// Same sizing as in TELREVEXUserUpdate: an empty value is bound as Char(50),
					// otherwise the size is (length + 1) * 2.
					if ((user.rightString == null) || (user.rightString == "")) {
						command2.Parameters.Add("@rightString", OleDbType.Char, 50).Value = "";
					} else {
						int n = user.rightString.Length;
						n++;
						command2.Parameters.Add("@rightString", OleDbType.Char, (n * 2)).Value = user.rightString;
					}
					command2.Parameters.Add("@startingLevelTemplates1", OleDbType.Char, 255).Value = user.startingLevelTemplates1 ?? "";

					command2.Connection = myConnection;
					command2.ExecuteNonQuery();
					// The identity query reuses the same command on the same still-open
					// connection, right after the insert, so @@Identity returns the key created by
					// that insert. If anything throws, Compteur keeps its earlier value.
					request = "Select @@Identity";
					command2.CommandText = request;
					user.Compteur = (int)command2.ExecuteScalar();
					command2.Dispose();
				}
			} catch (Exception ex) {
				error = ex.Message;
				TELREVEX.AjouteDebug("TELREVEXUserAdd: error: " + error);
			} finally {
				if (myConnection != null) {
					if (myConnection.State == ConnectionState.Open) myConnection.Close();
					myConnection.Dispose();
				}
			}
			if (TELREVEX.traceDuration) {
				int duration = ((System.Environment.TickCount & Int32.MaxValue) - start);
				TELREVEX.AjouteDebug("TELREVEXUserAdd: duration of SQL: " + duration + "ms");
			}
		}

		/// <summary>
		/// Only typeDB 2 can return a room; every other type returns null. company_ID is not used,
		/// and getRoomSQL is called with id and 1. The result is the first list entry, or null when
		/// the list is null or empty.
		/// </summary>
		public Room findRoom(int company_ID, int id) {
			if (TELREVEX.typeDB == 2) {
				List<Room> roomList = getRoomSQL(id, 1);
				if ((roomList != null) && (roomList.Count > 0)) return roomList[0];
			}
			return null;
		}

		/// <summary>
		/// Returns the first building from getBatimentSQL(id, 1) under typeDB 2. Otherwise, or when
		/// nothing comes back, it returns null.
		/// </summary>
		public Batiment findBatiment(int id) {
			if (TELREVEX.typeDB == 2) {
				List<Batiment> batiList = getBatimentSQL(id, 1);
				if ((batiList != null) && (batiList.Count > 0)) return batiList[0];
			}
			return null;
		}

		/// <summary>
		/// The type-1 route gets only company_ID, and any type other than 1 or 2 returns null
		/// rather than an empty list.
		/// </summary>
		public List<TELREVEXBookingElt> getTELREVEXRoomBookingElts(int company_ID, int id) {
			if (TELREVEX.typeDB == 1) return getTELREVEXRoomBookingEltsCE(company_ID);
			if (TELREVEX.typeDB == 2) return getTELREVEXRoomBookingEltsSQL(company_ID, id);
			return null;
		}


		// Update existing booking element
		public void TELREVEXBookingUpdate(TELREVEXBookingElt user, int company_ID) {
			// For typeDB 1, and for any type other than 2, this does nothing.
			if (TELREVEX.typeDB == 1) { return; }
			if (TELREVEX.typeDB == 2) { TELREVEXBookingUpdateSQL(user, company_ID); }
		}

		/// <summary>
		/// Passes 0 as the second argument to getBatimentSQL, where findBatiment passes 1. Types
		/// other than 1 or 2 return null.
		/// </summary>
		public List<Batiment> getBatiments(int bookingElt) {
			if (TELREVEX.typeDB == 1) return getBatimentCE(bookingElt);
			if (TELREVEX.typeDB == 2) return getBatimentSQL(bookingElt, 0);
			return null;
		}


		/// <summary>
		/// Only typeDB 2 deletes anything; every other type returns without acting.
		/// </summary>
		public void TELREVEXBookingDelete(int bookingElt) {
			if (TELREVEX.typeDB == 1) { return; }
			if (TELREVEX.typeDB == 2) { TELREVEXBookingDeleteSQL(bookingElt); }
		}
	}
}
