/*
 * Resolves services from Autofac, either directly or inside a disposable lifetime scope.
 */
using Autofac;
using System;

namespace Core.Contract.DependencyInjection
{
    public interface IDependencyInjectionService
    {
        T Resolve<T>() where T : class;

        ILifetimeScope BeginLifetimeScope();

        IDisposableService<T> ResolveWithLifetimeScope<T>() where T : class;
    }

    /// <summary>
    /// The covariant out T lets an IDisposableService&lt;Derived&gt; be used where an
    /// IDisposableService&lt;Base&gt; is expected.
    /// </summary>
    public interface IDisposableService<out T> : IDisposable
    {
        T Service { get; }
    }
}
