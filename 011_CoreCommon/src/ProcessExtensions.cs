using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Common
{
    public static class ProcessExtensions
    {
        /// <summary>
        /// Completes when the process exits; cancelling stops the wait, not the process. A process
        /// that has already exited completes at once.
        /// </summary>
        public static Task WaitForExitAsync(this Process process, CancellationToken cancellationToken)
        {
            var completion = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            process.EnableRaisingEvents = true;
            process.Exited += (sender, args) => completion.TrySetResult(null);
            if (process.HasExited)
            {
                completion.TrySetResult(null);
            }

            if (cancellationToken.CanBeCanceled)
            {
                var registration = cancellationToken.Register(() => completion.TrySetCanceled(cancellationToken));
                completion.Task.ContinueWith(task => registration.Dispose(), TaskScheduler.Default);
            }

            return completion.Task;
        }
    }
}
