/*
 * Queries about SQL Server engines: names parsed from connection strings, instance and service
 * lists read from the registry, installation and running-state checks, and sysadmin role handling.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using GARLELIO.Services.Data.Contract;

namespace Core.Contract.Data.Engines
{
    public interface ISqlServerService
    {
        string GetServiceNameFromConnectionString(string connectionString);

        string GetInstanceNameFromConnectionString(string connectionString);

        IReadOnlyList<string> GetInstancesFromRegistry();

        IReadOnlyList<string> GetServicesFromRegistry();

        bool IsInstalledAny();

        bool IsInstalled(string instanceName);

        bool IsServiceRunning(SqlConnectionStringBuilder connection);

        /// <summary>
        /// HasSysAdminRole is the check; ApplySysAdminRole below is the matching action and takes
        /// the same connection string.
        /// </summary>
        bool HasSysAdminRole(string connectionString);

        void ApplySysAdminRole(string connectionString);
    }
}
