/*
 * Wraps the WPF dispatcher for queued or synchronous calls, with or without a result, and returns
 * the main window.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace Core.Contract
{
    public interface IDispatcherService
    {
        DispatcherOperation BeginInvoke(DispatcherPriority priority, Delegate method);

        TResult Invoke<TResult>(Func<TResult> callback);

        void Invoke(Action callback);

        Window GetMainWindow();
    }
}
