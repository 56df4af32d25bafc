/*
 * Registers concrete classes from the assembly holding ProjectOwner under all their interfaces,
 * and also injects their settable properties even when the dependencies form a cycle.
 */
using Autofac;
using Core.Contract;
using System.Reflection;

namespace GARLELIO.Services.DI.Setups
{
    /// <summary>
    /// Setup for dependency injection for Core.Contract
    /// </summary>
    internal class Core_Contract_Setup : IDependencyInjectionSetup
    {
        public void Setup(ContainerBuilder builder)
        {
            builder.RegisterAssemblyTypes(Assembly.GetAssembly(typeof(ProjectOwner))).AsImplementedInterfaces().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies);
        }
    }
}
