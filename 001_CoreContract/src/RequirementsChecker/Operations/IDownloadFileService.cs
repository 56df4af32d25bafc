/*
 * Declares an asynchronous file download from an input to a result.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Core.Contract.RequirementsChecker.Operations
{
    public interface IDownloadFileService : IOperationBase
    {
        /// <summary>
        /// The cancellation token is required here, with no default.
        /// </summary>
        Task<DownloadFileResult> DownloadAsync(DownloadFileInput input, CancellationToken token);
    }
}
