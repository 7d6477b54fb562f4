/*
 * Keeps a local database's schema and its daily backups current, and handles the SQL Server
 * Compact work done when a company connects. updateDatabaseDefinition reads the stored schema
 * version over OleDb. When that version is older or missing, it raises the version and replays a
 * long list of table and column creations. backupDatabase first prunes older dated copies through
 * cleanBackupDatabase, then copies the database file to a dated name, compacting it first when
 * typeDB is 1. IsV40Installed and repairDatabaseCE probe and check the Compact engine; ConnectCE
 * checks company credentials and records a Journal row, and CreateOptionsCE seeds a company's
 * options. The methods share myConnectionString and the error field, and failures inside their try
 * blocks go to TELREVEX.AjouteDebug or to error rather than being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlServerCe;
using System.Data;
using System.Data.OleDb;
using System.IO;

namespace QuaviZo.sources
{
    public partial class BraraLinLocalDatabase
    {
        /// <summary>
        /// Brings the OleDb database up to schema version 108 on an already open connection, which
        /// is handed by ref to every createTable and createField call. Any exception from the
        /// version check or the replay is caught at the end and only logged, so the caller gets no
        /// return value or exception to test.
        /// </summary>
        public void updateDatabaseDefinition(ref OleDbConnection myConnection)
        {
            try
            {
                // The first row of databaseVersion holds the stored schema version; an empty table
                // is treated as an unversioned database and gets a row inserted.
                string commandText = "SELECT * FROM databaseVersion;";
                OleDbCommand myCommand = new OleDbCommand(commandText);
                myCommand.Connection = myConnection;
                // Target schema version. Every createTable/createField call below runs only when
                // the stored version is lower or absent, so a column added to the list reaches
                // existing databases only if this number is raised too. Example: stored 107 →
                // updated to 108 and replayed; stored 108 → nothing runs.
                int myVersion = 108;
                // Stays 0 when the version column is NULL, so the comparison below treats such a
                // database as outdated and runs the upgrade.
                int readVersion = 0;
                // Set to 1 by either the UPDATE or the INSERT branch; it is the only gate for the
                // schema replay below.
                int bufModif = 0;
                OleDbDataReader reader = myCommand.ExecuteReader();
                if (reader.Read())
                {
                    string ss = reader["version"].ToString();
                    // Reads the second column by ordinal (index 1), so the column order of
                    // databaseVersion decides which value is compared.
                    if (!reader.IsDBNull(1))
                        readVersion = reader.GetInt32(1);
                    // A stored version equal to or above 108 leaves the database untouched.
                    if (readVersion < myVersion)
                    {
                        // a mettre a jour la table
                        commandText = "UPDATE databaseVersion SET databaseVersion.[version]=" + myVersion + ";";
                        OleDbCommand commande = new OleDbCommand(commandText);
                        commande.Connection = myConnection;
                        commande.ExecuteNonQuery();
                        commande.Dispose();
                        bufModif = 1;
                    }
                }
                else
                {
                    // a ajouter a la table
                    commandText = "INSERT INTO databaseVersion([version]) VALUES (";
                    commandText += "'" + myVersion + "');";
                    OleDbCommand commande = new OleDbCommand(commandText);
                    commande.Connection = myConnection;
                    commande.ExecuteNonQuery();
                    commande.Dispose();
                    bufModif = 1;
                }

                // Runs only right after the version row was created or raised, so later starts
                // skip the whole replay.
                if (bufModif == 1)
                {
                    // Separate try block: if clearing bufMemo1 fails, for instance because the
                    // column is only added further down, the error is logged and the column
                    // creations still run.
                    try
                    {
                    // Blanks bufMemo1 on every row of mainOptions and then usersOptions, passing
                    // an empty string as a 255-character Char parameter.
                    commandText = "UPDATE mainOptions SET mainOptions.[bufMemo1]=?;";
                    OleDbCommand commande1 = new OleDbCommand(commandText);
                    commande1.Parameters.Add("@bufMemo1", OleDbType.Char, 255).Value = "";
                    commande1.Connection = myConnection;
                    commande1.ExecuteNonQuery();
                    commande1.Dispose();
                    commandText = "UPDATE usersOptions SET usersOptions.[bufMemo1]=?;";
                    OleDbCommand commande2 = new OleDbCommand(commandText);
                    commande2.Parameters.Add("@bufMemo1", OleDbType.Char, 255).Value = "";
                    commande2.Connection = myConnection;
                    commande2.ExecuteNonQuery();
                    commande2.Dispose();
                    }
                    catch (Exception ex)
                    {
                        TELREVEX.AjouteDebug("updateDatabaseDefinition bufMemo1 error:" + ex.Message);
                    }

                    // From here the schema is one flat list of table, column and type string
                    // ("Memo", "Long", "Yes/No", "Text(n)", "datetime"). The whole list runs again
                    // on every version bump, so each call meets databases that already have most
                    // of these columns; what happens then is decided inside createField.
                    createField(ref myConnection, "Companies", "key", "Memo");
                    createField(ref myConnection, "MediaItems", "company_ID", "Long");
                    createField(ref myConnection, "MediaItems", "flag", "Yes/No");
                    createField(ref myConnection, "MediaItems", "Duration", "Long");
                    createField(ref myConnection, "MediaItems", "paramSEI", "Memo");
                    createField(ref myConnection, "MediaItems", "condSEI", "Memo");
                    createField(ref myConnection, "MediaItems", "descriptionRTF", "Memo");
                    createField(ref myConnection, "MediaItems", "typeIDRens", "Long");
                    createField(ref myConnection, "MediaItems", "realName", "Text(255)");
                    createField(ref myConnection, "MediaItems", "created", "datetime");
                    createField(ref myConnection, "MediaItems", "encoded", "Long");

                    createField(ref myConnection, "ScheduleElements", "paramSE", "Memo");

                    createField(ref myConnection, "ScheduleElementItems", "order", "Long");
                    createField(ref myConnection, "ScheduleElementItems", "condSEI", "Memo");
                    createField(ref myConnection, "ScheduleElementItems", "duration", "Long");
                    createField(ref myConnection, "ScheduleElementItems", "paramSEI", "Memo");

                    // For each table created here, createTable comes first and its columns follow.
                    // The second argument is "compteur" for most tables and "IDMachine" for
                    // Journal; keep this order when adding a table.
                    createTable(ref myConnection, "ScheduleGroups", "compteur");
                    createField(ref myConnection, "ScheduleGroups", "level", "Long");
                    createField(ref myConnection, "ScheduleGroups", "name", "Text(50)");
                    createField(ref myConnection, "ScheduleGroups", "company_ID", "Long");
                    createField(ref myConnection, "ScheduleGroups", "dirType", "Long");
                    createField(ref myConnection, "ScheduleGroups", "Duration", "Long");

                    createField(ref myConnection, "ScheduleLevels", "paramSL", "Memo");

                    // Includes bufMemo1, the column cleared at the top of this block; on a
                    // database that lacks it, the clear fails and these calls run afterwards.
                    createField(ref myConnection, "mainOptions", "bufMemo1", "Memo");
                    createField(ref myConnection, "mainOptions", "bufMemo2", "Memo");
                    createField(ref myConnection, "usersOptions", "bufMemo1", "Memo");
                    createField(ref myConnection, "usersOptions", "bufMemo2", "Memo");

                    createField(ref myConnection, "users", "startingLevel", "Long");
                    createField(ref myConnection, "users", "rightString", "Memo");
                    // Columns for one table are spread across the list (ScheduleGroups already got
                    // columns above), so search the whole list before adding one.
                    createField(ref myConnection, "ScheduleGroups", "title", "Text(255)");
                    createField(ref myConnection, "ScheduleGroups", "description", "Text(255)");
                    createField(ref myConnection, "ScheduleGroups", "paramSEI", "Memo");
                    createField(ref myConnection, "ScheduleGroups", "condSEI", "Memo");

                    createField(ref myConnection, "users", "startingLevelDesigns", "Long");
                    createField(ref myConnection, "users", "startingLevelVideos", "Long");
                    createField(ref myConnection, "users", "startingLevelGroups", "Long");
                    createField(ref myConnection, "users", "startingLevelTemplates", "Long");

                    // RensCategory is created here; its catOrder, catColor and numbered buffer
                    // columns are added further down.
                    createTable(ref myConnection, "RensCategory", "compteur");
                    createField(ref myConnection, "RensCategory", "catNum", "Long");
                    createField(ref myConnection, "RensCategory", "catName", "Text(50)");

                    createTable(ref myConnection, "jobs", "compteur");
                    createField(ref myConnection, "jobs", "typeJob", "Long");
                    createField(ref myConnection, "jobs", "doneJob", "Long");
                    createField(ref myConnection, "jobs", "errorJob", "Memo");
                    createField(ref myConnection, "jobs", "numID", "Long");
                    createField(ref myConnection, "jobs", "user", "Text(255)");
                    createField(ref myConnection, "jobs", "creationDate", "datetime");
                    createField(ref myConnection, "jobs", "effectiveDate", "datetime");
                    createField(ref myConnection, "jobs", "s1", "Text(255)");
                    createField(ref myConnection, "jobs", "s2", "Text(255)");
                    createField(ref myConnection, "jobs", "s3", "Text(255)");
                    createField(ref myConnection, "jobs", "s4", "Text(255)");
                    createField(ref myConnection, "jobs", "s5", "Text(255)");
                    createField(ref myConnection, "jobs", "s6", "Text(255)");
                    createField(ref myConnection, "jobs", "s7", "Text(255)");
                    createField(ref myConnection, "jobs", "s8", "Text(255)");
                    createField(ref myConnection, "jobs", "v1", "Long");
                    createField(ref myConnection, "jobs", "v2", "Long");
                    createField(ref myConnection, "jobs", "v3", "Long");
                    createField(ref myConnection, "jobs", "v4", "Long");
                    createField(ref myConnection, "jobs", "v5", "Long");
                    createField(ref myConnection, "jobs", "v6", "Long");
                    createField(ref myConnection, "jobs", "v7", "Long");
                    createField(ref myConnection, "jobs", "v8", "Long");

                    // Journal's second createTable argument is IDMachine. ConnectCE writes the
                    // same user and connexionDate columns in the Compact database and reads back
                    // the new identity.
                    createTable(ref myConnection, "Journal", "IDMachine");
                    createField(ref myConnection, "Journal", "user", "Text(255)");
                    createField(ref myConnection, "Journal", "connexionDate", "datetime");
                    createField(ref myConnection, "Journal", "exitDate", "datetime");
                    createField(ref myConnection, "Journal", "param", "Text(255)");
                    createField(ref myConnection, "Journal", "val", "Long");

                    createTable(ref myConnection, "JournalModif", "compteur");
                    createField(ref myConnection, "JournalModif", "IDMachine", "Long");
                    createField(ref myConnection, "JournalModif", "type", "Long");
                    createField(ref myConnection, "JournalModif", "numID", "Long");
                    createField(ref myConnection, "JournalModif", "lockDate", "datetime");
                    createField(ref myConnection, "JournalModif", "unlockDate", "datetime");
                    createField(ref myConnection, "JournalModif", "done", "Long");
                    createField(ref myConnection, "JournalModif", "user", "Text(255)");

                    createField(ref myConnection, "RensListeDef", "defaultValue", "Long");
                    createField(ref myConnection, "RensFields", "paramSEI", "Memo");

                    createTable(ref myConnection, "RensMemo", "compteur");
                    createField(ref myConnection, "RensMemo", "numID", "Long");
                    createField(ref myConnection, "RensMemo", "numeroChamp", "Long");
                    createField(ref myConnection, "RensMemo", "val", "Memo");

                    createField(ref myConnection, "RensCategory", "catOrder", "Long");
                    createField(ref myConnection, "RensCategory", "catColor", "Long");

                    // Ten Long columns numbered 0 to 9, followed by ten Text(255) columns with the
                    // same numbering.
                    createField(ref myConnection, "RensCategory", "bufVX0", "Long");
                    createField(ref myConnection, "RensCategory", "bufVX1", "Long");
                    createField(ref myConnection, "RensCategory", "bufVX2", "Long");
                    createField(ref myConnection, "RensCategory", "bufVX3", "Long");
                    createField(ref myConnection, "RensCategory", "bufVX4", "Long");
                    createField(ref myConnection, "RensCategory", "bufVX5", "Long");
                    createField(ref myConnection, "RensCategory", "bufVX6", "Long");
                    createField(ref myConnection, "RensCategory", "bufVX7", "Long");
                    createField(ref myConnection, "RensCategory", "bufVX8", "Long");
                    createField(ref myConnection, "RensCategory", "bufVX9", "Long");

                    createField(ref myConnection, "RensCategory", "bufVS0", "Text(255)");
                    createField(ref myConnection, "RensCategory", "bufVS1", "Text(255)");
                    createField(ref myConnection, "RensCategory", "bufVS2", "Text(255)");
                    createField(ref myConnection, "RensCategory", "bufVS3", "Text(255)");
                    createField(ref myConnection, "RensCategory", "bufVS4", "Text(255)");
                    createField(ref myConnection, "RensCategory", "bufVS5", "Text(255)");
                    createField(ref myConnection, "RensCategory", "bufVS6", "Text(255)");
                    createField(ref myConnection, "RensCategory", "bufVS7", "Text(255)");
                    createField(ref myConnection, "RensCategory", "bufVS8", "Text(255)");
                    createField(ref myConnection, "RensCategory", "bufVS9", "Text(255)");

                    createTable(ref myConnection, "userProfiles", "compteur");
                    createField(ref myConnection, "userProfiles", "profile", "Text(255)");
                    createField(ref myConnection, "userProfiles", "profileName", "Text(255)");

                    createTable(ref myConnection, "Serveurs", "compteur");
                    createField(ref myConnection, "Serveurs", "Company", "Text(255)");
                    createField(ref myConnection, "Serveurs", "key1", "Text(255)");
                    createField(ref myConnection, "Serveurs", "key2", "Text(255)");
                    createField(ref myConnection, "Serveurs", "URL", "Text(255)");
                    // This column name contains a space and is passed unchanged to createField.
                    createField(ref myConnection, "Serveurs", "Last Connexion", "Text(255)");
                    createField(ref myConnection, "Serveurs", "Problem", "Long");

                    createField(ref myConnection, "Companies", "key1", "Long");
                    createField(ref myConnection, "users", "startingLevelTemplates1", "Text(255)");
                    createField(ref myConnection, "users", "Admin", "Long");
                    createField(ref myConnection, "users", "referencedUser", "Long");
                    createField(ref myConnection, "users", "startingLevelDatabase", "Long");
                    createField(ref myConnection, "users", "startingLevelTemplates1b", "Long");

                    createTable(ref myConnection, "Applications", "compteur");
                    createField(ref myConnection, "Applications", "company_ID", "Long");
                    createField(ref myConnection, "Applications", "name", "Text(255)");
                    createField(ref myConnection, "Applications", "Bdds", "Text(255)");
                    createField(ref myConnection, "Applications", "Level", "Long");
                    createField(ref myConnection, "Applications", "Param1", "Memo");
                    createField(ref myConnection, "Applications", "Param2", "Memo");
                    createField(ref myConnection, "Applications", "Param3", "Memo");
                    createField(ref myConnection, "Applications", "Param4", "Memo");
                    createField(ref myConnection, "Applications", "Param5", "Memo");

                    createField(ref myConnection, "Applications", "dirType", "Long");

                    createTable(ref myConnection, "ApplicationItems", "compteur");
                    createField(ref myConnection, "ApplicationItems", "dashboard", "Long");
                    createField(ref myConnection, "ApplicationItems", "type", "Long");
                    createField(ref myConnection, "ApplicationItems", "mid", "Long");
                    createField(ref myConnection, "ApplicationItems", "order", "Long");
                    createField(ref myConnection, "ApplicationItems", "name", "Text(255)");
                    createField(ref myConnection, "ApplicationItems", "Param1", "Memo");
                    createField(ref myConnection, "ApplicationItems", "Param2", "Memo");
                    createField(ref myConnection, "ApplicationItems", "Param3", "Memo");
                    createField(ref myConnection, "ApplicationItems", "Param4", "Memo");
                    createField(ref myConnection, "ApplicationItems", "Param5", "Memo");

                    createField(ref myConnection, "users", "dashboardNum", "Long");

                    createTable(ref myConnection, "Languages", "compteur");
                    createField(ref myConnection, "Languages", "name", "Text(50)");
                    createField(ref myConnection, "Languages", "extension", "Text(50)");
                    createField(ref myConnection, "Languages", "Default", "Long");
                    createField(ref myConnection, "Languages", "filename", "Text(255)");
                    createField(ref myConnection, "Languages", "order", "Long");

                    createField(ref myConnection, "users", "startingLevelDashboard", "Long");

                    createTable(ref myConnection, "scheduledJobs", "compteur");
                    createField(ref myConnection, "scheduledJobs", "company_ID", "Long");
                    createField(ref myConnection, "scheduledJobs", "level", "Long");
                    createField(ref myConnection, "scheduledJobs", "name", "Text(255)");
                    createField(ref myConnection, "scheduledJobs", "type", "Long");
                    createField(ref myConnection, "scheduledJobs", "recurType", "Long");
                    createField(ref myConnection, "scheduledJobs", "recurInterval", "Long");
                    createField(ref myConnection, "scheduledJobs", "beginDate", "datetime");
                    createField(ref myConnection, "scheduledJobs", "endDate", "datetime");
                    createField(ref myConnection, "scheduledJobs", "jobDate", "datetime");
                    createField(ref myConnection, "scheduledJobs", "lastExecuted", "datetime");
                    createField(ref myConnection, "scheduledJobs", "Param1", "Memo");
                    createField(ref myConnection, "scheduledJobs", "Param2", "Memo");
                    createField(ref myConnection, "scheduledJobs", "Param3", "Memo");
                    createField(ref myConnection, "scheduledJobs", "Param4", "Memo");
                    createField(ref myConnection, "scheduledJobs", "Param5", "Memo");

                    createTable(ref myConnection, "MMessages", "compteur");
                    createField(ref myConnection, "MMessages", "company_ID", "Long");
                    createField(ref myConnection, "MMessages", "name", "Text(255)");
                    createField(ref myConnection, "MMessages", "Bdds", "Text(255)");
                    createField(ref myConnection, "MMessages", "Level", "Long");
                    createField(ref myConnection, "MMessages", "Param1", "Memo");
                    createField(ref myConnection, "MMessages", "Param2", "Memo");
                    createField(ref myConnection, "MMessages", "Param3", "Memo");
                    createField(ref myConnection, "MMessages", "Param4", "Memo");
                    createField(ref myConnection, "MMessages", "Param5", "Memo");
                    createField(ref myConnection, "MMessages", "dirType", "Long");

                    createTable(ref myConnection, "MMessageItems", "compteur");
                    createField(ref myConnection, "MMessageItems", "dashboard", "Long");
                    createField(ref myConnection, "MMessageItems", "type", "Long");
                    createField(ref myConnection, "MMessageItems", "mid", "Long");
                    createField(ref myConnection, "MMessageItems", "order", "Long");
                    createField(ref myConnection, "MMessageItems", "name", "Text(255)");
                    createField(ref myConnection, "MMessageItems", "Param1", "Memo");
                    createField(ref myConnection, "MMessageItems", "Param2", "Memo");
                    createField(ref myConnection, "MMessageItems", "Param3", "Memo");
                    createField(ref myConnection, "MMessageItems", "Param4", "Memo");
                    createField(ref myConnection, "MMessageItems", "Param5", "Memo");
                    createField(ref myConnection, "MMessageItems", "dt", "datetime");

                    createField(ref myConnection, "users", "startingLevelMessage", "Long");

                    createField(ref myConnection, "users", "param1", "Memo");
                    createField(ref myConnection, "users", "param2", "Memo");
                    createField(ref myConnection, "users", "param3", "Memo");
                    createField(ref myConnection, "users", "param4", "Memo");
                    createField(ref myConnection, "users", "param5", "Memo");

                    createTable(ref myConnection, "Licences", "compteur");
                    createField(ref myConnection, "Licences", "Level", "Long");
                    createField(ref myConnection, "Licences", "name", "Text(255)");
                    createField(ref myConnection, "Licences", "Param1", "Memo");
                    createField(ref myConnection, "Licences", "Param2", "Memo");
                    createField(ref myConnection, "Licences", "Param3", "Memo");

                    createField(ref myConnection, "ScheduleLevels", "ParamSL1", "Memo");

                    // The list creates bookingElt, then Site, then Room; Site.bookingElt and
                    // Room.site are plain Long columns.
                    createTable(ref myConnection, "bookingElt", "compteur");
                    createField(ref myConnection, "bookingElt", "company_ID", "Long");
                    createField(ref myConnection, "bookingElt", "filename", "Text(255)");
                    createField(ref myConnection, "bookingElt", "mode", "Long");
                    createField(ref myConnection, "bookingElt", "mode1", "Long");
                    createField(ref myConnection, "bookingElt", "Description", "Memo");
                    createField(ref myConnection, "bookingElt", "nbreJours", "Long");
                    createField(ref myConnection, "bookingElt", "nbreJours1", "Long");
                    createField(ref myConnection, "bookingElt", "url", "Text(255)");
                    createField(ref myConnection, "bookingElt", "user", "Text(255)");
                    createField(ref myConnection, "bookingElt", "password", "Text(255)");
                    createField(ref myConnection, "bookingElt", "logoID", "Long");
                    createField(ref myConnection, "bookingElt", "logo", "Text(255)");
                    createField(ref myConnection, "bookingElt", "calendarNum", "Long");
                    createField(ref myConnection, "bookingElt", "TELREVEXKeyID", "Text(255)");
                    createField(ref myConnection, "bookingElt", "TELREVEXKeyRoomListG", "Text(255)");
                    createField(ref myConnection, "bookingElt", "Flags1", "Long");
                    createField(ref myConnection, "bookingElt", "Flags2", "Long");
                    createField(ref myConnection, "bookingElt", "Param1", "Memo");
                    createField(ref myConnection, "bookingElt", "Param2", "Memo");
                    createField(ref myConnection, "bookingElt", "Param3", "Memo");
                    createField(ref myConnection, "bookingElt", "Param4", "Memo");
                    createField(ref myConnection, "bookingElt", "Param5", "Memo");

                    createTable(ref myConnection, "Site", "compteur");
                    createField(ref myConnection, "Site", "bookingElt", "Long");
                    createField(ref myConnection, "Site", "name", "Text(255)");
                    createField(ref myConnection, "Site", "Description", "Memo");
                    createField(ref myConnection, "Site", "Flags1", "Long");
                    createField(ref myConnection, "Site", "Flags2", "Long");
                    createField(ref myConnection, "Site", "Param1", "Memo");
                    createField(ref myConnection, "Site", "Param2", "Memo");
                    createField(ref myConnection, "Site", "Param3", "Memo");
                    createField(ref myConnection, "Site", "Param4", "Memo");
                    createField(ref myConnection, "Site", "Param5", "Memo");

                    createTable(ref myConnection, "Room", "compteur");
                    createField(ref myConnection, "Room", "site", "Long");
                    createField(ref myConnection, "Room", "name", "Text(255)");
                    createField(ref myConnection, "Room", "Description", "Memo");
                    createField(ref myConnection, "Room", "calendarName", "Text(255)");
                    createField(ref myConnection, "Room", "calendarID", "Text(255)");
                    createField(ref myConnection, "Room", "user", "Text(255)");
                    createField(ref myConnection, "Room", "password", "Text(255)");
                    createField(ref myConnection, "Room", "type", "Long");
                    createField(ref myConnection, "Room", "capacity", "Long");
                    createField(ref myConnection, "Room", "Flags1", "Long");
                    createField(ref myConnection, "Room", "Flags2", "Long");
                    createField(ref myConnection, "Room", "logoID", "Long");
                    createField(ref myConnection, "Room", "logo", "Text(255)");
                    createField(ref myConnection, "Room", "mid", "Long");
                    createField(ref myConnection, "Room", "order", "Long");
                    createField(ref myConnection, "Room", "Param1", "Memo");
                    createField(ref myConnection, "Room", "Param2", "Memo");
                    createField(ref myConnection, "Room", "Param3", "Memo");
                    createField(ref myConnection, "Room", "Param4", "Memo");
                    createField(ref myConnection, "Room", "Param5", "Memo");

                    // The last group adds masterLevel and head-level columns to existing tables.
                    // New additions can go at the end, provided myVersion is raised with them.
                    createField(ref myConnection, "MediaItems", "masterLevel", "Long");
                    createField(ref myConnection, "users", "headLevelDesigns", "Long");
                    createField(ref myConnection, "users", "headLevelVideos", "Long");
                    createField(ref myConnection, "users", "headLevelTemplates", "Long");
                    createField(ref myConnection, "users", "headLevelDatabase", "Long");
                    createField(ref myConnection, "users", "headLevelTemplates1b", "Long");
                    createField(ref myConnection, "users", "headLevel", "Long");
                    createField(ref myConnection, "ScheduleLevels", "masterLevel", "Long");

                    createField(ref myConnection, "users", "bookingConfigurationNum", "Long");
                }
            }

            catch (Exception e)
            {
                // Catches failures from the version read and the replay alike. A failure partway
                // through leaves the version already written as 108, so a later start does not run
                // the replay again.
                TELREVEX.AjouteDebug("updateDatabaseDefinition error:" + e.Message);
            }
        }

        /// <summary>
        /// Prunes dated backup copies under databasePath\backups. It looks only at dates from 3 to
        /// 30 days before now, so today's and the two previous days' backups are never touched and
        /// copies older than 30 days are never seen.
        /// </summary>
        public void cleanBackupDatabase(string databasePath, string databaseName)
        {
            // delete all the reserved backups but 2.
            try
            {
                List<string> serverFiles = new List<string>();
                DateTime minus;

                // The base name is everything before the last dot. A name without a dot gives -1
                // here; the Substring call below then throws, the catch logs it, and every backup
                // is left in place.
                int dot = databaseName.LastIndexOf(".");
                string extension = databaseName.Substring(dot + 1);
                string currentDBName = databaseName.Substring(0, dot);

                // The start point is two days back. Each loop pass subtracts another day before
                // building a name, so the first date checked is three days ago.
                minus = DateTime.Now;
                TimeSpan duree = new TimeSpan(2, 0, 0, 0, 0);
                minus = minus.Subtract(duree);

                // 28 passes cover 3 through 30 days ago, newest first, so serverFiles is ordered
                // from most recent to oldest.
                for (int i=0; i<28;i++)
                {
                    duree = new TimeSpan(1, 0, 0, 0, 0);
                    minus = minus.Subtract(duree);
                    string mydate = minus.ToString("yyyy-MM-dd");
                    // Uses TELREVEX.extDB rather than the database's own extension, the same way
                    // backupDatabase builds its names, so the two match.
                    string backupName = currentDBName + "-" + mydate + "." + TELREVEX.extDB;

                    string backupPath = databasePath + @"\backups\" + backupName;
                    if (TELREVEX.isFileExist(backupPath))
                        serverFiles.Add(backupPath);						
                }
                // When one file or none is found, nothing is removed. Otherwise every entry except
                // the last is deleted, which keeps only the oldest backup in the window. Example:
                // copies from 4, 9 and 20 days ago → the 4- and 9-day files are deleted and the
                // 20-day file stays.
                if (serverFiles.Count > 1)
                {
                    // on long pour eliminer les plus recentes.
                    for (int i=0; i<serverFiles.Count-1; i++)
                    {
                        // A failing delete jumps to the catch, so the remaining entries stay on
                        // disk.
                        File.Delete(serverFiles[i]);
                    }
                }
            }
            catch (Exception e)
            {
                // Logged under the backupDatabase label, so pruning and copying failures look
                // alike in the debug log.
                TELREVEX.AjouteDebug("backupDatabase error:" + e.Message);
            }
        }

        /// <summary>
        /// Makes at most one backup per local calendar day. It prunes older copies, then copies
        /// databasePath\databaseName to backups\&lt;base&gt;-yyyy-MM-dd.&lt;extDB&gt; unless that
        /// file already exists.
        /// </summary>
        public void backupDatabase(string databasePath, string databaseName)
        {
            // Runs before this method's try block; cleanBackupDatabase catches all of its own
            // exceptions, so a failed prune does not stop the backup.
            cleanBackupDatabase(databasePath, databaseName);
            try
            {
                DateTime my = DateTime.Now;

                int dot = databaseName.LastIndexOf(".");
                string extension = databaseName.Substring(dot + 1);
                string currentDBName = databaseName.Substring(0, dot);
                // Because the name carries today's date, a second call on the same day finds the
                // file and skips both compaction and copy.
                string mydate = my.ToString("yyyy-MM-dd");
                string backupName = currentDBName + "-" + mydate + "." + TELREVEX.extDB;

                string backupPath = databasePath + @"\backups\" + backupName;
                string databasePath2 = databasePath + @"\" + databaseName;

                if (!TELREVEX.isFileExist(backupPath))
                {
                    // For typeDB 1 the database is compacted in place through SqlCeEngine before
                    // copying. A compaction failure is stored in error, and the copy still goes
                    // ahead with the uncompacted file.
                    if (TELREVEX.typeDB == 1)
                    {
                        try
                        {
                            SqlCeEngine en = new SqlCeEngine(myConnectionString);
                            en.Compact(null);
                            en.Dispose();
                        }
                        catch (Exception x)
                        {
                            error = x.Message;
                        }
                    }
                    // File.Copy fails when the target folder is missing, so this call on the
                    // backup path comes before it.
                    TELREVEX.creeTousDirectory(backupPath);
                    // Overwrite is true, although the existence check above means the target is
                    // normally absent at this point.
                    File.Copy(databasePath2, backupPath, true);
                }
            }
            catch (Exception e)
            {
                TELREVEX.AjouteDebug("backupDatabase error:" + e.Message);
            }
        }

        /// <summary>
        /// Reports whether SQL Server Compact 4.0 is usable. The assembly must load by its full
        /// name, and a provider factory must be registered under the 4.0 invariant name. On false,
        /// error holds the exception message; exception types other than the three caught ones
        /// propagate to the caller.
        /// </summary>
        public bool IsV40Installed()
        {
            try
            {
                // A missing assembly surfaces as FileNotFoundException; other load failures are
                // not caught here.
                System.Reflection.Assembly.Load("System.Data.SqlServerCe, Version=4.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91");
            }
            catch (FileNotFoundException e)
            {
                error = e.Message;
                return false;
            }

            try
            {
                // An unregistered invariant name makes GetFactory raise ArgumentException, and a
                // faulty provider configuration raises ConfigurationException. Both are caught
                // below.
                System.Data.Common.DbProviderFactories.GetFactory("System.Data.SqlServerCe.4.0");
            }
            catch (System.Configuration.ConfigurationException e)
            {
                error = e.Message;
                return false;
            }
            catch (ArgumentException e)
            {
                error = e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the Compact database named by myConnectionString and returns a status text
        /// instead of throwing. If Verify fails, it repairs by dropping corrupted rows and verifies
        /// again. If the file is sound and mode is true, the file is shrunk. Messages in the result
        /// are separated by CRLF.
        /// </summary>
        public string repairDatabaseCE(Boolean mode)
        {
            string buffer = "";
            try
            {
                SqlCeEngine eng = new SqlCeEngine(myConnectionString);
                if (!eng.Verify())
                {
                    // Database is corrupted, so repair it.
                    buffer = "repairDatabaseCE: Database is corrupted.";
                    try
                    {
                        // DeleteCorruptedRows discards damaged rows, so a successful repair can
                        // still lose records. A failed repair is appended to the text, and the
                        // second Verify still runs.
                        eng.Repair(null, RepairOption.DeleteCorruptedRows);
                    }
                    catch (Exception e)
                    {
                        buffer = buffer + "\r\nrepairDatabaseCE exception error:" + e.Message;
                    }

                    if (!eng.Verify())
                    {
                        buffer = buffer + "\r\nalways corrupted";
                    }
                    else
                    {
                        buffer = buffer + "\r\nNow Database is OK";
                    }
                    // Returns straight after a repair attempt, so Shrink never runs on a database
                    // that failed the first check.
                    return buffer;
                }
                // Example result after a successful repair: "repairDatabaseCE: Database is
                // corrupted.\r\nNow Database is OK"; for a sound file, this line alone.
                buffer = "repairDatabaseCE: Database is OK";
                if (mode)
                {
                    // An exception from Shrink is appended after the OK message by the catch
                    // below.
                    eng.Shrink();
                }
            }
            catch (Exception e)
            {
                // If the engine cannot be created or the first Verify throws, buffer is still
                // empty here, so the result starts with a CRLF.
                buffer = buffer + "\r\nrepairDatabaseCE exception error2:" + e.Message;
            }
            return buffer;
        }

        /// <summary>
        /// Opens the Compact database, runs its schema update, and looks up the company whose Name
        /// and password match. It returns that row's companyID as a string, or "0" when nothing
        /// matched or an error occurred. On a match it fills prot from key1 and codeServer from
        /// key, writes a Journal row, and puts the new row's identity into BDDID.
        /// </summary>
        public string ConnectCE(string myPassword, string myCompany, ref int BDDID, string user, ref string codeServer, ref int prot)
        {
            // The out values prot and BDDID are reset first, so a failed call leaves them at 0.
            // codeServer is not reset and keeps its incoming value when no company matches.
            error = null;
            prot = 0;
            string result = "0";
            BDDID = 0;
            SqlCeConnection sqlCECom = null;
            // Masking with Int32.MaxValue clears the sign bit so the tick count stays
            // non-negative; the same mask is applied when the duration is computed.
            int t0 = Environment.TickCount & Int32.MaxValue;
            try
            {
                // connexion a la base
                sqlCECom = new SqlCeConnection(myConnectionString);
                if (sqlCECom != null)
                {
                    sqlCECom.Open();

                    // The CE schema update runs on every connection attempt, on the same open
                    // connection and before the credential check.
                    updateDatabaseDefinitionCE(ref sqlCECom);

                    string myQuery = "SELECT * FROM Companies WHERE ((Name=@name) AND (password=@password));";
                    TELREVEX.AjouteDebug("ConnectCE query=" + myQuery);
                    SqlCeCommand sqlCeCmd = new SqlCeCommand(myQuery);
                    // A null company or password becomes an empty string. Both values travel as
                    // parameters, not spliced into the SQL text.
                    sqlCeCmd.Parameters.AddWithValue("@name", myCompany ?? "");
                    sqlCeCmd.Parameters.AddWithValue("@password", myPassword ?? "");
                    sqlCeCmd.Connection = sqlCECom;
                    SqlCeDataReader sqlCeReader = sqlCeCmd.ExecuteReader();

                    if (sqlCeReader.Read())
                    {
                        // key1 is read only to fill prot; result is then overwritten with
                        // companyID. If myIntParse throws, the empty catch leaves prot at 0 and
                        // the match still counts.
                        result = sqlCeReader["key1"].ToString();
                        try
                        {
                            prot = myIntParse(result);
                        }
                        catch
                        {
                        }
                        result = sqlCeReader["companyID"].ToString();
                        codeServer = sqlCeReader["key"].ToString();
                        // DBNull.ToString() already yields an empty string, so a NULL key gives an
                        // empty codeServer as well.
                        if (codeServer == null)
                            codeServer = "";
                    }
                    sqlCeReader.Close();
                    sqlCeReader.Dispose();

                    // A company whose companyID is itself "0" is treated as no match and gets no
                    // Journal row.
                    if (result != "0")
                    {
                        // The local time in yyyy-MM-dd HH:mm:ss form is embedded in the SQL as a
                        // quoted literal; only the user name goes through a parameter.
                        String my = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        // set the opening of the session in the Journal's table
                        myQuery = "INSERT INTO Journal([user],[connexionDate]) VALUES (";
                        myQuery += "?,";
                        myQuery += "'" + my + "');";

                        sqlCeCmd = new SqlCeCommand(myQuery);
                        // A null user is stored as an empty string.
                        if (user == null)
                        {
                            sqlCeCmd.Parameters.Add("@user", System.Data.SqlDbType.NVarChar, 255).Value = "";
                        }
                        else sqlCeCmd.Parameters.Add("@user", System.Data.SqlDbType.NVarChar, 255).Value = user;
                        sqlCeCmd.Connection = sqlCECom;
                        sqlCeCmd.ExecuteNonQuery();

                        // Reuses the same command and connection so that @@Identity returns the
                        // key of the Journal row just inserted, which becomes BDDID.
                        String selText = "Select @@Identity";
                        sqlCeCmd.CommandText = selText;

                        BDDID = Convert.ToInt32(sqlCeCmd.ExecuteScalar());
                        sqlCeCmd.Dispose();
                    }
                }

            }
            catch (Exception e)
            {
                if (e.Message != null)
                {
                    TELREVEX.AjouteDebug("ConnectCE error:" + e.Message);
                }
                error = e.Message;
            }
            finally
            {
                // The connection is closed if open and then disposed on every path, including
                // failures before Open completed.
                if (sqlCECom != null)
                {
                    if (sqlCECom.State == ConnectionState.Open)
                        sqlCECom.Close();
                    sqlCECom.Dispose();
                }
            }
            
            // When TELREVEX.traceDuration is set, the elapsed milliseconds for the whole call,
            // schema update included, are logged.
            if (TELREVEX.traceDuration)
            {
                int duration = (Environment.TickCount & Int32.MaxValue) - t0;
                TELREVEX.AjouteDebug("Connect: duration of SQL: " + duration.ToString() + "ms");
            }

            return result;
        }

        /// <summary>
        /// Creates the options record for company_ID and returns it as read back from the database.
        /// It inserts a bare mainOptions row, then saves either the options of masterCompany_ID or
        /// a default-constructed object, and reloads. The insert's connection is closed before
        /// chargeOptions and sauveOptions run, and those calls are outside any try here.
        /// </summary>
        public everyWhereDatabase.TELREVEXOptionsEVW CreateOptionsCE(int company_ID, int masterCompany_ID)
        {
            SqlCeConnection sqlCECom = null;
            int t0 = Environment.TickCount & Int32.MaxValue;
            everyWhereDatabase.TELREVEXOptionsEVW myOptions = null;

            try
            {
                // connexion a la base
                sqlCECom = new SqlCeConnection(myConnectionString);
                if (sqlCECom != null)
                {
                    sqlCECom.Open();

                    string myQuery = "INSERT INTO mainOptions([company_ID]) VALUES (";
                    // company_ID goes into the SQL as a quoted literal, and the insert runs
                    // without looking for an existing row for that company.
                    myQuery = myQuery + "'" + company_ID + "');";

                    SqlCeCommand sqlCeCmd = new SqlCeCommand(myQuery);
                    sqlCeCmd.Connection = sqlCECom;
                    sqlCeCmd.ExecuteNonQuery();
                    sqlCeCmd.Dispose();
                }
            }
            catch (Exception e)
            {
                // A failed insert is logged and kept in error, but the method still goes on to
                // save and reload options.
                error = e.Message;
                TELREVEX.AjouteDebug("CreateOptionsCE error=" + error);
            }
            finally
            {
                if (sqlCECom != null)
                {
                    if (sqlCECom.State == ConnectionState.Open)
                        sqlCECom.Close();
                    sqlCECom.Dispose();
                }
            }

            if (TELREVEX.traceDuration)
            {
                int duration = (Environment.TickCount & Int32.MaxValue) - t0;
                TELREVEX.AjouteDebug("CreateOptions: duration of SQL: " + duration.ToString() + "ms");
            }

            // Example: masterCompany_ID 12 → the options loaded for company 12 are saved under
            // company_ID; 0 → a new TELREVEXOptionsEVW with its constructor defaults is saved
            // instead.
            if (masterCompany_ID != 0)
            {
                myOptions = chargeOptions(masterCompany_ID, false);
                sauveOptions(myOptions, company_ID);
            }
            else
            {
                myOptions = new everyWhereDatabase.TELREVEXOptionsEVW();
                sauveOptions(myOptions, company_ID);
            }

            // The returned object is loaded again after saving, not the instance just saved, so it
            // reflects what sauveOptions actually stored.
            myOptions = chargeOptions(company_ID, false);
            return myOptions;
        }
    }
}
