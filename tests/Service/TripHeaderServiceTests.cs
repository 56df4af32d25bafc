/*
 * Seeds one network with one stop, service and route, plus two trips: a suspended weekend trip
 * with one stop time and an active weekday trip. It then reads the suspended trips through the
 * trip header service from the Autofac container. Only T1 should come back, carrying its service's
 * number, its day flags turned from "1"/"0" strings into booleans, and its stored hhmm time as a
 * TimeSpan.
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
    /// Suspended trips of a network, read through the registered trip header service.
    /// </summary>
    public class TripHeaderServiceTests
    {
        [Fact]
        public void Suspended_trips_are_listed_with_the_stored_days_service_number_and_a_trip_time()
        {
            using var project = new TestProject("SuspendedTrips");
            int networkId;
            using (var context = project.Context())
            {
                var network = new Entities.PTNetwork { Name = "Trips", CreatedOn = DateTime.Now };
                context.PTNetworks.Add(network);
                // The network is saved alone first so that its store-assigned PTNetworkId exists
                // before the child rows copy it.
                context.SaveChanges();
                networkId = network.PTNetworkId;
                context.Stops.Add(new Entities.Stop { PTNetworkId = networkId, StopId = 1, Code = "S1", Name = "High Street" });
                context.Services.Add(new Entities.Service { PTNetworkId = networkId, ServiceId = 1, Number = "42", VehicleType = (int)VehicleType.Bus, ImportedDate = DateTime.Now });
                // The route has no route direction set, so the suspended-trip listing must work
                // without one.
                context.RouteHeaders.Add(new Entities.RouteHeader { PTNetworkId = networkId, RouteHeaderId = 1, ServiceId = 1, Code = "42" });
                // A weekend trip that is suspended, and a weekday trip that is not.
                context.TripHeaders.Add(new Entities.TripHeader { PTNetworkId = networkId, TripHeaderId = 1, RouteHeaderId = 1, Code = "T1", Suspend = true,
                    Monday = "0", Tuesday = "0", Wednesday = "0", Thursday = "0", Friday = "0", Saturday = "1", Sunday = "1" });
                // T2 leaves Suspend unset, so it is stored unsuspended and must not be listed. It
                // also has no trip times.
                context.TripHeaders.Add(new Entities.TripHeader { PTNetworkId = networkId, TripHeaderId = 2, RouteHeaderId = 1, Code = "T2",
                    Monday = "1", Tuesday = "1", Wednesday = "1", Thursday = "1", Friday = "1", Saturday = "0", Sunday = "0" });
                // 930 is an hhmm value, which the service should turn into 09:30.
                context.TripTimes.Add(new Entities.TripTime { PTNetworkId = networkId, TripTimeId = 1, TripHeaderId = 1, StopId = 1, ArrivalTime = 930, DepartureTime = 930 });
                context.SaveChanges();
            }

            // Assert.Single fails if T2 is listed too, and otherwise returns the one suspended
            // trip.
            var trip = Assert.Single(AutofacDependencyInjector.ResolveService<ITripHeaderService>().GetSuspendedItems(networkId));

            Assert.Equal(("T1", "42"), (trip.Code, trip.ServiceNumber));
            // Only Saturday and Sunday were stored as "1", so only they come back true.
            Assert.Equal(new[] { false, false, false, false, false, true, true },
                new[] { trip.Monday, trip.Tuesday, trip.Wednesday, trip.Thursday, trip.Friday, trip.Saturday, trip.Sunday });
            // The stored departure 930 comes back as 9 hours and 30 minutes, not as 930 minutes.
            Assert.Equal((TimeSpan?)new TimeSpan(9, 30, 0), Assert.Single(trip.TripTimes).DepartureTime);
        }
    }
}
