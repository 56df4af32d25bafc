/*
 * Registers the exception logger and the global exception handler under their interfaces, plus
 * eight Managed exception types, all as container-wide singletons.
 */
using Autofac;
using Core.Service.Exceptions;
using Core.Contract.Exceptions;
using Core.Service.Exceptions.ManagedExceptions;

namespace GARLELIO.Services.DI.Setups
{
    /// <summary>
    /// Setup for dependency injection for ExceptionLogger
    /// </summary>
    internal class ExceptionLogger_Setup : IDependencyInjectionSetup
    {
        public void Setup(ContainerBuilder builder)
        {
            builder.RegisterType<ExceptionLogger>().As<IExceptionLogger>().SingleInstance();
            builder.RegisterType<GlobalExceptionHandlerService>().As<IGlobalExceptionHandlerService>().SingleInstance();

            // Registered without As, so each can be resolved only by its own concrete type, and it
            // gets one instance per container.
            builder.RegisterType<ManagedDatabaseException>().SingleInstance();
            builder.RegisterType<ManagedIOException>().SingleInstance();
            builder.RegisterType<ManagedOutOfMemoryExceptionException>().SingleInstance();
            builder.RegisterType<ManagedSemaphoreException>().SingleInstance();
            builder.RegisterType<ManagedThinkGeoException>().SingleInstance();
            builder.RegisterType<ManagedTRACCException>().SingleInstance();
            builder.RegisterType<ManagedXceedException>().SingleInstance();
            builder.RegisterType<ManagedBusyOperationCanceledException>().SingleInstance();
        }
    }
}
