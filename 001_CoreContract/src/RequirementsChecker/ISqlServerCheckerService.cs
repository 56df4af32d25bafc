/*
 * Adds to the checker contract a settable SQL Server service and a running check for one
 * connection string builder.
 */
using Core.Contract.Data.Engines;
using Core.Contract.RequirementsChecker.Operations;
using System.Data.SqlClient;

namespace Core.Contract.RequirementsChecker
{
    public interface ISqlServerCheckerService : ICheckerService, IOperationBase
    {
        ISqlServerService SqlServerService { get; set; }

        /// <summary>
        /// Takes a SqlConnectionStringBuilder, not a raw string.
        /// </summary>
        bool IsServiceRunning(SqlConnectionStringBuilder connection);
    }
}
