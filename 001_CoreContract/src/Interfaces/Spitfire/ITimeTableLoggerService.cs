/*
 * Declares logging of mass timetable edits: start with an option source, then changes or errors,
 * then a cancel or completion entry. It also declares log file housekeeping, such as opening the
 * location, reading the size, clearing all logs and deleting the last failed one.
 */
using Core.Contract.MassEditingTimetable;

using System.Collections.Generic;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface ITimeTableLoggerService
    {
        void LogChange(string change);
        void LogOperationStarted(MassEditingTimeTableOptionSource source);
        void LogOperationCanceled();
        void LogOperationCompleted();
        void LogError(string errorMessage);
        void LogChanges(IList<MassEditingTimetableStopInformation> stopsInformation);
        void OpenLogFilesLocation();
        /// <summary>
        /// The size comes back as a string rather than a number.
        /// </summary>
        string GetLogDirectorySize();
        void ClearAllLogs();
        void DeleteLastFailedLog();
    }
}
