using System;

namespace Core.Common
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// The full text of the exception: type, message and stack trace of it and of every inner
        /// exception; empty for null.
        /// </summary>
        public static string GetString(this Exception exception)
        {
            return exception?.ToString() ?? string.Empty;
        }
    }
}
