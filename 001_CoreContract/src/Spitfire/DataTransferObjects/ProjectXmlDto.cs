/*
 * Describes a project for XML serialization, with the root element named Project instead of the
 * class name. XmlSerializer maps each public read-write property to an element of the same name.
 * The class carries identity, timestamps, map and speed units, projection and database connection
 * details, and sharing and ownership information.
 */
using System;
using System.Xml.Serialization;
using GARLELIO.Services.Data.Contract.Metadata;
using Core.Common.Enumerations;

namespace Core.Contract.Spitfire.DataTransferObjects
{
    [XmlRoot("Project")]
    public class ProjectXmlDto
    {
        public Guid Guid { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool IsDeleted { get; set; }

        public DateTime CreatedOn { get; set; }

        public DateTime UpdatedOn { get; set; }

        public SpeedUnit SpeedUnit { get; set; }

        /// <summary>
        /// The map unit type comes from ThinkGeo.Core, so serializing this class needs that
        /// library.
        /// </summary>
        public ThinkGeo.Core.GeographyUnit MapUnit { get; set; }

        public string Country { get; set; }

        public int Projection { get; set; }

        public bool FileHasSameProjection { get; set; }

        public string DatabaseVersion { get; set; }

        public SqlServerVersion SqlServerVersion { get; set; }

        public string DatabaseLocation { get; set; }

        public string ConnectionString { get; set; }

        public bool IsShared { get; set; }
        public string OwnerId { get; set; }
        public string OwnerName { get; set; }
    }
}
