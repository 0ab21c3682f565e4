/*
 * Checks the state that the shared fixture's startup leaves, without starting anything itself: a
 * session, the target folder path, a pending registration with a refused licence, the event log
 * file and a loaded analyzer.
 */
using System.IO;
using System.Linq;
using RenmeRa.WCF;
using Xunit;

namespace RenmeRa.Tests
{
    [Collection("Addin")]
    public class StartupTests
    {
        readonly AddinFixture _f;
        public StartupTests(AddinFixture f) { _f = f; }

        [Fact]
        public void StartupRunsThroughMapiLogonAndTheServerRefusesTheRegistration()
        {
            Assert.NotNull(_f.Ui(() => _f.Addin.RdoSession));
            Assert.Equal(@"\\user@example.com\RenmeRa", Properties.Settings.Default.TargetContactFolderPath);
            Assert.Equal(RegistrationStatus.PENDING, _f.Addin.RegistrationManager.RegistrationStatus);
            Assert.Equal(LicenseStatus.OUT_OF_DATE, _f.Addin.RegistrationManager.LicenseStatus);
            // OUT_OF_DATE is a refusing status, so the licence check reports false.
            Assert.False(_f.Addin.RegistrationManager.HasValidLicenseStatus);
            Assert.True(File.Exists(_f.Addin.EventLoggerPath));
            Assert.NotNull(_f.Addin.MailAnalyzer); // the saved queue, loaded at logon whatever the licence
        }
    }
}
