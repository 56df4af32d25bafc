// Replacement for the Basemap.IO library, written for this project from its callers.
using System.Collections.Generic;
using Basemap.IO.Contract.GMLRoad;

namespace Basemap.IO.Contract.Model.GMLRoad
{
    /// <summary>Receives the links read from a road file, batch by batch.</summary>
    public interface IExportLink
    {
        void Write(IReadOnlyList<Link> links);
    }
}
