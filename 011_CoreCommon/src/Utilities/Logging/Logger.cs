using System;
using System.Runtime.CompilerServices;
using Core.Common.Logger;

namespace Core.Common.Utilities.Logging
{
    public static class Logger
    {
        /// <summary>
        /// Writes the exception to the application log and returns the message it logged: the
        /// message of the innermost exception.
        /// </summary>
        public static string LogException(Exception exception, [CallerMemberName] string callerName = "",
            [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            var message = AppLogger.GetInnerException(exception)?.Message ?? string.Empty;
            AppLogger.LogDbError(message, exception, callerName, callerFilePath, callerLineNumber);
            return message;
        }
    }
}
