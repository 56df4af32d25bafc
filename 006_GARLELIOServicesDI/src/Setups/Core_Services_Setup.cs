/*
 * Scans the Core.Service assembly, then adds explicit registrations for dispatching, background
 * work, project copying, importers, routing and accessibility calculations, serialization, view
 * models and exporters. The explicit registrations come after the scan, so under Autofac's
 * last-registration-wins default they become the defaults for their interfaces, even where the
 * scan also matched them.
 */
using Autofac;
using Core.Contract.Interfaces;
using Core.Contract.Setting.ViewModel;
using Core.Service;
using System.Reflection;
using Core.Service.Spitfire;
using Spitfire.Engine.Hansen;
using Spitfire.Contract.Hansen;
using Spitfire.Contract.Model.ShortestPathFinder.PublicTransportV2;
using GARLELIO.Services.Data.ContextBase.Projects;
using Core.Contract.Interfaces.Mvvm;
using Core.Service.Mvvm;
using Core.Service.Exporters;
using Core.Service.Spitfire.PTAL;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire.DataTransferObjects;
using GARLELIO.Services.Data.ContextBase.Settings;
using GARLELIO.Services.Data.Entities;

namespace GARLELIO.Services.DI.Setups
{
    /// <summary>
    /// Setup for dependency injection for Core.Services
    /// </summary>
    internal class Core_Services_Setup : IDependencyInjectionSetup
    {
        public void Setup(ContainerBuilder builder)
        {
            // The scan is keyed on the assembly holding Core.Service.IPermissionService; each
            // concrete class is exposed as its interfaces, with property injection that tolerates
            // cycles.
            builder.RegisterAssemblyTypes(Assembly.GetAssembly(typeof(Core.Service.IPermissionService)))
                .AsImplementedInterfaces()
                .Except<IMergeShapeFiles>()
                .PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies);
            builder.RegisterType<DispatcherService>().As<Core.Contract.IDispatcherService>();
            builder.RegisterType<BackgroundWorkerService>().As<IBackgroundWorkerService>();
            builder.RegisterType<ProjectCopyService>().As<IProjectCopyService>();
            builder.RegisterType<PTNetworkImporterService>().As<IPTNetworkAccessionImporterService>();
            builder.RegisterType<OriginImporterService>().As<IOriginAccessionImporterService>();
            builder.RegisterType<DestinationImporterService>().As<IDestinationAccessionImporterService>();
            builder.RegisterType<RaptorIntegrationService>().As<IRaptorIntegrationService>();
            builder.RegisterType<RaptorAdaptor>().As<IRaptorAdaptor>();
            builder.RegisterType<HansenCalc>().As<IHansenCalc>();
            // Any IXMLSerializerService<X> is served by XMLSerializerService<X>; the next line
            // adds a dedicated registration for the DefaultSettings case.
            builder.RegisterGeneric(typeof(XMLSerializerService<>)).As(typeof(IXMLSerializerService<>));
            builder.RegisterType<SettingSerializerService>().As<IXMLSerializerService<Core.Contract.DefaultSettings>>();
            // One shared instance for the whole container, so every consumer gets the same object
            // and DisposalService never disposes it directly.
            builder.RegisterType<ProjectXmlDtoService<ProjectXmlDto>>().As<IProjectXmlDtoService<ProjectXmlDto>>().SingleInstance();
            builder.RegisterType<ProjectXmlManagerService>().As<IProjectXmlManagerService>();
            builder.RegisterType<ContourSettingsViewModel>().As<IContourSettingsViewModel>();
            // Only the constructor taking a TextDelimeter is used, so that value must be passed at
            // resolve time or be resolvable from the container, or resolution fails.
            builder.RegisterType<TextFileExporter>().As<ITextFileExporter>().UsingConstructor(typeof(Core.Common.Enumerations.TextDelimeter));
            builder.RegisterType<ShapeFileExporter>().As<IShapeFileExporter>();
            // The same rule applies here: the two strings and the int for this constructor must be
            // passed in or be resolvable.
            builder.RegisterType<ExportPTALMetaData>().As<IExportPTALMetaData>().UsingConstructor(typeof(string), typeof(string), typeof(int));
            // Built through its PTALResultHeaders constructor and exposed only as
            // IExportPTALResult.
            builder.RegisterType<ExportPTALToDatabase>().As<IExportPTALResult>().UsingConstructor(typeof(PTALResultHeaders));
            builder.RegisterType<PTALCalculationDatabaseService>().As<IPTALCalculationDatabaseService>();

            // The header services are registered under the ODFeatureService base type, closed over
            // the destination and origin contracts, so consumers request that base type.
            builder.RegisterType<DestinationHeaderService>().As<ODFeatureService<Core.Contract.Spitfire.DestinationContract>>();
            builder.RegisterType<OriginHeaderService>().As<ODFeatureService<Core.Contract.Spitfire.OriginContract>>();
        }
    }
}
