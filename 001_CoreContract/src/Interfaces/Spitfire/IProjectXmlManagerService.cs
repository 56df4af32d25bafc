using System;
using System.Collections.Generic;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IProjectXmlManagerService
    {
        /// <summary>
        /// Returns null when no project matches.
        /// </summary>
        Project SingleOrDefault(Guid projectGuid);

        /// <summary>
        /// Adds or updates the project xml.
        /// </summary>
        /// <param name="project">the project.</param>
        void AddOrUpdate(Project project);

        /// <summary>
        /// Gets all the projects.
        /// </summary>
        /// <returns> a list of <see cref="Project"/>. </returns>
        IList<Project> GetAll();

        /// <summary>
        /// Returns only the projects marked as shared.
        /// </summary>
        IList<Project> GetSharedProjects();

        void Delete(Project project);

        void ShareProject(Project project);

        void UnShareProject(Project project);
    }
}
