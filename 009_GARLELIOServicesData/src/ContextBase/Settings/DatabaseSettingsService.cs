/*
 * Checks whether the configured SQL engines can be used, based on the database section of the
 * current settings. CheckConnectionOverActiveConnection is a soft probe: it returns false and logs
 * the error instead of throwing. The three Ensure methods share one routine that throws a
 * descriptive exception at the first failing step. Settings are read through ISettingsService on
 * every access, so settings must already be loaded before any method here runs.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;
using Core.Common.Logger;
using Core.Contract;
using Core.Contract.Data;
using Core.Contract.Data.Engines;
using Core.Contract.Exceptions;
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.ContextBase.Settings
{
    public class DatabaseSettingsService : IDatabaseSettingsService
    {
        private readonly ISettingsService _settingsService;
        private readonly IDatabaseService _databaseService;
        private readonly IDbEngineConnectivityService _dbEngineConnectivityService;
        private readonly ISqlServerService _sqlServerService;
        private readonly ISqlServerLocalDbService _sqlServerLocalDbService;

        public DatabaseSettingsService(ISettingsService settingsService, IDatabaseService databaseService, IDbEngineConnectivityService dbEngineConnectivityService,
            ISqlServerService sqlServerService, ISqlServerLocalDbService sqlServerLocalDbService)
        {
            _settingsService = settingsService;
            _databaseService = databaseService;
            _dbEngineConnectivityService = dbEngineConnectivityService;
            _sqlServerService = sqlServerService;
            _sqlServerLocalDbService = sqlServerLocalDbService;
        }

        /// <summary>
        /// Re-evaluated on each access, so a reloaded or edited CurrentSettings is seen without
        /// recreating this service.
        /// </summary>
        private DatabaseSettingsV2_1 DatabaseSettings => _settingsService.CurrentSettings.DatabaseSettingsV2_1;

        public bool CheckConnectionOverActiveConnection()
        {
            try
            {
                // Undefined means no engine has been chosen, so the method reports no connectivity
                // without trying to connect.
                if (DatabaseSettings.ActiveConnectionType == DatabaseConnectionType.Undefined)
                {
                    return false;
                }

                // Copies the default connection string and overrides its connect timeout with the
                // small-operation value so the probe fails quickly. The stored settings string is
                // not changed.
                var connectionStringBuilder = new SqlConnectionStringBuilder(DatabaseSettings.DefaultConnectionString)
                {
                    ConnectTimeout = DbConnectionService.SmallOperationConnectTimeout
                };

                return _databaseService.HasConnectionStringConnectivity(connectionStringBuilder.ConnectionString);
            }
            catch (Exception ex)
            {
                // Any exception, including a malformed connection string rejected by the builder,
                // is logged and ends as a false result.
                AppLogger.LogDbError("CheckConnectionOverActiveConnection", ex);
            }

            return false;
        }

        public void EnsureSqlRemoteEngineIsAvailable()
        {
            // A remote engine has no local installation to detect, so the always-true predicate
            // skips the install check and only the connection string and connectivity are tested.
            EnsureEngineIsAvailable(DatabaseSettings.ActiveRemoteSqlServerEngineConnection, "Remote", () => true);
        }

        public void EnsureSqlServerEngineIsAvailable()
        {
            EnsureEngineIsAvailable(DatabaseSettings.ActiveSqlServerEngineConnection, "Server", _sqlServerService.IsInstalledAny);
        }

        public void EnsureSqlLocalDbEngineIsAvailable()
        {
            EnsureEngineIsAvailable(DatabaseSettings.ActiveSqlServerLocalDbEngineConnection, "LocalDB", _sqlServerLocalDbService.IsLocalDBInstalled);
        }

        /// <summary>
        /// The checks run in order: engine installed, connection string present, instance
        /// reachable. The first one that fails throws, so a missing engine is reported before a
        /// missing connection string.
        /// </summary>
        private void EnsureEngineIsAvailable(string connectionString, string engineName, Func<bool> engineInstalled)
        {
            if (!engineInstalled())
            {
                throw new CoreGenericException(
                    $"SQL {engineName} Engine not installed. Please install and define in database settings.");
            }

            if (string.IsNullOrEmpty(connectionString))
            {
                throw new CoreGenericException(
                    $"Cannot find an active connection for SQL {engineName} Engine. Please define in database settings.");
            }

            try
            {
                _dbEngineConnectivityService.EnsureInstanceConnectivity(connectionString);
            }
            catch (DbException ex)
            {
                // Only DbException is wrapped, together with a parsed builder of the failing
                // connection string. Any other exception from the connectivity check propagates
                // unchanged.
                throw new EngineFailedDbException(
                    $"Cannot connect to {engineName} Engine. Please check active connection in database settings.",
                    new SqlConnectionStringBuilder(connectionString), ex);
            }
        }
    }
}
