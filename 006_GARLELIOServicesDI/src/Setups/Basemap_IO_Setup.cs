/*
 * Registers the Basemap IO services for zip handling, TXC metadata, reference checks and loading,
 * GTFS fare writing and GTFS reading. Each is mapped to its interface with Autofac's default
 * instance-per-dependency lifetime, so every resolution builds a new object.
 */
using Autofac;
using Basemap.IO.Contract.Interfaces.Zip;
using Basemap.IO.Core.Helper.TXC;
using Basemap.IO.Core.Services;
using Basemap.IO.Contract.Model.TXC.Interfaces;
using Core.Service.Spitfire.TXC;
using Basemap.IO.Core.Helper.PTNetworkToGTFS.Contracts;
using Basemap.IO.Core.Helper.PTNetworkToGTFS;
using DateTimeProviders;
using System.IO.Abstractions;
using GTFS.GTFSReadWriter.Contracts;
using Basemap.IO.Core.Helper.GTFSToPTNetwork;


namespace GARLELIO.Services.DI.Setups
{
    /// <summary>
    /// Setup for dependency injection for Basemap_IO
    /// </summary>
    internal class Basemap_IO_Setup : IDependencyInjectionSetup
    {
        public void Setup(ContainerBuilder builder)
        {
            builder.RegisterType<ZipService>().As<IZipService>();
            builder.RegisterType<TxcMetaDataReader>().As<ITxcMetaDataReader>();
            builder.RegisterType<TxcReferencesChecker>().As<ITxcReferencesChecker>();

            builder.RegisterType<TxcIntoDatabase>().As<ITxcIntoDatabase>();

            builder.RegisterType<GTFSFareV1Writer>().As<IGTFSFareV1Writer>();
            builder.RegisterType<GTFSFareV2Writer>().As<IGTFSFareV2Writer>();
            // Every IDateTimeProvider from this container is a StaticDateTimeProvider unless a
            // later registration overrides it.
            builder.RegisterType<StaticDateTimeProvider>().As<IDateTimeProvider>();
            // The System.IO.Abstractions implementation that works on the real file system.
            builder.RegisterType<FileSystem>().As<IFileSystem>();

            // Open generic registration: IGTFSEntityReader<X> for any X is served by a
            // GTFSEntityReader<X> built on demand.
            builder.RegisterGeneric(typeof(GTFSEntityReader<>)).As(typeof(IGTFSEntityReader<>));
            builder.RegisterType<GTFSMetadataReader>().As<IGTFSMetadataReader>();
        }
    }
}
