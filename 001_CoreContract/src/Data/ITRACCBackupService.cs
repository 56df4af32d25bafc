/*
 * Writes a project backup either as a zip, with settings and projections optional, or as a .bak
 * file, reporting through an IBusyMessage.
 */
using Core.Contract.Controls.Notification;

namespace Core.Contract.Data
{
    public interface ITRACCBackupService
    {
        void CreateZipBackup(Project project, string backupZipAddress, bool backupSettings, bool backupProjections, IBusyMessage busyMessage);

        void CreateBakBackup(Project project, string backupAddress, IBusyMessage busyMessage);
    }
}
