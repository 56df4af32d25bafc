/*
 * Reads project details from a zip backup and restores a project from either a zip or a .bak file.
 * GetProjectInformation returns the project together with flags that say whether projection and
 * settings files are present. Callers can use those flags to pick the restoreSettings and
 * restoreProjections arguments of RestoreZipFile.
 */
using Core.Contract.Controls.Notification;
using GARLELIO.Services.Data.Contract.Metadata;

namespace Core.Contract.Data
{
    /// <summary>
    /// Tracc Restore Service interface
    /// </summary>
    public interface ITRACCRestoreService
    {
        (Project project, bool projectionFileIsAvailable, bool settingsFileIsAvailable)
            GetProjectInformation(string backupZipAddress);

        void RestoreZipFile(Project project, string backupZipAddress, bool restoreSettings, bool restoreProjections, IBusyMessage busyMessage);

        void RestoreBakFile(Project project, string backupAddress, IBusyMessage busyMessage);
    }
}
