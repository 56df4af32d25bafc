// Replacement for the PointMap map library's file extensions, written for this project from its callers.
using System.IO;

namespace PointMap
{
    /// <summary>File helpers.</summary>
    public static class FileExtensions
    {
        /// <summary>True when the file cannot be opened for exclusive read and write, e.g. another program holds it.</summary>
        public static bool IsFileLocked(this FileInfo file)
        {
            try
            {
                using (file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                return true;
            }
        }
    }
}
