/*
 * Turns a feedback form into a draft mail file and opens it. Send builds the body, subject and
 * attachments into a MailMessage, and Save serializes that message to disk through non-public
 * System.Net.Mail members reached by reflection. The shell then opens the saved file, which works
 * only because Save has finished and closed the file before Process.Start runs.
 */
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using Core.Contract.Mailing;
using Core.Contract.RequirementsChecker;

namespace Core.Service.Mailing
{
    public class MailingService : IMailingService
    {
        /// <summary>
        /// Writes the message in MIME form to filename, replacing any existing file; the X-Unsent:
        /// 1 header goes first so mail clients that honour it open the file as an unsent draft.
        /// </summary>
        private void Save(MailMessage message, string filename, bool addUnsentHeader = true)
        {
            using (var fileStream = System.IO.File.Open(filename, System.IO.FileMode.Create))
            {
                if (addUnsentHeader)
                {
                    var header = System.Text.Encoding.UTF8.GetBytes("X-Unsent: 1" + System.Environment.NewLine);
                    new System.IO.BinaryWriter(fileStream).Write(header);
                }

                // MailWriter and MailMessage.Send are not public, so if the runtime lacks them
                // with these signatures, GetType, GetConstructor or GetMethod yields null and the
                // following call throws NullReferenceException.
                var mailWriter = typeof(SmtpClient).Assembly.GetType("System.Net.Mail.MailWriter")
                    .GetConstructor(
                        BindingFlags.Instance | BindingFlags.NonPublic, null,
                        new[] { typeof(System.IO.Stream) }, null)
                    .Invoke(new object[] { fileStream });

                typeof(MailMessage).GetMethod("Send", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(message, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { mailWriter, true, true }, null);

                mailWriter.GetType().GetMethod("Close", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(mailWriter, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { }, null);
            }
        }

        public void Send(Feedback feedback, string filePath, params Attachment[] attachments)
        {
            // The Name line carries the sender email, and blank company or comment fields still
            // produce their labels.
            var body = "Name: " + feedback.SenderEmail + " " + System.Environment.NewLine + System.Environment.NewLine +
                       " Company: " + feedback.CompanyName + " " + System.Environment.NewLine + System.Environment.NewLine +
                       " Comments: " + feedback.Comment + " " + System.Environment.NewLine;

            // The subject falls back to Unknown when CompanyName is null, empty or whitespace.
            var email = new MailMessage(feedback.SenderEmail, "support@helpdesk.example",
                $"TRACC Support mail by [{feedback.SenderEmail} from {(string.IsNullOrWhiteSpace(feedback.CompanyName) ? "Unknown" : feedback.CompanyName)}]", body);

            // The ?. skips an explicitly passed null array; calling with no attachments gives an
            // empty array and adds nothing.
            attachments?.ToList().ForEach(attachment => { email.Attachments.Add(attachment); });

            Save(email, filePath);

            System.Diagnostics.Process.Start(filePath);
        }
    }
}
