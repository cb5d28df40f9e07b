/*
 * Builds and sends an HTML email through System.Net.Mail, optionally attaching an iCalendar
 * invite, and logs SMTP failures through log4net before rethrowing them. The three Send overloads
 * lead into the one taking a recipient and a blind copy. That overload reads Cc and Calendar from
 * the instance and the delivery settings from the application's smtp configuration section. Two
 * static helpers parse an address with MailAddress to check it or to extract its host.
 */
using System;
using System.Net.Mail;
using System.Net.Mime;
using log4net;

namespace Lorviren.Cloud.Web.Server.Network
{
    public class Email
    {
        /// <summary>
        /// Subject and Body are set only by the constructor; apart from Send, only the static log
        /// helpers read them.
        /// </summary>
        private string Subject { get; set; }
        private string Body { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public string Cc { get; set; }

        /// <summary>
        /// When set, Send serializes it to text and attaches it as invite.ics.
        /// </summary>
        public DDay.iCal.iCalendar Calendar { get; set; }

        public Email(string subject, string body)
        {
            Subject = subject;
            Body = body;
        }

        /// <summary>
        /// Sends to the To property as the recipient, with no blind copy.
        /// </summary>
        public void Send()
        {
            Send(To);
        }

        public void Send(string to)
        {
            Send(to, null);
        }

        public void Send(string to, string bcc)
        {
            MailMessage Message = new MailMessage();
            // MailAddressCollection.Add accepts a comma-separated list, so to may hold several
            // addresses; a null or empty value makes Add throw before anything is sent.
            Message.To.Add(to);
            if (!String.IsNullOrEmpty(Cc))
            {
                Message.CC.Add(Cc);
            }
            if (!String.IsNullOrEmpty(bcc))
                Message.Bcc.Add(bcc);
            Message.Subject = Subject;
            Message.Body = Body;
            // The body is always flagged as HTML, so mail clients render plain text as HTML.
            Message.IsBodyHtml = true;
            if (this.Calendar != null)
            {
                var serializer = new DDay.iCal.Serialization.iCalendar.iCalendarSerializer();
                string calendar = serializer.SerializeToString(Calendar);
                Attachment attachment = Attachment.CreateAttachmentFromString(calendar, new ContentType("text/calendar"));
                attachment.TransferEncoding = TransferEncoding.Base64;
                attachment.Name = "invite.ics";
                Message.Attachments.Add(attachment);
            }
            SmtpClient mailClient = new SmtpClient();
            // Mono's SmtpClient reads only the network settings there; the delivery method and pickup folder are set here.
            var settings = (System.Net.Configuration.SmtpSection)System.Configuration.ConfigurationManager.GetSection("system.net/mailSettings/smtp");
            mailClient.DeliveryMethod = settings.DeliveryMethod;
            mailClient.PickupDirectoryLocation = settings.SpecifiedPickupDirectory.PickupDirectoryLocation;
            // Timeout is in milliseconds, so the synchronous Send gives up after 50 seconds.
            mailClient.Timeout = 50000;
            // SmtpFailedRecipientsException derives from SmtpException, so its handler must come
            // first or the general SmtpException handler would take it.
            try
            {
                mailClient.Send(Message);
            }
            catch (SmtpFailedRecipientsException sfr)
            {
                LogRecipientError(this, sfr);
                throw sfr;
            }
            catch (SmtpException ex)
            {
                LogSmtpError(this, ex);
                throw ex;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs whether sending succeeded or threw, releasing the message with its
                // attachment and the client.
                Message.Dispose();
                mailClient.Dispose();
            }
        }

        private static void LogSmtpError(Email message, SmtpException ex)
        {
            // ToString("F") writes the SmtpStatusCode enum name, such as MailboxUnavailable,
            // rather than its number.
            Log.Error(String.Format("Could not send message \"{0}\" reason: {1}", message.Subject, ex.StatusCode.ToString("F")), ex);
            Log.InfoFormat("Message Body:\n{0}", message.Body);
            if (message.Calendar != null)
            {
                Log.InfoFormat("Message Has Calendar");
            }
        }

        private static void LogRecipientError(Email message, SmtpFailedRecipientsException ex)
        {
            Log.Error(String.Format("Could not send message \"{0}\" to recipients", message.Subject), ex);
            Log.InfoFormat("Message Body:\n{0}", message.Body);
            if (message.Calendar != null)
            {
                Log.InfoFormat("Message Has Calendar");
            }
            if (ex.InnerExceptions != null)
            {
                // Each inner exception describes one failed recipient and is logged with that
                // address and its status.
                var recepientCount = ex.InnerExceptions.Length;
                for (var idx = 0; idx < recepientCount; idx++)
                {
                    var recipientEx = ex.InnerExceptions[idx];
                    var errorStatus = recipientEx.StatusCode;
                    var errorMsg = string.Format("Could not delever message to {0}. Reason - {1}", recipientEx.FailedRecipient, errorStatus.ToString("F"));
                    Log.Error(errorMsg, recipientEx);
                }
            }
        }

        public static bool IsValidEmail(string email)
        {
            try
            {
                var m = new MailAddress(email);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public static string GetDomain(string email)
        {
            try
            {
                var m = new MailAddress(email);
                return m.Host;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Shared by the static log helpers and named after the Email type, so log4net
        /// configuration can route these messages by that logger.
        /// </summary>
        private static ILog Log = LogManager.GetLogger(typeof(Email));

    }
}
