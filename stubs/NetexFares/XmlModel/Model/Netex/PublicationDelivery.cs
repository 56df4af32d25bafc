// Replacement for the NetexFares library, written for this project from its callers and the NeTEx element names.
using System;
using System.Xml.Serialization;

namespace NetexFares.XmlModel.Model.Netex
{
    /// <summary>
    /// The root element of a NeTEx file.
    /// </summary>
    [XmlRoot("PublicationDelivery", Namespace = NetexNamespace)]
    public class PublicationDelivery
    {
        public const string NetexNamespace = "http://www.netex.org.uk/netex";

        [XmlAttribute("version")]
        public string Version { get; set; }

        public DateTime PublicationTimestamp { get; set; }

        public string ParticipantRef { get; set; }

        public string Description { get; set; }

        [XmlArray("dataObjects")]
        [XmlArrayItem("CompositeFrame")]
        public CompositeFrame[] DataObjects { get; set; }
    }

    public abstract class Frame : EntityInVersion
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// A frame made of frames, with the defaults (currency) that apply to all of them.
    /// </summary>
    public class CompositeFrame : Frame
    {
        public FrameDefaults FrameDefaults { get; set; }

        [XmlArray("frames")]
        [XmlArrayItem("ResourceFrame", typeof(ResourceFrame))]
        [XmlArrayItem("ServiceFrame", typeof(ServiceFrame))]
        [XmlArrayItem("FareFrame", typeof(FareFrame))]
        public Frame[] Frames { get; set; }
    }

    public class FrameDefaults
    {
        public string DefaultCurrency { get; set; }
    }

    public class ResourceFrame : Frame
    {
        [XmlArray("organisations")]
        [XmlArrayItem("Operator")]
        public Operator[] Organisations { get; set; }
    }

    public class ServiceFrame : Frame
    {
        [XmlArray("lines")]
        [XmlArrayItem("Line")]
        public Line[] Lines { get; set; }

        [XmlArray("scheduledStopPoints")]
        [XmlArrayItem("ScheduledStopPoint")]
        public ScheduledStopPoint[] ScheduledStopPoints { get; set; }
    }

    public class FareFrame : Frame
    {
        [XmlArray("fareZones")]
        [XmlArrayItem("FareZone")]
        public FareZone[] FareZones { get; set; }

        [XmlArray("tariffs")]
        [XmlArrayItem("Tariff")]
        public Tariff[] Tariffs { get; set; }

        [XmlArray("fareProducts")]
        [XmlArrayItem("PreassignedFareProduct")]
        public PreassignedFareProduct[] FareProducts { get; set; }

        [XmlArray("salesOfferPackages")]
        [XmlArrayItem("SalesOfferPackage")]
        public SalesOfferPackage[] SalesOfferPackages { get; set; }

        [XmlArray("fareTables")]
        [XmlArrayItem("FareTable")]
        public FareTable[] FareTables { get; set; }
    }
}
