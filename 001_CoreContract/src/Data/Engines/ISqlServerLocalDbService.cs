/*
 * Extends the SqlLocalDb library's ISqlLocalDbApi with helpers that read an instance name from a
 * connection string and list instances and versions as read-only lists.
 */
using MartinCostello.SqlLocalDb;
using System.Collections.Generic;

namespace Core.Contract.Data.Engines
{
    public interface ISqlServerLocalDbService : ISqlLocalDbApi
    {
        string GetInstanceNameFromConnectionString(string connectionString);

        IReadOnlyList<ISqlLocalDbInstanceInfo> GetInstances();

        IReadOnlyList<ISqlLocalDbVersionInfo> GetVersions();
    }
}
