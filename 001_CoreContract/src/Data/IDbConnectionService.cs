/*
 * Builds SqlConnectionStringBuilder objects from separate parts, from an existing connection
 * string or from a DatabaseConnectionType. It also classifies connections and returns the active
 * project's connection. The overloads differ only in which parts the caller supplies: data source
 * and catalog, credentials, timeout or a whole connection string.
 */
using System.Data.SqlClient;
using GARLELIO.Services.Data.Contract;

namespace Core.Contract.Data
{
    public interface IDbConnectionService
    {
        /// <summary>
        /// multipleActiveResultSets and pooling both default to true when the caller omits them.
        /// </summary>
        SqlConnectionStringBuilder CreateConnectionStringBuilder(string dataSource, string initialCatalog,
            string userId, string password, int connectTimeout, bool multipleActiveResultSets = true, bool pooling = true);

        SqlConnectionStringBuilder CreateConnectionStringBuilder(string dataSource, string initialCatalog, int connectTimeout);

        SqlConnectionStringBuilder CreateConnectionStringBuilder(string dataSource, string initialCatalog, string userId, string password);

        SqlConnectionStringBuilder CreateConnectionStringBuilder(DatabaseConnectionType connectionType);

        /// <summary>
        /// The catalog comes first and the connection string second. Both are strings, so the
        /// compiler will not catch them swapped.
        /// </summary>
        SqlConnectionStringBuilder CreateConnectionStringBuilder(string initialCatalog, string connectionString);

        SqlConnectionStringBuilder CreateConnectionStringBuilder(string connectionString, int connectTimeout);

        /// <summary>
        /// excludedProperties is a params array, so callers may list any number of property names,
        /// including none.
        /// </summary>
        SqlConnectionStringBuilder CreateConnectionStringBuilderWithExcludedProperties(string connectionString, params string[] excludedProperties);

        /// <summary>
        /// The OnMaster overloads take no catalog argument.
        /// </summary>
        SqlConnectionStringBuilder CreateConnectionStringBuilderOnMaster(string dataSource, string userId, string password, int connectTimeout);

        SqlConnectionStringBuilder CreateConnectionStringBuilderOnMaster(string dataSource, int connectTimeout);

        SqlConnectionStringBuilder GetConnectionStringBuilderOnMaster(string connectionString, int connectTimeout);

        DatabaseConnectionType GetConnectionType(string connectionString);

        SqlConnectionStringBuilder GetActiveProjectConnection();

        bool IsLocalHostedEngine(SqlConnectionStringBuilder connection);
    }
}
