/*
 * Gathers the dependencies shared by backup and restore: the zip service, the database backup and
 * restore service, the project XML service, and three configured file names. Subclasses reach them
 * through protected read-only fields, which are fixed once the constructor has run.
 */
namespace Core.Service.TRACCBackupRestore
{
    using System.IO;
    using Basemap.IO.Contract.Interfaces.Zip;
    using Contract;
    using Contract.Data;
    using Contract.Interfaces.Spitfire;
    using Contract.Spitfire.DataTransferObjects;

    /// <summary>
    /// Shared base for the TRACC Backup and Restore process.  
    /// Holds the services used during backup and restore, and the projection, projects and settings file names.
    /// </summary>
    public class TRACCBackupRestoreBase
    {
        protected readonly IZipService ZipService;
        protected readonly IDbBackupRestoreService DbBackupRestoreService;
        protected readonly IProjectXmlDtoService<ProjectXmlDto> ProjectXmlDbService;

        protected readonly string ProjectionFileName;
        protected readonly string ProjectsFileName;
        protected readonly string SettingsFileName;

        public TRACCBackupRestoreBase(IZipService zipService,
            IDbBackupRestoreService dbBackupRestoreService, IGeneralConfigurationService generalConfiguration,
            IProjectXmlDtoService<ProjectXmlDto> projectXmlDbService)
        {
            ZipService = zipService;
            DbBackupRestoreService = dbBackupRestoreService;
            ProjectXmlDbService = projectXmlDbService;
            // Path.GetFileName keeps only the name and drops the folder, so a configured path
            // "folder/map.prj" becomes "map.prj".
            ProjectionFileName = Path.GetFileName(generalConfiguration.ProjectionFilePath);
            ProjectsFileName = Path.GetFileName(generalConfiguration.ProjectsFilePath);
            SettingsFileName = Path.GetFileName(generalConfiguration.SettingsFilePath);
        }
    }
}
