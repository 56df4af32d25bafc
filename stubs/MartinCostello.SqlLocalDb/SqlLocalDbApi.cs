// Stand-in for MartinCostello.SqlLocalDb: only the interface members the code calls; LocalDB is a Windows host.
using System;
using System.Collections.Generic;

namespace MartinCostello.SqlLocalDb
{
    /// <summary>
    /// Access to the SQL Server LocalDB host.
    /// </summary>
    public interface ISqlLocalDbApi
    {
        /// <summary>
        /// Names of the installed LocalDB versions.
        /// </summary>
        IReadOnlyList<string> Versions { get; }

        bool InstanceExists(string instanceName);

        bool IsLocalDBInstalled();
    }

    /// <summary>
    /// Facts about one LocalDB instance.
    /// </summary>
    public interface ISqlLocalDbInstanceInfo
    {
        bool Exists { get; }

        bool IsRunning { get; }

        bool IsShared { get; }

        Version LocalDbVersion { get; }

        string Name { get; }

        string SharedName { get; }
    }

    /// <summary>
    /// Facts about one installed LocalDB version.
    /// </summary>
    public interface ISqlLocalDbVersionInfo
    {
        bool Exists { get; }

        string Name { get; }

        Version Version { get; }
    }
}
