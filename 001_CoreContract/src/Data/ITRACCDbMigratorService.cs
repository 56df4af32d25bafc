/*
 * Exposes a connection builder and initialises a database given its connection string.
 */
using System.Data.SqlClient;

namespace Core.Contract.Data
{
    public interface ITRACCDbMigratorService
    {
        SqlConnectionStringBuilder Connection { get; }

        void InitializeDatabase(string connectionString);
    }
}
