/*
 * Declares license loading, importing and queries for status, type, hardware id, server URL, file
 * address and expiry, and an event raised under the LicenseLoaded name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Core.Contract.LicenseCenter
{
    public interface ILicenseManager
    {
        /// <summary>
        /// Uses plain EventHandler, so subscribers receive no license data through the event
        /// arguments.
        /// </summary>
        event EventHandler LicenseLoaded;

        Task ImportLicenseAsync(string licenseFileAddress);

        LicenseStatusEnum LoadLicense();
        LicenseStatusEnum GetLicenseStatus();
        string GetLicenseExtension();
        string GetHardwareId();
        Dictionary<string, string> GetExtraLicenseInformation();
        DateTime GetExpirationDate();
        LicenseTypeEnum GetLicenseType();
        string GetLicenseServerUrl();

        string GetLicenseFileAddress();
    }
}
