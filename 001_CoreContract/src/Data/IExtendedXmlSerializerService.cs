/*
 * Exposes an ExtendedXmlSerializer instance together with an initialisation flag, an Initialize
 * call, stream deserialisation and access to the configuration container.
 */
using ExtendedXmlSerializer;
using System.IO;

namespace Core.Contract.Data
{
    public interface IExtendedXmlSerializerService
    {
        bool ServiceInitialized { get; }

        IExtendedXmlSerializer Serializer { get; }

        void Initialize();

        T Deserialize<T>(Stream stream);

        ExtendedXmlSerializer.Configuration.IConfigurationContainer GetSerializerConfiguration();
    }
}
