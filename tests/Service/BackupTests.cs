/*
 * Builds two zip files laid out the way a backup is staged: one with the project record, a
 * database backup and the projections file, and one without the backup. It then asks the restore
 * service what each holds. The record is written through the project XML DTO service from a mapped
 * Project, the .bak file holds only a short text, and everything lives in a temporary folder that
 * is deleted in finally.
 */
using System;
using System.IO;
using AutoMapper;
using Basemap.IO.Contract.Interfaces.Zip;
using Core.Common;
using Core.Contract;
using Core.Contract.Data;
using Core.Contract.Exceptions;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire.DataTransferObjects;
using Xunit;

namespace Tests.Service
{
    /// <summary>A project backup zip is inspected before it is restored.</summary>
    public class BackupTests
    {
        [Fact]
        public void The_project_record_and_the_optional_files_are_read_from_a_zip_laid_out_like_a_zip_backup()
        {
            CoreStart.Core();
            var configuration = AutofacDependencyInjector.ResolveService<IGeneralConfigurationService>();
            var zipService = AutofacDependencyInjector.ResolveService<IZipService>();
            var restore = AutofacDependencyInjector.ResolveService<ITRACCRestoreService>();
            var folder = Path.Combine(Path.GetTempPath(), "backup-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // Staged as CreateZipBackup stages them: the project record under the projects file's name, the database
                // backup under the archive's name and a copy of the projections file.
                var project = new Project { Guid = Guid.NewGuid(), Name = "Town centre", Description = "2024 base", Projection = 27700, CreatedOn = new DateTime(2024, 3, 1) };
                var record = Path.Combine(folder, Path.GetFileName(configuration.ProjectsFilePath));
                AutofacDependencyInjector.ResolveService<IProjectXmlDtoService<ProjectXmlDto>>().AddOrUpdate(record, Mapper.Map<ProjectXmlDto>(project));
                var bak = Path.Combine(folder, "Plan.bak");
                File.WriteAllText(bak, "database");
                var projections = Path.Combine(folder, Path.GetFileName(configuration.ProjectionFilePath));
                File.WriteAllText(projections, "<ArrayOfProjectionContract />");
                var zip = Path.Combine(folder, "Plan.zip");
                zipService.Compress(new[] { record, bak, projections }, zip, 5);
                var noBackup = Path.Combine(folder, "NoBackup.zip");
                zipService.Compress(new[] { record, projections }, noBackup, 5);

                // The call returns the project read from the record, plus whether the projections
                // file and a settings file are in the zip; no settings file was added, so the last
                // flag is false.
                var (info, projectionFileIsAvailable, settingsFileIsAvailable) = restore.GetProjectInformation(zip);

                Assert.Equal((project.Guid, "Town centre", "2024 base", 27700), (info.Guid, info.Name, info.Description, info.Projection));
                Assert.True(projectionFileIsAvailable);
                Assert.False(settingsFileIsAvailable);
                // Given a .bak file instead of a zip, the project name comes from the file name
                // without its extension, Plan here.
                Assert.Equal("Plan", restore.GetProjectInformation(bak).project.Name);
                // A zip without the database backup is refused with CoreGenericException.
                Assert.Throws<CoreGenericException>(() => restore.GetProjectInformation(noBackup));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
