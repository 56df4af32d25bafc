/*
 * Declares parsing of zipped GML paths into roads, with a settable Road property.
 */
using Core.Contract.GML;

namespace Core.Contract.Interfaces
{
    public interface IGMLFile
    {
        Roads Road { get; set; }

        Roads ParseGML(string[] zippedGmlPaths);
    }
}
