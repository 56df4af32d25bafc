using System;
using System.Reflection;
using Core.Themes.Controls.Notification;
using GARLELIO.Services.DI;
using GARLELIO.Services.Mapping;
using SqlServerStandIn;

namespace Tests
{
    /// <summary>
    /// Starts the core once per test process, as the program does: the SQL Server stand-in, the container, then the
    /// AutoMapper maps (AutoMapperInit.Init registers maps on the static Mapper and runs only once per process).
    /// </summary>
    internal static class CoreStart
    {
        private static readonly Lazy<bool> s_mapper = new Lazy<bool>(() => { AutoMapperInit.Init(); return true; });
        private static readonly Lazy<bool> s_core = new Lazy<bool>(() =>
        {
            InMemorySqlServer.Register();
            // No WPF window hosts the notifications here: the notification helper's test start (internal, meant for unit
            // tests) lets busy messages be released at once instead of waiting a minute for a window.
            typeof(NotificationHelper).GetMethod("InitializeForTestingPurpose", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            new AutofacDependencyInjectionService().Initialize();
            return s_mapper.Value;
        });

        public static void Mapper() => _ = s_mapper.Value;

        public static void Core() => _ = s_core.Value;
    }
}
