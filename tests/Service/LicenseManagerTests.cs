/*
 * Drives licence loading from licence files written to temporary locations. A LicenseManager
 * subclass points its licence folder at a new temporary directory, so each Load reads exactly the
 * text it is handed. That text is keyed to this machine's hardware id or to another. The first
 * test walks through missing, malformed, wrong-machine, expired and unsigned files. The second
 * starts a local HTTP listener that answers every request with a grant, then writes an unsigned
 * concurrent licence naming that listener. It checks that the licence is refused and that no
 * request ever reaches the listener.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Core.Common;
using Core.Contract.LicenseCenter;
using Core.Contract.LicenseCenter.ConcurrentLicense;
using Core.Service.LicenseCenter;
using Xunit;

namespace Tests.Service
{
    public class LicenseManagerTests
    {
        private class FolderLicenseManager : LicenseManager
        {
            /// <summary>
            /// Each instance gets its own GUID-named folder, so two managers never share a licence
            /// file.
            /// </summary>
            private readonly string _folder = Path.Combine(Path.GetTempPath(), $"licence-{Guid.NewGuid():N}");

            public FolderLicenseManager(string licenseText)
            {
                Directory.CreateDirectory(_folder);
                // Null text leaves the folder empty, which is the LicenseFileNotFound case.
                if (licenseText != null)
                    File.WriteAllText(Path.Combine(_folder, "user.license"), licenseText);
            }

            protected override string LicenseFolder => _folder;
        }

        /// <summary>
        /// A first, empty manager supplies the hardware id. The caller can then build a licence for
        /// this machine or for another before the second manager loads it.
        /// </summary>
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
            // Same machine and a far-off expiry, so only the missing signature is left to refuse
            // it.
            Assert.Equal(LicenseStatusEnum.InvalidLicenseFile, Load(id => License(id, "2999-01-01")));
        }

        [Fact]
        public async Task An_unsigned_concurrent_licence_file_shows_no_expiry_and_takes_no_seat_on_its_server()
        {
            CoreStart.Core();
            var requests = 0;
            // Binding to port 0 lets the system choose a free port. The probe is stopped at once
            // so HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new HttpListener { Prefixes = { $"http://127.0.0.1:{port}/" } };
            server.Start();
            // The background loop counts each request it answers, so the final assertion can show
            // none arrived.
            _ = Task.Run(async () =>
            {
                while (true)
                {
                    // A licence server that grants whatever it is asked: token, seat, and a licence to 2999.
                    var context = await server.GetContextAsync();
                    Interlocked.Increment(ref requests);
                    var grant = Encoding.UTF8.GetBytes("{\"token\":\"t\",\"refreshToken\":\"r\",\"expireDate\":\"2999-01-01T00:00:00Z\"}");
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(grant, 0, grant.Length);
                    context.Response.Close();
                }
            });
            var hardwareId = AutofacDependencyInjector.ResolveService<ILicenseManager>().GetHardwareId();
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "unsigned.license");
            File.WriteAllText(file, $"<License><Type>Concurrent</Type><HardwareId>{hardwareId}</HardwareId><ExpirationDate>2999-01-01</ExpirationDate>"
                + $"<LicenseServerUrl>http://127.0.0.1:{port}/</LicenseServerUrl><Extra><Item key=\"Email\">a@b.c</Item><Item key=\"Password\">p</Item></Extra></License>");
            try
            {
                var licence = AutofacDependencyInjector.ResolveService<ITraccLicenseService>();
                // The check refuses the unsigned file, leaving status InvalidLicenseFile and a
                // default expiry date, and activation then fails.
                await licence.CheckLicenseAsync();
                var activation = await AutofacDependencyInjector.ResolveService<IConcurrentLicenseService>().ActivateCurrentMachine();

                Assert.Equal(LicenseStatusEnum.InvalidLicenseFile, licence.LicenseStatus);
                Assert.Equal(default(DateTime), licence.ExpirationDate);
                Assert.False(activation.Succeeded);
                // Zero requests shows the server URL inside the unsigned file was never contacted.
                Assert.Equal(0, requests);
            }
            finally
            {
                // Deleting the file in finally keeps it from reaching later tests.
                File.Delete(file);
                server.Close();
            }
        }
    }
}
