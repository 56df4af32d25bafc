/*
 * Describes the full SQL Server engines of this machine from the registry (installed instances)
 * and the Windows services (running ones), and checks or grants the sysadmin role on a server.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Linq;
using System.ServiceProcess;
using Core.Contract.Data;
using Core.Contract.Data.Engines;
using Core.Contract.Data.IO;
using Dapper;
using Microsoft.Win32;

namespace GARLELIO.Services.Data.Engines
{
    /// <summary>
    /// Installed instances come from registry value names, and running state comes from this
    /// machine's Windows services. Role checks and grants run as Dapper queries against the master
    /// database of the given server.
    /// </summary>
    public class SqlServerService : ISqlServerService
    {
        private const string InstanceNamesKey = @"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL";
        private const string DefaultInstanceName = "MSSQLSERVER";

        public SqlServerService(IRegistryService registryService, IServiceControllerService serviceControllerService,
            IDbConnectionFactory dbConnectionFactory, IDbConnectionService dbConnectionService)
        {
            RegistryService = registryService;
            ServiceControllerService = serviceControllerService;
            DbConnectionFactory = dbConnectionFactory;
            DbConnectionService = dbConnectionService;
        }

        protected IRegistryService RegistryService { get; }
        protected IServiceControllerService ServiceControllerService { get; }
        protected IDbConnectionFactory DbConnectionFactory { get; }
        protected IDbConnectionService DbConnectionService { get; }

        /// <summary>
        /// Matching ignores case, so "mssqlserver" gives "MSSQLSERVER", while "SQLEXPRESS" gives
        /// "MSSQL$SQLEXPRESS".
        /// </summary>
        private static string ServiceName(string instanceName) =>
            string.Equals(instanceName, DefaultInstanceName, StringComparison.OrdinalIgnoreCase) ? DefaultInstanceName : "MSSQL$" + instanceName;

        /// <summary>
        /// "server\SQLEXPRESS" gives SQLEXPRESS; a data source without an instance part names the
        /// default instance, MSSQLSERVER.
        /// </summary>
        public string GetInstanceNameFromConnectionString(string connectionString)
        {
            var dataSource = new SqlConnectionStringBuilder(connectionString).DataSource;
            var index = dataSource.IndexOf('\\');
            return index < 0 ? DefaultInstanceName : dataSource.Substring(index + 1);
        }

        public string GetServiceNameFromConnectionString(string connectionString) => ServiceName(GetInstanceNameFromConnectionString(connectionString));

        /// <summary>
        /// Each value name under the key is one instance name, for example MSSQLSERVER or
        /// SQLEXPRESS. A missing key gives an empty list.
        /// </summary>
        public IReadOnlyList<string> GetInstancesFromRegistry() => RegistryService.GetValueNames(RegistryHive.LocalMachine, InstanceNamesKey).ToList();

        public IReadOnlyList<string> GetServicesFromRegistry() => GetInstancesFromRegistry().Select(ServiceName).ToList();

        public bool IsInstalledAny() => GetInstancesFromRegistry().Any();

        public bool IsInstalled(string instanceName) => GetInstancesFromRegistry().Any(x => string.Equals(x, instanceName, StringComparison.OrdinalIgnoreCase));

        public bool IsServiceRunning(SqlConnectionStringBuilder connection)
        {
            // Only the instance part of the data source is used. The host part is ignored, and the
            // name is matched against this machine's services only.
            var serviceName = GetServiceNameFromConnectionString(connection.ConnectionString);
            return ServiceControllerService.GetServices().Any(x =>
                string.Equals(x.ServiceName, serviceName, StringComparison.OrdinalIgnoreCase) && x.Status == ServiceControllerStatus.Running);
        }

        public bool HasSysAdminRole(string connectionString)
        {
            // The query runs on the master database of the same server, with the caller's connect
            // timeout.
            using (var connection = DbConnectionFactory.CreateConnection(MasterOf(connectionString)))
            {
                // IS_SRVROLEMEMBER gives 1 for a member and 0 for a non-member, and NULL can come
                // back. Reading it as int? lets NULL count as false.
                return connection.ExecuteScalar<int?>("SELECT IS_SRVROLEMEMBER('sysadmin')") == 1;
            }
        }

        /// <summary>
        /// The login is the connection string's user, or the Windows login under integrated
        /// security.
        /// </summary>
        public void ApplySysAdminRole(string connectionString)
        {
            // The connection string is parsed only to read IntegratedSecurity and UserID.
            var builder = new SqlConnectionStringBuilder(connectionString);
            using (var connection = DbConnectionFactory.CreateConnection(MasterOf(connectionString)))
            {
                // ALTER SERVER ROLE takes no variable as a member name. The login is therefore
                // passed as a parameter and placed into dynamic SQL through QUOTENAME. A null
                // @login falls back to SUSER_SNAME(), the connected login. The statement fails
                // when that connection's login may not change the role.
                connection.Execute("DECLARE @sql nvarchar(max) = N'ALTER SERVER ROLE [sysadmin] ADD MEMBER ' + QUOTENAME(COALESCE(@login, SUSER_SNAME())); EXEC (@sql)",
                    new { login = builder.IntegratedSecurity ? null : builder.UserID });
            }
        }

        /// <summary>
        /// The original ConnectTimeout is carried over, so master calls wait as long as the
        /// caller's connection would.
        /// </summary>
        private string MasterOf(string connectionString) =>
            DbConnectionService.GetConnectionStringBuilderOnMaster(connectionString, new SqlConnectionStringBuilder(connectionString).ConnectTimeout).ConnectionString;
    }
}
