/*
 * Seeds a network with three stops, one service, and two routes over the same stops in opposite
 * directions. It recounts the network with UpdateNumberOfItems, then reads the counters back from
 * the stored network row.
 */
using System;
using System.Linq;
using Core.Common;
using Core.Contract.Interfaces.Spitfire;
using Tests.Data;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// PTNetworkService.UpdateNumberOfItems recounts a network's stored rows into its header's counters.
    /// </summary>
    public class PTNetworkCountTests
    {
        [Fact]
        public void Recount_of_a_network_with_two_routes_counts_its_stops_directions_routes_and_services()
        {
            using var project = new TestProject("Counts");
            int networkId;
            using (var context = project.Context())
                networkId = new NetworkRows(context, "Bus network").Stops("S1", "S2", "S3").Service(1, "42")
                    .Route(1, 1, "42O", 1, 1, 2, 3).Route(2, 1, "42I", 2, 3, 2, 1).Save();

            // The recount writes its counters to the stored row, which is read through a new
            // context below.
            AutofacDependencyInjector.ResolveService<IPTNetworkService>().UpdateNumberOfItems(networkId);

            using (var context = project.Context())
            {
                // Two routes, one service and no trips give 2, 1, 0 and 0. Stops and directions
                // both count three stored rows.
                var stored = context.PTNetworks.Single(n => n.PTNetworkId == networkId);
                // NetworkRows stores three directions (outbound, inbound, circular).
                Assert.Equal((3, 3, 2, 1, 0, 0), (stored.NumberOfStops, stored.NumberOfRouteDirections, stored.NumberOfRouteHeaders, stored.NumberOfServices, stored.NumberOfTripHeaders, stored.NumberOfTripTimes));
            }
        }
    }
}
