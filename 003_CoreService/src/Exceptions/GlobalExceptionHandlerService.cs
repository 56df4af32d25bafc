/*
 * Catches unhandled exceptions from the dispatcher, the AppDomain and unobserved tasks, and
 * decides what the user sees. The constructor hooks the AppDomain and task-scheduler events. Setup
 * must be called with the application to hook the dispatcher event, and Dispose unhooks all three.
 * Each dispatcher or AppDomain exception is filtered for quick repeats, logged on a background
 * task, and offered to each registered managed exception handler in turn; only if none handles it
 * is the user asked whether to report it. Unobserved task exceptions are only logged.
 */
using Core.Contract;
using Core.Contract.Exceptions;
using Core.Contract.Interfaces.Mvvm;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using System.Threading.Tasks;

namespace Core.Service.Exceptions
{
    public class GlobalExceptionHandlerService : IGlobalExceptionHandlerService, IDisposable
    {
        private readonly IExceptionReporter _exceptionReporter;
        private readonly IExceptionLogger _exceptionLogger;
        private readonly IDisplayMessageService _displayMessageService;
        private readonly IEnumerable<IManagedException> _registeredManagedExceptions;

        /// <summary>
        /// Together with _lastException, holds the last exception seen by IsUninterruptedError. It
        /// starts at DateTime.MinValue, so the first exception is never treated as a repeat.
        /// </summary>
        private DateTime _lastExceptionTime;
        /// <summary>
        /// Starts as an empty exception instead of null, so the first message comparison in
        /// IsUninterruptedError has an object to read.
        /// </summary>
        private Exception _lastException = new Exception();

        private Application _currentApplication;
        public GlobalExceptionHandlerService(IExceptionReporter exceptionReporter, IExceptionLogger exceptionLogger, IDisplayMessageService displayMessageService, IEnumerable<IManagedException> managedExceptions)
        {
            _exceptionReporter = exceptionReporter;
            _exceptionLogger = exceptionLogger;
            _displayMessageService = displayMessageService;

            _registeredManagedExceptions = managedExceptions;

            SetupAppDomainUnhandledExceptionHandler();
            SetupUnobservedTaskException();
        }

        public void Setup(Application currentApplication)
        {
            _currentApplication = currentApplication;
            _currentApplication.DispatcherUnhandledException += CurrentApplicationOnDispatcherUnhandledException;
        }

        private void SetupAppDomainUnhandledExceptionHandler()
        {
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
        }

        private void SetupUnobservedTaskException()
        {
            TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;
        }

        private void CurrentApplicationOnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking the exception handled stops the dispatcher's default processing, which would
            // otherwise terminate the application.
            e.Handled = true;
            HandledUnhandledExceptionSafe(e.Exception);
        }

        private void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not be an Exception; the cast then yields null and the handler
            // returns without action.
            HandledUnhandledExceptionSafe(e.ExceptionObject as Exception);
        }

        private void TaskSchedulerOnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // Exceptions whose stack trace contains one specific tile-cache save method, compared
            // case-insensitively, are dropped without logging.
            if (e.Exception.StackTrace?.ToLower().Contains("ThinkGeo.Core.TileCache.SaveTile".ToLower()) ?? false)
            {
                return;
            }

            _exceptionLogger.LogException(e.Exception);
        }

        /// <summary>
        /// Wrapper so that a failure during handling is logged as fatal and never escapes an event
        /// handler.
        /// </summary>
        private void HandledUnhandledExceptionSafe(Exception exception)
        {
            try
            {
                HandledUnhandledException(exception);
            }
            catch (Exception exc)
            {
                _exceptionLogger.LogFatal(exc);
            }
        }

        private void HandledUnhandledException(Exception exception)
        {
            if (exception == null || IsUninterruptedError(exception))
            {
                return;
            }

            Task task = null;
            // Busy cancellations are not logged, but they still go through the managed handlers
            // below.
            if (!IsBusyCancellationException(exception))
            {
                // Logging runs in parallel with the dialogs below and is waited on before
                // returning, so the handler does not finish before the log write.
                task = Task.Run(() => _exceptionLogger.LogException(exception));
            }

            // A managed handler that claims the exception has already shown its own message, so
            // the generic report question is skipped.
            if (CheckOverManagedException(exception))
            {
                task?.Wait();
                return;
            }

            ClearAllNotifications();
            // The question shows the inner exception's message as resolved by AppLogger, while the
            // report below receives the outer exception.
            var innerException = Core.Common.Logger.AppLogger.GetInnerException(exception);
            var reportResult = _displayMessageService.ShowQuestion($"Oops! It looks like something went wrong, would you like to report it to Privora? {Environment.NewLine}Error message: {innerException.Message}{Environment.NewLine}", "Application Error", MessageBoxButton.YesNo, MessageBoxImage.Error);

            if (reportResult == MessageBoxResult.Yes)
            {
                ReportUnhandledException(exception);
            }

            task?.Wait();
        }

        private void ClearAllNotifications()
        {
            try { Themes.Controls.Notification.NotificationHelper.ClearAll(); }
            catch { }
        }

        public bool IsUninterruptedError(Exception ex)
        {
            // Example: message "X" at t=0 s and again at t=3 s makes the second one a repeat,
            // while "X" at t=6 s or a different message is not. The timestamp updates on every
            // call, so a steady stream of one message arriving under 5 s apart stays suppressed.
            var isDoubleNotify = DateTime.UtcNow.Subtract(_lastExceptionTime).TotalSeconds < 5; //if this kind of exception repeated in 5 seconds, we except to not show it second time
            var isUninterruptedError = ex.Message == _lastException.Message && isDoubleNotify;

            _lastExceptionTime = DateTime.UtcNow;
            _lastException = ex;
            return isUninterruptedError;
        }

        /// <summary>
        /// Handlers are tried in registration order and the first to return true wins. A handler
        /// that throws is logged as fatal and ends the search with false, so later handlers are not
        /// tried.
        /// </summary>
        private bool CheckOverManagedException(Exception exception)
        {
            try
            {
                foreach (var registeredManagedException in _registeredManagedExceptions)
                {
                    if (registeredManagedException.CheckAndHandleException(exception))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                _exceptionLogger.LogFatal(ex);
            }

            return false;
        }

        private void ReportUnhandledException(Exception exception)
        {
            try
            {
                _exceptionReporter.ReportException(exception);
            }
            catch (Exception exc)
            {
                _exceptionLogger.LogFatal(exc);
            }
        }

        private bool IsBusyCancellationException(Exception ex)
        {
            return ex is BusyOperationCanceledException;
        }

        public void Dispose()
        {
            // Assumes Setup has run, since _currentApplication is dereferenced without a null
            // check.
            _currentApplication.DispatcherUnhandledException -= CurrentApplicationOnDispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException -= CurrentDomainOnUnhandledException;
            TaskScheduler.UnobservedTaskException -= TaskSchedulerOnUnobservedTaskException;
        }
    }
}
