/*
 * Points the settings service at a temporary file, loads it so the defaults are written, then
 * changes the active engine, bulk copy chunk size and connection, saves and reloads. It checks
 * that the service's getters read the reloaded values. The service's original FilePath is put back
 * in finally, so later tests that resolve the same service see it unchanged.
 */
using System;
using System.IO;
using Core.Common;
using Core.Contract.Data;
using GARLELIO.Services.Data.Contract;
using Xunit;

namespace Tests.Data
{
    /// <summary>The settings file: a changed setting is saved and loaded back through the settings service.</summary>
    public class SettingsTests
    {
        [Fact]
        public void A_changed_setting_is_saved_and_loaded_back_and_the_active_engine_reads_it()
        {
            CoreStart.Core();
            var settings = AutofacDependencyInjector.ResolveService<ISettingsService>();
            var previous = settings.FilePath;
            // A GUID in the file name makes sure the file doesn't exist yet, so the first Load
            // starts from a missing file.
            settings.FilePath = Path.Combine(Path.GetTempPath(), $"settings-{Guid.NewGuid():N}.xml");
            try
            {
                // A missing file is written with the defaults and read back.
                var loaded = settings.Load();
                Assert.True(File.Exists(settings.FilePath));
                Assert.Equal(1000, loaded.DatabaseSettingsV2_1.SqlServerEngineBulkCopyChunkSize);

                loaded.DatabaseSettingsV2_1.ActiveConnectionType = DatabaseConnectionType.SqlServerEngine;
                loaded.DatabaseSettingsV2_1.SqlServerEngineBulkCopyChunkSize = 250;
                loaded.DatabaseSettingsV2_1.ActiveSqlServerEngineConnection = "data source=.\\PLANNING;integrated security=True";
                settings.Save(loaded);
                var reloaded = settings.Load();

                // Each Load returns a new object and makes it the current settings, which the two
                // getters below then read.
                Assert.NotSame(loaded, reloaded);
                Assert.Same(reloaded, settings.CurrentSettings);
                Assert.Equal(250, settings.GetBulkCopyChunkSize());
                Assert.Equal(".\\PLANNING", settings.GetActiveConnection().DataSource);
            }
            finally
            {
                File.Delete(settings.FilePath);
                settings.FilePath = previous;
            }
        }
    }
}
