/*
 * Writes plain-text logs of a mass timetable edit into a fixed folder under the application data
 * folder, one file per run. The constructor sets that folder. LogOperationStarted then picks a
 * file name from the current local time and writes a header of the chosen options, and every later
 * log call appends text to that same file through LogChange. The folder and current file path are
 * static, so all instances share them, and the most recently started operation decides where all
 * of them write. Other members open, measure or clear the folder, or delete the current run's
 * file.
 */
namespace Core.Service.Spitfire
{
    using Core.Contract.Interfaces.Spitfire;
    using Core.Contract.MassEditingTimetable;
    using Core.Contract.Spitfire;
    using Core.Contract.Data;
    using Core.Contract.Data.IO;
    using Humanizer;
    using PointMap.Helpers;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;

    public class TimeTableLoggerService : ITimeTableLoggerService
    {
        private Core.Contract.Data.IO.IFileService _fileService;
        private Core.Contract.Data.IO.IDirectoryService _directoryService;

        private Core.Contract.Data.IGeneralConfigurationService _generalConfigurationService;
        private const string _logDirectoryName = "Timetable Editor Logs";

        /// <summary>
        /// Static but set in the constructor, so each new instance rewrites it for all instances.
        /// </summary>
        private static string _workingDirectory;
        /// <summary>
        /// Path of the current run's log, or null until the first LogOperationStarted. It is not
        /// cleared on completion, so later log calls keep appending to the same file until another
        /// run starts.
        /// </summary>
        private static string s_massEditingTimetableLogFilePath;

        public TimeTableLoggerService(IFileService fileService, IDirectoryService directoryService, IGeneralConfigurationService generalConfigurationService)
        {
            _fileService = fileService;
            _directoryService = directoryService;

            _generalConfigurationService = generalConfigurationService;

            _workingDirectory = Path.Combine(_generalConfigurationService.ApplicationDataFolder, _logDirectoryName);
        }

        public void LogOperationStarted(MassEditingTimeTableOptionSource source)
        {
            DateTime dateTime = DateTime.Now;
            // The default DateTime text depends on the current culture and may contain '/' and
            // ':', which GetMassEditingTimetableFilePath replaces with '_' and '-'. Two runs
            // started within the same second get the same name and append to one file.
            s_massEditingTimetableLogFilePath = GetMassEditingTimetableFilePath($"{dateTime}.log");

            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.AppendLine("_______________________________________________________");
            stringBuilder.AppendLine($"Mass Editing Timetable operation started at '{dateTime}'");
            
            // Joins each vehicle type's Item with a bare comma, so three modes come out as 'A,B,C'
            // inside one pair of quotes.
            stringBuilder.AppendLine($"Selected PT modes to use:      '{string.Join(",", source.PTVehicleTypes.Select(x => { return x.Item; }))}'");
            // Each selected day adds its quoted name and ", " except Sunday, so a selection
            // without Sunday ends in a trailing ", ", and no selected days leaves only the label.
            stringBuilder.AppendLine($"Selected days to use:          " + (source.Monday ? "'Monday', " : "") + (source.Tuesday ? "'Tuesday', " : "") + (source.Wednesday ? "'Wednesday', " : "") + (source.Thursday ? "'Thursday', " : "") + (source.Friday ? "'Friday', " : "") + (source.Saturday ? "'Saturday', " : "") + (source.Sunday ? "'Sunday'" : ""));
            // Only the short time part is written, so the date portion of these values never
            // reaches the log.
            stringBuilder.AppendLine($"Selected time periods to use:  '{source.TimeOfOperationFromString.ToShortTimeString()}' to '{source.TimeOfOperationToString.ToShortTimeString()}'");
            stringBuilder.AppendLine($"Selected time offset:          '{source.TimeSaving} min(s)'");
            stringBuilder.AppendLine($"Update subsequent stops:       '{source.UpdateSubsequentStops}'");

            // AppendLine already ends each header line, and LogChange adds one more newline, so
            // the header is followed by a blank line.
            LogChange(stringBuilder.ToString());
        }

        public void LogOperationCanceled()
        {
            LogChange("ERROR: Operation CANCELLED by user.");
        }

        public void LogOperationCompleted()
        {
            LogChange("COMPLETED: all changes saved to database.");
        }

        public void LogError(string errorMessage)
        {
            LogChange($"ERROR: '{errorMessage}'");
        }

        public void LogChange(string change)
        {
            // Messages logged before any run has started are dropped without error.
            if (s_massEditingTimetableLogFilePath == null)
                return;

            // Each call is a separate append, so a block built in a StringBuilder lands in the
            // file as one piece.
            _fileService.AppendAllText(s_massEditingTimetableLogFilePath, change + Environment.NewLine);
        }

        public void LogChanges(IList<MassEditingTimetableStopInformation> stopsInformation)
        {
            // First() throws when the list is empty, so callers must pass at least one item.
            MassEditingTimetableStopInformation firstStop = stopsInformation.First();
            // Only the first item's CalculationSummary chooses the format for the whole list.
            // Without it, items are treated as individual stops. With it, each item is treated as
            // a route summary that carries its own per-trip details.
            if (firstStop.CalculationSummary == null || !firstStop.CalculationSummary.Any())
            {
                // One block per trip header. The service, operator and route fields come from the
                // group's first stop and are assumed to be the same for the whole group.
                foreach (var groupedStopsByTripHeader in stopsInformation.GroupBy(x => x.TripHeaderId))
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    MassEditingTimetableStopInformation groupingItem = groupedStopsByTripHeader.First();
                    stringBuilder.AppendLine($"Service:               '{groupingItem.ServiceNumber.Trim()}'");
                    stringBuilder.AppendLine($"Operator:              '{groupingItem.Operator.Trim()}'");
                    stringBuilder.AppendLine($"Route:                 '{groupingItem.RouteHeaderCode.Trim()}'");
                    stringBuilder.AppendLine($"Route Direction:       '{groupingItem.RouteDirection.Trim()}'");
                    // The group is flagged if any one of its stops has a backward timing error.
                    stringBuilder.AppendLine($"Backward Timing Error: '{groupedStopsByTripHeader.Any(x => x.BackwardTimingError)}'");
                    stringBuilder.AppendLine($"\tTrip Header: '{groupingItem.TripHeaderId}'");

                    // Stops are printed by ascending StopSequence, whatever order they arrived in.
                    foreach (MassEditingTimetableStopInformation stop in groupedStopsByTripHeader.OrderBy(x => x.StopSequence))
                    {
                        stringBuilder.AppendLine($"\t\tStop Name: '{stop.StopName}'");
                        // Error rows add the flag and the error item to the usual before, after
                        // and offset columns.
                        if (stop.BackwardTimingError)
                        {
                            // Before Update comes from LastDepartureTime and After Update from
                            // DepartureTime, both converted from their integer form by
                            // TripTimeModel.
                            stringBuilder.AppendLine($"\t\t\tStop Sequence: '{stop.StopSequence}'" +
                                $"\t\tBefore Update: '{TripTimeModel.GetTimeSpanFromInt(stop.LastDepartureTime)}'" +
                                $"\t\tAfter Update: '{TripTimeModel.GetTimeSpanFromInt(stop.DepartureTime)}'" +
                                $"\t\tTime Offset: '{stop.TimeSaving}'" +
                                $"\t\tError: '{stop.BackwardTimingError}'" +
                                $"\t\tError Item: '{stop.BackwardTimingErrorItemString}'");
                        }
                        else
                        {
                            stringBuilder.AppendLine($"\t\t\tStop Sequence: '{stop.StopSequence}'" +
                                $"\t\tBefore Update: '{TripTimeModel.GetTimeSpanFromInt(stop.LastDepartureTime)}'" +
                                $"\t\tAfter Update: '{TripTimeModel.GetTimeSpanFromInt(stop.DepartureTime)}'" +
                                $"\t\tTime Offset: '{stop.TimeSaving}'");
                        }
                    }

                    // A blank line separates trip blocks in the file.
                    stringBuilder.AppendLine();

                    LogChange(stringBuilder.ToString());
                }
            }
            else
            {
                // Summary format: each item logs its own counts and then walks its
                // CalculationSummary, whose keys are trip header ids.
                foreach (MassEditingTimetableStopInformation stop in stopsInformation)
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.AppendLine($"Service:               '{stop.ServiceNumber.Trim()}'");
                    stringBuilder.AppendLine($"Operator:              '{stop.Operator.Trim()}'");
                    stringBuilder.AppendLine($"Route:                 '{stop.RouteHeaderCode.Trim()}'");
                    stringBuilder.AppendLine($"Route Direction:       '{stop.RouteDirection.Trim()}'");
                    stringBuilder.AppendLine($"No Of Trips Updated:   '{stop.NoOfTripsUpdated}'");
                    stringBuilder.AppendLine($"No Of Stops Updated:   '{stop.NoOfStopsUpdated}'");
                    stringBuilder.AppendLine($"Backward Timing Error: '{stop.BackwardTimingError}'");

                    // Trips are written in the collection's key order, and stops inside a trip in
                    // their stored order, with no re-sorting as in the branch above.
                    foreach (int tripHeader in stop.CalculationSummary.Keys)
                    {
                        stringBuilder.AppendLine($"\tTrip Header: '{tripHeader}'");
                        foreach (var stopCalculation in stop.CalculationSummary[tripHeader])
                        {
                            stringBuilder.AppendLine($"\t\tStop Name: '{stopCalculation.StopName}'");
                            if (stopCalculation.BackwardTimingError)
                            {
                                stringBuilder.AppendLine($"\t\t\tStop Sequence: '{stopCalculation.StopSequence}'" +
                                    $"\t\tBefore Update: '{TripTimeModel.GetTimeSpanFromInt(stopCalculation.LastDepartureTime)}'" +
                                    $"\t\tAfter Update: '{TripTimeModel.GetTimeSpanFromInt(stopCalculation.DepartureTime)}'" +
                                    $"\t\tTime Offset: '{stopCalculation.TimeSaving}'" +
                                    $"\t\tError: '{stopCalculation.BackwardTimingError}'" +
                                    $"\t\tError Item: '{stopCalculation.BackwardTimingErrorItemString}'");
                            }
                            else
                            {
                                stringBuilder.AppendLine($"\t\t\tStop Sequence: '{stopCalculation.StopSequence}'" +
                                    $"\t\tBefore Update: '{TripTimeModel.GetTimeSpanFromInt(stopCalculation.LastDepartureTime)}'" +
                                    $"\t\tAfter Update: '{TripTimeModel.GetTimeSpanFromInt(stopCalculation.DepartureTime)}'" +
                                    $"\t\tTime Offset: '{stopCalculation.TimeSaving}'");
                            }
                        }
                        // A blank line closes each trip's block.
                        stringBuilder.AppendLine();
                    }

                    LogChange(stringBuilder.ToString());
                }
            }
        }

        /// <summary>
        /// The folder is created first so that the shell call has an existing folder to open, even
        /// if nothing has been logged yet.
        /// </summary>
        public void OpenLogFilesLocation()
        {
            MakeSureLogDirectoryExists();
            System.Diagnostics.Process.Start(_workingDirectory);
        }

        public string GetLogDirectorySize()
        {
            MakeSureLogDirectoryExists();
            var directory = new DirectoryInfo(_workingDirectory);
            // Sums the byte lengths of every file in the folder and its subfolders, and Humanizer
            // turns the total into readable text, for example 1536 bytes into "1.5 KB".
            return directory.EnumerateFiles("*.*", SearchOption.AllDirectories).Sum(x => x.Length).Bytes().Humanize();
        }

        public void ClearAllLogs()
        {
            // Deletes the folder and all of its contents recursively. It is recreated by the next
            // call that goes through MakeSureLogDirectoryExists.
            _directoryService.Delete(_workingDirectory, true);
        }

        public void DeleteLastFailedLog()
        {
            // Removes the file of the most recently started run, but leaves the stored path in
            // place.
            _fileService.Delete(s_massEditingTimetableLogFilePath);
        }

        private void MakeSureLogDirectoryExists()
        {
            // Checks and creates through the injected directory service, so repeated calls are
            // harmless once the folder exists.
            if (!_directoryService.Exists(_workingDirectory)) 
                _directoryService.CreateDirectory(_workingDirectory);
        }

        private string GetMassEditingTimetableFilePath(string fileNameWithExtension)
        {
            MakeSureLogDirectoryExists();
            // Both replacements are needed because '/' would be read as a folder separator and ':'
            // is not allowed in Windows file names.
            return Path.Combine(_workingDirectory, fileNameWithExtension.Replace("/", "_").Replace(":", "-"));
            
        }
    }
}
