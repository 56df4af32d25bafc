/*
 * Registers the data layer: a scan of the assembly holding SettingsService, then explicit
 * registrations for the database context, the connection and context factories, the database and
 * settings services, file access and connectivity checks.
 */
using Autofac;
using Core.Contract.Data;
using Core.Contract.Data.IO;
using System.Reflection;
using GARLELIO.Services.Data.ContextBase;
using GARLELIO.Services.Data.ContextBase.Settings;
using GARLELIO.Services.Data.IO;
using Core.Contract.Interfaces.Spitfire;

namespace GARLELIO.Services.DI.Setups
{
    /// <summary>
    /// Setup for dependency injection for TRACC.Services.Data
    /// </summary>
    internal class TRACC_Services_Data_Setup : IDependencyInjectionSetup
    {
        public virtual void Setup(ContainerBuilder builder)
        {
            builder.RegisterAssemblyTypes(Assembly.GetAssembly(typeof(SettingsService))).AsImplementedInterfaces().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies);
            // A TypedParameter matches any constructor parameter of type string, so the context's
            // string parameter receives this fixed connection string.
            builder.RegisterType<TRACCDbContext>().As<ITRACCDbContext>().WithParameter(new TypedParameter(typeof(string), "data source=(localdb)\\MSSQLLocalDb;initial catalog=TRACCTestDb21;integrated security=True;"));
            builder.RegisterType<TRACCDbConnectionFactory>().As<ITRACCDbConnectionFactory>().PropertiesAutowired();
            // The context factory and DatabaseService are container-wide singletons, while each
            // ITRACCDbContext resolve yields a new context.
            builder.RegisterType<TRACCDbContextFactory>().As<ITRACCDbContextFactory>().SingleInstance().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies);
            builder.RegisterType<DatabaseService>().As<IDatabaseService>().SingleInstance().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies);
            // Core_Services_Setup has the same mapping; whichever setup runs later owns the
            // registration, and the result is the same.
            builder.RegisterType<SettingSerializerService>().As<IXMLSerializerService<Core.Contract.DefaultSettings>>();
            // Made a singleton here, which overrides the per-dependency registration the scan
            // above created for ISettingsService.
            builder.RegisterType<SettingsService>().As<ISettingsService>().SingleInstance();
            builder.RegisterType<DbEngineConnectivityService>().As<IDbEngineConnectivityService>().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies);
            builder.RegisterType<FileService>().As<IFileService>().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies);
            builder.RegisterType<DatabaseSettingsService>().As<IDatabaseSettingsService>();
        }
    }
}
