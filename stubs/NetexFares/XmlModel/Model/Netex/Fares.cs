// Replacement for the NetexFares library, written for this project from its callers and the NeTEx element names.
using System.Xml.Serialization;

namespace NetexFares.XmlModel.Model.Netex
{
    /// <summary>
    /// A tariff: the fare structure of one product on a line (FareFrame tariffs).
    /// </summary>
    public class Tariff : EntityInVersion
    {
        public string Name { get; set; }

        public OperatorRefStructure OperatorRef { get; set; }

        public VersionOfObjectRefStructure LineRef { get; set; }

        /// <summary>NeTEx TariffBasis: distance, pointToPoint, zone, flat, period, ...</summary>
        public string TariffBasis { get; set; }

        [XmlArray("timeIntervals")]
        public TimeInterval[] TimeIntervals { get; set; }

        [XmlArray("fareStructureElements")]
        public FareStructureElement[] FareStructureElements { get; set; }
    }

    /// <summary>
    /// A validity period of a pass; Duration is an xsd:duration such as P7D.
    /// </summary>
    public class TimeInterval : EntityInVersion
    {
        public string Name { get; set; }

        public string Duration { get; set; }
    }

    public class FareStructureElement : EntityInVersion
    {
        public string Name { get; set; }

        [XmlArray("distanceMatrixElements")]
        public DistanceMatrixElement[] DistanceMatrixElements { get; set; }

        public GenericParameterAssignment GenericParameterAssignment { get; set; }
    }

    /// <summary>
    /// A journey between two stop points that a price is given for.
    /// </summary>
    public class DistanceMatrixElement : EntityInVersion
    {
        public VersionOfObjectRefStructure StartScheduledStopPointRef { get; set; }

        public VersionOfObjectRefStructure EndScheduledStopPointRef { get; set; }
    }

    public class GenericParameterAssignment : EntityInVersion
    {
        [XmlAttribute("order")]
        public int Order { get; set; }

        [XmlArray("limitations")]
        [XmlArrayItem("UserProfile")]
        public UserProfile[] Limitations { get; set; }
    }

    /// <summary>
    /// The kind of traveller a product is for (adult, child, ...).
    /// </summary>
    public class UserProfile : EntityInVersion
    {
        public string Name { get; set; }
    }

    public class PreassignedFareProduct : EntityInVersion
    {
        public string Name { get; set; }

        public OperatorRefStructure OperatorRef { get; set; }
    }

    /// <summary>
    /// A product as it is sold (e.g. "paper ticket"), with the products it contains.
    /// </summary>
    public class SalesOfferPackage : EntityInVersion
    {
        public string Name { get; set; }

        [XmlArray("salesOfferPackageElements")]
        public SalesOfferPackageElement[] SalesOfferPackageElements { get; set; }
    }

    public class SalesOfferPackageElement : EntityInVersion
    {
        [XmlAttribute("order")]
        public int Order { get; set; }

        public VersionOfObjectRefStructure PreassignedFareProductRef { get; set; }
    }

    /// <summary>
    /// The prices of a sales offer package under a tariff, one cell per price.
    /// </summary>
    public class FareTable : EntityInVersion
    {
        public string Name { get; set; }

        [XmlElement("pricesFor")]
        public FareTablePricesFor PricesFor { get; set; }

        [XmlElement("usedIn")]
        public FareTableUsedIn UsedIn { get; set; }

        [XmlArray("cells")]
        public Cell[] Cells { get; set; }
    }

    public class FareTablePricesFor
    {
        public VersionOfObjectRefStructure PreassignedFareProductRef { get; set; }

        public VersionOfObjectRefStructure SalesOfferPackageRef { get; set; }
    }

    public class FareTableUsedIn
    {
        public VersionOfObjectRefStructure TariffRef { get; set; }
    }

    /// <summary>
    /// One price: for a journey (DistanceMatrixElementPrice) or a period (TimeIntervalPrice).
    /// </summary>
    public class Cell : EntityInVersion
    {
        [XmlAttribute("order")]
        public int Order { get; set; }

        public DistanceMatrixElementPrice DistanceMatrixElementPrice { get; set; }

        public TimeIntervalPrice TimeIntervalPrice { get; set; }
    }

    public class DistanceMatrixElementPrice : EntityInVersion
    {
        public float Amount { get; set; }

        public VersionOfObjectRefStructure DistanceMatrixElementRef { get; set; }
    }

    public class TimeIntervalPrice : EntityInVersion
    {
        public float Amount { get; set; }

        public VersionOfObjectRefStructure TimeIntervalRef { get; set; }
    }
}
