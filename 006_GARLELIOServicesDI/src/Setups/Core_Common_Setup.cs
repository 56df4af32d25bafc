/*
 * Registers concrete classes from the assembly holding AppPropertiesService under all the
 * interfaces they implement, and also injects their settable properties even when the dependencies
 * form a cycle.
 */
using Autofac;
using Core.Common.AppProperties;
using System.Reflection;

namespace GARLELIO.Services.DI.Setups
{
    /// <summary>
    /// Setup for dependency injection for Core.Common
    /// </summary>
    internal class Core_Common_Setup : IDependencyInjectionSetup
    {
        public void Setup(ContainerBuilder builder)
        {
            builder.RegisterAssemblyTypes(Assembly.GetAssembly(typeof(AppPropertiesService))).AsImplementedInterfaces().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies);
        }
    }
}
