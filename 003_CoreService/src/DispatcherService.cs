/*
 * Runs delegates on the WPF application's UI dispatcher, either queued or synchronously, and
 * returns the main window. Each dispatch method first checks that an application object exists, so
 * these calls throw InvalidOperationException outside a running WPF app.
 */
namespace Core.Service
{
    using System;
    using System.Windows;
    using System.Windows.Threading;
    using Core.Contract;

    public class DispatcherService : IDispatcherService
    {
        /// <summary>
        /// Queues the delegate at the given priority and returns at once; the caller can inspect or
        /// wait on the returned operation.
        /// </summary>
        public DispatcherOperation BeginInvoke(DispatcherPriority priority, Delegate method)
        {
            this.EnsureCurrentApplicationIsProvided();
            return Application.Current.Dispatcher.BeginInvoke(priority, method);
        }


        /// <inheritdoc />
        public TResult Invoke<TResult>(Func<TResult> callback)
        {
            this.EnsureCurrentApplicationIsProvided();
            // On the UI thread the callback runs inline. From any other thread the caller blocks
            // until the dispatcher has run it and returned its value.
            if (Application.Current.Dispatcher.CheckAccess())
            {
                return callback();
            }

            return Application.Current.Dispatcher.Invoke(callback);
        }

        /// <inheritdoc />
        public void Invoke(Action callback)
        {
            this.EnsureCurrentApplicationIsProvided();
            if (Application.Current.Dispatcher.CheckAccess())
            {
                callback();
                return;
            }

            Application.Current.Dispatcher.Invoke(callback);
        }

        public Window GetMainWindow()
        {
            return Application.Current.MainWindow;
        }

        private void EnsureCurrentApplicationIsProvided()
        {
            if (Application.Current == null)
            {
                throw new InvalidOperationException("Application.Current is not provided.");
            }
        }
    }
}
