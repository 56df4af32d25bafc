/*
 * Creates unopened SqlConnection objects from either a given connection string or the active
 * project's connection, with one class serving both connection-factory interfaces.
 */
using Core.Contract.Data;
using System;
using System.Data.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;

namespace GARLELIO.Services.Data.ContextBase
{
    public class TRACCDbConnectionFactory : ITRACCDbConnectionFactory, IDbConnectionFactory
    {
        public TRACCDbConnectionFactory(IDbConnectionService dbConnectionService)
        {
            DbConnectionService = dbConnectionService;
        }

        protected IDbConnectionService DbConnectionService { get; }

        public DbConnection CreateConnection(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
                throw new ArgumentNullException(nameof(connectionString));

            // The caller owns the returned connection and must open and dispose it.
            return new SqlConnection(connectionString);
        }

        public DbConnection CreateConnectionBasedonActiveProject()
        {
            // GetActiveProjectConnection throws InvalidOperationException when no active project
            // or connection string is set.
            return new SqlConnection(DbConnectionService.GetActiveProjectConnection().ConnectionString);
        }
    }
}
