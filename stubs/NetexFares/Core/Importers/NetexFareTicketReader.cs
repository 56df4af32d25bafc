// Replacement for the NetexFares library, written for this project from its callers and the NeTEx element names.
using System.Collections.Generic;
using System.Linq;
using NetexFares.Core.Contract.Importer;
using NetexFares.Core.Model;
using NetexFares.XmlModel.Model.Netex;

namespace NetexFares.Core.Importers
{
    /// <summary>
    /// One user ticket per fare table with journey prices: its tariff (usedIn) gives operator,
    /// line, tariff basis, user profile and the journeys; its sales offer package and product
    /// (pricesFor) give the names.
    /// </summary>
    public class NetexFareTicketReader : INetexFareTicketReader
    {
        public List<FareUserTicketModel> Read(PublicationDelivery delivery)
        {
            var frames = delivery.FramesOf<FareFrame>().ToList();
            var fares = new FareTableContext(frames);
            var journeys = fares.Tariffs.Values
                .SelectMany(t => t.FareStructureElements.OrEmpty())
                .SelectMany(e => e.DistanceMatrixElements.OrEmpty())
                .ById();

            var tickets = new List<FareUserTicketModel>();
            foreach (var table in frames.SelectMany(f => f.FareTables.OrEmpty()))
            {
                var prices = table.Cells.OrEmpty().Select(c => c.DistanceMatrixElementPrice).Where(p => p != null).ToList();
                if (!prices.Any())
                {
                    continue;
                }

                var tariff = fares.TariffOf(table);
                tickets.Add(new FareUserTicketModel
                {
                    Name = fares.ProductOf(table)?.Name ?? tariff?.Name ?? table.Name,
                    SalesOfferPackage = fares.PackageOf(table)?.Name,
                    UserProfile = FareTableContext.UserProfileOf(tariff),
                    OperatorRef = tariff?.OperatorRef?.Ref ?? fares.ProductOf(table)?.OperatorRef?.Ref,
                    LineRef = tariff?.LineRef?.Ref,
                    TariffStructure = NetexNavigation.ToTariffStructure(tariff?.TariffBasis),
                    DestinationCombinations = prices
                        .Select(p => (Price: p.Amount, Journey: journeys.Find(p.DistanceMatrixElementRef)))
                        .Where(p => p.Journey?.StartScheduledStopPointRef?.Ref != null && p.Journey.EndScheduledStopPointRef?.Ref != null)
                        .Select(p => new DestinationCombination
                        {
                            StartId = p.Journey.StartScheduledStopPointRef.Ref,
                            EndId = p.Journey.EndScheduledStopPointRef.Ref,
                            Price = p.Price
                        }).ToList()
                });
            }

            return tickets;
        }
    }
}
