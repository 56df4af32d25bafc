// Replacement for the NetexFares library, written for this project from its callers and the NeTEx element names.
using System.Xml.Serialization;

namespace NetexFares.XmlModel.Model.Netex
{
    /// <summary>
    /// An element that carries the NeTEx id and version attributes.
    /// </summary>
    public abstract class EntityInVersion
    {
        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("version")]
        public string Version { get; set; }
    }

    /// <summary>
    /// A reference to a NeTEx object by its id (ref) and version.
    /// </summary>
    public class VersionOfObjectRefStructure
    {
        [XmlAttribute("ref")]
        public string Ref { get; set; }

        [XmlAttribute("version")]
        public string Version { get; set; }

        /// <summary>The optional text of the reference (usually the name of the object).</summary>
        [XmlText]
        public string Value { get; set; }
    }

    public class OperatorRefStructure : VersionOfObjectRefStructure
    {
    }

    /// <summary>
    /// A code of an object in another system: the code as text, its system in the type attribute.
    /// </summary>
    public class PrivateCodeStructure
    {
        [XmlAttribute("type")]
        public string Type { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>
    /// A reference to an object in another system: its id (ref), the system (type) and a value.
    /// </summary>
    public class ExternalObjectRefStructure
    {
        [XmlAttribute("ref")]
        public string Ref { get; set; }

        [XmlAttribute("type")]
        public string Type { get; set; }

        [XmlText]
        public string Value { get; set; }
    }
}
