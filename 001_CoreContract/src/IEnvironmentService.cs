/*
 * Reads runtime, operating system, machine and user details, special folders and logical drives,
 * and checks network reachability. Architecture and OSPlatform are the
 * System.Runtime.InteropServices types.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Core.Contract
{
    public interface IEnvironmentService
    {
        Version GetCLRVersion();

        string GetCurrentDirectory();

        string GetCurrentStackTrace();

        string GetFolderPath(Environment.SpecialFolder folder);

        string GetFrameworkDescription();

        string[] GetLogicalDrives();

        string GetMachineName();

        Architecture GetOSArchitecture();

        string GetOSDescription();

        OperatingSystem GetOSVersion();

        Task<bool> IsInternetAvailableAsync();

        Architecture GetProcessArchitecture();

        int GetProcessorCount();

        string GetUserName();

        string GetX64SystemDirectory();

        string GetX86SystemDirectory();

        bool Is64BitOperatingSystem();

        bool Is64BitProcess();

        bool IsLinux();

        bool IsOSPlatform(OSPlatform platform);

        bool IsOSX();

        bool IsWindows();

        /// <summary>
        /// Ping reports through a callback that takes a bool; PingAsync is the Task&lt;bool&gt;
        /// form.
        /// </summary>
        void Ping(string hostNameOrAddress, Action<bool> onPingComplete);

        Task<bool> PingAsync(string hostNameOrAddress);
    }
}
