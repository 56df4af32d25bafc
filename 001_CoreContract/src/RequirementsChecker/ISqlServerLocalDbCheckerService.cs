/*
 * Adds to the checker contract a settable LocalDB service and read-only lists of installed
 * instances and versions.
 */
using Core.Contract.Data.Engines;
using Core.Contract.RequirementsChecker.Operations;

using System.Collections.Generic;

namespace Core.Contract.RequirementsChecker
{
    public interface ISqlServerLocalDbCheckerService : ICheckerService, IOperationBase
    {
        ISqlServerLocalDbService SqlServerLocalDbService { get; set; }

        /// <summary>
        /// Both lists are IReadOnlyList, so callers cannot add or remove entries through them.
        /// </summary>
        IReadOnlyList<string> InstalledInstances { get; }

        IReadOnlyList<string> InstalledVersions { get; }
    }
}
