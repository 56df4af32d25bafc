using System.Diagnostics;
using System.Reflection;

namespace Core.Common.AppProperties
{
    /// <summary>
    /// Name, version and path of the running program, read from its entry assembly (the process
    /// image when there is none, as under a test host).
    /// </summary>
    public class AppPropertiesService : IAppPropertiesService
    {
        private static Assembly EntryAssembly => Assembly.GetEntryAssembly();

        public string ExecutablePath => EntryAssembly?.Location ?? Process.GetCurrentProcess().MainModule?.FileName;

        public string ProductName
        {
            get
            {
                var assembly = EntryAssembly;
                if (assembly == null)
                {
                    return Process.GetCurrentProcess().ProcessName;
                }

                return assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? assembly.GetName().Name;
            }
        }

        public string Version => EntryAssembly?.GetName().Version?.ToString() ?? string.Empty;
    }
}
