/*
 * Reports facts about the runtime, operating system, process and machine, and checks network
 * reachability. Most members forward directly to Environment or RuntimeInformation. The exceptions
 * are the 64-bit system folder lookup, which calls into shell32, and the ping helpers, which wrap
 * a callback-based ping from Hardware.Info in an awaitable task.
 */
namespace Core.Service
{
    using System;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;
    using Core.Contract;

    public class EnvironmentService : IEnvironmentService
    {
        public Version GetCLRVersion()
            => Environment.Version;

        public string GetCurrentDirectory()
            => System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly()?.Location);

        public string GetCurrentStackTrace()
            => Environment.StackTrace;

        public string GetFolderPath(Environment.SpecialFolder folder)
            => Environment.GetFolderPath(folder);

        public string GetFrameworkDescription()
            => RuntimeInformation.FrameworkDescription;

        public string[] GetLogicalDrives()
            => Environment.GetLogicalDrives();

        public string GetMachineName()
            => Environment.MachineName;

        public System.Runtime.InteropServices.Architecture GetOSArchitecture()
            => RuntimeInformation.OSArchitecture;

        public string GetOSDescription()
            => RuntimeInformation.OSDescription;

        public OperatingSystem GetOSVersion()
            => Environment.OSVersion;

        public System.Runtime.InteropServices.Architecture GetProcessArchitecture()
            => RuntimeInformation.ProcessArchitecture;

        public int GetProcessorCount()
            => Environment.ProcessorCount;

        public string GetUserName()
            => Environment.UserName;

        public string GetX64SystemDirectory()
        {
            // Returns null on any non-Windows platform and on 32-bit Windows, so callers must
            // handle a missing folder.
            if (IsWindows())
            {
                if (!Is64BitOperatingSystem())
                {
                    return null;
                }

                // The shell call passes the path back through this builder; its return value only
                // signals success. 0x25 is the system folder; 0x29 would be its x86 (WOW64) twin.
                var pathSb = new System.Text.StringBuilder(260);
                SHGetSpecialFolderPath(IntPtr.Zero, pathSb, 0x25, false);

                return pathSb.ToString();
            }

            return null;
        }

        public string GetX86SystemDirectory()
            => Environment.SystemDirectory;

        public bool Is64BitOperatingSystem()
            => Environment.Is64BitOperatingSystem;

        public bool Is64BitProcess()
            => Environment.Is64BitProcess;

        public bool IsLinux()
            => RuntimeInformation.IsOSPlatform(OSPlatform.Linux);

        public bool IsOSPlatform(OSPlatform platform)
            => RuntimeInformation.IsOSPlatform(platform);

        public bool IsOSX()
            => RuntimeInformation.IsOSPlatform(OSPlatform.OSX);

        public bool IsWindows()
            => RuntimeInformation.IsOSPlatform(OSPlatform.Windows);

        public async Task<bool> IsInternetAvailableAsync()
        {
            try
            {
                // Reachability is judged by pinging one fixed public host. Any exception,
                // including PingAsync's argument check, is reported as false.
                return await PingAsync("www.google.com");
            }
            catch
            {
                return false;
            }
        }

        public void Ping(string hostNameOrAddress, Action<bool> onPingComplete)
            => Hardware.Info.HardwareInfo.Ping(hostNameOrAddress, onPingComplete);

        public async Task<bool> PingAsync(string hostNameOrAddress)
        {
            if (string.IsNullOrWhiteSpace(hostNameOrAddress))
                throw new ArgumentNullException(nameof(hostNameOrAddress));
            // The callback is bridged to a task by polling. A nullable flag starts unset, the
            // callback sets it, and a thread-pool loop checks it every 50 ms until it has a value.
            // The wait has no timeout, so the task completes only after the callback runs.
            return await Task.Run(async () => {
                bool? _result = null;

                Ping(hostNameOrAddress, (bool pingCompleted) => _result = pingCompleted);
                while (!_result.HasValue)
                {
                    await Task.Delay(50);
                }
                return _result.Value;
            });
        }

        /// <summary>
        /// Imported with Unicode strings so the folder path is written as wide characters.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern bool SHGetSpecialFolderPath(IntPtr hwndOwner, [Out] System.Text.StringBuilder lpszPath, int nFolder, bool fCreate);
    }
}
