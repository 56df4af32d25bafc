/*
 * Finds the licence file (*.license) next to the application, reads it and reports its state. The
 * file is XML: <License> with Type, HardwareId, ExpirationDate, LicenseServerUrl (concurrent
 * licences), an optional <Extra> list of <Item key="">value</Item>, and an XML-DSig <Signature>.
 * The signature is checked with the publisher's RSA public key, read from the embedded resource
 * below; that key is not part of this code base, so no file verifies without it.
 */
using Core.Contract.LicenseCenter;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Threading.Tasks;
using System.Xml;

namespace Core.Service.LicenseCenter
{
    /// <summary>
    /// Keeps the result of the last LoadLicense in its fields. Callers read status, type, expiry,
    /// server address and extras after a load, and a failed load leaves those values reset.
    /// </summary>
    public class LicenseManager : ILicenseManager
    {
        private const string LicenseExtension = ".license";
        private const string PublicKeyResource = "Core.Service.LicenseCenter.LicensePublicKey.xml";

        /// <summary>
        /// NotEvaluated until LoadLicense first runs.
        /// </summary>
        private LicenseStatusEnum _status = LicenseStatusEnum.NotEvaluated;
        private LicenseTypeEnum _type = LicenseTypeEnum.Unknown;
        private DateTime _expirationDate;
        private string _serverUrl;
        private Dictionary<string, string> _extra = new Dictionary<string, string>();

        /// <summary>
        /// Raised after every load, whatever its result.
        /// </summary>
        public event EventHandler LicenseLoaded;

        /// <summary>
        /// The folder the licence file is looked for in: the application's own folder.
        /// </summary>
        protected virtual string LicenseFolder => AppDomain.CurrentDomain.BaseDirectory;

        public string GetLicenseExtension() => LicenseExtension;

        public string GetLicenseFileAddress()
        {
            // With several licence files, the first by case-insensitive name is used. A missing
            // folder or no matching file gives null, which ReadLicense reports as
            // LicenseFileNotFound.
            return Directory.Exists(LicenseFolder)
                ? Directory.GetFiles(LicenseFolder, "*" + LicenseExtension).OrderBy(f => f, StringComparer.OrdinalIgnoreCase).FirstOrDefault()
                : null;
        }

        /// <summary>
        /// Copies the chosen file next to the application, replacing any earlier licence file, and
        /// loads it.
        /// </summary>
        public async Task ImportLicenseAsync(string licenseFileAddress)
        {
            // The file work runs on the thread pool, and LoadLicense runs after the await.
            await Task.Run(() =>
            {
                // Deleting first leaves only the imported file, so GetLicenseFileAddress cannot
                // pick an older one by name order.
                foreach (var old in Directory.GetFiles(LicenseFolder, "*" + LicenseExtension))
                {
                    File.Delete(old);
                }
                File.Copy(licenseFileAddress, Path.Combine(LicenseFolder, Path.GetFileName(licenseFileAddress)), true);
            });
            LoadLicense();
        }

        public LicenseStatusEnum LoadLicense()
        {
            // The status is stored before the event is raised, so handlers see the new state.
            _status = ReadLicense(GetLicenseFileAddress());
            LicenseLoaded?.Invoke(this, EventArgs.Empty);
            return _status;
        }

        private LicenseStatusEnum ReadLicense(string fileAddress)
        {
            // Reset first, so any check below that fails leaves no type, expiry, address or extras
            // from an earlier licence.
            _type = LicenseTypeEnum.Unknown;
            _expirationDate = default;
            _serverUrl = null;
            _extra = new Dictionary<string, string>();
            if (fileAddress == null || !File.Exists(fileAddress))
            {
                return LicenseStatusEnum.LicenseFileNotFound;
            }

            // PreserveWhitespace keeps the text exactly as it was signed. XML-DSig digests cover
            // whitespace, so stripping it could make the signature fail.
            var document = new XmlDocument { PreserveWhitespace = true };
            try
            {
                document.Load(fileAddress);
            }
            catch (XmlException)
            {
                return LicenseStatusEnum.InvalidLicenseFile;
            }

            var root = document.DocumentElement;
            // Returns the trimmed text of a child element of the root, or null when the root or
            // the element is missing.
            string Read(string name) => root?[name]?.InnerText.Trim();
            // The checks run in this order: shape, hardware match, expiry, then signature. A file
            // for another machine, or one past its date, reports that state even if its signature
            // would also fail.
            if (root?.Name != "License"
                || !Enum.TryParse(Read("Type"), true, out LicenseTypeEnum type)
                || string.IsNullOrEmpty(Read("HardwareId"))
                || !DateTime.TryParse(Read("ExpirationDate"), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var expirationDate))
            {
                return LicenseStatusEnum.InvalidLicenseFile;
            }
            // Compared case-insensitively with this machine's computed id.
            if (!string.Equals(Read("HardwareId"), GetHardwareId(), StringComparison.OrdinalIgnoreCase))
            {
                return LicenseStatusEnum.HardwareNotMatched;
            }
            // AssumeUniversal with AdjustToUniversal reads a date without an offset as UTC, so the
            // comparison with UtcNow is like for like. A date with no time means the start of that
            // day in UTC.
            if (expirationDate < DateTime.UtcNow)
            {
                return LicenseStatusEnum.LicenseExpired;
            }
            // The fields are filled only after the signature has verified.
            if (!IsSignatureValid(document))
            {
                return LicenseStatusEnum.InvalidLicenseFile;
            }

            _type = type;
            _expirationDate = expirationDate;
            _serverUrl = Read("LicenseServerUrl");
            // If a key repeats, the last item's value is kept.
            foreach (XmlElement item in root.SelectNodes("Extra/Item"))
            {
                _extra[item.GetAttribute("key")] = item.InnerText;
            }

            // A concurrent licence is not Licensed at this point. FoundLicenseServerUrl tells
            // TraccLicenseService to ask the server, and that needs an absolute http or https
            // address.
            switch (_type)
            {
                case LicenseTypeEnum.Individual:
                    return LicenseStatusEnum.Licensed;
                case LicenseTypeEnum.Concurrent:
                    return Uri.TryCreate(_serverUrl, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                        ? LicenseStatusEnum.FoundLicenseServerUrl
                        : LicenseStatusEnum.InvalidLicenseServerUrl;
                // Any other type, such as Unknown, gives NotLicensed.
                default:
                    return LicenseStatusEnum.NotLicensed;
            }
        }

        /// <summary>
        /// True only when the file's XML-DSig signature verifies with the publisher's public key.
        /// </summary>
        private static bool IsSignatureValid(XmlDocument document)
        {
            // Only the first Signature element in the XML-DSig namespace is checked.
            var signatureNode = document.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl).OfType<XmlElement>().FirstOrDefault();
            using (var keyStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(PublicKeyResource))
            {
                // A file with no signature, or an assembly without the embedded key, is never
                // accepted.
                if (signatureNode == null || keyStream == null)
                {
                    return false;
                }
                using (var rsa = new RSACryptoServiceProvider())
                {
                    try
                    {
                        // FromXmlString reads the key in .NET's RSAKeyValue XML form. A malformed
                        // key throws CryptographicException, which gives false.
                        rsa.FromXmlString(new StreamReader(keyStream).ReadToEnd());
                        var signedXml = new SignedXml(document);
                        signedXml.LoadXml(signatureNode);
                        // CheckSignature verifies both the reference digests and the signature
                        // value against this key.
                        return signedXml.CheckSignature(rsa);
                    }
                    catch (CryptographicException)
                    {
                        return false;
                    }
                }
            }
        }

        public LicenseStatusEnum GetLicenseStatus() => _status;

        /// <summary>
        /// SHA-256 of the machine name and the sorted physical addresses of its network adapters,
        /// as 32 upper-case hex digits.
        /// </summary>
        public string GetHardwareId()
        {
            // Loopback adapters and empty or all-zero addresses are skipped, and the rest are
            // sorted. The id therefore does not depend on adapter order, but adding or removing an
            // adapter changes it.
            var addresses = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.GetPhysicalAddress().ToString())
                .Where(a => !string.IsNullOrEmpty(a) && a.Trim('0').Length > 0)
                .OrderBy(a => a, StringComparer.Ordinal);
            using (var sha = SHA256.Create())
            {
                // The machine name is upper-cased, so its case does not affect the id.
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName.ToUpperInvariant() + "|" + string.Join("|", addresses)));
                // Only the first 16 of the 32 hash bytes are kept, two hex digits each, which
                // gives 32 characters.
                return string.Concat(hash.Take(16).Select(b => b.ToString("X2")));
            }
        }

        /// <summary>
        /// Returns the field's own dictionary, so a caller's changes show here until the next load
        /// replaces it.
        /// </summary>
        public Dictionary<string, string> GetExtraLicenseInformation() => _extra;

        public DateTime GetExpirationDate() => _expirationDate;

        public LicenseTypeEnum GetLicenseType() => _type;

        public string GetLicenseServerUrl() => _serverUrl;
    }
}
