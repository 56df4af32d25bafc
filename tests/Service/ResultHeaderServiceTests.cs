/*
 * Tests reading stored results through the result header service: a paged result report, the
 * origins with no usable result, and the extra details of a stored PTAL run. The first two tests
 * share AddOriginsAndDestinations. It writes a fixed set of headers, origins, destinations and a
 * result header with explicit ids, then attaches the given result rows to them. The PTAL test
 * stores its run's header through the PTAL database service and marks it active in the database
 * before the result header service lists PTAL runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Basemap.IO.Contract.CIF.Lite;
using Core.Common;
using Core.Contract.Interfaces;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using GARLELIO.Services.Data.Contract.Entities;
using Xunit;
using Entities = GARLELIO.Services.Data.Entities;

namespace Tests.Service
{
    /// <summary>
    /// Result reports, non-accessible origins and PTAL run info, read through the registered result header service.
    /// </summary>
    public class ResultHeaderServiceTests
    {
        /// <summary>Origins 1-3 "O1".."O3" under header 1, destinations 1-2 "D1", "D2" under header 1, result header 1.</summary>
        private static void AddOriginsAndDestinations(TestProject project, params Entities.Result[] results)
        {
            // One context serves all three SaveChanges calls. The headers are saved before the
            // origin and destination rows that point at them, and the result header is saved
            // before its results.
            using var context = project.Context();
            context.OriginHeaders.Add(new Entities.OriginHeader { OriginHeaderId = 1, Name = "Homes", CreatedOn = DateTime.Now });
            context.DestinationHeaders.Add(new Entities.DestinationHeader { DestinationHeaderId = 1, Name = "Schools", CreatedOn = DateTime.Now });
            context.SaveChanges();
            for (var i = 1; i <= 3; i++)
                context.Origins.Add(new Entities.Origin { OriginHeaderId = 1, OriginId = i, Name = "O" + i });
            for (var i = 1; i <= 2; i++)
                context.Destinations.Add(new Entities.Destination { DestinationHeaderId = 1, DestinationId = i, Name = "D" + i });
            context.ResultHeaders.Add(new Entities.ResultHeader { ResultHeaderId = 1, Name = "OD run", OriginHeaderId = 1, DestinationHeaderId = 1, CreatedOn = DateTime.Now,
                WorkingPeriodDepartureTime = DateTime.Today, WorkingPeriodArrivalTime = DateTime.Today, WorkingPeriodReturnDepartureTime = DateTime.Today, WorkingPeriodReturnArrivalTime = DateTime.Today });
            context.SaveChanges();
            foreach (var result in results)
            {
                // The ids are overwritten here, so callers set only result, origin and destination
                // ids, and every row belongs to header 1.
                result.ResultHeaderId = 1;
                result.OriginHeaderId = 1;
                result.DestinationHeaderId = 1;
                context.Results.Add(result);
            }
            context.SaveChanges();
        }

        [Fact]
        public void Result_report_pages_are_ordered_by_origin_then_destination_and_counted_over_joined_rows()
        {
            using var project = new TestProject("ResultReport");
            AddOriginsAndDestinations(project,
                new Entities.Result { ResultId = 1, OriginId = 2, DestinationId = 1, TotalJourneyTime = 15 },
                new Entities.Result { ResultId = 2, OriginId = 1, DestinationId = 2, TotalJourneyTime = 20 },
                new Entities.Result { ResultId = 3, OriginId = 1, DestinationId = 1, TotalJourneyTime = 10 },
                // No origin 4 is stored, so this result has no report row.
                new Entities.Result { ResultId = 4, OriginId = 4, DestinationId = 1, TotalJourneyTime = 5 });
            var service = AutofacDependencyInjector.ResolveService<IResultHeaderService>();

            // In origin-then-destination order the joined rows are O1-D1 (10), O1-D2 (20) and
            // O2-D1 (15); this page holds the second and third of them.
            var page = service.GetResultReportByPage(1, 1, 2);

            Assert.Equal(new[] { ("O1", "D2", 20.0), ("O2", "D1", 15.0) }, page.Select(r => (r.OriginName, r.DestinationName, r.TotalJourneyTime.Value)));
            // The count covers only results with a stored origin and destination: three, because
            // result 4 has no origin row.
            Assert.Equal(3, service.GetResultReportCount(1));
        }

        [Fact]
        public void Origins_without_a_result_other_than_the_ignore_value_are_non_accessible()
        {
            using var project = new TestProject("NonAccessible");
            AddOriginsAndDestinations(project,
                new Entities.Result { ResultId = 1, OriginId = 1, DestinationId = 1, TotalJourneyTime = 12 },
                new Entities.Result { ResultId = 2, OriginId = 2, DestinationId = 1, TotalJourneyTime = -1 });

            // Origin 1 has 12 minutes, so it is accessible. Origin 2's only result equals the
            // ignore value -1 and origin 3 has no result, so both are returned.
            var origins = AutofacDependencyInjector.ResolveService<IResultHeaderService>().GetNonAccessibleOrigins(1, 1, -1);

            // The ids are sorted first, so the test does not depend on the order the service
            // returns them in.
            Assert.Equal(new[] { 2, 3 }, origins.OrderBy(o => o));
        }

        [Fact]
        public void A_stored_PTAL_run_shows_its_per_vehicle_catchment_and_reliability()
        {
            using var project = new TestProject("PTALInfo");
            using (var context = project.Context())
            {
                // The run refers to network 1, road network 1 and origin header 1, so these rows
                // are stored before it.
                context.PTNetworks.Add(new Entities.PTNetwork { PTNetworkId = 1, Name = "Buses and trains", CreatedOn = DateTime.Now });
                context.RoadNetworks.Add(new Entities.RoadNetwork { RoadNetworkId = 1, Name = "Roads", CreatedOn = DateTime.Now });
                context.OriginHeaders.Add(new Entities.OriginHeader { OriginHeaderId = 1, Name = "Grid", CreatedOn = DateTime.Now });
                context.SaveChanges();
            }
            var run = new PTALResultHeaderContract
            {
                Name = "PTAL run", PTNetworkId = 1, RoadNetworkId = 1, OriginHeaderId = 1, GridSize = 100,
                VehicleDistanceCatchment = new Dictionary<VehicleType, int> { [VehicleType.Bus] = 640, [VehicleType.Rail] = 960 },
                VehicleTimeReliability = new Dictionary<VehicleType, double> { [VehicleType.Bus] = 2, [VehicleType.Rail] = 0.75 },
            };
            // The run's header is stored as a PTAL calculation stores it, then made active as a finished run.
            var headerId = AutofacDependencyInjector.ResolveService<IPTALDatabaseService>().AddOrUpdateHeader(Mapper.Map<Entities.PTALResultHeaders>(run));
            using (var context = project.Context())
            {
                // Once its status is Active, GetAllPTAL below returns this run as its single
                // entry.
                context.PTALResultHeaders.Single(h => h.PTALResultHeaderId == headerId).Status = RowStatus.Active;
                context.SaveChanges();
            }
            var service = AutofacDependencyInjector.ResolveService<IResultHeaderService>();

            var info = service.GetPTALOtherInfoes(service.GetAllPTAL().Single());

            // Each dictionary prints as Type:value pairs joined by a comma and two spaces, in the
            // order the entries were added; the doubles print as 2 and 0.75.
            Assert.Equal("Bus:640,  Rail:960", info["VehicleDistanceCatchment"]);
            Assert.Equal("Bus:2,  Rail:0.75", info["VehicleTimeReliability"]);
            // GridSize is returned as text as well.
            Assert.Equal("100", info["GridSize"]);
        }
    }
}
