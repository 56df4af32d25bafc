// Replacement for the NetexFares library, written for this project from its callers and the NeTEx element names.
using System.Linq;
using NetexFares.Core.Contract.Exporter;
using NetexFares.Core.Model;
using NetexFares.XmlModel.Model.Netex;

namespace NetexFares.Core.Exporters
{
    /// <summary>
    /// Writes one fare zone (fare stage) per stop point of the model, holding that stop point.
    /// </summary>
    public class NetexZoneExport : INetexZoneExport
    {
        public FareFrame Export(FaresModel faresModel)
        {
            return new FareFrame
            {
                Id = "FareFrame@Zones",
                Version = NetexNavigation.ObjectVersion,
                Name = "Fare zones",
                FareZones = faresModel.Stops.Values.Select(stop => new FareZone
                {
                    Id = "FareZone@" + stop.Id,
                    Version = NetexNavigation.ObjectVersion,
                    Name = stop.Name,
                    Members = new[] { new VersionOfObjectRefStructure { Ref = stop.Id, Version = stop.Version, Value = stop.Name } }
                }).ToArray()
            };
        }
    }
}
