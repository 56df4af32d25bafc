/*
 * Exposes the download link for each prerequisite installer, read by key from the executable's
 * appSettings. Each key is the constant's own name, so the configuration file must use entries
 * named exactly like DotNet40DownloadLink.
 */
using System.Configuration;

namespace GARLELIO.RequirementsInstaller
{
    public static class RequirementsInstallersConfiguration
    {
        private const string AccessConnectivityEngineX64DownloadLink = nameof(AccessConnectivityEngineX64DownloadLink);
        private const string DotNet40DownloadLink = nameof(DotNet40DownloadLink);
        private const string GeoCoderDownloadLink = nameof(GeoCoderDownloadLink);
        private const string SqlServerExpressX64DownloadLink = nameof(SqlServerExpressX64DownloadLink);
        private const string SqlServerLocalDbX64DownloadLink = nameof(SqlServerLocalDbX64DownloadLink);
        private const string GARLELIOInstallerX64DownloadLink = nameof(GARLELIOInstallerX64DownloadLink);

        public static string AccessConnectivityEngineX64 => Settings[AccessConnectivityEngineX64DownloadLink].Value;
        public static string DotNet40 => Settings[DotNet40DownloadLink].Value;
        public static string GeoCoder => Settings[GeoCoderDownloadLink].Value;
        public static string SqlServerExpressX64 => Settings[SqlServerExpressX64DownloadLink].Value;
        public static string SqlServerLocalDbX64 => Settings[SqlServerLocalDbX64DownloadLink].Value;
        public static string GARLELIOInstallerX64 => Settings[GARLELIOInstallerX64DownloadLink].Value;

        /// <summary>
        /// The configuration file is opened again on every property read, so changes on disk are
        /// picked up at the next access. A key absent from appSettings gives a null element, and
        /// reading its Value then throws a NullReferenceException.
        /// </summary>
        private static KeyValueConfigurationCollection Settings => ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings;
    }
}
