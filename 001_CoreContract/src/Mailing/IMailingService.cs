/*
 * Declares sending feedback with a file path and any number of mail attachments.
 */
using Core.Contract.RequirementsChecker;

using System.Net.Mail;

namespace Core.Contract.Mailing
{
    public interface IMailingService
    {
        void Send(Feedback feedback, string filePath, params Attachment[] attachments);
    }
}
