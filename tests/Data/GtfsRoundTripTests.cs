/*
 * Writes a one-route bus network with three stops and two trips straight into a new project
 * database through its context. The network is exported as a GTFS zip by the program's
 * IGTFSService and imported back as a second network. The test then checks that stop codes, names
 * and coordinates, the service, the route's stop order, each trip's days and dates, and its hhmm
 * times come back unchanged. The rows must be saved before the export, because the export reads
 * the network from the database by its id. The temporary folder for the zip is deleted even when
 * an assertion fails.
 */
using System;
using System.IO;
using System.Linq;
using Basemap.IO.Contract.CIF.Lite;
using Core.Common;
using Core.Contract;
using Core.Contract.Data;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;
using Xunit;
using Entities = GARLELIO.Services.Data.Entities;

namespace Tests.Data
{
    /// <summary>
    /// A network in the active project's database is exported as a GTFS zip through the GTFS service and imported back.
    /// </summary>
    public class GtfsRoundTripTests
    {
        [Fact]
        public void A_network_exported_as_GTFS_imports_back_with_its_stops_route_trips_and_times()
        {
            // The using declaration disposes the project only when the method returns, after the
            // finally block below has run.
            using var project = new TestProject("Gtfs");
            // Stop i gets StopId i + 1 below, so sorting the imported stops by StopId is expected
            // to return this list in this order.
            var stops = new[] { ("S1", "High Street"), ("S2", "Market Square"), ("S3", "Station") };
            // Trip code, Monday..Sunday, first and last date, hhmm times at S1..S3 (the first trip runs past midnight).
            var trips = new[]
            {
                ("T1", new[] { "1", "1", "1", "1", "1", "0", "0" }, new DateTime(2024, 1, 1), new DateTime(2024, 1, 31), new short[] { 2350, 2358, 2405 }),
                ("T2", new[] { "0", "0", "0", "0", "0", "1", "0" }, new DateTime(2024, 1, 6), new DateTime(2024, 1, 31), new short[] { 900, 910, 920 }),
            };

            // The network id is read once the context has saved the network, and it is reused
            // after the context is disposed.
            int networkId;
            using (var context = project.Context())
            {
                // The network is saved on its own first, so the database assigns PTNetworkId
                // before any child row needs it.
                var network = new Entities.PTNetwork { Name = "Bus network", CreatedOn = DateTime.Now };
                context.PTNetworks.Add(network);
                context.SaveChanges();
                networkId = network.PTNetworkId;
                // Coordinates step by 0.01 in longitude and 0.005 in latitude, so S2 (i = 1) lies
                // at (-0.11, 51.505).
                for (var i = 0; i < stops.Length; i++)
                    context.Stops.Add(new Entities.Stop { PTNetworkId = networkId, StopId = i + 1, Code = stops[i].Item1, Name = stops[i].Item2, XCoord = -0.12 + i * 0.01, YCoord = 51.5 + i * 0.005 });
                context.Services.Add(new Entities.Service { PTNetworkId = networkId, ServiceId = 1, Number = "42", Description = "High Street - Station", OperatorId = "OP1", VehicleType = (int)VehicleType.Bus, ImportedDate = DateTime.Now });
                context.RouteDirections.Add(new Entities.RouteDirection { PTNetworkId = networkId, RouteDirectionId = 1, Name = "O" });
                // Route header 1 links service 1 to direction 1, named "O". NumberOfStops = 3
                // matches the three route stops added next, in sequence 1 to 3.
                context.RouteHeaders.Add(new Entities.RouteHeader { PTNetworkId = networkId, RouteHeaderId = 1, ServiceId = 1, RouteDirectionId = 1, Code = "42", NumberOfStops = 3 });
                for (var i = 0; i < stops.Length; i++)
                    context.RouteStops.Add(new Entities.RouteStop { PTNetworkId = networkId, RouteStopId = i + 1, RouteHeaderId = 1, StopId = i + 1, StopSequence = i + 1 });
                for (var t = 0; t < trips.Length; t++)
                {
                    // The day flags are strings; days[0] is Monday, and days[6] is Sunday.
                    var (code, days, start, end, times) = trips[t];
                    context.TripHeaders.Add(new Entities.TripHeader
                    {
                        PTNetworkId = networkId, TripHeaderId = t + 1, RouteHeaderId = 1, Code = code, StartDate = start, EndDate = end,
                        Monday = days[0], Tuesday = days[1], Wednesday = days[2], Thursday = days[3], Friday = days[4], Saturday = days[5], Sunday = days[6]
                    });
                    // Arrival and departure share one hhmm value. T1's 2405 means 00:05 on the
                    // next day, seven minutes after 2358, so the time is stored past 24 hours and
                    // not wrapped to 5. TripTimeId = t * 10 + i + 1 gives 1 to 3 for T1 and 11 to
                    // 13 for T2.
                    for (var i = 0; i < times.Length; i++)
                        context.TripTimes.Add(new Entities.TripTime { PTNetworkId = networkId, TripTimeId = t * 10 + i + 1, TripHeaderId = t + 1, StopId = i + 1, ArrivalTime = times[i], DepartureTime = times[i] });
                }
                // A single SaveChanges writes all the child rows of the network.
                context.SaveChanges();
            }

            // A unique folder for each run keeps runs from overwriting each other's feed.
            var folder = Path.Combine(Path.GetTempPath(), "gtfs-roundtrip-" + Guid.NewGuid().ToString("N"));
            try
            {
                var gtfs = AutofacDependencyInjector.ResolveService<IGTFSService>();
                // Only bus routes are exported, with no fare data. The stored coordinates are
                // longitude and latitude, so the internal projection is EPSG 4326.
                var exportArgs = new GTFSExportArgs(networkId, new[] { VehicleType.Bus }, hasFareData: false) { Path = Path.Combine(folder, "feed.zip"), InternalProjection = 4326 };
                gtfs.Export(exportArgs);
                // The coordinates to come back are the ones the program reads from the project database.
                var exported = AutofacDependencyInjector.ResolveService<IPTNetworkService>().GetSpitfirePTNetworkWithChildObjects(networkId);

                // The import reuses the export's vehicle type mapping, rebuilt as pairs of GTFS
                // route type and vehicle type, so route type mapping back gives VehicleType.Bus
                // again.
                var importArgs = new PTNetworkAddingArgs
                {
                    Name = "Imported",
                    StartDate = new DateTime(2024, 1, 1),
                    GTFSVehicleTypeMapper = exportArgs.VehicleTypeMapper.Select(m => new GTFSVehicleMapper(m.RouteType, m.VehicleType)).ToList(),
                };
                // The import window of 1 to 31 January covers both trips' date ranges, which are
                // later compared exactly.
                importArgs.EndDate = new DateTime(2024, 1, 31);
                var imported = gtfs.Import(importArgs, exportArgs.Path);

                // (Code, Name) tuples in StopId order are compared with the stop tuples, so both
                // the order and the text must match.
                Assert.Equal(stops, imported.Stops.OrderBy(s => s.StopId).Select(s => (s.Code, s.Name)));
                foreach (var source in exported.Stops)
                {
                    var stop = imported.Stops.Single(s => s.Code == source.Code);
                    // The coordinates must agree to six decimal places.
                    Assert.Equal(source.XCoord, stop.XCoord, 6);
                    Assert.Equal(source.YCoord, stop.YCoord, 6);
                }
                // For S2, -0.12 + 0.01 gives -0.11 and 51.5 + 0.005 gives 51.505. Rounding to six
                // places absorbs floating-point error in these sums.
                Assert.Equal((-0.11, 51.505), (Math.Round(imported.Stops.Single(s => s.Code == "S2").XCoord, 6), Math.Round(imported.Stops.Single(s => s.Code == "S2").YCoord, 6)));

                // Assert.Single returns the only element, and it fails if there are none or more
                // than one.
                var service = Assert.Single(imported.Services);
                Assert.Equal(("42", "High Street - Station", "OP1", VehicleType.Bus), (service.Number, service.Description, service.OperatorId, service.VehicleType));
                var route = Assert.Single(imported.RouteHeaders);
                // The route stops sorted by StopSequence must call at S1, S2 and S3 in that order.
                Assert.Equal(new[] { "S1", "S2", "S3" }, imported.RouteStops.Where(r => r.RouteHeaderId == route.RouteHeaderId).OrderBy(r => r.StopSequence)
                    .Select(r => imported.Stops.Single(s => s.StopId == r.StopId).Code));

                // Each trip is matched by its code, so the imported header count must also equal
                // the exported count.
                Assert.Equal(trips.Length, imported.TripHeaders.Count);
                foreach (var (code, days, start, end, times) in trips)
                {
                    var trip = imported.TripHeaders.Single(t => t.Code == code);
                    Assert.Equal(route.RouteHeaderId, trip.RouteHeaderId);
                    // The seven "1"/"0" flags are compared in order from Monday to Sunday.
                    Assert.Equal(days, new[] { trip.Monday, trip.Tuesday, trip.Wednesday, trip.Thursday, trip.Friday, trip.Saturday, trip.Sunday });
                    Assert.Equal((start, end), (trip.StartDate, trip.EndDate));
                    var tripTimes = imported.TripTimes.Where(t => t.TripHeaderId == trip.TripHeaderId).OrderBy(t => t.TripTimeId).ToList();
                    Assert.Equal(new[] { "S1", "S2", "S3" }, tripTimes.Select(t => imported.Stops.Single(s => s.StopId == t.StopId).Code));
                    // T1 must come back as 2350, 2358 and 2405, so the time past midnight keeps
                    // its value of more than 24 hours.
                    Assert.Equal(times.Select(t => (int)t), tripTimes.Select(t => t.ArrivalTime));
                    Assert.Equal(times.Select(t => (int)t), tripTimes.Select(t => t.DepartureTime));
                }
            }
            finally
            {
                // The folder exists only if the export got far enough to create it, so it is
                // checked before being deleted.
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }
    }
}
