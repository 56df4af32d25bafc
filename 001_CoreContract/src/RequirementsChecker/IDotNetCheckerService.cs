/*
 * Adds to the checker contract a list of .NET product names as strings.
 */
using Core.Contract.RequirementsChecker.Operations;

using System.Collections.Generic;

namespace Core.Contract.RequirementsChecker
{
    public interface IDotNetCheckerService : ICheckerService, IOperationBase
    {
        IEnumerable<string> DotNetProducts { get; }
    }
}
