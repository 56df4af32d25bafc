/*
 * Runs a RAPTOR public-transport calculation through the adaptor in depart-at or arrive-by mode.
 * It converts the origin-destination results into a result header and inserts that header, writing
 * to the database unless CSV-only is chosen. It can also write a CSV file, and it always passes
 * the path-flagged results to the OD path report. While the adaptor runs, its progress events are
 * forwarded to the busy message, and every adaptor handler is removed in a finally block whether
 * the run succeeds or throws. Times of day reach the adaptor as HHMM floats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using PointMap.Geometry;
using Core.Common.Enumerations;
using Core.Common.Events;
using Core.Common.Extensions;
using Core.Contract.Controls.Notification;
using Core.Contract.Helpers;
using Core.Contract.Interfaces;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Sources;
using Spitfire.Contract;
using Spitfire.Contract.Model.Raptor;
using Spitfire.Contract.Model.ShortestPathFinder.PublicTransportV2;
using GARLELIO.Services.Data.Contract.Entities;
using GARLELIO.Services.Data.Entities;

namespace Core.Service.Spitfire
{
    public partial class RaptorIntegrationService : HeaderedBaseService, IRaptorIntegrationService
    {
        private readonly IRaptorAdaptor _raptorAdaptor;
        private readonly ICalculationService _calculationService;
        private readonly IResultHeaderService _resultHeaderService;
        private readonly IFileWriterService _fileWriterService;
        private readonly ITripTimeService _tripTimeService;

        public RaptorIntegrationService(
            IRaptorAdaptor raptorAdaptor,
            ICalculationService calculationService,
            IResultHeaderService resultHeaderService,
            IFileWriterService fileWriterService,
            ITripTimeService tripTimeService
        )
        {
            _raptorAdaptor = raptorAdaptor;
            _calculationService = calculationService;
            _resultHeaderService = resultHeaderService;
            _fileWriterService = fileWriterService;
            _tripTimeService = tripTimeService;
        }

        /// <summary>
        /// The steps run in this order: run the adaptor, convert the results, build the header,
        /// check cancellation, insert the header, optionally write the CSV, then save the path
        /// report. Cancellation is also passed into the adaptor, the insert and the report.
        /// </summary>
        public void RunRaptorCalculation(RaptorCalculationOptionSource source, PTCalculationParams calcParams, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Progress messages are forwarded only when a busy message is supplied. The handler is
            // detached in the finally block below.
            _raptorAdaptor.ProgressNotifier += ee => busyMessage?.ChangeNotificationMessage(ee.ProgressMessage);
            // When HasMaxWaitTime is false, the adaptor receives null even if a number was set.
            source.MaximumWaitTime = source.HasMaxWaitTime ? source.MaximumWaitTime : (int?)null;
            RaptorOutput raptorRes = null;
            try
            {
            switch (source.RaptorCalculationType)
            {
                case RaptorCalculationType.DepartAt:

                    // For example, 08:05 is passed as 805 and 17:30 as 1730.
                    float departAtTime = ConvertTimeOfDayToFloat(source.WorkingPeriodDepartureTime.TimeOfDay);

                    // The time catchment is passed only when HasTimeCatchment is set, and null
                    // otherwise.
                    raptorRes = _raptorAdaptor.DepartAt(calcParams, departAtTime, source.HasTimeCatchment ? source.TimeCatchment : (int?)null, cancellationToken, source.SaveODPathReport, source.MaximumWaitTime);
                    break;
                case RaptorCalculationType.ArriveBy:
                    float arriveByTime = ConvertTimeOfDayToFloat(source.WorkingPeriodArrivalTime.TimeOfDay);
                    raptorRes = _raptorAdaptor.ArriveBy(calcParams, arriveByTime, source.HasTimeCatchment ? source.TimeCatchment : (int?)null, cancellationToken, source.SaveODPathReport, source.MaximumWaitTime);
                    break;
            }
            }
            finally
            {
                // to prevent memory leak
                _raptorAdaptor.RemoveAllEventHandlers();
            }
            int destHeaderId = source.DestinationHeaderId;
            // These converted results feed both the result header and the path report. The CSV
            // instead uses the raw adaptor results.
            var raptorResult = ConvertODPathToResult(raptorRes.Results, calcParams.IgnoreValue, calcParams.CalculateEnhancedOutput, cancellationToken);
            var resultHeader = _calculationService.InitiateResultHeader(source, destHeaderId, raptorResult);
            cancellationToken.ThrowIfCancellationRequested();

            busyMessage?.ChangeNotificationMessage("Working With DB");
            // In CSV-only mode the header insert still runs but is told not to save to the
            // database.
            bool saveResulToDB = !source.SaveAsCSVOnly;
            _resultHeaderService.Insert(raptorRes.NumberOfServiceUsages, resultHeader, calcParams.Origins, saveResulToDB, busyMessage, cancellationToken);
            if (source.SaveAsCSVOnly)
            {
                SaveCSV(raptorRes.Results, source, calcParams);
            }

            // Only converted results flagged SavePath go to the report. The value -1 is passed as
            // the network id when the source has no PT network.
            _calculationService.SaveODPathReport(source, calcParams.Origins, calcParams.Destinations, raptorResult.Where(r => r.SavePath), source.HasPTNetwork ? source.PTNetworkId : -1, cancellationToken);
        }

        /// <summary>
        /// Builds the CSV text with three metadata lines, a header row, and one row per
        /// origin-destination pair. The file is written through the file writer service.
        /// </summary>
        private void SaveCSV(Dictionary<(int originId, int destId), ExtendedODPathItem> raptorResult, RaptorCalculationOptionSource source, PTCalculationParams cp)
        {
            // ToDictionary throws on duplicate Ids. The lookups below throw if a result refers to
            // an Id that is not in these lists.
            var originsIndex = cp.Origins.ToDictionary(x => x.Id);
            var destinationsIndex = cp.Destinations.ToDictionary(x => x.Id);
            // One array of journey types, excluding None, drives both the header names and the
            // per-mode values, so the columns line up in enum order.
            var journeyTypes = EnumHelper<JourneyType>.GetValues().Where(jt => jt != JourneyType.None).ToArray();

            string JourneyBreakDownsToCsvString(IReadOnlyDictionary<JourneyType, float> timeOnEachMode)
            {
                var timesInMinutes = new double[journeyTypes.Length];
                for (int i = 0; i < journeyTypes.Length; i++)
                {
                    var jt = journeyTypes[i];
                    // A mode with no recorded time is written as 0. Other times are rounded to two
                    // decimals.
                    timesInMinutes[i] = timeOnEachMode.TryGetValue(jt, out var totalTimeInMinute) ? System.Math.Round(totalTimeInMinute, 2) : 0;
                }
                return string.Join(", ", timesInMinutes);
            }
            string journeyHeaders = string.Join(", ", journeyTypes);
            var raptorResultAsCSV = new StringBuilder();
            raptorResultAsCSV.AppendLine($"Calculation Type: {source.RaptorCalculationType}");
            raptorResultAsCSV.AppendLine(source.RaptorCalculationType == RaptorCalculationType.DepartAt ? $"Depart At: {source.WorkingPeriodDepartureTime.TimeOfDay}" : $"Arrive By: {source.WorkingPeriodArrivalTime.TimeOfDay}");
            raptorResultAsCSV.AppendLine($"Calculate Path: {source.SaveODPathReport}");
            // The Matched Id column and the enhanced columns appear only when their options are
            // set. The same options control the matching values appended in each row.
            raptorResultAsCSV
            .AppendLine("OriginId, OriginXCoord, OriginYCoord, DestinationId, DestinationXCoord, DestinationYCoord" +
                (source.UseODMatching ? ", Matched Id" : "")
                + ", IsDirectWalk, Time(Minutes), Best Depart At, Best Arrive By" +
                (source.EnhancedOutput ? ", NumberOfInterchanges, TotalWaitTime, TotalWalkingTime, " + journeyHeaders : ""));
            // Rows are sorted by origin Id, then destination Id.
            foreach (var odp in raptorResult.OrderBy(x => x.Key.originId).ThenBy(x => x.Key.destId))
            {
                var o = originsIndex[odp.Key.originId];
                var d = destinationsIndex[odp.Key.destId];
                var val = odp.Value;
                string departTime = "N/A", arrivalTime = "N/A", isDirectWalk = "N/A";
                // A breakdown other than None marks a reachable pair. Best arrival is the
                // departure time plus the total journey time in minutes, rounded. IsDirectWalk is
                // true only when the breakdown is NoData.
                if (val.BreakDown != JourneyBreakDown.None)
                {
                    departTime = _tripTimeService.GetTimeString((short)val.BestDepartureTime);
                    short bestArrival = TimeUtils.Round(TimeUtils.AddMinutes(val.BestDepartureTime, val.TotalJourneyTime));
                    arrivalTime = _tripTimeService.GetTimeString(bestArrival);
                    isDirectWalk = (val.BreakDown == JourneyBreakDown.NoData).ToString();
                }
                else if (cp.ReturnAccessibleResultOnly)
                {
                    // Unreachable pairs are skipped only when ReturnAccessibleResultOnly is set.
                    // Otherwise they are written with "N/A" in the time and walk columns.
                    continue;
                }
                raptorResultAsCSV.Append($"{o.Id}, {o.XCoord}, {o.YCoord}, ");
                raptorResultAsCSV.Append($"{d.Id}, {d.XCoord}, {d.YCoord}");
                if (source.UseODMatching)
                {
                    raptorResultAsCSV.Append($", {o.MatchId}");
                }

                raptorResultAsCSV.Append($", {isDirectWalk}");
                raptorResultAsCSV.Append($", {Math.Round(val.TotalJourneyTime, 2)}, {departTime}, {arrivalTime}");
                if (source.EnhancedOutput)
                {
                    // Walk time appears twice: once as TotalWalkingTime and again among the
                    // per-mode columns, because Walk is one of the journey types.
                    raptorResultAsCSV.Append($", {val.NumberOfInterchanges}, {Math.Round(val.TotalWaitTime, 2)}, {(val.TimeOnEachMode.TryGetValue(JourneyType.Walk, out var walktotalTimeInMinute) ? Math.Round(walktotalTimeInMinute, 2) : 0)}, {JourneyBreakDownsToCsvString(val.TimeOnEachMode)}");
                }
                raptorResultAsCSV.Append(Environment.NewLine);
            }
            _fileWriterService.WriteToText(source.SaveAsCSVPath, raptorResultAsCSV.ToString(), true);
        }

        /// <summary>
        /// Seconds are dropped and HH and MM are concatenated before parsing. For example, 09:07:45
        /// becomes "0907", which parses to 907.
        /// </summary>
        private float ConvertTimeOfDayToFloat(TimeSpan time) => float.Parse(string.Format("{0:D2}{1:D2}", time.Hours, time.Minutes));

        #region IHeaderedService Members

        public void SetStatus(RowStatus status, int headerId, Contract.Data.ITRACCDbContext dbContext = null)
        {
            // Sets the status flag on the ResultHeader record with the given id, using the
            // supplied context when one is passed.
            SetRecordHeaderFlag<ResultHeader>(status, headerId, dbContext);
        }

        #endregion

    }

    /// <summary>
    /// A PTResult that also carries a best departure time as a short.
    /// </summary>
    class RaptorPTResult : PTResult
    {
        public short BestDepartureTime { get; set; }
    }
}
