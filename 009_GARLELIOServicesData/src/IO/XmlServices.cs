/*
 * XDocument, XElement and XmlSerializer behind their Core.Contract interfaces, so XML file work
 * can be replaced in tests.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Core.Contract.Data.IO;

namespace GARLELIO.Services.Data.IO
{
    public class XDocumentService : IXDocumentService
    {
        public XDocument Load(string uri) => XDocument.Load(uri);

        public void Save(XDocument document, TextWriter textWriter, SaveOptions options = SaveOptions.None) => document.Save(textWriter, options);
    }

    public class XElementService : IXElementService
    {
        public XmlReader CreateReader(XElement element) => element.CreateReader();

        public void Save(XElement element, TextWriter textWriter, SaveOptions options = SaveOptions.None) => element.Save(textWriter, options);
    }

    /// <summary>
    /// Reads what SafeWriterService.SaveProjections writes (the plain XmlSerializer format).
    /// </summary>
    public class XmlSerializerService : IXmlSerializerService
    {
        public T Deserialize<T>(XmlReader xmlReader) => (T)new XmlSerializer(typeof(T)).Deserialize(xmlReader);

        public T Deserialize<T>(Stream stream) => (T)new XmlSerializer(typeof(T)).Deserialize(stream);
    }
}
