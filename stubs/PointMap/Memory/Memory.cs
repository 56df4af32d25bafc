// Replacement for the PointMap map library, written for this project from its callers.
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace PointMap.Memory
{
    /// <summary>Gives memory back after large jobs.</summary>
    public static class Memory
    {
        /// <summary>Runs a full garbage collection and, on Windows, trims the process working set.</summary>
        public static void ReEvaluateWorkingSet()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                SetProcessWorkingSetSize(Process.GetCurrentProcess().Handle, (IntPtr)(-1), (IntPtr)(-1));
            }
        }

        [DllImport("kernel32.dll")]
        private static extern bool SetProcessWorkingSetSize(IntPtr process, IntPtr minimumSize, IntPtr maximumSize);
    }
}
