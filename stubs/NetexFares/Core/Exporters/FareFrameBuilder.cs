// Replacement for the NetexFares library, written for this project from its callers and the NeTEx element names.
using System.Collections.Generic;
using NetexFares.XmlModel.Model.Netex;

namespace NetexFares.Core.Exporters
{
    /// <summary>
    /// Collects the tariffs, products, sales offer packages and fare tables of a fare frame: per
    /// priced item one of each, linked by reference.
    /// </summary>
    internal class FareFrameBuilder
    {
        private readonly List<Tariff> _tariffs = new List<Tariff>();
        private readonly List<PreassignedFareProduct> _products = new List<PreassignedFareProduct>();
        private readonly List<SalesOfferPackage> _packages = new List<SalesOfferPackage>();
        private readonly List<FareTable> _tables = new List<FareTable>();

        /// <summary>
        /// Adds the tariff (with one fare structure element for the user profile), product,
        /// package and fare table of an item; the caller fills in its journeys or periods and cells.
        /// </summary>
        public (Tariff, FareTable) Add(string key, string name, string salesOfferPackage, string operatorRef, string lineRef, string tariffBasis, string userProfile)
        {
            string version = NetexNavigation.ObjectVersion;
            var operatorReference = operatorRef == null ? null : new OperatorRefStructure { Ref = operatorRef };
            var tariff = new Tariff
            {
                Id = "Tariff@" + key,
                Version = version,
                Name = name,
                OperatorRef = operatorReference,
                LineRef = lineRef == null ? null : NetexNavigation.RefTo(lineRef),
                TariffBasis = tariffBasis,
                FareStructureElements = new[]
                {
                    new FareStructureElement
                    {
                        Id = "FareStructureElement@" + key,
                        Version = version,
                        Name = name,
                        GenericParameterAssignment = userProfile == null ? null : new GenericParameterAssignment
                        {
                            Id = "GenericParameterAssignment@" + key,
                            Version = version,
                            Order = 1,
                            Limitations = new[] { new UserProfile { Id = "UserProfile@" + key, Version = version, Name = userProfile } }
                        }
                    }
                }
            };
            var product = new PreassignedFareProduct { Id = "PreassignedFareProduct@" + key, Version = version, Name = name, OperatorRef = operatorReference };
            var package = new SalesOfferPackage
            {
                Id = "SalesOfferPackage@" + key,
                Version = version,
                Name = salesOfferPackage,
                SalesOfferPackageElements = new[]
                {
                    new SalesOfferPackageElement { Id = "SalesOfferPackageElement@" + key, Version = version, Order = 1, PreassignedFareProductRef = NetexNavigation.RefTo(product) }
                }
            };
            var table = new FareTable
            {
                Id = "FareTable@" + key,
                Version = version,
                Name = name,
                PricesFor = new FareTablePricesFor { PreassignedFareProductRef = NetexNavigation.RefTo(product), SalesOfferPackageRef = NetexNavigation.RefTo(package) },
                UsedIn = new FareTableUsedIn { TariffRef = NetexNavigation.RefTo(tariff) }
            };
            _tariffs.Add(tariff);
            _products.Add(product);
            _packages.Add(package);
            _tables.Add(table);
            return (tariff, table);
        }

        public FareFrame Build(string id, string name)
        {
            return new FareFrame
            {
                Id = id,
                Version = NetexNavigation.ObjectVersion,
                Name = name,
                Tariffs = _tariffs.ToArray(),
                FareProducts = _products.ToArray(),
                SalesOfferPackages = _packages.ToArray(),
                FareTables = _tables.ToArray()
            };
        }
    }
}
