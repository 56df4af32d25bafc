/*
 * Checks whether a SQL Server instance or database can be reached, and reports the engine's
 * release year. Connection strings are classified through IDbConnectionService, and local engines
 * are checked with the LocalDb and service-status helpers. Probe connections are short-lived, come
 * from IDbConnectionFactory and use the 9-second SmallOperationConnectTimeout. The Ensure methods
 * fail by letting the exception from opening the connection propagate. IsEngineInstanceAvailable
 * instead returns false, and may show a message box or write to the database error log.
 */
using Core.Common.Logger;
using Core.Contract.Data;
using Core.Contract.Data.Engines;
using Core.Contract.Interfaces.Mvvm;
using MartinCostello.SqlLocalDb;
using System;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using System.Windows;
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.ContextBase
{
    public class DbEngineConnectivityService : IDbEngineConnectivityService
    {
        public DbEngineConnectivityService(
            IDbConnectionFactory dbConnectionFactory,
            ISqlServerService sqlServerService,
            ISqlServerLocalDbService sqlServerLocalDbService,
            IDbConnectionService dbConnectionService,
            IDisplayMessageService displayMessageService,
            IDbCommandFactory dbCommandFactory)
        {
            DbConnectionFactory = dbConnectionFactory;
            SqlServerService = sqlServerService;
            SqlServerLocalDbService = sqlServerLocalDbService;
            DbConnectionService = dbConnectionService;
            DisplayMessageService = displayMessageService;
            DbCommandFactory = dbCommandFactory;
        }

        protected IDbConnectionFactory DbConnectionFactory { get; }
        protected ISqlServerLocalDbService SqlServerLocalDbService { get; }
        protected ISqlServerService SqlServerService { get; }
        protected IDbConnectionService DbConnectionService { get; }
        protected IDisplayMessageService DisplayMessageService { get; }
        protected IDbCommandFactory DbCommandFactory { get; }

        /// <summary>
        /// Throws ArgumentNullException for null or empty input; the Ensure methods also pass whole
        /// connection strings through it.
        /// </summary>
        protected void EnsureInstanceNameIsProvided(string instanceName)
        {
            if (string.IsNullOrEmpty(instanceName))
                throw new ArgumentNullException(nameof(instanceName));
        }

        /// <summary>
        /// Connects to master, not the named catalog, so it succeeds whenever the server is
        /// reachable, even if the target database does not exist yet.
        /// </summary>
        public void EnsureInstanceConnectivity(string connectionString)
        {
            EnsureInstanceNameIsProvided(connectionString);

            SqlConnectionStringBuilder connectionStringWithMaster = DbConnectionService.GetConnectionStringBuilderOnMaster(connectionString,
                ContextBase.DbConnectionService.SmallOperationConnectTimeout);
            using (DbConnection conn = DbConnectionFactory.CreateConnection(connectionStringWithMaster.ConnectionString))
            {
                conn.Open();
                conn.Close();
            }
        }

        /// <summary>
        /// Keeps the original catalog, so it also fails when that database is missing or cannot be
        /// opened.
        /// </summary>
        public void EnsureDatabaseConnectivity(string connectionString)
        {
            EnsureInstanceNameIsProvided(connectionString);

            SqlConnectionStringBuilder builder = DbConnectionService.CreateConnectionStringBuilder(connectionString, ContextBase.DbConnectionService.SmallOperationConnectTimeout);
            using (DbConnection conn = DbConnectionFactory.CreateConnection(builder.ConnectionString))
            {
                conn.Open();
                conn.Close();
            }
        }

        public bool IsLocalDbInstanceAvailable(string instanceName)
        {
            EnsureInstanceNameIsProvided(instanceName);

            // InstanceExists is only asked when LocalDB is installed.
            return SqlServerLocalDbService.IsLocalDBInstalled() && SqlServerLocalDbService.InstanceExists(instanceName);
        }

        /// <summary>
        /// The caller attributes record the calling member, file and line for the log entry.
        /// </summary>
        public bool IsEngineInstanceAvailable(string connectionString, bool errorPrompt = true,
            [CallerMemberName] string callerName = "", [CallerFilePath] string callerFilePath = "",
            [CallerLineNumber] int callerLine = 0)
        {
            // When errorPrompt is true, a modal error box is shown and nothing is logged; when
            // false, the error is logged with the caller details and nothing is shown.
            void LogError(string errorMessage, Exception ex)
            {
                if(errorPrompt)
                    DisplayMessageService.ShowMessage(errorMessage, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                else
                    AppLogger.LogDbError(errorMessage, ex, callerName, callerFilePath, callerLine);
            }

            DatabaseConnectionType connectionType = DbConnectionService.GetConnectionType(connectionString);

            switch (connectionType)
            {
                case DatabaseConnectionType.LocalDb:
                    string instanceName = SqlServerLocalDbService.GetInstanceNameFromConnectionString(connectionString);
                    if (IsLocalDbInstanceAvailable(instanceName)) return true;
                    LogError($"Instance '{instanceName}' is not installed or running.", null);
                    return false;
                case DatabaseConnectionType.LocalEngine:
                    // A local engine counts as available only if its service is running, and
                    // nothing is reported when it is not.
                    return SqlServerService.IsServiceRunning(new SqlConnectionStringBuilder(connectionString));
                case DatabaseConnectionType.RemoteEngine:
                    // Remote servers are not probed here and always count as available.
                    return true;
                // Reached for None, which GetConnectionType returns for a null or empty string.
                default:
                    LogError($"Could not resolve instance name from connection string: '{connectionString}'", null);
                    return false;
            }
        }

        public int GetEngineVersion(SqlConnectionStringBuilder connectionString)
        {
            if (connectionString == null)
                throw new ArgumentNullException(nameof(connectionString));

            // Goes through master, so the query works even if the target database does not exist.
            SqlConnectionStringBuilder builder = DbConnectionService.GetConnectionStringBuilderOnMaster(connectionString.ConnectionString, ContextBase.DbConnectionService.SmallOperationConnectTimeout);
            using (DbConnection conn = DbConnectionFactory.CreateConnection(builder.ConnectionString))
            {
                conn.Open();

                using (var command = DbCommandFactory.CreateCommand(conn, "SELECT @@VERSION"))
                using (IDataReader reader = command.ExecuteReader())
                {
                    // SELECT @@VERSION returns one row whose first column holds the full version
                    // text.
                    reader.Read();

                    string version = reader.GetString(0);

                    // The years are checked from 2012 upward and the first one found in the text
                    // wins; text naming none of them yields 0.
                    if (version.Contains("2012"))
                        return 2012;
                    if (version.Contains("2014"))
                        return 2014;
                    if (version.Contains("2016"))
                        return 2016;
                    if (version.Contains("2017"))
                        return 2017;
                    if (version.Contains("2019"))
                        return 2019;

                    return 0;
                }
            }
        }
    }
}
