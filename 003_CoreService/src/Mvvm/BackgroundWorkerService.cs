/*
 * Wraps one BackgroundWorker at a time, and every RunWorkerAsync overload ends in the first one.
 * That overload releases any previous worker through Dispose, wires the caller's handlers to a
 * fresh worker and starts it. ReportProgress and CancelAsync act on that current worker, while
 * CancellationPending and IsBusy read it and return false when none exists.
 */
using System;
using System.ComponentModel;
using Core.Common.Events;
using Core.Contract.Interfaces.Mvvm;

namespace Core.Service.Mvvm
{
    public class BackgroundWorkerService : IBackgroundWorkerService
    {
        private BackgroundWorker _backgroundWorker;

        public bool CancellationPending => _backgroundWorker?.CancellationPending ?? false;

        public bool IsBusy => _backgroundWorker?.IsBusy ?? false;

        public bool Disposed { get; private set; }

        #region IBackgroundWorkerService Members

        public void RunWorkerAsync(object args, DoWorkEventHandler doWork, ProgressChangedEventHandler progressChanged,
            RunWorkerCompletedEventHandler onCompleted, bool workerSupportsCancellation = false)
        {
            // doWork and onCompleted are required; progressChanged may be null, in which case
            // progress reporting stays off for the run.
            if (doWork == null) throw new ArgumentNullException(nameof(doWork));
            if (onCompleted == null) throw new ArgumentNullException(nameof(onCompleted));
            // The previous worker goes to EventHelper.RemoveAllEventHandlers before its
            // replacement is made, so the field only ever refers to the latest run.
            if (_backgroundWorker != null) Dispose();

            _backgroundWorker = new BackgroundWorker { WorkerSupportsCancellation = workerSupportsCancellation };
            _backgroundWorker.DoWork += doWork;
            if (progressChanged != null)
            {
                _backgroundWorker.WorkerReportsProgress = true;
                _backgroundWorker.ProgressChanged += progressChanged;
            }
            _backgroundWorker.RunWorkerCompleted += onCompleted;
            _backgroundWorker.RunWorkerAsync(args);
        }

        public void RunWorkerAsync(DoWorkEventHandler doWork, ProgressChangedEventHandler progressChanged,
            RunWorkerCompletedEventHandler onCompleted, bool workerSupportsCancellation = false)
        {
            RunWorkerAsync(null, doWork, progressChanged, onCompleted, workerSupportsCancellation);
        }

        public void RunWorkerAsync(DoWorkEventHandler doWork, RunWorkerCompletedEventHandler onCompleted,
            bool workerSupportsCancellation = false)
        {
            RunWorkerAsync(null, doWork, null, onCompleted, workerSupportsCancellation);
        }

        /// <summary>
        /// Needs a current worker whose run was given a progressChanged handler. With no worker
        /// this throws NullReferenceException, and BackgroundWorker throws
        /// InvalidOperationException when WorkerReportsProgress is false.
        /// </summary>
        public void ReportProgress(int percentProgress)
        {
            _backgroundWorker.ReportProgress(percentProgress);
        }

        /// <summary>
        /// Only valid when the current run passed workerSupportsCancellation as true; otherwise
        /// BackgroundWorker throws InvalidOperationException. DoWork must poll CancellationPending
        /// itself to stop.
        /// </summary>
        public void CancelAsync()
        {
            _backgroundWorker.CancelAsync();
        }

        /// <summary>
        /// Disposed is set here and nowhere else, so it stays true even after a later
        /// RunWorkerAsync creates a new worker.
        /// </summary>
        public void Dispose()
        {
            EventHelper.RemoveAllEventHandlers(_backgroundWorker);

            _backgroundWorker = null;

            Disposed = true;
        }

        #endregion
    }
}
