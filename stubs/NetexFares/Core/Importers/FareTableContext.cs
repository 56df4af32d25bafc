// Replacement for the NetexFares library, written for this project from its callers and the NeTEx element names.
using System.Collections.Generic;
using System.Linq;
using NetexFares.XmlModel.Model.Netex;

namespace NetexFares.Core.Importers
{
    /// <summary>
    /// The tariffs, products and sales offer packages of the fare frames, to resolve what a fare
    /// table refers to.
    /// </summary>
    internal class FareTableContext
    {
        private readonly Dictionary<string, PreassignedFareProduct> _products;
        private readonly Dictionary<string, SalesOfferPackage> _packages;

        public FareTableContext(IList<FareFrame> frames)
        {
            Tariffs = frames.SelectMany(f => f.Tariffs.OrEmpty()).ById();
            _products = frames.SelectMany(f => f.FareProducts.OrEmpty()).ById();
            _packages = frames.SelectMany(f => f.SalesOfferPackages.OrEmpty()).ById();
        }

        public Dictionary<string, Tariff> Tariffs { get; }

        public Tariff TariffOf(FareTable table) => Tariffs.Find(table.UsedIn?.TariffRef);

        public SalesOfferPackage PackageOf(FareTable table) => _packages.Find(table.PricesFor?.SalesOfferPackageRef);

        /// <summary>
        /// The product the table prices, or else the first product of its sales offer package.
        /// </summary>
        public PreassignedFareProduct ProductOf(FareTable table)
        {
            return _products.Find(table.PricesFor?.PreassignedFareProductRef)
                   ?? _products.Find(PackageOf(table)?.SalesOfferPackageElements.OrEmpty().FirstOrDefault()?.PreassignedFareProductRef);
        }

        public static string UserProfileOf(Tariff tariff)
        {
            return tariff?.FareStructureElements.OrEmpty()
                .SelectMany(e => e.GenericParameterAssignment?.Limitations.OrEmpty() ?? Enumerable.Empty<UserProfile>())
                .FirstOrDefault()?.Name;
        }
    }
}
