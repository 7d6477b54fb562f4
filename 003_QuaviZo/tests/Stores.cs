/*
 * Seeds each calendar backend with bookings as its users would make them. Google Calendar events
 * are inserted through the API. Exchange appointments are saved through EWS. A JSON bookings file
 * is written under Root/requea/bookings. GRR rows are inserted into MariaDB with the mariadb
 * command-line client. Google calendars are first created as directories holding a calendar.json
 * under GOOGLE_STORE_DIR. Their id is the lower-cased room name with spaces replaced by hyphens.
 * The main meeting of every backend shares the Start/End slot, so the tests can look for each at
 * the same time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Microsoft.Exchange.WebServices.Data;

namespace QuaviZo.Tests
{
    /// <summary>Bookings made in the calendar systems themselves, as their users would, through each one's client.</summary>
    public static class Stores
    {
        /// <summary>
        /// Start is the top of the hour two hours ahead: at 14:37, Start is 16:00 and End is 17:00.
        /// From 22:00 on, AddHours(24) or more puts it on the next day. Static fields are set once,
        /// so the slot is fixed for the whole run.
        /// </summary>
        public static DateTime Start = DateTime.Today.AddHours(DateTime.Now.Hour + 2), End = Start.AddHours(1);

        /// <summary>
        /// Must run before the tests that wait for these bookings. Each call inserts the events and
        /// rows again.
        /// </summary>
        public static void Seed()
        {
            // Google: the room's calendar in the configuration's account, and a meeting in it
            string cal = Path.Combine(Environment.GetEnvironmentVariable("GOOGLE_STORE_DIR"), "google-token", "calendars", "salle-g");
            // CreateDirectory does nothing if the directory exists. Path.Combine throws if
            // GOOGLE_STORE_DIR is unset.
            Directory.CreateDirectory(cal);
            File.WriteAllText(Path.Combine(cal, "calendar.json"), "{\"summary\": \"Salle G\"}");
            // The calendar id "salle-g" is the name of the directory created above.
            Google().Events.Insert(new Event { Summary = "Revue Google", Start = new EventDateTime { DateTime = Start },
                End = new EventDateTime { DateTime = End } }, "salle-g").Execute();
            // A cancelled event in the hour right after the main meeting, inserted through the
            // same client.
            Google().Events.Insert(new Event { Summary = "Revue annulée", Status = "cancelled", Start = new EventDateTime { DateTime = End },
                End = new EventDateTime { DateTime = End.AddHours(1) } }, "salle-g").Execute();
            foreach (string room in new[] { "Salle G2", "Salle G3" })
            {
                // "Salle G2" becomes "salle-g2", the id the next insert uses.
                string c = Path.Combine(Environment.GetEnvironmentVariable("GOOGLE_STORE_DIR"), "google-token", "calendars", room.ToLower().Replace(' ', '-'));
                Directory.CreateDirectory(c);
                File.WriteAllText(Path.Combine(c, "calendar.json"), "{\"summary\": \"" + room + "\"}");
            }
            // a meeting going on in Salle G2 (its sensor will find the room empty)
            Google().Events.Insert(new Event { Summary = "Réunion fantôme", Start = new EventDateTime { DateTime = DateTime.Now.AddMinutes(-30) },
                End = new EventDateTime { DateTime = DateTime.Now.AddHours(1) } }, "salle-g2").Execute();
            // Exchange: a meeting yesterday (statistics) and one today in the room mailbox's calendar
            Appointment y = new Appointment(Exchange());
            // Yesterday from 10:00 to 12:00 gives the 600–720 row StatsTest expects.
            y.Subject = "Hier";
            y.Start = DateTime.Today.AddDays(-1).AddHours(10);
            y.End = y.Start.AddHours(2);
            // SendToNone saves the appointment without sending any invitation.
            y.Save(new FolderId(WellKnownFolderName.Calendar), SendInvitationsMode.SendToNone);
            Appointment a = new Appointment(Exchange());
            a.Subject = "Revue Exchange";
            a.Start = Start;
            a.End = End;
            a.Save(new FolderId(WellKnownFolderName.Calendar), SendInvitationsMode.SendToNone);
            // Requea: the server's bookings of the configuration's url path
            string rq = Path.Combine(BookingEngine.Root, "requea", "bookings");
            // The bookings file is acme.json in this directory.
            Directory.CreateDirectory(rq);
            // The times are written in yyyy-MM-ddTHH:mm:ss form followed by ".000Z".
            File.WriteAllText(Path.Combine(rq, "acme.json"), "[{\"rqTitle\": \"Revue Requea\", \"rqStartTime\": \"" + Start.ToString("yyyy-MM-ddTHH:mm:ss")
                + ".000Z\", \"rqEndTime\": \"" + End.ToString("yyyy-MM-ddTHH:mm:ss") + ".000Z\"}]");
            // GRR: an entry of the room
            Mariadb("INSERT INTO grr_area (area_name) VALUES ('Batiment GRR'); INSERT INTO grr_room (area_id, room_name) VALUES (LAST_INSERT_ID(), 'Salle GRR');"
                + " INSERT INTO grr_type_area (type_letter) VALUES ('A'); INSERT INTO grr_entry (start_time, end_time, room_id, create_by, name, type, description)"
                + " SELECT UNIX_TIMESTAMP('" + Start.ToString("yyyy-MM-dd HH:mm:ss") + "'), UNIX_TIMESTAMP('" + End.ToString("yyyy-MM-dd HH:mm:ss")
                + "'), id, 'admin', 'Revue GRR', 'A', '' FROM grr_room WHERE room_name = 'Salle GRR';");
        }

        /// <summary>
        /// Builds a new CalendarService on each call, with a user credential that holds only a
        /// refresh token.
        /// </summary>
        public static CalendarService Google()
        {
            var flow = new GoogleAuthorizationCodeFlow(new GoogleAuthorizationCodeFlow.Initializer
                { ClientSecrets = new ClientSecrets { ClientId = "test", ClientSecret = "test" } });
            var credential = new UserCredential(flow, "user", new TokenResponse { RefreshToken = "google-token" });
            return new CalendarService(new Google.Apis.Services.BaseClientService.Initializer { HttpClientInitializer = credential });
        }

        /// <summary>
        /// EWS client at a fixed local URL with the room mailbox's credentials.
        /// </summary>
        public static ExchangeService Exchange()
        {
            return new ExchangeService(ExchangeVersion.Exchange2010_SP2)
                { Credentials = new NetworkCredential("room-e@acme.test", "melusine"), Url = new Uri("https://127.0.0.1/EWS/Exchange.asmx") };
        }

        public static void Mariadb(string sql)
        {
            // --no-defaults skips option files. The SQL goes in double quotes after -e, so it may
            // hold only single quotes, as the Seed statements do. It connects over the socket in
            // GrrData as the current OS user, to database grr.
            var p = Process.Start(new ProcessStartInfo("mariadb", "--no-defaults --protocol=socket --socket=\"" + Path.Combine(BookingEngine.GrrData, "mariadb.sock")
                + "\" -u" + Environment.UserName + " grr -e \"" + sql + "\"") { UseShellExecute = false });
            p.WaitForExit();
            // Blocks until the client exits, then throws with the SQL text on a nonzero exit code.
            if (p.ExitCode != 0) throw new Exception("mariadb: " + sql);
        }
    }
}
