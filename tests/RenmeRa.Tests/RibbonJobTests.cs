using System;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

namespace RenmeRa.Tests
{
    [Collection("Addin")]
    public class RibbonJobTests
    {
        readonly AddinFixture _f;
        readonly ITestOutputHelper _o;
        public RibbonJobTests(AddinFixture f, ITestOutputHelper o) { _f = f; _o = o; }

        [Fact]
        public void Probe()
        {
            _f.StartBehindLicence();
            foreach (var c in _f.Ui(() => _f.Addin.ListControls()))
                _o.WriteLine(c.ToString() + "\t" + c.Parent);
            _o.WriteLine(string.Join(",", _f.Shown));
            _o.WriteLine("running " + _f.Addin.MailAnalyzer.IsRunning + " on " + _f.Addin.IsCynevanOn + " secret=" + Properties.Settings.Default.SecretNumber + " upd=" + Properties.Settings.Default.UpdateFeatureEnabled + " freq=" + Properties.Settings.Default.UpdateFrequency + " ver=" + _f.Addin.AddinVersion + " net=" + System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable());
            Assert.True(false);
        }
    }
}
