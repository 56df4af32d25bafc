// Replacement for the NetexFares library, written for this project from its callers and the NeTEx element names.
using System.Collections.Generic;
using System.Linq;
using NetexFares.Core.Contract.Importer;
using NetexFares.Core.Model;
using NetexFares.XmlModel.Model.Netex;

namespace NetexFares.Core.Importers
{
    /// <summary>
    /// One pass per period price of a fare table; the time interval gives its duration, the
    /// tariff, package and product as for user tickets.
    /// </summary>
    public class NetexFarePassReader : INetexFarePassReader
    {
        public List<FarePassModel> Read(PublicationDelivery delivery)
        {
            var frames = delivery.FramesOf<FareFrame>().ToList();
            var fares = new FareTableContext(frames);
            var intervals = fares.Tariffs.Values.SelectMany(t => t.TimeIntervals.OrEmpty()).ById();

            var passes = new List<FarePassModel>();
            foreach (var table in frames.SelectMany(f => f.FareTables.OrEmpty()))
            {
                var tariff = fares.TariffOf(table);
                foreach (var price in table.Cells.OrEmpty().Select(c => c.TimeIntervalPrice).Where(p => p != null))
                {
                    passes.Add(new FarePassModel
                    {
                        Name = fares.ProductOf(table)?.Name ?? tariff?.Name ?? table.Name,
                        SalesOfferPackage = fares.PackageOf(table)?.Name,
                        Duration = intervals.Find(price.TimeIntervalRef)?.Duration,
                        UserProfile = FareTableContext.UserProfileOf(tariff),
                        OperatorRef = tariff?.OperatorRef?.Ref ?? fares.ProductOf(table)?.OperatorRef?.Ref,
                        LineRef = tariff?.LineRef?.Ref,
                        Price = price.Amount
                    });
                }
            }

            return passes;
        }
    }
}
