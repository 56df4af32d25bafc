/*
 * Confirms that Access Connectivity Engine version 12 or 14 is registered on the machine. Check
 * opens the Office key under HKLM, in the registry view that matches the OS bitness.
 * GetInstalledOfficeProducts then matches the children of that key's version-named subkeys against
 * GetExpectedOfficeProducts. Check reports one step per match before success or failure. Registry
 * reads go through IRegistryService, except the install path lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Contract.Data.IO;
using Core.Contract.RequirementsChecker;
using Microsoft.Win32;

namespace Core.Service.RequirementsChecker
{
    public class AccessConnectivityEngineCheckerService :
        CheckerService, IAccessConnectivityCheckerService
    {
        private IRegistryService _registryService;

        /// <summary>
        /// Assigned only when Check succeeds, to a copy of the matches; until then it is null.
        /// </summary>
        public IEnumerable<Product> OfficeProducts { get; protected set; }

        public AccessConnectivityEngineCheckerService(IRegistryService registryService)
        {
            _registryService = registryService;
        }

        public override bool Check()
        {
            var isOk = false;
            try
            {
                using (var baseKey = _registryService.OpenBaseKey(RegistryHive.LocalMachine, EnvironmentService.Is64BitOperatingSystem() ? RegistryView.Registry64 : RegistryView.Registry32))
                using (var key = _registryService.OpenSubKey(baseKey, @"SOFTWARE\Microsoft\Office"))
                if (key != null)
                {
                    var installedProducts = GetInstalledOfficeProducts(key);

                    // One step per product plus one for the outcome, so two matches give three
                    // steps.
                    CheckerProgress = ReportStarted(installedProducts.Count + 1, "Reading office products version");
                    installedProducts.ForEach(product =>
                    {
                        CheckerProgress = ReportProgress($"Founded Office Product: {product}");
                    });


                    // Only the major number is tested here. GetInstalledOfficeProducts already
                    // keeps only exact 12.0 or 14.0 matches, so any entry passes and an empty list
                    // fails.
                    if (installedProducts != null && installedProducts.Any(product => product.Version.Major == 12 || product.Version.Major == 14))
                    {
                        CheckerProgress = ReportCompleted("Expected office version found.");
                        OfficeProducts = new List<Product>(installedProducts);
                        isOk = true;
                    }
                    else
                    {
                        CheckerProgress = ReportInternalFailureOccurred("Expected office version not found. (v12 or v14)");
                    }
                }
                else
                {
                    // Reached when the Office key cannot be opened, which is reported as Office
                    // not being installed.
                    CheckerProgress = ReportInternalFailureOccurred("MS Office registry not found. (office product is not installed)");
                }


            }
            catch (Exception exception)
            {
                CheckerProgress = ReportException(exception, message: "Access connectivity checking failed.");
                isOk = false;
            }

            return isOk;
        }

        protected virtual IEnumerable<Product> GetExpectedOfficeProducts()
        {
            return new List<Product>()
            {
                new Product()
                {
                    Name = "Access Connectivity Engine",
                    Version = new Version("12.0")
                },
                new Product()
                {
                    Name = "Access Connectivity Engine",
                    Version = new Version("14.0")
                },
            };
        }

        protected virtual List<Product> GetInstalledOfficeProducts(RegistryKey msOfficeRegistryKey)
        {
            var installedAccessConnectivityEngines = new List<Product>();
            // Version.TryParse needs at least a major and a minor part, so "14.0" is kept while
            // "Common" or "14" is skipped.
            var parseableSubKeys = _registryService.GetSubKeyNames(msOfficeRegistryKey).Where(a => Version.TryParse(a, out _));
            foreach (var installedProduct in parseableSubKeys)
            {
                string[] subProducts;
                using (var productKey = _registryService.OpenSubKey(msOfficeRegistryKey, installedProduct))
                {
                    subProducts = productKey?.GetSubKeyNames();
                }

                // Pairs each child name with each expected product and keeps those equal to the
                // product name, ignoring case, whose parent version prints the same. For example,
                // parent "12.0" with child "access connectivity engine" matches, but parent
                // "12.0.0" does not. InstallationPath is null when any key level or the Path value
                // is missing.
                installedAccessConnectivityEngines.AddRange(subProducts?.SelectMany(a => GetExpectedOfficeProducts(), (a, b) => new { a, b })
                    .Where(a => string.Equals(a.a, a.b.Name, StringComparison.CurrentCultureIgnoreCase) && (new Version(installedProduct).ToString() == a.b.Version.ToString()))
                    .Select(a => a.a)
                    .Select(subProduct => new Product
                        {
                            Name = subProduct,
                            Version = new Version(installedProduct),
                            InstallationPath = ReadInstallationPath(msOfficeRegistryKey, installedProduct, subProduct)
                        }
                    ));
            }
            return installedAccessConnectivityEngines;
        }

        private static string ReadInstallationPath(RegistryKey msOfficeRegistryKey, string version, string product)
        {
            using (var versionKey = msOfficeRegistryKey.OpenSubKey(version))
            using (var productKey = versionKey?.OpenSubKey(product))
            using (var rootKey = productKey?.OpenSubKey("InstallRoot"))
            {
                return rootKey?.GetValue("Path") as string;
            }
        }
    }
}
