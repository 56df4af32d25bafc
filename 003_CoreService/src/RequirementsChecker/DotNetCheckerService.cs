/*
 * Confirms that .NET Framework 4.0 is registered by reading the 32-bit view of the NDP setup keys
 * under HKLM. GetInstalledNetFrameworkVersions collects one readable string per installed version.
 * It also adds a 4.5-or-later name, derived from the v4\Full Release value through
 * CheckFor45PlusVersion. Check reports each string as a progress step. The check passes when any
 * string contains "v4.0", which only entries named after an NDP subkey can produce; the
 * Release-derived entry holds a bare version such as "4.7.2".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Contract.Data.IO;
using Core.Contract.RequirementsChecker;
using Microsoft.Win32;

namespace Core.Service.RequirementsChecker
{
    public class DotNetCheckerService : CheckerService, IDotNetCheckerService
    {
        private IRegistryService _registryService;
        /// <summary>
        /// Assigned only on success, to a copy of the collected strings.
        /// </summary>
        public IEnumerable<string> DotNetProducts { get; protected set; }

        public DotNetCheckerService(IRegistryService registryService)
        {
            _registryService = registryService;
        }

        public override bool Check()
        {
            var isOk = false;
            try
            {
                // The shown implementation always returns a list or throws, so null arrives here
                // only from an override.
                var installedNetFrameworks = GetInstalledNetFrameworkVersions()?.ToList();
                // One step per found version plus one for the outcome, falling back to a single
                // step when the list is null.
                CheckerProgress = ReportStarted((installedNetFrameworks != null ? installedNetFrameworks.Count + 1 : 1), "Reading .Net products version");
                installedNetFrameworks?.ForEach(x => CheckerProgress = ReportProgress($"Founded .Net: '{x}'"));

                if (installedNetFrameworks != null && installedNetFrameworks.Any(x => x.ToLower().Contains("v4.0")))
                {
                    CheckerProgress = ReportCompleted("Expected .Net versions found.");
                    DotNetProducts = new List<string>(installedNetFrameworks);
                    isOk = true;
                }
                else
                {
                    CheckerProgress = ReportInternalFailureOccurred("Expected .Net versions not found. (v4.0)");
                }
            }
            catch (Exception exception)
            {
                CheckerProgress = ReportException(exception, message: ".Net checking failed.");
                isOk = false;
            }

            return isOk;
        }

        // Checking the version using >= enables forward compatibility.
        protected virtual string CheckFor45PlusVersion(int releaseKey)
        {
            // Thresholds run from highest to lowest, so the first one met names the version. A
            // release of 461814, for example, fails 528040 but meets 461808 and yields "4.7.2".
            if (releaseKey >= 528040)
                return "4.8 or later";
            if (releaseKey >= 461808)
                return "4.7.2";
            if (releaseKey >= 461308)
                return "4.7.1";
            if (releaseKey >= 460798)
                return "4.7";
            if (releaseKey >= 394802)
                return "4.6.2";
            if (releaseKey >= 394254)
                return "4.6.1";
            if (releaseKey >= 393295)
                return "4.6";
            if (releaseKey >= 379893)
                return "4.5.2";
            if (releaseKey >= 378675)
                return "4.5.1";
            if (releaseKey >= 378389)
                return "4.5";
            // This code should never execute. A non-null release key should mean
            // that 4.5 or later is installed.
            return "No 4.5 or later version detected";
        }

        protected virtual IReadOnlyList<string> GetInstalledNetFrameworkVersions()
        {
            var netFrameworkVersions = new List<string>();
            // Both lookups use the 32-bit registry view, whatever the OS bitness.
            var hklm32BitBaseRegistryKey = _registryService.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            const string FrameWorkV4RegistryKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\";

            using (RegistryKey ndpKey = _registryService.OpenSubKey(hklm32BitBaseRegistryKey, FrameWorkV4RegistryKey))
            {
                var versions = _registryService.GetSubKeyNames(ndpKey);
                if (versions == null)
                {
                    throw new InvalidOperationException("Could not find sub keys in " + FrameWorkV4RegistryKey);
                }
                foreach (var version in versions)
                {
                    // The v4 key is skipped because its 4.5-or-later version is read from the
                    // Release value at the end. Other names that do not start with "v" are
                    // ignored.
                    if (version == "v4") continue;

                    if (!version.StartsWith("v")) continue;

                    using (RegistryKey versionKey = _registryService.OpenSubKey(ndpKey, version))
                    {

                    if (versionKey == null)
                    {
                        throw new InvalidOperationException("Could not find key " + version);
                    }

                    string ver = (_registryService.GetValue(versionKey, "Version", ""))?.ToString();
                    if (ver == null)
                    {
                        throw new InvalidOperationException("Could not find key " + ver);
                    }

                    string sp = (_registryService.GetValue(versionKey, "SP", ""))?.ToString();
                    if (sp == null)
                    {
                        throw new InvalidOperationException("Could not find key " + sp);
                    }

                    string install = (_registryService.GetValue(versionKey, "Install", ""))?.ToString();
                    // A key without an Install value is still listed; with one, only "1" counts.
                    // For example, "v3.5" with Version "3.5.1", SP "1" and Install "1" gives "v3.5
                    // 3.5.1  SP1".
                    if (string.IsNullOrEmpty(install))
                    {
                        netFrameworkVersions.Add(version + "  " + ver);
                    }
                    else
                    { //install = 1 refers to a valid install, all other entries should be ignored.
                        if (install == "1")
                        {
                            netFrameworkVersions.Add(!string.IsNullOrEmpty(sp) ? version + "  " + ver + "  SP" + sp : version + "  " + ver);
                        }
                    }

                    // A key that carries its own Version is complete. Only keys without one have
                    // their child keys walked, and each child is reported under its own subkey
                    // name when its Install is "1".
                    if (!string.IsNullOrEmpty(ver))
                    {
                        continue;
                    }

                    foreach (var subKeyName in _registryService.GetSubKeyNames(versionKey))
                    {
                        using (RegistryKey subKey = _registryService.OpenSubKey(versionKey, subKeyName))
                        {
                        if (subKey == null)
                        {
                            throw new InvalidOperationException("Could not find key " + subKeyName);
                        }

                        // A child's SP is refreshed only when that child has a Version, so
                        // otherwise the parent's SP carries over into the child's entry.
                        ver = (string)(_registryService.GetValue(subKey, "Version", ""));
                        if (!string.IsNullOrEmpty(ver))
                        {
                            sp = (_registryService.GetValue(subKey, "SP", ""))?.ToString();
                        }

                        install = (_registryService.GetValue(subKey, "Install", ""))?.ToString();
                        if (string.IsNullOrEmpty(install))
                        {
                            // A child without an Install value is listed under the parent key's
                            // name rather than its own.
                            netFrameworkVersions.Add(version + "  " + ver);
                        }
                        else
                        {
                            //install = 1 refers to a valid install, all other entries should be ignored.
                            if (install == "1")
                            {
                                netFrameworkVersions.Add(!string.IsNullOrEmpty(sp) ? subKeyName + "  " + ver + "  SP" + sp : subKeyName + "  " + ver);
                            }
                        }
                        }
                    }
                    }
                }
            }

            using (RegistryKey ndpKey = _registryService.OpenSubKey(_registryService.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32), @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\"))
            {
                // Release is read only when present. The value is cast to int, and the resulting
                // name is appended after all NDP entries.
                if (_registryService.GetValue(ndpKey, "Release", null) != null)
                {
                    var version = (int)_registryService.GetValue(ndpKey, "Release", "0");
                    var frameWork = CheckFor45PlusVersion(version) ?? "";
                    netFrameworkVersions.Add(frameWork);
                }
            }

            return netFrameworkVersions;
        }
    }
}
