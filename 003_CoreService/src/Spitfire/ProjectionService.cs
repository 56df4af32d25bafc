/*
 * Keeps the list of projection definitions in an XML file in the application data folder. The file
 * is seeded with two default projections when it is missing or cannot be deserialized. Reads go
 * through the XML serializer service and writes go through the safe writer service.
 */
using Core.Contract.Data;
using Core.Contract.Data.IO;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Properties;
using Core.Contract.Spitfire;
using System.IO;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Core.Service.Spitfire
{
    public class ProjectionService : IProjectionService
    {
        private readonly string _databasePath;
        private ISafeWriterService _safeWriterService;
        private IFileService _fileService;
        IGeneralConfigurationService _generalConfigurationService;
        IXmlSerializerService _xmlSerializerService;

        public ProjectionService(ISafeWriterService safeWriterService, IFileService fileService, IGeneralConfigurationService generalConfigurationService, IXmlSerializerService xmlSerializerService)
        {
            _generalConfigurationService = generalConfigurationService;
            _databasePath = _generalConfigurationService.GetFullApplicationDataFilePath(Settings.Default.ProjectionFileName);
            _safeWriterService = safeWriterService;
            _fileService = fileService;
            _xmlSerializerService = xmlSerializerService;
        }

        /// <summary>
        /// A new Guid is made on every call, so each reseed gives the defaults new identifiers.
        /// </summary>
        public List<ProjectionContract> GetDefaultProjections()
        {
            return new List<ProjectionContract>
            {
                new ProjectionContract
                {
                    Country = "UK",
                    Name = "British National Grid [EPSG 27700]",
                    EPSGNumber = 27700,
                    SRIDNumber = 81989,
                    IsGridBased = true,
                    Guid = Guid.NewGuid().ToString()
                },
                new ProjectionContract
                {
                    Country = "World",
                    Name = "WGS 84",
                    EPSGNumber = 4326,
                    SRIDNumber = 4326,
                    IsGridBased = false,
                    Guid = Guid.NewGuid().ToString()
                }
            };
        }

        /// <summary>
        /// Writes the defaults first if the file does not exist. With true, only grid-based
        /// projections are returned; with false, all of them are returned, grid-based ones
        /// included.
        /// </summary>
        public List<ProjectionContract> GetAll(bool isGridBased)
        {
            if (!_fileService.Exists(_databasePath))
            {
                Save(GetDefaultProjections());
            }
            var streamReader = new StreamReader(_databasePath);
            try
            {
                var projections = _xmlSerializerService.Deserialize<List<ProjectionContract>>(streamReader.BaseStream);
                return isGridBased ? projections.Where(x => x.IsGridBased).ToList() : projections;
            }
            catch (InvalidOperationException)
            {
                // XML deserialization reports bad content as InvalidOperationException. The reader
                // is closed before the file is overwritten with the defaults, and the recursive
                // call then reads the new file.
                streamReader.Close();
                Save(GetDefaultProjections());
                return GetAll(isGridBased);
            }
            finally
            {
                // Also runs after the catch path; closing an already closed StreamReader has no
                // further effect.
                streamReader.Close();
            }
        }

        /// <summary>
        /// Passes the whole list, which replaces the stored list.
        /// </summary>
        public void Save(List<ProjectionContract> projectionContracts)
        {
            _safeWriterService.SaveProjections(_databasePath, projectionContracts);
        }
    }
}
