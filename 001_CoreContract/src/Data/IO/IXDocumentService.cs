/*
 * Loads an XDocument from a URI and saves it to a TextWriter; options default to None.
 */
using System.IO;
using System.Xml.Linq;

namespace Core.Contract.Data.IO
{
    public interface IXDocumentService
    {
        XDocument Load(string uri);

        void Save(XDocument document, TextWriter textWriter, SaveOptions options = SaveOptions.None);
    }
}
