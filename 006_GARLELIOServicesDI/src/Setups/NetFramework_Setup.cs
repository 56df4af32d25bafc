/*
 * Registers framework types: the dispatcher, a shared HttpClient, a SQL connection factory and a
 * BinaryFormatter exposed as IFormatter.
 */
using Autofac;
using Autofac.Core;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Data.Entity.Infrastructure;
using System.Windows.Threading;

namespace GARLELIO.Services.DI.Setups
{
    /// <summary>
    /// Setup for dependency injection for NetFramework
    /// </summary>
    internal class NetFramework_Setup : IDependencyInjectionSetup
    {
        public void Setup(ContainerBuilder builder)
        {
            // The lambda runs on every resolve, so the Dispatcher returned belongs to the thread
            // that resolves it; CurrentDispatcher creates one for a thread that has none.
            builder.Register(x => Dispatcher.CurrentDispatcher);
            // The lambda selects the parameterless constructor, and SingleInstance keeps one
            // client for the container.
            builder.RegisterType<HttpClient>().As<HttpClient>().UsingConstructor(() => new HttpClient()).SingleInstance();
            builder.RegisterType<SqlConnectionFactory>().As<IDbConnectionFactory>().PropertiesAutowired();
            builder.RegisterType<BinaryFormatter>().As<IFormatter>().WithParameter(new NamedPropertyParameter("Type", "BinaryFormatter"));
        }
    }
}
