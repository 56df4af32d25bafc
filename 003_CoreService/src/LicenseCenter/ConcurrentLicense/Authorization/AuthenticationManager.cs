/*
 * Logs in to the licence server and refreshes the session, storing the tokens in
 * LicenseServerClient's static Token and RefreshToken, which every later licence call sends as its
 * bearer token. Login clears the old token, posts the credentials and passes the reply to Keep.
 * TryRefreshToken posts the current token pair, and its reply also goes through Keep. Keep is the
 * only place the tokens are saved. It turns a successful reply that has no token into an
 * authentication failure, so callers never see success without a session.
 */
using Core.Contract.LicenseCenter;
using Core.Contract.LicenseCenter.ConcurrentLicense.Authorization;
using Core.Contract.LicenseCenter.ConcurrentLicense.Response;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Core.Service.LicenseCenter.ConcurrentLicense.Authorization
{
    /// <summary>
    /// Logs in to the licence server and keeps the session tokens. A failed result is a
    /// Result&lt;LicenseStatusEnum&gt; whose Data names the state (timeout, server error, authentication).
    /// </summary>
    public class AuthenticationManager : IAuthenticationManager
    {
        private readonly ILicenseManager _licenseManager;

        public AuthenticationManager(ILicenseManager licenseManager)
        {
            _licenseManager = licenseManager;
        }

        public async Task<IResultBase> Login(string email, string password)
        {
            // Empty credentials fail before any network call. ConcurrentLicenseService passes null
            // here when the licence file has no Email or Password item.
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
            {
                return new Result<LicenseStatusEnum> { Data = LicenseStatusEnum.AuthenticationFail, Messages = new List<string> { "No licence server credentials" } };
            }
            // Cleared so that the login request carries no bearer header from an earlier session,
            // since SendAsync adds one whenever Token is set. After a failed login Token stays
            // null.
            LicenseServerClient.Token = null;
            var reply = await LicenseServerClient.SendAsync(_licenseManager.GetLicenseServerUrl(), HttpMethod.Post, "api/identity/token", new { email, password });
            return Keep(reply);
        }

        public async Task<IResult<string>> TryRefreshToken()
        {
            // With no session there is nothing to refresh, so the call fails without contacting
            // the server.
            var reply = LicenseServerClient.Token == null
                ? LicenseServerClient.ServerReply.Fail(LicenseStatusEnum.AuthenticationFail, "Not logged in")
                : Keep(await LicenseServerClient.SendAsync(_licenseManager.GetLicenseServerUrl(), HttpMethod.Post, "api/identity/token/refresh",
                    new { token = LicenseServerClient.Token, refreshToken = LicenseServerClient.RefreshToken }));
            // Data holds the new bearer token only on success. The state in reply.Data is not
            // passed on, because this is a Result<string>.
            return new Result<string> { Succeeded = reply.Succeeded, Messages = reply.Messages, Data = reply.Succeeded ? LicenseServerClient.Token : null };
        }

        private static LicenseServerClient.ServerReply Keep(LicenseServerClient.ServerReply reply)
        {
            // A 2xx reply with a missing or empty token field counts as an authentication failure,
            // and the stored tokens are left as they were.
            if (reply.Succeeded && string.IsNullOrEmpty(reply.Read("token")))
            {
                return LicenseServerClient.ServerReply.Fail(LicenseStatusEnum.AuthenticationFail, "The server returned no token");
            }
            if (reply.Succeeded)
            {
                LicenseServerClient.Token = reply.Read("token");
                // Overwritten on every successful reply, so it becomes null if the reply has no
                // refreshToken field.
                LicenseServerClient.RefreshToken = reply.Read("refreshToken");
            }
            return reply;
        }
    }
}
