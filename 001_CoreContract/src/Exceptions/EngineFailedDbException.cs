/*
 * Database exception that records the connection string builder used by the failing operation and
 * wraps the original DbException.
 */
namespace Core.Contract.Exceptions
{
    using System;
    using System.Data.Common;
    using System.Data.SqlClient;

    public class EngineFailedDbException : DbException
    {
        public EngineFailedDbException(
            string message,
            SqlConnectionStringBuilder relatedConnection,
            DbException innerException)
            : base(message, innerException)
        {
            // A builder with an empty connection string is refused with ArgumentException, so
            // every constructed instance holds a non-empty connection string in RelatedConnection.
            if (string.IsNullOrEmpty(relatedConnection.ConnectionString))
            {
                throw new ArgumentException($"{nameof(relatedConnection)} is not provided.");
            }

            this.RelatedConnection = relatedConnection;
        }

        public SqlConnectionStringBuilder RelatedConnection { get; }
    }
}
