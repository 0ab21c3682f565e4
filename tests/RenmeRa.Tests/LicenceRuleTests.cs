using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RenmeRa.Forms.Messages.Error;
using RenmeRa.Forms.Messages.Warning;
using RenmeRa.WCF;
using Xunit;

namespace RenmeRa.Tests
{
    /// <summary>What the add-in does with each refusing licence status and with the days left to the licence
    /// limit. Only refusing statuses are set (OUT_OF_DATE, BYE, UNKNOWN); no test makes the licence valid.</summary>
    [Collection("Addin")]
    public class LicenceRuleTests
    {
        readonly AddinFixture _f;
        static readonly string[] Buttons = { "_adxRibbonButtonTurnOn", "_adxRibbonButtonTurnOff", "_adxRibbonButtonBlacklists", "_adxCommandBarButtonShowHide", "_adxCommandBarButtonTurrnOnOff" };

        public LicenceRuleTests(AddinFixture f)
        {
            _f = f;
            _f.Answers[typeof(LicenseExpiredError)] = DialogResult.OK;
            _f.Answers[typeof(LicenseStatusByeWarning)] = DialogResult.No;
            _f.Answers[typeof(Forms.Messages.Info.LoginCompletedMessage)] = DialogResult.Cancel; // OK opens the personal page
        }

        RegistrationManager Rm => _f.Addin.RegistrationManager;

        void SetField(string name, object value) =>
            typeof(RegistrationManager).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Rm, value);

        /// <summary>A refusing status arriving as a login answer sets it: through the private setter, which
        /// raises the change that the add-in handles.</summary>
        void Status(LicenseStatus status) => _f.Ui(() => typeof(RegistrationManager).GetProperty("LicenseStatus").SetValue(Rm, status));

        bool Enabled(string id) => _f.Ui(() => (bool)((dynamic)AddinFixture.Field(_f.Addin, id)).Enabled);

        /// <summary>Runs the test with the ribbon buttons on and the analyzer started (what the valid branch left),
        /// then puts back the status, the limit, the buttons and the analyzer. The argument gives the dialogs
        /// shown since the start.</summary>
        void WithAddinOn(Action<Func<string[]>> test)
        {
            _f.StartBehindLicence(startAnalyzer: false);
            var wasRunning = _f.Addin.MailAnalyzer.IsRunning;
            var status = Rm.LicenseStatus;
            var limit = Rm.LicenseValidityLimit;
            var enabled = Buttons.ToDictionary(b => b, Enabled);
            _f.Ui(() =>
            {
                foreach (var b in Buttons) ((dynamic)AddinFixture.Field(_f.Addin, b)).Enabled = true;
                _f.Addin.MailAnalyzer.Start(false);
            });
            int before;
            lock (_f.Shown) before = _f.Shown.Count;
            try
            {
                test(() => { lock (_f.Shown) return _f.Shown.Skip(before).Distinct().ToArray(); });
            }
            finally
            {
                SetField("_licenseStatus", status);
                SetField("_licenseValidityLimit", limit);
                _f.Ui(() =>
                {
                    foreach (var kv in enabled) ((dynamic)AddinFixture.Field(_f.Addin, kv.Key)).Enabled = kv.Value;
                    if (wasRunning) _f.Addin.MailAnalyzer.Start(false); else _f.Addin.MailAnalyzer.Stop();
                });
            }
        }

        [Fact]
        public void UnknownChangesNothingThenTheServersOutOfDateAnswerShowsTheExpiredDialogAndDisablesTheAddin() =>
            WithAddinOn(shown =>
            {
                Status(LicenseStatus.UNKNOWN);
                Assert.Empty(shown());
                Assert.True(_f.Addin.MailAnalyzer.IsRunning);
                Assert.True(Enabled("_adxRibbonButtonTurnOn"));

                // The login that LogActivity and the analyzer run off the UI thread; the server stand-in refuses it.
                Assert.True(_f.Addin.RegistrationManager_Login());
                Assert.Equal(LicenseStatus.OUT_OF_DATE, Rm.LicenseStatus);
                Assert.Contains("LicenseExpiredError", shown());
                Assert.False(_f.Addin.MailAnalyzer.IsRunning);
                Assert.All(Buttons, b => Assert.False(Enabled(b)));
                Assert.False(_f.Addin.AddinActive);
            });

        [Fact]
        public void ByeOffersTheUninstallAndDisablesTheAddinWhenTheUserDeclines() =>
            WithAddinOn(shown =>
            {
                Status(LicenseStatus.BYE);
                Assert.Equal(new[] { "LicenseStatusByeWarning" }, shown());
                Assert.False(_f.Addin.MailAnalyzer.IsRunning);
                Assert.All(Buttons, b => Assert.False(Enabled(b)));
            });

        [Theory]
        [InlineData(8, LicenseStatus.UNKNOWN, null)]
        [InlineData(7, LicenseStatus.UNKNOWN, "LicenseAboutToExpireWarning")]
        [InlineData(0, LicenseStatus.UNKNOWN, "LicenseExpiresTodayWarning")]
        [InlineData(0, LicenseStatus.OUT_OF_DATE, "LicenseExpiredError")]
        public void TheRegistrationCheckCountsTheDaysLeftToTheLicenceLimit(int days, LicenseStatus status, string dialog) =>
            WithAddinOn(shown =>
            {
                SetField("_licenseStatus", status);
                SetField("_licenseValidityLimit", DateTime.Now.Date.AddDays(days).AddHours(23));
                _f.Ui(() => typeof(AddinModule).GetMethod("CheckRegistration", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(_f.Addin, new object[] { null }));
                Assert.Equal(dialog == null ? new string[0] : new[] { dialog }, shown());
            });
    }
}
