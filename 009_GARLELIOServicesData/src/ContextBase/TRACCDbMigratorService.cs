/*
 * Brings a database up to the current schema. InitializeDatabase stores the connection string that
 * the private steps share, then picks a path. A missing database is created at the base version
 * and then migrated to latest. An existing one is first reset to the base version when its
 * migration history is missing or contains automatic migrations, then migrated to latest. Each
 * step opens a context, registers an Entity Framework initializer through DatabaseService, forces
 * it to run, and logs with the password masked.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Core.Common.Logger;
using Core.Contract.Data;
using Core.Contract.Data.Engines;
using Core.Contract.Exceptions;
using GARLELIO.Services.Data.Migrations.Initializers;

namespace GARLELIO.Services.Data.ContextBase
{
    public class TRACCDbMigratorService : ITRACCDbMigratorService
    {
        private readonly IDbQueryExecutorService _dbQueryExecutorService;

        public const string TestDb = "TRACCTestDb21";

        public const string Version = "2.2";

        public TRACCDbMigratorService(IDbQueryExecutorService dbQueryExecutorService, IDatabaseService databaseService,
            ITRACCDbContextFactory dbContextFactory, IDbConnectionService dbConnectionService,
            ISqlServerService sqlServerService, ISqlServerLocalDbService sqlServerLocalDbService, IDbEngineConnectivityService dbEngineConnectivityService,
            ITRACCDbConnectionFactory dbConnectionFactory)
        {
            _dbQueryExecutorService = dbQueryExecutorService;
            DatabaseService = databaseService;
            DbContextFactory = dbContextFactory;
            DbConnectionService = dbConnectionService;
            SqlServerService = sqlServerService;
            SqlServerLocalDbService = sqlServerLocalDbService;
            DbEngineConnectivityService = dbEngineConnectivityService;
            DbConnectionFactory = dbConnectionFactory;
        }

        protected string ConnectionString { get; private set; }
        protected IDatabaseService DatabaseService { get; }
        protected ITRACCDbContextFactory DbContextFactory { get; }
        protected IDbConnectionService DbConnectionService { get; }
        protected ISqlServerService SqlServerService { get; }
        protected ISqlServerLocalDbService SqlServerLocalDbService { get; }
        protected IDbEngineConnectivityService DbEngineConnectivityService { get; }
        protected ITRACCDbConnectionFactory DbConnectionFactory { get; }

        /// <summary>
        /// Returns an empty builder until InitializeDatabase has stored a connection string,
        /// instead of parsing null.
        /// </summary>
        public SqlConnectionStringBuilder Connection =>
            string.IsNullOrEmpty(ConnectionString)
                ? new SqlConnectionStringBuilder()
                : new SqlConnectionStringBuilder(ConnectionString);

        /// <summary>
        /// Only a non-empty password is replaced. For example, "Password=secret" logs as
        /// "Password=*****", while an integrated-security string is logged unchanged apart from the
        /// builder's normalized formatting.
        /// </summary>
        private static string HidePassword(string connectionString)
        {
            var builder = new SqlConnectionStringBuilder(connectionString);
            if (!string.IsNullOrEmpty(builder.Password))
            {
                builder.Password = "*****";
            }

            return builder.ConnectionString;
        }

        private void InitDatabaseToBaseVersion()
        {
            using (var context = DbContextFactory.CreateContext(ConnectionString))
            {
                AppLogger.LogDbInfo($"Executing 'InitDatabaseToBaseVersion' '{HidePassword(ConnectionString)}'");

                // The initializer is registered before InitializeDatabase(true) so that the forced
                // initialization on this context runs it.
                DatabaseService.SetInitializer(new InitDatabaseToBaseVersion(_dbQueryExecutorService, DatabaseService, DbContextFactory, SqlServerService, SqlServerLocalDbService, DbConnectionService, DbEngineConnectivityService, DbConnectionFactory));
                // Passing true makes Entity Framework run the initializer even if it already ran
                // for this context type in the current app domain.
                context.InitializeDatabase(true);
            }

            AppLogger.LogDbInfo($"InitDatabaseToBaseVersion executed. '{HidePassword(ConnectionString)}'");
        }

        private void MigrateDatabaseToBaseVersion()
        {
            using (var context = DbContextFactory.CreateContext(ConnectionString))
            {
                AppLogger.LogDbInfo($"Executing 'MigrateDatabaseToBaseVersion' '{HidePassword(ConnectionString)}'");

                DatabaseService.SetInitializer(
                    new MigrateDatabaseToBaseVersion(_dbQueryExecutorService, DatabaseService, DbContextFactory));
                context.InitializeDatabase(true);
            }

            AppLogger.LogDbInfo($"MigrateDatabaseToBaseVersion executed. '{HidePassword(ConnectionString)}'");
        }

        private void MigrateDatabaseToLatestVersion()
        {
            // Remove AttachDBFilename when Migrate Database to latest version.
            var connectionString =
              DbConnectionService.CreateConnectionStringBuilderWithExcludedProperties(ConnectionString,
                  excludedProperties: "AttachDBFilename").ConnectionString;
            // Both the context and the log messages use the stripped string, not ConnectionString.
            using (var context = DbContextFactory.CreateContext(connectionString))
            {
                AppLogger.LogDbInfo($"Executing 'MigrateDatabaseToLatestVersion' '{HidePassword(connectionString)}'");

                DatabaseService.SetInitializer(
                    new MigrateDatabaseToLatestVersion(_dbQueryExecutorService, DatabaseService, DbContextFactory));
                context.InitializeDatabase(true);

                // The initializer is cleared afterwards so contexts created later do not re-run
                // migrations on first use. Every path through InitializeDatabase that completes
                // ends with this step.
                DatabaseService.SetInitializer<TRACCDbContext>(null);
            }

            AppLogger.LogDbInfo($"MigrateDatabaseToLatestVersion executed. '{HidePassword(connectionString)}'");
        }

        public void InitializeDatabase(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentNullException(nameof(connectionString));
            }

            // Stored for the private steps and the Connection property, which all read
            // ConnectionString.
            ConnectionString = connectionString;

            // For a new database, the base version is built before migrating to latest; no
            // migration history is read in this case.
            if (!DatabaseService.DatabaseExists(ConnectionString))
            {
                InitDatabaseToBaseVersion();
                MigrateDatabaseToLatestVersion();
            }
            else
            {
                try
                {
                    IList<string> appliedMigrations = DatabaseService.GetAllDatabaseMigrations(ConnectionString);

                    // A null history is treated the same as one containing automatic migrations.
                    // Either way, the database is brought to the base version before the latest
                    // migration.
                    if (appliedMigrations == null || appliedMigrations.Any(x => x.Contains("AutomaticMigration")))
                    {
                        MigrateDatabaseToBaseVersion();
                    }

                    MigrateDatabaseToLatestVersion();
                }
                catch (InvalidOperationException ex) when (ex.Message.Contains(
                    "The model backing the 'TRACCDbContext' context has changed since the database was created."))
                {
                    MigrateDatabaseToLatestVersion();
                }
            }
        }
    }
}
