/*
 * Creates, reads, updates and deletes Project records keyed by Guid, with separate shared and
 * unshared lists, change notification and a connection check.
 */
using Core.Contract.Spitfire.ObservableObjects;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GARLELIO.Services.Data.Contract.Metadata;

namespace Core.Contract.Data
{
    public interface IProjectService
    {
        /// <summary>
        /// Asynchronous, and returns a Guid.
        /// </summary>
        Task<Guid> AddProject(Project spitfireProject);

        void DeleteProject(Project project);

        IList<Project> GetAllProjects();

        IList<Project> GetUnSharedProjects();

        Project GetProject(Guid projectId);

        DatabaseInfo GetProjectDatabaseInfo(Guid projectId);

        IList<Project> GetSharedProjects();

        void OnProjectChanged(Guid projectId);

        void UpdateProject(Project project);

        /// <summary>
        /// This overload updates by id with a header information object instead of a whole Project.
        /// </summary>
        void UpdateProject(Guid projectId, SpitfirerHeaderInformation headerInformation);

        void UpdateProjectConnectionString(Project project);

        void UpdateProjectOwner(Project project);

        void EnsureProjectsConnection();
    }
}
