/*
 * Gives a partial class its SQL Server data access: each public method that takes no connection
 * opens its own from myConnectionString (myConnectionStringRead for the channel list), runs its
 * commands, and closes and disposes it in a finally block. Most of these methods keep failures
 * from reaching the caller, either by storing the message in the shared error field, by logging it
 * through TELREVEX.AjouteDebug, or both, so callers have to inspect error to notice a failure. The
 * schema helpers and TVTIPTVChannelDelete1SQL instead take an already open connection by ref and
 * leave opening and closing to the caller. The maintenance methods empty whole tables or the rows
 * tied to one id, and several time themselves with TickCount when TELREVEX.traceDuration is set.
 */
#pragma warning disable 168
#pragma warning disable 219
namespace QuaviZo.sources {

	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Collections.Generic;
	
	public partial class BraraLinLocalDatabase
	{

		/// <summary>
		/// Looks up a server by its Company name in Serveurs. If found, it stores the new key and
		/// sets Problem back to '0'; otherwise it inserts a new row. Returns the compteur of the
		/// matching or newly inserted row, or 0 on any error.
		/// </summary>
		public int findServeur2SQL( string serveurName, string key)
		{
			// Holds the result; it is overwritten for every row read, so after the loop it is the
			// matching row's compteur when found, and otherwise the insert branch replaces it with
			// the new identity.
			int compteur = 0; 


			// Starts as null so the finally block can tell whether a connection was ever created.
			SqlConnection myConnection = null;
			try
			{
				myConnection = new SqlConnection(myConnectionString);
				if (null != myConnection)
				{
					myConnection.Open();

					// Every row is read and the name comparison is done in C#, as an ordinal,
					// case-sensitive string equality.
					string sqlText = "SELECT * FROM Serveurs;";

					SqlCommand myCommand = new SqlCommand(sqlText);
					myCommand.Connection = myConnection;

					string cNamecheck = "";
					bool found = false;
					SqlDataReader myReader = myCommand.ExecuteReader();
					while (myReader.Read())
					{
						// A NULL Company reads as an empty string through DBNull's ToString, so an
						// empty serveurName can match such a row.
						cNamecheck = myReader["Company"].ToString();
						string cCompteur = myReader["compteur"].ToString();
						// Reset before parsing so that a compteur that myIntParse cannot handle
						// leaves 0 rather than the previous row's value.
						compteur = 0;
						try
						{
							compteur = myIntParse(cCompteur);
						}
						catch
						{
						}
						// The first matching row wins; later rows with the same Company are never
						// seen.
						if (serveurName == cNamecheck)
						{
							found = true;
							break;
						}
					}

					// The reader must be closed before another command runs on this connection,
					// because a SqlConnection allows only one open reader unless multiple active
					// result sets are enabled.
					myReader.Close();
					myReader.Dispose();
					if (found)
					{
						// update the server info
						sqlText = "UPDATE Serveurs SET Serveurs.[key1]=@key1,Serveurs.[Problem]='0'";
						// The update targets the row by its compteur, not by name, so only the
						// first matching row gets the new key and Problem reset.
						sqlText += " WHERE ((Serveurs.compteur)=@compteur);";

						myCommand = new SqlCommand(sqlText);
						myCommand.Parameters.Add("@compteur", SqlDbType.Int).Value = compteur;
						// A null or empty key is stored as an empty string with a fixed size of
						// 255.
						if (key == null || key == "")
							myCommand.Parameters.Add("@key1",SqlDbType.NVarChar,255).Value = "";
						else
						{
							int keylen = key.Length;
							keylen = keylen + 1;
							// The size is twice the length plus one, which is always larger than
							// the string; for a key "abc" the size is (3 + 1) * 2 = 8.
							myCommand.Parameters.Add("@key1",SqlDbType.NVarChar,keylen * 2).Value = key;
						}
						myCommand.Connection = myConnection;
						myCommand.ExecuteNonQuery();
						myCommand.Dispose();
					}
					else
					{
						// Add new record
						sqlText = "INSERT INTO Serveurs([Company],[key1]) VALUES (";
						sqlText += "@Company," ;
						sqlText += "@key1);" ;

						myCommand = new SqlCommand(sqlText);
						if (serveurName == null || serveurName == "")
							myCommand.Parameters.Add("@Company",SqlDbType.NVarChar,255).Value = "";
						else
						{
							int len = serveurName.Length;
							len = len + 1;
							// Same sizing as the key; a server name "srv1" gives (4 + 1) * 2 = 10.
							myCommand.Parameters.Add("@Company",SqlDbType.NVarChar,len * 2).Value = serveurName;
						}

						if (key == null || key == "")
							myCommand.Parameters.Add("@key1",SqlDbType.NVarChar,255).Value = "";
						else
						{
							int keylen = key.Length;
							keylen = keylen + 1;
							myCommand.Parameters.Add("@key1",SqlDbType.NVarChar,keylen * 2).Value = key;
						}

						myCommand.Connection = myConnection;
						myCommand.ExecuteNonQuery();
						// Reusing the same command and connection runs the identity query in the
						// same session as the insert; the parameters stay attached but the new
						// text does not refer to them.
						myCommand.CommandText = "Select @@Identity";
						compteur = Convert.ToInt32(myCommand.ExecuteScalar());
						myCommand.Dispose();
					}


				}
			}
			catch (Exception err)
			{
				// Any failure, including one after a successful insert, makes the method return 0,
				// so 0 is the caller's only failure signal besides error.
				error = "findServeur2CE " + err.Message;
				compteur = 0;
			}
			finally
			{
				// Close the connection.
				if (null != myConnection &&  myConnection.State == ConnectionState.Open)
					myConnection.Close();
			}
			return compteur;
		}

		public void resetJournalModifSQL()
		{
			SqlConnection myConnection = null;
			// Masking with Int32.MaxValue clears the sign bit so the start tick is non-negative;
			// the elapsed time is the difference taken at the end.
			int startTime = System.Environment.TickCount & Int32.MaxValue;
			try
			{
				myConnection = new SqlConnection (myConnectionString);
				if (null != myConnection) 
				{
					myConnection.Open ();

					// Journal is emptied before JournalModif; if the first delete throws, the
					// second never runs and JournalModif keeps its rows.
					string sqlText = "DELETE FROM Journal;";
					SqlCommand myCommand = new SqlCommand(sqlText);
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();

					sqlText = "DELETE FROM JournalModif;";
					SqlCommand myCommand2 =  new SqlCommand(sqlText);
					myCommand2.Connection = myConnection;
					myCommand2.ExecuteNonQuery();
					myCommand2.Dispose();
				}
			}
			catch (Exception err)
			{
				TELREVEX.AjouteDebug("resetJournalModif error: " + err.Message);
			}
			finally
			{
				// Close the connection.
				if (null != myConnection) 
				{
					if (myConnection.State == ConnectionState.Open)
						myConnection.Close ();
					myConnection.Dispose();
				}
			}
			// Runs after try and finally, so the duration is logged even when a delete failed.
			if (TELREVEX.traceDuration)
			{
				int endTime = (System.Environment.TickCount & Int32.MaxValue) - startTime;
				TELREVEX.AjouteDebug ("resetJournalModif: duration of SQL: " + endTime.ToString() + "ms");
			}

		}

		/// <summary>
		/// Empties the Jobs table; failures are only logged and are not stored in error.
		/// </summary>
		public void clearJobsSQL()
		{
			SqlConnection myConnection = null;
			int startTime = System.Environment.TickCount & Int32.MaxValue;
			try
			{
				myConnection = new SqlConnection (myConnectionString);
				if (null != myConnection) 
				{
					myConnection.Open ();

					string sqlText = "DELETE FROM Jobs;";
					SqlCommand myCommand = new SqlCommand(sqlText);
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();

				}
			}
			catch (Exception err)
			{
				TELREVEX.AjouteDebug("clearJobs error: " + err.Message);
			}
			finally
			{
				// Close the connection.
				if (null != myConnection) 
				{
					if (myConnection.State == ConnectionState.Open)
						myConnection.Close ();
					myConnection.Dispose();
				}
			}
			if (TELREVEX.traceDuration)
			{
				int endTime = (System.Environment.TickCount & Int32.MaxValue) - startTime;
				TELREVEX.AjouteDebug ("clearJobs: duration of SQL: " + endTime.ToString() + "ms");
			}

		}
		/// <summary>
		/// Removes every row whose numId equals id from the four Rens tables, one command after
		/// another on a single connection.
		/// </summary>
		public void clearInfosIDSQL(int id)
		{
			SqlConnection myConnection = null;
			int startTime = System.Environment.TickCount & Int32.MaxValue;
			try
			{
				myConnection = new SqlConnection (myConnectionString);
				if (null != myConnection) 
				{
					myConnection.Open ();

					// Each delete takes effect on its own, so an exception partway leaves the
					// tables before it already cleared and the ones after it untouched.
					string sqlText = "DELETE FROM RensDate WHERE (((RensDate.numId)=@id));";
					SqlCommand myCommand = new SqlCommand(sqlText);
					myCommand.Parameters.Add("@id", SqlDbType.Int).Value = id;
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();

					sqlText = "DELETE FROM RensNum WHERE (((RensNum.numId)=@id));";
					myCommand = new SqlCommand(sqlText);
					myCommand.Parameters.Add("@id", SqlDbType.Int).Value = id;
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();

					sqlText = "DELETE FROM RensString WHERE (((RensString.numId)=@id));";
					myCommand = new SqlCommand(sqlText);
					myCommand.Parameters.Add("@id", SqlDbType.Int).Value = id;
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();

					sqlText = "DELETE FROM RensMemo WHERE (((RensMemo.numId)=@id));";
					myCommand = new SqlCommand(sqlText);
					myCommand.Parameters.Add("@id", SqlDbType.Int).Value = id;
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();
				}
			}
			catch (Exception err)
			{
				TELREVEX.AjouteDebug("clearJobs error: " + err.Message);
			}
			finally
			{
				// Close the connection.
				if (null != myConnection) 
				{
					if (myConnection.State == ConnectionState.Open)
						myConnection.Close ();
					myConnection.Dispose();
				}
			}
			if (TELREVEX.traceDuration)
			{
				int endTime = (System.Environment.TickCount & Int32.MaxValue) - startTime;
				TELREVEX.AjouteDebug ("clearJobs: duration of SQL: " + endTime.ToString() + "ms");
			}

		}

		
		/// <summary>
		/// Returns every channel ordered by name; on an error the list holds whatever rows were
		/// read before the failure, and error holds the message.
		/// </summary>
		public List<IPTVChannel> getIPTVChannelsListSQL(int company_ID)
		{
			List<IPTVChannel> usr = new List<IPTVChannel>();

			SqlConnection myConnection = null;
			try
			{
				myConnection = new SqlConnection(myConnectionStringRead);
				if (null != myConnection)
				{
					myConnection.Open();

					string myQuery  =  "SELECT * FROM IPTVChannels ORDER BY IPTVChannels.name;";

					SqlCommand myCommand = new SqlCommand(myQuery);

					myCommand.Connection = myConnection;

					SqlDataReader myReader = myCommand.ExecuteReader();

					while (myReader.Read())
					{
						IPTVChannel myUser1 = new IPTVChannel();
						// Columns are read by position, so this relies on IPTVChannels listing
						// compteur, number, name and logo in that order; a NULL column leaves the
						// field at its IPTVChannel default.
						if (!myReader.IsDBNull(0))
						{
							myUser1.compteur = myReader.GetInt32(0);
						}

						if (!myReader.IsDBNull(1))
						{
							myUser1.number = myReader.GetInt32(1);
						}

						if (!myReader.IsDBNull(2))
						{
							myUser1.name = myReader.GetString(2);
						}

						if (!myReader.IsDBNull(3))
						{
							myUser1.logo = myReader.GetString(3);
						}

						usr.Add(myUser1);
					}
					myReader.Close();
					myReader.Dispose();
				}
			}
			catch (Exception err)
			{
				error = err.Message;
				TELREVEX.AjouteDebug("getIPTVChannelsListCE: error:" + error);
			}
			finally
			{
				// Close the connection.
				if (null != myConnection)
				{
					if (myConnection.State == ConnectionState.Open)
						myConnection.Close();
					myConnection.Dispose();
				}
			}
			return usr;
		}
		
	
		/// <summary>
		/// Overwrites name, logo and number of the row whose compteur equals user.compteur; an
		/// unknown compteur changes no row and raises nothing.
		/// </summary>
		public void TVTIPTVChannelUpdateSQL(IPTVChannel user)
		{
			SqlConnection myConnection = null;
			try
			{
				myConnection = new SqlConnection(myConnectionString);
				if (null != myConnection)
				{
					myConnection.Open();

					string myQuery = "UPDATE IPTVChannels SET ";
					myQuery += "IPTVChannels.[name]=@name,";
					myQuery += "IPTVChannels.[logo]=@logo,";
					myQuery += "IPTVChannels.[number]=@number";

					myQuery += " WHERE ((IPTVChannels.compteur)=@compteur);";

					// Logs the SQL text, not the parameter values, on every call.
					TELREVEX.AjouteDebug("TVTIPTVChannelUpdate:" + myQuery);
					SqlCommand myCommand = new SqlCommand(myQuery);
					myCommand.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = user.name;
					myCommand.Parameters.Add("@logo", SqlDbType.NVarChar, 50).Value = user.logo;
					// AddWithValue infers the SQL type from the C# type of number and compteur.
					myCommand.Parameters.AddWithValue("@number", user.number);
					myCommand.Parameters.AddWithValue("@compteur", user.compteur);

					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();
				}
				// Returning inside try still runs the finally block, which closes and disposes the
				// connection.
				return;
			}
			catch (Exception err)
			{
				error = err.Message;
				return;
			}
			finally
			{
				// Close the connection.
				if (null != myConnection) 
				{
					if (myConnection.State == ConnectionState.Open)
						myConnection.Close ();
					myConnection.Dispose();
				}
			}
		}

		/// <summary>
		/// Uses the caller's open connection and has no error handling, so exceptions reach the
		/// caller; an id with no row deletes nothing without error.
		/// </summary>
		public void TVTIPTVChannelDelete1SQL(ref SqlConnection myConnection, int id)
		{
			string sqlText = "DELETE FROM IPTVChannels WHERE (((IPTVChannels.compteur)=@id));";
			SqlCommand myCommand = new SqlCommand(sqlText);
			myCommand.Parameters.Add("@id", SqlDbType.Int).Value = id;
			myCommand.Connection = myConnection;
			myCommand.ExecuteNonQuery();
			myCommand.Dispose();
		}


		/// <summary>
		/// Wraps TVTIPTVChannelDelete1SQL with its own connection and records any failure in error.
		/// </summary>
		public void TVTIPTVChannelDeleteSQL(int id)
		{
			SqlConnection myConnection = null;
			try 
			{
				myConnection = new SqlConnection (myConnectionString);
				if (null != myConnection) 
				{
					myConnection.Open ();
					TVTIPTVChannelDelete1SQL(ref myConnection, id);
				}
				return;
			}
			catch (Exception err) 
			{
				error = err.Message;
				return;
			}
			finally
			{
				// Close the connection.
				if (null != myConnection) 
				{
					if (myConnection.State == ConnectionState.Open)
						myConnection.Close ();
					myConnection.Dispose();
				}
			}
		}
		
		/// <summary>
		/// Inserts a channel and writes the generated identity back into user.compteur, so the
		/// caller's object carries its new key afterwards.
		/// </summary>
		public void TVTIPTVChannelAddSQL(IPTVChannel user)
		{
			SqlConnection myConnection = null;
			try
			{
				myConnection = new SqlConnection(myConnectionString);
				if (null != myConnection)
				{
					myConnection.Open();

					string myQuery = "INSERT INTO IPTVChannels([name],[logo],[number]) VALUES (";
					myQuery += "@name," ;
					myQuery += "@logo," ;
					myQuery += "@number);" ;
					TELREVEX.AjouteDebug("TVTIPTVChannelAdd:" + user.name);
					// Nulls are replaced in the caller's object itself, because a parameter whose
					// Value is null is treated by SqlClient as not supplied.
					if (user.name == null)
						user.name = "";
					if (user.logo == null)
						user.logo = "";
					SqlCommand myCommand = new SqlCommand(myQuery);

					myCommand.Parameters.Add("@name",SqlDbType.NVarChar,50).Value = user.name;
					myCommand.Parameters.Add("@logo",SqlDbType.NVarChar,50).Value = user.logo;
					myCommand.Parameters.AddWithValue("@number", user.number);

					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					string myQuery2 = "Select @@Identity";

					myCommand.CommandText = myQuery2;
					// If the insert or this query throws, user.compteur keeps its old value and
					// only error reports the failure.
					user.compteur = Convert.ToInt32(myCommand.ExecuteScalar());

					myCommand.Dispose();

				}
				return;
			}
			catch (Exception err)
			{
				error = err.Message;
				return;
			}
			finally
			{
				// Close the connection.
				if (null != myConnection)
				{
					if (myConnection.State == ConnectionState.Open)
						myConnection.Close();
					myConnection.Dispose();
				}
			}
		}


		/// <summary>
		/// Empties the media, Rens, schedule, user, journal and job tables; in Companies and
		/// mainOptions only the rows for myCompanyID survive, so that id matters only to those two
		/// deletes.
		/// </summary>
		public void resetDatabaseSQL(int myCompanyID)
		{
			SqlConnection myConnection = null;
			int startTime = System.Environment.TickCount & Int32.MaxValue;
			try 
			{
				myConnection = new SqlConnection (myConnectionString);
				if (null != myConnection) 
				{
					myConnection.Open ();

					// The deletes run in this fixed order, and the first one that throws stops the
					// sequence, leaving every later table untouched.
					string sqlText = "DELETE FROM MediaItems;";
					SqlCommand myCommand = new SqlCommand(sqlText);
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();

					sqlText = "DELETE FROM RensDate;";
					myCommand = new SqlCommand(sqlText);
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();

					sqlText = "DELETE FROM RensNum;";
					myCommand = new SqlCommand(sqlText);
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();

					sqlText = "DELETE FROM RensString;";
					myCommand = new SqlCommand(sqlText);
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();

					sqlText = "DELETE FROM RensMemo;";
					myCommand = new SqlCommand(sqlText);
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();

					sqlText = "DELETE FROM Schedules;";
					myCommand = new SqlCommand(sqlText);
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();

					sqlText = "DELETE FROM ScheduleLevels;";
					myCommand = new SqlCommand(sqlText);
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();

					sqlText = "DELETE FROM ScheduleGroups;";
					myCommand = new SqlCommand(sqlText);
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();

					sqlText = "DELETE FROM ScheduleElements;";
					myCommand = new SqlCommand(sqlText);
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();

					sqlText = "DELETE FROM ScheduleElementItems;";
					myCommand = new SqlCommand(sqlText);
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();

					// Under SQL NULL comparison rules, rows whose companyID is NULL do not satisfy
					// <> and are kept.
					sqlText = "DELETE FROM Companies WHERE ((Companies.companyID)<>@companyID);";
					myCommand = new SqlCommand(sqlText);
					myCommand.Parameters.Add("@companyID", SqlDbType.Int).Value = myCompanyID;
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();

					sqlText = "DELETE FROM users;";
					myCommand = new SqlCommand(sqlText);
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();

					sqlText = "DELETE  FROM usersLog;";
					myCommand = new SqlCommand(sqlText);
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();

					sqlText = "DELETE FROM usersOptions;";
					myCommand = new SqlCommand(sqlText);
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();

					// Same comparison as for Companies, so mainOptions rows with a NULL company_ID
					// are kept as well.
					sqlText = "DELETE FROM mainOptions WHERE ((mainOptions.company_ID)<>@companyID);";
					myCommand = new SqlCommand(sqlText);
					myCommand.Parameters.Add("@companyID", SqlDbType.Int).Value = myCompanyID;
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();

					sqlText = "DELETE FROM Journal;";
					myCommand = new SqlCommand(sqlText);
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();

					sqlText = "DELETE FROM JournalModif;";
					myCommand = new SqlCommand(sqlText);
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();

					sqlText = "DELETE FROM Jobs;";
					myCommand = new SqlCommand(sqlText);
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();
				}
			}
			catch (Exception err) 
			{
				error = err.Message;
				TELREVEX.AjouteDebug("resetDatabaseCE: error:" + error);
			}
			finally
			{
				// Close the connection.
				if (null != myConnection) 
				{
					if (myConnection.State == ConnectionState.Open)
						myConnection.Close ();
					myConnection.Dispose();
				}
			}
			if (TELREVEX.traceDuration)
			{
				int endTime = (System.Environment.TickCount & Int32.MaxValue) - startTime;
				TELREVEX.AjouteDebug ("resetDatabase: duration of SQL: " + endTime.ToString() + "ms");
			}

		}

		/// <summary>
		/// Checks the connection's schema metadata for a table with the given name; the caller owns
		/// the open connection.
		/// </summary>
		public bool DoesTableExistSQL(ref SqlConnection myConnection, string tblName)
		{
			bool br = false;
			String[] Restrictions = new String[3];
			// Index 2 of the Tables restrictions is the table name; the other entries stay null,
			// which leaves catalog, owner and type unrestricted, so a match in any schema counts.
			Restrictions[2] = tblName;
			DataTable dt;
			dt = myConnection.GetSchema("Tables", Restrictions);
			if (dt.Rows.Count == 0)
			{
				br = false;
			}
			else
			{
				br = true;
			}
			dt.Dispose();
			return br;
		}
		
		/// <summary>
		/// Reads at most one row only to get the column set of tblName, then checks whether fldName
		/// is among the columns.
		/// </summary>
		public bool DoesFieldExistSQL(ref SqlConnection myConnection, string tblName, string fldName)
		{
			bool br=false;
			DataTable myTable = new DataTable();
			// The table name is concatenated into the query text, so it must be a valid
			// identifier; a missing table makes Fill throw to the caller.
			SqlDataAdapter myda = new SqlDataAdapter("Select TOP 1 * from " + tblName,myConnection);
			// Fill builds the columns from the result schema even when the table has no rows, so
			// an empty table still reports its fields.
			myda.Fill(myTable);
			if (myTable.Columns.IndexOf(fldName) == -1)
			{
				br = false;
			}
			else
			{
				br = true;
			}
			myTable.Dispose();
			return br;
		}
		
		
		/// <summary>
		/// Creates a table whose only column is an integer identity primary key starting at 1 in
		/// steps of 1; other columns are added through createFieldSQL.
		/// </summary>
		public void createTableSQL(ref SqlConnection myConnection,string tableName, string indexName)
		{
			// An existing table is left exactly as it is, even if its key column has another name.
			if(!DoesTableExistSQL(ref myConnection,tableName))
			{
				string sqlText = "CREATE TABLE " + tableName + " ([" + indexName + "] INTEGER IDENTITY(1,1) PRIMARY KEY);";
				SqlCommand myCommand = new SqlCommand(sqlText);
				myCommand.Connection = myConnection;
				myCommand.ExecuteNonQuery();
				myCommand.Dispose();
			}
		}	

		/// <summary>
		/// Adds a column when it is missing; fieldType is raw SQL type text, so a field "f" of type
		/// "NVARCHAR(50)" on table T gives "ALTER TABLE T ADD [f] NVARCHAR(50);".
		/// </summary>
		public void createFieldSQL(ref SqlConnection myConnection,string tableName, string fieldName, string fieldType)
		{
			try
			{
				if(!DoesFieldExistSQL(ref myConnection, tableName, fieldName))
				{
					string sqlText = "ALTER TABLE " + tableName + " ADD [" + fieldName + "] " + fieldType + ";" ;

					SqlCommand myCommand = new SqlCommand(sqlText);
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();
				}
			}			
			catch (Exception err) 
			{
				// Unlike createTableSQL, failures here, including a missing table, are stored in
				// error and logged rather than thrown.
				error = err.Message;
				TELREVEX.AjouteDebug (error);
			}
		}
		
		/// <summary>
		/// Sets masterLevel on the ScheduleLevels row with the given compteur; a compteur with no
		/// row changes nothing and is not reported.
		/// </summary>
		public void updateSLLEltSQL(int compteur,int level)
		{
			SqlConnection myConnection = null;
			try 
			{
				myConnection = new SqlConnection(myConnectionString);

				if (null != myConnection) 
				{
					myConnection.Open ();

					string sqlText = "UPDATE ScheduleLevels SET ScheduleLevels.[masterLevel]=@level WHERE ((ScheduleLevels.[compteur])=@compteur);";

					SqlCommand myCommand = new SqlCommand(sqlText);
					myCommand.Parameters.Add("@level", SqlDbType.Int).Value = level;
					myCommand.Parameters.Add("@compteur", SqlDbType.Int).Value = compteur;
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();

				}
				return ;
			}
			catch (Exception err) 
			{
				// The message is logged only when it is not null, but it is stored in error either
				// way.
				if (err.Message != null)
					TELREVEX.AjouteDebug("updateSLLEltSQL error:" + err.Message);
				error = err.Message;
				return ;
			}
			finally
			{
				// Close the connection.
				if (null != myConnection) 
				{
					if (myConnection.State == ConnectionState.Open)
						myConnection.Close ();
					myConnection.Dispose();
				}
			}
		}
		
		/// <summary>
		/// Same update as updateSLLEltSQL, applied to the MediaItems row with the given compteur.
		/// </summary>
		public void updateMILEltSQL(int compteur,int level)
		{
			SqlConnection myConnection = null;
			try 
			{
				myConnection = new SqlConnection(myConnectionString);
				
				if (null != myConnection) 
				{
					myConnection.Open ();
					
					string sqlText = "UPDATE MediaItems SET MediaItems.[masterLevel]=@level WHERE ((MediaItems.[compteur])=@compteur);";

					SqlCommand myCommand = new SqlCommand(sqlText);
					myCommand.Parameters.Add("@level", SqlDbType.Int).Value = level;
					myCommand.Parameters.Add("@compteur", SqlDbType.Int).Value = compteur;
					myCommand.Connection = myConnection;
					myCommand.ExecuteNonQuery();
					myCommand.Dispose();
					
				}
				return ;
			}
			catch (Exception err) 
			{
				// Logs under the method's own name before storing the message in error.
				if (err.Message != null)
					TELREVEX.AjouteDebug("updateMILEltSQL error:" + err.Message);
				error = err.Message;
				return ;
			}
			finally
			{
				// Close the connection.
				if (null != myConnection) 
				{
					if (myConnection.State == ConnectionState.Open)
						myConnection.Close ();
					myConnection.Dispose();
				}
			}
		}
		
		
		
	}
}
