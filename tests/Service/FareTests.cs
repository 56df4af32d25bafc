/*
 * Exercises the fare services against a fresh project database. Each test first seeds three stops,
 * one service and one route through NetworkRows. The first test creates two tickets and fills part
 * of the adult price triangle through IFareService. It also stores a child fare straight through
 * the context, in reverse order. It then checks ticket ids, the name listing, and where
 * GetFaresData places each stored price. The second test stores a ticket with its stop-pair
 * combinations and a pass as entities. It exports them through INetexFareExport into a temporary
 * folder, then reads the produced files back with INetexConverter to compare stops, refs, prices
 * and duration.
 */
using System;
using System.IO;
using System.Linq;
using Core.Common;
using Core.Contract.Interfaces.Spitfire.Fares;
using Core.Contract.Spitfire.Fares;
using NetexFares.Core.Contract.Importer;
using Tests.Data;
using Xunit;
using Entities = GARLELIO.Services.Data.Entities;

namespace Tests.Service
{
    /// <summary>
    /// Fares of a route: user tickets with their price triangle between stops, passes, and their NeTEx export.
    /// </summary>
    public class FareTests
    {
        [Fact]
        public void A_ticket_takes_the_next_id_and_its_price_triangle_is_saved_and_read_back_either_way_round()
        {
            // The using declaration disposes the project only when the method ends, after every
            // assertion has run.
            using var project = new TestProject("Fares");
            int networkId;
            using (var context = project.Context())
                networkId = new NetworkRows(context).Stops("S1", "S2", "S3").Service(1, "10").Route(1, 1, "R1", 1, 1, 2, 3).Save();
            var tickets = AutofacDependencyInjector.ResolveService<IFareUserTicketService>();
            var fares = AutofacDependencyInjector.ResolveService<IFareService>();
            // This stop list sets the triangle's rows and columns. Ids 1 to 3 match the stops
            // seeded above, named S1 to S3.
            var stops = Enumerable.Range(1, 3).Select(i => new FareStopModel { StopId = i, StopName = "S" + i }).ToList();

            // The first ticket added on the network takes id 1 and the next takes id 2, as
            // asserted below. The child ticket leaves profile and sales package unset.
            var adult = tickets.AddOrUpdateUserTicket(new UserTicketModel { PTNetworkId = networkId, RouteHeaderId = 1, Name = "Adult single", UserProfile = "adult", SalesOfferPackage = "onboard" });
            var child = tickets.AddOrUpdateUserTicket(new UserTicketModel { PTNetworkId = networkId, RouteHeaderId = 1, Name = "Child single" });
            // Row 0 is S1, with cells for S2 then S3. Row 1 is S2, with a cell for S3 only. Row 2,
            // for S3, has no cells. That is why the read-back below joins to "1.5 2.5", "1" and an
            // empty string.
            var triangle = fares.GetFaresData(networkId, adult.UserTicketId, stops);
            triangle[0].FareValues[0].Price = 1.5f;
            triangle[0].FareValues[1].Price = 2.5f;
            triangle[1].FareValues[0].Price = 1f;
            // Writes the edited cells back for the network; the second GetFaresData call below
            // reads them.
            fares.UpdateFaresValues(triangle, networkId);
            using (var context = project.Context())
            {
                // A child fare stored from S3 back to S1.
                context.FareCombinations.Add(new Entities.FareCombination { PTNetworkId = networkId, FareCombinationId = 9, UserTicketId = child.UserTicketId, StartStopId = 3, EndStopId = 1, Price = 4 });
                context.SaveChanges();
            }

            Assert.Equal((1, 2), (adult.UserTicketId, child.UserTicketId));
            // A ticket with no name is not saved, and AddOrUpdateUserTicket returns null for it.
            Assert.Null(tickets.AddOrUpdateUserTicket(new UserTicketModel { PTNetworkId = networkId, RouteHeaderId = 1 }));
            Assert.Equal(new[] { "Adult single", "Child single" }, tickets.GetUserTickets(networkId, 1).Select(t => t.Name).OrderBy(n => n));
            Assert.Equal(new[] { "1.5 2.5", "1", "" }, fares.GetFaresData(networkId, adult.UserTicketId, stops).Select(r => string.Join(" ", r.FareValues.Select(v => v.Price))));
            // The child fare was stored from S3 to S1, yet it shows in row 0 (S1) under the S3
            // column, so a pair is found whichever way round it was stored. The S2 cell has no
            // price and reads null.
            Assert.Equal(new float?[] { null, 4 }, fares.GetFaresData(networkId, child.UserTicketId, stops)[0].FareValues.Select(v => v.Price));
        }

        [Fact]
        public void A_routes_tickets_and_passes_exported_as_NeTEx_read_back_with_their_stops_prices_and_durations()
        {
            using var project = new TestProject("NetexFares");
            int networkId;
            using (var context = project.Context())
            {
                networkId = new NetworkRows(context).Stops("S1", "S2", "S3").Service(1, "10").Route(1, 1, "R1", 1, 1, 2, 3).Save();
                var ticket = new Entities.FareUserTicket { PTNetworkId = networkId, UserTicketId = 1, RouteHeaderId = 1, Name = "Adult single", SalesOfferPackage = "Onboard", UserProfile = "adult" };
                // Each tuple is start stop, end stop, price and combination id; together they fill
                // the S1 to S3 triangle.
                foreach (var (start, end, price, id) in new[] { (1, 2, 1.5f, 1), (1, 3, 2.5f, 2), (2, 3, 1f, 3) })
                    ticket.FareCombinations.Add(new Entities.FareCombination { PTNetworkId = networkId, FareCombinationId = id, StartStopId = start, EndStopId = end, Price = price });
                context.FareUserTickets.Add(ticket);
                context.FarePasses.Add(new Entities.FarePass { PTNetworkId = networkId, FaresPassId = 1, RouteHeaderId = 1, Name = "Day pass", SalesOfferPackage = "Onboard", UserProfile = "adult", Duration = "P1D", Price = 5 });
                context.SaveChanges();
            }
            // A GUID-named folder keeps each run's exported files apart, and the finally block
            // deletes it with everything written into it.
            var folder = Path.Combine(Path.GetTempPath(), $"netex-{Guid.NewGuid():N}");
            Directory.CreateDirectory(folder);
            try
            {
                // The export returns its messages; the empty list asserted below means nothing was
                // reported. Output files are named from the base path given here.
                var messages = AutofacDependencyInjector.ResolveService<INetexFareExport>().Export(networkId, new[] { 1 }, Path.Combine(folder, "fares.xml"), "GBP", true);
                var reader = AutofacDependencyInjector.ResolveService<INetexConverter>();
                // Files are named after operator, service number, route code and direction.
                var ticketFares = reader.Convert(Path.Combine(folder, "fares_OP1_10_R1_O_UserTicket.xml"));
                var passFares = reader.Convert(Path.Combine(folder, "fares_OP1_10_R1_O_Pass.xml"));

                Assert.Empty(messages);
                Assert.Equal("GBP", ticketFares.Currency);
                // Stop keys are the stop codes with a naptStop: prefix.
                Assert.Equal(new[] { "naptStop:S1", "naptStop:S2", "naptStop:S3" }, ticketFares.Stops.Keys.OrderBy(k => k));
                var read = Assert.Single(ticketFares.FareUserTickets);
                // Operator and line refs come from operator OP1 and service number 10, each with a
                // noc: prefix.
                Assert.Equal(("Adult single", "Onboard", "adult", "noc:OP1", "noc:OP1:10"), (read.Name, read.SalesOfferPackage, read.UserProfile, read.OperatorRef, read.LineRef));
                Assert.Equal(new[] { ("naptStop:S1", "naptStop:S2", 1.5f), ("naptStop:S1", "naptStop:S3", 2.5f), ("naptStop:S2", "naptStop:S3", 1f) },
                    read.DestinationCombinations.Select(d => (d.StartId, d.EndId, d.Price)).OrderBy(d => d.StartId).ThenBy(d => d.EndId));
                var pass = Assert.Single(passFares.Passes);
                Assert.Equal(("Day pass", "P1D", 5f, "noc:OP1"), (pass.Name, pass.Duration, pass.Price, pass.OperatorRef));
            }
            finally
            {
                // The recursive delete runs even when an assertion failed, removing every exported
                // file.
                Directory.Delete(folder, true);
            }
        }
    }
}
