using System;
using System.Linq;
using Core.Common;
using Core.Contract.Interfaces.Spitfire;
using Basemap.IO.Contract.CIF.Lite;
using Xunit;
using Entities = GARLELIO.Services.Data.Entities;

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
            {
                var network = new Entities.PTNetwork { Name = "Bus network", CreatedOn = DateTime.Now };
                context.PTNetworks.Add(network);
                context.SaveChanges();
                networkId = network.PTNetworkId;
                for (var i = 1; i <= 3; i++)
                    context.Stops.Add(new Entities.Stop { PTNetworkId = networkId, StopId = i, Code = "S" + i, Name = "Stop " + i });
                context.Services.Add(new Entities.Service { PTNetworkId = networkId, ServiceId = 1, Number = "42", OperatorId = "OP1", VehicleType = (int)VehicleType.Bus, ImportedDate = DateTime.Now });
                context.RouteDirections.Add(new Entities.RouteDirection { PTNetworkId = networkId, RouteDirectionId = 1, Name = "O" });
                context.RouteDirections.Add(new Entities.RouteDirection { PTNetworkId = networkId, RouteDirectionId = 2, Name = "I" });
                context.RouteHeaders.Add(new Entities.RouteHeader { PTNetworkId = networkId, RouteHeaderId = 1, ServiceId = 1, RouteDirectionId = 1, Code = "42O" });
                context.RouteHeaders.Add(new Entities.RouteHeader { PTNetworkId = networkId, RouteHeaderId = 2, ServiceId = 1, RouteDirectionId = 2, Code = "42I" });
                context.SaveChanges();
            }

            AutofacDependencyInjector.ResolveService<IPTNetworkService>().UpdateNumberOfItems(networkId);

            using (var context = project.Context())
            {
                var stored = context.PTNetworks.Single(n => n.PTNetworkId == networkId);
                Assert.Equal((3, 2, 2, 1, 0, 0), (stored.NumberOfStops, stored.NumberOfRouteDirections, stored.NumberOfRouteHeaders, stored.NumberOfServices, stored.NumberOfTripHeaders, stored.NumberOfTripTimes));
            }
        }
    }
}
