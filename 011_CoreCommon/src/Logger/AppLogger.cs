/*
 * Writes leveled log entries through Serilog to a rolling file built on first use, and unwraps
 * exception chains for callers. Each public log method captures its caller through compiler
 * attributes and funnels into Write, which attaches them as properties that the output template
 * prints.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Serilog;
using Serilog.Events;

namespace Core.Common.Logger
{
    /// <summary>
    /// Application log: one shared file in the application data folder, each entry naming the
    /// member, file and line that wrote it.
    /// </summary>
    public static class AppLogger
    {
        private const string LogFileName = "ApplicationLog.log";

        /// <summary>
        /// Lazy defers building the logger, and creating the data folder, until the first entry;
        /// its default mode lets only one thread build it.
        /// </summary>
        private static readonly Lazy<ILogger> s_logger = new Lazy<ILogger>(CreateLogger);

        private static ILogger CreateLogger()
        {
            // Files roll at 100 MB with at most 10 kept, and shared lets several processes append
            // to the same file.
            return new LoggerConfiguration()
                .MinimumLevel.Verbose()
                .WriteTo.File(GeneralConfiguration.GetFullApplicationDataFilePath(LogFileName),
                    outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff} [{Level:u3}] {Message:l} <{CallerName} in {CallerFile}:{CallerLine}>{NewLine}{Exception}",
                    fileSizeLimitBytes: 100 * 1024 * 1024,
                    rollOnFileSizeLimit: true,
                    retainedFileCountLimit: 10,
                    shared: true)
                .CreateLogger();
        }

        /// <summary>
        /// The compiler fills in the caller arguments; passing them explicitly overrides them.
        /// </summary>
        public static void LogDbInfo(string message, [CallerMemberName] string callerName = "",
            [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            Write(LogEventLevel.Information, message, null, callerName, callerFilePath, callerLineNumber);
        }

        public static void LogDbWarning(string message, [CallerMemberName] string callerName = "",
            [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            Write(LogEventLevel.Warning, message, null, callerName, callerFilePath, callerLineNumber);
        }

        public static void LogDbError(string message, Exception exception = null, [CallerMemberName] string callerName = "",
            [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            Write(LogEventLevel.Error, message, exception, callerName, callerFilePath, callerLineNumber);
        }

        /// <summary>
        /// The innermost exception of the chain; the exception itself when it has no inner one.
        /// </summary>
        public static Exception GetInnerException(Exception exception)
        {
            // A null exception returns null; the loop stops at the first exception without an
            // inner one.
            while (exception?.InnerException != null)
            {
                exception = exception.InnerException;
            }

            return exception;
        }

        private static void Write(LogEventLevel level, string message, Exception exception, string callerName,
            string callerFilePath, int callerLineNumber)
        {
            // Logging must never break the caller, so a log that cannot be written is skipped.
            try
            {
                // The message goes in as a property rendered with :l, so braces in it are not read
                // as template holes and it prints unquoted; only the file name of the caller path
                // is kept.
                s_logger.Value
                    .ForContext("CallerName", callerName)
                    .ForContext("CallerFile", Path.GetFileName(callerFilePath ?? ""))
                    .ForContext("CallerLine", callerLineNumber)
                    .Write(level, exception, "{Text:l}", message);
            }
            catch (Exception)
            {
            }
        }
    }
}
