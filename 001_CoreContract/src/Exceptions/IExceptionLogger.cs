/*
 * Logs exceptions, with fatal ones logged separately, and exposes the log file's path, whether it
 * exists and a way to open it.
 */
using System;

namespace Core.Contract.Exceptions
{
    public interface IExceptionLogger
    {
        string LogFilePath { get; }

        void OpenLogFile();

        bool LogFileExists();

        void LogException(Exception exception);

        void LogFatal(Exception exception);
    }
}
