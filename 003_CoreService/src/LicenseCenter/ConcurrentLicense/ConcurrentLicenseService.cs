/*
 * Turns a verified concurrent licence file into an active seat and keeps that seat alive. The
 * steps must run in order, because each server call after the login relies on the bearer token the
 * login stored in LicenseServerClient. The first step that fails returns at once, with a status
 * naming that step's failure. _licenseInformation keeps the server's answer for GetExpireDateTime
 * and GetExtraLicenseInformation. _keepAliveTimer belongs to this class and is disposed on
 * reactivation or in Deactivate.
 */
using Core.Contract.LicenseCenter;
using Core.Contract.LicenseCenter.ConcurrentLicense;
using Core.Contract.LicenseCenter.ConcurrentLicense.Authorization;
using Core.Contract.LicenseCenter.ConcurrentLicense.Response;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Service.LicenseCenter.ConcurrentLicense
{
    /// <summary>
    /// Takes a concurrent seat for this machine: logs in with the Email and Password items of the
    /// licence file, activates the machine, reads the server's licence information and then keeps
    /// the seat alive every minute until Deactivate.
    /// </summary>
    public class ConcurrentLicenseService : IConcurrentLicenseService
    {
        /// <summary>
        /// Used both as the first delay and as the period, so the first keep-alive goes out one
        /// minute after activation.
        /// </summary>
        private static readonly TimeSpan KeepAliveInterval = TimeSpan.FromMinutes(1);
        private readonly ILicenseManager _licenseManager;
        private readonly IAuthenticationManager _authenticationManager;
        private readonly IClientUserManager _clientUserManager;
        private readonly IJWTService _jwtService;
        private ClientLicenseInfoResponse _licenseInformation;
        private Timer _keepAliveTimer;

        public ConcurrentLicenseService(ILicenseManager licenseManager, IAuthenticationManager authenticationManager, IClientUserManager clientUserManager, IJWTService jwtService)
        {
            _licenseManager = licenseManager;
            _authenticationManager = authenticationManager;
            _clientUserManager = clientUserManager;
            _jwtService = jwtService;
        }

        public async Task<IResult<LicenseStatusEnum>> ActivateCurrentMachine()
        {
            // Only a licence file checked as concurrent with an http or https server address goes
            // on to the server. Every other state, including an individual licence's Licensed, is
            // reported here as NotLicensed.
            if (_licenseManager.GetLicenseStatus() != LicenseStatusEnum.FoundLicenseServerUrl)
            {
                return new Result<LicenseStatusEnum> { Data = LicenseStatusEnum.NotLicensed, Messages = { "No verified concurrent licence" } };
            }
            var extra = _licenseManager.GetExtraLicenseInformation();
            // TryGetValue leaves email or password null when the item is missing, and Login then
            // fails without calling the server.
            extra.TryGetValue("Email", out var email);
            extra.TryGetValue("Password", out var password);

            var login = await _authenticationManager.Login(email, password);
            if (!login.Succeeded)
            {
                // Failed keeps a specific state from the reply, such as LicenseServerTimeout, and
                // uses AuthenticationFail only when there is none.
                return Failed(login, LicenseStatusEnum.AuthenticationFail);
            }
            var activation = await _clientUserManager.ActivateAsync();
            if (!activation.Succeeded)
            {
                return Failed(activation, LicenseStatusEnum.ActivationFail);
            }
            _licenseInformation = await _clientUserManager.GetLicenseInformationAsync();
            if (_licenseInformation == null)
            {
                return new Result<LicenseStatusEnum> { Data = LicenseStatusEnum.LicenseServerError, Messages = { "Cannot read the licence information from the server" } };
            }
            // Compared in UTC. With no server date the token's exp claim decides, and if there is
            // no token at all, DateTime.MinValue counts as expired. No timer is started in that
            // case.
            if (GetExpireDateTime() < DateTime.UtcNow)
            {
                return new Result<LicenseStatusEnum> { Data = LicenseStatusEnum.LicenseExpired };
            }

            // The timer from any earlier activation is disposed, so only one keep-alive loop runs.
            _keepAliveTimer?.Dispose();
            // The timer fires on thread-pool threads and does not wait for the async void
            // KeepAlive to finish.
            _keepAliveTimer = new Timer(_ => KeepAlive(), null, KeepAliveInterval, KeepAliveInterval);
            return new Result<LicenseStatusEnum> { Succeeded = true, Data = LicenseStatusEnum.Licensed };
        }

        /// <summary>
        /// A refused keep-alive tries once to refresh the session token.
        /// </summary>
        private async void KeepAlive()
        {
            try
            {
                // The refresh is tried only after a refused keep-alive, and the retry only when
                // the refresh succeeded. Both awaits stay inside the try, because an exception
                // escaping an async void method would go unhandled.
                if (!(await _clientUserManager.KeepAliveAsync()).Succeeded && (await _authenticationManager.TryRefreshToken()).Succeeded)
                {
                    await _clientUserManager.KeepAliveAsync();
                }
            }
            catch (Exception)
            {
                // The next tick tries again.
            }
        }

        /// <summary>
        /// Stops keeping the seat and frees it on the server, waiting at most 10 seconds.
        /// </summary>
        public void Deactivate()
        {
            _keepAliveTimer?.Dispose();
            _keepAliveTimer = null;
            // Task.Run keeps the wait off the caller's synchronization context. After 10 seconds
            // the method returns anyway, and the request goes on in the background with its result
            // ignored.
            Task.Run(() => _clientUserManager.DeactivateAsync()).Wait(TimeSpan.FromSeconds(10));
        }

        public IDictionary<string, string> GetExtraLicenseInformation() =>
            _licenseInformation?.ServerLicenseInformation ?? new Dictionary<string, string>();

        /// <summary>
        /// The server's expiry date, else the session token's, else DateTime.MinValue.
        /// </summary>
        public DateTime GetExpireDateTime()
        {
            if (_licenseInformation?.ExpireDate != null)
            {
                return _licenseInformation.ExpireDate.Value;
            }
            var token = LicenseServerClient.Token;
            // JWTService reads the token's exp claim and throws when the claim is missing.
            return token == null ? DateTime.MinValue : _jwtService.GetExpireDateTime(token);
        }

        /// <summary>
        /// Example: a login that timed out has Data LicenseServerTimeout, which is kept. A result
        /// that is not a Result&lt;LicenseStatusEnum&gt;, or whose Data is NotEvaluated, takes the
        /// otherwise status.
        /// </summary>
        private static IResult<LicenseStatusEnum> Failed(IResultBase result, LicenseStatusEnum otherwise) =>
            new Result<LicenseStatusEnum>
            {
                Data = result is IResult<LicenseStatusEnum> state && state.Data != LicenseStatusEnum.NotEvaluated ? state.Data : otherwise,
                Messages = result.Messages
            };
    }
}
