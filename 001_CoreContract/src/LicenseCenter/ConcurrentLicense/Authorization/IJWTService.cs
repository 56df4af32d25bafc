/*
 * Reads a DateTime expiry from a token string.
 */
using System;

namespace Core.Contract.LicenseCenter.ConcurrentLicense.Authorization
{
    public interface IJWTService
    {
        DateTime GetExpireDateTime(string token);
    }
}
