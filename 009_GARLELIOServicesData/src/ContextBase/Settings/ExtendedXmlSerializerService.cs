/*
 * Holds one ExtendedXmlSerializer configured for the settings types, along with the configuration
 * it was built from. Initialize must run before Serializer, Deserialize or
 * GetSerializerConfiguration, each of which otherwise throws InvalidOperationException. Calling
 * Initialize again rebuilds both objects.
 */
using System;
using System.IO;
using Core.Contract;
using Core.Contract.Data;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Setting;
using Core.Contract.Spitfire;
using ExtendedXmlSerializer;
using ExtendedXmlSerializer.Configuration;
using ExtendedXmlSerializer.ExtensionModel;
using ExtendedXmlSerializer.ExtensionModel.Xml;

namespace GARLELIO.Services.Data.ContextBase.Settings
{
    public class ExtendedXmlSerializerService : IExtendedXmlSerializerService
    {
        private IExtendedXmlSerializer _extendedXmlSerializer;

        private IConfigurationContainer _serializerConfiguration;

        public bool ServiceInitialized { get; private set; }

        public IExtendedXmlSerializer Serializer
        {
            get
            {
                EnsureServiceInitialized();
                return _extendedXmlSerializer;
            }
        }

        public T Deserialize<T>(Stream stream)
        {
            EnsureServiceInitialized();

            return _extendedXmlSerializer.Deserialize<T>(stream);
        }

        public IConfigurationContainer GetSerializerConfiguration()
        {
            EnsureServiceInitialized();

            return _serializerConfiguration;
        }

        public void Initialize()
        {
            // Implicit typing lets the listed types appear in XML without namespace-qualified type
            // names. References are tracked so shared objects round-trip once. Unknown content is
            // continued past, so elements the model no longer has do not stop deserialization.
            _serializerConfiguration =
                new ConfigurationContainer().EnableImplicitTyping(
                        typeof(DefaultSettings),
                        typeof(CurrencySettingItem),
                        typeof(ContourLevel),
                        typeof(ScaleItem),
                        typeof(PTALSelectionItem)
                    )
                    .EnableAllConstructors()
                    .EnableReferences()
                    .UseOptimizedNamespaces()
                    .WithUnknownContent()
                    .Continue();

            _extendedXmlSerializer = _serializerConfiguration.Create();
            // The flag is set only after Create succeeds, so a failure while building leaves the
            // service reporting uninitialized.
            ServiceInitialized = true;
        }

        private void EnsureServiceInitialized()
        {
            if (!ServiceInitialized)
            {
                throw new InvalidOperationException("Service must be initialized before using it.");
            }
        }
    }
}
