/*
 * Confirms that a SQL Server engine is installed and that the login of the active connection holds
 * the sysadmin role. Check first asks ISqlServerService whether any engine exists. HasAdminRole
 * then takes the connection string from the saved settings, or builds a default SqlServer one when
 * none is saved, and asks the same service for the instance name and the role.
 */
using System;
using System.Data.SqlClient;
using Core.Contract.Data;
using Core.Contract.Data.Engines;
using Core.Contract.RequirementsChecker;
using GARLELIO.Services.Data.Contract;

namespace Core.Service.RequirementsChecker
{
    public class SqlServerCheckerService : CheckerService, ISqlServerCheckerService
    {
        public SqlServerCheckerService(ISqlServerService sqlServerService, IDbConnectionService dbConnectionService, ISettingsService settingsService)
        {
            SqlServerService = sqlServerService;
            DbConnectionService = dbConnectionService;
            SettingsService = settingsService;
        }

        public ISqlServerService SqlServerService { get; set; }
        public IDbConnectionService DbConnectionService { get; set; }
        public ISettingsService SettingsService { get; }

        public override bool Check()
        {
            try
            {
                // Two steps: one for finding the installation and one for the outcome.
                CheckerProgress = ReportStarted(2, "Start checking...");
                if (SqlServerService.IsInstalledAny())
                {
                    CheckerProgress = ReportProgress("Service is installed");
                    try
                    {
                        var (hasAdminRole, instanceName) = HasAdminRole();
                        if (hasAdminRole)
                        {
                            CheckerProgress = ReportCompleted("Service is installed and has admin role.");
                            return true;
                        }

                        CheckerProgress = ReportInternalFailureOccurred($"Service is installed But does not have admin role for instance '{instanceName}'.");
                        return false;
                    }
                    catch (Exception e) when (e is SqlException && e.Message.Contains("Login failed for user "))
                    {
                        // Only a SqlException whose message contains the login-failed text lands
                        // here. Any other error from HasAdminRole falls to the outer catch and is
                        // reported as an exception.
                        var message = "Could not make current login as sysadmin, please contact your DBA to do it.";
                        CheckerProgress = ReportInternalFailureOccurred(message: message);
                        return false;
                    }
                }

                // Reached only when IsInstalledAny returns false.
                CheckerProgress = ReportInternalFailureOccurred(message: "Engine is not installed");
                return false;
            }
            catch (Exception exception)
            {
                CheckerProgress = ReportException(exception, message: "Engine installation checking failed.");
                return false;
            }
        }

        protected (bool IsOk, string InstanceName) HasAdminRole()
        {
            var settings = SettingsService.Load();
            string activeConnection;
            // An empty or missing saved connection falls back to the default built for
            // DatabaseConnectionType.SqlServer.
            if (string.IsNullOrEmpty(settings.DatabaseSettingsV2_1.ActiveSqlServerEngineConnection))
            {
                activeConnection = DbConnectionService.CreateConnectionStringBuilder(DatabaseConnectionType.SqlServer).ConnectionString;
            }
            else
            {
                activeConnection = settings.DatabaseSettingsV2_1.ActiveSqlServerEngineConnection;
            }
            var instanceName = SqlServerService.GetServiceNameFromConnectionString(activeConnection);
            var hasAdminRole = SqlServerService.HasSysAdminRole(activeConnection);
            return (hasAdminRole,instanceName);
        }

        public bool IsServiceRunning(SqlConnectionStringBuilder connection)
        {
            // The null-conditional call yields a nullable bool. Comparing it with true turns both
            // a null service and a stopped service into false.
            return SqlServerService?.IsServiceRunning(connection) == true;
        }
    }
}
