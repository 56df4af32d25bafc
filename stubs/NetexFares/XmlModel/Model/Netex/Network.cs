// Replacement for the NetexFares library, written for this project from its callers and the NeTEx element names.
using System.Xml.Serialization;

namespace NetexFares.XmlModel.Model.Netex
{
    /// <summary>
    /// An operator (ResourceFrame organisations).
    /// </summary>
    public class Operator : EntityInVersion
    {
        public PrivateCodeStructure PublicCode { get; set; }

        public string Name { get; set; }

        public override string ToString() => Name ?? Id;
    }

    /// <summary>
    /// A line (ServiceFrame lines).
    /// </summary>
    public class Line : EntityInVersion
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string PublicCode { get; set; }

        public OperatorRefStructure OperatorRef { get; set; }

        public ExternalObjectRefStructure ExternalLineRef { get; set; }

        public override string ToString() => PublicCode ?? Id;
    }

    /// <summary>
    /// A stop point of the network that fares are given between (ServiceFrame scheduledStopPoints).
    /// </summary>
    public class ScheduledStopPoint : EntityInVersion
    {
        public string Name { get; set; }

        public string NameSuffix { get; set; }

        public PrivateCodeStructure PublicCode { get; set; }
    }

    /// <summary>
    /// A fare zone with its member stop points (FareFrame fareZones).
    /// </summary>
    public class FareZone : EntityInVersion
    {
        public string Name { get; set; }

        [XmlArray("members")]
        [XmlArrayItem("ScheduledStopPointRef")]
        public VersionOfObjectRefStructure[] Members { get; set; }
    }
}
