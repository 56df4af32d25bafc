using System;
using System.IO;
using Core.Contract.LicenseCenter;
using Core.Service.LicenseCenter;
using Xunit;

namespace Tests.Service
{
    public class LicenseManagerTests
    {
        private class FolderLicenseManager : LicenseManager
        {
            private readonly string _folder = Path.Combine(Path.GetTempPath(), $"licence-{Guid.NewGuid():N}");

            public FolderLicenseManager(string licenseText)
            {
                Directory.CreateDirectory(_folder);
                if (licenseText != null)
                    File.WriteAllText(Path.Combine(_folder, "user.license"), licenseText);
            }

            protected override string LicenseFolder => _folder;
        }

        private static LicenseStatusEnum Load(Func<string, string> licenseFor)
        {
            var hardwareId = new FolderLicenseManager(null).GetHardwareId();
            return new FolderLicenseManager(licenseFor(hardwareId)).LoadLicense();
        }

        private static string License(string hardwareId, string expires) =>
            $"<License><Type>Individual</Type><HardwareId>{hardwareId}</HardwareId><ExpirationDate>{expires}</ExpirationDate></License>";

        [Fact]
        public void Missing_broken_foreign_expired_and_unsigned_licence_files_are_refused()
        {
            Assert.Equal(LicenseStatusEnum.LicenseFileNotFound, Load(id => null));
            Assert.Equal(LicenseStatusEnum.InvalidLicenseFile, Load(id => "not a licence"));
            Assert.Equal(LicenseStatusEnum.HardwareNotMatched, Load(id => License("another-machine", "2999-01-01")));
            Assert.Equal(LicenseStatusEnum.LicenseExpired, Load(id => License(id, "2000-01-01")));
            Assert.Equal(LicenseStatusEnum.InvalidLicenseFile, Load(id => License(id, "2999-01-01")));
        }
    }
}
