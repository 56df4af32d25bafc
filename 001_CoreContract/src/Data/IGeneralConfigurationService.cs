/*
 * Supplies the application, shared and temp data folders and several well-known file paths. It
 * also turns a given file path into a full path under one of those folders.
 */
namespace Core.Contract.Data
{
    public interface IGeneralConfigurationService
    {
        string ApplicationDataFolder { get; }

        string CommonApplicationDataFolder { get; }

        string TempApplicationDataFolder { get; }

        string GeoCoderDatabaseFilePath { get; }

        string SettingsFilePath { get; }

        string ProjectionFilePath { get; }

        string ProjectsFilePath { get; }

        string GetFullApplicationDataFilePath(string filePath);

        string GetSharedFullApplicationDataFilePath(string filePath);

        string GetTempFullPath(string path);
    }
}
