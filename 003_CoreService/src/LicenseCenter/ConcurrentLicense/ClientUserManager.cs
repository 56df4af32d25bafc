/*
 * Makes the per-machine seat calls to the licence server. Activate, deactivate and keep-alive are
 * POSTs whose JSON body holds only the hardware id from ILicenseManager, and the licence
 * information is a GET with that id in the query string. Every call goes through
 * LicenseServerClient, so it carries the bearer token stored by the last login or refresh. The
 * server address is read from ILicenseManager on each call. The seat calls return the server reply
 * itself, whose Data names the failure state.
 */
using Core.Contract.LicenseCenter;
using Core.Contract.LicenseCenter.ConcurrentLicense;
using Core.Contract.LicenseCenter.ConcurrentLicense.Response;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Core.Service.LicenseCenter.ConcurrentLicense
{
    /// <summary>
    /// Seat calls for this machine, identified by its hardware id, with the logged-in session.
    /// </summary>
    public class ClientUserManager : IClientUserManager
    {
        private readonly ILicenseManager _licenseManager;

        public ClientUserManager(ILicenseManager licenseManager)
        {
            _licenseManager = licenseManager;
        }

        public async Task<IResultBase> ActivateAsync() => await SendAsync("api/client/activate");

        public async Task<IResultBase> DeactivateAsync() => await SendAsync("api/client/deactivate");

        public async Task<IResultBase> KeepAliveAsync() => await SendAsync("api/client/keepalive");

        /// <summary>
        /// Returns null when the server cannot be asked.
        /// </summary>
        public async Task<ClientLicenseInfoResponse> GetLicenseInformationAsync()
        {
            // The id is escaped with Uri.EscapeDataString before it is put into the query string.
            var reply = await LicenseServerClient.SendAsync(_licenseManager.GetLicenseServerUrl(), HttpMethod.Get,
                "api/client/license?hardwareId=" + Uri.EscapeDataString(_licenseManager.GetHardwareId()), null);
            if (!reply.Succeeded)
            {
                return null;
            }
            return new ClientLicenseInfoResponse
            {
                ExpireDate = DateTime.TryParse(reply.Read("expireDate"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var expireDate) ? expireDate : (DateTime?)null,
                ServerLicenseInformation = (reply.Body.TryGetValue("serverLicenseInformation", out var info) ? info as Dictionary<string, object> : null)?
                    .ToDictionary(i => i.Key, i => i.Value?.ToString()) ?? new Dictionary<string, string>()
            };
        }

        /// <summary>
        /// The body shared by the three seat POSTs.
        /// </summary>
        private Task<LicenseServerClient.ServerReply> SendAsync(string path) =>
            LicenseServerClient.SendAsync(_licenseManager.GetLicenseServerUrl(), HttpMethod.Post, path, new { hardwareId = _licenseManager.GetHardwareId() });
    }
}
