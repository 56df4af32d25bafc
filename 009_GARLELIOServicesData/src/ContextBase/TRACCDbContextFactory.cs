/*
 * Creates TRACCDbContext instances, either from a given connection string or from the active
 * project's connection supplied by IDbConnectionService.
 */
using System;
using System.Data.SqlClient;
using Core.Contract.Data;

namespace GARLELIO.Services.Data.ContextBase
{
    public class TRACCDbContextFactory : ITRACCDbContextFactory
    {
        public TRACCDbContextFactory(IDbConnectionService dbConnectionService)
        {
            DbConnectionService = dbConnectionService;
        }

        protected IDbConnectionService DbConnectionService { get; }

        public ITRACCDbContext CreateContext(string connectionString)
        {
            // Null or empty strings are rejected before the builder parses them; both cases throw
            // ArgumentNullException.
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentNullException(nameof(connectionString));
            }

            // The command timeout is copied from the connection string's Connect Timeout. For
            // example, "Connect Timeout=30" gives a 30-second command timeout, and a string
            // without that key gets the builder's default of 15.
            return new TRACCDbContext(connectionString) { Database = { CommandTimeout = new SqlConnectionStringBuilder(connectionString)?.ConnectTimeout } };
        }

        public ITRACCDbContext CreateContextBasedonActiveProject()
        {
            return CreateContext(DbConnectionService.GetActiveProjectConnection().ConnectionString);
        }
    }
}
