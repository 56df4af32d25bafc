using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Core.Contract.LicenseCenter
{
    /// <summary>
    /// Declares license state as settable properties next to the derived read-only RemainDays and
    /// IsLicensed, and async import and check calls.
    /// </summary>
    public interface ITraccLicenseService
    {
        LicenseStatusEnum LicenseStatus { get; set; }

        DateTime ExpirationDate { get; set; }

        IDictionary<string, string> ExtraLicenseInformation { get; set; }

        string LicenseMessage { get; set; }

        int RemainDays { get; }

        bool IsLicensed { get; }

        Task ImportLicenseAsync(string licenseFileAddress);

        Task CheckLicenseAsync();

        void DeactivateConcurrentUser();
    }
}
