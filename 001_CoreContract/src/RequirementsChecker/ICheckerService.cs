/*
 * Adds to the operation base contract a progress value, a status, a description and a bool Check
 * call.
 */
using Core.Contract.RequirementsChecker.Operations;

namespace Core.Contract.RequirementsChecker
{
    public interface ICheckerService : IOperationBase
    {
        OperationProgress CheckerProgress { get; }

        CheckerStatus CheckerStatus { get; }

        string Description { get; }

        /// <summary>
        /// Returns a bool, and the outcome is also exposed through CheckerStatus.
        /// </summary>
        bool Check();
    }
}
