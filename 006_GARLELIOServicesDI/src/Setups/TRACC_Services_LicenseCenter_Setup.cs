/*
 * Registers the license center services for authentication, tokens, client users, concurrent
 * licensing and license management, each as a container-wide singleton. Every consumer shares one
 * instance until the container is disposed through AutofacDependencyInjectionService. Because the
 * registrations are shared, DisposalService never disposes them itself, even when they are
 * resolved inside a lifetime scope.
 */
using Autofac;
using Core.Contract.LicenseCenter;
using Core.Contract.LicenseCenter.ConcurrentLicense;
using Core.Contract.LicenseCenter.ConcurrentLicense.Authorization;
using Core.Service.LicenseCenter;
using Core.Service.LicenseCenter.ConcurrentLicense;
using Core.Service.LicenseCenter.ConcurrentLicense.Authorization;

namespace GARLELIO.Services.DI.Setups
{
    /// <summary>
    /// Setup for dependency injection for TRACC.Services.LicenseCenter
    /// </summary>
    internal class TRACC_Services_LicenseCenter_Setup : IDependencyInjectionSetup
    {
        public void Setup(ContainerBuilder builder)
        {
            builder.RegisterType<AuthenticationManager>().As<IAuthenticationManager>().SingleInstance();
            builder.RegisterType<JWTService>().As<IJWTService>().SingleInstance();
            builder.RegisterType<ClientUserManager>().As<IClientUserManager>().SingleInstance();
            builder.RegisterType<ConcurrentLicenseService>().As<IConcurrentLicenseService>().SingleInstance();
            builder.RegisterType<LicenseManager>().As<ILicenseManager>().SingleInstance();
            builder.RegisterType<TraccLicenseService>().As<ITraccLicenseService>().SingleInstance();
        }
    }
}
