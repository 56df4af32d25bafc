using Autofac;
using Core.Map;

namespace GARLELIO.Services.DI.Setups
{
    /// <summary>
    /// Setup for dependency injection for Core.Map
    /// </summary>
    internal class Core_Map_Setup : IDependencyInjectionSetup
    {
        public void Setup(ContainerBuilder builder)
        {
            // An empty UsingConstructor makes Autofac use the parameterless constructor even when
            // other constructors could be satisfied.
            builder.RegisterType<MapControl>().UsingConstructor();
        }
    }
}
