/*
 * Tests three application-data registries against their files: a project moved to the shared list
 * and back, projections saved and read back whole or filtered to grid-based ones, and publishing
 * templates added and removed by id. Each test first calls Configuration(), which starts the core
 * before any service is resolved. It then takes its file paths from that configuration and passes
 * them to an AppDataFiles held by a using declaration, so that object is disposed when the test
 * ends. The assertions look only at the items the test itself adds, picked out by Guid or Id, so
 * other entries already in the files do not change them.
 */
using System;
using System.IO;
using System.Linq;
using Core.Common;
using Core.Contract;
using Core.Contract.Data;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Properties;
using Core.Contract.Publishing;
using Core.Contract.Spitfire;
using ThinkGeo.Core;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// The registry files in the application data folders: the local and the shared project lists, the projections and
    /// the publishing templates.
    /// </summary>
    public class ProjectRegistryTests
    {
        /// <summary>
        /// Runs CoreStart.Core() before the resolve, so the configuration service comes from a
        /// started core; each test resolves its other services only after this call.
        /// </summary>
        private static IGeneralConfigurationService Configuration()
        {
            CoreStart.Core();
            return AutofacDependencyInjector.ResolveService<IGeneralConfigurationService>();
        }

        [Fact]
        public void Sharing_moves_a_project_to_the_shared_list_and_unsharing_moves_it_back()
        {
            var configuration = Configuration();
            // Both the local projects file and the file of the same name in the shared application
            // data folder go to AppDataFiles, because the test moves a project between the two
            // lists.
            using var files = new AppDataFiles(configuration.ProjectsFilePath,
                configuration.GetSharedFullApplicationDataFilePath(Path.GetFileName(configuration.ProjectsFilePath)));
            var registry = AutofacDependencyInjector.ResolveService<IProjectXmlManagerService>();
            var project = new Project { Guid = Guid.NewGuid(), Name = "Bus review", CreatedOn = new DateTime(2024, 2, 1) };
            registry.AddOrUpdate(project);

            registry.ShareProject(project);
            var shared = registry.SingleOrDefault(project.Guid);
            var sharedList = registry.GetSharedProjects().Where(p => p.Guid == project.Guid).ToList();
            var listedWhileShared = registry.GetAll().Where(p => p.Guid == project.Guid).ToList();
            // Sharing a project that is already shared throws InvalidOperationException; this is
            // checked while the project is still shared.
            Assert.Throws<InvalidOperationException>(() => registry.ShareProject(project));
            registry.UnShareProject(project);
            var unshared = registry.SingleOrDefault(project.Guid);

            Assert.True(shared.IsShared);
            // After unsharing, both the reread project and the caller's own object read as not
            // shared.
            Assert.False(unshared.IsShared || project.IsShared);
            Assert.Equal("Bus review", Assert.Single(sharedList).Name);
            // While shared, GetAll lists the project exactly once, flagged as shared.
            Assert.True(Assert.Single(listedWhileShared).IsShared);
            Assert.DoesNotContain(registry.GetSharedProjects(), p => p.Guid == project.Guid);
            Assert.False(Assert.Single(registry.GetAll(), p => p.Guid == project.Guid).IsShared);
        }

        [Fact]
        public void Saved_projections_read_back_all_or_only_the_grid_based_ones()
        {
            var configuration = Configuration();
            using var files = new AppDataFiles(configuration.ProjectionFilePath);
            var projections = AutofacDependencyInjector.ResolveService<IProjectionService>();
            var saved = projections.GetDefaultProjections();
            saved.Add(new ProjectionContract { Country = "Ireland", Name = "Irish Grid", EPSGNumber = 29902, SRIDNumber = 29902, IsGridBased = true, Guid = Guid.NewGuid().ToString() });

            projections.Save(saved);

            // Save keeps list order: the two defaults, 27700 then 4326, come before the added
            // 29902.
            Assert.Equal(new[] { 27700, 4326, 29902 }, projections.GetAll(false).Select(p => p.EPSGNumber));
            // Only grid-based projections pass GetAll(true), so 4326 drops out and the Irish Grid
            // becomes the second entry.
            Assert.Equal(new[] { "British National Grid [EPSG 27700]", "Irish Grid" }, projections.GetAll(true).Select(p => p.Name));
            Assert.Equal(saved[2].Guid, projections.GetAll(true)[1].Guid);
        }

        [Fact]
        public void Templates_are_added_in_front_once_per_id_and_removed_by_id()
        {
            var configuration = Configuration();
            using var files = new AppDataFiles(configuration.GetFullApplicationDataFilePath(Settings.Default.PublishingTemplatesFilename));
            var publishing = AutofacDependencyInjector.ResolveService<IPublishingService>();
            var a4 = new PublishTemplate { Id = Guid.NewGuid(), Name = "A4 landscape", PageSize = PrinterPageSize.AnsiA, PageOrientation = PrinterOrientation.Landscape, HasNorthArrow = true };
            var a3 = new PublishTemplate { Id = Guid.NewGuid(), Name = "A3 portrait", PageSize = PrinterPageSize.AnsiB, PageOrientation = PrinterOrientation.Portrait };

            publishing.AddTemplate(a4);
            publishing.AddTemplate(a3);
            // A second template with a4's Id is neither added nor used as a replacement: the names
            // read back below still show "A4 landscape" exactly once.
            publishing.AddTemplate(new PublishTemplate { Id = a4.Id, Name = "A4 again" });
            var added = publishing.LoadTemplates().Where(t => t.Id == a4.Id || t.Id == a3.Id).ToList();
            publishing.RemoveTemplate(a4.Id);
            var left = publishing.LoadTemplates().Where(t => t.Id == a4.Id || t.Id == a3.Id).ToList();

            // Each new template goes in front, so a3, added after a4, reads first.
            Assert.Equal(new[] { "A3 portrait", "A4 landscape" }, added.Select(t => t.Name));
            Assert.Equal(("A4", PrinterOrientation.Landscape, true), (added[1].PageSizeEnglish, added[1].PageOrientation, added[1].HasNorthArrow));
            Assert.Equal(a3.Id, Assert.Single(left).Id);
        }
    }
}
