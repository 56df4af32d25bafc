/*
 * Carries a client's licence expiry date, which is null when absent, and server licence details as
 * string key/value pairs.
 */
using System;
using System.Collections.Generic;

namespace Core.Contract.LicenseCenter.ConcurrentLicense.Response
{
    public class ClientLicenseInfoResponse
    {
        public ClientLicenseInfoResponse() { }

        public DateTime? ExpireDate { get; set; }
        public Dictionary<string, string> ServerLicenseInformation { get; set; }
    }
}
