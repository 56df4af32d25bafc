/*
 * Starts the core as the program does and resolves every service in its Autofac container.
 * Failures are gathered, not thrown, so one run lists each broken registration. The services come
 * from the registry's registrations, leaving out general interfaces and components that need
 * values from the caller. One closed use of each open generic is added. Resolution runs in a child
 * lifetime scope, and an error while disposing that scope also counts as a failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Autofac;
using Autofac.Core;
using Core.Common;
using Core.Contract.DependencyInjection;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Publishing;
using GTFS.GTFSReadWriter.Contracts;
using Xunit;
using Xunit.Abstractions;

namespace Tests.DI
{
    /// <summary>
    /// The core starts as the program starts it, and every service the setups register resolves.
    /// </summary>
    public class ContainerTests
    {
        /// <summary>
        /// Interfaces the assembly scans (AsImplementedInterfaces) add for every type that has them, collections' own
        /// interfaces included (Core.Contract.FeatureCollection is a List): no caller resolves them from the container.
        /// </summary>
        private static readonly Type[] s_generalInterfaces =
        {
            typeof(IDisposable), typeof(INotifyPropertyChanged), typeof(INotifyPropertyChanging), typeof(IDataErrorInfo),
            typeof(ICloneable), typeof(IComparable), typeof(IComparable<>), typeof(IEquatable<>),
            typeof(IEnumerable), typeof(ICollection), typeof(IList), typeof(IEnumerable<>), typeof(ICollection<>),
            typeof(IList<>), typeof(IReadOnlyCollection<>), typeof(IReadOnlyList<>),
        };

        /// <summary>Components whose constructor takes values only the caller has (passed as parameters to Resolve).</summary>
        private static readonly Dictionary<Type, string> s_callerParameters = new Dictionary<Type, string>
        {
            [typeof(Core.Service.Exporters.TextFileExporter)] = "UsingConstructor(TextDelimeter): the delimiter",
            [typeof(Core.Service.Spitfire.PTAL.ExportPTALMetaData)] = "UsingConstructor(string, string, int): the folder, the name and the lines per file",
            [typeof(Core.Service.Spitfire.PTAL.ExportPTALToDatabase)] = "UsingConstructor(PTALResultHeaders): the result header",
            [typeof(Core.Service.Spitfire.PTAL.PTALCalculationDatabaseService)] = "the PTALDatabaseServiceItem of the run",
            [typeof(Core.Service.Shapes.MergeSimilarShapeFiles)] = "the MergeShapeFilesArgs",
            [typeof(Core.BasemapIOContract.OSHighwayExportLink)] = "the road network, its types, the busy message and the cancellation token",
            [typeof(GARLELIO.Services.Data.AccessionReader.AccessionPTNetworkReader)] = "the Access file path and password",
            [typeof(GARLELIO.Services.Data.AccessionReader.AccessionOriginReader)] = "the Access file path and password",
            [typeof(GARLELIO.Services.Data.AccessionReader.AccessionDestinationReader)] = "the Access file path and password",
            [typeof(GARLELIO.Services.Data.ContextBase.DbLogFormatter)] = "the DbContext it logs and the write action",
            [typeof(Core.Contract.Controls.InputRequestControl)] = "the title and the input requests",
            [typeof(Core.Contract.Sector.ValueFilter)] = "the filtered layer and the value",
            [typeof(Core.Contract.Sector.RangeFilter)] = "the filtered layer and the bounds",
            [typeof(Core.Contract.Sector.FilterFilter)] = "the filtered layer, the column and the values",
            [typeof(Core.Contract.Sources.TabVectorSource)] = "the file path and the projection",
        };

        /// <summary>
        /// The xUnit sink where the service count and each failure are written, so they show in the
        /// test log.
        /// </summary>
        private readonly ITestOutputHelper _output;

        public ContainerTests(ITestOutputHelper output) => _output = output;

        [Fact]
        public void The_core_starts_and_every_registered_service_resolves()
        {
            // The container and settings exist only after CoreStart.Core, which runs once per
            // process, so this test shares them with every other test in the run.
            CoreStart.Core();
            var registry = AutofacDependencyInjector.UseContainer().ComponentRegistry;
            // Registrations can expose several services, and several registrations can expose the
            // same one, so Distinct keeps each only once. A generic service is matched by its open
            // definition, so IList<T> is skipped through IList<>. TryGetRegistration then finds
            // the default registration, and its LimitType, the concrete component, is checked
            // against s_callerParameters.
            var services = registry.Registrations.SelectMany(r => r.Services).OfType<IServiceWithType>().Distinct()
                .Where(s => !s_generalInterfaces.Contains(s.ServiceType.IsGenericType ? s.ServiceType.GetGenericTypeDefinition() : s.ServiceType))
                .Where(s => registry.TryGetRegistration((Autofac.Core.Service)s, out var r) && !s_callerParameters.ContainsKey(r.Activator.LimitType))
                .Select(s => s.ServiceType).ToList();
            // The open generic registrations (RegisterGeneric) are not listed by the registry: one closed use of each.
            services.Add(typeof(IXMLSerializerService<List<PublishTemplate>>));
            services.Add(typeof(IGTFSEntityReader<GTFS.Entities.Stop>));

            // Each failure is kept as one line of the form "service: exception type: message".
            var failures = new List<string>();
            // Through the program's resolver, in a child scope as ResolveWithLifetimeScope does (per-scope registrations).
            var scope = AutofacDependencyInjector.ResolveService<IDependencyInjectionService>().BeginLifetimeScope();
            // The finally disposes the scope even if the loop itself throws. A component's Dispose
            // that fails is recorded rather than hiding the results gathered so far.
            try
            {
                foreach (var service in services)
                {
                    try
                    {
                        // A resolve that returns null is a failure as well, not only one that
                        // throws.
                        if (scope.Resolve(service) == null)
                            failures.Add($"{service}: null");
                    }
                    catch (Exception ex)
                    {
                        // Autofac wraps a constructor's exception in
                        // DependencyResolutionException, possibly several times over. Walking to
                        // the innermost exception reports the root cause instead of the wrapper.
                        var inner = ex;
                        while (inner.InnerException != null)
                            inner = inner.InnerException;
                        failures.Add($"{service}: {inner.GetType().Name}: {inner.Message}");
                    }
                }
            }
            finally
            {
                try { scope.Dispose(); }
                catch (Exception ex) { failures.Add($"disposing the scope: {ex.GetType().Name}: {ex.Message}"); }
            }

            // The count covers every service tried, including the two closed generics added by
            // hand.
            _output.WriteLine($"{services.Count} services resolved, {failures.Count} failed");
            failures.ForEach(_output.WriteLine);
            // The message joins all failures one per line, so a failing run shows every unresolved
            // service at once.
            Assert.True(failures.Count == 0, string.Join(Environment.NewLine, failures));
        }
    }
}
