// Replacement for the NetexFares library, written for this project from its callers and the NeTEx element names.
using System.Collections.Generic;
using System.Linq;
using NetexFares.Core.Contract.Importer;
using NetexFares.XmlModel.Model.Netex;

namespace NetexFares.Core.Importers
{
    public class NetexFareStopZoneReader : INetexFareStopZoneReader
    {
        public Dictionary<string, ScheduledStopPoint> Read(PublicationDelivery delivery)
        {
            var stops = delivery.FramesOf<ServiceFrame>().SelectMany(f => f.ScheduledStopPoints.OrEmpty()).ById();

            // Stop points named only as zone members get their id and the text of the reference.
            var members = delivery.FramesOf<FareFrame>().SelectMany(f => f.FareZones.OrEmpty()).SelectMany(z => z.Members.OrEmpty());
            foreach (var member in members.Where(m => m.Ref != null && !stops.ContainsKey(m.Ref)))
            {
                stops.Add(member.Ref, new ScheduledStopPoint { Id = member.Ref, Version = member.Version, Name = member.Value?.Trim() });
            }

            return stops;
        }
    }
}
