using System.ComponentModel;

namespace Core.Contract.LicenseCenter
{
    /// <summary>
    /// Lists license outcomes, each with a Description text. The values are implicit, from
    /// NotEvaluated = 0 to FoundLicenseServerUrl = 12; for example, Licensed is 3, so inserting a
    /// member shifts every later number.
    /// </summary>
    public enum LicenseStatusEnum
    {
        [Description("License evaluation")]
        NotEvaluated,
        [Description("There isn't any license file next to the TRACC")]
        LicenseFileNotFound,
        [Description("License is not valid (it might related to the license key")]
        InvalidLicenseFile,
        [Description("Application is licensed")]
        Licensed,
        [Description("Application cannot be licensed")]
        NotLicensed,
        [Description("Machine hardwareId didn't match with license's hardwareId")]
        HardwareNotMatched,
        [Description("License expired")]
        LicenseExpired,
        [Description("License server timeout")]
        LicenseServerTimeout,
        /// <summary>
        /// AuthenticationFail and LicenseServerError carry the same Description text, so that text
        /// alone cannot tell the two apart.
        /// </summary>
        [Description("Cannot login to server")]
        AuthenticationFail,
        [Description("Cannot login to server")]
        LicenseServerError,
        [Description("Cannot activate current machine in server")]
        ActivationFail,
        [Description("Cannot find LicenseServerUrl in license file")]
        InvalidLicenseServerUrl,
        [Description("Found LicenseServerUrl in license file")]
        FoundLicenseServerUrl
    }
}
