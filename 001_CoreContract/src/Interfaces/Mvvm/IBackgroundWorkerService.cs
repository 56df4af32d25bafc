/*
 * Declares a disposable wrapper around background work built on System.ComponentModel handler
 * types. A caller passes a DoWork handler and a RunWorkerCompleted handler, and optionally a
 * ProgressChanged handler and an argument, to one of three RunWorkerAsync overloads. The caller
 * can then call ReportProgress and CancelAsync, and read IsBusy and CancellationPending while the
 * work runs.
 */
using System;
using System.ComponentModel;

namespace Core.Contract.Interfaces.Mvvm
{
    public interface IBackgroundWorkerService : IDisposable
    {
        bool CancellationPending { get; }

        bool Disposed { get; }

        bool IsBusy { get; }

        void RunWorkerAsync(object args, DoWorkEventHandler doWork, ProgressChangedEventHandler progressChanged, RunWorkerCompletedEventHandler onCompleted, bool workerSupportsCancellation = false);

        void RunWorkerAsync(DoWorkEventHandler doWork, ProgressChangedEventHandler progressChanged, RunWorkerCompletedEventHandler onCompleted, bool workerSupportsCancellation = false);

        void RunWorkerAsync(DoWorkEventHandler doWork, RunWorkerCompletedEventHandler onCompleted, bool workerSupportsCancellation = false);

        void ReportProgress(int percentProgress);

        void CancelAsync();
    }
}
