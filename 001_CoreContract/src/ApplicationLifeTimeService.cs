/*
 * Keeps the application's active project in a static property and offers helpers that run
 * delegates on the WPF UI thread. ChangeActiveProject is the only writer of ActiveProject, and
 * OnActiveProjectChanged reads it back. CurrentSettings asks the Autofac container on every read
 * instead of caching the settings service. The four dispatcher helpers share one pattern: reject a
 * null delegate, run inline on the UI thread, otherwise marshal through
 * Application.Current.Dispatcher, and skip the delegate when no WPF Application exists.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Core.Common;
using Core.Contract.Data;
using Core.Contract.Spitfire;

namespace Core.Contract
{
    public static class ApplicationLifeTimeService
    {
        #region Public Properties

        /// <summary>
        ///     Gets the current active project
        /// </summary>
        public static SpitfireProject ActiveProject { get; private set; }

        public static DefaultSettings CurrentSettings
        {
            get
            {
                // Resolved on every access, so each read returns whatever the registered settings
                // service currently holds.
                var settingsService = AutofacDependencyInjector.ResolveService<ISettingsService>();
                return settingsService.CurrentSettings;
            }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// The caller arguments are filled in at each call site, so callers pass only the project;
        /// null is accepted and leaves no active project.
        /// </summary>
        public static void ChangeActiveProject(SpitfireProject projectToBeActive,
            [System.Runtime.CompilerServices.CallerMemberName] string callerName = "",
            [System.Runtime.CompilerServices.CallerFilePath] string callerFilePath = "",
            [System.Runtime.CompilerServices.CallerLineNumber] int callerLineNumber = 0)
        {
            var oldProjectInfo = "Active project changed from " + $"'{ActiveProject?.Guid}'-'{ActiveProject?.Name}'  to ";
            var newProjectInfo = $"'{projectToBeActive?.Guid}'-'{projectToBeActive?.Name}' <||> ";
            var morInfo = $"Caller: '{callerName}' in '{callerFilePath}' at line ({callerLineNumber})";

            ActiveProject = projectToBeActive;
        }

        /// <summary>
        ///     Gets the current active project
        /// </summary>
        /// <returns>The active project</returns>
        public static SpitfireProject OnActiveProjectChanged()
        {
            return ActiveProject;
        }

        public static void RunOnAppCurrentDispatcher(Action action)
        {
            if (action == null) { throw new ArgumentNullException(nameof(action)); }

            // With no running WPF Application the action is skipped silently rather than run on
            // the current thread.
            if (Application.Current != null)
            {
                if (Application.Current.Dispatcher.CheckAccess())
                    //already in UI-thread, no need to invoke
                {
                    action();
                }
                else
                {
                    //get UI-thread and invoke
                    Application.Current.Dispatcher.Invoke(action);
                }
            }
        }

        /// <summary>
        /// Invoke blocks the calling thread until the UI thread has run the function, then hands
        /// back its result; exceptions thrown by the function reach the caller.
        /// </summary>
        public static T RunOnAppCurrentDispatcher<T>(Func<T> action)
        {
            if (action == null) { throw new ArgumentNullException(nameof(action)); }

            if (Application.Current != null)
            {
                if (Application.Current.Dispatcher.CheckAccess())
                    //already in UI-thread, no need to invoke
                {
                    return action();
                }

                //get UI-thread and invoke
                return Application.Current.Dispatcher.Invoke(action);
            }
            // Reached only when no Application exists, so callers receive null, zero or false
            // instead of a computed value.
            return default(T);
        }

        public static async Task RunOnAppCurrentDispatcherAsync(Action action)
        {
            if (action == null) { throw new ArgumentNullException(nameof(action)); }

            if (Application.Current != null)
            {
                if (Application.Current.Dispatcher.CheckAccess())
                    //already in UI-thread, no need to invoke
                {
                    // Runs synchronously here, so the returned task is already complete when
                    // control comes back to the caller.
                    action();
                }
                else
                {
                    // Queues the action on the UI thread and awaits it without blocking the
                    // calling thread.
                    await Application.Current.Dispatcher.InvokeAsync(action);
                }
            }
        }

        public static async Task<T> RunOnAppCurrentDispatcherAsync<T>(Func<T> action)
        {
            if (action == null) { throw new ArgumentNullException(nameof(action)); }

            if (Application.Current != null)
            {
                if (Application.Current.Dispatcher.CheckAccess())
                    //already in UI-thread, no need to invoke
                {
                    return action();
                }
                return await Application.Current.Dispatcher.InvokeAsync(action);
            }
            return default(T);
        }

        #endregion Public Methods
    }
}
