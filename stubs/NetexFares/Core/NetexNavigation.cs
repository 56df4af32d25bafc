// Replacement for the NetexFares library, written for this project from its callers and the NeTEx element names.
using System.Collections.Generic;
using System.Linq;
using NetexFares.Core.Contract;
using NetexFares.XmlModel.Model.Netex;

namespace NetexFares.Core
{
    /// <summary>
    /// Finds the frames of a delivery and maps tariff bases, shared by the readers and writers.
    /// </summary>
    internal static class NetexNavigation
    {
        public const string ObjectVersion = "1.0";

        public static IEnumerable<T> FramesOf<T>(this PublicationDelivery delivery) where T : Frame
        {
            return (delivery.DataObjects ?? new CompositeFrame[0]).SelectMany(c => c.Frames ?? new Frame[0]).OfType<T>();
        }

        public static IEnumerable<T> OrEmpty<T>(this IEnumerable<T> items) => items ?? Enumerable.Empty<T>();

        /// <summary>
        /// The objects by id; when an id is given twice the first one counts.
        /// </summary>
        public static Dictionary<string, T> ById<T>(this IEnumerable<T> items) where T : EntityInVersion
        {
            var result = new Dictionary<string, T>();
            foreach (var item in items.Where(i => i.Id != null && !result.ContainsKey(i.Id)))
            {
                result.Add(item.Id, item);
            }

            return result;
        }

        public static T Find<T>(this Dictionary<string, T> items, VersionOfObjectRefStructure reference) where T : class
        {
            return reference?.Ref != null && items.TryGetValue(reference.Ref, out var item) ? item : null;
        }

        public static VersionOfObjectRefStructure RefTo(EntityInVersion entity) => RefTo(entity.Id);

        public static VersionOfObjectRefStructure RefTo(string id) => new VersionOfObjectRefStructure { Ref = id };

        public static string ToTariffBasis(TariffStructureEnum structure)
        {
            switch (structure)
            {
                case TariffStructureEnum.PointToPoint:
                    return "pointToPoint";
                case TariffStructureEnum.Zone:
                    return "zoneToZone";
                case TariffStructureEnum.Flat:
                    return "flat";
                default:
                    return "distance";
            }
        }

        public static TariffStructureEnum ToTariffStructure(string tariffBasis)
        {
            switch (tariffBasis?.Trim())
            {
                case "pointToPoint":
                    return TariffStructureEnum.PointToPoint;
                case "zone":
                case "zoneToZone":
                    return TariffStructureEnum.Zone;
                case "flat":
                    return TariffStructureEnum.Flat;
                default:
                    return TariffStructureEnum.Distance;
            }
        }
    }
}
