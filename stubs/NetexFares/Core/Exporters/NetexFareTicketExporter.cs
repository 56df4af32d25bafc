// Replacement for the NetexFares library, written for this project from its callers and the NeTEx element names.
using System.Linq;
using NetexFares.Core.Contract.Exporter;
using NetexFares.Core.Model;
using NetexFares.XmlModel.Model.Netex;

namespace NetexFares.Core.Exporters
{
    /// <summary>
    /// Writes each user ticket as a tariff with one distance matrix element per priced journey and
    /// a fare table with one DistanceMatrixElementPrice per journey.
    /// </summary>
    public class NetexFareTicketExporter : INetexFareTicketExporter
    {
        public FareFrame Export(FaresModel faresModel)
        {
            var builder = new FareFrameBuilder();
            int index = 0;
            foreach (var ticket in faresModel.FareUserTickets)
            {
                string key = "UserTicket@" + ++index;
                (Tariff tariff, FareTable table) = builder.Add(key, ticket.Name, ticket.SalesOfferPackage, ticket.OperatorRef, ticket.LineRef,
                    NetexNavigation.ToTariffBasis(ticket.TariffStructure), ticket.UserProfile);
                var combinations = ticket.DestinationCombinations ?? Enumerable.Empty<DestinationCombination>().ToList();
                var journeys = combinations.Select((c, i) => new DistanceMatrixElement
                {
                    Id = $"DistanceMatrixElement@{key}@{i + 1}",
                    Version = NetexNavigation.ObjectVersion,
                    StartScheduledStopPointRef = NetexNavigation.RefTo(c.StartId),
                    EndScheduledStopPointRef = NetexNavigation.RefTo(c.EndId)
                }).ToArray();
                tariff.FareStructureElements[0].DistanceMatrixElements = journeys;
                table.Cells = combinations.Select((c, i) => new Cell
                {
                    Id = $"Cell@{key}@{i + 1}",
                    Version = NetexNavigation.ObjectVersion,
                    Order = i + 1,
                    DistanceMatrixElementPrice = new DistanceMatrixElementPrice
                    {
                        Id = $"DistanceMatrixElementPrice@{key}@{i + 1}",
                        Version = NetexNavigation.ObjectVersion,
                        Amount = c.Price,
                        DistanceMatrixElementRef = NetexNavigation.RefTo(journeys[i])
                    }
                }).ToArray();
            }

            return builder.Build("FareFrame@UserTickets", "User tickets");
        }
    }
}
