/*
 * Combines the licence file check with the server activation that a concurrent licence needs, and
 * exposes the outcome as properties. CheckLicenseAsync reloads the file through ILicenseManager
 * and takes its expiry and extras. Only when the file reports FoundLicenseServerUrl does it ask
 * IConcurrentLicenseService to activate, and on success the server's expiry and extras replace the
 * file's. LicenseStatus is assigned last, so LicenseMessage matches the final state.
 * ImportLicenseAsync copies a new file in and then runs the same check.
 */
using Core.Contract.LicenseCenter;
using Core.Contract.LicenseCenter.ConcurrentLicense;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Core.Service.LicenseCenter
{
    /// <summary>
    /// The application's licence state: the licence file's state, and for a concurrent licence
    /// the licence server's answer to activating this machine.
    /// </summary>
    public class TraccLicenseService : ITraccLicenseService
    {
        private readonly ILicenseManager _licenseManager;
        private readonly IConcurrentLicenseService _concurrentLicenseService;
        /// <summary>
        /// Set directly here rather than through the property, so LicenseMessage stays null until
        /// the first check assigns LicenseStatus.
        /// </summary>
        private LicenseStatusEnum _licenseStatus = LicenseStatusEnum.NotEvaluated;

        public TraccLicenseService(ILicenseManager licenseManager, IConcurrentLicenseService concurrentLicenseService)
        {
            _licenseManager = licenseManager;
            _concurrentLicenseService = concurrentLicenseService;
            ExtraLicenseInformation = new Dictionary<string, string>();
        }

        /// <summary>
        /// Setting the status also sets LicenseMessage to the status's description.
        /// </summary>
        public LicenseStatusEnum LicenseStatus
        {
            get => _licenseStatus;
            set
            {
                _licenseStatus = value;
                // Uses the enum member's DescriptionAttribute text when there is one, otherwise
                // the member name.
                var member = typeof(LicenseStatusEnum).GetField(value.ToString());
                LicenseMessage = (Attribute.GetCustomAttribute(member, typeof(DescriptionAttribute)) as DescriptionAttribute)?.Description ?? value.ToString();
            }
        }

        public DateTime ExpirationDate { get; set; }

        public IDictionary<string, string> ExtraLicenseInformation { get; set; }

        public string LicenseMessage { get; set; }

        /// <summary>
        /// Whole days left, rounded down. 1.5 days left gives 1, and an expiry half a day in the
        /// past gives -1.
        /// </summary>
        public int RemainDays => (int)Math.Floor((ExpirationDate - DateTime.UtcNow).TotalDays);

        public bool IsLicensed => LicenseStatus == LicenseStatusEnum.Licensed;

        public async Task ImportLicenseAsync(string licenseFileAddress)
        {
            await _licenseManager.ImportLicenseAsync(licenseFileAddress);
            // The check loads the licence again, after the import has already loaded it once.
            await CheckLicenseAsync();
        }

        public async Task CheckLicenseAsync()
        {
            var status = _licenseManager.LoadLicense();
            ExpirationDate = _licenseManager.GetExpirationDate();
            ExtraLicenseInformation = _licenseManager.GetExtraLicenseInformation();
            if (status == LicenseStatusEnum.FoundLicenseServerUrl)
            {
                var activation = await _concurrentLicenseService.ActivateCurrentMachine();
                // A failed activation reports the state the concurrent service returned, such as
                // AuthenticationFail or LicenseExpired. The file's expiry and extras then stay in
                // place.
                status = activation.Succeeded ? LicenseStatusEnum.Licensed : activation.Data;
                if (activation.Succeeded)
                {
                    ExpirationDate = _concurrentLicenseService.GetExpireDateTime();
                    ExtraLicenseInformation = _concurrentLicenseService.GetExtraLicenseInformation();
                }
            }
            LicenseStatus = status;
        }

        public void DeactivateConcurrentUser()
        {
            // Only a concurrent licence holds a seat. The type is the one from the last load,
            // which is Unknown after a failed load.
            if (_licenseManager.GetLicenseType() == LicenseTypeEnum.Concurrent)
            {
                _concurrentLicenseService.Deactivate();
            }
        }
    }
}
