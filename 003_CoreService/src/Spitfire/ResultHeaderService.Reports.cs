/*
 * Read-only lookups and reporting helpers for result headers. Each database method opens its own
 * context for the active project and materializes its query before that context is disposed.
 * GetResultReportContracts joins result rows to their origin and destination to build flat report
 * rows. GetMinMaxValidValue works on value pairs already in memory. CompareResults hands off to a
 * PTAL or an OD comparison depending on the calculation mode.
 */
using Core.Common.Enumerations;
using Core.Contract.Controls;
using Core.Contract.Controls.Notification;
using Core.Contract.Data;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.ObservableObjects;
using Microsoft.SqlServer.Types;
using MoreLinq;
using Spitfire.Contract;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using System.Windows;
using GARLELIO.Services.Data.Entities;

namespace Core.Service.Spitfire
{
    public partial class ResultHeaderService : HeaderedBaseService, IResultHeaderService
    {
        #region Public methods

        public int GetMaximumOriginId(int originHeaderId)
        {
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
                return dbContext.Origins.Where(o => o.OriginHeaderId == originHeaderId).Max(x => (int?)x.OriginId) ?? 0;
        }

        public IEnumerable<ResultReportContract> GetResultReportContracts(int resultHeaderId)
        {
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Both joins are inner joins matching on the id together with its header id.
                // Result rows without a matching origin or destination are left out of the report,
                // and a match needs both key parts to agree.
                var query = dbContext.Results
                            .AsNoTracking()
                            .Where(x => x.ResultHeaderId == resultHeaderId)
                            .Join(dbContext.Origins,
                                result => new { OriginId = result.OriginId.Value, OriginHeaderId = result.OriginHeaderId.Value },
                                origin => new { origin.OriginId, OriginHeaderId = origin.OriginHeaderId },
                                (result, origin) => new
                                {
                                    origin.Name,
                                    result.ResultHeaderId,
                                    result.OriginId,
                                    result.ResultId,
                                    result.DestinationId,
                                    result.OriginXCoord,
                                    result.OriginYCoord,
                                    result.TotalJourneyDistance,
                                    result.TotalJourneyTime,
                                    result.DestinationHeaderId
                                })
                            .Join(dbContext.Destinations,
                                intermediate => new
                                {
                                    DestinationId = intermediate.DestinationId.Value,
                                    DestinationHeaderId = intermediate.DestinationHeaderId.Value
                                },
                                destination => new
                                {
                                    destination.DestinationId,
                                    DestinationHeaderId = destination.DestinationHeaderId
                                },
                                (intermediate, destination) => new ResultReportContract
                                {
                                    OriginName = intermediate.Name,
                                    ResultHeaderId = intermediate.ResultHeaderId,
                                    OriginId = intermediate.OriginId,
                                    ResultId = intermediate.ResultId,
                                    DestinationDescription = destination.Description,
                                    DestinationId = intermediate.DestinationId,
                                    DestinationName = destination.Name,
                                    DestinationXCoord = destination.XCoord,
                                    DestinationYCoord = destination.YCoord,
                                    OriginXCoord = intermediate.OriginXCoord,
                                    OriginYCoord = intermediate.OriginYCoord,
                                    TotalJourneyDistance = intermediate.TotalJourneyDistance,
                                    TotalJourneyTime = intermediate.TotalJourneyTime
                                });

                // ToList runs the query while the context is still open. Returning the deferred
                // query would leave it bound to a disposed context.
                return query.ToList();
            }
        }

        public Tuple<double, double> GetMinMaxValidValue(IEnumerable<Tuple<double, double>> results, AccessibilityType accessibilityType, CalculationType calculationType, CalculationMode calculationMode, double ignoreValue)
        {
            // The calculation settings decide which half of each pair is measured: Item2 for
            // distance results, Item1 otherwise.
            var isDistanceResult = IsDistanceResult(accessibilityType, calculationType, calculationMode);
            // Pairs whose chosen value exactly equals ignoreValue are dropped before min and max
            // are taken. For example, with ignoreValue -1 on a non-distance result, (5,10),
            // (-1,20) and (8,-1) keep (5,10) and (8,-1), giving (5, 8).
            var result = isDistanceResult
                ? results.Where(r => r.Item2 != ignoreValue).ToArray()
                : results.Where(r => r.Item1 != ignoreValue).ToArray();
            Func<Tuple<double, double>, double> value = r => isDistanceResult ? r.Item2 : r.Item1;
            // When every pair is filtered out, both bounds come back as ignoreValue, so callers
            // still get a tuple rather than an exception.
            return new Tuple<double, double>(result.Any() ? result.Min(value) : ignoreValue, result.Any() ? result.Max(value) : ignoreValue);
        }

        public IEnumerable<string> AnyResultByOriginId(int originHeaderId)
        {
            // Returns the names of every result header built on this origin header. The list is
            // empty when none use it.
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
                return dbContext.ResultHeaders.Where(x => x.OriginHeaderId == originHeaderId).Select(x => x.Name).ToList();
        }

        public IEnumerable<string> AnyResultByDestinationId(int destinationHeaderId)
        {
            // Same as the origin lookup, but keyed on the destination header.
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
                return dbContext.ResultHeaders.Where(x => x.DestinationHeaderId == destinationHeaderId).Select(x => x.Name).ToList();
        }

        public bool HasMoreThanXDestinations(int headerId, int countOfDestinations)
        {
            // DistinctBy comes from MoreLinq and works on IEnumerable, so the header's result rows
            // are read and deduplicated by DestinationId in memory. The check is strictly greater
            // than: 5 distinct destinations with countOfDestinations 5 gives false.
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
                return dbContext.Results.Where(x => x.ResultHeaderId == headerId).DistinctBy(result => result.DestinationId).Count() > countOfDestinations;
        }

        public void CompareResults(ResultComparisonArgs args, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default)
        {
            // Only PTAL mode takes the PTAL comparison path and returns early. Every other mode
            // falls through to the OD comparison, which receives the same busy message and
            // cancellation token.
            if (args.CalculationMode == Core.Common.Enumerations.CalculationMode.Ptal)
            {
                ComparePTALResults(args, busyMessage, cancellationToken);
                return;
            }
            CompareODResults(args, busyMessage, cancellationToken);
        }

        #endregion
    }
}
