/*
 * Shows file-in-use and no-longer-accessible IO errors with their own message. Other IO exceptions
 * are left unhandled, so the global report question appears.
 */
using Core.Contract.Interfaces.Mvvm;
using System.IO;

namespace Core.Service.Exceptions.ManagedExceptions
{
    public class ManagedIOException : ManagedException<IOException>
    {
        public ManagedIOException(IDisplayMessageService displayMessageService) : base(displayMessageService)
        {
        }

        protected override bool CheckExceptionAndShowMessage(IOException exception)
        {
            // Case-sensitive substring matching on the message, so localised or reworded messages
            // fall through.
            if (exception.Message.Contains("The process cannot access the file.") ||
                exception.Message.Contains("being used by another process") ||
                exception.Message.Contains("The file(related to one of layers) is no longer accessible."))
            {
                ShowError(exception.Message);
                return true;
            }

            return false;
        }
    }
}
