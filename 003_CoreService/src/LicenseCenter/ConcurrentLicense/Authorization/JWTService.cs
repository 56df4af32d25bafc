using Core.Contract.LicenseCenter.ConcurrentLicense.Authorization;
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Script.Serialization;

namespace Core.Service.LicenseCenter.ConcurrentLicense.Authorization
{
    public class JWTService : IJWTService
    {
        /// <summary>
        /// Reads the "exp" claim (seconds since 1970, UTC) from the token's payload; the signature
        /// is the server's business and is not checked here. A token without it throws.
        /// </summary>
        public DateTime GetExpireDateTime(string token)
        {
            var parts = token?.Split('.');
            if (parts == null || parts.Length < 2)
            {
                throw new ArgumentException("Not a JSON web token", nameof(token));
            }
            var payload = parts[1].Replace('-', '+').Replace('_', '/');
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            var claims = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
            if (!claims.TryGetValue("exp", out var exp))
            {
                throw new ArgumentException("The token has no expiry", nameof(token));
            }
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(Convert.ToDouble(exp));
        }
    }
}
