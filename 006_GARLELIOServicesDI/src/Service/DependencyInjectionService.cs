/*
 * Thin facade over AutofacDependencyInjector that resolves from the root container or from a new
 * child lifetime scope, so a container must already be set.
 */
using Autofac;
using Core.Common;
using Core.Contract.DependencyInjection;

namespace GARLELIO.Services.DI.Service
{
    public class DependencyInjectionService: IDependencyInjectionService
    {
        public T Resolve<T>() where T : class
        {
            return AutofacDependencyInjector.ResolveService<T>();
        }

        public ILifetimeScope BeginLifetimeScope()
        {
            return AutofacDependencyInjector.UseContainer().BeginLifetimeScope();
        }

        public IDisposableService<T> ResolveWithLifetimeScope<T>() where T : class
        {
            var scope = BeginLifetimeScope();
            // If resolving inside the DisposalService constructor throws, nobody would own the new
            // scope, so it is disposed here and the exception is rethrown.
            try
            {
                return new DisposalService<T>(scope);
            }
            catch
            {
                scope.Dispose();
                throw;
            }
        }
    }
}
