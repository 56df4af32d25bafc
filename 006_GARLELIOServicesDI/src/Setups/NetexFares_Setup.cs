/*
 * Registers the NeTEx fares serializer, readers, converter and exporters, each under its interface
 * with InstancePerLifetimeScope.
 */
using Autofac;
using NetexFares.XmlModel;
using NetexFares.Core.Contract.Exporter;
using NetexFares.Core.Contract.Importer;
using NetexFares.Core.Exporters;
using NetexFares.Core.Importers;

namespace GARLELIO.Services.DI.Setups
{
    /// <summary>
    /// Setup for dependency injection for NetexFares
    /// </summary>
    internal class NetexFares_Setup : IDependencyInjectionSetup
    {
        public void Setup(ContainerBuilder builder)
        {
            // All consumers within one lifetime scope, such as one opened by
            // ResolveWithLifetimeScope, share one instance. A new scope gets fresh instances, and
            // resolving from the root container gives root-wide ones.
            builder.RegisterType<NetexSerializer>().As<INetexSerializer>().InstancePerLifetimeScope();

            builder.RegisterType<NetexFareStopZoneReader>().As<INetexFareStopZoneReader>().InstancePerLifetimeScope();
            builder.RegisterType<NetexFareTicketReader>().As<INetexFareTicketReader>().InstancePerLifetimeScope();
            builder.RegisterType<NetexFarePassReader>().As<INetexFarePassReader>().InstancePerLifetimeScope();
            builder.RegisterType<NetexConverter>().As<INetexConverter>().InstancePerLifetimeScope();

            // Because these lifetimes count as shared, DisposalService leaves their disposal to
            // the scope rather than disposing the service itself.
            builder.RegisterType<NetexFareTicketExporter>().As<INetexFareTicketExporter>().InstancePerLifetimeScope();
            builder.RegisterType<NetexFarePassExporter>().As<INetexFarePassExporter>().InstancePerLifetimeScope();
            builder.RegisterType<NetexZoneExport>().As<INetexZoneExport>().InstancePerLifetimeScope();
            builder.RegisterType<NetexExporter>().As<INetexExporter>().InstancePerLifetimeScope();
        }
    }
}
