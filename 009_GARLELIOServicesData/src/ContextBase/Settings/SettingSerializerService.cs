/*
 * Loads and saves DefaultSettings as XML using the shared extended serializer. The serializer is
 * initialized in the constructor so neither method hits its uninitialized guard. Writing is handed
 * to the safe writer service rather than done here.
 */
using System.IO;
using Core.Contract;
using Core.Contract.Data;
using Core.Contract.Data.IO;
using Core.Contract.Interfaces.Spitfire;

namespace GARLELIO.Services.Data.ContextBase.Settings
{
    public class SettingSerializerService : IXMLSerializerService<DefaultSettings>
    {
        public SettingSerializerService(IExtendedXmlSerializerService extendedXmlSerializerService, ISafeWriterService safeWriterService, IFileService fileService)
        {
            _extendedXmlSerializerService = extendedXmlSerializerService;
            // Must run before Load or Save, because Serializer and Deserialize throw until the
            // service is initialized.
            _extendedXmlSerializerService.Initialize();
            _safeWriterService = safeWriterService;
            _fileService = fileService;
        }

        public DefaultSettings Load(string address)
        {
            if (!_fileService.Exists(address))
            {
                // Gives a message naming the path; if the file disappears before the open,
                // FileStream throws its own FileNotFoundException.
                throw new FileNotFoundException($"Couldn't find file in {address}");
            }

            // The stream is disposed by the using block even when deserialization throws.
            using (var fileStream = new FileStream(address, FileMode.Open))
            {
                return _extendedXmlSerializerService.Deserialize<DefaultSettings>(fileStream);
            }
        }

        public void Save(DefaultSettings input, string address)
        {
            _safeWriterService.SaveSettings(_extendedXmlSerializerService.Serializer, address, input);
        }

        private IExtendedXmlSerializerService _extendedXmlSerializerService;
        private ISafeWriterService _safeWriterService;
        private IFileService _fileService;

    }
}
