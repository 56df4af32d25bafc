// Example start of the core, the way the program starts it: the SQL Server stand-in, the DI container and
// AutoMapper, then its settings; then one job: a GTFS feed imported into a PT network, whose header is stored in a new project
// database on the stand-in and read back.
using System;
using System.Collections.Generic;
using System.Linq;
using Basemap.IO.Contract.CIF.Lite;
using Core.Common;
using Core.Contract.Data;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire.Args;
using GARLELIO.Services.DI;
using GARLELIO.Services.Mapping;
using GTFS.Entities.Enumerations;
using SqlServerStandIn;
using PTNetworkEntity = GARLELIO.Services.Data.Entities.PTNetwork;

namespace ImportGtfs
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: ImportGtfs <GTFS folder or zip> [first day yyyy-MM-dd]");
                return 2;
            }

            InMemorySqlServer.Register();
            new AutofacDependencyInjectionService().Initialize();
            AutoMapperInit.Init();
            // The program loads its settings before any job (bulk copy chunk sizes, currencies, ...).
            AutofacDependencyInjector.ResolveService<ISettingsService>().InitializeSettings();

            var firstDay = args.Length > 1 ? DateTime.Parse(args[1]) : DateTime.Today;
            var addingArgs = new PTNetworkAddingArgs
            {
                Name = "GTFS import",
                StartDate = firstDay,
                GTFSVehicleTypeMapper = new List<GTFSVehicleMapper>
                {
                    new GTFSVehicleMapper(RouteTypeExtended.Bus, VehicleType.Bus),
                    new GTFSVehicleMapper(RouteTypeExtended.Rail, VehicleType.Rail),
                    new GTFSVehicleMapper(RouteTypeExtended.Tram, VehicleType.Tram)
                }
            };
            var network = AutofacDependencyInjector.ResolveService<IGTFSService>().Import(addingArgs, args[0]);

            var connectionString = "data source=(localdb)\\MSSQLLocalDb;initial catalog=ExampleProject;integrated security=True;";
            using (var context = AutofacDependencyInjector.ResolveService<ITRACCDbContextFactory>().CreateContext(connectionString))
            {
                context.PTNetworks.Add(new PTNetworkEntity { Name = network.Name, NumberOfStops = network.Stops.Count, CreatedOn = DateTime.Now });
                context.SaveChanges();
            }

            using (var context = AutofacDependencyInjector.ResolveService<ITRACCDbContextFactory>().CreateContext(connectionString))
            {
                var stored = context.PTNetworks.Single();
                Console.WriteLine($"Network '{stored.Name}' (id {stored.PTNetworkId}): {stored.NumberOfStops} stops, " +
                                  $"{network.Services.Count} services, {network.TripHeaders.Count} trips, {network.TripTimes.Count} stop times, " +
                                  $"{addingArgs.StartDate:yyyy-MM-dd} to {addingArgs.EndDate:yyyy-MM-dd}");
                foreach (var stop in network.Stops.OrderBy(s => s.Code))
                {
                    Console.WriteLine($"  stop {stop.Code} {stop.Name} ({stop.XCoord:0.######}, {stop.YCoord:0.######})");
                }
            }

            return 0;
        }
    }
}
