/*
 * Pairs a service resolved from a lifetime scope with that scope, so disposing the wrapper also
 * ends the scope and the instances it tracks.
 */
using System;
using Autofac;
using Autofac.Core;
using Core.Contract.DependencyInjection;

namespace GARLELIO.Services.DI.Service
{
    public class DisposalService<T> : IDisposableService<T> where T : class
    {
        private readonly ILifetimeScope _lifetimeScope;

        public T Service { get; }

        public DisposalService(ILifetimeScope lifetimeScope)
        {
            _lifetimeScope = lifetimeScope;
            // Resolved eagerly; if this throws, the caller must dispose the scope.
            Service = lifetimeScope.Resolve<T>();
        }

        public void Dispose()
        {
            // Skipped for registrations marked shared, such as SingleInstance or
            // InstancePerLifetimeScope, whose instance others may still use; when no registration
            // is found, the service is disposed.
            if (!(_lifetimeScope.ComponentRegistry.TryGetRegistration(new TypedService(typeof(T)), out var registration)
                  && registration.Sharing == InstanceSharing.Shared))
            {
                (Service as IDisposable)?.Dispose();
            }
            // A non-shared service is disposed first, and the scope is disposed afterwards.
            _lifetimeScope.Dispose();
        }
    }
}
