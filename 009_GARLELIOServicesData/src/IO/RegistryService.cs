/*
 * Microsoft.Win32 registry access behind IRegistryService, so the engine lookups can be tested.
 */
using System;
using Microsoft.Win32;
using Core.Contract.Data.IO;

namespace GARLELIO.Services.Data.IO
{
    public class RegistryService : IRegistryService
    {
        /// <summary>
        /// The view follows the operating system, not the process. A 32-bit process on 64-bit
        /// Windows therefore still reads the 64-bit keys.
        /// </summary>
        public RegistryView GetCurrentView() => Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;

        public string[] GetValueNames(RegistryHive hive, string key)
        {
            // Both keys are disposed after reading. A missing subkey leaves subKey null and gives
            // an empty array instead of an exception.
            using (var baseKey = RegistryKey.OpenBaseKey(hive, GetCurrentView()))
            using (var subKey = baseKey.OpenSubKey(key))
            {
                return subKey?.GetValueNames() ?? new string[0];
            }
        }

        public string[] GetSubKeyNames(RegistryHive hive, string key)
        {
            using (var baseKey = RegistryKey.OpenBaseKey(hive, GetCurrentView()))
            using (var subKey = baseKey.OpenSubKey(key))
            {
                return subKey?.GetSubKeyNames() ?? new string[0];
            }
        }

        public RegistryKey OpenBaseKey(RegistryHive hKey, RegistryView view) => RegistryKey.OpenBaseKey(hKey, view);

        /// <summary>
        /// These overloads pass a null key through as null, an empty array or the default value.
        /// Callers such as the LocalDB lookup can therefore chain opens without checking each step.
        /// </summary>
        public RegistryKey OpenSubKey(RegistryKey key, string name) => key?.OpenSubKey(name);

        public string[] GetSubKeyNames(RegistryKey key) => key?.GetSubKeyNames() ?? new string[0];

        public object GetValue(RegistryKey key, string name, object defaultValue) => key == null ? defaultValue : key.GetValue(name, defaultValue);
    }
}
