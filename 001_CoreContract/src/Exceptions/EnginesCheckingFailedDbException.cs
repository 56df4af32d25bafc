/*
 * Database exception derived from DbException, so handlers for ADO.NET database errors also catch
 * it; it only forwards the message and the inner exception.
 */
namespace Core.Contract.Exceptions
{
    using System;
    using System.Data.Common;

    public class EnginesCheckingFailedDbException : DbException
    {
        public EnginesCheckingFailedDbException(string message)
            : base(message)
        {
        }

        public EnginesCheckingFailedDbException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
