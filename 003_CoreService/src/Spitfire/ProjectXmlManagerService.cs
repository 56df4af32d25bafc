/*
 * Keeps Project records in two XML files, a private one from configuration and a shared one. The
 * shared file has the same file name but lives in the shared application data folder. Project and
 * ProjectXmlDto are mapped to each other with AutoMapper. Each project's IsShared flag picks the
 * file it is written to and deleted from, while lookups and GetAll read both files. Sharing and
 * unsharing move a record from one file to the other.
 */
using Core.Contract;
using Core.Contract.Data;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire.DataTransferObjects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AutoMapper;

namespace Core.Service.Spitfire
{
    public class ProjectXmlManagerService : IProjectXmlManagerService
    {
        private readonly IProjectXmlDtoService<ProjectXmlDto> _projectXmlDtoService;
        private readonly string _projectsPath;
        private readonly string _sharedProjectsPath;

        public ProjectXmlManagerService(IProjectXmlDtoService<ProjectXmlDto> projectXmlDtoService,
            IGeneralConfigurationService generalConfigurationService)
        {
            _projectXmlDtoService = projectXmlDtoService;
            _projectsPath = generalConfigurationService.ProjectsFilePath;
            // Only the file name of the private path is reused, placed under the shared data
            // folder.
            _sharedProjectsPath = generalConfigurationService.GetSharedFullApplicationDataFilePath(Path.GetFileName(_projectsPath));
        }

        /// <summary>
        /// Reads the private file first and falls back to the shared file when the project is
        /// missing there or flagged deleted. The shared result is mapped as it is, even if it is
        /// null or deleted.
        /// </summary>
        public Project SingleOrDefault(Guid projectGuid)
        {
            var projectXmlDto = _projectXmlDtoService.SingleOrDefault(GetProjectsXmlPath(false), projectGuid);
            if (projectXmlDto == null || projectXmlDto.IsDeleted)
            {
                projectXmlDto = _projectXmlDtoService.SingleOrDefault(GetProjectsXmlPath(true), projectGuid);
            }

            return Mapper.Map<Project>(projectXmlDto);
        }

        public void AddOrUpdate(Project project)
        {
            var projectXmlDto = Mapper.Map<ProjectXmlDto>(project);
            _projectXmlDtoService.AddOrUpdate(GetProjectsXmlPath(project.IsShared), projectXmlDto);
        }

        /// <summary>
        /// Merges both files. Union drops items that are equal under the DTO's default equality.
        /// Deleted records are removed and the newest CreatedOn comes first.
        /// </summary>
        public IList<Project> GetAll()
        {
            return _projectXmlDtoService.GetAll(_projectsPath)
                .Union(_projectXmlDtoService.GetAll(_sharedProjectsPath))
                .Where(x => !x.IsDeleted)
                .OrderByDescending(p => p.CreatedOn).Select(Mapper.Map<Project>).ToList();
        }

        public IList<Project> GetSharedProjects()
        {
            return _projectXmlDtoService.GetAll(_sharedProjectsPath)
                .Where(x => !x.IsDeleted)
                .OrderByDescending(p => p.CreatedOn).Select(Mapper.Map<Project>).ToList();
        }

        public void Delete(Project project)
        {
            _projectXmlDtoService.Delete(GetProjectsXmlPath(project.IsShared), project.Guid);
        }

        /// <summary>
        /// Throws if the project is already shared or is missing from the private file. Otherwise
        /// the record is deleted from the private file, flagged shared, written to the shared file,
        /// and only then is the caller's object updated.
        /// </summary>
        public void ShareProject(Project project)
        {
            if (project.IsShared)
            {
                throw new InvalidOperationException($"Project '{project.Name}' has been shared");
            }

            var projectXmlDto = _projectXmlDtoService.SingleOrDefault(_projectsPath, project.Guid);
            if (projectXmlDto == null)
            {
                throw new InvalidOperationException("Could not find project.");
            }
            _projectXmlDtoService.Delete(_projectsPath, project.Guid);

            projectXmlDto.IsShared = true;
            _projectXmlDtoService.AddOrUpdate(_sharedProjectsPath, projectXmlDto);
            project.IsShared = true;
        }

        /// <summary>
        /// The reverse of ShareProject: it takes the record out of the shared file and writes it
        /// back to the private file with IsShared cleared.
        /// </summary>
        public void UnShareProject(Project project)
        {
            if (!project.IsShared)
            {
                throw new InvalidOperationException($"Project '{project.Name}' has not been shared");
            }

            var projectXmlDto = _projectXmlDtoService.SingleOrDefault(_sharedProjectsPath, project.Guid);
            if (projectXmlDto == null)
            {
                throw new InvalidOperationException("Could not find project.");
            }
            _projectXmlDtoService.Delete(_sharedProjectsPath, project.Guid);

            projectXmlDto.IsShared = false;
            _projectXmlDtoService.AddOrUpdate(_projectsPath, projectXmlDto);
            project.IsShared = false;
        }

        /// <summary>
        /// false selects the private file and true the shared one.
        /// </summary>
        private string GetProjectsXmlPath(bool isShared)
        {
            if (!isShared) return _projectsPath;

            return _sharedProjectsPath;
        }
    }
}
