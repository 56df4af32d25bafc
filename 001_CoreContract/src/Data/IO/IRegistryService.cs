/*
 * Windows registry access behind an interface, using the Microsoft.Win32 hive, view and key types.
 */
using Microsoft.Win32;

namespace Core.Contract.Data.IO
{
    public interface IRegistryService
    {
        RegistryView GetCurrentView();

        string[] GetValueNames(RegistryHive hive, string key);

        string[] GetSubKeyNames(RegistryHive hive, string key);

        /// <summary>
        /// Returns RegistryKey objects, which are IDisposable and become the caller's to close.
        /// </summary>
        RegistryKey OpenBaseKey(RegistryHive hKey, RegistryView view);

        RegistryKey OpenSubKey(RegistryKey key, string name);

        string[] GetSubKeyNames(RegistryKey key);

        object GetValue(RegistryKey key, string name, object defaultValue);
    }
}
