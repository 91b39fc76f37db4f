/*
 * Sends mail over SMTP and fetches mail over POP3, using one server name and one set of
 * credentials from the constructor. Each public method turns a failing step into a MailStatusCodes
 * value instead of throwing, and returns at the first failure. ReceiveMails hands back the
 * downloaded RxMailMessage objects, and SaveAttachement writes one of their attachments to disk.
 */
using lannevik.PCFW.Pop3;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;

namespace lannevik.IO.Email
{
    public class Mail
    {
        private string smtp_server;
        private string smtp_account_name;
        private string smtp_password;
        private bool smtp_use_ssl;

        private string pop3_server;
        private string pop3_account_name;
        private string pop3_password;
        private bool pop3_use_ssl;

        private int smtp_port = 25;
        private int pop3_port = 110;

        public Mail(string Server, string AccountName, string Password, bool UseSSL)
        {
            smtp_server = Server;
            smtp_account_name = AccountName;
            smtp_password = Password;
            pop3_server = Server;
            pop3_account_name = AccountName;
            pop3_password = Password;
            smtp_use_ssl = UseSSL;
            pop3_use_ssl = UseSSL;
            // SSL moves both protocols to their implicit-TLS ports, 465 for SMTP and 995 for POP3;
            // otherwise 25 and 110 stay. The port properties can override either one after
            // construction.
            if (smtp_use_ssl)
                smtp_port = 465;
            if (pop3_use_ssl)
                pop3_port = 995;
        }

        public int Pop3Port { get => pop3_port; set => pop3_port = value; }
        public int SmtpPort { get => smtp_port; set => smtp_port = value; }

        /// <summary>
        /// A null or empty Filename means no attachment. Ok is returned only after SmtpClient.Send
        /// has completed.
        /// </summary>
        public MailStatusCodes Send(string From, string To, string Subject, string Body, string Filename)
        {
            MailMessage mailMessage = new MailMessage();

            try
            {
                mailMessage.From = new MailAddress(From);
            }
            catch (System.Exception)
            {
                return (MailStatusCodes.SenderEmailAddressFailed);
            }

            try
            {
                // MailAddressCollection.Add parses the string, so several comma-separated
                // recipients are accepted; a malformed one yields ReceiverEmailAddressFailed.
                mailMessage.To.Add(To);
            }
            catch (System.Exception)
            {
                return (MailStatusCodes.ReceiverEmailAddressFailed);
            }

            mailMessage.Subject = Subject;
            mailMessage.Body = Body;
            if (Filename != null && Filename != "")
            {
                try
                {
                    Attachment attachment = new Attachment(Filename);
                    mailMessage.Attachments.Add(attachment);
                }
                catch (System.Exception)
                {
                    return (MailStatusCodes.AttachmentFailed);
                }
            }

            SmtpClient smtpClient = new SmtpClient(smtp_server, smtp_port);
            NetworkCredential networkCredential = new NetworkCredential(smtp_account_name, smtp_password);
            smtpClient.Credentials = networkCredential;
            smtpClient.EnableSsl = smtp_use_ssl;

            try
            {
                smtpClient.Send(mailMessage);
            }
            catch (System.Exception)
            {
                return (MailStatusCodes.SendingFailed);
            }
            return (MailStatusCodes.Ok);
        }


        /// <summary>
        /// Messages is assigned on every return path and is empty when the connection or the
        /// mailbox status fails.
        /// </summary>
        public MailStatusCodes ReceiveMails(int MaximumOnRequest, bool DeleteAfterReceive, out List<RxMailMessage> Messages)
        {
            MailStatusCodes result = MailStatusCodes.Ok;

            int index, n_mails, n_done, n_mailboxsize;
            Pop3MimeClient pcmail;
            RxMailMessage m = null;

            List<RxMailMessage> messages = new List<RxMailMessage>();

            try
            {
                pcmail = new Pop3MimeClient(pop3_server, pop3_port, pop3_use_ssl, pop3_account_name, pop3_password);
                pcmail.IgnoreInvalidCertificate = false;
                pcmail.Connect();
            }
            catch (System.Exception)
            {
                Messages = messages;
                return (MailStatusCodes.ConnectionFailed);
            }

            try
            {
                pcmail.GetMailboxStats(out n_mails, out n_mailboxsize);
            }
            catch (System.Exception)
            {
                Messages = messages;
                return (MailStatusCodes.StatusFailed);
            }

            pcmail.IsCollectRawEmail = false;
            // Caps the download count: with 10 mails and MaximumOnRequest 3, messages 1 to 3 are
            // fetched. A MaximumOnRequest of zero or less fetches none.
            n_done = n_mails;
            if (n_mails > MaximumOnRequest)
                n_done = MaximumOnRequest;

            // POP3 numbers messages from 1, and messages marked for deletion keep their numbers
            // within the session, so deleting inside the loop does not shift later indices.
            for (index = 1; index <= n_done; index++)
            {
                try
                {
                    if (!pcmail.GetEmail(index, out m))
                        result = MailStatusCodes.ReceivingFailed;
                }
                catch (System.Exception)
                {
                    result = MailStatusCodes.ReceivingFailed;
                }

                if (result == MailStatusCodes.Ok)
                {
                    if (DeleteAfterReceive)
                    {
                        try
                        {
                            if (!pcmail.DeleteEmail(index))
                                result = MailStatusCodes.DeleteFailed;
                        }
                        catch (System.Exception)
                        {
                            result = MailStatusCodes.DeleteFailed;
                        }
                    }
                }

                // The first failed fetch or delete stops the loop before Add, so Messages holds
                // only the messages fully handled before it.
                if (result != MailStatusCodes.Ok)
                    break;

                messages.Add(m);
            }

            Messages = messages;
            try
            {
                // A disconnect failure is reported as DisconnectFailed in place of any earlier
                // result.
                pcmail.Disconnect();
            }
            catch (System.Exception)
            {
                return (MailStatusCodes.DisconnectFailed);
            }
            return (result);
        }

        public MailStatusCodes SaveAttachement(RxMailMessage Message, int Index, string Filename)
        {
            System.IO.Stream attachmentStream, stream;
            System.IO.StreamWriter writer;
            // The attachment is copied in chunks of this 32 KB buffer.
            byte[] buffer = new byte[32768];
            try
            {
                // Only the upper bound is checked here. A negative Index makes the collection
                // indexer throw, and the catch maps that to AttachmentFailed as well.
                if (Index > Message.Attachments.Count - 1)
                {
                    return (MailStatusCodes.AttachmentFailed);
                }
                attachmentStream = Message.Attachments[Index].ContentStream;
                writer = new System.IO.StreamWriter(Filename);
                // Bytes go to the writer's underlying stream, so no text encoding is applied and
                // the file receives the raw attachment data. An existing file at Filename is
                // overwritten.
                stream = writer.BaseStream;
                int length = attachmentStream.Read(buffer, 0, buffer.Length);
                while (length > 0)
                {
                    stream.Write(buffer, 0, length);
                    length = attachmentStream.Read(buffer, 0, buffer.Length);
                }
                writer.Close();
            }
            catch (System.Exception)
            {
                return (MailStatusCodes.AttachmentFailed);
            }
            return (MailStatusCodes.Ok);
        }

    }
}
