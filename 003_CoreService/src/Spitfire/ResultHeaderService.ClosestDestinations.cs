/*
 * Builds a report of travel results for one result header and one window of origin ids. The report
 * can keep only each origin's N nearest destinations, measured by journey time or by journey
 * distance. Results are joined to their origin and destination rows inside one query. An optional
 * filter drops values marked as inaccessible, and an optional per-origin top-N cut follows it. The
 * rows are then sorted and copied into ResultReportItem objects before the database context is
 * disposed.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Core.Common.Extensions;
using Core.Common.Utilities;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using Core.Service.Extensions;
using Spitfire.Engine.Runner.SpitfireCapture;
using GARLELIO.Services.Data.Entities;

namespace Core.Service.Spitfire
{
    public partial class ResultHeaderService : HeaderedBaseService, IResultHeaderService
    {
        /// <summary>
        /// Selects origins by an id window rather than by a page number. The isDistanceResults flag
        /// picks which metric both the accessibility filter and the top-N ranking use. If
        /// numberOfRecords is zero or negative, every matching destination is returned for each
        /// origin.
        /// </summary>
        public IList<ResultReportItem> GetXClosestDestinationResultReport(int resultHeaderId, int numberOfRecords, int startOriginId, int size, bool isDistanceResults, bool returnAccessibleResultsOnly, int ignoreValue)
        {
            // The window excludes the start and includes the end: with startOriginId 100 and size
            // 50, origins 101 through 150 are read, so the next call can start at 150 without
            // overlap.
            var endOriginId = startOriginId + size;

            // Results must be fully materialized before this using block disposes the context,
            // which is why the query ends in ToList rather than returning a lazy sequence.
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Both joins are inner joins on the id and its header id, so a result with no
                // matching origin or destination row is dropped from the report. JourneyBreakDowns
                // is loaded and copied into each projected row so it travels with the result.
                var resultFilterObject = context.Results.Include(x => x.JourneyBreakDowns).Where(r => r.ResultHeaderId == resultHeaderId && r.OriginId > startOriginId && r.OriginId <= endOriginId)
                    .Join(context.Origins 
                        , result => new { OriginId = (int)result.OriginId, OriginHeaderId = (int)result.OriginHeaderId }
                        , origin => new { OriginId = origin.OriginId, OriginHeaderId = origin.OriginHeaderId }
                        , (result, origin) => new { Result = result, OriginName = origin.Name, OriginXCoord = origin.XCoord, OriginYCoord = origin.YCoord, MatchedId = origin.MatchId }) // MatchedId is property not in table, but needed for disaggregate data for the origin
                        
                    .Join(context.Destinations
                        , x => new { DestinationHeaderId = (int)x.Result.DestinationHeaderId, DestinationId = (int)x.Result.DestinationId }
                        , destination => new { DestinationHeaderId = destination.DestinationHeaderId, DestinationId = destination.DestinationId }
                        , (x, destination) => new
                        {
                            ResultHeaderId = x.Result.ResultHeaderId
                            ,
                            ResultId = x.Result.ResultId
                            ,
                            OriginId = x.Result.OriginId
                            ,
                            OriginName = x.OriginName
                            ,
                            OriginXCoord = x.OriginXCoord
                            ,
                            OriginYCoord = x.OriginYCoord
                            ,
                            DestinationId = destination.DestinationId
                            ,
                            DestinationName = destination.Name
                            ,
                            DestinationDescription = destination.Description
                            ,
                            DestinationXCoord = destination.XCoord
                            ,
                            DestinationYCoord = destination.YCoord
                            ,
                            MatchedId = x.MatchedId                            
                            ,
                            IsDirectWalk = x.Result.IsDirectWalk
                            ,
                            TotalJourneyTime = x.Result.TotalJourneyTime
                            ,
                            TotalJourneyDistance = x.Result.TotalJourneyDistance
                             ,
                            BestVisitTime = x.Result.BestVisitTime
                            ,
                            NumberOfInterchanges = x.Result.NumberOfInterchanges
                            ,
                            TotalWaitingTime = x.Result.TotalWaitingTime
                            ,
                            TotalWalkingTime = x.Result.TotalWalkingTime
                            ,
                            JourneyBreakDowns = x.Result.JourneyBreakDowns.ToList()
                        }
                );

                // apply return access filter
                if (returnAccessibleResultsOnly)
                {
                    // Runs before the top-N step so that inaccessible rows cannot take up any of
                    // an origin's N slots.
                    if (!isDistanceResults)
                    {
                        // Any result whose journey time equals ignoreValue is treated as
                        // inaccessible and removed.
                        resultFilterObject = resultFilterObject.Where(x => x.TotalJourneyTime != ignoreValue);
                    }
                    else
                    {
                        // The same rule applied to distance: rows whose distance equals
                        // ignoreValue are removed.
                        resultFilterObject = resultFilterObject.Where(x => x.TotalJourneyDistance != ignoreValue);
                    }

                }

                // grouping by origin id, numberOfRecords top by TotalJourneyTime or TotalJourneyDistance then SelectMany converts groups to flat list object
                if (numberOfRecords > 0)
                {
                    // Ranking uses the same metric as the accessibility filter above, so a time
                    // report is cut by time and a distance report by distance.
                    if (!isDistanceResults)
                    {
                   
                        // Each origin's results are sorted by ascending journey time and the first
                        // numberOfRecords are kept; with numberOfRecords 3 and five destinations
                        // at times 10, 4, 7, 12 and 4, the kept times are 4, 4 and 7. SelectMany
                        // then flattens the groups back into one sequence.
                        resultFilterObject = resultFilterObject
                        .GroupBy(g => g.OriginId)
                        .SelectMany(g => g.OrderBy(x => x.TotalJourneyTime).Take(numberOfRecords));
                    }
                    else
                    {

                        // Same per-origin cut, ranking by ascending journey distance instead of
                        // time.
                        resultFilterObject = resultFilterObject
                        .GroupBy(g => g.OriginId)
                        .SelectMany(g => g.OrderBy(x => x.TotalJourneyDistance).Take(numberOfRecords));
                    }
                
                }

                    // The final order is by origin and then by destination id, not by the ranking
                    // metric, so the nearest destination is not necessarily listed first. The
                    // steps before AsEnumerable form a single database query, while the mapping to
                    // ResultReportItem runs in memory on the rows it returns.
                    return resultFilterObject
                        .OrderBy(x => x.OriginId).ThenBy(x => x.DestinationId)                        
                    .AsNoTracking()
                    .AsEnumerable()
                    .Select(x => new ResultReportItem
                        {
                            ResultHeaderId = x.ResultHeaderId
                            ,
                            ResultId = x.ResultId
                            ,
                            OriginId = x.OriginId
                            ,
                            OriginName = x.OriginName
                            ,
                            OriginXCoord = x.OriginXCoord
                            ,
                            OriginYCoord = x.OriginYCoord
                            ,
                            DestinationId = x.DestinationId
                            ,
                            DestinationName = x.DestinationName
                            ,
                            DestinationDescription = x.DestinationDescription
                            ,
                            DestinationXCoord = x.DestinationXCoord
                            ,
                            DestinationYCoord = x.DestinationYCoord
                            ,
                            MatchedId = x.MatchedId
                            ,
                            IsDirectWalk = x.IsDirectWalk
                    ,
                            TotalJourneyTime = x.TotalJourneyTime
                    ,
                            TotalJourneyDistance = x.TotalJourneyDistance
                     ,
                            BestVisitTime = x.BestVisitTime
                    ,
                            NumberOfInterchanges = x.NumberOfInterchanges
                    ,
                            TotalWaitingTime = x.TotalWaitingTime
                    ,
                            TotalWalkingTime = x.TotalWalkingTime
                    , JourneyBreakDowns = x.JourneyBreakDowns
                        })
                    .ToList();
            }
        }

    }
}
