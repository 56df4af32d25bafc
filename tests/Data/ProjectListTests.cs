using System;
using System.Linq;
using Core.Common;
using Core.Contract;
using Core.Contract.Data;
using Core.Contract.Spitfire.ObservableObjects;
using Xunit;

namespace Tests.Data
{
    /// <summary>
    /// The project list kept by the project service: a project record added, listed and renamed. (AddProject first makes
    /// the project's database through the SQL Server initializer, which the stand-in can't run.)
    /// </summary>
    public class ProjectListTests
    {
        [Fact]
        public void A_project_record_is_added_listed_among_the_unshared_projects_and_renamed()
        {
            CoreStart.Core();
            using var files = new AppDataFiles(AutofacDependencyInjector.ResolveService<IGeneralConfigurationService>().ProjectsFilePath);
            var projects = AutofacDependencyInjector.ResolveService<IProjectService>();
            var guid = Guid.NewGuid();
            var owner = new ProjectOwner { OwnerId = Guid.NewGuid(), OwnerName = "Planner" };

            projects.UpdateProject(new Project { Guid = guid, Name = "Ring road", Description = "Options", Projection = 27700, ProjectOwner = owner });
            var added = projects.GetUnSharedProjects().Single(p => p.Guid == guid);
            projects.UpdateProject(guid, new SpitfirerHeaderInformation { Name = "Ring road 2", Description = "Options 2" });
            var renamed = projects.GetProject(guid);

            Assert.Equal(("Ring road", "Options", 27700, "Planner"), (added.Name, added.Description, added.Projection, added.ProjectOwner.OwnerName));
            Assert.Equal(("Ring road 2", "Options 2", 27700), (renamed.Name, renamed.Description, renamed.Projection));
            Assert.Single(projects.GetAllProjects(), p => p.Guid == guid);
        }
    }
}
