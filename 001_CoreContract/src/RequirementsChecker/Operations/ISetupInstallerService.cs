/*
 * Declares an asynchronous setup install from an input to a result.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Core.Contract.RequirementsChecker.Operations
{
    public interface ISetupInstallerService
        : IOperationBase
    {
        /// <summary>
        /// The token has no default, so every caller must pass one.
        /// </summary>
        Task<SetupInstallerResult> InstallAsync(SetupInstallerInput input, CancellationToken token);
    }
}
