/*
 * Returns the BasemapCore folder under the path in the TEMP environment variable, creating it on
 * each access if it is missing.
 */
using System;
using System.IO;

namespace Core.Contract.Helpers
{
    public static class TempFolderHelper
    {
        public static string Folder
        {
            get
            {
                var tempPath = Environment.GetEnvironmentVariable("TEMP");
                var folder = Path.Combine(tempPath, "BasemapCore");
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);
                return folder;
            }
        }
    }
}
