/*
 * Opens an XmlReader over an XElement and saves it to a TextWriter; options default to None.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace Core.Contract.Data.IO
{
    public interface IXElementService
    {
        XmlReader CreateReader(XElement element);

        void Save(XElement element, TextWriter textWriter, SaveOptions options = SaveOptions.None);
    }
}
