/*
 * Declares activation of the current machine, returning a result that carries a LicenseStatusEnum,
 * plus synchronous deactivation, extra license details and an expiry date.
 */
using Core.Contract.LicenseCenter.ConcurrentLicense.Response;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Core.Contract.LicenseCenter.ConcurrentLicense
{
    public interface IConcurrentLicenseService
    {
        Task<IResult<LicenseStatusEnum>> ActivateCurrentMachine();

        void Deactivate();

        IDictionary<string, string> GetExtraLicenseInformation();

        DateTime GetExpireDateTime();
    }
}
