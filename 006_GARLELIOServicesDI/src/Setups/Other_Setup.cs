/*
 * Registers NPOI's XSSFWorkbook as IWorkbook, new on each resolve, and DependencyInjectionService
 * as the shared IDependencyInjectionService, so resolved classes can reach the container through
 * that facade.
 */
using Autofac;
using Core.Contract.DependencyInjection;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using GARLELIO.Services.DI.Service;

namespace GARLELIO.Services.DI.Setups
{
    /// <summary>
    /// Setup for dependency injection for Other
    /// </summary>
    internal class Other_Setup : IDependencyInjectionSetup
    {
        public void Setup(ContainerBuilder builder)
        {
            builder.RegisterType<XSSFWorkbook>().As<IWorkbook>();
            builder.RegisterType<DependencyInjectionService>().As<IDependencyInjectionService>().SingleInstance();
        }
    }
}
