/*
 * Writes station, customer and per-company option records to the database, and reads station lists
 * and options back. Each public method first hands the call to a CE or SQL counterpart when typeDB
 * is 1 or 2. Only otherwise does it run its own OleDb code, which opens a fresh connection from
 * myConnectionString, runs its command or commands and closes the connection in finally. Failures
 * are not thrown to the caller. The exception message goes into the shared error field, and the
 * method returns false, 0, an empty or partial string, or an options object. Most OleDb paths do
 * nothing unless ok equals 1, and within this code chargeOptions is where ok becomes 1, after it
 * reads a mainOptions row.
 */
using System;
using System.Data.OleDb;
using System.Data;

namespace everyWhereDatabase
{


	public partial class BraraLinEveryWhereDatabase
	{
		/// <summary>
		/// Overwrites the maintenance fields, Level and S1 to S6 of the Computers row whose
		/// counterID matches computer.counterID.
		/// </summary>
		public bool saveComputer(BraraLinResponseComputersEVW computer)
		// update computer data
		{
			// typeDB 1 and 2 hand the whole call to the CE and SQL variants; any other value falls
			// through to the OleDb code below, and every public method here repeats this split.
			if (typeDB==1)
				return saveComputerCE(computer);
			if (typeDB==2)
				return saveComputerSQL(computer);

			OleDbConnection squidSqlConnection = null;
			bool res = false;

			if (ok!=1) // no database opened
				return res;

			try
			{
				squidSqlConnection = new OleDbConnection(myConnectionString);
				if (squidSqlConnection != null)
				{
					squidSqlConnection.Open();

					// OleDb binds ? markers by position, not by name, so the eleven parameters
					// below must be added in exactly this column order; the @ names are only
					// labels.
					string sqlCommand = "UPDATE Computers SET [MaintenanceType]=?,[Level]=?,[MaintenanceLogin]=?,[MaintenancePassword]=?,[MaintenanceName]=?,[S1]=?,[S2]=?,[S3]=?,[S4]=?,[S5]=?,[S6]=?";
					// counterID goes into the text directly rather than as a parameter, so it adds
					// no ? marker to the count.
					sqlCommand = sqlCommand + " WHERE (([counterID])=" + computer.counterID + ");";

					OleDbCommand cmd = new OleDbCommand(sqlCommand);

					// Prefixing with an empty string turns the value into text, and turns a null
					// into an empty string, before it is bound.
					cmd.Parameters.AddWithValue("@MaintenanceType", "" + computer.MaintenanceType);
					cmd.Parameters.AddWithValue("@Level", "" + computer.level);

					// MaintenanceLogin can be empty
					if ((computer.MaintenanceLogin == null) || (computer.MaintenanceLogin == ""))
					{
						// Null or empty text is bound as an empty string with a declared size of
						// 255.
						cmd.Parameters.Add("@MaintenanceLogin", OleDbType.Char, 255).Value = "";
					}
					else
					{
						// The declared size is twice the length plus one: a 4-character login
						// gives len 5 and a size of 10. The same rule serves the other non-empty
						// text parameters here and in the methods below, apart from sauveOptions,
						// which always declares 255.
						int len = computer.MaintenanceLogin.Length;
						len = len + 1;
						cmd.Parameters.Add("@MaintenanceLogin", OleDbType.Char, (len*2)).Value = computer.MaintenanceLogin;
					}
					// MaintenancePassword can be empty
					if ((computer.MaintenancePassword == null) || (computer.MaintenancePassword == ""))
					{
						cmd.Parameters.Add("@MaintenancePassword", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.MaintenancePassword.Length;
						len = len + 1;
						cmd.Parameters.Add("@MaintenancePassword", OleDbType.Char, (len*2)).Value = computer.MaintenancePassword;
					}
					// MaintenanceName can be empty
					if ((computer.MaintenanceName == null) || (computer.MaintenanceName == ""))
					{
						cmd.Parameters.Add("@MaintenanceName", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.MaintenanceName.Length;
						len = len + 1;
						cmd.Parameters.Add("@MaintenanceName", OleDbType.Char, (len*2)).Value = computer.MaintenanceName;
					}


					// S1 can be empty
					if ((computer.S1 == null) || (computer.S1 == ""))
					{
						// S1 to S6 follow the same empty or non-empty pattern. S1 is also written
						// by saveComputerScheduleLevel and S3 by metAJourDateDerniereActivite, so
						// whichever call runs last decides the stored value.
						cmd.Parameters.Add("@S1", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.S1.Length;
						len = len + 1;
						cmd.Parameters.Add("@S1", OleDbType.Char, (len*2)).Value = computer.S1;
					}
					// S2 can be empty
					if ((computer.S2 == null) || (computer.S2 == ""))
					{
						cmd.Parameters.Add("@S2", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.S2.Length;
						len = len + 1;
						cmd.Parameters.Add("@S2", OleDbType.Char, (len*2)).Value = computer.S2;
					}
					// S3 can be empty
					if ((computer.S3 == null) || (computer.S3 == ""))
					{
						cmd.Parameters.Add("@S3", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.S3.Length;
						len = len + 1;
						cmd.Parameters.Add("@S3", OleDbType.Char, (len*2)).Value = computer.S3;
					}
					// S4 can be empty
					if ((computer.S4 == null) || (computer.S4 == ""))
					{
						cmd.Parameters.Add("@S4", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.S4.Length;
						len = len + 1;
						cmd.Parameters.Add("@S4", OleDbType.Char, (len*2)).Value = computer.S4;
					}
					// S5 can be empty
					if ((computer.S5 == null) || (computer.S5 == ""))
					{
						cmd.Parameters.Add("@S5", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.S5.Length;
						len = len + 1;
						cmd.Parameters.Add("@S5", OleDbType.Char, (len*2)).Value = computer.S5;
					}
					// S6 can be empty
					if ((computer.S6 == null) || (computer.S6 == ""))
					{
						cmd.Parameters.Add("@S6", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.S6.Length;
						len = len + 1;
						cmd.Parameters.Add("@S6", OleDbType.Char, (len*2)).Value = computer.S6;
					}

					// The command gets its connection only here, after all parameters are added;
					// it must be set before ExecuteNonQuery runs.
					cmd.Connection = squidSqlConnection;

					// Execute the Update
					cmd.ExecuteNonQuery();

					cmd.Dispose();

					// Reached only when ExecuteNonQuery did not throw; an update that matches no
					// counterID still yields true.
					res=true;
				}
			}
			catch (Exception e)
				{
					// The message is kept in the shared error field for the caller to read, and
					// res stays false.
					error = e.Message;
				}
			finally
			{
				// Runs on success and failure alike; the state check skips Close when Open never
				// succeeded.
				if ((squidSqlConnection != null) && (squidSqlConnection.State == System.Data.ConnectionState.Open))
				{
					squidSqlConnection.Close();
				}
			}

			return res;
		}


		/// <summary>
		/// Stamps the current local time into column S3 of the Computers row idComputer, with ",
		/// Stop" appended when stop is true; it returns nothing, so failures show only through
		/// error.
		/// </summary>
		public void metAJourDateDerniereActivite(int idComputer, bool stop)
		// update computer data
		{
			if (typeDB==1)
				{ metAJourDateDerniereActiviteCE(idComputer, stop); return; }
			if (typeDB==2)
				{ metAJourDateDerniereActiviteSQL(idComputer, stop); return; }

			OleDbConnection squidSqlConnection = null;

			if (ok!=1) // no database opened
				return;

			try
			{
				squidSqlConnection = new OleDbConnection(myConnectionString);
				if (squidSqlConnection != null)
				{
					squidSqlConnection.Open();

					string sqlCommand = "UPDATE Computers SET [S3]=?";
					sqlCommand = sqlCommand + " WHERE (([counterID])=" + idComputer + ");";

					OleDbCommand cmd = new OleDbCommand(sqlCommand);


					DateTime now = DateTime.Now;
					// The fr-FR culture is passed to ToString so the stamp does not depend on the
					// machine's own culture settings.
					System.Globalization.CultureInfo newCulture= new System.Globalization.CultureInfo("fr-FR");

					// "dd-MM-yyyy HH:mm" yields 16 characters, or 22 with ", Stop"; len is then 17
					// or 23, and the declared size is 34 or 46.
					string strDate = now.ToString("dd-MM-yyyy HH:mm", newCulture);
					if (stop==true)
						strDate = strDate + ", Stop";
					int len = strDate.Length;
					len = len + 1;
					cmd.Parameters.Add("@S3", OleDbType.Char, (len*2)).Value = strDate;
					cmd.Connection = squidSqlConnection;

					// Execute the Update
					cmd.ExecuteNonQuery();

					cmd.Dispose();
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			finally
			{
				if ((squidSqlConnection != null) && (squidSqlConnection.State == System.Data.ConnectionState.Open))
				{
					squidSqlConnection.Close();
				}
			}
		}


		/// <summary>
		/// Sets Level and the level name in S1 for one Computers row; idLevel is written into the
		/// text as a quoted literal, while leveName goes through the single ? parameter.
		/// </summary>
		public bool saveComputerScheduleLevel(int idComputer, int idLevel, string leveName)
		// update computer schedule level
		{
			if (typeDB==1)
				return saveComputerScheduleLevelCE(idComputer, idLevel, leveName);
			if (typeDB==2)
				return saveComputerScheduleLevelSQL(idComputer, idLevel,leveName);

			OleDbConnection squidSqlConnection = null;
			bool res = false;

			if (ok!=1) // no database opened
				return res;

			try
			{
				squidSqlConnection = new OleDbConnection(myConnectionString);
				if (squidSqlConnection != null)
				{
					squidSqlConnection.Open();

					string sqlCommand = "UPDATE Computers SET [Level]='" + idLevel +"',[S1]=?";
					sqlCommand = sqlCommand + " WHERE (([counterID])=" + idComputer + ");";

					OleDbCommand cmd = new OleDbCommand(sqlCommand);

					// A null or empty name stores an empty S1 instead of keeping the old one.
					if ((leveName == null) || (leveName == ""))
					{
						cmd.Parameters.Add("@S1", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = leveName.Length;
						len = len + 1;
						cmd.Parameters.Add("@S1", OleDbType.Char, (len*2)).Value = leveName;
					}

					cmd.Connection = squidSqlConnection;

					// Execute the Update
					cmd.ExecuteNonQuery();

					cmd.Dispose();

					res=true;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			finally
			{
				if ((squidSqlConnection != null) && (squidSqlConnection.State == System.Data.ConnectionState.Open))
				{
					squidSqlConnection.Close();
				}
			}
			return res;
		}



		/// <summary>
		/// Renames one Computers row. PCName has no null check here: a null name throws at Length
		/// inside the try, so the call ends with error set and false returned.
		/// </summary>
		public bool saveComputerName(int idComputer, string PCName)
		// update computer name
		{
			if (typeDB==1)
				return saveComputerNameCE(idComputer, PCName);
			if (typeDB==2)
				return saveComputerNameSQL(idComputer, PCName);

			OleDbConnection squidSqlConnection = null;
			bool res = false;

			if (ok!=1) // no database opened
				return res;

			try
			{
				squidSqlConnection = new OleDbConnection(myConnectionString);
				if (squidSqlConnection != null)
				{
					squidSqlConnection.Open();

					string sqlCommand = "UPDATE Computers SET [PCName]=?";
					sqlCommand = sqlCommand + " WHERE (([counterID])=" + idComputer + ");";

					OleDbCommand cmd = new OleDbCommand(sqlCommand);
					int len = PCName.Length;
					len = len + 1;
					cmd.Parameters.Add("@PCName", OleDbType.Char, (len*2)).Value = PCName;

					cmd.Connection = squidSqlConnection;

					// Execute the Update
					cmd.ExecuteNonQuery();

					cmd.Dispose();

					res=true;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			finally
			{
				if ((squidSqlConnection != null) && (squidSqlConnection.State == System.Data.ConnectionState.Open))
				{
					squidSqlConnection.Close();
				}
			}
			return res;
		}


		/// <summary>
		/// Builds a "!"-separated string. It starts with the interval from bufVX[8]. It then adds
		/// three fields for each station whose type is not 1: PCName, counterID and the company id,
		/// taken company by company in the order of companyIDs.
		/// </summary>
		public string getPlayerPCList(int[] companyIDs)
		// get the list of station from Computers table
		// and with type not equal to 1 (TV-Tools server)
		{
			if (typeDB==1)
				return getPlayerPCListCE(companyIDs);
			if (typeDB==2)
				return getPlayerPCListSQL(companyIDs);

			// With no opened database the result is an empty string, without even the interval
			// field.
			string res = "";

			OleDbConnection squidSqlConnection = null;

			if (ok!=1) // no database opened
				return res;

			// A zero interval is replaced by 60 in bufVX itself, not only in the returned string.
			if (bufVX[8]==0)
				bufVX[8]=60;
			// Example: interval 60, company 7 with station A (counterID 12, type 0) and station B
			// (counterID 13, type 1) gives "60!A!12!7", B being skipped.
			res = bufVX[8].ToString();	// time between two processing (in s)

			try
			{
				squidSqlConnection = new OleDbConnection(myConnectionString);
				if (squidSqlConnection != null)
				{
					squidSqlConnection.Open();

					// One query per company runs over the same open connection, and each reader is
					// closed before the next query starts.
					foreach (int cid in companyIDs)
					{
						OleDbCommand command = new OleDbCommand(
									"SELECT * FROM Computers WHERE (Computers.company_ID=" + cid + ") " +
									"ORDER BY Computers.PCName;"); 
						command.Connection = squidSqlConnection;

						// Execute the query
						OleDbDataReader reader = command.ExecuteReader();

						while(reader.Read())
						{
							// myIntParse turns the type text into an int; only rows whose type is
							// not 1 are appended.
							int typePC = myIntParse(reader["type"].ToString());
							if (typePC!=1)	// not used TV-Tools server
							{
								if ((reader["PCName"]!=null) && (reader["counterID"]!=null))
								{
									res = res + "!" +reader["PCName"].ToString();
									res = res + "!" +reader["counterID"].ToString();
									res = res + "!" + cid;
								}
							}
						}
						reader.Close();
					}
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			finally
			{
				if ((squidSqlConnection != null) && (squidSqlConnection.State == System.Data.ConnectionState.Open))
				{
					squidSqlConnection.Close();
				}
			}
			// After an exception partway through, the entries gathered so far are still returned,
			// with the message in error.
			return res;
		}


		/// <summary>
		/// Reads the first mainOptions row for company_ID into a new options object:
		/// braralinLocalDir plus optionsNumber pairs of text bufSX and integer bufVX values. An
		/// object is returned even when no row exists or the read fails; it then holds whatever it
		/// had so far, and only error tells the caller.
		/// </summary>
		public TELREVEXOptionsEVW chargeOptions(int company_ID)
		// load main options for BraraLin Everywhere Global (Options or mainOptions tables)
		{
			if (typeDB==1)
				return chargeOptionsCE(company_ID);
			if (typeDB==2)
				return chargeOptionsSQL(company_ID);


			TELREVEXOptionsEVW tvto = new TELREVEXOptionsEVW(); 
			// error is cleared first, so a non-null value afterwards belongs to this call.
			error = null;
			OleDbConnection squidSqlConnection = null;
			try
			{
				squidSqlConnection = new OleDbConnection(myConnectionString);
				if (squidSqlConnection != null)
				{
					squidSqlConnection.Open();

					OleDbCommand command = new OleDbCommand("SELECT * FROM mainOptions WHERE ((mainOptions.company_ID)="+company_ID+");"); 
					// The reader below is opened with CommandBehavior.CloseConnection, so
					// reader.Close also closes the connection, and the finally block then finds it
					// not open.
					command.Connection = squidSqlConnection;

					// Execute the query
					OleDbDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);

					int numberOfFields = reader.FieldCount;

					if (reader.Read())
					{
						if (reader["braralinLocalDir"]!=null)
						{
							tvto.braralinLocalDir = reader["braralinLocalDir"].ToString();
						}
						else
						{
							tvto.braralinLocalDir = null;
						}

						int i =0;
						// Column names are 1-based: index 0 reads bufSX1 and bufVX1. The row needs
						// optionsNumber columns of each kind, or the indexer throws and the loop
						// stops partway.
						for (i=0; i<tvto.optionsNumber; i++)
						{
							string wch;
							wch = "bufSX"+(i+1);
							if (reader[wch]!=null)
							{
								tvto.bufSX[i] = reader[wch].ToString();
							}
							else
								tvto.bufSX[i] = null;

							wch = "bufVX"+(i+1);
							if (reader[wch]!=null)
							{
								string res = reader[wch].ToString();
								// The column value is converted to text and parsed with myIntParse
								// rather than cast.
								tvto.bufVX[i] = myIntParse(res);
							}
							else
								tvto.bufVX[i] = 0;
						}


						// With no matching row, ok is left as it was.
						ok=1;
					}
					reader.Close();
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			finally
			{
				if ((squidSqlConnection != null) && (squidSqlConnection.State == System.Data.ConnectionState.Open))
				{
					squidSqlConnection.Close();
				}
			}

			return tvto;
		}


		/// <summary>
		/// Writes braralinLocalDir and every bufSX and bufVX slot of tvto back to the mainOptions
		/// row of company_ID. It has no ok guard and returns nothing, so success or failure shows
		/// only through error, which is cleared first.
		/// </summary>
		public void sauveOptions(TELREVEXOptionsEVW tvto, int company_ID)
		// sauver les options
		{
			if (typeDB==1)
				{ sauveOptionsCE(tvto, company_ID); return; }
			if (typeDB==2)
				{ sauveOptionsSQL(tvto, company_ID); return; }

			error = null;
			OleDbConnection squidSqlConnection = null;
			try
			{
				squidSqlConnection = new OleDbConnection(myConnectionString);
				if (squidSqlConnection != null)
				{
					squidSqlConnection.Open();

					// With optionsNumber 2 the text becomes "UPDATE mainOptions SET
					// braralinLocalDir=?, mainOptions.[bufSX1]=?, mainOptions.[bufVX1]='v1',
					// mainOptions.[bufSX2]=?, mainOptions.[bufVX2]='v2' WHERE
					// ((mainOptions.company_ID)=id);".
					string sqlCommand = "UPDATE mainOptions SET ";

					sqlCommand = sqlCommand + "braralinLocalDir=?,";
					int i;
					for (i=0; i<tvto.optionsNumber; i++)
					{
						sqlCommand = sqlCommand + " mainOptions.[bufSX"+(i+1)+"]=?,";
						// bufVX values are written as quoted literals, so the "?" markers are only
						// braralinLocalDir followed by bufSX1..bufSXn, matching the order of the
						// parameters added below.
						sqlCommand = sqlCommand + " mainOptions.[bufVX" + (i + 1) + "]='" + tvto.bufVX[i];
						// Only the last pair closes its quote and adds the WHERE clause; each
						// earlier pair closes its quote and adds a comma.
						if (i != tvto.optionsNumber-1)
							sqlCommand+="',";
						else
							sqlCommand = sqlCommand + "' WHERE ((mainOptions.company_ID)=" + company_ID + ");";
					}

					OleDbCommand cmd = new OleDbCommand(sqlCommand);

					// Declared size 255, as for the bufSX texts.
					cmd.Parameters.Add("@braralinLocalDir", OleDbType.Char, 255).Value = tvto.braralinLocalDir;
				
					for (i=0; i<tvto.optionsNumber; i++)
					{
						string wch;
						wch = "@bufSX"+(i+1);
						// A null slot is stored as an empty string, so chargeOptions later reads
						// it back as "" rather than null.
						if (tvto.bufSX[i]==null)
						{
							cmd.Parameters.Add(wch, OleDbType.Char,255).Value = "";
						}
						else
						{
							cmd.Parameters.Add(wch, OleDbType.Char,255).Value = tvto.bufSX[i];
						}
					}
					cmd.Connection = squidSqlConnection;

					// Execute the Update
					cmd.ExecuteNonQuery();

					cmd.Dispose();
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			finally
			{
				if ((squidSqlConnection != null) && (squidSqlConnection.State == System.Data.ConnectionState.Open))
				{
					squidSqlConnection.Close();
				}
			}
		}


		/// <summary>
		/// Updates the Customers row whose compteur equals computer.counter with the fields of the
		/// response object. Text fields go through 14 positional ? parameters, while Country,
		/// Language, Tariff, Status, customerGroup, company and kodiLanguage are written into the
		/// SQL text.
		/// </summary>
		public bool saveCustomer(BraraLinResponseCustomerEVW computer)
		// update Customers table with the computer data
		{
			if (typeDB==1)
				return saveCustomerCE(computer);
			if (typeDB==2)
				return saveCustomerSQL(computer);

			bool res = false;

			if (ok!=1) // not database opened
				return res;

			OleDbConnection squidSqlConnection = null;

			try
			{
				squidSqlConnection = new OleDbConnection(myConnectionString);
				if (squidSqlConnection != null)
				{
					squidSqlConnection.Open();

					// Country, Language, Tariff and Status are put in unquoted here, whereas
					// insertCustomer wraps the same values in quotes.
					string requete = "UPDATE Customers SET  [Title]=?,[FirstName]=?,[LastName]=?,[Address1]=?,[Address2]=?,[Town]=?,[Zip]=?,[State]=?,[Country]="+computer.Country+",[Language]="+computer.Language+",[Tariff]="+computer.Tariff+",[Status]="+computer.Status+",[PIN]=?";
					// RightStart and RightEnd are set only when they have a value, so a null
					// leaves the stored date unchanged; the # delimiters form an Access date
					// literal that includes seconds.
					if (computer.RightStart.HasValue)
					{
						DateTime val = (DateTime) computer.RightStart;
						string valSQL = val.ToString("yyyy-MM-dd HH:mm:ss");
						requete = requete + ",[RightStart]=#"+valSQL+"#";
					}
					if (computer.RightEnd.HasValue)
					{
						DateTime val = (DateTime) computer.RightEnd;
						string valSQL = val.ToString("yyyy-MM-dd HH:mm:ss");
						requete = requete + ",[RightEnd]=#"+valSQL+"#";
					}
					// After PIN, the remaining ? markers are Location, LocationName, TariffName,
					// customerGroupName and companyName, in the order their parameters are added
					// below.
					requete = requete +",[Location]=?,[LocationName]=?,[TariffName]=?,[customerGroup]="+computer.customerGroup+",[customerGroupName]=?,[company]="+computer.company+",[companyName]=?,[kodiLanguage]="+computer.kodiLanguage;
					requete = requete + " WHERE (([compteur])=" + computer.counter + ");";

					OleDbCommand cmd = new OleDbCommand(requete);

					// Title fills the first ? and must stay the first parameter added.
					cmd.Parameters.AddWithValue("@Title", "" + computer.Title);

					// FirstName can be empty
					if ((computer.FirstName == null) || (computer.FirstName == ""))
					{
						cmd.Parameters.Add("@FirstName", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.FirstName.Length;
						len = len + 1;
						cmd.Parameters.Add("@FirstName", OleDbType.Char, (len*2)).Value = computer.FirstName;
					}
					// LastName can be empty
					if ((computer.LastName == null) || (computer.LastName == ""))
					{
						cmd.Parameters.Add("@LastName", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.LastName.Length;
						len = len + 1;
						cmd.Parameters.Add("@LastName", OleDbType.Char, (len*2)).Value = computer.LastName;
					}

					// Address1 can be empty
					if ((computer.Address1 == null) || (computer.Address1 == ""))
					{
						cmd.Parameters.Add("@Address1", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.Address1.Length;
						len = len + 1;
						cmd.Parameters.Add("@Address1", OleDbType.Char, (len*2)).Value = computer.Address1;
					}
					// Address2 can be empty
					if ((computer.Address2 == null) || (computer.Address2 == ""))
					{
						cmd.Parameters.Add("@Address2", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.Address2.Length;
						len = len + 1;
						cmd.Parameters.Add("@Address2", OleDbType.Char, (len*2)).Value = computer.Address2;
					}

					// Town can be empty
					if ((computer.Town == null) || (computer.Town == ""))
					{
						cmd.Parameters.Add("@Town", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.Town.Length;
						len = len + 1;
						cmd.Parameters.Add("@Town", OleDbType.Char, (len*2)).Value = computer.Town;
					}
					// Zip can be empty
					if ((computer.Zip == null) || (computer.Zip == ""))
					{
						cmd.Parameters.Add("@Zip", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.Zip.Length;
						len = len + 1;
						cmd.Parameters.Add("@Zip", OleDbType.Char, (len*2)).Value = computer.Zip;
					}
					// State can be empty
					if ((computer.State == null) || (computer.State == ""))
					{
						cmd.Parameters.Add("@State", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.State.Length;
						len = len + 1;
						cmd.Parameters.Add("@State", OleDbType.Char, (len*2)).Value = computer.State;
					}

					// PIN can be empty
					if ((computer.PIN == null) || (computer.PIN == ""))
					{
						cmd.Parameters.Add("@PIN", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.PIN.Length;
						len = len + 1;
						cmd.Parameters.Add("@PIN", OleDbType.Char, (len*2)).Value = computer.PIN;
					}

					// Location is bound between PIN and LocationName because that is where its ?
					// sits in the SET list.
					cmd.Parameters.AddWithValue("@Location", "" + computer.Location);

					// LocationName can be empty
					if ((computer.LocationName == null) || (computer.LocationName == ""))
					{
						cmd.Parameters.Add("@LocationName", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.LocationName.Length;
						len = len + 1;
						cmd.Parameters.Add("@LocationName", OleDbType.Char, (len*2)).Value = computer.LocationName;
					}
					// TariffName can be empty
					if ((computer.TariffName == null) || (computer.TariffName == ""))
					{
						cmd.Parameters.Add("@TariffName", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.TariffName.Length;
						len = len + 1;
						cmd.Parameters.Add("@TariffName", OleDbType.Char, (len*2)).Value = computer.TariffName;
					}
					// customerGroupName can be empty
					if ((computer.customerGroupName == null) || (computer.customerGroupName == ""))
					{
						cmd.Parameters.Add("@customerGroupName", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.customerGroupName.Length;
						len = len + 1;
						cmd.Parameters.Add("@customerGroupName", OleDbType.Char, (len*2)).Value = computer.customerGroupName;
					}
					// companyName can be empty
					if ((computer.companyName == null) || (computer.companyName == ""))
					{
						cmd.Parameters.Add("@companyName", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.companyName.Length;
						len = len + 1;
						cmd.Parameters.Add("@companyName", OleDbType.Char, (len*2)).Value = computer.companyName;
					}


					cmd.Connection = squidSqlConnection;

					// Execute the requete
					cmd.ExecuteNonQuery();

					cmd.Dispose();

					res=true;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			finally
			{
				// This finally also disposes the connection, whereas the station methods above
				// only close theirs.
				if (squidSqlConnection != null)
				{
					if (squidSqlConnection.State == System.Data.ConnectionState.Open)
						squidSqlConnection.Close();
					squidSqlConnection.Dispose();
				}
			}
			return res;
		}



		/// <summary>
		/// Inserts one Customers row and reads back the key the database generated for it.
		/// </summary>
		public int insertCustomer(BraraLinResponseCustomerEVW computer)
		// insert a new rightholder into the Customers table
		// return the counter if ok, 0 if error
		{
			if (typeDB==1)
				return insertCustomerCE(computer);
			if (typeDB==2)
				return insertCustomerSQL(computer);
			int id = 0;

			
			if (ok!=1) // no database opened
				return 0;

			OleDbConnection squidSqlConnection = null;
			try
			{
				squidSqlConnection = new OleDbConnection(myConnectionString);
				if (squidSqlConnection != null)
				{
					squidSqlConnection.Open();

					// There are 21 fixed columns, with RightStart and RightEnd added only when
					// they have values. The VALUES list below adds the date literals under the
					// same conditions and in the same order, so the two lists stay the same
					// length.
					string sqlCommand = "INSERT INTO Customers([Title],[FirstName],[LastName],[Address1],[Address2],[Town],[Zip],[State],[Country],[Language],[Tariff],[Status],[PIN],[Location],[LocationName],[TariffName],[customerGroup],[customerGroupName],[company],[companyName],[kodiLanguage]";
					if (computer.RightStart.HasValue)
						sqlCommand = sqlCommand + ",[RightStart]";
					if (computer.RightEnd.HasValue)
						sqlCommand = sqlCommand + ",[RightEnd]";
					sqlCommand = sqlCommand + ") VALUES (";
					// The first eight ? are Title through State. Country, Language, Tariff and
					// Status follow as quoted literals, then PIN, Location, LocationName and
					// TariffName as ?, and last come customerGroupName and companyName, 14 markers
					// in all.
					sqlCommand = sqlCommand + "?,";
					sqlCommand = sqlCommand + "?,";
					sqlCommand = sqlCommand + "?,";
					sqlCommand = sqlCommand + "?,";
					sqlCommand = sqlCommand + "?,";
					sqlCommand = sqlCommand + "?,";
					sqlCommand = sqlCommand + "?,";
					sqlCommand = sqlCommand + "?,";
					sqlCommand = sqlCommand + "'"+computer.Country+"',";
					sqlCommand = sqlCommand + "'"+computer.Language+"',";
					sqlCommand = sqlCommand + "'"+computer.Tariff+"',";
					sqlCommand = sqlCommand + "'"+computer.Status+"',";
					sqlCommand = sqlCommand + "?,";
					sqlCommand = sqlCommand + "?,";
					sqlCommand = sqlCommand + "?,";
					sqlCommand = sqlCommand + "?,";
					sqlCommand = sqlCommand + "'"+computer.customerGroup+"',";
					sqlCommand = sqlCommand + "?,";
					sqlCommand = sqlCommand + "'"+computer.company+"',";
					sqlCommand = sqlCommand + "?,";
					sqlCommand = sqlCommand + "'"+computer.kodiLanguage+"'";
					if (computer.RightStart.HasValue)
					{
						DateTime val = (DateTime) computer.RightStart;
						// Dates here are formatted to the minute, without the seconds that
						// saveCustomer writes.
						string valSQL = val.ToString("yyyy-MM-dd HH:mm");
						sqlCommand = sqlCommand + ",#"+valSQL+"#";
					}
					if (computer.RightEnd.HasValue)
					{
						DateTime val = (DateTime) computer.RightEnd;
						string valSQL = val.ToString("yyyy-MM-dd HH:mm");
						sqlCommand = sqlCommand + ",#"+valSQL+"#";
					}
					sqlCommand = sqlCommand +");";
					OleDbCommand cmd = new OleDbCommand(sqlCommand);

					// Parameters are added in the 14-slot order of the ? markers, which is the
					// same sequence saveCustomer uses.
					cmd.Parameters.AddWithValue("@Title", "" + computer.Title);

					// FirstName can be empty
					if ((computer.FirstName == null) || (computer.FirstName == ""))
					{
						cmd.Parameters.Add("@FirstName", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.FirstName.Length;
						len = len + 1;
						cmd.Parameters.Add("@FirstName", OleDbType.Char, (len * 2)).Value = computer.FirstName;
					}
					// LastName can be empty
					if ((computer.LastName == null) || (computer.LastName == ""))
					{
						cmd.Parameters.Add("@LastName", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.LastName.Length;
						len = len + 1;
						cmd.Parameters.Add("@LastName", OleDbType.Char, (len * 2)).Value = computer.LastName;
					}

					// Address1 can be empty
					if ((computer.Address1 == null) || (computer.Address1 == ""))
					{
						cmd.Parameters.Add("@Address1", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.Address1.Length;
						len = len + 1;
						cmd.Parameters.Add("@Address1", OleDbType.Char, (len * 2)).Value = computer.Address1;
					}
					// Address2 can be empty
					if ((computer.Address2 == null) || (computer.Address2 == ""))
					{
						cmd.Parameters.Add("@Address2", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.Address2.Length;
						len = len + 1;
						cmd.Parameters.Add("@Address2", OleDbType.Char, (len * 2)).Value = computer.Address2;
					}

					// Town can be empty
					if ((computer.Town == null) || (computer.Town == ""))
					{
						cmd.Parameters.Add("@Town", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.Town.Length;
						len = len + 1;
						cmd.Parameters.Add("@Town", OleDbType.Char, (len * 2)).Value = computer.Town;
					}
					// Zip can be empty
					if ((computer.Zip == null) || (computer.Zip == ""))
					{
						cmd.Parameters.Add("@Zip", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.Zip.Length;
						len = len + 1;
						cmd.Parameters.Add("@Zip", OleDbType.Char, (len * 2)).Value = computer.Zip;
					}
					// State can be empty
					if ((computer.State == null) || (computer.State == ""))
					{
						cmd.Parameters.Add("@State", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.State.Length;
						len = len + 1;
						cmd.Parameters.Add("@State", OleDbType.Char, (len * 2)).Value = computer.State;
					}

					// PIN can be empty
					if ((computer.PIN == null) || (computer.PIN == ""))
					{
						cmd.Parameters.Add("@PIN", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.PIN.Length;
						len = len + 1;
						cmd.Parameters.Add("@PIN", OleDbType.Char, (len * 2)).Value = computer.PIN;
					}

					cmd.Parameters.AddWithValue("@Location", "" + computer.Location);

					// LocationName can be empty
					if ((computer.LocationName == null) || (computer.LocationName == ""))
					{
						cmd.Parameters.Add("@LocationName", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.LocationName.Length;
						len = len + 1;
						cmd.Parameters.Add("@LocationName", OleDbType.Char, (len * 2)).Value = computer.LocationName;
					}
					// TariffName can be empty
					if ((computer.TariffName == null) || (computer.TariffName == ""))
					{
						cmd.Parameters.Add("@TariffName", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.TariffName.Length;
						len = len + 1;
						cmd.Parameters.Add("@TariffName", OleDbType.Char, (len * 2)).Value = computer.TariffName;
					}
					// customerGroupName can be empty
					if ((computer.customerGroupName == null) || (computer.customerGroupName == ""))
					{
						cmd.Parameters.Add("@customerGroupName", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.customerGroupName.Length;
						len = len + 1;
						cmd.Parameters.Add("@customerGroupName", OleDbType.Char, (len * 2)).Value = computer.customerGroupName;
					}
					// companyName can be empty
					if ((computer.companyName == null) || (computer.companyName == ""))
					{
						cmd.Parameters.Add("@companyName", OleDbType.Char, 255).Value = "";
					}
					else
					{
						int len = computer.companyName.Length;
						len = len + 1;
						cmd.Parameters.Add("@companyName", OleDbType.Char, (len * 2)).Value = computer.companyName;
					}

					cmd.Connection = squidSqlConnection;

					// Execute the requete
					cmd.ExecuteNonQuery();

					// @@Identity returns the last autonumber generated on this connection, so it
					// has to run on the same open connection right after the insert.
					sqlCommand = "Select @@Identity";
					cmd.CommandText = sqlCommand;
					// If the insert or this query throws, id stays 0, the failure value; an insert
					// that succeeded before a failing identity read also returns 0.
					id = (int) cmd.ExecuteScalar();

					cmd.Dispose();
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			finally
			{
				if (squidSqlConnection != null)
				{
					if (squidSqlConnection.State == System.Data.ConnectionState.Open)
						squidSqlConnection.Close();
					squidSqlConnection.Dispose();
				}
			}
			return id;
		}

	}
}
