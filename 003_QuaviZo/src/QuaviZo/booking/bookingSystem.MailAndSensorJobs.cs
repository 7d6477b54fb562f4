using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Net.Mail;
using QuaviZo.sources;

namespace QuaviZo.booking
{
    /// <summary>
    /// What the engine decides and had nothing to carry out: the mails it builds, and the room changes its presence
    /// sensors call for (regardeSiDoitLiberer).
    /// </summary>
    partial class bookingSystem
    {
        /// <summary>
        /// The mails of gereMailRessource, errorsMessMail and the sensor battery report: SMTP server from the
        /// appSettings smtpHost / smtpPort (default 25), sender smtpFrom.
        /// </summary>
        public bool envoieMail(List<string> addresses, string subject, string body, bool html)
        {
            try
            {
                string host = ConfigurationManager.AppSettings["smtpHost"];
                if (string.IsNullOrEmpty(host))
                {
                    AjouteDebug("envoieMail: no smtpHost, mail not sent: " + subject);
                    return false;
                }
                int port;
                if (!int.TryParse(ConfigurationManager.AppSettings["smtpPort"], out port)) port = 25;
                using (MailMessage m = new MailMessage())
                using (SmtpClient smtp = new SmtpClient(host, port))
                {
                    m.From = new MailAddress(ConfigurationManager.AppSettings["smtpFrom"] ?? "booking@localhost");
                    foreach (string a in addresses) m.To.Add(a);
                    m.Subject = subject;
                    m.Body = body;
                    m.IsBodyHtml = html;
                    smtp.Send(m);
                }
                AjouteDebug("envoieMail sent to " + string.Join(";", addresses) + ": " + subject);
                return true;
            }
            catch (Exception e)
            {
                AjouteDebug("envoieMail Exception: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// The sensor decisions of regardeSiDoitLiberer as the room's jobs (gereJobs / gereJobsE), before the room is
        /// read: a current event the sensors find idle ends now (3), the automatic event is extended (2, addEv1), an
        /// occupied free room is booked from now (5, addEv) with the building's subject and the automatic description.
        /// </summary>
        List<GeneralParams> jobsCapteurs(TELREVEXBookingElt t, Batiment bat, Room r, List<GeneralParams> gpl)
        {
            if (!bat.mustCleode) return gpl;
            List<GeneralParams> l = gpl ?? new List<GeneralParams>();
            Func<int, string, string, string, GeneralParams> job = (k, c4, c5, c6) => new GeneralParams
                { command1 = t.idBElt.ToString(), command2 = r.name, command3 = k.ToString(), command4 = c4, command5 = c5, command6 = c6 };
            DateTime now = DateTime.Now;
            bool occupied = false;
            if (r.tvtr != null)
                foreach (TELREVEXRoomEvent ev in r.tvtr)
                    if (ev.startTime <= now && ev.endTime > now && regardeSiDoitLibererSalle(r, bat, ev.startTime, ref occupied))
                        l.Add(job(3, ev.idEvent, "", ""));
            if (r.addEv1 != null) l.Add(job(2, r.addEv1.ID, r.addEv1.duree.ToString(), ""));
            if (r.addEv != null)
            {
                CultureInfo fr = new CultureInfo("fr-FR");
                l.Add(job(5, now.ToString("dd'/'MM'/'yyyy HH:mm", fr), now.AddMinutes(r.addEv.duree).ToString("dd'/'MM'/'yyyy HH:mm", fr),
                    bat.cleodeEventSubject + "¤automatic reservation by BraraLin due to sensor activity"));
            }
            r.addEv = null;
            r.addEv1 = null;
            return l.Count > 0 ? l : gpl;
        }
    }
}
