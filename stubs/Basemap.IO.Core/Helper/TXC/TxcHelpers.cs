// Replacement for the Basemap.IO library, written for this project from its callers and the TransXChange schema element names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Basemap.IO.Contract;
using Basemap.IO.Contract.Model.TXC.Interfaces;

namespace Basemap.IO.Core.Helper.TXC
{
    /// <summary>Makes a TransXChange 2.4 document valid for an earlier schema version.</summary>
    public class TxcDowngradeHelper
    {
        /// <summary>The vehicle modes schema 2.1 knows.</summary>
        private static readonly HashSet<string> Modes21 = new HashSet<string> { "air", "bus", "coach", "ferry", "metro", "rail", "tram", "underground" };

        private readonly TXCVersion _version;

        public TxcDowngradeHelper(TransXChange txc, TXCVersion version)
        {
            Txc = txc;
            _version = version;
        }

        public TransXChange Txc { get; }

        /// <summary>To 2.1: sets the schema version, drops DepartureDayShift (2.4 only) and modes 2.1 does not know.</summary>
        public void ConsistencyUpdate()
        {
            if (_version != TXCVersion.TXC21)
            {
                return;
            }

            Txc.SchemaVersion = "2.1";
            foreach (var journey in Txc.VehicleJourneys)
            {
                journey.DepartureDayShift = null;
            }

            foreach (var service in Txc.Services.Where(s => s.Mode != null && !Modes21.Contains(s.Mode)))
            {
                service.Mode = null;
            }
        }
    }

    /// <summary>Reads the root attributes, operators, services, lines, operating period and journey count of a TransXChange file.</summary>
    public class TxcMetaDataReader : ITxcMetaDataReader
    {
        public TxcMetaData Read(string fileName)
        {
            var root = XDocument.Load(fileName).Root;
            var all = root.Descendants().ToList();
            IEnumerable<string> Values(string name) => all.Where(e => e.Name.LocalName == name).Select(e => e.Value.Trim()).Where(v => v.Length > 0).Distinct();
            DateTime? Date(string name) => Values(name).Select(v => (DateTime?)XmlConvert.ToDateTime(v, XmlDateTimeSerializationMode.Unspecified)).FirstOrDefault();
            string Attribute(string name) => (string)root.Attribute(name);
            return new TxcMetaData
            {
                FileName = Attribute("FileName"),
                SchemaVersion = Attribute("SchemaVersion"),
                Modification = Attribute("Modification"),
                RevisionNumber = int.TryParse(Attribute("RevisionNumber"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var revision) ? revision : 0,
                CreationDateTime = Attribute("CreationDateTime") == null ? (DateTime?)null : XmlConvert.ToDateTime(Attribute("CreationDateTime"), XmlDateTimeSerializationMode.Unspecified),
                ModificationDateTime = Attribute("ModificationDateTime") == null ? (DateTime?)null : XmlConvert.ToDateTime(Attribute("ModificationDateTime"), XmlDateTimeSerializationMode.Unspecified),
                OperatorCodes = all.Where(e => e.Name.LocalName == "Operator").Select(o => o.Elements().FirstOrDefault(e => e.Name.LocalName == "NationalOperatorCode" || e.Name.LocalName == "OperatorCode")?.Value.Trim()).Where(v => !string.IsNullOrEmpty(v)).Distinct().ToList(),
                ServiceCodes = Values("ServiceCode").ToList(),
                LineNames = Values("LineName").ToList(),
                StartDate = all.Where(e => e.Name.LocalName == "OperatingPeriod").SelectMany(p => p.Elements().Where(e => e.Name.LocalName == "StartDate")).Select(e => (DateTime?)XmlConvert.ToDateTime(e.Value.Trim(), XmlDateTimeSerializationMode.Unspecified)).Min(),
                EndDate = all.Where(e => e.Name.LocalName == "OperatingPeriod").SelectMany(p => p.Elements().Where(e => e.Name.LocalName == "EndDate")).Select(e => (DateTime?)XmlConvert.ToDateTime(e.Value.Trim(), XmlDateTimeSerializationMode.Unspecified)).Max(),
                NumberOfVehicleJourneys = all.Count(e => e.Name.LocalName == "VehicleJourney")
            };
        }
    }

    /// <summary>Checks that each reference of a TransXChange file names an element defined in the file.</summary>
    public class TxcReferencesChecker : ITxcReferencesChecker
    {
        /// <summary>Reference element → (defining element, where its key is: "@id" or a child element name).</summary>
        private static readonly Dictionary<string, (string Element, string Key)> References = new Dictionary<string, (string, string)>
        {
            { "RouteSectionRef", ("RouteSection", "@id") },
            { "RouteLinkRef", ("RouteLink", "@id") },
            { "RouteRef", ("Route", "@id") },
            { "JourneyPatternSectionRefs", ("JourneyPatternSection", "@id") },
            { "JourneyPatternRef", ("JourneyPattern", "@id") },
            { "JourneyPatternTimingLinkRef", ("JourneyPatternTimingLink", "@id") },
            { "OperatorRef", ("Operator", "@id") },
            { "RegisteredOperatorRef", ("Operator", "@id") },
            { "LineRef", ("Line", "@id") },
            { "ServiceRef", ("Service", "ServiceCode") },
            { "VehicleJourneyRef", ("VehicleJourney", "VehicleJourneyCode") },
            { "StopPointRef", ("StopPoints", "StopPointRef") }
        };

        public IList<string> Check(string fileName)
        {
            var document = XDocument.Load(fileName, LoadOptions.SetLineInfo);
            var all = document.Descendants().ToList();
            var defined = new Dictionary<string, HashSet<string>>();
            foreach (var target in References.Values.Distinct())
            {
                var elements = all.Where(e => e.Name.LocalName == target.Element);
                var keys = target.Key == "@id"
                    ? elements.Select(e => (string)e.Attribute("id"))
                    : elements.SelectMany(e => e.Descendants().Where(d => d.Name.LocalName == target.Key || (target.Key == "StopPointRef" && d.Name.LocalName == "AtcoCode"))).Select(d => d.Value.Trim());
                defined[target.Element + target.Key] = new HashSet<string>(keys.Where(k => k != null));
            }

            var messages = new List<string>();
            foreach (var reference in all.Where(e => References.ContainsKey(e.Name.LocalName) && !e.HasElements))
            {
                var target = References[reference.Name.LocalName];
                // Stop point references inside the StopPoints list are the definitions themselves.
                if (target.Element == "StopPoints" && reference.Ancestors().Any(a => a.Name.LocalName == "StopPoints"))
                {
                    continue;
                }

                if (!defined[target.Element + target.Key].Contains(reference.Value.Trim()))
                {
                    messages.Add($"{reference.Name.LocalName} '{reference.Value.Trim()}' (line {((IXmlLineInfo)reference).LineNumber}) refers to no {target.Element} in the file.");
                }
            }

            return messages;
        }
    }
}
