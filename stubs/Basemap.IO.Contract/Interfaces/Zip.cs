// Replacement for the Basemap.IO library, written for this project from its callers.
using System;
using System.Collections.Generic;

namespace Basemap.IO.Contract.Interfaces.Zip
{
    /// <summary>Progress of a zip operation.</summary>
    public class ZipProgressEventArgs : EventArgs
    {
        public ZipProgressEventArgs(double percentComplete)
        {
            PercentComplete = percentComplete;
        }

        /// <summary>0 to 100.</summary>
        public double PercentComplete { get; }
    }

    /// <summary>Creates, lists and extracts zip archives.</summary>
    public interface IZipService
    {
        /// <summary>Puts the files (by file name) into a new archive; level 0 (store) to 9 (best).</summary>
        void Compress(IEnumerable<string> files, string zipFilePath, int compressionLevel, Action<ZipProgressEventArgs> progress = null);

        /// <summary>Names of the entries of an archive.</summary>
        IList<string> GetZipContents(string zipFilePath);

        /// <summary>Extracts the entries (all when entryNames is null) into a folder; returns the extracted paths.</summary>
        IList<string> ExtractZipFile(string zipFilePath, string outFolder, IEnumerable<string> entryNames = null, Action<ZipProgressEventArgs> progress = null);
    }
}
