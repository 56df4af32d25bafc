/*
 * Builds the Autofac container: each concrete IDependencyInjectionSetup class in this assembly is
 * found by reflection and run against one ContainerBuilder, then an optional caller action runs,
 * and the built container goes to AutofacDependencyInjector. Both Dispose methods fetch the
 * container from there again.
 */
using Autofac;
using Core.Common;
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace GARLELIO.Services.DI
{
    /// <summary>
    /// Autofac implementation of dependency injection service
    /// </summary>
    public class AutofacDependencyInjectionService : IDisposable, IAsyncDisposable
    {
        /// <summary>
        /// Filled once at type initialization, so every setup type needs a public parameterless
        /// constructor or Activator.CreateInstance throws and the class fails to initialize.
        /// </summary>
        private static readonly IDependencyInjectionSetup[] s_dependencyInjectionSetups = GetClassByType<IDependencyInjectionSetup>();

        private static T[] GetClassByType<T>()
        {
            return Assembly.GetExecutingAssembly().GetTypes().Where(p => typeof(T).IsAssignableFrom(p) && !p.IsAbstract && !p.IsInterface).Select(c => (T)Activator.CreateInstance(c)).ToArray();
        }

        public void Dispose()
        {
            AutofacDependencyInjector.UseContainer()?.Dispose();
        }

        public ValueTask DisposeAsync()
        {
            // With no container, the default ValueTask is returned, which is already completed.
            return AutofacDependencyInjector.UseContainer()?.DisposeAsync() ?? default;
        }

        public void Initialize(Action<ContainerBuilder> setup = null)
        {
            AutofacDependencyInjector.InitializeContainer(Setup(s_dependencyInjectionSetups, setup).Build());
        }

        internal virtual ContainerBuilder Setup(IDependencyInjectionSetup[] setups, Action<ContainerBuilder> setupAction)
        {
            var builder = new ContainerBuilder();

            foreach (var setup in setups)
            {
                setup.Setup(builder);
            }

            // Runs after all setups, so under Autofac's last-registration-wins default a caller's
            // registration overrides a setup's registration for the same service.
            setupAction?.Invoke(builder);

            return builder;
        }
    }
}
