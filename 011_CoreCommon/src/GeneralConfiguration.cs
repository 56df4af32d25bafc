using System;
using System.IO;

namespace Core.Common
{
    /// <summary>
    /// The per-user data folder ("Spitfire" under the roaming application data) and paths inside it.
    /// </summary>
    public static class GeneralConfiguration
    {
        private const string ApplicationFolderName = "Spitfire";

        /// <summary>
        /// Created when missing, so the returned folder always exists.
        /// </summary>
        public static string ApplicationDataFolder
        {
            get
            {
                var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ApplicationFolderName);
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        public static string GetFullApplicationDataFilePath(string fileName)
        {
            return Path.Combine(ApplicationDataFolder, fileName);
        }
    }
}
