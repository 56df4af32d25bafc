/*
 * Tests the result header service's choice of the X closest destinations per origin against stored
 * rows, and its static JoinResults on in-memory result sets. The first test builds origins,
 * destinations, a result header and six timed results in a TestProject. It then asks for two
 * destinations per origin under two different option sets. The second test needs no database.
 */
using System;
using System.Linq;
using System.Threading;
using Core.Common;
using Core.Common.Enumerations;
using Core.Contract.Interfaces.Spitfire;
using Core.Service.Spitfire;
using GARLELIO.Services.Data.Contract.Entities;
using Xunit;
using Entities = GARLELIO.Services.Data.Entities;

namespace Tests.Service
{
    public class ResultTests
    {
        /// <summary>
        /// Every row is under origin header 1 and destination header 1; callers set ResultHeaderId
        /// where the rows are stored.
        /// </summary>
        private static Entities.Result Result(int resultId, int origin, int destination, double? minutes) => new Entities.Result
        {
            ResultId = resultId, OriginHeaderId = 1, OriginId = origin, DestinationHeaderId = 1, DestinationId = destination, TotalJourneyTime = minutes
        };

        [Fact]
        public void The_X_closest_destinations_of_each_origin_are_its_quickest_reached_ones()
        {
            using var project = new TestProject("XClosest");
            int headerId;
            using (var context = project.Context())
            {
                context.OriginHeaders.Add(new Entities.OriginHeader { OriginHeaderId = 1, Name = "Homes", CreatedOn = DateTime.Now, Status = RowStatus.Active });
                context.DestinationHeaders.Add(new Entities.DestinationHeader { DestinationHeaderId = 1, Name = "Schools", CreatedOn = DateTime.Now, Status = RowStatus.Active });
                context.SaveChanges();
                context.Origins.Add(new Entities.Origin { OriginHeaderId = 1, OriginId = 1, Name = "Home 1" });
                context.Origins.Add(new Entities.Origin { OriginHeaderId = 1, OriginId = 2, Name = "Home 2" });
                foreach (var (id, name) in new[] { (1, "North"), (2, "South"), (3, "East") })
                    context.Destinations.Add(new Entities.Destination { DestinationHeaderId = 1, DestinationId = id, Name = name });
                // -1 is the header's ignore value, the same number used below for the unreached
                // East destination.
                var header = new Entities.ResultHeader { Name = "Bus", IgnoreValue = -1, CreatedOn = DateTime.Now, Status = RowStatus.Created };
                context.ResultHeaders.Add(header);
                context.SaveChanges();
                headerId = header.ResultHeaderId;
                // Minutes; East is not reached from home 1.
                foreach (var result in new[] { Result(1, 1, 1, 12), Result(2, 1, 2, 5), Result(3, 1, 3, -1), Result(4, 2, 1, 7), Result(5, 2, 2, 9), Result(6, 2, 3, 3) })
                {
                    result.ResultHeaderId = headerId;
                    context.Results.Add(result);
                }
                context.SaveChanges();
            }
            var service = AutofacDependencyInjector.ResolveService<IResultHeaderService>();

            // Home 1 keeps its two reached destinations and drops East at -1; home 2 keeps East
            // (3) and North (7) and drops South (9). Rows come back per origin in destination id
            // order, not by time.
            var report = service.GetXClosestDestinationResultReport(headerId, 2, 0, 500, false, true, -1);
            Assert.Equal(new[] { ("Home 1", "North", 12d), ("Home 1", "South", 5d), ("Home 2", "North", 7d), ("Home 2", "East", 3d) },
                report.Select(r => (r.OriginName, r.DestinationName, r.TotalJourneyTime.Value)));

            // Unreached destinations count when they are not left out, and the origin window (0, 1] holds home 1 only.
            report = service.GetXClosestDestinationResultReport(headerId, 2, 0, 1, false, false, -1);
            // Here -1 is home 1's lowest time, so East and South (5) are kept and North (12) is
            // dropped.
            Assert.Equal(new[] { (2, 5d), (3, -1d) }, report.Select(r => (r.DestinationId, r.TotalJourneyTime.Value)));
        }

        [Fact]
        public void Joined_results_subtract_the_second_from_the_first_per_pair_whichever_set_is_larger()
        {
            var first = new[] { Result(1, 1, 1, 10), Result(2, 2, 1, 20) };
            var second = new[] { Result(1, 1, 1, 4), Result(2, 2, 1, 25), Result(3, 3, 1, 7) };

            // Pairs are matched across the two sets: 10 - 4 = 6 for origin 1 and 20 - 25 = -5 for
            // origin 2.
            var joined = ResultHeaderService.JoinResults(first, second, -1, ComparisonModes.Subtract, true, false, CancellationToken.None);

            // A pair in one set only comes through unchanged.
            Assert.Equal(new[] { (1, 1, 6d), (2, 2, -5d), (3, 3, 7d) }, joined.Select(r => (r.ResultId, r.OriginId.Value, r.TotalJourneyTime.Value)));
            // Both subtracted rows carry -1 as their distance, the same number passed as the third
            // argument.
            Assert.All(joined.Take(2), r => Assert.Equal(-1, r.TotalJourneyDistance));
        }
    }
}
