// Replacement for the Basemap.IO library, written for this project from its callers and the TransXChange schema element names.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Basemap.IO.Contract
{
    /// <summary>A TransXChange document (schema 2.4 unless downgraded), serialized with XmlSerializer.</summary>
    [XmlRoot("TransXChange", Namespace = Namespace)]
    public class TransXChange
    {
        public const string Namespace = "http://www.transxchange.org.uk/";

        [XmlAttribute("lang", Namespace = "http://www.w3.org/XML/1998/namespace")] public string Language { get; set; } = "en";
        [XmlAttribute] public DateTime CreationDateTime { get; set; }
        [XmlAttribute] public DateTime ModificationDateTime { get; set; }
        [XmlAttribute] public string Modification { get; set; } = "new";
        [XmlAttribute] public int RevisionNumber { get; set; }
        [XmlAttribute] public string FileName { get; set; }
        [XmlAttribute] public string SchemaVersion { get; set; } = "2.4";

        [XmlArrayItem("AnnotatedStopPointRef")] public List<TxcStopPoint> StopPoints { get; set; } = new List<TxcStopPoint>();
        [XmlArrayItem("RouteSection")] public List<TxcRouteSection> RouteSections { get; set; } = new List<TxcRouteSection>();
        [XmlArrayItem("Route")] public List<TxcRoute> Routes { get; set; } = new List<TxcRoute>();
        [XmlArrayItem("JourneyPatternSection")] public List<TxcJourneyPatternSection> JourneyPatternSections { get; set; } = new List<TxcJourneyPatternSection>();
        [XmlArrayItem("Operator")] public List<TxcOperator> Operators { get; set; } = new List<TxcOperator>();
        [XmlArrayItem("Service")] public List<TxcService> Services { get; set; } = new List<TxcService>();
        [XmlArrayItem("VehicleJourney")] public List<TxcVehicleJourney> VehicleJourneys { get; set; } = new List<TxcVehicleJourney>();
    }

    public class TxcStopPoint
    {
        public string StopPointRef { get; set; }
        public string CommonName { get; set; }
        public string LocalityName { get; set; }
    }

    public class TxcRouteSection
    {
        [XmlAttribute("id")] public string Id { get; set; }
        [XmlElement("RouteLink")] public List<TxcRouteLink> RouteLinks { get; set; } = new List<TxcRouteLink>();
    }

    public class TxcRouteLink
    {
        [XmlAttribute("id")] public string Id { get; set; }
        public TxcStopRef From { get; set; }
        public TxcStopRef To { get; set; }
        public string Direction { get; set; }
    }

    public class TxcStopRef
    {
        public string StopPointRef { get; set; }
    }

    public class TxcRoute
    {
        [XmlAttribute("id")] public string Id { get; set; }
        public string PrivateCode { get; set; }
        public string Description { get; set; }
        public string RouteSectionRef { get; set; }
    }

    public class TxcJourneyPatternSection
    {
        [XmlAttribute("id")] public string Id { get; set; }
        [XmlElement("JourneyPatternTimingLink")] public List<TxcTimingLink> TimingLinks { get; set; } = new List<TxcTimingLink>();
    }

    public class TxcTimingLink
    {
        [XmlAttribute("id")] public string Id { get; set; }
        public TxcStopUsage From { get; set; }
        public TxcStopUsage To { get; set; }
        public string RouteLinkRef { get; set; }
        /// <summary>xsd:duration, e.g. PT4M.</summary>
        public string RunTime { get; set; }
    }

    public class TxcStopUsage
    {
        [XmlAttribute] public int SequenceNumber { get; set; }
        public string WaitTime { get; set; }
        public string Activity { get; set; }
        public string StopPointRef { get; set; }
        public string TimingStatus { get; set; }
    }

    public class TxcOperator
    {
        [XmlAttribute("id")] public string Id { get; set; }
        public string NationalOperatorCode { get; set; }
        public string OperatorCode { get; set; }
        public string OperatorShortName { get; set; }
    }

    public class TxcService
    {
        public string ServiceCode { get; set; }
        [XmlArrayItem("Line")] public List<TxcLine> Lines { get; set; } = new List<TxcLine>();
        public TxcOperatingPeriod OperatingPeriod { get; set; }
        public string RegisteredOperatorRef { get; set; }
        public string Mode { get; set; }
        public string Description { get; set; }
        public TxcStandardService StandardService { get; set; }
    }

    public class TxcLine
    {
        [XmlAttribute("id")] public string Id { get; set; }
        public string LineName { get; set; }
    }

    public class TxcOperatingPeriod
    {
        /// <summary>yyyy-MM-dd.</summary>
        public string StartDate { get; set; }
        /// <summary>yyyy-MM-dd; none for an open end.</summary>
        public string EndDate { get; set; }
    }

    public class TxcStandardService
    {
        public string Origin { get; set; }
        public string Destination { get; set; }
        [XmlElement("JourneyPattern")] public List<TxcJourneyPattern> JourneyPatterns { get; set; } = new List<TxcJourneyPattern>();
    }

    public class TxcJourneyPattern
    {
        [XmlAttribute("id")] public string Id { get; set; }
        public string Direction { get; set; }
        public string RouteRef { get; set; }
        public string JourneyPatternSectionRefs { get; set; }
    }

    public class TxcVehicleJourney
    {
        public string PrivateCode { get; set; }
        public TxcOperatingProfile OperatingProfile { get; set; }
        public string VehicleJourneyCode { get; set; }
        public string ServiceRef { get; set; }
        public string LineRef { get; set; }
        public string JourneyPatternRef { get; set; }
        /// <summary>HH:mm:ss within the day the journey starts on (after DepartureDayShift).</summary>
        public string DepartureTime { get; set; }
        /// <summary>Days after the operating day the departure falls on (TransXChange 2.4).</summary>
        public int? DepartureDayShift { get; set; }
        public bool ShouldSerializeDepartureDayShift() => DepartureDayShift.HasValue;
    }

    public class TxcOperatingProfile
    {
        public TxcRegularDayType RegularDayType { get; set; }
    }

    /// <summary>Days of week as empty elements (an element present = runs that day); HolidaysOnly when no day is set.</summary>
    public class TxcRegularDayType
    {
        public TxcDaysOfWeek DaysOfWeek { get; set; }
        public string HolidaysOnly { get; set; }
    }

    public class TxcDaysOfWeek
    {
        public string Monday { get; set; }
        public string Tuesday { get; set; }
        public string Wednesday { get; set; }
        public string Thursday { get; set; }
        public string Friday { get; set; }
        public string Saturday { get; set; }
        public string Sunday { get; set; }
    }
}
