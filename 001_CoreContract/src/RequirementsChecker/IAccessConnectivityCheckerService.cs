/*
 * Adds a list of office products to the checker contract.
 */
using Core.Contract.RequirementsChecker.Operations;

using System.Collections.Generic;

namespace Core.Contract.RequirementsChecker
{
    /// <summary>
    /// ICheckerService already extends IOperationBase, so listing it again adds no members.
    /// </summary>
    public interface IAccessConnectivityCheckerService : ICheckerService, IOperationBase
    {
        IEnumerable<Product> OfficeProducts { get; }
    }
}
