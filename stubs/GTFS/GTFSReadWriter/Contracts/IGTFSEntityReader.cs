// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.
using System.Collections.Generic;
using System.Threading;

namespace GTFS.GTFSReadWriter.Contracts
{
    /// <summary>
    /// Reads the rows of one GTFS entity (one text file) from a feed folder or zip.
    /// </summary>
    public interface IGTFSEntityReader<T>
    {
        IEnumerable<T> Read(string path, CancellationToken cancellationToken = default);
    }
}
