/*
 * Checks the PT network service on projects seeded by AddNetwork, which writes one network per
 * call straight into the context. Each network carries stops, a service, a route, a trip and its
 * trip times. One test lists, renames and summarises networks. Two tests export a network as
 * ATCO-CIF and as TransXChange and read the file back. The last normalises imported route
 * direction names in place.
 */
using System;
using System.IO;
using System.Linq;
using Basemap.IO.Contract.CIF.Lite;
using Basemap.IO.Core.Helper.TXC;
using Core.Common;
using Core.Common.Enumerations;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire.ObservableObjects;
using GARLELIO.Services.Data.Contract.Entities;
using Xunit;
using Entities = GARLELIO.Services.Data.Entities;

namespace Tests.Service
{
    /// <summary>PT networks of the active project: listed, renamed, summarised and exported as ATCO-CIF and TransXChange.</summary>
    public class PTNetworkTests
    {
        /// <summary>One service (42, OP1) with one outbound route over three stops and one weekday trip at 09:00, 09:10, 09:20.</summary>
        private static int AddNetwork(TestProject project, string name, RowStatus status)
        {
            using var context = project.Context();
            // The header's counters are set here, and GetOtherInfoes reports them below as 3, 1
            // and 3.
            var network = new Entities.PTNetwork { Name = name, CreatedOn = new DateTime(2024, 1, 15, 8, 30, 0), Status = status, NumberOfStops = 3, NumberOfServices = 1, NumberOfTripTimes = 3 };
            context.PTNetworks.Add(network);
            context.SaveChanges();
            // The id generated on save scopes every row added below.
            var id = network.PTNetworkId;
            var stops = new[] { ("S1", "High Street"), ("S2", "Market Square"), ("S3", "Station") };
            // Stop ids run 1 to 3 in array order; route stop sequences use the same numbers.
            for (var i = 0; i < stops.Length; i++)
                context.Stops.Add(new Entities.Stop { PTNetworkId = id, StopId = i + 1, Code = stops[i].Item1, Name = stops[i].Item2 });
            context.Services.Add(new Entities.Service { PTNetworkId = id, ServiceId = 1, Number = "42", Description = "High Street - Station", OperatorId = "OP1", VehicleType = (int)VehicleType.Bus, ImportedDate = DateTime.Now });
            context.RouteDirections.Add(new Entities.RouteDirection { PTNetworkId = id, RouteDirectionId = 1, Name = "O" });
            context.RouteHeaders.Add(new Entities.RouteHeader { PTNetworkId = id, RouteHeaderId = 1, ServiceId = 1, RouteDirectionId = 1, Code = "42", NumberOfStops = 3 });
            // Weekdays are "1" and the weekend "0", which the CIF record writes as 1111100.
            context.TripHeaders.Add(new Entities.TripHeader
            {
                PTNetworkId = id, TripHeaderId = 1, RouteHeaderId = 1, Code = "T1", StartDate = new DateTime(2024, 1, 1), EndDate = new DateTime(2024, 1, 31),
                Monday = "1", Tuesday = "1", Wednesday = "1", Thursday = "1", Friday = "1", Saturday = "0", Sunday = "0"
            });
            for (var i = 0; i < stops.Length; i++)
            {
                context.RouteStops.Add(new Entities.RouteStop { PTNetworkId = id, RouteStopId = i + 1, RouteHeaderId = 1, StopId = i + 1, StopSequence = i + 1 });
                // Times are stored as hhmm numbers: 900, 910 and 920, exported as 0900, 0910 and
                // 0920.
                context.TripTimes.Add(new Entities.TripTime { PTNetworkId = id, TripTimeId = i + 1, TripHeaderId = 1, StopId = i + 1, ArrivalTime = (short)(900 + 10 * i), DepartureTime = (short)(900 + 10 * i) });
            }
            context.SaveChanges();
            return id;
        }

        [Fact]
        public void Active_networks_are_listed_newest_first_renamed_and_summarised()
        {
            using var project = new TestProject("PtList");
            var first = AddNetwork(project, "Bus 2023", RowStatus.Active);
            // A network still importing is left out of the list.
            AddNetwork(project, "Being imported", RowStatus.Importing);
            var third = AddNetwork(project, "Bus 2024", RowStatus.Active);
            var networks = AutofacDependencyInjector.ResolveService<IPTNetworkService>();

            // Only the two active networks are listed, with the one added later first.
            var listed = networks.GetAll().Select(n => n.Name).ToList();
            // The network id travels as a string in SpitfirerHeaderInformation.
            networks.Update(new SpitfirerHeaderInformation { Id = first.ToString(), Name = "Bus 2023 (old)", Description = "Replaced" });
            var renamed = networks.GetSingle(first);
            var info = networks.GetOtherInfoes(third.ToString());

            Assert.Equal(new[] { "Bus 2024", "Bus 2023" }, listed);
            Assert.Equal(("Bus 2023 (old)", "Replaced"), (renamed.Name, renamed.Description));
            // Each key carries its label with a trailing colon and space.
            Assert.Equal(new[] { "Created On: ", "Number of Stops: ", "Number of Services: ", "Number of TripTimes: " }, info.Keys);
            Assert.Equal(new[] { new DateTime(2024, 1, 15, 8, 30, 0).ToString(), "3", "1", "3" }, info.Values);
            // An id that does not parse as a number gives an empty result rather than an error.
            Assert.Empty(networks.GetOtherInfoes("not a number"));
        }

        /// <summary>
        /// The QL/QB location records need the stops' coordinates, which are SQL Server computed columns (of the spatial
        /// Location that the stand-in drops), so only the journey records are read back here.
        /// </summary>
        [Fact]
        public void A_stored_network_exported_as_ATCO_CIF_reads_back_as_one_journey_over_its_three_stops()
        {
            using var project = new TestProject("PtCif");
            var id = AddNetwork(project, "Bus", RowStatus.Active);
            var path = Path.Combine(Path.GetTempPath(), $"network-{Guid.NewGuid():N}.cif");
            try
            {
                AutofacDependencyInjector.ResolveService<IPTNetworkService>().ExportAsCIF(id, new[] { 1 }, path);
                var lines = File.ReadAllLines(path);

                Assert.StartsWith("ATCO-CIF0500Basemap", lines[0]);
                // The QS record packs the operator, the trip's date range, the weekday flags,
                // service number 42, vehicle type Bus and direction O into fixed-width fields.
                Assert.Equal("QSNOP1 1     20240101202401311111100  42        Bus             O", lines[1]);
                // QO, QI and QT hold the first, middle and last stops with their times. Only the
                // middle stop shows both arrival and departure.
                Assert.Equal("QOS1          0900   T0F0", lines[2]);
                Assert.Equal("QIS2          09100910P   T0F0", lines[3]);
                Assert.Equal("QTS3          0920   T0F0", lines[4]);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void A_stored_network_exported_as_TransXChange_reads_back_with_its_operator_line_period_and_journey()
        {
            using var project = new TestProject("PtTxc");
            var id = AddNetwork(project, "Bus", RowStatus.Active);
            var path = Path.Combine(Path.GetTempPath(), $"network-{Guid.NewGuid():N}.xml");
            try
            {
                AutofacDependencyInjector.ResolveService<IPTNetworkService>().ExportAsTXC(id, new[] { 1 }, path, TXCVersion.TXC21);
                var read = new TxcMetaDataReader().Read(path);

                Assert.Equal("2.1", read.SchemaVersion);
                Assert.Equal(new[] { "OP1" }, read.OperatorCodes);
                // The service code written is the output file name without its extension.
                Assert.Equal(new[] { Path.GetFileNameWithoutExtension(path) }, read.ServiceCodes);
                Assert.Equal(new[] { "42" }, read.LineNames);
                Assert.Equal((new DateTime(2024, 1, 1), new DateTime(2024, 1, 31)), (read.StartDate, read.EndDate));
                Assert.Equal(1, read.NumberOfVehicleJourneys);
                // The reference checker finds no problem in the written file.
                Assert.Empty(new TxcReferencesChecker().Check(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void Imported_direction_names_are_cut_to_their_capital_letter_and_unknown_ones_become_other()
        {
            CoreStart.Core();
            var directions = new[] { "inbound", "Circular", "northbound" }.Select(n => new RouteDirection { Name = n }).ToList();

            // Names are changed in place: inbound becomes I, Circular becomes C, and the
            // unrecognised northbound becomes O.
            AutofacDependencyInjector.ResolveService<IPTNetworkService>().ValidateRouteDirection(directions);

            Assert.Equal(new[] { "I", "C", "O" }, directions.Select(d => d.Name));
        }
    }
}
