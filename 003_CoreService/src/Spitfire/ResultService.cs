/*
 * Writes routing results and their per-mode journey breakdowns to the database through a bulk-copy
 * service, and reads results back joined to destinations or origins. Rows build up in a DataTable
 * and are sent whenever the row count equals the configured chunk size, then once more for the
 * remainder. InsertResultsAddMissing drives the main write. InsertResults numbers rows from 1, may
 * write journey breakdowns, and returns the next free ID. InsertMissingResults uses that ID to add
 * placeholder rows for origins with no result. The shared BulkCopyService properties
 * NumberOfRecords and NotifyProcess are set before a batch, and notifications are cleared after
 * it.
 */
namespace Core.Service.Spitfire
{
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Entity;
    using System.Linq;
    using System.Threading;
    using Contract.Controls.Notification;
    using Contract.Extensions;
    using Contract.Interfaces.Spitfire;
    using Basemap.IO.Core.Extensions;
    using Contract.Spitfire;
    using Contract.Spitfire.DataTransferObjects;
    using PointMap.Geometry;
    using global::Spitfire.Contract;
    using GARLELIO.Services.Data.Entities.Metadata;
    using Result = GARLELIO.Services.Data.Entities.Result;

    public class ResultService : BaseService, IResultService
    {
        /// <summary>
        /// Sends any pending rows and empties the table so the same columns can take the next
        /// chunk. An empty table returns early, so callers can flush unconditionally after a loop
        /// even when the last chunk was already sent.
        /// </summary>
        private void FlushBulkCopyRecords(DataTable table, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default)
        {
            if (table.Rows.Count == 0)
            {
                return;
            }
            BulkCopyService.CopyData(table, busyMessage: busyMessage, cancellationToken: cancellationToken);
            // Clearing keeps the schema but drops the rows; without it the next flush would send
            // these rows again.
            table.Rows.Clear();
        }

        /// <summary>
        /// Writes one JourneyBreakDowns row per TimeSpentOnMode entry. ResultId is derived from
        /// position so that it matches the IDs InsertResults gave the same list. For example, with
        /// three results where the second has no EnhancedOutput, rows get ResultId 1 and 3.
        /// </summary>
        private void InsertJourneyDetails(IReadOnlyList<PTResult> ptResults, ResultHeaderContract resultHeader, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default)
        {
            var resultId = 1;
            var journeyBreakDownId = 0;
            var table = BulkCopyService.CreateTable("dbo.JourneyBreakDowns");
            // The progress total counts mode entries, not results; a result without EnhancedOutput
            // adds 0.
            BulkCopyService.NumberOfRecords = ptResults.Sum(r => r.EnhancedOutput?.TimeSpentOnMode.Count ?? 0);

            foreach (var result in ptResults.WithCancellation(cancellationToken))
            {
                if (result.EnhancedOutput != null)
                {
                    foreach (var time in result.EnhancedOutput.TimeSpentOnMode.WithCancellation(cancellationToken))
                    {
                        table.Rows.Add(new GARLELIO.Services.Data.Entities.JourneyBreakDowns
                        {
                            JourneyBreakDownId = journeyBreakDownId,
                            ResultHeaderId = resultHeader.HeaderId,
                            ResultId = resultId,
                            JourneyType = (int)time.Key,
                            JourneyTime = time.Value
                        }.AsDataRow(table, cancellationToken));
                        // Flushing at exactly the chunk size, which then clears the table, keeps
                        // the count from ever passing it. If the setting were 0 or less the
                        // equality could not hold after an Add, and every row would go in the
                        // final flush.
                        if (table.Rows.Count == SettingsService.GetBulkCopyChunkSize())
                        {
                            FlushBulkCopyRecords(table, busyMessage, cancellationToken);
                        }
                    }
                }
                // This runs outside the null check so IDs stay aligned with result positions even
                // for results that have no breakdown.
                resultId++;
            }

            FlushBulkCopyRecords(table, busyMessage, cancellationToken);
        }

        /// <summary>
        /// Adds a placeholder row for each origin whose Id is not the OriginId of any result.
        /// Placeholders use DestinationId 0 and the header's IgnoreValue for distance, time,
        /// interchanges, waiting and walking. GetDemographicResultsByResultHeaderId skips them when
        /// it is given that same ignore value. ResultId continues from index: after 10 results,
        /// index is 11 and the first placeholder gets 11.
        /// </summary>
        private void InsertMissingResults(IEnumerable<global::Spitfire.Contract.Result> results, IEnumerable<BasemapPoint> origins, ResultHeaderContract resultHeader, DataTable table, int index, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default)
        {
            // The set gives fast membership tests; repeated origin IDs across results collapse to
            // one entry.
            var originIds = results.Select(x => x.OriginId).ToHashSet();
            foreach (var origin in origins.Where(o => !originIds.Contains(o.Id)).ToList().WithCancellation(cancellationToken))
            {
                table.Rows.Add(new Result
                {
                    ResultHeaderId = resultHeader.HeaderId,
                    ResultId = index++,
                    OriginHeaderId = resultHeader.OriginHeaderId,
                    OriginId = origin.Id,
                    DestinationHeaderId = resultHeader.DestinationHeaderId,
                    DestinationId = 0,
                    TotalJourneyWaitingTime = 0,
                    TotalJourneyDistance = resultHeader.IgnoreValue,
                    TotalJourneyTime = resultHeader.IgnoreValue,
                    IsDirectWalk = false,
                    Location = $"Point({origin.XCoord} {origin.YCoord})".ToDbGeometry(),
                    NumberOfInterchanges = resultHeader.IgnoreValue,
                    TotalWaitingTime = resultHeader.IgnoreValue,
                    TotalWalkingTime = resultHeader.IgnoreValue
                }.AsDataRow(table, cancellationToken));

                if (table.Rows.Count == SettingsService.GetBulkCopyChunkSize())
                {
                    FlushBulkCopyRecords(table, busyMessage, cancellationToken);
                }
            }
            // The table comes from InsertResults, which already flushed it, so only the
            // placeholder rows are sent here.
            FlushBulkCopyRecords(table, busyMessage, cancellationToken);
        }

        /// <summary>
        /// Writes one Result row per result in list order with ResultId 1 to n and returns n + 1.
        /// Every OriginId must exist in origins, or the dictionary lookup throws
        /// KeyNotFoundException. Duplicate origin IDs make ToDictionary throw ArgumentException.
        /// </summary>
        private int InsertResults(IReadOnlyList<global::Spitfire.Contract.Result> results, IEnumerable<BasemapPoint> origins, ResultHeaderContract resultHeader, DataTable table, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default)
        {
            var index = 1;
            var originCoords = origins.ToDictionary(o => o.Id, o => o);

            // The caller sets this too. InsertJourneyDetails replaces it with the mode-entry count
            // when enhanced output is on.
            BulkCopyService.NumberOfRecords = results.Count;

            foreach (var result in results.WithCancellation(cancellationToken))
            {
                var ptResult = result as PTResult;
                // BestVisitTime is filled only for RAPTOR results whose breakdown is not Walk;
                // every other result stores null.
                int? bestDepartureTime = null;
                var raptorPtResult = result as RaptorPTResult;
                if (raptorPtResult != null && raptorPtResult.JourneyBreakDown != JourneyBreakDown.Walk)
                {
                    bestDepartureTime = raptorPtResult.BestDepartureTime;
                }
                var resultEntity = new Result
                {
                    ResultHeaderId = resultHeader.HeaderId,
                    ResultId = index,
                    OriginHeaderId = resultHeader.OriginHeaderId,
                    OriginId = result.OriginId,
                    DestinationHeaderId = resultHeader.DestinationHeaderId,
                    DestinationId = result.DestinationId,
                    TotalJourneyWaitingTime = 0,
                    TotalJourneyDistance = result.TotalJourneyDistance,
                    TotalJourneyTime = result.TotalJourneyTime,
                    IsDirectWalk = result.IsDirectWalk,
                    Location = $"Point({originCoords[result.OriginId].XCoord} {originCoords[result.OriginId].YCoord})".ToDbGeometry(),
                    NumberOfInterchanges = ptResult?.EnhancedOutput?.NumberOfInterchanges ?? resultHeader.IgnoreValue,
                    TotalWaitingTime = ptResult?.EnhancedOutput?.TotalWaitingTime ?? resultHeader.IgnoreValue,
                    TotalWalkingTime = ptResult?.TotalWalkTime ?? resultHeader.IgnoreValue,
                    BestVisitTime = bestDepartureTime
                };

                table.Rows.Add(resultEntity.AsDataRow(table, cancellationToken));

                index++;
                if (table.Rows.Count == SettingsService.GetBulkCopyChunkSize())
                {
                    FlushBulkCopyRecords(table, busyMessage, cancellationToken);
                }
            }
            FlushBulkCopyRecords(table, busyMessage, cancellationToken);
            // Cast throws InvalidCastException if any result is not a PTResult, so enhanced output
            // requires every result to be one.
            if (resultHeader.EnhancedOutput)
            {
                InsertJourneyDetails(results.Cast<PTResult>().ToList(), resultHeader, busyMessage, cancellationToken);
            }

            return index;
        }

        /// <summary>
        /// Joins the header's results to destinations on both destination header ID and destination
        /// ID. The cost is distance or time according to isDistanceResult. Rows whose chosen cost
        /// equals ignoreValue are dropped first, which excludes placeholders when the header's
        /// ignore value is passed.
        /// </summary>
        public IList<DemographicResultContractDto> GetDemographicResultsByResultHeaderId(int headerId, int ignoreValue, bool isDistanceResult)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {

                var results = context.Results.Where(x => x.ResultHeaderId == headerId && (isDistanceResult ? x.TotalJourneyDistance != ignoreValue : x.TotalJourneyTime != ignoreValue));

                return results
                    .Join(context.Destinations, result => new { DestinationHeaderId = (int)result.DestinationHeaderId, DestinationId = (int)result.DestinationId }, destination => new { destination.DestinationHeaderId, destination.DestinationId },
                        (result, destination) => new DemographicResultContractDto { DestinationId = result.DestinationId.Value, DestinationName = destination.Name, OriginId = result.OriginId.Value, TotalJourneyCost = isDistanceResult ? result.TotalJourneyDistance.Value : result.TotalJourneyTime.Value })
                    .ToList();
            }
        }

        /// <summary>
        /// Joins on DestinationId alone, within the given destination header. A destination
        /// therefore appears once per matching result row, and duplicates are returned as is.
        /// </summary>
        public IEnumerable<DestinationContract> GetResultHeaderDestinations(int resultHeaderId, int destinationHeaderId)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var results = context.Results.AsNoTracking().Where(x => x.ResultHeaderId == resultHeaderId);

                var destinations = context.Destinations.Where(x => x.DestinationHeaderId == destinationHeaderId);

                var resultDestinations = results.Where(x => x.ResultHeaderId == resultHeaderId).Join(destinations, result => result.DestinationId, destination => destination.DestinationId,
                    (result, destination) => new DestinationContract()
                    {
                        DestinationId = destination.DestinationId,
                        Name = destination.Name
                    })
                    .ToList();

                return resultDestinations;
            }
        }

        /// <summary>
        /// Bulk-inserts existing entities under resultHeaderId and overwrites ResultHeaderId on
        /// each caller-supplied entity. Count() enumerates the sequence once before the loop, so a
        /// lazy sequence is evaluated twice.
        /// </summary>
        public void InsertRange(IEnumerable<Result> results, int resultHeaderId, bool notifyProcess = true, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default)
        {
            BulkCopyService.NotifyProcess = notifyProcess;
            var table = BulkCopyService.CreateTable("dbo.Result");
            BulkCopyService.NumberOfRecords = results.Count();

            foreach (var result in results.WithCancellation(cancellationToken))
            {
                result.ResultHeaderId = resultHeaderId;
                table.Rows.Add(new Result
                {
                    ResultHeaderId = result.ResultHeaderId,
                    ResultId = result.ResultId,
                    OriginHeaderId = result.OriginHeaderId,
                    OriginId = result.OriginId,
                    DestinationHeaderId = result.DestinationHeaderId,
                    DestinationId = result.DestinationId,
                    TotalJourneyWaitingTime = result.TotalJourneyWaitingTime,
                    TotalJourneyDistance = result.TotalJourneyDistance,
                    TotalJourneyTime = result.TotalJourneyTime,
                    IsDirectWalk = result.IsDirectWalk,
                    Location = result.LocationGeometry.ToDbGeometry(),
                    NumberOfInterchanges = result.NumberOfInterchanges,
                    TotalWaitingTime = result.TotalWaitingTime,
                    TotalWalkingTime = result.TotalWalkingTime
                }.AsDataRow(table, cancellationToken));

                // The chunk size is read on every row, so the setting is consulted per insert
                // rather than once per call.
                var chunkSize = SettingsService.GetBulkCopyChunkSize();
                if (table.Rows.Count == chunkSize)
                {
                    BulkCopyService.CopyData(table, busyMessage: busyMessage, cancellationToken: cancellationToken);
                    table.Rows.Clear();
                }
            }
            // Sends the final partial chunk. A batch that is an exact multiple of the chunk size
            // leaves nothing to send.
            if (table.Rows.Count > 0)
            {
                BulkCopyService.CopyData(table, busyMessage: busyMessage, cancellationToken: cancellationToken);
            }
            // Runs after all copies so progress notifications end with this batch.
            BulkCopyService.ClearNotifications();
        }

        public void InsertResultsAddMissing(IReadOnlyList<global::Spitfire.Contract.Result> results, IEnumerable<BasemapPoint> origins, ResultHeaderContract resultHeader, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default)
        {
            var table = BulkCopyService.CreateTable("dbo.Result");
            BulkCopyService.NumberOfRecords = results.Count;

            // Results must be written first because the returned index is where placeholder IDs
            // start.
            var index = InsertResults(results, origins, resultHeader, table, busyMessage, cancellationToken);

            // Placeholders are added only when the header is neither origin-destination matching
            // nor limited to accessible results.
            if (!resultHeader.IsODMatching && !resultHeader.ReturnAccessibleResultOnly)
            {
                InsertMissingResults(results, origins, resultHeader, table, index, busyMessage, cancellationToken);
            }
            BulkCopyService.ClearNotifications();
        }

        public IEnumerable<OriginContract> SearchInOrigins(int resultHeaderId, OriginContract searchParams)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Find returns null for an unknown header ID, which makes this line throw
                // NullReferenceException.
                var headerId = context.ResultHeaders.Find(resultHeaderId).OriginHeaderId;
                var origins = context.Origins.AsNoTracking().Where(x => x.OriginHeaderId == headerId);
                if (!string.IsNullOrEmpty(searchParams.Name))
                {
                    origins = origins.Where(x => x.Name.Contains(searchParams.Name));
                }
                // A coordinate filter applies only when it is positive, so 0 or negative means the
                // coordinate is not filtered on; Suspend is always matched.
                if (searchParams.XCoord > 0)
                {
                    origins = origins.Where(x => x.XCoord == searchParams.XCoord);
                }
                if (searchParams.YCoord > 0)
                {
                    origins = origins.Where(x => x.YCoord == searchParams.YCoord);
                }
                origins = origins.Where(x => x.Suspend == searchParams.Suspend);

                // Joins on OriginId alone, so an origin is returned once for each result row it
                // has, placeholder rows included.
                var originsResult = context.Results.Where(x => x.ResultHeaderId == resultHeaderId)
                    .Join(origins, result => result.OriginId, origin => origin.OriginId, (result, origin) => origin);
                return OriginService.GetOriginContracts(originsResult.ToList());
            }
        }
    }
}
