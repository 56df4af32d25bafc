/*
 * Builds a small route network in a fresh TestProject and reads it back through the route header
 * service resolved from the Autofac container. AddNetwork opens and disposes its own context and
 * returns the network id that both tests pass to the service. The first test lists the routes of
 * service 1 and checks how each direction letter and the vehicle type come back. The second
 * suspends route 1 by sending the edited route back through AddOrUpdate, then lists the suspended
 * routes of the whole network.
 */
using System;
using System.Linq;
using Basemap.IO.Contract.CIF.Lite;
using Core.Common;
using Core.Contract.Interfaces.Spitfire;
using Xunit;
using Entities = GARLELIO.Services.Data.Entities;

namespace Tests.Service
{
    /// <summary>
    /// Route lists of the route and timetable editors, read through the registered route header service.
    /// </summary>
    public class RouteHeaderServiceTests
    {
        /// <summary>
        /// Stores two services (a bus and a tram), two route directions and three route headers,
        /// all with fixed ids under one new network. Only route 3 is stored suspended, so any other
        /// suspended route must come from a later update.
        /// </summary>
        private static int AddNetwork(TestProject project)
        {
            using var context = project.Context();
            var network = new Entities.PTNetwork { Name = "Routes", CreatedOn = DateTime.Now };
            context.PTNetworks.Add(network);
            // The network is saved on its own first because its PTNetworkId, which the code never
            // sets, is only filled in by the save, and every child row below copies it.
            context.SaveChanges();
            context.Services.Add(new Entities.Service { PTNetworkId = network.PTNetworkId, ServiceId = 1, Number = "42", VehicleType = (int)VehicleType.Bus, ImportedDate = DateTime.Now });
            context.Services.Add(new Entities.Service { PTNetworkId = network.PTNetworkId, ServiceId = 2, Number = "7A", VehicleType = (int)VehicleType.Tram, ImportedDate = DateTime.Now });
            context.RouteDirections.Add(new Entities.RouteDirection { PTNetworkId = network.PTNetworkId, RouteDirectionId = 1, Name = "O" });
            context.RouteDirections.Add(new Entities.RouteDirection { PTNetworkId = network.PTNetworkId, RouteDirectionId = 2, Name = "I" });
            context.RouteHeaders.Add(new Entities.RouteHeader { PTNetworkId = network.PTNetworkId, RouteHeaderId = 1, ServiceId = 1, RouteDirectionId = 1, Code = "42-out" });
            context.RouteHeaders.Add(new Entities.RouteHeader { PTNetworkId = network.PTNetworkId, RouteHeaderId = 2, ServiceId = 1, RouteDirectionId = 2, Code = "42-in" });
            // Route 3 belongs to service 2, so it is absent from the service 1 list but present in
            // the suspended list.
            context.RouteHeaders.Add(new Entities.RouteHeader { PTNetworkId = network.PTNetworkId, RouteHeaderId = 3, ServiceId = 2, RouteDirectionId = 1, Code = "7A-out", Suspend = true });
            context.SaveChanges();
            return network.PTNetworkId;
        }

        [Fact]
        public void Routes_of_a_service_are_listed_with_the_direction_of_their_stored_letter()
        {
            using var project = new TestProject("RouteList");
            var networkId = AddNetwork(project);

            // The service's order is not relied on; sorting by id makes the expected pair order
            // 42-out then 42-in.
            var routes = AutofacDependencyInjector.ResolveService<IRouteHeaderService>().GetRoutesByServiceId(1, networkId).OrderBy(r => r.RouteHeaderId).ToList();

            // "O" is Outbound (not Other, which shares its letter), "I" is Inbound; the service's vehicle type comes along.
            Assert.Equal(new[] { ("42-out", Direction.Outbound), ("42-in", Direction.Inbound) }, routes.Select(r => (r.Code, r.SelectedDirection)));
            // ServiceVehicleType is an int, so the enum is cast before it is compared.
            Assert.All(routes, r => Assert.Equal((int)VehicleType.Bus, r.ServiceVehicleType));
        }

        [Fact]
        public void Suspended_routes_of_a_network_are_listed_with_their_service_number()
        {
            using var project = new TestProject("SuspendedRoutes");
            var networkId = AddNetwork(project);

            var service = AutofacDependencyInjector.ResolveService<IRouteHeaderService>();
            // The route editor suspends route 1 (an update of the stored route); route 3 was stored suspended.
            var route = service.GetRoutesByServiceId(1, networkId).Single(r => r.RouteHeaderId == 1);
            // The route returned by the service is edited in place and handed back, so AddOrUpdate
            // sees an existing RouteHeaderId and must update rather than insert.
            route.Suspend = true;
            service.AddOrUpdate(route);

            var routes = service.GetSuspendedItems(networkId).OrderBy(r => r.RouteHeaderId).ToList();

            // Route 2 stays unsuspended and is left out. ServiceNumber is the Number of the owning
            // service ("42" for service 1, "7A" for service 2), not the route code.
            Assert.Equal(new[] { (1, "42-out", "42"), (3, "7A-out", "7A") }, routes.Select(r => (r.RouteHeaderId, r.Code, r.ServiceNumber)));
        }
    }
}
