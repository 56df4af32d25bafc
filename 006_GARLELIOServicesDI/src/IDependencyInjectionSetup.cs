using Autofac;

namespace GARLELIO.Services.DI
{
    /// <summary>
    /// Setup for dependency injection
    /// </summary>
    internal interface IDependencyInjectionSetup
    {
        /// <summary>
        /// Setup method to hook up dependency injection
        /// </summary>
        void Setup(ContainerBuilder builder);
    }
}
