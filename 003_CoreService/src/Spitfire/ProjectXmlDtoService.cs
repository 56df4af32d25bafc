/*
 * Stores project records as "Project" elements under a "Projects" root in one XML file per path,
 * and serializes each record type T with XmlSerializer. Reads load the whole file under a lock
 * held by the instance. On the first successful read of a path they run a migration that rewrites
 * three boolean flags and stamps a Version attribute, then deserialize the matching elements.
 * Writes load the file, find the record by its Guid text, append or patch it, and save the whole
 * document through the safe writer. Delete only sets IsDeleted to true and leaves the element in
 * the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;
using Core.Contract.Data.IO;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire.DataTransferObjects;

namespace Core.Service.Spitfire
{
    /// <summary>
    /// The new() constraint matches what XmlSerializer needs, a parameterless constructor, because
    /// whole T instances are serialized and deserialized.
    /// </summary>
    public class ProjectXmlDtoService<T> : IProjectXmlDtoService<T> where T : ProjectXmlDto, new()
    {
        private const string ProjectXmlRoot = "Projects";

        private const string ProjectXmlElement = "Project";

        /// <summary>
        /// Written as the root's Version attribute by UpdateToVersion1_2. It is only stamped when a
        /// file is read, not when CreateNewXmlFile creates one.
        /// </summary>
        public const string Version = "1.2";

        private readonly ISafeWriterService _safeWriterService;
        private readonly IXDocumentService _xDocumentService;
        private readonly IXElementService _xElementService;
        private readonly IFileService _fileService;
        private readonly IXmlSerializerService _xmlSerializerService;

        /// <summary>
        /// Shared by every public method, so load-modify-save sequences within this instance do not
        /// interleave. Separate instances do not share this lock.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Paths already migrated by this instance. Matching is by exact string, so two spellings
        /// of the same path are migrated separately.
        /// </summary>
        private readonly HashSet<string> _updatedFile = new HashSet<string>();

        public ProjectXmlDtoService(ISafeWriterService safeWriterService, IXDocumentService xDocumentService,
            IXElementService xElementService, IFileService fileService, IXmlSerializerService xmlSerializerService)
        {
            _safeWriterService = safeWriterService;
            _xDocumentService = xDocumentService;
            _xElementService = xElementService;
            _fileService = fileService;
            _xmlSerializerService = xmlSerializerService;
        }

        public T SingleOrDefault(string xmlFileLocation, Guid guid)
        {
            // A missing file yields default, null for a reference T, without taking the lock or
            // creating the file.
            if (!_fileService.Exists(xmlFileLocation))
            {
                return default;
            }

            lock (_lock)
            {
                var xDocument = _xDocumentService.Load(xmlFileLocation);

                // Migration can write the file during what is otherwise a read.
                UpdateToVersion1_2(xmlFileLocation, xDocument.Root);

                var projectElement = FindRecord(xDocument, guid);
                // FindRecord uses SingleOrDefault, so two elements with the same Guid text make
                // this throw rather than return either one.
                return projectElement != null ? DeserializeElement(projectElement) : default;
            }
        }

        public IEnumerable<T> GetAll(string xmlFileLocation)
        {
            if (!_fileService.Exists(xmlFileLocation))
            {
                return Enumerable.Empty<T>();
            }

            lock (_lock)
            {
                var xDocument = _xDocumentService.Load(xmlFileLocation);
                EnsureXmlRoot(xDocument);

                UpdateToVersion1_2(xmlFileLocation, xDocument.Root);

                // The query is lazy, so elements are deserialized when the caller enumerates,
                // after the lock has been released.
                return xDocument
                    .Root
                    .Elements(ProjectXmlElement)
                    .Select(DeserializeElement)
                    .Where(project => project != null);
            }
        }

        public void AddOrUpdate(string xmlFileLocation, T projectXmlDto)
        {
            if (!_fileService.Exists(xmlFileLocation))
            {
                // The new file holds only this record. CreateNewXmlFile takes the lock itself.
                CreateNewXmlFile(xmlFileLocation, projectXmlDto);
                return;
            }

            lock (_lock)
            {
                var xDocument = _xDocumentService.Load(xmlFileLocation);

                var projectElement = FindRecord(xDocument, projectXmlDto.Guid);

                if (projectElement == null)
                {
                    var root = xDocument.Element(ProjectXmlRoot);
                    // CreatedOn is stamped only when it still holds DateTime's default value, so a
                    // caller-supplied creation time survives.
                    projectXmlDto.CreatedOn = projectXmlDto.CreatedOn == default ? DateTime.Now : projectXmlDto.CreatedOn;
                    root.Add(SerializeElement(projectXmlDto));
                }
                else
                {
                    // Update patches the existing element in place and keeps its position in the
                    // file.
                    Update(projectElement, projectXmlDto);
                }

                _safeWriterService.SaveDocument(xDocument, xmlFileLocation);
            }
        }

        public void Delete(string xmlFileLocation, Guid guid)
        {
            lock (_lock)
            {
                var xDocument = _xDocumentService.Load(xmlFileLocation);
                var projectElement = FindRecord(xDocument, guid);

                if (projectElement == null)
                {
                    throw new InvalidOperationException($"Cannot find project with Guid = {guid}");
                }

                // Soft delete: the element stays in the file, and GetAll still returns it with
                // IsDeleted set to true.
                projectElement.SetElementValue("IsDeleted", true);

                _safeWriterService.SaveDocument(xDocument, xmlFileLocation);
            }
        }

        private XElement FindRecord(XDocument xmlDoc, Guid guid)
        {
            EnsureXmlRoot(xmlDoc);

            return xmlDoc
                .Root
                .Elements(ProjectXmlElement)
                .SingleOrDefault(e => e.Element(nameof(ProjectXmlDto.Guid))?.Value == guid.ToString());
        }

        private void CreateNewXmlFile(string xmlFileLocation, T projectXmlDto)
        {
            lock (_lock)
            {

                projectXmlDto.CreatedOn = projectXmlDto.CreatedOn == default ? DateTime.Now : projectXmlDto.CreatedOn;
                // The root is created with just the one serialized record and no Version
                // attribute.
                var creator = new XElement(ProjectXmlRoot);
                creator.Add(SerializeElement(projectXmlDto));
                _safeWriterService.SaveElement(creator, xmlFileLocation);
            }
        }

        private T DeserializeElement(XElement projectElement)
        {
            using (var reader = _xElementService.CreateReader(projectElement))
            {
                return _xmlSerializerService.Deserialize<T>(reader);
            }
        }

        private XElement SerializeElement(T projectXmlDto)
        {
            // T is serialized to bytes in memory, decoded as UTF-8 and parsed back into an
            // XElement, so it can be added to an existing document.
            using (var ms = new MemoryStream())
            {
                var ser = new XmlSerializer(typeof(T));
                ser.Serialize(ms, projectXmlDto);

                return XElement.Parse(Encoding.UTF8.GetString(ms.ToArray()));
            }
        }

        private void Update(XElement xe, T projectXmlDto)
        {
            // UpdatedOn is set before serializing so that it is copied into the stored element
            // below.
            projectXmlDto.UpdatedOn = DateTime.Now;
            var de = SerializeElement(projectXmlDto);

            // Only direct child elements are copied, by name and text value. SetElementValue
            // overwrites the first child with that name or creates it. Children the serializer
            // omits, such as null properties, leave the stored value unchanged.
            foreach (var xElement in de.Elements())
            {
                xe.SetElementValue(xElement.Name, xElement.Value);
            }
        }

        private void UpdateToVersion1_2(string xmlFileLocation, XElement root)
        {
            // After a path has migrated successfully, later reads skip the rewrite and save.
            if (_updatedFile.Contains(xmlFileLocation))
            {
                return;
            }

            foreach (var element in root.Elements(ProjectXmlElement))
            {
                SetBoolElement(element, nameof(ProjectXmlDto.IsDeleted));
                SetBoolElement(element, nameof(ProjectXmlDto.FileHasSameProjection));
                SetBoolElement(element, nameof(ProjectXmlDto.IsShared));
            }

            // The version is stamped and the file is saved even when no flag changed.
            root.SetAttributeValue("Version", Version);

            _safeWriterService.SaveElement(root, xmlFileLocation);

            // The path is recorded only after the save, so a failed save lets the next read retry
            // the migration.
            _updatedFile.Add(xmlFileLocation);
        }

        private void SetBoolElement(XElement x, string name)
        {
            // A missing element gives null, which leads to false. For example, "True" becomes
            // "true" and gives true, "1" gives true, and "0" or "yes" gives false. The element is
            // then written back as "true" or "false".
            var value = x.Element(name)?.Value.ToLowerInvariant();
            var isSet = value == Boolean.TrueString.ToLowerInvariant() || value == "1";
            x.SetElementValue(name, isSet);
        }

        private void EnsureXmlRoot(XDocument xDocument)
        {
            if (xDocument.Root == null)
            {
                throw new InvalidOperationException("The XDocument has no root.");
            }
        }
    }
}
