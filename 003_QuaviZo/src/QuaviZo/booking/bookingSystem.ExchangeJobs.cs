using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Exchange.WebServices.Data;
using QuaviZo.sources;

namespace QuaviZo.booking
{
    /// <summary>
    /// The Exchange side of the room reading, called by getAppointmentsForRoom for each calendar folder of the
    /// room (the Google side is chercheEvenementsRoomG / retrieveElement).
    /// </summary>
    partial class bookingSystem
    {
        /// <summary>
        /// Applies the room's jobs, then reads the folder's appointments into r.tvtr: from midnight today over the
        /// room's days (startDate 1900-01-01), or from startDate over r.nbreJour (statistics). Outside statistics it
        /// also loads the booking policy when asked (bMail: a room mailbox) and keeps the streaming notifications of
        /// the folder open (Room.OnEvent / OnDisconnect / OnError). A null folder is the account's own calendar.
        /// </summary>
        public void getAppointments(ExchangeService service, FolderId folderId, Room r, Batiment bat, TELREVEXBookingElt Be, bool bMail,
            List<GeneralParams> gpl, DateTime startDate, bool modeStats, ref string debugMess, ref string error)
        {
            if (folderId == null) folderId = new FolderId(WellKnownFolderName.Calendar);
            if (!modeStats) gereJobsE(service, folderId, Be, r, gpl);
            if (!modeStats && bMail && r.bookinPolicy && r.bp == null) ShowCalendarConfig(service, r);

            DateTime start = startDate.Year == 1900 ? DateTime.Now.Date : startDate;
            DateTime end = start.AddDays(startDate.Year == 1900 ? Math.Max(r.nbreJour, r.nbreJour1) : r.nbreJour);
            FindItemsResults<Appointment> found = service.FindAppointments(folderId, new CalendarView(start, end));
            debugMess += "getAppointments " + folderId + ": " + found.Items.Count + " appointments\r\n";
            foreach (Appointment a in found)
            {
                TELREVEXRoomEvent tvde = new TELREVEXRoomEvent();
                tvde.id = r.id;
                tvde.idEvent = a.Id.UniqueId;
                tvde.name = a.Subject ?? "";
                tvde.description = a.Body == null ? "" : a.Body.Text ?? "";
                tvde.location = a.Location ?? "";
                tvde.room_name = r.name;
                tvde.startTime = a.Start;
                tvde.endTime = a.End;
                tvde.start_time = a.Start.ToString("yyyy-MM-dd HH:mm:ss");
                tvde.end_time = a.End.ToString("yyyy-MM-dd HH:mm:ss");
                tvde.participants = string.Join(";", a.RequiredAttendees.Select(p => p.Address));
                if (!modeStats)
                {
                    // as for Google, up to three attachments are fetched for the screens
                    List<FileAttachment> files = a.Attachments.Take(3).ToList();
                    if (files.Count > 0) tvde.attachment1 = downloadFileExchange(files[0]);
                    if (files.Count > 1) tvde.attachment2 = downloadFileExchange(files[1]);
                    if (files.Count > 2) tvde.attachment3 = downloadFileExchange(files[2]);
                }
                r.tvtr.Add(tvde);
            }

            // notifications marks the subscription as open (closeConnection clears it so that the next read opens it again)
            if (!modeStats && !r.notifications)
            {
                r.streamingsubscription = service.SubscribeToStreamingNotifications(new[] { folderId }, EventType.Created, EventType.Modified, EventType.Deleted);
                r.connection = new StreamingSubscriptionConnection(service, 30);
                r.connection.AddSubscription(r.streamingsubscription);
                r.connection.OnNotificationEvent += r.OnEvent;
                r.connection.OnDisconnect += r.OnDisconnect;
                r.connection.OnSubscriptionError += r.OnError;
                r.connection.Open();
                r.notifications = true;
                r.stateNotify = true;
                r.lastChangeNotify = DateTime.Now;
            }
        }

        /// <summary>
        /// The room's jobs (command1 configuration id, command2 room name, command3 kind) on its Exchange calendar,
        /// as gereJobs does on Google: 1 book now for command4 minutes, 2 add command5 minutes to appointment
        /// command4 (6: rounded up to command6 minutes), 3 end it now, 4 delete it, 5 book from command4 to
        /// command5 (dd/MM/yyyy HH:mm) named command6 ("summary¤description"). A failing job is logged and skipped.
        /// </summary>
        void gereJobsE(ExchangeService service, FolderId folderId, TELREVEXBookingElt Be, Room r, List<GeneralParams> gpl)
        {
            if (gpl == null) return;
            foreach (GeneralParams job in gpl)
            {
                int configID = 0, status = 0, minutes = 60, arrondi = 0;
                int.TryParse(job.command1, out configID);
                if (configID != Be.idBElt || job.command2 != r.name) continue;
                int.TryParse(job.command3, out status);
                try
                {
                    switch (status)
                    {
                        case 1:
                            if (!int.TryParse(job.command4, out minutes)) minutes = 60;
                            DateTime now = DateTime.Now;
                            rendezVousE(service, folderId, r.name, now, now.AddMinutes(minutes), "Last Minute Booking", "");
                            break;
                        case 2:
                        case 6:
                            if (!int.TryParse(job.command5, out minutes)) minutes = 60;
                            if (status == 6) int.TryParse(job.command6, out arrondi);
                            Appointment a = Appointment.Bind(service, job.command4, new PropertySet(AppointmentSchema.Start, AppointmentSchema.End));
                            finE(a, arrondiFin(a.End.AddMinutes(minutes), arrondi));
                            break;
                        case 3:
                            Appointment b = Appointment.Bind(service, job.command4, new PropertySet(AppointmentSchema.Start, AppointmentSchema.End));
                            DateTime dt = DateTime.Now.AddMinutes(-1);
                            if (b.Start > dt) dt = b.Start;
                            finE(b, new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, 0));
                            break;
                        case 4:
                            Appointment.Bind(service, job.command4, new PropertySet(ItemSchema.Subject)).Delete(DeleteMode.HardDelete);
                            break;
                        case 5:
                            CultureInfo provider = new CultureInfo("fr-FR");
                            DateTime s = DateTime.ParseExact(job.command4, "dd'/'MM'/'yyyy HH:mm", provider);
                            DateTime e = DateTime.ParseExact(job.command5, "dd'/'MM'/'yyyy HH:mm", provider);
                            string[] text = (job.command6 ?? "").Split(new[] { '¤' }, 2);
                            rendezVousE(service, folderId, r.name, s, e, text[0], text.Length > 1 ? text[1] : "");
                            break;
                    }
                    AjouteDebug1("room:" + r.name + " job " + status + " done");
                }
                catch (Exception ex)
                {
                    AjouteDebug("gereJobsE error: " + ex.Message);
                }
            }
        }

        void rendezVousE(ExchangeService service, FolderId folderId, string roomName, DateTime start, DateTime end, string subject, string body)
        {
            Appointment appointment = new Appointment(service);
            appointment.Subject = subject;
            appointment.Body = body;
            appointment.Start = start;
            appointment.End = end;
            appointment.Location = roomName;
            appointment.Save(folderId, SendInvitationsMode.SendToNone);
        }

        /// <summary>New end of an appointment; as modifieEvent/endEvent, with modeSpecialPost an end within 5 minutes of the start deletes it.</summary>
        void finE(Appointment a, DateTime end)
        {
            if (p.modeSpecialPost && Math.Abs((end - a.Start).TotalSeconds) <= 300)
            {
                a.Delete(DeleteMode.HardDelete);
                return;
            }
            a.End = end;
            a.Update(ConflictResolutionMode.AlwaysOverwrite, SendInvitationsOrCancellationsMode.SendToNone);
        }

        /// <summary>dt without seconds, rounded up to a multiple of arrondi minutes (0: not rounded), as modifieEvent.</summary>
        static DateTime arrondiFin(DateTime dt, int arrondi)
        {
            if (arrondi == 0) return dt;
            DateTime hour = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, 0, 0);
            return hour.AddMinutes((dt.Minute + arrondi - 1) / arrondi * arrondi);
        }
    }
}
