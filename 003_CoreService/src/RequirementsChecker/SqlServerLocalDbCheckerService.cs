/*
 * Confirms that SQL Server LocalDB is installed and that the login of the active LocalDB
 * connection holds the sysadmin role. Check lists instances and versions through
 * ISqlServerLocalDbService, reports each one as a progress step and stores their names for
 * callers. It then runs HasAdminRole, which takes the saved LocalDB connection or a default one.
 * HasAdminRole resolves the instance name through the LocalDB service and asks ISqlServerService
 * for the role. The result is kept in isOk and returned once at the end.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Core.Contract.Data;
using Core.Contract.Data.Engines;
using Core.Contract.RequirementsChecker;
using MartinCostello.SqlLocalDb;
using GARLELIO.Services.Data.Contract;

namespace Core.Service.RequirementsChecker
{
    public class SqlServerLocalDbCheckerService : CheckerService, ISqlServerLocalDbCheckerService
    {
        public SqlServerLocalDbCheckerService(ISqlServerLocalDbService sqlServerLocalDbService, ISqlServerService sqlServerService, IDbConnectionService dbConnectionService, ISettingsService settingsService)
        {
            SqlServerLocalDbService = sqlServerLocalDbService;
            SqlServerService = sqlServerService;
            DbConnectionService = dbConnectionService;
            SettingsService = settingsService;
        }

        /// <summary>
        /// Both lists are set once LocalDB is found installed, before the role check, so they are
        /// filled even when that check fails. Otherwise they keep their previous value, which is
        /// null on a fresh instance.
        /// </summary>
        public IReadOnlyList<string> InstalledInstances { get; protected set; }
        public IReadOnlyList<string> InstalledVersions { get; protected set; }
        public ISettingsService SettingsService { get; }
        public ISqlServerLocalDbService SqlServerLocalDbService { get; set; }
        public IDbConnectionService DbConnectionService { get; set; }
        public ISqlServerService SqlServerService { get; set; }

        public override bool Check()
        {
            var isOk = false;
            try
            {
                if (SqlServerLocalDbService.IsLocalDBInstalled())
                {
                    var instances = SqlServerLocalDbService.GetInstances().ToList();
                    var versions = SqlServerLocalDbService.GetVersions().ToList();

                    // One step per instance and per version plus one for the outcome, so two
                    // instances and one version give four steps.
                    CheckerProgress = ReportStarted(instances.Count + versions.Count + 1, "Start checking...");
                    instances.ForEach(x =>
                    {
                        CheckerProgress = ReportProgress($"Founded Instance: " +
                            $"Name: '{x.Name}', " +
                            $"Exists: '{x.Exists}', " +
                            $"IsRunning: '{x.IsRunning}', " +
                            $"IsShared: '{x.IsShared}', " +
                            $"SharedName: '{x.SharedName}', " +
                            $"LocalDbVersion: '{x.LocalDbVersion}'");
                    });

                    versions.ForEach(x =>
                    {
                        CheckerProgress = ReportProgress($"Founded Version: " +
                            $"Name: '{x.Name}', " +
                            $"Exists: '{x.Exists}', " +
                            $"Version: '{x.Version}'");
                    });

                    InstalledVersions = SqlServerLocalDbService.Versions;
                    // Names come from a fresh GetInstances call rather than from the list reported
                    // above. Versions come from the service's Versions property.
                    InstalledInstances = new List<string>(SqlServerLocalDbService.GetInstances().Select(a => a.Name));

                    try
                    {
                        var (hasAdminRole, instanceName) = HasAdminRole();
                        if (hasAdminRole)
                        {
                            CheckerProgress = ReportCompleted("Service is installed and has admin role.");
                            isOk = true;
                        }
                        else
                        {
                            CheckerProgress = ReportInternalFailureOccurred($"Service is installed But does not have admin role for instance '{instanceName}'.");
                            isOk = false;
                        }
                    }
                    catch (Exception e) when (e is SqlException && e.Message.Contains("Login failed for user "))
                    {
                        // Only a SqlException mentioning the failed login is caught here. Other
                        // failures fall to the outer catch and are reported as exceptions.
                        var message = "Could not make current login as sysadmin, please contact your DBA to do it.";
                        CheckerProgress = ReportInternalFailureOccurred(message: message);
                        isOk = false;
                    }
                }
                else
                {
                    // No progress start is reported on this path; the failure is the only report.
                    CheckerProgress = ReportInternalFailureOccurred("Engine is not installed.");
                    isOk = false;
                }
            }
            catch (Exception exception)
            {
                CheckerProgress = ReportException(exception, message: "Engine installation checking failed.");
                isOk = false;
            }

            return isOk;
        }

        protected (bool IsOk, string InstanceName) HasAdminRole()
        {
            var settings = SettingsService.Load();
            string activeConnection;
            // An empty saved LocalDB connection falls back to the default built for
            // DatabaseConnectionType.SqlServerLocalDB, which is separate from the SQL Server
            // setting.
            if (string.IsNullOrEmpty(settings.DatabaseSettingsV2_1.ActiveSqlServerLocalDbEngineConnection))
            {
                activeConnection = DbConnectionService.CreateConnectionStringBuilder(DatabaseConnectionType.SqlServerLocalDB).ConnectionString;
            }
            else
            {
                activeConnection = settings.DatabaseSettingsV2_1.ActiveSqlServerLocalDbEngineConnection;
            }
            var instanceName = SqlServerLocalDbService.GetInstanceNameFromConnectionString(activeConnection);
            // The sysadmin query goes through ISqlServerService, the same path the SQL Server
            // checker uses; only the connection string differs.
            var hasAdminRole = SqlServerService.HasSysAdminRole(activeConnection);
            return (hasAdminRole, instanceName);
        }
    }
}
