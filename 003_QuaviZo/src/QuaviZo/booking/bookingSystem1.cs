/*
 * Pushes room bookings into Google calendars and pulls booking events from other sources into the
 * partial bookingSystem class. creeEventG and deleteEventG authorize against Google Calendar with
 * a token store built from the booking element's url. They find the calendar whose summary equals
 * the room name, cache its id on the room, then insert, update or delete an event, returning its
 * id or "" on failure. chercheEvenementsRoomGRR reads grr_* entries over ODBC and hands one or two
 * TELREVEXBooking sets to gereSaveEvents, while chercheEvenementsRoomRequea posts a date range
 * over HTTP and serializes the JSON reply to a file. gereSharePoint passes SharePoint-type RSS
 * entries to gereSharePoint1, and the dcfile/tmpfile helpers keep downloads under numbered names,
 * each tmpfileN.txt holding the URL that produced dcfileN.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using Microsoft.SharePoint.Client;
using System.Security;
using System.Net;
using System.Data.Odbc;
using QuaviZo.sources;
using System.Data;
using QuaviZo.Helper;
using Newtonsoft.Json;
using System.Globalization;
using Newtonsoft.Json.Linq;

using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Drive.v2;
using Google.Apis.Services;
using Google.Apis.Util.Store;

namespace QuaviZo.booking
{
	partial class bookingSystem
	{
		//**************************************
		// Google agenda
		//****************************************
		public string creeEventG(TELREVEXBookingElt Be, Batiment bat, Room r,string appID,DateTime startDate, DateTime endDate, string mytext,string description, string recurrence, string exception, string recurringEventId, int color, ref string debugMess)
		{
			// Returns the Google event id when an event was created or updated, and "" when Be.url
			// is empty, no calendar summary equals r.name, the stored event is missing, or any
			// exception is caught and logged. appID chooses the path: empty means insert a new
			// event, anything else means update the event with that id.
			AjouteDebug("creeEventG" + mytext + " room=" + r.name);
			try
			{
				// Be.url is not used as a calendar address here; it only feeds StoredResponse,
				// whose SavedDataStore is the token store for the authorization below, so without
				// it nothing is attempted.
				if (Be.url == null || Be.url == "") return "";
				AjouteDebug("creeEventG for bat: " + bat.name + " for room:" + r.name);

				QuaviZo.booking.StoredResponse stor = new booking.StoredResponse(Be.url);
				// The asynchronous authorization is waited on with .Result, so this call blocks
				// until a credential for the key "user" is obtained from the SavedDataStore built
				// on stor.
				UserCredential credential = GoogleWebAuthorizationBroker.AuthorizeAsync(new ClientSecrets
				{
					ClientId = "YOUR_GOOGLE_CLIENT_ID",
					ClientSecret = "YOUR_GOOGLE_CLIENT_SECRET"
				}, new[] { CalendarService.Scope.Calendar }, "user",
				new System.Threading.CancellationToken(), new SavedDataStore(stor)).Result;

				// Create Drive API service.
				var service2 = new DriveService(new Google.Apis.Services.BaseClientService.Initializer()
				{
					HttpClientInitializer = credential,
					ApplicationName = "Drive API Sample",
				});
				// Create Calendar API service.
				CalendarService service = new CalendarService(new Google.Apis.Services.BaseClientService.Initializer()
				{
					HttpClientInitializer = credential,
					ApplicationName = "Calendar API Sample",
				});
				AjouteDebug("service created");
				// Only calendars in this account's calendar list are searched, and matching is by
				// exact, case-sensitive equality of Summary with r.name, so a calendar whose title
				// differs in case or spacing is never used.
				var calendars = service.CalendarList.List().Execute().Items;
				if (calendars != null && calendars.Count > 0)
				{
					AjouteDebug("Calendars Count for this account: " + calendars.Count);
					for (int i = 0; i < calendars.Count; i++)
					{
						var calendarlist = calendars[i];

						if (r.name == calendarlist.Summary)
						{
							// The matched calendar id is written back onto the room object the
							// caller passed in, so the caller sees r.calendarId updated after this
							// call.
							if (r.calendarId != calendarlist.Id) r.calendarId = calendarlist.Id;

							AjouteDebug(calendarlist.Summary + ": Must retreive Items for this Calendar");
							AjouteDebug("calendarID:" + calendarlist.Id);

							if (appID == null || appID == "")
							{
								AjouteDebug("must create event");

								Event myEvent = new Event();
								myEvent.Summary = mytext;

								myEvent.Description = description;
								myEvent.Location = r.name;
								myEvent.Start = new EventDateTime();
								myEvent.Start.DateTime = startDate;
								myEvent.End = new EventDateTime();
								myEvent.End.DateTime = endDate;
								// A color of 0 leaves ColorId unset, keeping the calendar's
								// default color; any other value is sent as its decimal string,
								// e.g. 5 becomes "5".
								if (color != 0) myEvent.ColorId = color.ToString();

								var recurr = new List<String>();
								// Each rule gets its property prefix, e.g. recurrence
								// "FREQ=WEEKLY;COUNT=4" becomes "RRULE:FREQ=WEEKLY;COUNT=4"; null
								// or empty strings add no line.
								if (recurrence != null && recurrence != "") recurr.Add("RRULE:" + recurrence);
								if (exception != null && exception != "") recurr.Add("EXRULE:" + exception);

								// The Europe/Paris time zone is set only when there are recurrence
								// lines, since the calendar API needs a zone to expand a rule;
								// single events rely on the DateTime values alone.
								if (recurr.Count > 0)
								{
									myEvent.Recurrence = recurr;
									myEvent.Start.TimeZone = "Europe/Paris";
									myEvent.End.TimeZone = "Europe/Paris";
								}
								if (recurringEventId != null && recurringEventId != "")
									myEvent.RecurringEventId = recurringEventId;


								// A null result does not end the method: the loop moves on to any
								// later calendar with the same summary.
								Event recurringEvent = service.Events.Insert(myEvent, calendarlist.Id).Execute();
								if (recurringEvent == null)
								{
									AjouteDebug("cannot create event for calendarID=" + calendarlist.Id);
									continue;
								}
								AjouteDebug("événement créé id=" + recurringEvent.Id);
								return recurringEvent.Id;
							}
							else
							{
								AjouteDebug("must edit event");
								// The existing event is fetched first because Update sends the
								// whole object back, so fields not overwritten below are kept as
								// stored.
								Event myEvent = service.Events.Get(calendarlist.Id, appID).Execute();
								if (myEvent == null)
								{
									AjouteDebug("There is no event stored in the calendar with id=" + appID);
								}
								else
								{
									myEvent.Summary = mytext;

									myEvent.Description = description;
									myEvent.Location = r.name;
									// Start and End are replaced by new EventDateTime objects, so
									// any date-only value or time zone on the fetched event is
									// dropped unless the recurrence branch sets the zone again.
									myEvent.Start = new EventDateTime();
									myEvent.Start.DateTime = startDate;
									myEvent.End = new EventDateTime();
									myEvent.End.DateTime = endDate;
									if (color != 0) myEvent.ColorId = color.ToString();

									var recurr = new List<String>();
									if (recurrence != null && recurrence != "") recurr.Add("RRULE:" + recurrence);
									if (exception != null && exception != "") recurr.Add("EXRULE:" + exception);

									if (recurr.Count > 0)
									{
										myEvent.Recurrence = recurr;
										myEvent.Start.TimeZone = "Europe/Paris";
										myEvent.End.TimeZone = "Europe/Paris";
									}
									if (recurringEventId != null && recurringEventId != "")
										myEvent.RecurringEventId = recurringEventId;


									// The returned object of Update is not read; the id returned
									// is the fetched event's id, which is the one requested as
									// appID.
									service.Events.Update(myEvent, calendarlist.Id, appID).Execute();

									return myEvent.Id;
								}
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				AjouteDebug("creeEventG Exception: " + e.Message);
			}
			return "";
		}

		public string deleteEventG(TELREVEXBookingElt Be, Batiment bat, Room r, string appID, ref string debugMess)
		{
			// Uses the same authorization and calendar lookup as creeEventG, then deletes event
			// appID from each calendar whose summary equals r.name. Returns appID on the first
			// successful delete and "" otherwise.
			AjouteDebug("deleteEventG room=" + r.name + " appID=" + appID);
			try
			{
				if (Be.url == null || Be.url == "") return "";
				AjouteDebug("creeEventG for bat: " + bat.name + " for room:" + r.name);

				QuaviZo.booking.StoredResponse stor = new booking.StoredResponse(Be.url);
				UserCredential credential = GoogleWebAuthorizationBroker.AuthorizeAsync(new ClientSecrets
				{
					ClientId = "YOUR_GOOGLE_CLIENT_ID",
					ClientSecret = "YOUR_GOOGLE_CLIENT_SECRET"
				}, new[] { CalendarService.Scope.Calendar }, "user",
				new System.Threading.CancellationToken(), new SavedDataStore(stor)).Result;

				// Create Drive API service.
				var service2 = new DriveService(new Google.Apis.Services.BaseClientService.Initializer()
				{
					HttpClientInitializer = credential,
					ApplicationName = "Drive API Sample",
				});
				// Create Calendar API service.
				var service = new CalendarService(new Google.Apis.Services.BaseClientService.Initializer()
				{
					HttpClientInitializer = credential,
					ApplicationName = "Calendar API Sample",
				});
				AjouteDebug("service created");
				var calendars = service.CalendarList.List().Execute().Items;
				if (calendars != null && calendars.Count > 0)
				{
					AjouteDebug("Calendars Count for this account: " + calendars.Count);
					for (int i = 0; i < calendars.Count; i++)
					{
						var calendarlist = calendars[i];

						if (r.name == calendarlist.Summary)
						{
							if (r.calendarId != calendarlist.Id) r.calendarId = calendarlist.Id;

							AjouteDebug(calendarlist.Summary + ": Must retreive Items for this Calendar");
							AjouteDebug("calendarID:" + calendarlist.Id);
							// Execute on a delete request returns a string; only an empty string
							// counts as success, while null or other text is logged and the loop
							// continues with later calendars.
							var returnString = service.Events.Delete(calendarlist.Id, appID).Execute();
							if (returnString == null) 
								AjouteDebug("Delete return null");
							else if (returnString != "") 
								AjouteDebug("must be an error=" + returnString);
							else
							{
								AjouteDebug("succeeded to delete event");
								return appID;
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				AjouteDebug("creeEventG Exception: " + e.Message);
			}
			return "";
		}
		//****************************************
		// GRR
		//****************************************
		public void chercheEvenementsRoomGRR(TELREVEXBookingElt Be, Batiment bat, Room r, bool force,int mode)
		{
			// Reads grr_* entries over ODBC with Be.url as the connection string, keeps those
			// whose room_name matches r.name, and passes them to gereSaveEvents. Any failure
			// before that call is logged and nothing is saved.
			try
			{
				// An empty connection string stops the method before any connection is opened.
				if (Be.url == "")
				{
					AjouteDebug("chercheEvenementsGRR error: no connexion string!");
					return;
				}
				// Two windows are derived: nbjs is nbreJours raised to at least 2, and nbjs1 is
				// nbreJours1 only when set and larger, otherwise nbjs. Example: nbreJours 1 and
				// nbreJours1 7 give nbjs 2 and nbjs1 7.
				int nbjs = Be.nbreJours;
				if (nbjs < 2) nbjs = 2;
				int nbjs1 = nbjs;
				if (Be.nbreJours1 != 0 && Be.nbreJours1 > nbjs) nbjs1 = Be.nbreJours1;
				CultureInfo culInfo = new CultureInfo("fr-FR");

				if (p.modeDebug) AjouteDebug("chercheEvenementsGRR");

				List<grrEvent> grrl = new List<grrEvent>();
				OdbcConnection grrconnection = new OdbcConnection(Be.url);
				if (grrconnection.State != System.Data.ConnectionState.Open) grrconnection.Open();
				OdbcCommand command = grrconnection.CreateCommand();

				DateTime d = DateTime.Now;
				d = new DateTime(d.Year, d.Month, d.Day, 0, 0, 0);
				// dt1 is midnight today plus nbjs days; it is later compared with each entry's
				// timestamp to choose its target set.
				DateTime dt1 = d.AddDays(nbjs);
				string s = d.ToString("yyyy-MM-dd HH:mm:ss", culInfo);
				d = d.AddDays(nbjs1);
				// The query's upper bound is midnight plus nbjs1 days plus 6 hours, e.g. nbjs1 7
				// gives 06:00 seven days ahead, so entries ending in the early hours after the
				// last day are still returned.
				d = d.AddHours(6);
				string s1 = d.ToString("yyyy-MM-dd HH:mm:ss", culInfo);

				// Entry times are stored as Unix seconds: the bounds go through UNIX_TIMESTAMP and
				// FROM_UNIXTIME turns the results back into "yyyy-MM-dd HH:mm:ss" text. The select
				// column order 0 to 9 must match the GetString indexes read below.
				command.CommandText = "SELECT DISTINCT e.id, FROM_UNIXTIME(e.start_time) as start_time, FROM_UNIXTIME(e.end_time) as end_time, e.name, e.description, e.type, e.create_by, e.timestamp, a.area_name, r.room_name FROM grr_entry e, grr_area a, grr_room r, grr_type_area t WHERE e.room_id = r.id AND r.area_id = a.id AND  t.type_letter = e.type AND e.start_time >= UNIX_TIMESTAMP('" + s + "') AND e.end_time <= UNIX_TIMESTAMP('" + s1 + "');";
				AjouteDebug("command:" + command.CommandText);
				OdbcDataReader myReader = command.ExecuteReader();
				//Display the number of fields
				int nbfield = myReader.FieldCount;
				if (p.modeDebug)
				{
					AjouteDebug("fields number=" + nbfield);
					for (int i = 0; i < nbfield; i++)
					{
						String field = myReader.GetName(i);
						AjouteDebug("field[" + i + "]=" + field);
					}
				}
				int cpt = 0;
				while (myReader.Read()) 
				{
					try
					{
						grrEvent grr = new grrEvent();

						try
						{
							// A non-numeric id is ignored, leaving grr.id as the new grrEvent had
							// it.
							grr.id = int.Parse(myReader.GetString(0));
						}catch{}
						
						// ParseExact needs exactly "yyyy-MM-dd HH:mm:ss"; any other shape throws
						// and the whole row is skipped by the catch below.
						DateTime dt = DateTime.ParseExact(myReader.GetString(1), "yyyy-MM-dd HH:mm:ss", culInfo); // "2008-11-01 19:35:00.000
						AjouteDebug("dt1=" + dt.ToString("yyyy-MM-dd HH:mm"));
						// The parsed clock time is relabelled as UTC without conversion, then
						// moved one hour forward, e.g. a stored 09:00 becomes 10:00 with Kind Utc;
						// the end time gets the same treatment.
						grr.startTime = new DateTime(dt.Ticks, System.DateTimeKind.Utc);
						grr.startTime = grr.startTime.AddHours(1);
						AjouteDebug("g.startTime=" + grr.startTime.ToString("yyyy-MM-dd HH:mm"));
						dt = DateTime.ParseExact(myReader.GetString(2), "yyyy-MM-dd HH:mm:ss", culInfo);
						grr.endTime = new DateTime(dt.Ticks, System.DateTimeKind.Utc); 
						grr.endTime = grr.endTime.AddHours(1);
						grr.name = myReader.GetString(3);
						grr.description = myReader.GetString(4);
						grr.type = myReader.GetString(5);
						grr.create_by = myReader.GetString(6);
						// The timestamp column is kept as parsed, with no hour shift, and it alone
						// decides below whether the entry joins the short-window set.
						dt = DateTime.ParseExact(myReader.GetString(7), "yyyy-MM-dd HH:mm:ss", culInfo);
						grr.timestamp = dt;

						grr.area_name = myReader.GetString(8);
						grr.room_name = myReader.GetString(9);
						grrl.Add(grr);
						if (p.modeDebug)
						{
							cpt++;
							string s5 = "number= " + cpt + " from " + grr.startTime.ToString("yyyy-MM-dd HH:mm") + " to " + grr.endTime.ToString("HH:mm") + " name=" + grr.name + " room=" + grr.room_name;
							AjouteDebug(s5);
						}
					}catch (Exception e)
					{
						// A failing row is logged and skipped; reading continues with the next
						// row.
						AjouteDebug("Enreg error=" + e.Message);
					}
				}
				myReader.Close();
				myReader.Dispose();
				grrconnection.Close();

				AjouteDebug("nombre d'événements: " + grrl.Count);

				// ensuite il faut ranger les evenements par chambre
				QuaviZo.sources.TELREVEXBooking TELREVEXDatasMini = new QuaviZo.sources.TELREVEXBooking();
				QuaviZo.sources.TELREVEXBooking TELREVEXDatasMini1 = null;

				// TELREVEXDatasMini covers midnight today to nbjsd days later (at least 2).
				// TELREVEXDatasMini1 exists only when nbreJours1 is non-zero and then ends
				// nbreJours1 days after midnight when that is longer.
				d = DateTime.Now;
				TELREVEXDatasMini.startDate = new DateTime(d.Year,d.Month,d.Day,0,0,0);
				int nbjsd = Be.nbreJours;
				if (nbjsd < 2) nbjsd = 2;
				TELREVEXDatasMini.endDate = TELREVEXDatasMini.startDate.AddDays(nbjsd);
				if (Be.nbreJours1 != 0)
				{
					TELREVEXDatasMini1 = new QuaviZo.sources.TELREVEXBooking();
					TELREVEXDatasMini1.startDate = TELREVEXDatasMini.startDate;
					TELREVEXDatasMini1.endDate = TELREVEXDatasMini.endDate;

					if (Be.nbreJours1 != 0 && Be.nbreJours1 > nbjsd)
						TELREVEXDatasMini1.endDate = TELREVEXDatasMini.startDate.AddDays(Be.nbreJours1);
				}
				else TELREVEXDatasMini1 = null;

				// The same TELREVEXRoomInfo instance is added to both datasets.
				QuaviZo.sources.TELREVEXRoomInfo ri = r.copieRI(0);
				ri.configId = r.id;
				TELREVEXDatasMini.TELREVEXRoomInfos.Add(ri);
				if (TELREVEXDatasMini1 != null) TELREVEXDatasMini1.TELREVEXRoomInfos.Add(ri);

				if (grrl != null && grrl.Count > 0)
				{
					for (int i = 0; i < grrl.Count; i++)
					{
						// Room matching here ignores case, unlike the exact summary match used for
						// Google calendars.
						if (String.Compare(grrl[i].room_name, r.name, StringComparison.OrdinalIgnoreCase) == 0)
						{
							// trouve la chambre
							QuaviZo.sources.TELREVEXRoomEvent e = new QuaviZo.sources.TELREVEXRoomEvent();
							e.author = grrl[i].create_by;
							e.description = grrl[i].description;
							e.end_time = grrl[i].endTime.ToString("yyyy-MM-dd HH:mm:ss");
							e.start_time = grrl[i].startTime.ToString("yyyy-MM-dd HH:mm:ss");
							e.startTime = grrl[i].startTime;
							e.endTime = grrl[i].endTime;
							e.idEvent = grrl[i].id.ToString();
							e.location = grrl[i].area_name;
							e.name = grrl[i].name;
							e.room_name = grrl[i].room_name;
							e.categories = grrl[i].type;
							// Every matched entry goes to the second set when it exists, but only
							// those with timestamp before dt1 join the first. Example: nbreJours 2
							// and a timestamp three days ahead put the entry in the second set
							// only. Both sets hold the same event object.
							if (grrl[i].timestamp < dt1) TELREVEXDatasMini.TELREVEXRoomEvents.Add(e); // c'est un event pour tvtbooking
							if (TELREVEXDatasMini1 != null) TELREVEXDatasMini1.TELREVEXRoomEvents.Add(e);  // c'est un event pour require
						}
					}
				}
				// The second set is null when nbreJours1 is 0; force and mode are passed through
				// unchanged.
				gereSaveEvents(Be, r, TELREVEXDatasMini, TELREVEXDatasMini1, force, mode);

				if (p.modeDebug)
					afficheGRREvents(grrl);
			}
			catch (Exception e)
			{
				AjouteDebug("Database error=" + e.Message);
			}
		}
		public void afficheGRREvents(List<grrEvent> grrl)
		{
			// A null or empty list logs a single line and returns.
			if (grrl == null || grrl.Count == 0)
			{
				AjouteDebug("no grr event");
				return;
			}
			CultureInfo culInfo = new CultureInfo("fr-FR");

			AjouteDebug("grr events");
			for (int i = 0; i < grrl.Count; i++)
			{
				int n = i + 1;
				AjouteDebug("Enreg " + n + "/" + grrl.Count);
				AjouteDebug("area_name=" + grrl[i].area_name);
				AjouteDebug("room_name=" + grrl[i].room_name);
				AjouteDebug("ID=" + grrl[i].id);

				AjouteDebug("startTime=" + grrl[i].startTime.ToString("yyyy-MM-dd HH:mm:ss", culInfo));
				AjouteDebug("endTime=" + grrl[i].endTime.ToString("yyyy-MM-dd HH:mm:ss", culInfo));
				AjouteDebug("timestamp=" + grrl[i].timestamp.ToString("yyyy-MM-dd HH:mm:ss", culInfo));
				AjouteDebug("name=" + grrl[i].name);
				AjouteDebug("description=" + grrl[i].description);
				AjouteDebug("type=" + grrl[i].type);
				AjouteDebug("create_by=" + grrl[i].create_by);
			}
		}

		public void chercheEvenementsRoomRequea(TELREVEXBookingElt Be, Batiment bat, Room r, bool force)
		{
			try
			{
				// Posts a JSON date range with network credentials to Be.url and writes the
				// returned list of requeaObject to misc\booking\ under BraraLinDir, named by
				// Be.filename. The window is fixed at eight days from midnight today, independent
				// of nbreJours.
				AjouteDebug("chercheEvenements Requea for config " + Be.filename);
				string urlstring = Be.url;
				string username = Be.user;
				string password;

				// A plain password wins; cryptedPassword is decrypted only when password is empty,
				// and both empty give an empty password.
				if (Be.password != "")
					password = Be.password;
				else if (Be.cryptedPassword != "")
					password = myTELREVEXHelper.Decrypt(Be.cryptedPassword);
				else
					password = "";
				
				HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(urlstring);

				// calcul des dates du 
				DateTime d = DateTime.Now;
				DateTime start_date = new DateTime(d.Year, d.Month, d.Day, 0, 0, 0);
				DateTime end_date = start_date.AddDays(8);

				CultureInfo culture = new CultureInfo("fr-FR");
				// The "Z" is literal text in the format, so local midnight is sent as is, without
				// conversion to UTC.
				string dt1 = start_date.ToString("yyyy-MM-ddTHH:mm:ss.000Z", culture); // 2018-09-28T00:00:00.000Z
				string dt2 = end_date.ToString("yyyy-MM-ddTHH:mm:ss.000Z", culture);

				string str = "{\"rqFromDate\": \"" + dt1 + "\",\"rqToDate\": \"" + dt2 + "\",}";
				AjouteDebug("posted datas= " + str);

				httpWebRequest.Method = "POST";
				httpWebRequest.ContentType = "application/json";
				httpWebRequest.Credentials = new NetworkCredential(username, password);

				// The request body must be written and the stream closed before GetResponse sends
				// the request.
				using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
				{
					streamWriter.Write(str);
					streamWriter.Flush();
					streamWriter.Close();
				}
				string content;
				using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
				using (StreamReader sr = new StreamReader(httpResponse.GetResponseStream()))
					content = sr.ReadToEnd();

				if (content != null && content != "")
				{
					// A reply that is not a JSON array of requeaObject throws, and the outer catch
					// logs it; no file is written then.
					List<requeaObject> ldat = JsonConvert.DeserializeObject<List<requeaObject>>(content);
					if (ldat != null)
					{
						headRequeaObject TELREVEXDatasMini = new headRequeaObject();
						TELREVEXDatasMini.items = ldat;
						string FileName = myTELREVEXHelper.TELREVEX.BraraLinDir + @"\misc\booking\" + Be.filename;

						// The folder chain is created before serialization so SerializeObject can
						// write FileName.
						myTELREVEXHelper.creeTousDirectory(FileName);

						TELREVEXDatasMini.SerializeObject(TELREVEXDatasMini, FileName);
						AjouteDebug("fin de chercheEvenements Requea nombre d'events:" + ldat.Count);
					}
					else
						AjouteDebug("fin de chercheEvenements Requea no event!!");
				}
				else
					{
						AjouteDebug("fin de chercheEvenements Requea no response!");
					}
			}
			catch(Exception e)
			{
				AjouteDebug("chercheEvenements Requea Exception: " + e.Message);
			}
			AjouteDebug("");
		}

		public void gereSharePoint()
		{
			try
			{
				// Each element with type 0 and typeFlux 1 goes to gereSharePoint1 with 0, and with
				// typeFlux 2 with 1; other elements are skipped. A missing file or a null load
				// only logs, and only in debug mode.
				string FileName = myTELREVEXHelper.TELREVEX.BraraLinDir + "\\misc\\rssDefinitionFile.xml";
				if (System.IO.File.Exists(FileName))
				{
					QuaviZo.sources.TVTRSS telrevexRss = new QuaviZo.sources.TVTRSS();
					telrevexRss = telrevexRss.load(FileName);
					if (telrevexRss != null)
					{
						if (p.modeDebug) AjouteDebug("gereSharePoint telrevexRss is not null, count=" + telrevexRss.elts.Count);

						for (int i = 0; i < telrevexRss.elts.Count; i++)
						{
							if (telrevexRss.elts[i].type == 0 && telrevexRss.elts[i].typeFlux == 1)
							{
								gereSharePoint1(telrevexRss.elts[i],0);
							}
							if (telrevexRss.elts[i].type == 0 && telrevexRss.elts[i].typeFlux == 2)
							{
								gereSharePoint1(telrevexRss.elts[i], 1);
							}
						}
						if (p.modeDebug) AjouteDebug("gereSharePoint fin");
					}
					else
					{
						if (p.modeDebug) AjouteDebug("gereSharePoint telrevexRss is null!!!");
					}
				}
				else
				{
					if (p.modeDebug) AjouteDebug("gereSharePoint " + FileName + " doesn't exist!");
				}
			}
			catch (Exception e)
			{
				if (e.Message != null)
				{
					AjouteDebug("!!!!! gereSharePoint exception error:" + e.Message);
				}
			}
		}

		public static SharePointOnlineCredentials GetSPOCredentials(Uri webUri,string userName, string password)
		{
			// The password is copied character by character into a SecureString, the form
			// SharePointOnlineCredentials accepts.
			SecureString passWord = new SecureString();
			foreach (char c in password.ToCharArray())
				passWord.AppendChar(c);

			return new SharePointOnlineCredentials(userName, passWord); 
		}

		// mode=1  NTLM
		// mode=2  NTLM + Claim
		// other   SharePoint Online
		public void downloadSharePointFile(string sharePointFileUrl, string userName, string password,string destFile,int mode)
		{
			try
			{
				// Every exception, including a failed download, is only logged, so the caller gets
				// no signal and must check destFile itself.
				Uri sharePointUri = new Uri(sharePointFileUrl);
				using (var client = new WebClient())
				{
					client.Proxy = WebRequest.GetSystemWebProxy();


					if (userName != "" && password != "")
					{
						switch (mode)
						{
							case 1: //NTLM
								string ndomain = "";
								int index = userName.IndexOf('\\');
								if (index != -1)
								{
									ndomain = userName.Substring(0,index);
									userName = userName.Substring(index + 1);
									AjouteDebug("downloadSharePointFile domain="+ndomain+" user="+userName);
								}
								if (p.modeDebug) AjouteDebug("downloadSharePointFile user&password defined for NTLM");
								NetworkCredential Ncredentials;
								if (ndomain =="")
									Ncredentials = new NetworkCredential(userName, password);
								else
									Ncredentials = new NetworkCredential(userName, password,ndomain);
								client.Credentials = Ncredentials;
								break;
							case 2: //NTLM + Claim
								string claimdomain = "";
								index = userName.IndexOf('\\');
								if (index != -1)
								{
									claimdomain = userName.Substring(0, index);
									userName = userName.Substring(index + 1);
									AjouteDebug("downloadSharePointFile domain=" + claimdomain + " user=" + userName);
								}
								if (p.modeDebug) AjouteDebug("downloadSharePointFile user&password defined for NTLM + Claim Auth");
								// This header asks SharePoint not to answer with a forms login
								// redirect, so a claims-enabled site accepts the supplied
								// credentials.
								client.Headers.Add("X-FORMS_BASED_AUTH_ACCEPTED", "f");
								NetworkCredential cCredentials;
								if (claimdomain == "")
									cCredentials = new NetworkCredential(userName, password);
								else
									cCredentials = new NetworkCredential(userName, password, claimdomain);
								client.Credentials = cCredentials;
								break;
							default: //SPO
								if (p.modeDebug) AjouteDebug("downloadSharePointFile user&password defined for SPO");
								client.Headers.Add("X-FORMS_BASED_AUTH_ACCEPTED", "f");
								client.Credentials = GetSPOCredentials(sharePointUri, userName, password);
								break;
						}
					}
					else
					{
						if (p.modeDebug) AjouteDebug("no user password");
						// When user or password is empty, the download runs with the current
						// process identity.
						client.UseDefaultCredentials = true;
					}
					
					if (p.modeDebug) AjouteDebug("downloadSharePointFile 2");
					client.DownloadFile(sharePointFileUrl, destFile);
					if (p.modeDebug) AjouteDebug("downloadSharePointFile 3");
				}
			}
			catch (Exception e)
			{
				if (e.Message != null)
				{
					AjouteDebug("downloadSharePointFile exception error:" + e.Message);
				}
			}
		}

		public string valideNom(string field)
		{
			// Only spaces become underscores, e.g. "Salle A 1" gives "Salle_A_1".
			return field.Replace(' ', '_');
		}
		public int chercheMaxNumber(string dir)
		{
			// Returns the largest N among files named dcfileN.* in dir, or 0 when none parse or
			// the folder cannot be read.
			int maxcount = 0;
			try
			{
				string[] fileEntries = Directory.GetFiles(dir, "dcfile*.*");
				foreach (string fileName in fileEntries)
				{
					string c = Path.GetFileNameWithoutExtension(fileName);
					// Substring(6) removes the "dcfile" prefix, e.g. "dcfile12" gives "12"; a
					// non-numeric remainder counts as 0.
					c = c.Substring(6);
					int thecount = 0;
					try
					{
						thecount = int.Parse(c);
					}
					catch
					{

					}
					if (thecount > maxcount) maxcount = thecount;
				}
			}
			catch (Exception e)
			{
				if (e.Message != null)
				{
					AjouteDebug("chercheMaxNumber exception error:" + e.Message);
				}
			}
			return maxcount;
		}
		public string chercheDCFile(string dir, string file)
		{
			// Looks for a tmpfileN.txt whose whole content equals file, the URL written by
			// downloadDCFile, and returns the name of a matching dcfileN.* file, or "" when none
			// is found. Comparison is exact, so any whitespace difference prevents a match.
			string[] fileEntries = Directory.GetFiles(dir, "tmpfile*.txt");
			foreach (string fileName in fileEntries)
			{
				// read content
				StreamReader r = new StreamReader(fileName);
				string fc = r.ReadToEnd();
				r.Close();
				r.Dispose();
				if (fc == file)
				{
					//find associated dcfile
					string c = Path.GetFileNameWithoutExtension(fileName);
					// Substring(7) drops "tmpfile", leaving N; an unparsable N becomes 0, so
					// dcfile0.* is searched for.
					c = c.Substring(7);
					int thecount = 0;
					try
					{
						thecount = int.Parse(c);
					}
					catch
					{
					}
					string[] files = System.IO.Directory.GetFiles(dir, "dcfile" + thecount + ".*");
					// The loop returns on its first element; when no dcfile with that number
					// exists, the search goes on with the next tmpfile.
					for (int i = 0; i < files.Length; i++)
					{
						c = System.IO.Path.GetFileName(files[i]);
						return c;
					}
				}
			}
			return "";
		}

		public string downloadDCFile(TVTRSSElt elt, string root, string content,int ID, int mode)
		{
			// ecrit content dans le fichier tmpfileID.txt
			StreamWriter sw = System.IO.File.CreateText(root + @"\tmpfile" + ID+".txt");
			sw.Write(content);
			sw.Close();
			sw.Dispose();

			// calcul de ext
			string ext=Path.GetExtension(content);

			// calcul de dcfileID.ext
			string destFile = root + @"\dcfile" + ID + ext;
			if (p.modeDebug) AjouteDebug("downloadDCFile "+content + " to "+destFile);

			// on telecharge le fichier
			downloadSharePointFile(content, elt.user, elt.password, destFile,mode);

			// retourne @"/misc/cache/rss/flux|i/dcfileID.ext"
			return myTELREVEXHelper.TELREVEX.telrevex.tvto.bufSX[10] + "/misc/cache/RSS/" + elt.name + "/dcfile" + ID + ext;
		}
	}
}
