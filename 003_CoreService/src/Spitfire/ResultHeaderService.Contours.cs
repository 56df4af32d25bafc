/*
 * Reads contour data for a result header from the active project's database. It returns per-origin
 * accessibility index values with origin coordinates, journey-time results for one origin within a
 * time limit with destination names, results filtered by destination ids through a stored
 * procedure, and origins that have no counted result. Each method opens its own context from
 * DbContextFactory and builds its list before the context is disposed, so callers receive
 * in-memory data and the methods share no state.
 */
using Core.Contract.Data;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using GARLELIO.Services.Data.Entities;

namespace Core.Service.Spitfire
{
    public partial class ResultHeaderService : HeaderedBaseService, IResultHeaderService
    {
        /// <summary>
        /// Returns ids of the origin header's origins that have no result in the result header, not
        /// counting results whose TotalJourneyTime equals ignoreValue. For example, an origin whose
        /// only results carry ignoreValue is returned. The subquery sits inside the Where, so the
        /// whole filter is one database query.
        /// </summary>
        public IEnumerable<int> GetNonAccessibleOrigins(int oridinHeaderId, int resultHeaderId, int ignoreValue)
        {
            using (var ctx = DbContextFactory.CreateContextBasedonActiveProject())
            {
                return ctx.Origins.Where(x => x.OriginHeaderId == oridinHeaderId)
                          .Where(origin => !ctx.Results.Where(x => x.ResultHeaderId == resultHeaderId && x.TotalJourneyTime != ignoreValue).Select(x => x.OriginId).Contains(origin.OriginId))
                          .Select(origin => origin.OriginId).Distinct().ToList();
            }
        }
        /// <summary>
        /// Get the result for contour
        /// </summary>
        public IEnumerable<BaseVisualReportItem> GetPTALResultForContour(int resultHeaderId, int originHeaderId)
        {
            using (ITRACCDbContext context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // The join key pairs each result's OriginId with the given originHeaderId, so
                // results match only origins of that header. XCoord and YCoord are read with
                // .Value, which assumes both are set.
                List<BaseVisualReportItem> reportItems =
                    context.PTALResults.Where(s => s.PTALResultHeaderId == resultHeaderId).Join(
                            context.Origins, result => new { result.OriginId, OriginHeaderId = originHeaderId }, origin => new { origin.OriginId, origin.OriginHeaderId },
                            (result, origin) => new BaseVisualReportItem
                            {
                                Value = result.TotalAccessibilityIndex,
                                OriginId = origin.OriginId,
                                OriginXCoord = origin.XCoord.Value,
                                OriginYCoord = origin.YCoord.Value
                            })
                        .AsParallel().ToList();

                return reportItems;
            }
        }

        /// <summary>
        /// Get the result for contour
        /// </summary>
        public IEnumerable<BasicResult> GetBasicResultForContour(int resultHeaderId, int originId, double time)
        {
            using (ITRACCDbContext context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // First throws if no header has this id. A header without a destination header
                // yields an empty list and runs no result query.
                int? destinationHeaderId = context.ResultHeaders.First(x => x.ResultHeaderId == resultHeaderId).DestinationHeaderId;
                if (!destinationHeaderId.HasValue)
                    return new List<BasicResult>();
                // The time limit is inclusive: with time 30, a result of exactly 30 is kept.
                var results = context.Results.Where(x => x.ResultHeaderId == resultHeaderId).Where(x => x.OriginId == originId)
                    .Where(x => x.TotalJourneyTime <= time);
                var destinations = context.Destinations.Where(x => x.DestinationHeaderId == destinationHeaderId.Value);
                // The inner join keeps only results whose destination belongs to the header's
                // destination set, which supplies the destination name.
                return results.Join(destinations, result => result.DestinationId.Value, destination => destination.DestinationId,
                    (result, destination) => new BasicResult()
                    {
                        DestinationId = result.DestinationId.Value,
                        DestinationName = destination.Name,
                        OriginId = result.OriginId.Value,
                        OriginXCoord = result.OriginXCoord.Value,
                        OriginYCoord = result.OriginYCoord.Value,
                        Value = result.TotalJourneyTime.Value
                    }).ToList();
            }
        }

        public IEnumerable<BasicResult> GetBasicResultForContour(int resultHeaderId, List<int> destinationIds, bool withDestinationInfo, CancellationToken cancellationToken)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                using (context.Database.Connection)
                {
                    context.Database.Connection.Open();
                    using (var cmd = context.Database.Connection.CreateCommand())
                    {
                        // A null context timeout becomes 0, which ADO.NET treats as no time limit.
                        cmd.CommandTimeout = context.Database.CommandTimeout ?? 0;
                        cmd.CommandText = "usp_BasicResultForContour";
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        cmd.Parameters.Add(new SqlParameter($"ResultHeaderId", resultHeaderId));
                        // Destination ids are sent as one joined string, so [4, 7, 9] becomes
                        // "4,7,9", split by the procedure using the Delimiter parameter. A null or
                        // empty list sends a null value instead.
                        cmd.Parameters.Add(destinationIds != null && destinationIds.Any() ?
                            new SqlParameter($"DestinationIds", string.Join(",", destinationIds.ToArray())) :
                            new SqlParameter($"DestinationIds", null));

                        cmd.Parameters.Add(new SqlParameter("WithDestinationInfo", withDestinationInfo));
                        cmd.Parameters.Add(new SqlParameter("Delimiter", ","));

                        // Blocking on Result makes this call synchronous; the token can still
                        // cancel execution. A null mapping result becomes an empty list.
                        using (var reader = cmd.ExecuteReaderAsync(cancellationToken).Result)
                            return reader.MapToList<BasicResult>() ?? new List<BasicResult>();
                    }
                }
            }
        }
    }
}
