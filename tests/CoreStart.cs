using System;
using System.Collections.Generic;
using Autofac;
using Core.Common;
using Core.Contract.Data;
using Core.Contract.Exceptions;
using Core.Contract.Interfaces.Mvvm;
using System.Reflection;
using Core.Themes.Controls.Notification;
using GARLELIO.Services.DI;
using GARLELIO.Services.Mapping;
using SqlServerStandIn;

namespace Tests
{
    /// <summary>
    /// Starts the core once per test process, as the program does: the SQL Server stand-in, the container and the settings, then the
    /// AutoMapper maps (AutoMapperInit.Init registers maps on the static Mapper and runs only once per process).
    /// </summary>
    internal static class CoreStart
    {
        private static readonly Lazy<bool> s_mapper = new Lazy<bool>(() => { AutoMapperInit.Init(); return true; });
        private static readonly Lazy<bool> s_core = new Lazy<bool>(() =>
        {
            InMemorySqlServer.Register();
            // No WPF window hosts the notifications here: the notification helper's test start (internal, meant for unit
            // tests) lets busy messages be released at once instead of waiting a minute for a window.
            typeof(NotificationHelper).GetMethod("InitializeForTestingPurpose", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            // The host program registers its UI services (file dialogs, exception reporting) through the setup action.
            new AutofacDependencyInjectionService().Initialize(builder =>
            {
                builder.RegisterType<NoDialogs>().As<IDialogService>();
                builder.RegisterType<NoReporting>().As<IExceptionReporter>();
            });
            // The program loads its settings before any job.
            AutofacDependencyInjector.ResolveService<ISettingsService>().InitializeSettings();
            return s_mapper.Value;
        });

        public static void Mapper() => _ = s_mapper.Value;

        public static void Core() => _ = s_core.Value;

        /// <summary>The file a test picks in the save dialogs that follow; without one a save dialog is not answered.</summary>
        public static string SaveAs { get; set; }

        /// <summary>No user answers dialogs in a test, except a save dialog with the file in SaveAs.</summary>
        private sealed class NoDialogs : IDialogService
        {
            public string Filter { get; set; }
            public bool DialogResult { get; set; }
            public int Projection { get; set; }
            public IEnumerable<string> GetFiles(bool askForProjection = true, bool askForProjectionForEachFile = false) => throw new NotSupportedException();
            public string GetFile(bool askForProjection = true) => throw new NotSupportedException();
            public string Save(string fileName = "", string title = "", bool askForProjection = true) => (DialogResult = SaveAs != null) ? SaveAs : throw new NotSupportedException();
            public string GetFileWithProjection() => throw new NotSupportedException();
            public string GetFolder(Guid? stateGuid = null, string initDirectory = null, string title = null) => throw new NotSupportedException();
        }

        /// <summary>Exceptions are not sent anywhere from a test.</summary>
        private sealed class NoReporting : IExceptionReporter
        {
            public void ReportException(Exception exception) { }
        }
    }
}
