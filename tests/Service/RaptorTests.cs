using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Core.Common;
using Core.Common.Enumerations;
using Core.Contract;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire.Sources;
using PointMap.Geometry;
using Spitfire.Contract;
using Spitfire.Contract.Tables;
using GARLELIO.Services.Data.Contract.Entities;
using Xunit;

namespace Tests.Service
{
    public class RaptorTests
    {
        private static TimetableTrip Trip(int id, string service, int from, float depart, int to, float arrive) => new TimetableTrip
        {
            TripHeaderId = id, ServiceNumber = service,
            StopTimes = { new TimetableStopTime { StopId = from, Arrival = depart, Departure = depart }, new TimetableStopTime { StopId = to, Arrival = arrive, Departure = arrive } }
        };

        [Fact]
        public void A_depart_at_journey_with_one_interchange_is_timed_from_the_latest_departure_and_written_as_csv()
        {
            using var project = new TestProject("Raptor");
            // Stops A, B and C lie 5 km apart; bus 1 runs A 08:05 - B 08:20, bus 2 runs B 08:25 - C 08:40 (minutes after midnight).
            var calcParams = new PTCalculationParams
            {
                Timetable = new Timetable
                {
                    Stops = { new TimetableStop { StopId = 1, Name = "A", XCoord = 0, YCoord = 0 }, new TimetableStop { StopId = 2, Name = "B", XCoord = 5000, YCoord = 0 }, new TimetableStop { StopId = 3, Name = "C", XCoord = 5000, YCoord = 5000 } },
                    Trips = { Trip(11, "1", 1, 485, 2, 500), Trip(12, "2", 2, 505, 3, 520) }
                },
                // 60 m to A and 120 m from C at 1 m/s: one minute and two minutes of walking.
                Origins = new List<BasemapPoint> { new BasemapPoint(0, 60) { Id = 1 } },
                Destinations = new List<BasemapPoint> { new BasemapPoint(5000, 5120) { Id = 1 } },
                WalkSpeed = 1,
                CalculateEnhancedOutput = true,
            };
            var source = new RaptorCalculationOptionSource(new RaptorCalculationSettings())
            {
                RaptorCalculationType = RaptorCalculationType.DepartAt,
                WorkingPeriodDepartureTime = new DateTime(2024, 3, 4, 8, 0, 0),
                EnhancedOutput = true,
                SaveAsCSVOnly = true,
                SaveAsCSVPath = Path.Combine(Path.GetTempPath(), $"raptor-{Guid.NewGuid():N}.csv"),
                OriginHeaderId = 1,
                DestinationHeaderId = 1,
            };
            try
            {
                // The CSV is then opened in the desktop's program for it; a machine with no such program refuses that last step.
                var error = Record.Exception(() => AutofacDependencyInjector.ResolveService<IRaptorIntegrationService>().RunRaptorCalculation(source, calcParams));
                Assert.True(error == null || error.InnerException is Win32Exception, error?.ToString());

                // Leave at 08:04 to catch bus 1, wait 5 minutes at B, walk from C to arrive at 08:42: 38 minutes, one interchange.
                var row = File.ReadAllLines(source.SaveAsCSVPath).SkipWhile(l => !l.StartsWith("OriginId")).Skip(1).Single();
                Assert.StartsWith("1, 0, 60, 1, 5000, 5120, False, 38, 08:04, 08:42, 1, 5, 1, ", row);
                using var context = project.Context();
                var header = context.ResultHeaders.Single();
                Assert.Equal(RowStatus.Created, header.Status);
                Assert.Equal(new[] { (11, 1), (12, 1) }, context.ServiceUsages.Where(u => u.ResultHeaderId == header.ResultHeaderId).OrderBy(u => u.TripHeaderId).AsEnumerable().Select(u => (u.TripHeaderId, u.Frequency)));
                Assert.Empty(context.Results);
            }
            finally
            {
                File.Delete(source.SaveAsCSVPath);
            }
        }
    }
}
