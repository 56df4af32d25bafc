/*
 * Holds metadata for one database: file paths and sizes in megabytes, creation date, compatibility
 * level, server version, state and user access. It is serializable, and the two root paths are
 * worked out from the file paths on every read rather than stored.
 */
using System.IO;

namespace GARLELIO.Services.Data.Contract.Metadata
{
    [System.Serializable]
    public class DatabaseInfo
    {
        public DatabaseCompatibilityLevel CompatibilityLevel { get; set; }
        public System.DateTime CreateDate { get; set; }
        public string DataFilePath { get; set; }
        public double DataFileSizeInMB { get; set; }
        public int Id { get; set; }
        public string LogFilePath { get; set; }
        public double LogFileSizeInMB { get; set; }
        public string Name { get; set; }

        public string RootDataFilePath
        {
            get
            {
                // Removes the file name from the path and keeps the folder with its trailing
                // separator, so "C:\Data\db.mdf" gives "C:\Data\". A null or empty path gives an
                // empty string.
                return string.IsNullOrEmpty(DataFilePath) ? "" : DataFilePath.Replace(Path.GetFileName(DataFilePath), "");
            }
        }

        public string RootLogFilePath
        {
            get
            {
                return string.IsNullOrEmpty(LogFilePath) ? "" : LogFilePath.Replace(Path.GetFileName(LogFilePath), "");
            }
        }

        public SqlServerVersion SqlServerVersion{ get; set; }
        public DatabaseState State { get; set; }
        public DatabaseUserAccess UserAccess { get; set; }
    }
}
