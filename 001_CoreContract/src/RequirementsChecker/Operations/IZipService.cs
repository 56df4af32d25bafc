/*
 * Asynchronous zip and unzip operations; each takes an input object and a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Core.Contract.RequirementsChecker.Operations
{
    public interface IZipService : IOperationBase
    {
        Task<UnzipResult> UnZipAsync(UnzipInput input, CancellationToken token);
        Task<ZipResult> ZipAsync(ZipInput input, CancellationToken token);
    }
}
