/*
 * Describes SQL Server LocalDB from the registry: the installed versions under "Local DB\Installed
 * Versions", the automatic instance MSSQLLocalDB (and v11.0 for the 2012 version) and the named
 * instances the user created under UserInstances. LocalDB is a Windows host.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Core.Contract.Data.Engines;
using Core.Contract.Data.IO;
using MartinCostello.SqlLocalDb;
using Microsoft.Win32;

namespace GARLELIO.Services.Data.Engines
{
    /// <summary>
    /// The class reads only the registry; nothing here starts, stops or queries a LocalDB instance,
    /// and each call reads the registry again. Every InstanceInfo built here sets only Exists, Name
    /// and LocalDbVersion, so IsRunning and IsShared stay false and SharedName stays null.
    /// </summary>
    public class SqlServerLocalDbService : ISqlServerLocalDbService
    {
        private const string InstalledVersionsKey = @"SOFTWARE\Microsoft\Microsoft SQL Server Local DB\Installed Versions";
        private const string UserInstancesKey = @"Software\Microsoft\Microsoft SQL Server\UserInstances";

        public SqlServerLocalDbService(IRegistryService registryService)
        {
            RegistryService = registryService;
        }

        protected IRegistryService RegistryService { get; }

        private class VersionInfo : ISqlLocalDbVersionInfo
        {
            public bool Exists { get; set; }
            public string Name { get; set; }
            public Version Version { get; set; }
        }

        private class InstanceInfo : ISqlLocalDbInstanceInfo
        {
            public bool Exists { get; set; }
            public bool IsRunning { get; set; }
            public bool IsShared { get; set; }
            public Version LocalDbVersion { get; set; }
            public string Name { get; set; }
            public string SharedName { get; set; }
        }

        /// <summary>
        /// Each subkey name of the installed-versions key in the local machine hive is one version.
        /// A missing key gives an empty list, because RegistryService returns an empty array for
        /// it.
        /// </summary>
        public IReadOnlyList<string> Versions => RegistryService.GetSubKeyNames(RegistryHive.LocalMachine, InstalledVersionsKey).ToList();

        public bool IsLocalDBInstalled() => Versions.Any();

        /// <summary>
        /// Matching ignores case, so "mssqllocaldb" finds the automatic instance whenever any
        /// version is installed.
        /// </summary>
        public bool InstanceExists(string instanceName) =>
            GetInstances().Any(x => string.Equals(x.Name, instanceName, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// "(localdb)\MSSQLLocalDB" gives MSSQLLocalDB.
        /// </summary>
        public string GetInstanceNameFromConnectionString(string connectionString)
        {
            var dataSource = new SqlConnectionStringBuilder(connectionString).DataSource;
            // Only the first backslash splits the name, and a data source without one, such as
            // "(localdb)", gives an empty string.
            var index = dataSource.IndexOf('\\');
            return index < 0 ? string.Empty : dataSource.Substring(index + 1);
        }

        /// <summary>
        /// A name that does not parse as a Version, for example one with letters, keeps a null
        /// Version but still counts as existing.
        /// </summary>
        public IReadOnlyList<ISqlLocalDbVersionInfo> GetVersions() =>
            Versions.Select(x => new VersionInfo { Exists = true, Name = x, Version = Version.TryParse(x, out var v) ? v : null }).ToList();

        public IReadOnlyList<ISqlLocalDbInstanceInfo> GetInstances()
        {
            var versions = GetVersions();
            if (versions.Count == 0)
                return new List<ISqlLocalDbInstanceInfo>();

            // Max compares versions numerically and skips nulls, so "13.0" and "15.0" give 15.0.
            // It is null when no name parsed.
            var latest = versions.Max(x => x.Version);
            var instances = new List<ISqlLocalDbInstanceInfo> { new InstanceInfo { Exists = true, Name = "MSSQLLocalDB", LocalDbVersion = latest } };
            // The ?. test skips unparsed versions, so v11.0 is added only when some parsed version
            // has major 11.
            if (versions.Any(x => x.Version?.Major == 11))
                instances.Add(new InstanceInfo { Exists = true, Name = "v11.0", LocalDbVersion = new Version(11, 0) });

            // The current user hive is opened with the same view as the rest of the lookups. If
            // UserInstances is missing, the subkey is null and the loop has no names to visit.
            using (var baseKey = RegistryService.OpenBaseKey(RegistryHive.CurrentUser, RegistryService.GetCurrentView()))
            using (var userInstances = RegistryService.OpenSubKey(baseKey, UserInstancesKey))
            {
                foreach (var id in RegistryService.GetSubKeyNames(userInstances))
                {
                    using (var instance = RegistryService.OpenSubKey(userInstances, id))
                    {
                        // Subkeys without an InstanceName are skipped. A name already listed is
                        // not added again, whatever its case. The registry gives no version here,
                        // so user instances are given the latest one.
                        var name = RegistryService.GetValue(instance, "InstanceName", null)?.ToString();
                        if (!string.IsNullOrEmpty(name) && instances.All(x => !string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase)))
                            instances.Add(new InstanceInfo { Exists = true, Name = name, LocalDbVersion = latest });
                    }
                }
            }

            return instances;
        }
    }
}
