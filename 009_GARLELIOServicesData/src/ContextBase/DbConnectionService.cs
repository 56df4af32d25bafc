/*
 * Builds and rewrites SqlConnectionStringBuilder instances for SQL Server, and sorts connection
 * strings into LocalDb, local engine or remote engine. Most builder overloads lead into the
 * seven-parameter CreateConnectionStringBuilder. That overload checks the data source and timeout
 * and chooses Windows or SQL authentication. The master helpers point an existing string at master
 * and strip the file-attachment and MARS settings so a server-level connection can be opened.
 * GetConnectionType relies on IsLocalHostedEngine, whose prefix list is fixed at construction and
 * includes the current machine name.
 */
using Core.Contract;
using Core.Contract.Data;
using System;
using System.Linq;
using GARLELIO.Services.Data.Contract;
using System.Data.SqlClient;

namespace GARLELIO.Services.Data.ContextBase
{
    public class DbConnectionService : IDbConnectionService
    {
        /// <summary>
        /// Data source prefixes that count as local, compared case-insensitively with StartsWith;
        /// for example ".\sqlexpress" matches "." and "(localdb)\MSSQLLocalDB" matches "(localdb)",
        /// while "dbhost,1433" matches none.
        /// </summary>
        private readonly string[] _acceptableSqlEngine;

        /// <summary>
        /// Connect timeouts in seconds, as used by SqlConnectionStringBuilder.ConnectTimeout;
        /// DefaultConnectTimeout applies to overloads that take no timeout, and the connectivity
        /// checks pass SmallOperationConnectTimeout.
        /// </summary>
        public const int DefaultConnectTimeout = 72;
        public const int MidOperationConnectTimeout = 36;
        public const int SmallOperationConnectTimeout = 9;

        public DbConnectionService(IEnvironmentService environmentService)
        {
            // The machine name is read once here, so IsLocalHostedEngine does not see a later
            // rename.
            _acceptableSqlEngine = new[]
                {@"(localdb)", ".", "localhost", "127.0.0.1", environmentService.GetMachineName()};
        }

        public SqlConnectionStringBuilder CreateConnectionStringBuilder(string dataSource,
            string initialCatalog,
            string userId,
            string password,
            int connectTimeout,
            bool multipleActiveResultSets = true,
            bool pooling = true)
        {
            // Null and empty are both rejected with ArgumentNullException.
            if (string.IsNullOrEmpty(dataSource))
                throw new ArgumentNullException(nameof(dataSource));

            // Zero and negative timeouts are rejected; only this overload checks, so the overloads
            // that take a connection string accept any value.
            if (connectTimeout <= 0)
                throw new ArgumentException($"{nameof(connectTimeout)} could not be less than or equal to 0.");

            SqlConnectionStringBuilder builder;

            // With no catalog, InitialCatalog stays unset and the server falls back to the login's
            // default database.
            if (string.IsNullOrEmpty(initialCatalog))
            {
                builder = new SqlConnectionStringBuilder
                {
                    DataSource = dataSource,
                    ConnectTimeout = connectTimeout
                };
            }
            else
            {
                builder = new SqlConnectionStringBuilder
                {
                    DataSource = dataSource,
                    InitialCatalog = initialCatalog,
                    ConnectTimeout = connectTimeout
                };
            }

            // SQL authentication needs both credentials; userId "sa" with an empty password falls
            // back to integrated security and drops the user name.
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(password))
            {
                builder.IntegratedSecurity = true;
            }
            else
            {
                builder.IntegratedSecurity = false;
                builder.UserID = userId;
                builder.Password = password;
            }

            // Both flags default to true, so every shorter overload that delegates here gets MARS
            // and pooling turned on.
            builder.MultipleActiveResultSets = multipleActiveResultSets;
            builder.Pooling = pooling;

            return builder;
        }

        public SqlConnectionStringBuilder CreateConnectionStringBuilder(string dataSource, string initialCatalog, int connectTimeout)
        {
            // Empty credentials force integrated security in the main overload.
            return CreateConnectionStringBuilder(dataSource, initialCatalog, "", "", connectTimeout);
        }

        public SqlConnectionStringBuilder CreateConnectionStringBuilder(string dataSource,
            string initialCatalog, string userId, string password)
        {
            // Applies DefaultConnectTimeout (72 seconds), and the credentials choose the
            // authentication mode as in the main overload.
            return CreateConnectionStringBuilder(dataSource, initialCatalog, userId, password, DefaultConnectTimeout);
        }

        /// <summary>
        /// Maps a connection kind to a fixed data source with no catalog and integrated security;
        /// None or any undefined value throws ArgumentException.
        /// </summary>
        public SqlConnectionStringBuilder CreateConnectionStringBuilder(DatabaseConnectionType connectionType)
        {
            SqlConnectionStringBuilder builder;

            switch (connectionType)
            {
                case DatabaseConnectionType.LocalDb:
                    builder = CreateConnectionStringBuilder(@"(localdb)\v11.0", "", DefaultConnectTimeout);
                    break;
                case DatabaseConnectionType.LocalEngine:
                    builder = CreateConnectionStringBuilder(@".\sqlexpress", "", DefaultConnectTimeout);
                    break;
                case DatabaseConnectionType.RemoteEngine:
                    builder = CreateConnectionStringBuilder(@"{serverAddress},{portAddress}\{yourInstanceName}", "", DefaultConnectTimeout);
                    break;
                default:
                    throw new ArgumentException($"{nameof(connectionType)} is not defined.");
            }

            return builder;
        }

        /// <summary>
        /// Keeps every setting of the parsed string and replaces only the catalog; both arguments
        /// must be non-empty.
        /// </summary>
        public SqlConnectionStringBuilder CreateConnectionStringBuilder(string initialCatalog, string connectionString)
        {
            if (string.IsNullOrEmpty(initialCatalog))
                throw new ArgumentNullException(nameof(initialCatalog));

            if (string.IsNullOrEmpty(connectionString))
                throw new ArgumentNullException(nameof(connectionString));

            return new SqlConnectionStringBuilder(connectionString) { InitialCatalog = initialCatalog };
        }

        /// <summary>
        /// Keeps every other setting and replaces only the timeout, without checking its value.
        /// </summary>
        public SqlConnectionStringBuilder CreateConnectionStringBuilder(string connectionString, int connectTimeout)
        {
            return new SqlConnectionStringBuilder(connectionString) { ConnectTimeout = connectTimeout };
        }

        /// <summary>
        /// Removes each name in excludedProperties from the parsed builder; with no names, the
        /// parsed string comes back unchanged.
        /// </summary>
        public SqlConnectionStringBuilder CreateConnectionStringBuilderWithExcludedProperties(
            string connectionString, params string[] excludedProperties)
        {
            if (string.IsNullOrEmpty(connectionString))
                throw new ArgumentNullException(nameof(connectionString));

            var builder = new SqlConnectionStringBuilder(connectionString);

            foreach (string exclude in excludedProperties)
            {
                builder.Remove(exclude);
            }

            return builder;
        }

        public SqlConnectionStringBuilder CreateConnectionStringBuilderOnMaster(string dataSource,
            string userId,
            string password,
            int connectTimeout)
        {
            // Goes through the main overload with catalog "master", so the same checks and
            // authentication choice apply.
            return CreateConnectionStringBuilder(dataSource, "master", userId,
                password, connectTimeout);
        }

        public SqlConnectionStringBuilder CreateConnectionStringBuilderOnMaster(string dataSource, int connectTimeout)
        {
            // Empty credentials mean integrated security.
            return CreateConnectionStringBuilderOnMaster(dataSource, "", "", connectTimeout);
        }

        /// <summary>
        /// Turns any connection string into a server-level one by setting the catalog to master and
        /// replacing the timeout.
        /// </summary>
        public SqlConnectionStringBuilder GetConnectionStringBuilderOnMaster(string connectionString, int connectTimeout)
        {
            var builder = new SqlConnectionStringBuilder(connectionString)
            {
                InitialCatalog = "master",
                ConnectTimeout = connectTimeout
            };

            // A file to attach would tie the connection to that database file, so it is dropped
            // when the target is master.
            if (builder.ContainsKey("AttachDBFilename"))
                builder.Remove("AttachDBFilename");

            // MARS is removed, not set to false, so the builder default applies.
            RemoveMultipleActiveResultSets(builder);

            return builder;
        }

        /// <summary>
        /// Returns None for null or empty input; any data source that is not local is RemoteEngine,
        /// and a local one is LocalDb only when it starts with "(localdb)".
        /// </summary>
        public DatabaseConnectionType GetConnectionType(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
                return DatabaseConnectionType.None;

            var builder = new SqlConnectionStringBuilder(connectionString);

            if (!IsLocalHostedEngine(builder))
                return DatabaseConnectionType.RemoteEngine;

            return builder.DataSource.StartsWith(@"(localdb)", StringComparison.InvariantCultureIgnoreCase)
                ? DatabaseConnectionType.LocalDb
                : DatabaseConnectionType.LocalEngine;
        }

        /// <summary>
        /// Reads shared static state, so ApplicationLifeTimeService.ActiveProject and its
        /// connection string must be set first or InvalidOperationException is thrown; the result
        /// is the project's Connection property, not a builder parsed here.
        /// </summary>
        public SqlConnectionStringBuilder GetActiveProjectConnection()
        {
            if (ApplicationLifeTimeService.ActiveProject == null ||
                string.IsNullOrEmpty(ApplicationLifeTimeService.ActiveProject.ConnectionString))
            {
                throw new InvalidOperationException("ActiveProject is not provided. " +
                    "active project or its connection string must be set before using it.");
            }

            return ApplicationLifeTimeService.ActiveProject.Connection;
        }

        public bool IsLocalHostedEngine(SqlConnectionStringBuilder connection)
        {
            return _acceptableSqlEngine.Any(x => connection.DataSource.StartsWith(x, StringComparison.InvariantCultureIgnoreCase));
        }

        private void RemoveMultipleActiveResultSets(SqlConnectionStringBuilder connection)
        {
            const string propName = "MultipleActiveResultSets";

            // The ContainsKey check lets a string without the key pass through unchanged.
            if (connection.ContainsKey(propName))
                connection.Remove(propName);
        }
    }
}
