using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using Autofac;
using Core.Common;
using Core.Common.Enumerations;
using Core.Contract.Exceptions;
using Core.Contract.Interfaces.Mvvm;
using Core.Service.Exceptions;
using Xunit;

namespace Tests.Service
{
    /// <summary>The global exception handler hands an unhandled exception to the managed exception that claims it.</summary>
    public class ExceptionHandlerTests
    {
        [Fact]
        public void A_managed_exception_is_shown_by_its_handler_and_an_unclaimed_one_is_offered_for_reporting()
        {
            CoreStart.Core();
            var display = new RecordingDisplay();
            var reporter = new RecordingReporter();
            var logger = new RecordingLogger();
            // The host's message boxes and report sender for one handler; the managed exceptions are the program's own. The
            // program's logger writes the machine's screen size into each entry, which Mono reads only from an X display.
            using var scope = AutofacDependencyInjector.UseContainer().BeginLifetimeScope(builder =>
            {
                builder.RegisterInstance(display).As<IDisplayMessageService>();
                builder.RegisterInstance(reporter).As<IExceptionReporter>();
                builder.RegisterInstance(logger).As<IExceptionLogger>();
                // Not disposed with the scope: Dispose unhooks the WPF application that Setup hooks, and Setup needs WPF.
                builder.RegisterType<GlobalExceptionHandlerService>().AsSelf().ExternallyOwned();
            });
            var handler = scope.Resolve<GlobalExceptionHandlerService>();
            // The way the runtime comes in: the app domain's unhandled exception event.
            var unhandled = typeof(GlobalExceptionHandlerService).GetMethod("CurrentDomainOnUnhandledException", BindingFlags.NonPublic | BindingFlags.Instance);
            void Raise(Exception exception) => unhandled.Invoke(handler, new object[] { AppDomain.CurrentDomain, new UnhandledExceptionEventArgs(exception, false) });

            Raise(new CoreGenericException("The network has no stops.", Edition.Core));
            Assert.Equal(("The network has no stops.", "Error", MessageBoxImage.Error), Assert.Single(display.Shown));
            Assert.Empty(reporter.Reported);

            var unclaimed = new ArgumentException("Stop code missing.");
            Raise(unclaimed);
            var question = Assert.Single(display.Asked);
            Assert.Contains("Error message: Stop code missing.", question);
            Assert.Same(unclaimed, Assert.Single(reporter.Reported));
            // The log entry of an unclaimed exception is written before the handler returns.
            Assert.Contains(unclaimed, logger.Logged);
            Assert.Empty(logger.Fatal);
        }

        private sealed class RecordingDisplay : IDisplayMessageService
        {
            public List<(string, string, MessageBoxImage)> Shown { get; } = new List<(string, string, MessageBoxImage)>();
            public List<string> Asked { get; } = new List<string>();
            public void ShowMessage(string message) => Shown.Add((message, null, MessageBoxImage.None));
            public void ShowMessage(string message, string caption, MessageBoxButton button, MessageBoxImage image) => Shown.Add((message, caption, image));
            public MessageBoxResult ShowQuestion(string text, string caption, MessageBoxButton button, MessageBoxImage image) => Ask(text);
            public MessageBoxResult ShowQuestion(string text, string caption, MessageBoxButton button, MessageBoxImage image, MessageBoxResult result) => Ask(text);
            private MessageBoxResult Ask(string text) { Asked.Add(text); return MessageBoxResult.Yes; }
        }

        private sealed class RecordingLogger : IExceptionLogger
        {
            public List<Exception> Logged { get; } = new List<Exception>();
            public List<Exception> Fatal { get; } = new List<Exception>();
            public string LogFilePath => null;
            public void OpenLogFile() { }
            public bool LogFileExists() => false;
            public void LogException(Exception exception) { lock (Logged) Logged.Add(exception); }
            public void LogFatal(Exception exception) => Fatal.Add(exception);
        }

        private sealed class RecordingReporter : IExceptionReporter
        {
            public List<Exception> Reported { get; } = new List<Exception>();
            public void ReportException(Exception exception) => Reported.Add(exception);
        }
    }
}
