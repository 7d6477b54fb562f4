/*
 * Keeps an SQL Server database's tables and columns in line with the schema version this code
 * expects, and keeps dated file copies of a database in a backups subfolder.
 * updateDatabaseDefinitionSQL compares the version row in databaseVersion with a constant. When an
 * update is due, it replays a fixed list of createTableSQL and createFieldSQL calls on the
 * caller's open connection, then stores the new version. backupDatabaseSQL first calls
 * cleanBackupDatabase, then copies the database file at most once per local day under a name built
 * from its base name and the date. cleanBackupDatabaseSQL scans a window of past dates for such
 * copies and deletes all but one of those it finds. Errors inside each method's try block are
 * logged through TELREVEX.AjouteDebug rather than thrown, and only the schema method also records
 * them in error.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.IO;
using System.Xml.Serialization;
using System.Security.Cryptography;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        /// <summary>
        /// Reads the stored schema version. If it is below newVersion, or force is set, it replays
        /// the whole list of table and column additions below and then writes newVersion. Each
        /// create call must therefore leave an existing table or column as it is. Errors are not
        /// thrown: they are logged and their message is put in error, so callers must check error.
        /// </summary>
        public void updateDatabaseDefinitionSQL(ref SqlConnection myConnection, bool force)
        {
            // The connection must already be open, because ExecuteReader throws on a closed one.
            // Like any failure here, that exception lands in the catch below, so nothing changes
            // and only error and the debug log show it.
            try
            {
                //update databaseVersion
                String mysqlstring = "SELECT * FROM databaseVersion;";
                // Only the first row of databaseVersion is read and any further rows are ignored
                // here, though the UPDATE built below rewrites all of them.
                SqlCommand cmd = new SqlCommand(mysqlstring);
                cmd.Connection = myConnection;
                // Raising this constant makes every database with a lower stored version replay
                // the step list once. If a step is added without raising it, existing databases
                // skip that step unless force is passed.
                int newVersion = 141;  //version du databaseSchedule
                int oldVersion = 0;

                int update = 0;
                String versionSql = "";
                // Each branch below closes the reader straight after Read. While a reader stays
                // open, the same connection cannot run the later commands unless multiple active
                // result sets are enabled.
                SqlDataReader sqlReader2 = cmd.ExecuteReader();
                if (sqlReader2.Read())
                {
                    String xx = sqlReader2["version"].ToString();
                    // The version comes from column ordinal 1 as an Int32, so that column must
                    // hold an int. A NULL leaves oldVersion at 0, which counts as out of date and
                    // runs the full list.
                    if (!sqlReader2.IsDBNull(1)) oldVersion = sqlReader2.GetInt32(1);
                    sqlReader2.Close();
                    sqlReader2.Dispose();
                    // The single | evaluates both sides but gives the same result as ||. With 140
                    // stored against 141 the list runs. With 141 stored and force false nothing
                    // runs, and the method ends with the reader already closed.
                    if ((oldVersion < newVersion)|(force))
                    {
                        // This statement is built now but executed only at the end. It has no
                        // WHERE clause, so every row of databaseVersion gets the new value.
                        mysqlstring = "UPDATE databaseVersion SET databaseVersion.[version]=" + newVersion + ";";
                        versionSql = mysqlstring;
                        update = 1;
                    }
                }
                else
                {
                    // No row yet: the whole list below runs with oldVersion still 0, and the
                    // version is inserted after it.
                    sqlReader2.Close();
                    sqlReader2.Dispose();
                    mysqlstring = "INSERT INTO databaseVersion([version]) VALUES (";
                    // With the current constant this produces INSERT INTO
                    // databaseVersion([version]) VALUES ('141');, with the number written as a
                    // quoted literal.
                    mysqlstring = mysqlstring + "'" + newVersion + "');";
                    versionSql = mysqlstring;
                    update = 1;
                }
                // The version is stored only after every step below succeeds, so a failed run
                // replays these steps next time.
                if (update==1)
                {
                    // The log line is written before any change, so the debug log shows which
                    // versions were compared even when a later step fails.
                    TELREVEX.AjouteDebug("updateDatabaseDefinitionSQL QuaviZoVersion="+newVersion+" databaseVersion = "+oldVersion);

                    // This blanks bufMemo1 on every row of mainOptions, and the next command does
                    // the same for usersOptions; neither has a WHERE clause. It happens on every
                    // run that reaches this block, forced runs included, and before any column is
                    // added.
                    mysqlstring = "UPDATE mainOptions SET mainOptions.[bufMemo1]=@bufMemo1;";
                    SqlCommand cmd3;
                    cmd3 = new SqlCommand(mysqlstring);
                    // The value is passed as an NVarChar parameter of size 255 rather than spliced
                    // into the SQL text.
                    cmd3.Parameters.Add("@bufMemo1", SqlDbType.NVarChar, 255).Value = "";
                    cmd3.Connection = myConnection;
                    cmd3.ExecuteNonQuery();
                    cmd3.Dispose();

                    mysqlstring = "UPDATE usersOptions SET usersOptions.[bufMemo1]=@bufMemo1;";
                    SqlCommand cmd4;
                    cmd4 = new SqlCommand(mysqlstring);
                    cmd4.Parameters.Add("@bufMemo1", SqlDbType.NVarChar, 255).Value = "";
                    cmd4.Connection = myConnection;
                    cmd4.ExecuteNonQuery();
                    cmd4.Dispose();

                    // The steps run in this order, and any exception skips the rest and the
                    // version write. Each createTableSQL call comes before the createFieldSQL
                    // calls for the same table, so a table new on this run exists when its columns
                    // are requested. Types are passed as SQL type text such as INT or
                    // NVARCHAR(255).
                    createFieldSQL(ref myConnection, "users", "flag", "INT");
                    // Every createTableSQL call in this list passes compteur as its second
                    // argument.
                    createTableSQL(ref myConnection, "userProfiles", "compteur");
                    createFieldSQL(ref myConnection, "userProfiles", "profile", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "userProfiles", "profileName", "NVARCHAR(255)");

                    createTableSQL(ref myConnection, "Serveurs", "compteur");
                    createFieldSQL(ref myConnection, "Serveurs", "Company", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "Serveurs", "key1", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "Serveurs", "key2", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "Serveurs", "URL", "NVARCHAR(255)");
                    // This column name contains a space and is passed to createFieldSQL exactly as
                    // written.
                    createFieldSQL(ref myConnection, "Serveurs", "Last Connexion", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "Serveurs", "Problem", "INT");

                    // Companies gets a column here but has no createTableSQL call in this list.
                    // The same holds for users, MediaItems, jobs and ScheduleLevels, so those
                    // steps rely on the table already being in the database.
                    createFieldSQL(ref myConnection, "Companies", "key1", "INT");

                    createFieldSQL(ref myConnection, "users", "startingLevelTemplates1", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "users", "Admin", "INT");
                    createFieldSQL(ref myConnection, "users", "referencedUser", "INT");
                    createFieldSQL(ref myConnection, "users", "startingLevelDatabase", "INT");
                    createFieldSQL(ref myConnection, "users", "startingLevelTemplates1b", "INT");

                    createTableSQL(ref myConnection, "Applications", "compteur");
                    createFieldSQL(ref myConnection, "Applications", "company_ID", "INT");
                    createFieldSQL(ref myConnection, "Applications", "name", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "Applications", "Bdds", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "Applications", "Level", "INT");
                    createFieldSQL(ref myConnection, "Applications", "Param1", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "Applications", "Param2", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "Applications", "Param3", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "Applications", "Param4", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "Applications", "Param5", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "Applications", "dirType", "INT");

                    createTableSQL(ref myConnection, "ApplicationItems", "compteur");
                    createFieldSQL(ref myConnection, "ApplicationItems", "dashboard", "INT");
                    createFieldSQL(ref myConnection, "ApplicationItems", "type1", "INT");
                    createFieldSQL(ref myConnection, "ApplicationItems", "mid", "INT");
                    createFieldSQL(ref myConnection, "ApplicationItems", "order1", "INT");
                    createFieldSQL(ref myConnection, "ApplicationItems", "name", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "ApplicationItems", "Param1", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "ApplicationItems", "Param2", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "ApplicationItems", "Param3", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "ApplicationItems", "Param4", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "ApplicationItems", "Param5", "NVARCHAR(4000)");

                    createTableSQL(ref myConnection, "MMessages", "compteur");
                    createFieldSQL(ref myConnection, "MMessages", "company_ID", "INT");
                    createFieldSQL(ref myConnection, "MMessages", "name", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "MMessages", "Bdds", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "MMessages", "Level", "INT");
                    createFieldSQL(ref myConnection, "MMessages", "Param1", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "MMessages", "Param2", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "MMessages", "Param3", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "MMessages", "Param4", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "MMessages", "Param5", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "MMessages", "dirType", "INT");

                    createTableSQL(ref myConnection, "MMessageItems", "compteur");
                    createFieldSQL(ref myConnection, "MMessageItems", "dashboard", "INT");
                    createFieldSQL(ref myConnection, "MMessageItems", "type1", "INT");
                    createFieldSQL(ref myConnection, "MMessageItems", "mid", "INT");
                    createFieldSQL(ref myConnection, "MMessageItems", "order1", "INT");
                    createFieldSQL(ref myConnection, "MMessageItems", "name", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "MMessageItems", "Param1", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "MMessageItems", "Param2", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "MMessageItems", "Param3", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "MMessageItems", "Param4", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "MMessageItems", "Param5", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "MMessageItems", "dt", "DATETIME");

                    // A column for an existing table only needs a createFieldSQL call somewhere
                    // after that table's createTableSQL, because the whole list replays on each
                    // update. That is why users columns appear at several places.
                    createFieldSQL(ref myConnection, "users", "dashboardNum", "INT");

                    createTableSQL(ref myConnection, "Languages", "compteur");
                    createFieldSQL(ref myConnection, "Languages", "name", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "Languages", "extension", "NVARCHAR(255)");
                    // Default here, like user and order further down, is a T-SQL reserved word and
                    // is handed to createFieldSQL as the plain name.
                    createFieldSQL(ref myConnection, "Languages", "Default", "INT");
                    createFieldSQL(ref myConnection, "Languages", "filename", "NVARCHAR(255)");
 
                    createFieldSQL(ref myConnection, "Languages", "order1", "INT");

                    createFieldSQL(ref myConnection, "users", "startingLevelDashboard", "INT");

                    createTableSQL(ref myConnection, "scheduledJobs", "compteur");
   
                    createFieldSQL(ref myConnection, "scheduledJobs", "company_ID", "INT");
                    createFieldSQL(ref myConnection, "scheduledJobs", "level", "INT");
                    createFieldSQL(ref myConnection, "scheduledJobs", "name", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "scheduledJobs", "type", "INT");
                    createFieldSQL(ref myConnection, "scheduledJobs", "recurType", "INT");
                    createFieldSQL(ref myConnection, "scheduledJobs", "recurInterval", "INT");
                    createFieldSQL(ref myConnection, "scheduledJobs", "beginDate", "DATETIME");
                    createFieldSQL(ref myConnection, "scheduledJobs", "endDate", "DATETIME");
                    createFieldSQL(ref myConnection, "scheduledJobs", "jobDate", "DATETIME");
                    createFieldSQL(ref myConnection, "scheduledJobs", "lastExecuted", "DATETIME");
                    createFieldSQL(ref myConnection, "scheduledJobs", "Param1", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "scheduledJobs", "Param2", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "scheduledJobs", "Param3", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "scheduledJobs", "Param4", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "scheduledJobs", "Param5", "NVARCHAR(4000)");

                    createFieldSQL(ref myConnection, "MediaItems", "encoded", "INT");

                    createFieldSQL(ref myConnection, "jobs", "user", "NVARCHAR(255)");
                    
                    createFieldSQL(ref myConnection, "users", "startingLevelMessage", "INT");

                    createFieldSQL(ref myConnection, "users", "param1", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "users", "param2", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "users", "param3", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "users", "param4", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "users", "param5", "NVARCHAR(4000)");

                    createTableSQL(ref myConnection, "Licences", "compteur");
                    createFieldSQL(ref myConnection, "Licences", "Level", "INT");
                    createFieldSQL(ref myConnection, "Licences", "name", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "Licences", "Param1", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "Licences", "Param2", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "Licences", "Param3", "NVARCHAR(4000)");

                    // ScheduleLevels gets ParamSL1 here and masterLevel further down, both without
                    // a createTableSQL call for it in this list.
                    createFieldSQL(ref myConnection, "ScheduleLevels", "ParamSL1", "NVARCHAR(4000)");

                    createTableSQL(ref myConnection, "bookingElt", "compteur");
                    createFieldSQL(ref myConnection, "bookingElt", "company_ID", "INT");
                    createFieldSQL(ref myConnection, "bookingElt", "filename", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "bookingElt", "mode", "INT");
                    createFieldSQL(ref myConnection, "bookingElt", "mode1", "INT");
                    createFieldSQL(ref myConnection, "bookingElt", "Description", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "bookingElt", "nbreJours", "INT");
                    createFieldSQL(ref myConnection, "bookingElt", "nbreJours1", "INT");
                    createFieldSQL(ref myConnection, "bookingElt", "url", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "bookingElt", "user", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "bookingElt", "password", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "bookingElt", "logoID", "INT");
                    createFieldSQL(ref myConnection, "bookingElt", "logo", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "bookingElt", "calendarNum", "INT");
                    createFieldSQL(ref myConnection, "bookingElt", "TELREVEXKeyID", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "bookingElt", "TELREVEXKeyRoomListG", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "bookingElt", "Flags1", "INT");
                    createFieldSQL(ref myConnection, "bookingElt", "Flags2", "INT");
                    createFieldSQL(ref myConnection, "bookingElt", "Param1", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "bookingElt", "Param2", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "bookingElt", "Param3", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "bookingElt", "Param4", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "bookingElt", "Param5", "NVARCHAR(4000)");


                    // Site has a column named bookingElt, the same as the table created just
                    // above, and declares it INT.
                    createTableSQL(ref myConnection, "Site", "compteur");
                    createFieldSQL(ref myConnection, "Site", "bookingElt", "INT");
                    createFieldSQL(ref myConnection, "Site", "name", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "Site", "Description", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "Site", "Flags1", "INT");
                    createFieldSQL(ref myConnection, "Site", "Flags2", "INT");
                    createFieldSQL(ref myConnection, "Site", "Param1", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "Site", "Param2", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "Site", "Param3", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "Site", "Param4", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "Site", "Param5", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "Site", "capteurLastModified", "DATETIME");

                    // Room holds a site INT column, and capteurs and roomStats below each hold a
                    // roomID INT column.
                    createTableSQL(ref myConnection, "Room", "compteur");
                    createFieldSQL(ref myConnection, "Room", "site", "INT");
                    createFieldSQL(ref myConnection, "Room", "name", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "Room", "Description", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "Room", "calendarName", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "Room", "calendarID", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "Room", "user", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "Room", "password", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "Room", "type", "INT");
                    createFieldSQL(ref myConnection, "Room", "capacity", "INT");
                    createFieldSQL(ref myConnection, "Room", "Flags1", "INT");
                    createFieldSQL(ref myConnection, "Room", "Flags2", "INT");
                    createFieldSQL(ref myConnection, "Room", "logoID", "INT");
                    createFieldSQL(ref myConnection, "Room", "logo", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "Room", "mid", "INT");
                    createFieldSQL(ref myConnection, "Room", "order", "INT");
                    createFieldSQL(ref myConnection, "Room", "Param1", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "Room", "Param2", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "Room", "Param3", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "Room", "Param4", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "Room", "Param5", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "Room", "lastStat", "DATETIME");
                    createFieldSQL(ref myConnection, "Room", "lastError", "DATETIME");
                    createFieldSQL(ref myConnection, "Room", "signageName", "NVARCHAR(255)");

                    // These steps add columns to tables that already appear earlier in the list or
                    // not at all, so they can sit after the new tables without any ordering issue.
                    createFieldSQL(ref myConnection, "MediaItems", "masterLevel", "INT");
                    createFieldSQL(ref myConnection, "users", "headLevelDesigns", "INT");
                    createFieldSQL(ref myConnection, "users", "headLevelVideos", "INT");
                    createFieldSQL(ref myConnection, "users", "headLevelTemplates", "INT");
                    createFieldSQL(ref myConnection, "users", "headLevelDatabase", "INT");
                    createFieldSQL(ref myConnection, "users", "headLevelTemplates1b", "INT");
                    createFieldSQL(ref myConnection, "users", "headLevel", "INT");
                    createFieldSQL(ref myConnection, "ScheduleLevels", "masterLevel", "INT");
                    createFieldSQL(ref myConnection, "users", "bookingConfigurationNum", "INT");

                    createTableSQL(ref myConnection, "roomStats", "compteur");
                    createFieldSQL(ref myConnection, "roomStats", "roomID", "INT");
                    createFieldSQL(ref myConnection, "roomStats", "startDate", "DATETIME");
                    createFieldSQL(ref myConnection, "roomStats", "endDate", "DATETIME");
                    createFieldSQL(ref myConnection, "roomStats", "hdeb", "INT");
                    createFieldSQL(ref myConnection, "roomStats", "hfin", "INT");
                    createFieldSQL(ref myConnection, "roomStats", "jour", "INT");

                    createTableSQL(ref myConnection, "capteurs", "compteur");
                    createFieldSQL(ref myConnection, "capteurs", "IEEE", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "capteurs", "name", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "capteurs", "batID", "INT");
                    createFieldSQL(ref myConnection, "capteurs", "roomID", "INT");
                    createFieldSQL(ref myConnection, "capteurs", "bat", "INT");
                    createFieldSQL(ref myConnection, "capteurs", "batDate", "DATETIME");
                    createFieldSQL(ref myConnection, "capteurs", "occupancy", "INT");
                    createFieldSQL(ref myConnection, "capteurs", "occupancyDate", "DATETIME");
                    createFieldSQL(ref myConnection, "capteurs", "lastMessage", "DATETIME");
                    createFieldSQL(ref myConnection, "capteurs", "Param1", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "capteurs", "Param2", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "capteurs", "Param3", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "capteurs", "Param4", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "capteurs", "Param5", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "capteurs", "flags", "INT");
                    createFieldSQL(ref myConnection, "capteurs", "ctype", "INT");

                    createTableSQL(ref myConnection, "Floors", "compteur");
                    createFieldSQL(ref myConnection, "Floors", "idBat", "INT");
                    createFieldSQL(ref myConnection, "Floors", "name", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "Floors", "description", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "Floors", "order", "INT");
                    createFieldSQL(ref myConnection, "Floors", "planID", "INT");
                    // planName and the other plan columns use NVARCHAR(512), wider than the 255
                    // used for most name columns in this list.
                    createFieldSQL(ref myConnection, "Floors", "planName", "NVARCHAR(512)");
                    createFieldSQL(ref myConnection, "Floors", "Param1", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "Floors", "Param2", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "Floors", "Param3", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "Floors", "Param4", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "Floors", "Param5", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "Floors", "planName2", "NVARCHAR(512)");
                    createFieldSQL(ref myConnection, "Floors", "planID2", "INT");
                    createFieldSQL(ref myConnection, "Floors", "planMask", "NVARCHAR(512)");
                    createFieldSQL(ref myConnection, "Floors", "planID3", "INT");

                    // The four CCFUniteNotables tables get the same six columns, and only the
                    // third and fourth also get myorder.
                    createTableSQL(ref myConnection, "CCFUniteNotables", "compteur");
                    createFieldSQL(ref myConnection, "CCFUniteNotables", "Name", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "CCFUniteNotables", "dt", "DATETIME");
                    createFieldSQL(ref myConnection, "CCFUniteNotables", "unite", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "CCFUniteNotables", "Objet", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "CCFUniteNotables", "Color", "INT");
                    createFieldSQL(ref myConnection, "CCFUniteNotables", "styleText", "INT");

                    createTableSQL(ref myConnection, "CCFUniteNotables2", "compteur");
                    createFieldSQL(ref myConnection, "CCFUniteNotables2", "Name", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "CCFUniteNotables2", "dt", "DATETIME");
                    createFieldSQL(ref myConnection, "CCFUniteNotables2", "unite", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "CCFUniteNotables2", "Objet", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "CCFUniteNotables2", "Color", "INT");
                    createFieldSQL(ref myConnection, "CCFUniteNotables2", "styleText", "INT");

                    createTableSQL(ref myConnection, "CCFUniteNotables3", "compteur");
                    createFieldSQL(ref myConnection, "CCFUniteNotables3", "Name", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "CCFUniteNotables3", "dt", "DATETIME");
                    createFieldSQL(ref myConnection, "CCFUniteNotables3", "unite", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "CCFUniteNotables3", "Objet", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "CCFUniteNotables3", "Color", "INT");
                    createFieldSQL(ref myConnection, "CCFUniteNotables3", "styleText", "INT");
                    createFieldSQL(ref myConnection, "CCFUniteNotables3", "myorder", "INT");

                    createTableSQL(ref myConnection, "CCFUniteNotables4", "compteur");
                    createFieldSQL(ref myConnection, "CCFUniteNotables4", "Name", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "CCFUniteNotables4", "dt", "DATETIME");
                    createFieldSQL(ref myConnection, "CCFUniteNotables4", "unite", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "CCFUniteNotables4", "Objet", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "CCFUniteNotables4", "Color", "INT");
                    createFieldSQL(ref myConnection, "CCFUniteNotables4", "styleText", "INT");
                    createFieldSQL(ref myConnection, "CCFUniteNotables4", "myorder", "INT");

                    // CCF gets only dt in this list, beyond what createTableSQL itself creates.
                    createTableSQL(ref myConnection, "CCF", "compteur");
                    createFieldSQL(ref myConnection, "CCF", "dt", "DATETIME");

                    createTableSQL(ref myConnection, "TORRIDORSites", "compteur");
                    createFieldSQL(ref myConnection, "TORRIDORSites", "Name", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "TORRIDORSites", "Centre", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "TORRIDORSites", "Designation", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "TORRIDORSites", "Centre1", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "TORRIDORSites", "fermetures", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "TORRIDORSites", "jour", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "TORRIDORSites", "specialite", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "TORRIDORSites", "horaire", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "TORRIDORSites", "telephone", "NVARCHAR(255)");

                    createTableSQL(ref myConnection, "TORRIDORSiteUsers", "compteur");
                    createFieldSQL(ref myConnection, "TORRIDORSiteUsers", "idSite", "INT");
                    createFieldSQL(ref myConnection, "TORRIDORSiteUsers", "idUser", "INT");

                    createTableSQL(ref myConnection, "ressourcesTELREVEX", "compteur");
                    createFieldSQL(ref myConnection, "ressourcesTELREVEX", "ownerId", "INT");
                    createFieldSQL(ref myConnection, "ressourcesTELREVEX", "ownerType", "INT");
                    createFieldSQL(ref myConnection, "ressourcesTELREVEX", "Type", "INT");
                    createFieldSQL(ref myConnection, "ressourcesTELREVEX", "Name", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "ressourcesTELREVEX", "Param1", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "ressourcesTELREVEX", "Param2", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "ressourcesTELREVEX", "Param3", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "ressourcesTELREVEX", "Param4", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "ressourcesTELREVEX", "Param5", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "ressourcesTELREVEX", "Flags", "INT");

                    createTableSQL(ref myConnection, "ressourcesMess", "compteur");
                    createFieldSQL(ref myConnection, "ressourcesMess", "idRoom", "INT");
                    createFieldSQL(ref myConnection, "ressourcesMess", "idBat", "INT");
                    createFieldSQL(ref myConnection, "ressourcesMess", "idBElt", "INT");
                    createFieldSQL(ref myConnection, "ressourcesMess", "categorie", "INT");
                    createFieldSQL(ref myConnection, "ressourcesMess", "Type", "INT");
                    createFieldSQL(ref myConnection, "ressourcesMess", "Name", "NVARCHAR(255)");
                    createFieldSQL(ref myConnection, "ressourcesMess", "Param1", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "ressourcesMess", "Param2", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "ressourcesMess", "Param3", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "ressourcesMess", "Param4", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "ressourcesMess", "Param5", "NVARCHAR(4000)");
                    createFieldSQL(ref myConnection, "ressourcesMess", "dt", "DATETIME");

                    // The logs parameter columns are NVARCHAR(512) instead of the NVARCHAR(4000)
                    // used for Param columns elsewhere in the list.
                    createTableSQL(ref myConnection, "logs", "compteur");
                    createFieldSQL(ref myConnection, "logs", "type", "INT");
                    createFieldSQL(ref myConnection, "logs", "idElt", "INT");
                    createFieldSQL(ref myConnection, "logs", "idUser", "INT");
                    createFieldSQL(ref myConnection, "logs", "dt", "DATETIME");
                    createFieldSQL(ref myConnection, "logs", "Param1", "NVARCHAR(512)");
                    createFieldSQL(ref myConnection, "logs", "Param2", "NVARCHAR(512)");

                    // versionSql is set in both places where update becomes 1, so this always runs
                    // the prepared UPDATE or INSERT.
                    SqlCommand cmd2;
                    cmd2 = new SqlCommand(versionSql);
                    cmd2.Connection = myConnection;
                    cmd2.ExecuteNonQuery();
                    cmd2.Dispose();

                }
            }
            catch (Exception ee)
            {
                // Nothing is rethrown. Steps completed before the failure are not undone here, and
                // the stored version stays at its old value.
                if (ee.Message != null) TELREVEX.AjouteDebug("Connect SQL error:" + ee.Message);
                error = ee.Message;
            }
        }
        /// <summary>
        /// Looks in databasePath\backups for files named bname-yyyy-MM-dd.extDB dated from three to
        /// thirty days before now, and deletes every one it finds except the oldest. Copies from
        /// today, yesterday and the day before are never examined, nor anything older than thirty
        /// days. Failures are logged, not thrown.
        /// </summary>
        public void cleanBackupDatabaseSQL(String databasePath, String databaseName)
        {

         try
            {
                // The list fills newest first, because the loop steps back one day at a time.
                List<string> listBack = new List<string>();

                DateTime dt = System.DateTime.Now;
                // If databaseName has no dot, LastIndexOf gives -1 and the Substring that builds
                // bname throws ArgumentOutOfRangeException. The catch only logs it, so nothing is
                // deleted.
                int position1 = databaseName.LastIndexOf(".");
                String s1 = databaseName.Substring(position1 + 1);
                // bname is everything before the last dot. For "main.bak.db" it is "main.bak". The
                // backup extension comes from TELREVEX.extDB, not from databaseName.
                String bname = databaseName.Substring(0, position1);
                TimeSpan tps;
                // Two days are subtracted up front and the first loop pass subtracts one more, so
                // the first date checked is three days before now.
                tps = new TimeSpan(2, 0, 0, 0);
                dt = dt.Subtract(tps);
                for (int i = 0; i < 28; i++)
                {
                    tps = new TimeSpan(1, 0, 0, 0);
                    dt = dt.Subtract(tps);
                    // The date comes from DateTime.Now, the local clock, so the window moves at
                    // local midnight.
                    String bufDate = dt.ToString("yyyy-MM-dd");
                    String myfilename = bname + "-" + bufDate + "." + TELREVEX.extDB;
                    string bufname = databasePath + "\\backups\\" + myfilename;
                    if (TELREVEX.isFileExist(bufname))
                    {
                        listBack.Add(bufname);
                    }
                }
                // With no backup or a single backup in the window, nothing is deleted.
                if (listBack.Count > 1)
                {
                    // The bound Count-1 spares the last entry, which is the oldest date. For
                    // example, backups from 3, 10 and 20 days ago make a list of three; the 3- and
                    // 10-day files are deleted and the 20-day file stays.
                    for (int i = 0; i < listBack.Count-1; i++)
                    {
                        // If one delete throws, the loop stops, later entries stay on disk, and
                        // the error is only logged.
                        File.Delete(listBack[i]);
                    }
                }
            }
            catch (Exception ee)
            {
                TELREVEX.AjouteDebug("backupDatabase error:" + ee.Message);
            }
        }
        /// <summary>
        /// Copies databasePath\databaseName to backups\bname-yyyy-MM-dd.extDB at most once per
        /// local day. For "main.db" the copy is backups\main- plus today's date, a dot and
        /// TELREVEX.extDB.
        /// </summary>
        public void backupDatabaseSQL(String databasePath, String databaseName)
        {
            // This call sits outside the try block below. An exception from cleanBackupDatabase is
            // not caught here and leaves the method before any copy is made.
            cleanBackupDatabase(databasePath, databaseName);

            try
            {
                // The date is local, so two calls on the same local day map to the same file name.
                DateTime dt = DateTime.Now;
                int position1 = databaseName.LastIndexOf(".");
                String s1 = databaseName.Substring(position1 + 1);
                // The base-name rule matches cleanBackupDatabaseSQL, so the files written here fit
                // the pattern it scans for. A name without a dot throws at this line and the error
                // is only logged.
                String bname = databaseName.Substring(0, position1);
                String myfilename = bname + "-" + dt.ToString("yyyy-MM-dd") + "." + TELREVEX.extDB; 
                string bufname = databasePath + "\\backups\\" + myfilename;
                string srcpath = databasePath + "\\" + databaseName;
                // A second call on the same day finds the file and copies nothing, so the day's
                // backup keeps the state from the first call that day.
                if (!TELREVEX.isFileExist(bufname))
                {
                    // This runs just before File.Copy, which throws when the target folder is
                    // missing.
                    TELREVEX.creeTousDirectory(bufname);
                    // Because of the existence check, the overwrite flag only matters if the file
                    // appears between that check and this copy.
                    File.Copy(srcpath, bufname,true);
                }
            }
            catch (Exception ee)
            {
                // Copy failures, such as a missing source file, are logged here and not passed to
                // the caller.
                TELREVEX.AjouteDebug("backupDatabase error:" + ee.Message);
            }
        }
    }
}
