/*
 * Adds to the checker contract the database location as a string.
 */
using Core.Contract.RequirementsChecker.Operations;

namespace Core.Contract.RequirementsChecker
{
    public interface IGeoCoderCheckerService : ICheckerService, IOperationBase
    {
        string DatabaseLocation { get; }
    }
}
