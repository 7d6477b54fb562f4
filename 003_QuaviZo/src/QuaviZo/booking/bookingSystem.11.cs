using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Mail;

namespace QuaviZo.booking
{
    /// <summary>
    /// The sending of the mails the engine builds (incident mails of gereMailRessource, error reports of
    /// errorsMessMail): SMTP server from the appSettings smtpHost / smtpPort (default 25), sender smtpFrom.
    /// </summary>
    partial class bookingSystem
    {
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
    }
}
