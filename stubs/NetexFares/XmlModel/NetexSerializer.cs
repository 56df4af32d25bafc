// Replacement for the NetexFares library, written for this project from its callers and the NeTEx element names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using NetexFares.XmlModel.Model.Netex;

namespace NetexFares.XmlModel
{
    /// <summary>
    /// Reads and writes NeTEx files with the XmlSerializer over the NeTEx element names of the
    /// model, and checks files against the rules of the NeTEx schema the model relies on.
    /// </summary>
    public class NetexSerializer : INetexSerializer
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(PublicationDelivery), PublicationDelivery.NetexNamespace);

        private static readonly string[] TariffBases =
        {
            "route", "distance", "unitSection", "zone", "zoneToZone", "pointToPoint", "flat", "period",
            "tour", "group", "discount", "free", "other"
        };

        public PublicationDelivery Deserialize(string path)
        {
            using (var reader = XmlReader.Create(path))
            {
                return (PublicationDelivery)Serializer.Deserialize(reader);
            }
        }

        public void Serialize(PublicationDelivery delivery, string path)
        {
            var settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            using (var writer = XmlWriter.Create(path, settings))
            {
                var namespaces = new XmlSerializerNamespaces();
                namespaces.Add(string.Empty, PublicationDelivery.NetexNamespace);
                Serializer.Serialize(writer, delivery, namespaces);
            }
        }

        /// <summary>
        /// Errors: the file is not well-formed XML, the root is not a NeTEx PublicationDelivery
        /// with its version, PublicationTimestamp and ParticipantRef, an id is given twice for the
        /// same element and version, or an Amount, Duration or TariffBasis has no valid value, or
        /// the file cannot be read into the model. Warnings: a reference to an id that is not in the
        /// file, content that the model does not read.
        /// </summary>
        public (IEnumerable<Exception>, IEnumerable<Exception>) SchemaChecker(string path)
        {
            var errors = new List<Exception>();
            var warnings = new List<Exception>();
            XDocument document;
            try
            {
                document = XDocument.Load(path, LoadOptions.SetLineInfo);
            }
            catch (Exception e) when (e is XmlException || e is IOException || e is UnauthorizedAccessException)
            {
                errors.Add(e);
                return (errors, warnings);
            }

            XNamespace ns = PublicationDelivery.NetexNamespace;
            var root = document.Root;
            if (root.Name != ns + "PublicationDelivery")
            {
                errors.Add(Problem(root, $"The root element is {root.Name}, not PublicationDelivery in {ns}."));
                return (errors, warnings);
            }

            if (root.Attribute("version") == null)
            {
                errors.Add(Problem(root, "PublicationDelivery has no version attribute."));
            }

            var timestamp = root.Element(ns + "PublicationTimestamp");
            if (timestamp == null || !IsValid(() => XmlConvert.ToDateTime(timestamp.Value, XmlDateTimeSerializationMode.RoundtripKind)))
            {
                errors.Add(Problem(timestamp ?? root, "PublicationTimestamp is missing or not an xs:dateTime."));
            }

            if (root.Element(ns + "ParticipantRef") == null)
            {
                errors.Add(Problem(root, "ParticipantRef is missing."));
            }

            var identified = root.Descendants().Where(e => e.Attribute("id") != null).ToList();
            foreach (var duplicate in identified
                         .GroupBy(e => (e.Name.LocalName, (string)e.Attribute("id"), (string)e.Attribute("version")))
                         .Where(g => g.Count() > 1))
            {
                errors.Add(Problem(duplicate.Skip(1).First(), $"{duplicate.Key.LocalName} id '{duplicate.Key.Item2}' version '{duplicate.Key.Item3}' is given more than once."));
            }

            var ids = new HashSet<string>(identified.Select(e => (string)e.Attribute("id")));
            foreach (var reference in root.Descendants().Where(e => e.Name.LocalName.EndsWith("Ref") && e.Attribute("ref") != null))
            {
                if (!ids.Contains((string)reference.Attribute("ref")))
                {
                    warnings.Add(Problem(reference, $"{reference.Name.LocalName} '{(string)reference.Attribute("ref")}' refers to nothing in this file."));
                }
            }

            foreach (var amount in root.Descendants(ns + "Amount").Where(e => !IsValid(() => XmlConvert.ToDecimal(e.Value))))
            {
                errors.Add(Problem(amount, $"Amount '{amount.Value}' is not a decimal."));
            }

            foreach (var duration in root.Descendants(ns + "Duration").Where(e => !IsValid(() => XmlConvert.ToTimeSpan(e.Value))))
            {
                errors.Add(Problem(duration, $"Duration '{duration.Value}' is not an xs:duration (e.g. P7D)."));
            }

            foreach (var basis in root.Descendants(ns + "TariffBasis").Where(e => !TariffBases.Contains(e.Value.Trim())))
            {
                errors.Add(Problem(basis, $"TariffBasis '{basis.Value}' is not one of {string.Join(", ", TariffBases)}."));
            }

            var events = new XmlDeserializationEvents
            {
                OnUnknownElement = (s, e) => warnings.Add(new XmlSchemaException($"{e.Element.Name} is not read.", null, e.LineNumber, e.LinePosition)),
                OnUnknownAttribute = (s, e) => warnings.Add(new XmlSchemaException($"Attribute {e.Attr.Name} is not read.", null, e.LineNumber, e.LinePosition))
            };
            try
            {
                using (var reader = XmlReader.Create(path))
                {
                    Serializer.Deserialize(reader, events);
                }
            }
            catch (InvalidOperationException e)
            {
                errors.Add(e.InnerException ?? e);
            }

            return (errors, warnings);
        }

        private static bool IsValid(Action parse)
        {
            try
            {
                parse();
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }
        }

        private static XmlSchemaException Problem(XObject node, string message)
        {
            var info = (IXmlLineInfo)node;
            return new XmlSchemaException(message, null, info.LineNumber, info.LinePosition);
        }
    }
}
