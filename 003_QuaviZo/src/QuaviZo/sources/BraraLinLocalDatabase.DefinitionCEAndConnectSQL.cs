/*
 * Maintains the application's local SQL Server Compact database and its SQL Server counterpart:
 * single-column level updates, a versioned schema upgrade, dated file backups with pruning, server
 * and database probes, company login, options-row creation and options loading. Each instance
 * method that opens its own connection builds it from myConnectionString, or
 * myConnectionStringRead when loading options, and closes it in finally. Those methods report
 * failures by logging through TELREVEX.AjouteDebug and storing the message in the shared error
 * field, not by throwing. The CE upgrade method instead works on an open connection supplied by
 * the caller and lets exceptions reach that caller. ConnectSQL and chargeOptionsSQL can run
 * updateDatabaseDefinitionSQL on their connection before querying, and CreateOptionsSQL inserts a
 * row before chargeOptions reads the options back.
 */
using System;
using everyWhereDatabase;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.IO;

namespace QuaviZo.sources
{
	/// <summary>
	/// Summary description for TELREVEXLocalDatabase.
	/// </summary>
	public partial class BraraLinLocalDatabase
	{
		/// <summary>
		/// Sets masterLevel of the ScheduleLevels row whose compteur matches, on a fresh
		/// connection. Both values come from int arguments, so the SQL text is always numeric; an
		/// unknown compteur matches zero rows and nothing is reported. Failures are logged and left
		/// in the error field instead of thrown, so a caller must check error to know the update
		/// did not happen.
		/// </summary>
		public void updateSLLEltCE(int compteur, int level)
		{
			SqlCeConnection myConnection = null;

			try
			{
				myConnection = new SqlCeConnection(myConnectionString);
				if (myConnection != null)
				{
					myConnection.Open();

					// Example: compteur 7 and level 3 give SET ScheduleLevels.[masterLevel]='3'
					// WHERE ((ScheduleLevels.[compteur])=7); the level is written as quoted text
					// and compteur as a bare number.
					string myStringConnect = "UPDATE ScheduleLevels SET ScheduleLevels.[masterLevel]='" + level + "' WHERE ((ScheduleLevels.[compteur])=" + compteur + ");";
					SqlCeCommand myCommand = new SqlCeCommand(myStringConnect, myConnection);
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();
				}
			}
			catch (Exception e)
			{
				if (e.Message != null)
					TELREVEX.AjouteDebug("updateSLLEltCE1 error:" + e.Message);
				error = e.Message;
			}
			finally
			{
				// Close runs only when the state is Open, because Open itself may have thrown;
				// Dispose runs in both cases.
				if (myConnection != null)
				{
					if (myConnection.State == ConnectionState.Open)
						myConnection.Close();
					myConnection.Dispose();
				}
			}
		}
		/// <summary>
		/// Same flow as updateSLLEltCE, applied to MediaItems.masterLevel. If that column is
		/// missing from the database, the failure is only logged and stored in error.
		/// </summary>
		public void updateMILEltCE(int compteur, int level)
		{
			SqlCeConnection myConnection = null;

			try
			{
				myConnection = new SqlCeConnection(myConnectionString);
				if (myConnection != null)
				{
					myConnection.Open();

					string myStringConnect = "UPDATE MediaItems SET MediaItems.[masterLevel]='" + level + "' WHERE ((MediaItems.[compteur])=" + compteur + ");";
					SqlCeCommand myCommand = new SqlCeCommand(myStringConnect, myConnection);
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();
				}
			}
			catch (Exception e)
			{
				if (e.Message != null)
					TELREVEX.AjouteDebug("updateMILEltCE1 error:" + e.Message);
				error = e.Message;
			}
			finally
			{
				if (myConnection != null)
				{
					if (myConnection.State == ConnectionState.Open)
						myConnection.Close();
					myConnection.Dispose();
				}
			}
		}
		/// <summary>
		/// Upgrades the schema on an open connection that the caller owns and closes. Nothing in
		/// this method catches, so a failing step throws to the caller. The stored version comes
		/// from column ordinal 1 of the first databaseVersion row. Example: a stored 107 runs every
		/// step and then writes 108; 108 or higher skips the whole block; an empty table runs every
		/// step and then inserts 108.
		/// </summary>
		public void updateDatabaseDefinitionCE(ref SqlCeConnection myConnection)
		{
			string myStringConnect = "SELECT * FROM databaseVersion;";
			SqlCeCommand myCommand = new SqlCeCommand(myStringConnect);
			myCommand.Connection = myConnection;
			// This is the target version. A new schema step must be appended in the same change
			// that raises this number, because databases already at the old value skip the whole
			// block.
			int databaseVersion = 108;
			int dbv = 0;
			int ok = 0;
			string versionSql = "";
			SqlCeDataReader myReader = myCommand.ExecuteReader();
			if (myReader.Read())
			{
				string db_v = myReader["version"].ToString();
				// A NULL in that column leaves dbv at 0, which is below the target and so triggers
				// the upgrade.
				if (myReader.IsDBNull(1) == false)
					dbv = myReader.GetInt32(1);
				if (dbv < databaseVersion)
				{
					// The version is raised after the schema steps run, so if one of them throws
					// the steps are retried on the next call.
					versionSql = "UPDATE databaseVersion SET databaseVersion.[version]=" + databaseVersion + ";";
					ok = 1;
				}
			}
			else
			{
				// When there is no version row, the upgrade still runs, and the row is inserted
				// afterward instead of updated.
				myStringConnect = "INSERT INTO databaseVersion([version]) VALUES (";
				myStringConnect = myStringConnect + "\'" + databaseVersion + "\');";
				versionSql = myStringConnect;
				ok = 1;
			}
			if (ok == 1)
			{
				// Both options tables get bufMemo1 reset to an empty string on every row, because
				// the UPDATE has no WHERE clause. This happens before any table or column step.
				myStringConnect = "UPDATE mainOptions SET mainOptions.[bufMemo1]=?;";
				SqlCeCommand myCommand0 = new SqlCeCommand(myStringConnect);
				myCommand0.Parameters.Add("@bufMemo1", SqlDbType.NVarChar, 255).Value = "";
				myCommand0.Connection = myConnection;
				myCommand0.ExecuteNonQuery();
				myCommand0.Dispose();

				myStringConnect = "UPDATE usersOptions SET usersOptions.[bufMemo1]=?;";
				SqlCeCommand myCommand1 = new SqlCeCommand(myStringConnect);
				myCommand1.Parameters.Add("@bufMemo1", SqlDbType.NVarChar, 255).Value = "";
				myCommand1.Connection = myConnection;
				myCommand1.ExecuteNonQuery();
				myCommand1.Dispose();

				// Each step passes a table name, a column name and SQL type text to createFieldCE,
				// or a table name and compteur to createTableCE. Every createTableCE call here
				// comes before the createFieldCE calls for that table. The whole list runs on each
				// pass below the target, retries included, so each step can meet tables and
				// columns that earlier passes already produced.
				createFieldCE(ref myConnection, "users", "flag", "INT");

				createTableCE(ref myConnection, "userProfiles", "compteur");
				createFieldCE(ref myConnection, "userProfiles", "profile", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "userProfiles", "profileName", "NVARCHAR(255)");

				createTableCE(ref myConnection, "Serveurs", "compteur");
				createFieldCE(ref myConnection, "Serveurs", "Company", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "Serveurs", "key1", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "Serveurs", "key2", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "Serveurs", "URL", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "Serveurs", "Last Connexion", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "Serveurs", "Problem", "INT");

				createFieldCE(ref myConnection, "Companies", "key1", "INT");

				createFieldCE(ref myConnection, "users", "startingLevelTemplates1", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "users", "Admin", "INT");
				createFieldCE(ref myConnection, "users", "referencedUser", "INT");

				createFieldCE(ref myConnection, "users", "startingLevelDatabase", "INT");
				createFieldCE(ref myConnection, "users", "startingLevelTemplates1b", "INT");

				createTableCE(ref myConnection, "Applications", "compteur");
				createFieldCE(ref myConnection, "Applications", "company_ID", "INT");
				createFieldCE(ref myConnection, "Applications", "name", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "Applications", "Bdds", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "Applications", "Level", "INT");
				createFieldCE(ref myConnection, "Applications", "Param1", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "Applications", "Param2", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "Applications", "Param3", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "Applications", "Param4", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "Applications", "Param5", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "Applications", "dirType", "INT");

				createTableCE(ref myConnection, "ApplicationItems", "compteur");
				createFieldCE(ref myConnection, "ApplicationItems", "dashboard", "INT");
				createFieldCE(ref myConnection, "ApplicationItems", "type1", "INT");
				createFieldCE(ref myConnection, "ApplicationItems", "mid", "INT");
				createFieldCE(ref myConnection, "ApplicationItems", "order1", "INT");
				createFieldCE(ref myConnection, "ApplicationItems", "name", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "ApplicationItems", "Param1", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "ApplicationItems", "Param2", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "ApplicationItems", "Param3", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "ApplicationItems", "Param4", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "ApplicationItems", "Param5", "NVARCHAR(4000)");

				createTableCE(ref myConnection, "MMessages", "compteur");
				createFieldCE(ref myConnection, "MMessages", "company_ID", "INT");
				createFieldCE(ref myConnection, "MMessages", "name", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "MMessages", "Bdds", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "MMessages", "Level", "INT");
				createFieldCE(ref myConnection, "MMessages", "Param1", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "MMessages", "Param2", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "MMessages", "Param3", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "MMessages", "Param4", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "MMessages", "Param5", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "MMessages", "dirType", "INT");

				createTableCE(ref myConnection, "MMessageItems", "compteur");
				createFieldCE(ref myConnection, "MMessageItems", "dashboard", "INT");
				createFieldCE(ref myConnection, "MMessageItems", "type1", "INT");
				createFieldCE(ref myConnection, "MMessageItems", "mid", "INT");
				createFieldCE(ref myConnection, "MMessageItems", "order1", "INT");
				createFieldCE(ref myConnection, "MMessageItems", "name", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "MMessageItems", "Param1", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "MMessageItems", "Param2", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "MMessageItems", "Param3", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "MMessageItems", "Param4", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "MMessageItems", "Param5", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "MMessageItems", "dt", "DATETIME");

				createFieldCE(ref myConnection, "users", "dashboardNum", "INT");

				createTableCE(ref myConnection, "Languages", "compteur");
				createFieldCE(ref myConnection, "Languages", "name", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "Languages", "extension", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "Languages", "Default", "INT");
				createFieldCE(ref myConnection, "Languages", "filename", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "Languages", "order1", "INT");

				createFieldCE(ref myConnection, "users", "startingLevelDashboard", "INT");

				createTableCE(ref myConnection, "scheduledJobs", "compteur");
				createFieldCE(ref myConnection, "scheduledJobs", "company_ID", "INT");
				createFieldCE(ref myConnection, "scheduledJobs", "level", "INT");
				createFieldCE(ref myConnection, "scheduledJobs", "name", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "scheduledJobs", "type", "INT");
				createFieldCE(ref myConnection, "scheduledJobs", "recurType", "INT");
				createFieldCE(ref myConnection, "scheduledJobs", "recurInterval", "INT");
				createFieldCE(ref myConnection, "scheduledJobs", "beginDate", "DATETIME");
				createFieldCE(ref myConnection, "scheduledJobs", "endDate", "DATETIME");
				createFieldCE(ref myConnection, "scheduledJobs", "jobDate", "DATETIME");
				createFieldCE(ref myConnection, "scheduledJobs", "lastExecuted", "DATETIME");
				createFieldCE(ref myConnection, "scheduledJobs", "Param1", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "scheduledJobs", "Param2", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "scheduledJobs", "Param3", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "scheduledJobs", "Param4", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "scheduledJobs", "Param5", "NVARCHAR(4000)");

				createFieldCE(ref myConnection, "MediaItems", "encoded", "INT");

				createFieldCE(ref myConnection, "jobs", "user", "NVARCHAR(255)");

				createFieldCE(ref myConnection, "users", "startingLevelMessage", "INT");
				createFieldCE(ref myConnection, "users", "param1", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "users", "param2", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "users", "param3", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "users", "param4", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "users", "param5", "NVARCHAR(4000)");

				createTableCE(ref myConnection, "Licences", "compteur");
				createFieldCE(ref myConnection, "Licences", "Level", "INT");
				createFieldCE(ref myConnection, "Licences", "name", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "Licences", "Param1", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "Licences", "Param2", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "Licences", "Param3", "NVARCHAR(4000)");

				createFieldCE(ref myConnection, "ScheduleLevels", "ParamSL1", "NVARCHAR(4000)");

				createTableCE(ref myConnection, "bookingElt", "compteur");
				createFieldCE(ref myConnection, "bookingElt", "company_ID", "INT");
				createFieldCE(ref myConnection, "bookingElt", "filename", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "bookingElt", "mode", "INT");
				createFieldCE(ref myConnection, "bookingElt", "mode1", "INT");
				createFieldCE(ref myConnection, "bookingElt", "Description", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "bookingElt", "nbreJours", "INT");
				createFieldCE(ref myConnection, "bookingElt", "nbreJours1", "INT");
				createFieldCE(ref myConnection, "bookingElt", "url", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "bookingElt", "user", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "bookingElt", "password", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "bookingElt", "logoID", "INT");
				createFieldCE(ref myConnection, "bookingElt", "logo", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "bookingElt", "calendarNum", "INT");
				createFieldCE(ref myConnection, "bookingElt", "TELREVEXKeyID", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "bookingElt", "TELREVEXKeyRoomListG", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "bookingElt", "Flags1", "INT");
				createFieldCE(ref myConnection, "bookingElt", "Flags2", "INT");
				createFieldCE(ref myConnection, "bookingElt", "Param1", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "bookingElt", "Param2", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "bookingElt", "Param3", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "bookingElt", "Param4", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "bookingElt", "Param5", "NVARCHAR(4000)");

				createTableCE(ref myConnection, "Site", "compteur");
				createFieldCE(ref myConnection, "Site", "bookingElt", "INT");
				createFieldCE(ref myConnection, "Site", "name", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "Site", "Description", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "Site", "Flags1", "INT");
				createFieldCE(ref myConnection, "Site", "Flags2", "INT");
				createFieldCE(ref myConnection, "Site", "Param1", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "Site", "Param2", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "Site", "Param3", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "Site", "Param4", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "Site", "Param5", "NVARCHAR(4000)");

				createTableCE(ref myConnection, "Room", "compteur");
				createFieldCE(ref myConnection, "Room", "site", "INT");
				createFieldCE(ref myConnection, "Room", "name", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "Room", "Description", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "Room", "calendarName", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "Room", "calendarID", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "Room", "user", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "Room", "password", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "Room", "type", "INT");
				createFieldCE(ref myConnection, "Room", "capacity", "INT");
				createFieldCE(ref myConnection, "Room", "Flags1", "INT");
				createFieldCE(ref myConnection, "Room", "Flags2", "INT");
				createFieldCE(ref myConnection, "Room", "logoID", "INT");
				createFieldCE(ref myConnection, "Room", "logo", "NVARCHAR(255)");
				createFieldCE(ref myConnection, "Room", "mid", "INT");
				createFieldCE(ref myConnection, "Room", "order", "INT");
				createFieldCE(ref myConnection, "Room", "Param1", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "Room", "Param2", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "Room", "Param3", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "Room", "Param4", "NVARCHAR(4000)");
				createFieldCE(ref myConnection, "Room", "Param5", "NVARCHAR(4000)");

				createFieldCE(ref myConnection, "MediaItems", "masterLevel", "INT");

				createFieldCE(ref myConnection, "users", "headLevelDesigns", "INT");
				createFieldCE(ref myConnection, "users", "headLevelVideos", "INT");
				createFieldCE(ref myConnection, "users", "headLevelTemplates", "INT");
				createFieldCE(ref myConnection, "users", "headLevelDatabase", "INT");
				createFieldCE(ref myConnection, "users", "headLevelTemplates1b", "INT");
				createFieldCE(ref myConnection, "users", "headLevel", "INT");

				createFieldCE(ref myConnection, "ScheduleLevels", "masterLevel", "INT");

				createFieldCE(ref myConnection, "users", "bookingConfigurationNum", "INT");

				// versionSql holds either the UPDATE chosen for an existing row or the INSERT
				// chosen for an empty table.
				SqlCeCommand myCommand2 = new SqlCeCommand(versionSql);
				myCommand2.Connection = myConnection;
				myCommand2.ExecuteNonQuery();
				myCommand2.Dispose();
			}
		}

		/// <summary>
		/// Prunes dated backups in databasePath\backups whose names are built from the part of
		/// databaseName before its last dot. When more than one candidate exists, every one except
		/// the last found is deleted; a single match is kept. Errors are only logged. This includes
		/// a name without a dot, where Substring(0, -1) throws, and a null name.
		/// </summary>
		public void cleanBackupDatabaseCE(string databasePath, string databaseName)
		{
			try
			{
				List<string> l0 = new List<string>();
				DateTime now = DateTime.Now;
				int ip = databaseName.LastIndexOf(".");
				string ext = databaseName.Substring(ip + 1);
				string nom = databaseName.Substring(0, ip);
				// The scan starts two days back and steps one more day before each check, so the
				// 28 iterations test the dates from 3 to 30 days ago, newest first. Backups from
				// today, yesterday and the day before are never candidates.
				TimeSpan ts = new TimeSpan(2,0,0,0,0);
				now = now.Subtract(ts);
				for (int day = 0; day < 28; day++)
				{
					ts = new TimeSpan(1, 0, 0, 0, 0);
					now = now.Subtract(ts);
					// Backup names use TELREVEX.extDB rather than the database's own extension and must
					// match the name backupDatabaseCE builds, or the copies are not found.
					string newBufSX = nom + "-" + now.ToString("yyyy-MM-dd") + "." + TELREVEX.extDB;
					string backupFilename = databasePath + "\\backups\\" + newBufSX;
					if (TELREVEX.isFileExist(backupFilename))
						l0.Add(backupFilename);
				}
				// l0 is ordered from newest to oldest, so stopping before the last index keeps the
				// oldest copy found. Example: copies from 3, 10 and 20 days ago leave only the
				// 20-day one.
				if (l0.Count > 1)
				{
					for (int i1 = 0; i1 < l0.Count-1; i1++)
						File.Delete(l0[i1]);

				}
			}
			catch (Exception e)
			{
				TELREVEX.AjouteDebug("backupDatabase error:" + e.Message);
			}
		}
		/// <summary>
		/// Copies the database file to backups\&lt;name&gt;-yyyy-MM-dd.&lt;TELREVEX.extDB&gt; under
		/// databasePath. An existing copy for today is left as it is, so at most one copy is made
		/// per calendar day. cleanBackupDatabase is called first with the same arguments and
		/// outside the try, so an exception from it is not caught here and no copy is made.
		/// </summary>
		public void backupDatabaseCE(string databasePath, string databaseName)
		{
			cleanBackupDatabase(databasePath, databaseName);
			try
			{
				DateTime now = DateTime.Now;
				int ip = databaseName.LastIndexOf(".");
				string ext = databaseName.Substring(ip + 1);
				string nom = databaseName.Substring(0, ip);
				// The date comes from local time; e.g. databaseName "main.sdf" gives "main-" plus
				// the date plus "." plus TELREVEX.extDB, whatever the original extension was.
				string newBufSX = nom +"-"+ now.ToString("yyyy-MM-dd") + "." + TELREVEX.extDB;
				string backupFilename = databasePath +"\\backups\\"+ newBufSX;
				string originalDatabaseFilename = databasePath  + "\\" + databaseName;
				if(TELREVEX.isFileExist(backupFilename) == false)
				{
					// This is called with the full backup file path before the copy, because
					// File.Copy throws if the backups folder does not exist.
					TELREVEX.creeTousDirectory(backupFilename);
					File.Copy(originalDatabaseFilename, backupFilename, true);
				}
			}
			catch (Exception e)
			{
				TELREVEX.AjouteDebug("backupDatabase error:" + e.Message);
			}
		}
		/// <summary>
		/// Asks a SQL Server instance whether a database of that name exists. db_id returns NULL
		/// for an unknown name, and that NULL arrives as DBNull.Value and gives false. A null name
		/// is sent as an empty string. Any exception also gives false and leaves error holding the
		/// markers appended so far: P1 alone means the connection could not be built, P1 to P3
		/// means Open failed, and P4 present means the query failed.
		/// </summary>
		public static bool CheckDatabaseExists(string connectionString, string databaseName, ref string error)
		{
			try
			{
				error = "P1\r\n";
				using (SqlConnection connection = new SqlConnection(connectionString))
				{
					error += "P2\r\n";
					using (SqlCommand command = new SqlCommand("SELECT db_id(@databaseName)", connection))
					{
						command.Parameters.Add("@databaseName", SqlDbType.NVarChar, 128).Value = (object)databaseName ?? "";
						error += "P3\r\n";
						connection.Open();
						error += "P4\r\n";
						return (command.ExecuteScalar() != DBNull.Value);
					}
				}
			}
			catch
			{
			}
			return (false);
		}
		/// <summary>
		/// This static probe opens and disposes a connection, and it does not touch the shared
		/// error field.
		/// </summary>
		public static bool CheckServerExists(string connectionString)
		{
			bool bl0 = false;
			try
			{
				// This is true only when a connection with the given string can be opened; any
				// exception gives false.
				using (SqlConnection connection = new SqlConnection(connectionString))
				{
					connection.Open();
					bl0 = true;
				}
			}
			catch (Exception)
			{
			}
			return (bl0);
		}
		/// <summary>
		/// Performs no check: it returns the same fixed message for either value of mode.
		/// </summary>
		public string repairDatabaseSQL(bool mode)
		{
			return ("repairDatabaseSQL: Database is OK");
		}
		/// <summary>
		/// Connect to SQL database
		/// </summary>
		public string ConnectSQL(string myPassword, string myCompany, ref int BDDID,string user,ref string codeServer,ref int prot,bool force)
		{
			// The outputs are reset first. A failure before the company row is read therefore
			// returns "0" with prot 0, BDDID 0 and the message in error. A failure during the
			// journal insert returns the company ID found, with BDDID still 0 and error set.
			error = null;
			prot = 0;
			string companyID = "0";
			BDDID = 0;
			SqlConnection myConnection = null;
			// Masking the sign bit keeps the tick count non-negative, and the same mask at the end
			// makes the difference the elapsed milliseconds.
			int tickTrace = Environment.TickCount & Int32.MaxValue;
			try
			{
				myConnection = new SqlConnection(myConnectionString);
				if (myConnection != null)
				{
					myConnection.Open();

					// The server schema upgrade runs on this connection before the login query,
					// with force passed through. An exception from it skips the login and ends in
					// the catch below.
					updateDatabaseDefinitionSQL(ref myConnection, force);

					string myStringConnect = "SELECT * FROM Companies WHERE ((Name=@company) AND (password=@password));";
					SqlCommand myCommand = new SqlCommand(myStringConnect);
					myCommand.Parameters.Add("@company", SqlDbType.NVarChar, 255).Value = (object)myCompany ?? "";
					myCommand.Parameters.Add("@password", SqlDbType.NVarChar, 255).Value = (object)myPassword ?? "";
					myCommand.Connection = myConnection;
					SqlDataReader myReader = myCommand.ExecuteReader();
					// Only the first matching company is used. key1 is parsed into prot; if that
					// parse throws, prot stays 0 and the login continues. companyID is then
					// replaced by the companyID column and codeServer by the key column. When no
					// company matches, codeServer keeps its incoming value.
					if (myReader.Read())
					{
						companyID = myReader["key1"].ToString();
						try
						{
							prot = myIntParse(companyID);
						}
						catch { }
						companyID = myReader["companyID"].ToString();
						codeServer = myReader["key"].ToString();
						if (codeServer == null)
							codeServer = "";
					}
					myReader.Close();
					myReader.Dispose();

					// insert into connexion data base
					if (companyID != "0")
					{
						// A Journal row records the user, stored as an empty string when null, and
						// the current local time. SELECT @@Identity then runs on the same
						// still-open connection and returns the last identity value generated
						// there, which becomes BDDID. No journal row is written when the companyID
						// column itself reads "0".
						myStringConnect = "INSERT INTO Journal([user],[connexionDate]) VALUES (" + "@user," + "@maDate);";
						myCommand = new SqlCommand(myStringConnect);
						if (user == null)
							myCommand.Parameters.Add("@user", SqlDbType.NVarChar, 255).Value = "";
						else
							myCommand.Parameters.Add("@user", SqlDbType.NVarChar, 255).Value = user;
						myCommand.Parameters.Add("@maDate", SqlDbType.DateTime).Value = DateTime.Now;
						myCommand.Connection = myConnection;
						myCommand.ExecuteNonQuery();
						String strSQL = "Select @@Identity";
						myCommand.CommandText = strSQL;
						BDDID = Convert.ToInt32(myCommand.ExecuteScalar());
						myCommand.Dispose();
					}
				}
			}
			catch (Exception e)
			{
				if (e.Message != null)
					TELREVEX.AjouteDebug("Connect SQL error:" + e.Message);
				error = e.Message;
			}
			finally
			{
				if (myConnection != null)
				{
					if (myConnection.State == ConnectionState.Open)
						myConnection.Close();
					myConnection.Dispose();
				}
			}
			// The duration is logged only when TELREVEX.traceDuration is set, and it covers the
			// whole call, including the schema upgrade.
			if (TELREVEX.traceDuration)
			{
				int delta = (Environment.TickCount & Int32.MaxValue) - tickTrace;
				TELREVEX.AjouteDebug("Connect: duration of SQL: " + delta.ToString() + "ms");
			}
			return (companyID);
		}
		/// <summary>
		/// Inserts the mainOptions row for company_ID, then saves options into it through
		/// sauveOptions and returns a fresh chargeOptions load for the same company, not the object
		/// that was saved. If the insert fails, the failure is only logged and stored in error; the
		/// save and the load still run.
		/// </summary>
		public TELREVEXOptionsEVW CreateOptionsSQL(int company_ID, int masterCompany_ID)
		{
			SqlConnection myConnection = null;
			int tickTrace = Environment.TickCount & Int32.MaxValue;
			TELREVEXOptionsEVW options = null;
			try
			{
				myConnection = new SqlConnection(myConnectionString);
				if (myConnection != null)
				{
					myConnection.Open();
					string myStringConnect = "INSERT INTO mainOptions([company_ID]) VALUES (";
					// Only company_ID is set, written as quoted text; every other column keeps its
					// table default until sauveOptions runs.
					myStringConnect = myStringConnect + "\'" + company_ID + "\');";
					SqlCommand myCommand = new SqlCommand(myStringConnect);
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();
				}
			}
			catch (Exception e)
			{
				error = e.Message;
				TELREVEX.AjouteDebug("CreateOptionsCE error=" + error.ToString());
			}
			finally
			{
				if (myConnection != null)
				{
					if (myConnection.State == ConnectionState.Open)
						myConnection.Close();
					myConnection.Dispose();
				}
			}
			if (TELREVEX.traceDuration)
			{
				int delta = (Environment.TickCount & Int32.MaxValue) - tickTrace;
				TELREVEX.AjouteDebug("CreateOptions: duration of SQL: " + delta.ToString() + "ms");
			}

			// Example: company 12 with master 3 gets company 3's options saved under 12, while
			// master 0 gives company 12 a default TELREVEXOptionsEVW.
			if (masterCompany_ID != 0)
			{
				options = chargeOptions(masterCompany_ID, false);
				sauveOptions(options, company_ID);
			}
			else
			{
				options = new TELREVEXOptionsEVW();
				sauveOptions(options, company_ID);
			}
			options = chargeOptions(company_ID, false);
			return (options);
		}

		/// <summary>
		/// Recupere les valeurs des options
		/// </summary>
		public TELREVEXOptionsEVW chargeOptionsSQL(int company_ID, bool special)
		{
			// Returns null when no mainOptions row matches company_ID, or when the query fails
			// before a row is read. A failure after the object is created returns it partly
			// filled, with error set and ok left as it was.
			TELREVEXOptionsEVW options = null;
            error = null;
			SqlConnection myConnection = null;
			int tickTrace = Environment.TickCount & Int32.MaxValue;
            try
			{
				// Uses myConnectionStringRead. When special is set, the schema upgrade runs with
				// force on this connection before the SELECT.
				myConnection = new SqlConnection(myConnectionStringRead);
				if (myConnection != null)
				{
					myConnection.Open();
					if (special) updateDatabaseDefinitionSQL(ref myConnection, true);
					string myStringConnect = "SELECT * FROM mainOptions WHERE ((mainOptions.company_ID)=" + company_ID + ");";
					SqlCommand myCommand = new SqlCommand(myStringConnect);
					myCommand.Connection = myConnection;
					// With CloseConnection, closing the reader also closes the connection, so on
					// success the finally block finds the connection closed and only disposes it.
					SqlDataReader myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
					if (myReader.Read())
					{
						options = new TELREVEXOptionsEVW();
						// A NULL column is read as DBNull.Value rather than null, so it yields an
						// empty string here.
						if (myReader["braralinLocalDir"] != null)
							options.braralinLocalDir = myReader["braralinLocalDir"].ToString();
						else
							options.braralinLocalDir = null;
						int i0 = 0;
						// Columns are numbered from 1 while the arrays start at 0: i0 = 0 reads
						// bufSX1 and bufVX1, and i0 = 9 reads bufSX10 and bufVX10. A column
						// missing from the table makes the indexer throw, which ends the load in
						// the outer catch.
						for (i0 = 0; i0 < options.optionsNumber; i0++)
						{
							string s0 = "bufSX" + (i0 + 1);
							if (myReader[s0] != null)
								options.bufSX[i0] = myReader[s0].ToString();
							else
								options.bufSX[i0] = null;
							s0 = "bufVX" + (i0 + 1);
							if (myReader[s0] != null)
							{
								string stVX = myReader[s0].ToString();
								options.bufVX[i0] = myIntParse(stVX);
							}
							else
								options.bufVX[i0] = 0;
						}
						
						// Slot 11, the bufSX12 column, defaults to slot 10 plus "/videos" when it
						// is empty; e.g. a bufSX11 value of "D:/media" gives "D:/media/videos".
						// The default applies only to the returned object and is not written back.
						if ((options.bufSX[11] == null) || (options.bufSX[11] == ""))
						{
							if ((options.bufSX[10] != null) && (options.bufSX[10] != ""))
								options.bufSX[11] = options.bufSX[10] + "/videos";
						}
						// The memo columns are read inside their own try, so a missing or
						// unreadable memo column is skipped and the rest of the load still counts
						// as found.
						try
						{
							string s0 = "bufMemo1";
							if (myReader[s0] != null)
								options.bufMemo1 = myReader[s0].ToString();
							else
								options.bufMemo1 = null;
							s0 = "bufMemo2";
							if (myReader[s0] != null)
								options.bufMemo2 = myReader[s0].ToString();
							else
								options.bufMemo2 = null;
						}
						catch { };
						// The shared ok field is set to 1 only when a row is read, and this method
						// never resets it when no row is found.
						this.ok = 1;
					}
					myReader.Close();
					myReader.Dispose();
				}
            }
			catch (Exception e)
			{
				error = e.Message;
				TELREVEX.AjouteDebug("chargeOptionsCE error=" + error.ToString());
			}
			finally
			{
				if (myConnection != null)
				{
					if (myConnection.State == ConnectionState.Open)
						myConnection.Close();
					myConnection.Dispose();
				}
			}
			if (TELREVEX.traceDuration)
			{
				int delta = (Environment.TickCount & Int32.MaxValue) - tickTrace;
				TELREVEX.AjouteDebug("chargeOptions: duration of SQL: " + delta.ToString() + "ms");
			}
			return (options);
		}
	}
}
