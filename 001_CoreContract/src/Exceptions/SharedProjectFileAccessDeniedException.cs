/*
 * Exception type plus a helper that builds a user prompt from an access failure.
 */
using System;
using System.Security;

namespace Core.Contract.Exceptions
{
    public class SharedProjectFileAccessDeniedException : Exception
    {
        public SharedProjectFileAccessDeniedException()
        {
        }

        public SharedProjectFileAccessDeniedException(string message)
            : base(message)
        {
        }

        public SharedProjectFileAccessDeniedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public static string GenerateMessage(UnauthorizedAccessException ex)
        {
            var newLine = Environment.NewLine;
            // Every period in the original message becomes a space, so 'Access denied.' turns into
            // 'Access denied ' before ' for your login. ' is appended; the text then ends with a
            // yes/no question for the caller's dialog.
            return ex.Message.Replace('.', ' ') + " for your login. " + newLine +
                   "Please go to 'Settings' -> 'Requirements Checker' -> 'Shared Project Availability Installer' to fix it." + newLine +
                   "Do you want to redirect?";
        }
    }
}
