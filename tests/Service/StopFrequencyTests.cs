using System;
using System.Linq;
using Basemap.IO.Contract.CIF.Lite;
using Core.Common;
using Core.Common.Enum;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Interfaces.StopFrequency;
using Core.Contract.Params;
using Tests.Data;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// Stop frequencies per hour band (700 to 900 on a Monday, buses) and the calculation network built from them.
    /// </summary>
    public class StopFrequencyTests
    {
        /// <summary>
        /// Stops S1..S4 (S3 suspended, S4 unserved); bus services 1 and 2, train service 3. Monday trips: T1 705/715,
        /// T3 805/815 and T5 830/825 (runs backwards) on route 1 (S1, S2) of service 1; T4 740/750 on route 2 (S1, S3)
        /// of service 2; T7 by train at 740. T6 of service 1 runs on Tuesdays only.
        /// </summary>
        private static int Network(TestProject project)
        {
            using var context = project.Context();
            var rows = new NetworkRows(context).Stops("S1", "S2", "S3", "S4")
                .Service(1, "10").Service(2, "20").Service(3, "30", vehicleType: VehicleType.Train)
                .Route(1, 1, "R1", 1, 1, 2).Route(2, 2, "R2", 1, 1, 3).Route(3, 3, "R3", 1, 1, 2)
                .Trip(1, 1, "1000000", (1, 705), (2, 715)).Trip(3, 1, "1000000", (1, 805), (2, 815)).Trip(5, 1, "1000000", (1, 830), (2, 825))
                .Trip(4, 2, "1000000", (1, 740), (3, 750)).Trip(6, 1, "0100000", (1, 720), (2, 730)).Trip(7, 3, "1000000", (1, 740), (2, 750));
            context.Stops.Local.Single(s => s.StopId == 3).Suspend = true;
            return rows.Save();
        }

        [Fact]
        public void A_stop_frequency_is_its_lowest_hour_band_by_busiest_service_or_by_all_services_together()
        {
            using var project = new TestProject("StopFrequency");
            var networkId = Network(project);
            var service = AutofacDependencyInjector.ResolveService<IStopFrequencyService>();

            // S1: 700 band service 1 once (705), service 2 once (740); 800 band service 1 twice (805, 830).
            // S2: service 1 once at 715, twice at 815 and 825.
            var byService = service.GetStopsFrequency(networkId, DaysEnum.Mon, 700, 900, new[] { VehicleType.Bus }, StopFrequencyTypeEnum.ByService);
            var combined = service.GetStopsFrequency(networkId, DaysEnum.Mon, 700, 900, new[] { VehicleType.Bus }, StopFrequencyTypeEnum.ByCombinedStops);

            Assert.Equal(new[] { ("S1", 1), ("S2", 1), ("S4", 0) }, byService.OrderBy(s => s.StopId).Select(s => (s.Code, s.Frequency)));
            Assert.Equal(new[] { ("S1", 2), ("S2", 1), ("S4", 0) }, combined.OrderBy(s => s.StopId).Select(s => (s.Code, s.Frequency)));
        }

        [Fact]
        public void The_calculation_network_keeps_active_stops_and_forward_trips_of_services_calling_every_hour()
        {
            using var project = new TestProject("CalculationNetwork");
            var networkId = Network(project);
            var ptParams = new LoadPTNetworkRoutesParams(networkId, DayOfWeek.Monday, 700, 900, new[] { VehicleType.Bus }, 0, false, null, true, 1, new int[0]);

            var network = AutofacDependencyInjector.ResolveService<IPTNetworkService>().GetCalculationPtNetwork(ptParams);

            // T4 keeps only its S1 call (S3 is suspended), where service 2 has no call in the 800 band; T5 runs backwards.
            Assert.Equal(new[] { "S1", "S2", "S4" }, network.Stops.OrderBy(s => s.StopId).Select(s => s.Code));
            Assert.Equal(new[] { 1, 3 }, network.TripHeaders.Select(t => t.TripHeaderId).OrderBy(id => id));
            Assert.Equal(new[] { 11, 12, 31, 32 }, network.TripTimes.Select(t => t.TripTimeId));
            Assert.Equal((2, 715), (network.TripTimes[0].NextStopId, network.TripTimes[0].NextStopArrivalTime));
        }
    }
}
