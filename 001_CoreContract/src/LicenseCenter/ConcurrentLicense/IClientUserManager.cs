/*
 * Declares asynchronous activation, deactivation, keep-alive and license information calls for a
 * client.
 */
using Core.Contract.LicenseCenter.ConcurrentLicense.Response;
using System.Threading.Tasks;

namespace Core.Contract.LicenseCenter.ConcurrentLicense
{
    public interface IClientUserManager
    {
        /// <summary>
        /// The first three return only a success flag and messages through IResultBase.
        /// </summary>
        Task<IResultBase> ActivateAsync();

        Task<IResultBase> DeactivateAsync();

        Task<IResultBase> KeepAliveAsync();

        Task<ClientLicenseInfoResponse> GetLicenseInformationAsync();
    }
}
