/*
 * Checks the network editing services against seeded projects. Each test builds stops, services
 * and routes through NetworkRows, then resolves the service under test and asserts on what it
 * reads back. The first test adds, suspends, searches and deletes a service, and lists the
 * services calling at a stop. The second adds a stop to a route, reorders the route, and checks
 * ids, sequences and distances. The third saves route stop distances twice and checks that the
 * later save replaces the set and feeds the route's distances.
 */
using System.Linq;
using Basemap.IO.Contract.CIF.Lite;
using Core.Common;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using Tests.Data;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// Editing a stored network: services, the stops of a route and the stored distances between them.
    /// </summary>
    public class NetworkEditingTests
    {
        [Fact]
        public void A_new_service_takes_the_next_id_is_found_suspended_and_deleted_and_a_stop_lists_the_services_calling()
        {
            using var project = new TestProject("Services");
            int networkId;
            using (var context = project.Context())
                networkId = new NetworkRows(context).Stops("S1", "S2", "S3").Service(1, "10").Service(2, "11")
                    .Route(1, 1, "R1", 1, 1, 2).Route(2, 1, "R2", 2, 2, 1).Route(3, 2, "R3", 1, 2, 3).Save();
            var services = AutofacDependencyInjector.ResolveService<IServiceService>();

            // Services 1 and 2 are already seeded, so the new one takes id 3.
            var added = services.AddOrUpdate(new ServiceContract { PTNetworkId = networkId, Number = "X5", OperatorId = "OP2", VehicleType = VehicleType.Coach });
            added.Suspend = true;
            services.UpdateSuspend(added);
            // The true flag limits the search to suspended services, so X5 is its single match.
            var suspended = services.Search(new ServiceContract { PTNetworkId = networkId }, true);
            var calling = services.GetStopServices(networkId, 2).OrderBy(s => s.ServiceId).ToList();
            // Deleting X5 leaves the two seeded services, as the final count shows.
            services.Delete(added);

            var x5 = Assert.Single(suspended);
            Assert.Equal((3, "X5", "OP2", VehicleType.Coach), (x5.ServiceId, x5.Number, x5.OperatorId, x5.VehicleType));
            Assert.Equal(new[] { ("10", "O,I", "R1,R2"), ("11", "O", "R3") }, calling.Select(c => (c.Number, c.Directions, c.Route)));
            // Number "1" matches both 10 and 11, so the search matches part of the number.
            Assert.Equal(new[] { "10", "11" }, services.Search(new ServiceContract { PTNetworkId = networkId, Number = "1" }).Select(c => c.Number).OrderBy(n => n));
            Assert.Equal(2, services.Search(new ServiceContract { PTNetworkId = networkId }).Count);
        }

        [Fact]
        public void A_stop_added_at_the_bottom_and_moved_to_the_top_leads_the_route_with_straight_line_distances()
        {
            using var project = new TestProject("RouteStops");
            int networkId;
            using (var context = project.Context())
                networkId = new NetworkRows(context).Stops("S1", "S2", "S3", "S4").Service(1, "10").Route(1, 1, "R1", 1, 1, 2).Route(2, 1, "R2", 1, 3).Save();
            var routeStops = AutofacDependencyInjector.ResolveService<IRouteStopsService>();

            // Stop 4 goes to the end of route 1, after stops 1 and 2.
            routeStops.AddStopToBottom(1, networkId, 4);
            var added = routeStops.GetStopsByPTNetworkIdAndRouteHeaderId(networkId, 1);
            // The array passed in is the new order, with the added stop first.
            routeStops.MoveStops(new[] { added[2], added[0], added[1] }, 1, networkId);
            var moved = routeStops.GetStopsByPTNetworkIdAndRouteHeaderId(networkId, 1);

            // The new route stop id is one past the highest of the table (21, on route 2).
            Assert.Equal(new[] { (11, 1), (12, 2), (22, 3) }, added.Select(r => (r.RouteStopId, r.StopSequence)));
            // The first stop has no distance. Each later stop has its straight-line distance from
            // the one before, summed in TotalDistance: 3000 then 1000 give totals of 3000 and
            // 4000.
            Assert.Equal(new[] { ("S4", 1, 0.0, 0.0), ("S1", 2, 3000.0, 3000.0), ("S2", 3, 1000.0, 4000.0) },
                moved.Select(r => (r.StopCode, r.StopSequence, r.DistanceFromPrevious, r.TotalDistance)));

            // The first stop of a project whose routes have none yet takes id 1.
            using var empty = new TestProject("FirstRouteStop");
            using (var context = empty.Context())
                networkId = new NetworkRows(context).Stops("S1").Service(1, "10").Route(1, 1, "R1", 1).Save();
            // No route stops are stored in this project, so the first one takes id 1 and sequence
            // 1.
            routeStops.AddStopToBottom(1, networkId, 1);
            Assert.Equal((1, 1), routeStops.GetStopsByPTNetworkIdAndRouteHeaderId(networkId, 1).Select(r => (r.RouteStopId, r.StopSequence)).Single());
        }

        [Fact]
        public void Saved_stop_distances_replace_the_route_set_and_stand_in_for_straight_lines_where_given()
        {
            using var project = new TestProject("StopDistances");
            int networkId;
            using (var context = project.Context())
                networkId = new NetworkRows(context).Stops("S1", "S2", "S3").Service(1, "10").Route(1, 1, "R1", 1, 1, 2, 3).Save();
            var distances = AutofacDependencyInjector.ResolveService<IRouteStopDistanceService>();

            // Two distances are saved and then a set of one. The single row left afterwards shows
            // that each save replaces the route's whole set.
            distances.Save(new[] { new RouteStopDistanceContract { OriginRouteStopId = 11, DestinationRouteStopId = 12, Cost = 2500 }, new RouteStopDistanceContract { OriginRouteStopId = 12, DestinationRouteStopId = 13, Cost = 9 } }, 1, networkId);
            distances.Save(new[] { new RouteStopDistanceContract { OriginRouteStopId = 11, DestinationRouteStopId = 12, Cost = 1250.456 } }, 1, networkId);
            var stored = Assert.Single(distances.GetRouteStopDistancesByRouteHeaderId(1, networkId));
            var route = AutofacDependencyInjector.ResolveService<IRouteStopsService>().GetStopsByPTNetworkIdAndRouteHeaderId(networkId, 1);

            Assert.Equal((11, 12, 1250.456), (stored.OriginRouteStopId, stored.DestinationRouteStopId, stored.Cost));
            // Stop 2 uses the saved 1250.456, rounded to 1250.46. Stop 3 has no saved distance and
            // falls back to its straight line of 1000, so the total is 2250.46.
            Assert.Equal(new[] { (0.0, 0.0), (1250.46, 1250.46), (1000.0, 2250.46) }, route.Select(r => (r.DistanceFromPrevious, r.TotalDistance)));
        }
    }
}
