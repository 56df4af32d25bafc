using Core.Contract.RequirementsChecker.Operations;

namespace Core.Contract.RequirementsChecker
{
    /// <summary>
    /// Checks that the shared projects directory exists and that everyone has full control on it.
    /// </summary>
    public interface ISharedProjectsAvailabilityChecker : ICheckerService, IOperationBase
    {
    }
}
